/*
 * Supports recording a stock take: it loads the products of a schedule and saves the counted
 * quantities. GetStockTakeProductsList pairs each scheduled product from the cache with its
 * smaller-unit product, when one is set, as StockTakeRecordProduct objects. The caller fills
 * RecordedUnits and passes the list to Save. Save converts each count into base database units and
 * writes one recording per product through StockTakeSchedule. When a record date is chosen, Save
 * also backdates the stored available balance, then completes the schedule and logs activity.
 * GetLatestStockTakeRecordableDate returns the latest stock-taken or closing date that belongs to
 * any other schedule.
 */
using System;
using System.Data.Common;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlTypes;
using DatabaseHandlers.DatabaseInterface;
using DatabaseHandlers;

namespace BelraBex
{
    public class StockTakeRecord
    {
        //*** CLASSES ***

        /// <summary>
        /// enhanced to accommodate the SmallerUnitProduct for the Advanced stock take Recording
        /// </summary>
        public class StockTakeRecordProduct
        {
            public int ProductID { get; set; }
            public string Name { get; set; }
            public string Description { get; set; }
            public int MeasurementTypeID { get; set; }
            public string MeasurementType { get; set; }
            public decimal SalesQuantity { get; set; }
            public bool IsBulkProduct { get; set; }
            public bool IsSmallProduct { get; set; }
            public int SmallUnitsProductID { get; set; }
            /// <summary>
            /// Set only by the two-argument constructor, which builds the nested record with the
            /// one-argument constructor, so nesting never goes deeper than one level.
            /// </summary>
            public StockTakeRecordProduct SmallerUnitProduct { get; set; }
            /// <summary>
            /// Starts at zero and is filled by the caller. Save treats a value of zero or less as
            /// nothing counted.
            /// </summary>
            public decimal RecordedUnits { get; set; }
            public int ProductTypeID { get; set; }
            public int SubCategoryID { get; set; }

            /// <summary>
            /// Leaves every property at its default, including a null MeasurementType and
            /// SmallerUnitProduct.
            /// </summary>
            public StockTakeRecordProduct()
            {

            }

            public StockTakeRecordProduct(SdhProduct pProduct)
            {
                this.ProductID = pProduct.ProductID;
                this.Name = pProduct.Name;
                this.Description = pProduct.Description;
                this.MeasurementTypeID = pProduct.MeasurementTypeID;
                // The display label is fixed at construction from the product's measurement type,
                // sales quantity and bulk and small flags.
                this.MeasurementType = getMeasurementName(pProduct.MeasurementTypeID, pProduct.SalesQuantity, pProduct.IsBulkProduct, pProduct.IsSmallProduct);
                this.SalesQuantity = pProduct.SalesQuantity;
                this.IsBulkProduct = pProduct.IsBulkProduct;
                this.IsSmallProduct = pProduct.IsSmallProduct;
                this.SmallUnitsProductID = pProduct.SmallUnitsProductID;
                this.SmallerUnitProduct = null;
                this.RecordedUnits = 0.0M;
                this.ProductTypeID = pProduct.ProductTypeID;
                this.SubCategoryID = pProduct.SubCategoryID;
            }

            public StockTakeRecordProduct(SdhProduct pProduct, SdhProduct pSmallerUnitProduct)
            {
                this.ProductID = pProduct.ProductID;
                this.Name = pProduct.Name;
                this.Description = pProduct.Description;
                this.MeasurementTypeID = pProduct.MeasurementTypeID;
                this.MeasurementType = getMeasurementName(pProduct.MeasurementTypeID, pProduct.SalesQuantity, pProduct.IsBulkProduct, pProduct.IsSmallProduct);
                this.SalesQuantity = pProduct.SalesQuantity;
                this.IsBulkProduct = pProduct.IsBulkProduct;
                this.IsSmallProduct = pProduct.IsSmallProduct;
                this.SmallUnitsProductID = pProduct.SmallUnitsProductID;
                // A null smaller-unit product leaves SmallerUnitProduct null, which Save treats as
                // no smaller-unit count.
                this.SmallerUnitProduct = pSmallerUnitProduct == null ? null : new StockTakeRecordProduct(pSmallerUnitProduct);
                this.RecordedUnits = 0.0M;
                this.ProductTypeID = pProduct.ProductTypeID;
                this.SubCategoryID = pProduct.SubCategoryID;
            }


