/*
 * Builds a user tracking report as an Excel workbook for the active venue, with up to four lists:
 * new reservations, cancelled reservations, new transactions and reversed transactions, optionally
 * narrowed to one user. The form gathers a date range, a user and four check boxes;
 * GenerateButton_Click turns the dates into an inclusive day range and calls UserTracking.
 * UserTracking runs each checked list in a fixed order, each on its own sheet, pairing a header
 * printer with a query method that writes one row per database record. All writers share the mRow
 * and mCol cursor and the mExcelView workbook, so each step must leave the cursor where the next
 * one expects it.
 */
using System;
using System.Windows.Forms;
using System.Data;
using DorraVan;
using JalvaVel;
using System.ComponentModel;
using static BelraBex.Structs;
using System.Collections.Generic;
using BelraBex;

namespace ZenviDex
{
    using SdlCache = JalvaVel.SdlCache;
    using ClosedXML = DorraVan.ClosedXML;
    using JalvaVel.LordaliaWCF;
	/// <summary>
	///用户跟踪报表：记录新预订、新交易、作废交易和冲销记录
	/// </summary>
	public class SuhUserTracking : FormTemplate
	{
		/// <summary>
		/// Designer-created controls; InitializeComponent must run before any method that reads or
		/// writes them.
		/// </summary>
		private System.Windows.Forms.GroupBox ReportNameGroupBox;
		private System.Windows.Forms.Label ReportNameLabl;
		private System.Windows.Forms.Label EndDateLabl;
		private System.Windows.Forms.DateTimePicker EndDateTimePicker;
		private System.Windows.Forms.Label StartDateLabl;
		private System.Windows.Forms.DateTimePicker StartDateTimePicker;
		private System.Windows.Forms.GroupBox HouseListGroupBox;
		private System.Windows.Forms.Button GenerateButton;
		private System.Windows.Forms.Button CloseButton;
		private System.Windows.Forms.CheckBox NewTransactionsCheckBox;
		private System.Windows.Forms.CheckBox NewReservationsCheckBox;
		private System.Windows.Forms.CheckBox CancelledReservationsCheckBox;
		private System.Windows.Forms.CheckBox CancelledTransactionsCheckBox;
		private System.Windows.Forms.Label UsersLabl;
		private System.Windows.Forms.ComboBox UsersComboBox;
		private System.ComponentModel.Container components;
		/// <summary>
		/// Workbook that every print and get method writes into; GenerateButton_Click replaces it
		/// on each click, so each report starts in a fresh workbook.
		/// </summary>
		private ClosedXML mExcelView;
		/// <summary>
		/// One-based column cursor shared by all writers; header and row writers advance it one
		/// cell at a time and reset it to 1 at the end of a row.
		/// </summary>
		private int mCol = 1;
		/// <summary>
		/// One-based row cursor shared by all writers; GenerateButton_Click sets it to 1, and each
		/// section moves it past what it wrote.
		/// </summary>
		private int mRow = 1;
		/// <summary>
		/// Row where a section's data rows begin; CheckRow compares it with mRow to tell whether
		/// the query wrote any rows.
		/// </summary>
		private int mStartRow;

        private DateTime mStartDate;
        /// <summary>
        /// End of the report range at one second before midnight after the picked end day, so the
        /// whole end day is included.
        /// </summary>
        private DateTime mEndDate;

        /// <summary>
        /// User ID picked in the combo box; -1 is the "&lt; ALL &gt;" entry, and any value not
        /// above zero adds no user filter to the queries.
        /// </summary>
        private int mUserComboBoxID = -1;

		/// <summary>
		/// Selects the report the form builds; the switches in printReportName, loadControls and
		/// GenerateButton_Click act only on UserTracking.
		/// </summary>
		private SuhUserTracking.ReportName mReportName;

		//common
		private SdhReservation mReservation;
		/// <summary>
		/// Running sum of the Amount column from both transaction lists.
		/// </summary>
		private decimal mTotalProducts;

