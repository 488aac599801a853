/*
 * Reads, saves and costs recipes, which are cached SdhProduct entries flagged IsRecipe whose
 * ingredient lines live in versioned SdlRecipeProductsQty rows. Every ingredient read picks one
 * version through getAppliedDateString, which finds the latest active AppliedDate not after an
 * @Date parameter, so each such query adds @Date before it executes. SaveRecipe writes a new
 * version and turns older rows inactive, storing liquid quantities in millilitres, which
 * GetRecipeProducts converts back. Costing flows from LoadAll or Load into GetRecipeCostingsData,
 * whose results UpdateRecipesRateTable writes to product prices and monthly rate rows; the sales
 * methods record per-ingredient cost and selling price in SxTransactionRecipeProducts.
 */
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using SBase;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace BelraBex {
    /// <summary>
    /// All members are static and the class holds no fields, so every call works only on SdlCache
    /// and the database.
    /// </summary>
    public class Recipes {

        /// <summary>
        /// Scans the whole product cache; an ID that isn't cached, or a cached product without the
        /// recipe flag, gives false.
        /// </summary>
        public static bool IsProductRecipe(int pProductID) {
            foreach (SdhProduct pProduct in SdlCache.Products) {
                if (pProduct.ProductID == pProductID && pProduct.IsRecipe) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds light recipe records without ingredient lines, sorted by name; with pOnlyActive
        /// false, inactive recipes are included too.
        /// </summary>
        public static List<Structs.WebRecipeStruct> LoadAllWebRecipes(bool pOnlyActive, DateTime pForDate) {
            List<Structs.WebRecipeStruct> mRecipes = [];
            // ToList copies the filtered and sorted cache entries first, so the loop walks a fixed
            // list.
            foreach (SdhProduct mProduct in SdlCache.Products.Where(a => (pOnlyActive ? a.IsActive : true) && a.IsRecipe).OrderBy(a => a.Name).ToList()) {
                Structs.WebRecipeStruct mRecipe = getWebRecipeStruct(mProduct, pForDate);
                mRecipes.Add(mRecipe);
            }
            return mRecipes;
        }

        /// <summary>
        /// Same selection and order as LoadAllWebRecipes, but each record carries its ingredient
        /// lines for pForDate, which costs one database query per recipe through GetRecipeProducts.
        /// </summary>
        public static List<Structs.RecipeStruct> LoadAll(bool pOnlyActive, DateTime pForDate) {
            List<Structs.RecipeStruct> mRecipes = [];
            foreach (SdhProduct mProduct in SdlCache.Products.Where(a => (pOnlyActive ? a.IsActive : true) && a.IsRecipe).OrderBy(a => a.Name).ToList()) {
                Structs.RecipeStruct mRecipe = getRecipeStruct(mProduct, pForDate);
                mRecipes.Add(mRecipe);
            }
            return mRecipes;
        }

        /// <summary>
        /// Unlike LoadAll, only an active recipe is found; a missing, inactive or non-recipe ID
        /// returns the freshly constructed, unfilled RecipeStruct rather than null.
        /// </summary>
        public static Structs.RecipeStruct Load(int pRecipeID, DateTime pForDate) {
            Structs.RecipeStruct mRecipe = new();
            SdhProduct mProduct = SdlCache.Products.FirstOrDefault(a => a.IsActive && a.IsRecipe && a.ProductID == pRecipeID);
            if (mProduct != null) {
                mRecipe = getRecipeStruct(mProduct, pForDate);
            }
            return mRecipe;
        }

        /// <summary>
        /// Maps only the cached recipe's own fields; no ingredient query runs here.
        /// </summary>
        private static Structs.WebRecipeStruct getWebRecipeStruct(SdhProduct pRecipe, DateTime pForDate) {
            // CostPriceDate is raised to SqlDateTime.MinValue, the smallest value SQL Server's
            // datetime type holds, when it is earlier, for example an unset DateTime.MinValue.
            Structs.WebRecipeStruct mStruct = new() {
                RecipeID = pRecipe.ProductID,
                Name = pRecipe.Name,
                ProductTypeID = pRecipe.ProductTypeID,
                CostPrice = pRecipe.CostPrice,
                CostPriceDate = pRecipe.CostPriceDate < System.Data.SqlTypes.SqlDateTime.MinValue.Value ? System.Data.SqlTypes.SqlDateTime.MinValue.Value : pRecipe.CostPriceDate,
                NeverIssued = pRecipe.NeverIssued,
                NeverSold = pRecipe.NeverSold,
                CanBeSoldAsDouble = pRecipe.CanBeSoldAsDouble
            };
            return mStruct;
        }

        /// <summary>
        /// Same mapping as getWebRecipeStruct plus the ingredient lines valid at pForDate, loaded
        /// with GetRecipeProducts.
        /// </summary>
        private static Structs.RecipeStruct getRecipeStruct(SdhProduct pRecipe, DateTime pForDate) {
            Structs.RecipeStruct mStruct = new() {
                RecipeID = pRecipe.ProductID,
                Name = pRecipe.Name,
                ProductTypeID = pRecipe.ProductTypeID,
                Products = GetRecipeProducts(pRecipe.ProductID, pForDate),
                CostPrice = pRecipe.CostPrice,
                CostPriceDate = pRecipe.CostPriceDate < System.Data.SqlTypes.SqlDateTime.MinValue.Value ? System.Data.SqlTypes.SqlDateTime.MinValue.Value : pRecipe.CostPriceDate,
                NeverIssued = pRecipe.NeverIssued,
                NeverSold = pRecipe.NeverSold,
                CanBeSoldAsDouble = pRecipe.CanBeSoldAsDouble
            };
            return mStruct;
        }

        /// <summary>
        /// Reads one recipe's ingredient lines, or those of several recipes when pRecipeIDs is
        /// non-empty, and turns each stored quantity into Qty and Units; calculateTotalPrice later
        /// multiplies Units by CostPrice.
        /// </summary>
        public static List<Structs.RecipeProductDetails> GetRecipeProducts(int pRecipeID, DateTime pForDate, List<int> pRecipeIDs = null) {
            // DateTime.MinValue stands for no date given, so the version valid now is read.
            if (pForDate == DateTime.MinValue) pForDate = DateTime.Now;
            List<Structs.RecipeProductDetails> mProducts = new();
            // Column 8 is the ingredient's own IsRecipe flag, telling whether an ingredient is
            // itself a recipe; column 9 says which recipe a row belongs to when several are read
            // at once.
            string mSqlStatement = "SELECT R.ProductID,R.Quantity,R.CostPrice,P.CostPriceDate,P.MeasurementTypeId,P.IsBulkProduct,P.SalesQuantity,P.ProductTypeID,(SELECT PP.IsRecipe FROM SdlProducts PP WHERE PP.ProductID=P.ProductID),R.RecipeID FROM SdlRecipeProductsQty R  INNER JOIN SdlProducts P ON R.ProductId=P.ProductID";
            if (pRecipeIDs != null && pRecipeIDs.Count > 0) {
                string mIDs = "";
                // Joins the IDs with commas and no trailing comma, e.g. 4, 7 and 9 give "4,7,9".
                for (int i = 0; i < pRecipeIDs.Count; i++) {
                    if (i < pRecipeIDs.Count - 1) mIDs += pRecipeIDs[i].ToString() + ","; else mIDs += pRecipeIDs[i].ToString();
                }
                mSqlStatement += " WHERE R.RecipeID IN(" + mIDs.ToString() + ")";
            } else {
                mSqlStatement += " WHERE R.RecipeID=" + pRecipeID.ToString();
            }
            // The version date comes from getAppliedDateString built with pRecipeID, and only
            // active rows of that version are kept.
            mSqlStatement += " AND R.AppliedDate=" + getAppliedDateString("R", pRecipeID) + " AND R.IsActive=" + DatabaseHandler.SQLBoolean(true);
            try {
                using (IDatabase mDatabase = DatabaseHandler.GetDatabaseHandler()) {
                    mDatabase.CreateCommand(mSqlStatement);
                    // Fills the @Date placeholder inside the applied-date subquery.
                    mDatabase.AddParameter("@Date", DbType.DateTime, pForDate, ParameterDirection.Input);
                    using (DbDataReader mDataReader = mDatabase.ExecuteReader()) {
                        while (mDataReader.Read()) {
                            decimal mUnits;
                            // mUnits starts equal to the stored quantity, which is what products
                            // that are neither weight nor liquid keep.
                            decimal mQty = mUnits = mDatabase.SQLGetDecimal(mDataReader, 1);
                            int mMeasurementTypeId = mDatabase.SQLGetId(mDataReader, 4);
                            bool mIsBulk = mDataReader.GetBoolean(5);
                            decimal mSalesQty = mDatabase.SQLGetDecimal(mDataReader, 6);
                            // Liquids are stored in millilitres, so a stored 500 becomes Qty 0.5;
                            // a bulk liquid then gets Units 0.0005, while a non-bulk one with
                            // SalesQuantity 750 gets 0.5 / 0.75 ≈ 0.667 Units. A weight line of
                            // 200 with SalesQuantity 100 gives 2 Units, or 0.2 when bulk.
                            if (mMeasurementTypeId == (int)SdlCache.DBMeasurementType.Weight || mMeasurementTypeId == (int)SdlCache.DBMeasurementType.Liquid) {
                                if (mMeasurementTypeId == (int)SdlCache.DBMeasurementType.Liquid) {
                                    mQty = mQty / 1000;
                                }
                                if (mIsBulk) {
                                    mUnits = mQty / 1000;
                                } else {
                                    decimal mSellingQty = (mMeasurementTypeId == (int)SdlCache.DBMeasurementType.Liquid) ? mSalesQty / 1000 : mSalesQty;
                                    // A SalesQuantity of zero or less divides by 1, leaving Units
                                    // equal to Qty instead of dividing by zero.
                                    mUnits = mQty / ((mSellingQty <= 0) ? 1 : mSellingQty);
                                }
                                // Negative stored quantities still yield positive Units, while Qty
                                // keeps its sign.
                                if (mUnits < 0) {
                                    mUnits = mUnits * (-1);
                                }
                            }

                            Structs.RecipeProductDetails mProductDetails = new() {
                                ProductId = mDatabase.SQLGetId(mDataReader, 0),
                                Qty = mQty,
                                CostPrice = mDatabase.SQLGetDecimal(mDataReader, 2),
                                CostPriceDate = mDatabase.SQLGetDateTime(mDataReader, 3),
                                Units = mUnits,
                                MeasurementTypeId = mMeasurementTypeId,
                                ProductTypeId = mDatabase.SQLGetId(mDataReader, 7),
                                IsRecipe = mDatabase.SQLGetBoolean(mDataReader, 8),
                                RecipeId = mDatabase.SQLGetId(mDataReader, 9)
                            };
                            mProducts.Add(mProductDetails);
                        }
                    }
                }
            } catch (Exception mEx) {
                throw new Exception("Could not get recipe products", mEx);
            }
            return mProducts;
        }

        /// <summary>
        /// Marks the cached recipe inactive and saves it. Returns false only for a non-positive ID;
        /// an ID with no cached product still returns true and changes nothing.
        /// </summary>
        public static bool DeactivateRecipe(int pRecipeID) {
            if (pRecipeID <= 0) return false;
            try {
                foreach (SdhProduct mProduct in SdlCache.Products) {
                    if (mProduct.ProductID == pRecipeID) {
                        mProduct.IsActive = false;
                        mProduct.Save();
                        // Stops at the first match, so only one cached entry per ID is changed.
                        break;
                    }
                }
            } catch (Exception mEx) {
                throw new Exception("Could not delete the recipe", mEx);
            }
            return true;
        }

        /// <summary>
        /// Returns the raw stored quantity of one ingredient in the recipe version valid at
        /// pForDate, in millilitres for liquids, or -1 when no row matches.
        /// </summary>
        public static decimal GetRecipeProductQty(int pRecipeID, int pProductID, DateTime pForDate) {
            if (pForDate == DateTime.MinValue) pForDate = DateTime.Now;
            decimal mQty = -1;
            string mSqlStatement = "SELECT Quantity FROM SdlRecipeProductsQty WHERE RecipeID=" + SBase.Utils.SQLSetIdStr(pRecipeID) + " AND ProductID=" + SBase.Utils.SQLSetIdStr(pProductID) + " AND AppliedDate=" + getAppliedDateString("SdlRecipeProductsQty", pRecipeID);
            try {
                using (IDatabase mDatabase = DatabaseHandler.GetDatabaseHandler()) {
                    mDatabase.CreateCommand(mSqlStatement);
                    mDatabase.AddParameter("@Date", DbType.DateTime, pForDate, ParameterDirection.Input);
                    using (DbDataReader mDataReader = mDatabase.ExecuteReader()) {
                        // Only the first row is read if several match.
                        if (mDataReader.HasRows) {
                            mDataReader.Read();
                            mQty = Convert.ToDecimal(mDataReader[0]);
                        }
                    }
                }
            } catch (Exception mEx) {
                throw new Exception("Could not get Recipes Product Quantities", mEx);
            }
            return mQty;
        }

        /// <summary>
        /// Unlike GetRecipeProducts, Qty here is the stored value with no unit conversion and Units
        /// is not set; the outer query doesn't filter on IsActive beyond the applied-date lookup,
        /// and both reads use NOLOCK hints.
        /// </summary>
        public static List<Structs.RecipeProductDetails> GetRecipeProductsDetails(int pRecipeID, DateTime pForDate) {
            if (pForDate == DateTime.MinValue) pForDate = DateTime.Now;
            List<Structs.RecipeProductDetails> mRecipeProductList = new();
            // This first instance is replaced for every row read, so only the loop's instances
            // reach the list.
            Structs.RecipeProductDetails mRecipeProduct = new();
            string mSqlStatement = "SELECT ProductId,CostPrice,Quantity,(SELECT MeasurementTypeId FROM SdlProducts P WITH (NOLOCK) WHERE P.ProductId=SdlRecipeProductsQty.ProductId) FROM SdlRecipeProductsQty WITH (NOLOCK) WHERE RecipeID=" + SBase.Utils.SQLSetIdStr(pRecipeID) + " AND AppliedDate=" + getAppliedDateString("SdlRecipeProductsQty", pRecipeID);
            try {
                using (IDatabase mDatabase = DatabaseHandler.GetDatabaseHandler()) {
                    mDatabase.CreateCommand(mSqlStatement);
                    mDatabase.AddParameter("@Date", DbType.DateTime, pForDate, ParameterDirection.Input);
                    using (DbDataReader mDataReader = mDatabase.ExecuteReader()) {
                        while (mDataReader.Read()) {
                            mRecipeProduct = new Structs.RecipeProductDetails() {
                                ProductId = mDatabase.SQLGetId(mDataReader, 0),
                                CostPrice = mDatabase.SQLGetDecimal(mDataReader, 1),
                                Qty = mDatabase.SQLGetDecimal(mDataReader, 2),
                                MeasurementTypeId = mDatabase.SQLGetId(mDataReader, 3)
                            };
                            mRecipeProductList.Add(mRecipeProduct);
                        }
                    }
                }
            } catch (Exception mEx) {
                throw new Exception("Could not get Recipes Products", mEx);
            }
            return mRecipeProductList;
        }

        /// <summary>
        /// Lists ingredient IDs of the active rows in the version valid at pForDate;
        /// SaveRecipeSalesData uses it to walk a sold recipe's ingredients.
        /// </summary>
        public static List<int> GetRecipeProductIDs(int pRecipeID, DateTime pForDate) {
            if (pForDate == DateTime.MinValue) pForDate = DateTime.Now;
            string mSqlStatement;
            List<int> mProducts = new();
            mSqlStatement = "SELECT ProductID FROM SdlRecipeProductsQty WHERE RecipeID=" + SBase.Utils.SQLSetIdStr(pRecipeID) + " AND IsActive=" + DatabaseHandler.SQLBoolean(true) + " AND AppliedDate=" + getAppliedDateString("SdlRecipeProductsQty", pRecipeID);
            try {
                using (IDatabase mDatabase = DatabaseHandler.GetDatabaseHandler()) {
                    mDatabase.CreateCommand(mSqlStatement);
                    mDatabase.AddParameter("@Date", DbType.DateTime, pForDate, ParameterDirection.Input);
                    using (DbDataReader mDataReader = mDatabase.ExecuteReader()) {
                        while (mDataReader.Read()) {
                            mProducts.Add(mDatabase.SQLGetId(mDataReader, 0));
                        }
                    }
                }
            } catch (Exception mEx) {
                throw new Exception("Could not get Recipes Products", mEx);
            }
            return mProducts;
        }

        /// <summary>
        /// Sets CostPrice on the first cached product with this ID and saves it; a missing ID does
        /// nothing. UpdateRecipesRateTable calls it with the selling price.
        /// </summary>
        public static void UpdateRecipeCost(int pRecipeID, decimal pCost) {
            try {
                foreach (SdhProduct mProduct in SdlCache.Products) {
                    if (mProduct.ProductID == pRecipeID) {
                        mProduct.CostPrice = pCost;
                        mProduct.Save();
                        break;
                    }
                }
            } catch (Exception mEx) {
                throw new Exception("Error updating price for recipe #" + pRecipeID, mEx);
            }
        }

        /// <summary>
        /// Saves each recipe's lines through SaveRecipe, then copies its CostPrice and
        /// CostPriceDate onto the cached product. An exception in one recipe, or a false from
        /// SaveRecipe, doesn't stop the others, and the result is true whenever the loop completes.
        /// </summary>
        public static bool SaveAllRecipes(List<Structs.RecipeStruct> pRecipes) {
            try {
                foreach (Structs.RecipeStruct mRecipe in pRecipes) {
                    try {
                        SaveRecipe(mRecipe);
                        SdhProduct mProduct = SdlCache.GetProduct(mRecipe.RecipeID);
                        mProduct.CostPrice = mRecipe.CostPrice;
                        mProduct.CostPriceDate = mRecipe.CostPriceDate;
                        mProduct.Save();
                    } catch { }
                }
            } catch (Exception e) {
                throw new Exception("Error saving recipes", e);
            }
            return true;
        }

        /// <summary>
        /// Builds one costing row per recipe: cost from its ingredient lines, selling price from
        /// today's entry in the current month's rate row for the venue's default rate name, then
        /// margin and tax-exclusive figures. Each recipe must carry its Products list, as LoadAll
        /// and Load provide.
        /// </summary>
        public static List<Structs.RecipeCostingsStruct> GetRecipeCostingsData(List<Structs.RecipeStruct> pRecipes) {
            List<Structs.RecipeCostingsStruct> mCostings = [];
            // These four values are declared outside the loop, but each is set again for every
            // recipe before it is used.
            decimal mSellingPriceExcl = 0;
            decimal mSellingPrice = 0;
            string mTaxRate = "0";
            int mProductTypeID = 0;
            try {
                foreach (Structs.RecipeStruct mRecipe in pRecipes) {
                    decimal mTotalPrice = calculateTotalPrice(mRecipe);
                    int mRateType = 0;
                    string[] mRates = null;
                    bool mIsTaxable = false;
                    decimal mMonthlyPrice = 0;
                    // TOP 1 limits the read to one rate row for the current month, year and
                    // default rate name; if none exists the selling price stays 0.
                    string mSQL = "SELECT TOP 1  sdm.RateType, sdm.Adultpp, sdm.Unit, sdp.IsTaxable FROM SdMonthRates sdm " +
                        " LEFT JOIN SdlProducts sdp ON sdm.ProductID = sdp.ProductID " +
                        " WHERE sdm.ProductID=" + mRecipe.RecipeID + " AND sdm.MonthVal=" + System.DateTime.Now.Month + " AND sdm.YearVal=" + System.DateTime.Now.Year + " AND sdm.RateNameID=" +
                        SdlCache.ActiveVenue.DefaultRateNameID + " AND sdm.IsActive=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true);

                    using (IDatabase mDatabase = DatabaseHandler.GetDatabaseHandler()) {
                        mDatabase.CreateCommand(mSQL);
                        using (DbDataReader mRateReader = mDatabase.ExecuteReader()) {
                            while (mRateReader.Read()) {
                                // GetByte expects RateType to be stored as a single byte. Sliding
                                // prices come from Adultpp and per-unit prices from Unit, each a
                                // comma-separated list with one entry per day of the month.
                                mRateType = mRateReader.GetByte(0);
                                if (mRateType == (int)SdlCache.RateType.Sliding) {
                                    mRates = mDatabase.SQLGetString(mRateReader, 1).Split(Convert.ToChar(","));
                                } else if (mRateType == (int)SdlCache.RateType.PerUnit) {
                                    mRates = mDatabase.SQLGetString(mRateReader, 2).Split(Convert.ToChar(","));
                                }
                                mIsTaxable = mDatabase.SQLGetBoolean(mRateReader, 3);
                                // Picks today's entry: on the 5th of the month the index is 4. Any
                                // other rate type leaves mRates null and the price 0.
                                if (mRates != null) mMonthlyPrice = System.Convert.ToDecimal(mRates[System.DateTime.Now.Day - 1]);
                            }
                        }
                    }

                    ProductCalculationType.CalculationType mTotalValues;
                    Structs.RecipeCostingsStruct mCosting = new() {
                        RecipeID = mRecipe.RecipeID,
                        RecipeName = mRecipe.Name,
                        CostPrice = Convert.ToDecimal(mTotalPrice.ToString("0.00")),
                        ProductTypeID = mRecipe.ProductTypeID,
                        SellingPrice = Convert.ToDecimal(mMonthlyPrice.ToString("0.00")),
                        IsTaxable = mIsTaxable
                    };
                    // Margin on cost: a selling price of 30 over a cost of 20 gives (1.5 - 1) ×
                    // 100 = 50.00 percent. A zero or negative value on either side gives 0 instead
                    // of a division.
                    if (mMonthlyPrice > 0 && mTotalPrice > 0) {
                        mCosting.ProfitMarginPercent = Convert.ToDecimal(Convert.ToDecimal((((mMonthlyPrice / mTotalPrice) - 1) * 100)).ToString("0.00"));
                    } else {
                        mCosting.ProfitMarginPercent = 0;
                    }
                    mSellingPrice = 0;
                    // Price and product type are copied out of the costing row for the tax lookup
                    // and calculation below.
                    mSellingPrice = (mCosting.SellingPrice != 0) ? mCosting.SellingPrice : 0;
                    mProductTypeID = mCosting.ProductTypeID;
                    mTaxRate = "0";
                    // Reads the tax percentages linked to the recipe's product type through
                    // SxProductTypeTax.
                    mSQL = "SELECT Percentage FROM SdlTaxes sdt INNER JOIN SxProductTypeTax sxt ON sdt.TaxID = sxt.TaxID WHERE sxt.ProductTypeID = " + mProductTypeID;
                    using (IDatabase mDatabase = DatabaseHandler.GetDatabaseHandler()) {
                        mDatabase.CreateCommand(mSQL);
                        using (DbDataReader mTaxReader = mDatabase.ExecuteReader()) {
                            while (mTaxReader.Read()) {
                                // When several taxes are linked to the product type, the last row
                                // read wins. mTaxRate is reset for each recipe, so a type with no
                                // taxes uses a rate of 0.
                                mTaxRate = (SBase.Utils.SQLGetDouble(mTaxReader[0]).ToString().Length > 0) ? SBase.Utils.SQLGetDouble(mTaxReader[0]).ToString() : "0";
                            }
                        }
                    }

                    // Hands the daily selling price, the cost and the tax rate to
                    // SdlCache.CalculateAmountsFromPriceIncl; its price-exclusive and gross profit
                    // results feed the two fields below.
                    mTotalValues = SdlCache.CalculateAmountsFromPriceIncl(mSellingPrice, mTotalPrice, Convert.ToDecimal(mTaxRate), true);
                    // A tax-exclusive price is only reported for a taxable recipe with a positive
                    // selling price; otherwise it is 0.
                    if (mSellingPrice > 0 & mIsTaxable) {
                        mSellingPriceExcl = Convert.ToDecimal(mTotalValues.mPriceExcl.ToString("0.00"));
                    } else {
                        mSellingPriceExcl = 0;
                    }
                    mCosting.SellingPriceExcl = Convert.ToDecimal(mSellingPriceExcl.ToString("0.00"));
                    // Profit is forced to 0 when either cost or selling price is zero, whatever
                    // the calculation returned.
                    mCosting.Profit = Convert.ToDecimal((((mTotalPrice == 0) || (mMonthlyPrice == 0)) ? 0 : mTotalValues.mGpPercentage).ToString("0.00"));
                    // Keeps the full recipe on the row, ingredient lines included.
                    mCosting.Recipe = mRecipe;
                    mCostings.Add(mCosting);
                }
            } catch (Exception e) {
                // Logs before rethrowing, so the failure is recorded even if a caller swallows the
                // exception.
                SBase.Utils.WriteLog(e, SBase.Utils.LogType.Error);
                throw new Exception("Error getting recipe costings", e);
            }
            return mCostings;
        }

        /// <summary>
        /// Sums CostPrice × Units over the lines, rounding each line to two decimals before adding:
        /// 12.50 × 0.667 = 8.3375 adds 8.34. An empty list gives 0. The ToString and Convert round
        /// trip uses the current culture both ways.
        /// </summary>
        private static decimal calculateTotalPrice(Structs.RecipeStruct pRecipe) {
            decimal mTotal = 0;
            if (pRecipe.Products.Count > 0) {
                foreach (Structs.RecipeProductDetails mProduct in pRecipe.Products) {
                    mTotal += Convert.ToDecimal((mProduct.CostPrice * mProduct.Units).ToString("0.00"));
                }
            }
            return Convert.ToDecimal(mTotal.ToString("0.00"));
        }

        /// <summary>
        /// For each costing with nonzero Profit and SellingPrice, makes sure the recipe is linked
        /// to the default rate name, then writes its margin and price to the product, its cost and
        /// the monthly rate rows. Other costings are skipped without a result entry.
        /// </summary>
        public static List<Structs.RecipeCostingsResult> UpdateRecipesRateTable(List<Structs.RecipeCostingsStruct> pRecipes) {
            List<Structs.RecipeCostingsResult> mResults = [];
            try {
                foreach (Structs.RecipeCostingsStruct mRecipe in pRecipes) {
                    Structs.RecipeCostingsResult mResult = new() {
                        Saved = true,
                        ResultMessage = ""
                    };
                    if ((mRecipe.Profit != 0) && (mRecipe.SellingPrice != 0)) {
                        // The product is found by name through GetProductID, so the recipe name is
                        // what ties the costing row to a product.
                        SdhProduct mProduct = SdlCache.GetProduct(SdlCache.GetProductID(mRecipe.RecipeName.ToString()));
                        // A product not yet linked to a rate is added to the venue's default rate
                        // name; only this branch adds a result entry, either a success or a
                        // failure message.
                        if (!SdhProduct.IsProductLinkedToRate(mProduct.ProductID)) {
                            SdhRateName newRateName = new();
                            // Takes the first rate name matching the default ID; if none matches,
                            // newRateName stays the fresh instance and the RateNameID check below
                            // decides.
                            foreach (SdhRateName mDefaultRate in SdlCache.RateNames.Where(r => r.RateNameID == SdlCache.ActiveVenue.DefaultRateNameID)) {
                                newRateName = mDefaultRate;
                                break;
                            }
                            if (newRateName.RateNameID > 0) {
                                newRateName.ProductIDs.Add(mProduct.ProductID);
                                newRateName.Save();
                                mResults.Add(mResult);
                            } else {
                                mResult.Saved = false;
                                mResult.ResultMessage = mProduct.Name + " must be linked to the default rate\nbefore updating the master rate !";
                                mResults.Add(mResult);
                                // Skips the price updates, so nothing is written for this recipe.
                                continue;
                            }
                        }
                        mProduct.ProfitMargin = Convert.ToDouble(mRecipe.Profit);
                        mProduct.Price = Convert.ToDecimal(mRecipe.SellingPrice);
                        mProduct.Save();
                        decimal mRoundedPrice = Convert.ToDecimal(mRecipe.SellingPrice);
                        // The same selling price goes to UpdateRecipeCost, which stores it as the
                        // cached product's CostPrice, and to saveRecipeSellingPrice for the rate
                        // rows.
                        UpdateRecipeCost(mProduct.ProductID, mRoundedPrice);
                        saveRecipeSellingPrice(mProduct.ProductID, mRoundedPrice);

                    }
                }
            } catch (Exception e) {
                throw new Exception("Error saving recipe costings", e);
            }
            return mResults;
        }

        /// <summary>
        /// Writes pPrice as the rate for every day in the rate rows of the current month and the
        /// five months after it.
        /// </summary>
        private static void saveRecipeSellingPrice(int pRecipeID, decimal pPrice) {
            int mMonth = System.DateTime.Now.Month;
            int mYear = System.DateTime.Now.Year;
            string mSql;
            string mRates = "";
            string mExistingRecipeRateCond = " WHERE ProductID=" + pRecipeID + " AND MonthVal=" + mMonth + " AND YearVal=" + mYear + " AND RateNameID=" + SdlCache.ActiveVenue.DefaultRateNameID;
            // Creates the current month's rate row for the default rate name through
            // SdhMonthRates.AddNewProductRates when none exists yet.
            if (SBase.Utils.CountRows("SdMonthRates", mExistingRecipeRateCond) <= 0) {
                SdhMonthRates mNewRecipeRate = new();
                mNewRecipeRate.AddNewProductRates(pRecipeID, -1, SdlCache.ActiveVenue.DefaultRateNameID);
            }
            // Builds 31 entries, one per possible day, each followed by a comma, so the list also
            // ends with a comma.
            for (int k = 0; k < 31; k++) {
                mRates += pPrice + ",";
            }
            // mMonth advances after each pass and wraps at the start of the next: starting in
            // November the loop covers November and December of this year and January to April of
            // the next.
            for (int i = 1; i <= 6; i++, mMonth++) {
                if (mMonth > 12) {
                    mMonth = 1;
                    mYear++;
                }
                // This lookup isn't limited to the default rate name, so every rate row of the
                // product for that month is updated.
                mSql = "SELECT MonthRateID, RateType FROM SdMonthRates " +
                                " WHERE ProductID=" + pRecipeID + " AND MonthVal=" + mMonth + " AND YearVal=" + mYear;
                using (IDatabase mDatabase = DatabaseHandler.GetDatabaseHandler()) {
                    mDatabase.CreateCommand(mSql);
                    using (DbDataReader mRatesReader = mDatabase.ExecuteReader()) {
                        while (mRatesReader.Read()) {
                            int mMonthlyRateID = mDatabase.SQLGetId(mRatesReader, 0);
                            int mRateType = mRatesReader.GetByte(1);
                            // Per-unit rows keep their prices in Unit and sliding rows in Adultpp;
                            // per-person rows are left untouched.
                            if (mRateType == (int)SdlCache.RateType.PerUnit) {
                                mSql = "UPDATE SdMonthRates SET Unit=" + SBase.Utils.SQLString(mRates, false) + " WHERE MonthRateID=" + mMonthlyRateID;
                            } else if (mRateType == (int)SdlCache.RateType.Sliding) {
                                mSql = "UPDATE SdMonthRates SET Adultpp=" + SBase.Utils.SQLString(mRates, false) + " WHERE MonthRateID=" + mMonthlyRateID;
                            } else if (mRateType == (int)SdlCache.RateType.PerPerson) {
                                continue;
                            }
                            // A second connection runs the update because the reader is still open
                            // on the first.
                            using (IDatabase mDB = DatabaseHandler.GetDatabaseHandler()) {
                                mDB.CreateCommand(mSql);
                                mDB.ExecuteNonQuery();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Saves the recipe's ingredient lines as a new version stamped with one shared
        /// AppliedDate, inside a transaction, and copies each line's cost price onto the ingredient
        /// product. On any error it rolls back, logs and returns false without rethrowing.
        /// </summary>
        public static bool SaveRecipe(Structs.RecipeStruct pRecipe) {
            DateTime mDateTime = System.DateTime.Now;

            string mSqlStatement;

            DbTransaction mTransaction = null;
            using (IDatabase mDatabase = DatabaseHandler.GetDatabaseHandler()) {
                try {
                    mTransaction = mDatabase.BeginTransaction();
                    // Every earlier row is set inactive first. Since the applied-date lookups only
                    // consider active rows, later reads see only this save's lines, and a date
                    // before this save finds none.
                    mSqlStatement = "UPDATE SdlRecipeProductsQty SET IsActive=" + DatabaseHandler.SQLBoolean(false) + " WHERE RecipeID=" + SBase.Utils.SQLSetIdStr(pRecipe.RecipeID);
                    mDatabase.CreateCommand(mSqlStatement, mTransaction);
                    mDatabase.ExecuteNonQuery();
                    foreach (Structs.RecipeProductDetails mProduct in pRecipe.Products) {
                        // A 0.5 litre line is stored as 500, and GetRecipeProducts divides by 1000
                        // when reading it back.
                        decimal mQuantity = mProduct.Qty;
                        if (mProduct.MeasurementTypeId == (int)SdlCache.DBMeasurementType.Liquid) { //IsLiquid
                            mQuantity = mQuantity * 1000;   //store qty in ml instead of liter
                        }
                        // Each row takes its LinkID from SdlSequence rather than from the
                        // database.
                        int mLinkID = SdlSequence.GetNextValue("SdlRecipeProductsQty");
                        mSqlStatement = "INSERT INTO SdlRecipeProductsQty ( LinkID,RecipeID,ProductID,Quantity,CostPrice,AppliedDate,IsActive) " +
                                        "VALUES (" + SBase.Utils.SQLSetIdParm(mLinkID) + "," + SBase.Utils.SQLSetIdParm(pRecipe.RecipeID) + "," + SBase.Utils.SQLSetIdParm(mProduct.ProductId) + ",@Quantity,@CostPrice,@AppliedDate,@IsActive)";
                        mDatabase.CreateCommand(mSqlStatement, mTransaction);
                        mDatabase.AddParameter("@Quantity", DbType.Decimal, mQuantity, ParameterDirection.Input);
                        mDatabase.AddParameter("@CostPrice", DbType.Decimal, mProduct.CostPrice, ParameterDirection.Input);
                        mDatabase.AddParameter("@AppliedDate", DbType.DateTime, mDateTime, ParameterDirection.Input);
                        mDatabase.AddParameter("@IsActive", DbType.Boolean, true, ParameterDirection.Input);

                        mDatabase.ExecuteNonQuery();
                        // The ingredient's CostPriceDate moves to now only when its cost actually
                        // changes; the cost is saved either way.
                        SdhProduct mBaseProduct = SdhProducts.GetProduct(mProduct.ProductId);
                        if (mBaseProduct.CostPrice != mProduct.CostPrice) {
                            mBaseProduct.CostPriceDate = System.DateTime.Now;
                        }
                        mBaseProduct.CostPrice = mProduct.CostPrice;
                        mBaseProduct.Save();
                    }
                    // Commits only after every line is inserted, so a failure part way rolls back
                    // the deactivation as well.
                    mTransaction.Commit();
                } catch (Exception ex) {
                    if (mTransaction != null) {
                        mTransaction.Rollback();
                    }
                    SBase.Utils.WriteLog("Error saving recipe " + pRecipe.Name, SBase.Utils.LogType.Error);
                    SBase.Utils.WriteLog(ex, SBase.Utils.LogType.Error);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Finds cached recipes whose version valid at pForDate contains the product.
        /// </summary>
        public static List<SdhProduct> LoadRecipeProductsContainingProduct(int pProductID, DateTime pForDate) {
            if (pForDate == DateTime.MinValue) pForDate = DateTime.Now;
            string mSqlStatement;
            List<SdhProduct> mProducts = null;
            List<int> mProductIDs = [];
            // Passing only the table name makes getAppliedDateString correlate on each row's
            // RecipeID, so every recipe is checked against its own version; DISTINCT returns each
            // recipe once.
            mSqlStatement = "SELECT DISTINCT RecipeID FROM SdlRecipeProductsQty WHERE ProductID=" + SBase.Utils.SQLSetIdStr(pProductID) + " AND IsActive=" + DatabaseHandler.SQLBoolean(true) +
                " AND AppliedDate=" + getAppliedDateString("SdlRecipeProductsQty");
            try {
                using (IDatabase mDatabase = DatabaseHandler.GetDatabaseHandler()) {
                    mDatabase.CreateCommand(mSqlStatement);
                    mDatabase.AddParameter("@Date", DbType.DateTime, pForDate, ParameterDirection.Input);
                    using (DbDataReader mDataReader = mDatabase.ExecuteReader()) {
                        while (mDataReader.Read()) {
                            mProductIDs.Add(mDatabase.SQLGetId(mDataReader, 0));
                        }
                    }
                }
                mProducts = [];
                // Only IDs matching a cached recipe product are returned, in the order the
                // database returned them.
                foreach (int mProduct in mProductIDs) {
                    foreach (SdhProduct mRecipe in SdlCache.Products.Where(a => a.IsRecipe)) {
                        if (mProduct == mRecipe.ProductID) {
                            mProducts.Add(mRecipe);
                        }
                    }
                }
            } catch (Exception mEx) {
                throw new Exception("Could not get Recipe", mEx);
            }
            return mProducts;
        }

        private static string getAppliedDateString(string pTableName, int pRecipeID = -1) {
            if (pRecipeID <= 0) {
                return "(SELECT TOP 1 RD.AppliedDate FROM SdlRecipeProductsQty RD WHERE RD.RecipeID=" + pTableName + ".RecipeID AND RD.AppliedDate<=@Date AND RD.IsActive=" + DatabaseHandler.SQLBoolean(true) + " ORDER BY RD.AppliedDate DESC)";
            } else {
                return "(SELECT TOP 1 RD.AppliedDate FROM SdlRecipeProductsQty RD WHERE RD.RecipeID=" + pRecipeID.ToString() + " AND RD.AppliedDate<=@Date AND RD.IsActive=" + DatabaseHandler.SQLBoolean(true) + " ORDER BY RD.AppliedDate DESC)";
            }
        }

        //SAVE RECIPE DATA WHEN A RECIPE IS SOLD
        public static bool SaveRecipeSalesData(int pTransactionID, int pRecipeID, int pStorageAreaID, decimal pQuantity) {
            // Returns true at once only when all four arguments are zero or negative; any single
            // positive argument lets the save go ahead.
            if (pTransactionID <= 0 && pRecipeID <= 0 && pStorageAreaID <= 0 && pQuantity <= 0) {
                return true;
            }

            // A product that isn't a cached recipe has nothing to break down, which still counts
            // as success.
            if (!IsProductRecipe(pRecipeID)) {
                return true;
            }

            List<int> mProductIDs = GetRecipeProductIDs(pRecipeID, System.DateTime.Now);
            if (mProductIDs.Count <= 0) {
                return true;
            }

            foreach (int mProductID in mProductIDs) {
                // Ingredients missing from the cache are skipped.
                SdhProduct mProduct = SdlCache.Products.Find(delegate (SdhProduct a) { return a.ProductID == mProductID; });
                if (mProduct != null) {
                    // mRecipeQty is the stored quantity, -1 when no row matches; mProductRcpQty is
                    // then turned into units per sold recipe.
                    decimal mRecipeQty = GetRecipeProductQty(pRecipeID, mProductID, System.DateTime.Now);
                    decimal mProductRcpQty = GetRecipeProductQty(pRecipeID, mProductID, System.DateTime.Now);
                    // A stored 250 with SalesQuantity 500 gives 0.5 units. Without a
                    // SalesQuantity, a bulk weight of 250 gives 0.25 and a bulk liquid stored as
                    // 500 gives 0.0005; anything else keeps the raw stored quantity.
                    if (mProduct.SalesQuantity > 0) {
                        mProductRcpQty = (mRecipeQty / mProduct.SalesQuantity);
                    } else {
                        if (mProduct.IsBulkProduct) {
                            if (mProduct.MeasurementTypeID == (int)SdlCache.DBMeasurementType.Weight) {
                                mProductRcpQty = (mRecipeQty / 1000);
                            } else if (mProduct.MeasurementTypeID == (int)SdlCache.DBMeasurementType.Liquid) {
                                mProductRcpQty = (mRecipeQty / 1000000);
                            }
                        }
                    }
                    // The cost lookup gets the ingredient quantity for the whole sale, pQuantity
                    // times the per-recipe units, while the saved row records only the per-recipe
                    // units.
                    decimal mCostPrice = SdhProduct.GetProductCurrentCostPrice(mProduct, (pQuantity * mProductRcpQty), pStorageAreaID);
                    SaveRecipeProductSalesData(pTransactionID, pRecipeID, mProduct.ProductID, mCostPrice, mProductRcpQty);
                }
            }

            return true;
        }

        /// <summary>
        /// Records one ingredient of a sold recipe with its cost price and the selling price found
        /// for it under the transaction's rate. Returns whether the insert changed a row.
        /// </summary>
        public static bool SaveRecipeProductSalesData(int pTransactionID, int pRecipeID, int pProductID, decimal pCostPrice, decimal pQuantity) {
            // As in SaveRecipeSalesData, it returns early only when all three values are zero or
            // negative.
            if (pTransactionID <= 0 && pRecipeID <= 0 && pQuantity <= 0) {
                return true;
            }
            try {
                bool mEffectRows;
                //Purpose to get SellingPrice from SdhTransactionGenrate Class
                Enums.RateTypeConsts mRateType = Enums.RateTypeConsts.perUnit;
                SdhTransactionGenerate mSdhTransactionGenerate = new();
                using (IDatabase mDatabase = DatabaseHandler.GetDatabaseHandler()) {
                    // Column 7 is the custom rate ID of the transaction's reservation, read
                    // through a subquery.
                    string mSqlStmt = "SELECT RateNameID,DateEffective,Adults,Child1,Child2,Child3,ReservationID,(SELECT R.CustomRateID FROM SdReservations R WHERE R.ReservationID=SdTransactions.ReservationID) FROM SdTransactions (NOLOCK) WHERE TransactionID=" + pTransactionID;
                    mDatabase.CreateCommand(mSqlStmt);
                    using (DbDataReader mDataReader = mDatabase.ExecuteReader()) {
                        if (mDataReader.Read()) {
                            // Without a rate name the rate type stays perUnit.
                            if (mDatabase.SQLGetId(mDataReader, 0) > 0) {
                                mRateType = SdhMonthRates.GetRateType(pProductID, mDatabase.SQLGetId(mDataReader, 0), mDatabase.SQLGetDateTime(mDataReader, 1));
                            }
                            // GetInt16 expects smallint guest counts and throws on NULL values.
                            short mAdults = mDataReader.GetInt16(2);
                            short mChild1 = mDataReader.GetInt16(3);
                            short mChild2 = mDataReader.GetInt16(4);
                            short mChild3 = mDataReader.GetInt16(5);

                            // Each branch asks SdhTransactionGenerate to build charges for the
                            // product under that rate type.
                            switch (mRateType) {
                                case Enums.RateTypeConsts.perUnit:
                                    mSdhTransactionGenerate.GetPerUnitPrice(mDatabase.SQLGetId(mDataReader, 0), pProductID, mDatabase.SQLGetDateTime(mDataReader, 1), mDatabase.SQLGetId(mDataReader, 6), mDatabase.SQLGetId(mDataReader, 7));
                                    break;
                                case Enums.RateTypeConsts.perPerson:
                                    mSdhTransactionGenerate.GetPerPersonPrice(mDatabase.SQLGetId(mDataReader, 0), pProductID, mDatabase.SQLGetDateTime(mDataReader, 1), mAdults, mChild1, mChild2, mChild3, false, mDatabase.SQLGetId(mDataReader, 6), mDatabase.SQLGetId(mDataReader, 7));
                                    break;
                                case Enums.RateTypeConsts.Sliding:
                                    mSdhTransactionGenerate.GetSlidingPrice(mDatabase.SQLGetId(mDataReader, 0), pProductID, mDatabase.SQLGetDateTime(mDataReader, 1), mAdults, mChild1, mChild2, mChild3, 0, mDatabase.SQLGetId(mDataReader, 6), mDatabase.SQLGetId(mDataReader, 7));
                                    break;
                            }
                        }
                    }

                    // The first charge for this product supplies the selling price; with no
                    // charges the price saved is 0.
                    SdhTransaction mTransaction = (mSdhTransactionGenerate.mChargeTransactions == null) ? null : mSdhTransactionGenerate.mChargeTransactions.FirstOrDefault(T => T.ProductID == pProductID);
                    int mLinkID = SdlSequence.GetNextValue("SxTransactionRecipeProducts");
                    // VALUES has no column list, so the values must follow the table's column
                    // order: LinkID, TransactionID, RecipeID, ProductID, CostPrice, SellingPrice,
                    // QuantitySold, as named in the copy overload.
                    mSqlStmt = "INSERT INTO SxTransactionRecipeProducts VALUES(" +
                        SBase.Utils.SQLSetIdParm(mLinkID) + "," + SBase.Utils.SQLSetIdParm(pTransactionID) + "," + SBase.Utils.SQLSetIdParm(pRecipeID) + "," + SBase.Utils.SQLSetIdParm(pProductID) + ",@CostPrice,@SellingPrice,@Quantity)";

                    mDatabase.CreateCommand(mSqlStmt);
                    mDatabase.AddParameter("@CostPrice", DbType.Decimal, pCostPrice, ParameterDirection.Input);
                    mDatabase.AddParameter("@SellingPrice", DbType.Decimal, (mTransaction == null) ? 0 : mTransaction.Amount, ParameterDirection.Input);
                    mDatabase.AddParameter("@Quantity", DbType.Decimal, pQuantity, ParameterDirection.Input);
                    mEffectRows = (mDatabase.ExecuteNonQuery() > 0);
                }
                return mEffectRows;
            } catch (Exception mEx) {
                throw new Exception("Error saving recipe breakdown RecipeID -" + pRecipeID, mEx);
            }
        }

        //SAVE TRANSACTION RECIPE DATA
        public static bool SaveRecipeProductSalesData(int pNewTransactionID, int pOldTransactionID) {
            // Copies every recipe breakdown row of pOldTransactionID to pNewTransactionID with new
            // LinkIDs and the same prices and quantities. The result reflects only the last
            // insert, and is false when the old transaction has no rows.
            bool mResult = false;
            try {
                string mSQL = " SELECT RecipeID, ProductID, CostPrice, SellingPrice, QuantitySold FROM SxTransactionRecipeProducts WHERE TransactionID=" + pOldTransactionID;
                using (IDatabase mDatabase = DatabaseHandler.GetDatabaseHandler()) {
                    mDatabase.CreateCommand(mSQL);
                    using (DbDataReader mRecipeRateReader = mDatabase.ExecuteReader()) {
                        while (mRecipeRateReader.Read()) {
                            int mLinkID = SdlSequence.GetNextValue("SxTransactionRecipeProducts");
                            mSQL = "INSERT INTO SxTransactionRecipeProducts (LinkID,TransactionID,RecipeID,ProductID,CostPrice,SellingPrice,QuantitySold) VALUES (" +
                                        mLinkID + "," + pNewTransactionID + "," + mDatabase.SQLGetId(mRecipeRateReader, 0) + "," + mDatabase.SQLGetId(mRecipeRateReader, 1) + ",@CostPrice,@SellingPrice,@Quantity)";

                            mDatabase.CreateCommand(mSQL);
                            mDatabase.AddParameter("@CostPrice", DbType.Decimal, mDatabase.SQLGetDecimal(mRecipeRateReader, 2), ParameterDirection.Input);
                            mDatabase.AddParameter("@SellingPrice", DbType.Decimal, mDatabase.SQLGetDecimal(mRecipeRateReader, 3), ParameterDirection.Input);
                            mDatabase.AddParameter("@Quantity", DbType.Decimal, mDatabase.SQLGetDecimal(mRecipeRateReader, 4), ParameterDirection.Input);
                            mResult = (mDatabase.ExecuteNonQuery() > 0);
                        }
                    }
                }
            } catch (Exception mEx) {
                throw new Exception("Error saving recipe breakdown from transaction edit OldTransactionID=" + pOldTransactionID + ", NewTransactionID=" + pNewTransactionID, mEx);
            }
            return mResult;
        }

    }

}
