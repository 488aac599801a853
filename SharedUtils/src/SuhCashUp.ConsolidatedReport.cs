/*
 * Exports cash-up transactions to a spreadsheet and performs consolidated cash-ups for several
 * users at once, plus the form's history and filter handlers. ConsolidatedReport builds one
 * cash-up filter, writes a header row, then calls the charge, levy, expense and payment printers
 * in turn. Each printer adds its own filter, grouping and ordering to a query and hands it to
 * printCashupDetails, which writes one row per result and returns the amount total. The shared
 * fields mExcel, mRow and mCol act as a cursor that every writer reads and advances, so the
 * sections stack down the sheet in call order. ConsolidatedButton_Click cashes up each checked
 * user, links the results under one new consolidated number in SxConsCashup, then prints or shows
 * the report.
 */
using DorraVan;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using static BelraBex.Enums;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Web;
using System.Windows.Forms;

namespace SharedUtils
{
  public partial class SuhCashUp : FormTemplate
  {
    /// <summary>
    /// Lists product charges; the selected column becomes the row's "Name" text, formed as product
    /// name and description joined by " - ". pCashupWhereStr must start with AND because it is
    /// appended straight after the first condition.
    /// </summary>
    private decimal printCashupCharges(string pCashupWhereStr)
    {
        string Select1 = "";
        string WhereStr = "";
        Select1 = " (SELECT (SdlProducts.Name + ' - ' + SdlProducts.Description) FROM SdlProducts WHERE SdlProducts.ProductID = SdTransactions.ProductID) AS AccProduct , ";

        WhereStr = " SdTransactions.ProductID IS NOT NULL " + pCashupWhereStr;
        // Because TransactionID is among the grouping columns, rows of different transactions
        // never merge, so the sums in the main query stay per transaction.
        WhereStr += " GROUP BY SdTransactions.DateCreated, SdTransactions.ReservationID, SdTransactions.DateEffective, SdTransactions.AccountID, SdTransactions.Comments, SdTransactions.UserID, SdTransactions.ProductID, SdTransactions.Cancel_TransactionID, SdTransactions.ForexCurrencyID,SdTransactions.PosTabID,SdTransactions.TransactionID,SdTransactions.ChargedByUserID";
        WhereStr += " ORDER BY SdTransactions.UserID,SdTransactions.ProductID";

        return printCashupDetails(Select1, WhereStr);
    }

    /// <summary>
    /// Lists levy charges, with the levy name as the row's "Name" text; the rest of the query
    /// follows the same pattern as the charges.
    /// </summary>
    private decimal printCashupLevies(string pCashupWhereStr)
    {
        string Select1 = "";
        string WhereStr = "";
        Select1 = " (SELECT SdlLevies.Name FROM SdlLevies WHERE SdlLevies.LevyID = SdTransactions.LevyID AND SdTransactions.LevyID IS NOT NULL ) AS Levy, ";

        WhereStr = " SdTransactions.LevyID IS NOT NULL " + pCashupWhereStr;
        WhereStr += " GROUP BY SdTransactions.DateCreated, SdTransactions.ReservationID, SdTransactions.DateEffective, SdTransactions.AccountID, SdTransactions.Comments, SdTransactions.UserID, SdTransactions.LevyID, SdTransactions.Cancel_TransactionID, SdTransactions.ForexCurrencyID,SdTransactions.PosTabID,SdTransactions.TransactionID,SdTransactions.ChargedByUserID";
        WhereStr += " ORDER BY SdTransactions.UserID,SdTransactions.LevyID";

        return printCashupDetails(Select1, WhereStr);
    }

    /// <summary>
    /// Lists payments, counting both real payment types and the expense types returned by
    /// SdlCache.GetExpensePayments, which printCashupExpenses leaves out. ISNULL takes the
    /// payment-type name first and falls back to the expense-type name. BankDateStr adds column 15,
    /// and pIsPayment turns on subtotals for each payment name.
    /// </summary>
    private decimal printCashupPayments(string pCashupWhereStr)
    {
        string Select1 = "";
        string WhereStr = "";
        string BankDateStr = ",SdTransactions.BankDate";

        Select1 = "isnull((SELECT SdlPaymentTypes.Name FROM SdlPaymentTypes WHERE SdlPaymentTypes.PaymentTypeID = SdTransactions.PaymentTypeID), (SELECT SdlExpenseTypes.Name FROM SdlExpenseTypes WHERE SdlExpenseTypes.ExpenseTypeID = SdTransactions.ExpenseTypeID)) AS Payment, ";
        WhereStr = " (SdTransactions.PaymentTypeID IS NOT NULL OR (SdTransactions.ExpenseTypeID IS NOT NULL AND SdTransactions.ExpenseTypeID IN " + SdlCache.GetExpensePayments() + "))" + pCashupWhereStr;
        WhereStr += " GROUP BY SdTransactions.DateCreated, SdTransactions.ReservationID, SdTransactions.DateEffective, SdTransactions.AccountID, SdTransactions.Comments, SdTransactions.UserID, SdTransactions.PaymentTypeID, SdTransactions.ExpenseTypeID, SdTransactions.Cancel_TransactionID, SdTransactions.ForexCurrencyID,SdTransactions.PosTabID,SdTransactions.TransactionID,SdTransactions.BankDate,SdTransactions.ChargedByUserID";
        WhereStr += " ORDER BY SdTransactions.UserID,SdTransactions.PaymentTypeID,SdTransactions.ExpenseTypeID";

        return printCashupDetails(Select1, WhereStr, true, BankDateStr, false);
    }

