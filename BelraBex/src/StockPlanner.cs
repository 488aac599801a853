/*
 * Builds the list of products offered for stock ordering, with each product's current available
 * balance per storage area. LoadProducts first runs one grouped query that sums non-zero available
 * balances per product and storage area. It then walks the cached product list with matching
 * filters and attaches the matching balance rows to each product. A product with no balance rows
 * gets the terminal's category storage area from getCategoryStorageArea instead. If the query
 * fails, the error is logged and the list is still built, so every product takes that fallback.
 */
using System;
using System.Collections.Generic;
using SBase;
using static BelraBex.Structs;

namespace BelraBex
{
    /// <summary>Planner for ordering of stock</summary>
	public class StockPlanner
	{
		// structure used internally to hold the latest stock balance for a product
		private struct StockInfo
		{
			public int ProductID;
			public int StorageAreaID;
			/// <summary>
			/// Sum of every goods-on-hand row for this product and storage area, still in database
			/// units; LoadProducts converts it with GoodsOnHand.GetDbBalanceAsUnits.
			/// </summary>
			public decimal BalanceAvail;
		};

		/// <summary>Load all products avilable for planning</summary>
		public static List<StockPlannerProduct> LoadProducts(string pTerminalNo)
		{
			string strSQL = string.Empty;
			List<StockPlannerProduct> Products = new List<StockPlannerProduct>();
			List<StockInfo> stockInfo = new List<StockInfo>();

			// The terminal is used only by the fallback for products without balances;
			// getCategoryStorageArea copes with a null terminal.
			SdhTerminal terminal = SdhTerminals.Load(pTerminalNo);

			// get the current stock balance for the product
			try
			{
				strSQL = "SELECT ";
				strSQL += "	G.ProductID, ";
				strSQL += "	G.StorageAreaID,";
				strSQL += "	SUM(G.BalanceAvail) ";
				strSQL += "FROM SdlGoodsOnHand AS G ";
				strSQL += "INNER JOIN SdlProducts AS P ON G.ProductID = P.ProductID ";
				strSQL += "WHERE P.IsActive = " + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + " ";
				strSQL += "AND P.CanBePurchased = " + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + " ";
				strSQL += "AND P.StockItem = " + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + " ";
				// Rows with a zero balance are excluded, so a product whose balances are all zero
				// is treated as having no stock and goes to the fallback storage area.
				strSQL += "AND G.BalanceAvail <> 0 ";
				strSQL += "AND P.IsSmallProduct = " + DatabaseHandlers.DatabaseHandler.SQLBoolean(false) + " ";
				strSQL += "AND P.IsRecipe = " + DatabaseHandlers.DatabaseHandler.SQLBoolean(false) + " ";
				// Grouping folds several goods-on-hand rows for the same product and storage area
				// into one summed row.
				strSQL += "GROUP BY G.ProductID, G.StorageAreaID ";
				strSQL += "ORDER BY G.ProductID"; 

				using (DatabaseHandlers.DatabaseInterface.IDatabase db = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
				{
					db.CreateCommand(strSQL, null);

					using (System.Data.Common.DbDataReader reader = db.ExecuteReader())
					{
                        StockInfo si;
                        if (reader.HasRows)
                        {
                            while (reader.Read())
                            {
                                si = new StockInfo();
                                si.ProductID = db.SQLGetId(reader, 0);
                                si.StorageAreaID = db.SQLGetId(reader, 1);
                                si.BalanceAvail = db.SQLGetDecimal(reader, 2);
                                stockInfo.Add(si);
                            }
                        }
                    }
				}
			}
			catch (Exception e)
			{
				// The exception is swallowed after logging, so stockInfo may be empty or partly
				// filled and the product list below is still returned.
				Utils.WriteLog(e);
			}

			// build the product list
			// only include stock products and do not include smaller unit products

            SdhProduct product;

            // The query filters only limit which balance rows are read; this cache loop alone
            // decides which products appear in the result.
            foreach (SdhProduct bewareOfThIs in GarletorCache.Products)
            {
                product = bewareOfThIs;
				// Besides the flags repeated from the query, products with an ID of 999 or less
				// and products that fail the non-accommodation check are left out.
				if (product.ProductID > 999 && product.IsActive && product.IsStockItem && product.CanBePurchased && !product.IsSmallProduct && !product.IsRecipe &&
                    GarletorCache.IsNonAccommodation(product.ProductID))
				{
					StockPlannerProduct p = new StockPlannerProduct();
					p.ProductID = product.ProductID;
					p.ProductName = product.Name;
					p.ProductDescription = product.Description;
                    p.ProductTypeID = product.ProductTypeID;
                    p.ProductTypeName = SdhProductTypes.getName(product.ProductTypeID);
					p.ReOrderLevel = product.ReOrderLevel;
					// The reorder level is stored in database units and is also converted to
					// display units.
					p.ReOrderLevelUnits = GoodsOnHand.GetDbBalanceAsUnits(product, product.ReOrderLevel);
					p.OrderQty = 0;
					p.MeasurementString = GarletorCache.GetProductMeasurementString(product);

					// get stock storage locations and balances
					bool newProduct = false;
					p.StorageAreas = new List<StockPlannerStorageAreaInfo>();
					// Every balance row is scanned for every product. A product with rows in two
					// storage areas gets two entries here.
					foreach (StockInfo si in stockInfo)
					{
						if (si.ProductID == product.ProductID)
						{
							// newProduct becomes true once any balance row matches, which
							// suppresses the fallback below.
							newProduct = true;
							StockPlannerStorageAreaInfo spsai = new StockPlannerStorageAreaInfo();
							spsai.StorageAreaID = si.StorageAreaID;
							spsai.StorageAreaName = GarletorCache.GetStorageAreaName(si.StorageAreaID);
							spsai.StockOnHandDB = si.BalanceAvail;
							spsai.StockOnHand = GoodsOnHand.GetDbBalanceAsUnits(product, si.BalanceAvail);
							p.StorageAreas.Add(spsai);
						}
					}

                    // if there is no stock available for the product then put it in the default (printer category) store area
                    if (!newProduct)
                    {
                        StockPlannerStorageAreaInfo spsai = getCategoryStorageArea(terminal, product);
                        // Only a positive storage area ID is added, so a product can be returned
                        // with an empty StorageAreas list.
                        if (spsai.StorageAreaID > 0)
                        {
                            p.StorageAreas.Add(spsai);
                        }
                    }

					Products.Add(p);
				}
			}
			return Products;
		}

        /// <summary>
        /// Gets the category storage area.
        /// </summary>
        /// <param name="pTerminal">The p terminal.</param>
        /// <param name="pProduct">The p product.</param>
        private static StockPlannerStorageAreaInfo getCategoryStorageArea(SdhTerminal pTerminal, SdhProduct pProduct)
        {
            StockPlannerStorageAreaInfo info = new StockPlannerStorageAreaInfo();

            // With a null terminal the info is returned without any field set here.
            if (pTerminal != null)
            {
                // Stays -1 when the terminal has no category storage printer list, and the caller
                // then skips the area because the ID is not positive.
                int storageAreaID = -1;
                if (pTerminal.CategoryStoragePrinterList != null && pTerminal.CategoryStoragePrinterList.Count > 0)
                {
                    // Takes the first printer-list entry whose CategoryID equals the product's
                    // type ID.
                    storageAreaID = pTerminal.CategoryStoragePrinterList.Find(p => p.CategoryID == pProduct.ProductTypeID).StorageAreaID;
                }

                info.StorageAreaID = storageAreaID;
                info.StorageAreaName = GarletorCache.GetStorageAreaName(storageAreaID);
                // Both balances are zero because this area is used only when no stock was found
                // for the product.
                info.StockOnHandDB = 0.0M;
                info.StockOnHand = 0.0M;
            }
            return info;
        }
	}
}
