/*
 * Manages stock closes from a fixed-size dialog. The constructor checks for an active database and
 * for stock control, keeps the result in mStockControlActive, and then fills the list through
 * loadStockCloseList. That method fetches the closes from the server and hands them to
 * packListView, which turns each close into a list item. Performing a close asks for confirmation,
 * calls the server with the active user, and reloads the list when the call succeeds. Generating a
 * report needs stock control, a non-empty list and a selection, then passes the selected close's
 * id, read from the item's Tag, to the stock report.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using JalvaVel;
using SharedUtils;

namespace ZenviDex {

    /// <summary>
    /// Lists past stock closes, performs a new close, and opens the stock report for the selected
    /// close.
    /// </summary>
    public class SuhClosingStock : FormTemplate {
        /// <summary>
        /// InitializeComponent has to run first, because the list view and buttons used below are
        /// created there.
        /// </summary>
        public SuhClosingStock() {
            InitializeComponent();

            // Without an active database the form opens with an empty list and mStockControlActive
            // left false.
            if (!SdlDB.Active) { return; }

            // This flag also gates the report button, so a stock close can still be started while
            // the list stays empty.
            mStockControlActive = SdlDB.DBServer.MayExecuteApp(2048);
            if(!mStockControlActive) {
                MessageBox.Show(
                      this
                    , "Stock Control needs to be Activated to use this function."
                    , "Semper"
                    , MessageBoxButtons.OK
                    , MessageBoxIcon.Error
                    );
                return;
            }

            loadStockCloseList();

        }
        
        /// <summary>
        /// Called at startup and again after each successful close, so the list is rebuilt from
        /// what the server returns each time.
        /// </summary>
        private void loadStockCloseList() {

            List<JalvaVel.LordaliaWCF.StockCloseStockCloseListItem> oList = SdlDB.DBServer.GetClosingStockList();

            packListView(oList);
        }
        private IContainer components;
        private GroupBox groupBoxClosingStock;
        private ListView ClosingStockListView;
        private ColumnHeader ID;
        private ColumnHeader Date;
        private ColumnHeader CreatedBy;
        private Button GenerateButton;
        private Button CloseButton;
        private Button GenerateReportBtn;


        private void packListView(List<JalvaVel.LordaliaWCF.StockCloseStockCloseListItem> pList) {
            // An empty or null list leaves the current items in place rather than clearing them.
            if(pList == null || pList.Count <= 0) { return; }

            List<ListViewItem> oItems = new List<ListViewItem>();

            foreach(JalvaVel.LordaliaWCF.StockCloseStockCloseListItem oItem in pList) {

                // The three strings fill the designer's columns in order: ID, Closed Date and
                // Created By. CloseDate uses the default DateTime text for the current culture.
                ListViewItem oNewItem = new ListViewItem(new String[] { 
                      oItem.ClosingStockListID.ToString()
                    , oItem.CloseDate.ToString()
                    , oItem.CreatedUser
                });

                // The report button reads the id back from Tag, so Tag must always hold an Int32
                // for the cast there to succeed.
                oNewItem.Tag = oItem.ClosingStockListID;

                oItems.Add(oNewItem);
            }

            // All items are built before the list is touched, so it is only cleared when
            // replacements exist. BeginUpdate and EndUpdate let the clear and refill redraw the
            // list once rather than once per item.
            ClosingStockListView.BeginUpdate();
            ClosingStockListView.Items.Clear();
            ClosingStockListView.Items.AddRange(oItems.ToArray());
            ClosingStockListView.EndUpdate();
        }

        private void GenerateButton_Click(object sender, EventArgs e) {


            // A close cannot be undone, so nothing runs unless the user explicitly answers Yes.
            if(MessageBox.Show(
                 this
                    , "You are about to perform a stock close for " + DateTime.Now.ToString("dd MMMM yyyy  HH:mm:ss") + ". " 
                    +"\nOnce performed the stock close cannot be reversed. " + "\n\n" + "Would you like to continue?"
                    , "Semper"
                    , MessageBoxButtons.YesNo
                    , MessageBoxIcon.Question
                    ) != DialogResult.Yes) { return; }

            // The wait cursor covers both the server call and the reload that follows it.
            this.Cursor = Cursors.WaitCursor;

            // The list is only reloaded when the server reports success; on failure the previous
            // list stays as it is.
            if(SdlDB.DBServer.CloseStock(SdlCache.ActiveUserID)) {
                loadStockCloseList();
            }
            this.Cursor = Cursors.Default;


        }

        /// <summary>
        /// The three checks run in order, so each message describes the first condition that fails.
        /// </summary>
        private void GenerateReportBtn_Click(object sender, EventArgs e) {

            if(!mStockControlActive) {
                MessageBox.Show(
                      this
                    , "Stock Control needs to be Activated to use this function."
                    , "Semper"
                    , MessageBoxButtons.OK
                    , MessageBoxIcon.Error
                    );
                return;
            }

            // This is checked before the selection, so an empty list gets its own message instead
            // of the prompt to select a close.
            if(ClosingStockListView.Items == null || ClosingStockListView.Items.Count <= 0) {
                MessageBox.Show(
                      this
                    , "No Stock Closes have been processed before. " + "\n" + "First process a stock close and try again"
                    , "Semper"
                    , MessageBoxButtons.OK
                    , MessageBoxIcon.Error
                    );
                return;
            }

            if(ClosingStockListView.SelectedItems == null || ClosingStockListView.SelectedItems.Count <= 0) {
                MessageBox.Show(
                      this
                    , "Please first select a Stock Close."
                    , "Semper"
                    , MessageBoxButtons.OK
                    , MessageBoxIcon.Error
                    );
                return;
            }


            // MultiSelect is off, so the first selected item is the only one.
            Int32 lSelectedId = (int)ClosingStockListView.SelectedItems[0].Tag;

            // The report is built with the selected close id and the current time.
            this.Cursor = Cursors.WaitCursor;

            // The report object does its work from its constructor; the instance itself is not
            // kept.
            new SalesStockAnalysis(SalesStockAnalysis.reportType.StockReport, lSelectedId, DateTime.Now);

            this.Cursor = Cursors.Default;

        }


        /// <summary>
        /// The constructor sets this once. It stays false when the database is inactive, so the
        /// report button refuses in that case as well.
        /// </summary>
        private Boolean          mStockControlActive = false;
        
        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBoxClosingStock = new System.Windows.Forms.GroupBox();
            this.ClosingStockListView = new System.Windows.Forms.ListView();
            this.ID = new System.Windows.Forms.ColumnHeader();
            this.Date = new System.Windows.Forms.ColumnHeader();
            this.CreatedBy = new System.Windows.Forms.ColumnHeader();
            this.GenerateButton = new System.Windows.Forms.Button();
            this.CloseButton = new System.Windows.Forms.Button();
            this.GenerateReportBtn = new System.Windows.Forms.Button();
            this.groupBoxClosingStock.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxClosingStock
            // 
            this.groupBoxClosingStock.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxClosingStock.Controls.Add(this.ClosingStockListView);
            this.groupBoxClosingStock.Location = new System.Drawing.Point(12, 12);
            this.groupBoxClosingStock.Name = "groupBoxClosingStock";
            this.groupBoxClosingStock.Size = new System.Drawing.Size(316, 363);
            this.groupBoxClosingStock.TabIndex = 0;
            this.groupBoxClosingStock.TabStop = false;
            this.groupBoxClosingStock.Text = "Previous Stock Closes";
            // 
            // ClosingStockListView
            // 
            this.ClosingStockListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ClosingStockListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.ID,
            this.Date,
            this.CreatedBy});
            this.ClosingStockListView.FullRowSelect = true;
            this.ClosingStockListView.GridLines = true;
            this.ClosingStockListView.HideSelection = false;
            this.ClosingStockListView.Location = new System.Drawing.Point(6, 19);
            this.ClosingStockListView.MultiSelect = false;
            this.ClosingStockListView.Name = "ClosingStockListView";
            this.ClosingStockListView.Size = new System.Drawing.Size(296, 330);
            this.ClosingStockListView.TabIndex = 2;
            this.ClosingStockListView.UseCompatibleStateImageBehavior = false;
            this.ClosingStockListView.View = System.Windows.Forms.View.Details;
            // 
            // ID
            // 
            this.ID.Text = "ID";
            this.ID.Width = 45;
            // 
            // Date
            // 
            this.Date.Text = "Closed Date";
            this.Date.Width = 140;
            // 
            // CreatedBy
            // 
            this.CreatedBy.Text = "Created By";
            this.CreatedBy.Width = 134;
            // 
            // GenerateButton
            // 
            this.GenerateButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.GenerateButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.GenerateButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.GenerateButton.Location = new System.Drawing.Point(12, 381);
            this.GenerateButton.Name = "GenerateButton";
            this.GenerateButton.Size = new System.Drawing.Size(103, 50);
            this.GenerateButton.TabIndex = 157;
            this.GenerateButton.Text = "Perform Stock Close";
            this.GenerateButton.Click += new System.EventHandler(this.GenerateButton_Click);
            // 
            // CloseButton
            // 
            this.CloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.CloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CloseButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.CloseButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.CloseButton.Location = new System.Drawing.Point(253, 437);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(75, 50);
            this.CloseButton.TabIndex = 158;
            this.CloseButton.Text = "Close";
            // 
            // GenerateReportBtn
            // 
            this.GenerateReportBtn.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.GenerateReportBtn.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.GenerateReportBtn.Location = new System.Drawing.Point(186, 381);
            this.GenerateReportBtn.Name = "GenerateReportBtn";
            this.GenerateReportBtn.Size = new System.Drawing.Size(142, 25);
            this.GenerateReportBtn.TabIndex = 12;
            this.GenerateReportBtn.Text = "Generate Report";
            this.GenerateReportBtn.Click += new System.EventHandler(this.GenerateReportBtn_Click);
            // 
            // SuhClosingStock
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(340, 499);
            this.Controls.Add(this.GenerateReportBtn);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.GenerateButton);
            this.Controls.Add(this.groupBoxClosingStock);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(348, 530);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(348, 530);
            this.Name = "SuhClosingStock";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Stock Closes";
            this.groupBoxClosingStock.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion


    }
}
