/*
 * A WinForms dialog that lists a reservation's uninvoiced charges for one payer and turns the
 * ticked ones into an invoice. Either constructor fixes the payer in mBillAccount, and initialise
 * then sets the label, the column alignment and the group controls before filling the grid from
 * the given list. The group checkbox swaps mTranArr between the folio's own charges and the whole
 * group's, reloaded from the database by ID, and fillGrid redraws from that shared list.
 * Generating the invoice reloads each ticked row, moves it onto this folio and payer, saves it,
 * reproduces it and refreshes the grid.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Linq;
using JalvaVel;
using BelraBex;
using static BelraBex.Structs;
using static BelraBex.Enums;
using static JalvaVel.SdlDB;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    public partial class SuhInvoiceCreate : FormTemplate
    {
        private DataView mDataView;
        /// <summary>
        /// Its ReservationID labels the form and is where selected charges are moved; its
        /// GroupReservationFolio decides whether group loading and the group controls apply.
        /// </summary>
        private SdhReservation mRes;
        /// <summary>
        /// The working list that fillGrid draws from; the load methods replace it, and it may be
        /// null, which fillGrid shows as an empty grid.
        /// </summary>
        private List<SdhTransaction> mTranArr;
        private DataGridTableStyle mTableStyle = new DataGridTableStyle();
        private SdhTransaction mTran = DBServer.LoadTransaction(TransactionTypes.UndefinedTransaction);
        /// <summary>
        /// The payer for this invoice; the side not in use holds -1, and DisplayText names the
        /// payer in the label and in the checkbox column header.
        /// </summary>
        private BillAccount mBillAccount;

        private Button CloseButton;
        private Button SelectAllButton;
        private CheckBox GroupCheckBox;
        private Label DescriptionLabel;
        private CheckBox checkBoxUseGroupPax;
        private FennolioEmailDisplayButton FennolioInvoiceEmailDisplayButton;
        private DataGridView dataGridViewCustomInv;
        private DataGridViewTextBoxColumn TranID;
        private DataGridViewCheckBoxColumn DisplayText;
        private DataGridViewTextBoxColumn Folio;
        private DataGridViewTextBoxColumn Room;
        private DataGridViewTextBoxColumn EffectiveDate;
        private DataGridViewTextBoxColumn Description;
        private DataGridViewTextBoxColumn Amount;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn6;
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// When pAccount is true the reservation's agent account is the payer, and otherwise its
        /// contact is.
        /// </summary>
        public SuhInvoiceCreate(SdhReservation pRes, List<SdhTransaction> pTranArray, bool pAccount)
        {
            // This runs before the null checks, so the controls exist even when the form is left
            // uninitialised.
            InitializeComponent();

            // On a null reservation or array the form is left uninitialised: no label text, no
            // columns set up and no rows.
            if (pRes == null)
                return;

            if (pTranArray == null)
                return;

            mRes = pRes;
            mTranArr = pTranArray;

            // BillAccount is assigned field by field, so it must be a struct. -1 marks the side
            // (account or contact) that is not the payer.
            mBillAccount.AccountID = -1;
            mBillAccount.ContactID = -1;
            mBillAccount.DisplayText = "";
            if (pAccount)
            {
                mBillAccount.AccountID = pRes.AgentID;
                mBillAccount.DisplayText = DBServer.GetAccountName(pRes.AgentID);

            }
            else
            {
                mBillAccount.ContactID = pRes.ContactID;
                // The guest name is looked up by reservation ID, not by ContactID.
                mBillAccount.DisplayText = DBServer.GetGuestName(mRes.ReservationID);
            }
            initialise();
        }

        /// <summary>
        /// Takes the payer exactly as the caller built it, so the -1 rule that fillGrid and the
        /// invoice handler rely on is up to the caller here.
        /// </summary>
        public SuhInvoiceCreate(SdhReservation pRes, List<SdhTransaction> pTranArray, BillAccount pBillAccount)
        {
            InitializeComponent();

            if (pRes == null)
                return;

            if (pTranArray == null)
                return;

            mRes = pRes;
            mTranArr = pTranArray;
            mBillAccount = pBillAccount;

            initialise();
        }

        private void initialise()
        {
            // For reservation 1234 billed to an account named Acme the label reads "Folio : 1234 -
            // Acme"; the invoice handler later saves this text as the invoice comments.
            DescriptionLabel.Text = "Folio : " + mRes.ReservationID.ToString() + " - " + mBillAccount.DisplayText;

            // This must run after mBillAccount is set, because the checkbox header takes the
            // payer's DisplayText.
            createGridViewColumnsAlignment();

            if (mRes.GroupReservationFolio > 0)
            {
                // The group pax option is offered only on the group's master folio, where the
                // group folio number equals the reservation ID.
                checkBoxUseGroupPax.Visible = mRes.GroupReservationFolio == mRes.ReservationID;
                GroupCheckBox.Visible = true;
            }
            else
                checkBoxUseGroupPax.Visible = GroupCheckBox.Visible = false;

            // GroupCheckBox starts unchecked, so the first fill shows only this folio's charges
            // even when the passed list holds group charges.
            fillGrid(mTranArr);
        }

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

        #region Component Designer generated code
        
        /// <summary>
        /// The grid gets seven columns in the order TranID, checkbox, Folio, Room, EffectiveDate,
        /// Description, Amount, and the Cells indexes used elsewhere in the form depend on that
        /// order.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhInvoiceCreate));
            this.CloseButton = new System.Windows.Forms.Button();
            this.SelectAllButton = new System.Windows.Forms.Button();
            this.GroupCheckBox = new System.Windows.Forms.CheckBox();
            this.DescriptionLabel = new System.Windows.Forms.Label();
            this.checkBoxUseGroupPax = new System.Windows.Forms.CheckBox();
            this.dataGridViewCustomInv = new System.Windows.Forms.DataGridView();
            this.TranID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DisplayText = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Folio = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Room = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.EffectiveDate = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Description = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Amount = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.FennolioInvoiceEmailDisplayButton = new WelroVex.FennolioEmailDisplayButton();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewCustomInv)).BeginInit();
            this.SuspendLayout();
            // 
            // CloseButton
            // 
            resources.ApplyResources(this.CloseButton, "CloseButton");
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // SelectAllButton
            // 
            resources.ApplyResources(this.SelectAllButton, "SelectAllButton");
            this.SelectAllButton.Name = "SelectAllButton";
            this.SelectAllButton.Click += new System.EventHandler(this.SelectAllButton_Click);
            // 
            // GroupCheckBox
            // 
            resources.ApplyResources(this.GroupCheckBox, "GroupCheckBox");
            this.GroupCheckBox.Name = "GroupCheckBox";
            this.GroupCheckBox.CheckedChanged += new System.EventHandler(this.GroupCheckBox_CheckedChanged);
            // 
            // DescriptionLabel
            // 
            resources.ApplyResources(this.DescriptionLabel, "DescriptionLabel");
            this.DescriptionLabel.Name = "DescriptionLabel";
            // 
            // checkBoxUseGroupPax
            // 
            this.checkBoxUseGroupPax.Checked = true;
            this.checkBoxUseGroupPax.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.checkBoxUseGroupPax, "checkBoxUseGroupPax");
            this.checkBoxUseGroupPax.Name = "checkBoxUseGroupPax";
            // 
            // dataGridViewCustomInv
            // 
            this.dataGridViewCustomInv.AllowUserToAddRows = false;
            this.dataGridViewCustomInv.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewCustomInv.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.TranID,
            this.DisplayText,
            this.Folio,
            this.Room,
            this.EffectiveDate,
            this.Description,
            this.Amount});
            resources.ApplyResources(this.dataGridViewCustomInv, "dataGridViewCustomInv");
            this.dataGridViewCustomInv.Name = "dataGridViewCustomInv";
            // 
            // TranID
            // 
            resources.ApplyResources(this.TranID, "TranID");
            this.TranID.Name = "TranID";
            // 
            // DisplayText
            // 
            resources.ApplyResources(this.DisplayText, "DisplayText");
            this.DisplayText.Name = "DisplayText";
            this.DisplayText.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.DisplayText.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // Folio
            // 
            resources.ApplyResources(this.Folio, "Folio");
            this.Folio.Name = "Folio";
            this.Folio.ReadOnly = true;
            // 
            // Room
            // 
            resources.ApplyResources(this.Room, "Room");
            this.Room.Name = "Room";
            this.Room.ReadOnly = true;
            // 
            // EffectiveDate
            // 
            resources.ApplyResources(this.EffectiveDate, "EffectiveDate");
            this.EffectiveDate.Name = "EffectiveDate";
            this.EffectiveDate.ReadOnly = true;
            // 
            // Description
            // 
            resources.ApplyResources(this.Description, "Description");
            this.Description.Name = "Description";
            this.Description.ReadOnly = true;
            // 
            // Amount
            // 
            resources.ApplyResources(this.Amount, "Amount");
            this.Amount.Name = "Amount";
            this.Amount.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn1
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            // 
            // dataGridViewTextBoxColumn2
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn3
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn3, "dataGridViewTextBoxColumn3");
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn4
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn4, "dataGridViewTextBoxColumn4");
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            this.dataGridViewTextBoxColumn4.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn5
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn5, "dataGridViewTextBoxColumn5");
            this.dataGridViewTextBoxColumn5.Name = "dataGridViewTextBoxColumn5";
            this.dataGridViewTextBoxColumn5.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn6
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn6, "dataGridViewTextBoxColumn6");
            this.dataGridViewTextBoxColumn6.Name = "dataGridViewTextBoxColumn6";
            this.dataGridViewTextBoxColumn6.ReadOnly = true;
            // 
            // FennolioInvoiceEmailDisplayButton
            // 
            resources.ApplyResources(this.FennolioInvoiceEmailDisplayButton, "FennolioInvoiceEmailDisplayButton");
            this.FennolioInvoiceEmailDisplayButton.BackColor = System.Drawing.SystemColors.Control;
            this.FennolioInvoiceEmailDisplayButton.ButtonEnabled = true;
            this.FennolioInvoiceEmailDisplayButton.ButtonText = "Generate Invoice";
            this.FennolioInvoiceEmailDisplayButton.ForeColor = System.Drawing.Color.Black;
            this.FennolioInvoiceEmailDisplayButton.Name = "FennolioInvoiceEmailDisplayButton";
            this.FennolioInvoiceEmailDisplayButton.RadioButton1Text = "Email";
            this.FennolioInvoiceEmailDisplayButton.RadioButton2Text = "Display";
            this.FennolioInvoiceEmailDisplayButton.evButtonClick += new WelroVex.FennolioEmailDisplayButton.delButtonClick(this.FennolioInvoiceEmailDisplayButton_evButtonClick);
            // 
            // SuhInvoiceCreate
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.dataGridViewCustomInv);
            this.Controls.Add(this.FennolioInvoiceEmailDisplayButton);
            this.Controls.Add(this.checkBoxUseGroupPax);
            this.Controls.Add(this.DescriptionLabel);
            this.Controls.Add(this.GroupCheckBox);
            this.Controls.Add(this.SelectAllButton);
            this.Controls.Add(this.CloseButton);
            this.Name = "SuhInvoiceCreate";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewCustomInv)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
        /// <summary>
        /// Columns are found by the Name set in the designer, so renaming a column there breaks
        /// these lookups.
        /// </summary>
        private void createGridViewColumnsAlignment()
        {
            // The checkbox column header shows the payer's name, so each tick reads as "bill this
            // line to that payer".
            DisplayText.HeaderText = mBillAccount.DisplayText;
            dataGridViewCustomInv.Columns["TranID"].DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.TopLeft;
            dataGridViewCustomInv.Columns["DisplayText"].DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCustomInv.Columns["Folio"].DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.TopLeft;
             dataGridViewCustomInv.Columns["Room"].DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.TopLeft;
             dataGridViewCustomInv.Columns["EffectiveDate"].DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.TopLeft;
            dataGridViewCustomInv.Columns["Description"].DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.TopLeft;
              // Amounts are always written with two decimals, so right alignment lines the figures
              // up.
              dataGridViewCustomInv.Columns["Amount"].DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
        }

        /// <summary>
        /// The grid is rebuilt from scratch, so any ticks made before a reload are lost.
        /// </summary>
        private void fillGrid(List<SdhTransaction> tranArray)
        {
            dataGridViewCustomInv.Rows.Clear();
            if (tranArray != null)
            {
                // Rows are ordered by effective date; because LINQ OrderBy is stable, rows on the
                // same date keep transaction ID order.
                foreach (SdhTransaction T in tranArray.OrderBy(x => x.TransactionID).ToList().OrderBy(y => y.DateEffective).ToList())
                {
                    // Only charges already posted to this payer are listed. Both IDs must match,
                    // so an account payer (ContactID -1) never sees contact charges, and a contact
                    // payer (AccountID -1) never sees account charges.
                    if (T.AccountID == mBillAccount.AccountID && T.ContactID == mBillAccount.ContactID)
                    {
                        // This is a database call for each charge that passes the payer test.
                        if (!DBServer.IsInvoiced(T.TransactionID))
                        {
                            // With the group box unchecked, only this folio's own charges are
                            // listed, even if the array holds group charges.
                            if (GroupCheckBox.Checked || T.ReservationID == mRes.ReservationID)
                            {
                                // Values follow the column order: the ID, an unticked box, the
                                // reservation ID, the product name in the fourth column, the date
                                // as dd/MM/yyyy, the comments, and the amount with two decimals
                                // (12.5 shows as 12.50).
                                dataGridViewCustomInv.Rows.Add(T.TransactionID, false, T.ReservationID, SdlCache.GetProductName(T.ProductID), T.DateEffective.ToString("dd/MM/yyyy"), T.Comments, T.Amount.ToString("0.00"));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reloads this reservation's own transactions by ID. The checkbox handler calls it when
        /// the group box is cleared, and the invoice handler calls it to refresh a folio that is
        /// not in a group.
        /// </summary>
        private void loadResTrans()
        {
            // The list is cleared before the reload, so a null ID list leaves an empty grid rather
            // than stale rows.
            mTranArr = null;
            List<int> tranIDs;
            tranIDs = SdlDB.DBServer.GetReservationTransactions(mRes.ReservationID);
            if (tranIDs != null)
            {
                getTransactions(tranIDs);
            }
        }

        /// <summary>
        /// Replaces the list with every transaction on the group folio, including other members'
        /// charges; fillGrid still filters them by payer and by the group checkbox.
        /// </summary>
        private void loadGroupTrans()
        {
            // A reservation outside any group keeps its current list, since there is no group
            // folio to load.
            if (mRes.GroupReservationFolio > 0)
            {
                mTranArr = null;
                List<int> tranIDs;
                tranIDs = SdlDB.DBServer.GetGroupTransactionIDs(mRes.GroupReservationFolio);
                if (tranIDs != null)
                {
                    getTransactions(tranIDs);
                }
            }
        }

        /// <summary>
        /// Each ID costs one load plus one invoiced check, so large folios mean many database
        /// calls.
        /// </summary>
        private void getTransactions(List<int> tranIDs)
        {
            // Clearing the list first means the result is rebuilt, not appended to the previous
            // load.
            if (mTranArr != null)
            {
                mTranArr = null;
            }

            if (tranIDs != null)
            {
                SdhTransaction T;
                for (int i = 0; i < tranIDs.Count; i++)
                {
                    // A blank transaction is created here and then filled in place by the load
                    // that follows.
                    T = SdlDB.DBServer.LoadTransaction(TransactionTypes.UndefinedTransaction);
                    SdlDB.DBServer.LoadTransaction(ref T, tranIDs[i]);
                    // Charges already invoiced are dropped here, and fillGrid checks again in case
                    // the passed array holds invoiced ones.
                    if (!SdlDB.DBServer.IsInvoiced(T.TransactionID))
                    {
                        addTransaction(T, ref mTranArr);
                    }
                }
            }
        }

        /// <summary>
        /// The list is passed by ref so a list created here replaces the caller's null variable.
        /// </summary>
        private void addTransaction(SdhTransaction newTran, ref List<SdhTransaction> tranArr)
        {
            // The list is created lazily, so mTranArr stays null when no charge qualifies, and
            // fillGrid treats null as no rows.
            if (tranArr == null)
            {
                tranArr = new List<SdhTransaction>();
            }
            tranArr.Add(newTran);
        }
        private void CloseButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// The result is created up front, so nothing ticked yields an empty list, never null.
        /// </summary>
        private List<SdhTransaction> invoiceTranArr()
        {
            SdhTransaction T = null;
            List<SdhTransaction> retValue = new List<SdhTransaction>();
            foreach (DataGridViewRow R in dataGridViewCustomInv.Rows)
            {
                // Cells[1] is the checkbox column and Cells[0] the transaction ID; the casts
                // depend on the column order set in the designer.
                if (R.Cells[1].Value != null)
                {
                    if ((bool)R.Cells[1].Value)
                    {
                        T = SdlDB.DBServer.LoadTransaction(TransactionTypes.UndefinedTransaction);
                        // The transaction is reloaded from the database instead of taken from
                        // mTranArr, so the invoice uses current values.
                        SdlDB.DBServer.LoadTransaction(ref T, (int)R.Cells[0].Value);
                        addTransaction(T, ref retValue);
                    }
                }
            }
            return retValue;
        }

        /// <summary>
        /// Only the rows now in the grid are ticked; the next fillGrid clears every tick.
        /// </summary>
        private void SelectAllButton_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow R in dataGridViewCustomInv.Rows)
            {
                R.Cells[1].Value = true;
            }
        }

        private void GroupCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            Cursor c = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            // The group box is only shown for group reservations, and this guard keeps a reload
            // from running for any other folio.
            if (mRes.GroupReservationFolio > 0)
            {
                if (GroupCheckBox.Checked)
                    loadGroupTrans();
                else
                    loadResTrans();

                fillGrid(mTranArr);
            }

            Cursor.Current = c;
        }

        /// <summary>
        /// The email flag is passed unchanged to SuhInvoices.ReproduceInvoice after a successful
        /// save.
        /// </summary>
        private void FennolioInvoiceEmailDisplayButton_evButtonClick(bool email)
        {
            SdhInvoice invoice = SdlDB.DBServer.LoadInvoice();
            invoice.ReservationID = mRes.ReservationID;

            invoice.AccountID = -1;
            invoice.ContactID = -1;
            // Only one payer field is set. An account payer takes precedence, and the other field
            // stays -1.
            if (mBillAccount.AccountID > 0)
                invoice.AccountID = mBillAccount.AccountID;
            else if (mBillAccount.ContactID > 0)
                invoice.ContactID = mBillAccount.ContactID;
            // The box is checked by default in the designer, so even where it is hidden this
            // passes true.
            invoice.UseGroupPax = this.checkBoxUseGroupPax.Checked;
            invoice.Comments = DescriptionLabel.Text;
            // With nothing ticked this is an empty list, and it still goes to SaveInvoice below
            // because only null skips the save.
            invoice.Transactions = invoiceTranArr();
            int i;
            SdhTransaction T;
            string errMsg = "";

            // Each selected charge is moved onto this folio and this payer before saving, so group
            // members' charges can go on one invoice. These updates are written straight away,
            // even if the unallocated prompt below is then declined.
            if (invoice.Transactions != null)
            {
                for (i = 0; i < invoice.Transactions.Count; i++)
                {
                    // Check room allocation for change
                    if (invoice.Transactions[i].ReservationID != invoice.ReservationID)
                    {
                        T = invoice.Transactions[i];
                        // The folio move also passes the invoice's contact, and the updated
                        // transaction comes back by ref so the checks below see the new values.
                        DBServer.UpdateReservationID(ref T, invoice.ReservationID, invoice.ContactID, SdlCache.ActiveUserID);
                        invoice.Transactions[i] = T;
                    }

                    // Check account allocation for change
                    if (invoice.Transactions[i].AccountID != invoice.AccountID)
                    {
                        T = invoice.Transactions[i];
                        // For a contact payer invoice.AccountID is -1, so this writes -1 onto any
                        // charge that still carries an account.
                        DBServer.UpdateAccountID(ref T, invoice.AccountID, SdlCache.ActiveUserID);
                        invoice.Transactions[i] = T;
                    }

                    // Check contact allocation for change
                    if (invoice.Transactions[i].ContactID != invoice.ContactID)
                    {
                        T = invoice.Transactions[i];
                        // The contact change goes through the same call as the folio move, and it
                        // only runs if the earlier steps left the contact different.
                        DBServer.UpdateReservationID(ref T, invoice.ReservationID, invoice.ContactID, SdlCache.ActiveUserID);
                        invoice.Transactions[i] = T;
                    }
                }
                // Check for unallocated transactions
                foreach (SdhTransaction tran in invoice.Transactions)
                {
                    // One prompt covers all unallocated transfers. Answering No clears the list,
                    // which skips the save but still refreshes the screen below.
                    if (tran.ProductID == (int)ProductTypes.UnallocateTransfer)
                    {
                        // The question is asked once at the first unallocated transfer, whatever
                        // the answer, because both branches break out of the loop.
                        if (System.Windows.Forms.MessageBox.Show("There are transactions that are unallocated.\n\nWould you like to continue ?", "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        {
                            break;
                        }
                        else
                        {
                            invoice.Transactions = null;
                            break;
                        }
                    }
                }
                // Check if continue to save
                if (invoice.Transactions != null)
                {
                    if (DBServer.SaveInvoice(ref invoice, ref errMsg, SdlCache.ActiveUserID))
                    {
                        // SaveInvoice fills InvoiceID through the ref parameter, and that ID picks
                        // the invoice to email or display.
                        SuhInvoices.ReproduceInvoice(email, invoice.InvoiceID);
                    }
                    else
                    {
                        MessageBox.Show(errMsg, "Semper",MessageBoxButtons.OK,MessageBoxIcon.Error);
                        // On a failed save the grid is not refreshed, even though reallocations
                        // made above may already have been stored.
                        return;
                    }
                }
            }
            // Refresh the window
            if (mRes.GroupReservationFolio > 0)
                loadGroupTrans();
            else
                loadResTrans();
            // The reload follows the group folio and not the checkbox, but fillGrid still applies
            // the checkbox, so an unchecked group folio shows only its own rows.
            fillGrid(mTranArr);

            // The invoice list opens with a flag that is true for statuses up to and including
            // in-house.
            SuhInvoices cl = new SuhInvoices(mRes.ReservationStatusID <= (int)ReservationStatusTypes.InHouse);
            // The list opens on this reservation's invoices so the new one can be seen.
            cl.initialiseRes(mRes.ReservationID);
            // ShowDialog is modal, so the empty-grid check below runs only after the invoice list
            // is closed.
            cl.ShowDialog(this);

            // Once every charge is invoiced the form closes itself.
            if (dataGridViewCustomInv.Rows.Count == 0)
            {
                this.Close();
            }
        }
    }
}
