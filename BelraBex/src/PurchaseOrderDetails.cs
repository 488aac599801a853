/*
 * Stores and reads purchase order line items in SdlPurchaseOrderDetail, and builds the grid rows
 * that purchase order screens use. Save writes all of an order's lines at once. When the order has
 * no stored lines, it runs one multi-row insert; otherwise it runs a per-line update-or-insert
 * batch and then deletes the lines no longer listed. Cancel and RemovePurchaseOrder change the
 * header and detail tables together in one batch keyed by order number. The three table-info
 * readers fill PurchaseOrderTableInfo rows from goods-received lines, stored order lines or the
 * cached product list, using the private tax helpers to convert between tax-inclusive and
 * tax-exclusive amounts.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Windows.Forms;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;

namespace BelraBex
{
    /// <summary>
    /// Has only static members, and each call opens its own database handler and disposes it before
    /// returning, so no connection state is kept between calls.
    /// </summary>
    public class PurchaseOrderDetails
    {
        public static bool Save(List<Structs.PurchaseOrderDetailsStruct> pDetails)
        {
            bool dbSucceeded = false;
            string sql = string.Empty;

            if (pDetails.Count <= 0)
                return dbSucceeded;

            // Chooses the write path: with no stored lines for the order, every element is
            // inserted directly; with stored lines, the batch below keeps the existing GoodsID
            // values and can delete lines that were dropped.
            if (SBase.Utils.CountRows("SdlPurchaseOrderDetail", "WHERE OrderNumber=" + SBase.Utils.SQLString(pDetails[0].OrderNumber, false)) <= 0)
            {
                // Uses INSERT ... SELECT with one SELECT per line joined by UNION ALL, so all
                // lines reach the database in a single statement.
                sql = "INSERT INTO SdlPurchaseOrderDetail "
                    + " ( GoodsID "
                    + " ,OrderNumber "
                    + " ,ProductID "
                    + " ,MeasurementID "
                    + " ,UnitsOrdered "
                    + " ,UnitsReceived "
                    + " ,PriceIncl "
                    + " ,DateTimeRecieved "
                    + " ,EmployeeID "
                    + " ,IsCancelled "
                    + " ,DateTimeCancelled "
                    + " ,CancelledEmployeeID " 
                    + " ,Remarks "
                    + " ,ExcludeVat) ";
                foreach (Structs.PurchaseOrderDetailsStruct Details in pDetails)
                {
                    // Takes a fresh sequence value for each line, so on this path any GoodsID
                    // already set on the element is ignored.
                    int id = SdlSequence.GetNextValue("SdlPurchaseOrderDetail");

                    // The cancel time and cancelling employee are written as NULL here. Numbers
                    // use the invariant culture, so the SQL gets a dot as the decimal separator
                    // whatever the user's locale.
                    sql = sql + " SELECT "
                    + SBase.Utils.SQLSetIdStr(id) + ","
                    + SBase.Utils.SQLString(Details.OrderNumber, true) + ","
                    + SBase.Utils.SQLSetIdStr(Details.ProductID) + ","
                    + SBase.Utils.SQLSetIdStr(Details.MeasurementID) + ","
                    + Convert.ToString(Details.UnitsOrdered, CultureInfo.InvariantCulture) + ","
                    + Convert.ToString(Details.UnitsReceived, CultureInfo.InvariantCulture) + ","
                    + Convert.ToString(Details.PriceIncl, CultureInfo.InvariantCulture) + ","
                    + "@DateTimeRecieved" + ","
                    + SBase.Utils.SQLSetIdStr(Details.EmployeeID) + ","
                    + DatabaseHandler.SQLBoolean(Details.IsCancelled) + ","
                    + SBase.Utils.SQLNull() + ","
                    + SBase.Utils.SQLNull() + ","
                    + SBase.Utils.SQLString(Details.Remarks, true) + ","
                    + DatabaseHandler.SQLBoolean(Details.ExcludeTax)
                    + " UNION ALL ";
                }
                // Cuts off the UNION ALL left after the last SELECT, so two lines end as INSERT
                // ... SELECT a UNION ALL SELECT b.
                sql = sql.Substring(0, sql.Length - 10);
                try
                {
                    using ( IDatabase DB = DatabaseHandler.GetDatabaseHandler("") )
                    {
                        DB.CreateCommand(sql);

                        // One parameter serves every row, so all inserted lines get the received
                        // time of the first element.
                        DB.AddParameter("@DateTimeRecieved", DbType.DateTime, pDetails[0].DateTimeRecieved, ParameterDirection.Input);
                        dbSucceeded = (DB.ExecuteNonQuery() > 0);
                    }
                }
                catch (Exception ex)
                {
                    // Writes the failure to the console log, then rethrows it with context, so the
                    // caller sees an exception rather than a false result.
                    dbSucceeded = false;
                    SBase.Utils.WriteLog(ex, SBase.Utils.LogType.Console);
                    throw new Exception("Could not save Purchase Order Details", ex);
                }
            }
            else
            {
                int GoodsID;
                // Collects the GoodsID of every line written in this call, and the delete further
                // down keeps exactly these lines of the order.
                List<int> GoodsIDs = new List<int>();
                foreach (Structs.PurchaseOrderDetailsStruct Details in pDetails)
                {
                    // A GoodsID of zero or less marks a line not yet stored, which gets a new
                    // sequence value; any other id is reused. Each line then adds its own IF
                    // EXISTS block. An existing id updates quantities, price, received time,
                    // employee, remarks and the VAT flag, leaving ProductID, MeasurementID and
                    // IsCancelled as stored. A missing id is inserted with the same values as the
                    // first-save path.
                    if (Details.GoodsID <= 0)
                        GoodsID = SdlSequence.GetNextValue("SdlPurchaseOrderDetail");
                    else
                        GoodsID = Details.GoodsID;
                    //Update if exists
                    sql = sql +
                    "IF EXISTS (SELECT GoodsID FROM SdlPurchaseOrderDetail WHERE GoodsID="+ SBase.Utils.SQLSetIdStr(GoodsID)+") " +
                    "BEGIN " +
                    "UPDATE SdlPurchaseOrderDetail SET " +
                    "UnitsOrdered=" + Convert.ToString(Details.UnitsOrdered, CultureInfo.InvariantCulture) + " " +
                    ",UnitsReceived=" + Convert.ToString(Details.UnitsReceived, CultureInfo.InvariantCulture) + " " +
                    ",PriceIncl=" + Convert.ToString(Details.PriceIncl, CultureInfo.InvariantCulture) + " " +
                    ",DateTimeRecieved=@DateTimeRecieved " +
                    ",EmployeeID=" + SBase.Utils.SQLSetIdStr(Details.EmployeeID) + " " +
                    ",Remarks=" + SBase.Utils.SQLString(Details.Remarks, true) + " " +
                    ",ExcludeVat=" + DatabaseHandler.SQLBoolean(Details.ExcludeTax) + " " +
                    "WHERE GoodsID=" + GoodsID + " AND OrderNumber=" + SBase.Utils.SQLString(Details.OrderNumber, false) + " " +
                    "END " +
                    "ELSE " +
                    "BEGIN " +
                    "INSERT INTO SdlPurchaseOrderDetail "
                    + " ( GoodsID "
                    + " ,OrderNumber "
                    + " ,ProductID "
                    + " ,MeasurementID "
                    + " ,UnitsOrdered "
                    + " ,UnitsReceived "
                    + " ,PriceIncl "
                    + " ,DateTimeRecieved "
                    + " ,EmployeeID "
                    + " ,IsCancelled "
                    + " ,DateTimeCancelled "
                    + " ,CancelledEmployeeID "
                    + " ,Remarks "
                    + " ,ExcludeVat) "
                    + " VALUES ("
                    + SBase.Utils.SQLSetIdStr(GoodsID) + ","
                    + SBase.Utils.SQLString(Details.OrderNumber, true) + ","
                    + SBase.Utils.SQLSetIdStr(Details.ProductID) + ","
                    + SBase.Utils.SQLSetIdStr(Details.MeasurementID) + ","
                    + Convert.ToString(Details.UnitsOrdered, CultureInfo.InvariantCulture) + ","
                    + Convert.ToString(Details.UnitsReceived, CultureInfo.InvariantCulture) + ","
                    + Convert.ToString(Details.PriceIncl, CultureInfo.InvariantCulture) + ","
                    + "@DateTimeRecieved" + ","
                    + SBase.Utils.SQLSetIdStr(Details.EmployeeID) + ","
                    + DatabaseHandler.SQLBoolean(Details.IsCancelled) + ","
                    + SBase.Utils.SQLNull() + ","
                    + SBase.Utils.SQLNull() + ","
                    + SBase.Utils.SQLString(Details.Remarks, true) + ","
                    + DatabaseHandler.SQLBoolean(Details.ExcludeTax)
                    + ") END ";
                    // Added after the block is built, so the delete below keeps both updated ids
                    // and newly inserted ones.
                    GoodsIDs.Add(GoodsID);
                }
                
                try
                {
                    using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
                    {
                        DB.CreateCommand(sql);
                        DB.AddParameter("@DateTimeRecieved", DbType.DateTime, pDetails[0].DateTimeRecieved, ParameterDirection.Input);
                        dbSucceeded = (DB.ExecuteNonQuery() > 0);
                    }
                }
                catch (Exception ex)
                {
                    // Unlike the insert path, this failure is rethrown without being logged first.
                    throw new Exception("Could not Update Purchase Order Details", ex);
                }

                // The delete runs only when the batch reported affected rows, so a write that
                // failed or changed nothing removes no stored lines.
                if (dbSucceeded)
                {
                    sql = "DELETE FROM SdlPurchaseOrderDetail WHERE OrderNumber=" + SBase.Utils.SQLString(pDetails[0].OrderNumber, true) + " AND GoodsID NOT IN (";
                    foreach (int id in GoodsIDs)
                        sql += id + ",";
                    // The id list is never empty because pDetails has at least one element, so
                    // trimming the trailing comma cannot leave NOT IN ().
                    sql = sql.TrimEnd(',') + ")";
                    try
                    {
                        using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
                        {
                            DB.CreateCommand(sql);
                            DB.ExecuteNonQuery();
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("Could not Remove Purchase Order Details Products", ex);
                    }
                }
                
            }
            return dbSucceeded;
        }
        /// <summary>
        /// In one batch, marks the order header as cancelled and stamps every detail line with the
        /// cancel flag, the current local time and pActiveUserID. Errors are logged and reported as
        /// false instead of thrown, and true means the batch reported at least one affected row.
        /// </summary>
        public static bool Cancel(string pOrderNo, int pActiveUserID)
        {
            bool dbSucceeded = false;
            string sql;

            sql = "UPDATE SdlPurchaseOrderHeader SET " +
                "CompletedIndicator=" + SBase.Utils.SQLSetIdStr((int)Enums.OrderStates.Cancelled) + " " +
                "WHERE OrderNumber=" + SBase.Utils.SQLString(pOrderNo, false) +
                " UPDATE SdlPurchaseOrderDetail SET " +
                "IsCancelled=" + DatabaseHandler.SQLBoolean(true) + " " +
                ",DateTimeCancelled=@DateTimeCancelled " +
                ",CancelledEmployeeID=" + SBase.Utils.SQLSetIdStr(pActiveUserID) + " " +
                "WHERE OrderNumber=" + SBase.Utils.SQLString(pOrderNo, false);
            try
            {
                using ( IDatabase DB = DatabaseHandler.GetDatabaseHandler("") )
                {
                    DB.CreateCommand(sql);
                    DB.AddParameter("@DateTimeCancelled", DbType.DateTime, DateTime.Now, ParameterDirection.Input);
                    dbSucceeded = (DB.ExecuteNonQuery() > 0);
                }
            }
            catch (Exception ex)
            {
                SBase.Utils.WriteLog(ex, SBase.Utils.LogType.Console);
            }
            return dbSucceeded;
        }
        /// <summary>
        /// Deletes the header and all detail lines of the order in one batch that uses the same
        /// WHERE clause for both tables. A failure is logged and gives false, and an order with no
        /// rows also gives false because nothing is affected.
        /// </summary>
        public static bool RemovePurchaseOrder(string pOrderNo)
        {
            bool dbSucceeded = false;
            string sql;
            string whereClause = "WHERE OrderNumber=" + SBase.Utils.SQLString(pOrderNo, false);
            sql = "DELETE FROM SdlPurchaseOrderHeader " + whereClause + " DELETE FROM SdlPurchaseOrderDetail " + whereClause;

            try
            {
                using ( IDatabase DB = DatabaseHandler.GetDatabaseHandler("") )
                {
                    DB.CreateCommand(sql);
                    dbSucceeded = (DB.ExecuteNonQuery() > 0);
                }
            }
            catch (Exception ex)
            {
                SBase.Utils.WriteLog(ex, SBase.Utils.LogType.Console);
            }
            return dbSucceeded;
        }
        /// <summary>
        /// Turns an order's goods-received lines into grid rows for a new purchase order. The
        /// received quantity becomes both the ordered and the outstanding quantity, units received
        /// start at zero, and GoodsID is -1 so that Save treats each row as a new line. Errors are
        /// logged and the rows read so far are returned.
        /// </summary>
        public static List<Structs.PurchaseOrderTableInfo> GetGRVPurchaseOrderTableInfo(string pOrderNumber)
        {
            List<Structs.PurchaseOrderTableInfo> tblCollection = new List<Structs.PurchaseOrderTableInfo>();

            try
            {
                string query = "SELECT ProductID,MeasurementID,NumUnitsReceived,UnitPrice,TaxPerc,Discount FROM SdlGoodsReceivedDetail WHERE OrderNumber=" + SBase.Utils.SQLString(pOrderNumber, false);

                using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    DB.CreateCommand(query);

                    using (IDataReader SQLdta = DB.ExecuteReader())
                    {
                        while (SQLdta.Read())
                        {
                            Structs.PurchaseOrderTableInfo tmpTbl = new Structs.PurchaseOrderTableInfo();
                            tmpTbl.GoodsID = -1;
                            tmpTbl.ProductID = DB.SQLGetId(SQLdta, 0);
                            tmpTbl.Product = SdhProducts.GetProductName(tmpTbl.ProductID);
                            tmpTbl.Description = SdhProducts.GetProductDescription(tmpTbl.ProductID);
                            // Volume and weight products show the cached unit name for the stored
                            // MeasurementID, falling back to Litre or Kilogram when the id is not
                            // positive. Every other measurement type shows as plain units.
                            switch (SdlCache.GetProductMeasurementType(tmpTbl.ProductID))
                            {
                                case Enums.MeasurementTypes.Volume:
                                    tmpTbl.MeasurementType = "ml";
                                    tmpTbl.Measurement = (DB.SQLGetId(SQLdta, 1) > 0) ? SdlCache.ProductVolumes.Find(V => V.VolumeID == DB.SQLGetId(SQLdta, 1)).Name.ToString() : "Litre";
                                    break;
                                case Enums.MeasurementTypes.Weight:
                                    tmpTbl.MeasurementType = "mg";
                                    tmpTbl.Measurement = (DB.SQLGetId(SQLdta, 1) > 0) ? SdlCache.ProductWeights.Find(W => W.WeightID == DB.SQLGetId(SQLdta, 1)).Name.ToString() : "Kilogram";
                                    break;
                                default:
                                    tmpTbl.MeasurementType = "Units";
                                    tmpTbl.Measurement = "Units";
                                    break;
                            }
                            // A NULL quantity reads as zero, which later sends the row to the
                            // zero-amount branch.
                            decimal NumUnitsReceived = SQLdta.IsDBNull(2) ? Convert.ToDecimal(0.00) : Convert.ToDecimal(SQLdta.GetValue(2));
                            decimal Price = DB.SQLGetDecimal(SQLdta, 3);
                            double Tax = SBase.Utils.SQLGetDouble(SQLdta[4]);
                            decimal DiscountValue = DB.SQLGetDecimal(SQLdta, 5);
                            // UnitPrice is stored excluding tax, and addTax gives the inclusive
                            // unit price; for example, 10.00 at 15 percent becomes 11.50.
                            decimal InvoicPriceIncl = Convert.ToDecimal(addTax(Tax, Convert.ToDouble(Price)));
                            // A positive Discount amount, with tax added, is spread over the
                            // received units and added to the inclusive unit price. Example: 4
                            // units at 11.50 with 15 percent tax and a 2.00 discount give (46.00 +
                            // 2.30) / 4 = 12.075. With zero units this division throws, and the
                            // catch returns the rows gathered so far.
                            if (DiscountValue > 0.0M)
                            {
                                InvoicPriceIncl = ((InvoicPriceIncl * NumUnitsReceived) + Convert.ToDecimal(addTax(Tax, Convert.ToDouble(DiscountValue)))) / NumUnitsReceived;
                                Price = ((Price * NumUnitsReceived) + DiscountValue) / NumUnitsReceived;
                            }
                            tmpTbl.UnitsOrdered = NumUnitsReceived;

                            if (InvoicPriceIncl > 0.00M && NumUnitsReceived > 0)
                            {
                                // Rounds the unit price to two places through a "0.00" string and
                                // builds the line total from that rounded price, so the total
                                // matches the shown price: 12.075 becomes 12.08, and 4 units give
                                // 48.32.
                                tmpTbl.UnitPriceIncl = Convert.ToDecimal(InvoicPriceIncl.ToString("0.00"));
                                decimal priceIncl = Convert.ToDecimal((Convert.ToDecimal(InvoicPriceIncl.ToString("0.00")) * NumUnitsReceived).ToString("0.00"));
                                tmpTbl.TotalIncl = priceIncl;
                                // Takes the exclusive total back out of the rounded inclusive
                                // total, so 48.32 at 15 percent gives 42.02 after rounding.
                                decimal priceExcl = Convert.ToDecimal(removeTax(Convert.ToDecimal(Tax), priceIncl));
                                tmpTbl.TotalExcl = Convert.ToDecimal(priceExcl.ToString("0.00"));
                            }
                            else
                            {
                                // Rows without a positive price and a positive quantity show zero
                                // for every amount.
                                tmpTbl.UnitPriceIncl = 0.00M;
                                tmpTbl.TotalIncl = 0.00M;
                                tmpTbl.TotalExcl = 0.00M;
                            }
                            tmpTbl.UnitsOutstanding = NumUnitsReceived;
                            tmpTbl.Remarks = "";
                            tmpTbl.UnitsRecieved = 0.00M;
                            tblCollection.Add(tmpTbl);
                        }
                    }
                }
                return tblCollection;
            }
            catch (Exception ex)
            {
                SBase.Utils.WriteLog(ex, SBase.Utils.LogType.Console);
            }
            return tblCollection;
        }
        /// <summary>
        /// Loads an order's stored lines for editing, or for copying into a new order when
        /// pCopyOrder is true. When copying, received units are reset to zero, so the whole ordered
        /// quantity is outstanding. PriceIncl is read as the line total, and pTaxPerc is the rate
        /// used to back out the exclusive total. Errors are logged and the rows read so far are
        /// returned.
        /// </summary>
        public static List<Structs.PurchaseOrderTableInfo> GetExistingPurchaseOrderTableInfo(string pOrderNumber,bool pCopyOrder,decimal pTaxPerc)
        {
            List<Structs.PurchaseOrderTableInfo> tblCollection = new List<Structs.PurchaseOrderTableInfo>();

            try
            {
                string query = "SELECT GoodsID,ProductID,MeasurementID,UnitsOrdered,UnitsReceived,PriceIncl,Remarks,ExcludeVat " +
                    "FROM SdlPurchaseOrderDetail " +
                    "WHERE OrderNumber=" + SBase.Utils.SQLString(pOrderNumber, false);

                using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    DB.CreateCommand(query);
                    using (IDataReader SQLdta = DB.ExecuteReader())
                    {
                        while (SQLdta.Read())
                        {
                            Structs.PurchaseOrderTableInfo tmpTbl = new Structs.PurchaseOrderTableInfo();
                            tmpTbl.GoodsID = DB.SQLGetId(SQLdta, 0);
                            tmpTbl.ProductID = DB.SQLGetId(SQLdta, 1);
                            tmpTbl.Product = SdhProducts.GetProductName(tmpTbl.ProductID);
                            tmpTbl.Description = SdhProducts.GetProductDescription(tmpTbl.ProductID);
                            switch (SdlCache.GetProductMeasurementType(tmpTbl.ProductID))
                            {
                                case Enums.MeasurementTypes.Volume:
                                    tmpTbl.MeasurementType = "ml";
                                    tmpTbl.Measurement = (DB.SQLGetId(SQLdta, 2) > 0) ? SdlCache.ProductVolumes.Find(V => V.VolumeID == DB.SQLGetId(SQLdta, 2)).Name.ToString() : "Litre";
                                    break;
                                case Enums.MeasurementTypes.Weight:
                                    tmpTbl.MeasurementType = "mg";
                                    tmpTbl.Measurement = (DB.SQLGetId(SQLdta, 2) > 0) ? SdlCache.ProductWeights.Find(W => W.WeightID == DB.SQLGetId(SQLdta, 2)).Name.ToString() : "Kilogram";
                                    break;
                                default:
                                    tmpTbl.MeasurementType = "Units";
                                    tmpTbl.Measurement = "Units";
                                    break;
                            }
                            decimal UnitsOrdered = SQLdta.IsDBNull(3) ? Convert.ToDecimal(0.00) : Convert.ToDecimal(SQLdta.GetValue(3));
                            decimal UnitsRecieved = (pCopyOrder) ? 0.00M : Convert.ToDecimal(SQLdta.GetValue(4));
                            decimal PriceIncl = Convert.ToDecimal((DB.SQLGetDecimal(SQLdta, 5)).ToString("0.00"));
                            string Remarks = DB.SQLGetString(SQLdta, 6);
                            // Outstanding is ordered minus received; for example, 10 ordered and 4
                            // received leaves 6.
                            decimal UnitsOutstanding = Convert.ToDecimal(UnitsOrdered) - Convert.ToDecimal(UnitsRecieved);
                            bool ExclVat = DB.SQLGetBoolean(SQLdta, 7);
                            tmpTbl.UnitsOrdered = UnitsOrdered;
                            
                            if (PriceIncl > 0.00M && UnitsOrdered>0.00M)
                            {
                                // The unit price is derived from the stored line total, so 115.00
                                // for 10 units shows 11.50 each. Lines flagged ExcludeVat keep the
                                // total as their exclusive amount. Other lines have pTaxPerc
                                // removed, so 115.00 at 15 percent gives 100.00.
                                tmpTbl.UnitPriceIncl = Convert.ToDecimal((PriceIncl / UnitsOrdered).ToString("0.00"));
                                tmpTbl.TotalIncl = PriceIncl;
                                tmpTbl.TotalExcl = (ExclVat ? PriceIncl : Convert.ToDecimal(removeTax(pTaxPerc, PriceIncl).ToString("0.00")));
                            }
                            else
                            {
                                tmpTbl.UnitPriceIncl = 0.00M;
                                tmpTbl.TotalIncl = 0.00M;
                                tmpTbl.TotalExcl = 0.00M;
                            }
                            tmpTbl.Remarks = Remarks;
                            tmpTbl.UnitsRecieved = Convert.ToDecimal(UnitsRecieved);
                            tmpTbl.UnitsOutstanding = Convert.ToDecimal(UnitsOutstanding);
                            tmpTbl.ExclVat = ExclVat;

                            tblCollection.Add(tmpTbl);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SBase.Utils.WriteLog(ex, SBase.Utils.LogType.Console);
            }
            return tblCollection;
        }
        /// <summary>
        /// Builds one blank grid row for each cached product that passes every filter: active,
        /// purchasable, not a small product or recipe, ProductTypeID of at least 1000, and accepted
        /// by SdlCache.IsNonAccommodation. Prices come from the product's last price, which is
        /// treated as exclusive of tax. Unlike the other readers, this one rethrows errors wrapped
        /// instead of logging them.
        /// </summary>
        public static List<Structs.PurchaseOrderTableInfo> GetNewPOProducts(double pTaxPercentage)
        {
            List<Structs.PurchaseOrderTableInfo> tblCollection = new List<Structs.PurchaseOrderTableInfo>();

            try
            {
                Structs.PurchaseOrderTableInfo tmpTbl = new Structs.PurchaseOrderTableInfo();
                foreach (SdhProduct tmpProd in SdlCache.Products)
                {
                    if (tmpProd.IsActive && tmpProd.CanBePurchased && !tmpProd.IsSmallProduct && !tmpProd.IsRecipe && tmpProd.ProductTypeID>=1000 && SdlCache.IsNonAccommodation(tmpProd.ProductID))
                    {
                        decimal pricePer = SdhProduct.GetProductLastPrice(tmpProd.ProductID);

                        tmpTbl.GoodsID = -1;
                        tmpTbl.ProductID = tmpProd.ProductID;
                        tmpTbl.ProductTypeID = tmpProd.ProductTypeID;
                        tmpTbl.SubCategoryID = tmpProd.SubCategoryID;
                        tmpTbl.Product = tmpProd.Name;
                        tmpTbl.Description = tmpProd.Description;
                        tmpTbl.MeasurementType = "";
                        tmpTbl.Measurement = "";
                        tmpTbl.UnitsOrdered = 0;
                        // Rounds both unit prices to two places, so a last price of 10.00 at 15
                        // percent gives 11.50 inclusive and 10.00 exclusive.
                        tmpTbl.UnitPriceIncl = Math.Round(Convert.ToDecimal(addTax(pTaxPercentage, Convert.ToDouble(pricePer))), 2);
                        tmpTbl.UnitPriceExcl = Math.Round(Convert.ToDecimal(pricePer), 2);
                        tmpTbl.TotalIncl = 0;
                        tmpTbl.TaxAmount = 0;
                        tmpTbl.TotalExcl = 0;
                        tmpTbl.Remarks = "";
                        tmpTbl.UnitsRecieved = 0.00M;
                        tmpTbl.UnitsOutstanding = 0.00M;
                        tmpTbl.ExclVat = false;
                        tmpTbl.Visible = true;
                        // MeasurementTypeID 0, 1 and 2 map to units, volume and weight, and any
                        // other id keeps the empty strings set above. When a volume or weight is
                        // Unspecified, it is replaced with a prompt naming the unit to enter.
                        switch (tmpProd.MeasurementTypeID)
                        {
                            case 0: //Unit
                                tmpTbl.Measurement = "Units";
                                tmpTbl.MeasurementType = "Units";
                                break;
                            case 1: //Volume
                                tmpTbl.Measurement = SdlCache.GetProductMeasurementString(tmpProd);
                                tmpTbl.MeasurementType = "ml";
                                if (tmpTbl.Measurement == "Unspecified")
                                    tmpTbl.Measurement = "Enter in Litre";
                                break;
                            case 2: //Weight
                                tmpTbl.Measurement = SdlCache.GetProductMeasurementString(tmpProd);
                                tmpTbl.MeasurementType = "mg";
                                if (tmpTbl.Measurement == "Unspecified")
                                    tmpTbl.Measurement = "Enter in KG";
                                break;
                        }
                        tblCollection.Add(tmpTbl);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not get new grv products!", ex);
            }
            return tblCollection;
        }
        /// <summary>
        /// Multiplies by one plus the rate, so 100 at 15 percent gives 115, and a zero rate returns
        /// the amount unchanged.
        /// </summary>
        private static double addTax(double pTaxPercentage, double pAmountExcl)
        {
            return pAmountExcl * (1 + ((pTaxPercentage / 100)));
        }
        /// <summary>
        /// Subtracts the tax share from the inclusive amount, which equals dividing by one plus the
        /// rate: 115 at 15 percent gives 100.
        /// </summary>
        private static decimal removeTax(decimal pTaxPercentage, decimal pAmountInc)
        {
            return pAmountInc - getTaxAmount(pTaxPercentage, pAmountInc);
        }
        /// <summary>
        /// Gives the tax portion inside an inclusive amount: 115 - 115 / 1.15 = 15. A rate of -100
        /// makes the divisor zero, so the decimal division throws.
        /// </summary>
        private static decimal getTaxAmount(decimal pTaxPercentage, decimal pAmountIncl)
        {
            return pAmountIncl - (pAmountIncl / (1 + (pTaxPercentage / 100)));
        }
    }
}
