using System;
using System.Windows.Forms;
using BelraBex;

namespace WelroVex
{
    using JalvaVel;

    // The smaller unit of a product: shown from the product and its master, and saved as a small product linked
    // to the master (its SmallUnitsProductID), with the price put on the rates.
    public partial class SmallUnitProducts
    {
        /// <summary>Shows the small product and its master's category in the form.</summary>
        private void initProduct()
        {
            mProduct = mProduct.ProductID > 0 ? SdlCache.GetProduct(mProduct.ProductID) ?? mProduct : mProduct;
            NameTextBox.Text = mProduct.Name;
            DescTextBox.Text = mProduct.Description;
            textBoxBarCode.Text = mProduct.BarCode;
            TypeTextBox.Text = SdlCache.GetProductTypeNameFromProductTypeID(mMasterProduct.ProductTypeID);
            MasterTextBox.Text = mMasterProduct.Name;
            IsActiveCheckBox.Checked = mProduct.IsActive;
            SalesQtyTextBox.Text = mProduct.SalesQuantity > 0 ? mProduct.SalesQuantity.ToString("0.####") : "";
            ProfitMarginTextBox.Text = mProduct.ProfitMargin.ToString("0.00");
            NeverSoldCheckBox.Checked = !mProduct.NeverSold;       // the check box is "Can be sold"
            NeverIssuedCheckBox.Checked = !mProduct.NeverIssued;   // the check box is "Can be issued"
            CanBeSoldAsDoubleCbx.Checked = mProduct.CanBeSoldAsDouble;
            if (mProduct.ProductID > 0)
                textBoxPrice.Text = SdlDB.DBServer.GetProductPriceWeb(SdlCache.ActiveVenueDefaultRateNameID, mProduct.ProductID).ToString("0.00");
            setLastCostPrice();
        }

        /// <summary>Saves the small product (in the master's category) and links it to the master; a new one is put on the rates.</summary>
        private bool save()
        {
            if (!inputOK())
                return false;
            bool lIsNew = mProduct.ProductID <= 0;

            mProduct.Name = NameTextBox.Text.Trim();
            mProduct.Description = DescTextBox.Text.Trim();
            mProduct.BarCode = textBoxBarCode.Text.Trim();
            mProduct.IsActive = IsActiveCheckBox.Checked;
            mProduct.ProductTypeID = mMasterProduct.ProductTypeID;
            mProduct.IsSmallProduct = true;
            mProduct.MasterProductID = mMasterProduct.ProductID;
            mProduct.MeasurementTypeID = mMasterProduct.MeasurementTypeID;
            decimal lQty;
            if (decimal.TryParse(SalesQtyTextBox.Text.Trim(), out lQty))
                mProduct.SalesQuantity = lQty;
            double lMargin;
            if (double.TryParse(ProfitMarginTextBox.Text.Trim(), out lMargin))
                mProduct.ProfitMargin = lMargin;
            mProduct.NeverSold = !NeverSoldCheckBox.Checked;
            mProduct.NeverIssued = !NeverIssuedCheckBox.Checked;
            mProduct.CanBeSoldAsDouble = CanBeSoldAsDoubleCbx.Checked;
            mProduct.CostPrice = mLastCostPrice;
            if (SubCategoryComboBox.SelectedItem != null)
                mProduct.SubCategoryID = ((SdlCache.ComboStruct)SubCategoryComboBox.SelectedItem).mID;
            if (MealCategoryComboBox.SelectedItem != null)
                mProduct.MealCategoryID = ((SdlCache.ComboStruct)MealCategoryComboBox.SelectedItem).mID;

            if (!SdlDB.DBServer.SaveProduct(ref mProduct))
            {
                MessageBox.Show(this, "Could not save the product !", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            if (mMasterProduct.ProductID > 0 && mMasterProduct.SmallUnitsProductID != mProduct.ProductID)
            {
                mMasterProduct.SmallUnitsProductID = mProduct.ProductID;
                SdlDB.DBServer.SaveProduct(ref mMasterProduct);
            }
            SdlCache.Products = SdlDB.DBServer.LoadAllProducts();
            doRates(lIsNew);
            return true;
        }
    }
}
