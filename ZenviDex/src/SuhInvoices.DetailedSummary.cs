/*
 * Builds a detailed invoice summary in the form's spreadsheet view. getDetailedSumInvoices picks
 * the SQL date predicate from the selected radio button and writes a bold header row whose columns
 * depend on mReportName. It then calls getTaxReturn or getChargeExpensePaymentAmounts.
 * getChargeExpensePaymentAmounts queries the invoices in range and writes one row per invoice
 * (charges, expenses, payments and their sum), then a bold totals row. Both methods share the
 * mRow/mCol cursor and mExcelView, so the data columns must line up with the header layout chosen
 * first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;

using System.Windows.Forms;

using JalvaVel;
using DorraVan;
using static BelraBex.Structs;

namespace ZenviDex
{
    using JalvaVel.LordaliaWCF;
    using static JalvaVel.SdlDB;

    public partial class SuhInvoices: FormTemplate
    {
        /// <summary>
        /// Writes the header at the current mRow, then fills the rows beneath it by passing the
        /// date predicate and the form's mStartDate/mEndDate to the matching data writer.
        /// </summary>
        void getDetailedSumInvoices()
        {
            // Holds a bare SQL condition that is spliced after WHERE in the invoice query;
            // @StartDate and @EndDate in it are bound as parameters by the data writer, not
            // concatenated here.
            string tDateFilterStr = "";


            // The radio buttons choose which invoice column the range tests: IssueDate for
            // effective date, DateCreated for capture date, or CancelDate for cancelled invoices.
            if (rdoEffectiveDate.Checked == true)
                tDateFilterStr = " SdInvoices.IssueDate >=@StartDate AND SdInvoices.IssueDate <=@EndDate ";
            else if (rdoCaptureDate.Checked == true)
                tDateFilterStr = " SdInvoices.DateCreated >=@StartDate AND SdInvoices.DateCreated  <=@EndDate ";
            else if (rdoCancelled.Checked == true)
                tDateFilterStr = "SdInvoices.CancelDate >=@StartDate  AND SdInvoices.CancelDate <=@EndDate ";

            // Every header call below uses mCol++, so each header's final column number depends on
            // which optional blocks ran before it.
            mCol = 1;
            mExcelView.setRowFontBold(mRow);

            mExcelView.setPageOrientation(true);

            // In Excel number formats "@" means text, so invoice numbers are kept as text rather
            // than as numbers.
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColWidth(mCol, 8);

            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Inv. No." );

            // Date columns use a day-first display format; the data writer passes dates as strings
            // from DateTime.ToString.
            mExcelView.setColFormat(mCol, "dd/MM/yyyy");
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColWidth(mCol, 10);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Effective" );

            mExcelView.setColFormat(mCol, "dd/MM/yyyy");
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColWidth(mCol, 10);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Created" );

            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColWidth(mCol, 10);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Created By" );

            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColWidth(mCol, 7);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Folio" );

            // The cancelled report has no Arrival, Departure and Nights columns; the data writer
            // skips the same three cells when pIsCancelled is true, which keeps later columns
            // aligned.
            if (mReportName != ReportName.DetailedSumInvoicesCanc)
            {
                mExcelView.setColFormat(mCol, "dd/MM/yyyy");
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColWidth(mCol, 10);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setCellValue(mRow, mCol++, "Arrival");

                mExcelView.setColFormat(mCol, "dd/MM/yyyy");
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColWidth(mCol, 10);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setCellValue(mRow, mCol++, "Departure");

                mExcelView.setColFormat(mCol, "@");
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColWidth(mCol, 6);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setCellValue(mRow, mCol++, "Nights");
            }

            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Guest" );

            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColWidth(mCol, 17);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Account");

            // Room columns appear only for a custom TaxReturn report, and the TaxReturn path
            // leaves this method before getChargeExpensePaymentAmounts runs.
            if (isCustomReport() && mReportName == ReportName.TaxReturn)
            {
                mExcelView.setColFormat(mCol, "@");
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColWidth(mCol, 15);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setCellValue(mRow, mCol++, "Room Name" );

                mExcelView.setColFormat(mCol, "@");
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColWidth(mCol, 15);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setCellValue(mRow, mCol++, "Room Description");
            }

            // Money columns take the view's currency format and are right-aligned, unlike the
            // left-aligned text and date columns.
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColWidth(mCol, 11);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setCellValue(mRow, mCol++, "Charges");

            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColWidth(mCol, 11);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setCellValue(mRow, mCol++, "Expenses");

            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColWidth(mCol, 11);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setCellValue(mRow, mCol++, "Payments");

            // A tax return gets "Tax %" and "Tax" columns where the other reports have a single
            // "Total" column.
            if (mReportName == ReportName.TaxReturn)
            {
                mExcelView.setColFormat(mCol, "@");
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColWidth(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setCellValue(mRow, mCol++, "Tax %");

                mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColWidth(mCol, 11);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                mExcelView.setCellValue(mRow, mCol++, "Tax");
            }
            else
            {
                mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColWidth(mCol, 11);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                mExcelView.setCellValue(mRow, mCol++, "Total");
            }

            // Cancellation details go after Total. In the cancelled layout these are columns
            // 12–14, because Arrival, Departure and Nights were left out earlier.
            if (mReportName == ReportName.DetailedSumInvoicesCanc)
            {
                mExcelView.setColFormat(mCol, "dd/MM/yyyy");
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColWidth(mCol, 10);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setCellValue(mRow, mCol++, "Cancelled");

                mExcelView.setColFormat(mCol, "@");
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColWidth(mCol, 12);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setCellValue(mRow, mCol++, "Cancelled User");

                mExcelView.setColFormat(mCol, "@");
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColWidth(mCol, 15);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setCellValue(mRow, mCol++, "Cancelled Reason");
            }


            // Moves the cursor below the header so the first data row does not overwrite it.
            mRow = mRow+1;
            // Tax returns are filled by getTaxReturn and return at once, so the
            // charge/expense/payment writer below never runs for them.
            if(mReportName == ReportName.TaxReturn)
            {
                getTaxReturn(mStartDate, mEndDate, tDateFilterStr);
                return;
            }

            // The flag is true only for the cancelled-invoices report. It makes the data writer
            // select cancelled invoices and cancelled invoice links, and it also switches the
            // column layout.
            getChargeExpensePaymentAmounts(mStartDate, mEndDate, tDateFilterStr, mReportName == ReportName.DetailedSumInvoicesCanc ? true : false);

        }


        /// <summary>
        /// Runs one invoice query, writes a row per result starting at mRow, and leaves mRow just
        /// below the last row written (totals row or message).
        /// </summary>
        void getChargeExpensePaymentAmounts(DateTime pStartDate, DateTime pEndDate, string pDateStr, bool pIsCancelled)
        {
            // Per-invoice amounts, overwritten for each row.
            decimal tChargesAmount = 0;
            decimal tExpenseAmount = 0;
            decimal tPaymentAmount = 0;
            decimal tInvoiceTotal = 0;


            // Running sums across all rows, used only for the totals row.
            decimal tSumChargesAmount = 0;
            decimal tSumExpenseAmount = 0;
            decimal tSumPaymentAmount = 0;


            // Despite its name, this becomes true as soon as one invoice row is read, and it then
            // selects the totals row over the "no values" message.
            bool noValue = false;


            try
            {
                string tGetInvoices = "";
        
                // Result ordinals used below: 0 InvoiceID, 1 IssueDate, 2 DateCreated, 3 creator
                // name, 4 ReservationID, 5 arrival, 6 departure, 7 guest "Lastname - Firstname", 8
                // account name, 9 CancelDate, 10 cancelling user, 11 CancelReason, 12–14 charges,
                // expenses, payments. Each amount sums invoice links whose IsCancelled matches the
                // flag and whose transaction has no Cancel_TransactionID. Transactions are classed
                // by ProductID or LevyID, ExpenseTypeID, or PaymentTypeID. A link with no matching
                // transaction fails those IS NOT NULL tests and is not counted. Contacts and
                // accounts table names come from SdlCache.GetSharedTableName.
                tGetInvoices = " SELECT SdInvoices.InvoiceID, SdInvoices.IssueDate,SdInvoices.DateCreated" + 
                ",(SELECT SdUsers.Firstname " + 
                "   FROM SdUsers (NOLOCK) " +
                "   WHERE SdUsers.UserID=SdInvoices.UserID) AS UserName " +
                ", SdInvoices.ReservationID" + 
                ",(SELECT SdReservations.DateArrival FROM SdReservations (NOLOCK) WHERE SdReservations.ReservationID = SdInvoices.ReservationID)" +
                ",(SELECT SdReservations.DateDepart FROM SdReservations (NOLOCK) WHERE SdReservations.ReservationID = SdInvoices.ReservationID)" +
                ",(SELECT (" + 
                SdlCache.GetSharedTableName("SdContacts") + ".Lastname + ' - '  + " +
                SdlCache.GetSharedTableName("SdContacts") + ".Firstname)" +
                " FROM " + SdlCache.GetSharedTableName("SdContacts") +  " (NOLOCK) " +
                " WHERE " + SdlCache.GetSharedTableName("SdContacts") + ".Contactid= (SELECT SdReservations.ContactID " +
                "                                                            FROM SdReservations (NOLOCK) " +
                "                                                            WHERE SdReservations.ReservationID = SdInvoices.ReservationID)) AS Guest " +
                ",(SELECT " + SdlCache.GetSharedTableName("SdAccounts") + ".Name  " +
                "   FROM " + SdlCache.GetSharedTableName("SdAccounts") + " (NOLOCK) " +
                "   WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID=SdInvoices.AccountID) AS Account " +
                ",SdInvoices.CancelDate" +
                ",(SELECT SdUsers.Firstname " +
                "   FROM SdUsers (NOLOCK) " +
                "   WHERE SdUsers.UserID=SdInvoices.Cancel_UserID) AS CancUserName " +
                ", SdInvoices.CancelReason " +
                ",(SELECT SUM(SxInvoiceTransaction.Amount) " +
                "     FROM SxInvoiceTransaction (NOLOCK)  " +
                "     LEFT OUTER JOIN SdTransactions (NOLOCK) ON SxInvoiceTransaction.TransactionID   = SdTransactions.TransactionID" +
                "     WHERE SxInvoiceTransaction.InvoiceID =  SdInvoices.InvoiceID " +
                "     AND SxInvoiceTransaction.IsCancelled = " + SQLBoolean(pIsCancelled) + 
                "     AND SdTransactions.Cancel_TransactionID IS NULL " +
                "     AND (SdTransactions.ProductID IS NOT NULL OR SdTransactions.LevyID IS NOT NULL)) as Charges" +
                ",(SELECT SUM(SxInvoiceTransaction.Amount) " +
                "     FROM SxInvoiceTransaction (NOLOCK) " +
                "     LEFT OUTER JOIN SdTransactions (NOLOCK) ON SxInvoiceTransaction.TransactionID   = SdTransactions.TransactionID" +
                "     WHERE SxInvoiceTransaction.InvoiceID =  SdInvoices.InvoiceID " +
                "     AND SxInvoiceTransaction.IsCancelled = " + SQLBoolean(pIsCancelled) + 
                "     AND SdTransactions.Cancel_TransactionID IS NULL " +
                "     AND SdTransactions.ExpenseTypeID IS NOT NULL) as Expenses" +
                ",(SELECT SUM(SxInvoiceTransaction.Amount) " +
                "     FROM SxInvoiceTransaction (NOLOCK) " +
                "     LEFT OUTER JOIN SdTransactions (NOLOCK) ON SxInvoiceTransaction.TransactionID   = SdTransactions.TransactionID" +
                "     WHERE SxInvoiceTransaction.InvoiceID =  SdInvoices.InvoiceID " +
                "     AND SxInvoiceTransaction.IsCancelled = " + SQLBoolean(pIsCancelled) + 
                "     AND SdTransactions.Cancel_TransactionID IS NULL " +
                "     AND SdTransactions.PaymentTypeID IS NOT NULL) as Payments" +

                " FROM SdInvoices (NOLOCK) " +
                " WHERE " + pDateStr + 
                " AND SdInvoices.IsCancelled   =  " + SQLBoolean(pIsCancelled);

        
                // The end bound is the end date plus one day minus one second. For an end date of
                // 15/03 that gives 15/03 23:59:59, so times during the last day fall inside the
                // range. The start bound is midnight of the start date.
                foreach (DataRow tObj in GetDataSetTable(DBServer.GetDataSet2(tGetInvoices
                , new List<DBParam>()
                {
                    new DBParam(){Name = "@StartDate", DBType = DbType.DateTime, Value = pStartDate.Date},
                    new DBParam(){Name = "@EndDate", DBType = DbType.DateTime, Value = pEndDate.Date.AddDays(1).AddSeconds(-1)},
                }
                )).Rows)
                {
                    // Marks that at least one invoice came back, whatever its amounts.
                    noValue = true;

                    // Ordinals 12–14 are the three SUM subqueries; SQL SUM yields NULL for an
                    // invoice with no qualifying links.
                    tChargesAmount = SQLGetDecimal(tObj[12]);
                    tExpenseAmount = SQLGetDecimal(tObj[13]);
                    tPaymentAmount = SQLGetDecimal(tObj[14]);

                    mCol = 1;

                    mExcelView.setCellValue(mRow, mCol++, SQLGetId(tObj[0]));
                    mExcelView.setCellValue(mRow, mCol++, SQLGetDateTime(tObj[1]).ToString());
                    mExcelView.setCellValue(mRow, mCol++, SQLGetDateTime(tObj[2]).ToString());
                    mExcelView.setCellValue(mRow, mCol++, SQLGetString(tObj[3]));
                    // Column 5 (Folio) shows the reservation ID. When SQLGetId reports -1 for it,
                    // the cell is left empty instead.
                    mExcelView.setCellValue(mRow, mCol++, SQLGetId(tObj[4]) != -1 ? Convert.ToInt32(tObj[4]).ToString() : "");
                    // Mirrors the header: only the non-cancelled layout has the three stay
                    // columns.
                    if (pIsCancelled == false)
                    {
                        // Dates equal to SqlDateTime.MinValue are treated as missing, and both
                        // must be present to fill the cells. Nights is the whole-day difference,
                        // e.g. arrival 10/03 and departure 13/03 give 3.
                        if ((SqlDateTime)SQLGetDateTime(tObj[5]) != SqlDateTime.MinValue && (SqlDateTime)SQLGetDateTime(tObj[6]) != SqlDateTime.MinValue)
                        {
                            mExcelView.setCellValue(mRow, mCol++, SQLGetDateTime(tObj[5]).ToString());
                            mExcelView.setCellValue(mRow, mCol++, SQLGetDateTime(tObj[6]).ToString());
                            mExcelView.setCellValue(mRow, mCol++, ((SQLGetDateTime(tObj[6]) - SQLGetDateTime(tObj[5])).Days).ToString());
                        }
                        else
                        {
                            // Blank cells still advance mCol, so Guest and Account stay in columns
                            // 9 and 10.
                            mExcelView.setCellValue(mRow, mCol++, "");
                            mExcelView.setCellValue(mRow, mCol++, "");
                            mExcelView.setCellValue(mRow, mCol++, "");
                        }
                    }
                    // An empty guest name is shown as "POS", and an empty account name as "Guest".
                    mExcelView.setCellValue(mRow, mCol++, SQLGetString(tObj[7]) != "" ? SQLGetString(tObj[7]) : "POS");
                    mExcelView.setCellValue(mRow, mCol++, SQLGetString(tObj[8]) != "" ? SQLGetString(tObj[8]) : "Guest");

                    mExcelView.setCellValue(mRow, mCol++, tChargesAmount.ToString());
                    mExcelView.setCellValue(mRow, mCol++, tExpenseAmount.ToString());
                    mExcelView.setCellValue(mRow, mCol++, tPaymentAmount.ToString());


                    // Sums are updated before the row total so the totals row can add them the
                    // same way.
                    tSumChargesAmount = tSumChargesAmount + tChargesAmount;
                    tSumExpenseAmount = tSumExpenseAmount + tExpenseAmount;
                    tSumPaymentAmount = tSumPaymentAmount + tPaymentAmount;

                    // The row total adds the three amounts with whatever sign each carries as
                    // stored, e.g. 100 + 20 + 50 = 170.
                    tInvoiceTotal = tChargesAmount + tExpenseAmount + tPaymentAmount;


                    mExcelView.setCellValue(mRow, mCol++, tInvoiceTotal.ToString());

                    // Only the cancelled layout has the three cancellation columns after Total. A
                    // missing CancelDate is shown as an empty cell.
                    if (pIsCancelled)
                    {
                        mExcelView.setCellValue(mRow, mCol++, (SqlDateTime)SQLGetDateTime(tObj[9]) != SqlDateTime.MinValue ? SQLGetDateTime(tObj[9]).ToString() : "" );
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(tObj[10]));
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(tObj[11]));
                    }

                    // One spreadsheet row per invoice.
                    mRow = mRow + 1;
                }
                    

                // With no invoices, a single message row replaces the totals row.
                if(noValue)
                {
                    // Adds the three column sums, which gives the same figure as adding every
                    // row's total.
                    tInvoiceTotal = tSumChargesAmount + tSumExpenseAmount + tSumPaymentAmount; 
    
                    mCol= 1; 
                            
                    // Bolds the row at the current cursor, which is the totals row written below.
                    mExcelView.setRowFontBold(mRow);
                    mExcelView.setCellValue(mRow, mCol++, "Total" );
                    // Jumps to the Charges column so the sums sit under their headers. In the
                    // cancelled layout that is column 8 (five leading columns plus Guest and
                    // Account); otherwise it is column 11, with the three stay columns added.
                    if(pIsCancelled)
                        mCol= 8;
                    else
                        mCol= 11;

                    mExcelView.setCellValue(mRow, mCol++, tSumChargesAmount.ToString());
                    mExcelView.setCellValue(mRow, mCol++, tSumExpenseAmount.ToString());
                    mExcelView.setCellValue(mRow, mCol++, tSumPaymentAmount.ToString());
                    mExcelView.setCellValue(mRow, mCol++, tInvoiceTotal.ToString());
        
                    mRow = mRow+1;
                }
                else
                {
                    // The message goes in column 1. The post-increment moves mRow past it.
                    mExcelView.setCellValue(mRow++,1,"No Values were returned.");
                }

            }
            catch (Exception e)
            {
                // Rethrows with the same message, keeping the original exception as the inner
                // exception.
                throw new Exception(e.Message, e);
            }

        }
    }
}
