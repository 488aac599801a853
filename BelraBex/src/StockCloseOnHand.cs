/*
 * Takes a snapshot of stock on hand for one closing stock list, stores it, and reads it back. Save
 * first calls getStockOnHandProducts. That method finds every product and storage-area pair whose
 * goods-on-hand balance is not zero. For each pair it works out the unit counts, cost prices,
 * tax-excluded selling prices from the current month's rates, and gross profit. Save then inserts
 * every computed row inside one transaction. Load reads the stored rows back and recomputes
 * TotalSellingPriceExcl, which has no column of its own. StockLoss.Save writes a single stock-loss
 * record and does not touch the rest of the file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using SBase;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;

namespace BelraBex
{
    public class StockCloseOnHandDetails
    {        
        /// <summary>
        /// One snapshot row for a product in a storage area. ClosingStockDataID is -1 while the row
        /// is being built, and Save gives every inserted row a fresh ID from the sequence. A value
        /// of -1 in SellingPriceExcl or TotalSellingPriceExcl means no positive selling price was
        /// found.
        /// </summary>
        public struct StockCloseProduct
        {
            public int ClosingStockListID;
            public int ClosingStockDataID;

            public int ProductID;            
            public int StorageAreaID;
            
            /// <summary>
            /// MasterUnits and SmallerUnits are the values SdlCache.doStockProductFractionUnits
            /// leaves behind. TotalMasterAndSmallerUnits is the whole balance counted in the small
            /// product's sales units, or in master units when there is no small product.
            /// </summary>
            public decimal MasterUnits;
            public decimal SmallerUnits;
            public decimal TotalMasterAndSmallerUnits;
            
            public decimal TotalCostPriceExcl;
            public decimal AverageCostPriceExcl;
            public decimal LastCostPriceExcl;
            public decimal SellingPriceExcl;
            public decimal TotalSellingPriceExcl;
            
            public decimal GrossProfitExcl;
            public decimal GrossProfitSmallerUnitExcl;
            public decimal GrossProfitPerc;
            public decimal GrossProfitPercSmallerUnit;
        }

        /// <summary>
        /// Builds the full product list before any database work, then inserts each entry with the
        /// same transaction and commits once. An empty list commits an empty transaction and still
        /// returns true. On any failure it rolls back if a transaction was opened, logs the error,
        /// and rethrows it wrapped.
        /// </summary>
        public static bool Save(int pClosingStockListID)
        {
            // Declared outside the try block so the catch block can see it. It is still null when
            // the failure happens while building the list, and then no rollback is attempted.
            DbTransaction vTx = null;

            try
            {
                List<StockCloseProduct> vProductsList = getStockOnHandProducts(pClosingStockListID);
                using (IDatabase vDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    vTx = vDB.BeginTransaction();
                    foreach (StockCloseProduct vProduct in vProductsList)
                    {
                        string vSql = "INSERT INTO SdClosingStockOnHandData "
                            + " ( ClosingStockDataID,ClosingStockListID,ProductID,StorageAreaID,MasterUnits,SmallerUnits,TotalMasterAndSmallerUnits,AverageCostPriceExcl,TotalCostPriceExcl,LastCostPriceExcl,SellingPriceExcl,GrossProfitExcl,GrossProfitSmallerUnitExcl,GrossProfitPerc,GrossProfitPercSmallerUnit)"

                            + " VALUES ( @ClosingStockDataID,@ClosingStockListID,@ProductID,@StorageAreaID,@MasterUnits,@SmallerUnits,@TotalMasterAndSmallerUnits,@AverageCostPriceExcl,@TotalCostPriceExcl,@LastCostPriceExcl,@SellingPriceExcl,@GrossProfitExcl,@GrossProfitSmallerUnitExcl,@GrossProfitPerc,@GrossProfitPercSmallerUnit)";

                        // A new command is created for each row and bound to the shared
                        // transaction. The parameters must be added after CreateCommand, because
                        // they attach to the command it creates.
                        vDB.CreateCommand(vSql, vTx);
                        // The ID comes from the sequence and not from vProduct.ClosingStockDataID,
                        // which is always -1 here.
                        vDB.AddParameter("@ClosingStockDataID", DbType.Int32, SdlSequence.GetNextValue("SdClosingStockOnHandData"), ParameterDirection.Input);
                        vDB.AddParameter("@ClosingStockListID", DbType.Int32, vProduct.ClosingStockListID, ParameterDirection.Input);
                        vDB.AddParameter("@ProductID", DbType.Int32, vProduct.ProductID, ParameterDirection.Input);
                        vDB.AddParameter("@StorageAreaID", DbType.Int32, vProduct.StorageAreaID, ParameterDirection.Input);
                        vDB.AddParameter("@MasterUnits", DbType.Decimal, vProduct.MasterUnits, ParameterDirection.Input);
                        vDB.AddParameter("@SmallerUnits", DbType.Decimal, vProduct.SmallerUnits, ParameterDirection.Input);
                        vDB.AddParameter("@TotalMasterAndSmallerUnits", DbType.Decimal, vProduct.TotalMasterAndSmallerUnits, ParameterDirection.Input);
                        vDB.AddParameter("@AverageCostPriceExcl", DbType.Decimal, vProduct.AverageCostPriceExcl, ParameterDirection.Input);
                        vDB.AddParameter("@TotalCostPriceExcl", DbType.Decimal, vProduct.TotalCostPriceExcl, ParameterDirection.Input);
                        vDB.AddParameter("@LastCostPriceExcl", DbType.Decimal, vProduct.LastCostPriceExcl, ParameterDirection.Input);
                        vDB.AddParameter("@SellingPriceExcl", DbType.Decimal, vProduct.SellingPriceExcl, ParameterDirection.Input);
                        vDB.AddParameter("@GrossProfitExcl", DbType.Decimal, vProduct.GrossProfitExcl, ParameterDirection.Input);
                        vDB.AddParameter("@GrossProfitSmallerUnitExcl", DbType.Decimal, vProduct.GrossProfitSmallerUnitExcl, ParameterDirection.Input);
                        vDB.AddParameter("@GrossProfitPerc", DbType.Decimal, vProduct.GrossProfitPerc, ParameterDirection.Input);
                        vDB.AddParameter("@GrossProfitPercSmallerUnit", DbType.Decimal, vProduct.GrossProfitPercSmallerUnit, ParameterDirection.Input);
                        vDB.ExecuteNonQuery();
                    }

                    // Reached only after every insert has succeeded. If any insert throws, the
                    // catch block rolls back all earlier inserts of this list.
                    vTx.Commit();
                }
                               
            }
            catch (Exception vEx)
            {
                if (vTx != null) vTx.Rollback();

                Utils.WriteLog(vEx, Utils.LogType.eError);
                throw new Exception("Could not Save Stock Close For Stock On Hand - ", vEx);
            }

            return true;
        }

        
        /// <summary>
        /// Returns the stored rows for one closing stock list, ordered by ClosingStockDataID and
        /// then by the product's bulk flag, found through a subquery. If nothing is stored for the
        /// list, it returns an empty list.
        /// </summary>
        public static List<StockCloseProduct> Load(int pClosingStockListID)
        {
            StockCloseProduct vDayData;
            List<StockCloseProduct> vList = new List<StockCloseProduct>();
            string vSql = "SELECT  ClosingStockDataID,ClosingStockListID,ProductID,StorageAreaID,MasterUnits,SmallerUnits,TotalMasterAndSmallerUnits,AverageCostPriceExcl,TotalCostPriceExcl,LastCostPriceExcl,SellingPriceExcl,GrossProfitExcl,GrossProfitSmallerUnitExcl,GrossProfitPerc,GrossProfitPercSmallerUnit FROM SdClosingStockOnHandData WHERE ClosingStockListID = @ClosingStockListID ORDER BY ClosingStockDataID , (SELECT P.IsBulkProduct FROM SdlProducts P WHERE P.ProductID=SdClosingStockOnHandData.ProductID)";

            using (IDatabase vDB = DatabaseHandler.GetDatabaseHandler(""))
            {

                vDB.CreateCommand(vSql, null);
                vDB.AddParameter("@ClosingStockListID", DbType.Int32, pClosingStockListID, ParameterDirection.Input);
                using (DbDataReader vReader = vDB.ExecuteReader())
                {
                    while (vReader.Read())
                    {
                        vDayData = new BelraBex.StockCloseOnHandDetails.StockCloseProduct();

                        vDayData.ClosingStockDataID = vDB.SQLGetId(vReader, 0);
                        vDayData.ClosingStockListID = vDB.SQLGetId(vReader, 1);
                        vDayData.ProductID = vDB.SQLGetId(vReader, 2);
                        vDayData.StorageAreaID = vDB.SQLGetId(vReader, 3);
                        vDayData.MasterUnits = vDB.SQLGetDecimal(vReader, 4);
                        vDayData.SmallerUnits = vDB.SQLGetDecimal(vReader, 5);
                        vDayData.TotalMasterAndSmallerUnits = vDB.SQLGetDecimal(vReader, 6);
                        vDayData.AverageCostPriceExcl = vDB.SQLGetDecimal(vReader, 7);
                        vDayData.TotalCostPriceExcl = vDB.SQLGetDecimal(vReader, 8);
                        vDayData.LastCostPriceExcl = vDB.SQLGetDecimal(vReader, 9);
                        vDayData.SellingPriceExcl = vDB.SQLGetDecimal(vReader, 10);
                        // Recomputed here because Save does not store it. A negative selling price
                        // keeps the -1 marker. Otherwise the total is units times price, for
                        // example 12.5 × 8.00 = 100.00.
                        vDayData.TotalSellingPriceExcl = vDayData.SellingPriceExcl < 0 ? -1 : vDayData.TotalMasterAndSmallerUnits * vDayData.SellingPriceExcl;
                        vDayData.GrossProfitExcl = vDB.SQLGetDecimal(vReader, 11);
                        vDayData.GrossProfitSmallerUnitExcl = vDB.SQLGetDecimal(vReader, 12);
                        vDayData.GrossProfitPerc = vDB.SQLGetDecimal(vReader, 13);
                        vDayData.GrossProfitPercSmallerUnit = vDB.SQLGetDecimal(vReader, 14);
                       
                        vList.Add(vDayData);
                    }
                }
            }

            return vList;
        }

        /// <summary>
        /// Walks each product and storage-area pair that has a balance and builds one
        /// StockCloseProduct for it. Rows from the database come as ProductID in column 0 and
        /// StorageAreaID in column 1. The pair is skipped when the product is inactive (no received
        /// row is found) or when its area balance is zero.
        /// </summary>
        private static List<StockCloseProduct> getStockOnHandProducts(int pClosingStockListID)
        {
            List<StockCloseProduct> vProductList = new List<StockCloseProduct>();

            SdhMonthRates vMonthRate = new SdhMonthRates();
            
            DataTable vOnHandProductsTable = getGoodsOnHandProductsWithBalance();
            // With no rows it returns before the month rates are loaded.
            if (vOnHandProductsTable.Rows.Count <= 0)
            {
                return new List<StockCloseProduct>();
            }

            //load rates for this month only
            vMonthRate.Load(SdlCache.ActiveVenue.DefaultRateNameID, DateTime.Now.Month, DateTime.Now.Year);

            
            foreach (DataRow vRow in vOnHandProductsTable.Rows)
            {                
                // The query is TOP 1, so the inner loop runs at most once for each pair. The
                // returned date is never read; the row only shows that the pair exists.
                DataTable vProductListForCurrentDate = getGoodsOnHandDateTimeReceived(Utils.SQLObjectGetId(vRow[0]), Utils.SQLObjectGetId(vRow[1]));

                foreach (DataRow vDateRow in vProductListForCurrentDate.Rows)
                {
                    StockCloseProduct vProduct = new StockCloseProduct();
                    vProduct.ClosingStockListID = pClosingStockListID;
                    vProduct.ClosingStockDataID = -1;
                    
                    SdhProduct vCurrentProduct = SdlCache.GetProduct(Utils.SQLObjectGetId(vRow[0]));
                    SdhProduct vSmallProduct = null;
                    // This is the raw balance for this one storage area. The steps below convert
                    // it into sales units, smaller units and bulk units.
                    decimal vBalance = SdhProducts.GetCurrentBalanceInStorageArea(vCurrentProduct.ProductID, Utils.SQLObjectGetId(vRow[1]));

                    decimal vTotalBalance = SdhProducts.GetCurrentBalanceInAllStorageAreas(vCurrentProduct.ProductID);
                    decimal vTotalSmallerUnits = 0;
                    decimal vSmallerUnitsBalance = 0;


                    if (vBalance != 0)
                    {                        
                        // Converts the balance into sales units when the product has a measurement
                        // type. For example, a balance of 3000 with SalesQuantity 750 gives 4.
                        if (vCurrentProduct.MeasurementTypeID > 0 && vCurrentProduct.SalesQuantity > 0)
                        {
                            vBalance = vBalance / vCurrentProduct.SalesQuantity;
                        }
                        
                        // Counts the balance in the small product's sales units. When
                        // SalesQuantity is positive, the balance is multiplied back up before
                        // dividing. For example, 4 × 750 / 25 gives 120.
                        if (vCurrentProduct.SmallUnitsProductID > 0)
                        {
                            vSmallProduct = SdlCache.GetProduct(vCurrentProduct.SmallUnitsProductID);
                            if (vCurrentProduct.SalesQuantity > 0)
                            {
                                vTotalSmallerUnits = (vBalance * vCurrentProduct.SalesQuantity) / vSmallProduct.SalesQuantity;
                            }
                            else
                            {
                                vTotalSmallerUnits = (vBalance) / vSmallProduct.SalesQuantity;
                            }

                           
                        }
                        else
                        {
                            // With no small product, the total equals the balance in master units.
                            vTotalSmallerUnits = vBalance;
                        }

                        // Bulk products scale the balance down by 1000 for volume and by 1,000,000
                        // for weight. For example, 2500 becomes 2.5. This runs after
                        // vTotalSmallerUnits has been computed, so that total is not scaled here.
                        if (vCurrentProduct.IsBulkProduct)
                        {
                            Enums.MeasurementTypes vMeasurementType = (Enums.MeasurementTypes)vCurrentProduct.MeasurementTypeID;
                            if (vMeasurementType == Enums.MeasurementTypes.Volume)
                            {
                                vBalance /= 1000;
                            }
                            else if (vMeasurementType == Enums.MeasurementTypes.Weight)
                            {
                                vBalance /= 1000000;
                            }
                        }

                        vProduct.ProductID = vCurrentProduct.ProductID;
                        vProduct.StorageAreaID = Utils.SQLObjectGetId(vRow[1]);
                        
                        // The balance, the smaller-units balance and the small product are all
                        // passed by reference. The values stored next, and the vSmallProduct
                        // checked further on, are whatever this call leaves in them.
                        SdlCache.doStockProductFractionUnits(vCurrentProduct, ref vBalance, ref vSmallerUnitsBalance, ref vSmallProduct);

                        vProduct.MasterUnits = vBalance;
                        vProduct.SmallerUnits = vSmallerUnitsBalance;


                        // The total is scaled for bulk products in the same way as the balance, by
                        // 1000 for volume and 1,000,000 for weight. This happens only when
                        // SmallUnitsProductID is negative. In every other case vTotalSmallerUnits
                        // is stored as it is.
                        if (vCurrentProduct.MeasurementTypeID == (int)Enums.MeasurementTypes.Volume && vCurrentProduct.SmallUnitsProductID < 0)
                        {
                            if (vCurrentProduct.IsBulkProduct)
                            {
                                vProduct.TotalMasterAndSmallerUnits = vTotalSmallerUnits / 1000; // volume
                            }
                            else
                            {
                                vProduct.TotalMasterAndSmallerUnits = vTotalSmallerUnits;
                            }                            
                        }
                        else if (vCurrentProduct.MeasurementTypeID == (int)Enums.MeasurementTypes.Weight && vCurrentProduct.SmallUnitsProductID < 0)
                        {
                            if (vCurrentProduct.IsBulkProduct)
                            {
                                vProduct.TotalMasterAndSmallerUnits = vTotalSmallerUnits / 1000000; // weight
                            }
                            else
                            {
                                vProduct.TotalMasterAndSmallerUnits = vTotalSmallerUnits;
                            }   
                        }
                        else
                        {
                            vProduct.TotalMasterAndSmallerUnits = vTotalSmallerUnits;
                        }
                        

                        // The last cost price of the master product is the basis for both the
                        // master and the smaller-unit cost used in the gross-profit steps.
                        decimal vLatestUnitCostPrice = SdhProduct.GetProductLastPrice(vCurrentProduct.ProductID);
                        decimal vTaxPercentage = getTaxPercent(vCurrentProduct.ProductTypeID);

                        // master units selling price
                        decimal vNewSellingPrice = vMonthRate.mRateVals == null ? 0 : vMonthRate.mRateVals.Where(t => t.mProductID == vCurrentProduct.ProductID).Select(t => t.mUnit[DateTime.Now.Day - 1]).FirstOrDefault();
                        // The rate just looked up is today's entry in the month's table, at index
                        // Day - 1; the 15th reads index 14. It becomes 0 when no rates are loaded
                        // or the product has no rate. Removing tax from 0 leaves 0, which later
                        // turns into -1 and zero gross profit.
                        vNewSellingPrice = removeTax(vNewSellingPrice, vTaxPercentage);
                        decimal vLatestSmallerUnitCostPrice = 0;
                        decimal vSmallerUnitSellingPrice = 0;

                        // smaller units selling price
                        if (vSmallProduct != null)
                        {
                            getAvgCostPriceForMeasurement(vSmallProduct, Utils.SQLObjectGetId(vRow[1]));

                            // A non-positive sales quantity on the small product is treated as 0,
                            // which makes its cost 0.
                            decimal vSmallSalesQty = vSmallProduct.SalesQuantity > 0 ? vSmallProduct.SalesQuantity : 0;
                            // Works out the small product's share of the master last cost. For a
                            // bulk volume product, 25 × 30.00 / 1000 = 0.75. The cost stays 0 when
                            // a bulk product is neither volume nor weight.
                            if (vCurrentProduct.IsBulkProduct)
                            {
                                Enums.MeasurementTypes vMeridianType = (Enums.MeasurementTypes)vCurrentProduct.MeasurementTypeID;
                                if (vMeridianType == Enums.MeasurementTypes.Volume)
                                {
                                    vLatestSmallerUnitCostPrice = (vSmallSalesQty / 1000) * vLatestUnitCostPrice;
                                }
                                else if (vMeridianType == Enums.MeasurementTypes.Weight)
                                {
                                    vLatestSmallerUnitCostPrice = (vSmallSalesQty / 1000000) * vLatestUnitCostPrice;
                                }
                            }
                            else
                            {
                                // Non-bulk share of the master cost: 25 / 750 × 30.00 = 1.00. The
                                // cost stays 0 when the master SalesQuantity is not positive.
                                if (vCurrentProduct.SalesQuantity > 0)
                                {
                                    vLatestSmallerUnitCostPrice = (vSmallSalesQty / vCurrentProduct.SalesQuantity) * vLatestUnitCostPrice;
                                }
                            }
                            

                            // The small product's price uses its own product type's tax, so it can
                            // differ from the master's rate.
                            decimal vTaxPercentageSmaller = getTaxPercent(vSmallProduct.ProductTypeID);
                            vSmallerUnitSellingPrice = vMonthRate.mRateVals == null ? 0 : vMonthRate.mRateVals.Where(t => t.mProductID == vSmallProduct.ProductID).Select(t => t.mUnit[DateTime.Now.Day - 1]).FirstOrDefault();
                            vSmallerUnitSellingPrice = removeTax(vSmallerUnitSellingPrice, vTaxPercentageSmaller);
                        }
                        

                        Structs.ProductCostPrices vProductCostPrice = new Structs.ProductCostPrices();

                        List<int> vProductIdList = new List<int>();
                        vProductIdList.Add(vCurrentProduct.ProductID);
                        // Asks for cost prices for a one-item list in this storage area. Indexing
                        // the returned dictionary throws KeyNotFoundException if the product is
                        // missing. That exception reaches Save before any transaction has started.
                        Dictionary<int, Structs.ProductCostPrices> vProductCostPriceDict = GoodsOnHand.GetCostPricesForProducts(vProductIdList, Utils.SQLObjectGetId(vRow[1]));

                        vProductCostPrice = vProductCostPriceDict[vCurrentProduct.ProductID];

                        vProduct.AverageCostPriceExcl = vProductCostPrice.AverageCostPrice;
                        vProduct.TotalCostPriceExcl = vProductCostPrice.TotalCostPrice;
                        vProduct.LastCostPriceExcl = vLatestUnitCostPrice;
                        // When a small product exists, the selling price and total are in smaller
                        // units, using vTotalSmallerUnits. Otherwise they are in master units,
                        // using vBalance as left by the fraction-unit step.
                        if (vSmallProduct != null)
                        {
                            vProduct.SellingPriceExcl = vSmallerUnitSellingPrice > 0 ? vSmallerUnitSellingPrice : -1;
                            vProduct.TotalSellingPriceExcl = vSmallerUnitSellingPrice > 0 ? vTotalSmallerUnits * vSmallerUnitSellingPrice : -1;
                        }
                        else
                        {
                            vProduct.SellingPriceExcl = vNewSellingPrice > 0 ? vNewSellingPrice : -1;
                            vProduct.TotalSellingPriceExcl = vNewSellingPrice > 0 ? vBalance * vNewSellingPrice : -1;
                        }

                        // smaller units
                        ProductCalculationType.CalculationType vCalc;
                        // Gross profit for the smaller unit uses its tax-excluded price and its
                        // derived cost. With no positive price, both amount and percentage are set
                        // to 0 and no calculation is made.
                        if (vSmallerUnitSellingPrice > 0)
                        {
                            vCalc = SdlCache.CalculateAmountsFromPriceIncl(vSmallerUnitSellingPrice, vLatestSmallerUnitCostPrice, 0, false);
                        }
                        else
                        {
                            vCalc.mGpAmount = 0;
                            vCalc.mGpPercentage = 0;
                        }
                        vProduct.GrossProfitSmallerUnitExcl = vCalc.mGpAmount;
                        vProduct.GrossProfitPercSmallerUnit = vCalc.mGpPercentage;

                        // master units
                        if (vNewSellingPrice > 0)
                        {
                            // The master-unit gross profit reuses vCalc and overwrites both
                            // fields, so the smaller-unit values stored above are not affected.
                            vCalc = SdlCache.CalculateAmountsFromPriceIncl(vNewSellingPrice, vLatestUnitCostPrice, 0, false);
                        }
                        else
                        {
                            vCalc.mGpAmount = 0;
                            vCalc.mGpPercentage = 0;
                        }
                        vProduct.GrossProfitExcl = vCalc.mGpAmount;
                        vProduct.GrossProfitPerc = vCalc.mGpPercentage;

                        // At most one entry is added for each product and storage-area pair,
                        // because of the TOP 1 query.
                        vProductList.Add(vProduct);
                    }
                }//for loop for the dates
            }

            return vProductList;
        }

        /// <summary>
        /// Returns at most one DateTimeReceived row for the pair, joined to an active product only.
        /// The IDs are written into the SQL text as integers.
        /// </summary>
        private static DataTable getGoodsOnHandDateTimeReceived(int pProductID, int pStorageAreaID)
        {
            string vSQLStr = string.Empty;
            try
            {
                vSQLStr = "SELECT TOP 1 goods.DateTimeReceived FROM SdlProducts AS prod " +
                            " INNER JOIN SdlGoodsOnHand AS goods ON prod.ProductID=goods.ProductID " +
                            " WHERE goods.ProductID=" + pProductID + " AND StorageAreaID=" + pStorageAreaID + " AND prod.IsActive=" + DatabaseHandler.SQLBoolean(true);
                    
                return getDataTable(vSQLStr);
            }
            catch (Exception vEx)
            {
                Utils.WriteLog(vEx, Utils.LogType.eError);
                throw new Exception("Could not Get Stock Close On Hand Products - ", vEx);
            }
        }

        /// <summary>
        /// Returns the distinct product and storage-area pairs with a non-zero BalanceAvail, along
        /// with each product's name and bulk flag. They are ordered by the bulk flag and then by
        /// name, and that order carries through to the list that Save inserts.
        /// </summary>
        private static DataTable getGoodsOnHandProductsWithBalance()
        {
            string vSQLStr = string.Empty;
            try
            {
                vSQLStr = "SELECT DISTINCT SdlGoodsOnHand.ProductID,StorageAreaID,SdlProducts.Name,SdlProducts.IsBulkProduct"
                    + " FROM SdlGoodsOnHand"
                    + " INNER JOIN SdlProducts ON SdlGoodsOnHand.ProductID = SdlProducts.ProductID"
                    + " WHERE BalanceAvail <> 0"
                    + " ORDER BY SdlProducts.IsBulkProduct,SdlProducts.Name";

                return getDataTable(vSQLStr);
            }
            catch (Exception vEx)
            {
                Utils.WriteLog(vEx, Utils.LogType.eError);
                throw new Exception("Could not Get Stock Close On Hand Products - ", vEx);
            }
        }

        /// <summary>
        /// Opens its own connection for each call, fills a DataSet from the SQL, and returns its
        /// first table. If no table comes back, it returns an empty DataTable, so callers can read
        /// Rows.Count without a null check.
        /// </summary>
        private static DataTable getDataTable(string pSQLStr)
        {
            DataTable vResult = new DataTable();
            using (IDatabase vDB = DatabaseHandler.GetDatabaseHandler(""))
            {
                vDB.CreateCommand(pSQLStr, null);
                vDB.SetCommandTimeout(0);
                DataSet vDataSet = new DataSet();
                using (DbDataAdapter vAdapter = vDB.CreateAdapter())
                {
                    vAdapter.Fill(vDataSet);
                }

                if ((vDataSet != null) && (vDataSet.Tables != null) &&
                    (vDataSet.Tables.Count > 0))
                {
                    vResult = vDataSet.Tables[0];
                }
            }
            return vResult;
        }

        /// <summary>
        /// Returns the tax percentage linked to a product type. If several tax rows match, the loop
        /// keeps the last one. No rows, or an empty value, gives 0.
        /// </summary>
        private static decimal getTaxPercent(int productTypeID)
        {
            decimal retValue;
            retValue = 0;

            string vSql = String.Format("SELECT Percentage " +
                                "FROM SdlTaxes sdt " +
                                "INNER JOIN SxProductTypeTax sxt ON sdt.TaxID = sxt.TaxID " +
                                "WHERE sxt.ProductTypeID = {0}", productTypeID);

            DataTable vDataSet = getDataTable(vSql);


            foreach (DataRow vRow in vDataSet.Rows)
            {
                retValue = vRow[0].ToString().Length > 0 ? decimal.Parse(vRow[0].ToString()) : 0;
            }

            return retValue;
        }

        /// <summary>
        /// Turns a tax-inclusive amount into a tax-excluded one. For example, 115.00 at 15 percent
        /// gives 115 / 1.15 = 100.00. A 0 percent rate returns the amount unchanged.
        /// </summary>
        private static decimal removeTax(decimal pAmmount, decimal pTaxPercentage)
        {
            return pAmmount / (1 + (pTaxPercentage / 100));
        }

        /// <summary>
        /// Values the product's balance in this storage area at its average cost. First the balance
        /// is converted to sales units, or to bulk units for bulk products, and then it is
        /// multiplied by the average cost price. For example, a balance of 2000, SalesQuantity 500
        /// and an average cost of 3.00 give 12.00. The switch uses the cached measurement type,
        /// while the bulk divisor reads pProduct.MeasurementTypeID.
        /// </summary>
        private static decimal getAvgCostPriceForMeasurement(SdhProduct pProduct, int pStorageAreaID)
        {
            decimal retResult = 0;
            decimal vStockOnHand = SdhProducts.GetCurrentBalanceInStorageArea(pProduct.ProductID, pStorageAreaID);
            Enums.MeasurementTypes vMeasurementType = SdlCache.GetProductMeasurementType(pProduct.ProductID);
            switch (vMeasurementType)
            {
                case Enums.MeasurementTypes.Volume:
                case Enums.MeasurementTypes.Weight:
                    if (!pProduct.IsBulkProduct)
                    {
                        // Non-bulk volume and weight balances are divided by SalesQuantity to
                        // count sales units.
                        retResult = vStockOnHand / pProduct.SalesQuantity;
                    }
                    else
                    {
                        int vBulkVal = (pProduct.MeasurementTypeID == (int)Enums.MeasurementTypes.Volume) ? 1000 : 1000000;
                        retResult = vStockOnHand / vBulkVal;
                    }
                    break;

                default:
                    // Other measurement types use the raw balance as the unit count.
                    retResult = vStockOnHand;
                    break;
            }

            Dictionary<int, Structs.ProductCostPrices> vProductCostPriceDict = GoodsOnHand.GetCostPricesForProducts(new List<int>(){pProduct.ProductID}, pStorageAreaID);
            var vProductCostPriceList = vProductCostPriceDict[pProduct.ProductID].AverageCostPrice * retResult;

            return vProductCostPriceList;
        }
    }

    /// <summary>
    /// Records one stock-loss entry for a transaction, product and storage area.
    /// </summary>
    public class StockLoss
    {
        /// <summary>
        /// Takes a new ID from the SdlStockLoss sequence. The IDs are written into the SQL through
        /// Utils.SQLSetIdStr, while quantity, reason and creation time go in as parameters. It
        /// returns true when at least one row was inserted. Errors are wrapped and rethrown without
        /// being logged.
        /// </summary>
        public static bool Save(int pOriginalTransactionID, int pProductID, int pStorageAreaID,
           int pSalesDepartmentID, int pPosTabID, decimal pQuantity, string pReason)
        {
            bool retResult;
            int vStockLossID = SdlSequence.GetNextValue("SdlStockLoss");
            string vSql = "INSERT INTO SdlStockLoss (StockLossID,TransactionID,ProductID,StorageAreaID" +
                            ",SalesDepartmentID,PosTabID,Quantity,Reason,DateCreated) VALUES ("
                            + Utils.SQLSetIdStr(vStockLossID) + ","
                            + Utils.SQLSetIdStr(pOriginalTransactionID) + ","
                            + Utils.SQLSetIdStr(pProductID) + ","
                            + Utils.SQLSetIdStr(pStorageAreaID) + ","
                            + Utils.SQLSetIdStr(pSalesDepartmentID) + ","
                            + Utils.SQLSetIdStr(pPosTabID) + ","
                            + "@Quantity" + ','
                            + "@Reason" + ","
                            + "@DateCreated)";
            try
            {
                using (DatabaseHandlers.DatabaseInterface.IDatabase vDB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    vDB.CreateCommand(vSql, null);
                    vDB.AddParameter("@DateCreated", DbType.DateTime, DateTime.Now, ParameterDirection.Input);
                    vDB.AddParameter("@Quantity", DbType.Decimal, pQuantity, ParameterDirection.Input);
                    // A null reason is sent as DBNull.Value so the column is stored as SQL NULL.
                    vDB.AddParameter("@Reason", DbType.String, (object)pReason ?? DBNull.Value, ParameterDirection.Input);
                    retResult = vDB.ExecuteNonQuery() > 0;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not save Stock Loss Record", ex);
            }

            return retResult;
        }
    }

       
}
