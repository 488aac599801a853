/*
 * Lists sales transactions that still need stock handling, in three tabs picked by radio buttons:
 * unprocessed sales grouped by reservation, storage area and product; reversed sales that were
 * deducted and then cancelled; and sales with no storage area. load rebuilds the columns and rows
 * for the checked tab and stores a StockItem in each row's Tag, and doEnable then decides which
 * buttons can be used. Process deducts stock and marks the grouped transactions StockUpdated.
 * Re-enter adds reversed quantities back by refilling goods-received layers or creating new ones.
 * Write Off excludes transactions, and for reversed sales also records a stock loss. Each action
 * logs an activity and calls load again, and getUnProcessedSQL keeps the loading and updating
 * queries selecting the same transactions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Windows.Forms;
using JalvaVel;
using BelraBex;
using static BelraBex.Enums;
using static BelraBex.Structs;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    public partial class FennolioStockStatus : FormTemplate
    {
        private Button CloseButton;
        private ListView StockListView;
        private RadioButton radioButtonUnprocessed;
        private RadioButton radioButtonReversed;
        private Button buttonProcess;
        private Button buttonReEnter;
        private Button buttonWriteOff;
        private RadioButton radioButtonStorageArea;
        private ComboBox StorageAreaComboBox;
        private Button buttonStorageArea;
        private Button DeselectAllButton;
        private Button SelectAllButton;
        private System.ComponentModel.Container components;
        /// <summary>
        /// Tab requested by the caller: 1 Unprocessed, 2 Reversed, 3 Storage Area. Any other value,
        /// including the default -1, keeps the designer's initial choice, which is Unprocessed.
        /// </summary>
        private int mSelectTab = -1;
        /// <summary>
        /// Row payload kept in ListViewItem.Tag. Only the fields the current tab loads are set; the
        /// rest stay 0.
        /// </summary>
        private struct StockItem
        {
            /// <summary>
            /// Process and Write Off treat a value of 0 or less as a sale with no reservation and
            /// match it with ReservationID IS NULL.
            /// </summary>
            public int ReservationID;
            /// <summary>
            /// Set only by the Reversed tab, where re-entry and write-off work on one transaction
            /// at a time.
            /// </summary>
            public int TransactionID;
            public int ProductID;
            public int StorageAreaID;
            /// <summary>
            /// On the Unprocessed tab this is the sum over every transaction grouped into the row.
            /// On the Reversed tab it is a single transaction's quantity.
            /// </summary>
            public short Quantity;
        }

        /// <summary>
        /// The constructor loads with the designer default (Unprocessed) checked, and setting
        /// another radio button then fires CheckedChanged, which reloads for that tab. With
        /// pSelectTab 1 the button is already checked, so no event fires and the list is loaded
        /// only once.
        /// </summary>
        public FennolioStockStatus(int pSelectTab = -1)
        {
            // Must run first, because loadStorageAreas and load fill controls that it creates.
            InitializeComponent();
            // Without an active database the form opens empty and no cache or query is touched.
            if (SdlDB.Active == false) return;
            // Stored only after the database check, so a form opened without a database keeps the
            // default of -1.
            mSelectTab = pSelectTab;
            loadStorageAreas();
            load();

            //If they clicked in the TLF open the tab as the show
            switch (mSelectTab)
            {
                case 1:
                    radioButtonUnprocessed.Checked = true;
                    break;
                case 2:
                    radioButtonReversed.Checked = true;
                    break;
                case 3:
                    radioButtonStorageArea.Checked = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Disposes the designer container when there is one, then lets the base form release its
        /// own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-generated layout: texts and positions come from the form's resources. All three
        /// radio buttons share one CheckedChanged handler, ItemChecked drives doEnable, and the
        /// Load event runs the permission check.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FennolioStockStatus));
            this.CloseButton = new System.Windows.Forms.Button();
            this.StockListView = new System.Windows.Forms.ListView();
            this.radioButtonUnprocessed = new System.Windows.Forms.RadioButton();
            this.radioButtonReversed = new System.Windows.Forms.RadioButton();
            this.buttonProcess = new System.Windows.Forms.Button();
            this.buttonReEnter = new System.Windows.Forms.Button();
            this.buttonWriteOff = new System.Windows.Forms.Button();
            this.radioButtonStorageArea = new System.Windows.Forms.RadioButton();
            this.StorageAreaComboBox = new System.Windows.Forms.ComboBox();
            this.buttonStorageArea = new System.Windows.Forms.Button();
            this.DeselectAllButton = new System.Windows.Forms.Button();
            this.SelectAllButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // CloseButton
            // 
            resources.ApplyResources(this.CloseButton, "CloseButton");
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // StockListView
            // 
            this.StockListView.AllowColumnReorder = true;
            resources.ApplyResources(this.StockListView, "StockListView");
            this.StockListView.CheckBoxes = true;
            this.StockListView.FullRowSelect = true;
            this.StockListView.GridLines = true;
            this.StockListView.HideSelection = false;
            this.StockListView.MultiSelect = false;
            this.StockListView.Name = "StockListView";
            this.StockListView.UseCompatibleStateImageBehavior = false;
            this.StockListView.View = System.Windows.Forms.View.Details;
            this.StockListView.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.StockListView_ItemChecked);
            // 
            // radioButtonUnprocessed
            // 
            resources.ApplyResources(this.radioButtonUnprocessed, "radioButtonUnprocessed");
            this.radioButtonUnprocessed.Checked = true;
            this.radioButtonUnprocessed.Name = "radioButtonUnprocessed";
            this.radioButtonUnprocessed.TabStop = true;
            this.radioButtonUnprocessed.UseVisualStyleBackColor = true;
            this.radioButtonUnprocessed.CheckedChanged += new System.EventHandler(this.radioButtonReversed_CheckedChanged);
            // 
            // radioButtonReversed
            // 
            resources.ApplyResources(this.radioButtonReversed, "radioButtonReversed");
            this.radioButtonReversed.Name = "radioButtonReversed";
            this.radioButtonReversed.UseVisualStyleBackColor = true;
            this.radioButtonReversed.CheckedChanged += new System.EventHandler(this.radioButtonReversed_CheckedChanged);
            // 
            // buttonProcess
            // 
            resources.ApplyResources(this.buttonProcess, "buttonProcess");
            this.buttonProcess.Name = "buttonProcess";
            this.buttonProcess.Click += new System.EventHandler(this.buttonProcess_Click);
            // 
            // buttonReEnter
            // 
            resources.ApplyResources(this.buttonReEnter, "buttonReEnter");
            this.buttonReEnter.Name = "buttonReEnter";
            this.buttonReEnter.Click += new System.EventHandler(this.buttonReEnter_Click);
            // 
            // buttonWriteOff
            // 
            resources.ApplyResources(this.buttonWriteOff, "buttonWriteOff");
            this.buttonWriteOff.Name = "buttonWriteOff";
            this.buttonWriteOff.Click += new System.EventHandler(this.buttonWriteOff_Click);
            // 
            // radioButtonStorageArea
            // 
            resources.ApplyResources(this.radioButtonStorageArea, "radioButtonStorageArea");
            this.radioButtonStorageArea.Name = "radioButtonStorageArea";
            this.radioButtonStorageArea.UseVisualStyleBackColor = true;
            this.radioButtonStorageArea.CheckedChanged += new System.EventHandler(this.radioButtonReversed_CheckedChanged);
            // 
            // StorageAreaComboBox
            // 
            resources.ApplyResources(this.StorageAreaComboBox, "StorageAreaComboBox");
            this.StorageAreaComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.StorageAreaComboBox.FormattingEnabled = true;
            this.StorageAreaComboBox.Name = "StorageAreaComboBox";
            // 
            // buttonStorageArea
            // 
            resources.ApplyResources(this.buttonStorageArea, "buttonStorageArea");
            this.buttonStorageArea.Name = "buttonStorageArea";
            this.buttonStorageArea.Click += new System.EventHandler(this.buttonStorageArea_Click);
            // 
            // DeselectAllButton
            // 
            resources.ApplyResources(this.DeselectAllButton, "DeselectAllButton");
            this.DeselectAllButton.Name = "DeselectAllButton";
            this.DeselectAllButton.Click += new System.EventHandler(this.DeselectAllButton_Click);
            // 
            // SelectAllButton
            // 
            resources.ApplyResources(this.SelectAllButton, "SelectAllButton");
            this.SelectAllButton.Name = "SelectAllButton";
            this.SelectAllButton.Click += new System.EventHandler(this.SelectAllButton_Click);
            // 
            // FennolioStockStatus
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.SelectAllButton);
            this.Controls.Add(this.DeselectAllButton);
            this.Controls.Add(this.buttonStorageArea);
            this.Controls.Add(this.StorageAreaComboBox);
            this.Controls.Add(this.radioButtonStorageArea);
            this.Controls.Add(this.buttonWriteOff);
            this.Controls.Add(this.buttonReEnter);
            this.Controls.Add(this.buttonProcess);
            this.Controls.Add(this.radioButtonReversed);
            this.Controls.Add(this.radioButtonUnprocessed);
            this.Controls.Add(this.StockListView);
            this.Controls.Add(this.CloseButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FennolioStockStatus";
            this.Load += new System.EventHandler(this.FennolioStockStatus_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Closes the form without touching any data. Changes already made by the action buttons
        /// are committed as each one runs.
        /// </summary>
        private void CloseButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Adds only active storage areas from the cache to the combo. Each entry pairs the area
        /// name (mDesc) with its AreaID (mID). The constructor calls it before the first load.
        /// </summary>
        private void loadStorageAreas()
        {
            SdlCache.ComboStruct pCBS;
            pCBS = new SdlCache.ComboStruct();
            foreach (StorageArea mStorageArea in SdlCache.StorageAreas)
            {
                if (mStorageArea.IsActive)
                {
                    pCBS.mDesc = mStorageArea.Name;
                    pCBS.mID = mStorageArea.AreaID;
                    StorageAreaComboBox.Items.Add(pCBS);
                }
            }
            this.StorageAreaComboBox.DisplayMember = "Name";
        }

        /// <summary>
        /// Returns a condition that starts with a space, so callers can append it straight after
        /// the word WHERE. Both the load queries and the UPDATE statements use it, so rows are
        /// marked or excluded with the same filter that listed them. pStockUpdated false selects
        /// sales not yet deducted, and true selects sales already deducted.
        /// </summary>
        private string getUnProcessedSQL(bool pStockUpdated, bool pStorageArea)
        {
            // Shared filter: sold product lines with a positive quantity, the given StockUpdated
            // flag, and not excluded. The product must be a stock item, recipe or small product.
            // Callers add the cancel and date conditions themselves.
            var mSQLString =
                " (SdTransactions.ProductID > 0) AND (SdTransactions.Quantity > 0) AND (SdTransactions.StockUpdated=" +SdlDB.SQLBoolean(pStockUpdated) + ")" + " AND (SdTransactions.ProductID IN (SELECT SdlProducts.ProductID FROM SdlProducts WHERE SdlProducts.StockItem=" + SdlDB.SQLBoolean(true) + " OR SdlProducts.IsRecipe=" + SdlDB.SQLBoolean(true) + " OR SdlProducts.IsSmallProduct=" + SdlDB.SQLBoolean(true) + "))" + 
                " AND (SdTransactions.StockExcluded=" + SdlDB.SQLBoolean(false) + ")";
            if (pStorageArea)
            {
                // Only sales after the latest stock take count. The stock take can be for this
                // product or for the product whose SmallUnitProductID points at it, and it must be
                // in the same storage area. With no stock take, a fixed early date is used, so
                // every sale qualifies.
                mSQLString += " AND (SdTransactions.DateEffective>(SELECT ISNULL(MAX(SdlStockTake.StockTakeDateTime),'2000/01/01') FROM SdlStockTake WHERE ((SdlStockTake.ProductID=SdTransactions.ProductID) OR (SdlStockTake.ProductID=(SELECT ISNULL(ProductID,-1) FROM SdlProducts (NOLOCK) WHERE SmallUnitProductID=SdTransactions.ProductID))) AND SdlStockTake.StorageAreaID=SdTransactions.StorageAreaID))";
                // Only the first two tabs pass pStorageArea true, so they see only sales that have
                // an area.
                mSQLString += " AND (SdTransactions.StorageAreaID IS NOT NULL)";
            }
            else
            {
                // The storage-area tab lists exactly the sales with no area assigned.
                mSQLString += " AND (SdTransactions.StorageAreaID IS NULL)";
            }
            
            // The fragment never includes the cancel or date conditions. Each caller appends the
            // ones that fit its tab.
            return mSQLString;
        }
        
        /// <summary>
        /// Rebuilds the list for whichever radio button is checked. If none is checked, the list is
        /// left empty. Called by the constructor, by the radio handler and at the end of every
        /// action.
        /// </summary>
        private void load()
        {
            // Checked again here because the radio handler and the action buttons call load
            // directly, not only the constructor.
            if (SdlDB.Active == false) return;
            try
            {
                // BeginUpdate holds back repainting while columns and rows are replaced, and the
                // later EndUpdate repaints once.
                StockListView.BeginUpdate();
                StockListView.Items.Clear();
                // Columns are rebuilt as well as rows because each tab shows a different set of
                // columns.
                StockListView.Columns.Clear();

                if (radioButtonUnprocessed.Checked == true)
                {
                    // Column order matters: Process builds its warning messages from SubItems[2]
                    // (product) and SubItems[3] (storage area) of these rows.
                    StockListView.Columns.Add("Folio No", 100);
                    StockListView.Columns.Add("Arrival", 75);
                    StockListView.Columns.Add("Product", 160);
                    StockListView.Columns.Add("Storage Area", 150);
                    StockListView.Columns.Add("QTY", 80);
                    // One row per reservation, storage area and product, with the quantities
                    // summed. Only sales already effective are included. Process and Write Off
                    // match the same grouping and filter again, so they act on every transaction
                    // behind a row.
                    var mSQLString = "SELECT ProductID,StorageAreaID, SUM(Quantity),ReservationID,(SELECT DateArrival FROM SdReservations R WHERE R.ReservationID=SdTransactions.ReservationID) FROM SdTransactions WHERE" + getUnProcessedSQL(false, true) + " AND (SdTransactions.Cancel_TransactionID IS NULL) AND (SdTransactions.DateEffective<=GETDATE()) GROUP BY ReservationID,StorageAreaID,ProductID";
                    
                    // Row cells follow the SELECT order: 0 ProductID, 1 StorageAreaID, 2 summed
                    // quantity, 3 ReservationID, 4 arrival date from the reservation.
                    var mDataRows = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(mSQLString)).Rows;
                    foreach (DataRow mDataRow in mDataRows)
                    {
                        StockItem mStockItem;
                        mStockItem = new StockItem();
                        mStockItem.ProductID = SdlDB.SQLGetId(mDataRow[0]);
                        mStockItem.StorageAreaID = SdlDB.SQLGetId(mDataRow[1]);
                        // Convert.ToInt16 throws once the summed quantity exceeds 32767, and the
                        // whole load then fails.
                        mStockItem.Quantity = Convert.ToInt16(SdlDB.SQLGetId(mDataRow[2]));
                        mStockItem.ReservationID = SdlDB.SQLGetId(mDataRow[3]);
                        var mDate = SdlDB.SQLGetDateTime(mDataRow[4]);

                        // The cached product supplies the name, the recipe flag and the
                        // measurement fields that the cells below need.
                        SdhProduct mSdhProduct = SdlCache.GetProduct(mStockItem.ProductID);
                        // A zero reservation leaves the folio and arrival cells blank rather than
                        // showing 0 or a default date.
                        ListViewItem mListViewItem = new ListViewItem(mStockItem.ReservationID > 0 ? mStockItem.ReservationID.ToString() : "");
                        mListViewItem.SubItems.Add(mStockItem.ReservationID > 0 ? mDate.ToString("yyyy/MM/dd") : "");
                        // Recipes get " (R)" after the name, and this text also appears in
                        // Process's low-stock prompts.
                        mListViewItem.SubItems.Add(mSdhProduct.IsRecipe ? mSdhProduct.Name + " (R)" : mSdhProduct.Name);
                        // The area name comes from the cache by ID, so the query does not need to
                        // join the storage area table.
                        mListViewItem.SubItems.Add(SdlCache.GetStorageAreaName(mStockItem.StorageAreaID));
                        // Shows "sold / on hand". For a measured product, the balance (of the
                        // master product when it is a small product) is divided by SalesQuantity
                        // to give sale units: 5000 on hand with SalesQuantity 250 shows "/ 20".
                        // Unmeasured products show the raw balance, and recipes show only the
                        // quantity.
                        mListViewItem.SubItems.Add(mSdhProduct.IsRecipe == false ? mSdhProduct.MeasurementTypeID != (int)MeasurementTypes.Unit ? mStockItem.Quantity + " / " + System.Math.Round(SdlDB.DBServer.GetProductBalanceInStorageArea(mSdhProduct.IsSmallProduct ? mSdhProduct.MasterProductID : mStockItem.ProductID, mStockItem.StorageAreaID) / mSdhProduct.SalesQuantity, 2) : mStockItem.Quantity + " / " + System.Math.Round(SdlDB.DBServer.GetProductBalanceInStorageArea(mStockItem.ProductID, mStockItem.StorageAreaID), 2) : mStockItem.Quantity.ToString());
                        // The Tag holds the grouping key (reservation, area, product) that Process
                        // and Write Off use to find the underlying transactions again.
                        mListViewItem.Tag = mStockItem;
                        StockListView.Items.Add(mListViewItem);
                    }
                }
                else if (radioButtonReversed.Checked == true)
                {
                    // Reversed-tab columns. Folio is only shown here and is not kept in the Tag.
                    StockListView.Columns.Add("Product", 125);
                    StockListView.Columns.Add("Storage Area", 125);
                    StockListView.Columns.Add("QTY", 80);
                    StockListView.Columns.Add("Folio", 90);
                    StockListView.Columns.Add("Reason", 110);
                    // Reversed sales are those already deducted from stock (StockUpdated true)
                    // that have a cancel transaction. Each transaction is listed on its own,
                    // because re-entry and write-off work by TransactionID.
                    var mSQLString = "SELECT TransactionID,ProductID,StorageAreaID,Quantity,ReservationID,ChangeReason FROM SdTransactions WHERE" + getUnProcessedSQL(true, true) + " AND (Cancel_TransactionID IS NOT NULL) AND (DateEffective<=DateChanged)";
                    // Row cells follow the SELECT order: 0 TransactionID, 1 ProductID, 2
                    // StorageAreaID, 3 Quantity, 4 ReservationID, 5 ChangeReason.
                    var mDataRows = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(mSQLString)).Rows;
                    foreach (DataRow mDataRow in mDataRows)
                    {
                        StockItem mStockItem;
                        mStockItem = new StockItem();
                        mStockItem.TransactionID = SdlDB.SQLGetId(mDataRow[0]);
                        mStockItem.ProductID = SdlDB.SQLGetId(mDataRow[1]);
                        mStockItem.StorageAreaID = SdlDB.SQLGetId(mDataRow[2]);
                        // Read straight from the cell without SQLGetId, because this is one
                        // transaction's own quantity and not a sum.
                        mStockItem.Quantity = Convert.ToInt16(mDataRow[3]);
                        ListViewItem mListViewItem = new ListViewItem(SdlCache.GetProductName(mStockItem.ProductID));
                        mListViewItem.SubItems.Add(SdlCache.GetStorageAreaName(mStockItem.StorageAreaID));
                        mListViewItem.SubItems.Add(mStockItem.Quantity.ToString());
                        // The reservation is only displayed. Re-entry and write-off need just the
                        // transaction, product, area and quantity.
                        int mReservationID = SdlDB.SQLGetId(mDataRow[4]);
                        mListViewItem.SubItems.Add(mReservationID > 0 ? mReservationID.ToString() : "");
                        mListViewItem.SubItems.Add(SdlDB.SQLGetString(mDataRow[5]));
                        mListViewItem.Tag = mStockItem;
                        StockListView.Items.Add(mListViewItem);
                    }

                }
                else if (radioButtonStorageArea.Checked == true)
                {
                    // The storage-area tab shows only the product and its type name, since these
                    // sales have no area or reservation to show.
                    StockListView.Columns.Add("Product", 250);
                    StockListView.Columns.Add("Category", 250);
                    // Grouped by product only, since these sales have no storage area to group on.
                    var mSQLString = "SELECT ProductID FROM SdTransactions WHERE" + getUnProcessedSQL(false, false) + " AND (SdTransactions.Cancel_TransactionID IS NULL) AND (SdTransactions.DateEffective<=GETDATE()) GROUP BY ProductID";
                    var mDataRows = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(mSQLString)).Rows;
                    foreach (DataRow mDataRow in mDataRows)
                    {
                        StockItem mStockItem;
                        mStockItem = new StockItem();
                        // Only ProductID is set, so writing off a row here acts on every matching
                        // no-area sale of that product.
                        mStockItem.ProductID = SdlDB.SQLGetId(mDataRow[0]);
                        ListViewItem mListViewItem = new ListViewItem(SdlCache.GetProductName(mStockItem.ProductID));
                        mListViewItem.SubItems.Add(SdlCache.GetProductTypeNameFromProductID(mStockItem.ProductID));
                        mListViewItem.Tag = mStockItem;
                        StockListView.Items.Add(mListViewItem);
                    }
                }

                // Reached only if no query or conversion throws, and then the list repaints once
                // with all rows.
                StockListView.EndUpdate();
                // Button states depend on the tab and on the new rows, so they are recalculated
                // after every reload.
                doEnable();
            }
            catch (Exception mException)
            {
                // Failures are rethrown with context rather than leaving a half-filled list on
                // screen.
                throw new Exception("Could not load details", mException);
            }
        }

        /// <summary>
        /// All three radio buttons share this handler. Unchecking also fires it, so reloading only
        /// for the newly checked one avoids loading twice.
        /// </summary>
        private void radioButtonReversed_CheckedChanged(object sender, EventArgs e)
        {
            // The cast works because only the three radio buttons are wired to this handler.
            if (((RadioButton)sender).Checked == true)
            {
                load();
            }
        }

        /// <summary>
        /// Acts only on the Unprocessed tab with at least one checked row. For each checked group
        /// it checks the balance in that area, may ask the user, then deducts the quantity and
        /// marks the group's transactions StockUpdated.
        /// </summary>
        private void buttonProcess_Click(object sender, EventArgs e)
        {
            try
            {
                if (radioButtonUnprocessed.Checked == true)
                {
                    if (StockListView.CheckedItems.Count > 0)
                    {
                        // mExcludeIDs makes the low-stock prompt appear at most once per product.
                        // mExcludedProducts holds the products the user declined, so every other
                        // checked row for that product is skipped without asking again.
                        List<int> mExcludeIDs = new List<int>();
                        // Example: product A is checked in two areas and is short in the first. If
                        // the user answers No, A goes into mExcludedProducts and its second row is
                        // skipped silently. If the user answers Yes, the second row is deducted
                        // without another check, because A is already in mExcludeIDs.
                        List<int> mExcludedProducts = new List<int>();
                        StockItem mStockItem;
                        foreach (ListViewItem mLVItem in StockListView.CheckedItems)
                        {
                            // Unboxes a copy of the row's payload. Nothing here writes back to the
                            // Tag.
                            mStockItem = (StockItem)mLVItem.Tag;
                            SdhProduct mSdhProduct = SdlCache.GetProduct(mStockItem.ProductID);
                            if (mExcludedProducts.Contains(mSdhProduct.ProductID) == false)
                            {
                                // The doubled == true comparisons reduce to IsSmallProduct. A
                                // small product without a master falls through to the recipe or
                                // plain-product checks.
                                if ((mSdhProduct.IsSmallProduct == true) == true && mSdhProduct.MasterProductID > 0)
                                {
                                    // A small product draws on its master's stock. The master
                                    // balance is converted to small units by dividing by
                                    // SalesQuantity before it is compared with the sold quantity.
                                    if ((SdlDB.DBServer.GetProductBalanceInStorageArea(mSdhProduct.MasterProductID, mStockItem.StorageAreaID) / mSdhProduct.SalesQuantity) < mStockItem.Quantity && mExcludeIDs.Contains(mSdhProduct.ProductID) == false)
                                    {
                                        // Added before the prompt, so later rows of this product
                                        // skip the balance check whatever the answer is.
                                        mExcludeIDs.Add(mSdhProduct.ProductID);
                                        if (MessageBox.Show(this, "Not enough stock available for (" + mLVItem.SubItems[2].Text + ") in (" + mLVItem.SubItems[3].Text + ").\n\nDo you want to continue ?\n\nThis will result in a negative stock value.", "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                                        {
                                            mExcludedProducts.Add(mSdhProduct.ProductID);
                                            // Skips both the deduction and the StockUpdated
                                            // marking, so these transactions are listed again
                                            // after the reload.
                                            continue;
                                        }
                                    }
                                }
                                else if ((mSdhProduct.IsRecipe == true) == true && mExcludeIDs.Contains(mSdhProduct.ProductID) == false)
                                {
                                    // For recipes, each ingredient is checked against the recipe
                                    // quantity times the sold quantity. The warning only informs
                                    // the user: the recipe is still deducted.
                                    var mIngredients = SdlDB.DBServer.GetRecipeProducts(mSdhProduct.ProductID, DateTime.Now);
                                    // Added before the ingredient loop, so a recipe's ingredients
                                    // are checked only for its first checked row.
                                    mExcludeIDs.Add(mSdhProduct.ProductID);
                                    // Each short ingredient gets its own OK-only message, and
                                    // there is no way to skip the recipe from here.
                                    foreach (int mIngredient in mIngredients)
                                    {
                                        SdhProduct mSdhIngredient = SdlCache.GetProduct(mIngredient);
                                        // The per-recipe quantity is taken as of now, so it
                                        // follows the current recipe and not the one in force at
                                        // the sale.
                                        decimal mReceipeIngredientQuantity = SdlDB.DBServer.GetRecipeProductQuantity(mSdhProduct.ProductID, mSdhIngredient.ProductID, DateTime.Now);
                                        // A small-product ingredient is checked against its master
                                        // product's balance.
                                        if (SdlDB.DBServer.GetProductBalanceInStorageArea((mSdhIngredient.IsSmallProduct == true) && mSdhIngredient.MasterProductID > 0 ? mSdhIngredient.MasterProductID : mSdhIngredient.ProductID, mStockItem.StorageAreaID) < (mReceipeIngredientQuantity * mStockItem.Quantity))
                                            MessageBox.Show(this, "Not enough stock available for recipe (" + mLVItem.SubItems[2].Text + ") and product (" + mSdhIngredient.Name + ") in (" + mLVItem.SubItems[3].Text + ").\n\nThis will result in a negative stock value.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                    }
                                }
                                else
                                {
                                    // A plain product compares its own raw balance in the area
                                    // with the sold quantity, with no unit conversion.
                                    if ((SdlDB.DBServer.GetProductBalanceInStorageArea(mStockItem.ProductID, mStockItem.StorageAreaID) < mStockItem.Quantity) && mExcludeIDs.Contains(mSdhProduct.ProductID) == false)
                                    {
                                        mExcludeIDs.Add(mSdhProduct.ProductID);
                                        if (MessageBox.Show(this, "Not enough stock available for (" + mLVItem.SubItems[2].Text + ") in (" + mLVItem.SubItems[3].Text + ").\n\nDo you want to continue ?\n\nThis will result in a negative stock value.", "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                                        {
                                            mExcludedProducts.Add(mSdhProduct.ProductID);
                                            continue;
                                        }
                                    }
                                }

                                // Deducts the sold quantity. The rows are then marked StockUpdated
                                // so they leave this tab and cannot be deducted twice.
                                SdlDB.DBServer.UpdateStockOnHand(mStockItem.ProductID, mStockItem.StorageAreaID, mStockItem.Quantity * -1, false, SdlCache.ActiveUserID, 0, "");

                                //Update the database
                                var mSQLString = "UPDATE SdTransactions SET StockUpdated=" + SdlDB.SQLBoolean(true) + " WHERE" + getUnProcessedSQL(false, true) + " AND (SdTransactions.Cancel_TransactionID IS NULL) AND (SdTransactions.DateEffective<=GETDATE()) AND ProductID=" + mStockItem.ProductID.ToString() + " AND StorageAreaID=" + mStockItem.StorageAreaID.ToString() + " AND ReservationID" + (mStockItem.ReservationID > 0 ? "=" + SdlDB.SQLSetIdStr(mStockItem.ReservationID) : " IS NULL");
                                // Marks the group by the same filter plus product, area and
                                // reservation, so the transactions summed into this row are
                                // marked; a Tag ReservationID of 0 becomes IS NULL.
                                SdlDB.DBServer.SetDataSet1(mSQLString);
                            }
                        }

                        //Update Stock Activity
                        SdlDB.DBServer.AddActivity("User Processed outstanding stock", ActivityCategory._Stock, -1, SdlCache.ActiveUserID);

                        // Reloads so the processed groups disappear and the button states are
                        // recalculated.
                        load();

                    }
                }
            }
            catch (Exception mException)
            {
                // Rows already processed before a failure stay processed, because each group is
                // committed as it goes.
                throw new Exception("Could not update stock", mException);
            }
        }

        /// <summary>
        /// Acts only on the Reversed tab with checked rows. For each checked transaction it adds
        /// the quantity back to stock on hand, then restores goods-received layers, either for the
        /// product (or its master) or for each recipe ingredient, creating new lines for whatever
        /// cannot be refilled. At the end every checked transaction is marked StockExcluded.
        /// </summary>
        private void buttonReEnter_Click(object sender, EventArgs e)
        {
            try
            {
                if (radioButtonReversed.Checked == true)
                {
                    if (StockListView.CheckedItems.Count > 0)
                    {
                        StockItem mStockItem;
                        // Holds the amount still to return, in the base units of the layers being
                        // refilled. It is set afresh for each product and each ingredient.
                        decimal mQTY = 0;
                        decimal mReceivedOnHand = 0;
                        // Gets a leading comma for every ID, and the leading comma is removed
                        // after the loop.
                        string mTrranIDs = "";
                        var mOQueryReceivedOnHand = "";
                        // Shared by all ingredients of a recipe and overwritten for each layer row
                        // that is read.
                        decimal mOReceivedOnHand = 0;
                        foreach (ListViewItem mLVItem in StockListView.CheckedItems)
                        {
                            mStockItem = (StockItem)mLVItem.Tag;

                            //Store the TransactionIDs to exclude them later
                            mTrranIDs = mTrranIDs + "," + mStockItem.TransactionID.ToString();

                            //Alter the stock on hand
                            SdlDB.DBServer.UpdateStockOnHand(mStockItem.ProductID, mStockItem.StorageAreaID, mStockItem.Quantity, false, SdlCache.ActiveUserID, 0, "");

                            //REVERSED CREDIT Alter the Stock On Hand
                            List<DetailsStruct> mLstStockItems = new List<DetailsStruct>();
                            // Filled with the details of one new goods-received line. The list is
                            // saved after the product or after all ingredients.
                            DetailsStruct mStockItemStruct = new DetailsStruct();

                            SdhProduct mSdhProduct = SdlCache.GetProduct(mStockItem.ProductID);
                            SdhProduct mMasterSdhProduct = null;
                            if (mSdhProduct.IsSmallProduct == true && mSdhProduct.MasterProductID > 0)
                            {
                                // The master is loaded only for a small product that has one, and
                                // its unit settings drive the cost conversion below.
                                mMasterSdhProduct = SdlCache.GetProduct(mSdhProduct.MasterProductID);
                            }

                            SdhTransaction mTransaction = new SdhTransaction();
                            // Fills mTransaction by ref from the stored transaction. Its CostPrice
                            // and Tax1Perc feed the layer price match and any new line.
                            SdlDB.DBServer.LoadTransaction1(ref mTransaction, mStockItem.TransactionID);

                            if (mSdhProduct.IsRecipe == false)
                            {
                                // Requiring SalesQuantity > 0 keeps the conversions below from
                                // dividing by zero.
                                if (mSdhProduct.IsSmallProduct == true && mMasterSdhProduct != null && mSdhProduct.SalesQuantity > 0)
                                {
                                    // The cost is converted before the layer lookup because the
                                    // lookup compares it with UnitPrice, which is in the master's
                                    // units.
                                    if (mMasterSdhProduct.IsBulkProduct)
                                    {
                                        if (mMasterSdhProduct.MeasurementTypeID == (int)MeasurementTypes.Volume)
                                        {
                                            // Cost is rescaled from the small unit to the master's
                                            // bulk unit: SalesQuantity 250 and cost 2 give
                                            // 1000/250*2 = 8 per thousand units.
                                            mTransaction.CostPrice = ((1000M / mSdhProduct.SalesQuantity) * mTransaction.CostPrice);
                                        }
                                        else if (mMasterSdhProduct.MeasurementTypeID == (int)MeasurementTypes.Weight)
                                        {
                                            // Weight masters use millionths: SalesQuantity 500 and
                                            // cost 3 give 1000000/500*3 = 6000. A non-bulk master
                                            // with SalesQuantity 1000 instead scales by 1000/250
                                            // for a small product of 250.
                                            mTransaction.CostPrice = ((1000000M / mSdhProduct.SalesQuantity) * mTransaction.CostPrice);
                                        }
                                    }
                                    else
                                        if (mMasterSdhProduct.SalesQuantity > 0)
                                        mTransaction.CostPrice = ((mMasterSdhProduct.SalesQuantity / mSdhProduct.SalesQuantity) * mTransaction.CostPrice);
                                }

                                // Looks for goods-received lines of the product (the master when
                                // it is a small product) that have room left (TotUnitsReceived >
                                // GoodsOnHand). A positive cost also requires a matching unit
                                // price.
                                bool mExists = SdlDB.DBServer.CountRows("SdlGoodsReceivedDetail", "WHERE ProductID=" + SdlDB.SQLSetIdStr(mSdhProduct.IsSmallProduct && mSdhProduct.MasterProductID > 0 ? mSdhProduct.MasterProductID : mSdhProduct.ProductID) + " AND TotUnitsReceived > GoodsOnHand" + (mTransaction.CostPrice > 0 ? " AND UnitPrice=" + mTransaction.CostPrice.ToString(CultureInfo.InvariantCulture) : "")) > 0;
                                // Checks the sold product's own bulk flag here, not the master's,
                                // to decide how far the quantity is scaled.
                                if (mSdhProduct.IsBulkProduct)
                                {
                                    if (mSdhProduct.MeasurementTypeID == (int)MeasurementTypes.Volume)
                                    {
                                        // Bulk quantities are stored in thousandths (type 1) or
                                        // millionths (type 2) of a unit: 3 becomes 3000 or
                                        // 3000000.
                                        mQTY = ((mStockItem.Quantity) * 1000);
                                    }
                                    else if (mSdhProduct.MeasurementTypeID == (int)MeasurementTypes.Weight)
                                    {
                                        mQTY = ((mStockItem.Quantity) * 1000000);
                                    }
                                }
                                else if (mSdhProduct.MeasurementTypeID == (int)MeasurementTypes.Volume || mSdhProduct.MeasurementTypeID == (int)MeasurementTypes.Weight || mSdhProduct.IsSmallProduct == true)
                                {
                                    // Measured and small products are converted to base units: 4
                                    // sold at SalesQuantity 250 gives 1000.
                                    mQTY = (mStockItem.Quantity) * (mSdhProduct.SalesQuantity > 0 ? mSdhProduct.SalesQuantity : 1);
                                }
                                else
                                {
                                    // Non-bulk unit products that are not small products are
                                    // returned as plain counts.
                                    mQTY = (mStockItem.Quantity);
                                }

                                // Refilling happens only when at least one layer still has room at
                                // the matching price.
                                if (mExists)
                                {
                                    var mSQLString1 = "SELECT (TotUnitsReceived - GoodsOnHand) FROM SdlGoodsReceivedDetail WHERE ProductID=" + SdlDB.SQLSetIdStr(mSdhProduct.IsSmallProduct && mSdhProduct.MasterProductID > 0 ? mSdhProduct.MasterProductID : mSdhProduct.ProductID) + " AND TotUnitsReceived > GoodsOnHand" + (mTransaction.CostPrice > 0 ? " AND UnitPrice=" + mTransaction.CostPrice.ToString(CultureInfo.InvariantCulture) : "") + " ORDER BY GoodsID DESC";
                                    // Refills layers newest first. A layer whose gap fits in what
                                    // remains is filled completely and its gap subtracted. A
                                    // larger gap takes the remainder and ends the refill. With 10
                                    // to return and gaps of 4 then 8, the first layer is filled,
                                    // and the second gets 6.
                                    foreach (DataRow mRow in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(mSQLString1)).Rows)
                                    {
                                        // The room left in this layer: units received minus goods
                                        // still on hand.
                                        mReceivedOnHand = SdlDB.SQLGetDecimal(mRow[0]);
                                        // When the whole gap fits in what remains to return, the
                                        // layer is topped up completely.
                                        if (mQTY >= mReceivedOnHand)
                                        {
                                            var mSQLString2 = "UPDATE SdlGoodsReceivedDetail SET GoodsOnHand=TotUnitsReceived WHERE ProductID=" + SdlDB.SQLSetIdStr(mSdhProduct.IsSmallProduct && mSdhProduct.MasterProductID > 0 ? mSdhProduct.MasterProductID : mSdhProduct.ProductID) + " AND TotUnitsReceived > GoodsOnHand" + (mTransaction.CostPrice > 0 ? " AND UnitPrice=" + mTransaction.CostPrice.ToString(CultureInfo.InvariantCulture) : "") + " AND GoodsID = (SELECT TOP 1 GoodsID FROM SdlGoodsReceivedDetail WHERE ProductID=" + SdlDB.SQLSetIdStr(mSdhProduct.IsSmallProduct && mSdhProduct.MasterProductID > 0 ? mSdhProduct.MasterProductID : mSdhProduct.ProductID) + (mTransaction.CostPrice > 0 ? " AND UnitPrice=" + mTransaction.CostPrice.ToString(CultureInfo.InvariantCulture) : "") + " AND TotUnitsReceived > GoodsOnHand ORDER BY GoodsID DESC)";
                                            // The UPDATE targets the newest open layer, not the
                                            // row it just read. Filling a layer closes its gap, so
                                            // the next pass again reaches the next open layer in
                                            // the same newest-first order.
                                            SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(mSQLString2));
                                            // Only the gap just filled is subtracted; the rest
                                            // carries on to older layers.
                                            mQTY = mQTY - mReceivedOnHand;
                                        }

                                        // Once mQTY reaches 0, neither branch applies, so later
                                        // rows are left untouched.
                                        if (mReceivedOnHand > mQTY && mQTY > 0)
                                        {
                                            // A partial fill adds the remainder to the newest open
                                            // layer's GoodsOnHand, leaving part of its gap still
                                            // open.
                                            var mSQLString2 = "UPDATE SdlGoodsReceivedDetail SET GoodsOnHand=(GoodsOnHand + " + mQTY.ToString(CultureInfo.InvariantCulture) + ") WHERE ProductID=" + SdlDB.SQLSetIdStr(mSdhProduct.IsSmallProduct && mSdhProduct.MasterProductID > 0 ? mSdhProduct.MasterProductID : mSdhProduct.ProductID) + " AND TotUnitsReceived > GoodsOnHand" + (mTransaction.CostPrice > 0 ? " AND UnitPrice=" + mTransaction.CostPrice.ToString(CultureInfo.InvariantCulture) : "") + " AND GoodsID = (SELECT TOP 1 GoodsID FROM SdlGoodsReceivedDetail WHERE ProductID=" + SdlDB.SQLSetIdStr(mSdhProduct.IsSmallProduct && mSdhProduct.MasterProductID > 0 ? mSdhProduct.MasterProductID : mSdhProduct.ProductID) + (mTransaction.CostPrice > 0 ? " AND UnitPrice=" + mTransaction.CostPrice.ToString(CultureInfo.InvariantCulture) : "") + " AND TotUnitsReceived > GoodsOnHand ORDER BY GoodsID DESC)";
                                            SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(mSQLString2));
                                            // Setting mQTY to 0 stops any further refills, and the
                                            // new-line block below is skipped when the lookup
                                            // found layers.
                                            mQTY = 0;
                                        }
                                    }
                                }

                                // Whatever no existing layer could absorb becomes a new
                                // goods-received line at the transaction's cost.
                                if (mExists == false || mQTY > 0)
                                {
                                    // The new line uses the sold product's own ID, while the
                                    // refill above used the master's ID for a small product.
                                    mStockItemStruct.ProductID = mSdhProduct.ProductID;
                                    mStockItemStruct.TaxPercentage = mTransaction.Tax1Perc;
                                    // Only what the refill could not place goes on hand in the new
                                    // line; it equals the full quantity when no layer existed.
                                    mStockItemStruct.TotalGoodsOnHand = mQTY;
                                    mStockItemStruct.UnitPrice = mTransaction.CostPrice;
                                    // Convert.ToInt32 rounds a fractional decimal to the nearest
                                    // whole number with ties to even, so 2.5 becomes 2.
                                    mStockItemStruct.TotalUnits = Convert.ToInt32(mQTY);
                                    // UnitsReceived is in sale units: 1000 base units at
                                    // SalesQuantity 250 gives 4. With no SalesQuantity, base units
                                    // are used.
                                    mStockItemStruct.UnitsReceived = mSdhProduct.SalesQuantity > 0 ? mQTY / mSdhProduct.SalesQuantity : mQTY;

                                    // The measurement is the weight or volume entry whose amount
                                    // equals SalesQuantity. If none matches, MeasurementID keeps
                                    // its previous value.
                                    if (mSdhProduct.MeasurementTypeID == (int)MeasurementTypes.Weight)
                                    {
                                        foreach (var mWeight in SdlCache.ProductWeights)
                                        {
                                            if (mWeight.AmountInMG == mSdhProduct.SalesQuantity) mStockItemStruct.MeasurementID = mWeight.WeightID;
                                        }

                                    }
                                    else if (mSdhProduct.MeasurementTypeID == (int)MeasurementTypes.Volume)
                                    {
                                        foreach (var mVolume in SdlCache.ProductVolumes)
                                        {
                                            if (mVolume.AmountInML == mSdhProduct.SalesQuantity) mStockItemStruct.MeasurementID = mVolume.VolumeID;
                                        }
                                    }
                                    else if (mSdhProduct.MeasurementTypeID == (int)MeasurementTypes.Unit)
                                    {
                                        // Unit products carry no weight or volume, so their
                                        // measurement is 0.
                                        mStockItemStruct.MeasurementID = 0;
                                    }

                                    mLstStockItems.Add(mStockItemStruct);

                                    //Alter the stock
                                    SdlDB.DBServer.SaveGoodsReceivedDetails(mLstStockItems);
                                }
                            }
                            else
                            {
                                // Ingredients are those of the recipe as of now. Each one is
                                // refilled separately, and the new lines for all of them are saved
                                // together.
                                var mOIngredients = SdlDB.DBServer.GetRecipeProducts(mSdhProduct.ProductID, DateTime.Now);
                                decimal mOUnitPrice = 0;
                                string mOSQLString = "";
                                SdhProduct mOASdhProduct = null;
                                foreach (int mORecipeIngredient in mOIngredients)
                                {
                                    // Starts as the ingredient's ID and is replaced by the
                                    // master's ID for a small ingredient. All layer queries and
                                    // the new line use it.
                                    int mOINumber = mORecipeIngredient;
                                    SdhProduct mOISdhProduct = SdlCache.GetProduct(mOINumber);
                                    // Reset for each ingredient, so the price conversion below
                                    // applies only to a small ingredient whose master is found.
                                    mOASdhProduct = null;
                                    // Here mQTY starts as the per-recipe ingredient quantity times
                                    // the sold recipe quantity. It is refilled into the layers of
                                    // the ingredient, or of its master for a small product.
                                    mQTY = (mStockItem.Quantity) * SdlDB.DBServer.GetRecipeProductQuantity(mSdhProduct.ProductID, mOINumber, DateTime.Now);
                                    if (mOISdhProduct != null && mOISdhProduct.IsSmallProduct == true && mOISdhProduct.MasterProductID > 0)
                                    {
                                        mOASdhProduct = SdlCache.GetProduct(mOISdhProduct.MasterProductID);
                                        if (mOASdhProduct != null)
                                        {
                                            mOINumber = mOASdhProduct.ProductID;
                                        }
                                    }

                                    // Ingredient layers are matched on product only, not on price.
                                    bool mOExists = SdlDB.DBServer.CountRows("SdlGoodsReceivedDetail", "WHERE ProductID=" + SdlDB.SQLSetIdStr(mOINumber) + " AND TotUnitsReceived > GoodsOnHand") > 0;
                                    // Same refill loop as for plain products, but layers are
                                    // chosen by product alone, newest first.
                                    if (mOExists)
                                    {
                                        mOQueryReceivedOnHand = "SELECT (TotUnitsReceived - GoodsOnHand) FROM SdlGoodsReceivedDetail WHERE ProductID=" + SdlDB.SQLSetIdStr(mOINumber) + " AND TotUnitsReceived > GoodsOnHand ORDER BY GoodsID DESC";
                                        foreach (DataRow mRow in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(mOQueryReceivedOnHand)).Rows)
                                        {
                                            mOReceivedOnHand = SdlDB.SQLGetDecimal(mRow[0]);
                                            // When the gap fits in what remains, the newest open
                                            // layer is filled and its gap subtracted.
                                            if (mQTY >= mOReceivedOnHand)
                                            {
                                                mOQueryReceivedOnHand = "UPDATE SdlGoodsReceivedDetail SET GoodsOnHand=TotUnitsReceived WHERE ProductID=" + SdlDB.SQLSetIdStr(mOINumber) + " AND TotUnitsReceived > GoodsOnHand AND GoodsID = (SELECT TOP 1 GoodsID FROM SdlGoodsReceivedDetail WHERE ProductID=" + SdlDB.SQLSetIdStr(mOINumber) + " AND TotUnitsReceived > GoodsOnHand ORDER BY GoodsID DESC)";
                                                SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(mOQueryReceivedOnHand));
                                                mQTY = mQTY - mOReceivedOnHand;
                                            }
                                            // The remainder goes into the newest open layer, and
                                            // mQTY becomes 0 so the rows after it stay untouched.
                                            if (mOReceivedOnHand > mQTY && mQTY > 0)
                                            {
                                                mOQueryReceivedOnHand = "UPDATE SdlGoodsReceivedDetail SET GoodsOnHand=(GoodsOnHand + " + mQTY.ToString(CultureInfo.InvariantCulture) + ") WHERE ProductID=" + SdlDB.SQLSetIdStr(mOINumber) + " AND TotUnitsReceived > GoodsOnHand AND GoodsID = (SELECT TOP 1 GoodsID FROM SdlGoodsReceivedDetail WHERE ProductID=" + SdlDB.SQLSetIdStr(mOINumber) + " AND TotUnitsReceived > GoodsOnHand ORDER BY GoodsID DESC)";
                                                SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(mOQueryReceivedOnHand));
                                                mQTY = 0;
                                            }

                                        }
                                    }

                                    if (mOExists == false || mQTY > 0)
                                    {
                                        // The new line is recorded under mOINumber, which is the
                                        // master's ID for a small ingredient.
                                        mStockItemStruct.ProductID = mOINumber;
                                        mStockItemStruct.TaxPercentage = mTransaction.Tax1Perc;

                                        mStockItemStruct.TotalGoodsOnHand = mQTY;

                                        // Price comes from the newest goods-received line of the
                                        // ingredient, or of its master. With no line, the previous
                                        // value is kept, starting at 0.
                                        mOSQLString = "SELECT TOP 1 UnitPrice FROM SdlGoodsReceivedDetail WHERE ProductID= " + SdlDB.SQLSetIdStr(mOINumber) + " ORDER BY GoodsID DESC";
                                        foreach (DataRow mRow in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(mOSQLString)).Rows)
                                        {
                                            mOUnitPrice = SdlDB.SQLGetDecimal(mRow[0]);
                                        }

                                        // mOASdhProduct is set only when this ingredient is a
                                        // small product with a master.
                                        if (mOASdhProduct != null)
                                        {
                                            // Converts a bulk master's price down to the small
                                            // ingredient unit: SalesQuantity 250 and price 8 give
                                            // 250/1000*8 = 2.
                                            if (mOASdhProduct.IsBulkProduct && mOASdhProduct.MeasurementTypeID == (int)MeasurementTypes.Volume)
                                            {
                                                mOUnitPrice = (mOISdhProduct.SalesQuantity / 1000M * mOUnitPrice);
                                            }
                                            else if (mOASdhProduct.IsBulkProduct && mOASdhProduct.MeasurementTypeID == (int)MeasurementTypes.Weight)
                                            {
                                                // Weight masters use millionths: SalesQuantity 500
                                                // and price 8 give 500/1000000*8 = 0.004.
                                                mOUnitPrice = (mOISdhProduct.SalesQuantity / 1000000M * mOUnitPrice);
                                            }
                                            else if (mOASdhProduct.SalesQuantity > 0)
                                            {
                                                // For a non-bulk master the price is scaled by the
                                                // size ratio: 250 against a master of 1000 at price
                                                // 8 gives 2.
                                                mOUnitPrice = ((mOISdhProduct.SalesQuantity / mOASdhProduct.SalesQuantity) * mOUnitPrice);
                                            }
                                        }

                                        mStockItemStruct.UnitPrice = mOUnitPrice;
                                        mStockItemStruct.TotalUnits = Convert.ToInt32(mQTY);
                                        // UnitsReceived is in the ingredient's sale units, even
                                        // when the line is booked under the master's ID.
                                        mStockItemStruct.UnitsReceived = mOISdhProduct.SalesQuantity > 0 ? mQTY / mOISdhProduct.SalesQuantity : mQTY;

                                        // These loops stop at the first matching weight or volume.
                                        // The loops for non-recipe products keep going and keep
                                        // the last match.
                                        if (mOISdhProduct.MeasurementTypeID == (int)MeasurementTypes.Weight)
                                        {
                                            foreach (var mWeight in SdlCache.ProductWeights)
                                            {
                                                if (mWeight.AmountInMG == mOISdhProduct.SalesQuantity)
                                                {
                                                    mStockItemStruct.MeasurementID = mWeight.WeightID;
                                                    break;
                                                }
                                            }
                                        }
                                        else if (mOISdhProduct.MeasurementTypeID == (int)MeasurementTypes.Volume)
                                        {
                                            foreach (var mVolume in SdlCache.ProductVolumes)
                                            {
                                                if (mVolume.AmountInML == mOISdhProduct.SalesQuantity)
                                                {
                                                    mStockItemStruct.MeasurementID = mVolume.VolumeID;
                                                    break;
                                                }
                                            }
                                        }
                                        else if (mOISdhProduct.MeasurementTypeID == (int)MeasurementTypes.Unit)
                                        {
                                            mStockItemStruct.MeasurementID = 0;
                                        }

                                        // Added once per ingredient that needs a new line. Refills
                                        // for earlier ingredients have already been written by the
                                        // time the list is saved.
                                        mLstStockItems.Add(mStockItemStruct);

                                    }
                                }

                                //Alter Stock
                                SdlDB.DBServer.SaveGoodsReceivedDetails(mLstStockItems);
                            }
                        }

                        // CheckedItems was non-empty, so the string holds at least ",id" and
                        // Substring(1) is safe.
                        mTrranIDs = mTrranIDs.Substring(1);
                        // Excluding the transactions removes them from every tab, so they cannot
                        // be re-entered or written off again.
                        var mSQLString = "UPDATE SdTransactions SET StockExcluded=" + SdlDB.SQLBoolean(true) + " WHERE TransactionID IN (" + mTrranIDs + ")";
                        // Excluding the transactions removes them from every tab, because
                        // getUnProcessedSQL requires StockExcluded false.
                        SdlDB.DBServer.SetDataSet1(mSQLString);

                        //Update Stock Activity
                        SdlDB.DBServer.AddActivity("User Re-entered reversed sales into stock", ActivityCategory._Stock, -1, SdlCache.ActiveUserID);

                        // Reloads so the re-entered transactions disappear and the buttons are
                        // recalculated.
                        load();
                    }
                }
            }
            catch (Exception mException)
            {
                // Stock changes and layer refills made for earlier transactions stay in place,
                // because each is written as it goes.
                throw new Exception("Could not update stock", mException);
            }
        }

        /// <summary>
        /// Behaves differently per tab. Unprocessed excludes the grouped transactions without
        /// touching stock. Reversed records each transaction as a stock loss and excludes it.
        /// Storage Area excludes every no-area sale of each checked product.
        /// </summary>
        private void buttonWriteOff_Click(object sender, EventArgs e)
        {
            // Only the Unprocessed branch uses this variable; the other branch reads each row into
            // its own variable.
            StockItem mStockItem = new StockItem();

            try
            {
                if (StockListView.CheckedItems.Count > 0)
                {
                    if (radioButtonUnprocessed.Checked == true)
                    {
                        // Write-off here never changes stock; it only excludes the grouped
                        // transactions from stock handling.
                        mStockItem.ReservationID = mStockItem.StorageAreaID = mStockItem.ProductID = 0;
                        // Each checked row is handled and committed on its own, so a failure
                        // partway leaves earlier rows already excluded.
                        foreach (ListViewItem mListItem in StockListView.CheckedItems)
                        {
                            mStockItem = (StockItem)mListItem.Tag;
                            // Uses the same filter and grouping key as the Unprocessed load, so
                            // every transaction summed into the row is excluded.
                            var mSQLString = "UPDATE SdTransactions SET StockExcluded=" + SdlDB.SQLBoolean(true) + " WHERE TransactionID IN (SELECT TransactionID FROM SdTransactions WHERE" + getUnProcessedSQL(false, true) + " AND (SdTransactions.Cancel_TransactionID IS NULL) AND (SdTransactions.DateEffective<=GETDATE()) AND ReservationID " + (mStockItem.ReservationID <= 0 ? " IS NULL" : " = " + mStockItem.ReservationID.ToString()) + " AND StorageAreaID = " + mStockItem.StorageAreaID.ToString() + " AND ProductID = " + mStockItem.ProductID.ToString() + ")";
                            // The inner SELECT picks the transaction IDs by the grouping key, and
                            // the outer UPDATE then excludes exactly those.
                            SdlDB.DBServer.SetDataSet1(mSQLString);
                        }

                        //Update Stock Activity
                        SdlDB.DBServer.AddActivity("User Wrote off stock", ActivityCategory._Stock, -1, SdlCache.ActiveUserID);

                        // Reloads so the written-off groups disappear and the button states are
                        // recalculated.
                        load();

                    }
                    else
                    {
                        // This branch serves both the Reversed and Storage Area tabs. Storage-area
                        // rows carry no TransactionID.
                        StockItem mOStockItem;
                        string mTrranIDs = "";
                        foreach (ListViewItem mLVItem in StockListView.CheckedItems)
                        {
                            mOStockItem = (StockItem)mLVItem.Tag;
                            // IDs are collected for both tabs and excluded together after the
                            // loop.
                            mTrranIDs = mTrranIDs + "," + mOStockItem.TransactionID.ToString();

                            //REVERSED DEBIT Alter the Stock On Hand
                            if (radioButtonReversed.Checked)
                            {
                                // Reversed sales were already deducted, so write-off records them
                                // as a stock loss instead of returning them.
                                SdlDB.DBServer.SaveStockLoss(mOStockItem.TransactionID, mOStockItem.ProductID, mOStockItem.StorageAreaID, -1, -1, mOStockItem.Quantity, "Write Off");
                            }
                            else if (radioButtonStorageArea.Checked)
                            {
                                // Excludes every no-area sale of the product that passes the
                                // filter, not just one transaction, matching how the tab groups
                                // rows by product.
                                var mAreaSQLString = "UPDATE SdTransactions SET StockExcluded=" + SdlDB.SQLBoolean(true) + " WHERE" + getUnProcessedSQL(false, false) + " AND (SdTransactions.Cancel_TransactionID IS NULL) AND (SdTransactions.DateEffective<=GETDATE()) AND ProductID=" + mOStockItem.ProductID.ToString();
                                SdlDB.DBServer.SetDataSet1(mAreaSQLString);
                            }
                        }

                        // The loop runs at least once because CheckedItems is not empty, so the
                        // string starts with a comma that is removed here.
                        mTrranIDs = mTrranIDs.Substring(1);
                        var mSQLString = "UPDATE SdTransactions SET StockExcluded=" + SdlDB.SQLBoolean(true) + " WHERE TransactionID IN (" + mTrranIDs + ")";
                        // Runs for both tabs after the per-row work, in one statement for all
                        // collected IDs.
                        SdlDB.DBServer.SetDataSet1(mSQLString);

                        //Update Stock Activity
                        SdlDB.DBServer.AddActivity("User Wrote off stock", ActivityCategory._Stock, -1, SdlCache.ActiveUserID);

                        load();
                    }
                }
            }
            catch (Exception mException)
            {
                // Work already committed for earlier rows is kept when the exception is wrapped
                // and rethrown.
                throw new Exception("Could not update stock", mException);
            }

        }

        /// <summary>
        /// Fires once for each item whose check state changes, including every item changed by
        /// Select All or Deselect All.
        /// </summary>
        private void StockListView_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            doEnable();
        }

        /// <summary>
        /// Sets button states from the checked tab and the number of checked rows. Called after
        /// each load and each change to a check box.
        /// </summary>
        private void doEnable()
        {
            // All action buttons start disabled and the current tab enables its own button. Write
            // Off reads "Exclude" on the storage-area tab.
            buttonProcess.Enabled = buttonReEnter.Enabled = buttonStorageArea.Enabled = false;
            // Select All is disabled when the list is empty or every item is already checked.
            SelectAllButton.Enabled = StockListView.CheckedItems.Count != StockListView.Items.Count && StockListView.Items.Count > 0;
            // Deselect All and Write Off use the same condition: at least one row checked, on any
            // tab.
            DeselectAllButton.Enabled = buttonWriteOff.Enabled = StockListView.CheckedItems.Count > 0;
            // The area combo is usable only on the storage-area tab, and only with a checked item.
            StorageAreaComboBox.Enabled = radioButtonStorageArea.Checked && StockListView.CheckedItems.Count > 0;

            // On each tab only that tab's own action button can be enabled, so an action never
            // runs against the wrong tab's rows.
            if (radioButtonUnprocessed.Checked)
            {
                buttonWriteOff.Text = "Write Off";
                buttonProcess.Enabled = StockListView.CheckedItems.Count > 0;
            }
            if (radioButtonReversed.Checked)
            {
                buttonWriteOff.Text = "Write Off";
                buttonReEnter.Enabled = StockListView.CheckedItems.Count > 0;
            }
            if (radioButtonStorageArea.Checked)
            {
                buttonWriteOff.Text = "Exclude";
                buttonStorageArea.Enabled = StockListView.CheckedItems.Count > 0;
            }
        }

        /// <summary>
        /// Runs after the constructor, so the list may already have been loaded when the permission
        /// check closes the form.
        /// </summary>
        private void FennolioStockStatus_Load(object sender, EventArgs e)
        {
            // Closes the form at once when the user lacks right 911.
            if (SdlCache.ActiveUserMayExecute(911, this) == false)
            {
                // Closing from inside Load ends the form before it is shown to the user.
                Close();
                return;
            }
        }

        /// <summary>
        /// Checking each item fires ItemChecked, so doEnable runs once for every row.
        /// </summary>
        private void SelectAllButton_Click(object sender, EventArgs e)
        {
            if (StockListView.Items.Count > 0)
            {
                foreach (ListViewItem mLVItem in StockListView.Items)
                {
                    mLVItem.Checked = true;
                }
            }
        }

        /// <summary>
        /// Unchecking each row fires ItemChecked, so the buttons are disabled once no row is left
        /// checked.
        /// </summary>
        private void DeselectAllButton_Click(object sender, EventArgs e)
        {
            if (StockListView.Items.Count > 0)
            {
                foreach (ListViewItem mLVItem in StockListView.Items)
                {
                    mLVItem.Checked = false;
                }
            }
        }
    }
}
