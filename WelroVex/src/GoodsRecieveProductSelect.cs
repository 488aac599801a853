/*
 * Lets staff choose the products received and price each line, then hands the chosen lines back
 * through SelectedProducts. The constructor fills a grid of active inventory products from
 * SdlCache. The category boxes and the search box hide rows that do not match. An edit to units, a
 * total, a unit price or a discount goes to OrderDataGrid_CellValueChanged, which derives the rest
 * of that row. The mIgnore and mUpdate flags stop code-driven writes from starting that handler
 * again. Continue copies each Selected row into a ProductDetails value in the order the rows were
 * first given units; Close sets the list to null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using JalvaVel;
using BelraBex;
using SharedUtils;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    public partial class GoodsRecieveProductSelect : FormTemplate
    {

        /// <summary>
        /// Tax percentage for the whole screen, as a number such as 15 for 15%. New rows, Incl/Excl
        /// recalculation and discount conversion all read it. Only the hdrProduct branch applies a
        /// per-type rate instead.
        /// </summary>
        double mTax;
        /// <summary>
        /// While true, OrderDataGrid_CellValueChanged returns at once. It is set around bulk loads
        /// and code-driven writes, so filling or restyling rows does not trigger a recalculation
        /// for every cell touched.
        /// </summary>
        bool mIgnore;
        /// <summary>
        /// While false, OrderDataGrid_CellValueChanged also returns at once. Each recalculation
        /// branch clears it before writing derived cells, so those writes do not re-enter the
        /// handler. Every exit path must set it back to true, or the grid stops recalculating.
        /// </summary>
        bool mUpdate;
        /// <summary>
        /// The last sequence number given to a row in the hidden OrderSelected column. Starting at
        /// -1 means the first row to get units becomes 0. AddButton_Click sorts on that column so
        /// lines come back in the order they were first filled in.
        /// </summary>
        int mSelectedSequesnce = -1; // Used for sorting


        /// <summary>
        /// Dispose releases this container only when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// The grid that all the logic on this form works on. Its cells and columns are nearly
        /// always looked up by name string, so renaming a column breaks those lookups. loadProducts
        /// sorts by Columns[1], which is hdrProduct only because of the AddRange order in
        /// InitializeComponent.
        /// </summary>
        private SharedUtils.TabDataGridView ProductsDataGridView;
        private System.Windows.Forms.Label SubCatLabel;
        /// <summary>
        /// Every filter method returns early until both this box and CategoryComboBox have a
        /// selected item. Its SelectedIndexChanged handler filters again without reloading
        /// anything.
        /// </summary>
        private System.Windows.Forms.ComboBox SubCatComboBox;
        private System.Windows.Forms.Label CategoryLabel;
        /// <summary>
        /// Holds SdlCache.ComboStruct items. A change of selection reloads the sub-categories first
        /// and only then filters the rows, so the filter sees the new sub-category list.
        /// </summary>
        private System.Windows.Forms.ComboBox CategoryComboBox;
        /// <summary>
        /// Labelled "Deselect All", but it unticks Excl Vat on every row. It does not change which
        /// rows are Selected.
        /// </summary>
        private System.Windows.Forms.Button DeselectButton;
        /// <summary>
        /// Typing here filters the rows by name or description. Tab is captured here and moves into
        /// the units cell of the first displayed row.
        /// </summary>
        private System.Windows.Forms.TextBox SearchTextBox;
        /// <summary>
        /// Labelled "Continue". It builds SelectedProducts and closes the form, but only when at
        /// least one row is Selected.
        /// </summary>
        private System.Windows.Forms.Button AddButton;
        private System.Windows.Forms.Button ButtonClose;
        /// <summary>
        /// Labelled "Select All", but it ticks Excl Vat on every row. It does not select products.
        /// </summary>
        private System.Windows.Forms.Button SelectAllButton;
        private System.Windows.Forms.Label SearchLabel;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn6;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn7;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn8;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn9;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn10;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn11;
        private System.Windows.Forms.GroupBox FilterGroupBox;
        /// <summary>
        /// A hidden checkbox column that the code sets: true once the row has a positive unit
        /// count, false when the count drops to zero or below. AddButton_Click returns only the
        /// rows where it is true.
        /// </summary>
        private System.Windows.Forms.DataGridViewCheckBoxColumn Selected;
        /// <summary>
        /// Product name, filled from SdhProduct.Name. searchProduct matches against it, and the
        /// load sort orders rows by it.
        /// </summary>
        private System.Windows.Forms.DataGridViewTextBoxColumn hdrProduct;
        private System.Windows.Forms.DataGridViewTextBoxColumn hdrDescription;
        private System.Windows.Forms.DataGridViewTextBoxColumn hdrMeasurement;
        /// <summary>
        /// A readable quantity label such as "500 ML", "1.5 Litre", "2.5 KG" or "4 Units". It is
        /// built in the units branch and returned as TotalUnitsRecieved.
        /// </summary>
        private System.Windows.Forms.DataGridViewTextBoxColumn hdrTotNumUnits;
        /// <summary>
        /// The per-row rate used by the discount branches and by the unit price incl formulas. It
        /// is set to mTax at load and after incl entries. It becomes 0 when Excl Vat is ticked, and
        /// the hdrProduct branch can set it to the product type's rate.
        /// </summary>
        private System.Windows.Forms.DataGridViewTextBoxColumn hdrTaxPerc;
        /// <summary>
        /// The units received. Entering it is what selects a row. The total, unit price and
        /// discount branches that divide by it insist that it is above zero before they derive
        /// anything.
        /// </summary>
        private System.Windows.Forms.DataGridViewTextBoxColumn hdrNumUnits;
        /// <summary>
        /// Read-only at start. Ticking Excl Vat on a row opens this cell for typing, and clicking
        /// it loads the last purchase price into its tooltip.
        /// </summary>
        private System.Windows.Forms.DataGridViewTextBoxColumn hdrUnitPrice;
        /// <summary>
        /// Editable at start. Entry here derives the excl figures by taking tax back out at mTax.
        /// Ticking Excl Vat locks it and copies the excl unit price into it.
        /// </summary>
        private System.Windows.Forms.DataGridViewTextBoxColumn hdrUnitPriceIncl;
        /// <summary>
        /// Read-only until some row ticks Excl Vat. That opens the whole column, and per-row
        /// ReadOnly flags then control which cells take input.
        /// </summary>
        private System.Windows.Forms.DataGridViewTextBoxColumn hdrTotalExcl;
        /// <summary>
        /// Derived only; no branch reads a typed value from it. It is returned as TaxAmmount.
        /// </summary>
        private System.Windows.Forms.DataGridViewTextBoxColumn hdrTaxAmount;
        /// <summary>
        /// InitializeComponent marks this column read-only, but the constructor makes it editable,
        /// so incl totals can be typed from the start.
        /// </summary>
        private System.Windows.Forms.DataGridViewTextBoxColumn hdrTotal;
        /// <summary>
        /// Hidden. It holds "ml", "mg" or "Units" from loadProducts. The units and measurement
        /// branches test this text to decide how to scale the entered count.
        /// </summary>
        private System.Windows.Forms.DataGridViewTextBoxColumn hdrMeasurementType;
        /// <summary>
        /// The Excl Vat tick. It is toggled through CellContentClick and the two bulk buttons, and
        /// each of those goes through exclVatChanged.
        /// </summary>
        private System.Windows.Forms.DataGridViewCheckBoxColumn hdrExclVat;
        /// <summary>
        /// Hidden raw quantity: millilitres for "ml" rows, milligrams for "mg" rows, or the plain
        /// count otherwise. It is returned as TotalUnits.
        /// </summary>
        private System.Windows.Forms.DataGridViewTextBoxColumn hdrTotalUnits;
        /// <summary>
        /// Hidden. It holds the sequence number a row got when it was first given units; rows that
        /// were never given units keep null here.
        /// </summary>
        private DataGridViewTextBoxColumn OrderSelected;
        /// <summary>
        /// Read-only at start. It becomes the editable discount when Excl Vat is ticked. This excl
        /// value is the one returned as Discount.
        /// </summary>
        private DataGridViewTextBoxColumn hdrLineItemDiscountExcl;
        /// <summary>
        /// Editable at start. Entry here is converted to the excl discount using the row's tax%
        /// cell.
        /// </summary>
        private DataGridViewTextBoxColumn hdrLineItemDiscountIncl;

        /// <summary>
        /// One returned product line. Except for ProdID and ExVatTick, every figure is the cell
        /// value's ToString text, so callers get strings in the current culture's number format and
        /// must parse them again.
        /// </summary>
        public struct ProductDetails
        {
            /// <summary>
            /// The product ID taken from the row Tag that loadProducts set.
            /// </summary>
            public int ProdID;
            public string SupplierProduct;
            public string SupplierUOM;
            /// <summary>
            /// The count exactly as entered in hdrNumUnits, before any ml or mg scaling.
            /// </summary>
            public string UnitsRecieved;
            /// <summary>
            /// The readable label from hdrTotNumUnits, such as "1.5 Litre".
            /// </summary>
            public string TotalUnitsRecieved;
            public string UnitPriceTaxExcl;
            /// <summary>
            /// Holds text such as "Last Unit Price (Excl.) = 12.50". The units branch fills it
            /// whenever it marks a row Selected, so returned rows normally carry it.
            /// </summary>
            public string UnitPriceTaxExclToolTipText;
            public string UnitPriceTaxIncl;
            public string TaxAmmount;
            public string TotalExcl;
            public string TotalIncl;
            /// <summary>
            /// True when the line was entered tax-exclusive, in which case its tax amount and tax%
            /// were forced to 0.
            /// </summary>
            public bool ExVatTick;
            /// <summary>
            /// The raw quantity from hdrTotalUnits in ml, mg or units, as a string.
            /// </summary>
            public string TotalUnits;
            /// <summary>
            /// Always the excl discount, whichever discount cell the user typed in.
            /// </summary>
            public string Discount;
        }

        /// <summary>
        /// Cleared and rebuilt on each Continue click, and set to null by Close.
        /// </summary>
        private List<ProductDetails> mSelectedProducts = new List<ProductDetails>();

        /// <summary>
        /// Returns the field itself, not a copy. After Close it is null. It is empty if the form
        /// was closed before a successful Continue.
        /// </summary>
        public List<ProductDetails> SelectedProducts
        {
            get { return mSelectedProducts; }
        }

        /// <summary>
        /// pTax is parsed with the current culture, and a non-numeric string throws before the form
        /// opens. mIgnore stays true for the whole setup, so filling the grid and applying styles
        /// cause no recalculation.
        /// </summary>
        public GoodsRecieveProductSelect(string pTax)
        {
            // Must run first, because every later step reads grid columns and combo boxes that it
            // creates.
            InitializeComponent();
            MaximizeBox = false;
            mIgnore = true;
            mUpdate = true;

            mTax = Convert.ToDouble(pTax);

            // Categories are loaded before products. Any selection event raised while the boxes
            // fill can only filter an empty grid, and loadProducts then starts with every row
            // visible.
            loadCategories();
            loadProducts();

            // Opens the incl total for typing and keeps the excl total locked, so new rows default
            // to tax-inclusive entry.
            ProductsDataGridView.Columns["hdrTotal"].ReadOnly = false;
            ProductsDataGridView.Columns["hdrTotalExcl"].ReadOnly = true;

            // The grid is editable by default, so this normally takes the first branch and only
            // whitens the incl total column.
            if (ProductsDataGridView.ReadOnly == false)
            {
                ProductsDataGridView.Columns["hdrTotal"].DefaultCellStyle.BackColor = Color.White;
            }
            else
            {
                ProductsDataGridView.Columns["hdrNumUnits"].DefaultCellStyle.BackColor = Color.Gainsboro;

                ProductsDataGridView.Columns["hdrLineItemDiscountIncl"].ReadOnly = true;
                ProductsDataGridView.Columns["hdrLineItemDiscountIncl"].DefaultCellStyle.BackColor = Color.Gainsboro;

                ProductsDataGridView.Columns["hdrLineItemDiscountExcl"].ReadOnly = true;
                ProductsDataGridView.Columns["hdrLineItemDiscountExcl"].DefaultCellStyle.BackColor = Color.Gainsboro;
            }

            ProductsDataGridView.Columns["hdrTotalExcl"].DefaultCellStyle.BackColor = Color.Gainsboro;
            ProductsDataGridView.Columns["hdrTotalExcl"].ReadOnly = true;
            ProductsDataGridView.Columns["hdrTotalExcl"].DefaultCellStyle.BackColor = Color.Gainsboro;

            // Tax% stays hidden. It is kept only as a per-row working value for the tax and
            // discount formulas.
            ProductsDataGridView.Columns["hdrTaxPerc"].Visible = false;

            // Restarts the numbering, so the first row given units on this form gets 0.
            mSelectedSequesnce = -1;
            // Puts the caret in the search box so the user can start typing a product name at
            // once.
            SearchTextBox.Focus();
            SearchTextBox.Select();
            // From here on, user edits reach the recalculation handler.
            mIgnore = false;
        }

        /// <summary>
        /// Rebuilds every row from the product cache. Only active products under inventory types
        /// with ID 1000 or more are listed. The purchasable, small-product and recipe tests apply
        /// only when the permission check returns true. Each row's Tag holds the product ID, which
        /// every later lookup depends on.
        /// </summary>
        public void loadProducts()
        {
            // Suppresses recalculation while every cell of every new row is written.
            mIgnore = true;
            // Clearing drops any units, prices and sequence numbers already entered.
            // mSelectedSequesnce is not reset here, so numbering continues from its last value.
            ProductsDataGridView.Rows.Clear();

            bool mCanChangePrice = SdlDB.DBServer.MayExecuteApp(2048);

            // Walks the whole product cache. The two tests below decide which products become
            // rows.
            foreach (SdhProduct mProduct in SdlCache.Products)
            {
                if (mProduct.IsActive
                    && (mCanChangePrice == false || (mProduct.CanBePurchased && !mProduct.IsSmallProduct && !mProduct.IsRecipe)))
                {
                    // The ID test runs first, so GetProductType is only called for type IDs of
                    // 1000 or more.
                    if (mProduct.ProductTypeID >= 1000 && SdlCache.GetProductType(mProduct.ProductTypeID).ProductTypeType == Enums.ProductTypeTypes.Inventory)
                    {
                        // Rows are only appended before the sort, so Count - 1 always points at
                        // the row just added.
                        ProductsDataGridView.Rows.Add();
                        // Stores the product ID as a boxed int. The hdrProduct branch unboxes it
                        // with a direct (int) cast; the other readers use Convert.ToInt32.
                        ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Tag = mProduct.ProductID;
                        // Starts unselected, so AddButton_Click skips the row until units are
                        // entered.
                        ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells["Selected"].Value = false;
                        ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells["hdrProduct"].Value = mProduct.Name;
                        ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells["hdrDescription"].Value = mProduct.Description;
                        // Chained assignment sets each of these cells to 0 so no numeric cell
                        // starts as null.
                        ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells["hdrNumUnits"].Value = ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells["hdrMeasurement"].Value = ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells["hdrTotNumUnits"].Value = ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells["hdrUnitPrice"].Value = ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells["hdrUnitPriceIncl"].Value = 0;
                        // Each row starts with the screen's tax rate in its hidden tax% cell.
                        ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells["hdrTaxPerc"].Value = mTax;
                        ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells["hdrTaxAmount"].Value = ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells["hdrTotalExcl"].Value = ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells["hdrTotal"].Value = ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells["hdrExclVat"].Value = ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells["hdrTotalUnits"].Value = ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells["hdrLineItemDiscountIncl"].Value = ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells["hdrLineItemDiscountExcl"].Value = 0;
                        // Products with measurement type 0 get an Int32 units cell. A fractional
                        // entry there then raises DataError instead of reaching CellValueChanged.
                        if (SdlCache.GetProduct(mProduct.ProductID).MeasurementTypeID == (int)BelraBex.Enums.MeasurementTypes.Unit)
                        {
                            ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells["hdrNumUnits"].ValueType = typeof(Int32);
                        }
                        // The measurement type chooses both the hidden unit text and the visible
                        // measurement label.
                        switch (SdlCache.GetProductMeasurementType(mProduct.ProductID))
                        {
                            case Enums.MeasurementTypes.MILLILITRE:
                                ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells["hdrMeasurementType"].Value = "ml";
                                // The label comes from the cache's measurement string for the
                                // product. The units branch later resolves this same text back to
                                // a volume through GetProductVolumeID.
                                ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells["hdrMeasurement"].Value = SdlCache.GetProductMeasurementString(SdlCache.GetProduct(mProduct.ProductID));
                                // With no size set, the label tells staff what unit to type. The
                                // units cell is opened for editing in that case.
                                if (ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells["hdrMeasurement"].Value.ToString() == "Unspecified")
                                {
                                    ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells["hdrMeasurement"].Value = "Enter in Litre";
                                    ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells["hdrNumUnits"].ReadOnly = false;
                                }
                                break;
                            // These rows store "mg" as their unit text. The units branch matches
                            // it and looks the label up as a weight in milligrams.
                            case Enums.MeasurementTypes.GRAM:
                                ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells["hdrMeasurementType"].Value = "mg";
                                // The label is later resolved back to a weight through
                                // GetProductWeightID. The "Unspecified" check below then relabels
                                // it.
                                ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells["hdrMeasurement"].Value = SdlCache.GetProductMeasurementString(SdlCache.GetProduct(mProduct.ProductID));
                                if (ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells["hdrMeasurement"].Value.ToString() == "Unspecified")
                                {
                                    ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells["hdrMeasurement"].Value = "Enter in KG";
                                    ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells["hdrNumUnits"].ReadOnly = false;
                                }
                                break;
                            // NONE and every unlisted type share the "Units" text. Since "UNITS"
                            // contains neither "ML" nor "MG", the units branch treats these rows
                            // as plain counts.
                            case Enums.MeasurementTypes.NONE:
                            default:
                                ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells["hdrMeasurementType"].Value = "Units";
                                ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells["hdrMeasurement"].Value = "Units";
                                break;
                        }
                    }
                }
            }

            // Sorts by the Product name column. mIgnore is still true, so the reorder triggers no
            // recalculation.
            ProductsDataGridView.Sort(ProductsDataGridView.Columns[1], ListSortDirection.Ascending);
            // Re-enables recalculation only after the sort, so the reorder cannot trigger it.
            mIgnore = false;
        }

        /// <summary>
        /// "&lt; All &gt;" with ID -1 always comes first. Active inventory types with ID 1000 or
        /// more follow, sorted by name. Sub-categories are reloaded last because they depend on the
        /// category selection.
        /// </summary>
        private void loadCategories()
        {
            SdlCache.ComboStruct mStruct = new SdlCache.ComboStruct();

            // BeginUpdate and EndUpdate only batch repainting. Selection events still fire in
            // between.
            CategoryComboBox.BeginUpdate();
            CategoryComboBox.Items.Clear();

            mStruct = new SdlCache.ComboStruct();
            mStruct.mDesc = "< All >";
            mStruct.mID = -1;
            CategoryComboBox.Items.Add(mStruct);
            // Selecting the "< All >" entry raises SelectedIndexChanged, which reloads
            // sub-categories and filters, before the remaining categories are added.
            CategoryComboBox.SelectedItem = mStruct;

            List<SdlCache.ComboStruct> mCategories = new List<SdlCache.ComboStruct>();
            // Applies the same active, inventory and ID >= 1000 tests that loadProducts uses for a
            // product's type, so only categories that can hold listed products appear.
            foreach (SdhProductType mSubCatergory in SdlCache.ProductTypes)
            {
                if (mSubCatergory.IsActive)
                {
                    if (mSubCatergory.ProductTypeType == Enums.ProductTypeTypes.Inventory)
                    {
                        if (mSubCatergory.ProductTypeID >= 1000)
                        {
                            mStruct = new SdlCache.ComboStruct();
                            mStruct.mDesc = mSubCatergory.Name;
                            mStruct.mID = mSubCatergory.ProductTypeID;
                            mCategories.Add(mStruct);
                        }
                    }
                }
            }
            // Orders categories by name using the string's culture-aware comparison.
            mCategories.Sort(delegate (SdlCache.ComboStruct x, SdlCache.ComboStruct y) {
                return x.mDesc.CompareTo(y.mDesc);
            });
            foreach (SdlCache.ComboStruct mStructCat in mCategories)
            {
                CategoryComboBox.Items.Add(mStructCat);
            }

            CategoryComboBox.EndUpdate();

            // Must come after the category list exists, because the sub-categories depend on the
            // category selection.
            loadSubCategories();
        }

        /// <summary>
        /// Fires when a typed value cannot be stored in the cell's type, such as text in an Int32
        /// units cell. The editor text is reset to "0" under mIgnore.
        /// </summary>
        private void OrderDataGrid_DataError_1(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Guards the reset below, so writing "0" into the editor does not start a
            // recalculation.
            mIgnore = true;
            MessageBox.Show(this, "Please enter only numbers!", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            // Only the editing control's text is replaced; the cell's stored value stays as it
            // was.
            ProductsDataGridView.EditingControl.Text = "0";
            mIgnore = false;
        }

        /// <summary>
        /// Keeps one row's figures consistent after the user edits a cell. Whichever price, total
        /// or discount cell was changed, the others on that row are derived from it and the units
        /// received. Derived writes are made with mUpdate false so they are not treated as new
        /// edits. The three validation blocks reset a blank or non-numeric hdrTotal, hdrTotalExcl
        /// or hdrNumUnits to 0 and return before any derivation.
        /// </summary>
        private void OrderDataGrid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Header-row changes carry a row index of -1 and are ignored.
            if (e.RowIndex < 0)
                return;
            // False while a branch below writes derived cells, so those writes return here at
            // once.
            if (!mUpdate)
            {
                return;
            }
            if (mIgnore)
            {
                return;
            }

            double iTemp = 0;
            // The three validation blocks read CurrentRow, which is the edited row when the change
            // comes from the user. Their resets write to e.RowIndex.
            if (e.RowIndex > -1 && ProductsDataGridView.Columns[e.ColumnIndex].Name == "hdrTotal")
            {
                if (ProductsDataGridView.CurrentRow != null)
                {
                    // A cleared incl total also clears its tax and excl figures, so the row does
                    // not keep a stale split.
                    if ((ProductsDataGridView.CurrentRow.Cells["hdrTotal"].Value == DBNull.Value) | (ProductsDataGridView.CurrentRow.Cells["hdrTotal"].Value == null))
                    {
                        mUpdate = false;
                        ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotal"].Value = 0;
                        ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTaxAmount"].Value = 0;
                        ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotalExcl"].Value = 0;
                        mUpdate = true;
                        return;
                    }
                    else
                    {
                        // Parsing uses the current culture, so the decimal separator must match
                        // the machine's settings.
                        if (!double.TryParse(ProductsDataGridView.CurrentRow.Cells["hdrTotal"].Value.ToString(), out iTemp))
                        {
                            MessageBox.Show(this, "Please enter only numbers!", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            mUpdate = false;
                            ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotal"].Value = 0;
                            ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTaxAmount"].Value = 0;
                            ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotalExcl"].Value = 0;
                            mUpdate = true;
                            return;
                        }
                    }
                }
            }

            iTemp = 0;
            if (e.RowIndex > -1 && ProductsDataGridView.Columns[e.ColumnIndex].Name == "hdrTotalExcl")
            {
                if (ProductsDataGridView.CurrentRow != null)
                {
                    // A cleared excl total resets both totals. The tax amount is left as it was.
                    if ((ProductsDataGridView.CurrentRow.Cells["hdrTotalExcl"].Value == DBNull.Value) | (ProductsDataGridView.CurrentRow.Cells["hdrTotalExcl"].Value == null))
                    {
                        mUpdate = false;
                        ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotalExcl"].Value = 0;
                        ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotal"].Value = 0;
                        mUpdate = true;
                        return;
                    }
                    else
                    {
                        if (!double.TryParse(ProductsDataGridView.CurrentRow.Cells["hdrTotalExcl"].Value.ToString(), out iTemp))
                        {
                            MessageBox.Show(this, "Please enter only numbers!", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            mUpdate = false;
                            ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotalExcl"].Value = 0;
                            ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotal"].Value = 0;
                            mUpdate = true;
                            return;
                        }
                    }
                }
            }

            iTemp = 0;
            if (e.RowIndex > -1 && ProductsDataGridView.Columns[e.ColumnIndex].Name == "hdrNumUnits")
            {
                if (ProductsDataGridView.CurrentRow != null)
                {
                    // A blank units cell is set back to 0 under mUpdate false, so the units branch
                    // does not run for this reset.
                    if (ProductsDataGridView.CurrentRow.Cells["hdrNumUnits"].Value == DBNull.Value || ProductsDataGridView.CurrentRow.Cells["hdrNumUnits"].Value == null)
                    {
                        mUpdate = false;
                        ProductsDataGridView.Rows[e.RowIndex].Cells["hdrNumUnits"].Value = 0;
                        mUpdate = true;
                        return;
                    }
                    else
                    {
                        if (!double.TryParse(ProductsDataGridView.CurrentRow.Cells["hdrNumUnits"].Value.ToString(), out iTemp))
                        {
                            MessageBox.Show(this, "Please enter only numbers!", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            mUpdate = false;
                            ProductsDataGridView.Rows[e.RowIndex].Cells["hdrNumUnits"].Value = 0;
                            mUpdate = true;
                            return;
                        }
                    }
                }
            }

            // Blank cells on the edited row are filled with 0 first, so the Convert and ToString
            // calls below never meet null or DBNull.
            if (e.ColumnIndex >= 0 && e.RowIndex >= 0)
            {
                if (ProductsDataGridView.Rows[e.RowIndex].Cells["hdrNumUnits"].Value == null || ProductsDataGridView.Rows[e.RowIndex].Cells["hdrNumUnits"].Value == DBNull.Value)
                    ProductsDataGridView.Rows[e.RowIndex].Cells["hdrNumUnits"].Value = 0;
                if (ProductsDataGridView.Rows[e.RowIndex].Cells["hdrUnitPrice"].Value == null || ProductsDataGridView.Rows[e.RowIndex].Cells["hdrUnitPrice"].Value == DBNull.Value)
                    ProductsDataGridView.Rows[e.RowIndex].Cells["hdrUnitPrice"].Value = 0d;
                if (ProductsDataGridView.Rows[e.RowIndex].Cells["hdrUnitPriceIncl"].Value == null || ProductsDataGridView.Rows[e.RowIndex].Cells["hdrUnitPriceIncl"].Value == DBNull.Value)
                    ProductsDataGridView.Rows[e.RowIndex].Cells["hdrUnitPriceIncl"].Value = 0d;
                if (ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTaxPerc"].Value == null || ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTaxPerc"].Value == DBNull.Value)
                    ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTaxPerc"].Value = 0d;
                if (ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTaxAmount"].Value == null || ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTaxAmount"].Value == DBNull.Value)
                    ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTaxAmount"].Value = 0d;
                if (ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotal"].Value == null || ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotal"].Value == DBNull.Value)
                    ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotal"].Value = 0d;
                if (ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotalExcl"].Value == null || ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotalExcl"].Value == DBNull.Value)
                    ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotalExcl"].Value = 0d;
                if (ProductsDataGridView.Rows[e.RowIndex].Cells["hdrLineItemDiscountIncl"].Value == null || ProductsDataGridView.Rows[e.RowIndex].Cells["hdrLineItemDiscountIncl"].Value == DBNull.Value)
                    ProductsDataGridView.Rows[e.RowIndex].Cells["hdrLineItemDiscountIncl"].Value = 0d;
                if (ProductsDataGridView.Rows[e.RowIndex].Cells["hdrLineItemDiscountExcl"].Value == null || ProductsDataGridView.Rows[e.RowIndex].Cells["hdrLineItemDiscountExcl"].Value == DBNull.Value)
                    ProductsDataGridView.Rows[e.RowIndex].Cells["hdrLineItemDiscountExcl"].Value = 0d;

                // Any exception in a branch goes to the catch below, which restores both flags so
                // the grid keeps responding.
                try
                {
                    string myColumnName = ProductsDataGridView.Columns[e.ColumnIndex].Name;
                    switch (myColumnName)
                    {
                        case "hdrProduct":
                            {
                                // Row Tag holds the product ID set in loadProducts. Only the first
                                // tax ID of the product's type is used. Unlike the other branches,
                                // the tax here is taken from units * unit price as if that amount
                                // included tax.
                                SdhProduct myProduct = SdlCache.GetProduct((int)ProductsDataGridView.Rows[e.RowIndex].Tag);

                                if (myProduct != null)
                                {
                                    // This asks the server for the tax IDs of the product's type.
                                    // An empty or null list leaves the row's tax% and tax amount
                                    // as they were.
                                    List<int> myTaxIDs = SdlDB.DBServer.GetTaxIDs(myProduct.ProductTypeID);
                                    if (myTaxIDs != null && myTaxIDs.Count > 0)
                                    {
                                        ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTaxPerc"].Value = SdlCache.GetTaxInfo(myTaxIDs[0]).mPercentage.ToString();
                                        // For example, 2 units at 50 with a 15% type rate give 100
                                        // * 15 / 115, about 13.04 tax.
                                        ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTaxAmount"].Value = (Convert.ToDouble(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrNumUnits"].Value) * Convert.ToDouble(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrUnitPrice"].Value) * SdlCache.GetTaxInfo(myTaxIDs[0]).mPercentage / (100 + SdlCache.GetTaxInfo(myTaxIDs[0]).mPercentage)).ToString();
                                    }
                                }
                                break;
                            }
                        // The measurement column is read-only, so this branch runs only when code
                        // writes a measurement name.
                        case "hdrMeasurement":
                            {
                                // This recomputes total stock from the measurement name. "< None
                                // >" means there is no size to multiply, so the total is 0.
                                if (ProductsDataGridView.Rows[e.RowIndex].Cells["hdrMeasurementType"].Value.ToString() == "ml")
                                {
                                    if (ProductsDataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString() != "< None >")
                                    {
                                        // For example, a name that resolves to 750 ml with 4 units
                                        // gives a total of 3000 ml.
                                        int iAmountInMl = SdlCache.GetProductVolume(SdlCache.GetProductVolumeID(ProductsDataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString())).AmountInML;
                                        ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotalUnits"].Value = (iAmountInMl * Convert.ToDouble(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrNumUnits"].Value));
                                    }
                                    else
                                        ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotalUnits"].Value = 0;
                                }
                                else if (ProductsDataGridView.Rows[e.RowIndex].Cells["hdrMeasurementType"].Value.ToString() == "mg")
                                {
                                    if (ProductsDataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString() != "< None >")
                                    {
                                        int iAmountInMg = SdlCache.GetProductWeight(SdlCache.GetProductWeightID(ProductsDataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString())).AmountInMG;
                                        ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotalUnits"].Value = (iAmountInMg * Convert.ToDouble(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrNumUnits"].Value));
                                    }
                                    else
                                        ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotalUnits"].Value = 0;
                                }
                                break;
                            }
                        case "hdrNumUnits":
                            {
                                // Set before any write, so updating totals, labels and Selected
                                // below does not re-enter this handler.
                                mUpdate = false;
                                double iUnits = 0d;
                                // The validation above has already checked the number, so this
                                // parse normally succeeds. If it fails, iUnits is 0.
                                double.TryParse(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrNumUnits"].Value.ToString(), out iUnits);
                                // Measured stock is kept in hdrTotalUnits in millilitres or
                                // milligrams, and hdrTotNumUnits holds a readable label. If the
                                // measurement name cannot be resolved to a volume, one unit counts
                                // as 1000 ml.
                                if (ProductsDataGridView.Rows[e.RowIndex].Cells["hdrMeasurementType"].Value.ToString().ToUpper().Contains("ML"))
                                {
                                    // With "< None >" the raw total is not recomputed, so
                                    // hdrTotalUnits keeps its earlier value, which is 0 after a
                                    // fresh load.
                                    if (ProductsDataGridView.Rows[e.RowIndex].Cells["hdrMeasurement"].Value.ToString() != "< None >")
                                    {
                                        int iAmountInMl = 0;
                                        try
                                        {
                                            iAmountInMl = SdlCache.GetProductVolume(SdlCache.GetProductVolumeID(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrMeasurement"].Value.ToString())).AmountInML;
                                        }
                                        catch
                                        {
                                            iAmountInMl = -1;
                                        }
                                        if (iAmountInMl < 0)
                                            iAmountInMl = 1000;
                                        // For example, 750 ml per unit times 4 units stores 3000,
                                        // which the label below shows as "3 Litres".
                                        ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotalUnits"].Value = (iAmountInMl * iUnits);
                                    }
                                    // Below 1000 ml the label stays in ML; from 1000 it is shown
                                    // in litres. For example, 500 gives "500 ML", 1500 gives "1.5
                                    // Litre" and 2500 gives "2.5 Litres". Only 2 or more uses the
                                    // plural.
                                    if (Convert.ToDecimal(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotalUnits"].Value) < 1000)
                                    {
                                        // For example, 250 ml times 2 units is 500, shown as "500
                                        // ML".
                                        ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotNumUnits"].Value = (Convert.ToDecimal(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotalUnits"].Value).ToString() + " ML");
                                    }
                                    else
                                    {
                                        decimal iLitres = (Convert.ToDecimal(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotalUnits"].Value) / 1000);
                                        ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotNumUnits"].Value = (iLitres >= 2 ? iLitres.ToString() + " Litres" : iLitres.ToString() + " Litre");
                                    }
                                }
                                else if (ProductsDataGridView.Rows[e.RowIndex].Cells["hdrMeasurementType"].Value.ToString().ToUpper().Contains("MG"))
                                {
                                    if (ProductsDataGridView.Rows[e.RowIndex].Cells["hdrMeasurement"].Value.ToString() != "< None >")
                                    {
                                        int iAmountInMg = 0;
                                        try
                                        {
                                            iAmountInMg = SdlCache.GetProductWeight(SdlCache.GetProductWeightID(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrMeasurement"].Value.ToString())).AmountInMG;
                                        }
                                        catch
                                        {
                                            iAmountInMg = -1;
                                        }
                                        // An unresolved weight counts one unit as 1,000,000 mg.
                                        // Totals are shown in grams below a million mg and in KG
                                        // from there. For example, 500000 mg gives "500 Grams" and
                                        // 2500000 mg gives "2.5 KG".
                                        if (iAmountInMg < 0)
                                            iAmountInMg = 1000000;
                                        // For example, 250000 mg per unit times 2 units stores
                                        // 500000, shown as "500 Grams".
                                        ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotalUnits"].Value = (iAmountInMg * iUnits);
                                    }
                                    if (Convert.ToDecimal(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotalUnits"].Value) < 1000000)
                                    {
                                        ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotNumUnits"].Value = ((Convert.ToDecimal(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotalUnits"].Value) / 1000).ToString() + " Grams");
                                    }
                                    else
                                    {
                                        ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotNumUnits"].Value = ((Convert.ToDecimal(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotalUnits"].Value) / 1000000).ToString() + " KG");
                                    }
                                }
                                else
                                {
                                    // Plain unit products carry the entered count straight
                                    // through, so hdrTotalUnits equals hdrNumUnits.
                                    ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotalUnits"].Value = iUnits;
                                    ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotNumUnits"].Value = (Convert.ToDecimal(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotalUnits"].Value).ToString() + " Units");
                                }

                                // The excl unit price is the basis here whichever price cell the
                                // user last typed, because every price branch keeps hdrUnitPrice
                                // up to date.
                                double iPrice = 0d;

                                // Cells can hold doubles or strings, so the value goes through
                                // ToString before it is parsed. A failed parse leaves the price at
                                // 0.
                                double.TryParse(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrUnitPrice"].Value.ToString(), out iPrice);

                                // Entering units recalculates from the current excl unit price.
                                // For example, 4 units at 25 gives 100 excl and, at 15%, 115 incl
                                // with 15 tax. If Excl Vat is ticked, no tax is added, so the tax
                                // amount is 0 and hdrTotal equals the excl total.
                                ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotalExcl"].Value = (iUnits * iPrice).ToString();
                                ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotal"].Value = this.addTax(Convert.ToBoolean(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrExclVat"].Value) ? 0d : mTax, Convert.ToDouble(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotalExcl"].Value)).ToString();
                                ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTaxAmount"].Value = (Convert.ToBoolean(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrExclVat"].Value) ? 0d : Convert.ToDouble(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotal"].Value) - Convert.ToDouble(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotalExcl"].Value)).ToString();
                                // Any positive unit count marks the row Selected, which is what
                                // AddButton_Click returns. Zero or a negative count unmarks it.
                                // Writes here run under mIgnore so the Selected and OrderSelected
                                // changes do not start another recalculation.
                                if (iUnits > 0)
                                {
                                    mIgnore = true;

                                    if (mSelectedSequesnce < 0)
                                    {
                                        mSelectedSequesnce = -1;
                                    }
                                    // A row keeps its first sequence number. Clearing its units
                                    // and entering them again does not move it later in the
                                    // returned order.
                                    if (ProductsDataGridView.Rows[e.RowIndex].Cells["OrderSelected"].Value == null)
                                    {
                                        // Prefix increment: the counter goes from -1 to 0 before
                                        // it is stored, so the first sequence number is 0.
                                        ProductsDataGridView.Rows[e.RowIndex].Cells["OrderSelected"].Value = ++mSelectedSequesnce;
                                    }
                                    ProductsDataGridView.Rows[e.RowIndex].Cells["Selected"].Value = true;
                                    // Fetches the last purchase price once, so returned lines
                                    // carry the tooltip text even if the price cell was never
                                    // clicked.
                                    setUnitToolTipText(ProductsDataGridView.Rows[e.RowIndex]);
                                    mIgnore = false;
                                }
                                else
                                {
                                    // Unmarking also runs under mIgnore. The row keeps its
                                    // OrderSelected number and its computed totals.
                                    mIgnore = true;
                                    ProductsDataGridView.Rows[e.RowIndex].Cells["Selected"].Value = false;
                                    mIgnore = false;
                                }
                                // Restored after every path through this branch, so later user
                                // edits recalculate again.
                                mUpdate = true;
                                break;
                            }

                        case "hdrTotal":
                            {
                                mUpdate = false;
                                if (ProductsDataGridView.Rows[e.RowIndex].Cells["hdrNumUnits"].Value != null)
                                {
                                    // Units must be above zero, because the excl unit price below
                                    // is the excl total divided by units.
                                    if (Convert.ToDouble(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrNumUnits"].Value) > 0d)
                                    {
                                        // The row rate is put back to mTax first. An incl total
                                        // entry therefore always splits at the screen rate, even
                                        // after the hdrProduct branch set a type rate.
                                        ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTaxPerc"].Value = mTax;
                                        // Takes the tax back out of a tax-inclusive total: tax =
                                        // total * rate / (100 + rate). For example, a total of 115
                                        // at 15% gives 115 * 15 / 115 = 15 tax, then 100 excl.
                                        // With 4 units that is a unit price of 25 excl and 28.75
                                        // incl.
                                        ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTaxAmount"].Value = (Convert.ToDouble(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotal"].Value) * Convert.ToDouble(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTaxPerc"].Value) / (100 + Convert.ToDouble(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTaxPerc"].Value))).ToString();
                                        ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotalExcl"].Value = (Convert.ToDouble(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotal"].Value) - Convert.ToDouble(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTaxAmount"].Value)).ToString();
                                        ProductsDataGridView.Rows[e.RowIndex].Cells["hdrUnitPrice"].Value = (Convert.ToDouble(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotalExcl"].Value) / Convert.ToDouble(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrNumUnits"].Value)).ToString();
                                        ProductsDataGridView.Rows[e.RowIndex].Cells["hdrUnitPriceIncl"].Value = this.addTax(Convert.ToDouble(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTaxPerc"].Value), Convert.ToDouble(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrUnitPrice"].Value)).ToString();
                                        // Writes the entered total back as a normalised number
                                        // string, such as "115" for "115.0". This write does not
                                        // recurse because mUpdate is still false.
                                        ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotal"].Value = Convert.ToDouble(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotal"].Value).ToString();
                                    }
                                    else
                                    {
                                        // The reset and the message happen under mUpdate false, so
                                        // setting 0 does not re-enter this branch.
                                        ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotal"].Value = 0;
                                        MessageBox.Show(this, "Please enter the number of units first !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                    }
                                }
                                mUpdate = true;
                                break;
                            }

                        case "hdrTotalExcl":
                            {
                                mUpdate = false;
                                // Units must be above zero before the excl total can be split into
                                // a unit price.
                                if (ProductsDataGridView.Rows[e.RowIndex].Cells["hdrNumUnits"].Value != null)
                                {
                                    if (Convert.ToDouble(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrNumUnits"].Value) > 0d)
                                    {
                                        // A value containing "." is re-parsed and re-stored as a
                                        // number string, for example "100.50" becomes "100.5". The
                                        // direct string cast throws if the cell holds a
                                        // non-string, and the outer catch then restores mUpdate.
                                        if (((string)ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotalExcl"].Value).Contains("."))
                                        {
                                            ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotalExcl"].Value = (Convert.ToDouble(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotalExcl"].Value) * 1).ToString();
                                        }
                                        // With a total excl entered, Total incl is made equal to
                                        // it, and tax and tax% become 0. The unit price is then
                                        // total / units, for example 100 / 4 = 25, and the incl
                                        // unit price equals it because tax is 0.
                                        ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotal"].Value = Convert.ToDouble(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotalExcl"].Value).ToString();
                                        ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTaxAmount"].Value = 0;
                                        ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTaxPerc"].Value = 0;
                                        // For example, 100 excl over 4 units gives 25. Tax% was
                                        // just set to 0, so the incl unit price below also comes
                                        // out as 25.
                                        ProductsDataGridView.Rows[e.RowIndex].Cells["hdrUnitPrice"].Value = (Convert.ToDouble(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotalExcl"].Value) / Convert.ToDouble(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrNumUnits"].Value)).ToString();
                                        ProductsDataGridView.Rows[e.RowIndex].Cells["hdrUnitPriceIncl"].Value = this.addTax(Convert.ToDouble(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTaxPerc"].Value), Convert.ToDouble(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrUnitPrice"].Value)).ToString();
                                        ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotalExcl"].Value = Convert.ToDouble(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotalExcl"].Value).ToString();
                                    }
                                    else
                                    {
                                        // Clears only the typed excl total. Units must be entered
                                        // before a total can be split.
                                        ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotalExcl"].Value = 0;
                                        MessageBox.Show(this, "Please enter the number of units first !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                    }
                                }
                                mUpdate = true;
                                break;
                            }
                        case "hdrUnitPriceIncl":
                            {
                                mUpdate = false;
                                if (ProductsDataGridView.Rows[e.RowIndex].Cells["hdrNumUnits"].Value != null && ProductsDataGridView.Rows[e.RowIndex].Cells["hdrNumUnits"].Value != DBNull.Value)
                                {
                                    // Units must be above zero, because the excl unit price is
                                    // derived by dividing by units.
                                    double iUnits = Convert.ToDouble(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrNumUnits"].Value);
                                    if (iUnits > 0d)
                                    {
                                        // For example, 28.75 incl per unit times 4 units gives an
                                        // incl total of 115.
                                        double temp = Convert.ToDouble(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrUnitPriceIncl"].Value) * iUnits;
                                        ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotal"].Value = temp.ToString();
                                        // As in the hdrTotal branch, the screen rate replaces any
                                        // per-type rate before tax is taken back out.
                                        ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTaxPerc"].Value = this.mTax;
                                        // Same inclusive-to-exclusive split as the hdrTotal
                                        // branch, starting from unit price incl times units. For
                                        // example, 28.75 * 4 = 115, tax 15, excl 100, unit price
                                        // excl 25.
                                        ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTaxAmount"].Value = (temp * Convert.ToDouble(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTaxPerc"].Value) / (100 + Convert.ToDouble(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTaxPerc"].Value))).ToString();
                                        ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotalExcl"].Value = (temp - Convert.ToDouble(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTaxAmount"].Value)).ToString();
                                        ProductsDataGridView.Rows[e.RowIndex].Cells["hdrUnitPrice"].Value = (Convert.ToDouble(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotalExcl"].Value) / Convert.ToDouble(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrNumUnits"].Value)).ToString();
                                    }
                                    else
                                    {
                                        // Only the typed incl unit price is cleared, and the user
                                        // is told to enter units first.
                                        ProductsDataGridView.Rows[e.RowIndex].Cells["hdrUnitPriceIncl"].Value = 0d;
                                        MessageBox.Show(this, "Please enter the number of units first !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                    }
                                }
                                mUpdate = true;
                                break;
                            }

                        case "hdrUnitPrice":
                            {
                                mUpdate = false;
                                if (ProductsDataGridView.Rows[e.RowIndex].Cells["hdrNumUnits"].Value != null && ProductsDataGridView.Rows[e.RowIndex].Cells["hdrNumUnits"].Value != DBNull.Value)
                                {
                                    // Converted through ToString, so both string and double cell
                                    // values parse the same way.
                                    double iUnits = Convert.ToDouble(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrNumUnits"].Value.ToString());
                                    if (iUnits > 0d)
                                    {
                                        // Works exclusive-first: total excl = unit price * units,
                                        // for example 25 * 4 = 100. Both totals are set equal and
                                        // the tax amount to 0. With Excl Vat ticked the row tax%
                                        // is 0, so hdrUnitPriceIncl equals the excl unit price.
                                        double temp = Convert.ToDouble(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrUnitPrice"].Value.ToString()) * iUnits;
                                        ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotalExcl"].Value = temp.ToString();
                                        // Both totals end up equal, so the returned TotalExcl and
                                        // TotalIncl match for a line priced this way.
                                        ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotal"].Value = Convert.ToDouble(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotalExcl"].Value).ToString();
                                        ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTaxPerc"].Value = Convert.ToBoolean(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrExclVat"].Value) ? 0d : this.mTax;
                                        ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTaxAmount"].Value = 0;
                                        ProductsDataGridView.Rows[e.RowIndex].Cells["hdrUnitPriceIncl"].Value = this.addTax(Convert.ToDouble(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTaxPerc"].Value), Convert.ToDouble(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrUnitPrice"].Value)).ToString();
                                    }
                                    else
                                    {
                                        // Only the typed excl unit price is cleared, and the user
                                        // is told to enter units first.
                                        ProductsDataGridView.Rows[e.RowIndex].Cells["hdrUnitPrice"].Value = 0d;
                                        MessageBox.Show(this, "Please enter the number of units first !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                    }
                                }
                                mUpdate = true;
                                break;
                            }
                        case "hdrLineItemDiscountIncl":
                            {
                                mUpdate = false;
                                if (ProductsDataGridView.Rows[e.RowIndex].Cells["hdrLineItemDiscountIncl"].Value != null && ProductsDataGridView.Rows[e.RowIndex].Cells["hdrLineItemDiscountIncl"].Value != DBNull.Value)
                                {
                                    // The incl discount is converted to excl using the row's own
                                    // tax% cell. For example, 11.5 at 15% gives 10. When Excl Vat
                                    // is ticked the row tax% is 0, so both discounts are equal.
                                    double iDiscount = Convert.ToDouble(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrLineItemDiscountIncl"].Value.ToString());
                                    double iTax = Convert.ToDouble(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTaxPerc"].Value.ToString());
                                    // Writes the parsed number back as a string, so "11.50" is
                                    // stored as "11.5".
                                    ProductsDataGridView.Rows[e.RowIndex].Cells["hdrLineItemDiscountIncl"].Value = iDiscount.ToString();
                                    ProductsDataGridView.Rows[e.RowIndex].Cells["hdrLineItemDiscountExcl"].Value = this.removeTax(iTax, iDiscount).ToString();
                                }
                                mUpdate = true;
                                break;
                            }
                        case "hdrLineItemDiscountExcl":
                            {
                                mUpdate = false;
                                if (ProductsDataGridView.Rows[e.RowIndex].Cells["hdrLineItemDiscountExcl"].Value != null && ProductsDataGridView.Rows[e.RowIndex].Cells["hdrLineItemDiscountExcl"].Value != DBNull.Value)
                                {
                                    // The reverse of the incl case: excl 10 at 15% gives incl
                                    // 11.5.
                                    double iDiscount = Convert.ToDouble(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrLineItemDiscountExcl"].Value.ToString());
                                    double iTax = Convert.ToDouble(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTaxPerc"].Value.ToString());
                                    // Writes the parsed number back as a string, so "10.00" is
                                    // stored as "10".
                                    ProductsDataGridView.Rows[e.RowIndex].Cells["hdrLineItemDiscountExcl"].Value = iDiscount.ToString();
                                    ProductsDataGridView.Rows[e.RowIndex].Cells["hdrLineItemDiscountIncl"].Value = this.addTax(iTax, iDiscount).ToString();
                                }
                                mUpdate = true;
                                break;
                            }
                    }
                }
                catch (Exception ex)
                {
                    // Keeps the corrective write below from re-entering this handler.
                    mUpdate = false;
                    string sColumn = ProductsDataGridView.Columns[e.ColumnIndex].Name;
                    double iValue;
                    // Only numeric columns are reset. The product and measurement columns hold
                    // text that would always fail TryParse.
                    if (sColumn != "hdrProduct" && sColumn != "hdrMeasurement" && !double.TryParse(Convert.ToString(ProductsDataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value), out iValue))
                        ProductsDataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = 0d;
                    // Restores mIgnore too, because an exception can leave a branch after it has
                    // set mIgnore true, for example while fetching the tooltip.
                    mIgnore = false;
                    mUpdate = true;
                    MessageBox.Show(this, ex.Message, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
        }

        /// <summary>
        /// Switches one row between tax-exclusive and tax-inclusive entry. Ticked means the excl
        /// total, excl unit price and excl discount become editable, tax is forced to 0, and the
        /// incl cells simply copy the excl values. Unticked restores incl entry and adds mTax back
        /// onto the excl figures. For example, 100 excl becomes 115 incl with 15 tax. All writes
        /// run under mIgnore so they do not re-trigger recalculation.
        /// </summary>
        private void exclVatChanged(bool pCellValue, DataGridViewCellEventArgs e)
        {
            // Header clicks arrive with row index -1 and are ignored.
            if (e.RowIndex < 0)
                return;
            // Callers pass event args built for the hdrExclVat column. Any other column returns
            // without changes.
            if (ProductsDataGridView.Columns[e.ColumnIndex].Name == "hdrExclVat")
            {
                // All the writes below would otherwise reach OrderDataGrid_CellValueChanged as
                // edits.
                mIgnore = true;
                double iExcl, iIncl;
                // Stores the requested state directly, so the bulk buttons, which click nothing,
                // still leave the tick set as asked.
                ProductsDataGridView.Rows[e.RowIndex].Cells["hdrExclVat"].Value = pCellValue;
                if (pCellValue)
                {
                    // This opens the whole hdrTotalExcl column, not just this row. Per-row
                    // ReadOnly flags below then decide which cells accept input.
                    ProductsDataGridView.Columns["hdrTotalExcl"].ReadOnly = false;
                    ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotal"].Style.BackColor = Color.Gainsboro;
                    ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotalExcl"].Style.BackColor = System.Drawing.Color.White;
                    ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotal"].ReadOnly = true;
                    ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotalExcl"].ReadOnly = false;
                    // The incl total is overwritten with the excl total, so a row that had 115
                    // incl and 100 excl ends with both at 100.
                    ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotal"].Value = Convert.ToDouble(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotalExcl"].Value).ToString();
                    ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotalExcl"].Value = Convert.ToDouble(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotal"].Value).ToString();
                    // Stored as the text "0.00". CellFormatting would show a plain 0 the same way.
                    ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTaxAmount"].Value = "0.00";
                    // A zero rate makes any later addTax on this row return its input unchanged.
                    ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTaxPerc"].Value = 0;
                    ProductsDataGridView.Rows[e.RowIndex].Cells["hdrUnitPrice"].Style.BackColor = Color.White;
                    ProductsDataGridView.Rows[e.RowIndex].Cells["hdrUnitPriceIncl"].Style.BackColor = Color.Gainsboro;
                    ProductsDataGridView.Rows[e.RowIndex].Cells["hdrUnitPrice"].ReadOnly = false;
                    ProductsDataGridView.Rows[e.RowIndex].Cells["hdrUnitPriceIncl"].ReadOnly = true;
                    // For example, an excl unit price of 25 makes the incl unit price 25 as well.
                    ProductsDataGridView.Rows[e.RowIndex].Cells["hdrUnitPriceIncl"].Value = Convert.ToDouble(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrUnitPrice"].Value).ToString();

                    ProductsDataGridView.Rows[e.RowIndex].Cells["hdrLineItemDiscountExcl"].Style.BackColor = Color.White;
                    ProductsDataGridView.Rows[e.RowIndex].Cells["hdrLineItemDiscountExcl"].ReadOnly = false;
                    ProductsDataGridView.Rows[e.RowIndex].Cells["hdrLineItemDiscountIncl"].Style.BackColor = Color.Gainsboro;
                    ProductsDataGridView.Rows[e.RowIndex].Cells["hdrLineItemDiscountIncl"].ReadOnly = true;
                    // For example, an excl discount of 10 makes the incl discount 10.
                    ProductsDataGridView.Rows[e.RowIndex].Cells["hdrLineItemDiscountIncl"].Value = Convert.ToDouble(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrLineItemDiscountExcl"].Value).ToString();
                }
                else
                {
                    ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotal"].Style.BackColor = Color.White;
                    ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotalExcl"].Style.BackColor = Color.Gainsboro;
                    ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotal"].ReadOnly = false;
                    ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotalExcl"].ReadOnly = true;
                    // Brings back the screen rate before any incl figure is rebuilt.
                    ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTaxPerc"].Value = this.mTax;
                    // The excl total is treated as the source of truth when tax is switched back
                    // on; the incl figure is rebuilt from it at the screen rate.
                    iExcl = Convert.ToDouble(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotalExcl"].Value);
                    iIncl = this.addTax(mTax, iExcl);
                    ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTotal"].Value = iIncl.ToString();
                    // For example, 100 excl becomes 115 incl, which leaves 15 tax.
                    ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTaxAmount"].Value = (iIncl - iExcl).ToString();
                    ProductsDataGridView.Rows[e.RowIndex].Cells["hdrUnitPrice"].Style.BackColor = Color.Gainsboro;
                    ProductsDataGridView.Rows[e.RowIndex].Cells["hdrUnitPriceIncl"].Style.BackColor = Color.White;
                    ProductsDataGridView.Rows[e.RowIndex].Cells["hdrUnitPrice"].ReadOnly = true;
                    ProductsDataGridView.Rows[e.RowIndex].Cells["hdrUnitPriceIncl"].ReadOnly = false;
                    // For example, 25 excl per unit becomes 28.75 incl at 15%.
                    ProductsDataGridView.Rows[e.RowIndex].Cells["hdrUnitPriceIncl"].Value = this.addTax(Convert.ToDouble(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrTaxPerc"].Value), Convert.ToDouble(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrUnitPrice"].Value)).ToString();

                    ProductsDataGridView.Rows[e.RowIndex].Cells["hdrLineItemDiscountExcl"].Style.BackColor = Color.Gainsboro;
                    ProductsDataGridView.Rows[e.RowIndex].Cells["hdrLineItemDiscountExcl"].ReadOnly = true;
                    ProductsDataGridView.Rows[e.RowIndex].Cells["hdrLineItemDiscountIncl"].Style.BackColor = Color.White;
                    ProductsDataGridView.Rows[e.RowIndex].Cells["hdrLineItemDiscountIncl"].ReadOnly = false;
                    // For example, a 10 excl discount becomes 11.5 incl at 15%.
                    ProductsDataGridView.Rows[e.RowIndex].Cells["hdrLineItemDiscountIncl"].Value = this.addTax(mTax, Convert.ToDouble(ProductsDataGridView.Rows[e.RowIndex].Cells["hdrLineItemDiscountExcl"].Value)).ToString();
                }
                // Cleared on exit. The bulk buttons set it again before each row and clear it
                // again after their loop.
                mIgnore = false;
            }
        }

        /// <summary>
        /// A checkbox click arrives before the cell value is committed, so the new state is the
        /// negation of the stored one. A null or empty value counts as unticked, so the first click
        /// ticks it.
        /// </summary>
        private void OrderDataGrid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header and row-header clicks carry negative indexes and are ignored.
            if (e.ColumnIndex < 0 || e.RowIndex < 0)
                return;
            // Tests the current cell's column; after a click, that is the clicked cell.
            if (ProductsDataGridView.CurrentCell.OwningColumn.Name == "hdrExclVat")
            {
                DataGridViewCell dataGridViewCell = ((DataGridView)sender)[e.ColumnIndex, e.RowIndex];
                bool myCellValue = false;
                if (dataGridViewCell.Value != null && !string.IsNullOrEmpty(dataGridViewCell.Value.ToString()))
                {
                    // Takes the negation, because the clicked checkbox has not yet committed its
                    // new state.
                    myCellValue = !Convert.ToBoolean(dataGridViewCell.Value);
                }
                // The new state is applied to that single row only.
                this.exclVatChanged(myCellValue, e);
            }
        }

        private void OrderDataGrid_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {

        }

        /// <summary>
        /// Non-empty text filters by name and description. An empty box re-applies the category
        /// filter to every row instead.
        /// </summary>
        private void SearchTextBox_TextChanged(object sender, EventArgs e)
        {
            // Whitespace-only text also goes to searchProduct. It trims to an empty string, which
            // every name contains, so every row passes the text test.
            if (SearchTextBox.Text.Length > 0)
            {
                this.searchProduct(SearchTextBox.Text.Trim());
                return;
            }

            if (SubCatComboBox.SelectedItem == null || CategoryComboBox.SelectedItem == null)
            {
                return;
            }
            // SuspendLayout and ResumeLayout bracket the loop that changes row visibility.
            ProductsDataGridView.SuspendLayout();

            // The empty-search path applies the same per-row check that filterByCategory uses.
            foreach (DataGridViewRow row in ProductsDataGridView.Rows)
            {
                this.checkProduct(row);
            }

            ProductsDataGridView.ResumeLayout();
        }

        private void CategoryComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The sub-category list is rebuilt first, so filtering uses the sub-category selection
            // that matches the new category.
            this.loadSubCategories();
            this.filterByCategory();
        }

        private void SubCatComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.filterByCategory();
        }

        /// <summary>
        /// Matching is case-insensitive on a substring of either name or description. Non-matching
        /// rows are hidden; matching rows go through checkProduct. Nothing is filtered until both
        /// combo boxes have a selection.
        /// </summary>
        private void searchProduct(string pSearchStr)
        {
            if (SubCatComboBox.SelectedItem == null || CategoryComboBox.SelectedItem == null)
            {
                return;
            }
            ProductsDataGridView.SuspendLayout();
            // Upper-casing both the search text and each cell gives a case-insensitive substring
            // match.
            pSearchStr = pSearchStr.Trim().ToUpper();
            string ProdRow = string.Empty;
            foreach (DataGridViewRow myRow in ProductsDataGridView.Rows)
            {
                // Rows hidden earlier are tested again, so widening the search makes them
                // reappear.
                string ProdText = myRow.Cells["hdrProduct"].Value.ToString().ToUpper();
                ProdRow = myRow.Cells["hdrDescription"].Value.ToString().ToUpper();
                if (ProdText.Contains(pSearchStr) || ProdRow.Contains(pSearchStr))
                {
                    this.checkProduct(myRow);
                }
                else
                {
                    myRow.Visible = false;
                }
            }
            ProductsDataGridView.ResumeLayout();
        }

        /// <summary>
        /// Clearing the search text raises TextChanged, which applies the same per-row check, so
        /// the category filter runs with no search text in force.
        /// </summary>
        private void filterByCategory()
        {
            if (SubCatComboBox.SelectedItem == null || CategoryComboBox.SelectedItem == null)
            {
                return;
            }
            // If the box is already empty, no TextChanged fires. The loop below filters anyway, so
            // the result is the same either way.
            SearchTextBox.Text = string.Empty;
            ProductsDataGridView.SuspendLayout();

            // Every row is re-checked, including rows that an earlier search hid.
            foreach (DataGridViewRow row in ProductsDataGridView.Rows)
            {
                this.checkProduct(row);
            }

            ProductsDataGridView.ResumeLayout();
        }

        /// <summary>
        /// Despite the button name, this ticks Excl Vat on every row, including rows hidden by the
        /// filter. It does not change the Selected flag.
        /// </summary>
        private void SelectAllButton_Click(object sender, EventArgs e)
        {
            // Set before the loop. Each exclVatChanged call sets and clears the flag itself as
            // well.
            mIgnore = true;
            foreach (DataGridViewRow row in ProductsDataGridView.Rows)
            {
                // Builds event args for the hdrExclVat column and this row, so exclVatChanged's
                // column check passes without a real click.
                exclVatChanged(true, new DataGridViewCellEventArgs(this.hdrExclVat.Index, row.Index));
            }
            mIgnore = false;
            // Forces a repaint so every changed tick and cell colour shows at once.
            ProductsDataGridView.Invalidate();
        }

        /// <summary>
        /// Unticks Excl Vat on every row, hidden ones included, and so puts every row back into
        /// tax-inclusive entry.
        /// </summary>
        private void DeselectButton_Click(object sender, EventArgs e)
        {
            mIgnore = true;
            foreach (DataGridViewRow row in ProductsDataGridView.Rows)
            {
                // Each row's excl figures are rebuilt into incl figures at mTax.
                exclVatChanged(false, new DataGridViewCellEventArgs(this.hdrExclVat.Index, row.Index));
            }

            mIgnore = false;
        }

        /// <summary>
        /// Builds the result from rows whose Selected flag is true, in the order they were first
        /// given units, after sorting on OrderSelected. The struct is a value type, so each Add
        /// stores a copy and reusing one variable is sound. With nothing selected the form stays
        /// open and the list is left empty.
        /// </summary>
        private void AddButton_Click(object sender, EventArgs e)
        {
            // One struct variable is reused for every row. Each field is overwritten before each
            // Add, and Add stores a copy.
            ProductDetails myProduct = new ProductDetails();
            mSelectedProducts.Clear();

            // Sorts so the rows given units come back in entry order. The sort also reorders what
            // the user sees, and that order stays if Continue is refused.
            ProductsDataGridView.Sort(ProductsDataGridView.Columns["OrderSelected"], ListSortDirection.Ascending);

            foreach (DataGridViewRow myRow in ProductsDataGridView.Rows)
            {
                DataGridViewCheckBoxCell cellHdr = (DataGridViewCheckBoxCell)ProductsDataGridView.Rows[myRow.Index].Cells["hdrExclVat"];
                // Convert.ToBoolean returns false for a null cell, so rows whose Selected value
                // was never set are skipped.
                if (Convert.ToBoolean(myRow.Cells["Selected"].Value))
                {
                    myProduct.ProdID = Convert.ToInt32(ProductsDataGridView.Rows[myRow.Index].Tag);
                    myProduct.UnitsRecieved = ProductsDataGridView.Rows[myRow.Index].Cells["hdrNumUnits"].Value.ToString();
                    myProduct.TotalUnitsRecieved = ProductsDataGridView.Rows[myRow.Index].Cells["hdrTotNumUnits"].Value.ToString();
                    myProduct.UnitPriceTaxExcl = ProductsDataGridView.Rows[myRow.Index].Cells["hdrUnitPrice"].Value.ToString();
                    myProduct.UnitPriceTaxExclToolTipText = ProductsDataGridView.Rows[myRow.Index].Cells["hdrUnitPrice"].ToolTipText;
                    myProduct.UnitPriceTaxIncl = ProductsDataGridView.Rows[myRow.Index].Cells["hdrUnitPriceIncl"].Value.ToString();
                    myProduct.TaxAmmount = ProductsDataGridView.Rows[myRow.Index].Cells["hdrTaxAmount"].Value.ToString();
                    myProduct.TotalExcl = ProductsDataGridView.Rows[myRow.Index].Cells["hdrTotalExcl"].Value.ToString();
                    myProduct.TotalIncl = ProductsDataGridView.Rows[myRow.Index].Cells["hdrTotal"].Value.ToString();
                    // Convert.ToBoolean returns false for a null cell, so a tick that was never
                    // set is returned as false.
                    myProduct.ExVatTick = Convert.ToBoolean(cellHdr.Value);
                    myProduct.TotalUnits = ProductsDataGridView.Rows[myRow.Index].Cells["hdrTotalUnits"].Value.ToString();
                    // Only the excl discount is returned; the incl discount is not part of the
                    // result.
                    myProduct.Discount = ProductsDataGridView.Rows[myRow.Index].Cells["hdrLineItemDiscountExcl"].Value.ToString();
                    mSelectedProducts.Add(myProduct);
                }
            }

            // Nothing selected keeps the form open. The list stays cleared until the next
            // Continue.
            if (mSelectedProducts.Count <= 0)
            {
                MessageBox.Show(this, "Select at least 1 product !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            // Closes with the list filled. Callers read SelectedProducts after the form closes.
            this.Close();
        }

        /// <summary>
        /// Closing this way sets SelectedProducts to null, so callers must check for null as well
        /// as for an empty list.
        /// </summary>
        private void ButtonClose_Click(object sender, EventArgs e)
        {
            // Setting null tells callers the user cancelled, which is different from an empty
            // list.
            mSelectedProducts = null;
            this.Close();
        }

        /// <summary>
        /// Adds a percentage on top of an exclusive amount: 100 at 15 gives 100 * 1.15 = 115.
        /// </summary>
        private double addTax(double pTaxPercentage, double pAmountExcl)
        {
            // With a rate of 0 the amount comes back unchanged, which the Excl Vat rows rely on.
            return pAmountExcl * (1 + (pTaxPercentage / 100));
        }

        /// <summary>
        /// The inverse of addTax: 115 at 15 gives 115 - 15 = 100.
        /// </summary>
        private double removeTax(double pTaxPercentage, double pAmountInc)
        {
            // For example, an 11.5 incl discount at 15% gives 11.5 - 1.5 = 10 excl.
            return pAmountInc - getTaxAmount(pTaxPercentage, pAmountInc);
        }

        /// <summary>
        /// The tax part of an inclusive amount: 115 - 115 / 1.15 = 15. A rate of 0 gives 0.
        /// </summary>
        private double getTaxAmount(double pTaxPercentage, double pAmountIncl)
        {
            // This equals the grid's total * rate / (100 + rate) form: 115 * 15 / 115 is also 15.
            return (pAmountIncl - (pAmountIncl / (1 + (pTaxPercentage / 100))));
        }

        /// <summary>
        /// Marks Tab as an input key so KeyDown receives it instead of the form moving focus.
        /// </summary>
        private void SearchTextBox_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Without this, Tab is consumed for focus movement and KeyDown never sees it.
            if (e.KeyData == Keys.Tab)
            {
                e.IsInputKey = true;
            }
        }

        /// <summary>
        /// Tab from the search box jumps into the units cell of the first visible row and starts
        /// editing it. If no row is displayed, nothing happens.
        /// </summary>
        private void SearchTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Tab)
            {
                // Marks the key as handled so the Tab does not also move focus to the next
                // control.
                e.Handled = true;
                e.SuppressKeyPress = true;
                // This is the first row shown in the scrolled view. Rows hidden by the filter are
                // never displayed, so they are skipped.
                int iRowIndex = ProductsDataGridView.FirstDisplayedScrollingRowIndex;
                if (iRowIndex < 0)
                    return;
                ProductsDataGridView.CurrentCell = ProductsDataGridView.Rows[iRowIndex].Cells[hdrNumUnits.Index];
                // Passing true selects the cell's text, so typing replaces the 0 the row was
                // loaded with.
                ProductsDataGridView.BeginEdit(true);
            }
        }

        private void OrderDataGrid_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0)
                return;
            // Only clicks on the excl unit price cell fetch the last-price tooltip.
            if (e.ColumnIndex == this.hdrUnitPrice.Index)
            {
                this.setUnitToolTipText(ProductsDataGridView.Rows[e.RowIndex]);
            }
        }

        /// <summary>
        /// The last purchase price is looked up once per cell and cached in its tooltip, so later
        /// clicks make no server call.
        /// </summary>
        private void setUnitToolTipText(DataGridViewRow pDataGridViewRow)
        {
            // The tooltip is both the cache and the value that AddButton_Click copies into
            // UnitPriceTaxExclToolTipText.
            DataGridViewCell mDataGridViewCell = pDataGridViewRow.Cells[this.hdrUnitPrice.Index];
            // An empty tooltip means no lookup has been made for this cell yet.
            if (string.IsNullOrEmpty(mDataGridViewCell.ToolTipText))
            {
                // The row Tag holds the product ID set in loadProducts.
                int iProdID = Convert.ToInt32(pDataGridViewRow.Tag);
                mDataGridViewCell.ToolTipText = this.getUnitTooltipText(iProdID);
            }
        }

        /// <summary>
        /// A product ID of zero or less skips the lookup and reports a price of 0.
        /// </summary>
        private string getUnitTooltipText(int pProductID)
        {
            decimal price;
            if (pProductID > 0)
            {
                // One server call per product, made when setUnitToolTipText finds no cached text.
                price = SdlDB.DBServer.GetProductLastPrice(pProductID);
            }
            else
            {
                price = 0;
            }
            // The decimal is formatted with the current culture, for example "Last Unit Price
            // (Excl.) = 12.5".
            return "Last Unit Price (Excl.) = " + price;
        }

        /// <summary>
        /// Money columns always show two decimals, for example 28.75 or 115.00. A value that fails
        /// to parse as decimal is shown as stored.
        /// </summary>
        private void ProductsDataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Formatting only changes what is shown. The stored cell values keep their full
            // precision.
            string myColumnName = ProductsDataGridView.Columns[e.ColumnIndex].Name;
            switch (myColumnName)
            {
                case "hdrTotal":
                case "hdrTotalExcl":
                case "hdrUnitPriceIncl":
                case "hdrUnitPrice":
                case "hdrLineItemDiscountIncl":
                case "hdrLineItemDiscountExcl":
                case "hdrTaxAmount":
                    try
                    {
                        // Null values are left to the grid's default display.
                        if (e != null & e.Value != null)
                        {
                            // Parses strings and numbers alike, so "115" and 115d both show as
                            // "115.00".
                            e.Value = Convert.ToDecimal(e.Value).ToString("0.00");
                            e.FormattingApplied = true;
                        }
                    }
                    catch (FormatException)
                    {
                        // FormattingApplied false lets the grid show the raw value unchanged.
                        e.FormattingApplied = false;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Components are released only on an explicit dispose, not during finalization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The base dispose still runs when components is null.
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle28 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle29 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle30 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle33 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle31 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle38 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle36 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle39 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle41 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle40 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle37 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle32 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle42 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle43 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle44 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle45 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle46 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle47 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle48 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle49 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle50 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle51 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle52 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle53 = new System.Windows.Forms.DataGridViewCellStyle();
            this.SubCatLabel = new System.Windows.Forms.Label();
            this.SubCatComboBox = new System.Windows.Forms.ComboBox();
            this.CategoryLabel = new System.Windows.Forms.Label();
            this.CategoryComboBox = new System.Windows.Forms.ComboBox();
            this.DeselectButton = new System.Windows.Forms.Button();
            this.SearchTextBox = new System.Windows.Forms.TextBox();
            this.AddButton = new System.Windows.Forms.Button();
            this.ButtonClose = new System.Windows.Forms.Button();
            this.SelectAllButton = new System.Windows.Forms.Button();
            this.SearchLabel = new System.Windows.Forms.Label();
            this.ProductsDataGridView = new SharedUtils.TabDataGridView();
            this.Selected = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.hdrProduct = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrDescription = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrMeasurement = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrTotNumUnits = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrTaxPerc = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrNumUnits = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrUnitPrice = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrUnitPriceIncl = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrTotalExcl = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrTaxAmount = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrTotal = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrMeasurementType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrExclVat = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.hdrTotalUnits = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.OrderSelected = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrLineItemDiscountExcl = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrLineItemDiscountIncl = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn7 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn8 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn9 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn10 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn11 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.FilterGroupBox = new System.Windows.Forms.GroupBox();
            ((System.ComponentModel.ISupportInitialize)(this.ProductsDataGridView)).BeginInit();
            this.FilterGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // SubCatLabel
            // 
            this.SubCatLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.SubCatLabel.AutoSize = true;
            this.SubCatLabel.Location = new System.Drawing.Point(6, 49);
            this.SubCatLabel.Name = "SubCatLabel";
            this.SubCatLabel.Size = new System.Drawing.Size(77, 13);
            this.SubCatLabel.TabIndex = 37;
            this.SubCatLabel.Text = "Sub Category :";
            // 
            // SubCatComboBox
            // 
            this.SubCatComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.SubCatComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.SubCatComboBox.FormattingEnabled = true;
            this.SubCatComboBox.Location = new System.Drawing.Point(89, 46);
            this.SubCatComboBox.Name = "SubCatComboBox";
            this.SubCatComboBox.Size = new System.Drawing.Size(109, 21);
            this.SubCatComboBox.TabIndex = 36;
            this.SubCatComboBox.SelectedIndexChanged += new System.EventHandler(this.SubCatComboBox_SelectedIndexChanged);
            // 
            // CategoryLabel
            // 
            this.CategoryLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.CategoryLabel.AutoSize = true;
            this.CategoryLabel.Location = new System.Drawing.Point(28, 21);
            this.CategoryLabel.Name = "CategoryLabel";
            this.CategoryLabel.Size = new System.Drawing.Size(55, 13);
            this.CategoryLabel.TabIndex = 35;
            this.CategoryLabel.Text = "Category :";
            // 
            // CategoryComboBox
            // 
            this.CategoryComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.CategoryComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CategoryComboBox.FormattingEnabled = true;
            this.CategoryComboBox.Location = new System.Drawing.Point(89, 18);
            this.CategoryComboBox.Name = "CategoryComboBox";
            this.CategoryComboBox.Size = new System.Drawing.Size(109, 21);
            this.CategoryComboBox.TabIndex = 34;
            this.CategoryComboBox.SelectedIndexChanged += new System.EventHandler(this.CategoryComboBox_SelectedIndexChanged);
            // 
            // DeselectButton
            // 
            this.DeselectButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.DeselectButton.Location = new System.Drawing.Point(838, 687);
            this.DeselectButton.Name = "DeselectButton";
            this.DeselectButton.Size = new System.Drawing.Size(80, 25);
            this.DeselectButton.TabIndex = 33;
            this.DeselectButton.Text = "Deselect All";
            this.DeselectButton.UseVisualStyleBackColor = true;
            this.DeselectButton.Click += new System.EventHandler(this.DeselectButton_Click);
            // 
            // SearchTextBox
            // 
            this.SearchTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.SearchTextBox.Location = new System.Drawing.Point(299, 18);
            this.SearchTextBox.Name = "SearchTextBox";
            this.SearchTextBox.Size = new System.Drawing.Size(175, 20);
            this.SearchTextBox.TabIndex = 31;
            this.SearchTextBox.TextChanged += new System.EventHandler(this.SearchTextBox_TextChanged);
            this.SearchTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SearchTextBox_KeyDown);
            this.SearchTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.SearchTextBox_PreviewKeyDown);
            // 
            // AddButton
            // 
            this.AddButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.AddButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.AddButton.Location = new System.Drawing.Point(924, 656);
            this.AddButton.Name = "AddButton";
            this.AddButton.Size = new System.Drawing.Size(80, 25);
            this.AddButton.TabIndex = 29;
            this.AddButton.Text = "Continue";
            this.AddButton.Click += new System.EventHandler(this.AddButton_Click);
            // 
            // ButtonClose
            // 
            this.ButtonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ButtonClose.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ButtonClose.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ButtonClose.Location = new System.Drawing.Point(924, 687);
            this.ButtonClose.Name = "ButtonClose";
            this.ButtonClose.Size = new System.Drawing.Size(80, 25);
            this.ButtonClose.TabIndex = 28;
            this.ButtonClose.Text = "Close";
            this.ButtonClose.Click += new System.EventHandler(this.ButtonClose_Click);
            // 
            // SelectAllButton
            // 
            this.SelectAllButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.SelectAllButton.Location = new System.Drawing.Point(838, 656);
            this.SelectAllButton.Name = "SelectAllButton";
            this.SelectAllButton.Size = new System.Drawing.Size(80, 25);
            this.SelectAllButton.TabIndex = 30;
            this.SelectAllButton.Text = "Select All";
            this.SelectAllButton.UseVisualStyleBackColor = true;
            this.SelectAllButton.Click += new System.EventHandler(this.SelectAllButton_Click);
            // 
            // SearchLabel
            // 
            this.SearchLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.SearchLabel.AutoSize = true;
            this.SearchLabel.Location = new System.Drawing.Point(246, 21);
            this.SearchLabel.Name = "SearchLabel";
            this.SearchLabel.Size = new System.Drawing.Size(47, 13);
            this.SearchLabel.TabIndex = 32;
            this.SearchLabel.Text = "Search :";
            // 
            // ProductsDataGridView
            // 
            this.ProductsDataGridView.AllowUserToAddRows = false;
            this.ProductsDataGridView.AllowUserToDeleteRows = false;
            this.ProductsDataGridView.AllowUserToResizeRows = false;
            this.ProductsDataGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ProductsDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.ProductsDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Selected,
            this.hdrProduct,
            this.hdrDescription,
            this.hdrMeasurement,
            this.hdrTotNumUnits,
            this.hdrTaxPerc,
            this.hdrNumUnits,
            this.hdrUnitPrice,
            this.hdrUnitPriceIncl,
            this.hdrTotalExcl,
            this.hdrTaxAmount,
            this.hdrTotal,
            this.hdrMeasurementType,
            this.hdrExclVat,
            this.hdrTotalUnits,
            this.OrderSelected,
            this.hdrLineItemDiscountExcl,
            this.hdrLineItemDiscountIncl});
            this.ProductsDataGridView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.ProductsDataGridView.Location = new System.Drawing.Point(12, 12);
            this.ProductsDataGridView.MultiSelect = false;
            this.ProductsDataGridView.Name = "ProductsDataGridView";
            this.ProductsDataGridView.Size = new System.Drawing.Size(992, 638);
            this.ProductsDataGridView.TabIndex = 1;
            this.ProductsDataGridView.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.OrderDataGrid_CellClick);
            this.ProductsDataGridView.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.OrderDataGrid_CellContentClick);
            this.ProductsDataGridView.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.ProductsDataGridView_CellFormatting);
            this.ProductsDataGridView.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.OrderDataGrid_CellValidating);
            this.ProductsDataGridView.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.OrderDataGrid_CellValueChanged);
            this.ProductsDataGridView.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.OrderDataGrid_DataError_1);
            // 
            // Selected
            // 
            this.Selected.HeaderText = "";
            this.Selected.Name = "Selected";
            this.Selected.Visible = false;
            this.Selected.Width = 40;
            // 
            // hdrProduct
            // 
            dataGridViewCellStyle28.BackColor = System.Drawing.Color.Gainsboro;
            this.hdrProduct.DefaultCellStyle = dataGridViewCellStyle28;
            this.hdrProduct.HeaderText = "Product";
            this.hdrProduct.Name = "hdrProduct";
            this.hdrProduct.ReadOnly = true;
            this.hdrProduct.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.hdrProduct.Width = 145;
            // 
            // hdrDescription
            // 
            dataGridViewCellStyle29.BackColor = System.Drawing.Color.Gainsboro;
            this.hdrDescription.DefaultCellStyle = dataGridViewCellStyle29;
            this.hdrDescription.HeaderText = "Description";
            this.hdrDescription.Name = "hdrDescription";
            this.hdrDescription.ReadOnly = true;
            // 
            // hdrMeasurement
            // 
            dataGridViewCellStyle30.BackColor = System.Drawing.Color.Gainsboro;
            this.hdrMeasurement.DefaultCellStyle = dataGridViewCellStyle30;
            this.hdrMeasurement.HeaderText = "Measurement";
            this.hdrMeasurement.Name = "hdrMeasurement";
            this.hdrMeasurement.ReadOnly = true;
            this.hdrMeasurement.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.hdrMeasurement.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.hdrMeasurement.Width = 80;
            // 
            // hdrTotNumUnits
            // 
            dataGridViewCellStyle33.BackColor = System.Drawing.Color.Gainsboro;
            this.hdrTotNumUnits.DefaultCellStyle = dataGridViewCellStyle33;
            this.hdrTotNumUnits.HeaderText = "Total Units Received";
            this.hdrTotNumUnits.Name = "hdrTotNumUnits";
            this.hdrTotNumUnits.ReadOnly = true;
            this.hdrTotNumUnits.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.hdrTotNumUnits.Width = 70;
            // 
            // hdrTaxPerc
            // 
            dataGridViewCellStyle31.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle31.BackColor = System.Drawing.Color.Gainsboro;
            this.hdrTaxPerc.DefaultCellStyle = dataGridViewCellStyle31;
            this.hdrTaxPerc.HeaderText = "Tax%";
            this.hdrTaxPerc.Name = "hdrTaxPerc";
            this.hdrTaxPerc.ReadOnly = true;
            this.hdrTaxPerc.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.hdrTaxPerc.Visible = false;
            this.hdrTaxPerc.Width = 42;
            // 
            // hdrNumUnits
            // 
            dataGridViewCellStyle38.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.hdrNumUnits.DefaultCellStyle = dataGridViewCellStyle38;
            this.hdrNumUnits.HeaderText = "Units Received";
            this.hdrNumUnits.Name = "hdrNumUnits";
            this.hdrNumUnits.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.hdrNumUnits.Width = 65;
            // 
            // hdrUnitPrice
            // 
            dataGridViewCellStyle36.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle36.BackColor = System.Drawing.Color.Gainsboro;
            this.hdrUnitPrice.DefaultCellStyle = dataGridViewCellStyle36;
            this.hdrUnitPrice.HeaderText = "Unit Price (Tax Excl)";
            this.hdrUnitPrice.Name = "hdrUnitPrice";
            this.hdrUnitPrice.ReadOnly = true;
            this.hdrUnitPrice.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.hdrUnitPrice.Width = 70;
            // 
            // hdrUnitPriceIncl
            // 
            this.hdrUnitPriceIncl.HeaderText = "Unit Price (Tax Incl)";
            this.hdrUnitPriceIncl.Name = "hdrUnitPriceIncl";
            this.hdrUnitPriceIncl.Width = 80;
            // 
            // hdrTotalExcl
            // 
            dataGridViewCellStyle39.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle39.BackColor = System.Drawing.Color.Gainsboro;
            this.hdrTotalExcl.DefaultCellStyle = dataGridViewCellStyle39;
            this.hdrTotalExcl.HeaderText = "Total (Tax Excl)";
            this.hdrTotalExcl.Name = "hdrTotalExcl";
            this.hdrTotalExcl.ReadOnly = true;
            this.hdrTotalExcl.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.hdrTotalExcl.Width = 80;
            // 
            // hdrTaxAmount
            // 
            dataGridViewCellStyle41.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle41.BackColor = System.Drawing.Color.Gainsboro;
            this.hdrTaxAmount.DefaultCellStyle = dataGridViewCellStyle41;
            this.hdrTaxAmount.HeaderText = "Tax Amount";
            this.hdrTaxAmount.Name = "hdrTaxAmount";
            this.hdrTaxAmount.ReadOnly = true;
            this.hdrTaxAmount.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.hdrTaxAmount.Width = 60;
            // 
            // hdrTotal
            // 
            dataGridViewCellStyle40.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle40.BackColor = System.Drawing.Color.Gainsboro;
            this.hdrTotal.DefaultCellStyle = dataGridViewCellStyle40;
            this.hdrTotal.HeaderText = "Total (Tax Incl)";
            this.hdrTotal.Name = "hdrTotal";
            this.hdrTotal.ReadOnly = true;
            this.hdrTotal.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.hdrTotal.Width = 80;
            // 
            // hdrMeasurementType
            // 
            dataGridViewCellStyle37.BackColor = System.Drawing.Color.Gainsboro;
            this.hdrMeasurementType.DefaultCellStyle = dataGridViewCellStyle37;
            this.hdrMeasurementType.HeaderText = "Unit Type";
            this.hdrMeasurementType.Name = "hdrMeasurementType";
            this.hdrMeasurementType.ReadOnly = true;
            this.hdrMeasurementType.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.hdrMeasurementType.Visible = false;
            this.hdrMeasurementType.Width = 50;
            // 
            // hdrExclVat
            // 
            this.hdrExclVat.HeaderText = "Excl Vat";
            this.hdrExclVat.Name = "hdrExclVat";
            this.hdrExclVat.Width = 70;
            // 
            // hdrTotalUnits
            // 
            dataGridViewCellStyle32.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle32.BackColor = System.Drawing.Color.Gainsboro;
            this.hdrTotalUnits.DefaultCellStyle = dataGridViewCellStyle32;
            this.hdrTotalUnits.HeaderText = "Total Units";
            this.hdrTotalUnits.Name = "hdrTotalUnits";
            this.hdrTotalUnits.ReadOnly = true;
            this.hdrTotalUnits.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.hdrTotalUnits.Visible = false;
            this.hdrTotalUnits.Width = 90;
            // 
            // OrderSelected
            // 
            this.OrderSelected.HeaderText = "OrderSelected";
            this.OrderSelected.Name = "OrderSelected";
            this.OrderSelected.Visible = false;
            // 
            // hdrLineItemDiscountExcl
            // 
            dataGridViewCellStyle42.BackColor = System.Drawing.Color.Gainsboro;
            this.hdrLineItemDiscountExcl.DefaultCellStyle = dataGridViewCellStyle42;
            this.hdrLineItemDiscountExcl.HeaderText = "Discount (Tax Excl)";
            this.hdrLineItemDiscountExcl.Name = "hdrLineItemDiscountExcl";
            this.hdrLineItemDiscountExcl.ReadOnly = true;
            // 
            // hdrLineItemDiscountIncl
            // 
            this.hdrLineItemDiscountIncl.HeaderText = "Discount (Tax Incl)";
            this.hdrLineItemDiscountIncl.Name = "hdrLineItemDiscountIncl";
            // 
            // dataGridViewTextBoxColumn1
            // 
            dataGridViewCellStyle43.BackColor = System.Drawing.Color.Gainsboro;
            this.dataGridViewTextBoxColumn1.DefaultCellStyle = dataGridViewCellStyle43;
            this.dataGridViewTextBoxColumn1.HeaderText = "Product";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewTextBoxColumn1.Width = 145;
            // 
            // dataGridViewTextBoxColumn2
            // 
            dataGridViewCellStyle44.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.dataGridViewTextBoxColumn2.DefaultCellStyle = dataGridViewCellStyle44;
            this.dataGridViewTextBoxColumn2.HeaderText = "Units Received";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn2.Width = 65;
            // 
            // dataGridViewTextBoxColumn3
            // 
            dataGridViewCellStyle45.BackColor = System.Drawing.Color.Gainsboro;
            this.dataGridViewTextBoxColumn3.DefaultCellStyle = dataGridViewCellStyle45;
            this.dataGridViewTextBoxColumn3.HeaderText = "Measurement";
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.ReadOnly = true;
            this.dataGridViewTextBoxColumn3.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewTextBoxColumn3.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn3.Width = 60;
            // 
            // dataGridViewTextBoxColumn4
            // 
            dataGridViewCellStyle46.BackColor = System.Drawing.Color.Gainsboro;
            this.dataGridViewTextBoxColumn4.DefaultCellStyle = dataGridViewCellStyle46;
            this.dataGridViewTextBoxColumn4.HeaderText = "Total Units Received";
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            this.dataGridViewTextBoxColumn4.ReadOnly = true;
            this.dataGridViewTextBoxColumn4.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn4.Width = 70;
            // 
            // dataGridViewTextBoxColumn5
            // 
            dataGridViewCellStyle47.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle47.BackColor = System.Drawing.Color.Gainsboro;
            this.dataGridViewTextBoxColumn5.DefaultCellStyle = dataGridViewCellStyle47;
            this.dataGridViewTextBoxColumn5.HeaderText = "Unit Price (Tax Excl)";
            this.dataGridViewTextBoxColumn5.Name = "dataGridViewTextBoxColumn5";
            this.dataGridViewTextBoxColumn5.ReadOnly = true;
            this.dataGridViewTextBoxColumn5.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn5.Width = 70;
            // 
            // dataGridViewTextBoxColumn6
            // 
            dataGridViewCellStyle48.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle48.BackColor = System.Drawing.Color.Gainsboro;
            this.dataGridViewTextBoxColumn6.DefaultCellStyle = dataGridViewCellStyle48;
            this.dataGridViewTextBoxColumn6.HeaderText = "Tax%";
            this.dataGridViewTextBoxColumn6.Name = "dataGridViewTextBoxColumn6";
            this.dataGridViewTextBoxColumn6.ReadOnly = true;
            this.dataGridViewTextBoxColumn6.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn6.Width = 42;
            // 
            // dataGridViewTextBoxColumn7
            // 
            dataGridViewCellStyle49.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle49.BackColor = System.Drawing.Color.Gainsboro;
            this.dataGridViewTextBoxColumn7.DefaultCellStyle = dataGridViewCellStyle49;
            this.dataGridViewTextBoxColumn7.HeaderText = "Tax Amount";
            this.dataGridViewTextBoxColumn7.Name = "dataGridViewTextBoxColumn7";
            this.dataGridViewTextBoxColumn7.ReadOnly = true;
            this.dataGridViewTextBoxColumn7.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn7.Width = 60;
            // 
            // dataGridViewTextBoxColumn8
            // 
            dataGridViewCellStyle50.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle50.BackColor = System.Drawing.Color.Gainsboro;
            this.dataGridViewTextBoxColumn8.DefaultCellStyle = dataGridViewCellStyle50;
            this.dataGridViewTextBoxColumn8.HeaderText = "Total (Tax Excl)";
            this.dataGridViewTextBoxColumn8.Name = "dataGridViewTextBoxColumn8";
            this.dataGridViewTextBoxColumn8.ReadOnly = true;
            this.dataGridViewTextBoxColumn8.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn8.Width = 70;
            // 
            // dataGridViewTextBoxColumn9
            // 
            dataGridViewCellStyle51.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle51.BackColor = System.Drawing.Color.Gainsboro;
            this.dataGridViewTextBoxColumn9.DefaultCellStyle = dataGridViewCellStyle51;
            this.dataGridViewTextBoxColumn9.HeaderText = "Total (Tax Incl)";
            this.dataGridViewTextBoxColumn9.Name = "dataGridViewTextBoxColumn9";
            this.dataGridViewTextBoxColumn9.ReadOnly = true;
            this.dataGridViewTextBoxColumn9.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn9.Width = 115;
            // 
            // dataGridViewTextBoxColumn10
            // 
            dataGridViewCellStyle52.BackColor = System.Drawing.Color.Gainsboro;
            this.dataGridViewTextBoxColumn10.DefaultCellStyle = dataGridViewCellStyle52;
            this.dataGridViewTextBoxColumn10.HeaderText = "Unit Type";
            this.dataGridViewTextBoxColumn10.Name = "dataGridViewTextBoxColumn10";
            this.dataGridViewTextBoxColumn10.ReadOnly = true;
            this.dataGridViewTextBoxColumn10.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn10.Visible = false;
            this.dataGridViewTextBoxColumn10.Width = 50;
            // 
            // dataGridViewTextBoxColumn11
            // 
            dataGridViewCellStyle53.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle53.BackColor = System.Drawing.Color.Gainsboro;
            this.dataGridViewTextBoxColumn11.DefaultCellStyle = dataGridViewCellStyle53;
            this.dataGridViewTextBoxColumn11.HeaderText = "Total Units";
            this.dataGridViewTextBoxColumn11.Name = "dataGridViewTextBoxColumn11";
            this.dataGridViewTextBoxColumn11.ReadOnly = true;
            this.dataGridViewTextBoxColumn11.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn11.Visible = false;
            this.dataGridViewTextBoxColumn11.Width = 90;
            // 
            // FilterGroupBox
            // 
            this.FilterGroupBox.Controls.Add(this.CategoryComboBox);
            this.FilterGroupBox.Controls.Add(this.SearchLabel);
            this.FilterGroupBox.Controls.Add(this.SearchTextBox);
            this.FilterGroupBox.Controls.Add(this.SubCatLabel);
            this.FilterGroupBox.Controls.Add(this.CategoryLabel);
            this.FilterGroupBox.Controls.Add(this.SubCatComboBox);
            this.FilterGroupBox.Location = new System.Drawing.Point(12, 656);
            this.FilterGroupBox.MaximumSize = new System.Drawing.Size(506, 76);
            this.FilterGroupBox.Name = "FilterGroupBox";
            this.FilterGroupBox.Size = new System.Drawing.Size(506, 76);
            this.FilterGroupBox.TabIndex = 39;
            this.FilterGroupBox.TabStop = false;
            this.FilterGroupBox.Text = "Filter";
            // 
            // GoodsRecieveProductSelect
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1016, 737);
            this.Controls.Add(this.FilterGroupBox);
            this.Controls.Add(this.ProductsDataGridView);
            this.Controls.Add(this.DeselectButton);
            this.Controls.Add(this.AddButton);
            this.Controls.Add(this.ButtonClose);
            this.Controls.Add(this.SelectAllButton);
            this.MaximumSize = new System.Drawing.Size(1024, 768);
            this.MinimumSize = new System.Drawing.Size(1024, 768);
            this.Name = "GoodsRecieveProductSelect";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Goods Receive - Product Select";
            this.TopMost = true;
            ((System.ComponentModel.ISupportInitialize)(this.ProductsDataGridView)).EndInit();
            this.FilterGroupBox.ResumeLayout(false);
            this.FilterGroupBox.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion


    }
}
