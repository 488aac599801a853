/*
 * Shows, for the active venue, how many rooms of each accommodation type are free on each day of a
 * chosen month. The constructor picks today's month and year with change events suppressed, builds
 * the columns, then loads once. The month and year combos and the back and next buttons all lead
 * to loadAvailData, with changeDate stepping the month and suppressing events around its own combo
 * changes. loadAvailData disables the form, builds one zero-filled row per type, then asks the
 * server about one night at a time and adds the counts into the matching cells.
 */
using System;
using System.ComponentModel;
using System.Resources;
using System.Data;
using System.Windows.Forms;

namespace WelroVex {
    /// <summary>
    /// Summary description for SuhAvailability.
    /// </summary>
    public class SuhAvailability : JalvaVel.FormTemplate {
        private System.Windows.Forms.Button CloseButton;
        private System.Windows.Forms.ComboBox YearCombo;
        private System.Windows.Forms.ComboBox MonthCombo;
        private System.Windows.Forms.Button MonthBackButton;
        private System.Windows.Forms.Button MonthNextButton;
        /// <summary>
        /// Column 0 holds the type name and column n holds day n, so a row's sub-item index equals
        /// the day number.
        /// </summary>
        private System.Windows.Forms.ListView AvailListView;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Starts true so setting the initial month and year in the constructor does not trigger a
        /// reload before the columns exist.
        /// </summary>
        bool mIgnoreEvents = true;

