/*
 * Records received stock as SdlGoodsOnHand rows, moves stock between storage areas oldest row
 * first, and derives balances, movements and cost prices from those rows and from the sales, loss,
 * issue, transfer and goods-received tables. Stored balances are user quantities scaled by a bulk
 * factor or by the product's SalesQuantity. GetUnitsAsDbBalance and GetDbBalanceAsUnits convert
 * between the two, and other methods repeat similar scaling inline. SaveStockTransferInfo records
 * a SdlStockTransfer row and passes its ID to TransferProduct. GetStockOnHandForProductForDate
 * starts from nearby stock takes and applies the net movement from getStockMovementForPeriod. All
 * shared state lives in the database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SBase;
using BelraBex;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using System.Data;
using System.Data.Common;

namespace BelraBex
{
    /// <summary>
    /// One goods-received line handed to Save; the static members read and write the database
    /// directly and never use instance state.
    /// </summary>
    public class GoodsOnHand
    {
        private string mOrderNumber;
        private Int32 mProductID;
        private Int32 mStorageAreaID;
        /// <summary>
        /// Save multiplies this value in place into the stored scale before inserting, so the same
        /// objects read after Save hold the scaled figure; for example, 2 of a bulk product of
        /// measurement type 1 becomes 2000.
        /// </summary>
        private decimal mUnitsReceived;
        private double mUnitPrice;
        private double mTaxPercentage;
        private Int32 mReceivingUserID;
        private Int32 mMeasurementID;

        #region Properties

        public string OrderNumber
        {
            get { return mOrderNumber; }
            set { mOrderNumber = value; }
        }

        public Int32 ProductID
        {
            get { return mProductID; }
            set { mProductID = value; }
        }

        public Int32 StorageAreaID
        {
            get { return mStorageAreaID; }
            set { mStorageAreaID = value; }
        }

        public decimal UnitsReceived
        {
            get { return mUnitsReceived; }
            set { mUnitsReceived = value; }
        }

        public double UnitPrice
        {
            get { return mUnitPrice; }
            set { mUnitPrice = value; }
        }

        public double TaxPercentage
        {
            get { return mTaxPercentage; }
            set { mTaxPercentage = value; }
        }

        public Int32 ReceivingUserID
        {
            get { return mReceivingUserID; }
            set { mReceivingUserID = value; }
        }

        public Int32 MeasurementID
        {
            get { return mMeasurementID; }
            set { mMeasurementID = value; }
        }
        #endregion

        /// <summary>
        /// Inserts a SdlGoodsOnHand row for each stock item in pData and runs the RecalcStockOnHand
        /// procedure for its product and area, all on one transaction. A failure on any item rolls
        /// back every row written before it and is rethrown wrapped. It returns true after commit
        /// and never returns false, so callers see failure only as an exception; an empty list
        /// commits nothing and returns true.
        /// </summary>
        public static bool Save(int pOldNumUnits, List<GoodsOnHand> pData)
        {
            bool success = false;
            decimal balance = 0;
            // Declared outside the try so the catch can tell whether BeginTransaction returned a
            // transaction before attempting a rollback.
            DbTransaction transaction = null;
            using (IDatabase databaseInterface = DatabaseHandler.GetDatabaseHandler())
            {
                try
                {
                    transaction = databaseInterface.BeginTransaction();

                    foreach (GoodsOnHand goh in pData)
	                {
                        // A line whose product is not a stock item is skipped before a GoodsID is
                        // drawn, so it writes nothing and uses no sequence value.
                        SdhProduct product = SdhProducts.GetProduct(goh.ProductID);
                        if (!product.IsStockItem)
                        {
                            //non stock item, ignore
                            continue;
                        }

                        // GetFirstInGoodsID and GetCostPricesForProductInStorageArea treat a lower
                        // GoodsID as older stock, so the order these IDs are drawn in is the order
                        // stock is consumed in transfers and priced.
                        int goodsId = SdlSequence.GetNextValue("SdlGoodsOnHand");
                        // Converts the entered quantity to the stored scale. A bulk product is
                        // multiplied by 1000 for measurement type 1 or 1,000,000 for type 2, the
                        // factors the display code divides by to show Litre and KG. A non-bulk
                        // product of type 1 or 2 with a positive SalesQuantity is multiplied by
                        // it, so 3 units of a type 1 product with SalesQuantity 750 are stored as
                        // 2250. Any other combination is stored as entered.
                        if (product.IsBulkProduct)
                        {
                            if (product.MeasurementTypeID == 1)
                            {
                                goh.UnitsReceived = goh.UnitsReceived * 1000;
                            }
                            else if (product.MeasurementTypeID == 2)
                            {
                                goh.UnitsReceived = goh.UnitsReceived * 1000000;
                            }
                        }
                        else if (product.SalesQuantity > 0)
                        {
                            if (product.MeasurementTypeID == 1 || product.MeasurementTypeID == 2)
                            {
                                goh.UnitsReceived = goh.UnitsReceived * product.SalesQuantity;
                            }
                        }

                        // BalanceAvail is written as the absolute value, so a line of -4 is stored
                        // with NumUnitsReceived -4 but BalanceAvail 4.
                        balance = goh.UnitsReceived;
                        if (balance < 0)
                        {
                            balance = balance * -1;
                        }
                        // Only the receive time goes in as a parameter; the other values are
                        // written into the statement text, with IDs and the order number passed
                        // through the Utils formatting helpers.
                        string sql = "INSERT INTO SdlGoodsOnHand (GoodsID,OrderNumber,ProductID,StorageAreaID,NumUnitsReceived,UnitPrice,TaxPerc,DateTimeReceived,ReceivingUserID,BalanceAvail) "
                                    + "VALUES (" + Utils.SQLSetIdStr(goodsId) + "," + Utils.SQLString(goh.OrderNumber) + "," + Utils.SQLSetIdStr(goh.ProductID)
                                    + "," + Utils.SQLSetIdStr(goh.StorageAreaID) + "," + goh.UnitsReceived.ToString() + "," + goh.UnitPrice.ToString() + ","
                                    + goh.TaxPercentage.ToString() + ",@Date," + goh.ReceivingUserID.ToString() + "," + balance.ToString() + ")";

                        // The insert and the procedure call both run on the open transaction, so
                        // RecalcStockOnHand sees the row just inserted and a rollback undoes both.
                        databaseInterface.CreateCommand(sql, transaction);
                        databaseInterface.AddParameter("@Date", System.Data.DbType.DateTime, DateTime.Now, System.Data.ParameterDirection.Input);
                        databaseInterface.ExecuteNonQuery();

                        // Runs once per line rather than once per product, so a product received
                        // on several lines is recalculated after each of them; this call's timeout
                        // is set to 0.
                        databaseInterface.CreateCommand("RecalcStockOnHand", transaction);
                        databaseInterface.SetCommandTimeout(0);
                        databaseInterface.SetCommandType(CommandType.StoredProcedure);
                        databaseInterface.AddParameter("@ProductID", DbType.Int32, goh.ProductID, ParameterDirection.Input);
                        databaseInterface.AddParameter("@StorageAreaID", DbType.Int32, goh.StorageAreaID, ParameterDirection.Input);
                        databaseInterface.ExecuteNonQuery();
                    }

                    // Set before Commit, but a Commit that throws goes to the catch, so true is
                    // only returned once Commit has completed.
                    success = true;
                    transaction.Commit();
                }
                catch (Exception e)
                {
                    if (transaction != null)
                    {
                        transaction.Rollback();
                    }
                    // Any failure inside the loop, including a product lookup or a sequence call,
                    // surfaces as this wrapped exception after the rollback.
                    throw new Exception("Could not save Goods on Hand", e);
                }
            }

            return success;
        }

        /// <summary>
        /// Removes every SdlGoodsOnHand row carrying the order number and returns true when at
        /// least one row was deleted. Errors are logged and returned as false rather than thrown,
        /// so false means either no matching rows or a failure.
        /// </summary>
        public static bool DeleteGoodsOnHand(string pOrderNumber)
        {
            bool success = false;
            try
            {
                string sql = "DELETE FROM SdlGoodsOnHand WHERE OrderNumber=" + Utils.SQLString(pOrderNumber, true);

                using (IDatabase databaseInterface = DatabaseHandler.GetDatabaseHandler())
                {
                    databaseInterface.CreateCommand(sql);
                    databaseInterface.SetCommandTimeout(0);
                    success = databaseInterface.ExecuteNonQuery() > 0;
                }
            }
            catch (Exception e)
            {
                Utils.WriteLog(e, Utils.LogType.Error);
            }

            return success;
        }

        /// <summary>
        /// Moves pQuantity, given in user units, from pOldStorageAreaID to pStorageAreaID by
        /// consuming source rows oldest first. Each consumed portion lowers the source row's
        /// BalanceAvail and adds a destination row with that quantity, the source row's UnitPrice
        /// and OrderNumber, and the default tax percentage. Each update and insert runs on its own
        /// connection with no transaction passed. Returns false when nothing was moved and true
        /// once any portion was moved; a quantity of zero or less moves nothing.
        /// </summary>
        public static bool TransferProduct(int pProductID, int pStorageAreaID, decimal pQuantity, int pUserID, int pOldStorageAreaID, int pStockTransferID)
        {
            bool success = false;
            int count = -1;
            string sql = "";

            // Counts every row for the product in the source area, including rows with a zero or
            // negative balance, so a non-zero count does not guarantee stock; the loop below stops
            // when no row with a positive balance is found.
            count = Utils.CountRows("SdlGoodsOnHand", "WHERE ProductID=" + Utils.SQLSetIdStr(pProductID) + " AND StorageAreaID=" + Utils.SQLSetIdStr(pOldStorageAreaID));

            // A count of zero returns at once; a negative count matches neither branch and also
            // ends with false.
            if (count == 0)
            {
                //no product
                return false;
            }
            else if (count >= 1)
            {
                SdhProduct product = SdhProducts.GetProduct(pProductID);

                // The sales quantity applies only to non-bulk products; a bulk product is
                // multiplied by its bulk factor alone, as in GetUnitsAsDbBalance.
                if (product.SalesQuantity > 0 && !product.IsBulkProduct)
                {
                    pQuantity *= product.SalesQuantity;
                }

                // Bulk factor: measurement type 1 multiplies by 1000 and type 2 by 1,000,000, so
                // 1.5 of a type 2 bulk product becomes 1,500,000 in the stored scale.
                if (product.IsBulkProduct)
                {
                    if (product.MeasurementTypeID == 1)
                    {
                        pQuantity *= 1000;
                    }
                    else if (product.MeasurementTypeID == 2)
                    {
                        pQuantity *= 1000000;
                    }
                }

                // Takes from the oldest positive row until the quantity is used up. For example,
                // with 10 needed against rows holding 4 and 8, the first row gives all 4 and drops
                // to 0, leaving 6; the second gives 6 and keeps 2, and the loop ends. Each pass
                // asks again for the oldest row, so a row drained to 0 is passed over next time.
                while (pQuantity > 0)
                {
                    //use the first in item
                    int goodsId = GetFirstInGoodsID(pProductID, pOldStorageAreaID);

                    if (goodsId > 0)
                    {
                        // Read fresh from the row rather than taken from the lookup that selected
                        // it.
                        decimal goodsBalance = GetStockOnHandForGoodsID(goodsId);
                        decimal transferQty = 0;
                        // When the row holds exactly the quantity still needed, the else branch
                        // drains it to 0 and ends the loop.
                        if (goodsBalance < pQuantity)
                        {
                            pQuantity -= goodsBalance;
                            transferQty = goodsBalance;
                            goodsBalance = 0;
                        }
                        else
                        {
                            goodsBalance -= pQuantity;
                            transferQty = pQuantity;
                            pQuantity = 0;
                        }

                        // NumUnitsTransferred accumulates across transfers, with ISNULL letting a
                        // first transfer start from 0. TransferDateTime, TransferUserID and
                        // StockTransferID are overwritten with this transfer's values.
                        sql = "UPDATE SdlGoodsOnHand SET BalanceAvail=" + goodsBalance.ToString()
                              + ",TransferDateTime=@Date,TransferUserID=" + Utils.SQLSetIdStr(pUserID)
                              + ",NumUnitsTransferred=(ISNULL(NumUnitsTransferred, 0) + " + transferQty.ToString() + "),StockTransferID=" + Utils.SQLSetIdStr(pStockTransferID)
                              + " WHERE GoodsID=" + Utils.SQLSetIdStr(goodsId);

                        try
                        {
                            using (IDatabase dbInterface = DatabaseHandler.GetDatabaseHandler())
                            {
                                dbInterface.CreateCommand(sql);
                                dbInterface.AddParameter("@Date", DbType.DateTime, DateTime.Now, ParameterDirection.Input);
                                dbInterface.ExecuteNonQuery();
                            }
                            success = true;
                        }
                        catch (Exception e)
                        {
                            throw new Exception("Could not update Goods on Hand", e);
                        }

                        // Drawn per portion, so one transfer spread over three source rows creates
                        // three destination rows.
                        int lastGoodsId = SdlSequence.GetNextValue("SdlGoodsOnHand");

                        // The INSERT ... SELECT copies UnitPrice and OrderNumber from the source
                        // row by subquery, so the destination row keeps the cost and order of the
                        // stock it came from. NumUnitsReceived and BalanceAvail are both the
                        // portion moved. TaxPerc is the default tax's percentage rather than the
                        // source row's.
                        sql = "INSERT INTO SdlGoodsOnHand (GoodsID,ProductID,StorageAreaID,NumUnitsReceived,UnitPrice,TaxPerc,DateTimeReceived,ReceivingUserID,BalanceAvail,StockTransferID,OrderNumber) "
                              + "SELECT " + Utils.SQLSetIdStr(lastGoodsId) + "," + Utils.SQLSetIdStr(pProductID)
                              + "," + Utils.SQLSetIdStr(pStorageAreaID) + "," + transferQty.ToString() + ",(SELECT UnitPrice FROM SdlGoodsOnHand WHERE GoodsID=" + Utils.SQLSetIdStr(goodsId) + "),"
                              + SdhTaxes.GetTaxInfo(SdhTaxes.GetDefaultTaxID()).mPercentage + ",@Date," + Utils.SQLSetIdStr(pUserID) + "," + transferQty.ToString() + "," + Utils.SQLSetIdStr(pStockTransferID)
                              + ",(SELECT OrderNumber FROM SdlGoodsOnHand WHERE GoodsID=" + Utils.SQLSetIdStr(goodsId) + ")";

                        try
                        {
                            using (IDatabase dbInterface = DatabaseHandler.GetDatabaseHandler())
                            {
                                dbInterface.CreateCommand(sql);
                                dbInterface.AddParameter("@Date", DbType.DateTime, DateTime.Now, ParameterDirection.Input);
                                dbInterface.ExecuteNonQuery();
                            }
                            // Called with the destination area after every inserted portion and
                            // inside the same try, so a failure here is reported with the same
                            // message as a failed insert.
                            SdhProduct.ZeroGoodsOnHand(pProductID, pStorageAreaID);
                            success = true;
                        }
                        catch (Exception e)
                        {
                            throw new Exception("Could not update Goods on Hand", e);
                        }
                    }
                    else
                    {
                        // No row with a positive balance is left but quantity remains: the rest is
                        // not moved, and the method returns true if an earlier pass moved a
                        // portion, or false if none did.
                        return success;
                    }
                }
            }

            return success;
        }

        /// <summary>
        /// Loads one area's stock rows with GetStockProductsInStorageArea and fills their display
        /// fields through filterStockProducts. Rows without stock come back marked invisible rather
        /// than removed, so the count matches the query result. Any failure is rethrown wrapped.
        /// </summary>
        public static List<Structs.TransferProductTableDisplay> GetStockProductsInWebStorageArea(int pStorageAreaID)
        {
            List<Structs.TransferProductTableDisplay> filteredProducts = new List<Structs.TransferProductTableDisplay>();

            try
            {
                List<Structs.TransferProductTableDisplay> prods = GetStockProductsInStorageArea(pStorageAreaID);

                filterStockProducts(prods, out filteredProducts);
            }
            catch (Exception e)
            {
                throw new Exception("Could not get stock transfer products in storage area for web", e);
            }

            return filteredProducts;
        }

        /// <summary>
        /// Rewrites each row's stored balance into display units and text and appends it to
        /// pFilteredProducts, keeping input order and adding every row exactly once. A row is
        /// marked invisible when its balance is zero or less before conversion, or when neither the
        /// master nor the small-unit figure stays above zero after doStockProductFractionUnits. A
        /// row whose product is not in SdlCache is added with its display fields as they came in.
        /// </summary>
        private static void filterStockProducts(List<Structs.TransferProductTableDisplay> pProds, out List<Structs.TransferProductTableDisplay> pFilteredProducts)
        {
            pFilteredProducts = new List<Structs.TransferProductTableDisplay>();

            int productID = -1;
            decimal balance = 0, smallUnitsAvalable = 0;

            SdhProduct product = null, smallProduct = null;

            string measurementString = "";

            try
            {
                foreach (Structs.TransferProductTableDisplay prod in pProds)
                {
                    Structs.TransferProductTableDisplay p = prod;

                    productID = p.ProductID;
                    balance = p.BalanceAvail;

                    // Reset per row because doStockProductFractionUnits receives it by ref and the
                    // visibility test at the end reads it.
                    smallUnitsAvalable = 0;

                    if (balance <= 0)
                    {
                        p.Visible = false;
                        pFilteredProducts.Add(p);
                        continue;
                    }

                    product = SdlCache.GetProduct(productID);

                    if (product == null)
                    {
                        pFilteredProducts.Add(p);
                        continue;
                    }

                    // Cleared per row so a small-unit product from an earlier row is not carried
                    // over; it stays null when the product has no small-unit product.
                    smallProduct = null;
                    if (product.SmallUnitsProductID > 0)
                    {
                        smallProduct = SdlCache.GetProduct(product.SmallUnitsProductID);
                    }
                    p.SmallUnitsProductID = product.SmallUnitsProductID;

                    // Measurement type 2 is shown by weight. A bulk product is divided by
                    // 1,000,000 and labelled KG, so 2,500,000 shows as 2.5 x KG. A non-bulk
                    // product with a negative SalesQuantity keeps the raw figure with an mg label.
                    // Otherwise the ProductWeights entry whose AmountInMG equals SalesQuantity
                    // sets the label and the divisor; an entry of 500 turns 1500 into 3.
                    if (product.MeasurementTypeID == 2)
                    {
                        if (product.IsBulkProduct)
                        {
                            balance = balance / 1000000;
                            measurementString = "KG";
                        }
                        else
                        {
                            if (product.SalesQuantity < 0)
                            {
                                measurementString = "Bulk Weight (mg)";
                            }
                            else
                            {
                                foreach (ProductWeight pw in SdlCache.ProductWeights)
                                {
                                    if (product.SalesQuantity == pw.AmountInMG)
                                    {
                                        balance = balance / product.SalesQuantity;
                                        measurementString = pw.Name;
                                        break;
                                    }
                                }
                            }
                        }

                        //set unitstotransfer
                        p.UnitsToTransfer = 0;
                        // Holds the balance in display units before the fraction split below,
                        // while UnitsToTransfer starts at 0.
                        p.UnitsToTransferTag = balance;

                        // All three arguments are passed by ref, so the balance, the small-unit
                        // amount and the small product used for the text below are whatever this
                        // call leaves.
                        SdlCache.doStockProductFractionUnits(product, ref balance, ref smallUnitsAvalable, ref smallProduct);

                        p.MasterUnitsOnHandDisplay = balance.ToString("0.####") + " x " + measurementString;
                        p.MasterUnitsOnHand = balance;

                        // The small-unit fields are only filled when a small-unit product exists
                        // and a positive amount remains; otherwise they keep their incoming
                        // values.
                        if (smallProduct != null && smallUnitsAvalable > 0)
                        {
                            measurementString = SdlCache.GetProductMeasurementString(smallProduct);

                            p.SmallUnitsAvalableDisplay = smallUnitsAvalable.ToString("0.####") + " x " + measurementString;
                            p.SmallUnitsAvalable = smallUnitsAvalable;
                        }
                    }
                    else if (product.MeasurementTypeID == 1)
                    {
                        if (product.IsBulkProduct)
                        {
                            balance = balance / 1000;
                            measurementString = "Litre";
                        }
                        else
                        {
                            if (product.SalesQuantity < 0)
                            {
                                measurementString = "Bulk Volume (ml)";
                            }
                            else
                            {
                                foreach (ProductVolume pv in SdlCache.ProductVolumes)
                                {
                                    if (product.SalesQuantity == pv.AmountInML)
                                    {
                                        balance = balance / product.SalesQuantity;
                                        measurementString = pv.Name;
                                        break;
                                    }
                                }
                            }
                        }

                        p.UnitsToTransfer = 0;
                        p.UnitsToTransferTag = balance;

                        SdlCache.doStockProductFractionUnits(product, ref balance, ref smallUnitsAvalable, ref smallProduct);

                        p.MasterUnitsOnHandDisplay = balance.ToString("0.####") + " x " + measurementString;
                        p.MasterUnitsOnHand = balance;

                        if (smallProduct != null && smallUnitsAvalable > 0)
                        {
                            measurementString = SdlCache.GetProductMeasurementString(smallProduct);

                            p.SmallUnitsAvalableDisplay = smallUnitsAvalable.ToString("0.####") + " x " + measurementString;
                            p.SmallUnitsAvalable = smallUnitsAvalable;
                        }
                    }
                    else
                    {
                        p.UnitsToTransfer = 0;
                        p.UnitsToTransferTag = Convert.ToInt32(balance);

                        SdlCache.doStockProductFractionUnits(product, ref balance, ref smallUnitsAvalable, ref smallProduct);

                        p.MasterUnitsOnHandDisplay = balance.ToString("0.####");
                        p.MasterUnitsOnHand = Convert.ToInt32(balance.ToString("0.####"));
                    }

                    // Tested on the values after the fraction split, so a row that came in with
                    // stock can still end up hidden.
                    if (balance <= 0 && smallUnitsAvalable <= 0)
                    {
                        p.Visible = false;
                        pFilteredProducts.Add(p);
                        continue;
                    }

                    pFilteredProducts.Add(p);
                }
            }
            catch (Exception e)
            {
                Utils.WriteLog(e, Utils.LogType.Error);
                throw new Exception("Could not filter stock transfer products in storage area for web", e);
            }
        }

        /// <summary>
        /// Returns one display row per stock product held in the area with a positive total balance
        /// there, ordered by product name. Accommodation products, conference products and
        /// non-stock items are left out. The display fields are zeroed here for filterStockProducts
        /// to fill. Errors are logged and rethrown wrapped.
        /// </summary>
        public static List<Structs.TransferProductTableDisplay> GetStockProductsInStorageArea(int pStorageAreaID)
        {
            List<Structs.TransferProductTableDisplay> prods = new List<Structs.TransferProductTableDisplay>();

            try
            {
                // Within each storage area, RANK over DateTimeReceived descending gives 1 to the
                // product's most recently received row or rows, ties included. Summing those
                // across all areas fills CurrentBalanceInAllStorageAreas; newest rows of 5 in one
                // area and 7 in another give 12, whatever older rows still hold.
                string sqlRank = ",(SELECT SUM(SAs.BalanceAvail) FROM ( "
                                 + "\t\tSELECT goh.StorageAreaID, goh.BalanceAvail, goh.DateTimeReceived, Rank() "
                                 + "\t\t\tOVER(Partition BY StorageAreaID ORDER BY DateTimeReceived DESC) AS Rank "
                                 + "\t\tFROM SdlGoodsOnHand as goh "
                                 + "\t\tWHERE goh.ProductID=SdlProducts.ProductID ) AS SAs WHERE Rank <= 1)";

                // Correlated on the outer row, this sums all balances of the product in that row's
                // area. It is selected as a column and also used in WHERE to drop products whose
                // area total is zero or negative.
                string grandTotalBalance = "(SELECT Sum(G.BalanceAvail) FROM SdlGoodsOnHand AS G WHERE G.ProductID=SdlProducts.ProductID AND G.StorageAreaID=SdlGoodsOnHand.StorageAreaID)";
                // DISTINCT collapses the product's many goods rows in the area into one, since
                // every selected expression is the same for them.
                string sql = "SELECT DISTINCT " + " SdlGoodsOnHand.ProductID" + ", SdlGoodsOnHand.StorageAreaID" + ", SdlProducts.Name," + grandTotalBalance + sqlRank + " FROM SdlGoodsOnHand INNER JOIN SdlProducts ON SdlGoodsOnHand.ProductID = SdlProducts.ProductID WHERE " + grandTotalBalance + " > 0 AND SdlGoodsOnHand.StorageAreaID=" + Utils.SQLSetIdStr(pStorageAreaID) + " ORDER BY SdlProducts.Name";

                using (IDatabase dbInterface = DatabaseHandler.GetDatabaseHandler())
                {
                    dbInterface.CreateCommand(sql);

                    using (System.Data.Common.DbDataReader dbReader = dbInterface.ExecuteReader())
                    {
                        while (dbReader.Read())
                        {
                            Structs.TransferProductTableDisplay row = new Structs.TransferProductTableDisplay();
                            Structs.TransferProductStruct s = new Structs.TransferProductStruct();

                            // Columns are read by position: 0 is the product, 1 the area, 3 the
                            // area total and 4 the newest-rows sum. The name in column 2 is not
                            // read; the cached product's name is used instead.
                            s.ProductID = Utils.SQLObjectGetId(dbReader[0]);
                            s.StorageAreaID = Utils.SQLObjectGetId(dbReader[1]);
                            s.BalanceAvail = Utils.SQLObjectGetId(dbReader[3]);
                            s.CurrentBalanceInAllStorageAreas = Utils.SQLObjectGetId(dbReader[4]);

                            // Repeats the SQL area and balance filters on the values as read.
                            if (s.StorageAreaID != pStorageAreaID)
                            {
                                //not in selected storage area, ignore this product
                                continue;
                            }

                            if (s.BalanceAvail <= 0)
                            {
                                //product is not in stock
                                continue;
                            }

                            SdhProduct prod = SdlCache.GetProduct(s.ProductID);

                            // Only stock items that are neither accommodation nor conference
                            // products become rows.
                            if (prod.IsStockItem && !SdlCache.IsAccommodation(prod.ProductID) && !SdlCache.IsConference(prod.ProductID))
                            {
                                row.StorageAreaID = s.StorageAreaID;
                                row.BalanceAvail = s.BalanceAvail;
                                row.CurrentBalanceInAllStorageAreas = s.CurrentBalanceInAllStorageAreas;
                                row.ProductName = prod.Name;
                                row.ProductDescription = prod.Description;
                                row.ProductID = prod.ProductID;
                                row.CostPricePerUnit = 0;
                                row.TotalCost = 0;

                                row.CategoryIDs = new List<string>();
                                row.SubCategoryIDs = new List<string>();


                                // Both lists always hold five entries in a fixed order: categories
                                // start with the product type ID and then categories 2 to 5, and
                                // subcategories run from 1 to 5.
                                row.CategoryIDs.Add(prod.ProductTypeID.ToString());
                                row.CategoryIDs.Add(prod.CategoryID2.ToString());
                                row.CategoryIDs.Add(prod.CategoryID3.ToString());
                                row.CategoryIDs.Add(prod.CategoryID4.ToString());
                                row.CategoryIDs.Add(prod.CategoryID5.ToString());

                                row.SubCategoryIDs.Add(prod.SubCategoryID.ToString());
                                row.SubCategoryIDs.Add(prod.SubCategoryID2.ToString());
                                row.SubCategoryIDs.Add(prod.SubCategoryID3.ToString());
                                row.SubCategoryIDs.Add(prod.SubCategoryID4.ToString());
                                row.SubCategoryIDs.Add(prod.SubCategoryID5.ToString());

                                row.IsBulkProduct = prod.IsBulkProduct;
                                row.SalesQty = prod.SalesQuantity;
                                row.MeasurementTypeID = prod.MeasurementTypeID.ToString();
                                row.UnitsToTransfer = 0;

                                row.MasterUnitsOnHandDisplay = "0";
                                row.MasterUnitsOnHand = 0;
                                row.SmallUnitsAvalableDisplay = "0";
                                row.SmallUnitsAvalable = 0;
                                row.MasterUnitsToTransfer = 0;
                                row.SmallerUnitsToTransfer = 0;
                                // -1 until filterStockProducts copies in the product's
                                // SmallUnitsProductID.
                                row.SmallUnitsProductID = -1;

                                row.Visible = true;

                                prods.Add(row);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Utils.WriteLog(e, Utils.LogType.Error);
                throw new Exception("Could not get stock transfer products in storage area", e);
            }

            return prods;
        }

        /// <summary>
        /// Saves each transfer through SaveStockTransferInfo and builds a message listing the
        /// successful ones grouped by source area, logging one activity per source area. Failed
        /// transfers are left out without notice, and when none succeed the result is an empty
        /// string. Errors thrown while building labels or logging are rethrown wrapped.
        /// </summary>
        public static string SaveStockTransferInfoList(List<Structs.StockTransferInfo> pTransferInfo, int pToStorageAreaID, DateTime pEffectiveDate, int pActiveUserID)
        {
            string outMessage = "";
            StringBuilder productNames = new StringBuilder();
            Dictionary<int, string> productsTransferFrom = new Dictionary<int, string>();
            string storageAreaName = SdlCache.GetStorageAreaName(pToStorageAreaID);            

            // Rebuilt from its date and time parts, which drops ticks below a millisecond and
            // gives the value an unspecified DateTimeKind; it is only used in the activity text.
            DateTime stDate = new DateTime(pEffectiveDate.Date.Year, pEffectiveDate.Date.Month, pEffectiveDate.Date.Day, pEffectiveDate.Hour, pEffectiveDate.Minute, pEffectiveDate.Second, pEffectiveDate.Millisecond);            

            try
            {
                foreach (Structs.StockTransferInfo transferInfo in pTransferInfo)
                {
                    if (SaveStockTransferInfo(transferInfo))
                    {
                        SdhProduct product = SdlCache.GetProduct(transferInfo.ProductID);
                        string unitsStr = "";
                        // Bulk products are labelled in Litre or KG by measurement type and all
                        // others in units; a bulk product of any other measurement type gets an
                        // empty label that is still added to its group.
                        if (product.IsBulkProduct)
                        {
                            if (product.MeasurementTypeID == 1)
                            {
                                unitsStr = product.Name + " (" + transferInfo.Units.ToString("0.####") + " Litre)";
                            }
                            else if (product.MeasurementTypeID == 2)
                            {
                                unitsStr = product.Name + " (" + transferInfo.Units.ToString("0.####") + " KG)";
                            }
                        }
                        else
                        {
                            unitsStr = product.Name + " (" + transferInfo.Units.ToString("0.####") + " units)";
                        }

                        // Lines for the same source area are joined with newlines under one key,
                        // so each area is logged once however many products left it.
                        if (productsTransferFrom.ContainsKey(transferInfo.FromStorageAreaID))
                        {
                            productsTransferFrom[transferInfo.FromStorageAreaID] = productsTransferFrom[transferInfo.FromStorageAreaID] + "\n" + unitsStr;
                        }
                        else
                        {
                            productsTransferFrom.Add(transferInfo.FromStorageAreaID, unitsStr);
                        }
                    }
                }

                foreach (var infoKvp in productsTransferFrom)
                {
                    string fromStorageName = SdlCache.GetStorageAreaName(infoKvp.Key);

                    productNames.AppendLine();
                    productNames.AppendLine(fromStorageName + ":");
                    productNames.AppendLine(infoKvp.Value);

                    SdlActivityLog.AddActivity("User transferred products from " + fromStorageName + " to " + storageAreaName + " on " + stDate.ToString(), Enums.ActivityCategory.Stock, -1, pActiveUserID);
                }
            }
            catch (Exception e)
            {
                throw new Exception("Could not get save stock transfer list", e);
            }

            if (productNames.Length > 0)
            {
                // The grouped area names and product lines sit between a fixed heading and the
                // destination name, and each group starts with a blank line from AppendLine.
                outMessage = "The following products have been transferred from\n" + productNames.ToString() + "\n to " + storageAreaName;
            }

            return outMessage;
        }

        /// <summary>
        /// Inserts a SdlStockTransfer row under a new sequence ID and, when exactly one row was
        /// written, calls TransferProduct with that ID so the goods rows it changes and adds are
        /// tagged with it. Units are stored as given, in user units; getStockMovementForPeriod
        /// later converts them with GetUnitsAsDbBalance. The result reflects the insert only:
        /// TransferProduct's return value is not used, and any exception from either step is caught
        /// and returned as false.
        /// </summary>
        public static bool SaveStockTransferInfo(Structs.StockTransferInfo pStockTransferInfo)
        {
            bool success = false;

            int ID = SdlSequence.GetNextValue("SdlStockTransfer");

            string sql = "INSERT INTO SdlStockTransfer(StockTransferID,TransferDate,FromStorageAreaID,ToStorageAreaID,ProductID,Units,UserID) VALUES(" + ID + ",@Date," + pStockTransferInfo.FromStorageAreaID.ToString()
                         + "," + pStockTransferInfo.ToStorageAreaID.ToString() + "," + pStockTransferInfo.ProductID.ToString() + "," + pStockTransferInfo.Units.ToString() + "," + pStockTransferInfo.UserID.ToString() + ")";

            try
            {
                using (IDatabase dbInterface = DatabaseHandler.GetDatabaseHandler())
                {
                    dbInterface.CreateCommand(sql);
                    dbInterface.AddParameter("@Date", DbType.DateTime, pStockTransferInfo.TransferDate, ParameterDirection.Input);
                    // Exactly one affected row counts as success; any other count skips the
                    // transfer and returns false.
                    if (dbInterface.ExecuteNonQuery() == 1)
                    {
                        success = true;
                    }
                }

                //transfer products
                if (success)
                {
                    TransferProduct(pStockTransferInfo.ProductID, pStockTransferInfo.ToStorageAreaID, pStockTransferInfo.Units, pStockTransferInfo.UserID, pStockTransferInfo.FromStorageAreaID, ID);
                }
            }
            catch (Exception)
            {
                success = false;
            }

            return success;
        }

        /// <summary>
        /// Returns the plain average UnitPrice over every goods row of the product in all storage
        /// areas. The average is not weighted by quantity and includes drained rows, so rows priced
        /// 10, 10 and 16 give 12. A negative ID or no rows give 0, and query errors are rethrown
        /// wrapped.
        /// </summary>
        public static double GetUnitPrice(int pProductID)
        {
            if (pProductID < 0)
            {
                return 0;
            }

            double unitPrice = 0;

            string sql = "";

            sql = "SELECT UnitPrice FROM SdlGoodsOnHand WHERE ProductID=" + pProductID.ToString();

            try
            {
                using (IDatabase dbInterface = DatabaseHandler.GetDatabaseHandler())
                {
                    dbInterface.CreateCommand(sql);

                    using (System.Data.Common.DbDataReader dbReader = dbInterface.ExecuteReader())
                    {
                        int count = 0;
                        while (dbReader.Read())
                        {
                            unitPrice += Utils.SQLGetDouble(dbReader[0]);
                            count++;
                        }
                        if (count > 0)
                        {
                            // Dividing only when rows were read leaves 0 for no rows instead of
                            // dividing by zero.
                            unitPrice = unitPrice / count;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception("Could not get product unit price", e);
            }

            return unitPrice;
        }

        /// <summary>
        /// Same averaging as GetUnitPrice applied to TaxPerc, so rows of 15, 15 and 0 give 10.
        /// </summary>
        public static double GetTaxPerc(int pProductID)
        {
            if (pProductID < 0)
            {
                return 0;
            }

            double taxPerc = 0;

            string sql = "";

            sql = "SELECT TaxPerc FROM SdlGoodsOnHand WHERE ProductID=" + pProductID.ToString();

            try
            {
                using (IDatabase dbInterface = DatabaseHandler.GetDatabaseHandler())
                {
                    dbInterface.CreateCommand(sql);

                    using (System.Data.Common.DbDataReader dbReader = dbInterface.ExecuteReader())
                    {
                        int count = 0;
                        while (dbReader.Read())
                        {
                            taxPerc += Utils.SQLGetDouble(dbReader[0]);
                            count++;
                        }

                        if (count > 0)
                        {
                            taxPerc = taxPerc / count;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception("Could not get product tax", e);
            }

            return taxPerc;
        }

        /// <summary>
        /// Turns a purchase order into received stock. An empty list returns false before anything
        /// is written. Otherwise Save runs first, then the order totals are copied, the purchase
        /// order is removed and an activity is logged. Only Save is transactional, and a throw from
        /// it stops the later steps. Any failure is rethrown wrapped, and true is returned once all
        /// steps have run.
        /// </summary>
        public static bool SaveGoodsOnHandOnGRVConvert(List<GoodsOnHand> pData, string pOrderNumber, int pActiveUserID)
        {
            if (pData.Count <= 0)
            {
                return false;
            }

            try
            {
                Save(0, pData);

                updateOrderTotals(pOrderNumber);

                //now delete the original po
                PurchaseOrderDetails.RemovePurchaseOrder(pOrderNumber);
                
                SdlActivityLog.AddActivity("User Converted Purchase Order '" + pOrderNumber + "' to a Goods Received.", Enums.ActivityCategory.Stock, -1, pActiveUserID);
            }
            catch (Exception e)
            {
                throw new Exception("Could not save goods on hand products", e);
            }

            return true;
        }

        /// <summary>
        /// Reads TotalAmount and TotalTax from the first matching SdlPurchaseOrderHeader row and
        /// passes them to GoodsReceivedHeader.UpdateOrderTotals, passing zeros when no row matches.
        /// It is called before RemovePurchaseOrder, so the header is read first.
        /// </summary>
        private static bool updateOrderTotals(string pOrderNumber)
        {
            double totalAmount = 0, totalTax = 0;

            string sql = "SELECT TotalAmount, TotalTax FROM SdlPurchaseOrderHeader WHERE OrderNumber=" + Utils.SQLString(pOrderNumber);

            using (IDatabase dbInterface = DatabaseHandler.GetDatabaseHandler())
            {
                dbInterface.CreateCommand(sql);

                using (System.Data.Common.DbDataReader dbReader = dbInterface.ExecuteReader())
                {
                    while (dbReader.Read())
                    {
                        totalAmount = Utils.SQLGetDouble(dbReader[0]);
                        totalTax = Utils.SQLGetDouble(dbReader[1]);

                        // Only the first row is used.
                        break;
                    }
                }
            }


            return GoodsReceived.GoodsReceivedHeader.UpdateOrderTotals(pOrderNumber, totalAmount, totalTax);
        }

        /// <summary>
        /// Returns {balance in stored units, average unit cost} for the product in the area at
        /// pForDate. A product or area ID of zero or less, or a date of DateTime.MinValue, returns
        /// {0, 0} without a query. The balance starts from the nearest stock take before or after
        /// the date and is moved by getStockMovementForPeriod; with no stock take it comes from
        /// current stock or goods received. A positive pIgnoreScheduleID excludes that schedule's
        /// stock takes and selects the goods-received path.
        /// </summary>
        public static decimal[] GetStockOnHandForProductForDate(int pProductID, int pStorageAreaID, DateTime pForDate, int pIgnoreScheduleID = -1)
        {
            if (pProductID <= 0)
            {
                return new decimal[2];
            }
            if (pStorageAreaID <= 0)
            {
                return new decimal[2];
            }
            if (pForDate == DateTime.MinValue)
            {
                return new decimal[2];
            }

            string dbString;
            decimal mBalance = default(decimal);
            decimal mOut = default(decimal);
            decimal mCostAmount = default(decimal);

            decimal mStockTakeBalance = 0;
            DateTime mStockTakeDate = DateTime.MinValue;
            decimal mNextStockTakeBalance = 0;
            DateTime mNextStockTakeDate = DateTime.MinValue;

            decimal mStockMovement = 0;
            bool doAdd = true;

            // get product type so we can check units
            SdhProduct product = SdhProducts.GetProduct(pProductID);
            decimal mCostPrice;
            decimal mAverageCost;

            try
            {
                // Latest stock take at or before pForDate, optionally leaving out the ignored
                // schedule.
                dbString = "SELECT TOP 1 UnitsRecorded,StockTakeDateTime FROM SdlStockTake WHERE StockTakeDateTime<=@DayEndDate AND StorageAreaID="
                            + pStorageAreaID.ToString() + " AND ProductID=" + pProductID.ToString() + (pIgnoreScheduleID > 0 ? " AND ScheduleID<>" + pIgnoreScheduleID.ToString() : "") + " ORDER BY StockTakeDateTime DESC";

                using (IDatabase dbInterface = DatabaseHandler.GetDatabaseHandler())
                {
                    dbInterface.CreateCommand(dbString);
                    dbInterface.AddParameter("@DayEndDate", System.Data.DbType.DateTime, pForDate, System.Data.ParameterDirection.Input);

                    using (System.Data.Common.DbDataReader dbReader = dbInterface.ExecuteReader())
                    {
                        if (dbReader.Read())
                        {
                            mStockTakeBalance = dbInterface.SQLGetDecimal(dbReader, 0);
                            mStockTakeDate = dbInterface.SQLGetDateTime(dbReader, 1);
                        }
                    }
                }

                // Compared by calendar day, so when the earlier stock take fell on the same day,
                // even at another time, no later one is looked up. When none was found, the date
                // stays DateTime.MinValue and the later lookup normally runs.
                if (mStockTakeDate.Date != pForDate.Date)
                {
                    // >= with ASC order picks the nearest stock take on or after the date.
                    dbString = "SELECT TOP 1 UnitsRecorded,StockTakeDateTime FROM SdlStockTake WHERE StockTakeDateTime>=@DayEndDate AND StorageAreaID="
                                + pStorageAreaID.ToString() + " AND ProductID=" + pProductID.ToString() + (pIgnoreScheduleID > 0 ? " AND ScheduleID<>" + pIgnoreScheduleID.ToString() : "") + " ORDER BY StockTakeDateTime ASC";

                    using (IDatabase dbInterface = DatabaseHandler.GetDatabaseHandler())
                    {
                        dbInterface.CreateCommand(dbString);
                        dbInterface.AddParameter("@DayEndDate", System.Data.DbType.DateTime, pForDate, System.Data.ParameterDirection.Input);

                        using (System.Data.Common.DbDataReader dbReader = dbInterface.ExecuteReader())
                        {
                            if (dbReader.Read())
                            {
                                mNextStockTakeBalance = dbInterface.SQLGetDecimal(dbReader, 0);
                                mNextStockTakeDate = dbInterface.SQLGetDateTime(dbReader, 1);
                            }
                        }
                    }
                }

                // No stock take on either side. With a schedule to ignore, the base is the most
                // recent goods-received line up to pForDate, and the movement runs from the start
                // of records to just before pForDate without GRVs. A zero base uses the movement
                // as the balance; otherwise the movement's absolute value is subtracted, so a base
                // of 50 with a movement of +20 or -20 gives 30 either way.
                if (mStockTakeDate == DateTime.MinValue && mNextStockTakeDate == DateTime.MinValue)
                {
                    decimal fillbalance = 0;
                    if (pIgnoreScheduleID > 0)
                    {
                        fillbalance = getSumGRVforProduct(pProductID, pStorageAreaID, pForDate);
                        mStockMovement = GetStockMovementForPeriod(pProductID, pStorageAreaID, DateTime.MinValue, pForDate.AddSeconds(-1), true);
                        if (fillbalance == 0)
                        {
                            mBalance = fillbalance + mStockMovement;
                        }
                        else
                        {
                            mBalance = fillbalance - Math.Abs(mStockMovement);
                        }
                    }
                    else
                    {
                        // Without a schedule to ignore, the base is the current balance and the
                        // movement runs from pForDate to now, GRVs included.
                        fillbalance = getGoodsOnHandForProduct(pProductID, pStorageAreaID);
                        mStockMovement = GetStockMovementForPeriod(pProductID, pStorageAreaID, pForDate, DateTime.Now, false);

                        // Current stock less the net movement since pForDate.
                        if (pForDate <= DateTime.Now)
                        {
                            // Example: 100 on hand now and a net inflow of 30 since pForDate gives
                            // 70 at that date.
                            mBalance = fillbalance - mStockMovement;
                        }
                        else
                        {
                            mBalance = fillbalance + mStockMovement;
                        }
                    }
                }
                else if (mStockTakeDate == pForDate || mNextStockTakeDate == pForDate)
                {
                    mBalance = mStockTakeDate == pForDate ? mStockTakeBalance : mNextStockTakeBalance;
                }
                else
                {
                    // With stock takes on both sides the nearer one is used, and equal distances
                    // go to the later one. For example, 3 days after the earlier one and 5 days
                    // before the later one adds forward from the earlier one.
                    if (mStockTakeDate != DateTime.MinValue && mNextStockTakeDate != DateTime.MinValue)
                    {
                        if ((pForDate - mStockTakeDate).TotalDays < (mNextStockTakeDate - pForDate).TotalDays)
                        {
                            doAdd = true;
                        }
                        else
                        {
                            doAdd = false;
                        }
                    }
                    else if (mStockTakeDate != DateTime.MinValue)
                    {
                        // Only an earlier stock take, including one on the same day at another
                        // time, for which the later lookup was skipped.
                        doAdd = true;
                    }
                    else if (mNextStockTakeDate != DateTime.MinValue)
                    {
                        doAdd = false;
                    }

                    if (doAdd)
                    {
                        // Counts forward from the earlier stock take: 40 counted and a net outflow
                        // of 12 since then gives 28.
                        mStockMovement = GetStockMovementForPeriod(pProductID, pStorageAreaID, mStockTakeDate, pForDate, false);
                        mBalance = mStockTakeBalance + mStockMovement;
                    }
                    else
                    {
                        mStockMovement = GetStockMovementForPeriod(pProductID, pStorageAreaID, pForDate, mNextStockTakeDate, false);
                        // Rolls back from the later stock take, which this branch always has.
                        // Example: a later stock take of 40 with 15 net inflow since pForDate
                        // gives 40 - 15 = 25.
                        mBalance = mNextStockTakeBalance - mStockMovement;
                    }
                }

                // Cost is only worked out for a positive balance that SdlCache.IsZero does not
                // treat as zero; otherwise the second element stays 0.
                if (mBalance > 0 && !SdlCache.IsZero(mBalance))
                {
                    if (mNextStockTakeDate != DateTime.MinValue)
                    {
                        // Movement cost between pForDate and the later stock take is tried first,
                        // then cost between the earlier stock take and pForDate; a total of zero
                        // or less falls through to the next source.
                        mCostAmount = GetStockMovementTotalCostForPeriod(pProductID, pStorageAreaID, pForDate, mNextStockTakeDate, false);
                    }

                    if (mCostAmount <= 0 && mStockTakeDate != DateTime.MinValue)
                    {
                        mCostAmount = GetStockMovementTotalCostForPeriod(pProductID, pStorageAreaID, mStockTakeDate, pForDate, false);
                    }

                    // With no positive movement cost, the average cost of the goods rows now in
                    // the area is used. Otherwise the movement cost is spread over the balance, so
                    // 120 over 30 units gives 4.
                    if (mCostAmount <= 0)
                    {
                        GetCostPricesForProductInStorageArea(product, pStorageAreaID, out mCostPrice, out mAverageCost);
                        mOut = mAverageCost;
                    }
                    else
                    {
                        mOut = mCostAmount / mBalance;
                    }
                }
            }
            catch (Exception e)
            {
                Utils.WriteLog(e, Utils.LogType.Error);
                throw new Exception("Could not calculate stock on hand for date", e);
            }

            return new decimal[] { mBalance, mOut };
        }

        /// <summary>
        /// Returns the net quantity (received minus returned, rounded to two decimals) of the
        /// single most recent goods-received detail line for the product on or before pForDate,
        /// optionally in one storage area. Only the first row of the descending result is read, so
        /// older lines are not added; no rows gives 0.
        /// </summary>
        private static decimal getSumGRVforProduct(int pProductID, int pStorageAreaID, DateTime pForDate)
        {
            decimal mOut = default(decimal);

            string pDbString = "SELECT CONVERT(DECIMAL(18, 2), (D.TotUnitsReceived - D.NumUnitsReturned)), H.DateTimeReceived FROM SdlGoodsReceivedDetail D INNER JOIN SdlGoodsReceivedHeader H ON H.DateTimeReceived >= @FromDate AND H.DateTimeReceived <= @ToDate AND H.OrderNumber = D.OrderNumber AND D.ProductID = @ProductID" + (pStorageAreaID > 0 ? " AND H.StorageAreaID = @StorageAreaID" : "") + " ORDER BY H.DateTimeReceived DESC";

            using (IDatabase dbInterface = DatabaseHandler.GetDatabaseHandler())
            {
                dbInterface.CreateCommand(pDbString);
                // SqlDateTime.MinValue is used as the open lower bound because DateTime.MinValue
                // is below the range of the SQL Server datetime type.
                dbInterface.AddParameter("@FromDate", System.Data.DbType.DateTime, System.Data.SqlTypes.SqlDateTime.MinValue, System.Data.ParameterDirection.Input);
                dbInterface.AddParameter("@ToDate", System.Data.DbType.DateTime, pForDate, System.Data.ParameterDirection.Input);
                dbInterface.AddParameter("@ProductID", System.Data.DbType.Int32, pProductID, System.Data.ParameterDirection.Input);
                if (pStorageAreaID > 0)
                {
                    dbInterface.AddParameter("@StorageAreaID", System.Data.DbType.Int32, pStorageAreaID, System.Data.ParameterDirection.Input);
                }
                using (System.Data.Common.DbDataReader dbReader = dbInterface.ExecuteReader())
                {
                    if (dbReader.HasRows)
                    {
                        if (dbReader.Read())
                        {
                            // Only one row is ever read, so the result is that row's value.
                            mOut = mOut + dbInterface.SQLGetDecimal(dbReader, 0);
                        }
                    }
                }
            }
            return mOut;
        }

        /// <summary>
        /// Checks every product in every area for net unit movement in the period; movements that
        /// cancel out, such as 5 in and 5 out, read as no movement.
        /// </summary>
        public static bool IsStockMovementForPeriod(DateTime pFromDate, DateTime pToDate, bool pExcludeGRVs = false)
        {
            return (getStockMovementForPeriod(-1, -1, pFromDate, pToDate, pExcludeGRVs)[0] != 0);
        }

        /// <summary>
        /// Unit half of getStockMovementForPeriod's result; calling this and
        /// GetStockMovementTotalCostForPeriod for the same period runs the whole query batch twice.
        /// </summary>
        public static decimal GetStockMovementForPeriod(int pProductID, int pStorageAreaID, DateTime pFromDate, DateTime pToDate, bool pExcludeGRVs = false)
        {
            return getStockMovementForPeriod(pProductID, pStorageAreaID, pFromDate, pToDate, pExcludeGRVs)[0];
        }

        /// <summary>
        /// Cost half of getStockMovementForPeriod's result: inflow costs less the absolute sum of
        /// outflow costs.
        /// </summary>
        public static decimal GetStockMovementTotalCostForPeriod(int pProductID, int pStorageAreaID, DateTime pFromDate, DateTime pToDate, bool pExcludeGRVs = false)
        {
            return getStockMovementForPeriod(pProductID, pStorageAreaID, pFromDate, pToDate, pExcludeGRVs)[1];
        }
        
        /// <summary>
        /// Returns {net units, net cost} for the period; a product or area ID of zero or less means
        /// all of them. One batch of ten SELECTs is read in order: recipe sales of the product and
        /// of its small-unit product, cancelled recipe sales booked as stock loss for both, then
        /// direct sales, small-unit sales, stock loss, issued stock, transfers out and transfers
        /// in. Goods received come from a second query unless pExcludeGRVs is set. Result sets are
        /// matched by position only, so the SELECTs and the reading code must stay in the same
        /// order.
        /// </summary>
        private static decimal[] getStockMovementForPeriod(int pProductID, int pStorageAreaID, DateTime pFromDate, DateTime pToDate, bool pExcludeGRVs)
        {
            decimal mOut = 0;
            decimal mCost = 0;

            try
            {
                string pDbString;

                decimal mSoldUnits = default(decimal);
                decimal mRecipeSoldUnits = default(decimal);
                decimal mStockLossUnits = default(decimal);
                decimal mRecipeStockLossUnits = default(decimal);
                decimal mIssuedUnits = default(decimal);
                decimal mTransferFromUnits = default(decimal);
                decimal mTransferToUnits = default(decimal);
                decimal mGrvs = default(decimal);

                decimal mSoldCost = default(decimal);
                decimal mStockLossCost = default(decimal);
                decimal mIssuedCost = default(decimal);
                decimal mTransferFromCost = default(decimal);
                decimal mTransferToCost = default(decimal);
                decimal mGrvCosts = default(decimal);

                SdhProduct product = null;
                // Factor that turns user units of this product into the stored scale: 1000 or
                // 1,000,000 for bulk measurement types 1 and 2, otherwise its SalesQuantity. It
                // stays 0 when no product is given or found.
                decimal smallUnitSalesQty = 0;

                if (pProductID > 0)
                {
                    product = SdhProducts.GetProduct(pProductID);
                    if (product != null && product.ProductID > 0)
                    {
                        smallUnitSalesQty = 0;

                        if (product.IsBulkProduct)
                        {
                            if (product.MeasurementTypeID == 1)
                            {
                                smallUnitSalesQty = 1000;
                            }
                            else if (product.MeasurementTypeID == 2)
                            {
                                smallUnitSalesQty = 1000000;
                            }
                        }
                        else
                        {
                            smallUnitSalesQty = product.SalesQuantity;
                        }
                    }
                }

                // Sales, issues, losses and transfers count when they fall after @FromDate and up
                // to and including @ToDate, while the goods-received query also includes @FromDate
                // itself. Only stock-updated, uncancelled transactions with a POS tab count as
                // sales. Cancelled recipe sales count only when a matching SdlStockLoss row
                // exists.
                pDbString = " SELECT SdTransactions.ProductID,SdTransactions.DateCreated,ISNULL(CONVERT(DECIMAL(18, 2), SUM(SdTransactions.Quantity)), 0) AS SoldUnits,SUM(ISNULL(SdTransactions.CostPrice, 0)) AS CostPrice FROM SdTransactions WHERE SdTransactions.TransactionID IN ( " +
                                    "(SELECT TransactionID FROM SdTransactions WHERE SdTransactions.StockUpdated = " + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + " " +
                                    "AND SdTransactions.PosTabID IS NOT NULL " +
                                    "AND SdTransactions.DateCreated > @FromDate " +
                                    "AND SdTransactions.DateCreated <= @ToDate " +
                                    "AND SdTransactions.Cancel_TransactionID IS NULL " +
                                    "AND SdTransactions.ProductID IN (" +
                                    "SELECT RP.ProductID FROM SdlProducts RP WHERE RP.IsRecipe=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) +
                                    (pProductID > 0 ? " AND RP.ProductID IN (SELECT RPQ.RecipeID FROM SdlRecipeProductsQty RPQ WHERE RPQ.ProductID=@ProductID)" : "")
                                    + ")" +
                                    (pStorageAreaID > 0 ? " AND SdTransactions.StorageAreaID = @StorageAreaID" : "") + ")) " +
                                    "GROUP BY SdTransactions.ProductID,SdTransactions.DateCreated " +
                                    "SELECT SdTransactions.ProductID,SdTransactions.DateCreated,ISNULL(CONVERT(DECIMAL(18, 2), SUM(SdTransactions.Quantity)), 0) AS SoldUnits,SUM(ISNULL(SdTransactions.CostPrice, 0)) AS CostPrice FROM SdTransactions WHERE SdTransactions.TransactionID IN ( " +
                                    "(SELECT TransactionID FROM SdTransactions WHERE SdTransactions.StockUpdated = " + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + " " +
                                    "AND SdTransactions.PosTabID IS NOT NULL " +
                                    "AND SdTransactions.DateCreated > @FromDate " +
                                    "AND SdTransactions.DateCreated <= @ToDate " +
                                    "AND SdTransactions.Cancel_TransactionID IS NULL " +
                                    "AND SdTransactions.ProductID IN (" +
                                    "SELECT RP.ProductID FROM SdlProducts RP WHERE RP.IsRecipe=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) +
                                    (pProductID > 0 ? " AND RP.ProductID IN (SELECT RPQ.RecipeID FROM SdlRecipeProductsQty RPQ WHERE RPQ.ProductID=@SmallerUnitProductID)" : "")
                                    + ")" +
                                    (pStorageAreaID > 0 ? " AND SdTransactions.StorageAreaID = @StorageAreaID" : "") + ")) " +
                                    "GROUP BY SdTransactions.ProductID,SdTransactions.DateCreated " +
                                    "SELECT SdTransactions.ProductID,SdTransactions.DateCreated,ISNULL(CONVERT(DECIMAL(18, 2), SUM(SdTransactions.Quantity)), 0) AS SoldUnits,SUM(ISNULL(SdTransactions.CostPrice, 0)) AS CostPrice FROM SdTransactions WHERE SdTransactions.Cancel_TransactionID IS NOT NULL " +
                                    "AND SdTransactions.DateCreated > @FromDate " +
                                    "AND SdTransactions.DateCreated <= @ToDate " +
                                    "AND SdTransactions.TransactionID IN (SELECT SL.TransactionID FROM SdlStockLoss SL WHERE SL.StorageAreaID = SdTransactions.StorageAreaID AND SL.ProductID = SdTransactions.ProductID AND SL.DateCreated >= @FromDate AND SL.DateCreated <= @ToDate) " +
                                    "AND SdTransactions.ProductID IN (SELECT RP.ProductID FROM SdlProducts RP WHERE RP.IsRecipe=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + (pProductID > 0 ? " AND RP.ProductID IN (SELECT RPQ.RecipeID FROM SdlRecipeProductsQty RPQ WHERE RPQ.ProductID=@ProductID)" : "") + ")" +
                                    (pStorageAreaID > 0 ? " AND SdTransactions.StorageAreaID = @StorageAreaID" : "") + " AND SdTransactions.PosTabID IS NOT NULL GROUP BY SdTransactions.ProductID,SdTransactions.DateCreated " +
                                    "SELECT SdTransactions.ProductID,SdTransactions.DateCreated,ISNULL(CONVERT(DECIMAL(18, 2), SUM(SdTransactions.Quantity)), 0) AS SoldUnits,SUM(ISNULL(SdTransactions.CostPrice, 0)) AS CostPrice FROM SdTransactions WHERE SdTransactions.Cancel_TransactionID IS NOT NULL " +
                                    "AND SdTransactions.DateCreated > @FromDate " +
                                    "AND SdTransactions.DateCreated <= @ToDate " +
                                    "AND SdTransactions.TransactionID IN (SELECT SL.TransactionID FROM SdlStockLoss SL WHERE SL.StorageAreaID = SdTransactions.StorageAreaID AND SL.ProductID = SdTransactions.ProductID AND SL.DateCreated >= @FromDate AND SL.DateCreated <= @ToDate) " +
                                    "AND SdTransactions.ProductID IN (SELECT RP.ProductID FROM SdlProducts RP WHERE RP.IsRecipe=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + (pProductID > 0 ? " AND RP.ProductID IN (SELECT RPQ.RecipeID FROM SdlRecipeProductsQty RPQ WHERE RPQ.ProductID=@SmallerUnitProductID)" : "") + ")" +
                                    (pStorageAreaID > 0 ? " AND SdTransactions.StorageAreaID = @StorageAreaID" : "") + " AND SdTransactions.PosTabID IS NOT NULL GROUP BY SdTransactions.ProductID,SdTransactions.DateCreated " +
                                    "SELECT ISNULL(CONVERT(DECIMAL(18, 2), SUM(SdTransactions.Quantity)), 0) AS SoldUnits,SUM(ISNULL(SdTransactions.CostPrice, 0)) AS CostPrice FROM SdTransactions WHERE SdTransactions.StockUpdated = " + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + " AND SdTransactions.PosTabID IS NOT NULL AND SdTransactions.DateCreated > @FromDate AND SdTransactions.DateCreated <= @ToDate AND SdTransactions.Cancel_TransactionID IS NULL" + (pProductID > 0 ? " AND SdTransactions.ProductID = @ProductID" : "") + (pStorageAreaID > 0 ? " AND SdTransactions.StorageAreaID = @StorageAreaID" : "") + " " +
                                    "SELECT ISNULL(CONVERT(DECIMAL(18, 2), SUM(SdTransactions.Quantity)), 0) AS SoldUnits,SUM(ISNULL(SdTransactions.CostPrice, 0)) AS CostPrice FROM SdTransactions WHERE SdTransactions.StockUpdated = " + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + " AND SdTransactions.PosTabID IS NOT NULL AND SdTransactions.DateCreated > @FromDate AND SdTransactions.DateCreated <= @ToDate AND SdTransactions.Cancel_TransactionID IS NULL" + (pProductID > 0 ? " AND SdTransactions.ProductID = @SmallerUnitProductID" : "") + (pStorageAreaID > 0 ? " AND SdTransactions.StorageAreaID = @StorageAreaID" : "") + " " +
                                    "SELECT ISNULL(SUM(SdlStockLoss.Quantity), 0) AS StockLossUnits,(SELECT SUM(ISNULL(SdTransactions.CostPrice, 0)) FROM SdTransactions WHERE SdTransactions.TransactionID=SdlStockLoss.TransactionID) AS CostPrice FROM SdlStockLoss WHERE SdlStockLoss.DateCreated > @FromDate AND SdlStockLoss.DateCreated <= @ToDate" + (pProductID > 0 ? " AND SdlStockLoss.ProductID = @ProductID" : "") + (pStorageAreaID > 0 ? " AND SdlStockLoss.StorageAreaID = @StorageAreaID" : "") + " GROUP BY SdlStockLoss.TransactionID " +
                                    "SELECT ISNULL(CONVERT(DECIMAL(18, 2), SUM(SdlIssuedStock.Quantity)), 0) AS IssuedStockUnits,SUM(ISNULL(SdlIssuedStock.CostPrice, 0)) AS CostPrice FROM SdlIssuedStock WHERE SdlIssuedStock.DateIssued > @FromDate AND SdlIssuedStock.DateIssued <= @ToDate" + (pProductID > 0 ? " AND SdlIssuedStock.ProductID = @ProductID" : "") + (pStorageAreaID > 0 ? " AND SdlIssuedStock.StorageAreaID = @StorageAreaID" : "") + " " +
                                    "SELECT ISNULL(SUM(STFrom.Units), 0) AS StockTransferFromUnits,(SELECT SUM(SdlGoodsOnHand.UnitPrice * SdlGoodsOnHand.BalanceAvail) FROM SdlGoodsOnHand WHERE SdlGoodsOnHand.StockTransferID=STFrom.StockTransferID) AS CostPrice FROM SdlStockTransfer STFrom WHERE STFrom.TransferDate > @FromDate AND STFrom.TransferDate <= @ToDate" + (pProductID > 0 ? " AND STFrom.ProductID = @ProductID" : "") + (pStorageAreaID > 0 ? " AND STFrom.FromStorageAreaID = @StorageAreaID" : "") + " GROUP BY STFrom.StockTransferID " +
                                    "SELECT ISNULL(SUM(STTo.Units), 0) AS StockTransferToUnits,(SELECT SUM(SdlGoodsOnHand.UnitPrice * SdlGoodsOnHand.BalanceAvail) FROM SdlGoodsOnHand WHERE SdlGoodsOnHand.StockTransferID=STTo.StockTransferID) AS CostPrice FROM SdlStockTransfer STTo WHERE STTo.TransferDate > @FromDate AND STTo.TransferDate <= @ToDate" + (pProductID > 0 ? " AND STTo.ProductID = @ProductID" : "") + (pStorageAreaID > 0 ? " AND STTo.ToStorageAreaID = @StorageAreaID" : "") + " GROUP BY STTo.StockTransferID";

                using (IDatabase dbInterface = DatabaseHandler.GetDatabaseHandler())
                {
                    dbInterface.CreateCommand(pDbString);
                    dbInterface.SetCommandTimeout(0);
                    // DateTime.MinValue is below the SQL Server datetime range, so an open start
                    // is sent as SqlDateTime.MinValue instead.
                    dbInterface.AddParameter("@FromDate", System.Data.DbType.DateTime, pFromDate == DateTime.MinValue ? System.Data.SqlTypes.SqlDateTime.MinValue : (System.Data.SqlTypes.SqlDateTime)pFromDate, System.Data.ParameterDirection.Input);
                    dbInterface.AddParameter("@ToDate", System.Data.DbType.DateTime, pToDate, System.Data.ParameterDirection.Input);
                    if (pProductID > 0)
                    {
                        dbInterface.AddParameter("@ProductID", System.Data.DbType.Int32, pProductID, System.Data.ParameterDirection.Input);

                        if (product != null && product.ProductID > 0)
                        {
                            // The small-unit product ID is bound only when the product was found;
                            // the small-unit SELECTs filter on it.
                            dbInterface.AddParameter("@SmallerUnitProductID", System.Data.DbType.Int32, product.SmallUnitsProductID, System.Data.ParameterDirection.Input);
                        }
                    }
                    if (pStorageAreaID > 0)
                    {
                        dbInterface.AddParameter("@StorageAreaID", System.Data.DbType.Int32, pStorageAreaID, System.Data.ParameterDirection.Input);
                    }

                    using (System.Data.Common.DbDataReader dbReader = dbInterface.ExecuteReader())
                    {
                        //recipe sales
                        if (dbReader.HasRows)
                        {
                            while (dbReader.Read())
                            {
                                int productID = dbInterface.SQLGetId(dbReader, 0);
                                DateTime dbDate = dbInterface.SQLGetDateTime(dbReader, 1);
                                decimal dbQty = dbInterface.SQLGetDecimal(dbReader, 2);
                                decimal dbCostPrice = dbInterface.SQLGetDecimal(dbReader, 3);
                                //StockMovementTransaction could have recipe components which can changed over time, thus GetRecipeProductQty needed.
                                decimal recipeProductQty = Recipes.GetRecipeProductQty(productID, pProductID, dbDate);
                                // For a single product, the component quantity the recipe had on
                                // the sale date scales the units sold, so 0.2 per recipe times 15
                                // sold adds 3. For an all-products call with no recipe quantity,
                                // the sold quantity is added as it is.
                                if (recipeProductQty <= 0 && pProductID <= 0)
                                {
                                    mRecipeSoldUnits += dbQty;
                                }
                                else
                                {
                                    mRecipeSoldUnits += recipeProductQty * dbQty;
                                }

                                mSoldCost += dbCostPrice;
                            }
                        }

                        //recipe sales of the smaller unit product
                        if (dbReader.NextResult() && product != null && product.ProductID > 0 && product.SmallUnitsProductID > 0 && dbReader.HasRows)
                        {
                            while (dbReader.Read())
                            {
                                int productID = dbInterface.SQLGetId(dbReader, 0);
                                DateTime dbDate = dbInterface.SQLGetDateTime(dbReader, 1);
                                decimal dbQty = dbInterface.SQLGetDecimal(dbReader, 2);
                                decimal dbCostPrice = dbInterface.SQLGetDecimal(dbReader, 3);
                                decimal recipeProductQty = Recipes.GetRecipeProductQty(productID, product.SmallUnitsProductID, dbDate);

                                mRecipeSoldUnits += recipeProductQty * dbQty;
                                mSoldCost += dbCostPrice;
                            }
                        }

                        //cancelled recipe sales booked as stock loss
                        if (dbReader.NextResult() && dbReader.HasRows)
                        {
                            while (dbReader.Read())
                            {
                                int productID = dbInterface.SQLGetId(dbReader, 0);
                                DateTime dbDate = dbInterface.SQLGetDateTime(dbReader, 1);
                                decimal dbQty = dbInterface.SQLGetDecimal(dbReader, 2);
                                decimal dbCostPrice = dbInterface.SQLGetDecimal(dbReader, 3);
                                decimal recipeProductQty = Recipes.GetRecipeProductQty(productID, pProductID, dbDate);
                                if (recipeProductQty <= 0 && pProductID <= 0)
                                {
                                    mRecipeStockLossUnits += dbQty;
                                }
                                else
                                {
                                    mRecipeStockLossUnits += recipeProductQty * dbQty;
                                }

                                mStockLossCost += dbCostPrice;
                            }
                        }

                        //cancelled recipe sales of the smaller unit product booked as stock loss
                        if (dbReader.NextResult() && product != null && product.ProductID > 0 && product.SmallUnitsProductID > 0 && dbReader.HasRows)
                        {
                            while (dbReader.Read())
                            {
                                int productID = dbInterface.SQLGetId(dbReader, 0);
                                DateTime dbDate = dbInterface.SQLGetDateTime(dbReader, 1);
                                decimal dbQty = dbInterface.SQLGetDecimal(dbReader, 2);
                                decimal dbCostPrice = dbInterface.SQLGetDecimal(dbReader, 3);
                                decimal recipeProductQty = Recipes.GetRecipeProductQty(productID, product.SmallUnitsProductID, dbDate);

                                mRecipeStockLossUnits += recipeProductQty * dbQty;
                                mStockLossCost += dbCostPrice;
                            }
                        }

                        // Numbers the six remaining result sets 0 to 5 in batch order. It is
                        // incremented for empty sets too, so the mapping holds when a set has no
                        // rows.
                        int qryIdx = 0;

                        while (dbReader.NextResult())
                        {
                            if (dbReader.HasRows)
                            {
                                while (dbReader.Read())
                                {
                                    decimal dbQty = dbInterface.SQLGetDecimal(dbReader, 0);
                                    decimal dbCostPrice = dbInterface.SQLGetDecimal(dbReader, 1);

                                    switch (qryIdx)
                                    {
                                        case 0: mSoldUnits += dbQty;
                                                mSoldCost += dbCostPrice;
                                                break;
                                        case 1:
                                                // Small-unit sales are converted to master units by
                                                // the ratio of the small product's SalesQuantity to
                                                // the master's factor, and are later scaled with the
                                                // other sold units. For example, 8 sold of a small
                                                // product with SalesQuantity 250 against a factor of
                                                // 1000 adds 2, which becomes 2000 after scaling.
                                                // With no small-unit product these rows add nothing.
                                                if (product != null && product.SmallUnitsProductID > 0)
                                                {
                                                    decimal largerUnitQty = dbQty;
                                                    SdhProduct prod = SdhProducts.GetProduct(product.SmallUnitsProductID);
                                                    if (prod != null && prod.ProductID > 0)
                                                    {
                                                        largerUnitQty = prod.SalesQuantity / smallUnitSalesQty * largerUnitQty;
                                                    }
                                                    mSoldUnits += largerUnitQty;
                                                    mSoldCost += dbCostPrice;
                                                }
                                                break;
                                        case 2: mStockLossUnits += dbQty;
                                                mStockLossCost += dbCostPrice;
                                                break;
                                        case 3: mIssuedUnits += dbQty;
                                                mIssuedCost += dbCostPrice;
                                                break;
                                        case 4: mTransferFromUnits += dbQty;
                                                mTransferFromCost += dbCostPrice;
                                                break;
                                        case 5: mTransferToUnits += dbQty;
                                                mTransferToCost += dbCostPrice;
                                                break;
                                    }
                                }
                            }

                            qryIdx++;
                        }
                    }
                }

                // Net received quantity and its cost at the line's UnitPrice, grouped by
                // quantities and receive time, for receipts in the period. Orders whose number
                // begins with a fixed prefix are left out.
                if (!pExcludeGRVs)
                {
                    pDbString = "SELECT CONVERT(DECIMAL(18, 2), (D.TotUnitsReceived - D.NumUnitsReturned)),"
                        + "CONVERT(DECIMAL(18, 2), SUM((D.TotUnitsReceived - D.NumUnitsReturned) * D.UnitPrice)) AS CostPrice"
                        + " FROM SdlGoodsReceivedDetail D"
                        + " INNER JOIN SdlGoodsReceivedHeader H"
                        + " ON H.DateTimeReceived >= @FromDate AND H.DateTimeReceived <= @ToDate AND H.OrderNumber = D.OrderNumber" + (pProductID > 0 ? " AND D.ProductID = @ProductID" : "")
                        + (pStorageAreaID > 0 ? " AND H.StorageAreaID = @StorageAreaID" : "") + " "
                        + "AND H.OrderNumber NOT LIKE 'LORDALIA VARIANCE%' "
                        + "GROUP BY D.TotUnitsReceived,D.NumUnitsReturned,H.DateTimeReceived ORDER BY H.DateTimeReceived DESC";

                    using (IDatabase dbInterface = DatabaseHandler.GetDatabaseHandler())
                    {
                        dbInterface.CreateCommand(pDbString);
                        dbInterface.SetCommandTimeout(0);
                        dbInterface.AddParameter("@FromDate", System.Data.DbType.DateTime, pFromDate, System.Data.ParameterDirection.Input);
                        dbInterface.AddParameter("@ToDate", System.Data.DbType.DateTime, pToDate, System.Data.ParameterDirection.Input);
                        if (pProductID > 0)
                        {
                            dbInterface.AddParameter("@ProductID", System.Data.DbType.Int32, pProductID, System.Data.ParameterDirection.Input);
                        }
                        if (pStorageAreaID > 0)
                        {
                            dbInterface.AddParameter("@StorageAreaID", System.Data.DbType.Int32, pStorageAreaID, System.Data.ParameterDirection.Input);
                        }
                        using (System.Data.Common.DbDataReader dbReader = dbInterface.ExecuteReader())
                        {
                            if (dbReader.HasRows)
                            {
                                while (dbReader.Read())
                                {
                                    // Summed over all grouped rows.
                                    mGrvs = mGrvs + dbInterface.SQLGetDecimal(dbReader, 0);
                                    mGrvCosts = mGrvCosts + dbInterface.SQLGetDecimal(dbReader, 1);
                                }
                            }
                        }
                    }
                }

                if (pProductID > 0)
                {
                    // The product is fetched again, and a small-unit product is replaced by its
                    // master for the conversions below. A small-unit product with no master
                    // throws, which the catch logs and rewraps. smallUnitSalesQty still comes from
                    // the product as first fetched.
                    product = SdhProducts.GetProduct(pProductID);
                    if (product.IsSmallProduct)
                    {
                        if (product.MasterProductID > 0) 
                        {
                            product = SdhProducts.GetProduct(product.MasterProductID);
                        }
                        else
                        {
                            throw new Exception("Master product not linked for product - " + product.Name + " - " + product.Description);
                        }
                    }

                    if (mSoldUnits > 0)
                    {
                        // Direct sales are counted in user units and scaled to the stored scale,
                        // so 3 sold with a factor of 330 gives 990; a factor of 0 leaves them as
                        // they are.
                        mSoldUnits = mSoldUnits * (smallUnitSalesQty > 0 ? smallUnitSalesQty : 1);
                        // Sale cost is a money amount and is not scaled with the sale units.
                    }
                    // Recipe units are added without scaling.
                    mSoldUnits += mRecipeSoldUnits;

                    if (mStockLossUnits > 0)
                    {
                        mStockLossUnits = mStockLossUnits * (smallUnitSalesQty > 0 ? smallUnitSalesQty : 1);
                    }
                    mStockLossUnits += mRecipeStockLossUnits;

                    // Issued and transferred units are held in user units in their tables, so each
                    // total is converted with GetUnitsAsDbBalance on the master product; only
                    // positive totals are converted.
                    if (mIssuedUnits > 0)
                    {
                        mIssuedUnits = GetUnitsAsDbBalance(product, mIssuedUnits);
                    }

                    if (mTransferToUnits > 0)
                    {
                        mTransferToUnits = GetUnitsAsDbBalance(product, mTransferToUnits);
                    }

                    if (mTransferFromUnits > 0)
                    {
                        mTransferFromUnits = GetUnitsAsDbBalance(product, mTransferFromUnits);
                    }
                }

                // Inflows are transfers in and receipts; the outflows are summed and their
                // absolute value is subtracted. For example, 100 transferred in and 500 received,
                // against 200 sold, 10 lost and 50 transferred out, gives 600 - 260 = 340. For an
                // all-products call no scaling is applied, so units of different products are
                // added as stored.
                mOut = mTransferToUnits + mGrvs - Math.Abs((mSoldUnits + mStockLossUnits + mIssuedUnits + mTransferFromUnits));
                mCost = mTransferToCost + mGrvCosts - Math.Abs((mSoldCost + mStockLossCost + mIssuedCost + mTransferFromCost));
            }
            catch (Exception e)
            {
                Utils.WriteLog(e, Utils.LogType.Error);
                throw new Exception("Could not calculate stock movement", e);
            }

            return new decimal[] { mOut, mCost };
        }

        /// <summary>
        /// Balance in one area when an area ID above 0 is given, otherwise across all areas.
        /// </summary>
        public static decimal getGoodsOnHandForProduct(int pProductID, int pStorageAreaID)
        {
            decimal balance = 0;

            if (pStorageAreaID > 0)
            {
                balance = SdhProducts.GetCurrentBalanceInStorageArea(pProductID, pStorageAreaID);
            }
            else
            {
                balance = SdhProducts.GetCurrentBalanceInAllStorageAreas(pProductID);
            }

            return balance;
        }

        /// <summary>
        /// Returns the lowest GoodsID with a positive balance for the product in the area,
        /// optionally limited to one order number passed as a parameter. Returns -1 when no such
        /// row exists, which TransferProduct uses to stop.
        /// </summary>
        public static int GetFirstInGoodsID(int pProductID, int pOldStorageAreaID, string pOrderNumber = "")
        {
            int mOut = -1;
            string dbString = string.Empty;

            try
            {
                dbString = "SELECT TOP 1 GoodsID FROM SdlGoodsOnHand WHERE ProductID=" + pProductID.ToString() + " AND StorageAreaID="
                    + pOldStorageAreaID.ToString() + (!string.IsNullOrEmpty(pOrderNumber) ? " AND OrderNumber=@OrderNumber" : "") + " AND BalanceAvail > 0 ORDER BY GoodsID ASC";

                using (IDatabase dbInterface = DatabaseHandler.GetDatabaseHandler())
                {
                    dbInterface.CreateCommand(dbString);
                    if (!string.IsNullOrEmpty(pOrderNumber))
                    {
                        dbInterface.AddParameter("@OrderNumber", DbType.String, pOrderNumber, ParameterDirection.Input);
                    }

                    using (System.Data.Common.DbDataReader dbReader = dbInterface.ExecuteReader())
                    {
                        if (dbReader.HasRows)
                        {
                            if (dbReader.Read())
                            {
                                // HasRows guards the read, so an empty result leaves -1.
                                mOut = dbInterface.SQLGetId(dbReader, 0);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Utils.WriteLog(e, Utils.LogType.Error);
                throw new Exception("Error getting First In GoodsID", e);
            }

            return mOut;
        }

        /// <summary>
        /// Returns a goods row's BalanceAvail in the stored scale, or 0 when the row does not
        /// exist.
        /// </summary>
        public static decimal GetStockOnHandForGoodsID(int pGoodsID)
        {
            decimal mOut = 0;
            string dbString = string.Empty;

            try
            {
                dbString = "SELECT BalanceAvail FROM SdlGoodsOnHand WHERE GoodsID=" + pGoodsID.ToString();

                using (IDatabase dbInterface = DatabaseHandler.GetDatabaseHandler())
                {
                    dbInterface.CreateCommand(dbString);

                    using (System.Data.Common.DbDataReader dbReader = dbInterface.ExecuteReader())
                    {
                        if (dbReader.HasRows)
                        {
                            if (dbReader.Read())
                            {
                                mOut = dbInterface.SQLGetDecimal(dbReader, 0);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Utils.WriteLog(e, Utils.LogType.Error);
                throw new Exception("Error getting Stock On Hand For GoodsID", e);
            }

            return mOut;
        }

        /// <summary>
        /// Returns one entry per product ID, with zero costs for IDs not in SdlCache.Products; a
        /// repeated ID makes Dictionary.Add throw. The default area of -1 is passed on unchanged,
        /// and the cost query uses it as a literal area ID.
        /// </summary>
        public static Dictionary<int, Structs.ProductCostPrices> GetCostPricesForProducts(List<int> pProductIDs, int pStorageAreaID = -1)
        {
            Dictionary<int, Structs.ProductCostPrices> costPrices = new Dictionary<int, Structs.ProductCostPrices>();
            decimal totalCostPrice = 0;
            decimal averageCostPrice = 0;

            foreach (int productID in pProductIDs)
            {
                totalCostPrice = 0;
                averageCostPrice = 0;
                SdhProduct prod = SdlCache.Products.FirstOrDefault(P => P.ProductID == productID);
                if (prod != null)
                {
                    GetCostPricesForProductInStorageArea(prod, pStorageAreaID, out totalCostPrice, out averageCostPrice);

                    costPrices.Add(productID, new Structs.ProductCostPrices()
                    {
                        ProductID = productID,
                        TotalCostPrice = totalCostPrice,
                        AverageCostPrice = averageCostPrice
                    });
                }
                else
                {
                    costPrices.Add(productID, new Structs.ProductCostPrices()
                    {
                        ProductID = productID,
                        TotalCostPrice = 0,
                        AverageCostPrice = 0
                    });
                }
            }

            return costPrices;
        }

        /// <summary>
        /// Works out the total and average cost, in user units, of the product's non-zero goods
        /// rows in one area, oldest GoodsID first. Negative balances are carried in negBalance and
        /// taken off the next positive rows before those are priced. For example, balances of -4,
        /// 10 at 5 and 6 at 7 price 6 at 5 and 6 at 7, a total of 72 over 12 units and an average
        /// of 6. Errors are logged and rethrown wrapped.
        /// </summary>
        private static void GetCostPricesForProductInStorageArea(SdhProduct pProduct, int pStorageAreaID, out decimal outTotalCostPrice, out decimal outAverageCostPrice)
        {
            outTotalCostPrice = 0;
            outAverageCostPrice = 0;
            string sql = string.Empty;
            DataSet ds = new DataSet();

            decimal unitPrice = 0;
            decimal adjBalance = 0;
            decimal unitCount = 0;
            decimal negBalance = 0;

            try
            {
                sql = "SELECT UnitPrice, BalanceAvail FROM SdlGoodsOnHand WITH (NOLOCK) WHERE ProductID=" + pProduct.ProductID.ToString() + " AND StorageAreaID=" + pStorageAreaID.ToString() + " AND BalanceAvail <> 0 ORDER BY GoodsID ASC";
                using (IDatabase dbInterface = DatabaseHandler.GetDatabaseHandler())
                {
                    dbInterface.CreateCommand(sql);
                    using (System.Data.Common.DbDataAdapter dbAdapter = dbInterface.CreateAdapter())
                    {
                        dbAdapter.Fill(ds);
                    }
                }

                if (ds == null && ds.Tables.Count <= 0)
                {
                    return;
                }

                DataTable dTable = ds.Tables[0];
                //Negative unit balance will cause issues for average cost price. negative balance counted as if in last GRV with cost price. So keep count of negative balances to apply last cost at end.
                //Positive units must counter act or 'cancel out' negatives as we go along.

                for (int i = 0; i < dTable.Rows.Count; i++)
                {
                    // Stored balances are converted to user units first, so the average is a price
                    // per user unit.
                    adjBalance = GetDbBalanceAsUnits(pProduct, Convert.ToDecimal(dTable.Rows[i].ItemArray[1]));
                    if (adjBalance < 0)
                    {
                        negBalance = negBalance + adjBalance;
                    }
                    else
                    {
                        //subtract one from one.
                        adjBalance = adjBalance - Math.Abs(negBalance);
                        negBalance = 0;
                        if (adjBalance < 0)
                        {
                            // A positive row smaller than the carried negative leaves the
                            // remainder as the new carried amount, so -10 followed by 4 carries
                            // -6.
                            negBalance = adjBalance;
                        }
                        else
                        {
                            unitCount = unitCount + adjBalance;
                            unitPrice = Convert.ToDecimal(dTable.Rows[i].ItemArray[0]);
                            // Only the part of a positive row left after cancelling negatives is
                            // counted and priced.
                            outTotalCostPrice = outTotalCostPrice + (unitPrice * adjBalance);
                        }
                    }
                }

                //all balances are negative
                if (negBalance != 0)
                {
                    //get the last unit price
                    unitPrice = getLastGoodsOnHandUnitPrice(pProduct, pStorageAreaID);

                    //calculate with that,
                    for (int i = 0; i < dTable.Rows.Count; i++)
                    {
                        // A negative remains at the end, so every row, positive ones included, is
                        // added again at the single price from getLastGoodsOnHandUnitPrice, on top
                        // of the first pass. The average is then the absolute total over the
                        // absolute unit count, and stays 0 when that count is 0.
                        adjBalance = GetDbBalanceAsUnits(pProduct, Convert.ToDecimal(dTable.Rows[i].ItemArray[1]));

                        unitCount = unitCount + adjBalance;

                        outTotalCostPrice = outTotalCostPrice + (unitPrice * adjBalance);
                    }

                    unitCount = Math.Abs(unitCount);

                    if (unitCount > 0)
                    {
                        outAverageCostPrice = Math.Abs(outTotalCostPrice / unitCount);
                    }
                }
                else
                {
                    //normal unit price calculation
                    if (unitCount > 0 && outTotalCostPrice > 0)
                    {
                        // In the normal case the average is only set when both the unit count and
                        // the total are positive; otherwise it stays 0.
                        outAverageCostPrice = outTotalCostPrice / unitCount;
                    }
                }
            }
            catch (Exception e)
            {
                Utils.WriteLog(e, Utils.LogType.Error);
                throw new Exception("Error getting Cost Prices For Product(" + pProduct.ProductID.ToString() + ") In Storage Area(" + pStorageAreaID.ToString() + ")", e);
            }
        }

        /// <summary>
        /// Returns the UnitPrice of the lowest-GoodsID row in the area that has a negative balance
        /// and a non-zero price, falling back to the product's CostPrice when there is no such row.
        /// Errors are logged and rethrown wrapped.
        /// </summary>
        private static decimal getLastGoodsOnHandUnitPrice(SdhProduct pProduct, int pStorageAreaID)
        {
            try
            {
                string sql = "SELECT TOP 1 UnitPrice FROM SdlGoodsOnHand WITH (NOLOCK) WHERE ProductID=" + pProduct.ProductID.ToString()
                             + " AND StorageAreaID=" + pStorageAreaID.ToString() + " AND BalanceAvail < 0 AND UnitPrice != 0 ORDER BY GoodsID ASC";

                using (IDatabase dbInterface = DatabaseHandler.GetDatabaseHandler())
                {
                    dbInterface.CreateCommand(sql);

                    using (System.Data.Common.DbDataReader dbReader = dbInterface.ExecuteReader())
                    {
                        if (dbReader != null && dbReader.HasRows)
                        {
                            while (dbReader.Read())
                            {
                                return dbInterface.SQLGetDecimal(dbReader, 0);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Utils.WriteLog(e, Utils.LogType.Error);
                throw new Exception("Error getting Last GoodsOnHand UnitPrice For Product(" + pProduct.ProductID.ToString() + ") In Storage Area(" + pStorageAreaID.ToString() + ")", e);
            }

            return pProduct.CostPrice;
        }

        /// <summary>
        /// Sums the non-negative balances of one order's rows for the product in the area, in the
        /// stored scale; 0 when there are none.
        /// </summary>
        public static decimal GetRemainingGRVAmmount(string pOrderNumber, int pProductID, int pStorageAreaID)
        {
            decimal mOut = 0;
            //Stock receive with + ve units 
            string dbString = "SELECT BalanceAvail FROM SdlGoodsOnHand (NOLOCK) WHERE OrderNumber="
                + Utils.SQLString(pOrderNumber) + " AND BalanceAvail>=0 AND ProductID=" + pProductID.ToString() + " AND StorageAreaID=" + pStorageAreaID.ToString();
            using (IDatabase dbInterface = DatabaseHandler.GetDatabaseHandler())
            {
                dbInterface.CreateCommand(dbString);
                using (System.Data.Common.DbDataReader dbReader = dbInterface.ExecuteReader())
                {
                    while (dbReader.Read())
                    {
                        mOut = mOut + dbInterface.SQLGetDecimal(dbReader, 0);
                    }
                }
            }
            return mOut;
        }

        /// <summary>
        /// Turns a stored balance into user units. Bulk products are divided by 1000 or 1,000,000
        /// for measurement types 1 and 2. Other products with a positive SalesQuantity are divided
        /// by it unless they are small-unit products, so 1500 with SalesQuantity 750 gives 2. Any
        /// other case is returned as given.
        /// </summary>
        public static decimal GetDbBalanceAsUnits(SdhProduct pProduct, decimal pDbBalance)
        {
            if (pProduct.IsBulkProduct)
            {
                if (pProduct.MeasurementTypeID == 1)
                {
                    pDbBalance = pDbBalance / 1000;
                }
                else if (pProduct.MeasurementTypeID == 2)
                {
                    pDbBalance = pDbBalance / 1000000;
                }
            }
            else
            {
                if (pProduct.SalesQuantity > decimal.Zero && !pProduct.IsSmallProduct)
                {
                    pDbBalance = pDbBalance / pProduct.SalesQuantity;
                }
            }
            return pDbBalance;
        }

        /// <summary>
        /// Turns user units into the stored scale. The bulk factor is applied to the original units
        /// and replaces any SalesQuantity scaling, so a type 1 bulk product with SalesQuantity 5
        /// turns 2 units into 2000, not 10000. Unlike GetDbBalanceAsUnits, this also scales
        /// small-unit products by SalesQuantity.
        /// </summary>
        public static decimal GetUnitsAsDbBalance(SdhProduct pProduct, decimal pUnits)
        {
            decimal mOut = pUnits;
            if (pProduct.SalesQuantity > decimal.Zero)
            {
                mOut = pUnits * pProduct.SalesQuantity;
            }
            if (pProduct.IsBulkProduct)
            {
                if (pProduct.MeasurementTypeID == 1)
                {
                    mOut = pUnits * 1000;
                }
                else if (pProduct.MeasurementTypeID == 2)
                {
                    mOut = pUnits * 1000000;
                }
            }
            return mOut;
        }

        /// <summary>
        /// Returns the goods row's UnitPrice only when its product and area also match; otherwise
        /// 0.
        /// </summary>
        public static decimal GetCostPriceForGoodID(int pGoodsID, int pProductID, int pStorageAreaID)
        {
            decimal unitPrice = 0;

            try
            {
                string sql = "SELECT UnitPrice FROM SdlGoodsOnHand WITH (NOLOCK) WHERE GoodsID=" + pGoodsID.ToString() + " AND ProductID=" + pProductID.ToString() + " AND StorageAreaID=" + pStorageAreaID.ToString();

                using (IDatabase dbInterface = DatabaseHandler.GetDatabaseHandler())
                {
                    dbInterface.CreateCommand(sql);

                    using (System.Data.Common.DbDataReader dbReader = dbInterface.ExecuteReader())
                    {
                        if (dbReader != null && dbReader.HasRows)
                        {
                            if (dbReader.Read())
                            {
                                unitPrice = dbInterface.SQLGetDecimal(dbReader, 0);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Utils.WriteLog(e, Utils.LogType.Error);
                throw new Exception("Error getting GoodsOnHand UnitPrice For GoodsID(" + pGoodsID.ToString() + ") for Product(" + pProductID.ToString() + ") In Storage Area(" + pStorageAreaID.ToString() + ")", e);
            }

            return unitPrice;
        }

        /// <summary>
        /// True when any goods row in the area has a non-zero balance, so a negative balance also
        /// counts as stock.
        /// </summary>
        public static bool StorageAreaHasStock(int pStorageAreaID)
        {
            bool hasBalance = false;
            string dbString = string.Empty;

            try
            {
                dbString = "SELECT COUNT(GoodsID) FROM SdlGoodsOnHand WITH (NOLOCK) WHERE StorageAreaID=" + pStorageAreaID.ToString() + " AND BalanceAvail <> 0";

                using (IDatabase dbInterface = DatabaseHandler.GetDatabaseHandler())
                {
                    dbInterface.CreateCommand(dbString);

                    using (System.Data.Common.DbDataReader dbReader = dbInterface.ExecuteReader())
                    {
                        if (dbReader.HasRows)
                        {
                            if (dbReader.Read())
                            {
                                hasBalance = dbInterface.SQLGetId(dbReader, 0) > 0;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Utils.WriteLog(e, Utils.LogType.Error);
                throw new Exception("Error checking if sotrage area has a balance", e);
            }

            return hasBalance;
        }
    }
}