        public SuhUserTracking(ReportName pReportName)
		{
			// A reservation is loaded at construction; getNewTransactions and getCancTransactions
			// later replace it with the reservation of each row that has a folio.
			mReservation = SdlDB.DBServer.LoadReservation();
            mReportName = pReportName;
		 
			// Controls must exist before the title label is set and the user list is filled by the
			// next two calls.
			InitializeComponent();
            printReportName();
            
            loadControls();
		 
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the designer container is released; the workbook object is not disposed here.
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhUserTracking));
			this.ReportNameGroupBox = new System.Windows.Forms.GroupBox();
			this.ReportNameLabl = new System.Windows.Forms.Label();
			this.EndDateLabl = new System.Windows.Forms.Label();
			this.EndDateTimePicker = new System.Windows.Forms.DateTimePicker();
			this.StartDateLabl = new System.Windows.Forms.Label();
			this.StartDateTimePicker = new System.Windows.Forms.DateTimePicker();
			this.HouseListGroupBox = new System.Windows.Forms.GroupBox();
			this.NewTransactionsCheckBox = new System.Windows.Forms.CheckBox();
			this.NewReservationsCheckBox = new System.Windows.Forms.CheckBox();
			this.CancelledReservationsCheckBox = new System.Windows.Forms.CheckBox();
			this.CancelledTransactionsCheckBox = new System.Windows.Forms.CheckBox();
			this.UsersComboBox = new System.Windows.Forms.ComboBox();
			this.UsersLabl = new System.Windows.Forms.Label();
			this.GenerateButton = new System.Windows.Forms.Button();
			this.CloseButton = new System.Windows.Forms.Button();
			this.ReportNameGroupBox.SuspendLayout();
			this.HouseListGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// ReportNameGroupBox
			// 
			resources.ApplyResources(this.ReportNameGroupBox, "ReportNameGroupBox");
			this.ReportNameGroupBox.Controls.Add(this.ReportNameLabl);
			this.ReportNameGroupBox.Name = "ReportNameGroupBox";
			this.ReportNameGroupBox.TabStop = false;
			// 
			// ReportNameLabl
			// 
			resources.ApplyResources(this.ReportNameLabl, "ReportNameLabl");
			this.ReportNameLabl.Name = "ReportNameLabl";
			// 
			// EndDateLabl
			// 
			resources.ApplyResources(this.EndDateLabl, "EndDateLabl");
			this.EndDateLabl.Name = "EndDateLabl";
			// 
			// EndDateTimePicker
			// 
			resources.ApplyResources(this.EndDateTimePicker, "EndDateTimePicker");
			this.EndDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.EndDateTimePicker.Name = "EndDateTimePicker";
			this.EndDateTimePicker.ValueChanged += new System.EventHandler(this.EndDateTimePicker_ValueChanged);
			// 
			// StartDateLabl
			// 
			resources.ApplyResources(this.StartDateLabl, "StartDateLabl");
			this.StartDateLabl.Name = "StartDateLabl";
			// 
			// StartDateTimePicker
			// 
			resources.ApplyResources(this.StartDateTimePicker, "StartDateTimePicker");
			this.StartDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.StartDateTimePicker.Name = "StartDateTimePicker";
			this.StartDateTimePicker.ValueChanged += new System.EventHandler(this.StartDateTimePicker_ValueChanged);
			// 
			// HouseListGroupBox
			// 
			resources.ApplyResources(this.HouseListGroupBox, "HouseListGroupBox");
			this.HouseListGroupBox.Controls.Add(this.NewTransactionsCheckBox);
			this.HouseListGroupBox.Controls.Add(this.NewReservationsCheckBox);
			this.HouseListGroupBox.Controls.Add(this.CancelledReservationsCheckBox);
			this.HouseListGroupBox.Controls.Add(this.CancelledTransactionsCheckBox);
			this.HouseListGroupBox.Controls.Add(this.UsersComboBox);
			this.HouseListGroupBox.Controls.Add(this.UsersLabl);
			this.HouseListGroupBox.Name = "HouseListGroupBox";
			this.HouseListGroupBox.TabStop = false;
			// 
			// NewTransactionsCheckBox
			// 
			this.NewTransactionsCheckBox.Checked = true;
			this.NewTransactionsCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			resources.ApplyResources(this.NewTransactionsCheckBox, "NewTransactionsCheckBox");
			this.NewTransactionsCheckBox.Name = "NewTransactionsCheckBox";
			// 
			// NewReservationsCheckBox
			// 
			this.NewReservationsCheckBox.Checked = true;
			this.NewReservationsCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			resources.ApplyResources(this.NewReservationsCheckBox, "NewReservationsCheckBox");
			this.NewReservationsCheckBox.Name = "NewReservationsCheckBox";
			// 
			// CancelledReservationsCheckBox
			// 
			this.CancelledReservationsCheckBox.Checked = true;
			this.CancelledReservationsCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			resources.ApplyResources(this.CancelledReservationsCheckBox, "CancelledReservationsCheckBox");
			this.CancelledReservationsCheckBox.Name = "CancelledReservationsCheckBox";
			// 
			// CancelledTransactionsCheckBox
			// 
			this.CancelledTransactionsCheckBox.Checked = true;
			this.CancelledTransactionsCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			resources.ApplyResources(this.CancelledTransactionsCheckBox, "CancelledTransactionsCheckBox");
			this.CancelledTransactionsCheckBox.Name = "CancelledTransactionsCheckBox";
			// 
			// UsersComboBox
			// 
			resources.ApplyResources(this.UsersComboBox, "UsersComboBox");
			this.UsersComboBox.Name = "UsersComboBox";
			this.UsersComboBox.SelectedIndexChanged += new System.EventHandler(this.UsersComboBox_SelectedIndexChanged);
			// 
			// UsersLabl
			// 
			resources.ApplyResources(this.UsersLabl, "UsersLabl");
			this.UsersLabl.Name = "UsersLabl";
			// 
			// GenerateButton
			// 
			resources.ApplyResources(this.GenerateButton, "GenerateButton");
			this.GenerateButton.Name = "GenerateButton";
			this.GenerateButton.Click += new System.EventHandler(this.GenerateButton_Click);
			// 
			// CloseButton
			// 
			this.CloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.CloseButton, "CloseButton");
			this.CloseButton.Name = "CloseButton";
			// 
			// SuhUserTracking
			// 
			this.AcceptButton = this.GenerateButton;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.EndDateTimePicker);
			this.Controls.Add(this.StartDateTimePicker);
			this.Controls.Add(this.GenerateButton);
			this.Controls.Add(this.CloseButton);
			this.Controls.Add(this.HouseListGroupBox);
			this.Controls.Add(this.ReportNameGroupBox);
			this.Controls.Add(this.StartDateLabl);
			this.Controls.Add(this.EndDateLabl);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SuhUserTracking";
			this.Load += new System.EventHandler(this.SuhUserTracking_Load);
			this.ReportNameGroupBox.ResumeLayout(false);
			this.HouseListGroupBox.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// title
		/// </summary>
		private void printReportName()
		{
			// The label stays empty for any report value other than UserTracking.
			string aReportName = "";
			switch (mReportName) {
                case ReportName.UserTracking: aReportName = "User Tracking";
					break;
			}

			ReportNameLabl.Text = aReportName;
		}

		private void loadControls()
		{
			// UserTracking sets a fixed form height of 340 and fills the user list; other report
			// values leave the form as designed.
			switch (mReportName) {
                case ReportName.UserTracking:
					this.Height = 340;
					loadUserComboBox();
					break;
			}
		}

		/// <summary>
		/// Combo box item pairing a user ID with its display text; the combo box shows the result
		/// of ToString, so the trimmed description is what the user sees.
		/// </summary>
		public struct myComboBoxItem
		{
			public int mID;
			public string mDesc;
			public override string ToString()
			{
				return mDesc.Trim();
			}
		}
		/// <summary>
		/// All users
		/// </summary>
		private void loadUserComboBox()
		{
			// One struct value is reused for every item; each Insert boxes a copy of the struct,
			// so later changes to aMyItem do not alter items already in the list.
			myComboBoxItem aMyItem = new myComboBoxItem();

			UsersComboBox.BeginUpdate();
			UsersComboBox.Items.Clear();
			aMyItem.mID = -1;
			aMyItem.mDesc = "< ALL >";
			// The "< ALL >" entry at index 0 carries ID -1, which UserTracking treats as no user
			// filter.
			UsersComboBox.Items.Insert(0, aMyItem);
			int i = 1;
			// Only active users from the cache are listed, in cache order, each shown with its
			// cached display name.
			foreach (SdlUser o in SdlCache.Users)
			{
				if (o.IsActive)
				{
					aMyItem.mID = o.UserID;
					aMyItem.mDesc = SdlCache.DisplayName(o.UserID);
					UsersComboBox.Items.Insert(i++, aMyItem);
				}
			}
			UsersComboBox.EndUpdate();
			// Selecting index 0 raises SelectedIndexChanged, which sets mUserComboBoxID to -1
			// before the user picks anything.
			UsersComboBox.SelectedIndex = 0;
		}

		private void printEstHeaderInfo()
		{
			// Writes the active venue name in bold 10-point type at the current row and moves down
			// one row.
			mExcelView.setRowFontBold(mRow);
			mExcelView.setRowFontSize(mRow, 10);
			mExcelView.setCellValue(mRow, mCol, SdlCache.ActiveVenueName);
			mRow++;
		}

        /// <summary>
        /// header
        /// </summary>
        /// <param name="pReportString"></param>
        private void printReportName(String pReportString)
        {
            // Writes the report title, a generation timestamp and, for UserTracking, four lines of
            // description, leaving mRow one row below the last line written.
            mCol = 1;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow, mCol, pReportString);
            mRow++;
            mExcelView.setRowFontBold(mRow);
            // The timestamp is local time when the report is built, formatted as day/month/year
            // with a 24-hour clock.
            mExcelView.setCellValue(mRow, mCol, "Generated on " + DateTime.Now.ToString("dd/MM/yyyy  HH:mm:ss"));
            mRow++;
            // Worked trace from mRow 2: title on row 2, timestamp on row 3, a blank row 4,
            // description on rows 5 to 8, and mRow ends at 9.
            switch (mReportName)
            {
                case ReportName.UserTracking:
                    mRow++;
                    mExcelView.setCellValue(mRow, mCol, "This report generates a list of new reservations,new transactions,cancelled transactions and reversed transactions that were made between the user specified time period and by which user/employee it was created.");
                    mRow++;
                    mExcelView.setCellValue(mRow, mCol, "The report is inclusive of the starting & ending date.");
                    mRow++;
                    mExcelView.setCellValue(mRow, mCol, "User has the option to specify which lists the report should include, and these will each fall into their own excel sheet tab.");
                    mRow++;
                    mExcelView.setCellValue(mRow++, mCol, "The aim of this report is to keep track of which user performed specific tasks.");
                    break;
            }
        }
	 
 		#region ***** User Tracking *****

		/// <summary>
		/// User Tracking header
		/// </summary>
		private void printResTrackingHeader()
		{
			// Writes twelve bold column titles on the current row starting at mCol, and sets each
			// column's width, 8-point font and left alignment; mRow is not advanced, so the caller
			// must move past the header row.
			mExcelView.setRowFontBold(mRow);

			mExcelView.setColWidth(mCol, 5);
			mExcelView.setColFontSize(mCol, 8);
			mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
			mExcelView.setCellValue(mRow, mCol, "Folio");
			mCol++;

			mExcelView.setColWidth(mCol, 8);
			mExcelView.setColFontSize(mCol, 8);
			mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
			mExcelView.setCellValue(mRow, mCol, "Product");
			mCol++;

			mExcelView.setColWidth(mCol, 15);
			mExcelView.setColFontSize(mCol, 8);
			mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
			mExcelView.setCellValue(mRow, mCol, "Description");
			mCol++;

			mExcelView.setColWidth(mCol, 20);
			mExcelView.setColFontSize(mCol, 8);
			mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
			mExcelView.setCellValue(mRow, mCol, "Guest");
			mCol++;

			mExcelView.setColWidth(mCol, 10);
			mExcelView.setColFontSize(mCol, 8);
			// Arrival and Departure columns get a day/month/year display format.
			mExcelView.setColFormat(mCol, "dd/MM/yyyy");
			mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
			mExcelView.setCellValue(mRow, mCol, "Arrival");
			mCol++;

			mExcelView.setColWidth(mCol, 10);
			mExcelView.setColFontSize(mCol, 8);
			mExcelView.setColFormat(mCol, "dd/MM/yyyy");
			mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
			mExcelView.setCellValue(mRow, mCol, "Departure");
			mCol++;

			mExcelView.setColWidth(mCol, 8);
			mExcelView.setColFontSize(mCol, 8);
			mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
			mExcelView.setCellValue(mRow, mCol, "Adults");
			mCol++;

			mExcelView.setColWidth(mCol, 8);
			mExcelView.setColFontSize(mCol, 8);
			mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
			mExcelView.setCellValue(mRow, mCol, "Children");
			mCol++;

			mExcelView.setColWidth(mCol, 15);
			mExcelView.setColFontSize(mCol, 8);
			mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
			mExcelView.setCellValue(mRow, mCol, "Rate");
			mCol++;

			mExcelView.setColWidth(mCol, 15);
			mExcelView.setColFontSize(mCol, 8);
			mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
			mExcelView.setCellValue(mRow, mCol, "Booked By");
			mCol++;

			mExcelView.setColWidth(mCol, 20);
			mExcelView.setColFontSize(mCol, 8);
			mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
			mExcelView.setCellValue(mRow, mCol, "Payment Resp.");
			mCol++;

			mExcelView.setColWidth(mCol, 15);
			mExcelView.setColFontSize(mCol, 8);
			mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
			mExcelView.setCellValue(mRow, mCol, "User");
			mCol++;
		}

		/// <summary>
		///User Tracking Header :cancelled reservation
		/// </summary>
		private void printCancResTrackingHeader()
		{
			// Reuses the twelve reservation titles, then appends the cancellation reason as column
			// 13; it relies on mCol being 1 on entry, since printResTrackingHeader does not reset
			// it.
			printResTrackingHeader();
			mExcelView.setColWidth(mCol, 20);
			mExcelView.setColFontSize(mCol, 8);
			mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
			mExcelView.setCellValue(mRow, mCol, "Cancelation Reason");
			mCol++;
		}

		/// <summary>
		/// Get new reservation data
		/// </summary>
		/// <param name="pDate1">startdate</param>
        /// <param name="pDate2">enddate</param>
		/// <param name="pIsActive">Is active</param>
        /// <param name="pWhereStr">where </param>
        /// <param name="pOrderByStr">order by</param>
		private void getNewReservations(DateTime pDate1, DateTime pDate2, bool pIsActive, string pWhereStr, string pOrderByStr)
		{
			// Writes one row per reservation in the result, twelve cells per row in the same order
			// as printResTrackingHeader, starting at mRow and leaving mRow just below the last row
			// written.
			mCol = 1;
			try
			{
				// Guest, booked-by, paying-account and user names come from correlated subqueries;
				// contact and account tables are named through GetSharedTableName, while the user
				// table is named directly. The caller's where text must use @Date1 and @Date2, the
				// two parameters added below.
				String aSqlStr = "SELECT SdReservations.ReservationID,SdReservations.ProductID," +
                            "(SELECT (" + SdlCache.GetSharedTableName("SdContacts") + ".Lastname + ' ' + " + SdlCache.GetSharedTableName("SdContacts") + ".Firstname) FROM " + SdlCache.GetSharedTableName("SdContacts") + " (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SdContacts") + ".Contactid=SdReservations.ContactID) AS Guest " +
							",SdReservations.DateArrival," +
							"SdReservations.DateDepart," +
							"SdReservations.Adults,SdReservations.Child1,SdReservations.Child2,SdReservations.Child3,SdReservations.RateNameID," +
                            "(SELECT " + SdlCache.GetSharedTableName("SdAccounts") + ".Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID=SdReservations.Other_AccountID) AS BookedBy " +
                            ",(SELECT " + SdlCache.GetSharedTableName("SdAccounts") + ".Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID=SdReservations.Agent_AccountID) AS PayResp " +
							",(SELECT (SdUsers.Lastname + ' ' + SdUsers.Firstname) FROM SdUsers (NOLOCK) WHERE SdUsers.UserID=SdReservations.UserID) AS UserName " +
							"FROM SdReservations (NOLOCK)  LEFT OUTER JOIN SdlProducts (NOLOCK) ON SdReservations.ProductID = SdlProducts.ProductID " +
							"WHERE " +
							"SdReservations.IsActive= " + SdlDB.SQLBoolean(pIsActive) + " AND SdReservations.VenueID= " + SdlCache.ActiveVenueID.ToString() +
							pWhereStr + pOrderByStr;
				// The date bounds are passed as DateTime parameters, while the active flag, venue
				// ID and the caller's where and order text are joined into the SQL text.
				List<DBParam> aParamList = new List<DBParam>();
				DBParam aParam;
				aParam = new DBParam();
				aParam.Name = "@Date1";
				aParam.DBType = System.Data.DbType.DateTime;
				aParam.Value = pDate1;
				aParamList.Add(aParam);

				aParam = new DBParam();
				aParam.Name = "@Date2";
				aParam.DBType = System.Data.DbType.DateTime;
				aParam.Value = pDate2;
				aParamList.Add(aParam);

				// GetDataSetTable supplies the table whose rows are read by position, so the
				// column order in the SELECT must match the indexes used below.
				DataSet aDataSet = SdlDB.DBServer.GetDataSet2(aSqlStr, aParamList);
				foreach (DataRow aDataRow in SdlDB.GetDataSetTable(aDataSet).Rows)
				{
					// Column 1 holds the reservation ID, written as the folio number.
					mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetId(aDataRow[0]));
					mCol++;
					mExcelView.setCellValue(mRow, mCol, SdlCache.GetProductName(SdlDB.SQLGetId(aDataRow[1])));
					mCol++;
					mExcelView.setCellValue(mRow, mCol, SdlCache.GetProductDescription(SdlDB.SQLGetId(aDataRow[1])));
					mCol++;
					mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetString(aDataRow[2]).Trim());
					mCol++;
					mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetDateTime(aDataRow[3]).ToString("dd/MM/yyyy"));
					mCol++;
					mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetDateTime(aDataRow[4]).ToString("dd/MM/yyyy"));
					mCol++;
					mExcelView.setCellValue(mRow, mCol, Convert.ToInt16(aDataRow[5]));
					mCol++;
					// Children is the sum of the three child counts, for example 1 + 2 + 0 gives
					// 3.
					mExcelView.setCellValue(mRow, mCol, (Convert.ToInt16(aDataRow[6]) +	Convert.ToInt16(aDataRow[7]) +	Convert.ToInt16(aDataRow[8])));
					mCol++;
					// Rate names come from the cached list; an ID of zero or below, or one not in
					// the cache, shows "Unspecified".
					mExcelView.setCellValue(mRow, mCol, getRateName(SdlDB.SQLGetId(aDataRow[9])));
					mCol++;
					// When the booked-by or paying account name comes back as an empty string,
					// "Guest" is written instead.
					mExcelView.setCellValue(mRow, mCol, (SdlDB.SQLGetString(aDataRow[10]) == "" ? "Guest" : SdlDB.SQLGetString(aDataRow[10]).Trim()));
					mCol++;
					mExcelView.setCellValue(mRow, mCol, (SdlDB.SQLGetString(aDataRow[11]) == "" ? "Guest" : SdlDB.SQLGetString(aDataRow[11]).Trim()));
					mCol++;
					// The user column shows the user who created the reservation.
					mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetString(aDataRow[12]).Trim());
					mCol++;
					// After the twelve cells the cursor moves to column 1 of the next row, ready
					// for the next record or for CheckRow.
					mRow++;
					mCol = 1;
				}
			}
			catch (Exception ex)
			{
				// Any failure is rethrown as a plain Exception with the same message and the
				// original as its inner exception, so the calling section stops part way through.
				throw new Exception(ex.Message, ex);
			}
		}

        /// <summary>
        /// Get cancelled reservation data
        /// </summary>
        /// <param name="pDate1">startdate</param>
        /// <param name="pDate2">enddate</param>
        /// <param name="pIsActive">Is active</param>
        /// <param name="pWhereStr">where </param>
        /// <param name="pOrderByStr">order by</param>
		private void getCancReservations(DateTime pDate1, DateTime pDate2, bool pIsActive, string pWhereStr, string pOrderByStr)
		{
			// Same row layout as getNewReservations plus a thirteenth cell for the cancellation
			// reason; callers pass false for the active flag.
			mCol = 1;
			try
			{
				// The user name here is taken from Cancel_UserID rather than UserID, and
				// CancelReason is selected as column 13.
				String aSqlStr = "SELECT SdReservations.ReservationID,SdReservations.ProductID," +
                            "(SELECT (" + SdlCache.GetSharedTableName("SdContacts") + ".Lastname + ' ' + " + SdlCache.GetSharedTableName("SdContacts") + ".Firstname) FROM " + SdlCache.GetSharedTableName("SdContacts") + " (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SdContacts") + ".Contactid=SdReservations.ContactID) AS Guest " +
							",SdReservations.DateArrival," +
							"SdReservations.DateDepart," +
							"SdReservations.Adults,SdReservations.Child1,SdReservations.Child2,SdReservations.Child3,SdReservations.RateNameID," +
                            "(SELECT " + SdlCache.GetSharedTableName("SdAccounts") + ".Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID=SdReservations.Other_AccountID) AS BookedBy " +
                            ",(SELECT " + SdlCache.GetSharedTableName("SdAccounts") + ".Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID=SdReservations.Agent_AccountID) AS PayResp " +
							",(SELECT (SdUsers.Lastname + ' ' + SdUsers.Firstname) FROM SdUsers (NOLOCK) WHERE SdUsers.UserID=SdReservations.Cancel_UserID) AS UserName,SdReservations.CancelReason " +
							"FROM SdReservations (NOLOCK)  LEFT OUTER JOIN SdlProducts (NOLOCK) ON SdReservations.ProductID = SdlProducts.ProductID " +
							"WHERE " +
							"SdReservations.IsActive= " + SdlDB.SQLBoolean(pIsActive) + " AND SdReservations.VenueID= " + SdlCache.ActiveVenueID.ToString() +
							pWhereStr + pOrderByStr;
				List<DBParam> aParamList = new List<DBParam>();
				DBParam aParam;
				aParam = new DBParam();
				aParam.Name = "@Date1";
				aParam.DBType = System.Data.DbType.DateTime;
				aParam.Value = pDate1;
				aParamList.Add(aParam);

				aParam = new DBParam();
				aParam.Name = "@Date2";
				aParam.DBType = System.Data.DbType.DateTime;
				aParam.Value = pDate2;
				aParamList.Add(aParam);

				DataSet aDataSet = SdlDB.DBServer.GetDataSet2(aSqlStr, aParamList);
				foreach (DataRow aDataRow in SdlDB.GetDataSetTable(aDataSet).Rows)
				{
					mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetId(aDataRow[0]));
					mCol++;
					mExcelView.setCellValue(mRow, mCol, SdlCache.GetProductName(SdlDB.SQLGetId(aDataRow[1])));
					mCol++;
					mExcelView.setCellValue(mRow, mCol, SdlCache.GetProductDescription(SdlDB.SQLGetId(aDataRow[1])));
					mCol++;
					mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetString(aDataRow[2]).Trim());
					mCol++;
					mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetDateTime(aDataRow[3]).ToString("dd/MM/yyyy"));
					mCol++;
					mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetDateTime(aDataRow[4]).ToString("dd/MM/yyyy"));
					mCol++;
					mExcelView.setCellValue(mRow, mCol, Convert.ToInt16(aDataRow[5]));
					mCol++;
					mExcelView.setCellValue(mRow, mCol, (Convert.ToInt16(aDataRow[6]) + Convert.ToInt16(aDataRow[7]) + Convert.ToInt16(aDataRow[8])));
					mCol++;
					mExcelView.setCellValue(mRow, mCol, getRateName(SdlDB.SQLGetId(aDataRow[9])));
					mCol++;
					mExcelView.setCellValue(mRow, mCol, (SdlDB.SQLGetString(aDataRow[10]) == "" ? "Guest" : SdlDB.SQLGetString(aDataRow[10]).Trim()));
					mCol++;
					mExcelView.setCellValue(mRow, mCol, (SdlDB.SQLGetString(aDataRow[11]) == "" ? "Guest" : SdlDB.SQLGetString(aDataRow[11]).Trim()));
					mCol++;
					mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetString(aDataRow[12]).Trim());
					mCol++;
					// Column 13 under the "Cancelation Reason" header holds the trimmed reason
					// text.
					mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetString(aDataRow[13]).Trim());
					mCol++;
					mRow++;
					mCol = 1;
				}
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message, ex);
			}
		}

		/// <summary>
		/// Get New Transactions list
		/// </summary>
		/// <param name="pStartDate">StartDate</param>
        /// <param name="pEndDate">EndDate</param>
        /// <param name="pWhereStr">where</param>
		private void getNewTransactions(DateTime pStartDate, DateTime pEndDate, string pWhereStr)
		{
			// Moves the end bound to one second before the next midnight; for a value already at
			// 23:59:59 on day D, this gives D 00:00, then D+1 00:00, then back to D 23:59:59, so
			// the bound is unchanged.
			pEndDate = pEndDate.Date.AddDays(1).AddSeconds(-1);
			try
			{
				// Selects transactions created in the range that have no Cancel_TransactionID, for
				// the active venue; the caller's where text adds only the optional user filter,
				// and there is no ORDER BY.
				String aSqlStr = "SELECT  SdTransactions.ReservationID, SdTransactions.DateEffective, SdTransactions.DateCreated, SdTransactions.ProductID, SdTransactions.Comments, SdTransactions.AccountID, SdTransactions.IsCashSale, (SdTransactions.Tax1),  SdTransactions.Amount, (SELECT (SdUsers.Lastname + ' ' + SdUsers.Firstname) FROM SdUsers (NOLOCK) WHERE SdUsers.UserID=SdTransactions.UserID) AS UserName " +
							"FROM SdTransactions LEFT OUTER JOIN SdlProducts (NOLOCK) ON SdTransactions.ProductID = SdlProducts.ProductID WHERE " +
							"    SdTransactions.DateCreated >= @StartDate AND SdTransactions.DateCreated <= @EndDate AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.VenueID=" + SdlCache.ActiveVenueID.ToString() +
							pWhereStr;

				List<DBParam> aParamList = new List<DBParam>();
				DBParam aParam;
				aParam = new DBParam();
				aParam.Name = "@StartDate";
				aParam.DBType = System.Data.DbType.DateTime;
				aParam.Value = pStartDate;
				aParamList.Add(aParam);

				aParam = new DBParam();
				aParam.Name = "@EndDate";
				aParam.DBType = System.Data.DbType.DateTime;
				aParam.Value = pEndDate;
				aParamList.Add(aParam);

				DataSet aDataSet = SdlDB.DBServer.GetDataSet2(aSqlStr, aParamList);

				foreach (DataRow aDataRow in SdlDB.GetDataSetTable(aDataSet).Rows)
				{
					// A folio of zero or below leaves column 1 blank; the cursor still advances so
					// every later value stays under its header.
					if (SdlDB.SQLGetId(aDataRow[0]) > 0)
					{
						mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetId(aDataRow[0]));
						mCol++;
					}
					else
					{
						// Blank folio cell: only the cursor moves.
						mCol++;
					}

					mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetDateTime(aDataRow[1]).ToString("dd/MM/yyyy"));
					mCol++;
					mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetDateTime(aDataRow[2]).ToString("dd/MM/yyyy HH:mm:ss"));
					mCol++;
					// Without a folio, the Arrival and Departure cells are skipped; with one, the
					// reservation is loaded to fill them.
					if (SdlDB.SQLGetId(aDataRow[0]) <= 0)
					{
						mCol++;
						mCol++;
					}
					else
					{
						// mReservation now holds this row's reservation; the Guest branch below
						// reads its ContactID and runs only when the folio is above zero, which is
						// exactly when this load happened.
						mReservation = SdlDB.DBServer.LoadReservation1(SdlDB.SQLGetId(aDataRow[0]));
						mExcelView.setCellValue(mRow, mCol, mReservation.DateArrival.ToString("dd/MM/yyyy"));
						mCol++;
						mExcelView.setCellValue(mRow, mCol, mReservation.DateDeparture.Date.ToString("dd/MM/yyyy"));
						mCol++;
					}

					mExcelView.setCellValue(mRow, mCol, SdlCache.GetProductName(SdlDB.SQLGetId(aDataRow[3])));
					mCol++;
					mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetString(aDataRow[4]).Trim());
					mCol++;
					mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetDecimal(aDataRow[7]));
					mCol++;
					// The amount is added to mTotalProducts and also written to the Amount column;
					// tax comes from Tax1 in column 8 of the result.
					mTotalProducts = mTotalProducts + SdlDB.SQLGetDecimal(aDataRow[8]);
					mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetDecimal(aDataRow[8]));
					mCol++;
					// An account ID above zero is turned into a name through the database;
					// otherwise the Account cell is left blank.
					if (SdlDB.SQLGetId(aDataRow[5]) > 0)
					{
						mExcelView.setCellValue(mRow, mCol, SdlDB.DBServer.GetAccountName(SdlDB.SQLGetId(aDataRow[5])));
						mCol++;
					}
					else
					{
						mCol++;
					}

					// A cash sale is labelled "Casual Sales" no matter what the folio is.
					// Otherwise a contact name is looked up from mReservation when the folio is
					// greater than zero, and the Guest cell is left blank when it is not.
					if (Convert.ToBoolean(aDataRow[6]))
					{
						mExcelView.setCellValue(mRow, mCol, "Casual Sales");
						mCol++;
					}
					else if (SdlDB.SQLGetId(aDataRow[0]) > 0)
					{
						mExcelView.setCellValue(mRow, mCol, SdlDB.DBServer.GetContactTitleSurname(mReservation.ContactID));
						mCol++;
					}
					else
					{
						mCol++;
					}

					// Last cell is the name of the user who created the transaction; then the
					// cursor moves to column 1 of the next row.
					mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetString(aDataRow[9]).Trim());
					mCol++;

					mRow++;
					mCol = 1;
				}
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message, ex);
			}
		}

        /// <summary>
        /// Get cancelled transation/Reversal
        /// </summary>
        /// <param name="pStartDate">startdate</param>
        /// <param name="pEndDate">enddate</param>
        /// <param name="pWhereStr">where</param>
		private void getCancTransactions(DateTime pStartDate, DateTime pEndDate, string pWhereStr)
		{
			// Same end-of-day rounding as getNewTransactions, applied here to the change date
			// range.
			pEndDate = pEndDate.Date.AddDays(1).AddSeconds(-1);
			try
			{
				// Selects transactions that have a Cancel_TransactionID and were changed in the
				// range, taking the user from Change_UserID and adding ChangeReason as column 11
				// of the result.
				String aSqlStr = "SELECT  SdTransactions.ReservationID, SdTransactions.DateEffective, SdTransactions.DateCreated, SdTransactions.ProductID, SdTransactions.Comments, SdTransactions.AccountID, SdTransactions.IsCashSale, (SdTransactions.Tax1),  SdTransactions.Amount, (SELECT (SdUsers.Lastname + ' ' + SdUsers.Firstname) FROM SdUsers (NOLOCK) WHERE SdUsers.UserID=SdTransactions.Change_UserID) AS UserName, SdTransactions.ChangeReason " +
							"FROM SdTransactions (NOLOCK) LEFT OUTER JOIN SdlProducts (NOLOCK) ON SdTransactions.ProductID = SdlProducts.ProductID WHERE " +
							"    SdTransactions.DateChanged >= @StartDate AND SdTransactions.DateChanged <= @EndDate AND SdTransactions.Cancel_TransactionID IS NOT NULL AND SdTransactions.VenueID=" + SdlCache.ActiveVenueID.ToString() +
							pWhereStr;


				List<DBParam> aParamList = new List<DBParam>();
				DBParam aParam;
				aParam = new DBParam();
				aParam.Name = "@StartDate";
				aParam.DBType = System.Data.DbType.DateTime;
				aParam.Value = pStartDate;
				aParamList.Add(aParam);

				aParam = new DBParam();
				aParam.Name = "@EndDate";
				aParam.DBType = System.Data.DbType.DateTime;
				aParam.Value = pEndDate;
				aParamList.Add(aParam);

				DataSet aDataSet = SdlDB.DBServer.GetDataSet2(aSqlStr, aParamList);

				foreach (DataRow aDataRow in SdlDB.GetDataSetTable(aDataSet).Rows)
				{
					if (SdlDB.SQLGetId(aDataRow[0]) > 0)
					{
						mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetId(aDataRow[0]));
						mCol++;
					}
					else
					{
						mCol++;
					}

					mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetDateTime(aDataRow[1]).ToString("dd/MM/yyyy"));
					mCol++;
					mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetDateTime(aDataRow[2]).ToString("dd/MM/yyyy HH:mm:ss"));
					mCol++;
					// Folio handling matches getNewTransactions: Arrival and Departure are filled
					// from a freshly loaded reservation only when the folio is above zero.
					if (SdlDB.SQLGetId(aDataRow[0]) <= 0)
					{
						mCol++;
						mCol++;
					}
					else
					{
						mReservation = SdlDB.DBServer.LoadReservation1(SdlDB.SQLGetId(aDataRow[0]));
						mExcelView.setCellValue(mRow, mCol, mReservation.DateArrival.Date.ToString("dd/MM/yyyy"));
						mCol++;
						mExcelView.setCellValue(mRow, mCol, mReservation.DateDeparture.Date.ToString("dd/MM/yyyy"));
						mCol++;
					}

					mExcelView.setCellValue(mRow, mCol, SdlCache.GetProductName(SdlDB.SQLGetId(aDataRow[3])));
					mCol++;
					mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetString(aDataRow[4]).Trim());
					mCol++;
					mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetDecimal(aDataRow[7]));
					mCol++;
					mTotalProducts = mTotalProducts + SdlDB.SQLGetDecimal(aDataRow[8]);
					mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetDecimal(aDataRow[8]));
					mCol++;
					if (SdlDB.SQLGetId(aDataRow[5]) > 0)
					{
						mExcelView.setCellValue(mRow, mCol, SdlDB.DBServer.GetAccountName(SdlDB.SQLGetId(aDataRow[5])));
						mCol++;
					}
					else
					{
						mCol++;
					}

					if (Convert.ToBoolean(aDataRow[6]))
					{
						mExcelView.setCellValue(mRow, mCol, "Casual Sales");
						mCol++;
					}
					else if (SdlDB.SQLGetId(aDataRow[0]) > 0)
					{
						mExcelView.setCellValue(mRow, mCol, SdlDB.DBServer.GetContactTitleSurname(mReservation.ContactID));
						mCol++;
					}
					else
					{
						mCol++;
					}

					mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetString(aDataRow[9]).Trim());
					mCol++;
					// The extra thirteenth cell holds the change reason, under the "Reason" header
					// that printTransDetailsHeader adds when pIsReversed is true.
					mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetString(aDataRow[10]).Trim());
					mCol++;

					mRow++;
					mCol = 1;
				}
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message, ex);
			}
		}

        /// <summary>
        /// header
        /// </summary>
        /// <param name="pIsReversed">isreversed</param>
		private void printTransDetailsHeader(bool pIsReversed)
		{
			// Sets 8-point font on the leading columns before the titles are written.
			for (int i = 1; i <= 11; i++)
			{
				mExcelView.setColFontSize(i, 8);
			}
			mCol = 1;
			mExcelView.setRowFontBold(mRow);
			mExcelView.setColWidth(mCol, 8);
			mExcelView.setColFormat(mCol, "0");
			mExcelView.setCellValue(mRow, mCol, "Folio");
			mCol++;

			mExcelView.setColWidth(mCol, 10);
			mExcelView.setColFormat(mCol, "dd/MM/yyyy");
			mExcelView.setCellValue(mRow, mCol, "Effective");
			mCol++;

			mExcelView.setColWidth(mCol, 16);
			mExcelView.setColFormat(mCol, "dd/MM/yyyy HH:mm:ss");
			mExcelView.setCellValue(mRow, mCol, "Capture");
			mCol++;

			mExcelView.setColWidth(mCol, 10);
			mExcelView.setColFormat(mCol, "dd/MM/yyyy");
			mExcelView.setCellValue(mRow, mCol, "Arrival");
			mCol++;

			mExcelView.setColWidth(mCol, 10);
			mExcelView.setColFormat(mCol, "dd/MM/yyyy");
			mExcelView.setCellValue(mRow, mCol, "Departure");
			mCol++;

			mExcelView.setColWidth(mCol, 10);
			// The "@" format makes Excel treat the column's cells as text.
			mExcelView.setColFormat(mCol, "@");
			mExcelView.setCellValue(mRow, mCol, "Name");
			mCol++;

			mExcelView.setColWidth(mCol, 12);
			mExcelView.setColFormat(mCol, "@");
			mExcelView.setCellValue(mRow, mCol, "Transaction Desc");
			mCol++;

			mExcelView.setColWidth(mCol, 10);
			// Tax and Amount columns use the workbook's own currency format.
			mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
			mExcelView.setCellValue(mRow, mCol, "Tax");
			mCol++;

			mExcelView.setColWidth(mCol, 10);
			mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
			mExcelView.setCellValue(mRow, mCol, "Amount");
			mCol++;

			mExcelView.setColWidth(mCol, 10);
			mExcelView.setColFormat(mCol, "@");
			mExcelView.setCellValue(mRow, mCol, "Account");
			mCol++;

			mExcelView.setColWidth(mCol, 10);
			mExcelView.setColFormat(mCol, "@");
			mExcelView.setCellValue(mRow, mCol, "Guest");
			mCol++;

			mExcelView.setColWidth(mCol, 10);
			mExcelView.setColFormat(mCol, "@");
			mExcelView.setCellValue(mRow, mCol, "User");
			mCol++;

			// The Reason column is added only for the reversed list, which makes thirteen columns
			// instead of twelve.
			if (pIsReversed)
			{
				mExcelView.setColWidth(mCol, 10);
				mExcelView.setColFormat(mCol, "@");
				mExcelView.setCellValue(mRow, mCol, "Reason");
				mCol++;
			}

			// Unlike printResTrackingHeader, this header moves the cursor itself to column 1 of
			// the row below, so the caller can mark the data start at once.
			mRow++;
			mCol = 1;
		}
        #endregion

        /// <summary>
        ///get rate name
        /// </summary>
        /// <param name="pRateNameID"></param>
        /// <returns></returns>
        private string getRateName(int pRateNameID)
        {
            // IDs of zero or below and IDs not in the cached rate names both return "Unspecified".
            if (pRateNameID <= 0)
                return "Unspecified";
            // Linear search of the cached rate names, returning the first match.
            foreach (SdhRateName rn in SdlCache.RateNames)
            {
                if (rn.RateNameID == pRateNameID)
                    return rn.Name;
            }

            return "Unspecified";
        }


		/// <summary>
		/// User Tracking
		/// </summary>
		private void UserTracking()
		{
			// Runs each checked list in order: new reservations, cancelled reservations, new
			// transactions, reversed transactions. The first list written renames the workbook's
			// current sheet; each later one adds a sheet.
			String aWhereNewReservation = "";
			String aWhereCancReservation = "";
			String aWhereStr;
			string aOrederByStr = "";
			bool isNewSheet = false;

			if (mUserComboBoxID > 0)
			{
				aWhereNewReservation = " AND SdReservations.UserID = " + mUserComboBoxID.ToString();
			}

			#region New Reservations
			// Only this section writes the venue line, report title and description, so they
			// appear only when New Reservations is checked.
			if (NewReservationsCheckBox.Checked)
			{
				// isNewSheet is false for the first checked section, so that section takes the
				// else branch and renames the existing sheet.
				if (isNewSheet)
				{
					mExcelView.addSheet("New Reservations");
					mRow = mStartRow = 0;
				}
				else
				{
					isNewSheet = true;
					mExcelView.setActiveSheetName("New Reservations");
				}

				aWhereNewReservation = "";
				if (mUserComboBoxID > 0)
				{
					aWhereNewReservation = " AND SdReservations.UserID = " + mUserComboBoxID.ToString();
				}

				// Reservations created in the range are kept, excluding status ID 5, and are
				// ordered by arrival date and then product display sequence.
				aWhereStr = aWhereNewReservation + " AND SdReservations.DateCreated >= @Date1 AND SdReservations.DateCreated <= @Date2  AND SdReservations.ReservationStatusID<>5 ";
				aOrederByStr = " Order By SdReservations.DateArrival,SdlProducts.DispSequence";

                // Worked trace with mRow 1: venue on row 1, title block ends with mRow 9, the
                // section label on row 10, column titles on row 11, and data from row 12.
                mExcelView.setRowFontBold(mRow);

                printEstHeaderInfo();
                printReportName("User Tracking for " + mStartDate.ToString("dd/MM/yyyy") + " to  " + mEndDate.ToString("dd/MM/yyyy"));
				
                mRow++;
				mCol = 1;
				mExcelView.setCellValue(mRow++, mCol, "New Reservations");
				printResTrackingHeader();
				mRow++;
				mCol = 1;
				mStartRow = mRow;
				

				// Active reservations only; the where text refers to the @Date1 and @Date2
				// parameters that getNewReservations adds.
				getNewReservations(mStartDate,
					mEndDate,
					true,
					aWhereStr,
					aOrederByStr);

				// Writes the empty-list notice when no data rows were added.
				CheckRow(mStartRow, mRow);

				mRow++;
				mCol = 1;
			}
			#endregion

			#region Cancelled Reservations
			// Cancelled reservations are filtered on CancelDate and, when a user is picked, on
			// Cancel_UserID instead of UserID.
			if (CancelledReservationsCheckBox.Checked)
			{
				if (isNewSheet)
				{
					mExcelView.addSheet("Cancelled Reservations");
					// A new sheet starts its cursor at row 1; mCol is still 1 from the end of the
					// previous section.
					mRow = mStartRow = 1;
				}
				else
				{
					isNewSheet = true;
					mExcelView.setActiveSheetName("Cancelled Reservations");
				}

				aWhereCancReservation = "";
				if (mUserComboBoxID > 0)
				{
					aWhereCancReservation = " AND SdReservations.Cancel_UserID = " + mUserComboBoxID.ToString();
				}

				// The same status ID 5 exclusion and ordering apply as for new reservations.
				aWhereStr = aWhereCancReservation + " AND SdReservations.CancelDate >= @Date1 AND SdReservations.CancelDate <= @Date2  AND SdReservations.ReservationStatusID<>5 ";
				aOrederByStr = " Order By SdReservations.DateArrival,SdlProducts.DispSequence";

				mExcelView.setRowFontBold(mRow);
				mExcelView.setCellValue(mRow++, mCol, "Cancelled Reservations");
				printCancResTrackingHeader();
				mRow++;
				mCol = 1;
				mStartRow = mRow;

				

				// Inactive reservations only, written with the thirteen-column cancelled layout.
				getCancReservations(mStartDate,
					mEndDate,
					false,
					aWhereStr,
					aOrederByStr);

				CheckRow(mStartRow, mRow);

				mRow++;
				mCol = 1;
			}
			#endregion

			#region New Transactions

			// New transactions go on their own sheet, or on the renamed first sheet when no
			// reservation list was checked.
			if (NewTransactionsCheckBox.Checked)
			{
				if (isNewSheet)
				{
					mExcelView.addSheet("New Transactions");
					mRow = mStartRow = 1;
				}
				else
				{
					isNewSheet = true;
					mExcelView.setActiveSheetName("New Transactions");
				}

				// The same string variable is reused to hold the transaction user filter, which
				// here compares against SdTransactions.UserID.
				aWhereNewReservation = "";
				if (mUserComboBoxID > 0)
				{
					aWhereNewReservation = " AND SdTransactions.UserID = " + mUserComboBoxID.ToString();
				}
				mExcelView.setRowFontBold(mRow);
				mExcelView.setCellValue(mRow++, mCol, "New Transactions");
				// The header advances the row itself, so the data start is taken immediately after
				// it.
				printTransDetailsHeader(false);
				mStartRow = mRow;

				
				// The date bounds for this list are built inside getNewTransactions, so only the
				// optional user filter is passed as where text.
				getNewTransactions(mStartDate,
					mEndDate,
					aWhereNewReservation);
				
				CheckRow(mStartRow, mRow);
				mRow++;
				mCol = 1;
			}
			#endregion

			#region Cancelled Transactions

			// Reversed transactions are filtered on the change date and, when a user is picked, on
			// Change_UserID.
			if (CancelledTransactionsCheckBox.Checked)
			{
				if (isNewSheet)
				{
					mExcelView.addSheet("Reversed Transactions");
					mRow = mStartRow = 1;
				}
				else
				{
					isNewSheet = true;
					mExcelView.setActiveSheetName("Reversed Transactions");
				}

				aWhereNewReservation = "";
				if (mUserComboBoxID > 0)
				{
					// With no user picked, mUserComboBoxID is -1 and no filter is added.
					aWhereNewReservation = " AND SdTransactions.Change_UserID = " + mUserComboBoxID.ToString();
				}
				mExcelView.setRowFontBold(mRow);
				mExcelView.setCellValue(mRow++, mCol, "Reversed Transactions");
				printTransDetailsHeader(true);
				mStartRow = mRow;
				// Written with the thirteen-column layout that includes the change reason.
				getCancTransactions(mStartDate,
					mEndDate,
					aWhereNewReservation);
				CheckRow(mStartRow, mRow);

				mRow++;
				mCol = 1;
			}
			#endregion

            
		}

		/// <summary>
		/// If no rows were written since pStartRow, puts a notice in column 1 of that row and moves
		/// mRow down one, so the caller's own row step leaves a blank line after it.
		/// </summary>
		private void CheckRow(int pStartRow, int pCurrentRow)
		{
			if (pStartRow == pCurrentRow)
			{
                mExcelView.setCellValue(pCurrentRow, 1, "No information to display");
                mRow++;
			}

		}


		/// <summary>
		/// start date 
		/// </summary>
		private void StartDateTimePicker_ValueChanged(object sender, EventArgs e)
		{
			// Keeps the end date from falling before the start date by moving it up to the start
			// value.
			if (EndDateTimePicker.Value <= StartDateTimePicker.Value)
				EndDateTimePicker.Value = StartDateTimePicker.Value;
		}

		/// <summary>
		/// end date
		/// </summary>
		private void EndDateTimePicker_ValueChanged(object sender, EventArgs e)
		{
			// Same check as for the start picker, so an end date earlier than or equal to the
			// start is set to the start value.
			if (EndDateTimePicker.Value <= StartDateTimePicker.Value)
				EndDateTimePicker.Value = StartDateTimePicker.Value;
		}

		/// <summary>
		/// Generate button
		/// </summary>
		private void GenerateButton_Click(object sender, EventArgs e)
		{
			// Nothing happens when the database connection is inactive.
			if (!SdlDB.Active)
				return;

			Cursor aPrevCursor = Cursor;
			Cursor = Cursors.WaitCursor;

			// A new workbook is named after the report enum member, and the cursor is reset to row
			// 1, column 1 before any section writes.
			mExcelView = new ClosedXML(mReportName.ToString());
            mCol = mRow = 1;

            // Example: a start picked as day S at 09:15 becomes S 00:00; an end picked as day D at
            // 14:20 becomes D 00:00, then D+1 00:00, then D 23:59:59, so both whole days are
            // inside the range.
            mStartDate = StartDateTimePicker.Value.Date;
            mEndDate = EndDateTimePicker.Value.Date;
            mEndDate = mEndDate.AddDays(1);
            mEndDate = mEndDate.AddSeconds(-1);

            switch (mReportName)
            {
                case ReportName.UserTracking:
                    UserTracking();
                    break;

            }
            // The first sheet is made active before the workbook is shown.
            mExcelView.setActiveSheet(1);
            mExcelView.showExcel();

			Cursor = aPrevCursor;
		}

		private void UsersComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Reads the ID from the selected item's boxed struct; with no selection, the last
			// picked ID is kept.
			if (UsersComboBox.SelectedItem != null)
			{
				myComboBoxItem aMyItem = (myComboBoxItem)UsersComboBox.SelectedItem;
				mUserComboBoxID = aMyItem.mID;
			}
		}

        private void SuhUserTracking_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Only UserTracking has a value; every switch in the form acts on that member alone.
        /// </summary>
        public enum ReportName
        {
            UserTracking = 0
            ,
        }

	}
}
