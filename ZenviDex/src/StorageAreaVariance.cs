/*
 * Builds a storage area variance workbook from the storage areas and categories the user checks.
 * Checking storage areas rebuilds the category list from the cache, and checking categories
 * enables Generate. Generate copies the checked IDs into fields through loadLists, then
 * generateReport walks each storage area and calls getProductInfo for each linked category twice:
 * once for non-recipe products and once for recipes. All worksheet writes share the row field as a
 * cursor, plus the mHasHeaders and mHasRecipeHeaders flags, which generateReport resets after each
 * storage area so that each area gets its own header row and Recipes heading.
 */
#region USING_DIRECTIVES
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using JalvaVel;
using BelraBex;
using static BelraBex.Enums;


using DorraVan;
#endregion

namespace ZenviDex
{
    using ClosedXML = DorraVan.ClosedXML;
    using JalvaVel.LordaliaWCF;
    using SdlCache = JalvaVel.SdlCache;
    public partial class StorageAreaVariance : FormTemplate
    {
        /// <summary>
        /// Storage area IDs checked when Generate was pressed, filled by loadLists and read by
        /// generateReport.
        /// </summary>
        private List<int> mStorageAreas;
        /// <summary>
        /// Category IDs taken from the checked category items; the same ID can appear more than
        /// once when a category is listed under several checked storage areas.
        /// </summary>
        private List<int> mProductTypes;
        /// <summary>
        /// Workbook for the report being built; generateReport creates a new one on each run.
        /// </summary>
        private ClosedXML mExcel;
        /// <summary>
        /// True once the column header row has been written for the current storage area;
        /// getProductInfo sets it and generateReport clears it after each area.
        /// </summary>
        private bool mHasHeaders;
        /// <summary>
        /// True once the bold Recipes heading has been written for the current storage area; it is
        /// cleared together with mHasHeaders.
        /// </summary>
        private bool mHasRecipeHeaders;

        /// <summary>
        /// Next worksheet row to write, shared by generateReport, getProductInfo and every row they
        /// add; generateReport resets it to 6 at the start of each report.
        /// </summary>
        private int row = 6;

        public StorageAreaVariance()
        {
            // Must run first, because loadStorageAreas fills StorageAreaListView, which is created
            // here.
            InitializeComponent();

            this.loadStorageAreas();
        }

        /// <summary>
        /// Load the collection of Category Types  (eg Console Products, Beers) linked to the selected storage areas
        /// </summary>
        private void loadCategories()
        {
            // BeginUpdate and EndUpdate hold back repainting while the list is rebuilt.
            this.CategoryListView.BeginUpdate();
            // Clearing the list also drops every category check, so the user has to pick
            // categories again after any storage area change.
            this.CategoryListView.Items.Clear();

            // Builds one entry per pair of checked storage area and linked category, so a category
            // linked to two checked areas is listed twice, once with each area name.
            foreach (ListViewItem selectedItem in this.StorageAreaListView.CheckedItems)
            {
                foreach (SdhProductType productType in SdlCache.ProductTypes)
                {
                    // Only active product types of the Category kind qualify, and only when the
                    // cache links them to this storage area.
                    if ((productType.IsActive == true) && (productType.ProductTypeType == ProductTypeTypes.Category) && SdlCache.IsCategoryAndStorageLinkedToTerminal(productType.ProductTypeID, Convert.ToInt32(selectedItem.Tag)))
                    {
                        // The text shows the storage area in brackets, but the Tag holds only the
                        // product type ID, so loadLists cannot tell which area a duplicate entry
                        // belongs to.
                        ListViewItem item = new ListViewItem(productType.Name + " (" + selectedItem.Text + ")");
                        item.Tag = productType.ProductTypeID;
                        this.CategoryListView.Items.Add(item);
                    }
                }
            }

            this.CategoryListView.EndUpdate();
        }


        /// <summary>
        /// Load the Storage Areas into the list view
        /// </summary>
        private void loadStorageAreas()
        {
            this.StorageAreaListView.BeginUpdate();
            this.StorageAreaListView.Items.Clear();

            // Only active storage areas are listed; each Tag holds the area ID that the other
            // methods read back.
            foreach (StorageArea area in SdlCache.StorageAreas)
            {
                if (area.IsActive == true)
                {
                    ListViewItem item = new ListViewItem(area.Name);
                    item.Tag = area.AreaID;
                    this.StorageAreaListView.Items.Add(item);
                }
            }

            this.StorageAreaListView.EndUpdate();
        }
        /// <summary>
        /// Check all the items
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectAllSDButton_Click(object sender, EventArgs e)
        {
            // Checking each item raises CategoryListView's ItemChecked event, which re-evaluates
            // the button states after every item.
            foreach (ListViewItem sdItem in this.CategoryListView.Items)
                sdItem.Checked = true;
        }

