/*
 * Lets a user pick one debtor payment and transfer it to one open table. A constructor stores the
 * account and transaction IDs in mTag, then initialise fills UnallocListView through
 * getUnallocatedPayments and TablesListView through loadOpenTables. Choosing a payment row calls
 * doAllocation, which copies that payment into the allocate panel and keeps its transaction ID in
 * PayBalanceTextBox.Tag, and choosing exactly one table enables Allocate. AllocateButton_Click
 * then sends that ID and the table's PosTabID to TransferTransactionToPOS and, on success,
 * recalculates reservation balances, logs the activity and closes the form.
 */
using JalvaVel;
using BelraBex;
using static BelraBex.Enums;
using static BelraBex.Structs;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    /// <summary>
    /// Dialog that moves one debtor payment onto one open table. Nothing is set up unless the
    /// database is active and a usable ID is given, so the other members rely on a constructor
    /// having got past its guards.
    /// </summary>
    public class SuhOpenTables : FormTemplate
    {
        private ReservationAllocateDetails mUnAllocatedPayments;
        /// <summary>
        /// The IDs the form was opened with, read by getUnallocatedPayments to choose what to list
        /// and by updateResBalance to reload the account.
        /// </summary>
        private IDsStruct mTag;
        private System.Windows.Forms.GroupBox UnallocatedGroupBox;
        private System.Windows.Forms.GroupBox AllocateGroupBox;
        private System.Windows.Forms.ColumnHeader Date;
        private System.Windows.Forms.ColumnHeader Description;
        private System.Windows.Forms.ColumnHeader Amount;
        private System.Windows.Forms.ColumnHeader TableName;
        private System.Windows.Forms.ColumnHeader Covers;
        private System.Windows.Forms.Label PayDescriptionLabel;
        private System.Windows.Forms.TextBox PayBalanceTextBox;
        private System.Windows.Forms.ListView UnallocListView;
        private System.Windows.Forms.ListView TablesListView;
        private System.Windows.Forms.Button CancelButton;
        private System.Windows.Forms.Button AllocateButton;
        private System.Windows.Forms.ColumnHeader Balance;
        private System.ComponentModel.Container components;
        
        /// <summary>
        /// Opens the form for one transaction or for a whole account. The guard needs both IDs to
        /// be non-positive before it stops, so (0, 7) still goes on and lists transaction 7 alone.
        /// </summary>
        public SuhOpenTables(int pAccountID, int pTransactionID)
        {
            // With the database inactive the constructor returns before InitializeComponent, so no
            // controls are created.
            if (!SdlDB.Active) return;

            // With both IDs zero or negative the form is left without controls, and mTag stays at
            // its default.
            if (pAccountID <= 0 && pTransactionID <= 0) return;

            this.InitializeComponent();            
            // Allocate starts disabled and is only turned on by
            // TablesListView_SelectedIndexChanged once a single table is selected.
            this.AllocateButton.Enabled = false;

            mTag = new IDsStruct();
            this.mTag.AccountID = pAccountID;
            this.mTag.TransactionID = pTransactionID;            
            // initialise needs mTag, so it runs only after both IDs are stored.
            this.initialise();
        }

        /// <summary>
        /// Opens the form for every eligible payment on one account. A non-positive account ID
        /// leaves the form without controls, like the other constructor's guards.
        /// </summary>
        public SuhOpenTables(int pAccountID)
        {
            if (!SdlDB.Active) return;

            if (pAccountID <= 0) return;

            this.InitializeComponent();            
            this.AllocateButton.Enabled = false;

            mTag = new IDsStruct();
            this.mTag.AccountID = pAccountID;
            // A TransactionID of -1 makes getUnallocatedPayments list every eligible payment on
            // the account instead of one transaction.
            this.mTag.TransactionID = -1;            
            this.initialise();
        }

        /// <summary>
        /// Fills the payment list first and then the table list. Both loads read mTag or the
        /// database, so this runs only from the constructors after their guards.
        /// </summary>
        private void initialise()
        {           
            // The allocate area stays disabled until a payment is chosen in UnallocListView, which
            // leads to doAllocation.
            this.AllocateGroupBox.Enabled = false;
            this.getUnallocatedPayments();
            this.loadOpenTables();
        }

        /// <summary>
        /// Releases the designer's component container, if one was created, before the base form
        /// cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
                
        /// <summary>
        /// Builds and lays out the controls. It also wires the selection handlers of both lists and
        /// the click handlers of both buttons, which drive the rest of the form.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhOpenTables));
            this.UnallocatedGroupBox = new System.Windows.Forms.GroupBox();
            this.UnallocListView = new System.Windows.Forms.ListView();
            this.Date = new System.Windows.Forms.ColumnHeader();
            this.Description = new System.Windows.Forms.ColumnHeader();
            this.Amount = new System.Windows.Forms.ColumnHeader();
            this.AllocateGroupBox = new System.Windows.Forms.GroupBox();
            this.PayBalanceTextBox = new System.Windows.Forms.TextBox();
            this.PayDescriptionLabel = new System.Windows.Forms.Label();
            this.TablesListView = new System.Windows.Forms.ListView();
            this.TableName = new System.Windows.Forms.ColumnHeader();
            this.Covers = new System.Windows.Forms.ColumnHeader();
            this.Balance = new System.Windows.Forms.ColumnHeader();
            this.AllocateButton = new System.Windows.Forms.Button();
            this.CancelButton = new System.Windows.Forms.Button();
            this.UnallocatedGroupBox.SuspendLayout();
            this.AllocateGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // UnallocatedGroupBox
            // 
            this.UnallocatedGroupBox.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.UnallocatedGroupBox.Controls.Add(this.UnallocListView);
            this.UnallocatedGroupBox.Location = new System.Drawing.Point(45, 12);
            this.UnallocatedGroupBox.Name = "UnallocatedGroupBox";
            this.UnallocatedGroupBox.Size = new System.Drawing.Size(532, 135);
            this.UnallocatedGroupBox.TabIndex = 0;
            this.UnallocatedGroupBox.TabStop = false;
            this.UnallocatedGroupBox.Text = "Unallocated Payments";
            // 
            // UnallocListView
            // 
            this.UnallocListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.UnallocListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.Date,
            this.Description,
            this.Amount});
            this.UnallocListView.FullRowSelect = true;
            this.UnallocListView.GridLines = true;
            this.UnallocListView.HideSelection = false;
            this.UnallocListView.Location = new System.Drawing.Point(6, 19);
            this.UnallocListView.Name = "UnallocListView";
            this.UnallocListView.Size = new System.Drawing.Size(520, 110);
            this.UnallocListView.TabIndex = 1;
            this.UnallocListView.UseCompatibleStateImageBehavior = false;
            this.UnallocListView.View = System.Windows.Forms.View.Details;
            this.UnallocListView.SelectedIndexChanged += new System.EventHandler(this.UnallocListView_SelectedIndexChanged);
            // 
            // Date
            // 
            this.Date.Text = "Date";
            this.Date.Width = 130;
            // 
            // Description
            // 
            this.Description.Text = "Description";
            this.Description.Width = 275;
            // 
            // Amount
            // 
            this.Amount.Text = "Amount";
            this.Amount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.Amount.Width = 110;
            // 
            // AllocateGroupBox
            // 
            this.AllocateGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.AllocateGroupBox.Controls.Add(this.PayBalanceTextBox);
            this.AllocateGroupBox.Controls.Add(this.PayDescriptionLabel);
            this.AllocateGroupBox.Controls.Add(this.TablesListView);
            this.AllocateGroupBox.Enabled = false;
            this.AllocateGroupBox.Location = new System.Drawing.Point(12, 153);
            this.AllocateGroupBox.Name = "AllocateGroupBox";
            this.AllocateGroupBox.Size = new System.Drawing.Size(598, 418);
            this.AllocateGroupBox.TabIndex = 2;
            this.AllocateGroupBox.TabStop = false;
            this.AllocateGroupBox.Text = "Allocate Payment";
            // 
            // PayBalanceTextBox
            // 
            this.PayBalanceTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.PayBalanceTextBox.Enabled = false;
            this.PayBalanceTextBox.Location = new System.Drawing.Point(465, 17);
            this.PayBalanceTextBox.Name = "PayBalanceTextBox";
            this.PayBalanceTextBox.Size = new System.Drawing.Size(127, 20);
            this.PayBalanceTextBox.TabIndex = 3;
            this.PayBalanceTextBox.Text = "0.00";
            this.PayBalanceTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // PayDescriptionLabel
            // 
            this.PayDescriptionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.PayDescriptionLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.PayDescriptionLabel.Location = new System.Drawing.Point(6, 16);
            this.PayDescriptionLabel.Name = "PayDescriptionLabel";
            this.PayDescriptionLabel.Size = new System.Drawing.Size(453, 20);
            this.PayDescriptionLabel.TabIndex = 1;
            this.PayDescriptionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // TablesListView
            // 
            this.TablesListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.TablesListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.TableName,
            this.Covers,
            this.Balance});
            this.TablesListView.FullRowSelect = true;
            this.TablesListView.GridLines = true;
            this.TablesListView.HideSelection = false;
            this.TablesListView.Location = new System.Drawing.Point(6, 43);
            this.TablesListView.Name = "TablesListView";
            this.TablesListView.Size = new System.Drawing.Size(586, 369);
            this.TablesListView.TabIndex = 4;
            this.TablesListView.UseCompatibleStateImageBehavior = false;
            this.TablesListView.View = System.Windows.Forms.View.Details;
            this.TablesListView.SelectedIndexChanged += new System.EventHandler(this.TablesListView_SelectedIndexChanged);
            // 
            // TableName
            // 
            this.TableName.Text = "Table Name";
            this.TableName.Width = 300;
            // 
            // Covers
            // 
            this.Covers.Text = "Covers";
            this.Covers.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.Covers.Width = 102;
            // 
            // Balance
            // 
            this.Balance.Text = "Balance";
            this.Balance.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.Balance.Width = 120;
            // 
            // AllocateButton
            // 
            this.AllocateButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.AllocateButton.Location = new System.Drawing.Point(444, 577);
            this.AllocateButton.Name = "AllocateButton";
            this.AllocateButton.Size = new System.Drawing.Size(80, 25);
            this.AllocateButton.TabIndex = 6;
            this.AllocateButton.Text = "Allocate";
            this.AllocateButton.Click += new System.EventHandler(this.AllocateButton_Click);
            // 
            // CancelButton
            // 
            this.CancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.CancelButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CancelButton.Location = new System.Drawing.Point(530, 577);
            this.CancelButton.Name = "CancelButton";
            this.CancelButton.Size = new System.Drawing.Size(80, 25);
            this.CancelButton.TabIndex = 7;
            this.CancelButton.Text = "Cancel";
            this.CancelButton.Click += new System.EventHandler(this.CancelButtonButton_Click);
            // 
            // SuhOpenTables
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(622, 614);
            this.Controls.Add(this.AllocateButton);
            this.Controls.Add(this.AllocateGroupBox);
            this.Controls.Add(this.UnallocatedGroupBox);
            this.Controls.Add(this.CancelButton);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(500, 420);
            this.Name = "SuhOpenTables";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Debtor Payments";
            this.UnallocatedGroupBox.ResumeLayout(false);
            this.AllocateGroupBox.ResumeLayout(false);
            this.AllocateGroupBox.PerformLayout();
            this.ResumeLayout(false);
        }
        
        /// <summary>
        /// Rebuilds UnallocListView from the database. BeginUpdate and EndUpdate wrap the clear and
        /// refill so the list repaints once.
        /// </summary>
        private void getUnallocatedPayments()
        {
            this.UnallocListView.BeginUpdate();
            this.UnallocListView.Items.Clear();

            // A positive TransactionID shows just that transaction. Otherwise the account's
            // payments are scanned.
            if (this.mTag.TransactionID > 0)
            {
                SdhTransaction trans = new SdhTransaction();
                // The transaction is loaded into trans by reference, and the null check below
                // covers a load that clears it.
                SdlDB.DBServer.LoadTransaction1(ref trans, this.mTag.TransactionID);

                if (trans != null)
                {
                    ListViewItem item = new ListViewItem(trans.DateEffective.ToShortDateString());
                    item.SubItems.Add(trans.Comments);
                    item.SubItems.Add(trans.Amount.ToString("0.00"));
                    // The Tag holds the transaction ID that UnallocListView_SelectedIndexChanged
                    // passes on to doAllocation.
                    item.Tag = trans.TransactionID;
                    this.UnallocListView.Items.Add(item);
                }
            }
            else
            {
                bool paymentAllocated = false;
                // Loads the account's debtor data, whose payments and allocations are compared
                // below.
                SdhDebtor debtor = SdlDB.DBServer.LoadAllDebtors(this.mTag.AccountID, DateTime.Now);
                if (debtor.DebtorPayments != null)
                {
                    for (int i = 0; i < debtor.DebtorPayments.Count; i++)
                    {
                        // Reset on each pass so one payment's result never carries over to the
                        // next.
                        paymentAllocated = false;

                        if (debtor.PaymentAllocations != null)
                        {
                            // A payment counts as unallocated when no allocation has the same
                            // transaction ID.
                            paymentAllocated = debtor.PaymentAllocations.Any(t => t.mTransactionID == debtor.DebtorPayments[i].mTransactionID);                            
                        }

                        if (!paymentAllocated)
                        {
                            // Only negative amounts are listed, so charges on the account are left
                            // out.
                            if (debtor.DebtorPayments[i].mAmount < 0)
                            {
                                ListViewItem item = new ListViewItem(debtor.DebtorPayments[i].mDate.ToShortDateString(), i);
                                item.SubItems.Add(debtor.DebtorPayments[i].mDescription);
                                item.SubItems.Add(debtor.DebtorPayments[i].mAmount.ToString("0.00"));
                                // The payment's transaction ID rides on the row, read back when
                                // the row is selected.
                                item.Tag = debtor.DebtorPayments[i].mTransactionID;
                                this.UnallocListView.Items.Add(item);
                            }
                        }
                    }
                }
            }

            this.UnallocListView.EndUpdate();
        }       

        /// <summary>
        /// Shows the chosen payment in the allocate panel and makes it the payment to transfer.
        /// Called from UnallocListView_SelectedIndexChanged with values read back from the row's
        /// text.
        /// </summary>
        private void doAllocation(int pTransactionID, DateTime pCreatedDate, string pComments, decimal pAmount)
        {
            // A non-positive ID leaves the panel, its Tag and the button as they were.
            if (pTransactionID <= 0) return;

            // Payments are stored as negatives but shown here as positive amounts. For example,
            // -50.00 displays as 50.00.
            if (pAmount < 0)
                pAmount = pAmount * -1;

            // For example, a payment dated on the first of the month with comment "Deposit" shows
            // as that short date, then " - Deposit".
            this.PayDescriptionLabel.Text = pCreatedDate.ToShortDateString() + " - " + pComments;
            this.PayBalanceTextBox.Text = pAmount.ToString("0.00");
            // This Tag is the payment that AllocateButton_Click transfers. A null Tag makes that
            // click do nothing.
            this.PayBalanceTextBox.Tag = pTransactionID;

            // Both lists are reloaded only when AllocateButton.Tag has been set.
            if (this.AllocateButton.Tag != null)
            {
                this.loadOpenTables();
            }

            if (this.AllocateButton.Tag != null)
            {
                this.getUnallocatedPayments();
            }
            
            // Enabling the group lets the user pick a table for the shown payment.
            this.AllocateGroupBox.Enabled = true;
            // A new payment choice clears any earlier table choice, so a table has to be picked
            // again.
            this.AllocateButton.Enabled = false;
        }
        
        /// <summary>
        /// Rebuilds TablesListView from GetPosTablesWeb(false), one row per table with name, covers
        /// and total. Each row's Tag is the PosTabID that AllocateButton_Click passes to the
        /// transfer.
        /// </summary>
        private void loadOpenTables()
        {
            this.TablesListView.BeginUpdate();
            this.TablesListView.Items.Clear();

            List<SdhPosTab> OpenTabs = SdlDB.DBServer.GetPosTablesWeb(false);
            // A null or empty result leaves the table list empty, so Allocate can't be enabled.
            if (OpenTabs != null && OpenTabs.Count > 0)
            {
                foreach (SdhPosTab tab in OpenTabs)
                {
                    ListViewItem item = new ListViewItem(tab.Name.ToString());
                    item.SubItems.Add(tab.Covers.ToString());
                    item.SubItems.Add(tab.Total.ToString("0.00"));
                    item.Tag = tab.PosTabID;
                    this.TablesListView.Items.Add(item);
                }
            }

            this.TablesListView.EndUpdate();
        }

        /// <summary>
        /// Transfers the payment held in PayBalanceTextBox.Tag to the selected table, then reports
        /// the result. On success the form closes.
        /// </summary>
        private void AllocateButton_Click(object sender, EventArgs e)
        {
            // This repeats the one-table rule from TablesListView_SelectedIndexChanged in case the
            // button is clicked some other way.
            if (this.TablesListView.SelectedItems == null || this.TablesListView.SelectedItems.Count > 1) return;

            if (this.PayBalanceTextBox.Tag != null)
            {
                this.Cursor = Cursors.WaitCursor;

                decimal orderBalance = 0.00M;
                decimal tableBalance = 0.00M;

                // Blank balance text leaves orderBalance at 0.
                if (this.PayBalanceTextBox.Text != "" && this.PayBalanceTextBox.Text.Trim().Length > 0)
                {
                    orderBalance = Convert.ToDecimal(this.PayBalanceTextBox.Text);
                }

                // Allocate is enabled only when one table is selected, so index 0 is that table.
                ListViewItem tableItem = this.TablesListView.SelectedItems[0];

                // The balance is parsed back from the "0.00" text written by loadOpenTables, so
                // that cell's format must stay parseable as a decimal.
                if (tableItem.SubItems[2].Text != "0.00" && tableItem.SubItems[2].Text.Trim().Length > 0)
                {
                    tableBalance = Convert.ToDecimal(tableItem.SubItems[2].Text);
                }

                if (tableBalance < 0) tableBalance = tableBalance * -1;
                if (orderBalance < 0) orderBalance = orderBalance * -1;

                SdlDB.DBServer.GetPosTablesWeb(false);
                // The transfer takes a list of transaction IDs. Here it holds just the one
                // payment.
                List<int> lTrans = new List<int> { Convert.ToInt32(PayBalanceTextBox.Tag) };

                if (lTrans.Count > 0)
                {
                    // The reservation balances and the activity log are updated only when the
                    // transfer reports success.
                    if (SdlDB.DBServer.TransferTransactionToPOS(lTrans, Convert.ToInt32(tableItem.Tag), SdlCache.ActiveUserID))
                    {
                        // This runs after the transfer so that the reloaded debtor data reflects
                        // the moved payment.
                        this.updateResBalance(Convert.ToInt32(this.PayBalanceTextBox.Tag));                        
                        // The log text joins the currency symbol and the shown amount, so a
                        // payment shown as 50.00 is logged as that symbol followed by "50.00",
                        // with the table's name at the end.
                        SdlDB.DBServer.AddActivity("Payment Amount of " + SdlCache.ActiveVenueCurrencySymbol + this.PayBalanceTextBox.Text + " Allocated to table : " + tableItem.SubItems[0].Text, ActivityCategory.DebtorPayment, Convert.ToInt32(tableItem.Tag), SdlCache.ActiveUserID);
                        MessageBox.Show("Payment Allocated successfully !", "Allocate Complete", MessageBoxButtons.OK, MessageBoxIcon.Information);                
                        Close();
                    }
                    else
                    {
                        MessageBox.Show("Payment could not be allocated !", "Allocate Notice", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }

                // On failure the cursor comes back here and the form stays open for another try.
                this.Cursor = Cursors.Default;
            }

            // Allocate is disabled after every attempt, so a table has to be selected again before
            // retrying.
            this.AllocateButton.Enabled = false;
        }

        /// <summary>
        /// Reloads the account and recalculates the balance of every reservation linked to the
        /// given payment. Payments with no reservation (ID 0 or less) are skipped.
        /// </summary>
        private void updateResBalance(int pTranID)
        {
            // The account is loaded fresh after the transfer rather than reused from
            // getUnallocatedPayments.
            SdhDebtor debtor = SdlDB.DBServer.LoadAllDebtors(this.mTag.AccountID, DateTime.Now);
            if (debtor.DebtorPayments != null)
            {
                for (int i = 0; i < debtor.DebtorPayments.Count; i++)
                {
                    // Only payments linked to a reservation have balances to update, and only rows
                    // whose transaction ID matches the moved payment are used.
                    if (debtor.DebtorPayments[i].mReservationID > 0)
                    {
                        if (debtor.DebtorPayments[i].mTransactionID == pTranID)
                        {
                            SdlDB.DBServer.UpdateBalances(debtor.DebtorPayments[i].mReservationID);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Closes without transferring anything.
        /// </summary>
        private void CancelButtonButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Keeps Allocate enabled only while exactly one table is selected. The list allows more
        /// than one, since MultiSelect is not turned off.
        /// </summary>
        private void TablesListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.TablesListView.SelectedItems.Count > 1)
            {
                this.AllocateButton.Enabled = false;
                // The warning appears on each selection change while more than one table stays
                // selected.
                MessageBox.Show("Payment can only be allocated to one table !", "Allocate Notice", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // Exactly one selected table enables Allocate. Clearing the selection disables it
            // again.
            this.AllocateButton.Enabled = this.TablesListView.SelectedItems != null && this.TablesListView.SelectedItems.Count > 0;
        }

        /// <summary>
        /// Passes the selected payment row to doAllocation, turning its ID Tag, date text,
        /// description and amount text back into typed values.
        /// </summary>
        private void UnallocListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            // FocusedItem is read rather than SelectedItems[0]. With FullRowSelect and single
            // clicks the two are the same row.
            if (this.UnallocListView.SelectedItems.Count > 0 && this.UnallocListView.FocusedItem.Tag != null)
            {
                // Rows whose Tag is zero or negative are ignored, the same rule doAllocation
                // applies.
                if (Convert.ToInt32(this.UnallocListView.FocusedItem.Tag) > 0)
                {
                    // The date is parsed back from ToShortDateString text, so it depends on the
                    // current culture being unchanged between the two calls.
                    this.doAllocation(Convert.ToInt32(this.UnallocListView.FocusedItem.Tag), Convert.ToDateTime(this.UnallocListView.FocusedItem.SubItems[0].Text), this.UnallocListView.FocusedItem.SubItems[1].Text, Convert.ToDecimal(this.UnallocListView.FocusedItem.SubItems[2].Text));
                }
            }
        }

        /// <summary>
        /// Holds the IDs the form was opened with. A TransactionID of 0 or less means the whole
        /// account.
        /// </summary>
        private struct IDsStruct
        {
            public int AccountID;
            public int TransactionID;
        }    
    }
}
