/*
 * Handles transaction work for reservations and point-of-sale tabs: comparing two SdhTransaction
 * objects field by field, cancelling groups of charges tied to a reservation or a modifier,
 * counting invoiced and booked charges, listing a POS tab with allocation summaries, setting
 * rate-rule flags, saving payments through a card terminal and charging a conference's bookings
 * automatically. Most static members build SQL text, open a handler from
 * DatabaseHandler.GetDatabaseHandler inside a using block, read or execute, and wrap any failure
 * in a new Exception with the original kept as inner exception; getAllocatedTransOnAccOrRes logs
 * instead. The cancelling methods load each matching row into one reused SdhTransaction and call
 * CancelTransaction on it. AutoCharge calls ChargeReservation, checkRatesDefined and
 * CheckTransactionDates for each reservation and stops at the first blocking message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using System.Data.Common;
using SBase;

namespace BelraBex
{
    public partial class SdhTransaction
    {

        /// <summary>
        /// Returns true only when every listed property of this object equals the same property of
        /// pTran, and stops at the first difference. Properties not in the list, such as
        /// PaymentDeviceID and CreditCardReference, do not affect the result. A null pTran throws
        /// NullReferenceException on the first member access.
        /// </summary>
        public bool Compare(SdhTransaction pTran)
        {
            if (this.TransactionID != pTran.TransactionID ||
                this.ReservationID != pTran.ReservationID ||
                this.VenueID != pTran.VenueID ||
                this.ProductID != pTran.ProductID ||
                this.UserID != pTran.UserID ||
                this.AccountID != pTran.AccountID ||
                this.ContactID != pTran.ContactID ||
                this.OriginalReservationID != pTran.OriginalReservationID ||
                this.OriginalAccountID != pTran.OriginalAccountID ||
                this.BankDate != pTran.BankDate ||
                this.DateCreated != pTran.DateCreated ||
                this.DateEffective != pTran.DateEffective ||
                this.DateChanged != pTran.DateChanged ||
                this.ExportDate != pTran.ExportDate ||
                this.ChangeReason != pTran.ChangeReason ||
                this.Comments != pTran.Comments ||
                this.Quantity != pTran.Quantity ||
                this.Amount != pTran.Amount ||
                this.InvRecp != pTran.InvRecp ||
                this.IsCashSale != pTran.IsCashSale ||
                this.IsTransferred != pTran.IsTransferred ||
                this.PaymentTypeID != pTran.PaymentTypeID ||
                this.Tax1ID != pTran.Tax1ID ||
                this.Tax1 != pTran.Tax1 ||
                this.TomsaTransID != pTran.TomsaTransID ||
                this.CommTransID != pTran.CommTransID ||
                this.PackageID != pTran.PackageID ||
                this.CreditNoteID != pTran.CreditNoteID ||
                this.RefundID != pTran.RefundID ||
                this.LevyID != pTran.LevyID ||
                this.ExpenseTypeID != pTran.ExpenseTypeID ||
                this.CommissionPaid != pTran.CommissionPaid ||
                this.IsOpenBalance != pTran.IsOpenBalance ||
                this.ChangeByUserID != pTran.ChangeByUserID ||
                this.ConfResID != pTran.ConfResID ||
                this.IsPOSPrinted != pTran.IsPOSPrinted ||
                this.POSComment != pTran.POSComment ||
                this.CancelTransactionID != pTran.CancelTransactionID ||
                this.UnitPrice != pTran.UnitPrice ||
                this.Tax1Perc != pTran.Tax1Perc ||
                this.CRSPaymentNo != pTran.CRSPaymentNo ||
                this.CRSChargeNo != pTran.CRSChargeNo ||
                this.POSRevenueID != pTran.POSRevenueID ||
                this.TipPaid != pTran.TipPaid ||
                this.TipPaid_TransactionID != pTran.TipPaid_TransactionID ||
                this.POSReceipt != pTran.POSReceipt ||
                this.Tip_UserID != pTran.Tip_UserID ||
                this.Adults != pTran.Adults ||
                this.Child1 != pTran.Child1 ||
                this.Child2 != pTran.Child2 ||
                this.Child3 != pTran.Child3 ||
                this.ForexCurrencyID != pTran.ForexCurrencyID ||
                this.ForexAmount != pTran.ForexAmount ||
                this.ForexExchangeRate != pTran.ForexExchangeRate ||
                this.ForexSymbol != pTran.ForexSymbol ||
                this.ChangeTransactionID != pTran.ChangeTransactionID ||
                this.LevySource_TransactionID != pTran.LevySource_TransactionID ||
                this.CRS_TransactionID != pTran.CRS_TransactionID ||
                this.CRS_DateCreated != pTran.CRS_DateCreated ||
                this.POSTerminalID != pTran.POSTerminalID ||
                this.SalesDepartmentID != pTran.SalesDepartmentID ||
                this.StorageAreaID != pTran.StorageAreaID ||
                this.StockUpdated != pTran.StockUpdated ||
                this.StockExcluded != pTran.StockExcluded ||
                this.Room_ProductID != pTran.Room_ProductID ||
                this.CostPrice != pTran.CostPrice ||
                this.IsPrePaid != pTran.IsPrePaid ||
                this.TransactionType != pTran.TransactionType ||
                this.ReceiptID != pTran.ReceiptID ||
                this.RefundAmount != pTran.RefundAmount ||
                this.RefundComments != pTran.RefundComments ||
                this.RefundDate != pTran.RefundDate ||
                this.RefundID != pTran.RefundID ||
                this.RefundUserID != pTran.RefundUserID ||
                this.ReservationID != pTran.ReservationID ||
                this.PosTabID != pTran.PosTabID ||
                this.InvoiceID != pTran.InvoiceID ||
                this.Barcode != pTran.Barcode ||
                this.Tip_AccountID != pTran.Tip_AccountID
            )
                return false;

            return true;

        }

        /// <summary>
        /// Cancels, in two passes, the uncancelled transactions that were transferred from
        /// reservation pResID, and leaves alone any that IsInvoiced reports as invoiced. A zero or
        /// negative pResID returns false before any database work. The method returns true once
        /// both passes finish and throws a wrapping Exception if any query, load or cancel fails.
        /// </summary>
        public static bool DeleteCRSTransactions(int pResID, int pUserID)
        {

            if (pResID <= 0) return false;

            // One instance is reused for every row, with Load called on it each time; a row whose
            // Load returns false is skipped.
            SdhTransaction vTran = new SdhTransaction(Enums.TransactionTypes.Income);

            try
            {
                // First pass: uncancelled rows that carry a CRS_TransactionID, matched on
                // TransferedFrom_ReservationID rather than on ReservationID.
                string vSql = "SELECT TransactionID FROM SdTransactions " +
                              "WHERE Cancel_TransactionID IS NULL AND CRS_TransactionID IS NOT NULL AND " +
                              "SdTransactions.TransferedFrom_ReservationID=" + pResID.ToString();

                using (IDatabase vDatabase = DatabaseHandler.GetDatabaseHandler())
                {
                    vDatabase.CreateCommand(vSql, null);

                    using (DbDataReader vDataReader = vDatabase.ExecuteReader())
                    {
                        while (vDataReader.Read())
                        {
                            if (vTran.Load(vDatabase.SQLGetId(vDataReader, 0)))
                            {
                                if (!vTran.IsInvoiced())
                                    vTran.CancelTransaction("reservation updated by SRS ", pUserID, -1);

                            }
                        }
                    }

                    //-- cancel rentals

                    vSql = "SELECT TransactionID FROM SdTransactions " +
                               "INNER JOIN SdlProducts ON SdTransactions.ProductID=SdlProducts.ProductID " +
                               "INNER JOIN SdlProductTypes ON SdlProducts.ProductTypeID=SdlProductTypes.ProductTypeID " +
                               "WHERE Cancel_TransactionID IS NULL AND SdTransactions.TransferedFrom_ReservationID=" + pResID.ToString() + " AND " +
                               "((SdTransactions.Package_RateNameID > 0) OR (SdlProductTypes.ProductTypeType=" + ((int)Enums.ProductTypeTypes.Rental).ToString() + "))";

                    // Second pass: rows transferred from the same reservation that have a
                    // Package_RateNameID above zero or a Rental product type, whether or not they
                    // carry a CRS_TransactionID. The same handler is reused; the first reader is
                    // disposed by its using block before this command runs.
                    vDatabase.CreateCommand(vSql, null);

                    using (DbDataReader vDataReader = vDatabase.ExecuteReader())
                    {
                        while (vDataReader.Read())
                        {
                            if (vTran.Load(vDatabase.SQLGetId(vDataReader, 0)))
                            {
                                if (!vTran.IsInvoiced())
                                    vTran.CancelTransaction("reservation updated by SRS ", pUserID, -1);

                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // Any failure, including one raised inside Load or CancelTransaction, is rethrown
                // wrapped, so the true below is reached only when both passes complete.
                throw new Exception("Could not cancel transactions", ex);
            }

            return true;
        }

        //checks for invoiced transactions with room charges
        public static bool IsAccommodationChargeInvoiced(int pResID)
        {
            string vSql;
            bool vInv = false;

            // Counts invoice-link rows not marked cancelled whose transaction is an uncancelled
            // charge on pResID with a product type of Rental or SessionRoom; any count above zero
            // makes the method return true.
            vSql = "SELECT COUNT(*) FROM SxInvoiceTransaction WHERE IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND TransactionID IN " +
                   "(SELECT TransactionID FROM SdTransactions " +
                   "INNER JOIN SdlProducts ON SdTransactions.ProductID=SdlProducts.ProductID " +
                   "INNER JOIN SdlProductTypes ON SdlProducts.ProductTypeID=SdlProductTypes.ProductTypeID " +
                   "WHERE SdTransactions.Cancel_TransactionID IS NULL AND (SdlProductTypes.ProductTypeType=" + ((int)Enums.ProductTypeTypes.Rental).ToString() + " OR SdlProductTypes.ProductTypeType=" + ((int)Enums.ProductTypeTypes.SessionRoom).ToString() + ") AND " +
                   "SdTransactions.ReservationID=" + Utils.SQLSetIdStr(pResID) + ")";

            try
            {
                using (IDatabase vDatabase = DatabaseHandler.GetDatabaseHandler())
                {
                    vDatabase.CreateCommand(vSql, null);

                    using (DbDataReader vDataReader = vDatabase.ExecuteReader())
                    {
                        if (vDataReader.Read())
                        {
                            // A NULL or zero count leaves vInv false, so a reservation with no
                            // such links reports not invoiced.
                            if (!vDataReader.IsDBNull(0) && vDataReader.GetInt32(0) > 0)
                                vInv = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not cancel transactions", ex);
            }
            return vInv;
        }

        /// <summary>
        /// Returns a number, not a bool: the count of uncancelled invoice-link rows whose
        /// transaction is an uncancelled charge on reservation pResID, narrowed by account or
        /// contact.
        /// </summary>
        public static int IsAllTransInvoiced(int pResID, int pAccID, int pContactID)
        {

            string vSql;
            int vCount = 0;

            vSql = " SELECT COUNT(*) FROM SxInvoiceTransaction WHERE IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND TransactionID IN " +
            "(SELECT TransactionID FROM SdTransactions WHERE " +
            "SdTransactions.Cancel_TransactionID IS NULL AND " +
            "SdTransactions.ReservationID=" + pResID.ToString();

            // A positive pAccID restricts the count to that account. Otherwise a positive
            // pContactID restricts it to rows with no account and that contact, and with neither
            // every uncancelled transaction of the reservation counts. Each branch also closes the
            // IN subquery, so the ")" must stay in all three. Example: pResID 5, pAccID 0,
            // pContactID 12 ends the SQL with "ReservationID=5 AND AccountID IS NULL AND
            // ContactID=12)".
            if (pAccID > 0)
                vSql = vSql + " AND AccountID=" + pAccID.ToString() + ")";
            else if (pContactID > 0)
                vSql = vSql + " AND AccountID IS NULL AND ContactID=" + pContactID.ToString() + ")";
            else
                vSql = vSql + ")";

            try
            {
                using (IDatabase vDatabase = DatabaseHandler.GetDatabaseHandler())
                {
                    vDatabase.CreateCommand(vSql, null);

                    using (DbDataReader vDataReader = vDatabase.ExecuteReader())
                    {
                        // Reads the single COUNT(*) column; if the reader returns no row, the
                        // count stays 0.
                        if (vDataReader.Read())
                            vCount = vDataReader.GetInt32(0);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not load invoiced transactions", ex);
            }
            return vCount;
        }


        /// <summary>
        /// Counts the reservation's uncancelled transactions using the same account-then-contact
        /// filter as IsAllTransInvoiced. Because there is no subquery here, no closing parenthesis
        /// is appended, and with neither ID positive the whole reservation is counted.
        /// </summary>
        public static int AllTransOnBooking(int pResID, int pAccID, int pContactID)
        {

            string vSql;
            int vCount = 0;

            vSql = " SELECT COUNT(*) FROM SdTransactions WHERE Cancel_TransactionID IS NULL AND ReservationID=" + pResID.ToString();

            if (pAccID > 0)
                vSql = vSql + " AND AccountID=" + pAccID.ToString();
            else if (pContactID > 0)
                vSql = vSql + " AND AccountID IS NULL AND ContactID=" + pContactID.ToString();

            try
            {
                using (IDatabase vDatabase = DatabaseHandler.GetDatabaseHandler())
                {
                    vDatabase.CreateCommand(vSql, null);

                    using (DbDataReader vDataReader = vDatabase.ExecuteReader())
                    {
                        if (vDataReader.Read())
                            vCount = vDataReader.GetInt32(0);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not load reservation transactions", ex);
            }
            return vCount;
        }

        /// <summary>
        /// Returns the tab's uncancelled transactions followed by the in-memory allocation
        /// summaries from getAllocatedTransOnAccOrRes. A null from LoadTransactions becomes an
        /// empty list so that AddRange has a target.
        /// </summary>
        public static List<SdhTransaction> LoadPosTableTransactions(int pPosTabId)
        {
            List<SdhTransaction> vTransactions = new List<SdhTransaction>();

            try
            {
                SdhTransaction vTran = new SdhTransaction();

                // The WHERE text is passed to LoadTransactions as a clause and limits the result
                // to rows on this tab that have not been cancelled.
                vTransactions = vTran.LoadTransactions("WHERE PosTabID=" + Utils.SQLSetIdStr(pPosTabId) + " AND Cancel_TransactionID IS NULL", 0);

                if (vTransactions == null)
                    vTransactions = new List<SdhTransaction>();

                vTransactions.AddRange(getAllocatedTransOnAccOrRes(pPosTabId));
            }
            catch (Exception ex)
            {
                throw new Exception("Could not get transactions", ex);
            }

            return vTransactions;
        }

        /// <summary>
        /// Builds unsaved summary transactions for a POS tab's non-transferred, uncancelled
        /// charges. It makes one per reservation, account and contact group, and one per account
        /// for charges without a reservation, each labelled "Allocated To" with negated sums.
        /// Failures are logged rather than thrown, so the caller gets whatever rows were built
        /// before the error.
        /// </summary>
        private static List<SdhTransaction> getAllocatedTransOnAccOrRes(int pPosTabId)
        {
            List<SdhTransaction> vTransactions = new List<SdhTransaction>();

            // Allocation summaries exist only for a closed tab; an open one returns the empty list
            // without querying.
            if (!SdhPosTab.IsClosed(pPosTabId)) return vTransactions;

            string vSql = string.Empty;

            try
            {
                SdhTransaction vTran;

                using (IDatabase vDatabase = DatabaseHandler.GetDatabaseHandler())
                {
                    //------ allocate reservations ----------------------------------------------
                    string vName = GarletorCache.GetSharedTableName("SdAccounts");
                    // Account and contact table names come from GetSharedTableName and are spliced
                    // into the SQL below, not written as literals.
                    string vConName = GarletorCache.GetSharedTableName("SdContacts");

                    // Groups by ReservationID, AccountID and ContactID. The CASE takes the
                    // account's Name when AccountID is positive and otherwise the contact's first
                    // and last name joined by a space. Example: charges of 40.00 and 25.50 on
                    // reservation 7 for account 3 give one row with SUM(Amount) 65.50, which
                    // becomes Amount -65.50 below.
                    vSql = "SELECT AccountID,ReservationID,SUM(UnitPrice),SUM(Amount)," +
                            "(CASE WHEN (AccountID IS NOT NULL AND AccountID > 0) THEN (SELECT " + vName + ".Name FROM " + vName + " WHERE " + vName + ".AccountID = SdTransactions.AccountID) ELSE (SELECT " + vConName + ".Firstname + ' ' + " + vConName + ".Lastname FROM " + vConName + " WHERE " + vConName + ".ContactID = SdTransactions.ContactID) END) " +
                            "FROM SdTransactions WHERE ReservationID IS NOT NULL AND " +
                            "PosTabID=" + Utils.SQLSetIdStr(pPosTabId) + " AND " +
                            "IsTransferred=" + DatabaseHandler.SQLBoolean(false) + " AND Cancel_TransactionID IS NULL GROUP BY ReservationID,AccountID,ContactID";

                    vDatabase.CreateCommand(vSql, null);

                    using (DbDataReader vDataReader = vDatabase.ExecuteReader())
                    {
                        while (vDataReader.Read())
                        {
                            vTran = new SdhTransaction(Enums.TransactionTypes.Income);

                            // These rows are never saved here: TransactionID is set to -2 instead
                            // of a database ID, and IsPOSPrinted is forced true on each one.
                            vTran.TransactionID = -2;
                            vTran.PosTabID = pPosTabId;
                            vTran.IsPOSPrinted = true;

                            vTran.AccountID = vDatabase.SQLGetId(vDataReader, 0);
                            vTran.ReservationID = vDatabase.SQLGetId(vDataReader, 1);
                            // Both sums are negated and Quantity is fixed at 1, so UnitPrice and
                            // Amount carry the whole group total with the opposite sign.
                            vTran.UnitPrice = vDatabase.SQLGetDecimal(vDataReader, 2) * -1;
                            vTran.Amount = vDatabase.SQLGetDecimal(vDataReader, 3) * -1;
                            vTran.Quantity = 1;
                            // The label uses the active venue's currency symbol and the already
                            // negated Amount, so the printed figure is negative, for example
                            // -65.50.
                            vTran.Comments = " Allocated To : " + vDatabase.SQLGetString(vDataReader, 4) + " @ " + GarletorCache.ActiveVenue.CurrencySymbol + " " + vTran.Amount.ToString("0.00");

                            vTransactions.Add(vTran);
                        }
                    }

                    //------ allocate accounts ----------------------------------------------
                    vSql = "SELECT AccountID, SUM(UnitPrice), SUM(Amount)," +
                            "(SELECT " + vName + ".Name FROM " + vName + " WHERE " + vName + ".AccountID=SdTransactions.AccountID) " +
                            "FROM SdTransactions WHERE " +
                            "ReservationID IS NULL AND AccountID IS NOT NULL AND " +
                            "PosTabID=" + Utils.SQLSetIdStr(pPosTabId) + " AND " +
                            "IsTransferred=" + DatabaseHandler.SQLBoolean(false) + " AND Cancel_TransactionID IS NULL GROUP BY AccountID";

                    // Second query: charges with no reservation but an account, grouped by
                    // AccountID alone. It returns no ReservationID column, which is why the reader
                    // indexes below are shifted down by one.
                    vDatabase.CreateCommand(vSql, null);

                    using (DbDataReader vDataReader = vDatabase.ExecuteReader())
                    {
                        while (vDataReader.Read())
                        {
                            vTran = new SdhTransaction(Enums.TransactionTypes.Income);

                            vTran.TransactionID = -2;
                            vTran.PosTabID = pPosTabId;
                            vTran.IsPOSPrinted = true;

                            vTran.AccountID = vDatabase.SQLGetId(vDataReader, 0);
                            vTran.UnitPrice = vDatabase.SQLGetDecimal(vDataReader, 1) * -1;
                            vTran.Amount = vDatabase.SQLGetDecimal(vDataReader, 2) * -1;
                            vTran.Quantity = 1;
                            vTran.Comments = " Allocated To : " + vDatabase.SQLGetString(vDataReader, 3) + " @ " + GarletorCache.ActiveVenue.CurrencySymbol + " " + vTran.Amount.ToString("0.00");

                            vTransactions.Add(vTran);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged, not rethrown; summary rows added before the failure remain in the
                // returned list.
                Utils.WriteLog("Could not get transactions on account/reservation" + ex.ToString(), Utils.LogType.Error);
            }

            return vTransactions;
        }

        /// <summary>
        /// Cancels every uncancelled transaction whose Modifier_TransactionID or
        /// ModifierExpenseTranID equals pTranID and returns a shallow MemberwiseClone of each after
        /// cancelling. The clone is needed because one SdhTransaction is reused for every row;
        /// adding vTran itself would leave the list holding one object with the last row's values.
        /// </summary>
        public static List<SdhTransaction> CancelModifierTransactions(int pTranID, string pReason, int pActiveUserId)
        {
            List<SdhTransaction> vCancelTrans = new List<SdhTransaction>();
            SdhTransaction vTran = new SdhTransaction();

            string vSql = "SELECT TransactionID FROM SdTransactions WHERE " +
                            "Cancel_TransactionID IS NULL AND (Modifier_TransactionID=" + Utils.SQLSetIdStr(pTranID) + " OR ModifierExpenseTranID=" + Utils.SQLSetIdStr(pTranID) + ")";

            try
            {
                using (IDatabase vDatabase = DatabaseHandler.GetDatabaseHandler())
                {
                    vDatabase.CreateCommand(vSql, null);

                    using (DbDataReader vDataReader = vDatabase.ExecuteReader())
                    {
                        while (vDataReader.Read())
                        {
                            int vMTranID = vDatabase.SQLGetId(vDataReader, 0);

                            vTran.Load(vMTranID);
                            vTran.CancelTransaction(pReason, pActiveUserId, -1);
                            vCancelTrans.Add((SdhTransaction)vTran.MemberwiseClone());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not cancel modifier transactions", ex);
            }

            return vCancelTrans;
        }

        /// <summary>
        /// Cancels the uncancelled transactions linked to pTranID through ModifierExpenseTranID
        /// whose modifier rule passes the checks in the query, and returns a shallow clone of each
        /// one cancelled. IDs are collected first, so the connection is disposed before any Load or
        /// CancelTransaction runs.
        /// </summary>
        public static List<SdhTransaction> CancelModifierExpenseTransaction(int pTranID, string pReason, int pActiveUserId)
        {
            List<SdhTransaction> vCancelTrans = new List<SdhTransaction>();
            SdhTransaction vTran = new SdhTransaction();

            // A row qualifies only when its ModifierRuleID is 4 or 5, the rule is active and the
            // rule's ProductID equals the product of transaction pTranID. The number of
            // uncancelled transactions with Modifier_TransactionID equal to pTranID must be at
            // most ReplaceValueX. If ValueFrom or ValueTo is NULL there is no time limit;
            // otherwise the rule's time text is appended to the date part of DateCreated, and
            // DateCreated must fall strictly between the two resulting times.
            string vSql = "SELECT SdTransactions.TransactionID FROM SdTransactions (NOLOCK) INNER JOIN SxModifierRules ON SxModifierRules.ModifierRuleID = SdTransactions.ModifierRuleID" +
                          " WHERE ModifierExpenseTranID = " + Utils.SQLSetIdStr(pTranID) + 
                          " AND SdTransactions.ModifierRuleID IN ( 4 , 5 )" +
                          " AND ((ValueFrom IS NULL) OR (ValueTo IS NULL) OR ((ValueFrom IS NOT NULL) AND (ValueTo IS NOT NULL) AND" +
                          " (SdTransactions.DateCreated < CONVERT(DATETIME, Convert(varchar(12), SdTransactions.DateCreated, 100) + ValueTo, 100)" +
                          " AND SdTransactions.DateCreated > CONVERT(DATETIME, Convert(varchar(12), SdTransactions.DateCreated, 100) + ValueFrom, 100))))" +
                          " AND (SUBSTRING(WeekDays, ((DATEPART(dw, SdTransactions.DateCreated) * 2) - 1), 1) = '1') AND IsActive = 1 " +
                          " AND SxModifierRules.ProductID = (SELECT ProductID FROM SdTransactions T (NOLOCK) WHERE (T.TransactionID = SdTransactions.ModifierExpenseTranID))" +
                          " AND ((SELECT COUNT(*) FROM SdTransactions T WHERE T.Modifier_TransactionID = SdTransactions.ModifierExpenseTranID AND Cancel_TransactionID IS NULL) <= SxModifierRules.ReplaceValueX)" +
                          " AND Cancel_TransactionID IS NULL";

            try
            {
                List<int> vTransIDs = new List<int>();
               
                using (IDatabase vDatabase = DatabaseHandler.GetDatabaseHandler())
                {
                    vDatabase.CreateCommand(vSql, null);

                    using (DbDataReader vDataReader = vDatabase.ExecuteReader())
                    {
                        while (vDataReader.Read())
                        {
                            int vMTranID = vDatabase.SQLGetId(vDataReader, 0);
                            // IDs that are not above zero are skipped.
                            if (vMTranID > 0)
                                vTransIDs.Add(vMTranID);
                        }
                    }
                }
                if (vTransIDs != null && vTransIDs.Count > 0)
                {
                    foreach (int vTransID in vTransIDs)
                    {
                        vTran.Load(vTransID);
                        vTran.CancelTransaction(pReason, pActiveUserId, -1);
                        vCancelTrans.Add((SdhTransaction)vTran.MemberwiseClone());
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not cancel modifier transactions", ex);
            }

            return vCancelTrans;
        }

        /// <summary>
        /// Sets PosRateRuleApplied on the tab's most recent transaction for pProductID, taking most
        /// recent to mean the highest TransactionID, and returns true when a row was updated. If
        /// the product has no row on the tab, the subquery yields NULL, nothing matches and false
        /// is returned.
        /// </summary>
        public static bool UpdateLastProductChargedRateRuleApplied(int pPosTabID, int pProductID)
        {
            bool vRetVal;
            string vSql = "UPDATE SdTransactions SET PosRateRuleApplied=" + DatabaseHandler.SQLBoolean(true) + 
                            " WHERE PosTabID=" + pPosTabID.ToString() + 
                            " AND TransactionID = (SELECT TOP 1 TransactionID FROM SdTransactions (NOLOCK) WHERE ProductID = " + pProductID.ToString() + 
                            " AND PosTabID=" + pPosTabID.ToString() + " ORDER BY TransactionID DESC)";

            try
            {
                using (IDatabase vDatabase = DatabaseHandler.GetDatabaseHandler())
                {
                    vDatabase.CreateCommand(vSql, null);
                    vRetVal = (vDatabase.ExecuteNonQuery() > 0);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not update PosRateRuleApplied on a transaction", ex);
            }

            return vRetVal;
        }

        /// <summary>
        /// Sets PosRateRuleApplied only when the row with pTransactionID also has pProductID; a
        /// mismatch updates nothing and returns false.
        /// </summary>
        public static bool UpdateProductRateRuleApplied(int pTransactionID, int pProductID)
        {
            bool vRetVal;
            string vSql = "UPDATE SdTransactions SET PosRateRuleApplied=" + DatabaseHandler.SQLBoolean(true) +
                            " WHERE TransactionID=" + pTransactionID.ToString() + " AND ProductID=" + pProductID.ToString();

            try
            {
                using (IDatabase vDatabase = DatabaseHandler.GetDatabaseHandler())
                {
                    vDatabase.CreateCommand(vSql, null);
                    vRetVal = (vDatabase.ExecuteNonQuery() > 0);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not update PosRateRuleApplied on a transaction", ex);
            }

            return vRetVal;
        }

        /// <summary>
        /// Overwrites Quantity, Amount and Tax1 of one transaction through bound parameters. No
        /// other column, such as UnitPrice or Tax1Perc, is recalculated, so the caller must pass
        /// values that agree with them. Returns false when no row has pTranID.
        /// </summary>
        public static bool UpdateTransaction(int pTranID, decimal pQty, decimal pAmount, decimal pTax1)
        {
            bool vRetVal;
            string vSql = "UPDATE SdTransactions SET Quantity=@Qty,Amount=@Amount,Tax1=@Tax1 WHERE TransactionID=@TranId";

            try
            {
                using (IDatabase vDatabase = DatabaseHandler.GetDatabaseHandler())
                {
                    vDatabase.CreateCommand(vSql, null);
                    vDatabase.AddParameter("@TranId", DbType.Int32, pTranID, ParameterDirection.Input);
                    vDatabase.AddParameter("@Qty", DbType.Decimal, pQty, ParameterDirection.Input);
                    vDatabase.AddParameter("@Amount", DbType.Decimal, pAmount, ParameterDirection.Input);
                    vDatabase.AddParameter("@Tax1", DbType.Decimal, pTax1, ParameterDirection.Input);

                    vRetVal = (vDatabase.ExecuteNonQuery() > 0);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not update transaction", ex);
            }

            return vRetVal;
        }

        /// <summary>
        /// Saves a reservation transaction, passing it through a card terminal first when both a
        /// payment device and a payment type are set. Without either, or for an SPMS2 device,
        /// SaveResTran is called directly. Otherwise a successful Sale on the device's socket
        /// connection replaces the amount, stores the card token, saves the transaction and then
        /// records any gratuity. Returns false when there is no connection list, no matching
        /// connection, a disconnected handler or a failed sale.
        /// </summary>
        public static bool SaveReservationTransaction(ref SdhTransaction pTran, int pActiveUserID)
        {
            if (pTran.PaymentDeviceID > 0 && pTran.PaymentTypeID > 0)
            {
                int vDeviceType = GarletorCache.GetPaymentDeviceType(pTran.PaymentDeviceID);

                if (vDeviceType == (int)Enums.PaymentDeviceTypes.SPMS2)
                    return pTran.SaveResTran(ref pTran, pActiveUserID);

                string vCreditCardToken = string.Empty;

                // With no connection list at all, the miss is logged and the method falls through
                // to the final return false.
                if (GarletorCache.SocketConnections != null && GarletorCache.SocketConnections.Count > 0)
                {
                    for (int i = 0; i < GarletorCache.SocketConnections.Count; i++)
                    {
                        // Only the first connection with a matching DeviceID is used, and the
                        // method returns from inside this block whatever the outcome.
                        if (GarletorCache.SocketConnections[i].DeviceID == pTran.PaymentDeviceID)
                        {
                            if (GarletorCache.SocketConnections[i].Handler.Connected)
                            {
                                SuhPayBayInterface vInterface = new SuhPayBayInterface(GarletorCache.SocketConnections[i].Handler);
                                decimal vAmount, vGratuity;

                                if (vInterface.startTransaction(Enums.PayBayTransactionType.Sale, pTran, out vCreditCardToken, out vAmount, out vGratuity))
                                {
                                    // The amount reported by the terminal replaces the requested
                                    // amount, so the captured figure is what gets saved.
                                    pTran.Amount = vAmount;
                                    pTran.CreditCardReference = vCreditCardToken;

                                    bool vOK = pTran.SaveResTran(ref pTran, pActiveUserID);
                                    
                                    // Gratuity is recorded only after the payment itself has
                                    // saved; pTran stays the payment.
                                    if (vOK && vGratuity > decimal.Zero)
                                        AddGratuity(pTran, vGratuity);
                                   
                                    return vOK;
                                }
                               
                                // Reached when startTransaction returns false. The socket is
                                // restarted only if the handler dropped during the attempt, and
                                // the method then returns false without saving.
                                Utils.WriteLog("Trans Failed", Utils.LogType.CCTerminal);

                                if (!vInterface.Handler.Connected)
                                    GarletorCache.RestartSocketConection(GarletorCache.SocketConnections[i]);
                            }
                            else
                            {
                                Utils.WriteLog("Handler NOT Connected", Utils.LogType.CCTerminal);
                                GarletorCache.RestartSocketConection(GarletorCache.SocketConnections[i]);
                            }
                            return false;
                        }
                    }
                }
                else
                {
                    Utils.WriteLog("NO Socket Connections", Utils.LogType.CCTerminal);
                 }
            }
            else
                return pTran.SaveResTran(ref pTran, pActiveUserID);

            // Reached when connections exist but none matches PaymentDeviceID, or when none exist
            // at all.
            return false;
        }

        /// <summary>
        /// Charges the active reservations of conference pConferenceID and checks their dates,
        /// reporting problems through pMessages, which is always assigned. Returns false at the
        /// first booking or conference room whose save, rate check or date check reports a problem;
        /// reservations handled before it are not revisited. Returns true otherwise, including when
        /// there are no reservations and when only the conference reservations added messages.
        /// </summary>
        public static bool AutoCharge(int pConferenceID, string pTerminalNo, out List<string> pMessages, int pActiveUserID, DateTime pOriginalDateArrival)
        {
            pMessages = new List<string>();
            SdhReservation vConferenceBooking = new SdhReservation(pConferenceID);
            List<SdhReservation> vResBookings = SdhReservation.GetConfResers(pConferenceID, true);

            SdhTransactionGenerate vGenerate = new SdhTransactionGenerate(pTerminalNo);
            // Automatic charging needs the venue's setting for this conference to be Always. The
            // blocks below also require the conference's GroupReservationFolio to be zero or
            // below.
            bool vAutomaticAccomCharge = GarletorCache.ActiveVenue.AutomateTransactions(vConferenceBooking) == Enums.AutomateTransConsts.Always;
            if (vResBookings != null && vResBookings.Count > 0)
            {
                List<SdhReservation> vRooms = new List<SdhReservation>();
                List<SdhReservation> vBookings = new List<SdhReservation>();

                // Active reservations are split into conference rooms and ordinary bookings.
                // Conference reservations themselves are gathered further down, and inactive
                // reservations are ignored throughout.
                vRooms.AddRange(vResBookings.Where(a => a.IsConfRoom && a.IsActive));
                vBookings.AddRange(vResBookings.Where(a => !a.IsConfRoom && !a.IsConference && a.IsActive));

                // Ordinary bookings are handled only when the venue automates accommodation
                // charges and the conference is charge-master. Date checks run for each booking
                // even when charging is skipped.
                if (GarletorCache.ActiveVenue.CMSAutomateAccomChg && vConferenceBooking.ChargeMaster && vBookings.Count > 0)
                {
                    foreach (var vBooking in vBookings)
                    {
                        if (vAutomaticAccomCharge && vConferenceBooking.GroupReservationFolio <= 0)
                        {
                            if (!vBooking.ChargeMaster && vConferenceBooking.ChargeMaster)
                            {
                                // A booking that is not yet charge-master is switched on and saved
                                // before charging, and a failed save ends the whole run.
                                vBooking.ChargeMaster = true;
                                if (!vBooking.Save(pActiveUserID))
                                {
                                    pMessages.Add("Could not save conference !");
                                    return false;
                                }
                            }

                            List<SdhTransaction> vTrans = vGenerate.ChargeReservation(vBooking,
                                pDoSave:true,
                                pRateNameID:            vBooking.RateNameID,
                                pActiveUserID:                pActiveUserID,
                                pCheckTranExist:           true);
                            // A non-empty result means at least one generated charge has a zero
                            // amount, and for bookings this ends the run. Only the generic message
                            // is added to pMessages, not the product list.
                            string vResult = checkRatesDefined(vConferenceBooking.ResTypeID, vTrans);
                            if (!String.IsNullOrEmpty(vResult))
                            {
                                pMessages.Add("Could not save conference !");
                                return false;
                            }
                        }

                        List<string> vMessages;
                        // Runs for every booking in this loop; the first non-empty message list is
                        // copied to pMessages and ends the run.
                        CheckTransactionDates(vBooking, out vMessages, pActiveUserID, pOriginalDateArrival);

                        if (vMessages.Count > 0)
                        {
                            pMessages.AddRange(vMessages);
                            return false;
                        }
                    }
                }

                // Conference rooms and conference reservations are handled only when the venue
                // automates conference charges.
                if (GarletorCache.ActiveVenue.CMSAutomateConfChg)
                {
                    if (vRooms.Count > 0)
                    {
                        foreach (var vRoom in vRooms)
                        {
                            if (vAutomaticAccomCharge && vConferenceBooking.GroupReservationFolio <= 0)
                            {
                                List<SdhTransaction> vTrans = vGenerate.ChargeReservation(vRoom,
                                    pDoSave:true,
                                    pRateNameID:            vRoom.RateNameID,
                                    pActiveUserID:                pActiveUserID,
                                    pCheckTranExist:           true);
                                // Unlike the booking loop, the rate-check result is discarded
                                // here, so zero-amount room charges do not stop the run.
                                checkRatesDefined(vConferenceBooking.ResTypeID, vTrans);
                            }

                            List<string> vMessages;
                            CheckTransactionDates(vRoom, out vMessages, pActiveUserID, pOriginalDateArrival);

                            if (vMessages.Count > 0)
                            {
                                pMessages.AddRange(vMessages);
                                return false;
                            }
                        }
                    }

                    // Conference reservations get date checks only, and messages from each of them
                    // are collected without ending the run, so a caller must read pMessages even
                    // when true is returned.
                    List<SdhReservation> vConferences = new List<SdhReservation>();
                    vConferences.AddRange(vResBookings.Where(a => a.IsConference && a.IsActive));

                    if (vConferences.Count > 0)
                    {
                        // This list is replaced on each pass by the out argument of
                        // CheckTransactionDates.
                        List<string> vMessages = new List<string>();
                        foreach (var vConf in vConferences)
                        {
                            CheckTransactionDates(vConf, out vMessages, pActiveUserID, pOriginalDateArrival);

                            pMessages.AddRange(vMessages);
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns a message listing each transaction in pTrans that has a zero Amount, as its
        /// effective date in "dd MMMM yyyy" form followed by its product name and description.
        /// Returns an empty string when no amount is zero, when pTrans is null or when pResTypeID
        /// is NoCharge. Example: one 0.00 charge for a product named Lunch adds a line of the form
        /// "date - Lunch - description".
        /// </summary>
        private static String checkRatesDefined(int pResTypeID, List<SdhTransaction> pTrans)
        {
            if (pResTypeID != (int)Enums.ReservationType.NoCharge && pTrans != null)
            {
                bool vNoRatesDefined = false;

                String vNoChargeMessage = "No rate has been defined for the following:\n";
                for (int cnt = 0; cnt < pTrans.Count; cnt++)
                {
                    if ((pTrans[cnt].Amount == decimal.Zero) )
                    {
                        // First throws InvalidOperationException when no cached product has the
                        // transaction's ProductID, and nothing here catches it.
                        SdhProduct vTranProduct = GarletorCache.Products.First(P => P.ProductID == pTrans[cnt].ProductID);
                        vNoRatesDefined = true;
                        vNoChargeMessage += "\n" + pTrans[cnt].DateEffective.ToString("dd MMMM yyyy") + " - " + vTranProduct.Name + " - " + vTranProduct.Description;
                    }
                }

                if (vNoRatesDefined)
                    return vNoChargeMessage;
            }
            return String.Empty;
        }

    }
}
