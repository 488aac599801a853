/*
 * Builds one of three commission reports into a spreadsheet from a small dialog. The constructor
 * stores the report kind, sets the heading and shows the date controls only for the Commission
 * report. On Generate it creates a fresh spreadsheet and writes the venue header, title and
 * description, column headers, detail rows and totals in that order. Each writer moves the shared
 * mRow/mCol cursor on, so the order of calls decides where every cell lands. Running totals are
 * added up row by row while details are read, then written and cleared by printCommTotals.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using System.Data;

using System.Data.SqlTypes;

using System.Drawing;
using System.Windows.Forms;
using JalvaVel;
using static BelraBex.Structs;
using DorraVan;

#endregion

namespace ZenviDex
{
    using ClosedXML = DorraVan.ClosedXML;
    using JalvaVel.LordaliaWCF;
	/// <summary>
	/// Commission reports exported to Excel.
	/// </summary>
	public class SuhCommissions : FormTemplate
	{
		/// <summary>
		/// Selects the display title, which controls are visible, the SQL filter, and whether the
		/// extra Written Off and Paid columns are added.
		/// </summary>
		public enum ReportName
		{
			Commission,
			CommissionsPaid,
			CommissionsOutstanding
		}

		#region DataMembers

		/// <summary>
		/// One-based spreadsheet cursor shared by every print method; each writer leaves mRow on
		/// the next free row and mCol back at 1.
		/// </summary>
		private int mCol = 1;
		private int mRow = 1;
		private string mReportDisplayName = "";		

		/// <summary>
		/// Created anew on each Generate click; every print method writes through it, so they may
		/// only run after GenerateButton_Click has assigned it.
		/// </summary>
		private ClosedXML mExcelView;

		private DateTime mStartDate;
		/// <summary>
		/// Holds the last second of the chosen end day, not midnight.
		/// </summary>
		private DateTime mEndDate;
		private ReportName mReportName;

		/// <summary>
		/// Summed for each detail row in getCommDetails, written out and reset to zero in
		/// printCommTotals.
		/// </summary>
		private decimal mTotalUnInvAmount;
		private decimal mTotalUnInvTax;
		private decimal mTotalWrittenOff;
		private decimal mTotalPaid;

		private System.Windows.Forms.GroupBox ReportNameGroupBox;		
		private System.Windows.Forms.Label ReportNameLabl;		
		private System.Windows.Forms.Button CloseButton;		
		private System.Windows.Forms.Label EndDateLabel;
		private System.Windows.Forms.Label StartDateLabel;		
		private System.Windows.Forms.Button GenerateButton;
		private System.Windows.Forms.DateTimePicker EndDateTimePicker;
		private System.Windows.Forms.DateTimePicker StartDateTimePicker;
		private System.Windows.Forms.GroupBox grpDates;
		private System.Windows.Forms.RadioButton rdoCaptureDate;
		private System.Windows.Forms.RadioButton rdoEffectiveDate;
		private System.ComponentModel.Container components = null;

		#endregion DataMembers

		#region Constructor/Destructor		

		public SuhCommissions( ReportName pReportName )
		{
			mReportName = pReportName;

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();	

			// Must follow InitializeComponent, because it sets the label text and control
			// visibility on controls created there.
			getReportName();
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

		#endregion Constructor/Destructor

		#region InitializeComponent
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() 
		{
            this.ReportNameGroupBox = new System.Windows.Forms.GroupBox();
            this.ReportNameLabl = new System.Windows.Forms.Label();
            this.CloseButton = new System.Windows.Forms.Button();
            this.EndDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.StartDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.EndDateLabel = new System.Windows.Forms.Label();
            this.StartDateLabel = new System.Windows.Forms.Label();
            this.GenerateButton = new System.Windows.Forms.Button();
            this.grpDates = new System.Windows.Forms.GroupBox();
            this.rdoCaptureDate = new System.Windows.Forms.RadioButton();
            this.rdoEffectiveDate = new System.Windows.Forms.RadioButton();
            this.ReportNameGroupBox.SuspendLayout();
            this.grpDates.SuspendLayout();
            this.SuspendLayout();
            // 
            // ReportNameGroupBox
            // 
            this.ReportNameGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ReportNameGroupBox.Controls.Add(this.ReportNameLabl);
            this.ReportNameGroupBox.Location = new System.Drawing.Point(10, 5);
            this.ReportNameGroupBox.Name = "ReportNameGroupBox";
            this.ReportNameGroupBox.Size = new System.Drawing.Size(301, 60);
            this.ReportNameGroupBox.TabIndex = 52;
            this.ReportNameGroupBox.TabStop = false;
            // 
            // ReportNameLabl
            // 
            this.ReportNameLabl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ReportNameLabl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.ReportNameLabl.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ReportNameLabl.Location = new System.Drawing.Point(5, 15);
            this.ReportNameLabl.Name = "ReportNameLabl";
            this.ReportNameLabl.Size = new System.Drawing.Size(291, 40);
            this.ReportNameLabl.TabIndex = 21;
            this.ReportNameLabl.Text = "Report Name";
            this.ReportNameLabl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // CloseButton
            // 
            this.CloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.CloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CloseButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.CloseButton.Location = new System.Drawing.Point(231, 260);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(80, 25);
            this.CloseButton.TabIndex = 6;
            this.CloseButton.Text = "Close";
            // 
            // EndDateTimePicker
            // 
            this.EndDateTimePicker.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.EndDateTimePicker.Checked = false;
            this.EndDateTimePicker.CustomFormat = "dd MMMM yyyy";
            this.EndDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.EndDateTimePicker.Location = new System.Drawing.Point(156, 105);
            this.EndDateTimePicker.Name = "EndDateTimePicker";
            this.EndDateTimePicker.Size = new System.Drawing.Size(155, 20);
            this.EndDateTimePicker.TabIndex = 1;
            this.EndDateTimePicker.ValueChanged += new System.EventHandler(this.EndDateTimePicker_ValueChanged);
            // 
            // StartDateTimePicker
            // 
            this.StartDateTimePicker.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.StartDateTimePicker.Checked = false;
            this.StartDateTimePicker.CustomFormat = "dd MMMM yyyy";
            this.StartDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.StartDateTimePicker.Location = new System.Drawing.Point(156, 79);
            this.StartDateTimePicker.Name = "StartDateTimePicker";
            this.StartDateTimePicker.Size = new System.Drawing.Size(155, 20);
            this.StartDateTimePicker.TabIndex = 0;
            this.StartDateTimePicker.ValueChanged += new System.EventHandler(this.StartDateTimePicker_ValueChanged);
            // 
            // EndDateLabel
            // 
            this.EndDateLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.EndDateLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.EndDateLabel.Location = new System.Drawing.Point(80, 105);
            this.EndDateLabel.Name = "EndDateLabel";
            this.EndDateLabel.Size = new System.Drawing.Size(70, 20);
            this.EndDateLabel.TabIndex = 49;
            this.EndDateLabel.Text = "End Date :";
            this.EndDateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // StartDateLabel
            // 
            this.StartDateLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.StartDateLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.StartDateLabel.Location = new System.Drawing.Point(80, 81);
            this.StartDateLabel.Name = "StartDateLabel";
            this.StartDateLabel.Size = new System.Drawing.Size(70, 20);
            this.StartDateLabel.TabIndex = 48;
            this.StartDateLabel.Text = "Start Date :";
            this.StartDateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // GenerateButton
            // 
            this.GenerateButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.GenerateButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.GenerateButton.Location = new System.Drawing.Point(145, 260);
            this.GenerateButton.Name = "GenerateButton";
            this.GenerateButton.Size = new System.Drawing.Size(80, 25);
            this.GenerateButton.TabIndex = 5;
            this.GenerateButton.Text = "Generate";
            this.GenerateButton.Click += new System.EventHandler(this.GenerateButton_Click);
            // 
            // grpDates
            // 
            this.grpDates.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpDates.Controls.Add(this.rdoCaptureDate);
            this.grpDates.Controls.Add(this.rdoEffectiveDate);
            this.grpDates.Location = new System.Drawing.Point(76, 131);
            this.grpDates.Name = "grpDates";
            this.grpDates.Size = new System.Drawing.Size(235, 59);
            this.grpDates.TabIndex = 2;
            this.grpDates.TabStop = false;
            this.grpDates.Text = "Select Date By :";
            // 
            // rdoCaptureDate
            // 
            this.rdoCaptureDate.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.rdoCaptureDate.Location = new System.Drawing.Point(88, 19);
            this.rdoCaptureDate.Name = "rdoCaptureDate";
            this.rdoCaptureDate.Size = new System.Drawing.Size(66, 20);
            this.rdoCaptureDate.TabIndex = 4;
            this.rdoCaptureDate.Text = "Created";
            // 
            // rdoEffectiveDate
            // 
            this.rdoEffectiveDate.Checked = true;
            this.rdoEffectiveDate.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.rdoEffectiveDate.Location = new System.Drawing.Point(6, 19);
            this.rdoEffectiveDate.Name = "rdoEffectiveDate";
            this.rdoEffectiveDate.Size = new System.Drawing.Size(70, 20);
            this.rdoEffectiveDate.TabIndex = 3;
            this.rdoEffectiveDate.TabStop = true;
            this.rdoEffectiveDate.Text = "Effective ";
            // 
            // SuhCommissions
            // 
            this.AcceptButton = this.GenerateButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.CancelButton = this.CloseButton;
            this.ClientSize = new System.Drawing.Size(323, 297);
            this.Controls.Add(this.grpDates);
            this.Controls.Add(this.ReportNameGroupBox);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.EndDateTimePicker);
            this.Controls.Add(this.StartDateTimePicker);
            this.Controls.Add(this.EndDateLabel);
            this.Controls.Add(this.StartDateLabel);
            this.Controls.Add(this.GenerateButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SuhCommissions";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Report";
            this.ReportNameGroupBox.ResumeLayout(false);
            this.grpDates.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion InitializeComponent

		#region Private Methods		

		/// <summary>
		/// Resets the date basis to effective date. It hides the date range and shrinks the form
		/// for the two reports that have no date range, and shows them for Commission.
		/// </summary>
		private void loadControls()
		{
			rdoEffectiveDate.Checked = true;

			//unpaid commission versus paid commission
			if( mReportName == ReportName.CommissionsOutstanding ||
				mReportName == ReportName.CommissionsPaid )
			{
				grpDates.Visible = false;
				StartDateLabel.Visible = false;
				StartDateTimePicker.Visible = false;
				EndDateLabel.Visible = false;
				EndDateTimePicker.Visible = false;

				this.Height = 150;
				this.Width = 290;
			}

			if( mReportName == ReportName.Commission )
			{
				grpDates.Visible = 
				StartDateLabel.Visible = 
				StartDateTimePicker.Visible = 
				EndDateLabel.Visible = 
				EndDateTimePicker.Visible = true;

				this.Height = 270;
				this.Width = 280;
			}
		}

		/// <summary>
		/// Maps the report kind to its title, shows it in the heading label and then lays out the
		/// controls. An unmatched value leaves the title empty.
		/// </summary>
		private void getReportName()
		{
			mReportDisplayName = "";

			switch(mReportName)
			{
				case ReportName.CommissionsOutstanding:
					mReportDisplayName = "Commissions Outstanding";
					break;
				case ReportName.Commission:
					mReportDisplayName = "Commission Transactions";
					break;
				case ReportName.CommissionsPaid:
					mReportDisplayName = "Commissions Paid or Written Off";
					break;
			}
			this.ReportNameLabl.Text = mReportDisplayName;

			loadControls();
		}

		/// <summary>
		/// Writes the active venue name in bold 10-point text in column 1 of the current row.
		/// </summary>
		private void printEstHeaderInfo()
		{
			mCol = 1;
			mExcelView.setRowFontBold(mRow);
			mExcelView.setRowFontSize(mRow, 10);
			mExcelView.setCellValue(mRow, mCol, SdlCache.ActiveVenueName );
			mRow++;
		}

		/// <summary>
		/// Writes the bold title row and a generation time stamp row, then a blank row and several
		/// description lines that depend on the report kind.
		/// </summary>
		private void printReportName( string pReportString )
		{
			mCol = 1;
			mExcelView.setRowFontBold(mRow);
			mExcelView.setCellValue(mRow, mCol, pReportString);
			mRow++;

			mExcelView.setRowFontBold(mRow);
			mExcelView.setCellValue(mRow, mCol, "Generated on " + DateTime.Now.ToString("dd/MM/yyyy  HH:mm:ss"));
			mRow++;

			ReportName e = mReportName;
			switch(e)
			{
				case ReportName.CommissionsOutstanding:

					mRow++;
					// The outstanding and paid descriptions embed today's date, not the picker
					// values.
					mExcelView.setCellValue(mRow, mCol, "This report displays a list of all the outstanding commission amounts that are payable to the companies who made bookings on the current date, the " + DateTime.Today.Date.ToString("dd/MM/yyyy") + " and have/will invoice you for their commisions." );
					mRow++;
					mExcelView.setCellValue(mRow, mCol, "This occurs when a company makes a booking (and is entitled to a commission) and the guest pays the account."  );
					mRow++;
					mExcelView.setCellValue(mRow, mCol, "Else, when one company makes the booking (and is entitled to the commission) and another company pays the account, this will also show on the report." );
					mRow++;

					break;
				case ReportName.Commission:

					mRow++;
					mExcelView.setCellValue(mRow, mCol, "Displays all commission transactions between a date range specified."  );
					mRow++;
					mExcelView.setCellValue(mRow, mCol, "Effective date or capture date may be specified."  );
					mRow++;
					mExcelView.setCellValue(mRow, mCol, "If effective date is selected all commission transactions will be displayed if the effective date (The effective date is normally the departure date of a reservation unless manually entered or changed) falls within the date range selected."  );
					mRow++;
					mExcelView.setCellValue(mRow, mCol, "If capture date is selected all commission transactions ENTERED into the system between the date range selected will be displayed."  );
					mRow++;
					mExcelView.setCellValue(mRow, mCol, "The company that makes the booking is the entity displayed on the report." );
					mRow++;

					break;
				case ReportName.CommissionsPaid:

					mRow++;
					mExcelView.setCellValue(mRow, mCol, "This report displays all paid or written off commission transactions up until the " + DateTime.Today.Date.ToString("dd/MM/yyyy") );
					mRow++;
					mExcelView.setCellValue(mRow, mCol, "The company that was owed the commission and invoiced you for the amount, has been paid by you using the commission management system in Semper."  );
					mRow++;
					mExcelView.setCellValue(mRow, mCol, "Total Commission paid off can be viewed on the report, as well as the amounts paid to each company and the guest details."  );
					mRow++;

					break;
			}
		}

		private bool getCommDetails(DateTime pStartDate, DateTime pEndDate, string pWhereStr, bool pIsCancelled )
		{
			decimal amount;			
			amount = 0;
			int startRow = mRow;

			string strQuery;

			// Moves the end to 23:59:59 of its own day, e.g. 5 March 14:00 becomes 5 March
			// 23:59:59. Applying it to a value already at 23:59:59 gives the same value.
			pEndDate = pEndDate.Date.AddDays(1).AddSeconds(-1);//23:59:59

			strQuery = "SELECT (SELECT " + SdlCache.GetSharedTableName("SdAccounts") + ".Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID = SdTransactions.AccountID)" + 
						", (SELECT TOP 1 SdInvoices.InvoiceID FROM SdInvoices INNER JOIN SxInvoiceTransaction (NOLOCK) ON SdInvoices.InvoiceID=SxInvoiceTransaction.InvoiceID WHERE SxInvoiceTransaction.TransactionID=SdTransactions.TransactionID AND SxInvoiceTransaction.IsCancelled=" + JalvaVel.SdlDB.SQLBoolean(false) + ")" + 
						", SdTransactions.ReservationID, (SELECT TOP 1 SdInvoices.IssueDate FROM SdInvoices INNER JOIN SxInvoiceTransaction (NOLOCK) ON SdInvoices.InvoiceID=SxInvoiceTransaction.InvoiceID WHERE SxInvoiceTransaction.TransactionID=SdTransactions.TransactionID AND SxInvoiceTransaction.IsCancelled=" + JalvaVel.SdlDB.SQLBoolean(false) + ")" + 
						", SdTransactions.DateEffective" + 
						", SdTransactions.DateCreated, (SELECT DateArrival FROM SdReservations (NOLOCK) WHERE SdReservations.ReservationID = SdTransactions.ReservationID AND SdTransactions.ReservationID IS NOT NULL)" + 
						", (SELECT DateDepart  FROM SdReservations (NOLOCK) WHERE SdReservations.ReservationID = SdTransactions.ReservationID AND SdTransactions.ReservationID IS NOT NULL)" + 
						", (SELECT (" + SdlCache.GetSharedTableName("SdContacts") + ".Firstname + ' ' + " + SdlCache.GetSharedTableName("SdContacts") + ".Lastname) FROM " + SdlCache.GetSharedTableName("SdContacts") + " (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID = (SELECT SdReservations.ContactID FROM SdReservations (NOLOCK) WHERE SdReservations.ReservationID = SdTransactions.ReservationID))" + 
						", (SdTransactions.Tax1)" +
						", SdTransactions.Amount" + 

						", (SELECT (SdUsers.Firstname + ' ' + SdUsers.Lastname) FROM SdUsers (NOLOCK) WHERE SdUsers.UserID = SdTransactions.UserID ) AS UserName" +
						", (SELECT T.ExpenseTypeID from SdTransactions T (NOLOCK) where T.Comm_TransactionID=SdTransactions.TransactionID AND T.Cancel_TransactionID is null) AS ExpenseTypeID" +
						" FROM SdTransactions (NOLOCK)" +
						" LEFT OUTER JOIN SdReservations (NOLOCK) ON SdTransactions.ReservationID = SdReservations.ReservationID" +
						" WHERE " +
						" SdTransactions.VenueID = " + SdlCache.ActiveVenueID.ToString() + " AND SdReservations.Conf_ReservationID IS NULL";

			// Chooses cancelled or live transactions by whether they point to a cancelling
			// transaction.
			if( pIsCancelled ) {
				strQuery = strQuery + " AND SdTransactions.Cancel_TransactionID IS NOT NULL";
			}
			else {
				strQuery = strQuery + " AND SdTransactions.Cancel_TransactionID IS NULL";
			}

			// Ordering by account and then creation time keeps each company's rows together in
			// date order.
			strQuery = strQuery + " " + pWhereStr + " ORDER BY SdTransactions.AccountID,SdTransactions.DateCreated" ;

			try
			{
				List<DBParam> oParams = new List<DBParam>();
				DBParam dbparam;

				dbparam = new DBParam();
				dbparam.Name = "@StartDate";
				dbparam.DBType = DbType.DateTime;
				// The start is cut to midnight, so the whole first day is included.
				dbparam.Value = pStartDate.Date;
				oParams.Add(dbparam);

				dbparam = new DBParam();
				dbparam.Name = "@EndDate";
				dbparam.DBType = DbType.DateTime;
				dbparam.Value = pEndDate;
				oParams.Add(dbparam);

				DataSet myData = JalvaVel.SdlDB.DBServer.GetDataSet2(strQuery, oParams);
				DataTable myTable = SdlDB.GetDataSetTable(myData);
				
				// Each row fills 12 cells from column 1, plus two more for the Commission report;
				// mCol is reset to 1 after every row.
				foreach( DataRow myRow in myTable.Rows )
				{
					// A null company name is shown as n/a, and an invoice id of zero or less
					// leaves the cell blank.
					mExcelView.setCellValue(mRow, mCol++, (SdlDB.SQLGetString(myRow[0]) == null ? "n/a" : SdlDB.SQLGetString(myRow[0]).Trim()));
					mExcelView.setCellValue(mRow, mCol++, (SdlDB.SQLGetId(myRow[1]) <= 0 ? "" :  Convert.ToString(SdlDB.SQLGetId(myRow[1]))));
					mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetId(myRow[2]));
					// A date equal to SqlDateTime.MinValue is written as n/a instead of a date.
					mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(myRow[3]) == SqlDateTime.MinValue.Value ? "n/a" : SdlDB.SQLGetDateTime(myRow[3]).ToString() );
					mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(myRow[4]) == SqlDateTime.MinValue.Value ? "n/a" : SdlDB.SQLGetDateTime(myRow[4]).ToString() );
					mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(myRow[5]) == SqlDateTime.MinValue.Value ? "n/a" : SdlDB.SQLGetDateTime(myRow[5]).ToString() );
					mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(myRow[6]) == SqlDateTime.MinValue.Value ? "n/a" : SdlDB.SQLGetDateTime(myRow[6]).ToString() );
					mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(myRow[7]) == SqlDateTime.MinValue.Value ? "n/a" : SdlDB.SQLGetDateTime(myRow[7]).ToString() );
					// A missing contact name is shown as the word Guest.
					mExcelView.setCellValue(mRow, mCol++, (SdlDB.SQLGetString(myRow[8]) == null ? "Guest" : SdlDB.SQLGetString(myRow[8]).Trim()));		
					// Tax and amount are added to the running totals before being written, so the
					// totals cover exactly the rows shown.
					amount = SdlDB.SQLGetDecimal(myRow[9]);
					mTotalUnInvTax = mTotalUnInvTax + amount;		
					mExcelView.setCellValue(mRow, mCol++, amount);	
					amount = SdlDB.SQLGetDecimal(myRow[10]);
					mTotalUnInvAmount = mTotalUnInvAmount + amount;	
					mExcelView.setCellValue(mRow, mCol++, amount);	
					mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(myRow[11]) == null ? "n/a" : SdlDB.SQLGetString(myRow[11]).Trim());	

					if( mReportName == ReportName.Commission )
					{
						// The row's amount is copied into either the Written Off or the Paid
						// column according to the expense type of the linked transaction; the
						// other column gets 0 so every row keeps the same width. E.g. type 14 with
						// amount 50 writes 50 under Written Off and 0 under Paid.
						if( SdlDB.SQLGetId(myRow[12]) == 14 )//Written Off
						{
							amount = SdlDB.SQLGetDecimal(myRow[10]); 
							mTotalWrittenOff = mTotalWrittenOff + amount;	
							mExcelView.setCellValue(mRow, mCol++, amount);	
						}
						else
						{
							mExcelView.setCellValue(mRow, mCol++, 0);	
						}
						
						if( SdlDB.SQLGetId(myRow[12]) == 6 )//Paid
						{
							amount = SdlDB.SQLGetDecimal(myRow[10]); 
							mTotalPaid = mTotalPaid + amount;	
							mExcelView.setCellValue(mRow, mCol++, amount);	
						}
						else
						{
							mExcelView.setCellValue(mRow, mCol++, 0);	
						}
					}
										
					mRow++;	
					mCol = 1;
				}
			}
			catch (Exception ex)
			{
				// Rethrows with the same message and the original as inner exception, so the
				// caller still sees the failure.
				throw new Exception(ex.Message, ex );
			}		
			
			// An unchanged row cursor means the query returned no rows.
			if( startRow == mRow )//row count is the same, incase of later additions
			{
				return false;
			}
			
			return true;
		}

		/// <summary>
		/// Builds the filter for the report kind, adds a date range clause, writes the column
		/// headers, then prints the details followed by totals, or a "No Values Returned" line when
		/// nothing matched.
		/// </summary>
		private void printCommDetails()
		{
			string whereStr = "";

			switch( mReportName )
			{
				case ReportName.CommissionsPaid:
					whereStr += " AND (SdTransactions.ExpenseTypeID = 6 OR SdTransactions.ExpenseTypeID = 14) AND SdTransactions.CommissionPaid = " + SdlDB.SQLBoolean(true);
					break;

				case ReportName.Commission:
					whereStr += " AND SdTransactions.ExpenseTypeID = 2";
					break;

				case ReportName.CommissionsOutstanding:

					// Outstanding rows are non-income, unpaid and not cancelled, with type 2. The
					// reservation's other account must differ from its agent account, with nulls
					// mapped to -1, so two nulls count as equal and the row is left out. The
					// transaction must also not be on any invoice link that is not cancelled.
					whereStr += " AND SdTransactions.IsIncome=" + SdlDB.SQLBoolean(false) + 
						" AND SdTransactions.ExpenseTypeID=2" + 
						" AND SdTransactions.CommissionPaid=" + SdlDB.SQLBoolean(false) + 
						" AND (SELECT isnull(Other_AccountID, -1) FROM SdReservations (NOLOCK) WHERE ReservationID = SdTransactions.ReservationID)<>(SELECT isnull(Agent_AccountID, -1) FROM SdReservations (NOLOCK) WHERE ReservationID = SdTransactions.ReservationID)" +
						" AND SdTransactions.Cancel_TransactionID IS NULL" +
						" AND SdTransactions.TransactionID NOT IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction (NOLOCK) WHERE SxInvoiceTransaction.IsCancelled=" + SdlDB.SQLBoolean(false) + ")";
					break;
			}

			// The date clause is added for every report kind; for the undated ones, the wide range
			// passed below leaves it with no practical effect.
			if( rdoCaptureDate.Checked ) {
				whereStr = whereStr + " AND SdTransactions.DateCreated >= @StartDate AND SdTransactions.DateCreated <= @EndDate";
			}
			else if( rdoEffectiveDate.Checked ) {
				whereStr = whereStr + " AND SdTransactions.DateEffective >= @StartDate AND SdTransactions.DateEffective <= @EndDate";
			}

			// Leaves a blank row between the description and the column headers.
			mRow++;
			printCommHeader();

			switch( mReportName )
			{
				case ReportName.Commission:			

					if( getCommDetails(mStartDate, mEndDate, whereStr, false) )
					{
						printCommTotals();
					}
					else
					{	
						mRow++;
						mExcelView.setCellValue(mRow, 1, "No Values Returned");
					}
					break;

				case ReportName.CommissionsOutstanding:
				case ReportName.CommissionsPaid:

					// SqlDateTime.MinValue is the lowest date SQL Server datetime accepts.
					// DateTime.MaxValue minus one day leaves room for the AddDays(1) in
					// getCommDetails, which would overflow on MaxValue itself.
					if( getCommDetails(SqlDateTime.MinValue.Value, DateTime.MaxValue.AddDays(-1), whereStr, false ) )
					{
						printCommTotals();
					}
					else
					{	
						mRow++;
						mExcelView.setCellValue(mRow, 1, "No Values Returned");
					}
					break;
			}
		}

		/// <summary>
		/// Sets column widths, date and currency formats and header labels for the layout the
		/// detail rows use: Company 1, Inv. Number 2 through Guest 9, Tax 10, Amount 11, User 12,
		/// then Written Off 13 and Paid 14 for Commission only. Columns 1 to 11 are given 8-point
		/// font and left alignment before the money columns are switched to right alignment.
		/// </summary>
		private void printCommHeader()
		{
			this.mCol = 1;
			mExcelView.setPageOrientation(true);

			for(int i = 1; i <= 11; i++) {
				mExcelView.setColFontSize(i, 8);
				mExcelView.setColAlignment(i, HorizontalAlignment.Left);
			}
			
			mExcelView.setRowFontBold(mRow);

			mExcelView.setColWidth(mCol, 20);
			mExcelView.setCellValue(mRow, mCol++,"Company");

			mExcelView.setColWidth(mCol, 10);
			mExcelView.setCellValue(mRow, mCol++,"Inv. Number");

			mExcelView.setColWidth(mCol, 10);
			mExcelView.setCellValue(mRow, mCol++,"Folio");

			mExcelView.setColWidth(mCol, 10);
			mExcelView.setColFormat(mCol, "dd/MM/yyyy");
			mExcelView.setCellValue(mRow, mCol++,"Inv. Date");

			//effective date
			mExcelView.setColWidth(mCol, 12);
			mExcelView.setColFormat(mCol, "dd/MM/yyyy");
			mExcelView.setCellValue(mRow, mCol++,"Effective Date");

			mExcelView.setColWidth(mCol, 17);
			mExcelView.setColFormat(mCol, "dd/MM/yyyy  HH:mm:ss");
			mExcelView.setCellValue(mRow, mCol++,"Capture Date");

			mExcelView.setColWidth(mCol, 10);
			mExcelView.setColFormat(mCol, "dd/MM/yyyy");
			mExcelView.setCellValue(mRow, mCol++,"Arrival");

			mExcelView.setColWidth(mCol, 10);
			mExcelView.setColFormat(mCol, "dd/MM/yyyy");
			mExcelView.setCellValue(mRow, mCol++,"Departure");

			mExcelView.setColWidth(mCol, 20);
			mExcelView.setCellValue(mRow, mCol++,"Guest");
			
			mExcelView.setColWidth(mCol, 10);
			mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
			mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
			mExcelView.setCellValue(mRow, mCol++,"Tax");		

			mExcelView.setColWidth(mCol, 10);
			mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
			mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
			mExcelView.setCellValue(mRow, mCol++,"Amount");		

			mExcelView.setColWidth(mCol, 20);
			mExcelView.setCellValue(mRow, mCol++,"User");		

			if( mReportName == ReportName.Commission )
			{			
				mExcelView.setColWidth(mCol, 10);
				mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
				mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
				mExcelView.setCellValue(mRow, mCol++,"Written Off");	
				
				mExcelView.setColWidth(mCol, 10);
				mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
				mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
				mExcelView.setCellValue(mRow, mCol++,"Paid");	
			}
	
			mRow++;	
			mCol = 1;
		}

		/// <summary>
		/// Writes the bold Totals row, with tax under column 10 and amount under column 11 to line
		/// up with the headers. For Commission the written-off and paid totals go under columns 13
		/// and 14.
		/// </summary>
		private void printCommTotals()
		{
			mCol = 1;
			mExcelView.setRowFontBold(mRow);
			mExcelView.setCellValue(mRow, mCol,"Totals");					

			mCol = 10;
			mExcelView.setCellValue(mRow, mCol++, mTotalUnInvTax);	

			if( mReportName != ReportName.Commission )
			{
				// The post-increment moves to the next row here, and mRow is advanced again at the
				// end of the method.
				mExcelView.setCellValue(mRow++, mCol, mTotalUnInvAmount);
			}

			if( mReportName == ReportName.Commission )
			{
				//amount
				mExcelView.setCellValue(mRow, mCol, mTotalUnInvAmount);

				//written off
				mCol = 13;
				mExcelView.setCellValue(mRow, mCol++, mTotalWrittenOff);

				//paid
				mExcelView.setCellValue(mRow, mCol, mTotalPaid);
			}

			// Clears all four totals so the next report starts from zero.
			mTotalUnInvAmount = mTotalUnInvTax = mTotalWrittenOff = mTotalPaid = 0;

			mCol = 1;
			mRow++;
		}

		#endregion Private Methods

		#region Control Event Handlers		

		/// <summary>
		/// Does nothing when the database is not active; otherwise it shows a wait cursor and
		/// restores the previous cursor once the spreadsheet is shown.
		/// </summary>
		private void GenerateButton_Click(object sender, System.EventArgs e)
		{
			if( SdlDB.Active == false ) 
			{ 
				return;
			}

			Cursor preCursor = this.Cursor;
			this.Cursor = Cursors.WaitCursor;

			// A new spreadsheet named after the report kind, with the cursor reset to cell (1,1),
			// so repeated clicks never append to an earlier report.
			mExcelView = new ClosedXML(mReportName.ToString());
			mCol = mRow = 1;

			this.mStartDate = this.StartDateTimePicker.Value.Date;
			// E.g. an end pick of 8 March becomes 8 March 23:59:59; the title below uses .Date, so
			// it still shows 08/03.
			this.mEndDate = this.EndDateTimePicker.Value.Date.AddDays(1).AddSeconds(-1); //23:59:59

			printEstHeaderInfo();

			if( mReportName == ReportName.Commission )
			{
				printReportName(this.ReportNameLabl.Text.Trim() + " : " + mStartDate.Date.ToString("dd/MM/yyyy") + " to " + mEndDate.Date.ToString("dd/MM/yyyy") );
			}
			else
			{
				// The undated reports are titled with the end picker's date even though that
				// control is hidden for them.
				printReportName(this.ReportNameLabl.Text.Trim() + " up until " + mEndDate.Date.ToString("dd/MM/yyyy") );
			}
			printCommDetails();		

			// Shown only after every row, including totals, has been written.
			mExcelView.showExcel();

			this.Cursor = preCursor;
		}

		/// <summary>
		/// Keeps the end no earlier than the start: if the start moves to 10 March while the end is
		/// 8 March, the end becomes 10 March.
		/// </summary>
		private void StartDateTimePicker_ValueChanged(object sender, System.EventArgs e)
		{
			if( EndDateTimePicker.Value <= StartDateTimePicker.Value )
			{
				EndDateTimePicker.Value = StartDateTimePicker.Value;
			}
		}

		/// <summary>
		/// The same rule applied when the end changes, so an end picked before the start snaps back
		/// to the start.
		/// </summary>
		private void EndDateTimePicker_ValueChanged(object sender, System.EventArgs e)
		{
			if( EndDateTimePicker.Value <= StartDateTimePicker.Value )
			{
				EndDateTimePicker.Value = StartDateTimePicker.Value;
			}
		}

		#endregion Control Event Handlers
	}
}
