// Part of the SQL Server stand-in: the platform's stored procedures that the library calls, done
// in C# over the tables. A surface id names its table: pal_Surface.name with the publ_ prefix for
// published data and qt_ for query data.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    public static class StoredProcedures
    {
        private static readonly Regex Call = new Regex(@"^\s*(?:exec(?:ute)?\s+)?(?:\[?dbo\]?\.)?\[?(sp_\w+)\]?", RegexOptions.IgnoreCase);

        public static string Match(string commandText)
        {
            var match = Call.Match(commandText ?? "");
            return match.Success ? match.Groups[1].Value : null;
        }

        public static DbDataReader Run(StandInConnection connection, string procedure, IDictionary<string, object> p)
        {
            switch (procedure.ToLowerInvariant())
            {
                case "sp_getpublishedsurfacedatapaged":
                    return Paged(connection, "publ_", p, Text(p, "Cols"));
                case "sp_getsurfacequerydatapaged":
                    return Paged(connection, "qt_", p, null);
                case "sp_getchildpublishedsurfacedata":
                    {
                        var columns = Flag(p, "GridOnly") && Text(p, "Cols") != "" ? "publ.recId, publ.itemID, " + Text(p, "Cols") : "publ.*";
                        var sql = "SELECT " + columns + " FROM " + Table(connection, "publ_", p["SurfaceID"]) + " publ WHERE publ.isActive = 1 AND publ.ParentSurfaceItemId = @ParentSurfaceItemId"
                            + OrderBy(p) + (Convert.ToInt32(p["RowLimit"]) > 0 ? " LIMIT @RowLimit" : "");
                        return StandInCommand.Execute(connection, TSql.Rewrite(sql), p);
                    }
                case "sp_getsurfacequeryitemdata":
                    return StandInCommand.Execute(connection, "SELECT * FROM " + Table(connection, "qt_", p["SurfaceID"]) + " WHERE itemID = @SurfaceItemID", p);
                case "sp_getsurfacemodulepicklist":
                    {
                        // The pick list of a field: the value and text columns of its relational surface.
                        string surface, values, fields, where, order;
                        using (var field = StandInCommand.Execute(connection, "SELECT relationalSurface, relationalValues, relationalFields, relationalWhere, relationalOrderBy FROM pal_SurfaceField WHERE recId = @surfaceFieldId", p))
                        {
                            if (!field.Read()) throw new InvalidOperationException("No surface field " + p["surfaceFieldId"]);
                            surface = field.GetString(0); values = field.GetString(1); fields = field.GetString(2);
                            where = field.IsDBNull(3) ? "" : field.GetString(3);
                            order = field.IsDBNull(4) || field.GetString(4) == "" ? fields : field.GetString(4);
                        }
                        var table = Table(connection, null, surface);
                        var sql = "SELECT " + values + " AS Value, " + fields + " AS Text FROM " + table + " WHERE isActive = 1"
                            + (where == "" ? "" : " AND (" + where + ")") + " ORDER BY " + order;
                        return StandInCommand.Execute(connection, TSql.Rewrite(sql), p);
                    }
                default:
                    // Only these five procedures are answered, and any other name throws
                    // NotSupportedException, whereas SQL Server runs any procedure that exists and
                    // reports a SqlException only for one that does not.
                    throw new NotSupportedException("The SQL Server stand-in has no procedure " + procedure);
            }
        }

        /// <summary>Active rows of a surface: filter, search over the listed or all columns, order, then a page.</summary>
        private static DbDataReader Paged(StandInConnection connection, string prefix, IDictionary<string, object> p, string cols)
        {
            var table = Table(connection, prefix, p["SurfaceID"]);
            var columns = Flag(p, "ShowAllFields") || cols == null || cols == "" ? "publ.*" : "publ.recId, publ.itemID, " + cols;
            var sql = "SELECT " + columns + " FROM " + table + " publ WHERE publ.isActive = 1";
            if (Text(p, "Filter") != "") sql += " AND (" + p["Filter"] + ")";
            if (Text(p, "Search") != "")
            {
                var searched = cols != null && cols != "" ? cols.Split(',').Select(c => c.Trim()) : Columns(connection, table).Select(c => "publ.[" + c + "]");
                p["SearchPattern"] = "%" + p["Search"] + "%";
                sql += " AND (" + string.Join(" OR ", searched.Select(c => c + " LIKE @SearchPattern")) + ")";
            }
            sql += OrderBy(p) + " LIMIT @MaxRows OFFSET @StartIndex";
            return StandInCommand.Execute(connection, TSql.Rewrite(sql), p);
        }

        private static string OrderBy(IDictionary<string, object> p)
        {
            return " ORDER BY " + (Text(p, "OrderBy") != "" ? p["OrderBy"] : "publ.recId");
        }

        private static string Text(IDictionary<string, object> p, string name)
        {
            object value;
            return p.TryGetValue(name, out value) && value != null && !(value is DBNull) ? value.ToString() : "";
        }

        private static bool Flag(IDictionary<string, object> p, string name)
        {
            object value;
            return p.TryGetValue(name, out value) && value != null && !(value is DBNull) && Convert.ToBoolean(value);
        }

        /// <summary>The table of a surface, given its id or name; with no prefix, the published or query table as the surface is.</summary>
        private static string Table(StandInConnection connection, string prefix, object surface)
        {
            var where = surface is string ? "name = @surface" : "recId = @surface";
            using (var reader = StandInCommand.Execute(connection, "SELECT name, isPublished FROM pal_Surface WHERE " + where, new Dictionary<string, object> { { "surface", surface } }))
            {
                if (!reader.Read()) throw new InvalidOperationException("No surface " + surface);
                return (prefix ?? (!reader.IsDBNull(1) && reader.GetBoolean(1) ? "publ_" : "qt_")) + reader.GetString(0);
            }
        }

        private static IEnumerable<string> Columns(StandInConnection connection, string table)
        {
            using (var reader = StandInCommand.Execute(connection, "SELECT * FROM " + table + " LIMIT 0", new Dictionary<string, object>()))
                return Enumerable.Range(0, reader.FieldCount).Select(reader.GetName).ToList();
        }
    }
}
