/*
 * Builds a weekly or monthly booking sheet for the active venue as a spreadsheet. The form
 * collects a start date and, in weekly mode, a week number and two display options.
 * GenerateButton_Click writes the title rows, description and status colour key, runs one
 * reservation query, and calls PrintBookingsReportData twice: first for 24-hour rooms, then for
 * the other rooms. Each call lays out room rows, then places each reservation by walking the
 * products again in the same order. The methods share the sheet writer, the row and column
 * cursors, the date window and the per-column day totals through fields. The week box and the date
 * picker keep each other in step through calcWeek, firstMondayOfYear and the mAllowChange flag.
 */
#region Using
using JalvaVel;
using System;
using System.Data;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DorraVan;
using static BelraBex.Structs;
using Enums = BelraBex.Enums;
using BelraBex;
#endregion

namespace ZenviDex
{
    using SdlCache = JalvaVel.SdlCache;
    using ClosedXML = DorraVan.ClosedXML;
    using JalvaVel.LordaliaWCF;
    public partial class FennolioBookingsForm : FormTemplate
    {
        /// <summary>
        /// Guest tally looked up by TagID alone. Depending on the list that holds it, TagID is a
        /// day index (sheet column minus 2), a ProductID, a ReservationID, or -1 for a monthly
        /// separator row. addReportTotal stops at the first entry with a matching tag, so when two
        /// entries share a tag only the first one ever grows.
        /// </summary>
        struct ReportTotal
        {
            public int TagID;
            /// <summary>
            /// Adults and Children are short. addReportTotal adds to them with +=, which wraps past
            /// 32767 in the default unchecked context instead of throwing.
            /// </summary>
            public short Adults;
            public short Children;
        }

        /// <summary>
        /// Pairs a room with one reservation that arrives and departs on the same day inside the
        /// window, as found by the layout pass. The list order sets the row order under each room:
        /// roomRowCount counts the entries per ProductID, and the placement pass steps down one row
        /// for each earlier entry of the same room.
        /// </summary>
        struct RoomReservations
        {
            public int ProductID;
            public int ResID;
        }

        /// <summary>
        /// Sheet writer, created anew on every Generate click. Both PrintBookingsReportData calls
        /// write to this instance, and showExcel is called once after both have finished.
        /// </summary>
        private ClosedXML mExcelView;
        /// <summary>
        /// Scratch total that is filled in and then added to a list. Because ReportTotal is a
        /// struct, each Add stores its own copy, so the next reuse does not alter entries already
        /// in a list.
        /// </summary>
        private ReportTotal mTot;
        /// <summary>
        /// Set false only while comboBoxWeek_SelectedIndexChanged moves the picker. This stops
        /// WeekDateTimePicker_ValueChanged from writing the week box back during that move.
        /// </summary>
        private bool mAllowChange = true;
        /// <summary>
        /// Fixed at construction. It selects the column count, window length, query shape, row
        /// heights and how each booking cell is drawn.
        /// </summary>
        private bool mWeekly = true;
        DateTime mStartDate;
        DateTime mEndDate;
        /// <summary>
        /// One entry per sheet column for the current run. The list is built once in
        /// GenerateButton_Click and is not reset between the two PrintBookingsReportData calls, so
        /// amounts added by the first block are still included when the second block writes its
        /// Total row.
        /// </summary>
        private List<ReportTotal> mBottomRepTotals;
        /// <summary>
        /// Last day column: 9 in weekly mode (days in columns 3 to 9) or 33 in monthly mode
        /// (columns 3 to 33). The row-total column is always mReportColumns + 1.
        /// </summary>
        int mReportColumns;
        /// <summary>
        /// Row cursor. PrintBookingsReportData starts at this row with the date header, moves it
        /// down two rows to the first room row, uses it as the base for placement, and on return
        /// leaves it on the block's Total row.
        /// </summary>
        int mRow = 1;
        /// <summary>
        /// Column cursor, set before each group of writes. During placement it holds the first day
        /// column of the reservation being written.
        /// </summary>
        int mCol = 1;
        /// <summary>
        /// Stores pIsWeekly after InitializeComponent and before the Load event, which reads it to
        /// choose which controls to show and what date to start from.
        /// </summary>
        public FennolioBookingsForm(bool pIsWeekly)
        {
            InitializeComponent();

            mWeekly = pIsWeekly;
        }