            /// <summary>
            /// Bulk takes precedence over small, and any measurement type other than volume or
            /// weight gives "Units".
            /// </summary>
            private string getMeasurementName(int pMeasurementTypeID, decimal pSalesQty, bool pIsBulk, bool pIsSmall)
            {
                switch (pMeasurementTypeID)
                {
                    case (int)Enums.MeasurementTypes.Volume :        // volum
                        if (pIsBulk)
                        {
                            return "Bulk Volume (litre)";
                        }
                        else if (pIsSmall && pSalesQty > 0)
                        {
                            // The "0.##" format keeps at most two decimals and drops trailing
                            // zeros, so 330 gives "330 ml" and 12.5 gives "12.5 ml".
                            return pSalesQty.ToString("0.##") + " ml";
                        }
                        else
                        {
                            // Returns the name of the first cached volume whose amount equals the
                            // sales quantity, in cache order; with no match, the case falls
                            // through to the empty string.
                            foreach (ProductVolume PViter in GarletorCache.ProductVolumes.Where(PV => pSalesQty == PV.AmountInML))
                            {
                                return PViter.Name;
                            }
                        }
                        return "";
                    case (int)Enums.MeasurementTypes.Weight:         // weight
                        if (pIsBulk)
                        {
                            return "Bulk Weight (kg)";
                        }
                        else if (pIsSmall && pSalesQty > 0)
                        {
                            // The weight quantity is divided by 1000 before formatting, so 12500
                            // gives "12.5 gram".
                            return (pSalesQty / 1000).ToString("0.##") + " gram";
                        }
                        else
                        {
                            // Matches the sales quantity against the cached weights' AmountInMG
                            // values, mirroring the volume lookup.
                            foreach (ProductWeight PWiter in GarletorCache.ProductWeights.Where(PW => pSalesQty == PW.AmountInMG))
                            {
                                return PWiter.Name;
                            }
                        }
                        return "";
                }
                return "Units";
            }
        }

        public static DateTime GetLatestStockTakeRecordableDate(int pScheduleID)
        {
            // Returned unchanged when the query yields no row to read.
            DateTime latestDate = SqlDateTime.MinValue.Value;

            // MAX over a UNION ALL of both date sources gives the single latest date; duplicate
            // dates do not affect the result.
            string sql = "SELECT MAX(Date) AS LatestDate " +
                         "FROM ( SELECT StockTakenDateTime AS Date " +
                                "FROM SdlStockSchedule " +
                                "WHERE ScheduleID!=@ScheduleID " +
                                 "UNION ALL " +
                                 "SELECT CloseDate AS Date " +
                                 "FROM SdClosingStockList " +
                             ") AS Dates";

            using (IDatabase Db = DatabaseHandler.GetDatabaseHandler())
            {
                Db.CreateCommand(sql, null);
                // Excludes the schedule being recorded, so its own stock-taken time does not
                // count.
                Db.AddParameter("@ScheduleID", DbType.Int32, pScheduleID);
                using (DbDataReader reader = Db.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        latestDate = Db.SQLGetDateTime(reader, 0);
                    }
                }
            }
            return latestDate;
        }
        

