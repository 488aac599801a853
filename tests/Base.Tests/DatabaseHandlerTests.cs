/*
 * Tests DatabaseHandler's static settings: the provider factory and connection string read from
 * Lordalia.config, a database name swapped into the configured connection string, and the
 * IDatabase SQLGet readers that turn NULL columns into defaults. Every test shares the static
 * ConnectionString and ProviderFactoryName, so each one sets them back to null in finally. The
 * config tests delete the file they write, so no later test reads it.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.IO;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using Xunit;

namespace Base.Tests
{
    /// <summary>A provider factory named by the ProviderFactory setting in the tests.</summary>
    public class FakeProviderFactory : DbProviderFactory
    {
        /// <summary>
        /// The test expects GetProviderFactory to return this same object, so looking up the
        /// factory by type name has to reach this static Instance field.
        /// </summary>
        public static readonly FakeProviderFactory Instance = new FakeProviderFactory();
    }

    /// <summary>
    /// xUnit runs classes in one collection one after another. That keeps the tests that change the
    /// shared static handler settings and the config file from overlapping.
    /// </summary>
    [Collection("DatabaseHandler settings")]
    public class DatabaseHandlerTests
    {
        /// <summary>
        /// Lordalia.config is written beside the test assembly, which is where the tests expect the
        /// handler to look for it.
        /// </summary>
        private static readonly string ConfigPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Lordalia.config");

        private static void WriteConfig(string pAttributes)
        {
            // Puts the given attributes on the one AppSettings element. The two settings are then
            // cleared, which the tests rely on to make the handler read the new file.
            File.WriteAllText(ConfigPath, "<?xml version=\"1.0\" standalone=\"yes\"?>\n<Config xmlns=\"http://tempuri.org/Config.xsd\">\n  <AppSettings " + pAttributes + "/>\n</Config>\n");
            DatabaseHandler.ConnectionString = null;
            DatabaseHandler.ProviderFactoryName = null;
        }

        [Fact]
        public void Provider_and_connection_string_come_from_Lordalia_config()
        {
            try
            {
                // ProviderFactory is given as an assembly-qualified type name that resolves to
                // FakeProviderFactory in this test assembly.
                WriteConfig("ConnectionString=\"Host=127.0.0.1;Database=lordalia\" ProviderFactory=\"Base.Tests.FakeProviderFactory, Base.Tests\"");
                Assert.Same(FakeProviderFactory.Instance, DatabaseHandler.GetProviderFactory());
                Assert.Equal("Host=127.0.0.1;Database=lordalia", DatabaseHandler.ConnectionString);

                // No ProviderFactory attribute here, so the expected result falls back to
                // SqlClientFactory.Instance.
                WriteConfig("ConnectionString=\"Data Source=127.0.0.1;Initial Catalog=lordalia\" ReportsPath=\"r\"");
                Assert.Same(SqlClientFactory.Instance, DatabaseHandler.GetProviderFactory());
            }
            finally
            {
                File.Delete(ConfigPath);
                DatabaseHandler.ConnectionString = null;
                DatabaseHandler.ProviderFactoryName = null;
            }
        }

        [Fact]
        public void A_database_name_replaces_the_catalog_and_a_full_string_is_taken_as_is()
        {
            try
            {
                // The configured string carries an OLE DB style Provider key next to the SqlClient
                // keys.
                DatabaseHandler.ConnectionString = "Data Source=127.0.0.1;Initial Catalog=main;Provider=SQLOLEDB.1;User ID=u";
                // Passing "shared" replaces Initial Catalog ("main" becomes "shared") and keeps
                // Data Source and the other keys.
                var lSql = new SqlConnectionStringBuilder(DatabaseHandler.GetConnectionString(SqlClientFactory.Instance, "shared"));
                Assert.Equal("shared", lSql.InitialCatalog);
                Assert.Equal("127.0.0.1", lSql.DataSource);
                // With an empty name the result still comes back without the Provider key.
                Assert.DoesNotContain("Provider", DatabaseHandler.GetConnectionString(SqlClientFactory.Instance, ""));
                // An argument that is already a whole connection string is returned exactly as
                // given.
                Assert.Equal("Data Source=x;Initial Catalog=y", DatabaseHandler.GetConnectionString(SqlClientFactory.Instance, "Data Source=x;Initial Catalog=y"));

                // For a factory other than SqlClient, the key that takes the name is Database
                // rather than Initial Catalog.
                DatabaseHandler.ConnectionString = "Host=127.0.0.1;Database=main";
                var lOther = new DbConnectionStringBuilder { ConnectionString = DatabaseHandler.GetConnectionString(FakeProviderFactory.Instance, "shared") };
                Assert.Equal("shared", lOther["Database"]);
            }
            finally
            {
                DatabaseHandler.ConnectionString = null;
            }
        }

        [Fact]
        public void Getters_give_the_NULL_defaults_and_the_values()
        {
            // An in-memory table gives an IDataReader without a server. Row one is all NULL and
            // row two holds values, one column per getter type.
            var lTable = new DataTable();
            lTable.Columns.Add("Id", typeof(int));
            lTable.Columns.Add("Name", typeof(string));
            lTable.Columns.Add("Amount", typeof(decimal));
            lTable.Columns.Add("Date", typeof(DateTime));
            lTable.Columns.Add("Flag", typeof(bool));
            lTable.Columns.Add("Guid", typeof(Guid));
            lTable.Columns.Add("LongId", typeof(long));
            lTable.Rows.Add(DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value);
            Guid lGuid = Guid.NewGuid();
            lTable.Rows.Add(5, "abcdef", 12.5m, new DateTime(2024, 2, 29), true, lGuid, 9000000000L);

            try
            {
                DatabaseHandler.ConnectionString = "Data Source=127.0.0.1;Initial Catalog=lordalia";
                // Empty rather than null, together with an explicit connection string. The getters
                // below read only the in-memory table's reader.
                DatabaseHandler.ProviderFactoryName = "";
                using (IDatabase lDB = DatabaseHandler.GetDatabaseHandler())
                using (IDataReader lReader = lTable.CreateDataReader())
                {
                    Assert.True(lReader.Read());
                    // NULL id columns give -1 from SQLGetId but 0 from SQLGetZeroId.
                    Assert.Equal(-1, lDB.SQLGetId(lReader, 0));
                    Assert.Equal(0, lDB.SQLGetZeroId(lReader, 0));
                    Assert.Equal("", lDB.SQLGetString(lReader, 1));
                    // The third argument is the default returned for NULL in place of "".
                    Assert.Equal("Levy", lDB.SQLGetString(lReader, 1, "Levy"));
                    Assert.Equal(0m, lDB.SQLGetDecimal(lReader, 2));
                    // A NULL date gives SqlDateTime.MinValue, not DateTime.MinValue.
                    Assert.Equal(SqlDateTime.MinValue.Value, lDB.SQLGetDateTime(lReader, 3));
                    Assert.False(lDB.SQLGetBoolean(lReader, 4));
                    Assert.Equal(Guid.Empty, lDB.SQLGetGuid(lReader, 5));
                    Assert.Equal(-1L, lDB.SQLGetLongId(lReader, 6));

                    Assert.True(lReader.Read());
                    Assert.Equal(5, lDB.SQLGetId(lReader, 0));
                    // The default is ignored when the column holds a value.
                    Assert.Equal("abcdef", lDB.SQLGetString(lReader, 1, "Levy"));
                    // SQLGetStringMax cuts the six characters "abcdef" down to the first 3, giving
                    // "abc".
                    Assert.Equal("abc", lDB.SQLGetStringMax(lReader, 1, 3));
                    Assert.Equal(12.5m, lDB.SQLGetDecimal(lReader, 2));
                    Assert.Equal(new DateTime(2024, 2, 29), lDB.SQLGetDateTime(lReader, 3));
                    Assert.True(lDB.SQLGetBoolean(lReader, 4));
                    Assert.Equal(lGuid, lDB.SQLGetGuid(lReader, 5));
                    Assert.Equal(9000000000L, lDB.SQLGetLongId(lReader, 6));
                }
            }
            finally
            {
                DatabaseHandler.ConnectionString = null;
                DatabaseHandler.ProviderFactoryName = null;
            }
        }
    }
}