        /// <summary>
        /// Keeps the week box matching the picked date unless the change came from the week box
        /// itself.
        /// </summary>
        private void WeekDateTimePicker_ValueChanged(object sender, EventArgs e)
        {
            if (mAllowChange)
            {
                // Setting SelectedItem raises the week box's SelectedIndexChanged when the index
                // actually changes. That handler then moves the picker to the Monday of the week
                // with mAllowChange off. For example, with a first Monday of 6 January, picking 22
                // January selects week 3, and the picker moves to 20 January.
                comboBoxWeek.SelectedItem = calcWeek(WeekDateTimePicker.Value);
            }
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Builds the whole sheet again on each click. It sets the window and sheet dimensions,
        /// writes the title, description and key rows, runs the query once, hands the same table to
        /// both blocks, and finally shows the sheet.
        /// </summary>
        private void GenerateButton_Click(object sender, EventArgs e)
        {
            try
            {
                // The picked date is used as it is. In weekly mode it is not moved to a Monday
                // unless the week box has already moved it.
                mStartDate = WeekDateTimePicker.Value;
                // Default seven-day window. It is set again below for each mode.
                mEndDate = mStartDate.AddDays(6);
                // Week number shown in the weekly title. calcWeek gives 0 for dates before the
                // first Monday of the year.
                int mWeekNr = calcWeek(mStartDate);
                mReportColumns = 9;
                mBottomRepTotals = new List<ReportTotal>();
                if (mWeekly)
                {
                    mReportColumns = 9;
                    mEndDate = mStartDate.AddDays(6);
                    mExcelView = new ClosedXML("Weekly Bookings");
                }
                else
                {
                    // Monthly covers 31 day columns (3 to 33) from the start date to start + 30.
                    // Weekly covers 7 (3 to 9).
                    mReportColumns = 33;
                    mEndDate = mStartDate.AddDays(30);
                    mExcelView = new ClosedXML("Monthly Bookings");
                }
                mRow = 1;
                mCol = 1;
                // Columns 1 and 2 hold the room description and room name. Their widths are the
                // same in both modes; only the day columns differ.
                mExcelView.setColWidth(1, 25);
                mExcelView.setColWidth(2, 15);
                for (int i = 1; i <= mReportColumns; i++)
                {
                    // Bottom totals get one entry per sheet column with TagID = column - 2. Day
                    // columns start at column 3, which gives TagID 1. Columns 1 and 2 get -1 and 0
                    // and are never added to.
                    mTot = new ReportTotal();
                    mTot.TagID = i - 2;
                    mBottomRepTotals.Add(mTot);
                    if (i >= 3)
                    {
                        if (mWeekly)
                        {
                            mExcelView.setColWidth(i, 15);
                            // Sets the height of row 1, the venue title row, once per day column.
                            // The value is the same on every pass.
                            mExcelView.setRowHeight(mRow, 20);
                        }
                        else
                        {
                            mExcelView.setColWidth(i, 5);
                            // Monthly rows and columns are kept small, 11 points high and 5 wide,
                            // so 31 days fit on one page.
                            mExcelView.setRowHeight(mRow, (Convert.ToDouble(8.25) + 3));
                        }
                    }
                }
                // Left-aligns room names in column 2 for the whole sheet. Day and total cells are
                // centred later, row by row or column by column.
                mExcelView.setColAlignment(2, HorizontalAlignment.Left);
                mExcelView.setPageOrientation(true);
                mExcelView.setRowFontBold(mRow);
                mExcelView.setRowFontSize(mRow, 10);
                // Row 1, column 1: the active venue name from the cache, in bold size 10.
                mExcelView.setCellValue(mRow, mCol, SdlCache.ActiveVenueName);
                mRow++;
                mExcelView.setRowFontBold(mRow);
                mExcelView.setRowFontSize(mRow, 10);
                if (mWeekly)
                {
                    // Row 2 holds the sheet title for the mode.
                    mExcelView.setCellValue(mRow, mCol, "Weekly Booking Sheet");
                }
                else
                {
                    mExcelView.setCellValue(mRow, mCol, "Monthly Booking Sheet");
                }
                mRow++;
                mExcelView.setRowFontBold(mRow);
                mExcelView.setRowFontSize(mRow, 10);
                if (mWeekly)
                {
                    mExcelView.setCellValue(mRow, mCol, "Week nr: " + mWeekNr.ToString());
                }
                else
                {
                    // Uses the picker's month name. The 31-day window can run into the next month,
                    // but this row still names only the starting month.
                    mExcelView.setCellValue(mRow, mCol, "Month of " + WeekDateTimePicker.Value.ToString("MMMM"));
                }
                if (mWeekly)
                {
                    // Only weekly mode moves on to row 4 here. In monthly mode mRow stays at 3, so
                    // the monthly key below shares row 3 with the month title.
                    mRow++;
                    // Written to the fixed cell at row 4, column 1. In weekly mode mRow is also 4
                    // at this point.
                    mExcelView.setCellValue(4, 1, "This report shows all reservations that fall in the user specified week in a calendar like fashion. A list of all rooms is shown as well as the reservations created in each one room. The Reservation status for each reservation is marked by using a colour key.");
                }
                else
                {
                    // Also written to row 4, column 1, while mRow is still 3. The monthly
                    // description therefore sits directly under the title and key row.
                    mExcelView.setCellValue(4, 1, "This report shows all reservations that fall in the user specified month in a calendar like fashion.A list of all rooms is shown as well as the reservations created in each one. The Reservation status for each reservation is marked by using a colour key.");
                }
                if (mWeekly)
                {
                    // Moves two rows past the description, so the weekly key goes on row 6, with
                    // one status in each of columns 3 to 8.
                    mRow++;
                    mRow++;
                    // Each key cell takes its font colour, fill colour and text from the cached
                    // status that matches the enum value cast to int.
                    mExcelView.setCellFontColor(mRow, 3, SdlCache.GetReservationStatus((int) ReservationStatus.Confirmed).FontColor);
                    mExcelView.setCellColor(mRow, 3, SdlCache.GetReservationStatus((int) ReservationStatus.Confirmed).FillColor);
                    mExcelView.setCellValue(mRow, 3, SdlCache.GetReservationStatus((int) ReservationStatus.Confirmed).Description);
                    mExcelView.setCellFontColor(mRow, 4, SdlCache.GetReservationStatus((int) ReservationStatus.Provisional).FontColor);
                    mExcelView.setCellColor(mRow, 4, SdlCache.GetReservationStatus((int) ReservationStatus.Provisional).FillColor);
                    mExcelView.setCellValue(mRow, 4, SdlCache.GetReservationStatus((int) ReservationStatus.Provisional).Description);
                    mExcelView.setCellFontColor(mRow, 5, SdlCache.GetReservationStatus((int) ReservationStatus.Cancelled).FontColor);
                    mExcelView.setCellColor(mRow, 5, SdlCache.GetReservationStatus((int) ReservationStatus.Cancelled).FillColor);
                    mExcelView.setCellValue(mRow, 5, SdlCache.GetReservationStatus((int) ReservationStatus.Cancelled).Description);
                    mExcelView.setCellFontColor(mRow, 6, SdlCache.GetReservationStatus((int) ReservationStatus.Waitlist).FontColor);
                    mExcelView.setCellColor(mRow, 6, SdlCache.GetReservationStatus((int) ReservationStatus.Waitlist).FillColor);
                    mExcelView.setCellValue(mRow, 6, SdlCache.GetReservationStatus((int) ReservationStatus.Waitlist).Description);
                    mExcelView.setCellFontColor(mRow, 7, SdlCache.GetReservationStatus((int) ReservationStatus.Blocked).FontColor);
                    mExcelView.setCellColor(mRow, 7, SdlCache.GetReservationStatus((int) ReservationStatus.Blocked).FillColor);
                    mExcelView.setCellValue(mRow, 7, SdlCache.GetReservationStatus((int) ReservationStatus.Blocked).Description);
                    mExcelView.setCellFontColor(mRow, 8, SdlCache.GetReservationStatus((int) ReservationStatus.Quote).FontColor);
                    mExcelView.setCellColor(mRow, 8, SdlCache.GetReservationStatus((int) ReservationStatus.Quote).FillColor);
                    mExcelView.setCellValue(mRow, 8, SdlCache.GetReservationStatus((int) ReservationStatus.Quote).Description);
                }
                else
                {
                    // Monthly key on row 3, to the right of the month title. Six statuses fill
                    // columns 3 to 20, three columns each.
                    mExcelView.setCellFontColor(mRow, 3, SdlCache.GetReservationStatus((int) ReservationStatus.Confirmed).FontColor);
                    mExcelView.setCellColor(mRow, 3, SdlCache.GetReservationStatus((int) ReservationStatus.Confirmed).FillColor);
                    mExcelView.setCellValue(mRow, 3, SdlCache.GetReservationStatus((int) ReservationStatus.Confirmed).Description);
                    // Each legend entry spans three narrow monthly columns so the status text
                    // fits.
                    mExcelView.mergeAndCenter(mRow, 3, mRow, 5);
                    mExcelView.setCellFontColor(mRow, 6, SdlCache.GetReservationStatus((int) ReservationStatus.Provisional).FontColor);
                    mExcelView.setCellColor(mRow, 6, SdlCache.GetReservationStatus((int) ReservationStatus.Provisional).FillColor);
                    mExcelView.setCellValue(mRow, 6, SdlCache.GetReservationStatus((int) ReservationStatus.Provisional).Description);
                    mExcelView.mergeAndCenter(mRow, 6, mRow, 8);
                    mExcelView.setCellFontColor(mRow, 9, SdlCache.GetReservationStatus((int) ReservationStatus.Cancelled).FontColor);
                    mExcelView.setCellColor(mRow, 9, SdlCache.GetReservationStatus((int) ReservationStatus.Cancelled).FillColor);
                    mExcelView.setCellValue(mRow, 9, SdlCache.GetReservationStatus((int) ReservationStatus.Cancelled).Description);
                    mExcelView.mergeAndCenter(mRow, 9, mRow, 11);
                    mExcelView.setCellFontColor(mRow, 12, SdlCache.GetReservationStatus((int) ReservationStatus.Waitlist).FontColor);
                    mExcelView.setCellColor(mRow, 12, SdlCache.GetReservationStatus((int) ReservationStatus.Waitlist).FillColor);
                    mExcelView.setCellValue(mRow, 12, SdlCache.GetReservationStatus((int) ReservationStatus.Waitlist).Description);
                    mExcelView.mergeAndCenter(mRow, 12, mRow, 14);
                    mExcelView.setCellFontColor(mRow, 15, SdlCache.GetReservationStatus((int) ReservationStatus.Blocked).FontColor);
                    mExcelView.setCellColor(mRow, 15, SdlCache.GetReservationStatus((int) ReservationStatus.Blocked).FillColor);
                    mExcelView.setCellValue(mRow, 15, SdlCache.GetReservationStatus((int) ReservationStatus.Blocked).Description);
                    mExcelView.mergeAndCenter(mRow, 15, mRow, 17);
                    mExcelView.setCellFontColor(mRow, 18, SdlCache.GetReservationStatus((int) ReservationStatus.Quote).FontColor);
                    mExcelView.setCellColor(mRow, 18, SdlCache.GetReservationStatus((int) ReservationStatus.Quote).FillColor);
                    mExcelView.setCellValue(mRow, 18, SdlCache.GetReservationStatus((int) ReservationStatus.Quote).Description);
                    mExcelView.mergeAndCenter(mRow, 18, mRow, 20);
                }
                // Leaves one blank row. The first block's date header then starts on row 8 in
                // weekly mode and on row 5 in monthly mode.
                mRow++;
                mRow++;

                string sSQL = "";
                if (mWeekly)
                {
                    // Weekly rows join reservation contacts, giving one row per guest name. The
                    // monthly query returns one row per reservation.
                    sSQL = "SELECT " + SdlCache.GetSharedTableName("SdContacts") + ".Firstname, " + SdlCache.GetSharedTableName("SdContacts") + ".Lastname, SdReservations.DateArrival, SdReservations.DateDepart, SdReservations.ProductID, SdReservations.ReservationStatusID, SdReservations.ReservationID ,ISNULL(Adults, 0), ISNULL((Child1 + Child2 + Child3), 0),SdReservations.GroupName ,SdReservations.Is24Hours ";
                    // Adds Remarks as the twelfth column, index 11. The placement pass reads that
                    // index only when this box is checked at that time too.
                    if (checkBoxRemarks.Checked)
                    {
                        sSQL += ",SdReservations.Remarks ";
                    }
                    // The shared contacts table name comes from one cache call, so the same text
                    // is used in the selected columns and in the join.
                    sSQL += "FROM SdReservations (NOLOCK) INNER JOIN SxReservationContacts (NOLOCK) ON SxReservationContacts.ReservationID = SdReservations.ReservationID INNER JOIN " + SdlCache.GetSharedTableName("SdContacts") + " (NOLOCK) ON " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID = SxReservationContacts.ContactID";
                }
                else
                {
                    // Column order here differs from the weekly query: adults and children come
                    // first, and the placement code reads them by position.
                    sSQL = "SELECT ISNULL(Adults, 0), ISNULL((Child1 + Child2 + Child3), 0), DateArrival, DateDepart, ProductID, ReservationStatusID, ReservationID, Is24Hours FROM SdReservations (NOLOCK)";
                }
                // Overlap test: a stay is included if it departs after the start and arrives on or
                // before the end. ISNULL on the child sum gives 0 when any child column is null.
                sSQL += " WHERE DateArrival<=DateDepart AND SdReservations.NoShow=" + SdlDB.SQLBoolean(false) + " AND SdReservations.IsActive=" + SdlDB.SQLBoolean(true) + " AND SdReservations.VenueID=" + SdlCache.ActiveVenueID.ToString() + " AND TempStorage=" + SdlDB.SQLBoolean(false) + " AND DateDepart>@Start AND DateArrival<=@End AND ProductID IS NOT NULL ORDER BY SdReservations.ReservationID ASC";
                // Only the two dates are passed as typed parameters. Venue ID and the boolean
                // flags are written into the SQL text through SdlDB.SQLBoolean and ToString.
                List<DBParam> mParams = new List<DBParam>();
                DBParam mParam = new DBParam();
                mParam.Name = "@Start";
                mParam.DBType = DbType.DateTime;
                mParam.Value = mStartDate;
                mParams.Add(mParam);
                mParam = new DBParam();
                mParam.Name = "@End";
                mParam.DBType = DbType.DateTime;
                mParam.Value = mEndDate;
                mParams.Add(mParam);
                // The query runs once per click. Both blocks read the whole table; a reservation
                // is written only in the block whose room walk reaches its ProductID.
                DataTable dataset = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(sSQL, mParams));
                // The first pass writes the 24-hour rooms and the second the others, under a "Non
                // 24 Hour rooms" heading three rows below the first block's Total row.
                for (int i = 0; i < 2; i++)
                {
                    // The first pass, i == 0, is the 24-hour block. When it returns, mRow is on
                    // that block's Total row.
                    PrintBookingsReportData(dataset, i == 0);
                    if (i == 0)
                    {
                        // Leaves two blank rows. For example, a first-block Total row at 20 puts
                        // the heading on row 23 and the second block's date header on row 24.
                        mRow += 3;
                        mExcelView.setCellValue(mRow, 1, "Non 24 Hour rooms");
                        mRow++;
                    }
                }
                // Called once, after both blocks and their totals have been written.
                mExcelView.showExcel();
            }
            catch (Exception ex)
            {
                // Wraps and rethrows, so the error reaches the caller with the original as inner
                // exception.
                throw new Exception(ex.Message,ex);
            }
        }
        /// <summary>
        /// Writes one block of the sheet, either the 24-hour rooms or the other rooms, starting at
        /// mRow, and leaves mRow on the block's Total row. The room rows are laid out first; then
        /// the reservations are placed by walking the products again in the same order, so both
        /// walks must keep the same filters and order.
        /// </summary>
        private void PrintBookingsReportData (DataTable pDataSet, bool p24Hours)
        {
            // Sheet rows of the monthly separator bars. They are recorded in the layout pass and
            // stepped over in the placement pass so the two passes stay in line.
            List<int> mEmptyRows = new List<int>();
            // These fields hold the reservation currently being built. They are filled from the
            // last query row read and written out when a new ReservationID appears, or after the
            // loop. A value of -1 means nothing has been read yet.
            int mProductID = -1;
            int mResrevationID = -1;
            // Cell text for the held reservation. In weekly mode it collects guest names, then the
            // group, pax and remarks lines. In monthly mode it is rebuilt for each day cell.
            string mRepText = "";
            // Remarks suffix, set only when checkBoxRemarks is checked. Otherwise it keeps this
            // empty value.
            string mRef = "";
            string mGroupName = "";
            string mPax = "";
            bool mDataAvailable = false;
            bool mProductHasReservations = false;
            // Placeholder dates. If the table is empty they only feed the arithmetic after the
            // loop, and nothing is placed.
            DateTime mDateArrival = DateTime.Now;
            DateTime mDateDepart = DateTime.Now;
            int mReservationStatusID = -1;
            // Holds the number of day columns the held reservation covers, not a column index.
            // mCol holds the first of those columns.
            int mCalendarColumnStart = 0;
            // During the layout pass, the number of sheet rows the current room takes up.
            int mCalendarColumns = 0;
            int mCount;
            // One entry per sheet row from mRowStop to mRowEnd, in row order. The row totals at
            // the end read mTotals[row - mRowStop], so every row written above must add exactly
            // one entry.
            List<ReportTotal> mTotals = new List<ReportTotal>();
            // Filled by the layout pass for every non-24-hour room in this call, then read by
            // roomRowCount and by the placement pass. It is created empty on each call, so the
            // 24-hour block always has none.
            List<RoomReservations> mRoomReservations = new List<RoomReservations>();
            Int16 mAdult = 0;
            Int16 mChild = 0;

            mExcelView.setRowFontBold(mRow);
            mExcelView.setRowFontSize(mRow, 10);
            mExcelView.setRowAlignment(mRow, HorizontalAlignment.Center);
            mCol = 1;
            // Date header row: column 1 holds the start month name, and columns 3 onward hold the
            // two-digit day of each date in the window.
            mExcelView.setCellValue(mRow, mCol, mStartDate.ToString("MMMM"));
            mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Left);
            mExcelView.setRowFontBold(mRow);
            mExcelView.setRowFontSize(mRow, 10);
            mCol = 3;
            // Writes mReportColumns - 2 day labels: 7 weekly or 31 monthly. For example, a monthly
            // start on 30 January labels the columns 30, 31, 01, 02, and so on.
            for (int i = 0; i < mReportColumns - 2; i++)
            {
                mExcelView.setCellValue(mRow, mCol++, mStartDate.AddDays(i).ToString("dd"));
            }
            mRow++;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setRowFontSize(mRow, 10);
            mExcelView.setRowAlignment(mRow, HorizontalAlignment.Center);
            mCol = 1;
            // Weekday header row: column 1 says "Room Description", column 2 says "Name", and each
            // day column shows the short weekday name.
            mExcelView.setCellValue(mRow, mCol, "Room Description");
            mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Left);
            mCol = 2;
            mExcelView.setCellValue(mRow, mCol, "Name");
            mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Left);
            mCol = 3;
            for (int i = 0; i < mReportColumns - 2; i++)
            {
                mExcelView.setCellValue(mRow, mCol++, mStartDate.AddDays(i).ToString("ddd"));
            }
            mRow++;
            // mRowStart moves down as room rows are laid out. mRowStop stays on the first room row
            // and is the base index into mTotals.
            int mRowStart = mRow;
            int mRowStop = mRow;
            // With no cached product types, no room rows are written. mRowEnd then ends one row
            // above mRowStop, and the loops that cover room rows do nothing.
            if (SdlCache.ProductTypes != null)
            {
                // Becomes true at the end of a room type once any room row exists, in monthly mode
                // only. The next room to be written uses it up.
                bool mAddBlankRow = false;
                // Room types are visited in cache order, and products within each type in cache
                // order. The placement pass repeats exactly this nesting to find each room's row.
                foreach (SdhProductType mProdType in SdlCache.ProductTypes)
                {
                    // Only active room-type product types are listed.
                    if (mProdType.IsActive && (mProdType.ProductTypeType == Enums.ProductTypeTypes.Rooms)) // 0 = rooms
                    {
                        if (SdlCache.Products != null)
                        {
                            foreach (SdhProduct mProd in SdlCache.Products)
                            {
                                // Runs for every product, matching or not, and always sets the
                                // height of mRowStart, the next row to be written. Weekly rows are
                                // 50 points tall so the multi-line cell text fits.
                                if (mWeekly)
                                {
                                    mExcelView.setRowHeight(mRowStart, 50);
                                }
                                else
                                {
                                    // The same 11.25-point height as the monthly header rows.
                                    mExcelView.setRowHeight(mRowStart, (Convert.ToDouble(8.25) + 3));
                                }
                                if ((mProd.IsActive) && (mProd.ProductTypeID == mProdType.ProductTypeID))
                                {
                                    // Selects only the 24-hour rooms or only the others, depending
                                    // on p24Hours.
                                    if ((p24Hours && SdlCache.Is24Hours(mProd.ProductID)) || (!p24Hours && !SdlCache.Is24Hours(mProd.ProductID)))
                                    {
                                        // In the monthly sheet an orange row is placed before each
                                        // new room type after the first that produced rows. Its
                                        // row number is kept so the placement pass can skip it,
                                        // and a TagID -1 total keeps mTotals one entry per sheet
                                        // row.
                                        if (!mWeekly && (mAddBlankRow))
                                        {
                                            mExcelView.setRowHeight(mRowStart, (Convert.ToDouble(8.25) + 3));
                                            // mCount runs from 0 to mReportColumns inclusive, so
                                            // the bar colours columns 1 to mReportColumns + 1,
                                            // including the row-total column.
                                            for (mCount = 0; mCount <= mReportColumns; mCount++)
                                            {
                                                mExcelView.setCellColor(mRowStart, (mCount + 1), Color.FromArgb(228, 109, 10));
                                            }
                                            mEmptyRows.Add(mRowStart);
                                            mAddBlankRow = false;
                                            mTot = new ReportTotal();
                                            mTot.TagID = -1;
                                            mTotals.Add(mTot);
                                            mRowStart++;
                                        }
                                        mCol = 1;
                                        // The "@" text format keeps descriptions and names from
                                        // being read as numbers or dates.
                                        mExcelView.setCellFormat(mRowStart, mCol, "@");
                                        mExcelView.setCellValue(mRowStart, mCol, mProd.Description);
                                        mCol = 2;
                                        mExcelView.setCellFormat(mRowStart, mCol, "@");
                                        // The name is written with a trailing space added.
                                        mExcelView.setCellValue(mRowStart, mCol, mProd.Name + " ");
                                        mCalendarColumns = 1;
                                        // 24-hour rooms always take exactly one row and their
                                        // totals are keyed by ProductID.
                                        if (p24Hours)
                                        {
                                            mTot = new ReportTotal();
                                            mTot.TagID = mProd.ProductID;
                                            mTotals.Add(mTot);
                                            mRowStart++;
                                        }
                                        else
                                        {
                                            // If the result table is empty, no day scan runs and
                                            // the room gets a single row.
                                            if (pDataSet.Rows.Count > 0)
                                            {
                                                // Collects, for each day, the reservations of this
                                                // room that arrive and depart on that same day. Each
                                                // one later gets its own row, with at least one row
                                                // for the room.
                                                for (int mRows = 0; mRows < mReportColumns - 2; mRows++)
                                                {
                                                    int mDateCol = 0;
                                                    foreach (DataRow mRR in pDataSet.Rows)
                                                    {
                                                        // Compares with DateTime equality against midnight
                                                        // of that day. An arrival stored with a time of day
                                                        // therefore never matches, and neither does a
                                                        // departure.
                                                        DateTime mArrivalDate = SdlDB.SQLGetDateTime(mRR[2]);
                                                        if (mArrivalDate == mStartDate.AddDays(mRows).Date)
                                                        {
                                                            DateTime mDepartDate = SdlDB.SQLGetDateTime(mRR[3]);
                                                            if (mDepartDate == mStartDate.AddDays(mRows).Date)
                                                            {
                                                                // Indexes 2 to 6 mean the same in both query shapes
                                                                // (arrival, departure, product, status,
                                                                // reservation), so this scan works in either mode.
                                                                if (Convert.ToInt32(mRR[4]) == mProd.ProductID)
                                                                {
                                                                    RoomReservations mRoomRes = new RoomReservations();
                                                                    mRoomRes.ProductID = mProd.ProductID;
                                                                    mRoomRes.ResID = SdlDB.SQLGetId(mRR[6]);
                                                                    mRoomReservations.Add(mRoomRes);
                                                                    mDateCol++;
                                                                }
                                                            }
                                                        }
                                                    }
                                                    // mCalendarColumns is the row count for this room,
                                                    // starting at 1.
                                                    if (mDateCol > mCalendarColumns)
                                                    {
                                                        // This maximum is replaced further down by
                                                        // roomRowCount, which counts all the entries for the
                                                        // room.
                                                        mCalendarColumns = mDateCol;
                                                    }
                                                }
                                            }
                                            // mRoomReservations is shared by all rooms. Only
                                            // entries of this product add row totals, one per
                                            // reservation in the same order the rows are later
                                            // found.
                                            mProductHasReservations = false;
                                            if (mRoomReservations != null)
                                            {
                                                if (mRoomReservations.Count > 0)
                                                {
                                                    // Walks the whole shared list in insertion order, so
                                                    // this room's mTotals entries follow the order its
                                                    // reservations were found: by day first, then by
                                                    // query row.
                                                    for (int i = 0; i < mRoomReservations.Count; i++)
                                                    {
                                                        if (mRoomReservations[i].ProductID == mProd.ProductID)
                                                        {
                                                            mTot = new ReportTotal();
                                                            mTot.TagID = mRoomReservations[i].ResID;
                                                            mTotals.Add(mTot);
                                                            mProductHasReservations = true;
                                                        }
                                                    }
                                                }
                                            }
                                            // A room with no same-day reservations gets one total
                                            // entry keyed by its ProductID.
                                            if (!mProductHasReservations)
                                            {
                                                mTot = new ReportTotal();
                                                mTot.TagID = mProd.ProductID;
                                                mTotals.Add(mTot);
                                            }
                                            // The row count equals the number of mTotals entries
                                            // added just above: one per entry for this room, or
                                            // one when the room has none. This keeps one total per
                                            // sheet row.
                                            mCalendarColumns = roomRowCount(mRoomReservations, mProd.ProductID);
                                            mRowStart += mCalendarColumns;
                                        }
                                    }
                                }
                            }
                        }
                        // mRowStop is fixed at the first room row, so once any room row exists
                        // every later room type starts after a separator row.
                        if ((mRowStart != mRowStop) && !mWeekly)
                        {
                            mAddBlankRow = true;
                        }
                    }
                }
            }
            // Last room row of this block. The Total row follows at mRowEnd + 1.
            int mRowEnd = mRowStart - 1;
            // Placement pass. Each reservation is written one step behind: it is written when the
            // next ReservationID is read, and the last one is written after the loop.
            if (pDataSet.Rows.Count > 0)
            {
                foreach (DataRow mRR in pDataSet.Rows)
                {
                    // A row whose ID reads as -1 is passed over entirely. It neither adds a name
                    // nor ends the held reservation.
                    int mTempResID = SdlDB.SQLGetId(mRR[6]);
                    if (mTempResID != -1)
                    {
                        // The query joins one row per contact, ordered by ReservationID, so
                        // repeated IDs are extra guests of the same reservation and are only added
                        // as another name line.
                        if (mTempResID == mResrevationID)
                        {
                            // Adds the name after a newline, so each guest sits on its own line
                            // inside the merged weekly cell.
                            mRepText += '\n' + (SdlDB.SQLGetString(mRR[0]) == "" ? SdlDB.SQLGetString(mRR[1]) : SdlDB.SQLGetString(mRR[0]) + " " + SdlDB.SQLGetString(mRR[1]));
                        }
                        else
                        {
                            // A new ReservationID means the previous one is complete and can be
                            // written. mDataAvailable stays false until the first reservation has
                            // been read, so nothing is written for the first row.
                            if (mDataAvailable)
                            {
                                // Number of day columns the previous reservation covers inside the
                                // window. If it arrived on or before the start date it counts from
                                // the start date, otherwise from arrival. Departure day is not
                                // counted. For example, start date the 1st, arrival the 3rd and
                                // departure the 6th give mCol 5 and 3 columns.
                                mCalendarColumnStart = (mDateArrival <= mStartDate ? (mDateDepart.Date - mStartDate.Date).Days : (mDateDepart.Date - mDateArrival.Date).Days);
                                mCol = ((mDateArrival.Date <= mStartDate.Date ? 3 : 3 + (mDateArrival.Date - mStartDate.Date).Days));
                                // Starts again at the first room row, since mRow equals mRowStop
                                // throughout this method, and walks down room by room to find the
                                // row of mProductID.
                                mRowStart = mRow;
                                // Clips a stay that runs past the last day column. Weekly day
                                // columns are 3 to 9, so mCol 8 with 4 columns gives 12 > 10 and
                                // is cut to 9 - 8 + 1 = 2.
                                if (mCol + mCalendarColumnStart > mReportColumns + 1)
                                {
                                    mCalendarColumnStart = mReportColumns - mCol + 1;
                                }
                                // Repeats the layout pass's type and product walk with the same
                                // filters. Every product that does not match adds roomRowCount
                                // rows, which is the number of rows the layout gave it.
                                if (SdlCache.ProductTypes != null)
                                {
                                    foreach (SdhProductType mProdType in SdlCache.ProductTypes)
                                    {
                                        if (mProdType.IsActive && (mProdType.ProductTypeType==Enums.ProductTypeTypes.Rooms)) // 0 = rooms
                                        {
                                            if (SdlCache.Products != null)
                                            {
                                                foreach (SdhProduct mProd in SdlCache.Products)
                                                {
                                                    if (mProd.IsActive && (mProd.ProductTypeID == mProdType.ProductTypeID))
                                                    {
                                                        if ((p24Hours && (SdlCache.Is24Hours(mProd.ProductID))) || (!p24Hours && !(SdlCache.Is24Hours(mProd.ProductID))))
                                                        {
                                                            if (!mWeekly)
                                                            {
                                                                // In the monthly sheet the orange separator rows
                                                                // hold no room, so the row counter steps over them
                                                                // to stay in line with the layout pass.
                                                                if (mEmptyRows.Contains(mRowStart))
                                                                {
                                                                    mRowStart++;
                                                                }
                                                            }
                                                            // After a match writes its cells, the product loops
                                                            // keep running. Later products only add to
                                                            // mRowStart, and mRowStart is reset before the next
                                                            // reservation is placed.
                                                            if (mProd.ProductID == mProductID)
                                                            {
                                                                // Non-24-hour rooms can have several same-day
                                                                // reservations, each on its own row under the room.
                                                                // This moves down one row for each earlier entry of
                                                                // the same room until the current ReservationID is
                                                                // reached.
                                                                if (!p24Hours && mRoomReservations != null && mRoomReservations.Count > 0)
                                                                {
                                                                    int i;
                                                                    for (i = 0; i < mRoomReservations.Count; i++)
                                                                    {
                                                                        if (mRoomReservations[i].ProductID == mProductID)
                                                                        {
                                                                            if (mRoomReservations[i].ResID == mResrevationID)
                                                                            {
                                                                                break; // Exit For
                                                                            }
                                                                            // Steps down one row for each earlier entry of the
                                                                            // same room. For example, if the room's entries are
                                                                            // A, B, C and the held ID is C, the cursor moves
                                                                            // down two rows.
                                                                            mRowStart++;
                                                                        }
                                                                    }
                                                                }                                                        
                                                                // Cells are written only when the held status ID
                                                                // matches a cached status. With no match, nothing is
                                                                // written and no totals are added.
                                                                if (SdlCache.ReservationStatuses != null)
                                                                {
                                                                    foreach (SdlReservationStatus mStat in SdlCache.ReservationStatuses)
                                                                    {
                                                                        if (mReservationStatusID == mStat.ReservationStatusID)
                                                                        {
                                                                            if (mWeekly)
                                                                            {
                                                                                // Font and fill are set only on the first day cell.
                                                                                // The merge below then spans all the covered
                                                                                // columns.
                                                                                mExcelView.setCellFontColor(mRowStart, mCol, mStat.FontColor);
                                                                                mExcelView.setCellColor(mRowStart, mCol, mStat.FillColor);

                                                                                // The group and pax lines follow the guest names,
                                                                                // and the remarks line comes last.
                                                                                if (groupNamecheckBox.Checked)
                                                                                {
                                                                                    mRepText += mGroupName;
                                                                                    mRepText += mPax;
                                                                                }

                                                                                mRepText += mRef;
                                                                                mExcelView.setCellValue(mRowStart, mCol, mRepText);

                                                                                // Last column of the merged cell, limited to the
                                                                                // final day column and never less than mCol, so the
                                                                                // merge range is never reversed.
                                                                                int mEndColumn = mCol + (mCalendarColumnStart - 1) < mReportColumns ? mCol + (mCalendarColumnStart - 1) : mReportColumns;

                                                                                if (mEndColumn < mCol)
                                                                                {
                                                                                    mEndColumn = mCol;
                                                                                }
                                                                                // Day-only stays give 0 columns; they still count
                                                                                // one day so the totals below include them.
                                                                                if (mCalendarColumnStart <= 0)
                                                                                {
                                                                                    mCalendarColumnStart = 1;
                                                                                }

                                                                                // Draws thin black borders around the whole span
                                                                                // first, then merges and centres the same range.
                                                                                mExcelView.setBordersThin(mRowStart, mCol, mRowStart, mEndColumn, Color.Black, ClosedXML.BorderSide.All);
                                                                                mExcelView.mergeAndCenter(mRowStart, mCol, mRowStart, mEndColumn);
                                                                                // Each covered day adds the guests to that day's
                                                                                // bottom total (TagID = column - 2) and to the row
                                                                                // total of the room or reservation.
                                                                                for (mCount = 0; mCount < mCalendarColumnStart; mCount++)
                                                                                {
                                                                                    // The bottom tag is the column minus 2. For example,
                                                                                    // column 5 adds to the entry with TagID 3.
                                                                                    mBottomRepTotals = addReportTotal(mCol + mCount - 2, mAdult, mChild, mBottomRepTotals);
                                                                                    // The row-total tag is the ProductID in the 24-hour
                                                                                    // block and the ReservationID otherwise, matching
                                                                                    // the tags the layout pass created. An ID with no
                                                                                    // entry changes nothing.
                                                                                    mTotals = addReportTotal(p24Hours ? mProductID : mResrevationID, mAdult, mChild, mTotals);
                                                                                }
                                                                                break; // Exit For
                                                                            }
                                                                            else
                                                                            {
                                                                                if (mCalendarColumnStart <= 0)
                                                                                {
                                                                                    mCalendarColumnStart = 1;
                                                                                }

                                                                                // The monthly sheet has narrow columns, so it has no
                                                                                // merge. Each covered day gets its own coloured cell
                                                                                // showing "adults / children", and children only
                                                                                // when above zero, e.g. "2" or "2 / 1".
                                                                                for (mCount = 0; mCount < mCalendarColumnStart; mCount++)
                                                                                {
                                                                                    mExcelView.setCellFontColor(mRowStart, mCol + mCount, mStat.FontColor);
                                                                                    mExcelView.setCellColor(mRowStart, mCol + mCount, mStat.FillColor);
                                                                                    // Rebuilt for each day cell from the counts. Monthly
                                                                                    // cells show no names.
                                                                                    mRepText = mAdult.ToString();
                                                                                    if (mChild > 0)
                                                                                        mRepText = mRepText + " / " + mChild.ToString();
                                                                                    // Text format keeps values such as "2 / 1" as text.
                                                                                    mExcelView.setCellFormatText(mRowStart, mCol + mCount);
                                                                                    mExcelView.setCellValue(mRowStart, mCol + mCount, mRepText);
                                                                                    mExcelView.setCellBordersThin(mRowStart, mCol + mCount, Color.Black);
                                                                                    mExcelView.setCellAlignment(mRowStart, mCol + mCount, HorizontalAlignment.Center);
                                                                                    mBottomRepTotals = addReportTotal(mCol + mCount - 2, mAdult, mChild, mBottomRepTotals);
                                                                                    mTotals = addReportTotal(p24Hours ? mProductID : mResrevationID, mAdult, mChild, mTotals);
                                                                                }
                                                                                break; // Exit For
                                                                            }
                                                                        }
                                                                    }
                                                                }     
                                                            }
                                                            else
                                                            {
                                                                // Every other matching product moves down by the
                                                                // rows the layout pass gave it.
                                                                mRowStart += roomRowCount(mRoomReservations, mProd.ProductID);
                                                            }
                                                        }
                                                    }
                                                }
                                            } 
                                        }                                               
                                    }
                                }
                            }
                            // Column positions follow the SELECT order for each mode. In the
                            // weekly query Remarks is column 11 only when checkBoxRemarks was
                            // checked when the SQL was built, and that check is repeated here.
                            if (mWeekly)
                            {
                                // An empty first name shows the last name only, with no leading
                                // space.
                                mRepText = (SdlDB.SQLGetString(mRR[0]) == "" ? SdlDB.SQLGetString(mRR[1]) : SdlDB.SQLGetString(mRR[0]) + " " + SdlDB.SQLGetString(mRR[1]));
                                if (checkBoxRemarks.Checked)
                                {
                                    // The remarks line starts with a newline. When the box is
                                    // unchecked, mRef keeps its empty starting value.
                                    mRef = "\n" + SdlDB.SQLGetString(mRR[11]);
                                }
                                mDateArrival = SdlDB.SQLGetDateTime(mRR[2]);
                                mDateDepart = SdlDB.SQLGetDateTime(mRR[3]);
                                // Because the query requires ProductID IS NOT NULL,
                                // Convert.ToInt32 never gets DBNull here.
                                mProductID = Convert.ToInt32(mRR[4]);
                                mReservationStatusID = SdlDB.SQLGetId(mRR[5]);
                                mResrevationID = SdlDB.SQLGetId(mRR[6]);
                                // ISNULL in the query means indexes 7 and 8 always hold numbers.
                                // Convert.ToInt16 throws OverflowException above 32767.
                                mAdult = Convert.ToInt16(mRR[7]);
                                mChild = Convert.ToInt16(mRR[8]);
                                if (groupNamecheckBox.Checked)
                                {
                                    // Group text is added only if a group name exists, and Pax is
                                    // adults plus children.
                                    mGroupName = SdlDB.SQLGetString(mRR[9]) != "" ? "\n Group:" + SdlDB.SQLGetString(mRR[9]) : "";
                                    mPax = "\n Pax:" + (mAdult + mChild).ToString();
                                }
                            }
                            else
                            {
                                // In monthly mode the adults and children are read from indexes 0
                                // and 1.
                                mAdult = Convert.ToInt16(mRR[0]);
                                mChild = Convert.ToInt16(mRR[1]);
                                mDateArrival = SdlDB.SQLGetDateTime(mRR[2]);
                                mDateDepart = SdlDB.SQLGetDateTime(mRR[3]);
                                mProductID = Convert.ToInt32(mRR[4]);
                                mReservationStatusID = SdlDB.SQLGetId(mRR[5]);
                                mResrevationID = SdlDB.SQLGetId(mRR[6]);
                            }
                            mDataAvailable = true;
                        }
                    }
                }
            }
            // The last reservation in the data set is only held in the m* fields when the loop
            // ends, so it is placed here with the same steps as inside the loop. Any change to the
            // in-loop placement must be copied here.
            mCalendarColumnStart = (mDateArrival <= mStartDate ? (mDateDepart.Date - mStartDate.Date).Days : (mDateDepart.Date - mDateArrival.Date).Days);
            mCol = ((mDateArrival.Date <= mStartDate.Date ? 3 : 3 + (mDateArrival.Date - mStartDate.Date).Days));
            // Starts again from the first room row, as the in-loop placement does.
            mRowStart = mRow;
            if (mCol + mCalendarColumnStart > mReportColumns + 1)
            {
                mCalendarColumnStart = mReportColumns - mCol + 1;
            }
            // With an empty table nothing is placed, even though a position was computed from the
            // placeholder dates above.
            if ((pDataSet.Rows.Count > 0) && (SdlCache.ProductTypes != null))
            {
                foreach (SdhProductType mProdType in SdlCache.ProductTypes)
                {
                    if (mProdType.IsActive && (mProdType.ProductTypeType == Enums.ProductTypeTypes.Rooms)) // 0 = rooms
                        {
                            if (SdlCache.Products != null)
                        {
                            foreach (SdhProduct mProd in SdlCache.Products)
                            {
                                if (mProd.IsActive && (mProd.ProductTypeID == mProdType.ProductTypeID))
                                {
                                    if ((p24Hours && (SdlCache.Is24Hours(mProd.ProductID))) || (!p24Hours && !(SdlCache.Is24Hours(mProd.ProductID))))
                                    {
                                        if (!mWeekly)
                                        {
                                            if (mEmptyRows.Contains(mRowStart))
                                            {
                                                mRowStart++;
                                            }
                                        }
                                        // Only the room of the last reservation read gets cells.
                                        // Every other matching product moves the cursor down.
                                        if (mProd.ProductID == mProductID)
                                        {
                                            if (!p24Hours && mRoomReservations != null && mRoomReservations.Count > 0)
                                            {
                                                int i;
                                                for (i = 0; i < mRoomReservations.Count; i++)
                                                {
                                                    if (mRoomReservations[i].ProductID == mProductID)
                                                    {
                                                        if (mRoomReservations[i].ResID == mResrevationID)
                                                        {
                                                            break; // Exit For
                                                        }
                                                        mRowStart++;
                                                    }
                                                }
                                            }
                                            // The same status lookup as inside the loop. With no
                                            // match, nothing is written for the last reservation.
                                            if (SdlCache.ReservationStatuses != null)
                                            {
                                                foreach (SdlReservationStatus mStat in SdlCache.ReservationStatuses)
                                                {
                                                    if (mReservationStatusID == mStat.ReservationStatusID)
                                                    {
                                                        if (mWeekly)
                                                        {
                                                            mExcelView.setCellFontColor(mRowStart, mCol, mStat.FontColor);
                                                            mExcelView.setCellColor(mRowStart, mCol, mStat.FillColor);

                                                            if (groupNamecheckBox.Checked)
                                                                {
                                                                    mRepText += mGroupName;
                                                                    mRepText += mPax;
                                                                }

                                                                mRepText += mRef;
                                                            mExcelView.setCellValue(mRowStart, mCol, mRepText);
                                                            // Last merged column, clamped to the final day
                                                            // column and never less than mCol.
                                                            int mEndColumn = mCol + (mCalendarColumnStart - 1) < mReportColumns ? mCol + (mCalendarColumnStart - 1) : mReportColumns;
                                                            if (mEndColumn < mCol)
                                                            {
                                                                mEndColumn = mCol;
                                                            }
                                                            if (mCalendarColumnStart <= 0)
                                                            {
                                                                mCalendarColumnStart = 1;
                                                            }
                                                            mExcelView.setBordersThin(mRowStart, mCol, mRowStart, mEndColumn, Color.Black, ClosedXML.BorderSide.All);
                                                            mExcelView.mergeAndCenter(mRowStart, mCol, mRowStart, mEndColumn);
                                                            for (mCount = 0; mCount < mCalendarColumnStart; mCount++)
                                                            {
                                                                mBottomRepTotals = addReportTotal(mCol + mCount - 2, mAdult, mChild, mBottomRepTotals);
                                                                mTotals = addReportTotal(p24Hours ? mProductID : mResrevationID, mAdult, mChild, mTotals);
                                                            }
                                                            break; // Exit For
                                                        }
                                                        else
                                                        {
                                                            if (mCalendarColumnStart <= 0)
                                                            {
                                                                mCalendarColumnStart = 1;
                                                            }
                                                            for (mCount = 0; mCount < mCalendarColumnStart; mCount++)
                                                            {
                                                                mExcelView.setCellFontColor(mRowStart, mCol + mCount, mStat.FontColor);
                                                                mExcelView.setCellColor(mRowStart, mCol + mCount, mStat.FillColor);
                                                                mRepText = mAdult.ToString();
                                                                if (mChild > 0)
                                                                    mRepText = mRepText + " / " + mChild.ToString();
                                                                mExcelView.setCellFormatText(mRowStart, mCol + mCount);
                                                                mExcelView.setCellValue(mRowStart, mCol + mCount, mRepText);
                                                                mExcelView.setCellBordersThin(mRowStart, mCol + mCount, Color.Black);
                                                                mExcelView.setCellAlignment(mRowStart, mCol + mCount, HorizontalAlignment.Center);
                                                                mBottomRepTotals = addReportTotal(mCol + mCount - 2, mAdult, mChild, mBottomRepTotals);
                                                                mTotals = addReportTotal(p24Hours ? mProductID : mResrevationID, mAdult, mChild, mTotals);
                                                            }
                                                            break; // Exit For
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // In the 24-hour block mRoomReservations stays empty,
                                            // so this always adds 1, matching the single row each
                                            // 24-hour room received.
                                            mRowStart += roomRowCount(mRoomReservations, mProd.ProductID);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Day totals go under columns 3 to mReportColumns. mBottomRepTotals[i] has TagID i -
            // 1, which is the value added for column i + 1.
            for (int i = mRowStop; i <= mRowEnd; i++)
            {
                // Text wrapping on every room row keeps multi-line weekly cells readable within
                // the row height.
                mExcelView.setRowWrapText(i);
            }
            // mRowStop - 2 and mRowStop - 1 are the date and weekday header rows written at the
            // top of this method.
            mExcelView.setBordersThin(mRowStop - 2, 3, mRowStop - 1, mReportColumns + 1, Color.Black, ClosedXML.BorderSide.All);
            // Borders columns 1 and 2 from the weekday header row down to the last room row.
            mExcelView.setBordersThin(mRowStop - 1, 1, mRowEnd, 2, Color.Black, ClosedXML.BorderSide.All);
            // Borders the row-total column across the room rows.
            mExcelView.setBordersThin(mRowStop, mReportColumns + 1, mRowEnd, mReportColumns + 1, Color.Black, ClosedXML.BorderSide.All);
            // Borders the whole Total row, from column 1 to the row-total column.
            mExcelView.setBordersThin(mRowEnd + 1, 1, mRowEnd + 1, mReportColumns + 1, Color.Black, ClosedXML.BorderSide.All);
            // Labels the row-total column on the date header row, two rows above the first room
            // row.
            mExcelView.setCellValue(mRowStop - 2, mReportColumns + 1, "Total");
            mExcelView.setCellValue(mRowEnd + 1, 1, "Total");
            // i runs from 2 to mReportColumns - 1, which writes columns 3 to mReportColumns. In
            // weekly mode, i = 2 to 8 covers the seven day columns 3 to 9.
            for (int i = 2; i < mReportColumns; i++)
            {
                mExcelView.setCellFormatText(mRowEnd + 1, i + 1);
                // Every day column shows "adults / children", with "0 / 0" when no stay covers
                // that day.
                mExcelView.setCellValue(mRowEnd + 1, i + 1, mBottomRepTotals[i].Adults.ToString() + " / " + mBottomRepTotals[i].Children.ToString());
            }
            // The grand totals are Int16, and += wraps on overflow in the default unchecked
            // context.
            Int16 mFinalAdult = 0;
            Int16 mFinalChild = 0;
            // Row totals come from mTotals in row order. Separator rows show "0 / 0".
            for (int i = mRowStop; i <= mRowEnd;i++)
            {
                // Reads mTotals by position. This relies on the layout pass having added exactly
                // one entry for each row from mRowStop to mRowEnd.
                mFinalAdult += mTotals[i - mRowStop].Adults;
                mFinalChild += mTotals[i - mRowStop].Children;
                mExcelView.setCellFormatText(i, mReportColumns + 1);
                mExcelView.setCellValue(i, mReportColumns + 1, mTotals[i - mRowStop].Adults.ToString() + " / " + mTotals[i - mRowStop].Children.ToString());
            }
            mExcelView.setCellFormatText(mRowEnd + 1, mReportColumns + 1);
            // Corner cell of the Total row and the total column. It sums the row totals, not the
            // bottom day totals.
            mExcelView.setCellValue(mRowEnd + 1, mReportColumns + 1, mFinalAdult.ToString() + " / " + mFinalChild.ToString());
            mExcelView.setRowFontBold(mRowEnd + 1);
            // Bolds the whole total column, including the header cells and the cells of the other
            // block.
            mExcelView.setColFontBold(mReportColumns + 1);
            mExcelView.setColAlignment(mReportColumns + 1, HorizontalAlignment.Center);
            mExcelView.setRowAlignment(mRowEnd + 1, HorizontalAlignment.Center);
            mExcelView.setCellAlignment(mRowEnd + 1, 1, HorizontalAlignment.Left);
            // Returns with mRow on the Total row. The caller adds the gap before the next block.
            mRow = mRowEnd + 1;
        }
        /// <summary>
        /// Adds guests to the entry with a matching TagID. ReportTotal is a struct, so the changed
        /// copy must be written back into the list. An unknown tag is ignored, and a null list is
        /// returned as null.
        /// </summary>
        private List<ReportTotal> addReportTotal(int pTagID, Int16 pAdults, Int16 pChildren, List<ReportTotal> pTotals)
        {
            if (pTotals == null)
            {
                return pTotals;
            }
            // Linear search by TagID. Only the first entry with that tag is changed.
            for (int i = 0; i < pTotals.Count; i++)
            {
                if (pTotals[i].TagID == pTagID)
                {
                    ReportTotal mTotal;
                    mTotal = new ReportTotal();
                    mTotal = pTotals[i];
                    mTotal.Adults += pAdults;
                    mTotal.Children += pChildren;
                    pTotals[i] = mTotal;
                    break;
                }
            }
            return pTotals;
        }

        /// <summary>
        /// Rows a room takes in the non-24-hour layout: the number of its entries in the list, with
        /// a minimum of one. Callers pass the block's own list, which is created empty at the start
        /// of each call.
        /// </summary>
        private int roomRowCount(List<RoomReservations> pRoomReservations, int pProductID)
        {
            int mRows = 0;
            foreach (RoomReservations mRoomRes in pRoomReservations)
            {
                if (mRoomRes.ProductID == pProductID)
                {
                    mRows++;
                }
            }
            // For example, two entries give 2, and no entries give 1.
            return mRows > 0 ? mRows : 1;
        }

        /// <summary>
        /// Days before the first Monday give week 0. For example, when 1 January is a Wednesday the
        /// first Monday is the 6th, and day 20 gives (20 - 6) / 7 + 1 = 3.
        /// </summary>
        private int calcWeek(DateTime pSelectedDate)
        {
            int mFirstMonday = 0;
            int mResult = 0;
            // DayOfYear is 1-based, so 1 January is day 1, the same scale firstMondayOfYear
            // returns.
            int mDayNr = pSelectedDate.DayOfYear;
            mFirstMonday = firstMondayOfYear(pSelectedDate);
            if (mDayNr >= mFirstMonday)
            {
                // Uses integer division. With a first Monday on the 6th, days 6 to 12 give week 1
                // and day 13 gives week 2. A year can reach week 53, for example day 365 with a
                // first Monday on the 1st gives 53.
                mResult = ((mDayNr - mFirstMonday) / 7) + 1;
            }
            return mResult;
        }

        /// <summary>
        /// Returns the day of January of the first Monday, counting Sunday as DayOfWeek 0. For
        /// example, a Tuesday start gives (8 - 2) % 7 + 1 = 7.
        /// </summary>
        private int firstMondayOfYear(DateTime pSelectedDate)
        {
            int mResult = 1;
            DateTime mFirstDayOfYear = new DateTime(pSelectedDate.Year, 1, 1);
            if (mFirstDayOfYear.DayOfWeek != DayOfWeek.Monday)
            {
                // A Sunday start (0) gives 8 % 7 + 1 = 2, and a Saturday start (6) gives 2 % 7 + 1
                // = 3. The formula would also give 1 for Monday, which the branch already returns.
                mResult = (8 - (int)mFirstDayOfYear.DayOfWeek) % 7 + 1;
            }
            return mResult;
        }

        /// <summary>
        /// Maps the chosen week to a date in the picked date's year: first Monday + week * 7 - 7.
        /// With a first Monday on 6 January, week 3 gives 6 January + 14 days = 20 January.
        /// </summary>
        private void comboBoxWeek_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Uses the year of the current picker value, so choosing a week keeps the picker in
            // that year.
            int mFirstMonday = firstMondayOfYear(WeekDateTimePicker.Value);
            // The day of January is the first Monday, so this is the first Monday's date.
            DateTime mFirstDayOfYear = new DateTime(WeekDateTimePicker.Value.Year, 1, mFirstMonday);
            // With no selection, it falls back to the current week. A fallback of week 0 places
            // the picker seven days before the first Monday.
            int mSelectedWeek = comboBoxWeek.SelectedItem == null ? calcWeek(DateTime.Now) : Convert.ToInt32(comboBoxWeek.SelectedItem);
            // Keeps the ValueChanged handler from setting the week box again while the picker is
            // moved from here.
            mAllowChange = false;
            // For example, week 1 gives the first Monday itself, and week 2 the Monday after it.
            WeekDateTimePicker.Value = mFirstDayOfYear.AddDays(mSelectedWeek * 7 - 7);
            mAllowChange = true;
        }

        /// <summary>
        /// Fills the week box and sets the starting date for the mode. It runs after the
        /// constructor has set mWeekly.
        /// </summary>
        private void FennolioBookingsForm_Load(object sender, EventArgs e)
        {
            if (mWeekly)
            {
                // Offers weeks 1 to 52 only. A date that calcWeek puts in week 0 or 53 matches no
                // item.
                for (int i = 1; i <= 52; i++)
                {
                    comboBoxWeek.Items.Add(i);
                }
                // If this changes the index, the week box handler moves the picker to that week's
                // Monday. The next line then sets the picker to now, and ValueChanged selects the
                // same week again, so the picker ends on today.
                comboBoxWeek.SelectedItem = calcWeek(DateTime.Now);
                WeekDateTimePicker.Value = DateTime.Now;
                // Outer size set in code for each mode. The monthly form is 30 pixels shorter
                // because the week row and check boxes are hidden.
                Height = 220;
                Width = 270;
            }
            else
            {
                ReportNameLabl.Text = "Monthly Bookings";
                // The chained assignment sets all four Visible properties to false.
                labelWeek.Visible = checkBoxRemarks.Visible = comboBoxWeek.Visible = groupNamecheckBox.Visible = false;
                // Monthly reports start on the first of the current month and hide the weekly-only
                // options.
                WeekDateTimePicker.Value = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                Height = 190;
                Width = 270;
            }
        }
    }
}