        /// <summary>
        /// Gets a list of Products which forms part of a StockTake and returns a StockTakeProduct list with products.
        /// </summary>
        /// <returns>A list of StockTakeProducts</returns>
        public static List<StockTakeRecordProduct> GetStockTakeProductsList(int pScheduleID)
        {
            List<StockTakeRecordProduct> pList = new List<StockTakeRecordProduct>();

            try
            {
                // Products are taken from the cache, so IDs missing from the cache are dropped,
                // and the result follows cache order rather than the order of the IDs.
                List<int> productIDs = StockTakeSchedule.GetProductsInStockTake(pScheduleID);

                var products = GarletorCache.Products.Where(P => productIDs.Contains(P.ProductID));

                foreach (SdhProduct p in products)
                {
                    SdhProduct smallProduct = null;
                    // A SmallUnitsProductID of zero or less means the product has no smaller-unit
                    // product.
                    if (p.SmallUnitsProductID > 0)
                    {
                        smallProduct = GarletorCache.GetProduct(p.SmallUnitsProductID);
                    }
                    pList.Add(new StockTakeRecordProduct(p, smallProduct));
                }

            }
            catch (Exception ex)
            {
                // Any failure is rethrown with the original exception kept as the inner exception.
                throw new Exception("Could not load Product List for stock take record", ex);
            }

            return pList;
        }


        /// <summary>
        /// Persists all the new recorded values into the stocktake table. inserts tuplets into table if not existing already.
        /// </summary>
        /// <returns>Was process successful</returns>
        public static bool Save(int pScheduleID, int pStorageAreaID, DateTime pRecordDate, bool pChangeRecordDate, int pActiveUserID, List<StockTakeRecordProduct> pProducts)
        {
            try
            {
                // if the changeRecordDate parameter is false then check if previous tuplet values exists, if yes then update else insert nes tuplets.
                if (!pChangeRecordDate)
                {
                    // The caller's pRecordDate is ignored in this case and every recording is
                    // stamped with the local current time.
                    pRecordDate = DateTime.Now;     // convert to current server date as required for the insert.
                }

                foreach (StockTakeRecordProduct recordedProduct in pProducts)
                {
                    decimal productUnits = 0;
                    decimal productUnitsSmaller = 0;

                    SdhProduct product = GarletorCache.GetProduct(recordedProduct.ProductID);

                    SdhProduct productSmaller = null;
                    // The smaller-unit count is used only when the nested record exists and its
                    // count is positive.
                    if (recordedProduct.SmallerUnitProduct != null && recordedProduct.SmallerUnitProduct.RecordedUnits > 0)
                    {
                        // The product is looked up through the parent's SmallUnitsProductID, not
                        // the nested record's ProductID.
                        productSmaller = GarletorCache.GetProduct(recordedProduct.SmallUnitsProductID);
                        // A non-positive sales quantity is treated as 1. For example, 3 small
                        // units of a 330 quantity product give 990.
                        productUnitsSmaller = recordedProduct.SmallerUnitProduct.RecordedUnits * (productSmaller.SalesQuantity > 0 ? productSmaller.SalesQuantity : 1);
                    }

                    if (recordedProduct.RecordedUnits > 0)
                    {
                         // For example, 2 units of a product with sales quantity 750 give 1500;
                         // with sales quantity 0 they give 2.
                         productUnits = recordedProduct.RecordedUnits * (product.SalesQuantity > 0 ? product.SalesQuantity : 1);
                    }

                    if (productUnits < 0)
                    {
                        productUnits = 0;
                    }

                    // convert bulk and small units to base: seed/ml's/grams
                    if (product.IsBulkProduct)
                    {
                        // A bulk count is entered in litres or kilograms and is scaled to the base
                        // unit. For example, 2.5 kg of a bulk weight product with sales quantity 0
                        // gives 2.5 × 1 × 1,000,000 = 2,500,000.
                        if (product.MeasurementTypeID == (int)Enums.MeasurementTypes.Volume)
                        {   // Volume litres
                            productUnits *= 1000;
                        }
                        else if (product.MeasurementTypeID == (int)Enums.MeasurementTypes.Weight)
                        {   // g
                            productUnits *= 1000000;
                        }
                    }

                    // small products to base ml or grams
                    productUnits += productUnitsSmaller;

                    // The smaller-unit amount is added after the bulk scaling, so it is never
                    // scaled. All products in one call share the same record date and storage
                    // area.
                    StockTakeSchedule.SaveStockTakeRecording(pScheduleID, product.ProductID, pActiveUserID, pRecordDate, productUnits, pStorageAreaID);

                    // if the server date is later than 1 second but earlier than the stock take start date then recalculate the stock on hand at that date
                    // and store it in the recording for reporting
                    if (pChangeRecordDate)
                    {
                        // The balance is taken one second before the record date and ignores this
                        // schedule's own entries. It reflects stock just before the count.
                        decimal balance = getBalanceAvailableOnDate (product, pStorageAreaID, pRecordDate.AddSeconds(-1), pScheduleID);
                        // Overwrites the balance on the row just saved. If no row matches, the
                        // update quietly returns false.
                        setBalanceAvailableOnDate(product.ProductID, pScheduleID, pStorageAreaID, balance);
                    }
                }

                // The backdating note is logged once per save, after every product has been
                // written.
                if (pChangeRecordDate)
                {
                    SdlActivityLog.AddActivity("User selected a stock take recorded date of \"" + pRecordDate.ToString("dd/MM/yyyy HH:mm:ss") + "\", for stock take #" + pScheduleID.ToString(), Enums.ActivityCategory.Stock, -1, pActiveUserID);
                }

                // Completion runs only after every product has been saved. An exception in the
                // loop skips completion and both activity entries, although recordings already
                // written are not undone here.
                StockTakeSchedule.CompleteStockTake(pScheduleID, pActiveUserID, pRecordDate);
                SdlActivityLog.AddActivity("User completed stock take #" + pScheduleID.ToString(), Enums.ActivityCategory.Stock, -1, pActiveUserID);

            }
            catch (Exception ex)
            {
                // Failures surface only as this wrapped exception, so the method never returns
                // false.
                throw new Exception("Could not Save stock take record", ex);
            }

            return true;
        }