    /// <summary>
    /// Lists expenses that are not in the expense-payment list, further narrowed by the
    /// mExcludeEmployeeCommissionStr filter field before the cash-up filter is appended.
    /// </summary>
    private decimal printCashupExpenses(string pCashupWhereStr)
    {
        string Select1 = "";
        string WhereStr = "";
        Select1 = "(SELECT SdlExpenseTypes.Name FROM SdlExpenseTypes WHERE SdlExpenseTypes.ExpenseTypeID = SdTransactions.ExpenseTypeID) As Expense, ";
        WhereStr = " SdTransactions.ExpenseTypeID IS NOT NULL AND SdTransactions.ExpenseTypeID NOT IN " + SdlCache.GetExpensePayments() + mExcludeEmployeeCommissionStr + pCashupWhereStr;
        WhereStr += " GROUP BY SdTransactions.DateCreated, SdTransactions.ReservationID, SdTransactions.DateEffective, SdTransactions.AccountID, SdTransactions.Comments, SdTransactions.UserID, SdTransactions.ExpenseTypeID, SdTransactions.Cancel_TransactionID, SdTransactions.ForexCurrencyID,SdTransactions.PosTabID,SdTransactions.TransactionID,SdTransactions.ChargedByUserID";
        WhereStr += " ORDER BY SdTransactions.UserID,SdTransactions.ExpenseTypeID";

        return printCashupDetails(Select1, WhereStr);
    }

    /// <summary>
    /// Lists transactions that user pUserID reversed in cash-up pCashUpID. ChangeReason fills the
    /// extra column, so it appears in the "Name" cell, and pReversals flips the sign of each
    /// amount, so the returned total is negative for positive originals.
    /// </summary>
    private decimal printCashupAltered(int pUserID, int pCashUpID)
    {
        string Select1 = "";
        string WhereStr = "";
        Select1 = "SdTransactions.ChangeReason,";
        WhereStr = " SdTransactions.Cancel_TransactionID IS NOT NULL AND SdTransactions.Reversed_CashUpNumber = " + pCashUpID.ToString() + " AND SdTransactions.Change_UserID = " + pUserID.ToString() + " GROUP BY SdTransactions.DateCreated,SdTransactions.ReservationID,SdTransactions.AccountID,SdTransactions.Comments,SdTransactions.UserID,SdTransactions.Cancel_TransactionID,SdTransactions.DateEffective,SdTransactions.ForexCurrencyID,SdTransactions.PosTabID,SdTransactions.TransactionID,SdTransactions.ChargedByUserID,SdTransactions.ChangeReason";

        return printCashupDetails(Select1, WhereStr, false, "", true);
    }

    /// <summary>
    /// Writes a coloured label and amount into columns 8 and 9, under "Description" and "Amount",
    /// then moves down two rows so a blank row separates it from the next section.
    /// </summary>
    private void printCashupTotals(string pHeader, decimal pAmount, Color pColor)
    {
        mExcel.setCellValue(mRow, 8, pHeader);
        mExcel.setCellValue(mRow, 9, pAmount);
        mExcel.setRowFontBold(mRow);
        mExcel.setCellColor(mRow, 8, pColor);
        mExcel.setCellColor(mRow, 9, pColor);
        mExcel.setCellFontColor(mRow, 8, Color.White);
        mExcel.setCellFontColor(mRow, 9, Color.White);

        mRow++;
        mRow++;
    }

    /// <summary>
    /// Short form for sections without payment subtotals or reversal sign flipping.
    /// </summary>
    private decimal printCashupDetails(string pSelectStr, string pWhereStr, string pBankDateStr = "")
    {
        return printCashupDetails(pSelectStr, pWhereStr, false, pBankDateStr, false);
    }