        /// <summary>
        /// Build and display the excel report
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GenerateButton_Click(object sender, EventArgs e)
        {
            // Reads the checked items into mStorageAreas and mProductTypes before the report is
            // built.
            loadLists();

            // Disabling the form blocks clicks and list edits while generateReport runs on the UI
            // thread.
            this.Enabled = false;

            generateReport();

            this.Enabled = true;
        }

        private void loadLists()
        {
            // Both lists are recreated on each Generate, so no IDs carry over from an earlier run.
            mStorageAreas = new List<int>();
            mProductTypes = new List<int>();

            // The inner scan adds a checked ID only if it still exists in the cached product
            // types; duplicate checked entries add the same ID again.
            foreach (ListViewItem category in CategoryListView.CheckedItems)
            {
                foreach (SdhProductType name in SdlCache.ProductTypes)
                {
                    if (name.ProductTypeID == ((int)category.Tag))
                    {
                        mProductTypes.Add(name.ProductTypeID);
                    }
                }
            }

            // Storage areas come straight from their Tags, in list order, and that order sets the
            // order of the report sections.
            foreach (ListViewItem storage in StorageAreaListView.CheckedItems)
            {
                mStorageAreas.Add((int)storage.Tag);
            }
        }

        /// <summary>
        /// Build and display the excel report
        /// </summary>
        private void generateReport()
        {
            // Shows a wait dialog and wait cursor while the workbook is built; both are dismissed
            // before the workbook is shown.
            FennolioWaitDiag diag = new FennolioWaitDiag("Generating Report...", "Semper");
            Cursor.Current = Cursors.WaitCursor;

            // Fresh workbook for this run; the sheet name, blank header and the title in row 3,
            // column 1 come first.
            mExcel = new ClosedXML("Area Variance");
            mExcel.setHeader("");
            mExcel.setCellValue(3, 1, "Storage Area Variance Report");

            // Rows 6 to 8 hold the three-line description of the report, and one extra blank row
            // means the first storage area section starts at row 10.
            row = 6;

            mExcel.setCellValue(row, 1, "The objective of this report is to establish if stock is available in each storage area to enable sales to take place. E.g. if a terminal is enabled to sell products from a specific storage");
            row++;
            mExcel.setCellValue(row, 1, "area then the system will check if stock has been transferred to that storage area. The stock levels in each area is reported on as well as, the price set, the latest cost price");
            row++;
            mExcel.setCellValue(row, 1, "recorded, the profit margin, the reorder level and a flag if additional products need to be transferred to the storage area.");
            row++;
            row++;

            List<int> checkRows = new List<int>();
            List<int> productType = new List<int>();
            // Each storage area becomes one section of the sheet, written in two passes over the
            // same categories, with non-recipe products first and recipes second.
            foreach (int storageArea in mStorageAreas)
            {
                checkRows = new List<int>();
                productType = new List<int>();
                foreach (int pType in mProductTypes)
                {
                    // checkRows and productType are reset for each area, so once the first
                    // category is written this test only skips a category ID already handled,
                    // which removes the duplicates loadLists can add.
                    if (!checkRows.Contains(storageArea) || !productType.Contains(pType))
                    {
                        // Categories not linked to this storage area produce no rows.
                        if (SdlCache.IsCategoryAndStorageLinkedToTerminal(pType, storageArea))
                        {
                            getProductInfo(storageArea, pType, false);

                            checkRows.Add(storageArea);
                            productType.Add(pType);
                        }
                    }
                }

                // Second pass, with the same duplicate filter, for recipe products only.
                checkRows = new List<int>();
                productType = new List<int>();
                foreach (int pType in mProductTypes)
                {
                    if (!checkRows.Contains(storageArea) || !productType.Contains(pType))
                    {
                        if (SdlCache.IsCategoryAndStorageLinkedToTerminal(pType, storageArea))
                        {
                            getProductInfo(storageArea, pType, true);

                            checkRows.Add(storageArea);
                            productType.Add(pType);
                        }
                    }
                }
                // Two blank rows separate one storage area section from the next.
                row++;
                row++;

                // Clearing the flags makes the next storage area start with its own header row and
                // Recipes heading.
                mHasHeaders = false;
                mHasRecipeHeaders = false;
            }

            diag.kill();
            Cursor.Current = Cursors.Default;

            // Shows the finished workbook only after the wait dialog and cursor have been reset.
            mExcel.showExcel();
        }

