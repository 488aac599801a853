/*
 * Builds reservation reports as Excel workbooks and sets up the option form for each report type.
 * The two-argument constructor runs without user input: it builds two forecast workbooks through
 * SaveReport and emails both files to one address. SaveReport, the report writers and the detailed
 * cancellation report share the form's fields: mRepType and mRepName pick the report, mExcelView
 * is the workbook, mRow and mCol are the write cursor, and mStartDate and mEndDate bound the data.
 * loadControls and loadMyComboBox shape the dialog from mRepType, so mRepType must be set before
 * they run. DetailedCancelledReservations first gets matching reservation IDs from
 * getFoliosFromRes, then writes one block per ID on two sheets.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using JalvaVel;
using BelraBex;
using static BelraBex.Enums;
using static BelraBex.Structs;
using DorraVan;
using SharedUtils;

namespace ZenviDex {
    using ClosedXML = DorraVan.ClosedXML;
    using JalvaVel.LordaliaWCF;
    using SdlCache = JalvaVel.SdlCache;
    public partial class SuhReservations : FormTemplate {

        /// <summary>
        /// Generates and emails the two forecast reports. If the database is not active it returns
        /// before anything is built or sent. Any exception inside the try block is logged through
        /// SdlDB.WriteLog and not rethrown, so a failed report or send does not make construction
        /// fail.
        /// </summary>
        public SuhReservations (string pActiveVenueName, string pEmailAddress) {
            if(SdlDB.Active == false) { return; }

            try {
                BelraBex.SdlMapiEmail mMapi = new BelraBex.SdlMapiEmail();
                // Holds one saved file path per report, in the order the reports are built below;
                // the whole array goes to sendDirect as the attachments.
                string[] mAttachmentPath = new string[2];

                // SaveReport reads mRepType and mRepName, so both must be set before each call;
                // the second pair below overwrites the first.
                mRepType = repType.RoomTypeHistoryForecast;
                mRepName = "Room Types History and Forecast";
                mAttachmentPath[0] = SaveReport();

                mRepType = repType.ThreeMonthForecast;
                mRepName = "Three Month Forecast";
                mAttachmentPath[1] = SaveReport();

                // The recipient list holds only the one address passed in.
                string[] mEmailAddress = { pEmailAddress, };
                // Sends the venue name, an empty string and the single recipient; both middle
                // arguments are null and the two saved files go as attachments.
                mMapi.sendDirect(pActiveVenueName, "", mEmailAddress, null, null, mAttachmentPath);
            } catch(Exception ex) { SdlDB.WriteLog(ex, SdlDB.LogType.Error); }
        }

        /// <summary>
        /// Starts a new workbook named after mRepName, resets the cursor to row 1 column 1, fixes
        /// the date range, then runs the writer for mRepType and returns the path from SaveExcel.
        /// Only the two forecast report types are handled; any other type returns an empty string
        /// and saves nothing.
        /// </summary>
        private string SaveReport () {
            mExcelView = new ClosedXML(mRepName);
            mCol = mRow = 1;

            // The null checks let this run when the combo box has not been created or has nothing
            // selected; mProductTypeID then keeps whatever value it already had.
            if(ProductTypeComboBox != null && ProductTypeComboBox.SelectedItem != null) {
                FennolioCustom.myComboBoxItem mytag = (FennolioCustom.myComboBoxItem)ProductTypeComboBox.SelectedItem;
                mProductTypeID = mytag.mID;
            }

            // The range runs from the first day of the current month to the last day of the month
            // two months later. In November it is 1 November to 31 January; in December the end is
            // the last day of February, and DaysInMonth gives 28 or 29 by leap year.
            mStartDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            mEndDate = new DateTime(mStartDate.AddMonths(2).Year, mStartDate.AddMonths(2).Month, DateTime.DaysInMonth(mStartDate.AddMonths(2).Year, mStartDate.AddMonths(2).Month));

            switch(mRepType) {

                case repType.RoomTypeHistoryForecast:
                    printEstHeaderInfo();
                    roomTypeHF();
                    break;

                case repType.ThreeMonthForecast:
                    // A new unchecked RadioButton replaces the field, so later reads of
                    // PackageRateRadioButton.Checked see false whatever the form's own button
                    // shows.
                    PackageRateRadioButton = new RadioButton();
                    PackageRateRadioButton.Checked = false;
                    printEstHeaderInfo();
                    ThreeMonthForecast();
                    break;

                default:
                    // Returns before SaveExcel, so no file is written for other report types.
                    return string.Empty;
            }

            return mExcelView.SaveExcel();
        }

        /// <summary>
        /// Writes the guest online comments report: a bold, wrapped header row of five columns,
        /// then one row per comment created between mStartDate and mEndDate. The header columns
        /// follow the same order as the SELECT list, and the data loop writes by that position.
        /// </summary>
        private void guestOnlineComments () {
            mCol = 1;

            // Header styling applies to the current row, which is the row the five titles are
            // written into.
            mExcelView.setRowWrapText(mRow);
            mExcelView.setRowFontBold(mRow);

            mExcelView.setCellValue(mRow, mCol, "Created Date");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColFormatText(mCol);
            mExcelView.setColWidth(mCol, 20);
            ++mCol;

            mExcelView.setCellValue(mRow, mCol, "Guest Name");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColFormatText(mCol);
            mExcelView.setColWidth(mCol, 20);
            ++mCol;

            mExcelView.setCellValue(mRow, mCol, "Folio #");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColFormatText(mCol);
            mExcelView.setColWidth(mCol, 10);
            ++mCol;

            mExcelView.setCellValue(mRow, mCol, "Room");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColFormatText(mCol);
            mExcelView.setColWidth(mCol, 20);
            ++mCol;

            mExcelView.setCellValue(mRow, mCol, "Comments");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColFormatText(mCol);
            mExcelView.setColWidth(mCol, 100);
            ++mCol;

            // Moves the cursor to the first data row under the header.
            ++mRow;

            // Guest name joins first and last name with a space, and ISNULL turns a missing part
            // into an empty string. Room is the product name and description joined by " - ". The
            // inner join drops comments whose reservation is not found. NOLOCK reads without
            // taking shared locks, so rows being changed can be read. Newest comments come first.
            string mQuery = "SELECT " +
                                "G.DateCreated, " +
                                " (SELECT ISNULL(Firstname, '') + ' ' + ISNULL(Lastname, '') " +
                                " FROM " + SdlCache.GetSharedTableName("SdContacts") + " AS C (NOLOCK) " +
                                " WHERE G.ContactID=C.ContactID) AS GuestName,  " +
                                "G.ReservationID, " +
                                " (SELECT P.Name + ' - ' + P.Description " +
                                " FROM SdlProducts AS P (NOLOCK) " +
                                " WHERE Res.ProductID=P.ProductID) AS Room," +
                                "G.Comments " +
                            " FROM GuestOnlineComments AS G WITH (NOLOCK) " +
                                " INNER JOIN SdReservations AS Res WITH (NOLOCK) " +
                                " ON G.ReservationID=Res.ReservationID " +
                            " WHERE " +
                                " G.DateCreated>=@StartDate " +
                                " AND G.DateCreated<@EndDate " +
                            " ORDER BY G.DateCreated DESC, G.ReservationID DESC";

            DBParam mParam;
            List<DBParam> mParamList = new List<DBParam>();

            // Date strips the time of day, so the range starts at midnight of the start date.
            mParam = new DBParam { Name = "@StartDate", DBType = DbType.DateTime, Value = mStartDate.Date };
            mParamList.Add(mParam);
            // The end bound is midnight after the end date. Because the query uses <, comments
            // created at any time on the end date fall inside the range.
            mParam = new DBParam { Name = "@EndDate", DBType = DbType.DateTime, Value = mEndDate.Date.AddDays(1) };
            mParamList.Add(mParam);

            DataTable mDataTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(mQuery, mParamList));
            // A null or empty table leaves the sheet with only the header row.
            if(mDataTable != null && mDataTable.Rows.Count > 0) {
                foreach(DataRow mDataRow in mDataTable.Rows) {
                    mCol = 1;
                    // Post-increment moves one column right after each write; the fifth value,
                    // Comments, is written without moving on, and column order matches the SELECT
                    // list.
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(mDataRow[0]));
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(mDataRow[1]));
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetId(mDataRow[2]));
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(mDataRow[3]));
                    mExcelView.setCellValue(mRow, mCol,  SdlDB.SQLGetString(mDataRow[4]));

                    // Wraps text on the row just written, then advances mRow to the next row.
                    mExcelView.setRowWrapText(mRow++);
                }
            }
        }

        /// <summary>
        /// Resets the dialog to 300 by 210 with every optional control hidden, fills the combo
        /// boxes, then shows, moves and resizes only what the current mRepType needs. Types with no
        /// case keep that default layout. CheckBoxShowAvailable, IncConfResCheckBox and
        /// filterByArrivalCheckBox are not reset here, so a case that does not set them leaves them
        /// as they already were.
        /// </summary>
        private void loadControls () {
            this.Height = 210;
            this.Width = 300;
            DateGroupBox.Visible = false;

            CompareDateLabel.Visible = false;
            CompareDateTimePicker.Visible = false;
            outOfServiceCheckbox.Visible = false;
            checkboxInactive.Visible = false;

            MonthsComboBox.Visible = false;
            MonthsLabel.Visible = false;
            YearButton1.Visible = false;
            YearButton2.Visible = false;
            YearLabel.Visible = false;
            YearTextBox.Visible = false;

            ProductTypeComboBox.Visible = false;
            RoomTypeLabel.Visible = false;

            NetRoomRateRadioButton.Visible = false;
            PackageRateRadioButton.Visible = false;
            checkBoxExclprovisional.Visible = false;

            ReservationDateButton.Visible = false;
            TransactionDateButton.Visible = false;
            ReservationByGroupBox.Visible = false;

            // Fills combo boxes before the switch; only the RoomTypeHistoryForecast and
            // ThreeMonthForecast types add items.
            loadMyComboBox();

            switch(mRepType) {

                case repType.GuestOnlineComments:
                    // The start picker shows only month and year, and the end picker is hidden, so
                    // this report is picked by a single month.
                    StartDateTimePicker.Format = DateTimePickerFormat.Custom;
                    StartDateTimePicker.CustomFormat = "MMMM yyyy";
                    EndDateLabel.Visible = false;
                    EndDateTimePicker.Visible = false;
                    CheckBoxShowAvailable.Visible = false;
                    this.Height = 180;

                    this.Width = 300;
                    break;

                case repType.CheckingInHistory:
                    // Only this report shows DateGroupBox, and the form is made taller to fit it.
                    DateGroupBox.Visible = true;
                    CheckBoxShowAvailable.Visible = false;
                    this.Height = 275;
                    this.Width = 300;
                    break;

                case repType.ArrivalsAndDepartures:
                    CheckBoxShowAvailable.Visible = false;
                    break;

                case repType.ActivityFrequency:
                    CheckBoxShowAvailable.Visible = false;
                    break;

                case repType.FrequencyReport:
                    CheckBoxShowAvailable.Visible = false;
                    break;

                case repType.AutoGeneratedEmails:
                    CheckBoxShowAvailable.Visible = false;
                    break;

                case repType.CancelledReservations:
                    CheckBoxShowAvailable.Visible = false;
                    break;

                case repType.RoomsSold:
                    // RoomsSold and ModifiedReservations share the compare-date layout; they
                    // differ only in whether CheckBoxShowAvailable is shown.
                    CompareDateLabel.Visible = true;
                    CompareDateTimePicker.Visible = true;
                    CheckBoxShowAvailable.Visible = true;
                    this.Height = 250;
                    this.Width = 320;
                    break;

                case repType.ModifiedReservations:
                    CompareDateLabel.Visible = true;
                    CompareDateTimePicker.Visible = true;
                    CheckBoxShowAvailable.Visible = false;
                    this.Height = 250;
                    this.Width = 320;
                    break;

                // These five types share one case body through fall-through and use the default
                // size.
                case repType.RoomsAvailable:
                case repType.CancelledInquiries:
                case repType.ConvertedInquiries:
                case repType.BookingSummary:
                case repType.InquirySummary:
                    CheckBoxShowAvailable.Visible = false;
                    this.Height = 210;
                    this.Width = 300;
                    break;

                case repType.OOOInOut:
                    outOfServiceCheckbox.Visible = true;
                    CheckBoxShowAvailable.Visible = false;
                    // The checkbox goes at a fixed position under the date pickers, and the form
                    // grows to 230 to show it.
                    outOfServiceCheckbox.Location = new Point(100, 135);
                    this.Height = 230;
                    this.Width = 300;
                    break;

                case repType.OOOYearlyExp:
                    outOfServiceCheckbox.Visible = true;
                    CheckBoxShowAvailable.Visible = false;
                    outOfServiceCheckbox.Location = new Point(100, 135);
                    // The same checkbox is relabelled "Detailed List" and starts unchecked for
                    // this report.
                    outOfServiceCheckbox.Text = "Detailed List";
                    outOfServiceCheckbox.Checked = false;
                    this.Height = 230;
                    this.Width = 300;
                    break;

                case repType.BusinessSourceMethod:
                    checkboxInactive.Visible = true;
                    CheckBoxShowAvailable.Visible = false;
                    checkboxInactive.Location = new Point(82, 135);
                    this.Height = 230;
                    this.Width = 300;
                    break;

                // Shows the room type combo at y 135 and the exclude-provisional checkbox under it
                // at y 160, with the label to the left of the combo.
                case repType.RoomTypeHistoryForecast:
                    this.Height = 250;
                    this.Width = 300;
                    CheckBoxShowAvailable.Visible = false;
                    CheckBoxShowAvailable.Visible = false;
                    checkBoxExclprovisional.Visible = true;
                    ProductTypeComboBox.Visible = true;
                    ProductTypeComboBox.Location = new Point(82, 135);
                    checkBoxExclprovisional.Location = new Point(82, 160);
                    RoomTypeLabel.Visible = true;
                    RoomTypeLabel.Location = new Point(5, 135);
                    break;

                // Replaces the start and end pickers with a year box, a pair of year buttons, a
                // month-range combo and two rate radio buttons. The year box starts from
                // mThreeMonthForcastYear.
                case repType.ThreeMonthForecast:
                    this.Height = 200;
                    this.Width = 350;
                    StartDateLabel.Visible = false;
                    CheckBoxShowAvailable.Visible = false;
                    StartDateTimePicker.Visible = false;
                    EndDateLabel.Visible = false;
                    EndDateTimePicker.Visible = false;
                    MonthsComboBox.Visible = true;
                    MonthsLabel.Visible = true;
                    YearButton1.Visible = true;
                    YearButton2.Visible = true;
                    YearLabel.Visible = true;
                    YearTextBox.Visible = true;
                    NetRoomRateRadioButton.Visible = true;
                    PackageRateRadioButton.Visible = true;
                    YearTextBox.Text = mThreeMonthForcastYear.ToString();

                    MonthsComboBox.Location = new Point(80, 105);
                    MonthsComboBox.Size = new Size(135, 21);

                    YearTextBox.Location = new Point(80, 78);

                    // The two 15 by 11 buttons sit at y 77 and y 88 beside the year box, so "+" is
                    // stacked directly above "-".
                    YearButton1.Size = new Size(15, 11);
                    YearButton1.Location = new Point(150, 77);
                    YearButton1.FlatStyle = FlatStyle.System;
                    YearButton1.Text = "+";
                    YearButton1.UseCompatibleTextRendering = true;
                    YearButton1.Font = new Font("Microsoft Sans Serif", 10, FontStyle.Regular);

                    YearButton2.Size = new Size(15, 11);
                    YearButton2.Location = new Point(150, 88);
                    YearButton2.FlatStyle = FlatStyle.System;
                    YearButton2.Text = "-";
                    YearButton2.UseCompatibleTextRendering = true;
                    YearButton2.Font = new Font("Microsoft Sans Serif", 10, FontStyle.Regular);

                    YearLabel.Location = new Point(0, 78);
                    MonthsLabel.Location = new Point(0, 105);

                    NetRoomRateRadioButton.Location = new Point(240, 78);
                    PackageRateRadioButton.Location = new Point(240, 105);
                    break;

                case repType.ExpectedOut:
                    CheckBoxShowAvailable.Visible = false;
                    this.Height = 210;
                    this.Width = 300;
                    break;

                case repType.ReservationsWithComp:
                    // The include-confirmed checkbox is shown unchecked at the same spot other
                    // reports use for their extra checkbox.
                    IncConfResCheckBox.Visible = true;
                    CheckBoxShowAvailable.Visible = false;
                    IncConfResCheckBox.Location = new Point(82, 135);
                    IncConfResCheckBox.Checked = false;
                    this.Height = 230;
                    this.Width = 300;
                    break;

                case repType.BookingAndCancellations:
                    // Generate and Close move 10 pixels down from wherever they already are, so
                    // each call to loadControls for this type moves them 10 more.
                    ReportNameLabl.Text = "Bookings And Cancellations";
                    CheckBoxShowAvailable.Visible = false;
                    filterByArrivalCheckBox.Visible = true;

                    GenerateButton.Location = new Point(GenerateButton.Location.X, GenerateButton.Location.Y + 10);
                    CloseButton.Location = new Point(CloseButton.Location.X, CloseButton.Location.Y + 10);
                    break;

                case repType.DetailedCancelledReservations:
                    outOfServiceCheckbox.Visible = false;
                    CheckBoxShowAvailable.Visible = false;
                    IncConfResCheckBox.Visible = false;
                    // Transaction date is the default choice; DetailedCancelledReservations reads
                    // these two buttons to pick the date column it filters on.
                    TransactionDateButton.Visible = true;
                    TransactionDateButton.Checked = true;
                    ReservationDateButton.Visible = true;
                    ReservationDateButton.Checked = false;
                    ReservationByGroupBox.Visible = true;

                    ReservationByGroupBox.Location = new Point(15, 133);
                    this.Height = 265;
                    this.Width = 300;
                    break;
            }
        }

        /// <summary>
        /// Fills the combo used by the current report type; other types leave every combo
        /// untouched.
        /// </summary>
        private void loadMyComboBox () {
            switch(mRepType) {
                case repType.RoomTypeHistoryForecast:
                    // Runs only when SdlCache.Products is non-null, while the items themselves
                    // come from SdlCache.ProductTypes.
                    if(SdlCache.Products != null) {
                        // BeginUpdate and EndUpdate hold back repainting while the items are
                        // cleared and added.
                        ProductTypeComboBox.BeginUpdate();
                        ProductTypeComboBox.Items.Clear();
                        // The "< ALL >" entry, ID -1, is added first and selected, so SaveReport
                        // copies -1 into mProductTypeID unless the user picks a type.
                        FennolioCustom.myComboBoxItem mComboBoxItem = new FennolioCustom.myComboBoxItem();
                        mComboBoxItem = new FennolioCustom.myComboBoxItem {

                            mDesc = "< ALL >",
                            mID = -1
                        };

                        ProductTypeComboBox.Items.Add(mComboBoxItem);
                        ProductTypeComboBox.SelectedItem = mComboBoxItem;

                        List<FennolioCustom.myComboBoxItem> mSortComboBoxItem = new List<FennolioCustom.myComboBoxItem>();
                        foreach(SdhProductType mProductType in SdlCache.ProductTypes) {
                            // Only active accommodation types are listed.
                            if(mProductType.IsActive == true && mProductType.IsAccommodation == true) {
                                mComboBoxItem = new FennolioCustom.myComboBoxItem();
                                mComboBoxItem.mDesc = mProductType.Name;
                                mComboBoxItem.mID = mProductType.ProductTypeID;
                                mSortComboBoxItem.Add(mComboBoxItem);
                            }
                        }

                        // Sorts by description with string.CompareTo, which is culture-sensitive;
                        // the sorted items are added after "< ALL >", so that entry stays at the
                        // top.
                        mSortComboBoxItem.Sort((x, y) => x.mDesc.CompareTo(y.mDesc));

                        foreach(FennolioCustom.myComboBoxItem mSortedItem in mSortComboBoxItem) {
                            ProductTypeComboBox.Items.Add(mSortedItem);
                        }
                        ProductTypeComboBox.EndUpdate();
                    }
                    break;

                case repType.ThreeMonthForecast:
                    MonthsComboBox.BeginUpdate();
                    MonthsComboBox.Items.Clear();
                    MonthsComboBox.Sorted = false;
                    // IDs 1 to 12 each name the three-month span starting in that month, and each
                    // is inserted at index ID minus 1. Sorted is turned off so this insertion
                    // order is kept.
                    FennolioCustom.myComboBoxItem mItem = new FennolioCustom.myComboBoxItem();
                    mItem.mID = 1;
                    mItem.mDesc = "January - March";
                    MonthsComboBox.Items.Insert(0, mItem);
                    mItem.mID = 2;
                    mItem.mDesc = "February - April";
                    MonthsComboBox.Items.Insert(1, mItem);
                    mItem.mID = 3;
                    mItem.mDesc = "March - May";
                    MonthsComboBox.Items.Insert(2, mItem);
                    mItem.mID = 4;
                    mItem.mDesc = "April - June";
                    MonthsComboBox.Items.Insert(3, mItem);
                    mItem.mID = 5;
                    mItem.mDesc = "May - July";
                    MonthsComboBox.Items.Insert(4, mItem);
                    mItem.mID = 6;
                    mItem.mDesc = "June - August";
                    MonthsComboBox.Items.Insert(5, mItem);
                    mItem.mID = 7;
                    mItem.mDesc = "July - September";
                    MonthsComboBox.Items.Insert(6, mItem);
                    mItem.mID = 8;
                    mItem.mDesc = "August - October";
                    MonthsComboBox.Items.Insert(7, mItem);
                    mItem.mID = 9;
                    mItem.mDesc = "September - November";
                    MonthsComboBox.Items.Insert(8, mItem);
                    mItem.mID = 10;
                    mItem.mDesc = "October - December";
                    MonthsComboBox.Items.Insert(9, mItem);
                    mItem.mID = 11;
                    mItem.mDesc = "November - January";
                    MonthsComboBox.Items.Insert(10, mItem);
                    mItem.mID = 12;
                    mItem.mDesc = "December - February";
                    MonthsComboBox.Items.Insert(11, mItem);
                    MonthsComboBox.EndUpdate();
                    // Selects the span starting this month: in April, Month is 4, index 3 is
                    // chosen, and that is "April - June".
                    MonthsComboBox.SelectedIndex = DateTime.Today.Month - 1;
                    break;
            }
        }

        /// <summary>       Sets the format specifier for the cells in a specific excel tab (pSheetNumber).
        /// </summary>
        ///<param name="pSheetNumber">Number of the sheet to format.</param>
        private void setFormatting (int pSheetNumber) {
            /*
             * Use the following codes to set various cell formats
             * Examples:
             *  "@"         : Text format
             *  "dd/MM/yyyy" : Date
             *  "0"         : integer
             *  "0.00"      : Fixed point with 2 decimal places
             */
            if(mRepType == repType.CheckingInHistory) {
                /*
                 *              SHEET NUMBER ONE
                 */
                if(pSheetNumber == 1) {
                    // Sheet one of CheckingInHistory has 13 columns, all size 8 and left aligned.
                    // Widths in order are 5, 8, 15, 11, 11, 6, 8, 10, 15, 15, 15, 15 and 20;
                    // columns 4, 5 and 12 are dates, and columns 6 and 7 are whole numbers.
                    mExcelView.setPageOrientation(true);
                    mCol = 1;

                    mExcelView.setColFormat(mCol, "@");
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    // setColWidth takes mCol++, so the width call must stay last in each block; it
                    // moves the cursor to the next column.
                    mExcelView.setColWidth(mCol++, 5);


                    mExcelView.setColFormat(mCol, "@");
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColWidth(mCol++, 8);

                    mExcelView.setColFormat(mCol, "@");
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColWidth(mCol++, 15);

                    mExcelView.setColFormat(mCol, "dd/MM/yyyy");
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColWidth(mCol++, 11);

                    mExcelView.setColFormat(mCol, "dd/MM/yyyy");
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColWidth(mCol++, 11);

                    mExcelView.setColFormat(mCol, "0");
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColWidth(mCol++, 6);

                    mExcelView.setColFormat(mCol, "0");
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColWidth(mCol++, 8);

                    mExcelView.setColFormat(mCol, "@");
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColWidth(mCol++, 10);

                    mExcelView.setColFormat(mCol, "@");
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColWidth(mCol++, 15);

                    mExcelView.setColFormat(mCol, "@");
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColWidth(mCol++, 15);

                    mExcelView.setColFormat(mCol, "@");
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColWidth(mCol++, 15);

                    mExcelView.setColFormat(mCol, "dd/MM/yyyy");
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColWidth(mCol++, 15);

                    mExcelView.setColFormat(mCol, "@");
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColWidth(mCol++, 20);
                }

                /*
                 *              SHEET NUMBER TWO
                 */
                if(pSheetNumber == 2) {
                    // Sheet two passes false to setPageOrientation, where sheet one passed true,
                    // and restarts the column cursor at 1.
                    mExcelView.setPageOrientation(false);
                    mCol = 1;

                    mExcelView.setColFormat(mCol, "@");
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColWidth(mCol++, 5);

                    mExcelView.setColFormat(mCol, "dd/MM/yyyy");
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColWidth(mCol++, 11);

                    // Column 3 shows date and time down to seconds, so it is wider, at 17.
                    mExcelView.setColFormat(mCol, "dd/MM/yyyy HH:mm:ss");
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColWidth(mCol++, 17);

                    mExcelView.setColFormat(mCol, "@");
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColWidth(mCol++, 8);

                    mExcelView.setColFormat(mCol, "@");
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColWidth(mCol++, 15);

                    // Columns 6 and 7 show two fixed decimal places and are right aligned so the
                    // figures line up.
                    mExcelView.setColFormat(mCol, "0.00");
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                    mExcelView.setColWidth(mCol++, 8);

                    mExcelView.setColFormat(mCol, "0.00");
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                    mExcelView.setColWidth(mCol++, 8);

                    mExcelView.setColFormat(mCol, "@");
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColWidth(mCol++, 15);
                }
            }
        }

        /// <summary>
        /// Writes the detailed cancelled reservations report. It filters on arrival date or cancel
        /// date, according to the radio buttons, and both choices sort by arrival date. If neither
        /// button is checked no date filter is added. Sheet one gets one block per reservation;
        /// then a second sheet, "Detailed Transactions", gets the transactions of the same
        /// reservations in the same order.
        /// </summary>
        private void DetailedCancelledReservations () {
            string[] mFolios = null;
            string mOrderByStr = "";
            string mWhereStr = "";

            if(this.ReservationDateButton.Checked == true) {
                // The filter is appended to the WHERE clause in getFoliosFromRes and uses its
                // @StartDate and @EndDate parameters; the end bound there is 23:59:59, so <= takes
                // in the whole last day.
                mWhereStr = " AND " +
                                " SdReservations.DateArrival >= @StartDate " +
                                " AND SdReservations.DateArrival <= @EndDate ";
                mOrderByStr = " ORDER BY SdReservations.DateArrival";
            } else if(this.TransactionDateButton.Checked == true) {
                mWhereStr = " AND " +
                                " SdReservations.CancelDate >= @StartDate " +
                                " AND SdReservations.CancelDate <= @EndDate ";
                mOrderByStr = " ORDER BY SdReservations.DateArrival";
            }

            // Passes false for pIsActive, so only reservations whose IsActive is false are
            // returned.
            mFolios = getFoliosFromRes(this.mStartDate, this.mEndDate, false, mWhereStr, mOrderByStr);

            // A null result means no reservation matched, and nothing is written to either sheet.
            if(mFolios != null) {
                setFormatting(1);

                printCancReserHeader();

                for(int i = 0; i < mFolios.Length; i++) {
                    // Each pass limits the cancellation query to one reservation by appending its
                    // ID to the filter.
                    getCancReservation(this.mStartDate, this.mEndDate, false, " AND SdReservations.ReservationID = " + mFolios[i]);
                }

                // Resets the cursor so the new sheet starts writing at row 1, column 1.
                mRow = 1;
                mCol = 1;
                this.mExcelView.addSheet("Detailed Transactions");
                setFormatting(2);

                printEstHeaderInfo();
                printReportName("Cancelled Reservations Transactions");
                // Leaves one blank row between the report title and the transaction header.
                mRow++;
                printCancTransHeader();
                for(int j = 0; j < mFolios.Length; j++) {
                    // Goes through the same ID list as sheet one, so the transaction blocks follow
                    // the same order as the reservation blocks.
                    getResTransDetails(" AND SdTransactions.ReservationID = " + mFolios[j]);
                }
            }
        }

        private string[] getFoliosFromRes (DateTime pStartDate, DateTime pEndDate, bool pIsActive, string pWhereStr, string pOrderStr) {
            int mNumFolios = 0;
            string[] mFolios = null;
            int i = 0;

            // Moves the end bound to the last second of the end date. For an end date of the 31st,
            // adding a day gives midnight on the 1st, and taking one second gives the 31st at
            // 23:59:59.
            pEndDate = pEndDate.Date.AddDays(1);
            pEndDate = pEndDate.AddSeconds(-1);

            // The count query takes the same filter as the ID query, but no ORDER BY, which a
            // COUNT does not need.
            string mQuery = "SELECT COUNT( * ) FROM SdReservations " +
                            " WHERE " +
                                " SdReservations.IsActive=" + SdlDB.SQLBoolean(pIsActive) + 
                                " AND SdReservations.VenueID=" + SdlCache.ActiveVenueID + pWhereStr;
            try {
                DBParam mParam;
                List<DBParam> mParamList = new List<DBParam>();

                mParam = new DBParam { Name = "@StartDate", DBType = DbType.DateTime, Value = pStartDate.Date };
                mParamList.Add(mParam);
                mParam = new DBParam { Name = "@EndDate", DBType = DbType.DateTime, Value = pEndDate };
                mParamList.Add(mParam);

                var resultLines = from DataRow queryRow in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(mQuery, mParamList)).Rows
                                  select queryRow;
                foreach(DataRow queryRow in resultLines) {
                    // A count only sets mNumFolios when the value comes back as an int; any other
                    // type leaves it at 0, so the method returns null.
                    if(queryRow[0].GetType() == typeof(int))
                        mNumFolios = (int)queryRow[0];
                }
            } catch(Exception e) { throw new Exception(e.Message, e); }

            if(mNumFolios > 0) {
                mFolios = new string[mNumFolios];

                // pOrderStr goes after pWhereStr, so the ORDER BY ends the statement.
                mQuery = "SELECT ReservationID FROM SdReservations (NOLOCK) " +
                         " WHERE " +
                            " SdReservations.IsActive=" + SdlDB.SQLBoolean(pIsActive) + 
                            " AND SdReservations.VenueID=" + SdlCache.ActiveVenueID + 
                            pWhereStr + pOrderStr;

                try {
                    DBParam mParam;
                    List<DBParam> mParamList = new List<DBParam>();

                    mParam = new DBParam { Name = "@StartDate", DBType = DbType.DateTime, Value = pStartDate.Date };
                    mParamList.Add(mParam);
                    mParam = new DBParam { Name = "@EndDate", DBType = DbType.DateTime, Value = pEndDate };
                    mParamList.Add(mParam);

                    var resultLines = from DataRow queryRow in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(mQuery, mParamList)).Rows
                                      select queryRow;
                    foreach(DataRow queryRow in resultLines) {
                        // Each ID is stored as a string so callers can append it straight into a
                        // later WHERE filter.
                        mFolios[i] = Convert.ToString(SdlDB.SQLGetId(queryRow[0]));
                        i++;
                    }
                } catch(Exception e) { throw new Exception(e.Message, e); }
            }
            // Null when no reservation matched; otherwise one ID per row read, in query order.
            return mFolios;
        }
    }
}
