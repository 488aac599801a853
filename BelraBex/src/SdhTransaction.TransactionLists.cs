/*
 * Builds the transaction lists and totals that the reservation, quote, tip, pro forma and debtor
 * screens display or allocate against. Most methods build a SQL WHERE or SELECT string and read
 * rows through an IDatabase handle from DatabaseHandler, either directly or by handing a WHERE
 * clause to LoadTransactions. GetViewedTransSummaryData turns an already-loaded transaction list
 * into summary rows made by packInvoiceDetails. GetProFormaTransactions decides whether to replace
 * a reservation's accommodation lines with charges generated from rates. The quote loader reuses
 * one SdhTransaction instance as scratch state and clones it once per row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Windows.Forms;
using System.Management;
using System.Text;
using System.Data.Common;

using DatabaseHandlers.DatabaseInterface;
using DatabaseHandlers;


using Base;
using BaseClasses;

namespace BelraBex
{
    public partial class SdhTransaction
    {
        /// <summary>
        /// Returns summary rows of Charges, Payments, Expenses and Invoiced totals, and nothing
        /// when pViewTransactionSummary is false or the list is empty. The first part totals
        /// transactions that are not on an account. The second part totals one account's
        /// transactions. The flags choose which rows count: pShowAll drops the contact or account
        /// match, and pShowGroup drops the reservation match. Any exception is wrapped with the
        /// message "Could not load transactions".
        /// </summary>
        public static List<sTransDispInfo> GetViewedTransSummaryData(ViewTransSummaryModel pParam, bool pShowAll, bool pOnAccount, bool pShowGroup, bool pViewTransactionSummary, SdhReservation pRes)
        {
            List<sTransDispInfo> TransArray = new List<sTransDispInfo>();

            try
            {
                if (pViewTransactionSummary && pParam.transactions.Count > 0)
                {
                    // These four totals are reused by both parts and reset to zero before each
                    // part or each account starts.
                    decimal AccountCharges;
                    decimal AccountInvoiced;
                    decimal AccountPayments;
                    decimal AccountExpenses;

                    // The non-account block is skipped only when the view is on-account, not
                    // show-all and not grouped.
                    if ((pShowAll || !pOnAccount) || pShowGroup)
                    {
                        AccountExpenses = AccountPayments = AccountInvoiced = AccountCharges = 0;

                        for (int i = 0; i < pParam.pTransactions.Count; i++)
                        {
                            // Only transactions with mAccountID of -1, meaning they are not on an
                            // account, go into this first block.
                            if (pParam.pTransactions[i].mAccountID != -1)
                                continue;

                            // In a group view every reservation in the list counts. Otherwise only
                            // the reservation being viewed counts.
                            if (pShowGroup || pRes.ReservationID == pParam.pTransactions[i].mReservationID)
                            {
                                // When pShowAll is false, only the selected bill contact's
                                // transactions are totalled.
                                if (pShowAll || pParam.bill.ContactID == pParam.pTransactions[i].mContactID)
                                {
                                    // The Invoiced total does not depend on the transaction's
                                    // category, so a transaction that is invoiced also counts
                                    // under Charges, Payments or Expenses. For example, an
                                    // invoiced product line of 250.00 adds 250.00 both to Charges
                                    // and to Invoiced.
                                    if (IsInvoiced(pParam.pTransactions[i].mTransactionID))
                                    {
                                        AccountInvoiced = AccountInvoiced + pParam.pTransactions[i].mAmount;
                                    }

                                    // The categories are tested in order and only the first match
                                    // counts: a product or levy makes a charge, then a payment
                                    // type, then an expense type. A row that has none of these
                                    // affects only Invoiced.
                                    if (pParam.pTransactions[i].mProductID > 0 || pParam.pTransactions[i].mLevyID > 0)
                                    {
                                        AccountCharges = AccountCharges + pParam.pTransactions[i].mAmount;
                                    }
                                    else if (pParam.pTransactions[i].mPaymentTypeID > 0)
                                    {
                                        AccountPayments = AccountPayments + pParam.pTransactions[i].mAmount;
                                    }
                                    else if (pParam.pTransactions[i].mExpenseTypeID > 0)
                                    {
                                        AccountExpenses = AccountExpenses + pParam.pTransactions[i].mAmount;
                                    }//if
                                }//if
                            }//if
                        }//for

                        // The block is only shown when the charges are at least half a cent either
                        // way. A block whose charges net to 0.004 is left out even if its payments
                        // are not zero.
                        if (System.Math.Abs(AccountCharges) > 0.005M)
                        {
                            // A blank row with tag -1 separates the block from earlier rows. The
                            // next four rows carry the totals, labelled with "All Guests" or the
                            // bill's display text.
                            TransArray.Add(packInvoiceDetails("", "", 0, -1));
                            TransArray.Add(packInvoiceDetails("Charges", pShowAll ? "All Guests" : pParam.bill.DisplayText, AccountCharges, -1));
                            TransArray.Add(packInvoiceDetails("Payments", pShowAll ? "All Guests" : pParam.bill.DisplayText, AccountPayments, -1));
                            TransArray.Add(packInvoiceDetails("Expenses", pShowAll ? "All Guests" : pParam.bill.DisplayText, AccountExpenses, -1));
                            TransArray.Add(packInvoiceDetails("Invoiced", pShowAll ? "All Guests" : pParam.bill.DisplayText, AccountInvoiced, -1));
                        }//if
                    }//if

                    // The account block runs whenever the view is show-all, on-account or grouped,
                    // so a show-all or grouped view can produce both blocks.
                    if (pShowAll || pOnAccount || pShowGroup)
                    {
                        for (int i = 0; i < pParam.pTransactions.Count; i++)
                        {
                            // Without pShowAll, only transactions on the selected bill account are
                            // considered.
                            if (!(pShowAll || pParam.bill.AccountID == pParam.pTransactions[i].mAccountID))
                                continue;

                            if (!(pShowGroup || pRes.ReservationID == pParam.pTransactions[i].mReservationID))
                                continue;

                            bool isAccount = false;

                            AccountExpenses = AccountPayments = AccountInvoiced = AccountCharges = 0;

                            // Only account IDs above zero start an account total. Rows with -1 are
                            // skipped here because the first block already covered them.
                            if (pParam.pTransactions[i].mAccountID > 0)
                            {
                                isAccount = true;
                            }

                            if (isAccount)
                            {
                                // The totals are seeded from transaction i itself and then
                                // extended by the later rows on the same account in the inner
                                // loop.
                                if (IsInvoiced(pParam.pTransactions[i].mTransactionID))
                                {
                                    AccountInvoiced = pParam.pTransactions[i].mAmount;
                                }

                                if (pParam.pTransactions[i].mProductID > 0 || pParam.pTransactions[i].mLevyID > 0)
                                {
                                    AccountCharges = pParam.pTransactions[i].mAmount;
                                }
                                else if (pParam.pTransactions[i].mPaymentTypeID > 0)
                                {
                                    AccountPayments = pParam.pTransactions[i].mAmount;
                                }
                                else if (pParam.pTransactions[i].mExpenseTypeID > 0)
                                {
                                    AccountExpenses = pParam.pTransactions[i].mAmount;
                                }//if

                                // The inner loop starts at i + 1, so each account is totalled from
                                // its first qualifying row onward. It uses the same show-all and
                                // group filters as the outer loop and also requires the same
                                // account ID.
                                for (int j = i + 1; j < pParam.pTransactions.Count; j++)
                                {
                                    if (!(pShowAll || pParam.bill.AccountID == pParam.pTransactions[j].mAccountID))
                                        continue;

                                    if (!(pShowGroup || pRes.ReservationID == pParam.pTransactions[j].mReservationID))
                                        continue;

                                    if (pParam.pTransactions[i].mAccountID != pParam.pTransactions[j].mAccountID)
                                        continue;

                                    if (IsInvoiced(pParam.pTransactions[j].mTransactionID))
                                    {
                                        AccountInvoiced = AccountInvoiced + pParam.pTransactions[j].mAmount;
                                    }

                                    if (pParam.pTransactions[j].mProductID > 0 || pParam.pTransactions[j].mLevyID > 0)
                                    {
                                        AccountCharges = AccountCharges + pParam.pTransactions[j].mAmount;
                                    }
                                    else if (pParam.pTransactions[j].mPaymentTypeID > 0)
                                    {
                                        AccountPayments = AccountPayments + pParam.pTransactions[j].mAmount;
                                    }
                                    else if (pParam.pTransactions[j].mExpenseTypeID > 0)
                                    {
                                        AccountExpenses = AccountExpenses + pParam.pTransactions[j].mAmount;
                                    }//if
                                }

                                // The account name labels every row of this block, and the account
                                // ID is used as the tag so the rows can be traced back to the
                                // account.
                                string accn = GarletorAccount.GetName(pParam.pTransactions[i].mAccountID);

                                if (System.Math.Abs(AccountCharges) > 0.005M)
                                {
                                    TransArray.Add(packInvoiceDetails("", "", 0, -1));
                                    TransArray.Add(packInvoiceDetails("Charges", accn, AccountCharges, pParam.pTransactions[i].mAccountID));
                                    TransArray.Add(packInvoiceDetails("Payments", accn, AccountPayments, pParam.pTransactions[i].mAccountID));
                                    TransArray.Add(packInvoiceDetails("Expenses", accn, AccountExpenses, pParam.pTransactions[i].mAccountID));
                                    TransArray.Add(packInvoiceDetails("Invoiced", accn, AccountInvoiced, pParam.pTransactions[i].mAccountID));
                                    // The sixth row carries the debtor allocations for this
                                    // account and the reservation of transaction i.
                                    TransArray.Add(packInvoiceDetails("Payments/expenses allocated", accn,
                                                                        SdhDebtor.GetDebtorAlloctions(pParam.pTransactions[i].mAccountID, pParam.pTransactions[i].mReservationID),
                                                                        pParam.pTransactions[i].mAccountID));

                                    // The break leaves the outer loop, so at most one account
                                    // block is added, for the first account whose charges pass the
                                    // threshold.
                                    break;
                                }//if
                            }//if
                        }//for
                    }//if
                }//if

                return TransArray;
            }
            catch (Exception ex)
            {
                throw new Exception("Could not load transactions", ex);
            }
        }//GetViewedTransSummaryData

        /// <summary>
        /// Builds a display-only row. Every ID is -1, except that mAccountID carries the tag. The
        /// dates are set to now, the text fields are empty, and only the description, the allocated
        /// label and the amount have meaning.
        /// </summary>
        private static sTransDispInfo packInvoiceDetails(string descrip, string allocated, decimal amount, int tag)
        {
            sTransDispInfo trans = new sTransDispInfo();

            trans.mReservationID = -1;
            trans.mOriginalReservationID = -1;
            trans.mTransactionID = -1;
            trans.mAccountID = tag;
            trans.mContactID = -1;
            trans.mProductID = -1;
            trans.mLevyID = -1;
            trans.mPaymentTypeID = -1;
            trans.mExpenseTypeID = -1;
            trans.mPackageID = -1;
            trans.mRateNameID = -1;
            trans.mCategoryID = -1;

            trans.mDateEffective = System.DateTime.Now;
            trans.mDateCapture = System.DateTime.Now;
            trans.mBankDate = System.DateTime.Now;
            trans.mBankDateShort = "";
            trans.mBankDateLong = "";
            trans.mDateEffectiveShort = "";
            trans.mDateCaptureShort = "";
            trans.mDateEffectiveLong = "";
            trans.mDateCaptureLong = "";

            trans.mRoom = "";
            trans.mName = "";
            trans.mDescription = descrip;
            trans.mAllocated = allocated;
            trans.mUser = "";
            trans.mReceipt = "";
            trans.mInvoice = "";
            trans.mQuantity = 0;

            trans.mTax = -1;
            // The amount is the only figure set from the caller. Quantity, levies and levy taxes
            // are 0, while tax and unit price are -1.
            trans.mAmount = Convert.ToDecimal(amount);
            trans.mUnitPrice = -1;
            trans.mLevies = 0;
            trans.mTerminalID = "";
            trans.mLevyTaxes = 0;
            trans.mTransacts = null;
            trans.mIsNonAccom = -1;
            trans.mLevyIDs = null;
            trans.mSubCategoryID = -1;

            return trans;
        }//packInvoiceDetails

        /// <summary>
        /// Loads the reservation's transactions and returns the rows that SdhTransactionLayout
        /// produces for the given view type, laid out as a tax invoice. The result is an empty
        /// list, not null, when nothing is loaded or the layout has no rows.
        /// </summary>
        public static List<sTransDispInfo> GetPackedTransactions(SdhReservation pRes, Enums.TransactionViewConsts pViewType = Enums.TransactionViewConsts.Invoice)
        {
            // A reservation with a GroupReservationFolio above zero loads the whole group's
            // transactions. Otherwise only its own are loaded.
            List<SdhTransaction> Trans = GetResGroupTrans(pRes.ReservationID, (pRes.GroupReservationFolio > 0 ? true : false));
            List<sTransDispInfo> resTrans = new List<sTransDispInfo>();

            if (Trans != null)
            {
                SdhTransactionLayout SdHTransLayout = new SdhTransactionLayout(pViewType, pRes, Trans, Enums.HTMLDocType.TaxInvoice, true, false, false);

                if (SdHTransLayout != null && SdHTransLayout.Transactions != null)
                {
                    if (SdHTransLayout.Transactions.Count > 0)
                    {
                        // The rows are copied into a new list, so the caller does not hold the
                        // layout's own collection.
                        foreach (sTransDispInfo Transaction in SdHTransLayout.Transactions)
                        {
                            resTrans.Add(Transaction);
                        }
                    }
                }
            }

            return resTrans;
        }

        /// <summary>
        /// Reads the uncancelled transactions that match the product or expense type IDs written
        /// into the query, filtered by paid state and optionally by creation date. Results are
        /// ordered by tip user, creation date and paid flag. Each row becomes a TipInfo with a
        /// staff name, a terminal label and the linking IDs. Failures are wrapped as "Could not
        /// load tip transactions".
        /// </summary>
        public static List<Structs.TipInfo> GetTipTransactions(bool pTipPaid, bool pAddDates, DateTime pStartDate, DateTime pEndDate)
        {
            List<Structs.TipInfo> TransArray = new List<Structs.TipInfo>();

            try
            {
                Structs.TipInfo Trans;

                string SQL = "SELECT SdTransactions.DateEffective,SdTransactions.Tip_UserID,SdTransactions.POSTerminalIDs,(SELECT SdPosTerminals.TerminalName FROM SdPosTerminals WHERE SdPosTerminals.TerminalNo = SdTransactions.POSTerminalIDs),SdTransactions.Amount,SdTransactions.TransactionID,SdTransactions.TipPaid,SdTransactions.TipPaid_TransactionID,SdTransactions.ReservationID,SdTransactions.Tip_AccountID " +
                             "FROM SdTransactions " +
                             "WHERE (SdTransactions.ProductID=" + 2 + " OR SdTransactions.ExpenseTypeID=" + 26 + ") " +
                             "AND SdTransactions.Cancel_TransactionID IS NULL";
                // The paid filter is always applied, so a call returns either paid or unpaid rows,
                // never both.
                SQL = SQL + " AND SdTransactions.TipPaid=" + DatabaseHandler.SQLBoolean(pTipPaid);
                if (pAddDates)
                {
                    // The date bounds are passed as parameters and added only when pAddDates is
                    // true. The parameters are added below under the same condition, so the SQL
                    // and the parameters stay in step.
                    SQL += " AND SdTransactions.DateCreated >= @StartDate" +
                    " AND SdTransactions.DateCreated <= @EndDate";
                }
                SQL +=   " ORDER BY SdTransactions.Tip_UserID, SdTransactions.DateCreated, SdTransactions.TipPaid";

                using (IDatabase mDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    mDB.CreateCommand(SQL);
                    if (pAddDates)
                    {
                        mDB.AddParameter("@StartDate", DbType.DateTime, pStartDate.Date, ParameterDirection.Input);
                        // The end bound is one second before midnight after the end day. An end
                        // date at any time of day therefore includes every row created on that
                        // day.
                        mDB.AddParameter("@EndDate", DbType.DateTime, pEndDate.Date.AddDays(1).AddSeconds(-1), ParameterDirection.Input);
                    }
                    using (DbDataReader mRd = mDB.ExecuteReader())
                    {
                        while (mRd.Read())
                        {
                            Trans = new Structs.TipInfo();

                            // A null effective date becomes the SqlDateTime minimum rather than
                            // throwing.
                            Trans.DateEffective = (mRd.IsDBNull(0) ? SqlDateTime.MinValue.Value : mRd.GetDateTime(0));
                            int UserID = mDB.SQLGetId(mRd, 1);
                            // ResID holds column 9, the Tip_AccountID column, not the reservation.
                            // Column 8 is read into ReservationID further down.
                            int ResID = mDB.SQLGetId(mRd, 9);
                            // When there is no tip user, the name comes from the tip account
                            // through GarletorAccount. When neither ID applies, StaffMember keeps
                            // its default.
                            if (UserID == -1 && ResID > 0)
                            {
                                Trans.StaffMember = GarletorAccount.GetName(ResID);
                            }
                            else if (UserID > 0)
                            {
                                Trans.StaffMember = SdlUsers.getUserFirstLastName(UserID);
                            }
                            Trans.POSTerminal = (mRd.IsDBNull(2) ? "" : mRd.GetString(2));
                            // The terminal label is the terminal number, followed by " - " and the
                            // terminal name when the subquery found one. For example, number 3
                            // with name Bar becomes "3 - Bar".
                            Trans.POSTerminal = Trans.POSTerminal + (mRd.IsDBNull(3) ? "" : " - " + mRd.GetString(3));
                            Trans.Amount = (mRd.IsDBNull(4) ? 0 : mRd.GetDecimal(4));
                            Trans.TransactionID = mDB.SQLGetId(mRd, 5);
                            Trans.TipPaid = (mRd.IsDBNull(6) ? false : mRd.GetBoolean(6));
                            Trans.TipPaidTransactionID = mDB.SQLGetId(mRd, 7);
                            Trans.ReservationID = mDB.SQLGetId(mRd, 8);

                            TransArray.Add(Trans);
                        }//while
                    }//using
                }//using
            }
            catch (Exception ex)
            {
                TransArray = null;
                throw new Exception("Could not load tip transactions", ex);
            }

            return TransArray;
        }//GetTipTransactions

        /// <summary>
        /// Loads every uncancelled transaction whose Conf_ReservationID matches the given
        /// conference, through the shared LoadTransactions path.
        /// </summary>
        public static List<SdhTransaction> GetConfTrans(int pConfID)
        {
            SdhTransaction Trans = new SdhTransaction(Enums.TransactionTypes.Income);
            string SQL = " WHERE SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.Conf_ReservationID=" + pConfID;

            return Trans.LoadTransactions(SQL, 0, null);
        }

        /// <summary>
        /// Reports the IsAllocated flag of the first uncancelled link row for the transaction in
        /// the shared SxInvoiceTransaction table. It returns false when no such row exists.
        /// </summary>
        public static bool GetTransAllocatedToInvoice(int pTransactionID)
        {
            bool pIsAllocated = false;
            string SQL = "SELECT IsAllocated FROM " + SdlCache.GetSharedTableName("SxInvoiceTransaction") +
                         " WHERE TransactionID=" + pTransactionID +
                         " AND IsCancelled=" + DatabaseHandler.SQLBoolean(false);

            using (IDatabase mDB = DatabaseHandler.GetDatabaseHandler(""))
            {
                mDB.CreateCommand(SQL);
                using (DbDataReader mRd = mDB.ExecuteReader())
                {
                    if (mRd.Read())
                    {
                        pIsAllocated = mRd.GetBoolean(0);
                    }

                    return pIsAllocated;
                }
            }
        }//GetTransAllocatedToInvoice

        /// <summary>
        /// Looks up the ProductTypeType byte for this transaction's product through its product
        /// type. It returns -1 when the transaction has no product or the lookup finds no row.
        /// </summary>
        private int getProductTypeTypeID()
        {
            int retVal = -1;
            if (ProductID > 0)
            {
                using (IDatabase mDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    string  SQL = "SELECT PT.ProductTypeType FROM SdlProductTypes PT WHERE PT.ProductTypeID = " +
                                            "(SELECT P.ProductTypeID FROM SdlProducts P WHERE P.ProductID=" + ProductID + ")";
                    mDB.CreateCommand(SQL);
                    using (DbDataReader mRd = mDB.ExecuteReader())
                    {
                        if (mRd.Read())
                        {
                            retVal = mRd.GetByte(0);
                        }
                    }
                }
            }

            return retVal;
        }

        #region Quote transactions

        /// <summary>
        /// Both entry points create a scratch Income transaction and call the instance loader. One
        /// passes the quote ID and the other passes a single quote transaction ID, with -1 for the
        /// unused argument.
        /// </summary>
        public static List<SdhTransaction> GetQuoteTransactions(int pQuoteID)
        {
            SdhTransaction Trans = new SdhTransaction(Enums.TransactionTypes.Income);
            return Trans.getQuoteTransactions(pQuoteID, -1);
        }
        private static List<SdhTransaction> GetQuoteTransaction(int pTransID)
        {
            SdhTransaction Trans = new SdhTransaction(Enums.TransactionTypes.Income);
            return Trans.getQuoteTransactions(-1, pTransID);
        }
        /// <summary>
        /// Loads quote transactions into SdhTransaction objects. Each row is read into this
        /// instance's fields, which are then cloned with MemberwiseClone, so every list entry is a
        /// shallow copy of this object as it stood after that row. It returns null when neither ID
        /// is above zero or when no rows are found. Load failures are wrapped as "Could not load
        /// the transactions".
        /// </summary>
        private List<SdhTransaction> getQuoteTransactions(int pQuoteID, int pTransID)
        {
            SdhTransaction Transaction;
            List<SdhTransaction> myTrans = new List<SdhTransaction>();

            string SQL;
            string wherePard = "";
            // The quote ID is checked first, so when both IDs are given the whole quote is loaded
            // and pTransID is ignored.
            if (pQuoteID > 0)
            {
                wherePard = "WHERE QuoteID=" + pQuoteID.ToString();
            }
            else if (pTransID > 0)
            {
                wherePard = "WHERE QuoteTransactionID=" + pTransID.ToString();
            }
            else
            {
                return null;
            }

            try
            {

                // The column order must match the ordinal reads below. Column 15 is a literal 0
                // that the reader skips, and column 62 adds the levy amounts of this rate name,
                // except those with the excluded levy rate type, to the transaction's own amount.
                SQL = "SELECT QuoteTransactionID," +
                            "QuoteID," +
                            "IsIncome," +
                            "VenueID," +
                            "ProductID," +
                            "UserID," +
                            "AccountID," +
                            "DateCreated," +
                            "DateEffective," +
                            "DateChanged," +
                            "DateCashedUp," +
                            "ChangeReason," +
                            "Comments," +
                            "Amount," +
                            "InvRecp," +
                            "0," + 
                            "IsCashSale," +
                            "PaymentTypeID," +
                            "Tax1_TaxID," +
                            "Tax1," +
                            "IsTransferred," +
                            "Tomsa_TransactionID," +
                            "Comm_TransactionID," +
                            "Package_RateNameID," +
                            "CreditNoteID," +
                            "Refund_TransactionID," +
                            "LevyID," +
                            "ExpenseTypeID," +
                            "CommissionPaid," +
                            "ExportDate," +
                            "IsOpenBalance," +
                            "Change_UserID," +
                            "Quantity," +
                            "TransferedFrom_ReservationID," +
                            "PosTabID," +
                            "Conf_ReservationID," +
                            "Refund_Amount," +
                            "Refund_Date," +
                            "Refund_Comment," +
                            "Refund_UserID," +
                            "IsPOSPrinted," +
                            "POSComment," +
                            "Cancel_TransactionID," +
                            "Original_AccountID," +
                            "BankDate," +
                            "POSRevenueID," +
                            "PackageGroupID," +
                            "Adults," +
                            "Child1," +
                            "Child2," +
                            "Child3," +
                            "LevySource_TransactionID," +
                            "RateNameID," +
                            "StockUpdated," +
                            "StockExcluded," +
                            "Room_ProductID," +
                            "CostPrice," +
                            "IsPrePaid," +
                            "Pastel_ExportID," +
                            "CreditNote_InvoiceID," +
                            "WriteOff_InvoiceID," +
                            "IsLongStay," +
                            "(SELECT SUM(T.Amount) FROM SdQuoteTransactions T WHERE T.LevyID in (SELECT X.LevyID FROM SxRateNameLevy X WHERE X.LevyRateType <> " + 3 + " AND X.RateNameID = SdQuoteTransactions.RateNameID) AND T.LevySource_TransactionID = SdQuoteTransactions.QuoteTransactionID) + SdQuoteTransactions.Amount," +
                            "CategoryID," +
                            "Tip_UserID," +
                            "RateType," +
                            "Tip_AccountID," +
                            "SubCategoryID," +
                            "ProductTypeType " +
                        "FROM SdQuoteTransactions " + wherePard +
                        " ORDER BY ProductID DESC,LevyID DESC,PaymentTypeID DESC,ExpenseTypeID DESC,DateEffective,LevySource_TransactionID,RateNameID";

                using (IDatabase mDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    mDB.CreateCommand(SQL);
                    using (DbDataReader mRd = mDB.ExecuteReader())
                    {
                        while (mRd.Read())
                        {
                            // Quote rows reuse the ordinary transaction fields: the
                            // QuoteTransactionID goes into mTransactionID and the QuoteID goes
                            // into mReservationID.
                            mTransactionID = mRd.GetInt32(0);
                            mReservationID = mDB.SQLGetId(mRd, 1);

                            // IsIncome chooses the transaction type: true gives Income and false
                            // gives Expense.
                            if (mRd.GetBoolean(2) == true)
                            {
                                mTransactionType = Enums.TransactionTypes.Income;
                            }
                            else
                            {
                                mTransactionType = Enums.TransactionTypes.Expense;
                            }
                            mVenueID = mDB.SQLGetId(mRd, 3);
                            mProductID = mDB.SQLGetId(mRd, 4);
                            mUserID = mDB.SQLGetId(mRd, 5);
                            mAccountID = mDB.SQLGetId(mRd, 6);
                            mDateCreated = mRd.GetDateTime(7);
                            mDateEffective = mRd.GetDateTime(8);
                            mDateChanged = mRd.GetDateTime(9);
                            mCashUpDate = (mRd.IsDBNull(10)) ? "" : mRd.GetDateTime(10).ToString();
                            mChangeReason = (mRd.IsDBNull(11)) ? "" : mRd.GetString(11).Trim();
                            mComments = (mRd.IsDBNull(12)) ? "" : mRd.GetString(12).Trim();
                            mAmount = mRd.GetDecimal(13);
                            mInvRecp = (mRd.IsDBNull(14)) ? "" : mRd.GetString(14).Trim();
                           
                            mIsCashSale = mRd.GetBoolean(16);
                            mPaymentTypeID = mDB.SQLGetId(mRd, 17);
                            mTax1ID = mDB.SQLGetId(mRd, 18);
                            mTax1 = (mRd.IsDBNull(19)) ? 0 : mRd.GetDecimal(19);
                            mIsTransferred = mRd.GetBoolean(20);
                            mTomsaTransID = mDB.SQLGetId(mRd, 21);
                            mCommTransID = mDB.SQLGetId(mRd, 22);
                            mPackageID = mDB.SQLGetId(mRd, 23);
                            mCreditNoteID = mDB.SQLGetId(mRd, 24);
                            mRefundID = mDB.SQLGetId(mRd, 25);
                            mLevyID = mDB.SQLGetId(mRd, 26);
                            mExpenseTypeID = mDB.SQLGetId(mRd, 27);
                            mCommissionPaid = (mRd.IsDBNull(28) ? false : mRd.GetBoolean(28));
                            // A credit note replaces any stored comment with "Credit Note : " and
                            // the ID. The product-description fallback further down then does not
                            // apply, because the comment is no longer empty.
                            if (mCreditNoteID > 0)
                            {
                                mComments = "Credit Note : " + mCreditNoteID.ToString();
                            }

                            mExportDate = (mRd.IsDBNull(29) ? SqlDateTime.MinValue.Value : mRd.GetDateTime(29));
                            mIsOpenBalance = mRd.GetBoolean(30);
                            mChangeByUserID = mDB.SQLGetId(mRd, 31);
                            mQuantity = mRd.GetInt16(32);
                            mOriginalReservationID = mDB.SQLGetId(mRd, 33);
                            mPosTabID = mDB.SQLGetId(mRd, 34);
                            mConfResID = mDB.SQLGetId(mRd, 35);
                            mRefundAmount = mDB.SQLGetDecimal(mRd, 36);
                            mRefundDate = (mRd.IsDBNull(37) ? SqlDateTime.MinValue.Value : mRd.GetDateTime(37));
                            mRefundComments = mDB.SQLGetString(mRd, 38);
                            mRefundUserID = mDB.SQLGetId(mRd, 39);
                            mIsPOSPrinted = mRd.GetBoolean(40);
                            mPOSComment = mDB.SQLGetString(mRd, 41);
                            mCancelTransactionID = mDB.SQLGetId(mRd, 42);
                            mOriginalAccountID = mDB.SQLGetId(mRd, 43);
                            mBankDate = mRd.GetDateTime(44);
                            mPOSRevenueID = mDB.SQLGetId(mRd, 45);
                            mPackageGroupID = mDB.SQLGetId(mRd, 46);

                            // An empty comment falls back to the description of the first cached
                            // product with the same ProductID, and stays empty if there is none.
                            if (mComments == null || mComments.Trim().Length == 0)
                            {
                                foreach(SdhProduct pro in SdlCache.Products)
                                {
                                    if (pro.ProductID == mProductID)
                                    {
                                        mComments = pro.Description;
                                        break;
                                    }
                                }
                            }

                            mAdults = mRd.IsDBNull(47) ? Convert.ToInt16(0) : mRd.GetInt16(47);
                            mChild1 = mRd.IsDBNull(48) ? Convert.ToInt16(0) : mRd.GetInt16(48);
                            mChild2 = mRd.IsDBNull(49) ? Convert.ToInt16(0) : mRd.GetInt16(49);
                            mChild3 = mRd.IsDBNull(50) ? Convert.ToInt16(0) : mRd.GetInt16(50);
                            mLevySource_TransactionID = mDB.SQLGetId(mRd, 51);
                            mRateNameID = mDB.SQLGetId(mRd, 52);
                            mStockUpdated = (mRd.IsDBNull(53) ? false : mRd.GetBoolean(53));
                            mStockExcluded = (mRd.IsDBNull(54) ? false : mRd.GetBoolean(54));
                            mRoom_ProductID = mDB.SQLGetId(mRd, 55);
                            mCostPrice = mDB.SQLGetDecimal(mRd, 56);
                            mIsPrePaid = mRd.GetBoolean(57);
                            mPastel_ExportID = mDB.SQLGetId(mRd, 58);
                            mCreditNote_InvoiceID = mDB.SQLGetId(mRd, 59);
                            mWriteOff_InvoiceID = mDB.SQLGetId(mRd, 60);
                            mIsLongStay = mRd.GetBoolean(61);
                            mAmountInclLevies = mDB.SQLGetDecimal(mRd, 62);
                            mCategoryID = mDB.SQLGetId(mRd, 63);
                            mTip_UserID = mDB.SQLGetId(mRd, 64);
                            mRateType = (mRd.IsDBNull(65) ? -1 : mRd.GetByte(65));
                            mTip_AccountID = mDB.SQLGetId(mRd, 66);
                            mSubCategoryID = mDB.SQLGetId(mRd, 67);
                            // A null ProductTypeType maps to IsNone. Otherwise the stored byte is
                            // cast straight to the enum.
                            mProductTypeType = mRd.IsDBNull(68) ? Enums.ProductTypeTypes.IsNone : (Enums.ProductTypeTypes)mRd.GetByte(68);

                            // The quote flag is set before cloning so that every copied entry
                            // carries it.
                            mIsQoute = true;

                            Transaction = new SdhTransaction(Enums.TransactionTypes.Income);
                            // The clone replaces the object built on the line above, so the list
                            // holds the snapshot of this scratch instance.
                            Transaction = (SdhTransaction)MemberwiseClone();

                            myTrans.Add(Transaction);
                        }//while
                    }//using
                }//using
            }
            catch (Exception ex)
            {
                throw new Exception("Could not load the transactions", ex);
            }

            // An empty result is returned as null, not an empty list, so callers must check for
            // null.
            if (myTrans.Count > 0)
                return myTrans;
            else
                return null;

        }//getQuoteTransactions

        #endregion

        #region ProForma Routines

        /// <summary>
        /// Convenience overload that discards the from-rates flag.
        /// </summary>
        public static List<SdhTransaction> GetProFormaTransactions(int pInvoiceID, SdhReservation pRes, List<SdhTransaction> pTrans, Structs.BillAccount pSelectedBillAccount, int pActiveUserID, DateTime pOriginalDateArrival)
        {
            bool fromRates;
            return GetProFormaTransactions(pInvoiceID, pRes, pTrans, out fromRates, pSelectedBillAccount, pActiveUserID, pOriginalDateArrival);
        }

        /// <summary>
        /// Returns either the caller's list unchanged or a new list in which accommodation lines
        /// are generated from rates. The list is returned unchanged for an existing invoice, for a
        /// bill account that does not belong to the reservation's agent or, when there is no agent,
        /// to its contact, when the venue does not generate accommodation from rates, or when an
        /// accommodation charge already exists. pFromRates is true only when a generated list is
        /// returned.
        /// </summary>
        public static List<SdhTransaction> GetProFormaTransactions(int pInvoiceID, SdhReservation pRes, List<SdhTransaction> pTrans, out bool pFromRates, Structs.BillAccount pSelectedBillAccount, int pActiveUserID, DateTime pOriginalDateArrival)
        {
            pFromRates = false;

            if (pInvoiceID > 0)
            {
                return pTrans;
            }

            // A reservation with an agent is matched on the agent account. Otherwise it is matched
            // on the contact, so a guest's own bill counts only for a reservation without an
            // agent.
            if (pRes.AgentID > 0)
            {
                if (pRes.AgentID != pSelectedBillAccount.AccountID)
                {
                    return pTrans;
                }
            }
            else
            {
                if (pRes.ContactID != pSelectedBillAccount.ContactID)
                {
                    return pTrans;
                }
            }

            if (SdlCache.ActiveVenue.GenAccommFromRates == false)
            {
                return pTrans;
            }

            if (AccomChargeExist(pRes.ReservationID, SqlDateTime.MinValue.Value, pRes.IsConference == false))
            {
                return pTrans;
            }

            // The new list keeps only the non-accommodation transactions from pTrans. The
            // accommodation lines in the result therefore come only from the generator below.
            List<SdhTransaction> myVirtualTrans = null;
            if (pTrans != null && pTrans.Count > 0)
            {
                foreach (SdhTransaction Transaction in pTrans)
                {
                    if (SdhProducts.IsNonAccommodation(Transaction.ProductID))
                    {
                        AddTranToTranArray(Transaction, ref myVirtualTrans);
                    }//if
                }//foreach
            }//if

            pFromRates = true;
            
            SdhTransactionGenerate SdHTransGen = new SdhTransactionGenerate();
            // The generated charges are built for the selected bill account, the active user and
            // the original arrival date, and are appended after the kept transactions.
            AddTransToTranArray(SdHTransGen.ChargeReservationForInvoice(pRes,
                                                              pSelectedBillAccount,
                                                              pActiveUserID, pOriginalDateArrival), ref myVirtualTrans);

            return myVirtualTrans;
        }


        #endregion

        /// <summary>
        /// Wrappers over the three-argument loader. GetResGroupTrans does not force
        /// single-reservation mode, while GetSingleResTrans always loads a single reservation and
        /// forces that mode.
        /// </summary>
        public static List<SdhTransaction> GetResGroupTrans(int pResID, bool pIsGroup)
        {
            return GetResGroupTrans(pResID, pIsGroup, false);
        }
        public static List<SdhTransaction> GetSingleResTrans(int pResID)
        {
            return GetResGroupTrans(pResID, false, true);
        }
        /// <summary>
        /// Builds the WHERE clause for uncancelled transactions and loads them ordered by
        /// reservation, account, category IDs descending and effective date. A group load joins
        /// reservations and selects every reservation whose Group_ReservationID is pResID.
        /// </summary>
        public static List<SdhTransaction> GetResGroupTrans(int pResID, bool pIsGroup, bool pForceSingleRes)
        {
            string SQL = "";

            if (pIsGroup)
            {
                SQL =" INNER JOIN SdReservations ON SdTransactions.ReservationID=SdReservations.ReservationID" +
                    " WHERE SdTransactions.Cancel_TransactionID IS NULL AND SdReservations.Group_ReservationID=" + pResID;
            }
            else
            {
                SQL = " WHERE SdTransactions.Cancel_TransactionID IS NULL";
                // Forced single mode lists transferred transactions under the reservation they
                // came from. A transaction moved from reservation 10 to reservation 12 has
                // TransferedFrom_ReservationID 10, so it is returned for reservation 10 but not
                // for reservation 12.
                if (pForceSingleRes)
                {
                    SQL = SQL + " AND ((SdTransactions.TransferedFrom_ReservationID IS NULL AND SdTransactions.ReservationID=" + pResID +
                            ") OR (SdTransactions.TransferedFrom_ReservationID IS NOT NULL AND SdTransactions.TransferedFrom_ReservationID=" + pResID + "))";
                }
                else {
                    SQL= SQL+" AND SdTransactions.ReservationID=" + pResID;
                }
            }//if

            string OrderBy = "ORDER BY SdTransactions.ReservationID,SdTransactions.AccountID,SdTransactions.ProductID DESC,SdTransactions.LevyID DESC,SdTransactions.PaymentTypeID DESC,SdTransactions.ExpenseTypeID DESC,SdTransactions.DateEffective";

            SdhTransaction Trans = new SdhTransaction(Enums.TransactionTypes.Income);
            return Trans.LoadTransactions(SQL, OrderBy, 0, null);
        }

        /// <summary>
        /// Finds the IDs of uncancelled, non-zero transactions with the expense type written into
        /// the query and no Tax1_TaxID, then loads each one fully with Load. The result starts as
        /// null and stays null when the query returns no rows. Errors are wrapped with the message
        /// "Could not get commission transactions".
        /// </summary>
        public static List<SdhTransaction> GetTransTax()
        {
            List<SdhTransaction> TransArray = null;
            string SQL = "";

            try
            {
                SQL = "SELECT SdTransactions.TransactionID" +
                      " FROM SdTransactions" +
                      " WHERE ExpenseTypeID=" + 2 +
                      " AND SdTransactions.Cancel_TransactionID IS NULL" +
                      " AND Tax1_TaxID IS NULL AND SdTransactions.Amount<>0";


                using (IDatabase mDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    mDB.CreateCommand(SQL);
                    using (DbDataReader mRd = mDB.ExecuteReader())
                    {
                        while (mRd.Read())
                        {
                            SdhTransaction Trans = new SdhTransaction(Enums.TransactionTypes.Income);
                            Trans.Load(mDB.SQLGetId(mRd, 0));

                            AddTranToTranArray(Trans, ref TransArray);
                         }//while
                     }//using
                 }//using
             }
             catch (Exception ex)
             {
                    throw new Exception("Could not get commission transactions", ex);
             }

            return TransArray;
        }

        /// <summary>
        /// Lists open invoices with their balances, so a transaction's amount can be allocated
        /// against them. It returns an empty list, without querying, when the transaction ID is
        /// zero or less or the amount is zero. pTransactionID and pTranAmount are used only for
        /// these two checks.
        /// </summary>
        public static List<Structs.Invoice> DoDebtorAllocations(int pTransactionID, decimal pTranAmount, int pAccID, int pResID = -1, 
            int pContactID = -1)
        {
            string mSQL;

            List<Structs.Invoice> myInvoices = new List<Structs.Invoice>();
            if (pTransactionID <= 0)
            {
                return myInvoices;
            }

            if (pTranAmount == 0)
            {
                return myInvoices;
            }

            DataSet mDs = new DataSet();

            using (IDatabase mDB = DatabaseHandler.GetDatabaseHandler(""))
            {
                // The balance is the sum of uncancelled link amounts on each uncancelled invoice,
                // with ISNULL turning an invoice without links into 0.
                mSQL = "SELECT I.InvoiceID, ISNULL(SUM(X.Amount), 0) " +
                      "FROM SxInvoiceTransaction X " +
                      "INNER JOIN SdInvoices I ON X.InvoiceID = I.InvoiceID " +
                      "Where X.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND I.IsCancelled=" + DatabaseHandler.SQLBoolean(false);
                // An account above zero selects that account's invoices. Otherwise invoices are
                // matched on both reservation and contact, which default to -1.
                if (pAccID > 0)
                {
                    mSQL = mSQL + " AND I.AccountID = " + pAccID;
                }
                else
                {
                    mSQL = mSQL + " AND I.ReservationID = " + pResID + " AND I.ContactID = " + pContactID;
                }
                // Only invoices with a positive balance are kept. Links of 300 and -100 give 200
                // and are listed, while 150 and -150 net to 0 and are dropped.
                mSQL = mSQL + " GROUP BY I.InvoiceID HAVING (ISNULL(SUM(X.Amount), 0) > 0)";
                // MAX(I.IssueDate) is needed because the query is grouped, and it sorts the result
                // from the oldest invoice to the newest.
                mSQL = mSQL + " ORDER BY MAX(I.IssueDate)";


                mDB.CreateCommand(mSQL);
                using (DbDataAdapter mAdp = mDB.CreateAdapter())
                {
                    mAdp.Fill(mDs);
                }
            }

            DataTable pDT = new DataTable();

            // The filled DataSet's first table holds the rows. The new empty DataTable above
            // stands in if no DataSet or tables are available.
            if (mDs != null && mDs.Tables != null)
            {
                pDT = mDs.Tables[0];
            }

            if (pDT.Rows != null)
            {
                foreach (DataRow mDR in pDT.Rows)
                {
                    Structs.Invoice mInv = new Structs.Invoice();

                    // Column 0 is the invoice ID and column 1 is the summed balance, converted
                    // from the row's object values.
                    mInv.ID = Convert.ToInt32(mDR[0]);
                    mInv.Balance = Convert.ToDecimal(mDR[1]);
                    myInvoices.Add(mInv);
                }//foreach
            }//if

            return myInvoices;
        }

    }//SdhTransaction
}//namespace
