/*
 * Repository that reads from the published tables and fetches child rows through the
 * published-surface data call, converting each returned table row into the requested entity type.
 */
using framework_business;
using framework_library;
using System.Collections.Generic;

namespace WELSAVO.Custom.Data
{
    public class PublishedRepository : oObjectRepositoryBase
    {
        protected override string TablePrefix { get { return Constants.PUBL_PREFIX; } }

        public override IEnumerable<TEntity> GetChildData<TEntity>(int userId, int parentItemId, int rowLimit = 0, string orderBy = "")
        {
            // The parent item is passed before the user, which is the reverse of this method's own
            // parameter order.
            return xData.GetChildPublishedSurfaceData(GetSurface<TEntity>().recId, parentItemId, userId, rowLimit, orderBy).CreateListFromTable<TEntity>();

        }
    }
}
