/*
 * Builds display data for a recipe tree: one node per recipe, with a label showing its cost, the
 * recipe's details, and a child entry for each product it uses. All recipes are loaded first.
 * Their products are then fetched in one call for all recipe IDs and grouped per recipe in memory.
 * Each child label is built from the cached product's name, measurement type and sales quantity,
 * and quantities of 1000 ml or grams and up are shown as litres or kilograms. Any failure is
 * rethrown wrapped, so callers get nested exceptions rather than a partial tree.
 */
using static BelraBex.Enums;
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using static BelraBex.Structs;
using BelraBex;

namespace BelraBex
{
    public class RecipeNodes
    {
        /// <summary>
        /// One recipe in the tree. Label is the display text, Data is the recipe with its product
        /// list, and Children holds the formatted product entries.
        /// </summary>
        public struct RecipeNode
        {
            public string Label;

            public RecipeStruct Data;

            public List<ProductNodeInfo> Children;
        }

        /// <summary>
        /// One product line under a recipe. Name holds the full formatted label, not just the
        /// product name.
        /// </summary>
        public struct ProductNodeInfo
        {
            public int ProductID;

            public string Name;

            public int ProductTypeID;

            public decimal Qty;

            public decimal Units;

            public decimal CostPrice;

            public DateTime CostPriceDate;

            public int MeasurementTypeID;

            public bool IsRecipe;
        }

