/*
 * Stores and reads per-month-end suspense rows in SdlMonthlySuspense and keeps the GL opening and
 * closing balances on SdlMonthEnds. GetSuspenseDetails returns every suspense row for one month
 * end. SaveGL first updates the month-end row, taking its opening balance from the row whose ID is
 * one lower and its closing balance from the sum of the details, then inserts each detail under a
 * new sequence ID. Setting GLDateCreated there is what takes a month end off the list that
 * GetOutstandingGLMonthEndIDs returns. Each method opens its own database handler and rethrows any
 * failure wrapped in a new Exception that keeps the original as its inner exception.
 */
using System.Collections.Generic;
using System.Data;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using SBase;

namespace BelraBex {
    /// <summary>
    /// Reads and writes the per-month-end suspense rows, and keeps the GL opening and closing
    /// balances on GarletorMonthEnds.
    /// </summary>
    public class GarletorMonthlySuspense {
        /// <summary>
        /// Get Suspense Details
        /// </summary>
        /// <param name="pMonthEndID"></param>
        /// <returns></returns>
        public static List<Structs.SuspenseDetails> GetSuspenseDetails(int pMonthEndID) {
            var loSuspDetails = new List<Structs.SuspenseDetails>();
            // A non-positive ID returns an empty list without opening a connection.
            if (pMonthEndID <= 0) return loSuspDetails;
            try {
                // The column order here fixes the reader ordinals 0 to 10 used below, so adding or
                // moving a column means renumbering every SQLGet call.
                var lsSql = @"SELECT SuspenseID,MonthEndID,ReservationID,PosTabID,ContactID,AccountID,Deposits,Payments,CreditNotes,DebtorsBalance,DateEffective FROM SdlMonthlySuspense WHERE MonthEndID=" + pMonthEndID.ToString();
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(string.Empty)) {
                    db.CreateCommand(lsSql, null);
                    using (var Reader = db.ExecuteReader()) {
                        while (Reader.Read()) {
                            var lSusp = new Structs.SuspenseDetails {
                                SuspenseID = db.SQLGetId(Reader, 0),
                                MonthEndID = db.SQLGetId(Reader, 1),
                                ReservationID = db.SQLGetId(Reader, 2),
                                PosTabID = db.SQLGetId(Reader, 3),
                                ContactID = db.SQLGetId(Reader, 4),
                                AccountID = db.SQLGetId(Reader, 5),
                                Deposits = db.SQLGetDecimal(Reader, 6),
                                Payments = db.SQLGetDecimal(Reader, 7),
                                CreditNotes = db.SQLGetDecimal(Reader, 8),
                                DebtorsBalance = db.SQLGetDecimal(Reader, 9),
                                DateEffective = db.SQLGetDateTime(Reader, 10)
                            };
                            loSuspDetails.Add(lSusp);
                        }
                    }
                }
            } catch (System.Exception ex) {
                // Any failure, including failure to open the connection, discards the rows read so
                // far, so callers get either the full list or an exception.
                throw new System.Exception("Could not load Suspense Details", ex);
            }
            return loSuspDetails;
        }
        /// <summary>
        /// Save the GL Details
        /// </summary>
        /// <param name="pDetails"></param>
        /// <param name="pMonthEndID"></param>
        public static bool SaveGL(List<Structs.SuspenseDetails> pDetails, int pMonthEndID) {
            // A non-positive ID returns false before anything is written.
            if (pMonthEndID <= 0) return false;
            var lRecordId = -1;
            var lbOK = false;
            // The closing balance is the sum of DebtorsBalance over the details; for example, rows
            // of 100, -20 and 5 give 85, and a null or empty list gives 0.
            var lgCloseBalance = 0.0M;
            try {
                if (pDetails != null && pDetails.Count > 0) {
                    foreach (var lDet in pDetails) {
                        lgCloseBalance += lDet.DebtorsBalance;
                    }
                }
                // The opening balance is copied from the close balance of MonthEndID minus one,
                // not from the previous month end by date; if that row is missing or its close
                // balance is null, ISNULL makes the opening balance 0.
                var sql = @"UPDATE SdlMonthEnds SET GLOpenBalance=ISNULL((SELECT op.GLCloseBalance FROM SdlMonthEnds as op WHERE op.MonthEndID=@PrevID),0), GLCloseBalance=@CloseBalance, GLDateCreated = @Date WHERE MonthEndID = @ID";
                using (IDatabase lcDB = DatabaseHandler.GetDatabaseHandler(string.Empty)) {
                    lcDB.CreateCommand(sql, null);
                    lcDB.AddParameter("@Date", DbType.DateTime, System.DateTime.Now, ParameterDirection.Input);
                    // For month end 12 this reads the close balance of row 11; for month end 1 it
                    // looks up ID 0.
                    lcDB.AddParameter("@PrevID", DbType.Int32, (pMonthEndID - 1), ParameterDirection.Input);
                    lcDB.AddParameter("@CloseBalance", DbType.Currency, lgCloseBalance, ParameterDirection.Input);
                    lcDB.AddParameter("@ID", DbType.Int32, pMonthEndID, ParameterDirection.Input);
                    var lnRowsAfected = lcDB.ExecuteNonQuery();
                    // If no SdlMonthEnds row has this ID, the method returns false before
                    // inserting, so no detail rows are written for a month end that was not
                    // updated.
                    if (lnRowsAfected <= 0) return false;

                    sql = @"INSERT INTO SdlMonthlySuspense ( SuspenseID,MonthEndID,ReservationID,PosTabID,ContactID,AccountID,Deposits,Payments,CreditNotes,DebtorsBalance,DateEffective) VALUES (@SuspenseID,@MonthEndID,@ReservationID,@PosTabID,@ContactID,@AccountID,@Deposits,@Payments,@CreditNotes,@DebtorsBalance,@DateEffective)";
                    // The same handler is reused for every insert, and CreateCommand is called
                    // again for each row before that row's parameters are added.
                    if (pDetails != null) {
                        foreach (var susp in pDetails) {
                            lcDB.CreateCommand(sql, null);
                            // Each SuspenseID comes from GarletorSequence, one call per row. A
                            // non-positive value aborts the loop, and rows inserted before it stay
                            // as they are, because no transaction is opened here.
                            lRecordId = SdlSequence.GetNextValue("SdlMonthlySuspense");
                            
                            if (lRecordId <= 0) {
                                throw new System.Exception("SdlMonthlySuspense: SuspenseID could not be retrieved from getNextValue() !");
                            }
                            lcDB.AddParameter("@SuspenseID", DbType.Int32, lRecordId, ParameterDirection.Input);
                            // The stored MonthEndID comes from each detail, not from pMonthEndID,
                            // so every row is saved under whatever month end it carries.
                            lcDB.AddParameter("@MonthEndID", DbType.Int32, Utils.SQLSetIdParm(susp.MonthEndID), ParameterDirection.Input);
                            lcDB.AddParameter("@ReservationID", DbType.Int32, Utils.SQLSetIdParm(susp.ReservationID), ParameterDirection.Input);
                            lcDB.AddParameter("@PosTabID", DbType.Int32, Utils.SQLSetIdParm(susp.PosTabID), ParameterDirection.Input);
                            lcDB.AddParameter("@ContactID", DbType.Int32, Utils.SQLSetIdParm(susp.ContactID), ParameterDirection.Input);
                            lcDB.AddParameter("@AccountID", DbType.Int32, Utils.SQLSetIdParm(susp.AccountID), ParameterDirection.Input);
                            lcDB.AddParameter("@Deposits", DbType.Currency, susp.Deposits, ParameterDirection.Input);
                            lcDB.AddParameter("@Payments", DbType.Currency, susp.Payments, ParameterDirection.Input);
                            lcDB.AddParameter("@CreditNotes", DbType.Currency, susp.CreditNotes, ParameterDirection.Input);
                            lcDB.AddParameter("@DebtorsBalance", DbType.Currency, susp.DebtorsBalance, ParameterDirection.Input);
                            lcDB.AddParameter("@DateEffective", DbType.DateTime, susp.DateEffective, ParameterDirection.Input);
                            // The insert's row count is not checked; only an exception stops the
                            // loop.
                            lcDB.ExecuteNonQuery();
                        }
                    }
                    // True is returned only when the update matched a row and every insert ran;
                    // false is returned only for a non-positive ID or an update that matched no
                    // row, and all other failures surface as exceptions.
                    lbOK = true;
                }
            } catch (System.Exception ex) {
                throw new System.Exception("Could not save Suspense Details", ex);
            }
            return lbOK;
        }

