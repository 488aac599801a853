/*
 * Builds an Excel pax list of reservations for the active venue, one block of columns per day
 * between the two picked dates. Clicking Generate creates a new workbook and runs printReportName,
 * printHeader and setReserVariable in that order; then, for each active market category, it writes
 * the matching reservations per day from getResers. All of these share the mCol/mRow write cursor,
 * and each step leaves the cursor where the next one expects it. mResers is filled once per click
 * and then only read.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using JalvaVel;
using SdlDB = JalvaVel.SdlDB;

#endregion

namespace ZenviDex
{
    public partial class SuhReservationTextPax : FormTemplate
    {
        #region Fields...

        /// <summary>
        /// Set once in the constructor; used both as the workbook name and as the text of row 2.
        /// </summary>
        string mReportName;
        /// <summary>
        /// Created anew on each Generate click, so the print helpers can only run after that
        /// assignment.
        /// </summary>
        DorraVan.ClosedXML mExcelView;
        /// <summary>
        /// Spacer columns, one per day. printHeader refills it, and Generate draws a vertical
        /// border down each one.
        /// </summary>
        List<int> mEmptyColumns = new List<int>();
        /// <summary>
        /// mCol and mRow form a 1-based cell cursor shared by every method in this class, not a
        /// local per method.
        /// </summary>
        int mCol = 1;
        int mRow = 1;
        
        /// <summary>
        /// One reservation as read by setReserVariable, reduced to what the sheet shows and what
        /// getResers filters on.
        /// </summary>
        struct ResInfo
        {
            public int Adults;
            public int Children;
            public int MarketCategoryID;
            public string Room;
            public string GuestName;
            public DateTime Arrival;
            public DateTime Departure;
            public bool Is24Hour;
        }

        /// <summary>
        /// Replaced on each Generate by setReserVariable; getResers reads it once per category and
        /// day.
        /// </summary>
        List<ResInfo> mResers = new List<ResInfo>();

        #endregion

        #region Constructor
        public SuhReservationTextPax()
        {
            InitializeComponent();
            // The active venue's reservation text plus " Pax List".
            this.mReportName = SdlCache.ActiveVenueReservationText1 + " Pax List";
        }
        #endregion

        #region Methods...

        /// <summary>
        /// Writes rows 1–3 (venue, report name, timestamp), leaves row 4 blank, then writes the
        /// description on rows 5 and 6. The post-increment on row 6 followed by another mRow++
        /// leaves mRow at 8, where printHeader starts.
        /// </summary>
        private void printReportName()
        {
            mCol = 1;
            //set attributes for cells that will contain date
            mExcelView.setColFontBold(mCol);
            mExcelView.setColWidth(mCol, 20);
            // Only the row the cursor is on here, row 1, gets font size 10.
            mExcelView.setRowFontSize(mRow, 10);
            //venue nname
            mExcelView.setCellValue(mRow, mCol, SdlCache.ActiveVenueName);
            mRow++;
            //report name
            mExcelView.setCellValue(mRow, mCol, mReportName);
            mRow++;
            //generate datetime
            mExcelView.setCellValue(mRow, mCol, "Generated on " + DateTime.Now.ToString("dd/MM/yyyy  HH:mm:ss"));
            mRow++;
            mRow++;
            //description - generates a breakdown of
            mExcelView.setCellValue(mRow, mCol, " Generates a day by day overview of reservations between the user specified dates.");
            mRow++;
            mExcelView.setCellValue(mRow++, mCol, " Included are the reserved rooms, the names of the guests as well as the pax.");
            mRow++;
        }

        /// <summary>
        /// Each day takes five columns: a narrow spacer, then Room, Guest, Ad and Ch. For three
        /// days the spacers are columns 2, 7 and 12, and the data sits in 3–6, 8–11 and 13–16.
        /// Dates go on row mRow, merged over their four columns, and the labels go on mRow + 1.
        /// </summary>
        private void printHeader()
        {
            mCol = 2;
            mEmptyColumns = new List<int>();

            // Inclusive of both ends, so equal start and end dates still produce one day block.
            for (int i = 0; i <= (EndDateTimePicker.Value.Date - StartDateTimePicker.Value.Date).Days; i++)
            {
                mEmptyColumns.Add(mCol);

                mExcelView.setColWidth(mCol++, 2);
                
                //current date
                mExcelView.setRowFontBold(mRow);
                mExcelView.mergeAndCenter(mRow, mCol, mRow, mCol + 3);
                mExcelView.setCellFormat(mRow, mCol, "dd MMMM yyyy");
                mExcelView.setCellValue(mRow, mCol, StartDateTimePicker.Value.Date.AddDays(i).ToString("dd MMMM yyyy"));
                
                //set the header setting the cell width, alignment and font
                mExcelView.setRowFontBold(mRow + 1);
                mExcelView.setColWidth(mCol, 15);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Center);
                mExcelView.setCellValue(mRow + 1, mCol++, "Room");

                mExcelView.setColWidth(mCol, 15);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Center);
                mExcelView.setCellValue(mRow + 1, mCol++, "Guest");

                mExcelView.setColWidth(mCol, 3);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Center);
                mExcelView.setCellValue(mRow + 1, mCol++, "Ad");

                mExcelView.setColWidth(mCol, 3);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Center);
                mExcelView.setCellValue(mRow + 1, mCol++, "Ch");
            }

            mCol = 2;
            // Row 9 is the label row (8 + 1) only because printReportName leaves mRow at 8. Moving
            // the title rows means changing this value and the 8 used for the borders in
            // GenerateButton_Click.
            mRow = 9;
            
        }

        #endregion

        #region Events...

        /// <summary>
        /// Both handlers apply the same rule: if the end is not after the start, the end is set to
        /// the start, so the day count used by the loops is never negative.
        /// </summary>
        void StartDateTimePicker_ValueChanged(object sender, EventArgs e)
        {
            if (this.EndDateTimePicker.Value <= this.StartDateTimePicker.Value)
            {
                this.EndDateTimePicker.Value = this.StartDateTimePicker.Value;
            }
        }

        void EndDateTimePicker_ValueChanged(object sender, EventArgs e)
        {
            if (this.EndDateTimePicker.Value <= this.StartDateTimePicker.Value)
            {
                this.EndDateTimePicker.Value = this.StartDateTimePicker.Value;
            }
        }

        void GenerateButton_Click(object sender, EventArgs e)
        {
            // With no active database the click does nothing at all.
            if (!SdlDB.Active)
            {
                return;
            }

            Cursor holdCursor = Cursor;
            Cursor = System.Windows.Forms.Cursors.WaitCursor;

            mExcelView = new DorraVan.ClosedXML(mReportName);

            int longest_row, row;
            bool add_row_flag;

            mCol = mRow = 1;
            longest_row = 0;
            add_row_flag = false;

            printReportName();
            printHeader();
            // All three helpers read the pickers' current values, so the header columns and the
            // loaded reservations cover the same range of days.
            setReserVariable();

            mExcelView.setCellAlignment(mRow, 1, HorizontalAlignment.Center);
            // Goes in column A of the label row (9), and the cursor moves to row 10 for the first
            // category.
            mExcelView.setCellValue(mRow, 1, SdlCache.ActiveVenueReservationText1);
            mRow++;

            if (SdlCache.MarketCategories != null)
            {
                longest_row = 0;
                foreach (BelraBex.SdlMarketCategory sdlMarketCategory in SdlCache.MarketCategories)
                {
                    if (sdlMarketCategory.IsActive)
                    {
                        mCol = 1;

                        // Each category starts below the tallest day column of the previous
                        // categories rather than below the last day written.
                        if (longest_row > 0 && longest_row > mRow)
                        {
                            mRow = longest_row;
                        }
                        row = mRow;

                        mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Center);
                        mExcelView.setCellValue(mRow, mCol++, sdlMarketCategory.Name);

                        add_row_flag = false;
                        for (int i = 0; i <= (EndDateTimePicker.Value.Date - StartDateTimePicker.Value.Date).Days; i++)
                        {
                            // Skips the day's spacer column. For day 0, mCol goes from 2 to 3.
                            mCol++;
                            // Every day of a category starts again at the category's first row.
                            mRow = row;

                            foreach (ResInfo dr in getResers(sdlMarketCategory.MarketCategoryID,
                                                       StartDateTimePicker.Value.Date.AddDays(i)))
                            {
                                add_row_flag = true;
                                mExcelView.setCellValue(mRow, mCol, dr.Room);
                                mExcelView.setCellValue(mRow,  mCol + 1, dr.GuestName);
                                mExcelView.setCellValue(mRow,  mCol + 2, dr.Adults);
                                mExcelView.setCellValue(mRow++, mCol + 3, dr.Children);

                                if (mRow > longest_row)
                                {
                                    longest_row = mRow;
                                }
                            }

                            // Moves past the four data columns to the next spacer. For example, 3
                            // becomes 7, and the next mCol++ makes it 8.
                            mCol++;
                            mCol++;
                            mCol++;
                            mCol++;
                        }

                        // Merges the category name cell in column 1 over the rows it spans. If day
                        // 0 has two reservations on rows 10–11 and day 1 has one, longest_row is
                        // 12 and rows 10–11 are merged.
                        if (longest_row > row)
                        {
                            mExcelView.mergeAndCenter(row, 1, longest_row - 1, 1);
                        }

                        // A category with no reservations on any day still takes one row, so the
                        // next category does not overwrite its name.
                        if (!add_row_flag)
                        {
                            mRow++;
                        }

                        if (mRow > longest_row)
                        {
                            longest_row = mRow;
                        }
                    }
                }
            }

            // Row 8 is the date row written by printHeader, so the borders cover the header and
            // all data.
            mExcelView.setBordersThin(8, 1, mExcelView.LastRow, mExcelView.LastCol,
                                              Color.Black, DorraVan.ClosedXML.BorderSide.bsNone);

            foreach (int emptyColIndex in mEmptyColumns)
            {
                mExcelView.setBorderVerticalThin(8, emptyColIndex, mExcelView.LastRow,
                                                 emptyColIndex, Color.Black);
            }

            mExcelView.showExcel();
             
            Cursor = holdCursor;

        }

        /// <summary>
        /// Loads into mResers every reservation that overlaps the picked range, for the active
        /// venue only. Filters remove inactive, conference-room, conference, no-show and
        /// temp-storage rows and one excluded status ID.
        /// </summary>
        private void setReserVariable()
        {
            mResers = new List<ResInfo>();

            ResInfo info;

            // Departing on or after the start date and arriving on or before the end date selects
            // every overlap with the range. Children is the sum of the three child columns, and
            // the guest name is first and last name joined with a space.
            string sql = "SELECT " +
                                "SdReservations.Adults," +
                                "(SdReservations.Child1 + SdReservations.Child2 + SdReservations.Child3)," +
                                "SdReservations.ProductID," +
                                "SdReservations.MarketCategoryID," +
                                "(SELECT (" + SdlCache.GetSharedTableName("SdContacts") + ".Firstname + ' ' + " + SdlCache.GetSharedTableName("SdContacts") + ".Lastname) FROM " + SdlCache.GetSharedTableName("SdContacts") + " (NOLOCK) " +
                                        "WHERE " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID = SdReservations.ContactID)," +
                                "SdReservations.DateArrival," +
                                "SdReservations.DateDepart," +
                                "SdReservations.Is24Hours " +
                                "FROM SdReservations (NOLOCK) " + 
                                " WHERE " +
                                " SdReservations.DateDepart >= @DateArrival " + 
                                " AND SdReservations.DateArrival<= @DateDepart " + 
                                " AND SdReservations.IsActive=" + SdlDB.SQLBoolean(true) +
                                " AND SdReservations.IsConfRoom=" + SdlDB.SQLBoolean(false) +
                                " AND SdReservations.IsConference=" + SdlDB.SQLBoolean(false) +
                                " AND SdReservations.NoShow=" + LANREVO.SdlDB.SQLBoolean(false) +
                                " AND SdReservations.TempStorage=" + LANREVO.SdlDB.SQLBoolean(false) +
                                " AND SdReservations.VenueID=" + SdlCache.ActiveVenueID.ToString() +
                                " AND SdReservations.ReservationStatusID <> " + 5.ToString();

            try
            {
                List<BelraBex.Structs.DBParam> sdlDBParam = new List<BelraBex.Structs.DBParam>();
                BelraBex.Structs.DBParam oDBParam;

                oDBParam = new BelraBex.Structs.DBParam();
                oDBParam.Name = "@DateArrival";
                oDBParam.DBType = DbType.DateTime;
                oDBParam.Value = this.StartDateTimePicker.Value.Date;
                sdlDBParam.Add(oDBParam);

                oDBParam = new BelraBex.Structs.DBParam();
                oDBParam.Name = "@DateDepart";
                oDBParam.DBType = DbType.DateTime;
                oDBParam.Value = this.EndDateTimePicker.Value.Date;
                sdlDBParam.Add(oDBParam);

                DataSet ds = SdlDB.DBServer.GetDataSet2(sql, sdlDBParam);

                DataTable dt = SdlDB.GetDataSetTable(ds);

                foreach (DataRow dr in dt.Rows)
                {
                    info = new ResInfo();

                    // Columns are read by position, so the order of the SELECT list must stay in
                    // step with these indexes. A value for which SdlDB.SQLGetId gives -1 is
                    // counted as 0 pax.
                    info.Adults = (SdlDB.SQLGetId(dr[0]) != -1) ? Convert.ToInt16(dr[0]) : 0;
                    info.Children = (SdlDB.SQLGetId(dr[1]) != -1) ? Convert.ToInt16(dr[1]) : 0;
                    info.Room = SdlCache.GetProductName(SdlDB.SQLGetId(dr[2]));
                    info.MarketCategoryID = SdlDB.SQLGetId(dr[3]);
                    info.GuestName = SdlDB.SQLGetString(dr[4]);
                    info.Arrival = SdlDB.SQLGetDateTime(dr[5]);
                    info.Departure = SdlDB.SQLGetDateTime(dr[6]);
                    info.Is24Hour = SdlDB.SQLGetBoolean(dr[7]);

                    this.mResers.Add(info);
                }
            }
            catch (Exception ex)
            {
                // Rethrows with the same message and keeps the original as the inner exception.
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// Returns the reservations of one category that count as present on pDate, which is
        /// midnight of the day. The comparisons use the full DateTime values, so any time part of
        /// Arrival or Departure matters.
        /// </summary>
        private List<ResInfo> getResers(int pMarketCategoryID, DateTime pDate)
        {
            List<ResInfo> list = new List<ResInfo>();

            foreach (ResInfo info in this.mResers)
            {
                if (info.MarketCategoryID == pMarketCategoryID)
                {
                    // A 24-hour reservation must depart strictly after pDate, so it is not listed
                    // on its departure day. Any other reservation is also listed on the day whose
                    // midnight equals its Departure, for example arrival on the 1st and departure
                    // on the 3rd shows on the 1st, 2nd and 3rd.
                    if (info.Is24Hour)
                    {
                        if ((info.Departure > pDate) && (info.Arrival <= pDate))
                        {
                            list.Add(info);
                        }
                    }
                    else
                    {
                        if ((info.Departure >= pDate) && (info.Arrival <= pDate))
                        {
                            list.Add(info);
                        }
                    }
                }
            }

            return list;
        }

        #endregion
    }
}
