/*
 * Runs a till cash-up dialog: the operator counts notes and coins and enters amounts per payment
 * type, and the form compares what was declared with the turnover recorded in SdTransactions. The
 * constructor first queries per-category totals of the user's transactions not yet in a cash-up.
 * It then builds the grid from the venue's cash denominations and active payment types,
 * remembering the row index of each summary line. Cell edits and the on-screen keypad recalculate
 * the counted total and the cash line as values change. OK works in two stages: the first locks
 * the grid and fills Turnover, Amount Declared and Difference, and the second asks for
 * confirmation and publishes the results. Adjust reopens editing, and closing without finalising
 * needs a supervisor unless the user is a super user.
 */
using JalvaVel;
using JalvaVel.LordaliaWCF;
using static BelraBex.Structs;
using BelraBex;
using static BelraBex.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Linq;

namespace SharedUtils
{
    using SdlCache = JalvaVel.SdlCache;
    public class FennolioCashOnHand : FormTemplate
    {
        /// <summary>
        /// Holds Cancel after the Cancel button, or the answer to the finalise confirmation; it is
        /// not assigned when the form is closed any other way.
        /// </summary>
        public DialogResult Result;

        /// <summary>
        /// Copy of the counted total, set only when the finalise confirmation is accepted.
        /// </summary>
        public decimal TotalCashOnHand;

        /// <summary>
        /// Set on finalise to the list refreshDataGrid built: fixed entries for total, float,
        /// pay-out, cash, closed-to amounts and credit card, then one entry per other payment row;
        /// entries without a payment type of their own carry PaymentTypeID -1.
        /// </summary>
        public List<UserCashupPayments> UserCashupPayments { get; set; }

        /// <summary>
        /// Set while CellValueChanged writes the total and cash cells itself, so those writes don't
        /// re-enter the recalculation.
        /// </summary>
        bool mIgnoreEvents = false;

        /// <summary>
        /// False while the grid is editable; true after the first OK click has locked it and
        /// computed the summary, so the next OK click goes to confirmation. AdjustButton_Click sets
        /// it back to false.
        /// </summary>
        public bool secondClick = false;

        /// <summary>
        /// Row cursor used while populateDataGrid lays out the summary rows; afterwards it is the
        /// index just past the last row added, and this class doesn't read it again.
        /// </summary>
        public int mRow = 0;

        /// <summary>
        /// Summary row indexes fixed by populateDataGrid. mCashOnHandRow is the Total Entered row
        /// and also bounds the denomination rows. mOtherRowStart to mOtherRowEnd (end exclusive)
        /// spans the three rows that later show Turnover, Amount Declared and Difference, plus any
        /// extra payment rows.
        /// </summary>
        int mFloatRow = 0;
        int mTurnoverRow = 0;
        int mAmountDeclaredRow = 0;
        int mDifferenceRow = 0;
        int mCashOnHandRow = 0;
        int mCashRow = 0;
        int mCreditRow = 0;
        int mOtherRowStart = 0;
        int mOtherRowEnd = 0;

        /// <summary>
        /// Values parsed from the grid by refreshDataGrid; each is rewritten by decimal.TryParse on
        /// every refresh, which stores 0 when a cell doesn't parse. CellValueChanged declares a
        /// local cash that hides the field of that name.
        /// </summary>
        decimal totalCashOnHand = 0;
        decimal floatAmount = 0;
        decimal cash = 0;
        decimal creditCard = 0;
        decimal otherPayment = 0;
        decimal payOut = 0;
        decimal closeToRes = 0;
        decimal closeToAcc = 0;

        SuhCashUp.DisplayFinalTotal mCashupTotals;

        /// <summary>
        /// Last supervisor prompt shown by getSupervisor; mSuperVisorUserID is the user it reported
        /// and appears in activity log text.
        /// </summary>
        public SuhSuperVisorForm mSuperVisorPass = null;
        int mSuperVisorUserID = -1;
        /// <summary>
        /// Counted total copied from totalCashOnHand when refreshDataGrid fills the summary; shown
        /// in the confirmation message and published on finalise.
        /// </summary>
        decimal mCashupTotal = 0;

        /// <summary>
        /// Set only when the confirmation is accepted; FennolioCashOnHand_FormClosing uses it to
        /// let the form close without a supervisor.
        /// </summary>
        bool mFinal = false;

        /// <summary>
        /// True in adjust mode; CellValueChanged then logs changes, using the field name and old
        /// value captured in CellBeginEdit.
        /// </summary>
        bool mAdjust = false;
        string mOldValue;
        string mNewValue;
        string mCellValue;
        string mFieldName;

        /// <summary>
        /// Seeded by populateDataGrid with the other payment types at amount 0, then replaced by
        /// refreshDataGrid with the full list. refreshDataGrid matches other-payment rows against
        /// it by name, so it must be filled before any refresh.
        /// </summary>
        List<UserCashupPayments> mCashOnHand = null;
        int mUserID;

        /// <summary>
        /// Turnover totals queried once in the constructor; they are not re-read if transactions
        /// change while the form is open.
        /// </summary>
        decimal mCashTurnover = 0;
        decimal mCreditCardTurnover = 0;
        decimal mPayoutTurnover = 0;
        decimal mOtherPaymentsTunover = 0;
        decimal mClosedToResTurnover = 0;
        decimal mClosedToAccTurnover = 0;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.DataGridView dataGridViewCashOnHand;
        private System.Windows.Forms.DataGridViewTextBoxColumn Notes;
        private System.Windows.Forms.DataGridViewTextBoxColumn NoteValues;
        private System.Windows.Forms.DataGridViewTextBoxColumn Coins;
        private System.Windows.Forms.DataGridViewTextBoxColumn CoinValues;
        private System.Windows.Forms.Button OKButton;
        private System.Windows.Forms.Button CancelButton;
        private System.Windows.Forms.Button AdjustButton;
        /// <summary>
        /// Numeric keypad control; its key presses reach this form through the static
        /// FennolioKeyboard.callerButtonClicked event rather than through this field.
        /// </summary>
        private FennolioKeyboard fennolioKeyboardNumpad;

        /// <summary>
        /// Runs six database queries before any control exists, so a query failure throws out of
        /// the constructor and no form is shown.
        /// </summary>
        public FennolioCashOnHand(string pUserName, SuhCashUp.DisplayFinalTotal mReportTotals, int userID)
        {
            mCashTurnover = getPaymentDataForCashUpView(userID, SuhCashUp.PaymentTranType.Cash);
            mCreditCardTurnover = getPaymentDataForCashUpView(userID, SuhCashUp.PaymentTranType.CreditCard);
            mPayoutTurnover = getPaymentDataForCashUpView(userID, SuhCashUp.PaymentTranType.PayoutPayments);
            mOtherPaymentsTunover = getPaymentDataForCashUpView(userID, SuhCashUp.PaymentTranType.OtherTotalPayments);
            // The closed-to amounts come from their own queries, which filter on reservation,
            // account and tab columns instead of payment type.
            mClosedToAccTurnover = getClosedToAmount(userID, true);
            mClosedToResTurnover = getClosedToAmount(userID, false);

            // Must be set before initialize, because populateDataGrid calls getFloatAmount, which
            // looks the user up by mUserID.
            mUserID = userID;

            InitializeComponent();

            initialize(pUserName);
        }

