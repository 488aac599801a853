/*
 * Keeps goods-received records in three tables: headers in SdlGoodsReceivedHeader, product lines
 * in SdlGoodsReceivedDetail and returned lines in SdlGoodsReturnedDetail, all linked by order
 * number, with stock rows in SdlGoodsOnHand also keyed by it. GoodsReceivedHeader saves and loads
 * the header, GoodsReceivedDetails saves and loads the lines and builds display rows, and
 * GoodsReturnedDetails records returns and lowers stock; the outer class lists, deletes and
 * reprices receipts. Each operation opens its own database handler and disposes it right after. A
 * header gets its InvoiceAmount only from UpdateOrderTotals; a header still NULL there is removed
 * the next time GetGoodsReceivedList runs. Renaming an order number must touch header, detail and
 * on-hand rows together, which changeOrderNumber and UpdateCopyGRVReference each do.
 */
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using SBase;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;

namespace BelraBex
{
    /// <summary>
    /// Holds the static list, delete and cost-price operations, and nests the header, detail,
    /// return and list-row types that the rest of the file works with.
    /// </summary>
    public class GoodsReceived
    {
        /// <summary>
        /// Returns one row per order received in the date range, optionally for one supplier.
        /// Before reading, every header with a NULL InvoiceAmount is deleted, so a receipt that
        /// never had its totals written is gone from both the list and the table. When pShowReturns
        /// is true, only orders with at least one returned line are kept; when false, all orders
        /// are kept. Failures are logged and rethrown wrapped.
        /// </summary>
        public static List<GoodsReceivedListDetails> GetGoodsReceivedList(int pSupplierID, DateTime pStartDate, DateTime pEndDate, bool pShowReturns)
        {
            List<GoodsReceivedListDetails> goodsReceivedList = new List<GoodsReceivedListDetails>();
            try
            {
                // Runs before the SELECT so that headers without totals never show up in the list.
                deleteZeroGRVs();
                // The LEFT JOIN to the returned-detail table yields one row per returned line, so
                // an order with three returned lines comes back three times; the loop below drops
                // the repeats. ReturnOrder is '' when the order has no returns.
                string sql = "SELECT head.OrderNumber,head.DateTimeReceived,head.SupplierID,head.InvoiceNumber,head.InvoiceAmount,head.ReceivingUserID ,ISNULL(sdg.OrderNumber,'') AS ReturnOrder FROM SdlGoodsReceivedHeader AS head LEFT JOIN SdlGoodsReturnedDetail sdg ON head.OrderNumber = sdg.OrderNumber WHERE DateTimeReceived>=@StartDate AND DateTimeReceived<=@EndDate";
                // A supplier ID of zero or less means no supplier filter, so all suppliers are
                // listed.
                if (pSupplierID > 0)
                    sql += " AND head.SupplierID=" + Utils.SQLObjectGetId(pSupplierID);
                sql += " ORDER BY head.DateTimeReceived";
                List<Structs.DBParam> paramList = new List<Structs.DBParam>();
                Structs.DBParam param = new Structs.DBParam
                {
                    Name = "@StartDate",
                    DBType = DbType.DateTime,
                    Value = pStartDate.Date
                };
                paramList.Add(param);
                // The end bound is moved to the last second of the end day, so a header received
                // at 18:30 on the end day still counts while the next day's midnight does not. The
                // start bound is cut to midnight of the start day.
                param = new Structs.DBParam
                {
                    Name = "@EndDate",
                    DBType = DbType.DateTime,
                    Value = pEndDate.Date.AddDays(1.0).AddSeconds(-1.0)
                };
                paramList.Add(param);
                using (IDatabase databaseHandler = DatabaseHandler.GetDatabaseHandler(""))
                {
                    databaseHandler.CreateCommand(sql, null);
                    foreach (Structs.DBParam dbParam in paramList)
                        databaseHandler.AddParameter(dbParam.Name, dbParam.DBType, dbParam.Value, ParameterDirection.Input);
                    using (DbDataReader dr = databaseHandler.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            GoodsReceivedListDetails receivedListDetails = new GoodsReceivedListDetails();
                            // The duplicates are found with a linear scan of the rows kept so far,
                            // and the first row read for an order is the one kept. Rows come
                            // ordered by receive time, so repeats of one order are compared
                            // against every row collected before them.
                            bool alreadyListed = false;
                            string orderNumber = databaseHandler.SQLGetString(dr, 0);
                            for (int index = 0; index < goodsReceivedList.Count; ++index)
                            {
                                if (goodsReceivedList[index].OrderNumber == orderNumber)
                                {
                                    alreadyListed = true;
                                    break;
                                }
                            }
                            if (!alreadyListed)
                            {
                                receivedListDetails.OrderNumber = orderNumber;
                                receivedListDetails.DateReceived = databaseHandler.SQLGetDateTime(dr, 1);
                                receivedListDetails.AccountID = databaseHandler.SQLGetId(dr, 2);
                                // Account and user names come from the cache by ID, not from the
                                // query.
                                receivedListDetails.AccountName = GarletorCache.GetAccountName(receivedListDetails.AccountID);
                                // A stored invoice number of "?" is shown as an empty string.
                                receivedListDetails.InvoiceNumber = databaseHandler.SQLGetString(dr, 3) == "?" ? "" : databaseHandler.SQLGetString(dr, 3);
                                receivedListDetails.InvoiceAmount = databaseHandler.SQLGetDecimal(dr, 4);
                                receivedListDetails.UserID = Convert.ToInt32(databaseHandler.SQLGetId(dr, 5));
                                receivedListDetails.UserName = GarletorCache.GetUserFirstLastName(receivedListDetails.UserID);
                                // A non-empty ReturnOrder from the join marks the order as having
                                // returns.
                                receivedListDetails.IsReturned = databaseHandler.SQLGetString(dr, 6).Length > 0;
                                // With pShowReturns false every row passes. With it true, only
                                // returned orders are added; a skipped order is never put in the
                                // list, so a later duplicate of it is tested again and skipped
                                // again.
                                if (!pShowReturns || receivedListDetails.IsReturned)
                                    goodsReceivedList.Add(receivedListDetails);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The failure is logged here and then rethrown with a fixed message and the
                // original as inner exception.
                Utils.WriteLog(ex);
                throw new Exception("Could not get goods received list data", ex);
            }
            return goodsReceivedList;
        }

        /// <summary>
        /// Deletes every header whose InvoiceAmount is NULL, which is the state Save leaves a new
        /// header in until UpdateOrderTotals runs. Only header rows are touched; any detail rows
        /// under those order numbers stay. A timeout of 0 is passed, as in the other bulk deletes
        /// here.
        /// </summary>
        private static void deleteZeroGRVs()
        {
            try
            {
                string sql = "DELETE FROM SdlGoodsReceivedHeader WHERE InvoiceAmount IS NULL";
                using (IDatabase databaseHandler = DatabaseHandler.GetDatabaseHandler(""))
                {
                    databaseHandler.CreateCommand(sql, null);
                    databaseHandler.SetCommandTimeout(0);
                    databaseHandler.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex);
                throw new Exception("Could not delete zero grv's", ex);
            }
        }

        /// <summary>
        /// Undoes a receipt: first it reverses stock for each line, then it deletes the header,
        /// then the detail rows, each in a separate command. Stock must be reversed first because
        /// the quantities and storage area are read from the detail and header rows that the later
        /// deletes remove. It returns true when no step throws; any failure is logged and rethrown
        /// with the order number.
        /// </summary>
        public static bool DeleteGoodsReceived(string pOrderNumber, int pActiveUserID)
        {
            try
            {
                // The inner join pulls StorageAreaID from the header, so a detail line without a
                // header row is not reversed.
                string sql1 = "SELECT ProductID,NumUnitsReceived,StorageAreaID FROM SdlGoodsReceivedDetail INNER JOIN SdlGoodsReceivedHeader ON SdlGoodsReceivedDetail.OrderNumber=SdlGoodsReceivedHeader.OrderNumber WHERE SdlGoodsReceivedDetail.OrderNumber=" + Utils.SQLString(pOrderNumber, true);
                using (IDatabase databaseHandler = DatabaseHandler.GetDatabaseHandler(""))
                {
                    databaseHandler.CreateCommand(sql1, null);
                    using (DbDataReader dr = databaseHandler.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            int pProductID = databaseHandler.SQLGetId(dr, 0);
                            // A NULL NumUnitsReceived counts as zero, which reverses nothing for
                            // that line.
                            decimal quantity = dr.IsDBNull(1) ? 0M : Convert.ToDecimal(dr[1]);
                            int pStorageAreaID = databaseHandler.SQLGetId(dr, 2);
                            // Both the stock change and the quantity change are the negated
                            // received units, so a line that received 12 units passes -12 and -12.
                            decimal pChange = quantity * -1M;
                            decimal pQuantityChange = quantity * -1M;

                            // Called while the reader on this handler is still open, once per
                            // detail line.
                            SdhProduct.UpdateStockOnHand(pProductID, pStorageAreaID, pChange, pQuantityChange, false, pActiveUserID, 0M, "", "", -1);
                        }
                    }
                }
                // The header goes before the details; if the detail delete then fails, the lines
                // remain without a header and the error is rethrown.
                string sql2 = "DELETE FROM SdlGoodsReceivedHeader WHERE OrderNumber=" + Utils.SQLString(pOrderNumber, true);
                using (IDatabase databaseHandler = DatabaseHandler.GetDatabaseHandler(""))
                {
                    databaseHandler.CreateCommand(sql2, null);
                    databaseHandler.SetCommandTimeout(0);
                    databaseHandler.ExecuteNonQuery();
                }
                string sql3 = "DELETE FROM SdlGoodsReceivedDetail WHERE OrderNumber=" + Utils.SQLString(pOrderNumber, true);
                using (IDatabase databaseHandler = DatabaseHandler.GetDatabaseHandler(""))
                {
                    databaseHandler.CreateCommand(sql3, null);
                    databaseHandler.SetCommandTimeout(0);
                    databaseHandler.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex);
                throw new Exception("Error deleting Goods received :" + pOrderNumber, ex);
            }
            // Reached only after all three steps succeed; every failure path throws instead of
            // returning false.
            return true;
        }

        /// <summary>
        /// Sets each listed product's cost price to the line's unit price and saves it. A null or
        /// empty list does nothing. When a product appears twice, the later line's price is the one
        /// left saved. Failures are wrapped and rethrown without being logged, and products saved
        /// before the failure keep their new price.
        /// </summary>
        public static void UpdateGRVProductCostPrices(List<Structs.DetailsStruct> pDetails)
        {
            if (pDetails == null || pDetails.Count <= 0)
                return;
            try
            {
                foreach (Structs.DetailsStruct pDetail in pDetails)
                {
                    SdhProduct product = SdhProducts.GetProduct(pDetail.ProductID);
                    product.CostPrice = pDetail.UnitPrice;
                    product.Save();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not update grv product Cost Price", ex);
            }
        }

        /// <summary>
        /// A header in memory: the properties are filled by the UI or by GetGRVHeaderDetails and
        /// written back by Save. The static members work on the header table directly by order
        /// number.
        /// </summary>
        public class GoodsReceivedHeader
        {
            private string mOrderNumber;
            private string mInvoiceNumber;
            private double mTaxPercentage;
            private double mSupplierDiscount;
            private string mVenueAccountNumber;
            private GarletorAccount mSupplier;
            private int mStorageAreaID;
            private int mUserID;
            private bool mDiscountInclTax;
            /// <summary>
            /// Invoice and delivery amounts default to tax-inclusive; discount defaults to
            /// exclusive. A header built with new and saved without setting these stores those
            /// defaults.
            /// </summary>
            private bool mInvoiceInclTax = true;
            private bool mDeliveryInclTax = true;
            private decimal mDeliveryCost;
            private decimal mDeliveryTaxAmount;
            private DateTime mDeliveryDate;
            private int mSupplierContactID;
            private string mContactTel;
            private string mContactCell;

            /// <summary>
            /// Written with SQLSetIdStr by Save and read back from column 13 by
            /// GetGRVHeaderDetails.
            /// </summary>
            public int CurrencyNumber { get; set; }

            public decimal ForeignRate { get; set; }

            public bool DeliveryIncludeTax
            {
                get
                {
                    return this.mDeliveryInclTax;
                }
                set
                {
                    this.mDeliveryInclTax = value;
                }
            }

            public decimal DeliveryTaxAmount
            {
                get
                {
                    return this.mDeliveryTaxAmount;
                }
                set
                {
                    this.mDeliveryTaxAmount = value;
                }
            }

            public string OrderNumber
            {
                get
                {
                    return this.mOrderNumber;
                }
                set
                {
                    this.mOrderNumber = value;
                }
            }

            public string InvoiceNumber
            {
                get
                {
                    return this.mInvoiceNumber;
                }
                set
                {
                    this.mInvoiceNumber = value;
                }
            }

            public double TaxPercentage
            {
                get
                {
                    return this.mTaxPercentage;
                }
                set
                {
                    this.mTaxPercentage = value;
                }
            }

            public double SupplierDiscount
            {
                get
                {
                    return this.mSupplierDiscount;
                }
                set
                {
                    this.mSupplierDiscount = value;
                }
            }

            public string VenueAccountNumber
            {
                get
                {
                    return this.mVenueAccountNumber;
                }
                set
                {
                    this.mVenueAccountNumber = value;
                }
            }

            public GarletorAccount Supplier
            {
                get
                {
                    return this.mSupplier;
                }
                set
                {
                    this.mSupplier = value;
                }
            }

            public int StorageAreaID
            {
                get
                {
                    return this.mStorageAreaID;
                }
                set
                {
                    this.mStorageAreaID = value;
                }
            }

            public int UserID
            {
                get
                {
                    return this.mUserID;
                }
                set
                {
                    this.mUserID = value;
                }
            }

            public bool DiscountInclTax
            {
                get
                {
                    return this.mDiscountInclTax;
                }
                set
                {
                    this.mDiscountInclTax = value;
                }
            }

            public decimal DeliveryCost
            {
                get
                {
                    return this.mDeliveryCost;
                }
                set
                {
                    this.mDeliveryCost = value;
                }
            }

            public bool InvoiceInclTax
            {
                get
                {
                    return this.mInvoiceInclTax;
                }
                set
                {
                    this.mInvoiceInclTax = value;
                }
            }

            public DateTime DeliveryDate
            {
                get
                {
                    return this.mDeliveryDate;
                }
                set
                {
                    this.mDeliveryDate = value;
                }
            }

            public int SupplierContactID
            {
                get
                {
                    return this.mSupplierContactID;
                }
                set
                {
                    this.mSupplierContactID = value;
                }
            }

            public string ContactTel
            {
                get
                {
                    return this.mContactTel;
                }
                set
                {
                    this.mContactTel = value;
                }
            }

            public string ContactCell
            {
                get
                {
                    return this.mContactCell;
                }
                set
                {
                    this.mContactCell = value;
                }
            }

            public bool Save(string pOldOrderNumber)
            {
                bool saved;
                string sql;
                // An existing row under the old number, or an unchanged number, selects UPDATE
                // keyed on the old number. Otherwise a new row is inserted with a
                // sequence-generated header ID. Numeric values go in through ToString with the
                // invariant culture, so a decimal comma never ends up in the SQL.
                if (Utils.CountRows("SdlGoodsReceivedHeader", "WHERE OrderNumber=" + Utils.SQLString(pOldOrderNumber, false)) > 0 || pOldOrderNumber == this.mOrderNumber)
                    sql = "UPDATE SdlGoodsReceivedHeader SET OrderNumber=" + Utils.SQLString(this.mOrderNumber, false) + ",InvoiceNumber=" + Utils.SQLString(this.mInvoiceNumber, true) + ",SupplierID=" + Utils.SQLSetIdStr(this.mSupplier.accountID) + ",VenueAccountNumber=" + Utils.SQLString(this.mVenueAccountNumber, false) + ",ReceivingUserID=" + Utils.SQLSetIdStr(this.mUserID) + ",StorageAreaID=" + Utils.SQLSetIdStr(this.mStorageAreaID) + ",InvoiceTaxPerc=" + this.mTaxPercentage.ToString(CultureInfo.InvariantCulture) + ",DiscountAmount=" + this.mSupplierDiscount.ToString(CultureInfo.InvariantCulture) + ",DiscountIncTax=" + DatabaseHandler.SQLBoolean(this.mDiscountInclTax) + ",DeliveryCost=" + this.mDeliveryCost.ToString(CultureInfo.InvariantCulture) + ",InvoiceInclTax=" + DatabaseHandler.SQLBoolean(this.mInvoiceInclTax) + ",DeliveryCostInclTax=" + DatabaseHandler.SQLBoolean(this.mDeliveryInclTax) + ",DeliveryCostTaxAmount=" + this.mDeliveryTaxAmount.ToString(CultureInfo.InvariantCulture) + ",CurrencyNumber=" + Utils.SQLSetIdStr(this.CurrencyNumber) + ",ForeignRate=" + this.ForeignRate.ToString(CultureInfo.InvariantCulture) + ",SupplierContactID=" + Utils.SQLSetIdStr(this.mSupplierContactID) + ",SupplierContactTelNo=" + Utils.SQLString(this.mContactTel, true) + ",SupplierContactCellNo=" + Utils.SQLString(this.mContactCell, true) + " WHERE OrderNumber=" + Utils.SQLString(pOldOrderNumber, false);
                else
                {
                    new SdlContact(this.mSupplier.defaultContactID);
                    // The header ID is taken from SdlSequence when the SQL is built, so the value
                    // is used up even if the INSERT then fails.
                    sql = "INSERT INTO SdlGoodsReceivedHeader (GoodsReceivedHeaderID,OrderNumber,InvoiceNumber,SupplierID,VenueAccountNumber,DateTimeReceived,ReceivingUserID,StorageAreaID,InvoiceTaxPerc,DiscountAmount,DiscountIncTax,DeliveryCost,InvoiceInclTax,DeliveryCostInclTax,DeliveryCostTaxAmount,CurrencyNumber,ForeignRate,SupplierContactID,SupplierContactTelNo,SupplierContactCellNo) VALUES (" + SdlSequence.GetNextValue("SdlGoodsReceivedHeader").ToString() + "," + Utils.SQLString(this.mOrderNumber, false) + "," + Utils.SQLString(this.mInvoiceNumber, true) + "," + Utils.SQLSetIdStr(this.mSupplier.accountID) + "," + Utils.SQLString(this.mVenueAccountNumber, false) + ",@Date," + Utils.SQLSetIdStr(this.mUserID) + "," + Utils.SQLSetIdStr(this.mStorageAreaID) + "," + this.mTaxPercentage.ToString(CultureInfo.InvariantCulture) + "," + this.mSupplierDiscount.ToString(CultureInfo.InvariantCulture) + "," + DatabaseHandler.SQLBoolean(this.mDiscountInclTax) + "," + this.mDeliveryCost.ToString(CultureInfo.InvariantCulture) + "," + DatabaseHandler.SQLBoolean(this.mInvoiceInclTax) + "," + DatabaseHandler.SQLBoolean(this.mDeliveryInclTax) + "," + this.mDeliveryTaxAmount.ToString(CultureInfo.InvariantCulture) + "," + Utils.SQLSetIdStr(this.CurrencyNumber) + "," + this.ForeignRate.ToString(CultureInfo.InvariantCulture) + "," + Utils.SQLSetIdStr(this.mSupplierContactID) + "," + Utils.SQLString(this.mContactTel, true) + "," + Utils.SQLString(this.mContactCell, true) + ")";
                }
                try
                {
                    using (IDatabase databaseHandler = DatabaseHandler.GetDatabaseHandler(""))
                    {
                        databaseHandler.CreateCommand(sql, null);
                        // The @Date parameter is added for both branches; only the INSERT text
                        // refers to it.
                        databaseHandler.AddParameter("@Date", DbType.DateTime, this.mDeliveryDate, ParameterDirection.Input);
                        saved = databaseHandler.ExecuteNonQuery() > 0;
                    }
                }
                catch (Exception ex)
                {
                    Utils.WriteLog(ex);
                    throw new Exception("Could not save Header", ex);
                }
                // Runs after the header write and outside its try, so a failure here comes from
                // changeOrderNumber's own wrapping. It also runs after an INSERT whose old number
                // differs from the new one.
                if (pOldOrderNumber != this.mOrderNumber)
                    this.changeOrderNumber(pOldOrderNumber, this.mOrderNumber);
                return saved;
            }

            /// <summary>
            /// Moves SdlGoodsOnHand rows and then SdlGoodsReceivedDetail rows from the old order
            /// number to the new one. The steps run in that order and are separate commands: if the
            /// on-hand update throws, the detail rows are not moved. Failures are wrapped without
            /// logging.
            /// </summary>
            private void changeOrderNumber(string pOldOrderNumber, string pNewOrderNumber)
            {
                // Only the order number changes; quantities and other columns on the on-hand rows
                // are left as they are.
                string onHandSql = "UPDATE SdlGoodsOnHand SET OrderNumber=" + Utils.SQLString(pNewOrderNumber, false) + " WHERE OrderNumber=" + Utils.SQLString(pOldOrderNumber, false);
                try
                {
                    using (IDatabase databaseHandler = DatabaseHandler.GetDatabaseHandler(""))
                    {
                        databaseHandler.CreateCommand(onHandSql, null);
                        databaseHandler.AddParameter("@Date", DbType.DateTime, DateTime.Now, ParameterDirection.Input);
                        databaseHandler.ExecuteNonQuery();
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("Could not update OrderNumber", ex);
                }
                // Runs only after the on-hand update succeeded.
                string detailSql = "UPDATE SdlGoodsReceivedDetail SET OrderNumber=" + Utils.SQLString(pNewOrderNumber, false) + " WHERE OrderNumber=" + Utils.SQLString(pOldOrderNumber, false);
                try
                {
                    using (IDatabase databaseHandler = DatabaseHandler.GetDatabaseHandler(""))
                    {
                        databaseHandler.CreateCommand(detailSql, null);
                        databaseHandler.AddParameter("@Date", DbType.DateTime, DateTime.Now, ParameterDirection.Input);
                        databaseHandler.ExecuteNonQuery();
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("Could not update OrderNumber", ex);
                }
            }

            /// <summary>
            /// Writes the invoice total and tax total onto the header. This is the step that gives
            /// a header a non-NULL InvoiceAmount and so keeps it out of deleteZeroGRVs. It returns
            /// true once the command runs, even when no header matched the number; failures are
            /// wrapped and rethrown without logging.
            /// </summary>
            public static bool UpdateOrderTotals(string pOrderNumber, double pOrderTotal, double pOrderTaxTotal)
            {
                bool updated;
                string sql = "UPDATE SdlGoodsReceivedHeader SET InvoiceAmount=@InvoiceAmount,InvTaxTotal=@InvTaxTotal WHERE OrderNumber=" + Utils.SQLString(pOrderNumber, false);
                try
                {
                    using (IDatabase databaseHandler = DatabaseHandler.GetDatabaseHandler(""))
                    {
                        databaseHandler.CreateCommand(sql, null);
                        // The double totals are passed with DbType.Decimal, so the provider
                        // converts them to decimal when the command runs.
                        databaseHandler.AddParameter("@InvoiceAmount", DbType.Decimal, pOrderTotal, ParameterDirection.Input);
                        databaseHandler.AddParameter("@InvTaxTotal", DbType.Decimal, pOrderTaxTotal, ParameterDirection.Input);
                        databaseHandler.ExecuteNonQuery();
                    }
                    updated = true;
                }
                catch (Exception ex)
                {
                    throw new Exception("Could not update Header", ex);
                }
                return updated;
            }

            /// <summary>
            /// Asks the GenerateNewInternalOrderNumber stored procedure for the next internal order
            /// number and returns the first column of its first row. If the procedure returns no
            /// rows or throws, the result is "PO1"; errors are logged and not rethrown, so callers
            /// always get a string.
            /// </summary>
            public static string GenerateNewInternalOrderNumber()
            {
                string orderNumber = "PO1";
                try
                {
                    using (IDatabase databaseHandler = DatabaseHandler.GetDatabaseHandler(""))
                    {
                        databaseHandler.CreateCommand("GenerateNewInternalOrderNumber", null);
                        databaseHandler.SetCommandType(CommandType.StoredProcedure);
                        using (DbDataReader dr = databaseHandler.ExecuteReader())
                        {
                            if (dr.Read())
                                orderNumber = databaseHandler.SQLGetString(dr, 0);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Utils.WriteLog(ex);
                }
                return orderNumber;
            }

            /// <summary>
            /// True when at least one header names this account as supplier. The ID is written into
            /// the SQL as its plain ToString value, and there is no try, so database errors reach
            /// the caller unwrapped.
            /// </summary>
            internal static bool HasGRVForAccount(int pAccountID)
            {
                bool hasGRV = false;
                string sql = "SELECT COUNT(OrderNumber) FROM SdlGoodsReceivedHeader WHERE SupplierID=" + pAccountID.ToString();
                using (IDatabase databaseHandler = DatabaseHandler.GetDatabaseHandler(""))
                {
                    databaseHandler.CreateCommand(sql, null);
                    using (DbDataReader dr = databaseHandler.ExecuteReader())
                    {
                        // The COUNT is read through SQLGetId, and any value above zero counts as
                        // having a record.
                        if (dr.Read())
                            hasGRV = databaseHandler.SQLGetId(dr, 0) > 0;
                    }
                }
                return hasGRV;
            }

            /// <summary>
            /// Deletes only the header row for the order; detail, return and stock rows are left
            /// alone. Returns true when a row was deleted; errors are logged and give false.
            /// </summary>
            public static bool DeleteGRVHeader(string pOrderNumber)
            {
                bool deleted = false;
                try
                {
                    string sql = "DELETE FROM SdlGoodsReceivedHeader WHERE OrderNumber=" + Utils.SQLString(pOrderNumber, true);
                    using (IDatabase databaseHandler = DatabaseHandler.GetDatabaseHandler(""))
                    {
                        databaseHandler.CreateCommand(sql, null);
                        databaseHandler.SetCommandTimeout(0);
                        deleted = databaseHandler.ExecuteNonQuery() > 0;
                    }
                }
                catch (Exception ex)
                {
                    Utils.WriteLog(ex);
                }
                return deleted;
            }

            /// <summary>
            /// Loads a header by order number. With pCopyGRV true the order number and invoice
            /// number are blanked and the delivery date is set to now, so the result can be saved
            /// as a new receipt. If no row matches, a fresh header with its defaults and a null
            /// Supplier comes back. Errors are logged and swallowed, and whatever fields were set
            /// before the failure are returned.
            /// </summary>
            public static GoodsReceivedHeader GetGRVHeaderDetails(string pOrderNumber, bool pCopyGRV)
            {
                GoodsReceivedHeader goodsReceivedHeader = new GoodsReceivedHeader();
                try
                {
                    string sql = "SELECT OrderNumber,InvoiceNumber,InvoiceTaxPerc,DiscountAmount,SupplierID,VenueAccountNumber,DateTimeReceived,ReceivingUserID,StorageAreaID,DiscountIncTax,DeliveryCost ,InvoiceInclTax ,DeliveryCostInclTax ,CurrencyNumber ,ForeignRate ,SupplierContactID ,SupplierContactTelNo ,SupplierContactCellNo FROM SdlGoodsReceivedHeader WHERE OrderNumber=" + Utils.SQLString(pOrderNumber, false);
                    using (IDatabase databaseHandler = DatabaseHandler.GetDatabaseHandler(""))
                    {
                        databaseHandler.CreateCommand(sql, null);
                        using (DbDataReader dr = databaseHandler.ExecuteReader())
                        {
                            if (dr.Read())
                            {
                                goodsReceivedHeader.OrderNumber = pCopyGRV ? "" : databaseHandler.SQLGetString(dr, 0);
                                // A stored "?" becomes an empty string whether copying or not.
                                goodsReceivedHeader.InvoiceNumber = databaseHandler.SQLGetString(dr, 1) == "?" ? "" : (pCopyGRV ? "" : databaseHandler.SQLGetString(dr, 1));
                                // The decimal is formatted to two places and parsed back, so a
                                // stored 15.126 comes back as 15.13. Both steps use the current
                                // culture, so the round trip matches.
                                goodsReceivedHeader.TaxPercentage = Convert.ToDouble(databaseHandler.SQLGetDecimal(dr, 2).ToString("0.00"));
                                goodsReceivedHeader.DeliveryIncludeTax = databaseHandler.SQLGetBoolean(dr, 12);

                                // Runs a second query while this reader is open, on its own
                                // handler. If it throws, the catch below returns a header with
                                // only the order number, invoice number, tax percentage and
                                // delivery flag set.
                                double pDetailsTotalDiscount = getDetailsDiscount(pOrderNumber);
                                var headerDiscountAmount = Convert.ToDouble(databaseHandler.SQLGetDecimal(dr, 3));
                                // The line-level discounts are taken out of the stored header
                                // discount. For example, a header discount of 50 with lines
                                // totalling 30 after tax loads as 20.
                                goodsReceivedHeader.SupplierDiscount = headerDiscountAmount - pDetailsTotalDiscount;

                                // A new GarletorAccount is built from the stored supplier ID, so
                                // Save can later read its accountID.
                                goodsReceivedHeader.Supplier = new GarletorAccount(databaseHandler.SQLGetId(dr, 4));
                                goodsReceivedHeader.VenueAccountNumber = databaseHandler.SQLGetString(dr, 5) == "?" ? "" : databaseHandler.SQLGetString(dr, 5);
                                // A copied header is dated now; otherwise the stored receive time
                                // is used, which Save's INSERT writes from DeliveryDate.
                                goodsReceivedHeader.DeliveryDate = pCopyGRV ? DateTime.Now : databaseHandler.SQLGetDateTime(dr, 6);
                                goodsReceivedHeader.UserID = databaseHandler.SQLGetId(dr, 7);
                                goodsReceivedHeader.StorageAreaID = databaseHandler.SQLGetId(dr, 8);
                                goodsReceivedHeader.DiscountInclTax = databaseHandler.SQLGetBoolean(dr, 9);
                                goodsReceivedHeader.DeliveryCost = databaseHandler.SQLGetDecimal(dr, 10);
                                goodsReceivedHeader.CurrencyNumber = databaseHandler.SQLGetId(dr, 13);

                                // SupplierContactID is taken from the loaded contact's ContactID
                                // instead of the stored column.
                                SdlContact supplierContact = new SdlContact(databaseHandler.SQLGetId(dr, 15));
                                goodsReceivedHeader.SupplierContactID = supplierContact.ContactID;
                                // An empty stored telephone or cell number falls back to the
                                // contact's current work or cell number; a stored value wins.
                                goodsReceivedHeader.ContactTel = databaseHandler.SQLGetString(dr, 16) == "" ? supplierContact.TelNumberWork : databaseHandler.SQLGetString(dr, 16);
                                goodsReceivedHeader.ContactCell = databaseHandler.SQLGetString(dr, 17) == "" ? supplierContact.TelNumberCell : databaseHandler.SQLGetString(dr, 17);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Utils.WriteLog(ex);
                }
                return goodsReceivedHeader;
            }

            /// <summary>
            /// Totals the line discounts for an order, adding tax to each discount whose line has a
            /// positive tax rate. Each taxed line is rounded to two places before being added, and
            /// the sum is rounded again. A line with discount 10 at 15% adds 11.5 and a line with
            /// discount 4 at 0% adds 4, giving 15.5. No rows gives 0. There is no try, so errors go
            /// to the caller.
            /// </summary>
            static double getDetailsDiscount(string pOrderNumber)
            {
                double pReturnValue = 0;
                // NOLOCK is a SQL Server table hint that reads without taking shared locks, so
                // rows still being written can be included.
                const string sql = "SELECT Discount, TaxPerc FROM SdlGoodsReceivedDetail (NOLOCK) WHERE OrderNumber=";
                string pSql = sql + Utils.SQLString(pOrderNumber, false);
                double taxPercentage = 0.00;
                double discountAmt = 0.00;
                using (IDatabase databaseHandler = DatabaseHandler.GetDatabaseHandler(""))
                {
                    databaseHandler.CreateCommand(pSql, null);
                    using (DbDataReader dr = databaseHandler.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            discountAmt = Convert.ToDouble(databaseHandler.SQLGetDecimal(dr, 0));
                            taxPercentage = Convert.ToDouble(Utils.SQLGetDouble(dr[1]));

                            // A zero or negative tax rate adds the discount unchanged.
                            pReturnValue += taxPercentage <= 0 ? discountAmt : Math.Round(addTax(taxPercentage, discountAmt), 2);
                        }
                    }
                }

                return Math.Round(pReturnValue,2);

            }

            /// <summary>
            /// Grosses an amount up by a percentage: 100 at 15 gives 115, and 0 percent returns the
            /// amount unchanged. GoodsReceivedDetails has its own copy of the same formula.
            /// </summary>
            static double addTax(double pTaxPercentage, double pAmountExcl)
            {
                return pAmountExcl * (1 + (pTaxPercentage / 100));
            }


            /// <summary>
            /// True when a header already uses this order number. A lookup failure is logged and
            /// reported as false.
            /// </summary>
            public static bool IsDupplicateGRVRef(string pOrderNumber)
            {
                bool isDuplicate = false;
                try
                {
                    isDuplicate = Utils.CountRows("SdlGoodsReceivedHeader", "WHERE OrderNumber=" + Utils.SQLString(pOrderNumber, false)) > 0;
                }
                catch (Exception ex)
                {
                    Utils.WriteLog(ex);
                }
                return isDuplicate;
            }

            /// <summary>
            /// Renames an order across header, detail and on-hand rows, in that order, each in its
            /// own command. The result comes from the last step only, because each assignment
            /// overwrites the one before: it is true when at least one on-hand row was renamed,
            /// even if no detail rows were. Errors are logged and give false, and steps done before
            /// the failure stay done.
            /// </summary>
            public static bool UpdateCopyGRVReference(string pOldOrderNumber, string pNewOrderNumber)
            {
                bool updated = false;
                try
                {
                    string sql1 = "UPDATE SdlGoodsReceivedHeader SET OrderNumber=" + Utils.SQLString(pNewOrderNumber, false) + " WHERE OrderNumber=" + Utils.SQLString(pOldOrderNumber, false);
                    using (IDatabase databaseHandler = DatabaseHandler.GetDatabaseHandler(""))
                    {
                        databaseHandler.CreateCommand(sql1, null);
                        databaseHandler.SetCommandTimeout(0);
                        updated = databaseHandler.ExecuteNonQuery() > 0;
                    }
                    string sql2 = "UPDATE SdlGoodsReceivedDetail SET OrderNumber=" + Utils.SQLString(pNewOrderNumber, false) + " WHERE OrderNumber=" + Utils.SQLString(pOldOrderNumber, false);
                    using (IDatabase databaseHandler = DatabaseHandler.GetDatabaseHandler(""))
                    {
                        databaseHandler.CreateCommand(sql2, null);
                        databaseHandler.SetCommandTimeout(0);
                        updated = databaseHandler.ExecuteNonQuery() > 0;
                    }
                    string sql3 = "UPDATE SdlGoodsOnHand SET OrderNumber=" + Utils.SQLString(pNewOrderNumber, false) + " WHERE OrderNumber=" + Utils.SQLString(pOldOrderNumber, false);
                    using (IDatabase databaseHandler = DatabaseHandler.GetDatabaseHandler(""))
                    {
                        databaseHandler.CreateCommand(sql3, null);
                        databaseHandler.SetCommandTimeout(0);
                        updated = databaseHandler.ExecuteNonQuery() > 0;
                    }
                }
                catch (Exception ex)
                {
                    Utils.WriteLog(ex);
                }
                return updated;
            }
        }

        /// <summary>
        /// Static access to the detail lines of a receipt, plus a struct used to show those lines,
        /// or candidate products, in a table.
        /// </summary>
        public class GoodsReceivedDetails
        {
            /// <summary>
            /// One table row. The UI fields (UnitsToReturn, TotalUnitsReceived, ExclVat, Visible)
            /// are set only by GetNewGRVProducts; GetGoodsReceiveTableDetails leaves them at their
            /// defaults.
            /// </summary>
            public struct GoodsTableDisplayDetails
            {
                public int GoodsID;
                public int ProductID;
                public string ProductName;
                public string ProductDescription;
                public string MeasurementType;
                public string Measurement;
                public double TaxPerc;
                public double UnitsReceived;
                public double UnitsReturned;
                public double UnitsToReturn;
                public double UnitPriceExcl;
                public double UnitPriceIncl;
                public double TotalUnits;
                public double TotalExcl;
                public double TotalIncl;
                public double TaxAmount;
                public double DiscountIncl;
                public double DiscountExcl;
                public string TotalUnitsReceived;
                public bool ExclVat;
                public bool Visible;
                public decimal LastCostPrice;
                public int ProductTypeID;
                public int SubCategoryID;
            }

            /// <summary>
            /// Inserts the given lines. The order number of the first line decides the path: when
            /// that order has no detail rows yet, all lines go in one INSERT ... SELECT ... UNION
            /// ALL statement; otherwise each line is inserted on its own next to the rows already
            /// there, and nothing is replaced. An empty list returns false. Because
            /// pApplyExceptions is false, a failed insert is neither thrown nor logged and shows
            /// only as a false result.
            /// </summary>
            public static bool Save(List<Structs.DetailsStruct> pDetails)
            {
                if (pDetails.Count <= 0)
                    return false;
                bool saved = false;
                bool pApplyExceptions = false;
                string sql = "";
                // A null order number on the first line skips the count and takes the batch path.
                int existingDetailCount = pDetails[0].OrderNumber != null ? Utils.CountRows("SdlGoodsReceivedDetail", "WHERE OrderNumber=" + Utils.SQLString(pDetails[0].OrderNumber, false)) : 0;
                using (IDatabase databaseHandler = DatabaseHandler.GetDatabaseHandler(""))
                {
                    if (existingDetailCount == 0)
                    {
                        // The SELECT clauses follow the column list directly, so the statement
                        // reads INSERT INTO ...(...)SELECT ... UNION ALL SELECT ....
                        sql = "INSERT INTO SdlGoodsReceivedDetail (GoodsID,OrderNumber,ProductID,NumUnitsReceived,UnitPrice,TaxPerc,TotUnitsReceived,MeasurementID,GoodsOnHand,Discount)";
                        foreach (Structs.DetailsStruct pDetail in pDetails)
                        {
                            // Each line takes its own GoodsID from SdlSequence while the SQL is
                            // built, before anything is executed.
                            int nextValue = SdlSequence.GetNextValue("SdlGoodsReceivedDetail");
                            sql = sql + "SELECT " + Utils.SQLSetIdStr(nextValue) + "," + Utils.SQLString(pDetail.OrderNumber, true) + "," + Utils.SQLSetIdStr(pDetail.ProductID) + "," + pDetail.UnitsReceived.ToString() +
                                  "," + pDetail.UnitPrice.ToString() + "," + pDetail.TaxPercentage.ToString() + "," + pDetail.TotalUnits.ToString() +
                                  "," + (object)pDetail.MeasurementID + "," + pDetail.TotalGoodsOnHand.ToString() + "," + pDetail.Discount.ToString() + " UNION ALL ";
                        }
                        // Cuts the last ten characters, "UNION ALL ", from the final clause,
                        // leaving one harmless trailing space.
                        string insertSql = sql.Substring(0, sql.Length - 10);
                        try
                        {
                            databaseHandler.CreateCommand(insertSql, null);
                            saved = databaseHandler.ExecuteNonQuery() > 0;
                        }
                        catch (Exception ex)
                        {
                            // Always false here, so the catch only lets saved stay false.
                            if (pApplyExceptions)
                                throw new Exception("Could not save Details", ex);
                        }
                        return saved;
                    }
                    // Every line is inserted even if an earlier one failed, and saved holds the
                    // outcome of the last insert only.
                    for (int index = 0; index < pDetails.Count; ++index)
                    {
                        int nextValue = SdlSequence.GetNextValue("SdlGoodsReceivedDetail");
                        sql = "INSERT INTO SdlGoodsReceivedDetail (GoodsID,OrderNumber,ProductID,NumUnitsReceived,UnitPrice,TaxPerc,TotUnitsReceived,MeasurementID,GoodsOnHand,Discount) VALUES(" + Utils.SQLSetIdStr(nextValue) + "," + Utils.SQLString(pDetails[index].OrderNumber, false) + "," + Utils.SQLSetIdStr(pDetails[index].ProductID) + "," + pDetails[index].UnitsReceived.ToString() +
                              "," + pDetails[index].UnitPrice.ToString() + "," + pDetails[index].TaxPercentage.ToString() + "," + pDetails[index].TotalUnits.ToString() + "," + (object)pDetails[index].MeasurementID +
                              "," + pDetails[index].TotalGoodsOnHand.ToString() + "," + pDetails[index].Discount.ToString() + ")";
                        try
                        {
                            databaseHandler.CreateCommand(sql, null);
                            saved = databaseHandler.ExecuteNonQuery() > 0;
                        }
                        catch (Exception ex)
                        {
                            if (pApplyExceptions)
                                throw new Exception("Could not update Details", ex);
                        }
                    }
                }
                return saved;
            }

            /// <summary>
            /// Deletes every detail line of the order without touching stock or the header;
            /// DeleteGoodsReceived is the path that also reverses stock. Returns true when a row
            /// was deleted; errors are logged and give false.
            /// </summary>
            public static bool DeleteGRVDetails(string pOrderNumber)
            {
                bool deleted = false;
                try
                {
                    string sql = "DELETE FROM SdlGoodsReceivedDetail WHERE OrderNumber=" + Utils.SQLString(pOrderNumber, true);
                    using (IDatabase databaseHandler = DatabaseHandler.GetDatabaseHandler(""))
                    {
                        databaseHandler.CreateCommand(sql, null);
                        databaseHandler.SetCommandTimeout(0);
                        deleted = databaseHandler.ExecuteNonQuery() > 0;
                    }
                }
                catch (Exception ex)
                {
                    Utils.WriteLog(ex);
                }
                return deleted;
            }

            /// <summary>
            /// Reads the stored lines of one order. A null or empty order number returns an empty
            /// list without a query. OrderNumber and UnitsReturned are not filled here;
            /// LoadGoodsReceivedDetails is the variant that fills them. Errors are logged and
            /// rethrown wrapped.
            /// </summary>
            public static List<Structs.DetailsStruct> GetGoodsReceivedDetails(string pOrderNumber)
            {
                List<Structs.DetailsStruct> pReturnList = new List<Structs.DetailsStruct>();
                if (string.IsNullOrEmpty(pOrderNumber))
                    return pReturnList;
                try
                {
                    string sql = "SELECT ProductID,NumUnitsReceived,UnitPrice,TaxPerc ,TotUnitsReceived,MeasurementID ,GoodsID ,Discount FROM SdlGoodsReceivedDetail (NOLOCK) WHERE OrderNumber=" + Utils.SQLString(pOrderNumber, false);
                    using (IDatabase databaseHandler = DatabaseHandler.GetDatabaseHandler(""))
                    {
                        databaseHandler.CreateCommand(sql, null);
                        using (DbDataReader dr = databaseHandler.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                Structs.DetailsStruct detailsStruct = new Structs.DetailsStruct();
                                detailsStruct.ProductID = databaseHandler.SQLGetId(dr, 0);
                                // A NULL received quantity is read as zero.
                                detailsStruct.UnitsReceived = dr.IsDBNull(1) ? 0M : Convert.ToDecimal(dr[1]);
                                detailsStruct.UnitPrice = databaseHandler.SQLGetDecimal(dr, 2);
                                detailsStruct.TaxPercentage = Utils.SQLGetDouble(dr[3]);
                                detailsStruct.TotalUnits = databaseHandler.SQLGetDecimal(dr, 4);
                                detailsStruct.MeasurementID = databaseHandler.SQLGetId(dr, 5);
                                // GoodsID is always set, so a loaded line is never null there.
                                detailsStruct.GoodsID = new int?(databaseHandler.SQLGetId(dr, 6));
                                detailsStruct.Discount = databaseHandler.SQLGetDecimal(dr, 7);
                                pReturnList.Add(detailsStruct);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Utils.WriteLog(ex);
                    throw new Exception("Could not get details", ex);
                }
                return pReturnList;
            }

            /// <summary>
            /// Reads the lines of several orders in one query, filling order number and units
            /// returned as well. A null or empty list returns an empty list. Rows come sorted by
            /// order number, so each order's lines are contiguous. Errors are logged and rethrown
            /// wrapped.
            /// </summary>
            public static List<Structs.DetailsStruct> LoadGoodsReceivedDetails(List<string> pOrderNumbers)
            {
                List<Structs.DetailsStruct> pReturnList = new List<Structs.DetailsStruct>();
                if (pOrderNumbers == null || pOrderNumbers.Count <= 0)
                    return pReturnList;
                try
                {
                    // The IN list is built by hand: the opening quote is here, the separator
                    // closes one value and opens the next, and the closing quote is added after
                    // the loop. For the numbers A1 and B'2 the clause becomes IN ( 'A1'  , 'B''2'
                    // ).
                    string sql = "SELECT ProductID,NumUnitsReceived,UnitPrice,TaxPerc ,TotUnitsReceived,MeasurementID ,GoodsID ,Discount,OrderNumber,NumUnitsReturned FROM SdlGoodsReceivedDetail (NOLOCK) WHERE OrderNumber IN ( '";
                    for (int index = 0; index < pOrderNumbers.Count; ++index)
                    {
                        if (index > 0)
                            sql += "'  , '";
                        // A single quote is doubled inside the literal, and a null entry becomes
                        // ''.
                        sql += (pOrderNumbers[index] ?? "").Replace("'", "''");
                    }
                    string pSql = sql + "' ) ORDER BY OrderNumber";
                    using (IDatabase databaseHandler = DatabaseHandler.GetDatabaseHandler(""))
                    {
                        databaseHandler.CreateCommand(pSql, null);
                        using (DbDataReader dr = databaseHandler.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                Structs.DetailsStruct detailsStruct = new Structs.DetailsStruct();
                                detailsStruct.ProductID = databaseHandler.SQLGetId(dr, 0);
                                detailsStruct.UnitsReceived = dr.IsDBNull(1) ? 0M : Convert.ToDecimal(dr[1]);
                                detailsStruct.UnitPrice = databaseHandler.SQLGetDecimal(dr, 2);
                                detailsStruct.TaxPercentage = Utils.SQLGetDouble(dr[3]);
                                detailsStruct.TotalUnits = databaseHandler.SQLGetDecimal(dr, 4);
                                detailsStruct.MeasurementID = databaseHandler.SQLGetId(dr, 5);
                                detailsStruct.GoodsID = new int?(databaseHandler.SQLGetId(dr, 6));
                                detailsStruct.Discount = databaseHandler.SQLGetDecimal(dr, 7);
                                detailsStruct.OrderNumber = databaseHandler.SQLGetString(dr, 8);
                                detailsStruct.UnitsReturned = dr.IsDBNull(9) ? 0M : Convert.ToDecimal(dr[9]);
                                pReturnList.Add(detailsStruct);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Utils.WriteLog(ex);
                    throw new Exception("Could not get details", ex);
                }
                return pReturnList;
            }

            /// <summary>
            /// Builds display rows for one order's lines, working out prices and totals from the
            /// stored unit price, quantities, tax rate and discount. With pCopyGRV true the
            /// returned units are treated as zero, so totals cover everything received. Failures
            /// are wrapped with the order number and not logged.
            /// </summary>
            public static List<GoodsTableDisplayDetails> GetGoodsReceiveTableDetails(string pOrderNumber, bool pSupplierReturn, bool pCopyGRV)
            {
                List<GoodsTableDisplayDetails> goodsTableDisplayDetailsList = new List<GoodsTableDisplayDetails>();
                try
                {
                    string sql;
                    // Both branches select the same columns in the same order, so the column
                    // indexes used below hold for either value of pSupplierReturn.
                    if (!pSupplierReturn)
                        sql = "SELECT ProductID,NumUnitsReceived,UnitPrice,TaxPerc ,TotUnitsReceived,MeasurementID ,GoodsID ,NumUnitsReturned ,Discount FROM SdlGoodsReceivedDetail  WHERE OrderNumber=" + Utils.SQLString(pOrderNumber, false);
                    else
                        sql = "SELECT ProductID,NumUnitsReceived,UnitPrice,TaxPerc,TotUnitsReceived,MeasurementID,GoodsID,NumUnitsReturned,Discount FROM SdlGoodsReceivedDetail WHERE OrderNumber=" + Utils.SQLString(pOrderNumber, false);
                    using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
                    {
                        DB.CreateCommand(sql, null);
                        using (DbDataReader SQLdta = DB.ExecuteReader())
                        {
                            while (SQLdta.Read())
                            {
                                GoodsTableDisplayDetails detailsStruct = new GoodsTableDisplayDetails();
                                detailsStruct.ProductID = DB.SQLGetId(SQLdta, 0);
                                detailsStruct.ProductName = GarletorCache.GetProduct(detailsStruct.ProductID).Name;
                                detailsStruct.ProductDescription = GarletorCache.GetProduct(detailsStruct.ProductID).Description;
                                // The product's measurement type, not the stored MeasurementID,
                                // picks the unit label; the stored ID only picks the size name.
                                switch (GarletorCache.GetProductMeasurementType(detailsStruct.ProductID))
                                {
                                    case Enums.MeasurementTypes.Volume:
                                        detailsStruct.MeasurementType = "ml";
                                        // A stored measurement ID above zero is looked up by name
                                        // in the volume list; zero or less shows "Litre". The
                                        // weight case below does the same with "Kilogram".
                                        detailsStruct.Measurement = Convert.ToInt32(DB.SQLGetId(SQLdta, 5)) > 0 ? GarletorCache.ProductVolumes.Find((ProductVolume PV) => PV.VolumeID == DB.SQLGetId(SQLdta, 5)).Name : "Litre";
                                        break;
                                    case Enums.MeasurementTypes.Weight:
                                        detailsStruct.MeasurementType = "mg";
                                        detailsStruct.Measurement = Convert.ToInt32(DB.SQLGetId(SQLdta, 5)) > 0 ? GarletorCache.ProductWeights.Find((ProductWeight PW) => PW.WeightID == DB.SQLGetId(SQLdta, 5)).Name : "Kilogram";
                                        break;
                                    default:
                                        detailsStruct.MeasurementType = "Units";
                                        detailsStruct.Measurement = "Units";
                                        break;
                                }
                                var taxPerc = Convert.ToDouble(Utils.SQLGetDouble(SQLdta[3]));
                                double unitsReceived = SQLdta.IsDBNull(1) ? new double() : Utils.SQLGetDouble(SQLdta[1]);
                                // When copying, returned units are reset to zero so the copy
                                // starts from the full received quantity.
                                double unitsReturned = pCopyGRV ? new double() : Utils.SQLGetDouble(SQLdta[7]);
                                double pDiscount = SQLdta.IsDBNull(8) ? new double() : Utils.SQLGetDouble(SQLdta[8]);
                                // The discount grossed up by tax, used to reduce the inclusive
                                // total.
                                double discountIncl = addTax(taxPerc, Convert.ToDouble(pDiscount));
                                // Adds the discount back per unit. A stored unit price of 9 with a
                                // discount of 10 over 10 units received gives 10.
                                double unitPricePerUnit = Utils.SQLGetDouble(SQLdta[2]) + (pDiscount / unitsReceived);
                                double unitPriceIncl = addTax(taxPerc, Convert.ToDouble(unitPricePerUnit));
                                // The line total before tax and discount covers only units kept:
                                // 10 received, 2 returned at 10 each gives 80.
                                double unitPrice = (unitsReceived - unitsReturned) * unitPricePerUnit;
                                // With 15% tax, 80 becomes 92, and taxAmount below is 12.
                                double totalIncl = unitPrice* (1 + (taxPerc/ 100));
                                double taxAmount = (totalIncl - unitPrice);
                                
                                detailsStruct.TaxPerc = taxPerc;
                                detailsStruct.UnitsReceived = unitsReceived;
                                detailsStruct.UnitsReturned = unitsReturned;
                                detailsStruct.DiscountExcl = pDiscount;
                                detailsStruct.DiscountIncl = discountIncl;
                                detailsStruct.UnitPriceExcl = unitPricePerUnit;
                                detailsStruct.UnitPriceIncl = unitPriceIncl;
                                detailsStruct.TotalUnits = SQLdta.IsDBNull(4) ? new double() : Utils.SQLGetDouble(SQLdta[4]);
                                // TotalExcl keeps the undiscounted 80 while TotalIncl subtracts
                                // the taxed discount, 92 - 11.5 = 80.5. All three totals are
                                // rounded to two places through "0.00".
                                detailsStruct.TotalExcl = Convert.ToDouble(unitPrice.ToString("0.00"));
                                detailsStruct.TotalIncl = Convert.ToDouble((totalIncl - discountIncl).ToString("0.00"));
                                detailsStruct.TaxAmount = Convert.ToDouble(taxAmount.ToString("0.00"));
                                detailsStruct.GoodsID = DB.SQLGetId(SQLdta, 6);
                                goodsTableDisplayDetailsList.Add(detailsStruct);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("Could not get goods receive details for order number:" + pOrderNumber, ex);
                }
                return goodsTableDisplayDetailsList;
            }
            

            /// <summary>
            /// True when any line of the order has TotUnitsReceived different from GoodsOnHand,
            /// that is, some received stock is no longer on hand. Under SQL rules a line with NULL
            /// in either column fails the &lt;&gt; test and is not counted. Errors are logged and
            /// rethrown wrapped.
            /// </summary>
            public static bool GRVHasConsumed(string pOrderNumber)
            {
                int consumedLineCount = 0;
                try
                {
                    consumedLineCount = Utils.CountRows("SdlGoodsReceivedDetail", "WHERE TotUnitsReceived <> GoodsOnHand AND OrderNumber = " + Utils.SQLString(pOrderNumber, false));
                }
                catch (Exception ex)
                {
                    Utils.WriteLog(ex);
                    throw new Exception("Could not check if grv stock was consumed", ex);
                }
                return consumedLineCount > 0;
            }

            /// <summary>
            /// Lists every product that can go on a new receipt as a blank row with zero
            /// quantities, the given tax rate and the last cost price grossed up by that rate.
            /// Errors are wrapped without logging.
            /// </summary>
            public static List<GoodsTableDisplayDetails> GetNewGRVProducts(double pTaxPercentage)
            {
                List<GoodsTableDisplayDetails> goodsTableDisplayDetailsList = new List<GoodsTableDisplayDetails>();
                try
                {
                    // One struct is reused, and every field is reassigned for each product. Add
                    // stores a copy, so rows already added keep their own values.
                    GoodsTableDisplayDetails detailsStruct = new GoodsTableDisplayDetails();
                    foreach (SdhProduct product in GarletorCache.Products)
                    {
                        // Only active, purchasable products that are neither small products nor
                        // recipes, with a product type ID of at least 1000 whose type is
                        // NonAccommodation, are listed. The type lookup runs only after the ID
                        // check passes, because && stops at the first false test.
                        if (product.IsActive && product.CanBePurchased && !product.IsSmallProduct && !product.IsRecipe && (product.ProductTypeID >= 1000 && GarletorCache.GetProductType(product.ProductTypeID).ProductTypeType == Enums.ProductTypeTypes.NonAccommodation))
                        {
                            decimal productLastPrice = SdhProduct.GetProductLastPrice(product.ProductID);
                            detailsStruct.GoodsID = -1;
                            detailsStruct.ProductID = product.ProductID;
                            detailsStruct.ProductName = product.Name;
                            detailsStruct.ProductDescription = product.Description;
                            // Reset to empty for each product so a measurement type other than 0,
                            // 1 or 2 does not inherit the previous product's labels.
                            detailsStruct.MeasurementType = "";
                            detailsStruct.Measurement = "";
                            detailsStruct.TaxPerc = pTaxPercentage;
                            detailsStruct.UnitsReceived = 0.0;
                            detailsStruct.UnitsReturned = 0.0;
                            detailsStruct.UnitsToReturn = 0.0;
                            detailsStruct.UnitPriceExcl = 0.0;
                            detailsStruct.UnitPriceIncl = 0.0;
                            detailsStruct.TotalUnits = 0.0;
                            detailsStruct.TotalUnitsReceived = "0";
                            detailsStruct.TotalExcl = 0.0;
                            detailsStruct.TotalIncl = 0.0;
                            detailsStruct.TaxAmount = 0.0;
                            detailsStruct.DiscountIncl = 0.0;
                            detailsStruct.DiscountExcl = 0.0;
                            detailsStruct.ExclVat = false;
                            detailsStruct.Visible = true;
                            // A last price of 20 at 15% is shown as 23.
                            detailsStruct.LastCostPrice = Convert.ToDecimal(addTax(pTaxPercentage, Convert.ToDouble(productLastPrice)));
                            detailsStruct.ProductTypeID = GarletorCache.getProductTypeID(product.ProductID);
                            detailsStruct.SubCategoryID = SdhProducts.GetProductSubCategory(product.ProductID);
                            switch (product.MeasurementTypeID)
                            {
                                case 0:
                                    detailsStruct.Measurement = "Units";
                                    detailsStruct.MeasurementType = "Units";
                                    break;
                                case 1:
                                    detailsStruct.Measurement = GarletorCache.GetProductMeasurementString(product);
                                    detailsStruct.MeasurementType = "ml";
                                    // A product with no size set is shown with a prompt asking for
                                    // litres; the weight case asks for kilograms.
                                    if (detailsStruct.Measurement == "Unspecified")
                                    {
                                        detailsStruct.Measurement = "Enter in Litre";
                                        break;
                                    }
                                    break;
                                case 2:
                                    detailsStruct.Measurement = GarletorCache.GetProductMeasurementString(product);
                                    detailsStruct.MeasurementType = "mg";
                                    if (detailsStruct.Measurement == "Unspecified")
                                    {
                                        detailsStruct.Measurement = "Enter in KG";
                                        break;
                                    }
                                    break;
                            }
                            goodsTableDisplayDetailsList.Add(detailsStruct);
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("Could not get new grv products!", ex);
                }
                return goodsTableDisplayDetailsList;
            }

            /// <summary>
            /// Same formula as the header's addTax: 100 at 15 gives 115.
            /// </summary>
            static double addTax(double pTaxPercentage, double pAmountExcl)
            {
                return pAmountExcl * (1 + (pTaxPercentage / 100));
            }
        }

        /// <summary>
        /// Records goods sent back to a supplier against received lines and lowers stock for them.
        /// </summary>
        public class GoodsReturnedDetails
        {
            /// <summary>
            /// For each returned line it inserts a return row, adds the returned units to the
            /// received line's NumUnitsReturned, lowers stock and notes the product for the
            /// activity log. Lines are handled one at a time; the first failure is logged and
            /// rethrown, and lines handled before it stay recorded. An empty list returns false.
            /// The result is true when at least one return row was inserted.
            /// </summary>
            public static bool Save(List<Structs.GoodsReturnDetailsStruct> pDetails, int pActiveUserID)
            {
                if (pDetails.Count <= 0)
                    return false;
                bool anyReturned = false;
                string sql = "";
                List<string> pProductsReturning = new List<string>();
                for (int index = 0; index < pDetails.Count; ++index)
                {
                    // ReturnID comes from SdlSequence; the order number is quoted by hand with
                    // single quotes doubled, and a null order number is written as ''.
                    sql = "INSERT INTO SdlGoodsReturnedDetail (ReturnID,GoodsID,OrderNumber,ProductID,NumUnitsReturned,UnitPrice,TaxPerc,TotUnitsReturned,MeasurementID,GoodsOnHand,DateReturned,StorageAreaID) VALUES(" + Utils.SQLSetIdStr(SdlSequence.GetNextValue("SdlGoodsReturnedDetail")) + "," + pDetails[index].GoodsID.ToString() + ",'" + (pDetails[index].OrderNumber ?? "").Replace("'", "''") + "'," + pDetails[index].ProductID.ToString() +
                          "," + pDetails[index].UnitsReturned.ToString() + "," + pDetails[index].UnitPrice.ToString() + "," + pDetails[index].TaxPercentage.ToString() + "," + pDetails[index].TotalGoodsOnHand.ToString() +
                          "," + pDetails[index].MeasurementID.ToString() + "," + pDetails[index].TotalGoodsOnHand.ToString() + ",@Date," + Utils.SQLSetIdStr(pDetails[index].StorageAreaID) + ")";
                    try
                    {
                        using (IDatabase databaseHandler = DatabaseHandler.GetDatabaseHandler(""))
                        {
                            databaseHandler.CreateCommand(sql, null);
                            // DateReturned is the local time at the moment of insert.
                            databaseHandler.AddParameter("@Date", DbType.DateTime, DateTime.Now, ParameterDirection.Input);
                            // The received-line update, stock change and log entry happen only
                            // when the return row was actually written.
                            if (databaseHandler.ExecuteNonQuery() > 0)
                            {
                                // ISNULL treats a line with no returns so far as zero, so
                                // returning 3 units leaves 3; a line that already had 2 returned
                                // becomes 5.
                                databaseHandler.CreateCommand("UPDATE SdlGoodsReceivedDetail SET NumUnitsReturned = (ISNULL(NumUnitsReturned,0) + " + pDetails[index].UnitsReturned.ToString() + ") WHERE GoodsID = " + pDetails[index].GoodsID.ToString(), null);
                                databaseHandler.ExecuteNonQuery();
                                // Builds text such as "Product (3 units - Area)" for the activity
                                // log written at the end.
                                pProductsReturning.Add(SdhProducts.GetProductName(pDetails[index].ProductID) + " (" + pDetails[index].UnitsReturned.ToString() + " units - " + GarletorCache.GetStorageAreaName(pDetails[index].StorageAreaID) + ")");
                                updateStockOnHand(pDetails[index].OrderNumber, pDetails[index].ProductID, pDetails[index].StorageAreaID, pDetails[index].UnitsReturned, pDetails[index].UnitPrice, pActiveUserID);
                                anyReturned = true;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Utils.WriteLog(ex);
                        throw new Exception("Could Insert Goods Returned", ex);
                    }
                }
                // One activity entry covers the whole call and uses the first line's order number.
                if (anyReturned)
                    writeLog(pDetails[0].OrderNumber, pProductsReturning, pActiveUserID);
                return anyReturned;
            }

            /// <summary>
            /// Writes one stock activity entry listing the returned products. Each product is
            /// followed by a newline that is then turned into a comma, so the list ends with a
            /// trailing comma, as in "A (2 units - Bar),B (1 units - Bar),". The order number is
            /// trimmed and upper-cased.
            /// </summary>
            private static void writeLog(string pOrderNumber, List<string> pProductsReturning, int pActiveUserID)
            {
                string productList = string.Empty;
                foreach (string product in pProductsReturning)
                    productList = productList + product.ToString() + "\n";
                SdlActivityLog.AddActivity("Goods Returned for Supplier Ref Number : " + pOrderNumber.Trim().ToUpper() + ", Products : " + productList.Replace('\n', ','), Enums.ActivityCategory.Stock, -1, pActiveUserID);
            }

            /// <summary>
            /// Lowers stock for a returned line. Nothing happens when the product ID is zero or
            /// less, the product cannot be loaded, or the product is not a stock item.
            /// </summary>
            private static void updateStockOnHand(string pOrderNumber, int pProductID, int pStorageAreaID, decimal pUnitsReturned, decimal pUnitPrice, int pActiveUserID)
            {
                if (pProductID <= 0)
                    return;
                SdhProduct product = SdhProducts.GetProduct(pProductID);
                if (product == null || product.ProductID <= 0)
                    return;
                if (!product.IsStockItem)
                    return;
                // Returning 3 units passes -3 as the stock change and 3 as the quantity, with the
                // unit price and order number, whereas DeleteGoodsReceived passes both quantities
                // negative with no price or order number.
                SdhProduct.UpdateStockOnHand(pProductID, pStorageAreaID, pUnitsReturned * -1M, pUnitsReturned, false, pActiveUserID, pUnitPrice, pOrderNumber, "", -1);
            }
        }

        /// <summary>
        /// One row of GetGoodsReceivedList: header values plus account and user names from the
        /// cache, and whether the order has any returned lines.
        /// </summary>
        public struct GoodsReceivedListDetails
        {
            public string OrderNumber;
            public DateTime DateReceived;
            public int AccountID;
            public string AccountName;
            public string InvoiceNumber;
            public decimal InvoiceAmount;
            public int UserID;
            public string UserName;
            public bool IsReturned;
        }
    }
}
