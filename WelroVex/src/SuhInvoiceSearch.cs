/*
 * Lets an operator find invoices through SdlDB.DBServer, list them, and then reprint, void, redate
 * or inspect the selected one, or open its reservation. All three constructors go through
 * initialise, which picks one of two modes from mOnlyCasualSales: a full criteria search, or a
 * date-only casual-sale search with the other criteria controls hidden. searchInvoices fetches a
 * list and showResults fills InvListView, storing each InvoiceID in the item's Tag and painting
 * cancelled invoices red. The selection handler reads that Tag and colour to enable the action
 * buttons. Each action reloads the invoice by Tag, and the actions that change data run
 * searchInvoices again afterwards.
 */
using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Drawing;
using System.Windows.Forms;
using SharedUtils;
using System.Collections.Generic;
using JalvaVel;
using BelraBex;
using static BelraBex.Structs;
using static BelraBex.Enums;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    public class SuhInvoiceSearch : JalvaVel.FormTemplate
    {
        #region Class variables =========================================================
#pragma warning disable 67
        public delegate void doubleClickFunc(int reservationID);
        /// <summary>
        /// Static, so one subscription serves every open instance of this form; the
        /// open-reservation button and the double-click do nothing while it has no subscriber.
        /// </summary>
        public static event doubleClickFunc openReserSkinFunction;
#pragma warning restore 67

        #endregion

        #region Private variables
        /// <summary>
        /// Set only by the OnDateCheckBox handler and ClearButton_Click, and passed to
        /// Criteria.mOnDate in the normal search; the casual-sale search ignores it and always
        /// filters by the pickers' dates.
        /// </summary>
        private bool mOnDates;
        /// <summary>
        /// Fixed for the form's lifetime by initialise; it picks the search path in searchInvoices
        /// and stops ClearButton_Click from touching the hidden controls.
        /// </summary>
        private bool mOnlyCasualSales;

        private System.Windows.Forms.GroupBox SearchGroupBox;
        private System.Windows.Forms.TextBox InvNoTextBox;
        private System.Windows.Forms.Label InvNoLabel;
        private System.Windows.Forms.Label FromDateLabel;
        private System.Windows.Forms.DateTimePicker FromDatePicker;
        private System.Windows.Forms.DateTimePicker ToDatePicker;
        private System.Windows.Forms.Label ToLabel;

        private System.Windows.Forms.Label AccountLabel;

        private System.Windows.Forms.Label FolioLabel;
        private System.Windows.Forms.TextBox FolioTextBox;
        private System.Windows.Forms.Label FirstNameLabel;
        private System.Windows.Forms.TextBox FirstNameTextBox;
        private System.Windows.Forms.TextBox LastNameTextBox;
        private System.Windows.Forms.Label LastNameLabel;
        private System.Windows.Forms.ColumnHeader InvoiceIDHeader;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader CommentHeader;
        private System.Windows.Forms.ColumnHeader ToHeader;
        private System.Windows.Forms.ColumnHeader UserHeader;
        private System.Windows.Forms.Button CustomInvButton;
        private System.Windows.Forms.Button Closebutton;
        private System.Windows.Forms.Button SearchButton;
        private System.Windows.Forms.GroupBox DatesGroupBox;
        private System.Windows.Forms.CheckBox OnDateCheckBox;

        private System.Windows.Forms.ListView InvListView;
        private System.Windows.Forms.Button VoidButton;
        private FennolioAccounts FennolioAccounts;
        private Button ClearButton;
        private Button ShowTranButton;
        private Button buttonOpenReservation;
        private Button buttonChangeInvoiceDate;
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Loaded by the field initialiser when the form is constructed, so VoidButton_Click checks
        /// AllowInvoiceCancel as it stood when the form opened.
        /// </summary>
        private SdlVenueInfo mActiveVenue = SdlDB.DBServer.GetActiveVenue();

        #endregion

        /// <summary>
        /// Opens the invoice search without a preselected invoice.
        /// </summary>
        public SuhInvoiceSearch( ) {
            initialise(-1, false);
        }

        /// <summary>
        /// Opens the invoice search and immediately searches for the given invoice
        /// </summary>
        /// <param name="pInvoiceID"></param>
        public SuhInvoiceSearch(int pInvoiceID) {
            initialise(pInvoiceID, false);
        }
        /// <summary>
        /// The standard constructor for when an operator wants to see recent invoices. Also offers
        /// the possibility to show them just the casual sale invoices.
        /// </summary>
        /// <param name="onlyCasualSales"></param>
        public SuhInvoiceSearch(bool onlyCasualSales) {
            initialise(-1, onlyCasualSales);
        }

        /// <summary>
        /// pInvoiceID is -1 when there is nothing to preselect. No constructor passes both an
        /// invoice ID and true, so the immediate search below only ever runs in the normal mode.
        /// </summary>
        private void initialise(int pInvoiceID, bool onlyCasualSales) {
            // Must run first, because every control used below is created there.
            InitializeComponent();
            VoidButton.Enabled = false;
            // The same ESDActive rule is applied again on every selection change, so this only
            // sets the state before anything is selected.
            buttonChangeInvoiceDate.Enabled = !SdlCache.Interfaces.ESDActive;

            mOnlyCasualSales = onlyCasualSales;

            if (mOnlyCasualSales) {
                Text = "Casual Sale Invoices";
                hideControls();
            } else {
                // limit inputs
                FennolioValidateText.initialise(InvNoTextBox, 10, "0-9", true);
                FennolioValidateText.initialise(FolioTextBox, 10, "0-9", true);
                // The maximum length comes from the SdContacts column size, so a name typed here
                // always fits the stored field.
                FennolioValidateText.initialise(FirstNameTextBox, SdlCache.UIColumnLength("SdContacts", "Firstname"), "a-z,A-Z,0-9,&, ,’,`,´,',.,-,+,(,),/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
                FennolioValidateText.initialise(LastNameTextBox, SdlCache.UIColumnLength("SdContacts", "Lastname"), "a-z,A-Z,0-9,&, ,’,`,´,',.,-,+,(,),/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);

                FennolioAccounts.initialise(-1, false, true, false, true, false, false);
            }

            // Filling InvNoTextBox before searching makes the preselected invoice the search
            // criterion, exactly as if the operator had typed it.
            if (pInvoiceID > 0) {
                InvNoTextBox.Text = pInvoiceID.ToString();
                searchInvoices();
            }
        }

        /// <summary>
        /// Besides hiding the criteria controls and moving the dates and list up, this checks
        /// OnDateCheckBox. Checking the box raises CheckedChanged whenever its value changes, so
        /// the handler also sets mOnDates and enables both date pickers, which the casual search
        /// needs because it filters by date only.
        /// </summary>
        private void hideControls() {
            InvNoTextBox.Visible = InvNoLabel.Visible = AccountLabel.Visible =
                FolioLabel.Visible = FolioTextBox.Visible = FirstNameLabel.Visible =
                FirstNameTextBox.Visible = LastNameTextBox.Visible = LastNameLabel.Visible =
                    FennolioAccounts.Visible = OnDateCheckBox.Visible = false;

            buttonOpenReservation.Visible = false;

            // to keep things simple, just don't provide controls to show only departures and such
            OnDateCheckBox.Checked = true;

            // now move everything 
            SearchGroupBox.Height = 160;
            DatesGroupBox.Left = 6;
            DatesGroupBox.Height = 90;
            DatesGroupBox.Top = 20;

            InvListView.Top = 178;
            InvListView.Height = 213;

            SearchButton.Location = new Point(94, 120);
            ClearButton.Location = new Point(218, 120);
            SearchButton.Size = new Size(118, 25);
             
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
			{
                if( components != null )
                    components.Dispose();
            }
            base.Dispose( disposing );
        }


        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhInvoiceSearch));
            this.SearchGroupBox = new System.Windows.Forms.GroupBox();
            this.ClearButton = new System.Windows.Forms.Button();
            this.FennolioAccounts = new SharedUtils.FennolioAccounts();
            this.DatesGroupBox = new System.Windows.Forms.GroupBox();
            this.OnDateCheckBox = new System.Windows.Forms.CheckBox();
            this.ToDatePicker = new System.Windows.Forms.DateTimePicker();
            this.FromDatePicker = new System.Windows.Forms.DateTimePicker();
            this.ToLabel = new System.Windows.Forms.Label();
            this.FromDateLabel = new System.Windows.Forms.Label();
            this.SearchButton = new System.Windows.Forms.Button();
            this.LastNameTextBox = new System.Windows.Forms.TextBox();
            this.LastNameLabel = new System.Windows.Forms.Label();
            this.FirstNameTextBox = new System.Windows.Forms.TextBox();
            this.FirstNameLabel = new System.Windows.Forms.Label();
            this.FolioTextBox = new System.Windows.Forms.TextBox();
            this.FolioLabel = new System.Windows.Forms.Label();
            this.AccountLabel = new System.Windows.Forms.Label();
            this.InvNoLabel = new System.Windows.Forms.Label();
            this.InvNoTextBox = new System.Windows.Forms.TextBox();
            this.InvListView = new System.Windows.Forms.ListView();
            this.InvoiceIDHeader = new System.Windows.Forms.ColumnHeader();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.CommentHeader = new System.Windows.Forms.ColumnHeader();
            this.ToHeader = new System.Windows.Forms.ColumnHeader();
            this.UserHeader = new System.Windows.Forms.ColumnHeader();
            this.CustomInvButton = new System.Windows.Forms.Button();
            this.Closebutton = new System.Windows.Forms.Button();
            this.VoidButton = new System.Windows.Forms.Button();
            this.ShowTranButton = new System.Windows.Forms.Button();
            this.buttonOpenReservation = new System.Windows.Forms.Button();
            this.buttonChangeInvoiceDate = new System.Windows.Forms.Button();
            this.SearchGroupBox.SuspendLayout();
            this.DatesGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // SearchGroupBox
            // 
            this.SearchGroupBox.Controls.Add(this.ClearButton);
            this.SearchGroupBox.Controls.Add(this.FennolioAccounts);
            this.SearchGroupBox.Controls.Add(this.DatesGroupBox);
            this.SearchGroupBox.Controls.Add(this.SearchButton);
            this.SearchGroupBox.Controls.Add(this.LastNameTextBox);
            this.SearchGroupBox.Controls.Add(this.LastNameLabel);
            this.SearchGroupBox.Controls.Add(this.FirstNameTextBox);
            this.SearchGroupBox.Controls.Add(this.FirstNameLabel);
            this.SearchGroupBox.Controls.Add(this.FolioTextBox);
            this.SearchGroupBox.Controls.Add(this.FolioLabel);
            this.SearchGroupBox.Controls.Add(this.AccountLabel);
            this.SearchGroupBox.Controls.Add(this.InvNoLabel);
            this.SearchGroupBox.Controls.Add(this.InvNoTextBox);
            resources.ApplyResources(this.SearchGroupBox, "SearchGroupBox");
            this.SearchGroupBox.Name = "SearchGroupBox";
            this.SearchGroupBox.TabStop = false;
            // 
            // ClearButton
            // 
            resources.ApplyResources(this.ClearButton, "ClearButton");
            this.ClearButton.Name = "ClearButton";
            this.ClearButton.Click += new System.EventHandler(this.ClearButton_Click);
            // 
            // FennolioAccounts
            // 
            this.FennolioAccounts.AccountEnabled = true;
            this.FennolioAccounts.AllowEvent = false;
            resources.ApplyResources(this.FennolioAccounts, "FennolioAccounts");
            this.FennolioAccounts.Name = "FennolioAccounts";
            this.FennolioAccounts.NewAdded = false;
            // 
            // DatesGroupBox
            // 
            resources.ApplyResources(this.DatesGroupBox, "DatesGroupBox");
            this.DatesGroupBox.Controls.Add(this.OnDateCheckBox);
            this.DatesGroupBox.Controls.Add(this.ToDatePicker);
            this.DatesGroupBox.Controls.Add(this.FromDatePicker);
            this.DatesGroupBox.Controls.Add(this.ToLabel);
            this.DatesGroupBox.Controls.Add(this.FromDateLabel);
            this.DatesGroupBox.Name = "DatesGroupBox";
            this.DatesGroupBox.TabStop = false;
            // 
            // OnDateCheckBox
            // 
            resources.ApplyResources(this.OnDateCheckBox, "OnDateCheckBox");
            this.OnDateCheckBox.Name = "OnDateCheckBox";
            this.OnDateCheckBox.CheckedChanged += new System.EventHandler(this.OnDateCheckBox_CheckedChanged);
            // 
            // ToDatePicker
            // 
            resources.ApplyResources(this.ToDatePicker, "ToDatePicker");
            this.ToDatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.ToDatePicker.Name = "ToDatePicker";
            this.ToDatePicker.ValueChanged += new System.EventHandler(this.ToDatePicker_ValueChanged);
            // 
            // FromDatePicker
            // 
            resources.ApplyResources(this.FromDatePicker, "FromDatePicker");
            this.FromDatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.FromDatePicker.Name = "FromDatePicker";
            this.FromDatePicker.ValueChanged += new System.EventHandler(this.FromDatePicker_ValueChanged);
            // 
            // ToLabel
            // 
            resources.ApplyResources(this.ToLabel, "ToLabel");
            this.ToLabel.Name = "ToLabel";
            // 
            // FromDateLabel
            // 
            resources.ApplyResources(this.FromDateLabel, "FromDateLabel");
            this.FromDateLabel.Name = "FromDateLabel";
            // 
            // SearchButton
            // 
            resources.ApplyResources(this.SearchButton, "SearchButton");
            this.SearchButton.BackColor = System.Drawing.SystemColors.Control;
            this.SearchButton.Name = "SearchButton";
            this.SearchButton.UseVisualStyleBackColor = false;
            this.SearchButton.Click += new System.EventHandler(this.SearchButton_Click);
            // 
            // LastNameTextBox
            // 
            resources.ApplyResources(this.LastNameTextBox, "LastNameTextBox");
            this.LastNameTextBox.Name = "LastNameTextBox";
            // 
            // LastNameLabel
            // 
            resources.ApplyResources(this.LastNameLabel, "LastNameLabel");
            this.LastNameLabel.Name = "LastNameLabel";
            // 
            // FirstNameTextBox
            // 
            resources.ApplyResources(this.FirstNameTextBox, "FirstNameTextBox");
            this.FirstNameTextBox.Name = "FirstNameTextBox";
            // 
            // FirstNameLabel
            // 
            resources.ApplyResources(this.FirstNameLabel, "FirstNameLabel");
            this.FirstNameLabel.Name = "FirstNameLabel";
            // 
            // FolioTextBox
            // 
            resources.ApplyResources(this.FolioTextBox, "FolioTextBox");
            this.FolioTextBox.Name = "FolioTextBox";
            // 
            // FolioLabel
            // 
            resources.ApplyResources(this.FolioLabel, "FolioLabel");
            this.FolioLabel.Name = "FolioLabel";
            // 
            // AccountLabel
            // 
            resources.ApplyResources(this.AccountLabel, "AccountLabel");
            this.AccountLabel.Name = "AccountLabel";
            // 
            // InvNoLabel
            // 
            resources.ApplyResources(this.InvNoLabel, "InvNoLabel");
            this.InvNoLabel.Name = "InvNoLabel";
            // 
            // InvNoTextBox
            // 
            resources.ApplyResources(this.InvNoTextBox, "InvNoTextBox");
            this.InvNoTextBox.Name = "InvNoTextBox";
            // 
            // InvListView
            // 
            this.InvListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.InvoiceIDHeader,
            this.columnHeader1,
            this.CommentHeader,
            this.ToHeader,
            this.UserHeader});
            this.InvListView.FullRowSelect = true;
            this.InvListView.GridLines = true;
            this.InvListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.InvListView.HideSelection = false;
            resources.ApplyResources(this.InvListView, "InvListView");
            this.InvListView.MultiSelect = false;
            this.InvListView.Name = "InvListView";
            this.InvListView.UseCompatibleStateImageBehavior = false;
            this.InvListView.View = System.Windows.Forms.View.Details;
            this.InvListView.SelectedIndexChanged += new System.EventHandler(this.InvListView_SelectedIndexChanged);
            this.InvListView.DoubleClick += new System.EventHandler(this.InvListView_DoubleClick);
            // 
            // InvoiceIDHeader
            // 
            resources.ApplyResources(this.InvoiceIDHeader, "InvoiceIDHeader");
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // CommentHeader
            // 
            resources.ApplyResources(this.CommentHeader, "CommentHeader");
            // 
            // ToHeader
            // 
            resources.ApplyResources(this.ToHeader, "ToHeader");
            // 
            // UserHeader
            // 
            resources.ApplyResources(this.UserHeader, "UserHeader");
            // 
            // CustomInvButton
            // 
            resources.ApplyResources(this.CustomInvButton, "CustomInvButton");
            this.CustomInvButton.Name = "CustomInvButton";
            this.CustomInvButton.Click += new System.EventHandler(this.CustomInvButton_Click);
            // 
            // Closebutton
            // 
            resources.ApplyResources(this.Closebutton, "Closebutton");
            this.Closebutton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Closebutton.Name = "Closebutton";
            this.Closebutton.Click += new System.EventHandler(this.Closebutton_Click);
            // 
            // VoidButton
            // 
            resources.ApplyResources(this.VoidButton, "VoidButton");
            this.VoidButton.ForeColor = System.Drawing.Color.Red;
            this.VoidButton.Name = "VoidButton";
            this.VoidButton.Click += new System.EventHandler(this.VoidButton_Click);
            // 
            // ShowTranButton
            // 
            resources.ApplyResources(this.ShowTranButton, "ShowTranButton");
            this.ShowTranButton.Name = "ShowTranButton";
            this.ShowTranButton.Click += new System.EventHandler(this.ShowTranButton_Click);
            // 
            // buttonOpenReservation
            // 
            resources.ApplyResources(this.buttonOpenReservation, "buttonOpenReservation");
            this.buttonOpenReservation.Name = "buttonOpenReservation";
            this.buttonOpenReservation.UseVisualStyleBackColor = true;
            this.buttonOpenReservation.Click += new System.EventHandler(this.buttonOpenReservation_Click);
            // 
            // buttonChangeInvoiceDate
            // 
            resources.ApplyResources(this.buttonChangeInvoiceDate, "buttonChangeInvoiceDate");
            this.buttonChangeInvoiceDate.Name = "buttonChangeInvoiceDate";
            this.buttonChangeInvoiceDate.UseVisualStyleBackColor = true;
            this.buttonChangeInvoiceDate.Click += new System.EventHandler(this.buttonChangeInvoiceDate_Click);
            // 
            // SuhInvoiceSearch
            // 
            resources.ApplyResources(this, "$this");
            this.AcceptButton = this.SearchButton;
            this.CancelButton = this.Closebutton;
            this.Controls.Add(this.buttonChangeInvoiceDate);
            this.Controls.Add(this.buttonOpenReservation);
            this.Controls.Add(this.ShowTranButton);
            this.Controls.Add(this.VoidButton);
            this.Controls.Add(this.CustomInvButton);
            this.Controls.Add(this.Closebutton);
            this.Controls.Add(this.InvListView);
            this.Controls.Add(this.SearchGroupBox);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SuhInvoiceSearch";
            this.Load += new System.EventHandler(this.SuhInvoiceSearch_Load);
            this.SearchGroupBox.ResumeLayout(false);
            this.SearchGroupBox.PerformLayout();
            this.DatesGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private void SearchButton_Click(object sender, System.EventArgs e)
        {
            // The wait cursor covers the database round trip and is put back afterwards.
            Cursor oldCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            searchInvoices();
            Cursor.Current = oldCursor;
        }
  
        /// <summary>
        /// Both paths treat a null list as "nothing found" and show a message instead of calling
        /// showResults.
        /// </summary>
        private void searchInvoices() {
            if (mOnlyCasualSales) {
                List<SdhInvoice> sdhInvoices = null;
                // The end of the range is pushed to the last second of the To day: a To value of
                // day D at any time becomes D 00:00:00 plus one day minus one second, that is D
                // 23:59:59, so invoices issued during day D are included.
                sdhInvoices = SdlDB.DBServer.SearchCasualInvoices(FromDatePicker.Value.Date, ToDatePicker.Value.Date.AddDays(1).AddSeconds(-1));
                if (sdhInvoices != null) {
                    showResults(sdhInvoices);
                } else {
                    MessageBox.Show(this, SdlResources.getValue("strNoInvFound"), SdlResources.getValue("strNoResults"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            } else {
                // Clearing first means a null result leaves the list empty; the casual path has no
                // such step, so there a null result leaves the previous rows on screen.
                InvListView.Items.Clear();

                List<SdhInvoice> sdhInvoices;
                // Criteria starts from the defaults that InitialiseCriteria provides; a criteria
                // box left empty does not overwrite its default.
                Criteria criteria = SdlDB.DBServer.InitialiseCriteria();

                criteria.mFirstName = FirstNameTextBox.Text.Trim();
                criteria.mLastName = LastNameTextBox.Text.Trim();
                criteria.mAccountID = FennolioAccounts.AccountID;
                if (FolioTextBox.Text != "") {
                    // Convert.ToInt32 throws FormatException on non-digit text and
                    // OverflowException above 2147483647, for example on 3000000000.
                    criteria.mReservationID = Convert.ToInt32(FolioTextBox.Text);
                }
                if (InvNoTextBox.Text != "") {
                    criteria.mInvoiceID = Convert.ToInt32(InvNoTextBox.Text);
                }

                // The date range below is always filled in; mOnDate tells SearchInvoices whether
                // to apply it.
                criteria.mOnDate = mOnDates;
                criteria.mFromDate = FromDatePicker.Value.Date;
                // Same end-of-day expansion as the casual search.
                criteria.mToDate = ToDatePicker.Value.Date.AddDays(1).AddSeconds(-1);
                sdhInvoices = SdlDB.DBServer.SearchInvoices(criteria);
                if (sdhInvoices != null) {
                    showResults(sdhInvoices);
                } else {
                    MessageBox.Show(this, SdlResources.getValue("strNoInvFound"), SdlResources.getValue("strNoResults"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
        }

        private void OnDateCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            // The pickers are enabled exactly when date filtering is on, so a disabled picker's
            // value is not applied by the normal search.
            if( OnDateCheckBox.Checked )
            {
                mOnDates = true;
                FromDatePicker.Enabled = true;
                ToDatePicker.Enabled = true;
            }
            else
            {
                mOnDates= false;
                FromDatePicker.Enabled = false;
                ToDatePicker.Enabled = false;
            }
        }
        /// <summary>
        /// Builds one row per invoice in list order. The first column is the InvoiceID, then the
        /// issue date, comments, recipient and user. BeginUpdate and EndUpdate keep the control
        /// from redrawing for each added row.
        /// </summary>
        private void showResults(List<SdhInvoice> invArr) {
            if (invArr != null) {
                int i = 0;
                InvListView.BeginUpdate();
                InvListView.Items.Clear();
                foreach (SdhInvoice invoice in invArr) {
                    // i is the item's image index and simply counts rows from 0.
                    ListViewItem lvItem = new ListViewItem(invoice.InvoiceID.ToString(), i);
                    lvItem.SubItems.Add(invoice.IssueDate.ToString("dd MMMM yyyy"));
                    lvItem.SubItems.Add(invoice.Comments);
                    // The recipient column uses the first case that applies: an account name when
                    // AccountID > 0, otherwise the guest name when ReservationID > 0, otherwise
                    // the fixed cash-sale text. For example, AccountID 0 and ReservationID 12
                    // shows the guest of reservation 12. Each of the first two cases makes a
                    // database call per row.
                    if (invoice.AccountID > 0) {
                        lvItem.SubItems.Add(SdlDB.DBServer.GetAccountName(invoice.AccountID));
                    } else if (invoice.AccountID <= 0 && invoice.ReservationID > 0) {
                        lvItem.SubItems.Add(SdlDB.DBServer.GetGuestName(invoice.ReservationID));
                    } else {
                        lvItem.SubItems.Add("Cash Sale Invoice");
                    }

                    lvItem.SubItems.Add(SdlCache.DisplayName(invoice.UserID));
                    // Every handler below casts Tag straight back to int, so Tag must stay a boxed
                    // int holding the InvoiceID.
                    lvItem.Tag = invoice.InvoiceID;
                    // Red is the only marker of a cancelled invoice;
                    // InvListView_SelectedIndexChanged reads this colour to decide whether Void
                    // and Change Date may be enabled.
                    if (invoice.IsCancelled) {
                        lvItem.ForeColor = Color.Red;
                    }
                    InvListView.Items.Add(lvItem);
                    i++;
                }
                InvListView.EndUpdate();
                // Refilling the list removes the selection, so Void starts disabled until a row is
                // picked again.
                VoidButton.Enabled = false;
            }
        }

        private void Closebutton_Click(object sender, System.EventArgs e)
        {
            // The button is also the form's CancelButton with DialogResult.Cancel, so Escape
            // reaches the same close.
            Close();
        }

        private void CustomInvButton_Click(object sender, System.EventArgs e) {
            Cursor cur = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            if (InvListView.SelectedItems.Count > 0) {
                // The selection check uses SelectedItems, but the invoice ID is taken from
                // FocusedItem; with MultiSelect off, these are normally the same row.
                SuhInvoices.ReproduceInvoice(false, (int)InvListView.FocusedItem.Tag);
            }
        }

        private void VoidButton_Click(object sender, System.EventArgs e) {
            // The venue setting is checked before the user permission, and Void is disabled so it
            // is not offered again in this session.
            if (!mActiveVenue.AllowInvoiceCancel) {
                MessageBox.Show(this, SdlResources.getValue("strVenSetCancInv"), SdlResources.getValue("strTrans"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                VoidButton.Enabled = false;
                return;
            }

            // Stops when ActiveUserMayExecute returns false for this code.
            if (!SdlCache.ActiveUserMayExecute(810, this)) {
                return;
            }

            // A row with a non-null Pastel_ExportID marks the invoice as exported; exported
            // invoices are refused before any prompt appears.
            int count = SdlDB.DBServer.CountRows("SdInvoices", "WHERE Pastel_ExportID IS NOT NULL AND InvoiceID=" + InvListView.FocusedItem.Tag);
            if (count > 0) {
                MessageBox.Show(this, "This invoice has already been exported to your accounting system. It may not be cancelled !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            Cursor oldCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            if( InvListView.SelectedItems.Count > 0 ) {
                // Offers a reprint first through the reprint button's own handler, defaulting to
                // Yes. Answering No still goes on to the void question.
                if( MessageBox.Show(this, SdlResources.getValue("strPrintInv"),SdlResources.getValue("strHPrintInv"),MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.Yes) {
                    CustomInvButton.PerformClick();
                }

                // The default button here is No (Button2), so pressing Enter does not void the
                // invoice.
                if( MessageBox.Show(this, SdlResources.getValue("strVoidInv"),SdlResources.getValue("strHVoidInv"),MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.Yes) {
                    string reason = string.Empty;
                    // When the venue asks for a reason, cancelling the reason dialog abandons the
                    // void entirely; otherwise reason stays empty.
                    if (SdlCache.ActiveVenuePromptReason) {
                        FennolioReason reasonFrm = new FennolioReason(SdlResources.getValue("strReasonRev"));
                        reasonFrm.ShowDialog(this);

                        if (!reasonFrm.Cancel) {
                            reason = reasonFrm.ReasonString;
                        } else {
                            return;
                        }
                    }

                    // The invoice comes from LoadInvoice and is then passed by ref to LoadInvoice1
                    // with the selected ID. Each handler below that reads a full invoice uses this
                    // same two-step load.
                    SdhInvoice invoice = SdlDB.DBServer.LoadInvoice();
                    SdlDB.DBServer.LoadInvoice1(ref invoice,(int)InvListView.FocusedItem.Tag);

                    // The activity log entry and the reservation status change run only when
                    // VoidInvoice returns true.
                    if (SdlDB.DBServer.VoidInvoice(invoice, (int)InvListView.FocusedItem.Tag, reason, SdlCache.ActiveUserID, true)) {
                        SdlDB.DBServer.AddActivity("User cancelled invoice #" + invoice.InvoiceID.ToString(), ActivityCategory.InvoiceCancel, invoice.InvoiceID, SdlCache.ActiveUserID);
                        // a checked-out reservation goes back to checked-in once its invoice is cancelled
                        if (invoice.ReservationID > 0) {
                            SdhReservation res = SdlDB.DBServer.LoadReservation1(invoice.ReservationID); 
                            if (res.ReservationStatusID == 3) {   // Checked-out
                                res.ReservationStatusID = 4;    // make the reservation Checked-in
                                SdlDB.DBServer.SaveReservation(ref res, SdlCache.ActiveUserID);
                            }
                        }
                    }

                    // Searching again repaints the voided invoice red and disables Void, whether
                    // or not the void succeeded.
                    searchInvoices();
                }
            } else {
                MessageBox.Show(this, SdlResources.getValue("strErrSelInv"), SdlResources.getValue("strInv"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            Cursor.Current = oldCursor;
        }

        private void ClearButton_Click(object sender, EventArgs e) {
            // In casual mode the criteria controls are hidden and the date checkbox must stay
            // checked, so only the dates and the list are reset.
            if (!mOnlyCasualSales) {
                mOnDates = false;
                InvNoTextBox.Text = FolioTextBox.Text = FirstNameTextBox.Text = LastNameTextBox.Text = "";
                OnDateCheckBox.Checked = false;
                FennolioAccounts.changeAccount(-1);
            }
            // From is reset first. If To was before today, From's ValueChanged handler moves To up
            // to today; if To was after today, the next line brings it back. Both end on today
            // either way.
            FromDatePicker.Value = System.DateTime.Today;
            ToDatePicker.Value = System.DateTime.Today;

            InvListView.Items.Clear();
        }

        private void ShowTranButton_Click(object sender, EventArgs e) {
            // Stops when ActiveUserMayExecute returns false for this code.
            if (!SdlCache.ActiveUserMayExecute(813, this)) {
                return;
            }

            Cursor oldCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            if (InvListView.SelectedItems.Count > 0) {
                SdhInvoice invoice = SdlDB.DBServer.LoadInvoice();
                SdlDB.DBServer.LoadInvoice1(ref invoice, (int)InvListView.FocusedItem.Tag);

                // An invoice whose Transactions is null opens no view and shows no message.
                if (invoice.Transactions != null) {
                    SuhInvoiceTransView invTransView = new SuhInvoiceTransView(invoice, null, "");
                    invTransView.ShowDialog(this);
                }
            } else {
                MessageBox.Show(this, SdlResources.getValue("strErrSelInv"), SdlResources.getValue("strInv"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            Cursor.Current = oldCursor;
        }

        private void buttonOpenReservation_Click(object sender, EventArgs e) {
            // Without a subscriber there is nowhere to send the reservation, so the click is
            // ignored.
            if (openReserSkinFunction == null) { return; }

            if (InvListView.SelectedItems != null && InvListView.SelectedItems.Count > 0) {
                // Uses the first selected row rather than FocusedItem, unlike the void and reprint
                // handlers.
                Int32 invID = (Int32)InvListView.SelectedItems[0].Tag;
                Int32 reservationID = -1;
                SdhInvoice invoice = SdlDB.DBServer.LoadInvoice();
                SdlDB.DBServer.LoadInvoice1(ref invoice, invID);
                reservationID = invoice.ReservationID;

                // Invoices with no reservation (ReservationID of 0 or less) raise no event.
                if (reservationID > 0) {
                    openReserSkinFunction.Invoke(reservationID);
                }
            }

        }

        /// <summary>
        /// Does the same as the open-reservation button: it loads the selected invoice and raises
        /// the event with its ReservationID when that is positive.
        /// </summary>
        private void InvListView_DoubleClick(object sender, EventArgs e) {
            if (openReserSkinFunction == null) { return; }

            if (InvListView.SelectedItems != null && InvListView.SelectedItems.Count > 0) {
                if (openReserSkinFunction == null) { return; }

                if (InvListView.SelectedItems != null && InvListView.SelectedItems.Count > 0) {
                    Int32 invID = (Int32)InvListView.SelectedItems[0].Tag;
                    Int32 reservationID = -1;
                    SdhInvoice invoice = SdlDB.DBServer.LoadInvoice();
                    SdlDB.DBServer.LoadInvoice1(ref invoice, invID);
                    reservationID = invoice.ReservationID;

                    if (reservationID > 0) {
                        openReserSkinFunction.Invoke(reservationID);
                    }
                }
            }
        }

        /// <summary>
        /// Runs on every selection change, including when rows are deselected. Each selection costs
        /// a credit-note count and a full invoice load.
        /// </summary>
        private void InvListView_SelectedIndexChanged(object sender, EventArgs e) {
            if (InvListView.SelectedItems != null && InvListView.SelectedItems.Count > 0) {
                int invID = (int)InvListView.SelectedItems[0].Tag;

                // An invoice counts as credited when any transaction not itself cancelled names it
                // as CreditNote_InvoiceID; such invoices cannot be voided from here.
                bool hasCreditNote = SdlDB.DBServer.CountRows("SdTransactions", "WHERE Cancel_TransactionID IS NULL AND CreditNote_InvoiceID = " + invID) > 0;

                CustomInvButton.Enabled = true;
                // A red row is a cancelled invoice, as painted by showResults, so it gets neither
                // Void nor Change Date.
                if (InvListView.FocusedItem.ForeColor != Color.Red) {
                    // Currently hide this button in the ESD version, as no provision has been made to modify the ESD system (yet).
                    // This wouldn't be available anyway, as we don't know how to register the change. I.e. it will have to be handled as an exiting system
                    VoidButton.Enabled = !SdlCache.Interfaces.ESDActive && !hasCreditNote;

                    // Currently hide this button in the ESD version, as no provision has been made to modify the ESD system (yet).
                    // This wouldn't be available anyway, as we don't know how to register the change. I.e. it will have to be handled as an exiting system
                    buttonChangeInvoiceDate.Enabled = !SdlCache.Interfaces.ESDActive;
                } else {
                    VoidButton.Enabled = false;
                    buttonChangeInvoiceDate.Enabled = false;
                }
                // enable / disable the open reservation button
                SdhInvoice invoice = SdlDB.DBServer.LoadInvoice();
                // Open Reservation is only switched on here, never off, for an invoice with a
                // reservation; it is switched off only in the branch for an empty selection.
                SdlDB.DBServer.LoadInvoice1(ref invoice,invID);

                if (invoice.ReservationID > 0) {
                    buttonOpenReservation.Enabled = true;
                }
            } else {
                // With nothing selected every action that needs an invoice is disabled, except the
                // reprint button, which checks the selection itself.
                VoidButton.Enabled = false;
                buttonOpenReservation.Enabled = false;
                buttonChangeInvoiceDate.Enabled = false;
            }
        }

        /// <summary>
        /// Attached to Load in InitializeComponent; deleting this method also means removing that
        /// subscription.
        /// </summary>
        private void SuhInvoiceSearch_Load(object sender, EventArgs e) {
        }

        /// <summary>
        /// Makes sure that the end date is never earlier than the start date
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FromDatePicker_ValueChanged(object sender, EventArgs e) {
            // Setting To here raises To's ValueChanged, but the two values are then equal, so
            // neither handler changes anything further and the pair cannot loop.
            if (FromDatePicker.Value > ToDatePicker.Value) {
                ToDatePicker.Value = FromDatePicker.Value;
            }
        }

        /// <summary>
        /// Makes sure that the start date is never later than the end date
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ToDatePicker_ValueChanged(object sender, EventArgs e) {
            // Mirror of the From handler: moving To before From drags From back to the same value.
            if (ToDatePicker.Value < FromDatePicker.Value) {
                FromDatePicker.Value = ToDatePicker.Value;
            }
        }

        /// <summary>
        /// Adjust the invoice date on the 'SdInvoice' table. Only allowed on non-cancelled invoices<br />
        /// and those that weren't exported to the financial application.<br />
        /// This just acts as a wrapper around the ChangeDate form.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonChangeInvoiceDate_Click(object sender, EventArgs e) {
            // Check the user's permission to change invoice dates.
            if (SdlCache.ActiveUserMayExecute(811, this) == false) { return; }

            // The invoice ID is read once, so the export check and the update both use the row
            // that was focused when the click happened.
            if (InvListView.SelectedItems.Count > 0) {
                Cursor oldCursor = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;
                int invID = (int)InvListView.FocusedItem.Tag;

                // Same exported-invoice test as in VoidButton_Click; here it runs only after a row
                // is confirmed selected.
                int count = SdlDB.DBServer.CountRows("SdInvoices", "WHERE Pastel_ExportID IS NOT NULL AND InvoiceID=" + invID);
                if (count > 0) {
                    MessageBox.Show(this, "The date may not be altered. The invoice has already been exported to your accounting system.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    Cursor.Current = oldCursor;
                    return;
                }

                // Prompt the user to enter a new date.
                SuhInvoiceDate invoiceDate = new SuhInvoiceDate();
                invoiceDate.ShowDialog(this);
                // A cancelled date dialog returns before the validity check and leaves the invoice
                // untouched.
                if (invoiceDate.Result == DialogResult.Cancel) { return; }

                // Check the new date for validity - the date may not be prior to the
                // latest accounting close (by function or full system close). Thus it should always be after the venOpen field in the SdVenue table.
                if (SdlDB.DBServer.IsValidInvoiceDate(invoiceDate.NewDate) == false) {
                    // IsValidInvoiceDate is checked before the no-change test below, so even the
                    // no-change marker date passes through this check.
                    Cursor.Current = oldCursor;
                    MessageBox.Show(this, "Date selected prior to latest accounting close", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                // Indicates a change has been made - we can only change the date. Nothing else.
                if (invoiceDate.NewDate != SqlDateTime.MinValue.Value) {
                    SdhInvoice invoice = SdlDB.DBServer.LoadInvoice();
                    SdlDB.DBServer.LoadInvoice1(ref invoice, invID);
                    // Only IssueDate is changed on the freshly loaded invoice before UpdateInvoice
                    // writes it back.
                    invoice.IssueDate = invoiceDate.NewDate;
                    SdlDB.DBServer.UpdateInvoice(ref invoice);
                }
                // Runs even when no new date was chosen, so the list always shows the stored state
                // after the dialog closes.
                searchInvoices();
                Cursor.Current = oldCursor;
            } else {
                MessageBox.Show(this, SdlResources.getValue("strErrSelInv"), SdlResources.getValue("strInv"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
    }
}