        /// <summary>
        /// Sets the title and column widths, wires the keypad, builds the grid, then locks the
        /// label columns and any count cell whose label beside it is blank.
        /// </summary>
        private void initialize(string pUserName)
        {
            // Sizes the form to the designer's fixed minimum of 730×400.
            this.Size = this.MinimumSize;
            this.Text = "Cash on hand - " + pUserName;

            this.dataGridViewCashOnHand.ColumnHeadersDefaultCellStyle.Font = new System.Drawing.Font(this.dataGridViewCashOnHand.ColumnHeadersDefaultCellStyle.Font, System.Drawing.FontStyle.Bold);

            DataGridViewColumn col = this.dataGridViewCashOnHand.Columns[0];
            DataGridViewColumn col1 = this.dataGridViewCashOnHand.Columns[1];
            DataGridViewColumn col2 = this.dataGridViewCashOnHand.Columns[2];
            DataGridViewColumn col3 = this.dataGridViewCashOnHand.Columns[3];

            col.Width = 140;
            col1.Width = 65;
            col2.Width = 140;
            col3.Width = 65;

            // The keypad event is static, so each open form adds its own handler. It is removed on
            // FormClosed and again in Dispose, and removing a handler that is no longer attached
            // does nothing.
            FennolioKeyboard.callerButtonClicked += FennolioKeyboard_callerButtonClicked;
            this.FormClosed += (s, e) => FennolioKeyboard.callerButtonClicked -= FennolioKeyboard_callerButtonClicked;
            // Must run before the locking loop below, which inspects the cells it creates.
            populateDataGrid();

            this.dataGridViewCashOnHand.Columns[0].ReadOnly = true;
            this.dataGridViewCashOnHand.Columns[2].ReadOnly = true;
            // populateDataGrid filled every cell with a string, possibly empty, so
            // Value.ToString() works here. Example: with six coins and four notes, rows 4 and 5
            // have no note, so their note count cells are locked and they accept coin counts only.
            // The left half of Total Entered and unlabelled payment rows are locked the same way.
            for (int i = 0; i < this.dataGridViewCashOnHand.Rows.Count; i++)
            {
                if (string.IsNullOrEmpty(this.dataGridViewCashOnHand.Rows[i].Cells[0].Value.ToString()))
                {
                    this.dataGridViewCashOnHand.Rows[i].Cells[0].ReadOnly = this.dataGridViewCashOnHand.Rows[i].Cells[1].ReadOnly = true;
                }
                if (string.IsNullOrEmpty(this.dataGridViewCashOnHand.Rows[i].Cells[2].Value.ToString()))
                {
                    this.dataGridViewCashOnHand.Rows[i].Cells[2].ReadOnly = this.dataGridViewCashOnHand.Rows[i].Cells[3].ReadOnly = true;
                }
            }
        }


        #region Turnover

        /// <summary>
        /// Sums Amount over the user's transactions that have no cash-up number and no cancellation
        /// and were closed either to an account (isClosedToAcc true) or to a reservation. A row
        /// qualifies through its own account or reservation columns together with a POS receipt or
        /// tab, or through a POS tab whose external account or reservation is set.
        /// </summary>
        private decimal getClosedToAmount(int userID, bool isClosedToAcc)
        {
            decimal totalForPaymentType = 0.00m;
            string pSelectStr = "";
            if (isClosedToAcc)
            {
                // To account: the transaction has an account and no reservation, or its tab has an
                // external account and no external reservation.
                pSelectStr = "SELECT SUM(Amount) " +
                      "FROM SdTransactions T WITH (NOLOCK) " +
                      " WHERE UserID=" + userID.ToString() + " AND Cancel_TransactionID IS NULL " +
                        " AND CashUpNumber IS NULL " +
                        " AND ((T.AccountID IS NOT NULL AND T.ReservationID IS NULL AND (T.POSReceipt IS NOT NULL OR T.POSTabID IS NOT NULL))" +
                        "OR (T.POSTabID IS NOT NULL AND T.POSTabID IN (SELECT P.POSTabID FROM SdPosTabs P WITH (NOLOCK) WHERE P.POSTabID=T.POSTabID AND P.ExternalAccountID IS NOT NULL AND P.ExternalReservationID IS NULL)))";
            }
            else
            {
                // To reservation: the transaction has a reservation, or its tab has an external
                // reservation; an account being set does not exclude a row here.
                pSelectStr = "SELECT SUM(Amount) " +
                      "FROM SdTransactions T WITH (NOLOCK) " +
                      " WHERE UserID=" + userID.ToString() +
                        " AND CashUpNumber IS NULL " +
                        " AND Cancel_TransactionID IS NULL " +
                        " AND ((T.ReservationID IS NOT NULL AND (T.POSReceipt IS NOT NULL OR T.POSTabID IS NOT NULL))" +
                        "OR (T.POSTabID IS NOT NULL AND T.POSTabID IN (SELECT P.POSTabID FROM SdPosTabs P WITH (NOLOCK) WHERE P.POSTabID=T.POSTabID AND P.ExternalReservationID IS NOT NULL)))";
            }

            if (string.IsNullOrEmpty(pSelectStr) == false)
            {
                // An ungrouped SUM returns one row, so the loop keeps that single value; the
                // result for a NULL sum, when no row matches, is whatever SdlDB.SQLGetDecimal
                // returns.
                DataSet ds = SdlDB.DBServer.GetDataSet1(pSelectStr);
                DataTable dt = SdlDB.GetDataSetTable(ds);

                foreach (DataRow dr in dt.Rows)
                {
                    totalForPaymentType = SdlDB.SQLGetDecimal(dr[0]);
                }
            }
            return totalForPaymentType;
        }

        /// <summary>
        /// Builds the filter for the user's active transactions (no cash-up number, not cancelled)
        /// and sums them for one payment category through cashupPayments.
        /// </summary>
        private decimal getPaymentDataForCashUpView(int pUserID, SuhCashUp.PaymentTranType pPaymentType)
        {
            decimal lTotalForPaymentType = 0.00m;
            try
            {
                string lCashUpWhereStr = "";
                lCashUpWhereStr += getNewCashupString("AND", "SdTransactions", pUserID, SuhCashUp.TranType.Active);
                lTotalForPaymentType = cashupPayments(lCashUpWhereStr, pPaymentType);
            }
            catch (Exception x)
            { throw x; }
            return lTotalForPaymentType;
        }

        /// <summary>
        /// Returns a parenthesised filter fragment led by pWhere. Example: pUserID 7, table
        /// SdTransactions and Active give " AND ((SdTransactions.UserID = 7 AND
        /// SdTransactions.CashUpNumber IS NULL AND SdTransactions.Reversed_CashUpNumber IS NULL AND
        /// SdTransactions.Cancel_TransactionID IS NULL))".
        /// </summary>
        private static string getNewCashupString(string pWhere, string pTableName, int pUserID, SuhCashUp.TranType pTranType = SuhCashUp.TranType.Active)
        {
            string returnStr = " " + pWhere + " (";
            // A positive ID filters to that user; zero or a negative ID matches any user listed in
            // SdUsers.
            if (pUserID > 0)
            {
                if (pTranType == SuhCashUp.TranType.All || pTranType == SuhCashUp.TranType.Active)
                {
                    // Reversed_CashUpNumber is always qualified with SdTransactions, whatever
                    // pTableName is.
                    returnStr += "(" + (string.IsNullOrEmpty(pTableName) ? "" : pTableName + ".") + "UserID = " + pUserID.ToString() + " AND " + (string.IsNullOrEmpty(pTableName) ? "" : pTableName + ".") + "CashUpNumber IS NULL AND SdTransactions.Reversed_CashUpNumber IS NULL " +
                                       "AND " + (string.IsNullOrEmpty(pTableName) ? "" : pTableName + ".") + "Cancel_TransactionID IS NULL)";
                }
                // All joins the Active and Reversals clauses with OR. Active or Reversals alone
                // give one clause, and any other TranType leaves empty parentheses.
                if (pTranType == SuhCashUp.TranType.All)
                {
                    returnStr += " OR ";
                }
                if (pTranType == SuhCashUp.TranType.All || pTranType == SuhCashUp.TranType.Reversals)
                {
                    // Reversals: transactions whose change user is this user, already in a cash-up
                    // and carrying a cancellation ID.
                    returnStr += "(" + (string.IsNullOrEmpty(pTableName) ? "" : pTableName + ".") + "Change_UserID = " + pUserID.ToString() + " AND " + (string.IsNullOrEmpty(pTableName) ? "" : pTableName + ".") + "CashUpNumber IS NOT NULL AND SdTransactions.Reversed_CashUpNumber IS NULL" +
                               " AND " + (string.IsNullOrEmpty(pTableName) ? "" : pTableName + ".") + "Cancel_TransactionID IS NOT NULL)";
                }
            }
            else
            {
                if (pTranType == SuhCashUp.TranType.All || pTranType == SuhCashUp.TranType.Active)
                {
                    returnStr += "(" + (string.IsNullOrEmpty(pTableName) ? "" : pTableName + ".") + "UserID IN (SELECT U2.UserID FROM SdUsers U2 WITH (NOLOCK)) AND " + (string.IsNullOrEmpty(pTableName) ? "" : pTableName + ".") + "CashUpNumber IS NULL AND SdTransactions.Reversed_CashUpNumber IS NULL " +
                                       "AND " + (string.IsNullOrEmpty(pTableName) ? "" : pTableName + ".") + "Cancel_TransactionID IS NULL)";
                }
                if (pTranType == SuhCashUp.TranType.All)
                {
                    returnStr += " OR ";
                }
                if (pTranType == SuhCashUp.TranType.All || pTranType == SuhCashUp.TranType.Reversals)
                {
                    returnStr += "(" + (string.IsNullOrEmpty(pTableName) ? "" : pTableName + ".") + "Change_UserID IN (SELECT U2.UserID FROM SdUsers U2 WITH (NOLOCK)) AND " + (string.IsNullOrEmpty(pTableName) ? "" : pTableName + ".") + "CashUpNumber IS NOT NULL AND SdTransactions.Reversed_CashUpNumber IS NULL" +
                               " AND " + (string.IsNullOrEmpty(pTableName) ? "" : pTableName + ".") + "Cancel_TransactionID IS NOT NULL)";
                }
            }
            returnStr += ")";
            return returnStr;
        }