    /// <summary>
    /// Runs the assembled query and writes one sheet row per result, starting at mRow and leaving
    /// mRow just below the last row written. Column positions are fixed: 0 DateCreated, 1
    /// DateEffective, 2 ReservationID, 3 AccountID, 4 the single column from pSelectStr, 5
    /// Comments, 6 amount sum, 7 UserID, 8 Cancel_TransactionID, 9 ForexCurrencyID, 10 forex sum,
    /// 11 tab name, 12 invoice, 13 ChargedByUserID, 14 external reservation, 15 optional bank date.
    /// pSelectStr must therefore add exactly one column ending in a comma, and pBankDateStr must
    /// start with a comma. Returns the sum of the written amounts.
    /// </summary>
    private decimal printCashupDetails(string pSelectStr, string pWhereStr, bool pIsPayment, string pBankDateStr, bool pReversals = false)
    {
        string ChangeReason = "";
        int ReservationID = -1;
        int AccountID = -1;
        string PaymentTypeName = "";
        DateTime Date = DateTime.Now;
        DateTime EffectiveDate = DateTime.Now;
        string BankDate = "";
        decimal Total = 0;
        decimal Amount = 0;
        string PaymentType = "";
        int lStartRow = 0;
        string lSqlSting = "";
        string lTabName,
               lComments,
               lOriginalUser,
               lForeignCurrCode;
        int lUserID,
            lForeignCurrencyId,
            lChargedByUserID,
            lInvoiceID,
            lExtResID;
        try
        {
            // The invoice lookup takes only the first non-cancelled invoice linked to the
            // transaction.
            lSqlSting = "SELECT SdTransactions.DateCreated,SdTransactions.DateEffective,SdTransactions.ReservationID,SdTransactions.AccountID," + pSelectStr + "SdTransactions.Comments,SUM(SdTransactions.Amount),SdTransactions.UserID,SdTransactions.Cancel_TransactionID,SdTransactions.ForexCurrencyID,SUM(SdTransactions.ForexAmount),(SELECT Name FROM SdPosTabs WHERE SdPosTabs.PosTabID=SdTransactions.PosTabID),(SELECT TOP 1 InvoiceID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.TransactionID=SdTransactions.TransactionID AND SxInvoiceTransaction.IsCancelled=" + SdlDB.SQLBoolean(false) + "), SdTransactions.ChargedByUserID,(SELECT SdPosTabs.ExternalReservationID FROM SdPosTabs WHERE SdPosTabs.PosTabID = SdTransactions.PosTabID)" + pBankDateStr + " FROM SdTransactions WHERE " + pWhereStr;

            DataTable lDetDT = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(lSqlSting));
            // All currencies are loaded once, before the row loop, so each forex row can look up
            // its symbol without another server call.
            List<SdhCurrency> mCurrencies = SdlDB.DBServer.LoadAllCurrencies();

            foreach (var detRow in lDetDT.Rows)
            {
                // mCol restarts at 1 for every row; each write below moves it one column to the
                // right in the order set by printCashupHeader.
                mCol = 1;
                lOriginalUser = string.Empty;
                Date = SdlDB.SQLGetDateTime(((DataRow)detRow).ItemArray[0]);
                EffectiveDate = SdlDB.SQLGetDateTime(((DataRow)detRow).ItemArray[1]);
                ReservationID = SdlDB.SQLGetId(((DataRow)detRow).ItemArray[2]);
                AccountID = SdlDB.SQLGetId(((DataRow)detRow).ItemArray[3]);
                PaymentType = SdlDB.SQLGetString(((DataRow)detRow).ItemArray[4]);
                lComments = SdlDB.SQLGetString(((DataRow)detRow).ItemArray[5]);
                // For reversals the amount is negated, for example a reversed 150.00 charge is
                // shown and totalled as -150.00.
                Total = pReversals ? SdlDB.SQLGetDecimal(((DataRow)detRow).ItemArray[6]) * decimal.MinusOne : SdlDB.SQLGetDecimal(((DataRow)detRow).ItemArray[6]);
                lUserID = SdlDB.SQLGetId(((DataRow)detRow).ItemArray[7]);
                // ChangeReason here holds the display name of the transaction's user, which fills
                // the "User Name" column.
                ChangeReason = SdlCache.DisplayName(lUserID);
                lForeignCurrencyId = SdlDB.SQLGetId(((DataRow)detRow).ItemArray[9]);
                lTabName = SdlDB.SQLGetString(((DataRow)detRow).ItemArray[11]);
                lInvoiceID = SdlDB.SQLGetId(((DataRow)detRow).ItemArray[12]);
                lChargedByUserID = SdlDB.SQLGetId(((DataRow)detRow).ItemArray[13]);
                lExtResID = SdlDB.SQLGetId(((DataRow)detRow).ItemArray[14]);

                // BankDate is only read when the query selected column 15; otherwise it keeps its
                // empty start value for every row.
                if (!string.IsNullOrEmpty(pBankDateStr))
                {
                    DateTime lBankDate = SdlDB.SQLGetDateTime(((DataRow)detRow).ItemArray[15]);
                    BankDate = lBankDate.ToString("yyyy/MM/dd");
                }

                if (lChargedByUserID > 0)
                {
                    lOriginalUser = SdlCache.DisplayName(lChargedByUserID);
                }

                // A payment subtotal is written each time the payment name changes between
                // consecutive rows, so grouping depends on the query's ORDER BY.
                if (pIsPayment)
                {
                    if (PaymentType != PaymentTypeName)
                    {
                        // An empty PaymentTypeName means this is the first row, so there is no
                        // earlier group to close and only the group start row is recorded.
                        if (PaymentTypeName != "")
                        {
                            mExcel.setRowFontBold(mRow);
                            mExcel.setCellValue(mRow, 8, "Total " + PaymentTypeName);
                            // The subtotal sums column 9 from the group's first row through the
                            // row just above. For example, a group on rows 5 to 7 gets its total
                            // on row 8, and the next group starts on row 10 after the blank row.
                            mExcel.setCellFormula1(mRow, 9, "=Sum(" + mExcel.getCellName(lStartRow, 9) + ":" + mExcel.getCellName(mRow - 1, 9) + ")");
                            mRow++;
                            mRow++;
                            lStartRow = mRow;
                        }
                        else
                        {
                            lStartRow = mRow;
                        }
                        PaymentTypeName = PaymentType;
                    }
                }

                mExcel.setCellValue(mRow, mCol++, Date.ToString());
                mExcel.setCellValue(mRow, mCol++, EffectiveDate.Date.ToLongDateString());
                mExcel.setCellValue(mRow, mCol++, BankDate);
                if (ReservationID > 0)
                {
                    mExcel.setCellValue(mRow, mCol++, ReservationID.ToString());
                }
                else
                {
                    mExcel.setCellValue(mRow, mCol++, "");
                }
                mExcel.setCellValue(mRow, mCol++, lTabName.Trim());

                // Invoice and folio cells stay blank when no positive ID was found.
                mExcel.setCellValue(mRow, mCol++, lInvoiceID > 0 ? lInvoiceID.ToString() : "");

                mExcel.setCellValue(mRow, mCol++, PaymentType.Trim());

                mExcel.setCellValue(mRow, mCol++, lComments);

                mExcel.setCellValue(mRow, mCol++, Total);

                // The forex cell is only filled when the forex sum is non-zero. If the currency ID
                // is not found, an empty symbol is passed to the currency format.
                if (SdlDB.SQLGetDecimal(((DataRow)detRow).ItemArray[10]) != 0)
                {
                    SdhCurrency lForeignCurrency = SdlCache.GetCurrency(lForeignCurrencyId, mCurrencies);
                    lForeignCurrCode = lForeignCurrency != null ? lForeignCurrency.Symbol : "";
                    mExcel.setCellFormat(mRow, mCol, mExcel.getCurrencyFormat(lForeignCurrCode));
                    mExcel.setCellValue(mRow, mCol++, SdlDB.SQLGetDecimal(((DataRow)detRow).ItemArray[10]));
                }
                else
                {
                    mExcel.setCellValue(mRow, mCol++, string.Empty);
                }

                // Chooses the "Guest" text: with no reservation, account or external reservation,
                // it is "Casual Sale". A reservation without an external reservation uses the
                // reservation contact's title and surname. Any external reservation uses the tab
                // name. The remaining case, only an account, uses the account name.
                string lSaleAsStr = string.Empty;
                if (ReservationID <= 0 && AccountID <= 0 && lExtResID <= 0)
                {
                    lSaleAsStr = "Casual Sale";
                }
                else if (ReservationID > 0 && lExtResID <= 0)
                {
                    lSaleAsStr = SdlDB.DBServer.GetContactTitleSurname(SdlDB.DBServer.GetContactID(ReservationID));
                }
                else if (lExtResID > 0)
                {
                    lSaleAsStr = lTabName.Trim();
                }
                else
                {
                    lSaleAsStr = SdlDB.DBServer.GetAccountName(AccountID);
                }

                mExcel.setCellValue(mRow, mCol++, lSaleAsStr);
                mExcel.setCellValue(mRow, mCol++, ChangeReason);
                mExcel.setCellValue(mRow, mCol++, lOriginalUser);

                // Rows that carry a cancelling transaction ID are shown in red.
                if (SdlDB.SQLGetId(((DataRow)detRow).ItemArray[8]) > 0)
                {
                    mExcel.setRowFontColor(mRow, Color.Red);
                }

                Amount += Total;
                mRow++;
            }

            // Closes the last payment group, which the loop only closes when a new name appears.
            if (pIsPayment && PaymentTypeName != "")
            {
                mExcel.setRowFontBold(mRow);
                mExcel.setCellValue(mRow, 8, "Total " + PaymentTypeName);
                mExcel.setCellFormula1(mRow, 9, "=Sum(" + mExcel.getCellName(lStartRow, 9) + ":" + mExcel.getCellName(mRow - 1, 9) + ")");
                mRow++;
                mRow++;
            }
        }
        catch (Exception ex)
        {
            // Any failure is rethrown with this message and the original as inner exception; rows
            // already written stay on the sheet.
            throw new Exception("Could not load cashup transactions", ex);
        }

