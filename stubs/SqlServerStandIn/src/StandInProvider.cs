// Stand-in for Microsoft SQL Server (System.Data.SqlClient): an ADO.NET provider that DatabaseHandlers selects by the
// ProviderFactory setting. It hands the T-SQL the code sends, rewritten, to PostgreSQL through Npgsql.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using Npgsql;
using NpgsqlTypes;

namespace SqlServerStandIn
{
    public sealed class StandInProviderFactory : DbProviderFactory
    {
        public static readonly StandInProviderFactory Instance = new StandInProviderFactory();
        StandInProviderFactory() { }
        public override DbConnection CreateConnection() { return new StandInConnection(); }
        public override DbCommand CreateCommand() { return new StandInCommand(); }
        public override DbParameter CreateParameter() { return new StandInParameter(); }
        public override DbDataAdapter CreateDataAdapter() { return new StandInDataAdapter(); }
        /// <summary>
        /// Gives a generic DbConnectionStringBuilder, unlike SqlClientFactory, which gives a
        /// SqlConnectionStringBuilder that knows and checks the SQL Server key names.
        /// </summary>
        public override DbConnectionStringBuilder CreateConnectionStringBuilder() { return new DbConnectionStringBuilder(); }
    }

    public sealed class StandInConnection : DbConnection
    {
        internal NpgsqlConnection Inner = new NpgsqlConnection();
        string connectionString = "";
        internal StandInCatalog Catalog;

        public StandInConnection() { }
        public StandInConnection(string connectionString) { ConnectionString = connectionString; }

        /// <summary>All databases of the suite (the venue's and the shared contacts database) live in this one.</summary>
        public static string FallbackDatabase = "lordalia";

        public override string ConnectionString
        {
            get { return connectionString; }
            set { connectionString = value ?? ""; Inner.ConnectionString = ToNpgsql(connectionString); }
        }

        /// <summary>Takes SQL Server key names too (Data Source, Initial Catalog, User ID ...), as DatabaseHandler may set them.</summary>
        internal static string ToNpgsql(string cs)
        {
            var b = new DbConnectionStringBuilder { ConnectionString = cs };
            var o = new NpgsqlConnectionStringBuilder();
            foreach (string key in b.Keys)
            {
                string v = Convert.ToString(b[key]);
                switch (key.ToLowerInvariant().Replace(" ", ""))
                {
                    case "datasource": case "server": case "address": case "addr": case "host":
                        {
                            string h = v.Replace("tcp:", "");
                            int c = h.IndexOf(',');
                            // A port after the comma is kept, but a named instance after the
                            // backslash is cut off, unlike SqlClient, which uses the instance name
                            // to find that instance.
                            if (c >= 0) { o.Port = int.Parse(h.Substring(c + 1)); h = h.Substring(0, c); }
                            int s = h.IndexOf('\\');
                            if (s >= 0) h = h.Substring(0, s);
                            o.Host = h;
                            break;
                        }
                    case "initialcatalog": case "database": o.Database = v; break;
                    case "userid": case "uid": case "user": case "username": o.Username = v; break;
                    case "password": case "pwd": o.Password = v; break;
                    // These SQL Server keys are dropped without effect, unlike SqlClient, where
                    // Integrated Security=true switches to Windows authentication and Encrypt
                    // turns on TLS.
                    case "integratedsecurity": case "trusted_connection": case "multipleactiveresultsets": case "persistsecurityinfo":
                    case "applicationname": case "workstationid": case "encrypt": case "trustservercertificate": case "packetsize": break;
                    case "connecttimeout": case "connectiontimeout": case "timeout": o.Timeout = int.Parse(v); break;
                    default: o[key] = v; break;
                }
            }
            return o.ConnectionString;
        }

        public override string Database { get { return Inner.Database; } }
        public override string DataSource { get { return Inner.Host; } }
        /// <summary>
        /// Gives an empty string on a closed connection, unlike SqlConnection, which throws
        /// InvalidOperationException; when open it gives the PostgreSQL server version.
        /// </summary>
        public override string ServerVersion { get { return Inner.State == ConnectionState.Open ? Inner.ServerVersion : ""; } }
        public override ConnectionState State { get { return Inner.State; } }

        public override void ChangeDatabase(string databaseName)
        {
            // Works on a closed connection by changing only the connection string, and on an open
            // one by closing and reopening, unlike SqlConnection, which throws when the connection
            // is not open.
            var b = new NpgsqlConnectionStringBuilder(Inner.ConnectionString) { Database = databaseName };
            bool open = Inner.State == ConnectionState.Open;
            if (open) Inner.Close();
            Inner.ConnectionString = b.ConnectionString;
            if (open) Open();
        }

