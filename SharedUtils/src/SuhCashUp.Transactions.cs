/*
 * Builds the cash-up screen for one user from SQL queries on SdTransactions, either for open
 * transactions not yet cashed up (cash-up ID zero or less) or for one finished cash-up number.
 * loadTransactions fills TransactionListView with colour-coded sections and subtotals, using
 * getTransactionTotal for each summary amount and getNewCashupString for the open-transaction
 * filter. doCashUp closes a user's open transactions through the database layer, and helpers read
 * cash-up numbers, dates and float figures. doMainScreen switches between the user list and the
 * history search, and runReport builds a workbook for one cash-up or its consolidated cash-up.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using BelraBex;
using System.Data.SqlClient;
using DorraVan;

namespace SharedUtils
{
    using SdlCache = JalvaVel.SdlCache;
    using ClosedXML = DorraVan.ClosedXML;
    public partial class SuhCashUp : JalvaVel.FormTemplate
    {
        /// <summary>
        /// Builds each section in a fixed order: either the single gratuity expense section, or
        /// sales (products then levies) followed by expenses. Payments and altered transactions
        /// come after either one. Each section gets a coloured subtotal row. Detail mode gives one
        /// row per transaction, while summary mode gives one row per type, with its total queried
        /// separately.
        /// </summary>
        private void loadTransactions(int pUserID, int pCashUpID)
        {
            // Row counter. Each item receives it as its image index, and it goes up after every
            // row, including subtotal rows.
            int i = 0;
            // iAmount holds the current row's value. iCancel sums product rows and iLevy sums levy
            // rows, or the gratuity rows in exclude mode. iExpense, iPayment and iForeign sum the
            // expense, payment and reversed rows.
            decimal iAmount = 0, iForeign = 0, iLevy = 0, iPayment = 0, iCancel = 0, iExpense = 0;
            string qry = "";

            if (!SdlDB.Active)
                return;

            if (pUserID <= 0)
                return;

            // An open cash-up with no matching open transaction for the user leaves the list and
            // label unchanged. The empty table name gives an unqualified filter, which CountRows
            // receives as its WHERE clause.
            if ((pCashUpID <= 0) && (SdlDB.DBServer.CountRows("SdTransactions",
                getNewCashupString("WHERE", "", pUserID)) <= 0))
                return;

            ListViewItem item;
            // The current cursor is saved so it can be restored once the list view has been
            // refilled.
            Cursor tmpCSR = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            if (pCashUpID > 0)
                UserLabel.Text = "Cash Up " + pCashUpID.ToString() + " - " + getCashUpDate(pCashUpID, false)
                    .ToShortDateString() + " - " + SdlCache.DisplayName(pUserID);
            else
                UserLabel.Text = "Cash Up " + SdlCache.DisplayName(pUserID);

            // Rows are collected here and only moved into the list view after every query has run.
            // A failure is rethrown before the view is cleared, so the view keeps its previous
            // rows.
            List<ListViewItem> tmpList = new List<ListViewItem>();
            try
            {
                //Charges
                if (ExcludeCheckBox.Checked)
                {
                    // Exclude mode lists only transactions of one fixed expense type, ID 26, and
                    // totals them as gratuities in iLevy. The sales and general expense sections
                    // are skipped. The Amount column is selected only in detail mode, so dr[3]
                    // exists only then.
                    qry = "SELECT SdTransactions.ExpenseTypeID, SdlExpenseTypes.Name, SdlExpenseTypes.Description" +
                          (DetailRadioButton.Checked ? ",SdTransactions.Amount" : "") + " FROM SdTransactions " +
                          "INNER JOIN SdlExpenseTypes ON SdlExpenseTypes.ExpenseTypeID=SdTransactions.ExpenseTypeID " +
                          "WHERE SdTransactions.ExpenseTypeID IS NOT NULL " +
                          "AND SdTransactions.ExpenseTypeID IN (26)";
                    // A finished cash-up is matched on its number. An open one uses the user's
                    // open-transaction filter.
                    if (pCashUpID > 0)
                        qry += " AND SdTransactions.CashUpNumber=" + pCashUpID.ToString();
                    else
                        qry += getNewCashupString("AND", "SdTransactions", pUserID);

                    // Only summary mode groups rows. Detail mode returns one row per transaction,
                    // with its own amount.
                    if (SummaryRadioButton.Checked)
                        qry +=
                            " GROUP BY SdTransactions.ExpenseTypeID, SdlExpenseTypes.Name, SdlExpenseTypes.Description";

                    DataTable tmpTable1 = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(qry));
                    foreach (DataRow dr in tmpTable1.Rows)
                    {
                        // In summary mode the row amount comes from a separate SUM query per
                        // expense type, filtered the same way as this query.
                        iAmount = DetailRadioButton.Checked
                            ? SdlDB.SQLGetDecimal(dr[3])
                            : getTransactionTotal(tranType.expenses, pCashUpID, SdlDB.SQLGetId(dr[0]), pUserID);
                        item = new ListViewItem(SdlDB.SQLGetString(dr[1]).Trim(), i);
                        item.SubItems.Add(SdlDB.SQLGetString(dr[2]).Trim());
                        item.SubItems.Add("");
                        item.SubItems.Add((iAmount).ToString("0.00").Trim());
                        item.Tag = pUserID;
                        item.ForeColor = Color.Orange;
                        tmpList.Add(item);

                        iLevy += iAmount;
                        i++;
                    }
                    // Subtotal row. It has no Tag, unlike the detail rows, which carry the user
                    // ID.
                    item = new ListViewItem("Expenses", i);
                    item.SubItems.Add("Total Gratuities");
                    item.SubItems.Add("");
                    item.SubItems.Add((iLevy).ToString("0.00").Trim());
                    item.ForeColor = Color.White;
                    item.BackColor = Color.Orange;
                    tmpList.Add(item);
                    i++;
                }
                else
                {
                    // Product sales. In detail mode dr[3] is the amount and dr[4] is the quantity,
                    // which only appears in the third column then.
                    qry = "SELECT SdlProducts.ProductID, SdlProducts.Name, SdlProducts.Description" +
                          (DetailRadioButton.Checked ? ",SdTransactions.Amount,SdTransactions.Quantity" : "") +
                          " FROM SdTransactions INNER JOIN SdlProducts ON SdlProducts.ProductID=SdTransactions.ProductID WHERE SdTransactions.ProductID IS NOT NULL";
                    if (pCashUpID > 0)
                        qry += " AND SdTransactions.CashUpNumber=" + pCashUpID.ToString();
                    else
                        qry += getNewCashupString("AND", "SdTransactions", pUserID);

                    if (SummaryRadioButton.Checked)
                        qry += " GROUP BY SdlProducts.ProductID, SdlProducts.Name, SdlProducts.Description";

                    DataTable tmpTable1 = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(qry));
                    foreach (DataRow dr in tmpTable1.Rows)
                    {
                        iAmount = DetailRadioButton.Checked
                            ? SdlDB.SQLGetDecimal(dr[3])
                            : getTransactionTotal(tranType.charges, pCashUpID, SdlDB.SQLGetId(dr[0]), pUserID);
                        item = new ListViewItem(SdlDB.SQLGetString(dr[1]).Trim(), i);
                        item.SubItems.Add(SdlDB.SQLGetString(dr[2]).Trim());
                        item.SubItems.Add(DetailRadioButton.Checked ? SdlDB.SQLGetId(dr[4]).ToString() : "");
                        item.SubItems.Add((iAmount).ToString("0.00").Trim());
                        item.Tag = pUserID;
                        item.ForeColor = Color.Green;
                        tmpList.Add(item);

                        // Product amounts go into iCancel. The sales subtotal adds them to the
                        // levy amounts, so products of 100.00 and 50.00 plus a 15.00 levy give a
                        // Total Sales of 165.00.
                        iCancel += iAmount;
                        i++;
                    }
                    // Levy rows are read the same way as products, keyed on LevyID, and summed
                    // into iLevy.
                    qry = "SELECT SdlLevies.LevyID, SdlLevies.Name, SdlLevies.Description" +
                          (DetailRadioButton.Checked ? ",SdTransactions.Amount,SdTransactions.Quantity" : "") +
                          " FROM SdTransactions INNER JOIN SdlLevies ON SdlLevies.LevyID=SdTransactions.LevyID WHERE SdTransactions.LevyID IS NOT NULL";
                    if (pCashUpID > 0)
                        qry += " AND SdTransactions.CashUpNumber=" + pCashUpID.ToString();
                    else
                        qry += getNewCashupString("AND", "SdTransactions", pUserID);

                    if (SummaryRadioButton.Checked)
                        qry += " GROUP BY SdlLevies.LevyID, SdlLevies.Name, SdlLevies.Description";

                    DataTable tmpTable2 = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(qry));
                    foreach (DataRow dr in tmpTable2.Rows)
                    {
                        iAmount = DetailRadioButton.Checked
                            ? SdlDB.SQLGetDecimal(dr[3])
                            : getTransactionTotal(tranType.levies, pCashUpID, SdlDB.SQLGetId(dr[0]), pUserID);
                        item = new ListViewItem(SdlDB.SQLGetString(dr[1]).Trim(), i);
                        item.SubItems.Add(SdlDB.SQLGetString(dr[2]).Trim());
                        item.SubItems.Add(DetailRadioButton.Checked ? SdlDB.SQLGetId(dr[4]).ToString() : "");
                        item.SubItems.Add((iAmount).ToString("0.00").Trim());
                        item.Tag = pUserID;
                        item.ForeColor = Color.Green;
                        tmpList.Add(item);

                        iLevy += iAmount;
                        i++;
                    }
                    // The Total Sales row is iCancel plus iLevy.
                    item = new ListViewItem("Sales", i);
                    item.SubItems.Add("Total Sales");
                    item.SubItems.Add("");
                    item.SubItems.Add((iCancel + iLevy).ToString("0.00").Trim());
                    item.ForeColor = Color.White;
                    item.BackColor = Color.Green;
                    tmpList.Add(item);
                    i++;

                    //Expenses
                    qry = "SELECT SdTransactions.ExpenseTypeID, SdlExpenseTypes.Name, SdlExpenseTypes.Description" +
                          (DetailRadioButton.Checked ? ",SdTransactions.Amount" : "") +
                          " FROM SdTransactions INNER JOIN SdlExpenseTypes ON SdlExpenseTypes.ExpenseTypeID=SdTransactions.ExpenseTypeID WHERE SdTransactions.ExpenseTypeID IS NOT NULL " +
                          "AND SdTransactions.ExpenseTypeID NOT IN " + SdlCache.GetExpensePayments() +
                          mExcludeEmployeeCommissionStr;
                    // The expense query leaves out the expense types returned by
                    // GetExpensePayments, because those are listed under payments.
                    // mExcludeEmployeeCommissionStr is appended to the condition exactly as it
                    // stands.
                    if (pCashUpID > 0)
                        qry += " AND SdTransactions.CashUpNumber=" + pCashUpID.ToString();
                    else
                        qry += getNewCashupString("AND", "SdTransactions", pUserID);

                    if (SummaryRadioButton.Checked)
                        qry +=
                            " GROUP BY SdTransactions.ExpenseTypeID, SdlExpenseTypes.Name, SdlExpenseTypes.Description";

                    // General expenses are summed into iExpense for the Total Expenses row.
                    DataTable tmpTable3 = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(qry));
                    foreach (DataRow dr in tmpTable3.Rows)
                    {
                        iAmount = DetailRadioButton.Checked
                            ? SdlDB.SQLGetDecimal(dr[3])
                            : getTransactionTotal(tranType.expenses, pCashUpID, SdlDB.SQLGetId(dr[0]), pUserID);
                        item = new ListViewItem(SdlDB.SQLGetString(dr[1]).Trim(), i);
                        item.SubItems.Add(SdlDB.SQLGetString(dr[2]).Trim());
                        item.SubItems.Add("");
                        item.SubItems.Add((iAmount).ToString("0.00").Trim());
                        item.Tag = pUserID;
                        item.ForeColor = Color.Orange;
                        tmpList.Add(item);

                        iExpense += iAmount;
                        i++;
                    }
                    item = new ListViewItem("Expenses", i);
                    item.SubItems.Add("Total Expenses");
                    item.SubItems.Add("");
                    item.SubItems.Add((iExpense).ToString("0.00").Trim());
                    item.ForeColor = Color.White;
                    item.BackColor = Color.Orange;
                    tmpList.Add(item);
                    i++;
                }

                //Payments and expense payments
                qry =
                    "SELECT SdTransactions.PaymentTypeID,SdTransactions.ExpenseTypeID, isnull(SdlPaymentTypes.Name," +
                    "SdlExpenseTypes.Name), isnull(SdlPaymentTypes.Description,SdlExpenseTypes.Description) FROM " +
                    "SdTransactions LEFT JOIN SdlPaymentTypes ON SdlPaymentTypes.PaymentTypeID=SdTransactions.PaymentTypeID LEFT JOIN SdlExpenseTypes " +
                    "ON SdlExpenseTypes.ExpenseTypeID=SdTransactions.ExpenseTypeID WHERE (SdTransactions.PaymentTypeID IS NOT NULL " +
                    "OR (SdTransactions.ExpenseTypeID IS NOT NULL AND SdTransactions.ExpenseTypeID IN " +
                    SdlCache.GetExpensePayments() + "))";
                // Payments and expense payments are left-joined so either name fills the row
                // through isnull. The date filter is added after the closing parenthesis of the
                // OR, so it restricts both kinds of row.
                if (pCashUpID > 0)
                    qry += " AND SdTransactions.CashUpNumber=" + pCashUpID.ToString();
                else
                    qry += getNewCashupString("AND", "SdTransactions", pUserID);

                // This query is always grouped, whatever the display mode, so every payment row is
                // a per-type total from getTransactionTotal.
                qry +=
                    " GROUP BY SdTransactions.PaymentTypeID, SdlPaymentTypes.Name, SdlPaymentTypes.Description," +
                    " SdTransactions.ExpenseTypeID, SdlExpenseTypes.Name, SdlExpenseTypes.Description";

                DataTable tmpTable4 = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(qry));
                foreach (DataRow dr in tmpTable4.Rows)
                {
                    int paytypeID = SdlDB.SQLGetId(dr[0]);
                    int expensetypeID = SdlDB.SQLGetId(dr[1]);
                    // A row with a positive payment type ID is totalled as a payment. Any other
                    // row is totalled by its expense type as an expense payment.
                    if (paytypeID > 0) //payment
                    {
                        iAmount = getTransactionTotal(tranType.payments, pCashUpID, paytypeID, pUserID);
                    }
                    else //expense
                    {
                        iAmount = getTransactionTotal(tranType.expenses, pCashUpID, expensetypeID, pUserID);
                    }

                    item = new ListViewItem(SdlDB.SQLGetString(dr[2]).Trim(), i);
                    item.SubItems.Add(SdlDB.SQLGetString(dr[3]).Trim());
                    item.SubItems.Add("");
                    item.SubItems.Add((iAmount).ToString("0.00").Trim());
                    item.Tag = pUserID;
                    item.ForeColor = Color.Blue;
                    tmpList.Add(item);

                    iPayment += iAmount;
                    i++;
                }
                item = new ListViewItem("Payments", i);
                item.SubItems.Add("Total Payments Received");
                item.SubItems.Add("");
                item.SubItems.Add((iPayment).ToString("0.00").Trim());
                item.ForeColor = Color.White;
                item.BackColor = Color.Blue;
                tmpList.Add(item);
                i++;


                //Reversed Transaction Amounts
                qry = "SELECT SUM(SdTransactions.Amount) FROM SdTransactions";
                // Reversed amounts are matched on Reversed_CashUpNumber for a finished cash-up.
                // For an open one they use the Reversals filter: rows changed by this user that
                // were already cashed up and then cancelled.
                if (pCashUpID > 0)
                    qry += " WHERE SdTransactions.Reversed_CashUpNumber = " + pCashUpID.ToString();
                else
                    qry += getNewCashupString("WHERE", "SdTransactions", pUserID, TranType.Reversals);

                // In exclude mode only reversed payment transactions count.
                if (ExcludeCheckBox.Checked)
                    qry += " AND SdTransactions.PaymentTypeID IS NOT NULL";

                // SUM without GROUP BY yields one row.
                DataTable tmpTable5 = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(qry));
                foreach (DataRow dr in tmpTable5.Rows)
                {
                    iAmount = SdlDB.SQLGetDecimal(dr[0]);
                    // A zero sum adds no detail row. The Altered Transactions total row is still
                    // added and shows 0.00.
                    if (iAmount != 0)
                    {
                        item = new ListViewItem("Altered Transactions", i);
                        item.SubItems.Add("");
                        item.SubItems.Add(""); //For row display control.
                        item.SubItems.Add(iAmount.ToString("0.00").Trim());
                        item.Tag = pUserID;
                        item.ForeColor = Color.Red;
                        tmpList.Add(item);

                        iForeign += iAmount;
                        i++;
                    }
                }
                item = new ListViewItem("Altered Transactions", i);
                item.SubItems.Add("Total Altered Transactions");
                item.SubItems.Add(""); //For row display control.
                item.SubItems.Add((iForeign).ToString("0.00").Trim());
                item.ForeColor = Color.White;
                item.BackColor = Color.Red;
                tmpList.Add(item);
                i++;
            }
            catch (Exception ex)
            {
                // Wraps the failure. The list view and cursor are left untouched because the code
                // after the catch is never reached.
                throw new Exception("Could not load transactions", ex);
            }

            // BeginUpdate and EndUpdate batch the clear and refill into one redraw.
            TransactionListView.BeginUpdate();
            TransactionListView.Items.Clear();
            TransactionListView.Items.AddRange(tmpList.ToArray());
            TransactionListView.EndUpdate();
            Cursor.Current = tmpCSR;
        }

        /// <summary>
        /// Returns the summed Amount for one product, levy, payment type or expense type. For forex
        /// it sums ForexAmount for a currency instead. It uses the same cash-up filter as
        /// loadTransactions, so each summary row matches the rows it stands for. It returns 0 when
        /// the database is inactive.
        /// </summary>
        private decimal getTransactionTotal(tranType pType, int pCashUpID, int pTypeID, int pUserID)
        {
            string qry = "";
            decimal pAmount = 0;

            if (!SdlDB.Active)
                return 0;

            switch (pType)
            {
                case tranType.charges:
                    qry = "SELECT sum(SdTransactions.Amount) FROM SdTransactions WHERE SdTransactions.ProductID=" +
                          pTypeID.ToString();
                    break;
                case tranType.levies:
                    qry = "SELECT sum(SdTransactions.Amount) FROM SdTransactions WHERE SdTransactions.LevyID=" +
                          pTypeID.ToString();
                    break;
                case tranType.payments:
                    qry = "SELECT sum(SdTransactions.Amount) FROM SdTransactions WHERE SdTransactions.PaymentTypeID=" +
                          pTypeID.ToString();
                    break;
                case tranType.forex:
                    qry =
                        "SELECT sum(SdTransactions.ForexAmount) FROM SdTransactions WHERE SdTransactions.ForexCurrencyID=" +
                        pTypeID.ToString();
                    break;
                case tranType.expenses:
                    qry = "SELECT sum(SdTransactions.Amount) FROM SdTransactions WHERE SdTransactions.ExpenseTypeID=" +
                          pTypeID.ToString();
                    break;
                default:
                    break;
            }
            // For example, ProductID 7 and cash-up 12 give "SELECT sum(SdTransactions.Amount) FROM
            // SdTransactions WHERE SdTransactions.ProductID=7 AND SdTransactions.CashUpNumber=12".
            if (pCashUpID > 0)
                qry += " AND SdTransactions.CashUpNumber=" + pCashUpID.ToString();
            else
                qry += getNewCashupString("AND", "SdTransactions", pUserID);

            try
            {
                DataTable tmpTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(qry));
                // An aggregate query returns one row. Its single column is converted by
                // SQLGetDecimal, even when no transaction matched.
                if (tmpTable.Rows.Count > 0)
                    pAmount = SdlDB.SQLGetDecimal(tmpTable.Rows[0].ItemArray[0]);
            }
            catch (Exception ex)
            {
                throw new Exception("Could not get cash up transactions", ex);
            }
            return pAmount;
        }


        /// <summary>
        /// Builds a parenthesised condition for transactions not yet in a cash-up, prefixed by
        /// pWhere ("WHERE" or "AND"). pTableName qualifies most column names, but
        /// Reversed_CashUpNumber is always prefixed with SdTransactions. For example, ("AND",
        /// "SdTransactions", 5) with Active gives " AND ((SdTransactions.UserID = 5 AND
        /// SdTransactions.CashUpNumber IS NULL AND SdTransactions.Reversed_CashUpNumber IS NULL AND
        /// SdTransactions.Cancel_TransactionID IS NULL))".
        /// </summary>
        private static string getNewCashupString(string pWhere, string pTableName, int pUserID, TranType pTranType = TranType.Active)
        {
            string retS = " " + pWhere + " (";

            // A positive user ID matches that one user. Otherwise every user ID in SdUsers is
            // matched through a NOLOCK subquery.
            if (pUserID > 0)
            {
                // Active: the user's own transactions that have no cash-up number, no reversal
                // cash-up and no cancelling transaction.
                if (pTranType == TranType.All || pTranType == TranType.Active)
                    retS += "(" + (string.IsNullOrEmpty(pTableName) ? "" : pTableName + ".") + "UserID = " + pUserID.ToString() +
                        " AND " + (string.IsNullOrEmpty(pTableName) ? "" : pTableName + ".") +
                        "CashUpNumber IS NULL AND SdTransactions.Reversed_CashUpNumber IS NULL AND " +
                        (string.IsNullOrEmpty(pTableName) ? "" : pTableName + ".") + "Cancel_TransactionID IS NULL)";

                // All joins the Active and Reversals conditions with OR inside the outer
                // parentheses.
                if (pTranType == TranType.All)
                    retS += " OR ";

                // Reversals: transactions already cashed up, cancelled and changed by this user,
                // whose reversal has not yet been cashed up.
                if (pTranType == TranType.All || pTranType == TranType.Reversals)
                    retS += "(" + (string.IsNullOrEmpty(pTableName) ? "" : pTableName + ".") + "Change_UserID = " + pUserID.ToString() +
                        " AND " + (string.IsNullOrEmpty(pTableName) ? "" : pTableName + ".") +
                        "CashUpNumber IS NOT NULL AND SdTransactions.Reversed_CashUpNumber IS NULL AND " +
                        (string.IsNullOrEmpty(pTableName) ? "" : pTableName + ".") + "Cancel_TransactionID IS NOT NULL)";
            }
            else
            {
                if (pTranType == TranType.All || pTranType == TranType.Active)
                    retS += "(" + (string.IsNullOrEmpty(pTableName) ? "" : pTableName + ".") +
                        "UserID IN (SELECT U2.UserID FROM SdUsers U2 WITH (NOLOCK)"
                        + ") AND " + (string.IsNullOrEmpty(pTableName) ? "" : pTableName + ".") +
                        "CashUpNumber IS NULL AND SdTransactions.Reversed_CashUpNumber IS NULL AND " + (string.IsNullOrEmpty(pTableName) ? "" : pTableName + ".") + "Cancel_TransactionID IS NULL)";

                if (pTranType == TranType.All)
                    retS += " OR ";

                if (pTranType == TranType.All || pTranType == TranType.Reversals)
                    retS += "(" + (string.IsNullOrEmpty(pTableName) ? "" : pTableName + ".") + "Change_UserID IN (SELECT U2.UserID FROM SdUsers U2 WITH (NOLOCK)" +
                        ") AND " + (string.IsNullOrEmpty(pTableName) ? "" : pTableName + ".") + "CashUpNumber IS NOT NULL AND SdTransactions.Reversed_CashUpNumber IS NULL AND " +
                        (string.IsNullOrEmpty(pTableName) ? "" : pTableName + ".") + "Cancel_TransactionID IS NOT NULL)";
            }
            // Closes the parenthesis opened after pWhere. This keeps an OR from All inside it when
            // the caller appends more conditions.
            retS += ")";

            return retS;
        }

        /// <summary>
        /// Closes off the user's open transactions and returns the new cash-up number through
        /// pCashUpID. For users under float control, the cash count is taken first and the float is
        /// then reset to zero. Any exception is shown and gives false.
        /// </summary>
        private bool doCashUp(int pUserID, out int pCashUpID)
        {
            bool ret = false;
            // The out value must be set before any return, and -1 marks that no cash-up was made.
            pCashUpID = -1;

            if (!SdlDB.Active)
                return ret;

            if (pUserID <= 0)
                return ret;

            // With no open transaction for the user there is nothing to close, so it returns false
            // without any dialog.
            if ((pCashUpID <= 0) && (SdlDB.DBServer.CountRows("SdTransactions",
                getNewCashupString("WHERE", "", pUserID)) <= 0))
                return ret;

            try
            {
                BelraBex.SdlUser tmpUser = SdlCache.GetUserFromUserID(pUserID);
                bool DoCashUp = true;
                decimal iTotalCashOnHand = 0;
                // For a user under float control, the cash-on-hand dialog decides whether the
                // cash-up goes ahead. It also supplies the total counted and the per-payment
                // figures saved after the cash-up.
                if (tmpUser.FloatControl)
                {
                    DoCashUp = false;
                    FennolioCashOnHand dlg = new FennolioCashOnHand(SdlCache.DisplayName(tmpUser), mReportTotals, pUserID);
                    dlg.TopMost = true;
                    dlg.ShowDialog();
                    DoCashUp = dlg.Result == DialogResult.OK;
                    iTotalCashOnHand = dlg.TotalCashOnHand;
                    if (dlg.UserCashupPayments != null)
                        mUserCashOnHand = dlg.UserCashupPayments.ToList();
                }

                // If the dialog is cancelled, the button is re-enabled and false is returned
                // without touching the database.
                if (!DoCashUp)
                {
                    CashUpButton.Enabled = true;
                    return ret;
                }

                // The button stays disabled after a successful cash-up. Only a cancel or an
                // exception turns it back on.
                CashUpButton.Enabled = false;

                // DoCashup fills pCashUpID by reference. The float steps below need that new
                // number, so they must run after this call.
                ret = SdlDB.DBServer.DoCashup(ref pCashUpID, pUserID, iTotalCashOnHand);
                if (tmpUser.FloatControl)
                {
                    // The counted payments are saved against the new cash-up number. The user's
                    // float is then set to zero and the user saved.
                    SdlDB.DBServer.SaveCashupPayments(pCashUpID, mUserCashOnHand);
                    tmpUser.FloatAmount = 0;
                    SdlDB.DBServer.SaveUser(ref tmpUser);
                }
            }
            catch (Exception ex)
            {
                ret = false;
                CashUpButton.Enabled = true;
                // Unlike the other helpers, errors here are shown to the user and turned into a
                // false result rather than rethrown.
                MessageBox.Show(null, ex.Message, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return ret;
        }

        /// <summary>
        /// Reads the received float and counted total stored for one cash-up. It returns true only
        /// when the SXCashUps row exists, and otherwise leaves both outputs at 0.
        /// </summary>
        private bool getCashupFloatAmounts(int pCashUpNumber, out decimal pFloatAmount,
            out decimal pCashOnHandTotal)
        {
            bool ret = false;
            string qry = "";
            pFloatAmount = pCashOnHandTotal = 0;

            if (!SdlDB.Active)
                return ret;

            try
            {
                qry = "SELECT FloatReceived, Total FROM SXCashUps (NOLOCK) WHERE CashUpNumber=" + pCashUpNumber.ToString();
                DataTable tmpTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(qry));
                if (tmpTable.Rows.Count > 0)
                {
                    pFloatAmount = SdlDB.SQLGetDecimal(tmpTable.Rows[0].ItemArray[0]);
                    pCashOnHandTotal = SdlDB.SQLGetDecimal(tmpTable.Rows[0].ItemArray[1]);
                    ret = true;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not set cashup numbers", ex);
            }
            return ret;
        }

        /// <summary>
        /// The next cash-up number is the highest CashUpNumber in SdTransactions plus one: a
        /// maximum of 41 gives 42. A result of zero or less becomes 1, and an inactive database
        /// also gives 1.
        /// </summary>
        private int getNewID()
        {
            int ret = 1;
            string qry = "";

            if (!SdlDB.Active)
                return ret;

            try
            {
                qry = "SELECT MAX(CashUpNumber) FROM SdTransactions";
                DataTable tmpTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(qry));
                if (tmpTable.Rows.Count > 0)
                {
                    ret = SdlDB.SQLGetId(tmpTable.Rows[0].ItemArray[0]);
                    ret++;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not set cashup numbers", ex);
            }
            if (ret <= 0) ret = 1;
            return ret;
        }

        /// <summary>
        /// Same rule as getNewID, applied to the highest ConsCashUpNumber in SxConsCashup.
        /// </summary>
        private int getNewConsID()
        {
            int ret = 1;
            string qry = "";

            if (!SdlDB.Active)
                return ret;

            try
            {
                qry = "SELECT MAX(ConsCashUpNumber) FROM SxConsCashup";
                DataTable tmpTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(qry));
                if (tmpTable.Rows.Count > 0)
                {
                    ret = SdlDB.SQLGetId(tmpTable.Rows[0].ItemArray[0]);
                    ret++;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not get cashup numbers", ex);
            }
            if (ret <= 0) ret = 1;
            return ret;
        }

        /// <summary>
        /// Returns the date a cash-up or consolidated cash-up was made. It falls back to the
        /// current time when the database is inactive or no row matches.
        /// </summary>
        private DateTime getCashUpDate(int pCashUpID, bool consolidated)
        {
            DateTime ret = DateTime.Now;
            string qry = "";

            if (!SdlDB.Active)
                return ret;

            try
            {
                if (consolidated)
                    qry = "SELECT DateCashedUp FROM SxConsCashup WHERE ConsCashUpNumber=" + pCashUpID.ToString();
                else
                    qry = "SELECT DISTINCT(DateCashedUp) FROM SdTransactions WHERE CashUpNumber=" + pCashUpID.ToString();

                DataTable tmpTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(qry));
                if (tmpTable.Rows.Count > 0)
                {
                    ret = SdlDB.SQLGetDateTime(tmpTable.Rows[0].ItemArray[0]);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not get date", ex);
            }
            return ret;
        }

        /// <summary>
        /// Leaving or entering history mode restores the main-screen buttons. It fixes the form to
        /// 673 by 380 before rebuilding the screen.
        /// </summary>
        private void HistoryCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            CloseButton.Visible = true;
            BackButton.Visible = true;
            CloseTransButton.Visible = false;
            BackTransButton.Visible = false;

            // Resize the Main screen.
            this.MaximumSize = new Size(673, 380);
            this.MinimumSize = new Size(673, 380);

            doMainScreen();
        }

        /// <summary>
        /// History mode shows the cash-up list and search controls, restoring the last search user
        /// and date range. Otherwise the user list is shown, with all users or only the current
        /// one, depending on ActiveUserMayExecute(301).
        /// </summary>
        private void doMainScreen()
        {
            if (HistoryCheckBox.Checked)
            {
                loadSearchUserComboBox();
                // Reselects the last searched user. This relies on a new ComboStruct with the same
                // mID and mDesc matching an item in the list.
                UserComboBox.SelectedItem = new SdlCache.ComboStruct() { mID = mUserIDSearch, mDesc = mUserIDSearchDesc };
                loadHistory();
                TransactionListView.Visible = UsersListView.Visible = ConsolidatedButton.Enabled = false;
                UserLabel.Text = "History Cash Ups";
                CashupListView.Visible = SearchGroupBox.Visible = true;
                StartDateTimePicker.Value = mHistoryStartDate;
                EndDateTimePicker.Value = mHistoryEndDate;
                CenterToParent();
            }
            else
            {
                if (SdlCache.ActiveUserMayExecute(301))
                {
                    // Can cash up all users so load all the users available.
                    loadUsers();
                    // Consolidation is offered only when users are already checked after loading.
                    if (UsersListView.CheckedItems != null && UsersListView.CheckedItems.Count > 0)
                    {
                        ConsolidatedButton.Enabled = true;
                    }
                }
                else
                {
                    loadUser(mUserID);
                }

                UsersListView.Visible = true;
                TransactionListView.Visible = CashupListView.Visible = false;
                UserLabel.Text = "Cash up Employees";
                SearchGroupBox.Visible = false;
            }
            // In both modes the display options, cash-up button and report button start hidden or
            // disabled until a selection enables them.
            DisplayGroupBox.Visible = ExcludeCheckBox.Visible = CashUpButton.Enabled = false;
            BackButton.Visible = false;
            ReportButton.Enabled = false;
        }

        /// <summary>
        /// Refills the user filter with a " &lt; ALL &gt; " entry whose ID is -1, followed by every
        /// cached user. mIgnore is true only while the items are being rebuilt.
        /// </summary>
        private void loadSearchUserComboBox()
        {
            mIgnore = true;
            UserComboBox.BeginUpdate();
            UserComboBox.Items.Clear();
            SdlCache.ComboStruct tmpStruct = new SdlCache.ComboStruct() { mID = -1, mDesc = " < ALL > " };
            UserComboBox.Items.Add(tmpStruct); //All
            foreach (BelraBex.SdlUser user in SdlCache.Users)
            {
                tmpStruct = new SdlCache.ComboStruct() { mID = user.UserID, mDesc = user.Firstname + " " + user.Lastname };
                UserComboBox.Items.Add(tmpStruct);
            }
            UserComboBox.EndUpdate();
            UserComboBox.Text = " < ALL > ";
            mIgnore = false;
        }

        /// <summary>
        /// Builds and shows a report workbook for one cash-up. If the cash-up belongs to a
        /// consolidated cash-up, the consolidated version is used, either directly or after a Yes
        /// answer when askReport is true. The output format comes from the browser, CSV or Excel
        /// radio buttons.
        /// </summary>
        private void runReport(int pUserID, int pCashUpID, bool askReport)
        {
            bool ldoConsolidate = false;

            if (!SdlDB.Active)
                return;

            if (pUserID <= 0)
                return;

            //Check if it is a consolidated cash up
            if (isConsolidatedCashup(pCashUpID))
            {
                if (askReport)
                {
                    if (MessageBox.Show(null, SdlResources.getValue("strConsolidateRep"), "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    { ldoConsolidate = true; }
                }
                else
                { ldoConsolidate = true; }
            }

            // mSummarisedAsked only ever changes from false to true here, when the report is not
            // consolidated.
            if (!ldoConsolidate && !mSummarisedAsked) mSummarisedAsked = true;

            Cursor tmpCSR = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            if (BrowserRadioButton.Checked)
                FennolioExcelApplication1.mReportFormatType = ReportFormatTypes.Browser;
            else if (CSVRadioButton.Checked)
                FennolioExcelApplication1.mReportFormatType = ReportFormatTypes.CSV;
            else
            { FennolioExcelApplication1.mReportFormatType = ReportFormatTypes.Excel; }

            if (ldoConsolidate)
            {
                // The cash-up number is replaced by its consolidated number. The user is then
                // looked up from that consolidated cash-up for the title and detailed report.
                pCashUpID = getConsCashUpID(pCashUpID);
                pUserID = getUserID(pCashUpID, true);
                mExcel =
                    new ClosedXML("Consolidated Cash Up " + pCashUpID.ToString() + " - " + getCashUpDate(pCashUpID, true).ToShortDateString() +
                                                                     " - " + SdlCache.DisplayName(pUserID));
            }
            else
            {
                mExcel =
                    new ClosedXML("Cash Up " + pCashUpID.ToString() + " - " + getCashUpDate(pCashUpID, false).ToShortDateString() +
                                                                     " - " + SdlCache.DisplayName(pUserID));
            }
            // The category name lists are reset for each report before the two report sections
            // fill the workbook.
            mChargesCategoriesNames = new List<string>();
            mChargesPostedCategoriesNames = new List<string>();

            if (ldoConsolidate)
            {
                // PrintCashUpDisplay is passed the mUserID field, while detailedReportNewView gets
                // pUserID, which may have been replaced by the consolidated cash-up's user.
                PrintCashUpDisplay(mUserID, pCashUpID, true);
                detailedReportNewView(pUserID, pCashUpID, true);
            }
            else
            {
                PrintCashUpDisplay(mUserID, pCashUpID, false);
                detailedReportNewView(pUserID, pCashUpID, false);
                // Only the single cash-up report sets the page orientation.
                mExcel.setPageOrientation(true);
            }

            mExcel.showExcel();

            Cursor.Current = tmpCSR;
        }
    }
}
