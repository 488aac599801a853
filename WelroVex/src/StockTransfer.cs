/*
 * Lists the stock held in one storage area, lets the user enter full master units and smaller
 * units to move, and checks each entry against what is available. loadProductsGrid queries the
 * database at most once per storage area through cacheStorageAreasProducts and builds grid rows
 * from the cached results. It then calls doFilter, which converts raw balances into master and
 * smaller units and hides rows by area, category, subcategory and search text, and doCostPrices,
 * which fills the average cost columns while the checkbox is ticked. Each cell edit reruns the
 * transfer totals for every row through getUnitsAvailableAndTranfer and flags rows that ask for
 * more than is available. mAllow stops handlers from re-entering while the code writes cells, and
 * _ignoreEvents holds back loading until the constructor has filled the selection lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;


using SharedUtils;
using JalvaVel;
using BelraBex;
using static BelraBex.Enums;


namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
	public partial class StockTransfer : FormTemplate
	{
		/// <summary>
		/// Storage area IDs already queried. cacheStorageAreasProducts checks this list, so each
		/// area is queried only once until the cache is cleared.
		/// </summary>
		private List<int> mLoadedStorageAreaIDs;

		/// <summary>
		/// Products with a positive balance, accumulated across every area loaded so far.
		/// loadProductsGrid narrows them back to the current filter area.
		/// </summary>
		private List<ProductStruct> mCachedProducts;
		/// <summary>
		/// One result row of the stock query in cacheStorageAreasProducts.
		/// </summary>
		struct ProductStruct
		{
			public int ProductID;
			public int StorageAreaID;
			/// <summary>
			/// Sum of every goods-on-hand balance for this product in this area. It becomes the
			/// hidden hdrUnitsAvail value that doFilter converts.
			/// </summary>
			public decimal BalanceAvail;
			/// <summary>
			/// Sum, over all areas, of the balance from each area's most recently received row. It
			/// is kept in the Tag of hdrUnitsAvail.
			/// </summary>
			public decimal CurrentBalanceInAllStorageAreas;
		}

		/// <summary>
		/// Taken from the selected tree node's Tag by enableTransferButton. Stays -1 until a node
		/// is picked.
		/// </summary>
		private int mSelectedStorageAreaID = -1;
		/// <summary>
		/// doFilter hides rows from other areas only while this is positive. The SQL query also
		/// uses it as the area to load.
		/// </summary>
		private int mFilterStorageAreaID = -1;
		/// <summary>
		/// Zero or negative turns the filter off. The "&lt; ALL &gt;" combo entry carries -1.
		/// </summary>
		private int mFilterProductTypeID = -1;
		private int mFilterSubCategoryID = -1;
		/// <summary>
		/// Stays true while the constructor fills the combos, so loadProductsGrid and doFilter
		/// return at once. Being readonly, only the constructor can clear it.
		/// </summary>
		private readonly bool _ignoreEvents = true;

		/// <summary>
		/// Stored in upper case. Empty means no text filter.
		/// </summary>
		private string mFilterSearch = "";

		/// <summary>
		/// Re-entry guard. It is set false while the code itself writes grid cells or resets a
		/// combo, so CellValueChanged and SearchTextBox_TextChanged return early.
		/// </summary>
		private bool mAllow = true;

		/*****************************************************************************
		'
		'       PROCEDURE:      StockTransfer
		'
		'       PURPOSE:        Form opening functions.
		'
		'       PARAMETERS:     None
		'
		'       RETURNS:        None
		'
		'*****************************************************************************/
		public StockTransfer()
		{
			// Must run first, since every following line touches designer controls.
			InitializeComponent();

			mLoadedStorageAreaIDs = new List<int>();
			mCachedProducts = new List<ProductStruct>();

			EffectiveDateTimePicker.Value = DateTime.Now;	//Defaults to current date

			// These load while _ignoreEvents is still true, so any grid load or filter they
			// trigger returns immediately.
			loadStorageAreas();
			loadToTree();
			loadCategories();
			loadSubCategories();

			_ignoreEvents = false;

			// The first real grid fill, made only after the guard drops.
			loadProductsGrid();

			// Stays off until enableTransferButton sees a tree node with a positive ID.
			TransferButton.Enabled = false;

            // Typed numeric columns make the grid parse typed text. Text that cannot be parsed
            // raises DataError, which ProductsDataGrid_DataError handles. doFilter narrows these
            // columns to int per cell for unit-based products.
            hdrUnitsToTransfer.ValueType = typeof(double);
		    hdrMasterUnitsToTransfer.ValueType = typeof(double);
			hdrSmallerUnitsToTransfer.ValueType = typeof(double);
			// Clicking these entry column headers does not reorder rows.
			hdrMasterUnitsToTransfer.SortMode = DataGridViewColumnSortMode.NotSortable;
			hdrSmallerUnitsToTransfer.SortMode = DataGridViewColumnSortMode.NotSortable;
		}

        /*****************************************************************************
         *
         *       PROCEDURE:      CloseButton_Click
         *
         *       PURPOSE:        Close the form
         *
         *       PARAMETERS:     None
         *
         *       RETURNS:        None
         *
         *****************************************************************************/
        private void CloseButton_Click(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Returns true only when the query for a not-yet-loaded area returns rows. The area ID is
		/// recorded before the query, so an empty area is not queried again unless pClearCache
		/// empties both lists.
		/// </summary>
		private bool cacheStorageAreasProducts(bool pClearCache = false)
		{
			if (pClearCache)
			{
				mLoadedStorageAreaIDs.Clear();
				mCachedProducts.Clear();
			}

			// Area already cached: the caller skips building rows and only refilters.
			if (mLoadedStorageAreaIDs.Contains(mFilterStorageAreaID)) return false;

			mLoadedStorageAreaIDs.Add(mFilterStorageAreaID);

			// For each storage area, ranks that product's goods-on-hand rows by DateTimeReceived
			// descending and keeps rank 1, then sums those balances. Example: area 1 received 5
			// (latest) and 3 earlier, and area 2 holds 4, giving 9. Rows that tie on the latest
			// date all count.
			const string lTotalBalance = ",(SELECT SUM(SAs.BalanceAvail) " +
											"FROM ( " +
											" SELECT goh.StorageAreaID, goh.BalanceAvail, goh.DateTimeReceived, Rank() " +
											" OVER(Partition BY StorageAreaID ORDER BY DateTimeReceived DESC) AS Rank " +
											" FROM SdlGoodsOnHand as goh " +
											" WHERE goh.ProductID=SdlProducts.ProductID ) AS SAs " +
											"WHERE Rank <= 1)";

			// Correlated subquery summing all rows of the outer product in the outer row's area.
			// It is used both as result column 3 and in WHERE to drop zero or negative balances.
			const string lProductBalanceAvail = "(SELECT Sum(G.BalanceAvail) FROM SdlGoodsOnHand AS G WHERE G.ProductID=SdlProducts.ProductID AND G.StorageAreaID=SdlGoodsOnHand.StorageAreaID)";

			// DISTINCT collapses the several goods-on-hand rows per product and area into one. The
			// loop below reads columns 0, 1, 3 and 4 by position, so the select order must not
			// change.
			string sql = "SELECT DISTINCT  SdlGoodsOnHand.ProductID, SdlGoodsOnHand.StorageAreaID, SdlProducts.Name, " + lProductBalanceAvail + lTotalBalance + " " +
							   "FROM SdlGoodsOnHand " +
							   "INNER JOIN SdlProducts ON SdlGoodsOnHand.ProductID = SdlProducts.ProductID " +
							   "WHERE " + lProductBalanceAvail + " > 0 " +
							   "AND SdlGoodsOnHand.StorageAreaID=" + SdlDB.SQLSetIdStr(mFilterStorageAreaID) + " " +
							   "ORDER BY SdlProducts.Name";

			DataTable lTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));

            // Returns false with the area already recorded, so loadProductsGrid adds no rows.
            if (lTable.Rows.Count <= 0) return false;

			// Appends to the cache, so products from earlier areas remain in the list.
			foreach (DataRow lRow in lTable.Rows)
				mCachedProducts.Add(new ProductStruct
				{
					ProductID = SdlDB.SQLGetId(lRow[0]),
					StorageAreaID = SdlDB.SQLGetId(lRow[1]),
					BalanceAvail = SdlDB.SQLGetDecimal(lRow[3]),
					CurrentBalanceInAllStorageAreas = SdlDB.SQLGetDecimal(lRow[4])
				});

	        return true;
		}

		/// <summary>
		/// pClearCache true empties both the grid and the cache, forcing the current area to be
		/// queried again.
		/// </summary>
		private void loadProductsGrid(bool pClearCache = false)
		{
			if (_ignoreEvents) return;

			Cursor.Current = Cursors.WaitCursor;

			// Without a clear, rows from previously loaded areas stay in the grid, and doFilter
			// hides them through the storage area filter.
			if (pClearCache)
				ProductsDataGrid.Rows.Clear();

			bool pNewData = cacheStorageAreasProducts(pClearCache);

			// With no new data, the existing rows are kept and only the filter and cost passes
			// run.
			if (pNewData)
			{
				List<DataGridViewRow> lRows = new List<DataGridViewRow>();
				// Keeps CellValueChanged from reacting while the new rows are written and added.
				mAllow = false;
				// The cache holds every loaded area, so rows from other areas are skipped here.
				foreach (ProductStruct lCache in mCachedProducts)
				{
					if (lCache.StorageAreaID != mFilterStorageAreaID) continue;
					if (lCache.BalanceAvail <= 0) continue;

					SdhProduct product = SdlCache.GetProduct(lCache.ProductID);

					// Non-stock, accommodation and conference products never get a row.
					if (!product.IsStockItem) continue;
					if (SdlCache.IsAccommodation(product.ProductID)) continue;
					if (SdlCache.IsConference(product.ProductID)) continue;

					DataGridViewRow row = new DataGridViewRow();

					row.CreateCells(ProductsDataGrid);

					// Hidden cells carry data that other methods read. The area ID is used by
					// doFilter and getUnitsAvailableAndTranfer, the raw balance by doFilter, and
					// the product ID Tag by all three of those methods.
					row.Cells[hdrStorageAreaID.Index].Value = lCache.StorageAreaID;

					row.Cells[hdrUnitsAvail.Index].Value = lCache.BalanceAvail;
					row.Cells[hdrUnitsAvail.Index].Tag = lCache.CurrentBalanceInAllStorageAreas;

					row.Cells[hdrProduct.Index].Value = product.Name;
					row.Cells[hdrProduct.Index].Tag = product.ProductID;

					row.Cells[hdrDescription.Index].Value = product.Description;

					// Kept at zero until doCostPrices fills the cost cells.
					row.Cells[hdrCostPerUnit.Index].Value = 0;
					row.Cells[hdrCostPerUnit.Index].Tag = 0;

					row.Cells[hdrTotalCost.Index].Value = 0;
					row.Cells[hdrTotalCost.Index].Tag = 0;

					// The category IDs are joined with '|', and doFilter matches them with a
					// substring Contains. So an ID also matches any longer ID that contains its
					// digits. The subcategory IDs are split on '|' and matched whole.
					row.Cells[hdrCategoryIDs.Index].Value = product.ProductTypeID.ToString() + "|" +									//Cat1
															product.CategoryID2.ToString() + "|" +								//Cat2
															product.CategoryID3.ToString() + "|" +								//Cat3
															product.CategoryID4.ToString() + "|" +								//Cat4
															product.CategoryID5.ToString();										//Cat5

					// doFilter splits this Tag on '|' and matches a subcategory ID exactly.
					row.Cells[hdrCategoryIDs.Index].Tag = product.SubCategoryID.ToString() + "|" +									//Subcat1
														   product.SubCategoryID2.ToString() + "|" +							//Subcat2
														   product.SubCategoryID3.ToString() + "|" +							//Subcat3
														   product.SubCategoryID4.ToString() + "|" +							//Subcat4
														   product.SubCategoryID5.ToString();									//Subcat5

					// Kept in hidden cells. The Tag holds the product's SalesQuantity.
					row.Cells[hdrIsBulkProduct.Index].Value = product.IsBulkProduct;
					row.Cells[hdrIsBulkProduct.Index].Tag = product.SalesQuantity;
					row.Cells[hdrMeasurementType.Index].Value = product.MeasurementTypeID.ToString();

					// Products without a smaller-unit product get read-only, grey smaller-unit
					// cells.
					row.Cells[hdrSmallerUnitsToTransfer.Index].ReadOnly = (row.Cells[hdrSmallerUnitsAvailable.Index].ReadOnly = (product.SmallUnitsProductID <= 0));
					row.Cells[hdrSmallerUnitsToTransfer.Index].Style.BackColor = (row.Cells[hdrSmallerUnitsAvailable.Index].Style.BackColor = (product.SmallUnitsProductID <= 0) ? Color.Gainsboro : Color.White);

					lRows.Add(row);
				}

				// Rows are added in a single AddRange call.
				ProductsDataGrid.Rows.AddRange(lRows.ToArray());
				mAllow = true;
			}

			ProductsDataGrid.Sort(hdrProduct, ListSortDirection.Ascending);

			// Counts all rows, hidden ones included, so the label shows only when the grid holds
			// no rows at all.
			NoProductsLabel.Visible = (ProductsDataGrid.Rows.Count <= 0);

			Cursor.Current = Cursors.Default;

			// Unit conversion runs only when new rows arrived. Otherwise just visibility is
			// reapplied.
			doFilter(pNewData);

			// Runs after filtering because doCostPrices prices only visible rows.
			doCostPrices();
		}

		/// <summary>
		/// While ticked, each visible row makes one server call for its product's average cost in
		/// the filter area, then sets total = cost × units to transfer. Example: 2.50 × 4 gives
		/// 10.00. Hidden rows keep their old values. While unticked, every row is reset to 0.
		/// </summary>
		private void doCostPrices()
		{
			int productId = -1;
			decimal costPricePerUnit = 0;
			foreach (DataGridViewRow lRow in ProductsDataGrid.Rows)
			{
				if (showCostValuesCbx.Checked)
				{
					if (lRow.Visible)
					{
						productId = Convert.ToInt32(lRow.Cells["hdrProduct"].Tag);
						// The server result is a dictionary keyed by product ID, so the value is
						// looked up with the same ID that was sent.
						costPricePerUnit = SdlDB.DBServer.GetCostPricesForProductInStorageArea(new List<int> { productId }, mFilterStorageAreaID)[productId].AverageCostPrice;


						if (SdlCache.GetProduct(productId) != null)
						{
							lRow.Cells[this.hdrCostPerUnit.Index].Value = costPricePerUnit.ToString("0.00");
							lRow.Cells[this.hdrCostPerUnit.Index].Tag = lRow.Cells[this.hdrCostPerUnit.Index].Value;

							decimal _totalCost = 0m;
							decimal _costPerUnit = 0m;
							decimal _unitsToTransfer = 0m;

							// Both operands are parsed back from cell text. A failed parse leaves
							// 0, and the total then stays 0.
							Decimal.TryParse(lRow.Cells["hdrCostPerUnit"].Value.ToString(), out _costPerUnit);
							Decimal.TryParse(lRow.Cells["hdrUnitsToTransfer"].FormattedValue.ToString(), out _unitsToTransfer);

							// A zero or negative cost or quantity gives a total of 0.
							if (_costPerUnit > 0 && _unitsToTransfer > 0)
								_totalCost = _costPerUnit * _unitsToTransfer;

							lRow.Cells["hdrTotalCost"].Value = _totalCost.ToString("0.00");
							lRow.Cells["hdrTotalCost"].Tag = _totalCost.ToString("0.00");

						}
					}
				}
				else
				{
					lRow.Cells["hdrCostPerUnit"].Value = 0;
					lRow.Cells["hdrCostPerUnit"].Tag = 0;
					lRow.Cells["hdrTotalCost"].Value = 0;
					lRow.Cells["hdrTotalCost"].Tag = 0;
				}
			}
		}
		
		/// <summary>
		/// When pDoProductBalances is true, each row's raw balance is converted into master units,
		/// split into smaller units, and written to the display cells. The filters then run in
		/// order: area, category, subcategory and search. The first one that fails hides the row,
		/// and a row passing all of them is shown.
		/// </summary>
		private void doFilter(bool pDoProductBalances = false)
		{
			if (_ignoreEvents) return;

			Cursor.Current = Cursors.WaitCursor;

			string measurementType = "";
			int lProductID = -1;
			decimal totalAvailable = 0;
			decimal lAmount = 0;
			SdhProduct lProduct = null;
			SdhProduct lSmallerProduct = null;

		    foreach (DataGridViewRow row in ProductsDataGrid.Rows)
			{


				if (pDoProductBalances)
				{
                    lProductID = Convert.ToInt32(row.Cells["hdrProduct"].Tag);
					totalAvailable = Convert.ToDecimal(row.Cells["hdrUnitsAvail"].Value);
                    lAmount = 0;

                    // A zero raw balance hides the row and skips every filter.
                    if (totalAvailable <= 0)
					{
						row.Visible = false;
						continue;
					}
                    
				    lProduct = SdlCache.GetProduct(lProductID);
				    // With no cached product, the row keeps its current visibility and no filter
				    // is applied.
				    if (lProduct == null) continue;
				    lSmallerProduct = null;
				    if (lProduct.SmallUnitsProductID > 0) lSmallerProduct = SdlCache.GetProduct(lProduct.SmallUnitsProductID);
				    
					// Mass balances are in mg. Bulk products divide by 1,000,000, so 2,500,000
					// becomes 2.5 KG. A negative SalesQuantity keeps the raw mg count. Otherwise
					// the matching package size divides the balance, so 1,500 mg with a 500 mg
					// size gives 3. measurementType is declared outside the loop, so when no size
					// matches it still holds the text from an earlier row.
					if (lProduct.MeasurementTypeID == (int)MeasurementTypes.MassBased)
					{
						if (lProduct.IsBulkProduct)
						{
							totalAvailable = totalAvailable / 1000000;
							measurementType = "KG";
						}
						else if (lProduct.SalesQuantity < 0) measurementType = "Bulk Weight (mg)";
						else
						{
							foreach (ProductWeight lSize in SdlCache.ProductWeights)
								if (lProduct.SalesQuantity == lSize.AmountInMG)
								{
									totalAvailable = totalAvailable / lProduct.SalesQuantity;
									measurementType = lSize.Name;
									break;
								}
						}
						// Stores master units before the fraction split.
						// getUnitsAvailableAndTranfer compares requests against this value.
						row.Cells["hdrUnitsToTransfer"].Tag = totalAvailable;
                        // Takes totalAvailable, lAmount and lSmallerProduct by ref, and the cells
                        // below use the values it leaves.
                        SdlCache.doStockProductFractionUnits(lProduct, ref totalAvailable, ref lAmount, ref lSmallerProduct);
						row.Cells[hdrUnitsOnHand.Index].Value = totalAvailable.ToString("0.####") + " x " + measurementType;
						row.Cells[hdrUnitsOnHand.Index].Tag = totalAvailable.ToString("0.####");
                        if (lSmallerProduct != null && lAmount > 0)
						{
							measurementType = SdlCache.GetProductMeasurementString(lSmallerProduct);
							row.Cells[hdrSmallerUnitsAvailable.Index].Value = lAmount.ToString("0.####") + " x " + measurementType;
							row.Cells[hdrSmallerUnitsAvailable.Index].Tag = lAmount.ToString("0.####");
						}
					}
					else if (lProduct.MeasurementTypeID == (int)MeasurementTypes.VolumeBased)
					{
						// Volume balances are in ml. Bulk products divide by 1,000, so 2,500
						// becomes 2.5 Litre. Package sizes work as in the mass branch.
						if (lProduct.IsBulkProduct)
						{
							totalAvailable = totalAvailable / 1000;
							measurementType = "Litre";
						}
						else if (lProduct.SalesQuantity < 0) measurementType = "Bulk Volume (ml)";
						else
						{
							foreach (ProductVolume lSize in SdlCache.ProductVolumes)
								if (lProduct.SalesQuantity == lSize.AmountInML)
								{
									totalAvailable = totalAvailable / lProduct.SalesQuantity;
									measurementType = lSize.Name;
									break;
								}
						}
						row.Cells["hdrUnitsToTransfer"].Tag = totalAvailable;                       
                        SdlCache.doStockProductFractionUnits(lProduct, ref totalAvailable, ref lAmount, ref lSmallerProduct);
						row.Cells[hdrUnitsOnHand.Index].Value = totalAvailable.ToString("0.####") + " x " + measurementType;
						row.Cells[hdrUnitsOnHand.Index].Tag = totalAvailable.ToString("0.####");
						if (lSmallerProduct != null && lAmount > 0)
						{
							measurementType = SdlCache.GetProductMeasurementString(lSmallerProduct);
							row.Cells[hdrSmallerUnitsAvailable.Index].Value = lAmount.ToString("0.####") + " x " + measurementType;
							row.Cells[hdrSmallerUnitsAvailable.Index].Tag = lAmount.ToString("0.####");
						}
					}

					else
					{
						// Unit-based products are not converted. The int cell types make a
						// fractional entry fail to parse and raise DataError.
						row.Cells["hdrUnitsToTransfer"].Tag = totalAvailable;
                        SdlCache.doStockProductFractionUnits(lProduct, ref totalAvailable, ref lAmount, ref lSmallerProduct);
						row.Cells[hdrUnitsOnHand.Index].Value = totalAvailable.ToString("0.####");
						row.Cells[hdrUnitsOnHand.Index].Tag = totalAvailable.ToString("0.####");
						row.Cells["hdrUnitsToTransfer"].ValueType = typeof(int);
						row.Cells["hdrMasterUnitsToTransfer"].ValueType = typeof(int);
						row.Cells["hdrSmallerUnitsToTransfer"].ValueType = typeof(int);
					}

					//Hide Rows With No Balance
					if (totalAvailable <= 0 && lAmount <= 0)
					{
						row.Visible = false;
						continue;
					}

					// The master entry cell becomes read-only and grey when no whole master unit
					// is left.
					row.Cells[this.hdrMasterUnitsToTransfer.Index].ReadOnly = (totalAvailable <= 0 ? true : false);
					row.Cells[this.hdrMasterUnitsToTransfer.Index].Style.BackColor = (totalAvailable <= 0 ? Color.Gainsboro : Color.White);
				}

				if (mFilterStorageAreaID > 0)
				{
					if (Convert.ToInt32(row.Cells["hdrStorageAreaID"].Value) != mFilterStorageAreaID)
					{
						row.Visible = false;
						continue;
					}
				}

				if (mFilterProductTypeID > 0)
				{
					if (!row.Cells["hdrCategoryIDs"].Value.ToString().Contains(mFilterProductTypeID.ToString()))
					{
						row.Visible = false;
						continue;
					}
				}

				if (mFilterSubCategoryID > 0)
				{
					// Unlike the category test, this matches only whole IDs.
					if (!row.Cells["hdrCategoryIDs"].Tag.ToString().Split('|').Contains(mFilterSubCategoryID.ToString()))
					{
						row.Visible = false;
						continue;
					}
				}

				// mFilterSearch is already upper case. A match in either the name or the
				// description keeps the row.
				if (!String.IsNullOrEmpty(mFilterSearch))
				{
					string programName = row.Cells["hdrProduct"].Value.ToString().ToUpper();
					string description = row.Cells["hdrDescription"].Value.ToString().ToUpper();

					if (!programName.Contains(mFilterSearch.ToUpper()) && !description.Contains(mFilterSearch.ToUpper()))
					{
						row.Visible = false;
						continue;
					}
				}
				// Re-shows rows hidden by an earlier, stricter filter.
				row.Visible = true;
			}

			ProductsDataGrid.Sort(hdrProduct, ListSortDirection.Ascending);

			NoProductsLabel.Visible = (ProductsDataGrid.Rows.Count <= 0);

			Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// Fills the category combo with "&lt; ALL &gt;" (-1) followed by active configuration
		/// product types whose ID is 1000 or more.
		/// </summary>
		private void loadCategories()
		{
			SdlCache.ComboStruct lNew = new SdlCache.ComboStruct();

			CategoryComboBox.BeginUpdate();
			CategoryComboBox.Items.Clear();

			lNew.mID = -1;
			lNew.mDesc = "< ALL >";
			CategoryComboBox.Items.Add(lNew);

			foreach (SdhProductType lTmp in SdlCache.ProductTypes)
				if (lTmp.ProductTypeType == ProductTypeTypes.ForConfiguration)
					if (lTmp.ProductTypeID >= 1000)
						if (lTmp.IsActive)
						{
							lNew.mID = lTmp.ProductTypeID;
							lNew.mDesc = lTmp.Name;
							CategoryComboBox.Items.Add(lNew);
						}

			// mAllow is held false while the list is sorted and reset to "< ALL >".
			mAllow = false;
			CategoryComboBox.Sorted = true;
			CategoryComboBox.EndUpdate();
			CategoryComboBox.Text = "< ALL >";
			mAllow = true;
		}

		/// <summary>
		/// Raised when typed text cannot convert to the cell's type: double, or int for unit-based
		/// products. After the message, the editor text is reset to "0".
		/// </summary>
		private void ProductsDataGrid_DataError(object sender, DataGridViewDataErrorEventArgs e)
		{
			MessageBox.Show("Please enter full numbers when the measurement is in units !", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			ProductsDataGrid.EditingControl.Text = "0";
		}

		private void enableTransferButton()
		{
			if (ToTreeView.SelectedNode == null)
			{
				TransferButton.Enabled = false;
				return;
			}

			// The node's Tag must hold an int.
			mSelectedStorageAreaID = (int)ToTreeView.SelectedNode.Tag;

			// Only a positive area ID enables the button.
			TransferButton.Enabled = (mSelectedStorageAreaID > 0);
		}

		private void ToTreeView_AfterSelect(object sender, TreeViewEventArgs e)
		{
			enableTransferButton();
		}

		/// <summary>
		/// Walks every row on each edit. It puts 0 into blank entry cells, recomputes units to
		/// transfer, and marks rows that exceed the available amount. If any row exceeds, it shows
		/// the message and returns before clearing old marks or refreshing costs.
		/// </summary>
		private void ProductsDataGrid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			if (!mAllow) return;

			decimal totalAvailable = 0;
			decimal totalToTransfer = 0;
			bool transferExceeds = false;

			mAllow = false;

			foreach (DataGridViewRow row in ProductsDataGrid.Rows)
			{
			    // Cleared for each row. It ends non-null only if an over-balance row was found,
			    // and CurrentCellChanged reads it.
			    ProductsDataGrid.Tag = null;

                //	Set initial non-null values for all relevant columns
                if (row.Cells[hdrMasterUnitsToTransfer.Index].Value == null || string.IsNullOrEmpty(row.Cells[this.hdrMasterUnitsToTransfer.Index].Value.ToString()))
				{
					row.Cells[hdrMasterUnitsToTransfer.Index].Value = 0;
				}

				if (row.Cells[hdrSmallerUnitsToTransfer.Index].Value == null || string.IsNullOrEmpty(row.Cells[this.hdrSmallerUnitsToTransfer.Index].Value.ToString()))
				{
					row.Cells[hdrSmallerUnitsToTransfer.Index].Value = 0;
				}

				if (row.Cells[hdrCostPerUnit.Index].Value == null)
				{
					row.Cells[this.hdrCostPerUnit.Index].Value = 0;
				}

				if (row.Cells[this.hdrUnitsToTransfer.Index].FormattedValue == null)
				{
					row.Cells[this.hdrUnitsToTransfer.Index].Value = 0;
				}

				if (row.Cells[hdrStorageAreaID.Index].Value == null)
				{
					row.Cells[hdrStorageAreaID.Index].Value = 0;
				}

				// Both totals are reset inside the call, so values from earlier rows do not carry
				// over.
				getUnitsAvailableAndTranfer(row, ref totalAvailable, ref totalToTransfer);
                // Written back as text with up to four decimals.
                row.Cells["hdrUnitsToTransfer"].Value = totalToTransfer.ToString("0.####");
                //	Check if transfer exceeds what's available
				if (totalToTransfer > totalAvailable)
				{
					transferExceeds = true;
					ProductsDataGrid.Rows[row.Index].Cells["hdrUnitsToTransfer"].ErrorText = "Units to transfer exceeds what you have available !";
					ProductsDataGrid.Rows[row.Index].Cells["hdrMasterUnitsToTransfer"].ErrorText = "Units to transfer exceeds what you have available !";
					ProductsDataGrid.Rows[row.Index].Cells["hdrSmallerUnitsToTransfer"].ErrorText = "Units to transfer exceeds what you have available !";

					ProductsDataGrid.Rows[row.Index].Cells["hdrUnitsToTransfer"].Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
					ProductsDataGrid.Rows[row.Index].Cells["hdrMasterUnitsToTransfer"].Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
					ProductsDataGrid.Rows[row.Index].Cells["hdrSmallerUnitsToTransfer"].Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
					
					// Lets ProductsDataGrid_CurrentCellChanged deselect the next current cell.
					ProductsDataGrid.Tag = ProductsDataGrid.CurrentCell;
				}
			}

			mAllow = true;

			//	Alert end user that transfer exceeds what's available
			if (transferExceeds)
			{
				MessageBox.Show("Units to transfer exceeds what you have available !", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}

			// Held false through the reset loop and doCostPrices, so cell writes there do not
			// re-enter this handler.
			mAllow = false;

			//	Reset error message for row not exceeding transfer balance and reset alignment
			foreach (DataGridViewRow row in ProductsDataGrid.Rows)
			{
				ProductsDataGrid.Rows[row.Index].Cells["hdrUnitsToTransfer"].ErrorText = "";
				ProductsDataGrid.Rows[row.Index].Cells["hdrMasterUnitsToTransfer"].ErrorText = "";
				ProductsDataGrid.Rows[row.Index].Cells["hdrSmallerUnitsToTransfer"].ErrorText = "";
				ProductsDataGrid.Rows[row.Index].Cells["hdrUnitsToTransfer"].Style.Alignment = DataGridViewContentAlignment.MiddleRight;
				ProductsDataGrid.Rows[row.Index].Cells["hdrMasterUnitsToTransfer"].Style.Alignment = DataGridViewContentAlignment.MiddleRight;
				ProductsDataGrid.Rows[row.Index].Cells["hdrSmallerUnitsToTransfer"].Style.Alignment = DataGridViewContentAlignment.MiddleRight;
			}

			// we need to truncate the number to 4 decimals
			if (ProductsDataGrid.CurrentCell != null && mAllow)
			{
				int currentRow = ProductsDataGrid.CurrentCell.RowIndex;
				if (Convert.ToString(ProductsDataGrid.CurrentCell.Value).Contains("."))
				{
					string[] valueParts = Convert.ToString(ProductsDataGrid.CurrentCell.Value).Split(Convert.ToChar("."));
					if (valueParts[1].Length > 4)
					{
						// will roll over if we round off the previous decimal
						valueParts[1] = valueParts[1].Substring(0, 4);
						ProductsDataGrid.CurrentCell.Value =
						 Convert.ToDecimal(valueParts[0] + "." + valueParts[1]);
					}
				}

				if (showCostValuesCbx.Checked)
				{
					decimal _totalCost = 0m;
					decimal _costPerUnit = 0m;
					decimal _unitsToTransfer = 0m;

					if (ProductsDataGrid.Rows[currentRow].Visible)
					{
						Decimal.TryParse(ProductsDataGrid.Rows[currentRow].Cells["hdrCostPerUnit"].Value.ToString(), out _costPerUnit);
						Decimal.TryParse(ProductsDataGrid.Rows[currentRow].Cells["hdrUnitsToTransfer"].FormattedValue.ToString(), out _unitsToTransfer);

						if (_costPerUnit > 0 && _unitsToTransfer > 0)
							_totalCost = _costPerUnit * _unitsToTransfer;

						ProductsDataGrid.Rows[currentRow].Cells[this.hdrTotalCost.Index].Value = Convert.ToDecimal(_totalCost.ToString("0.00"));
						ProductsDataGrid.Rows[currentRow].Cells[this.hdrTotalCost.Index].Tag = Convert.ToDecimal(_totalCost.ToString("0.00"));					
					}
				}
				else
				{
					ProductsDataGrid.Rows[currentRow].Cells[this.hdrCostPerUnit.Index].Value = 0;
					ProductsDataGrid.Rows[currentRow].Cells[this.hdrCostPerUnit.Index].Tag = 0;
					ProductsDataGrid.Rows[currentRow].Cells[this.hdrTotalCost.Index].Value = 0;
					ProductsDataGrid.Rows[currentRow].Cells[this.hdrTotalCost.Index].Tag = 0;
				}
				
			}

			// The cost cells are written with the guard still held: Mono raises CellValueChanged even
			// for an equal value, so the handler would run again for each of them.
			doCostPrices();
			mAllow = true;
		}

		/// <summary>
		/// Returns the row's area ID, or -1 when the product Tag is not positive, and fills both
		/// totals in master units. Transfer = master quantity + smaller quantity × smaller
		/// SalesQuantity / master SalesQuantity. When the master SalesQuantity is not positive, the
		/// divisor is 1000 for volume, 1,000,000 for mass, or 1 otherwise. Example: a 750 ml master
		/// with a 250 ml smaller unit, entered as 1 master and 3 smaller, gives 1 + 750/750 = 2.
		/// </summary>
		private int getUnitsAvailableAndTranfer(DataGridViewRow row, ref decimal totalUnitsAvailable, ref decimal totalUnitsToTransfer)
		{
			totalUnitsAvailable = 0;
			totalUnitsToTransfer = 0;

			int productId = Convert.ToInt32(row.Cells[this.hdrProduct.Index].Tag);
			int storageAreaId = -1;

			if (productId > 0)
			{
				SdhProduct lProduct = null;
				SdhProduct lSmallerProduct = null;

                // The cells hold 0 when blank, because CellValueChanged fills them before calling.
                double lMasterQuantity = Convert.ToDouble(row.Cells[hdrMasterUnitsToTransfer.Index].Value);
                double lSmallerQuantity = Convert.ToDouble(row.Cells[hdrSmallerUnitsToTransfer.Index].Value);
                
                totalUnitsToTransfer = Convert.ToDecimal(lMasterQuantity);
				totalUnitsAvailable = Convert.ToDecimal(row.Cells["hdrUnitsToTransfer"].Tag);

				// Smaller units are added only when smaller or master stock exists. A null Tag
				// converts to 0.
				if (Convert.ToDouble(row.Cells[hdrSmallerUnitsAvailable.Index].Tag) > 0 || totalUnitsAvailable > 0)
				{
					lProduct = SdlCache.GetProduct(productId);
					if (lProduct.SmallUnitsProductID > 0)
						lSmallerProduct = SdlCache.GetProduct(lProduct.SmallUnitsProductID);

					if (lSmallerProduct != null)
						totalUnitsToTransfer += Convert.ToDecimal(lSmallerQuantity) * lSmallerProduct.SalesQuantity / (lProduct.SalesQuantity > 0 ? lProduct.SalesQuantity : lProduct.MeasurementTypeID == (int)MeasurementTypes.VolumeBased ? 1000 : lProduct.MeasurementTypeID == (int)MeasurementTypes.MassBased ? 1000000 : 1);
				}

				storageAreaId = Convert.ToInt32(row.Cells[this.hdrStorageAreaID.Index].Value);
			}

			return storageAreaId;
		}

		private void SearchTextBox_TextChanged(object sender, EventArgs e)
		{
			if (!mAllow) return;

			// Stored upper case to match doFilter's case-insensitive comparison.
			mFilterSearch = SearchTextBox.Text.ToUpper();
			//  display the records accordingly
			doFilter();
		}

		private void HistoryButton_Click(object sender, EventArgs e)
		{
			// Opens the transfer history report as a modal dialog over this form.
			StockControl lForm = new StockControl(StockControl.reportType.StockTransfer);
			lForm.ShowDialog(this);
		}

        private void ProductsDataGrid_CurrentCellChanged(object sender, EventArgs e)
		{
			// Acts once after an over-balance error: it deselects the new current cell and clears
			// the marker.
			if (ProductsDataGrid.Tag != null)
			{
				if (ProductsDataGrid.CurrentCell != null)
					ProductsDataGrid.CurrentCell.Selected = false;
				ProductsDataGrid.Tag = null;
			}
		}

		private void showCostValuesCbx_CheckedChanged(object sender, EventArgs e)
		{
			// Either fills or zeroes the cost columns, depending on the new checkbox state.
			doCostPrices();
		}
	}
}