        /// <summary>
        /// Combines a base filter (any row with a payment type, or an expense row whose type is in
        /// the cached expense-payment list), the cash-up fragment and one category clause, then
        /// sums through cashupDetails.
        /// </summary>
        private decimal cashupPayments(string pCashupWhereStr, SuhCashUp.PaymentTranType pPaymentType)
        {
            string pWhereStr = "";

            // The base condition has its own outer parentheses, so the AND clauses appended later
            // bind to all of it.
            pWhereStr = " (SdTransactions.PaymentTypeID IS NOT NULL " +
                        "OR (SdTransactions.ExpenseTypeID IS NOT NULL " +
                        "AND SdTransactions.ExpenseTypeID IN " + SdlCache.GetExpensePayments() + "))" + pCashupWhereStr;

            // Each category clause is appended straight after the fragment's closing parenthesis;
            // SQL accepts ")AND" without a space.
            if (pPaymentType == SuhCashUp.PaymentTranType.Cash)
            {
                pWhereStr = pWhereStr + "AND ((SdTransactions.PaymentTypeID=" + ((int)CommonConstants.PaymentType.Cash).ToString() + "))";
            }
            else if (pPaymentType == SuhCashUp.PaymentTranType.PayoutPayments)
            {
                pWhereStr = pWhereStr + "AND ((SdTransactions.PaymentTypeID IN (" + ((int)CommonConstants.PaymentType.PayoutPayments).ToString() + ")))";
            }
            else if (pPaymentType == SuhCashUp.PaymentTranType.CreditCard)
            {
                // Credit card counts both the Card and CreditCard payment types.
                pWhereStr = pWhereStr + "AND ((SdTransactions.PaymentTypeID IN (" +
                                            ((int)CommonConstants.PaymentType.Card).ToString() + "," +
                                            ((int)CommonConstants.PaymentType.CreditCard).ToString() + ")))";
            }
            else if (pPaymentType == SuhCashUp.PaymentTranType.Transfer)
            {
                // Transfer also counts expense rows of type TransferIntoTill, not only the account
                // payment types.
                pWhereStr = pWhereStr + "AND ((SdTransactions.PaymentTypeID IN (" +
                                            ((int)CommonConstants.PaymentType.GSAccounts).ToString() + "," +
                                            ((int)CommonConstants.PaymentType.HSAccounts).ToString() + "," +
                                            ((int)CommonConstants.PaymentType.GSHSAccounts).ToString() + ")) " +
                                                "OR (SdTransactions.ExpenseTypeID IN (" + ((int)CommonConstants.ExpenseTypes.TransferIntoTill).ToString() + ")))";
            }
            else if (pPaymentType == SuhCashUp.PaymentTranType.OtherTotalPayments)
            {
                // Rows with a NULL PaymentTypeID, such as expense-only rows, fail NOT IN under SQL
                // null rules. This category therefore covers only rows whose payment type is
                // outside the listed IDs.
                pWhereStr = pWhereStr + "AND (SdTransactions.PaymentTypeID NOT IN (" +
                                            "1," + //Cash
                                            "2," + //Card
                                            "17," + //CreditCard
                                            "16," + //Debit Card 
                                            "20)" + //Payout
                                             ")";
            }
            // A PaymentTranType not handled above adds no category clause, so the sum covers every
            // row that passes the base filter.
            return cashupDetails(pWhereStr);
        }

        /// <summary>
        /// Runs SELECT SUM over SdTransactions with the given filter and adds up the returned rows,
        /// which is one row for an ungrouped SUM. Any failure is rethrown with the message below,
        /// keeping the original as InnerException.
        /// </summary>
        private decimal cashupDetails(string pWhereStr)
        {
            decimal lCurrentPColl = 0.00M;
            string selectStr = "";
            try
            {
                selectStr = "SELECT SUM(SdTransactions.Amount) " +
                                    "FROM SdTransactions " +
                                        "WHERE " +
                                        (String.IsNullOrEmpty(pWhereStr) ? "" : pWhereStr);

                DataSet ds = SdlDB.DBServer.GetDataSet1(selectStr);
                DataTable dt = SdlDB.GetDataSetTable(ds);
 
                foreach (DataRow row in dt.Rows)
                {
                    lCurrentPColl += SdlDB.SQLGetDecimal(row[0]);
                }
            }
            catch (Exception c0x)
            {
                throw new Exception("Could not load cashup transactions", c0x);
            }
            return lCurrentPColl;
        }


        #endregion


