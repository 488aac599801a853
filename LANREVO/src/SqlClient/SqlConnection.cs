using System;
using System.Data;
using System.Data.Common;

namespace LANREVO
{
    /// <summary>
    /// LANREVO's SQL connection. Declared in namespace LANREVO, it is the SqlConnection the classes here name (it
    /// comes before their System.Data.SqlClient import). It opens a connection of the provider that Base's
    /// DatabaseHandler chooses by its setting (Lordalia.config beside the program: ProviderFactory): with none
    /// named, System.Data.SqlClient on the connection string given here, as before; with one named (the SQL Server
    /// stand-in), that provider on the configured connection string, on the database (Initial Catalog) named here.
    /// </summary>
    public sealed class SqlConnection : IDisposable
    {
        private string mConnectionString = "";

        internal DbConnection Inner { get; private set; }

        public SqlConnection()
        {
            ConnectionString = "";
        }

        public SqlConnection(string pConnectionString)
        {
            ConnectionString = pConnectionString;
        }

        public string ConnectionString
        {
            get { return mConnectionString; }
            set
            {
                mConnectionString = value ?? "";
                DbProviderFactory lFactory = DatabaseHandlers.DatabaseHandler.GetProviderFactory();
                if (Inner == null)
                {
                    Inner = lFactory.CreateConnection();
                }
                if (lFactory is System.Data.SqlClient.SqlClientFactory || mConnectionString == "")
                {
                    Inner.ConnectionString = mConnectionString;
                    return;
                }
                DbConnectionStringBuilder lBuilder = new DbConnectionStringBuilder();
                lBuilder.ConnectionString = mConnectionString;
                object lCatalog;
                if (!lBuilder.TryGetValue("Initial Catalog", out lCatalog) && !lBuilder.TryGetValue("Database", out lCatalog))
                {
                    lCatalog = "";
                }
                Inner.ConnectionString = DatabaseHandlers.DatabaseHandler.GetConnectionString(lFactory, Convert.ToString(lCatalog));
            }
        }

        public ConnectionState State { get { return Inner.State; } }

        public string Database { get { return Inner.Database; } }

        public void Open()
        {
            Inner.Open();
        }

        public void Close()
        {
            Inner.Close();
        }

        public SqlTransaction BeginTransaction()
        {
            return new SqlTransaction(this, Inner.BeginTransaction());
        }

        public SqlTransaction BeginTransaction(IsolationLevel pIsolationLevel)
        {
            return new SqlTransaction(this, Inner.BeginTransaction(pIsolationLevel));
        }

        public SqlTransaction BeginTransaction(string pTransactionName)
        {
            return BeginTransaction();
        }

        public SqlCommand CreateCommand()
        {
            return new SqlCommand("", this);
        }

        public void Dispose()
        {
            Inner.Dispose();
        }
    }
}
