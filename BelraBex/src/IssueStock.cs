/*
 * Prepares, checks and records issues of stock from storage areas. GetProductsToIssue and
 * GetBalanceAvailable turn stored balances per product and storage area into issuable amounts,
 * counted in the main unit plus a remainder for a linked smaller-unit product.
 * ValidateIssueProductsList takes the requested amounts and folds smaller units into the main
 * unit. It then splits the requests into items with and without enough stock, building
 * IssueStockStruct entries and message lines through getIssueStockDetails. StockIssue writes each
 * IssueStockStruct as a SdlIssuedStock row and lowers stock on hand, and
 * CreateIssueStockActivityLog records the issue and any excluded products.
 */
using BaseClasses;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using SBase;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;

namespace BelraBex
{
    public class IssueStock
    {
        /// <summary>
        /// Result of validation: the items that can be issued and the items short of stock, each
        /// paired with text holding one newline-prefixed line per item that names the product and
        /// amount.
        /// </summary>
        public struct StockIssueListData
        {
            public List<Structs.IssueStockStruct> Stock;
            public List<Structs.IssueStockStruct> NoStock;
            public string StockMessage;
            public string NoStockMessage;
        }

        /// <summary>
        /// One issuable product in one storage area. The Smaller fields describe the linked
        /// smaller-unit product; without one they hold -1 for the id, an empty measurement, zero
        /// amounts and true for SmallerUnitNeverIssue.
        /// </summary>
        public struct StockIssueProductDetails
        {
            public int ProductID;
            public string ProductName;
            public string ProductDescription;
            public int SmallUnitsProductID;
            public decimal UnitsAvailable;

            public string Measurement;
            public decimal UnitsToIssue;
            public Enums.MeasurementTypes MeasurementTypeID;
            public decimal SalesQuantity;
            public bool NeverIssue;

            public decimal SmallerUnitsAvailable;
            public string SmallerUnitsMeasurement;
            public decimal SmallerUnitsToIssue;
            public Enums.MeasurementTypes SmallerMeasurementTypeID;
            public decimal SmallerSalesQuantity;
            public bool SmallerUnitNeverIssue;
            public bool IsBulkProduct;
            public int StorageAreaID;
            public string StorageAreaName;
            public int CategoryID;
            public int SubCategoryID;

        }
        /// <summary>
        /// One requested issue as sent for validation. UnitsToIssue is counted in the main
        /// product's units and SmallerUnitsToIssue in the linked smaller product's units.
        /// </summary>
        public struct StockIssueValidate
        {
            public int ProductID;
            public int StorageAreaID;
            public decimal UnitsAvailable;
            public decimal UnitsToIssue;
            public decimal SmallerUnitsToIssue;
            public int RecipeID;
        }