        return Amount;
    }

    /// <summary>
    /// Writes the 13 column titles on the current row and sets the alignment and width of each
    /// column, then moves to the next row. Column 9 is given the default currency format before its
    /// title is written, and columns 9 and 10 are right-aligned so amounts line up. The totals and
    /// subtotals elsewhere assume this layout, with Description in column 8 and Amount in column 9.
    /// </summary>
    private void printCashupHeader()
    {
        mCol = 1;
        mExcel.setCellValue(mRow, mCol++, "Capt Date");
        mExcel.setCellValue(mRow, mCol++, "Eff Date");
        mExcel.setCellValue(mRow, mCol++, "Bank Date");
        mExcel.setCellValue(mRow, mCol++, "Folio");
        mExcel.setCellValue(mRow, mCol++, "Table");
        mExcel.setCellValue(mRow, mCol++, "Invoice");
        mExcel.setCellValue(mRow, mCol++, "Name");
        mExcel.setCellValue(mRow, mCol++, "Description");
        mExcel.setColFormat(mCol, mExcel.getCurrencyFormat());
        mExcel.setCellValue(mRow, mCol++, "Amount");
        mExcel.setCellValue(mRow, mCol++, "Forex Amount");
        mExcel.setCellValue(mRow, mCol++, "Guest");
        mExcel.setCellValue(mRow, mCol++, "User Name");
        mExcel.setCellValue(mRow, mCol++, "Original User");

        mExcel.setRowFontBold(mRow);
        mCol = 1;
        mExcel.setColAlignment(mCol++, HorizontalAlignment.Left);
        mExcel.setColAlignment(mCol++, HorizontalAlignment.Left);
        mExcel.setColAlignment(mCol++, HorizontalAlignment.Left);
        mExcel.setColAlignment(mCol++, HorizontalAlignment.Left);
        mExcel.setColAlignment(mCol++, HorizontalAlignment.Left);
        mExcel.setColAlignment(mCol++, HorizontalAlignment.Left);
        mExcel.setColAlignment(mCol++, HorizontalAlignment.Left);
        mExcel.setColAlignment(mCol++, HorizontalAlignment.Left);
        mExcel.setColAlignment(mCol++, HorizontalAlignment.Right);
        mExcel.setColAlignment(mCol++, HorizontalAlignment.Right);
        mExcel.setColAlignment(mCol++, HorizontalAlignment.Left);
        mExcel.setColAlignment(mCol++, HorizontalAlignment.Left);
        mExcel.setColAlignment(mCol++, HorizontalAlignment.Left);

        mCol = 1;
        mExcel.setColWidth(mCol++, 18);
        mExcel.setColWidth(mCol++, 10);
        mExcel.setColWidth(mCol++, 10);
        mExcel.setColWidth(mCol++, 8);
        mExcel.setColWidth(mCol++, 8);
        mExcel.setColWidth(mCol++, 6);
        mExcel.setColWidth(mCol++, 30);
        mExcel.setColWidth(mCol++, 30);
        mExcel.setColWidth(mCol++, 18);
        mExcel.setColWidth(mCol++, 10);
        mExcel.setColWidth(mCol++, 30);
        mExcel.setColWidth(mCol++, 10);
        mExcel.setColWidth(mCol++, 10);
        mRow++;
    }

