using System;
using System.Data.Common;
using System.IO;
using System.Reflection;
using DatabaseHandlers.DatabaseInterface;

namespace DatabaseHandlers
{
    /// <summary>
    /// Hands out IDatabase handlers on the connection string of Lordalia.config (SBase.Config,
    /// AppSettings[0].ConnectionString). AppSettings[0].ProviderFactory names the DbProviderFactory
    /// (assembly-qualified type with a static field Instance); empty means SQL Server (System.Data.SqlClient).
    /// </summary>
    public static class DatabaseHandler
    {
        /// <summary>Prefix of parameter names in the SQL text.</summary>
        public const string dbParameter = "@";

        private static string mConnectionString = null;
        private static string mProviderFactoryName = null;

        /// <summary>Connection string; read from Lordalia.config when not set by the program.</summary>
        public static string ConnectionString
        {
            get
            {
                if (mConnectionString == null)
                {
                    ReadConfig();
                }
                return mConnectionString;
            }
            set { mConnectionString = value; }
        }

        /// <summary>Assembly-qualified DbProviderFactory type name; read from Lordalia.config when not set by the program.</summary>
        public static string ProviderFactoryName
        {
            get
            {
                if (mProviderFactoryName == null)
                {
                    ReadConfig();
                }
                return mProviderFactoryName;
            }
            set { mProviderFactoryName = value; }
        }

        private static void ReadConfig()
        {
            SBase.Config lConfig = new SBase.Config();
            lConfig.ReadXml(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Lordalia.config"));
            SBase.Config.AppSettingsRow lRow = lConfig.AppSettings[0];
            if (mConnectionString == null)
            {
                mConnectionString = lRow.IsConnectionStringNull() ? "" : lRow.ConnectionString.Trim();
            }
            if (mProviderFactoryName == null)
            {
                mProviderFactoryName = lRow.IsProviderFactoryNull() ? "" : lRow.ProviderFactory.Trim();
            }
        }

        /// <summary>The factory named by ProviderFactoryName, or SqlClientFactory when none is named.</summary>
        public static DbProviderFactory GetProviderFactory()
        {
            string lName = ProviderFactoryName;
            if (string.IsNullOrEmpty(lName))
            {
                return System.Data.SqlClient.SqlClientFactory.Instance;
            }
            Type lType = Type.GetType(lName, true);
            FieldInfo lField = lType.GetField("Instance", BindingFlags.Public | BindingFlags.Static);
            if (lField == null)
            {
                throw new InvalidOperationException("The provider factory " + lName + " has no public static field Instance");
            }
            return (DbProviderFactory)lField.GetValue(null);
        }

        /// <summary>
        /// The connection string for a database: the configured one when databaseName is empty, databaseName
        /// itself when it is a full connection string, else the configured one on that database.
        /// </summary>
        public static string GetConnectionString(DbProviderFactory factory, string databaseName)
        {
            if (string.IsNullOrEmpty(databaseName))
            {
                return StripProvider(factory, ConnectionString);
            }
            if (databaseName.Contains("="))
            {
                return StripProvider(factory, databaseName);
            }
            DbConnectionStringBuilder lBuilder = factory.CreateConnectionStringBuilder() ?? new DbConnectionStringBuilder();
            lBuilder.ConnectionString = StripProvider(factory, ConnectionString);
            if (lBuilder.ContainsKey("Initial Catalog"))
            {
                lBuilder["Initial Catalog"] = databaseName;
            }
            else
            {
                lBuilder["Database"] = databaseName;
            }
            return lBuilder.ConnectionString;
        }

        // Lordalia.config connection strings may carry an OLE DB "Provider=" key, which SqlClient refuses.
        private static string StripProvider(DbProviderFactory factory, string connectionString)
        {
            if (!(factory is System.Data.SqlClient.SqlClientFactory) || string.IsNullOrEmpty(connectionString))
            {
                return connectionString;
            }
            DbConnectionStringBuilder lBuilder = new DbConnectionStringBuilder();
            lBuilder.ConnectionString = connectionString;
            if (!lBuilder.ContainsKey("Provider"))
            {
                return connectionString;
            }
            lBuilder.Remove("Provider");
            return lBuilder.ConnectionString;
        }

        public static IDatabase GetDatabaseHandler(string databaseName = "")
        {
            DbProviderFactory lFactory = GetProviderFactory();
            return new AdoDatabase(lFactory, GetConnectionString(lFactory, databaseName));
        }

        /// <summary>A bit literal for SQL text (and for String parameter values).</summary>
        public static string SQLBoolean(bool value)
        {
            return value ? "1" : "0";
        }
    }
}