        /// <summary>
        /// Each item's product is looked up and the item is skipped if none is found, so false
        /// comes back when the list is empty or no product is found. Items are written one at a
        /// time, each through its own database handler. A failure therefore throws after earlier
        /// items have already been inserted and their stock lowered.
        /// </summary>
        public static bool StockIssue(int pUserID, List<Structs.IssueStockStruct> pIssueStockDetails, int pActiveUserID, string pReason, bool pUpdateStock = true)
        {
            bool isSaved = false;                        //the actual save to SdlIssuedStock
            string sql = "";
            DateTime dtIssueDate = DateTime.Now;
            decimal dCurrentProdCostPrice;
            decimal quantity = 0;
            foreach (Structs.IssueStockStruct issueStockItem in pIssueStockDetails)
            {
                // This adjusted quantity only feeds the cost price lookup; the inserted Quantity
                // is the item's own value. Example: a non-bulk product with MeasurementTypeID 2
                // and SalesQuantity 500, issued at 2, gives 2 × 500 = 1000, then 1000 / 1000 = 1
                // for the cost lookup.
                quantity = issueStockItem.Quantity;
                SdhProduct prod = SdhProducts.GetProduct(issueStockItem.ProductID);
                if (prod != null)
                {
                    if (!prod.IsBulkProduct)
                    {
                        if (prod.MeasurementTypeID == 1 || prod.MeasurementTypeID == 2 || prod.IsSmallProduct)     //is normal unit of measure product
                            quantity *= prod.SalesQuantity > 0 ? prod.SalesQuantity : 1;
                    }
                    // This division applies to every MeasurementTypeID 2 product, bulk or not.
                    if (prod.MeasurementTypeID == 2)        //Kg
                    {
                        quantity /= 1000;
                    }
                    dCurrentProdCostPrice = SdhProduct.GetProductCurrentCostPrice(prod, quantity, issueStockItem.StorageAreaID);
                    int pIssueID = SdlSequence.GetNextValue("SdlIssuedStock");
                    sql = "INSERT INTO SdlIssuedStock (IssueID,ReceivingUserID,ProductID,Quantity,DateIssued,StorageAreaID,UserIDIssued,CostPrice,ProductName,Measurement,Reason,RecipeID) VALUES (" +
                        Utils.SQLSetIdStr(pIssueID) + "," + Utils.SQLSetIdStr(pUserID) + "," + Utils.SQLSetIdStr(issueStockItem.ProductID) + ",@Quantity" +
                        ",@IssueDate," + Utils.SQLSetIdStr(issueStockItem.StorageAreaID) + "," + Utils.SQLSetIdStr(pActiveUserID) + ",@CostPrice," +
                        Utils.SQLString(prod.Name, false) + "," + Utils.SQLString(issueStockItem.Measurement, false) + "," + Utils.SQLString(pReason, false) +
                        "," + Utils.SQLSetIdStr(issueStockItem.RecipeID) + ")";
                    try
                    {
                        using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                        {
                            db.CreateCommand(sql);
                            db.AddParameter("@Quantity", DbType.Decimal, issueStockItem.Quantity, ParameterDirection.Input);
                            db.AddParameter("@IssueDate", DbType.DateTime, dtIssueDate, ParameterDirection.Input);
                            db.AddParameter("@CostPrice", DbType.Decimal, dCurrentProdCostPrice, ParameterDirection.Input);
                            db.ExecuteNonQuery();
                        }
                        isSaved = true;
                    }
                    catch (Exception exc)
                    {
                        throw new Exception("Could not issue stock", exc);
                    }
                    if (isSaved && pUpdateStock)
                    {
                        try                     //checked, handled error & saved result.
                        {
                            // Stock on hand is lowered from the item's Quantity again, not from
                            // the cost quantity. Bulk ml amounts are divided by 1000 and bulk Kg
                            // amounts by 1000000, reversing the scaling in getIssueStockDetails;
                            // for example, a bulk Kg item with Quantity 2500000 lowers stock by
                            // 2.5. Non-bulk quantities pass unchanged.
                            quantity = issueStockItem.Quantity;
                            if (prod.IsBulkProduct)
                            {
                                if (prod.MeasurementTypeID == 1) //ml
                                {
                                    quantity = issueStockItem.Quantity / 1000;
                                }
                                else if (prod.MeasurementTypeID == 2)//Kg
                                {
                                    quantity = issueStockItem.Quantity / 1000000;
                                }
                            }
                            SdhProduct.UpdateStockOnHand(issueStockItem.ProductID, issueStockItem.StorageAreaID, quantity * -1, quantity * -1, false, pActiveUserID);//decrement the stock on hand
                        }
                        catch (Exception ex)
                        {
                            throw new Exception("Could not update stock for issue stock", ex);
                        }
                    }
                }
            }
            return isSaved;
        }

