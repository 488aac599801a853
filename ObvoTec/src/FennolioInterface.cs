/*
 * Shows point-of-sale and telephone transactions from the database, dated from a chosen filter
 * date, and lets the user open a posting dialog for an unposted row. The constructor reads the
 * venue's POS setup, which picks the table the POS list is read from. Changes to the date picker
 * or the check box reload both lists through POSListUpdate and TELListUpdate, and each ends by
 * calling doEnable. That shared rule marks posted rows blue with Tag -1 and unposted rows red with
 * their transaction id, and only a positive Tag enables a post button. Separate buttons archive
 * old POS folders on disk and start a TabletPOS sync that reports back through a callback.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.IO;
using JalvaVel;

namespace ObvoTec
{
    /// <summary>
    /// Summary description for FennolioInterface.
    /// </summary>
    public class FennolioInterface : FormTemplate
    {
        /// <summary>
        /// True when the active venue's PosFileType is 1; it switches POS rows to the
        /// SdTransactions source and blocks posting and history archiving.
        /// </summary>
        private bool mPOSSocketInterface = false;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.Button CloseButton;
        private System.Windows.Forms.ListView POSTranListView;
        private System.Windows.Forms.ListView TELTranListView;
        private System.Windows.Forms.ColumnHeader columnHeader5;
        private System.Windows.Forms.ColumnHeader columnHeader6;
        private System.Windows.Forms.ColumnHeader columnHeader7;
        private System.Windows.Forms.ColumnHeader columnHeader8;
        private System.Windows.Forms.GroupBox POSGroupBox;
        private System.Windows.Forms.GroupBox TELGroupBox;
        private System.Windows.Forms.Button POSPostButton;
        private System.Windows.Forms.Button TELPostButton;
        private System.Windows.Forms.Button POSHistButton;
        private System.Windows.Forms.ColumnHeader columnHeader9;
        private System.Windows.Forms.ColumnHeader columnHeader10;
        private System.Windows.Forms.DateTimePicker FilterDateTimePicker;
        private System.Windows.Forms.Label FilterLabel;
        private System.Windows.Forms.CheckBox UnPostedCheckBox;
        private Button buttonTabletPOS;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public FennolioInterface()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // With no active database the form opens with empty lists and the designer's default
            // filter values.
            if (!SdlDB.Active) return;
            // Must be set before the picker assignment below, because that assignment raises
            // ValueChanged and the reload reads this flag.
            mPOSSocketInterface = isPosSocketType();
            if (mPOSSocketInterface)
                POSHistButton.Enabled = false;
            // The new value differs from the picker's default of now, so ValueChanged fires and
            // both lists load here; opened on the 15th, the filter becomes the 8th.
            FilterDateTimePicker.Value = DateTime.Now.AddDays(-7);
            // False is already the default, so no CheckedChanged event is raised and the first
            // load shows only rows from the filter date on.
            UnPostedCheckBox.Checked = false;
		}

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on the explicit dispose path, not from a
            // finalizer.
            if (disposing)
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

		#region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(FennolioInterface));
            this.POSHistButton = new System.Windows.Forms.Button();
            this.POSTranListView = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader9 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.CloseButton = new System.Windows.Forms.Button();
            this.TELTranListView = new System.Windows.Forms.ListView();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader10 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader8 = new System.Windows.Forms.ColumnHeader();
            this.POSGroupBox = new System.Windows.Forms.GroupBox();
            this.POSPostButton = new System.Windows.Forms.Button();
            this.TELGroupBox = new System.Windows.Forms.GroupBox();
            this.TELPostButton = new System.Windows.Forms.Button();
            this.FilterDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.FilterLabel = new System.Windows.Forms.Label();
            this.UnPostedCheckBox = new System.Windows.Forms.CheckBox();
            this.buttonTabletPOS = new System.Windows.Forms.Button();
            this.POSGroupBox.SuspendLayout();
            this.TELGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // POSHistButton
            // 
            resources.ApplyResources(this.POSHistButton, "POSHistButton");
            this.POSHistButton.Name = "POSHistButton";
            this.POSHistButton.Click += new System.EventHandler(this.PosHistButton_Click);
            // 
            // POSTranListView
            // 
            this.POSTranListView.AllowColumnReorder = true;
            resources.ApplyResources(this.POSTranListView, "POSTranListView");
            this.POSTranListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader9,
            this.columnHeader3,
            this.columnHeader4});
            this.POSTranListView.FullRowSelect = true;
            this.POSTranListView.GridLines = true;
            this.POSTranListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.POSTranListView.HideSelection = false;
            this.POSTranListView.MultiSelect = false;
            this.POSTranListView.Name = "POSTranListView";
            this.POSTranListView.UseCompatibleStateImageBehavior = false;
            this.POSTranListView.View = System.Windows.Forms.View.Details;
            this.POSTranListView.SelectedIndexChanged += new System.EventHandler(this.POSTranListView_SelectedIndexChanged);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // columnHeader2
            // 
            resources.ApplyResources(this.columnHeader2, "columnHeader2");
            // 
            // columnHeader9
            // 
            resources.ApplyResources(this.columnHeader9, "columnHeader9");
            // 
            // columnHeader3
            // 
            resources.ApplyResources(this.columnHeader3, "columnHeader3");
            // 
            // columnHeader4
            // 
            resources.ApplyResources(this.columnHeader4, "columnHeader4");
            // 
            // CloseButton
            // 
            resources.ApplyResources(this.CloseButton, "CloseButton");
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // TELTranListView
            // 
            this.TELTranListView.AllowColumnReorder = true;
            resources.ApplyResources(this.TELTranListView, "TELTranListView");
            this.TELTranListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader5,
            this.columnHeader6,
            this.columnHeader10,
            this.columnHeader7,
            this.columnHeader8});
            this.TELTranListView.FullRowSelect = true;
            this.TELTranListView.GridLines = true;
            this.TELTranListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.TELTranListView.HideSelection = false;
            this.TELTranListView.MultiSelect = false;
            this.TELTranListView.Name = "TELTranListView";
            this.TELTranListView.UseCompatibleStateImageBehavior = false;
            this.TELTranListView.View = System.Windows.Forms.View.Details;
            this.TELTranListView.SelectedIndexChanged += new System.EventHandler(this.TELTranListView_SelectedIndexChanged);
            // 
            // columnHeader5
            // 
            resources.ApplyResources(this.columnHeader5, "columnHeader5");
            // 
            // columnHeader6
            // 
            resources.ApplyResources(this.columnHeader6, "columnHeader6");
            // 
            // columnHeader10
            // 
            resources.ApplyResources(this.columnHeader10, "columnHeader10");
            // 
            // columnHeader7
            // 
            resources.ApplyResources(this.columnHeader7, "columnHeader7");
            // 
            // columnHeader8
            // 
            resources.ApplyResources(this.columnHeader8, "columnHeader8");
            // 
            // POSGroupBox
            // 
            this.POSGroupBox.Controls.Add(this.buttonTabletPOS);
            this.POSGroupBox.Controls.Add(this.POSTranListView);
            this.POSGroupBox.Controls.Add(this.POSPostButton);
            this.POSGroupBox.Controls.Add(this.POSHistButton);
            resources.ApplyResources(this.POSGroupBox, "POSGroupBox");
            this.POSGroupBox.Name = "POSGroupBox";
            this.POSGroupBox.TabStop = false;
            // 
            // POSPostButton
            // 
            resources.ApplyResources(this.POSPostButton, "POSPostButton");
            this.POSPostButton.Name = "POSPostButton";
            this.POSPostButton.Click += new System.EventHandler(this.POSPostButton_Click);
            // 
            // TELGroupBox
            // 
            this.TELGroupBox.Controls.Add(this.TELTranListView);
            this.TELGroupBox.Controls.Add(this.TELPostButton);
            this.TELGroupBox.Controls.Add(this.CloseButton);
            resources.ApplyResources(this.TELGroupBox, "TELGroupBox");
            this.TELGroupBox.Name = "TELGroupBox";
            this.TELGroupBox.TabStop = false;
            // 
            // TELPostButton
            // 
            resources.ApplyResources(this.TELPostButton, "TELPostButton");
            this.TELPostButton.Name = "TELPostButton";
            this.TELPostButton.Click += new System.EventHandler(this.TELPostButton_Click);
            // 
            // FilterDateTimePicker
            // 
            resources.ApplyResources(this.FilterDateTimePicker, "FilterDateTimePicker");
            this.FilterDateTimePicker.Name = "FilterDateTimePicker";
            this.FilterDateTimePicker.ValueChanged += new System.EventHandler(this.FilterDateTimePicker_ValueChanged);
            // 
            // FilterLabel
            // 
            resources.ApplyResources(this.FilterLabel, "FilterLabel");
            this.FilterLabel.Name = "FilterLabel";
            // 
            // UnPostedCheckBox
            // 
            resources.ApplyResources(this.UnPostedCheckBox, "UnPostedCheckBox");
            this.UnPostedCheckBox.Name = "UnPostedCheckBox";
            this.UnPostedCheckBox.CheckedChanged += new System.EventHandler(this.UnPostedCheckBox_CheckedChanged);
            // 
            // buttonTabletPOS
            // 
            resources.ApplyResources(this.buttonTabletPOS, "buttonTabletPOS");
            this.buttonTabletPOS.Name = "buttonTabletPOS";
            this.buttonTabletPOS.Click += new System.EventHandler(this.buttonTabletPOS_Click);
            // 
            // FennolioInterface
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.UnPostedCheckBox);
            this.Controls.Add(this.FilterLabel);
            this.Controls.Add(this.FilterDateTimePicker);
            this.Controls.Add(this.TELGroupBox);
            this.Controls.Add(this.POSGroupBox);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FennolioInterface";
            this.Load += new System.EventHandler(this.FennolioInterface_Load);
            this.POSGroupBox.ResumeLayout(false);
            this.POSGroupBox.PerformLayout();
            this.TELGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

        /// <summary>
        /// Returns true only when the first SdPosSetup row for the active venue has PosFileType 1;
        /// it stays false when the database is inactive or the venue has no setup row.
        /// </summary>
        public static bool isPosSocketType()
        {
            bool bRes = false;
            if (!SdlDB.Active) return bRes;
            try
            {
                // The venue id is an integer turned into text, so it is concatenated into the
                // query instead of being passed as a parameter.
                string sql = "SELECT PosFileType FROM SdPosSetup WHERE VenueID=" + SdlCache.ActiveVenueID.ToString();
                DataTable tbl = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));
                if (tbl.Rows.Count > 0)
                    bRes = (SdlDB.SQLGetId(tbl.Rows[0].ItemArray[0]) == 1);
            }
            catch (Exception ex)
            {
                // Rethrows with the same message and keeps the original exception as the inner
                // one.
                throw new Exception(ex.Message, ex);
            }
            return bRes;
        }

        private void CloseButton_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Rebuilds the POS list from one of two queries, depending on mPOSSocketInterface, and
        /// fills the same six sub-item positions from either source.
        /// </summary>
        private void POSListUpdate()
        {
            int iReservationID = -1, iAccountID = -1;
            if (!SdlDB.Active) return;
            try
            {
                this.Cursor = Cursors.WaitCursor;
                POSTranListView.BeginUpdate();
                POSTranListView.Items.Clear();

                string sql;
                // In socket mode the rows come from general transactions for the POS product, and
                // every row is shown as posted, so none can be posted from here.
                if (mPOSSocketInterface)
                {
                    int iProductID = SdlDB.DBServer.GetPOSProductIDProduct();
                    sql = "SELECT DateEffective,ReservationID,AccountID,Comments,Amount FROM SdTransactions";
                    sql += " WHERE DateEffective>=@DateEffective AND ProductID=" + iProductID.ToString();
                    BelraBex.Structs.DBParam param;
                    var paramList = new System.Collections.Generic.List<BelraBex.Structs.DBParam>();
                    param = new BelraBex.Structs.DBParam();
                    param.Name = "@DateEffective";
                    param.DBType = System.Data.DbType.DateTime;
                    // Truncating to midnight takes in the whole chosen day; a picker value of the
                    // 8th at 14:30 matches rows from the 8th at 00:00 on.
                    param.Value = FilterDateTimePicker.Value.Date;
                    paramList.Add(param);
                    DataTable tbl = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(sql, paramList));
                    foreach (DataRow row in tbl.Rows)
                    {
                        // Only the date part is shown. The filter compares against the start of
                        // the picker's chosen day.
                        DateTime dt = SdlDB.SQLGetDateTime(row[0]).Date;
                        var item = new ListViewItem(dt.ToLongDateString());
                        iReservationID = SdlDB.SQLGetId(row[1]);
                        iAccountID = SdlDB.SQLGetId(row[2]);
                        // A reservation id wins over an account; the account name needs one more
                        // database call for each such row.
                        if (iReservationID > 0)
                        {
                            item.SubItems.Add("Folio - " + iReservationID.ToString());
                        }
                        else if (iAccountID > 0)
                        {
                            item.SubItems.Add(SdlDB.DBServer.GetAccountName(iAccountID));
                        }
                        else
                        {
                            item.SubItems.Add(" ");
                        }
                        // Blank placeholders stand where the other query has reference and
                        // POS-name values, so the columns line up in both modes.
                        item.SubItems.Add(" ");
                        item.SubItems.Add(SdlDB.SQLGetString(row[3]));
                        decimal cost = SdlDB.SQLGetDecimal(row[4]);
                        item.SubItems.Add(cost.ToString("0.00"));
                        item.SubItems.Add(" ");
                        item.ForeColor = System.Drawing.Color.Blue;
                        // Tag -1 makes doEnable keep the post button disabled for this row.
                        item.Tag = -1;
                        POSTranListView.Items.Add(item);
                    }
                }
                else
                {
                    sql = "SELECT EffDate,ReservationID,AccountID,Reference,Description,Cost,PosName,IsPosted,PosTransactionID FROM SdPosTransactions";
                    // With the box checked, unposted rows of any date are listed along with posted
                    // rows from the filter date on; a posted row from the 1st is hidden under an
                    // 8th filter, but an unposted one shows.
                    if (UnPostedCheckBox.Checked)
                    {
                        sql += " WHERE IsPosted=" + SdlDB.SQLBoolean(false);
                        sql += " OR (EffDate>=@EffDate AND IsPosted=" + SdlDB.SQLBoolean(true) + ")";
                    }
                    else
                        sql += " WHERE EffDate>=@EffDate";
                    BelraBex.Structs.DBParam param;
                    var paramList = new System.Collections.Generic.List<BelraBex.Structs.DBParam>();
                    param = new BelraBex.Structs.DBParam();
                    param.Name = "@EffDate";
                    param.DBType = System.Data.DbType.DateTime;
                    param.Value = FilterDateTimePicker.Value.Date;
                    paramList.Add(param);
                    DataTable tbl = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(sql, paramList));
                    foreach (DataRow row in tbl.Rows)
                    {
                        DateTime dt = SdlDB.SQLGetDateTime(row[0]).Date;
                        var item = new ListViewItem(dt.ToLongDateString());
                        iReservationID = SdlDB.SQLGetId(row[1]);
                        iAccountID = SdlDB.SQLGetId(row[2]);
                        if (iReservationID > 0)
                        {
                            item.SubItems.Add("Folio - " + iReservationID.ToString());
                        }
                        else if (iAccountID > 0)
                        {
                            item.SubItems.Add(SdlDB.DBServer.GetAccountName(iAccountID));
                        }
                        else
                        {
                            item.SubItems.Add(" ");
                        }
                        item.SubItems.Add(SdlDB.SQLGetString(row[3]));
                        item.SubItems.Add(SdlDB.SQLGetString(row[4]));
                        decimal cost = SdlDB.SQLGetDecimal(row[5]);
                        item.SubItems.Add(cost.ToString("0.00"));
                        item.SubItems.Add(SdlDB.SQLGetString(row[6]));
                        // Unposted rows carry their PosTransactionID in Tag, which the post button
                        // hands to SuhPostForm.
                        if (Convert.ToBoolean(row[7]))
                        {
                            item.ForeColor = System.Drawing.Color.Blue;
                            item.Tag = -1;
                        }
                        else
                        {
                            item.ForeColor = System.Drawing.Color.Red;
                            item.Tag = SdlDB.SQLGetId(row[8]);
                        }
                        POSTranListView.Items.Add(item);
                    }
                }
                POSTranListView.EndUpdate();
                // Clearing the items drops any selection, so the buttons are re-evaluated against
                // the new list.
                doEnable();
                this.Cursor = Cursors.Default;
            }
            catch (Exception ex)
            {
                // Any read or conversion failure surfaces as one generic message, with the cause
                // kept as the inner exception.
                throw new Exception("Could not read from database", ex);
            }
        }

        /// <summary>
        /// Same filtering, colouring and Tag rules as the non-socket POS branch, but over
        /// SdTelTransactions.
        /// </summary>
        private void TELListUpdate()
        {
            int iReservationID = -1, iAccountID = -1;
            if (!SdlDB.Active) return;
            try
            {
                this.Cursor = Cursors.WaitCursor;
                TELTranListView.BeginUpdate();
                TELTranListView.Items.Clear();

                string sql;
                if (UnPostedCheckBox.Checked)
                {
                    sql = "SELECT EffDate,ReservationID,AccountID,Extention,Description,Cost,PosName,IsPosted,TelTransactionID FROM SdTelTransactions";
                    sql += " WHERE IsPosted=" + SdlDB.SQLBoolean(false);
                    sql += " OR (EffDate>=@EffDate AND IsPosted=" + SdlDB.SQLBoolean(true) + ")";
                }
                else
                {
                    sql = "SELECT EffDate,ReservationID,AccountID,Extention,Description,Cost,PosName,IsPosted,TelTransactionID FROM SdTelTransactions";
                    sql += " WHERE EffDate>=@EffDate";
                }
                BelraBex.Structs.DBParam param;
                var paramList = new System.Collections.Generic.List<BelraBex.Structs.DBParam>();
                param = new BelraBex.Structs.DBParam();
                param.Name = "@EffDate";
                param.DBType = System.Data.DbType.DateTime;
                param.Value = FilterDateTimePicker.Value;
                paramList.Add(param);
                DataTable tbl = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(sql, paramList));
                foreach (DataRow row in tbl.Rows)
                {
                    DateTime dt = SdlDB.SQLGetDateTime(row[0]).Date;
                    var item = new ListViewItem(dt.ToLongDateString());
                    iReservationID = SdlDB.SQLGetId(row[1]);
                    iAccountID = SdlDB.SQLGetId(row[2]);
                    if (iReservationID > 0)
                    {
                        item.SubItems.Add("Folio - " + iReservationID.ToString());
                    }
                    else if (iAccountID > 0)
                    {
                        item.SubItems.Add(SdlDB.DBServer.GetAccountName(iAccountID));
                    }
                    else
                    {
                        item.SubItems.Add(" ");
                    }
                    // The extension column is read as an id and shown as a number, not as raw
                    // text.
                    item.SubItems.Add(SdlDB.SQLGetId(row[3]).ToString());
                    item.SubItems.Add(SdlDB.SQLGetString(row[4]));
                    item.SubItems.Add(SdlDB.SQLGetDecimal(row[5]).ToString("0.00"));
                    item.SubItems.Add(SdlDB.SQLGetString(row[6]));
                    if (Convert.ToBoolean(row[7]))
                    {
                        item.ForeColor = System.Drawing.Color.Blue;
                        item.Tag = -1;
                    }
                    else
                    {
                        item.ForeColor = System.Drawing.Color.Red;
                        item.Tag = SdlDB.SQLGetId(row[8]);
                    }
                    TELTranListView.Items.Add(item);
                }
                TELTranListView.EndUpdate();
                doEnable();
                this.Cursor = Cursors.Default;
            }
            catch (Exception ex)
            {
                throw new Exception("Could not read from database", ex);
            }
        }

        /// <summary>
        /// Does nothing in socket mode; otherwise it opens SuhPostForm for the focused row's
        /// transaction id with the telephone flag false.
        /// </summary>
        private void POSPostButton_Click(object sender, System.EventArgs e)
        {
            if (mPOSSocketInterface) return;
            int id = -1;
            if (POSTranListView.FocusedItem != null)
            {
                // Every row gets an int Tag when it is loaded, so the cast holds; a posted row
                // passes -1.
                id = (int)POSTranListView.FocusedItem.Tag;
                SuhPostForm form = new SuhPostForm(false, id);
                form.ShowDialog();
                // Reloading after the modal dialog closes lets a row posted there turn blue and
                // lose its id.
                POSListUpdate();
            }
        }

        /// <summary>
        /// Telephone counterpart of the POS post handler: it passes true to SuhPostForm and reloads
        /// only the telephone list.
        /// </summary>
        private void TELPostButton_Click(object sender, System.EventArgs e)
        {
            int id = -1;
            if (TELTranListView.FocusedItem != null)
            {
                id = (int)TELTranListView.FocusedItem.Tag;
                SuhPostForm form = new SuhPostForm(true, id);
                form.ShowDialog();
                TELListUpdate();
            }
        }

        private void POSTranListView_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            doEnable();
        }

        private void TELTranListView_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            doEnable();
        }

        /// <summary>
        /// Each post button is enabled only when the first selected row holds a positive
        /// transaction id; the POS button also stays off in socket mode.
        /// </summary>
        private void doEnable()
        {
            POSPostButton.Enabled = false;
            if ((POSTranListView.SelectedItems.Count > 0) && ((int)POSTranListView.SelectedItems[0].Tag > 0))
                POSPostButton.Enabled = !mPOSSocketInterface;
            TELPostButton.Enabled = false;
            if ((TELTranListView.SelectedItems.Count > 0) && ((int)TELTranListView.SelectedItems[0].Tag > 0))
                TELPostButton.Enabled = true;
        }

        /// <summary>
        /// Archives POS folders: a subfolder other than History is moved into History when it was
        /// created before yesterday and holds no .txt files.
        /// </summary>
        private void PosHistButton_Click(object sender, System.EventArgs e)
        {
            if (mPOSSocketInterface) return;
            // Paths are built by plain concatenation, so the configured directory string must end
            // with a separator for History to land inside it.
            string posDirectory = SdlDB.DBServer.GetPOSDirectory();
            if (posDirectory != null)
                if (System.IO.Directory.Exists(posDirectory))
                {
                    if (!System.IO.Directory.Exists(posDirectory + "History"))
                        System.IO.Directory.CreateDirectory(posDirectory + "History");
                    System.IO.DirectoryInfo pos = new System.IO.DirectoryInfo(posDirectory);
                    System.IO.DirectoryInfo[] poss = pos.GetDirectories();
                    foreach (System.IO.DirectoryInfo p in poss)
                        if (p.Name != "History")
                            if (p.CreationTime.Date < DateTime.Today.Date.AddDays(-1))
                            {
                                System.IO.FileInfo[] fs = p.GetFiles("*.txt");
                                if (fs == null || fs.Length == 0)
                                {
                                    // The .fol file named after the folder moves too, unless
                                    // History already holds one with that name.
                                    if (System.IO.File.Exists(posDirectory + p.Name + ".fol"))
                                        if (!System.IO.File.Exists(posDirectory + "History\\" + p.Name + ".fol"))
                                            System.IO.File.Move(posDirectory + p.Name + ".fol", posDirectory + "History\\" + p.Name + ".fol");
                                    // If History already has a folder with this name, the source
                                    // folder is left in place.
                                    if (!System.IO.Directory.Exists(posDirectory + "History\\" + p.Name))
                                        p.MoveTo(posDirectory + "History\\" + p.Name);
                                }
                            }
                }
        }

        /// <summary>
        /// Both lists depend on the filter date, so both are reloaded.
        /// </summary>
        private void FilterDateTimePicker_ValueChanged(object sender, System.EventArgs e)
        {
            POSListUpdate();
            TELListUpdate();
        }

        /// <summary>
        /// The check box changes both queries' WHERE clauses, so both lists are reloaded.
        /// </summary>
        private void UnPostedCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            POSListUpdate();
            TELListUpdate();
        }

        /// <summary>
        /// Runs after the constructor has already loaded the lists, and closes the form when the
        /// user lacks the ViewPosTranHist right.
        /// </summary>
        private void FennolioInterface_Load(object sender, System.EventArgs e)
        {
            // Check Access
            if (!SdlCache.ActiveUserMayExecute((int)SysTypes.SecurityAction.ViewPosTranHist, this))
                this.Close();
        }

        /// <summary>
        /// The button stays disabled until TabletPOS raises callerFinishedFunc, which blocks
        /// overlapping syncs from this form.
        /// </summary>
        private void buttonTabletPOS_Click(object sender, EventArgs e)
        {
            buttonTabletPOS.Enabled = false;
            var tablet = new TabletPOS(-1);
            tablet.callerFinishedFunc += new TabletPOS.finishedFunc(TabletPOS_callerFinishedFunc);
        }

        /// <summary>
        /// The callback may arrive on another thread, so UI work is marshalled to the form's thread
        /// with Invoke.
        /// </summary>
        private void TabletPOS_callerFinishedFunc()
        {
            if (this.InvokeRequired)
            {
                MethodInvoker method = delegate
                {
                    MessageBox.Show(this, "TabletPOS sync completed.", "TabletPOS",
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                };
                // Invoke waits until the modal box is dismissed, so the button is re-enabled only
                // after the user acknowledges the message.
                this.Invoke(method);
                method = delegate
                {
                    buttonTabletPOS.Enabled = true;
                };
                this.Invoke(method);
            }
            else
            {
                // On the UI thread the button is re-enabled before the message is shown.
                this.buttonTabletPOS.Enabled = true;
                MessageBox.Show(this, "TabletPOS sync completed.", "TabletPOS",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
    }
}
