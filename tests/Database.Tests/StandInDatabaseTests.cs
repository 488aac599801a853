using System;
using System.Data;
using System.Data.Common;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using Xunit;

namespace Database.Tests
{
    /// <summary>
    /// DatabaseHandler (Base) on the SQL Server stand-in over PostgreSQL, the database that scripts/start-db.sh
    /// creates from BelraBex/Database/Schema.sql. Every test works inside a transaction it rolls back, or on rows
    /// it deletes, so the database stays as the schema seeds it.
    /// </summary>
    public class StandInDatabaseTests : IDisposable
    {
        public StandInDatabaseTests()
        {
            TestDatabase.Use();
        }

        public void Dispose()
        {
            // ConnectionString and ProviderFactoryName are static, so they would otherwise stay
            // set for whatever runs next in the same process.
            DatabaseHandler.ConnectionString = null;
            DatabaseHandler.ProviderFactoryName = null;
        }

        /// <summary>
        /// Passing pTran makes the statement part of the test's transaction, so its rows see later
        /// queries and vanish at rollback; the affected-row count is discarded.
        /// </summary>
        private static void Run(IDatabase pDB, DbTransaction pTran, string pSql)
        {
            pDB.CreateCommand(pSql, pTran);
            pDB.ExecuteNonQuery();
        }

        [Fact]
        public void Parameters_of_each_type_are_written_and_read_back_with_the_typed_getters()
        {
            Guid lGuid = Guid.NewGuid();
            // Whole seconds only, so the equality check on the value read back does not depend on
            // how sub-second precision is stored.
            DateTime lWhen = new DateTime(2024, 2, 29, 13, 45, 10);
            using (IDatabase lDB = DatabaseHandler.GetDatabaseHandler())
            {
                DbTransaction lTran = lDB.BeginTransaction();
                // Both inserts and the SELECT pass lTran; without it they would run outside the
                // transaction and the rollback would leave the rows behind.
                lDB.CreateCommand("INSERT INTO SdTransactions (TransactionID, Amount, Quantity, IsCashSale, DateCreated, Adults, Comments) " +
                                  "VALUES (@TransactionID, @Amount, @Quantity, @IsCashSale, @DateCreated, @Adults, @Comments)", lTran);
                lDB.AddParameter("@TransactionID", DbType.Int32, 910001, ParameterDirection.Input);
                lDB.AddParameter("@Amount", DbType.Currency, 1234.56m, ParameterDirection.Input);
                lDB.AddParameter("@Quantity", DbType.Decimal, 2.5m, ParameterDirection.Input);
                lDB.AddParameter("@IsCashSale", DbType.Boolean, true, ParameterDirection.Input);
                lDB.AddParameter("@DateCreated", DbType.DateTime, lWhen, ParameterDirection.Input);
                lDB.AddParameter("@Adults", DbType.Int16, (short)3, ParameterDirection.Input);
                // The apostrophes check that a parameter value reaches the table as is, with no
                // quoting by the caller.
                lDB.AddParameter("@Comments", DbType.String, "O'Brien's room", ParameterDirection.Input);
                Assert.Equal(1, lDB.ExecuteNonQuery());
                lDB.CreateCommand("INSERT INTO SdAccounts (AccountID, Name, WebGUIDno, IsActive) VALUES (910001, @Name, @Guid, @IsActive)", lTran);
                lDB.AddParameter("@Name", DbType.String, "Acme", ParameterDirection.Input);
                lDB.AddParameter("@Guid", DbType.Guid, lGuid, ParameterDirection.Input);
                // a bit value given as the String "0", as callers pass DatabaseHandler.SQLBoolean
                lDB.AddParameter("@IsActive", DbType.String, DatabaseHandler.SQLBoolean(false), ParameterDirection.Input);
                Assert.Equal(1, lDB.ExecuteNonQuery());

                // @ID appears twice in the text but is added once, so one parameter must fill both
                // places.
                lDB.CreateCommand("SELECT T.TransactionID, T.Amount, T.Quantity, T.IsCashSale, T.DateCreated, T.Adults, T.Comments, A.WebGUIDno, A.IsActive " +
                                  "FROM SdTransactions T, SdAccounts A WHERE T.TransactionID = @ID AND A.AccountID = @ID", lTran);
                lDB.AddParameter("@ID", DbType.Int32, 910001, ParameterDirection.Input);
                using (DbDataReader lReader = lDB.ExecuteReader())
                {
                    Assert.True(lReader.Read());
                    Assert.Equal(910001, lReader.GetInt32(0));
                    Assert.Equal(1234.56m, lReader.GetDecimal(1));
                    Assert.Equal(2.5m, lDB.SQLGetDecimal(lReader, 2));
                    Assert.True(lReader.GetBoolean(3));
                    // The bit column must come back as a .NET bool, not as a number.
                    Assert.Equal(typeof(bool), lReader.GetFieldType(3));
                    Assert.Equal(lWhen, lReader.GetDateTime(4));
                    Assert.Equal((short)3, lReader.GetInt16(5));
                    Assert.Equal("O'Brien's room", lReader.GetString(6));
                    Assert.Equal(lGuid, lDB.SQLGetGuid(lReader, 7));
                    // The String "0" stored into the bit column reads back as false.
                    Assert.False(lDB.SQLGetBoolean(lReader, 8));
                    Assert.Equal("IsCashSale", lReader.GetName(3));
                }
                lTran.Rollback();
            }
        }