        #region Methods
        /// <summary>
        /// Candidates come from SdlGoodsOnHand rows with BalanceAvail above zero, one row per
        /// product and storage area, ordered by product name. Each candidate is then checked again
        /// against the cached product and its own balance calculation.
        /// </summary>
        public static List<StockIssueProductDetails> GetProductsToIssue()
        {
            List<StockIssueProductDetails> productsToIssue = new List<StockIssueProductDetails>();
            try
            {
                string sql = " SELECT DISTINCT " +
                    "  SdlGoodsOnHand.ProductID " +
                    ",StorageAreaID " +
                    ",SdlProducts.Name " +
                    ",SA.Name " +
                    " FROM SdlGoodsOnHand " +
                    " INNER JOIN SdlProducts " +
                    " ON SdlGoodsOnHand.ProductID = SdlProducts.ProductID " +
                    "INNER JOIN SdlStorageAreas SA ON SA.AreaID=StorageAreaID " +
                    "WHERE BalanceAvail > 0 " +
                    " ORDER BY SdlProducts.Name";
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(sql.ToString());
                    db.SetCommandTimeout(0);
                    using (DbDataReader reader = db.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            int iProductID = db.SQLGetId(reader, 0);
                            int storageId = db.SQLGetId(reader, 1);
                            // Column 3 is the storage area name. Column 2, the product name, is
                            // not used; the name is taken from the cached product instead.
                            string storageName = db.SQLGetString(reader, 3);
                            SdhProduct product = SdlCache.GetProduct(iProductID);
                            SdhProduct productSmallerSalesQuantity = null;
                            // Only stock items are offered, and only when the product or its
                            // smaller-unit product may be issued. So a product that is itself
                            // never issued still appears if its smaller unit can be.
                            if (product.IsStockItem)
                            {
                                if (product.SmallUnitsProductID > 0)
                                {
                                    productSmallerSalesQuantity = SdlCache.GetProduct(product.SmallUnitsProductID);
                                }
                                if (!product.NeverIssued || (productSmallerSalesQuantity != null && !productSmallerSalesQuantity.NeverIssued))
                                {
                                    decimal dBalance = 0, smallFractionAvail = 0;
                                    GetBalanceAvailable(product, storageId, ref dBalance, ref smallFractionAvail);
                                    // A product whose converted main-unit balance is not above
                                    // zero is left out, even if a smaller-unit remainder exists.
                                    if (dBalance > 0)
                                    {
                                        var Product = new StockIssueProductDetails
                                        {
                                            ProductID = product.ProductID,
                                            ProductName = product.Name,
                                            ProductDescription = product.Description,
                                            SmallUnitsProductID = productSmallerSalesQuantity == null ? -1 : productSmallerSalesQuantity.ProductID,
                                            UnitsAvailable = dBalance,
                                            Measurement = SdlCache.GetProductMeasurementString(product),
                                            UnitsToIssue = 0,
                                            SmallerUnitsAvailable = smallFractionAvail,
                                            SmallerUnitsMeasurement = productSmallerSalesQuantity == null ? string.Empty : SdlCache.GetProductMeasurementString(productSmallerSalesQuantity),
                                            SmallerUnitsToIssue = 0,
                                            NeverIssue = product.NeverIssued,
                                            SmallerUnitNeverIssue = productSmallerSalesQuantity == null ? true : productSmallerSalesQuantity.NeverIssued,
                                            IsBulkProduct = product.IsBulkProduct,
                                            SalesQuantity = product.SalesQuantity,
                                            MeasurementTypeID = (Enums.MeasurementTypes)product.MeasurementTypeID,
                                            SmallerSalesQuantity = productSmallerSalesQuantity == null ? 0 : productSmallerSalesQuantity.SalesQuantity,
                                            SmallerMeasurementTypeID = (Enums.MeasurementTypes)(productSmallerSalesQuantity == null ? 0 : productSmallerSalesQuantity.MeasurementTypeID),
                                            StorageAreaID = storageId,
                                            StorageAreaName = storageName,
                                            CategoryID = product.ProductTypeID,
                                            SubCategoryID = product.SubCategoryID
                                        };
                                        productsToIssue.Add(Product);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not load Products for Stock Take Issue", ex);
            }
            return productsToIssue;
        }

        /// <summary>
        /// Entries that ask for nothing in either unit are skipped, and so are recipe products. The
        /// rest are sorted by whether UnitsAvailable covers the combined request, and an exactly
        /// equal amount counts as enough.
        /// </summary>
        public static StockIssueListData ValidateIssueProductsList(List<StockIssueValidate> pItems)
        {
            StringBuilder sbNoStockProds = new StringBuilder();
            StringBuilder sbStockProds = new StringBuilder();
            List<Structs.IssueStockStruct> listStock = new List<Structs.IssueStockStruct>();
            List<Structs.IssueStockStruct> listNoStock = new List<Structs.IssueStockStruct>();
            SdhProduct prod, prodLink;
            foreach (StockIssueValidate entry in pItems)
            {
                if (entry.UnitsToIssue <= 0 && entry.SmallerUnitsToIssue <= 0)
                    continue;

                var dSumUnitsToIssue = entry.UnitsToIssue;
                prod = SdlCache.GetProduct(entry.ProductID);
                prodLink = null;
                if (prod.IsRecipe) continue;
                if (prod.SmallUnitsProductID > 0)
                    prodLink = SdlCache.GetProduct(prod.SmallUnitsProductID);
                if (prodLink != null)
                {
                    var dSmall = entry.SmallerUnitsToIssue;
                    if (dSmall > 0)
                    {
                        // Smaller units are converted into main units by the ratio of the two
                        // SalesQuantity values. When the main product has no SalesQuantity, the
                        // divisor falls back to 1000 for ml, 1000000 for Kg, or 1 otherwise.
                        // Example: 2 units plus 3 smaller units of 250, against a main
                        // SalesQuantity of 750, gives 2 + 3 × 250 / 750 = 3.
                        dSumUnitsToIssue += Convert.ToDecimal(dSmall) * (prodLink.SalesQuantity) / (prod.SalesQuantity > 0 ? prod.SalesQuantity : (prod.MeasurementTypeID == 1 ? 1000 : (prod.MeasurementTypeID == 2 ? 1000000 : 1)));
                    }
                }
                var clearSmall = 0m;
                // The fraction split works on a copy, so dSumUnitsToIssue keeps the full total for
                // the availability test and the issued quantity. tmpQuantity and clearSmall only
                // decide which product and amount the message line names. prodLink is passed by
                // reference, and its value after the call is what getIssueStockDetails receives.
                var tmpQuantity = dSumUnitsToIssue;
                SdlCache.doStockProductFractionUnits(prod, ref tmpQuantity, ref clearSmall,ref prodLink);
                // The total requested, including smaller units, is compared with availability.
                if (entry.UnitsAvailable < dSumUnitsToIssue)
                {
                    var listAddIssueStockDetails = getIssueStockDetails(tmpQuantity, ref sbNoStockProds, prod, dSumUnitsToIssue, prodLink, clearSmall, entry.StorageAreaID);
                    // RecipeID is copied after the call because getIssueStockDetails sets it to
                    // -1.
                    listAddIssueStockDetails.RecipeID = entry.RecipeID;
                    listNoStock.Add(listAddIssueStockDetails);
                }
                else
                {
                    var listIssueStockDetails = getIssueStockDetails(tmpQuantity, ref sbStockProds, prod, dSumUnitsToIssue, prodLink, clearSmall, entry.StorageAreaID);
                    listIssueStockDetails.RecipeID = entry.RecipeID;
                    listStock.Add(listIssueStockDetails);
                }
            }

            return new StockIssueListData { Stock = listStock, NoStock = listNoStock, NoStockMessage = sbNoStockProds.ToString(), StockMessage = sbStockProds.ToString() };
        }

        /// <summary>
        /// The appended message line names the main product with the full amount when a main-unit
        /// part remains or there is no smaller product. Otherwise it names the smaller product with
        /// its own amount. Quantity is the full amount, scaled into storage units for bulk
        /// products.
        /// </summary>
        private static Structs.IssueStockStruct getIssueStockDetails(decimal tmpQuantity, ref StringBuilder products, SdhProduct product, decimal unitsToIssue, SdhProduct smallProduct, decimal smallQuantity, int pStorageAreaID)
        {
            Structs.IssueStockStruct result = new Structs.IssueStockStruct();
            result.RecipeID = -1;
            // For a bulk product of any other measurement type neither branch runs, so the amount
            // is unchanged and Measurement is left unset.
            if (product.IsBulkProduct)
            {
                if (product.MeasurementTypeID == 1) //ml
                {
                    if (tmpQuantity > 0 || smallProduct == null)
                        products.Append("\n" + product.Name + " (" + unitsToIssue.ToString("0.####") + " Litre)");
                    else
                        products.Append("\n" + smallProduct.Name + " (" + smallQuantity.ToString("0.####") + " units)");
                    // Example: 2.5 litres is recorded as 2500.
                    unitsToIssue *= 1000;
                    result.Measurement = "ML";
                }
                else if (product.MeasurementTypeID == 2) //Kg
                {
                    if (tmpQuantity > 0 || smallProduct == null)
                        products.Append("\n" + product.Name + " (" + unitsToIssue.ToString("0.####") + " KG)");
                    else
                        products.Append("\n" + smallProduct.Name + " (" + smallQuantity.ToString("0.####") + " units)");
                    // Example: 2.5 KG becomes 2500000, which StockIssue divides back to 2.5 when
                    // it lowers stock.
                    unitsToIssue *= 1000000;
                    result.Measurement = "KG";
                }
            }
            else
            {
                if (tmpQuantity > 0 || smallProduct == null)
                    products.Append("\n" + product.Name + " (" + unitsToIssue.ToString("0.####") + " units)");
                else
                    products.Append("\n" + smallProduct.Name + " (" + smallQuantity.ToString("0.####") + " units)");
                // The label comes from the first cached volume or weight whose amount equals
                // SalesQuantity. Without a match it is built from SalesQuantity; for example,
                // SalesQuantity 500000 with no matching weight gives "500 gram".
                bool volumeFound = false;
                if (product.MeasurementTypeID == 1) //ml
                {
                    foreach (ProductVolume volume in SdlCache.ProductVolumes)
                    {
                        if (product.SalesQuantity == (decimal)volume.AmountInML)
                        {
                            result.Measurement = volume.Name;
                            volumeFound = true;
                            break;
                        }
                    }
                    if (!volumeFound) result.Measurement = product.SalesQuantity.ToString() + " ml";
                }
                else if (product.MeasurementTypeID == 2) //Kg
                {
                    foreach (ProductWeight weight in SdlCache.ProductWeights)
                    {
                        if (product.SalesQuantity == (decimal)weight.AmountInMG)
                        {
                            result.Measurement = weight.Name;
                            volumeFound = true;
                            break;
                        }
                    }
                    if (!volumeFound) result.Measurement = (product.SalesQuantity / 1000).ToString() + " gram";
                }
                else
                {
                    result.Measurement = "Units";
                }

            }

            result.ProductID = product.ProductID;
            result.Quantity = unitsToIssue;
            result.StorageAreaID = pStorageAreaID;
            return result;
        }

        /// <summary>
        /// Always returns true. Excluded products are named in list order, and a comma follows each
        /// name whose product id differs from the last entry's product id.
        /// </summary>
        public static bool CreateIssueStockActivityLog(int pUserID, int pActiveUserID, string pReason, List<Structs.IssueStockStruct> pNoStockToIssueProds)
        {
            var userName = SdlCache.GetUserFirstLastName(pUserID);
            StringBuilder strLogMessage = new StringBuilder("User issued stock to ").Append(userName).Append(", Reason: '").Append(pReason).Append("'");
            if ((pNoStockToIssueProds != null) && (pNoStockToIssueProds.Count > 0))
            {
                strLogMessage.AppendLine().Append("The following products were excluded from the issue due to insufficient stock:").AppendLine();
                foreach (Structs.IssueStockStruct issueStockItem in pNoStockToIssueProds)
                {
                    strLogMessage.Append(SdhProducts.GetProductName(issueStockItem.ProductID));
                    if (pNoStockToIssueProds[pNoStockToIssueProds.Count - 1].ProductID != issueStockItem.ProductID) { strLogMessage.Append(", "); }
                }
            }

            SdlActivityLog.AddActivity(strLogMessage.ToString(), Enums.ActivityCategory.Stock, -1, pActiveUserID);
            return true;
        }


        /// <summary>
        /// Both outputs start at zero and stay zero when the stored balance is zero or less. Bulk
        /// ml balances are divided by 1000 and bulk Kg balances by 1000000. Non-bulk ml or Kg
        /// balances are divided by SalesQuantity to count sale units, so 2250 stored with
        /// SalesQuantity 750 gives 3; other products keep the stored count.
        /// doStockProductFractionUnits then splits the result into the main balance and the
        /// smaller-unit remainder.
        /// </summary>
        public static void GetBalanceAvailable(SdhProduct pProduct, int pStorageAreaID, ref decimal pBalance, ref decimal pSmallFractionAvail)
        {
            pBalance = 0;
            pSmallFractionAvail = 0;
            SdhProduct pProductRelation = null;
            var dbalance = SdhProducts.GetCurrentBalanceInStorageArea(pProduct.ProductID, pStorageAreaID);
            decimal smallFractionAvail = 0;
            if (dbalance <= 0) { return; }
            if (pProduct.IsBulkProduct)
            {
                if (pProduct.MeasurementTypeID == 1) //ml
                {
                    dbalance /= 1000;
                }
                else if (pProduct.MeasurementTypeID == 2)//Kg
                {
                    dbalance /= 1000000;
                }
            }
            else if (pProduct.MeasurementTypeID == 2 || pProduct.MeasurementTypeID == 1) //Kg or ML
            {
                dbalance /= pProduct.SalesQuantity > 0 ? pProduct.SalesQuantity : 1;
            }
            SdlCache.doStockProductFractionUnits(pProduct, ref dbalance, ref smallFractionAvail, ref pProductRelation);
            pBalance = dbalance;
            pSmallFractionAvail = smallFractionAvail;

        }
        #endregion
    }
}