        /// <summary>
        /// Writes one worksheet row per active stock product in pProductType whose recipe flag
        /// matches pIsRecipe, starting at row and advancing it, and for a recipe also writes one
        /// row per ingredient beneath it. A product matches the category if any of its five
        /// category fields equals pProductType. The header row and the Recipes heading are written
        /// just before the first matching product of the current storage area.
        /// </summary>
        private void getProductInfo(int pStorageArea, int pProductType, bool pIsRecipe)
        {
            foreach (SdhProduct product in SdlCache.Products)
            {
                List<int> recipeProducts = null;

                if (product.IsActive == true)
                {
                    // A product matches if its main type or any of CategoryID2 to CategoryID5
                    // equals the requested category, so one product can appear under several
                    // categories.
                    if ((product.ProductTypeID == pProductType) || (product.CategoryID2 == pProductType) || (product.CategoryID3 == pProductType) || (product.CategoryID4 == pProductType) || (product.CategoryID5 == pProductType))
                    {
                        // Small products and products that are not stock items are left out.
                        if ((product.IsSmallProduct == false) && (product.IsStockItem == true))
                        {
                            
                            //Header
                            if (!(((product.IsRecipe == true) && (pIsRecipe == false)) || (product.IsRecipe == false) && (pIsRecipe == true)))
                            {
                                // The enclosing test lets through only products whose IsRecipe
                                // equals pIsRecipe, so each pass writes its own kind only.
                                if (!mHasHeaders)
                                {
                                    setExcelRowHeaders(row);
                                    row++;
                                    mHasHeaders = true;
                                }

                                // Leaves a blank row, then writes the bold Recipes heading once
                                // per storage area, before the first recipe row.
                                if(product.IsRecipe == true && pIsRecipe == true && !mHasRecipeHeaders)
                                {
                                    row++;
                                    mExcel.setRowFontBold(row);
                                    mExcel.setCellValue(row, 1, "Recipes");
                                    row++;

                                    mHasRecipeHeaders = true;
                                }

                                // In the recipe pass the parent recipe row is bold, which sets it
                                // apart from the ingredient rows that follow it.
                                if (pIsRecipe == true)
                                {
                                    mExcel.setRowFontBold(row);
                                }

                                // Stock is the storage area balance divided by SalesQuantity, or
                                // by 1 when that is zero or less; for example, a balance of 24
                                // with a SalesQuantity of 6 gives 4.
                                decimal stockQty = SdlDB.DBServer.GetProductBalanceInStorageArea(product.ProductID, pStorageArea) / (product.SalesQuantity > 0 ? product.SalesQuantity : 1);

                                // Bulk products are scaled down further: measurement type 1
                                // divides by 1000 and type 2 by 1000000, so a balance of 5000 with
                                // type 1 and a SalesQuantity of 1 becomes 5.
                                if (product.IsBulkProduct)
                                {
                                    if (product.MeasurementTypeID == 1)
                                    {
                                        stockQty = stockQty / 1000;
                                    }
                                    else if (product.MeasurementTypeID == 2)
                                    {
                                        stockQty = stockQty / 1000000;
                                    }
                                }

                                //Storage Area
                                mExcel.setCellValue(row, 1, SdlCache.GetStorageAreaName(pStorageArea));

                                //Product Name
                                mExcel.setCellValue(row, 2, SdlCache.GetProductName(product.ProductID));

                                //Product Description
                                mExcel.setCellValue(row, 3, SdlCache.GetProductDescription(product.ProductID));

                                // Re-order quantity is the shortfall below ReOrderLevel, or 0; for
                                // a level of 10 and a stock of 4 it is 6. It is taken here, before
                                // the call below, which receives stockQty by ref and can change
                                // it.
                                decimal reorderQty = stockQty < (decimal)product.ReOrderLevel ? (decimal)product.ReOrderLevel - stockQty : 0;

                                //Stock on Hand
                                decimal reorderFraction = 0;
                                SdhProduct fractionalProduct = null;

                                // Splits stockQty by ref into whole units plus a fractional part
                                // in reorderFraction, with fractionalProduct giving the unit used
                                // to label that part.
                                SdlCache.doStockProductFractionUnits(product, ref stockQty, ref reorderFraction, ref fractionalProduct);

                                mExcel.setCellValue(row, 4, stockQty.ToString("0.####") + " x " + SdlCache.GetProductMeasurementString(product));
                                // Column 5 holds the fractional part with its unit, and stays
                                // empty when there is no fraction above zero.
                                mExcel.setCellValue(row, 5, reorderFraction > 0 ? reorderFraction.ToString("0.####") + (fractionalProduct != null ? " x " + SdlCache.GetProductMeasurementString(fractionalProduct) : "") : "");

                                // The ingredient list is fetched now and written after this row
                                // has been finished.
                                if (product.IsRecipe)
                                {
                                    recipeProducts = SdlDB.DBServer.GetRecipeProducts(product.ProductID, DateTime.Now);
                                }

                                //Re-Order Level
                                mExcel.setCellValue(row, 6, product.ReOrderLevel);

                                //Re-Order Quantity
                                SdlCache.doStockProductFractionUnits(product, ref reorderQty, ref reorderFraction, ref fractionalProduct);

                                // The same split is applied to the re-order quantity; columns 7
                                // and 8 mirror columns 4 and 5.
                                mExcel.setCellValue(row, 7, reorderQty.ToString() + " x " + SdlCache.GetProductMeasurementString(product));
                                mExcel.setCellValue(row, 8, reorderFraction > 0 ? reorderFraction.ToString("0.####") + (fractionalProduct != null ? " x " + SdlCache.GetProductMeasurementString(fractionalProduct) : "") : "");


                                //Profit Margin
                                mExcel.setCellValue(row, 9, string.Format("{0}%", product.ProfitMargin));

                                //Selling Price
                                string sql;
                                // The selling price comes from the current month's rate row for
                                // this product under the active venue's default rate name.
                                sql = "SELECT TOP 1 Unit FROM SdMonthRates (NOLOCK) WHERE ProductID=" + product.ProductID + " AND MonthVal=" + DateTime.Now.Month + " AND YearVal=" + DateTime.Now.Year + " AND RateNameID=" + SdlCache.ActiveVenueDefaultRateNameID + " AND IsActive=" + SdlDB.SQLBoolean(true);
                                DataTable result = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));
                                decimal sellingPrice = 0;
                                foreach (DataRow row2 in result.Rows)
                                {
                                    // The Unit field holds comma-separated values indexed by day
                                    // of month, so on the 3rd the code reads rates[2]; with no
                                    // matching row the price stays 0.
                                    string[] rates = SdlDB.SQLGetString(row2[0]).Split(Convert.ToChar(","));
                                    sellingPrice = Convert.ToDecimal(rates[DateTime.Now.Day - 1]);
                                }
                                mExcel.setCellValue(row, 10, sellingPrice);

                                //Cost Price
                                mExcel.setCellValue(row, 11, SdlDB.DBServer.GetProductLastPrice(product.ProductID));

                                // Column 12 gathers the warnings: no stock or below re-order level
                                // for non-recipe products, and "Recipe Product" for any product
                                // found in the recipe quantities table.
                                StringBuilder comments = new StringBuilder();
                                if (!product.IsRecipe)
                                {
                                    if (stockQty <= 0)
                                        comments.Append("No product found in storage area, ");
                                    else if (stockQty < (decimal)product.ReOrderLevel)
                                        comments.Append("Product requires re-order, ");
                                }

                                if (SdlDB.DBServer.CountRows("SdlRecipeProductsQty", "WHERE ProductID=" + SdlDB.SQLSetIdStr(product.ProductID)) > 0)
                                    comments.Append("Recipe Product");

                                // Strips the trailing ", " when no "Recipe Product" follows, so
                                // "Product requires re-order, " becomes "Product requires
                                // re-order".
                                if (!comments.ToString().Contains("Recipe Product") && comments.Length > 0)
                                    comments.Remove(comments.Length - 2, 2);

                                mExcel.setCellFontColor(row, 12, Color.Red);
                                mExcel.setCellValue(row, 12, comments);

                                row++;

                                // Each ingredient gets its own row under the recipe row.
                                if (product.IsRecipe && recipeProducts != null)
                                {
                                    foreach(int recipeProduct in recipeProducts)
                                    {
                                        // Ingredient rows start at column 2, leave the storage
                                        // area cell empty and have no fraction columns, so their
                                        // values sit in columns 2 to 10 with the comment in column
                                        // 10.
                                        int rowCount = 2;
                                        SdhProduct recipe = SdlCache.GetProduct(recipeProduct);
                                        // The ingredient balance is read from the recipe product's
                                        // first storage area, or from area 1 when it has none, not
                                        // from pStorageArea; it gets the same SalesQuantity and
                                        // bulk scaling as above.
                                        stockQty = SdlDB.DBServer.GetProductBalanceInStorageArea(recipeProduct, product.StorageAreas.Count > 0 ? product.StorageAreas[0] : 1) / (recipe.SalesQuantity > 0 ? recipe.SalesQuantity : 1);

                                        if (recipe.IsBulkProduct)
                                        {
                                            if (recipe.MeasurementTypeID == 1)
                                            {
                                                stockQty = stockQty / 1000;
                                            }
                                            else if (recipe.MeasurementTypeID == 2)
                                            {
                                                stockQty = stockQty / 1000000;
                                            }
                                        }

                                        //Product Name
                                        mExcel.setCellValue(row, rowCount++, recipe.Name);

                                        //Product Description
                                        mExcel.setCellValue(row, rowCount++, recipe.Description);

                                        //Stock on Hand
                                        mExcel.setCellValue(row, rowCount++, stockQty + " x " + SdlCache.GetProductMeasurementString(recipe));

                                        //Re-Order Level
                                        mExcel.setCellValue(row, rowCount++, recipe.ReOrderLevel);

                                        //Re-Order Quantity
                                        mExcel.setCellValue(row, rowCount++, stockQty < (decimal)recipe.ReOrderLevel ? ((decimal)recipe.ReOrderLevel - stockQty).ToString() + " x " + SdlCache.GetProductMeasurementString(recipe) : "0");

                                        //Profit Margin
                                        mExcel.setCellValue(row, rowCount++, string.Format("{0}%", recipe.ProfitMargin));

                                        //Selling Price
                                        sql = "SELECT TOP 1 Unit FROM SdMonthRates (NOLOCK) WHERE ProductID=" + recipe.ProductID + " AND MonthVal=" + DateTime.Now.Month + " AND YearVal=" + DateTime.Now.Year + " AND RateNameID=" + SdlCache.ActiveVenueDefaultRateNameID + " AND IsActive=" + SdlDB.SQLBoolean(true);
                                        result = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));
                                        sellingPrice = 0;
                                        foreach (DataRow row2 in result.Rows)
                                        {
                                            string[] rates = SdlDB.SQLGetString(row2[0]).Split(Convert.ToChar(","));
                                            sellingPrice = Convert.ToDecimal(rates[DateTime.Now.Day - 1]);
                                        }
                                        mExcel.setCellValue(row, rowCount++, sellingPrice);

                                        //Cost Price
                                        decimal costPrice = 0;
                                        // The cost is the UnitPrice of the first goods-received
                                        // line for the ingredient that still has goods on hand, in
                                        // GoodsID order.
                                        sql = "SELECT TOP 1 UnitPrice FROM SdlGoodsReceivedDetail (NOLOCK) WHERE ProductID= " + recipeProduct + " AND GoodsOnHand>0 ORDER BY GoodsID";
                                        result = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));
                                        foreach (DataRow row2 in result.Rows)
                                        {
                                            costPrice = SdlDB.SQLGetDecimal(row2[0]);
                                        }
                                        // Falls back to the product's last price when no such line
                                        // exists or its price is not above zero.
                                        mExcel.setCellValue(row, rowCount++, costPrice > 0 ? costPrice : SdlDB.DBServer.GetProductLastPrice(recipeProduct));

                                        StringBuilder comments2 = new StringBuilder();
                                        if (stockQty <= 0)
                                            comments2.Append("No product found in storage area, ");
                                        else if (stockQty < (decimal)recipe.ReOrderLevel)
                                            comments2.Append("Product requires re-order, ");
                                        // Ingredient comments always end with "Recipe Product", so
                                        // no trailing separator is left to remove.
                                        comments2.Append("Recipe Product");

                                        mExcel.setCellFontColor(row, rowCount, Color.Red);
                                        mExcel.setCellValue(row, rowCount, comments2);

                                        row++;
                                    }
                                }
                            }
                            
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Set the excel row formats
        /// </summary>
        /// <param name="pRow"></param>
        private void setExcelRowHeaders(int pRow)
        {
            // Writes the bold header row at pRow and sets the width, font size 8 and left
            // alignment of each of the 12 columns that getProductInfo fills.
            int column = 1;
            mExcel.setRowFontBold(pRow);

            mExcel.setColWidth(column, 11.00);
            mExcel.setColFontSize(column, 8);
            mExcel.setColAlignment(column, HorizontalAlignment.Left);

            //Storage Area
            mExcel.setCellValue(pRow, column++, "Storage Area");

            mExcel.setColWidth(column, 17.00);
            mExcel.setColFontSize(column, 8);
            mExcel.setColAlignment(column, HorizontalAlignment.Left);

            //Product Name
            mExcel.setCellValue(pRow, column++, "Product Name");


            mExcel.setColWidth(column, 17.00);
            mExcel.setColFontSize(column, 8);
            mExcel.setColAlignment(column, HorizontalAlignment.Left);

            //Product Description
            mExcel.setCellValue(pRow, column++, "Product Description");

            mExcel.setColWidth(column, 14.00);
            mExcel.setColFontSize(column, 8);
            mExcel.setColAlignment(column, HorizontalAlignment.Left);

            //Stock on Hand
            mExcel.setCellValue(pRow, column++, "Stock on Hand");

            mExcel.setColWidth(column, 14.00);
            mExcel.setColFontSize(column, 8);
            mExcel.setColAlignment(column, HorizontalAlignment.Left);
            // Column 5 has an empty header; it holds the fractional part of the stock on hand.
            mExcel.setCellValue(pRow, column++, "");

            mExcel.setColWidth(column, 12.00);
            mExcel.setColFontSize(column, 8);
            mExcel.setColAlignment(column, HorizontalAlignment.Left);

            //Re-Order Level
            mExcel.setCellValue(pRow, column++, "Re-Order Level");

            mExcel.setColWidth(column, 14.00);
            mExcel.setColFontSize(column, 8);
            mExcel.setColAlignment(column, HorizontalAlignment.Left);

            //Re-Order Quantity
            mExcel.setCellValue(pRow, column++, "Re-Order Qty");

            mExcel.setColWidth(column, 14.00);
            mExcel.setColFontSize(column, 8);
            mExcel.setColAlignment(column, HorizontalAlignment.Left);
            // Column 8 has an empty header; it holds the fractional part of the re-order quantity.
            mExcel.setCellValue(pRow, column++, "");

            mExcel.setColWidth(column, 11);
            mExcel.setColFontSize(column, 8);
            mExcel.setColAlignment(column, HorizontalAlignment.Left);

            //Profit Margin
            mExcel.setCellValue(pRow, column++, "Profit Margin");

            mExcel.setColWidth(column, 10.00);
            mExcel.setColFontSize(column, 8);
            mExcel.setColAlignment(column, HorizontalAlignment.Left);

            //Selling Price
            mExcel.setCellValue(pRow, column++, "Selling Price");

            mExcel.setColWidth(column, 8.00);
            mExcel.setColFontSize(column, 8);
            mExcel.setColAlignment(column, HorizontalAlignment.Left);

            //Cost Price
            mExcel.setCellValue(pRow, column++, "Cost Price");

            // Comments is the last column, 12, which getProductInfo writes in red.
            mExcel.setColWidth(column, 12.00);
            mExcel.setColFontSize(column, 8);
            mExcel.setColAlignment(column, HorizontalAlignment.Left);

            //Comments
            mExcel.setCellValue(pRow, column, "Comments");
        }

        private void SalesDeptListView_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // Generate and Deselect All are enabled only while at least one category is checked.
            deselectButton.Enabled = this.GenerateButton.Enabled = this.CategoryListView.CheckedItems.Count > 0;
            // Select All stays enabled while any category is still unchecked.
            this.SelectAllSDButton.Enabled = this.CategoryListView.Items.Count != this.CategoryListView.CheckedItems.Count;

        }

        private void StorageAreaListView_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // Rebuilding the category list clears all category checks, so the two lines below
            // judge the state of the new list.
            loadCategories();
            deselectButton.Enabled = this.GenerateButton.Enabled = this.CategoryListView.CheckedItems.Count > 0;
            // Unlike the category handler, this enables Select All whenever the rebuilt list has
            // any items.
            this.SelectAllSDButton.Enabled = !(this.CategoryListView.Items.Count == 0);
        }

        private void deselectButton_Click(object sender, EventArgs e)
        {

            // Unchecking each item raises ItemChecked, which disables Generate and Deselect All
            // once none are left checked.
            foreach (ListViewItem sdItem in this.CategoryListView.Items)
                sdItem.Checked = false;
        }

        private void StorageAreaVariance_Load(object sender, EventArgs e)
        {

        }
    }
}
