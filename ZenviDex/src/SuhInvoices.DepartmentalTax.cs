/*
 * Builds a departmental tax section in the sheet held by mExcelView, and provides the helpers that
 * format its columns and print its header rows. InvoiceDepartmentalTax first fetches four lists of
 * named IDs through getAllDistinctArrays. For each list item it calls getInvoiceDateTaxAmount,
 * which runs one SUM query against SdTransactions joined to SdInvoices. Every printing method
 * shares the cursor fields mRow and mCol: each one writes at the current cell, then advances mRow,
 * so the order of calls sets the order of rows in the sheet. The date picker handlers keep the end
 * date from falling before the start date, and the radio button handlers reload MyComboBox.
 */
using JalvaVel;
using BelraBex;
using static BelraBex.Structs;
using DorraVan;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace ZenviDex
{
    using JalvaVel.LordaliaWCF;
    using SdlCache = JalvaVel.SdlCache;
    public partial class SuhInvoices : FormTemplate
    {
        #region tax dept
        /// <summary>
        /// Writes up to four blocks (Charges, Levies, Expenses, Payments) starting at mRow, one for
        /// each list that getAllDistinctArrays returns as non-null. Each block has a bold header
        /// row, one row per item with quantity, amount excluding tax, tax and amount including tax,
        /// then a bold Totals row and a blank spacer row. pWhereStr and pJoinStr are passed through
        /// to every query, so each block is filtered the same way.
        /// </summary>
        private void InvoiceDepartmentalTax(DateTime pStartDate,
                                            DateTime pEndDate,
                                            string pWhereStr,
                                            string pJoinStr,
                                            bool pIsCancelled)
        {
            // These stay null unless getAllDistinctArrays fills them. A null list skips its whole
            // block, including the header.
            myNameIDItem[] products = null;
            myNameIDItem[] expenses = null;
            myNameIDItem[] payments = null;
            myNameIDItem[] levies = null;
            decimal amountExcl = 0;
            decimal tax = 0;
            decimal TotTax = 0;
            decimal TotAmountExlTax = 0;
            decimal TotAmountIncTax = 0;
            decimal amountInc = 0;
            int TotQty = 0;
            int qty = 0;
            // Rebuilt for every item: the item's own ID filter comes first, then the caller's
            // pWhereStr.
            string myWhereStr = "";

            // The item lists are fetched with the pStartDate and pEndDate parameters. The per-item
            // sums further down are called with the fields mStartDate and mEndDate instead.
            getAllDistinctArrays(pStartDate, pEndDate, pWhereStr,
                                 pJoinStr, false, out products, out levies,
                                 out expenses, out payments);

            // An empty but non-null array still writes the header and a Totals row of zeros.
            if (products != null)
            {
                TotQty = 0;
                // The running totals are reset at the start of each block, so each Totals row
                // covers only its own block.
                TotTax = TotAmountExlTax = TotAmountIncTax = 0;
                mCol = 1;
                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow, mCol++, "Charges");
                mExcelView.setCellValue(mRow, mCol++, "Quantities");
                mExcelView.setCellValue(mRow, mCol++, "Exl. Tax");
                mExcelView.setCellValue(mRow, mCol++, "Tax");
                mExcelView.setCellValue(mRow++, mCol++, "Incl Tax");
                // mCol is reset to 1 for every row because each setCellValue call moves it one
                // column to the right.
                foreach (myNameIDItem newProduct in products)
                {
                    mCol = 1;
                    // The ID is joined into the SQL text directly. pWhereStr is appended right
                    // after it, so pWhereStr must be empty or start with " AND " for the query to
                    // stay valid.
                    myWhereStr = " AND SdTransactions.ProductID = " + newProduct.mID;
                    myWhereStr += pWhereStr;
                    // This overwrites qty, amountExcl, tax and amountInc for each item. When the
                    // query returns no row, the method sets all four to zero.
                    getInvoiceDateTaxAmount(mStartDate, mEndDate, myWhereStr,
                                               pJoinStr, pIsCancelled,
                                               out qty, out amountExcl,
                                               out tax, out amountInc);
                    mExcelView.setCellValue(mRow, mCol++, newProduct.mName);
                    mExcelView.setCellValue(mRow, mCol++, qty);
                    mExcelView.setCellValue(mRow, mCol++, amountExcl);
                    mExcelView.setCellValue(mRow, mCol++, tax);
                    mExcelView.setCellValue(mRow++, mCol++, amountInc);
                    // TotAmountIncTax adds up tax and is written under the Tax heading; TotTax
                    // adds up amountInc and is written under Incl Tax. The Totals row therefore
                    // lines up with the headings, even though the variable names suggest
                    // otherwise.
                    TotAmountExlTax = TotAmountExlTax + amountExcl;
                    TotAmountIncTax = TotAmountIncTax + tax;
                    TotTax = TotTax + amountInc;
                    TotQty = TotQty + qty;
                }
                // The Totals row reuses the five-column layout of the header: label, quantity,
                // excluding tax, tax, including tax.
                mCol = 1;
                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow, mCol++, "Totals");
                mExcelView.setCellValue(mRow, mCol++, TotQty);
                mExcelView.setCellValue(mRow, mCol++, TotAmountExlTax);
                mExcelView.setCellValue(mRow, mCol++, TotAmountIncTax);
                mExcelView.setCellValue(mRow++, mCol++, TotTax);
                // This extra increment leaves one empty row between this block and the next.
                mRow++;
            }

            // The Levies, Expenses and Payments blocks differ from Charges only in their title, in
            // the SdTransactions column they filter on, and in having a one-cell title row instead
            // of a five-column heading row.
            if (levies != null)
            {
                TotQty = 0;
                TotTax = TotAmountExlTax = TotAmountIncTax = 0;
                mCol = 1;
                mExcelView.setRowFontBold(mRow);
                // Only the title cell is written here. The column headings written by the Charges
                // block are not repeated.
                mExcelView.setCellValue(mRow++, mCol, "Levies");
                foreach (myNameIDItem newLevy in levies)
                {
                    mCol = 1;
                    myWhereStr = " AND SdTransactions.LevyID = " + newLevy.mID;
                    myWhereStr += pWhereStr;
                    getInvoiceDateTaxAmount(mStartDate, mEndDate, myWhereStr, pJoinStr,
                                            pIsCancelled, out qty, out amountExcl,
                                            out tax, out amountInc);
                    mExcelView.setCellValue(mRow, mCol++, newLevy.mName);
                    mExcelView.setCellValue(mRow, mCol++, qty);
                    mExcelView.setCellValue(mRow, mCol++, amountExcl);
                    mExcelView.setCellValue(mRow, mCol++, tax);
                    mExcelView.setCellValue(mRow++, mCol++, amountInc);
                    TotAmountExlTax = TotAmountExlTax + amountExcl;
                    TotAmountIncTax = TotAmountIncTax + tax;
                    TotTax = TotTax + amountInc;
                    TotQty = TotQty + qty;
                }
                mCol = 1;
                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow, mCol++, "Totals");
                mExcelView.setCellValue(mRow, mCol++, TotQty);
                mExcelView.setCellValue(mRow, mCol++, TotAmountExlTax);
                mExcelView.setCellValue(mRow, mCol++, TotAmountIncTax);
                mExcelView.setCellValue(mRow++, mCol++, TotTax);
                mRow++;
            }

            // Same as the Levies block, but each item is filtered by SdTransactions.ExpenseTypeID.
            if (expenses != null)
            {
                TotQty = 0;
                TotTax = TotAmountExlTax = TotAmountIncTax = 0;
                mCol = 1;
                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow++, mCol, "Expenses");
                foreach (myNameIDItem newExpense in expenses)
                {
                    mCol = 1;
                    myWhereStr = " AND SdTransactions.ExpenseTypeID = " +
                                  newExpense.mID;
                    myWhereStr += pWhereStr;
                    getInvoiceDateTaxAmount(mStartDate, mEndDate, myWhereStr, pJoinStr,
                                            pIsCancelled, out qty, out amountExcl,
                                            out tax, out amountInc);

                    mExcelView.setCellValue(mRow, mCol++, newExpense.mName);
                    mExcelView.setCellValue(mRow, mCol++, qty);
                    mExcelView.setCellValue(mRow, mCol++, amountExcl);
                    mExcelView.setCellValue(mRow, mCol++, tax);
                    mExcelView.setCellValue(mRow++, mCol++, amountInc);
                    TotAmountExlTax = TotAmountExlTax + amountExcl;
                    TotAmountIncTax = TotAmountIncTax + tax;
                    TotTax = TotTax + amountInc;
                    TotQty = TotQty + qty;
                }
                mCol = 1;
                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow, mCol++, "Totals");
                mExcelView.setCellValue(mRow, mCol++, TotQty);
                mExcelView.setCellValue(mRow, mCol++, TotAmountExlTax);
                mExcelView.setCellValue(mRow, mCol++, TotAmountIncTax);
                mExcelView.setCellValue(mRow++, mCol++, TotTax);
                mRow++;
            }

            // Same as the Levies block, but each item is filtered by SdTransactions.PaymentTypeID.
            if (payments != null)
            {
                TotQty = 0;
                TotTax = TotAmountExlTax = TotAmountIncTax = 0;
                mCol = 1;
                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow++, mCol, "Payments");
                foreach (myNameIDItem newPayment in payments)
                {
                    mCol = 1;
                    myWhereStr = " AND SdTransactions.PaymentTypeID = " +
                                newPayment.mID;
                    myWhereStr += pWhereStr;
                    getInvoiceDateTaxAmount(mStartDate, mEndDate, myWhereStr, pJoinStr,
                                            pIsCancelled, out qty, out amountExcl,
                                            out tax, out amountInc);
                    mExcelView.setCellValue(mRow, mCol++, newPayment.mName);
                    mExcelView.setCellValue(mRow, mCol++, qty);
                    mExcelView.setCellValue(mRow, mCol++, amountExcl);
                    mExcelView.setCellValue(mRow, mCol++, tax);
                    mExcelView.setCellValue(mRow++, mCol++, amountInc);
                    TotAmountExlTax = TotAmountExlTax + amountExcl;
                    TotAmountIncTax = TotAmountIncTax + tax;
                    TotTax = TotTax + amountInc;
                    TotQty = TotQty + qty;
                }
                mCol = 1;
                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow, mCol++, "Totals");
                mExcelView.setCellValue(mRow, mCol++, TotQty);
                mExcelView.setCellValue(mRow, mCol++, TotAmountExlTax);
                mExcelView.setCellValue(mRow, mCol++, TotAmountIncTax);
                mExcelView.setCellValue(mRow++, mCol++, TotTax);
                mRow++;
            }
        }

        /// <summary>
        /// Sums Amount, Tax1 and Quantity over transactions linked to invoices in the date range,
        /// with the given cancelled state. The date column depends on rdoEffectiveDate: IssueDate
        /// when it is checked, DateCreated otherwise. Amount is taken as the tax-inclusive figure,
        /// and amountExcl is derived from it. Example: Amount 115 and Tax1 15 give amountInc 115,
        /// tax 15 and amountExcl 100.
        /// </summary>
        private void getInvoiceDateTaxAmount(DateTime pStartDate,
                                             DateTime pEndDate,
                                             string pWhereStr,
                                             string pJoinStr,
                                             bool pIsCancelled,
                                             out int quantity,
                                             out decimal amountExcl,
                                             out decimal tax,
                                             out decimal amountInc)
        {
            string sql;
            string dateFieldName = "";

            // Both branches use the same @StartDate and @EndDate parameters; only the column they
            // compare against changes.
            if (rdoEffectiveDate.Checked == true)
            {
                dateFieldName = " AND SdInvoices.IssueDate  >=@StartDate " +
                                "AND SdInvoices.IssueDate  <=@EndDate ";
            }
            else
            {
                dateFieldName = " AND SdInvoices.DateCreated  >=@StartDate " +
                                "AND SdInvoices.DateCreated  <=@EndDate ";
            }
            // Moves the end to the last second of its day, so invoices from any time on the end
            // date are included. For example, an end value at 00:00 becomes 23:59:59 on the same
            // day.
            pEndDate = pEndDate.Date.AddDays(1).AddSeconds(-1);

            // The outputs are zeroed before the query so they hold defined values when no row
            // comes back or the query throws.
            amountExcl = tax = amountInc = decimal.Zero;
            quantity = 0;

            // The joins are LEFT OUTER, but the WHERE clause tests SdInvoices columns. A
            // transaction with no matching invoice has NULL there and fails the test, so only
            // invoiced transactions are summed. pJoinStr is inserted before WHERE, and pWhereStr
            // goes after the date filter.
            sql =
                "SELECT SUM(SdTransactions.Amount),SUM(SdTransactions.Tax1),SUM(SdTransactions.Quantity) " +
                " FROM SdTransactions (NOLOCK) " +
                " LEFT OUTER JOIN " +
                " SxInvoiceTransaction (NOLOCK) ON SxInvoiceTransaction.TransactionID = " +
                "SdTransactions.TransactionID" +
                " LEFT OUTER JOIN " +
                " SdInvoices (NOLOCK) ON SdInvoices.InvoiceID = SxInvoiceTransaction.InvoiceID" +
                 pJoinStr +
                 " WHERE SdInvoices.IsCancelled =  " + SdlDB.SQLBoolean(pIsCancelled) +
                  dateFieldName + pWhereStr;
            // The start is cut to midnight with .Date, so the range runs from the start of the
            // start day to the end of the end day.
            try
            {
                // Set up can use a common list of param
                List<DBParam> lstDBParams = new List<DBParam>();
                // Add the start param
                lstDBParams.Add(new DBParam
                {
                    Name = "@StartDate",
                    DBType = DbType.DateTime,
                    Value = pStartDate.Date
                });
                // Add the end param
                lstDBParams.Add(new DBParam
                {
                    Name = "@EndDate",
                    DBType = DbType.DateTime,
                    Value = pEndDate
                });

                // A SUM with no GROUP BY yields a single row, so this loop body runs at most once.
                // Its values become the method's results.
                foreach (DataRow row in SdlDB.GetDataSetTable(
                                    SdlDB.DBServer.GetDataSet2(sql, lstDBParams)).Rows)
                {
                    amountInc = SdlDB.SQLGetDecimal(row[0]);
                    tax = SdlDB.SQLGetDecimal(row[1]);
                    // The excluding-tax figure is not read from the database. It is the difference
                    // between the summed Amount and the summed Tax1.
                    amountExcl = amountInc - tax;
                    // When SQLGetId gives -1 for the quantity cell, the quantity is reported as 0.
                    // Any other value is converted with Convert.ToInt32.
                    quantity = SdlDB.SQLGetId(row[2]) == -1 ? 0 : Convert.ToInt32(row[2]);
                }
            }
            catch (Exception e)
            {
                // Any failure is rethrown as a plain Exception with the same message, and the
                // original exception kept as InnerException.
                throw new Exception(e.Message, e);
            }
        }

        /// <summary>
        /// Sets width, font size, number format and alignment for each column, according to
        /// mReportName. Report names with no case here get no column formatting. Every case except
        /// InvoiceByGLCode resets mCol to 1 first.
        /// </summary>
        private void setFormatting()
        {
            switch (mReportName)
            {
                // mCol is not reset in this case, so these four columns start wherever mCol
                // currently points: one text column of width 30, then three currency columns of
                // width 14.
                case ReportName.InvoiceByGLCode:
                    {
                        mExcelView.setColFormat(mCol, "@");
                        mExcelView.setColFontSize(mCol, 8);
                        mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                        mExcelView.setColWidth(mCol++, 30);

                        mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                        mExcelView.setColFontSize(mCol, 8);
                        mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                        mExcelView.setColWidth(mCol++, 14);

                        mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                        mExcelView.setColFontSize(mCol, 8);
                        mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                        mExcelView.setColWidth(mCol++, 14);

                        mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                        mExcelView.setColFontSize(mCol, 8);
                        mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                        mExcelView.setColWidth(mCol++, 14);
                    }
                    break;
                // Lays out a date column, four text columns, eight currency columns, two date
                // columns and two text columns, which is columns 1 to 17. When
                // ContactDetailsCheckBox is checked, four more text columns are added.
                case ReportName.AgedAnalInvoices:
                    {
                        mExcelView.setPageOrientation(true);
                        mCol = 1;
                        mExcelView.setColFontSize(mCol, 8);
                        mExcelView.setColWidth(mCol, 14);
                        mExcelView.setColFormat(mCol, "dd/MM/yyyy");
                        mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);

                        mExcelView.setColFontSize(mCol, 8);
                        mExcelView.setColWidth(mCol, 10);
                        mExcelView.setColFormat(mCol, "@");
                        mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);

                        mExcelView.setColFontSize(mCol, 8);
                        mExcelView.setColWidth(mCol, 10);
                        mExcelView.setColFormat(mCol, "@");
                        mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);

                        mExcelView.setColFontSize(mCol, 8);
                        mExcelView.setColWidth(mCol, 15);
                        mExcelView.setColFormat(mCol, "@");
                        mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);

                        mExcelView.setColFontSize(mCol, 8);
                        mExcelView.setColWidth(mCol, 30);
                        mExcelView.setColFormat(mCol, "@");
                        mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);

                        // Eight adjacent currency columns, each 12 wide.
                        for (int counter = 0; counter < 8; counter++)
                        {
                            mExcelView.setColFontSize(mCol, 8);
                            mExcelView.setColWidth(mCol, 12);
                            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                            mExcelView.setColAlignment(mCol++, HorizontalAlignment.Right);
                        }

                        mExcelView.setColFontSize(mCol, 8);
                        mExcelView.setColWidth(mCol, 14);
                        mExcelView.setColFormat(mCol, "dd/MM/yyyy");
                        mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);

                        mExcelView.setColFontSize(mCol, 8);
                        mExcelView.setColWidth(mCol, 14);
                        mExcelView.setColFormat(mCol, "dd/MM/yyyy");
                        mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);

                        mExcelView.setColFontSize(mCol, 8);
                        mExcelView.setColWidth(mCol, 15);
                        mExcelView.setColFormat(mCol, "@");
                        mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);

                        mExcelView.setColFontSize(mCol, 8);
                        mExcelView.setColWidth(mCol, 15);
                        mExcelView.setColFormat(mCol, "@");
                        mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);

                        // These four extra columns are formatted only when contact details are
                        // selected, so the column count depends on the checkbox state.
                        if (ContactDetailsCheckBox.Checked == true)
                        {
                            mExcelView.setColFontSize(mCol, 8);
                            mExcelView.setColWidth(mCol, 20);
                            mExcelView.setColFormat(mCol, "@");
                            mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);

                            mExcelView.setColFontSize(mCol, 8);
                            mExcelView.setColWidth(mCol, 13);
                            mExcelView.setColFormat(mCol, "@");
                            mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);

                            mExcelView.setColFontSize(mCol, 8);
                            mExcelView.setColWidth(mCol, 13);
                            mExcelView.setColFormat(mCol, "@");
                            mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);

                            mExcelView.setColFontSize(mCol, 8);
                            mExcelView.setColWidth(mCol, 13);
                            mExcelView.setColFormat(mCol, "@");
                            mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
                        }
                    }
                    break;
                // Matches the five columns written by InvoiceDepartmentalTax: a text column for
                // names, a whole-number column for quantities, then three currency columns.
                case ReportName.InvDepartmental:
                    {
                        mCol = 1;
                        mExcelView.setColFontSize(mCol, 8);
                        mExcelView.setColWidth(mCol, 30);
                        mExcelView.setColFormat(mCol, "@");
                        mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);

                        mExcelView.setColFontSize(mCol, 8);
                        mExcelView.setColWidth(mCol, 10);
                        // The "0" format shows quantities as whole numbers.
                        mExcelView.setColFormat(mCol, "0");
                        mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);

                        // mCol is incremented before each pass, not after, so the loop formats
                        // columns 3, 4 and 5 and leaves mCol at 5.
                        for (int counter = 0; counter < 3; counter++)
                        {
                            mCol++;
                            mExcelView.setColFontSize(mCol, 8);
                            mExcelView.setColWidth(mCol, 15);
                            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                        }
                    }
                    break;
                // All six detailed reports share one layout: a text column of width 40, then one
                // currency column.
                case ReportName.ActiveInvoicesDetailed:
                case ReportName.CancelledInvoicesDetailed:
                case ReportName.DetailedActiveCompanyInvoices:
                case ReportName.DetailedCancelledCompanyInvoices:
                case ReportName.DetailedActiveAccountInvoices:
                case ReportName.DetailedCancelledAccountInvoices:
                    {
                        mCol = 1;
                        mExcelView.setColFontSize(mCol, 8);
                        mExcelView.setColWidth(mCol, 40);
                        mExcelView.setColFormat(mCol, "@");
                        mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);

                        mCol++;
                        mExcelView.setColFontSize(mCol, 8);
                        mExcelView.setColWidth(mCol, 15);
                        mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                        mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                    }
                    break;
                // Only the first column is formatted, as a date. Other columns keep their default
                // format.
                case ReportName.DailyActiveInvoicesProd:
                case ReportName.DailyActiveInvoicesProdType:
                    {
                        mCol = 1;
                        mExcelView.setColFontSize(mCol, 8);
                        mExcelView.setColWidth(mCol, 10);
                        mExcelView.setColFormat(mCol, "dd/MM/yyyy");
                        mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    }
                    break;
            }
        }
        #endregion
        #region standard printers
        /// <summary>
        /// Writes the active venue name in bold at size 10 in column 1, then moves down one row.
        /// </summary>
        private void printEstHeaderInfo()
        {
            mCol = 1;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setRowFontSize(mRow, 10);
            mExcelView.setCellValue(mRow, mCol, SdlCache.ActiveVenueName);
            mRow++;
        }

        /// <summary>
        /// Writes two bold rows in column 1: the report title, then a generation timestamp taken
        /// from the local clock.
        /// </summary>
        private void printReportName(string pReportString)
        {
            mCol = 1;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow, mCol, pReportString);
            mRow++;
            mExcelView.setRowFontBold(mRow);
            // The format string uses a 24-hour clock with two spaces between the date and the
            // time.
            mExcelView.setCellValue(mRow, mCol,
                                    "Generated on " + System.DateTime.Now.ToString("dd/MM/yyyy  HH:mm:ss"));
            mRow++;
        }

        /// <summary>
        /// Writes one label per cached product down the current column, then a "Total Products"
        /// row. Unlike the other per-day headers, this one does not check IsActive, so every cached
        /// product gets a row. When the cache is null, nothing is written and mRow is left
        /// unchanged.
        /// </summary>
        private void printProductsPerDayHeader()
        {
            if (SdlCache.Products != null)
            {
                foreach (SdhProduct newInfoItem in SdlCache.Products)
                {
                    // The label is the product name and description separated by " - ".
                    mExcelView.setCellValue(mRow, mCol, (newInfoItem.Name + " - " +
                                                              newInfoItem.Description));
                    mRow++;
                }
                mExcelView.setCellValue(mRow, mCol, "Total Products");
                mRow++;
            }
        }

        /// <summary>
        /// Writes the names of active product types only, then a closing "Total Products" row. mCol
        /// is not reset, so the labels go into whatever column is current.
        /// </summary>
        private void printProductTypesPerDayHeader()
        {
            if (SdlCache.ProductTypes != null)
            {
                foreach (SdhProductType newInfoItem in SdlCache.ProductTypes)
                {
                    if (newInfoItem.IsActive == true)
                    {
                        mExcelView.setCellValue(mRow, mCol, newInfoItem.Name);
                        mRow++;
                    }
                }
                mExcelView.setCellValue(mRow, mCol, "Total Products");
                mRow++;
            }
        }

        /// <summary>
        /// Writes the names of levies whose mIsActive is true down the current column, then a
        /// "Total Levies" row. A null cache writes nothing.
        /// </summary>
        private void printLevyPerDayHeader()
        {
            if (SdlCache.Levies != null)
            {
                foreach (LevyInfo newInfoItem in SdlCache.Levies)
                {
                    if (newInfoItem.mIsActive == true)
                    {
                        mExcelView.setCellValue(mRow, mCol, newInfoItem.mName);
                        mRow++;
                    }
                }
                mExcelView.setCellValue(mRow, mCol, "Total Levies");
                mRow++;
            }
        }

        /// <summary>
        /// Writes the names of active payment types down the current column, then a "Total
        /// Payments" row. A null cache writes nothing.
        /// </summary>
        private void printPaymentTypesPerDayHeader()
        {
            if (SdlCache.Payments != null)
            {
                foreach (SdlPaymentType newInfoItem in SdlCache.Payments)
                {
                    if (newInfoItem.IsActive == true)
                    {
                        mExcelView.setCellValue(mRow, mCol, newInfoItem.Name);
                        mRow++;
                    }
                }
                mExcelView.setCellValue(mRow, mCol, "Total Payments");
                mRow++;
            }
        }

        /// <summary>
        /// Writes the names of active expense types down the current column, then a "Total Expenses
        /// " row. A null cache writes nothing.
        /// </summary>
        private void printExpenseTypesPerDayHeader()
        {
            if (SdlCache.ExpenseTypes != null)
            {
                foreach (SdlExpenseType newInfoItem in SdlCache.ExpenseTypes)
                {
                    if (newInfoItem.IsActive == true)
                    {
                        mExcelView.setCellValue(mRow, mCol, newInfoItem.Name);
                        mRow++;
                    }
                }
                mExcelView.setCellValue(mRow, mCol, "Total Expenses ");
                mRow++;
            }
        }

        /// <summary>
        /// Applies a day/month/year format to the current cell, writes the date there and moves
        /// down one row.
        /// </summary>
        private void printPerDayDate(DateTime pDate)
        {
            mExcelView.setCellFormat(mRow, mCol, "dd/MM/yyyy");
            // The value is the text from DateTime.ToString(), which uses the current culture's
            // default date and time pattern, not a DateTime value.
            mExcelView.setCellValue(mRow, mCol, pDate.ToString());
            mRow++;
        }
        #endregion
        #region form event handlers
        /*
        * ******************************************************************
        * 
        * 
        *   E V E N T   H A N D L E R S
        * 
        * 
        * ******************************************************************
        */

        private void StartDateTimePicker_ValueChanged(object sender, EventArgs e)
        {
            // Whenever the start moves to or past the end, the end is pulled up to match the
            // start. This keeps the end never earlier than the start.
            if (EndDateTimePicker.Value <= StartDateTimePicker.Value)
            {
                EndDateTimePicker.Value = StartDateTimePicker.Value;
            }
        }

        /// <summary>
        /// The same check runs when the end changes, so choosing an end earlier than the start
        /// snaps it back to the start.
        /// </summary>
        private void EndDateTimePicker_ValueChanged(object sender, EventArgs e)
        {
            if (EndDateTimePicker.Value <= StartDateTimePicker.Value)
            {
                EndDateTimePicker.Value = StartDateTimePicker.Value;
            }
        }

        /// <summary>
        /// CheckedChanged also fires when the button is unchecked. Only the transition to checked
        /// reloads the combo box.
        /// </summary>
        private void AccountRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (AccountRadioButton.Checked == true)
            {
                loadMyComboBox();
            }
        }

        private void CompanyRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // For the aged analysis report, the combo box is enabled only while the company option
            // is selected.
            if (mReportName == ReportName.AgedAnalInvoices)
            {
                MyComboBox.Enabled = CompanyRadioButton.Checked;
            }
            if (CompanyRadioButton.Checked == true)
            {
                loadMyComboBox();
            }
        }
        #endregion
    }
}
