/*
 * Lists products that have stock in each storage area in a grid, lets the user enter full master
 * units and loose smaller units to issue, checks each entry against the stock on hand as it is
 * typed, and then issues the stock. initialize runs loadData, which reads product and storage-area
 * pairs from the database and converts and splits their balances into mProductsList. It then calls
 * loadCacheData to build one grid row per list entry. IssueStock calls getProductsToIssue, which
 * reads the entered grid rows and finds each one's entry in mProductsList by product and storage
 * area, so the grid and the list must come from the same load. After a confirmed issue, stock on
 * hand is reduced, an activity is logged and everything is reloaded.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using JalvaVel;
using static BelraBex.Structs;
using DorraVan;
using BelraBex;
using static BelraBex.Enums;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    public partial class StockIssueProductsControl : UserControl
    {
        #region struct

        /// <summary>
        /// Balances for one product in one storage area, as left by doStockProductFractionUnits in
        /// loadData; the grid shows ProductBalance under the full master units column and
        /// SmallProductBalance under the smaller units column.
        /// </summary>
        private struct ProductDetailsStruct
        {
            public SdhProduct Product;
            public decimal ProductBalance;
            public decimal SmallProductBalance;
            public int StorageAreaID;
            public SdhProduct SmallProduct;
        }

        #endregion

        #region variables

        /// <summary>
        /// Set only after initialize has finished both loading the data and applying the layout.
        /// </summary>
        public bool mInitialized = false;
        /// <summary>
        /// Rebuilt on every loadData; getProductsToIssue looks up each entered row here to get the
        /// balances the entry is checked against.
        /// </summary>
        private List<ProductDetailsStruct> mProductsList;

        #endregion

        #region properties

        /// <summary>
        /// Every method in this class works on whatever grid this field holds, so setting it sends
        /// both loading and issuing to the new grid.
        /// </summary>
        public DataGridView DataGridViewReference
        {
            get
            {
                return StockGridView;
            }
            set
            {
                StockGridView = value;
            }
        }

        #endregion

        public StockIssueProductsControl()
        {
            InitializeComponent();
            // Starts empty so a lookup made before initialize finds no entries instead of failing
            // on null.
            mProductsList = new List<ProductDetailsStruct>();
        }

        /// <summary>
        /// Rows are loaded before the layout is applied, and per-cell settings made during loading
        /// take precedence over the column defaults set afterwards.
        /// </summary>
        public void initialize()
        {
            loadData();
            setGridRestrictionsAndLayout();
            this.mInitialized = true;
        }

        public void setGridRestrictionsAndLayout()
        {
            // Column default only; loadCacheData gives each existing row's issue cells their own
            // ValueType, which takes precedence over this.
            this.hdrUnitsIssue.ValueType = typeof(System.Int32);

            hdrUnitsAvail.DefaultCellStyle.Alignment = hdrUnitsIssue.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;

            for (int i = 0; i < this.StockGridView.ColumnCount; i++)
            {
                DataGridViewColumn col = StockGridView.Columns[i];

                // Greys every read-only column, which leaves the two issue-quantity columns as the
                // only white ones.
                if (col.ReadOnly)
                {
                    col.DefaultCellStyle.BackColor = Color.Gainsboro;
                }
            }
        }

        private void loadData()
        {
            // The cursor is reset to Default at the end of the method, after loadCacheData has
            // run.
            Cursor = Cursors.WaitCursor;

            // One row per distinct product and storage-area pair that has a positive BalanceAvail
            // somewhere; the order by name is later replaced by the grid sort in loadCacheData.
            string sql = "SELECT DISTINCT SdlGoodsOnHand.ProductID ,StorageAreaID ,SdlProducts.Name " +
                         " FROM SdlGoodsOnHand " +
                         " INNER JOIN SdlProducts " +
                         " ON SdlGoodsOnHand.ProductID = SdlProducts.ProductID " +
                         "WHERE BalanceAvail > 0 " +
                         " ORDER BY SdlProducts.Name";

            // Clearing both the grid and the list lets a reload after an issue start fresh, so no
            // stale rows or entries remain.
            StockGridView.Rows.Clear();
            mProductsList = new List<ProductDetailsStruct>();

            foreach (DataRow dr in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql)).Rows)
            {
                // dr[0] is ProductID and dr[1] is StorageAreaID, following the SELECT column
                // order.
                SdhProduct product = SdlCache.GetProduct(SdlDB.SQLGetId(dr[0]));
                SdhProduct smallProduct = null;

                // Rows for products that are not stock items are dropped here.
                if (product.IsStockItem)
                {
                    if (product.SmallUnitsProductID > 0)
                    {
                        smallProduct = SdlCache.GetProduct(product.SmallUnitsProductID);
                    }

                    // The row is kept if either the master product or its smaller-units product
                    // can be issued; it is dropped only when both are marked NeverIssued or there
                    // is no small product.
                    if ((product.NeverIssued == false) || ((smallProduct != null) && (smallProduct.NeverIssued == false)))
                    {

                        // The balance is fetched again from the server for this storage area, and
                        // rows whose balance comes back zero or negative are skipped below.
                        decimal productBalance = SdlDB.DBServer.GetProductBalanceInStorageArea(product.ProductID, SdlDB.SQLGetId(dr[1]));
                        decimal smallProductBalance = 0;

                        if (productBalance > 0)
                        {
                            // Bulk balances are scaled down, for example a stored volume of 2500
                            // becomes 2.5 and a stored weight of 3000000 becomes 3.
                            if (product.IsBulkProduct)
                            {
                                if (product.MeasurementTypeID == (int)MeasurementTypes.Volume)
                                {
                                    productBalance = productBalance / 1000;
                                }
                                else if (product.MeasurementTypeID == (int)MeasurementTypes.Weight)
                                {
                                    productBalance = productBalance / 1000000;
                                }                                
                            }
                            else if ((product.MeasurementTypeID == (int)MeasurementTypes.Weight) || (product.MeasurementTypeID == (int)MeasurementTypes.Volume))
                            {
                                // Non-bulk weight or volume balances become a count of master
                                // units, for example 1500 with SalesQuantity 750 gives 2; a
                                // SalesQuantity of zero or less is treated as 1 so the division
                                // cannot fail.
                                productBalance = productBalance / ((product.SalesQuantity > 0) ? product.SalesQuantity : 1);
                            }

                            int storageAreaID = SdlDB.SQLGetId(dr[1]);
                            // All three values are passed by ref, and whatever the call leaves in
                            // them is what gets stored in the entry.
                            SdlCache.doStockProductFractionUnits(product, ref productBalance, ref smallProductBalance, ref smallProduct);

                            ProductDetailsStruct pDetails = new ProductDetailsStruct();
                            pDetails.Product = product;
                            pDetails.ProductBalance = productBalance;
                            pDetails.StorageAreaID = storageAreaID;
                            pDetails.SmallProductBalance = smallProductBalance;
                            pDetails.SmallProduct = smallProduct;

                            mProductsList.Add(pDetails);
                        }
                    }
                }
            }
            // Builds the grid from the freshly filled list.
            loadCacheData();
            Cursor = Cursors.Default;
        }

        private void loadCacheData()
        {
            Cursor = Cursors.WaitCursor;
            // Clears the grid so that rebuilding it from the list never duplicates rows.
            StockGridView.Rows.Clear();
            object[] row = null;
            String productUnit = string.Empty;
            string smallProductUnit = string.Empty;

            foreach (ProductDetailsStruct pDetails in mProductsList)
            {
                // The array is sized to the column count, and indexes 0 to 14 follow the
                // designer's column order: 11 is the hidden small-units-available value, and 12 to
                // 14 are the hidden ID columns.
                row = new object[StockGridView.ColumnCount];

                productUnit = SdlCache.GetProductMeasurementString(pDetails.Product);
                SdhProduct p = pDetails.Product;
                row[0] = SdlCache.GetStorageAreaName(pDetails.StorageAreaID);
                row[1] = SdlCache.GetProductTypeNameFromProductTypeID(p.ProductTypeID);
                // A sub category name of "Unknown" is shown as "< None >".
                row[2] = (SdlCache.GetSubCategoryName(p.SubCategoryID) == "Unknown") ? "< None >" : SdlCache.GetSubCategoryName(p.SubCategoryID);
                row[3] = p.Name;
                row[4] = p.Description;
                // Shows text such as "2.5 x " followed by the unit; "0.####" keeps up to four
                // decimals with no trailing zeros. CellValueChanged reads an amount back out of
                // this text through GetStockCellAmount.
                row[5] = pDetails.ProductBalance.ToString("0.####") + " x " + productUnit;
                row[6] = productUnit;

                // Stays true unless there is a small product that can be issued; it decides below
                // whether the smaller-units entry cell is locked.
                bool productHasOneUnit = true;
                string smallUnitMeasurementValue = "";

                if (pDetails.SmallProduct != null)
                {
                    if (pDetails.SmallProduct.NeverIssued == false)
                    {
                        productHasOneUnit = false;
                    }

                    // Builds the size label for the small unit. For Litres, a SalesQuantity of
                    // 1500 shows "1.5 L" and 330 shows "330 ml". For ProductKG, 2000000 shows "2
                    // kg", 250000 shows "250 g" and 500 shows "500 mg". Any other measurement type
                    // leaves the label empty.
                    switch (pDetails.Product.MeasurementTypeID)
                    {
                        case (int)ProductMeasurement.Litres:
                            smallUnitMeasurementValue = (pDetails.SmallProduct.SalesQuantity >= 1000) ? (pDetails.SmallProduct.SalesQuantity / 1000).ToString("0.####") + " L" : pDetails.SmallProduct.SalesQuantity.ToString("0.####") + " ml";
                            break;
                        case (int)ProductMeasurement.ProductKG:
                            smallUnitMeasurementValue = (pDetails.SmallProduct.SalesQuantity >= 1000000) ? (pDetails.SmallProduct.SalesQuantity / 1000000).ToString("0.####") + " kg" : ((pDetails.SmallProduct.SalesQuantity <= 999) ? pDetails.SmallProduct.SalesQuantity.ToString("0.####") + " mg" : (pDetails.SmallProduct.SalesQuantity / 1000).ToString("0.####") + " g");
                            break;
                    }

                    // The small-unit columns and hidden column 11 are filled only when loose
                    // smaller units are in stock. Otherwise column 11 stays null, and
                    // CellValueChanged uses that null to mean there are no loose units.
                    if (pDetails.SmallProductBalance > 0)
                    {
                        row[7] = pDetails.SmallProductBalance.ToString("0.####") + " x " + smallUnitMeasurementValue;
                        row[8] = smallUnitMeasurementValue;
                        row[11] = pDetails.SmallProductBalance;
                    }
                }

                // This hidden storage-area ID, together with the product name, is what
                // getProductsToIssue uses to find the row's entry in mProductsList and to set the
                // issue's StorageAreaID.
                row[12] = pDetails.StorageAreaID;

                // Pipe-joined lists of five category IDs and five sub category IDs, held in hidden
                // columns.
                row[13] = p.ProductTypeID + "|" + p.CategoryID2 + "|" + p.CategoryID3 + "|" + p.CategoryID4 + "|" + p.CategoryID5;
                row[14] = p.SubCategoryID + "|" + p.SubCategoryID2 + "|" + p.SubCategoryID3 + "|" + p.SubCategoryID4 + "|" + p.SubCategoryID5;

                StockGridView.Rows.Add(row);
                // Since the grid allows no user-added rows, Rows.Count - 1 is the row just added.
                // Decimal cells accept fractions for bulk and measured products, while Int32 cells
                // for plain unit products reject them, which raises DataError.
                if (p.IsBulkProduct || p.MeasurementTypeID != (int)ProductMeasurement.Units)
                {
                    StockGridView.Rows[StockGridView.Rows.Count - 1].Cells[this.hdrUnitsIssue.Index].ValueType = StockGridView.Rows[StockGridView.Rows.Count - 1].Cells[this.hdrSmallerUnitsToIssue.Index].ValueType = typeof(System.Decimal);
                }
                else
                {
                    StockGridView.Rows[StockGridView.Rows.Count - 1].Cells[this.hdrUnitsIssue.Index].ValueType = StockGridView.Rows[StockGridView.Rows.Count - 1].Cells[this.hdrSmallerUnitsToIssue.Index].ValueType = typeof(System.Int32);
                }

                // A master product that is never issued gets its full-units entry cell locked and
                // greyed, so only smaller units can be entered for it.
                if (pDetails.Product.NeverIssued)
                {
                    StockGridView.Rows[StockGridView.Rows.Count - 1].Cells[this.hdrMasterMeasurement.Index].Style.BackColor = StockGridView.Rows[StockGridView.Rows.Count - 1].Cells[this.hdrUnitsIssue.Index].Style.BackColor = Color.Gainsboro;
                    StockGridView.Rows[StockGridView.Rows.Count - 1].Cells[this.hdrUnitsIssue.Index].ReadOnly = true;
                }

                // Locks the smaller-units entry cell when there is no small product that can be
                // issued.
                if (productHasOneUnit) 
                {
                    StockGridView.Rows[StockGridView.Rows.Count - 1].Cells[this.hdrSmallerUnitsToIssue.Index].Style.BackColor = StockGridView.Rows[StockGridView.Rows.Count - 1].Cells[this.hdrSmallMeasurement.Index].Style.BackColor = Color.Gainsboro;
                    StockGridView.Rows[StockGridView.Rows.Count - 1].Cells[this.hdrSmallerUnitsToIssue.Index].ReadOnly = true;
                }
            }
            // The sort runs only after all rows are added, so the Count - 1 indexing inside the
            // loop always points at the new row.
            StockGridView.Sort(hdrProduct, System.ComponentModel.ListSortDirection.Ascending);
            Cursor = Cursors.Default;
        }

        public void IssueStock(int pIssuingUserID)
        {
            StringBuilder sb = new StringBuilder();
            // Element 0 holds the lines to issue and element 1 the lines excluded for lack of
            // stock; sb collects the text shown in the confirmation message.
            List<IssueStockStruct>[] productLists = getProductsToIssue(ref sb);

            List<IssueStockStruct> issueProducts = productLists[0];
            List<IssueStockStruct> noStockToIssueProds = productLists[1];

            // A null list means the user chose Cancel in the no-stock dialog of
            // getProductsToIssue.
            if (issueProducts == null)
            {
                return;
            }

            if (issueProducts.Count <= 0)
            {
                MessageBox.Show("No quantities have been entered to be issued !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            IssueReasons issueReasons = new IssueReasons();
            issueReasons.ShowDialog(this);

            // A null or empty reason, for example from closing the reasons dialog, ends the issue
            // without a message.
            if (issueReasons.ReasonString != null && issueReasons.ReasonString.Length > 0)
            {
                String issueReason = issueReasons.ReasonString;
                String userName = SdlCache.DisplayName(pIssuingUserID);
                // A summary of 300 characters or more is cut to 297 characters plus "...", so the
                // message box stays a manageable size.
                if (MessageBox.Show("The following products will be issued to " + userName + " :\n" + ((sb.Length < 300) ? sb.ToString() : sb.ToString().Substring(0, 297) + "...") + "\n\nReason : " + issueReason + "\n\nContinue ?", "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes)
                {
                    // The server receives the quantities exactly as getIssueStockDetails built
                    // them, so bulk quantities are still multiplied by 1000 or 1000000 at this
                    // point.
                    SdlDB.DBServer.IssueStock(pIssuingUserID, issueProducts, SdlCache.ActiveUserID, issueReason);

                    for (int i = 0; i < issueProducts.Count; ++i)
                    {
                        IssueStockStruct issueProduct = issueProducts[i];
                        SdhProduct issueP = SdlCache.GetProduct(issueProduct.ProductID);
                        // Bulk quantities are divided back into master units before stock on hand
                        // is reduced, for example 2500 for 2.5 litres becomes 2.5, and that amount
                        // is then passed negated.
                        if (issueP.IsBulkProduct)
                        {
                            if (issueP.MeasurementTypeID == (int)ProductMeasurement.Litres)
                            {
                                issueProduct.Quantity = issueProduct.Quantity / 1000;
                            }
                            else if (issueP.MeasurementTypeID == (int)ProductMeasurement.ProductKG)
                            {
                                issueProduct.Quantity = issueProduct.Quantity / 1000000;
                            }
                        }
                        SdlDB.DBServer.UpdateStockOnHand(issueProduct.ProductID, issueProduct.StorageAreaID, issueProduct.Quantity * -1, false, SdlCache.ActiveUserID, 0, "");
                    }

                    // activity log
                    string activityString = createIssueActivityLogString(userName, issueReason, noStockToIssueProds);

                    // Reloading afterwards refreshes the balances from the server and clears every
                    // entered quantity.
                    SdlDB.DBServer.AddActivity(activityString, ActivityCategory.StockIssueCategory, -1, SdlCache.ActiveUserID);
                    loadData();
                }
            }
        }

        /// <summary>
        /// Builds the activity text. The excluded products are listed only when the list is
        /// non-null and non-empty, and it is null after Continue or Cancel.
        /// </summary>
        private string createIssueActivityLogString(string pUserName, string pReason, List<IssueStockStruct> pNoStockToIssueProds)
        {
            StringBuilder activityString = new StringBuilder("User issued stock to ").Append(pUserName).Append(", Reason: '").Append(pReason).Append("'");

            if ((pNoStockToIssueProds != null) && (pNoStockToIssueProds.Count > 0))
            {
                activityString.AppendLine().Append("The following products were excluded from the issue due to insufficient stock:").AppendLine();
                foreach (IssueStockStruct issueData in pNoStockToIssueProds)
                {
                    activityString.Append(SdlCache.GetProductName(issueData.ProductID));
                    // A separator is written after every name except those whose product ID
                    // matches the last entry's.
                    if (pNoStockToIssueProds[pNoStockToIssueProds.Count - 1].ProductID != issueData.ProductID)
                    {
                        activityString.Append(", ");
                    }        
                }
            }

            return activityString.ToString();
        }

        /// <summary>
        /// Adds one line to the caller's builder for each row that will be issued; the text for
        /// rows that are short of stock is kept in a separate builder until the user decides what
        /// to do with them.
        /// </summary>
        private List<IssueStockStruct>[] getProductsToIssue(ref StringBuilder pIssueProductsString)
        {
            var noStockIssueProds = new StringBuilder();
            List<IssueStockStruct> issue = new List<IssueStockStruct>();
            List<IssueStockStruct> noStockIssueList = new List<IssueStockStruct>();

            foreach (DataGridViewRow R in StockGridView.Rows)
            {
                // Skips the grid's placeholder row for new entries, if there is one.
                if (R.IsNewRow)
                {
                    continue;
                }

                // Convert.ToDecimal turns a null cell into 0, so a row where neither quantity is
                // above zero is passed over.
                if (Convert.ToDecimal(R.Cells["hdrUnitsIssue"].Value) <= 0 && Convert.ToDecimal(R.Cells[this.hdrSmallerUnitsToIssue.Index].Value) <= 0)
                {
                    continue;
                }

                decimal unitsToIssue = Convert.ToDecimal(R.Cells["hdrUnitsIssue"].Value);

                // Finds the entry by the product ID looked up from the displayed name and by the
                // hidden storage-area ID; First expects the row to have come from the current
                // mProductsList.
                var matchingProducts = from p in mProductsList where p.Product.ProductID == SdlCache.GetProductID(R.Cells["hdrProduct"].Value.ToString()) && p.StorageAreaID == Convert.ToInt32(R.Cells["hdrStorageAreaID"].Value) select p;
                ProductDetailsStruct pDetails = matchingProducts.First();

                SdhProduct product = pDetails.Product;
                SdhProduct smallProduct = null;

                // Recipe products produce no issue line at all.
                if (!product.IsRecipe)
                {
                    if (product.SmallUnitsProductID > 0)
                    {
                        smallProduct = SdlCache.GetProduct(product.SmallUnitsProductID);
                    }

                    if (smallProduct != null)
                    {
                        object unitsSmall = R.Cells[this.hdrSmallerUnitsToIssue.Index].Value;
                        if ((unitsSmall != null) && (unitsSmall != DBNull.Value))
                        {
                            // Converts smaller units into master units, for example 3 small units
                            // of 250 with a master SalesQuantity of 750 adds 1. When the master
                            // SalesQuantity is zero, the divisor is 1000 for Litres, 1000000 for
                            // ProductKG and 1 otherwise.
                            unitsToIssue += Convert.ToDecimal(unitsSmall) * (smallProduct.SalesQuantity) / ((product.SalesQuantity > 0) ? product.SalesQuantity : ((product.MeasurementTypeID == (int)ProductMeasurement.Litres) ? 1000 : (product.MeasurementTypeID == (int)ProductMeasurement.ProductKG) ? 1000000 : 1));
                        }
                    }

                    decimal smallQuantity = 0;
                    // tmpQuantity and smallQuantity are working copies split by
                    // doStockProductFractionUnits; unitsToIssue keeps the combined total that is
                    // compared and issued.
                    decimal tmpQuantity = unitsToIssue;
                    SdlCache.doStockProductFractionUnits(product, ref tmpQuantity, ref smallQuantity, ref smallProduct);
                    
                    // The total requested, smaller units included, is compared with the full units
                    // plus the loose smaller units in stock, in master units as the entry checks do.
                    decimal unitsAvailable = pDetails.ProductBalance;
                    if (smallProduct != null)
                    {
                        unitsAvailable += pDetails.SmallProductBalance * (smallProduct.SalesQuantity) / ((product.SalesQuantity > 0) ? product.SalesQuantity : ((product.MeasurementTypeID == (int)ProductMeasurement.Litres) ? 1000 : (product.MeasurementTypeID == (int)ProductMeasurement.ProductKG) ? 1000000 : 1));
                    }
                    // Short rows go to the no-stock list with their text in a separate builder,
                    // and all other rows go straight into the issue list and the caller's text.
                    if (unitsAvailable < unitsToIssue)
                    {
                        noStockIssueList.Add(getIssueStockDetails(tmpQuantity, ref noStockIssueProds, product, unitsToIssue, smallProduct, smallQuantity, R));
                    }
                    else
                    {
                        issue.Add(getIssueStockDetails(tmpQuantity, ref pIssueProductsString, product, unitsToIssue, smallProduct, smallQuantity, R));
                    }
                }
            }

            // The dialog appears only when at least one row's request exceeds its balance.
            if (!String.IsNullOrEmpty(noStockIssueProds.ToString()))
            {
                // Ignore, Continue and Cancel lead to the three cases below, based on the returned
                // Result text.
                SemperMessageBox noStockForm = new SemperMessageBox("No stock available for Product/s: " + noStockIssueProds.ToString() + ". \nPlease select 'Ignore' to exclude these products from being issued, \n'Continue' to issue the products into a negative amount, \nelse select 'Cancel' to not proceed with the issuing of the products.", "Issue Stock", "Ignore", "Continue", "Cancel");
                noStockForm.ShowDialog();
                switch (noStockForm.Result)
                {
                    // The short rows stay out of the issue, and their list is returned so the
                    // activity log can name them.
                    case "Ignore":
                    {
                            break;
                    }
                    // The short rows are issued anyway, which can take the balance negative; the
                    // excluded list becomes null, so the activity log mentions no exclusions.
                    case "Continue":
                    {
                        pIssueProductsString.Append(noStockIssueProds.ToString());
                        issue.AddRange(noStockIssueList);
                        noStockIssueList = null;
                        break;
                    }
                    // Cancel, or any other result such as closing the dialog, nulls the issue
                    // list, and IssueStock stops on that.
                    default:
                    {
                        issue = null;
                        noStockIssueList = null;
                        break;
                    }
                }
            }
            // Always a two-element array, in the order IssueStock reads it: the issue list first,
            // then the excluded list.
            return new List<IssueStockStruct>[] { issue, noStockIssueList };
        }

        /// <summary>
        /// Builds the issue record for one row and appends its summary line, naming the master
        /// product when tmpQuantity is above zero or there is no small product, and the small
        /// product with smallQuantity otherwise.
        /// </summary>
        private IssueStockStruct getIssueStockDetails(decimal tmpQuantity, ref StringBuilder products, SdhProduct product, decimal unitsToIssue, SdhProduct smallProduct, decimal smallQuantity, DataGridViewRow R)
        {
            IssueStockStruct productToIssue = new IssueStockStruct();
            // The record is marked with -1 as its RecipeID.
            productToIssue.RecipeID = -1;

            if (product.IsBulkProduct)
            {
                if (product.MeasurementTypeID == (int)ProductMeasurement.Litres)
                {
                    products.Append(((tmpQuantity > 0) || (smallProduct == null)) ? "\n" + product.Name + " (" + unitsToIssue.ToString("0.####") + " Litre)" : "\n" + smallProduct.Name + " (" + smallQuantity.ToString("0.####") + " units)");
                    // Bulk litres are scaled up, for example 2.5 becomes 2500, with Measurement
                    // "ML"; IssueStock divides this back down before it updates stock on hand.
                    unitsToIssue *= 1000;
                    productToIssue.Measurement = "ML";
                }
                else if (product.MeasurementTypeID == (int)ProductMeasurement.ProductKG)
                {
                    products.Append(((tmpQuantity > 0) || (smallProduct == null)) ? "\n" + product.Name + " (" + unitsToIssue.ToString("0.####") + " KG)" : "\n" + smallProduct.Name + " (" + smallQuantity.ToString("0.####") + " units)");
                    // Bulk kilograms are scaled by 1000000, so 0.25 becomes 250000. A bulk product
                    // of any other measurement type gets neither a summary line nor a Measurement.
                    unitsToIssue *= 1000000;
                    productToIssue.Measurement = "KG";
                }
            }
            else
            {
                // Non-bulk quantities stay in master units; only the Measurement label is worked
                // out below.
                products.Append(((tmpQuantity > 0) || (smallProduct == null)) ? "\n" + product.Name + " (" + unitsToIssue.ToString("0.####") + " units)" : "\n" + smallProduct.Name + " (" + smallQuantity.ToString("0.####") + " units)");

                bool foundMatch = false;
                if (product.MeasurementTypeID == (int)ProductMeasurement.Litres)
                {
                    // Uses the name of the predefined volume whose AmountInML equals the product's
                    // SalesQuantity, and falls back to text such as "750 ml".
                    foreach (ProductVolume pVol in SdlCache.ProductVolumes)
                    {
                        if (product.SalesQuantity == (decimal)pVol.AmountInML)
                        {
                            productToIssue.Measurement = pVol.Name;
                            foundMatch = true;
                            break;
                        }
                    }
                    if (!foundMatch)
                    {
                        productToIssue.Measurement = product.SalesQuantity.ToString() + " ml";
                    }
                }
                else if (product.MeasurementTypeID == (int)ProductMeasurement.ProductKG)
                {
                    // Uses the name of the predefined weight whose AmountInMG equals
                    // SalesQuantity, and falls back to grams, for example 500000 gives "500 gram".
                    foreach (ProductWeight pW in SdlCache.ProductWeights)
                    {
                        if (product.SalesQuantity == (decimal)pW.AmountInMG)
                        {
                            productToIssue.Measurement = pW.Name;
                            foundMatch = true;
                            break;
                        }
                    }
                    if (!foundMatch)
                    {
                        productToIssue.Measurement = (product.SalesQuantity / 1000).ToString() + " gram";
                    }
                }
                else
                {
                    productToIssue.Measurement = "Units";
                }
            }

            productToIssue.ProductID = product.ProductID;
            productToIssue.Quantity = unitsToIssue;
            // Takes the storage area from the row's hidden ID column, the same value used for the
            // lookup in mProductsList.
            productToIssue.StorageAreaID = Convert.ToInt32(R.Cells["hdrStorageAreaID"].Value);
            return productToIssue;
        }

        private void StockGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Negative indexes, such as header cells, are ignored.
            if (e.ColumnIndex >= 0 && e.RowIndex >= 0)
            {
                int currentCellColumnIndex = StockGridView.Rows[e.RowIndex].Cells.IndexOf(StockGridView[e.ColumnIndex, e.RowIndex]);

                // Empty entry cells are set to 0 so the later conversions always have a number.
                // That assignment raises this handler again, and the nested call finds both cells
                // filled.
                if (StockGridView.Rows[e.RowIndex].Cells["hdrUnitsIssue"].Value == DBNull.Value || StockGridView.Rows[e.RowIndex].Cells["hdrUnitsIssue"].Value == null)
                {
                    StockGridView.Rows[e.RowIndex].Cells["hdrUnitsIssue"].Value = 0;
                }

                if (StockGridView.Rows[e.RowIndex].Cells["hdrSmallerUnitsToIssue"].Value == DBNull.Value || StockGridView.Rows[e.RowIndex].Cells["hdrSmallerUnitsToIssue"].Value == null)
                {
                    StockGridView.Rows[e.RowIndex].Cells["hdrSmallerUnitsToIssue"].Value = 0;
                }

                if (currentCellColumnIndex == hdrStorageAreaID.Index)
                {
                    // Locks the full-units entry cell when the hidden storage-area ID is zero or
                    // less.
                    StockGridView.Rows[e.RowIndex].Cells["hdrUnitsIssue"].ReadOnly = (Convert.ToInt32(StockGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value) <= 0);
                }
                else if (currentCellColumnIndex == hdrUnitsIssue.Index)
                {
                    // The check runs only when the full units entered exceed the full units
                    // available and the available text is not "N/A". If loose smaller units exist,
                    // they are converted to master units and count toward the limit, for example 2
                    // full plus 3 loose of 250 with a master of 750 allows up to 3.
                    if ((SdlCache.GetStockCellAmount(StockGridView.Rows[e.RowIndex].Cells["hdrUnitsIssue"].Value.ToString()) > 0) && (StockGridView.Rows[e.RowIndex].Cells["hdrUnitsAvail"].Value.ToString().ToUpper() != "N/A") && (SdlCache.GetStockCellAmount(StockGridView.Rows[e.RowIndex].Cells["hdrUnitsIssue"].Value.ToString()) > SdlCache.GetStockCellAmount(StockGridView.Rows[e.RowIndex].Cells["hdrUnitsAvail"].Value.ToString())))
                    {
                        if (StockGridView.Rows[e.RowIndex].Cells[hdrSmallAvailFullFraction.Index].Value != null)
                        {
                            var product = SdlCache.GetProduct(SdlCache.GetProductID(StockGridView.Rows[e.RowIndex].Cells[this.hdrProduct.Index].Value.ToString()));
                            var smallProduct = SdlCache.GetProduct(product.SmallUnitsProductID);
                            if (smallProduct != null)
                            {
                                decimal availFull = Convert.ToDecimal(StockGridView.Rows[e.RowIndex].Cells[hdrSmallAvailFullFraction.Index].Value);
                                decimal availFullInMaster = availFull * (smallProduct.SalesQuantity) / ((product.SalesQuantity > 0) ? product.SalesQuantity : ((product.MeasurementTypeID == (int)ProductMeasurement.Litres) ? 1000 : (product.MeasurementTypeID == (int)ProductMeasurement.ProductKG) ? 1000000 : 1));

                                if (Convert.ToDecimal(StockGridView.Rows[e.RowIndex].Cells[hdrUnitsIssue.Index].Value) > (SdlCache.GetStockCellAmount(StockGridView.Rows[e.RowIndex].Cells[hdrUnitsAvail.Index].Value.ToString()) + availFullInMaster))
                                {
                                    MessageBox.Show("Units entered exceeds stock on hand.\nPlease reduce the units .", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                    // Resetting to 0 raises the handler again, and the new value
                                    // passes the checks.
                                    StockGridView.Rows[e.RowIndex].Cells["hdrUnitsIssue"].Value = 0;
                                }
                            }
                            else
                            {
                                // Without a small product nothing can make up the shortfall, so
                                // the entry is rejected.
                                MessageBox.Show("Units entered exceeds stock on hand.\nPlease reduce the units .", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                StockGridView.Rows[e.RowIndex].Cells["hdrUnitsIssue"].Value = 0;
                            }
                        }
                        else
                        {
                            MessageBox.Show("Units entered exceeds stock on hand.\nPlease reduce the units.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            StockGridView.Rows[e.RowIndex].Cells["hdrUnitsIssue"].Value = 0;
                        }
                    }
                }
                else if (currentCellColumnIndex == hdrSmallerUnitsToIssue.Index)
                {
                    // For a smaller-units entry, the converted small units plus the full units
                    // already entered are compared with the full units available plus the
                    // converted loose units. For example, 1 full unit entered plus 6 small units
                    // of 250 with a master of 750 makes 3. A null loose-units cell converts to 0.
                    if (SdlCache.GetStockCellAmount(StockGridView.Rows[e.RowIndex].Cells[hdrSmallerUnitsToIssue.Index].Value.ToString()) > 0)
                    {
                        var product = SdlCache.GetProduct(SdlCache.GetProductID(StockGridView.Rows[e.RowIndex].Cells[this.hdrProduct.Index].Value.ToString()));
                        var smallProduct = SdlCache.GetProduct(product.SmallUnitsProductID);
                        if (smallProduct != null)
                        {
                            object val = StockGridView.Rows[e.RowIndex].Cells[hdrUnitsIssue.Index].Value;
                            decimal currIssued = Convert.ToDecimal(StockGridView.Rows[e.RowIndex].Cells[hdrSmallerUnitsToIssue.Index].Value) * (smallProduct.SalesQuantity) / ((product.SalesQuantity > 0) ? product.SalesQuantity : ((product.MeasurementTypeID == (int)ProductMeasurement.Litres) ? 1000 : (product.MeasurementTypeID == (int)ProductMeasurement.ProductKG) ? 1000000 : 1)) + ((val != null) ? Convert.ToDecimal(val) : 0);
                            decimal availFullInMaster = Convert.ToDecimal(StockGridView.Rows[e.RowIndex].Cells[hdrSmallAvailFullFraction.Index].Value) * (smallProduct.SalesQuantity) / ((product.SalesQuantity > 0) ? product.SalesQuantity : ((product.MeasurementTypeID == (int)ProductMeasurement.Litres) ? 1000 : (product.MeasurementTypeID == (int)ProductMeasurement.ProductKG) ? 1000000 : 1)) + SdlCache.GetStockCellAmount(StockGridView.Rows[e.RowIndex].Cells[hdrUnitsAvail.Index].Value.ToString());
                            if (currIssued > availFullInMaster)
                            {
                                MessageBox.Show("Units entered exceeds stock on hand.\nPlease reduce the units .", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                StockGridView.Rows[e.RowIndex].Cells[hdrSmallerUnitsToIssue.Index].Value = 0;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Raised when the typed text cannot be converted to the cell's ValueType. Text with any
        /// character other than a digit, comma or period, such as "abc", gets the first message,
        /// while "1.5" in an Int32 cell gets the whole-numbers message. In either case the typed
        /// text is then cleared.
        /// </summary>
        private void StockGridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            if (System.Text.RegularExpressions.Regex.Matches(StockGridView.EditingControl.Text, "[0-9,.]").Count != StockGridView.EditingControl.Text.Length)
            {
                MessageBox.Show("Please enter only numbers !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            else
            {
                MessageBox.Show("Please ensure you enter whole numbers\nif the product is not a bulk product !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            StockGridView.EditingControl.Text = "";
        }
    }
}
