/*
 * Writes column header rows, a report title block and detailed transaction rows into the
 * spreadsheet held by mExcelView, advancing the shared row and column cursors mRow and mCol as it
 * goes. Each header method formats a column and writes its caption, then moves mRow down one row
 * and resets mCol to 1, so the next write starts at the left edge of a fresh row.
 * printTransDetailsHeader and printDetailedInfo must apply the same checkbox and radio-button
 * tests in the same order; otherwise data cells land under the wrong captions. printDetailedInfo
 * also adds each row's amount to four running totals and records the Tax column's index in
 * mTotalColNum.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using JalvaVel;
using SharedUtils;
using System.Text.RegularExpressions;

using Newtonsoft.Json;
using System.Linq;
using DorraVan;

namespace ZenviDex
{
    public partial class SuhExcelForm : FormTemplate
    {
        /// <summary>
        /// Starts at the current mCol rather than resetting it, so a caller normally leaves mCol at
        /// 1. With that start the captions fill ten columns: source header, account number (or
        /// blank), room nights, bed nights, adults, three venue child captions, return guests,
        /// amount.
        /// </summary>
        private void printStatsDetailedHeader(string pSourceHeader)
        {
            // Font size is set on whole columns 1 to 8 before any caption is written.
            for (int i = 1; i <= 8; i++)
                mExcelView.setColFontSize(i, 8);

            mExcelView.setRowFontBold(mRow);

            mExcelView.setColWidth(mCol, 25);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellFormatText(mRow, mCol); //Otherwise Excel chops off and displays A8073D222A83446AB35C995F266A62EA as 8.07E+31
            mExcelView.setCellValue(mRow, mCol++, pSourceHeader);

            // Only these two source headers get an "Account Number" caption. Every other header
            // leaves this column blank but still steps past it, so "Room Nights" and everything
            // after it stay in the same columns whichever header is used.
            if (pSourceHeader == "Booked By" || pSourceHeader == "Payment Responsibility")
            {
                mExcelView.setColWidth(mCol, 12);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setCellValue(mRow, mCol++, "Account Number");
            }
            else
                mCol++;

            mExcelView.setColWidth(mCol, 12);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Room Nights");

            mExcelView.setColWidth(mCol, 10);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Bed Nights");

            mExcelView.setColWidth(mCol, 10);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Adults");

            mExcelView.setColWidth(mCol, 10);
            mExcelView.setColFormat(mCol, "@");     //Prevents FB from being converted to BF as in Format Date
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            // The three child captions come from SdlCache at run time and are written as text, so
            // the sheet shows them exactly as cached.
            mExcelView.setCellValue(mRow, mCol++, SdlCache.ActiveVenueChild1Text);

            mExcelView.setColWidth(mCol, 10);
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, SdlCache.ActiveVenueChild2Text);

            mExcelView.setColWidth(mCol, 10);
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, SdlCache.ActiveVenueChild3Text);

            mExcelView.setColWidth(mCol, 10);
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Return Guests");

            // The amount column is right-aligned and uses the currency format returned by
            // mExcelView, so values written under this caption later pick up that format.
            mExcelView.setColWidth(mCol, 12);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setCellValue(mRow, mCol++, "Amount");

            // Moving to the next row and returning to column 1 leaves the cursor ready for the
            // first data row.
            mRow++;
            mCol = 1;
        }

        /// <summary>
        /// Lays out five columns on the current row: an uncaptioned description column, Quantity,
        /// Excluding Tax, Tax and Amount.
        /// </summary>
        private void printTaxHeader()
        {
            for (int i = 1; i <= 5; i++)
                mExcelView.setColFontSize(i, 8);
            mExcelView.setRowFontBold(mRow);

            ///////////Deduct Tax/////////////////////////////
            mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Left);
            // The first column gets only alignment and width and no caption; the cursor moves on
            // at once.
            mExcelView.setColWidth(mCol++, 25);

            ///////////Quantity//////////////////////
            mExcelView.setColWidth(mCol, 12);
            // The "0" format shows quantities as whole numbers.
            mExcelView.setColFormat(mCol, "0");
            mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Quantity");

            mExcelView.setColWidth(mCol, 12);
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Right);
            mExcelView.setCellValue(mRow, mCol++, "Excluding Tax");

            //////////////Tax/////////////////////////////
            mExcelView.setColWidth(mCol, 12);
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Right);
            mExcelView.setCellValue(mRow, mCol++, "Tax");

            /////////////////Amount//////////////////////////
            mExcelView.setColWidth(mCol, 12);
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Right);
            // Amount is the last column, so mCol is not advanced here; the reset below sets it
            // back to 1 anyway.
            mExcelView.setCellValue(mRow, mCol, "Amount");

            mRow++;
            mCol = 1;
        }

        /// <summary>
        /// Builds the header row for the transaction detail listing. Fixed captions are mixed with
        /// optional ones driven by form controls, and the order here has to match the order
        /// printDetailedInfo writes cells in. With no options ticked the columns run Folio 1, Inv
        /// Nr 2, Effective 3, Capture 4, Bank Date 5, Name 6, Transaction Desc 7, Trans Nr 8,
        /// Quantity 9, Tax 10, Amount 11, then Close Number and Invoice Date.
        /// </summary>
        private void printTransDetailsHeader()
        {
            mExcelView.setPageOrientation(true);

            for (int i = 1; i <= 12; i++)
                mExcelView.setColFontSize(i, 8);

            // Unlike the stats and tax headers, this header always starts in column 1, whatever
            // mCol held before.
            mCol = 1;

            mExcelView.setRowFontBold(mRow);
            mExcelView.setColWidth(mCol, 8);
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Folio");

            // An optional Table column goes in right after Folio. printDetailedInfo fills it from
            // dr[24] under the same condition.
            if (ModifiersRadioButton.Checked)
            {
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColFormat(mCol, "@");
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColWidth(mCol, 15);
                mExcelView.setCellValue(mRow, mCol++, "Table");
            }

            mExcelView.setRowFontBold(mRow);
            mExcelView.setColWidth(mCol, 8);
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Inv Nr");

            mExcelView.setColWidth(mCol, 10);
            mExcelView.setColFormat(mCol, "dd/MM/yyyy");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Effective");

            mExcelView.setColWidth(mCol, 18);
            mExcelView.setColFormat(mCol, "dd/MM/yyyy HH:mm:ss");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Capture");

            mExcelView.setColWidth(mCol, 10);
            mExcelView.setColFormat(mCol, "dd/MM/yyyy");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Bank Date");

            // Arrival and Departure are added independently, so zero, one or two date columns may
            // sit between Bank Date and Name.
            if (checkBoxArrival.Checked)
            {
                mExcelView.setColWidth(mCol, 10);
                mExcelView.setColFormat(mCol, "dd/MM/yyyy");
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setCellValue(mRow, mCol++, "Arrival");
            }
            if (checkBoxDeparture.Checked)
            {
                mExcelView.setColWidth(mCol, 10);
                mExcelView.setColFormat(mCol, "dd/MM/yyyy");
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setCellValue(mRow, mCol++, "Departure");
            }

            mExcelView.setColWidth(mCol, 10);
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Name");

            mExcelView.setColWidth(mCol, 20);
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Transaction Desc");

            mExcelView.setColWidth(mCol, 10);
            mExcelView.setColFormat(mCol, "0");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Trans Nr");

            // For Quantity only this header cell is aligned, not the whole column.
            mExcelView.setColWidth(mCol, 12);
            mExcelView.setColFormat(mCol, "0");
            mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Quantity");

            mExcelView.setColWidth(mCol, 12);
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setCellValue(mRow, mCol++, "Tax");
            // mTotalColNum takes the index of the Tax column, which sits just before Amount. In
            // the default layout above that is 10. printDetailedInfo sets it the same way, so both
            // agree for the same options.
            mTotalColNum = mCol - 1;

            mExcelView.setColWidth(mCol, 10);
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setCellValue(mRow, mCol++, "Amount");

            // Each optional column from here on appears only when its checkbox is ticked.
            // printDetailedInfo advances exactly one column per ticked box, even when it has no
            // value to write.
            if (checkBoxAccount.Checked)
            {
                mExcelView.setColWidth(mCol, 15);
                mExcelView.setColFormat(mCol, "@");
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setCellValue(mRow, mCol++, "Account");
            }

            if (checkBoxBookedBy.Checked)
            {
                mExcelView.setColWidth(mCol, 15);
                mExcelView.setColFormat(mCol, "@");
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setCellValue(mRow, mCol++, "Booked By");
            }

            if (checkBoxGuest.Checked)
            {
                mExcelView.setColWidth(mCol, 20);
                mExcelView.setColFormat(mCol, "@");
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setCellValue(mRow, mCol++, "Guest");
            }

            if (checkBoxUser.Checked)
            {
                mExcelView.setColWidth(mCol, 15);
                mExcelView.setColFormat(mCol, "@");
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setCellValue(mRow, mCol++, "User");
            }

            if (checkBoxNoShow.Checked)
            {
                mExcelView.setColWidth(mCol, 15);
                mExcelView.setColFormat(mCol, "@");
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setCellValue(mRow, mCol++, "NoShow");
            }

            if (checkBoxNationality.Checked)
            {
                mExcelView.setColWidth(mCol, 15);
                mExcelView.setColFormat(mCol, "@");
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setCellValue(mRow, mCol++, "Nationality");
            }

            // The payment-type listing adds a card reference column. A second Payout Reasons
            // column is added only when mTransComboBoxID is -1 or 20, and printDetailedInfo tests
            // the same values.
            if (PayTypesRadioButton.Checked)
            {
                mExcelView.setColWidth(mCol, 18);
                mExcelView.setColFormat(mCol, "0");
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setCellValue(mRow, mCol++, "Credit Card Reference");

                if (mTransComboBoxID == -1 || mTransComboBoxID == 20)
                {
                    mExcelView.setColWidth(mCol, 15);
                    mExcelView.setColFormat(mCol, "@");
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setCellValue(mRow, mCol++, "Payout Reasons");
                }
            }

            mExcelView.setColWidth(mCol, 15);
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Close Number");

            mExcelView.setColWidth(mCol, 15);
            mExcelView.setColFormat(mCol, "dd/MM/yyyy");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Invoice Date");

            // Close Number and Invoice Date are always the last two columns.
            mRow++;
            mCol = 1;
        }

        /// <summary>
        /// Writes a bold title row and a bold "Generated on" timestamp row, then leaves a blank
        /// row. For some report kinds it then adds one or two description lines and another blank
        /// row. Starting at mRow 1 this gives title on row 1, timestamp on row 2 and mRow at 4. For
        /// MonthlyDeposits the description fills rows 4 and 5 and mRow ends at 7.
        /// </summary>
        private void printReportName(string pReportString)
        {
            mCol = 1;
            mExcelView.setRowFontBold(mRow);
            // The post-increment writes on the current row and then moves down, so the bold
            // setting on the next line applies to the timestamp row.
            mExcelView.setCellValue(mRow++, mCol, pReportString);
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow++, mCol, "Generated on " + DateTime.Now.ToString("dd/MM/yyyy  HH:mm:ss"));
            mRow++;

            // The checks are separate ifs, but mReportName holds a single value, so at most one
            // description block is written. mCol stays at 1 throughout, so no reset is needed at
            // the end.
            if (mReportName == ReportName.MonthlyDeposits)
            {
                mExcelView.setCellValue(mRow, mCol, "This report generates a breakdown of all the deposits on hand at the end of a user specified month end.");
                mRow++;
                mExcelView.setCellValue(mRow++, mCol, "The report gives the totals of the deposits brought forward, deposits received, deposits applied and deposits carried forward and give an indication of where money is still owed.");
                mRow++;
            }

            if (mReportName == ReportName.MonthlyDepositsNoRefunds)
            {
                mExcelView.setCellValue(mRow, mCol, "The report gives the totals of the deposits brought forward, deposits received, deposits applied and deposits carried forward and gives an indication of where money is still owed.");
                mRow++;
                mExcelView.setCellValue(mRow++, mCol, "It excludes refunds.");
                mRow++;
            }

            if (mReportName == ReportName.DepositsOutstanding)
            {
                mExcelView.setCellValue(mRow++, mCol, "Outstanding deposits for a user defined period.");
                mRow++;
            }

            if (mReportName == ReportName.PostedToReservations)
            {
                mExcelView.setCellValue(mRow++, mCol, "Transactions posted to reservations for a user defined period.");
                mRow++;
            }

            if (mReportName == ReportName.PostedToAccounts)
            {
                mExcelView.setCellValue(mRow++, mCol, "Transactions posted to Accounts for a user defined period.");
                mRow++;
            }
        }

        /// <summary>
        /// Sets the page orientation and writes ten captions from Folio to Expenses. It starts at
        /// the current mCol, and Charges, Payments and Expenses are right-aligned with the currency
        /// format.
        /// </summary>
        private void printActiveOutUninvoicedHeader()
        {
            mExcelView.setPageOrientation(true);

            for (int i = 1; i <= 11; i++)
                mExcelView.setColFontSize(i, 8);

            mExcelView.setRowFontBold(mRow);

            mExcelView.setColWidth(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setCellValue(mRow, mCol++, "Folio");

            mExcelView.setColWidth(mCol, 7);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setCellValue(mRow, mCol++, "Room");

            mExcelView.setColWidth(mCol, 12);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setCellValue(mRow, mCol++, "Description");

            mExcelView.setColWidth(mCol, 12);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColFormat(mCol, "dd/MM/yyyy");
            mExcelView.setCellValue(mRow, mCol++, "Arrival");

            mExcelView.setColWidth(mCol, 12);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColFormat(mCol, "dd/MM/yyyy");
            mExcelView.setCellValue(mRow, mCol++, "Departure");

            mExcelView.setColWidth(mCol, 20);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setCellValue(mRow, mCol++, "Contact");

            mExcelView.setColWidth(mCol, 20);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setCellValue(mRow, mCol++, "Account");

            mExcelView.setColWidth(mCol, 12);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setCellValue(mRow, mCol++, "Charges");

            mExcelView.setColWidth(mCol, 12);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setCellValue(mRow, mCol++, "Payments");

            mExcelView.setColWidth(mCol, 12);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setCellValue(mRow, mCol++, "Expenses");
            // The row and column reset follows the last caption, as in the other header methods.
            mRow++;
            mCol = 1;
        }

        /// <summary>
        /// Writes one spreadsheet row per DataRow. Positional column indexes dr[0] to dr[27] are
        /// read, so the query that fills dt must keep that column order. Each branch either writes
        /// a cell or just advances mCol, so every value stays under the caption
        /// printTransDetailsHeader placed for the same options.
        /// </summary>
        private void printDetailedInfo(DataTable dt)
        {
            // mCol is expected to be 1 on entry; the reset at the end of each iteration keeps it
            // so for the following rows.
            foreach (DataRow dr in dt.Rows)
            {
                //DebitAccount  
                if (!Convert.ToBoolean(dr[21]))
                    mExcelView.setRowFontColor(mRow, Color.Red);

                // The folio id is written only when positive. Otherwise the Folio cell stays blank
                // but the column is still consumed. The row above is coloured red when dr[21] is
                // false; that column must not be DBNull, because Convert.ToBoolean throws
                // InvalidCastException on it.
                if (SdlDB.SQLGetId(dr[0]) > 0)
                {
                    mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetId(dr[0]));
                    mCol++;
                }
                else
                    mCol++;

                // Table value from dr[24], written only when the Table header column was created.
                if (ModifiersRadioButton.Checked)
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[24]));

                // The invoice number follows the same rule as the folio: written only when
                // positive.
                if (SdlDB.SQLGetId(dr[1]) > 0)
                {
                    mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetId(dr[1]));
                    mCol++;
                }
                else
                    mCol++;

                // Effective, Capture and Bank Date come from dr[2] to dr[4]. Each is written as
                // the string from DateTime.ToString, not as a date value.
                mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetDateTime(dr[2]).ToString());
                mCol++;
                mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetDateTime(dr[3]).ToString());
                mCol++;
                mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetDateTime(dr[4]).ToString());
                mCol++;

                // Rows without a positive folio have no reservation dates, so the cursor skips one
                // column for each ticked date checkbox: two when both are ticked, one when only
                // one is, none otherwise.
                if (SdlDB.SQLGetId(dr[0]) <= 0)
                {
                    if (checkBoxArrival.Checked && checkBoxDeparture.Checked)
                    {
                        mCol++;
                        mCol++;
                    }
                    else
                        if (checkBoxArrival.Checked && !checkBoxDeparture.Checked)
                            mCol++;
                        else
                            if (!checkBoxArrival.Checked && checkBoxDeparture.Checked)
                                mCol++;
                }
                else
                {
                    // For rows with a folio, LoadReservation1 is called with the folio id before
                    // the dates are written. The dates themselves still come from dr[16] (arrival)
                    // and dr[17] (departure).
                    SdlDB.DBServer.LoadReservation1(SdlDB.SQLGetId(dr[0]));

                    if (checkBoxArrival.Checked && checkBoxDeparture.Checked)
                    {
                        mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetDateTime(dr[16]).ToString());
                        mCol++;
                        mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetDateTime(dr[17]).ToString());
                        mCol++;
                    }
                    else
                        if (checkBoxArrival.Checked && !checkBoxDeparture.Checked)
                        {
                            mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetDateTime(dr[16]).ToString());
                            mCol++;
                        }
                        else
                            if (!checkBoxArrival.Checked && checkBoxDeparture.Checked)
                            {
                                mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetDateTime(dr[17]).ToString());
                                mCol++;
                            }
                }

                // The Name column takes the first non-empty value among dr[5], dr[6], dr[7] and
                // dr[15], in that order. If all are empty the cell is left blank.
                if (!String.IsNullOrEmpty(SdlDB.SQLGetString(dr[5])))
                {
                    mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetString(dr[5]));
                    mCol++;
                }
                else if (!String.IsNullOrEmpty(SdlDB.SQLGetString(dr[6])))
                {
                    mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetString(dr[6]));
                    mCol++;
                }
                else if (!String.IsNullOrEmpty(SdlDB.SQLGetString(dr[7])))
                {
                    mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetString(dr[7]));
                    mCol++;
                }
                else if (!String.IsNullOrEmpty(SdlDB.SQLGetString(dr[15])))
                {
                    mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetString(dr[15]));
                    mCol++;
                }
                else
                    mCol++;

                // Transaction description from dr[8], with leading and trailing whitespace
                // removed.
                mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetString(dr[8]).Trim());
                mCol++;

                mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetId(dr[19]));    //TransNr
                mCol++;
                mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetDecimal(dr[12]));    //Quantity
                mCol++;
                // The Tax column is skipped here, so its cell stays empty while Amount still lands
                // one column further right.
                mCol++;    //Tax
                // The same amount is added to all four running totals, so after the loop each
                // total has grown by the sum of dr[13] over every row.
                decimal vValue = SdlDB.SQLGetDecimal(dr[13]);
                mTotalProducts += vValue;
                mTotalExpenses += vValue;
                mTotalPayments += vValue;
                mTotalLevies += vValue;
                // After the Tax skip, mCol points at Amount, so mCol - 1 is the Tax column,
                // matching what printTransDetailsHeader recorded.
                mTotalColNum = mCol - 1;
                mExcelView.setCellValue(mRow, mCol, vValue);
                mCol++;

                // Account column: the account name when dr[9] is positive, otherwise "Guest" when
                // the row has a folio, otherwise blank.
                if (checkBoxAccount.Checked)
                {
                    if (SdlDB.SQLGetId(dr[9]) > 0)
                    {
                        mExcelView.setCellValue(mRow, mCol, SdlDB.DBServer.GetAccountName(SdlDB.SQLGetId(dr[9])));
                        mCol++;
                    }
                    else
                        if (SdlDB.SQLGetId(dr[0]) > 0)
                        {
                            mExcelView.setCellValue(mRow, mCol, "Guest");
                            mCol++;
                        }
                        else
                            mCol++;
                }
                if (checkBoxBookedBy.Checked)
                {
                    // Booked By shows "Guest" for a folio row whose dr[10] is zero or negative,
                    // the account name when dr[10] is positive, and otherwise a blank cell. The -1
                    // test is already covered by the <= 0 test.
                    if (((SdlDB.SQLGetId(dr[10]) == -1) || SdlDB.SQLGetId(dr[10]) <= 0) && SdlDB.SQLGetId(dr[0]) > 0)
                    {
                        mExcelView.setCellValue(mRow, mCol, "Guest");
                        mCol++;
                    }
                    else if (SdlDB.SQLGetId(dr[10]) > 0)
                    {
                        mExcelView.setCellValue(mRow, mCol, SdlDB.DBServer.GetAccountName(SdlDB.SQLGetId(dr[10])));
                        mCol++;
                    }
                    else
                        mCol++;
                }

                if (checkBoxGuest.Checked)
                {
                    // When dr[11] is true the guest cell reads "Casual Sales" and the contact
                    // lookup is skipped.
                    if (Convert.ToBoolean(dr[11]))
                    {
                        mExcelView.setCellValue(mRow, mCol, "Casual Sales");
                        mCol++;
                    }
                    else
                        if (SdlDB.SQLGetId(dr[0]) >= 0)
                        {
                            // The test is >= 0, so a row whose folio id is 0 still gets a contact
                            // name looked up from dr[18]. Only negative ids leave the cell blank.
                            mExcelView.setCellValue(mRow, mCol, SdlDB.DBServer.GetContactTitleNameSurname(SdlDB.SQLGetId(dr[18])));

                            mCol++;
                        }
                        else
                            mCol++;
                }

                // User column: the display name SdlCache returns for the id in dr[14].
                if (checkBoxUser.Checked)
                {
                    mExcelView.setCellValue(mRow, mCol, SdlCache.DisplayName(SdlDB.SQLGetId(dr[14])));
                    mCol++;
                }

                if (checkBoxNoShow.Checked)
                {
                    mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetBoolean(dr[20]) ? "Yes" : "No");
                    mCol++;
                }

                if (checkBoxNationality.Checked)
                {
                    mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetString(dr[27]));
                    mCol++;
                }

                // Card reference from dr[22] and, under the same mTransComboBoxID test as the
                // header, payout reasons from dr[23].
                if (PayTypesRadioButton.Checked)
                {
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[22]));

                    if (mTransComboBoxID == -1 || mTransComboBoxID == 20)
                    {
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[23]));
                    }
                }

                // The close number is written as text when positive, or as an empty string
                // otherwise. Either way the column advances, so Invoice Date keeps its position.
                int vCarrier = SdlDB.SQLGetId(dr[25]);
                mExcelView.setCellValue(mRow, mCol++, vCarrier > 0 ? vCarrier.ToString() : "");

                // The invoice date is written only when it differs from SqlDateTime.MinValue.
                // Because this is the last column, skipping it shifts nothing.
                DateTime vInvDate = SdlDB.SQLGetDateTime(dr[26]);
                if (vInvDate != System.Data.SqlTypes.SqlDateTime.MinValue.Value)
                    mExcelView.setCellValue(mRow, mCol++, vInvDate.ToString());

                // Moving down a row and resetting to column 1 starts the next DataRow at the left
                // edge. After the loop mRow points at the first row below the data.
                mRow++;
                mCol = 1;
            }
        }
    }
}