        public static List<RecipeNode> GetRecipeTreeView()
        {
            List<RecipeNode> nodes = new List<RecipeNode>();
            try
            {
                List<WebRecipeStruct> recipes = Recipes.LoadAllWebRecipes(true, DateTime.Now);
                List<int> recipeIDs = new List<int>();
                recipes.ForEach(delegate(WebRecipeStruct R)
                {
                    recipeIDs.Add(R.RecipeID);
                });

                // One query returns the products of all recipes; they are split per recipe below
                // instead of being queried recipe by recipe.
                List<global::BelraBex.Structs.RecipeProductDetails> products = Recipes.GetRecipeProducts(-1, DateTime.Now, recipeIDs);

                foreach (var R in recipes)
                {
                    // A null product list is treated as empty, which gives every recipe an empty
                    // Children list.
                    List<global::BelraBex.Structs.RecipeProductDetails> productsInRecipe = (products == null ? new List<global::BelraBex.Structs.RecipeProductDetails>() : products.FindAll(delegate(global::BelraBex.Structs.RecipeProductDetails RP)
                    {
                        return RP.RecipeId == R.RecipeID;
                    }));

                    RecipeNode recipeNode = new RecipeNode();
                    // Cost is formatted with the venue currency symbol inside the format string,
                    // e.g. "Soup (Cost: $ 12.50) ". The cost date and a "*" are added only when
                    // the date is later than the SQL Server minimum datetime, so unset dates are
                    // left off.
                    recipeNode.Label = R.Name + " (Cost: " + R.CostPrice.ToString(GarletorCache.ActiveVenue.CurrencySymbol + " 0.00") + ") " + ((R.CostPriceDate > SqlDateTime.MinValue.Value) ? (R.CostPriceDate.ToString("dd/MM/yyyy HH:mm") + "*") : "");
                    recipeNode.Data = getRecipeNode(R, productsInRecipe); //  recipe detail node
                    if (productsInRecipe.Count > 0)
                    {
                        recipeNode.Children = getProductNodes(productsInRecipe); //  product detail nodes
                    }
                    else
                    {
                        recipeNode.Children = new List<ProductNodeInfo>();
                    }                    
                    nodes.Add(recipeNode);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not get Recipe Treeview Data", ex);
            }

            return nodes;
        }

        private static RecipeStruct getRecipeNode(WebRecipeStruct pRecipe, List<global::BelraBex.Structs.RecipeProductDetails> pProducts)
        {
            global::BelraBex.Structs.RecipeStruct recipe = new global::BelraBex.Structs.RecipeStruct();
            try
            {
                recipe.RecipeID = pRecipe.RecipeID;
                recipe.Name = pRecipe.Name;
                recipe.CostPrice = pRecipe.CostPrice;
                // A null argument becomes an empty list, so Products is always a list.
                recipe.Products = (pProducts == null ? new List<global::BelraBex.Structs.RecipeProductDetails>() : pProducts);
                recipe.CostPriceDate = pRecipe.CostPriceDate;
                recipe.ProductTypeID = pRecipe.ProductTypeID;
            }
            catch (Exception ex)
            {
                throw new Exception("Could not get Recipe Node Data", ex);
            }

            return recipe;
        }

        private static List<ProductNodeInfo> getProductNodes(List<Structs.RecipeProductDetails> pProducts)
        {
            List<ProductNodeInfo> nodes = new List<ProductNodeInfo>();
            try
            {
                foreach (var product in pProducts)
                {
                    ProductNodeInfo node = new ProductNodeInfo();
                    // The label's name, measurement type, recipe flag and sales quantity come from
                    // the cached product, while the values stored on the node come from the recipe
                    // line.
                    SdhProduct item = GarletorCache.GetProduct(product.ProductId);
                    decimal actualQty = product.Qty;
                    decimal displayQty = actualQty;
                    string measurement = "";
                    // Qty is in ml or grams; 1000 and above is shown in litres or kilograms, so
                    // 1500 becomes 1.5 litre and 250 stays 250 ml. Other measurement types keep
                    // the raw quantity with no unit text.
                    if (item.MeasurementTypeID == (int)MeasurementTypes.Volume)
                    {
                        if (displayQty < 1000)
                        {
                            measurement = "ml";
                        }
                        else if (displayQty >= 1000)
                        {
                            displayQty = actualQty / 1000;
                            measurement = "litre";
                        }
                    }
                    else if (item.MeasurementTypeID == (int)MeasurementTypes.Weight)
                    {
                        if (displayQty < 1000)
                        {
                            measurement = "gram";
                        }
                        else if (displayQty >= 1000)
                        {
                            displayQty = actualQty / 1000;
                            measurement = "kg";
                        }
                    }
                    // The label is left open after the quantity; each switch branch closes the
                    // parenthesis.
                    string label = ((string.IsNullOrEmpty(item.Name) ? "" : item.Name) + (item.IsRecipe ? " (Recipe)" : "") + " (" + displayQty.ToString("0.##"));
                    MeasurementTypes mt = (MeasurementTypes)item.MeasurementTypeID;
                    try
                    {
                        switch (mt)
                        {
                            case MeasurementTypes.Volume:
                                // Whether the label says Unit or Units depends on the quantity
                                // divided by the product's sales quantity. When no sales quantity
                                // is set, it divides by 1000 for volume and by 1000000 for weight.
                                // Example: qty 1500 with sales quantity 750 and 2 units gives
                                // "Wine (1.5 litre - 2 Units)".
                                label = (item.SalesQuantity > 0 ? label + " " + measurement + " - " + product.Units.ToString("0.##") + (actualQty / item.SalesQuantity > 1 ? " Units)" : " Unit)")
                                    : label + " " + measurement + " - " + product.Units.ToString("0.##") + (actualQty / 1000 > 1 ? " Units)" : " Unit)"));
                                break;

                            case MeasurementTypes.Weight:
                                label = (item.SalesQuantity > 0 ? label + " " + measurement + " - " + product.Units.ToString("0.##") + (actualQty / item.SalesQuantity > 1 ? " Units)" : " Unit)")
                                    : label + " " + measurement + " - " + product.Units.ToString("0.##") + (actualQty / 1000000 > 1 ? " Units)" : " Unit)"));
                                break;

                            default:
                                // Products that are neither volume nor weight show no unit count,
                                // only the word chosen from the raw quantity.
                                label = label + " - " + (actualQty > 1 ? " Units)" : " Unit)");
                                break;
                        }

                        // Line cost is the unit cost times the number of units, so 4.50 with 2
                        // units shows 9.00.
                        string prodCost = " (Cost: " + (product.CostPrice * product.Units).ToString(GarletorCache.ActiveVenue.CurrencySymbol + " 0.00") + ")";
                        label = label + prodCost;
                        node.Name = label;
                        node.ProductID = product.ProductId;
                        node.CostPrice = product.CostPrice;
                        node.Qty = product.Qty;
                        node.Units = product.Units;
                        node.MeasurementTypeID = (int)mt;
                        node.IsRecipe = product.IsRecipe;
                        nodes.Add(node);
                    }
                    catch (Exception ex)
                    {
                        // Errors while formatting or adding the node are wrapped here and again by
                        // the outer catch, giving two levels of wrapping.
                        throw new Exception("Could not load all recipes", ex);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not get Product Node Data", ex);
            }

            return nodes;
        }
    }
}
