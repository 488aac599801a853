/*
 * Shows a live, self-refreshing list of the active venue's transactions, with side lists of
 * logged-on users and guests on active reservations. A one-second timer updates the clock, cycles
 * a bold highlight over the four total labels and, whenever the second is a multiple of
 * cRefreshTimeSeconds, calls doUpdateList. That method reloads both side lists in full, then
 * fetches only transactions with an ID above mLastTransactionID and appends them, adding each
 * amount to running totals. Changing the Display period or calling reload clears the list and
 * totals so the next fetch starts over. Nothing loads until initialise has set mActivated.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using JalvaVel;
using SharedUtils;
using BelraBex;
using static BelraBex.Enums;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
	public class SuhTransactions : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Ticks needed between list refreshes, and also the minimum width, in characters, of the
		/// Amount column text.
		/// </summary>
		private const int cRefreshTimeSeconds = 10;
		private bool mActivated = false;
		private int mLastPeriod = 0;
		/// <summary>
		/// Highest transaction ID already in the list; -1 means none, so the next query fetches
		/// everything from the period start.
		/// </summary>
		private int mLastTransactionID = -1;
		/// <summary>
		/// Selected Display period: 0 Off, 1 Today, 2 Week-to-date, 3 Month-to-date.
		/// </summary>
		private int mCheckedPeriod = 0;
		private int mReversals = 0;
		/// <summary>
		/// Which of the four total labels is bolded on the next tick, cycling 0 to 3.
		/// </summary>
		private int mCounter = 0;
		private decimal mCharges = 0;
		private decimal mExpenses = 0;
		private decimal mPayments = 0;
		private System.Windows.Forms.Timer mTimer = null;
		private Font mBoldFont = null;
		private Font mNormalFont = null;
		public delegate void doubleClickFunc(int reservationID);
		/// <summary>
		/// Static, so one handler receives double-clicks from every instance of this control.
		/// </summary>
		public static event doubleClickFunc callerClickFunc = null;

		/// <summary>
		/// One reservation's folio (set by the reservation window, SuhTransSkin1): the list then holds only that
		/// reservation's transactions, all of them while the period is Off, the recent ones under Today/Week/Month.
		/// </summary>
		public int ReservationID { get; set; } = -1;

		/// <summary>The transaction numbers of the selected rows.</summary>
		public List<int> SelectedTransactionIDs
		{
			// Reads column 0 of each selected row, which holds the transaction ID; with
			// MultiSelect off the list has at most one entry.
			get
			{
				List<int> lIDs = new List<int>();
				foreach (ListViewItem lItem in TransactsListView.SelectedItems)
					lIDs.Add(Convert.ToInt32(lItem.Text));
				return lIDs;
			}
		}

		/// <summary>
		/// List box entry pairing the contact to open on double-click with the text shown, which
		/// ToString supplies.
		/// </summary>
		private struct ContactInfo
		{
			public int mContactID;
			public string mName;

			public override String ToString()
			{
				return (mName);
			}
		}
    
		private System.Windows.Forms.ColumnHeader FolioHeader;
		private System.Windows.Forms.ColumnHeader AccountHeader;
		private System.Windows.Forms.ColumnHeader ProductHeader;
		private System.Windows.Forms.ColumnHeader DescripHeader;
		private System.Windows.Forms.ColumnHeader AmountHeader;
		private System.Windows.Forms.ColumnHeader UserHeader;
		private System.Windows.Forms.RadioButton DayRadioButton;
		private System.Windows.Forms.RadioButton WeekRadioButton;
		private System.Windows.Forms.RadioButton MonthRadioButton;
		private System.Windows.Forms.GroupBox PeriodGroupBox;
		private System.Windows.Forms.Label ChargeLabel;
		private System.Windows.Forms.TextBox ChargesTextBox;
		private System.Windows.Forms.TextBox PaymentsTextBox;
		private System.Windows.Forms.RadioButton OffRadioButton;
		private System.Windows.Forms.Label ErrorLabel;
		private System.Windows.Forms.GroupBox UsersGroupBox;
		private System.Windows.Forms.ListBox UsersListBox;
		private System.Windows.Forms.GroupBox GuestsGroupBox;
		private System.Windows.Forms.ListBox GuestsListBox;
		private System.Windows.Forms.TextBox TimeTextBox;
		private System.Windows.Forms.Label TimeLabel;
		private System.Windows.Forms.GroupBox DisplayGroupBox;
		private System.Windows.Forms.ListView TransactsListView;
		private System.Windows.Forms.Label PaymentsLabel;
		private System.Windows.Forms.Label ReversalsLabel;
		private System.Windows.Forms.TextBox ReversalsTextBox;
		private System.Windows.Forms.ColumnHeader TranNoHeader;
		private System.Windows.Forms.ColumnHeader DateHeader;
		private System.Windows.Forms.Label ExpensesLabel;
		private System.Windows.Forms.TextBox ExpensesTextBox;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public SuhTransactions()
		{
			InitializeComponent();

			//	Pre-fetch titles list
			int count = SdlCache.LuLookupTitles.list.Count;

			// Fills the "{0}" in the designer text of the guests box with the Active status
			// description, and the refresh interval into the time label.
			SdlReservationStatus resStatus = SdlCache.GetReservationStatus((int)ReservationStatus.Active);
			this.GuestsGroupBox.Text = string.Format(this.GuestsGroupBox.Text, resStatus.Description);
			this.TimeLabel.Text = string.Format(this.TimeLabel.Text, cRefreshTimeSeconds.ToString());

			// Keeps the label's original font so the tick handler can restore it after bolding.
			mNormalFont = ChargeLabel.Font;
			mBoldFont = new Font(mNormalFont, FontStyle.Bold);
			
			// The users box is hidden by the designer, so the guests box is moved into its place.
			GuestsGroupBox.Left = UsersGroupBox.Left;
			doUpdateList();
		}


		/// <summary>Loads the list again from its start (the reservation window after a change to its folio).</summary>
		public void reload()
		{
			// Same reset as a period change: without clearing mLastTransactionID and the totals,
			// the fetch would only append newer rows and add to old sums.
			mLastTransactionID = -1;
			mPayments = mCharges = mExpenses = 0;
			mReversals = 0;
			TransactsListView.Items.Clear();
			doUpdateList();
		}

		// Call initialiase after form has been opened and is visible !
		public void initialise()
		{
			// Ticks every second; the refresh is timed by the clock second in Timer_Tick, not by
			// this interval.
			mTimer = new System.Windows.Forms.Timer();
			mTimer.Interval = 1000;
			mTimer.Tick += new EventHandler(Timer_Tick);
			mTimer.Start();
			mActivated = true;
		}


		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.TransactsListView = new System.Windows.Forms.ListView();
			this.TranNoHeader = new System.Windows.Forms.ColumnHeader();
			this.DateHeader = new System.Windows.Forms.ColumnHeader();
			this.UserHeader = new System.Windows.Forms.ColumnHeader();
			this.FolioHeader = new System.Windows.Forms.ColumnHeader();
			this.AccountHeader = new System.Windows.Forms.ColumnHeader();
			this.ProductHeader = new System.Windows.Forms.ColumnHeader();
			this.DescripHeader = new System.Windows.Forms.ColumnHeader();
			this.AmountHeader = new System.Windows.Forms.ColumnHeader();
			this.DayRadioButton = new System.Windows.Forms.RadioButton();
			this.WeekRadioButton = new System.Windows.Forms.RadioButton();
			this.MonthRadioButton = new System.Windows.Forms.RadioButton();
			this.PeriodGroupBox = new System.Windows.Forms.GroupBox();
			this.PaymentsLabel = new System.Windows.Forms.Label();
			this.ChargeLabel = new System.Windows.Forms.Label();
			this.ChargesTextBox = new System.Windows.Forms.TextBox();
			this.PaymentsTextBox = new System.Windows.Forms.TextBox();
			this.ExpensesLabel = new System.Windows.Forms.Label();
			this.ExpensesTextBox = new System.Windows.Forms.TextBox();
			this.ReversalsLabel = new System.Windows.Forms.Label();
			this.ReversalsTextBox = new System.Windows.Forms.TextBox();
			this.OffRadioButton = new System.Windows.Forms.RadioButton();
			this.ErrorLabel = new System.Windows.Forms.Label();
			this.UsersGroupBox = new System.Windows.Forms.GroupBox();
			this.UsersListBox = new System.Windows.Forms.ListBox();
			this.GuestsGroupBox = new System.Windows.Forms.GroupBox();
			this.GuestsListBox = new System.Windows.Forms.ListBox();
			this.TimeTextBox = new System.Windows.Forms.TextBox();
			this.TimeLabel = new System.Windows.Forms.Label();
			this.DisplayGroupBox = new System.Windows.Forms.GroupBox();
			this.PeriodGroupBox.SuspendLayout();
			this.UsersGroupBox.SuspendLayout();
			this.GuestsGroupBox.SuspendLayout();
			this.DisplayGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// TransactsListView
			// 
			this.TransactsListView.AllowColumnReorder = true;
			this.TransactsListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.TransactsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.TranNoHeader,
            this.DateHeader,
            this.UserHeader,
            this.FolioHeader,
            this.AccountHeader,
            this.ProductHeader,
            this.DescripHeader,
            this.AmountHeader});
			this.TransactsListView.Enabled = false;
			this.TransactsListView.FullRowSelect = true;
			this.TransactsListView.GridLines = true;
			this.TransactsListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.TransactsListView.LabelWrap = false;
			this.TransactsListView.Location = new System.Drawing.Point(5, 1);
			this.TransactsListView.MultiSelect = false;
			this.TransactsListView.Name = "TransactsListView";
			this.TransactsListView.Size = new System.Drawing.Size(685, 331);
			this.TransactsListView.TabIndex = 0;
			this.TransactsListView.UseCompatibleStateImageBehavior = false;
			this.TransactsListView.View = System.Windows.Forms.View.Details;
			this.TransactsListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.TransactsListView_ColumnClick);
			this.TransactsListView.DoubleClick += new System.EventHandler(this.TransactsListView_DoubleClick);
			// 
			// TranNoHeader
			// 
			this.TranNoHeader.Text = "#";
			// 
			// DateHeader
			// 
			this.DateHeader.Text = "Transact Date";
			this.DateHeader.Width = 125;
			// 
			// UserHeader
			// 
			this.UserHeader.Text = "User";
			// 
			// FolioHeader
			// 
			this.FolioHeader.Text = "Folio";
			this.FolioHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// AccountHeader
			// 
			this.AccountHeader.Text = "Account";
			this.AccountHeader.Width = 95;
			// 
			// ProductHeader
			// 
			this.ProductHeader.Text = "Product";
			this.ProductHeader.Width = 80;
			// 
			// DescripHeader
			// 
			this.DescripHeader.Text = "Description";
			this.DescripHeader.Width = 120;
			// 
			// AmountHeader
			// 
			this.AmountHeader.Text = "Amount";
			this.AmountHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.AmountHeader.Width = 65;
			// 
			// DayRadioButton
			// 
			this.DayRadioButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.DayRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.DayRadioButton.Location = new System.Drawing.Point(10, 42);
			this.DayRadioButton.Name = "DayRadioButton";
			this.DayRadioButton.Size = new System.Drawing.Size(110, 20);
			this.DayRadioButton.TabIndex = 8;
			this.DayRadioButton.Text = "Today";
			this.DayRadioButton.CheckedChanged += new System.EventHandler(this.DayRadioButton_CheckedChanged);
			// 
			// WeekRadioButton
			// 
			this.WeekRadioButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.WeekRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.WeekRadioButton.Location = new System.Drawing.Point(10, 62);
			this.WeekRadioButton.Name = "WeekRadioButton";
			this.WeekRadioButton.Size = new System.Drawing.Size(110, 20);
			this.WeekRadioButton.TabIndex = 9;
			this.WeekRadioButton.Text = "Week-to-date";
			this.WeekRadioButton.CheckedChanged += new System.EventHandler(this.DayRadioButton_CheckedChanged);
			// 
			// MonthRadioButton
			// 
			this.MonthRadioButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.MonthRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.MonthRadioButton.Location = new System.Drawing.Point(10, 82);
			this.MonthRadioButton.Name = "MonthRadioButton";
			this.MonthRadioButton.Size = new System.Drawing.Size(110, 20);
			this.MonthRadioButton.TabIndex = 10;
			this.MonthRadioButton.Text = "Month-to-date";
			this.MonthRadioButton.CheckedChanged += new System.EventHandler(this.DayRadioButton_CheckedChanged);
			// 
			// PeriodGroupBox
			// 
			this.PeriodGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.PeriodGroupBox.BackColor = System.Drawing.SystemColors.Control;
			this.PeriodGroupBox.Controls.Add(this.PaymentsLabel);
			this.PeriodGroupBox.Controls.Add(this.ChargeLabel);
			this.PeriodGroupBox.Controls.Add(this.ChargesTextBox);
			this.PeriodGroupBox.Controls.Add(this.PaymentsTextBox);
			this.PeriodGroupBox.Controls.Add(this.ExpensesLabel);
			this.PeriodGroupBox.Controls.Add(this.ExpensesTextBox);
			this.PeriodGroupBox.Controls.Add(this.ReversalsLabel);
			this.PeriodGroupBox.Controls.Add(this.ReversalsTextBox);
			this.PeriodGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.PeriodGroupBox.Location = new System.Drawing.Point(505, 336);
			this.PeriodGroupBox.Name = "PeriodGroupBox";
			this.PeriodGroupBox.Size = new System.Drawing.Size(185, 116);
			this.PeriodGroupBox.TabIndex = 10;
			this.PeriodGroupBox.TabStop = false;
			this.PeriodGroupBox.Text = "Transactions";
			// 
			// PaymentsLabel
			// 
			this.PaymentsLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.PaymentsLabel.ForeColor = System.Drawing.Color.Blue;
			this.PaymentsLabel.Location = new System.Drawing.Point(5, 90);
			this.PaymentsLabel.Name = "PaymentsLabel";
			this.PaymentsLabel.Size = new System.Drawing.Size(80, 20);
			this.PaymentsLabel.TabIndex = 1;
			this.PaymentsLabel.Text = "Payments :  ";
			this.PaymentsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// ChargeLabel
			// 
			this.ChargeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.ChargeLabel.ForeColor = System.Drawing.Color.Green;
			this.ChargeLabel.Location = new System.Drawing.Point(5, 40);
			this.ChargeLabel.Name = "ChargeLabel";
			this.ChargeLabel.Size = new System.Drawing.Size(80, 20);
			this.ChargeLabel.TabIndex = 0;
			this.ChargeLabel.Text = "Charges :  ";
			this.ChargeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// ChargesTextBox
			// 
			this.ChargesTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.ChargesTextBox.ForeColor = System.Drawing.Color.Green;
			this.ChargesTextBox.Location = new System.Drawing.Point(85, 40);
			this.ChargesTextBox.Name = "ChargesTextBox";
			this.ChargesTextBox.ReadOnly = true;
			this.ChargesTextBox.Size = new System.Drawing.Size(95, 20);
			this.ChargesTextBox.TabIndex = 12;
			this.ChargesTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// PaymentsTextBox
			// 
			this.PaymentsTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.PaymentsTextBox.ForeColor = System.Drawing.Color.Blue;
			this.PaymentsTextBox.Location = new System.Drawing.Point(85, 90);
			this.PaymentsTextBox.Name = "PaymentsTextBox";
			this.PaymentsTextBox.ReadOnly = true;
			this.PaymentsTextBox.Size = new System.Drawing.Size(95, 20);
			this.PaymentsTextBox.TabIndex = 14;
			this.PaymentsTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// ExpensesLabel
			// 
			this.ExpensesLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.ExpensesLabel.ForeColor = System.Drawing.Color.Orange;
			this.ExpensesLabel.Location = new System.Drawing.Point(5, 65);
			this.ExpensesLabel.Name = "ExpensesLabel";
			this.ExpensesLabel.Size = new System.Drawing.Size(80, 20);
			this.ExpensesLabel.TabIndex = 6;
			this.ExpensesLabel.Text = "Expenses :";
			this.ExpensesLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// ExpensesTextBox
			// 
			this.ExpensesTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.ExpensesTextBox.ForeColor = System.Drawing.Color.Orange;
			this.ExpensesTextBox.Location = new System.Drawing.Point(85, 65);
			this.ExpensesTextBox.Name = "ExpensesTextBox";
			this.ExpensesTextBox.ReadOnly = true;
			this.ExpensesTextBox.Size = new System.Drawing.Size(95, 20);
			this.ExpensesTextBox.TabIndex = 13;
			this.ExpensesTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// ReversalsLabel
			// 
			this.ReversalsLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.ReversalsLabel.ForeColor = System.Drawing.Color.Red;
			this.ReversalsLabel.Location = new System.Drawing.Point(5, 15);
			this.ReversalsLabel.Name = "ReversalsLabel";
			this.ReversalsLabel.Size = new System.Drawing.Size(80, 20);
			this.ReversalsLabel.TabIndex = 8;
			this.ReversalsLabel.Text = "Reversals :  ";
			this.ReversalsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// ReversalsTextBox
			// 
			this.ReversalsTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.ReversalsTextBox.ForeColor = System.Drawing.Color.Red;
			this.ReversalsTextBox.Location = new System.Drawing.Point(85, 15);
			this.ReversalsTextBox.Name = "ReversalsTextBox";
			this.ReversalsTextBox.ReadOnly = true;
			this.ReversalsTextBox.Size = new System.Drawing.Size(95, 20);
			this.ReversalsTextBox.TabIndex = 11;
			this.ReversalsTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// OffRadioButton
			// 
			this.OffRadioButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.OffRadioButton.Checked = true;
			this.OffRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.OffRadioButton.Location = new System.Drawing.Point(10, 20);
			this.OffRadioButton.Name = "OffRadioButton";
			this.OffRadioButton.Size = new System.Drawing.Size(110, 20);
			this.OffRadioButton.TabIndex = 7;
			this.OffRadioButton.TabStop = true;
			this.OffRadioButton.Text = "Off";
			this.OffRadioButton.CheckedChanged += new System.EventHandler(this.DayRadioButton_CheckedChanged);
			// 
			// ErrorLabel
			// 
			this.ErrorLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom)));
			this.ErrorLabel.BackColor = System.Drawing.SystemColors.Control;
			this.ErrorLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.ErrorLabel.ForeColor = System.Drawing.Color.Red;
			this.ErrorLabel.Location = new System.Drawing.Point(175, 293);
			this.ErrorLabel.Name = "ErrorLabel";
			this.ErrorLabel.Size = new System.Drawing.Size(350, 25);
			this.ErrorLabel.TabIndex = 6;
			this.ErrorLabel.Text = "error";
			this.ErrorLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.ErrorLabel.Visible = false;
			// 
			// UsersGroupBox
			// 
			this.UsersGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.UsersGroupBox.Controls.Add(this.UsersListBox);
			this.UsersGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.UsersGroupBox.Location = new System.Drawing.Point(5, 336);
			this.UsersGroupBox.Name = "UsersGroupBox";
			this.UsersGroupBox.Size = new System.Drawing.Size(135, 128);
			this.UsersGroupBox.TabIndex = 2;
			this.UsersGroupBox.TabStop = false;
			this.UsersGroupBox.Text = "\'Logged on\'  Users";
			this.UsersGroupBox.Visible = false;
			// 
			// UsersListBox
			// 
			this.UsersListBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.UsersListBox.Location = new System.Drawing.Point(5, 15);
			this.UsersListBox.Name = "UsersListBox";
			this.UsersListBox.Size = new System.Drawing.Size(125, 108);
			this.UsersListBox.TabIndex = 3;
			this.UsersListBox.DoubleClick += new System.EventHandler(this.UsersListBox_DoubleClick);
			// 
			// GuestsGroupBox
			// 
			this.GuestsGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.GuestsGroupBox.Controls.Add(this.GuestsListBox);
			this.GuestsGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.GuestsGroupBox.Location = new System.Drawing.Point(145, 336);
			this.GuestsGroupBox.Name = "GuestsGroupBox";
			this.GuestsGroupBox.Size = new System.Drawing.Size(160, 128);
			this.GuestsGroupBox.TabIndex = 4;
			this.GuestsGroupBox.TabStop = false;
			this.GuestsGroupBox.Text = "\'{0}\'  Guests";
			// 
			// GuestsListBox
			// 
			this.GuestsListBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.GuestsListBox.Location = new System.Drawing.Point(5, 15);
			this.GuestsListBox.Name = "GuestsListBox";
			this.GuestsListBox.Size = new System.Drawing.Size(150, 108);
			this.GuestsListBox.TabIndex = 5;
			this.GuestsListBox.DoubleClick += new System.EventHandler(this.GuestsListBox_DoubleClick);
			// 
			// TimeTextBox
			// 
			this.TimeTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom)));
			this.TimeTextBox.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.TimeTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.TimeTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.TimeTextBox.ForeColor = System.Drawing.SystemColors.ControlText;
			this.TimeTextBox.Location = new System.Drawing.Point(365, 442);
			this.TimeTextBox.Name = "TimeTextBox";
			this.TimeTextBox.ReadOnly = true;
			this.TimeTextBox.Size = new System.Drawing.Size(95, 22);
			this.TimeTextBox.TabIndex = 9;
			this.TimeTextBox.TabStop = false;
			this.TimeTextBox.Text = "time";
			this.TimeTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// TimeLabel
			// 
			this.TimeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.TimeLabel.Font = new System.Drawing.Font("Arial", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.TimeLabel.Location = new System.Drawing.Point(520, 452);
			this.TimeLabel.Name = "TimeLabel";
			this.TimeLabel.Size = new System.Drawing.Size(170, 16);
			this.TimeLabel.TabIndex = 10;
			this.TimeLabel.Text = "(Screen updated every {0} seconds)";
			this.TimeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// DisplayGroupBox
			// 
			this.DisplayGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom)));
			this.DisplayGroupBox.Controls.Add(this.OffRadioButton);
			this.DisplayGroupBox.Controls.Add(this.DayRadioButton);
			this.DisplayGroupBox.Controls.Add(this.WeekRadioButton);
			this.DisplayGroupBox.Controls.Add(this.MonthRadioButton);
			this.DisplayGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.DisplayGroupBox.Location = new System.Drawing.Point(350, 336);
			this.DisplayGroupBox.Name = "DisplayGroupBox";
			this.DisplayGroupBox.Size = new System.Drawing.Size(125, 104);
			this.DisplayGroupBox.TabIndex = 6;
			this.DisplayGroupBox.TabStop = false;
			this.DisplayGroupBox.Text = "Display";
			// 
			// SuhTransactions
			// 
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.PeriodGroupBox);
			this.Controls.Add(this.DisplayGroupBox);
			this.Controls.Add(this.TimeTextBox);
			this.Controls.Add(this.GuestsGroupBox);
			this.Controls.Add(this.UsersGroupBox);
			this.Controls.Add(this.ErrorLabel);
			this.Controls.Add(this.TimeLabel);
			this.Controls.Add(this.TransactsListView);
			this.Name = "SuhTransactions";
			this.Size = new System.Drawing.Size(700, 468);
			this.Load += new System.EventHandler(this.SuhTransactions_Load);
			this.PeriodGroupBox.ResumeLayout(false);
			this.PeriodGroupBox.PerformLayout();
			this.UsersGroupBox.ResumeLayout(false);
			this.GuestsGroupBox.ResumeLayout(false);
			this.DisplayGroupBox.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Linear search of the cached titles; a matching name "X" yields "X.", while a negative or
		/// unknown ID yields an empty string.
		/// </summary>
		string getTitleString(int titleID)
		{
			if (titleID >= 0)
			{
				foreach(SdlLookupElement element in SdlCache.LuLookupTitles.list)
				{
					if (element.ID == titleID)
						return element.name + ".";
				}
			}
			return "";
		}
		/// <summary>
		/// Skipped while hidden, so neither the clock nor the list updates on a control that is not
		/// shown.
		/// </summary>
		void Timer_Tick(object sender, System.EventArgs e)
		{
			if(!this.Visible)
				return;
			// Two-digit hours, minutes and seconds, e.g. 9:05:03 becomes "09:05:03".
			TimeTextBox.Text = DateTime.Now.TimeOfDay.Hours.ToString("00") + ":" + DateTime.Now.TimeOfDay.Minutes.ToString("00") + ":" + DateTime.Now.TimeOfDay.Seconds.ToString("00");  
 
			if (DateTime.Now.Second % 1 == 0)
			{
				// All four labels go back to normal first, so at most one is bold after the switch
				// below.
				ReversalsLabel.Font = ExpensesLabel.Font = PaymentsLabel.Font = ChargeLabel.Font = mNormalFont;
				// With the period Off and no reservation folio there are no totals to show, so the
				// boxes are blanked.
				if (mCheckedPeriod < 1 && ReservationID <= 0)
				{
					ReversalsTextBox.Text = PaymentsTextBox.Text = ExpensesTextBox.Text = ChargesTextBox.Text = "";
				}
				else
				{
					// cycle through the transaction counters
					ReversalsTextBox.Text = mReversals.ToString();
					PaymentsTextBox.Text = SdlCache.ActiveVenueCurrencySymbol + mPayments.ToString("0.00");
					ChargesTextBox.Text = SdlCache.ActiveVenueCurrencySymbol + mCharges.ToString("0.00");
					ExpensesTextBox.Text = SdlCache.ActiveVenueCurrencySymbol + mExpenses.ToString("0.00");

					// Steps the bold highlight Reversals, Charges, Expenses, Payments, then back
					// to Reversals, one label per tick.
					switch (mCounter)
					{
						case 0:		
							ReversalsLabel.Font = mBoldFont;
							mCounter ++;
							break;
						case 1:
							ChargeLabel.Font = mBoldFont;
							mCounter ++;
							break;
						case 2:		
							ExpensesLabel.Font = mBoldFont; 
							mCounter ++;
							break;
						case 3:		
							PaymentsLabel.Font = mBoldFont; 
							mCounter = 0;
							break;
					}
				}
			}
			// A refresh at seconds 0, 10, 20 and so on, given cRefreshTimeSeconds of 10.
			if ((DateTime.Now.Second % cRefreshTimeSeconds) == 0)
				doUpdateList();
		}
		/// <summary>
		/// Rebuilds the users and guests lists, then appends transactions newer than
		/// mLastTransactionID and updates the totals; any exception stops further loading and shows
		/// its message.
		/// </summary>
		void doUpdateList()
		{
			string product = "";
			// Only initialise sets mActivated, and a failure below clears it again, which stops
			// all later refreshes.
			if(!mActivated)
				return;
			if(!this.Visible)
				return;
			DateTime dateFrom;
			int resID, titleID, productID, levyID, expenseTypeID, paymentTypeID;
			int contactID, userID;
			string title,	lastname;
			bool first;
			decimal amount;
			string comments;
			int[] userIDs;

			//	side list - users
			userIDs = SdlDB.appLoggedonUserIDs();
			// A user ID with no active cached user still appears, as "UserID=n" with contact -1,
			// which showContact will not open.
			UsersListBox.Items.Clear();
			if (userIDs != null)
			{
				foreach(int ID in userIDs)
				{
					ContactInfo info;

					info.mContactID = -1;
					info.mName = "UserID=" + ID.ToString();
					foreach(SdlUser user in SdlCache.Users)
					{
						if (user.UserID == ID && user.IsActive)
						{
							info.mContactID = user.UserID;
							info.mName = SdlCache.DisplayName(user.UserID);
							break;
						}
					}
					UsersListBox.Items.Add(info);
				}
			}

			//	side list - guests/checked-in reservations
			string cmdText = 
		"SELECT SdReservations.ReservationID,SdReservations.ContactID," +
			SdlCache.GetSharedTableName("SdContacts") + ".Lastname," +
			SdlCache.GetSharedTableName("SdContacts") + ".TitleID " +
			"FROM SdReservations INNER JOIN " + 
			SdlCache.GetSharedTableName("SdContacts") + 
			" ON " + 
			SdlCache.GetSharedTableName("SdContacts") + ".ContactID=SdReservations.ContactID " +
			"WHERE SdReservations.IsActive=" + SdlDB.SQLBoolean(true) +
			" AND SdReservations.VenueID=" + SdlCache.ActiveVenueID +
			" AND SdReservations.ReservationStatusID=" + (int)ReservationStatus.Active +
			" ORDER BY " + SdlCache.GetSharedTableName("SdContacts") + ".Lastname,SdReservations.ReservationID";

			try
			{
				// Guests are rebuilt from scratch each time: active reservations at the active
				// venue with Active status, ordered by last name and then reservation ID.
				DataTable table1 = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(cmdText));
				GuestsListBox.BeginUpdate();
				GuestsListBox.Items.Clear();
				foreach(DataRow row in table1.Rows)
				{
					resID = SdlDB.SQLGetId(row[0]);
					contactID = SdlDB.SQLGetId(row[1]);
					lastname = SdlDB.SQLGetString(row[2]);
					titleID = SdlDB.SQLGetId(row[3]);

					ContactInfo info;

					info.mContactID = contactID;
					// Entry text is "reservation - title lastname", e.g. reservation 42 with title
					// "X" gives "42 - X. " followed by the last name.
					info.mName = resID.ToString() + " - " + getTitleString(titleID) + " " + lastname;
					GuestsListBox.Items.Add(info);
				}
				GuestsListBox.EndUpdate();
			}
			catch(Exception ex)
			{
				// Checking Off here raises CheckedChanged, which resets the period state and calls
				// back into this method; that call returns at once because mActivated is now
				// false.
				mActivated = false;
				DayRadioButton.Enabled = false;
				WeekRadioButton.Enabled = false;
				MonthRadioButton.Enabled = false;
				ErrorLabel.Text = ex.Message;
				ErrorLabel.Visible = true;
				OffRadioButton.Checked = true;
				return;
			}

			// Today starts at midnight, Week-to-date seven days back, and Month-to-date one month
			// back from now; the parameter later drops the time of day. Off with a folio uses the
			// earliest SQL Server datetime so the whole folio is loaded, and Off without a folio
			// loads no transactions.
			if (mCheckedPeriod == 1)	// Today
				dateFrom = DateTime.Today;
			else if (mCheckedPeriod == 2)	// Week-to-date
				dateFrom = DateTime.Today.AddDays(-7);
			else if (mCheckedPeriod == 3)	// Month-to-date
				dateFrom = DateTime.Now.AddMonths(-1);
			else if (ReservationID > 0)	// a folio: all of it
				dateFrom = System.Data.SqlTypes.SqlDateTime.MinValue.Value;
			else 
				return;

			// Account, reservation and contact are left-joined so rows without them are kept;
			// ordering by TransactionID means the last row read holds the highest ID for the next
			// incremental fetch.
			cmdText = 
		"SELECT SdTransactions.TransactionID,SdTransactions.DateCreated," +
			"SdTransactions.ProductID,SdTransactions.LevyID,SdTransactions.ExpenseTypeID," +
			"SdTransactions.PaymentTypeID,SdTransactions.Comments,SdTransactions.Amount," +
			"SdTransactions.ReservationID,SdTransactions.UserID,SdTransactions.Cancel_TransactionID, " +
			"A.Name,C.Lastname,C.TitleID " +
			"FROM SdTransactions LEFT OUTER JOIN  " +
				SdlCache.GetSharedTableName("SdAccounts") + 
				" A ON A.AccountID=SdTransactions.AccountID" +
  			" LEFT OUTER JOIN SdReservations ON SdReservations.ReservationID=SdTransactions.ReservationID" +
  			" LEFT OUTER JOIN " + SdlCache.GetSharedTableName("SdContacts") + " C ON C.ContactID=SdReservations.ContactID " +
			"WHERE SdTransactions.VenueID=" + 
			SdlCache.ActiveVenueID +
			" AND SdTransactions.DateCreated>=@DateCreated" +
			" AND SdTransactions.TransactionID>" + mLastTransactionID.ToString() +
			(ReservationID > 0 ? " AND SdTransactions.ReservationID=@ReservationID" : "") +
			" ORDER BY SdTransactions.TransactionID";

			try
			{
				List<BelraBex.Structs.DBParam> pList = new List<BelraBex.Structs.DBParam>();
				BelraBex.Structs.DBParam param = new BelraBex.Structs.DBParam();
				param.Name = "@DateCreated";
				param.DBType = DbType.DateTime;
				// Only the date part is sent, so Month-to-date from 15:30 on the 20th starts at
				// midnight on the 20th of the month before.
				param.Value = dateFrom.Date;
				pList.Add(param);
				if (ReservationID > 0)
					pList.Add(new BelraBex.Structs.DBParam { Name = "@ReservationID", DBType = DbType.Int32, Value = ReservationID });

				DataTable table2 = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(cmdText, pList));
				TransactsListView.Enabled = true;
				first = false;
				foreach (DataRow row in table2.Rows)
				{
					// BeginUpdate is called only when at least one row arrives, and the flag tells
					// the end of the loop whether EndUpdate and the scroll are needed.
					if (!first)
					{
						first = true;
						TransactsListView.BeginUpdate();
					}
					// Updated row by row so that, if an exception stops the loop midway, the next
					// fetch starts after the last row added.
					mLastTransactionID = Convert.ToInt32(row[0]);
					ListViewItem listItem = 
						new ListViewItem(mLastTransactionID.ToString(), TransactsListView.Items.Count);
					listItem.SubItems.Add(SdlDB.SQLGetDateTime(row[1]).ToString());
					productID = SdlDB.SQLGetId(row[2]);
					levyID = SdlDB.SQLGetId(row[3]);
					expenseTypeID = SdlDB.SQLGetId(row[4]);
					paymentTypeID = SdlDB.SQLGetId(row[5]);
					comments = SdlDB.SQLGetString(row[6]);
					amount = SdlDB.SQLGetDecimal(row[7]);
					resID = SdlDB.SQLGetId(row[8]);
					userID = SdlDB.SQLGetId(row[9]);
					bool reversed = (SdlDB.SQLGetId(row[10]) > 0);
					title = SdlDB.SQLGetString(row[11]);
					lastname = SdlDB.SQLGetString(row[12]);
					titleID = SdlDB.SQLGetId(row[13]);

					// The first positive ID decides the kind: product, then levy (both charges,
					// green), then expense type (orange), then payment type (blue); the signed
					// amount goes into that total.
					if (productID > 0)
					{
						product = SdlCache.GetProductName(productID);
						listItem.ForeColor = Color.Green;
						mCharges += amount;
					}
					else if (levyID > 0)
					{
						product = SdlCache.GetLevyName(levyID);
						listItem.ForeColor = Color.Green;
						mCharges += amount;
					}
					else if (expenseTypeID > 0)
					{
						product = SdlCache.GetExpenseTypeName(expenseTypeID);
						listItem.ForeColor = Color.Orange;
						mExpenses += amount;
					}
					else if (paymentTypeID > 0)
					{
						product = SdlCache.GetPaymentTypeName(paymentTypeID);
						listItem.ForeColor = Color.Blue;
						mPayments += amount;
					}
					// A reversed transaction turns red and is counted, while its amount stays in
					// the total chosen above.
					if (reversed)
					{
						listItem.ForeColor = Color.Red;
						mReversals++;
					}

					string user = "";
					foreach(SdlUser entry in SdlCache.Users)
					{
						if (entry.UserID == userID)
						{
							user = entry.Firstname;
							break;
						}
					}
					// The Account column shows the account name; without one it shows "Casual
					// Sale" for no reservation, or the guest's title and last name.
					if (title == "" && resID <= 0)
						title = "Casual Sale";
					else if (resID > 0 && title == "")
						title = getTitleString(titleID) + " " + lastname;						
					listItem.SubItems.Add(user);
					listItem.SubItems.Add((resID < 0) ? "" : resID.ToString());	
					listItem.SubItems.Add(title);	
					listItem.SubItems.Add(product);	
					listItem.SubItems.Add(comments);
					// The sign is dropped and the text left-padded with spaces to ten characters,
					// e.g. -12.5 becomes five spaces then "12.50".
					string subamount = Math.Abs(amount).ToString("0.00");
					while (subamount.Length < cRefreshTimeSeconds)
						subamount = " " + subamount;
					listItem.SubItems.Add(subamount);
					// The reservation ID is kept on the row for the double-click handler.
					listItem.Tag = resID;
					TransactsListView.Items.Add(listItem);
				}
				// Totals are written only when new rows arrived; otherwise the boxes keep what the
				// tick handler last showed.
				if (first)
				{
					TransactsListView.Items[TransactsListView.Items.Count-1].EnsureVisible();
					TransactsListView.EndUpdate();
					ExpensesTextBox.Text = mExpenses.ToString();
					ReversalsTextBox.Text = mReversals.ToString();
					ChargesTextBox.Text = SdlCache.ActiveVenueCurrencySymbol + mCharges.ToString("0.00");
					PaymentsTextBox.Text = SdlCache.ActiveVenueCurrencySymbol + mPayments.ToString("0.00");
				}
			}
			catch(Exception ex)
			{
				mActivated = false;
				DayRadioButton.Enabled = false;
				WeekRadioButton.Enabled = false;
				MonthRadioButton.Enabled = false;
				ErrorLabel.Text = ex.Message;
				ErrorLabel.Visible = true;
				OffRadioButton.Checked = true;
			}
		}

		#region events and handlers

		private void DayRadioButton_CheckedChanged(object sender, System.EventArgs e)
		{
			// Shared by all four radio buttons; the period is read from whichever one is now
			// checked, not from the sender.
			if (DayRadioButton.Checked)
				mCheckedPeriod = 1;
			else if (WeekRadioButton.Checked)
				mCheckedPeriod = 2;
			else if (MonthRadioButton.Checked)
				mCheckedPeriod = 3;
			else
			{
				mCheckedPeriod = 0;
				TransactsListView.Enabled = false;
				ExpensesTextBox.Text = "";
				ChargesTextBox.Text = "";
				ReversalsTextBox.Text = "";
				PaymentsTextBox.Text = "";
			}
			// Whichever notification first sees the new period does the reset; any further one for
			// the same switch finds mCheckedPeriod equal to mLastPeriod and does nothing.
			if (mCheckedPeriod != mLastPeriod)
			{
				mLastTransactionID = -1;
				mPayments = mCharges = mExpenses = 0;
				mReversals = 0;
				TransactsListView.Items.Clear();
				doUpdateList();
				mLastPeriod = mCheckedPeriod;
			}
			// This has already lost its focus so ensure has focus instead 
			// otherwise the values will change
			this.Focus();
		}

		private void showContact(int contactID)
		{
			SuhContact showItem = new SuhContact(contactID);
			// The contact form is built in any case but shown only for a positive ID.
			if (contactID > 0)
				showItem.ShowDialog();
		}

		private void UsersListBox_DoubleClick(object sender, System.EventArgs e)
		{
			Cursor savecursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
			// The wait cursor is set before, and restored after, the dialog opens.
			if (UsersListBox.SelectedItem != null)
			{
				ContactInfo info = (ContactInfo)UsersListBox.SelectedItem;
				showContact(info.mContactID);
			}
			Cursor.Current = savecursor;
		}

		private void GuestsListBox_DoubleClick(object sender, System.EventArgs e)
		{
			Cursor savecursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
			if (GuestsListBox.SelectedItem != null)
			{
				ContactInfo info = (ContactInfo)GuestsListBox.SelectedItem;
				showContact(info.mContactID);
			}
			Cursor.Current = savecursor;
		}

		private void TransactsListView_DoubleClick(object sender, System.EventArgs e)
		{
			if (TransactsListView.SelectedItems.Count > 0)
			{
				// A row whose reservation ID is zero or negative, such as a casual sale, raises no
				// event.
				int reservationID = (int)TransactsListView.SelectedItems[0].Tag;
				if (reservationID > 0 && SuhTransactions.callerClickFunc != null)
					SuhTransactions.callerClickFunc(reservationID);
			}
		}

		private void TransactsListView_ColumnClick(object sender, ColumnClickEventArgs e)
		{
			FennolioListViewSorterClass.dataType type = FennolioListViewSorterClass.dataType.charSort;

			// Columns 0 (#) and 3 (Folio) sort as integers, column 1 as dates, and all other
			// columns as text.
			if (e.Column == 0 || e.Column == 3)
				type = FennolioListViewSorterClass.dataType.intSort;
			else if (e.Column == 1)
				type = FennolioListViewSorterClass.dataType.dateSort;

			FennolioListViewSorterClass.SortListView(sender, e.Column, type);
		}

		private void SuhTransactions_Load(object sender, System.EventArgs e)
		{
		}

		#endregion events and handlers

	}
}
