/*
 * Lists guest comments from GuestOnlineComments in a grid, lets staff mark selected ones actioned
 * or turn one into a note, and can switch to a historic view limited by a date range. The
 * constructor and every control handler funnel into loadMessages, which clears the grid and
 * rebuilds it, storing each comment ID in the row Tag and the reservation in a hidden column. The
 * buttons read those Tags back, updateActionedBy writes the actioned state and then reloads. The
 * shared flag mSkipLoad lets the checkbox handler set both pickers without triggering a reload per
 * step. Double-clicking a row raises the static openResFunc event with that row's reservation ID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using BelraBex;
using static BelraBex.Structs;
using SharedUtils;

namespace WelroVex {
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    public class GuestOnlineService : FormTemplate {
        /// <summary>
        /// Being static, the event is shared by every instance of this form, so one subscriber
        /// receives double-clicks from all of them; with no subscriber a double-click does nothing.
        /// </summary>
        public delegate void openRes(int pReservationID);
        public static event openRes openResFunc;

        /// <summary>
        /// While mSkipLoad is true, loadMessages returns at once; it is raised only around
        /// programmatic picker changes.
        /// </summary>
        private DataGridView DataGridView; private bool mSkipLoad;
        public GuestOnlineService() { InitializeComponent();
            // Without SdlDB.Active the form is left with its controls built but no rows and the
            // pickers' default state.
            if (!SdlDB.Active) {
                return; // if  No DataBase Connection
            }
            // The checkbox is already unchecked by default, so this assignment raises no
            // CheckedChanged and the one explicit loadMessages below is the only initial load.
            ViewHistoricCbx.Checked = fromDateTimePicker.Enabled = ToDateTimePicker.Enabled = false;
            mSkipLoad = false;
            loadMessages();
        }
        /// <summary>
        /// Active view shows every active comment regardless of date; historic view shows only
        /// inactive, actioned comments created inside the picker range.
        /// </summary>
        private void loadMessages() {
            if (mSkipLoad) {
                return;
            }
            DataGridView.Rows.Clear();
            string whereClause = " IsActive=" + SdlDB.SQLBoolean(true);
            if (ViewHistoricCbx.Checked) {
                whereClause = " IsActive=" + SdlDB.SQLBoolean(false) +
                              " AND ActionedByUserID IS NOT NULL AND DateCreated >= @startDate " +
                              " AND DateCreated < @endDate";
            }
            // The loop below reads fields by position (r[0] to r[6]), so the column order in this
            // SELECT must stay as written.
            string strSql = "SELECT CommentID, ContactID, ReservationID, DateCreated, Comments, " +
                            "ActionedByUserID, ActionedDate " +
                            " FROM GuestOnlineComments " +
                            " WHERE " + whereClause;
            // Both parameters are always passed, even when the active-only clause does not use
            // them. The end date is midnight after the To day, so rows created at any time on that
            // day fall inside the range.
            var dbParams = new List<DBParam>() {
                        new DBParam() {
                            DBType = DbType.DateTime,
                            Name = "@startDate",
                            Value = fromDateTimePicker.Value.Date
                        }
                        ,new DBParam() {
                            DBType = DbType.DateTime,
                            Name = "@endDate",
                            Value = ToDateTimePicker.Value.Date.AddDays(1)
                        }
                    };

            DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(strSql, dbParams));
            // The grid was cleared above, so an empty result leaves an empty grid.
            if(dt.Rows.Count <= 0) {
                return; // if no record
            }
            // Rows are skipped silently when the comment ID is negative, the contact is not in the
            // cache, or the reservation ID is zero or less; a comment ID of zero is still kept.
            foreach (DataRow r in dt.Rows) {
                int commentID = SdlDB.SQLGetId(r[0]);
                if(commentID < 0) {
                    continue;
                }
                SdlContact sdlContact = SdlCache.GetContact(SdlDB.SQLGetId(r[1]));
                if(sdlContact == null) {
                    continue; // if no Guest
                }
                int reservationID = SdlDB.SQLGetId(r[2]);
                if(reservationID <= 0) {
                    continue; // if no reservation
                }
                // The room text is built from the product booked on the reservation, with the
                // reservation number shown as the folio.
                SdhProduct sdhProduct = SdlCache.GetProduct(SdlDB.DBServer.GetReservationProductID(reservationID));
                DateTime DT_Notified = SdlDB.SQLGetDateTime(r[3]);
                string message = SdlDB.SQLGetString(r[4]);
                int actionedBy = SdlDB.SQLGetId(r[5]);
                // Open comments measure from creation to now; actioned comments with a real
                // actioned date measure creation to action instead, e.g. created 10:00 and
                // actioned 14:30 the same day gives "0d 04:30:00".
                TimeSpan elapsedTimeSince = System.DateTime.Now.Subtract(DT_Notified);
                if(actionedBy > 0) {
                    DateTime actionedDate = SdlDB.SQLGetDateTime(r[6]);
                    if(actionedDate != System.Data.SqlTypes.SqlDateTime.MinValue.Value) {
                        elapsedTimeSince = actionedDate.Subtract(DT_Notified);
                    }
                }
                DataGridView.Rows.Add();
                // The Tag holds the comment ID, which getSelectedCommentIDs and
                // ConvertToNoteBtn_Click read back; the hidden ReservationID cell is what the
                // double-click handler reads.
                DataGridView.Rows[DataGridView.Rows.Count - 1].Tag = commentID;
                DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[this.ReservationID.Index].Value = reservationID;
                DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[GuestName.Index].Value = sdlContact.Firstname;
                DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[GuestLastname.Index].Value = sdlContact.Lastname;
                DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[Room.Index].Value =
                    sdhProduct.Name + " - " + sdhProduct.Description + " (Folio: " + reservationID + ")";
                DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[this.DateTime.Index].Value = DT_Notified;
                DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[Message.Index].Value = message;
                DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[TimeDelay.Index].Value =
                    elapsedTimeSince.ToString("d\\d\\ hh\\:mm\\:ss") ?? "";
                DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[ActionBy.Index].Value =
                    SdlCache.GetUserFirstLastName(actionedBy);
                // Only in the active view, a comment waiting a day or more turns red; 25 hours
                // gives TotalDays of about 1.04 and so red text.
                if(elapsedTimeSince.TotalDays >= 1 && !ViewHistoricCbx.Checked) {
                    DataGridView.Rows[DataGridView.Rows.Count - 1].DefaultCellStyle.ForeColor = Color.Red;
                }
            }
        }
        private void ActionedBtn_Click(object sender, EventArgs e) {
            List<int> selectedCommentIDs = getSelectedCommentIDs();
            if(selectedCommentIDs.Count <= 0) {
                MessageBox.Show("Please Select at least 1 item !", "Lordalia", MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                return;
            }
            updateActionedBy(selectedCommentIDs);
        }
        private void updateActionedBy(List<int> commentIDs) {
            // Non-positive IDs are dropped before joining, e.g. [12, 0, 40] becomes "12,40" for
            // the IN list.
            string idList = string.Join(",", (commentIDs.Where(n => n > 0)
                .Select(n => n.ToString()))
                .ToArray());
            // Setting IsActive false and filling ActionedByUserID moves the comment out of the
            // active view and into the historic one; the timestamp comes from the database
            // server's GETDATE().
            string strSql = "UPDATE GuestOnlineComments SET " +
                            " IsActive=" + SdlDB.SQLBoolean(false) +
                            " ,ActionedByUserID=" + SdlCache.ActiveUserID +
                            " ,ActionedDate=GETDATE() WHERE CommentID IN (" + idList + ")";
            // The grid is reloaded only when at least one row was updated; otherwise it keeps
            // showing the old rows.
            if(SdlDB.DBServer.SetDataSet1(strSql) <= 0)
                return; // if not update
            loadMessages();
        }
        /// <summary>
        /// Returns an empty list when nothing is selected; negative Tags are dropped, so the list
        /// holds comment IDs of zero or more.
        /// </summary>
        private List<int> getSelectedCommentIDs() {
            List<int> selectedIDs = new List<int>();
            if(DataGridView.SelectedRows.Count <= 0 || DataGridView.Rows.Count <= 0)
                return selectedIDs;

            foreach(DataGridViewRow dataGridViewRow in DataGridView.SelectedRows) {
                int candidate = Convert.ToInt32(dataGridViewRow.Tag);
                if(candidate < 0) continue;
                selectedIDs.Add(candidate);
            }
            return selectedIDs;
        }
        private void ConvertToNoteBtn_Click(object sender, EventArgs e) {
            if(DataGridView.SelectedRows.Count <= 0 || DataGridView.Rows.Count <= 0) {
                MessageBox.Show("Please Select at least 1 item !", "Lordalia", MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                return;
            }
            // Exactly one row must be selected, because one note is built from one comment.
            if(DataGridView.SelectedRows.Count > 1) {
                MessageBox.Show("Please Select only 1 item to convert to a note at a time !", "Lordalia",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            string descr = "GOS -";
            bool descriptionIsComplete = false;
            // This variable receives the row Tag, i.e. the comment ID, which is later passed to
            // updateActionedBy.
            var actionedByID = -1;
            foreach(DataGridViewRow dataGridViewRow in DataGridView.SelectedRows) {
                actionedByID = Convert.ToInt32(dataGridViewRow.Tag);
                if(actionedByID < 0)
                    continue; // no comment record no continue
                descr += Environment.NewLine + " Room: " + dataGridViewRow.Cells[Room.Index].Value + Environment.NewLine +
                         " Guest: " + dataGridViewRow.Cells[GuestName.Index].Value + " " + dataGridViewRow.Cells[
                             GuestLastname.Index].Value +
                         Environment.NewLine + " Request: " + dataGridViewRow.Cells[Message.Index].Value.ToString().Trim();
                descriptionIsComplete = true;
                // The break stops after the single selected row, and the flag records that a
                // description was actually built.
                break;
            }
            if(!descriptionIsComplete) {
                MessageBox.Show("Could not Create the Note, Item ID not found", "Lordalia", MessageBoxButtons.OK,
                    MessageBoxIcon.Stop);
                return;
            }
            // The note belongs to the active user and falls due immediately.
            var newNote = new SdlNote() {
                Description = descr,
                IsReminded = false,
                UserID = SdlCache.ActiveUserID,
                DueDate = System.DateTime.Now
            };
            // Only after a successful save is the comment marked actioned, which removes it from
            // the active list; the optional reallocation form is opened with newNote.NoteID as it
            // stands after SaveNote.
            if(SdlDB.DBServer.SaveNote(ref newNote, SdlCache.ActiveUserID)) {
                updateActionedBy(new List<int> { actionedByID });
                if(MessageBox.Show(
                    "The Reminder was successfully made under your account.\n\nWould you like to Re-allocate it to another employee?",
                    "Lordalia", MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes) {
                    var newNoteFrm = new FennolioNoteForm(newNote.NoteID, true);
                    newNoteFrm.Show(this);
                }
            } else {
                MessageBox.Show("The Reminder was NOT set successfully.", "Lordalia", MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
            }
        }
        /// <summary>
        /// Historic rows are already actioned, so both action buttons are disabled there and
        /// re-enabled when returning to the active view.
        /// </summary>
        private void ViewHistoricCbx_CheckedChanged(object sender, EventArgs e) {
            if(!ViewHistoricCbx.Checked) {
                fromDateTimePicker.Enabled = ToDateTimePicker.Enabled = false;
                DataGridView.Columns[TimeDelay.Index].HeaderText = "Elapsed time since message sent by guest";
                ConvertToNoteBtn.Enabled = ActionedBtn.Enabled = true;
            } else {
                fromDateTimePicker.Enabled = ToDateTimePicker.Enabled = true;
                // With mSkipLoad set, the two picker ValueChanged handlers still adjust dates but
                // do not reload, leaving the single reload below; the range becomes the last 30
                // days up to today.
                mSkipLoad = true;
                fromDateTimePicker.Value = System.DateTime.Today.Date.AddDays(-30);
                ToDateTimePicker.Value = System.DateTime.Today.Date;
                mSkipLoad = false;
                DataGridView.Columns[TimeDelay.Index].HeaderText = "Time For Action";
                ConvertToNoteBtn.Enabled = ActionedBtn.Enabled = false;
            }
            loadMessages();
        }
        private void fromDateTimePicker_ValueChanged(object sender, EventArgs e) {
            // Keeps To at least one day after From: From set to the 10th while To is the 8th
            // pushes To to the 11th, and the query then covers the 10th 00:00 up to the 12th 00:00
            // because the end parameter adds one more day.
            if(fromDateTimePicker.Value.Date >= ToDateTimePicker.Value.Date)
                ToDateTimePicker.Value = fromDateTimePicker.Value.Date.AddDays(1);
            loadMessages();
        }
        private void ToDateTimePicker_ValueChanged(object sender, EventArgs e) {
            if (ToDateTimePicker.Value.Date <= fromDateTimePicker.Value.Date)
                ToDateTimePicker.Value = fromDateTimePicker.Value.Date.AddDays(1);
            loadMessages();
        }
        private void CloseBtn_Click(object sender, EventArgs e) { Close(); }
        private void DataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e) {
            // A row index of -1 is the header row; the reservation ID comes from the hidden column
            // filled in loadMessages.
            if(e.RowIndex <= -1 || openResFunc == null)
                return;
            int guestResID = Convert.ToInt32(DataGridView.Rows[e.RowIndex].Cells[this.ReservationID.Index].Value.ToString());
            if(guestResID > 0)
                openResFunc.Invoke(guestResID);
        }
        /// <summary>
        /// Columns are referenced elsewhere by their Index, so their order here can change freely;
        /// FullRowSelect is what makes SelectedRows usable by the buttons. The window size is fixed
        /// by equal minimum and maximum sizes.
        /// </summary>
        private void InitializeComponent() {
            DataGridView = new System.Windows.Forms.DataGridView();
            ActionedBtn = new System.Windows.Forms.Button();
            ViewHistoricCbx = new System.Windows.Forms.CheckBox();
            fromDateTimePicker = new System.Windows.Forms.DateTimePicker();
            ConvertToNoteBtn = new System.Windows.Forms.Button();
            ToDateTimePicker = new System.Windows.Forms.DateTimePicker();
            label1 = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            CloseBtn = new System.Windows.Forms.Button();
            ReservationID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            GuestName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            GuestLastname = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Room = new System.Windows.Forms.DataGridViewTextBoxColumn();
            DateTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Message = new System.Windows.Forms.DataGridViewTextBoxColumn();
            TimeDelay = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ActionBy = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(DataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // DataGridView
            // 
            DataGridView.AllowUserToAddRows = false;
            DataGridView.AllowUserToDeleteRows = false;
            DataGridView.AllowUserToResizeRows = false;
            DataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            DataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            DataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            ReservationID,
            GuestName,
            GuestLastname,
            Room,
            DateTime,
            Message,
            TimeDelay,
            ActionBy});
            DataGridView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            DataGridView.GridColor = System.Drawing.SystemColors.Window;
            DataGridView.Location = new System.Drawing.Point(12, 12);
            DataGridView.Name = "DataGridView";
            DataGridView.RowHeadersVisible = false;
            DataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            DataGridView.Size = new System.Drawing.Size(805, 349);
            DataGridView.TabIndex = 1;
            DataGridView.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(DataGridView_CellDoubleClick);
            // 
            // ActionedBtn
            // 
            ActionedBtn.Location = new System.Drawing.Point(12, 367);
            ActionedBtn.Name = "ActionedBtn";
            ActionedBtn.Size = new System.Drawing.Size(126, 25);
            ActionedBtn.TabIndex = 2;
            ActionedBtn.Text = "Actioned && Remove";
            ActionedBtn.UseVisualStyleBackColor = true;
            ActionedBtn.Click += new System.EventHandler(ActionedBtn_Click);
            // 
            // ViewHistoricCbx
            // 
            ViewHistoricCbx.AutoSize = true;
            ViewHistoricCbx.Location = new System.Drawing.Point(309, 370);
            ViewHistoricCbx.Name = "ViewHistoricCbx";
            ViewHistoricCbx.Size = new System.Drawing.Size(87, 17);
            ViewHistoricCbx.TabIndex = 3;
            ViewHistoricCbx.Text = "View Historic";
            ViewHistoricCbx.UseVisualStyleBackColor = true;
            ViewHistoricCbx.CheckedChanged += new System.EventHandler(ViewHistoricCbx_CheckedChanged);
            // 
            // fromDateTimePicker
            // 
            fromDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            fromDateTimePicker.Location = new System.Drawing.Point(444, 367);
            fromDateTimePicker.Name = "fromDateTimePicker";
            fromDateTimePicker.Size = new System.Drawing.Size(109, 20);
            fromDateTimePicker.TabIndex = 4;
            fromDateTimePicker.ValueChanged += new System.EventHandler(fromDateTimePicker_ValueChanged);
            // 
            // ConvertToNoteBtn
            // 
            ConvertToNoteBtn.Location = new System.Drawing.Point(144, 367);
            ConvertToNoteBtn.Name = "ConvertToNoteBtn";
            ConvertToNoteBtn.Size = new System.Drawing.Size(126, 25);
            ConvertToNoteBtn.TabIndex = 5;
            ConvertToNoteBtn.Text = "Convert To Note";
            ConvertToNoteBtn.UseVisualStyleBackColor = true;
            ConvertToNoteBtn.Click += new System.EventHandler(ConvertToNoteBtn_Click);
            // 
            // ToDateTimePicker
            // 
            ToDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            ToDateTimePicker.Location = new System.Drawing.Point(591, 367);
            ToDateTimePicker.Name = "ToDateTimePicker";
            ToDateTimePicker.Size = new System.Drawing.Size(109, 20);
            ToDateTimePicker.TabIndex = 6;
            ToDateTimePicker.ValueChanged += new System.EventHandler(ToDateTimePicker_ValueChanged);
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(402, 371);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(36, 13);
            label1.TabIndex = 7;
            label1.Text = "From :";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(559, 371);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(26, 13);
            label2.TabIndex = 8;
            label2.Text = "To :";
            // 
            // CloseBtn
            // 
            CloseBtn.Location = new System.Drawing.Point(735, 365);
            CloseBtn.Name = "CloseBtn";
            CloseBtn.Size = new System.Drawing.Size(82, 25);
            CloseBtn.TabIndex = 9;
            CloseBtn.Text = "Close";
            CloseBtn.UseVisualStyleBackColor = true;
            CloseBtn.Click += new System.EventHandler(CloseBtn_Click);
            // 
            // ReservationID
            // 
            ReservationID.HeaderText = "ReservationID";
            ReservationID.Name = "ReservationID";
            ReservationID.ReadOnly = true;
            ReservationID.Visible = false;
            // 
            // GuestName
            // 
            GuestName.HeaderText = "Guest Name";
            GuestName.Name = "GuestName";
            GuestName.ReadOnly = true;
            // 
            // GuestLastname
            // 
            GuestLastname.HeaderText = "Lastname";
            GuestLastname.Name = "GuestLastname";
            GuestLastname.ReadOnly = true;
            // 
            // Room
            // 
            Room.HeaderText = "Room";
            Room.Name = "Room";
            Room.ReadOnly = true;
            // 
            // DateTime
            // 
            DateTime.HeaderText = "Date Time";
            DateTime.Name = "DateTime";
            DateTime.ReadOnly = true;
            // 
            // Message
            // 
            Message.HeaderText = "Message";
            Message.Name = "Message";
            Message.ReadOnly = true;
            Message.Width = 200;
            // 
            // TimeDelay
            // 
            TimeDelay.HeaderText = "Elapsed time since message sent by guest";
            TimeDelay.Name = "TimeDelay";
            TimeDelay.ReadOnly = true;
            // 
            // ActionBy
            // 
            ActionBy.HeaderText = "Action By";
            ActionBy.Name = "ActionBy";
            ActionBy.ReadOnly = true;
            // 
            // GuestOnlineService
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(827, 404);
            Controls.Add(CloseBtn);
            Controls.Add(label2);
            Controls.Add(label1);
            Controls.Add(ToDateTimePicker);
            Controls.Add(ConvertToNoteBtn);
            Controls.Add(fromDateTimePicker);
            Controls.Add(ViewHistoricCbx);
            Controls.Add(ActionedBtn);
            Controls.Add(DataGridView);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(835, 435);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(835, 435);
            this.Name = "GuestOnlineService";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Guest Online Service Requests";
            ((System.ComponentModel.ISupportInitialize)(DataGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.Windows.Forms.Button ActionedBtn; private System.Windows.Forms.CheckBox ViewHistoricCbx;
        private System.Windows.Forms.DateTimePicker fromDateTimePicker; private System.Windows.Forms.Button ConvertToNoteBtn;
        private System.Windows.Forms.DateTimePicker ToDateTimePicker; private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2; private System.Windows.Forms.Button CloseBtn;
        private System.ComponentModel.IContainer components; private System.Windows.Forms.DataGridViewTextBoxColumn ReservationID;
        private System.Windows.Forms.DataGridViewTextBoxColumn GuestName; private System.Windows.Forms.DataGridViewTextBoxColumn GuestLastname;
        /// <summary>
        /// The column field named DateTime hides the System.DateTime type inside this class, which
        /// is why the code writes System.DateTime.Now and this.DateTime.Index explicitly.
        /// </summary>
        private System.Windows.Forms.DataGridViewTextBoxColumn Room; private System.Windows.Forms.DataGridViewTextBoxColumn DateTime;
        private System.Windows.Forms.DataGridViewTextBoxColumn Message; private System.Windows.Forms.DataGridViewTextBoxColumn TimeDelay;
        private System.Windows.Forms.DataGridViewTextBoxColumn ActionBy;
    }
}
