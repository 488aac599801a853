/*
 * Loads the stock planner products for the active terminal into one grid, shown either as one row
 * per product with its storage areas joined and stock summed, or as one row per storage area.
 * Storage area, category, sub category and search filters are applied to the grid's rows, with
 * doFilters calling checkProduct on each. Order quantities typed into the grid are collected from
 * the visible rows and passed to a PurchaseOrder dialog. A Transfer button on each row opens a
 * transfer dialog for that product. mProducts is the shared list behind every repack, transfer
 * lookup and order, and mLoading keeps the checkbox handlers quiet until the constructor has
 * finished loading.
 */
#region NameSpaces

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using JalvaVel;
using BelraBex;
using static BelraBex.Enums;
using static BelraBex.Structs;

#endregion

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    public partial class StockPlanner : FormTemplate
    {
        private System.ComponentModel.IContainer components;

        #region Constructor
        public StockPlanner()
        {
            InitializeComponent();
            // mLoading stops the checkbox handlers from repacking or filtering the grid while the
            // lists and products are still being loaded.
            mLoading = true;
            // Ordering stays disabled until the CellEndEdit handler sees a positive quantity.
            OrderBtn.Enabled = false;
            // The filter lists are filled before the products, so the doFilters call inside
            // packDataGridView already finds a selection in each box. The SelectedIndexChanged
            // handlers are not guarded by mLoading, but at this point the grid has no rows for
            // them to filter.
            loadStorageAreas();
            loadCategories();
            loadSubCategories();
            loadProducts();
            mLoading = false;
        } 
        #endregion

        #region Private Methods

        private void loadProducts()
        {
            // Replaces mProducts with a fresh list. Any OrderQty values that OrderBtn_Click wrote
            // onto the old objects are dropped along with it.
            mProducts = SdlDB.DBServer.LoadStockPlannerProducts(SdlCache.ActiveTerminal.TerminalNo);
            packDataGridView(mProducts);
        }

        /// <summary>
        /// Rebuilds every row from pProducts, picking summary or detailed rows from ShowSummaryCbx.
        /// A null or empty list leaves the grid empty and skips both the sort and the filters.
        /// </summary>
        private void packDataGridView(List<StockPlannerProduct> pProducts)
        {
            ProductsDataGridView.SuspendLayout();
            // Clearing the rows also discards any order quantities already typed, so switching
            // between summary and detailed view starts every row again at 0.
            ProductsDataGridView.Rows.Clear();
            if (null != pProducts && pProducts.Count > 0)
            {
                foreach (StockPlannerProduct P in pProducts)
                {
                    if (ShowSummaryCbx.Checked)
                    {
                        addSummaryRow(P);
                    }
                    else
                    {
                        addDetailedRow(P);
                    }
                }
                // Rows are sorted by product code after every repack, then filters are applied
                // again because Rows.Clear dropped the earlier visibility.
                ProductsDataGridView.Sort(hdrProductCode, ListSortDirection.Ascending);
                doFilters();
            }
            // ResumeLayout is called even when there are no products, which keeps the Suspend and
            // Resume calls paired.
            ProductsDataGridView.ResumeLayout();
        }

        /// <summary>
        /// Adds one row for the whole product. The row Tag holds the ProductID that the transfer
        /// and order handlers read back. The storage areas cell Tag holds the joined ID string, and
        /// the On Hand cell Tag holds the summed stock.
        /// </summary>
        private void addSummaryRow(StockPlannerProduct P)
        {
            // AllowUserToAddRows is false, so the grid has no placeholder new row and Rows.Count -
            // 1 is always the row just added.
            ProductsDataGridView.Rows.Add();
            ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells[hdrTransferBtn.Index].Value = "Transfer";
            ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Tag = P.ProductID;
            ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells[hdrCategory.Index].Value = P.ProductTypeName;
            ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells[hdrProductCode.Index].Value = P.ProductName;
            ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells[hdrProductDescription.Index].Value = P.ProductDescription;
            // "0.####" keeps up to four decimals and drops trailing zeros. A level of 2.50 in "kg"
            // shows "2.5 x kg", while a level of 2 in "Units" shows just "2".
            ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells[hdrReOrderLevel.Index].Value = P.ReOrderLevelUnits.ToString("0.####") + (P.MeasurementString == "Units" ? "" : " x " + P.MeasurementString);
            // Every row starts with 0 here, so the later Value.ToString() calls in
            // checkOrderBtnEnable and OrderBtn_Click find a value in this cell.
            ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells[hdrOrderQty.Index].Value = 0;
            if (P.MeasurementString != "Units")
            {
                // Bulk products, those not measured in Units, accept decimal quantities; products
                // measured in Units accept whole numbers only, and DataError reports any other
                // input.
                ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells[hdrOrderQty.Index].ValueType = typeof(decimal);
            }
            else
            {
                ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells[hdrOrderQty.Index].ValueType = typeof(Int32);
            }
            string StorageAreaIDStr;
            string StorageAreaNames;
            decimal StockOnHand;
            decimal StockOnHandDB;
            // Each storage area adds to both totals. StockOnHand feeds the On Hand text, and
            // StockOnHandDB feeds the colour checks below.
            getStorageAreaData(P.StorageAreas, out StorageAreaIDStr, out StorageAreaNames, out StockOnHand, out StockOnHandDB);
            ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells[hdrStorageAreas.Index].Tag = StorageAreaIDStr;
            ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells[hdrStorageAreas.Index].Value = StorageAreaNames;
            ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells[hdrOnHand.Index].Tag = StockOnHand;
            ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells[hdrOnHand.Index].Value = System.Convert.ToDecimal(StockOnHand).ToString("0.####") + (P.MeasurementString == "Units" ? "" : " x " + P.MeasurementString);
            // Colour is decided on StockOnHandDB, not on the displayed StockOnHand, so a row can
            // read as stocked yet show red. Red wins over orange because of the early return.
            if (StockOnHandDB <= 0)
            {
                ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].DefaultCellStyle.ForeColor = Color.Red;
                return;
            }
            // ReOrderLevel is compared here while ReOrderLevelUnits is what the column displays,
            // so the orange threshold and the shown level may be in different units.
            if (StockOnHandDB < P.ReOrderLevel)
            {
                ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].DefaultCellStyle.ForeColor = Color.Orange;
            }
        }

        /// <summary>
        /// Joins the storage area IDs and names into comma-separated text and sums both stock
        /// figures over every area in the list. A null list gives empty strings and zero totals.
        /// </summary>
        private void getStorageAreaData(List<StockPlannerStorageAreaInfo> pStorageAreas, out string storageAreaIDStr, out string storageAreaNames, out decimal stockOnHand, out decimal stockOnHandDB)
        {
            storageAreaNames = string.Empty;
            storageAreaIDStr = string.Empty;
            // Totals start at zero, so a product with no storage areas sums to zero and is shown
            // in red by the caller.
            stockOnHand = 0M;
            stockOnHandDB = 0M;
            if (null == pStorageAreas)
            {
                return;
            }
            foreach (StockPlannerStorageAreaInfo S in pStorageAreas)
            {
                storageAreaIDStr += S.StorageAreaID.ToString() + ", ";
                storageAreaNames += S.StorageAreaName + ", ";
                stockOnHand += S.StockOnHand;
                stockOnHandDB += S.StockOnHandDB;
            }
            // Trim removes the trailing space left by the last ", " and TrimEnd then drops the
            // comma, so IDs 4 and 7 give "4, 7"; an empty list stays an empty string.
            storageAreaIDStr = storageAreaIDStr.Trim().TrimEnd(',');
            storageAreaNames = storageAreaNames.Trim().TrimEnd(',');
        }

        /// <summary>
        /// Adds one row per storage area of the product, each showing only that area's stock.
        /// </summary>
        private void addDetailedRow(StockPlannerProduct P)
        {
            // A product with no storage areas still gets a single summary style row, so it does
            // not vanish from the detailed view.
            if (null == P.StorageAreas || P.StorageAreas.Count <= 0)
            {
                addSummaryRow(P);
                return;
            }
            foreach (StockPlannerStorageAreaInfo S in P.StorageAreas)
            {
                ProductsDataGridView.Rows.Add();
                ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells[hdrTransferBtn.Index].Value = "Transfer";
                ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Tag = P.ProductID;
                ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells[hdrCategory.Index].Value = P.ProductTypeName;
                ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells[hdrProductCode.Index].Value = P.ProductName;
                ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells[hdrProductDescription.Index].Value = P.ProductDescription;
                ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells[hdrReOrderLevel.Index].Value = P.ReOrderLevelUnits.ToString("0.####") + (P.MeasurementString == "Units" ? "" : " x " + P.MeasurementString);
                ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells[hdrOrderQty.Index].Value = 0;
                if (P.MeasurementString != "Units")
                {
                    ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells[hdrOrderQty.Index].ValueType = typeof(decimal);
                }
                else
                {
                    ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells[hdrOrderQty.Index].ValueType = typeof(Int32);
                }
                // In detailed rows this Tag holds the int StorageAreaID, whereas summary rows
                // store the joined ID string. Code reading the Tag may get either type.
                ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells[hdrStorageAreas.Index].Tag = S.StorageAreaID;
                ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells[hdrStorageAreas.Index].Value = S.StorageAreaName;
                ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells[hdrOnHand.Index].Tag = S.StockOnHand;
                ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells[hdrOnHand.Index].Value = System.Convert.ToDecimal(S.StockOnHand).ToString("0.####") + (P.MeasurementString == "Units" ? "" : " x " + P.MeasurementString);
                // Each storage area row is coloured on its own stock against the whole product's
                // ReOrderLevel; with two areas holding 3 each and a level of 5, both rows show
                // orange although the summary total of 6 would not.
                if (S.StockOnHandDB <= 0)
                {
                    // Unlike the summary row, there is no early return here; the else if gives the
                    // same rule that red takes precedence over orange.
                    ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].DefaultCellStyle.ForeColor = Color.Red;
                }
                else if (S.StockOnHandDB < P.ReOrderLevel)
                {
                    ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].DefaultCellStyle.ForeColor = Color.Orange;
                }
            }
        }

        // Runs on CellEndEdit, after the typed quantity is committed (Mono raises CellValidated before it commits the
        // edited value, so the cell still held the old 0 there)
        private void ProductsDataGridView_CellValidated(object sender, DataGridViewCellEventArgs e)
        {
            // Both indexes must be negative to leave early; a header cell with one index at -1
            // goes on to the lookups below.
            if (e.RowIndex < 0 && e.ColumnIndex < 0)
            {
                return;
            }
            DataGridView senderGrid = (DataGridView)sender;
            // Cells in the Transfer button column are skipped here, because their clicks are
            // handled by CellContentClick.
            if (senderGrid.Columns[e.ColumnIndex] is DataGridViewButtonColumn)
            {
                return;
            }
            // Only the Order Qty column is editable, so this branch handles order quantities
            // alone.
            if (false == senderGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].ReadOnly)
            {
                // The value is read as text and parsed with the current culture. An entry of 2.5
                // gives n = 2.5 and enables ordering, while -1 or 0 falls into the reset branch
                // below.
                decimal n;
                // Zero, negative or unparsable entries are reset to 0, and the button state is
                // then worked out again across all rows, because clearing this cell may have
                // removed the only positive quantity.
                if (false == Decimal.TryParse(senderGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString(), out n) || n <= 0)
                {
                    senderGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = 0;
                    checkOrderBtnEnable();
                    return;
                }
                // A single positive quantity is enough to enable ordering, so there is no need to
                // scan the other rows.
                OrderBtn.Enabled = true;
            }
        }

        /// <summary>
        /// Disables ordering unless at least one row has a positive Order Qty; an empty grid leaves
        /// it disabled.
        /// </summary>
        private void checkOrderBtnEnable()
        {
            // The button is disabled first and enabled only when a positive quantity is found.
            // Rows holding 0, 0 and 3 enable it at the third row and stop there. This scan
            // includes rows hidden by filters, which OrderBtn_Click leaves out.
            OrderBtn.Enabled = false;
            if (null == ProductsDataGridView || null == ProductsDataGridView.Rows || ProductsDataGridView.Rows.Count <= 0)
            {
                return;
            }
            for (int i = 0; i < ProductsDataGridView.Rows.Count; i++)
            {
                decimal orderQty;
                if (Decimal.TryParse(ProductsDataGridView.Rows[i].Cells[hdrOrderQty.Index].Value.ToString(), out orderQty))
                {
                    if (orderQty > 0)
                    {
                        OrderBtn.Enabled = true;
                        return;
                    }
                }
            }
        } 

        /// <summary>
        /// Raised when a typed Order Qty cannot be converted to the cell's ValueType. The message
        /// chosen depends on the typed text.
        /// </summary>
        private void ProductsDataGridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // If every typed character is a digit, comma or point, the value is numeric but failed
            // the cell's type, which for Int32 cells means it had a fraction; any other character
            // means it was not a number.
            MessageBox.Show(Regex.Matches(ProductsDataGridView.EditingControl.Text, @"[0-9,.]").Count != ProductsDataGridView.EditingControl.Text.Length ? "Please enter only numbers !" : "Please ensure you enter whole numbers\nif the product is not a bulk product !", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Error);
            // The text is cleared so that the user can type a new value.
            ProductsDataGridView.EditingControl.Text = "";
        }

        private void ProductsDataGridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView senderGrid = (DataGridView)sender;
            // RowIndex must be zero or more, which excludes clicks on the column header of the
            // button column.
            if (senderGrid.Columns[e.ColumnIndex] is DataGridViewButtonColumn && e.RowIndex >= 0)
            {
                if (senderGrid.Columns[e.ColumnIndex] == hdrTransferBtn)
                {
                    // FirstOrDefault is evaluated against the current mProducts, so the row Tag
                    // must hold a ProductID that is still in the list; loadProducts after the
                    // dialog replaces the list and repacks the grid.
                    StockPlannerProduct P = mProducts.FirstOrDefault(p => p.ProductID == Convert.ToInt32(senderGrid.Rows[e.RowIndex].Tag));
                    // Only products with an ID above zero open the transfer dialog.
                    if (0 < P.ProductID)
                    {
                        StockPlannerTransfer frmTransfer = new StockPlannerTransfer(P);
                        frmTransfer.ShowDialog(this);
                        // The grid is reloaded even when the transfer dialog is cancelled, which
                        // also clears any order quantities already entered.
                        loadProducts();
                    }
                }
            }
        }

        /// <summary>
        /// Builds the order from the visible rows and opens it in a PurchaseOrder dialog, passing
        /// the collected products as the last argument.
        /// </summary>
        private void OrderBtn_Click(object sender, EventArgs e)
        {
            // Nothing is ordered when no products are loaded, even if the grid somehow holds rows.
            if (null == mProducts || mProducts.Count <= 0)
            {
                return;
            }
            List<StockPlannerProduct> orderProducts = new List<StockPlannerProduct>();
            foreach (DataGridViewRow R in ProductsDataGridView.Rows)
            {
                decimal orderQty;
                // Only visible rows count, so quantities typed into rows hidden by a filter are
                // not ordered.
                if (R.Visible && Decimal.TryParse(R.Cells[hdrOrderQty.Index].Value.ToString(), out orderQty))
                {
                    if (orderQty > 0)
                    {
                        // The row Tag is the ProductID set by addSummaryRow or addDetailedRow.
                        int rowProductID = Convert.ToInt32(R.Tag);
                        if (rowProductID > 0)
                        {
                            // Every product in mProducts with a matching ID is added; in detailed
                            // view one product can fill several visible rows, and each row with a
                            // quantity adds it again.
                            foreach (StockPlannerProduct p in mProducts)
                            {
                                if (p.ProductID == rowProductID)
                                {
                                    // po refers to the same object as p, so OrderQty is written
                                    // onto the cached product and stays there until loadProducts
                                    // replaces the list.
                                    StockPlannerProduct po = p;
                                    po.OrderQty = orderQty;
                                    orderProducts.Add(po);
                                }
                            }
                        }
                    }
                }
            }
            // This runs even when no row has a quantity, in which case the purchase order opens
            // with an empty list.
            PurchaseOrder frmPO = new PurchaseOrder("", true, false, false, false, false, orderProducts);
            frmPO.ShowDialog(this);
            // When the dialog is not saved, the grid and its typed quantities are kept. The
            // OrderQty values already written onto mProducts also remain.
            if (frmPO.Saved)
            {
                loadProducts();
                // Clear resets the filters only after a saved order, so the reloaded grid shows
                // every product again.
                ClearBtn.PerformClick();
            }
        }

        private void ExportBtn_Click(object sender, EventArgs e)
        {
            // The report is built from the grid control itself, not from mProducts.
            DorraVan.StockPlannerReport Rep = new DorraVan.StockPlannerReport(ProductsDataGridView);
            Rep.GenerateReport();
        }

        /// <summary>
        /// Toggling between views repacks the grid from the cached mProducts without reloading them
        /// from the database.
        /// </summary>
        private void ShowSummaryCbx_CheckedChanged(object sender, EventArgs e)
        {
            if (mLoading)
            {
                return;
            }
            packDataGridView(mProducts);
        }

        /// <summary>
        /// Only the filters are rerun; the rows are not rebuilt.
        /// </summary>
        private void ExcludeZeroStockCbx_CheckedChanged(object sender, EventArgs e)
        {
            if (mLoading)
            {
                return;
            }
            doFilters();
        }

        /// <summary>
        /// Fills the storage area filter with "&lt; ALL &gt;" and every active storage area, then
        /// selects "&lt; ALL &gt;". The selection raises SelectedIndexChanged, which runs doFilters
        /// on whatever rows the grid holds at that moment.
        /// </summary>
        private void loadStorageAreas()
        {
            // ComboStruct is a struct, so each Add stores a copy and reusing cs across the loop
            // does not change items already added.
            SdlCache.ComboStruct cs = new SdlCache.ComboStruct();
            StorageAreaComboBox.BeginUpdate();
            StorageAreaComboBox.Items.Clear();
            SdlCache.ComboStruct csAllStorageAreas = new SdlCache.ComboStruct();
            csAllStorageAreas.mDesc = "< ALL >";
            csAllStorageAreas.mID = -1;
            StorageAreaComboBox.Items.Add(csAllStorageAreas);
            foreach (StorageArea sa in SdlCache.StorageAreas)
            {
                if (!sa.IsActive)
                {
                    continue;
                }
                cs.mID = sa.AreaID;
                cs.mDesc = sa.Name;
                StorageAreaComboBox.Items.Add(cs);
            }
            // Setting Sorted reorders the items, so the "< ALL >" entry is found again by its ID
            // of -1 rather than assumed to be first.
            StorageAreaComboBox.Sorted = true;
            bool selected = false;
            foreach (SdlCache.ComboStruct item in StorageAreaComboBox.Items)
            {
                if (item.mID == -1)
                {
                    StorageAreaComboBox.SelectedItem = item;
                    selected = true;
                    break;
                }
            }
            if (!selected)
            {
                // This is reached only if no item carries the ID -1. Items always holds at least
                // the "< ALL >" entry, so index 0 exists.
                StorageAreaComboBox.SelectedItem = StorageAreaComboBox.Items[0];
            }
            StorageAreaComboBox.EndUpdate();
        }

        /// <summary>
        /// Fills the category filter with "&lt; ALL &gt;" and the qualifying product lines, sorts
        /// the list and selects "&lt; ALL &gt;". As with the storage areas, the selection raises
        /// its SelectedIndexChanged handler.
        /// </summary>
        private void loadCategories()
        {
            CategoryComboBox.BeginUpdate();
            CategoryComboBox.Items.Clear();
            SdlCache.ComboStruct cs;
            SdlCache.ComboStruct allCategories = new SdlCache.ComboStruct();
            allCategories.mDesc = "< ALL >";
            allCategories.mID = -1;
            cs = allCategories;
            CategoryComboBox.Items.Add(cs);
            foreach (SdhProductType P in SdlCache.ProductTypes)
            {
                // Only active product lines with IDs of 1000 and above are offered as categories.
                if (!P.IsActive || P.ProductTypeID < 1000 || P.ProductTypeType != ProductTypeTypes.PRODUCTLINE)
                {
                    continue;
                }
                SdlCache.ComboStruct c = new SdlCache.ComboStruct();
                c.mDesc = P.Name;
                c.mID = P.ProductTypeID;
                cs = c;
                CategoryComboBox.Items.Add(cs);
            }
            CategoryComboBox.Sorted = true;
            bool selected = false;
            foreach (SdlCache.ComboStruct item in CategoryComboBox.Items)
            {
                if (item.mID == -1)
                {
                    CategoryComboBox.SelectedItem = item;
                    selected = true;
                    break;
                }
            }
            if (!selected)
            {
                CategoryComboBox.SelectedItem = CategoryComboBox.Items[0];
            }
            CategoryComboBox.EndUpdate();
            // Sub categories depend on the selected category, so they are rebuilt once the
            // category is set.
            loadSubCategories();
        }

        /// <summary>
        /// Changing the storage area reruns the filters on the existing rows and does not reload
        /// the products.
        /// </summary>
        private void StorageAreaComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            doFilters();
        }

        private void CategoryComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Sub categories are reloaded before filtering so that the filter does not use one
            // that belongs to the previous category.
            loadSubCategories();
            doFilters();
        }

        private void SubCategoriesComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            doFilters();
        }

        /// <summary>
        /// Visits every row, hidden or not, so rows hidden by an earlier filter can be shown again.
        /// SuspendLayout and ResumeLayout bracket the loop.
        /// </summary>
        private void doFilters()
        {
            ProductsDataGridView.SuspendLayout();
            foreach (DataGridViewRow R in ProductsDataGridView.Rows)
            {
                checkProduct(R);
            }
            ProductsDataGridView.ResumeLayout();
        }

        private void SearchBtn_Click(object sender, EventArgs e)
        {
            doFilters();
        }

        private void ClearBtn_Click(object sender, EventArgs e)
        {
            // Selecting index 0 in each box relies on the sorted lists placing "< ALL >" first;
            // each change also raises its SelectedIndexChanged handler.
            StorageAreaComboBox.SelectedIndex = CategoryComboBox.SelectedIndex = SubCategoriesComboBox.SelectedIndex = 0;
            SearchTextBox.Clear();
            doFilters();
        }

        private void CloseBtn_Click(object sender, EventArgs e)
        {
            Close();
        }

        #endregion

        #region Class member declarations

        /// <summary>
        /// Starts as an empty list rather than null. It is replaced by loadProducts and read when
        /// repacking, when looking up a row's product for a transfer, and when building an order.
        /// </summary>
        private List<StockPlannerProduct> mProducts = new List<StockPlannerProduct>();
        /// <summary>
        /// Starts true through the field initializer, so it already holds before
        /// InitializeComponent runs; the constructor sets it to false only after the first load.
        /// </summary>
        private bool mLoading = true;

        #endregion

        #region Dispose Method

        /// <summary>
        /// Disposes the components container when one exists, and then lets the base form dispose
        /// the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region IDE Private Vars

        private GroupBox FilterGroupBox;
        private Button SearchBtn;
        private TextBox SearchTextBox;
        private Label CategoryLabel;
        private Label SearchLabel;
        private ComboBox SubCategoriesComboBox;
        private Button ClearBtn;
        private ComboBox StorageAreaComboBox;
        private Label StorageAreaLabel;
        private Label SubCategoryLabel;
        private ComboBox CategoryComboBox;
        private Button OrderBtn;
        private Button ExportBtn;
        private Button CloseBtn;
        private CheckBox ShowSummaryCbx;
        private DataGridView ProductsDataGridView;
        private CheckBox ExcludeZeroStockCbx;
        private DataGridViewTextBoxColumn hdrCategory;
        private DataGridViewTextBoxColumn hdrProductCode;
        private DataGridViewTextBoxColumn hdrProductDescription;
        private DataGridViewTextBoxColumn hdrStorageAreas;
        private DataGridViewTextBoxColumn hdrOnHand;
        private DataGridViewTextBoxColumn hdrReOrderLevel;
        private DataGridViewTextBoxColumn hdrOrderQty;
        private DataGridViewButtonColumn hdrTransferBtn;

        #endregion

        #region IDE Methods

        /// <summary>
        /// Lays out the filter group, the buttons and the grid, and wires their handlers.
        /// CellEndEdit is routed to ProductsDataGridView_CellValidated. hdrOrderQty is the only
        /// grid column not set ReadOnly, which the ReadOnly check in that handler depends on.
        /// AllowUserToAddRows is false, which the Rows.Count - 1 indexing in the row builders
        /// depends on.
        /// </summary>
        private void InitializeComponent()
        {
            this.FilterGroupBox = new System.Windows.Forms.GroupBox();
            this.SearchBtn = new System.Windows.Forms.Button();
            this.SearchTextBox = new System.Windows.Forms.TextBox();
            this.CategoryLabel = new System.Windows.Forms.Label();
            this.SearchLabel = new System.Windows.Forms.Label();
            this.SubCategoriesComboBox = new System.Windows.Forms.ComboBox();
            this.ClearBtn = new System.Windows.Forms.Button();
            this.StorageAreaComboBox = new System.Windows.Forms.ComboBox();
            this.StorageAreaLabel = new System.Windows.Forms.Label();
            this.SubCategoryLabel = new System.Windows.Forms.Label();
            this.CategoryComboBox = new System.Windows.Forms.ComboBox();
            this.OrderBtn = new System.Windows.Forms.Button();
            this.ExportBtn = new System.Windows.Forms.Button();
            this.CloseBtn = new System.Windows.Forms.Button();
            this.ShowSummaryCbx = new System.Windows.Forms.CheckBox();
            this.ProductsDataGridView = new System.Windows.Forms.DataGridView();
            this.ExcludeZeroStockCbx = new System.Windows.Forms.CheckBox();
            this.hdrCategory = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrProductCode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrProductDescription = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrStorageAreas = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrOnHand = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrReOrderLevel = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrOrderQty = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrTransferBtn = new System.Windows.Forms.DataGridViewButtonColumn();
            this.FilterGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ProductsDataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // FilterGroupBox
            // 
            this.FilterGroupBox.Controls.Add(this.SearchBtn);
            this.FilterGroupBox.Controls.Add(this.SearchTextBox);
            this.FilterGroupBox.Controls.Add(this.CategoryLabel);
            this.FilterGroupBox.Controls.Add(this.SearchLabel);
            this.FilterGroupBox.Controls.Add(this.SubCategoriesComboBox);
            this.FilterGroupBox.Controls.Add(this.ClearBtn);
            this.FilterGroupBox.Controls.Add(this.StorageAreaComboBox);
            this.FilterGroupBox.Controls.Add(this.StorageAreaLabel);
            this.FilterGroupBox.Controls.Add(this.SubCategoryLabel);
            this.FilterGroupBox.Controls.Add(this.CategoryComboBox);
            this.FilterGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FilterGroupBox.Location = new System.Drawing.Point(4, 445);
            this.FilterGroupBox.Name = "FilterGroupBox";
            this.FilterGroupBox.Size = new System.Drawing.Size(451, 97);
            this.FilterGroupBox.TabIndex = 14;
            this.FilterGroupBox.TabStop = false;
            this.FilterGroupBox.Text = "Filter";
            // 
            // SearchBtn
            // 
            this.SearchBtn.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SearchBtn.Location = new System.Drawing.Point(364, 40);
            this.SearchBtn.Name = "SearchBtn";
            this.SearchBtn.Size = new System.Drawing.Size(80, 25);
            this.SearchBtn.TabIndex = 19;
            this.SearchBtn.Text = "Search";
            this.SearchBtn.UseVisualStyleBackColor = true;
            this.SearchBtn.Click += new System.EventHandler(this.SearchBtn_Click);
            // 
            // SearchTextBox
            // 
            this.SearchTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SearchTextBox.Location = new System.Drawing.Point(324, 17);
            this.SearchTextBox.Name = "SearchTextBox";
            this.SearchTextBox.Size = new System.Drawing.Size(121, 20);
            this.SearchTextBox.TabIndex = 17;
            // 
            // CategoryLabel
            // 
            this.CategoryLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CategoryLabel.Location = new System.Drawing.Point(14, 41);
            this.CategoryLabel.Name = "CategoryLabel";
            this.CategoryLabel.Size = new System.Drawing.Size(70, 23);
            this.CategoryLabel.TabIndex = 11;
            this.CategoryLabel.Text = "Category :";
            this.CategoryLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // SearchLabel
            // 
            this.SearchLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SearchLabel.Location = new System.Drawing.Point(216, 16);
            this.SearchLabel.Name = "SearchLabel";
            this.SearchLabel.Size = new System.Drawing.Size(104, 18);
            this.SearchLabel.TabIndex = 18;
            this.SearchLabel.Text = "Search by Product :";
            this.SearchLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // SubCategoriesComboBox
            // 
            this.SubCategoriesComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.SubCategoriesComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SubCategoriesComboBox.FormattingEnabled = true;
            this.SubCategoriesComboBox.Location = new System.Drawing.Point(89, 68);
            this.SubCategoriesComboBox.Name = "SubCategoriesComboBox";
            this.SubCategoriesComboBox.Size = new System.Drawing.Size(121, 21);
            this.SubCategoriesComboBox.TabIndex = 7;
            this.SubCategoriesComboBox.SelectedIndexChanged += new System.EventHandler(this.SubCategoriesComboBox_SelectedIndexChanged);
            // 
            // ClearBtn
            // 
            this.ClearBtn.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ClearBtn.Location = new System.Drawing.Point(364, 68);
            this.ClearBtn.Name = "ClearBtn";
            this.ClearBtn.Size = new System.Drawing.Size(80, 25);
            this.ClearBtn.TabIndex = 16;
            this.ClearBtn.Text = "Clear";
            this.ClearBtn.UseVisualStyleBackColor = true;
            this.ClearBtn.Click += new System.EventHandler(this.ClearBtn_Click);
            // 
            // StorageAreaComboBox
            // 
            this.StorageAreaComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.StorageAreaComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.StorageAreaComboBox.FormattingEnabled = true;
            this.StorageAreaComboBox.Location = new System.Drawing.Point(89, 19);
            this.StorageAreaComboBox.Name = "StorageAreaComboBox";
            this.StorageAreaComboBox.Size = new System.Drawing.Size(121, 21);
            this.StorageAreaComboBox.TabIndex = 8;
            this.StorageAreaComboBox.SelectedIndexChanged += new System.EventHandler(this.StorageAreaComboBox_SelectedIndexChanged);
            // 
            // StorageAreaLabel
            // 
            this.StorageAreaLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.StorageAreaLabel.Location = new System.Drawing.Point(3, 17);
            this.StorageAreaLabel.Name = "StorageAreaLabel";
            this.StorageAreaLabel.Size = new System.Drawing.Size(81, 23);
            this.StorageAreaLabel.TabIndex = 10;
            this.StorageAreaLabel.Text = "Storage Area :";
            this.StorageAreaLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // SubCategoryLabel
            // 
            this.SubCategoryLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SubCategoryLabel.Location = new System.Drawing.Point(-1, 64);
            this.SubCategoryLabel.Name = "SubCategoryLabel";
            this.SubCategoryLabel.Size = new System.Drawing.Size(85, 23);
            this.SubCategoryLabel.TabIndex = 12;
            this.SubCategoryLabel.Text = "Sub Category :";
            this.SubCategoryLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // CategoryComboBox
            // 
            this.CategoryComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CategoryComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CategoryComboBox.FormattingEnabled = true;
            this.CategoryComboBox.Location = new System.Drawing.Point(89, 43);
            this.CategoryComboBox.Name = "CategoryComboBox";
            this.CategoryComboBox.Size = new System.Drawing.Size(121, 21);
            this.CategoryComboBox.TabIndex = 9;
            this.CategoryComboBox.SelectedIndexChanged += new System.EventHandler(this.CategoryComboBox_SelectedIndexChanged);
            // 
            // OrderBtn
            // 
            this.OrderBtn.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.OrderBtn.Location = new System.Drawing.Point(761, 517);
            this.OrderBtn.Name = "OrderBtn";
            this.OrderBtn.Size = new System.Drawing.Size(80, 25);
            this.OrderBtn.TabIndex = 20;
            this.OrderBtn.Text = "Order";
            this.OrderBtn.UseVisualStyleBackColor = true;
            this.OrderBtn.Click += new System.EventHandler(this.OrderBtn_Click);
            // 
            // ExportBtn
            // 
            this.ExportBtn.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ExportBtn.Location = new System.Drawing.Point(847, 517);
            this.ExportBtn.Name = "ExportBtn";
            this.ExportBtn.Size = new System.Drawing.Size(80, 25);
            this.ExportBtn.TabIndex = 21;
            this.ExportBtn.Text = "Export";
            this.ExportBtn.UseVisualStyleBackColor = true;
            this.ExportBtn.Click += new System.EventHandler(this.ExportBtn_Click);
            // 
            // CloseBtn
            // 
            this.CloseBtn.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CloseBtn.Location = new System.Drawing.Point(933, 517);
            this.CloseBtn.Name = "CloseBtn";
            this.CloseBtn.Size = new System.Drawing.Size(80, 25);
            this.CloseBtn.TabIndex = 22;
            this.CloseBtn.Text = "Close";
            this.CloseBtn.UseVisualStyleBackColor = true;
            this.CloseBtn.Click += new System.EventHandler(this.CloseBtn_Click);
            // 
            // ShowSummaryCbx
            // 
            this.ShowSummaryCbx.AutoSize = true;
            this.ShowSummaryCbx.Checked = true;
            this.ShowSummaryCbx.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ShowSummaryCbx.Location = new System.Drawing.Point(914, 445);
            this.ShowSummaryCbx.Name = "ShowSummaryCbx";
            this.ShowSummaryCbx.Size = new System.Drawing.Size(99, 17);
            this.ShowSummaryCbx.TabIndex = 23;
            this.ShowSummaryCbx.Text = "Show Summary";
            this.ShowSummaryCbx.UseVisualStyleBackColor = true;
            this.ShowSummaryCbx.CheckedChanged += new System.EventHandler(this.ShowSummaryCbx_CheckedChanged);
            // 
            // ProductsDataGridView
            // 
            this.ProductsDataGridView.AllowUserToAddRows = false;
            this.ProductsDataGridView.AllowUserToDeleteRows = false;
            this.ProductsDataGridView.AllowUserToResizeRows = false;
            this.ProductsDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.ProductsDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.hdrCategory,
            this.hdrProductCode,
            this.hdrProductDescription,
            this.hdrStorageAreas,
            this.hdrOnHand,
            this.hdrReOrderLevel,
            this.hdrOrderQty,
            this.hdrTransferBtn});
            this.ProductsDataGridView.Location = new System.Drawing.Point(4, 3);
            this.ProductsDataGridView.Name = "ProductsDataGridView";
            this.ProductsDataGridView.RowHeadersVisible = false;
            this.ProductsDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.ProductsDataGridView.Size = new System.Drawing.Size(1009, 436);
            this.ProductsDataGridView.TabIndex = 24;
            this.ProductsDataGridView.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.ProductsDataGridView_CellContentClick);
            this.ProductsDataGridView.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.ProductsDataGridView_CellValidated);
            this.ProductsDataGridView.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.ProductsDataGridView_DataError);
            // 
            // ExcludeZeroStockCbx
            // 
            this.ExcludeZeroStockCbx.AutoSize = true;
            this.ExcludeZeroStockCbx.Location = new System.Drawing.Point(741, 445);
            this.ExcludeZeroStockCbx.Name = "ExcludeZeroStockCbx";
            this.ExcludeZeroStockCbx.Size = new System.Drawing.Size(167, 17);
            this.ExcludeZeroStockCbx.TabIndex = 25;
            this.ExcludeZeroStockCbx.Text = "Exclude out of stock products";
            this.ExcludeZeroStockCbx.UseVisualStyleBackColor = true;
            this.ExcludeZeroStockCbx.CheckedChanged += new System.EventHandler(this.ExcludeZeroStockCbx_CheckedChanged);
            // 
            // hdrCategory
            // 
            this.hdrCategory.HeaderText = "Category";
            this.hdrCategory.Name = "hdrCategory";
            this.hdrCategory.ReadOnly = true;
            this.hdrCategory.Width = 120;
            // 
            // hdrProductCode
            // 
            this.hdrProductCode.HeaderText = "Product Code";
            this.hdrProductCode.Name = "hdrProductCode";
            this.hdrProductCode.ReadOnly = true;
            this.hdrProductCode.Width = 130;
            // 
            // hdrProductDescription
            // 
            this.hdrProductDescription.HeaderText = "Description";
            this.hdrProductDescription.Name = "hdrProductDescription";
            this.hdrProductDescription.ReadOnly = true;
            this.hdrProductDescription.Width = 140;
            // 
            // hdrStorageAreas
            // 
            this.hdrStorageAreas.HeaderText = "Storage Area(s)";
            this.hdrStorageAreas.Name = "hdrStorageAreas";
            this.hdrStorageAreas.ReadOnly = true;
            this.hdrStorageAreas.Width = 150;
            // 
            // hdrOnHand
            // 
            this.hdrOnHand.HeaderText = "On Hand";
            this.hdrOnHand.Name = "hdrOnHand";
            this.hdrOnHand.ReadOnly = true;
            this.hdrOnHand.Width = 120;
            // 
            // hdrReOrderLevel
            // 
            this.hdrReOrderLevel.HeaderText = "Re-Order Level";
            this.hdrReOrderLevel.Name = "hdrReOrderLevel";
            this.hdrReOrderLevel.ReadOnly = true;
            this.hdrReOrderLevel.Width = 120;
            // 
            // hdrOrderQty
            // 
            this.hdrOrderQty.HeaderText = "Order Qty";
            this.hdrOrderQty.Name = "hdrOrderQty";
            this.hdrOrderQty.Width = 120;
            // 
            // hdrTransferBtn
            // 
            this.hdrTransferBtn.HeaderText = "Transfer";
            this.hdrTransferBtn.Name = "hdrTransferBtn";
            this.hdrTransferBtn.ReadOnly = true;
            this.hdrTransferBtn.Text = "Transfer";
            this.hdrTransferBtn.ToolTipText = "Transfer";
            this.hdrTransferBtn.Width = 87;
            // 
            // StockPlanner
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1016, 545);
            this.Controls.Add(this.ExcludeZeroStockCbx);
            this.Controls.Add(this.ProductsDataGridView);
            this.Controls.Add(this.ShowSummaryCbx);
            this.Controls.Add(this.CloseBtn);
            this.Controls.Add(this.ExportBtn);
            this.Controls.Add(this.OrderBtn);
            this.Controls.Add(this.FilterGroupBox);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(1024, 576);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(1024, 576);
            this.Name = "StockPlanner";
            this.ShowInTaskbar = true;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Stock Planner";
            this.FilterGroupBox.ResumeLayout(false);
            this.FilterGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ProductsDataGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
