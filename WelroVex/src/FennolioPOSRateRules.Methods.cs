/*
 * Keeps mRateNameID, mProductTypeID and mProductID in step with their combos, using -1 for "< ALL
 * >" or no selection.
 */
using System;
using System.Windows.Forms;

namespace WelroVex
{
    using JalvaVel;

    // The rule's rate, category and product as chosen in their combos ("< ALL >" = -1); a category narrows the products.
    public partial class FennolioPosRateRules
    {
        private static int comboID(ComboBox pCombo)
        {
            return pCombo.SelectedItem == null ? -1 : ((SdlCache.ComboStruct)pCombo.SelectedItem).mID;
        }

        private void RateComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            mRateNameID = comboID(RateComboBox);
        }

        private void CatogaryComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // While the combo is disabled, selection changes leave mProductTypeID and the product
            // list alone.
            if (!CategoryComboBox.Enabled)
                return;
            mProductTypeID = comboID(CategoryComboBox);
            // The product combo is rebuilt for the new category.
            loadProductComboBox();
        }

        private void ProductComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Likewise, a disabled product combo leaves mProductID unchanged.
            if (!ProductComboBox.Enabled)
                return;
            mProductID = comboID(ProductComboBox);
        }
    }
}
