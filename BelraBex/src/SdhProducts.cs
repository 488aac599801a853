/*
 * Serves product data to the rest of the program, mostly from the in-memory lists
 * SdlCache.Products and SdlCache.ProductTypes, and partly from direct SQL against SdlProducts,
 * SdlGoodsOnHand and related tables. LoadAll reads every product row into SdhProduct objects.
 * Reload, AddProduct and the find-or-create methods then put a list back into SdlCache.Products,
 * while most lookups walk that cached list in order and return the first match or a fixed
 * fallback. The stock methods query goods-on-hand rows and turn stored base measures into display
 * units, using each product's SalesQuantity, MeasurementTypeID and smaller or portioned product.
 * The caches for products, product types, subcategories and selling options, and
 * SdlCache.ActiveVenue, must be set before most members run, because many loops read those lists
 * without a null check. Database failures are wrapped in a new Exception, in several methods after
 * being logged.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlTypes;
using System.Globalization;
using System.Linq;
using System.Text;
using BaseClasses;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using SBase;

#endregion

namespace BelraBex
{
    /// <summary>
    /// Holds only static members. Every lookup, filter and load goes through the shared SdlCache
    /// state or the database, so what a method returns depends on when the cached lists were last
    /// loaded or replaced.
    /// </summary>
    public class SdhProducts
    {
        /// <summary>
        /// No fields exist, so an instance carries no state, and all the work is done by the static
        /// members.
        /// </summary>
        public SdhProducts()
        {
        }

        /// <summary>
        /// Uses LoadAll's default argument, which returns the full product list. The method returns
        /// true whenever LoadAll does not throw, and a load failure propagates to the caller after
        /// LoadAll has logged it.
        /// </summary>
        public static bool Reload()
        {
            // The whole list is replaced, with transaction checks off, so TransExist and Purchased
            // read false afterwards.
            SdlCache.Products = LoadAll();
            return true;
        }

        /// <summary>
        /// Finds or creates a product by name. It returns the ID of the first cached product whose
        /// Name equals pName; otherwise it saves a new product of type pTypeID, appends it to the
        /// cache and returns its ID. The result is -1 for a non-positive type, an unloaded product
        /// or type cache, or a failed Save.
        /// </summary>
        public static int CreateProductID(string pName, string pDesc, int pTypeID)
        {
            // -1 is the only failure value. Every early exit and the failed-Save path return it
            // unchanged.
            var retValue = -1;

            // The type check comes first, so a non-positive pTypeID returns -1 even when a product
            // named pName already exists in the cache.
            if (pTypeID <= 0)
            {
                return retValue;
            }

            // Both cache lists must be loaded. If either is null, -1 is returned before any lookup
            // or database write happens.
            if (SdlCache.ProductTypes == null)
            {
                return retValue;
            }

            if (SdlCache.Products == null)
            {
                return retValue;
            }

            // Name matching is exact and case-sensitive. An existing product is returned whatever
            // its type, so pTypeID only applies when a new product is created.
            foreach (var P in SdlCache.Products)
            {
                if (P.Name == pName)
                {
                    return P.ProductID;
                }
            }

            // Only Name, Description, ProductTypeID and VenueID are filled in. Every other
            // property keeps whatever the SdhProduct constructor gives it when Save writes the
            // row.
            var newProduct = new SdhProduct();
            newProduct.Name = pName;
            // A null or empty description is saved as "Unknown", so the new row never has an empty
            // Description.
            newProduct.Description = ((string.IsNullOrEmpty(pDesc)) ? "Unknown" : pDesc);
            newProduct.ProductTypeID = pTypeID;
            // SdlCache.ActiveVenue is read here without a check, so an active venue must be set
            // before a product can be created.
            newProduct.VenueID = SdlCache.ActiveVenue.VenueID;
            if (newProduct.Save())
            {
                // The cache list is replaced rather than appended to. Code still holding the
                // previous list reference will not see the new product.
                SdhProduct[] tempProducts = new SdhProduct[SdlCache.Products.Count + 1];
                Array.Copy(SdlCache.Products.ToArray(), tempProducts, SdlCache.Products.Count);
                // Example: with 12 cached products the new array has 13 slots. Indexes 0 to 11
                // receive the copied products, and index 12 receives the new one.
                tempProducts[SdlCache.Products.Count] = newProduct;
                SdlCache.Products = tempProducts.ToList();
                // The returned ID is read from newProduct after Save returned true, so it is
                // whatever Save left in ProductID.
                retValue = newProduct.ProductID;
            }

            return retValue;
        }

        /// <summary>
        /// Loads and returns a terminal dependent list of products to be displayed in POS
        /// </summary>
        /// <returns>Loaded product list filtered on Pos storage area</returns>
        public static List<SdhProduct> LoadPosProducts(int ternimalId)
        {
            // The result holds the cached SdhProduct instances themselves, so any change a caller
            // makes to an entry also changes the object in SdlCache.Products.
            var productsList = new List<SdhProduct>(); //For the filtered return list
            var storageCatergoryList = new List<int>(); //list of category IDs associated with current terminal
            // Reads the category IDs that SxCategoryStorageArea links to the terminal. The ID is
            // formatted by Utils.SQLSetIdStr and concatenated into the statement text.
            var sql = "SELECT CategoryID FROM SxCategoryStorageArea WHERE TerminalID=" +
                      Utils.SQLSetIdStr(ternimalId);

            try
            {
                // The handler is disposed at the end of this using block, so the category rows are
                // fully read before the cache is filtered against them.
                using (var database = DatabaseHandler.GetDatabaseHandler(""))
                {
                    database.CreateCommand(sql, null);
                    using (var reader = database.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // SQLGetId reads column 0 as an ID. Repeated category rows for one
                            // terminal are all kept, and the duplicate check further down stops
                            // them from adding a product twice.
                            var catId = database.SQLGetId(reader, 0);
                            storageCatergoryList.Add(catId);
                        }
                    }
                }

                //Only get product for categories in storageCatergoryList
                if (storageCatergoryList.Count > 0)
                {
                    // A product in several of this terminal's categories is added only once. The
                    // list keeps the order in which the categories were read.
                    foreach (var catID in storageCatergoryList)
                    {
                        // Products match on the primary type or on any of the four extra category
                        // slots. Inactive products and products marked never sold are left out.
                        var prods = from prod in SdlCache.Products
                                    where (prod.ProductTypeID == catID ||
                                     prod.CategoryID2 == catID ||
                                     prod.CategoryID3 == catID ||
                                     prod.CategoryID4 == catID ||
                                     prod.CategoryID5 == catID)
                                     && prod.IsActive == true
                                     && prod.NeverSold == false
                                    select prod;

                        // prods is a deferred LINQ query, so it runs against the current
                        // SdlCache.Products once for each category, during this loop.
                        foreach (var pr in prods)
                        {
                            if (!productsList.Contains(pr))
                                productsList.Add(pr);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Any failure, in the database read or in the cache filtering, is wrapped with the
                // caught exception as InnerException. A terminal with no linked categories is not
                // an error and simply yields an empty list.
                throw new Exception("Could not load terminal products", exception);
            }

            return productsList;
        }

        /// <summary>
        /// Returns the same figure as GetCurrentBalanceInAllStorageAreas: the sum over every
        /// storage area, not a single area.
        /// </summary>
        public static decimal GetCurrentBalance(int pProductID)
        {
            return GetCurrentBalanceInAllStorageAreas(pProductID);
        }

        /// <summary>
        /// Adds up BalanceAvail over every SdlGoodsOnHand row for the product, whatever its storage
        /// area or order number. The total is the raw stored value, without the SalesQuantity or
        /// bulk conversions that LoadStockOnHandListStruct applies for display.
        /// </summary>
        public static decimal GetCurrentBalanceInAllStorageAreas(int pProductID)
        {
            decimal retValue;

            retValue = 0;

            // The ID is formatted by Utils.SQLSetIdStr and concatenated, so no parameters are
            // bound to this command.
            var strSQL = "SELECT BalanceAvail " +
                         "FROM SdlGoodsOnHand " +
                         "WHERE ProductID=" + Utils.SQLSetIdStr(pProductID);

            try
            {
                using (var database = DatabaseHandler.GetDatabaseHandler(""))
                {
                    database.CreateCommand(strSQL, null);

                    // reader.GetDecimal needs the column to arrive as a non-null decimal. The GRV
                    // methods further down read the same column through database.SQLGetDecimal
                    // instead.
                    using (var reader = database.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // A product can have many goods-on-hand rows, for example per area or
                            // per order. The balance is their sum, and 0 is returned when there
                            // are none.
                            retValue = retValue + reader.GetDecimal(0);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // The wrapper message names only the product ID. Details of the failing call stay
                // on InnerException.
                throw new Exception("Could not get balance for productID " + pProductID, exception);
            }

            return retValue;
        }

        /// <summary>
        /// Builds merge candidates from the cached products in cache order, one entry per
        /// qualifying product. IsConference types, and accommodation types that are not 24-hour,
        /// fit neither mode, so they never appear. Inactive and hidden products are not filtered
        /// out.
        /// </summary>
        public static List<Structs.MergedProducts> GetMergableProducts(bool pIsAccomodation)
        {
            var retValue = new List<Structs.MergedProducts>();

            foreach (var p in SdlCache.Products)
            {
                var mergableProduct = new Structs.MergedProducts();
                // Both branches read properties of SdlCache.GetProductType's result directly, so
                // every cached product's ProductTypeID must resolve to a type.
                if (pIsAccomodation) //Get all accommodation products for merging...
                {
                    // In accommodation mode, only 24-hour accommodation types are included. In the
                    // other mode, only non-accommodation types are included.
                    if (SdlCache.GetProductType(p.ProductTypeID).ProductTypeType == Enums.ProductTypeTypes.IsAccommodation
                        && SdlCache.GetProductType(p.ProductTypeID).Is24Hours == true)
                    {
                        mergableProduct.ProductID = p.ProductID;
                        mergableProduct.Name = p.Name;
                        mergableProduct.Description = p.Description;
                        // StartTime and EndTime are always set to empty strings here.
                        mergableProduct.StartTime = "";
                        mergableProduct.EndTime = "";
                        retValue.Add(mergableProduct);
                    }
                }
                else //Get all non-accommodation products for merging...
                {
                    // Only the NonAccommodation value passes. Any other ProductTypeType, including
                    // IsConference, is skipped.
                    if (SdlCache.GetProductType(p.ProductTypeID).ProductTypeType == Enums.ProductTypeTypes.NonAccommodation)
                    {
                        mergableProduct.ProductID = p.ProductID;
                        mergableProduct.Name = p.Name;
                        mergableProduct.Description = p.Description;
                        mergableProduct.StartTime = "";
                        mergableProduct.EndTime = "";
                        retValue.Add(mergableProduct);
                    }
                }
            }

            return retValue;
        }

        //Only Load items with no bookings...
        public static List<Structs.MergedProducts> GetMainMergableProducts(bool pIsAccomodation)
        {
            // Makes the same selection as GetMergableProducts, with one extra rule for
            // accommodation: the product must have no row at all in SdReservations, since the
            // count has no date condition. Non-accommodation products get no reservation check.
            var retValue = new List<Structs.MergedProducts>();

            foreach (var p in SdlCache.Products)
            {
                var mergableProduct = new Structs.MergedProducts();
                if (pIsAccomodation) //Get all accommodation products for merging...
                {
                    if (SdlCache.GetProductType(p.ProductTypeID).ProductTypeType == Enums.ProductTypeTypes.IsAccommodation
                        && SdlCache.GetProductType(p.ProductTypeID).Is24Hours == true)
                    {
                        // A 24-hour accommodation product is offered only when no reservation row
                        // refers to it. This costs one count query per product.
                        if (Utils.CountRows("SdReservations", "WHERE ProductID=" + p.ProductID.ToString()) <= 0)
                        {
                            // The filter is built from the ID's ToString and passed to
                            // Utils.CountRows as a WHERE clause. A count of 0 or less lets the
                            // product through.
                            mergableProduct.ProductID = p.ProductID;
                            mergableProduct.Name = p.Name;
                            mergableProduct.Description = p.Description;
                            mergableProduct.StartTime = "";
                            mergableProduct.EndTime = "";
                            retValue.Add(mergableProduct);
                        }
                    }
                }
                else //Get all non-accommodation products for merging...
                {
                    // Non-accommodation candidates are listed even when reservations refer to
                    // them. Only the accommodation branch consults SdReservations.
                    if (SdlCache.GetProductType(p.ProductTypeID).ProductTypeType == Enums.ProductTypeTypes.NonAccommodation)
                    {
                        mergableProduct.ProductID = p.ProductID;
                        mergableProduct.Name = p.Name;
                        mergableProduct.Description = p.Description;
                        mergableProduct.StartTime = "";
                        mergableProduct.EndTime = "";
                        retValue.Add(mergableProduct);
                    }
                }
            }

            return retValue;
        }

        /// <summary>
        /// Adds up BalanceAvail over the product's SdlGoodsOnHand rows in one storage area, so
        /// several orders received into the same area are combined. With no rows the result is 0.
        /// </summary>
        public static decimal GetCurrentBalanceInStorageArea(int pProductID, int pStorageAreaID)
        {
            decimal retValue;

            retValue = 0;

            // Both IDs go through Utils.SQLSetIdStr and are concatenated. The leading spaces in
            // each fragment keep the keywords apart once joined.
            var strSQL = "SELECT BalanceAvail " +
                         " FROM SdlGoodsOnHand " +
                         " WHERE ProductID=" + Utils.SQLSetIdStr(pProductID) +
                         " AND StorageAreaID=" + Utils.SQLSetIdStr(pStorageAreaID);

            try
            {
                using (var database = DatabaseHandler.GetDatabaseHandler(""))
                {
                    database.CreateCommand(strSQL, null);

                    using (var reader = database.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            retValue = retValue + reader.GetDecimal(0);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                throw new Exception("Could not get balance for productID " + pProductID, exception);
            }

            return retValue;
        }

        /// <summary>
        /// Lists records whose IsActive is false as ID and name pairs: products, categories or
        /// subcategories, depending on the flags. pIsSmallerUnits only changes the product list and
        /// has no effect when pCategory or pSubCategory selects the list.
        /// </summary>
        public static List<Structs.DeletedProductsList> LoadDeletedProductsListStruct(bool pProduct, bool pCategory, bool pSubCategory, bool pIsSmallerUnits)
        {
            var retValue = new List<Structs.DeletedProductsList>();

            // Only the first true flag is used, in the order product, category, subcategory. If
            // none is set, the list is empty.
            if (pProduct)
            {
                foreach (var p in SdlCache.Products)
                {
                    var newItem = new Structs.DeletedProductsList();

                    // Only non-accommodation products are listed. With pIsSmallerUnits set, the
                    // list is further restricted to inactive small products.
                    if (GetProductTypesType(p.ProductTypeID) == Enums.ProductTypeTypes.NonAccommodation)
                    {
                        // GetProductTypesType falls back to IsAccommodation for a type that is not
                        // cached, so a product whose type is missing from the cache is never
                        // listed here.
                        if (pIsSmallerUnits)
                        {
                            // Example: an inactive product with IsSmallProduct false is listed
                            // when pIsSmallerUnits is false, but not when it is true. Small
                            // inactive products appear in both lists.
                            if (p.IsActive == false && p.IsSmallProduct)
                            {
                                newItem.ID = p.ProductID;
                                newItem.Name = p.Name;
                                retValue.Add(newItem);
                            }
                        }
                        else
                        {
                            if (p.IsActive == false)
                            {
                                newItem.ID = p.ProductID;
                                newItem.Name = p.Name;
                                retValue.Add(newItem);
                            }
                        }
                    }
                }
            }
            else if (pCategory)
            {
                // The category branch walks SdlCache.ProductTypes and keeps only inactive types of
                // the NonAccommodation kind, so accommodation and conference types are never
                // listed.
                foreach (var p in SdlCache.ProductTypes)
                {
                    var newItem = new Structs.DeletedProductsList();
                    if (p.ProductTypeType == Enums.ProductTypeTypes.NonAccommodation && p.IsActive == false)
                    {
                        newItem.ID = p.ProductTypeID;
                        newItem.Name = p.Name;
                        retValue.Add(newItem);
                    }
                }
            }
            else if (pSubCategory)
            {
                // Subcategories are listed by IsActive alone, with no check on the category they
                // belong to.
                foreach (var s in SdlCache.SubCategories)
                {
                    var newItem = new Structs.DeletedProductsList();
                    if (s.IsActive == false)
                    {
                        newItem.ID = s.SubCategoryID;
                        newItem.Name = s.Name;
                        retValue.Add(newItem);
                    }
                }
            }

            return retValue;
        }

        /// <summary>
        /// Builds the scale setup rows from the cached products. Each active product with a
        /// positive ScaleProductID becomes one row keyed by that scale code. A product cache that
        /// is null or empty yields an empty list rather than an error.
        /// </summary>
        public static List<Structs.ScaleSetupListItem> LoadScaleSetupStruct()
        {
            var retValue = new List<Structs.ScaleSetupListItem>();
            if (SdlCache.Products != null && SdlCache.Products.Count > 0)
            {
                foreach (var p in SdlCache.Products)
                {
                    // LoadAll stores a missing scale ID as -1, so products never set up for a
                    // scale drop out here. Inactive products drop out even when they have a scale
                    // ID.
                    if (p.IsActive && p.ScaleProductID > 0)
                    {
                        var newItem = new Structs.ScaleSetupListItem();
                        newItem.ProductCode = p.ScaleProductID;
                        newItem.Description = p.Description;
                        // The measurement name comes from the enum name for MeasurementTypeID. An
                        // ID with no enum member shows as the bare number.
                        newItem.Measurement = ((Enums.MeasurementTypes)p.MeasurementTypeID).ToString();
                        // The price shown is ScaleProductPrice, which LoadAll sets to 0 when NULL,
                        // not the product's normal Price.
                        newItem.Price = p.ScaleProductPrice;
                        // Example: ScaleFont1 0 and ScaleFont2 5 give font sizes 7 and 5, because
                        // only a value of zero or less is replaced.
                        newItem.FontSizeLine1 = p.ScaleFont1 > 0 ? p.ScaleFont1 : 7;
                        newItem.FontSizeLine2 = p.ScaleFont2 > 0 ? p.ScaleFont2 : 3;
                        retValue.Add(newItem);
                    }
                }
            }

            return retValue;
        }

        /// <summary>
        /// A value of -1 means "all" for area, category and subcategory. Any value of 0 or above
        /// filters. Small products and inactive products are always excluded.
        /// </summary>
        public static List<Structs.StockOnHandListItem> LoadStockOnHandListStruct(int pStorageAreaID,
                                                                                  int pCategoryID, int pSubCategoryID,
                                                                                  string pSearchStr, bool pShowBulkProduct
            )
        {
            //pStorageAreaID -1 = All
            //pCategoryID -1 = All
            //pSubCategoryID -1 = All
            //pSearchStr "" = Nothing
            //pShowBulkProduct false Only Show Product thast are not bulk products

            var retValue = new List<Structs.StockOnHandListItem>();
            // Collects the optional AND filters. They are appended after the bulk clause and
            // before GROUP BY, so every filter ends up inside the WHERE clause.
            var sql = "";
            string searchPattern = null;
            decimal totalStockValue = 0;

            // Filters on the primary ProductTypeID only. CategoryID2 to 5 are not consulted here,
            // unlike the cache-based lists elsewhere in this class.
            if (pCategoryID > -1)
            {
                sql = sql + " AND prod.ProductTypeID=" + Utils.SQLSetIdStr(pCategoryID);
            }

            if (pSubCategoryID > -1)
            {
                // Matches only the primary SubCategoryID. The extra subcategory slots are not
                // checked.
                sql = sql + " AND prod.SubCategoryID=" + Utils.SQLSetIdStr(pSubCategoryID);
            }

            if (pStorageAreaID > -1)
            {
                // Restricting the area narrows the outer rows, but column 3 still sums the product
                // across every area, because its subquery has no area condition.
                sql = sql + " AND goods.StorageAreaID=" + Utils.SQLSetIdStr(pStorageAreaID);
            }

            if (!string.IsNullOrEmpty(pSearchStr))
            {
                // Single quotes are swapped for a typographic quote, so the LIKE pattern matches
                // names stored that way. The value itself is bound as @SearchStr.
                pSearchStr = pSearchStr.Trim().Replace("'", "’");
                // The LIKE pattern wraps the trimmed text in %, so it matches anywhere in the name
                // or description. A % or _ typed by the user also acts as a wildcard. Example:
                // "cola" becomes %cola%.
                searchPattern = "%" + pSearchStr + "%";
                sql = sql + " AND (prod.Name LIKE @SearchStr OR prod.Description LIKE @SearchStr)";
            }

            // Rows with a zero balance are dropped before grouping. Column 2 sums the balance for
            // this product and area, and column 3 sums it across all areas. The GROUP BY yields
            // one row per product and storage area, sorted by name.
            var strSQL = "SELECT goods.ProductID," +
                         "goods.StorageAreaID," +
                         "(SELECT SUM(SdlGoodsOnHand.BalanceAvail) FROM SdlGoodsOnHand WHERE SdlGoodsOnHand.ProductID = goods.ProductID AND SdlGoodsOnHand.StorageAreaID = goods.StorageAreaID)," +
                         "(SELECT SUM(SdlGoodsOnHand.BalanceAvail) FROM SdlGoodsOnHand WHERE SdlGoodsOnHand.ProductID = goods.ProductID) " +
                         "FROM SdlGoodsOnHand AS goods INNER JOIN SdlProducts AS prod ON goods.ProductID = prod.ProductID " +
                         "WHERE goods.BalanceAvail <> 0 " +
                         "AND prod.IsActive = " + DatabaseHandler.SQLBoolean(true) +
                         " AND prod.IsSmallProduct = " + DatabaseHandler.SQLBoolean(false);

            // Bulk and non-bulk products are never listed together. The flag selects exactly one
            // of the two groups.
            if (pShowBulkProduct)
            {
                strSQL = strSQL + " AND IsBulkProduct=" + DatabaseHandler.SQLBoolean(true);
            }
            else
            {
                strSQL = strSQL + " AND IsBulkProduct=" + DatabaseHandler.SQLBoolean(false);
            }

            // prod.Name is part of the GROUP BY, so the ORDER BY is allowed to sort on it.
            strSQL += sql
                      + " GROUP BY prod.Name,goods.ProductID,goods.StorageAreaID"
                      + " ORDER BY prod.Name";

            try
            {
                using (var database = DatabaseHandler.GetDatabaseHandler(""))
                {
                    // The command must exist before AddParameter is called. @SearchStr is bound
                    // only when the search clause was added, so the statement text and the bound
                    // parameters always agree.
                    database.CreateCommand(strSQL, null);
                    if (searchPattern != null)
                    {
                        database.AddParameter("@SearchStr", DbType.String, searchPattern, ParameterDirection.Input);
                    }

                    using (var reader = database.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // These per-row values start fresh for each grouped row, so nothing
                            // carries over from the previous product or storage area.
                            SdhProduct smallerProduct = null;
                            // The product is looked up in the cache by the row's ProductID, and
                            // its properties drive every conversion below, so the cache must hold
                            // every product that has stock rows.
                            var product = SdlCache.GetProduct(database.SQLGetId(reader, 0));
                            // Column 2 is the sum for this product and area. The outer WHERE only
                            // drops individual zero rows, so rows such as +5 and -5 can still net
                            // to 0. Such a group is then skipped by the check that follows.
                            var masterBalance = database.SQLGetDecimal(reader, 2);
                            var balanceInAllStorageAreas = database.SQLGetDecimal(reader, 3);
                            // This copy of the all-areas total is what the smaller-unit counts
                            // below read. The SalesQuantity and bulk divisions never touch it.
                            var masterBalanceInAllStorageAreas = balanceInAllStorageAreas;
                            decimal smallerUnitsTotal = 0;
                            decimal smallerUnits = 0;

                            //Only Do for BalanceAvail <> 0
                            if (masterBalance != 0)
                            {
                                //Master - Convert Serving Size if there is one...
                                if (product.MeasurementTypeID > 0 && product.SalesQuantity > 0)
                                {
                                    // The master balance is stored in the smallest measure, so
                                    // dividing by SalesQuantity gives whole sellable units. For
                                    // example, 7500 (ml) with SalesQuantity 750 shows as 10.
                                    masterBalance = masterBalance / (decimal)product.SalesQuantity;
                                }

                                //Smaller - Convert Serving Size if there is one... ******GET FROM MASTER PRODUCT******
                                if (product.SmallUnitsProductID > 0)
                                {
                                    // The product stored in SmallUnitsProductID is read, and its
                                    // SalesQuantity is used straight away, so that ID must be
                                    // present in the cache.
                                    smallerProduct = SdlCache.GetProduct(product.SmallUnitsProductID);
                                    if (smallerProduct.SalesQuantity > 0)
                                    {
                                        // This total uses the all-areas balance, untouched by the
                                        // conversion above, because the smaller product's
                                        // SalesQuantity uses the same base measure. For example,
                                        // 7500 / 25 gives 300 smaller units.
                                        smallerUnitsTotal = masterBalanceInAllStorageAreas / smallerProduct.SalesQuantity;
                                    }
                                }
                                else if (product.IsPortioned &&
                                         product.PortionedProductID > 0)
                                {
                                    // For portioned products, the portion product is loaded so its
                                    // SalesQuantity can be checked and printed. The count itself
                                    // uses the master product's Portions.
                                    smallerProduct = SdlCache.GetProduct(product.PortionedProductID);
                                    if (smallerProduct.SalesQuantity > 0 &&
                                        product.Portions > 0)
                                    {
                                        // Portioned stock is counted as master units times
                                        // portions per master. For example, 3 with Portions 8
                                        // gives 24.
                                        smallerUnitsTotal = masterBalanceInAllStorageAreas *
                                                            (decimal)product.Portions;
                                    }
                                }

                                // When a bulk product also has a MeasurementTypeID and
                                // SalesQuantity above 0, both divisions apply in turn. For
                                // example, 7500 with SalesQuantity 750 gives 10, and the litre
                                // step then gives 0.01.
                                if (product.IsBulkProduct)
                                {
                                    if (product.MeasurementTypeID == (int)Enums.MeasurementTypes.Litre)
                                    {
                                        // Bulk litres are held in ml, so 5000 shows as 5 litres.
                                        // Bulk kilograms are held in mg, hence the division by
                                        // 1,000,000.
                                        masterBalance = masterBalance / 1000;
                                    }
                                    else if (product.MeasurementTypeID == (int)Enums.MeasurementTypes.Kilogram)
                                    {
                                        masterBalance = masterBalance / 1000000;
                                    }
                                }

                                // The balance is captured before the fraction split. The
                                // negative-stock and reorder flags below use this value, not the
                                // figure after doStockProductFractionUnits has changed it.
                                var tempMasterBalance = masterBalance;
                                // This call may rewrite masterBalance, smallerUnits and
                                // smallerProduct through ref. Everything displayed afterwards uses
                                // the adjusted values.
                                SdlCache.doStockProductFractionUnits(product, ref masterBalance, ref smallerUnits,
                                                                     ref smallerProduct);

                                // The area name is resolved from column 1 through the cache, so
                                // each output row carries a name rather than an ID.
                                var st = SdlCache.GetStorageAreaName(database.SQLGetId(reader, 1));
                                var stockOnHandStruct = new Structs.StockOnHandListItem();
                                stockOnHandStruct.StorageArea = st;
                                stockOnHandStruct.ProductName = product.Name;
                                stockOnHandStruct.Description = product.Description;

                                // This stays empty when no label rule below applies, and the
                                // quantity text then ends in " x ".
                                string strMeasurement = "";
                                Structs.ProductCostPrices productsCostPrice;

                                // The label follows the pShowBulkProduct flag, which the SQL made
                                // match every row's IsBulkProduct. Bulk rows only ever get "Litre"
                                // or "KG", and a bulk row with any other measurement type keeps an
                                // empty label.
                                if (pShowBulkProduct)
                                {
                                    if (product.MeasurementTypeID == (int)Enums.MeasurementTypes.Litre)
                                    {
                                        strMeasurement = "Litre";
                                    }
                                    else if (product.MeasurementTypeID == (int)Enums.MeasurementTypes.Kilogram)
                                    {
                                        strMeasurement = "KG";
                                    }
                                }
                                else
                                {
                                    if (product.MeasurementTypeID == (int)Enums.MeasurementTypes.Litre)
                                    {
                                        // The first ProductVolumes entry whose AmountInML equals
                                        // SalesQuantity exactly supplies the name. A size with no
                                        // listed volume gets no label.
                                        foreach (var productVolume in SdlCache.ProductVolumes)
                                        {
                                            if (product.SalesQuantity ==
                                                productVolume.AmountInML)
                                            {
                                                strMeasurement = productVolume.Name;
                                                break;
                                            }
                                        }
                                    }
                                    else if (product.MeasurementTypeID ==
                                             (int)
                                             Enums.MeasurementTypes.Kilogram)
                                    {
                                        // Weights match the same way on AmountInMG, and the first
                                        // exact match wins.
                                        foreach (var productWeight in SdlCache.ProductWeights)
                                        {
                                            if (product.SalesQuantity ==
                                                productWeight.AmountInMG)
                                            {
                                                strMeasurement = productWeight.Name;
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Products measured in neither litres nor kilograms are
                                        // labelled "Units", whatever their SalesQuantity.
                                        strMeasurement = "Units";
                                    }
                                }


                                // The "0.####" format shows up to four decimals and drops trailing
                                // zeros: 10 prints as "10" and 2.50 as "2.5". The text then reads,
                                // for example, "10 x " followed by the label.
                                stockOnHandStruct.FullMasterUnits = masterBalance.ToString("0.####") + " x " +
                                                                    strMeasurement;
                                //Keep Raw in for Order Reports
                                stockOnHandStruct.FullMasterBalance = masterBalance;

                                // Only the SmallUnitsProductID case fills SmallerUnits, and the
                                // text is empty when smallerUnits is 0. Example: smallerUnits 4,
                                // under a litre master with a smaller SalesQuantity of 25, reads
                                // "4 x 25 ml". A master in neither litres nor kilograms reads "4 x
                                // ".
                                if (product.SmallUnitsProductID > 0)
                                {
                                    // Labels for the smaller unit size: weights under 1,000 mg
                                    // show in mg, 1,000 to 999,999 mg in g (divided by 1000), and
                                    // larger values in kg. Volumes under 1000 ml show in ml, and
                                    // larger ones in L.
                                    stockOnHandStruct.SmallerUnits = smallerUnits != 0
                                                                         ? smallerUnits.ToString("0.####") +
                                                                           (smallerProduct != null
                                                                                ? " x " +
                                                                                  (product.MeasurementTypeID ==
                                                                                   (int)
                                                                                   Enums.MeasurementTypes.Kilogram
                                                                                       ? smallerProduct.SalesQuantity <
                                                                                         1000000
                                                                                             ? (smallerProduct
                                                                                                   .SalesQuantity >
                                                                                                999)
                                                                                                   ? (smallerProduct
                                                                                                         .SalesQuantity /
                                                                                                      1000).ToString(
                                                                                                          "0.####") +
                                                                                                     " g"
                                                                                                   : smallerProduct
                                                                                                         .SalesQuantity
                                                                                                         .ToString(
                                                                                                             "0.####") +
                                                                                                     " mg"
                                                                                             : (smallerProduct
                                                                                                   .SalesQuantity /
                                                                                                1000000).ToString(
                                                                                                    "0.####") +
                                                                                               " kg"
                                                                                       : product.MeasurementTypeID ==
                                                                                         (int)
                                                                                         Enums.MeasurementTypes.
                                                                                             Litre
                                                                                           ? smallerProduct
                                                                                                 .SalesQuantity <
                                                                                             1000
                                                                                                 ? smallerProduct
                                                                                                       .SalesQuantity
                                                                                                       .ToString(
                                                                                                           "0.####") +
                                                                                                   " ml"
                                                                                                 : (smallerProduct
                                                                                                       .SalesQuantity /
                                                                                                    1000).ToString(
                                                                                                        "0.####") +
                                                                                                   " L"
                                                                                           : "")
                                                                                : "")
                                                         : "";

                    // TotalSmallerUnits joins the all-area count, the smaller product's
                    // SalesQuantity and the measurement text from SdlCache. For example, 300 and
                    // 25 give "300 x 25" followed by that text. With no smaller product, the count
                    // is followed by a single space instead.
                    stockOnHandStruct.TotalSmallerUnits = smallerUnitsTotal.ToString("0.####") +
                                                          (smallerProduct != null
                                                               ? " x " + smallerProduct.SalesQuantity.ToString("0.####")
                                                               : " ") +
                                                          SdlCache.GetProductMeasurementTypeString(
                                                              product
                                                                  .ProductID);
                                }
                                else if (product.IsPortioned && product.PortionedProductID > 0)
                                {
                                    // Portioned products show no SmallerUnits text. Only the total
                                    // line is filled, built as above from smallerUnitsTotal and
                                    // the portion product's SalesQuantity.
                                    stockOnHandStruct.SmallerUnits = "";
                                    stockOnHandStruct.TotalSmallerUnits = smallerUnitsTotal.ToString("0.####") +
                                                                          (smallerProduct != null
                                                                               ? " x " +
                                                                                 smallerProduct.SalesQuantity.ToString(
                                                                                     "0.####")
                                                                               : " ") +
                                                                          SdlCache.GetProductMeasurementTypeString(
                                                                              product
                                                                                  .ProductID);
                                }
                                else
                                {
                                    // Products with neither smaller units nor portions leave both
                                    // smaller-unit columns empty.
                                    stockOnHandStruct.SmallerUnits = "";
                                    stockOnHandStruct.TotalSmallerUnits = "";
                                }

                                // Cost is fetched for one product in this row's storage area. The
                                // dictionary indexer throws if the result has no entry for the
                                // product.
                                productsCostPrice = GoodsOnHand.GetCostPricesForProducts(new List<int>() {product.ProductID}, database
                                    .SQLGetId(
                                        reader, 1))[product.ProductID];

                                // The row's value and average cost come from GoodsOnHand for this
                                // product in this area, not from the product's own CostPrice
                                // field.
                                stockOnHandStruct.TotalValue = productsCostPrice.TotalCostPrice;
                                stockOnHandStruct.AverageCost = productsCostPrice.AverageCostPrice;
                                totalStockValue += productsCostPrice.TotalCostPrice;

                                // A negative balance sets only NegativeStock. The reorder flag is
                                // checked only for non-negative stock below ReOrderLevel.
                                if (tempMasterBalance < 0)
                                {
                                    stockOnHandStruct.NegativeStock = true;
                                }
                                else if (tempMasterBalance < product.ReOrderLevel)
                                {
                                    stockOnHandStruct.ReOrderedStock = true;
                                }

                                // Only rows whose area balance was non-zero reach this point. Each
                                // one becomes one list entry, in the name order set by the query.
                                retValue.Add(stockOnHandStruct);
                            }
                        }
                    }
                }
            }

            catch (Exception exception)
            {
                // The new exception's message is the full text of the caught exception, stack
                // trace included. The caught exception is not attached as InnerException.
                throw new Exception(exception.ToString());
            }

            return retValue;
        }

        /// <summary>
        /// Builds the product grid rows from the cache. Every mode requires IsActive and skips
        /// accommodation and conference products. pCategoryID and pSubCategoryID then choose one of
        /// three filter modes, with -1 meaning no filter. Rows are added in cache order, and a
        /// product can produce more than one row when several of its category slots match.
        /// </summary>
        public static List<Structs.ProductsList> LoadProductsListStruct(int pCategoryID, int pSubCategoryID,
                                                                        bool pShowSmallerUnits, string pSearchStr)
        {
            var retValue = new List<Structs.ProductsList>();

            // With smaller units on, only small products are listed. Otherwise every product that
            // passes the filter is listed.
            if (pShowSmallerUnits)
            {
                // In the small-products branch, the search and type checks are the same, but each
                // product must also have IsSmallProduct set before any category test.
                foreach (var P in SdlCache.Products)
                {
                    var product = new Structs.ProductsList();

                    // The search is a case-insensitive substring match on name or description. A
                    // null or empty search matches everything.
                    if (P.IsActive &&
                        !SdlCache.IsAccommodation(P.ProductID) &&
                        !SdlCache.IsConference(P.ProductID)
                        && (pSearchStr == null || pSearchStr.Length <= 0 || P.Name.ToLower().Contains(pSearchStr.ToLower())
                            || P.Description.ToLower().Contains(pSearchStr.ToLower())))
                      
                    {
                        // Products that are not small are dropped here, so this branch never lists
                        // master or ordinary products.
                        if (P.IsSmallProduct)
                        {
                            // This starts as a new SdhProduct and is replaced by the cached master
                            // when MasterProductID is positive. GetProduct returns null for an ID
                            // that is not in the cache.
                            var masterProduct = new SdhProduct();
                            if (P.IsSmallProduct && P.MasterProductID > 0)
                            {
                                masterProduct = GetProduct(P.MasterProductID);
                            }

                            // A category filter can match the primary type and any of CategoryID2
                            // to 5, so one product can be added several times, once per matching
                            // slot. CategoryID and SubCategoryID in the result always hold the
                            // primary values.
                            if (pCategoryID == -1 && pSubCategoryID == -1)
                            {
                                // CategoryName comes from SdlCache.GetProductType for the primary
                                // type. Its Name is read directly, so the type must be cached.
                                var productType = SdlCache.GetProductType(P.ProductTypeID);
                                // Find returns the first subcategory with a matching ID, or null.
                                // A null result becomes an empty SubCategoryName.
                                var subCategory =
                                    SdlCache.SubCategories.Find(delegate (SubCategory a)
                                        {
                                            return a.SubCategoryID == P.SubCategoryID;
                                        }
                                        );
                                product.ProductID = P.ProductID;
                                product.Name = P.Name;
                                product.Description = P.Description;
                                product.CategoryID = P.ProductTypeID;
                                product.CategoryName = productType.Name;
                                product.SubCategoryID = P.SubCategoryID;
                                product.SubCategoryName = subCategory == null ? "" : subCategory.Name;
                                // Sell copies NeverSold as it is, and Issue copies NeverIssued as
                                // it is. Neither value is inverted here.
                                product.Sell = P.NeverSold;
                                //Reset for Small Sizes
                                if (P.IsSmallProduct)
                                {
                                    // Small products are never purchasable on their own, and their
                                    // stock flag is taken from the master product. If the small
                                    // product has no master ID, that flag comes from a blank
                                    // product.
                                    product.Purchase = false;
                                    product.Issue = P.NeverIssued;
                                    product.Stock = masterProduct.IsStockItem;
                                    product.Bulk = P.IsBulkProduct;
                                }

                                // Recipe, IsSmallProduct, MasterProductID and IsActive are copied
                                // the same way in every mode and branch.
                                product.Recipe = P.IsRecipe;
                                product.IsSmallProduct = P.IsSmallProduct;
                                product.MasterProductID = P.MasterProductID;
                                product.IsActive = P.IsActive;
                                retValue.Add(product);
                            }
                            else if (pCategoryID > -1 && pSubCategoryID == -1)
                            {
                                // In this mode, a single ProductsList value is filled and added
                                // once for each matching slot, and its fields are rewritten each
                                // time.
                                product = new Structs.ProductsList();
                                SdhProductType productType;
                                if (pCategoryID == P.ProductTypeID)
                                {
                                    // Slot 1 is the primary type. The slot checks that follow are
                                    // independent ifs, so every matching slot adds another row.
                                    productType = SdlCache.GetProductType(P.ProductTypeID);
                                    var subCategory =
                                        SdlCache.SubCategories.Find(delegate (SubCategory a)
                                            {
                                                return a.SubCategoryID ==
                                                       P.SubCategoryID;
                                            }
                                            );
                                    product.ProductID = P.ProductID;
                                    product.Name = P.Name;
                                    product.Description = P.Description;
                                    product.CategoryID = P.ProductTypeID;
                                    product.CategoryName = productType.Name;
                                    product.SubCategoryID = P.SubCategoryID;
                                    product.SubCategoryName = subCategory == null ? "" : subCategory.Name;
                                    product.Sell = P.NeverSold;
                                    //Reset for Small Sizes
                                    if (P.IsSmallProduct)
                                    {
                                        product.Purchase = false;
                                        product.Issue = P.NeverIssued;
                                        product.Stock = masterProduct.IsStockItem;
                                        product.Bulk = P.IsBulkProduct;
                                    }

                                    product.Recipe = P.IsRecipe;
                                    product.IsSmallProduct = P.IsSmallProduct;
                                    product.MasterProductID = P.MasterProductID;
                                    product.IsActive = P.IsActive;
                                    retValue.Add(product);
                                }

                                if (pCategoryID == P.CategoryID2)
                                {
                                    // For slot 2, the names come from CategoryID2's type and
                                    // SubCategoryID2's subcategory. The row therefore shows slot-2
                                    // names next to the primary IDs.
                                    productType = SdlCache.GetProductType(P.CategoryID2);
                                    var subCategory =
                                        SdlCache.SubCategories.Find(delegate (SubCategory a)
                                            {
                                                return a.SubCategoryID ==
                                                       P.SubCategoryID2;
                                            }
                                            );
                                    product.ProductID = P.ProductID;
                                    product.Name = P.Name;
                                    product.Description = P.Description;
                                    product.CategoryID = P.ProductTypeID;
                                    product.CategoryName = productType.Name;
                                    product.SubCategoryID = P.SubCategoryID;
                                    product.SubCategoryName = subCategory == null ? "" : subCategory.Name;
                                    product.Sell = P.NeverSold;
                                    //Reset for Small Sizes
                                    if (P.IsSmallProduct)
                                    {
                                        product.Purchase = false;
                                        product.Issue = P.NeverIssued;
                                        product.Stock = masterProduct.IsStockItem;
                                        product.Bulk = P.IsBulkProduct;
                                    }

                                    product.Recipe = P.IsRecipe;
                                    product.IsSmallProduct = P.IsSmallProduct;
                                    product.MasterProductID = P.MasterProductID;
                                    product.IsActive = P.IsActive;
                                    retValue.Add(product);
                                }

                                if (pCategoryID == P.CategoryID3)
                                {
                                    // Slot 3 follows the same pattern, taking its names from
                                    // CategoryID3 and SubCategoryID3.
                                    productType = SdlCache.GetProductType(P.CategoryID3);
                                    var subCategory =
                                        SdlCache.SubCategories.Find(delegate (SubCategory a)
                                            {
                                                return a.SubCategoryID ==
                                                       P.SubCategoryID3;
                                            }
                                            );
                                    product.ProductID = P.ProductID;
                                    product.Name = P.Name;
                                    product.Description = P.Description;
                                    product.CategoryID = P.ProductTypeID;
                                    product.CategoryName = productType.Name;
                                    product.SubCategoryID = P.SubCategoryID;
                                    product.SubCategoryName = subCategory == null ? "" : subCategory.Name;
                                    product.Sell = P.NeverSold;
                                    //Reset for Small Sizes
                                    if (P.IsSmallProduct)
                                    {
                                        product.Purchase = false;
                                        product.Issue = P.NeverIssued;
                                        product.Stock = masterProduct.IsStockItem;
                                        product.Bulk = P.IsBulkProduct;
                                    }

                                    product.Recipe = P.IsRecipe;
                                    product.IsSmallProduct = P.IsSmallProduct;
                                    product.MasterProductID = P.MasterProductID;
                                    product.IsActive = P.IsActive;
                                    retValue.Add(product);
                                }

                                if (pCategoryID == P.CategoryID4)
                                {
                                    // Slot 4 takes its names from CategoryID4 and SubCategoryID4
                                    // and otherwise matches the slots above.
                                    productType = SdlCache.GetProductType(P.CategoryID4);
                                    var subCategory =
                                        SdlCache.SubCategories.Find(delegate (SubCategory a)
                                            {
                                                return a.SubCategoryID ==
                                                       P.SubCategoryID4;
                                            }
                                            );
                                    product.ProductID = P.ProductID;
                                    product.Name = P.Name;
                                    product.Description = P.Description;
                                    product.CategoryID = P.ProductTypeID;
                                    product.CategoryName = productType.Name;
                                    product.SubCategoryID = P.SubCategoryID;
                                    product.SubCategoryName = subCategory == null ? "" : subCategory.Name;
                                    product.Sell = P.NeverSold;
                                    //Reset for Small Sizes
                                    if (P.IsSmallProduct)
                                    {
                                        product.Purchase = false;
                                        product.Issue = P.NeverIssued;
                                        product.Stock = masterProduct.IsStockItem;
                                        product.Bulk = P.IsBulkProduct;
                                    }

                                    product.Recipe = P.IsRecipe;
                                    product.IsSmallProduct = P.IsSmallProduct;
                                    product.MasterProductID = P.MasterProductID;
                                    product.IsActive = P.IsActive;
                                    retValue.Add(product);
                                }

                                if (pCategoryID == P.CategoryID5)
                                {
                                    // Slot 5 is the last slot checked. Its names come from
                                    // CategoryID5 and SubCategoryID5.
                                    productType = SdlCache.GetProductType(P.CategoryID5);
                                    var subCategory =
                                        SdlCache.SubCategories.Find(delegate (SubCategory a)
                                            {
                                                return a.SubCategoryID ==
                                                       P.SubCategoryID5;
                                            }
                                            );
                                    product.ProductID = P.ProductID;
                                    product.Name = P.Name;
                                    product.Description = P.Description;
                                    product.CategoryID = P.ProductTypeID;
                                    product.CategoryName = productType.Name;
                                    product.SubCategoryID = P.SubCategoryID;
                                    product.SubCategoryName = subCategory == null ? "" : subCategory.Name;
                                    product.Sell = P.NeverSold;
                                    //Reset for Small Sizes
                                    if (P.IsSmallProduct)
                                    {
                                        product.Purchase = false;
                                        product.Issue = P.NeverIssued;
                                        product.Stock = masterProduct.IsStockItem;
                                        product.Bulk = P.IsBulkProduct;
                                    }

                                    product.Recipe = P.IsRecipe;
                                    product.IsSmallProduct = P.IsSmallProduct;
                                    product.MasterProductID = P.MasterProductID;
                                    product.IsActive = P.IsActive;
                                    retValue.Add(product);
                                }
                            }
                            else if (pCategoryID > -1 && pSubCategoryID > -1)
                            {
                                // Category and subcategory must match within the same slot.
                                // Example: a product with type 5, SubCategoryID 3, CategoryID2 7
                                // and SubCategoryID2 9 is not listed for category 5 with
                                // subcategory 9.
                                if (pCategoryID == P.ProductTypeID && pSubCategoryID == P.SubCategoryID)
                                {
                                    var productType = SdlCache.GetProductType(P.ProductTypeID);
                                    var subCategory =
                                        SdlCache.SubCategories.Find(delegate (SubCategory a)
                                            {
                                                return a.SubCategoryID ==
                                                       P.SubCategoryID;
                                            }
                                            );
                                    product.ProductID = P.ProductID;
                                    product.Name = P.Name;
                                    product.Description = P.Description;
                                    product.CategoryID = P.ProductTypeID;
                                    product.CategoryName = productType.Name;
                                    product.SubCategoryID = P.SubCategoryID;
                                    product.SubCategoryName = subCategory == null ? "" : subCategory.Name;
                                    product.Sell = P.NeverSold;
                                    //Reset for Small Sizes
                                    if (P.IsSmallProduct)
                                    {
                                        product.Purchase = false;
                                        product.Issue = P.NeverIssued;
                                        product.Stock = masterProduct.IsStockItem;
                                        product.Bulk = P.IsBulkProduct;
                                    }

                                    product.Recipe = P.IsRecipe;
                                    product.IsSmallProduct = P.IsSmallProduct;
                                    product.MasterProductID = P.MasterProductID;
                                    product.IsActive = P.IsActive;
                                    retValue.Add(product);
                                }

                                // Slot 2 matches only when both CategoryID2 and SubCategoryID2
                                // equal the requested pair. The primary pair plays no part in this
                                // check.
                                if (pCategoryID == P.CategoryID2 && pSubCategoryID == P.SubCategoryID2)
                                {
                                    var productType = SdlCache.GetProductType(P.CategoryID2);
                                    var subCategory =
                                        SdlCache.SubCategories.Find(delegate (SubCategory a)
                                            {
                                                return a.SubCategoryID ==
                                                       P.SubCategoryID2;
                                            }
                                            );
                                    product.ProductID = P.ProductID;
                                    product.Name = P.Name;
                                    product.Description = P.Description;
                                    product.CategoryID = P.ProductTypeID;
                                    product.CategoryName = productType.Name;
                                    product.SubCategoryID = P.SubCategoryID;
                                    product.SubCategoryName = subCategory == null ? "" : subCategory.Name;
                                    product.Sell = P.NeverSold;
                                    //Reset for Small Sizes
                                    if (P.IsSmallProduct)
                                    {
                                        product.Purchase = false;
                                        product.Issue = P.NeverIssued;
                                        product.Stock = masterProduct.IsStockItem;
                                        product.Bulk = P.IsBulkProduct;
                                    }

                                    product.Recipe = P.IsRecipe;
                                    product.IsSmallProduct = P.IsSmallProduct;
                                    product.MasterProductID = P.MasterProductID;
                                    product.IsActive = P.IsActive;
                                    retValue.Add(product);
                                }

                                if (pCategoryID == P.CategoryID3 && pSubCategoryID == P.SubCategoryID3)
                                {
                                    var productType = SdlCache.GetProductType(P.CategoryID3);
                                    var subCategory =
                                        SdlCache.SubCategories.Find(delegate (SubCategory a)
                                            {
                                                return a.SubCategoryID ==
                                                       P.SubCategoryID3;
                                            }
                                            );
                                    product.ProductID = P.ProductID;
                                    product.Name = P.Name;
                                    product.Description = P.Description;
                                    product.CategoryID = P.ProductTypeID;
                                    product.CategoryName = productType.Name;
                                    product.SubCategoryID = P.SubCategoryID;
                                    product.SubCategoryName = subCategory == null ? "" : subCategory.Name;
                                    product.Sell = P.NeverSold;
                                    //Reset for Small Sizes
                                    if (P.IsSmallProduct)
                                    {
                                        product.Purchase = false;
                                        product.Issue = P.NeverIssued;
                                        product.Stock = masterProduct.IsStockItem;
                                        product.Bulk = P.IsBulkProduct;
                                    }

                                    product.Recipe = P.IsRecipe;
                                    product.IsSmallProduct = P.IsSmallProduct;
                                    product.MasterProductID = P.MasterProductID;
                                    product.IsActive = P.IsActive;
                                    retValue.Add(product);
                                }

                                if (pCategoryID == P.CategoryID4 && pSubCategoryID == P.SubCategoryID4)
                                {
                                    var productType = SdlCache.GetProductType(P.CategoryID4);
                                    var subCategory =
                                        SdlCache.SubCategories.Find(delegate (SubCategory a)
                                            {
                                                return a.SubCategoryID ==
                                                       P.SubCategoryID4;
                                            }
                                            );
                                    product.ProductID = P.ProductID;
                                    product.Name = P.Name;
                                    product.Description = P.Description;
                                    product.CategoryID = P.ProductTypeID;
                                    product.CategoryName = productType.Name;
                                    product.SubCategoryID = P.SubCategoryID;
                                    product.SubCategoryName = subCategory == null ? "" : subCategory.Name;
                                    product.Sell = P.NeverSold;
                                    //Reset for Small Sizes
                                    if (P.IsSmallProduct)
                                    {
                                        product.Purchase = false;
                                        product.Issue = P.NeverIssued;
                                        product.Stock = masterProduct.IsStockItem;
                                        product.Bulk = P.IsBulkProduct;
                                    }

                                    product.Recipe = P.IsRecipe;
                                    product.IsSmallProduct = P.IsSmallProduct;
                                    product.MasterProductID = P.MasterProductID;
                                    product.IsActive = P.IsActive;
                                    retValue.Add(product);
                                }

                                if (pCategoryID == P.CategoryID5 && pSubCategoryID == P.SubCategoryID5)
                                {
                                    var productType = SdlCache.GetProductType(P.CategoryID5);
                                    var subCategory =
                                        SdlCache.SubCategories.Find(delegate (SubCategory a)
                                            {
                                                return a.SubCategoryID ==
                                                       P.SubCategoryID5;
                                            }
                                            );
                                    product.ProductID = P.ProductID;
                                    product.Name = P.Name;
                                    product.Description = P.Description;
                                    product.CategoryID = P.ProductTypeID;
                                    product.CategoryName = productType.Name;
                                    product.SubCategoryID = P.SubCategoryID;
                                    product.SubCategoryName = subCategory == null ? "" : subCategory.Name;
                                    product.Sell = P.NeverSold;
                                    //Reset for Small Sizes
                                    if (P.IsSmallProduct)
                                    {
                                        product.Purchase = false;
                                        product.Issue = P.NeverIssued;
                                        product.Stock = masterProduct.IsStockItem;
                                        product.Bulk = P.IsBulkProduct;
                                    }

                                    product.Recipe = P.IsRecipe;
                                    product.IsSmallProduct = P.IsSmallProduct;
                                    product.MasterProductID = P.MasterProductID;
                                    product.IsActive = P.IsActive;
                                    retValue.Add(product);
                                }
                            }
                        }
                    }
                }
            }

            else

            {
                // The general branch applies the same active, type and search tests without the
                // small-product requirement, so small products are listed alongside all others.
                foreach (var P in SdlCache.Products)
                {
                    var product = new Structs.ProductsList();

                    if (P.IsActive &&
                        !SdlCache.IsAccommodation(P.ProductID) &&
                        !SdlCache.IsConference(P.ProductID)
                        && (pSearchStr == null || pSearchStr.Length <= 0 || P.Name.ToLower().Contains(pSearchStr.ToLower())
                            || P.Description.ToLower().Contains(pSearchStr.ToLower()))
                        )
                       
                    {
                        // Only small products with a positive MasterProductID load a master. For
                        // products that are not small, this value is never read.
                        var masterProduct = new SdhProduct();
                        if (P.IsSmallProduct && P.MasterProductID > 0)
                        {
                            masterProduct = GetProduct(P.MasterProductID);
                        }

                        // A subcategory filter is applied only together with a category. A
                        // subcategory with category -1 falls through every branch and lists
                        // nothing.
                        if (pCategoryID == -1 && pSubCategoryID == -1)
                        {
                            // FirstOrDefault gives the same result as the Find calls used
                            // elsewhere: the first subcategory with the ID, or null.
                            product = new Structs.ProductsList();
                            var productType = SdlCache.GetProductType(P.ProductTypeID);
                            var subCategory =
                                SdlCache.SubCategories.FirstOrDefault(a => a.SubCategoryID == P.SubCategoryID);
                            product.ProductID = P.ProductID;
                            product.Name = P.Name;
                            product.Description = P.Description;
                            product.CategoryID = P.ProductTypeID;
                            product.CategoryName = productType.Name;
                            product.SubCategoryID = P.SubCategoryID;
                            product.SubCategoryName = subCategory == null ? "" : subCategory.Name;
                            product.Sell = P.NeverSold;
                            //Reset for Small Sizes
                            if (P.IsSmallProduct)
                            {
                                product.Purchase = false;
                                product.Issue = P.NeverIssued;
                                product.Stock = masterProduct.IsStockItem;
                                product.Bulk = P.IsBulkProduct;
                            }
                            else if (P.IsStockItem)
                            {
                                // For products that are not small, Purchase comes from
                                // CanBePurchased and Stock from IsStockItem. Setting Stock to true
                                // in this branch gives the same value, since IsStockItem is true
                                // here.
                                product.Purchase = P.CanBePurchased;
                                product.Issue = P.NeverIssued;
                                product.Stock = true;
                                product.Bulk = P.IsBulkProduct;
                            }
                            else
                            {
                                product.Purchase = P.CanBePurchased;
                                product.Issue = P.NeverIssued;
                                product.Stock = P.IsStockItem;
                                product.Bulk = P.IsBulkProduct;
                            }

                            product.Recipe = P.IsRecipe;
                            product.IsSmallProduct = P.IsSmallProduct;
                            product.MasterProductID = P.MasterProductID;
                            product.IsActive = P.IsActive;
                            retValue.Add(product);
                        }
                        else if (pCategoryID > -1 && pSubCategoryID == -1)
                        {
                            // A fresh ProductsList is created here, and again for each later slot,
                            // so each added row is a separate value.
                            product = new Structs.ProductsList();
                            if (pCategoryID == P.ProductTypeID)
                            {
                                var productType = SdlCache.GetProductType(P.ProductTypeID);
                                var subCategory =
                                    SdlCache.SubCategories.Find(delegate (SubCategory a)
                                        {
                                            return a.SubCategoryID ==
                                                   P.SubCategoryID;
                                        }
                                        );
                                product.ProductID = P.ProductID;
                                product.Name = P.Name;
                                product.Description = P.Description;
                                product.CategoryID = P.ProductTypeID;
                                product.CategoryName = productType.Name;
                                product.SubCategoryID = P.SubCategoryID;
                                product.SubCategoryName = subCategory == null ? "" : subCategory.Name;
                                product.Sell = P.NeverSold;
                                //Reset for Small Sizes
                                if (P.IsSmallProduct)
                                {
                                    product.Purchase = false;
                                    product.Issue = P.NeverIssued;
                                    product.Stock = masterProduct.IsStockItem;
                                    product.Bulk = P.IsBulkProduct;
                                }
                                else
                                {
                                    product.Purchase = P.CanBePurchased;
                                    product.Issue = P.NeverIssued;
                                    product.Stock = P.IsStockItem;
                                    product.Bulk = P.IsBulkProduct;
                                }

                                product.Recipe = P.IsRecipe;
                                product.IsSmallProduct = P.IsSmallProduct;
                                product.MasterProductID = P.MasterProductID;
                                product.IsActive = P.IsActive;
                                retValue.Add(product);
                            }

                            if (pCategoryID == P.CategoryID2)
                            {
                                // Slot 2 starts a new row value before filling it, so no field
                                // carries over from a slot-1 row.
                                product = new Structs.ProductsList();
                                var productType = SdlCache.GetProductType(P.CategoryID2);
                                var subCategory =
                                    SdlCache.SubCategories.Find(delegate (SubCategory a)
                                        {
                                            return a.SubCategoryID ==
                                                   P.SubCategoryID2;
                                        }
                                        );
                                product.ProductID = P.ProductID;
                                product.Name = P.Name;
                                product.Description = P.Description;
                                product.CategoryID = P.ProductTypeID;
                                product.CategoryName = productType.Name;
                                product.SubCategoryID = P.SubCategoryID;
                                product.SubCategoryName = subCategory == null ? "" : subCategory.Name;
                                product.Sell = P.NeverSold;
                                //Reset for Small Sizes
                                if (P.IsSmallProduct)
                                {
                                    product.Purchase = false;
                                    product.Issue = P.NeverIssued;
                                    product.Stock = masterProduct.IsStockItem;
                                    product.Bulk = P.IsBulkProduct;
                                }
                                else
                                {
                                    product.Purchase = P.CanBePurchased;
                                    product.Issue = P.NeverIssued;
                                    product.Stock = P.IsStockItem;
                                    product.Bulk = P.IsBulkProduct;
                                }

                                product.Recipe = P.IsRecipe;
                                product.IsSmallProduct = P.IsSmallProduct;
                                product.MasterProductID = P.MasterProductID;
                                product.IsActive = P.IsActive;
                                retValue.Add(product);
                            }

                            if (pCategoryID == P.CategoryID3)
                            {
                                product = new Structs.ProductsList();
                                var productType = SdlCache.GetProductType(P.CategoryID3);
                                var subCategory =
                                    SdlCache.SubCategories.Find(delegate (SubCategory a)
                                        {
                                            return a.SubCategoryID ==
                                                   P.SubCategoryID3;
                                        }
                                        );
                                product.ProductID = P.ProductID;
                                product.Name = P.Name;
                                product.Description = P.Description;
                                product.CategoryID = P.ProductTypeID;
                                product.CategoryName = productType.Name;
                                product.SubCategoryID = P.SubCategoryID;
                                product.SubCategoryName = subCategory == null ? "" : subCategory.Name;
                                product.Sell = P.NeverSold;
                                //Reset for Small Sizes
                                if (P.IsSmallProduct)
                                {
                                    product.Purchase = false;
                                    product.Issue = P.NeverIssued;
                                    product.Stock = masterProduct.IsStockItem;
                                    product.Bulk = P.IsBulkProduct;
                                }
                                else
                                {
                                    product.Purchase = P.CanBePurchased;
                                    product.Issue = P.NeverIssued;
                                    product.Stock = P.IsStockItem;
                                    product.Bulk = P.IsBulkProduct;
                                }

                                product.Recipe = P.IsRecipe;
                                product.IsSmallProduct = P.IsSmallProduct;
                                product.MasterProductID = P.MasterProductID;
                                product.IsActive = P.IsActive;
                                retValue.Add(product);
                            }

                            if (pCategoryID == P.CategoryID4)
                            {
                                product = new Structs.ProductsList();
                                var productType = SdlCache.GetProductType(P.CategoryID4);
                                var subCategory =
                                    SdlCache.SubCategories.Find(delegate (SubCategory a)
                                        {
                                            return a.SubCategoryID ==
                                                   P.SubCategoryID4;
                                        }
                                        );
                                product.ProductID = P.ProductID;
                                product.Name = P.Name;
                                product.Description = P.Description;
                                product.CategoryID = P.ProductTypeID;
                                product.CategoryName = productType.Name;
                                product.SubCategoryID = P.SubCategoryID;
                                product.SubCategoryName = subCategory == null ? "" : subCategory.Name;
                                product.Sell = P.NeverSold;
                                //Reset for Small Sizes
                                if (P.IsSmallProduct)
                                {
                                    product.Purchase = false;
                                    product.Issue = P.NeverIssued;
                                    product.Stock = masterProduct.IsStockItem;
                                    product.Bulk = P.IsBulkProduct;
                                }
                                else
                                {
                                    product.Purchase = P.CanBePurchased;
                                    product.Issue = P.NeverIssued;
                                    product.Stock = P.IsStockItem;
                                    product.Bulk = P.IsBulkProduct;
                                }

                                product.Recipe = P.IsRecipe;
                                product.IsSmallProduct = P.IsSmallProduct;
                                product.MasterProductID = P.MasterProductID;
                                product.IsActive = P.IsActive;
                                retValue.Add(product);
                            }

                            if (pCategoryID == P.CategoryID5)
                            {
                                product = new Structs.ProductsList();
                                var productType = SdlCache.GetProductType(P.CategoryID5);
                                var subCategory =
                                    SdlCache.SubCategories.Find(delegate (SubCategory a)
                                        {
                                            return a.SubCategoryID ==
                                                   P.SubCategoryID5;
                                        }
                                        );
                                product.ProductID = P.ProductID;
                                product.Name = P.Name;
                                product.Description = P.Description;
                                product.CategoryID = P.ProductTypeID;
                                product.CategoryName = productType.Name;
                                product.SubCategoryID = P.SubCategoryID;
                                product.SubCategoryName = subCategory == null ? "" : subCategory.Name;
                                product.Sell = P.NeverSold;
                                //Reset for Small Sizes
                                if (P.IsSmallProduct)
                                {
                                    product.Purchase = false;
                                    product.Issue = P.NeverIssued;
                                    product.Stock = masterProduct.IsStockItem;
                                    product.Bulk = P.IsBulkProduct;
                                }
                                else
                                {
                                    product.Purchase = P.CanBePurchased;
                                    product.Issue = P.NeverIssued;
                                    product.Stock = P.IsStockItem;
                                    product.Bulk = P.IsBulkProduct;
                                }

                                product.Recipe = P.IsRecipe;
                                product.IsSmallProduct = P.IsSmallProduct;
                                product.MasterProductID = P.MasterProductID;
                                product.IsActive = P.IsActive;
                                retValue.Add(product);
                            }
                        }
                        else if (pCategoryID > -1 && pSubCategoryID > -1)
                        {
                            // As in the small-products branch, pair mode needs the category and
                            // subcategory in the same slot. The row value here is the one created
                            // at the top of the loop, and it is refilled for each matching slot.
                            if (pCategoryID == P.ProductTypeID && pSubCategoryID == P.SubCategoryID)
                            {
                                var productType = SdlCache.GetProductType(P.ProductTypeID);
                                var subCategory =
                                    SdlCache.SubCategories.Find(delegate (SubCategory a)
                                        {
                                            return a.SubCategoryID ==
                                                   P.SubCategoryID;
                                        }
                                        );
                                product.ProductID = P.ProductID;
                                product.Name = P.Name;
                                product.Description = P.Description;
                                product.CategoryID = P.ProductTypeID;
                                product.CategoryName = productType.Name;
                                product.SubCategoryID = P.SubCategoryID;
                                product.SubCategoryName = subCategory == null ? "" : subCategory.Name;
                                product.Sell = P.NeverSold;
                                //Reset for Small Sizes
                                if (P.IsSmallProduct)
                                {
                                    product.Purchase = false;
                                    product.Issue = P.NeverIssued;
                                    product.Stock = masterProduct.IsStockItem;
                                    product.Bulk = P.IsBulkProduct;
                                }
                                else
                                {
                                    product.Purchase = P.CanBePurchased;
                                    product.Issue = P.NeverIssued;
                                    product.Stock = P.IsStockItem;
                                    product.Bulk = P.IsBulkProduct;
                                }

                                product.Recipe = P.IsRecipe;
                                product.IsSmallProduct = P.IsSmallProduct;
                                product.MasterProductID = P.MasterProductID;
                                product.IsActive = P.IsActive;
                                retValue.Add(product);
                            }

                            // Slot 2 in pair mode compares CategoryID2 and SubCategoryID2
                            // together, and the names come from those same two IDs.
                            if (pCategoryID == P.CategoryID2 && pSubCategoryID == P.SubCategoryID2)
                            {
                                var productType = SdlCache.GetProductType(P.CategoryID2);
                                var subCategory =
                                    SdlCache.SubCategories.Find(delegate (SubCategory a)
                                        {
                                            return a.SubCategoryID ==
                                                   P.SubCategoryID2;
                                        }
                                        );
                                product.ProductID = P.ProductID;
                                product.Name = P.Name;
                                product.Description = P.Description;
                                product.CategoryID = P.ProductTypeID;
                                product.CategoryName = productType.Name;
                                product.SubCategoryID = P.SubCategoryID;
                                product.SubCategoryName = subCategory == null ? "" : subCategory.Name;
                                product.Sell = P.NeverSold;
                                //Reset for Small Sizes
                                if (P.IsSmallProduct)
                                {
                                    product.Purchase = false;
                                    product.Issue = P.NeverIssued;
                                    product.Stock = masterProduct.IsStockItem;
                                    product.Bulk = P.IsBulkProduct;
                                }
                                else
                                {
                                    product.Purchase = P.CanBePurchased;
                                    product.Issue = P.NeverIssued;
                                    product.Stock = P.IsStockItem;
                                    product.Bulk = P.IsBulkProduct;
                                }

                                product.Recipe = P.IsRecipe;
                                product.IsSmallProduct = P.IsSmallProduct;
                                product.MasterProductID = P.MasterProductID;
                                product.IsActive = P.IsActive;
                                retValue.Add(product);
                            }

                            if (pCategoryID == P.CategoryID3 && pSubCategoryID == P.SubCategoryID3)
                            {
                                var productType = SdlCache.GetProductType(P.CategoryID3);
                                var subCategory =
                                    SdlCache.SubCategories.Find(delegate (SubCategory a)
                                        {
                                            return a.SubCategoryID ==
                                                   P.SubCategoryID3;
                                        }
                                        );
                                product.ProductID = P.ProductID;
                                product.Name = P.Name;
                                product.Description = P.Description;
                                product.CategoryID = P.ProductTypeID;
                                product.CategoryName = productType.Name;
                                product.SubCategoryID = P.SubCategoryID;
                                product.SubCategoryName = subCategory == null ? "" : subCategory.Name;
                                product.Sell = P.NeverSold;
                                //Reset for Small Sizes
                                if (P.IsSmallProduct)
                                {
                                    product.Purchase = false;
                                    product.Issue = P.NeverIssued;
                                    product.Stock = masterProduct.IsStockItem;
                                    product.Bulk = P.IsBulkProduct;
                                }
                                else
                                {
                                    product.Purchase = P.CanBePurchased;
                                    product.Issue = P.NeverIssued;
                                    product.Stock = P.IsStockItem;
                                    product.Bulk = P.IsBulkProduct;
                                }

                                product.Recipe = P.IsRecipe;
                                product.IsSmallProduct = P.IsSmallProduct;
                                product.MasterProductID = P.MasterProductID;
                                product.IsActive = P.IsActive;
                                retValue.Add(product);
                            }

                            if (pCategoryID == P.CategoryID4 && pSubCategoryID == P.SubCategoryID4)
                            {
                                var productType = SdlCache.GetProductType(P.CategoryID4);
                                var subCategory =
                                    SdlCache.SubCategories.Find(delegate (SubCategory a)
                                        {
                                            return a.SubCategoryID ==
                                                   P.SubCategoryID4;
                                        }
                                        );
                                product.ProductID = P.ProductID;
                                product.Name = P.Name;
                                product.Description = P.Description;
                                product.CategoryID = P.ProductTypeID;
                                product.CategoryName = productType.Name;
                                product.SubCategoryID = P.SubCategoryID;
                                product.SubCategoryName = subCategory == null ? "" : subCategory.Name;
                                product.Sell = P.NeverSold;
                                //Reset for Small Sizes
                                if (P.IsSmallProduct)
                                {
                                    product.Purchase = false;
                                    product.Issue = P.NeverIssued;
                                    product.Stock = masterProduct.IsStockItem;
                                    product.Bulk = P.IsBulkProduct;
                                }
                                else
                                {
                                    product.Purchase = P.CanBePurchased;
                                    product.Issue = P.NeverIssued;
                                    product.Stock = P.IsStockItem;
                                    product.Bulk = P.IsBulkProduct;
                                }

                                product.Recipe = P.IsRecipe;
                                product.IsSmallProduct = P.IsSmallProduct;
                                product.MasterProductID = P.MasterProductID;
                                product.IsActive = P.IsActive;
                                retValue.Add(product);
                            }

                            if (pCategoryID == P.CategoryID5 && pSubCategoryID == P.SubCategoryID5)
                            {
                                var productType = SdlCache.GetProductType(P.CategoryID5);
                                var subCategory =
                                    SdlCache.SubCategories.Find(delegate (SubCategory a)
                                        {
                                            return a.SubCategoryID ==
                                                   P.SubCategoryID5;
                                        }
                                        );
                                product.ProductID = P.ProductID;
                                product.Name = P.Name;
                                product.Description = P.Description;
                                product.CategoryID = P.ProductTypeID;
                                product.CategoryName = productType.Name;
                                product.SubCategoryID = P.SubCategoryID;
                                product.SubCategoryName = subCategory == null ? "" : subCategory.Name;
                                product.Sell = P.NeverSold;
                                //Reset for Small Sizes
                                if (P.IsSmallProduct)
                                {
                                    product.Purchase = false;
                                    product.Issue = P.NeverIssued;
                                    product.Stock = masterProduct.IsStockItem;
                                    product.Bulk = P.IsBulkProduct;
                                }
                                else
                                {
                                    product.Purchase = P.CanBePurchased;
                                    product.Issue = P.NeverIssued;
                                    product.Stock = P.IsStockItem;
                                    product.Bulk = P.IsBulkProduct;
                                }

                                product.Recipe = P.IsRecipe;
                                product.IsSmallProduct = P.IsSmallProduct;
                                product.MasterProductID = P.MasterProductID;
                                product.IsActive = P.IsActive;
                                retValue.Add(product);
                            }
                        }
                    }
                }
            }

            // Rows come out in cache order, grouped by product, with slots in order 1 to 5 within
            // a product.
            return retValue;
        }

        /// <summary>
        /// balance of the linked MasterUnitProduct / SalesQuantity, round down
        /// </summary>
        /// <param name="pProductID"></param>
        /// <param name="pStorageAreaID"></param>
        /// <returns></returns>
        public static decimal GetCurrentBalanceInStorageAreaForSmaillerUnit(int pProductID, int pStorageAreaID)
        {
            // Stays 0 for an unknown product, a product that is not small, or a small product
            // without a positive MasterProductID.
            decimal retValue = 0;
            var product = GetProduct(pProductID);
            if (product != null && product.IsSmallProduct && product.MasterProductID > 0)
            {
                //balance of the linked MasterUnitProduct / SalesQuantity, round down
                if (product.IsSmallProduct && product.MasterProductID > 0)
                {
                    // The balance read is the master product's raw stored figure in the given
                    // area, summed over its rows there.
                    retValue = GetCurrentBalanceInStorageArea(product.MasterProductID, pStorageAreaID);
                }

                // Example: a master balance of 2000 with SalesQuantity 750 gives 2.67, which is
                // floored to 2 whole smaller units. With SalesQuantity 0, the master balance
                // itself is floored.
                if (product.SalesQuantity > 0)
                {
                    retValue = retValue / (decimal)product.SalesQuantity;
                }

                // Math.Floor rounds toward negative infinity, so a negative balance moves further
                // down: -2.67 becomes -3.
                retValue = Math.Floor(retValue);
            }

            return retValue;
        }

        /// <summary>
        /// Get the current product balance in all storage areas for the specified item that was ordered on the supplied GRV 
        /// </summary>
        /// <param name="pProductID">Required - The ProductID of the product in question</param>
        /// <param name="pOrderNumber">Required - The Order Number OR GRV Number of the document on which this ordered item was purchased on</param>
        /// <returns></returns>
        public static decimal GetGRVProductBalanceInAllStorageAreas(int pProductID, string pOrderNumber)
        {
            // Sums BalanceAvail over the rows received under one order or GRV number, across all
            // storage areas. With no matching rows the result is 0.
            decimal retValue = 0;
            try
            {
                // The order number is formatted by Utils.SQLString and the product ID by
                // Utils.SQLSetIdStr, and both are concatenated into the text.
                string strSQL = "SELECT BalanceAvail " +
                                "FROM SdlGoodsOnHand " +
                                "WHERE ProductID=" + Utils.SQLSetIdStr(pProductID) +
                                " AND OrderNumber=" + Utils.SQLString(pOrderNumber, false);
                using (var database = DatabaseHandler.GetDatabaseHandler(""))
                {
                    database.CreateCommand(strSQL, null);
                    using (var reader = database.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // SQLGetDecimal reads column 0 through the handler rather than through
                            // reader.GetDecimal.
                            retValue = retValue + database.SQLGetDecimal(reader,0);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // The error is logged before the wrapped exception is thrown, so it reaches the
                // log even when a caller handles the exception.
                Utils.WriteLog(exception, Utils.LogType.Error);
                throw new Exception("Could Get GRV Product Balance In All Storag eAreas", exception);
            }

            return retValue;
        }

        /// <summary>
        /// Get the units for the specified item that was ordered on the supplied GRV in the all storage areas 
        /// </summary>
        /// <param name="pProductID">Required - The ProductID of the product in question</param>
        /// <param name="pOrderNumber">Required - The Order Number OR GRV Number of the document on which this ordered item was purchased on</param>
        /// <param name="pMatchUnitPrice">Optional - to return only results that match this price before returning results. means the exact GRV entry</param>
        /// <returns></returns>
        public static List<Structs.UnitsInStorageAreaStruct> GetGRVProductUnitsInAllStorageAreas(int pProductID, string pOrderNumber, decimal? pMatchUnitPrice)
        {
            // Holds one entry per matching goods-on-hand row, not per area. Two rows for the same
            // order in one area give two entries with the same StorageAreaID.
            List<Structs.UnitsInStorageAreaStruct> returnVal = new List<Structs.UnitsInStorageAreaStruct>();
            try
            {
                // The optional price clause is appended to this text before the command is
                // created. For example, 12.34567 becomes UnitPrice=12.3457, written with a dot by
                // InvariantCulture whatever the machine's culture.
                string strSQL = "SELECT StorageAreaID, BalanceAvail " +
                                " FROM SdlGoodsOnHand " +
                                "WHERE ProductID=" + Utils.SQLSetIdStr(pProductID) +
                                " AND OrderNumber=" + Utils.SQLString(pOrderNumber, false);

                // The price is rounded to 4 decimals before it is compared, so the match only
                // finds rows stored at that precision.
                if (pMatchUnitPrice != null)
                    strSQL += " AND UnitPrice=" + Math.Round(Convert.ToDecimal(pMatchUnitPrice), 4).ToString(CultureInfo.InvariantCulture);

                using (var database = DatabaseHandler.GetDatabaseHandler(""))
                {
                    database.CreateCommand(strSQL, null);
                    using (var reader = database.ExecuteReader())
                    {
                        // GetProduct in this class returns null for an ID that is 0 or less or not
                        // cached. prod is passed on to GetDbBalanceAsUnits as it is.
                        var prod = GetProduct(pProductID);
                        while (reader.Read())
                        {
                            Structs.UnitsInStorageAreaStruct storageArea = new Structs.UnitsInStorageAreaStruct();
                            storageArea.StorageAreaID = database.SQLGetId(reader, 0);
                            decimal balance = database.SQLGetDecimal(reader, 1);
                            // Raw stored balances are converted to display units by GoodsOnHand.
                            // The product lookup happens once, before the rows are read.
                            decimal units = GoodsOnHand.GetDbBalanceAsUnits(prod, balance);
                            storageArea.UnitsOnHand = units;
                            returnVal.Add(storageArea);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // As above, the error is logged first and then wrapped with the caught exception
                // as InnerException.
                Utils.WriteLog(exception, Utils.LogType.Error);
                throw new Exception("Could Load GRV Product Units In All Storag eAreas", exception);
            }

            return returnVal;
        }

        /// <summary>
        /// Returns the primary SubCategoryID of the first cached product with this ID. -1 means the
        /// product is unknown or the cache is unloaded, but LoadAll also stores -1 for a product
        /// without a subcategory, so those cases look alike.
        /// </summary>
        public static int GetProductSubCategory(int pProductID)
        {
            if (SdlCache.Products != null)
            {
                foreach (var P in SdlCache.Products)
                {
                    if (P.ProductID == pProductID)
                    {
                        return P.SubCategoryID;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Swaps a cached product for pProduct in place. Unlike AddProduct and the create methods,
        /// the list object itself is kept, so code holding a reference to SdlCache.Products sees
        /// the change.
        /// </summary>
        public static bool ResetProduct(SdhProduct pProduct)
        {
            // pProduct is dereferenced in this condition, so it must not be null.
            if (SdlCache.Products != null && pProduct.ProductID > 0)
            {
                for (var i = 0; i < SdlCache.Products.Count; i++)
                {
                    if (SdlCache.Products[i].ProductID == pProduct.ProductID)
                    {
                        // The cached entry is replaced by reference. Products with an ID of 0 or
                        // less, or an ID not in the cache, are ignored, and false is returned.
                        SdlCache.Products[i] = pProduct;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true when any cached product of an accommodation type has IsHidden false.
        /// IsActive is not checked, so inactive visible products also count.
        /// </summary>
        public static bool AccommodationExists()
        {
            if (SdlCache.Products == null)
            {
                return false;
            }

            foreach (var P in SdlCache.Products)
            {
                // GetProductTypesType reports IsAccommodation for a type that is not cached, so
                // products with such a type also make the result true.
                if (GetProductTypesType(P.ProductTypeID) == Enums.ProductTypeTypes.IsAccommodation && P.IsHidden == false)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Finds or creates a product by exact name. A new product is saved and appended to the
        /// cache in the same way as in CreateProductID, and -1 comes back when nothing is found and
        /// nothing can be created.
        /// </summary>
        public static int GetCRSProductID(string pName, string pDesc, int pTypeID)
        {
            var retValue = -1;

            if (SdlCache.ProductTypes == null)
            {
                return retValue;
            }

            if (SdlCache.Products == null)
            {
                return retValue;
            }

            // The first cached product with an exactly equal Name wins, whatever its type or
            // IsActive value.
            foreach (var P in SdlCache.Products)
            {
                if (P.Name == pName)
                {
                    return P.ProductID;
                }
            }

            // Unlike CreateProductID, the name lookup here runs even when pTypeID is 0 or less.
            // Only creation needs a valid type.
            if (pTypeID > 0)
            {
                var newProduct = new SdhProduct();
                newProduct.Name = pName;
                newProduct.Description = ((string.IsNullOrEmpty(pDesc)) ? "Unknown" : pDesc);
                newProduct.ProductTypeID = pTypeID;
                newProduct.VenueID = SdlCache.ActiveVenue.VenueID;
                // On a failed Save, nothing is added to the cache and -1 is returned.
                if (newProduct.Save())
                {
                    SdhProduct[] tempProducts = new SdhProduct[SdlCache.Products.Count + 1];
                    Array.Copy(SdlCache.Products.ToArray(), tempProducts, SdlCache.Products.Count);
                    tempProducts[SdlCache.Products.Count] = newProduct;
                    SdlCache.Products = tempProducts.ToList();
                    retValue = newProduct.ProductID;
                }
            }

            return retValue;
        }

        /// <summary>
        /// Finds or creates a category by exact name. A new category is saved with both Name and
        /// Description set to pName, linked to the default tax, and appended to
        /// SdlCache.ProductTypes.
        /// </summary>
        public static int GetCRSProductTypeID(string pName)
        {
            var retValue = -1;

            if (SdlCache.ProductTypes != null)
            {
                foreach (var P in SdlCache.ProductTypes)
                {
                    if (P.Name == pName)
                    {
                        retValue = P.ProductTypeID;
                        // break keeps the first type with this name when several types share it.
                        break;
                    }
                }
            }

            // If no category has this name, one is created and given the default tax. An ID of 0
            // or less found in the cache is also treated as missing.
            if (retValue <= 0)
            {
                var newCategory = new SdhProductType();
                newCategory.Name = pName;
                newCategory.Description = pName;
                newCategory.VenueID = SdlCache.ActiveVenue.VenueID;
                if (newCategory.Save())
                {
                    var taxes = new List<int>();
                    // The tax link is written only after Save succeeds, and it uses the category's
                    // ProductTypeID as it stands after Save.
                    taxes.Add(SdhTaxes.GetDefaultTaxID());

                    SdhTaxes.PutTaxes(newCategory.ProductTypeID,
                                      taxes);

                    // As with products, the type list is replaced by a copy one entry longer, with
                    // the new category in the last slot.
                    SdhProductType[] tempCategories = new SdhProductType[SdlCache.ProductTypes.Count + 1];
                    Array.Copy(SdlCache.ProductTypes.ToArray(), tempCategories, SdlCache.ProductTypes.Count);
                    tempCategories[SdlCache.ProductTypes.Count] = newCategory;
                    SdlCache.ProductTypes = tempCategories.ToList();
                    retValue = newCategory.ProductTypeID;
                }
            }

            return retValue;
        }

        //Get First AvailRoom for Category, and Dates...
        public static int GetFirstAvailRoom(int pProductTypeID, DateTime pArrival, DateTime pDeparture)
        {
            // Returns the first active accommodation product of the given type that has no
            // reservation between the two dates, scanning in cache order, or -1 if there is none.
            var retValue = -1;
            // A count of 0 for a product means it has no reservation in the range, and the first
            // such active accommodation product of the type is returned. If none is found, the
            // result is -1.
            var availList =
                SdlCache.ActiveVenue.CountReservationsOnAllProducts(pArrival, pDeparture, "", "", -1);

            if ((availList != null) && (availList != null))
            {
                // The loop is bounded by the count list, so any cached product beyond its length
                // is never considered.
                for (var i = 0; (i < availList.Count); i++)
                {
                    // availList[i] is read against SdlCache.Products[i], so the reservation counts
                    // must come back in the same order as the cached product list and be no longer
                    // than it.
                    if ((SdlCache.Products[i].ProductTypeID == pProductTypeID) && (availList[i] == 0) &&
                        IsAccommodation(SdlCache.Products[i].ProductID)
                        && SdlCache.Products[i].IsActive == true)
                    {
                        // break keeps the earliest product in cache order. LoadAll sorts by venue,
                        // display sequence, type and name, and products appended later go last, so
                        // that order decides which room is offered.
                        retValue = SdlCache.Products[i].ProductID;
                        break;
                    }
                }
            }

            return retValue;
        }

        /// <summary>
        /// Unknown product IDs, and products whose type is not cached, return false here, unlike
        /// GetProductTypesType, whose fallback is IsAccommodation.
        /// </summary>
        public static bool IsAccommodation(int prodID)
        {
            foreach (var P in SdlCache.Products)
            {
                if (P.ProductID == prodID)
                {
                    return IsTypeAccommodation(P.ProductTypeID);
                }
            }

            return false;
        }

        //Check is ProductType
        public static bool IsTypeAccommodation(int pProductTypeID)
        {
            // The first type with the ID decides, and only the IsAccommodation kind returns true.
            foreach (var PT in SdlCache.ProductTypes)
            {
                if (PT.ProductTypeID == pProductTypeID)
                {
                    return PT.ProductTypeType == Enums.ProductTypeTypes.IsAccommodation;
                }
            }

            return false;
        }

        /// <summary>
        /// Finds or creates a POS item. A product whose Name and Description both equal pName is
        /// reused; otherwise one is created in the "Point of Sale" category. -1 results when either
        /// cache is unloaded or Save fails.
        /// </summary>
        public static int GetPOSProductID(string pName)
        {
            var retValue = -1;

            if (SdlCache.ProductTypes == null)
            {
                return retValue;
            }

            if (SdlCache.Products == null)
            {
                return retValue;
            }

            foreach (var P in SdlCache.Products)
            {
                // A POS product is reused only when both its name and description equal pName,
                // which is how this method creates them below.
                if (P.Name == pName && P.Description == pName)
                {
                    return P.ProductID;
                }
            }

            int POSProductTypeID;

            POSProductTypeID = -1;
            // The category is looked up by exact, case-sensitive name, and the first match is
            // taken.
            foreach (var PT in SdlCache.ProductTypes)
            {
                // New POS products go into the category named exactly "Point of Sale". If no such
                // category exists, nothing is created and -1 is returned.
                if (PT.Name == "Point of Sale")
                {
                    POSProductTypeID = PT.ProductTypeID;
                    break;
                }
            }

            if (POSProductTypeID > 0)
            {
                var newProduct = new SdhProduct();
                newProduct.Name = pName;
                // Description is set to pName as well, which is what lets the lookup above find
                // this product again on a later call.
                newProduct.Description = pName;
                newProduct.ProductTypeID = POSProductTypeID;
                newProduct.VenueID = SdlCache.ActiveVenue.VenueID;
                if (newProduct.Save())
                {
                    SdhProduct[] tempProducts = new SdhProduct[SdlCache.Products.Count + 1];
                    Array.Copy(SdlCache.Products.ToArray(), tempProducts, SdlCache.Products.Count);
                    tempProducts[SdlCache.Products.Count] = newProduct;
                    SdlCache.Products = tempProducts.ToList();
                    retValue = newProduct.ProductID;
                }
            }

            return retValue;
        }

        /// <summary>
        /// Returns the cached instance itself, so changes made through it change the cache. The
        /// result is null for a non-positive ID, an unloaded cache or an ID not found.
        /// </summary>
        public static SdhProduct GetProduct(int prodID)
        {
            if (SdlCache.Products != null && prodID > 0)
            {
                foreach (var P in SdlCache.Products)
                {
                    if (prodID == P.ProductID)
                    {
                        return P;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// An unknown ID gives the same empty string as a product whose description is empty.
        /// </summary>
        public static string GetProductDescription(int prodID)
        {
            if (SdlCache.Products != null && prodID > 0)
            {
                foreach (var P in SdlCache.Products)
                {
                    if (prodID == P.ProductID)
                    {
                        return P.Description;
                    }
                }
            }

            return "";
        }

        /// <summary>
        /// An unknown ID returns 0, the same value a product with DisplaySequence 0 returns.
        /// </summary>
        public static int GetProductDisplaySequence(int prodID)
        {
            if (SdlCache.Products != null && prodID > 0)
            {
                foreach (var P in SdlCache.Products)
                {
                    if (prodID == P.ProductID)
                    {
                        return P.DisplaySequence;
                    }
                }
            }

            return 0;
        }

        //NOTE - Uses the First Accommodation Product (ItemID) that Matches with the search param
        public static int GetProductID(string pName)
        {
            // Null or empty gives -1 at once. A name made only of spaces is not caught here; after
            // trimming it matches an accommodation product whose trimmed name is empty.
            if (string.IsNullOrEmpty(pName))
            {
                return -1;
            }

            if (SdlCache.Products != null)
            {
                foreach (var P in SdlCache.Products)
                {
                    // Names are compared after trimming both sides, case-sensitively. Only
                    // accommodation products can match.
                    if (pName.Trim() == P.Name.Trim() && IsAccommodation(P.ProductID))
                    {
                        return P.ProductID;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Returns an empty string for a non-positive or unknown ID, the same as for a product with
        /// an empty name.
        /// </summary>
        public static string GetProductName(int prodID)
        {
            if (SdlCache.Products != null && prodID > 0)
            {
                foreach (var P in SdlCache.Products)
                {
                    if (prodID == P.ProductID)
                    {
                        return P.Name;
                    }
                }
            }

            return "";
        }

        /// <summary>
        /// Returns the description of the product that SdlCache resolves for this name. The result
        /// is an empty string when the name is null or empty, the cache is unloaded, or no positive
        /// ID comes back.
        /// </summary>
        public static string GetProductDescriptionByName(string pRoomName)
        {
            if (SdlCache.Products != null && !string.IsNullOrEmpty(pRoomName))
            {
                // The name is resolved through SdlCache, not GetProductID in this class. The
                // result is used only when it is positive.
                int productID = SdlCache.GetProductID(pRoomName);
                if (productID > 0)
                {
                    return SdlCache.GetProduct(productID).Description;
                }
            }

            return "";
        }

        /// <summary>
        /// Resolves a product to its type's ProductTypeType through two cache scans: first the
        /// product, then its type.
        /// </summary>
        public static Enums.ProductTypeTypes GetProductsProductTypeType(int prodID)
        {
            if (SdlCache.Products != null && prodID > 0)
            {
                foreach (var P in SdlCache.Products)
                {
                    if (P.ProductID == prodID)
                    {
                        foreach (var PT in SdlCache.ProductTypes)
                        {
                            if (PT.ProductTypeID == P.ProductTypeID)
                            {
                                return PT.ProductTypeType;
                            }
                        }

                        // break stops the product scan once the product is found, so a product
                        // whose type is missing also reaches the IsAccommodation fallback below.
                        break;
                    }
                }
            }

            // An unknown product, or a non-positive ID, reports IsAccommodation by default.
            // Callers cannot tell this apart from a real accommodation product.
            return Enums.ProductTypeTypes.IsAccommodation;
        }

        /// <summary>
        /// Returns the product's Postings text, or an empty string for a non-positive or unknown
        /// ID.
        /// </summary>
        public static string GetProductTellExt(int prodID)
        {
            if (SdlCache.Products != null && prodID > 0)
            {
                foreach (var P in SdlCache.Products)
                {
                    if (prodID == P.ProductID)
                    {
                        return P.Postings;
                    }
                }
            }

            return "";
        }

        /// <summary>
        /// Returns -1 for a non-positive or unknown ID, and for an unloaded cache.
        /// </summary>
        public static int GetProductTypeID(int prodID)
        {
            if (SdlCache.Products != null && prodID > 0)
            {
                foreach (var P in SdlCache.Products)
                {
                    if (prodID == P.ProductID)
                    {
                        return P.ProductTypeID;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Returns the type's Name, or an empty string when the product or its type is not cached.
        /// </summary>
        public static string GetProductTypeName(int prodID)
        {
            if (SdlCache.Products != null && prodID > 0)
            {
                foreach (var P in SdlCache.Products)
                {
                    if (P.ProductID == prodID)
                    {
                        foreach (var PT in SdlCache.ProductTypes)
                        {
                            if (PT.ProductTypeID == P.ProductTypeID)
                            {
                                return PT.Name;
                            }
                        }

                        break;
                    }
                }
            }

            return "";
        }

        /// <summary>
        /// Performs the same two-step lookup as GetProductTypeName, but returns the type's
        /// Description.
        /// </summary>
        public static string GetProductTypeDescription(int prodID)
        {
            if (SdlCache.Products != null && prodID > 0)
            {
                foreach (var P in SdlCache.Products)
                {
                    if (P.ProductID == prodID)
                    {
                        foreach (var PT in SdlCache.ProductTypes)
                        {
                            if (PT.ProductTypeID == P.ProductTypeID)
                            {
                                return PT.Description;
                            }
                        }

                        break;
                    }
                }
            }

            return "";
        }

        /// <summary>
        /// Takes a type ID, not a product ID. A non-positive ID, or a null product list, skips the
        /// scan and gets the fallback.
        /// </summary>
        public static Enums.ProductTypeTypes GetProductTypesType(int prodTypeID)
        {
            if (SdlCache.Products != null && prodTypeID > 0)
            {
                foreach (var PT in SdlCache.ProductTypes)
                {
                    if (PT.ProductTypeID == prodTypeID)
                    {
                        return PT.ProductTypeType;
                    }
                }
            }

            // As above, an unknown type ID falls back to IsAccommodation.
            return Enums.ProductTypeTypes.IsAccommodation;
        }

        /// <summary>
        /// Returns false for an unknown product. Otherwise the product's type decides, through
        /// IsType24Hours.
        /// </summary>
        public static bool Is24Hours(int prodID)
        {
            foreach (var P in SdlCache.Products)
            {
                if (P.ProductID == prodID)
                {
                    return IsType24Hours(P.ProductTypeID);
                }
            }

            return false;
        }

        //Check is ProductType
        public static bool IsType24Hours(int pProductTypeID)
        {
            // The first type with the ID decides. An uncached type is treated as not 24-hour.
            foreach (var PT in SdlCache.ProductTypes)
            {
                if (PT.ProductTypeID == pProductTypeID)
                {
                    return PT.Is24Hours;
                }
            }

            return false;
        }

        /// <summary>
        /// Follows the same pattern for the IsConference kind: unknown products and uncached types
        /// give false.
        /// </summary>
        public static bool IsConference(int prodID)
        {
            foreach (var P in SdlCache.Products)
            {
                if (P.ProductID == prodID)
                {
                    return IsTypeConference(P.ProductTypeID);
                }
            }

            return false;
        }

        //Check is ProductType
        public static bool IsTypeConference(int pProductTypeID)
        {
            // Only the IsConference kind returns true, and an uncached type gives false.
            foreach (var PT in SdlCache.ProductTypes)
            {
                if (PT.ProductTypeID == pProductTypeID)
                {
                    return PT.ProductTypeType == Enums.ProductTypeTypes.IsConference;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks the type's IsConferenceRoom flag, which is separate from the ProductTypeType kind
        /// that IsConference tests. The result is false when the product or its type is not cached.
        /// </summary>
        public static bool IsConferenceRoom(int prodID)
        {
            foreach (var P in SdlCache.Products)
            {
                if (P.ProductID == prodID)
                {
                    foreach (var PT in SdlCache.ProductTypes)
                    {
                        if (P.ProductTypeID == PT.ProductTypeID && PT.IsConferenceRoom)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Internet blocking belongs to the product's type and is looked up through
        /// IsTypeInternetBlocked.
        /// </summary>
        public static bool IsInternetBlocked(int prodID)
        {
            foreach (var P in SdlCache.Products)
            {
                if (P.ProductID == prodID)
                {
                    return IsTypeInternetBlocked(P.ProductTypeID);
                }
            }

            // An unknown product or type reports internet as blocked.
            return true;
        }

        public static bool IsTypeInternetBlocked(int pProductTypeID)
        {
            foreach (var PT in SdlCache.ProductTypes)
            {
                if (PT.ProductTypeID == pProductTypeID)
                {
                    return PT.IsInternetBlocked;
                }
            }

            return true;
        }

        public static bool IsNonAccommodation(int prodID)
        {
            // A product ID of 0 or less counts as non-accommodation, but an ID that is not found
            // does not.
            if (prodID <= 0)
            {
                return true;
            }

            foreach (var P in SdlCache.Products)
            {
                if (P.ProductID == prodID)
                {
                    return IsTypeNonAccommodation(P.ProductTypeID);
                }
            }

            return false;
        }

        //Check is ProductType
        public static bool IsTypeNonAccommodation(int pProductTypeID)
        {
            // An uncached type ID gives false here, while IsNonAccommodation gives true for a
            // non-positive product ID.
            foreach (var PT in SdlCache.ProductTypes)
            {
                if (PT.ProductTypeID == pProductTypeID)
                {
                    return PT.ProductTypeType == Enums.ProductTypeTypes.NonAccommodation;
                }
            }

            return false;
        }

        //Check Any Visible non 24Hours Room Types to disable stuff in Reservations Booking...
        public static bool HasVisibleNon24HourRooms()
        {
            // Scans every type and, for each qualifying type, every product, stopping at the first
            // match. PT.IsAccommodation is a property of the type, separate from the
            // ProductTypeType comparison used elsewhere.
            foreach (var PT in SdlCache.ProductTypes)
            {
                // A type counts only if it is active, accommodation and not 24-hour, and has at
                // least one active, visible product.
                if (PT.IsActive && PT.IsAccommodation && !PT.Is24Hours)
                {
                    foreach (var P in SdlCache.Products)
                    {
                        if (P.ProductTypeID == PT.ProductTypeID && P.IsActive && !P.IsHidden)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Appends pProduct by building a new list, so code holding the old list keeps the old
        /// contents. Returns false only when the cache is unloaded.
        /// </summary>
        public static bool AddProduct(SdhProduct pProduct)
        {
            if (SdlCache.Products == null)
            {
                return false;
            }

            // The product is appended without a duplicate check, so adding an ID that is already
            // cached leaves two entries.
            SdhProduct[] tempProducts = new SdhProduct[SdlCache.Products.Count + 1];
            Array.Copy(SdlCache.Products.ToArray(), tempProducts, SdlCache.Products.Count);
            tempProducts[SdlCache.Products.Count] = pProduct;
            SdlCache.Products = tempProducts.ToList();

            return true;
        }


        /// <summary>
        /// Reads every SdlProducts row into new SdhProduct objects, ordered by VenueID,
        /// DispSequence, ProductTypeID and Name, and returns the list without storing it; callers
        /// assign it to SdlCache.Products. With pCheckTransExist true, two extra EXISTS subqueries
        /// fill TransExist and Purchased.
        /// </summary>
        public static List<SdhProduct> LoadAll(bool pCheckTransExist = false)
        {
            var strSQL = "";
            DataTable dt;

            var products = new List<SdhProduct>();

            try
            {
                //Tran [TransExist] Check..  - Block Updates on Products that are linked to Transactions that were not exported..
                //The values only constant because there is NO Exports...  If there are then they will NOT be Listed...
                var useConstExp = (SdlCache.ActiveVenue.AccountingSystem == 3 ||
                                   SdlCache.ActiveVenue.AccountingSystem == 4 ||
                                   SdlCache.ActiveVenue.AccountingSystem == 0);
                // Each of the three fragments matches transactions in one export channel, and only
                // while the other two channels have never exported anything. The -2 default makes
                // the recon bound impossible to satisfy when no recon has been exported.
                var transReconDetails = "(SdTransactions.SalesReconID IS NOT NULL" +
                                        (useConstExp
                                             ? ""
                                             :
                                                 " AND SdTransactions.SalesReconID >= ISNULL((SELECT TOP 1 D.SalesReconID FROM " +
                                                 "SdSalesRecon" +
                                                 " D WITH (NOLOCK) WHERE DateExported IS NOT NULL ORDER BY D.SalesReconID DESC) + 1,-2)"
                                        ) +
                                        " AND ((SELECT COUNT(M.MonthEndID) FROM " + "SdlMonthEnds" +
                                        " M WITH (NOLOCK) WHERE DateExported IS NOT NULL) <= 0)" +
                                        " AND ((SELECT COUNT(A.AccountingExportID) FROM " +
                                        "SdlAccountingExports" +
                                        " A WITH (NOLOCK) WHERE DateExported IS NOT NULL) <= 0))";

                // With useConstExp true, each fragment drops its bound against the last export and
                // keeps only the not-null test and the two zero-count tests. Otherwise a month end
                // must be above the last exported MonthEndID, or above 0 when none was exported; a
                // last export of 12 matches 13 and up. The recon fragment uses >= the last
                // exported ID plus 1, falling back to -2, so with no exported recon any
                // SalesReconID from -2 up passes.
                var transMonthDetails = "(SdTransactions.MonthEndID IS NOT NULL" +
                                        (useConstExp
                                             ? ""
                                             :
                                                 " AND SdTransactions.MonthEndID > ISNULL((SELECT TOP 1 M.MonthEndID FROM " +
                                                 "SdlMonthEnds" +
                                                 " M WITH (NOLOCK) WHERE DateExported IS NOT NULL ORDER BY M.MonthEndID DESC),0)"
                                        ) +
                                        " AND ((SELECT COUNT(D.SalesReconID) FROM " + "SdSalesRecon" +
                                        " D WITH (NOLOCK) WHERE DateExported IS NOT NULL) <= 0)" +
                                        " AND ((SELECT COUNT(A.AccountingExportID) FROM " + "SdlAccountingExports" +
                                        " A WITH (NOLOCK) WHERE DateExported IS NOT NULL) <= 0))";

                // The Pastel channel compares Pastel_ExportID against the highest exported
                // AccountingExportID, with the same 0 fallback as month ends.
                var transPastelDetails = "(SdTransactions.Pastel_ExportID IS NOT NULL" +
                                         (useConstExp
                                              ? ""
                                              :
                                                  " AND SdTransactions.Pastel_ExportID > ISNULL((SELECT TOP 1 A.AccountingExportID FROM " +
                                                  "SdlAccountingExports" +
                                                  " A WITH (NOLOCK) WHERE DateExported IS NOT NULL ORDER BY A.AccountingExportID DESC),0)"
                                         ) +
                                         " AND ((SELECT COUNT(D.SalesReconID) FROM " + "SdSalesRecon" +
                                         " D WITH (NOLOCK) WHERE DateExported IS NOT NULL) <= 0)" +
                                         " AND ((SELECT COUNT(M.MonthEndID) FROM " + "SdlMonthEnds" +
                                         " M WITH (NOLOCK) WHERE DateExported IS NOT NULL) <= 0))";

                //Load All Products if Not Transaction Exists... E.G. Preventing Import Updates
                strSQL = "SELECT SdlProducts.ProductID,SdlProducts.ProductTypeID,SdlProducts.VenueID,SdlProducts.IsActive,SdlProducts.IsTaxable," +
                         "SdlProducts.IntBlocked,SdlProducts.IsHidden,SdlProducts.IsDummy,SdlProducts.Name,SdlProducts.Description,SdlProducts.DateCreated," +
                         "SdlProducts.DispSequence,SdlProducts.ColForeR,SdlProducts.ColForeG,SdlProducts.ColForeB,SdlProducts.ColBackR,SdlProducts.ColBackG," +
                         "SdlProducts.ColBackB,SdlProducts.ImageIndex,SdlProducts.Postings,SdlProducts.ProductStatusID,SdlProducts.CostPerc,SdlProducts.IsCustomRatePackage," +
                         "SdlProducts.Image1ID,SdlProducts.Image2ID,SdlProducts.Image3ID,SdlProducts.Image4ID,SdlProducts.ExcludeFromSurveys,SdlProducts.SubCategoryID," +
                         "SdlProducts.StockItem,SdlProducts.PackageName,SdlProducts.NumUnitsInPackage,SdlProducts.TransferPackageOnly," +
                         "SdlProducts.ProfitMargin,SdlProducts.ReOrderLevel,SdlProducts.PackagesOnHand,SdlProducts.NeverSold," +
                         "SdlProducts.ReOrderResponsible_UserID1,SdlProducts.ReOrderResponsible_UserID2,SdlProducts.StorageAreas,SdlProducts.SellingOptions," +
                         "SdlProducts.IsRecipe,SdlProducts.CanBeSoldSmallerUnits,SdlProducts.NeverSoldSmallerUnits,SdlProducts.OnlySoldSmallerUnits," +
                         "SdlProducts.SmallUnitProductID,SdlProducts.MasterProductID,SdlProducts.Responsible_UserID,SdlProducts.MeasurementTypeID,SdlProducts.SalesQuantity," +
                         "SdlProducts.IsSmallProduct,SdlProducts.NeverIssued,SdlProducts.OwnWebsiteProduct," +
                         "SdlProducts.SubCategoryID2,SdlProducts.SubCategoryID3,SdlProducts.SubCategoryID4,SdlProducts.SubCategoryID5," +
                         "SdlProducts.CategoryID2,SdlProducts.CategoryID3,SdlProducts.CategoryID4,SdlProducts.CategoryID5," +
                         "SdlProducts.MiniBarCategoryID,SdlProducts.MiniBarStorageAreaID,SdlProducts.Price,SdlProducts.CanBePurchased,SdlProducts.IsBulkProduct,SdlProducts.MeasurementID,SdlProducts.MealCategoryID," +
                         "SdlProducts.BarCode,SdlProducts.CostPrice,SdlProducts.CostPriceDate,SdlProducts.MaySwopInPos,SdlProducts.StartTime,SdlProducts.EndTime,SdlProducts.BookingIntervalID,SdlProducts.Scale_ProductID,SdlProducts.Scale_Price,SdlProducts.ScaleFont1,SdlProducts.ScaleFont2" +
                         (!pCheckTransExist
                              ? ",(SELECT 0)"
                              :
                                  ",(CASE WHEN (EXISTS (SELECT (SdTransactions.ProductID) FROM " +
                                  "SdTransactions" + " WITH (NOLOCK) WHERE ((" + transPastelDetails + ") OR (" +
                                  transReconDetails + ") OR (" + transMonthDetails +
                                  ")) AND SdTransactions.ProductID=SdlProducts.ProductID)) THEN (SELECT 1) ELSE (SELECT 0) END) AS TransExist"
                         ) +
                         ",SdlProducts.CanBeSoldAsDouble" +
                         (!pCheckTransExist
                              ? ",(SELECT 0)"
                              :
                                  ",(CASE WHEN (EXISTS (SELECT (SdlGoodsReceivedDetail.ProductID) FROM SdlGoodsReceivedDetail WITH (NOLOCK) WHERE SdlGoodsReceivedDetail.ProductID=SdlProducts.ProductID)) THEN (SELECT 1) ELSE (SELECT 0) END) AS Purchased"
                         ) + ",SdlProducts.IsPortioned,SdlProducts.Portions,SdlProducts.CanBeSoldAsPortion,SdlProducts.NeverSoldAsPortion," +
                         "SdlProducts.OnlySoldAsPortion,SdlProducts.PortionedProductID,SdlProducts.PermitWithinRecipe,SdlProducts.SoldViaScale,SdlProducts.LocationID,SdlProducts.OnlineOrdering," +
                         "SdlProducts.RRP,SdlProducts.MaySwopForActivity" +
                         " FROM SdlProducts ORDER BY SdlProducts.VenueID, SdlProducts.DispSequence, SdlProducts.ProductTypeID ,SdlProducts.Name";

                // Columns 79 and 81 are (SELECT 0) when pCheckTransExist is false, so every column
                // keeps its position in both query shapes and the indexes below need only one
                // mapping. WITH (NOLOCK) lets the subqueries read without taking shared locks.
                using (var database = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    database.CreateCommand(strSQL, null);
                    // A timeout of 0 lets the query run without limit, because the TransExist
                    // subqueries can scan every transaction for each product.
                    database.SetCommandTimeout(0);
                    using (var reader = database.ExecuteReader())
                    {
                        dt = new DataTable();
                        // DataTable.Load reads the whole result before the reader and handler are
                        // disposed, so the handler is released before any row is mapped.
                        dt.Load(reader);
                    }
                }
                //Only build List if there were Products...
                if (dt.Rows != null)
                {
                    // Each row becomes a new SdhProduct, and the list follows the order set by the
                    // ORDER BY.
                    foreach (DataRow dr in dt.Rows)
                    {
                        // The column indexes below must follow the SELECT list order exactly.
                        // Columns 5 (IntBlocked) and 7 (IsDummy) are read by the query but never
                        // mapped onto the product.
                        var curID = Convert.ToInt32(dr[0]);
                        var newProduct = new SdhProduct(curID);

                        newProduct.ProductID = curID;
                        newProduct.ProductTypeID = Convert.ToInt32(dr[1]);
                        newProduct.VenueID = Convert.ToInt32(dr[2]);
                        // Columns converted without a DBNull test, such as IsActive, IsTaxable,
                        // IsHidden and DateCreated, must be non-null. Convert.ToBoolean, ToInt32
                        // and ToDateTime throw on DBNull, and that exception aborts the whole
                        // load.
                        newProduct.IsActive = Convert.ToBoolean(dr[3]);
                        newProduct.IsTaxable = Convert.ToBoolean(dr[4]);
                        newProduct.IsHidden = Convert.ToBoolean(dr[6]);
                        // Convert.ToString turns DBNull into an empty string, so Name, and
                        // PackageName below, are never null.
                        newProduct.Name = Convert.ToString(dr[8]);
                        newProduct.Description = dr[9] == DBNull.Value ? "" : Convert.ToString(dr[9]);
                        newProduct.DateCreated = Convert.ToDateTime(dr[10]);
                        newProduct.DisplaySequence = Convert.ToInt32(dr[11]);
                        // Colour parts go through Convert.ToByte, so stored values must lie
                        // between 0 and 255; 256 would throw OverflowException.
                        newProduct.ForeColorR = Convert.ToByte(dr[12]);
                        newProduct.ForeColorG = Convert.ToByte(dr[13]);
                        newProduct.ForeColorB = Convert.ToByte(dr[14]);
                        newProduct.BackColorR = Convert.ToByte(dr[15]);
                        newProduct.BackColorG = Convert.ToByte(dr[16]);
                        newProduct.BackColorB = Convert.ToByte(dr[17]);
                        newProduct.ImageIndex = Convert.ToInt32(dr[18]);
                        newProduct.Postings = dr[19] == DBNull.Value ? "" : Convert.ToString(dr[19]);
                        // Nullable ID columns map to -1 when NULL. The lookups in this class treat
                        // that as not found, since they require positive IDs.
                        newProduct.ProductStatusID = dr[20] == DBNull.Value ? -1 : Convert.ToInt32(dr[20]);
                        // Numeric amounts such as CostPerc map to 0 when NULL.
                        newProduct.CostPerc = dr[21] == DBNull.Value ? 0 : Convert.ToDecimal(dr[21]);
                        newProduct.IsCustomRatePackage = Convert.ToBoolean(dr[22]);
                        newProduct.Image1ID = dr[23] == DBNull.Value ? -1 : Convert.ToInt32(dr[23]);
                        newProduct.Image2ID = dr[24] == DBNull.Value ? -1 : Convert.ToInt32(dr[24]);
                        newProduct.Image3ID = dr[25] == DBNull.Value ? -1 : Convert.ToInt32(dr[25]);
                        newProduct.Image4ID = dr[26] == DBNull.Value ? -1 : Convert.ToInt32(dr[26]);
                        newProduct.ExcludeFromSurveys = Convert.ToBoolean(dr[27]);
                        newProduct.SubCategoryID = dr[28] == DBNull.Value ? -1 : Convert.ToInt32(dr[28]);
                        newProduct.IsStockItem = Convert.ToBoolean(dr[29]);
                        newProduct.PackageName = Convert.ToString(dr[30]);
                        newProduct.NumUnitsInPackage = dr[31] == DBNull.Value ? 0 : Convert.ToInt32(dr[31]);
                        newProduct.TransferPackageOnly = Convert.ToBoolean(dr[32]);
                        // ProfitMargin is read as a double, unlike the decimal money columns.
                        newProduct.ProfitMargin = dr[33] == DBNull.Value ? 0 : Convert.ToDouble(dr[33]);
                        newProduct.ReOrderLevel = dr[34] == DBNull.Value ? 0 : Convert.ToInt32(dr[34]);
                        newProduct.PackagesOnHand = Convert.ToInt32(dr[35]);
                        newProduct.NeverSold = Convert.ToBoolean(dr[36]);
                        newProduct.ResponsibleEmployee1ID = dr[37] == DBNull.Value ? -1 : Convert.ToInt32(dr[37]);
                        newProduct.ResponsibleEmployee2ID = dr[38] == DBNull.Value ? -1 : Convert.ToInt32(dr[38]);

                        // StorageAreas is stored as a comma-separated ID list. Empty entries,
                        // including a trailing comma, are skipped, and a non-numeric entry makes
                        // Convert.ToInt32 throw and aborts the whole load.
                        var strarr = Convert.ToString(dr[39]).Split(new[] {','});
                        // Example: "3,7," splits into "3", "7" and "" and gives [3, 7]. A NULL
                        // column becomes "", whose single empty piece is skipped, giving an empty
                        // list.
                        var tempList = new List<int>();
                        if (strarr != null)
                        {
                            foreach (var s in strarr)
                            {
                                if (!string.IsNullOrEmpty(s))
                                    tempList.Add(Convert.ToInt32(s));
                            }
                        }

                        newProduct.StorageAreas = tempList;

                        // SellingOptions is read the same comma-separated way, but each ID is kept
                        // only if it matches an active cached selling option.
                        strarr = Convert.ToString(dr[40]).Split(new[] {','});
                        var selOptionsList = new List<int>();
                        if (strarr != null)
                        {
                            // Only selling option IDs that still exist and are active in the cache
                            // are kept. When SellingOptions is empty, every product gets an empty
                            // list, so that cache must be loaded before products.
                            if (SdlCache.SellingOptions.Count > 0)
                            {
                                foreach (var s in strarr)
                                {
                                    foreach (var so in SdlCache.SellingOptions)
                                    {
                                        // Each stored ID is compared with every cached option, so
                                        // an ID repeated in the column is kept as often as it
                                        // appears: "4,4" with one active cached option 4 gives [4,
                                        // 4]. A non-empty, non-numeric piece makes Convert.ToInt32
                                        // throw.
                                        if (!string.IsNullOrEmpty(s) && so.CommentID == Convert.ToInt32(s) &&
                                            so.IsActive)
                                            selOptionsList.Add(Convert.ToInt32(s));
                                    }
                                }
                            }
                        }

                        newProduct.SellingOptions = selOptionsList;
                        newProduct.IsRecipe = Convert.ToBoolean(dr[41]);
                        newProduct.CanBeSoldSmallerUnits = Convert.ToBoolean(dr[42]);
                        newProduct.NeverSoldSmallerUnits = Convert.ToBoolean(dr[43]);
                        newProduct.OnlySoldSmallerUnits = Convert.ToBoolean(dr[44]);
                        // SmallUnitsProductID and MasterProductID become -1 when NULL. The stock
                        // code reads that as no smaller product, since it tests for IDs above 0.
                        newProduct.SmallUnitsProductID = dr[45] == DBNull.Value ? -1 : Convert.ToInt32(dr[45]);
                        newProduct.MasterProductID = dr[46] == DBNull.Value ? -1 : Convert.ToInt32(dr[46]);
                        newProduct.Responsible_UserID = dr[47] == DBNull.Value ? -1 : Convert.ToInt32(dr[47]);
                        // MeasurementTypeID and SalesQuantity default to 0, which
                        // LoadStockOnHandListStruct and the smaller-unit balance treat as no
                        // conversion.
                        newProduct.MeasurementTypeID = dr[48] == DBNull.Value ? 0 : Convert.ToInt32(dr[48]);
                        newProduct.SalesQuantity = dr[49] == DBNull.Value ? 0 : Convert.ToDecimal(dr[49]);
                        newProduct.IsSmallProduct = Convert.ToBoolean(dr[50]);
                        newProduct.NeverIssued = Convert.ToBoolean(dr[51]);
                        newProduct.OwnWebsiteProduct = Convert.ToBoolean(dr[52]);

                        newProduct.SubCategoryID2 = dr[53] == DBNull.Value ? -1 : Convert.ToInt32(dr[53]);
                        newProduct.SubCategoryID3 = dr[54] == DBNull.Value ? -1 : Convert.ToInt32(dr[54]);
                        newProduct.SubCategoryID4 = dr[55] == DBNull.Value ? -1 : Convert.ToInt32(dr[55]);
                        newProduct.SubCategoryID5 = dr[56] == DBNull.Value ? -1 : Convert.ToInt32(dr[56]);

                        newProduct.CategoryID2 = dr[57] == DBNull.Value ? -1 : Convert.ToInt32(dr[57]);
                        newProduct.CategoryID3 = dr[58] == DBNull.Value ? -1 : Convert.ToInt32(dr[58]);
                        newProduct.CategoryID4 = dr[59] == DBNull.Value ? -1 : Convert.ToInt32(dr[59]);
                        newProduct.CategoryID5 = dr[60] == DBNull.Value ? -1 : Convert.ToInt32(dr[60]);

                        newProduct.MiniBarCategoryID = dr[61] == DBNull.Value ? -1 : Convert.ToInt32(dr[61]);
                        newProduct.MiniBarStorageAreaID = dr[62] == DBNull.Value ? -1 : Convert.ToInt32(dr[62]);
                        // A NULL Price is loaded as -1, while RRP and CostPrice are loaded as 0
                        // when NULL.
                        newProduct.Price = dr[63] == DBNull.Value ? -1 : Convert.ToDecimal(dr[63]);
                        newProduct.CanBePurchased = Convert.ToBoolean(dr[64]);
                        newProduct.IsBulkProduct = Convert.ToBoolean(dr[65]);
                        newProduct.MeasurementID = dr[66] == DBNull.Value ? -1 : Convert.ToInt32(dr[66]);
                        newProduct.MealCategoryID = dr[67] == DBNull.Value ? -1 : Convert.ToInt32(dr[67]);
                        newProduct.BarCode = dr[68] == DBNull.Value ? "" : Convert.ToString(dr[68]);
                        newProduct.CostPrice = dr[69] == DBNull.Value ? 0 : Convert.ToDecimal(dr[69]);
                        // A missing cost price date becomes the SQL Server minimum date rather
                        // than DateTime.MinValue, so it can be saved back without falling out of
                        // range.
                        newProduct.CostPriceDate = dr[70] != DBNull.Value
                                                       ? Convert.ToDateTime(dr[70])
                                                       : SqlDateTime.MinValue.Value;
                        newProduct.MaySwopInPos = Convert.ToBoolean(dr[71]);
                        newProduct.StartTime = dr[72] == DBNull.Value ? "" : Convert.ToString(dr[72]);
                        newProduct.EndTime = dr[73] == DBNull.Value ? "" : Convert.ToString(dr[73]);
                        newProduct.BookingIntervalID = dr[74] == DBNull.Value ? -1 : Convert.ToInt32(dr[74]);
                        newProduct.ScaleProductID = dr[75] == DBNull.Value ? -1 : Convert.ToInt32(dr[75]);
                        newProduct.ScaleProductPrice = dr[76] == DBNull.Value ? 0 : Convert.ToDecimal(dr[76]);
                        // A null font size defaults to 7 for line 1 and 3 for line 2, the same
                        // fallbacks that LoadScaleSetupStruct applies to values of zero or less.
                        newProduct.ScaleFont1 = dr[77] == DBNull.Value ? 7 : Convert.ToInt32(dr[77]);
                        newProduct.ScaleFont2 = dr[78] == DBNull.Value ? 3 : Convert.ToInt32(dr[78]);

                        // Columns 79 and 81 come back as a constant 0 unless pCheckTransExist is
                        // true, so TransExist and Purchased are only meaningful after a
                        // LoadAll(true).
                        newProduct.TransExist = (dr[79] != DBNull.Value && Convert.ToInt32(dr[79]) > 0);
                        newProduct.CanBeSoldAsDouble = (dr[80] != DBNull.Value && Convert.ToBoolean(dr[80]));
                        newProduct.Purchased = (dr[81] != DBNull.Value && (Convert.ToInt32(dr[81]) > 0));
                        // IsPortioned and CanBeSoldAsDouble read NULL as false, while the three
                        // portion selling flags after Portions are converted without a null test.
                        newProduct.IsPortioned = dr[82] != DBNull.Value && Convert.ToBoolean(dr[82]);
                        newProduct.Portions = dr[83] == DBNull.Value ? 0 : Convert.ToInt32(dr[83]);
                        newProduct.CanBeSoldAsPortions = Convert.ToBoolean(dr[84]);
                        newProduct.NeverSoldAsPortions = Convert.ToBoolean(dr[85]);
                        newProduct.OnlySoldAsPortions = Convert.ToBoolean(dr[86]);
                        newProduct.PortionedProductID = dr[87] == DBNull.Value ? -1 : Convert.ToInt32(dr[87]);
                        newProduct.PermitWithinRecipe = Convert.ToBoolean(dr[88]);
                        newProduct.SoldViaScale = Convert.ToBoolean(dr[89]);
                        newProduct.LocationID = dr[90] == DBNull.Value ? -1 : Convert.ToInt32(dr[90]);
                        newProduct.OnlineOrdering = Convert.ToBoolean(dr[91]);
                        newProduct.RRP = dr[92] == DBNull.Value ? 0 : Convert.ToDecimal(dr[92]);
                        newProduct.MaySwopForActivity = Convert.ToBoolean(dr[93]);
                        products.Add(newProduct);
                    }
                }
            }
            catch (Exception exception)
            {
                Utils.WriteLog(exception, Utils.LogType.Error);
                // The load error is logged and then rethrown as a new Exception with the same
                // message and the caught exception as InnerException.
                throw new Exception(exception.Message, exception);
            }

            return products;
        }

        /// <summary>
        /// Decides whether a non-accommodation product is charged on arrival, using its meal
        /// category's ChargeOnArrival flag.
        /// </summary>
        internal static bool IsChargedOnArrival(int pProductID)
        {
            // A product ID of 0 or less, a product without a meal category, or an inactive meal
            // category all default to charging on arrival.
            if (pProductID <= 0)
            {
                return true;
            }

            // An accommodation product throws here instead of returning a value.
            if (!SdlCache.IsNonAccommodation(pProductID))
            {
                throw new Exception("Product MUST be Non-Accommodation");
            }

            // The meal category ID comes from SdlMealCategories. A value of 0 or less skips the
            // scan and takes the default at the end.
            int mealCategoryID = SdlMealCategories.GetMealCategoryID(pProductID);
            if (mealCategoryID > 0)
            {
                foreach (var mc in SdlCache.MealCategories)
                {
                    // The first active cached meal category with this ID decides the result.
                    if (mc.IsActive && mc.MealCategoryID == mealCategoryID)
                    {
                        return mc.ChargeOnArrival;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the IDs of active stock products of the non-accommodation kind whose CostPrice
        /// is null or not above 0 and that have no goods-received line with a positive or null unit
        /// price.
        /// </summary>
        public static List<int> GetProductsNoCostPrice(bool pDoCount)
        {
            var retValue = new List<int>();
            var sb = new StringBuilder();
            try
            {
                using (var database = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    sb.Append(" SELECT P.ProductID FROM SdlProducts P WITH (NOLOCK)");
                    // Only product types above 1000 are considered. Products that have any
                    // goods-received line with a positive or null unit price are excluded, even
                    // when their CostPrice is empty.
                    sb.Append(" WHERE P.ProductTypeID > 1000");

                    sb.Append(" AND P.StockItem=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true));
                    sb.Append(" AND P.IsActive=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true));
                    sb.Append(" AND P.ProductTypeID IN (");
                    // The kind is checked against SdlProductTypes in the database using the enum's
                    // integer value, not against the cached types.
                    sb.Append("SELECT PT.ProductTypeID FROM SdlProductTypes PT WITH (NOLOCK) WHERE PT.ProductTypeType = " +
                              (int) BelraBex.Enums.ProductTypeTypes.NonAccommodation);
                    sb.Append(")");

                    sb.Append(" AND (");
                    sb.Append(" (P.CostPrice IS NULL OR P.CostPrice <= 0)");

                    sb.Append(
                        " AND P.ProductID NOT IN (SELECT DISTINCT(detail.ProductID) FROM SdlGoodsReceivedDetail AS detail WITH (NOLOCK) WHERE detail.UnitPrice IS NULL OR detail.UnitPrice > 0)");

                    sb.Append(" )");

                    // The statement is built in full in the StringBuilder before the command is
                    // created, and no parameters are bound.
                    database.CreateCommand(sb.ToString(), null);
                    using (var reader = database.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // GetInt32 needs ProductID to come back as a 32-bit integer.
                            retValue.Add(reader.GetInt32(0));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The error text is appended to the message, and the caught exception is not
                // attached as InnerException.
                throw new Exception("Could not get product with no cost price! " + e);
            }

            return retValue;
        }

        /// <summary>
        /// Lists products that can be picked as recipe ingredients, from the cache in cache order.
        /// A product that is itself a permitted recipe gets a labelled name.
        /// </summary>
        public static List<Structs.RecipeProdListStruct> GetRecipeProductsList()
        {
            var retValue = new List<Structs.RecipeProdListStruct>();
            try
            {
                foreach (var product in SdlCache.Products)
                {
                    var p = new Structs.RecipeProdListStruct();
                    if (product.IsActive)
                    {
                        // Recipes pass only when PermitWithinRecipe is set, and non-recipes always
                        // pass this step.
                        if (product.IsRecipe == false || product.PermitWithinRecipe)
                        {
                            // Products sold only in smaller units are listed through their small
                            // product, not through the master product.
                            if (product.OnlySoldSmallerUnits == false || product.IsSmallProduct)
                            {
                                // Products that are both never issued and never sold are left out.
                                // Either flag being false keeps the product.
                                if (product.NeverIssued == false || product.NeverSold == false)
                                {
                                    // Product IDs under 1000 are excluded from recipe selection.
                                    if (product.ProductID >= 1000 && SdlCache.IsNonAccommodation(product.ProductID))
                                    {

                                        p.ProductID = product.ProductID;
                                        if (product.IsRecipe && product.PermitWithinRecipe)
                                        {
                                            // Example: a permitted recipe named Sauce is listed as
                                            // "Sauce (Recipe)".
                                            p.Product = product.Name + " (Recipe)";
                                        }
                                        else
                                        {
                                            p.Product = product.Name;
                                        }

                                        retValue.Add(p);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception("Could not get Recipe Products List! " + e);
            }

            return retValue;
        }

    /// <summary>
    /// Returns products for a selection list. The first set flag among GoodsReceived, StockControl
    /// and StockTake picks the stock filter, and with none set the sale filter applies. ExcludeIDs,
    /// category, subcategory and type checks then run in that order.
    /// </summary>
    public static List<Structs.ProductInfo> GetProductsForProductSelect(Structs.ProductSelectParamStruct pData)
        {
            var retValue = new List<Structs.ProductInfo>();
            if (pData.StockTake || pData.GoodsReceived)
            {
                retValue.Clear();
            }

            // The stock filters below only apply when app 2048 may run. Without it, every active
            // product that passes the category checks is offered.
            bool hasStockApp = Devices.MayExecuteApp(2048);
            foreach (var product in SdlCache.Products)
            {
                if (product.IsActive)
                {
                    if (hasStockApp)
                    {
                        // Goods received offers only purchasable products that are neither small
                        // products nor recipes.
                        if (pData.GoodsReceived)
                        {
                            if (!product.CanBePurchased || product.IsSmallProduct)
                                continue;
                            else if (product.IsRecipe)
                                continue;
                        }
                        else if (pData.StockControl)
                        {
                            // Stock control requires IsStockItem and applies no other test.
                            if (!product.IsStockItem)
                                continue;
                        }
                        else if (pData.StockTake)
                        {
                            // Stock take drops recipes and small products and requires
                            // IsStockItem.
                            if (product.IsRecipe || product.IsSmallProduct)
                                continue;
                            else if (!product.IsStockItem)
                                continue;
                        }
                        else
                        {
                            // With no stock mode set, products never sold or sold only in smaller
                            // units are dropped.
                            if (product.NeverSold || product.OnlySoldSmallerUnits)
                                continue;
                        }
                    }

                    // Category and subcategory are matched independently across all five slots, so
                    // the category can match slot 2 while the subcategory matches slot 4.
                    if (!pData.ExcludeIDs.Contains(product.ProductID))
                    {
                        // ExcludeIDs is read without a null check, so callers must supply a list,
                        // empty when nothing is excluded. A CategoryID of -1 skips the category
                        // test, and a SubCategoryID of -1 skips the subcategory test.
                        if (pData.CategoryID == -1 || product.ProductTypeID == pData.CategoryID || product.CategoryID2 == pData.CategoryID || product.CategoryID3 == pData.CategoryID || product.CategoryID4 == pData.CategoryID || product.CategoryID5 == pData.CategoryID)
                        {
                            if (pData.SubCategoryID == -1 || product.SubCategoryID == pData.SubCategoryID || product.SubCategoryID2 == pData.SubCategoryID || product.SubCategoryID3 == pData.SubCategoryID || product.SubCategoryID4 == pData.SubCategoryID || product.SubCategoryID5 == pData.SubCategoryID)
                            {
                                // Types under 1000 are skipped, and so are accommodation and
                                // conference types.
                                if (product.ProductTypeID >= 1000)
                                {
                                    // The type is fetched from SdhProductTypes rather than
                                    // SdlCache, once for each remaining product, and its
                                    // ProductTypeType is read directly.
                                    SdhProductType type = SdhProductTypes.getProductType(product.ProductTypeID);
                                    if (type.ProductTypeType != Enums.ProductTypeTypes.IsAccommodation &&
                                        type.ProductTypeType != Enums.ProductTypeTypes.IsConference)
                                    {
                                        Structs.ProductInfo P = new Structs.ProductInfo();
                                        P.ProductID = product.ProductID;
                                        P.Name = product.Name;
                                        P.Description = product.Description;

                                        retValue.Add(P);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return retValue;
        }

        /// <summary>
        /// Lists every cached product whose type SdlCache reports as accommodation, including
        /// inactive and hidden products.
        /// </summary>
        public static List<Structs.ProductInfo> GetAccommodationProducts()
        {
            List<Structs.ProductInfo> retValue = new List<Structs.ProductInfo>();
            foreach (SdhProduct product in
                (from P in SdlCache.Products
                 where SdlCache.IsTypeAccommodation(P.ProductTypeID)
                 select P).ToList())
            {
                retValue.Add(new Structs.ProductInfo() { ProductID = product.ProductID, Name = product.Name, Description = product.Description });
            }

            return retValue;
        }

        /// <summary>
        /// Keeps the active products whose type SdlCache.IsTypeAccommodation rejects, in cache
        /// order.
        /// </summary>
        public static List<Structs.ProductInfo> GetNonAccommodationProducts()
        {
            List<Structs.ProductInfo> retValue = new List<Structs.ProductInfo>();
            foreach (SdhProduct product in
                (from P in SdlCache.Products
                 where !SdlCache.IsTypeAccommodation(P.ProductTypeID)
                 select P).ToList())
            {
                if (product.IsActive)
                {
                    retValue.Add(new Structs.ProductInfo() { ProductID = product.ProductID, Name = product.Name, Description = product.Description });
                }
            }

            return retValue;
        }

        /// <summary>
        /// Keeps active products of the NonAccommodation kind whose type ID is at least 1000 and
        /// that are sold. Selection rests on these four tests alone.
        /// </summary>
        public static List<Structs.ProductInfo> GetOwnWebsiteSpecialProducts()
        {
            List<Structs.ProductInfo> retValue = new List<Structs.ProductInfo>();
            foreach (SdhProduct product in
                (from P in SdlCache.Products
                 where SdlCache.IsTypeNonAccommodation(P.ProductTypeID)
                 select P).ToList())
            {
                if (product.IsActive && product.ProductTypeID >= 1000 && !product.NeverSold)
                {
                    retValue.Add(new Structs.ProductInfo() { ProductID = product.ProductID, Name = product.Name, Description = product.Description });
                }
            }

            return retValue;
        }

        /// <summary>
        /// Returns the active accommodation types of the active venue that have the requested
        /// 24-hour setting, each with its active, visible rooms from the cache. Types with no such
        /// room are dropped.
        /// </summary>
        public static List<Structs.WizardRoomTypeSelect> GetWizardAccommodationProducts(Boolean p24HourRooms, DateTime pStartDate, DateTime pEndDate)
        {
            List<Structs.WizardRoomTypeSelect> retValue = new List<Structs.WizardRoomTypeSelect>(); ;

            try
            {
                // The type kind and the active flag are written into the statement text, while
                // venue and the 24-hour flag are bound as parameters. Types come back in
                // ProductTypeID order.
                string strSQL =
                    "SELECT "+
                    " PT.ProductTypeID, PT.Name, PT.Description, PT.MaxPax "+
                    " FROM " + "SdlProductTypes" + " PT "+
                    " WHERE PT.ProductTypeType = " + Convert.ToInt32(Enums.ProductTypeTypes.IsAccommodation) + 
                    " AND PT.VenueID = @VenueID "+
                    " AND PT.Is24Hours = @Is24Hours "+
                    " AND PT.IsActive = " + DatabaseHandler.SQLBoolean(true)+
                    " ORDER BY ProductTypeID";

                using (var database = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    database.CreateCommand(strSQL, null);
                    database.AddParameter("@VenueID", System.Data.DbType.Int32, SdlCache.ActiveVenue.VenueID, System.Data.ParameterDirection.Input);
                    database.AddParameter("@Is24Hours", System.Data.DbType.Boolean, p24HourRooms, System.Data.ParameterDirection.Input);

                    // @DateDepart and @DateArrival are added but not referenced by the SQL above.
                    database.AddParameter("@DateDepart", DbType.DateTime, pStartDate.Date, ParameterDirection.Input);
                    database.AddParameter("@DateArrival", DbType.DateTime, pEndDate.AddDays(-1).Date, ParameterDirection.Input);


                    using (var reader = database.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            Structs.WizardRoomTypeSelect t = new Structs.WizardRoomTypeSelect();
                            // The name and description are read through SQLGetString from columns
                            // 1 and 2.
                            t.ProductTypeID = database.SQLGetId(reader, 0);
                            t.ProductTypeName = database.SQLGetString(reader, 1);
                            t.ProductTypeDescription = database.SQLGetString(reader, 2);
                            // MaxPax is read as a 16-bit integer, so the column must be a
                            // smallint, or GetInt16 throws.
                            t.MaxPax = reader.GetInt16(3);
                            int reserved = 0;
                            int availCnt = 0;
                            t.Rooms = new List<Structs.WizardRoom>();
                            // Rooms are gathered from the cache by type ID alone, in cache order,
                            // for every type row read.
                            foreach (SdhProduct product in SdlCache.Products)
                            {
                                if (product.IsActive && !product.IsHidden && product.ProductTypeID == t.ProductTypeID)
                                {
                                    Structs.WizardRoom r = new Structs.WizardRoom();
                                    r.ProductID = product.ProductID;
                                    r.ProductName = product.Name;
                                    r.ProductDescription = product.Description;
                                    t.Rooms.Add(r);
                                    availCnt++;
                                }
                            }

                            if (t.Rooms.Count > 0)
                            {
                                // Nothing ever increases the reserved count, so Available equals
                                // the number of active, visible rooms of the type. Types with no
                                // such room are left out.
                                t.Available = availCnt - reserved;
                                retValue.Add(t);
                            }
                        }
                    }
                }
            }

            catch(Exception e)
            {
                Utils.WriteLog(e, Utils.LogType.Error);
                // The error is logged and then wrapped with the caught exception as
                // InnerException.
                throw new Exception("Could not Get Wizard Accommodation Rooms", e);
            }

            return retValue;
        }
        
      
        /// <summary>
        /// Moves every responsibility held by pUserID to pNewUserID across the three
        /// responsible-user columns of SdlProducts, then reloads the product cache if anything
        /// changed. true means the batch ran, even when no row matched.
        /// </summary>
        public static bool ChangeResponsibleEmployee(int pUserID, int pNewUserID)
        {
            // The method returns early only when both IDs are 0 or less. If one of them is valid,
            // the update still runs.
            if (pUserID <= 0 && pNewUserID <= 0)
            {
                return false;
            }

            try
            {
                using (var database = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    // The three UPDATE statements run as one batch with shared parameters. A
                    // product where the user holds several of these roles is updated by more than
                    // one statement.
                    var strSQL = " UPDATE SdlProducts SET Responsible_UserID=@NewUserID WHERE Responsible_UserID=@UserID; " +
                                 " UPDATE SdlProducts SET ReOrderResponsible_UserID1=@NewUserID WHERE ReOrderResponsible_UserID1=@UserID;  " +
                                 " UPDATE SdlProducts SET ReOrderResponsible_UserID2=@NewUserID WHERE ReOrderResponsible_UserID2=@UserID; ";

                    database.CreateCommand(strSQL, null);
                    database.AddParameter("@UserID", DbType.Int32, pUserID, ParameterDirection.Input);
                    database.AddParameter("@NewUserID", DbType.Int32, pNewUserID, ParameterDirection.Input);

                    // The product cache is reloaded only when at least one row changed.
                    if (database.ExecuteNonQuery() > 0)
                    {
                        // LoadAll runs with its default argument, so after this reload TransExist
                        // and Purchased read false on every cached product.
                        SdlCache.Products = SdhProducts.LoadAll();
                    }
                }
            }
            catch (Exception exception)
            {
                Utils.WriteLog(exception, Utils.LogType.Error);
                // The failure is logged first and then wrapped with the caught exception as
                // InnerException.
                throw new Exception("Could Change Responsible Employee", exception);
            }

            return true;
        }
    }
}
