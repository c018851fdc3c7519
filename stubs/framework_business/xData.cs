// Stand-in for the platform's data helper xData (framework_business). It reads and writes the
// typed o* records by reflection over the `Quotes` connection string: the table is the prefix
// plus the class name without its leading "o" (oQuotes with publ_ -> publ_Quotes), each public
// property is the column of the same name. Values always travel as parameters.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Data.Entity;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using WELSAVO.Custom;

namespace framework_business
{
    public static class xData
    {
        /// <summary>Rows whose fields equal the values, matched by position; a value "~>0" carries its own operator.</summary>
        public static ArrayList GetTypedByCriteriaSpecific(string keyField, Type type, string criteriaFields, string criteriaValues, string orderBy, string tablePrefix, bool useCache = true)
        {
            var fields = string.IsNullOrEmpty(criteriaFields) ? new string[0] : criteriaFields.Split(',');
            var values = (criteriaValues ?? "").Split(',');
            var where = new List<string>();
            var args = new List<object>();
            for (int i = 0; i < fields.Length; i++)
            {
                var match = Regex.Match(i < values.Length ? values[i] : "", @"^(~\s*(<>|!=|>=|<=|=|>|<|like\b)\s*)?(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                where.Add(fields[i].Trim() + " " + (match.Groups[1].Success ? match.Groups[2].Value : "=") + " @p" + i);
                args.Add(match.Groups[3].Value);
            }
            var sql = "SELECT * FROM " + TableName(type, tablePrefix) + (where.Count > 0 ? " WHERE " + string.Join(" AND ", where) : "")
                + (string.IsNullOrEmpty(orderBy) ? "" : " ORDER BY " + orderBy);
            return ToList(Query(sql, args.ToArray()), type);
        }

        public static ArrayList GetCustomCollection(string keyField, Type type, string sql, string orderBy, string tablePrefix, bool useCache = true)
        {
            if (!string.IsNullOrEmpty(orderBy)) sql = "SELECT * FROM (" + sql + ") custom ORDER BY " + orderBy;
            return ToList(Query(sql), type);
        }

        public static DataTable GetCustomTypedTable(string sql, bool useCache = true)
        {
            return Query(sql);
        }

        public static void RunCustomQuery(string sql)
        {
            Execute(sql);
        }

        /// <summary>Inserts the record and returns its new key; a record that already has a key is updated.</summary>
        public static int SaveTyped(string keyField, Type type, object entity, string tablePrefix, bool useCache = true)
        {
            var key = Convert.ToInt32(entity.GetType().GetProperty(keyField).GetValue(entity));
            if (key > 0)
            {
                UpdateTyped(keyField, key.ToString(), type, entity, tablePrefix, useCache);
                return key;
            }
            var columns = Columns(type, keyField);
            var sql = "INSERT INTO " + TableName(type, tablePrefix) + " (" + string.Join(", ", columns) + ") OUTPUT INSERTED." + keyField
                + " VALUES (" + string.Join(", ", columns.Select((c, i) => "@p" + i)) + ")";
            return Convert.ToInt32(Query(sql, Values(entity, columns)).Rows[0][0]);
        }

        public static void SaveTypedCollection(string keyField, Type type, ArrayList entities, string tablePrefix)
        {
            foreach (var entity in entities) SaveTyped(keyField, type, entity, tablePrefix);
        }

        public static bool UpdateTyped(string keyField, string keyValue, Type type, object entity, string tablePrefix, bool useCache = true)
        {
            var columns = Columns(type, keyField);
            var sql = "UPDATE " + TableName(type, tablePrefix) + " SET " + string.Join(", ", columns.Select((c, i) => c + " = @p" + i))
                + " WHERE " + keyField + " = @p" + columns.Count;
            return Execute(sql, Values(entity, columns).Concat(new object[] { keyValue }).ToArray()) > 0;
        }

        /// <summary>Removes the published row of a surface item.</summary>
        public static bool DeletePublishedSurfaceItem(int surfaceId, int itemId)
        {
            return Execute("DELETE FROM " + SurfaceTable("publ_", surfaceId) + " WHERE itemID = @p0", itemId) > 0;
        }

        public static DataTable GetChildPublishedSurfaceData(int surfaceId, int parentSurfaceItemId, int userId, int rowLimit = 0, string orderBy = "", bool useCache = true)
        {
            return Procedure("sp_GetChildPublishedSurfaceData", new Dictionary<string, object> {
                { "SurfaceID", surfaceId }, { "ParentSurfaceItemId", parentSurfaceItemId }, { "RowLimit", rowLimit }, { "GridOnly", false },
                { "UserId", userId }, { "Cols", null }, { "OrderBy", orderBy } });
        }

        public static DataTable GetChildSurfaceQueryData(int surfaceId, int parentSurfaceItemId, int userId, bool useCache = true)
        {
            return Query("SELECT * FROM " + SurfaceTable("qt_", surfaceId) + " WHERE isActive = 1 AND ParentSurfaceItemId = @p0", parentSurfaceItemId);
        }

        public static DataTable GetPublishedSurfaceDataPaged(int surfaceId, int startIndex, int maxRows, string orderBy, string search, int userId, int userLink, string filter, bool showAllFields)
        {
            return Procedure("sp_GetPublishedSurfaceDataPaged", Paging(surfaceId, startIndex, maxRows, orderBy, search, userId, userLink, filter, showAllFields));
        }

        public static DataTable GetSurfaceQueryDataPaged(int surfaceId, int startIndex, int maxRows, string orderBy, string search, int userId, int userLink, string filter, bool showAllFields, bool useCache = true)
        {
            return Procedure("sp_GetSurfaceQueryDataPaged", Paging(surfaceId, startIndex, maxRows, orderBy, search, userId, userLink, filter, showAllFields));
        }

        /// <summary>The next number of a sales series: one past the highest invoice number of that item type.</summary>
        public static int GetInvoiceNoSales(string prefix, bool useCache, oSetup setup)
        {
            var last = Query("SELECT MAX(invoiceNo) FROM pal_Sales WHERE itemType = @p0", prefix).Rows[0][0];
            return (last is DBNull ? 0 : Convert.ToInt32(last)) + 1;
        }

        private static Dictionary<string, object> Paging(int surfaceId, int startIndex, int maxRows, string orderBy, string search, int userId, int userLink, string filter, bool showAllFields)
        {
            return new Dictionary<string, object> {
                { "SurfaceID", surfaceId }, { "StartIndex", startIndex }, { "MaxRows", maxRows }, { "OrderBy", orderBy }, { "Search", search },
                { "UserLink", userLink }, { "Filter", filter }, { "UserId", userId }, { "ShowAllFields", showAllFields }, { "Cols", null } };
        }

        private static string TableName(Type type, string tablePrefix)
        {
            return tablePrefix + (type.Name.StartsWith("o") ? type.Name.Substring(1) : type.Name);
        }

        private static string SurfaceTable(string prefix, int surfaceId)
        {
            return prefix + Query("SELECT name FROM pal_Surface WHERE recId = @p0", surfaceId).Rows[0][0];
        }

        /// <summary>The record's stored properties: public, read-write, of simple types, the key left out.</summary>
        private static List<string> Columns(Type type, string keyField)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.CanWrite && !p.Name.Equals(keyField, StringComparison.OrdinalIgnoreCase))
                .Where(p => { var t = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType; return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || t == typeof(DateTime); })
                .Select(p => p.Name).ToList();
        }

