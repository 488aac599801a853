/*
 * A WinForms dialog that lists guest rows from a DataTable with a checkbox on each row and acts on
 * the checked rows. The constructor builds the controls and then fills the list. Each row's id
 * goes into the item's Tag, and a byte of communication flags goes into its first subitem's Tag.
 * The SMS and email handlers combine those tags with the Mobile and Email columns to choose
 * recipients. The CSV export writes the ten visible columns of each checked row, and every action
 * first requires at least one checked row.
 */
namespace WelroVex {
    using SdImages;
    using JalvaVel;
    using SharedUtils;
    using ObvoTec;
    using DorraVan;
    using ZenviDex;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Linq;
    using System.Windows.Forms;

    public class Marketing : FormTemplate {
        /// <summary>
        /// Rows supplied by the caller: column 0 is the id, columns 1 to 10 are the displayed text
        /// and column 11 is a byte of flags; null leaves the list empty.
        /// </summary>
        private DataTable mDataTable;
        private IContainer components = null;

        private ListView listViewGuests;
        private Button buttonSelect;
        private Button buttonDeselect;
        private Button buttonSMS;
        private Button buttonEmail;
        private Button buttonExcel;
        private Button buttonClose;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        private ColumnHeader columnHeader4;
        private ColumnHeader columnHeader5;
        private ColumnHeader columnHeader6;
        private ColumnHeader columnHeader7;
        private ColumnHeader columnHeader8;
        private ColumnHeader columnHeader9;
        private ColumnHeader columnHeader10;
        private ColumnHeader columnHeader11;

        public Marketing(DataTable pDataTable) {
            // Must run before loadGuests, because the list view and its columns are created there.
            this.InitializeComponent();
            this.mDataTable = pDataTable;
            this.loadGuests();
        }

        private void loadGuests() {
            // Redraw is suspended while rows are added, and the list is cleared first so a reload
            // does not duplicate rows.
            this.listViewGuests.BeginUpdate();
            this.listViewGuests.Items.Clear();
            if (this.mDataTable != null) {
                foreach (DataRow row in this.mDataTable.Rows) {
                    Int32 id = SdlDB.SQLGetId(row[0]);
                    ListViewItem li = new ListViewItem(SdlDB.SQLGetString(row[1])); ;
                    li.SubItems.Add(SdlDB.SQLGetString(row[2]));
                    li.SubItems.Add(SdlDB.SQLGetString(row[3]));
                    li.SubItems.Add(SdlDB.SQLGetString(row[4]));
                    li.SubItems.Add(SdlDB.SQLGetString(row[5]));
                    li.SubItems.Add(SdlDB.SQLGetString(row[6]));
                    li.SubItems.Add(SdlDB.SQLGetString(row[7]));
                    li.SubItems.Add(SdlDB.SQLGetString(row[8]));
                    li.SubItems.Add(SdlDB.SQLGetString(row[9]));
                    li.SubItems.Add(SdlDB.SQLGetString(row[10]));
                    // Column 11 is unboxed as a byte and widened to Int32; DBNull or null becomes
                    // 0, so that row never passes the Mobile or Email flag tests.
                    li.SubItems[0].Tag = ((row[11] != System.DBNull.Value) && (row[11] != null)) ? (Int32)((byte)row[11]) : 0;
                    // The id kept here is what buttonSMS_Click passes to AddContact.
                    li.Tag = id;
                    this.listViewGuests.Items.Add(li);
                }
            }
            this.listViewGuests.EndUpdate();
        }

