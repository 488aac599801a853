/*
 * A dialog that lists the venue's accounting closes from SdlAccountingExports, creates a new close
 * after checking reservations, payments and mappings, posts a selected close to the configured
 * accounting system, and builds spreadsheet reports for a selected close. loadAccountsExported
 * fills the list 30 rows at a time, or all at once, newest first, and stores each export ID in the
 * row's Tag. It then calls doEnable, which sets every button from the selection. Handlers read the
 * chosen close back from that row, using both its Tag and its column text. Debtor reports flow
 * through generateBalances, getDebtors, getPayments and addDebtor, filtered by mayShow through
 * mSelectedAccountID and mShowOnlyGuestAccount.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using DorraVan;
using System.Collections.Generic;
using BelraBex;
using static BelraBex.Structs;
using static BelraBex.Enums;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using SharedUtils;

namespace ZenviDex
{
    using ClosedXML = DorraVan.ClosedXML;
    using JalvaVel.LordaliaWCF;
    using SdlCache = JalvaVel.SdlCache;
	public partial class SuhAccountingExport : FormTemplate
	{
		/// <summary>
		/// When set, mayShow passes only reservation rows that have no account.
		/// </summary>
		private bool mShowOnlyGuestAccount;
		/// <summary>
		/// -1 means no account filter.
		/// </summary>
		private int mSelectedAccountID = -1;
		/// <summary>
		/// 1-based row number of the first close on the current page.
		/// </summary>
		private int mRecordsFromSearchValue = 1;
		/// <summary>
		/// Assigned only in the constructor, and only when SdlDB.Active. Handlers read its
		/// AccountingSystem, PastelCompanyID, control accounts and posting flags.
		/// </summary>
		private SdlVenueInfo mActiveVenue;
		private System.Windows.Forms.Button PostButton;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button CloseButton;
		private System.Windows.Forms.GroupBox PreviousGroupBox;
		private System.Windows.Forms.ListView AccountsExportedListView;
		private System.Windows.Forms.ColumnHeader columnHeaderClosed;
		private System.Windows.Forms.Button ButtonCancel;
		private System.Windows.Forms.ColumnHeader columnHeaderUser;
		private System.Windows.Forms.ColumnHeader columnHeaderOpenBalance;
		private System.Windows.Forms.ColumnHeader columnHeaderTotalSales;
		private System.Windows.Forms.DateTimePicker ExportDateTimePicker;
		/// <summary>
		/// Set true only while CloseButton_Click resets the date picker after a refused date, and
		/// set false again right after.
		/// </summary>
		private bool mIgnore;
		private System.Windows.Forms.ColumnHeader columnHeaderID;
		private System.Windows.Forms.ColumnHeader columnHeaderExported;
		private System.Windows.Forms.Button DisplayAsPostedButton;
		private System.Windows.Forms.Button DisplayDetailTransButton;
		private System.Windows.Forms.ColumnHeader columnHeaderTotalPayments;
		private System.Windows.Forms.ColumnHeader columnHeaderTotalOther;
		private System.Windows.Forms.ColumnHeader columnHeaderCloseBalance;
		private System.Windows.Forms.Button buttonDeposits;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button buttonGuestDebtors;
		private System.Windows.Forms.Button buttonAllDebtors;
		private System.Windows.Forms.Button SelectButton;
		private System.Windows.Forms.ComboBox comboBoxAccounts;
		private Button buttonDepositsApplied;
        private Button buttonSkip;
        private Button buttonDisplayNext;
        private Button buttonDisplayAll;
        private Button buttonDisplayPrevious;
        public GroupBox groupBoxSummaryPosting;
        /// <summary>
        /// DisplayButton and ExportButton are public fields. doEnable turns both on only when
        /// exactly one close is selected.
        /// </summary>
        public Button DisplayButton;
        public Button ExportButton;
        /// <summary>
        /// Hidden by the designer. The constructor shows it, disabled, only for xero venues, and
        /// doEnable later decides whether it can be clicked.
        /// </summary>
        private Button ViewOnAccSysButton;
        private System.ComponentModel.Container components;

		/// <summary>
		/// One line of a debtor report. AccountID and ReservationID values of 0 or less mean none,
		/// and addDebtor groups on these.
		/// </summary>
		public struct Debtor
		{
			/// <summary>
			/// Written to column one of the debtor sheet after Trim. addDebtor may replace it with
			/// a group name or append the folio number.
			/// </summary>
			public string Name;
			/// <summary>
			/// Running sum of every line merged into this entry. generateBalances leaves out
			/// entries that net to zero.
			/// </summary>
			public decimal Balance;
			/// <summary>
			/// A value above 0 marks a reservation (folio) line.
			/// </summary>
			public int ReservationID;
			/// <summary>
			/// A value above 0 marks an account line, which addDebtor merges on this ID alone.
			/// </summary>
			public int AccountID;
		}

		/// <summary>
		/// Passed to generateReport by the three report buttons: Detailed from Display Detail
		/// Transactions, Summary from Display As Posted, and Selected from Selected Company.
		/// </summary>
		private enum reportType
		{
			Detailed,
			Summary,
			Selected
		}

		/// <summary>
		/// Chooses addDebtor's grouping. All folds accountless lines into Casual Sales or Guest
		/// Control. Guests keeps only accountless reservation lines, with one entry per folio.
		/// </summary>
		private enum debtorType
		{
			All,
			Guests
		}

		/// <summary>
		/// Builds the controls. Then, only when the database is active, it loads the venue, labels
		/// the accounting-system button, fills the close list and fills the company picker.
		/// </summary>
		public SuhAccountingExport()
		{
			InitializeComponent();
			if (SdlDB.Active)
			{
				mActiveVenue = SdlDB.DBServer.GetActiveVenue();
				if (mActiveVenue.AccountingSystem == (int)ReportAccountingType.xero)
				{
					ViewOnAccSysButton.Text = "View on Xero";
				}
				// Only sage and xero change the button. sage sets its text but leaves it hidden.
				// xero shows it disabled until doEnable finds an exported close and a Xero
				// organisation. Other systems keep the designer's hidden button.
				switch (mActiveVenue.AccountingSystem)
				{
					case (int)ReportAccountingType.sage:
						{
							ViewOnAccSysButton.Text = "View on Sage";
							break;
						}
					case (int)ReportAccountingType.xero:
						{
							ViewOnAccSysButton.Text = "View on Xero";
							ViewOnAccSysButton.Visible = true;
							ViewOnAccSysButton.Enabled = false;
							break;
						}
				}
				// Shows the newest page first. With no closes yet, the close button becomes
				// "Create", because the first close takes the create path.
				loadAccountsExported(1);
				// Runs after the list load. The picker does not depend on the selected close.
				loadCompanies();
				if (AccountsExportedListView.Items.Count <= 0)
				{
					CloseButton.Text = "Create";
				}
			}
		}

		/// <summary>
		/// Fills the company picker with active accounts that are either the venue's own account or
		/// of type 2 and above. Sorting is turned off while filling and back on after, so the list
		/// is sorted once.
		/// </summary>
		private void loadCompanies()
		{
			// With no cached accounts the picker is left as it was, neither cleared nor refilled.
			if (SdlCache.Accounts == null)
			{
				return;
			}
			this.comboBoxAccounts.Sorted = false;
			this.comboBoxAccounts.BeginUpdate();
			this.comboBoxAccounts.Items.Clear();
			this.comboBoxAccounts.Text = "";
			// One value is filled and added for each matching account. Each Add receives the ID
			// and name set just before it.
			SdlCache.ComboStruct newStruct = default(SdlCache.ComboStruct);
			foreach (AccountsStruct accountStruct in SdlCache.Accounts)
			{
				// Example: an active account of type 1 is listed only when it is the venue's own
				// account. An inactive account is never listed, whatever its type.
				if (accountStruct.mIsActive && (accountStruct.mAccountID == SdlCache.ActiveVenueAccountID || accountStruct.mAccountTypeID >= 2))
				{
					newStruct.mID = accountStruct.mAccountID;
					newStruct.mDesc = accountStruct.mName;
					this.comboBoxAccounts.Items.Add(newStruct);
				}
			}
			this.comboBoxAccounts.EndUpdate();
			this.comboBoxAccounts.Sorted = true;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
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
			this.PostButton = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.CloseButton = new System.Windows.Forms.Button();
			this.PreviousGroupBox = new System.Windows.Forms.GroupBox();
			this.AccountsExportedListView = new System.Windows.Forms.ListView();
			this.columnHeaderID = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderClosed = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderOpenBalance = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderTotalSales = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderTotalPayments = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderTotalOther = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderCloseBalance = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderExported = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderUser = new System.Windows.Forms.ColumnHeader();
			this.ButtonCancel = new System.Windows.Forms.Button();
			this.ExportDateTimePicker = new System.Windows.Forms.DateTimePicker();
			this.DisplayAsPostedButton = new System.Windows.Forms.Button();
			this.DisplayDetailTransButton = new System.Windows.Forms.Button();
			this.buttonDeposits = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.comboBoxAccounts = new System.Windows.Forms.ComboBox();
			this.buttonGuestDebtors = new System.Windows.Forms.Button();
			this.SelectButton = new System.Windows.Forms.Button();
			this.buttonDepositsApplied = new System.Windows.Forms.Button();
			this.buttonAllDebtors = new System.Windows.Forms.Button();
			this.buttonSkip = new System.Windows.Forms.Button();
			this.buttonDisplayNext = new System.Windows.Forms.Button();
			this.buttonDisplayAll = new System.Windows.Forms.Button();
			this.buttonDisplayPrevious = new System.Windows.Forms.Button();
			this.groupBoxSummaryPosting = new System.Windows.Forms.GroupBox();
			this.DisplayButton = new System.Windows.Forms.Button();
			this.ExportButton = new System.Windows.Forms.Button();
			this.ViewOnAccSysButton = new System.Windows.Forms.Button();
			this.PreviousGroupBox.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.groupBoxSummaryPosting.SuspendLayout();
			this.SuspendLayout();
			// 
			// PostButton
			// 
			this.PostButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.PostButton.Enabled = false;
			this.PostButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.PostButton.Location = new System.Drawing.Point(103, 550);
			this.PostButton.Name = "PostButton";
			this.PostButton.Size = new System.Drawing.Size(75, 25);
			this.PostButton.TabIndex = 129;
			this.PostButton.Text = "Post";
			this.PostButton.Click += new System.EventHandler(this.PostButton_Click);
			// 
			// label1
			// 
			this.label1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label1.Location = new System.Drawing.Point(16, 485);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(164, 43);
			this.label1.TabIndex = 134;
			this.label1.Text = "Close the accounting period and post to your accounting system";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// CloseButton
			// 
			this.CloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.CloseButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.CloseButton.Location = new System.Drawing.Point(12, 550);
			this.CloseButton.Name = "CloseButton";
			this.CloseButton.Size = new System.Drawing.Size(75, 25);
			this.CloseButton.TabIndex = 128;
			this.CloseButton.Text = "Close";
			this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
			// 
			// PreviousGroupBox
			// 
			this.PreviousGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.PreviousGroupBox.Controls.Add(this.AccountsExportedListView);
			this.PreviousGroupBox.Location = new System.Drawing.Point(8, 5);
			this.PreviousGroupBox.Name = "PreviousGroupBox";
			this.PreviousGroupBox.Size = new System.Drawing.Size(784, 479);
			this.PreviousGroupBox.TabIndex = 123;
			this.PreviousGroupBox.TabStop = false;
			this.PreviousGroupBox.Text = "Previous Closes";
			// 
			// AccountsExportedListView
			// 
			this.AccountsExportedListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.AccountsExportedListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																										this.columnHeaderID,
																										this.columnHeaderClosed,
																										this.columnHeaderOpenBalance,
																										this.columnHeaderTotalSales,
																										this.columnHeaderTotalPayments,
																										this.columnHeaderTotalOther,
																										this.columnHeaderCloseBalance,
																										this.columnHeaderExported,
																										this.columnHeaderUser});
			this.AccountsExportedListView.FullRowSelect = true;
			this.AccountsExportedListView.GridLines = true;
			this.AccountsExportedListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.AccountsExportedListView.HideSelection = false;
			this.AccountsExportedListView.Location = new System.Drawing.Point(3, 19);
			this.AccountsExportedListView.MultiSelect = false;
			this.AccountsExportedListView.Name = "AccountsExportedListView";
			this.AccountsExportedListView.Size = new System.Drawing.Size(775, 454);
			this.AccountsExportedListView.TabIndex = 1;
			this.AccountsExportedListView.UseCompatibleStateImageBehavior = false;
			this.AccountsExportedListView.View = System.Windows.Forms.View.Details;
			this.AccountsExportedListView.SelectedIndexChanged += new System.EventHandler(this.AccountsExportedListView_SelectedIndexChanged);
			// 
			// columnHeaderID
			// 
			this.columnHeaderID.Text = "ID";
			// 
			// columnHeaderClosed
			// 
			this.columnHeaderClosed.Text = "Closed";
			this.columnHeaderClosed.Width = 130;
			// 
			// columnHeaderOpenBalance
			// 
			this.columnHeaderOpenBalance.Text = "Opening Balance";
			this.columnHeaderOpenBalance.Width = 100;
			// 
			// columnHeaderTotalSales
			// 
			this.columnHeaderTotalSales.Text = "Invoiced Revenue";
			this.columnHeaderTotalSales.Width = 100;
			// 
			// columnHeaderTotalPayments
			// 
			this.columnHeaderTotalPayments.Text = "Total Receipts";
			this.columnHeaderTotalPayments.Width = 100;
			// 
			// columnHeaderTotalOther
			// 
			this.columnHeaderTotalOther.Text = "Total Other";
			this.columnHeaderTotalOther.Width = 100;
			// 
			// columnHeaderCloseBalance
			// 
			this.columnHeaderCloseBalance.Text = "Closing Balance";
			this.columnHeaderCloseBalance.Width = 100;
			// 
			// columnHeaderExported
			// 
			this.columnHeaderExported.Tag = "";
			this.columnHeaderExported.Text = "Exported";
			this.columnHeaderExported.Width = 130;
			// 
			// columnHeaderUser
			// 
			this.columnHeaderUser.Text = "User";
			this.columnHeaderUser.Width = 120;
			// 
			// ButtonCancel
			// 
			this.ButtonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.ButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.ButtonCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.ButtonCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.ButtonCancel.Location = new System.Drawing.Point(707, 603);
			this.ButtonCancel.Name = "ButtonCancel";
			this.ButtonCancel.Size = new System.Drawing.Size(85, 25);
			this.ButtonCancel.TabIndex = 133;
			this.ButtonCancel.Text = "Cancel";
			// 
			// ExportDateTimePicker
			// 
			this.ExportDateTimePicker.CalendarFont = new System.Drawing.Font("Microsoft Sans Serif", 8.5F);
			this.ExportDateTimePicker.CustomFormat = "ddMMMMyyyy";
			this.ExportDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.ExportDateTimePicker.Location = new System.Drawing.Point(14, 524);
			this.ExportDateTimePicker.Name = "ExportDateTimePicker";
			this.ExportDateTimePicker.Size = new System.Drawing.Size(160, 20);
			this.ExportDateTimePicker.TabIndex = 135;
			this.ExportDateTimePicker.ValueChanged += new System.EventHandler(this.ExportDateTimePicker_ValueChanged);
			// 
			// DisplayAsPostedButton
			// 
			this.DisplayAsPostedButton.Enabled = false;
			this.DisplayAsPostedButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.DisplayAsPostedButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.DisplayAsPostedButton.Location = new System.Drawing.Point(6, 18);
			this.DisplayAsPostedButton.Name = "DisplayAsPostedButton";
			this.DisplayAsPostedButton.Size = new System.Drawing.Size(110, 25);
			this.DisplayAsPostedButton.TabIndex = 136;
			this.DisplayAsPostedButton.Text = "Display As Posted";
			this.DisplayAsPostedButton.Click += new System.EventHandler(this.DisplayAsPostedButton_Click);
			// 
			// DisplayDetailTransButton
			// 
			this.DisplayDetailTransButton.Enabled = false;
			this.DisplayDetailTransButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.DisplayDetailTransButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.DisplayDetailTransButton.Location = new System.Drawing.Point(6, 49);
			this.DisplayDetailTransButton.Name = "DisplayDetailTransButton";
			this.DisplayDetailTransButton.Size = new System.Drawing.Size(110, 38);
			this.DisplayDetailTransButton.TabIndex = 137;
			this.DisplayDetailTransButton.Text = "Display Detail Transactions";
			this.DisplayDetailTransButton.Click += new System.EventHandler(this.DisplayDetailTransButton_Click);
			// 
			// buttonDeposits
			// 
			this.buttonDeposits.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.buttonDeposits.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.buttonDeposits.Location = new System.Drawing.Point(122, 18);
			this.buttonDeposits.Name = "buttonDeposits";
			this.buttonDeposits.Size = new System.Drawing.Size(112, 25);
			this.buttonDeposits.TabIndex = 138;
			this.buttonDeposits.Text = "Deposits On Hand";
			this.buttonDeposits.Click += new System.EventHandler(this.buttonDeposits_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.groupBox1.Controls.Add(this.comboBoxAccounts);
			this.groupBox1.Controls.Add(this.buttonGuestDebtors);
			this.groupBox1.Controls.Add(this.SelectButton);
			this.groupBox1.Controls.Add(this.buttonDepositsApplied);
			this.groupBox1.Controls.Add(this.buttonAllDebtors);
			this.groupBox1.Controls.Add(this.DisplayAsPostedButton);
			this.groupBox1.Controls.Add(this.DisplayDetailTransButton);
			this.groupBox1.Controls.Add(this.buttonDeposits);
			this.groupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.groupBox1.Location = new System.Drawing.Point(180, 535);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(513, 93);
			this.groupBox1.TabIndex = 139;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Reports";
			// 
			// comboBoxAccounts
			// 
			this.comboBoxAccounts.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
			this.comboBoxAccounts.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
			this.comboBoxAccounts.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxAccounts.DropDownWidth = 200;
			this.comboBoxAccounts.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.comboBoxAccounts.FormattingEnabled = true;
			this.comboBoxAccounts.Location = new System.Drawing.Point(240, 19);
			this.comboBoxAccounts.Name = "comboBoxAccounts";
			this.comboBoxAccounts.Size = new System.Drawing.Size(124, 21);
			this.comboBoxAccounts.TabIndex = 143;
			// 
			// buttonGuestDebtors
			// 
			this.buttonGuestDebtors.Enabled = false;
			this.buttonGuestDebtors.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.buttonGuestDebtors.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.buttonGuestDebtors.Location = new System.Drawing.Point(331, 49);
			this.buttonGuestDebtors.Name = "buttonGuestDebtors";
			this.buttonGuestDebtors.Size = new System.Drawing.Size(85, 25);
			this.buttonGuestDebtors.TabIndex = 142;
			this.buttonGuestDebtors.Text = "Guest Debtors";
			this.buttonGuestDebtors.Click += new System.EventHandler(this.buttonGuestDebtors_Click);
			// 
			// SelectButton
			// 
			this.SelectButton.AutoSize = true;
			this.SelectButton.Enabled = false;
			this.SelectButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.SelectButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.SelectButton.Location = new System.Drawing.Point(370, 18);
			this.SelectButton.Name = "SelectButton";
			this.SelectButton.Size = new System.Drawing.Size(137, 25);
			this.SelectButton.TabIndex = 140;
			this.SelectButton.Text = "Selected Company";
			this.SelectButton.UseVisualStyleBackColor = true;
			this.SelectButton.Click += new System.EventHandler(this.SelectButton_Click);
			// 
			// buttonDepositsApplied
			// 
			this.buttonDepositsApplied.Enabled = false;
			this.buttonDepositsApplied.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.buttonDepositsApplied.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.buttonDepositsApplied.Location = new System.Drawing.Point(122, 49);
			this.buttonDepositsApplied.Name = "buttonDepositsApplied";
			this.buttonDepositsApplied.Size = new System.Drawing.Size(112, 38);
			this.buttonDepositsApplied.TabIndex = 141;
			this.buttonDepositsApplied.Text = "Deposits Received && Applied";
			this.buttonDepositsApplied.Click += new System.EventHandler(this.buttonDepositsApplied_Click);
			// 
			// buttonAllDebtors
			// 
			this.buttonAllDebtors.Enabled = false;
			this.buttonAllDebtors.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.buttonAllDebtors.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.buttonAllDebtors.Location = new System.Drawing.Point(240, 49);
			this.buttonAllDebtors.Name = "buttonAllDebtors";
			this.buttonAllDebtors.Size = new System.Drawing.Size(85, 25);
			this.buttonAllDebtors.TabIndex = 141;
			this.buttonAllDebtors.Text = "All Debtors";
			this.buttonAllDebtors.Click += new System.EventHandler(this.buttonAllDebtors_Click);
			// 
			// buttonSkip
			// 
			this.buttonSkip.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonSkip.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.buttonSkip.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.buttonSkip.Location = new System.Drawing.Point(707, 538);
			this.buttonSkip.Name = "buttonSkip";
			this.buttonSkip.Size = new System.Drawing.Size(85, 25);
			this.buttonSkip.TabIndex = 140;
			this.buttonSkip.Text = "Skip Upload";
			this.buttonSkip.Visible = false;
			this.buttonSkip.Click += new System.EventHandler(this.buttonSkip_Click);
			// 
			// buttonDisplayNext
			// 
			this.buttonDisplayNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonDisplayNext.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.buttonDisplayNext.Location = new System.Drawing.Point(699, 486);
			this.buttonDisplayNext.Name = "buttonDisplayNext";
			this.buttonDisplayNext.Size = new System.Drawing.Size(90, 45);
			this.buttonDisplayNext.TabIndex = 144;
			this.buttonDisplayNext.Text = "Display Next 30";
			this.buttonDisplayNext.UseVisualStyleBackColor = true;
			this.buttonDisplayNext.Click += new System.EventHandler(this.buttonDisplayNext_Click);
			// 
			// buttonDisplayAll
			// 
			this.buttonDisplayAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonDisplayAll.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.buttonDisplayAll.Location = new System.Drawing.Point(603, 486);
			this.buttonDisplayAll.Name = "buttonDisplayAll";
			this.buttonDisplayAll.Size = new System.Drawing.Size(90, 45);
			this.buttonDisplayAll.TabIndex = 143;
			this.buttonDisplayAll.Text = "Display All";
			this.buttonDisplayAll.UseVisualStyleBackColor = true;
			this.buttonDisplayAll.Click += new System.EventHandler(this.buttonDisplayAll_Click);
			// 
			// buttonDisplayPrevious
			// 
			this.buttonDisplayPrevious.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonDisplayPrevious.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.buttonDisplayPrevious.Location = new System.Drawing.Point(507, 486);
			this.buttonDisplayPrevious.Name = "buttonDisplayPrevious";
			this.buttonDisplayPrevious.Size = new System.Drawing.Size(90, 45);
			this.buttonDisplayPrevious.TabIndex = 142;
			this.buttonDisplayPrevious.Text = "Display Previous 30";
			this.buttonDisplayPrevious.UseVisualStyleBackColor = true;
			this.buttonDisplayPrevious.Click += new System.EventHandler(this.buttonDisplayPrevious_Click);
			// 
			// groupBoxSummaryPosting
			// 
			this.groupBoxSummaryPosting.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBoxSummaryPosting.Controls.Add(this.DisplayButton);
			this.groupBoxSummaryPosting.Controls.Add(this.ExportButton);
			this.groupBoxSummaryPosting.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.groupBoxSummaryPosting.Location = new System.Drawing.Point(6, 583);
			this.groupBoxSummaryPosting.Name = "groupBoxSummaryPosting";
			this.groupBoxSummaryPosting.Size = new System.Drawing.Size(174, 49);
			this.groupBoxSummaryPosting.TabIndex = 150;
			this.groupBoxSummaryPosting.TabStop = false;
			this.groupBoxSummaryPosting.Text = "Posting";
			// 
			// DisplayButton
			// 
			this.DisplayButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.DisplayButton.Enabled = false;
			this.DisplayButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.DisplayButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.DisplayButton.Location = new System.Drawing.Point(6, 18);
			this.DisplayButton.Name = "DisplayButton";
			this.DisplayButton.Size = new System.Drawing.Size(75, 25);
			this.DisplayButton.TabIndex = 145;
			this.DisplayButton.Text = "Display";
			this.DisplayButton.Click += new System.EventHandler(this.DisplayButton_Click);
			// 
			// ExportButton
			// 
			this.ExportButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.ExportButton.Enabled = false;
			this.ExportButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.ExportButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.ExportButton.Location = new System.Drawing.Point(87, 18);
			this.ExportButton.Name = "ExportButton";
			this.ExportButton.Size = new System.Drawing.Size(75, 25);
			this.ExportButton.TabIndex = 146;
			this.ExportButton.Text = "Export";
			this.ExportButton.Click += new System.EventHandler(this.ExportButton_Click);
			// 
			// ViewOnAccSysButton
			// 
			this.ViewOnAccSysButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.ViewOnAccSysButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.ViewOnAccSysButton.Location = new System.Drawing.Point(411, 486);
			this.ViewOnAccSysButton.Name = "ViewOnAccSysButton";
			this.ViewOnAccSysButton.Size = new System.Drawing.Size(90, 45);
			this.ViewOnAccSysButton.TabIndex = 151;
			this.ViewOnAccSysButton.Text = "View on Xero";
			this.ViewOnAccSysButton.UseVisualStyleBackColor = true;
			this.ViewOnAccSysButton.Visible = false;
			this.ViewOnAccSysButton.Click += new System.EventHandler(this.ViewOnAccSysButton_Click);
			// 
			// SuhAccountingExport
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.ClientSize = new System.Drawing.Size(794, 641);
			this.Controls.Add(this.ViewOnAccSysButton);
			this.Controls.Add(this.groupBoxSummaryPosting);
			this.Controls.Add(this.buttonDisplayNext);
			this.Controls.Add(this.buttonDisplayAll);
			this.Controls.Add(this.buttonDisplayPrevious);
			this.Controls.Add(this.buttonSkip);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.ExportDateTimePicker);
			this.Controls.Add(this.PostButton);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.CloseButton);
			this.Controls.Add(this.PreviousGroupBox);
			this.Controls.Add(this.ButtonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Margin = new System.Windows.Forms.Padding(4);
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size(800, 670);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(729, 482);
			this.Name = "SuhAccountingExport";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Accounting Close && Post";
			this.PreviousGroupBox.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBoxSummaryPosting.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region "Load Accounts Exported"
		/// <summary>
		/// Fills the list with closes read from SdlAccountingExports. pFrom is the 1-based,
		/// newest-first row where the page starts, and any negative value loads every close. Each
		/// row gets nine columns in SELECT order, with the export ID as its Tag. The list is
		/// cleared first, so an empty result leaves it empty, and doEnable then resets every
		/// button. Callers pass 1 after a change, so the newest close is on top.
		/// </summary>
		public void loadAccountsExported(int pFrom)
		{
			try
			{
				// The SELECT order fixes the row[n] positions read below and the list's column
				// order: 0 ID, 1 DateClosed, 2 OpenBalance, 3 Sales, 4 Payments, 5 Expenses, 6
				// CloseBalance, 7 DateExported, 8 UserID.
				string sql = "SELECT AccountingExportID,DateClosed,OpenBalance,Sales,Payments,Expenses,CloseBalance,DateExported,UserID";
				if (pFrom >= 0)
				{
					// ROW_NUMBER runs newest first, and each page holds RowNum from pFrom to
					// pFrom+29. Example: pFrom 31 shows the 31st to 60th newest closes. A negative
					// pFrom loads every close.
					sql += " FROM(SELECT ROW_NUMBER() OVER(ORDER BY AccountingExportID DESC) AS RowNum, * FROM SdlAccountingExports WITH (NOLOCK)) AS Exports " +
						"WHERE RowNum >= " + pFrom.ToString() + " AND RowNum < " + (pFrom + 30).ToString() + 
						" ORDER BY RowNum";
				}
				else
				{
					// Uses the same newest-first order as the paged query, so the row order does
					// not depend on the mode.
					sql += " FROM SdlAccountingExports (NOLOCK) ORDER BY AccountingExportID DESC";
				}
				DataTable rsData = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));

				// BeginUpdate and EndUpdate bracket the refill, so the control redraws once for
				// the whole page.
				AccountsExportedListView.BeginUpdate();
				// Clearing the items drops the selection. After every reload no close is selected,
				// and doEnable turns the report and post buttons off until the user picks one.
				AccountsExportedListView.Items.Clear();
				foreach (DataRow row in rsData.Rows)
				{
					// The same ID goes to the first column and to the Tag. buttonDeposits_Click
					// reads the column text, and the other handlers read the Tag.
					int exportID = SdlDB.SQLGetId(row[0]);
					ListViewItem accountsItem = new ListViewItem(exportID.ToString());
					// getPreviousCloseDate, getPayments and the report handlers parse this text
					// back with Convert.ToDateTime, so it must stay parseable. It keeps the
					// seconds, to which generateBalances adds one.
					accountsItem.SubItems.Add(SdlDB.SQLGetDateTime(row[1]).ToString("dd MMMM yyyy HH:mm:ss"));
					// DisplayButton_Click and ExportButton_Click parse the opening and closing
					// balance texts back with Convert.ToDecimal.
					accountsItem.SubItems.Add(SdlDB.SQLGetDecimal(row[2]).ToString("0.00"));
					accountsItem.SubItems.Add(SdlDB.SQLGetDecimal(row[3]).ToString("0.00"));
					accountsItem.SubItems.Add(SdlDB.SQLGetDecimal(row[4]).ToString("0.00"));
					accountsItem.SubItems.Add(SdlDB.SQLGetDecimal(row[5]).ToString("0.00"));
					accountsItem.SubItems.Add(SdlDB.SQLGetDecimal(row[6]).ToString("0.00"));
					// DateExported stays blank until the close is posted. Other code treats an
					// empty Exported column as "not yet exported".
					if (row[7] == System.DBNull.Value || row[7] == null)
					{
						accountsItem.SubItems.Add("");
					}
					else
					{
						// Other code reads this column back with ParseExact in "dd/MM/yyyy
						// HH:mm:ss", so the two formats must stay the same.
						accountsItem.SubItems.Add(SdlDB.SQLGetDateTime(row[7]).ToString("dd/MM/yyyy HH:mm:ss"));
					}
					// Looks the user's name up in the cache by the stored user ID.
					accountsItem.SubItems.Add(SdlCache.GetUserFirstLastName(SdlDB.SQLGetId(row[8])));
					// The Tag holds the export ID as a boxed int. Handlers cast it straight to
					// int.
					accountsItem.Tag = exportID;
					AccountsExportedListView.Items.Add(accountsItem);
				}
				AccountsExportedListView.EndUpdate();
				doEnable();
			}
			catch (Exception ex)
			{
				// Any failure in the query, the list fill or doEnable is rethrown with this
				// message, with the original as the inner exception.
				throw new Exception("Could not load accounting exports", ex);
			}
		}
		/// <summary>
		/// true moves the window 30 rows toward the newest closes, never below row 1. Example: 31
		/// goes to 1, and 1 stays 1. false moves 30 rows toward older closes with no upper limit,
		/// so paging past the end shows an empty list.
		/// </summary>
		private int getSearchValue(bool pNext)
		{
			if (pNext)
			{
				// Example: from 1 the value stays 1 rather than becoming -29, which
				// loadAccountsExported would treat as "load all".
				if (mRecordsFromSearchValue < 30)
				{
					mRecordsFromSearchValue = 1;
				}
				else
				{
					mRecordsFromSearchValue -= 30;
				}
			}
			else
			{
				// Example: 31 becomes 61, which shows the 61st to 90th newest closes.
				mRecordsFromSearchValue += 30;
			}
			return mRecordsFromSearchValue;
		}
		#endregion
		#region "Accounting export"
		/// <summary>
		/// Does nothing. The picker's value is read only when Close is clicked and when a payment
		/// split sets the copy's effective date.
		/// </summary>
		private void ExportDateTimePicker_ValueChanged(object sender, EventArgs e)
		{
		}

        /// <summary>
        /// Closes the accounting period up to the end of the picked day. The checks run in order: a
        /// date after the last close, a date in the past, no pending no-shows, no open
        /// reservations, setup for the venue's accounting system, and valid account data. After
        /// confirmation, the first close splits part-allocated payments, stops on multi-invoice
        /// payments, and calls CreateAccountingExport. Later closes call SaveAccountingExport. Each
        /// refused check shows a message and returns with nothing changed.
        /// </summary>
        private void CloseButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Disabled for the whole run. The finally block re-enables it and resets the
                // cursor on every exit, early returns included.
                CloseButton.Enabled = false;
                // Picking 14 March gives 14 March 23:59:59.997. Going back 3 ms rather than 1 ms
                // keeps the value inside the day after SQL Server datetime rounding, so every "<=
                // @Date" test below covers the whole chosen day.
                DateTime exportDate = ExportDateTimePicker.Value.Date.AddDays(1).AddMilliseconds(-3);

                // Whether closes exist is judged from the rows loaded in the list.
                if (AccountsExportedListView.Items.Count > 0)
                {
                    // The last close date comes from the database, not from the list rows.
                    DateTime lastClose = SdlDB.DBServer.GetLastClosedAccountingDate();
                    // A new close must be later than the last one. This test runs only when closes
                    // exist, so the first close may use any past date.
                    if (exportDate.Date <= lastClose.Date)
                    {
                        // mIgnore is raised only around the reset of the picker to today. The user
                        // then has to pick a new date.
                        mIgnore = true;
                        MessageBox.Show(this, "The selected date can't be older than the last close date.", "Semper", MessageBoxButtons.OK,
                            MessageBoxIcon.Exclamation);
                        ExportDateTimePicker.Value = DateTime.Now;
                        mIgnore = false;
                        return;
                    }
                }

                // Today and future dates are rejected, so a period is closed only after its last
                // day has ended.
                if (exportDate.Date >= DateTime.Now.Date)
                {
                    MessageBox.Show(this, "The period selected must be in the past !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // Unprocessed no-show reservations departing on or before the close block it. They
                // are checked first so the user gets this message before the more general one
                // below.
                int ignore = SdlDB.DBServer.CountRows1("SdReservations", exportDate, "WHERE DateDepart <= @Date AND NoShow=" + SdlDB.SQLBoolean(true) + "  AND ReservationStatusID<>" + ((int)ReservationStatus.CheckedOut).ToString()
                    + "  AND ReservationStatusID<>" + ((int)ReservationStatus.Cancelled).ToString() + " AND IsActive = " + SdlDB.SQLBoolean(true), "@Date");
                // CountRows1 binds exportDate to @Date, so the 23:59:59.997 instant takes part in
                // the DateDepart test.
                if (ignore > 0)
                {
                    MessageBox.Show(this, "There are No Show reservations that need to be processed before continuing.", "Semper",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // Any active reservation departing on or before the close must be checked out,
                // cancelled or complete. Otherwise its charges would fall in a closed period.
                int count = SdlDB.DBServer.CountRows1("SdReservations", exportDate, "WHERE DateDepart <= @Date AND ReservationStatusID NOT IN (" +
                     ((int)ReservationStatus.CheckedOut).ToString() + "," + ((int)ReservationStatus.Cancelled).ToString() + "," + ((int)ReservationStatus.PaidCheckedOut).ToString()
                     + ")  AND IsActive = " + SdlDB.SQLBoolean(true), "@Date");
                if (count > 0)
                {
                    MessageBox.Show(this, "There are reservations that have not been checked out and fall within the period selected." +
                        " First correct those reservations before continuing.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // sage setup needs a company ID of 0 or more and a positive mapped ID on every
                // product mapped to a GL account.
                if (SdlCache.ActiveVenueAccountingSystem == (int)ReportAccountingType.sage)
                {
                    if (mActiveVenue.PastelCompanyID < 0)
                    {
                        MessageBox.Show(this, "Please set your Company ID under Venue Settings before continuing.", "Semper",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    if (!allProductsHavePastelIDs())
                    {
                        MessageBox.Show(this, "There are products without Accounting IDs.\nPlease update the accounting tables first !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }

                // xero setup needs every mapped product to carry one of its three identifiers. See
                // allProductsHaveXeroIDs.
                if (SdlCache.ActiveVenueAccountingSystem == (int)ReportAccountingType.xero)
                {
                    if (!allProductsHaveXeroIDs())
                    {
                        MessageBox.Show(this, "There are products without Accounting IDs.\nPlease update the accounting tables first !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }

                // For pastel venues, duplicate account numbers are only a warning: the user sees
                // up to 20 of them and may go on.
                if (mActiveVenue.AccountingSystem == (int)ReportAccountingType.pastel)
                {
                    string warning = "";
                    List<string> warnings = SdlDB.DBServer.GetDuplicateAccNumbers();
                    if ((warnings != null) && warnings.Count > 0)
                    {
                        warning = "The following accounts have duplicate account numbers:\n";
                        // The message lists at most 20 accounts. The break comes right after the
                        // 20th (index 19), and " . . . " marks that the list was cut short.
                        for (int count2 = 0; count2 < warnings.Count; count2++)
                        {
                            warning = warning + "\n" + warnings[count2];
                            if (count2 == 19)
                            {
                                warning = warning + " . . . ";
                                break;
                            }
                        }
                        warning = warning + "\nWould you like to continue?";
                        // Any answer but Yes ends the close before any data changes.
                        if (MessageBox.Show(warning, SdlResources.getValue("strAccounts"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                        {
                            return;
                        }
                    }
                }

                string alertStr = "";
                // ValidateAccountData fills alertStr with the reason when it returns false, so
                // alertStr must start empty.
                if (!SdlDB.DBServer.ValidateAccountData(ref alertStr))
                {
                    MessageBox.Show(this, alertStr, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // The prompt shows only the date. Example: picking 14 March shows "14 March"
                // followed by the year, not the 23:59:59.997 time.
                if (MessageBox.Show(this, "This will close the period up to and including " + exportDate.ToString("dd MMMM yyyy") + ".\n\nDo you wish to continue ?", "Semper", MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    Cursor.Current = Cursors.WaitCursor;
                    // The very first close (an empty list, with the button reading "Create") goes
                    // through CreateAccountingExport, after the payment checks above. Later closes
                    // only call SaveAccountingExport and skip the payment checks.
                    if (AccountsExportedListView.Items.Count <= 0)
                    {
                        // Locals for the two payment queries that only the first close runs.
                        string sql = "";
                        List<DBParam> lParams = new List<DBParam>();
                        DBParam newPrm;
                        DataTable outList = new DataTable();
                        DataTable outList1 = new DataTable();
                        // Finds part-allocated payments: negative payments banked by the close,
                        // with an allocated, uncancelled link, whose links created by the close
                        // add up to less than the payment. Example: -1000 with -600 allocated
                        // gives a remainder of -400. Columns: 0 ID, 1 account name or else contact
                        // name, 2 Comments, 3 Amount, 4 comma-joined invoice IDs, 5 remainder, in
                        // the positions generatePaymentErrors reads.
                        sql = "SELECT SdTransactions.TransactionID," +
                              "ISNULL((select Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID = SdTransactions.AccountID), " +
                                "(select ltrim(isnull(FirstName, '') + ' ' + isnull(LastName, '')) FROM " + SdlCache.GetSharedTableName("SdContacts") + " (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID = SdTransactions.ContactID)) as [Account],Comments,Amount," +
                              "(SELECT ltrim(str(InvoiceID)) + ',' AS [text()] FROM SxInvoiceTransaction (NOLOCK) WHERE SxInvoiceTransaction.IsCancelled=" + SdlDB.SQLBoolean(false) + " AND SxInvoiceTransaction.TransactionID=SdTransactions.TransactionID For XML PATH ('')) as [Invoices]," +
                              "(SdTransactions.Amount - (SELECT SUM(SxInvoiceTransaction.Amount) FROM SxInvoiceTransaction (NOLOCK) WHERE SxInvoiceTransaction.IsCancelled=0 AND SxInvoiceTransaction.TransactionID=SdTransactions.TransactionID AND SxInvoiceTransaction.DateCreated<=@Date)) from SdTransactions where SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.BankDate<=@Date AND SdTransactions.TransactionID in (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction (NOLOCK) WHERE SxInvoiceTransaction.IsCancelled=" + SdlDB.SQLBoolean(false) + " AND SxInvoiceTransaction.IsAllocated=" + SdlDB.SQLBoolean(true) + ") AND SdTransactions.Amount <> (SELECT SUM(SxInvoiceTransaction.Amount) FROM SxInvoiceTransaction (NOLOCK) WHERE SxInvoiceTransaction.IsCancelled=" + SdlDB.SQLBoolean(false) + " AND SxInvoiceTransaction.TransactionID=SdTransactions.TransactionID AND SxInvoiceTransaction.DateCreated<=@Date)" +
                              "\tAND SdTransactions.PaymentTypeID IS NOT NULL AND SdTransactions.Amount < 0 AND (SdTransactions.Amount - (SELECT SUM(SxInvoiceTransaction.Amount) FROM SxInvoiceTransaction (NOLOCK) WHERE SxInvoiceTransaction.IsCancelled = 0 AND SxInvoiceTransaction.TransactionID = SdTransactions.TransactionID AND SxInvoiceTransaction.DateCreated <= @Date)) < 0";
                        // Each query gets a new parameter list holding only @Date, the close
                        // instant.
                        lParams = new List<DBParam>();
                        newPrm = new DBParam();
                        newPrm.Name = "@Date";
                        newPrm.DBType = DbType.DateTime;
                        newPrm.Value = exportDate;
                        lParams.Add(newPrm);
                        outList = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(sql, lParams));
                        // This splits part-allocated negative payments before the close. Its
                        // return value is ignored, because after the split the close can continue.
                        generatePaymentErrors(outList, true, exportDate);
                        // Finds payments that need correcting by hand. These are negative payments
                        // banked by the close but effective after it, with more than one
                        // allocated, uncancelled link created by the close. Each must also belong
                        // to a reservation or be linked to an uncancelled invoice issued after the
                        // close. Columns 0 to 4 match the query above, there is no remainder, and
                        // rows are ordered by transaction ID.
                        sql = "SELECT SdTransactions.TransactionID," +
                              "ISNULL((select Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID = SdTransactions.AccountID), " +
                                "(select ltrim(isnull(FirstName, '') + ' ' + isnull(LastName, '')) FROM " + SdlCache.GetSharedTableName("SdContacts") + " (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID = SdTransactions.ContactID)) as [Account],Comments,Amount," +
                              "(SELECT ltrim(str(InvoiceID)) + ',' AS [text()] FROM SxInvoiceTransaction (NOLOCK) WHERE SxInvoiceTransaction.IsCancelled=0 AND SxInvoiceTransaction.TransactionID=SdTransactions.TransactionID For XML PATH ('')) as [Invoices]" +
                            " FROM SdTransactions (NOLOCK) WHERE Cancel_TransactionID IS NULL" +
                              "\tAND SdTransactions.PaymentTypeID IS NOT NULL AND SdTransactions.Amount < 0 AND SdTransactions.BankDate<=@Date and SdTransactions.DateEffective>@Date AND TransactionID in (SELECT B.TransactionID FROM SxInvoiceTransaction B (NOLOCK) WHERE B.IsAllocated=" + SdlDB.SQLBoolean(true) + " AND B.DateCreated<=@Date and B.IsCancelled=" + SdlDB.SQLBoolean(false) + " GROUP BY B.TransactionID HAVING COUNT(*) > 1) AND ((ReservationID IS NOT NULL AND SdTransactions.DateEffective>@Date) " +
                              " OR (TransactionID IN (SELECT C.TransactionID FROM SxInvoiceTransaction C (NOLOCK) WHERE C.IsCancelled=" + SdlDB.SQLBoolean(false) + " AND C.DateCreated<=@Date AND C.InvoiceID IN (SELECT I.InvoiceID FROM SdInvoices I (NOLOCK) WHERE I.IsCancelled=" + SdlDB.SQLBoolean(false) + " AND I.IssueDate > @Date)))) ORDER BY SdTransactions.TransactionID";
                        lParams = new List<DBParam>();
                        newPrm = new DBParam();
                        newPrm.Name = "@Date";
                        newPrm.DBType = DbType.DateTime;
                        newPrm.Value = exportDate;
                        lParams.Add(newPrm);
                        // This query runs after the split above, so it sees the changed amounts
                        // and the moved allocations.
                        outList1 = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(sql, lParams));
                        // Payments made before the close date, effective after it, and allocated
                        // to more than one invoice must be corrected by hand. When any are found,
                        // a report is shown and the close stops.
                        if (generatePaymentErrors(outList1, false, exportDate))
                        {
                            return;
                        }
                        // CreateAccountingExport runs only when both payment reports let the close
                        // go on. A false result shows an error and leaves the list unchanged.
                        if (!SdlDB.DBServer.CreateAccountingExport(exportDate, SdlCache.ActiveUserID))
                        {
                            Cursor.Current = Cursors.Default;
                            MessageBox.Show(this, "There was a problem closing the transactions.", "Semper", MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                            return;
                        }
                        // The list will no longer be empty, so the button goes back to "Close" for
                        // later runs.
                        CloseButton.Text = "Close";
                    }
                    else if (!SdlDB.DBServer.SaveAccountingExport(exportDate, SdlCache.ActiveUserID))
                    {
                        Cursor.Current = Cursors.Default;
                        MessageBox.Show(this, "There was a problem saving the export.", "Semper", MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
                        return;
                    }
                    Cursor.Current = Cursors.Default;
                    // The logged text keeps the time, so it reads 23:59:59 on the chosen day. The
                    // milliseconds are not in the format.
                    SdlDB.DBServer.AddActivity("User created / closed accounting period for " + exportDate.ToString("dd/MM/yyyy HH:mm:ss"), ActivityCategory.Setup, 0, SdlCache.ActiveUserID);
                    // Reloads the newest page, where the new close appears first.
                    loadAccountsExported(1);
                }
            }
            finally
            {
                Cursor.Current = Cursors.Default;
                CloseButton.Enabled = true;
            }
        }
        /// <summary>
        /// Posts the selected close to the venue's accounting system. For pastel venues that post
        /// in detail, account numbers are checked first. Then a close must be selected, no older
        /// loaded close may be unexported, the close's product GL codes and the account data must
        /// validate, and the user must confirm. The post itself differs per system, and a success
        /// reloads the newest page.
        /// </summary>
        private void PostButton_Click(object sender, EventArgs e)
        {
            try
            {
                string alertStr = "";
                // These account-number checks run only for pastel venues whose PostSummary is off.
                if (mActiveVenue.AccountingSystem == (int)ReportAccountingType.pastel && !mActiveVenue.PostSummary)
                {
                    // Missing account numbers stop the post. The list stops at the 20th name with
                    // " . . . ", as the duplicate list below does. The arguments -1 and true are
                    // passed as given.
                    List<string> mapping = SdlDB.DBServer.GetInValidPastelAccounts(-1,true);
                    if (mapping != null && mapping.Count > 0)
                    {
                        alertStr = "Please fill in the Account No. for following accounts:\n";
                        for (int count2 = 0; count2 < mapping.Count; count2++)
                        {
                            alertStr = alertStr + "\n" + mapping[count2];
                            if (count2 == 19)
                            {
                                alertStr = alertStr + " . . . ";
                                break;
                            }
                        }
                        MessageBox.Show(alertStr, SdlResources.getValue("strAccounts"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }

                    string warning = "";
                    List<string> warnings = SdlDB.DBServer.GetDuplicateAccNumbers();
                    if ((warnings != null) && warnings.Count > 0)
                    {
                        warning = "The following accounts have duplicate account numbers:\n";
                        for (int count2 = 0; count2 < warnings.Count; count2++)
                        {
                            warning = warning + "\n" + warnings[count2];
                            if (count2 == 19)
                            {
                                warning = warning + " . . . ";
                                break;
                            }
                        }
                        warning = warning + "\nWould you like to continue?";
                        // Only Yes lets the post go on past duplicate account numbers.
                        if (MessageBox.Show(warning, SdlResources.getValue("strAccounts"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                        {
                            return;
                        }
                    }
                }

                // alertStr is cleared so the validators below start from an empty string.
                alertStr = "";
                // Disabled during the post. The finally block re-enables it whenever a close is
                // still selected.
                PostButton.Enabled = false;
                // With no selection nothing is posted, and the finally block leaves Post disabled.
                if (AccountsExportedListView.SelectedItems.Count <= 0)
                {
                    return;
                }

                // The Tag is the export ID stored by loadAccountsExported.
                int exportID = Convert.ToInt32(AccountsExportedListView.SelectedItems[0].Tag);

                // Posting must go in order. An older close with a blank Exported column blocks the
                // post, but only closes loaded on the current page are checked.
                if (AccountsExportedListView.Items.Cast<ListViewItem>().Any(item => Convert.ToInt32(item.Tag) < exportID
                    && string.IsNullOrEmpty(item.SubItems[columnHeaderExported.Index].Text)))
                {
                    MessageBox.Show(this, "Accounting periods closed must be exported in sequence. Please export your previous closed periods before continuing !", "Semper", MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                    return;
                }

                // Product GL codes are checked for this export only. Account data is checked
                // across the board after that.
                if (!SdlDB.DBServer.ValidateGLCodes(ref alertStr, exportID, (int)GLCodeType.Product))
                {
                    MessageBox.Show(this, alertStr, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                alertStr = "";
                if (!SdlDB.DBServer.ValidateAccountData(ref alertStr))
                {
                    MessageBox.Show(this, alertStr, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // Any answer but Yes returns here, and finally resets Post.
                if (MessageBox.Show(this, "This action will post the selected transaction to your accounting system." +
                    "\n\nDo you want to continue ?", "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;

                bool posted;
                // pastel posts through PostToPastel and xero opens the xero dialog. Every other
                // system, sage among them, posts through PostToSage after its own setup checks.
                if (mActiveVenue.AccountingSystem == (int)ReportAccountingType.pastel)
                {
                    // The wait dialog is shown only around the database call and is closed as soon
                    // as that call returns.
                    FennolioWaitDiag wait = new FennolioWaitDiag("Posting to Accounting System...", "Accounting");
                    posted = SdlDB.DBServer.PostToPastel(exportID);
                    wait.kill();
                }
                else if (SdlCache.ActiveVenueAccountingSystem == (int)ReportAccountingType.xero)
                {
                    // The same xero mapping check as at close time, run again here before posting.
                    if (!allProductsHaveXeroIDs())
                    {
                        MessageBox.Show(this, "There are products without Accounting IDs.\nPlease update the accounting tables first !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    // The Xero path counts as posted once the dialog closes. Success is not read
                    // from the dialog.
                    FennolioXeroInterface xero = new FennolioXeroInterface(ReportAccountingType.xeroInvoices, exportID, Name);
                    xero.ShowDialog();
                    posted = true;
                }
                else
                {
                    if (!allProductsHavePastelIDs())
                    {
                        MessageBox.Show(this, "There are products without Accounting IDs.\nPlease update the accounting tables first !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    // A negative company ID counts as unset, as it does at close time.
                    if (mActiveVenue.PastelCompanyID < 0)
                    {
                        MessageBox.Show(this, "Please set your Pastel Company ID under Venue Settings before continuing.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    // A summary post to Sage needs a guest control account to carry the guest
                    // balances.
                    if (mActiveVenue.PostSummary && string.IsNullOrEmpty(mActiveVenue.PastelGuestControlAccount))
                    {
                        MessageBox.Show(this, "Please set your guest control account on mapping screen before continuing.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    FennolioWaitDiag wait = new FennolioWaitDiag("Posting to Accounting System...", "Accounting");
                    // PostToSage writes its error text to alertStr, which the failure message
                    // below shows.
                    posted = SdlDB.DBServer.PostToSage(ref alertStr, exportID);
                    wait.kill();
                }

                // Both outcomes show a message. Only a success reloads the list below.
                if (posted)
                {
                    MessageBox.Show(this, "Posted to the Accounting System successfully.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    MessageBox.Show(this, "The following error occurred while posting to the Accounting System" +
                        ":\n\n" + alertStr, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }

                if (posted)
                {
                    // The reload shows the new Exported date, which lets the next close pass the
                    // sequence check.
                    loadAccountsExported(1);
                }
            }
            finally
            {
                Cursor.Current = Cursors.Default;
                // Post is enabled again only while a close is still selected, whichever way the
                // method ended.
                PostButton.Enabled = AccountsExportedListView.SelectedItems.Count > 0;
            }
        }
		/// <summary>
		/// Returns true only when at least one row has a GL account and every such row has a
		/// Pastel_InternalID above 0. Example: rows with IDs 5 and 8 pass, and rows with 5 and 0
		/// fail. Rows without a GL account are not read at all.
		/// </summary>
		private bool allProductsHavePastelIDs()
		{
			bool noBlanks = true;
			string sql = "SELECT Pastel_InternalID FROM SdlPastelMappings (NOLOCK) WHERE GLAccount IS NOT NULL";
			DataTable rsData = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));
			// An empty mapping table counts as not mapped. Otherwise, every mapped row needs an ID
			// greater than 0.
			if (rsData.Rows.Count <= 0)
			{
				return false;
			}
			noBlanks = !rsData.Rows.Cast<DataRow>().Any(D => SdlDB.SQLGetId(D[0]) <= 0);
			return noBlanks;
		}
		/// <summary>
		/// Counts every mapping row for the emptiness test, with or without a GL account, unlike
		/// allProductsHavePastelIDs. Example: a table whose rows all lack a GL account passes here,
		/// because the count is above 0 and no mapped row fails. The same table fails the other
		/// check.
		/// </summary>
		private bool allProductsHaveXeroIDs()
		{
			// An empty filter string counts every row of the table.
			if (SdlDB.DBServer.CountRows("SdlPastelMappings", "") <= 0)
			{
				return false;
			}
			// A mapped row passes if it has any one of a non-empty GUID, a code or an internal ID.
			// It fails only when all three are missing, and one such row fails the whole check.
			return SdlDB.DBServer.CountRows("SdlPastelMappings", " WHERE GLAccount IS NOT NULL AND (((InternalGuID IS NULL) OR (InternalGuID = '" + Guid.Empty.ToString() + "')) AND (InternalCode IS NULL) AND (Pastel_InternalID IS NULL))") <= 0;
		}
		/// <summary>
		/// Sets every button from the current selection. It runs after each list load and each
		/// selection change, so it must handle the case of no selection.
		/// </summary>
		private void doEnable()
		{
			// Every report and post button needs a selected close.
			SelectButton.Enabled = buttonAllDebtors.Enabled = buttonGuestDebtors.Enabled = 
				buttonDepositsApplied.Enabled = DisplayAsPostedButton.Enabled = DisplayDetailTransButton.Enabled = buttonDeposits.Enabled = PostButton.Enabled = AccountsExportedListView.SelectedItems.Count > 0;
			// Skip is offered only for close 1 while it has not been exported.
			buttonSkip.Visible = AccountsExportedListView.SelectedItems.Count > 0 && Convert.ToInt32(AccountsExportedListView.SelectedItems[0].Tag) == 1
				&& string.IsNullOrEmpty(AccountsExportedListView.SelectedItems[0].SubItems[columnHeaderExported.Index].Text);

            // Display and Export need exactly one selected close.
            DisplayButton.Enabled = ExportButton.Enabled = AccountsExportedListView.SelectedItems.Count == 1;
            // Viewing in the accounting system needs a Xero organisation and a close that has
            // already been exported.
            ViewOnAccSysButton.Enabled = AccountsExportedListView.SelectedItems.Count == 1 && !string.IsNullOrEmpty(SdlCache.XeroOrganisation)
                && AccountsExportedListView.SelectedItems[0].SubItems[columnHeaderExported.Index] != null && !string.IsNullOrEmpty(AccountsExportedListView.SelectedItems[0].SubItems[columnHeaderExported.Index].Text);

			// For anything other than Pastel, posting per close and the posted view turn off when
			// the venue posts summary totals.
			if (PostButton.Enabled || DisplayAsPostedButton.Enabled)
			{
				// The inner test runs only when at least one of the two buttons is on, so with no
				// selection the venue setting changes nothing.
				if (mActiveVenue.AccountingSystem != (int)ReportAccountingType.pastel)
				{
					// Example: a sage venue with PostSummaryTotals set turns Post and Display As
					// Posted off even with a close selected. A pastel venue keeps them on.
					PostButton.Enabled = DisplayAsPostedButton.Enabled = !mActiveVenue.PostSummaryTotals;
				}
			}
		}
		/// <summary>
		/// Keeps every button in step with the selection by running doEnable.
		/// </summary>
		private void AccountsExportedListView_SelectedIndexChanged(object sender, EventArgs e)
		{
			doEnable();
		}
		private void DisplayDetailTransButton_Click(object sender, EventArgs e)
		{
			generateReport(reportType.Detailed);
		}
		private void DisplayAsPostedButton_Click(object sender, EventArgs e)
		{
			generateReport(reportType.Summary);
		}
		
		/// <summary>
		/// Adds up Tax, Exclusive and Total over every line. A missing field becomes 0, because
		/// Convert treats null as zero.
		/// </summary>
		private void getOneLine(JToken pLines,out decimal tax,out decimal excl,out decimal total)
		{
			// All three outputs start at 0, so empty Lines give 0 for each.
			tax = 0;
			excl = 0;
			total = 0;
			// Example: lines with Total 100 and 50 give a total of 150. Tax and excl add up the
			// same way.
			foreach (JToken oneLine in pLines)
			{
				tax += Convert.ToDecimal(oneLine["Tax"]);
				excl += Convert.ToDecimal(oneLine["Exclusive"]);
				total += Convert.ToDecimal(oneLine["Total"]);
			}
		}
		/// <summary>
		/// Applied to every debtor name read from JSON. In the guest report, a nameless reservation
		/// line becomes "Casual Sale - " plus its folio, because addDebtor appends the ID.
		/// </summary>
		private string getDebtor(string pDebtor)
		{
			// A debtor with no name is shown as a casual sale.
			return (string.IsNullOrEmpty(pDebtor) ? "Casual Sale" : pDebtor);
		}
		/// <summary>
		/// Builds the balance per debtor for the selected close by adding, one after another,
		/// invoices, retained credits, payments, refunds, discounts, expense allocations and credit
		/// notes. Credits are negated so they reduce the balance. Every source is filtered by
		/// mSelectedAccountID, where -1 means every account.
		/// </summary>
		private List<Debtor> getDebtors(debtorType pDebtorType,bool pExcludeDeposits)
		{
			// A close must be selected, because SelectedItems[0] supplies the export ID.
			int exportID = Convert.ToInt32(AccountsExportedListView.SelectedItems[0].Tag);
			Debtor debtor;
			List<Debtor> debtors = new List<Debtor>();
			List<string> jsonList = new List<string>();
			List<JObject> objList = new List<JObject>();
			try
			{
                jsonList = new List<string>();
				objList = new List<JObject>();
                // Each string is parsed into an object, and its Lines, Debtor, ResID and AccID are
                // read. The other arguments are passed as given, with the account filter last.
                SdlDB.DBServer.GetExportedTaxInvoices(ref jsonList, false, 1, exportID, mSelectedAccountID);
                objList.AddRange(jsonList.Select(JObject.Parse));
                foreach (JObject invoice in objList)
				{
					decimal tax;
					tax = 0;
					decimal excl;
					excl = 0;
					decimal total;
					total = 0;
					// Only the line total feeds the balance. Tax and excl are computed but not
					// used here.
					getOneLine(invoice["Lines"],out tax,out excl,out total);
					debtor = new Debtor();
                    debtor.Balance = total;
                    debtor.Name = getDebtor(invoice["Debtor"].ToString());
                    debtor.ReservationID = Convert.ToInt32(invoice["ResID"]);
					debtor.AccountID = Convert.ToInt32(invoice["AccID"]);
					// Each invoice is merged on its own, and addDebtor decides which entry it
					// joins.
					addDebtor(ref debtors,debtor,pDebtorType);
				}

				List<string> processedDebtor;

                jsonList = new List<string>();
				objList = new List<JObject>();
                // Retained credits are read through ReportTax and ReportTotal rather than through
                // Lines.
                SdlDB.DBServer.GetExportedRetainedCredits(ref jsonList, 1, exportID, mSelectedAccountID);
                objList.AddRange(jsonList.Select(JObject.Parse));
                // The list of names already totalled starts empty for this source only.
                processedDebtor = new List<string>();
				foreach (JObject retainedCredit in objList)
				{
					decimal tax;
					tax = 0;
					decimal excl;
					excl = 0;
					decimal total;
					total = 0;
					debtor = new Debtor();
					debtor.Name = getDebtor(retainedCredit["Debtor"].ToString());
					// Retained credits are totalled once per debtor name, across all rows with
					// that name. The reservation and account of the first row carry the whole
					// total.
					if (!processedDebtor.Contains(debtor.Name))
					{
						processedDebtor.Add(debtor.Name);
						// Example: rows for "A" with ReportTotal 30 and 20 and a row for "B" with
						// 10 give A 50 and B 10. A's second row is then skipped by the Contains
						// test.
						foreach (JObject subObj in objList)
						{
							if (getDebtor(subObj["Debtor"].ToString()) != debtor.Name) continue;
							tax += Convert.ToDecimal(subObj["ReportTax"]);
							excl += Convert.ToDecimal(subObj["ReportTotal"]) - Convert.ToDecimal(subObj["ReportTax"]);
							total += Convert.ToDecimal(subObj["ReportTotal"]);
						}
						// Tax and excl are summed but only total becomes the balance, and it is
						// added without a sign change.
						debtor.Balance = total;
                        debtor.ReservationID = Convert.ToInt32(retainedCredit["ResID"]);
						debtor.AccountID = Convert.ToInt32(retainedCredit["AccID"]);
						addDebtor(ref debtors,debtor,pDebtorType);
					}
				}

                jsonList = new List<string>();
                objList = new List<JObject>();
                // The list holds payment rows and also expense rows, which have a PaymentTypeID of
                // 0 or less. The three loops below read those expense rows.
                SdlDB.DBServer.GetExportedDebtorPayments(ref jsonList, 1, exportID, mSelectedAccountID);
                objList.AddRange(jsonList.Select(JObject.Parse));
                // Deposits are added only when the user chose to include them. Other payments are
                // always added.
                if (!pExcludeDeposits)
				{
					// The deposit pass runs first. The other pass drops the rows this one takes,
					// so no payment is added twice.
					getPayments(true,objList,ref debtors,pDebtorType);
				}
				// The non-deposit pass runs whether or not deposits are excluded.
				getPayments(false,objList,ref debtors,pDebtorType);

                // Refund-type expense rows. Example: a stored Total of 50 adds -50 to the balance.
                foreach (JObject payment in objList)
				{
					int expenseTypeID = -1;
					expenseTypeID = Convert.ToInt32(payment["ExpenseTypeID"]);
					// Non-payment rows of a refund expense type add back to the balance, with the
					// sign flipped.
					if ((Convert.ToInt32(payment["PaymentTypeID"]) <= 0) && SdlCache.IsRefund(expenseTypeID))
					{
						debtor = new Debtor();
						debtor.Balance = Convert.ToDecimal(payment["Total"]) * -1;
						debtor.Name = getDebtor(payment["Debtor"].ToString());
						debtor.ReservationID = Convert.ToInt32(payment["ResID"]);
						debtor.AccountID = Convert.ToInt32(payment["AccID"]);
						addDebtor(ref debtors,debtor,pDebtorType);
					}
				}
				foreach (JObject payment in objList)
				{
					int expenseTypeID = -1;
					expenseTypeID = Convert.ToInt32(payment["ExpenseTypeID"]);
					if (Convert.ToInt32(payment["PaymentTypeID"]) <= 0)
					{
						// Discounts and travel-agent commission reduce what the debtor owes. The
						// absorbed-room discount is handled in its own pass below.
						if (expenseTypeID == (int)ExpenseType.OtherDiscount || expenseTypeID == (int)ExpenseType.ExcludedDiscount || expenseTypeID == (int)ExpenseType.TravelAgentCommission)
						{
							debtor = new Debtor();
							debtor.Balance = Convert.ToDecimal(payment["Total"]) * -1;
							debtor.Name = getDebtor(payment["Debtor"].ToString());
							debtor.ReservationID = Convert.ToInt32(payment["ResID"]);
							debtor.AccountID = Convert.ToInt32(payment["AccID"]);
							addDebtor(ref debtors,debtor,pDebtorType);
						}
					}
				}
				// Absorbed-room discounts get their own pass, after the other discounts, with the
				// same negation.
				foreach (JObject payment in objList)
				{
					int expenseTypeID = -1;
					expenseTypeID = Convert.ToInt32(payment["ExpenseTypeID"]);
					if (Convert.ToInt32(payment["PaymentTypeID"]) <= 0)
					{
						if (expenseTypeID == (int)ExpenseType.DiscountAbsorbedRoom)
						{
							debtor = new Debtor();
							debtor.Balance = Convert.ToDecimal(payment["Total"]) * -1;
							debtor.Name = getDebtor(payment["Debtor"].ToString());
							debtor.ReservationID = Convert.ToInt32(payment["ResID"]);
							debtor.AccountID = Convert.ToInt32(payment["AccID"]);
							addDebtor(ref debtors,debtor,pDebtorType);
						}
					}
				}

                jsonList = new List<string>();
                objList = new List<JObject>();
                SdlDB.DBServer.GetExportedExpenseAllocations(ref jsonList, 1, exportID, mSelectedAccountID);
                objList.AddRange(jsonList.Select(JObject.Parse));
                // Expense allocations have no payment-type test.
                foreach (JObject allocation in objList)
				{
					debtor = new Debtor();
					// Allocations are added as stored, unlike the payment and discount rows above,
					// which are negated.
					debtor.Balance = Convert.ToDecimal(allocation["Total"]);
					debtor.Name = getDebtor(allocation["Debtor"].ToString());
					debtor.ReservationID = Convert.ToInt32(allocation["ResID"]);
					debtor.AccountID = Convert.ToInt32(allocation["AccID"]);
					addDebtor(ref debtors,debtor,pDebtorType);
				}

				List<string> creditNotesList;

                List<JObject> charges;

                creditNotesList = new List<string>();
                jsonList = new List<string>();
                objList = new List<JObject>();
                charges = new List<JObject>();
                // One call fills both lists: credit notes with their Lines, and charge rows with
                // one Total each.
                SdlDB.DBServer.GetExportedCreditNotes(ref jsonList, ref creditNotesList, false, 1, exportID, mSelectedAccountID);
                objList.AddRange(jsonList.Select(JObject.Parse));
                charges.AddRange(creditNotesList.Select(JObject.Parse));
                foreach (JObject creditNote in objList)
				{
					// Each credit-note line lowers the balance by its own total.
					foreach (JToken oneLine in creditNote["Lines"])
					{
						debtor = new Debtor();
                        debtor.Balance = Convert.ToDecimal(oneLine["Total"]) * -1;
                        debtor.Name = getDebtor(creditNote["Debtor"].ToString());
                        debtor.ReservationID = Convert.ToInt32(creditNote["ResID"]);
						debtor.AccountID = Convert.ToInt32(creditNote["AccID"]);
						addDebtor(ref debtors,debtor,pDebtorType);
					}
				}
				// The credit-note charges list comes back alongside the credit notes, and each
				// charge is negated in the same way.
				foreach (JObject charge in charges)
				{
					debtor = new Debtor();
					debtor.Balance = Convert.ToDecimal(charge["Total"]) * -1;
					debtor.Name = getDebtor(charge["Debtor"].ToString());
					debtor.ReservationID = Convert.ToInt32(charge["ResID"]);
					debtor.AccountID = Convert.ToInt32(charge["AccID"]);
					addDebtor(ref debtors,debtor,pDebtorType);
				}
				// Entries come back in first-seen order, and generateBalances sorts the sheet
				// afterward.
				return debtors;
			}
			catch (Exception ex)
			{
				// Any failure, a JSON parse error included, is rethrown with the original as the
				// inner exception.
				throw new Exception("Could not generate debtors",ex);
			}
		}
		/// <summary>
		/// Lists payment rows in a spreadsheet and returns true when pData had any rows. With
		/// pBalances true, it also shows a warning, resets some payment effective dates, and splits
		/// each listed payment into the original and a copy that carries the unallocated remainder.
		/// With pBalances false, it only warns and lists. Columns 0 to 4 are written, and column 5
		/// is read only when splitting, so only the first query's table may be passed with
		/// pBalances true.
		/// </summary>
		private bool generatePaymentErrors(DataTable pData,bool pBalances,DateTime pDate)
		{
			// With no rows, nothing is shown or changed and the close may go ahead.
			if (pData.Rows.Count <= 0) return false;
			if (pBalances)
			{
				// When pBalances is true, each row is a payment whose allocations up to pDate add
				// up to less than its amount. The payment is split, and the user is told why
				// before any data changes.
				string warning = "The following payments will be split.\n\nThis is due to allocations existing, where a portion of the payment was allocated to invoice(s) that was created BEFORE the opening balance date and an unallocated portion of payment remains (to be allocated to invoices created AFTER the opening balance date).\n\nThe original payment will automatically be split in two portions to ensure only the outstanding balances are carried forward.\n\nOne portion of the payment will be applied to invoices older than the opening balance date (and will be ignored) and a second transaction created containing the balance and included in the opening balances.\n\nAll details of the newly created payment transaction will remain the same such as type of payment, date etc. The exception is the effective date, which will be changed to the opening balance date plus one day to ensure it gets included in the opening balances.\n\nThese new payment will automatically be allocated to the correct invoices. A report will be produced detailing these transactions.";
				// The message comes before any update, and the user can only acknowledge it.
				MessageBox.Show(this, warning, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
				// This runs before the split. Any reservation payment whose effective date is
				// later than the reservation's departure gets its effective date reset to the
				// arrival date. It touches every such row in SdTransactions, not only the rows in
				// pData.
				SdlDB.DBServer.SetDataSet1("UPDATE SdTransactions SET DateEffective = (select SdReservations.DateArrival from SdReservations (NOLOCK) where SdReservations.ReservationID=SdTransactions.ReservationID) WHERE DateEffective > (select SdReservations.DateDepart from SdReservations (NOLOCK) where SdReservations.ReservationID=SdTransactions.ReservationID) AND Cancel_TransactionID IS NULL AND ReservationID IS NOT NULL AND PaymentTypeID IS NOT NULL");
			}
			else
			{
				MessageBox.Show(this, "Allocations exist for payments and invoices which need to be corrected.\n\nPlease correct these and then try again.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			int activeRow;
			int activeColumn;
			// The wait cursor is reset after the sheet is shown or when the report fails.
			Cursor.Current = Cursors.WaitCursor;
			string topic = "Payment Corrections";
			activeRow = 1;
			activeColumn = 1;
			// Sheet layout: title on row 1, description on row 3, section heading on row 5, column
			// names on row 6, and payments from row 7.
			var oExcel = new ClosedXML(topic);
			oExcel.setRowFontBold(activeRow);
			oExcel.setCellValue(activeRow++,activeColumn, topic);
			activeRow++;
			oExcel.setCellValue(activeRow++,activeColumn, "This report displays all " + topic.ToLower() + " that need to be corrected before creating a closed period.");
			activeRow++;
			activeColumn = 1;
			try
			{
				oExcel.setRowFontBold(activeRow);
				if (pBalances)
				{
					oExcel.setCellValue(activeRow++,activeColumn, "Payments where a section of the payment has not yet been allocated to an invoice:");
				}
				else
				{
					oExcel.setCellValue(activeRow++,activeColumn, "Payments which are allocated to multiple invoices which and forms part of the opening balance:");
				}
				// Four columns follow, filled from row[1] to row[4] of each data row.
				oExcel.setRowFontBold(activeRow);
				oExcel.setColWidth(activeColumn, 30);
				oExcel.setColFontSize(activeColumn, 8);
				oExcel.setColAlignment(activeColumn, HorizontalAlignment.Left);
				oExcel.setCellValue(activeRow,activeColumn++, "Debtor");
				oExcel.setColWidth(activeColumn, 25);
				oExcel.setColFontSize(activeColumn, 8);
				oExcel.setColAlignment(activeColumn, HorizontalAlignment.Left);
				oExcel.setCellValue(activeRow,activeColumn++, "Comment");
				oExcel.setColWidth(activeColumn, 25);
				oExcel.setColFontSize(activeColumn, 8);
				oExcel.setColFormat(activeColumn, "0.00");
				oExcel.setColAlignment(activeColumn, HorizontalAlignment.Right);
				oExcel.setCellValue(activeRow,activeColumn++, "Amount");
				oExcel.setColWidth(activeColumn, 25);
				oExcel.setColFontSize(activeColumn, 8);
				oExcel.setColAlignment(activeColumn, HorizontalAlignment.Left);
				oExcel.setCellValue(activeRow,activeColumn++, "Invoices");
				// The sheet shows each row as the query returned it, so a split payment appears
				// with its amount from before the split.
				foreach (DataRow row in pData.Rows)
				{
					activeRow++;
					activeColumn = 1;
					if (pBalances)
					{
						int newTransID;
						// Column 5 holds the unallocated remainder (Amount minus the allocations
						// made up to pDate), and it is negative. Example: a payment of -1000 with
						// -600 allocated before the close leaves -400. After the updates below,
						// the original is -600 and the copy is -400.
						int transID = SdlDB.SQLGetId(row[0]);
						// A row without a valid ID is still listed but is not split.
						if (transID > 0)
						{
							newTransID = SdlDB.DBServer.MakeCopyTransaction(transID,SdlCache.ActiveUserID);
							// The three updates run only when the copy got a positive ID.
							// Otherwise the row is only listed.
							if (newTransID > 0)
							{
								List<DBParam> lParams;
								lParams = new List<DBParam>();
								DBParam newPrm;
								newPrm = new DBParam();
								newPrm.Name = "@Amount";
								newPrm.DBType = DbType.Decimal;
								// The remainder from column 5, which is negative, for example
								// -400.
								newPrm.Value = SdlDB.SQLGetDecimal(row[5]);
								lParams.Add(newPrm);
								newPrm = new DBParam();
								newPrm.Name = "@EffDate";
								newPrm.DBType = DbType.DateTime;
								// The copy becomes effective on the day after the picked close
								// date, so it falls in the next opening balance. Only the date
								// part of the picker is used, with no time.
								newPrm.Value = new DateTime(ExportDateTimePicker.Value.Year,ExportDateTimePicker.Value.Month,ExportDateTimePicker.Value.Day).AddDays(1);
								lParams.Add(newPrm);
								newPrm = new DBParam();
								newPrm.Name = "@CreateDate";
								newPrm.DBType = DbType.DateTime;
								// @CreateDate is the close instant. Allocations created after it
								// move to the copy.
								newPrm.Value = pDate;
								lParams.Add(newPrm);
								// Subtracting the remainder from both Amount and UnitPrice leaves
								// the original equal to its earlier allocations. The copy then
								// takes the same @Amount, so the two parts still add up to the
								// original total.
								SdlDB.DBServer.SetDataSet2("UPDATE SdTransactions SET Amount=(Amount-@Amount),UnitPrice=(UnitPrice-@Amount) WHERE TransactionID=" + transID.ToString(),lParams);
								// Uses the same parameter list, and here @EffDate is used as well.
								SdlDB.DBServer.SetDataSet2("UPDATE SdTransactions SET Amount=@Amount,UnitPrice=@Amount,DateEffective=@EffDate WHERE TransactionID=" + newTransID.ToString(),lParams);
								// Only allocations created after the close instant move to the
								// copy. Earlier allocations stay on the original, which now
								// matches them exactly.
								SdlDB.DBServer.SetDataSet2("UPDATE SxInvoiceTransaction SET TransactionID=" + newTransID.ToString() + " WHERE TransactionID=" + transID.ToString() + " AND DateCreated>@CreateDate",lParams);
							}
						}
					}
					oExcel.setCellValue(activeRow,activeColumn++, SdlDB.SQLGetString(row[1]));
					oExcel.setCellValue(activeRow,activeColumn++, SdlDB.SQLGetString(row[2]));
					oExcel.setCellValue(activeRow,activeColumn++, SdlDB.SQLGetDecimal(row[3]));
					oExcel.setCellValue(activeRow,activeColumn++, SdlDB.SQLGetString(row[4]));
				}
				// Reached once every row is listed and, when pBalances is true, split.
				oExcel.showExcel();
				Cursor.Current = Cursors.Default;
			}
			catch (Exception ex)
			{
				Cursor.Current = Cursors.Default;
				throw new Exception("Could not generate report",ex);
			}
			// This is true whenever any row was reported, in either mode. The caller aborts the
			// close only on the second (pBalances false) call. The first call has already changed
			// the data and always lets the close go on.
			return (pData.Rows.Count > 0);
		}
		/// <summary>
		/// The close date of the close before the focused one: the next, older list row, or the
		/// newest close older than pExportID in the database when that row is not loaded.
		/// </summary>
		private DateTime getPreviousCloseDate(int pExportID)
		{
			// The row after the focused one holds the next older close, because the list is newest
			// first.
			if (AccountsExportedListView.FocusedItem.Index + 1 < AccountsExportedListView.Items.Count)
				return Convert.ToDateTime(AccountsExportedListView.Items[AccountsExportedListView.FocusedItem.Index + 1].SubItems[columnHeaderClosed.Index].Text);
			List<DBParam> lParams = new List<DBParam>();
			DBParam newPrm = new DBParam();
			newPrm.Name = "@ExportID";
			newPrm.DBType = DbType.Int32;
			newPrm.Value = pExportID;
			lParams.Add(newPrm);
			// Reached when the focused row is the last one loaded. It returns the date of the
			// newest close with a lower export ID.
			DataTable rsData = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2("SELECT TOP 1 DateClosed FROM SdlAccountingExports (NOLOCK) WHERE AccountingExportID < @ExportID ORDER BY AccountingExportID DESC", lParams));
			// Rows[0] is read without a count check, so an older close must exist. Both callers
			// skip export ID 1.
			return SdlDB.SQLGetDateTime(rsData.Rows[0][0]);
		}
		/// <summary>
		/// Writes the outstanding-debtors sheet for the selected close: title, description, period
		/// line, Debtor and Balance columns, one row per non-zero debtor from getDebtors, and a
		/// total row. pDebtorType picks the grouping and the title. pExcludeDeposits drops the
		/// deposit pass over payments. The period line is read from the list rows, so it depends on
		/// the list's order and paging.
		/// </summary>
		private void generateBalances(debtorType pDebtorType,bool pExcludeDeposits)
		{
			Cursor.Current = Cursors.WaitCursor;
			// A close must be selected.
			int exportID = Convert.ToInt32(AccountsExportedListView.SelectedItems[0].Tag);
			// Both filters are cleared so the debtor report always covers every account.
			mSelectedAccountID = -1;
			mShowOnlyGuestAccount = false;
			// The title follows the report type. It also names the sheet and appears in the
			// description line.
			string topic = "Outstanding Debtors";
			if (pDebtorType == debtorType.Guests)
			{
				topic = "Outstanding Guest Debtors";
			}
			else if (pDebtorType == debtorType.All)
			{
				topic = "Outstanding Debtors";
			}
			int activeRow = 1;
			int activeColumn = 1;
			decimal totalDebt = 0;
			ClosedXML oExcel = new ClosedXML(topic);
			oExcel.setRowFontBold(activeRow);
			oExcel.setCellValue(activeRow++, activeColumn, topic);
			activeRow++;
			oExcel.setCellValue(activeRow++, activeColumn, "This report displays all " + topic.ToLower() + " that appear on any of the selected and older closed periods");
			string periodText = "Period Closed Off : ";
			// The first close, or a list with only one close loaded, shows "Up until" its close
			// date. Later closes start one second after the next, older row in the list, which
			// relies on the newest-first order. When that row is not loaded, the previous close
			// is read from the database.
			if (exportID == 1 || AccountsExportedListView.Items.Count <= 1)
			{
				periodText += "Up until " + AccountsExportedListView.SelectedItems[0].SubItems[this.columnHeaderClosed.Index].Text;
			}
			else
			{
				// Example: a previous close shown as 31 January 23:59:59 gives a start of 1
				// February 00:00:00.
				DateTime dateFrom = getPreviousCloseDate(exportID).AddSeconds(1);
				DateTime dateTo = Convert.ToDateTime(AccountsExportedListView.FocusedItem.SubItems[this.columnHeaderClosed.Index].Text);
				// Both ends use DateTime.ToString() with no format, so the current culture decides
				// the text.
				periodText += dateFrom.ToString() + " to " + dateTo.ToString();
			}
			oExcel.setCellValue(activeRow++, activeColumn, periodText);
			activeRow++;
			activeColumn = 1;
			try
			{
				oExcel.setRowFontBold(activeRow);
				oExcel.setColWidth(activeColumn, 24);
				oExcel.setColFontSize(activeColumn, 8);
				oExcel.setColAlignment(activeColumn, HorizontalAlignment.Left);
				oExcel.setCellValue(activeRow, activeColumn++, "Debtor");
				oExcel.setColWidth(activeColumn, 15);
				oExcel.setColFontSize(activeColumn, 8);
				oExcel.setColFormat(activeColumn, "0.00");
				oExcel.setColAlignment(activeColumn, HorizontalAlignment.Right);
				oExcel.setCellValue(activeRow, activeColumn++, "Balance");

				List<Debtor> debtors;
				debtors = new List<Debtor>();
				// getDebtors reads the filters cleared above, so every account is included.
				debtors = getDebtors(pDebtorType,pExcludeDeposits);
				foreach (Debtor item in debtors)
				{
					// Debtors whose balance nets to zero are left out of the sheet and the total.
					if (SdlCache.IsZero(item.Balance))
						continue;
					
					activeRow++;
					activeColumn = 1;
					// Names are trimmed before writing, and balances go into the 0.00 column as
					// numbers.
					oExcel.setCellValue(activeRow,activeColumn++, item.Name.Trim());
					oExcel.setCellValue(activeRow,activeColumn++, item.Balance);
					// The total adds only the rows written, so it matches the sheet.
					totalDebt += item.Balance;
				}
				// Only rows above the total row are sorted, so the total stays at the bottom.
				int totalrow = activeRow;
				activeRow++; activeColumn = 1;
                oExcel.setRowFontBold(activeRow);
                oExcel.setCellValue(activeRow, activeColumn++, "Total");
                oExcel.setCellValue(activeRow, activeColumn, totalDebt);

                // Debtor rows run from row 7 to totalrow. The title is on row 1, the description
                // on row 3, the period on row 4, and the column names on row 6.
                oExcel.Sort(7, 1, totalrow, 2, 1, true);
                oExcel.showExcel();
                Cursor.Current = Cursors.Default;
			}
			catch (Exception ex)
			{
				Cursor.Current = Cursors.Default;
				throw new Exception("Could not generate report", ex);
			}
		}
		/// <summary>
		/// Merges a debtor line into the list. Debtor is a struct, so a merged entry is copied out,
		/// changed and written back at its index. Adding to the local copy alone would be lost.
		/// </summary>
		private void addDebtor(ref List<Debtor> pDebtors,Debtor pDebtor,debtorType pDebtorType)
		{
			// The group rules run first and may rename or drop the line. The merge below compares
			// the renamed line.
			if (pDebtorType == debtorType.Guests)
			{
				// The guest report keeps only reservation lines with no account. The folio number
				// is added to the name, so guests with the same name stay apart.
				if (pDebtor.AccountID > 0 || pDebtor.ReservationID <= 0) return;
				// Example: "Smith" on folio 204 becomes "Smith - 204".
				pDebtor.Name = pDebtor.Name + " - " + pDebtor.ReservationID.ToString();
			}
			else if (pDebtorType == debtorType.All)
			{
				// In the all-debtors report, lines with no account and no reservation merge into
				// "Casual Sales". Accountless reservation lines merge into one "Guest Control"
				// line.
				if (pDebtor.AccountID <= 0 && pDebtor.ReservationID <= 0)
				{
					pDebtor.Name = "Casual Sales";
				}
				else if (pDebtor.AccountID <= 0 && pDebtor.ReservationID > 0)
				{
					pDebtor.Name = "Guest Control";
				}
			}
			// A null list is replaced, and because it is passed by ref, the caller sees the new
			// list.
			if (pDebtors == null)
			{
				pDebtors = new List<Debtor>();
			}
			// The first line goes straight into the empty list.
			if (pDebtors.Count <= 0)
			{
				pDebtors.Add(pDebtor);
				return;
			}
			bool added;
			added = false;
			Debtor debtor;
			for (int count = 0; count < pDebtors.Count; count++)
			{
				// Account lines match on account ID. Reservation lines match the "Guest Control"
				// line in the all-debtors report, and the folio in the guest report.
				if (pDebtor.AccountID > 0)
				{
					if (pDebtors[count].AccountID != pDebtor.AccountID) continue;
				}
				else if (pDebtor.ReservationID > 0)
				{
					if (pDebtorType == debtorType.All)
					{
						if (pDebtors[count].Name != "Guest Control") continue;
					}
					else
					{
						if (pDebtors[count].ReservationID != pDebtor.ReservationID) continue;
					}
				}
				else if (pDebtors[count].AccountID > 0)
				{
					continue;
				}
				else if (pDebtors[count].ReservationID > 0)
				{
					continue;
				}
				// Example: account 7 with 100 and then account 7 with -40 leave one entry of 60.
				debtor = pDebtors[count];
				added = true;
				debtor.Balance += pDebtor.Balance;
				pDebtors[count] = debtor;
				break;
			}
			if (!added)
			{
				// No entry matched, so the line starts a new entry at the end of the list.
				pDebtors.Add(pDebtor);
			}
		}
		/// <summary>
		/// Decides whether a row belongs in the current report. With mShowOnlyGuestAccount set,
		/// only reservation rows without an account pass. A selected account ID greater than 0
		/// narrows the rows to that account. A missing AccID counts as -1.
		/// </summary>
		private bool mayShow(JObject pObj)
		{
			// A missing ResID counts as -1, which fails the guest test.
			int reservationID = -1;
			int accountID;
			accountID = -1;
			if (pObj["AccID"] != null)
			{
			    accountID = Convert.ToInt32(pObj["AccID"]);
			}
			if (mShowOnlyGuestAccount)
			{
			    if (pObj["ResID"] != null)
			    {
			        reservationID = Convert.ToInt32(pObj["ResID"]);
			    }
			    if (reservationID <= 0 || accountID > 0)
			    {
			        return false;
			    }
			}
			// Example: with mSelectedAccountID 12, a row with AccID 12 passes and a row with no
			// AccID (-1) fails. With -1, every row passes the account test.
			if (mSelectedAccountID <= 0)
			{
			    return true;
			}
			return (mSelectedAccountID == accountID);
		}
        /// <summary>
        /// Debtor-only form. It runs the full version with no sheet, so only pDebtors changes. The
        /// row, the column and the grand total are discarded locals.
        /// </summary>
        private void getPayments(bool pIsDeposit, List<JObject> pObjList, ref List<Debtor> pDebtors, debtorType pDebtorType)
        {
            int row = 0;
            int col = 0;
            decimal accountGrandTotal;
            accountGrandTotal = 0;

            getPayments(pIsDeposit, ref row, ref col, null, pObjList, ref accountGrandTotal, ref pDebtors, pDebtorType);
        }

        /// <summary>
        /// Sheet-only form. It merges into a discarded list using the All rules, so the caller sees
        /// only the sheet and pAccGrandTotal.
        /// </summary>
        private void getPayments(bool pIsDeposit, ref int pRow, ref int pCol, ClosedXML pExcelView, List<JObject> pObjList, ref decimal pAccGrandTotal)
		{
			List<Debtor> debtors = new List<Debtor>();
			getPayments(pIsDeposit,ref pRow,ref pCol,pExcelView,pObjList,ref pAccGrandTotal,ref debtors,debtorType.All);
		}
		/// <summary>
		/// Full form. For each payment row that passes mayShow and the deposit test, it writes a
		/// sheet row when pExcelView is given and merges the negated total into pDebtors. Reading
		/// stops at the first non-payment row. When a sheet is given, pRow ends on the section's
		/// total row and pCol on its amount column, so the caller can continue below.
		/// </summary>
		private void getPayments(bool pIsDeposit, ref int pRow, ref int pCol, ClosedXML pExcelView, List<JObject> pObjList, ref decimal pAccGrandTotal, ref List<Debtor> pDebtors, debtorType pDebtorType)
		{
			if (pExcelView != null)
			{
				// Writes two header rows: a bold section title, then 14 bold column names. pRow is
				// left on the column-name row.
				pCol = 1;
				pExcelView.setRowFontBold(pRow);
				pExcelView.setCellValue(pRow++,pCol, (pIsDeposit ? "Deposit" : "Other") + " Payments Received");
				pExcelView.setRowFontBold(pRow);
				pExcelView.setColFormat(pCol, "dd/MM/yyyy");
				pExcelView.setCellValue(pRow,pCol++, "Created Date");
				pExcelView.setColFormat(pCol, "dd/MM/yyyy");
				pExcelView.setCellValue(pRow,pCol++, "Effective Date");
				pExcelView.setColFormat(pCol, "dd/MM/yyyy");
				pExcelView.setCellValue(pRow,pCol++, "Bank Date");
				pExcelView.setColFormat(pCol, "dd/MM/yyyy");
				pExcelView.setCellValue(pRow,pCol++, "Invoice Date");
				pExcelView.setCellValue(pRow,pCol++, "Invoice Nr");
				pExcelView.setCellValue(pRow,pCol++, "Folio Nr");
				pExcelView.setCellValue(pRow,pCol++, "Debtor");
				pExcelView.setCellValue(pRow,pCol++, "GL Code");
				pExcelView.setCellValue(pRow,pCol++, "GL Description");
				pExcelView.setCellValue(pRow,pCol++, "Comments");
				pExcelView.setCellValue(pRow,pCol++, "Quantity");
				pExcelView.setCellValue(pRow,pCol++, "Tax");
				pExcelView.setCellValue(pRow,pCol++, "Amount (Excl)");
				pExcelView.setCellValue(pRow,pCol, "Amount (Incl)");
			}
			// Section total for the rows this call accepts.
			decimal accountTotal;
			accountTotal = 0;
			int invID;
			int resID;
			Debtor debtor;
			foreach (JObject payment in pObjList)
			{
				// generateBalances clears both filters, so in the debtor reports every row passes
				// here.
				if (!mayShow(payment)) continue;

				// Payment rows must come before other rows. The first row without a payment type
				// ends the loop.
				if (Convert.ToInt32(payment["PaymentTypeID"]) <= 0) break;

				DateTime dateEff;
				dateEff = Convert.ToDateTime(payment["DateEffective"]);
				// ResID decides whether a row is a deposit. AccID plays no part in that split.
				resID = Convert.ToInt32(payment["ResID"]);
				// Deposits are reservation payments effective after the focused close date. The
				// other pass drops exactly those rows, so each payment is counted in only one of
				// the two passes.
				if (pIsDeposit)
				{
					if (resID <= 0) continue;
                    if (dateEff <= Convert.ToDateTime(AccountsExportedListView.FocusedItem.SubItems[columnHeaderClosed.Index].Text)) continue;
				}
				else
				{
					// Example: with the focused close at 31 January 23:59:59, a folio payment
					// effective 2 February is a deposit and one effective 31 January is an other
					// payment. A payment with no folio is always an other payment.
					if (resID > 0 && dateEff > Convert.ToDateTime(AccountsExportedListView.FocusedItem.SubItems[columnHeaderClosed.Index].Text)) continue;
				}
				invID = Convert.ToInt32(payment["InvoiceID"]);
				if (pExcelView != null)
				{
					// Each row goes right below the previous one, starting under the column names.
					pRow++;
					pCol = 1;
					pExcelView.setCellValue(pRow,pCol++, Convert.ToDateTime(payment["DateCreated"]).ToString("dd/MM/yyyy"));
					pExcelView.setCellValue(pRow,pCol++, Convert.ToDateTime(payment["DateEffective"]).ToString("dd/MM/yyyy"));
					pExcelView.setCellValue(pRow,pCol++, Convert.ToDateTime(payment["Date"]).ToString("dd/MM/yyyy"));
					pExcelView.setCellValue(pRow,pCol++, payment["IssueDateString"]);
					pExcelView.setCellFormatText(pRow,pCol);
					pExcelView.setCellValue(pRow,pCol++, (invID > 0 ? invID.ToString() : ""));
					pExcelView.setCellFormatText(pRow,pCol);
					pExcelView.setCellValue(pRow,pCol++, (resID > 0 ? resID.ToString() : ""));
					// Text fields are written wrapped in double quotes.
					pExcelView.setCellValue(pRow,pCol++, "\"" + getDebtor(Convert.ToString(payment["Debtor"])) + "\"");
					pExcelView.setCellValue(pRow,pCol++, "\"" + Convert.ToString(payment["GLCode"]) + "\"");
					pExcelView.setCellValue(pRow,pCol++, "\"" + Convert.ToString(payment["GLDesc"]) + "\"");
					pExcelView.setCellValue(pRow,pCol++, "\"" + Convert.ToString(payment["Reference"]) + "\"");
					pExcelView.setCellValue(pRow,pCol++, payment["Qty"]);
					// Tax and Amount (Excl) are left blank for payments.
					pExcelView.setCellValue(pRow,pCol++, "");
					pExcelView.setCellValue(pRow,pCol++, "");
					// Amount (Incl) shows the negated total, the same figure that is added to the
					// balance.
					pExcelView.setCellValue(pRow,pCol, Convert.ToDecimal(payment["Total"]) * -1);
				}
				// Payment totals are stored negative, and negating them keeps the report sign
				// consistent with the debtor balances.
				accountTotal += Convert.ToDecimal(payment["Total"]) * -1;
				debtor = new Debtor();
				debtor.Balance = Convert.ToDecimal(payment["Total"]) * -1;
				debtor.Name = getDebtor(Convert.ToString(payment["Debtor"]));
				debtor.ReservationID = Convert.ToInt32(payment["ResID"]);
				debtor.AccountID = Convert.ToInt32(payment["AccID"]);
				addDebtor(ref pDebtors,debtor,pDebtorType);
			}
			// The caller's grand total grows by this section's total even when no sheet is given.
			pAccGrandTotal += accountTotal;
			if (pExcelView != null)
			{
				pRow++;
				// The column steps back one so that "Total" sits beside the amount column, in the
				// same column as "Amount (Excl)".
				pCol--;
				pExcelView.setRowFontBold(pRow);
				pExcelView.setCellValue(pRow,pCol++, "Total");
				pExcelView.setCellValue(pRow,pCol, accountTotal);
			}
		}
		#endregion
		/// <summary>
		/// Builds the Deposits On Hand sheet for the focused close: folio payments assigned to this
		/// close whose effective date falls after the close date. A row goes under company
		/// allocation when the payment's account has a name, and under guest allocation otherwise.
		/// Company, guest and grand totals follow the rows.
		/// </summary>
		private void buttonDeposits_Click(object sender, EventArgs e)
		{
			try
			{
				// Needs a selection and a focused row with non-empty Closed text. Otherwise the
				// method returns with no cursor change and no sheet.
				if (AccountsExportedListView.SelectedItems == null || AccountsExportedListView.SelectedItems.Count <= 0 || AccountsExportedListView.FocusedItem.SubItems == null || AccountsExportedListView.FocusedItem.SubItems.Count <= this.columnHeaderClosed.Index || string.IsNullOrEmpty(AccountsExportedListView.FocusedItem.SubItems[columnHeaderClosed.Index].Text))
					return;

				DateTime selectedDate = Convert.ToDateTime(AccountsExportedListView.FocusedItem.SubItems[columnHeaderClosed.Index].Text);

				Cursor.Current = Cursors.WaitCursor;
				
				ClosedXML oExcel = new ClosedXML("Deposits On Hand");
				// The export ID comes from the ID column text here, not from the Tag.
				// loadAccountsExported writes the same number to both.
				int exportID = Convert.ToInt32(AccountsExportedListView.FocusedItem.SubItems[this.columnHeaderID.Index].Text);

				int activeColumn;
				activeColumn = 1;
				int cCompTotalCol;
				cCompTotalCol = 0;
				int cGuestTotalCol;
				decimal guestTotal;
				guestTotal = 0;
				decimal compTotal;
				compTotal = 0;

				// setHeader writes the title and returns the row to write next.
				int activeRow = oExcel.setHeader("Deposits On Hand on Close no : " + exportID.ToString() + " - " + selectedDate.ToString("dd/MM/yyyy"));
				oExcel.setCellValue(activeRow++, activeColumn,"This report details all deposits received on or before the date specified. it uses the bank date to determine the selection and must appear on a 'close'.");
				activeColumn = 1;
				activeRow++;
                oExcel.setRowFontBold(activeRow);
                oExcel.setColWidth(activeColumn, 15);
				oExcel.setColFontSize(activeColumn, 8);
				oExcel.setColFormat(activeColumn,"dd/MM/yyyy");
				oExcel.setCellValue(activeRow,activeColumn++,"Created Date");
				oExcel.setColWidth(activeColumn, 15);
				oExcel.setColFontSize(activeColumn, 8);
				oExcel.setColFormat(activeColumn,"dd/MM/yyyy");
				oExcel.setCellValue(activeRow,activeColumn++,"Bank Date");
				oExcel.setColWidth(activeColumn, 15);
				oExcel.setColFontSize(activeColumn, 8);
				oExcel.setColFormat(activeColumn,"dd/MM/yyyy");
				oExcel.setCellValue(activeRow,activeColumn++,"Effective Date");
				oExcel.setColWidth(activeColumn, 15);
				oExcel.setColFontSize(activeColumn, 8);
				oExcel.setCellValue(activeRow,activeColumn++,"Invoice #");
				oExcel.setColWidth(activeColumn, 15);
				oExcel.setColFontSize(activeColumn, 8);
				oExcel.setCellValue(activeRow,activeColumn++,"Company Allocation");
				oExcel.setColWidth(activeColumn, 15);
				oExcel.setColFontSize(activeColumn, 8);
				oExcel.setColFormat(activeColumn, "0.00");
				oExcel.setCellValue(activeRow,activeColumn++, "Amount");
				oExcel.setColWidth(activeColumn, 15);
				oExcel.setColFontSize(activeColumn, 8);
				oExcel.setColAlignment(activeColumn, HorizontalAlignment.Left);
				oExcel.setCellValue(activeRow,activeColumn++, "Folio");
				oExcel.setColWidth(activeColumn, 15);
				oExcel.setColFontSize(activeColumn, 8);
				oExcel.setCellValue(activeRow,activeColumn++,"Guest Allocation");
				oExcel.setColWidth(activeColumn, 15);
				oExcel.setColFontSize(activeColumn, 8);
				oExcel.setColFormat(activeColumn, "0.00");
				oExcel.setCellValue(activeRow,activeColumn++, "Amount");
				guestTotal = compTotal = 0;
				activeRow++;
				// Both dates are the close date. With pApplied false, only the end date is used:
				// these are deposits posted on this close that take effect after it.
				DataTable rsDeposits = getDeposits(exportID,selectedDate.Date, selectedDate.Date, false);
				// With no rows the method returns before showExcel, so no sheet is shown.
				if (rsDeposits.Rows.Count <= 0)
				{
					MessageBox.Show("No deposits found","Semper",MessageBoxButtons.OK,MessageBoxIcon.Information);
					return;
				}
				foreach (DataRow row in rsDeposits.Rows)
				{
					activeColumn = 1;
					oExcel.setCellValue(activeRow,activeColumn++, SdlDB.SQLGetDateTime(row[0]).ToString("dd/MM/yyyy"));
					oExcel.setCellValue(activeRow,activeColumn++, SdlDB.SQLGetDateTime(row[1]).ToString("dd/MM/yyyy"));
					oExcel.setCellValue(activeRow,activeColumn++, SdlDB.SQLGetDateTime(row[2]).ToString("dd/MM/yyyy"));
					oExcel.setCellValue(activeRow,activeColumn++, (SdlDB.SQLGetId(row[3]) <= 0 ? "" : SdlDB.SQLGetId(row[3]).ToString()));
					// Column 5 is the first allocation column, and the totals row starts there.
					cCompTotalCol = activeColumn;
					// A deposit with a company name is reported under company allocation.
					// Otherwise the folio and contact name go under guest allocation.
					if (!string.IsNullOrEmpty(SdlDB.SQLGetString(row[4])))
					{
						oExcel.setCellValue(activeRow,activeColumn++, SdlDB.SQLGetString(row[4]));
						oExcel.setCellValue(activeRow,activeColumn++, SdlDB.SQLGetDecimal(row[6]));
						// Company rows end after their amount in column 6.
						activeColumn++;
						compTotal += SdlDB.SQLGetDecimal(row[6]);
					}
					else
					{
						// Guest rows skip columns 5 and 6 and fill Folio (7), name (8) and amount
						// (9).
						activeColumn++;
						activeColumn++;
						int resID;
						resID = SdlDB.SQLGetId(row[7]);
						oExcel.setCellValue(activeRow,activeColumn++, (resID > 0 ? resID.ToString() : ""));
						oExcel.setCellValue(activeRow,activeColumn++, SdlDB.SQLGetString(row[5]));
						oExcel.setCellValue(activeRow,activeColumn++, SdlDB.SQLGetDecimal(row[6]));
						guestTotal += SdlDB.SQLGetDecimal(row[6]);
					}
					activeRow++;
				}
				// Totals are rounded to cents so that the grand total equals the sum of the two
				// printed figures.
				guestTotal = Math.Round(guestTotal, 2);
				compTotal = Math.Round(compTotal, 2);
				decimal grandTotal;
				grandTotal = Math.Round(compTotal + guestTotal, 2);
                oExcel.setRowFontBold(activeRow);
                // Totals row: "Company Total" in column 5 with its figure in 6, and "Guest Total"
                // in 8 with its figure in 9. On the next row, "Grand Total" goes in 8 with the sum
                // in 9.
                oExcel.setCellAlignment(activeRow, cCompTotalCol, HorizontalAlignment.Right);
				oExcel.setCellValue(activeRow,cCompTotalCol++, "Company Total");
				oExcel.setCellValue(activeRow,cCompTotalCol++, compTotal);
				cCompTotalCol++;
				oExcel.setCellAlignment(activeRow, cCompTotalCol, HorizontalAlignment.Right);
				cGuestTotalCol = cCompTotalCol;
				oExcel.setCellValue(activeRow,cCompTotalCol++, "Guest Total");
				oExcel.setCellValue(activeRow,cCompTotalCol++, guestTotal);
				activeRow++;
                oExcel.setRowFontBold(activeRow);
                oExcel.setCellAlignment(activeRow, cGuestTotalCol, HorizontalAlignment.Right);
				oExcel.setCellValue(activeRow,cGuestTotalCol++, "Grand Total");
				oExcel.setCellValue(activeRow,cGuestTotalCol++, grandTotal);
				oExcel.showExcel();
				Cursor.Current = Cursors.Default;
			}
			catch (Exception ex)
			{
				Cursor.Current = Cursors.Default;
				throw new Exception("Could not generate report",ex);
			}
		}

		private void buttonAllDebtors_Click(object sender, EventArgs e)
		{
			string msg = "Do you wish to exclude deposits ?";
			// Yes means exclude deposits, and Yes is the default button.
			generateBalances(debtorType.All,MessageBox.Show(this,msg, "Semper",MessageBoxButtons.YesNo,
				MessageBoxIcon.Question,MessageBoxDefaultButton.Button1) == DialogResult.Yes);
		}

		private void buttonGuestDebtors_Click(object sender, EventArgs e)
		{
			string msg = "Do you wish to exclude deposits ?";
			// Asks the same question as the all-debtors report, with the same meaning.
			generateBalances(debtorType.Guests,MessageBox.Show(this,msg, "Semper",MessageBoxButtons.YesNo, 
				MessageBoxIcon.Question,MessageBoxDefaultButton.Button1) == DialogResult.Yes);
		}

		private void SelectButton_Click(object sender, EventArgs e)
		{
			generateReport(reportType.Selected);
		}
		
		#region "Deposits Received"
		/// <summary>
		/// There are three modes. An export ID of 0 or less uses the start date with the bank date:
		/// deposits banked by then but effective after. pApplied uses deposits from earlier closes
		/// that took effect within the range. Otherwise it uses deposits on this close that take
		/// effect after the end date. Dates are compared without the time.
		/// </summary>
		private DataTable getDeposits(int pExportID,DateTime pStartDate,DateTime pEndDate,bool pApplied)
		{
			string sql = "";
			DBParam newPrm;
			List<DBParam> lParams = new List<DBParam>();
			newPrm = new DBParam();
			newPrm.Name = "@StartDate";
			newPrm.DBType = DbType.DateTime;
			// Both dates are stored without their time, and the SQL also strips the time from the
			// columns it compares.
			newPrm.Value = pStartDate.Date;
			lParams.Add(newPrm);
			newPrm = new DBParam();
			newPrm.Name = "@EndDate";
			newPrm.DBType = DbType.DateTime;
			newPrm.Value = pEndDate.Date;
			lParams.Add(newPrm);
			// Columns, read as row[0] to row[7]: created, bank, effective, first uncancelled
			// invoice, account name, contact name, amount, reservation. Only reservation payments
			// already assigned to a close (Pastel_ExportID above 0) are read.
			sql = "SELECT DateCreated,BankDate,DateEffective,(SELECT TOP 1 InvoiceID FROM SxInvoiceTransaction (NOLOCK) WHERE SxInvoiceTransaction.TransactionID = SdTransactions.TransactionID AND SxInvoiceTransaction.IsCancelled = " + SdlDB.SQLBoolean(false)  + "),(SELECT Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SdAccounts") +".AccountID=SdTransactions.AccountID),(SELECT (ISNULL(FirstName,'') + ' ' + ISNULL(LastName, '')) FROM " + SdlCache.GetSharedTableName("SdContacts")  + " (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID=SdTransactions.ContactID),Amount,ReservationID FROM SdTransactions (NOLOCK) WHERE PaymentTypeID IS NOT NULL AND Pastel_ExportID>0 AND ReservationID IS NOT NULL";
			if (pExportID <= 0)
			{
				sql = sql + " AND " + SdlDB.SQLSetDateNoTimeStr("BankDate") + "<=" + SdlDB.SQLSetDateNoTimeStr("@StartDate") + " AND " + SdlDB.SQLSetDateNoTimeStr("DateEffective") + ">" + SdlDB.SQLSetDateNoTimeStr("@StartDate");
			}
			else if (pApplied)
			{
				// Example: close 5, whose previous close is 10 March and which closes on 20 March,
				// lists deposits from closes 1 to 4 effective from 11 to 20 March.
				sql = sql + " AND Pastel_ExportID<" + pExportID.ToString() + " AND " + SdlDB.SQLSetDateNoTimeStr("DateEffective") + ">" + SdlDB.SQLSetDateNoTimeStr("@StartDate") + " AND " + SdlDB.SQLSetDateNoTimeStr("DateEffective") + "<=" + SdlDB.SQLSetDateNoTimeStr("@EndDate");
			}
			else
			{
				// Example: close 5 dated 20 March lists its own folio payments effective on 21
				// March or later.
				sql = sql + " AND Pastel_ExportID=" + pExportID.ToString() + " AND " + SdlDB.SQLSetDateNoTimeStr("DateEffective") + ">" + SdlDB.SQLSetDateNoTimeStr("@EndDate");
			}
			return SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(sql,lParams));
		}
        /// <summary>
        /// Builds the Deposits Received &amp; Applied sheet for the selected close. The received
        /// section lists deposits on this close. For closes after the first, an applied section
        /// lists deposits from earlier closes whose effective date falls after the previous close
        /// date and up to this one. Each section splits rows into company and guest allocation and
        /// ends with totals.
        /// </summary>
        private void buttonDepositsApplied_Click(object sender, EventArgs e)
		{
			try
			{
				DateTime startDate;
				DateTime endDate;
				Cursor.Current = Cursors.WaitCursor;
				// A close must be selected.
				int exportID = Convert.ToInt32(AccountsExportedListView.SelectedItems[0].Tag);
				// Close 1 has no earlier close, so its range starts and ends on its own date.
				// Later closes start from the next, older list row, or from the previous close
				// in the database when that row is not loaded.
				if (exportID == 1)
				{
					startDate = endDate = Convert.ToDateTime(AccountsExportedListView.FocusedItem.SubItems[columnHeaderClosed.Index].Text);
				}
				else
				{
					startDate = getPreviousCloseDate(exportID);
					endDate = Convert.ToDateTime(AccountsExportedListView.FocusedItem.SubItems[columnHeaderClosed.Index].Text);
				}
				ClosedXML oExcel = new ClosedXML("Deposits Received");
				int activeColumn;
				activeColumn = 1;
				int cNonAppTotalCol;
				cNonAppTotalCol = 0;
				int cGuestTotalCol;
				int activeRow;
				decimal guestTotal;
				guestTotal = 0;
				decimal compTotal;
				compTotal = 0;
				activeRow = oExcel.setHeader("Deposits Received & Applied on Close no : " + exportID.ToString() + " - " + endDate.ToString("dd/MM/yyyy"));
				oExcel.setCellValue(activeRow++, activeColumn ,"This report details all deposits received that fall within the close.");
				oExcel.setCellValue(activeRow++, activeColumn ,"The report also details all deposits that appear on a prior close where the effective date of the deposit falls within the close selected. (Applied Deposits)");
				activeColumn = 1;
				activeRow++;
				oExcel.setRowFontBold(activeRow);
				oExcel.setCellValue(activeRow++, activeColumn, "Deposits Received");
				oExcel.setRowFontBold(activeRow);
				oExcel.setColWidth(activeColumn, 15);
				oExcel.setColFontSize(activeColumn, 8);
				oExcel.setColFormat(activeColumn,"dd/MM/yyyy");
				oExcel.setCellValue(activeRow,activeColumn++,"Created Date");
				oExcel.setColWidth(activeColumn, 15);
				oExcel.setColFontSize(activeColumn, 8);
				oExcel.setColFormat(activeColumn,"dd/MM/yyyy");
				oExcel.setCellValue(activeRow,activeColumn++,"Bank Date");
				oExcel.setColWidth(activeColumn, 15);
				oExcel.setColFontSize(activeColumn, 8);
				oExcel.setColFormat(activeColumn,"dd/MM/yyyy");
				oExcel.setCellValue(activeRow,activeColumn++,"Effective Date");
				oExcel.setColWidth(activeColumn, 15);
				oExcel.setColFontSize(activeColumn, 8);
				oExcel.setCellValue(activeRow,activeColumn++,"Invoice #");
				oExcel.setColWidth(activeColumn, 15);
				oExcel.setColFontSize(activeColumn, 8);
				oExcel.setCellValue(activeRow,activeColumn++,"Company Allocation");
				oExcel.setColWidth(activeColumn, 15);
				oExcel.setColFontSize(activeColumn, 8);
				oExcel.setColFormat(activeColumn, "0.00");
				oExcel.setCellValue(activeRow,activeColumn++, "Amount");
				oExcel.setColWidth(activeColumn, 15);
				oExcel.setColFontSize(activeColumn, 8);
				oExcel.setColAlignment(activeColumn, HorizontalAlignment.Left);
				oExcel.setCellValue(activeRow,activeColumn++, "Folio");
				oExcel.setColWidth(activeColumn, 15);
				oExcel.setColFontSize(activeColumn, 8);
				oExcel.setCellValue(activeRow,activeColumn++,"Guest Allocation");
				oExcel.setColWidth(activeColumn, 15);
				oExcel.setColFontSize(activeColumn, 8);
				oExcel.setColFormat(activeColumn, "0.00");
				oExcel.setCellValue(activeRow,activeColumn++, "Amount");
				guestTotal = compTotal = 0;
				activeRow++;
				// The received section uses the same query as Deposits On Hand: payments on this
				// close that take effect after its date.
				DataTable rsDeposits = getDeposits(exportID,endDate.Date, endDate.Date, false);
				if (rsDeposits.Rows.Count <= 0)
				{
					MessageBox.Show("No deposits found","Semper",MessageBoxButtons.OK,MessageBoxIcon.Information);
					return;
				}
				foreach (DataRow row in rsDeposits.Rows)
				{
					activeColumn = 1;
					oExcel.setCellValue(activeRow,activeColumn++,SdlDB.SQLGetDateTime(row[0]).ToString("dd/MM/yyyy"));
					oExcel.setCellValue(activeRow,activeColumn++,SdlDB.SQLGetDateTime(row[1]).ToString("dd/MM/yyyy"));
					oExcel.setCellValue(activeRow,activeColumn++,SdlDB.SQLGetDateTime(row[2]).ToString("dd/MM/yyyy"));
					oExcel.setCellValue(activeRow,activeColumn++,(SdlDB.SQLGetId(row[3]) > 0 ? SdlDB.SQLGetId(row[3]).ToString() : ""));
					cNonAppTotalCol = activeColumn;
					// Company rows here also fill Folio in column 7, unlike Deposits On Hand.
					if (!string.IsNullOrEmpty(SdlDB.SQLGetString(row[4])))
					{
						oExcel.setCellValue(activeRow,activeColumn++,SdlDB.SQLGetString(row[4]));
						oExcel.setCellValue(activeRow,activeColumn++,SdlDB.SQLGetDecimal(row[6]));
						compTotal += SdlDB.SQLGetDecimal(row[6]);
						int resID;
						resID = SdlDB.SQLGetId(row[7]);
						oExcel.setCellValue(activeRow,activeColumn++,(resID > 0 ? resID.ToString() : ""));
					}
					else
					{
						activeColumn++;
						activeColumn++;
						int resID;
						resID = SdlDB.SQLGetId(row[7]);
						oExcel.setCellValue(activeRow,activeColumn++,(resID > 0 ? resID.ToString() : ""));
						oExcel.setCellValue(activeRow,activeColumn++,SdlDB.SQLGetString(row[5]));
						oExcel.setCellValue(activeRow,activeColumn++,SdlDB.SQLGetDecimal(row[6]));
						guestTotal += SdlDB.SQLGetDecimal(row[6]);
					}
					activeRow++;
				}
				int cCompTotalCol;
				// Totals row: labels in columns 5 and 8, figures in 6 and 9, and the grand total
				// on the next row. These totals are written unrounded.
				cCompTotalCol = cNonAppTotalCol;
				oExcel.setRowFontBold(activeRow);
				oExcel.setCellAlignment(activeRow, cCompTotalCol, HorizontalAlignment.Right);
				oExcel.setCellValue(activeRow,cCompTotalCol++,"Company Total");
				oExcel.setCellValue(activeRow,cCompTotalCol++,compTotal);
				cCompTotalCol++;
				oExcel.setCellAlignment(activeRow, cCompTotalCol, HorizontalAlignment.Right);
				cGuestTotalCol = cCompTotalCol;
				oExcel.setCellValue(activeRow,cCompTotalCol++,"Guest Total");
				oExcel.setCellValue(activeRow,cCompTotalCol++,guestTotal);
				activeRow++;
                oExcel.setRowFontBold(activeRow);
                oExcel.setCellAlignment(activeRow, cGuestTotalCol, HorizontalAlignment.Right);
				oExcel.setCellValue(activeRow,cGuestTotalCol++,"Grand Total");
				oExcel.setCellValue(activeRow,cGuestTotalCol++,(compTotal + guestTotal));
				// Close 1 has no earlier closes, so the applied section is skipped.
				if (exportID > 1)
				{
					activeColumn = 1;
					activeRow++;
					activeRow++;
					oExcel.setRowFontBold(activeRow);
					oExcel.setCellValue(activeRow++,activeColumn,"Deposits Applied");
					oExcel.setRowFontBold(activeRow);
					oExcel.setColWidth(activeColumn, 15);
					oExcel.setColFontSize(activeColumn, 8);
					oExcel.setColFormat(activeColumn,"dd/MM/yyyy");
					oExcel.setCellValue(activeRow,activeColumn++,"Created Date");
					oExcel.setColWidth(activeColumn, 15);
					oExcel.setColFontSize(activeColumn, 8);
					oExcel.setColFormat(activeColumn,"dd/MM/yyyy");
					oExcel.setCellValue(activeRow,activeColumn++,"Bank Date");
					oExcel.setColWidth(activeColumn, 15);
					oExcel.setColFontSize(activeColumn, 8);
					oExcel.setColFormat(activeColumn,"dd/MM/yyyy");
					oExcel.setCellValue(activeRow,activeColumn++,"Effective Date");
					oExcel.setColWidth(activeColumn, 15);
					oExcel.setColFontSize(activeColumn, 8);
					oExcel.setCellValue(activeRow,activeColumn++,"Invoice #");
					oExcel.setColWidth(activeColumn, 15);
					oExcel.setColFontSize(activeColumn, 8);
					oExcel.setCellValue(activeRow,activeColumn++,"Company Allocation");
					oExcel.setColWidth(activeColumn, 15);
					oExcel.setColFontSize(activeColumn, 8);
					oExcel.setCellValue(activeRow,activeColumn++, "Amount");
					oExcel.setColWidth(activeColumn, 15);
					oExcel.setColFontSize(activeColumn, 8);
					oExcel.setColAlignment(activeColumn, HorizontalAlignment.Left);
					oExcel.setCellValue(activeRow,activeColumn++, "Folio");
					oExcel.setColWidth(activeColumn, 15);
					oExcel.setColFontSize(activeColumn, 8);
					oExcel.setCellValue(activeRow,activeColumn++,"Guest Allocation");
					oExcel.setColWidth(activeColumn, 15);
					oExcel.setColFontSize(activeColumn, 8);
					oExcel.setCellValue(activeRow,activeColumn++, "Amount");
					
					guestTotal = compTotal = 0;
					activeRow++;
					// Deposits from earlier closes that take effect after the previous close date
					// and up to this close date, both compared by date only.
					rsDeposits = getDeposits(exportID, startDate.Date, endDate.Date, true);
					foreach (DataRow row in rsDeposits.Rows)
					{
						activeColumn = 1;
						oExcel.setCellValue(activeRow,activeColumn++, SdlDB.SQLGetDateTime(row[0]).ToString("dd/MM/yyyy"));
						oExcel.setCellValue(activeRow,activeColumn++, SdlDB.SQLGetDateTime(row[1]).ToString("dd/MM/yyyy"));
						oExcel.setCellValue(activeRow,activeColumn++, SdlDB.SQLGetDateTime(row[2]).ToString("dd/MM/yyyy"));
						oExcel.setCellValue(activeRow,activeColumn++, SdlDB.SQLGetId(row[3]) > 0 ? SdlDB.SQLGetId(row[3]).ToString() : "");
						cNonAppTotalCol = activeColumn;
						if (!string.IsNullOrEmpty(SdlDB.SQLGetString(row[4])))
						{
							oExcel.setCellValue(activeRow, activeColumn++, SdlDB.SQLGetString(row[4]));
							oExcel.setCellValue(activeRow, activeColumn++, SdlDB.SQLGetDecimal(row[6]));
							compTotal += SdlDB.SQLGetDecimal(row[6]);
							int resID;
							resID = SdlDB.SQLGetId(row[7]);
							oExcel.setCellValue(activeRow, activeColumn++, (resID > 0 ? resID.ToString() : ""));
						}
						else
						{
							activeColumn++;
							activeColumn++;
							int resID;
							resID = SdlDB.SQLGetId(row[7]);
							oExcel.setCellValue(activeRow, activeColumn++, (resID > 0 ? resID.ToString() : ""));
							oExcel.setCellValue(activeRow, activeColumn++, SdlDB.SQLGetString(row[5]));
							oExcel.setCellValue(activeRow, activeColumn++, SdlDB.SQLGetDecimal(row[6]));
							guestTotal += SdlDB.SQLGetDecimal(row[6]);
						}
						activeRow++;
					}
					// The applied totals are rounded to cents, as in Deposits On Hand.
					cCompTotalCol = cNonAppTotalCol;
					guestTotal = Math.Round(guestTotal, 2);
					compTotal = Math.Round(compTotal, 2);
					decimal grandTotal;
					grandTotal = Math.Round(compTotal + guestTotal, 2);
                    oExcel.setRowFontBold(activeRow);
                    oExcel.setCellAlignment(activeRow, cCompTotalCol, HorizontalAlignment.Right);
					oExcel.setCellValue(activeRow,cCompTotalCol++, "Company Total");
					oExcel.setCellValue(activeRow,cCompTotalCol++, compTotal);
					cCompTotalCol++;
					oExcel.setCellAlignment(activeRow, cCompTotalCol, HorizontalAlignment.Right);
					cGuestTotalCol = cCompTotalCol;
					oExcel.setCellValue(activeRow,cCompTotalCol++, "Guest Total");
					oExcel.setCellValue(activeRow,cCompTotalCol++, guestTotal);
					activeRow++;
                    oExcel.setRowFontBold(activeRow);
                    oExcel.setCellAlignment(activeRow, cGuestTotalCol, HorizontalAlignment.Right);
					oExcel.setCellValue(activeRow,cGuestTotalCol++, "Grand Total");
					oExcel.setCellValue(activeRow,cGuestTotalCol++, grandTotal);
				}
				oExcel.showExcel();
				Cursor.Current = Cursors.Default;
			}
			catch (Exception ex)
			{
				Cursor.Current = Cursors.Default;
				throw new Exception("Could not generate report",ex);
			}
		}

        /// <summary>
        /// Marks close 1 as exported without posting it, after the user answers Yes. It stamps
        /// DateExported, logs the activity and reloads the list.
        /// </summary>
        private void buttonSkip_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(this, "Are you sure you want to permanently skip this entry and mark it as uploaded?", "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;

            List<DBParam> lParams = new List<DBParam>();

            DBParam newPrm = new DBParam();
            newPrm.Name = "@DatePosted";
            newPrm.DBType = DbType.DateTime;
            // The skip stamps the current local time as the export date.
            newPrm.Value = DateTime.Now;
            lParams.Add(newPrm);

            // The button is visible only for close 1 while it is unexported, so the ID is fixed.
            // Once the date is filled in, the button is hidden on reload.
            SdlDB.DBServer.SetDataSet2("UPDATE SdlAccountingExports SET DateExported=@DatePosted WHERE AccountingExportID=1", lParams);
            // The activity is logged with -1 in the place where the close path passes 0.
            SdlDB.DBServer.AddActivity("User permanently skipped accounting create entry and marked it as uploaded", ActivityCategory.Setup, -1, SdlCache.ActiveUserID);

            // After the reload, close 1 has an Exported date, so doEnable keeps the button hidden.
            loadAccountsExported(1);
        }

        /// <summary>
        /// Resets paging to the newest page before showing every close, so a later Next or Previous
        /// starts from row 1.
        /// </summary>
        private void buttonDisplayAll_Click(object sender, EventArgs e)
        {
            mRecordsFromSearchValue = 1;
            loadAccountsExported(-1);
        }
        /// <summary>
        /// Moves toward newer closes. On the newest page it reloads that same page.
        /// </summary>
        private void buttonDisplayNext_Click(object sender, EventArgs e)
        {
            loadAccountsExported(getSearchValue(true));
        }

        /// <summary>
        /// Moves 30 rows toward older closes, with no upper bound.
        /// </summary>
        private void buttonDisplayPrevious_Click(object sender, EventArgs e)
        {
            loadAccountsExported(getSearchValue(false));
        }
        #endregion

        /// <summary>
        /// Opens the accounting summary for the one selected close. When some GL codes are empty,
        /// the user may cancel. The report receives the export ID, the opening and closing
        /// balances, the debtor control account, the close date and the posted date, and it is
        /// shown only when it has data. Failures close the wait dialog and go to the log.
        /// </summary>
        private void DisplayButton_Click(object sender, EventArgs e)
        {
            FennolioWaitDiag wait = null;
            try
            {
                wait = new FennolioWaitDiag("Generating Report . . .", "Accounting Summary Export");
                // The GL-code check takes no close ID.
                bool codesMissing = SdlDB.DBServer.EmptyGLCodesExist();
                bool continueProcessing = false;
                if (codesMissing)
                {
                    continueProcessing = (MessageBox.Show(SdlResources.getValue("strErrGLCodeNotSetup") + "\n\n" + SdlResources.getValue("strErrTransExcl") + "\n\n" + SdlResources.getValue("strWishToCont"), "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes);
                }
                // Missing GL codes are a warning only. The user may go on, and the transactions
                // without codes are then left out, as the message says.
                if (!codesMissing || continueProcessing)
                {
                    int exportID = (int)AccountsExportedListView.SelectedItems[0].Tag;
                    AccountingExportBalances openCloseBalances = new AccountingExportBalances();
                    openCloseBalances.Debtor = mActiveVenue.PastelDebtorControlAccount;
                    // Balances are parsed back from the row's "0.00" text, and the close date
                    // comes from the focused row.
                    if (AccountsExportedListView.SelectedItems != null && AccountsExportedListView.SelectedItems.Count == 1 && AccountsExportedListView.SelectedItems[0].SubItems != null && AccountsExportedListView.SelectedItems[0].SubItems.Count > 0)
                    {
                        openCloseBalances.OpeningBalance = Convert.ToDecimal(AccountsExportedListView.SelectedItems[0].SubItems[this.columnHeaderOpenBalance.Index].Text);
                        openCloseBalances.ClosingBalance = Convert.ToDecimal(AccountsExportedListView.SelectedItems[0].SubItems[this.columnHeaderCloseBalance.Index].Text);
                        openCloseBalances.CloseDate = Convert.ToDateTime(AccountsExportedListView.FocusedItem.SubItems[this.columnHeaderClosed.Index].Text);
                    }
                    // A blank Exported column means not posted and is passed on as
                    // DateTime.MinValue.
                    DateTime postedDate = (string.IsNullOrEmpty(AccountsExportedListView.FocusedItem.SubItems[this.columnHeaderExported.Index].Text) ? DateTime.MinValue : DateTime.ParseExact(AccountsExportedListView.FocusedItem.SubItems[this.columnHeaderExported.Index].Text, "dd/MM/yyyy HH:mm:ss", null));
                    AccountingSummaryExport report = new AccountingSummaryExport(exportID, openCloseBalances, postedDate);
                    // The wait dialog closes before the report is shown or the no-data message
                    // appears.
                    wait.kill();
                    if (report.DoDisplay)
                    {
                        report.ShowDialog(this);
                        // The list reloads after the dialog closes, because the report screen can
                        // change the close's export state.
                        loadAccountsExported(1);
                    }
                    else
                    {
                        MessageBox.Show("No data to display", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        // Even with nothing to show, the report may have changed the state, so the
                        // list reloads when it asks to.
                        if (report.DoRefreshList)
                        {
                            loadAccountsExported(1);
                        }
                        // The report form is closed here because it was never shown.
                        report.Close();
                    }
                }
                else
                {
                    wait.kill();
                }
            }
            catch (Exception ex)
            {
                // The wait dialog is closed on failure as well, and errors are logged rather than
                // shown.
                if ((wait != null) && wait.Enabled == true)
                {
                    wait.kill();
                }
                // Errors are written to the log only, and the user sees no message.
                SdlDB.WriteLog(ex, SdlDB.LogType.SdlError);
            }
        }
        /// <summary>
        /// Exports the accounting summary of the selected close to a file instead of showing it. It
        /// asks the same GL-code question and builds the report from the same row values as
        /// DisplayButton_Click, then calls DoExport and reports the outcome. The list is not
        /// reloaded.
        /// </summary>
        private void ExportButton_Click(object sender, EventArgs e)
        {
            if (AccountsExportedListView.SelectedItems == null || AccountsExportedListView.SelectedItems.Count <= 0)
            {
                // Without a selection the button is turned off and nothing else runs.
                ExportButton.Enabled = false;
                return;
            }
            FennolioWaitDiag wait = null;
            try
            {
                wait = new FennolioWaitDiag("Exporting . . .", "Accounting Summary Export");
                bool codesMissing = SdlDB.DBServer.EmptyGLCodesExist();
                bool continueProcessing = false;
                if (codesMissing)
                {
                    continueProcessing = (MessageBox.Show(SdlResources.getValue("strErrGLCodeNotSetup") + "\n\n" + SdlResources.getValue("strErrTransExcl") + "\n\n" + SdlResources.getValue("strWishToCont"), "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes);
                }
                if (!codesMissing || continueProcessing)
                {
                    int exportID = (int)AccountsExportedListView.SelectedItems[0].Tag;
                    AccountingExportBalances openCloseBalances = new AccountingExportBalances();
                    openCloseBalances.Debtor = mActiveVenue.PastelDebtorControlAccount;
                    if (AccountsExportedListView.SelectedItems != null && AccountsExportedListView.SelectedItems.Count == 1 && AccountsExportedListView.SelectedItems[0].SubItems != null && AccountsExportedListView.SelectedItems[0].SubItems.Count > 0)
                    {
                        openCloseBalances.OpeningBalance = Convert.ToDecimal(AccountsExportedListView.SelectedItems[0].SubItems[this.columnHeaderOpenBalance.Index].Text);
                        openCloseBalances.ClosingBalance = Convert.ToDecimal(AccountsExportedListView.SelectedItems[0].SubItems[this.columnHeaderCloseBalance.Index].Text);
                        openCloseBalances.CloseDate = Convert.ToDateTime(AccountsExportedListView.FocusedItem.SubItems[this.columnHeaderClosed.Index].Text);
                    }
                    DateTime postedDate = (string.IsNullOrEmpty(AccountsExportedListView.FocusedItem.SubItems[this.columnHeaderExported.Index].Text) ? DateTime.MinValue : DateTime.ParseExact(AccountsExportedListView.FocusedItem.SubItems[this.columnHeaderExported.Index].Text, "dd/MM/yyyy HH:mm:ss", null));
                    AccountingSummaryExport report = new AccountingSummaryExport(exportID, openCloseBalances, postedDate);
                    // DoExport is called with true. On success, the message names the Custom\Temp
                    // folder under DefaultReportsPath.
                    if (report.DoExport(true))
                    {
                        wait.kill();
                        MessageBox.Show("Report successfully exported to : " + SdlDB.DefaultReportsPath + "Custom\\Temp\\","Accounting Summary Export",MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
                    }
                    else
                    {
                        wait.kill();
                        MessageBox.Show("Error exporting report", "Accounting Summary Export", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    // The report form is closed after exporting, whether or not the export
                    // succeeded.
                    report.Close();
                }
                else
                {
                    wait.kill();
                }
            }
            catch (Exception ex)
            {
                if ((wait != null) && wait.Enabled == true)
                {
                    wait.kill();
                }
                SdlDB.WriteLog(ex, SdlDB.LogType.SdlError);
            }
        }

        /// <summary>
        /// For xero venues, opens the selected close's invoice in the browser. It looks up the
        /// exported invoice number, shows the xero dialog to get the organisation short code, then
        /// starts the browser with both.
        /// </summary>
        private void ViewOnAccSysButton_Click(object sender, EventArgs e)
        {
            if (AccountsExportedListView.SelectedItems == null || AccountsExportedListView.SelectedItems.Count <= 0
                || AccountsExportedListView.SelectedItems[0].Tag == null)
                return;

            // Only xero venues do anything, and for other systems the click has no effect.
            switch (mActiveVenue.AccountingSystem)
            {
                case (int)ReportAccountingType.xero:
                    {
                        int exportID = (int)AccountsExportedListView.SelectedItems[0].Tag;

                        // Get Invoice Number
                        string invoiceID = SdlDB.DBServer.GetExportedTaxInvoiceNumber(exportID,mActiveVenue.AccountingSystem);

                        // Create a new Xero Object to get ShortCode
                        FennolioXeroInterface xero = new FennolioXeroInterface(invoiceID, Name);
                        // The dialog is shown so it can fetch the organisation short code that the
                        // browser link below needs.
                        xero.ShowDialog();

                        // Launch Browser
                        System.Diagnostics.Process.Start("https://go.xero.com/organisationlogin/default.aspx?shortcode=" + xero.ShortCode + "&redirecturl=/AccountsReceivable/View.aspx?InvoiceID=" + invoiceID);

                        break;
                    }
            }
        }
    }
}