        [Fact]
        public void A_TOP_ISNULL_NOLOCK_DATEADD_query_picks_the_latest_recent_row()
        {
            using (IDatabase lDB = DatabaseHandler.GetDatabaseHandler())
            {
                DbTransaction lTran = lDB.BeginTransaction();
                // Ann was created 10 days ago, outside the 7-day window.
                Run(lDB, lTran, "INSERT INTO SdContacts (ContactID, Firstname, Lastname, DateCreated, IsActive) VALUES (910011, 'Ann', NULL, DATEADD(dd, -10, GETDATE()), 1)");
                // Ben was created 2 hours ago and is active, so he is the only row the query can
                // return.
                Run(lDB, lTran, "INSERT INTO SdContacts (ContactID, Firstname, Lastname, DateCreated, IsActive) VALUES (910012, 'Ben', NULL, DATEADD(hh, -2, GETDATE()), 1)");
                // Cid is the newest and would win ORDER BY DESC, but IsActive = 0 excludes him.
                Run(lDB, lTran, "INSERT INTO SdContacts (ContactID, Firstname, Lastname, DateCreated, IsActive) VALUES (910013, 'Cid', 'Old', GETDATE(), 0)");

                lDB.CreateCommand("SELECT TOP 1 C.ContactID, ISNULL(C.Firstname,'') + ' ' + ISNULL(C.Lastname,'(none)') AS FullName " +
                                  "FROM [dbo].[SdContacts] C WITH (NOLOCK) WHERE C.IsActive = " + DatabaseHandler.SQLBoolean(true) +
                                  " AND C.DateCreated > DATEADD(day, -7, GETDATE()) AND C.ContactID > 910000 ORDER BY C.DateCreated DESC", lTran);
                using (DbDataReader lReader = lDB.ExecuteReader())
                {
                    Assert.True(lReader.Read());
                    Assert.Equal(910012, lDB.SQLGetId(lReader, 0));
                    // Ben's NULL Lastname becomes '(none)' through ISNULL, giving "Ben (none)".
                    Assert.Equal("Ben (none)", lDB.SQLGetString(lReader, 1));
                    Assert.Equal("FullName", lReader.GetName(1));
                    Assert.False(lReader.Read());
                }
                lTran.Rollback();
            }
        }

