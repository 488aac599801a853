/*
 * Writes tax-summary sections and a covers report into a spreadsheet through mExcelView, using the
 * shared cursor mRow/mCol as the write position. Each section printer takes a SQL WHERE fragment
 * and appends one filter per cached item (product type, levy, payment type or expense type). It
 * then asks a tax-amount helper for the count, gross, net and VAT over mStartDate..mEndDate, and
 * writes one row per item followed by a bold total row. Every printer leaves mRow two rows below
 * what it wrote, so the sections can be called one after another without overwriting each other.
 * Covers runs its own date-parameterised query over POS tabs and writes one row per tab, with
 * subtotals and a grand total.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

using JalvaVel;
using DorraVan;
using static BelraBex.Structs;

namespace ZenviDex
{
    using JalvaVel.LordaliaWCF;
    public partial class SuhExcelForm : FormTemplate
    {
        /// <summary>
        /// Writes one row per product type that has transactions and then a bold "Total of
        /// Products" row. Nothing at all is written when SdlCache.ProductTypes is null. pWhereStr
        /// must be a condition that the fragments built here can extend with " AND ...".
        /// </summary>
        private void printProductTypes(string pWhereStr)
        {            
            string iStr = "";
            int number = 0;
            int numberTotal = 0;
            decimal totalAmount = 0;
            decimal totalAmountExl = 0;
            decimal totalVat = 0;
            decimal totalAmountEnd = 0;
            decimal totalAmountExlEnd = 0;
            decimal totalVatEnd = 0;
            // Column layout for every row and total in these sections: 1 name, 2 count, 3 amount,
            // 4 amount excluding tax, 5 VAT.
            if (SdlCache.ProductTypes != null)
            {
                mCol = 1;
                foreach (var productType in SdlCache.ProductTypes)
                {
                    // The Transactions and DepartmentalSumByProdType reports filter through a
                    // sub-select on SdlProducts. The other reports reference
                    // SdlProducts.ProductTypeID directly, so their pWhereStr must already bring
                    // that table into scope.
                    if (mReportName == ReportName.Transactions || mReportName == ReportName.DepartmentalSumByProdType)
                    {
                        // With the main-category option, a transaction counts under its product's
                        // own type only. Example: a product of type 7 whose transaction has
                        // CategoryID 3 is counted under type 7.
                        if (UseMainCategoryCheckBox.Checked)
                        {
                            iStr = pWhereStr + " AND SdTransactions.ProductID IN (SELECT ProductID FROM SdlProducts WITH (NOLOCK) WHERE ProductTypeID = " + productType.ProductTypeID.ToString() + ")";
                        }
                        else
                        {
                            iStr = pWhereStr + " AND SdTransactions.ProductID IN (SELECT ProductID FROM SdlProducts WITH (NOLOCK) WHERE (((SdTransactions.CategoryID IS NULL) AND (SdlProducts.ProductTypeID = " + productType.ProductTypeID.ToString() + ")) OR ((SdTransactions.CategoryID IS NOT NULL) AND (SdTransactions.CategoryID = " + productType.ProductTypeID.ToString() + "))))";
                        }
                    }
                    else
                    {
                        if (checkBoxShowUnderMain.Checked)
                        {
                            iStr = pWhereStr + " AND SdlProducts.ProductTypeID = " + productType.ProductTypeID.ToString();
                        }
                        else
                        {
                            iStr = pWhereStr + " AND (((SdTransactions.CategoryID IS NULL) AND (SdlProducts.ProductTypeID = " + productType.ProductTypeID.ToString() + ")) OR ((SdTransactions.CategoryID IS NOT NULL) AND (SdTransactions.CategoryID = " + productType.ProductTypeID.ToString() + ")))";
                        }
                    }

                    // The helper gets the complete filter for this type and returns its results
                    // through the out parameters. Those values replace the previous iteration's
                    // results instead of adding to them.
                    getTaxAmount(mStartDate, mEndDate, iStr, out number, out totalAmount, out totalAmountExl, out totalVat);

                    // Types with no transactions are skipped, so they produce neither a row nor a
                    // contribution to the totals.
                    if (number != 0)
                    {
                        // mCol++ moves to column 2 before the alignment call, so the left
                        // alignment applies to the count cell and not to the name.
                        mExcelView.setCellValue(mRow, mCol++, productType.Name);
                        mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Left);
                        mExcelView.setCellValue(mRow, mCol++, number);
                        mExcelView.setCellValue(mRow, mCol++, totalAmount);
                        mExcelView.setCellValue(mRow, mCol++, totalAmountExl);
                        mExcelView.setCellValue(mRow, mCol++, totalVat);
                        totalAmountEnd += totalAmount;
                        totalAmountExlEnd += totalAmountExl;
                        totalVatEnd += totalVat;
                        numberTotal += number;
                        // Resetting mCol to 1 after each printed row means the next row, and the
                        // total row, start at column 1 again.
                        mCol = 1;
                        mRow++;
                    }
                }
                // The total row is written even when no type produced a row; in that case it shows
                // zero in every column.
                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow, mCol++, "Total of Products");
                mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Left);
                mExcelView.setCellValue(mRow, mCol++, numberTotal);
                mExcelView.setCellValue(mRow, mCol++, totalAmountEnd);
                mExcelView.setCellValue(mRow, mCol++, totalAmountExlEnd);
                mExcelView.setCellValue(mRow, mCol++, totalVatEnd);
                // The second increment leaves a blank row between this section and whatever is
                // written next.
                mRow++;
                mRow++;
            }
        }

        /// <summary>
        /// Same pattern as the product-type section, but each levy is matched on
        /// SdTransactions.LevyID and the section closes with a "Total Levies" row.
        /// </summary>
        private void printLevies(string pWhereStr)
        {
            string iStr = "";
            int number = 0;
            int numberTotal = 0;
            decimal totalAmount = 0;
            decimal totalAmountExl = 0;
            decimal totalVat = 0;
            decimal totalAmountEnd = 0;
            decimal totalAmountExlEnd = 0;
            decimal totalVatEnd = 0;
            if (SdlCache.Levies != null)
            {
                mCol = 1;
                foreach (var levy in SdlCache.Levies)
                {
                    iStr = pWhereStr + " AND SdTransactions.LevyID = " + levy.mLevyID.ToString();

                    getTaxAmount(mStartDate, mEndDate, iStr, out number, out totalAmount, out totalAmountExl, out totalVat);

                    if (number != 0)
                    {
                        mExcelView.setCellValue(mRow, mCol++, levy.mName);
                        mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Left);
                        mExcelView.setCellValue(mRow, mCol++, number);
                        mExcelView.setCellValue(mRow, mCol++, totalAmount);
                        mExcelView.setCellValue(mRow, mCol++, totalAmountExl);
                        mExcelView.setCellValue(mRow, mCol++, totalVat);
                        totalAmountEnd += totalAmount;
                        totalAmountExlEnd += totalAmountExl;
                        totalVatEnd += totalVat;
                        numberTotal += number;
                        mCol = 1;
                        mRow++;
                    }
                }
                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow, mCol++, "Total Levies");
                mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Left);
                mExcelView.setCellValue(mRow, mCol++, numberTotal);
                mExcelView.setCellValue(mRow, mCol++, totalAmountEnd);
                mExcelView.setCellValue(mRow, mCol++, totalAmountExlEnd);
                mExcelView.setCellValue(mRow, mCol++, totalVatEnd);
                mRow++;
                mRow++;
            }
        }

        /// <summary>
        /// The single-argument form passes false, so by default the payment amounts come from
        /// getBankDateTaxAmount.
        /// </summary>
        private void printPaymentTypes(string pWhereStr)
        {
            printPaymentTypes(pWhereStr, false);
        }

        /// <summary>
        /// useSelectedDate chooses the helper. When true, getTaxAmount is used, as for products and
        /// levies. When false, getBankDateTaxAmount is used. Both receive the same date range and
        /// filter.
        /// </summary>
        private void printPaymentTypes(string pWhereStr, bool useSelectedDate)
        {
            string iStr = "";
            int number = 0;
            int numberTotal = 0;
            decimal totalAmount = 0;
            decimal totalAmountExl = 0;
            decimal totalVat = 0;
            decimal totalAmountEnd = 0;
            decimal totalAmountExlEnd = 0;
            decimal totalVatEnd = 0;
            if (SdlCache.Payments != null)
            {
                mCol = 1;
                foreach (var payment in SdlCache.Payments)
                {
                    // Each payment type is matched on SdTransactions.PaymentTypeID and appended to
                    // the caller's condition.
                    iStr = pWhereStr + " AND SdTransactions.PaymentTypeID = " + payment.PaymentTypeID.ToString();

                    if (useSelectedDate)
                    {
                        getTaxAmount(mStartDate, mEndDate, iStr, out number, out totalAmount, out totalAmountExl, out totalVat);
                    }
                    else
                    {
                        getBankDateTaxAmount(mStartDate, mEndDate, iStr, out number, out totalAmount, out totalAmountExl, out totalVat);
                    }

                    if (number != 0)
                    {
                        mExcelView.setCellValue(mRow, mCol++, payment.Name);
                        mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Left);
                        mExcelView.setCellValue(mRow, mCol++, number);
                        mExcelView.setCellValue(mRow, mCol++, totalAmount);
                        mExcelView.setCellValue(mRow, mCol++, totalAmountExl);
                        mExcelView.setCellValue(mRow, mCol++, totalVat);
                        totalAmountEnd += totalAmount;
                        totalAmountExlEnd += totalAmountExl;
                        totalVatEnd += totalVat;
                        numberTotal += number;
                        mCol = 1;
                        mRow++;
                    }
                }
                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow, mCol++, "Total Payments");
                mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Left);
                mExcelView.setCellValue(mRow, mCol++, numberTotal);
                mExcelView.setCellValue(mRow, mCol++, totalAmountEnd);
                mExcelView.setCellValue(mRow, mCol++, totalAmountExlEnd);
                mExcelView.setCellValue(mRow, mCol++, totalVatEnd);
                mRow++;
                mRow++;
            }
        }

        /// <summary>
        /// The single-argument form passes false, so by default the expense amounts come from
        /// getDateEffectiveTaxAmount.
        /// </summary>
        private void printExpenses(string pWhereStr)
        {
            printExpenses(pWhereStr, false);
        }

        /// <summary>
        /// Follows the same row and total layout as the other sections. When useSelectedDate is
        /// false, amounts come from getDateEffectiveTaxAmount instead of getTaxAmount.
        /// </summary>
        private void printExpenses(string pWhereStr, bool useSelectedDate)
        {
            string iStr = "";
            int number = 0;
            int numberTotal = 0;
            decimal totalAmount = 0;
            decimal totalAmountExl = 0;
            decimal totalVat = 0;
            decimal totalAmountEnd = 0;
            decimal totalAmountExlEnd = 0;
            decimal totalVatEnd = 0;
            if (SdlCache.ExpenseTypes != null)
            {
                mCol = 1;
                foreach (var expense in SdlCache.ExpenseTypes)
                {
                    iStr = pWhereStr + " AND SdTransactions.ExpenseTypeID = " + expense.ExpenseTypeID.ToString();
                    if (useSelectedDate)
                    {
                        getTaxAmount(mStartDate, mEndDate, iStr, out number, out totalAmount, out totalAmountExl, out totalVat);
                    }
                    else
                    {
                        getDateEffectiveTaxAmount(mStartDate, mEndDate, iStr, out number, out totalAmount, out totalAmountExl, out totalVat);
                    }

                    // Unlike the other sections, rows here are filtered on VAT and not on count.
                    // An expense type with transactions but zero VAT is left out of both its row
                    // and the totals, and one with negative VAT is included.
                    if(totalVat != 0)
                    {
                        mExcelView.setCellValue(mRow, mCol++, expense.Name);
                        mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Left);
                        mExcelView.setCellValue(mRow, mCol++, number);
                        mExcelView.setCellValue(mRow, mCol++, totalAmount);
                        mExcelView.setCellValue(mRow, mCol++, totalAmountExl);
                        mExcelView.setCellValue(mRow, mCol++, totalVat);
                        totalAmountEnd += totalAmount;
                        totalAmountExlEnd += totalAmountExl;
                        totalVatEnd += totalVat;
                        numberTotal += number;
                        mCol = 1;
                        mRow++;
                    }
                }
                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow, mCol++, "Total Expenses ");
                mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Left);
                mExcelView.setCellValue(mRow, mCol++, numberTotal);
                mExcelView.setCellValue(mRow, mCol++, totalAmountEnd);
                mExcelView.setCellValue(mRow, mCol++, totalAmountExlEnd);
                mExcelView.setCellValue(mRow, mCol++, totalVatEnd);
                mRow++;
                mRow++;
            }
        }

        /// <summary>
        /// Writes a single bold "Deposits Applied" row. It is written even when the count is zero.
        /// </summary>
        private void printDepositsApplied()
        {
            int number = 0;
            decimal totalAmount = 0;
            decimal totalAmountExl = 0;
            decimal totalVat = 0;

            // The filter is built only from the deposit condition and does not include a caller's
            // WHERE fragment. The leading " AND " matches the form of the fragments the other
            // sections pass to the same helper.
            string iStr = " AND " + SdlCache.GetIsDepositString("SdTransactions");
            mCol = 1;

            // getTaxAmount is used here, whereas the "Deposits Received" row uses
            // getBankDateTaxAmount with the same filter. The two rows therefore differ only in
            // which helper selects the transactions for the date range.
            getTaxAmount(mStartDate, mEndDate, iStr, out number, out totalAmount, out totalAmountExl, out totalVat);
            
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow, mCol++, "Deposits Applied");
            mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, number);
            mExcelView.setCellValue(mRow, mCol++, totalAmount);
            mExcelView.setCellValue(mRow, mCol++, totalAmountExl);
            mExcelView.setCellValue(mRow, mCol++, totalVat);
            mRow++;
            mRow++;
        
        }

        /// <summary>
        /// Writes a single bold "Deposits Received" row, laid out like "Deposits Applied" but with
        /// its amounts taken from getBankDateTaxAmount.
        /// </summary>
        private void printDepositsReceived()
        {
            int number = 0;
            decimal totalAmount = 0;
            decimal totalAmountExl = 0;
            decimal totalVat = 0;

            string iStr = " AND " + SdlCache.GetIsDepositString("SdTransactions");
            mCol = 1;

            getBankDateTaxAmount(mStartDate, mEndDate, iStr, out number, out totalAmount, out totalAmountExl, out totalVat);

            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow, mCol++, "Deposits Received");
            mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, number);
            mExcelView.setCellValue(mRow, mCol++, totalAmount);
            mExcelView.setCellValue(mRow, mCol++, totalAmountExl);
            mExcelView.setCellValue(mRow, mCol++, totalVat);
            mRow++;
            mRow++;
        }

        private void CasualSalesSum()
        {
        }

        /// <summary>
        /// Writes the covers report: a header, one row per POS tab created within the date range,
        /// and a bold subtotal row whenever the next tab's date differs. When more than one
        /// subtotal was written, a grand total follows. If the query returns no rows, only the
        /// header and the description lines are written.
        /// </summary>
        private void Covers()
        {
            string iStr = "";
            int number = 0;
            decimal totalAmount = 0;
            decimal totalAmountExl = 0;
            decimal totalVat = 0;
            decimal totalExpenses = 0;
            decimal totalPayments = 0;
            int totalCovers = 0;
            decimal totalAmountEnd = 0;
            decimal totalAmountExlEnd = 0;
            decimal totalVatEnd = 0;
            decimal totalExpensesEnd = 0;
            decimal totalPaymentsEnd = 0;
            int totalCoversEnd = 0;
            decimal totalAverageAmount = 0;
            decimal totalAverageAmountEnd = 0;

            // The header and the report name are written first, starting at the current mRow/mCol.
            // The description lines follow at the column those calls leave in mCol.
            printEstHeaderInfo();
            printReportName("Covers Report for " + mStartDate.ToString("dd/MM/yyyy") + " to " + mEndDate.ToString("dd/MM/yyyy"));
            mExcelView.setCellValue(mRow, mCol, "This report generates a list of all recorded covers of POS tables.");
            mRow++;
            mExcelView.setCellValue(mRow, mCol, "The effective date of the sale must fall between the user specified time period. Included are the dates of the sales, ");
            mRow++;
            // mRow++ inside the call, followed by the next line, leaves one blank row before the
            // column headers.
            mExcelView.setCellValue(mRow++, mCol, "the product sold, the transaction description, amounts and the user.");
            mRow++;

            printCoversHeader();


            try
            {
                //The sql is modified to correctly pickup tables during split bill sittuation
                //We pickup those when transactions with empty POSTerminalIDs are not cancelled and the POSTerminalID or TerminalID of the transaction are linked to the POS Tab
                iStr = "SELECT P.Name,(P.Open_POSTerminalID) AS Terminal,P.DateCreated,P.Covers,(SELECT SUM(Amount) FROM SdTransactions WITH (NOLOCK) WHERE SdTransactions.PosTabID=P.PosTabId AND SdTransactions.ProductID IS NOT NULL AND Cancel_TransactionID IS NULL) AS Amount,(SELECT SUM(Amount - Tax1) FROM SdTransactions WITH (NOLOCK) WHERE SdTransactions.PosTabID=P.PosTabId AND SdTransactions.ProductID IS NOT NULL AND Cancel_TransactionID IS NULL) AS AmountExcl,(SELECT SUM(Amount) FROM SdTransactions WITH (NOLOCK) WHERE SdTransactions.PosTabID=P.PosTabId AND SdTransactions.ExpenseTypeID IS NOT NULL AND Cancel_TransactionID IS NULL) AS Expenses,(SELECT SUM(Amount) FROM SdTransactions WITH (NOLOCK) WHERE SdTransactions.PosTabID=P.PosTabId AND SdTransactions.PaymentTypeID IS NOT NULL AND Cancel_TransactionID IS NULL) AS Payments,(SELECT ISNULL(FirstName,'') + ' ' + ISNULL(LastName,'') FROM " + SdlCache.GetSharedTableName("SdUsers") + " U (NOLOCK) WHERE U.UserID=P.UserID) AS UserName,(SELECT PR.Name FROM SdlPOSRevenueCentres PR (NOLOCK) WHERE PR.POSRevenueId =  (SELECT RevGroup FROM SdPOSTerminals PTS WHERE PTS.TerminalNo = P.Open_POSTerminalID)) AS RevenueCentre FROM SdPosTabs P WITH (NOLOCK) " +
                    "LEFT OUTER JOIN SdTransactions T WITH (NOLOCK) ON P.PosTabID = T.PosTabID " +
                    "WHERE (P.DateCreated >= @StartDate AND P.DateCreated <= @EndDate) " +
                    "AND T.Cancel_TransactionID IS NULL " +
                    "AND P.IsDeleted = " + SdlDB.SQLBoolean(false) + " " +
                    "AND (((T.POSTerminalIDs IS NOT NULL) AND (T.POSTerminalIDs IN (SELECT TerminalNo FROM SdPOSTerminals))) OR ((T.POSTerminalIDs IS NULL) AND (T.TerminalID IS NOT NULL) AND (T.TerminalID IN(SELECT TerminalNo FROM SdPOSTerminals))) " +
                    "OR ((T.POSTerminalIDs IS NULL) AND (T.TerminalID IS NULL) AND (P.Open_POSTerminalID IN(SELECT TerminalNo FROM SdPOSTerminals)))) " +
                    "GROUP BY P.PosTabID, P.Name, P.Open_POSTerminalID, P.UserID, P.DateCreated, P.Covers " +

                    "ORDER BY RevenueCentre, Terminal, UserName";
                // The date range is passed as typed DateTime parameters matching @StartDate and
                // @EndDate in the query text; only the boolean is written inline.
                List<DBParam> DBParams = new List<DBParam>();
                DBParam DateParam = new DBParam();
                DateParam.Name = "@StartDate";
                DateParam.DBType = DbType.DateTime;
                DateParam.Value = mStartDate;
                DBParams.Add(DateParam);
                DateParam = new DBParam();
                DateParam.Name = "@EndDate";
                DateParam.DBType = DbType.DateTime;
                DateParam.Value = mEndDate;
                DBParams.Add(DateParam);

                DataTable dataTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(iStr, DBParams));
                mTotalAmount = 0;
                int number2 = 0;
                mCol = 1;
                int i = 0;
                int numberOfRev = 0;
                // The loop index i is kept alongside foreach so that the next row can be read from
                // dataTable.Rows[i + 1] for the date-break check.
                List<string> RevNames = new List<string>();

                foreach (DataRow reader in dataTable.Rows)
                {
                    RevNames.Add(SdlDB.SQLGetString(reader[0]));

                    // Output columns: 1 table, 2 terminal, 3 revenue centre, 4 date, 5 user, 6
                    // covers, 7 amount, 8 amount excluding tax, 9 expenses, 10 payments, 11
                    // average. This order differs from the query's column order.
                    mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetString(reader[0]));             //Table
                    mCol++;
                    mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetString(reader[1]));              //Terminal
                    mCol++;
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(reader[9]));             //Revenue Center
                    mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetDateTime(reader[2]).ToString());  //Date
                    mCol++;
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(reader[8]));             //User         
                    mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetId(reader[3]).ToString());        //Covers
                    mCol++;
                    // Each value is added to two accumulators: one that is reset at every subtotal
                    // and one (the "End" variables) that runs across the whole report.
                    totalCovers += SdlDB.SQLGetId(reader[3]);
                    totalCoversEnd += SdlDB.SQLGetId(reader[3]);
                    mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetDecimal(reader[4]).ToString());   //Amount
                    totalAmount += SdlDB.SQLGetDecimal(reader[4]);
                    totalAmountEnd += SdlDB.SQLGetDecimal(reader[4]);
                    // The average is added only when both the amount and the covers are positive,
                    // which also keeps the division from running with zero covers.
                    if (SdlDB.SQLGetDecimal(reader[4]) > 0 && SdlDB.SQLGetId(reader[3]) > 0) //If sales amount is greater than 0 and Covers id greater than 0 total average = total amount/Covers
                    {
                        // The running average is a sum of per-tab averages, not the total amount
                        // divided by the total covers. Example: tabs 120/4 = 30 and 50/1 = 50 give
                        // 80.
                        totalAverageAmount += SdlDB.SQLGetDecimal(reader[4]) / SdlDB.SQLGetId(reader[3]);
                    }
                    mCol++;
                    mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetDecimal(reader[5]).ToString());   //Amount Excl
                    totalAmountExl += SdlDB.SQLGetDecimal(reader[5]);
                    totalAmountExlEnd += SdlDB.SQLGetDecimal(reader[5]);
                    mCol++;
                    mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetDecimal(reader[6]).ToString());   //Expenses
                    totalExpenses += SdlDB.SQLGetDecimal(reader[6]);
                    totalExpensesEnd += SdlDB.SQLGetDecimal(reader[6]);
                    mCol++;
                    mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetDecimal(reader[7]).ToString());   //Payments
                    totalPayments += SdlDB.SQLGetDecimal(reader[7]);
                    totalPaymentsEnd += SdlDB.SQLGetDecimal(reader[7]);
                    mCol++;
                    // The same condition decides the cell shown in column 11. Example: amount 120
                    // with 4 covers shows 30. Zero covers, or an amount of zero or less, shows
                    // "0".
                    if (SdlDB.SQLGetDecimal(reader[4]) > 0 && SdlDB.SQLGetId(reader[3]) > 0) //If sales amount is greater than 0 and Covers id greater than 0 total average = total amount/Covers
                    {
                        mExcelView.setCellValue(mRow, mCol++, (SdlDB.SQLGetDecimal(reader[4]) / SdlDB.SQLGetId(reader[3])).ToString());
                    }
                    else
                    {
                        mExcelView.setCellValue(mRow, mCol++, "0");
                    }                    
                    mCol = 1;
                    number2++;
                    // Subtotal rows start at column 5, so "Totals :" sits under the user column.
                    // The figures that follow line up under columns 6 to 11, from covers through
                    // average.
                    int col = 5;
                    // A row that has a following row gets a subtotal only when the next row's
                    // date, compared as dd/MM/yyyy, differs from its own. Because the rows are
                    // sorted by revenue centre, terminal and user, a subtotal is written wherever
                    // two neighbouring rows fall on different days.
                    if (dataTable.Rows.Count > i + 1)
                    {
                        if (SdlDB.SQLGetDateTime(dataTable.Rows[i + 1][2].ToString()).ToString("dd/MM/yyyy") != SdlDB.SQLGetDateTime((reader)[2]).ToString("dd/MM/yyyy"))
                        {
                            // The subtotal goes on the row below the current tab. With the
                            // increment at the end of the loop, one blank row is left before the
                            // next tab.
                            mRow++;
                            mExcelView.setCellValue(mRow, col++, "Totals :");   //Totals
                            mExcelView.setCellValue(mRow, col++, totalCovers.ToString()); //Total number of Covers
                            mExcelView.setCellValue(mRow, col++, totalAmount.ToString()); //Total amount
                            mExcelView.setCellValue(mRow, col++, totalAmountExl.ToString()); //Total amount excl
                            mExcelView.setCellValue(mRow, col++, totalExpenses.ToString()); //Total expenses
                            mExcelView.setCellValue(mRow, col++, totalPayments.ToString()); //Total payments
                            mExcelView.setCellValue(mRow, col++, totalAverageAmount.ToString()); //Total average
                            mExcelView.setRowFontBold(mRow); 
                            mRow++;
                            // The group accumulators are cleared here, and the group average is
                            // added to the report-wide average before it is reset.
                            totalAmount = 0;
                            totalAmountExl = 0;
                            totalExpenses = 0;
                            totalPayments = 0;
                            totalCovers = 0;
                            number = 0;
                            totalAverageAmountEnd += totalAverageAmount;
                            totalAverageAmount = 0;
                            // numberOfRev counts how many subtotal rows have been written; it
                            // decides whether a grand total is needed at the end.
                            numberOfRev++;     
                        }
                    }
                    else
                    {
                        // The last row of the result always closes its group with a subtotal,
                        // whatever its date.
                        mRow++;
                        mExcelView.setCellValue(mRow, col++, "Totals :");   //Totals
                        mExcelView.setCellValue(mRow, col++, totalCovers.ToString()); //Total number of Covers
                        mExcelView.setCellValue(mRow, col++, totalAmount.ToString()); //Total amount
                        mExcelView.setCellValue(mRow, col++, totalAmountExl.ToString()); //Total amount excl
                        mExcelView.setCellValue(mRow, col++, totalExpenses.ToString()); //Total expenses
                        mExcelView.setCellValue(mRow, col++, totalPayments.ToString()); //Total payments
                        mExcelView.setCellValue(mRow, col++, totalAverageAmount.ToString()); //Total average
                        mExcelView.setRowFontBold(mRow);
                        mRow++;
                        totalAmount = 0;
                        totalAmountExl = 0;
                        totalExpenses = 0;
                        totalPayments = 0;
                        totalCovers = 0;
                        totalAverageAmountEnd += totalAverageAmount;
                        totalAverageAmount = 0;
                        numberOfRev++;     
                        number = 0;
                        // A grand total is written only when there is more than one group. With a
                        // single group it would repeat the subtotal just above it.
                        if (numberOfRev > 1)
                        {
                            // Two extra row advances put a gap before the grand total, which uses
                            // the same columns as the subtotals but reads from the report-wide
                            // "End" accumulators.
                            col = 5;
                            mRow++;
                            mRow++;
                            mExcelView.setCellValue(mRow, col++, "Totals :");   //Totals
                            mExcelView.setCellValue(mRow, col++, totalCoversEnd.ToString()); //Total number of Covers
                            mExcelView.setCellValue(mRow, col++, totalAmountEnd.ToString()); //Total amount
                            mExcelView.setCellValue(mRow, col++, totalAmountExlEnd.ToString()); //Total amount excl
                            mExcelView.setCellValue(mRow, col++, totalExpensesEnd.ToString()); //Total expenses
                            mExcelView.setCellValue(mRow, col++, totalPaymentsEnd.ToString()); //Total payments
                            mExcelView.setCellValue(mRow, col++, totalAverageAmountEnd.ToString()); //Total average
                            mExcelView.setRowFontBold(mRow);
                        }
                    }
                    number++;
                    // Moves the cursor to the next tab's row; i keeps the next-row lookup in step
                    // with foreach.
                    mRow++;                   
                    i++;
                }
            }
            catch (Exception e)
            {                
                // Any failure in the query or in writing the sheet is rethrown with the same
                // message, and the original exception is kept as the inner exception.
                throw new Exception(e.Message, e);
            }    
        }
    }
}