    /// <summary>
    /// Builds the filter for all member cash-ups of consolidated number pCashUpID and writes the
    /// report sections in a fixed order, each followed by its total.
    /// </summary>
    private void ConsolidatedReport(int pCashUpID, int pUserID)
    {
        string CashupWhereStr = "";
        string tConsCashUpID = "";
        List<int> lIds = getConsCashUpIDs(pCashUpID);
        if (lIds.Count > 0)
        {
            // Joins the member IDs into an IN list. For example, 12 and 15 give "12 ,15 ,", and
            // removing the last character leaves "12 ,15 ".
            for (int i = 0; i < lIds.Count; i++)
            {
                tConsCashUpID = tConsCashUpID + lIds[i].ToString() + " ,";
            }
            tConsCashUpID = tConsCashUpID.Remove(tConsCashUpID.Length - 1, 1);
            CashupWhereStr = " AND SdTransactions.CashUpNumber IN ( " + tConsCashUpID + " ) ";
        }
        else
        {
            // When no members are linked to this number, the filter comes from getNewCashupString
            // for active transactions instead.
            CashupWhereStr = getNewCashupString("AND", "SdTransactions", -1, TranType.Active);
        }
        mRow = mExcel.setHeader("Consolidated Cash Up " + pCashUpID.ToString() + " - " + getCashUpDate(pCashUpID, true).ToShortDateString() + " - " + SdlCache.DisplayName(pUserID));
        printCashupHeader();

        // With ExcludeCheckBox checked, only payments are printed, and the sales, postings, levies
        // and expenses sections are skipped.
        if (!ExcludeCheckBox.Checked)
        {
            // The sales and postings conditions are exact opposites, so every charge row falls
            // into exactly one of the two sections.
            decimal lTotalCharges = printCashupCharges(CashupWhereStr + " AND (SdTransactions.ReservationID IS NULL OR SdTransactions.PosTabID IS NULL)");
            printCashupTotals("Total Sales", lTotalCharges, Color.Green);

            decimal SalesPostingsCharges = printCashupCharges(CashupWhereStr + " AND SdTransactions.ReservationID IS NOT NULL AND SdTransactions.PosTabID IS NOT NULL");
            printCashupTotals("Total Postings", SalesPostingsCharges, Color.Green);

            decimal lTotalLevies = printCashupLevies(CashupWhereStr);
            printCashupTotals("Total Levies", lTotalLevies, Color.Green);

            // The combined total adds the three returned amounts, for example 1000 in sales, 200
            // in postings and 50 in levies give 1250.
            printCashupTotals("Sales + Postings + Levies", lTotalCharges + SalesPostingsCharges + lTotalLevies, Color.Green);

            decimal lTotalExpenses = printCashupExpenses(CashupWhereStr);
            printCashupTotals("Total Expenses", lTotalExpenses, Color.Orange);
        }

        decimal lTotalPayments = printCashupPayments(CashupWhereStr);
        printCashupTotals("Total Payments", lTotalPayments, Color.Blue);
    }

