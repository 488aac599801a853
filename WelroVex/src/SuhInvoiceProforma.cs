/*
 * Shows the uncancelled transactions of one folio, a group booking or a conference in a checkable
 * list, and turns the ticked rows into a proforma document. Each constructor sets the reservation
 * id, the bill account and the account flag, then calls initialise. initialise sets the heading
 * and calls loadTrans, which builds a query from those fields and the tick boxes, fills the list
 * and records the kind it chose in mType. The group and include-invoiced boxes call loadTrans
 * again. Each row's Tag holds a transaction id, which the documents and generate handlers use to
 * reload the ticked transactions and pass them on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using JalvaVel;
using BelraBex;
using static BelraBex.Enums;
using static BelraBex.Structs;
using DorraVan;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
	/// <summary>
	/// Summary description for SuhInvoiceProforma.
	/// </summary>
	public class SuhInvoiceProforma : FormTemplate
	{
		/// <summary>
		/// Reservation id set by every constructor. loadTrans reloads it, the folio filter compares
		/// transactions against it, and both output handlers load this reservation.
		/// </summary>
		private int mID = -1;
		private string mDescription = "";
		/// <summary>
		/// Stays -1 unless initialise runs in conference mode. The include-invoiced handler reloads
		/// with it when the last load was a conference.
		/// </summary>
		private int mConfID = -1;

		private BillAccount mBillAccount;
		/// <summary>
		/// True when the bill account has a positive AccountID. The query then keeps only
		/// transactions with an account, otherwise only those without one, unless the bill account
		/// supplies a contact or account id.
		/// </summary>
		private bool mIsAccount;
		/// <summary>
		/// Set only by the second constructor, to -1 when pAccID is not positive; the other
		/// constructors leave it at 0. Either value fails the positive test in the generate
		/// handler, so no account is loaded there.
		/// </summary>
		private int mAccID;

		/// <summary>
		/// Kind of list last loaded. It can differ from what the caller asked for, because
		/// loadTrans switches to group or reservation for group bookings.
		/// </summary>
		private proformaType mType = proformaType.reservation;

		private Label DescriptionLabel;
		private ColumnHeader columnHeader1;
		private ColumnHeader columnHeader2;
		private ColumnHeader columnHeader3;
		private ColumnHeader columnHeader4;
		private ColumnHeader columnHeader5;
		private Button CloseButton;
		private ListView TranListView;
		private CheckBox SelectAllCheckBox;
		private Button DocumentsButton;
		private ColumnHeader columnHeader6;
		private CheckBox GroupCheckBox;
		private CheckBox IncludeInvCheckBox;
		private CheckBox checkBoxUseGroupPax;
		private FennolioEmailDisplayButton GenerateCustomButton;
		// Required designer variable.
		private Container components;

		/// <summary>
		/// pConfResID drives the heading and the conference query, while pResID is kept as the
		/// reservation the documents are built for. The bill account is a fresh one and mIsAccount
		/// is false.
		/// </summary>
		public SuhInvoiceProforma(int pConfResID, int pResID)
		{
			// Required designer support.
			InitializeComponent();

			mID = pResID;
			mIsAccount = false;
			mBillAccount = new BillAccount();

			// For displaying the description
			initialise(pConfResID, true);
		}

		/// <summary>
		/// Shows all transactions for the reservation
		/// </summary>
		/// <param name="pResID">The reservaiton id</param>
		public SuhInvoiceProforma(int pResID, BillAccount pBillAccount, int pAccID = -1)
		{
			// Required designer support.
			InitializeComponent();

			mID = pResID;
			mBillAccount = pBillAccount;
			mIsAccount = mBillAccount.AccountID > 0;
			// Non-positive account ids are normalised to -1, so the generate handler's positive
			// test skips loading an account.
			mAccID = pAccID > 0 ? pAccID : -1;

			// For displaying the description
			initialise(pResID, false);			
		}

		/// <summary>
		/// Displays all transactions for the conference.
		/// </summary>
		/// <param name="pResID">The reservation id</param>
		/// <param name="pBillAccount">The billaccount to use</param>
		public SuhInvoiceProforma(int pResID, BillAccount pBillAccount, bool pIsConference)
		{
			// Required designer support.
			InitializeComponent();

			mID = pResID;
			mBillAccount = pBillAccount;
			// Unlike the second constructor, this one leaves mAccID at 0.
			mIsAccount = pBillAccount.AccountID > 0;

			// For displaying the description
			initialise(pResID, pIsConference);
		}

		/// <summary>
		/// Initialises the base object
		/// </summary>
		/// <param name="pID">The reservation id</param>
		/// <param name="pIsConference">Flag to say if the id is a conference reservationid</param>
		private void initialise(int pID, bool pIsConference)
		{
			// In conference mode pID is the conference id. In folio mode it is the reservation id,
			// and mIsAccount chooses whether the name comes from the payment responsibility or the
			// guest.
			if( pIsConference)
			{	// Conference
				mDescription = "Conference : " + pID.ToString() + " - " + SdlDB.DBServer.GetConferenceName(pID);
				mConfID = pID;

				loadTrans(pID, proformaType.conference);
			}
			else
			{	// Folio
				if( mIsAccount)
				{	// Loading for account
					mDescription = "Folio : " + pID.ToString() + " - " + SdlDB.DBServer.GetPaymentResponsibilityName(pID);
				}
				else
				{	// Loading for guest
					mDescription = "Folio : " + pID.ToString() + " - " + SdlDB.DBServer.GetGuestName(pID);
				}

				loadTrans(pID, proformaType.reservation);
			}

			DescriptionLabel.Text = mDescription;
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhInvoiceProforma));
            this.DescriptionLabel = new System.Windows.Forms.Label();
            this.TranListView = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.CloseButton = new System.Windows.Forms.Button();
            this.SelectAllCheckBox = new System.Windows.Forms.CheckBox();
            this.DocumentsButton = new System.Windows.Forms.Button();
            this.GroupCheckBox = new System.Windows.Forms.CheckBox();
            this.IncludeInvCheckBox = new System.Windows.Forms.CheckBox();
            this.checkBoxUseGroupPax = new System.Windows.Forms.CheckBox();
            this.GenerateCustomButton = new FennolioEmailDisplayButton();
            this.SuspendLayout();
            // 
            // DescriptionLabel
            // 
            resources.ApplyResources(this.DescriptionLabel, "DescriptionLabel");
            this.DescriptionLabel.Name = "DescriptionLabel";
            // 
            // TranListView
            // 
            this.TranListView.AllowColumnReorder = true;
            resources.ApplyResources(this.TranListView, "TranListView");
            this.TranListView.CheckBoxes = true;
            this.TranListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader6,
            this.columnHeader2,
            this.columnHeader3,
            this.columnHeader4,
            this.columnHeader5});
            this.TranListView.FullRowSelect = true;
            this.TranListView.GridLines = true;
            this.TranListView.Name = "TranListView";
            this.TranListView.UseCompatibleStateImageBehavior = false;
            this.TranListView.View = System.Windows.Forms.View.Details;
            this.TranListView.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.TranListView_ItemCheck);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // columnHeader6
            // 
            resources.ApplyResources(this.columnHeader6, "columnHeader6");
            // 
            // columnHeader2
            // 
            resources.ApplyResources(this.columnHeader2, "columnHeader2");
            // 
            // columnHeader3
            // 
            resources.ApplyResources(this.columnHeader3, "columnHeader3");
            // 
            // columnHeader4
            // 
            resources.ApplyResources(this.columnHeader4, "columnHeader4");
            // 
            // columnHeader5
            // 
            resources.ApplyResources(this.columnHeader5, "columnHeader5");
            // 
            // CloseButton
            // 
            resources.ApplyResources(this.CloseButton, "CloseButton");
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // SelectAllCheckBox
            // 
            resources.ApplyResources(this.SelectAllCheckBox, "SelectAllCheckBox");
            this.SelectAllCheckBox.Name = "SelectAllCheckBox";
            this.SelectAllCheckBox.CheckedChanged += new System.EventHandler(this.SelectAllCheckBox_CheckedChanged);
            // 
            // DocumentsButton
            // 
            resources.ApplyResources(this.DocumentsButton, "DocumentsButton");
            this.DocumentsButton.Name = "DocumentsButton";
            this.DocumentsButton.Click += new System.EventHandler(this.DocumentsButton_Click);
            // 
            // GroupCheckBox
            // 
            resources.ApplyResources(this.GroupCheckBox, "GroupCheckBox");
            this.GroupCheckBox.Name = "GroupCheckBox";
            this.GroupCheckBox.CheckedChanged += new System.EventHandler(this.GroupCheckBox_CheckedChanged);
            // 
            // IncludeInvCheckBox
            // 
            resources.ApplyResources(this.IncludeInvCheckBox, "IncludeInvCheckBox");
            this.IncludeInvCheckBox.Name = "IncludeInvCheckBox";
            this.IncludeInvCheckBox.CheckedChanged += new System.EventHandler(this.IncludeInvCheckBox_CheckedChanged);
            // 
            // checkBoxUseGroupPax
            // 
            this.checkBoxUseGroupPax.Checked = true;
            this.checkBoxUseGroupPax.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.checkBoxUseGroupPax, "checkBoxUseGroupPax");
            this.checkBoxUseGroupPax.Name = "checkBoxUseGroupPax";
            // 
            // GenerateCustomButton
            // 
            resources.ApplyResources(this.GenerateCustomButton, "GenerateCustomButton");
            this.GenerateCustomButton.BackColor = System.Drawing.SystemColors.Control;
            this.GenerateCustomButton.ButtonEnabled = true;
            this.GenerateCustomButton.ButtonText = "Generate Proforma";
            this.GenerateCustomButton.ForeColor = System.Drawing.Color.Black;
            this.GenerateCustomButton.Name = "GenerateCustomButton";
            this.GenerateCustomButton.RadioButton1Text = "Email";
            this.GenerateCustomButton.RadioButton2Text = "Display";
            this.GenerateCustomButton.evButtonClick += new FennolioEmailDisplayButton.delButtonClick(this.FennolioProformaEmailDisplayButton_evButtonClick);
            // 
            // SuhInvoiceProforma
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.GenerateCustomButton);
            this.Controls.Add(this.checkBoxUseGroupPax);
            this.Controls.Add(this.IncludeInvCheckBox);
            this.Controls.Add(this.GroupCheckBox);
            this.Controls.Add(this.DocumentsButton);
            this.Controls.Add(this.SelectAllCheckBox);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.TranListView);
            this.Controls.Add(this.DescriptionLabel);
            this.Name = "SuhInvoiceProforma";
            this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Loads up the transactions for the reservation
		/// </summary>
		private void loadTrans(int pID, proformaType pType)
		{
			// A non-positive id leaves the list and mType as they were.
			if( pID <= 0)
				return;

			decimal vAmount, vTax1;
			vAmount = vTax1 = 0;
			int vCnt = 0;
			string vSQL = "";

			// Get group
			int vGroupID = Convert.ToInt32(SdlDB.DBServer.IsGroupBooking(pID));

			// Handle group
			if (vGroupID > 0)
			{
				this.GroupCheckBox.Visible = true;
				this.checkBoxUseGroupPax.Checked = true;
				// When SelectAllCheckBox was ticked, setting it to false raises its handler, which
				// unticks the rows from the previous load before they are cleared below.
				SelectAllCheckBox.Checked = false;

				if (this.GroupCheckBox.Checked)
				{
					// The use-group-pax box appears only when this form's reservation is the group
					// id itself: mID 500 in group 500 shows it, while mID 501 in group 500 hides
					// it.
					this.checkBoxUseGroupPax.Visible = vGroupID == this.mID;
					pType = proformaType.group;
				}
				else
				{
					this.checkBoxUseGroupPax.Visible = false;
					pType = proformaType.reservation;
				}
			}
			else
			{
				this.GroupCheckBox.Visible = false;

				// A conference type survives only for bookings outside a group. The include-invoiced
				// box reloads a conference form as a conference; the other tick boxes pass reservation.
				if (pType != proformaType.conference)
				{
					pType = proformaType.reservation;
				}
			}

			mType = pType;

			// Create sql string
			switch (pType)
			{
				case proformaType.group:
					// Joins reservations to take every transaction whose reservation belongs to
					// the group. Only mIsAccount filters by account here; the bill account's ids
					// are not used.
					vSQL = "SELECT TransactionID,SdTransactions.AccountID,SdTransactions.ProductID,SdTransactions.PaymentTypeID,SdTransactions.ExpenseTypeID,SdTransactions.DateEffective,SdTransactions.Amount,Tax1,Tax2,Tax3,Tax4,Tax5,LevyID,SdTransactions.ReservationID FROM SdTransactions INNER JOIN SdReservations ON SdTransactions.ReservationID=SdReservations.ReservationID WHERE Group_ReservationID=" + vGroupID.ToString() + " AND SdTransactions.Cancel_TransactionID IS NULL";
					
					if( mIsAccount)
					{	// Account
						vSQL = vSQL + " AND SdTransactions.AccountID IS NOT NULL";
					}
					else
					{	// no account
						vSQL = vSQL + " AND SdTransactions.AccountID IS NULL";
					}

					if( !IncludeInvCheckBox.Checked)
					{	// Exclude those that are on invoices
						// Excludes transactions that sit on a non-cancelled invoice. Transactions
						// found only on cancelled invoices stay listed.
						vSQL = vSQL + " AND SdTransactions.TransactionID NOT IN(SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + SdlDB.SQLBoolean(false) + ")";
					}
					break;
				case proformaType.reservation:
					vSQL = "SELECT TransactionID,AccountID,ProductID,PaymentTypeID,ExpenseTypeID,DateEffective,Amount,Tax1,Tax2,Tax3,Tax4,Tax5,LevyID,SdTransactions.ReservationID FROM SdTransactions WHERE Cancel_TransactionID IS NULL";
					// Handle reservation where we have an account id or guest id to use to get the transactions
					if( mBillAccount.ContactID > 0 || mBillAccount.AccountID > 0)
					{
						// ContactID takes precedence over AccountID: with ContactID 12 and
						// AccountID 5 the filter is only ContactID=12.
						if( mBillAccount.ContactID > 0)
						{
							vSQL = vSQL + " AND ContactID=" + SdlDB.SQLSetIdStr(mBillAccount.ContactID);
						}
						else
						{
							vSQL = vSQL + " AND AccountID=" + SdlDB.SQLSetIdStr(mBillAccount.AccountID);
						}
					}
					else if( mIsAccount)
					{	// Account
						vSQL = vSQL + " AND AccountID IS NOT NULL";
					}
					else
					{	// no account
						vSQL = vSQL + " AND AccountID IS NULL";
					}
					// The reservation filter is appended after the billing filter, so only this
					// folio's rows are returned.
					vSQL = vSQL + " AND ReservationID=" + pID.ToString();

					if( !IncludeInvCheckBox.Checked)
					{	// Exclude those that are on invoices
						vSQL = vSQL + " AND SdTransactions.TransactionID NOT IN(SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + SdlDB.SQLBoolean(false) + ")";
					}
					break;
				case proformaType.conference:
					// Matches on Conf_ReservationID with no reservation filter, so rows from any
					// reservation of the conference can be listed.
					vSQL = "SELECT TransactionID,SdTransactions.AccountID,SdTransactions.ProductID,SdTransactions.PaymentTypeID,SdTransactions.ExpenseTypeID,SdTransactions.DateEffective,SdTransactions.Amount,Tax1,Tax2,Tax3,Tax4,Tax5,LevyID,SdTransactions.ReservationID FROM SdTransactions WHERE Conf_ReservationID=" + pID.ToString() + " AND SdTransactions.Cancel_TransactionID IS NULL";
					// Handle reservation where we have an account id or guest id to use to get the transactions
					if( mBillAccount.ContactID > 0 || mBillAccount.AccountID > 0)
					{
						if( mBillAccount.ContactID > 0)
						{
							vSQL = vSQL + " AND ContactID=" + SdlDB.SQLSetIdStr(mBillAccount.ContactID);
						}
						else
						{
							vSQL = vSQL + " AND AccountID=" + SdlDB.SQLSetIdStr(mBillAccount.AccountID);
						}
					}
					else if( mIsAccount)
					{	// Account
						vSQL = vSQL + " AND AccountID IS NOT NULL";
					}
					else
					{	// no account
						vSQL = vSQL + " AND AccountID IS NULL";
					}

					if( !IncludeInvCheckBox.Checked)
					{	// Exclude those that are on invoices
						vSQL = vSQL + " AND SdTransactions.TransactionID NOT IN(SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + SdlDB.SQLBoolean(false) + ")";
					}
					break;
			}

			try
			{
				// Columns are read by position below, so the indexes depend on the SELECT order: 0
				// transaction, 2 product, 3 payment type, 4 expense type, 5 date, 6 amount, 7
				// Tax1, 12 levy, 13 reservation.
				DataTable vTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(vSQL));

				TranListView.BeginUpdate();
				// BeginUpdate holds repainting while the list is cleared and refilled.
				TranListView.Items.Clear();

				foreach(DataRow oneRow in vTable.Rows)
				{
					vAmount = SdlDB.SQLGetDecimal(oneRow[6]);
					vTax1 = SdlDB.SQLGetDecimal(oneRow[7]);

					// vCnt only counts rows and is passed as the image index.
					ListViewItem vItem = new ListViewItem(SdlDB.SQLGetDateTime(oneRow[5]).ToString("dd MMMM yy"),vCnt);		// Add item
					vItem.SubItems.Add(SdlDB.SQLGetId(oneRow[13]).ToString());

					// Products.
					if( SdlDB.SQLGetId(oneRow[2]) != -1)
					{
						// The first id that is not -1 decides the row kind, checked in the order
						// product, payment type, levy, expense. Products and levies are shown
						// green, payments blue and expenses orange.
						vItem.SubItems.Add(SdlCache.GetProductName(System.Convert.ToInt32(oneRow[2])));
						vItem.SubItems.Add(SdlCache.GetProductDescription(System.Convert.ToInt32(oneRow[2])));
						vItem.ForeColor = Color.Green;
					}
					// Payment Types
					else if( SdlDB.SQLGetId(oneRow[3]) != -1)
					{
						vItem.SubItems.Add(SdlCache.GetPaymentTypeName(System.Convert.ToInt32(oneRow[3])));
						vItem.SubItems.Add(SdlCache.GetPaymentTypeDescription(System.Convert.ToInt32(oneRow[3])));
						vItem.ForeColor= Color.Blue;
					}
					// Levies
					else if( SdlDB.SQLGetId(oneRow[12]) != -1)
					{
						vItem.SubItems.Add(SdlCache.GetLevyName(System.Convert.ToInt32(oneRow[12])));
						vItem.SubItems.Add(SdlCache.GetLevyDescription(System.Convert.ToInt32(oneRow[12])));
						vItem.ForeColor= Color.Green;
					}
					// Expenses
					else if( SdlDB.SQLGetId(oneRow[4]) != -1)
					{
						vItem.SubItems.Add(SdlCache.GetExpenseTypeName(System.Convert.ToInt32(oneRow[4])));
						vItem.SubItems.Add(SdlCache.GetExpenseTypeDescription(System.Convert.ToInt32(oneRow[4])));
						vItem.ForeColor= Color.Orange;
					}
	
					// Amounts show two decimals, so 12.5 becomes 12.50.
					vItem.SubItems.Add(vAmount.ToString("0.00"));
					vItem.SubItems.Add(vTax1.ToString("0.00"));
					// The transaction id stored in Tag is what the handlers later use to reload
					// each ticked row.
					vItem.Tag = SdlDB.SQLGetId(oneRow[0]);

					TranListView.Items.Add(vItem);

					vCnt++;
				}

				TranListView.EndUpdate();
			}
			catch(Exception e)
			{
				// Rethrows with the same message and the original as the inner exception.
				throw new Exception(e.Message, e);
			}
		}

		private void CloseButton_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		private void SelectAllCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			if( TranListView.Items.Count > 0)
			{
				if( this.SelectAllCheckBox.Checked)
				{
					for(int i=0; i<TranListView.Items.Count; i++)
					{
						// Each Checked change also raises ItemCheck, which sets the button states
						// too. An empty list leaves the buttons as they are.
						TranListView.Items[i].Checked = true;
						this.DocumentsButton.Enabled = true;
						this.GenerateCustomButton.Enabled = true;
					}
				}
				else
				{
					for(int i=0; i<TranListView.Items.Count; i++)
					{
						TranListView.Items[i].Checked = false;
						this.DocumentsButton.Enabled = false;
						this.GenerateCustomButton.Enabled = false;
					}
				}
			}
		}

		private void GenerateCustomButton_Click(object sender, EventArgs e)
		{
		}

		// Add the transaction id to the transaction id array
		private void addTran2Arr(int tranID, ref SdhTransaction[] tranArr)
		{
			// Load tran
			SdhTransaction vTran = SdlDB.DBServer.LoadTransaction(default(TransactionTypes));
			// Creates a fresh transaction object, then fills it from the database by id.
			SdlDB.DBServer.LoadTransaction1(ref vTran, tranID);

			// Array empty so just add tran
			if (tranArr == null)
			{
				tranArr = new SdhTransaction[1];
				addVals(vTran, ref tranArr[0]);
				return;
			}
			else
			{
				bool vFound = false;

				// Loop through array, if transaction of type already exists in array then add to exisiting array
				foreach(SdhTransaction oneTran in tranArr)
				{
					// The match key follows the precedence product, levy, expense, then payment
					// type. Example: an entry for product 7 with amount 100 and Tax1 15, merged
					// with a new product 7 transaction of 50 and 7.5, becomes 150 and 22.5.
					if( vTran.ProductID > 0)
					{	// Product
						if( vTran.ProductID != oneTran.ProductID)
							continue;

						oneTran.Amount = oneTran.Amount + vTran.Amount;
						oneTran.Tax1 = oneTran.Tax1 + vTran.Tax1;
						vFound = true;
						break;
					}
					else if( vTran.LevyID > 0)
					{	// Levy
						if( vTran.LevyID != oneTran.LevyID)
							continue;

						oneTran.Amount = oneTran.Amount + vTran.Amount;
						oneTran.Tax1 = oneTran.Tax1 + vTran.Tax1;
						vFound = true;
						break;
					}
					else if( vTran.ExpenseTypeID > 0)
					{	// Expense
						if( vTran.ExpenseTypeID != oneTran.ExpenseTypeID)
							continue;

						oneTran.Amount = oneTran.Amount + vTran.Amount;
						oneTran.Tax1 = oneTran.Tax1 + vTran.Tax1;
						vFound = true;
						break;
					}
					else if( vTran.PaymentTypeID > 0)
					{	// Payment type
						if( vTran.PaymentTypeID != oneTran.PaymentTypeID)
							continue;

						oneTran.Amount = oneTran.Amount + vTran.Amount;
						oneTran.Tax1 = oneTran.Tax1 + vTran.Tax1;
						vFound = true;
						break;
					}
				}

				// Not found so create new array and add elements to it including this transaction
				if( !vFound)
				{	// Not found so add to array
					// With no match the array grows by one. Existing entries keep their order and
					// the new transaction is copied into the last slot.
					SdhTransaction[] vTemp = new SdhTransaction[tranArr.Length + 1];

					// Build element array
					for(int i=0; i<tranArr.Length; i++)
					{
						vTemp[i] = tranArr[i];
					}

					// Add value to last element of array
					addVals(vTran, ref vTemp[tranArr.Length]);

					// Assign to array
					if( vTemp != null)
						tranArr = vTemp;
				}
			}
		}

		// Add the struct from the passed transaction to the passed tranArr
		private void addVals(SdhTransaction tran, ref SdhTransaction tranArr)
		{
			// A new object receives only the ids, Amount, Tax1 and Comments, so later summing into
			// it does not alter the loaded transaction.
			tranArr = SdlDB.DBServer.LoadTransaction(default(TransactionTypes));
			tranArr.ProductID = tran.ProductID;
			tranArr.PaymentTypeID = tran.PaymentTypeID;
			tranArr.ExpenseTypeID = tran.ExpenseTypeID;
			tranArr.LevyID = tran.LevyID;
			tranArr.Amount = tran.Amount;
			tranArr.Tax1 = tran.Tax1;
			tranArr.Comments = tran.Comments;
		}

		private void ShowCommCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			// Passes reservation, but loadTrans still switches to group when the booking is a
			// group and the group box is ticked.
			loadTrans(mID, proformaType.reservation);
		}

		private void TranListView_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			// Items were checked
			if( e.NewValue == CheckState.Checked)
			{
				DocumentsButton.Enabled = true;
				GenerateCustomButton.Enabled = true;
			}
			// Only one item checked and being unchecked
			else if( e.NewValue == CheckState.Unchecked && TranListView.CheckedItems.Count == 1)
			{
				// ItemCheck fires before the state changes, so CheckedItems still counts the row
				// being unticked. A count of 1 therefore means the last ticked row is going.
				DocumentsButton.Enabled = false;
				GenerateCustomButton.Enabled = false;
			}
		}

		#region Button Events

		/// <summary>
		/// Kinds of list loadTrans can build; the chosen kind is stored in mType.
		/// </summary>
		private enum proformaType
		{
			group,
			reservation,
			conference
		}

		private void DocumentsButton_Click(object sender, EventArgs e)
		{
			// Display wait
			Cursor vOldCursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;

			List<SdhTransaction> vAll = null;
			SdhTransaction vTran = null;
			List<SdhTransaction> vFilter = null;

			// With nothing ticked, no dialog opens and only the cursor is reset.
			if( TranListView.CheckedItems.Count > 0)
			{	// Load up the array with selected transactions
				vAll = new List<SdhTransaction>();
				for (int j = 0; j < TranListView.CheckedItems.Count; j++)
				{
					if (TranListView.CheckedItems[j].Tag != null)
					{
						vTran = SdlDB.DBServer.LoadTransaction(default(TransactionTypes));
						// Rows without a Tag are skipped, and only transactions that load are
						// kept.
						if( SdlDB.DBServer.LoadTransaction1(ref vTran, (int)TranListView.CheckedItems[j].Tag))
						{
							vAll.Add(vTran);
						}
					}
				}

				// Load up filtered array
				if (vAll != null)
				{
					// Unless the group box is ticked, rows from other reservations are dropped, so
					// a conference list yields only this reservation's transactions.
					filterTransStruct(vAll, ref vFilter, this.GroupCheckBox.Checked);
					if( vFilter != null)
					{	// Found values to filter so display form
						// The document is built for reservation mID and its contact, whatever id
						// the list was loaded from.
						SdhReservation vRes = SdlDB.DBServer.LoadReservation1(mID);

						FennolioWordApplication vProforma = new FennolioWordApplication(vRes, vRes.ContactID, vFilter, null, WaitListTypeConsts.Reservation);
						vProforma.ShowDialog(this);
					}
				}
			}

			// Reset cursor
			Cursor.Current = vOldCursor;
		}

		/// <summary>
		/// Copies transactions into newArray through SdlCache.AddTranToTranArray. With forGroup
		/// false, only transactions whose ReservationID equals mID pass. newArray stays null when
		/// nothing passes, and the caller uses that to skip the dialog.
		/// </summary>
		private void filterTransStruct(List<SdhTransaction> oldArray, ref List<SdhTransaction> newArray, bool forGroup)
		{
			if (oldArray != null)
			{
				// Loop through transactions
				for (int i = 0; i < oldArray.Count; i++)
				{
					// Individual folios
					if (forGroup == false)
					{
						if (oldArray[i].ReservationID == this.mID)
						{
							SdlCache.AddTranToTranArray(oldArray[i], ref newArray);
						}
					}
					else
					{
						SdlCache.AddTranToTranArray(oldArray[i], ref newArray);
					}
				}		
			}
		}

		private void GroupCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			// Always passes reservation; loadTrans picks group from the box state.
			loadTrans(mID, proformaType.reservation);
		}

		private void IncludeInvCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			// Reloads the same kind as before: the conference id for a conference list, otherwise
			// mID, which loadTrans may again turn into a group list.
			if (mType == proformaType.conference)
				loadTrans(mConfID, proformaType.conference);
			else
				loadTrans(mID, proformaType.reservation);
		}

		#endregion Button Events

		/// <summary>
		/// Handles the generate button, and email is passed straight to the invoice builder. A
		/// failed permission check returns before the cursor is changed.
		/// </summary>
		private void FennolioProformaEmailDisplayButton_evButtonClick(bool email)
		{
			// Check permissions
			if (!SdlCache.ActiveUserMayExecute(815, this)) return;

			// Display wait
			Cursor vOldCursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;

			List<SdhTransaction> vAll = null;
			SdhTransaction vTran = null;

			if( TranListView.CheckedItems.Count > 0)
			{	// Load up the array with selected transactions
				vAll = new List<SdhTransaction>();
				for (int j = 0; j < TranListView.CheckedItems.Count; j++)
				{
					if (TranListView.CheckedItems[j].Tag != null)
					{
						vTran = null;
						// Unlike the documents handler, no reservation filter is applied here, so
						// every ticked transaction that loads is sent.
						if( SdlDB.DBServer.LoadTransaction1(ref vTran, (int)TranListView.CheckedItems[j].Tag))
						{
							vAll.Add(vTran);
						}
					}
				}

				if (vAll != null)
				{
						SdhReservation vRes = SdlDB.DBServer.LoadReservation1(mID);

						List<SdhReservation> vGroupReservations = null;
						// Group reservations are fetched by the reservation's
						// GroupReservationFolio only when the last load was a group list;
						// otherwise null is passed.
						if (this.mType == proformaType.group)
						{
							vGroupReservations = SdlDB.DBServer.GetGroupReservations(vRes.GroupReservationFolio);
						}

						// An account is loaded only when the second constructor received a
						// positive account id.
						SdlAccount vAccount = this.mAccID > 0 ? SdlDB.DBServer.LoadAccount(mAccID) : null;

						// The invoice is built as a proforma carrying the use-group-pax box state.
						// No further call is made on the object here.
						FennolioWordInvoiceClass vInvoice = new 
							FennolioWordInvoiceClass(-1, true, false, vRes, vRes.ContactID, vAccount, vAll, vGroupReservations, 
							InvoiceTypeConsts.Proforma, email, this.checkBoxUseGroupPax.Checked);
				}
			}

			// Reset cursor
			Cursor.Current = vOldCursor;
		}
	}
}
