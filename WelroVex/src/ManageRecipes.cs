/*
 * Runs a Windows Forms dialog for building recipes out of products and costing them. The left tree
 * lists the products that may be used, and the right tree lists recipes as root nodes with their
 * ingredient lines as children. Each root's Tag holds a RecipeStruct and each child's Tag a
 * RecipeProductDetails; these Tags, not the node texts, are what saveRecipes sends to
 * SdlDB.DBServer. Adding, removing and re-costing edit the Tags and rebuild the display text, and
 * mChangesMade records unsaved work for the close prompt. Both search boxes rebuild their tree
 * from snapshot lists, so any code that replaces or drops a recipe node must also update
 * mRecipesTreeViewOriginal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlTypes;
using SharedUtils;
using JalvaVel;
using BelraBex;
using static BelraBex.Enums;
using static BelraBex.Structs;
using MessageBox = System.Windows.Forms.MessageBox;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    /// <summary>
    /// Form derived from FormTemplate. Its working state lives in the fields below and in the Tags
    /// of the two tree views.
    /// </summary>
    public class ManageRecipes : FormTemplate
    {
        #region Fields

        /// <summary>
        /// Month rate set loaded by doRecipePricing before its loop, then edited and saved by
        /// SaveRecipeCostToMonthRate. It stays null until doRecipePricing runs, and
        /// SaveRecipeCostToMonthRate returns early while it is null.
        /// </summary>
        private SdhMonthRates mMonthRates;
        /// <summary>
        /// Snapshot of the product nodes taken in the constructor. SearchBox_TextChanged rebuilds
        /// ProductsTreeView from clones of these nodes on every change of the search text.
        /// </summary>
        private readonly List<TreeNode> mProductsTreeViewOriginal;
        /// <summary>
        /// Snapshot of the recipe root nodes. RecipesSearchBox_TextChanged puts these same node
        /// objects back into RecipeTreeView, so every method that replaces, removes or reloads a
        /// recipe node updates this list too. Otherwise clearing the search would bring back a
        /// stale or deleted node.
        /// </summary>
        private readonly List<TreeNode> mRecipesTreeViewOriginal;
        /// <summary>
        /// Recipes as returned by LoadRecipes. doRecipePricing, calculateTotalPrice and
        /// getRecipeCostPrice walk this list, not the tree, to find a recipe's products.
        /// </summary>
        private List<RecipeStruct> mRecipes = new List<RecipeStruct>();
        /// <summary>
        /// Set by AddButton_Click and RemoveButton_Click. It is cleared only after saveRecipes
        /// finishes without an exception, and CloseButton_Click asks for confirmation while it is
        /// true.
        /// </summary>
        private bool mChangesMade = false;
        /// <summary>
        /// While true, QtyTextBox_TextChanged returns at once, so quantity text written by code
        /// does not trigger a cost price lookup.
        /// </summary>
        private bool mIgnore;

        #endregion

        #region Constructor

        /// <summary>
        /// Order matters here: both trees must be filled before their root nodes are copied into
        /// the snapshot lists that the search boxes rebuild from.
        /// </summary>
        public ManageRecipes()
        {
            InitializeComponent();
            mProductsTreeViewOriginal = new List<TreeNode>();
            mRecipesTreeViewOriginal = new List<TreeNode>();
            // loadRecipes fills RecipeTreeView and sets the quantity to 1, then loadProducts fills
            // ProductsTreeView from the product cache.
            loadRecipes();
            loadProducts();

            // Only root nodes are copied. Ingredient children stay attached to their parent nodes
            // and so come back with them when the recipe search restores the snapshot.
            foreach (TreeNode recipeNode in RecipeTreeView.Nodes)
                mRecipesTreeViewOriginal.Add(recipeNode);
            foreach (TreeNode productNode in ProductsTreeView.Nodes)
                mProductsTreeViewOriginal.Add(productNode);
            // No recipe is selected yet, so the buttons that act on a selected root start
            // disabled. RecipeTreeView_AfterSelect enables them again for a level 0 selection.
            ReCalcCostButton.Enabled = RemoveRecipeButton.Enabled = false;
            // Both boxes accept only digits, commas and dots. Their length limit is the UI column
            // length that SdlCache reports for the Quantity and CostPrice columns.
            FennolioValidateText.initialise(QtyTextBox, SdlCache.UIColumnLength("SdlRecipeProductsQty", "Quantity"), "0-9,.", true);
            FennolioValidateText.initialise(CostPriceTextBox, SdlCache.UIColumnLength("SdlRecipeProductsQty", "CostPrice"), "0-9,.", true);

            // QtyLabel stays empty until a product is selected, and QtyTextBox_TextChanged returns
            // while it is empty. Typing a quantity before choosing a product therefore does not
            // look up a cost.
            mIgnore = true;
            QtyLabel.Text = "";
            SizeLabel.Text = "";
            mIgnore = false;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Validates the inputs for AddButton_Click, showing a message and returning false at the
        /// first check that fails. In order: a product and a recipe are selected, the product is
        /// not that recipe, a quantity is entered and parses, the recipe selection is a root, the
        /// product is not restricted to smaller units, and it is not a recipe that already contains
        /// a recipe.
        /// </summary>
        public bool mayAdd()
        {
            if (ProductsTreeView.SelectedNode == null)
            {
                MessageBox.Show("Please select the product first !", "Semper", MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                return false;
            }
            if (RecipeTreeView.SelectedNode == null)
            {
                MessageBox.Show("Please select a recipe to transfer to first !", "Semper", MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                return false;
            }
            int productId = (int) ProductsTreeView.SelectedNode.Tag;
            // When an ingredient line is selected, its parent recipe is used, so the self-add
            // check also works from a child selection. The level check further down still rejects
            // that case.
            RecipeStruct recipeInfo = (RecipeStruct) (RecipeTreeView.SelectedNode.Parent ?? RecipeTreeView.SelectedNode).Tag;
            if (productId == recipeInfo.RecipeID)
            {
                MessageBox.Show("Can not add a recipe into itself !", "Semper", MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                return false;
            }
            if (String.IsNullOrEmpty(QtyTextBox.Text))
            {
                MessageBox.Show("Please enter an amount first !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                QtyTextBox.Focus();
                return false;
            }
            // mIgnore is raised around the validator calls so that QtyTextBox_TextChanged returns
            // at once if the text changes during validation.
            mIgnore = true;
            bool isOk = false;
            // Products measured in units must take a whole number; all other measurement types
            // accept decimals.
            if (SdlCache.GetProduct((int)ProductsTreeView.SelectedNode.Tag).MeasurementTypeID == (int)MeasurementTypes.Unit)
            {
                FennolioValidate.mFennolioValidate.IsInteger(QtyTextBox, ref isOk);
            }
            else
            {
                FennolioValidate.mFennolioValidate.IsDouble(QtyTextBox, ref isOk);
            }
            mIgnore = false;
            // isOk stays false unless the validator sets it, so any parse failure ends here, with
            // the text selected for correction.
            if (!isOk)
            {
                MessageBox.Show("Please enter a whole number if the measurement is units !", "Semper",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                QtyTextBox.Focus();
                QtyTextBox.SelectAll();
                return false;
            }
            if (RecipeTreeView.SelectedNode.Level != 0)
            {
                MessageBox.Show("Please select a recipe to transfer to first !", "Semper", MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                return false;
            }
            // Products flagged as only sold in smaller units are blocked here, even though
            // loadProducts may list them when they are themselves smaller units.
            if (SdlCache.GetProduct((int)ProductsTreeView.SelectedNode.Tag).OnlySoldSmallerUnits)
            {
                MessageBox.Show("Products that are set up as \"Must Be Sold As Smaller Units\"\n" +
                                " cannot be added to a recipe !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            // Limits nesting: a recipe whose own ingredient list already contains a recipe cannot
            // be added into another recipe.
            if (productContainsRecipe((int) ProductsTreeView.SelectedNode.Tag))
            {
                MessageBox.Show("Recipes that already contain a recipe may not be added to a recipe !", "Semper",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Removal works only on ingredient lines, which sit at level 1 under a recipe root. Recipe
        /// roots are removed by RemoveRecipeButton_Click instead.
        /// </summary>
        public bool mayRemove()
        {
            if (RecipeTreeView.SelectedNode == null)
            {
                MessageBox.Show("Please select a recipe first !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            if (RecipeTreeView.SelectedNode.Level != 1)
            {
                MessageBox.Show("Please select a product to remove first !", "Semper", MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        #endregion

        #region Private Methods

        #region DB Related Operation

        /// <summary>
        /// Reloads every recipe from the database, passing true and the current time to
        /// LoadRecipes, and rebuilds RecipeTreeView from scratch. It does not touch
        /// mRecipesTreeViewOriginal, so callers refresh that snapshot afterwards.
        /// </summary>
        private void loadRecipes()
        {
            mRecipes = SdlDB.DBServer.LoadRecipes(true, DateTime.Now);
            RecipeTreeView.Nodes.Clear();
            foreach (RecipeStruct recipe in mRecipes)
            {
                TreeNode recipeTreeNode = getRecipeNode(recipe);
                RecipeTreeView.Nodes.Add(recipeTreeNode);
                // Ingredient child nodes are built only for recipes that have products; empty
                // recipes appear as bare roots.
                if (recipe.Products.Count>0)
                    recipeTreeNode.Nodes.AddRange(getProductNodes(recipe.Products));
            }
            // Resets the quantity box to its default of 1 after the reload.
            QtyTextBox.Text = "1";
        }

        /// <summary>
        /// Refreshes one recipe root from the database after its product form closes. It acts only
        /// while the selected root still carries pRecipeID. The root is replaced at the same index
        /// by a rebuilt node, or removed when LoadRecipe returns a RecipeID of 0 or less.
        /// mRecipesTreeViewOriginal gets the same replacement or removal, so the recipe search
        /// shows the current node.
        /// </summary>
        private void updateRecipeNode(int pRecipeID)
        {
            if (((RecipeStruct)RecipeTreeView.SelectedNode.Tag).RecipeID == pRecipeID)
            {
                var recipe = SdlDB.DBServer.LoadRecipe(pRecipeID, DateTime.Now);
                if (recipe.RecipeID > 0)
                {
                    TreeNode recipeNode = getRecipeNode(recipe);
                    recipeNode.Nodes.AddRange(getProductNodes(recipe.Products));
                    int index = RecipeTreeView.SelectedNode.Index;
                    RecipeTreeView.Nodes[index].Remove();
                    // Inserting at the old index keeps the recipe in the same place in the list.
                    RecipeTreeView.Nodes.Insert(index, recipeNode);
                    var originalNode = mRecipesTreeViewOriginal.FirstOrDefault(A => ((RecipeStruct)A.Tag).RecipeID == ((RecipeStruct)recipeNode.Tag).RecipeID);
                    if (originalNode != null && originalNode.Tag != null)
                    {
                        mRecipesTreeViewOriginal.Remove(originalNode);
                    }
                    mRecipesTreeViewOriginal.Add(recipeNode);
                }
                else
                {
                    int index = RecipeTreeView.SelectedNode.Index;
                    RecipeTreeView.Nodes[index].Remove();
                    var originalNode = mRecipesTreeViewOriginal.FirstOrDefault(A => ((RecipeStruct)A.Tag).RecipeID == pRecipeID);
                    if (originalNode != null && originalNode.Tag != null)
                    {
                        mRecipesTreeViewOriginal.Remove(originalNode);
                    }
                }
            }

            QtyTextBox.Text = "1";
        }

        /// <summary>
        /// Builds a root node. Its text is the name, then the cost formatted with the venue
        /// currency symbol and two decimals, then the CostPriceDate followed by an asterisk when
        /// that date is later than SqlDateTime.MinValue. The asterisk matches the "* Cost price
        /// changed date" legend on the form. For a cost of 12.5 the middle part reads "(Cost:
        /// &lt;symbol&gt; 12.50)".
        /// </summary>
        private TreeNode getRecipeNode(RecipeStruct pRecipe)
        {
            string textTreeviewNode = pRecipe.Name
                + " (Cost: "
                + pRecipe.CostPrice.ToString(SdlCache.ActiveVenueCurrencySymbol + " 0.00")
                + ") "
                + (pRecipe.CostPriceDate > SqlDateTime.MinValue ? pRecipe.CostPriceDate.ToString("dd/MM/yyyy HH:mm") + "*" : "");
            var newNode = new TreeNode(textTreeviewNode);
            // The Tag gets a new RecipeStruct with these six members taken from pRecipe; any other
            // members keep their defaults. Products is assigned the same list reference as
            // pRecipe.Products.
            var recipeStruct = new RecipeStruct
            {
                Name = pRecipe.Name,
                RecipeID = pRecipe.RecipeID,
                CostPrice = pRecipe.CostPrice,
                Products = pRecipe.Products,
                CostPriceDate = pRecipe.CostPriceDate,
                ProductTypeID = pRecipe.ProductTypeID
            };
            newNode.Tag = recipeStruct;
            return newNode;
        }

        /// <summary>
        /// Builds one ingredient child node for each RecipeProductDetails. The text is the name, an
        /// optional " (Recipe)", the scaled quantity with its unit name, the unit count and the
        /// line cost. Any failure while formatting a product is rethrown as "Could not load all
        /// recipes", so one bad product stops the whole tree load.
        /// </summary>
        private TreeNode[] getProductNodes(List<RecipeProductDetails> pProducts)
        {
            List<TreeNode> productNodes = new List<TreeNode>();
            foreach (var productInfo in pProducts)
            {
                SdhProduct product = SdlCache.GetProduct(productInfo.ProductId);
                decimal enteredQuantity = productInfo.Qty;
                decimal quantity = enteredQuantity;
                string ml = "";
                // Quantities of 1000 or more are shown in the larger unit: a volume of 1500
                // becomes 1.5 litre, while 750 stays 750 ml. Weight follows the same rule with
                // gram and kg.
                if (product.MeasurementTypeID == (int)MeasurementTypes.Volume)
                {
                    if (quantity < 1000)
                    {
                        ml = "ml";
                    }
                    else if (quantity >= 1000)
                    {
                        quantity = enteredQuantity / 1000;
                        ml = "litre";
                    }
                }
                else if (product.MeasurementTypeID == (int)MeasurementTypes.Weight)
                {
                    if (quantity < 1000)
                    {
                        ml = "gram";
                    }
                    else if (quantity >= 1000)
                    {
                        quantity = enteredQuantity / 1000;
                        ml = "kg";
                    }
                }
                string productQuantityString = product.Name + (product.IsRecipe ? " (Recipe)" : "")
                                               + " (" + quantity.ToString("0.##");
                // The switch below uses the measurement type returned by
                // GetProductMeasurementType, not the MeasurementTypeID checked above. The unit
                // name is only appended in the Millilitre and Gram cases.
                var productMeasurementType = SdlCache.GetProductMeasurementType(productInfo.ProductId);
                try
                {
                    switch (productMeasurementType)
                    {
                        case MeasurementTypes.Millilitre:
                            {
                                // Singular or plural depends on the entered quantity divided by
                                // the product's sales quantity. For example, 1500 against a sales
                                // quantity of 750 gives 2, so "Units)". Without a sales quantity
                                // the entered quantity is divided by 1000 instead. The number
                                // printed is always productInfo.Units.
                                if (product.SalesQuantity > decimal.Zero)
                                {
                                    productQuantityString += " " + ml + " - " + productInfo.Units.ToString("0.##") + ((enteredQuantity / product.SalesQuantity > 1) ? " Units)" : " Unit)");
                                }
                                else
                                {
                                    productQuantityString += " " + ml + " - " + productInfo.Units.ToString("0.##") + ((enteredQuantity / 1000) > 1 ? " Units)" : " Unit)");
                                }
                            }
                            break;
                        case MeasurementTypes.Gram:
                            {
                                if (product.SalesQuantity > 0.00m)
                                {
                                    productQuantityString += " " + ml + " - " + productInfo.Units.ToString("0.##") + ((enteredQuantity / product.SalesQuantity) > 1 ? " Units)" : " Unit)");
                                }
                                else
                                {
                                    // Without a sales quantity, the gram case divides by 1000000
                                    // rather than 1000 before deciding between "Unit" and "Units".
                                    productQuantityString += " " + ml + " - " + productInfo.Units.ToString("0.##") + ((enteredQuantity / 1000000) > 1 ? " Units)" : " Unit)");
                                }
                            }
                            break;
                        default:
                            // Other types print no unit count, only "Unit)" or "Units)" depending
                            // on whether the entered quantity is above 1.
                            productQuantityString += " - " + (enteredQuantity > decimal.One ? " Units)" : " Unit)");
                            break;
                    }
                    // The line cost is the stored cost price times the unit count; a cost price of
                    // 8 with 2 units shows 16.00.
                    string costPriceText = " (Cost: " + (productInfo.CostPrice * productInfo.Units).ToString(SdlCache.ActiveVenueCurrencySymbol + " 0.00") + ")";
                    productQuantityString += costPriceText;
                    // The new Tag stores the measurement type from GetProductMeasurementType, not
                    // the MeasurementTypeID held in the cached product.
                    var productNode = new TreeNode(productQuantityString)
                    {
                        Tag = new RecipeProductDetails()
                        {
                            ProductId = productInfo.ProductId,
                            CostPrice = productInfo.CostPrice,
                            Qty = productInfo.Qty,
                            Units = productInfo.Units,
                            MeasurementTypeId = (int) productMeasurementType,
                            IsRecipe = productInfo.IsRecipe
                        }
                    };
                    productNodes.Add(productNode);
                }
                catch (Exception ex)
                {
                    throw new Exception("Could not load all recipes", ex);
                }
            }
            return productNodes.ToArray();
        }

        /// <summary>
        /// Recomputes the cost of every loaded recipe with calculateTotalPrice and rewrites each
        /// matching root's text as name plus cost, without the date marker that getRecipeNode adds.
        /// With pSave, it also writes each cost to the recipe record and to the month rates, then
        /// confirms with a message. The tree is sorted at the end in both cases.
        /// </summary>
        private void doRecipePricing(bool pSave)
        {
            FennolioWaitDiag wd = null;
            if (pSave)
                wd = new FennolioWaitDiag("Saving Recipe Costing...","Recipe");
            // The month rates must be loaded before the loop, because SaveRecipeCostToMonthRate
            // edits mMonthRates once for each recipe.
            mMonthRates = SdlDB.DBServer.LoadAllMonthRates1(DateTime.Now.Month, DateTime.Now.Year, SdlCache.ActiveVenueDefaultRateNameID);
            foreach (RecipeStruct recipe in mRecipes)
            {
                foreach (TreeNode treenode in RecipeTreeView.Nodes)
                {
                    if (recipe.RecipeID == ((RecipeStruct)treenode.Tag).RecipeID)
                    {
                        var totalCost = calculateTotalPrice(recipe.RecipeID);
                        treenode.Text = SdlCache.GetProductName(recipe.RecipeID) + " (Cost: " + totalCost.ToString(SdlCache.ActiveVenueCurrencySymbol + " 0.00") + ")";
                        if (pSave)
                        {
                            SdlDB.DBServer.UpdateRecipeCost(recipe.RecipeID, totalCost);
                            SaveRecipeCostToMonthRate(recipe.RecipeID, totalCost);
                        }
                        // Stops at the first root node with this RecipeID.
                        break;
                    }
                }
            }
            if (pSave)
            {
                wd.kill();
                MessageBox.Show(this, "Recipe costs successfully saved !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            RecipeTreeView.Sort();
        }

        /// <summary>
        /// Writes a recipe cost into the default rate for the current month and the next five. It
        /// returns without saving when no month rates are loaded or when the product counts as
        /// accommodation. The first entry with no product type and this product ID is reset to an
        /// active, non-package rate for the active venue and default rate name, and its per-day
        /// list is refilled with the cost.
        /// </summary>
        private void SaveRecipeCostToMonthRate(int pRecipeID, decimal pTotalCost)
        {
            int productID = pRecipeID;

            if (mMonthRates == null) return;
            if (mMonthRates.mRateVals == null) return;
            if (mMonthRates.mRateVals.Count <= 0) return;

            if (SdlCache.IsAccommodation(productID)) return;

            for (int i = 0; i < mMonthRates.mRateVals.Count; i++)
            {
                if (mMonthRates.mRateVals[i].mProductTypeID <= 0 && mMonthRates.mRateVals[i].mProductID == productID)
                {
                    SdhMonthRates.kRateVals monthRate = mMonthRates.mRateVals[i];
                    monthRate.mProductID = productID;
                    monthRate.mIsActive = true;
                    monthRate.mIsPackage = false;
                    monthRate.mMonthRateID = -1;
                    monthRate.mMonth = DateTime.Now.Month;
                    monthRate.mYear = DateTime.Now.Year;
                    monthRate.mVenueID = SdlCache.ActiveVenueID;
                    monthRate.mRateNameID = SdlCache.ActiveVenueDefaultRateNameID;
                    monthRate.mRateType = mMonthRates.mRateVals[i].mRateType;
                    // Only the list that matches the rate type is replaced: type 0 gets a fresh
                    // mUnit list and type 1 a fresh mAdultpp list. Other types keep their lists,
                    // so the loop below appends to their existing mUnit list.
                    if (monthRate.mRateType == 0) monthRate.mUnit = new List<decimal>();
                    else if (1 == monthRate.mRateType) monthRate.mAdultpp = new List<decimal>();
                    mMonthRates.mRateVals[i] = monthRate;
                    // Adds 31 daily values. The cost is rounded to two decimals by formatting it
                    // as 0.00 and parsing it back, so 12.344 becomes 12.34.
                    for (int x = 0; x < 31; x++)
                    {
                        if (1 == mMonthRates.mRateVals[i].mRateType)
                            mMonthRates.mRateVals[i].mAdultpp.Add(Convert.ToDecimal(pTotalCost.ToString("0.00")));
                        else
                        {
                            mMonthRates.mRateVals[i].mUnit.Add(Convert.ToDecimal(pTotalCost.ToString("0.00")));
                            monthRate.mRateType = 0;
                        }
                    }
                    break;
                }
            }

            // Saves the whole rate set six times, once for each month from the current one onward,
            // after stamping every entry with that month and year.
            var month = DateTime.Now;
            for (int z = 0; z < 6; z++)
            {
                for (int i = 0; i < mMonthRates.mRateVals.Count; i++)
                {
                    SdhMonthRates.kRateVals monthInfo = mMonthRates.mRateVals[i];
                    monthInfo.mMonth = month.Month;
                    monthInfo.mYear = month.Year;

                    mMonthRates.mRateVals[i] = monthInfo;

                    int daysInCurrentMonth = DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month);
                    int daysInDisplayMonth = DateTime.DaysInMonth(month.Year, month.Month);

                    // When the target month is longer than the current one, its extra trailing
                    // days take the value of the current month's last day. With 30 days now and 31
                    // in the target, x runs once and index 30 gets the value at index 29. Every
                    // per-day list must hold at least as many entries as the target month has
                    // days. Shorter target months leave all entries unchanged.
                    if (daysInCurrentMonth < daysInDisplayMonth)
                    {
                        for (int x = 1; x <= (daysInDisplayMonth - daysInCurrentMonth); x++)
                        {
                            mMonthRates.mRateVals[i].mQuantity[(daysInDisplayMonth - x)] = mMonthRates.mRateVals[i].mQuantity[(daysInCurrentMonth - 1)];
                            mMonthRates.mRateVals[i].mAdult1[(daysInDisplayMonth - x)] = mMonthRates.mRateVals[i].mAdult1[(daysInCurrentMonth - 1)];
                            mMonthRates.mRateVals[i].mAdult2[(daysInDisplayMonth - x)] = mMonthRates.mRateVals[i].mAdult2[(daysInCurrentMonth - 1)];
                            mMonthRates.mRateVals[i].mAdult3[(daysInDisplayMonth - x)] = mMonthRates.mRateVals[i].mAdult3[(daysInCurrentMonth - 1)];
                            mMonthRates.mRateVals[i].mAdult4[(daysInDisplayMonth - x)] = mMonthRates.mRateVals[i].mAdult4[(daysInCurrentMonth - 1)];
                            mMonthRates.mRateVals[i].mAdult5[(daysInDisplayMonth - x)] = mMonthRates.mRateVals[i].mAdult5[(daysInCurrentMonth - 1)];
                            mMonthRates.mRateVals[i].mAdult6[(daysInDisplayMonth - x)] = mMonthRates.mRateVals[i].mAdult6[(daysInCurrentMonth - 1)];
                            mMonthRates.mRateVals[i].mAdult7[(daysInDisplayMonth - x)] = mMonthRates.mRateVals[i].mAdult7[(daysInCurrentMonth - 1)];
                            mMonthRates.mRateVals[i].mAdult8[(daysInDisplayMonth - x)] = mMonthRates.mRateVals[i].mAdult8[(daysInCurrentMonth - 1)];
                            mMonthRates.mRateVals[i].mAdult9p[(daysInDisplayMonth - x)] = mMonthRates.mRateVals[i].mAdult9p[(daysInCurrentMonth - 1)];
                            mMonthRates.mRateVals[i].mChild1[(daysInDisplayMonth - x)] = mMonthRates.mRateVals[i].mChild1[(daysInCurrentMonth - 1)];
                            mMonthRates.mRateVals[i].mChild2[(daysInDisplayMonth - x)] = mMonthRates.mRateVals[i].mChild2[(daysInCurrentMonth - 1)];
                            mMonthRates.mRateVals[i].mChild3[(daysInDisplayMonth - x)] = mMonthRates.mRateVals[i].mChild3[(daysInCurrentMonth - 1)];
                            mMonthRates.mRateVals[i].mUnit[(daysInDisplayMonth - x)] = mMonthRates.mRateVals[i].mUnit[(daysInCurrentMonth - 1)];
                            mMonthRates.mRateVals[i].mAdultpp[(daysInDisplayMonth - x)] = mMonthRates.mRateVals[i].mAdultpp[(daysInCurrentMonth - 1)];
                            mMonthRates.mRateVals[i].mChild1pp[(daysInDisplayMonth - x)] = mMonthRates.mRateVals[i].mChild1pp[(daysInCurrentMonth - 1)];
                            mMonthRates.mRateVals[i].mChild2pp[(daysInDisplayMonth - x)] = mMonthRates.mRateVals[i].mChild2pp[(daysInCurrentMonth - 1)];
                            mMonthRates.mRateVals[i].mChild3pp[(daysInDisplayMonth - x)] = mMonthRates.mRateVals[i].mChild3pp[(daysInCurrentMonth - 1)];
                        }
                    }
                }
                // Saved once per month inside the outer loop, with the recipe's product ID passed
                // along.
                SdlDB.DBServer.SaveMonthRates(ref mMonthRates, false, productID);
                month = month.AddMonths(1);
            }
        }

        /// <summary>
        /// Sums a recipe's ingredient costs. For each stored product it fetches the quantity used
        /// in this recipe now and divides it by the product's sales quantity, or by 1 when that is
        /// 0 or less. Bulk products use the last price per 1000 (volume) or per 1000000 (other
        /// types), regular products use the last price times the quantity, and smaller units with a
        /// master are priced from the master. Smaller units without a master add nothing, and an
        /// unknown recipe ID gives 0.
        /// </summary>
        private decimal calculateTotalPrice(int pRecipeID)
        {
            decimal totalPrice = 0;
            foreach (RecipeStruct recipe in mRecipes)
            {
                if (pRecipeID == recipe.RecipeID)
                {
                    totalPrice = 0;
                    // The root nodes are searched only to confirm the recipe is in the tree. The
                    // products summed still come from recipe.Products, once for each matching
                    // root.
                    foreach (TreeNode recipeNode in RecipeTreeView.Nodes)
                    {
                        if (((RecipeStruct)recipeNode.Tag).RecipeID == recipe.RecipeID)
                        {
                            if (recipe.Products.Count > 0)
                            {
                                foreach (var product in recipe.Products)
                                {
                                    SdhProduct productInfo = SdlCache.GetProduct(product.ProductId);
                                    var qty = SdlDB.DBServer.GetRecipeProductQuantity(pRecipeID, productInfo.ProductID, DateTime.Now);
                                    qty = Convert.ToDecimal(qty) / (productInfo.SalesQuantity > 0 ? productInfo.SalesQuantity : 1);
                                    if (productInfo.IsBulkProduct)
                                    {
                                        // Example: a bulk volume product with no sales quantity, a
                                        // database quantity of 500 and a last price of 20 gives 20
                                        // × 500 / 1000 = 10.
                                        totalPrice += SdlDB.DBServer.GetProductLastPrice(productInfo.ProductID) * (qty) /
                                                      (productInfo.MeasurementTypeID == (int)MeasurementTypes.Volume
                                                           ? 1000m
                                                           : 1000000m);
                                    }
                                    else if (!productInfo.IsSmallProduct)
                                    {
                                        decimal prodCost = SdlDB.DBServer.GetProductLastPrice(productInfo.ProductID);
                                        totalPrice += prodCost * (qty);
                                    }
                                    else if (productInfo.IsSmallProduct && productInfo.MasterProductID > 0)
                                    {
                                        if (SdlCache.GetProduct(productInfo.MasterProductID).IsBulkProduct)
                                        {
                                            var masterStripped =
                                                SdlCache.GetProduct(productInfo.MasterProductID);
                                            // For a bulk master, the 1000 or 1000000 divisor is
                                            // scaled down by the small product's sales quantity. A
                                            // small unit of 250 against a volume master priced 20,
                                            // with qty 1, gives 20 × 1 / (1000 / 250) = 5.
                                            totalPrice += SdlDB.DBServer.GetProductLastPrice(productInfo.MasterProductID) * qty /
                                                          (masterStripped.MeasurementTypeID == (int)MeasurementTypes.Volume
                                                               ? 1000m/productInfo.SalesQuantity
                                                               : 1000000m/productInfo.SalesQuantity);
                                        }
                                        else
                                        {
                                            // For a non-bulk master, the price is scaled by the
                                            // ratio of the two sales quantities. A master of 750
                                            // and a small unit of 250, with qty 1, gives last
                                            // price × 1 / 3.
                                            totalPrice += SdlDB.DBServer.GetProductLastPrice(productInfo.MasterProductID) * qty /
                                                          (SdlCache.GetProduct(productInfo.MasterProductID).
                                                               SalesQuantity/productInfo.SalesQuantity);
                                        }
                                    }

                                }
                            }
                        }
                    }
                }
            }

            return totalPrice;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Rebuilds ProductsTreeView from the cached products. It skips inactive products, recipes
        /// not permitted within recipes, products only sold as smaller units unless they are
        /// smaller units themselves, products never issued and never sold, IDs below 1000, and
        /// anything SdlCache.IsNonAccommodation rejects. Each node's Tag is the product ID as an
        /// int, and every handler on this tree casts it back.
        /// </summary>
        private void loadProducts()
        {
            TreeNode tn = new TreeNode();
            SizeLabel.Text = "";
            QtyTextBox.Text = "1";
            ProductsTreeView.Nodes.Clear();
            foreach (SdhProduct pInfo in SdlCache.Products)
            {
                if (pInfo.IsActive == false || (pInfo.IsRecipe && !pInfo.PermitWithinRecipe) ||
                    (pInfo.OnlySoldSmallerUnits && !pInfo.IsSmallProduct) ||
                    (pInfo.NeverIssued && pInfo.NeverSold) ||
                    (pInfo.ProductID < 1000 || !SdlCache.IsNonAccommodation(pInfo.ProductID)))
                    continue;
                // Recipes that passed the filter are marked with " (Recipe)" in the node text.
                if (pInfo.IsRecipe && pInfo.PermitWithinRecipe)
                    tn = new TreeNode(pInfo.Name + " (Recipe)") { Tag = pInfo.ProductID };
                else
                    tn = new TreeNode(pInfo.Name) { Tag = pInfo.ProductID };
                ProductsTreeView.Nodes.Add(tn);
            }
            ProductsTreeView.Sort();
        }

        /// <summary>
        /// Closes at once when nothing is unsaved; otherwise it closes only after the user answers
        /// Yes.
        /// </summary>
        private void CloseButton_Click(object sender, EventArgs e)
        {
            DialogResult result = DialogResult.Yes;
            if (mChangesMade)
                result = MessageBox.Show(this, "You will lose all unsaved changes !\n\nContinue ?", "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
            if (result == DialogResult.Yes)
                Close();
        }

        /// <summary>
        /// Saves all recipes, with the success message, before opening the product form in its
        /// new-recipe mode. Afterwards it reloads the recipes and rebuilds mRecipesTreeViewOriginal
        /// from the fresh nodes.
        /// </summary>
        private void AddRecipeButton_Click(object sender, EventArgs e)
        {
            saveRecipes(false,true);
            //Must ensure all changes have been made in the recipe product screen also saved before adding a new recipe
            var form = new SuhProduct(true);
            form.ShowDialog(this);
            loadRecipes();
            mRecipesTreeViewOriginal.Clear();
            foreach (TreeNode recipeNode in RecipeTreeView.Nodes)
                mRecipesTreeViewOriginal.Add(recipeNode);
        }

        /// <summary>
        /// Deletes a recipe root, but only once it has no ingredient children. The button is
        /// enabled only while a root is selected, and the RecipeStruct cast below relies on that.
        /// If RemoveRecipeHeader reports failure, nothing else changes. Otherwise the recipe is
        /// passed to SaveRecipe, its node leaves the snapshot and the tree, the product cache is
        /// reloaded, and the removal is logged using the name from the reloaded cache.
        /// </summary>
        private void RemoveRecipeButton_Click(object sender, EventArgs e)
        {
            if (RecipeTreeView.SelectedNode == null)
                return;
            if (RecipeTreeView.SelectedNode.Tag == null)
                return;
            if (RecipeTreeView.SelectedNode.Nodes.Count > 0)
            {
                MessageBox.Show("This Recipe Product has products assigned to it !\nRemove all the products before removing the recipe product !",
                                "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                RecipeTreeView.Focus();
                return;
            }
            int productID = Convert.ToInt32(((RecipeStruct)RecipeTreeView.SelectedNode.Tag).RecipeID);
            if (!SdlDB.DBServer.RemoveRecipeHeader(productID))
            {
                MessageBox.Show(this, "Could not remove recipe !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            var rs = (RecipeStruct)RecipeTreeView.SelectedNode.Tag;
            SdlDB.DBServer.SaveRecipe(rs);
            // The snapshot entry is removed first, while SelectedNode still refers to this recipe.
            mRecipesTreeViewOriginal.Remove(RecipeTreeView.SelectedNode);
            RecipeTreeView.SelectedNode.Remove();
            SdlCache.Products = SdlDB.DBServer.LoadAllProducts();
            SdlDB.DBServer.AddActivity("User removed a recipe product - " + SdlCache.GetProductName(productID),
                                 ActivityCategory.Recipe, -1, SdlCache.ActiveUserID);
        }

        /// <summary>
        /// Adds the selected product to the selected recipe once mayAdd passes and the cost price
        /// box parses. If the recipe already has a line for this product, the old quantity is added
        /// to the new one and the old line is dropped, so adding a product twice leaves one line.
        /// The recipe cost is then recomputed from all its lines, logged, and written back to the
        /// root's Tag and text.
        /// </summary>
        private void AddButton_Click(object sender, EventArgs e)
        {
            if (mayAdd())
            {
                try
                {
                    var productInfo = SdlCache.GetProduct((int)ProductsTreeView.SelectedNode.Tag);
                    decimal enteredQuantity = Convert.ToDecimal(QtyTextBox.Text);
                    decimal units = enteredQuantity;
                    decimal quantity = enteredQuantity;
                    decimal selectedProductCostPrice;
                    string ml = "";

                    if (!getCostPrice(productInfo.ProductID, out selectedProductCostPrice))
                        return;

                    foreach (TreeNode node in RecipeTreeView.SelectedNode.Nodes)
                    {
                        var prod = (RecipeProductDetails)node.Tag;
                        if (prod.ProductId == productInfo.ProductID)
                        {
                            enteredQuantity += prod.Qty;
                            node.Remove();
                            break;
                        }
                    }
                    // The switch is on the raw MeasurementTypeID. In the branch labelled ml/litre,
                    // bulk products count units per 1000 and others per sales quantity: entering
                    // 1500 against a sales quantity of 750 gives 2 units, shown as 1.5 litre.
                    switch (productInfo.MeasurementTypeID)
                    {
                        case 1:
                            {
                                if (productInfo.IsBulkProduct)
                                {
                                    units = enteredQuantity / 1000;
                                }
                                else
                                {
                                    units = enteredQuantity / productInfo.SalesQuantity;
                                }

                                if (enteredQuantity < 1000)
                                {
                                    quantity = enteredQuantity;
                                    ml = "ml";
                                }
                                else if (enteredQuantity >= 1000)
                                {
                                    quantity = enteredQuantity / 1000;
                                    ml = "litre";
                                }
                            }
                            break;
                        // In the gram/kg branch, non-bulk units divide by the sales quantity over
                        // 1000. A sales quantity of 500000 with 250 entered gives 250 / 500 = 0.5
                        // units, shown as 250 gram.
                        case 2:
                            {
                                if (productInfo.IsBulkProduct)
                                {
                                    units = enteredQuantity / 1000;
                                }
                                else
                                {
                                    units = enteredQuantity / (productInfo.SalesQuantity / 1000);
                                }

                                if (enteredQuantity < 1000)
                                {
                                    quantity = enteredQuantity;
                                    ml = "gram";
                                }
                                else
                                {
                                    quantity = enteredQuantity / 1000;
                                    ml = "kg";
                                }
                            }
                            break;
                        // Any other type uses the entered figure both as the quantity and as the
                        // unit count.
                        default:
                            {
                                quantity = units = enteredQuantity;
                            }
                            break;
                    }
                    // The unit count is printed only when a unit name was set, giving text like "
                    // (1.5 litre - 2 Units)". Plain units show only the quantity and "Unit)" or
                    // "Units)".
                    string quantitySizeString = " (" + quantity.ToString("0.##") + " " + ml + " - " +
                                                (!string.IsNullOrEmpty(ml) ? units.ToString("0.##") : "") +
                                                (units > 1.00m ? " Units)" : " Unit)");
                    // The line cost is the cost price times the units, e.g. 8 × 2 = 16.00, written
                    // with two decimals after the currency symbol.
                    string costPriceText = " (Cost: " + SdlCache.ActiveVenueCurrencySymbol + " " + (selectedProductCostPrice * units).ToString("0.00") + ")";
                    RecipeProductDetails selectedFoodProduct = new RecipeProductDetails
                    {
                        CostPrice = selectedProductCostPrice,
                        Qty = enteredQuantity,
                        ProductId = productInfo.ProductID,
                        Units = units,
                        MeasurementTypeId = productInfo.MeasurementTypeID,
                        IsRecipe = productInfo.IsRecipe
                    };
                    var productNode = new TreeNode(productInfo.Name + (productInfo.IsRecipe ? " (Recipe)" : "") + quantitySizeString + costPriceText);
                    productNode.Tag = selectedFoodProduct;
                    RecipeTreeView.SelectedNode.Nodes.Add(productNode);

                    // The recipe cost is rebuilt from scratch rather than adjusted. It sums
                    // CostPrice × Units over every child line, including the merged one, and
                    // Products becomes a new list in node order.
                    var recipe = (RecipeStruct) RecipeTreeView.SelectedNode.Tag;
                    recipe.CostPrice = 0.00m;
                    recipe.Products = new List<RecipeProductDetails>();
                    foreach (TreeNode node in RecipeTreeView.SelectedNode.Nodes)
                    {
                        var newProduct = (RecipeProductDetails)node.Tag;
                        recipe.CostPrice += newProduct.CostPrice*newProduct.Units;
                        recipe.Products.Add(newProduct);
                    }
                    SdlDB.DBServer.AddActivity("User added " + productInfo.Name + " to " + recipe.Name + " recipe", ActivityCategory.Recipe, -1, SdlCache.ActiveUserID);

                    // Writing the updated value back to the Tag keeps saveRecipes and later edits
                    // in step with the text shown.
                    RecipeTreeView.SelectedNode.Tag = recipe;
                    RecipeTreeView.SelectedNode.Text = recipe.Name + " (Cost: " +
                        recipe.CostPrice.ToString(SdlCache.ActiveVenueCurrencySymbol + " 0.00") + ") " +
                        (recipe.CostPriceDate > SqlDateTime.MinValue ? recipe.CostPriceDate.ToString("dd/MM/yyyy HH:mm") + "*" : "");

                    mChangesMade = true;
                }
                catch (Exception ex)
                {
                    // Any failure is rethrown with context. mChangesMade is set only when every
                    // step before it succeeded.
                    throw new Exception("Could not add product to recipe", ex);
                }
            }
        }

        /// <summary>
        /// Returns true only when the product is a recipe whose own root node in RecipeTreeView has
        /// at least one child flagged IsRecipe. Because it reads the tree, unsaved edits count. A
        /// recipe whose root is not currently in the tree, such as one hidden by the recipe search,
        /// is not found.
        /// </summary>
        private bool productContainsRecipe(int pRecipeID)
        {
            SdhProduct product = SdlCache.GetProduct(pRecipeID);
            var recipe = (RecipeStruct)RecipeTreeView.SelectedNode.Tag;

            if (product.IsRecipe)
            {
                foreach (TreeNode recipeTreeNode in RecipeTreeView.Nodes)
                {
                    var recipeDetails = (RecipeStruct) recipeTreeNode.Tag;

                    if (product.ProductID == recipeDetails.RecipeID)
                    {
                        foreach (var productNode in recipeTreeNode.Nodes)
                        {
                            var productDetails = (RecipeProductDetails)((TreeNode)productNode).Tag;
                            if (productDetails.IsRecipe)
                                return true;
                        }
                    }

                }
            }
            return false;
        }

        /// <summary>
        /// Parses the cost price box for AddButton_Click. On failure it shows a message, puts the
        /// product's last price back into the box, focuses the box and returns false, which
        /// abandons the add. productId is used only on that path.
        /// </summary>
        private bool getCostPrice(int productId, out decimal price)
        {
            try
            {
                price = Convert.ToDecimal(CostPriceTextBox.Text);
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "Please make sure the cost\nprice entered is correct !",
                               "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                price = SdlDB.DBServer.GetProductLastPrice(productId);
                CostPriceTextBox.Text = price.ToString("0.00");
                CostPriceTextBox.Focus();
                return false;
            }
        }

        /// <summary>
        /// Removes the selected ingredient line. The parent's cost drops by that line's CostPrice ×
        /// Units, clamped at zero, and the first entry with the same product ID leaves the parent's
        /// Products list, with one activity logged. All of this goes through SelectedNode.Parent,
        /// so it must happen before the child node itself is removed.
        /// </summary>
        private void RemoveButton_Click(object sender, EventArgs e)
        {
            if (mayRemove())
            {
                var recipeInfo = (RecipeStruct)RecipeTreeView.SelectedNode.Parent.Tag;
                var product = (RecipeProductDetails)RecipeTreeView.SelectedNode.Tag;
                recipeInfo.CostPrice -= product.CostPrice*product.Units;
                if (recipeInfo.CostPrice < 0.00m)
                    recipeInfo.CostPrice = 0.00m;
                // ToList takes a separate list so the Products list can be changed inside the
                // loop. The break means only the first match is removed.
                var productsToRemove = recipeInfo.Products.Where(pFI => pFI.ProductId == product.ProductId).ToList();
                foreach (var pFI in productsToRemove)
                {

                    recipeInfo.Products.Remove(pFI);
                    var productInfo = SdlCache.GetProduct(product.ProductId);
                    SdlDB.DBServer.AddActivity("User removed " + productInfo.Name + " from " + recipeInfo.Name + " recipe",
                                         ActivityCategory.Recipe, -1, SdlCache.ActiveUserID);
                    break;
                }

                RecipeTreeView.SelectedNode.Parent.Tag = recipeInfo;
                RecipeTreeView.SelectedNode.Parent.Text = recipeInfo.Name + " (Cost: " +
                    recipeInfo.CostPrice.ToString(SdlCache.ActiveVenueCurrencySymbol + " 0.00") + ") " +
                    (recipeInfo.CostPriceDate > SqlDateTime.MinValue ? recipeInfo.CostPriceDate.ToString("dd/MM/yyyy HH:mm") + "*" : "");
                // Points the snapshot entry for this recipe at the live parent node, so the recipe
                // search shows the edited version.
                for (int i=0;i<mRecipesTreeViewOriginal.Count;i++)
                {
                    var currentRecipe = (RecipeStruct)mRecipesTreeViewOriginal[i].Tag;
                    if (currentRecipe.RecipeID == recipeInfo.RecipeID)
                    {
                        mRecipesTreeViewOriginal[i] = RecipeTreeView.SelectedNode.Parent;
                    }
                }
                
                RecipeTreeView.SelectedNode.Remove();

                mChangesMade = true;
            }
        }

        /// <summary>
        /// Re-calculate and Remove Recipe only apply to recipe roots, so both buttons are enabled
        /// only for a level 0 selection.
        /// </summary>
        private void RecipeTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (RecipeTreeView.SelectedNode == null)
            {
                ReCalcCostButton.Enabled = RemoveRecipeButton.Enabled = false;
                return;
            }
            if (RecipeTreeView.SelectedNode.Level != 0)
            {
                ReCalcCostButton.Enabled = RemoveRecipeButton.Enabled = false;
                return; 
            }
            ReCalcCostButton.Enabled = RemoveRecipeButton.Enabled = true;
        }

        /// <summary>
        /// Opens the product form for a recipe root. All recipes are saved silently first; that
        /// clears the recipe search and can rebuild the tree, so the selected node is captured
        /// beforehand and reselected. After the form closes, updateRecipeNode reloads that recipe
        /// from the database.
        /// </summary>
        private void RecipeTreeView_DoubleClick(object sender, EventArgs e)
        {
            if (RecipeTreeView.SelectedNode == null)
                return;
            if (RecipeTreeView.SelectedNode.Level != 0)
                return;

            TreeNode selectedRecipeNode = RecipeTreeView.SelectedNode;
            saveRecipes(false, false);
            RecipeTreeView.SelectedNode = selectedRecipeNode;

            SdhProduct recipeProduct = SdlCache.GetProduct(((RecipeStruct)RecipeTreeView.SelectedNode.Tag).RecipeID);
            var form = new SuhProduct(recipeProduct);
            form.ShowDialog(this);

            updateRecipeNode(recipeProduct.ProductID);
        }

        /// <summary>
        /// Prepares the quantity box, size labels and cost price box for the chosen product.
        /// mIgnore is set so the quantity changes made here do not trigger QtyTextBox_TextChanged.
        /// Bulk volume and weight products start at quantity 1 and price per litre or per kg. The
        /// cost price comes from getRecipeCostPrice for recipes, getSmallerUnitLastCostPrice for
        /// smaller units, and the last price otherwise.
        /// </summary>
        private void ProductsTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (ProductsTreeView.SelectedNode == null)
                return;
            mIgnore = true;
            SdhProduct product = SdlCache.GetProduct((int)ProductsTreeView.SelectedNode.Tag);
            if (product.MeasurementTypeID > 0)
            {
                if (product.MeasurementTypeID == (int)MeasurementTypes.Volume)
                {
                    if (product.IsBulkProduct)
                    {
                        QtyTextBox.Text = "1";
                        SizeLabel.Text = "";
                        CostPriceMeasurementLabel.Text = "( Per Litre )";
                    }
                    else
                    {
                        // Non-bulk volume: a sales quantity of 750 shows "( 750 ml )" and 1500
                        // shows "( 1.5 litre )". The quantity box starts at the full sales
                        // quantity, in ml.
                        if (product.SalesQuantity < 1000)
                            SizeLabel.Text = "( " + product.SalesQuantity.ToString("0.####") + " ml )";
                        else
                            SizeLabel.Text = "( " + (product.SalesQuantity / 1000).ToString("0.##") + " litre )";
                        QtyTextBox.Text = (product.SalesQuantity).ToString("0.####");
                    }
                    // QtyLabel is set only for volume, weight and products without a measurement
                    // type; other types keep the previous label.
                    QtyLabel.Text = "Specify Quantity\nin ML :";
                }
                else if (product.MeasurementTypeID == (int)MeasurementTypes.Weight)
                {
                    if (product.IsBulkProduct)
                    {
                        QtyTextBox.Text = "1";
                        SizeLabel.Text = "";
                        CostPriceMeasurementLabel.Text = "( Per KG )";
                    }
                    else
                    {
                        // Non-bulk weight: the label divides the sales quantity by 1000 in the
                        // middle band and by 1000000 above it, while the quantity box always gets
                        // the sales quantity over 1000. A sales quantity of 500000 shows "( 500
                        // gram )" with 500 in the box. A sales quantity of 0 or less sets neither.
                        if (product.SalesQuantity < 1000 && (product.SalesQuantity > 0))
                        {
                            SizeLabel.Text = "( " + product.SalesQuantity.ToString("0.####") + " mg )";
                            QtyTextBox.Text = (product.SalesQuantity / 1000).ToString("0.####");
                        }
                        else if (product.SalesQuantity >= 1000 && product.SalesQuantity < 1000000)
                        {
                            SizeLabel.Text = "( " + (product.SalesQuantity / 1000).ToString("0.####") + " gram )";
                            QtyTextBox.Text = (product.SalesQuantity / 1000).ToString("0.####");
                        }
                        else if (product.SalesQuantity >= 1000000)
                        {
                            SizeLabel.Text = "( " + (product.SalesQuantity / 1000000).ToString("0.####") + " kg )";
                            QtyTextBox.Text = (product.SalesQuantity / 1000).ToString("0.####");
                        }
                    }
                    QtyLabel.Text = "Specify Quantity\nin Grams :";
                }
                else if (product.IsSmallProduct)
                {
                    // Smaller-unit products of other measurement types show their sales quantity
                    // with the measurement string, and the box starts at that quantity.
                    SizeLabel.Text = "( " + product.SalesQuantity + SdlCache.GetProductMeasurementString(product) + " )";
                    QtyTextBox.Text = product.SalesQuantity.ToString("0.####");
                }
                else
                {
                    SizeLabel.Text = "( " + SdlCache.GetProductMeasurementString(product) + " )";
                }
            }
            else
            {
                QtyTextBox.Text = "1";
                SizeLabel.Text = "( Unit )";
                QtyLabel.Text = "Specify Quantity\nin Units :";
            }
            if (!product.IsBulkProduct)
            {
                // Non-bulk products reuse the size label as the cost basis, so "( 500 gram )"
                // becomes "( Per 500 gram )". Bulk products keep whatever per-unit text was set
                // above.
                CostPriceMeasurementLabel.Text = SizeLabel.Text.Replace("(", "( Per");
            }

            decimal price = 0.00m;
            if (product.IsRecipe)
            {
                price = getRecipeCostPrice(product.ProductID);
            }
            else if (product.IsSmallProduct)
            {
                price = getSmallerUnitLastCostPrice(product);
            }
            else
            {
                price = SdlDB.DBServer.GetProductLastPrice(product.ProductID);
            }
            CostPriceTextBox.Text = price.ToString("0.00");

            mIgnore = false;
        }

        /// <summary>
        /// Wired to both buttonReCalcCosting and buttonUpdateRate. It recosts every recipe and
        /// saves the results.
        /// </summary>
        private void buttonReCalcCosting_Click(object sender, EventArgs e)
        {
            doRecipePricing(true);
        }

        /// <summary>
        /// Opens the matching edit form for the selected product and reloads the product tree
        /// afterwards. Nodes whose text equals a product type or subcategory name are ignored
        /// before the Tag is cast to a product ID. Smaller-unit products open SmallUnitProducts
        /// with the master's last price, or 0 when there is no master; others open SuhProduct.
        /// </summary>
        private void ProductsTreeView_DoubleClick(object sender, EventArgs e)
        {
            if (ProductsTreeView.SelectedNode == null)
                return;

            bool canAdd = !SdlCache.ProductTypes.Any(PT => ProductsTreeView.SelectedNode.Text == PT.Name);
            if (SdlCache.SubCategories.Any(SC => SC.Name == ProductsTreeView.SelectedNode.Text))
                canAdd = false;
            if (!canAdd)
                return;

            var productInfo = SdlCache.GetProduct((int)ProductsTreeView.SelectedNode.Tag);
            if (productInfo.IsSmallProduct)
            {
                var form = new SmallUnitProducts(
                    productInfo.ProductID,
                    productInfo.MasterProductID,
                    productInfo.MasterProductID > 0 ? SdlDB.DBServer.GetProductLastPrice(productInfo.MasterProductID) : 0.00m); // master product costprice
                form.ShowDialog(this);
            }
            else
            {
                var form = new SuhProduct(productInfo);
                form.ShowDialog(this);
            }

            loadProducts();
        }

        /// <summary>
        /// Passes the live recipe node collection to the selling-rate form.
        /// </summary>
        private void RecipeCostingButton_Click(object sender, EventArgs e)
        {
            var form = new SuhRecipesCosting(RecipeTreeView.Nodes);
            form.ShowDialog(this);
        }

        /// <summary>
        /// Saves every recipe root: SaveRecipe with the node's Tag, then the recipe's product
        /// record with the cost price and cost date copied from that Tag. The recipe search is
        /// cleared first so RecipesSearchBox_TextChanged restores all snapshot nodes and none are
        /// skipped. On success it logs, clears mChangesMade and reloads the product cache. On any
        /// exception it names the recipe being saved and drops pClose, so the form stays open.
        /// </summary>
        private void saveRecipes(bool pClose, bool pShowMessage=true)
        {
            FennolioWaitDiag wd = null;
            // The progress display is created only when a message is wanted and at least one
            // recipe exists; every use below checks it for null.
            if (pShowMessage && RecipeTreeView.Nodes.Count > 0)
                wd = new FennolioWaitDiag("", "Recipes");
            string recipeName = "";
            int index = 1;
            try
            {
                //Erase searchBox
                RecipesSearchBox.Text = string.Empty;

                foreach (TreeNode recipeNode in RecipeTreeView.Nodes)
                {
                    if (wd != null)
                        wd.changeLabel("Saving Recipe " + index.ToString() + " out of " + RecipeTreeView.Nodes.Count.ToString());
                    var recipeInfo = (RecipeStruct) recipeNode.Tag;
                    recipeName = recipeInfo.Name;
                    SdlDB.DBServer.SaveRecipe(recipeInfo);

                    SdhProduct recipe = SdlCache.GetProduct(recipeInfo.RecipeID);
                    // The product record gets the same cost and cost date as the recipe, and the
                    // cache reload at the end picks them up.
                    recipe.CostPrice = recipeInfo.CostPrice;
                    recipe.CostPriceDate = recipeInfo.CostPriceDate;
                    SdlDB.DBServer.SaveProduct(ref recipe);

                    index++;
                }
                if (wd != null)
                    wd.kill();
                // The success message is skipped on save-and-close and on silent saves.
                if (!pClose&& pShowMessage)
                    MessageBox.Show(this, "All recipes saved successfully !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                SdlDB.DBServer.AddActivity("User saved all recipes", ActivityCategory.Recipe, -1, SdlCache.ActiveUserID);
                mChangesMade = false;

                SdlCache.Products = SdlDB.DBServer.LoadAllProducts();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "Error saving recipe " + recipeName, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                if (wd != null)
                    wd.kill();
                pClose = false;
            }
            if (pClose)
                Close();
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            saveRecipes(false,true);
        }

        /// <summary>
        /// Reprices the selected recipe's lines from current prices. When a current price, rounded
        /// to two decimals, is below the stored one, the user chooses whether to take it;
        /// otherwise, including when it is higher, the current price is applied without asking. The
        /// recipe's cost, cost date (now) and product list are rebuilt from the lines. Every other
        /// recipe that uses this one as an ingredient is then recalculated the same way.
        /// </summary>
        private void ReCalcCostButton_Click(object sender, EventArgs e)
        {
            if (RecipeTreeView.SelectedNode == null || RecipeTreeView.SelectedNode.Level != 0)
            {
                ReCalcCostButton.Enabled = false;
                return;
            }

            decimal recipeCost = 0.00m;
            int nameIndex;
            string productName;
            var products = new List<RecipeProductDetails>();
            foreach (var productNode in RecipeTreeView.SelectedNode.Nodes)
            {
                var tn = (TreeNode)productNode;
                var newProduct = (RecipeProductDetails)tn.Tag;
                var productInfo = SdlCache.GetProduct(newProduct.ProductId);
                decimal currentPrice = 0.00m;
                if (productInfo.IsRecipe)
                {
                    currentPrice = getRecipeCostPrice(productInfo.ProductID);
                }
                else if (productInfo.IsSmallProduct)
                {
                    currentPrice = getSmallerUnitLastCostPrice(productInfo);
                }
                else
                {
                    currentPrice = SdlDB.DBServer.GetProductLastPrice(productInfo.ProductID);
                }

                // Both prices are rounded to two decimals before comparing, so differences below a
                // cent never prompt.
                if (Math.Round(currentPrice, 2) < Math.Round(newProduct.CostPrice, 2))
                {
                    var result = MessageBox.Show(this, "The price for " + productInfo.Name +
                                            " is lower than the current one. Do you wish to apply the new price ?", "Semper", MessageBoxButtons.YesNo,
                                            MessageBoxIcon.Question);
                    if (result == DialogResult.Yes)
                    {
                        newProduct.CostPrice = currentPrice;
                        recipeCost += currentPrice * newProduct.Units;
                    }
                    else
                        recipeCost += newProduct.CostPrice * newProduct.Units;
                }
                else
                {
                    newProduct.CostPrice = currentPrice;
                    recipeCost += currentPrice * newProduct.Units;
                }

                // Node texts are cut just before "(Cost:" and rebuilt. Every builder in this form
                // writes that marker; without it, IndexOf would return -1.
                nameIndex = tn.Text.IndexOf("(Cost:", StringComparison.Ordinal);
                productName = tn.Text.Substring(0, nameIndex);
                tn.Text = productName + "(Cost: " + (newProduct.CostPrice * newProduct.Units).ToString(
                     SdlCache.ActiveVenueCurrencySymbol + " 0.00") + ")";
                tn.Tag = newProduct;
                products.Add(newProduct);
            }
            // The cost date is set to now, so the root text gains the asterisk marker.
            var recipe = (RecipeStruct)RecipeTreeView.SelectedNode.Tag;
            recipe.CostPrice = recipeCost;
            recipe.CostPriceDate = DateTime.Now;
            recipe.Products = products;
            RecipeTreeView.SelectedNode.Tag = recipe;
            nameIndex = RecipeTreeView.SelectedNode.Text.IndexOf("(Cost:", StringComparison.Ordinal);
            productName = RecipeTreeView.SelectedNode.Text.Substring(0, nameIndex);
            RecipeTreeView.SelectedNode.Text = productName + "(Cost: " +
                recipeCost.ToString(SdlCache.ActiveVenueCurrencySymbol + " 0.00") + ") " +
                (recipe.CostPriceDate > SqlDateTime.MinValue ? recipe.CostPriceDate.ToString("dd/MM/yyyy HH:mm") + "*" : "");
            RecipeTreeView.SelectedNode.Tag = recipe;

            // Selecting a dependent recipe fires RecipeTreeView_AfterSelect, which enables the
            // button, and PerformClick then runs this method for that recipe, so changes ripple up
            // through nested recipes. When a dependent exists, the selection ends on it rather
            // than on the original recipe.
            foreach (TreeNode tn in RecipeTreeView.Nodes)
            {

                var rd = (RecipeStruct)tn.Tag;
                if (recipe.RecipeID != rd.RecipeID)
                {
                    foreach (TreeNode node in tn.Nodes)
                    {
                        var productid = (RecipeProductDetails)node.Tag;
                        if (recipe.RecipeID == productid.ProductId)
                        {
                            RecipeTreeView.SelectedNode = tn;
                            ReCalcCostButton.PerformClick();
                        }                            
                    }                    
                }
            }
        }

        /// <summary>
        /// Prices a recipe at current prices from its product list in mRecipes. Nested recipes
        /// recurse, smaller units go through getSmallerUnitLastCostPrice, and everything else uses
        /// the last price; each price is multiplied by the line's Units. An unknown ID or an empty
        /// recipe gives 0.
        /// </summary>
        private decimal getRecipeCostPrice(int pRecipeID)
        {
            decimal returnvalue = 0.00m;
            foreach (RecipeStruct recipe in mRecipes)
            {
                if (pRecipeID == recipe.RecipeID)
                {
                    if (recipe.Products.Count > 0)
                    {
                        foreach (var product in recipe.Products)
                        {
                            SdhProduct productInfo = SdlCache.GetProduct(product.ProductId);

                            decimal price = 0.00m;
                            if (productInfo.IsRecipe)
                            {
                                price = getRecipeCostPrice(productInfo.ProductID);
                            }
                            else if(productInfo.IsSmallProduct)
                            {
                                price = getSmallerUnitLastCostPrice(productInfo);
                            }
                            else
                            {
                                price = SdlDB.DBServer.GetProductLastPrice(productInfo.ProductID);
                            }
                            returnvalue += (price * product.Units);
                        }
                    }
                }
            }

            return returnvalue;
        }

        private void SaveCloseButton_Click(object sender, EventArgs e)
        {
            saveRecipes(true, true);
        }

        /// <summary>
        /// Updates the suggested cost price as the quantity is typed, using
        /// GetProductCurrentCostPrice for the selected product. It does nothing while mIgnore is
        /// set, before a product is chosen, or while the text does not parse as a decimal. Any
        /// error from the lookup leaves the previous cost in place.
        /// </summary>
        private void QtyTextBox_TextChanged(object sender, EventArgs e)
        {
            if (ProductsTreeView.SelectedNode == null || string.IsNullOrEmpty(QtyLabel.Text) || mIgnore)
                return;
            decimal quantity;
            try
            {
                quantity = Convert.ToDecimal(QtyTextBox.Text);
            }
            catch
            {
                return;
            }
            try
            {
                var prodInfo = SdlCache.GetProduct((int)ProductsTreeView.SelectedNode.Tag);
                var cost = SdlDB.DBServer.GetProductCurrentCostPrice(prodInfo, quantity, -1);
                CostPriceTextBox.Text = cost.ToString("0.00");
            }
            catch { }
        }
        
        /// <summary>
        /// Derives a smaller unit's cost from its master's last price; without a master it returns
        /// the product's stored CostPrice. With a bulk master it takes the share per 1000
        /// (Millilitre) or per 1000000 (Gram): 250 of a master priced 20 gives 5. With a non-bulk
        /// master it uses the ratio of sales quantities: 250 of a 750 master priced 90 gives 30. A
        /// sales quantity of 0 or less, or a master not covered by these branches, gives 0.
        /// </summary>
        private decimal getSmallerUnitLastCostPrice(SdhProduct pSmallerProduct)
        {
            decimal masterLastCostPrice = 0.00m;
            decimal costPrice = 0.00m;//(costPrice of the small unit from the selected master product)
            SdhProduct masterProduct = null;
            if (pSmallerProduct.MasterProductID <= 0)
            {
                return pSmallerProduct.CostPrice;
            }
            else
            {
                masterProduct = SdlCache.GetProduct(pSmallerProduct.MasterProductID);
                masterLastCostPrice = SdlDB.DBServer.GetProductLastPrice(masterProduct.ProductID);

                decimal quantity = pSmallerProduct.SalesQuantity;
                if (quantity > 0.00m)
                {
                    if (masterProduct.IsBulkProduct)
                    {
                        var measureType = (MeasurementTypes)masterProduct.MeasurementTypeID;
                        switch (measureType)
                        {
                            case MeasurementTypes.Millilitre:
                                costPrice = quantity / 1000m * masterLastCostPrice;
                                break;
                            case MeasurementTypes.Gram:
                                costPrice = quantity / 1000000m * masterLastCostPrice;
                                break;
                        }
                    }
                    else if (masterProduct.SalesQuantity > 0.00m)
                    {
                        costPrice = quantity/masterProduct.SalesQuantity*masterLastCostPrice;
                    }
                }
            }
                        
            return costPrice;
        }
        /// <summary>
        /// Filters ProductsTreeView with a case-insensitive substring match of the trimmed search
        /// text against the snapshot nodes, adding clones so the snapshot nodes themselves never
        /// join the tree. The snapshot is taken once, in the constructor, so the filter always
        /// works on that set.
        /// </summary>
        private void SearchBox_TextChanged(object sender, EventArgs e)
        {
            //Suspend panel painting so its more efficient            
            ProductsTreeView.BeginUpdate();

            //Remove all products from treeview
            ProductsTreeView.Nodes.Clear();

            //If the search box contains data, populate the treeview with
            //the items containing the data in the productTreeView
            if (!string.IsNullOrEmpty(ProductsSearchBox.Text.Trim()))
            {
                //Cycle the productTreeView products
                foreach (var tn in mProductsTreeViewOriginal)
                {
                    //Check if text contains data
                    if (tn.Text.ToUpper().Contains(ProductsSearchBox.Text.ToUpper().Trim()))
                    {
                        //Add the itemcode to the global items if it does not exist yet
                        ProductsTreeView.Nodes.Add((TreeNode)tn.Clone());
                    }
                }
            }
            //Restore data back to the treeview if its empty
            else
            {
                // An empty or blank search restores clones of every snapshot node.
                foreach (TreeNode tn in mProductsTreeViewOriginal)
                {
                    ProductsTreeView.Nodes.Add((TreeNode)tn.Clone());
                }
            }

            //Resume painting of panel again
            ProductsTreeView.EndUpdate();
        }

        /// <summary>
        /// Unlike the product search, this re-adds the snapshot node objects themselves, so
        /// ingredient children and Tag edits made in the tree survive filtering. saveRecipes relies
        /// on clearing this box to bring every recipe back before saving. Matching is a
        /// case-insensitive substring test on the whole root text, which includes the cost figure.
        /// </summary>
        private void RecipesSearchBox_TextChanged(object sender, EventArgs e)
        {
            //Suspend panel painting so its more efficient
            RecipeTreeView.BeginUpdate();

            //Remove all products from the treeview
            RecipeTreeView.Nodes.Clear();

            //If the searchbox contains data, populate the treevi
            //with the items containing the data in the productTreeView
            if (!string.IsNullOrEmpty(RecipesSearchBox.Text.Trim()))
            {
                //Cycle the productTreeView nodes
                var filteredNodeArray = mRecipesTreeViewOriginal.
                    Where(node => node.Text.ToUpper().
                    Contains(RecipesSearchBox.Text.ToUpper().Trim())).ToArray();
                // Nodes are added in snapshot order, so an earlier Sort of the tree is not
                // reapplied.
                RecipeTreeView.Nodes.AddRange(filteredNodeArray);
            }
            //Restore data back to the treeview if its empty
            else
            {
                RecipeTreeView.Nodes.AddRange(mRecipesTreeViewOriginal.ToArray());
            }

            //resume painting of panel again
            RecipeTreeView.EndUpdate();
        }

        #endregion

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container only on an explicit dispose, then lets the base form
            // release the rest.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.RemoveButton = new System.Windows.Forms.Button();
            this.AddButton = new System.Windows.Forms.Button();
            this.AddRecipeButton = new System.Windows.Forms.Button();
            this.RemoveRecipeButton = new System.Windows.Forms.Button();
            this.CloseButton = new System.Windows.Forms.Button();
            this.QtyTextBox = new System.Windows.Forms.TextBox();
            this.QtyLabel = new System.Windows.Forms.Label();
            this.ProductsTreeView = new System.Windows.Forms.TreeView();
            this.RecipeTreeView = new System.Windows.Forms.TreeView();
            this.SizeLabel = new System.Windows.Forms.Label();
            this.buttonReCalcCosting = new System.Windows.Forms.Button();
            this.buttonUpdateRate = new System.Windows.Forms.Button();
            this.RecipeCostingButton = new System.Windows.Forms.Button();
            this.CostPriceTextBox = new System.Windows.Forms.TextBox();
            this.CostPriceLabel = new System.Windows.Forms.Label();
            this.CostPriceMeasurementLabel = new System.Windows.Forms.Label();
            this.ReCalcCostButton = new System.Windows.Forms.Button();
            this.CostPriceDateLabel = new System.Windows.Forms.Label();
            this.SaveCloseButton = new System.Windows.Forms.Button();
            this.ProductsSearchBox = new System.Windows.Forms.TextBox();
            this.labelSearchProducts = new System.Windows.Forms.Label();
            this.labelSearchRecipes = new System.Windows.Forms.Label();
            this.RecipesSearchBox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // RemoveButton
            // 
            this.RemoveButton.Location = new System.Drawing.Point(295, 302);
            this.RemoveButton.Name = "RemoveButton";
            this.RemoveButton.Size = new System.Drawing.Size(90, 25);
            this.RemoveButton.TabIndex = 5;
            this.RemoveButton.Text = "<< Remove";
            this.RemoveButton.UseVisualStyleBackColor = true;
            this.RemoveButton.Click += new System.EventHandler(this.RemoveButton_Click);
            // 
            // AddButton
            // 
            this.AddButton.Location = new System.Drawing.Point(295, 185);
            this.AddButton.Name = "AddButton";
            this.AddButton.Size = new System.Drawing.Size(90, 25);
            this.AddButton.TabIndex = 3;
            this.AddButton.Text = "Add >>";
            this.AddButton.UseVisualStyleBackColor = true;
            this.AddButton.Click += new System.EventHandler(this.AddButton_Click);
            // 
            // AddRecipeButton
            // 
            this.AddRecipeButton.Location = new System.Drawing.Point(477, 510);
            this.AddRecipeButton.Name = "AddRecipeButton";
            this.AddRecipeButton.Size = new System.Drawing.Size(150, 25);
            this.AddRecipeButton.TabIndex = 6;
            this.AddRecipeButton.Text = "Add New Recipe Product";
            this.AddRecipeButton.UseVisualStyleBackColor = true;
            this.AddRecipeButton.Click += new System.EventHandler(this.AddRecipeButton_Click);
            // 
            // RemoveRecipeButton
            // 
            this.RemoveRecipeButton.Location = new System.Drawing.Point(633, 510);
            this.RemoveRecipeButton.Name = "RemoveRecipeButton";
            this.RemoveRecipeButton.Size = new System.Drawing.Size(149, 25);
            this.RemoveRecipeButton.TabIndex = 7;
            this.RemoveRecipeButton.Text = "Remove Recipe Product";
            this.RemoveRecipeButton.UseVisualStyleBackColor = true;
            this.RemoveRecipeButton.Click += new System.EventHandler(this.RemoveRecipeButton_Click);
            // 
            // CloseButton
            // 
            this.CloseButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CloseButton.Location = new System.Drawing.Point(702, 538);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(80, 25);
            this.CloseButton.TabIndex = 8;
            this.CloseButton.Text = "Close";
            this.CloseButton.UseVisualStyleBackColor = true;
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // QtyTextBox
            // 
            this.QtyTextBox.Location = new System.Drawing.Point(295, 252);
            this.QtyTextBox.Name = "QtyTextBox";
            this.QtyTextBox.Size = new System.Drawing.Size(90, 20);
            this.QtyTextBox.TabIndex = 4;
            this.QtyTextBox.TextChanged += new System.EventHandler(this.QtyTextBox_TextChanged);
            // 
            // QtyLabel
            // 
            this.QtyLabel.Location = new System.Drawing.Point(290, 223);
            this.QtyLabel.Name = "QtyLabel";
            this.QtyLabel.Size = new System.Drawing.Size(100, 26);
            this.QtyLabel.TabIndex = 14;
            this.QtyLabel.Text = "Specify Quantity\r\nin Units :";
            this.QtyLabel.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            // 
            // ProductsTreeView
            // 
            this.ProductsTreeView.HideSelection = false;
            this.ProductsTreeView.Location = new System.Drawing.Point(12, 34);
            this.ProductsTreeView.Name = "ProductsTreeView";
            this.ProductsTreeView.Size = new System.Drawing.Size(277, 501);
            this.ProductsTreeView.TabIndex = 15;
            this.ProductsTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.ProductsTreeView_AfterSelect);
            this.ProductsTreeView.DoubleClick += new System.EventHandler(this.ProductsTreeView_DoubleClick);
            // 
            // RecipeTreeView
            // 
            this.RecipeTreeView.HideSelection = false;
            this.RecipeTreeView.Location = new System.Drawing.Point(394, 34);
            this.RecipeTreeView.Name = "RecipeTreeView";
            this.RecipeTreeView.Size = new System.Drawing.Size(388, 472);
            this.RecipeTreeView.TabIndex = 2;
            this.RecipeTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.RecipeTreeView_AfterSelect);
            this.RecipeTreeView.DoubleClick += new System.EventHandler(this.RecipeTreeView_DoubleClick);
            // 
            // SizeLabel
            // 
            this.SizeLabel.Location = new System.Drawing.Point(295, 276);
            this.SizeLabel.Name = "SizeLabel";
            this.SizeLabel.Size = new System.Drawing.Size(90, 26);
            this.SizeLabel.TabIndex = 16;
            this.SizeLabel.Text = "(750ml)";
            this.SizeLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // buttonReCalcCosting
            // 
            this.buttonReCalcCosting.Location = new System.Drawing.Point(268, 34);
            this.buttonReCalcCosting.Name = "buttonReCalcCosting";
            this.buttonReCalcCosting.Size = new System.Drawing.Size(150, 25);
            this.buttonReCalcCosting.TabIndex = 17;
            this.buttonReCalcCosting.Text = "Save Recipe Costings";
            this.buttonReCalcCosting.UseVisualStyleBackColor = true;
            this.buttonReCalcCosting.Visible = false;
            this.buttonReCalcCosting.Click += new System.EventHandler(this.buttonReCalcCosting_Click);
            // 
            // buttonUpdateRate
            // 
            this.buttonUpdateRate.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.buttonUpdateRate.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonUpdateRate.Location = new System.Drawing.Point(268, 65);
            this.buttonUpdateRate.Name = "buttonUpdateRate";
            this.buttonUpdateRate.Size = new System.Drawing.Size(150, 24);
            this.buttonUpdateRate.TabIndex = 148;
            this.buttonUpdateRate.Text = "Update Master Rate";
            this.buttonUpdateRate.Visible = false;
            this.buttonUpdateRate.Click += new System.EventHandler(this.buttonReCalcCosting_Click);
            // 
            // RecipeCostingButton
            // 
            this.RecipeCostingButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.RecipeCostingButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.RecipeCostingButton.Location = new System.Drawing.Point(12, 541);
            this.RecipeCostingButton.Name = "RecipeCostingButton";
            this.RecipeCostingButton.Size = new System.Drawing.Size(150, 24);
            this.RecipeCostingButton.TabIndex = 149;
            this.RecipeCostingButton.Text = "Set Recipe Selling Rates";
            this.RecipeCostingButton.Click += new System.EventHandler(this.RecipeCostingButton_Click);
            // 
            // CostPriceTextBox
            // 
            this.CostPriceTextBox.Location = new System.Drawing.Point(295, 386);
            this.CostPriceTextBox.Name = "CostPriceTextBox";
            this.CostPriceTextBox.Size = new System.Drawing.Size(90, 20);
            this.CostPriceTextBox.TabIndex = 150;
            this.CostPriceTextBox.Text = "0.00";
            // 
            // CostPriceLabel
            // 
            this.CostPriceLabel.Location = new System.Drawing.Point(295, 364);
            this.CostPriceLabel.Name = "CostPriceLabel";
            this.CostPriceLabel.Size = new System.Drawing.Size(90, 19);
            this.CostPriceLabel.TabIndex = 151;
            this.CostPriceLabel.Text = "Cost Price :";
            this.CostPriceLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // CostPriceMeasurementLabel
            // 
            this.CostPriceMeasurementLabel.Location = new System.Drawing.Point(293, 411);
            this.CostPriceMeasurementLabel.Name = "CostPriceMeasurementLabel";
            this.CostPriceMeasurementLabel.Size = new System.Drawing.Size(97, 37);
            this.CostPriceMeasurementLabel.TabIndex = 152;
            this.CostPriceMeasurementLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // ReCalcCostButton
            // 
            this.ReCalcCostButton.Enabled = false;
            this.ReCalcCostButton.Location = new System.Drawing.Point(295, 469);
            this.ReCalcCostButton.Name = "ReCalcCostButton";
            this.ReCalcCostButton.Size = new System.Drawing.Size(90, 37);
            this.ReCalcCostButton.TabIndex = 154;
            this.ReCalcCostButton.Text = "Re-calculate Costs";
            this.ReCalcCostButton.UseVisualStyleBackColor = true;
            this.ReCalcCostButton.Click += new System.EventHandler(this.ReCalcCostButton_Click);
            // 
            // CostPriceDateLabel
            // 
            this.CostPriceDateLabel.Location = new System.Drawing.Point(295, 513);
            this.CostPriceDateLabel.Name = "CostPriceDateLabel";
            this.CostPriceDateLabel.Size = new System.Drawing.Size(141, 19);
            this.CostPriceDateLabel.TabIndex = 155;
            this.CostPriceDateLabel.Text = "* Cost price changed date";
            this.CostPriceDateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // SaveCloseButton
            // 
            this.SaveCloseButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SaveCloseButton.Location = new System.Drawing.Point(602, 538);
            this.SaveCloseButton.Name = "SaveCloseButton";
            this.SaveCloseButton.Size = new System.Drawing.Size(94, 25);
            this.SaveCloseButton.TabIndex = 156;
            this.SaveCloseButton.Text = "Save && Close";
            this.SaveCloseButton.UseVisualStyleBackColor = true;
            this.SaveCloseButton.Click += new System.EventHandler(this.SaveCloseButton_Click);
            // 
            // ProductsSearchBox
            // 
            this.ProductsSearchBox.Location = new System.Drawing.Point(168, 8);
            this.ProductsSearchBox.Name = "ProductsSearchBox";
            this.ProductsSearchBox.Size = new System.Drawing.Size(121, 20);
            this.ProductsSearchBox.TabIndex = 157;
            this.ProductsSearchBox.TextChanged += new System.EventHandler(this.SearchBox_TextChanged);
            // 
            // labelSearchProducts
            // 
            this.labelSearchProducts.AutoSize = true;
            this.labelSearchProducts.Location = new System.Drawing.Point(70, 11);
            this.labelSearchProducts.Name = "labelSearchProducts";
            this.labelSearchProducts.Size = new System.Drawing.Size(92, 13);
            this.labelSearchProducts.TabIndex = 158;
            this.labelSearchProducts.Text = "Search Products :";
            // 
            // labelSearchRecipes
            // 
            this.labelSearchRecipes.AutoSize = true;
            this.labelSearchRecipes.Location = new System.Drawing.Point(563, 11);
            this.labelSearchRecipes.Name = "labelSearchRecipes";
            this.labelSearchRecipes.Size = new System.Drawing.Size(89, 13);
            this.labelSearchRecipes.TabIndex = 160;
            this.labelSearchRecipes.Text = "Search Recipes :";
            // 
            // RecipesSearchBox
            // 
            this.RecipesSearchBox.Location = new System.Drawing.Point(661, 8);
            this.RecipesSearchBox.Name = "RecipesSearchBox";
            this.RecipesSearchBox.Size = new System.Drawing.Size(121, 20);
            this.RecipesSearchBox.TabIndex = 159;
            this.RecipesSearchBox.TextChanged += new System.EventHandler(this.RecipesSearchBox_TextChanged);
            // 
            // ManageRecipes
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(794, 571);
            this.Controls.Add(this.labelSearchRecipes);
            this.Controls.Add(this.RecipesSearchBox);
            this.Controls.Add(this.labelSearchProducts);
            this.Controls.Add(this.ProductsSearchBox);
            this.Controls.Add(this.SaveCloseButton);
            this.Controls.Add(this.CostPriceDateLabel);
            this.Controls.Add(this.ReCalcCostButton);
            this.Controls.Add(this.CostPriceMeasurementLabel);
            this.Controls.Add(this.CostPriceLabel);
            this.Controls.Add(this.CostPriceTextBox);
            this.Controls.Add(this.RecipeCostingButton);
            this.Controls.Add(this.AddButton);
            this.Controls.Add(this.RemoveButton);
            this.Controls.Add(this.buttonUpdateRate);
            this.Controls.Add(this.buttonReCalcCosting);
            this.Controls.Add(this.SizeLabel);
            this.Controls.Add(this.QtyTextBox);
            this.Controls.Add(this.ProductsTreeView);
            this.Controls.Add(this.RecipeTreeView);
            this.Controls.Add(this.RemoveRecipeButton);
            this.Controls.Add(this.AddRecipeButton);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.QtyLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(800, 600);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(725, 600);
            this.Name = "ManageRecipes";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Manage Recipes";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #region components

        private System.Windows.Forms.Button RemoveButton;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button AddButton;
        private System.Windows.Forms.Button AddRecipeButton;
        private System.Windows.Forms.Button RemoveRecipeButton;
        private System.Windows.Forms.Button CloseButton;
        /// <summary>
        /// Input is limited by FennolioValidateText in the constructor, and its TextChanged handler
        /// drives the cost price lookup.
        /// </summary>
        private System.Windows.Forms.TextBox QtyTextBox;
        private System.Windows.Forms.Label QtyLabel;
        private System.Windows.Forms.TreeView ProductsTreeView;
        private System.Windows.Forms.TreeView RecipeTreeView;
        private System.Windows.Forms.Label SizeLabel;
        /// <summary>
        /// Hidden at design time; its click runs doRecipePricing with saving.
        /// </summary>
        private System.Windows.Forms.Button buttonReCalcCosting;
        /// <summary>
        /// Also hidden, and wired to the same handler as buttonReCalcCosting.
        /// </summary>
        private System.Windows.Forms.Button buttonUpdateRate;
        private System.Windows.Forms.Button RecipeCostingButton;
        /// <summary>
        /// Filled by ProductsTreeView_AfterSelect and QtyTextBox_TextChanged, and read by
        /// getCostPrice when a line is added.
        /// </summary>
        private System.Windows.Forms.TextBox CostPriceTextBox;
        private System.Windows.Forms.Label CostPriceLabel;
        private System.Windows.Forms.Label CostPriceMeasurementLabel;
        /// <summary>
        /// Enabled only while a recipe root is selected, as set by RecipeTreeView_AfterSelect.
        /// </summary>
        private System.Windows.Forms.Button ReCalcCostButton;
        private System.Windows.Forms.Label CostPriceDateLabel;
        private System.Windows.Forms.Button SaveCloseButton;
        private System.Windows.Forms.TextBox ProductsSearchBox;
        private System.Windows.Forms.Label labelSearchProducts;
        private System.Windows.Forms.Label labelSearchRecipes;
        private System.Windows.Forms.TextBox RecipesSearchBox;

        #endregion
    }
}
