/*
 * A refund report dialog that turns filter choices into a spreadsheet built through ClosedXML.
 * Radio buttons choose processed or unprocessed refunds and the entity kind (all, guest, company
 * or account). The two drop-downs store their chosen IDs in fields that the generate handler
 * reads. On Generate, one grouped query sums the transactions of each inactive reservation into a
 * list. That list is then walked once for a Guest section and once for a Company section, each
 * re-querying transaction lines and adding up subtotals. The workbook is shown and the form
 * closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using JalvaVel;
using BelraBex;
using static BelraBex.Structs;
using System.Data.SqlClient;
using DorraVan;

namespace ZenviDex
{
    using ClosedXML = DorraVan.ClosedXML;
    using JalvaVel.LordaliaWCF;
    using SdlCache = JalvaVel.SdlCache;
	/// <summary>
	/// The constructor fills the account list and then the refund-type list. At start the designer
	/// has Unprocessed checked, so the refund-type list holds only the "&lt; ALL &gt;" entry.
	/// </summary>
	public class SuhRefunds: FormTemplate
	{
		private ClosedXML mExcelView;

		public SuhRefunds()
		{
			this.mMyComboBoxID = -1;
			this.refundComboBoxID = -1;
			this.InitializeComponent();
			this.loadMyComboBox();

			loadRefundDropDown();

		}

		#region MyComboBoxItem Struct

		/// <summary>
		/// One drop-down entry. The ComboBox shows ToString, so the trimmed mDesc is what the user
		/// sees, and mID is what the selection handlers store.
		/// </summary>
		private struct myComboBoxItem
		{
			public int mID;
			public string mDesc;
			public bool mIsAcc;
			public override string ToString()
			{
				return this.mDesc.Trim();
			}
		}

		#endregion MyComboBoxItem Struct

		#region loadMyComboBox

		/// <summary>
		/// Rebuilds the account list for the current entity radio. "&lt; ALL &gt;" with ID -1
		/// always comes first and is selected. Selecting it raises
		/// AccountDropDown_SelectedIndexChanged, which puts mMyComboBoxID back to -1. When neither
		/// Company nor Account is checked, no other entries are added.
		/// </summary>
		private void loadMyComboBox()
		{
			List<myComboBoxItem> mys = new List<myComboBoxItem>();
			myComboBoxItem myc = new myComboBoxItem();
			AccountDropDown.BeginUpdate();
			AccountDropDown.Items.Clear();
			myc = new myComboBoxItem();
			myc.mDesc = "< ALL >";
			myc.mID = -1;
			this.AccountDropDown.Items.Add(myc);
			AccountDropDown.SelectedItem = myc;
			// Company lists active accounts whose type is none of Patron, Staff or Supplier.
			if (CompanyRadioButton.Checked == true)
			{

				foreach (AccountsStruct mAccount in SdlCache.Accounts)
				{
					if ((mAccount.mIsActive == true) & (mAccount.mAccountTypeID != (int)BelraBex.Enums.AccountTypeConsts.Patron & mAccount.mAccountTypeID != (int)BelraBex.Enums.AccountTypeConsts.Staff & mAccount.mAccountTypeID != (int)BelraBex.Enums.AccountTypeConsts.Supplier))
					{
						myc = new myComboBoxItem();
						myc.mDesc = mAccount.mName;
						myc.mID = mAccount.mAccountID;
						mys.Add(myc);
					}
				}
			}
			else if (AccountRadioButton.Checked == true)
			{
				// Account lists only active Patron or Staff accounts, the reverse of the Company
				// set apart from Supplier.
				foreach (AccountsStruct mAccount in SdlCache.Accounts)
				{
					if ((mAccount.mIsActive == true) & (mAccount.mAccountTypeID == (int)BelraBex.Enums.AccountTypeConsts.Patron || mAccount.mAccountTypeID == (int)BelraBex.Enums.AccountTypeConsts.Staff))
					{
						myc = new myComboBoxItem();
						myc.mDesc = mAccount.mName;
						myc.mID = mAccount.mAccountID;
						mys.Add(myc);
					}
				}
			}
			// Only the collected accounts are sorted by description and added after the "< ALL >"
			// entry, so that entry stays on top.
			mys.Sort(delegate(myComboBoxItem x, myComboBoxItem y) { return x.mDesc.CompareTo(y.mDesc); });
			foreach (myComboBoxItem m in mys)
			{
				this.AccountDropDown.Items.Add(m);
			}
			AccountDropDown.EndUpdate();
		}

		/// <summary>
		/// Rebuilds the refund-type list the same way. Expense types marked ShowAsRefund are added
		/// only in Processed mode; otherwise the list holds only "&lt; ALL &gt;", which resets
		/// refundComboBoxID to -1 through its selection handler.
		/// </summary>
		private void loadRefundDropDown()
		{
			List<myComboBoxItem> mys = new List<myComboBoxItem>();
			myComboBoxItem myc = new myComboBoxItem();
			RefundDropDown.BeginUpdate();
			RefundDropDown.Items.Clear();
			myc = new myComboBoxItem();
			myc.mDesc = "< ALL >";
			myc.mID = -1;
			this.RefundDropDown.Items.Add(myc);
			RefundDropDown.SelectedItem = myc;

			if (radioProcessed.Checked == true)
			{
				foreach (SdlExpenseType mExpense in SdlCache.ExpenseTypes)
				{
					if (mExpense.ShowAsRefund == true)
					{
						myc = new myComboBoxItem();
						myc.mDesc = mExpense.Name;
						myc.mID = mExpense.ExpenseTypeID;
						mys.Add(myc);
					}
				}
			}

			mys.Sort(delegate(myComboBoxItem x, myComboBoxItem y) { return x.mDesc.CompareTo(y.mDesc); });
			foreach (myComboBoxItem m in mys)
			{
				this.RefundDropDown.Items.Add(m);
			}
			RefundDropDown.EndUpdate();

		
		}

		#endregion loadMyComboBox

		/// <summary>
		/// -1 means no account filter. Any other value is added to the query as an Agent_AccountID
		/// condition.
		/// </summary>
		private int mMyComboBoxID = -1;
		/// <summary>
		/// -1 means no expense-type filter on the detail lines. Any other value restricts them by
		/// ExpenseTypeID.
		/// </summary>
		private int refundComboBoxID = -1;
		private string mName = "";
		/// <summary>
		/// Both dates are set only in Processed mode, just before they are bound as query
		/// parameters.
		/// </summary>
		private DateTime mStartDate;
		private DateTime mEndDate;

		#region GenerateButton_Click

		/// <summary>
		/// One summary row per reservation from the first query. Balance is the summed transaction
		/// amount. PaymentBy is the agent account name when there is an agent, otherwise the
		/// contact's full name, and the report sections later compare it against those names.
		/// </summary>
		private struct RefundReservations
		{
			public decimal Balance;
			public int ReservationID;
			public int ConferenceID;
			public int ContactID;
			public int AccountID;
			public string PaymentBy;
		}

		/// <summary>
		/// Builds the whole report in one pass. It writes the title block, loads reservation
		/// summaries with the mode's query, writes the Guest and/or Company sections, then adds the
		/// grand total. The row cursor mStartRow moves forward after each block, so blocks must be
		/// written in this order.
		/// </summary>
		private void GenerateButton_Click(object sender, EventArgs e)
		{
			string    mySql  = "";
			List<string> mLogoPath = new List<string>();
			string           orgCompanyName;
			int              mRow;
			int              totalCount = 0;
			string           sql;
			string           PaymentBy ="";
			string           mGuest = "";
			string           mCompany ="";
			decimal         mAmount, mTotalGuest =0.00M, mTotalComp =0.00M,mValue=0.00M;
			bool             showHeader = true;
			bool             printed = false;
			bool             adult;	
			int               mStartRow;
			SdlAccount       mAgent = null;
			List<RefundReservations> mRefundReservation;
			System.Windows.Forms.Cursor mCurser = System.Windows.Forms.Cursor.Current;
			
			Cursor = Cursors.WaitCursor;
			try
			{
				// A new workbook is created on each click. setHeader returns the first free row,
				// and all later writes count from it.
				mExcelView   = new ClosedXML(mName);
				mStartRow    = mExcelView.setHeader("Refunds");
				mExcelView.setPageOrientation(true);
				if (radioProcessed.Checked == true)
				{
					mExcelView.setRowFontBold(mStartRow);
					mExcelView.setCellValue(mStartRow++, 1, "Refunds - Processed");
					mExcelView.setRowFontBold(mStartRow);
					// Only the processed layout prints the period, formatted day/month/year from
					// the pickers.
					mExcelView.setCellValue(mStartRow++, 1,"Generated for: " + this.StartDateTimePicker.Value.ToString("dd/MM/yyyy") + " to " + this.EndDateTimePicker.Value.ToString("dd/MM/yyyy"));
					mExcelView.setRowFontBold(mStartRow);
					mExcelView.setCellValue(mStartRow++, 1,"This report displays all unprocessed refunds based off current information that need to be processed or all refunds processed between the user selected period depending on the display option selected. Note: these are all unprocessed / processed refunds under the Refund Management Function.");
					mExcelView.setCellValue(mStartRow++, 1,"Note: these are all unprocessed / processed refunds under the Refund Management Function.");
				}
				else
				{
					mExcelView.setRowFontBold(mStartRow);
					mExcelView.setCellValue(mStartRow++, 1, "Refunds - Unprocessed");
					mExcelView.setRowFontBold(mStartRow);
					mExcelView.setCellValue(mStartRow++, 1, "This report displays all unprocessed refunds based off current information that need to be processed or all refunds processed between the user selected period depending on the display option selected. Note: these are all unprocessed/ processed refunds under the Refund Management Function."  );
					mExcelView.setCellValue(mStartRow++, 1,"Note: these are all unprocessed/ processed refunds under the Refund Management Function.");
				}
				// Leaves one empty row between the description lines and the data.
				mStartRow++;
				mExcelView.setColAlignment(1, HorizontalAlignment.Left);
				mExcelView.setColAlignment(2, HorizontalAlignment.Right);
				mExcelView.setColWidth(1, 30);
				mExcelView.setColWidth(2, 15);
				// Column 1 holds descriptions and column 2 amounts in the workbook's currency
				// format.
				mExcelView.setColFormat(2, mExcelView.getCurrencyFormat());
				mRefundReservation = new List<RefundReservations>();
				RefundReservations mReservation;
				if (this.radioUnProcessed.Checked == true)
				{
					// Unprocessed query: for each inactive reservation it sums non-cancelled
					// transaction amounts. Subqueries return the reservation ID, the conference
					// reservation ID (-1 when not a conference), the contact and the agent
					// account, read later as dr[0]..dr[4].
					mySql = "SELECT SUM(SdTransactions.Amount)," +
					"(SELECT R.ReservationID " +
					"FROM SdReservations R WHERE (R.ReservationID = SdTransactions.ReservationID))," +
                    "(SELECT case when R.IsConference = 1 then R.Conf_ReservationID else -1 end " + 
		            "FROM SdReservations R WHERE(R.ReservationID = SdTransactions.ReservationID))," +
					"(SELECT R.ContactID " +
					"FROM SdReservations R WHERE (R.ReservationID = SdTransactions.ReservationID))," +
					"(SELECT R.Agent_AccountID " +
					"FROM SdReservations R WHERE (R.ReservationID = SdTransactions.ReservationID))" +
					" FROM SdTransactions INNER JOIN SdReservations AS SdReservations " +
					"ON SdReservations.ReservationID=SdTransactions.ReservationID " +
					"WHERE SdTransactions.Cancel_TransactionID IS NULL " +
					"AND SdReservations.IsActive=" + SdlDB.SQLBoolean(false);
	
					// Guest restricts to reservations with no agent. Company or Account adds an
					// agent condition only when a specific account is chosen; All adds none.
					if (GuestRadioButton.Checked == true)
					{
						mySql = mySql + " AND SdReservations.Agent_AccountID IS NULL";
					}
					else if ((CompanyRadioButton.Checked == true) || (AccountRadioButton.Checked == true))
					{
						if (this.mMyComboBoxID != -1)
						{
							mySql = mySql + " AND SdReservations.Agent_AccountID = " + this.mMyComboBoxID.ToString();
						}
					}
					mySql = mySql + " GROUP BY SdTransactions.ReservationID";
					DataTable table = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(mySql));
					foreach (DataRow dr in table.Rows)
					{

						mReservation = new RefundReservations();
						mValue = SdlDB.SQLGetDecimal(dr[0]);
						// Reservations whose balance nets to zero are dropped while Processed is
						// unchecked, so only outstanding amounts are reported.
						if (radioProcessed.Checked == false)
						{
							if (mValue == 0.00M)
							{
								continue;
							}
						}
						int resId = SdlDB.SQLGetId(dr[1]);
						int confId = SdlDB.SQLGetId(dr[2]);
						int contactId = SdlDB.SQLGetId(dr[3]);
						int agentId = SdlDB.SQLGetId(dr[4]);
						mReservation.ReservationID = resId;
						mReservation.ConferenceID = confId;
						mReservation.AccountID = agentId;
						mReservation.ContactID = contactId;
						// An agent ID above zero means an account pays, so its name is used.
						// Otherwise the contact's title, name and surname are used. This value
						// decides which section a reservation appears in.
						if (agentId > 0)
						{
							mReservation.PaymentBy = SdlCache.GetAccountName(agentId);
						}
						else
						{
							mReservation.PaymentBy = SdlDB.DBServer.GetContactTitleNameSurname(contactId);
						}
						mReservation.Balance = mValue;
						mRefundReservation.Add(mReservation);
					}
				}
				else
				{
					// Processed query: the same sums, restricted by an invoice-transaction join to
					// non-cancelled invoice transactions created within the bound date range.
					mySql = "SELECT SUM(SdTransactions.Amount)," +
					"(SELECT R.ReservationID " +
					"FROM SdReservations R WHERE (R.ReservationID = SdTransactions.ReservationID))," +
					"(SELECT case when R.IsConference = 1 then R.Conf_ReservationID else -1 end " +
					"FROM SdReservations R WHERE(R.ReservationID = SdTransactions.ReservationID))," +
					"(SELECT R.ContactID " +
					"FROM SdReservations R WHERE (R.ReservationID = SdTransactions.ReservationID))," +
					"(SELECT R.Agent_AccountID " +
					"FROM SdReservations R WHERE (R.ReservationID = SdTransactions.ReservationID))" +
					" FROM SdTransactions INNER JOIN SdReservations AS SdReservations " +
					"ON SdReservations.ReservationID=SdTransactions.ReservationID" +
					"\tINNER JOIN SxInvoiceTransaction AS SxInvoiceTransaction ON SxInvoiceTransaction.TransactionID = SdTransactions.TransactionID  " +
					"WHERE SdTransactions.Cancel_TransactionID IS NULL " +
					"AND SdReservations.IsActive=" + SdlDB.SQLBoolean(false) +
					" AND SxInvoiceTransaction.DateCreated>=@StartDate AND SxInvoiceTransaction.DateCreated<=@EndDate" +
					" AND SxInvoiceTransaction.IsCancelled=" + SdlDB.SQLBoolean(false);

					if (GuestRadioButton.Checked == true)
					{
						mySql = mySql + " AND SdReservations.Agent_AccountID IS NULL";
					}
					else if ((CompanyRadioButton.Checked == true) || (AccountRadioButton.Checked == true))
					{
						if (this.mMyComboBoxID != -1)
						{
							mySql = mySql + " AND SdReservations.Agent_AccountID = " + this.mMyComboBoxID.ToString();
						}
					}
					mySql = mySql + " GROUP BY SdTransactions.ReservationID";
					// The end bound becomes the last second of the chosen day (start of day + 1
					// day - 1 second = 23:59:59), so the inclusive <= test covers the whole end
					// day.
					mStartDate = this.StartDateTimePicker.Value.Date;
					this.mEndDate = this.EndDateTimePicker.Value.Date;
					this.mEndDate = mEndDate.AddDays(1);
					this.mEndDate = mEndDate.AddSeconds(-1);

					// The dates are passed as DateTime parameters, not concatenated into the SQL
					// text.
					List<DBParam> parms = new List<DBParam>();
					DBParam parm = new DBParam();
					parm.Name   = "@StartDate";
					parm.DBType = DbType.DateTime;
					parm.Value  = mStartDate;
					parms.Add(parm);
					parm.Name   = "@EndDate";
					parm.DBType = DbType.DateTime;
					parm.Value  = mEndDate;
					parms.Add(parm);

					DataTable table = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(mySql, parms));
					foreach (DataRow dr in table.Rows)
					{
						mReservation = new RefundReservations();
						mValue = SdlDB.SQLGetDecimal(dr[0]);
						// Processed mode keeps only reservations whose summed amount is exactly
						// zero, the opposite of the unprocessed filter.
						if (mValue != 0.00M)
						{
							continue;
						}
						int resId = SdlDB.SQLGetId(dr[1]);
						int confId = SdlDB.SQLGetId(dr[2]);
						int contactId = SdlDB.SQLGetId(dr[3]);
						int agentId = SdlDB.SQLGetId(dr[4]);
						mReservation.ReservationID = resId;
						mReservation.ConferenceID = confId;
						mReservation.AccountID = agentId;
						mReservation.ContactID = contactId;
						if (agentId > 0)
						{
							mReservation.PaymentBy = SdlCache.GetAccountName(agentId);
						}
						else
						{
							mReservation.PaymentBy = SdlDB.DBServer.GetContactTitleNameSurname(contactId);
						}
						mReservation.Balance = mValue;
						mRefundReservation.Add(mReservation);
					}
				}
				// Guest section, written for Guest or All. It covers reservations with a contact
				// whose payer is that contact.
				if ((this.GuestRadioButton.Checked == true) || (this.AllRadioButton.Checked == true))
				{
					mExcelView.setRowFontBold(mStartRow);
					mExcelView.setCellValue(mStartRow,1,"Guest");
					mStartRow++;
					foreach (RefundReservations mRef in mRefundReservation)
					{
						mValue = 0.00M;
						if (mRef.ContactID > 0)
						{
							printed = false;
							showHeader = true;

							// Detail lines come from a second query per reservation, optionally
							// limited to the chosen expense type and ordered by Comments.
							mySql = "SELECT Comments,Amount FROM SdTransactions WHERE ReservationID = " + mRef.ReservationID.ToString();
							if (refundComboBoxID != -1)
							{
								mySql = mySql + " AND ExpenseTypeID = " + refundComboBoxID.ToString();
							}
							mySql = mySql + " AND Cancel_TransactionID IS NULL ORDER BY Comments";
							DataTable table2               = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(mySql));
							foreach (DataRow dr2 in table2.Rows)
							{
								PaymentBy = SdlDB.DBServer.GetContactTitleNameSurname(mRef.ContactID);
								// A line is written only when the stored payer equals the
								// contact's name. Agent-paid reservations carry an account name
								// here, so they normally stay out of the Guest section.
								if (mRef.PaymentBy == PaymentBy)
								{
									mGuest           = SdlDB.SQLGetString(dr2[0]);
									mAmount          = SdlDB.SQLGetDecimal(dr2[1]);
									// Before the first written line of a reservation it writes a
									// bold "payer-reservationID" caption, then a
									// Description/Amount heading row.
									if (showHeader == true)
									{
										mStartRow++;
										mExcelView.setRowFontBold(mStartRow);
										mExcelView.setCellValue(mStartRow, 1, PaymentBy + "-" + mRef.ReservationID.ToString());
										mStartRow++;
										mExcelView.setRowFontBold(mStartRow);
										mExcelView.setCellValue(mStartRow, 1, "Description");
										mExcelView.setCellValue(mStartRow, 2, "Amount");
										mStartRow++;
									}

									mExcelView.setCellValue(mStartRow, 1, mGuest);
									mExcelView.setCellValue(mStartRow, 2, mAmount);
									mValue += mAmount;
									showHeader = false;
									printed = true;
									mStartRow++;
								}
							}
							// The per-reservation Total row appears only in Unprocessed mode and
							// only if a line was written. For example, lines of 40 and 60 give
							// Total 100, which is also added to mTotalGuest.
							if ((this.radioUnProcessed.Checked == true) & (printed == true))
							{
								mExcelView.setCellAlignment(mStartRow, 1, HorizontalAlignment.Right);
								mExcelView.setRowFontBold(mStartRow);
								mExcelView.setCellValue(mStartRow, 1, "Total");
								mExcelView.setCellValue(mStartRow, 2, mValue);
								mStartRow++;
							}
							mTotalGuest += mValue;
						}          
					}
					// "Total Guests" does not advance the row; the Company block or the
					// grand-total step moves past it first.
					mExcelView.setCellAlignment(mStartRow, 1, HorizontalAlignment.Right);
					mExcelView.setCellValue(mStartRow,1,"Total Guests");
					mExcelView.setRowFontBold(mStartRow);
					mExcelView.setCellValue(mStartRow,2,mTotalGuest);
				}

				// Company section, written for Company, Account or All. It covers reservations
				// with an agent account.
				if ((this.AccountRadioButton.Checked == true) || (this.CompanyRadioButton.Checked == true) || (this.AllRadioButton.Checked == true))
				{
					mStartRow++;
					mExcelView.setRowFontBold(mStartRow);
					mExcelView.setCellValue(mStartRow,1,"Company");
					mStartRow++;

					foreach (RefundReservations mRef in mRefundReservation)
					{
						mValue = 0.00M;
						if (mRef.AccountID > 0)
						{
							showHeader = true;
							
							mySql = "SELECT Comments,Amount FROM SdTransactions WHERE ReservationID = " + mRef.ReservationID.ToString();
							if (refundComboBoxID != -1)
							{
								mySql = mySql + " AND ExpenseTypeID = " + refundComboBoxID.ToString();
							}
							mySql = mySql + " AND Cancel_TransactionID IS NULL ORDER BY Comments";
							DataTable table2               = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(mySql));
							foreach (DataRow dr2 in table2.Rows)
							{
								printed          = false;
								mGuest           = SdlDB.SQLGetString(dr2[0]);
								mAmount          = SdlDB.SQLGetDecimal(dr2[1]);
								mCompany         = SdlCache.GetAccountName(mRef.AccountID);
								mAgent           = SdlDB.DBServer.LoadAccount(mRef.AccountID);
								// In unprocessed mode, or when neither Company nor Account is
								// selected, every row passes. In processed mode the agent's
								// account type must suit the selected radio: Company rejects types
								// 2 and 7, and Account needs type 2 or 7.
								if ((this.radioProcessed.Checked == false)
									|| ((this.CompanyRadioButton.Checked == false && this.AccountRadioButton.Checked == false)
									|| ((this.CompanyRadioButton.Checked == false || (mAgent.accountTypeID != (int)BelraBex.Enums.AccountTypeConsts.Patron && mAgent.accountTypeID != (int)BelraBex.Enums.AccountTypeConsts.Staff))
									&& (this.AccountRadioButton.Checked == false || mAgent.accountTypeID == (int)BelraBex.Enums.AccountTypeConsts.Patron || mAgent.accountTypeID == (int)BelraBex.Enums.AccountTypeConsts.Staff))))
								{
									// PaymentBy was set from the same account-name lookup when the
									// agent ID was positive, so this match keeps lines whose payer
									// is this reservation's agent account.
									if (mRef.PaymentBy == mCompany)
									{
										if (showHeader == true)
										{
											mStartRow++;
											mExcelView.setRowFontBold(mStartRow);
											mExcelView.setCellValue(mStartRow, 1, mRef.PaymentBy + "-" + mRef.ReservationID.ToString());
											mStartRow++;
											mExcelView.setRowFontBold(mStartRow);
											mExcelView.setCellValue(mStartRow, 1, "Description");
											mExcelView.setCellValue(mStartRow, 2, "Amount");
											mStartRow++;
										}

										mExcelView.setCellValue(mStartRow, 1, mGuest);
										mExcelView.setCellValue(mStartRow, 2, mAmount);
										mValue += mAmount;
										showHeader = false;
										printed = true;
										mStartRow++;
									}
								}
							}
							// As in the Guest section, the subtotal row is written only in
							// Unprocessed mode when printed is set.
							if ((this.radioUnProcessed.Checked == true) & (printed == true))
							{
								mExcelView.setCellAlignment(mStartRow, 1, HorizontalAlignment.Right);
								mExcelView.setRowFontBold(mStartRow);
								mExcelView.setCellValue(mStartRow, 1, "Total");
								mExcelView.setCellValue(mStartRow, 2, mValue);
								mStartRow++;
							}
							mTotalComp += mValue;
						}
					}
					mExcelView.setCellAlignment(mStartRow, 1, HorizontalAlignment.Right);
					mExcelView.setCellValue(mStartRow,1,"Total Company");
					mExcelView.setRowFontBold(mStartRow);
					mExcelView.setCellValue(mStartRow,2,mTotalComp);
					mStartRow++;
				}
				// The grand total is the sum of both section totals. A section that was not
				// written contributes its starting 0.00.
				mStartRow++;
				mExcelView.setCellAlignment(mStartRow, 1, HorizontalAlignment.Right);
				mExcelView.setCellValue(mStartRow,1,"Grand Total");
				mExcelView.setRowFontBold(mStartRow);
				mExcelView.setCellValue(mStartRow,2,mTotalComp + mTotalGuest);
			}
			catch (Exception ex)
			{
				// Any failure is wrapped and rethrown. The workbook is then not shown, the form
				// stays open, and the saved cursor is not put back.
				throw new Exception("Could not load the Functions", ex);
			}					
			// The workbook is shown only after every row is written, and the form closes straight
			// after.
			mExcelView.showExcel();
			Close();

			this.Cursor = mCurser;

		}

		#endregion GenerateButton_Click

		#region CompanyRadioButton_CheckedChanged

		/// <summary>
		/// Entering Company mode refills the account list with company-type accounts and resets the
		/// selection to "&lt; ALL &gt;".
		/// </summary>
		private void CompanyRadioButton_CheckedChanged(object sender, EventArgs e)
		{
			if (this.CompanyRadioButton.Checked == true)
				this.loadMyComboBox();
		}

		#endregion CompanyRadioButton_CheckedChanged

		#region AccountRadioButton_CheckedChanged

		/// <summary>
		/// Entering Account mode refills the list with Patron and Staff accounts.
		/// </summary>
		private void AccountRadioButton_CheckedChanged(object sender, EventArgs e)
		{
			if (this.AccountRadioButton.Checked == true)
				this.loadMyComboBox();
		}

		#endregion AccountRadioButton_CheckedChanged

		#region GuestRadioButton_CheckedChanged

		/// <summary>
		/// The guest query never reads the account ID, so the drop-down is just disabled while
		/// Guest is checked.
		/// </summary>
		private void GuestRadioButton_CheckedChanged(object sender, EventArgs e)
		{
			if (this.GuestRadioButton.Checked == true)
			{
				AccountDropDown.Enabled = false;
				AccountDropDown.Text    = "Guest";
			}
			else
				AccountDropDown.Enabled = true;
		}

		#endregion GuestRadioButton_CheckedChanged

		#region AllRadioButton_CheckedChanged

		/// <summary>
		/// All clears the stored account ID and disables the drop-down. Leaving All re-enables it,
		/// and the Company or Account handler refills it.
		/// </summary>
		private void AllRadioButton_CheckedChanged(object sender, EventArgs e)
		{
			if (this.AllRadioButton.Checked == true)
			{
				AccountDropDown.Text    = "< ALL >";
				this.mMyComboBoxID = -1;
				AccountDropDown.Enabled = false;
			}
			else
				AccountDropDown.Enabled = true;
		}

		#endregion AllRadioButton_CheckedChanged

		/// <summary>
		/// Refills the refund types and enables the date pickers and refund-type list only in
		/// Processed mode. Switching modes raises both radio handlers, and they run the same body.
		/// </summary>
		private void radioProcessed_CheckedChanged(object sender, EventArgs e)
		{
			loadRefundDropDown();

			if (radioProcessed.Checked == true)
			{
				this.StartDateTimePicker.Enabled = this.EndDateTimePicker.Enabled = this.RefundDropDown.Enabled = true;
			}
			else
			{
				this.StartDateTimePicker.Enabled = this.EndDateTimePicker.Enabled = this.RefundDropDown.Enabled = false;
			}
		}

		/// <summary>
		/// Same body as radioProcessed_CheckedChanged, so whichever radio fires, the controls
		/// follow radioProcessed's state.
		/// </summary>
		private void radioUnProcessed_CheckedChanged(object sender, EventArgs e)
		{
			loadRefundDropDown();
			if (radioProcessed.Checked == true)
			{
				this.StartDateTimePicker.Enabled = this.EndDateTimePicker.Enabled = this.RefundDropDown.Enabled = true;
			}
			else
			{
				this.StartDateTimePicker.Enabled = this.EndDateTimePicker.Enabled = this.RefundDropDown.Enabled = false;
			}
		}

		private void CloseButton_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Stores the chosen expense type ID. The null check skips the moment after Items.Clear
		/// when nothing is selected.
		/// </summary>
		private void RefundDropDown_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (this.RefundDropDown.SelectedItem != null)
			{
				myComboBoxItem myComboBox = (myComboBoxItem)this.RefundDropDown.SelectedItem;
				this.refundComboBoxID = myComboBox.mID;
			}
		}

		/// <summary>
		/// Stores the chosen account ID for the next Generate. The cast holds because the list
		/// holds only myComboBoxItem entries.
		/// </summary>
		private void AccountDropDown_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (this.AccountDropDown.SelectedItem != null)
			{
				myComboBoxItem myComboBox = (myComboBoxItem)this.AccountDropDown.SelectedItem;
				this.mMyComboBoxID = myComboBox.mID;
			} 
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		/// 

		private System.Windows.Forms.DateTimePicker StartDateTimePicker;
		private System.Windows.Forms.Label StartLabel;
		private System.Windows.Forms.Label EndLabel;
		private System.Windows.Forms.DateTimePicker EndDateTimePicker;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label reportNamelabel;
		private System.Windows.Forms.GroupBox groupBoxFilter;
		private System.Windows.Forms.RadioButton radioUnProcessed;
		private System.Windows.Forms.RadioButton radioProcessed;
		private System.Windows.Forms.GroupBox EntityGroupBox;
		/// <summary>
		/// Filled only by loadMyComboBox. The DropDownList style keeps the user to listed entries.
		/// </summary>
		private System.Windows.Forms.ComboBox AccountDropDown;
		private System.Windows.Forms.RadioButton CompanyRadioButton;
		private System.Windows.Forms.RadioButton AccountRadioButton;
		private System.Windows.Forms.RadioButton AllRadioButton;
		private System.Windows.Forms.RadioButton GuestRadioButton;
		private System.Windows.Forms.GroupBox groupBox2;
		/// <summary>
		/// Filled only by loadRefundDropDown and disabled until Processed is chosen.
		/// </summary>
		private System.Windows.Forms.ComboBox RefundDropDown;
		private System.Windows.Forms.Button GenerateButton;
		private System.Windows.Forms.Button CloseButton;





		/// <summary>
		/// Lays out the dialog. Unprocessed and All start checked, and the date pickers and
		/// refund-type list start disabled. Each initial Checked value is set before its
		/// CheckedChanged handler is attached, so building the form runs none of those handlers.
		/// </summary>
		private void InitializeComponent()
		{
			this.StartDateTimePicker = new System.Windows.Forms.DateTimePicker();
			this.StartLabel = new System.Windows.Forms.Label();
			this.EndLabel = new System.Windows.Forms.Label();
			this.EndDateTimePicker = new System.Windows.Forms.DateTimePicker();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.reportNamelabel = new System.Windows.Forms.Label();
			this.radioUnProcessed = new System.Windows.Forms.RadioButton();
			this.groupBoxFilter = new System.Windows.Forms.GroupBox();
			this.radioProcessed = new System.Windows.Forms.RadioButton();
			this.EntityGroupBox = new System.Windows.Forms.GroupBox();
			this.AccountDropDown = new System.Windows.Forms.ComboBox();
			this.CompanyRadioButton = new System.Windows.Forms.RadioButton();
			this.AccountRadioButton = new System.Windows.Forms.RadioButton();
			this.AllRadioButton = new System.Windows.Forms.RadioButton();
			this.GuestRadioButton = new System.Windows.Forms.RadioButton();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.RefundDropDown = new System.Windows.Forms.ComboBox();
			this.GenerateButton = new System.Windows.Forms.Button();
			this.CloseButton = new System.Windows.Forms.Button();
			this.groupBox1.SuspendLayout();
			this.groupBoxFilter.SuspendLayout();
			this.EntityGroupBox.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// StartDateTimePicker
			// 
			this.StartDateTimePicker.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.StartDateTimePicker.Checked = false;
			this.StartDateTimePicker.CustomFormat = "dd MMMM yyyy";
			this.StartDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.StartDateTimePicker.Location = new System.Drawing.Point(85, 85);
			this.StartDateTimePicker.Name = "StartDateTimePicker";
			this.StartDateTimePicker.Size = new System.Drawing.Size(207, 20);
			this.StartDateTimePicker.TabIndex = 2;
			this.StartDateTimePicker.Enabled = false;
			// 
			// StartLabel
			// 
			this.StartLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.StartLabel.Location = new System.Drawing.Point(12, 85);
			this.StartLabel.Name = "StartLabel";
			this.StartLabel.Size = new System.Drawing.Size(67, 20);
			this.StartLabel.TabIndex = 1;
			this.StartLabel.Text = "Start Date :";
			this.StartLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// EndLabel
			// 
			this.EndLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.EndLabel.Location = new System.Drawing.Point(15, 111);
			this.EndLabel.Name = "EndLabel";
			this.EndLabel.Size = new System.Drawing.Size(64, 20);
			this.EndLabel.TabIndex = 3;
			this.EndLabel.Text = "End Date :";
			this.EndLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// EndDateTimePicker
			// 
			this.EndDateTimePicker.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.EndDateTimePicker.Checked = false;
			this.EndDateTimePicker.CustomFormat = "dd MMMM yyyy";
			this.EndDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.EndDateTimePicker.Location = new System.Drawing.Point(85, 111);
			this.EndDateTimePicker.Name = "EndDateTimePicker";
			this.EndDateTimePicker.Size = new System.Drawing.Size(207, 20);
			this.EndDateTimePicker.TabIndex = 4;
			this.EndDateTimePicker.Enabled = false;
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox1.Controls.Add(this.reportNamelabel);
			this.groupBox1.Location = new System.Drawing.Point(11, 20);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(281, 59);
			this.groupBox1.TabIndex = 5;
			this.groupBox1.TabStop = false;
			// 
			// reportNamelabel
			// 
			this.reportNamelabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.reportNamelabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
			this.reportNamelabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.reportNamelabel.Location = new System.Drawing.Point(12, 16);
			this.reportNamelabel.Name = "reportNamelabel";
			this.reportNamelabel.Size = new System.Drawing.Size(255, 36);
			this.reportNamelabel.TabIndex = 6;
			this.reportNamelabel.Text = "Refunds";
			this.reportNamelabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// radioUnProcessed
			// 
			this.radioUnProcessed.Checked = true;
			this.radioUnProcessed.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.radioUnProcessed.Location = new System.Drawing.Point(5, 15);
			this.radioUnProcessed.Name = "radioUnProcessed";
			this.radioUnProcessed.Size = new System.Drawing.Size(165, 20);
			this.radioUnProcessed.TabIndex = 8;
			this.radioUnProcessed.TabStop = true;
			this.radioUnProcessed.Text = "Unprocessed Refunds";
			this.radioUnProcessed.CheckedChanged += new System.EventHandler(radioUnProcessed_CheckedChanged);
			// 
			// groupBoxFilter
			// 
			this.groupBoxFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBoxFilter.Controls.Add(this.radioProcessed);
			this.groupBoxFilter.Controls.Add(this.radioUnProcessed);
			this.groupBoxFilter.Location = new System.Drawing.Point(61, 149);
			this.groupBoxFilter.Name = "groupBoxFilter";
			this.groupBoxFilter.Size = new System.Drawing.Size(231, 76);
			this.groupBoxFilter.TabIndex = 7;
			this.groupBoxFilter.TabStop = false;
			this.groupBoxFilter.Text = "Display:";
			// 
			// radioProcessed
			// 
			this.radioProcessed.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.radioProcessed.Location = new System.Drawing.Point(5, 41);
			this.radioProcessed.Name = "radioProcessed";
			this.radioProcessed.Size = new System.Drawing.Size(165, 20);
			this.radioProcessed.TabIndex = 9;
			this.radioProcessed.TabStop = true;
			this.radioProcessed.Text = "Processed Refunds";
			this.radioProcessed.CheckedChanged += new System.EventHandler(radioProcessed_CheckedChanged);
			// 
			// EntityGroupBox
			// 
			this.EntityGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.EntityGroupBox.Controls.Add(this.AccountDropDown);
			this.EntityGroupBox.Controls.Add(this.CompanyRadioButton);
			this.EntityGroupBox.Controls.Add(this.AccountRadioButton);
			this.EntityGroupBox.Controls.Add(this.AllRadioButton);
			this.EntityGroupBox.Controls.Add(this.GuestRadioButton);
			this.EntityGroupBox.Location = new System.Drawing.Point(11, 231);
			this.EntityGroupBox.Name = "EntityGroupBox";
			this.EntityGroupBox.Size = new System.Drawing.Size(281, 154);
			this.EntityGroupBox.TabIndex = 10;
			this.EntityGroupBox.TabStop = false;
			this.EntityGroupBox.Text = "Entity";
			// 
			// AccountDropDown
			// 
			this.AccountDropDown.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.AccountDropDown.FormattingEnabled = true;
			this.AccountDropDown.Location = new System.Drawing.Point(10, 120);
			this.AccountDropDown.Name = "AccountDropDown";
			this.AccountDropDown.Size = new System.Drawing.Size(202, 21);
			this.AccountDropDown.TabIndex = 11;
			this.AccountDropDown.SelectedIndexChanged += new System.EventHandler(AccountDropDown_SelectedIndexChanged);
			// 
			// CompanyRadioButton
			// 
			this.CompanyRadioButton.Location = new System.Drawing.Point(6, 70);
			this.CompanyRadioButton.Name = "CompanyRadioButton";
			this.CompanyRadioButton.Size = new System.Drawing.Size(115, 19);
			this.CompanyRadioButton.TabIndex = 12;
			this.CompanyRadioButton.Text = "Company";
			this.CompanyRadioButton.CheckedChanged += new System.EventHandler(CompanyRadioButton_CheckedChanged);
			// 
			// AccountRadioButton
			// 
			this.AccountRadioButton.Location = new System.Drawing.Point(6, 95);
			this.AccountRadioButton.Name = "AccountRadioButton";
			this.AccountRadioButton.Size = new System.Drawing.Size(115, 19);
			this.AccountRadioButton.TabIndex = 13;
			this.AccountRadioButton.Text = "Account";
			this.AccountRadioButton.CheckedChanged += new System.EventHandler(AccountRadioButton_CheckedChanged);
			// 
			// AllRadioButton
			// 
			this.AllRadioButton.Checked = true;
			this.AllRadioButton.Location = new System.Drawing.Point(6, 20);
			this.AllRadioButton.Name = "AllRadioButton";
			this.AllRadioButton.Size = new System.Drawing.Size(81, 19);
			this.AllRadioButton.TabIndex = 14;
			this.AllRadioButton.TabStop = true;
			this.AllRadioButton.Text = "All";
			this.AllRadioButton.CheckedChanged += new System.EventHandler(AllRadioButton_CheckedChanged);
			// 
			// GuestRadioButton
			// 
			this.GuestRadioButton.Location = new System.Drawing.Point(6, 45);
			this.GuestRadioButton.Name = "GuestRadioButton";
			this.GuestRadioButton.Size = new System.Drawing.Size(81, 19);
			this.GuestRadioButton.TabIndex = 15;
			this.GuestRadioButton.Text = "Guest";
			this.GuestRadioButton.CheckedChanged += new System.EventHandler(GuestRadioButton_CheckedChanged);
			// 
			// groupBox2
			// 
			this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox2.Controls.Add(this.RefundDropDown);
			this.groupBox2.Location = new System.Drawing.Point(11, 391);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(281, 57);
			this.groupBox2.TabIndex = 16;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Refund Type";
			// 
			// RefundDropDown
			// 
			this.RefundDropDown.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.RefundDropDown.Enabled = false;
			this.RefundDropDown.FormattingEnabled = true;
			this.RefundDropDown.Location = new System.Drawing.Point(16, 19);
			this.RefundDropDown.Name = "RefundDropDown";
			this.RefundDropDown.Size = new System.Drawing.Size(202, 21);
			this.RefundDropDown.TabIndex = 17;
			this.RefundDropDown.SelectedIndexChanged += new System.EventHandler(RefundDropDown_SelectedIndexChanged);
			// 
			// GenerateButton
			// 
			this.GenerateButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.GenerateButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.GenerateButton.Location = new System.Drawing.Point(126, 517);
			this.GenerateButton.Name = "GenerateButton";
			this.GenerateButton.Size = new System.Drawing.Size(80, 25);
			this.GenerateButton.TabIndex = 18;
			this.GenerateButton.Text = "Generate";
			this.GenerateButton.Click += new System.EventHandler(GenerateButton_Click);
			// 
			// CloseButton
			// 
			this.CloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.CloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CloseButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.CloseButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.CloseButton.Location = new System.Drawing.Point(212, 517);
			this.CloseButton.Name = "CloseButton";
			this.CloseButton.Size = new System.Drawing.Size(80, 25);
			this.CloseButton.TabIndex = 19;
			this.CloseButton.Text = "Close";
			this.CloseButton.Click += new System.EventHandler(CloseButton_Click);
			// 
			// SuhRefunds
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.ClientSize = new System.Drawing.Size(304, 554);
			this.Controls.Add(this.GenerateButton);
			this.Controls.Add(this.CloseButton);
			this.Controls.Add(this.EntityGroupBox);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.EndDateTimePicker);
			this.Controls.Add(this.EndLabel);
			this.Controls.Add(this.StartLabel);
			this.Controls.Add(this.StartDateTimePicker);
			this.Controls.Add(this.groupBoxFilter);
			this.Controls.Add(this.groupBox2);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SuhRefunds";
			this.Text = "Report";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.groupBox1.ResumeLayout(false);
			this.groupBoxFilter.ResumeLayout(false);
			this.EntityGroupBox.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