        private static decimal getBalanceAvailableOnDate(SdhProduct pProduct, int pStorageAreaID, DateTime pForDate, int pIgnoreScheduleID)
        {
            // Without a positive storage area, or with a date at or before the SQL minimum, the
            // balance is 0 and no query runs.
            if (pStorageAreaID <= 0 || pForDate <= SqlDateTime.MinValue.Value)
            {
                return 0;
            }

            // Only the first value returned by the ledger lookup is used as the balance.
            return GoodsOnHand.GetStockOnHandForProductForDate(pProduct.ProductID, pStorageAreaID, pForDate, pIgnoreScheduleID)[0];
        }

        /// <summary>
        /// Backdates the balance available per schedule product to the backdate stock ledger balance
        /// </summary>
        private static bool setBalanceAvailableOnDate(int pProductID, int pScheduleID, int pStorageAreaID, decimal pStockOnHandAtDate)
        {
            // A storage area of zero or less returns false without touching the database.
            if (pStorageAreaID <= 0)
            {
                return false;
            }

            bool processOK = false;

            // Balance available may already have been recorded, but we need to correct it because the stock take prematurely finished
            string sql = "UPDATE SdlStockTake SET BalanceAvailable=@Balance WHERE ScheduleID=@ScheduleID AND StorageAreaID=@StorageAreaID AND ProductID=@ProdID";

            using (IDatabase Db = DatabaseHandler.GetDatabaseHandler())
            {
                Db.CreateCommand(sql, null);
                Db.AddParameter("@Balance", DbType.Decimal, pStockOnHandAtDate, ParameterDirection.Input);
                Db.AddParameter("@ScheduleID", DbType.Int32, pScheduleID, ParameterDirection.Input);
                Db.AddParameter("@StorageAreaID", DbType.Int32, pStorageAreaID, ParameterDirection.Input);
                Db.AddParameter("@ProdID", DbType.Int32, pProductID, ParameterDirection.Input);
                // True only when at least one SdlStockTake row matched the schedule, storage area
                // and product.
                processOK = Db.ExecuteNonQuery() > 0;
            }
            return processOK;
        }

    }
}
