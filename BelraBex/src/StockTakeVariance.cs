/*
 * Builds the stock-take variance list for a schedule and applies counted variances back to stock.
 * GetStockTakeVarianceProducts reads counted rows from SdlStockTake and drops rows that were never
 * counted. It converts stored base quantities (ml, mg or plain units) into master and smaller
 * units and prices each variance. UpdateVariances and SaveVarianceReasons write user edits back,
 * and UpdateVariances turns master and smaller units back into base quantities with
 * getTotalInMeasurement. UpdateStock applies the variances to stock on hand once per schedule:
 * shortfalls are removed, and surpluses are booked as a goods-received order under a generated
 * order number, after which the schedule is stamped so a repeat call does nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlTypes;
using System.Data.SqlClient;
using System.Data;
using System.Data.OleDb;
using System.Data.Common;

using SBase;
using DatabaseHandlers;

namespace BelraBex
{
    public class StockTakeVariance
    {
        #region Stock Take Variance
        /// <summary>
        /// One row of the variance grid; quantities are in master units after loading, with
        /// leftover fractions split into the Smaller* fields.
        /// </summary>
        public class StockTakeVarianceProduct
        {
            public int ProductID { get; set; }
            public string Name { get; set; }
            public string Description { get; set; }
            public DateTime StockTakeDateTime { get; set; }
            /// <summary>
            /// Holds the stored base quantity when first read, then is overwritten with the
            /// master-unit count, which is not rounded.
            /// </summary>
            public decimal BalanceAvailable { get; set; }
            public decimal SmallerUnitBalanceAvailable { get; set; }
            public decimal UnitsRecorded { get; set; }
            public decimal SmallerUnitsRecorded { get; set; }
            /// <summary>
            /// Counted minus expected in master units, taken before the fraction split; a negative
            /// value is a shortfall.
            /// </summary>
            public decimal VarianceUnits { get; set; }
            public decimal SmallerVarianceUnits { get; set; }
            public string Reason { get; set; }
            public decimal SellingPrice { get; set; }
            public decimal LastCostPrice { get; set; }
            /// <summary>
            /// A ratio, not a percentage: a price of 15 over a last cost of 10 gives 0.5.
            /// </summary>
            public float PercentageProfit { get; set; }
            public decimal CostPrice { get; set; }
            public decimal NewCostPrice { get; set; }
            /// <summary>
            /// Read from the SdlStockTake row; when positive it is used as a fixed cost price for
            /// TotalVarianceCost instead of a fresh cost lookup.
            /// </summary>
            public decimal VarianceCost { get; set; }
            /// <summary>
            /// Signed like the variance, so a shortfall gives a negative value.
            /// </summary>
            public decimal TotalVarianceCost { get; set; }
            public bool IsTransCreated { get; set; }
            public string ProductMeasurement { get; set; }
            public string SmallerProductMeasurement { get; set; }
            /// <summary>
            /// Set to -1 when no smaller-unit product could be found.
            /// </summary>
            public int SmallerProductID { get; set; }
            public bool IsBulkProduct { get; set; }
            public int MeasurementTypeID { get; set; }
        }

        /// <summary>
        /// Only rows for pScheduleID are read; pStorageAreaID is used only for cost lookups.
        /// Removing uncounted rows also deletes them from the schedule, so calling this method has
        /// a side effect on stored data.
        /// </summary>
        public static List<StockTakeVarianceProduct> GetStockTakeVarianceProducts(int pScheduleID, int pStorageAreaID)
        {
            List<StockTakeVarianceProduct> stockTakes = new List<StockTakeVarianceProduct>();

            try
            {
                string query = "SELECT ProductID,StockTakeDateTime,BalanceAvailable,UnitsRecorded,CAST(IsTransCreated AS BIT) AS IsTransCreated,Reason,CostPrice,VarianceCost FROM SdlStockTake WHERE ScheduleID=@ScheduleID";
                using (DatabaseHandlers.DatabaseInterface.IDatabase conn = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    conn.CreateCommand(query);
                    conn.AddParameter("@ScheduleID", System.Data.DbType.Int32, pScheduleID, System.Data.ParameterDirection.Input);
                    using (DbDataReader data = conn.ExecuteReader())
                    {
                        while (data.Read())
                        {
                            StockTakeVarianceProduct stockTake = new StockTakeVarianceProduct();
                            stockTake.ProductID = conn.SQLGetId(data, 0);
                            stockTake.StockTakeDateTime = conn.SQLGetDateTime(data, 1);
                            stockTake.BalanceAvailable = conn.SQLGetDecimal(data, 2);
                            stockTake.UnitsRecorded = conn.SQLGetDecimal(data, 3);
                            stockTake.IsTransCreated = conn.SQLGetBoolean(data, 4);
                            stockTake.Reason = conn.SQLGetString(data, 5);
                            stockTake.CostPrice = conn.SQLGetDecimal(data, 6);
                            stockTake.VarianceCost = conn.SQLGetDecimal(data, 7);

                            stockTakes.Add(stockTake);
                        }
                    }
                }

                #region Remove Unrecorded Products from Variance Grid
                // Must run before the conversion loop, since rows with no count time would
                // otherwise be priced and shown.
                stockTakes = StockTakeVariance.ValidateVarianceProductList(pScheduleID, stockTakes);
                #endregion

                #region Fix up List
                bool gotCostPrice = false;
                foreach (var stItem in stockTakes)
                {
                    SdhProduct dbProd = GarletorCache.GetProduct(stItem.ProductID);
                    SdhProduct dbProdSmallUnit = null;

                    // Converts the stored base amount into master units, treating a SalesQuantity
                    // of zero or less as 1. Example: 1500 stored for a 750 ml product gives 2.
                    decimal qty = stItem.BalanceAvailable / (dbProd.SalesQuantity > 0 ? dbProd.SalesQuantity : 1);
                    decimal qty2 = stItem.UnitsRecorded / (dbProd.SalesQuantity > 0 ? dbProd.SalesQuantity : 1);
                    decimal qty1 = 0;
                    decimal unitsRecorded1 = 0;
                    string smallerUnitMeasurement = string.Empty;
                    string masterUnitMeasurement = string.Empty;
                    // Bulk products are shown in litres or kilograms, so the result is scaled down
                    // once more: 2500 ml becomes 2.5.
                    if (dbProd.IsBulkProduct)
                    {
                        if (dbProd.MeasurementTypeID == (int)Enums.MeasurementTypes.Volume)
                        {
                            qty /= 1000;
                            qty2 /= 1000;
                        }
                        else if (dbProd.MeasurementTypeID == (int)Enums.MeasurementTypes.Weight)
                        {
                            qty /= 1000000;
                            qty2 /= 1000000;
                        }
                    }

                    // The variance is taken from whole master-unit values before any split, so the
                    // three splits below work on matching figures.
                    decimal varianceUnits = qty2 - qty;
                    decimal smallerVarianceUnits = 0;

                    // Each pair is passed by reference, so the helper can adjust the master value,
                    // fill the smaller-unit value and set the small-unit product; whatever it
                    // leaves is what gets stored below.
                    GarletorCache.doStockProductFractionUnits(dbProd, ref qty, ref qty1, ref dbProdSmallUnit);
                    GarletorCache.doStockProductFractionUnits(dbProd, ref qty2, ref unitsRecorded1, ref dbProdSmallUnit);
                    GarletorCache.doStockProductFractionUnits(dbProd, ref varianceUnits, ref smallerVarianceUnits, ref dbProdSmallUnit);

                    // Falls back to a direct load by SmallUnitsProductID when the helper did not
                    // supply a small-unit product.
                    if (dbProdSmallUnit == null)
                    {
                        dbProdSmallUnit = SdhProducts.GetProduct(dbProd.SmallUnitsProductID);
                    }

                    string productMeasurement = "";

                    if (dbProdSmallUnit != null)
                    {
                        Enums.MeasurementTypes measurementType = GarletorCache.GetProductMeasurementType(dbProd.ProductID);

                        // Volume labels switch at 1000: 330 gives "330 ml" and 2000 gives "2
                        // litre".
                        if (measurementType == Enums.MeasurementTypes.Volume)
                        {
                            productMeasurement = dbProdSmallUnit.SalesQuantity < 1000 ? dbProdSmallUnit.SalesQuantity.ToString("0.####") + " ml" : (dbProdSmallUnit.SalesQuantity / 1000).ToString("0.####") + " litre";
                        }
                        else if (measurementType == Enums.MeasurementTypes.Weight)
                        {
                            // Weight labels have three bands: 250 gives "250 mg", 500000 gives
                            // "500 g" and 2000000 gives "2 kg".
                            productMeasurement = dbProdSmallUnit.SalesQuantity < 1000000 ? dbProdSmallUnit.SalesQuantity > 999 ? (dbProdSmallUnit.SalesQuantity / 1000).ToString("0.####") + " g" : dbProdSmallUnit.SalesQuantity.ToString() + " mg" : (dbProdSmallUnit.SalesQuantity / 1000000).ToString("0.####") + " kg";
                        }
                    }

                    Enums.MeasurementTypes measurementType_ = (Enums.MeasurementTypes)dbProd.MeasurementTypeID;

                    // Non-bulk products take the name of the first active size whose amount equals
                    // SalesQuantity; with no match, or any other measurement type, the label stays
                    // empty.
                    switch (measurementType_)
                    {
                        case Enums.MeasurementTypes.Weight:
                            {
                                if (dbProd.IsBulkProduct)
                                {
                                    masterUnitMeasurement = "kg";
                                }
                                else
                                {
                                    foreach (var item in GarletorCache.ProductWeights)
                                    {
                                        if (item.IsActive && dbProd.SalesQuantity == item.AmountInMG)
                                        {
                                            masterUnitMeasurement = item.Name;
                                            break;
                                        }
                                    }
                                }

                                break;
                            }
                        case Enums.MeasurementTypes.Volume:
                            {
                                if (dbProd.IsBulkProduct)
                                {
                                    masterUnitMeasurement = "L";
                                }
                                else
                                {
                                    foreach (var item in GarletorCache.ProductVolumes)
                                    {
                                        if (item.IsActive && dbProd.SalesQuantity == item.AmountInML)
                                        {
                                            masterUnitMeasurement = item.Name;
                                            break;
                                        }
                                    }
                                }

                                break;
                            }
                        case Enums.MeasurementTypes.Unit:
                            {
                                masterUnitMeasurement = "Units";
                                break;
                            }
                    }

                    stItem.Name = dbProd.Name;
                    stItem.Description = dbProd.Description;
                    stItem.IsBulkProduct = dbProd.IsBulkProduct;
                    stItem.MeasurementTypeID = dbProd.MeasurementTypeID;
                    stItem.BalanceAvailable = qty;
                    stItem.ProductMeasurement = masterUnitMeasurement;
                    // Smaller-unit and recorded figures are rounded to four places, while
                    // BalanceAvailable and VarianceUnits keep full precision.
                    stItem.SmallerUnitBalanceAvailable = Math.Round(qty1, 4);
                    stItem.SmallerProductMeasurement = productMeasurement;
                    stItem.SmallerProductID = dbProdSmallUnit != null ? dbProdSmallUnit.ProductID : -1;
                    stItem.UnitsRecorded = Math.Round(qty2, 4);
                    stItem.SmallerUnitsRecorded = Math.Round(unitsRecorded1, 4);
                    stItem.VarianceUnits = varianceUnits;
                    stItem.SmallerVarianceUnits = Math.Round(smallerVarianceUnits, 4);

                    decimal price = 0;
                    decimal lastCostPrice = 0;
                    float rProfit = 0;
                    decimal newCostPrice = 0;
                    decimal totalVarianceCost = 0;

                    //get the Profit Margin
                    price = SdhMonthRates.GetProductPriceForDate(GarletorCache.ActiveVenue.DefaultRateNameID, stItem.ProductID, DateTime.Now);
                    stItem.SellingPrice = price;
                    // The last cost price feeds both the profit ratio and the cost-price fallbacks
                    // below.
                    lastCostPrice = SdhProduct.GetProductLastPrice(stItem.ProductID);
                    stItem.LastCostPrice = lastCostPrice;

                    try
                    {
                        // Profit is left at 0 when there is no positive last cost, and any error
                        // during the division or cast also leaves it at 0.
                        if (lastCostPrice > 0)
                        {
                            rProfit = (float)((price - lastCostPrice) / lastCostPrice);
                        }
                    }
                    catch
                    {
                        rProfit = 0;
                    }
                    stItem.PercentageProfit = rProfit;

                    decimal costPrice = 0;
                    decimal varianceCost = 0;
                    // Once any item in list order has IsTransCreated set, the flag stays true for
                    // the rest of the loop, so that item and every later one use its stored
                    // CostPrice whatever its own flag says.
                    if (!gotCostPrice)
                    {
                        gotCostPrice = stItem.IsTransCreated;
                    }

                    // Before that point, a surplus in either unit is priced at the last cost;
                    // other items keep their stored cost, or fall back to the current cost of one
                    // unit across all storage areas (-1).
                    if (gotCostPrice)//gets the all the cost prices
                    {
                        costPrice = stItem.CostPrice;
                    }
                    else if ((varianceUnits > 0) || (smallerVarianceUnits > 0))
                    {
                        costPrice = lastCostPrice;
                    }
                    else
                    {
                        costPrice = stItem.CostPrice;
                        if (costPrice <= 0)
                        {
                            costPrice = SdhProduct.GetProductCurrentCostPrice(dbProd, 1, -1);
                        }

                    }

                    // Takes the first positive value from the chosen cost, the product's own cost
                    // and the last cost, ending at 0 when none is positive.
                    varianceCost = costPrice > 0 ? costPrice : dbProd.CostPrice > 0 ? dbProd.CostPrice : lastCostPrice > 0 ? lastCostPrice : (stItem.IsTransCreated ? 0 : 0);
                    newCostPrice = varianceCost;
                    stItem.NewCostPrice = newCostPrice;

                    if (newCostPrice >= 0)
                    {
                        //shows the total value of variance
                        if (stItem.VarianceCost <= 0)
                        {
                            // With no stored variance cost, GetTotalVarianceCost looks up the
                            // current cost for this storage area; otherwise the stored value is
                            // passed as the fixed price.
                            totalVarianceCost = GetTotalVarianceCost(stItem.VarianceUnits, stItem.SmallerVarianceUnits, dbProd, pStorageAreaID);
                        }
                        else
                        {
                            totalVarianceCost = GetTotalVarianceCost(stItem.VarianceUnits, stItem.SmallerVarianceUnits, dbProd, pStorageAreaID, stItem.VarianceCost);
                        }
                    }
                    stItem.TotalVarianceCost = totalVarianceCost;
                }
                #endregion
            }
            catch (Exception ex)
            {
                throw;
            }

            return stockTakes;
        }

        /// <summary>
        /// Returns cost times the combined variance, so the sign follows the variance. If combining
        /// fails, both parts are zero and the result is 0. Example: a fixed price of 12.5 and a
        /// variance of -2 gives -25.
        /// </summary>
        public static decimal GetTotalVarianceCost(decimal pVarianceUnits, decimal pSmallerVarianceUnits, SdhProduct pProduct, int pStorageAreaID, decimal? pCostPrice = default(decimal?))
        {
            decimal actualVariance = 0m;
            decimal varianceCost = 0;
            if (getTotalVariance(pVarianceUnits, pSmallerVarianceUnits, pProduct, out actualVariance))
            {
                // The magnitude is turned into the quantity used for the cost lookup: bulk ×1000,
                // non-bulk volume × SalesQuantity in ml, non-bulk weight × SalesQuantity/1000.
                // Example: 2 units of a 500000 mg product gives 1000.
                decimal variance = Math.Abs(actualVariance);
                if (pProduct.IsBulkProduct)
                {
                    variance = variance * 1000m;
                }
                else
                {
                    if (pProduct.MeasurementTypeID == (int)Enums.MeasurementTypes.Volume)
                    {
                        variance = variance * pProduct.SalesQuantity;
                    }
                    else if (pProduct.MeasurementTypeID == (int)Enums.MeasurementTypes.Weight)
                    {
                        variance = variance * (pProduct.SalesQuantity / 1000m);
                    }
                }

                // A null or zero price means no fixed price was given, so the current cost price
                // is looked up for the quantity and storage area.
                if (pCostPrice == null || pCostPrice == 0m)
                {
                    varianceCost = SdhProduct.GetProductCurrentCostPrice(pProduct, variance, pStorageAreaID);
                }
                else
                {
                    varianceCost = (decimal)pCostPrice;
                }
            }

            return varianceCost * actualVariance;
        }

        /// <summary>
        /// Folds the smaller-unit variance into master units. Returns false with 0 when any
        /// exception is thrown, such as a failed small-unit lookup.
        /// </summary>
        private static bool getTotalVariance(decimal pVarianceUnits, decimal pSmallerVarianceUnits, SdhProduct pProduct, out decimal pOutVariance)
        {
            try
            {
                pOutVariance = pVarianceUnits;

                decimal smallerVarianceUnits = pSmallerVarianceUnits;
                if (smallerVarianceUnits != 0)
                {
                    // The smaller count becomes base amount and is divided by the master size.
                    // When the master SalesQuantity is not positive, the divisor is 1000 for
                    // volume, 1000000 for weight and 1 otherwise. Example: 1 + (-3 × 250)/750 = 0.
                    pOutVariance += (smallerVarianceUnits * GarletorCache.GetProduct(pProduct.SmallUnitsProductID).SalesQuantity) / (pProduct.SalesQuantity > 0 ? pProduct.SalesQuantity : pProduct.MeasurementTypeID == (int)Enums.MeasurementTypes.Volume ? 1000 : pProduct.MeasurementTypeID == (int)Enums.MeasurementTypes.Weight ? 1000000 : 1);
                }
            }
            catch
            {
                pOutVariance = 0;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns a new list in the original order. A row whose StockTakeDateTime equals
        /// SqlDateTime.MinValue counts as never stocked and is also removed from the schedule.
        /// </summary>
        public static List<StockTakeVarianceProduct> ValidateVarianceProductList(int pScheduleID, List<StockTakeVarianceProduct> pProductsList)
        {
            List<StockTakeVarianceProduct> retList = new List<StockTakeVarianceProduct>();

            foreach (var item in pProductsList)
            {
                if (item.StockTakeDateTime == System.Data.SqlTypes.SqlDateTime.MinValue.Value)
                {
                    //Remove Product from Stock List
                    StockTakeSchedule.RemoveProductFromStockList(pScheduleID, item.ProductID);
                }
                else
                {
                    retList.Add(item);
                }
            }

            return retList;
        }

        /// <summary>
        /// Applies a schedule's variances to stock once. It returns false for invalid input and
        /// returns true immediately if the schedule was already updated.
        /// </summary>
        public static bool UpdateStock(Structs.UpdateStockVairanceData pStockTakeData)
        {
            #region Add variances to Smaller Products if applicable
            // Runs before validation and merges each smaller-unit variance into Variance using the
            // same formula as getTotalVariance, so later steps use only Variance.
            for (int i = 0; i < pStockTakeData.Items.Count; i++)
            {
                var stItem = pStockTakeData.Items[i];
                if (stItem.SmallVariance != 0)
                {
                    SdhProduct currentProduct = GarletorCache.GetProduct(stItem.ProductID);
                    stItem.Variance += ((stItem.SmallVariance * GarletorCache.GetProduct(currentProduct.SmallUnitsProductID).SalesQuantity) / (currentProduct.SalesQuantity > 0 ? currentProduct.SalesQuantity : currentProduct.MeasurementTypeID == (int)Enums.MeasurementTypes.Volume ? 1000 : currentProduct.MeasurementTypeID == (int)Enums.MeasurementTypes.Weight ? 1000000 : 1));
                    // The element is written back by index so the list keeps the combined variance
                    // whether its element type is a value or a reference type.
                    pStockTakeData.Items[i] = stItem;
                }
            }

            #endregion

            #region Validations
            // The schedule, storage area and user IDs must all be positive, and there must be at
            // least one item.
            if ((pStockTakeData.ScheduleID <= 0) || (pStockTakeData.StorageAreaID <= 0) || (pStockTakeData.ActiveUserID <= 0))
            {
                return false;
            }
            if ((pStockTakeData.Items == null) || (pStockTakeData.Items.Count <= 0))
            {
                return false;
            }

            // Any stored date later than SqlDateTime.MinValue means stock was already applied, so
            // returning true here keeps a repeat call from adjusting stock a second time.
            DateTime stockUpdateDate = getStockScheduleStockUpdatedDate(pStockTakeData.ScheduleID);
            if (stockUpdateDate > System.Data.SqlTypes.SqlDateTime.MinValue.Value)
            {
                return true;
            }

            #endregion

            #region Update On Stock Take and Box Office
            SdlVenueInfo activeVenueFromDB = GarletorCache.ActiveVenueFromDB;
            List<Structs.DetailsStruct> gvDetails = new List<Structs.DetailsStruct>();
            double totalAmount = 0;
            // One order number is fetched up front and shared by every surplus line, the stock
            // entries and the goods-received header.
            string orderNumber = getNextStockTakeGoodsRecievedOrderNumber();
            foreach (var item in pStockTakeData.Items)
            {
                SdhProduct dbProduct = GarletorCache.GetProduct(item.ProductID);

                // Every item updates its stock-take row, including items whose variance is zero;
                // those items change nothing else.
                updateItemOnStockTake(pStockTakeData, item, dbProduct);

                if (item.Variance < 0)
                {
                    #region Needs to be removed from Stock
                    // A shortfall is removed from stock on hand with a cost of 0 and no order
                    // number.
                    SdhProduct.UpdateStockOnHand(item.ProductID, pStockTakeData.StorageAreaID, item.Variance, item.Variance, true, pStockTakeData.ActiveUserID, 0, "", "", -1);
                    #endregion
                }
                else if (item.Variance > 0)
                {
                    #region Needs Addition on Stock

                    #region Get Product Measurement Type
                    // The defaults (no measure, factor 1) stay in place for unit products and for
                    // sizes with no matching entry; bulk volume uses 1000 and bulk weight uses
                    // 1000000.
                    int measureID = 0, measurementValue = 1;
                    Enums.MeasurementTypes measurementType = GarletorCache.GetProductMeasurementType(dbProduct.ProductID);

                    switch (measurementType)
                    {
                        case Enums.MeasurementTypes.Volume:
                        {
                            if (dbProduct.IsBulkProduct)
                            {
                                measureID = 0;
                                measurementValue = 1000;
                            }
                            else
                            {
                                // Unlike the label lookup in GetStockTakeVarianceProducts, this
                                // match does not check IsActive.
                                foreach (var pv in GarletorCache.ProductVolumes)
                                {
                                    if (pv.AmountInML == dbProduct.SalesQuantity)
                                    {
                                        measureID = pv.VolumeID;
                                        measurementValue = pv.AmountInML;
                                        break;
                                    }
                                }
                            }

                            break;
                        }
                        case Enums.MeasurementTypes.Weight:
                        {
                            if (dbProduct.IsBulkProduct)
                            {
                                measureID = 0;
                                measurementValue = 1000000;
                            }
                            else
                            {
                                foreach (var pw in GarletorCache.ProductWeights)
                                {
                                    if (pw.AmountInMG == dbProduct.SalesQuantity)
                                    {
                                        measureID = pw.WeightID;
                                        measurementValue = pw.AmountInMG;
                                        break;
                                    }
                                }
                            }

                            break;
                        }
                    }
                    #endregion

                    // TotalUnits is the surplus in base amount. Example: 2.5 units of a 750 ml
                    // product gives 1875, and 1.2 of a bulk volume product gives 1200.
                    Structs.DetailsStruct gvDetail = new Structs.DetailsStruct
                    {
                        OrderNumber = orderNumber,
                        ProductID = dbProduct.ProductID,
                        TaxPercentage = 0.00,
                        TotalUnits = (long)Math.Round(item.Variance * measurementValue),
                        TotalGoodsOnHand = Math.Round(item.Variance * measurementValue),
                        UnitPrice = item.NewCostPrice,
                        MeasurementID = measureID,
                        UnitsReceived = item.Variance
                    };

                    // The order total is the sum of cost times surplus across all positive lines,
                    // kept as a double.
                    totalAmount += Convert.ToDouble(item.NewCostPrice * item.Variance);
                    gvDetails.Add(gvDetail);

                    SdhProduct.UpdateStockOnHand(dbProduct.ProductID, pStockTakeData.StorageAreaID, item.Variance, item.Variance, true, pStockTakeData.ActiveUserID, item.NewCostPrice, orderNumber, "", -1);

                    #endregion
                }
            }

            // The schedule is stamped after all items are processed; this stamp is what the
            // earlier date check uses to skip repeat calls.
            setStockScheduleStockUpdatedDate(pStockTakeData.ScheduleID);

            // A goods-received order is written only when at least one item had a surplus.
            if (gvDetails.Count > 0)
            {
                GoodsReceived.GoodsReceivedHeader gvHeader = new GoodsReceived.GoodsReceivedHeader
                {
                    DeliveryTaxAmount = 0,
                    DeliveryCost = 0,
                    DeliveryIncludeTax = true,
                    DiscountInclTax = true,
                    InvoiceInclTax = false,
                    OrderNumber = orderNumber,
                    StorageAreaID = pStockTakeData.StorageAreaID,
                    SupplierDiscount = 0,
                    Supplier = new GarletorAccount(activeVenueFromDB.AccountID),
                    VenueAccountNumber = "Venue Account",
                    TaxPercentage = 0,
                    UserID = pStockTakeData.ActiveUserID,
                    DeliveryDate = DateTime.Now,
                };

                // The header is saved first, then its totals are set and its detail lines saved,
                // all under the same order number.
                gvHeader.Save("");
                GoodsReceived.GoodsReceivedHeader.UpdateOrderTotals(orderNumber, totalAmount, 0.00);
                GoodsReceived.GoodsReceivedDetails.Save(gvDetails);
            }

            #endregion

            return true;
        }

        /// <summary>
        /// Marks the item's stock-take row as processed and stores its cost price, reason and
        /// variance cost; returns true when a row was changed. Errors are logged and rethrown
        /// wrapped.
        /// </summary>
        private static bool updateItemOnStockTake(Structs.UpdateStockVairanceData pStockTakeData, Structs.UpdateStockVairanceItem pItem, SdhProduct pProduct)
        {
            bool retValue = false;
            try
            {
                // Negated so that a shortfall gives a positive quantity for the cost lookup.
                decimal variance = pItem.Variance * -1;

                // Same scaling as in GetTotalVarianceCost: bulk ×1000, volume × SalesQuantity,
                // weight × SalesQuantity/1000.
                if (pProduct.IsBulkProduct)
                {
                    variance = variance * 1000;
                }
                else
                {
                    if (pProduct.MeasurementTypeID == (int)Enums.MeasurementTypes.Volume)
                    {
                        variance = variance * pProduct.SalesQuantity;
                    }
                    else if (pProduct.MeasurementTypeID == (int)Enums.MeasurementTypes.Weight)
                    {
                        variance = variance * (pProduct.SalesQuantity / 1000);
                    }
                }

                decimal varianceCost = SdhProduct.GetProductCurrentCostPrice(pProduct, variance, pStockTakeData.StorageAreaID);

                // Reason is set only when non-empty, so an existing reason is kept otherwise, and
                // VarianceCost is written only when the lookup gave a positive cost.
                string query = "UPDATE SdlStockTake SET " +
                                " IsTransCreated = " + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) +
                                ",CostPrice=@CostPrice"+
                                ((string.IsNullOrEmpty(pItem.Reason) ? "" : ",Reason=@Reason")) +
                                ((varianceCost > 0 ? ",VarianceCost=@VarianceCost" : "")) +
                                " WHERE ScheduleID=" + SBase.Utils.SQLSetIdStr(pStockTakeData.ScheduleID) +
                                " AND ProductID=" + SBase.Utils.SQLSetIdStr(pProduct.ProductID);

                using (DatabaseHandlers.DatabaseInterface.IDatabase conn = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    conn.CreateCommand(query);
                    conn.AddParameter("@CostPrice", System.Data.DbType.Decimal, pItem.NewCostPrice, System.Data.ParameterDirection.Input);
                    conn.AddParameter("@VarianceCost", System.Data.DbType.Decimal, varianceCost, System.Data.ParameterDirection.Input);
                    if (!string.IsNullOrEmpty(pItem.Reason))
                    {
                        conn.AddParameter("@Reason", System.Data.DbType.String, pItem.Reason, System.Data.ParameterDirection.Input);
                    }

                    retValue = conn.ExecuteNonQuery() > 0;
                }
            }
            catch (Exception ex)
            {
                SBase.Utils.WriteLog(ex);
                throw new Exception("Could not update Variance item on Stock Take", ex);
            }

            return retValue;
        }

        /// <summary>
        /// Finds the most recently received order with the variance prefix, parses the digits after
        /// the prefix and adds one. With no earlier order the result is the prefix followed by 1; a
        /// suffix that is not a number makes Convert throw, which is wrapped.
        /// </summary>
        private static string getNextStockTakeGoodsRecievedOrderNumber()
        {
            int retVal = 0;
            try
            {
                string query = "SELECT TOP 1 OrderNumber FROM SdlGoodsReceivedHeader WHERE OrderNumber LIKE 'LORDALIA VARIANCE%' ORDER BY DateTimeReceived DESC";

                using (DatabaseHandlers.DatabaseInterface.IDatabase conn = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    conn.CreateCommand(query);
                    using (DbDataReader data = conn.ExecuteReader())
                    {
                        // If no row matches, retVal stays 0, so the first number issued is 1.
                        if (data.HasRows && data.Read())
                        {
                            //LORDALIA VARIANCE#####
                            retVal = Convert.ToInt32(conn.SQLGetString(data, 0).Replace("LORDALIA VARIANCE", ""));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SBase.Utils.WriteLog(ex);
                throw new Exception("Could not get VarianceID item on Stock Take", ex);
            }

            //Set the next order Number
            retVal++;
            // Example: a latest order ending in 41 gives a new order number ending in 42.
            return "LORDALIA VARIANCE" + retVal.ToString();
        }

        /// <summary>
        /// Stamps the schedule with the current time; UpdateStock relies on this stamp to skip
        /// later calls.
        /// </summary>
        private static void setStockScheduleStockUpdatedDate(int pScheduleID)
        {
            try
            {
                string query = "UPDATE SdlStockSchedule SET DateStockUpdated=@DateStockUpdated WHERE ScheduleID=" + SBase.Utils.SQLSetIdStr(pScheduleID);
                using (DatabaseHandlers.DatabaseInterface.IDatabase conn = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    conn.CreateCommand(query);
                    conn.AddParameter("@DateStockUpdated", System.Data.DbType.DateTime, DateTime.Now, System.Data.ParameterDirection.Input);
                    conn.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                SBase.Utils.WriteLog(ex);
                throw new Exception("Could not update Date Stock Updated on Stock Take Variance", ex);
            }
        }

        /// <summary>
        /// Returns SqlDateTime.MinValue when the schedule row is missing, which UpdateStock treats
        /// as not yet updated.
        /// </summary>
        private static DateTime getStockScheduleStockUpdatedDate(int pScheduleID)
        {
            DateTime retVal = System.Data.SqlTypes.SqlDateTime.MinValue.Value;
            try
            {
                string query = "SELECT DateStockUpdated FROM SdlStockSchedule WHERE ScheduleID=" + SBase.Utils.SQLSetIdStr(pScheduleID);
                using (DatabaseHandlers.DatabaseInterface.IDatabase conn = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    conn.CreateCommand(query);
                    using (DbDataReader data = conn.ExecuteReader())
                    {
                        if (data.HasRows && data.Read())
                        {
                            retVal = conn.SQLGetDateTime(data, 0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SBase.Utils.WriteLog(ex);
                throw new Exception("Could not update Date Stock Updated on Stock Take Variance", ex);
            }

            return retVal;
        }

        public static bool SaveVarianceReasons(int pScheduleID, List<StockTakeVarianceProduct> pProductsList)
        {
            bool retValue = false;
            try
            {
                #region Validations
                if ((pScheduleID <= 0))
                {
                    return false;
                }
                if ((pProductsList == null) || (pProductsList.Count <= 0))
                {
                    return false;
                }
                #endregion

                string query = string.Empty;
                List<KeyValuePair<string, object>> reasonParameters = new List<KeyValuePair<string, object>>();

                #region Build Varaince and reasons
                foreach (var item in pProductsList)
                {
                    // The parameter index comes from the count of parameters added so far, so each
                    // name is unique within the batch.
                    string reasonParameter = "@Reason" + reasonParameters.Count.ToString();
                    query += " UPDATE SdlStockTake SET Reason=" + reasonParameter +
                             " WHERE ScheduleID=" + SBase.Utils.SQLSetIdStr(pScheduleID) +
                             " AND ProductID=" + SBase.Utils.SQLSetIdStr(item.ProductID);
                    reasonParameters.Add(new KeyValuePair<string, object>(reasonParameter, (object)item.Reason ?? DBNull.Value));
                }

                #endregion

                using (DatabaseHandlers.DatabaseInterface.IDatabase conn = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    conn.CreateCommand(query);
                    foreach (var reasonParameter in reasonParameters)
                    {
                        conn.AddParameter(reasonParameter.Key, System.Data.DbType.String, reasonParameter.Value, System.Data.ParameterDirection.Input);
                    }
                    retValue = conn.ExecuteNonQuery() > 0;
                }
            }
            catch (Exception ex)
            {
                SBase.Utils.WriteLog(ex);
                throw new Exception("Could not update Variance Reasons on Stock Take", ex);
            }

            return retValue;
        }

        /// <summary>
        /// Saves edited recorded counts only for products whose master or smaller count differs
        /// from what is stored, and logs old and new base amounts. The result reflects only the
        /// last update run, so it is false when nothing changed.
        /// </summary>
        public static bool UpdateVariances(int pScheduleID, int pStorageAreaID, int pActiveUserID, List<StockTakeVarianceProduct> pProductsList)
        {
            bool retValue = false;
            try
            {
                #region Validations
                if ((pScheduleID <= 0))
                {
                    return false;
                }
                if ((pProductsList == null) || (pProductsList.Count <= 0))
                {
                    return false;
                }
                #endregion

                string query = string.Empty;
                // Reloading gives values in the same master and smaller units, rounded the same
                // way as the grid, so edits can be compared directly; this reload also removes
                // uncounted rows from the schedule.
                List<StockTakeVarianceProduct> originalList = GetStockTakeVarianceProducts(pScheduleID, pStorageAreaID);

                using (DatabaseHandlers.DatabaseInterface.IDatabase conn = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    foreach (var item in pProductsList)
                    {
                        //compare with the old list if the values have changed then update else do nothing.
                        StockTakeVarianceProduct pItemProduct = originalList.Find(P => P.ProductID == item.ProductID);
                        if ((pItemProduct.UnitsRecorded != item.UnitsRecorded) || (pItemProduct.SmallerUnitsRecorded != item.SmallerUnitsRecorded))
                        {
                            SdhProduct product = GarletorCache.GetProduct(item.ProductID);
                            // Both counts are turned back into base amount, the form in which
                            // UnitsRecorded is stored.
                            decimal units = getTotalInMeasurement(product, item.UnitsRecorded, item.SmallerUnitsRecorded);
                            decimal oldUnits = getTotalInMeasurement(product, pItemProduct.UnitsRecorded, pItemProduct.SmallerUnitsRecorded);


                            query = "UPDATE SdlStockTake SET UnitsRecorded=@UnitsRecorded ,UserID=" + SBase.Utils.SQLSetIdStr(pActiveUserID) +
                                    " WHERE ProductID=" + SBase.Utils.SQLSetIdStr(item.ProductID) + 
                                    " AND ScheduleID=" + SBase.Utils.SQLSetIdStr(pScheduleID);
                            conn.CreateCommand(query);
                            conn.AddParameter("@UnitsRecorded", System.Data.DbType.Decimal, units, System.Data.ParameterDirection.Input);
                            // One connection is reused, with a new command created for each
                            // changed product.
                            retValue = conn.ExecuteNonQuery() > 0;
                            if(retValue)
                            {
                                //variance logging
                                SdlActivityLog.AddActivity("User adjusted variances for stock take #" + pScheduleID.ToString() + ", Storage Area: " + GarletorCache.GetStorageAreaName(pStorageAreaID) + ", Stock Take Scheduled Date/Time: " + System.DateTime.Now.ToString() + ", Product: " + product.Description + ", PreviousQty: " + oldUnits.ToString("0.000") + ", NewQty: " + units.ToString("0.000"), Enums.ActivityCategory.Stock, -1, pActiveUserID);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SBase.Utils.WriteLog(ex);
                throw new Exception("Could not update Variances on Stock Take", ex);
            }

            return retValue;
        }

        /// <summary>
        /// Reverses the division done in GetStockTakeVarianceProducts. Returns 0 for a null
        /// product, and smaller units are ignored when there is no small-unit product. Example: 2
        /// units of a 750 ml product plus 1 of a 250 ml small unit gives 1750.
        /// </summary>
        private static decimal getTotalInMeasurement(SdhProduct pProduct, decimal pMasterUnits, decimal pSmallerUnits)
        {
            if (pProduct == null)
            {
                return 0;
            }

            SdhProduct smallerUnitsProduct = null;
            if (pProduct.SmallUnitsProductID > 0)
            {
                smallerUnitsProduct = GarletorCache.GetProduct(pProduct.SmallUnitsProductID);
            }

            decimal masterUnits = getAmountBySalesQty(pMasterUnits, pProduct.SalesQuantity);
            decimal smallerUnits = 0;

            if (smallerUnitsProduct != null)
            {
                smallerUnits = getAmountBySalesQty(pSmallerUnits, smallerUnitsProduct.SalesQuantity);
            }

            // Only the master part is clamped at zero; the smaller part is added as given.
            if (masterUnits < 0)
            {
                masterUnits = 0;
            }

            // Bulk master counts are in litres or kilograms, so they are scaled back to ml or mg;
            // the smaller part is already in base amount.
            if (pProduct.IsBulkProduct)
            {
                if (pProduct.MeasurementTypeID == (int)Enums.MeasurementTypes.Volume)
                {
                    masterUnits = masterUnits * 1000;
                }
                else if (pProduct.MeasurementTypeID == (int)Enums.MeasurementTypes.Weight)
                {
                    masterUnits = masterUnits * 1000000;
                }
            }
            masterUnits += smallerUnits;
            return masterUnits;
        }

        /// <summary>
        /// Multiplies by the sales quantity, treating zero or less as 1.
        /// </summary>
        private static decimal getAmountBySalesQty(decimal pAmount, decimal pSalesQuantity)
        {
            return pAmount * (pSalesQuantity > 0 ? pSalesQuantity : 1);
        }

        #endregion
    }
}
