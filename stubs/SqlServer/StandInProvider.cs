// Stand-in for SQL Server and its ADO.NET provider: a small provider over a Microsoft.Data.Sqlite
// connection. Commands take their T-SQL as the library sends it; TSql rewrites the forms SQLite
// lacks, and StoredProcedures runs the platform procedures the library calls. Readers hand values
// back in the CLR types SQL Server's provider would (int, bit, decimal, datetime, text).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    public class StandInProviderFactory : DbProviderFactory
    {
        public const string InvariantName = "SqlServerStandIn";
        public static readonly StandInProviderFactory Instance = new StandInProviderFactory();

        public override DbConnection CreateConnection() { return new StandInConnection(); }
        public override DbCommand CreateCommand() { return new StandInCommand(); }
        /// <summary>
        /// Creates a SqliteParameter, where SQL Server's SqlClientFactory creates a SqlParameter.
        /// </summary>
        public override DbParameter CreateParameter() { return new SqliteParameter(); }
    }

    public class StandInConnection : DbConnection
    {
        internal readonly SqliteConnection Inner = new SqliteConnection();
        internal StandInTransaction Current;

        public StandInConnection() { Inner.StateChange += (s, e) => OnStateChange(e); }
        public StandInConnection(string connectionString) : this() { ConnectionString = connectionString; }

        public override string ConnectionString { get { return Inner.ConnectionString; } set { Inner.ConnectionString = value; } }
        /// <summary>
        /// Always reports the database name "main", where SqlConnection reports the current
        /// database.
        /// </summary>
        public override string Database { get { return "main"; } }
        public override string DataSource { get { return Inner.DataSource; } }
        /// <summary>
        /// A fixed version string, where SqlConnection reports the version of the server it is
        /// connected to.
        /// </summary>
        public override string ServerVersion { get { return "11.00.0000"; } }
        public override ConnectionState State { get { return Inner.State; } }
        protected override DbProviderFactory DbProviderFactory { get { return StandInProviderFactory.Instance; } }

        /// <summary>
        /// Does nothing, where SqlConnection.ChangeDatabase switches the connection to the named
        /// database.
        /// </summary>
        public override void ChangeDatabase(string databaseName) { }
        public override void Close() { Inner.Close(); }

        public override void Open()
        {
            Inner.Open();
            // Registers GETDATE on every open as a SQLite function that returns local time as
            // text, where SQL Server's GETDATE returns a datetime value.
            Inner.CreateFunction("GETDATE", () => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture));
            using (var pragma = Inner.CreateCommand())
            {
                pragma.CommandText = "PRAGMA journal_mode = WAL";
                pragma.ExecuteNonQuery();
            }
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return Current = new StandInTransaction(this, Inner.BeginTransaction(isolationLevel));
        }

        protected override DbCommand CreateDbCommand() { return new StandInCommand { Connection = this }; }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Inner.Dispose();
            base.Dispose(disposing);
        }
    }

    public class StandInTransaction : DbTransaction
    {
        private readonly StandInConnection connection;
        internal readonly SqliteTransaction Inner;

        internal StandInTransaction(StandInConnection connection, SqliteTransaction inner) { this.connection = connection; Inner = inner; }

        protected override DbConnection DbConnection { get { return connection; } }
        public override IsolationLevel IsolationLevel { get { return Inner.IsolationLevel; } }
        public override void Commit() { Inner.Commit(); connection.Current = null; }
        public override void Rollback() { Inner.Rollback(); connection.Current = null; }

        protected override void Dispose(bool disposing)
        {
            if (disposing) { Inner.Dispose(); if (connection.Current == this) connection.Current = null; }
            base.Dispose(disposing);
        }
    }

    public class StandInCommand : DbCommand
    {
        private readonly StandInParameterCollection parameters = new StandInParameterCollection();

        /// <summary>The CLR types of the result columns, where Entity Framework's command tree gives them.</summary>
        internal Type[] ResultTypes { get; set; }

        public override string CommandText { get; set; }
        /// <summary>
        /// Defaults to 30 as SqlCommand does, but nothing here reads it. Commands therefore run
        /// without a time limit, unlike SqlCommand, which stops after this many seconds.
        /// </summary>
        public override int CommandTimeout { get; set; } = 30;
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        protected override DbConnection DbConnection { get; set; }
        protected override DbParameterCollection DbParameterCollection { get { return parameters; } }
        protected override DbTransaction DbTransaction { get; set; }

        /// <summary>
        /// Cancel and Prepare do nothing here. SqlCommand tries to cancel a running command and
        /// prepares it on the server.
        /// </summary>
        public override void Cancel() { }
        public override void Prepare() { }
        protected override DbParameter CreateDbParameter() { return new SqliteParameter(); }

        public override int ExecuteNonQuery()
        {
            using (var reader = ExecuteDbDataReader(CommandBehavior.Default))
            {
                while (reader.NextResult()) { }
                return reader.RecordsAffected;
            }
        }

        public override object ExecuteScalar()
        {
            using (var reader = ExecuteDbDataReader(CommandBehavior.Default))
                return reader.Read() ? reader.GetValue(0) : null;
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            var connection = (StandInConnection)Connection;
            var values = parameters.Cast<DbParameter>().ToDictionary(p => p.ParameterName.TrimStart('@'), p => p.Value, StringComparer.OrdinalIgnoreCase);
            var procedure = StoredProcedures.Match(CommandText);
            if (procedure != null)
                return StoredProcedures.Run(connection, procedure, values);
            return Execute(connection, TSql.Rewrite(CommandText), values, ResultTypes, behavior);
        }

        /// <summary>Runs SQLite text with named values over the stand-in connection, in its open transaction.</summary>
        internal static DbDataReader Execute(StandInConnection connection, string sql, IDictionary<string, object> values, Type[] resultTypes = null, CommandBehavior behavior = CommandBehavior.Default)
        {
            var command = connection.Inner.CreateCommand();
            command.Transaction = connection.Current == null ? null : connection.Current.Inner;
            command.CommandText = sql;
            foreach (var value in values)
                command.Parameters.AddWithValue("@" + value.Key, ToSqlite(value.Value));
            return new StandInDataReader(command.ExecuteReader(behavior), resultTypes);
        }

        private static object ToSqlite(object value)
        {
            if (value == null) return DBNull.Value;
            // Decimals are sent as double, which holds about 15 to 17 significant digits, where
            // SQL Server's provider passes decimal values without conversion.
            if (value is decimal) return (double)(decimal)value;
            if (value is DateTime) return ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture);
            if (value is Enum) return Convert.ToInt64(value);
            return value;
        }
    }

    /// <summary>Takes any DbParameter, such as the SqlParameter the library creates itself.</summary>
    public class StandInParameterCollection : DbParameterCollection
    {
        private readonly List<DbParameter> items = new List<DbParameter>();

        public override int Count { get { return items.Count; } }
        public override object SyncRoot { get { return items; } }
        /// <summary>
        /// SqlParameterCollection accepts only SqlParameter objects and throws for others; this
        /// collection accepts any DbParameter.
        /// </summary>
        public override int Add(object value) { items.Add((DbParameter)value); return items.Count - 1; }
        public override void AddRange(Array values) { foreach (var value in values) Add(value); }
        public override void Clear() { items.Clear(); }
        public override bool Contains(object value) { return items.Contains((DbParameter)value); }
        public override bool Contains(string value) { return IndexOf(value) >= 0; }
        public override void CopyTo(Array array, int index) { ((ICollection)items).CopyTo(array, index); }
        public override IEnumerator GetEnumerator() { return items.GetEnumerator(); }
        public override int IndexOf(object value) { return items.IndexOf((DbParameter)value); }
        public override int IndexOf(string parameterName) { return items.FindIndex(p => string.Equals(p.ParameterName.TrimStart('@'), parameterName.TrimStart('@'), StringComparison.OrdinalIgnoreCase)); }
        public override void Insert(int index, object value) { items.Insert(index, (DbParameter)value); }
        public override void Remove(object value) { items.Remove((DbParameter)value); }
        public override void RemoveAt(int index) { items.RemoveAt(index); }
        public override void RemoveAt(string parameterName) { items.RemoveAt(IndexOf(parameterName)); }
        protected override DbParameter GetParameter(int index) { return items[index]; }
        protected override DbParameter GetParameter(string parameterName) { return items[IndexOf(parameterName)]; }
        protected override void SetParameter(int index, DbParameter value) { items[index] = value; }
        protected override void SetParameter(string parameterName, DbParameter value) { items[IndexOf(parameterName)] = value; }
    }

    /// <summary>
    /// Hands each value back in its column's CLR type: the type Entity Framework expects where
    /// known, else the column's declared SQL Server type, else the type of the stored value.
    /// </summary>
    public class StandInDataReader : DbDataReader
    {
        private readonly SqliteDataReader inner;
        private readonly Type[] resultTypes;
        private Type[] fieldTypes;

        internal StandInDataReader(SqliteDataReader inner, Type[] resultTypes) { this.inner = inner; this.resultTypes = resultTypes; }

        /// <summary>Fixed per result set, from the first row where the column has no declared type.</summary>
        public override Type GetFieldType(int ordinal)
        {
            if (resultTypes != null && ordinal < resultTypes.Length) return resultTypes[ordinal];
            if (fieldTypes == null) fieldTypes = new Type[FieldCount];
            return fieldTypes[ordinal] ?? (fieldTypes[ordinal] = DeclaredType(ordinal));
        }

        private Type DeclaredType(int ordinal)
        {
            var name = inner.GetDataTypeName(ordinal).ToLowerInvariant();
            if (name.StartsWith("bigint")) return typeof(long);
            if (name.StartsWith("int") || name.StartsWith("smallint") || name.StartsWith("tinyint")) return typeof(int);
            if (name.StartsWith("bit")) return typeof(bool);
            // Maps a column declared real to decimal, where SQL Server's provider returns real
            // columns as Single.
            if (name.StartsWith("decimal") || name.StartsWith("numeric") || name.StartsWith("money") || name == "real") return typeof(decimal);
            if (name.StartsWith("float")) return typeof(double);
            if (name.StartsWith("date")) return typeof(DateTime);
            return typeof(string);
        }

        public override object GetValue(int ordinal)
        {
            var value = inner.GetValue(ordinal);
            var type = GetFieldType(ordinal);
            if (value is DBNull || type.IsInstanceOfType(value)) return value;
            if (type == typeof(DateTime)) return DateTime.Parse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
            if (type == typeof(bool)) return Convert.ToDecimal(value, CultureInfo.InvariantCulture) != 0;
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        public override int GetValues(object[] values)
        {
            int count = Math.Min(values.Length, FieldCount);
            for (int i = 0; i < count; i++) values[i] = GetValue(i);
            return count;
        }

        public override object this[int ordinal] { get { return GetValue(ordinal); } }
        public override object this[string name] { get { return GetValue(GetOrdinal(name)); } }
        public override int Depth { get { return 0; } }
        public override int FieldCount { get { return inner.FieldCount; } }
        public override bool HasRows { get { return inner.HasRows; } }
        public override bool IsClosed { get { return inner.IsClosed; } }
        public override int RecordsAffected { get { return inner.RecordsAffected; } }
        public override bool GetBoolean(int ordinal) { return (bool)GetValue(ordinal); }
        public override byte GetByte(int ordinal) { return Convert.ToByte(GetValue(ordinal)); }
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { return inner.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override char GetChar(int ordinal) { return inner.GetChar(ordinal); }
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { return inner.GetChars(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override string GetDataTypeName(int ordinal) { return inner.GetDataTypeName(ordinal); }
        public override DateTime GetDateTime(int ordinal) { return (DateTime)GetValue(ordinal); }
        public override decimal GetDecimal(int ordinal) { return Convert.ToDecimal(GetValue(ordinal)); }
        public override double GetDouble(int ordinal) { return Convert.ToDouble(GetValue(ordinal)); }
        public override float GetFloat(int ordinal) { return Convert.ToSingle(GetValue(ordinal)); }
        public override Guid GetGuid(int ordinal) { return inner.GetGuid(ordinal); }
        public override short GetInt16(int ordinal) { return Convert.ToInt16(GetValue(ordinal)); }
        public override int GetInt32(int ordinal) { return Convert.ToInt32(GetValue(ordinal)); }
        public override long GetInt64(int ordinal) { return Convert.ToInt64(GetValue(ordinal)); }
        public override string GetName(int ordinal) { return inner.GetName(ordinal); }
        public override int GetOrdinal(string name) { return inner.GetOrdinal(name); }
        public override string GetString(int ordinal) { return Convert.ToString(GetValue(ordinal), CultureInfo.InvariantCulture); }
        public override bool IsDBNull(int ordinal) { return inner.IsDBNull(ordinal); }
        public override bool NextResult() { fieldTypes = null; return inner.NextResult(); }
        public override bool Read() { return inner.Read(); }
        public override IEnumerator GetEnumerator() { return new DbEnumerator(this); }

        protected override void Dispose(bool disposing)
        {
            if (disposing) inner.Dispose();
            base.Dispose(disposing);
        }
    }
}
