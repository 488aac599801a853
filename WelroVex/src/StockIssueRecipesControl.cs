/*
 * Builds a grid with one row for each active recipe in each active storage area, then turns the
 * quantities typed into it into stock issues of the recipes' ingredients. initialize fills the
 * rows, keeping each recipe in its row's Tag and the area id in hidden column 12. IssueStock reads
 * only the editable quantity column and scales each ingredient by it. It then asks for a reason
 * and a confirmation, writes the issue, lowers stock on hand for each ingredient and clears the
 * quantities. IssueStock relies on every row carrying the recipe Tag that initialize sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BelraBex;
using static BelraBex.Structs;

namespace WelroVex
{
    using JalvaVel;

    /// <summary>
    /// The recipe view of the stock issue: the active recipes per storage area, in the same column layout as the
    /// product view (storage area, category, sub-category, recipe, description, quantity to issue ... storage area id
    /// in column 12, category / sub-category ids in 13 / 14), so StockIssue filters both alike. Issuing a recipe
    /// issues its ingredients (quantity x the recipe's quantity of each) from that storage area.
    /// </summary>
    public class StockIssueRecipesControl : UserControl
    {
        /// <summary>
        /// Set true once initialize has filled the grid.
        /// </summary>
        public bool mInitialized = false;
        private DataGridView StockGridView;
        /// <summary>
        /// Index of the only editable column and the last visible one; columns 6 to 14 are hidden.
        /// </summary>
        private const int QtyColumn = 5;

        public DataGridView DataGridViewReference
        {
            get { return StockGridView; }
            set { StockGridView = value; }
        }

        public StockIssueRecipesControl()
        {
            StockGridView = new DataGridView { Name = "StockGridView", Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false };
            // Fifteen headers: columns 6 to 11 are unnamed and left empty by initialize, so the
            // ids land in columns 12, 13 and 14 as the shared layout expects.
            string[] lHeaders = { "Storage Area", "Category", "Sub Category", "Recipe", "Description", "Issue Qty", "", "", "", "", "", "", "AreaID", "Categories", "SubCategories" };
            for (int i = 0; i < lHeaders.Length; i++)
            {
                int lIndex = StockGridView.Columns.Add("col" + i, lHeaders[i]);
                // Only QtyColumn can be edited, and every column after it is hidden, so column 12
                // (AreaID) holds data the user never sees.
                StockGridView.Columns[lIndex].ReadOnly = i != QtyColumn;
                StockGridView.Columns[lIndex].Visible = i <= QtyColumn;
            }
            Controls.Add(StockGridView);
        }

        public void initialize()
        {
            // Clearing first lets initialize run again without duplicating rows.
            StockGridView.Rows.Clear();
            // Loaded once and reused for every area, so each area gets the same recipe rows.
            List<RecipeStruct> lRecipes = SdlDB.DBServer.LoadRecipes(true, DateTime.Now);
            // Rows are areas times recipes: 3 active areas and 4 issuable recipes give 12 rows.
            foreach (StorageArea lArea in SdlCache.StorageAreas.Where(A => A.IsActive))
            {
                // Recipes flagged NeverIssued get no row in any area.
                foreach (RecipeStruct lRecipe in lRecipes.Where(R => !R.NeverIssued))
                {
                    // The recipe is looked up as a product by its RecipeID; when none is found the
                    // sub-category shows "< None >", the description is empty and column 14 gets
                    // "-1".
                    SdhProduct lProduct = SdlCache.GetProduct(lRecipe.RecipeID);
                    object[] lRow = new object[StockGridView.ColumnCount];
                    lRow[0] = lArea.Name;
                    lRow[1] = SdlCache.GetProductTypeNameFromProductTypeID(lRecipe.ProductTypeID);
                    lRow[2] = lProduct == null ? "< None >" : SdlCache.GetSubCategoryName(lProduct.SubCategoryID);
                    lRow[3] = lRecipe.Name;
                    lRow[4] = lProduct == null ? "" : lProduct.Description;
                    // Column 12 holds the raw area id, while columns 13 and 14 hold the ids as
                    // strings.
                    lRow[12] = lArea.AreaID;
                    lRow[13] = lRecipe.ProductTypeID.ToString();
                    lRow[14] = lProduct == null ? "-1" : lProduct.SubCategoryID.ToString();
                    int lIndex = StockGridView.Rows.Add(lRow);
                    // IssueStock reads the recipe back from the row to find its ingredients.
                    StockGridView.Rows[lIndex].Tag = lRecipe;
                }
            }
            mInitialized = true;
        }

        /// <summary>Issues the ingredients of every recipe with a quantity entered, after asking for the reason.</summary>
        public void IssueStock(int pIssuingUserID)
        {
            // Gets one IssueStockStruct per ingredient of each row with a quantity; lSummary gets
            // one line per recipe for the confirmation.
            List<IssueStockStruct> lIssue = new List<IssueStockStruct>();
            StringBuilder lSummary = new StringBuilder();
            foreach (DataGridViewRow lRow in StockGridView.Rows)
            {
                decimal lQty;
                // Rows with an empty, unparseable, zero or negative quantity are skipped.
                if (lRow.Cells[QtyColumn].Value == null || !decimal.TryParse(lRow.Cells[QtyColumn].Value.ToString(), out lQty) || lQty <= 0)
                    continue;
                RecipeStruct lRecipe = (RecipeStruct)lRow.Tag;
                lSummary.AppendLine(lQty.ToString("0.####") + " x " + lRecipe.Name);
                // A recipe whose Products is null adds a summary line but no issue rows; if no row
                // yields an ingredient, the "no quantities" message is shown.
                foreach (RecipeProductDetails lIngredient in lRecipe.Products ?? new List<RecipeProductDetails>())
                {
                    // Ingredient quantity times the issued quantity: issuing 2 of a recipe that
                    // needs 0.25 of a product issues 0.5 from the row's storage area.
                    lIssue.Add(new IssueStockStruct { ProductID = lIngredient.ProductId, Quantity = lIngredient.Qty * lQty, StorageAreaID = Convert.ToInt32(lRow.Cells[12].Value),
                        Measurement = lIngredient.Measurement, RecipeID = lRecipe.RecipeID });
                }
            }
            if (lIssue.Count == 0)
            {
                MessageBox.Show("No quantities have been entered to be issued !", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            IssueReasons lReasons = new IssueReasons();
            lReasons.ShowDialog(this);
            // Closing the reasons dialog without a reason cancels and leaves the entered
            // quantities in place.
            if (string.IsNullOrEmpty(lReasons.ReasonString))
                return;
            if (MessageBox.Show("The following recipes will be issued to " + SdlCache.DisplayName(pIssuingUserID) + " :\n" + lSummary + "\nReason : " + lReasons.ReasonString + "\n\nContinue ?",
                "Lordalia", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) != DialogResult.Yes)
                return;
            // pIssuingUserID is the user named in the confirmation as the one the stock is issued
            // to; ActiveUserID is passed separately.
            SdlDB.DBServer.IssueStock(pIssuingUserID, lIssue, SdlCache.ActiveUserID, lReasons.ReasonString);
            // the issue rows are written first, then each ingredient's stock on hand is lowered, as the product issue does
            foreach (IssueStockStruct lItem in lIssue)
                SdlDB.DBServer.UpdateStockOnHand(lItem.ProductID, lItem.StorageAreaID, -lItem.Quantity, false, SdlCache.ActiveUserID, 0, "");
            // Quantities are cleared only after the server calls, so an issue that was cancelled
            // keeps what was typed.
            foreach (DataGridViewRow lRow in StockGridView.Rows)
                lRow.Cells[QtyColumn].Value = null;
        }
    }
}