    /// <summary>
    /// Cashes up each checked user and links all successful cash-ups under one new consolidated
    /// number. It stops when the access check fails, while any POS tab is still open, or when the
    /// user cancels the confirmation. The confirmation lists names only when not every user is
    /// checked.
    /// </summary>
    private void ConsolidatedButton_Click(object sender, EventArgs e)
    {
        if (!SdlCache.ActiveUserMayExecute(301, this as IWin32Window))
        {
            return;
        }

        if (SdlDB.DBServer.CountRows("SdPOSTabs", "WHERE Closed=" + SdlDB.SQLBoolean(false)) > 0)
        {
            MessageBox.Show(this, "There are open tables in POS.\nPlease close the tables before continuing.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            return;
        }

        if (UsersListView.CheckedItems.Count > 0)
        {
            string lMessage = string.Empty;
            if (UsersListView.CheckedItems.Count == UsersListView.Items.Count)
            {
                lMessage = "This will consolidate all outstanding users in one cash-up:";
            }
            else
            {
                lMessage = "This will consolidate the following selected users in one cash-up:";
                for (int i = 0; i < UsersListView.CheckedItems.Count; i++)
                {
                    lMessage += "\r\n" + SdlCache.GetUserFirstLastName((int)UsersListView.CheckedItems[i].Tag);
                }
            }
            if (MessageBox.Show(lMessage + "\r\n\r\nNOTE: Once action is performed it cannot be reversed.", "", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) != DialogResult.OK)
            {
                return;
            }
        }
        bool HasError = false;
        int lUserId = -1;
        int lSuccessCash = 0;
        int LastCashUpID = -1;
        int lPosCashUpID = -1;
        int NewConsID = -1;
        DateTime CashUpDateTime = DateTime.Now;
        // The button stays disabled after this point and is not re-enabled within this method.
        ConsolidatedButton.Enabled = false;

        for (int i = 0; i < UsersListView.CheckedItems.Count; i++)
        {
            lPosCashUpID = -1;
            lUserId = (int)UsersListView.CheckedItems[i].Tag;
            // The loop stops at the first failed cash-up; cash-ups already done before it stay
            // done and linked.
            if (doCashUp(lUserId, out lPosCashUpID))
            {
                if (lPosCashUpID > 0)
                {
                    lSuccessCash++;
                    LastCashUpID = lPosCashUpID;
                    // The consolidated number is created only when the first cash-up returns a
                    // positive ID, so no number is made if no cash-up succeeds. All links share
                    // CashUpDateTime.
                    if (NewConsID <= 0)
                    {
                        NewConsID = getNewConsID();
                    }
                    addConsolidatedID(NewConsID, lPosCashUpID, CashUpDateTime);
                }
            }
            else
            {
                HasError = true;
                break;
            }
        }

        DialogResult QuestionDialog = DialogResult.No;
        bool ShowHistory = false;
        // Terminal printing is offered only for application value 2048 with a POS terminal and no
        // error. Otherwise, whenever a consolidated number exists, runReport is called with the
        // last member cash-up ID, even after an error.
        if ((int)SdlDB.CurrentApp == 2048 && mPosTerm != null && !HasError)
        {
            if (SdlCache.ActiveTerminal.PrintLocalCashup)
            {
                QuestionDialog = DialogResult.Yes;
                MessageBox.Show("The Print local setting is on, printing will complete once you close the cashup form", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else
            {
                QuestionDialog = MessageBox.Show("Would you like to print the report at the terminal printer?", "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            }

            if (QuestionDialog == DialogResult.Yes)
            {
                List<string> localPosCashup = new List<string>();
                ListView lList = new ListView();
                lList = loadPerUserCashUp(NewConsID, mUserID, true);
                if (NewConsID > 0)
                {
                    PrintCashUpDisplay(mUserID, NewConsID, true);
                }

                localPosCashup.AddRange(TerminalPrinterCashup(lList, true));

                if (localPosCashup.Count > 0)
                {
                    // With local printing on, the lines are stored under the last cash-up ID
                    // instead of being sent now; otherwise they go to the terminal printer and, on
                    // success, an activity is logged.
                    if (SdlCache.ActiveTerminal.PrintLocalCashup)
                    {
                        PosLocalCahsups.Add(LastCashUpID, localPosCashup);
                    }
                    else
                    {
                        if (SdlDB.DBServer.PrintPosCashUp(mPosTerm, localPosCashup))
                        {
                            SdlDB.DBServer.AddActivity("User Printed POS Consolidated Cash Up " + NewConsID.ToString(), ActivityCategory.Ui, -1, SdlCache.ActiveUserID);
                        }
                    }
                }
                ShowHistory = true;
            }
            else if (NewConsID > 0)
            {
                runReport(SdlCache.ActiveUser.UserID, LastCashUpID, false);
                //also set the screens to show the reports
                ShowHistory = true;
            }
        }
        else if (NewConsID > 0)
        {
            runReport(SdlCache.ActiveUser.UserID, LastCashUpID, false);
            //also set the screens to show the reports
            ShowHistory = true;
        }

        // Turns on the history view and fixes the list size so the new cash-up appears there.
        if (ShowHistory)
        {
            HistoryCheckBox.Checked = true;
            CashupListView.MaximumSize = new Size(645, 165);
            CashupListView.MinimumSize = new Size(645, 165);
        }
        mSummarisedAsked = false;
    }

    /// <summary>
    /// Adds one row to SxConsCashup that links member cash-up pCashUpID to consolidated number
    /// pConsCashUpID, using a new sequence value as LinkID and the active user as the one who
    /// cashed up. It returns without writing when the database is inactive or either ID is not
    /// positive. Any exception is discarded, so a failed insert leaves no row and shows nothing.
    /// </summary>
    private void addConsolidatedID(int pConsCashUpID, int pCashUpID, DateTime pDate)
    {
        int lNextId = -1;
        if (!SdlDB.Active)
        {
            return;
        }
        if (pConsCashUpID <= 0)
        {
            return;
        }
        if (pCashUpID <= 0)
        {
            return;
        }
        try
        {
            lNextId = SdlDB.DBServer.GetnextValueSequence("SxConsCashup");

            string lRecordAdd = "INSERT INTO SxConsCashup (LinkID,ConsCashUpNumber,CashUpNumber,CashUp_UserID,DateCashedUp) VALUES (" + SdlDB.SQLSetIdStr(lNextId) + "," + SdlDB.SQLSetIdStr(pConsCashUpID) + "," + SdlDB.SQLSetIdStr(pCashUpID) + "," + SdlDB.SQLSetIdStr(SdlCache.ActiveUser.UserID) + ",@DateCashedUp)";
            List<BelraBex.Structs.DBParam> lParams = new List<BelraBex.Structs.DBParam>();
            // The date is passed as a typed DateTime parameter rather than put into the SQL text.
            lParams.Add(new BelraBex.Structs.DBParam { Name = "@DateCashedUp", DBType = DbType.DateTime, Value = pDate });
            SdlDB.DBServer.SetDataSet2(lRecordAdd, lParams);
        }
        catch { }
    }

    /// <summary>
    /// True when pCashUpID is linked as a member of some consolidated cash-up; false when the
    /// database is inactive or the ID is not positive.
    /// </summary>
    private bool isConsolidatedCashup(int pCashUpID)
    {
        if (!SdlDB.Active)
        {
            return false;
        }
        if (pCashUpID <= 0)
        {
            return false;
        }

        return SdlDB.DBServer.CountRows("SxConsCashup", "WHERE CashUpNumber=" + pCashUpID.ToString()) > 0;
    }

    /// <summary>
    /// Returns the member cash-up numbers linked to consolidated number pCashUpID, or an empty list
    /// when the database is inactive or none are linked. Query errors are rethrown, wrapped in an
    /// exception.
    /// </summary>
    private List<int> getConsCashUpIDs(int pCashUpID)
    {
        List<int> lConsIDs = new List<int>();
        string lSQLStr = "";
        if (!SdlDB.Active)
        { return lConsIDs; }

        try
        {
            lSQLStr = "SELECT CashUpNumber FROM SxConsCashup WHERE ConsCashUpNumber=" + pCashUpID.ToString();

            DataTable lCash = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(lSQLStr));
            foreach (var cashupRow in lCash.Rows)
            {
                lConsIDs.Add(Convert.ToInt32(((DataRow)cashupRow).ItemArray[0]));
            }
        }
        catch (Exception ex)
        {
            throw new Exception("Could not get IDs", ex);
        }

        return lConsIDs;
    }

    /// <summary>
    /// Reverse lookup: the consolidated number that member cash-up pCashUpID belongs to, taken from
    /// the first matching row, or -1 when none is found or the database is inactive.
    /// </summary>
    private int getConsCashUpID(int pCashUpID)
    {
        int lReturnId = -1;
        string lSQLStr = "";
        if (!SdlDB.Active)
        { return lReturnId; }

        try
        {
            lSQLStr = "SELECT ConsCashUpNumber FROM SxConsCashup WHERE CashUpNumber=" + pCashUpID.ToString();

            DataTable lCash = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(lSQLStr));
            if (lCash.Rows.Count > 0)
            {
                lReturnId = Convert.ToInt32(lCash.Rows[0].ItemArray[0]);
            }
        }
        catch (Exception ex)
        {
            throw new Exception("Could not get IDs", ex);
        }

        return lReturnId;
    }

    private void SuhCashUp_Load(object sender, EventArgs e)
    {
        // The management button shows for super users or when ActiveUserMayExecute(1000) succeeds.
        CashUpManagementButton.Visible = SdlCache.ActiveUser.IsSuperUser || SdlCache.ActiveUserMayExecute(1000);

        DateTime lDate = DateTime.Today;
        // The history range defaults to yesterday through today, and the same values are copied
        // into the history fields.
        StartDateTimePicker.Value = lDate.AddDays(-1);
        EndDateTimePicker.Value = lDate;
        mHistoryStartDate = StartDateTimePicker.Value;
        mHistoryEndDate = EndDateTimePicker.Value;
    }

    private void ExcludeCheckBox_CheckedChanged(object sender, EventArgs e)
    {
        DisplayGroupBox.Visible = !ExcludeCheckBox.Checked;
        // Reloads the current user's transactions: with -1 while mCashUpID is negative, or for
        // that cash-up when it is positive. Nothing reloads with no user or with mCashUpID zero.
        if (mUserID > 0 && mCashUpID < 0)
        {
            loadTransactions(mUserID, -1);
        }
        else if (mUserID > 0 && mCashUpID > 0)
        {
            loadTransactions(mUserID, mCashUpID);
        }
    }

    private void SummaryRadioButton_CheckedChanged(object sender, EventArgs e)
    {
        // Same reload rule as the exclude checkbox, so switching the display mode refreshes the
        // current view.
        if (mUserID > 0 && mCashUpID < 0)
        {
            loadTransactions(mUserID, -1);
        }
        else if (mUserID > 0 && mCashUpID > 0)
        {
            loadTransactions(mUserID, mCashUpID);
        }
    }

    private void CashUpNoTextBox_TextChanged(object sender, EventArgs e)
    {
        // mIgnore is set while ClearButton resets the controls, so the reset does not trigger a
        // reload here.
        if (mIgnore)
            return;

        try
        {
            // Empty text clears the search to -1 and reloads. Text that is not a whole number also
            // sets -1 but returns without reloading.
            mCashUpSearchID = string.IsNullOrEmpty(CashUpNoTextBox.Text) ? -1 : Convert.ToInt32(CashUpNoTextBox.Text);
        }
        catch
        {
            mCashUpSearchID = -1;
            return;
        }
        loadHistory();
    }

    /// <summary>
    /// The history search follows the chosen user (-1 for all users).
    /// </summary>
    private void UserComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Skips the update during a programmatic reset or when nothing is selected.
        if (mIgnore || UserComboBox.SelectedItem == null)
            return;
        SdlCache.ComboStruct lUser = (SdlCache.ComboStruct)UserComboBox.SelectedItem;
        mUserIDSearch = lUser.mID;
        mUserIDSearchDesc = lUser.mDesc;
        loadHistory();
    }

    private void ClearButton_Click(object sender, EventArgs e)
    {
        // mIgnore surrounds the text and combo resets so their handlers do not each reload; a
        // single loadHistory runs at the end.
        mIgnore = true;
        mCashUpSearchID = -1;
        CashUpNoTextBox.Text = "";
        mUserIDSearch = -1;
        mUserIDSearchDesc = " < ALL > ";
        UserComboBox.SelectedItem = new SdlCache.ComboStruct() { mID = -1, mDesc = " < ALL > " };
        mIgnore = false;
        // The dates are reset to yesterday through today, the same defaults used on load.
        DateTime dateTime = DateTime.Today;
        StartDateTimePicker.Value = dateTime.AddDays(-1);
        EndDateTimePicker.Value = DateTime.Today;
        loadHistory();
    }
  }
}
