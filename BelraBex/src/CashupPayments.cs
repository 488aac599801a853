/*
 * Reads and writes cash-up payment amounts per payment type, plus four totals that are stored as
 * columns on the cash-up row itself. The load methods return one list. Real payment types appear
 * with their positive PaymentTypeID, and the four totals appear as entries with PaymentTypeID -1
 * and a fixed display name. SaveCashupPayments takes such a list back: it inserts positive entries
 * as payment rows and sends each negative entry through getColumnName to an update of the matching
 * cash-up column. Consolidated loads first resolve the member cash-ups of a consolidated cash-up
 * and then sum across them. Each query opens its own handler from
 * DatabaseHandler.GetDatabaseHandler.
 */
using System;
using System.Collections.Generic;
using System.Data;
using DatabaseHandlers.DatabaseInterface;
using System.Data.Common;
using SBase;

namespace BelraBex
{
    public class CashupPayments
    {
        /// <summary>
        /// Sums payment amounts per payment type across the given cash-ups, in type ID order, then
        /// appends the four cash-up totals summed over the same cash-ups. Any exception is logged
        /// and the list built so far is returned, so callers can receive a partial list rather than
        /// an error.
        /// </summary>
        public static List<Structs.UserCashupPayments> LoadCashupManagementPayments(List<int> pCashupIDs)
        {
            List<Structs.UserCashupPayments> lstPayments = new List<Structs.UserCashupPayments>();
            string cashupIDs = "";

            if (pCashupIDs.Count > 0)
            {
                for (int i = 0; i < pCashupIDs.Count; i++)
                {
                    // Builds the text for the IN clause. For IDs 5 and 7 the loop gives "5 ,7 ,",
                    // and the Remove below drops the final comma, leaving "5 ,7 ".
                    cashupIDs = cashupIDs + pCashupIDs[i].ToString() + " ,";
                }

                cashupIDs = cashupIDs.Remove(cashupIDs.Length - 1, 1);
            }

            try
            {
                DataSet ds = new DataSet();

                using (IDatabase dbRead = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                {
                    // Takes the payment type name from a correlated subquery for each group, and
                    // orders by PaymentTypeID so the entries come out in type order.
                    string query = "SELECT PaymentTypeID"
                                 + ", (SELECT Name FROM SdlPaymentTypes PT WHERE CP.PaymentTypeID = PT.PaymentTypeID)"
                                 + ", SUM(Amount)"
                                 + " FROM SdCashupPayments CP"
                                 + " WHERE CashUpID in (" + cashupIDs + ")"
                                 + " GROUP BY PaymentTypeID" + " ORDER BY PaymentTypeID";
                    dbRead.CreateCommand(query, null);
                    using (DbDataAdapter da = dbRead.CreateAdapter())
                    {
                        da.Fill(ds);
                    }
                }

                DataTable dtPayments = new DataTable();
                if (ds != null && ds.Tables != null)
                {
                    dtPayments = ds.Tables[0];
                }

                foreach (DataRow details in dtPayments.Rows)
                {
                    Structs.UserCashupPayments payment = new Structs.UserCashupPayments();

                    // Columns are read by position, so they must keep the SELECT order: type ID,
                    // name, summed amount.
                    payment.PaymentTypeID = Convert.ToInt32(details[0]);
                    payment.Name = Convert.ToString(details[1]);
                    payment.Amount = Convert.ToDecimal(details[2]);

                    lstPayments.Add(payment);
                }

                // Passes -1 as the single cash-up ID. With a non-empty ID list and the summarised
                // flag set, getValuesOnCashup sums over the list and never reads that ID.
                lstPayments.AddRange(getValuesOnCashup(-1, pCashupIDs, true));
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
            }
            return lstPayments;
        }

        /// <summary>
        /// Writes an edited list back. Entries with a positive PaymentTypeID become new payment
        /// rows, negative ones update a total column on the cash-up row, and an ID of zero is
        /// ignored. Each insert that runs overwrites result, so the return value reports only the
        /// last insert executed (true when it affected exactly one row). Result stays false when
        /// the list has no positive entries, and the cash-up updates never change it.
        /// </summary>
        public static bool SaveCashupPayments(int pCashUpID, List<Structs.UserCashupPayments> pUserCashOnHand)
        {
            bool result = false;

            //Save Cash-up Payments
            foreach (Structs.UserCashupPayments payment in pUserCashOnHand)
            {
                if (payment.PaymentTypeID > 0) //save as sdlPaymentType
                {
                    try
                    {
                        // The new key is taken as MAX+1 inside the insert itself, or 1 when the
                        // table is empty. Amount is formatted with the invariant culture, so the
                        // SQL text always uses a point as the decimal separator.
                        string query = "INSERT INTO SdCashupPayments (CashUpPaymentID, CashUpID, PaymentTypeID, Amount) VALUES ((SELECT ISNULL(MAX(CP.CashUpPaymentID + 1), 1) FROM SdCashupPayments CP), "
                                     + pCashUpID + ", " + payment.PaymentTypeID + ", " + payment.Amount.ToString(System.Globalization.CultureInfo.InvariantCulture) + ");";

                        // Each insert uses its own handler. Rows inserted before a failing one
                        // therefore stay saved, and after a failure is logged the loop moves on to
                        // the next entry.
                        using (IDatabase dbWrite = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                        {
                            dbWrite.CreateCommand(query, null);
                            result = dbWrite.ExecuteNonQuery() == 1;
                        }
                    }
                    catch (System.Exception ex)
                    {
                        Utils.WriteLog(ex, Utils.LogType.Error);
                    }

                    // Skips the negative-ID branch, so a positive entry is never also treated as a
                    // cash-up total.
                    continue;
                }

                if (payment.PaymentTypeID < 0) //update cashup table
                {
                    // Negative IDs are the totals produced by getValuesOnCashup, and their Name
                    // decides which column is updated.
                    updateCashup(pCashUpID, payment.Amount, payment.Name);
                }
            }

            return result;
        }

        /// <summary>
        /// Sets one total column on the SXCashUps row whose CashUpNumber equals the given ID.
        /// Errors are logged and swallowed, so SaveCashupPayments never learns of them.
        /// </summary>
        private static void updateCashup(int cashUpID, decimal amount, string name)
        {
            try
            {
                //map col names
                string colName = getColumnName(name);

                // The two closed-to amounts are stored as magnitudes, so an entry of -250.00 is
                // written as 250.
                if (colName == "ClosedToResAmount" || colName == "ClosedToAccAmount")
                {
                    amount = Math.Abs(amount);
                }

                string update = "UPDATE SXCashUps"
                              + " SET " + colName + " = " + amount.ToString(System.Globalization.CultureInfo.InvariantCulture)
                              + " WHERE CashUpNumber = " + cashUpID.ToString();

                using (IDatabase dbWrite = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                {
                    dbWrite.CreateCommand(update, null);
                    dbWrite.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
            }
        }

        /// <summary>
        /// Maps the display names set in getValuesOnCashup to SXCashUps column names. Matching is
        /// exact and case-sensitive, so these strings must stay identical to the ones there; any
        /// other name gives null.
        /// </summary>
        private static string getColumnName(string pName)
        {
            if (pName == "Float Amount")
            {
                return "UserFloatAmount";
            }
            else if (pName == "Closed to Reservation")
            {
                return "ClosedToResAmount";
            }
            else if (pName == "Closed to Account")
            {
                return "ClosedToAccAmount";
            }
            else if (pName == "Total Cash on Hand")
            {
                return "UserCashOnHand";
            }

            return null;
        }

        /// <summary>
        /// Loads the payment lines of one cash-up, or, for a consolidated cash-up, the per-type
        /// sums over its member cash-ups; then it appends the four totals from getValuesOnCashup.
        /// Query errors are logged and a partial list is returned. The member IDs, however, are
        /// read outside the try, so an exception from getConsCashUpIDs reaches the caller.
        /// </summary>
        public static List<Structs.UserCashupPayments> LoadUserCashPayments(int pCashupID, bool pIsConsolidated)
        {
            List<Structs.UserCashupPayments> lstPayments = new List<Structs.UserCashupPayments>();

            #region Consolidated
            List<int> lstCashupIDs = new List<int>();
            String cashupIDs = "";

            if (pIsConsolidated)
            {
                //get cashup ids out based on cons cashup
                lstCashupIDs = getConsCashUpIDs(pCashupID);

                if (lstCashupIDs.Count > 0)
                {
                    for (int i = 0; i < lstCashupIDs.Count; i++)
                    {
                        cashupIDs = cashupIDs + lstCashupIDs[i].ToString() + " ,";
                    }

                    cashupIDs = cashupIDs.Remove(cashupIDs.Length - 1, 1);
                }
            }
            #endregion

            //Get Cash-Up information
            try
            {
                DataSet ds = new DataSet();

                using (IDatabase dbRead = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                {
                    string query = "";

                    if (!pIsConsolidated)
                    {
                        // Rows of a single cash-up are not grouped, so two payment rows of the
                        // same type appear as two separate entries.
                        query = " SELECT PaymentTypeID" +
                                     ", (SELECT Name FROM SdlPaymentTypes PT WHERE CP.PaymentTypeID = PT.PaymentTypeID)" +
                                     ", Amount" +
                                     " FROM SdCashupPayments CP" +
                                     " WHERE CashUpID= " + pCashupID.ToString();
                          
                    }
                    else
                    {
                        // Sums the member cash-ups' payments into one entry per type, in type ID
                        // order.
                        query = "SELECT PaymentTypeID"
                                     + ", (SELECT Name FROM SdlPaymentTypes PT WHERE CP.PaymentTypeID = PT.PaymentTypeID)"
                                     + ", SUM(Amount)"
                                     + " FROM SdCashupPayments CP"
                                     + " WHERE CashUpID IS NOT NULL AND CashUpID IN (" + cashupIDs + " ) "
                                     + " GROUP BY PaymentTypeID"
                                     + " ORDER By PaymentTypeID ";
                    }


                    dbRead.CreateCommand(query, null);
                    using (DbDataAdapter da = dbRead.CreateAdapter())
                    {
                        da.Fill(ds);
                    }
                }

                #region cashup stuff

                //Fill cash up page
                DataTable dtPayments = new DataTable();
                if (ds != null && ds.Tables != null)
                {
                    dtPayments = ds.Tables[0];
                }

                foreach (DataRow details in dtPayments.Rows)
                {
                    Structs.UserCashupPayments payment = new Structs.UserCashupPayments();

                    payment.PaymentTypeID = Convert.ToInt32(details[0]);
                    payment.Name = Convert.ToString(details[1]);
                    payment.Amount = Convert.ToDecimal(details[2]);

                    lstPayments.Add(payment);
                }

                // For a single cash-up, lstCashupIDs is empty, so getValuesOnCashup reads the row
                // of pCashupID itself. For a consolidated one it sums the members and does not use
                // pCashupID.
                lstPayments.AddRange(getValuesOnCashup(pCashupID, lstCashupIDs, true));
                #endregion
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
            }
            return lstPayments;
        }

        /// <summary>
        /// Returns the four cash-up totals as pseudo-payments with PaymentTypeID -1, taken either
        /// from one cash-up row or summed over the listed cash-ups. The names set here are the keys
        /// getColumnName uses when saving, so the two must change together.
        /// </summary>
        private static List<Structs.UserCashupPayments> getValuesOnCashup(int pCashupID, List<int> pCashupIDs = null, bool pSummarisedCashup = false)
        {
            string cashupIDs = "";
            if (pCashupIDs.Count > 0)
            {
                for (int i = 0; i < pCashupIDs.Count; i++)
                {
                    cashupIDs = cashupIDs + pCashupIDs[i].ToString() + " ,";
                }

                cashupIDs = cashupIDs.Remove(cashupIDs.Length - 1, 1);
            }


            List<Structs.UserCashupPayments> lstPayments = new List<Structs.UserCashupPayments>();
            try
            {
                DataSet ds = new DataSet();

                using (IDatabase dbRead = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                {
                    string query = "";
                    // Reads a single row unless summarising over a non-empty list. For example, ID
                    // 12 with an empty list reads only the row with CashUpNumber 12.
                    if (!pSummarisedCashup || pCashupIDs.Count == 0)
                    {
                        // ISNULL turns a missing total into 0, so Convert.ToDecimal below never
                        // receives DBNull.
                        query = " SELECT ISNULL(UserFloatAmount, 0), ISNULL(ClosedToAccAmount, 0), ISNULL(ClosedToResAmount, 0), ISNULL(UserCashOnHand, 0)" +
                            " FROM SXCashUps" +
                            " WHERE CashUpNumber = " + pCashupID.ToString();
                    }
                    else
                    {
                        // An aggregate query without GROUP BY returns one row even when no cash-up
                        // matches. ISNULL then yields 0 for each sum, so four zero entries come
                        // back.
                        query =
                            " SELECT ISNULL(SUM(UserFloatAmount), 0), ISNULL(SUM(ClosedToAccAmount), 0), ISNULL(SUM(ClosedToResAmount), 0), ISNULL(SUM(UserCashOnHand), 0)" +
                            " FROM SXCashUps" +
                            " WHERE CashUpNumber in ( " + cashupIDs + " )";
                    }

                    dbRead.CreateCommand(query, null);
                    using (DbDataAdapter da = dbRead.CreateAdapter())
                    {
                        da.Fill(ds);
                    }
                }

                //Fill cash up page
                DataTable dtPayments = new DataTable();
                if (ds != null && ds.Tables != null)
                {
                    dtPayments = ds.Tables[0];
                }

                // Each row becomes four entries in a fixed order: float, closed to account, closed
                // to reservation, cash on hand, read from columns 0 to 3.
                foreach (DataRow details in dtPayments.Rows)
                {
                    Structs.UserCashupPayments payment = new Structs.UserCashupPayments();

                    payment.PaymentTypeID = -1;
                    payment.Name = "Float Amount";
                    payment.Amount = Convert.ToDecimal(details[0]);

                    lstPayments.Add(payment);

                    payment = new Structs.UserCashupPayments();
                    payment.PaymentTypeID = -1;
                    payment.Name = "Closed to Account";
                    payment.Amount = Convert.ToDecimal(details[1]);

                    lstPayments.Add(payment);

                    payment = new Structs.UserCashupPayments();
                    payment.PaymentTypeID = -1;
                    payment.Name = "Closed to Reservation";
                    payment.Amount = Convert.ToDecimal(details[2]);

                    lstPayments.Add(payment);

                    payment = new Structs.UserCashupPayments();
                    payment.PaymentTypeID = -1;
                    payment.Name = "Total Cash on Hand";
                    payment.Amount = Convert.ToDecimal(details[3]);

                    lstPayments.Add(payment);
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
            }
            return lstPayments;
        }

        /// <summary>
        /// Returns the CashUpNumber of each cash-up linked to the given consolidated cash-up in
        /// SxConsCashup; if none are linked the list is empty. Unlike the other readers here, it
        /// wraps and rethrows errors instead of logging them.
        /// </summary>
        private static List<int> getConsCashUpIDs(int pCashUpID)
        {
            List<int> cIDs = new List<int>();

            string query = "";

            try
            {
                DataSet ds = new DataSet();

                using (IDatabase dbRead = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                {
                    query = "SELECT CashUpNumber FROM SxConsCashup WHERE ConsCashUpNumber=" + pCashUpID.ToString();

                    dbRead.CreateCommand(query, null);
                    using (DbDataAdapter da = dbRead.CreateAdapter())
                    {
                        da.Fill(ds);
                    }
                }

                DataTable dt = new DataTable();
                if (ds != null && ds.Tables != null)
                {
                    dt = ds.Tables[0];
                }

                foreach (DataRow dr in dt.Rows)
                {
                    cIDs.Add(Convert.ToInt32(dr[0]));
                }
            }

            catch (Exception ex)
            {
                throw new Exception("Could not get IDs", ex);
            }

            return cIDs;
        }

    }
}