        [Fact]
        public void UPDATE_FROM_a_join_sets_only_the_joined_rows()
        {
            using (IDatabase lDB = DatabaseHandler.GetDatabaseHandler())
            {
                DbTransaction lTran = lDB.BeginTransaction();
                // Of the two transactions, only 910021 gets a link row to invoice 910020.
                Run(lDB, lTran, "INSERT INTO SdTransactions (TransactionID, Amount) VALUES (910021, 10)");
                Run(lDB, lTran, "INSERT INTO SdTransactions (TransactionID, Amount) VALUES (910022, 20)");
                Run(lDB, lTran, "INSERT INTO SxInvoiceTransaction (InvoiceID, TransactionID, IsCancelled) VALUES (910020, 910021, 0)");

                // UPDATE by alias with FROM ... INNER JOIN; exactly one row is affected because
                // 910022 has no matching link row.
                lDB.CreateCommand("UPDATE T SET T.InvoiceID = X.InvoiceID FROM SdTransactions T INNER JOIN SxInvoiceTransaction X ON X.TransactionID = T.TransactionID " +
                                  "WHERE X.IsCancelled = " + DatabaseHandler.SQLBoolean(false) + " AND X.InvoiceID = @InvoiceID", lTran);
                lDB.AddParameter("@InvoiceID", DbType.Int32, 910020, ParameterDirection.Input);
                Assert.Equal(1, lDB.ExecuteNonQuery());

                lDB.CreateCommand("SELECT TransactionID, InvoiceID FROM SdTransactions WHERE TransactionID IN (910021, 910022) ORDER BY TransactionID", lTran);
                using (DbDataReader lReader = lDB.ExecuteReader())
                {
                    Assert.True(lReader.Read());
                    Assert.Equal(910020, lDB.SQLGetId(lReader, 1));
                    Assert.True(lReader.Read());
                    // 910022, left out of the join, keeps its InvoiceID, which SQLGetId reads as
                    // -1.
                    Assert.Equal(-1, lDB.SQLGetId(lReader, 1));
                }
                lTran.Rollback();
            }
        }

        [Fact]
        public void A_text_column_compared_with_a_number_is_converted_to_the_number_as_SQL_Server_does()
        {
            using (IDatabase lDB = DatabaseHandler.GetDatabaseHandler())
            {
                DbTransaction lTran = lDB.BeginTransaction();
                // The three RoomName texts: '910030' and '0910030' both convert to the number
                // 910030, '12' does not.
                Run(lDB, lTran, "INSERT INTO SdPosTabs (PosTabID, RoomName, Closed) VALUES (910031, '910030', 0)");
                Run(lDB, lTran, "INSERT INTO SdPosTabs (PosTabID, RoomName, Closed) VALUES (910032, '0910030', 0)");
                Run(lDB, lTran, "INSERT INTO SdPosTabs (PosTabID, RoomName, Closed) VALUES (910033, '12', 0)");
                // as SdhReservation.ReservationHasInHouseTables asks it (RoomName=<reservation id>), and the other way round
                lDB.CreateCommand("SELECT COUNT(*) FROM SdPosTabs WHERE Closed=0 AND RoomName=910030 AND PosTabID > 910030", lTran);
                using (DbDataReader lReader = lDB.ExecuteReader())
                {
                    Assert.True(lReader.Read());
                    Assert.Equal(2, lReader.GetInt32(0));
                }
                // The same conversion with the Int32 parameter on the left of <>, leaving only
                // 910033 ('12').
                lDB.CreateCommand("SELECT PosTabID FROM SdPosTabs WHERE @ID <> RoomName AND PosTabID > 910030", lTran);
                lDB.AddParameter("@ID", DbType.Int32, 910030, ParameterDirection.Input);
                using (DbDataReader lReader = lDB.ExecuteReader())
                {
                    Assert.True(lReader.Read());
                    Assert.Equal(910033, lReader.GetInt32(0));
                    Assert.False(lReader.Read());
                }
                lTran.Rollback();
            }
        }

        [Fact]
        public void A_rolled_back_transaction_leaves_no_row()
        {
            using (IDatabase lDB = DatabaseHandler.GetDatabaseHandler())
            {
                DbTransaction lTran = lDB.BeginTransaction();
                Run(lDB, lTran, "INSERT INTO SdActivities (ActivityID, UserID, Description, ActionDate) VALUES (910031, 1, 'rolled back', GETDATE())");
                lDB.CreateCommand("SELECT COUNT(*) FROM SdActivities WHERE ActivityID = 910031", lTran);
                // Inside the transaction the uncommitted row is visible to the same handler.
                Assert.Equal(1, Convert.ToInt32(lDB.ExecuteScalar()));
                lTran.Rollback();
            }
            // Counted after the rollback and after the handler's using block, so 0 shows the
            // insert did not persist.
            Assert.Equal(0, SBase.Utils.CountRows("SdActivities", "WHERE ActivityID = 910031"));
        }

