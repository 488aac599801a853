/*
 * Writes one row through the handler inside a transaction against the test database, reads it back
 * to check the NULL rules, then rolls it back so the fixed id 987654 is free on the next run.
 */
using System.Data;
using System.Data.Common;
using System.Data.SqlTypes;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using SBase;
using Xunit;

namespace Base.Tests
{
    /// <summary>Through the SQL Server stand-in on PostgreSQL (scripts/start-db.sh).</summary>
    [Collection("DatabaseHandler settings")]
    public class StandInTests
    {
        [Fact]
        public void A_row_written_through_the_handler_reads_back_with_the_NULL_rules()
        {
            try
            {
                // Points DatabaseHandler at the test database; the finally block clears those
                // settings again.
                TestDatabase.Use();
                Assert.True(Utils.CheckSQLConnection());
                // The seeded venue 1 has to be present before anything is written.
                Assert.True(Utils.CountRows("SdVenues", "WHERE VenueID=1") == 1);

                using (IDatabase lDB = DatabaseHandler.GetDatabaseHandler())
                {
                    DbTransaction lTran = lDB.BeginTransaction();
                    // The false flag is written into the SQL text through SQLBoolean, and the date
                    // is a literal NULL.
                    lDB.CreateCommand("INSERT INTO SdVenues (VenueID, Name, IsRental, LastBackupDate) VALUES (@VenueID, @Name, " + DatabaseHandler.SQLBoolean(false) + ", NULL)", lTran);
                    lDB.AddParameter("@VenueID", DbType.Int32, 987654, ParameterDirection.Input);
                    // A blank name with the NULL flag set, so the stored value is expected to read
                    // back as "".
                    lDB.AddParameter("@Name", DbType.String, Utils.SQLStringPar("  ", true), ParameterDirection.Input);
                    Assert.Equal(1, lDB.ExecuteNonQuery());

                    lDB.CreateCommand("SELECT VenueID, Name, IsRental, LastBackupDate FROM SdVenues WHERE VenueID=@VenueID");
                    lDB.AddParameter("@VenueID", DbType.Int32, 987654);
                    using (DbDataReader lReader = lDB.ExecuteReader())
                    {
                        Assert.True(lReader.Read());
                        Assert.Equal(987654, lDB.SQLGetId(lReader, 0));
                        Assert.Equal("", lDB.SQLGetString(lReader, 1));
                        Assert.False(lDB.SQLGetBoolean(lReader, 2));
                        // The NULL LastBackupDate reads back as SqlDateTime.MinValue.
                        Assert.Equal(SqlDateTime.MinValue.Value, lDB.SQLGetDateTime(lReader, 3));
                    }
                    lTran.Rollback();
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
