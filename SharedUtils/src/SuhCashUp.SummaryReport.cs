/*
 * Writes a cash-up summary spreadsheet for one user and one cash-up through the form's mExcel
 * writer. Each section's rows come from getSummaryReportNewDataTable, called with a transaction
 * type and a filter. A single row cursor starts at the row setHeader returns and moves forward
 * after each written line, so sections appear in the same order as the code. When ExcludeCheckBox
 * is ticked, the sales, postings and expenses part is skipped; payments, gratuities, employee
 * commissions and altered transactions are always written. A few decimal accumulators are reused
 * for different subtotals, so their value at any point depends on which earlier blocks ran.
 */
using System.Collections.Generic;
using System.Data;
using BelraBex;
using JalvaVel;
using System.Windows.Forms;
using System.Drawing;
using DorraVan;
using JalvaVel.LordaliaWCF;
using System;
using System.Data.SqlClient;

namespace SharedUtils
{
    using SdlCache = JalvaVel.SdlCache;
    public partial class SuhCashUp : FormTemplate
    {
        /// <summary>
        /// Builds the whole report in one top-to-bottom pass and returns nothing; all output goes
        /// to mExcel. pUserID is passed to every data query and also names the user in the title.
        /// pCashUpID selects the cash-up whose date and transactions are reported.
        /// </summary>
        private void SummaryReport(int pUserID, int pCashUpID)
        {
            // The write cursor for the whole report. Its starting value of 1 is replaced at once
            // by the row setHeader returns. Every block writes at excelRow and then increments it,
            // so skipping an increment makes the next write overwrite that row.
            int excelRow = 1;
            // dSales holds one payments section's running total and is reset at the start of each
            // section. dPayments is the current row's amount in the payments sections, but a
            // running sum in the POS gratuities block.
            decimal dSales = 0;
            decimal dPayments = 0;
            decimal dChargesPosted = 0;
            decimal dExpenses = 0;
            // dExpensesTotal collects posted expenses and later the other expenses. dSalesTotal
            // starts as till sales and later absorbs postings. dReceiptsTotal adds up every
            // payments section total that gets printed.
            decimal dExpensesTotal = 0;
            decimal dSalesTotal = 0;
            decimal dReceiptsTotal = 0;
            // Reused in four roles, each with its own reset: first the posting subtotals, then the
            // other-expenses sum, then the gratuities sum, and finally the altered-transactions
            // sum.
            decimal dSalesAndPostings = 0;
            // The currency list is loaded once, so each forex row can look up its symbol through
            // SdlCache.GetCurrency without another database call.
            List<SdhCurrency> rCurrencies = SdlDB.DBServer.LoadAllCurrencies();

            // The title joins the cash-up id, the short date from getCashUpDate(pCashUpID, false)
            // and the user's display name. setHeader's return value becomes the row for the column
            // captions.
            excelRow = mExcel.setHeader("Cash Up " + pCashUpID.ToString() + " - " + getCashUpDate(pCashUpID, false).ToShortDateString() + " - " + SdlCache.DisplayName(pUserID));

            mExcel.setCellValue(excelRow, 1, "Product");
            mExcel.setCellValue(excelRow, 2, "Description");
            mExcel.setCellValue(excelRow, 3, "Amount");
            mExcel.setCellValue(excelRow, 4, "Forex Amount");
            // Bolds the caption row, then moves the cursor so the first data row lands beneath it.
            mExcel.setRowFontBold(excelRow);
            excelRow++;

            mExcel.setColAlignment(1, HorizontalAlignment.Left);
            mExcel.setColAlignment(2, HorizontalAlignment.Left);
            mExcel.setColWidth(1, 20);
            mExcel.setColWidth(2, 25);
            mExcel.setColWidth(3, 12);
            mExcel.setColWidth(4, 12);
            // Applies the currency format to the whole of column 3. Column 4 is formatted cell by
            // cell later, because each forex row can carry a different currency symbol.
            mExcel.setColFormat(3, mExcel.getCurrencyFormat());

            // Every query and write below runs inside this try. Any failure is rethrown with one
            // generic message, and the original exception is kept as the inner exception.
            try
            {
                DataTable rData;

                // When the box is ticked, everything down to Total Net Income is skipped.
                // dSalesTotal and dExpensesTotal then stay at zero, and the payments part starts
                // right below the captions.
                if (ExcludeCheckBox.Checked == false)
                {
                    //-------------
                    // Sale Section
                    //-------------
                    rData = getSummaryReportNewDataTable(summaryReportTransType.Charges, pUserID, pCashUpID, transFilter.ChargesNotPosted, false);
                    // In these tables, column 1 is written as product, column 2 as description and
                    // column 3 as amount. Both text values are trimmed before they are written.
                    foreach (DataRow rRow in rData.Rows)
                    {
                        mExcel.setCellValue(excelRow, 1, SdlDB.SQLGetString(rRow[1]).Trim());
                        mExcel.setCellValue(excelRow, 2, SdlDB.SQLGetString(rRow[2]).Trim());
                        mExcel.setCellValue(excelRow, 3, SdlDB.SQLGetDecimal(rRow[3]));
                        // Charges and levies not posted to an account both add into one total. For
                        // example, charges of 800 and levies of 200 give Total Sales of 1000.
                        dSalesTotal += SdlDB.SQLGetDecimal(rRow[3]);
                        excelRow++;
                    }

                    // Levy rows follow the charge rows with no heading or subtotal of their own,
                    // so they appear as part of the same sales list.
                    rData = getSummaryReportNewDataTable(summaryReportTransType.Levies, pUserID, pCashUpID, transFilter.ChargesNotPosted, false);
                    foreach (DataRow rRow in rData.Rows)
                    {
                        mExcel.setCellValue(excelRow, 1, SdlDB.SQLGetString(rRow[1]).Trim());
                        mExcel.setCellValue(excelRow, 2, SdlDB.SQLGetString(rRow[2]).Trim());
                        mExcel.setCellValue(excelRow, 3, SdlDB.SQLGetDecimal(rRow[3]));
                        dSalesTotal += SdlDB.SQLGetDecimal(rRow[3]);
                        excelRow++;
                    }

                    // Only the label and amount cells (columns 2 and 3) are coloured, not the
                    // whole row. Every subtotal line below uses this same layout.
                    mExcel.setCellValue(excelRow, 2, "Total Sales");
                    mExcel.setCellValue(excelRow, 3, dSalesTotal);
                    mExcel.setCellFontColor(excelRow, 2, Color.White);
                    mExcel.setCellColor(excelRow, 2, Color.Green);
                    mExcel.setCellFontColor(excelRow, 3, Color.White);
                    mExcel.setCellColor(excelRow, 3, Color.Green);
                    excelRow++;

                    // mShowPostings controls both the posted-charges block here and the
                    // posted-expenses block further down. mShowPostingsToReservations is tested
                    // only inside it.
                    if (mShowPostings == true)
                    {
                        //------------------------------
                        // Charges Posted to Account
                        //------------------------------
                        rData = getSummaryReportNewDataTable(summaryReportTransType.Charges, pUserID, pCashUpID, transFilter.PostedToAccount, false);
                        // This first pass only sums the amounts to decide whether the section is
                        // printed at all. rData and rLevs are kept and walked again for output, so
                        // they are not queried twice.
                        foreach (DataRow rRow in rData.Rows)
                        {
                            dChargesPosted += SdlDB.SQLGetDecimal(rRow[3]);
                        }
                        DataTable rLevs = getSummaryReportNewDataTable(summaryReportTransType.Levies, pUserID, pCashUpID, transFilter.PostedToAccount, false);
                        foreach (DataRow rRow in rLevs.Rows)
                        {
                            dChargesPosted += SdlDB.SQLGetDecimal(rRow[3]);                        
                        }

                        // The test uses the net sum, not the row count. Charges of 100 and levies
                        // of -100 sum to 0, so the heading and both rows are left out.
                        if (dChargesPosted != 0)
                        {
                            // Cleared so the printing pass rebuilds the same subtotal. Without
                            // this, the printed total would be double the queried sum.
                            dChargesPosted = 0;
                            mExcel.setCellValue(excelRow, 1, "Posted to Account");
                            mExcel.setRowFontBold(excelRow);
                            excelRow++;

                            foreach (DataRow rRow in rData.Rows)
                            {
                                mExcel.setCellValue(excelRow, 1, SdlDB.SQLGetString(rRow[1]).Trim());
                                mExcel.setCellValue(excelRow, 2, SdlDB.SQLGetString(rRow[2]).Trim());
                                mExcel.setCellValue(excelRow, 3, SdlDB.SQLGetDecimal(rRow[3]));
                                dChargesPosted += SdlDB.SQLGetDecimal(rRow[3]);
                                excelRow++;
                            }
                            foreach (DataRow rRow in rLevs.Rows)
                            {
                                mExcel.setCellValue(excelRow, 1, SdlDB.SQLGetString(rRow[1]).Trim());
                                mExcel.setCellValue(excelRow, 2, SdlDB.SQLGetString(rRow[2]).Trim());
                                mExcel.setCellValue(excelRow, 3, SdlDB.SQLGetDecimal(rRow[3]));
                                dChargesPosted += SdlDB.SQLGetDecimal(rRow[3]);
                                excelRow++;
                            }

                            // Account postings feed dSalesAndPostings, which later gates Total
                            // Postings and is folded into sales.
                            dSalesAndPostings += dChargesPosted;
                            mExcel.setCellValue(excelRow, 2, "Total Posted to Accounts");
                            mExcel.setCellValue(excelRow, 3, dChargesPosted);
                            mExcel.setCellFontColor(excelRow, 2, Color.White);
                            mExcel.setCellColor(excelRow, 2, Color.Green);
                            mExcel.setCellFontColor(excelRow, 3, Color.White);
                            mExcel.setCellColor(excelRow, 3, Color.Green);
                            excelRow++;
                        }

                        //------------------------------
                        // Charges Posted to Reservations
                        //------------------------------
                        if (mShowPostingsToReservations == true)
                        {
                            // dChargesPosted is not cleared before this summing pass. When the
                            // account section printed, its total still sits in the variable during
                            // the non-zero test. The reset inside the block then limits the
                            // printed subtotal to reservation rows.
                            rData = getSummaryReportNewDataTable(summaryReportTransType.Charges, pUserID, pCashUpID, transFilter.PostedToReservation, false);
                            foreach (DataRow rRow in rData.Rows)
                            {
                                dChargesPosted += SdlDB.SQLGetDecimal(rRow[3]);
                            }

                            // rLevs is reused for the reservation levies. The account levy table
                            // is no longer needed, because its rows have already been written.
                            rLevs = getSummaryReportNewDataTable(summaryReportTransType.Levies, pUserID, pCashUpID, transFilter.PostedToReservation, false);
                            foreach (DataRow rRow in rLevs.Rows)
                            {
                                dChargesPosted += SdlDB.SQLGetDecimal(rRow[3]);
                            }

                            if (dChargesPosted != 0)
                            {
                                // Reset so the printed subtotal counts only the rows written in
                                // this block.
                                dChargesPosted = 0;
                                mExcel.setCellValue(excelRow, 1, "Posted to Reservations");
                                mExcel.setRowFontBold(excelRow);
                                excelRow++;

                                foreach (DataRow rRow in rData.Rows)
                                {
                                    mExcel.setCellValue(excelRow, 1, SdlDB.SQLGetString(rRow[1]).Trim());
                                    mExcel.setCellValue(excelRow, 2, SdlDB.SQLGetString(rRow[2]).Trim());
                                    mExcel.setCellValue(excelRow, 3, SdlDB.SQLGetDecimal(rRow[3]));
                                    dChargesPosted += SdlDB.SQLGetDecimal(rRow[3]);
                                    excelRow++;
                                }
                                // Points rData at the levy table so the loop below reads it. rData
                                // is assigned a new query before its next use, so nothing later
                                // depends on the charge rows.
                                rData = rLevs;
                                foreach (DataRow rRow in rData.Rows)
                                {
                                    mExcel.setCellValue(excelRow, 1, SdlDB.SQLGetString(rRow[1]).Trim());
                                    mExcel.setCellValue(excelRow, 2, SdlDB.SQLGetString(rRow[2]).Trim());
                                    mExcel.setCellValue(excelRow, 3, SdlDB.SQLGetDecimal(rRow[3]));
                                    dChargesPosted += SdlDB.SQLGetDecimal(rRow[3]);
                                    excelRow++;
                                }

                                // With this line, dSalesAndPostings holds account plus reservation
                                // postings. That sum drives the totals section.
                                dSalesAndPostings += dChargesPosted;
                                mExcel.setCellValue(excelRow, 2, "Total Posted To Reservations");
                                mExcel.setCellValue(excelRow, 3, dChargesPosted);
                                mExcel.setCellFontColor(excelRow, 2, Color.White);
                                mExcel.setCellColor(excelRow, 2, Color.Green);
                                mExcel.setCellFontColor(excelRow, 3, Color.White);
                                mExcel.setCellColor(excelRow, 3, Color.Green);
                                excelRow++;
                            }
                        }
                    }


                    //-------------
                    // Expenses
                    //-------------
                    if (mShowPostings == true)
                    {
                        //------------------------------
                        // Expenses Posted to Account
                        //------------------------------
                        rData = getSummaryReportNewDataTable(summaryReportTransType.Expenses, pUserID, pCashUpID, transFilter.PostedToAccount, false);
                        // Uses the same two-pass pattern as the charges: sum first, then print
                        // only when the net amount is not zero, reusing the same table.
                        foreach (DataRow rRow in rData.Rows)
                        {
                            dExpenses += SdlDB.SQLGetDecimal(rRow[3]);
                        }

                        // A zero net sum hides the heading and the rows, and it leaves
                        // dExpensesTotal unchanged.
                        if (dExpenses != 0)
                        {
                            dExpenses = 0;
                            mExcel.setCellValue(excelRow, 1, "Expenses Posted to Accounts");
                            mExcel.setRowFontBold(excelRow);
                            excelRow++;

                            foreach (DataRow rRow in rData.Rows)
                            {
                                mExcel.setCellValue(excelRow, 1, SdlDB.SQLGetString(rRow[1]).Trim());
                                mExcel.setCellValue(excelRow, 2, SdlDB.SQLGetString(rRow[2]).Trim());
                                mExcel.setCellValue(excelRow, 3, SdlDB.SQLGetDecimal(rRow[3]));
                                dExpenses += SdlDB.SQLGetDecimal(rRow[3]);
                                excelRow++;
                            }

                            // Posted-to-account expenses start dExpensesTotal. Other expenses are
                            // added to it later.
                            dExpensesTotal += dExpenses;
                            mExcel.setCellValue(excelRow, 2, "Total Expenses Posted to Accounts");
                            mExcel.setCellValue(excelRow, 3, dExpenses);
                            mExcel.setCellFontColor(excelRow, 2, Color.White);
                            mExcel.setCellColor(excelRow, 2, Color.Orange);
                            mExcel.setCellFontColor(excelRow, 3, Color.White);
                            mExcel.setCellColor(excelRow, 3, Color.Orange);
                            excelRow++;
                        }

                        //------------------------------
                        // Expenses Posted to Reservations
                        //------------------------------
                        if (mShowPostingsToReservations == true)
                        {
                            // dExpenses still holds the account expense total if that section
                            // printed, so the non-zero test below covers both sources. The reset
                            // inside clears it before printing.
                            rData = getSummaryReportNewDataTable(summaryReportTransType.Expenses, pUserID, pCashUpID, transFilter.PostedToReservation, false);
                            foreach (DataRow rRow in rData.Rows)
                            {
                                dExpenses += SdlDB.SQLGetDecimal(rRow[3]);
                            }

                            if (dExpenses != 0)
                            {
                                dExpenses = 0;
                                dChargesPosted = 0;
                                mExcel.setCellValue(excelRow, 1, "Expenses Posted to Reservations");
                                mExcel.setRowFontBold(excelRow);
                                excelRow++;

                                foreach (DataRow rRow in rData.Rows)
                                {
                                    mExcel.setCellValue(excelRow, 1, SdlDB.SQLGetString(rRow[1]).Trim());
                                    mExcel.setCellValue(excelRow, 2, SdlDB.SQLGetString(rRow[2]).Trim());
                                    mExcel.setCellValue(excelRow, 3, SdlDB.SQLGetDecimal(rRow[3]));
                                    dExpenses += SdlDB.SQLGetDecimal(rRow[3]);
                                    excelRow++;
                                }

                                // The reservation expense subtotal also goes into dExpensesTotal.
                                dExpensesTotal += dExpenses;
                                mExcel.setCellValue(excelRow, 2, "Total Expenses Posted to Reservations");
                                mExcel.setCellValue(excelRow, 3, dExpenses);
                                mExcel.setCellFontColor(excelRow, 2, Color.White);
                                mExcel.setCellColor(excelRow, 2, Color.Orange);
                                mExcel.setCellFontColor(excelRow, 3, Color.White);
                                mExcel.setCellColor(excelRow, 3, Color.Orange);
                            }
                        }
                    }
                    // When the reservation expense total was just written, this moves past it.
                    // Otherwise it leaves one blank row.
                    excelRow++;

                    //----------
                    // Totals
                    //----------
                    if (dSalesAndPostings != 0)
                    {
                        mExcel.setCellValue(excelRow, 2, "Total Postings");
                        // The line appears only when postings are non-zero; posted expenses alone
                        // do not show it. The value adds posted expenses to postings. For example,
                        // postings of 250 and posted expenses of 40 print 290.
                        mExcel.setCellValue(excelRow, 3, dSalesAndPostings + dExpensesTotal);
                        mExcel.setCellFontColor(excelRow, 2, Color.White);
                        mExcel.setCellColor(excelRow, 2, Color.Green);
                        mExcel.setCellFontColor(excelRow, 3, Color.White);
                        mExcel.setCellColor(excelRow, 3, Color.Green);
                        excelRow++;
                    }

                    excelRow++;
                    mExcel.setCellValue(excelRow, 2, "Sales + Postings + Levies");
                    // Till sales plus postings. For example, sales of 1000 and postings of 250
                    // give 1250. Posted expenses are not included in this figure.
                    mExcel.setCellValue(excelRow, 3, dSalesTotal + dSalesAndPostings);
                    mExcel.setCellFontColor(excelRow, 2, Color.White);
                    mExcel.setCellColor(excelRow, 2, Color.Green);
                    mExcel.setCellFontColor(excelRow, 3, Color.White);
                    mExcel.setCellColor(excelRow, 3, Color.Green);
                    excelRow++;

                    excelRow++;
                    // Postings are folded into dSalesTotal so that net income counts them. Sales
                    // of 1000 and postings of 250 make it 1250. The variable is then cleared to
                    // collect other expenses.
                    dSalesTotal += dSalesAndPostings;
                    dSalesAndPostings = 0;

                    mExcel.setCellValue(excelRow, 1, "Other Expenses");
                    mExcel.setRowFontBold(excelRow);
                    excelRow++;
                    // Expenses not posted anywhere are listed under Other Expenses. The heading
                    // and total print even when the table is empty, showing 0.
                    rData = getSummaryReportNewDataTable(summaryReportTransType.Expenses, pUserID, pCashUpID, transFilter.ChargesNotPosted, false);
                    foreach (DataRow rRow in rData.Rows)
                    {
                        mExcel.setCellValue(excelRow, 1, SdlDB.SQLGetString(rRow[1]).Trim());
                        mExcel.setCellValue(excelRow, 2, SdlDB.SQLGetString(rRow[2]).Trim());
                        mExcel.setCellValue(excelRow, 3, SdlDB.SQLGetDecimal(rRow[3]));
                        dSalesAndPostings += SdlDB.SQLGetDecimal(rRow[3]);
                        excelRow++;
                    }
                    // dExpensesTotal now holds posted expenses plus other expenses, which is the
                    // figure shown as Total Expenses.
                    dExpensesTotal += dSalesAndPostings;
                    mExcel.setCellValue(excelRow, 2, "Total Other Expenses");
                    mExcel.setCellValue(excelRow, 3, dSalesAndPostings);
                    mExcel.setCellFontColor(excelRow, 2, Color.White);
                    mExcel.setCellColor(excelRow, 2, Color.Orange);
                    mExcel.setCellFontColor(excelRow, 3, Color.White);
                    mExcel.setCellColor(excelRow, 3, Color.Orange);
                    excelRow++;
                    excelRow++;
                    mExcel.setCellValue(excelRow, 2, "Total Expenses");
                    mExcel.setCellValue(excelRow, 3, dExpensesTotal);
                    mExcel.setCellFontColor(excelRow, 2, Color.White);
                    mExcel.setCellColor(excelRow, 2, Color.Orange);
                    mExcel.setCellFontColor(excelRow, 3, Color.White);
                    mExcel.setCellColor(excelRow, 3, Color.Orange);
                    excelRow++;

                    mExcel.setCellValue(excelRow, 2, "Total Net Income");
                    // Expenses are added, not subtracted, so the sign of the stored expense
                    // amounts decides their effect. For example, 1250 with expenses of -150 prints
                    // 1100.
                    mExcel.setCellValue(excelRow, 3, dSalesTotal + dExpensesTotal);
                    mExcel.setCellFontColor(excelRow, 2, Color.White);
                    mExcel.setCellColor(excelRow, 2, Color.Green);
                    mExcel.setCellFontColor(excelRow, 3, Color.White);
                    mExcel.setCellColor(excelRow, 3, Color.Green);
                    excelRow++;
                }

                //---------------------
                // Payments Received
                //---------------------
                excelRow++;
                // The payments part always starts here, after one blank row, whether or not the
                // sales part ran.
                mExcel.setCellValue(excelRow, 1, "Payments Received");
                mExcel.setRowFontBold(excelRow);
                excelRow++;

                // fPayouts sums the pay-out rows. fCashSales is reset per section and is read only
                // by the POS Cash Balance line.
                decimal fPayouts, fCashSales;
                fPayouts = 0;
                fCashSales = 0;

                //-----
                //POS
                //-----
                if (SdlDB.DBServer.MayExecuteApp((int)Apps.uPOS) == true)
                {
                    mExcel.setCellValue(excelRow, 1, "POS");
                    mExcel.setRowFontBold(excelRow);
                    excelRow++;
                    rData = getSummaryReportNewDataTable(summaryReportTransType.Payments, pUserID, pCashUpID, transFilter.POS, false);
                    // Both are cleared so the POS totals cover only this section's rows.
                    dSales = 0; fCashSales = 0;
                    foreach (DataRow rRow in rData.Rows)
                    {
                        dPayments = SdlDB.SQLGetDecimal(rRow[3]);
                        if (SdlDB.SQLGetId(rRow[0]) == 1)   //Cash type
                        {
                            fCashSales += dPayments;
                        }
                        mExcel.setCellValue(excelRow, 1, SdlDB.SQLGetString(rRow[1]).Trim());
                        mExcel.setCellValue(excelRow, 2, SdlDB.SQLGetString(rRow[2]).Trim());
                        mExcel.setCellValue(excelRow, 3, dPayments);
                        // The forex cell is filled only when column 4 is non-zero. Column 5 is
                        // looked up as a currency id in the preloaded list, and an unknown id
                        // gives an empty symbol to getCurrencyFormat.
                        if (SdlDB.SQLGetDecimal(rRow[4]) != 0)
                        {
                            mExcel.setCellValue(excelRow, 4, SdlDB.SQLGetDecimal(rRow[4]));
                            SdhCurrency rCurr = SdlCache.GetCurrency(SdlDB.SQLGetId(rRow[5]), rCurrencies);
                            string sCurr = rCurr != null ? rCurr.Symbol : "";
                            mExcel.setCellFormat(excelRow, 4, mExcel.getCurrencyFormat(sCurr));
                        }
                        dSales += dPayments;
                        excelRow++;
                    }
                    // Pay-out rows are written in the POS list, and their amounts go into dSales.
                    // They therefore also count in the POS total and in Total Receipts.
                    rData = getSummaryReportPayOuts(pUserID, pCashUpID);
                    foreach (DataRow rRow in rData.Rows)
                    {
                        dPayments = SdlDB.SQLGetDecimal(rRow[3]);
                        fPayouts += dPayments;
                        mExcel.setCellValue(excelRow, 1, SdlDB.SQLGetString(rRow[1]).Trim());
                        mExcel.setCellValue(excelRow, 2, SdlDB.SQLGetString(rRow[2]).Trim());
                        mExcel.setCellValue(excelRow, 3, dPayments);
                        dSales += dPayments;
                        excelRow++;
                    }
                    // Shown only when pay-outs sum above zero, so zero or negative pay-outs hide
                    // it. The value is cash payments plus pay-outs; for example, cash of 500 and
                    // pay-outs of 80 print 580.
                    if (fPayouts > 0)
                    {
                        mExcel.setCellValue(excelRow, 2, "Cash Balance");
                        mExcel.setCellValue(excelRow, 3, fPayouts + fCashSales);
                        mExcel.setCellFontColor(excelRow, 2, Color.White);
                        mExcel.setCellColor(excelRow, 2, Color.Blue);
                        mExcel.setCellFontColor(excelRow, 3, Color.White);
                        mExcel.setCellColor(excelRow, 3, Color.Blue);
                        excelRow++;
                    }

                    // The POS total, including pay-outs, is added to receipts before its line is
                    // written.
                    dReceiptsTotal += dSales;


                    mExcel.setCellValue(excelRow, 2, "POS Total");
                    mExcel.setCellValue(excelRow, 3, dSales);
                    mExcel.setCellFontColor(excelRow, 2, Color.White);
                    mExcel.setCellColor(excelRow, 2, Color.Blue);
                    mExcel.setCellFontColor(excelRow, 3, Color.White);
                    mExcel.setCellColor(excelRow, 3, Color.Blue);

                    excelRow++;
                }

                //-------------
                //Reservations
                //-------------
                if ((SdlDB.DBServer.MayExecuteApp((int)Apps.uReservations) == true) || (SdlDB.DBServer.MayExecuteApp((int)Apps.uConference) == true))
                {
                    // The section is entered for either the reservations or the conference app.
                    // This first query is used only to decide whether any non-zero reservation
                    // payments exist.
                    rData = getSummaryReportNewDataTable(summaryReportTransType.Payments, pUserID, pCashUpID, transFilter.Reservations, false);
                    dSales = 0; fCashSales = 0;
                    foreach (DataRow rRow in rData.Rows)
                    {
                        dPayments = SdlDB.SQLGetDecimal(rRow[3]);
                        dSales += dPayments;
                    }
                    // A zero sum skips the whole section, including its blank spacer row, and adds
                    // nothing to dReceiptsTotal.
                    if (dSales != 0)
                    {
                        excelRow++;
                        mExcel.setCellValue(excelRow, 1, "Reservations");
                        mExcel.setRowFontBold(excelRow);
                        excelRow++;
                        // The same table is fetched again for printing, and both accumulators are
                        // cleared so the printed total starts from zero.
                        rData = getSummaryReportNewDataTable(summaryReportTransType.Payments, pUserID, pCashUpID, transFilter.Reservations, false);
                        dSales = 0; fCashSales = 0;
                        foreach (DataRow rRow in rData.Rows)
                        {
                            dPayments = SdlDB.SQLGetDecimal(rRow[3]);
                            if (SdlDB.SQLGetId(rRow[0]) == 1)   //Cash type
                            {
                                fCashSales += dPayments;
                            }

                            mExcel.setCellValue(excelRow, 1, SdlDB.SQLGetString(rRow[1]).Trim());
                            mExcel.setCellValue(excelRow, 2, SdlDB.SQLGetString(rRow[2]).Trim());
                            mExcel.setCellValue(excelRow, 3, dPayments);
                            if (SdlDB.SQLGetDecimal(rRow[4]) != 0)
                            {
                                mExcel.setCellValue(excelRow, 4, SdlDB.SQLGetDecimal(rRow[4]));
                                SdhCurrency rCurr = SdlCache.GetCurrency(SdlDB.SQLGetId(rRow[5]), rCurrencies);
                                string sCurr = rCurr != null ? rCurr.Symbol : "";
                                mExcel.setCellFormat(excelRow, 4, mExcel.getCurrencyFormat(sCurr));
                            }
                            dSales += dPayments;
                            excelRow++;
                        }
                        dReceiptsTotal += dSales;
                        mExcel.setCellValue(excelRow, 2, "Reservations Total");
                        mExcel.setCellValue(excelRow, 3, dSales);
                        mExcel.setCellFontColor(excelRow, 2, Color.White);
                        mExcel.setCellColor(excelRow, 2, Color.Blue);
                        mExcel.setCellFontColor(excelRow, 3, Color.White);
                        mExcel.setCellColor(excelRow, 3, Color.Blue);
                        excelRow++;
                    }
                }

                //--------
                //Accounts
                //--------
                rData = getSummaryReportNewDataTable(summaryReportTransType.Payments, pUserID, pCashUpID, transFilter.Accounts, false);
                // Holds the sum of column 3 for account payments, not a row count. It is
                // recomputed later for account gratuities.
                decimal fRecCount = 0;
                foreach (DataRow rRow in rData.Rows)
                {
                    fRecCount += SdlDB.SQLGetDecimal(rRow[3]);
                }
                // && binds tighter than ||. The section therefore shows either when the current
                // app is neither POSAdmin nor POS and the user holds the account cash-up right, or
                // when account payments sum to non-zero, whatever the app or the right.
                if (((int)SdlDB.CurrentApp != (int)Enums.ShAppTypes.POSAdmin) && ((int)SdlDB.CurrentApp != (int)Apps.uPOS) && SdlCache.ActiveUserMayExecute((int)UserTypes.SDH_UTB_ACCOUNT_CASHUP) || (fRecCount != 0))
                {
                    mExcel.setCellValue(excelRow, 1, "Accounts");
                    mExcel.setRowFontBold(excelRow);
                    excelRow++;
                    dSales = 0; fCashSales = 0;
                    // Walks the same table that was used for the sum, so the listed rows match the
                    // value tested in the condition.
                    foreach (DataRow rRow in rData.Rows)
                    {
                        dPayments = SdlDB.SQLGetDecimal(rRow[3]);
                        if (SdlDB.SQLGetId(rRow[0]) == 1)   //Cash type
                        {
                            fCashSales += dPayments;
                        }

                        mExcel.setCellValue(excelRow, 1, SdlDB.SQLGetString(rRow[1]).Trim());
                        mExcel.setCellValue(excelRow, 2, SdlDB.SQLGetString(rRow[2]).Trim());
                        mExcel.setCellValue(excelRow, 3, dPayments);
                        if (SdlDB.SQLGetDecimal(rRow[4]) != 0)
                        {
                            mExcel.setCellValue(excelRow, 4, SdlDB.SQLGetDecimal(rRow[4]));
                            SdhCurrency rCurr = SdlCache.GetCurrency(SdlDB.SQLGetId(rRow[5]), rCurrencies);
                            string sCurr = rCurr != null ? rCurr.Symbol : "";
                            mExcel.setCellFormat(excelRow, 4, mExcel.getCurrencyFormat(sCurr));
                        }
                        dSales += dPayments;
                        excelRow++;
                    }
                    dReceiptsTotal += dSales;
                    mExcel.setCellValue(excelRow, 2, "Accounts Total");
                    mExcel.setCellValue(excelRow, 3, dSales);
                    mExcel.setCellFontColor(excelRow, 2, Color.White);
                    mExcel.setCellColor(excelRow, 2, Color.Blue);
                    mExcel.setCellFontColor(excelRow, 3, Color.White);
                    mExcel.setCellColor(excelRow, 3, Color.Blue);
                    excelRow++;
                }

                //-------
                // Conf
                //------
                if (SdlDB.DBServer.MayExecuteApp((int)Apps.uConference) == true)
                {
                    // The conference section depends only on the conference app. Unlike
                    // reservations, it writes its heading and total even when no rows come back.
                    rData = getSummaryReportNewDataTable(summaryReportTransType.Payments, pUserID, pCashUpID, transFilter.Conference, false);
                    mExcel.setCellValue(excelRow, 1, "Conferences");
                    mExcel.setRowFontBold(excelRow);
                    excelRow++;
                    rData = getSummaryReportNewDataTable(summaryReportTransType.Payments, pUserID, pCashUpID, transFilter.Conference, false);
                    dSales = 0; fCashSales = 0;
                    foreach (DataRow rRow in rData.Rows)
                    {
                        dPayments = SdlDB.SQLGetDecimal(rRow[3]);
                        if (SdlDB.SQLGetId(rRow[0]) == 1)   //Cash type
                        {
                            fCashSales += dPayments;
                        }

                        mExcel.setCellValue(excelRow, 1, SdlDB.SQLGetString(rRow[1]).Trim());
                        mExcel.setCellValue(excelRow, 2, SdlDB.SQLGetString(rRow[2]).Trim());
                        mExcel.setCellValue(excelRow, 3, dPayments);
                        if (SdlDB.SQLGetDecimal(rRow[4]) != 0)
                        {
                            mExcel.setCellValue(excelRow, 4, SdlDB.SQLGetDecimal(rRow[4]));
                            SdhCurrency rCurr = SdlCache.GetCurrency(SdlDB.SQLGetId(rRow[5]), rCurrencies);
                            string sCurr = rCurr != null ? rCurr.Symbol : "";
                            mExcel.setCellFormat(excelRow, 4, mExcel.getCurrencyFormat(sCurr));
                        }
                        dSales += dPayments;
                        excelRow++;
                    }
                    dReceiptsTotal += dSales;
                    mExcel.setCellValue(excelRow, 2, "Conferences Total");
                    mExcel.setCellValue(excelRow, 3, dSales);
                    mExcel.setCellFontColor(excelRow, 2, Color.White);
                    mExcel.setCellColor(excelRow, 2, Color.Blue);
                    mExcel.setCellFontColor(excelRow, 3, Color.White);
                    mExcel.setCellColor(excelRow, 3, Color.Blue);
                    excelRow++;
                    // The extra increment leaves a blank row before Total Receipts, but only when
                    // this section ran.
                    excelRow++;
                }

                //------------
                // Sale Totals
                //------------
                mExcel.setCellValue(excelRow, 2, "Total Receipts");
                // Only the sections that printed contribute to this figure. For example, POS 1200
                // and Accounts 300 with no other sections print 1500.
                mExcel.setCellValue(excelRow, 3, dReceiptsTotal);
                mExcel.setCellFontColor(excelRow, 2, Color.White);
                mExcel.setCellColor(excelRow, 2, Color.Blue);
                mExcel.setCellFontColor(excelRow, 3, Color.White);
                mExcel.setCellColor(excelRow, 3, Color.Blue);
                excelRow++;

                //---------------
                //Gratuities
                //--------------
                excelRow++;
                mExcel.setCellValue(excelRow, 1, "Gratuities");
                mExcel.setRowFontBold(excelRow);
                excelRow++;
                // Cleared so the variable now collects gratuities across all of the blocks below.
                dSalesAndPostings = 0;
                if (SdlDB.DBServer.MayExecuteApp((int)Apps.uPOS) == true)
                {
                    mExcel.setCellValue(excelRow, 1, "POS");
                    mExcel.setRowFontBold(excelRow);
                    excelRow++;
                    // Here dPayments is a running sum, not a single row's amount, and becomes the
                    // POS gratuity subtotal.
                    dPayments = 0;
                    rData = getSummaryReportNewDataTable(summaryReportTransType.Gratuities, pUserID, pCashUpID, transFilter.POS, false);
                    foreach (DataRow rRow in rData.Rows)
                    {
                        mExcel.setCellValue(excelRow, 1, SdlDB.SQLGetString(rRow[1]).Trim());
                        mExcel.setCellValue(excelRow, 2, SdlDB.SQLGetString(rRow[2]).Trim());
                        mExcel.setCellValue(excelRow, 3, SdlDB.SQLGetDecimal(rRow[3]));
                        dPayments += SdlDB.SQLGetDecimal(rRow[3]);
                        excelRow++;
                    }
                    dSalesAndPostings += dPayments;
                    mExcel.setCellValue(excelRow, 2, "POS Total");
                    mExcel.setCellValue(excelRow, 3, dPayments);
                    mExcel.setCellFontColor(excelRow, 2, Color.White);
                    mExcel.setCellColor(excelRow, 2, Color.Orange);
                    mExcel.setCellFontColor(excelRow, 3, Color.White);
                    mExcel.setCellColor(excelRow, 3, Color.Orange);
                    excelRow++;
                }
                // This blank row is written whether or not the POS gratuity block ran.
                excelRow++;
                // The reservation gratuities block depends only on uReservations, unlike the
                // payments section, which also accepts uConference.
                if (SdlDB.DBServer.MayExecuteApp((int)Apps.uReservations) == true)
                {
                    mExcel.setCellValue(excelRow, 1, "Reservations");
                    mExcel.setRowFontBold(excelRow);
                    excelRow++;
                    // dExpenses is reused as the subtotal for each remaining gratuity block and is
                    // cleared at the start of each one.
                    dExpenses = 0;
                    rData = getSummaryReportNewDataTable(summaryReportTransType.Gratuities, pUserID, pCashUpID, transFilter.Reservations, false);
                    foreach (DataRow rRow in rData.Rows)
                    {
                        mExcel.setCellValue(excelRow, 1, SdlDB.SQLGetString(rRow[1]).Trim());
                        mExcel.setCellValue(excelRow, 2, SdlDB.SQLGetString(rRow[2]).Trim());
                        mExcel.setCellValue(excelRow, 3, SdlDB.SQLGetDecimal(rRow[3]));
                        dExpenses += SdlDB.SQLGetDecimal(rRow[3]);
                        excelRow++;
                    }
                    dSalesAndPostings += dExpenses;
                    mExcel.setCellValue(excelRow, 2, "Reservations Total");
                    mExcel.setCellValue(excelRow, 3, dExpenses);
                    mExcel.setCellFontColor(excelRow, 2, Color.White);
                    mExcel.setCellColor(excelRow, 2, Color.Orange);
                    mExcel.setCellFontColor(excelRow, 3, Color.White);
                    mExcel.setCellColor(excelRow, 3, Color.Orange);
                    excelRow++;
                }

                rData = getSummaryReportNewDataTable(summaryReportTransType.Gratuities, pUserID, pCashUpID, transFilter.Accounts, false);
                // Recomputed from account gratuities, then tested with the same app and user-right
                // condition as account payments.
                fRecCount = 0;
                foreach (DataRow rRow in rData.Rows)
                {
                    fRecCount += SdlDB.SQLGetDecimal(rRow[3]);
                }
                if (((int)SdlDB.CurrentApp != (int)Enums.ShAppTypes.POSAdmin) && ((int)SdlDB.CurrentApp != (int)Apps.uPOS) && SdlCache.ActiveUserMayExecute((int)UserTypes.SDH_UTB_ACCOUNT_CASHUP) || (fRecCount != 0))
                {
                    mExcel.setCellValue(excelRow, 1, "Accounts");
                    mExcel.setRowFontBold(excelRow);
                    excelRow++;
                    dExpenses = 0;
                    foreach (DataRow rRow in rData.Rows)
                    {
                        mExcel.setCellValue(excelRow, 1, SdlDB.SQLGetString(rRow[1]).Trim());
                        mExcel.setCellValue(excelRow, 2, SdlDB.SQLGetString(rRow[2]).Trim());
                        mExcel.setCellValue(excelRow, 3, SdlDB.SQLGetDecimal(rRow[3]));
                        dExpenses += SdlDB.SQLGetDecimal(rRow[3]);
                        excelRow++;
                    }
                    dSalesAndPostings += dExpenses;
                    mExcel.setCellValue(excelRow, 2, "Accounts Total");
                    mExcel.setCellValue(excelRow, 3, dExpenses);
                    mExcel.setCellFontColor(excelRow, 2, Color.White);
                    mExcel.setCellColor(excelRow, 2, Color.Orange);
                    mExcel.setCellFontColor(excelRow, 3, Color.White);
                    mExcel.setCellColor(excelRow, 3, Color.Orange);
                    excelRow++;
                }

                // The conference gratuities block depends only on the current app, not on
                // MayExecuteApp, so it runs in any app other than POSAdmin and POS.
                if (((int)SdlDB.CurrentApp != (int)Enums.ShAppTypes.POSAdmin) && ((int)SdlDB.CurrentApp != (int)Apps.uPOS))
                {
                    mExcel.setCellValue(excelRow, 1, "Conferences");
                    mExcel.setRowFontBold(excelRow);
                    excelRow++;
                    dExpenses = 0;
                    rData = getSummaryReportNewDataTable(summaryReportTransType.Gratuities, pUserID, pCashUpID, transFilter.Conference, false);
                    foreach (DataRow rRow in rData.Rows)
                    {
                        mExcel.setCellValue(excelRow, 1, SdlDB.SQLGetString(rRow[1]).Trim());
                        mExcel.setCellValue(excelRow, 2, SdlDB.SQLGetString(rRow[2]).Trim());
                        mExcel.setCellValue(excelRow, 3, SdlDB.SQLGetDecimal(rRow[3]));
                        dExpenses += SdlDB.SQLGetDecimal(rRow[3]);
                        excelRow++;
                    }
                    dSalesAndPostings += dExpenses;
                    mExcel.setCellValue(excelRow, 2, "Conferences Total");
                    mExcel.setCellValue(excelRow, 3, dExpenses);
                    mExcel.setCellFontColor(excelRow, 2, Color.White);
                    mExcel.setCellColor(excelRow, 2, Color.Orange);
                    mExcel.setCellFontColor(excelRow, 3, Color.White);
                    mExcel.setCellColor(excelRow, 3, Color.Orange);
                    excelRow++;
                }

                excelRow++;
                mExcel.setCellValue(excelRow, 2, "Total Gratuities");
                // The sum of every gratuity subtotal written above. Blocks that did not run
                // contribute nothing.
                mExcel.setCellValue(excelRow, 3, dSalesAndPostings);
                mExcel.setCellFontColor(excelRow, 2, Color.White);
                mExcel.setCellColor(excelRow, 2, Color.Orange);
                mExcel.setCellFontColor(excelRow, 3, Color.White);
                mExcel.setCellColor(excelRow, 3, Color.Orange);
                excelRow++;

                //------------
                // Sale Totals
                //------------
                excelRow++;
                mExcel.setCellValue(excelRow, 2, "Total Receipts less Gratuities");
                // The gratuity sum is added to receipts as it is stored. Receipts of 1500 and
                // gratuities of -60 print 1440.
                mExcel.setCellValue(excelRow, 3, dReceiptsTotal + dSalesAndPostings);
                mExcel.setCellFontColor(excelRow, 2, Color.White);
                mExcel.setCellColor(excelRow, 2, Color.Blue);
                mExcel.setCellFontColor(excelRow, 3, Color.White);
                mExcel.setCellColor(excelRow, 3, Color.Blue);
                // printEmployeeCommissions takes the cursor next, and its return value becomes the
                // new cursor. The following section therefore starts below whatever rows it wrote.
                excelRow++;

                //-----------------
                // Employee Commissions
                //-----------------
                excelRow = printEmployeeCommissions(excelRow, pUserID, pCashUpID);

                //-----------------
                // Change by User
                //-----------------
                excelRow++;
                mExcel.setCellValue(excelRow, 1, "Altered Transactions by User");
                mExcel.setRowFontBold(excelRow);
                excelRow++;
                dSalesAndPostings = 0;
                // Lists reversed transactions across all filters, with no section or app test, so
                // it is always written.
                rData = getSummaryReportNewDataTable(summaryReportTransType.Reversed, pUserID, pCashUpID, transFilter.All, false);
                foreach (DataRow rRow in rData.Rows)
                {
                    // The whole row's font is set to red before its cells are filled, which marks
                    // each altered transaction.
                    mExcel.setRowFontColor(excelRow, Color.Red);
                    mExcel.setCellValue(excelRow, 1, SdlDB.SQLGetString(rRow[1]).Trim());
                    mExcel.setCellValue(excelRow, 2, SdlDB.SQLGetString(rRow[2]).Trim());
                    mExcel.setCellValue(excelRow, 3, SdlDB.SQLGetDecimal(rRow[3]));
                    dSalesAndPostings += SdlDB.SQLGetDecimal(rRow[3]);
                    excelRow++;
                }
                mExcel.setCellValue(excelRow, 2, "Total Altered Transactions by User");
                mExcel.setCellValue(excelRow, 3, dSalesAndPostings);
                mExcel.setCellFontColor(excelRow, 2, Color.White);
                mExcel.setCellColor(excelRow, 2, Color.Red);
                mExcel.setCellFontColor(excelRow, 3, Color.White);
                // No cursor increment follows, because this is the report's last written line.
                mExcel.setCellColor(excelRow, 3, Color.Red);
            }
            catch (Exception ex)
            {
                // The original exception is kept as the inner exception. Rows already written to
                // mExcel before the failure are not removed here.
                throw new Exception("Could not load transactions", ex);
            };
        }
    }
}
