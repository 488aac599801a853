/*
 * Lists recipes that can be issued from stock, one row per recipe and storage area, each carrying
 * its stock ingredients with current balances, and then issues chosen lines recipe by recipe.
 * GetRecipesToIssue finds storage areas by matching a recipe product's categories against every
 * terminal's category/storage-printer links. getRecipeProducts flattens nested recipes
 * recursively, converts balances and, for small products, works out portions through
 * getPortionAvailable. StockIssue groups incoming lines by RecipeID, passes each group to
 * IssueStock.StockIssue and, when that succeeds, writes an activity entry through
 * CreateIssueStockActivityLog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace BelraBex
{
    public class IssueStockRecipe
    {
        /// <summary>
        /// Each (storage area, recipe) pair appears at most once, and a pair whose flattened
        /// ingredient list is empty is left out. Any failure, including one deep in the recursion,
        /// comes out as a single wrapping exception.
        /// </summary>
        public static List<StockIssueRecipeDetails> GetRecipesToIssue()
        {
            List<StockIssueRecipeDetails> Result = new List<StockIssueRecipeDetails>();
            try
            {
                // The filtered list is also handed to getRecipeProducts so sub-recipes are
                // resolved from the same set; a sub-recipe flagged NeverIssued therefore adds no
                // ingredients.
                List<Structs.RecipeStruct> Recipes = BelraBex.Recipes.LoadAll(true, DateTime.Now).Where(R => R.NeverIssued == false).ToList();
                foreach (Structs.RecipeStruct Recipe in Recipes)
                {
                    // Set again by each matching printer entry below, so every matching terminal
                    // link is tried in turn.
                    int StorageAreaID = -1;
                    SdhProduct Product = BelraBex.SdlCache.GetProduct(Recipe.RecipeID);
                    foreach (SdhTerminal Terminal in BelraBex.SdlCache.Terminals)
                    {
                        foreach (Structs.CategoryStoragePrinter StoragePrinter in Terminal.CategoryStoragePrinterList)
                        {
                            // A link matches when its CategoryID equals any one of the product's
                            // five category fields.
                            if (StoragePrinter.CategoryID == Product.ProductTypeID || StoragePrinter.CategoryID == Product.CategoryID2 || StoragePrinter.CategoryID == Product.CategoryID3 || StoragePrinter.CategoryID == Product.CategoryID4 || StoragePrinter.CategoryID == Product.CategoryID5)
                            {
                                StorageAreaID = StoragePrinter.StorageAreaID;
                                if (Product.IsRecipe && StorageAreaID > 0)
                                {
                                    // Several terminals can map the same category to the same
                                    // storage area; without this check the recipe would be listed
                                    // once per terminal.
                                    if (!(Result.Any(R => R.StorageAreaID == StorageAreaID && R.RecipeID == Product.ProductID)))
                                    {
                                        StockIssueRecipeDetails Data = new StockIssueRecipeDetails
                                        {
                                            RecipeID = Product.ProductID,
                                            Product = Product,
                                            StorageAreaID = StorageAreaID,
                                            StorageAreaName = SdlCache.GetStorageAreaName(StorageAreaID),
                                            RecipeProducts = getRecipeProducts(Recipes, Recipe, StorageAreaID),
                                            MeasurementTypeID = Product.MeasurementTypeID,
                                            Measurement = SdlCache.GetProductMeasurementString(Product),
                                            CategoryName = SdlCache.GetProductTypeNameFromProductTypeID(Product.ProductTypeID),
                                            SubCategoryName = SdlCache.GetSubCategoryName(Product.SubCategoryID)
                                        };
                                        if (Data.RecipeProducts.Count > 0)
                                        {
                                            Result.Add(Data);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The original exception is kept as the inner exception.
                throw new Exception("Could not load Recipes for Stock Take Issue", ex);
            }
            return Result;
        }
        /// <summary>
        /// One issuable recipe in one storage area, with display names looked up from the cache
        /// when the row is built.
        /// </summary>
        public struct StockIssueRecipeDetails
        {
            public int RecipeID;
            public SdhProduct Product;
            public int StorageAreaID;
            public string StorageAreaName;
            /// <summary>
            /// Flattened ingredient lines; lines that came from sub-recipes carry this recipe's ID,
            /// not the sub-recipe's.
            /// </summary>
            public List<ProductDetailsStruct> RecipeProducts;
            public int MeasurementTypeID;
            public string Measurement;
            public string CategoryName;
            public string SubCategoryName;
        }
        public struct ProductDetailsStruct
        {
            public int RecipeID;
            public decimal QuantityInRecipe;
            public SdhProduct Product;
            /// <summary>
            /// Balance in the storage area after the unit conversion in getRecipeProducts, read
            /// from the master product when the line is a small product.
            /// </summary>
            public decimal ProductBalance;
            public int StorageAreaID;
            /// <summary>
            /// Not set anywhere in this file, so it stays zero in rows built here.
            /// </summary>
            public decimal IssueQuantity;
            public string MasterMeasurement;
            public string Measurement;
            /// <summary>
            /// Filled only for small products; zero for every other line.
            /// </summary>
            public decimal PortionsAvailable;
        }
        /// <summary>
        /// Recurses into ingredients that are themselves recipes and returns only stock or
        /// small-product lines. Inactive products, small products with no master, and products
        /// where neither the product nor its large product is issuable are dropped.
        /// </summary>
        private static List<ProductDetailsStruct> getRecipeProducts(List<Structs.RecipeStruct> pRecipes, Structs.RecipeStruct pRecipe, int pStorageAreaID)
        {
            List<ProductDetailsStruct> Result = new List<ProductDetailsStruct>();
            // A recipe with no positive ID or no product list contributes an empty list.
            if (pRecipe.RecipeID <= 0 || pRecipe.Products == null) { return new List<ProductDetailsStruct>(); }
            foreach (Structs.RecipeProductDetails RecipeProduct in pRecipe.Products)
            {
                SdhProduct Product = SdlCache.GetProduct(RecipeProduct.ProductId);
                SdhProduct LargeProduct = null;
                if (Product.IsActive)
                {
                    if (!Product.IsSmallProduct || Product.MasterProductID > 0)
                    {
                        if (Product.IsRecipe)
                        {
                            Structs.RecipeStruct ChildRecipe = pRecipes.Where(R => R.NeverIssued == false).FirstOrDefault(R => R.RecipeID == Product.ProductID);
                            List<ProductDetailsStruct> ChildRecipeData = getRecipeProducts(pRecipes, ChildRecipe, pStorageAreaID);
                            // ProductDetailsStruct is a struct, so the list indexer hands back a
                            // copy; the edited copy must be written back or the relabel to the
                            // parent recipe is lost.
                            for (int i = 0; i < ChildRecipeData.Count; i++)
                            {
                                ProductDetailsStruct R = ChildRecipeData[i];
                                R.RecipeID = pRecipe.RecipeID;
                                ChildRecipeData[i] = R;
                            }
                            Result.AddRange(ChildRecipeData);
                        }
                        else if (Product.IsStockItem || Product.IsSmallProduct)
                        {
                            // The large product is looked up only so the NeverIssued check below
                            // can accept a line whose large product is still issuable.
                            if (Product.SmallUnitsProductID > 0) { LargeProduct = BelraBex.SdlCache.GetProduct(Product.SmallUnitsProductID); }
                            if (!Product.NeverIssued || (LargeProduct != null && !LargeProduct.NeverIssued))
                            {
                                decimal Balance = 0;
                                SdhProduct ProductToCheck = null;
                                // A small product's balance is read from its master product, in
                                // the storage area this row is built for.
                                if (Product.IsSmallProduct) { ProductToCheck = BelraBex.SdlCache.GetProduct(Product.MasterProductID); }
                                else { ProductToCheck = BelraBex.SdlCache.GetProduct(Product.ProductID); }
                                Balance = SdhProducts.GetCurrentBalanceInStorageArea(ProductToCheck.ProductID, pStorageAreaID);
                                // Bulk balances are scaled down by measurement type: type 1
                                // divides by 1000 and type 2 by 1,000,000, so a type 1 balance of
                                // 2500 becomes 2.5; other types stay as read.
                                if (ProductToCheck.IsBulkProduct)
                                {
										if(ProductToCheck.MeasurementTypeID == 1) { Balance = Balance / 1000; }
										else if(ProductToCheck.MeasurementTypeID == 2) { Balance = Balance / 1000000; }
                                }
                                else if (ProductToCheck.MeasurementTypeID == 2 || ProductToCheck.MeasurementTypeID == 1)
                                {
                                    // Non-bulk type 1 or 2 balances are divided by SalesQuantity,
                                    // using 1 when it is zero or less; a balance of 12 with
                                    // SalesQuantity 6 gives 2.
                                    Balance = Balance / (ProductToCheck.SalesQuantity > 0 ? ProductToCheck.SalesQuantity : 1);
                                }
                                decimal QuantityInRecipe = RecipeProduct.Units;
                                // MasterMeasurement comes from the master product for small
                                // products, so it describes the same unit as ProductBalance.
                                ProductDetailsStruct ProdData = new ProductDetailsStruct
                                {
                                    RecipeID = pRecipe.RecipeID,
                                    QuantityInRecipe = QuantityInRecipe,
                                    Product = Product,
                                    ProductBalance = Balance,
                                    StorageAreaID = pStorageAreaID,
                                    MasterMeasurement = (Product.IsSmallProduct ? SdlCache.GetProductMeasurementString(Product.MasterProductID) : SdlCache.GetProductMeasurementString(Product)),
                                    Measurement = SdlCache.GetProductMeasurementString(Product),
                                    PortionsAvailable = (Product.IsSmallProduct ? getPortionAvailable(Product, Balance) : 0)
                                };
                                Result.Add(ProdData);
                            }
                        }
                    }
                }
            }
            return Result;
        }
        /// <summary>
        /// Reverses the scaling done in getRecipeProducts to express the master's balance in this
        /// small product's units. Bulk master, type 1: 2.5 × 1000 / SalesQuantity 250 = 10
        /// portions. Non-bulk master: 2 × master SalesQuantity 6 / small SalesQuantity 1 = 12. A
        /// bulk master of another measurement type, or a product that is not small, gives 0.
        /// </summary>
        private static decimal getPortionAvailable(SdhProduct pProduct, decimal pProductBalance)
        {
            decimal PortionsAvailable = 0;
            if (pProduct.IsSmallProduct)
            {
                SdhProduct LargeProduct = BelraBex.SdlCache.GetProduct(pProduct.MasterProductID);
                if (LargeProduct.IsBulkProduct)
                {
						if(LargeProduct.MeasurementTypeID == 1) { PortionsAvailable = (pProductBalance * 1000) / pProduct.SalesQuantity; }
						else if (LargeProduct.MeasurementTypeID == 2) { PortionsAvailable = (pProductBalance * 1000000) / pProduct.SalesQuantity; }
                }
                else
                {
                    PortionsAvailable = (pProductBalance * LargeProduct.SalesQuantity) / pProduct.SalesQuantity;
                }
            }
            return PortionsAvailable;
        }
        /// <summary>
        /// Returns false, before anything is issued, when any line has a RecipeID of zero or less;
        /// otherwise it returns true whatever each per-recipe issue reports.
        /// </summary>
        public static bool StockIssue(int pUserID, IssueStock.StockIssueListData pIssueStockDetails, int pActiveUserID, string pReason)
        {
            List<int> AllRecipeIDs = pIssueStockDetails.Stock.Select(c => c.RecipeID).Distinct().ToList();
            if (AllRecipeIDs.Any(R => R <= 0)) { return false; }
            foreach (int recipeId in AllRecipeIDs)
            {
                // The name written to the log is taken from GetProductTypeNameFromProductID using
                // the recipe ID.
                string RecipeName = SdlCache.GetProductTypeNameFromProductID(recipeId);
                List<Structs.IssueStockStruct> ProductStock = pIssueStockDetails.Stock.Where(P => P.RecipeID == recipeId).ToList();
                bool Result = IssueStock.StockIssue(pUserID, ProductStock, pActiveUserID, pReason, true);
                if (Result)
                {
                    // The whole NoStock list is written into the log entry of each recipe that
                    // issued successfully.
                    CreateIssueStockActivityLog(pUserID, pActiveUserID, RecipeName, pReason, pIssueStockDetails.NoStock);
                }
            }
            return true;
        }
        /// <summary>
        /// Always returns true. The text names the issuing user, the recipe and the reason, then,
        /// when the list has items, a comma-separated list of excluded product names.
        /// </summary>
        public static bool CreateIssueStockActivityLog(int pUserID, int pActiveUserID, string pRecipeName, string pReason, List<Structs.IssueStockStruct> pNoStockToIssueProds)
        {
            string User = BelraBex.SdlCache.GetUserFirstLastName(pUserID);
            StringBuilder LogString = new StringBuilder("User issued the following recipe, ").Append("'" + pRecipeName + "'").Append(" to " + User).Append(", Reason: " + "'" + pReason + "'");
            if(pNoStockToIssueProds != null && pNoStockToIssueProds.Count > 0)
            {
                LogString.AppendLine().Append("The following products were excluded from the issue due to insufficient stock:").AppendLine();
                foreach(Structs.IssueStockStruct Item in pNoStockToIssueProds)
                {
                    LogString.Append(SdhProducts.GetProductName(Item.ProductID));
                    // The separator is left out whenever an item's ProductID equals that of the
                    // last item in the list, which normally means only after the final name.
                    if(pNoStockToIssueProds[pNoStockToIssueProds.Count - 1].ProductID != Item.ProductID)
                    {
                        LogString.Append(", ");
                    }
                }
            }
            BelraBex.SdlActivityLog.AddActivity(LogString.ToString(), Enums.ActivityCategory.Stock, -1, pActiveUserID);
            return true;
        }
    }
}
