// Stand-in for the platform's Extensions helpers: static and extension methods on strings,
// objects, DataTables and the EF context. It sits in WELSAVO.Custom because the library calls it
// by its bare name (Extensions.IsNull) from namespaces below WELSAVO.Custom.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Dynamic;
using System.Globalization;

namespace WELSAVO.Custom
{
    public static class Extensions
    {
        public static bool IsNull(this object o)
        {
            return o == null || o is DBNull;
        }

        public static bool IsEmpty(this string s)
        {
            return string.IsNullOrWhiteSpace(s);
        }

        public static bool IsEmpty(this DataTable table)
        {
            return table == null || table.Rows.Count == 0;
        }

        public static decimal? TryParseDecimal(this string s)
        {
            decimal d;
            return decimal.TryParse(s, NumberStyles.Number, CultureInfo.InvariantCulture, out d) ? d : (decimal?)null;
        }

        public static int? TryParseInt(this string s)
        {
            int i;
            return int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? i : (int?)null;
        }

        public static string StringJoin(this string[] values, string separator)
        {
            return string.Join(separator, values);
        }

        public static bool HasProperty(this object o, string name)
        {
            return o.GetType().GetProperty(name) != null;
        }

        public static T GetPropertyValue<T>(this object o, string name)
        {
            var value = ChangeType(o.GetType().GetProperty(name).GetValue(o), typeof(T));
            return value == null ? default(T) : (T)value;
        }

        public static void SetPropertyValue(this object o, string name, object value)
        {
            var property = o.GetType().GetProperty(name);
            property.SetValue(o, ChangeType(value, property.PropertyType));
        }

        /// <summary>One T per row; each column fills the property of the same name.</summary>
        public static List<T> CreateListFromTable<T>(this DataTable table)
        {
            var list = new List<T>();
            foreach (DataRow row in table.Rows) list.Add((T)FromRow(row, typeof(T)));
            return list;
        }

        /// <summary>A new instance of the type whose properties take the row's columns of the same names.</summary>
        internal static object FromRow(DataRow row, Type type)
        {
            var item = Activator.CreateInstance(type);
            foreach (DataColumn column in row.Table.Columns)
            {
                var property = type.GetProperty(column.ColumnName);
                if (property != null && property.CanWrite && !(row[column] is DBNull))
                    property.SetValue(item, ChangeType(row[column], property.PropertyType));
            }
            return item;
        }

        /// <summary>Runs the SQL over the context's connection; one object per row, carrying the row's columns.</summary>
        public static IEnumerable<object> DynamicListFromSql(this DbContext db, string sql, Dictionary<string, object> parameters)
        {
            var connection = db.Database.Connection;
            bool wasOpen = connection.State == ConnectionState.Open;
            if (!wasOpen) connection.Open();
            try
            {
                var list = new List<object>();
                using (var command = framework_business.xData.Command(connection, sql, parameters))
                using (var reader = command.ExecuteReader())
                    while (reader.Read())
                    {
                        IDictionary<string, object> row = new ExpandoObject();
                        for (int i = 0; i < reader.FieldCount; i++) row[reader.GetName(i)] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                        list.Add(row);
                    }
                return list;
            }
            finally
            {
                if (!wasOpen) connection.Close();
            }
        }

        /// <summary>Converts a stored value to a property's type; null and DBNull give null.</summary>
        public static object ChangeType(object value, Type type)
        {
            if (value == null || value is DBNull) return null;
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (target.IsInstanceOfType(value)) return value;
            if (target == typeof(DateTime) && value is string) return DateTime.Parse((string)value, CultureInfo.InvariantCulture);
            if (target.IsEnum) return Enum.ToObject(target, value);
            return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }
    }
}
