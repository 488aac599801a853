/*
 * Rebuilds the stock planner's sub-category list for the chosen category and decides whether a
 * planner grid row is shown under the current filters. checkProduct reads every filter control on
 * each call, so it can be run for each row after any filter change.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using BelraBex;

namespace WelroVex
{
    using JalvaVel;

    // The stock planner's filter: its sub-category list and the row check.
    public partial class StockPlanner
    {
        /// <summary>
        /// Only a chosen category (id above 0) lists its active sub-categories, sorted by name;
        /// otherwise only "&lt; ALL &gt;" is offered, and "&lt; ALL &gt;" is selected in both
        /// cases.
        /// </summary>
        private void loadSubCategories()
        {
            int lCategoryID = CategoryComboBox.SelectedItem == null ? -1 : ((SdlCache.ComboStruct)CategoryComboBox.SelectedItem).mID;
            SubCategoriesComboBox.BeginUpdate();
            SubCategoriesComboBox.Items.Clear();
            SdlCache.ComboStruct lAll = new SdlCache.ComboStruct { mDesc = "< ALL >", mID = -1 };
            SubCategoriesComboBox.Items.Add(lAll);
            if (lCategoryID > 0)
            {
                foreach (SubCategory lSub in SdlCache.SubCategories.Where(S => S.IsActive && S.ProductTypeID == lCategoryID).OrderBy(S => S.Name))
                    SubCategoriesComboBox.Items.Add(new SdlCache.ComboStruct { mDesc = lSub.Name, mID = lSub.SubCategoryID });
            }
            // Selecting by reference works because lAll is the same instance added above.
            SubCategoriesComboBox.SelectedItem = lAll;
            SubCategoriesComboBox.EndUpdate();
        }

        /// <summary>Shows the row when its product is in the storage area, category and sub-category chosen and matches the search text.</summary>
        private void checkProduct(DataGridViewRow pRow)
        {
            // The grid's blank new row has no product Tag and is left unchanged.
            if (pRow.IsNewRow)
                return;
            SdhProduct lProduct = SdlCache.GetProduct(Convert.ToInt32(pRow.Tag));
            int lAreaID = StorageAreaComboBox.SelectedItem == null ? -1 : ((SdlCache.ComboStruct)StorageAreaComboBox.SelectedItem).mID;
            int lCategoryID = CategoryComboBox.SelectedItem == null ? -1 : ((SdlCache.ComboStruct)CategoryComboBox.SelectedItem).mID;
            int lSubCategoryID = SubCategoriesComboBox.SelectedItem == null ? -1 : ((SdlCache.ComboStruct)SubCategoriesComboBox.SelectedItem).mID;
            string lSearch = SearchTextBox.Text.Trim().ToUpper();
            // The storage-areas cell's Tag holds the product's area ids as text: a Tag of "3; 7"
            // is split on comma, semicolon or bar and trimmed into 3 and 7, so area 7 matches and
            // area 5 does not.
            string lAreas = Convert.ToString(pRow.Cells[hdrStorageAreas.Index].Tag);
            // Rows whose product is not in the cache are always hidden.
            bool lVisible = lProduct != null
                && (lAreaID <= 0 || lAreas.Split(',', ';', '|').Select(A => A.Trim()).Contains(lAreaID.ToString()))
                && (lCategoryID <= 0 || lProduct.ProductTypeID == lCategoryID)
                && (lSubCategoryID <= 0 || lProduct.SubCategoryID == lSubCategoryID)
                && (lSearch.Length == 0 || (lProduct.Name ?? "").ToUpper().Contains(lSearch) || (lProduct.Description ?? "").ToUpper().Contains(lSearch));
            // A row being hidden is deselected first.
            if (!lVisible && pRow.Selected)
                pRow.Selected = false;
            pRow.Visible = lVisible;
        }
    }
}