        /// <summary>
        /// Lays out the grid top to bottom. First come the denomination rows, with notes in columns
        /// 0–1 and coins in 2–3, each ascending by value. Then a blank row, Total Entered,
        /// Float/Pay-Out, Cash/Closed to Reservation and Credit Card/Closed to Account follow.
        /// Three rows take the first three other payment types on their left side, and each further
        /// payment type adds one more row.
        /// </summary>
        private void populateDataGrid()
        {

            List<UserCashupPayments> lCashOnHand = new List<UserCashupPayments>();
            UserCashupPayments lCashOnPayment = new UserCashupPayments();

            dataGridViewCashOnHand.Rows.Clear();

            // If the denomination list is null, both lists stay empty and only the summary rows
            // are added.
            List<SdlCashDenominations> venueDenominations = SdlDB.DBServer.LoadAllCashDemoninations(false);

            List<SdlCashDenominations> coins = new List<SdlCashDenominations>();
            List<SdlCashDenominations> notes = new List<SdlCashDenominations>();
            if (venueDenominations != null)
            {
                coins = venueDenominations.Where(D => D.CashDenominationType == ((int)CommonConstants.CashDenominations.Coin)).OrderBy(D => D.Value).ToList();
                notes = venueDenominations.Where(D => D.CashDenominationType == ((int)CommonConstants.CashDenominations.Note)).OrderBy(D => D.Value).ToList();
            }
            // Example: four notes and six coins give six rows, the last two with empty note cells.
            int rowCount = notes != null ? notes.Count : 0;
            if (coins != null && coins.Count > rowCount)
                rowCount = coins.Count;

            for (int i = 0; i < rowCount; i++)            //populate rows with values for note and coins
            {
                dataGridViewCashOnHand.Rows.Add(
                    notes.Count > i ? notes[i].Value.ToString() : string.Empty,
                    string.Empty,
                    coins.Count > i ? coins[i].Value.ToString() : string.Empty,
                    string.Empty);
            }

            // Blank separator between the counts and the summary.
            dataGridViewCashOnHand.Rows.Add(new string[] { string.Empty, string.Empty, string.Empty, string.Empty });

            // Rows.Count before the add is the index of the row about to be added, so mRow points
            // at Total Entered.
            mRow = dataGridViewCashOnHand.Rows.Count;
            dataGridViewCashOnHand.Rows.Add(new string[] { string.Empty, string.Empty, "Total Entered", string.Empty });
            dataGridViewCashOnHand.Rows.Add(new string[] { "Float Amount", string.Empty, "Pay-Out", string.Empty });
            dataGridViewCashOnHand.Rows.Add(new string[] { "Cash", string.Empty, "Closed to Reservation", string.Empty });
            dataGridViewCashOnHand.Rows.Add(new string[] { "Credit Card", string.Empty, "Closed to Account", string.Empty });

            dataGridViewCashOnHand.Rows.Add(new string[] { string.Empty, string.Empty, string.Empty, string.Empty });
            dataGridViewCashOnHand.Rows.Add(new string[] { string.Empty, string.Empty, string.Empty, string.Empty });
            dataGridViewCashOnHand.Rows.Add(new string[] { string.Empty, string.Empty, string.Empty, string.Empty });

            // mCashOnHandRow also bounds the loops over the counts: indexes 0 to mCashOnHandRow-1
            // cover the denomination rows and the blank separator.
            mCashOnHandRow = mRow;

            dataGridViewCashOnHand.Rows[mRow].DefaultCellStyle.Font = new System.Drawing.Font(this.dataGridViewCashOnHand.ColumnHeadersDefaultCellStyle.Font, System.Drawing.FontStyle.Bold);
            // Each mRow++ records one summary row index and moves to the next, so this order must
            // match the Rows.Add order above.
            dataGridViewCashOnHand.Rows[mRow++].Cells[2].Style.ForeColor = System.Drawing.Color.Red;

            mFloatRow = mRow;
            dataGridViewCashOnHand.Rows[mRow++].DefaultCellStyle.Font = new System.Drawing.Font(this.dataGridViewCashOnHand.ColumnHeadersDefaultCellStyle.Font, System.Drawing.FontStyle.Bold);
            mCashRow = mRow;
            dataGridViewCashOnHand.Rows[mRow++].DefaultCellStyle.Font = new System.Drawing.Font(this.dataGridViewCashOnHand.ColumnHeadersDefaultCellStyle.Font, System.Drawing.FontStyle.Bold);
            mCreditRow = mRow;
            dataGridViewCashOnHand.Rows[mRow++].DefaultCellStyle.Font = new System.Drawing.Font(this.dataGridViewCashOnHand.ColumnHeadersDefaultCellStyle.Font, System.Drawing.FontStyle.Bold);
            // The three blank rows get Turnover, Amount Declared and Difference on their right
            // side once refreshDataGrid runs.
            mTurnoverRow = mRow;
            dataGridViewCashOnHand.Rows[mRow++].DefaultCellStyle.Font = new System.Drawing.Font(this.dataGridViewCashOnHand.ColumnHeadersDefaultCellStyle.Font, System.Drawing.FontStyle.Bold);
            mAmountDeclaredRow = mRow;
            dataGridViewCashOnHand.Rows[mRow++].DefaultCellStyle.Font = new System.Drawing.Font(this.dataGridViewCashOnHand.ColumnHeadersDefaultCellStyle.Font, System.Drawing.FontStyle.Bold);
            mDifferenceRow = mRow;
            dataGridViewCashOnHand.Rows[mRow++].DefaultCellStyle.Font = new System.Drawing.Font(this.dataGridViewCashOnHand.ColumnHeadersDefaultCellStyle.Font, System.Drawing.FontStyle.Bold);

            // Replaces the shared cache's payment list with a fresh load from the database.
            SdlCache.Payments = SdlDB.DBServer.LoadAllPaymentTypes();

            // The other-payment range starts at the first blank row and ends just past the third;
            // each extra payment row added below moves the end out by one.
            mOtherRowEnd = mRow;
            mOtherRowStart = mTurnoverRow;
            int paymentCnt = 0;
            foreach (SdlPaymentType payment in SdlCache.Payments)
            {
                if (payment.IsActive)
                {
                    if (payment.DispSelection || payment.PosSelectable)
                    {
                        // IDs of 2 and below fail the > 2 test, and 16, 17 and 20 are excluded
                        // explicitly, the same IDs the OtherTotalPayments query leaves out.
                        if (payment.PaymentTypeID > 2 && payment.PaymentTypeID != 20 && payment.PaymentTypeID != 16 && payment.PaymentTypeID != 17) //Not cash,card,debit card,credit card or pay out
                        {
                            // The first three qualifying types label the existing blank rows; from
                            // the fourth on, a new row is appended at index mRow.
                            switch (paymentCnt)
                            {
                                case 0:
                                    dataGridViewCashOnHand.Rows[mTurnoverRow].Cells[0].Value = payment.Name;
                                    lCashOnPayment = new UserCashupPayments();
                                    lCashOnPayment.Name = payment.Name;
                                    lCashOnPayment.PaymentTypeID = payment.PaymentTypeID;
                                    lCashOnPayment.Amount = 0.00M;
                                    lCashOnHand.Add(lCashOnPayment);
                                    break;
                                case 1:
                                    dataGridViewCashOnHand.Rows[mAmountDeclaredRow].Cells[0].Value = payment.Name;
                                    lCashOnPayment = new UserCashupPayments();
                                    lCashOnPayment.Name = payment.Name;
                                    lCashOnPayment.PaymentTypeID = payment.PaymentTypeID;
                                    lCashOnPayment.Amount = 0.00M;
                                    lCashOnHand.Add(lCashOnPayment);
                                    break;
                                case 2:
                                    dataGridViewCashOnHand.Rows[mDifferenceRow].Cells[0].Value = payment.Name;
                                    lCashOnPayment = new UserCashupPayments();
                                    lCashOnPayment.Name = payment.Name;
                                    lCashOnPayment.PaymentTypeID = payment.PaymentTypeID;
                                    lCashOnPayment.Amount = 0.00M;
                                    lCashOnHand.Add(lCashOnPayment);
                                    break;
                            }
                            // Example: with five qualifying types, two rows are appended and
                            // mOtherRowEnd grows by two.
                            if (paymentCnt > 2)
                            {
                                dataGridViewCashOnHand.Rows.Add(new string[] { payment.Name, string.Empty, string.Empty, string.Empty });
                                dataGridViewCashOnHand.Rows[mRow++].DefaultCellStyle.Font = new System.Drawing.Font(this.dataGridViewCashOnHand.ColumnHeadersDefaultCellStyle.Font, System.Drawing.FontStyle.Bold);

                                lCashOnPayment = new UserCashupPayments();
                                lCashOnPayment.Name = payment.Name;
                                lCashOnPayment.PaymentTypeID = payment.PaymentTypeID;
                                lCashOnPayment.Amount = 0.00M;
                                lCashOnHand.Add(lCashOnPayment);

                                mOtherRowEnd++;
                            }
                            paymentCnt++;
                        }
                    }
                }
            }



            // Seeds the name-to-type list used by refreshDataGrid. The float cell is filled next
            // with getFloatAmount's result, which is zero or negative.
            mCashOnHand = lCashOnHand;

            //Float
            dataGridViewCashOnHand.Rows[mFloatRow].Cells[1].Value = getFloatAmount().ToString();

            // Places keyboard and keypad input on the note count cell of the first row.
            if (dataGridViewCashOnHand.Rows != null && dataGridViewCashOnHand.Rows.Count > 0
                                && dataGridViewCashOnHand.Rows[0].Cells != null && dataGridViewCashOnHand.Rows[0].Cells.Count > 0)
            {
                dataGridViewCashOnHand.CurrentCell = dataGridViewCashOnHand.Rows[0].Cells[1];
            }

            // Locks the derived cells. Float and cash are computed, the total is filled from the
            // counts, and refreshDataGrid writes the three summary values.
            this.dataGridViewCashOnHand.Rows[mCashRow].Cells[1].ReadOnly = true;
            this.dataGridViewCashOnHand.Rows[mFloatRow].Cells[1].ReadOnly = true;
            this.dataGridViewCashOnHand.Rows[mTurnoverRow].Cells[3].ReadOnly = true;
            this.dataGridViewCashOnHand.Rows[mAmountDeclaredRow].Cells[3].ReadOnly = true;
            this.dataGridViewCashOnHand.Rows[mDifferenceRow].Cells[3].ReadOnly = true;
            this.dataGridViewCashOnHand.Rows[mCashOnHandRow].Cells[3].ReadOnly = true;
        }

