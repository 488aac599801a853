/*
 * Builds an Excel report for the report type chosen on the form. The Generate click handler opens
 * a new workbook, resets the shared row and column cursor, fixes an inclusive date range, and
 * writes a heading and description text. It then hands off to a per-report helper that writes the
 * data rows. Every helper works through the shared fields mExcelView, mRow, mCol, mStartDate and
 * mEndDate, so they rely on the handler having set these first, and each writes at mRow and moves
 * it down. The credit-note report is filled in this file: a grouped SQL query turns each
 * credit-note group into one sheet row with a negated amount, followed by a running total. The
 * file also declares small value types for id pairs, combo box items and conference reservation
 * data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using JalvaVel;
using DorraVan;

namespace ZenviDex
{
    using ClosedXML = DorraVan.ClosedXML;
    using JalvaVel.LordaliaWCF;
    public partial class SuhInvoices : FormTemplate
    {
        /// <summary>
        /// Runs the whole report build for the current mReportName. Each case writes its own title
        /// and description at the current mRow, then calls the helper that writes data. The Excel
        /// view is shown at the end for every case except a declined long-running daily report.
        /// </summary>
        private void GenerateButton_Click(object sender, EventArgs e)
        {
            // Stays empty unless the aged-analysis case picks a suffix, so that heading gets no
            // suffix when the Guest button is selected or no radio button is checked.
            string title = "";

            // Nothing is built without an active database. The return comes before the cursor is
            // changed, so there is nothing to restore.
            if ( !SdlDB.Active )
            {
                return;
            }

            // Keeps the current cursor so every exit path after the wait cursor is set can put it
            // back.
            Cursor cur = Cursor;
            Cursor = Cursors.WaitCursor;

            // A fresh workbook is created on each click, named from the report name's text.
            // Nothing from an earlier run carries over into it.
            mExcelView = new ClosedXML(mReportName.ToString());

            // Resets the shared write position to the top-left cell. Every helper below writes at
            // mRow and mCol and moves them forward, so stale values from a previous run would
            // misplace the whole sheet.
            mRow = mCol = 1;

            // Dropping the time part makes the range start at midnight of the picked start day.
            mStartDate = StartDateTimePicker.Value.Date;
            // Moves the end to the last second of the picked end day, so the whole day is
            // included. For example, an end picked as day D at 14:30 becomes D at 00:00, then D+1
            // at 00:00, and finally D at 23:59:59.
            mEndDate = EndDateTimePicker.Value.Date.AddDays(1).AddSeconds(-1);

            // Called before any cell is written, so it precedes every row the cases produce.
            setFormatting();

            printEstHeaderInfo();

            // Leaves a blank row between the header block and the report title.
            mRow++;

            // A report name with no matching case gets only the header block, and the workbook is
            // still shown.
            switch ( mReportName )
            {
                // Three report names in a row share getDetailedSumInvoices. Only the title and
                // description text written here differ between them.
                case ReportName.DetailedSumInvoicesCanc :
                    printReportName("Cancelled Invoices for: "+ mStartDate.Date.ToString("dd/MM/yyyy") + " to " + mEndDate.Date.ToString("dd/MM/yyyy"));
                    mRow++;
                    mExcelView.setCellValue(mRow++, mCol, "This report lists all the cancelled invoices for the period selected.");
                    mExcelView.setCellValue(mRow++, mCol, "The effective date, cancellation or created date can be used as the selection criteria.");
                    mExcelView.setCellValue(mRow++, mCol, "The effective date is the date that appears on the invoice. It is set as the creation date unless altered.");
                    mExcelView.setCellValue(mRow++, mCol, "The report displays all detail contained on an invoice including the user that cancelled the invoice and cancellation reason.");
                    mRow++;
                    // The data rows follow straight after the blank row left by the line above.
                    getDetailedSumInvoices();
                    
                    break;
                
                case ReportName.DetailedSumInvoicesActive :
                    printReportName("Invoices for: "+ mStartDate.Date.ToString("dd/MM/yyyy") + " to " + mEndDate.Date.ToString("dd/MM/yyyy") );
                    mRow++;
                    mExcelView.setCellValue(mRow++, mCol, "This report lists all invoices per  reservation within a selected period.");
                    mExcelView.setCellValue(mRow++, mCol, "The effective or creation date can be used as the selection criteria.");
                    mExcelView.setCellValue(mRow++, mCol, "The effective date is the date that appears on the invoice. It is set as the creation date unless altered. ");
                    mExcelView.setCellValue(mRow++, mCol, "The report displays the invoice number, effective and creation dates, user who created the invoice, folio number, arrival and departure dates, nights, guest name. account, charges, expenses, payments and the total.");
                    mRow++;
                    getDetailedSumInvoices();
                    break;

                case ReportName.TaxReturn :
                    printReportName("Invoices for: "+ mStartDate.Date.ToString("dd/MM/yyyy") + " to " + mEndDate.Date.ToString("dd/MM/yyyy") );
                    mRow++;
                    mExcelView.setCellValue(mRow++, mCol, "This report generates a list of all the invoices created, where either the effective or the created date of the invoices falls between the user specified time period.");
                    mExcelView.setCellValue(mRow++, mCol, "Items are sorted according to invoice number.");
                    mExcelView.setCellValue(mRow++, mCol, "The report displays invoice details such as the dates, the guest, all the amounts present on the invoices and the total.");
                    mRow++;
                    getDetailedSumInvoices();
                    break;

                case ReportName.ConferenceInvoices:
                    printReportName("Conference Invoices for: " + mStartDate.Date.ToString("dd/MM/yyyy") + " to " + mEndDate.Date.ToString("dd/MM/yyyy"));
                    // Writing an empty string and advancing mRow leaves a blank spacer row under
                    // the title.
                    mExcelView.setCellValue(mRow++, mCol,"");
                    mExcelView.setCellValue(mRow++, mCol,"This report generates a list of all active conference sales revenues between a user specified time period.");
                    mRow++;
                    // Passes true here and false in the reservation case, using the same date
                    // range for both.
                    printConfDetails(true, mStartDate, mEndDate);
                    break;

                case ReportName.ReservationInvoices :
                    printReportName("Reservation Invoices for: "+ mStartDate.Date.ToString("dd/MM/yyyy") + " to " + mEndDate.Date.ToString("dd/MM/yyyy"));
                    mExcelView.setCellValue(mRow++, mCol,"A list of sales revenue generated for a user defined period.");
                    mRow++;
                    printConfDetails(false, mStartDate, mEndDate);
                    break;

                case ReportName.InvoiceByGLCode:
                    printReportName("Invoiced Transactions by GL Codes for: " + mStartDate.Date.ToString("dd/MM/yyyy") + " to " + mEndDate.Date.ToString("dd/MM/yyyy"));
                    mExcelView.setCellValue(mRow++, mCol,"");
                    mExcelView.setCellValue(mRow++, mCol, "This report lists all invoiced transactions for the period selected.");
                    mExcelView.setCellValue(mRow++, mCol, "The effective or creation date can be used as the selection criteria.");
                    mExcelView.setCellValue(mRow++, mCol, "The effective date is the date that appears on the invoice. It is set as the creation date unless altered.");
                    // This description text is written as-is into the sheet, including its quote
                    // characters.
                    mExcelView.setCellValue(mRow++, mCol, "Transactions are summarised as specified in the table “Map GL codes”  table with totals for Sales (Charges), Expenses (COS) and Receipts (payments) at the end of each section.");
                    mRow++;
                    getInvByGLCode();
                    break;

                case ReportName.DetailedActiveCompanyInvoices :
                    printReportName("Active Company Invoices: " + mStartDate.Date.ToString("dd/MM/yyyy") + " to " + mEndDate.Date.ToString("dd/MM/yyyy"));
                    mExcelView.setCellValue(mRow++, mCol,"");
                    mExcelView.setCellValue(mRow++, mCol,"This report lists all details contained on all invoices issued to all companies between a user defined time period. Invoices are listed in ascending order of Invoice number.");
                    mExcelView.setCellValue(mRow++, mCol,"The report may be produced by Effective or Creation date.");
                    mExcelView.setCellValue(mRow++, mCol,"Effective date is the date the invoice becomes effective and is normally the same as the capture date (i.e. the date the invoice was created), but may be changed to reflect a more accurate date.");
                    mExcelView.setCellValue(mRow++, mCol,"The capture date may not be changed and is the date the invoice was created.");
                    mExcelView.setCellValue(mRow++, mCol,"The report indicates each item that was on each of these invoices as well as their amounts and the total for each individual invoice.");
                    // The active company report passes false, and the cancelled case below passes
                    // true. No blank row is added before the data in either case.
                    getDetailedCompanyInvoices(false);
                    break;

                case ReportName.DetailedCancelledCompanyInvoices:
                    printReportName("Detailed Cancelled Company Invoices: " + mStartDate.Date.ToString("dd/MM/yyyy") + " to " + mEndDate.Date.ToString("dd/MM/yyyy"));
                    mExcelView.setCellValue(mRow++, mCol,"");
                    mExcelView.setCellValue(mRow++, mCol,"This report list all details contained on all cancelled invoices issued to all companies between a selected date range." +
                                                  "Invoices are listed in order of invoice number.");
                    mExcelView.setCellValue(mRow++, mCol,"The report may be produced by effective, cancelled or creation date.");
                    mExcelView.setCellValue(mRow++, mCol,"Effective date is the date the invoice becomes effective and is normally the same as the capture date (i.e. the date the invoice was created), but may be changed to reflect a more accurate date.");
                    mExcelView.setCellValue(mRow++, mCol,"Cancelled date is the date the invoice was cancelled on.");
                    mExcelView.setCellValue(mRow++, mCol,"The creation date may not be changed and is the date the invoice was created (captured).");
                    mExcelView.setCellValue(mRow++, mCol,"The report lists the items that were on each cancelled invoice as well as the amounts of each cancelled invoice.");
                    getDetailedCompanyInvoices(true);
                    break;

                case ReportName.DetailedActiveAccountInvoices:
                    printReportName("Detailed Active Account Invoices: "+ mStartDate.Date.ToString("dd/MM/yyyy") + " to " + mEndDate.Date.ToString("dd/MM/yyyy"));
                    mExcelView.setCellValue(mRow++, mCol,"");
                    mExcelView.setCellValue(mRow++, mCol,"This report generates a detailed list of all invoices created where either the effective date or " +
                                                  "the created date falls in between the user specified time period, for all patron and employee accounts only.");
                    mRow++;
                    // Uses the same true/false split as the company reports: false for active
                    // invoices and true for the cancelled case.
                    getDetailedAccountInvoices(false);
                    break;

                case ReportName.DetailedCancelledAccountInvoices:
                    printReportName("Detailed Cancelled Account Invoices: "+ mStartDate.Date.ToString("dd/MM/yyyy") + " to " + mEndDate.Date.ToString("dd/MM/yyyy"));
                    mExcelView.setCellValue(mRow++, mCol,"");
                    mExcelView.setCellValue(mRow++, mCol,"This report generates a detailed list of all cancelled invoices created where either the effective date, " +
                                                  "the cancelled date or the created date falls in between the user specified time period, for all patron and employee accounts only.");
                    mRow++;
                    getDetailedAccountInvoices(true);
                    break;

                case ReportName.InvDepartmental :

                    // The title follows the first checked radio button in the order All, Guest,
                    // Account, Company. If none is checked, no title is written, but the
                    // description and data steps still run.
                    if ( AllRadioButton.Checked )
                    {
                        printReportName("Departmental Income Report - Including Guests, Accounts and Companies: " + mStartDate.Date.ToString("dd/MM/yyyy") + " to " + mEndDate.Date.ToString("dd/MM/yyyy"));
                    }
                    else if ( GuestRadioButton.Checked )
                    {
                        printReportName("Departmental Income Report for Guests: " + mStartDate.Date.ToString("dd/MM/yyyy") + " to " + mEndDate.Date.ToString("dd/MM/yyyy"));
                    }
                    else if ( AccountRadioButton.Checked )
                    {
                        printReportName("Departmental Income for Accounts: " + mStartDate.Date.ToString("dd/MM/yyyy") + " to " + mEndDate.Date.ToString("dd/MM/yyyy"));
                    }
                    else if ( CompanyRadioButton.Checked )
                    {
                        printReportName("Departmental Income Report for Companies: " + mStartDate.Date.ToString("dd/MM/yyyy") + " to " + mEndDate.Date.ToString("dd/MM/yyyy"));
                    }

                    // The description block is written after the title and before the data, so the
                    // rows stay in that order on the sheet.
                    if ( mReportName == ReportName.InvDepartmental )
                    {
                        mExcelView.setCellValue(mRow++, mCol,"");
                        mExcelView.setCellValue(mRow++, mCol,"This report summarises all invoiced transactions by product type for the selected period.");
                        mExcelView.setCellValue(mRow++, mCol,"The effective or capture date can be used as the selection criteria.");
                        mExcelView.setCellValue(mRow++, mCol,"The effective date is the date that appears on the invoice. It is set as the creation date unless altered.");
                        mExcelView.setCellValue(mRow++, mCol,"The report is produced by product type with totals for charges (sales) expenses (cos) and payments.");
                        mExcelView.setCellValue(mRow++, mCol,"A quantity is displayed which is the total quantity per product type  for the period (qty is the number of units sold or recorded for each transaction).");
                        mRow++;
                    }
                
                    // Uses the same radio-button precedence as the title above to choose which
                    // departmental query fills the data rows.
                    if ( AllRadioButton.Checked )
                    {
                        getInvDepartmentalAll();
                    } 
                    else if ( GuestRadioButton.Checked )
                    {
                        getInvDepartmentalGuests();
                    } 
                    else if ( AccountRadioButton.Checked )
                    {
                        getInvDepartmentalAccounts();
                    } 
                    else if ( CompanyRadioButton.Checked )
                    {
                        getInvDepartmentalCompanies();
                    }

                    break;

                case ReportName.Invoices :

                    // Only the All branch writes description lines. The Guest, Account and Company
                    // branches write just a title before their data.
                    if ( AllRadioButton.Checked )
                    {
                        printReportName("Invoices for the period: " + mStartDate.Date.ToString("dd/MM/yyyy") + " to " + mEndDate.Date.ToString("dd/MM/yyyy"));
                        mExcelView.setCellValue(mRow++, mCol, "This report lists all invoices with an effective or creation date that falls within the period selected.");
                        mExcelView.setCellValue(mRow++, mCol, "The effective date is the date that appears on the invoice. It is set as the creation date unless altered.");
                        mExcelView.setCellValue(mRow++, mCol, "The report can be filtered by guest, account, company or all invoices.");
                        mExcelView.setCellValue(mRow++, mCol, "The report can be summarized by product or product type.");
                        mExcelView.setCellValue(mRow++, mCol, "All sales(charges), expenses and payments are detailed for each invoice.");
                        mRow++;
                        getAllInvoices();
                    }
                    else if ( GuestRadioButton.Checked )
                    {
                        printReportName("Guest Invoices for the period: " + mStartDate.Date.ToString("dd/MM/yyyy") + " to " + mEndDate.Date.ToString("dd/MM/yyyy"));
                        getGuestInvoices();
                    }
                    else if ( AccountRadioButton.Checked )
                    {
                        printReportName("Account Invoices for the period: " + mStartDate.Date.ToString("dd/MM/yyyy") + " to " + mEndDate.Date.ToString("dd/MM/yyyy"));
                        getAccountInvoices();
                    }
                    else if ( CompanyRadioButton.Checked )
                    {
                        printReportName("Company Invoices for the period: " + mStartDate.Date.ToString("dd/MM/yyyy") + " to " + mEndDate.Date.ToString("dd/MM/yyyy"));
                        getCompanyInvoices();
                    }
                    break;

                case ReportName.AgedAnalInvoices :

                    // The Guest radio button has no branch here, so for it the title keeps the
                    // empty suffix. This heading also shows no date range.
                    if ( AllRadioButton.Checked )
                    {
                        title = " for Accounts and Companies";
                    }
                    else if ( CompanyRadioButton.Checked )
                    {
                        title = " for Companies";
                    } 
                    else if ( AccountRadioButton.Checked )
                    {
                        title = " for Accounts ";
                    }
                    
                    // The description lines go directly under the title, with no blank spacer row.
                    printReportName("Aged Analysis with Invoices" + title);
                    mExcelView.setCellValue(mRow++, mCol, "The age analysis report consists of all invoices where an outstanding balance exist after allocation of any payment and/or expense has been processed.");
                    mExcelView.setCellValue(mRow++, mCol, "It also reports on any payments and expenses that have been recorded and not allocated.");
                    mExcelView.setCellValue(mRow++, mCol, "The ageing is done using the invoice creation date as the measure of how old the debt is and includes ageing for current, 30 Days, 60 Days, 90 Days and 120+ Days.");
                    mExcelView.setCellValue(mRow++, mCol, " Items are sorted in alphabetical order of the entity name. User is given the option to display all entities, guests only or a specific company's outstanding balances on the report.");
                    mRow++;
                    AgedAnalInvoices();
                    break;

                case ReportName.ActiveInvoicesDetailed :
                    printReportName("Detailed List of Invoices for the period: " + mStartDate.Date.ToString("dd/MM/yyyy") + " to " + mEndDate.Date.ToString("dd/MM/yyyy"));
                    mExcelView.setCellValue(mRow++, mCol, "This report lists all invoices for the period selected.");
                    mExcelView.setCellValue(mRow++, mCol, "The effective date or creation date can be used as the selection criteria.");
                    mExcelView.setCellValue(mRow++, mCol, "The effective date is the date that appears on the invoice. It is set as the creation date unless altered.");
                    mExcelView.setCellValue(mRow++, mCol, "The report displays the detail of all transactions that appear on the invoice.");
                    mRow++;
                    ActiveInvoices();
                    break;

                case ReportName.CancelledInvoicesDetailed :
                    printReportName("Detailed List of Cancelled Invoices for the period: " + mStartDate.Date.ToString("dd/MM/yyyy") + " to " + mEndDate.Date.ToString("dd/MM/yyyy"));
                    mExcelView.setCellValue(mRow++, mCol, "This report lists all the cancelled invoices for the period selected.");
                    mExcelView.setCellValue(mRow++, mCol, "The effective date, cancellation or created date can be used as the selection criteria.");
                    mExcelView.setCellValue(mRow++, mCol, "The effective date is the date that appears on the invoice. It is set as the creation date unless altered.");
                    mExcelView.setCellValue(mRow++, mCol, "The report displays the detail of all transactions that appear on the invoice.");
                    mRow++;
                    CancelledInvoices();
                    break;

                // Both daily report names share one helper and one size check, and no title is
                // written here.
                case ReportName.DailyActiveInvoicesProd :
                case ReportName.DailyActiveInvoicesProdType :
                    // Because mEndDate ends at 23:59:59, the gap is always just under a whole
                    // number of days. Start D and end D+6 gives about 6.99 days, so there is no
                    // prompt. End D+7 gives about 7.99 days, so the user is asked first.
                    if ( (mEndDate - mStartDate).TotalDays >= 7 )
                    {
                        if ( MessageBox.Show("This report might take a while to generate.\nWould you like to continue anyway?",
                                             "Semper",
                                             MessageBoxButtons.YesNo,
                                             MessageBoxIcon.Asterisk) == DialogResult.No )
                        {
                            // Declining must restore the saved cursor before returning, because
                            // this path skips the cursor reset at the end of the method.
                            Cursor = cur;
                            return;
                        }
                    }
                    DailyActiveInvoicesProd();
                    break;

                // Unlike the other cases, this one writes its own column header row here, and
                // getCreditNotes fills rows under it starting at the next mRow.
                case ReportName.CreditNotes :
                    printReportName("List of Credit Notes for the period: " + mStartDate.Date.ToString("dd/MM/yyyy") + " to " + mEndDate.Date.ToString("dd/MM/yyyy"));
                    mRow++;
                    mExcelView.setCellValue(mRow++, mCol, "This report lists all the credit notes generated for the period selected.");
                    mExcelView.setCellValue(mRow++, mCol, "The created date is the date on which the credit note was generated.");
                    mRow++;
                    // Two spacer rows separate the description from the column headers.
                    mRow++;
                    // Bolds the header row before its cells are filled. mCol then moves across
                    // columns 1 to 5 in the order the data loop uses.
                    mExcelView.setRowFontBold(mRow);
                    mExcelView.setColWidth(mCol,10);                               
                    mExcelView.setCellValue(mRow, mCol++, "Invoice No.");
                    mExcelView.setCellValue(mRow, mCol++, "Folio No.");                               
                    // Widths are set only for columns 1, 3, 4 and 5. The folio column keeps its
                    // default width.
                    mExcelView.setColWidth(mCol,16);                               
                    mExcelView.setCellValue(mRow, mCol++, "Created");
                    mExcelView.setColWidth(mCol,18);
                    mExcelView.setCellValue(mRow, mCol++, "Account Name");
                    mExcelView.setColWidth(mCol,14);                               
                    mExcelView.setCellValue(mRow, mCol++, "Amount");
                    // Moves to the first data row while leaving mCol at 6; getCreditNotes resets
                    // it to 1 for each row.
                    mRow++;
                    getCreditNotes();
                    break;
            }

            // Shows the finished workbook after whichever case ran.
            mExcelView.showExcel();
            // Puts back the cursor saved before the wait cursor was set.
            Cursor = cur;
        }

        /// <summary>
        /// Writes one sheet row per credit-note group found in mStartDate..mEndDate, then a bold
        /// totals row. It relies on the caller having written the column headers and placed mRow on
        /// the first data row.
        /// </summary>
        private void getCreditNotes()
        {
            string sql;
            DataTable ds;
            Decimal lAmount;
            Decimal lTotAmount;
            List<BelraBex.Structs.DBParam> lParams;
            BelraBex.Structs.DBParam param;

            // Both running values start at zero, so an empty result still writes a totals row
            // showing 0.
            lAmount = lTotAmount = 0;
            
            // Sums transaction amounts per group. Because DateCreated is part of the grouping,
            // rows for the same invoice created at different times come out as separate lines.
            sql =  "SELECT Trans.CreditNote_InvoiceID,Trans.ReservationID,Trans.DateCreated,SUM(Trans.Amount) AS Amount,";
            // The display name comes from the shared accounts table when AccountID matches.
            // Otherwise it is the contact's first and last names joined by a space, with a missing
            // part treated as empty, so a contact with only a last name shows a leading space.
            sql += "ISNULL((SELECT " + SdlCache.GetSharedTableName("SdAccounts") + ".Name FROM " + SdlCache.GetSharedTableName("SdAccounts");
            sql += " (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID = Trans.AccountID), (SELECT ISNULL(FirstName, '') + ' ' + ISNULL(LastName, '') FROM ";
            sql += SdlCache.GetSharedTableName("SdContacts") + " (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID = Trans.ContactID)) ";
            sql += "FROM SdTransactions Trans (NOLOCK) ";
            // Rows are restricted to a fixed expense type id, to dates within the range, and to
            // transactions with no Cancel_TransactionID.
            sql += "WHERE Trans.Expensetypeid = 24";
            sql += " AND Trans.DateCreated >= @StartDate AND Trans.DateCreated <= @EndDate AND Trans.Cancel_TransactionID IS NULL ";
            // ContactID and AccountID are in the grouping so the name subqueries can use them.
            // This means the same invoice with different parties yields separate rows.
            sql += "GROUP BY Trans.CreditNote_InvoiceID,Trans.ReservationID,Trans.DateCreated,Trans.ContactID,Trans.AccountID";

            // The date bounds are passed as typed DateTime parameters instead of being joined into
            // the SQL text.
            lParams = new List<BelraBex.Structs.DBParam>();
            param = new BelraBex.Structs.DBParam();
            
            param.Name = "@StartDate";
            param.DBType = DbType.DateTime;
            param.Value = mStartDate;
            lParams.Add(param);

            param = new BelraBex.Structs.DBParam();
            param.Name = "@EndDate";
            param.DBType = DbType.DateTime;
            param.Value = mEndDate;
            lParams.Add(param);

            // The query result is turned into one DataTable whose columns are read by position
            // below. Column 4 is the unnamed name expression.
            ds = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(sql, lParams));

            foreach ( DataRow row in ds.Rows )
            {
                // Each row starts again at column 1, matching the header layout of invoice, folio,
                // created date, name and amount.
                mCol = 1;
                
                mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetId(row[0]));
                // The reservation id is written only when it is positive. The column still
                // advances, so later columns stay aligned when it is blank.
                if ( SdlDB.SQLGetId(row[1]) > 0 )
                {
                    mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetId(row[1]));
                }
                mCol++;
                mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(row[2]));
                mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(row[4]));
                // The stored sum is negated for display and added to the total. For example, a
                // group summing to -150.00 shows 150.00, and the total rises by 150.00.
                lTotAmount += lAmount = SdlDB.SQLGetDecimal(row[3]) * -1;
                mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
                mExcelView.setCellValue(mRow++, mCol, lAmount);
            }

            // Leaves one blank row between the last data row and the totals.
            mRow++;
            mExcelView.setRowFontBold(mRow);
            // Columns 4 and 5 line up with the Account Name and Amount headers written by the
            // caller.
            mExcelView.setCellValue(mRow, 4, "Totals");
            mExcelView.setCellValue(mRow, 5, lTotAmount);
            mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
        }

        /// <summary>
        /// Pairs a product id with a function id as one value.
        /// </summary>
        private struct FunctionIDProductID
        {
            public int mProductID;
            public int mFunctionID;
        }
        
        /// <summary>
        /// Holds an id together with a description, so a list entry can carry its id.
        /// </summary>
        public struct myComboBoxItem
        {
            public int mID;
            public string mDesc;
            /// <summary>
            /// Returns the trimmed description, which is what a WinForms list control shows for
            /// this item when no display member is set. A null mDesc throws here.
            /// </summary>
            public override string ToString()
            {
                return mDesc.Trim();
            }
        }

        /// <summary>
        /// Groups one conference reservation's details in one value: stay dates, group and booker
        /// contact data, rate, status, room count, and accommodation, levy and conference amounts.
        /// </summary>
        public struct ConfStruct
        {
            public int ReservationID;
            public DateTime DateArrival;
            public DateTime DateDepart;
            public string GroupName;
            public int ConfPax;
            public string BookedBy;
            public string BBContact;
            public string BBWorkTel;
            public string BBEmail;
            public string RateName;
            public string ConfStatus;
            public string UserName;
            public string ConfType;
            public int NoAccRooms;
            public Decimal AccValue;
            public Decimal LevyValue;
            public Decimal ConfValue;
        }


        private void SuhInvoices_Load(object sender, EventArgs e)
        {
        }

    }
}