        private static object[] Values(object entity, List<string> columns)
        {
            return columns.Select(c => { var p = entity.GetType().GetProperty(c); return p == null ? null : p.GetValue(entity); }).ToArray();
        }

        private static ArrayList ToList(DataTable table, Type type)
        {
            var list = new ArrayList();
            foreach (DataRow row in table.Rows) list.Add(Extensions.FromRow(row, type));
            return list;
        }

        /// <summary>A new connection to the database the `Quotes` connection string names, through its configured provider.</summary>
        internal static DbConnection Open()
        {
            var setting = ConfigurationManager.ConnectionStrings["Quotes"];
            var connection = ((DbProviderFactory)DbConfiguration.DependencyResolver.GetService(typeof(DbProviderFactory), setting.ProviderName)).CreateConnection();
            connection.ConnectionString = setting.ConnectionString;
            connection.Open();
            return connection;
        }

        internal static DataTable Query(string sql, params object[] values)
        {
            using (var connection = Open())
            using (var command = Command(connection, sql, values.Select((v, i) => new KeyValuePair<string, object>("p" + i, v))))
            using (var reader = command.ExecuteReader())
                return Load(reader);
        }

        internal static int Execute(string sql, params object[] values)
        {
            using (var connection = Open())
            using (var command = Command(connection, sql, values.Select((v, i) => new KeyValuePair<string, object>("p" + i, v))))
                return command.ExecuteNonQuery();
        }

        private static DataTable Procedure(string name, Dictionary<string, object> parameters)
        {
            using (var connection = Open())
            using (var command = Command(connection, name, parameters))
            {
                command.CommandType = CommandType.StoredProcedure;
                using (var reader = command.ExecuteReader())
                    return Load(reader);
            }
        }

        internal static DbCommand Command(DbConnection connection, string sql, IEnumerable<KeyValuePair<string, object>> parameters)
        {
            var command = connection.CreateCommand();
            command.CommandText = sql;
            foreach (var value in parameters)
            {
                var parameter = command.CreateParameter();
                parameter.ParameterName = "@" + value.Key;
                parameter.Value = value.Value ?? DBNull.Value;
                command.Parameters.Add(parameter);
            }
            return command;
        }

        internal static DataTable Load(DbDataReader reader)
        {
            var table = new DataTable();
            for (int i = 0; i < reader.FieldCount; i++)
            {
                var name = reader.GetName(i);
                while (table.Columns.Contains(name)) name += "1";
                table.Columns.Add(name, reader.GetFieldType(i));
            }
            var row = new object[reader.FieldCount];
            while (reader.Read()) { reader.GetValues(row); table.Rows.Add(row); }
            return table;
        }
    }
}