        /// <summary>
        /// Reads each declared amount from the grid into a new payment list. It computes Turnover
        /// from the constructor's totals and Amount Declared from the grid, then writes both and
        /// their difference into the three summary rows. The first OK click calls it after locking
        /// the grid.
        /// </summary>
        private void refreshDataGrid()
        {
            List<UserCashupPayments> lCashOnHand = new List<UserCashupPayments>();
            UserCashupPayments lCashOnPayment = new UserCashupPayments();

            floatAmount = 0;
            payOut = 0;
            closeToRes = 0;
            creditCard = 0;
            closeToAcc = 0;
            otherPayment = 0;
            totalCashOnHand = 0;

            int tillDifferenceRow = -1;

            //Cash on hand
            decimal.TryParse(dataGridViewCashOnHand.Rows[mCashOnHandRow].Cells[3].Value.ToString(), out totalCashOnHand);

            lCashOnPayment = new UserCashupPayments();
            lCashOnPayment.Name = "Total Cash on Hand";
            // -1 marks entries that have no payment type of their own.
            lCashOnPayment.PaymentTypeID = -1;
            lCashOnPayment.Amount = totalCashOnHand;
            lCashOnHand.Add(lCashOnPayment);

            //Float
            decimal.TryParse(dataGridViewCashOnHand.Rows[mFloatRow].Cells[1].Value.ToString(), out floatAmount);

            lCashOnPayment = new UserCashupPayments();
            lCashOnPayment.Name = dataGridViewCashOnHand.Rows[mFloatRow].Cells[0].Value.ToString();
            lCashOnPayment.PaymentTypeID = -1;
            lCashOnPayment.Amount = floatAmount;
            lCashOnHand.Add(lCashOnPayment);

            //PayOut
            decimal.TryParse(dataGridViewCashOnHand.Rows[mFloatRow].Cells[3].Value.ToString(), out payOut);

            lCashOnPayment = new UserCashupPayments();
            lCashOnPayment.Name = dataGridViewCashOnHand.Rows[mFloatRow].Cells[2].Value.ToString();
            lCashOnPayment.PaymentTypeID = ((int)CommonConstants.PaymentType.PayoutPayments);
            lCashOnPayment.Amount = payOut;
            lCashOnHand.Add(lCashOnPayment);

            //Cash Amount
            decimal.TryParse(dataGridViewCashOnHand.Rows[mCashRow].Cells[1].Value.ToString(), out cash);

            lCashOnPayment = new UserCashupPayments();
            lCashOnPayment.Name = dataGridViewCashOnHand.Rows[mCashRow].Cells[0].Value.ToString();
            lCashOnPayment.PaymentTypeID = ((int)CommonConstants.PaymentType.Cash);
            lCashOnPayment.Amount = cash;
            lCashOnHand.Add(lCashOnPayment);

            //Closed to res
            decimal.TryParse(dataGridViewCashOnHand.Rows[mCashRow].Cells[3].Value.ToString(), out closeToRes);

            lCashOnPayment = new UserCashupPayments();
            lCashOnPayment.Name = dataGridViewCashOnHand.Rows[mCashRow].Cells[2].Value.ToString();
            lCashOnPayment.PaymentTypeID = -1;
            lCashOnPayment.Amount = closeToRes;
            lCashOnHand.Add(lCashOnPayment);

            //creditCard
            decimal.TryParse(dataGridViewCashOnHand.Rows[mCreditRow].Cells[1].Value.ToString(), out creditCard);

            lCashOnPayment = new UserCashupPayments();
            lCashOnPayment.Name = dataGridViewCashOnHand.Rows[mCreditRow].Cells[0].Value.ToString();
            lCashOnPayment.PaymentTypeID = ((int)CommonConstants.PaymentType.Card);
            lCashOnPayment.Amount = creditCard;
            lCashOnHand.Add(lCashOnPayment);

            //Closed to acc
            decimal.TryParse(dataGridViewCashOnHand.Rows[mCreditRow].Cells[3].Value.ToString(), out closeToAcc);

            lCashOnPayment = new UserCashupPayments();
            lCashOnPayment.Name = dataGridViewCashOnHand.Rows[mCreditRow].Cells[2].Value.ToString();
            lCashOnPayment.PaymentTypeID = -1;
            lCashOnPayment.Amount = closeToAcc;
            lCashOnHand.Add(lCashOnPayment);

            // Covers the three labelled or blank rows and any extra payment rows; blank rows add 0
            // to otherPayment.
            for (int i = mOtherRowStart; i < mOtherRowEnd; i++)
            {
                decimal tempPayment = 0;
                decimal.TryParse(dataGridViewCashOnHand.Rows[i].Cells[1].Value.ToString(), out tempPayment);
                otherPayment += tempPayment;

                // Matching is by displayed name, so two payment types with the same name would
                // each add an entry for both rows. On a refresh after Adjust, mCashOnHand is the
                // list built last time, which still holds every other-payment entry.
                foreach (UserCashupPayments cashOnHand in mCashOnHand)
                {
                    if (cashOnHand.Name == dataGridViewCashOnHand.Rows[i].Cells[0].Value.ToString())
                    {
                        lCashOnPayment = new UserCashupPayments();
                        lCashOnPayment.Name = cashOnHand.Name;
                        lCashOnPayment.PaymentTypeID = cashOnHand.PaymentTypeID;
                        lCashOnPayment.Amount = tempPayment;

                        lCashOnHand.Add(lCashOnPayment);
                    }
                }
            }

            mCashOnHand = lCashOnHand;
            // The float is read from the user record again rather than from the grid, and it
            // appears in both totals, so it cancels out of the difference.
            decimal floatAmt = getFloatAmount();

            // Example: cash turnover 100, card 50, nothing else, and a float of 200 read as -200
            // give Turnover = 100 + 50 - 200 = -50.
            decimal spendOnItems = mCashTurnover + mCreditCardTurnover + floatAmt + mPayoutTurnover + mOtherPaymentsTunover + mClosedToAccTurnover + mClosedToResTurnover;
            // Uses the amounts as stored in the grid, where CellValueChanged has made column 1
            // entries below the total negative.
            decimal tillAmount = floatAmt + cash + payOut + closeToAcc + closeToRes
                                + creditCard + otherPayment;

            // Finds the Credit Card/Closed to Account row by its label and writes into the three
            // rows after it. These writes raise CellValueChanged, which reacts to the selected
            // cell rather than to these rows.
            for (int i = 0; i < dataGridViewCashOnHand.Rows.Count; i++)
            {
                if (dataGridViewCashOnHand.Rows[i].Cells[2].Value.ToString() == "Closed to Account")
                {
                    tillDifferenceRow = i + 1;
                }
                if (tillDifferenceRow == i)
                {
                    dataGridViewCashOnHand.Rows[i].Cells[2].Value = "Turnover";
                    dataGridViewCashOnHand.Rows[i].Cells[3].Value = spendOnItems.ToString("0.00");
                    dataGridViewCashOnHand.Rows[i + 1].Cells[2].Value = "Amount Declared";

                    dataGridViewCashOnHand.Rows[i + 1].Cells[3].Value = tillAmount.ToString();
                    dataGridViewCashOnHand.Rows[i + 2].Cells[2].Value = "Difference";

                    // Example: Amount Declared -60 and Turnover -50 give Difference -10.00, shown
                    // in green; a difference of zero or more is shown in red.
                    dataGridViewCashOnHand.Rows[i + 2].Cells[3].Value = (tillAmount - spendOnItems).ToString("0.00");
                    if ((tillAmount - spendOnItems) < 0)
                        dataGridViewCashOnHand.Rows[i + 2].Cells[3].Style.ForeColor = System.Drawing.Color.Green;
                    else
                        dataGridViewCashOnHand.Rows[i + 2].Cells[3].Style.ForeColor = System.Drawing.Color.Red;

                    // mCashupTotal is updated only here, so it stays 0 if the Closed to Account
                    // label is not found.
                    mCashupTotal = totalCashOnHand;
                }
            }
        }