        /// <summary>
        /// Get all the MonthEndIDS which have no GL yet.
        /// Start from the first month end that has a GL
        /// </summary>
        /// <returns></returns>
        public static List<int> GetOutstandingGLMonthEndIDs() {
            var loMonthEndIdList = new List<int>();

            try {
                // The lower bound is the lowest MonthEndID that has a GLDateCreated, or -1 if none
                // has one, in which case every month end without a GL is returned. For example,
                // with IDs 1 to 5 and GL dates on 3 and 4, the bound is 3 and only 5 is returned.
                // The query has no ORDER BY, so the order of the returned IDs is not fixed.
                var lsSql = @"SELECT Outstanding.MonthEndID FROM SdlMonthEnds AS Outstanding WHERE Outstanding.MonthEndID >= ISNULL((SELECT TOP 1 SUB.MonthEndID FROM SdlMonthEnds AS SUB WHERE SUB.GLDateCreated IS NOT NULL ORDER BY SUB.MonthEndID ASC), -1) AND Outstanding.GLDateCreated IS NULL";
                using (DatabaseHandlers.DatabaseInterface.IDatabase lcDB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(string.Empty)) {
                    lcDB.CreateCommand(lsSql, null);

                    using (var lcRead = lcDB.ExecuteReader()) {
                        while (lcRead.Read()) {
                            loMonthEndIdList.Add(lcDB.SQLGetId(lcRead, 0));

                        }
                    }
                }
            } catch (System.Exception ex) {
                // Any failure is rethrown wrapped, with the original exception kept as its inner
                // exception.
                throw new System.Exception("Could not get outstanding GL MonthEndIDs", ex);
            }
            // An empty list means no month end is outstanding from the first one that has a GL.
            return loMonthEndIdList;
        }
    }
}
