// Stand-in for the platform's data helper xData (framework_business).
using System;
using System.Collections;
using System.Data;

namespace framework_business
{
    public static class xData
    {
        public static ArrayList GetTypedByCriteriaSpecific(string keyField, Type type, string criteriaFields, string criteriaValues, string orderBy, string tablePrefix, bool useCache = true) { throw new NotImplementedException(); }
        public static ArrayList GetCustomCollection(string keyField, Type type, string sql, string orderBy, string tablePrefix, bool useCache = true) { throw new NotImplementedException(); }
        public static int SaveTyped(string keyField, Type type, object entity, string tablePrefix, bool useCache = true) { throw new NotImplementedException(); }
        public static void SaveTypedCollection(string keyField, Type type, ArrayList entities, string tablePrefix) { throw new NotImplementedException(); }
        public static bool UpdateTyped(string keyField, string keyValue, Type type, object entity, string tablePrefix, bool useCache = true) { throw new NotImplementedException(); }
        public static bool DeletePublishedSurfaceItem(int surfaceId, int itemId) { throw new NotImplementedException(); }
        public static DataTable GetCustomTypedTable(string sql, bool useCache = true) { throw new NotImplementedException(); }
        public static void RunCustomQuery(string sql) { throw new NotImplementedException(); }
        public static DataTable GetChildPublishedSurfaceData(int surfaceId, int parentSurfaceItemId, int userId, int rowLimit = 0, string orderBy = "", bool useCache = true) { throw new NotImplementedException(); }
        public static DataTable GetChildSurfaceQueryData(int surfaceId, int parentSurfaceItemId, int userId, bool useCache = true) { throw new NotImplementedException(); }
        public static DataTable GetPublishedSurfaceDataPaged(int surfaceId, int startIndex, int maxRows, string orderBy, string search, int userId, int userLink, string filter, bool showAllFields) { throw new NotImplementedException(); }
        public static DataTable GetSurfaceQueryDataPaged(int surfaceId, int startIndex, int maxRows, string orderBy, string search, int userId, int userLink, string filter, bool showAllFields, bool useCache = true) { throw new NotImplementedException(); }
        public static int GetInvoiceNoSales(string prefix, bool useCache, oSetup setup) { throw new NotImplementedException(); }
    }
}