        /// <summary>
        /// First click: locks all rows, computes the summary and relabels the button Finalise.
        /// Second click: asks for confirmation of the counted total, and only OK there publishes
        /// the results and closes.
        /// </summary>
        private void OKButton_Click(object sender, EventArgs e)
        {
            mAdjust = false;
            if (secondClick)
            {
                if (dataGridViewCashOnHand.Rows != null && dataGridViewCashOnHand.Rows.Count > 1)
                {
                    StringBuilder lMessage = new StringBuilder();
                    lMessage.Append("The total value of cash you entered is: ");
                    lMessage.Append(SdlCache.ActiveVenueCurrencySymbol);
                    lMessage.Append(mCashupTotal.ToString("0.00") + ".");
                    lMessage.AppendLine();
                    lMessage.Append("If this is correct, select Continue or Cancel.");

                    // Result keeps this answer. On Cancel the form stays open and locked, ready
                    // for Adjust or another Finalise.
                    Result = MessageBox.Show(lMessage.ToString(), "Lordalia", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);

                    if (Result == System.Windows.Forms.DialogResult.OK)
                    {
                        // mFinal must be set before Close so that FormClosing lets the form close
                        // without a supervisor.
                        mFinal = true;
                        TotalCashOnHand = mCashupTotal;
                        UserCashupPayments = mCashOnHand;
                        Close();
                    }
                }
            }
            else
            {
                // Locking rows stops editing in the grid, but the keypad handler writes cell
                // values directly without checking ReadOnly.
                for (int i = 0; i < dataGridViewCashOnHand.Rows.Count; i++)
                {
                    dataGridViewCashOnHand.Rows[i].ReadOnly = true;
                }

                refreshDataGrid();

                OKButton.Text = "Finalise";
                AdjustButton.Visible = true;
                secondClick = true;
            }
        }

        /// <summary>
        /// Closing here still goes through FennolioCashOnHand_FormClosing, which may demand a
        /// supervisor and cancel the close, leaving Result at Cancel.
        /// </summary>
        private void CancelButton_Click(object sender, EventArgs e)
        {
            Result = System.Windows.Forms.DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Recalculates after any cell change but chooses what to do from the selected cell. A
        /// total typed directly clears all counts, and editing a count recomputes the total and
        /// cash. A positive amount in a payment row is negated, and changing the pay-out recomputes
        /// cash. Conversion errors are logged, not shown.
        /// </summary>
        private void dataGridViewCashOnHand_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            decimal float_amount = 0, cash = 0;
            bool empty = false;

            // Scans the denomination rows; the flag becomes true when at least one count cell
            // holds text.
            for (int i = 0; i < mCashOnHandRow; i++)
            {
                if (dataGridViewCashOnHand.Rows[i].Cells[1].Value != null && !string.IsNullOrEmpty(dataGridViewCashOnHand.Rows[i].Cells[1].Value.ToString()))
                {
                    empty = true;
                }
                if (dataGridViewCashOnHand.Rows[i].Cells[3].Value != null && !string.IsNullOrEmpty(dataGridViewCashOnHand.Rows[i].Cells[3].Value.ToString()))
                {
                    empty = true;
                }
            }

            // The scan above runs even during suppressed events; the guard only skips the
            // recalculation.
            if (mIgnoreEvents) { return; }
            try
            {
                if (dataGridViewCashOnHand.Rows != null && dataGridViewCashOnHand.Rows.Count > 1)
                {
                    // A total typed straight into the total cell takes precedence over the counts,
                    // so every count is cleared before the typed value is read.
                    if (dataGridViewCashOnHand.SelectedCells[0] == dataGridViewCashOnHand.Rows[mCashOnHandRow].Cells[3])
                    {
                        for (int i = 0; i < mCashOnHandRow; i++)
                        {
                            dataGridViewCashOnHand.Rows[i].Cells[1].Value = "";
                            dataGridViewCashOnHand.Rows[i].Cells[3].Value = "";
                        }
                        totalCashOnHand = Convert.ToDecimal(dataGridViewCashOnHand.Rows[mCashOnHandRow].Cells[3].Value);
                    }
                    else if (empty && dataGridViewCashOnHand.SelectedCells[0].RowIndex < mCashOnHandRow)
                    {
                        // Example: three 50 notes and five 2 coins give 150 + 10 = 160.00 in the
                        // total cell.
                        decimal n_amount = 0, c_amount = 0;
                        for (int i = 0; i < mCashOnHandRow; i++)
                        {
                            decimal notes = 0;
                            if (dataGridViewCashOnHand.Rows[i].Cells[1].Value != null && !string.IsNullOrEmpty(dataGridViewCashOnHand.Rows[i].Cells[1].Value.ToString()))
                            {  //notes
                                notes = Convert.ToDecimal(dataGridViewCashOnHand.Rows[i].Cells[0].Value.ToString()) * Convert.ToDecimal(dataGridViewCashOnHand.Rows[i].Cells[1].Value.ToString());
                                n_amount += notes;
                            }

                            decimal coins = 0;
                            if (dataGridViewCashOnHand.Rows[i].Cells[3].Value != null && !string.IsNullOrEmpty(dataGridViewCashOnHand.Rows[i].Cells[3].Value.ToString()))
                            {   //coins
                                coins = Convert.ToDecimal(dataGridViewCashOnHand.Rows[i].Cells[2].Value.ToString()) * Convert.ToDecimal(dataGridViewCashOnHand.Rows[i].Cells[3].Value.ToString());
                                c_amount += coins;
                            }
                        }
                        // Suppresses the CellValueChanged calls raised by the two writes below.
                        mIgnoreEvents = true;
                        dataGridViewCashOnHand.Rows[mCashOnHandRow].Cells[3].Value = (c_amount + n_amount).ToString("0.00");
                        totalCashOnHand = Convert.ToDecimal(dataGridViewCashOnHand.Rows[mCashOnHandRow].Cells[3].Value);

                        if(!string.IsNullOrEmpty(dataGridViewCashOnHand.Rows[mFloatRow].Cells[3].Value.ToString()))
                            float_amount = Convert.ToDecimal(dataGridViewCashOnHand.Rows[mFloatRow].Cells[3].Value);

                        // cash = |float| - |counted total| - |pay-out|. Example: float -200,
                        // counted 290 and no pay-out give 200 - 290 - 0 = -90 in the Cash cell,
                        // stored as a decimal rather than a string.
                        cash = Math.Abs(Convert.ToDecimal(dataGridViewCashOnHand.Rows[mFloatRow].Cells[1].Value)) - Math.Abs(totalCashOnHand) - Math.Abs(float_amount);
                        dataGridViewCashOnHand.Rows[mCashRow].Cells[1].Value = cash;

                        mIgnoreEvents = false;
                    }
                    else if (dataGridViewCashOnHand.SelectedCells[0].ColumnIndex == 1 &&
                                dataGridViewCashOnHand.SelectedCells[0].RowIndex > mCashOnHandRow &&
                                !string.IsNullOrEmpty(dataGridViewCashOnHand.SelectedCells[0].Value.ToString()) &&
                                Convert.ToDecimal(dataGridViewCashOnHand.SelectedCells[0].Value) > 0)
                    {
                        // Column 1 entries below the total are kept negative, so typing 50 for
                        // Credit Card stores -50. This write raises the event again, and the
                        // nested call leaves the now-negative value alone.
                        dataGridViewCashOnHand.SelectedCells[0].Value = (Convert.ToDecimal(dataGridViewCashOnHand.SelectedCells[0].Value) * -1);
                    }

                    // Pay-out change: the same cash formula, but the pay-out keeps its sign.
                    // Example: float -200, counted 290 and pay-out 10 give 200 - 290 - 10 = -100.
                    if (dataGridViewCashOnHand.SelectedCells[0].ColumnIndex == 3 && dataGridViewCashOnHand.SelectedCells[0].RowIndex == mFloatRow && !string.IsNullOrEmpty(dataGridViewCashOnHand.Rows[mFloatRow].Cells[3].Value.ToString()))
                    {
                        float_amount = Convert.ToDecimal(dataGridViewCashOnHand.Rows[mFloatRow].Cells[3].Value);
                        cash = Math.Abs(Convert.ToDecimal(dataGridViewCashOnHand.Rows[mFloatRow].Cells[1].Value)) - Math.Abs(totalCashOnHand) - float_amount;
                        dataGridViewCashOnHand.Rows[mCashRow].Cells[1].Value = cash;
                    }

                    // Only changes where both the old and new values are non-empty are logged.
                    if (mAdjust)
                    {
                        mNewValue = dataGridViewCashOnHand.SelectedCells[0].Value.ToString();
                        if (!string.IsNullOrEmpty(mOldValue) && !string.IsNullOrEmpty(mNewValue))
                        {
                            SdlActivityLog.AddActivity("User adjusted cash denomination amounts: " + mFieldName + " from " + mOldValue + " to " + mNewValue, ActivityCategory.Login, -1, SdlCache.ActiveUser.UserID);
                        }
                    }

                }
            }
            catch (Exception ec)
            {
                // Any failure, such as Convert.ToDecimal on an empty or non-numeric cell, is
                // written to the log and ends the handler.
                SdlDB.WriteLog(ec, SdlDB.LogType.DB);
            }
        }