        [Fact]
        public void A_batch_with_variables_and_a_WHILE_loop_gives_one_result_set_per_pass()
        {
            // the form of CalendarClass.GetAvailability: DECLARE, SET from a query, WHILE ... BEGIN SELECT ... END
            using (IDatabase lDB = DatabaseHandler.GetDatabaseHandler())
            {
                // No transaction here: the batch only reads. Each WHILE pass runs a SELECT and so
                // yields its own result set.
                lDB.CreateCommand(" DECLARE @Date AS datetime SET @Date = @StartDate;" +
                                  " DECLARE @Count AS INT SET @Count = (SELECT COUNT(VenueID) FROM SdVenues WHERE VenueID > 0);" +
                                  " WHILE (@Date <= @EndDate)" +
                                  " BEGIN" +
                                  " SELECT @Date, @Count" +
                                  " SET @Date = DATEADD(DAY,1,@Date)" +
                                  " END");
                lDB.AddParameter("@StartDate", DbType.DateTime, new DateTime(2024, 12, 30), ParameterDirection.Input);
                // 2024-12-30 to 2025-01-01 inclusive gives three passes: Dec 30, Dec 31 and Jan 1,
                // crossing the year boundary.
                lDB.AddParameter("@EndDate", DbType.DateTime, new DateTime(2025, 1, 1), ParameterDirection.Input);
                int lSets = 0;
                using (DbDataReader lReader = lDB.ExecuteReader())
                {
                    // do-while because the reader starts on the first result set; NextResult moves
                    // to the next and returns false after the last.
                    do
                    {
                        Assert.True(lReader.Read());
                        // lSets counts the sets seen so far, so set n must hold the start date
                        // plus n days.
                        Assert.Equal(new DateTime(2024, 12, 30).AddDays(lSets), lDB.SQLGetDateTime(lReader, 0));
                        // Expects the seeded data to hold exactly one venue with VenueID above 0.
                        Assert.Equal(1, lDB.SQLGetId(lReader, 1));
                        lSets++;
                    } while (lReader.NextResult());
                }
                Assert.Equal(3, lSets);
            }
        }

        [Fact]
        public void A_stored_procedure_runs_with_its_parameters_and_fills_an_adapter()
        {
            using (IDatabase lDB = DatabaseHandler.GetDatabaseHandler())
            {
                DbTransaction lTran = lDB.BeginTransaction();
                Run(lDB, lTran, "INSERT INTO SdSalesRecon (SalesReconID, OpeningBalance) VALUES (910041, 0)");
                // The command text is the procedure name; SetCommandType is called after the
                // parameters are added and before execution.
                lDB.CreateCommand("UpdateReconBalances", lTran);
                lDB.AddParameter("@SalesReconID", DbType.Int32, 910041, ParameterDirection.Input);
                // The procedure stores @DebtorLedgerOpening in the DebtorLedger_Opening column, as
                // the assertions below read it.
                lDB.AddParameter("@DebtorLedgerOpening", DbType.Decimal, 12.5m, ParameterDirection.Input);
                lDB.AddParameter("@OpeningBalance", DbType.Decimal, 99.75m, ParameterDirection.Input);
                lDB.SetCommandType(CommandType.StoredProcedure);
                lDB.ExecuteNonQuery();

                lDB.CreateCommand("SELECT SalesReconID, DebtorLedger_Opening, OpeningBalance FROM SdSalesRecon WITH (NOLOCK) WHERE SalesReconID = 910041", lTran);
                DataSet lSet = new DataSet();
                // The adapter is made after the SELECT is created; Fill is expected to run that
                // SELECT within lTran, so it sees the row the procedure updated.
                using (DbDataAdapter lAdapter = lDB.CreateAdapter())
                {
                    lAdapter.Fill(lSet);
                }
                DataRow lRow = lSet.Tables[0].Rows[0];
                Assert.Equal(12.5m, Convert.ToDecimal(lRow["DebtorLedger_Opening"]));
                Assert.Equal(99.75m, Convert.ToDecimal(lRow["OpeningBalance"]));
                // The column name from the query text is kept in the filled DataTable.
                Assert.Equal("SalesReconID", lSet.Tables[0].Columns[0].ColumnName);
                lTran.Rollback();
            }
        }
    }
}
