/*
 * Shows one attachment's tab in a fixed-size, read-only window with a transaction grid, a total
 * and a print button. The constructor loads the tab record and its transactions from the server by
 * the attachment's PosTabID, reorders the transactions into groups, then fills the text boxes and
 * grid in one pass. The grid and total use the reordered list but skip cancelled rows. Printing
 * sends that whole list along with the terminal's printer, the tab name and the shown user name.
 * mTotal is only added to in the display step, so that step must run once and after reordering.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JalvaVel;
using BelraBex;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    /// <summary>
    /// Read-only view of one attachment's tab. All data loads once in the constructor, so the form
    /// does not change if the tab is edited while it is open.
    /// </summary>
    public class FennolioAttachmentDetails : FormTemplate
    {
        private SdhPosTab mPosTab;
        /// <summary>
        /// Supplies the tab ID, the user ID for the name lookup and the creation date; it is set
        /// once in the constructor and only read after that.
        /// </summary>
        private SdlAttachment mAtt;
        /// <summary>
        /// Starts as the server's list and is replaced by the grouped copy from
        /// reOrderTransactions, which both the grid and the printed docket use.
        /// </summary>
        private List<SdhTransaction> mTransactions;
        /// <summary>
        /// Starts at zero and grows by each shown row's rounded line total; its final value is
        /// written to textBoxTotal.
        /// </summary>
        private decimal mTotal;

        private IContainer components = null;
        private Label lblTableName;
        private Label lblDateCreated;
        private Label label1;
        private ListView listViewTransactionDetails;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        private ColumnHeader columnHeader4;
        private TextBox textBoxTableName;
        private TextBox textBoxDate;
        private TextBox textBoxUserName;
        private Label label2;
        private Button btnClose;
        private TextBox textBoxTotal;
        private Button btnPrint;

        public FennolioAttachmentDetails(SdlAttachment pAtt)
        {
            InitializeComponent();

            mAtt = pAtt;
            // A fresh instance is handed to LoadPosTab1 by ref for it to fill.
            mPosTab = new SdhPosTab();
            // The tab and its transactions must load before reordering and display, which read
            // mTransactions and mPosTab.Name.
            SdlDB.DBServer.LoadPosTab1(ref mPosTab, mAtt.PosTabID);
            mTransactions = SdlDB.DBServer.GetPosTableTransactionsWeb(mAtt.PosTabID);

            reOrderTransactions();

            populateFormDisplay();
        }

        /// <summary>
        /// Rebuilds the list in six passes so lines group as products and packages, then levies,
        /// expenses, product 2, payments, and everything else. Each pass keeps the server's order
        /// within its group.
        /// </summary>
        private void reOrderTransactions()
        {
            List<SdhTransaction> newTransactions = new List<SdhTransaction>();
            bool firstProduct = true;
            // Each pass walks the whole list and appends the rows of one group, so groups appear
            // in pass order. For example, rows [payment, product 7, levy] come out as [product 7,
            // levy, payment].
            for (int x = 0; x < 6; x++)
            {
                foreach (SdhTransaction t in mTransactions)
                {
                    if (!firstProduct && x == 1)
                        break;

                    switch (x)
                    {
                        case 0:
                            // ProductID 2 is held back here so those rows land after expenses in
                            // pass 3. Package rows are added whatever their ProductID.
                            if (((t.ProductID > 0) && (t.ProductID != 2)) || (t.PackageID > 0)) 
                                newTransactions.Add(t);
                            break;
                        case 1:
                            if (t.LevyID > 0) 
                                newTransactions.Add(t);
                            break;
                        case 2:
                            if (t.ExpenseTypeID > 0) 
                                newTransactions.Add(t);
                            break;
                        case 3:
                            if (t.ProductID == 2)
                                newTransactions.Add(t);
                            break;
                        case 4:
                            if (t.PaymentTypeID > 0) 
                                newTransactions.Add(t);
                            break;
                        case 5:
                            // The two product tests together leave only rows with ProductID of
                            // zero or less, so this pass picks up lines that carry none of the
                            // other IDs.
                            if ((((t.ProductID <= 0) || (t.ProductID == 2)) && 
                                (t.PackageID <= 0) && (t.LevyID <= 0) && (t.ExpenseTypeID <= 0) && 
                                (t.ProductID != 2) && (t.PaymentTypeID <= 0)))
                                newTransactions.Add(t);
                            break;
                        default:
                            break;
                    }
                }
            }
            // Every row meets at least one pass's test, because a row whose IDs are all zero or
            // less falls to pass 5, so no row is lost in the swap.
            mTransactions = newTransactions;
        }

        private void populateFormDisplay()
        {
            string lUserName = SdlCache.GetUserFirstLastName(mAtt.UserID);

            textBoxTableName.Text = "" + mPosTab.Name.ToString();
            // A null or empty name from the cache shows as an empty box.
            textBoxUserName.Text = ((!string.IsNullOrEmpty(lUserName)) ? "" + lUserName : "");
            textBoxDate.Text = "" + mAtt.DateCreated.ToString();

            // BeginUpdate holds repainting until EndUpdate, so the grid redraws once after all
            // rows are added.
            listViewTransactionDetails.BeginUpdate();
            listViewTransactionDetails.Items.Clear();
            decimal lTotal = 0M;
            decimal lAmount = 0M; ;
            foreach (SdhTransaction t in mTransactions)
            {
                // Cancelled rows and rows with TransactionID of zero or less stay out of the grid
                // and the total. They remain in mTransactions, so they still reach the printed
                // docket.
                if ((t.IsCancelled == false) && (t.TransactionID > 0))
                {
                    ListViewItem li = new ListViewItem("" + t.Comments.ToString());
                    li.SubItems.Add("" + t.Quantity.ToString());

                    // Away-from-zero rounding turns 2.345 into 2.35, where the default banker's
                    // rounding would give 2.34.
                    lAmount = decimal.Round(t.Amount, 2, MidpointRounding.AwayFromZero);
                    li.SubItems.Add("" + lAmount.ToString());

                    // The line total is rounded from the unrounded amount, not from the shown unit
                    // price. Amount 12.345 with Quantity 3 shows 12.35 but totals 37.04, not
                    // 37.05.
                    lTotal = decimal.Round(t.Amount * (decimal)t.Quantity, 2, MidpointRounding.AwayFromZero);
                    li.SubItems.Add("" + lTotal.ToString());

                    listViewTransactionDetails.Items.Add(li);

                    // mTotal sums the rounded line totals and is never reset, so this method
                    // relies on running only once per form.
                    mTotal = mTotal + lTotal;
                }
            }
            // Centres the Quantity column, the second of the four.
            listViewTransactionDetails.Columns[1].TextAlign = HorizontalAlignment.Center;
            listViewTransactionDetails.EndUpdate();
            // Shows the sum with an "R " prefix and the decimal's own digits; for example, line
            // totals 37.04 and 10.00 give "R 47.04".
            textBoxTotal.Text = "" + "R " + mTotal.ToString();
        }

        #region buttons
        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            SdhTerminal selfTerm = new SdhTerminal();
            // Only the printer is copied, from the first terminal whose trimmed number matches the
            // active one. With no match, selfTerm keeps the Printer value of a new SdhTerminal.
            foreach (SdhTerminal term in SdlCache.Terminals)
            {
                if (term.TermNo.Trim() == SdlCache.ActiveTerminal.TerminalNo.Trim())
                {
                    selfTerm.Printer = term.Printer;
                    break;
                }
            }

            SdlVenueInfo lVenue = SdlDB.DBServer.GetActiveVenue();
            // Passes textBoxUserName.Text, so the docket carries the same name the form shows, or
            // an empty string.
            SdlDB.DBServer.PosPrintTransDetailDocket(mTransactions, selfTerm, mPosTab.Name, false, textBoxUserName.Text, "", 
                -1, lVenue.ZapperSiteID, false, -1, SdlCache.ActiveUserID);
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Designer layout: the minimum and maximum sizes are equal so the window cannot be
        /// resized, and all three text boxes are read-only.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblTableName = new Label();
            this.lblDateCreated = new Label();
            this.label1 = new Label();
            this.listViewTransactionDetails = new ListView();
            this.columnHeader1 = new ColumnHeader();
            this.columnHeader2 = new ColumnHeader();
            this.columnHeader3 = new ColumnHeader();
            this.columnHeader4 = new ColumnHeader();
            this.textBoxTableName = new TextBox();
            this.textBoxDate = new TextBox();
            this.textBoxUserName = new TextBox();
            this.label2 = new Label();
            this.btnClose = new Button();
            this.textBoxTotal = new TextBox();
            this.btnPrint = new Button();
            this.SuspendLayout();
            // 
            // lblTableName
            // 
            this.lblTableName.AutoSize = true;
            this.lblTableName.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.lblTableName.Location = new Point(12, 9);
            this.lblTableName.Name = "lblTableName";
            this.lblTableName.Size = new Size(68, 13);
            this.lblTableName.TabIndex = 1;
            this.lblTableName.Text = "Table Name:";
            // 
            // lblDateCreated
            // 
            this.lblDateCreated.AutoSize = true;
            this.lblDateCreated.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.lblDateCreated.Location = new Point(12, 35);
            this.lblDateCreated.Name = "lblDateCreated";
            this.lblDateCreated.Size = new Size(73, 13);
            this.lblDateCreated.TabIndex = 2;
            this.lblDateCreated.Text = "Date Created:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.label1.Location = new Point(12, 60);
            this.label1.Name = "label1";
            this.label1.Size = new Size(93, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Closed Username:";
            // 
            // listViewTransactionDetails
            // 
            this.listViewTransactionDetails.Columns.AddRange(new ColumnHeader[] {
                this.columnHeader1,
                this.columnHeader2,
                this.columnHeader3,
                this.columnHeader4});
            this.listViewTransactionDetails.GridLines = true;
            this.listViewTransactionDetails.Location = new Point(12, 83);
            this.listViewTransactionDetails.Name = "listViewTransactionDetails";
            this.listViewTransactionDetails.Size = new Size(461, 241);
            this.listViewTransactionDetails.TabIndex = 4;
            this.listViewTransactionDetails.UseCompatibleStateImageBehavior = false;
            this.listViewTransactionDetails.View = View.Details;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Product Description";
            this.columnHeader1.Width = 196;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Quantity";
            this.columnHeader2.Width = 58;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Ammount";
            this.columnHeader3.Width = 97;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "Total";
            this.columnHeader4.Width = 105;
            // 
            // textBoxTableName
            // 
            this.textBoxTableName.Location = new Point(111, 6);
            this.textBoxTableName.Name = "textBoxTableName";
            this.textBoxTableName.ReadOnly = true;
            this.textBoxTableName.Size = new Size(157, 20);
            this.textBoxTableName.TabIndex = 5;
            // 
            // textBoxDate
            // 
            this.textBoxDate.Location = new Point(111, 31);
            this.textBoxDate.Name = "textBoxDate";
            this.textBoxDate.ReadOnly = true;
            this.textBoxDate.Size = new Size(157, 20);
            this.textBoxDate.TabIndex = 6;
            // 
            // textBoxUserName
            // 
            this.textBoxUserName.Location = new Point(111, 57);
            this.textBoxUserName.Name = "textBoxUserName";
            this.textBoxUserName.ReadOnly = true;
            this.textBoxUserName.Size = new Size(157, 20);
            this.textBoxUserName.TabIndex = 7;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.label2.Location = new Point(326, 331);
            this.label2.Name = "label2";
            this.label2.Size = new Size(48, 13);
            this.label2.TabIndex = 8;
            this.label2.Text = "Total : ";
            // 
            // btnClose
            // 
            this.btnClose.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.btnClose.Location = new Point(398, 354);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(75, 23);
            this.btnClose.TabIndex = 10;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            // 
            // textBoxTotal
            // 
            this.textBoxTotal.Location = new Point(380, 328);
            this.textBoxTotal.Name = "textBoxTotal";
            this.textBoxTotal.ReadOnly = true;
            this.textBoxTotal.Size = new Size(93, 20);
            this.textBoxTotal.TabIndex = 11;
            // 
            // btnPrint
            // 
            this.btnPrint.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.btnPrint.Location = new Point(317, 354);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Size = new Size(75, 23);
            this.btnPrint.TabIndex = 12;
            this.btnPrint.Text = "Print";
            this.btnPrint.UseVisualStyleBackColor = true;
            this.btnPrint.Click += new EventHandler(this.btnPrint_Click);
            // 
            // FennolioAttachmentDetails
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(486, 385);
            this.Controls.Add(this.btnPrint);
            this.Controls.Add(this.textBoxTotal);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textBoxUserName);
            this.Controls.Add(this.textBoxDate);
            this.Controls.Add(this.textBoxTableName);
            this.Controls.Add(this.listViewTransactionDetails);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lblDateCreated);
            this.Controls.Add(this.lblTableName);
            this.MaximizeBox = false;
            this.MaximumSize = new Size(494, 415);
            this.MinimizeBox = false;
            this.MinimumSize = new Size(494, 415);
            this.Name = "FennolioAttachmentDetails";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Attachment Details";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
