/*
 * Shows an account's payment transactions in a details list and lets the user open that account's
 * expenses. The constructor fills the list from the caller's array, then loads the account and its
 * display name from the database server. Selecting a row turns the expense button on, and clicking
 * it opens the expense form for the loaded account.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using JalvaVel;

namespace WelroVex {
    /// <summary>
    /// Form listing an account's payment transactions, with a button to open the account's
    /// expenses.
    /// </summary>
    public class SuhPayments : JalvaVel.FormTemplate {
        /// <summary>
        /// Kept from the constructor, where it is passed to loadTrans once.
        /// </summary>
        BelraBex.SdhTransaction[] mTranArray;
        /// <summary>
        /// Assigned after the rows are added, so the list is already filled even when this comes
        /// back null.
        /// </summary>
        JalvaVel.LordaliaWCF.SdlAccount mAcc = null;

        private ListView PayListView;
        private Label DescriptLabel;
        private Button CloseButton;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        private ColumnHeader columnHeader4;
        private Button ExpenseButton;
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// The list is filled from the passed array before the account is loaded; a null array
        /// leaves the list empty but the account name is still shown.
        /// </summary>
        public SuhPayments(int accountID, BelraBex.SdhTransaction[] tranArray) {
            InitializeComponent();

            mTranArray = tranArray;
            if (mTranArray != null) {
                loadTrans(mTranArray);
            }

            // The expense form is later opened with this object's accountID, not the constructor
            // argument.
            mAcc = SdlDB.DBServer.LoadAccount(accountID);
            DescriptLabel.Text = SdlDB.DBServer.GetAccountName(accountID);
        }
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhPayments));
            this.PayListView = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.DescriptLabel = new System.Windows.Forms.Label();
            this.CloseButton = new System.Windows.Forms.Button();
            this.ExpenseButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // PayListView
            // 
            resources.ApplyResources(this.PayListView, "PayListView");
            this.PayListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3,
            this.columnHeader4});
            this.PayListView.FullRowSelect = true;
            this.PayListView.GridLines = true;
            this.PayListView.Name = "PayListView";
            this.PayListView.UseCompatibleStateImageBehavior = false;
            this.PayListView.View = System.Windows.Forms.View.Details;
            this.PayListView.SelectedIndexChanged += new System.EventHandler(this.PayListView_SelectedIndexChanged);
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
            // DescriptLabel
            // 
            resources.ApplyResources(this.DescriptLabel, "DescriptLabel");
            this.DescriptLabel.Name = "DescriptLabel";
            // 
            // CloseButton
            // 
            resources.ApplyResources(this.CloseButton, "CloseButton");
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // ExpenseButton
            // 
            resources.ApplyResources(this.ExpenseButton, "ExpenseButton");
            this.ExpenseButton.Name = "ExpenseButton";
            this.ExpenseButton.Click += new System.EventHandler(this.ExpenseButton_Click);
            // 
            // SuhPayments
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.ExpenseButton);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.DescriptLabel);
            this.Controls.Add(this.PayListView);
            this.Name = "SuhPayments";
            this.ResumeLayout(false);

        }
        #endregion
        private void loadTrans(BelraBex.SdhTransaction[] tranArray)
        {
            if (tranArray != null)
            {
                // Repainting is suspended until EndUpdate so the whole array redraws once, and
                // clearing first means a repeat call replaces the rows instead of appending to
                // them.
                PayListView.BeginUpdate();
                PayListView.Items.Clear();
                foreach (BelraBex.SdhTransaction trn in tranArray)
                {
                    // Each row's image index is its position in the list, so the first row gets 0,
                    // the second 1.
                    ListViewItem item = new ListViewItem(trn.DateEffective.ToString("dd MMMM yy"), PayListView.Items.Count);
                    // Both dates show day, full month name and two-digit year, formatted with the
                    // current culture.
                    item.SubItems.Add(trn.DateCreated.ToString("dd MMMM yy"));
                    item.SubItems.Add(trn.Comments);
                    // The amount always shows two decimals, so 12.5 becomes "12.50" and 3.456
                    // rounds to "3.46".
                    item.SubItems.Add(trn.Amount.ToString("0.00"));
                    // The transaction ID rides on the row's Tag; the expense button ignores it and
                    // opens by account only.
                    item.Tag = trn.TransactionID;
                    PayListView.Items.Add(item);
                }
                PayListView.EndUpdate();
            }
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void PayListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The expense button is usable only while a row is selected.
            if ( PayListView.SelectedItems.Count > 0 )
                ExpenseButton.Enabled = true;
            else
                ExpenseButton.Enabled = false;
        }

        private void ExpenseButton_Click(object sender, EventArgs e)
        {
            // Nothing opens when the account failed to load.
            if (mAcc != null)
            {
                // The form opens modally with this one as owner, so this list waits until the
                // expense form closes.
                SuhExpense expenseForm = new SuhExpense(mAcc.accountID);
                expenseForm.ShowDialog(this);
            }
        }
    }
}