        public SuhAvailability() {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Without an open database mIgnoreEvents stays true, so combo changes never trigger a
            // load.
            if (!JalvaVel.SdlDB.Active) {
                return;
            }
            mIgnoreEvents = true;

            // Setting Text selects the matching year item; loadAvailData needs a selected year, so
            // the current year has to be among the listed items.
            YearCombo.Text = DateTime.Today.Year.ToString();
            // Month index is zero based, so January is 0 and December is 11.
            MonthCombo.SelectedIndex = DateTime.Today.Month - 1;
            
            // The columns must exist before the first load, because each row's cells line up with
            // them by index.
            createColumns();

            // Events are switched back on only after both combos are set, and the one explicit
            // load below replaces the reloads that were skipped.
            mIgnoreEvents = false;

            loadAvailData();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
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
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhAvailability));
            this.CloseButton = new System.Windows.Forms.Button();
            this.YearCombo = new System.Windows.Forms.ComboBox();
            this.MonthCombo = new System.Windows.Forms.ComboBox();
            this.MonthBackButton = new System.Windows.Forms.Button();
            this.MonthNextButton = new System.Windows.Forms.Button();
            this.AvailListView = new System.Windows.Forms.ListView();
            this.SuspendLayout();
            // 
            // CloseButton
            // 
            resources.ApplyResources(this.CloseButton, "CloseButton");
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // YearCombo
            // 
            resources.ApplyResources(this.YearCombo, "YearCombo");
            this.YearCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.YearCombo.Items.AddRange(new object[] {
            resources.GetString("YearCombo.Items"),
            resources.GetString("YearCombo.Items1"),
            resources.GetString("YearCombo.Items2"),
            resources.GetString("YearCombo.Items3"),
            resources.GetString("YearCombo.Items4"),
            resources.GetString("YearCombo.Items5"),
            resources.GetString("YearCombo.Items6"),
            resources.GetString("YearCombo.Items7"),
            resources.GetString("YearCombo.Items8"),
            resources.GetString("YearCombo.Items9"),
            resources.GetString("YearCombo.Items10"),
            resources.GetString("YearCombo.Items11"),
            resources.GetString("YearCombo.Items12"),
            resources.GetString("YearCombo.Items13"),
            resources.GetString("YearCombo.Items14"),
            resources.GetString("YearCombo.Items15"),
            resources.GetString("YearCombo.Items16"),
            resources.GetString("YearCombo.Items17"),
            resources.GetString("YearCombo.Items18"),
            resources.GetString("YearCombo.Items19"),
            resources.GetString("YearCombo.Items20")});
            this.YearCombo.Name = "YearCombo";
            this.YearCombo.SelectedIndexChanged += new System.EventHandler(this.YearCombo_SelectedIndexChanged);
            // 
            // MonthCombo
            // 
            resources.ApplyResources(this.MonthCombo, "MonthCombo");
            this.MonthCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.MonthCombo.Items.AddRange(new object[] {
            resources.GetString("MonthCombo.Items"),
            resources.GetString("MonthCombo.Items1"),
            resources.GetString("MonthCombo.Items2"),
            resources.GetString("MonthCombo.Items3"),
            resources.GetString("MonthCombo.Items4"),
            resources.GetString("MonthCombo.Items5"),
            resources.GetString("MonthCombo.Items6"),
            resources.GetString("MonthCombo.Items7"),
            resources.GetString("MonthCombo.Items8"),
            resources.GetString("MonthCombo.Items9"),
            resources.GetString("MonthCombo.Items10"),
            resources.GetString("MonthCombo.Items11")});
            this.MonthCombo.Name = "MonthCombo";
            this.MonthCombo.SelectedIndexChanged += new System.EventHandler(this.MonthCombo_SelectedIndexChanged);
            // 
            // MonthBackButton
            // 
            resources.ApplyResources(this.MonthBackButton, "MonthBackButton");
            this.MonthBackButton.Name = "MonthBackButton";
            this.MonthBackButton.Click += new System.EventHandler(this.MonthBackButton_Click);
            // 
            // MonthNextButton
            // 
            resources.ApplyResources(this.MonthNextButton, "MonthNextButton");
            this.MonthNextButton.Name = "MonthNextButton";
            this.MonthNextButton.Click += new System.EventHandler(this.MonthNextButton_Click);
            // 
            // AvailListView
            // 
            resources.ApplyResources(this.AvailListView, "AvailListView");
            this.AvailListView.FullRowSelect = true;
            this.AvailListView.GridLines = true;
            this.AvailListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.AvailListView.HideSelection = false;
            this.AvailListView.MultiSelect = false;
            this.AvailListView.Name = "AvailListView";
            this.AvailListView.UseCompatibleStateImageBehavior = false;
            this.AvailListView.View = System.Windows.Forms.View.Details;
            // 
            // SuhAvailability
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.AvailListView);
            this.Controls.Add(this.MonthNextButton);
            this.Controls.Add(this.MonthBackButton);
            this.Controls.Add(this.YearCombo);
            this.Controls.Add(this.MonthCombo);
            this.Controls.Add(this.CloseButton);
            this.MaximizeBox = false;
            this.Name = "SuhAvailability";
            this.ResumeLayout(false);

        }
        #endregion

        private void createColumns() {
            // Keeps the columns from being added twice if this is called again.
            if (AvailListView.Columns.Count > 0) {
                return;
            }

            AvailListView.Columns.Add("Product Type", 100, HorizontalAlignment.Left);
            // One column per possible day, 1 to 31, regardless of how many days the selected month
            // has.
            for (int i = 1; i <= 31; i++) {
                AvailListView.Columns.Add(i.ToString(), 40, HorizontalAlignment.Center);
            }
        }

        /// <summary>
        /// One row per room type of the venue, one cell per day of the chosen month: the rooms of that type free that
        /// night, as the server counts them for a one-night stay (GetAvailableProductTypes).
        /// </summary>
        private void loadAvailData() {
            // With no month or year selected the grid is left as it is.
            if (YearCombo.SelectedIndex < 0 || MonthCombo.SelectedIndex < 0) {
                return;
            }
            // Disabling every control during the load keeps the combos and buttons from starting
            // another load part way through.
            enableAll(false);
            // Month index 1 gives month 2, so lFirst is the first of February and lDays is 28 or
            // 29 depending on the year.
            DateTime lFirst = new DateTime(Convert.ToInt32(YearCombo.Text), MonthCombo.SelectedIndex + 1, 1);
            int lDays = DateTime.DaysInMonth(lFirst.Year, lFirst.Month);
            // Maps each ProductTypeID to its row, so server results can be matched to rows; types
            // with no row are skipped.
            System.Collections.Generic.Dictionary<int, ListViewItem> lRows = new System.Collections.Generic.Dictionary<int, ListViewItem>();

            AvailListView.BeginUpdate();
            // Only the rows are cleared; the 32 columns stay.
            AvailListView.Items.Clear();
            foreach (BelraBex.SdhProductType lType in JalvaVel.SdlCache.ProductTypes) {
                // Only active, 24-hour accommodation types of the active venue get a row.
                if (lType.IsActive && lType.Is24Hours && lType.VenueID == JalvaVel.SdlCache.ActiveVenueID
                    && lType.ProductTypeType == BelraBex.Enums.ProductTypeTypes.IsAccommodation) {
                    ListViewItem lRow = new ListViewItem(lType.Name);
                    // Cells start at "0" only for days the month has, so in a 30-day month the
                    // column for day 31 stays blank.
                    for (int i = 1; i <= lDays; i++) {
                        lRow.SubItems.Add("0");
                    }
                    lRows[lType.ProductTypeID] = lRow;
                    AvailListView.Items.Add(lRow);
                }
            }
            // One server call per day, each for the night from day i to day i+1, so a 31-day month
            // makes 31 calls.
            for (int i = 0; i < lDays; i++) {
                System.Collections.Generic.List<BelraBex.Structs.AvailableProductType> lFree = JalvaVel.SdlDB.DBServer.GetAvailableProductTypes(lFirst.AddDays(i), lFirst.AddDays(i + 1));
                // A null result leaves that day's cells at zero.
                if (lFree == null) {
                    continue;
                }
                // a type can come back in more than one entry: its counts add up
                foreach (BelraBex.Structs.AvailableProductType lType in lFree) {
                    if (lRows.ContainsKey(lType.ProductTypeID)) {
                        // Day i is zero based while sub-item 0 is the name, hence i + 1; entries
                        // of 3 and 2 for one type on a day show as 5.
                        ListViewItem.ListViewSubItem lCell = lRows[lType.ProductTypeID].SubItems[i + 1];
                        lCell.Text = (Convert.ToInt32(lCell.Text) + lType.Count).ToString();
                    }
                }
            }
            AvailListView.EndUpdate();
            enableAll(true);
        }

        private void enableAll(bool enable) {
            Control c;

            if (!enable) {
                Cursor = Cursors.WaitCursor;
            }
            // Every top-level control is switched, the list view included.
            foreach (object lObject in Controls) {
                c = (Control) lObject;
                c.Enabled = enable;
            }
            if (enable) {
                // Shrinking and restoring the width by one pixel forces the form to redraw after
                // the controls are re-enabled.
                Width--;
                Width++;
                Cursor = Cursors.Default;
            }
            // Lets the cursor and enabled state show before any following long-running work.
            Application.DoEvents();
        }

        private void CloseButton_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        private void MonthCombo_SelectedIndexChanged(object sender, System.EventArgs e) {
            if (mIgnoreEvents) {
                return;
            }
            loadAvailData();
        }

        private void YearCombo_SelectedIndexChanged(object sender, System.EventArgs e) {
            if (mIgnoreEvents) {
                return;
            }
            loadAvailData();
        }

        private void MonthBackButton_Click(object sender, System.EventArgs e) {
            changeDate(false);
        }

        private void MonthNextButton_Click(object sender, System.EventArgs e) {
            changeDate(true);
        }

        /// <summary>
        /// Wraps from December to January of the next year and back; events are suppressed so the
        /// combos changing do not each trigger a reload, and one reload follows at the end.
        /// </summary>
        private void changeDate(bool add) {
            mIgnoreEvents = true;

            if (add) {
                if (MonthCombo.SelectedIndex == 11) {
                    // At the last year in the list the month stays at December, so the year index
                    // stays in range.
                    if (YearCombo.SelectedIndex < YearCombo.Items.Count - 1) {
                        // Month and year both change while events are suppressed, so no load sees
                        // the new month with the old year.
                        MonthCombo.SelectedIndex = 0;
                        YearCombo.SelectedIndex++;
                    }
                }
                else {
                    MonthCombo.SelectedIndex++;
                }
            }
            else {
                if (MonthCombo.SelectedIndex == 0) {
                    // Stepping back from January moves to December of the previous year item.
                    MonthCombo.SelectedIndex = 11;
                    YearCombo.SelectedIndex--;
                }
                else {
                    MonthCombo.SelectedIndex--;
                }
            }
            // Cleared before the load so that later user changes to the combos reload the grid.
            mIgnoreEvents = false;

            loadAvailData();
        }
    }
}
