/*
 * Dialog form that collects report settings (report type, start and end dates, which invoice date
 * to filter on, which invoice holders and extra options) and builds SQL for invoice reports. The
 * constructor stores the chosen ReportName, builds the controls, then titles the form from that
 * name. The getXInvoices helpers turn the holder choice into WHERE and JOIN fragments and pass
 * them to getInvoices. The getDistinct helpers list accounts, product types, and the products,
 * expenses, payments and levies found on invoice transactions. Queries are assembled as text, with
 * the accounts table name taken from SdlCache, and only the date bounds go in as parameters; the
 * account and transaction helpers first count rows and then size their result array from that
 * count.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using JalvaVel;
using static BelraBex.Structs;

using LanteLio;
using SharedUtils;

using DorraVan;
using static BelraBex.Enums;
using BelraBex;

namespace ZenviDex
{
    using SdlCache = JalvaVel.SdlCache;
    using ClosedXML = DorraVan.ClosedXML;
    using JalvaVel.LordaliaWCF;
	public partial class SuhInvoices : FormTemplate
	{
		#region Private data members that represent various property values
		private ClosedXML mExcelView = null;

		private String mReportDisplayName;

		private bool mIsCancelled = false;

		private DateTime mStartDate;
		private DateTime mEndDate;

		private ReportName mReportName;

		//These are pointers to the Totals arrays within ExcelFile, I have no other means of getting the data through the array I make the totals with.
		private decimal[] mProductTotals = null;
		private decimal[] mProductTypeTotals = null;
		private decimal[] mLeviesTotals = null;
		private decimal[] mPaymentTotals = null;
		private decimal[] mExpenseTotals = null;

		private SdlAccount mAccount;
		private SdlContact mContact;

		//Report X
		private decimal mTotal = 0;
		private decimal mAllocated = 0;
		private decimal mBalance = 0;
		private decimal mCurrentTotal = 0;
		private decimal mDays30Total = 0;
		private decimal mDays60Total = 0;
		private decimal mDays90Total = 0;
		private decimal mDays120Total = 0;
		private decimal mTotalAmount = 0;
		private decimal mTotalTax = 0;
		private decimal mTotalExclTax = 0;

		private int mCol = 1;
		private int mRow = 1;
		private int mMyComboBoxID = -1;
		private string mMyComboBoxName = "";
		#endregion

		#region [ Windows Forms Components ]

		/// <summary>
		/// InitializeComponent must run before getReportName, because that method reads the radio
		/// buttons and writes ReportNameLabl, and both would be null earlier. With the designer
		/// defaults AllRadioButton is checked, so the Invoices and InvDepartmental titles start
		/// with their All wording.
		/// </summary>
		public SuhInvoices(ReportName pReportName)
		{
			mReportName = pReportName;
			mAccount = SdlDB.DBServer.LoadAccount(-1);
			mContact = SdlDB.DBServer.LoadContact(-1);
			
			InitializeComponent();

			getReportName();
			loadControls();

		}
		private System.Windows.Forms.Label EndDateLabel;
		private System.Windows.Forms.Label StartDateLabel;
		private System.Windows.Forms.Label ReportNameLabl;
		private System.Windows.Forms.Button GenerateButton;
		private System.Windows.Forms.Button CloseButton;
		private System.Windows.Forms.GroupBox ReportNameGroupBox;
		private System.Windows.Forms.DateTimePicker StartDateTimePicker;
		private System.Windows.Forms.DateTimePicker EndDateTimePicker;
		private System.Windows.Forms.GroupBox SummarisedGroupBox;
		private System.Windows.Forms.RadioButton ProdRadioButton;
		private System.Windows.Forms.RadioButton ProdTypesRadioButton;
		private System.Windows.Forms.RadioButton rdoCaptureDate;
		private System.Windows.Forms.RadioButton rdoEffectiveDate;
		private System.Windows.Forms.GroupBox grpDates;
		private System.Windows.Forms.CheckBox ContactDetailsCheckBox;

		private System.Windows.Forms.ComboBox MyComboBox;
		private System.Windows.Forms.Label EntityLabl;
		private System.Windows.Forms.GroupBox EntityGroupBox;
		private System.Windows.Forms.CheckBox chbCostOfSales;
		private System.Windows.Forms.RadioButton rdoCancelled;
		private System.Windows.Forms.GroupBox AccountGroupBox;
		private System.Windows.Forms.RadioButton GuestRadioButton;
		private RadioButton AllRadioButton;
		private RadioButton AccountRadioButton;
		private RadioButton CompanyRadioButton;
		private GroupBox additionalFields;
		private CheckBox RespEmployee;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Forms Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhInvoices));
            this.GenerateButton = new System.Windows.Forms.Button();
            this.EndDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.EndDateLabel = new System.Windows.Forms.Label();
            this.StartDateLabel = new System.Windows.Forms.Label();
            this.StartDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.CloseButton = new System.Windows.Forms.Button();
            this.ReportNameGroupBox = new System.Windows.Forms.GroupBox();
            this.ReportNameLabl = new System.Windows.Forms.Label();
            this.SummarisedGroupBox = new System.Windows.Forms.GroupBox();
            this.ProdRadioButton = new System.Windows.Forms.RadioButton();
            this.ProdTypesRadioButton = new System.Windows.Forms.RadioButton();
            this.rdoCancelled = new System.Windows.Forms.RadioButton();
            this.grpDates = new System.Windows.Forms.GroupBox();
            this.rdoCaptureDate = new System.Windows.Forms.RadioButton();
            this.rdoEffectiveDate = new System.Windows.Forms.RadioButton();
            this.chbCostOfSales = new System.Windows.Forms.CheckBox();
            this.ContactDetailsCheckBox = new System.Windows.Forms.CheckBox();
            this.MyComboBox = new System.Windows.Forms.ComboBox();
            this.EntityLabl = new System.Windows.Forms.Label();
            this.EntityGroupBox = new System.Windows.Forms.GroupBox();
            this.GuestRadioButton = new System.Windows.Forms.RadioButton();
            this.AllRadioButton = new System.Windows.Forms.RadioButton();
            this.AccountRadioButton = new System.Windows.Forms.RadioButton();
            this.CompanyRadioButton = new System.Windows.Forms.RadioButton();
            this.AccountGroupBox = new System.Windows.Forms.GroupBox();
            this.additionalFields = new System.Windows.Forms.GroupBox();
            this.RespEmployee = new System.Windows.Forms.CheckBox();
            this.ReportNameGroupBox.SuspendLayout();
            this.SummarisedGroupBox.SuspendLayout();
            this.grpDates.SuspendLayout();
            this.EntityGroupBox.SuspendLayout();
            this.additionalFields.SuspendLayout();
            this.SuspendLayout();
            // 
            // GenerateButton
            // 
            resources.ApplyResources(this.GenerateButton, "GenerateButton");
            this.GenerateButton.Name = "GenerateButton";
            this.GenerateButton.Click += new System.EventHandler(this.GenerateButton_Click);
            // 
            // EndDateTimePicker
            // 
            resources.ApplyResources(this.EndDateTimePicker, "EndDateTimePicker");
            this.EndDateTimePicker.Checked = false;
            this.EndDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.EndDateTimePicker.Name = "EndDateTimePicker";
            this.EndDateTimePicker.ValueChanged += new System.EventHandler(this.EndDateTimePicker_ValueChanged);
            // 
            // EndDateLabel
            // 
            resources.ApplyResources(this.EndDateLabel, "EndDateLabel");
            this.EndDateLabel.Name = "EndDateLabel";
            // 
            // StartDateLabel
            // 
            resources.ApplyResources(this.StartDateLabel, "StartDateLabel");
            this.StartDateLabel.Name = "StartDateLabel";
            // 
            // StartDateTimePicker
            // 
            resources.ApplyResources(this.StartDateTimePicker, "StartDateTimePicker");
            this.StartDateTimePicker.Checked = false;
            this.StartDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.StartDateTimePicker.Name = "StartDateTimePicker";
            this.StartDateTimePicker.ValueChanged += new System.EventHandler(this.StartDateTimePicker_ValueChanged);
            // 
            // CloseButton
            // 
            resources.ApplyResources(this.CloseButton, "CloseButton");
            this.CloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CloseButton.Name = "CloseButton";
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
            // SummarisedGroupBox
            // 
            resources.ApplyResources(this.SummarisedGroupBox, "SummarisedGroupBox");
            this.SummarisedGroupBox.Controls.Add(this.ProdRadioButton);
            this.SummarisedGroupBox.Controls.Add(this.ProdTypesRadioButton);
            this.SummarisedGroupBox.Name = "SummarisedGroupBox";
            this.SummarisedGroupBox.TabStop = false;
            // 
            // ProdRadioButton
            // 
            this.ProdRadioButton.Checked = true;
            resources.ApplyResources(this.ProdRadioButton, "ProdRadioButton");
            this.ProdRadioButton.Name = "ProdRadioButton";
            this.ProdRadioButton.TabStop = true;
            // 
            // ProdTypesRadioButton
            // 
            resources.ApplyResources(this.ProdTypesRadioButton, "ProdTypesRadioButton");
            this.ProdTypesRadioButton.Name = "ProdTypesRadioButton";
            // 
            // rdoCancelled
            // 
            resources.ApplyResources(this.rdoCancelled, "rdoCancelled");
            this.rdoCancelled.Name = "rdoCancelled";
            // 
            // grpDates
            // 
            resources.ApplyResources(this.grpDates, "grpDates");
            this.grpDates.Controls.Add(this.rdoCaptureDate);
            this.grpDates.Controls.Add(this.rdoCancelled);
            this.grpDates.Controls.Add(this.rdoEffectiveDate);
            this.grpDates.Name = "grpDates";
            this.grpDates.TabStop = false;
            // 
            // rdoCaptureDate
            // 
            resources.ApplyResources(this.rdoCaptureDate, "rdoCaptureDate");
            this.rdoCaptureDate.Name = "rdoCaptureDate";
            // 
            // rdoEffectiveDate
            // 
            this.rdoEffectiveDate.Checked = true;
            resources.ApplyResources(this.rdoEffectiveDate, "rdoEffectiveDate");
            this.rdoEffectiveDate.Name = "rdoEffectiveDate";
            this.rdoEffectiveDate.TabStop = true;
            // 
            // chbCostOfSales
            // 
            resources.ApplyResources(this.chbCostOfSales, "chbCostOfSales");
            this.chbCostOfSales.Name = "chbCostOfSales";
            // 
            // ContactDetailsCheckBox
            // 
            resources.ApplyResources(this.ContactDetailsCheckBox, "ContactDetailsCheckBox");
            this.ContactDetailsCheckBox.Name = "ContactDetailsCheckBox";
            // 
            // MyComboBox
            // 
            this.MyComboBox.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.MyComboBox, "MyComboBox");
            this.MyComboBox.Name = "MyComboBox";
            this.MyComboBox.SelectedIndexChanged += new System.EventHandler(this.MyComboBox_SelectedIndexChanged);
            // 
            // EntityLabl
            // 
            resources.ApplyResources(this.EntityLabl, "EntityLabl");
            this.EntityLabl.Name = "EntityLabl";
            // 
            // EntityGroupBox
            // 
            resources.ApplyResources(this.EntityGroupBox, "EntityGroupBox");
            this.EntityGroupBox.Controls.Add(this.GuestRadioButton);
            this.EntityGroupBox.Controls.Add(this.ContactDetailsCheckBox);
            this.EntityGroupBox.Controls.Add(this.MyComboBox);
            this.EntityGroupBox.Controls.Add(this.EntityLabl);
            this.EntityGroupBox.Controls.Add(this.AllRadioButton);
            this.EntityGroupBox.Controls.Add(this.AccountRadioButton);
            this.EntityGroupBox.Controls.Add(this.CompanyRadioButton);
            this.EntityGroupBox.Name = "EntityGroupBox";
            this.EntityGroupBox.TabStop = false;
            // 
            // GuestRadioButton
            // 
            resources.ApplyResources(this.GuestRadioButton, "GuestRadioButton");
            this.GuestRadioButton.Name = "GuestRadioButton";
            this.GuestRadioButton.CheckedChanged += new System.EventHandler(this.CompanyRadioButton_CheckedChanged);
            // 
            // AllRadioButton
            // 
            this.AllRadioButton.Checked = true;
            resources.ApplyResources(this.AllRadioButton, "AllRadioButton");
            this.AllRadioButton.Name = "AllRadioButton";
            this.AllRadioButton.TabStop = true;
            this.AllRadioButton.CheckedChanged += new System.EventHandler(this.CompanyRadioButton_CheckedChanged);
            // 
            // AccountRadioButton
            // 
            resources.ApplyResources(this.AccountRadioButton, "AccountRadioButton");
            this.AccountRadioButton.Name = "AccountRadioButton";
            this.AccountRadioButton.CheckedChanged += new System.EventHandler(this.AccountRadioButton_CheckedChanged);
            // 
            // CompanyRadioButton
            // 
            resources.ApplyResources(this.CompanyRadioButton, "CompanyRadioButton");
            this.CompanyRadioButton.Name = "CompanyRadioButton";
            this.CompanyRadioButton.CheckedChanged += new System.EventHandler(this.CompanyRadioButton_CheckedChanged);
            // 
            // AccountGroupBox
            // 
            resources.ApplyResources(this.AccountGroupBox, "AccountGroupBox");
            this.AccountGroupBox.Name = "AccountGroupBox";
            this.AccountGroupBox.TabStop = false;
            // 
            // additionalFields
            // 
            this.additionalFields.Controls.Add(this.RespEmployee);
            resources.ApplyResources(this.additionalFields, "additionalFields");
            this.additionalFields.Name = "additionalFields";
            this.additionalFields.TabStop = false;
            // 
            // RespEmployee
            // 
            resources.ApplyResources(this.RespEmployee, "RespEmployee");
            this.RespEmployee.Name = "RespEmployee";
            this.RespEmployee.UseVisualStyleBackColor = true;
            // 
            // SuhInvoices
            // 
            this.AcceptButton = this.GenerateButton;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.additionalFields);
            this.Controls.Add(this.chbCostOfSales);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.grpDates);
            this.Controls.Add(this.EndDateLabel);
            this.Controls.Add(this.StartDateTimePicker);
            this.Controls.Add(this.EndDateTimePicker);
            this.Controls.Add(this.StartDateLabel);
            this.Controls.Add(this.GenerateButton);
            this.Controls.Add(this.SummarisedGroupBox);
            this.Controls.Add(this.ReportNameGroupBox);
            this.Controls.Add(this.EntityGroupBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SuhInvoices";
            this.Load += new System.EventHandler(this.SuhInvoices_Load);
            this.ReportNameGroupBox.ResumeLayout(false);
            this.SummarisedGroupBox.ResumeLayout(false);
            this.grpDates.ResumeLayout(false);
            this.EntityGroupBox.ResumeLayout(false);
            this.additionalFields.ResumeLayout(false);
            this.additionalFields.PerformLayout();
            this.ResumeLayout(false);

		}
		#endregion

		#region Form Events

		#endregion

		#region My Functions
		/// <summary>
		/// Maps mReportName to the title kept in mReportDisplayName and shown in ReportNameLabl.
		/// Values not listed leave the title empty, and ConferenceInvoices and ReservationInvoices
		/// share one title.
		/// </summary>
		private void getReportName()
		{
			mReportDisplayName = "";

			switch (mReportName)
			{
                case ReportName.DetailedSumInvoicesCanc:
					mReportDisplayName = "Cancelled Invoice Details";
					break;

				case ReportName.DetailedSumInvoicesActive:
					mReportDisplayName = "Invoice Details";
					break;

				case ReportName.TaxReturn:
					mReportDisplayName = "Invoices for Tax Return";
					break;

				case ReportName.ConferenceInvoices:
					mReportDisplayName = "Sales Revenue by Invoices";
					break;

				case ReportName.ReservationInvoices:
					mReportDisplayName = "Sales Revenue by Invoices";
					break;

				case ReportName.InvoiceByGLCode:
					mReportDisplayName = "Invoiced Transactions by GL Codes";
					break;

				case ReportName.DetailedActiveCompanyInvoices:
					mReportDisplayName = "Active Company Invoices";
					break;

				case ReportName.DetailedCancelledCompanyInvoices:
					mReportDisplayName = "Cancelled Company Invoices";
					break;

				case ReportName.DetailedActiveAccountInvoices:
					mReportDisplayName = "Active Account Invoices";
					break;

				case ReportName.DetailedCancelledAccountInvoices:
					mReportDisplayName = "Cancelled Account Invoices";
					break;

				// These two titles follow the holder radio buttons, tested in the order All,
				// Guest, Account, Company; the first checked one wins, and with none checked the
				// title stays empty.
				case ReportName.InvDepartmental:
					if (AllRadioButton.Checked)
					{
						mReportDisplayName = "Departmental Income for All ";
					}
					else if (GuestRadioButton.Checked)
					{
						mReportDisplayName = "Departmental Income for Guests";
					}
					else if (AccountRadioButton.Checked)
					{
						mReportDisplayName = "Departmental Income for Accounts";
					}
					else if (CompanyRadioButton.Checked)
					{
						mReportDisplayName = "Departmental Income for Companies";
					}
					break;

				case ReportName.Invoices:
					if (AllRadioButton.Checked)
					{
						mReportDisplayName = "All Invoices";
					}
					else if (GuestRadioButton.Checked)
					{
						mReportDisplayName = "Guest Invoices";
					}
					else if (AccountRadioButton.Checked)
					{
						mReportDisplayName = "Account Invoices";
					}
					else if (CompanyRadioButton.Checked)
					{
						mReportDisplayName = "Company Invoices";
					}
					break;

				case ReportName.AgedAnalInvoices:
					mReportDisplayName = "Aged Analysis with Invoices";
					break;

				case ReportName.ActiveInvoicesDetailed:
					mReportDisplayName = "Audit Trail for Invoices";
					break;

				case ReportName.CancelledInvoicesDetailed:
					mReportDisplayName = "Audit Trail for Cancelled Invoices";
					break;

				case ReportName.DailyActiveInvoicesProd:
					mReportDisplayName = "Daily Invoices (by Product)";
					break;

				case ReportName.DailyActiveInvoicesProdType:
					mReportDisplayName = "Daily Invoices (by Product Type)";
					break;

                case ReportName.CreditNotes:
                    mReportDisplayName = "Credit Notes";
                    break;
			}

			ReportNameLabl.Text = mReportDisplayName;
		}

		/// <summary>
		/// Returns the ID and trimmed name of accounts whose IsActive equals pIsActive, or null
		/// when the count is zero. pWhereStr is appended straight after the IsActive test, so it
		/// must start with a space and a connective such as " AND ...", and pOrderStr must carry
		/// its own leading space and ORDER BY.
		/// </summary>
		private myNameIDItem[] getDistinctAccounts(bool pIsActive, string pWhereStr, string pOrderStr)
		{
			int i = 0;
			int z = 0;
			myNameIDItem[] myResults = null;
			string mySQLStr = "";

			mySQLStr = "SELECT COUNT (*) FROM " +
						SdlCache.GetSharedTableName("SdAccounts") +
						" LEFT OUTER JOIN SdlAccountTypes (NOLOCK) ON SdlAccountTypes.AccountTypeID = " + 
						SdlCache.GetSharedTableName("SdAccounts") + ".AccountTypeID " +
						"WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".IsActive = " + SdlDB.SQLBoolean(pIsActive) + pWhereStr;

			try
			{
				DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(mySQLStr));
				// The count is taken only when the first cell is an Int32; any other type leaves z
				// at 0, and the method then returns null without running the second query.
				if (dt.Rows[0].ItemArray[0].GetType() == typeof(Int32))
				{
					z = Convert.ToInt32(dt.Rows[0].ItemArray[0]);
				}
			}
			catch (Exception ex)
			{
				// Failures are rethrown as a plain Exception carrying the same message, with the
				// original kept as InnerException.
				throw new Exception(ex.Message, ex);
			}

			if (z > 0)
			{
				mySQLStr = "SELECT " +
							SdlCache.GetSharedTableName("SdAccounts") +
							".AccountID," + SdlCache.GetSharedTableName("SdAccounts") + ".Name  FROM " +
							SdlCache.GetSharedTableName("SdAccounts") +
                            " INNER JOIN SdlAccountTypes (NOLOCK) ON SdlAccountTypes.AccountTypeID = " +
							SdlCache.GetSharedTableName("SdAccounts") + ".AccountTypeID " +
							"WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".IsActive =  " + SdlDB.SQLBoolean(pIsActive) + pWhereStr + pOrderStr;
				try
				{
					DataTable sdl = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(mySQLStr));
					// The array is sized from the earlier count and filled in row order, with i
					// advancing once per row.
					myResults = new myNameIDItem[z];
					foreach (DataRow dr in sdl.Rows)
					{
						// When SdlDB.SQLGetId reports -1 for the first column, the ID is stored as
						// 0; otherwise the column is converted with Convert.ToInt32.
						myResults[i].mID = SdlDB.SQLGetId(dr[0]) == -1 ? 0 : Convert.ToInt32(dr[0]);
						myResults[i].mName = SdlDB.SQLGetString(dr[1]).Trim();
						i++;
					}
				}
				catch (Exception ex)
				{
					throw new Exception(ex.Message, ex);
				}
			}
			return myResults;
		}

		/// <summary>
		/// Finds the distinct product types of the given products, ordered by type name.
		/// </summary>
		private myNameIDItem[] getDistinctProdTypesArray(myNameIDItem[] pProductsArray)
		{
			int i = 0;
			string idStr = "";
			myNameIDItem[] myResults = null;
			myNameIDItem[] myReturnResults = null;
			string mySQLStr = "";

			// Builds a comma list from the product IDs. For example, IDs 4 and 9 give "4,9," and
			// the Remove below cuts the trailing comma to "4,9". An empty array leaves idStr
			// empty, and Remove(-1, 1) then throws ArgumentOutOfRangeException.
			foreach (myNameIDItem code in pProductsArray)
			{
				idStr = idStr + code.mID.ToString() + ",";
			}
			idStr = idStr.Remove(idStr.Length - 1, 1);
			mySQLStr = "SELECT DISTINCT SdlProductTypes.ProductTypeID,  SdlProductTypes.Name  FROM SdlProductTypes (NOLOCK) " +
					   "INNER JOIN SdlProducts (NOLOCK) ON SdlProducts.ProductTypeID = SdlProductTypes.ProductTypeID  " +
					   "WHERE SdlProducts.ProductID IN (" + idStr + ") " +
					   "ORDER BY SdlProductTypes.Name ";
			try
			{
				DataTable sdl = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(mySQLStr));
				// A buffer as long as the product array is enough, since each listed product adds
				// at most one type; the copy below trims it to the i rows actually read.
				myResults = new myNameIDItem[pProductsArray.Length];
				foreach (DataRow dr in sdl.Rows)
				{
					myResults[i].mID = SdlDB.SQLGetId(dr[0]) == -1 ? 0 : Convert.ToInt32(dr[0]);
					myResults[i].mName = SdlDB.SQLGetString(dr[1]).Trim();
					i++;
				}
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message, ex);
			}
			myReturnResults = new myNameIDItem[i];
			for (int j = 0; j < i; j++)
			{
				myReturnResults[j] = myResults[j];
			}
			return myReturnResults;
		}

		/// <summary>
		/// Lists distinct values of SdTransactions.pFieldName, with a display column from
		/// pSelectStr, for transactions on invoices whose IsCancelled matches pIsCancelled and
		/// whose date falls in the range; returns null when none exist. pJoinStr is appended
		/// directly after the invoice join and pWhereStr after the date test, so both need a
		/// leading space; pFieldName and pSelectStr are pasted into the SQL as written.
		/// </summary>
		private myNameIDItem[] getDistinctProdExpPayIDs(string pSelectStr, string pJoinStr,
														string pFieldName, DateTime pStartDate, DateTime pEndDate,
														bool pIsCancelled, string pWhereStr, string pOrderStr)
		{
			int i = 0;
			int z = 0;
			myNameIDItem[] myResults = null;
			string mySQLStr = "";
			string my2ndWhereStr = "";

			// Effective date filters on SdInvoices.IssueDate. Capture date and the cancelled
			// option both fall to the else branch and filter on SdInvoices.DateCreated.
			if(rdoEffectiveDate.Checked)
			{
                my2ndWhereStr = " AND SdInvoices.IssueDate  >=@StartDate AND SdInvoices.IssueDate  <=@EndDate ";
			}
			else
			{
                my2ndWhereStr = " AND SdInvoices.DateCreated  >=@StartDate AND SdInvoices.DateCreated  <=@EndDate ";
			}

			mySQLStr = "SELECT COUNT (DISTINCT SdTransactions." + pFieldName + " ) FROM SdTransactions (NOLOCK) " +
                       " INNER JOIN SxInvoiceTransaction (NOLOCK) ON SxInvoiceTransaction.TransactionID = SdTransactions.TransactionID " +
					   "INNER JOIN SdInvoices           (NOLOCK) ON SdInvoices.InvoiceID               = SxInvoiceTransaction.InvoiceID" + pJoinStr + " " +
					   "WHERE SdInvoices.IsCancelled =  " + SdlDB.SQLBoolean(pIsCancelled) +
					   " AND SdTransactions." + pFieldName + " IS NOT NULL " + my2ndWhereStr + pWhereStr;

			try
			{
				List<DBParam> @params = new List<DBParam>();
				DBParam param;

				param = new DBParam();
				param.Name = "@StartDate";
                param.DBType = DbType.DateTime;
				// The start is cut to midnight, but the end is passed with its time. An end value
				// at 00:00 therefore keeps only rows stamped exactly 00:00 on that day and
				// excludes anything later that day.
				param.Value = pStartDate.Date;
				@params.Add(param);

				param = new DBParam();
				param.Name = "@EndDate";
                param.DBType = DbType.DateTime;
				param.Value = pEndDate;
				@params.Add(param);

                DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(mySQLStr, @params));
				if (dt.Rows[0].ItemArray[0].GetType() == typeof(Int32))
				{
					z = Convert.ToInt32(dt.Rows[0].ItemArray[0]);
				}
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message, ex);
			}

			if (z > 0)
			{
				mySQLStr = "SELECT DISTINCT SdTransactions." + pFieldName + " ," + pSelectStr + " FROM SdTransactions (NOLOCK) " +
                           " INNER JOIN SxInvoiceTransaction (NOLOCK) ON SxInvoiceTransaction.TransactionID = SdTransactions.TransactionID " +
						   "INNER JOIN SdInvoices           (NOLOCK) ON SdInvoices.InvoiceID               = SxInvoiceTransaction.InvoiceID" + pJoinStr + " " +
						   "WHERE SdInvoices.IsCancelled =  " + SdlDB.SQLBoolean(pIsCancelled) +
						   " AND SdTransactions." + pFieldName + " IS NOT NULL " + my2ndWhereStr + pWhereStr + pOrderStr;
				try
				{
					// The parameter list is rebuilt for the second query with the same two values,
					// so the count and the list see identical bounds.
					List<DBParam> @params = new List<DBParam>();
					DBParam param;

					param = new DBParam();
					param.Name = "@StartDate";
					param.DBType = DbType.DateTime;
					param.Value = pStartDate.Date;
					@params.Add(param);

					param = new DBParam();
					param.Name = "@EndDate";
					param.DBType = DbType.DateTime;
					param.Value = pEndDate;
					@params.Add(param);

					DataTable sdl = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(mySQLStr, @params));
					// Column 0 is the ID and column 1 the name produced by pSelectStr; any further
					// columns are never read.
					myResults = new myNameIDItem[z];
					foreach (DataRow dr in sdl.Rows)
					{
						myResults[i].mID = SdlDB.SQLGetId(dr[0]) == -1 ? 0 : Convert.ToInt32(dr[0]);
						myResults[i].mName = SdlDB.SQLGetString(dr[1]).Trim();
						i++;
					}
				}
				catch (Exception ex)
				{
					throw new Exception(ex.Message, ex);
				}
			}
			return myResults;
		}

		/// <summary>
		/// This means there must be an AccountID and it must not belong to guests or recurring.
		/// </summary>
		private void getCompanyInvoices()
		{
			string myWhereStr = "";
			string myJoinStr = "";

			// Both joins are left outer, but the account type tests below drop rows whose account
			// is not found, since a NULL AccountTypeID fails the <> comparison.
			myJoinStr = " LEFT OUTER JOIN " + SdlCache.GetSharedTableName("SdAccounts") + " (NOLOCK) ON " +
						SdlCache.GetSharedTableName("SdAccounts") + ".AccountID = SdInvoices.AccountID " +
						" LEFT OUTER JOIN SdlAccountTypes (NOLOCK) ON " + 
						SdlCache.GetSharedTableName("SdAccounts") + ".AccountTypeID = SdlAccountTypes.AccountTypeID ";

			// The enum's GetHashCode result is written into the SQL as the type ID to compare
			// against. Invoices are kept only when the account type is neither RecurringSKA nor
			// Ledger.
			myWhereStr = " AND SdInvoices.AccountID IS NOT NULL " +
						" AND " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountTypeID <> " + AccountType.RecurringSKA.GetHashCode().ToString() +
						" AND " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountTypeID <>  " + AccountType.Ledger.GetHashCode().ToString();

			getInvoices(myWhereStr, myJoinStr);
		}

		/// <summary>
		/// Must be ledger or recurrring account to appear in this array.
		/// </summary>
		private void getAccountInvoices()
		{
			string myWhereStr = "";
			string myJoinStr = "";

			myJoinStr = " LEFT OUTER JOIN " + SdlCache.GetSharedTableName("SdAccounts") + " (NOLOCK) ON " +
						SdlCache.GetSharedTableName("SdAccounts") + ".AccountID = SdInvoices.AccountID " +
						" LEFT OUTER JOIN SdlAccountTypes (NOLOCK) ON " + 
						SdlCache.GetSharedTableName("SdAccounts") + ".AccountTypeID = SdlAccountTypes.AccountTypeID ";

			// The parentheses keep the OR local to the account type test; without them, any Ledger
			// account would match regardless of the conditions before this fragment.
			myWhereStr = " AND SdInvoices.AccountID IS NOT NULL " +
						" AND ( " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountTypeID = " +
						AccountType.RecurringSKA.GetHashCode().ToString() +
						" OR " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountTypeID    = " +
						AccountType.Ledger.GetHashCode().ToString() + " ) ";

			getInvoices(myWhereStr, myJoinStr);
		}

		/// <summary>
		/// Will not take into account WhereStr or JoinStr. Will ignore all. 
		/// </summary>
		private void getAllInvoices()
		{
			getInvoices("", "");
		}

		/// <summary>
		/// Is blank Account. 
		/// </summary>
		private void getGuestInvoices()
		{
			string myWhereStr = "";

			// Only SdInvoices.AccountID is tested here, so no account join is passed.
			myWhereStr = " AND SdInvoices.AccountID IS NULL ";
			
			getInvoices(myWhereStr, "");
		}

		/// <summary>
		/// Calls getDistinctProdExpPayIDs four times with the same range, filters and cancelled
		/// flag, once each for products, expenses, payments and levies. Each call pairs a
		/// transaction column with a name subquery on its own lookup table. Any out array comes
		/// back null when that category has no rows.
		/// </summary>
		private void getAllDistinctArrays(DateTime pStartDate, DateTime pEndDate, string pWhereStr, string pJoinStr, bool pIsCancelled, out myNameIDItem[] productsArray, out myNameIDItem[] leviesArray, out myNameIDItem[] expensesArray, out myNameIDItem[] paymentsArray)
		{
			//Declaring Variable Strings for Function to count Prducts, Products types, expenses,payments n levies
			string myResultsStr = "";
			string myFieldNameStr = "";
			string myOrderByStr = "";
			//ResultsArrays
			myNameIDItem[] mServicedProductsArray = null;
			// All four outs start as null, so each is assigned before the calls below fill it.
			productsArray = leviesArray = expensesArray = paymentsArray = mServicedProductsArray;

			// The product label joins Name and Description with " - "; for example, "Room" and
			// "Double" give "Room - Double".
			myResultsStr = "(SELECT (SdlProducts.Name + ' - ' + SdlProducts.Description) " +
							"FROM SdlProducts (NOLOCK) WHERE SdlProducts.ProductID = SdTransactions.ProductID) AS Product";
			myFieldNameStr = "ProductID";
			// An empty order string means the database picks the row order for each list.
			myOrderByStr = "";
			productsArray = this.getDistinctProdExpPayIDs(myResultsStr, pJoinStr, myFieldNameStr, pStartDate, pEndDate, pIsCancelled,
														pWhereStr, myOrderByStr);

			myResultsStr = "(SELECT SdlExpenseTypes.Name " +
							"FROM SdlExpenseTypes (NOLOCK) WHERE SdlExpenseTypes.ExpenseTypeID = SdTransactions.ExpenseTypeID) AS Expense";
			myFieldNameStr = "ExpenseTypeID";
			myOrderByStr = "";
			expensesArray = this.getDistinctProdExpPayIDs(myResultsStr, pJoinStr, myFieldNameStr, pStartDate, pEndDate, pIsCancelled,
														pWhereStr, myOrderByStr);
			myResultsStr = "(SELECT SdlPaymentTypes.Name FROM SdlPaymentTypes (NOLOCK) WHERE " +
							"SdlPaymentTypes.PaymentTypeID = SdTransactions.PaymentTypeID) AS Payment";
			myFieldNameStr = "PaymentTypeID";
			myOrderByStr = "";
			paymentsArray = this.getDistinctProdExpPayIDs(myResultsStr, pJoinStr, myFieldNameStr, pStartDate, pEndDate, pIsCancelled,
														pWhereStr, myOrderByStr);
			myResultsStr = "(SELECT SdlLevies.Name FROM SdlLevies (NOLOCK) WHERE " +
							"SdlLevies.LevyID = SdTransactions.LevyID) AS Levy";
			myFieldNameStr = "LevyID";
			myOrderByStr = "";
			leviesArray = this.getDistinctProdExpPayIDs(myResultsStr, pJoinStr, myFieldNameStr, pStartDate, pEndDate, pIsCancelled,
														pWhereStr, myOrderByStr);
		}
		#endregion
	}
}
