/*
 * Shows time and attendance shifts for a date range in a grid, lets a user tick rows and edit
 * their clock-in and clock-out times with floating time pickers, saves the ticked rows with their
 * audit fields, and exports the loaded records to a spreadsheet. LoadList fills the grid and
 * mTAAUsers with the same records. The save handler later treats mTAAUsers as the unchanged
 * baseline and compares the edited grid values against it. The filter combo, the date pickers and
 * the grid handlers all reload or edit through that one grid, and mIgnoreEvents keeps them
 * inactive until the first load finishes. Grid columns are addressed by index: 0 record ID, 1 user
 * ID, 2 tick box, 4 clock in, 5 clock out, 6 total time, 12 rate, 13 wage.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlTypes;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using BelraBex;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    public partial class FennolioTimeAndAttendance : FormTemplate
    {
        /// <summary>
        /// Scratch rectangle reused by every handler that places a picker over a grid cell; its
        /// value only matters right after it is assigned.
        /// </summary>
        private Rectangle rectangle;
        /// <summary>
        /// dtp edits the clock-in cell (column 4) and dtp1 the clock-out cell (column 5). Each is a
        /// single shared picker that is moved over whichever row was clicked.
        /// </summary>
        private DateTimePicker dtp, dtp1;
        /// <summary>
        /// Copies of the records shown in the grid, rebuilt by each LoadList and so following the
        /// current user and date filter. The save handler uses them as the pre-edit values, and the
        /// report reads from them.
        /// </summary>
        private List<TimeAndAttendance> mTAAUsers;
        /// <summary>
        /// Spreadsheet wrapper, created anew by each report run.
        /// </summary>
        private DorraVan.FennolioExcelApplication1 mExcelView;

        /// <summary>
        /// Starts true, so the combo selection made in LoadUsers and any early grid or picker
        /// events do nothing. LoadList sets it to false at the end of a load that returned data.
        /// </summary>
        private bool mIgnoreEvents = true;

        public FennolioTimeAndAttendance()
        {
            InitializeComponent();

            dtp = new DateTimePicker();
            dtp1 = new DateTimePicker();

            // The pickers are children of the grid, so their Location is in grid client
            // coordinates, the same coordinates GetCellDisplayRectangle returns. A cell rectangle
            // can therefore be assigned to them directly.
            dataGridView.Controls.Add(dtp);
            dtp.Visible = false;
            dtp.Format = DateTimePickerFormat.Time;
            // The TextChanged handlers copy the picker's value into the current cell and recompute
            // total time; they are detached while a cell's text is being loaded into the picker.
            dtp.TextChanged += new EventHandler(dtp_TextChange);

            dataGridView.Controls.Add(dtp1);
            dtp1.Visible = false;
            dtp1.Format = DateTimePickerFormat.Time;
            dtp1.TextChanged += new EventHandler(dtp1_TextChange);

            // Save starts disabled and is only enabled by ticking a row in the checkbox column of
            // the grid.
            ClockOutButton.Enabled = false;
            // Excel is preselected and both format radios are hidden, so Generate Report always
            // takes the spreadsheet path.
            ExcelRadioButton.Checked = true;
            if (!SdlCache.ActiveUserMayExecute(714))
                ClockOutButton.Enabled = false;
            pdfRadio.Visible = false;
            ExcelRadioButton.Visible = false;
            // LoadUsers must run before LoadList, because LoadList reads the selected combo item
            // to decide the user filter.
            LoadUsers();
            LoadList();
        }

        /// <summary>
        /// Combo item pairing a user ID with its display text; ToString supplies the text the combo
        /// shows, and an mID of -1 marks the all-users entry.
        /// </summary>
        struct ComboStruct
        {
            public int mID;
            public string mDesc;
            public override string ToString()
            {
                return mDesc;
            }
        }

        /// <summary>
        /// Rebuilds the user filter: the all-users entry first and selected, then every active user
        /// flagged for time and attendance, shown by login name.
        /// </summary>
        private void LoadUsers()
        {
            usersComboBox.BeginUpdate();
            usersComboBox.Items.Clear();

            // cs is reused for every entry. Because it is a struct, each Items.Add stores a boxed
            // copy, so later assignments do not alter items already added.
            ComboStruct cs;

            cs.mID = -1;
            cs.mDesc = "< ALL >";
            usersComboBox.Items.Add(cs);
            // Selecting the entry raises SelectedIndexChanged, which returns at once while
            // mIgnoreEvents is still true.
            usersComboBox.SelectedItem = cs;

            foreach (SdlUser user in SdlCache.Users)
            {
                if (!user.IsActive || !user.TimeAndAttendance)
                    continue;
                cs.mID = user.UserID;
                cs.mDesc = user.LoginName;
                usersComboBox.Items.Add(cs);
            }

            usersComboBox.EndUpdate();
        }

        /// <summary>
        /// Fetches the shifts between the two date pickers, applies the user filter, and adds one
        /// grid row and one copied record per shown shift, so the grid and mTAAUsers hold the same
        /// set.
        /// </summary>
        private void LoadList()
        {

            List<TimeAndAttendance> mtaa = SdlDB.DBServer.LoadAllClockedInUsers(startDatePicker.Value, endDatePicker.Value);
            // mTAAUsers is replaced before the null check, so a null result leaves it empty while
            // the grid keeps the rows it already had.
            mTAAUsers = new List<TimeAndAttendance>();
            if (mtaa == null)
                return;

            // Only an item with an ID above zero filters to one user. The all-users entry (-1)
            // leaves selUserID at -1, and every record is then shown.
            int selUserID = -1;
            dataGridView.Rows.Clear();
            if (usersComboBox.SelectedItem != null)
            {
                ComboStruct cs = (ComboStruct)usersComboBox.SelectedItem;
                if (cs.mID > 0)
                    selUserID = cs.mID;
            }
            decimal tharate = 0;
            foreach (TimeAndAttendance column in mtaa)
            {
                TimeAndAttendance c = new TimeAndAttendance();
                string timespent = "";
                tharate = 0;
                // A shift still open holds SqlDateTime.MaxValue as its clock-out and is measured
                // up to the current time.
                TimeSpan totaltime = column.DateTimeClockout == SqlDateTime.MaxValue == true ? DateTime.Now - column.DateTimeClockin : column.DateTimeClockout - column.DateTimeClockin;
                int days = 0;
                // Whole days are folded into hours. For example, a span of 1 day 2 h 15 m gives 24
                // + 2 = 26 and the text "26 H, 15 M".
                if (totaltime.Days > 0)
                    days = totaltime.Days * 24;
                int totalhours = 0;
                totalhours = totaltime.Hours + days;
                timespent = string.Format("{0} H, {1} M", totalhours, totaltime.Minutes);

                // Wage is minutes worked / 60 × rate, computed only for closed shifts with a
                // positive rate. For example, 8 h 30 m at 12.00 gives 510 / 60 × 12 = 102.00.
                // Seconds are dropped.
                if (column.Rate > 0 && column.Rate.ToString() != "" && column.DateTimeClockout != SqlDateTime.MaxValue)
                    tharate = ((decimal)(totalhours * 60 + totaltime.Minutes) / 60) * column.Rate;

                // Both branches add the same row and record; this one adds only the records
                // belonging to the selected user.
                if (selUserID > 0)
                {
                    if (column.UserID == selUserID)
                    {
                        // Arguments follow the grid column order. Sentinel dates are shown as
                        // empty text: MaxValue for an open clock-out or an untouched original
                        // clock-out, MinValue for an untouched original clock-in. A zero wage is
                        // shown blank.
                        dataGridView.Rows.Add(column.TimeAndAttendanceID, column.UserID, false, SdlCache.GetUserFirstLastName(column.UserID),
                             column.DateTimeClockin.ToString("dd/MM/yyyy HH:mm:ss"),
                             column.DateTimeClockout == SqlDateTime.MaxValue == true ? string.Empty : column.DateTimeClockout.ToString("dd/MM/yyyy HH:mm:ss"),
                             timespent, SdlCache.GetUserFirstLastName(column.ClockOutUserID),
                             column.OriginalClockInDate == SqlDateTime.MinValue == true ? string.Empty : column.OriginalClockInDate.ToString("dd/MM/yyyy HH:mm:ss"),
                             column.OriginalClockOutDate == SqlDateTime.MaxValue == true ? string.Empty : column.OriginalClockOutDate.ToString("dd/MM/yyyy HH:mm:ss"),
                             SdlCache.GetUserFirstLastName(column.ChangedClockInUserID), SdlCache.GetUserFirstLastName(column.ChangedClockOutUserID),
                             column.Rate.ToString() == "" ? string.Empty : column.Rate.ToString("0.00"), tharate == 0 ? "" : tharate.ToString("0.00"));

                        // The record is copied field by field into a new object, so mTAAUsers
                        // holds its own instances rather than those returned by the load.
                        c.TimeAndAttendanceID = column.TimeAndAttendanceID;
                        c.UserID = column.UserID;
                        c.DateTimeClockin = column.DateTimeClockin;
                        c.DateTimeClockout = column.DateTimeClockout;
                        c.ClockOutUserID = column.ClockOutUserID;
                        c.OriginalClockInDate = column.OriginalClockInDate;
                        c.OriginalClockOutDate = column.OriginalClockOutDate;
                        c.ChangedClockInUserID = column.ChangedClockInUserID;
                        c.ChangedClockOutUserID = column.ChangedClockOutUserID;
                        c.Rate = column.Rate;
                        mTAAUsers.Add(c);
                        

                        // If ActiveUserMayExecute(714) fails, the tick box is locked; if 715
                        // fails, both clock cells are locked. Rate and wage cells are always
                        // read-only, so the rate read back on save is the loaded one.
                        if (!SdlCache.ActiveUserMayExecute(714))
                        {
                            dataGridView.Rows[dataGridView.Rows.Count - 1].Cells[2].ReadOnly = true;
                        }
                        if (!SdlCache.ActiveUserMayExecute(715))
                        {
                            dataGridView.Rows[dataGridView.Rows.Count - 1].Cells[4].ReadOnly = true;
                            dataGridView.Rows[dataGridView.Rows.Count - 1].Cells[5].ReadOnly = true;
                        }

                        dataGridView.Rows[dataGridView.Rows.Count - 1].Cells[12].ReadOnly = true;
                        dataGridView.Rows[dataGridView.Rows.Count - 1].Cells[13].ReadOnly = true;
                    }
                }
                else
                {
                    // Same row and record as above, for the unfiltered case.
                    dataGridView.Rows.Add(column.TimeAndAttendanceID, column.UserID, false, SdlCache.GetUserFirstLastName(column.UserID),
                        column.DateTimeClockin.ToString("dd/MM/yyyy HH:mm:ss"),
                        column.DateTimeClockout == SqlDateTime.MaxValue == true ? string.Empty : column.DateTimeClockout.ToString("dd/MM/yyyy HH:mm:ss")
                        , timespent, SdlCache.GetUserFirstLastName(column.ClockOutUserID),
                        column.OriginalClockInDate == SqlDateTime.MinValue == true ? string.Empty : column.OriginalClockInDate.ToString("dd/MM/yyyy HH:mm:ss"),
                        column.OriginalClockOutDate == SqlDateTime.MaxValue == true ? string.Empty : column.OriginalClockOutDate.ToString("dd/MM/yyyy HH:mm:ss"),
                        SdlCache.GetUserFirstLastName(column.ChangedClockInUserID),
                        SdlCache.GetUserFirstLastName(column.ChangedClockOutUserID),
                        column.Rate.ToString() == "" ? string.Empty : column.Rate.ToString("0.00"),
                        tharate == 0 ? "" : tharate.ToString("0.00"));

                    c.TimeAndAttendanceID = column.TimeAndAttendanceID;
                    c.UserID = column.UserID;
                    c.DateTimeClockin = column.DateTimeClockin;
                    c.DateTimeClockout = column.DateTimeClockout;
                    c.ClockOutUserID = column.ClockOutUserID;
                    c.OriginalClockInDate = column.OriginalClockInDate;
                    c.OriginalClockOutDate = column.OriginalClockOutDate;
                    c.ChangedClockInUserID = column.ChangedClockInUserID;
                    c.ChangedClockOutUserID = column.ChangedClockOutUserID;
                    c.Rate = column.Rate;
                    mTAAUsers.Add(c);

                    if (!SdlCache.ActiveUserMayExecute(714))
                    {
                        dataGridView.Rows[dataGridView.Rows.Count - 1].Cells[2].ReadOnly = true;
                    }
                    if (!SdlCache.ActiveUserMayExecute(715))
                    {
                        
                        dataGridView.Rows[dataGridView.Rows.Count - 1].Cells[4].ReadOnly = true;
                        dataGridView.Rows[dataGridView.Rows.Count - 1].Cells[5].ReadOnly = true;
                    }

                    dataGridView.Rows[dataGridView.Rows.Count - 1].Cells[12].ReadOnly = true;
                    dataGridView.Rows[dataGridView.Rows.Count - 1].Cells[13].ReadOnly = true;
                }
            }
            // Rows are ordered by the record ID in column 0.
            dataGridView.Sort(dataGridView.Columns[0], ListSortDirection.Ascending);

            // Reached only after a non-null load; this is what switches on the filter, picker and
            // grid handlers.
            mIgnoreEvents = false;
        }

        /// <summary>
        /// Clones by serialising with DataContractSerializer into memory and reading the result
        /// back, so the copy shares no objects with the input. T must be serialisable by that
        /// serializer.
        /// </summary>
        private static T DeepCopy<T>(T item)
        {
            System.Runtime.Serialization.DataContractSerializer serializer = new System.Runtime.Serialization.DataContractSerializer(typeof(T));
            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            serializer.WriteObject(stream, item);
            stream.Seek(0, System.IO.SeekOrigin.Begin);
            T result = (T)serializer.ReadObject(stream);
            stream.Close();
            return result;
        }

        /// <summary>
        /// Turns a clock cell value into a DateTime. Picker edits store DateTime values directly.
        /// Rows from LoadList hold text in the dd/MM/yyyy HH:mm:ss format, which is parsed exactly
        /// with the invariant culture. Anything else falls back to Convert.ToDateTime under the
        /// current culture.
        /// </summary>
        private static DateTime CellToDateTime(object value)
        {
            DateTime parsed;
            if (value is DateTime)
                return (DateTime)value;
            if (value != null && DateTime.TryParseExact(value.ToString(), "dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out parsed))
                return parsed;
            return Convert.ToDateTime(value);
        }

        /// <summary>
        /// Saves the ticked rows. It works on a deep copy of mTAAUsers so the originals stay as the
        /// baseline, copies each ticked row's clock and rate cells into its copy, and asks for
        /// confirmation. It then fills the audit fields by comparing copy with original, saves each
        /// record, logs an activity for each successful save, and closes the form.
        /// </summary>
        private void ClockOutButton_Click(object sender, EventArgs e)
        {
            if (mTAAUsers == null || mTAAUsers.Count <= 0)
                return;
            
            List<string> changedusernames = new List<string>();
            List<TimeAndAttendance> changedUserList = new List<TimeAndAttendance>();

            mTAAUsers = mTAAUsers.OrderBy(t => t.TimeAndAttendanceID).ToList();
            // The copy is what gets edited and saved; mTAAUsers stays untouched, so later steps
            // can tell which fields changed.
            List<TimeAndAttendance> copymTAAUsers = DeepCopy(mTAAUsers);

            // Each grid row is matched to its copy by both record ID and user ID, compared as
            // strings. Only ticked rows are taken, and break stops at the first match.
            for (int i = 0; i < dataGridView.Rows.Count; i++)
            {
                foreach (TimeAndAttendance d in copymTAAUsers)
                {
                    if (dataGridView.Rows[i].Cells[0].Value.ToString() == d.TimeAndAttendanceID.ToString())
                    {
                        if (dataGridView.Rows[i].Cells[1].Value.ToString() == d.UserID.ToString())
                        {
                            if (Convert.ToBoolean(dataGridView.Rows[i].Cells[2].Value))
                            {
                                SdlUser loggeduser = SdlCache.GetUserFromUserID(Convert.ToInt32(dataGridView.Rows[i].Cells[1].Value.ToString()));
                                changedusernames.Add(loggeduser.Firstname + " " + loggeduser.Lastname);

                                d.DateTimeClockin = CellToDateTime(dataGridView.Rows[i].Cells[4].Value);
                                // The clock-out cell is read only for a closed shift here. For an
                                // open shift the copy keeps MaxValue, so the confirmation step can
                                // recognise that a clock-out is being added.
                                if (dataGridView.Rows[i].Cells[5].Value.ToString() != "" && d.DateTimeClockout != SqlDateTime.MaxValue )
                                    d.DateTimeClockout = CellToDateTime(dataGridView.Rows[i].Cells[5].Value);

                                // Cell 12 holds the rate as formatted text and is read-only, so
                                // this normally restores the loaded rate.
                                d.Rate= Convert.ToDecimal(dataGridView.Rows[i].Cells[12].Value);

                                changedUserList.Add(d);
                                break;
                            }

                        }

                    }

                }
            }


            if (changedUserList.Count > 0)
            {
                string usernames = "";
                foreach (string username in changedusernames)
                {
                    // Each name is followed by a comma and a newline, including the last.
                    usernames += username + ",\n";
                }
                // The default button is No, so pressing Enter cancels; any answer but Yes saves
                // nothing.
                if (MessageBox.Show(this, "The following user(s) " + usernames + " clock in/out times has been changed. Continue?",
                    "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2)
                    != DialogResult.Yes)
                    return;

                // For each edited copy, the matching original and then the matching grid row are
                // found again by record ID and user ID.
                foreach (TimeAndAttendance taa in changedUserList)
                {
                    foreach (TimeAndAttendance mtm in mTAAUsers)
                    {
                        if (mtm.TimeAndAttendanceID == taa.TimeAndAttendanceID && mtm.UserID == taa.UserID)
                        {
                            for (int i = 0; i < dataGridView.Rows.Count; i++)
                            {
                                if (dataGridView.Rows[i].Cells[0].Value.ToString() == taa.TimeAndAttendanceID.ToString())
                                {
                                    if (dataGridView.Rows[i].Cells[1].Value.ToString() == taa.UserID.ToString())
                                    {
                                        // A changed clock-in records the active user as changer
                                        // and keeps the very first pre-edit time.
                                        // OriginalClockInDate is filled only while it is still
                                        // MinValue, so repeated edits do not overwrite it.
                                        if (taa.DateTimeClockin != mtm.DateTimeClockin)
                                        {
                                            if (taa.OriginalClockInDate == SqlDateTime.MinValue == true)
                                                taa.OriginalClockInDate = mtm.DateTimeClockin;

                                            taa.ChangedClockInUserID = SdlCache.ActiveUserID;
                                        }
                                        else
                                        {
                                            // When the clock-in time is unchanged, the changer is
                                            // only replaced if the copy's changer ID already
                                            // differs from the original's.
                                            if (taa.ChangedClockInUserID != mtm.ChangedClockInUserID)
                                                taa.ChangedClockInUserID = SdlCache.ActiveUserID;
                                        }

                                        // An open shift with a clock-out now entered is being
                                        // closed. The entered time becomes the clock-out,
                                        // OriginalClockOutDate is set to the current time, and the
                                        // active user becomes the clock-out user.
                                        if (dataGridView.Rows[i].Cells[5].Value.ToString() != "" && taa.DateTimeClockout == SqlDateTime.MaxValue == true)
                                        {
                                            taa.DateTimeClockout = Convert.ToDateTime(dataGridView.Rows[i].Cells[5].Value);
                                            taa.OriginalClockOutDate = DateTime.Now;
                                            taa.ClockOutUserID = SdlCache.ActiveUserID;

                                            // If the user still has unclosed rows in SdPOSTabs, an
                                            // error is shown and continue skips the save and the
                                            // activity entry for this record. The edits already
                                            // made to the copy are not stored.
                                            if (SdlDB.DBServer.CountRows("SdPOSTabs", "WHERE UserID=" + SdlDB.SQLSetIdParm(taa.UserID) + " AND Closed=" + SdlDB.SQLBoolean(false)) > 0)
                                            {
                                                MessageBox.Show(this, SdlCache.GetUserFirstLastName(taa.UserID) + " has open tables in POS.\n" +
                                                "Please close the tables before Clocking out.", "Semper",
                                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                                                continue;
                                            }

                                        }
                                        else
                                        {
                                            // For a shift that was already closed, an altered
                                            // clock-out stores the pre-edit time as
                                            // OriginalClockOutDate and records the changer. This
                                            // happens only the first time, while
                                            // OriginalClockOutDate is still MaxValue.
                                            if (taa.DateTimeClockout != mtm.DateTimeClockout && taa.OriginalClockOutDate == SqlDateTime.MaxValue == true)
                                            {
                                                taa.OriginalClockOutDate = mtm.DateTimeClockout;
                                                taa.ChangedClockOutUserID = SdlCache.ActiveUserID;
                                            }
                                            else
                                            {
                                                if (taa.ChangedClockOutUserID != mtm.ChangedClockOutUserID)
                                                    taa.ChangedClockOutUserID = SdlCache.ActiveUserID;
                                            }
                                        }

                                        // The activity entry is written only when the save reports
                                        // success.
                                        if (SdlDB.DBServer.SaveUserTimeAndAttendance(taa, true))
                                        {
                                            SdlDB.DBServer.AddActivity(SdlCache.GetUserFirstLastName(SdlCache.ActiveUserID) 
                                                + " changed Time & Attendance Clockin/out times for " 
                                                + SdlCache.GetUserFirstLastName(taa.UserID), 
                                                Enums.ActivityCategory.Administration, SdlCache.ActiveUserID, SdlCache.ActiveUserID);
                                        }
                                        // Once the matching row is handled, this break leaves the
                                        // row loop, and the break below stops the search through
                                        // the originals.
                                        break;
                                    }
                                }
                                
                            }
                            break;
                        }
                    }
                }

                // The form closes after the loop whatever the results of the individual saves
                // were.
                Close();
            }
            else
            {
                // Reached when no ticked row matched a loaded record.
                MessageBox.Show(this, "No users selected.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// The filter combo and both date pickers reload the whole list, but only once the first
        /// load has cleared mIgnoreEvents.
        /// </summary>
        private void usersComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (mIgnoreEvents)
                return;
            LoadList();
        }

        /// <summary>
        /// Reloads when the calendar drop-down closes, not on each value change of the picker.
        /// </summary>
        private void startDatePicker_CloseUp(object sender, EventArgs e)
        {
            if (mIgnoreEvents)
                return;
            LoadList();
        }

        private void endDatePicker_CloseUp(object sender, EventArgs e)
        {
            if (mIgnoreEvents)
                return;
            LoadList();
        }
        
        /// <summary>
        /// Hides both pickers first. A click on a clock cell positions the matching picker over
        /// that cell and loads the cell text into it. A click on the tick box toggles it and
        /// enables Save when any row is ticked.
        /// </summary>
        private void dataGridView_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (mIgnoreEvents)
                return;
                
            dtp.Visible = false;
            dtp1.Visible = false;


            if (dataGridView.Rows == null || dataGridView.Rows.Count <= 0)
                return;

            // Header clicks arrive with RowIndex -1 and are ignored.
            if (e.RowIndex < 0)
                return;

            string userOnRow = dataGridView.Rows[e.RowIndex].Cells[1].Value.ToString();


                // The pickers are enabled only when the clicked row is ticked, so times can be
                // edited only on rows chosen for saving.
                if (dataGridView.Columns[e.ColumnIndex].Name == "clockIn" || dataGridView.Columns[e.ColumnIndex].Name == "clockOut")
                {
                    for (int i = 0; i < dataGridView.Rows.Count; i++)
                    {
                        if (i == e.RowIndex)
                        {
                            if (!Convert.ToBoolean(dataGridView.Rows[i].Cells[2].Value))
                            {
                                dtp.Enabled = false;
                                dtp1.Enabled = false;
                            }
                            else
                            {
                                dtp.Enabled = true;
                                dtp1.Enabled = true;
                            }
                        }
                    }
                }
                else if (dataGridView.Columns[e.ColumnIndex].Name == "checkbox" && SdlCache.ActiveUserMayExecute(714))
                {
                    // userCount goes down by one for each unticked row, and a newly ticked row
                    // adds one and ends the loop. With three rows, ticking row 1 when none are
                    // ticked gives -1 then +1 = 0, while unticking the only ticked row gives -3.
                    // Save is enabled when the result is above minus the row count, which happens
                    // exactly when at least one row is ticked.
                    int userCount = 0;
                    for (int i = 0; i < dataGridView.Rows.Count; i++)
                    {
                        DataGridView dg = (DataGridView)sender;
                        DataGridViewCell cell = dg[e.ColumnIndex, e.RowIndex];
                        bool value = false;

                        if (e.RowIndex == i)
                        {
                            // The handler flips the stored value itself; a null or empty cell
                            // becomes false.
                            if (cell.Value != null && !string.IsNullOrEmpty(cell.Value.ToString()))
                            {
                                value = !Convert.ToBoolean(cell.Value);
                            }

                            if(value)
                            {
                                dg.Rows[i].Cells[2].Value = true;
                                userCount++;
                                break;
                            }
                            else
                            {
                                dg.Rows[i].Cells[2].Value = false;
                            }
                        }

                        if (!Convert.ToBoolean(dg.Rows[i].Cells[2].Value))
                        {
                            userCount--;
                        }
                    }
                    int value2 = (dataGridView.Rows.Count * -1);
                    if(userCount > value2)
                    {
                        ClockOutButton.Enabled = true;
                    }
                    else
                    {
                        ClockOutButton.Enabled = false;
                    }
                }

            

            // Without ActiveUserMayExecute(715), the picker is still shown over the cell so the
            // full time can be read, but it is always disabled.
            if (!SdlCache.ActiveUserMayExecute(715))
            {
                if (dataGridView.Columns[e.ColumnIndex].Name == "clockOut" && dataGridView.Rows[e.RowIndex].Cells[1].Value.ToString() == userOnRow)
                {
                    rectangle = dataGridView.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, true);
                    dtp1.Size = new Size(rectangle.Width, rectangle.Height);
                    dtp1.Location = new Point(rectangle.X, rectangle.Y);
                    dtp1.Visible = true;
                    dtp1.Enabled = false;
                    // TextChanged is detached while the cell text is loaded, so loading does not
                    // write back into the cell or recompute total time. The handler is reattached
                    // afterwards.
                    dtp1.TextChanged -= new EventHandler(dtp1_TextChange);
                    dtp1.Text = dataGridView.Rows[e.RowIndex].Cells[5].Value.ToString();
                    dtp1.TextChanged += new EventHandler(dtp1_TextChange);
                }
                if (dataGridView.Columns[e.ColumnIndex].Name == "clockIn" && dataGridView.Rows[e.RowIndex].Cells[1].Value.ToString() == userOnRow)
                {
                    rectangle = dataGridView.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, true);
                    dtp.Size = new Size(rectangle.Width, rectangle.Height);
                    dtp.Location = new Point(rectangle.X, rectangle.Y);
                    dtp.Visible = true;
                    dtp.Enabled = false;
                    dtp.TextChanged -= new EventHandler(dtp_TextChange);
                    dtp.Text = dataGridView.Rows[e.RowIndex].Cells[4].Value.ToString();
                    dtp.TextChanged += new EventHandler(dtp_TextChange);
                }
            }
            else
            {
                // With 715 granted, each picker keeps the enabled state chosen above from the
                // row's tick.
                if (dataGridView.Columns[e.ColumnIndex].Name == "clockOut")
                {
                    rectangle = dataGridView.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, true);
                    dtp1.Size = new Size(rectangle.Width, rectangle.Height);
                    dtp1.Location = new Point(rectangle.X, rectangle.Y);
                    dtp1.Visible = true;
                    dtp1.TextChanged -= new EventHandler(dtp1_TextChange);
                    dtp1.Text = dataGridView.Rows[e.RowIndex].Cells[5].Value.ToString();
                    dtp1.TextChanged += new EventHandler(dtp1_TextChange);
                }
                if (dataGridView.Columns[e.ColumnIndex].Name == "clockIn")
                {
                    rectangle = dataGridView.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, true);
                    dtp.Size = new Size(rectangle.Width, rectangle.Height);
                    dtp.Location = new Point(rectangle.X, rectangle.Y);
                    dtp.Visible = true;
                    dtp.TextChanged -= new EventHandler(dtp_TextChange);
                    dtp.Text = dataGridView.Rows[e.RowIndex].Cells[4].Value.ToString();
                    dtp.TextChanged += new EventHandler(dtp_TextChange);
                }
            }
        }

        /// <summary>
        /// Runs when the clock-out picker changes. It writes the value into the current cell, pulls
        /// the clock-in back if it would be later than the clock-out, and recomputes column 6. It
        /// relies on the current cell being the clock-out cell last clicked.
        /// </summary>
        private void dtp1_TextChange(object sender, EventArgs e)
        {
            if (mIgnoreEvents)
                return;
            DateTime dclockin = Convert.ToDateTime(dataGridView.CurrentRow.Cells[4].Value);
            DateTime dregulateout = dtp1.Value;
            // Keeps the span non-negative. For example, with clock-in 17:00, a new clock-out of
            // 16:00 sets clock-in to 16:00 as well, and total time becomes 0 H, 0 M.
            if (dregulateout < dclockin)
            {
                dtp.Value = dregulateout;
                dataGridView.CurrentRow.Cells[4].Value = dtp.Value;
            }

            DateTime clockout = dtp1.Value;
            dataGridView.CurrentCell.Value = dtp1.Value;
            string totalTime = "";
                // Hours include whole days and are formatted the same way as in LoadList.
                TimeSpan totaltime = clockout != SqlDateTime.MaxValue == true ? clockout - Convert.ToDateTime(dataGridView.CurrentRow.Cells[4].Value) : DateTime.Now - dclockin;
                int days = 0;
                if (totaltime.Days > 0)
                    days = totaltime.Days * 24;
                int totalhours = 0;
                totalhours = totaltime.Hours + days;
                totalTime = string.Format("{0} H, {1} M", totalhours, totaltime.Minutes);
                dataGridView.CurrentRow.Cells[6].Value = totalTime;
            
        }

        /// <summary>
        /// Counterpart for the clock-in picker. It writes into the current cell, pushes the
        /// clock-out forward when clock-in passes it, and recomputes column 6. With no clock-out,
        /// the shift is measured up to now.
        /// </summary>
        private void dtp_TextChange(object sender, EventArgs e)
        {
            if (mIgnoreEvents)
                return;

            DateTime clockin = dtp.Value;
            DateTime clockout;
            string totalTime;
            // An empty clock-out cell marks an open shift.
            if (dataGridView.CurrentRow.Cells[5].Value != null && dataGridView.CurrentRow.Cells[5].Value.ToString() != "")
            {
                DateTime dregulateout = Convert.ToDateTime(dataGridView.CurrentRow.Cells[5].Value);
                if (clockin > dregulateout)
                {
                    dtp1.Value = clockin;
                    dataGridView.CurrentRow.Cells[5].Value = dtp1.Value;
                }
                clockout = Convert.ToDateTime(dataGridView.CurrentRow.Cells[5].Value);
                dataGridView.CurrentCell.Value = dtp.Value;
            }
            else
            {
                dataGridView.CurrentCell.Value = dtp.Value;
                clockout = DateTime.Now;
            }
            totalTime = "";
                TimeSpan totaltime = clockout != SqlDateTime.MaxValue == true ? clockout - dtp.Value : DateTime.Now - clockin;
                int days = 0;
                if (totaltime.Days > 0)
                    days = totaltime.Days * 24;
                int totalhours = 0;
                totalhours = totaltime.Hours + days;
                totalTime = string.Format("{0} H, {1} M", totalhours, totaltime.Minutes);
                dataGridView.CurrentRow.Cells[6].Value = totalTime;
            
        }

        /// <summary>
        /// Only the spreadsheet report exists; nothing happens before the first load or when the
        /// Excel option is not the one checked.
        /// </summary>
        private void GenerateReportButton_Click(object sender, EventArgs e)
        {
            if (mIgnoreEvents)
                return;
            if (!pdfRadio.Checked && ExcelRadioButton.Checked)
                DoExcelReport();
        }

        /// <summary>
        /// Writes the records in mTAAUsers into a new sheet and shows it. The sheet has a title
        /// block, a bold header of eleven columns, and rows grouped by user and ordered by
        /// clock-in. A bold subtotal row with total time and total wage follows each user's group.
        /// </summary>
        private void DoExcelReport()
        {
            Cursor savedCursor = Cursor;
            Cursor = Cursors.WaitCursor;

            mExcelView = new DorraVan.FennolioExcelApplication1("Time & Attendance");
            List<TimeAndAttendance> mtaa = mTAAUsers;
            SdlUser cuserrow = null;

            decimal thearate = 0;
            
            int colIdx = 1;
            int rowIdx = 1;
            
            try
            {
                if (mtaa == null || mtaa.Count <= 0)
                {
                    Cursor = savedCursor;
                    MessageBox.Show("No data to display", "", MessageBoxButtons.OK);
                    return;
                }

                // Rows 1 to 3 hold the venue, the date range and the generation time, and row 5
                // the description. rowIdx skips blank rows 4 and 6, so the header lands on row 7.
                mExcelView.setCellValue(rowIdx++, colIdx, SdlCache.ActiveVenueName);
                mExcelView.setCellValue(rowIdx++, colIdx, "Time & Attendance Report from " + startDatePicker.Value.ToString("dd/MM/yyyy") + " to " + endDatePicker.Value.ToString("dd/MM/yyyy"));
                mExcelView.setCellValue(rowIdx++, colIdx, "Generated on " + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"));
                rowIdx++;
                mExcelView.setCellValue(rowIdx++, colIdx, "This report lists all clocked in/out info for users within the selected dates.");
                rowIdx++;

                mExcelView.setRowFontBold(rowIdx);

                // Each header step sets width, font size and alignment for its column before
                // advancing colIdx; date columns also get a display format.
                mExcelView.setColWidth(colIdx, 25);
                mExcelView.setColFontSize(colIdx, 8);
                mExcelView.setColAlignment(colIdx, System.Windows.Forms.HorizontalAlignment.Left);
                mExcelView.setCellValue(rowIdx, colIdx++, "Employee Name");

                mExcelView.setColWidth(colIdx, 25);
                mExcelView.setColFontSize(colIdx, 8);
                mExcelView.setColAlignment(colIdx, System.Windows.Forms.HorizontalAlignment.Left);
                mExcelView.setCellValue(rowIdx, colIdx, "Clock In");
                mExcelView.setColFormat(colIdx++, "MM/dd/yyyy HH:mm:ss");

                mExcelView.setColWidth(colIdx, 25);
                mExcelView.setColFontSize(colIdx, 8);
                mExcelView.setColAlignment(colIdx, System.Windows.Forms.HorizontalAlignment.Left);
                mExcelView.setCellValue(rowIdx, colIdx, "Clock Out");
                mExcelView.setColFormat(colIdx++, "MM/dd/yyyy HH:mm:ss");

                mExcelView.setColWidth(colIdx, 25);
                mExcelView.setColFontSize(colIdx, 8);
                mExcelView.setColAlignment(colIdx, System.Windows.Forms.HorizontalAlignment.Center);
                mExcelView.setCellValue(rowIdx, colIdx++, "Total Time");

                mExcelView.setColWidth(colIdx, 25);
                mExcelView.setColFontSize(colIdx, 8);
                mExcelView.setColAlignment(colIdx, System.Windows.Forms.HorizontalAlignment.Left);
                mExcelView.setCellValue(rowIdx, colIdx++, "Clock Out User");

                mExcelView.setColWidth(colIdx, 25);
                mExcelView.setColFontSize(colIdx, 8);
                mExcelView.setColAlignment(colIdx, System.Windows.Forms.HorizontalAlignment.Left);
                mExcelView.setCellValue(rowIdx, colIdx, "Original Clock In");
                mExcelView.setColFormat(colIdx++, "MM/dd/yyyy HH:mm:ss");

                mExcelView.setColWidth(colIdx, 25);
                mExcelView.setColFontSize(colIdx, 8);
                mExcelView.setColAlignment(colIdx, System.Windows.Forms.HorizontalAlignment.Left);
                mExcelView.setCellValue(rowIdx, colIdx, "Original Clock Out");
                mExcelView.setColFormat(colIdx++, "MM/dd/yyyy HH:mm:ss");

                mExcelView.setColWidth(colIdx, 25);
                mExcelView.setColFontSize(colIdx, 8);
                mExcelView.setColAlignment(colIdx, System.Windows.Forms.HorizontalAlignment.Left);
                mExcelView.setCellValue(rowIdx, colIdx++, "Changed Clock In User");

                mExcelView.setColWidth(colIdx, 25);
                mExcelView.setColFontSize(colIdx, 8);
                mExcelView.setColAlignment(colIdx, System.Windows.Forms.HorizontalAlignment.Left);
                mExcelView.setCellValue(rowIdx, colIdx++, "Changed Clock Out User");

                mExcelView.setColWidth(colIdx, 20);
                mExcelView.setColFontSize(colIdx, 8);
                mExcelView.setColAlignment(colIdx, System.Windows.Forms.HorizontalAlignment.Right);
                mExcelView.setCellValue(rowIdx, colIdx++, "Rate Per Hour");

                mExcelView.setColWidth(colIdx, 20);
                mExcelView.setColFontSize(colIdx, 8);
                mExcelView.setColAlignment(colIdx, System.Windows.Forms.HorizontalAlignment.Right);
                mExcelView.setCellValue(rowIdx, colIdx++, "Total Wage");

                // Sorting by user, then clock-in, makes each user's rows contiguous, which the
                // group break below relies on.
                mtaa = mtaa.OrderBy(U => U.UserID).ThenBy(U => U.DateTimeClockin).ToList();
                // Running state for a user group: tUserID is the current user, totalhours and
                // totalminutes form the time subtotal, and tharate is the wage subtotal.
                int tUserID = -1;
                int totalhours = 0;
                int totalminutes = 0;
                // totalmin and totalWage are the columns of the subtotal labels; each value goes
                // one column to the right. The defaults equal what every data row sets: after
                // three cells colIdx is 4, so totalmin is 3, and the rate column gives totalWage
                // 10. The values therefore land under Total Time and Total Wage.
                int totalmin = 3;
                int totalWage = 10;
                decimal tharate = 0;

                foreach (TimeAndAttendance column in mtaa)
                {
                    colIdx = 1;
                    thearate = 0;
                    rowIdx++;
                    // A new group starts at the first record, on a change of user, or when the
                    // previous user lookup returned null.
                    if (tUserID <= 0 || tUserID != column.UserID || cuserrow == null)
                    {
                        // Closes the previous group. Its subtotal goes on the row just advanced
                        // to, and two more increments leave one blank row before the next user's
                        // first row.
                        if (tUserID > 0)
                        {
                            // Minutes are carried into hours. For example, 45 + 30 = 75 minutes
                            // becomes 1 more hour and 15 minutes.
                            while (totalminutes >= 60)
                            {
                                totalminutes = totalminutes - 60;
                                totalhours = totalhours + 1;
                            }
                            mExcelView.setRowFontBold(rowIdx);
                            mExcelView.setCellAlignment(rowIdx, totalmin, System.Windows.Forms.HorizontalAlignment.Right);
                            mExcelView.setCellValue(rowIdx, totalmin, "Total Time");
                            mExcelView.setCellValue(rowIdx, totalmin + 1, string.Format("{0} hours, {1} minutes", totalhours, totalminutes));

                            mExcelView.setCellValue(rowIdx, totalWage, "Total Wage");
                            mExcelView.setCellValue(rowIdx, totalWage + 1, (tharate == 0 ? "" : SdlCache.ActiveVenueCurrencySymbol + tharate.ToString("0.00")));

                            rowIdx++;
                            rowIdx++;
                        }

                        tharate = 0;
                        int initialize = 0;
                        totalminutes = initialize;
                        totalhours = initialize;
                        tUserID = column.UserID;
                        // The user record is loaded once per group and supplies the display name
                        // for every row of that group.
                        cuserrow = SdlDB.DBServer.LoadUser(column.UserID);
                    }
                    mExcelView.setCellValue(rowIdx, colIdx++, SdlCache.DisplayName(cuserrow));
                    mExcelView.setCellValue(rowIdx, colIdx++, column.DateTimeClockin.ToString());
                    mExcelView.setCellValue(rowIdx, colIdx++, column.DateTimeClockout == SqlDateTime.MaxValue == true ? string.Empty : column.DateTimeClockout.ToString());
                    //Total Time        

                    string totaltimetext = "";
                    TimeSpan totaltime = column.DateTimeClockout == SqlDateTime.MaxValue == true ? DateTime.Now - column.DateTimeClockin : column.DateTimeClockout - column.DateTimeClockin;

                    // Shift text counts whole days as hours, and a zero-length shift shows as
                    // blank.
                    totaltimetext = ((int)totaltime.TotalHours == 0 && totaltime.Minutes == 0) ? "" :
            string.Format("{0} hours, {1} minutes", (int)totaltime.TotalHours, totaltime.Minutes);

                    // Subtotals add up whole hours, days included, and minutes. The wage below
                    // includes them too.
                    totalhours = totalhours + (int)totaltime.TotalHours;
                    totalminutes = totalminutes + totaltime.Minutes;

                    // The shift wage uses the same hours-and-minutes formula as the grid and
                    // applies only to closed shifts with a positive rate.
                    int nDays = 0;
                    if (totaltime.Days > 0)
                        nDays = totaltime.Days * 24;
                    int nHours = 0;
                    nHours = totaltime.Hours + nDays;

                    if (column.Rate > 0 && column.Rate.ToString() != "" && column.DateTimeClockout != SqlDateTime.MaxValue)
                        thearate = ((decimal)(nHours * 60 + totaltime.Minutes) / 60) * column.Rate;

                    totalmin = colIdx - 1;

                    mExcelView.setCellValue(rowIdx, colIdx++, totaltimetext);
                    mExcelView.setCellValue(rowIdx, colIdx++, SdlCache.GetUserFirstLastName(column.ClockOutUserID));
                    mExcelView.setCellValue(rowIdx, colIdx++, column.OriginalClockInDate == SqlDateTime.MinValue == true ? string.Empty : column.OriginalClockInDate.ToString());
                    mExcelView.setCellValue(rowIdx, colIdx++, column.OriginalClockOutDate == SqlDateTime.MaxValue == true ? string.Empty : column.OriginalClockOutDate.ToString());
                    mExcelView.setCellValue(rowIdx, colIdx++, SdlCache.GetUserFirstLastName(column.ChangedClockInUserID));
                    mExcelView.setCellValue(rowIdx, colIdx++, SdlCache.GetUserFirstLastName(column.ChangedClockOutUserID));
                    mExcelView.setColAlignment(colIdx, System.Windows.Forms.HorizontalAlignment.Right);
                    mExcelView.setCellValue(rowIdx, colIdx++, column.Rate.ToString() == "" ? string.Empty : (SdlCache.ActiveVenueCurrencySymbol + column.Rate.ToString("0.00")));
                    mExcelView.setColAlignment(colIdx, System.Windows.Forms.HorizontalAlignment.Right);
                    totalWage = colIdx - 1;

                    // Each shift's wage is added to the user's subtotal before it is written.
                    tharate = tharate + thearate;
                    mExcelView.setCellValue(rowIdx, colIdx++, thearate == 0 ? "" : SdlCache.ActiveVenueCurrencySymbol + thearate.ToString("0.00"));
                }

                // The last group has no following user to trigger its subtotal, so the subtotal is
                // written here, one row below its final shift.
                if (tUserID > 0)
                {
                    rowIdx++;
                    while (totalminutes >= 60)
                    {
                        totalminutes = totalminutes - 60;
                        totalhours = totalhours + 1;
                    }

                    mExcelView.setRowFontBold(rowIdx);
                    mExcelView.setCellAlignment(rowIdx, totalmin, System.Windows.Forms.HorizontalAlignment.Right);
                    mExcelView.setCellValue(rowIdx, totalmin, "Total Time");
                    mExcelView.setCellValue(rowIdx, totalmin + 1, string.Format("{0} hours, {1} minutes", totalhours, totalminutes));

                    mExcelView.setCellValue(rowIdx, totalWage, "Total Wage");
                    mExcelView.setCellValue(rowIdx, totalWage + 1, (tharate == 0 ? "" : SdlCache.ActiveVenueCurrencySymbol + tharate.ToString("0.00")));
                }

                mExcelView.showExcel();

                Cursor = savedCursor;
            }
            catch (Exception ex)
            {
                // Any failure is rethrown wrapped, with the same message.
                throw new Exception(ex.Message, ex);
            }
        }
        private void dataGridView_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            // The pickers follow the clock cells of the row being edited (the current cell's row).
            int row = dataGridView.CurrentCell == null ? -1 : dataGridView.CurrentCell.RowIndex;
            if (row >= 0)
            {
                // Columns 4 and 5 are the clock-in and clock-out cells, so both pickers are
                // resized and moved to stay aligned after a column is resized.
                rectangle = dataGridView.GetCellDisplayRectangle(4, row, true);
                dtp.Size = new Size(rectangle.Width, rectangle.Height);
                dtp.Location = new Point(rectangle.X, rectangle.Y);

                rectangle = dataGridView.GetCellDisplayRectangle(5, row, true);
                dtp1.Size = new Size(rectangle.Width, rectangle.Height);
                dtp1.Location = new Point(rectangle.X, rectangle.Y);

            }
               
        }
        private void closeButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void FennolioTimeAndAttendance_Load(object sender, EventArgs e)
        {
            // The form closes right after loading when ActiveUserMayExecute(716, this) fails.
            if (!SdlCache.ActiveUserMayExecute(716, this))
                Close();
        }

        /// <summary>
        /// Repositions both pickers from columns 4 and 5 on every scroll. Each pass overwrites the
        /// previous one, so the pickers end over the last row's cells.
        /// </summary>
        private void dataGridView_Scroll(object sender, ScrollEventArgs e)
        {
            for (int row = 0; row < dataGridView.Rows.Count; row++)
            {
                rectangle = dataGridView.GetCellDisplayRectangle(4, row, true);
                dtp.Size = new Size(rectangle.Width, rectangle.Height);
                dtp.Location = new Point(rectangle.X, rectangle.Y);

                rectangle = dataGridView.GetCellDisplayRectangle(5, row, true);
                dtp1.Size = new Size(rectangle.Width, rectangle.Height);
                dtp1.Location = new Point(rectangle.X, rectangle.Y);

            }

        }
    }
}