        /// <summary>
        /// Applies keypad presses to the single selected count cell in column 1 or 3. "Reset" or an
        /// empty key clears it, and any other key is appended, so "12" then "5" gives "125". The
        /// value is assigned directly, so it raises CellValueChanged.
        /// </summary>
        void FennolioKeyboard_callerButtonClicked(string pNumber)
        {
            // A cell whose Value is null is skipped, so only cells that hold a value accept keypad
            // input.
            if ((this.dataGridViewCashOnHand.SelectedCells != null && this.dataGridViewCashOnHand.SelectedCells.Count == 1 && this.dataGridViewCashOnHand.SelectedCells[0].Value != null && (this.dataGridViewCashOnHand.SelectedCells[0].ColumnIndex == 1 || this.dataGridViewCashOnHand.SelectedCells[0].ColumnIndex == 3)))
            {
                try
                {
                    string lCurrentlyEntered = string.Empty;
                    if (string.IsNullOrEmpty(pNumber) == false && pNumber != "Reset")
                    {
                        lCurrentlyEntered = this.dataGridViewCashOnHand.SelectedCells[0].Value.ToString();
                        if (string.IsNullOrEmpty(lCurrentlyEntered))
                            lCurrentlyEntered = pNumber;
                        else
                            lCurrentlyEntered += pNumber;
                    }
                    this.dataGridViewCashOnHand.SelectedCells[0].Value = lCurrentlyEntered;
                }
                catch (Exception e)
                {
                    SdlDB.WriteLog(e, SdlDB.LogType.DB);
                }
            }
        }

        /// <summary>
        /// Returns the user's float as zero or a negative number. -1 means the user has no float
        /// and gives 0, a positive float is negated (200 gives -200), and any other negative value
        /// is returned unchanged.
        /// </summary>
        private decimal getFloatAmount()
        {
            decimal floatAmt = 0.00M;
            SdlUser lUser = SdlCache.GetUserFromUserID(mUserID);
            if (lUser.FloatAmount != 0)
            {
                floatAmt = lUser.FloatAmount;
            }

            if(lUser.FloatAmount == -1)  //Cannot have float
            {
                return 0;
            }

            if (floatAmt > 0)
            {
                floatAmt *= -1;
            }
            return floatAmt;
        }

        /// <summary>
        /// Reopens the grid for editing and returns OK to its first stage. Users without the adjust
        /// permission need a supervisor, whose approval is logged; if the prompt is not approved,
        /// the grid stays locked.
        /// </summary>
        private void AdjustButton_Click(object sender, EventArgs e)
        {
            if (!SdlCache.ActiveUserMayExecute((int)CommonConstants.PermissionId.SalesCashDenominationAdjust, this))
            {
                if (!getSupervisor())
                {
                    return;
                }
                else
                {
                    SdlActivityLog.AddActivity("Super user " + SdlCache.GetUserDisplayName(mSuperVisorUserID) + " authorised cash denominations adjustment.", ActivityCategory.Login, -1, SdlCache.ActiveUser.UserID);
                    OKButton.Text = "OK";
                    mAdjust = true;
                    AdjustButton.Visible = false;
                    secondClick = false;

                    for (int i = 0; i < dataGridViewCashOnHand.Rows.Count; i++)
                    {
                        // Unlocks every row, then relocks the six derived cells, as
                        // populateDataGrid did.
                        dataGridViewCashOnHand.Rows[i].ReadOnly = false;
                    }
                    this.dataGridViewCashOnHand.Rows[mCashRow].Cells[1].ReadOnly = true;
                    this.dataGridViewCashOnHand.Rows[mFloatRow].Cells[1].ReadOnly = true;
                    this.dataGridViewCashOnHand.Rows[mTurnoverRow].Cells[3].ReadOnly = true;
                    this.dataGridViewCashOnHand.Rows[mAmountDeclaredRow].Cells[3].ReadOnly = true;
                    this.dataGridViewCashOnHand.Rows[mDifferenceRow].Cells[3].ReadOnly = true;
                    this.dataGridViewCashOnHand.Rows[mCashOnHandRow].Cells[3].ReadOnly = true;

                }
            }
            else
            {
                mAdjust = true;
                OKButton.Text = "OK";
                AdjustButton.Visible = false;
                secondClick = false;

                for (int i = 0; i < dataGridViewCashOnHand.Rows.Count; i++)
                {
                    dataGridViewCashOnHand.Rows[i].ReadOnly = false;
                }
                this.dataGridViewCashOnHand.Rows[mCashRow].Cells[1].ReadOnly = true;
                this.dataGridViewCashOnHand.Rows[mFloatRow].Cells[1].ReadOnly = true;
                this.dataGridViewCashOnHand.Rows[mTurnoverRow].Cells[3].ReadOnly = true;
                this.dataGridViewCashOnHand.Rows[mAmountDeclaredRow].Cells[3].ReadOnly = true;
                this.dataGridViewCashOnHand.Rows[mDifferenceRow].Cells[3].ReadOnly = true;
                this.dataGridViewCashOnHand.Rows[mCashOnHandRow].Cells[3].ReadOnly = true;
            }
        }

        /// <summary>
        /// An unfinalised close by a non-super user needs supervisor approval or is cancelled; a
        /// super user's close is only logged. This runs for the Cancel button as well as the
        /// window's close box.
        /// </summary>
        private void FennolioCashOnHand_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (mFinal == false)
            {
                if(!SdlCache.ActiveUser.IsSuperUser)
                {
                    if (getSupervisor())
                    {
                        SdlActivityLog.AddActivity("User did not complete cash-up. Closed cash denomination screen. Supervisor override - " + SdlCache.GetUserDisplayName(mSuperVisorUserID), ActivityCategory.Login, -1, SdlCache.ActiveUser.UserID);
                    }
                    else
                    {
                        e.Cancel = true;
                    }
                }
                else
                {
                    SdlActivityLog.AddActivity("User did not complete cash-up. Closed cash denomination screen.", ActivityCategory.Login, -1, SdlCache.ActiveUser.UserID);
                }
            }
        }

