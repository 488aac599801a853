/*
 * Loads a debtor's receivables from the database: invoices with their charge, payment, expense and
 * outstanding totals, plus transactions that sit on no invoice, either for a whole account or for
 * one account on one reservation. Each constructor picks one of two load paths. Each path fills
 * the instance's lists through a fixed series of loader calls that share mAccID and mResID. The
 * static LoadInvoices overloads can also be called without an instance. The private invoicesSQL
 * and reservationsSQL methods build ageing queries with the same column layout; their callers must
 * bind @Date1, and also @Date2 whenever the query asks for it.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlTypes;
using DatabaseHandlers.DatabaseInterface;
using DatabaseHandlers;
using System.Data;

namespace BelraBex
{

    #region SdhDebtor

    public partial class SdhDebtor
    {
        

        /// <summary>
        /// Stays -1 unless the account-and-reservation constructor runs with both IDs above zero;
        /// -1 marks an account-wide debtor.
        /// </summary>
        private int mResID = -1;
        /// <summary>
        /// Stays -1 when a constructor's ID check fails, so a caller can tell an unloaded instance
        /// by a non-positive value.
        /// </summary>
        private int mAccID = -1;
        /// <summary>
        /// The lists below stay null until a loader assigns or fills them; an instance built by the
        /// empty constructor keeps every one null.
        /// </summary>
        private List<Structs.DebtorInvoice> mDebtorInvoices;
        private List<Structs.DebtorTrans> mDebtorTrans;
        private List<Structs.DebtorTrans> mDebtorPayments;
        private List<Structs.DebtorTrans> mPaymentAllocations;
        private List<Structs.DebtorTrans> mPaymentRefunds;
        private List<Structs.DebtorTrans> mDebtorExpenses;
        private List<Structs.DebtorCommTrans> mDebtorCommisionsPaid;
        private List<Structs.DebtorTrans> mInvoiceRefunds;
        private List<Structs.ResTrans> mDepositTrans;

        #region attributeProperties

        /// <summary>
        /// The setter discards any assigned value, so the ID can only come from a constructor.
        /// </summary>
        public int AccountID
        {
            get { return mAccID; }
            set { }
        }

        /// <summary>
        /// As with AccountID, assignments are ignored and the value is fixed at construction.
        /// </summary>
        public int ReservationID
        {
            get { return mResID; }
            set { }
        }

        /// <summary>
        /// This and the other list properties hand out the field's own list object, so changes a
        /// caller makes to it are seen by this instance.
        /// </summary>
        public List<Structs.DebtorTrans> InvoiceRefunds 
        {
            get
            {
                return this.mInvoiceRefunds;
            }
            set
            {
                this.mInvoiceRefunds = value;
            }
        }
        public List<Structs.DebtorTrans> PaymentAllocations 
        {
            get
            {
                return this.mPaymentAllocations;
            }
            set
            {
                this.mPaymentAllocations = value;
            }
        }

        public List<Structs.DebtorTrans> PaymentRefunds
        {
            get
            {
                return this.mPaymentRefunds;
            }
            set
            {
                this.mPaymentRefunds = value;
            }
        }


        public List<Structs.ResTrans> DepositTrans
        {
            get
            {
                return this.mDepositTrans;
            }
            set
            {
                this.mDepositTrans = value;
            }
        }
        
        
        public List<Structs.DebtorInvoice> DebtorInvoices {
            get
            {
                return this.mDebtorInvoices;
            }
            set
            {
                this.mDebtorInvoices = value;
            }
        }

        public List<Structs.DebtorTrans> DebtorPayments
        {
            get
            {
                return this.mDebtorPayments;
            }
            set
            {
                this.mDebtorPayments = value;
            }
        }

        public List<Structs.DebtorTrans> DebtorTransactions
        {
            get
            {
                return this.mDebtorTrans;
            }
            set
            {
                this.mDebtorTrans = value;
            }
        }

        public List<Structs.DebtorTrans> DebtorExpenses
        {
            get
            {
                return this.mDebtorExpenses;
            }
            set
            {
                this.mDebtorExpenses = value;
            }
        }

        public List<Structs.DebtorCommTrans> DebtorCommisionsPaid
        {
            get
            {
                return this.mDebtorCommisionsPaid;
            }
            set
            {
                this.mDebtorCommisionsPaid = value;
            }
        }
        
        #endregion

        
        /// <summary>
        /// Create a new debtor object
        /// </summary>
        public SdhDebtor(int pAccID, DateTime pDate)
        {
            // A zero or negative ID skips all loading, leaving both IDs at -1 and every list null.
            if (pAccID > 0)
            {
                mResID = -1;
                mAccID = pAccID;
                // Invoices are loaded through the static overload with no reservation filter, cut
                // off at the end of pDate's day.
                this.mDebtorInvoices = LoadInvoices(mAccID, pDate);
                // The remaining loaders run in this order, each against the same account ID, and
                // each fills its own list.
                this.loadTransactions(mAccID);
                this.loadPayments(mAccID);
                this.loadExpenses(mAccID);
                this.loadCommsPaid(mAccID);
                this.loadPaymentAllocations(this.mAccID);
                this.LoadDepositTransactions(this.mAccID);
            }
        }

        public SdhDebtor(int pAccID, int pResID)
        {
            // Both IDs must be positive; otherwise nothing is loaded and the fields keep their -1
            // defaults.
            if (pAccID > 0 && pResID > 0)
            {
                mResID = pResID;
                mAccID = pAccID;
                // Unlike the account path, this query has no date cutoff and matches only invoices
                // whose account and reservation both equal the stored IDs.
                this.mDebtorInvoices = this.loadAccResInvoices();
                // The AccOnRes loaders read mAccID and mResID directly, so the two assignments
                // above must come first.
                this.loadTransactionsAccOnRes();
                this.loadPaymentsAccOnRes();
                this.loadExpensesAccOnRes();
                this.loadCommsPaidAccOnRes();

                this.loadPaymentAllocationsAccOnRes();
                this.loadDepositTransactionsAccOnRes();
            }
        }

        public SdhDebtor()
        { }
        
        /// <summary>
        /// Gives every field a defined starting value before a reader row overwrites it: -1 for
        /// IDs, zero for amounts, empty strings for text, and SQL Server's smallest datetime for
        /// reservation dates.
        /// </summary>
        private static Structs.DebtorInvoice initDebtorInvoice()
        {
            Structs.DebtorInvoice lRes;

            lRes = new Structs.DebtorInvoice();
            lRes.mInvoiceID = -1;
            lRes.mReservationID = -1;
            lRes.mDate = DateTime.Now;
            lRes.mArrivalDate = SqlDateTime.MinValue.Value;
            lRes.mDateDeparture = SqlDateTime.MinValue.Value;
            lRes.mDescription = String.Empty;
            lRes.mGuestName = String.Empty;
            lRes.mPayResp = String.Empty;
            lRes.mVoucher = String.Empty;
            lRes.mTotal = 0;
            lRes.mCharges = 0;
            lRes.mPayments = 0;
            lRes.mExpenses = 0;
            return lRes;
        }

        /// <summary>
        /// The same default scheme for a transaction row, with the type left Unspecified until the
        /// loader sets it.
        /// </summary>
        private Structs.DebtorTrans initDebtorTrans()
        {
            Structs.DebtorTrans lRes = new Structs.DebtorTrans();

            lRes.mExpenseTypeID = -1;
            lRes.mPaymentTypeID = -1;
            lRes.mInvoiceID = -1;
            lRes.mTransactionID = -1;
            lRes.mReservationID = -1;
            lRes.mCreditNotePaid = false;
            lRes.mType = Enums.TransType.Unspecified;
            lRes.mDate = DateTime.Now;
            lRes.mDescription = String.Empty;
            lRes.mAmount = 0;
            return lRes;
        }

        /// <summary>
        /// The same default scheme for a reservation transaction, with no reservation or status ID
        /// yet.
        /// </summary>
        private Structs.ResTrans initResTrans()
        {
            Structs.ResTrans lRes = new Structs.ResTrans();
            lRes.mReservationID = -1;
            lRes.mResDetails = String.Empty;
            lRes.mResStatusID = -1;
            lRes.mTransactionID = -1;
            lRes.mType = Enums.TransType.Unspecified;
            lRes.mDate = DateTime.Now;
            lRes.mDescription = String.Empty;
            lRes.mAmount = 0;
            return lRes;
        }

        /// <summary>
        /// Reads every non-cancelled invoice for the stored account and reservation, oldest issue
        /// date first. Charges sums live lines whose transaction is neither a payment nor an
        /// expense. Payments and Expenses sum live lines by type. Total counts only unallocated
        /// lines. A line is live when neither it nor its transaction is cancelled.
        /// </summary>
        private List<Structs.DebtorInvoice> loadAccResInvoices()
        {
            // Stays null when the query returns no rows, so callers get null rather than an empty
            // list.
            List<Structs.DebtorInvoice> invArr = null;
            try
            {
                // Column order matters: the reader below maps 0 InvoiceID, 1 IssueDate, 2
                // Comments, 3 Charges, 4 Payments, 5 Expenses, 6 Total, 7 arrival, 8 departure, 9
                // guest name, 10 ReservationID, 11 agent account name, 12 voucher.
                string lSQl = "SELECT SdInvoices.InvoiceID, SdInvoices.IssueDate, SdInvoices.Comments, (SELECT  SUM(SxInvoiceTransaction.Amount) AS Expr2 FROM SxInvoiceTransaction INNER JOIN SdTransactions ON SxInvoiceTransaction.TransactionID = SdTransactions.TransactionID WHERE SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND SdTransactions.Cancel_TransactionID IS NULL AND SxInvoiceTransaction.InvoiceID = SdInvoices.InvoiceID AND SdTransactions.PaymentTypeID IS NULL AND SdTransactions.ExpenseTypeID IS NULL) AS Charges, IsNULL((SELECT SUM(SxInvoiceTransaction.Amount) AS Expr3 FROM SxInvoiceTransaction INNER JOIN SdTransactions ON SxInvoiceTransaction.TransactionID = SdTransactions.TransactionID WHERE SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND  SdTransactions.Cancel_TransactionID IS NULL AND SxInvoiceTransaction.InvoiceID = SdInvoices.InvoiceID AND SdTransactions.PaymentTypeID IS NOT NULL), 0) AS Payments, IsNULL((SELECT SUM(SxInvoiceTransaction.Amount) AS Expr4 FROM SxInvoiceTransaction INNER JOIN SdTransactions ON SxInvoiceTransaction.TransactionID = SdTransactions.TransactionID WHERE SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND SdTransactions.Cancel_TransactionID IS NULL AND SxInvoiceTransaction.InvoiceID = SdInvoices.InvoiceID AND SdTransactions.ExpenseTypeID IS NOT NULL), 0) AS Expenses, IsNULL((SELECT SUM(SxInvoiceTransaction.Amount) AS Expr5 FROM SxInvoiceTransaction INNER JOIN SdTransactions ON SxInvoiceTransaction.TransactionID = SdTransactions.TransactionID WHERE SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND SxInvoiceTransaction.IsAllocated = " + DatabaseHandler.SQLBoolean(false) + " AND SdTransactions.Cancel_TransactionID IS NULL AND SxInvoiceTransaction.InvoiceID = SdInvoices.InvoiceID), 0) AS Total, SdReservations.DateArrival, SdReservations.DateDepart, (SELECT ISNULL(C.FirstName, '') + ' ' + C.LastName AS Expr1 FROM " + SdlCache.GetSharedTableName("SdContacts") + " C WHERE (ContactID = SdReservations.ContactID)) AS Expr2, SdInvoices.ReservationID, (SELECT Name from " + SdlCache.GetSharedTableName("SdAccounts") + " Where AccountID=SdReservations.Agent_AccountID) as Expr3, (SELECT Voucher FROM SdReservations WHERE SdReservations.ReservationID = SdInvoices.ReservationID ) AS voucher FROM SdInvoices  FULL OUTER JOIN SdReservations ON SdInvoices.ReservationID = SdReservations.ReservationID WHERE (SdInvoices.AccountID = " + this.mAccID.ToString() + ") AND (SdInvoices.ReservationID = " + this.mResID.ToString() + ") AND (SdInvoices.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + ") ORDER BY SdInvoices.IssueDate";

                using (DatabaseHandlers.DatabaseInterface.IDatabase lDB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    lDB.CreateCommand(lSQl);
                    using (DbDataReader lReader = lDB.ExecuteReader())
                    {
                        Structs.DebtorInvoice inv;

                        while (lReader.Read())
                        {
                            inv = SdhDebtor.initDebtorInvoice();
                            // Each value comes from the position fixed in the query; reordering
                            // the SELECT list would silently swap fields.
                            inv.mInvoiceID = lDB.SQLGetId(lReader, 0);
                            inv.mDate = lReader.GetDateTime(1);
                            inv.mDescription = lDB.SQLGetString(lReader, 2);
                            inv.mCharges = lDB.SQLGetDecimal(lReader, 3);
                            inv.mPayments = lDB.SQLGetDecimal(lReader, 4);
                            inv.mExpenses = lDB.SQLGetDecimal(lReader, 5);
                            inv.mTotal = lDB.SQLGetDecimal(lReader, 6);
                            // A missing reservation date becomes the SQL minimum date rather than
                            // throwing from GetDateTime on a null column.
                            inv.mArrivalDate = !lReader.IsDBNull(7) ? lReader.GetDateTime(7) : SqlDateTime.MinValue.Value;
                            inv.mDateDeparture = !lReader.IsDBNull(8) ? lReader.GetDateTime(8) : SqlDateTime.MinValue.Value;
                            inv.mGuestName = lDB.SQLGetString(lReader, 9);
                            inv.mReservationID = lDB.SQLGetId(lReader, 10);
                            // The agent account's name from column 11 is stored as the payment
                            // responsibility.
                            inv.mPayResp = lDB.SQLGetString(lReader, 11);
                            inv.mVoucher = lDB.SQLGetString(lReader, 12);

                            // The list is passed by reference because it starts null, and the
                            // helper may need to replace the reference.
                            SdhDebtor.addInvoiceToArray(ref invArr, inv);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Any database or conversion failure is rethrown with this message, keeping the
                // original as the inner exception.
                throw new System.Exception("Could not load account invoices", ex);
            }

            return invArr;
        }

        public static List<Structs.DebtorInvoice> LoadInvoices(int pAccountID, DateTime pDate)
        {
            // Passing -1 leaves out the reservation clause, so only invoices carrying this account
            // ID match.
            return LoadInvoices(pAccountID, -1, pDate);
        }

        ///===================================================================
        /// <summary>
        /// Load all customer invoices
        /// </summary>
        ///===================================================================
        public static List<Structs.DebtorInvoice> LoadInvoices(int pAccountID, int pReservationID, DateTime pDate)
        {
            List<Structs.DebtorInvoice> invArr = null;
            try
            {
                // A date equal to the SQL maximum is left unchanged. Any other date moves to
                // 23:59:59 on the same day, so an invoice issued at 15:00 on the cutoff day still
                // passes IssueDate <= @Date.
                if (pDate != (DateTime)SqlDateTime.MaxValue)
                    pDate = pDate.Date.AddHours(23).AddMinutes(59).AddSeconds(59);

                // Unallocated lines always count. An allocated line counts only when its payment
                // or expense transaction takes effect on or before @Date and the line was created
                // by @Date. In the Expenses column, payment-type lines are compared on BankDate
                // instead of DateEffective. Charges has no such date test.
                string lSQl = "SELECT SdInvoices.InvoiceID, SdInvoices.IssueDate, SdInvoices.Comments, "
                    + "(SELECT SUM(i.Amount) FROM SxInvoiceTransaction AS i INNER JOIN SdTransactions AS t "
                    + "ON i.TransactionID = t.TransactionID WHERE i.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND t.Cancel_TransactionID IS NULL AND i.InvoiceID = SdInvoices.InvoiceID AND t.PaymentTypeID IS NULL " 
                    + "AND t.ExpenseTypeID IS NULL) AS Charges, IsNULL((SELECT SUM(i.Amount) FROM SxInvoiceTransaction AS i INNER JOIN SdTransactions AS t "
                    + "ON i.TransactionID = t.TransactionID WHERE i.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND (i.IsAllocated = " + DatabaseHandler.SQLBoolean(false) + " OR (i.IsAllocated = " + DatabaseHandler.SQLBoolean(true) + " AND ((t.PaymentTypeID IS NOT NULL AND t.DateEffective <= @Date) OR (t.ExpenseTypeID IS NOT NULL AND t.DateEffective <= @Date)) and i.DateCreated<=@Date))"
                    + " AND t.Cancel_TransactionID IS NULL AND i.InvoiceID = SdInvoices.InvoiceID AND t.PaymentTypeID IS NOT NULL), 0) AS Payments, IsNULL((SELECT SUM(i.Amount) AS Expr4 FROM SxInvoiceTransaction AS i INNER JOIN SdTransactions AS t ON i.TransactionID = t.TransactionID WHERE i.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND (i.IsAllocated = " + DatabaseHandler.SQLBoolean(false) + " OR (i.IsAllocated = " + DatabaseHandler.SQLBoolean(true) + " AND ((t.PaymentTypeID IS NOT NULL AND t.BankDate <= @Date) OR (t.ExpenseTypeID IS NOT NULL AND t.DateEffective <= @Date)) and i.DateCreated<=@Date))"
                    + " AND t.Cancel_TransactionID IS NULL AND i.InvoiceID = SdInvoices.InvoiceID AND t.ExpenseTypeID IS NOT NULL), 0) AS Expenses, IsNULL((SELECT SUM(i.Amount) AS Expr5 FROM SxInvoiceTransaction AS i "
                    + "INNER JOIN SdTransactions AS t ON i.TransactionID = t.TransactionID WHERE i.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND (i.IsAllocated = " + DatabaseHandler.SQLBoolean(false) + " OR (i.IsAllocated = " + DatabaseHandler.SQLBoolean(true) + " AND ((t.PaymentTypeID IS NOT NULL AND t.DateEffective <= @Date) OR (t.ExpenseTypeID IS NOT NULL AND t.DateEffective <= @Date)) and i.DateCreated<=@Date))"
                    + " AND t.Cancel_TransactionID IS NULL AND i.InvoiceID = SdInvoices.InvoiceID), 0) AS Total, SdReservations.DateArrival, SdReservations.DateDepart, "
                    + "(SELECT ISNULL(C.FirstName, '') + ' ' + C.LastName FROM " + SdlCache.GetSharedTableName("SdContacts") + " C WHERE (ContactID = SdReservations.ContactID)), SdInvoices.ReservationID, "
                    + "(SELECT Name from " + SdlCache.GetSharedTableName("SdAccounts") + " Where AccountID=SdReservations.Agent_AccountID) as Expr3, (SELECT Voucher FROM SdReservations WHERE SdReservations.ReservationID = SdInvoices.ReservationID ) AS Expr4 "
                    + "FROM SdInvoices  FULL OUTER JOIN SdReservations ON SdInvoices.ReservationID = SdReservations.ReservationID WHERE "
                    + "(SdInvoices.AccountID = " + pAccountID.ToString();

                // With account 5 and reservation 12, the filter becomes "(SdInvoices.AccountID = 5
                // OR (SdInvoices.AccountID IS NULL AND SdInvoices.ReservationID = 12))", adding
                // reservation invoices that have no account.
                if (pReservationID > 0)
                    lSQl += " OR (SdInvoices.AccountID IS NULL AND SdInvoices.ReservationID = " + pReservationID.ToString() + ")";

                // Closes the parenthesis left open by the account filter, then keeps only
                // non-cancelled invoices issued by the cutoff, ordered by issue date.
                lSQl += ") AND (SdInvoices.ReservationID IS NULL OR (SdInvoices.ReservationID is not null)) AND SdInvoices.IssueDate <= @Date AND SdInvoices.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " ORDER BY SdInvoices.IssueDate";

                using (IDatabase lDB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    lDB.CreateCommand(lSQl);
                    lDB.SetCommandTimeout(0);
                    // The single @Date parameter serves every reference in the subqueries and in
                    // the outer filter.
                    lDB.AddParameter("@Date", DbType.DateTime, pDate);
                    using (DbDataReader lReader = lDB.ExecuteReader())
                    {
                        Structs.DebtorInvoice inv;
                        while (lReader.Read())
                        {
                            inv = SdhDebtor.initDebtorInvoice();
                            inv.mInvoiceID = lDB.SQLGetId(lReader, 0);
                            inv.mDate = lReader.GetDateTime(1);
                            inv.mDescription = lDB.SQLGetString(lReader, 2);
                            inv.mCharges = lDB.SQLGetDecimal(lReader, 3);
                            inv.mPayments = lDB.SQLGetDecimal(lReader, 4);
                            inv.mExpenses = lDB.SQLGetDecimal(lReader, 5);
                            inv.mTotal = lDB.SQLGetDecimal(lReader, 6);
                            // As in loadAccResInvoices, null reservation dates fall back to the
                            // SQL minimum date.
                            inv.mArrivalDate = !lReader.IsDBNull(7) ? lReader.GetDateTime(7) : SqlDateTime.MinValue.Value;
                            inv.mDateDeparture = !lReader.IsDBNull(8) ? lReader.GetDateTime(8) : SqlDateTime.MinValue.Value;
                            inv.mGuestName = lDB.SQLGetString(lReader, 9);
                            inv.mReservationID = lDB.SQLGetId(lReader, 10);
                            inv.mPayResp = lDB.SQLGetString(lReader, 11);
                            inv.mVoucher = lDB.SQLGetString(lReader, 12);

                            // As above, the list stays null when no invoice matches.
                            SdhDebtor.addInvoiceToArray(ref invArr, inv);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("Could not load invoices", ex);
            }

            return invArr;
        }



        /// <summary>
        /// Collects account-level charges not tied to any reservation that have no live invoice
        /// line yet, meaning uncancelled transactions with a product or a levy, ordered by
        /// effective date.
        /// </summary>
        private void loadTransactions(int accountID)
        {
            try
            {
                // A transaction counts as invoiced while any non-cancelled SxInvoiceTransaction
                // row references it, so cancelling that line makes the charge show here again.
                string lSQl = "SELECT SdTransactions.TransactionID, SdTransactions.DateEffective, SdTransactions.Comments, SdTransactions.Amount, SdTransactions.ReservationID" + " FROM SdTransactions" + " WHERE SdTransactions.AccountID= " + accountID.ToString() + " AND SdTransactions.ReservationID is null AND SdTransactions.Cancel_TransactionID is null AND (SdTransactions.ProductID is not null OR SdTransactions.LevyID IS NOT NULL) AND SdTransactions.TransactionID not in (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction Where SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + ") ORDER BY DateEffective";



                using (DatabaseHandlers.DatabaseInterface.IDatabase lDB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    lDB.CreateCommand(lSQl);
                    using (DbDataReader lReader = lDB.ExecuteReader())
                    {
                        Structs.DebtorTrans transAcc;
                        while (lReader.Read())
                        {
                            transAcc = this.initDebtorTrans();
                            transAcc.mTransactionID = lDB.SQLGetId(lReader, 0);
                            transAcc.mDate = lReader.GetDateTime(1);
                            transAcc.mDescription = lDB.SQLGetString(lReader, 2);
                            transAcc.mAmount = lDB.SQLGetDecimal(lReader, 3);
                            transAcc.mReservationID = lDB.SQLGetId(lReader, 4);
                            // Every row is tagged Charge, because the query only admits product or
                            // levy transactions.
                            transAcc.mType = Enums.TransType.Charge;
                            // Rows are handed to addTransToArray one at a time, in query order.
                            this.addTransToArray(transAcc);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Failures are wrapped with the inner exception kept.
                throw new System.Exception("Could not load transactions", ex);
            }
        }
        /// <summary>
        /// Same selection as loadTransactions, but restricted to the stored account's transactions
        /// on the stored reservation instead of those with no reservation.
        /// </summary>
        private void loadTransactionsAccOnRes()
        {
            try
            {
                // The reservation ID is appended through implicit string conversion, the same way
                // as the account ID.
                string lSQl = "SELECT SdTransactions.TransactionID, SdTransactions.DateEffective, SdTransactions.Comments, SdTransactions.Amount, SdTransactions.ReservationID" + " FROM SdTransactions" + " WHERE SdTransactions.AccountID= " + this.mAccID.ToString() + " AND SdTransactions.ReservationID = " + this.mResID + " AND SdTransactions.Cancel_TransactionID is null AND (SdTransactions.ProductID is not null OR SdTransactions.LevyID IS NOT NULL) AND SdTransactions.TransactionID not in (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction Where SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + ") ORDER BY DateEffective";

                using (DatabaseHandlers.DatabaseInterface.IDatabase lDB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    lDB.CreateCommand(lSQl);
                    using (DbDataReader lReader = lDB.ExecuteReader())
                    {
                        Structs.DebtorTrans transRes;
                        while (lReader.Read())
                        {
                            transRes = this.initDebtorTrans();
                            transRes.mTransactionID = lDB.SQLGetId(lReader, 0);
                            transRes.mDate = lReader.GetDateTime(1);
                            transRes.mDescription = lDB.SQLGetString(lReader, 2);
                            transRes.mAmount = lDB.SQLGetDecimal(lReader, 3);
                            transRes.mReservationID = lDB.SQLGetId(lReader, 4);
                            // Tagged Charge for the same product-or-levy reason as the
                            // account-level loader.
                            transRes.mType = Enums.TransType.Charge;
                            this.addTransToArray(transRes);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("Could not load account transactions", ex);
            }
        }
        private static String invoicesSQL(Enums.totAgeing pAgeing, int pAccountID)
        {
            string lQry = "";
            string lSubQuery = "";

            // The Balance subquery counts only unallocated lines whose line and transaction are
            // both uncancelled.
            lSubQuery = "SELECT SUM(i.Amount) FROM SxInvoiceTransaction AS i INNER JOIN SdTransactions AS t ON i.TransactionID = t.TransactionID WHERE i.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND t.Cancel_TransactionID IS NULL AND i.InvoiceID = SdInvoices.InvoiceID AND i.IsAllocated = " + DatabaseHandler.SQLBoolean(false);
            // Columns: 0 AccountID, 1 ReservationID, 2 ContactID, 3 account name, 4 contact name,
            // 5 group name, 6 arrival date, 7 account comment, 8 reservation remarks, 9 Balance,
            // 10 AccountTypeID, then InvoiceIDs, ReservationIDs and ContactInfo.
            lQry = "SELECT SdInvoices.AccountID, SdInvoices.ReservationID, SdInvoices.ContactID,"
                + " (SELECT     Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE     AccountID = SdInvoices.AccountID), "
                + " (SELECT     ISNULL(Firstname,'') + ' ' + Lastname FROM " + SdlCache.GetSharedTableName("SdContacts") + " WHERE     ContactID = SdInvoices.ContactID),"
                + " (SELECT     GroupName FROM SdReservations WHERE     ReservationID = SdInvoices.ReservationID),"
                + " (SELECT  DateArrival FROM   SdReservations WHERE     ReservationID = SdInvoices.ReservationID),"
                + " (SELECT  Comment FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE AccountID = SdInvoices.AccountID), "
                + " (SELECT  Remarks FROM SdReservations WHERE     ReservationID = SdInvoices.ReservationID),"
                + "(" + lSubQuery + ") AS Balance,"
                + "(SELECT  AccountTypeID FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE AccountID = SdInvoices.AccountID)"
                + SdhDebtor.getDebtorInvoicesSQLString("SdInvoices.AccountID", "SdInvoices.ContactID", "SdInvoices.ReservationID") + " AS InvoiceIDs"
                + SdhDebtor.getDebtorReservationSQLString("SdInvoices.AccountID", "SdInvoices.ReservationID") + " AS ReservationIDs,"
                + "(case when SdInvoices.AccountID is null then null else (select top 1 (Firstname + ' ' + Lastname + ' - ' + TelNumberWork + ' / ' + TelNumberCell) from " + SdlCache.GetSharedTableName("SdContacts") + " where AccountID = SdInvoices.AccountID) end) as ContactInfo"
                + " FROM         SdInvoices FULL OUTER JOIN"
                + "        SdReservations ON SdInvoices.ReservationID = SdReservations.ReservationID WHERE SdInvoices.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND SdInvoices.IssueDate <= @Date1";

            // Only balance and days120 skip the lower bound, so a caller using another bucket must
            // bind @Date2 or the command fails.
            if (pAgeing != Enums.totAgeing.balance && pAgeing != Enums.totAgeing.days120)
                lQry += " AND SdInvoices.IssueDate > @Date2";

            // A positive account ID limits the rows to that account; zero or less keeps rows that
            // have an account or a reservation.
            if (pAccountID > 0)
                lQry += " AND SdInvoices.AccountID IS NOT NULL AND SdInvoices.AccountID = " + pAccountID.ToString();
            else
                lQry += " AND ((SdInvoices.AccountID IS NOT NULL AND (SdInvoices.ReservationID IS NULL OR (SdInvoices.ReservationID is not null))) OR (SdInvoices.ReservationID IS NOT NULL))";

            // Grouping includes InvoiceID, so each invoice stays its own row even when account,
            // reservation and contact repeat.
            lQry += " GROUP BY SdInvoices.AccountID, SdInvoices.ReservationID, SdInvoices.ContactID, SdInvoices.InvoiceID ORDER BY SdInvoices.AccountID, SdInvoices.ReservationID, SdInvoices.ContactID";


            return lQry;
        }

        private static String reservationsSQL(Enums.totAgeing pAgeing, int pAccountID)
        {
            string lQry = "";
            string lSubQuery = "";
            string lSubQueryq = "";

            // lSubQueryq first holds the account filter for the unaliased Balance subquery, then
            // gets rebuilt below for the aliased outer query and the nonzero test.
            if (pAccountID > 0)
                lSubQueryq = " AND AccountID = " + pAccountID.ToString() + " ";
            // Balance sums only the reservation's uncancelled transactions on no live invoice
            // line, matched on both account and reservation.
            lSubQuery = "SELECT      SUM(Amount) AS Expr1 FROM          SdTransactions WHERE Cancel_TransactionID is null AND     AccountID IS NOT NULL" + lSubQueryq + " AND ReservationID IS NOT NULL AND AccountID=SdTransactions_1.AccountID AND ReservationID=SdTransactions_1.ReservationID AND TransactionID not in (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction Where SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + ")";

            if (pAccountID > 0)
                lSubQueryq = " AND SdTransactions_1.AccountID = " + pAccountID.ToString() + " ";
            // Column positions mirror invoicesSQL, so code that reads those rows by index can read
            // these the same way.
            lQry = "SELECT     SdTransactions_1.AccountID, SdTransactions_1.ReservationID, NULL,"
                + "(SELECT     Name  FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE      AccountID = SdTransactions_1.AccountID),"
                + "(SELECT  ISNULL(Firstname, '') + ' ' + Lastname FROM " + SdlCache.GetSharedTableName("SdContacts") + " WHERE      ContactID = (SELECT   ContactID  FROM SdReservations AS SdReservations_1 WHERE      ReservationID = SdTransactions_1.ReservationID)),"
                + " (SELECT     GroupName FROM SdReservations AS SdReservations_2 WHERE      ReservationID = SdTransactions_1.ReservationID),"
                + " (SELECT      DateArrival  FROM SdReservations AS SdReservations_1 WHERE      ReservationID = SdTransactions_1.ReservationID),"
                + " (SELECT      Comment  FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE      AccountID = SdTransactions_1.AccountID),"
                + " (SELECT      Remarks  FROM SdReservations AS SdReservations_2 WHERE      ReservationID = SdTransactions_1.ReservationID),"
                + "(" + lSubQuery + ") AS Balance,"
                + "(SELECT  AccountTypeID FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE AccountID = SdTransactions_1.AccountID)"
                + SdhDebtor.getDebtorInvoicesSQLString("SdTransactions_1.AccountID", "NULL", "SdTransactions_1.ReservationID") + " AS InvoiceIDs"
                + SdhDebtor.getDebtorReservationSQLString("SdTransactions_1.AccountID", "SdTransactions_1.ReservationID") + " AS ReservationIDs,"
                + "(case when SdTransactions_1.AccountID is null then null else (select top 1 (Firstname + ' ' + Lastname + ' - ' + TelNumberWork + ' / ' + TelNumberCell) from " + SdlCache.GetSharedTableName("SdContacts") + " where AccountID = SdTransactions_1.AccountID) end) as ContactInfo"
                + " FROM         SdTransactions AS SdTransactions_1"
                + " WHERE     (SdTransactions_1.Cancel_TransactionID is null) AND (SdTransactions_1.AccountID IS NOT NULL)" + lSubQueryq + " AND (SdTransactions_1.ReservationID IS NOT NULL) AND "
                + "SdTransactions_1.TransactionID not in (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction Where SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + ") AND "
                + "((SELECT   SUM(Amount) AS Expr1 FROM SdTransactions WHERE Cancel_TransactionID is null AND     AccountID IS NOT NULL" + lSubQueryq + " AND ReservationID IS NOT NULL AND AccountID=SdTransactions_1.AccountID AND ReservationID=SdTransactions_1.ReservationID) <> 0) AND "
                + "((SELECT      DateDepart FROM SdReservations AS SdReservations_1 WHERE      ReservationID = SdTransactions_1.ReservationID) <= @Date1)";

            // As in invoicesSQL, every bucket except balance and days120 adds a departure lower
            // bound on @Date2.
            if (pAgeing != Enums.totAgeing.balance && pAgeing != Enums.totAgeing.days120)
                lQry += " AND ((SELECT DateDepart FROM          SdReservations WHERE      ReservationID = SdTransactions_1.ReservationID) > @Date2)";

            // One row per account and reservation pair, ordered the same way as the invoice query.
            lQry += " GROUP BY SdTransactions_1.AccountID, SdTransactions_1.ReservationID ORDER BY SdTransactions_1.AccountID, SdTransactions_1.ReservationID";

            return lQry;
        }
    }
    #endregion

}
