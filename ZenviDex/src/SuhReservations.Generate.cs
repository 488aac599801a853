/*
 * Turns the form's pickers, check boxes and combo selections into one spreadsheet report, chosen
 * by mRepType. The click handler first stores the chosen dates in the shared fields mStartDate,
 * mEndDate and mCompareDate. It then creates a fresh mExcelView and resets the mRow and mCol
 * cursors before entering a switch over the report type. Most branches print the establishment
 * header, a title and description rows, call a report helper, and then call showExcel. The four
 * reservation listings, the income-by-room analysis and the cancelled percentage run their own
 * parameterised SQL inline and wrap any failure in a new exception.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using static BelraBex.Structs;
using DorraVan;
using Enums = BelraBex.Enums;

namespace ZenviDex
{
    using ClosedXML = DorraVan.ClosedXML;
    using JalvaVel.LordaliaWCF;
    public partial class SuhReservations : FormTemplate
    {
        /// <summary>
        /// Builds the report picked by mRepType into a new workbook and opens it. Nothing happens
        /// unless the database connection is active and the constructor named the report: the
        /// report tree's kinds it names none for (Acc Listing and others) have no body here either.
        /// </summary>
        private void GenerateButton_Click(object sender, EventArgs e)
        {
            // On this early return the shared fields (dates, mRow, mCol, mExcelView) keep whatever
            // the previous run left in them, because nothing below has run yet.
            if (!SdlDB.Active || mRepName == null)
                return;
            
            // The cursor is saved so that each report branch can put it back after showing the
            // wait cursor.
            Cursor current = Cursor;
            Cursor = Cursors.WaitCursor;
            
            // A new workbook is made on every click, so reports never share cells.
            mExcelView = new ClosedXML(mRepName);

            // Row and column counters start at 1 and are moved along by each print step below.
            mRow = mCol = 1;

            // mProductTypeID is only set when an item is selected. Otherwise it keeps whatever
            // value it had before.
            if (ProductTypeComboBox != null && ProductTypeComboBox.SelectedItem != null)
            {
                // The cast assumes the combo holds only SuhCompanies.myComboBoxItem objects. Any
                // other item type throws InvalidCastException here, before a single cell is
                // written.
                SuhCompanies.myComboBoxItem lComboBox = (SuhCompanies.myComboBoxItem)ProductTypeComboBox.SelectedItem;
                // mProductTypeID is not read again in this method. It is set before the switch so
                // that the value is already in place when any report branch runs.
                mProductTypeID = lComboBox.mID;
            }
            // Only the date part is kept, so the range starts at 00:00 of the chosen day. For
            // example, a picker holding 10/03 14:20 gives 10/03 00:00.
            mStartDate = StartDateTimePicker.Value.Date;
            // The end date is moved to the last second of the chosen day so that comparisons
            // include the whole day. For example, 10/03 becomes 10/03 23:59:59.
            mEndDate = EndDateTimePicker.Value.Date; mEndDate = mEndDate.AddDays(1); mEndDate = mEndDate.AddSeconds(-1);
            // With the compare picker unchecked, the compare date falls back to today.
            if (CompareDateTimePicker.Checked)
                mCompareDate = CompareDateTimePicker.Value.Date;
            else
                mCompareDate = DateTime.Today;

            // Each case sets up its own title, description and layout, then produces the body. A
            // report type with no matching case leaves the switch without writing to or showing
            // the new workbook.
            switch(mRepType)
            {
                // The double-booking report takes its title text from the label on the form and
                // adds the date range.
                case BelraBex.Enums.repType.CRSDoubleBooking:
                    printEstHeaderInfo();
                    // mEndDate holds 23:59:59, but the dd/MM/yyyy format shows only the day, so
                    // the title reads 10/03 rather than 10/03 23:59:59.
                    printReportName(ReportNameLabl.Text + " for "+mStartDate.ToString("dd/MM/yyyy") + " to "+mEndDate.ToString("dd/MM/yyyy"));
                    // Leaves one blank row between the title and the body.
                    mRow++;

                    // The range is passed as arguments here, while most other helpers are called
                    // with no arguments after this method has set the shared date fields.
                    printDoubleBookings(mStartDate, mEndDate);
                    // showExcel is called only after the body helper returns, so the workbook
                    // opens with the finished report.
                    mExcelView.showExcel();
                    Cursor = current;
                    break;

                // One helper serves three report types, and only its two flags differ: (false,
                // false) here, (true, false) for AvailRooms and (true, true) for AvailRoomsProd.
                case BelraBex.Enums.repType.ReservsByProdType:
                    printEstHeaderInfo();
                    printReportName(ReportNameLabl.Text + " for " + mStartDate.ToString("dd/MM/yyyy") + " to " + mEndDate.ToString("dd/MM/yyyy"));
                    mRow++;

                    // The description row is written and mRow moves on. The extra increment that
                    // follows leaves a blank row before the table.
                    mExcelView.setCellValue(mRow++, mCol, "Summary of reservations made in rooms grouped by product type between selected dates.");
                    mRow++;
                    ResersByProductType(false, false);
                    
                    mExcelView.showExcel();
                    Cursor = current;
                    break;

                // The available-rooms report can take either of two bodies, and the choice depends
                // on the show-available check box.
                case BelraBex.Enums.repType.AvailRooms:
                     printEstHeaderInfo();
                     printReportName(ReportNameLabl.Text + " for " + mStartDate.ToString("dd/MM/yyyy") + " to " + mEndDate.ToString("dd/MM/yyyy"));
                     mRow++;

                     mExcelView.setCellValue(mRow++, mCol, "Summary of available products/rooms grouped together by product type, between and on the user specified dates.");
                     mExcelView.setCellValue(mRow++, mCol, "By selecting the 'Highlight Differences' Checkbox, report will highlight all those dates where all the rooms were fully booked in red and where changes have been made since the user specified date in green.");
                     mRow++;
                     // With the box checked, ShowOnlyAvail writes the body and ResersByProductType
                     // is not called at all for this run.
                     if (CheckBoxShowAvailable.Checked)
                         ShowOnlyAvail();
                     else
                         ResersByProductType(true, false);
                     mExcelView.showExcel();
                     Cursor = current;
                     break;

                // Unlike AvailRooms, this branch has no check-box choice: it always passes true
                // for both flags to ResersByProductType.
                case BelraBex.Enums.repType.AvailRoomsProd:
                     printEstHeaderInfo();
                     printReportName(ReportNameLabl.Text + " for " + mStartDate.ToString("dd/MM/yyyy") + " to " + mEndDate.ToString("dd/MM/yyyy"));
                     mRow++;

                     mExcelView.setCellValue(mRow++, mCol, "Summary of available products/rooms by product, between and on the user specified dates.");
                     mExcelView.setCellValue(mRow++, mCol, "By selecting the 'Highlight Differences' Checkbox, report will highlight all those dates where all the rooms were fully booked in red and where changes have been made since the user specified date in green.");
                     mRow++;
                     ResersByProductType(true, true);
                     mExcelView.showExcel();
                     Cursor = current;
                     break;

                // This detailed cancelled report is a different report type from CancelRes further
                // down. It uses its own helper rather than the shared inline query.
                case BelraBex.Enums.repType.CanceledReservs:
                    printEstHeaderInfo();
                    // The title here is a fixed text and carries no date range, unlike the
                    // branches above.
                    printReportName("Cancelled Reservations with Transactions");
                    mRow++;

                    DetailedCancelledReservations();
                    
                    mExcelView.showExcel();
                    Cursor = current;
                    break;

                // After the report name there is no extra blank row, so the bold date line follows
                // directly.
                case BelraBex.Enums.repType.Paxlist:
                    printEstHeaderInfo();
                    printReportName("Pax List");
                    
                    // The row is made bold before the date line is written with mRow++, so only
                    // that date line is bold, not the description rows after it.
                    mExcelView.setRowFontBold(mRow);
                    mExcelView.setCellValue(mRow++, mCol, "Pax List for: " + mStartDate.ToString("dd/MM/yyyy") + " to " + mEndDate.ToString("dd/MM/yyyy"));
                    // Writing an empty string makes a blank spacer row while still moving mRow on
                    // by one.
                    mExcelView.setCellValue(mRow++, mCol, "");
                    mExcelView.setCellValue(mRow++, mCol, "This report generates a list of the number of adults and children by Arrival, Stay Over and Departure Dates between a user specified time period.");
                    mExcelView.setCellValue(mRow++, mCol, "List is split into accommodation and conference bookings.");
                    mExcelView.setCellValue(mRow++, mCol, "Items are sorted according to the dates of the reservations.");
                    mRow++;
                    // PaxList writes its table after the blank row left by the increment above.
                    PaxList();

                    mExcelView.showExcel();
                    Cursor = current;
                    break;

                // The group pax list uses the same header pattern as the pax list, but a different
                // description and helper.
                case BelraBex.Enums.repType.GroupPaxList:
                    printEstHeaderInfo();
                    printReportName("Group Pax List");

                    mExcelView.setRowFontBold(mRow);
                    mExcelView.setCellValue(mRow++, mCol, "Group Pax List for: " + mStartDate.ToString("dd/MM/yyyy") + " to " + mEndDate.ToString("dd/MM/yyyy"));
                    mExcelView.setCellValue(mRow++, mCol, "");
                    mExcelView.setCellValue(mRow++, mCol, "This report generates a list of all group pax numbers associated with Stay Over Reservations, that fall within the user specified time period.");
                    mRow++;
                    // GroupPaxList continues below the description rows and the blank row that
                    // follows them.
                    GroupPaxList();

                    mExcelView.showExcel();
                    Cursor = current;
                    break;

                // These four report types share one inline query and one sheet layout. Only
                // CancelRes changes the columns, the user source and the date filter.
                case BelraBex.Enums.repType.CurRes:
                case BelraBex.Enums.repType.CancelRes:
                case BelraBex.Enums.repType.NewRes:
                case BelraBex.Enums.repType.NoShows:
                    {
                        // This value is replaced with the fixed header row before any cells use
                        // it.
                        int lRowHeader = 1;
                        try
                        {
                            // printReportName gets the report name with a trailing space, and no
                            // date range.
                            printEstHeaderInfo();
                            // The description block is chosen by matching mRepName against exact
                            // literal strings. A renamed report would get no description rows.
                            printReportName(mRepName + " ");
                            // Only the Current Reservations block starts with an extra blank row.
                            // The other three blocks begin straight after the name.
                            if (mRepName == "Current Reservations")
                            {
                                mRow++;
                                mExcelView.setRowFontBold(mRow);
                                mExcelView.setCellValue(mRow++, mCol, "Current Reservations for " + mStartDate.ToString("dd/MM/yyyy") + " to " + mEndDate.ToString("dd/MM/yyyy"));
                                mRow++;
                                mExcelView.setCellValue(mRow++, mCol, "All active reservations between user selected dates (not cancelled reservations).");
                            }
                            // Here setCellValue is called with mRow and then mRow++ runs as a
                            // separate step. The rows used end up the same as the mRow++ form in
                            // the other blocks.
                            if (mRepName == "Cancelled Reservations")
                            {
                                mExcelView.setRowFontBold(mRow);
                                mExcelView.setCellValue(mRow++, mCol, "Cancelled Reservations for " + mStartDate.ToString("dd/MM/yyyy") + " to " + mEndDate.ToString("dd/MM/yyyy"));
                                mRow++;
                                mExcelView.setCellValue(mRow, mCol, "This report generates a list of all cancelled reservations where the reservation cancelation date falls between the user specified time period.");
                                mRow++;
                                mExcelView.setCellValue(mRow, mCol, "Start & End dates are inclusive.");
                                mRow++;
                                mExcelView.setCellValue(mRow++, mCol, "All the reservations details are included in the report, such as guests name, pax, guest balance, reason for cancellation, arrival/departure dates and date reservation was cancelled on.");
                                mRow++;
                            }
                            if (mRepName == "New Reservations")
                            {
                                mExcelView.setRowFontBold(mRow);
                                mExcelView.setCellValue(mRow++, mCol, "New Reservations for " + mStartDate.ToString("dd/MM/yyyy") + " to " + mEndDate.ToString("dd/MM/yyyy"));
                                mRow++;
                                mExcelView.setCellValue(mRow, mCol, "This report generates a list of reservations where the date the reservation was created on falls between the user specified time period.");
                                mRow++;
                                mExcelView.setCellValue(mRow++, mCol, "All details of the listed reservation are displayed on the report.");
                                mRow++;
                            }
                            if (mRepName == "No Shows")
                            {
                                mExcelView.setRowFontBold(mRow);
                                mExcelView.setCellValue(mRow++, mCol, "No Shows for " + mStartDate.ToString("dd/MM/yyyy") + " to " + mEndDate.ToString("dd/MM/yyyy"));
                                mRow++;
                                mExcelView.setCellValue(mRow, mCol, "A list of no show reservations arriving between the user specified dates, along with the reservation details.");
                                mRow++;
                                mExcelView.setCellValue(mRow++, mCol, "Items are arranged in ascending numerical order according to the folio number of each no show.");
                                mRow++;
                            }

                            // The table header always goes on row 10, whatever row the description
                            // above ended on.
                            lRowHeader = 10;
                            // Declared empty here and built up step by step below, once the layout
                            // is known.
                            string lSQL;

                            // Only columns 1 to 11 get the smaller font, although the cancelled
                            // layout uses up to column 14.
                            for (int i = 1; i <= 11; i++)
                                mExcelView.setColFontSize(i, 8);
                            // Column 1 holds the folio number, written from the reservation id.
                            mExcelView.setColWidth(1, 8);
                            mExcelView.setColWidth(2, 11); mExcelView.setColAlignment(2, System.Windows.Forms.HorizontalAlignment.Left);
                            mExcelView.setColWidth(3, 11); mExcelView.setColAlignment(3, System.Windows.Forms.HorizontalAlignment.Left);
                            mExcelView.setColWidth(4, 20); mExcelView.setColAlignment(5, System.Windows.Forms.HorizontalAlignment.Left);
                            mExcelView.setColWidth(5, 8); mExcelView.setColAlignment(6, System.Windows.Forms.HorizontalAlignment.Left);
                            mExcelView.setColWidth(6, 10);
                            mExcelView.setColWidth(7, 20);
                            // Columns 8 and 9 also receive a currency format further down.
                            mExcelView.setColWidth(8, 14); mExcelView.setColAlignment(8, System.Windows.Forms.HorizontalAlignment.Left);
                            mExcelView.setColWidth(9, 17); mExcelView.setColAlignment(9, System.Windows.Forms.HorizontalAlignment.Left);
                            mExcelView.setColWidth(10, 20);
                            // The cancelled-reservation layout has 14 columns: it adds the cancel
                            // date and reason before the business source. The other layouts have
                            // 12.
                            if (mRepType == BelraBex.Enums.repType.CancelRes)
                            {
                                mExcelView.setColWidth(11, 17); mExcelView.setColAlignment(11, System.Windows.Forms.HorizontalAlignment.Left);
                                mExcelView.setColWidth(12, 35);
                                mExcelView.setColWidth(13, 13);
                                mExcelView.setColWidth(14, 18);
                            }
                            else
                            {
                                mExcelView.setColWidth(11, 13);
                                mExcelView.setColWidth(12, 18); mExcelView.setColAlignment(12, System.Windows.Forms.HorizontalAlignment.Left);
                            }

                            // Columns 2, 3 and 11 get a date format in both layouts.
                            mExcelView.setColFormat(2, "dd/MM/yyyy"); mExcelView.setColFormat(3, "dd/MM/yyyy"); mExcelView.setColFormat(11, "dd/MM/yyyy");
                            // The Date Created column, which includes the time, is column 14 in
                            // the cancelled layout and column 12 in the others.
                            if (mRepType == BelraBex.Enums.repType.CancelRes)
                            {
                                mExcelView.setColFormat(14, "dd/MM/yyyy HH:mm:ss"); mExcelView.setColAlignment(14, System.Windows.Forms.HorizontalAlignment.Left);
                            }
                            else
                            {
                                mExcelView.setColFormat(12, "dd/MM/yyyy HH:mm:ss"); mExcelView.setColAlignment(12, System.Windows.Forms.HorizontalAlignment.Left);
                            }
                            // Columns 8 and 9 hold the guest and company balances.
                            mExcelView.setColFormat(8, mExcelView.getCurrencyFormat());
                            mExcelView.setColFormat(9, mExcelView.getCurrencyFormat());

                            // The header row is bold and sits on row 10. Its labels must line up
                            // with the column numbers the data loop writes below.
                            mExcelView.setRowFontBold(lRowHeader);
                            // Each label here matches the column that the loop below fills from a
                            // fixed result position.
                            mExcelView.setCellValue(lRowHeader, 1, "Folio");
                            mExcelView.setCellValue(lRowHeader, 2, "Arrival");
                            mExcelView.setCellValue(lRowHeader, 3, "Departure");
                            mExcelView.setCellValue(lRowHeader, 4, "Guest");
                            mExcelView.setCellValue(lRowHeader, 5, "Adults");
                            mExcelView.setCellValue(lRowHeader, 6, "Children");
                            mExcelView.setCellValue(lRowHeader, 7, "Booked By");
                            mExcelView.setCellValue(lRowHeader, 8, "Guest Balance");
                            mExcelView.setCellValue(lRowHeader, 9, "Company Balance");
                            mExcelView.setCellValue(lRowHeader, 10, "Username");
                            if (mRepType == BelraBex.Enums.repType.CancelRes)
                            {
                                mExcelView.setCellValue(lRowHeader, 11, "Date Cancelled");
                                mExcelView.setCellValue(lRowHeader, 12, "Reason");
                                mExcelView.setCellValue(lRowHeader, 13, "Business Source");
                                mExcelView.setCellValue(lRowHeader, 14, "Date Created");
                            }
                            else
                            {
                                mExcelView.setCellValue(lRowHeader, 11, "Business Source");
                                mExcelView.setCellValue(lRowHeader, 12, "Date Created");
                            }

                            // Data rows start on the row after the header.
                            lRowHeader++;
                            // The table name returned by SdlCache is joined into the SQL text, not
                            // bound as a parameter. The accounts table name is fetched the same
                            // way inside the query.
                            string lContactTable = SdlCache.GetSharedTableName("SdContacts");
                            // The two balances are sums of transactions that are not cancelled.
                            // Those without an account count toward the guest, and those with an
                            // account count toward the company. Two columns share the alias
                            // "guest", so the results are read by position, not by name.
                            lSQL = "SELECT SdReservations.ReservationID,SdReservations.DateArrival,SdReservations.DateDepart,(SELECT ISNULL(" + lContactTable + ".Lastname,'') FROM " + lContactTable + " (NOLOCK) WHERE " + lContactTable + ".Contactid=SdReservations.ContactID) AS guest,SdReservations.Adults,(SdReservations.Child1 + SdReservations.Child2 + SdReservations.Child3) AS children,(SELECT " + SdlCache.GetSharedTableName("SdAccounts") + ".Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID=SdReservations.Other_AccountID) AS account,(SELECT SUM(SdTransactions.Amount) FROM SdTransactions (NOLOCK) WHERE SdTransactions.ReservationID=SdReservations.ReservationID AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.AccountID IS NULL) AS guest,(SELECT SUM(SdTransactions.Amount) FROM SdTransactions (NOLOCK) WHERE SdTransactions.ReservationID=SdReservations.ReservationID AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.AccountID IS NOT NULL) AS comp,SdReservations.DateCreated";
                            // For cancellations, @DateDepart holds the start date and @DateArrival
                            // holds the end date, so the filter is on the cancel date within the
                            // range. The extra columns come back as 10 username, 11 referral name,
                            // 12 cancel date and 13 reason.
                            if (mRepType == BelraBex.Enums.repType.CancelRes)
                                lSQL += ",(SELECT (ISNULL(SdUsers.Lastname,'') + ' ' + ISNULL(SdUsers.Firstname,'')) FROM SdUsers (NOLOCK) WHERE SdUsers.UserID=SdReservations.Cancel_UserID) AS username,SdlReferals.Name,CancelDate,CancelReason FROM SdReservations (NOLOCK) INNER JOIN SdlReferals (NOLOCK) ON SdlReferals.ReferalID=SdReservations.ReferalID WHERE SdReservations.CancelDate>=@DateDepart AND SdReservations.CancelDate<=@DateArrival AND SdReservations.IsActive="+SdlDB.SQLBoolean(false)+" AND SdReservations.CancelDate IS NOT NULL";
                            else
                            {
                                // Positions 0 to 9 are shared by all layouts: id, arrival,
                                // departure, guest lastname, adults, children, account name, guest
                                // sum, company sum and date created. Position 10 is the username,
                                // taken from UserID here but from Cancel_UserID in the cancelled
                                // layout. Position 11 is the referral name. The INNER JOIN drops
                                // any reservation whose ReferalID has no SdlReferals row.
                                lSQL += ",(SELECT (ISNULL(SdUsers.Lastname,'') + ' ' + ISNULL(SdUsers.Firstname,'')) FROM SdUsers (NOLOCK) WHERE SdUsers.UserID=SdReservations.UserID) AS username,SdlReferals.Name FROM SdReservations (NOLOCK) INNER JOIN SdlReferals (NOLOCK) ON SdlReferals.ReferalID=SdReservations.ReferalID";
                                // For new reservations, the creation date runs from the start date
                                // up to @DateCreated, which is midnight of the day after the end
                                // date.
                                if (mRepType == BelraBex.Enums.repType.NewRes)
                                    lSQL += " WHERE SdReservations.DateCreated>=@DateDepart AND SdReservations.DateCreated<=@DateCreated";
                                else if (mRepType == BelraBex.Enums.repType.CurRes)
                                    lSQL += " WHERE SdReservations.DateDepart>@DateDepart AND SdReservations.DateArrival<=@DateArrival";
                                else if (mRepType == BelraBex.Enums.repType.NoShows)
                                    lSQL += " WHERE SdReservations.DateArrival>=@DateDepart AND SdReservations.DateArrival<=@DateArrival AND SdReservations.NoShow=" + SdlDB.SQLBoolean(true);
                                // This AND assumes one of the WHERE clauses above was appended.
                                // All four report types that reach this branch add one.
                                lSQL += " AND SdReservations.IsActive=" + SdlDB.SQLBoolean(true);
                            }
                            // This clause is appended to every layout, so it also relies on a
                            // WHERE being present.
                            lSQL += " AND SdReservations.ReservationStatusID <> " + (int)BelraBex.Enums.ReservationStatusConsts.Blocked;

                            // The dates are bound as DbType.DateTime parameters and are not
                            // written into the SQL text.
                            List<DBParam> lParams = new List<DBParam>();
                            DBParam param = new DBParam();
                            param.Name = "@DateDepart";
                            param.DBType = DbType.DateTime;
                            // The parameter names do not match their meaning: @DateDepart carries
                            // the start of the range for every layout.
                            param.Value = StartDateTimePicker.Value.Date;
                            lParams.Add(param);

                            // Only the NewRes filter refers to @DateCreated. Every other layout
                            // refers to @DateArrival, so exactly one of the two is added.
                            if (mRepType == BelraBex.Enums.repType.NewRes)
                            {
                                param = new DBParam();
                                param.Name = "@DateCreated";
                                param.DBType = DbType.DateTime;
                                // This value is the day after the end date at 00:00, for example
                                // 10/03 becomes 11/03 00:00.
                                param.Value = EndDateTimePicker.Value.Date.AddDays(1).Date;
                                lParams.Add(param);
                            }
                            else
                            {
                                // @DateArrival is the upper bound for CurRes, NoShows and
                                // CancelRes.
                                param = new DBParam();
                                param.Name = "@DateArrival";
                                param.DBType = DbType.DateTime;
                                // @DateArrival is the chosen end date at 00:00, not the end-of-day
                                // value held in mEndDate.
                                param.Value = EndDateTimePicker.Value.Date;
                                lParams.Add(param);
                            }

                            // GetDataSet2 runs the query with the parameter list, and
                            // GetDataSetTable takes the result table out of the returned data set.
                            DataTable dataTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(lSQL, lParams));
                            // When the query returns no rows, the loop is skipped and the totals
                            // row below shows 0 for both balances.
                            decimal lGuestTotal = 0, lCompanyTotal = 0;
                            // Guest and company balances are added up while rows are written, and
                            // shown as totals after the last row.
                            foreach (DataRow row in dataTable.Rows)
                            {
                                // Result columns are indexed by position. Any change to the SELECT
                                // order above must be mirrored here.
                                mExcelView.setCellValue(lRowHeader, 1, SdlDB.SQLGetId(row[0]));
                                // Both dates are written as text from DateTime.ToString(), so
                                // their look follows the current culture rather than the column
                                // format.
                                mExcelView.setCellValue(lRowHeader, 2, SdlDB.SQLGetDateTime(row[1]).ToString());
                                mExcelView.setCellValue(lRowHeader, 3, SdlDB.SQLGetDateTime(row[2]).ToString());
                                mExcelView.setCellValue(lRowHeader, 4, SdlDB.SQLGetString(row[3]));
                                // When SQLGetId gives -1 for the adults or children value, the
                                // cell shows 0.
                                if (SdlDB.SQLGetId(row[4]) == -1)
                                    mExcelView.setCellValue(lRowHeader, 5, 0);
                                else
                                    mExcelView.setCellValue(lRowHeader, 5, Convert.ToInt16(row[4]));
                                // Children is Child1 + Child2 + Child3 in SQL. Adding a NULL gives
                                // NULL, so one missing child count makes the whole value NULL.
                                if (SdlDB.SQLGetId(row[5]) == -1)
                                    mExcelView.setCellValue(lRowHeader, 6, 0);
                                else
                                    mExcelView.setCellValue(lRowHeader, 6, Convert.ToInt16(row[5]));
                                // A blank account name means the guest booked directly, so "Guest"
                                // is shown.
                                if (SdlDB.SQLGetString(row[6]).Trim() == "")
                                    mExcelView.setCellValue(lRowHeader, 7, "Guest");
                                else
                                    mExcelView.setCellValue(lRowHeader, 7, SdlDB.SQLGetString(row[6]));
                                // In SQL, SUM over no matching transactions gives NULL. The cell
                                // receives whatever SQLGetDecimal returns for that case.
                                mExcelView.setCellValue(lRowHeader, 8, SdlDB.SQLGetDecimal(row[7]));
                                mExcelView.setCellValue(lRowHeader, 9, SdlDB.SQLGetDecimal(row[8]));
                                // Column 10 reads position 10, the username. Position 9, the date
                                // created, is written last, in column 12 or 14.
                                mExcelView.setCellValue(lRowHeader, 10, SdlDB.SQLGetString(row[10]));
                                // In the cancelled layout the cancel date (12) goes to column 11
                                // and the reason (13) to column 12. The referral name (11) goes to
                                // column 13 and the date created (9) to column 14.
                                if (mRepType == BelraBex.Enums.repType.CancelRes)
                                {
                                    mExcelView.setCellValue(lRowHeader, 11, SdlDB.SQLGetDateTime(row[12]).ToString());
                                    mExcelView.setCellValue(lRowHeader, 12, SdlDB.SQLGetString(row[13]));
                                    mExcelView.setCellValue(lRowHeader, 13, SdlDB.SQLGetString(row[11]));
                                    mExcelView.setCellValue(lRowHeader, 14, SdlDB.SQLGetDateTime(row[9]).ToString());
                                }
                                else
                                {
                                    // In the other layouts the referral name (11) goes to column
                                    // 11 and the date created (9) to column 12.
                                    mExcelView.setCellValue(lRowHeader, 11, SdlDB.SQLGetString(row[11]));
                                    mExcelView.setCellValue(lRowHeader, 12, SdlDB.SQLGetDateTime(row[9]).ToString());
                                }

                                lRowHeader++;
                                // The balances are read from the row a second time for the totals.
                                // Any change to positions 7 or 8 must be made here as well as in
                                // the cells above.
                                lGuestTotal += SdlDB.SQLGetDecimal(row[7]);
                                lCompanyTotal += SdlDB.SQLGetDecimal(row[8]);
                            }

                            // totals
                            lRowHeader++;
                            mExcelView.setRowFontBold(lRowHeader);
                            mExcelView.setCellValue(lRowHeader, 7, "Totals:");
                            mExcelView.setCellValue(lRowHeader, 8, lGuestTotal);
                            mExcelView.setCellValue(lRowHeader, 9, lCompanyTotal);

                            mExcelView.showExcel();
                            Cursor = current;

                        }
                        catch (Exception x)
                        {
                            // The original exception is kept as the inner exception.
                            throw new Exception("Could not load all the Reservations", x);
                        }
                        // This line is reached only when the try block finished without an
                        // exception, since the catch block throws.
                        Cursor = current;
                    }
                    break;

                // Income by room covers the month of the chosen start date. The end picker is not
                // used by this branch's query.
                case Enums.repType.IncomeByRoom:
                    {
                        // This report always covers a whole calendar month, so the start is moved
                        // to the 1st of the chosen month.
                        mStartDate = new DateTime(mStartDate.Year, mStartDate.Month, 1);
                        // The header and title come straight after one another. The empty cell
                        // written next makes the blank spacer row.
                        printEstHeaderInfo();
                        printReportName("Income Analysis by Room for " + mStartDate.ToString("MMMM yyyy"));
                        mExcelView.setCellValue(mRow++, mCol, "");
                        mExcelView.setCellValue(mRow++, mCol, "This report produces an analysis per room for a user specified month.");
                        mExcelView.setCellValue(mRow++, mCol, "Occupancy statistics such as number of beds available per room, number of beds booked per room and occupancy percentage per room is analysed.");
                        mExcelView.setCellValue(mRow++, mCol, "Income and expenses occurred for each room is shown in detail for selected month");
                        mExcelView.setCellValue(mRow++, mCol, "Items in the report are order by the room (product) ID number and then by the contact ID number.");
                        // Columns 1 to 3 are set to width 20. The third column holds the amounts,
                        // right-aligned in currency format.
                        mExcelView.setColWidth(mCol++, 20);
                        mExcelView.setColWidth(mCol++, 20);
                        mExcelView.setColWidth(mCol, 20);
                        mExcelView.setColAlignment(mCol, System.Windows.Forms.HorizontalAlignment.Right);
                        mExcelView.setColFormat(mCol++, mExcelView.getCurrencyFormat());

                        // The first statement stores this month's transactions that were moved
                        // from active, non-conference room reservations into #FirstTable. The
                        // second groups them per room and line item. RN clips each stay to the
                        // month when counting nights, and BN does the same for guests times
                        // nights. For example, a stay from 28/02 to 03/03 counts 2 nights in
                        // March.
                        string lSQL = "select (select R.ProductID from SdReservations R (NOLOCK) where R.ReservationID=TransferedFrom_ReservationID) as Room_ProductID,ContactID,AccountID,ProductID,LevyID,ExpenseTypeID,PaymentTypeID,Amount\tInto #FirstTable from SdTransactions (NOLOCK) where Cancel_TransactionID is null and YEAR(DateEffective)=YEAR(@Date) and MONTH(DateEffective)=MONTH(@Date) and TransferedFrom_ReservationID is not null and (select R.ProductID from SdReservations R (NOLOCK) where R.ReservationID=TransferedFrom_ReservationID) is not null and (select R.IsConfRoom from SdReservations R (NOLOCK) where R.ReservationID=TransferedFrom_ReservationID)=" + SdlDB.SQLBoolean(false) + " and (select R.IsConference from SdReservations R (NOLOCK) where R.ReservationID=TransferedFrom_ReservationID)=" + SdlDB.SQLBoolean(false) + " and (select R.IsActive from SdReservations R (NOLOCK) where R.ReservationID=TransferedFrom_ReservationID)=" + SdlDB.SQLBoolean(true) + "\tselect Room_ProductID,(select name + ' - ' + description from SdlProducts (NOLOCK) where ProductID=Room_ProductID) as Room,(select case when (name + ' - ' + description = (select name + ' - ' + description from SdlProducts (NOLOCK) where ProductID=Room_ProductID)) then 'Accommodation' else Name end from SdlProducts (NOLOCK) where ProductID=#FirstTable.ProductID) as Product,(select name from SdlLevies (NOLOCK) where LevyID=#FirstTable.LevyID) as Levy,(select Name from SdlExpenseTypes (NOLOCK) where ExpenseTypeID=#FirstTable.ExpenseTypeID) as Expense,(select name from SdlPaymentTypes (NOLOCK) where PaymentTypeID=#FirstTable.PaymentTypeID) as Payment,(select ISNULL(Firstname, '') + ' ' + ISNULL(Lastname, '') from " + SdlCache.GetSharedTableName("SdContacts") + " (NOLOCK) where ContactID=#FirstTable.ContactID) as Contact,(select name from " + SdlCache.GetSharedTableName("SdAccounts") + " (NOLOCK) where AccountID=#FirstTable.AccountID) as Account,sum(Amount) as Amount,(select SUM(case when DateArrival<@Date then case when DateDepart>@Date3 then DATEDIFF(dd, @Date, @Date3) else DATEDIFF(dd, @Date, DateDepart) end else case when DateDepart>@Date3 then DATEDIFF(dd, DateArrival, @Date3) else DATEDIFF(dd, DateArrival, DateDepart) end end) from SdReservations (NOLOCK) where DateDepart>@Date and DateArrival<=@Date2 and IsActive=" + SdlDB.SQLBoolean(true) + " and NoShow=" + SdlDB.SQLBoolean(false) + " and ProductID=Room_ProductID) AS RN,(select SUM(case when DateArrival<@Date then ((Adults + Child1 + Child2 + Child3) * case when DateDepart>@Date3 then DATEDIFF(dd, @Date, @Date3) else DATEDIFF(dd, @Date, DateDepart) end) else case when DateDepart>@Date3 then ((Adults + Child1 + Child2 + Child3) * DATEDIFF(dd, DateArrival, @Date3)) else ((Adults + Child1 + Child2 + Child3) * DATEDIFF(dd, DateArrival, DateDepart)) end end) from SdReservations (NOLOCK) where DateDepart>@Date and DateArrival<=@Date2 and IsActive=" + SdlDB.SQLBoolean(true) + " and NoShow=" + SdlDB.SQLBoolean(false) + " and ProductID=Room_ProductID) AS BN from #FirstTable group by Room_ProductID, ContactID, AccountID, ProductID, LevyID, ExpenseTypeID, PaymentTypeID order by Room_ProductID, ContactID, AccountID DROP TABLE #FirstTable";

                        // Any failure in the query or while writing rows is rethrown from the
                        // catch block with its own message.
                        try
                        {
                            decimal lTotal;
                            lTotal = 0;

                            // -1 means no room group has been started yet.
                            Int32 lRoomId = -1;
                            // lRoomId2 holds the room id of the current row, and lRoomId holds the
                            // room id of the block now being written.
                            Int32 lRoomId2 = -1;

                            List<DBParam> lParams = new List<DBParam>();
                            DBParam param = new DBParam();
                            param.Name = "@Date";
                            param.DBType = DbType.DateTime;
                            // @Date is the 1st of the month at 00:00. The SQL uses it to pick the
                            // transaction month and as the lower clip when counting nights.
                            param.Value = mStartDate.Date;
                            lParams.Add(param);

                            param = new DBParam();
                            param.Name = "@Date2";
                            param.DBType = DbType.DateTime;
                            // @Date2 is the last day of the month at 00:00, for example 31/03
                            // 00:00 for March.
                            param.Value = mStartDate.Date.AddMonths(1).AddSeconds(-1).Date;
                            lParams.Add(param);

                            param = new DBParam();
                            param.Name = "@Date3";
                            param.DBType = DbType.DateTime;
                            // @Date3 is the first day of the next month, for example 01/04 00:00.
                            // Departures after it are cut off there when counting nights.
                            param.Value = mStartDate.Date.AddMonths(1).AddSeconds(-1).Date.AddDays(1);
                            lParams.Add(param);

                            // GetDataSet2 sends both statements as one batch, and the temporary
                            // table is dropped at the end of it. In the Product column, a product
                            // whose name and description match the room's own shows as
                            // 'Accommodation'.
                            DataTable dataTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(lSQL, lParams));
                            // Rows come ordered by room, so a change of room id starts a new
                            // block. The block before it is closed with its total.
                            foreach (DataRow row in dataTable.Rows)
                            {
                                // mCol goes back to 1 for each row, so each line item starts in
                                // column 1.
                                mCol = 1;
                                lRoomId2 = SdlDB.SQLGetId(row[0]);
                                // For the first row lRoomId is still -1, so a block is opened. The
                                // query keeps only transactions whose room id is not NULL.
                                if (lRoomId != lRoomId2)
                                {
                                    // A total is only written once a previous room block exists.
                                    if (lRoomId > 0)
                                    {
                                        mExcelView.setRowFontBold(mRow);
                                        mExcelView.setCellValue(mRow, 2, "Total");
                                        mExcelView.setCellValue(mRow++, 3, lTotal);
                                    }
                                    // A blank row comes before every room heading, including the
                                    // first one.
                                    mRow++;
                                    lTotal = 0;
                                    lRoomId = lRoomId2;

                                    mExcelView.setRowFontBold(mRow);
                                    // Position 1 is the room text built in SQL as name, a dash,
                                    // then description.
                                    mExcelView.setCellValue(mRow, 1, SdlDB.SQLGetString(row[1]));
                                    mExcelView.setCellValue(mRow, 2, "Guest/Company");
                                    mExcelView.setCellValue(mRow++, 3, "Amount (Incl Tax)");

                                    // Capacity is the product type's maximum pax times the days in
                                    // the month, for example 2 × 31 = 62.
                                    Int32 lMaxPax = SdlCache.GetMaxPax(SdlCache.GetProductTypeID(lRoomId)) * DateTime.DaysInMonth(mStartDate.Year, mStartDate.Month);
                                    // lBN is read from the nights column (RN) and lRN from the
                                    // guest-nights column (BN).
                                    Int32 lBN = SdlDB.SQLGetId(row[9]) == -1 ? 0 : Convert.ToInt32(row[9]);
                                    // RN and BN depend only on the room id, so every row of a room
                                    // block carries the same two values. Reading them once, when
                                    // the block opens, is enough.
                                    Int32 lRN = SdlDB.SQLGetId(row[10]) == -1 ? 0 : Convert.ToInt32(row[10]);
                                    // Beds available is capacity minus lRN. With a capacity of 62
                                    // and 31 booked, this shows 31. When bookings pass capacity,
                                    // the value goes below zero.
                                    mExcelView.setCellValue(mRow++, 1, (lMaxPax - lRN).ToString() + " Beds Available");
                                    mExcelView.setCellValue(mRow++, 1, lRN.ToString() + " Beds Booked");
                                    // The divisor is forced to 1 when capacity is zero or less,
                                    // which avoids a division by zero. For example, 31 out of 62
                                    // shows 50.0.
                                    mExcelView.setCellValue(mRow++, 1, ((decimal)(lRN) / (lMaxPax <= 0 ? 1 : lMaxPax) * 100).ToString("0.0") + " % Occupancy");
                                    // Nights Booked shows lBN, which is read from position 9.
                                    mExcelView.setCellValue(mRow++, 1, lBN.ToString() + " Nights Booked");
                                }
                                // The line label is the first non-blank of account, product, levy
                                // or expense type.
                                if (SdlDB.SQLGetString(row[2]) != "")
                                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(row[2]));
                                else if (SdlDB.SQLGetString(row[3]) != "")
                                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(row[3]));
                                else if (SdlDB.SQLGetString(row[4]) != "")
                                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(row[4]));
                                else if (SdlDB.SQLGetString(row[5]) != "")
                                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(row[5]));

                                // The second cell is the payment type name, or the contact name
                                // when there is no payment type.
                                if (SdlDB.SQLGetString(row[6]) != "")
                                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(row[6]));              
                                else
                                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(row[7]));

                                // The result positions are 0 room id, 1 room, 2 product, 3 levy, 4
                                // expense, 5 payment, 6 contact, 7 account, 8 amount, 9 RN and 10
                                // BN. The label cells above read positions 2 to 7 by these
                                // numbers.
                                lTotal += SdlDB.SQLGetDecimal(row[8]);
                                // mCol has moved past the label and name cells, so the amount
                                // normally lands in column 3, which has the currency format.
                                mExcelView.setCellValue(mRow++, mCol++, SdlDB.SQLGetDecimal(row[8]));
                            }

                            // totals
                            if (lRoomId > 0)
                            {
                                // The loop closes a block only when the next room starts, so the
                                // last room's total is written here. With no rows, lRoomId stays
                                // -1 and nothing is written.
                                mExcelView.setRowFontBold(mRow);
                                mExcelView.setCellValue(mRow, 2, "Total");
                                mExcelView.setCellValue(mRow++, 3, lTotal);
                            }

                            mExcelView.showExcel();
                            Cursor = current;

                        }
                        catch (Exception x)
                        {
                            throw new Exception("Could not load the details", x);
                        }
                    }
                    break;

                // The cancelled percentage compares active and inactive reservations that overlap
                // the range. It writes a single summary row.
                case Enums.repType.CanclePercentage:
                    {
                        printEstHeaderInfo();
                        printReportName("Cancelled Percentage for " + mStartDate.ToString("dd/MM/yyyy") + " to " + mEndDate.ToString("dd/MM/yyyy"));
                        mExcelView.setCellValue(mRow++, mCol, "");
                        mExcelView.setCellValue(mRow++, mCol, "This report shows the amount of cancelled reservations expressed as a percentage.");
                        mExcelView.setCellValue(mRow++, mCol, " Percentage is worked out by dividing the amount of cancelled reservations by the total amount of reservation(Active plus Cancelled) where the arrival date falls within the user specified time period.");
                        mRow++;
                        // The four summary columns are left-aligned, so the numbers line up under
                        // their headings.
                        mExcelView.setColAlignment(1, HorizontalAlignment.Left);
                        mExcelView.setColAlignment(2, HorizontalAlignment.Left);
                        mExcelView.setColAlignment(3, HorizontalAlignment.Left);
                        mExcelView.setColAlignment(4, HorizontalAlignment.Left);
                        mExcelView.setColWidth(1, 15);
                        mExcelView.setColWidth(2, 15);
                        mExcelView.setColWidth(3, 20);
                        mExcelView.setColWidth(4, 15);

                        mExcelView.setRowFontBold(mRow);
                        mExcelView.setCellValue(mRow, 1, "Active");
                        mExcelView.setCellValue(mRow, 2, "Cancelled");
                        mExcelView.setCellValue(mRow, 3, "Total Reservations");
                        mExcelView.setCellValue(mRow++, 4, "% Cancelled");
                        // Both counts use the same overlap rule as the current reservations
                        // report: departs after the start and arrives on or before the end. They
                        // differ only by the active flag.
                        string lSQL = "SELECT (SELECT COUNT(*) from SdReservations where DateDepart>@StartDate AND DateArrival<=@EndDate and IsActive=" + SdlDB.SQLBoolean(true) + "),(SELECT COUNT(*) from SdReservations where DateDepart>@StartDate AND DateArrival<=@EndDate and IsActive=" + SdlDB.SQLBoolean(false) + ")";

                        // A failure here is rethrown with the same message as the reservation
                        // listings.
                        try
                        {

                            List<DBParam> lParams = new List<DBParam>();
                            DBParam param = new DBParam();
                            param.Name = "@StartDate";
                            param.DBType = DbType.DateTime;
                            param.Value = mStartDate.Date;
                            lParams.Add(param);

                            param = new DBParam();
                            param.Name = "@EndDate";
                            param.DBType = DbType.DateTime;
                            // The time of day is dropped, so the range ends at 00:00 of the end
                            // date.
                            param.Value = mEndDate.Date;
                            lParams.Add(param);

                            // The SQL is a single SELECT with two scalar subqueries and no FROM.
                            // It returns one row, so the loop below runs once.
                            DataTable dataTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(lSQL, lParams));
                            foreach (DataRow row in dataTable.Rows)
                            {
                                // COUNT(*) never gives NULL, so Convert.ToInt32 gets a number from
                                // both positions.
                                int lOpen = Convert.ToInt32(row[0]);
                                int lCancelled = Convert.ToInt32(row[1]);

                                mExcelView.setCellValue(mRow, 1, lOpen);
                                mExcelView.setCellValue(mRow, 2, lCancelled);
                                // The total is worked out here from the two counts rather than
                                // queried.
                                mExcelView.setCellValue(mRow, 3, (lOpen + lCancelled));
                                // The percentage is cancelled divided by active plus cancelled.
                                // The divisor is forced to 1 when both are zero. For example, 30
                                // active and 10 cancelled gives 25.0.
                                mExcelView.setCellValue(mRow, 4, ((decimal)(lCancelled) / (lOpen + lCancelled <= 0 ? 1 : lOpen + lCancelled) * 100).ToString("0.0"));
                            }
                            mExcelView.showExcel();
                            Cursor = current;

                        }
                        catch (Exception x)
                        {
                            throw new Exception("Could not load all the Reservations", x);
                        }
                    }
                    break;

                // The meal plan writes its description rows and then leaves the table to MealPlan.
                case BelraBex.Enums.repType.MealPlan:

                    printEstHeaderInfo();
                    printReportName(@"Meal Plan");

                    mExcelView.setRowFontBold(mRow);
                    mExcelView.setCellValue(mRow++, mCol, "Generated for: " + mStartDate.ToString("dd/MM/yyyy") + " to " + mEndDate.ToString("dd/MM/yyyy"));
                    mExcelView.setCellValue(mRow++, mCol, "");
                    mExcelView.setCellValue(mRow++, mCol, "This report lists products sold per Meal Category in between the user selected period.");
                    // In this method, the check box changes only the wording of the description
                    // row.
                    if (this.outOfServiceCheckbox.Checked)
                    {
                        mExcelView.setCellValue(mRow++, mCol, "The total quantity sold per Meal Category is displayed on the report.");
                    }
                    else
                    {
                        mExcelView.setCellValue(mRow++, mCol, "This report displays the total quantity per meal category sold in between the user selected period");
                    }
                    mExcelView.setCellValue(mRow++, mCol, "Items are sorted according to the effective dates of the transactions.");

                    mRow++;
                    MealPlan();

                    mExcelView.showExcel();
                    // Cursor is set to Default and then straight back to the saved cursor, so the
                    // saved one is what remains.
                    Cursor = Cursors.Default;
                    Cursor = current;
                    break;
                // The catering forecast follows the same pattern as the meal plan, with its own
                // helper.
                case BelraBex.Enums.repType.CateringForecast:

                    printEstHeaderInfo();
                    printReportName(@"Catering Forecast");

                    mExcelView.setRowFontBold(mRow);
                    mExcelView.setCellValue(mRow++, mCol, "Generated for: " + mStartDate.ToString("dd/MM/yyyy") + " to " + mEndDate.ToString("dd/MM/yyyy"));
                    mExcelView.setCellValue(mRow++, mCol, "");
                    mExcelView.setCellValue(mRow++, mCol, "This report shows a breakdown of arrivals, departures, inhouse guests, vacant rooms and products sold per meal category per day inbetween the user selected period.");
                    mExcelView.setCellValue(mRow++, mCol, "Items are sorted according to the all transactions effective dates.");

                    mRow++;
                    CateringForecast();

                    mExcelView.showExcel();
                    Cursor = Cursors.Default;
                    Cursor = current;
                    break;
                // No blank row is added before QuoteEmails, so its output starts directly below
                // the description.
                case BelraBex.Enums.repType.QuoteEmails:

                    printEstHeaderInfo();
                    printReportName(@"Quote Emails");

                    mExcelView.setRowFontBold(mRow);
                    mExcelView.setCellValue(mRow++, mCol, "Generated for: " + mStartDate.ToString("dd/MM/yyyy") + " to " + mEndDate.ToString("dd/MM/yyyy"));
                    mExcelView.setCellValue(mRow++, mCol, "");
                    mExcelView.setCellValue(mRow++, mCol, "This report shows a list of all contacts that have email addresses and are linked to quotes where the quote's created date falls in between the user selected period.");

                    // QuoteEmails writes from the current mRow, right under the last description
                    // row.
                    QuoteEmails();

                    mExcelView.showExcel();
                    Cursor = Cursors.Default;
                    Cursor = current;
                    break;

                // Quotes uses the same layout as Quote Emails: a title, a date line, a spacer and
                // one description row.
                case BelraBex.Enums.repType.Quotes:

                    printEstHeaderInfo();
                    printReportName(@"Quotes");

                    mExcelView.setRowFontBold(mRow);
                    mExcelView.setCellValue(mRow++, mCol, "Generated for: " + mStartDate.ToString("dd/MM/yyyy") + " to " + mEndDate.ToString("dd/MM/yyyy"));
                    mExcelView.setCellValue(mRow++, mCol, "");
                    mExcelView.setCellValue(mRow++, mCol, "This report lists all quotations added to the system for the dates specified by the user.");

                    Quotes();

                    mExcelView.showExcel();
                    Cursor = Cursors.Default;
                    Cursor = current;
                    break;
                // The date check below compares only the date parts, so a start and end on the
                // same day also counts as empty.
                case BelraBex.Enums.repType.ReservationContact:
                    // When the range is empty or reversed, the end picker is moved to one day
                    // after the start and the end-of-day end date is worked out again.
                    if (mStartDate.Date >= mEndDate.Date)
                    {
                        // The new end is built from the start picker's full value, and only its
                        // date part is kept on the next line.
                        EndDateTimePicker.Value = StartDateTimePicker.Value.AddDays(1);
                        // Worked example: start and end both on 10/03 moves the end picker to
                        // 11/03, and mEndDate becomes 11/03 23:59:59.
                        mEndDate = EndDateTimePicker.Value.Date; mEndDate = mEndDate.AddDays(1); mEndDate = mEndDate.AddSeconds(-1);
                    }
                    printEstHeaderInfo();
                    printReportName(@"Reservation Contact");

                    mExcelView.setRowFontBold(mRow);
                    mExcelView.setCellValue(mRow++, mCol, "Generated for: " + mStartDate.ToString("dd/MM/yyyy") + " to " + mEndDate.ToString("dd/MM/yyyy"));
                    mExcelView.setCellValue(mRow++, mCol, "");
                    mExcelView.setCellValue(mRow++, mCol, "This report lists all reservations with the main contact details for the dates specified by the user.");

                    ReservationContact();

                    mExcelView.showExcel();
                    Cursor = Cursors.Default;
                    Cursor = current;
                    break;
                // The same range correction as in the Reservation Contact branch is applied here
                // before anything is written.
                case BelraBex.Enums.repType.HistoryAndForecast:
                    if (mStartDate.Date >= mEndDate.Date)
                    {
                        EndDateTimePicker.Value = StartDateTimePicker.Value.AddDays(1);
                        mEndDate = EndDateTimePicker.Value.Date; mEndDate = mEndDate.AddDays(1); mEndDate = mEndDate.AddSeconds(-1);
                    }
                    printEstHeaderInfo();
                    mRow++;
                    // The report name follows a blank row, and the next row is left blank too.
                    printReportName("History and Forecast for: " + mStartDate.ToString("dd/MM/yyyy") + " to " + mEndDate.ToString("dd/MM/yyyy")); mRow++;
                    // The description rows use font size 8, set on each row before it is written.
                    mExcelView.setRowFontSize(mRow, 8);
                    mExcelView.setCellValue(mRow++, 1, "This report selects all reservations that fall within the period selected and are related to reservations only.");
                    mExcelView.setRowFontSize(mRow, 8);
                    mExcelView.setCellValue(mRow++, 1, "Both dates are inclusive. e.g. If you select the arrival date option it will select all reservations where the arrival date falls on or within the dates selected.");
                    // Here the check box only adds a note row. Any filtering of provisional
                    // reservations is not done in this method.
                    if (this.checkBoxExclprovisional.Checked)
                    {
                        mExcelView.setRowFontSize(mRow, 8);
                        mExcelView.setCellValue(mRow++, 1, "Provisional reservations have been excluded from the report.");
                    }

                    // lRow and lCol stay 0 unless a room type cell is written, so the alignment
                    // below only runs in that case.
                    int lRow = 0, lCol = 0;
                    // The room type block is written only when the product type combo has a
                    // selection.
                    if (this.ProductTypeComboBox != null && this.ProductTypeComboBox.SelectedItem != null)
                    {
                        SuhCompanies.myComboBoxItem comboBoxItem = (SuhCompanies.myComboBoxItem)this.ProductTypeComboBox.SelectedItem;
                        // mCol goes back to 1 and a blank row is left before the Room Type label.
                        mCol = 1; mRow++;
                        mExcelView.setCellValue(mRow, mCol, "Room Type"); mCol++;
                        // The room type description is merged across two cells and gets its left
                        // alignment only after roomTypeHF has run.
                        mExcelView.mergeAndCenter(mRow, mCol, mRow, mCol + 1);
                        lRow = mRow; lCol = mCol;
                        // The description text goes into the first cell of the merged pair.
                        mExcelView.setCellValue(mRow, mCol, comboBoxItem.mDesc);
                    }
                    mRow++;

                    // roomTypeHF writes the report body, starting below the room type row.
                    roomTypeHF();

                    if (lRow > 0 && lCol > 0)
                        mExcelView.setCellAlignment(lRow, lCol, System.Windows.Forms.HorizontalAlignment.Left);

                    mExcelView.showExcel();
                    Cursor = Cursors.Default;
                    Cursor = current;
                    break;

                // The three month forecast sets its own start and end dates, replacing the values
                // read from the pickers.
                case BelraBex.Enums.repType.ThreeMonthForecast:

                    printEstHeaderInfo();

                    // With no month selected, lSelectedMonth stays 0, which picks the current
                    // month below.
                    int lSelectedMonth = 0;
                    if (this.MonthsComboBox != null && this.MonthsComboBox.SelectedItem != null)
                    {
                        // A mID above 12 would make the DateTime constructor below throw
                        // ArgumentOutOfRangeException.
                        lSelectedMonth = ((SuhCompanies.myComboBoxItem)(this.MonthsComboBox.SelectedItem)).mID;
                    }

                    // A month id of 0 or less means the current month of the current year.
                    // Otherwise the month id is combined with mThreeMonthForcastYear.
                    mStartDate = lSelectedMonth <= 0 ? new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1) : new DateTime(mThreeMonthForcastYear, lSelectedMonth, 1);
                    // The end date is the last day of the start month. The title shows the start
                    // month and the month two months later.
                    mEndDate = new DateTime(mStartDate.Year, mStartDate.Month, System.DateTime.DaysInMonth(mStartDate.Year, mStartDate.Month));

                    // A blank row follows the establishment header before the title.
                    mRow++;
                    // AddMonths also moves the year, so November shows November of that year to
                    // January of the next.
                    printReportName("Three month forecast for: " + mStartDate.ToString("MMMM") + " " + mStartDate.Year + " to " + mStartDate.AddMonths(2).ToString("MMMM") + " " + mStartDate.AddMonths(2).Year); mRow++;
                    mExcelView.setRowFontSize(mRow, 8);
                    mExcelView.setCellValue(mRow++, 1, "This report selects all reservations that fall within the period selected and are related to reservations only.");
                    mExcelView.setRowFontSize(mRow, 8);
                    mExcelView.setCellValue(mRow++, 1, "Both dates are inclusive. e.g. If you select the arrival date option it will select all reservations where the arrival date falls on or within the dates selected.");

                    // This merge and the alignment use the current mCol, which is still 1 from the
                    // reset at the top.
                    mExcelView.mergeAndCenter(mRow, mCol, mRow, mCol + 1);
                    mExcelView.setCellAlignment(mRow, mCol, System.Windows.Forms.HorizontalAlignment.Left);
                    // The label shows which rate is used, taken from the package rate radio
                    // button.
                    mExcelView.setCellValue(mRow++, mCol, "Include " + (this.PackageRateRadioButton.Checked ? "Package Rate" : "Net Room Rate"));

                    // ThreeMonthForecast writes the body below the rate label row.
                    ThreeMonthForecast();

                    mExcelView.showExcel();
                    Cursor = Cursors.Default;
                    Cursor = current;
                    break;

                // GOS service requests use the same title and description pattern, followed by a
                // blank row.
                case BelraBex.Enums.repType.GOSServiceRequests:
                    printEstHeaderInfo();

                    printReportName(@"GOS - Service Requests");

                    mExcelView.setRowFontBold(mRow);
                    mExcelView.setCellValue(mRow++, mCol, "GOS Service Requests for: " + mStartDate.ToString("dd/MM/yyyy") + " to " + mEndDate.ToString("dd/MM/yyyy"));
                    mExcelView.setCellValue(mRow++, mCol, "");
                    mExcelView.setCellValue(mRow++, mCol, "This report lists all service requests by guests from the 'Guest Online' Website, between a user specified time period.");
                    mRow++;

                    guestOnlineComments();

                    mExcelView.showExcel();
                    Cursor = Cursors.Default;
                    Cursor = current;
                    break;
                // Payment percentage applies the same range correction before writing its header.
                case BelraBex.Enums.repType.PercPayment:
                    if (mStartDate.Date >= mEndDate.Date)
                    {
                        EndDateTimePicker.Value = StartDateTimePicker.Value.AddDays(1);
                        mEndDate = EndDateTimePicker.Value.Date; mEndDate = mEndDate.AddDays(1); mEndDate = mEndDate.AddSeconds(-1);
                    }
                    printEstHeaderInfo();
                    printReportName(@"Payment Percentage");

                    mExcelView.setRowFontBold(mRow);
                    mExcelView.setCellValue(mRow++, mCol, "Generated for: " + mStartDate.ToString("dd/MM/yyyy") + " to " + mEndDate.ToString("dd/MM/yyyy"));
                    mExcelView.setCellValue(mRow++, mCol, "");
                    mExcelView.setCellValue(mRow++, mCol, "This report lists all reservations with payment percentage dates specified by the user.");

                    PayPercentage();

                    mExcelView.showExcel();
                    Cursor = Cursors.Default;
                    Cursor = current;
                    break;
                // Bookings and cancellations writes the title and two description rows, then a
                // header of its own. The table comes from BookingsAndCancellations.
                case Enums.repType.BookingsAndCancellations:
                    {
                        // This branch writes no establishment header and puts the report name
                        // straight on the current row.
                        Cursor = Cursors.WaitCursor;
                        printReportName(@"Bookings And Cancellations");

                        mExcelView.setRowFontBold(mRow);
                        mExcelView.setCellValue(mRow++, mCol, "Generated for: " + mStartDate.ToString("dd/MM/yyyy") + " to " + mEndDate.ToString("dd/MM/yyyy"));
                        mExcelView.setCellValue(mRow++, mCol, "This report generates a list of all newly created and cancelled reservations where the reservation created or cancelled date falls between the user specified time period. Start & End dates are inclusive");

                        // printBookingsHeaderInfo runs after the description rows, so its content
                        // starts at the current mRow.
                        printBookingsHeaderInfo();
                        BookingsAndCancellations();

                        // The cursor is set to Default here, not back to the cursor saved at the
                        // start.
                        Cursor = Cursors.Default;
                    }
                    break;
                // This custom meal plan layout uses the same title and description logic as
                // MealPlan, with a different helper for the body.
                case BelraBex.Enums.repType.MealPlanCustomLayout:

                    printEstHeaderInfo();
                    printReportName(@"Meal Plan - Custom Layout 1");

                    mExcelView.setRowFontBold(mRow);
                    mExcelView.setCellValue(mRow++, mCol, "Generated for: " + mStartDate.ToString("dd/MM/yyyy") + " to " + mEndDate.ToString("dd/MM/yyyy"));
                    mExcelView.setCellValue(mRow++, mCol, "");
                    mExcelView.setCellValue(mRow++, mCol, "This report lists products sold per Meal Category in between the user selected period.");
                    if (this.outOfServiceCheckbox.Checked)
                    {
                        mExcelView.setCellValue(mRow++, mCol, "The total quantity sold per Meal Category is displayed on the report.");
                    }
                    else
                    {
                        mExcelView.setCellValue(mRow++, mCol, "This report displays the total quantity per meal category sold in between the user selected period");
                    }
                    mExcelView.setCellValue(mRow++, mCol, "Items are sorted according to the effective dates of the transactions.");

                    mRow++;
                    // MealPlanCustomLayout writes the body after the blank row left above.
                    MealPlanCustomLayout();

                    mExcelView.showExcel();
                    Cursor = Cursors.Default;
                    Cursor = current;
                    break;
            }
        }
    }
}
