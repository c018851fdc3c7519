/*
 * Repository that changes only the table prefix, to the query prefix, and inherits all other
 * behaviour.
 */
using framework_business;
using framework_library;

namespace WELSAVO.Custom.Data
{
    public class QueryRepository : oObjectRepositoryBase
    {
        protected override string TablePrefix { get { return Constants.QT_PREFIX; } }
    }
}