        /// <summary>
        /// Guard used by every action: it shows a stop message and returns false when no row is
        /// checked.
        /// </summary>
        private bool isSelected() {
            if (this.listViewGuests.CheckedItems.Count <= 0) {
				MessageBox.Show(this, "Please select one or more guest !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return false;
            }
            return true;
        }

        private void buttonSelect_Click(object sender, EventArgs e) {
            this.listViewGuests.Items.OfType<ListViewItem>().ToList().ForEach(item => { item.Checked = true; });
        }

        private void buttonDeselect_Click(object sender, EventArgs e) {
            this.listViewGuests.Items.OfType<ListViewItem>().ToList().ForEach(item => item.Checked = false);
        }

        private void buttonSMS_Click(object sender, EventArgs e) {

            if (this.isSelected() == false) { return; }

            FennolioSendSMS Sms = new FennolioSendSMS(-1, "Dear #Firstname #Lastname");
            //list of contacts
            foreach (ListViewItem item in listViewGuests.CheckedItems) {
                // SubItems[4] is the Mobile column; a row is added only if it has a number and the
                // Mobile bit is set in its flags.
                if (!String.IsNullOrEmpty(item.SubItems[4].Text) && ((BelraBex.Enums.CommunicationType)item.SubItems[0].Tag & BelraBex.Enums.CommunicationType.Mobile) == BelraBex.Enums.CommunicationType.Mobile) {
                    Sms.AddContact((Int32)item.Tag);
                }
            }

            // Nothing qualified, so the handler returns without any message.
            if (Sms.mContacts.Count <= 0) { return; }

            // Any answer but Yes cancels before loadContacts runs.
            if (MessageBox.Show(this, "The number of sms's selected are " + Sms.mContacts.Count + ".\n\nWould you like to continue?", "Semper", MessageBoxButtons.YesNo) != DialogResult.Yes) { return; }

            Sms.loadContacts();
            Sms.ShowDialog(this);

            return;

        }

        private void buttonEmail_Click(object sender, EventArgs e) {
            
            if (this.isSelected() == false) { return; }

            List<string> emlArray = new List<string>();
            foreach (ListViewItem item in listViewGuests.CheckedItems) {
                if (!String.IsNullOrEmpty(item.SubItems[3].Text) && ((BelraBex.Enums.CommunicationType)item.SubItems[0].Tag & BelraBex.Enums.CommunicationType.Email) == BelraBex.Enums.CommunicationType.Email && item.SubItems[3].Text.Contains("@") && item.SubItems[3].Text.Contains(".") ) {
                    emlArray.Add(item.SubItems[3].Text);
                }
            }
            // The mail client is opened only when at least one address passed; otherwise nothing
            // happens.
            if (emlArray.Count > 0) {
                SdlMapiEmail eml = new SdlMapiEmail();
                eml.sendClient("", null, null, emlArray.ToArray(), null);
            }

        }

        private void buttonExcel_Click(object sender, EventArgs e) {

            if (this.isSelected() == false) { return; }

            Cursor Curr = this.Cursor;
            this.Cursor = Cursors.WaitCursor;

            // The static format is switched to CSV for this export and set back to Excel after
            // showExcel returns.
            FennolioExcelApplication1.mReportFormatType = ReportFormatTypes.CSV;
            FennolioExcelApplication1 excelRep = new FennolioExcelApplication1("Marketing");

            // Rows and columns are 1-based, and no header row is written; colNum restarts for each
            // row, and rowNum advances only on the tenth cell, so the second checked row fills row
            // 2, columns 1 to 10.
            int colNum = 1;
            int rowNum = 1;
            foreach (ListViewItem item in listViewGuests.CheckedItems) {
                colNum = 1;
                excelRep.setCellValue(rowNum, colNum++, this.getString(item.SubItems[0].Text));
                excelRep.setCellValue(rowNum, colNum++, this.getString(item.SubItems[1].Text));
                excelRep.setCellValue(rowNum, colNum++, this.getString(item.SubItems[2].Text));
                excelRep.setCellValue(rowNum, colNum++, this.getString(item.SubItems[3].Text));
                excelRep.setCellValue(rowNum, colNum++, this.getString(item.SubItems[4].Text));
                excelRep.setCellValue(rowNum, colNum++, this.getString(item.SubItems[5].Text));
                excelRep.setCellValue(rowNum, colNum++, this.getString(item.SubItems[6].Text));
                excelRep.setCellValue(rowNum, colNum++, this.getString(item.SubItems[7].Text));
                excelRep.setCellValue(rowNum, colNum++, this.getString(item.SubItems[8].Text));
                excelRep.setCellValue(rowNum++, colNum++, this.getString(item.SubItems[9].Text));
            }
            excelRep.showExcel();

            FennolioExcelApplication1.mReportFormatType = ReportFormatTypes.Excel;

            this.Cursor = Curr;
        }



        /// <summary>
        /// Wraps the text in double quotes and turns empty or null into n/a, so Smith becomes
        /// "Smith" and an empty cell becomes "n/a".
        /// </summary>
        private string getString(string pString) {
            string sText = "\"";
            if (String.IsNullOrEmpty(pString)) { sText += "n/a"; } else { sText += pString; }
            sText += "\"";

            return sText;
        }

        private void buttonClose_Click(object sender, EventArgs e) {
            this.Close();
        }

		private void listViewGuests_ColumnClick(object sender, ColumnClickEventArgs e) {
            // Every column is sorted as text, so in Visits "10" sorts before "9".
            FennolioListViewSorterClass.dataType datatype = FennolioListViewSorterClass.dataType.String;
            FennolioListViewSorterClass.SortListView(sender, e.Column, datatype);
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// CheckBoxes supplies the checked state all actions use, and the column order fixes the
        /// subitem indices 3 and 4 read by the email and SMS handlers; equal minimum and maximum
        /// sizes keep the form from being resized.
        /// </summary>
        private void InitializeComponent() {
            this.listViewGuests = new ListView();
            this.columnHeader2 = new ColumnHeader();
            this.columnHeader3 = new ColumnHeader();
            this.columnHeader4 = new ColumnHeader();
            this.columnHeader5 = new ColumnHeader();
            this.columnHeader6 = new ColumnHeader();
            this.columnHeader7 = new ColumnHeader();
            this.columnHeader8 = new ColumnHeader();
            this.columnHeader9 = new ColumnHeader();
            this.columnHeader10 = new ColumnHeader();
            this.columnHeader11 = new ColumnHeader();
            this.buttonSelect = new Button();
            this.buttonDeselect = new Button();
            this.buttonSMS = new Button();
            this.buttonEmail = new Button();
            this.buttonExcel = new Button();
            this.buttonClose = new Button();
            base.SuspendLayout();
            this.listViewGuests.CheckBoxes = true;
            this.listViewGuests.Columns.AddRange(new ColumnHeader[] { this.columnHeader2, this.columnHeader3, this.columnHeader4, this.columnHeader5, this.columnHeader6, this.columnHeader7, this.columnHeader8, this.columnHeader9, this.columnHeader10, this.columnHeader11 });
            this.listViewGuests.Dock = DockStyle.Top;
            this.listViewGuests.FullRowSelect = true;
            this.listViewGuests.GridLines = true;
            this.listViewGuests.HideSelection = false;
            this.listViewGuests.Location = new System.Drawing.Point(0, 0);
            this.listViewGuests.Margin = new Padding(2, 2, 2, 2);
            this.listViewGuests.Name = "listViewGuests";
            this.listViewGuests.Size = new System.Drawing.Size(810, 0x1ee);
            this.listViewGuests.TabIndex = 1;
            this.listViewGuests.UseCompatibleStateImageBehavior = false;
            this.listViewGuests.View = View.Details;
			this.listViewGuests.ColumnClick += new ColumnClickEventHandler(this.listViewGuests_ColumnClick);
            this.columnHeader2.Text = "Title";
            this.columnHeader3.Text = "Firstname";
            this.columnHeader3.Width = 100;
            this.columnHeader4.Text = "Lastname";
            this.columnHeader4.Width = 120;
            this.columnHeader5.Text = "Email";
            this.columnHeader5.Width = 80;
            this.columnHeader6.Text = "Mobile";
            this.columnHeader6.Width = 80;
            this.columnHeader7.Text = "Nationality";
            this.columnHeader7.Width = 80;
            this.columnHeader8.Text = "Visits";
            this.columnHeader8.Width = 50;
            this.columnHeader9.Text = "Province";
            this.columnHeader9.Width = 80;
            this.columnHeader10.Text = "City/Town";
            this.columnHeader10.Width = 80;
            this.columnHeader11.Text = "Code";
            this.buttonSelect.Anchor = AnchorStyles.Bottom;
            this.buttonSelect.Location = new System.Drawing.Point(5, 0x1f8);
            this.buttonSelect.Margin = new Padding(2, 2, 2, 2);
            this.buttonSelect.Name = "buttonSelect";
            this.buttonSelect.Size = new System.Drawing.Size(80, 0x19);
            this.buttonSelect.TabIndex = 2;
            this.buttonSelect.Text = "Select All";
            this.buttonSelect.UseVisualStyleBackColor = true;
            this.buttonSelect.Click += new EventHandler(this.buttonSelect_Click);
            this.buttonDeselect.Anchor = AnchorStyles.Bottom;
            this.buttonDeselect.Location = new System.Drawing.Point(0x59, 0x1f8);
            this.buttonDeselect.Margin = new Padding(2, 2, 2, 2);
            this.buttonDeselect.Name = "buttonDeselect";
            this.buttonDeselect.Size = new System.Drawing.Size(80, 0x19);
            this.buttonDeselect.TabIndex = 3;
            this.buttonDeselect.Text = "De-Select All";
            this.buttonDeselect.UseVisualStyleBackColor = true;
            this.buttonDeselect.Click += new EventHandler(this.buttonDeselect_Click);
            this.buttonSMS.Anchor = AnchorStyles.Bottom;
            this.buttonSMS.Location = new System.Drawing.Point(0xcb, 0x1f8);
            this.buttonSMS.Margin = new Padding(2, 2, 2, 2);
            this.buttonSMS.Name = "buttonSMS";
            this.buttonSMS.Size = new System.Drawing.Size(80, 0x19);
            this.buttonSMS.TabIndex = 4;
            this.buttonSMS.Text = "SMS";
            this.buttonSMS.UseVisualStyleBackColor = true;
            this.buttonSMS.Click += new EventHandler(this.buttonSMS_Click);
            this.buttonEmail.Anchor = AnchorStyles.Bottom;
            this.buttonEmail.Location = new System.Drawing.Point(0x11f, 0x1f8);
            this.buttonEmail.Margin = new Padding(2, 2, 2, 2);
            this.buttonEmail.Name = "buttonEmail";
            this.buttonEmail.Size = new System.Drawing.Size(80, 0x19);
            this.buttonEmail.TabIndex = 5;
            this.buttonEmail.Text = "Email";
            this.buttonEmail.UseVisualStyleBackColor = true;
            this.buttonEmail.Click += new EventHandler(this.buttonEmail_Click);
            this.buttonExcel.Anchor = AnchorStyles.Bottom;
            this.buttonExcel.Location = new System.Drawing.Point(0x173, 0x1f8);
            this.buttonExcel.Margin = new Padding(2, 2, 2, 2);
            this.buttonExcel.Name = "buttonExcel";
            this.buttonExcel.Size = new System.Drawing.Size(0x55, 0x19);
            this.buttonExcel.TabIndex = 6;
            this.buttonExcel.Text = "Export to CSV";
            this.buttonExcel.UseVisualStyleBackColor = true;
            this.buttonExcel.Click += new EventHandler(this.buttonExcel_Click);
            this.buttonClose.Anchor = AnchorStyles.Bottom;
            this.buttonClose.Location = new System.Drawing.Point(0x2c7, 0x1f8);
            this.buttonClose.Margin = new Padding(2, 2, 2, 2);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(80, 0x19);
            this.buttonClose.TabIndex = 7;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new EventHandler(this.buttonClose_Click);
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new System.Drawing.Size(810, 0x224);
            base.Controls.Add(this.buttonClose);
            base.Controls.Add(this.buttonExcel);
            base.Controls.Add(this.buttonEmail);
            base.Controls.Add(this.buttonSMS);
            base.Controls.Add(this.buttonDeselect);
            base.Controls.Add(this.buttonSelect);
            base.Controls.Add(this.listViewGuests);
            base.Margin = new Padding(2, 2, 2, 2);
            base.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(0x332, 0x242);
            base.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(0x332, 0x242);
            base.Name = "Marketing";
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Marketing";
            base.ResumeLayout(false);
        }
    }
}
