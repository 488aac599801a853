/*
 * Wraps one ADO.NET connection from a DbProviderFactory behind IDatabase and keeps a single
 * current command. CreateCommand replaces that command, and the parameter, timeout, type, adapter
 * and Execute calls all act on whichever command it last made, so CreateCommand must come first.
 * Each Execute call and BeginTransaction open the connection on demand, and a transaction begun
 * here is joined by later commands created without one. The SQLGet helpers read one reader column
 * and turn database NULL into a fixed default for each type.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlTypes;
using DatabaseHandlers.DatabaseInterface;

namespace DatabaseHandlers
{
    /// <summary>
    /// IDatabase over ADO.NET: one connection and one current command, all made by the DbProviderFactory.
    /// The connection opens on first use and closes on CloseConnection or Dispose.
    /// </summary>
    public class AdoDatabase : IDatabase
    {
        /// <summary>
        /// Makes the connection, every command, parameter and data adapter, so all of them come
        /// from the same provider.
        /// </summary>
        private readonly DbProviderFactory mFactory;
        private readonly DbConnection mConnection;
        /// <summary>
        /// Null until the first CreateCommand and again after Dispose; calls that use it before
        /// CreateCommand throw NullReferenceException.
        /// </summary>
        private DbCommand mCommand;
        /// <summary>
        /// Set by BeginTransaction and never cleared here, so later commands keep joining it while
        /// its Connection is non-null.
        /// </summary>
        private DbTransaction mTransaction;

        public AdoDatabase(DbProviderFactory factory, string connectionString)
        {
            mFactory = factory;
            mConnection = factory.CreateConnection();
            mConnection.ConnectionString = connectionString;
        }

        public void OpenConnection()
        {
            if (mConnection.State != ConnectionState.Open)
            {
                mConnection.Open();
            }
        }

        public void CloseConnection()
        {
            if (mConnection.State != ConnectionState.Closed)
            {
                mConnection.Close();
            }
        }

        public string Database()
        {
            return mConnection.Database;
        }

        public string DataSource()
        {
            return mConnection.DataSource;
        }

        public void CreateCommand(string sql)
        {
            CreateCommand(sql, null);
        }

        public void CreateCommand(string sql, DbTransaction transaction)
        {
            mCommand = mFactory.CreateCommand();
            mCommand.Connection = mConnection;
            mCommand.CommandText = sql;
            // An explicit transaction wins; with none, the stored one is used only while its
            // Connection is non-null, which for SqlClient stops after commit or rollback.
            if (transaction == null && mTransaction != null && mTransaction.Connection != null)
            {
                // a command on a connection with a pending transaction must join it
                transaction = mTransaction;
            }
            mCommand.Transaction = transaction;
        }

        public void AddParameter(string name, DbType dbType, object value)
        {
            AddParameter(name, dbType, value, ParameterDirection.Input);
        }

        public void AddParameter(string name, DbType dbType, object value, ParameterDirection direction)
        {
            DbParameter lParameter = mFactory.CreateParameter();
            lParameter.ParameterName = name;
            lParameter.DbType = dbType;
            lParameter.Direction = direction;
            // A C# null becomes DBNull.Value, since ADO.NET treats a null Value as a parameter not
            // supplied rather than as SQL NULL.
            lParameter.Value = value ?? DBNull.Value;
            mCommand.Parameters.Add(lParameter);
        }

        /// <summary>
        /// In ADO.NET 0 means no time limit; a command keeps the provider default until this is
        /// called.
        /// </summary>
        public void SetCommandTimeout(int timeout = 0)
        {
            mCommand.CommandTimeout = timeout;
        }

        public void SetCommandType(CommandType commandType)
        {
            mCommand.CommandType = commandType;
        }

        public DbDataReader ExecuteReader()
        {
            OpenConnection();
            return mCommand.ExecuteReader();
        }

        public int ExecuteNonQuery()
        {
            OpenConnection();
            return mCommand.ExecuteNonQuery();
        }

        public object ExecuteScalar()
        {
            OpenConnection();
            return mCommand.ExecuteScalar();
        }

        public DbTransaction BeginTransaction()
        {
            OpenConnection();
            mTransaction = mConnection.BeginTransaction();
            return mTransaction;
        }

        public DbDataAdapter CreateAdapter()
        {
            // The adapter gets the current command object itself, so a later CreateCommand leaves
            // the adapter on the old command.
            DbDataAdapter lAdapter = mFactory.CreateDataAdapter();
            lAdapter.SelectCommand = mCommand;
            return lAdapter;
        }

        public int SQLGetId(IDataReader reader, int ordinal = 0)
        {
            // NULL gives -1, so 0 stays a usable ID; Convert.ToInt32 takes any numeric column,
            // e.g. a bigint 42 gives 42, while one above Int32.MaxValue throws OverflowException.
            return reader.IsDBNull(ordinal) ? -1 : Convert.ToInt32(reader.GetValue(ordinal));
        }

        public long SQLGetLongId(IDataReader reader, int ordinal)
        {
            return reader.IsDBNull(ordinal) ? -1 : Convert.ToInt64(reader.GetValue(ordinal));
        }

        public int SQLGetZeroId(IDataReader reader, int ordinal)
        {
            return reader.IsDBNull(ordinal) ? 0 : Convert.ToInt32(reader.GetValue(ordinal));
        }

        public string SQLGetString(IDataReader reader, int ordinal, string defaultValue = "")
        {
            return reader.IsDBNull(ordinal) ? defaultValue : Convert.ToString(reader.GetValue(ordinal));
        }

        public string SQLGetStringMax(IDataReader reader, int ordinal, int maxLength)
        {
            string lValue = SQLGetString(reader, ordinal);
            // NULL becomes "" first; with maxLength 3, "abcdef" gives "abc", and a negative
            // maxLength makes Substring throw ArgumentOutOfRangeException.
            return lValue.Length > maxLength ? lValue.Substring(0, maxLength) : lValue;
        }

        public decimal SQLGetDecimal(IDataReader reader, int ordinal)
        {
            return reader.IsDBNull(ordinal) ? decimal.Zero : Convert.ToDecimal(reader.GetValue(ordinal));
        }

        public DateTime SQLGetDateTime(IDataReader reader, int ordinal)
        {
            // NULL maps to SqlDateTime.MinValue, the earliest value SQL Server's datetime type
            // holds, not DateTime.MinValue.
            return reader.IsDBNull(ordinal) ? SqlDateTime.MinValue.Value : Convert.ToDateTime(reader.GetValue(ordinal));
        }

        public bool SQLGetBoolean(IDataReader reader, int ordinal)
        {
            // NULL reads as false; Convert.ToBoolean accepts bit and integer columns and the
            // strings "True"/"False", but the string "1" throws FormatException.
            return !reader.IsDBNull(ordinal) && Convert.ToBoolean(reader.GetValue(ordinal));
        }

        public Guid SQLGetGuid(IDataReader reader, int ordinal)
        {
            if (reader.IsDBNull(ordinal))
            {
                return Guid.Empty;
            }
            object lValue = reader.GetValue(ordinal);
            // A column already read as Guid passes straight through; anything else is parsed from
            // its string form, and a malformed string throws FormatException.
            return lValue is Guid ? (Guid)lValue : new Guid(Convert.ToString(lValue));
        }

        public void Dispose()
        {
            if (mCommand != null)
            {
                mCommand.Dispose();
                mCommand = null;
            }
            // Disposing the connection also closes it, so no CloseConnection call is needed first.
            mConnection.Dispose();
        }
    }
}