        public override void Open()
        {
            // An unknown database name falls back to FallbackDatabase, unlike SqlConnection, which
            // throws a SqlException that the database cannot be opened.
            try { Inner.Open(); }
            catch (PostgresException ex) when (ex.SqlState == "3D000" && FallbackDatabase != null)
            {
                // a database name the cluster doesn't have: the stand-in keeps every database of the suite in one
                Inner.ConnectionString = new NpgsqlConnectionStringBuilder(Inner.ConnectionString) { Database = FallbackDatabase }.ConnectionString;
                Inner.Open();
            }
            Catalog = StandInCatalog.For(Inner);
        }

        public override void Close() { Inner.Close(); }
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            // Opens a closed connection itself, unlike SqlConnection.BeginTransaction, which
            // throws InvalidOperationException when the connection is not open.
            if (Inner.State != ConnectionState.Open) Open();
            return new StandInTransaction(this, Inner.BeginTransaction(isolationLevel == IsolationLevel.Unspecified ? IsolationLevel.ReadCommitted : isolationLevel));
        }
        protected override DbCommand CreateDbCommand() { return new StandInCommand { Connection = this }; }
        protected override DbProviderFactory DbProviderFactory { get { return StandInProviderFactory.Instance; } }
        protected override void Dispose(bool disposing) { if (disposing) Inner.Dispose(); base.Dispose(disposing); }
    }

    public sealed class StandInTransaction : DbTransaction
    {
        readonly StandInConnection connection;
        internal readonly NpgsqlTransaction Inner;
        internal StandInTransaction(StandInConnection c, NpgsqlTransaction inner) { connection = c; Inner = inner; }
        protected override DbConnection DbConnection { get { return Inner.Connection == null ? null : connection; } }   // null once committed or rolled back, as SqlTransaction
        public override IsolationLevel IsolationLevel { get { return Inner.IsolationLevel; } }
        public override void Commit() { Inner.Commit(); }
        public override void Rollback() { Inner.Rollback(); }
        protected override void Dispose(bool disposing) { if (disposing) Inner.Dispose(); base.Dispose(disposing); }
    }

    public sealed class StandInParameter : DbParameter
    {
        public StandInParameter() { }
        public StandInParameter(string name, object value) { ParameterName = name; Value = value; }
        DbType dbType = DbType.String;
        bool typeSet;
        /// <summary>
        /// The getter gives String until a type is set, whatever Value holds, unlike SqlParameter,
        /// which infers DbType from Value; Infer applies only when the Npgsql parameter is built.
        /// </summary>
        public override DbType DbType { get { return dbType; } set { dbType = value; typeSet = true; } }
        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
        public override bool IsNullable { get; set; } = true;
        public override string ParameterName { get; set; } = "";
        public override string SourceColumn { get; set; } = "";
        public override DataRowVersion SourceVersion { get; set; } = DataRowVersion.Current;
        public override bool SourceColumnNullMapping { get; set; }
        public override object Value { get; set; }
        public override int Size { get; set; }
        public override byte Precision { get; set; }
        public override byte Scale { get; set; }
        public override void ResetDbType() { dbType = DbType.String; typeSet = false; }

        internal string BareName { get { return ParameterName.TrimStart('@', ':'); } }

        /// <summary>The Npgsql parameter for this value; SQL Server's loose typing where PostgreSQL is strict.</summary>
        internal NpgsqlParameter ToNpgsql(bool textForStrings)
        {
            var p = new NpgsqlParameter { ParameterName = BareName };
            object v = Value;
            // SqlDateTime and the other SqlTypes, which SqlClient takes too: their value
            if (v is System.Data.SqlTypes.INullable) v = ((System.Data.SqlTypes.INullable)v).IsNull ? DBNull.Value : v.GetType().GetProperty("Value").GetValue(v);
            bool isNull = v == null || v is DBNull;
            DbType ty = typeSet ? dbType : Infer(v);
            switch (ty)
            {
                case DbType.Boolean:
                    p.NpgsqlDbType = NpgsqlDbType.Smallint;
                    p.Value = isNull ? (object)DBNull.Value : (short)(ToBool(v) ? 1 : 0);
                    return p;
                case DbType.String: case DbType.AnsiString: case DbType.StringFixedLength: case DbType.AnsiStringFixedLength: case DbType.Xml:
                    p.NpgsqlDbType = textForStrings ? NpgsqlDbType.Text : NpgsqlDbType.Unknown;
                    p.Value = isNull ? (object)DBNull.Value : (v is bool ? ((bool)v ? "1" : "0") : Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture));
                    return p;
                case DbType.Int32: case DbType.UInt16: Set(p, NpgsqlDbType.Integer, isNull, () => Convert.ToInt32(v)); return p;
                case DbType.Int16: case DbType.Byte: case DbType.SByte: Set(p, NpgsqlDbType.Smallint, isNull, () => Convert.ToInt16(v)); return p;
                case DbType.Int64: case DbType.UInt32: case DbType.UInt64: Set(p, NpgsqlDbType.Bigint, isNull, () => Convert.ToInt64(v)); return p;
                case DbType.Decimal: case DbType.Currency: case DbType.VarNumeric: Set(p, NpgsqlDbType.Numeric, isNull, () => Convert.ToDecimal(v)); return p;
                case DbType.Double: Set(p, NpgsqlDbType.Double, isNull, () => Convert.ToDouble(v)); return p;
                case DbType.Single: Set(p, NpgsqlDbType.Real, isNull, () => Convert.ToSingle(v)); return p;
                case DbType.Date: Set(p, NpgsqlDbType.Date, isNull, () => Convert.ToDateTime(v)); return p;
                case DbType.DateTime: case DbType.DateTime2: Set(p, NpgsqlDbType.Timestamp, isNull, () => Convert.ToDateTime(v)); return p;
                case DbType.DateTimeOffset: Set(p, NpgsqlDbType.TimestampTz, isNull, () => v); return p;
                case DbType.Time: Set(p, NpgsqlDbType.Time, isNull, () => v is DateTime ? ((DateTime)v).TimeOfDay : v); return p;
                case DbType.Guid: Set(p, NpgsqlDbType.Uuid, isNull, () => v is Guid ? v : new Guid(Convert.ToString(v))); return p;
                case DbType.Binary: Set(p, NpgsqlDbType.Bytea, isNull, () => v); return p;
                default: p.Value = isNull ? DBNull.Value : v; return p;
            }
        }

        static void Set(NpgsqlParameter p, NpgsqlDbType t, bool isNull, Func<object> value)
        {
            p.NpgsqlDbType = t;
            p.Value = isNull ? DBNull.Value : value();
        }

        internal static bool ToBool(object v)
        {
            if (v is bool) return (bool)v;
            if (v is string)
            {
                string s = ((string)v).Trim();
                if (s == "1") return true;
                if (s == "0" || s == "") return false;
                return bool.Parse(s);
            }
            return Convert.ToInt64(v) != 0;
        }

        static DbType Infer(object v)
        {
            if (v is int) return DbType.Int32;
            if (v is short || v is byte) return DbType.Int16;
            if (v is long) return DbType.Int64;
            if (v is bool) return DbType.Boolean;
            if (v is decimal) return DbType.Decimal;
            if (v is double) return DbType.Double;
            if (v is float) return DbType.Single;
            if (v is DateTime) return DbType.DateTime;
            if (v is Guid) return DbType.Guid;
            if (v is byte[]) return DbType.Binary;
            return DbType.String;
        }
    }

    public sealed class StandInParameterCollection : DbParameterCollection
    {
        readonly List<StandInParameter> list = new List<StandInParameter>();
        internal IEnumerable<StandInParameter> Items { get { return list; } }
        public override int Count { get { return list.Count; } }
        public override object SyncRoot { get { return ((ICollection)list).SyncRoot; } }
        public override int Add(object value) { list.Add((StandInParameter)value); return list.Count - 1; }
        public override void AddRange(Array values) { foreach (object v in values) Add(v); }
        public override void Clear() { list.Clear(); }
        public override bool Contains(object value) { return list.Contains((StandInParameter)value); }
        public override bool Contains(string value) { return IndexOf(value) >= 0; }
        public override void CopyTo(Array array, int index) { ((ICollection)list).CopyTo(array, index); }
        public override IEnumerator GetEnumerator() { return list.GetEnumerator(); }
        public override int IndexOf(object value) { return list.IndexOf((StandInParameter)value); }
        public override int IndexOf(string parameterName)
        {
            string n = parameterName.TrimStart('@', ':');
            return list.FindIndex(p => string.Equals(p.BareName, n, StringComparison.OrdinalIgnoreCase));
        }
        public override void Insert(int index, object value) { list.Insert(index, (StandInParameter)value); }
        public override void Remove(object value) { list.Remove((StandInParameter)value); }
        public override void RemoveAt(int index) { list.RemoveAt(index); }
        public override void RemoveAt(string parameterName) { RemoveAt(IndexOf(parameterName)); }
        protected override DbParameter GetParameter(int index) { return list[index]; }
        /// <summary>
        /// An unknown name gives index -1 here and so an ArgumentOutOfRangeException, unlike
        /// SqlParameterCollection, which throws IndexOutOfRangeException.
        /// </summary>
        protected override DbParameter GetParameter(string parameterName) { return list[IndexOf(parameterName)]; }
        protected override void SetParameter(int index, DbParameter value) { list[index] = (StandInParameter)value; }
        protected override void SetParameter(string parameterName, DbParameter value) { list[IndexOf(parameterName)] = (StandInParameter)value; }
    }

    public sealed class StandInDataAdapter : DbDataAdapter
    {
        public StandInDataAdapter() { }
        public StandInDataAdapter(StandInCommand selectCommand) { SelectCommand = selectCommand; }
    }
}
