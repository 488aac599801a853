/*
 * Filters the product picker's grid by category and sub-category. loadSubCategories rebuilds the
 * sub-category combo from the cache for the selected category and resets it to "< ALL >".
 * checkProduct then reads both combos to decide each row's visibility.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using BelraBex;

namespace WelroVex
{
    using JalvaVel;

    // The product picker's category filter: its sub-category list and the row check.
    public partial class GoodsRecieveProductSelect
    {
        /// <summary>
        /// Lists only the active sub-categories of the category, sorted by name. With no category
        /// selected (id 0 or below) the list holds only "&lt; ALL &gt;".
        /// </summary>
        private void loadSubCategories()
        {
            int lCategoryID = CategoryComboBox.SelectedItem == null ? -1 : ((SdlCache.ComboStruct)CategoryComboBox.SelectedItem).mID;
            SubCatComboBox.BeginUpdate();
            SubCatComboBox.Items.Clear();
            SdlCache.ComboStruct lAll = new SdlCache.ComboStruct { mDesc = "< ALL >", mID = -1 };
            SubCatComboBox.Items.Add(lAll);
            if (lCategoryID > 0)
            {
                foreach (SubCategory lSub in SdlCache.SubCategories.Where(S => S.IsActive && S.ProductTypeID == lCategoryID).OrderBy(S => S.Name))
                    SubCatComboBox.Items.Add(new SdlCache.ComboStruct { mDesc = lSub.Name, mID = lSub.SubCategoryID });
            }
            // Selecting "< ALL >" (id -1) ensures a sub-category of the previous category never
            // stays selected.
            SubCatComboBox.SelectedItem = lAll;
            SubCatComboBox.EndUpdate();
        }

        /// <summary>Shows the row when its product is in the selected category and sub-category; selected rows stay shown.</summary>
        private void checkProduct(DataGridViewRow pRow)
        {
            // The grid's new-entry row carries no product tag.
            if (pRow.IsNewRow)
                return;
            // Ticked rows stay shown whatever the filter; Convert.ToBoolean reads a null cell as
            // false.
            if (Convert.ToBoolean(pRow.Cells["Selected"].Value))
            {
                pRow.Visible = true;
                return;
            }
            // The row tag holds the product id. A product missing from the cache hides the row.
            SdhProduct lProduct = SdlCache.GetProduct(Convert.ToInt32(pRow.Tag));
            int lCategoryID = CategoryComboBox.SelectedItem == null ? -1 : ((SdlCache.ComboStruct)CategoryComboBox.SelectedItem).mID;
            int lSubCategoryID = SubCatComboBox.SelectedItem == null ? -1 : ((SdlCache.ComboStruct)SubCatComboBox.SelectedItem).mID;
            // An id of 0 or below passes anything. For example, category 3 with sub-category -1
            // shows every product of type 3.
            bool lVisible = lProduct != null
                && (lCategoryID <= 0 || lProduct.ProductTypeID == lCategoryID)
                && (lSubCategoryID <= 0 || lProduct.SubCategoryID == lSubCategoryID);
            // Deselects the row before hiding it, so hidden rows drop out of the grid's selection.
            if (!lVisible && pRow.Selected)
                pRow.Selected = false;
            pRow.Visible = lVisible;
        }
    }
}
