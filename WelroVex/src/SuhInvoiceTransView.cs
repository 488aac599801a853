/*
 * Shows the transactions of one invoice in a list: either the invoice's own transactions or, when
 * the allocations checkbox is ticked, the allocation rows read from the database for that invoice.
 * The constructor totals the non-cancelled amounts into the balance label and fills the list
 * through loadTrans, which the checkbox and both allocation actions call again after they change
 * data. Selecting rows enables the open-reservation and allocation buttons. mSelectedFolio is
 * shared by loadTrans, the selection handler and the open button. Two static events pass a
 * reservation ID or a form name to whatever code has subscribed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace WelroVex
{
	public class SuhInvoiceTransView : JalvaVel.FormTemplate
	{
		/// <summary>
		/// Raised by OpenResButton_Click with the chosen reservation ID. Because the event is
		/// static, every subscriber receives it whichever view raised it.
		/// </summary>
		public delegate void OpenResFunc(int reservationID);
		public static event OpenResFunc callerOpenResFunc;

		/// <summary>
		/// Raised with mFormName after a removal that left no blocked rows, and only when that name
		/// is non-empty.
		/// </summary>
		public delegate void RefreshFunc(string pFormName);
		public static event RefreshFunc refreshFunc;

		BelraBex.SdhInvoice	mInvoice;
		
		private System.Windows.Forms.ListView TranListView;
		private System.Windows.Forms.Button OpenResButton;
		private System.Windows.Forms.Button CloseButton;
		private ColumnHeader columnHeader1;
		private ColumnHeader columnHeader2;
		private ColumnHeader columnHeader3;
		private ColumnHeader columnHeader4;
		private ColumnHeader columnHeader5;
		private CheckBox checkBoxShowAllocations;
		private Button buttonChangeAllocDate;
		private Button buttonRemoveAlloc;
		/// <summary>
		/// Applied to rows whose transaction ID appears in mTrans.
		/// </summary>
		private Font mFontBold = new Font(FontFamily.GenericMonospace, 11, FontStyle.Bold);
        /// <summary>
        /// A value of zero or less means no reservation. loadTrans keeps the first reservation ID
        /// it meets, and the selection handler resets this to -1 before reading the selected row.
        /// </summary>
        int mSelectedFolio = -1;
        String mFormName = String.Empty;
        FennolioEmailDisplayButton FennolioEmailDisplayButton;
        private Label BalanceLabel;
        private Label TotalSelectedLabel;

		/// <summary>
		/// Transactions to highlight in bold. Null or empty highlights nothing.
		/// </summary>
		List<BelraBex.Structs.AccountingTransStruct> mTrans;

		private System.ComponentModel.Container components;

		public SuhInvoiceTransView(BelraBex.SdhInvoice pInvoice, List<BelraBex.Structs.AccountingTransStruct> pTrans = null, String pFormName = "")
		{
			InitializeComponent();

            FennolioEmailDisplayButton.initialise(false, false);
		    FennolioEmailDisplayButton.evButtonClick += showInvoice;

			mInvoice = pInvoice;
			mFormName = pFormName;
			// Cancelled transactions are left out: amounts 100, -40 and a cancelled 25 give
			// "60.00", which is appended to the label's existing text.
			decimal totBalance = 0;
			for (int i = 0; i < pInvoice.Transactions.Count; i++)
			{
				if (!pInvoice.Transactions[i].IsCancelled)
				{
					totBalance += pInvoice.Transactions[i].Amount;
				}
			}
			BalanceLabel.Text += " " + totBalance.ToString("0.00");
			//Show Allocations option is only visible for noncancelled.
			checkBoxShowAllocations.Visible = !mInvoice.IsCancelled;
			mTrans = pTrans;
            loadTrans();

		    // The allocation buttons start disabled unless rows are already selected;
		    // TranListView_SelectedIndexChanged re-evaluates them on each selection change.
		    buttonChangeAllocDate.Enabled = buttonRemoveAlloc.Enabled = TranListView.SelectedItems != null && TranListView.SelectedItems.Count > 0;
			this.Text = this.Text + " #" + pInvoice.InvoiceID;
		}

        void showInvoice(bool email)
        {
            
            // Returns without reproducing the invoice when the active user fails this permission
            // check.
            if (!JalvaVel.SdlCache.ActiveUserMayExecute(812, this))
            {
                return;
            }
            SuhInvoices.ReproduceInvoice(false, mInvoice.InvoiceID);
        }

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

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
		    System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhInvoiceTransView));
            this.TranListView = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.CloseButton = new System.Windows.Forms.Button();
            this.OpenResButton = new System.Windows.Forms.Button();
            this.checkBoxShowAllocations = new System.Windows.Forms.CheckBox();
            this.buttonChangeAllocDate = new System.Windows.Forms.Button();
            this.buttonRemoveAlloc = new System.Windows.Forms.Button();
            this.BalanceLabel = new System.Windows.Forms.Label();
            this.TotalSelectedLabel = new System.Windows.Forms.Label();
            this.FennolioEmailDisplayButton = new WelroVex.FennolioEmailDisplayButton();
            this.SuspendLayout();
            // 
            // TranListView
            // 
            this.TranListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3,
            this.columnHeader4,
            this.columnHeader5});
            this.TranListView.FullRowSelect = true;
            this.TranListView.GridLines = true;
            resources.ApplyResources(this.TranListView, "TranListView");
            this.TranListView.Name = "TranListView";
            this.TranListView.UseCompatibleStateImageBehavior = false;
            this.TranListView.View = System.Windows.Forms.View.Details;
            this.TranListView.SelectedIndexChanged += new System.EventHandler(this.TranListView_SelectedIndexChanged);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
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
            // OpenResButton
            // 
            resources.ApplyResources(this.OpenResButton, "OpenResButton");
            this.OpenResButton.Name = "OpenResButton";
            this.OpenResButton.Click += new System.EventHandler(this.OpenResButton_Click);
            // 
            // checkBoxShowAllocations
            // 
            resources.ApplyResources(this.checkBoxShowAllocations, "checkBoxShowAllocations");
            this.checkBoxShowAllocations.Name = "checkBoxShowAllocations";
            this.checkBoxShowAllocations.UseVisualStyleBackColor = true;
            this.checkBoxShowAllocations.CheckedChanged += new System.EventHandler(this.checkBoxShowAllocations_CheckedChanged);
            // 
            // buttonChangeAllocDate
            // 
            resources.ApplyResources(this.buttonChangeAllocDate, "buttonChangeAllocDate");
            this.buttonChangeAllocDate.Name = "buttonChangeAllocDate";
            this.buttonChangeAllocDate.UseVisualStyleBackColor = true;
            this.buttonChangeAllocDate.Click += new System.EventHandler(this.buttonChangeAllocDate_Click);
            // 
            // buttonRemoveAlloc
            // 
            resources.ApplyResources(this.buttonRemoveAlloc, "buttonRemoveAlloc");
            this.buttonRemoveAlloc.Name = "buttonRemoveAlloc";
            this.buttonRemoveAlloc.UseVisualStyleBackColor = true;
            this.buttonRemoveAlloc.Click += new System.EventHandler(this.buttonRemoveAlloc_Click);
            // 
            // BalanceLabel
            // 
            resources.ApplyResources(this.BalanceLabel, "BalanceLabel");
            this.BalanceLabel.Name = "BalanceLabel";
            // 
            // TotalSelectedLabel
            // 
            resources.ApplyResources(this.TotalSelectedLabel, "TotalSelectedLabel");
            this.TotalSelectedLabel.Name = "TotalSelectedLabel";
            // 
            // FennolioEmailDisplayButton
            // 
            resources.ApplyResources(this.FennolioEmailDisplayButton, "FennolioEmailDisplayButton");
            this.FennolioEmailDisplayButton.ButtonEnabled = true;
            this.FennolioEmailDisplayButton.ButtonText = "Re-Produce Invoice";
            this.FennolioEmailDisplayButton.Name = "FennolioEmailDisplayButton";
            this.FennolioEmailDisplayButton.RadioButton1Text = "Email";
            this.FennolioEmailDisplayButton.RadioButton2Text = "Display";
            // 
            // SuhInvoiceTransView
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.BalanceLabel);
            this.Controls.Add(this.TotalSelectedLabel);
            this.Controls.Add(this.FennolioEmailDisplayButton);
            this.Controls.Add(this.buttonRemoveAlloc);
            this.Controls.Add(this.buttonChangeAllocDate);
            this.Controls.Add(this.checkBoxShowAllocations);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.OpenResButton);
            this.Controls.Add(this.TranListView);
            this.Name = "SuhInvoiceTransView";
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Nothing is cleared or loaded when the invoice has no transaction list, even in
		/// allocation mode. BeginUpdate and EndUpdate keep the list from repainting while it is
		/// rebuilt.
		/// </summary>
		void loadTrans()
		{
			if (mInvoice.Transactions != null)
			{
				int lSelectedCount = 0;
				TranListView.BeginUpdate();
				TranListView.Items.Clear();
				if (checkBoxShowAllocations.Checked)
				{
					// Each allocation row loads its full transaction from the database, so the
					// comments, reservation, account and colour come from the transaction, while
					// the date and amount come from the allocation.
					List<AllocDetail> lAllocations = getAllocations();
					
					foreach(AllocDetail lTran in lAllocations)
					{
						BelraBex.SdhTransaction i = new BelraBex.SdhTransaction();

						JalvaVel.SdlDB.DBServer.LoadTransaction1(ref i, lTran.TransactionID);
						// mSelectedFolio is not reset here, so a value from an earlier load or
						// selection carries into this pass. With reservations 15, 15 and 22, it
						// stays at 15 and the button is disabled when 22 is reached.
						if (mSelectedFolio <= 0)
						{
							mSelectedFolio = i.ReservationID;
						}
						else if (mSelectedFolio != i.ReservationID)
                        {
                            OpenResButton.Enabled = false;
                        }
						ListViewItem lItem = new ListViewItem(lTran.DateCreated.ToString("dd MMMM yy"));
						lItem.SubItems.Add(i.Comments);
						lItem.SubItems.Add(i.ReservationID.ToString());
                        lItem.SubItems.Add(i.AccountID > 0 ? JalvaVel.SdlDB.DBServer.GetAccountName(i.AccountID) : "Guest");
						lItem.SubItems.Add(lTran.Amount.ToString("0.00"));
						// The allocation buttons cast Tag back to AllocDetail, and only rows from
						// this branch carry one.
						lItem.Tag = lTran;
                        // Payment takes precedence: a row with both a payment type and an expense
                        // type is shown blue.
                        if (i.PaymentTypeID > 0)
                        {
                            lItem.ForeColor = Color.Blue;
                        }
                        else if (i.ExpenseTypeID > 0)
                        {
                            lItem.ForeColor = Color.Orange;
                        }
                        else
                        {
                            lItem.ForeColor = Color.DarkGreen;
                        }
                        TranListView.Items.Add(lItem);
					}
				}
				else
				{
					foreach(BelraBex.SdhTransaction lTran in mInvoice.Transactions)
					{
						if (mSelectedFolio <= 0)
						{
							mSelectedFolio = lTran.ReservationID;
						}
						else if (mSelectedFolio != lTran.ReservationID)
                        {
                            OpenResButton.Enabled = false;
                        }
						ListViewItem item = new ListViewItem(lTran.DateEffective.ToString("dd MMMM yy"),TranListView.Items.Count);
						item.SubItems.Add(lTran.Comments);
						item.SubItems.Add(lTran.ReservationID.ToString());
                        item.SubItems.Add(lTran.AccountID > 0 ? JalvaVel.SdlDB.DBServer.GetAccountName(lTran.AccountID) : "Guest");
						item.SubItems.Add(lTran.Amount.ToString("0.00"));
                        if (lTran.PaymentTypeID > 0)
                        {
                            item.ForeColor = Color.Blue;
                        }
                        else if (lTran.ExpenseTypeID > 0)
                        {
                            item.ForeColor = Color.Orange;
                        }
                        else
                        {
                            item.ForeColor = Color.DarkGreen;
                        }
						// Each match in mTrans counts separately, so a duplicate ID in that list
						// adds two to the selected total.
						if (mTrans != null && mTrans.Count >0)
						{
							for(int t = 0; t< mTrans.Count; t++)
							{
								if (mTrans[t].TransactionID == lTran.TransactionID)
								{
									item.Font = mFontBold;
									lSelectedCount++;
								}
							}
						}
						TranListView.Items.Add(item);
					}
				}
                 
				// loadTrans can disable the open button but never re-enables it; only the
				// selection handler does that.
				if (mSelectedFolio <= 0)
				{
				    OpenResButton.Enabled = false;
				}
				
				// Only the invoice-transaction branch increments the count, so allocation mode
				// hides this label. No code here shows it again.
				if (lSelectedCount>0)
				{
					TotalSelectedLabel.Text = "Total Selected : " + lSelectedCount;
				}
				else
				{
					TotalSelectedLabel.Visible = false;
				}
				TranListView.EndUpdate();
			}
		}

		/// <summary>
		/// One row of the allocation query. Description holds the transaction's comments, or an
		/// empty string when those are null.
		/// </summary>
		private struct AllocDetail
		{
			public decimal Amount;
			public int TransactionID;
			public int ExpenseTypeID;
			public DateTime DateCreated;
			public string Description;
		}

		List<AllocDetail> getAllocations()
		{
			List<AllocDetail> lAllocations = new List<AllocDetail>();
			// The column order matches row[0] to row[4] below. Only non-cancelled, allocated rows
			// of this invoice are returned, and the comments and expense type are looked up per
			// row from SdTransactions.
			string s = "SELECT TransactionID, Amount, DateCreated, " +
                        "(SELECT ISNULL(Comments,'') FROM SdTransactions (NOLOCK) WHERE SdTransactions.TransactionID = SxInvoiceTransaction.TransactionID), " +
                        "(SELECT ExpenseTypeID FROM SdTransactions (NOLOCK) WHERE SdTransactions.TransactionID = SxInvoiceTransaction.TransactionID) " +
                        "FROM SxInvoiceTransaction with(NoLock) where InvoiceID =" + mInvoice.InvoiceID + " AND IsCancelled=" + JalvaVel.SdlDB.SQLBoolean(false) + " AND IsAllocated =" + JalvaVel.SdlDB.SQLBoolean(true);
			DataTable dtb = JalvaVel.SdlDB.GetDataSetTable(JalvaVel.SdlDB.DBServer.GetDataSet1(s));
			foreach (DataRow row in dtb.Rows)
			{
				AllocDetail lDet = new AllocDetail()
				{
					TransactionID = JalvaVel.SdlDB.SQLGetId(row[0]),
					Amount = JalvaVel.SdlDB.SQLGetDecimal(row[1]),
					DateCreated = JalvaVel.SdlDB.SQLGetDateTime(row[2]),
					Description = JalvaVel.SdlDB.SQLGetString(row[3]),
					ExpenseTypeID = JalvaVel.SdlDB.SQLGetId(row[4])
				};
				lAllocations.Add(lDet);
			}
			return lAllocations;
		}

		private void CloseButton_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		private void OpenResButton_Click(object sender, EventArgs e)
		{
			// Does nothing when no reservation has been found or nothing is subscribed.
			if (mSelectedFolio>0)
			{
				if (callerOpenResFunc != null)
				{
					callerOpenResFunc(mSelectedFolio);
				}
			}
		}

		private void checkBoxShowAllocations_CheckedChanged(object sender, EventArgs e)
		{
			// The allocation buttons are shown only in allocation mode, where rows carry the
			// AllocDetail tags those buttons need.
			if (checkBoxShowAllocations.Checked)
			{
                buttonChangeAllocDate.Visible = buttonRemoveAlloc.Visible = true;
			}
			else
			{
                buttonChangeAllocDate.Visible = buttonRemoveAlloc.Visible = false;
			}

			loadTrans();
		}

		private void TranListView_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
                buttonChangeAllocDate.Enabled = buttonRemoveAlloc.Enabled = TranListView.SelectedItems != null && TranListView.SelectedItems.Count > 0;
                mSelectedFolio = -1;
                // SubItems[2] is the reservation column, since the item text is SubItems[0] and
                // the comments are SubItems[1]. This needs exactly one selected row and a
                // subscriber: "15" enables the button, "0" disables it, and a multi-row selection
                // leaves -1 and disables it.
                if (TranListView.SelectedItems != null && (TranListView.SelectedItems.Count == 1 && TranListView.SelectedItems[0].SubItems.Count > 3 && !String.IsNullOrEmpty(TranListView.SelectedItems[0].SubItems[2].Text)) && callerOpenResFunc != null)
                {
                    // A non-numeric value throws here and is logged by the catch below.
                    mSelectedFolio = Convert.ToInt32(TranListView.SelectedItems[0].SubItems[2].Text);
                    OpenResButton.Enabled = mSelectedFolio > 0;
                }
                else
                {
                    OpenResButton.Enabled = false;
                }
			}
			catch(Exception ex)
			{
				JalvaVel.SdlDB.WriteLog(ex, JalvaVel.SdlDB.LogType.ERROR);
			}
		}

		private void buttonChangeAllocDate_Click(object sender, EventArgs e)
		{
			// Checks run in order: there must be a selection, the dialog must not be cancelled,
			// the date must be later than SQL Server's minimum datetime, and the server must
			// accept it as an invoice date.
			if (TranListView.SelectedItems == null || TranListView.SelectedItems.Count <= 0) return;

			SuhInvoiceDate dialog = new SuhInvoiceDate();
			dialog.ShowDialog(this);
			if (dialog.Result == DialogResult.Cancel)
			{
				return;
			}
			DateTime dt = dialog.NewDate;

			if (dt<= System.Data.SqlTypes.SqlDateTime.MinValue.Value)
			{
				MessageBox.Show(this, "The date could not be changed. Invalid Date selected.", "Semper",  MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}

			if (!JalvaVel.SdlDB.DBServer.IsValidInvoiceDate(dialog.NewDate))
			{
                MessageBox.Show(this, "Date selected prior to latest accounting close", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}

			Cursor old = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;

            bool CannotChange = false;
            String TransIDs = "";
			for(int i= 0;i<TranListView.SelectedItems.Count;i++)
			{
			    AllocDetail lTran = (AllocDetail)TranListView.SelectedItems[i].Tag;

			    // An allocation that already has an export ID is skipped and reported after the
			    // update. The others each add one UPDATE statement to a single batch that shares
			    // the @Date parameter.
			    if (JalvaVel.SdlDB.DBServer.CountRows("SxInvoiceTransaction", "WHERE Pastel_ExportID IS NOT NULL AND TransactionID = " + lTran.TransactionID + " AND InvoiceID = " + mInvoice.InvoiceID + " AND IsCancelled = " + JalvaVel.SdlDB.SQLBoolean(false) + " AND IsAllocated = " + JalvaVel.SdlDB.SQLBoolean(true)) > 0)
			    {
			        CannotChange = true;
			    }
			    else
			    {
			        TransIDs += " UPDATE SxInvoiceTransaction SET DateCreated =@Date WHERE Pastel_ExportID IS NULL " +
			                    "AND TransactionID = " + lTran.TransactionID + " AND InvoiceID = " + mInvoice.InvoiceID + " AND IsCancelled = " + JalvaVel.SdlDB.SQLBoolean(false) + " AND IsAllocated = " + JalvaVel.SdlDB.SQLBoolean(true);
			    }
			}
            List<BelraBex.Structs.DBParam> keys = new List<BelraBex.Structs.DBParam>();
            BelraBex.Structs.DBParam key = default(BelraBex.Structs.DBParam);
            key.Name = "@Date";
            key.DBType = DbType.DateTime;
            key.Value = dialog.NewDate;
            keys.Add(key);
            // The whole batch runs in one call, and the list is then reloaded to show the new
            // dates.
            JalvaVel.SdlDB.DBServer.SetDataSet2(TransIDs,keys);

			loadTrans();
			Cursor.Current = old;

			if (CannotChange)
			{
			    MessageBox.Show(this, "One or more dates may not be altered. The invoice has already been exported to your accounting system.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
		}

		private void buttonRemoveAlloc_Click(object sender, EventArgs e)
		{
			if (TranListView.SelectedItems == null || TranListView.SelectedItems.Count <= 0) return;
			// Any exported allocation on the invoice blocks the removal as a whole, before the
			// confirmation prompt.
			if (JalvaVel.SdlDB.DBServer.CountRows("SxInvoiceTransaction", " WHERE InvoiceID=" + mInvoice.InvoiceID + " AND IsCancelled=" + JalvaVel.SdlDB.SQLBoolean(false) + " AND IsAllocated=" + JalvaVel.SdlDB.SQLBoolean(true) + " AND Pastel_ExportID > 0")>0)
			{
				MessageBox.Show(this,"The allocations for these invoices have already been closed for export and cannot be removed", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);	
				return;
			}
			if (MessageBox.Show(this, "This action will remove all allocations (except write offs and credit notes) on this invoice. Do you wish to continue?", "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Question)!=DialogResult.Yes)
			{
				return;
			}
			Cursor old = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
            // Queried once, so the per-row month-end lookup only happens when some month end has a
            // GL date.
            bool MonthEndBeenRun = JalvaVel.SdlDB.DBServer.CountRows("SdlMonthEnds", " WHERE GLDateCreated IS NOT NULL") > 0;
            
			List<String> msg = new List<String>();

            for (int i = 0; i < TranListView.SelectedItems.Count; i++)
            {
				AllocDetail lTran = (AllocDetail)TranListView.SelectedItems[i].Tag;
                // Write-offs, credit notes and rows recorded in a finalized month end are left in
                // place and gathered into msg; every other row is reversed.
                if (lTran.ExpenseTypeID == (int)BelraBex.Enums.ExpenseTypeConsts.WriteOff)
                {
                    msg.Add(lTran.Description + " is a write-off");
                }
                else if (lTran.ExpenseTypeID == (int)BelraBex.Enums.ExpenseTypeConsts.CreditNoteSales)
                {
                    msg.Add(lTran.Description + " is a credit note");
                }
                else if ((MonthEndBeenRun) && JalvaVel.SdlDB.DBServer.CountRows("SdTransactions", " WHERE MonthEndID IS NOT NULL AND TransactionID=" + lTran.TransactionID) > 0)
                {
                    msg.Add(lTran.Description + " has been recorded on your month end finalized figures");
                }
                else 
                {
					bool retVal = JalvaVel.SdlDB.DBServer.ReversePaymentAllocation(lTran.TransactionID, mInvoice.InvoiceID);
					// On failure this returns without reloading the list. Reversals already made
					// in this loop stay made.
					if(!retVal)
					{
						Cursor.Current = old;
						MessageBox.Show(this, SBase.SdlResources.getValue("strErrAllocation"), SBase.SdlResources.getValue("strErr"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
					}
					// Balances are refreshed after each reversed row when the invoice belongs to a
					// reservation.
					if (mInvoice.ReservationID > 0)
					{
						JalvaVel.SdlDB.DBServer.UpdateBalances(mInvoice.ReservationID);
					}
                }
            }
			loadTrans();
			Cursor.Current = old;
			if (msg != null && msg.Count>0)
			{
				string message="";
                for (int m = 0; m < msg.Count; m++)
                {
                    // Lines are joined with newlines. Once the line at index 20 is added, "..." is
                    // appended and the loop stops, so 25 messages show 21 lines.
                    if (m > 0)
                    {
                        message += "\n";
                    }
                    message += msg[m];
                    if (m >= 20)
                    {
                        message += "\n...";
                        break;
                    }
                }
                message += "\n\nand can not be reversed.";
                MessageBox.Show(this, message, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            else
			{
				// The refresh event and the success message appear only when no row was blocked.
				if (refreshFunc != null && !String.IsNullOrEmpty(mFormName))
				{
					refreshFunc(mFormName);
				}
				MessageBox.Show(this, "Allocations have been removed from invoice #" + mInvoice.InvoiceID + ".", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
		}
	}
}
