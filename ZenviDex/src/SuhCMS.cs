/*
 * Builds Excel reports of conference functions from a small dialog. The constructor takes a report
 * kind, and initControls uses it to show or hide the date pickers, the shared combo box and the
 * out-of-service checkbox, size the form, set the report title in mName and fill the combo with
 * statuses, display-by choices or co-ordinators. RunButton_Click then creates a ClosedXML workbook
 * titled with mName and queries the database with date parameters taken from the pickers. It
 * writes either a seven-day venue grid (FuncSheet) or a table with one row per function, shows the
 * workbook and closes the form. The combo handler caches the chosen co-ordinator ID in
 * mMyComboBoxID, which the run step reads, so the combo must be filled and selected before Run is
 * pressed.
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
using System.Data.Common;
using System.Resources;
//Excel
using DorraVan;
using static BelraBex.Structs;

namespace ZenviDex
{
    using ClosedXML = DorraVan.ClosedXML;
    using JalvaVel.LordaliaWCF;
    using SdlCache = JalvaVel.SdlCache;
    public partial class SuhCMS : FormTemplate
    {
        /// <summary>
        /// A new workbook is assigned on every Run, and every cell, format and border call in
        /// RunButton_Click goes through it. Rows and columns are 1-based.
        /// </summary>
        ClosedXML mExcelView;
        /// <summary>
        /// Members count up from Daily = 1, so Status is 2, Forecast 3, CoOrdinator 4, Cancelled 5
        /// and FuncSheet 6. The value 0, which an unassigned field of this type holds, matches none
        /// of them, so the switch in initControls sets nothing for it.
        /// </summary>
        public enum ReportName
        {
            Daily = 1,
            Status,
            Forecast,
            CoOrdinator,
            Cancelled,
            FuncSheet
        }
        /// <summary>
        /// This is set once in the constructor and read in three places: initControls for the
        /// layout, RunButton_Click for the query and sheet shape, and the combo handler to decide
        /// whether the selected item is a UserStruct.
        /// </summary>
        ReportName mReportName;

        /// <summary>
        /// InitializeComponent must run first, because initControls moves and hides controls that
        /// it creates.
        /// </summary>
        public SuhCMS(ReportName pReportName)
        {
            InitializeComponent();

            // Without an active database connection the form stays uninitialised, with no report
            // type, controls or name set.
            if (!SdlDB.Active)
            {
                return;
            }
            // mReportName is assigned before initControls fills the combo. Filling it raises
            // SelectedIndexChanged, and the handler needs the report kind to choose the right
            // cast.
            this.mReportName = pReportName;
            // initControls is what sets mName, so the label text on the next line must come after
            // this call.
            initControls();
            reportNamelabel.Text = mName.ToString();

        }

        /*----------------- Clean up any resources being used. -------------------*/
        protected override void Dispose(bool disposing)
        {
            // components is only disposed when it is set. InitializeComponent as shown never
            // assigns it, so in that case only base.Dispose runs.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /*--------------------Component Designer generated code ------------------*/
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SuhCMS));
            this.RunButton = new System.Windows.Forms.Button();
            this.CloseButton = new System.Windows.Forms.Button();
            this.StartDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.EndDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.StartLabel = new System.Windows.Forms.Label();
            this.EndLabel = new System.Windows.Forms.Label();
            this.StatusesComboBox = new System.Windows.Forms.ComboBox();
            this.StatusLabel = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.reportNamelabel = new System.Windows.Forms.Label();
            this.IncOutOfServCheckBox = new System.Windows.Forms.CheckBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // RunButton
            // 
            resources.ApplyResources(this.RunButton, "RunButton");
            this.RunButton.Name = "RunButton";
            this.RunButton.Click += new System.EventHandler(this.RunButton_Click);
            // 
            // CloseButton
            // 
            resources.ApplyResources(this.CloseButton, "CloseButton");
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // StartDateTimePicker
            // 
            resources.ApplyResources(this.StartDateTimePicker, "StartDateTimePicker");
            this.StartDateTimePicker.Checked = false;
            this.StartDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.StartDateTimePicker.Name = "StartDateTimePicker";
            this.StartDateTimePicker.ValueChanged += new System.EventHandler(this.StartDateTimePicker_ValueChanged);
            // 
            // EndDateTimePicker
            // 
            resources.ApplyResources(this.EndDateTimePicker, "EndDateTimePicker");
            this.EndDateTimePicker.Checked = false;
            this.EndDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.EndDateTimePicker.Name = "EndDateTimePicker";
            this.EndDateTimePicker.ValueChanged += new System.EventHandler(this.EndDateTimePicker_ValueChanged);
            // 
            // StartLabel
            // 
            resources.ApplyResources(this.StartLabel, "StartLabel");
            this.StartLabel.Name = "StartLabel";
            // 
            // EndLabel
            // 
            resources.ApplyResources(this.EndLabel, "EndLabel");
            this.EndLabel.Name = "EndLabel";
            // 
            // StatusesComboBox
            // 
            resources.ApplyResources(this.StatusesComboBox, "StatusesComboBox");
            this.StatusesComboBox.Name = "StatusesComboBox";
            this.StatusesComboBox.SelectedIndexChanged += new System.EventHandler(this.StatusesComboBox_SelectedIndexChanged);
            // 
            // StatusLabel
            // 
            resources.ApplyResources(this.StatusLabel, "StatusLabel");
            this.StatusLabel.Name = "StatusLabel";
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.reportNamelabel);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // reportNamelabel
            // 
            resources.ApplyResources(this.reportNamelabel, "reportNamelabel");
            this.reportNamelabel.Name = "reportNamelabel";
            // 
            // IncOutOfServCheckBox
            // 
            resources.ApplyResources(this.IncOutOfServCheckBox, "IncOutOfServCheckBox");
            this.IncOutOfServCheckBox.Name = "IncOutOfServCheckBox";
            this.IncOutOfServCheckBox.UseVisualStyleBackColor = true;
            // 
            // SuhCMS
            // 
            this.AcceptButton = this.RunButton;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.IncOutOfServCheckBox);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.StatusesComboBox);
            this.Controls.Add(this.StatusLabel);
            this.Controls.Add(this.EndLabel);
            this.Controls.Add(this.StartLabel);
            this.Controls.Add(this.EndDateTimePicker);
            this.Controls.Add(this.StartDateTimePicker);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.RunButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SuhCMS";
            this.Load += new System.EventHandler(this.SuhCMS_Load);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// These controls get their text, position and size from the form's resources in
        /// InitializeComponent. initControls later overrides visibility, and for some report kinds
        /// the location.
        /// </summary>
        private System.Windows.Forms.Button RunButton;
        private System.Windows.Forms.Button CloseButton;
        private System.Windows.Forms.DateTimePicker StartDateTimePicker;
        private System.Windows.Forms.DateTimePicker EndDateTimePicker;
        private System.Windows.Forms.Label StartLabel;
        private System.Windows.Forms.Label EndLabel;
        /// <summary>
        /// This one combo serves three purposes, depending on the report: ConfStatus items for
        /// statuses, ConfStatus items for the Forecast display-by choice, and UserStruct items for
        /// co-ordinators.
        /// </summary>
        private System.Windows.Forms.ComboBox StatusesComboBox;
        private System.Windows.Forms.Label StatusLabel;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label reportNamelabel;
        /// <summary>
        /// Ticking this includes status-5 (out of service) rows in the weekly grid query and adds a
        /// second table of such rows to the list reports. The Cancelled report hides it and never
        /// reads it.
        /// </summary>
        private System.Windows.Forms.CheckBox IncOutOfServCheckBox;
        /// <summary>
        /// This stays null unless assigned elsewhere. Dispose checks for null before using it.
        /// </summary>
        private System.ComponentModel.Container components = null;


        /// <summary>
        /// This sets mName and the form size for the chosen report, and decides which inputs
        /// appear. Only Status, Forecast and CoOrdinator show and fill the combo. Daily and
        /// FuncSheet hide the end date because they use a single start date.
        /// </summary>
        private void initControls()
        {

            switch (mReportName)
            {

                case ReportName.Daily:
                    this.mName = "Functions by Day";
                    this.EndDateTimePicker.Visible = false;
                    this.StartDateTimePicker.Visible = true;
                    this.StatusesComboBox.Visible = false;
                    this.EndLabel.Visible = false;
                    this.StartLabel.Visible = true;
                    this.StatusLabel.Visible = false;
                    this.Height = 210;
                    this.Width = 250;
                    // The end picker is hidden on this report, so the checkbox takes its slot: the
                    // picker's X and 5 pixels below its Y.
                    IncOutOfServCheckBox.Location = new Point(EndDateTimePicker.Location.X, EndDateTimePicker.Location.Y + 5);
                    break;

                case ReportName.Status:
                    this.mName = "Functions by Status";
                    this.EndDateTimePicker.Visible = true;
                    this.StartDateTimePicker.Visible = true;
                    this.StatusesComboBox.Visible = true;
                    this.EndLabel.Visible = true;
                    this.StartLabel.Visible = true;
                    this.StatusLabel.Visible = true;
                    // The run step reads the selected ConfStatus.statusID from this list. If
                    // nothing is selected, no status filter is added.
                    loadStatusses();
                    this.Height = 250;
                    this.Width = 250;
                    // The combo sits 20 pixels below the checkbox and its label at X 18, 7 pixels
                    // below the checkbox. Forecast and CoOrdinator use 14 pixels for the label.
                    StatusesComboBox.Location = new Point(IncOutOfServCheckBox.Location.X, IncOutOfServCheckBox.Location.Y + 20);
                    StatusLabel.Location = new Point(18, IncOutOfServCheckBox.Location.Y + 7);
                    break;

                case ReportName.Forecast:
                    this.mName = "Function Forecast";
                    this.EndDateTimePicker.Visible = true;
                    this.StartDateTimePicker.Visible = true;
                    this.StatusesComboBox.Visible = true;
                    this.EndLabel.Visible = true;
                    this.StartLabel.Visible = true;
                    this.StatusLabel.Visible = true;
                    // Here the combo picks the layout rather than a filter. Index 0 keeps the
                    // standard list, and index 1 switches to the venue query with an extra End
                    // Date column.
                    loadDisplaybys();
                    this.Height = 250;
                    this.Width = 250;
                    StatusesComboBox.Location = new Point(IncOutOfServCheckBox.Location.X, IncOutOfServCheckBox.Location.Y + 20);
                    StatusLabel.Location = new Point(18, IncOutOfServCheckBox.Location.Y + 14);
                    break;

                // Cancelled never uses the combo or the checkbox. Its query reads inactive rows
                // instead, so both are hidden and the form is a little shorter.
                case ReportName.Cancelled:
                    this.mName = "Cancelled Functions";
                    this.EndDateTimePicker.Visible = true;
                    this.StartDateTimePicker.Visible = true;
                    this.StatusesComboBox.Visible = false;
                    this.IncOutOfServCheckBox.Visible = false;
                    this.EndLabel.Visible = true;
                    this.StartLabel.Visible = true;
                    this.StatusLabel.Visible = false;
                    this.Height = 230;
                    this.Width = 250;
                    break;

                case ReportName.CoOrdinator:
                    this.mName = "Functions by Co-Ordinator";
                    this.EndDateTimePicker.Visible = true;
                    this.StartDateTimePicker.Visible = true;
                    this.StatusesComboBox.Visible = true;
                    this.EndLabel.Visible = true;
                    this.StartLabel.Visible = true;
                    this.StatusLabel.Visible = true;
                    // The user list is filled last. Its preselection raises SelectedIndexChanged,
                    // which sets mMyComboBoxID before the user ever touches the combo.
                    loadUsers();
                    this.Height = 250;
                    this.Width = 250;
                    StatusesComboBox.Location = new Point(IncOutOfServCheckBox.Location.X, IncOutOfServCheckBox.Location.Y + 20);
                    StatusLabel.Location = new Point(18, IncOutOfServCheckBox.Location.Y + 14);
                    break;

                // FuncSheet uses only the start date, because the grid always covers start to
                // start + 6. The checkbox is placed at the fixed point (85, 110) instead of
                // relative to another control.
                case ReportName.FuncSheet:
                    this.mName = "Weekly Function Summary";
                    this.EndDateTimePicker.Visible = false;
                    this.StartDateTimePicker.Visible = true;
                    this.IncOutOfServCheckBox.Visible = true;
                    this.StatusesComboBox.Visible = false;
                    this.EndLabel.Visible = false;
                    this.StartLabel.Visible = true;
                    this.StatusLabel.Visible = false;
                    IncOutOfServCheckBox.Location = new Point(85, 110);
                    this.Height = 200;
                    this.Width = 250;
                    break;

            }


        }

        /// <summary>
        /// BeginUpdate and EndUpdate bracket the refill so the combo repaints once. Exactly two
        /// items are always added, so the count check always passes and index 0 (bookings) is the
        /// default.
        /// </summary>
        private void loadDisplaybys()
        {

            StatusesComboBox.BeginUpdate();
            StatusesComboBox.Items.Clear();

            // Display-by choices reuse ConfStatus. Index 0 is bookings, index 1 is venues, and the
            // run step branches on SelectedIndex rather than statusID.
            ConfStatus newItem;
            newItem.name = "Conference Bookings";
            newItem.statusID = 0;
            StatusesComboBox.Items.Add(newItem);
            newItem.name = "Conference Venues";
            newItem.statusID = 1;
            StatusesComboBox.Items.Add(newItem);

            // Setting SelectedIndex raises SelectedIndexChanged. The handler ignores it because
            // the report is not CoOrdinator.
            if (StatusesComboBox.Items.Count > 0) StatusesComboBox.SelectedIndex = 0;
            StatusesComboBox.EndUpdate();
            StatusLabel.Text = "Display by :";

        }

        /// <summary>
        /// Only active statuses from the cache are listed, with the description as display text and
        /// the status ID as value. A null cache or no active statuses leaves the combo empty with
        /// no selection.
        /// </summary>
        private void loadStatusses()
        {

            StatusesComboBox.BeginUpdate();
            StatusesComboBox.Items.Clear();

            if (SdlCache.ReservationStatuses != null)
            {

                // newItem is a struct, so each Items.Add stores a copy. Reusing the variable
                // across iterations does not change entries already added.
                ConfStatus newItem;
                for (int i = 0; i < SdlCache.ReservationStatuses.Count; i++)
                {
                    if (SdlCache.ReservationStatuses[i].IsActive)
                    {
                        newItem.name = SdlCache.ReservationStatuses[i].Description;
                        newItem.statusID = SdlCache.ReservationStatuses[i].ReservationStatusID;
                        StatusesComboBox.Items.Add(newItem);
                    }
                }
            }

            if (StatusesComboBox.Items.Count > 0) StatusesComboBox.SelectedIndex = 0;
            StatusesComboBox.EndUpdate();
            StatusLabel.Text = "Status :";
        }

        /// <summary>
        /// Only active users are listed, each shown by the cache's display name and carrying its
        /// user ID. The run step filters through mMyComboBoxID, which the selection handler keeps
        /// in step with the chosen item.
        /// </summary>
        private void loadUsers()
        {

            StatusesComboBox.BeginUpdate();
            StatusesComboBox.Items.Clear();

            UserStruct newItem;

            // No null check is made on the user cache here, unlike loadStatusses.
            foreach (SdlUser myUser in SdlCache.Users)
            {
                if (myUser.IsActive)
                {
                    newItem.mID = myUser.UserID;
                    newItem.mName = SdlCache.DisplayName(myUser.UserID);
                    StatusesComboBox.Items.Add(newItem);

                    // The active user is preselected when present. Otherwise the first entry is
                    // selected after the loop.
                    if (newItem.mID == SdlCache.ActiveUser.UserID)
                    {
                        // The item is a struct, so the combo locates it by ValueType equality. A
                        // copy with the same mID and mName selects the entry just added.
                        StatusesComboBox.SelectedItem = newItem;
                    }
                }
            }

            // The fallback applies when the active user is inactive or not in the cache. For
            // example, with users A and B listed and neither active, A at index 0 is selected and
            // its ID is cached.
            if ((StatusesComboBox.Items.Count > 0) && (StatusesComboBox.SelectedItem == null)) StatusesComboBox.SelectedIndex = 0;
            StatusesComboBox.EndUpdate();
            StatusLabel.Text = "Co-Ordinator :";
        }


        /// <summary>
        /// This keeps start on or before end. Moving start past end pushes end to the following
        /// day.
        /// </summary>
        private void StartDateTimePicker_ValueChanged(object sender, EventArgs e)
        {
            // Both pickers carry a time of day, so the comparison includes it. For example, start
            // 10:00 on the 5th against end 09:00 on the 5th counts as later and moves end to 10:00
            // on the 6th. The run step itself reads only .Date.
            if (StartDateTimePicker.Value > EndDateTimePicker.Value)
                EndDateTimePicker.Value = StartDateTimePicker.Value.AddDays(1);
        }

        /// <summary>
        /// Moving end before start pulls start back to the previous day. The resulting change event
        /// does not loop back, because the condition is then false.
        /// </summary>
        private void EndDateTimePicker_ValueChanged(object sender, EventArgs e)
        {
            if (StartDateTimePicker.Value > EndDateTimePicker.Value)
                StartDateTimePicker.Value = EndDateTimePicker.Value.AddDays(-1);
        }



        /// <summary>
        /// This closes without building a report. mExcelView is only created by Run.
        /// </summary>
        private void CloseButton_Click(System.Object sender, System.EventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// This is the only place a report is produced. It sets up the workbook and header, then
        /// takes one of two paths: the weekly venue grid for FuncSheet, or a tabular list for the
        /// other kinds. Both paths read their inputs from the pickers, the combo and the checkbox
        /// as they stand at click time. The workbook is shown and the form closed only if nothing
        /// throws.
        /// </summary>
        private void RunButton_Click(System.Object sender, System.EventArgs e)
        {

            // row and col are the current 1-based write position in the sheet. row moves down as
            // content is written, while col is set explicitly per cell.
            int row = 1;
            int col = 1;
            // resID and confTypeID start at -1. Each is overwritten from every data row before
            // use.
            int resID = -1;
            int confTypeID = -1;
            string pax = "";
            // total is the sum of CalculateChargesOnConference results for the list reports. Amt
            // holds the current row's charge.
            decimal total = 0;
            decimal Amt = 0;
            string Query;

            // The previous cursor is captured so it can be put back after the workbook is shown.
            System.Windows.Forms.Cursor OldCursor = System.Windows.Forms.Cursor.Current;
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;

            try
            {
                mExcelView = new ClosedXML(this.mName);
                // setHeader returns a row number, and the code moves one row past it before
                // writing anything else.
                row = mExcelView.setHeader("");
                row++;

                // The weekly grid always spans seven days from the start date, in columns 2 to 8,
                // with one block of rows per active conference venue.
                if (mReportName == ReportName.FuncSheet)
                {

                    // mDaysBetween is recomputed for each booking as the whole-day gap between its
                    // arrival and departure dates.
                    int mDaysBetween = 0;
                    if (mReportName == ReportName.FuncSheet)
                    {
                        // Two description lines are written, then a blank row is left. If this
                        // starts at row r, the grid header lands at r + 3.
                        mExcelView.setCellValue(row, col, "This report gives an overview of all conference reservations in the user specified week (7 days).");
                        row++;
                        mExcelView.setCellValue(row++, col, "It shows the conference venues, on which days there is an existing reservation as well as the name of the bookings and the pax.");
                        row++;
                    }
                    // venOrder collects one venDetail per booking per day inside the week. The
                    // grid cells are later filtered from it by product and date.
                    List<venDetail> venOrder = new List<venDetail>();


                    // Status 5 is treated as out of service throughout this method. Out-of-service
                    // rows are excluded unless the checkbox is ticked.
                    Query = "SELECT ProductID,Conf_ReservationID,Adults,(SELECT TOP 1 Responsible_UserID FROM SdReservations Rb (NOLOCK) WHERE Rb.Conf_ReservationID=Ra.Conf_ReservationID AND Rb.IsConference=" + SdlDB.SQLBoolean(true) +
                        " AND (Rb.IsConfRoom =" + SdlDB.SQLBoolean(false) + " OR Rb.ReservationStatusID=" + 5 + ")),DateArrival,DateDepart,(select ConferenceTypeID from sdreservations (NOLOCK) where reservationID=Ra.Conf_ReservationID),Ra.ReservationStatusID,StartTime,EndTime FROM SdReservations Ra (NOLOCK) WHERE IsActive=" + SdlDB.SQLBoolean(true) + " AND IsConfRoom=" + SdlDB.SQLBoolean(true) + (!IncOutOfServCheckBox.Checked ? " AND Ra.ReservationStatusID <> " + 5 : "") + " AND DateDepart>=@DateArrivalStart AND DateArrival<=@DateArrivalEnd";
                    // Both parameters are date-only. The query keeps bookings whose departure is
                    // on or after the week start and whose arrival is on or before the week end,
                    // so a booking that only partly overlaps the week is still returned.
                    List<DBParam> dbParams = new List<DBParam>();
                    DBParam dbParam;
                    dbParam = new DBParam();
                    dbParam.Name = "@DateArrivalStart";
                    dbParam.DBType = DbType.DateTime;
                    dbParam.Value = this.StartDateTimePicker.Value.Date;
                    dbParams.Add(dbParam);
                    dbParam = new DBParam();
                    dbParam.Name = "@DateArrivalEnd";
                    dbParam.DBType = DbType.DateTime;
                    // The week is seven calendar days inclusive. For example, a start date of the
                    // 1st gives an end of the 7th.
                    dbParam.Value = this.StartDateTimePicker.Value.Date.AddDays(6);
                    dbParams.Add(dbParam);

                    venDetail venDet;
                    // Each row's columns are read by index: 0 product, 1 conference reservation, 2
                    // adults, 3 responsible user, 4 arrival, 5 departure, 6 conference type, 7
                    // status, 8 start time, 9 end time.
                    DataTable dtSchema = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(Query, dbParams));

                    foreach (DataRow row1 in dtSchema.Rows)
                    {
                        // venDet is a struct reused for every row and day. Each venOrder.Add
                        // stores a copy, so changing date in the day loop does not alter entries
                        // already added.
                        venDet.prodID = SdlDB.SQLGetId(row1[0]);

                        resID = SdlDB.SQLGetId(row1[1]);
                        confTypeID = SdlDB.SQLGetId(row1[6]);
                        // A venue row with status 5 is shown as "Out of Service" with no reference
                        // number. resID -1 makes the grid cell leave the "Ref No" line blank.
                        venDet.resID = SdlDB.SQLGetId(row1[7]) == 5 ? -1 : resID;
                        venDet.name = SdlDB.SQLGetId(row1[7]) == 5 ? "Out of Service" : SdlDB.DBServer.GetConferenceName(resID);
                        venDet.pax = "";
                        venDet.startTime = SdlDB.SQLGetString(row1[8]);
                        venDet.endTime = SdlDB.SQLGetString(row1[9]);

                        if (SdlDB.SQLGetId(row1[7]) != 5)
                        {
                            // Pax is the adults count as a whole number, followed by " - " and the
                            // conference type name. For example, 25 adults and a type named
                            // Seminar give "25 - Seminar". Out-of-service rows keep pax empty.
                            pax = string.IsNullOrEmpty(SdlDB.SQLGetString(row1[2])) ? "" : Convert.ToInt16(row1[2]).ToString();
                            if (SdlDB.SQLGetString(row1[2]) != null)
                            {
                                pax = pax + " - " + SdlDB.DBServer.GetConferenceTypeName(confTypeID);
                            }

                            venDet.pax = pax;
                        }

                        // A null responsible user column shows "Unknown". Otherwise the cache
                        // supplies the user's first and last name.
                        if (SdlDB.SQLGetString(row1[3]) == null)
                        {
                            venDet.user = "Unknown";
                        }
                        else
                        {
                            venDet.user = SdlCache.GetUserFirstLastName(SdlDB.SQLGetId(row1[3]));
                        }

                        // A booking spanning several days is expanded into one entry per calendar
                        // day. For example, arrival on the 3rd and departure on the 5th gives a
                        // difference of 2 days, so the loop below adds entries for the 3rd, 4th
                        // and 5th.
                        TimeSpan differenceInDates = SdlDB.SQLGetDateTime(row1[5]).Date - SdlDB.SQLGetDateTime(row1[4]).Date;
                        // Only the date parts are subtracted, so times do not change the day
                        // count. Arrival 23:00 on the 3rd and departure 01:00 on the 4th gives 1
                        // day, and two entries.
                        mDaysBetween = differenceInDates.Days;

                        for (int i = 0; i <= mDaysBetween; i++)
                        {
                            venDet.date = SdlDB.SQLGetDateTime(row1[4]).AddDays(i).Date;
                            // The query returns bookings that overlap the week, so days outside
                            // the seven-day window (start date to start date + 6) are dropped
                            // here.
                            if (venDet.date >= this.StartDateTimePicker.Value.Date && venDet.date <= this.StartDateTimePicker.Value.Date.AddDays(6))
                                venOrder.Add(venDet);
                        }

                    }

                    // With no bookings in the week, no grid is drawn. The workbook then holds only
                    // the header and the description lines.
                    if (venOrder.Count > 0)
                    {
                        mExcelView.setPageOrientation(true);

                        // Every active conference venue gets a block, including venues with no
                        // bookings that week, in the order the product cache lists them.
                        List<SdhProduct> confProducts = SdlCache.Products.Where(P => P.IsActive && SdlCache.IsConference(P.ProductID)).ToList();
                        // currentDate keeps the picker's time of day. Every comparison against it
                        // uses .Date.
                        DateTime currentDate = Convert.ToDateTime(StartDateTimePicker.Value);
                        //create header
                        for (int i = -1; i < confProducts.Count; i++)
                        {
                            //columns
                            for (int j = 1; j < 9; j++)
                            {
                                col = j;

                                // Only the pass with i == -1 writes anything. Column 1 gets the
                                // "Venue / Date" title, and columns 2 to 8 get start + (j - 2)
                                // days, so j = 2 is the start date and j = 8 is start + 6.
                                if (i == -1)
                                {
                                    if (j == 1)
                                    {
                                        mExcelView.setColAlignment(col, HorizontalAlignment.Left);
                                        mExcelView.setColWidth(col, 18);
                                        mExcelView.setCellValue(row, col, "Venue / Date");
                                        mExcelView.setBorderOutside(row, col, row, col, Color.Black);
                                        mExcelView.setRowFontBold(row);
                                        mExcelView.setColFontBold(col);
                                    }
                                    else
                                    {
                                        mExcelView.setColAlignment(col, HorizontalAlignment.Center);
                                        mExcelView.setColFormat(col, "dd/MM/yyyy");
                                        // The date is written as its default string, and the
                                        // column format set just above is dd/MM/yyyy.
                                        mExcelView.setCellValue(row, col, currentDate.AddDays(j - 2).ToString());
                                        mExcelView.setBorderOutside(row, col, row, col, Color.Black);
                                        mExcelView.setColWidth(col, 18);

                                    }
                                }
                            }
                        }

                        // The venue blocks start on the row below the date header. saveRow is the
                        // top row of the current venue, and endRow is the first free row below the
                        // deepest day column written so far.
                        row++;
                        int saveRow = row;
                        int endRow = 0;

                        for (int i = 0; i < confProducts.Count; i++)
                        {
                            currentDate = Convert.ToDateTime(StartDateTimePicker.Value);
                            // Each later venue starts where the previous venue's tallest column
                            // ended. This keeps blocks from overlapping.
                            if (endRow > 0) saveRow = endRow;

                            for (int j = 1; j < 9; j++)
                            {

                                col = j;
                                // Each day column restarts at the venue's top row, so bookings for
                                // different days sit side by side.
                                row = saveRow;

                                if (col == 1)
                                {
                                    // The venue name goes only on the top row of its block. Column
                                    // 1 does not advance row.
                                    mExcelView.setCellValue(row, col, confProducts[i].Description);
                                }
                                else
                                {
                                    // Each venue/day cell lists its bookings in start-time order.
                                    // Convert.ToDateTime throws if a start time does not parse,
                                    // and the catch below turns that into the load failure.
                                    List<venDetail> venOrd = venOrder.Where(B => B.prodID == confProducts[i].ProductID && B.date.Date == currentDate.Date).OrderBy(B => Convert.ToDateTime(B.startTime)).ToList();

                                    if (venOrd.Count > 0)
                                    {
                                        for (int H = 0; H < venOrd.Count; H++)
                                        {
                                            venDetail venI = venOrd[H];

                                            // Each booking takes five rows in its column:
                                            // reference, name, pax, co-ordinator and times. An
                                            // empty day skips the same five rows so that day
                                            // columns stay aligned.
                                            int startsaveRow = row;
                                            mExcelView.setRowWrapText(row);
                                            mExcelView.setCellValue(row, col, venI.resID >= 0 ? "Ref No - " + venI.resID.ToString() : "");
                                            row++;

                                            mExcelView.setRowWrapText(row);
                                            mExcelView.setCellFormatText(row, col);
                                            mExcelView.setCellValue(row, col, venI.name);
                                            row++;
                                            mExcelView.setRowWrapText(row);
                                            mExcelView.setCellValue(row, col, venI.pax);
                                            row++;
                                            mExcelView.setRowWrapText(row);
                                            mExcelView.setCellValue(row, col, venI.user);
                                            row++;
                                            mExcelView.setRowWrapText(row);
                                            mExcelView.setCellValue(row, col, venI.startTime + " - " + venI.endTime);

                                            // A border is drawn only around the second and later
                                            // bookings in a cell. The outer border after the venue
                                            // loop encloses the whole block.
                                            if (H != 0 && H < venOrd.Count) mExcelView.setBorderOutside(startsaveRow, col, row, col, Color.Black);
                                            row++;
                                        }

                                    }
                                    else
                                    {
                                        row = row + 5;
                                    }

                                    // endRow tracks the deepest column for this venue, so the next
                                    // venue starts below its tallest day.
                                    if (row > endRow) endRow = row;

                                    // currentDate advances only on day columns (2 to 8), which
                                    // keeps column j in step with the header's start + (j - 2).
                                    currentDate = currentDate.AddDays(1);
                                }
                            }

                            // The venue block spans saveRow to endRow - 1, because row was already
                            // advanced past the last written line.
                            if (endRow > saveRow)
                            {
                                // With endRow past saveRow, every column from 1 to 8 gets its own
                                // outer border over the venue's rows. For example, a venue whose
                                // busiest day has two bookings covers 10 rows and gets borders
                                // from saveRow to saveRow + 9.
                                for (int j = 1; j < 9; j++)
                                {
                                    mExcelView.setBorderOutside(saveRow, j, (endRow - 1), j, Color.Black);
                                }
                            }
                        }

                    }
                }
                else
                {

                    // userName and accountName are refilled for every data row. They hold the
                    // booking contact and the company, with "Unknown" and "<Guest>" substituted
                    // when empty.
                    string userName = "";
                    string accountName = "";

                    mExcelView.setPageOrientation(true);

                    //create header
                    if (mReportName != ReportName.Daily)
                    {
                        // The date range and description always go to the fixed rows 5 and 6,
                        // independent of row. row is moved once so the column titles land two rows
                        // below setHeader's result.
                        mExcelView.setRowFontBold(5);
                        mExcelView.setCellValue(5, 1, "From: " + this.StartDateTimePicker.Value.ToString("dd/MM/yyyy") + " to " + this.EndDateTimePicker.Value.ToString("dd/MM/yyyy"));
                        row++;

                        if (mReportName == ReportName.Cancelled)
                        {
                            mExcelView.setCellValue(6, 1, "A list of cancelled functions generated for a user defined period.");
                        }
                        else if (mReportName == ReportName.Forecast)
                        {
                            mExcelView.setCellValue(6, 1, "A Forecast of Provisional and Confirmed Functions generated for a user defined period.");
                        }
                        else if (mReportName == ReportName.CoOrdinator)
                        {
                            mExcelView.setCellValue(6, 1, "A list of functions generated for a user defined period by Co-Ordinator.");
                        }
                        else if (mReportName == ReportName.Status)
                        {
                            mExcelView.setCellValue(6, 1, "A list of functions generated for a user defined period by Status.");
                        }

                    }
                    else
                    {
                        mExcelView.setRowFontBold(5);
                        mExcelView.setCellValue(5, 1, "For: " + this.StartDateTimePicker.Value.ToString("dd/MM/yyyy"));
                        mExcelView.setCellValue(6, 1, "A list of functions generated for a user defined date.");
                        row++;
                    }
                    // row is now the column-title row. Bolding it covers whichever layout follows.
                    mExcelView.setRowFontBold(row);
                    // The forecast-by-venue layout has an extra End Date column, so every later
                    // column shifts right by one compared with the standard layout.
                    if ((mReportName == ReportName.Forecast) && (StatusesComboBox.SelectedIndex == 1))
                    {

                        // The venue layout sets widths for columns 1 to 13 and formats columns 1
                        // and 2 as dates, because it has both a start and an end date.
                        mExcelView.setColWidth(1, 15);
                        mExcelView.setColWidth(2, 15);
                        mExcelView.setColWidth(3, 10);
                        mExcelView.setColWidth(4, 15);
                        mExcelView.setColWidth(5, 15);
                        mExcelView.setColWidth(6, 15);
                        mExcelView.setColWidth(7, 10);
                        mExcelView.setColWidth(8, 20);
                        mExcelView.setColWidth(9, 20);
                        mExcelView.setColWidth(10, 20);
                        mExcelView.setColWidth(11, 20);
                        mExcelView.setColWidth(12, 30);
                        mExcelView.setColWidth(13, 30);

                        mExcelView.setColAlignment(1, HorizontalAlignment.Left);
                        mExcelView.setColAlignment(2, HorizontalAlignment.Left);
                        mExcelView.setColAlignment(3, HorizontalAlignment.Left);
                        mExcelView.setColAlignment(7, HorizontalAlignment.Left);

                        // Columns 1 and 2 get the date format, but the values written into them
                        // later are DateTime strings.
                        mExcelView.setColFormat(1, "dd/MM/yyyy");
                        mExcelView.setColFormat(2, "dd/MM/yyyy");

                        mExcelView.setCellValue(row, 1, "Function Start Date");
                        mExcelView.setCellValue(row, 2, "Function End Date");
                        mExcelView.setCellValue(row, 3, "Ref no.");
                        mExcelView.setCellValue(row, 4, "Function Name");
                        mExcelView.setCellValue(row, 5, "Function Venue");
                        mExcelView.setCellValue(row, 6, "Function Type");
                        mExcelView.setCellValue(row, 7, "Pax");
                        mExcelView.setCellValue(row, 8, "Booked By Contact");
                        mExcelView.setCellValue(row, 9, "Booked By Company");
                        mExcelView.setCellValue(row, 10, "Co-Ordinator");
                        mExcelView.setCellValue(row, 11, "Status");
                        mExcelView.setCellValue(row, 12, "Remarks");

                    }
                    else
                    {
                        // In the standard layout, columns 1 to 9 are shared by all list reports.
                        // Columns 10 to 13 differ: Cancelled has Cancelled Date, Reason, Remarks
                        // and Venues, and the others have Value, Remarks and Venues.
                        mExcelView.setColWidth(1, 15);
                        mExcelView.setColWidth(2, 10);
                        mExcelView.setColWidth(3, 15);
                        mExcelView.setColWidth(4, 15);
                        mExcelView.setColWidth(5, 10);
                        mExcelView.setColWidth(6, 20);
                        mExcelView.setColWidth(7, 20);
                        mExcelView.setColWidth(8, 20);
                        mExcelView.setColWidth(9, 20);
                        mExcelView.setColWidth(10, 20);
                        mExcelView.setColWidth(11, 30);
                        mExcelView.setColWidth(12, 30);
                        mExcelView.setColWidth(13, 20);

                        mExcelView.setColAlignment(1, HorizontalAlignment.Left);
                        mExcelView.setColAlignment(2, HorizontalAlignment.Left);
                        mExcelView.setColAlignment(5, HorizontalAlignment.Left);
                        mExcelView.setColAlignment(10, HorizontalAlignment.Left);
                        mExcelView.setColAlignment(13, HorizontalAlignment.Left);

                        // Column 10 holds the currency value on non-cancelled reports, so it is
                        // right-aligned there. On the Cancelled report it holds the cancel date.
                        if (mReportName != ReportName.Cancelled) mExcelView.setColAlignment(10, HorizontalAlignment.Right);

                        mExcelView.setColFormat(1, "dd/MM/yyyy");

                        mExcelView.setCellValue(row, 1, "Function Date");
                        mExcelView.setCellValue(row, 2, "Ref no.");
                        mExcelView.setCellValue(row, 3, "Function Name");
                        mExcelView.setCellValue(row, 4, "Function Type");
                        mExcelView.setCellValue(row, 5, "Pax");
                        mExcelView.setCellValue(row, 6, "Booked By Contact");
                        mExcelView.setCellValue(row, 7, "Booked By Company");
                        mExcelView.setCellValue(row, 8, "Co-Ordinator");
                        mExcelView.setCellValue(row, 9, "Status");
                        if (mReportName == ReportName.Cancelled)
                        {

                            mExcelView.setColFormat(10, "dd/MM/yyyy");
                            mExcelView.setCellValue(row, 10, "Cancelled Date");
                            mExcelView.setCellValue(row, 11, "Reason");
                            mExcelView.setCellValue(row, 12, "Remarks");
                            mExcelView.setCellValue(row, 13, "Venues");
                            // The "@" format makes the venue column text, so joined venue names
                            // are not reinterpreted by Excel.
                            mExcelView.setColFormat(13, "@");

                        }
                        else
                        {
                            mExcelView.setCellValue(row, 10, "Value");
                            mExcelView.setCellValue(row, 11, "Remarks");
                            mExcelView.setCellValue(row, 12, "Venues");
                            mExcelView.setColFormat(12, "@");
                        }

                    }

                    row++;

                    // This string is passed as @WhereStr to the CMSReports procedure, or appended
                    // to the inline forecast-by-venue SQL. It must therefore begin with " AND".
                    // The Cancelled report reads inactive rows, and the others read active rows.
                    Query = " AND IsActive=" + SdlDB.SQLBoolean(mReportName != ReportName.Cancelled) + " AND ReservationStatusID <> " + 5;

                    if (mReportName == ReportName.Status)
                    {
                        if (StatusesComboBox.SelectedIndex >= 0)
                        {
                            ConfStatus cStatus = (ConfStatus)StatusesComboBox.SelectedItem;
                            // The status ID comes from the selected ConfStatus and is appended as
                            // a number. With no selection, the Status report lists all statuses
                            // other than 5.
                            Query = Query + " AND ReservationStatusID=" + cStatus.statusID;
                        }
                    }
                    else if (mReportName == ReportName.Forecast)
                    {
                        // Forecast keeps only statuses 0 and 1, on top of the exclusion of 5
                        // already in Query.
                        Query = Query + " AND (ReservationStatusID=" + 0 + " OR ReservationStatusID=" + 1 + ")";
                    }

                    if (mReportName == ReportName.CoOrdinator)
                    {
                        if (StatusesComboBox.SelectedIndex >= 0)
                        {
                            // The cached ID is matched against the user cache. If nothing matches,
                            // for example when it is still -1, no co-ordinator filter is added and
                            // all co-ordinators are listed.
                            foreach (SdlUser myUser in SdlCache.Users)
                            {
                                if (myUser.UserID == mMyComboBoxID)
                                {
                                    // No space comes before "AND" here. Query always ends with a
                                    // digit or ")", which SQL Server accepts as a token boundary.
                                    Query = Query + "AND Responsible_UserID=" + myUser.UserID;
                                    break;
                                }
                            }
                        }
                    }

                    // The same parameter list serves the procedure call and both inline queries.
                    // Each query must therefore use only the names it contains.
                    List<DBParam> dbParams = new List<DBParam>();
                    DBParam dbParam;
                    // The Daily report uses the same day for both ends of the range, so it covers
                    // a single date.
                    if (mReportName == ReportName.Daily)
                    {
                        dbParam = new DBParam();
                        dbParam.Name = "@DateArrivalStart";
                        dbParam.DBType = DbType.DateTime;
                        dbParam.Value = this.StartDateTimePicker.Value.Date;
                        dbParams.Add(dbParam);
                        dbParam = new DBParam();
                        dbParam.Name = "@DateArrivalEnd";
                        dbParam.DBType = DbType.DateTime;
                        dbParam.Value = this.StartDateTimePicker.Value.Date;
                        dbParams.Add(dbParam);
                    }
                    else
                    {
                        dbParam = new DBParam();
                        dbParam.Name = "@DateArrivalStart";
                        dbParam.DBType = DbType.DateTime;
                        dbParam.Value = this.StartDateTimePicker.Value.Date;
                        dbParams.Add(dbParam);
                        dbParam = new DBParam();
                        dbParam.Name = "@DateArrivalEnd";
                        dbParam.DBType = DbType.DateTime;
                        // The range end comes from the end picker's date part. Its time of day is
                        // dropped.
                        dbParam.Value = this.EndDateTimePicker.Value.Date;
                        dbParams.Add(dbParam);
                    }


                    // The forecast-by-venue path builds its own SQL with Query inlined. @WhereStr
                    // is added only for the CMSReports procedure call.
                    if (mReportName != ReportName.Forecast || StatusesComboBox.SelectedIndex == 0)
                    {
                        dbParam = new DBParam();
                        dbParam.Name = "@WhereStr";
                        dbParam.DBType = DbType.String;
                        dbParam.Value = Query;
                        dbParams.Add(dbParam);
                    }

                    List<DataTable> dataTables = new List<DataTable>();
                    // The end parameter is always set here, so the inline query's IS NOT NULL
                    // branch is the one that applies. CONVERT style 120 turns each date into
                    // "yyyy-mm-dd hh:mi:ss" text for the comparison.
                    if ((mReportName == ReportName.Forecast) && StatusesComboBox.SelectedIndex == 1)
                    {
                        // This query selects venue rows (IsConference false) whose parent
                        // conference arrives in the range. Its columns must keep the index order
                        // read below: 11 is the venue name and 12 is DateDepart.
                        Query = "SELECT DateArrival,Conf_ReservationID,Adults,ContactID," +
                            "Other_AccountID,R.Responsible_UserID,ReservationStatusID,CancelReason,GroupName,(SELECT " +
                            "(SELECT Name FROM SdlConferenceTypes (NOLOCK) WHERE SdlConferenceTypes.ConferenceTypeID = SdReservations.ConferenceTypeID) FROM SdReservations (NOLOCK) WHERE ReservationID = R.Conf_ReservationID)," +
                            "(CASE WHEN R.IsConfRoom = " + SdlDB.SQLBoolean(true) + " THEN (SELECT Remarks FROM SdReservations WHERE ReservationID=R.Conf_ReservationID) ELSE (R.Remarks) END),prod.Name,DateDepart,R.CancelDate FROM SdReservations R (NOLOCK) INNER JOIN SdlProducts prod (NOLOCK) ON prod.ProductID = R.ProductID WHERE R.IsConference = " + SdlDB.SQLBoolean(false) +
                            " AND R.Conf_ReservationID in  (SELECT Conf_ReservationID FROM SdReservations (NOLOCK) WHERE IsConference = " + SdlDB.SQLBoolean(true) +
                            " AND((@DateArrivalEnd IS NULL AND  DateArrival = '' + CONVERT(VARCHAR, @DateArrivalStart, 120) + '') OR" +
                            " (@DateArrivalEnd IS NOT NULL AND  DateArrival >= '' + CONVERT(VARCHAR, @DateArrivalStart, 120) + '' AND DateArrival <= '' + CONVERT(VARCHAR, @DateArrivalEnd, 120) + ''))" +
                            Query + ") ORDER BY R.Conf_ReservationID";
                        // This call gets only the two date parameters. @WhereStr was not added for
                        // this layout, because Query is already part of the SQL text.
                        DataTable dataTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(Query, dbParams));
                        dataTables.Add(dataTable);
                    }
                    else
                    {
                        // @IsCancelled is true only for the Cancelled report. It is passed
                        // together with @WhereStr and the two dates.
                        dbParam = new DBParam();
                        dbParam.Name = "@IsCancelled";
                        dbParam.DBType = DbType.Boolean;
                        dbParam.Value = (mReportName == ReportName.Cancelled);
                        dbParams.Add(dbParam);
                        // The row code below reads the procedure's columns by index. The
                        // out-of-service query that follows lists them in order: 0 arrival, 1
                        // conference reservation, 2 adults, 3 contact, 4 account, 5 responsible
                        // user, 6 status, 7 cancel reason, 8 group name, 9 type name, 10 remarks,
                        // 11 venue, 12 cancel date.
                        DataTable dataTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSetStoredProcedure2("CMSReports", dbParams));
                        dataTables.Add(dataTable);
                        // With out-of-service included, status-5 venue rows are added as a second
                        // table. Their column order matches the CMSReports output, so the same
                        // row-writing code applies to both.
                        if (mReportName != ReportName.Cancelled)
                        {
                            if (IncOutOfServCheckBox.Checked)
                            {
                                Query = "SELECT R.DateArrival,R.Conf_ReservationID,R.Adults,R.ContactID,R.Other_AccountID,R.Responsible_UserID,R.ReservationStatusID,R.CancelReason,R.GroupName,(SELECT Name FROM SdlConferenceTypes WHERE SdlConferenceTypes.ConferenceTypeID = R.ConferenceTypeID),R.Remarks,(SELECT prod.Name FROM SdlProducts AS prod WHERE prod.ProductID IN (SELECT p.ProductID FROM SdReservations AS p WHERE p.IsConference =  "
                                + SdlDB.SQLBoolean(false) + " AND p.IsConfRoom =  " + SdlDB.SQLBoolean(true) + " AND p.Conf_ReservationID = R.ReservationID)),R.CancelDate FROM SdReservations R WHERE R.ReservationStatusID ="
                                + 5 + " AND R.IsConfRoom = " + SdlDB.SQLBoolean(true) + " AND R.DateArrival >= @DateArrivalStart AND R.DateArrival <= @DateArrivalEnd";
                                // The result is only added when non-null. Its rows then go through
                                // the same resID > 0 check as the procedure rows.
                                DataTable cancelledFunctions = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(Query, dbParams));
                                if (cancelledFunctions != null)
                                {
                                    dataTables.Add(cancelledFunctions);
                                }
                            }
                        }
                    }
                    // Tables are written in list order, so any out-of-service rows follow the
                    // regular rows in one run of sheet rows.
                    foreach (DataTable dataTable in dataTables)
                    {
                        foreach (DataRow row2 in dataTable.Rows)
                        {
                            //SdReservations
                            resID = SdlDB.SQLGetId(row2[1]);
                            // Rows without a conference reservation ID (0 or less) are skipped and
                            // do not consume a sheet row.
                            if (resID > 0)
                            {
                                // The contact and account names are looked up per row through the
                                // database server.
                                userName = SdlDB.DBServer.GetContactNameSurname(SdlDB.SQLGetId(row2[3]));
                                accountName = SdlDB.DBServer.GetAccountName(SdlDB.SQLGetId(row2[4]));
                                if ((mReportName == ReportName.Forecast) && StatusesComboBox.SelectedIndex == 1)
                                {

                                    mExcelView.setCellValue(row, 1, SdlDB.SQLGetDateTime(row2[0]).ToString());
                                    mExcelView.setCellValue(row, 3, resID);
                                    // The function name column shows the group name from column 8,
                                    // but falls back to "Unknown" whenever the responsible user
                                    // column 5 is null. The type column below follows the same
                                    // rule with "Unspecified".
                                    mExcelView.setCellValue(row, 4, SdlDB.SQLGetString(row2[5]) == null ? "Unknown" : SdlDB.SQLGetString(row2[8]));
                                    mExcelView.setCellValue(row, 5, SdlDB.SQLGetString(row2[11]));
                                    mExcelView.setCellValue(row, 6, SdlDB.SQLGetString(row2[5]) == null ? "Unspecified" : SdlDB.SQLGetString(row2[9]));

                                    // In both pax branches, -1 is what SQLGetId returns for an
                                    // empty Adults value, and pax is written as 0 in that case.
                                    if (SdlDB.SQLGetId(row2[2]) == -1)
                                    {
                                        mExcelView.setCellValue(row, 7, 0);
                                    }
                                    else
                                    {
                                        mExcelView.setCellValue(row, 7, Convert.ToInt16(row2[2]));
                                    }

                                    mExcelView.setCellValue(row, 8, (string.IsNullOrEmpty(userName) ? "Unknown" : userName));
                                    mExcelView.setCellValue(row, 9, (string.IsNullOrEmpty(accountName) ? "<Guest>" : accountName));

                                    // A responsible user ID of 0 or less shows "Unknown".
                                    // Otherwise the cache gives the co-ordinator's name, and the
                                    // status description is looked up only for IDs above -1.
                                    mExcelView.setCellValue(row, 10, (SdlDB.SQLGetId(row2[5]) <= 0 ? "Unknown" : SdlCache.GetUserFirstLastName(SdlDB.SQLGetId(row2[5]))));
                                    mExcelView.setCellValue(row, 11, (SdlDB.SQLGetId(row2[6]) > -1 ? SdlCache.GetReservationStatus(SdlDB.SQLGetId(row2[6])).Description : ""));
                                    mExcelView.setCellValue(row, 12, SdlDB.SQLGetString(row2[10]));

                                    mExcelView.setRowWrapText(row);
                                    mExcelView.setRowContentAlignment(row, ContentAlignment.TopLeft);


                                    // The end date in column 2 comes from DateDepart at index 12
                                    // of the venue query.
                                    mExcelView.setCellValue(row, 2, SdlDB.SQLGetDateTime(row2[12]).ToString());
                                }
                                else
                                {

                                    mExcelView.setCellValue(row, 1, SdlDB.SQLGetDateTime(row2[0]).ToString());
                                    mExcelView.setCellValue(row, 2, resID);


                                    //functioonName
                                    mExcelView.setCellValue(row, 3, (SdlDB.SQLGetString(row2[5]) == null ? "Unknown" : SdlDB.SQLGetString(row2[8])));
                                    //functiontype
                                    mExcelView.setCellValue(row, 4, (SdlDB.SQLGetString(row2[5]) == null ? "Unspecified" : SdlDB.SQLGetString(row2[9])));
                                    // In both pax branches, -1 is what SQLGetId returns for an
                                    // empty Adults value, and pax is written as 0 in that case.
                                    if (SdlDB.SQLGetId(row2[2]) == -1) //its a -1 id lead so lead name not yet assigned, set 0
                                    {
                                        mExcelView.setCellValue(row, 5, 0);
                                    }
                                    else //set pax
                                    {
                                        mExcelView.setCellValue(row, 5, Convert.ToInt16(row2[2]));
                                    }
                                    mExcelView.setCellValue(row, 6, (string.IsNullOrEmpty(userName) ? "Unknown" : userName));
                                    mExcelView.setCellValue(row, 7, (string.IsNullOrEmpty(accountName) ? "<Guest>" : accountName));

                                    //co-ordinator and status
                                    mExcelView.setCellValue(row, 8, (SdlDB.SQLGetId(row2[5]) <= 0 ? "Unknown" : SdlCache.GetUserFirstLastName(SdlDB.SQLGetId(row2[5]))));
                                    mExcelView.setCellValue(row, 9, (SdlDB.SQLGetId(row2[6]) > -1 ? SdlCache.GetReservationStatus(SdlDB.SQLGetId(row2[6])).Description : ""));
                                    if (mReportName == ReportName.Cancelled)
                                    {
                                        // The cancel date is written as a dd/MM/yyyy string,
                                        // matching the column format set for this report.
                                        mExcelView.setCellValue(row, 10, SdlDB.SQLGetDateTime(row2[12]).ToString("dd/MM/yyyy"));
                                        mExcelView.setCellValue(row, 11, SdlDB.SQLGetString(row2[7]));

                                        mExcelView.setCellValue(row, 12, SdlDB.SQLGetString(row2[10]));
                                        // The venue list may start with a "-" separator. That
                                        // separator is stripped before the remaining "-" and "/"
                                        // separators become " and ". For example, "-Hall A-Hall B"
                                        // becomes "Hall A and Hall B".
                                        if (SdlDB.SQLGetString(row2[11]).StartsWith("-"))
                                        {
                                            // The trimmed text is written back into the DataRow,
                                            // so the read on the next line sees it without the
                                            // leading "-".
                                            row2[11] = SdlDB.SQLGetString(row2[11]).Substring(1);
                                        }
                                        mExcelView.setCellValue(row, 13, SdlDB.SQLGetString(row2[11]).Replace("-", " and ").Replace("/", " and "));

                                        mExcelView.setCellFormatText(row, 12);

                                    }
                                    else
                                    {
                                        // Only non-cancelled rows are charged. Their amounts are
                                        // accumulated into the Total row written after the loop.
                                        Amt = SdlDB.DBServer.CalculateChargesOnConference(resID);
                                        total = total + Amt;

                                        mExcelView.setCellValue(row, 10, Amt);
                                        // Each charge cell uses the workbook's currency format,
                                        // the same one applied to the Total cell.
                                        mExcelView.setCellFormat(row, 10, mExcelView.getCurrencyFormat());

                                        mExcelView.setCellValue(row, 11, SdlDB.SQLGetString(row2[10]));

                                        mExcelView.setRowWrapText(row);
                                        mExcelView.setRowContentAlignment(row, ContentAlignment.TopLeft);
                                        mExcelView.setColAlignment(10, HorizontalAlignment.Right);

                                        if (SdlDB.SQLGetString(row2[11]).StartsWith("-"))
                                        {
                                            row2[11] = SdlDB.SQLGetString(row2[11]).Substring(1);
                                        }
                                        // Venue text is cleaned the same way as on the Cancelled
                                        // report, but lands in column 12, because this layout has
                                        // no Reason column.
                                        mExcelView.setCellValue(row, 12, SdlDB.SQLGetString(row2[11]).Replace("-", " and ").Replace("/", " and "));
                                        mExcelView.setCellFormatText(row, 12);
                                    }
                                }
                                // row advances only for rows that were written. Skipped rows leave
                                // no gap.
                                row++;
                            }
                        }
                    }

                    // The Total row is written only where the Value column exists: not on the
                    // Cancelled report, and not on the forecast-by-venue layout.
                    if (mReportName != ReportName.Cancelled)
                    {
                        if ((mReportName != ReportName.Forecast || StatusesComboBox.SelectedIndex == 0))
                        {
                            mExcelView.setRowFontBold(row);
                            // The label goes in column 9 and the sum in column 10, directly under
                            // the values. For example, charges of 100.00 and 250.50 give a Total
                            // of 350.50.
                            mExcelView.setCellValue(row, 9, "Total");
                            mExcelView.setCellValue(row, 10, total);
                            mExcelView.setCellFormat(row, 10, mExcelView.getCurrencyFormat());
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // Any failure is rethrown wrapped with this message. showExcel and Close are not
                // reached, and the exception propagates to whatever raised the click.
                throw new Exception("Could not load the Functions", ex);
            }
            // The workbook is shown before the dialog closes. The form is closed in every case
            // that reaches this line.
            mExcelView.showExcel();

            this.Close();
            this.Cursor = OldCursor;
        }

        private void SuhCMS_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// This stays -1 until SelectedIndexChanged sees a UserStruct. The run step uses it for the
        /// co-ordinator filter.
        /// </summary>
        int mMyComboBoxID = -1;
        /// <summary>
        /// This is set per report kind in initControls. It becomes both the label text and the
        /// workbook title.
        /// </summary>
        string mName = "";

        /// <summary>
        /// Each instance is one booking on one day in the weekly grid. resID is -1 and name is "Out
        /// of Service" for status-5 rows, and startTime must parse as a time for the cell ordering.
        /// </summary>
        private struct venDetail
        {
            public int prodID;
            public int resID;
            public string name;
            public string pax;
            public string user;
            public DateTime date;
            public string startTime;
            public string endTime;
        }

        /// <summary>
        /// The combo shows ToString, so name is the display text. statusID is the value used by the
        /// Status filter, and the Forecast display-by items carry 0 and 1, matching their index.
        /// </summary>
        private struct ConfStatus
        {
            public int statusID;
            public string name;

            public override string ToString()
            {
                return name;
            }
        }

        /// <summary>
        /// mName is the display text via ToString, and mID is the user ID. As a struct with
        /// field-wise equality, a copy with the same fields matches the combo entry, which
        /// loadUsers relies on when preselecting.
        /// </summary>
        private struct UserStruct
        {
            public int mID;
            public string mName;

            public override string ToString()
            {
                return mName;
            }
        }

        /// <summary>
        /// The selected co-ordinator's ID is cached in mMyComboBoxID because the run step filters
        /// on this field, not on SelectedItem. Only the CoOrdinator report fills the combo with
        /// UserStruct items, so the cast is guarded by report type; the other reports hold
        /// ConfStatus items.
        /// </summary>
        private void StatusesComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (StatusesComboBox.SelectedItem != null)
            {
                if (mReportName == ReportName.CoOrdinator)
                {
                    // The cast is safe here only because the CoOrdinator report fills the combo
                    // with UserStruct items alone.
                    UserStruct cUser = (UserStruct)StatusesComboBox.SelectedItem;
                    mMyComboBoxID = cUser.mID;
                }
            }
        }
    }
}
