/*
 * Windows Forms dialog that issues one credit note against a single invoice. When the database is
 * active, the constructor wires the OK and Cancel handlers and calls initialise. initialise loads
 * the invoice, sets input rules on the comment and amount boxes, and lists the invoice's
 * transactions that are neither payments nor already credited. Checking rows, one at a time or
 * through the select-all box, recomputes the amount box from the checked rows' amount column. OK
 * gathers the checked transaction IDs from the item tags, saves them as one credit note, logs an
 * activity and closes the form.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using JalvaVel;
using BelraBex;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    public class SuhCreditNotes : FormTemplate
    {
        #region Declares

        /// <summary>
        /// Filled in initialise; loadTransactions reads its Transactions list to build the rows.
        /// </summary>
        private SdhInvoice mInvoice;
        private SdhCreditNote mCreditNote;

        /// <summary>
        /// Stays -1 until initialise receives a positive id; it is later passed to the save and to
        /// the activity log.
        /// </summary>
        private int mInvID = -1;

        /// <summary>
        /// Rebuilt on each accepted OK click from the Tag values of the checked rows.
        /// </summary>
        private List<int> mTransactions;
        private string mComments = "";

        /// <summary>
        /// Re-entrancy guard: setting an item's Checked inside the ItemCheck handler raises
        /// ItemCheck again, and this flag makes the nested call return at once.
        /// </summary>
        private bool mIgnore;

        private ListView TransactionListView;
        private ColumnHeader dateHeader;
        private ColumnHeader ProductHeader;
        private ColumnHeader DescriptionHeader;
        private ColumnHeader AmountHeader;
        private Label InvoiceLabel;
        private TextBox CommentsTextBox;
        private FennolioOkCancel FennolioOkCancel;
        private Label ReasonLabel;
        private TextBox AmountTextBox;
        private Label label1;
        private CheckBox SelectAllCheckBox;
        private System.ComponentModel.Container components = null;

        #endregion

        public SuhCreditNotes(int pInvoiceID)
        {
            InitializeComponent();
            // With no active database, no handlers are wired and initialise is not called, so the
            // list stays empty and OK and Cancel do nothing.
            if (!JalvaVel.SdlDB.Active)
            {
                return;
            }
            FennolioOkCancel.mOKFunc += OK_Clicked;
            FennolioOkCancel.mCancelFunc += Cancel_Clicked;
            FennolioOkCancel.Changed = false;
            // OK is enabled only by CommentsTextBox_TextChanged, once the comment is longer than
            // ten characters.
            FennolioOkCancel.OKButton.Enabled = false;
            initialise(pInvoiceID);
        }

        public void initialise(int pInvoiceID)
        {
            // A zero or negative id leaves the form empty, and mInvID stays -1.
            if (pInvoiceID <= 0) return;

            // Store the Invoice ID
            mInvID = pInvoiceID;

            // Display Information
            InvoiceLabel.Text = @"Credit Note on Invoice Number : " + pInvoiceID;

            // LoadInvoice1 takes this object by ref together with mInvID, and loadTransactions
            // relies on the Transactions it carries afterwards.
            mInvoice = SdlDB.DBServer.LoadInvoice(); // Blank Slate

            SdlDB.DBServer.LoadInvoice1(ref mInvoice, mInvID);

            // adjust the sizes of the input field
            FennolioValidateText.initialise(CommentsTextBox, SdlCache.UIColumnLength("SdCreditNotes", "Comments")
                    , "a-z,A-Z,0-9,\",/,\\,+,-,±,½,¼,°,=,_,(,),{,},[,],<,>,*,&,%,$,£,€,¥,#,@,!,:,;,’,',`,´,“,”,., ,,,?,|,ß,ê,é,ë,è,ê,É,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü"
                    , true);
            FennolioValidateText.initialise(AmountTextBox, SdlCache.UIColumnLength("SdCreditNotes", "Amount")
                , "0-9,."
                , true);
            CommentsTextBox.BackColor = FennolioValidateText.BackcolorEnforced;
            AmountTextBox.BackColor = FennolioValidateText.BackcolorEnforced;

            // When no creditable transaction exists, the comment box is disabled, so its text
            // cannot change and OK stays disabled.
            CommentsTextBox.Enabled = loadTransactions(pInvoiceID);
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhCreditNotes));
            this.TransactionListView = new System.Windows.Forms.ListView();
            this.dateHeader = new System.Windows.Forms.ColumnHeader();
            this.ProductHeader = new System.Windows.Forms.ColumnHeader();
            this.DescriptionHeader = new System.Windows.Forms.ColumnHeader();
            this.AmountHeader = new System.Windows.Forms.ColumnHeader();
            this.InvoiceLabel = new System.Windows.Forms.Label();
            this.CommentsTextBox = new System.Windows.Forms.TextBox();
            this.FennolioOkCancel = new WelroVex.FennolioOkCancel();
            this.ReasonLabel = new System.Windows.Forms.Label();
            this.AmountTextBox = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.SelectAllCheckBox = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // TransactionListView
            // 
            resources.ApplyResources(this.TransactionListView, "TransactionListView");
            this.TransactionListView.CheckBoxes = true;
            this.TransactionListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.dateHeader,
            this.ProductHeader,
            this.DescriptionHeader,
            this.AmountHeader});
            this.TransactionListView.FullRowSelect = true;
            this.TransactionListView.GridLines = true;
            this.TransactionListView.HideSelection = false;
            this.TransactionListView.Name = "TransactionListView";
            this.TransactionListView.UseCompatibleStateImageBehavior = false;
            this.TransactionListView.View = System.Windows.Forms.View.Details;
            this.TransactionListView.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.TransactionListView_ItemCheck);
            // 
            // dateHeader
            // 
            resources.ApplyResources(this.dateHeader, "dateHeader");
            // 
            // ProductHeader
            // 
            resources.ApplyResources(this.ProductHeader, "ProductHeader");
            // 
            // DescriptionHeader
            // 
            resources.ApplyResources(this.DescriptionHeader, "DescriptionHeader");
            // 
            // AmountHeader
            // 
            resources.ApplyResources(this.AmountHeader, "AmountHeader");
            // 
            // InvoiceLabel
            // 
            resources.ApplyResources(this.InvoiceLabel, "InvoiceLabel");
            this.InvoiceLabel.Name = "InvoiceLabel";
            // 
            // CommentsTextBox
            // 
            resources.ApplyResources(this.CommentsTextBox, "CommentsTextBox");
            this.CommentsTextBox.Name = "CommentsTextBox";
            this.CommentsTextBox.TextChanged += new System.EventHandler(this.CommentsTextBox_TextChanged);
            // 
            // FennolioOkCancel
            // 
            resources.ApplyResources(this.FennolioOkCancel, "FennolioOkCancel");
            this.FennolioOkCancel.Changed = false;
            this.FennolioOkCancel.Name = "FennolioOkCancel";
            // 
            // ReasonLabel
            // 
            resources.ApplyResources(this.ReasonLabel, "ReasonLabel");
            this.ReasonLabel.Name = "ReasonLabel";
            // 
            // AmountTextBox
            // 
            resources.ApplyResources(this.AmountTextBox, "AmountTextBox");
            this.AmountTextBox.Name = "AmountTextBox";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // SelectAllCheckBox
            // 
            resources.ApplyResources(this.SelectAllCheckBox, "SelectAllCheckBox");
            this.SelectAllCheckBox.Name = "SelectAllCheckBox";
            this.SelectAllCheckBox.CheckedChanged += new System.EventHandler(this.SelectAllCheckBox_CheckedChanged);
            // 
            // SuhCreditNotes
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.SelectAllCheckBox);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.AmountTextBox);
            this.Controls.Add(this.CommentsTextBox);
            this.Controls.Add(this.ReasonLabel);
            this.Controls.Add(this.FennolioOkCancel);
            this.Controls.Add(this.InvoiceLabel);
            this.Controls.Add(this.TransactionListView);
            this.Name = "SuhCreditNotes";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region Form Functions

        /// <summary>
        /// Returns true only if at least one row was added to the list; a null or empty transaction
        /// list returns false.
        /// </summary>
        private bool loadTransactions(int pInvoiceID)
        {
            var some = false;
            if (pInvoiceID <= 0) return some;
            if (mInvoice.Transactions != null && mInvoice.Transactions.Count > 0)
            {
                // Check existing items
                TransactionListView.Items.Clear();
                TransactionListView.BeginUpdate();
                for (int n = 0; n < mInvoice.Transactions.Count; n++)
                {
                    if (mInvoice.Transactions[n].PaymentTypeID > 0 || mInvoice.Transactions[n].CreditNoteID > 0)
                        continue;   //ignore payments or transactions already linked to credit notes

                    if (!some)
                        some = true;    //any non-payment transactions

                    // Tag holds the TransactionID as a boxed int, which OK_Clicked casts back with
                    // (int); the second argument n is the item's image index.
                    ListViewItem newItem = new ListViewItem(mInvoice.Transactions[n].DateEffective.ToShortDateString(), n)
                                               {
                                                   Tag = mInvoice.Transactions[n].TransactionID
                                               };
                    newItem.SubItems.Add(SdlCache.GetProductName(mInvoice.Transactions[n].ProductID));
                    newItem.SubItems.Add(SdlCache.GetProductDescription(mInvoice.Transactions[n].ProductID));
                    // updateAmount parses this "0.00" text from sub-item 3, so changing the column
                    // order or this format changes the computed total.
                    newItem.SubItems.Add(mInvoice.Transactions[n].Amount.ToString("0.00"));
                    
                    TransactionListView.Items.Add(newItem);
                }
                TransactionListView.EndUpdate();
            }
            return some;
        }

        #endregion

        #region Form Control Events

        private void CommentsTextBox_TextChanged(object sender, EventArgs e)
        {
            // Eleven or more characters enable OK and the amount box; any shorter text disables
            // both again.
            if (CommentsTextBox.Text.Length > 10)
            {
                FennolioOkCancel.OKButton.Enabled = true;
                AmountTextBox.Enabled = true;
                return;
            }
            FennolioOkCancel.OKButton.Enabled = false;
            AmountTextBox.Enabled = false;
        }

        private void OK_Clicked()
        {
            // This check uses the untrimmed length, while mComments stores the trimmed text, so
            // padding spaces can pass here and then be removed before saving.
            if (CommentsTextBox.Text.Length < 10)
            {
                MessageBox.Show(this, SdlResources.getValue("strCreditNoteReason"),
                    "Semper", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                CommentsTextBox.Focus();
                return;
            }
            if (TransactionListView.CheckedItems.Count > 0)
            {
                mTransactions = new List<int>();
                for (int n = 0; n < TransactionListView.CheckedItems.Count; n++)
                {
                    mTransactions.Add((int)TransactionListView.CheckedItems[n].Tag);
                }
                mComments = CommentsTextBox.Text.Trim();
                // A fresh credit note object is passed by ref to SaveAllCreditNotes, together with
                // the checked transaction IDs, so all the credit lines form one note.
                mCreditNote = SdlDB.DBServer.LoadCreditNote();

                //save all credit lines as one CN, allocated to specified transactions
                SdlDB.DBServer.SaveAllCreditNotes(ref mCreditNote, -1,
                    mInvID, DateTime.Now, SdlCache.ActiveUser.UserID,
                    SdlCache.ActiveVenueID, mComments, mTransactions, SdlCache.ActiveUserID);

                SdlDB.DBServer.AddActivity("User issued new credit note",
                                            Enums.ActivityCategory.Financial,
                                            mInvID, SdlCache.ActiveUserID);
                // The form closes only after the save and the activity log; with no checked rows
                // it stays open after the message.
                Close();
            }
            else
            {
                MessageBox.Show(this,
                        SdlResources.getValue("strOneMoreTrans"),
                        "Semper",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Exclamation);
            }
        }

        private void Cancel_Clicked()
        {
            Close();
        }

        /// <summary>
        /// ItemCheck fires before the check state changes, so CheckedItems does not yet include
        /// this row. Setting Checked directly under the guard makes the new state visible before
        /// updateAmount reads it.
        /// </summary>
        private void TransactionListView_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (mIgnore) return;
            mIgnore = true;
            if (e.NewValue == CheckState.Checked)
            {
                TransactionListView.Items[e.Index].Checked = true;
            }
            else if (e.NewValue == CheckState.Unchecked)
            {
                TransactionListView.Items[e.Index].Checked = false;
            }
            updateAmount();
            mIgnore = false;
        }

        private void updateAmount()
        {
            var trans = 0M;
            var total = 0M;
            for (var n = 0; n < TransactionListView.CheckedItems.Count; n++)
            {
                // Rows with a zero amount are skipped. For example, checked rows of 12.50, 0.00
                // and 7.25 give "19.75".
                if (Convert.ToDecimal(TransactionListView.CheckedItems[n].SubItems[3].Text) == 0) continue;
                trans = Convert.ToDecimal(TransactionListView.CheckedItems[n].SubItems[3].Text);
                total = total + trans;
            }
            AmountTextBox.Text = total.ToString("0.00");
        }

        private void SelectAllCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Each Checked assignment below raises ItemCheck, so the amount is recomputed once per
            // row.
            if (TransactionListView.Items.Count <= 0) return;
            if (SelectAllCheckBox.Checked)
            {
                for (var n = 0; n < TransactionListView.Items.Count; n++)
                {
                    TransactionListView.Items[n].Checked = true;
                }
            }
            else
            {
                for (var n = 0; n < TransactionListView.Items.Count; n++)
                {
                    TransactionListView.Items[n].Checked = false;
                }
            }
        }

        #endregion
    }
}