        /// <summary>
        /// Shows the supervisor prompt modally and returns its Allow flag; the reported AllowUserID
        /// is kept for the log messages.
        /// </summary>
        private bool getSupervisor()
        {
            mSuperVisorPass = new SuhSuperVisorForm();
            mSuperVisorPass.ShowDialog(this);
            mSuperVisorUserID = mSuperVisorPass.AllowUserID;
            return mSuperVisorPass.Allow;
        }

        /// <summary>
        /// Captures, for the adjust log, the label to the left of the edited cell and the selected
        /// cell's value before the edit. For an edit in column 1 or 3, that left neighbour is the
        /// denomination or payment label.
        /// </summary>
        private void dataGridViewCashOnHand_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            this.mFieldName = (string)this.dataGridViewCashOnHand[e.ColumnIndex - 1, e.RowIndex].Value;
            this.mOldValue = this.dataGridViewCashOnHand.SelectedCells[0].Value.ToString();
        }

        private void dataGridViewCashOnHand_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
        }

        private void dataGridViewCashOnHand_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            //Remove an existing event-handler, if present, to avoid 
            //adding multiple handlers when the editing control is reused.
            e.Control.KeyPress -= new KeyPressEventHandler(Column1_KeyPress);

            // Only the count columns get the digit filter; the handler was removed above, so other
            // columns' editors run without it.
            if (this.dataGridViewCashOnHand.CurrentCell.ColumnIndex == 1 || this.dataGridViewCashOnHand.CurrentCell.ColumnIndex == 3) //Desired Column
            {
                TextBox tb = e.Control as TextBox;
                if (tb != null)
                {
                    // Add the event handler. 
                    tb.KeyPress += new KeyPressEventHandler(Column1_KeyPress);
                }
            }
        }

        // Only accept numbers and decimal point
        private void Column1_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Control keys such as Backspace pass, while '-' is blocked, so typed amounts can't be
            // negative; negatives come only from CellValueChanged.
            if (!char.IsControl(e.KeyChar)
                && !char.IsDigit(e.KeyChar)
                && (e.KeyChar != '.'))
            {
                e.Handled = true;
            }

            // only allow one decimal point
            if (e.KeyChar == '.'
                && (sender as TextBox).Text.IndexOf('.') > -1)
            {
                // The check reads the whole current text, so '.' stays blocked even when the
                // existing point is selected for replacement.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Removes the static keypad handler again in case the form is disposed without FormClosed
        /// having fired; a static event still holding the handler would keep the form reachable.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                FennolioKeyboard.callerButtonClicked -= FennolioKeyboard_callerButtonClicked;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a fixed 471×320 grid with read-only Notes and Coins label columns, the keypad
        /// to its right and OK and Cancel below the keypad. Adjust stays hidden until the first OK
        /// click.
        /// </summary>
        private void InitializeComponent()
        {
            this.dataGridViewCashOnHand = new System.Windows.Forms.DataGridView();
            this.Notes = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.NoteValues = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Coins = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CoinValues = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.OKButton = new System.Windows.Forms.Button();
            this.CancelButton = new System.Windows.Forms.Button();
            this.AdjustButton = new System.Windows.Forms.Button();
            this.fennolioKeyboardNumpad = new FennolioKeyboard();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewCashOnHand)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridViewCashOnHand
            // 
            this.dataGridViewCashOnHand.AllowUserToAddRows = false;
            this.dataGridViewCashOnHand.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridViewCashOnHand.BackgroundColor = System.Drawing.SystemColors.Control;
            this.dataGridViewCashOnHand.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dataGridViewCashOnHand.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewCashOnHand.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Notes,
            this.NoteValues,
            this.Coins,
            this.CoinValues});
            this.dataGridViewCashOnHand.Location = new System.Drawing.Point(12, 12);
            this.dataGridViewCashOnHand.MaximumSize = new System.Drawing.Size(471, 320);
            this.dataGridViewCashOnHand.MinimumSize = new System.Drawing.Size(471, 320);
            this.dataGridViewCashOnHand.Name = "dataGridViewCashOnHand";
            this.dataGridViewCashOnHand.Size = new System.Drawing.Size(471, 320);
            this.dataGridViewCashOnHand.TabIndex = 179;
            this.dataGridViewCashOnHand.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.dataGridViewCashOnHand_CellBeginEdit);
            this.dataGridViewCashOnHand.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewCashOnHand_CellEndEdit);
            this.dataGridViewCashOnHand.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewCashOnHand_CellValueChanged);
            this.dataGridViewCashOnHand.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dataGridViewCashOnHand_EditingControlShowing);
            // 
            // Notes
            // 
            this.Notes.HeaderText = "Notes";
            this.Notes.Name = "Notes";
            this.Notes.ReadOnly = true;
            // 
            // NoteValues
            // 
            this.NoteValues.HeaderText = "";
            this.NoteValues.Name = "NoteValues";
            this.NoteValues.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.NoteValues.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // Coins
            // 
            this.Coins.HeaderText = "Coins";
            this.Coins.Name = "Coins";
            this.Coins.ReadOnly = true;
            this.Coins.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.Coins.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // CoinValues
            // 
            this.CoinValues.HeaderText = "";
            this.CoinValues.Name = "CoinValues";
            // 
            // OKButton
            // 
            this.OKButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.OKButton.Location = new System.Drawing.Point(489, 288);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new System.Drawing.Size(107, 33);
            this.OKButton.TabIndex = 182;
            this.OKButton.Text = "OK";
            this.OKButton.UseVisualStyleBackColor = true;
            this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
            // 
            // CancelButton
            // 
            this.CancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.CancelButton.Location = new System.Drawing.Point(603, 288);
            this.CancelButton.Name = "CancelButton";
            this.CancelButton.Size = new System.Drawing.Size(107, 33);
            this.CancelButton.TabIndex = 181;
            this.CancelButton.Text = "Cancel";
            this.CancelButton.UseVisualStyleBackColor = true;
            this.CancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // AdjustButton
            // 
            this.AdjustButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.AdjustButton.Location = new System.Drawing.Point(603, 328);
            this.AdjustButton.Name = "AdjustButton";
            this.AdjustButton.Size = new System.Drawing.Size(107, 33);
            this.AdjustButton.TabIndex = 181;
            this.AdjustButton.Text = "Adjust";
            this.AdjustButton.UseVisualStyleBackColor = true;
            this.AdjustButton.Visible = false;
            this.AdjustButton.Click += new System.EventHandler(this.AdjustButton_Click);
            // 
            // fennolioKeyboardNumpad
            // 
            this.fennolioKeyboardNumpad.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.fennolioKeyboardNumpad.ForeColor = System.Drawing.Color.White;
            this.fennolioKeyboardNumpad.Location = new System.Drawing.Point(489, 12);
            this.fennolioKeyboardNumpad.MaximumSize = new System.Drawing.Size(221, 270);
            this.fennolioKeyboardNumpad.MinimumSize = new System.Drawing.Size(221, 270);
            this.fennolioKeyboardNumpad.Name = "fennolioKeyboardNumpad";
            this.fennolioKeyboardNumpad.Size = new System.Drawing.Size(221, 270);
            this.fennolioKeyboardNumpad.TabIndex = 183;
            // 
            // FennolioCashOnHand
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(722, 369);
            this.Controls.Add(this.fennolioKeyboardNumpad);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.CancelButton);
            this.Controls.Add(this.AdjustButton);
            this.Controls.Add(this.dataGridViewCashOnHand);
            this.MaximumSize = new System.Drawing.Size(730, 400);
            this.MinimumSize = new System.Drawing.Size(730, 400);
            this.Name = "FennolioCashOnHand";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "FennolioCashOnHand";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FennolioCashOnHand_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewCashOnHand)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
