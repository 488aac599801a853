using System;
using System.Windows.Forms;
using BelraBex;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;

    // The re-order level's unit on the product form: the level is stored in the product's base unit (ml, mg or
    // units) and shown as a number of the chosen size.
    public partial class FennolioProduct
    {
        /// <summary>The base-unit amount of the size chosen (ml for volume, mg for weight), 0 for units or no size.</summary>
        private int selectedSizeAmount()
        {
            if (SizeComboBox.SelectedItem == null)
                return 0;
            SdlCache.ComboStruct lStruct = (SdlCache.ComboStruct)SizeComboBox.SelectedItem;
            if (mProduct.MeasurementTypeID == (int)BelraBex.Enums.MeasurementTypes.Volume)
            {
                ProductVolume lVolume = SdlCache.GetProductVolume(lStruct.mID);
                return lVolume == null ? 0 : lVolume.AmountInML;
            }
            if (mProduct.MeasurementTypeID == (int)BelraBex.Enums.MeasurementTypes.Weight)
            {
                ProductWeight lWeight = SdlCache.GetProductWeight(lStruct.mID);
                return lWeight == null ? 0 : lWeight.AmountInMG;
            }
            return 0;
        }

        /// <summary>Shows the stored re-order level in units of the chosen size, with the size beside it.</summary>
        private void setReOrderMeasurementType()
        {
            int lAmount = selectedSizeAmount();
            if (mProduct.MeasurementTypeID == (int)BelraBex.Enums.MeasurementTypes.Unit || lAmount <= 0)
            {
                ReOrderLevelMeasurementLabel.Text = "units";
                ReOrderLevelTextBox.Text = mProduct.ReOrderLevel.ToString();
                return;
            }
            ReOrderLevelMeasurementLabel.Text = "x " + ((SdlCache.ComboStruct)SizeComboBox.SelectedItem).mDesc;
            ReOrderLevelTextBox.Text = getDBBalanceAsUnits(mProduct.ReOrderLevel, lAmount).ToString();
        }

        /// <summary>A new size becomes the product's sales quantity (in the base unit); the re-order level follows it.</summary>
        private void SizeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!mAllowMeasurementChange)
                return;
            int lAmount = selectedSizeAmount();
            if (lAmount > 0 && !IsBulkProductCheckBox.Checked)
                mProduct.SalesQuantity = lAmount;
            setReOrderMeasurementType();
        }
    }
}

namespace WelroVex
{
    using JalvaVel;

    // Saving the product form: the checks of inputOK, the fields the form shows written back to the product (the
    // four bound flags reach it through their bindings), and the product saved through the server.
    public partial class FennolioProduct
    {
        public bool Save(bool pCheckSmallProduct)
        {
            if (!inputOK(pCheckSmallProduct))
                return false;

            mProduct.Name = NameTextBox.Text.Trim();
            mProduct.Description = DescTextBox.Text.Trim();
            mProduct.BarCode = textBoxBarCode.Text.Trim();
            mProduct.IsActive = IsActiveCheckBox.Checked;
            double lMargin;
            if (double.TryParse(ProfitMarginTextBox.Text.Trim(), out lMargin))
                mProduct.ProfitMargin = lMargin;
            mProduct.CanBePurchased = checkBoxCanBePurchased.Checked;
            mProduct.SoldViaScale = checkBoxSoldViaScale.Checked;
            mProduct.OwnWebsiteProduct = OwnWebsiteCheckBox.Checked;
            mProduct.IsRecipe = RecipeCheckBox.Checked;
            mProduct.IsStockItem = StockItemCheckBox.Checked;
            mProduct.IsBulkProduct = IsBulkProductCheckBox.Checked;
            mProduct.NeverSold = !NeverSoldCheckBox.Checked;        // the check box is "Can be sold"
            mProduct.NeverIssued = !NeverIssuedCheckBox.Checked;    // the check box is "Can be issued"
            decimal lCost;
            if (!CostPriceTextBox.ReadOnly && decimal.TryParse(CostPriceTextBox.Text.Trim(), out lCost))
                mProduct.CostPrice = lCost;
            mProduct.CanBeSoldSmallerUnits = CanBeSoldRadioButton.Checked;
            mProduct.NeverSoldSmallerUnits = NeverSoldRadioButton.Checked;
            mProduct.OnlySoldSmallerUnits = MustOnlyBeSoldRadioButton.Checked;

            if (!SdlDB.DBServer.SaveProduct(ref mProduct))
            {
                MessageBox.Show(this, "Could not save the product !", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            SdlCache.Products = SdlDB.DBServer.LoadAllProducts();
            mRefreshProductsList = true;
            return true;
        }
    }

    // Saving the room form: its checks, name, description and active flag written back, the room saved.
    public partial class FennolioAccomProduct
    {
        public bool Save(bool pCheckSmallProduct)
        {
            if (!inputOK(pCheckSmallProduct))
                return false;

            mProduct.Name = NameTextBox.Text.Trim();
            mProduct.Description = DescTextBox.Text.Trim();
            mProduct.IsActive = IsActiveCheckBox.Checked;
            if (!SdlDB.DBServer.SaveProduct(ref mProduct))
            {
                MessageBox.Show(this, "Could not save the room !", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            SdlCache.Products = SdlDB.DBServer.LoadAllProducts();
            return true;
        }
    }
}
