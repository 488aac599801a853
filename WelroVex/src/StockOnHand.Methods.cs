/*
 * Fills the stock-on-hand list from the cached products and the server's balances, and handles its
 * category filter and printing. loadData reads every filter control and narrows the cached active
 * stock products. Then, for each active storage area in scope, it asks the server for each
 * product's balance and, when costs are shown, the area's average cost prices. It adds a row for
 * every non-zero balance and sums the values into mTotalCostValue. The mAllow flag blocks loadData
 * while filters are rebuilt, and printing reads the list as last loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BelraBex;
using static BelraBex.Structs;

namespace WelroVex
{
    using JalvaVel;

    // The stock-on-hand list: its load for the filters and the handlers InitializeComponent wires for it.
    public partial class StockOnHand
    {
        /// <summary>
        /// Lists the stock items on hand per storage area for the filters (storage area, category, sub-category, search
        /// text, bulk or other products): the units available, the small units, the portion, and (when costs are
        /// shown) the value at the average cost price, with the total value under the list.
        /// </summary>
        private void loadData()
        {
            // mAllow is false while filters are being rebuilt, so the list loads once afterwards
            // instead of once per change.
            if (!mAllow)
                return;
            // A missing selection gives -1, and any id of 0 or less means no filter in the checks
            // below.
            int lAreaID = StorageAreaComboBox.SelectedItem == null ? -1 : ((SdlCache.ComboStruct)StorageAreaComboBox.SelectedItem).mID;
            int lCategoryID = CategoriesComboBox.SelectedItem == null ? -1 : ((SdlCache.ComboStruct)CategoriesComboBox.SelectedItem).mID;
            int lSubCategoryID = SubCategoriesComboBox.SelectedItem == null ? -1 : ((SdlCache.ComboStruct)SubCategoriesComboBox.SelectedItem).mID;
            // The button's caption names the other choice: while it reads "Show Bulk Products"
            // only non-bulk products are listed, otherwise only bulk ones.
            bool lBulk = ShowBulkProductsButton.Text != "Show Bulk Products";
            string lSearch = SearchTextBox.Text.Trim().ToUpper();

            // The search ignores case because both sides are upper-cased; a null name is treated
            // as empty, so it matches only an empty search.
            List<SdhProduct> lProducts = SdlCache.Products.Where(P => P.IsActive && P.IsStockItem && P.IsBulkProduct == lBulk
                && (lCategoryID <= 0 || P.ProductTypeID == lCategoryID) && (lSubCategoryID <= 0 || P.SubCategoryID == lSubCategoryID)
                && (lSearch.Length == 0 || (P.Name ?? "").ToUpper().Contains(lSearch))).ToList();

            // The total is reset here and rebuilt over every area and product listed, so it
            // matches the rows shown.
            mTotalCostValue = 0;
            StockListView.BeginUpdate();
            StockListView.Items.Clear();
            foreach (StorageArea lArea in SdlCache.StorageAreas.Where(A => A.IsActive && (lAreaID <= 0 || A.AreaID == lAreaID)))
            {
                // Cost prices are fetched once per area for all the filtered products; when costs
                // are hidden nothing is fetched and every average price is 0.
                Dictionary<int, ProductCostPrices> lCosts = checkBoxShowCost.Checked
                    ? SdlDB.DBServer.GetCostPricesForProductInStorageArea(lProducts.Select(P => P.ProductID).ToList(), lArea.AreaID)
                    : new Dictionary<int, ProductCostPrices>();
                foreach (SdhProduct lProduct in lProducts)
                {
                    // One server call per product per area; a zero balance drops the row, but
                    // negative balances are still listed.
                    decimal lBalance = SdlDB.DBServer.GetProductBalanceInStorageArea(lProduct.ProductID, lArea.AreaID);
                    if (lBalance == 0)
                        continue;
                    // A product with no cost entry is valued at an average price of 0.
                    decimal lAvgPrice = lCosts.ContainsKey(lProduct.ProductID) ? lCosts[lProduct.ProductID].AverageCostPrice : 0;
                    decimal lValue = getValue(lProduct, lArea.AreaID, lAvgPrice, lBalance);
                    mTotalCostValue += lValue;

                    ListViewItem lItem = new ListViewItem(lArea.Name);
                    lItem.SubItems.Add(lProduct.Name);
                    lItem.SubItems.Add(lProduct.Description);
                    // Units available: for non-bulk products the balance is divided by the sales
                    // quantity, so a balance of 12 with SalesQuantity 6 shows 2.00; bulk products
                    // and a zero sales quantity show the balance itself.
                    lItem.SubItems.Add(lProduct.SalesQuantity > 0 && !lProduct.IsBulkProduct ? (lBalance / lProduct.SalesQuantity).ToString("0.00") : lBalance.ToString("0.00"));
                    lItem.SubItems.Add(lBalance.ToString("0.00"));
                    lItem.SubItems.Add(SdlCache.GetProductMeasurementString(lProduct));
                    lItem.SubItems.Add(checkBoxShowCost.Checked ? lValue.ToString("0.00") : "");
                    lItem.SubItems.Add(checkBoxShowCost.Checked ? lAvgPrice.ToString("0.00") : "");
                    lItem.Tag = lProduct.ProductID;
                    StockListView.Items.Add(lItem);
                }
            }
            StockListView.EndUpdate();
            // The total is shown only with costs, prefixed by the venue's currency symbol.
            TotalValueLabel.Text = checkBoxShowCost.Checked ? "Total value: " + SdlCache.ActiveVenueCurrencySymbol + " " + mTotalCostValue.ToString("0.00") : "";
        }

        /// <summary>A new category lists its sub-categories, then the stock.</summary>
        private void CategoriesComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Ignored while another handler has mAllow switched off.
            if (!mAllow)
                return;
            int lCategoryID = CategoriesComboBox.SelectedItem == null ? -1 : ((SdlCache.ComboStruct)CategoriesComboBox.SelectedItem).mID;
            // mAllow is switched off so that handlers raised by the rebuild and the selection
            // below, if guarded by it, do nothing; loadData then runs once at the end.
            mAllow = false;
            SubCategoriesComboBox.BeginUpdate();
            SubCategoriesComboBox.Items.Clear();
            // "< ALL >" with id -1 always comes first, so selecting index 0 clears the
            // sub-category filter.
            SubCategoriesComboBox.Items.Add(new SdlCache.ComboStruct { mDesc = "< ALL >", mID = -1 });
            foreach (SubCategory lSub in SdlCache.SubCategories.Where(S => S.IsActive && S.ProductTypeID == lCategoryID))
                SubCategoriesComboBox.Items.Add(new SdlCache.ComboStruct { mDesc = lSub.Name, mID = lSub.SubCategoryID });
            SubCategoriesComboBox.EndUpdate();
            SubCategoriesComboBox.SelectedIndex = 0;
            mAllow = true;
            loadData();
        }

        /// <summary>Prints the list as shown (one line per row, the columns tab-separated), with the total value, through a print preview.</summary>
        private void PrintStockOnHandButton_Click(object sender, EventArgs e)
        {
            // A title with the form caption and print time, then a blank line, the column headers,
            // one line per row, a blank line and the total label, which is empty when costs are
            // hidden.
            List<string> lLines = new List<string> { Text + " - " + DateTime.Now.ToString("dd MMM yyyy HH:mm"), "" };
            lLines.Add(string.Join("\t", StockListView.Columns.Cast<ColumnHeader>().Select(C => C.Text)));
            foreach (ListViewItem lItem in StockListView.Items)
                lLines.Add(string.Join("\t", lItem.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(S => S.Text)));
            lLines.Add("");
            lLines.Add(TotalValueLabel.Text);

            // lNext is captured by the PrintPage handler and kept between pages, so each page
            // carries on where the previous one stopped.
            int lNext = 0;
            System.Drawing.Printing.PrintDocument lDoc = new System.Drawing.Printing.PrintDocument();
            lDoc.PrintPage += (s, pe) =>
            {
                System.Drawing.Font lFont = new System.Drawing.Font("Arial", 8);
                float lY = pe.MarginBounds.Top;
                System.Drawing.StringFormat lFormat = new System.Drawing.StringFormat();
                // Each tab stop is measured from the previous one, so the columns start at 110,
                // 270, 430, 500 and so on from the left margin.
                lFormat.SetTabStops(0, new float[] { 110, 160, 160, 70, 70, 70, 70, 70 });
                // Lines are drawn while one more line still fits above the bottom margin.
                while (lNext < lLines.Count && lY + lFont.GetHeight(pe.Graphics) < pe.MarginBounds.Bottom)
                {
                    pe.Graphics.DrawString(lLines[lNext++], lFont, System.Drawing.Brushes.Black, pe.MarginBounds.Left, lY, lFormat);
                    lY += lFont.GetHeight(pe.Graphics);
                }
                // Another page is requested until every line has been drawn; the preview renders
                // all pages through this handler.
                pe.HasMorePages = lNext < lLines.Count;
            };
            using (PrintPreviewDialog lPreview = new PrintPreviewDialog { Document = lDoc })
                lPreview.ShowDialog(this);
        }
    }
}
