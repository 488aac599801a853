/*
 * Edits one product in a WinForms user control. An initialise overload loads or receives the
 * SdhProduct into mProduct, and initProduct then copies its fields into the controls, binds four
 * check boxes to it, and enables or disables sections by product type, recipe, stock, bulk and
 * permission state. Event handlers keep mProduct and the controls in step and recompute price
 * incl. and excl. tax, GP amount and GP% from whichever price box changed. They also guard stock,
 * recipe, smaller-unit and rate links with database queries and prompts. Shared flags such as
 * mIgnore, mIgnoreTextChanged, mAllowMeasurementChange and mIsInitProd stop handlers from reacting
 * while code sets controls itself, so each flag must be raised before the control is changed.
 * Balances and re-order levels are converted between stored base amounts and display units using
 * the size amount, or 1000 and 1000000 for bulk volume and weight.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using JalvaVel;
using SharedUtils;
using BelraBex;
using static BelraBex.Enums;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    public partial class FennolioProduct : UserControl
    {
        #region data members
        /// <summary>
        /// Allowed characters for the name and barcode boxes, in the comma-separated form that
        /// FennolioValidateText.initialise takes.
        /// </summary>
        private const string FIELDCHARACTERS = "a-z,A-Z,0-9,&, ,’,`,´,',.,-,+,(,),/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü";

        /// <summary>
        /// The product being edited. It is public, and every handler reads and writes it directly.
        /// An initialise overload must set it before initProduct runs; while it is null,
        /// initProduct returns without touching any control.
        /// </summary>
        public SdhProduct mProduct;
        /// <summary>
        /// Copy returned by ShallowCloseProduct when an existing product is loaded by ID. Close
        /// hands it to ResetProduct so the cached product loses unsaved edits. It is only set by
        /// that overload, and Close does nothing while it is null.
        /// </summary>
        private SdhProduct mClonedProduct;
        /// <summary>
        /// Selling price parsed from textBoxPrice by doRates, or 0 when the text does not parse.
        /// disableSalesSection writes it back into the price box when the product becomes sellable
        /// again.
        /// </summary>
        private decimal mPrice;
        /// <summary>
        /// Set once the smaller-unit dialog has been shown from this control, and never cleared
        /// here. It is read through RefreshProductsList.
        /// </summary>
        private bool mRefreshProductsList;
        /// <summary>
        /// When true, stock-related changes (stock item, bulk, measurement) must pass
        /// mayChangeStockProduct first. initProduct clears it while loading and sets it at the end.
        /// mayChangeStockProduct clears it when there is no stock history or the history has been
        /// cleared; revertChanges and isStockLinked set it again.
        /// </summary>
        private bool mIsStockLinked;
        /// <summary>
        /// Cost behind the price and margin calculations. It holds the last goods-received price,
        /// falling back to the product's CostPrice when that is zero or less; recipes always use
        /// CostPrice. CostPriceTextBox_TextChanged replaces it with the typed value.
        /// </summary>
        private decimal mLastCostPrice;
        /// <summary>
        /// Re-entrancy guard for the four linked price boxes. Each price handler raises it before
        /// writing the other boxes, so their TextChanged handlers return at once, and lowers it
        /// when done.
        /// </summary>
        private bool mIgnoreTextChanged;
        /// <summary>
        /// True for new products and for products SdlCache reports as non-accommodation. It decides
        /// whether the stock section and the starting prices are loaded, and whether the rate
        /// checks in checkRemoveProductFromRate apply.
        /// </summary>
        private bool mIsNonAccommodation;
        /// <summary>
        /// mIgnore starts true, so the measurement, cost-price and smaller-unit handlers fired
        /// while initProduct fills controls do nothing; initProduct lowers it partway through. The
        /// three radio handlers treat it as one-shot: they clear it on the call they skip.
        /// mAllowBulk feeds IsBulkProductCheckBox.Enabled and is cleared once stock history blocks
        /// changes. While mAllowMeasurementChange is false, the stock and bulk check-box handlers
        /// return early.
        /// </summary>
        private bool mIgnore = true, mAllowBulk = true, mAllowMeasurementChange = true;
        /// <summary>
        /// Stops IsActiveCheckBox_CheckedChanged from reacting while it re-checks the box itself.
        /// After a successful deactivation it is left true, so this handler ignores the box until
        /// RemoveSmallUnitButton_Click or a refusal path clears it.
        /// </summary>
        private bool mIgnoreDeleteCheckChanged;
        /// <summary>
        /// False until initProduct finishes, so a GP% over 99.99 reached while loading resets the
        /// price without a message box.
        /// </summary>
        private bool mShowProfitMarginMessage;
        /// <summary>
        /// Guards checkRemoveProductFromRate while it re-checks NeverSoldCheckBox after the user
        /// answers No. Once the user answers Yes it stays true, and later calls with pJustCheck
        /// true return false at once.
        /// </summary>
        private bool mIgnoreNeverSoldCheckChanged;
        /// <summary>
        /// Public flag set by buttonUpdateRate_Click and cleared by every change to textBoxPrice.
        /// </summary>
        public bool mUpdatePriceButtonClicked;
        /// <summary>
        /// Price of the product on the active venue's default rate, read when an existing
        /// non-accommodation product is loaded. It seeds the price and margin boxes in initProduct.
        /// </summary>
        private decimal mLoadedSellingPrice;
        /// <summary>
        /// True only while initProduct runs. enableSmallestUnit, productLinkedToRecipe and
        /// checkRemoveProductFromRate read it to skip prompts and database writes fired by loading.
        /// </summary>
        private bool mIsInitProd;
        /// <summary>
        /// Smaller-unit product chosen for removal by removeSmallerProduct. Nothing is written for
        /// it until saveRemoveSmallerProduct runs, which then clears it.
        /// </summary>
        private SdhProduct mSmallerProdToRemove;
        #endregion

        #region controls
        private TextBox NameTextBox;
        private Button Iconbutton;
        private Label NameLabel;
        private Label DescLabel;
        private TextBox DescTextBox;
        private CheckBox PackageCheckBox;
        private CheckBox StockItemCheckBox;
        private GroupBox StockItemGroupBox;
        private TextBox ReOrderLevelTextBox;
        private Label ReOrderLevelLabel;
        private TextBox ProfitMarginTextBox;
        private Label ProfitMarginLabel;
        private Label MainSubCategoryLabel;
        private ComboBox SubCategoryComboBox;
        /// <summary>
        /// Checked means the product can be sold. It is loaded as the inverse of
        /// mProduct.NeverSold.
        /// </summary>
        private CheckBox NeverSoldCheckBox;
        private CheckBox IsActiveCheckBox;
        private Button ChangeButton;
        private TextBox TypeTextBox;
        private Label MainTypeLabel;
        private CheckBox RecipeCheckBox;
        /// <summary>
        /// The three smaller-unit radios mirror OnlySoldSmallerUnits, NeverSoldSmallerUnits and
        /// CanBeSoldSmallerUnits. All three can be unchecked when none of those flags is set.
        /// </summary>
        private RadioButton MustOnlyBeSoldRadioButton;
        private RadioButton NeverSoldRadioButton;
        private RadioButton CanBeSoldRadioButton;
        private Button ChangeSmallestUnitButton;
        private TextBox SmallestUnitTextBox;
        private Label SmallestUnitLabel;
        private Button RemoveSmallUnitButton;
        private Label EmployeeLabel;
        private ComboBox MealCategoryComboBox;
        private Label MeasureLabel;
        private ComboBox UnitsOfMeasureComboBox;
        private Label SizeLabel;
        private GroupBox SmallerUnitGroupBox;
        /// <summary>
        /// Checked means the product can be issued. It is loaded as the inverse of
        /// mProduct.NeverIssued.
        /// </summary>
        private CheckBox NeverIssuedCheckBox;
        private Label CostLabel;
        private CheckBox OwnWebsiteCheckBox;
        private Button Category2ChangeButton;
        private TextBox Category2TextBox;
        private Label Category2Label;
        private ComboBox SubCategory2ComboBox;
        private Label SubCategory2Label;
        private Button Category3ChangeButton;
        private TextBox Category3TextBox;
        private Label Category3Label;
        private ComboBox SubCategory3ComboBox;
        private Label SubCategory3Label;
        private Button Category4ChangeButton;
        private TextBox Category4TextBox;
        private Label Category4Label;
        private ComboBox SubCategory4ComboBox;
        private Label SubCategory4Label;
        private Button Category5ChangeButton;
        private TextBox Category5TextBox;
        private Label Category5Label;
        private ComboBox SubCategory5ComboBox;
        private Label SubCategory5Label;
        /// <summary>
        /// Holds the category 2 to 5 controls, so accommodation and conference products can have
        /// all of them disabled at once.
        /// </summary>
        private Panel ExtraCategoriesPanel;
        private TextBox textBoxPrice;
        private Label labelPrice;
        private Button buttonUpdatePrice;
        private Button buttonUpdateRate;
        private CheckBox checkBoxCanBePurchased;
        private CheckBox IsBulkProductCheckBox;
        private ComboBox SizeComboBox;
        private ComboBox ReOrderEmployee1ComboBox;
        private Label ReOrderLabel1;
        private Label StockOnHandLabel;
        private Label ProfitLabel;
        private Label label1;
        private TextBox textBoxBarCode;
        private TextBox CostPriceTextBox;
        /// <summary>
        /// Switched on and off together with CostPriceTextBox.ReadOnly throughout, so it only shows
        /// while the cost cannot be typed.
        /// </summary>
        private ToolTip ToolTipCostPrice;
        private TextBox textBoxPriceExcl;
        private Label label3;
        private TextBox ProfitMarginAmount;
        private Label label2;
        private Button buttonResetCalculations;
        private CheckBox MaySwopInPosCbx;
        private GroupBox ScaleGroupBox;
        private Label ScalePriceLabel;
        private Label ScaleProdIDLabel;
        private Button GenerateButton;
        private TextBox ScaleProdIDTextBox;
        private TextBox ScalePriceTextBox;
        private Button ClearButton;
        private CheckBox CanBeSoldAsDoubleCbx;
        private Button ModifiersButton;
        private Button ModifierRulesButton;
        private CheckBox checkBoxPermitWithinRecipe;
        private CheckBox checkBoxSoldViaScale;
        private TextBox textBoxRRP;
        private Label labelRRP;
        private Label ReOrderLevelMeasurementLabel;
        /// <summary>
        /// Container that owns the cost-price tooltip; Dispose releases it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        #endregion

        #region properties
        public bool RefreshProductsList
        {
            // Stays true once the smaller-unit dialog has been shown; nothing in this control
            // resets it.
            get { return mRefreshProductsList; }
        }
        #endregion

        #region constructors
        #region constructor / Desctructor

        /// <summary>
        /// Builds the controls only. One of the initialise overloads must run before the control
        /// holds a product.
        /// </summary>
        public FennolioProduct()
        {
            InitializeComponent();
        }

        #endregion
        #endregion

        #region class functions
        /// <summary>
        /// Starts a new product from LoadProduct(-1) with no type.
        /// </summary>
        public void initialise()
        {
            mProduct = SdlDB.DBServer.LoadProduct(-1);
            initProduct();
            // Repeats the last enable step of initProduct. It still takes effect when initProduct
            // returned early, for example with no database connection.
            textBoxPrice.Enabled = this.mProduct.IsTaxable;
        }
        /// <summary>
        /// Starts a new product flagged as a recipe and not a stock item. The flags are set before
        /// initProduct so its recipe branches apply.
        /// </summary>
        public void initialise(bool pIsRecipe)
        {
            mProduct = SdlDB.DBServer.LoadProduct(-1);
            mProduct.IsRecipe = true;
            mProduct.IsStockItem = false;
            initProduct();
        }
        /// <summary>
        /// With prodID zero or less, loads a new product of the given type. Otherwise it takes the
        /// cached product and keeps a clone for Close. Either way CanBePurchased comes from the
        /// caller.
        /// </summary>
        public void initialise(int prodTypeID, int prodID, bool pCanBePurchased)
        {
            /* New_item, add selected product type to product and initialise for saving for new item*/
            if (prodID <= 0)
            {
                mProduct = SdlDB.DBServer.LoadProduct1(prodTypeID, -1);
            }
            else
            {
                mProduct = SdlCache.GetProduct(prodID);
                mClonedProduct = SdlDB.DBServer.ShallowCloseProduct(ref mProduct);   // close product from changes made to db caused from changes made to mProduct
            }
            // New products count as non-accommodation; existing ones are looked up in the cache.
            mIsNonAccommodation = prodID > 0 ? SdlCache.IsNonAccommodation(prodID) : true;
            mProduct.CanBePurchased = pCanBePurchased;
            initProduct();
        }
        /// <summary>
        /// Sets the type and main sub-category. A fresh product is loaded only when prodID is
        /// negative; otherwise the product already held in mProduct is reused and overwritten.
        /// </summary>
        public void initialise(int prodTypeID, int prodID, int pSubCategoryID)
        {
            /* New_item, add selected product type to product and initialise for saving for new item*/
            if (prodID < 0)
            {
                mProduct = SdlDB.DBServer.LoadProduct(-1);
            }
            mProduct.ProductTypeID = prodTypeID;
            mProduct.SubCategoryID = pSubCategoryID;
            mIsNonAccommodation = true;
            initProduct();
        }
        /// <summary>
        /// Edits the caller's product object directly and takes no clone, so changes land in that
        /// object at once.
        /// </summary>
        public void initialise(SdhProduct product)
        {
            /* Existing item, copy product */
            mProduct = product;
            mIsNonAccommodation = SdlCache.IsNonAccommodation(mProduct.ProductID);
            initProduct();
        }

        /// <summary>
        /// May run again for the same control instance: the data bindings and the meal-category
        /// and employee lists are cleared before they are added. Returns without touching the
        /// controls when there is no product or no database connection.
        /// </summary>
        private void initProduct()
        {

            if (mProduct == null)
                return;

            /* Check to see if the database connection is in place */
            if (SdlDB.Active == false)
                return;

            // Stock checks stay off until loading ends, and mIsInitProd silences the prompts of
            // handlers fired by the assignments below.
            mIsStockLinked = false;
            mIsInitProd = true;

            /* Get Product Type Properties */
            if (mProduct.ProductTypeID > 0)
            {
                // Linear search of the cached types. When no type matches, the type box, the
                // enable states and the name validation are all left as they were.
                foreach (SdhProductType aType in SdlCache.ProductTypes)
                {
                    if (aType.ProductTypeID == mProduct.ProductTypeID)
                    {
                        this.TypeTextBox.Text = aType.Name;
                        this.PackageCheckBox.Enabled = aType.ProductTypeType == ProductTypeTypes.Other;  // only able to create a pkg on non-accommodation
                        // Barcode, POS swap and double-sale options are likewise limited to the
                        // Other type kind.
                        this.textBoxBarCode.Enabled = aType.ProductTypeType == ProductTypeTypes.Other;
                        this.MaySwopInPosCbx.Enabled = aType.ProductTypeType == ProductTypeTypes.Other;
                        this.CanBeSoldAsDoubleCbx.Enabled = aType.ProductTypeType == ProductTypeTypes.Other;

                        // Accommodation names are capped at 15 characters. Other names use the
                        // column length reported for SdlProducts.Name.
                        if (aType.ProductTypeType == ProductTypeTypes.Accommodation)
                            FennolioValidateText.initialise(this.NameTextBox, 15, FIELDCHARACTERS);
                        else
                            FennolioValidateText.initialise(this.NameTextBox, SdlCache.UIColumnLength("SdlProducts", "Name"), FIELDCHARACTERS);

                        FennolioValidateText.initialise(this.textBoxBarCode, SdlCache.UIColumnLength("SdlProducts", "BarCode"), FIELDCHARACTERS, true);

                        break;
                    }
                }
            }
            else if (mProduct.IsRecipe || mProduct.ProductID <= 0)
            {
                if (mProduct.ProductTypeID <= 0)
                {
                    // Recipes and unsaved products without a type still get name validation using
                    // the column length.
                    FennolioValidateText.initialise(this.NameTextBox, SdlCache.UIColumnLength("SdlProducts", "Name"), FIELDCHARACTERS);
                }
            }
            /* Minibar items cannot be changed to recipe from the POS - so don't have to worry about their price/profit margin */
            if (mProduct.ProductID > 0 && mProduct.ProductID < 1000)
            {
                // Products with IDs from 1 to 999 get stock, recipe, sale, purchase, issue, bulk,
                // type, package and active options locked, and purchasing and double sale switched
                // off. The sale and issue boxes are read again from the product further down.
                StockItemCheckBox.Enabled = RecipeCheckBox.Enabled = NeverSoldCheckBox.Enabled = checkBoxCanBePurchased.Enabled = NeverIssuedCheckBox.Enabled = IsBulkProductCheckBox.Enabled = ChangeButton.Enabled = PackageCheckBox.Enabled = IsActiveCheckBox.Enabled = false;
                NeverSoldCheckBox.Checked = NeverIssuedCheckBox.Checked = true;
                mProduct.CanBePurchased = checkBoxCanBePurchased.Checked = false;
                CanBeSoldAsDoubleCbx.Enabled = CanBeSoldAsDoubleCbx.Checked = false;
            }

            // Extra category names are shown only when set. Their sub-category lists are filled
            // later by loadAllSubCategories.
            if (mProduct.CategoryID2 > 0)
                Category2TextBox.Text = SdlCache.GetProductTypeNameFromProductTypeID(mProduct.CategoryID2);
            if (mProduct.CategoryID3 > 0)
                Category3TextBox.Text = SdlCache.GetProductTypeNameFromProductTypeID(mProduct.CategoryID3);
            if (mProduct.CategoryID4 > 0)
                Category4TextBox.Text = SdlCache.GetProductTypeNameFromProductTypeID(mProduct.CategoryID4);
            if (mProduct.CategoryID5 > 0)
                Category5TextBox.Text = SdlCache.GetProductTypeNameFromProductTypeID(mProduct.CategoryID5);

            /* Put Product's Properties into Text Boxes */
            DescTextBox.Text = mProduct.Description;
            NameTextBox.Text = mProduct.Name;
            textBoxBarCode.Text = mProduct.BarCode;
            IsActiveCheckBox.Checked = mProduct.IsActive;

            // Bindings are cleared first because initProduct can run again on the same control,
            // and binding the same property twice would throw.
            PackageCheckBox.DataBindings.Clear();
            MaySwopInPosCbx.DataBindings.Clear();
            StockItemCheckBox.DataBindings.Clear();
            CanBeSoldAsDoubleCbx.DataBindings.Clear();
            // These four boxes write straight into mProduct through data binding; the other fields
            // are copied by hand.
            PackageCheckBox.DataBindings.Add("Checked", mProduct, "IsCustomRatePackage");
            MaySwopInPosCbx.DataBindings.Add("Checked", mProduct, "MaySwopInPOS");
            StockItemCheckBox.DataBindings.Add("Checked", mProduct, "IsStockItem");
            CanBeSoldAsDoubleCbx.DataBindings.Add("Checked", mProduct, "CanBeSoldAsDouble");


            // RRP is visible and editable only when the configured ESD device is DopplerUltraX;
            // otherwise it is hidden and shows 0.00.
            textBoxRRP.Enabled = textBoxRRP.Visible = labelRRP.Visible = SdlCache.Interfaces.ESDDeviceID == (int)ESDDevices.DopplerUltraX;
            textBoxRRP.Text = SdlCache.Interfaces.ESDDeviceID == (int)ESDDevices.DopplerUltraX? mProduct.RRP.ToString("0.00") : "0.00";
            if (textBoxRRP.Enabled)
                FennolioValidateText.initialise(textBoxRRP, 10, "0-9,.");

            ProfitMarginTextBox.Text = mProduct.ProfitMargin.ToString();
            NeverSoldCheckBox.Checked = !mProduct.NeverSold;  /* Flip the state - the database column is NeverSold, but NeverSoldCheckBox is "Can be sold" */
            checkBoxCanBePurchased.Checked = mProduct.CanBePurchased;
            checkBoxSoldViaScale.Checked = mProduct.SoldViaScale;
            // Sold-via-scale can only be changed for bulk products.
            checkBoxSoldViaScale.Enabled = mProduct.IsBulkProduct;

            // A product that cannot be sold has its price, margin and rate buttons disabled. Later
            // steps may override this.
            if (!NeverSoldCheckBox.Checked)
            {
                textBoxPrice.Enabled = ProfitMarginTextBox.Enabled = buttonUpdateRate.Enabled = buttonUpdatePrice.Enabled = false;
            }
            else
            {
                textBoxPrice.Enabled = ProfitMarginTextBox.Enabled = buttonUpdateRate.Enabled = buttonUpdatePrice.Enabled = true;
            }

            NeverIssuedCheckBox.Checked = !mProduct.NeverIssued;  /* Flip the state - the database column is NeverIssued, but NeverIssuedCheckBox is "Can be issued" */
            OwnWebsiteCheckBox.Checked = mProduct.OwnWebsiteProduct;
            RecipeCheckBox.Checked = mProduct.IsRecipe;
            // Stock details and cost history load only for non-recipe, non-accommodation products.
            if (!RecipeCheckBox.Checked && mIsNonAccommodation)
            {
                StockItemCheckBox.Checked = mProduct.IsStockItem;
                CostPriceTextBox.Enabled = StockItemGroupBox.Enabled = true;
                mLastCostPrice = SdlDB.DBServer.GetProductLastPrice(mProduct.ProductID);

                // A last goods-received price wins and makes the cost box read-only with its
                // tooltip shown. Without one, the stored CostPrice is used and the box keeps its
                // designer state.
                if (mLastCostPrice <= 0)
                {
                    mLastCostPrice = mProduct.CostPrice;
                }
                else
                {
                    ToolTipCostPrice.Active = CostPriceTextBox.ReadOnly = true;
                }

                CostPriceTextBox.Text = mLastCostPrice.ToString("0.00");

                // Set Stock On Hand
                Decimal mStockOnHand = SdlDB.DBServer.GetProductBalanceInAllStorageAreas(mProduct.ProductID);
                // Converts the stored balance for display. Bulk balances are divided by 1000
                // (volume) or 1000000 (weight). Other measured products are divided by
                // SalesQuantity, so 3000 with SalesQuantity 750 shows 4. Units products, and a
                // SalesQuantity of zero, keep the raw balance.
                switch (mProduct.MeasurementTypeID)
                {
                    case 1:
                        //convert to ml
                        if (mProduct.IsBulkProduct)
                            mStockOnHand = mStockOnHand/1000;
                        else if (mProduct.SalesQuantity > 0)
                            mStockOnHand = mStockOnHand / mProduct.SalesQuantity;
                        break;
                    case 2:
                        //convert to pnd/gram
                        if (mProduct.IsBulkProduct)
                            mStockOnHand = mStockOnHand / 1000000;
                        else if (mProduct.SalesQuantity > 0)
                            mStockOnHand = mStockOnHand/mProduct.SalesQuantity;
                        break;
                }
                // Replaces every "0" in the label's text with the balance. Two decimals are used
                // only when the balance has a fractional part: 4.5 becomes "4.50" and 4 stays "4".
                StockOnHandLabel.Text = StockOnHandLabel.Text.Replace ("0", mStockOnHand.ToString().Contains(".")? mStockOnHand.ToString("0.00") : mStockOnHand.ToString() );
            }
            else
            {
                // Recipes and accommodation products are never shown as stock items.
                StockItemCheckBox.Checked = false;
                StockItemGroupBox.Enabled = false;
            }

            // Recipes cannot be stock items, issued, purchased or priced by margin here, and their
            // cost is the stored CostPrice.
            if (RecipeCheckBox.Checked)
            {
                NeverIssuedCheckBox.Enabled = true;
                StockItemCheckBox.Enabled =
                NeverIssuedCheckBox.Checked =
                ProfitMarginTextBox.Enabled =
                ProfitMarginAmount.Enabled =
                buttonResetCalculations.Enabled =
                buttonUpdateRate.Enabled =
                textBoxPriceExcl.Enabled =
                textBoxPrice.Enabled =
                checkBoxCanBePurchased.Enabled = false;
                mLastCostPrice = mProduct.CostPrice;
                CostPriceTextBox.Text = mProduct.CostPrice.ToString("0.00");
            }

            // Selecting the measurement fires UnitsOfMeasureComboBox_SelectedIndexChanged, which
            // returns early because mIgnore is still true.
            loadUnitsOfMeasure();

            /* Validate the length of the text being entered */
            FennolioValidateText.initialise(this.DescTextBox, SdlCache.UIColumnLength("SdlProducts", "Description"), "a-z,A-Z,0-9,\",/,\\,+,-,±,½,¼,°,=,_,(,),{,},[,],<,>,*,&,%,$,£,€,¥,#,@,!,:,;,’,',`,´,“,”,., ,,,?,|,ß,ê,é,ë,è,ê,É,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü");
            FennolioValidateText.initialise(this.ReOrderLevelTextBox, SdlCache.UIColumnLength("SdlProducts", "ReOrderLevel"), "0-9");
            // Price and cost accept digits and a point. The margin box also accepts a minus sign,
            // up to 7 characters.
            FennolioValidateText.initialise(this.textBoxPrice, 10, "0-9,.", true);
            FennolioValidateText.initialise(this.ProfitMarginTextBox, 7, "0-9,.,-", true);
            FennolioValidateText.initialise(this.CostPriceTextBox, SdlCache.UIColumnLength("SdlProducts", "CostPrice"), "0-9,.", true);

            // For saved non-accommodation products, the price, excl. price and both margins are
            // derived from the default-rate price and mLastCostPrice.
            if (mIsNonAccommodation && mProduct.ProductID > 0)
            {
                Decimal mPackageCost = 0;
                mLoadedSellingPrice = SdlDB.DBServer.GetProductPriceWeb(SdlCache.ActiveVenueDefaultRateNameID, mProduct.ProductID);
                if (mProduct.IsTaxable)
                {
                    // For taxable products this reads the tax percentage linked to the product's
                    // type into mPackageCost. With several rows the last one wins, and an empty
                    // value counts as 0.
                    foreach (DataRow aRow in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(@"SELECT Percentage FROM SdlTaxes sdt INNER JOIN SxProductTypeTax sxt ON sdt.TaxID = sxt.TaxID WHERE sxt.ProductTypeID = " + mProduct.ProductTypeID.ToString())).Rows)
                    {
                        mPackageCost = aRow[0].ToString().Length > 0 ? decimal.Parse(aRow[0].ToString()) : 0;
                    }

                }
                // Each box assignment below fires that box's handler, which recomputes the others
                // from it. No GP% message appears because mShowProfitMarginMessage is still false.
                SdlCache.CalculationType lCalcType = SdlCache.CalculateAmountsFromPriceIncl(mLoadedSellingPrice, mLastCostPrice, mPackageCost, this.mProduct.IsTaxable);
                ProfitMarginAmount.Text = lCalcType.mGpAmount.ToString("0.00");
                ProfitMarginTextBox.Text = lCalcType.mGpPercentage.ToString("0.00");
                textBoxPriceExcl.Text = lCalcType.mPriceExcl.ToString("0.00");
                textBoxPrice.Text = lCalcType.mPriceIncl.ToString("0.00");
            }
            Iconbutton.ImageList = SdlCache.ImageList;
            Iconbutton.ImageIndex = mProduct.ImageIndex;

            // Each list starts with a "< None >" entry with ID -1, which stays selected unless a
            // later entry matches the product.
            SdlCache.ComboStruct aCombo;
            aCombo = new SdlCache.ComboStruct();
            aCombo.mDesc = "< None >";
            aCombo.mID = -1;
            MealCategoryComboBox.Items.Clear();
            MealCategoryComboBox.Items.Add(aCombo);
            MealCategoryComboBox.SelectedItem = aCombo;

            // Only active meal categories are listed, so a product whose category is inactive
            // shows "< None >".
            foreach (SdlMealCategory aMealCategory in SdlCache.MealCategory)
            {
                if (aMealCategory.IsActive)
                {
                    aCombo.mDesc = aMealCategory.Description;
                    aCombo.mID = aMealCategory.MealCategoryID;
                    MealCategoryComboBox.Items.Add(aCombo);

                    if (mProduct.MealCategoryID == aMealCategory.MealCategoryID)
                    {
                        MealCategoryComboBox.SelectedItem = aCombo;
                    }
                }
            }

            aCombo.mDesc = "< None >";
            aCombo.mID = -1;
            ReOrderEmployee1ComboBox.Items.Clear();
            ReOrderEmployee1ComboBox.Items.Add(aCombo);
            ReOrderEmployee1ComboBox.SelectedItem = aCombo;

            // Only active users are listed; an inactive responsible employee shows as "< None >".
            foreach (SdlUser aUser in SdlCache.Users)
            {
                if (aUser.IsActive)
                {
                    aCombo.mDesc = SdlCache.DisplayName(aUser.UserID);
                    aCombo.mID = aUser.UserID;
                    ReOrderEmployee1ComboBox.Items.Add(aCombo);

                    if (mProduct.ResponsibleEmployee1ID == aUser.UserID)
                    {
                        ReOrderEmployee1ComboBox.SelectedItem = aCombo;
                    }
                }
            }
            loadAllSubCategories();
            // The active box is hidden for unsaved products. A recipe that still has products
            // linked cannot be deactivated from here.
            IsActiveCheckBox.Visible = mProduct.ProductID > 0 ? true : false;
            if (mProduct.IsRecipe)
            {
                IsActiveCheckBox.Enabled = SdlDB.DBServer.GetRecipeProducts(mProduct.ProductID, DateTime.Now).Count > 0 ? false : true;
            }

            /* Finished initialising, now ready to accept data */
            mIgnore = false;

            // A new recipe without a type gets its stock options enabled and is made purchasable,
            // in mProduct as well.
            if (mProduct.IsRecipe && mProduct.ProductTypeID <= 0 && mProduct.ProductID <= 0)
            {
                RecipeCheckBox.Enabled = StockItemGroupBox.Enabled = StockItemCheckBox.Enabled = ReOrderLevelTextBox.Enabled = IsBulkProductCheckBox.Enabled = checkBoxCanBePurchased.Enabled =
                checkBoxCanBePurchased.Checked = mProduct.CanBePurchased = true;
            }
            else
            {
                // In Master Price list, Acc, Con are non-accommodation products but show Cost Price textboxes as empty
                if (mProduct.ProductTypeID > 0 && SdlCache.GetProductType(mProduct.ProductTypeID).IsAccommodation ||
                    mProduct.ProductID > 0 && SdlCache.IsConference(mProduct.ProductID))
                {
                    // Accommodation and conference products lose every sale, stock, category,
                    // price and modifier option, and the scale section is hidden.
                    RecipeCheckBox.Enabled = NeverSoldCheckBox.Enabled = buttonUpdateRate.Enabled = textBoxPrice.Enabled = StockItemGroupBox.Enabled = StockItemCheckBox.Enabled = OwnWebsiteCheckBox.Enabled = ReOrderLevelTextBox.Enabled = NeverIssuedCheckBox.Enabled = ProfitMarginTextBox.Enabled = SubCategoryComboBox.Enabled = ExtraCategoriesPanel.Enabled = 
                        IsBulkProductCheckBox.Enabled = checkBoxCanBePurchased.Enabled = ProfitMarginAmount.Enabled = textBoxPriceExcl.Enabled = buttonResetCalculations.Enabled = 
                        ModifiersButton.Enabled = CanBeSoldAsDoubleCbx.Enabled = false;
                    ScaleGroupBox.Visible =false;
                }
            }

            // Checks the radio for the first smaller-unit flag that is set; with none set, all
            // three are cleared and the change button disabled. Its handler runs
            // enableSmallestUnit while mIsInitProd is still true, so no delink prompt appears.
            if (mProduct.CanBeSoldSmallerUnits)
                CanBeSoldRadioButton.Checked = true;
            else if (mProduct.NeverSoldSmallerUnits)
                NeverSoldRadioButton.Checked = true;
            else if (mProduct.OnlySoldSmallerUnits)
                MustOnlyBeSoldRadioButton.Checked = true;
            else
                CanBeSoldRadioButton.Checked = NeverSoldRadioButton.Checked = ChangeSmallestUnitButton.Enabled = MustOnlyBeSoldRadioButton.Checked = false;

            // Blocks the stock and bulk handlers while the sale, issue and bulk boxes are restored
            // from the product.
            mAllowMeasurementChange = false;

            // Read again because the radio handlers just above can change both boxes.
            NeverSoldCheckBox.Checked = !mProduct.NeverSold;  /* Flip the state - the database column is NeverSold, but NeverSoldCheckBox is "Can be sold" */
            NeverIssuedCheckBox.Checked = !mProduct.NeverIssued;  /* Flip the state - the database column is NeverIssued, but NeverIssuedCheckBox is "Can be issued" */
            // Bulk is offered only for purchasable, non-accommodation products whose measurement
            // is volume or weight (index above 0).
            if (checkBoxCanBePurchased.Checked)
            {
                IsBulkProductCheckBox.Checked = mProduct.IsBulkProduct;
                IsBulkProductCheckBox.Enabled = !SdlCache.IsAccommodation(mProduct.ProductID) && checkBoxCanBePurchased.Checked && UnitsOfMeasureComboBox.SelectedIndex > 0;
            }
            else
                IsBulkProductCheckBox.Checked = IsBulkProductCheckBox.Enabled = false;

            if (IsBulkProductCheckBox.Checked)           /* A bulk product cannot have the "can be sold" option selected */
                NeverSoldCheckBox.Checked = NeverSoldCheckBox.Enabled = false;

            // Fills the size list for the product's measurement type and selects the size whose
            // amount equals SalesQuantity.
            loadMeasurements((MeasurementTypes)mProduct.MeasurementTypeID);

            mAllowMeasurementChange = true;
            setReOrderMeasurementType();

            if (mProduct.SmallUnitsProductID > 0)
            {
                /* Show the current (smaller unit) setting in the StatusTextBox */
                SmallestUnitTextBox.Text = SdlCache.GetProductName(mProduct.SmallUnitsProductID);
                ChangeSmallestUnitButton.Text = "Change";
            }
            else
                ChangeSmallestUnitButton.Text = "Add New";


            // When MayExecuteApp(2048) is false, direct child controls with these names are
            // disabled, and the check boxes among them unchecked. The product then stops being a
            // stock item and the sale box is checked again.
            if (SdlDB.DBServer.MayExecuteApp(2048) == false)
            {
                // Held false while boxes are unchecked, so the stock and bulk handlers skip their
                // stock-history checks.
                mAllowMeasurementChange = false;
                foreach (Control lControl in this.Controls)
                {
                    if (lControl.Name == "StockItemCheckBox" ||
                        lControl.Name == "NeverSoldCheckBox"  ||
                        lControl.Name == "NeverIssuedCheckBox"  ||
                        lControl.Name == "RecipeCheckBox"  ||
                        lControl.Name == "checkBoxCanBePurchased"  ||
                        lControl.Name == "IsBulkProductCheckBox"  ||
                        lControl.Name == "StockItemGroupBox" ||
                        lControl.Name == "SellingOptionsGroupBox"  ||
                        lControl.Name == "CanBeSoldAsDoubleCbx"
                        )
                    {
                        lControl.Enabled = false;
                        if (lControl.GetType() == typeof(CheckBox))
                            ((CheckBox)lControl).Checked = false;
                    }
                }
                mAllowMeasurementChange = true;
                mProduct.IsStockItem = false;
                NeverSoldCheckBox.Checked = true;
            }

            if (mProduct.IsBulkProduct)
            {
                // For bulk products, disableSalesSection clears and disables the price fields when
                // the product is not sellable.
                disableSalesSection();
            }
            // From here on, GP% errors are shown and stock-changing edits are checked against
            // stock history.
            mShowProfitMarginMessage = mIsStockLinked = true;

            // Overrides the earlier enable states: the price box is editable only for taxable
            // products.
            textBoxPrice.Enabled = mProduct.IsTaxable;
            doCostPriceField();
            // Scale fields follow the can-be-sold box. A scale price or ID of 0 or less is shown
            // empty.
            ScalePriceTextBox.Enabled = ScaleProdIDTextBox.Enabled = GenerateButton.Enabled = NeverSoldCheckBox.Checked;
            ScalePriceTextBox.Text = mProduct.ScaleProductPrice > 0 ? mProduct.ScaleProductPrice.ToString("0.00") : string.Empty;
            ScaleProdIDTextBox.Text = mProduct.ScaleProductID > 0 ? mProduct.ScaleProductID.ToString() : string.Empty;
            ClearButton.Enabled = !String.IsNullOrEmpty(ScaleProdIDTextBox.Text);
            // Weight products show a per-kg scale price, and the label is moved left to fit the
            // longer text.
            if (mProduct.MeasurementTypeID == (int)MeasurementTypes.Weight)
            {
                ScalePriceLabel.Text = "Price per kg";
                ScalePriceLabel.Location = new Point(6,51);
            }
            else
            {
                ScalePriceLabel.Text = "Price";
                ScalePriceLabel.Location = new Point(33, 51);
            }
            doModifierButtonForeColor();
            doModifierRuleButtonForeColor();
            // Inactive products end with every direct child control disabled except the active
            // box.
            if (!mProduct.IsActive)
                disableInactiveProperties();

            checkBoxPermitWithinRecipe.Visible = mProduct.IsRecipe;
            checkBoxPermitWithinRecipe.Enabled = mProduct.IsRecipe;
            // Permit-within-recipe is shown only for recipes. An unsaved recipe always starts with
            // it unchecked, whatever the product holds.
            checkBoxPermitWithinRecipe.Checked = ((mProduct.ProductID > 0 || !mProduct.IsRecipe) && mProduct.PermitWithinRecipe);

            mIsInitProd = false;
        }

        /// <summary>
        /// Red when the product has at least one selling option, black otherwise.
        /// </summary>
        private void doModifierButtonForeColor()
        {
            if (mProduct.SellingOptions != null && mProduct.SellingOptions.Count > 0)
                ModifiersButton.ForeColor = Color.Red;
            else
                ModifiersButton.ForeColor = Color.Black;
        }

        /// <summary>
        /// Red when a saved product has modifier rules in the database, black when it has none.
        /// Unsaved products keep their current colour.
        /// </summary>
        private void doModifierRuleButtonForeColor()
        {
            if (mProduct.ProductID > 0)
            {

                List<SdlModifierRules> lMods = SdlDB.DBServer.LoadProductModifierRules(mProduct.ProductID ,false);
                if (lMods != null && lMods.Count > 0)
                    ModifierRulesButton.ForeColor = Color.Red;
                else
                    ModifierRulesButton.ForeColor = Color.Black;
            }
        }

        #region IDisposable interface

        /// <summary>
        /// Disposes the component container, which owns the cost-price tooltip, before the base
        /// control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        /**************************************************************************
         * Function:    loadAllSubCategories
         * 
         * Description: Populates combo boxes with all sub categories in the 
         *              temporary SdlSubCategory cache
         * 
         * Inp Params:	none
         * 
         * Out Params:	none
         ***************************************************************************/

        private void loadAllSubCategories()
        {
            /* Load all sub categories */
            loadMainSubCategories();
            // Each extra list is filtered by its own category ID, so an unset category (-1) leaves
            // only "< None >".
            loadSubCategories2();
            loadSubCategories3();
            loadSubCategories4();
            loadSubCategories5();
        }

        /**************************************************************************
         * Function:    disableInactiveProperties
         * 
         * Description: Disabled all UI elements for inactive products ( Withdraw )
         * 
         * Inp Params:	none
         * 
         * Out Params:	none
         ***************************************************************************/

        private void disableInactiveProperties()
        {
            // Only direct children are disabled. Controls inside group boxes and the panel become
            // unusable through their disabled container.
            foreach (Control aControl in this.Controls)
                aControl.Enabled = false;
            IsActiveCheckBox.Enabled = true;  // enable Is Active Checkbox so user can reactivate this product
        }

        /**************************************************************************
         * Function:    loadMainSubCategories
         * 
         * Description: Populates SubCategoryComboBox with main sub-categories
         * 
         * Inp Params:	none
         * 
         * Out Params:	none
         ***************************************************************************/

        private void loadMainSubCategories()
        {
            // Lists the active sub-categories of the main type and selects the product's one. A
            // type of -1 or an inactive sub-category leaves "< None >" selected.
            SdlCache.ComboStruct aCombo;
            aCombo = new SdlCache.ComboStruct();
            this.SubCategoryComboBox.Items.Clear();
            aCombo.mDesc = "< None >";
            aCombo.mID = -1;
            this.SubCategoryComboBox.Items.Add(aCombo);
            this.SubCategoryComboBox.SelectedItem = aCombo;

            foreach (SubCategory aSubCat in SdlCache.SubCategories)
            {
                if (aSubCat.IsActive)
                {
                    if (aSubCat.ProductTypeID == mProduct.ProductTypeID)
                    {
                        aCombo.mID = aSubCat.SubCategoryID;
                        aCombo.mDesc = aSubCat.Name;

                        this.SubCategoryComboBox.Items.Add(aCombo);

                        if (this.mProduct.SubCategoryID == aCombo.mID)
                        {
                            this.SubCategoryComboBox.SelectedItem = aCombo;
                        }
                    }
                }
            }
            SubCategoryComboBox.DisplayMember = "Name";
        }

        /**************************************************************************
         * Function:    loadSubCategories2
         * 
         * Description: Populate combo box with subcategories 2 in temporary cache
         * 
         * Inp Params:	none
         * 
         * Out Params:	none
         ***************************************************************************/

        private void loadSubCategories2()
        {

            // Same pattern as the main list, keyed on CategoryID2 and SubCategoryID2.
            SdlCache.ComboStruct aCombo;
            aCombo = new SdlCache.ComboStruct();
            this.SubCategory2ComboBox.Items.Clear();

            aCombo.mDesc = "< None >";
            aCombo.mID = -1;

            this.SubCategory2ComboBox.Items.Add(aCombo);
            this.SubCategory2ComboBox.SelectedItem = aCombo;


            foreach (SubCategory aSubCat in SdlCache.SubCategories)
            {
                if (aSubCat.IsActive)
                {
                    if (aSubCat.ProductTypeID == mProduct.CategoryID2)
                    {
                        aCombo.mID = aSubCat.SubCategoryID;
                        aCombo.mDesc = aSubCat.Name;

                        this.SubCategory2ComboBox.Items.Add(aCombo);

                        if (this.mProduct.SubCategoryID2 == aCombo.mID)
                        {
                            this.SubCategory2ComboBox.SelectedItem = aCombo;
                        }
                    }
                }
            }
            SubCategory2ComboBox.DisplayMember = "Name";

        }

        /**************************************************************************
         * Function:    loadSubCategories3
         * 
         * Description: Populate combo box with subcategories 3 in temporary cache
         * 
         * Inp Params:	none
         * 
         * Out Params:	none
         ***************************************************************************/
        private void loadSubCategories3()
        {
            // Same pattern as the main list, keyed on CategoryID3 and SubCategoryID3.
            SdlCache.ComboStruct aCombo;
            aCombo = new SdlCache.ComboStruct();
            this.SubCategory3ComboBox.Items.Clear();

            aCombo.mDesc = "< None >";
            aCombo.mID = -1;

            this.SubCategory3ComboBox.Items.Add(aCombo);
            this.SubCategory3ComboBox.SelectedItem = aCombo;

            foreach (SubCategory aSubCat in SdlCache.SubCategories)
            {
                if (aSubCat.IsActive)
                {
                    if (aSubCat.ProductTypeID == mProduct.CategoryID3)
                    {
                        aCombo.mID = aSubCat.SubCategoryID;
                        aCombo.mDesc = aSubCat.Name;

                        this.SubCategory3ComboBox.Items.Add(aCombo);

                        if (this.mProduct.SubCategoryID3 == aCombo.mID)
                        {
                            this.SubCategory3ComboBox.SelectedItem = aCombo;
                        }
                    }
                }
            }
            SubCategory3ComboBox.DisplayMember = "Name";

        }

        /**************************************************************************
         * Function:    loadSubCategories4
         * 
         * Description: Populate combo box with subcategories 4 in temporary cache
         * 
         * Inp Params:	none
         * 
         * Out Params:	none
         ***************************************************************************/
        private void loadSubCategories4()
        {
            // Same pattern as the main list, keyed on CategoryID4 and SubCategoryID4.
            SdlCache.ComboStruct aCombo;
            aCombo = new SdlCache.ComboStruct();
            this.SubCategory4ComboBox.Items.Clear();

            aCombo.mDesc = "< None >";
            aCombo.mID = -1;

            this.SubCategory4ComboBox.Items.Add(aCombo);
            this.SubCategory4ComboBox.SelectedItem = aCombo;

            foreach (SubCategory aSubCat in SdlCache.SubCategories)
            {
                if (aSubCat.IsActive)
                {
                    if (aSubCat.ProductTypeID == mProduct.CategoryID4)
                    {
                        aCombo.mID = aSubCat.SubCategoryID;
                        aCombo.mDesc = aSubCat.Name;

                        this.SubCategory4ComboBox.Items.Add(aCombo);

                        if (this.mProduct.SubCategoryID4 == aCombo.mID)
                        {
                            this.SubCategory4ComboBox.SelectedItem = aCombo;
                        }
                    }
                }
            }
            SubCategory4ComboBox.DisplayMember = "Name";

        }

        /**************************************************************************
         * Function:    loadSubCategories5
         * 
         * Description: Populate combo box with subcategories 5 in temporary cache
         * 
         * Inp Params:	none
         * 
         * Out Params:	none
         ***************************************************************************/
        private void loadSubCategories5()
        {
            // Same pattern as the main list, keyed on CategoryID5 and SubCategoryID5.
            SdlCache.ComboStruct aCombo;
            aCombo = new SdlCache.ComboStruct();
            this.SubCategory5ComboBox.Items.Clear();

            aCombo.mDesc = "< None >";
            aCombo.mID = -1;

            this.SubCategory5ComboBox.Items.Add(aCombo);
            this.SubCategory5ComboBox.SelectedItem = aCombo;

            foreach (SubCategory aSubCat in SdlCache.SubCategories)
            {
                if (aSubCat.IsActive)
                {
                    if (aSubCat.ProductTypeID == mProduct.CategoryID5)
                    {
                        aCombo.mID = aSubCat.SubCategoryID;
                        aCombo.mDesc = aSubCat.Name;

                        this.SubCategory5ComboBox.Items.Add(aCombo);

                        if (this.mProduct.SubCategoryID5 == aCombo.mID)
                        {
                            this.SubCategory5ComboBox.SelectedItem = aCombo;
                        }
                    }
                }
            }
            SubCategory5ComboBox.DisplayMember = "Name";

        }

        #region Windows Form Designer generated code

        /**************************************************************************
         * Function:   InitializeComponent
         * 
         * Description: Sets control properties used to initialise the controls
         * 
         * Inp Params:	none
         * 
         * Out Params:	none
         ***************************************************************************/
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FennolioProduct));
            this.NameTextBox = new System.Windows.Forms.TextBox();
            this.Iconbutton = new System.Windows.Forms.Button();
            this.NameLabel = new System.Windows.Forms.Label();
            this.DescLabel = new System.Windows.Forms.Label();
            this.DescTextBox = new System.Windows.Forms.TextBox();
            this.PackageCheckBox = new System.Windows.Forms.CheckBox();
            this.StockItemCheckBox = new System.Windows.Forms.CheckBox();
            this.StockItemGroupBox = new System.Windows.Forms.GroupBox();
            this.SizeComboBox = new System.Windows.Forms.ComboBox();
            this.SmallerUnitGroupBox = new System.Windows.Forms.GroupBox();
            this.MustOnlyBeSoldRadioButton = new System.Windows.Forms.RadioButton();
            this.CanBeSoldRadioButton = new System.Windows.Forms.RadioButton();
            this.NeverSoldRadioButton = new System.Windows.Forms.RadioButton();
            this.UnitsOfMeasureComboBox = new System.Windows.Forms.ComboBox();
            this.MeasureLabel = new System.Windows.Forms.Label();
            this.RemoveSmallUnitButton = new System.Windows.Forms.Button();
            this.ChangeSmallestUnitButton = new System.Windows.Forms.Button();
            this.SmallestUnitTextBox = new System.Windows.Forms.TextBox();
            this.SmallestUnitLabel = new System.Windows.Forms.Label();
            this.SizeLabel = new System.Windows.Forms.Label();
            this.buttonResetCalculations = new System.Windows.Forms.Button();
            this.textBoxPriceExcl = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.ProfitMarginAmount = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.CostPriceTextBox = new System.Windows.Forms.TextBox();
            this.StockOnHandLabel = new System.Windows.Forms.Label();
            this.buttonUpdateRate = new System.Windows.Forms.Button();
            this.textBoxPrice = new System.Windows.Forms.TextBox();
            this.ProfitMarginTextBox = new System.Windows.Forms.TextBox();
            this.labelPrice = new System.Windows.Forms.Label();
            this.ProfitMarginLabel = new System.Windows.Forms.Label();
            this.ProfitLabel = new System.Windows.Forms.Label();
            this.CostLabel = new System.Windows.Forms.Label();
            this.ReOrderEmployee1ComboBox = new System.Windows.Forms.ComboBox();
            this.ReOrderLabel1 = new System.Windows.Forms.Label();
            this.ReOrderLevelLabel = new System.Windows.Forms.Label();
            this.ReOrderLevelTextBox = new System.Windows.Forms.TextBox();
            this.buttonUpdatePrice = new System.Windows.Forms.Button();
            this.NeverSoldCheckBox = new System.Windows.Forms.CheckBox();
            this.MainSubCategoryLabel = new System.Windows.Forms.Label();
            this.SubCategoryComboBox = new System.Windows.Forms.ComboBox();
            this.IsActiveCheckBox = new System.Windows.Forms.CheckBox();
            this.ChangeButton = new System.Windows.Forms.Button();
            this.TypeTextBox = new System.Windows.Forms.TextBox();
            this.MainTypeLabel = new System.Windows.Forms.Label();
            this.RecipeCheckBox = new System.Windows.Forms.CheckBox();
            this.EmployeeLabel = new System.Windows.Forms.Label();
            this.MealCategoryComboBox = new System.Windows.Forms.ComboBox();
            this.NeverIssuedCheckBox = new System.Windows.Forms.CheckBox();
            this.OwnWebsiteCheckBox = new System.Windows.Forms.CheckBox();
            this.Category2ChangeButton = new System.Windows.Forms.Button();
            this.Category2TextBox = new System.Windows.Forms.TextBox();
            this.Category2Label = new System.Windows.Forms.Label();
            this.SubCategory2ComboBox = new System.Windows.Forms.ComboBox();
            this.SubCategory2Label = new System.Windows.Forms.Label();
            this.Category3ChangeButton = new System.Windows.Forms.Button();
            this.Category3TextBox = new System.Windows.Forms.TextBox();
            this.Category3Label = new System.Windows.Forms.Label();
            this.SubCategory3ComboBox = new System.Windows.Forms.ComboBox();
            this.SubCategory3Label = new System.Windows.Forms.Label();
            this.Category4ChangeButton = new System.Windows.Forms.Button();
            this.Category4TextBox = new System.Windows.Forms.TextBox();
            this.Category4Label = new System.Windows.Forms.Label();
            this.SubCategory4ComboBox = new System.Windows.Forms.ComboBox();
            this.SubCategory4Label = new System.Windows.Forms.Label();
            this.Category5ChangeButton = new System.Windows.Forms.Button();
            this.Category5TextBox = new System.Windows.Forms.TextBox();
            this.Category5Label = new System.Windows.Forms.Label();
            this.SubCategory5ComboBox = new System.Windows.Forms.ComboBox();
            this.SubCategory5Label = new System.Windows.Forms.Label();
            this.ExtraCategoriesPanel = new System.Windows.Forms.Panel();
            this.checkBoxCanBePurchased = new System.Windows.Forms.CheckBox();
            this.IsBulkProductCheckBox = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxBarCode = new System.Windows.Forms.TextBox();
            this.ToolTipCostPrice = new System.Windows.Forms.ToolTip(this.components);
            this.MaySwopInPosCbx = new System.Windows.Forms.CheckBox();
            this.ScaleGroupBox = new System.Windows.Forms.GroupBox();
            this.ClearButton = new System.Windows.Forms.Button();
            this.ScalePriceLabel = new System.Windows.Forms.Label();
            this.ScaleProdIDLabel = new System.Windows.Forms.Label();
            this.GenerateButton = new System.Windows.Forms.Button();
            this.ScaleProdIDTextBox = new System.Windows.Forms.TextBox();
            this.ScalePriceTextBox = new System.Windows.Forms.TextBox();
            this.CanBeSoldAsDoubleCbx = new System.Windows.Forms.CheckBox();
            this.ModifiersButton = new System.Windows.Forms.Button();
            this.ModifierRulesButton = new System.Windows.Forms.Button();
            this.checkBoxPermitWithinRecipe = new System.Windows.Forms.CheckBox();
            this.checkBoxSoldViaScale = new System.Windows.Forms.CheckBox();
            this.textBoxRRP = new System.Windows.Forms.TextBox();
            this.labelRRP = new System.Windows.Forms.Label();
            this.ReOrderLevelMeasurementLabel = new System.Windows.Forms.Label();
            this.StockItemGroupBox.SuspendLayout();
            this.SmallerUnitGroupBox.SuspendLayout();
            this.ExtraCategoriesPanel.SuspendLayout();
            this.ScaleGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // NameTextBox
            // 
            resources.ApplyResources(this.NameTextBox, "NameTextBox");
            this.NameTextBox.Name = "NameTextBox";
            this.NameTextBox.TextChanged += new System.EventHandler(this.NameTextBox_TextChanged);
            // 
            // Iconbutton
            // 
            resources.ApplyResources(this.Iconbutton, "Iconbutton");
            this.Iconbutton.Name = "Iconbutton";
            this.Iconbutton.Click += new System.EventHandler(this.Iconbutton_Click);
            // 
            // NameLabel
            // 
            resources.ApplyResources(this.NameLabel, "NameLabel");
            this.NameLabel.Name = "NameLabel";
            // 
            // DescLabel
            // 
            resources.ApplyResources(this.DescLabel, "DescLabel");
            this.DescLabel.Name = "DescLabel";
            // 
            // DescTextBox
            // 
            resources.ApplyResources(this.DescTextBox, "DescTextBox");
            this.DescTextBox.Name = "DescTextBox";
            // 
            // PackageCheckBox
            // 
            resources.ApplyResources(this.PackageCheckBox, "PackageCheckBox");
            this.PackageCheckBox.ForeColor = System.Drawing.Color.Black;
            this.PackageCheckBox.Name = "PackageCheckBox";
            // 
            // StockItemCheckBox
            // 
            resources.ApplyResources(this.StockItemCheckBox, "StockItemCheckBox");
            this.StockItemCheckBox.ForeColor = System.Drawing.Color.Black;
            this.StockItemCheckBox.Name = "StockItemCheckBox";
            this.StockItemCheckBox.CheckedChanged += new System.EventHandler(this.StockItemCheckBox_CheckedChanged);
            this.StockItemCheckBox.MouseEnter += new System.EventHandler(this.StockItemCheckBox_MouseEnter);
            // 
            // StockItemGroupBox
            // 
            this.StockItemGroupBox.Controls.Add(this.SizeComboBox);
            this.StockItemGroupBox.Controls.Add(this.SmallerUnitGroupBox);
            this.StockItemGroupBox.Controls.Add(this.UnitsOfMeasureComboBox);
            this.StockItemGroupBox.Controls.Add(this.MeasureLabel);
            this.StockItemGroupBox.Controls.Add(this.RemoveSmallUnitButton);
            this.StockItemGroupBox.Controls.Add(this.ChangeSmallestUnitButton);
            this.StockItemGroupBox.Controls.Add(this.SmallestUnitTextBox);
            this.StockItemGroupBox.Controls.Add(this.SmallestUnitLabel);
            this.StockItemGroupBox.Controls.Add(this.SizeLabel);
            resources.ApplyResources(this.StockItemGroupBox, "StockItemGroupBox");
            this.StockItemGroupBox.Name = "StockItemGroupBox";
            this.StockItemGroupBox.TabStop = false;
            // 
            // SizeComboBox
            // 
            this.SizeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.SizeComboBox, "SizeComboBox");
            this.SizeComboBox.Name = "SizeComboBox";
            this.SizeComboBox.SelectedIndexChanged += new System.EventHandler(this.SizeComboBox_SelectedIndexChanged);
            // 
            // SmallerUnitGroupBox
            // 
            this.SmallerUnitGroupBox.Controls.Add(this.MustOnlyBeSoldRadioButton);
            this.SmallerUnitGroupBox.Controls.Add(this.CanBeSoldRadioButton);
            this.SmallerUnitGroupBox.Controls.Add(this.NeverSoldRadioButton);
            resources.ApplyResources(this.SmallerUnitGroupBox, "SmallerUnitGroupBox");
            this.SmallerUnitGroupBox.Name = "SmallerUnitGroupBox";
            this.SmallerUnitGroupBox.TabStop = false;
            // 
            // MustOnlyBeSoldRadioButton
            // 
            resources.ApplyResources(this.MustOnlyBeSoldRadioButton, "MustOnlyBeSoldRadioButton");
            this.MustOnlyBeSoldRadioButton.Name = "MustOnlyBeSoldRadioButton";
            this.MustOnlyBeSoldRadioButton.TabStop = true;
            this.MustOnlyBeSoldRadioButton.UseVisualStyleBackColor = true;
            this.MustOnlyBeSoldRadioButton.CheckedChanged += new System.EventHandler(this.MustOnlyBeSoldRadioButton_CheckedChanged);
            // 
            // CanBeSoldRadioButton
            // 
            resources.ApplyResources(this.CanBeSoldRadioButton, "CanBeSoldRadioButton");
            this.CanBeSoldRadioButton.Name = "CanBeSoldRadioButton";
            this.CanBeSoldRadioButton.TabStop = true;
            this.CanBeSoldRadioButton.UseVisualStyleBackColor = true;
            this.CanBeSoldRadioButton.CheckedChanged += new System.EventHandler(this.CanOnlyBeSoldRadioButton_CheckedChanged);
            // 
            // NeverSoldRadioButton
            // 
            resources.ApplyResources(this.NeverSoldRadioButton, "NeverSoldRadioButton");
            this.NeverSoldRadioButton.Name = "NeverSoldRadioButton";
            this.NeverSoldRadioButton.TabStop = true;
            this.NeverSoldRadioButton.UseVisualStyleBackColor = true;
            this.NeverSoldRadioButton.CheckedChanged += new System.EventHandler(this.NeverSoldRadioButton_CheckedChanged);
            // 
            // UnitsOfMeasureComboBox
            // 
            this.UnitsOfMeasureComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.UnitsOfMeasureComboBox, "UnitsOfMeasureComboBox");
            this.UnitsOfMeasureComboBox.Name = "UnitsOfMeasureComboBox";
            this.UnitsOfMeasureComboBox.SelectedIndexChanged += new System.EventHandler(this.UnitsOfMeasureComboBox_SelectedIndexChanged);
            // 
            // MeasureLabel
            // 
            resources.ApplyResources(this.MeasureLabel, "MeasureLabel");
            this.MeasureLabel.Name = "MeasureLabel";
            // 
            // RemoveSmallUnitButton
            // 
            resources.ApplyResources(this.RemoveSmallUnitButton, "RemoveSmallUnitButton");
            this.RemoveSmallUnitButton.Name = "RemoveSmallUnitButton";
            this.RemoveSmallUnitButton.Click += new System.EventHandler(this.RemoveSmallUnitButton_Click);
            // 
            // ChangeSmallestUnitButton
            // 
            resources.ApplyResources(this.ChangeSmallestUnitButton, "ChangeSmallestUnitButton");
            this.ChangeSmallestUnitButton.Name = "ChangeSmallestUnitButton";
            this.ChangeSmallestUnitButton.Click += new System.EventHandler(this.ChangeSmallestUnitButton_Click);
            // 
            // SmallestUnitTextBox
            // 
            resources.ApplyResources(this.SmallestUnitTextBox, "SmallestUnitTextBox");
            this.SmallestUnitTextBox.Name = "SmallestUnitTextBox";
            this.SmallestUnitTextBox.ReadOnly = true;
            this.SmallestUnitTextBox.TabStop = false;
            // 
            // SmallestUnitLabel
            // 
            resources.ApplyResources(this.SmallestUnitLabel, "SmallestUnitLabel");
            this.SmallestUnitLabel.Name = "SmallestUnitLabel";
            // 
            // SizeLabel
            // 
            resources.ApplyResources(this.SizeLabel, "SizeLabel");
            this.SizeLabel.Name = "SizeLabel";
            // 
            // buttonResetCalculations
            // 
            resources.ApplyResources(this.buttonResetCalculations, "buttonResetCalculations");
            this.buttonResetCalculations.Name = "buttonResetCalculations";
            this.buttonResetCalculations.Click += new System.EventHandler(this.buttonResetCalculations_Click);
            // 
            // textBoxPriceExcl
            // 
            resources.ApplyResources(this.textBoxPriceExcl, "textBoxPriceExcl");
            this.textBoxPriceExcl.Name = "textBoxPriceExcl";
            this.textBoxPriceExcl.TextChanged += new System.EventHandler(this.textBoxPriceExcl_TextChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // ProfitMarginAmount
            // 
            resources.ApplyResources(this.ProfitMarginAmount, "ProfitMarginAmount");
            this.ProfitMarginAmount.Name = "ProfitMarginAmount";
            this.ProfitMarginAmount.TextChanged += new System.EventHandler(this.ProfitMarginAmount_TextChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // CostPriceTextBox
            // 
            resources.ApplyResources(this.CostPriceTextBox, "CostPriceTextBox");
            this.CostPriceTextBox.Name = "CostPriceTextBox";
            this.CostPriceTextBox.ReadOnly = true;
            this.ToolTipCostPrice.SetToolTip(this.CostPriceTextBox, resources.GetString("CostPriceTextBox.ToolTip"));
            this.CostPriceTextBox.TextChanged += new System.EventHandler(this.CostPriceTextBox_TextChanged);
            this.CostPriceTextBox.Leave += new System.EventHandler(this.CostPriceTextBox_Leave);
            // 
            // StockOnHandLabel
            // 
            resources.ApplyResources(this.StockOnHandLabel, "StockOnHandLabel");
            this.StockOnHandLabel.Name = "StockOnHandLabel";
            // 
            // buttonUpdateRate
            // 
            resources.ApplyResources(this.buttonUpdateRate, "buttonUpdateRate");
            this.buttonUpdateRate.Name = "buttonUpdateRate";
            this.buttonUpdateRate.Click += new System.EventHandler(this.buttonUpdateRate_Click);
            // 
            // textBoxPrice
            // 
            resources.ApplyResources(this.textBoxPrice, "textBoxPrice");
            this.textBoxPrice.Name = "textBoxPrice";
            this.textBoxPrice.TextChanged += new System.EventHandler(this.textBoxPrice_TextChanged);
            // 
            // ProfitMarginTextBox
            // 
            resources.ApplyResources(this.ProfitMarginTextBox, "ProfitMarginTextBox");
            this.ProfitMarginTextBox.Name = "ProfitMarginTextBox";
            this.ProfitMarginTextBox.TextChanged += new System.EventHandler(this.ProfitMarginTextBox_TextChanged);
            // 
            // labelPrice
            // 
            resources.ApplyResources(this.labelPrice, "labelPrice");
            this.labelPrice.Name = "labelPrice";
            // 
            // ProfitMarginLabel
            // 
            resources.ApplyResources(this.ProfitMarginLabel, "ProfitMarginLabel");
            this.ProfitMarginLabel.Name = "ProfitMarginLabel";
            // 
            // ProfitLabel
            // 
            resources.ApplyResources(this.ProfitLabel, "ProfitLabel");
            this.ProfitLabel.Name = "ProfitLabel";
            // 
            // CostLabel
            // 
            resources.ApplyResources(this.CostLabel, "CostLabel");
            this.CostLabel.Name = "CostLabel";
            // 
            // ReOrderEmployee1ComboBox
            // 
            this.ReOrderEmployee1ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.ReOrderEmployee1ComboBox, "ReOrderEmployee1ComboBox");
            this.ReOrderEmployee1ComboBox.Name = "ReOrderEmployee1ComboBox";
            // 
            // ReOrderLabel1
            // 
            this.ReOrderLabel1.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.ReOrderLabel1, "ReOrderLabel1");
            this.ReOrderLabel1.Name = "ReOrderLabel1";
            // 
            // ReOrderLevelLabel
            // 
            resources.ApplyResources(this.ReOrderLevelLabel, "ReOrderLevelLabel");
            this.ReOrderLevelLabel.Name = "ReOrderLevelLabel";
            // 
            // ReOrderLevelTextBox
            // 
            resources.ApplyResources(this.ReOrderLevelTextBox, "ReOrderLevelTextBox");
            this.ReOrderLevelTextBox.Name = "ReOrderLevelTextBox";
            this.ReOrderLevelTextBox.TextChanged += new System.EventHandler(this.ReOrderLevelTextBox_TextChanged);
            // 
            // buttonUpdatePrice
            // 
            resources.ApplyResources(this.buttonUpdatePrice, "buttonUpdatePrice");
            this.buttonUpdatePrice.Name = "buttonUpdatePrice";
            this.buttonUpdatePrice.Click += new System.EventHandler(this.buttonUpdatePrice_Click);
            // 
            // NeverSoldCheckBox
            // 
            resources.ApplyResources(this.NeverSoldCheckBox, "NeverSoldCheckBox");
            this.NeverSoldCheckBox.ForeColor = System.Drawing.Color.Black;
            this.NeverSoldCheckBox.Name = "NeverSoldCheckBox";
            this.NeverSoldCheckBox.CheckedChanged += new System.EventHandler(this.NeverSoldCheckBox_CheckedChanged);
            // 
            // MainSubCategoryLabel
            // 
            this.MainSubCategoryLabel.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.MainSubCategoryLabel, "MainSubCategoryLabel");
            this.MainSubCategoryLabel.Name = "MainSubCategoryLabel";
            // 
            // SubCategoryComboBox
            // 
            this.SubCategoryComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.SubCategoryComboBox, "SubCategoryComboBox");
            this.SubCategoryComboBox.Name = "SubCategoryComboBox";
            // 
            // IsActiveCheckBox
            // 
            resources.ApplyResources(this.IsActiveCheckBox, "IsActiveCheckBox");
            this.IsActiveCheckBox.ForeColor = System.Drawing.Color.Red;
            this.IsActiveCheckBox.Name = "IsActiveCheckBox";
            this.IsActiveCheckBox.CheckedChanged += new System.EventHandler(this.IsActiveCheckBox_CheckedChanged);
            // 
            // ChangeButton
            // 
            resources.ApplyResources(this.ChangeButton, "ChangeButton");
            this.ChangeButton.Name = "ChangeButton";
            this.ChangeButton.Click += new System.EventHandler(this.ChangeButton_Click);
            // 
            // TypeTextBox
            // 
            resources.ApplyResources(this.TypeTextBox, "TypeTextBox");
            this.TypeTextBox.Name = "TypeTextBox";
            this.TypeTextBox.ReadOnly = true;
            this.TypeTextBox.TabStop = false;
            // 
            // MainTypeLabel
            // 
            resources.ApplyResources(this.MainTypeLabel, "MainTypeLabel");
            this.MainTypeLabel.Name = "MainTypeLabel";
            // 
            // RecipeCheckBox
            // 
            resources.ApplyResources(this.RecipeCheckBox, "RecipeCheckBox");
            this.RecipeCheckBox.Name = "RecipeCheckBox";
            this.RecipeCheckBox.UseVisualStyleBackColor = true;
            this.RecipeCheckBox.CheckedChanged += new System.EventHandler(this.RecipeCheckBox_CheckedChanged);
            this.RecipeCheckBox.MouseEnter += new System.EventHandler(this.StockItemCheckBox_MouseEnter);
            // 
            // EmployeeLabel
            // 
            resources.ApplyResources(this.EmployeeLabel, "EmployeeLabel");
            this.EmployeeLabel.BackColor = System.Drawing.Color.Transparent;
            this.EmployeeLabel.Name = "EmployeeLabel";
            // 
            // MealCategoryComboBox
            // 
            this.MealCategoryComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.MealCategoryComboBox, "MealCategoryComboBox");
            this.MealCategoryComboBox.Name = "MealCategoryComboBox";
            // 
            // NeverIssuedCheckBox
            // 
            resources.ApplyResources(this.NeverIssuedCheckBox, "NeverIssuedCheckBox");
            this.NeverIssuedCheckBox.ForeColor = System.Drawing.Color.Black;
            this.NeverIssuedCheckBox.Name = "NeverIssuedCheckBox";
            // 
            // OwnWebsiteCheckBox
            // 
            resources.ApplyResources(this.OwnWebsiteCheckBox, "OwnWebsiteCheckBox");
            this.OwnWebsiteCheckBox.ForeColor = System.Drawing.Color.Black;
            this.OwnWebsiteCheckBox.Name = "OwnWebsiteCheckBox";
            // 
            // Category2ChangeButton
            // 
            resources.ApplyResources(this.Category2ChangeButton, "Category2ChangeButton");
            this.Category2ChangeButton.Name = "Category2ChangeButton";
            this.Category2ChangeButton.Click += new System.EventHandler(this.Category2ChangeButton_Click);
            // 
            // Category2TextBox
            // 
            resources.ApplyResources(this.Category2TextBox, "Category2TextBox");
            this.Category2TextBox.Name = "Category2TextBox";
            this.Category2TextBox.ReadOnly = true;
            this.Category2TextBox.TabStop = false;
            // 
            // Category2Label
            // 
            resources.ApplyResources(this.Category2Label, "Category2Label");
            this.Category2Label.Name = "Category2Label";
            // 
            // SubCategory2ComboBox
            // 
            this.SubCategory2ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.SubCategory2ComboBox, "SubCategory2ComboBox");
            this.SubCategory2ComboBox.Name = "SubCategory2ComboBox";
            // 
            // SubCategory2Label
            // 
            this.SubCategory2Label.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.SubCategory2Label, "SubCategory2Label");
            this.SubCategory2Label.Name = "SubCategory2Label";
            // 
            // Category3ChangeButton
            // 
            resources.ApplyResources(this.Category3ChangeButton, "Category3ChangeButton");
            this.Category3ChangeButton.Name = "Category3ChangeButton";
            this.Category3ChangeButton.Click += new System.EventHandler(this.Category3ChangeButton_Click);
            // 
            // Category3TextBox
            // 
            resources.ApplyResources(this.Category3TextBox, "Category3TextBox");
            this.Category3TextBox.Name = "Category3TextBox";
            this.Category3TextBox.ReadOnly = true;
            this.Category3TextBox.TabStop = false;
            // 
            // Category3Label
            // 
            resources.ApplyResources(this.Category3Label, "Category3Label");
            this.Category3Label.Name = "Category3Label";
            // 
            // SubCategory3ComboBox
            // 
            this.SubCategory3ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.SubCategory3ComboBox, "SubCategory3ComboBox");
            this.SubCategory3ComboBox.Name = "SubCategory3ComboBox";
            // 
            // SubCategory3Label
            // 
            this.SubCategory3Label.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.SubCategory3Label, "SubCategory3Label");
            this.SubCategory3Label.Name = "SubCategory3Label";
            // 
            // Category4ChangeButton
            // 
            resources.ApplyResources(this.Category4ChangeButton, "Category4ChangeButton");
            this.Category4ChangeButton.Name = "Category4ChangeButton";
            this.Category4ChangeButton.Click += new System.EventHandler(this.Category4ChangeButton_Click);
            // 
            // Category4TextBox
            // 
            resources.ApplyResources(this.Category4TextBox, "Category4TextBox");
            this.Category4TextBox.Name = "Category4TextBox";
            this.Category4TextBox.ReadOnly = true;
            this.Category4TextBox.TabStop = false;
            // 
            // Category4Label
            // 
            resources.ApplyResources(this.Category4Label, "Category4Label");
            this.Category4Label.Name = "Category4Label";
            // 
            // SubCategory4ComboBox
            // 
            this.SubCategory4ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.SubCategory4ComboBox, "SubCategory4ComboBox");
            this.SubCategory4ComboBox.Name = "SubCategory4ComboBox";
            // 
            // SubCategory4Label
            // 
            this.SubCategory4Label.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.SubCategory4Label, "SubCategory4Label");
            this.SubCategory4Label.Name = "SubCategory4Label";
            // 
            // Category5ChangeButton
            // 
            resources.ApplyResources(this.Category5ChangeButton, "Category5ChangeButton");
            this.Category5ChangeButton.Name = "Category5ChangeButton";
            this.Category5ChangeButton.Click += new System.EventHandler(this.Category5ChangeButton_Click);
            // 
            // Category5TextBox
            // 
            resources.ApplyResources(this.Category5TextBox, "Category5TextBox");
            this.Category5TextBox.Name = "Category5TextBox";
            this.Category5TextBox.ReadOnly = true;
            this.Category5TextBox.TabStop = false;
            // 
            // Category5Label
            // 
            resources.ApplyResources(this.Category5Label, "Category5Label");
            this.Category5Label.Name = "Category5Label";
            // 
            // SubCategory5ComboBox
            // 
            this.SubCategory5ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.SubCategory5ComboBox, "SubCategory5ComboBox");
            this.SubCategory5ComboBox.Name = "SubCategory5ComboBox";
            // 
            // SubCategory5Label
            // 
            this.SubCategory5Label.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.SubCategory5Label, "SubCategory5Label");
            this.SubCategory5Label.Name = "SubCategory5Label";
            // 
            // ExtraCategoriesPanel
            // 
            this.ExtraCategoriesPanel.Controls.Add(this.Category2Label);
            this.ExtraCategoriesPanel.Controls.Add(this.SubCategory3Label);
            this.ExtraCategoriesPanel.Controls.Add(this.Category2ChangeButton);
            this.ExtraCategoriesPanel.Controls.Add(this.SubCategory3ComboBox);
            this.ExtraCategoriesPanel.Controls.Add(this.Category3Label);
            this.ExtraCategoriesPanel.Controls.Add(this.SubCategory2ComboBox);
            this.ExtraCategoriesPanel.Controls.Add(this.Category3TextBox);
            this.ExtraCategoriesPanel.Controls.Add(this.SubCategory2Label);
            this.ExtraCategoriesPanel.Controls.Add(this.Category5ChangeButton);
            this.ExtraCategoriesPanel.Controls.Add(this.Category3ChangeButton);
            this.ExtraCategoriesPanel.Controls.Add(this.Category2TextBox);
            this.ExtraCategoriesPanel.Controls.Add(this.Category5TextBox);
            this.ExtraCategoriesPanel.Controls.Add(this.SubCategory4Label);
            this.ExtraCategoriesPanel.Controls.Add(this.SubCategory4ComboBox);
            this.ExtraCategoriesPanel.Controls.Add(this.Category5Label);
            this.ExtraCategoriesPanel.Controls.Add(this.Category4Label);
            this.ExtraCategoriesPanel.Controls.Add(this.Category4TextBox);
            this.ExtraCategoriesPanel.Controls.Add(this.SubCategory5ComboBox);
            this.ExtraCategoriesPanel.Controls.Add(this.Category4ChangeButton);
            this.ExtraCategoriesPanel.Controls.Add(this.SubCategory5Label);
            resources.ApplyResources(this.ExtraCategoriesPanel, "ExtraCategoriesPanel");
            this.ExtraCategoriesPanel.Name = "ExtraCategoriesPanel";
            // 
            // checkBoxCanBePurchased
            // 
            resources.ApplyResources(this.checkBoxCanBePurchased, "checkBoxCanBePurchased");
            this.checkBoxCanBePurchased.ForeColor = System.Drawing.Color.Black;
            this.checkBoxCanBePurchased.Name = "checkBoxCanBePurchased";
            this.checkBoxCanBePurchased.CheckedChanged += new System.EventHandler(this.checkBoxCanBePurchased_CheckedChanged);
            // 
            // IsBulkProductCheckBox
            // 
            resources.ApplyResources(this.IsBulkProductCheckBox, "IsBulkProductCheckBox");
            this.IsBulkProductCheckBox.ForeColor = System.Drawing.Color.Black;
            this.IsBulkProductCheckBox.Name = "IsBulkProductCheckBox";
            this.IsBulkProductCheckBox.CheckedChanged += new System.EventHandler(this.IsBulkProductCheckBox_CheckedChanged);
            this.IsBulkProductCheckBox.MouseEnter += new System.EventHandler(this.StockItemCheckBox_MouseEnter);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Name = "label1";
            // 
            // textBoxBarCode
            // 
            resources.ApplyResources(this.textBoxBarCode, "textBoxBarCode");
            this.textBoxBarCode.Name = "textBoxBarCode";
            // 
            // ToolTipCostPrice
            // 
            this.ToolTipCostPrice.Active = false;
            this.ToolTipCostPrice.AutomaticDelay = 0;
            this.ToolTipCostPrice.AutoPopDelay = 5000;
            this.ToolTipCostPrice.InitialDelay = 0;
            this.ToolTipCostPrice.IsBalloon = true;
            this.ToolTipCostPrice.ReshowDelay = 40;
            // 
            // MaySwopInPosCbx
            // 
            resources.ApplyResources(this.MaySwopInPosCbx, "MaySwopInPosCbx");
            this.MaySwopInPosCbx.ForeColor = System.Drawing.Color.Black;
            this.MaySwopInPosCbx.Name = "MaySwopInPosCbx";
            // 
            // ScaleGroupBox
            // 
            this.ScaleGroupBox.Controls.Add(this.ClearButton);
            this.ScaleGroupBox.Controls.Add(this.ScalePriceLabel);
            this.ScaleGroupBox.Controls.Add(this.ScaleProdIDLabel);
            this.ScaleGroupBox.Controls.Add(this.GenerateButton);
            this.ScaleGroupBox.Controls.Add(this.ScaleProdIDTextBox);
            this.ScaleGroupBox.Controls.Add(this.ScalePriceTextBox);
            resources.ApplyResources(this.ScaleGroupBox, "ScaleGroupBox");
            this.ScaleGroupBox.Name = "ScaleGroupBox";
            this.ScaleGroupBox.TabStop = false;
            // 
            // ClearButton
            // 
            resources.ApplyResources(this.ClearButton, "ClearButton");
            this.ClearButton.Name = "ClearButton";
            this.ClearButton.UseVisualStyleBackColor = true;
            this.ClearButton.Click += new System.EventHandler(this.ClearButton_Click);
            // 
            // ScalePriceLabel
            // 
            resources.ApplyResources(this.ScalePriceLabel, "ScalePriceLabel");
            this.ScalePriceLabel.Name = "ScalePriceLabel";
            // 
            // ScaleProdIDLabel
            // 
            resources.ApplyResources(this.ScaleProdIDLabel, "ScaleProdIDLabel");
            this.ScaleProdIDLabel.Name = "ScaleProdIDLabel";
            // 
            // GenerateButton
            // 
            resources.ApplyResources(this.GenerateButton, "GenerateButton");
            this.GenerateButton.Name = "GenerateButton";
            this.GenerateButton.UseVisualStyleBackColor = true;
            this.GenerateButton.Click += new System.EventHandler(this.GenerateButton_Click);
            // 
            // ScaleProdIDTextBox
            // 
            resources.ApplyResources(this.ScaleProdIDTextBox, "ScaleProdIDTextBox");
            this.ScaleProdIDTextBox.Name = "ScaleProdIDTextBox";
            this.ScaleProdIDTextBox.ReadOnly = true;
            this.ScaleProdIDTextBox.TextChanged += new System.EventHandler(this.ScaleProdIDTextBox_TextChanged);
            // 
            // ScalePriceTextBox
            // 
            resources.ApplyResources(this.ScalePriceTextBox, "ScalePriceTextBox");
            this.ScalePriceTextBox.Name = "ScalePriceTextBox";
            // 
            // CanBeSoldAsDoubleCbx
            // 
            resources.ApplyResources(this.CanBeSoldAsDoubleCbx, "CanBeSoldAsDoubleCbx");
            this.CanBeSoldAsDoubleCbx.ForeColor = System.Drawing.Color.Black;
            this.CanBeSoldAsDoubleCbx.Name = "CanBeSoldAsDoubleCbx";
            // 
            // ModifiersButton
            // 
            resources.ApplyResources(this.ModifiersButton, "ModifiersButton");
            this.ModifiersButton.Name = "ModifiersButton";
            this.ModifiersButton.Click += new System.EventHandler(this.ModifiersButton_Click);
            // 
            // ModifierRulesButton
            // 
            resources.ApplyResources(this.ModifierRulesButton, "ModifierRulesButton");
            this.ModifierRulesButton.Name = "ModifierRulesButton";
            this.ModifierRulesButton.Click += new System.EventHandler(this.ModifierRulesButton_Click);
            // 
            // checkBoxPermitWithinRecipe
            // 
            resources.ApplyResources(this.checkBoxPermitWithinRecipe, "checkBoxPermitWithinRecipe");
            this.checkBoxPermitWithinRecipe.ForeColor = System.Drawing.Color.Black;
            this.checkBoxPermitWithinRecipe.Name = "checkBoxPermitWithinRecipe";
            // 
            // checkBoxSoldViaScale
            // 
            resources.ApplyResources(this.checkBoxSoldViaScale, "checkBoxSoldViaScale");
            this.checkBoxSoldViaScale.ForeColor = System.Drawing.Color.Black;
            this.checkBoxSoldViaScale.Name = "checkBoxSoldViaScale";
            // 
            // textBoxRRP
            // 
            resources.ApplyResources(this.textBoxRRP, "textBoxRRP");
            this.textBoxRRP.Name = "textBoxRRP";
            // 
            // labelRRP
            // 
            resources.ApplyResources(this.labelRRP, "labelRRP");
            this.labelRRP.Name = "labelRRP";
            // 
            // ReOrderLevelMeasurementLabel
            // 
            resources.ApplyResources(this.ReOrderLevelMeasurementLabel, "ReOrderLevelMeasurementLabel");
            this.ReOrderLevelMeasurementLabel.Name = "ReOrderLevelMeasurementLabel";
            // 
            // FennolioProduct
            // 
            this.Controls.Add(this.ReOrderLevelMeasurementLabel);
            this.Controls.Add(this.textBoxRRP);
            this.Controls.Add(this.labelRRP);
            this.Controls.Add(this.checkBoxSoldViaScale);
            this.Controls.Add(this.checkBoxPermitWithinRecipe);
            this.Controls.Add(this.ModifierRulesButton);
            this.Controls.Add(this.ModifiersButton);
            this.Controls.Add(this.CanBeSoldAsDoubleCbx);
            this.Controls.Add(this.ScaleGroupBox);
            this.Controls.Add(this.MaySwopInPosCbx);
            this.Controls.Add(this.StockOnHandLabel);
            this.Controls.Add(this.buttonResetCalculations);
            this.Controls.Add(this.ReOrderEmployee1ComboBox);
            this.Controls.Add(this.ReOrderLabel1);
            this.Controls.Add(this.buttonUpdateRate);
            this.Controls.Add(this.textBoxBarCode);
            this.Controls.Add(this.ProfitMarginAmount);
            this.Controls.Add(this.textBoxPriceExcl);
            this.Controls.Add(this.ProfitLabel);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.IsBulkProductCheckBox);
            this.Controls.Add(this.checkBoxCanBePurchased);
            this.Controls.Add(this.ReOrderLevelLabel);
            this.Controls.Add(this.EmployeeLabel);
            this.Controls.Add(this.ReOrderLevelTextBox);
            this.Controls.Add(this.CostPriceTextBox);
            this.Controls.Add(this.OwnWebsiteCheckBox);
            this.Controls.Add(this.ProfitMarginTextBox);
            this.Controls.Add(this.textBoxPrice);
            this.Controls.Add(this.ProfitMarginLabel);
            this.Controls.Add(this.NeverIssuedCheckBox);
            this.Controls.Add(this.MealCategoryComboBox);
            this.Controls.Add(this.labelPrice);
            this.Controls.Add(this.NeverSoldCheckBox);
            this.Controls.Add(this.RecipeCheckBox);
            this.Controls.Add(this.ChangeButton);
            this.Controls.Add(this.TypeTextBox);
            this.Controls.Add(this.MainTypeLabel);
            this.Controls.Add(this.CostLabel);
            this.Controls.Add(this.IsActiveCheckBox);
            this.Controls.Add(this.StockItemCheckBox);
            this.Controls.Add(this.PackageCheckBox);
            this.Controls.Add(this.SubCategoryComboBox);
            this.Controls.Add(this.DescTextBox);
            this.Controls.Add(this.NameTextBox);
            this.Controls.Add(this.Iconbutton);
            this.Controls.Add(this.DescLabel);
            this.Controls.Add(this.NameLabel);
            this.Controls.Add(this.StockItemGroupBox);
            this.Controls.Add(this.MainSubCategoryLabel);
            this.Controls.Add(this.ExtraCategoriesPanel);
            this.Controls.Add(this.buttonUpdatePrice);
            this.Name = "FennolioProduct";
            resources.ApplyResources(this, "$this");
            this.StockItemGroupBox.ResumeLayout(false);
            this.StockItemGroupBox.PerformLayout();
            this.SmallerUnitGroupBox.ResumeLayout(false);
            this.SmallerUnitGroupBox.PerformLayout();
            this.ExtraCategoriesPanel.ResumeLayout(false);
            this.ExtraCategoriesPanel.PerformLayout();
            this.ScaleGroupBox.ResumeLayout(false);
            this.ScaleGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        /// <summary>
        /// Applies a removal queued by removeSmallerProduct. An active saved smaller product that
        /// still names this product as its master is unlinked, deactivated, saved, and the product
        /// cache reloaded. The queue is cleared whenever it held something.
        /// </summary>
        private void saveRemoveSmallerProduct()
        {
            /* Only reset small unit if Remove Small unit button pressed. Otherwise, even if user cancels out of SmallUnitProducts form, product's small unit will be reset*/
            if (mSmallerProdToRemove != null)
            {
                // Skips the write when the product has since been linked back to the same smaller
                // unit.
                if (mProduct.SmallUnitsProductID != mSmallerProdToRemove.ProductID)
                {
                    if (mSmallerProdToRemove.IsActive && mSmallerProdToRemove.ProductID > 0 && mSmallerProdToRemove.MasterProductID == mProduct.ProductID)
                    {
                        SdhProduct lProd = mSmallerProdToRemove;
                        lProd.MasterProductID = -1;
                        lProd.IsActive = false;
                        SdlDB.DBServer.SaveProduct(ref lProd);
                        // Reloads every product from the database into the cache after the single
                        // save.
                        SdlCache.Products = SdlDB.DBServer.LoadAllProducts();  /* refresh cache */
                    }
                }
                mSmallerProdToRemove = null;
            }

        }
        
        /// <summary>
        /// Cost can be typed only for products that are neither recipes nor stock items. Otherwise
        /// it is disabled and read-only on a grey background with the tooltip on. Saved products
        /// are judged by mProduct's flags, unsaved ones by the check boxes.
        /// </summary>
        private void doCostPriceField()
        {
            if (mProduct.ProductID > 0)
            {
                if (!mProduct.IsRecipe && !mProduct.IsStockItem)
                {
                    CostPriceTextBox.Enabled = true;
                    ToolTipCostPrice.Active = CostPriceTextBox.ReadOnly = false;
                    CostPriceTextBox.BackColor = Color.FromKnownColor(KnownColor.Window);
                }
                else if (mProduct.IsRecipe || mProduct.IsStockItem)
                {
                    CostPriceTextBox.Enabled = false;
                    ToolTipCostPrice.Active = CostPriceTextBox.ReadOnly = true;
                    CostPriceTextBox.BackColor = Color.FromKnownColor(KnownColor.Gainsboro);
                }
            }
            else
            {
                if (!RecipeCheckBox.Checked && !StockItemCheckBox.Checked)
                {
                    CostPriceTextBox.Enabled = true;
                    ToolTipCostPrice.Active = CostPriceTextBox.ReadOnly = false;
                    CostPriceTextBox.BackColor = Color.FromKnownColor(KnownColor.Window);
                }
                else if (RecipeCheckBox.Checked || StockItemCheckBox.Checked)
                {
                    CostPriceTextBox.Enabled = false;
                    ToolTipCostPrice.Active = CostPriceTextBox.ReadOnly = true;
                    CostPriceTextBox.BackColor = Color.FromKnownColor(KnownColor.Gainsboro);
                }
            }
        }
        
        /// <summary>
        /// Copies the master's MaySwopInPos onto the given smaller product and saves it straight
        /// away.
        /// </summary>
        private void updateSmallerUnitMaySwapInPOS(SdhProduct smallProd)
        {
            smallProd.MaySwopInPos = mProduct.MaySwopInPos;  /* Set the smaller in the same state as the master - after a save the product will have the correct setting - this is purely for display purposes */
            SdlDB.DBServer.SaveProduct(ref smallProd);
        }

        /**************************************************************************
         * Function:    doRates
         * 
         * Description: create rate items for the product
         *              based on the price and margin
         * 
         * Inp Params:	none
         * 
         * Out Params:	none
         ***************************************************************************/
        private void doRates(bool pIsNew)
        {

            /* this function take a while - give user a message that it is busy */
            FennolioWaitDiag lWaitDiag;
            // Shows a wait dialog, adds the product to the active venue's default rate name when
            // it is missing, then writes the price from textBoxPrice as the month rate with 12 as
            // the period argument. pIsNew only changes the wait text.
            if (pIsNew)
                lWaitDiag = new FennolioWaitDiag("Adding product to rates...", "Saving Rate");
            else
                lWaitDiag = new FennolioWaitDiag("Updating price list...", "Saving Rate");

            Decimal lSalesPrice;
            // An unparsable price becomes 0 and is still written.
            try { lSalesPrice = System.Convert.ToDecimal(this.textBoxPrice.Text); }
            catch { lSalesPrice = 0; }

            mPrice = lSalesPrice;

            
            if (SdlCache.RateNames != null)
            {
                // Falls back to the first cached rate name when the default ID is not found.
                SdhRateName rateNameDefault = SdlCache.RateNames.Find(a => a.RateNameID == SdlCache.ActiveVenueDefaultRateNameID) ?? SdlCache.RateNames.First();
                
                if (!rateNameDefault.ProductIDs.Contains(mProduct.ProductID))
                {
                    rateNameDefault.ProductIDs.Add(mProduct.ProductID);
                    SdlDB.DBServer.SaveRateName(ref rateNameDefault);
                }
            }
            SdlDB.DBServer.UpdateProductMonthRate(mProduct.ProductID, -1, SdlCache.ActiveVenueDefaultRateNameID, 12, lSalesPrice);

            lWaitDiag.kill();
        }
        #endregion

        #region control events
        /// <summary>
        /// Applies the chosen smaller-unit radio to the sale, issue and price controls. It returns
        /// whether the change and remove smaller-unit buttons should be enabled: true for
        /// can-be-sold and must-only-be-sold, false otherwise. Nothing is applied while the
        /// smaller-unit group is disabled.
        /// </summary>
        private bool enableSmallestUnit()
        {
            mIgnore = true;
            if (CanBeSoldRadioButton.Checked && SmallerUnitGroupBox.Enabled)
            {
                // With can-be-sold smaller units, sale and issue are allowed unless the product is
                // bulk.
                NeverSoldCheckBox.Enabled = NeverSoldCheckBox.Checked = NeverIssuedCheckBox.Enabled = !IsBulkProductCheckBox.Checked;
                
                textBoxPrice.Enabled = textBoxPriceExcl.Enabled = ProfitMarginTextBox.Enabled = ProfitMarginAmount.Enabled = buttonUpdateRate.Enabled = buttonUpdatePrice.Enabled = true;
                mIgnore = false;
                return true;
            }
            else if (MustOnlyBeSoldRadioButton.Checked && SmallerUnitGroupBox.Enabled)
            {
                NeverSoldCheckBox.Checked = !IsBulkProductCheckBox.Checked;
                NeverIssuedCheckBox.Checked = IsBulkProductCheckBox.Checked; 
                
                // Must-only-be-sold leaves the master not sellable and locks its issue and price
                // controls.
                NeverSoldCheckBox.Checked = NeverSoldCheckBox.Enabled = false;
                
                NeverIssuedCheckBox.Enabled = textBoxPrice.Enabled = textBoxPriceExcl.Enabled = ProfitMarginTextBox.Enabled = ProfitMarginAmount.Enabled = buttonUpdateRate.Enabled = buttonUpdatePrice.Enabled = false;
                mIgnore = false;
                return true;
            }
            else if (NeverSoldRadioButton.Checked && SmallerUnitGroupBox.Enabled)
            {
                // Never-sold smaller units: sale and issue follow bulk, and the price fields open
                // only for a sellable non-bulk product.
                NeverSoldCheckBox.Enabled = NeverIssuedCheckBox.Enabled = !IsBulkProductCheckBox.Checked;
                textBoxPrice.Enabled = textBoxPriceExcl.Enabled = ProfitMarginTextBox.Enabled = ProfitMarginAmount.Enabled = buttonUpdateRate.Enabled = buttonUpdatePrice.Enabled = !IsBulkProductCheckBox.Checked && NeverSoldCheckBox.Checked;

                // lMasterProduct holds the product named by SmallUnitsProductID. The recipe list
                // covers recipes that contain that product today.
                SdhProduct lMasterProduct = SdlCache.GetProduct(mProduct.SmallUnitsProductID);                
                List<SdhProduct> lRecipesWithSmallProduct = SdlDB.DBServer.LoadRecipeProductsContainingProduct(mProduct.SmallUnitsProductID, DateTime.Now);
                
                // Only a linked smaller unit leads to the delink prompt; while loading, this
                // returns without prompting.
                if (lMasterProduct != null && lMasterProduct.IsSmallProduct && mProduct.SmallUnitsProductID > 0 )
                {
                    if (mIsInitProd)
                        return false;
                            
                    if (MessageBox.Show("The smaller unit will be de-linked from the master unit and then deactivated.\n\n Continue?", "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                    {
                        // mIgnore stays raised so the radio handler fired by restoring the old
                        // choice is skipped once.
                        mIgnore = true;
                        if (mProduct.CanBeSoldSmallerUnits)
                            CanBeSoldRadioButton.Checked = true;
                        else if (mProduct.NeverSoldSmallerUnits)
                            NeverSoldRadioButton.Checked = true;
                        else if (mProduct.OnlySoldSmallerUnits)
                            MustOnlyBeSoldRadioButton.Checked = true;
                        else
                            CanBeSoldRadioButton.Checked = NeverSoldRadioButton.Checked = ChangeSmallestUnitButton.Enabled = MustOnlyBeSoldRadioButton.Checked = false;
                        return false;
                    }

                    else if (lMasterProduct != null && lRecipesWithSmallProduct.Count <= 0)
                    {
                        /* Dont remove the small unit, but deactivate the small unit, and unlink the small from the master */
                        lMasterProduct.IsActive = false;
                        // Without recipes, the smaller unit is deactivated, unlinked from this
                        // master and saved at once; the master's link is only cleared in memory.
                        lMasterProduct.MasterProductID = -1;
                        SmallestUnitTextBox.Text = ""; 
                        mProduct.SmallUnitsProductID = -1;
                        SdlDB.DBServer.SaveProduct(ref lMasterProduct);
                    }
                    else
                    {
                        // With recipes still using the smaller unit, the product is kept active,
                        // the recipes are listed, and the old radio choice is restored.
                        IsActiveCheckBox.Checked =  mProduct.IsActive = true;
                        string str = "Product is active on Recipe/s\n";
                        foreach (SdhProduct aProd in lRecipesWithSmallProduct)
                        {
                            str += "\n" + aProd.Name;
                        }
                        str += "\n\nPlease remove it from Recipe/s first.";
                        MessageBox.Show(this, str, "Product is active on Recipe", MessageBoxButtons.OK, MessageBoxIcon.Information);

                            
                        mIgnore = true;
                        if (mProduct.CanBeSoldSmallerUnits)
                            CanBeSoldRadioButton.Checked = true;
                        else if (mProduct.NeverSoldSmallerUnits)
                            NeverSoldRadioButton.Checked = true;
                        else if (mProduct.OnlySoldSmallerUnits)
                            MustOnlyBeSoldRadioButton.Checked = true;
                        else
                            CanBeSoldRadioButton.Checked = NeverSoldRadioButton.Checked = ChangeSmallestUnitButton.Enabled = MustOnlyBeSoldRadioButton.Checked = false;
                        return false;
                    }
                }
            }
            mIgnore = false;
            return false;
        }


        /// <summary>
        /// Fills the fixed list Units (0), Volume (1), Weight (2), so the index equals
        /// MeasurementTypeID. It then selects the product's type, using Units for IDs of 0 or less.
        /// </summary>
        private void loadUnitsOfMeasure()
        {
            SdlCache.ComboStruct aCombo;
            aCombo = new SdlCache.ComboStruct();
            UnitsOfMeasureComboBox.BeginUpdate();
            UnitsOfMeasureComboBox.Items.Clear();

            aCombo.mDesc = "Units"; 
            aCombo.mID = 0;
            UnitsOfMeasureComboBox.Items.Add(aCombo);

            aCombo.mDesc = "Volume"; 
            aCombo.mID = 1;
            UnitsOfMeasureComboBox.Items.Add(aCombo);

            aCombo.mDesc = "Weight"; 
            aCombo.mID = 2;
            UnitsOfMeasureComboBox.Items.Add(aCombo);

            UnitsOfMeasureComboBox.EndUpdate();
            UnitsOfMeasureComboBox.SelectedIndex = (mProduct.MeasurementTypeID > 0) ? mProduct.MeasurementTypeID : 0;
            // With Units selected, the never-sold smaller-unit option is forced on.
            if(UnitsOfMeasureComboBox.SelectedIndex == 0 && !NeverSoldRadioButton.Checked)
                NeverSoldRadioButton.Checked = true;
        }

        /// <summary>
        /// Passes the clone taken at load to ResetProduct; does nothing when no clone was taken.
        /// </summary>
        public void Close()
        {
            if (mClonedProduct != null)
                SdlDB.DBServer.ResetProduct(mClonedProduct);  /* If changes were made but not saved - ensure that the product in the cache is not changed */
        }

        /// <summary>
        /// Opens the icon picker at the current index and copies its returned index to both the
        /// button and the product, without checking how the dialog closed.
        /// </summary>
        private void Iconbutton_Click(object sender, EventArgs e)
        {
            SdImages.SuhTreeViewIconsForm sdIconsForm = new SdImages.SuhTreeViewIconsForm(this.Iconbutton.ImageIndex);
            sdIconsForm.ShowDialog();
            this.Iconbutton.ImageIndex = sdIconsForm.SelectedIconIndex;
            this.mProduct.ImageIndex = sdIconsForm.SelectedIconIndex;
        }

        /// <summary>
        /// Returns false at the first failing check, after showing a message and moving focus to
        /// the field. lState is passed by reference to the FennolioValidate checks and carries their
        /// result.
        /// </summary>
        private bool inputOK(bool pCheckSmallProduct)
        {
            // lState starts false, so every early return reports failure.
            bool lState = false;

            if (NameTextBox.Text.Length <= 0)
            {
                MessageBox.Show(this, SdlResources.getValue("strNameSpec"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                NameTextBox.Focus();
                NameTextBox.SelectAll();
                return lState;
            }
            if (DescTextBox.Text.Length <= 0)
            {
                MessageBox.Show(this, SdlResources.getValue("strErrDescSpecify"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                DescTextBox.Focus();
                DescTextBox.SelectAll();
                return lState;
            }
            if (ProfitMarginTextBox.Text.Length <= 0)
            {
                MessageBox.Show(this, "Please enter the product's profit margin !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                ProfitMarginTextBox.Focus();
                ProfitMarginTextBox.SelectAll();
                return lState;
            }
            if (TypeTextBox.Text.Length <= 0)
            {
                MessageBox.Show(this, "Please select the product's category !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                ChangeButton.Focus();  // setting focus on SubCategoryComboBox causes exception
                return lState;
            }
            if (ReOrderLevelTextBox.Text.Length <= 0)
            {
                MessageBox.Show(this, "Please enter the re-order level for the product !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                ReOrderLevelTextBox.Focus();
                ReOrderLevelTextBox.SelectAll();
                return lState;
            }
            // Volume and weight products need a size; the size list is dropped open rather than
            // focused.
            if (mProduct.MeasurementTypeID == (int)MeasurementTypes.Weight || mProduct.MeasurementTypeID == (int)MeasurementTypes.Volume)
            {
                if (SizeComboBox.SelectedIndex < 0)
                {
                    MessageBox.Show(this, "Please select the size of the product !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    SizeComboBox.DroppedDown = true;
                    return lState;
                }
            }

            // Smaller-unit options that need a unit require one to be chosen, unless the active
            // box is unchecked.
            if (pCheckSmallProduct)
            {
                if (MustOnlyBeSoldRadioButton.Checked || CanBeSoldRadioButton.Checked)
                {
                    if (SmallestUnitTextBox.Text.Length <= 0 && IsActiveCheckBox.Checked)
                    {
                        MessageBox.Show(this, "Please select the smallest unit or change the smallest unit options !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        ChangeSmallestUnitButton.Focus();
                        return lState;
                    }
                }
            }
            FennolioValidate.mFennolioValidate.IsName(NameTextBox, ref lState);
            if (lState == false)
            {
                MessageBox.Show(this, SdlResources.getValue("strInvCharName"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                NameTextBox.Focus();
                NameTextBox.SelectAll();
                return lState;
            }

            // IsInteger overwrites lState, so the IsName result does not carry over.
            FennolioValidate.mFennolioValidate.IsInteger(ReOrderLevelTextBox, ref lState);
            if (lState == false)
            {
                MessageBox.Show(this, "Re-Order level must be a number !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                ReOrderLevelTextBox.Focus();
                ReOrderLevelTextBox.SelectAll();
                return lState;
            }

            // A mini-bar category needs a storage area. The picker opens, but validation still
            // fails on this call.
            if (mProduct.MiniBarCategoryID > 0 && mProduct.MiniBarStorageAreaID <= 0)
            {
                MessageBox.Show(this, "Please select a mini bar storage area for the mini bar category !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                selectMiniBarStorageArea();
                return false;
            }

            // Only checks that the margin parses as a number; its range is checked elsewhere.
            try { Convert.ToDouble(this.ProfitMarginTextBox.Text); }
            catch
            {
                MessageBox.Show(this, "Profit margin must be a number !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.ProfitMarginTextBox.Focus();
                this.ProfitMarginTextBox.SelectAll();
                return false;
            }
            // Compares the trimmed name exactly, case included, with every cached sub-category
            // name, active or not.
            foreach (SubCategory aSubCat in SdlCache.SubCategories) 
            {
                if (aSubCat.Name == NameTextBox.Text.Trim())
                {
                    MessageBox.Show(this, "Name is already in use for a Sub Category !\nPlease change the name !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    NameTextBox.Focus();
                    NameTextBox.SelectAll();
                    return false;
                }
            }

            //check for duplicate barcode, if not null and don't do it when product is a recipe (has no barcode)
            if (this.textBoxBarCode.Text.Trim().Length > 0 && SdlCache.Products != null)
            {
                foreach (SdhProduct aProd in SdlCache.Products)
                {
                    // Barcodes are compared trimmed and ignoring case against every other cached
                    // product, active or not.
                    if (aProd.ProductID != mProduct.ProductID && string.Compare(aProd.BarCode.ToUpper().Trim(), this.textBoxBarCode.Text.ToUpper().Trim(), true) == 0)
                    {
                        MessageBox.Show(this, "Barcode is already in use !\nPlease change the barcode !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        this.textBoxBarCode.Focus();
                        this.textBoxBarCode.SelectAll();
                        return false;
                    }
                }
            }

            return true;
        }


        /// <summary>
        /// Public form of the smaller-unit check in inputOK, applied only to saved, active
        /// products.
        /// </summary>
        public bool DoSmallProductCheck()
        {
            if (MustOnlyBeSoldRadioButton.Checked || CanBeSoldRadioButton.Checked)
            {
                if (SmallestUnitTextBox.Text.Length <= 0 && IsActiveCheckBox.Checked && mProduct.ProductID > 0)
                {
                    MessageBox.Show(this, "Please select the smallest unit or change the smallest unit options !\nPlease save after changes have been made.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    ChangeSmallestUnitButton.Focus();
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Only unchecking acts. It refuses while stock is on hand, or for an accommodation room
        /// under CRS sync when offline or still online. Products used in recipes are judged by
        /// MayDeactivateProduct, and smaller-unit options without a chosen unit also refuse.
        /// Otherwise a success message is shown.
        /// </summary>
        private void IsActiveCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (mIgnoreDeleteCheckChanged)
                return;
            if (IsActiveCheckBox.Checked == false)
            {
                SdhProductType lProductType = SdlCache.GetProductType(mProduct.ProductTypeID);
                // A stock item needs a zero balance across all storage areas. The box is
                // re-checked under the guard so this handler does not run again.
                if (mProduct.IsStockItem)
                {
                    if (SdlDB.DBServer.GetProductBalanceInAllStorageAreas(mProduct.ProductID) > 0)
                    {
                        mIgnoreDeleteCheckChanged = true;
                        MessageBox.Show(this, "The stock on hand must be 0 to make " + mProduct.Name +" in-active.", "Active Product", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        IsActiveCheckBox.Checked = true;
                        mIgnoreDeleteCheckChanged = false;
                        return;
                    }
                }
                else if (lProductType != null && lProductType.ProductTypeType == ProductTypeTypes.Accommodation && SdlCache.Interfaces.CRSSync)
                {
                    // Accommodation under CRS sync needs an internet connection, and the room must
                    // be taken offline first.
                    if (!SdlDB.IsConnectedToInternet())
                    {
                        mIgnoreDeleteCheckChanged = true;
                        MessageBox.Show(this, SdlResources.getValue("strConnectInt"), SdlResources.getValue("strResult"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        IsActiveCheckBox.Checked = true;
                        mIgnoreDeleteCheckChanged = false;
                        return;
                    }
                    else if (SdlDB.PMS2WEB.IsRoomOnline(SdlCache.ActiveVenueID, mProduct.ProductID))
                    {
                        mIgnoreDeleteCheckChanged = true;
                        MessageBox.Show(this, "Remove room from online first before making it in-active.", "Active Product", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        IsActiveCheckBox.Checked = true;
                        mIgnoreDeleteCheckChanged = false;
                        return;
                    }
                }
                // Recipe use is checked for the smaller unit first, then for the product itself.
                List<SdhProduct> lRecipesWithSmallProduct = SdlDB.DBServer.LoadRecipeProductsContainingProduct(mProduct.SmallUnitsProductID, DateTime.Now);
                List<SdhProduct> lRecipesWithProduct = SdlDB.DBServer.LoadRecipeProductsContainingProduct(mProduct.ProductID, DateTime.Now);

                int lSmallProdID = mProduct.SmallUnitsProductID;
                if (lRecipesWithSmallProduct != null && lRecipesWithSmallProduct.Count > 0)
                {
                    // When MayDeactivateProduct refuses, the product is forced active. For
                    // Other-type products with a smaller unit, the recipes using that unit are
                    // listed.
                    if (!SdlDB.DBServer.MayDeactivateProduct(ref mProduct))
                    {
                        mIgnoreDeleteCheckChanged = true;
                        IsActiveCheckBox.Checked = mProduct.IsActive = true;

                        if (lProductType != null && lProductType.ProductTypeType == ProductTypeTypes.Other && lSmallProdID > 0)
                        {
                            string lText = "Product is active on a Recipe/s, Please remove it from the Recipe before making it inactive.";
                            if (lRecipesWithSmallProduct != null)
                            {
                                lText = "Product is active on Recipe/s\n";
                                foreach (SdhProduct aProd in lRecipesWithSmallProduct)
                                {
                                    lText += "\n" + aProd.Name;
                                }
                                lText += "\n\nPlease remove it from Recipe/s before making it inactive.";
                                MessageBox.Show(this, lText, "Can not Deactivate Product", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }
                        }
                    }
                    
                    /* Accommodation Type products do not warrant message by above - Turn active radio button off instead*/
                    if (lProductType != null && lProductType.ProductTypeType == ProductTypeTypes.Accommodation)
                        MessageBox.Show(this, SdlResources.getValue("strNotDeac"), string.Format(SdlResources.getValue("strHProd"), mProduct.Name, mProduct.Description), MessageBoxButtons.OK, MessageBoxIcon.Information);

                    // Whatever MayDeactivateProduct decided, the active box is disabled afterwards
                    // and the guard lowered.
                    IsActiveCheckBox.Enabled = mIgnoreDeleteCheckChanged = false;
                    return;
                }
                else if (lRecipesWithProduct != null && lRecipesWithProduct.Count > 0)
                {

                    // Same refusal for recipes that contain the product itself; the recipes using
                    // it are listed.
                    if (!SdlDB.DBServer.MayDeactivateProduct(ref mProduct))
                    {
                        IsActiveCheckBox.Checked = mProduct.IsActive = true;
                        string lText = "Product is active on a Recipe/s, Please remove it from the Recipe before making it inactive.";
                        lText = "Product is active on Recipe/s\n";
                        foreach (SdhProduct aProd in lRecipesWithProduct)
                        {
                            lText += "\n" + aProd.Name;
                        }
                        lText += "\n\nPlease remove it from Recipe/s before making it inactive.";
                        MessageBox.Show(this, lText, "Can not Deactivate Product", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    /* Accommodation Type products do not warrant message by above - Turn active radio button off instead*/
                    if (lProductType != null && lProductType.ProductTypeType == ProductTypeTypes.Accommodation)
                        MessageBox.Show(this, SdlResources.getValue("strNotDeac"), string.Format(SdlResources.getValue("strHProd"), mProduct.Name, mProduct.Description), MessageBoxButtons.OK, MessageBoxIcon.Information);

                    IsActiveCheckBox.Enabled = mIgnoreDeleteCheckChanged = false;
                    return;
                }
                else if (MustOnlyBeSoldRadioButton.Checked || CanBeSoldRadioButton.Checked)
                {
                    // A can-be-sold or must-only-be-sold product without a chosen smaller unit
                    // cannot be deactivated.
                    if (SmallestUnitTextBox.Text.Length <= 0)
                    {
                        MessageBox.Show(this, "Please change the smallest unit option before deactivating a product with a smaller unit.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        ChangeSmallestUnitButton.Focus();
                        // Re-checking runs this handler again, which does nothing for a checked
                        // box.
                        IsActiveCheckBox.Checked = true;
                        mIgnoreDeleteCheckChanged = false;
                        return;
                    }
                }
                MessageBox.Show(this, "Product Deactivated succesfully ! " , "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                IsActiveCheckBox.Checked = false;

                // Leaves the guard raised, so this handler ignores later changes to the box.
                mIgnoreDeleteCheckChanged = true;
            }
        }

        /// <summary>
        /// Picks a new main category of the same kind as the current one. If the product is
        /// accommodation and any SdIntRates row has an IntRateID above 0, the user must confirm,
        /// and No stops the change. A picked category resets the main sub-category and reloads its
        /// list.
        /// </summary>
        private void ChangeButton_Click(object sender, EventArgs e)
        {
            bool lContinue = true;
            if (mProduct.ProductTypeID > 0 && SdlCache.GetProductType(mProduct.ProductTypeID).ProductTypeType == ProductTypeTypes.Accommodation)
            {
                if (SdlDB.DBServer.CountRows("SdIntRates", "WHERE IntRateID>0") > 0)
                    if (MessageBox.Show(this, SdlResources.getValue("strErrProdChange") + "\n\n" + SdlResources.getValue("strContinue"), SdlResources.getValue("strChangeProdType"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                        lContinue = false;
            }
            if (lContinue)
            {
                FennolioAddToGrid.showType lShowType = FennolioAddToGrid.showType.Other;
                SdhProductType pt = SdlCache.GetProductType(mProduct.ProductTypeID);

                if (pt == null)
                    lShowType = FennolioAddToGrid.showType.Other;
                else if (pt.ProductTypeType == ProductTypeTypes.Accommodation)
                    lShowType = FennolioAddToGrid.showType.Accommodation;
                else if (pt.ProductTypeType == ProductTypeTypes.Conference)
                    lShowType = FennolioAddToGrid.showType.Conference;
                else if (pt.ProductTypeType == ProductTypeTypes.Other)
                    lShowType = FennolioAddToGrid.showType.Other;

                FennolioAddToGrid a = new FennolioAddToGrid(false, lShowType, -1);
                a.ShowDialog();
                // A cancelled or empty choice (ID 0 or less) changes nothing.
                if (a.SelectedID > 0)
                {
                    mProduct.ProductTypeID = a.SelectedID;
                    mProduct.SubCategoryID = -1;    // Need to reset as it is a primary key of SdlProducts - key constraint causes errors when selecting any subcategory other than '< None >' after changing category

                    if (mProduct.ProductTypeID > 0)
                    {
                        this.TypeTextBox.Text = SdlCache.GetProductTypeNameFromProductTypeID(mProduct.ProductTypeID);
                        /* Load Sub-categories for the new product type */
                        loadMainSubCategories();
                    }
                }
            }
        }
        /// <summary>
        /// A stock item must have a re-order level (blank becomes 0), cannot be a recipe, and can
        /// be issued unless must-only-be-sold is chosen. A refused stock-history check puts the box
        /// back to the product's value.
        /// </summary>
        private void StockItemCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (!mAllowMeasurementChange)
                return;
            
            /* Need to also do this in checkbox because loading the radiogroup causes checkedVanged to perform bellow logic with values when defualt settings loaded*/
            if (mIsStockLinked && !mayChangeStockProduct())
            {
                // Lowered while the box is reset, so the nested event returns at once.
                mAllowMeasurementChange = false;
                StockItemCheckBox.Checked = mProduct.IsStockItem;
                mAllowMeasurementChange = true;
                return;
            }

            if (StockItemCheckBox.Checked)
            {
                ReOrderLevelTextBox.Text = ReOrderLevelTextBox.Text == "" ? "0" : ReOrderLevelTextBox.Text;
                RecipeCheckBox.Enabled = RecipeCheckBox.Checked = false;
                NeverIssuedCheckBox.Enabled = !MustOnlyBeSoldRadioButton.Checked;
                // Used to change cost price to zero here, but this is only a problem if stock linked and you have to revert to old setting, calling this method.
                // Setting Cost price zero also causes cost price to always be 0
            }
            else
            {
                RecipeCheckBox.Enabled = true;
            }
            doCostPriceField();
        }

        /// <summary>
        /// Making a product a recipe clears and disables purchase and stock, makes it sellable,
        /// shows permit-within-recipe and sets the measurement to Units. Unmaking it is refused
        /// while a saved recipe still has products linked. Otherwise stock and purchase reopen and
        /// the product is made not sellable.
        /// </summary>
        private void RecipeCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if(!SdlDB.DBServer.MayExecuteApp(2048))
                return;
            if (RecipeCheckBox.Checked)
            {
                checkBoxCanBePurchased.Checked = StockItemGroupBox.Enabled = StockItemCheckBox.Enabled = checkBoxCanBePurchased.Enabled = StockItemCheckBox.Checked = NeverIssuedCheckBox.Checked = checkBoxPermitWithinRecipe.Checked = false;
                NeverIssuedCheckBox.Enabled = NeverSoldCheckBox.Checked = checkBoxPermitWithinRecipe.Visible = checkBoxPermitWithinRecipe.Enabled = true;
                // Setting index 0 runs UnitsOfMeasureComboBox_SelectedIndexChanged, and any
                // exception from it is swallowed.
                try { UnitsOfMeasureComboBox.SelectedIndex = 0; }
                catch { }
            }
            else
            {
                if (mProduct != null && mProduct.ProductID > 0 && mProduct.IsRecipe == true && RecipeCheckBox.Checked == false && (SdlDB.DBServer.GetRecipeProducts(mProduct.ProductID, DateTime.Now)).Count > 0)
                {
                    MessageBox.Show("There are products linked to this recipe.\nPlease remove these products first from the Manage Recipe function before continuing.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    // Re-checking runs this handler again, down the recipe branch.
                    RecipeCheckBox.Checked = mProduct.IsRecipe;
                }
                else
                {
                    StockItemCheckBox.Enabled = checkBoxCanBePurchased.Enabled = true;
                    StockItemGroupBox.Enabled = true;
                    NeverSoldCheckBox.Checked = false;
                    NeverSoldCheckBox.Enabled = NeverIssuedCheckBox.Enabled = true;
                    checkBoxPermitWithinRecipe.Visible = checkBoxPermitWithinRecipe.Enabled = false;
                }
            }
        }

        /// <summary>
        /// The three radio handlers each skip one call while mIgnore is set and clear it; otherwise
        /// enableSmallestUnit decides both smaller-unit buttons. Unchecking the previous radio also
        /// raises CheckedChanged, so one click runs two handlers.
        /// </summary>
        private void CanOnlyBeSoldRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (mIgnore)
            {
                mIgnore = false;
                return;
            }
            RemoveSmallUnitButton.Enabled = ChangeSmallestUnitButton.Enabled = enableSmallestUnit();
        }

        /// <summary>
        /// Same as the can-be-sold handler, for the never-sold option.
        /// </summary>
        private void NeverSoldRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (mIgnore)
            {
                mIgnore = false;
                return;
            }
            RemoveSmallUnitButton.Enabled = ChangeSmallestUnitButton.Enabled = enableSmallestUnit();
        }

        /// <summary>
        /// Same as the can-be-sold handler, and also locks the price boxes when must-only-be-sold
        /// is checked.
        /// </summary>
        private void MustOnlyBeSoldRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (mIgnore)
            {
                mIgnore = false;
                return;
            }
            RemoveSmallUnitButton.Enabled = ChangeSmallestUnitButton.Enabled = enableSmallestUnit();
            if (MustOnlyBeSoldRadioButton.Checked)
            {
                textBoxPrice.Enabled = textBoxPriceExcl.Enabled = ProfitMarginAmount.Enabled = false;
            }
        }

        /// <summary>
        /// Saves first with Save(false) and continues only if that succeeds. It then opens the
        /// smaller-unit dialog with the last cost price and stores the unit the dialog returns.
        /// </summary>
        private void ChangeSmallestUnitButton_Click(object sender, EventArgs e)
        {
            if (Save(false))
            {
                SmallUnitProducts lSmallUnitDiag = new SmallUnitProducts(mProduct.SmallUnitsProductID, mProduct.ProductID, mLastCostPrice);
                lSmallUnitDiag.ShowDialog(this);
                mRefreshProductsList = true;

                // The dialog's result replaces the link even when it is unset, after which the
                // button reads "Add New".
                mProduct.SmallUnitsProductID = lSmallUnitDiag.SmallUnitProductID;

                if (mProduct.SmallUnitsProductID > 0)
                {
                    /* Show the current (smaller unit) setting in the StatusTextBox */
                    SmallestUnitTextBox.Text = SdlCache.GetProductName(mProduct.SmallUnitsProductID);
                    ChangeSmallestUnitButton.Text = "Change";
                }
                else
                    ChangeSmallestUnitButton.Text = "Add New";
            }
        }
        /// <summary>
        /// For an inactive product that has a smaller unit, removal is refused while an option that
        /// needs a smaller unit is selected.
        /// </summary>
        private void RemoveSmallUnitButton_Click(object sender, EventArgs e)
        {
            if (IsActiveCheckBox.Checked == false && SmallestUnitTextBox.Text.Length > 0)
            {
                if (MustOnlyBeSoldRadioButton.Checked || CanBeSoldRadioButton.Checked)
                {
                    MessageBox.Show(this, "Please change the smallest unit option when removing a smaller unit from a non-active product.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    mIgnoreDeleteCheckChanged = false;
                    ChangeSmallestUnitButton.Focus();
                    return;
                }
            }
            removeSmallerProduct();
        }
        /// <summary>
        /// Queues the current smaller unit in mSmallerProdToRemove and clears the link in memory
        /// and on screen. The database change waits for saveRemoveSmallerProduct.
        /// </summary>
        private void removeSmallerProduct()
        {
            /* Only reset small unit if Remove Small unit button pressed. Otherwise, even if user cancels out of SmallUnitProducts form, product's small unit will be reset*/
            foreach (SdhProduct aProd in SdlCache.Products.Where(a => a.ProductID == mProduct.SmallUnitsProductID).ToList())
            {
                mSmallerProdToRemove = aProd;
                break;
            }
            mProduct.SmallUnitsProductID = -1;
            SmallestUnitTextBox.Text = "";
            ChangeSmallestUnitButton.Text = "Add New";
        }
        /// <summary>
        /// Returns true when stock attributes may change; unsaved products and products with no
        /// rows in any of six stock tables pass at once. Otherwise the user must confirm, pass
        /// ActiveUserMayExecute(915) and the super password, and the stock is then cleared. Each
        /// refusal calls revertChanges and returns false.
        /// </summary>
        private bool mayChangeStockProduct()
        {
            if (mProduct.ProductID <= 0)
            {
                mIsStockLinked = false;
                return true;
            }
            // DISTINCT 1 returns one row when the product appears in any of the stock tables and
            // no rows otherwise.
            const string aSql = "SELECT DISTINCT 1 FROM ( SELECT ProductID AS ProductID FROM SdlGoodsReceivedDetail UNION ALL SELECT ProductID FROM SdlGoodsOnHand UNION ALL SELECT ProductID FROM SdlIssuedStock UNION ALL SELECT ProductID FROM SdlStockTake UNION ALL SELECT ProductID FROM SdClosingStock UNION ALL SELECT ProductID FROM SdClosingStockOnHandData ) StockTables WHERE ProductID = ";

            string lSql = aSql + (mProduct.ProductID.ToString());
            if (SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(lSql)).Rows.Count <= 0)
            {
                mIsStockLinked = false;
                return true;
            }
            if (MessageBox.Show(this, "Stock has been performed on product " + mProduct.Name + ".\nTo change the attributes of this product, all stock history for this product will first need to be cleared.\n\nContinue?", "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                if (SdlCache.ActiveUserMayExecute(915, this) == false)
                {
                    revertChanges();
                    return false;
                }
                FennolioSuperPassword lDiag = new FennolioSuperPassword();
                lDiag.ShowDialog(this);
                if (lDiag.passwordAccepted)
                {
                    FennolioWaitDiag lWaitDiag = new FennolioWaitDiag("Clearing stock...", "Semper");

                    if (clearProductStock())  // clear stock here to ensure user does not cancel after
                    {
                        SdlDB.DBServer.AddActivity("User cleared all stock for product " + mProduct.Name, ActivityCategory.Product, mProduct.ProductID, SdlCache.ActiveUserID);
                    }
                    lWaitDiag.kill();
                    // After clearing, the cost price can be typed again.
                    ToolTipCostPrice.Active = CostPriceTextBox.ReadOnly = false;
                    CostPriceTextBox.BackColor = Color.FromKnownColor(KnownColor.Window);
                    MessageBox.Show(this, "Stock cleared successfully !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    revertChanges();
                    return false;
                }
            }
            else
            {
                revertChanges();
                return false;
            }
            mIsStockLinked = false;
            return true;
        }

        /// <summary>
        /// Applies a new measurement type. It resets the re-order level, stops for products used in
        /// recipes or with refused stock history, then stores the index as MeasurementTypeID. Units
        /// turns off smaller units and bulk; volume and weight reopen them unless never-sold or
        /// bulk applies. The size list and scale price label are then rebuilt.
        /// </summary>
        private void UnitsOfMeasureComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!SdlDB.DBServer.MayExecuteApp(2048))
                return;
            if (mIgnore)
                return;

            // Runs before the checks, so the level is zero even when the change is refused.
            resetReOrderLevel();

            if (productLinkedToRecipe())
                return;

            if (mIsStockLinked)
            {
                // Raised so that resetting the selection after a refusal does not re-enter this
                // handler.
                mIgnore = true;
                if (!mayChangeStockProduct())
                {
                    UnitsOfMeasureComboBox.SelectedIndex = mProduct.MeasurementTypeID;
                    return;
                }
                mIgnore = false;
            }
            mProduct.MeasurementTypeID = UnitsOfMeasureComboBox.SelectedIndex;
            switch ((MeasurementTypes)mProduct.MeasurementTypeID)
            {
                case MeasurementTypes.None:
                    // Runs the remove-smaller-unit button's click, then locks the smaller-unit
                    // controls.
                    RemoveSmallUnitButton.PerformClick();
                    ChangeSmallestUnitButton.Enabled =  RemoveSmallUnitButton.Enabled = SmallerUnitGroupBox.Enabled = false;
                    NeverSoldRadioButton.Checked = true;
                    break;
                case MeasurementTypes.Volume:
                case MeasurementTypes.Weight:
                    ChangeSmallestUnitButton.Enabled = RemoveSmallUnitButton.Enabled = !NeverSoldRadioButton.Checked;
                    SmallerUnitGroupBox.Enabled =  !IsBulkProductCheckBox.Checked;
                    break;
            }

            // Bulk needs a volume or weight measurement on a purchasable product.
            if (UnitsOfMeasureComboBox.SelectedIndex > 0 && checkBoxCanBePurchased.Checked)
                IsBulkProductCheckBox.Enabled = true;
            else
                IsBulkProductCheckBox.Checked =  IsBulkProductCheckBox.Enabled = false;            

            loadMeasurements((MeasurementTypes)mProduct.MeasurementTypeID);
            if (mProduct.MeasurementTypeID == (int)MeasurementTypes.Weight)
            {
                ScalePriceLabel.Text = "Price per kg";
                ScalePriceLabel.Location = new Point(6, 51);
            }
            else
            {
                ScalePriceLabel.Text = "Price";
                ScalePriceLabel.Location = new Point(33, 51);
            }
        }

        /// <summary>
        /// Applies to a saved Other-type product that current recipes contain. It lists those
        /// recipes (not while loading), restores the stored measurement and size list, locks both
        /// lists, and returns true so the caller stops.
        /// </summary>
        private bool productLinkedToRecipe()
        {
            if (mProduct.ProductID <= 0)
                return false;

            if (SdlCache.GetProductType(mProduct.ProductTypeID).ProductTypeType != ProductTypeTypes.Other)
                return false;

            List<SdhProduct> recipeList = SdlDB.DBServer.LoadRecipeProductsContainingProduct(mProduct.ProductID, DateTime.Now);

            if (recipeList == null || recipeList.Count <= 0)
                return false;

            if (!mIsInitProd)  // this is shown even if UnitOfMeasure combobox is blank
            {
                string lText = "Product is active on Recipe/s\n";
                foreach (SdhProduct aProd in recipeList)
                {
                    lText += "\n" + aProd.Name;
                }
                lText += "\n\nPlease remove it from Recipe/s first.";
                MessageBox.Show(this, lText, "Product is active on Recipe", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            mIgnore = true;
            UnitsOfMeasureComboBox.SelectedIndex = mProduct.MeasurementTypeID;
            loadMeasurements((MeasurementTypes)mProduct.MeasurementTypeID);
            SizeComboBox.Enabled = UnitsOfMeasureComboBox.Enabled = false; 
            mIgnore = false;
            return true;
        }

        /// <summary>
        /// Deletes all stock history for the product. For each goods-received line, the order
        /// header is deleted when no other product is on that order; otherwise its invoice and tax
        /// totals are reduced by this line. Then it removes schedules left empty, rows in the six
        /// stock tables, and the cost price in the database and mProduct. Any exception shows a
        /// message and returns false.
        /// </summary>
        private bool clearProductStock()
        {
            try
            {
                const string aSql = "SELECT OrderNumber,NumUnitsReceived,UnitPrice,TaxPerc FROM SdlGoodsReceivedDetail WHERE ProductID=";
                string balanceQuery = aSql + SdlDB.SQLSetIdParm(mProduct.ProductID);
                foreach (DataRow aRow in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(balanceQuery)).Rows)
                {
                    string mOrderNumber = SdlDB.SQLGetString(aRow[0]);
                    decimal mReceivedQty = SdlDB.SQLGetDecimal(aRow[1]);
                    decimal mUnitPrice = SdlDB.SQLGetDecimal(aRow[2]);
                    decimal mTaxPerc = SdlDB.SQLGetDecimal(aRow[3]);
                    // Example: 10 units at 5.00 with 15% tax take 50.00 + 7.50 = 57.50 off
                    // InvoiceAmount and 7.50 off InvTaxTotal.
                    decimal mDesiredTotal = mReceivedQty * mUnitPrice;
                    const string hSql = "SELECT InvoiceAmount,InvTaxTotal FROM SdlGoodsReceivedHeader WHERE OrderNumber = ";
                    string updateQuery = hSql + SdlDB.SQLString(mOrderNumber, false);
                    foreach (DataRow aSubRow in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(updateQuery)).Rows)
                    {
                        decimal qInvAmt = SdlDB.SQLGetDecimal(aSubRow[0]);
                        decimal qInvTaxAmt = SdlDB.SQLGetDecimal(aSubRow[1]);
                        decimal rInvAmt = qInvAmt - (mDesiredTotal + (mDesiredTotal * (mTaxPerc / 100)));
                        decimal rInvTaxAmt = qInvTaxAmt - mDesiredTotal * (mTaxPerc / 100);
                        string deleteSql;
                        // Whether any other product remains on the order decides between deleting
                        // the header and adjusting its totals.
                        if (SdlDB.DBServer.CountRows("SdlGoodsReceivedDetail", "WHERE ProductID <> " + mProduct.ProductID + " AND OrderNumber=" + SdlDB.SQLString(mOrderNumber, false)) <= 0)
                            deleteSql = "DELETE FROM SdlGoodsReceivedHeader WHERE OrderNumber=" + SdlDB.SQLString(mOrderNumber, false);
                        else
                            deleteSql = "UPDATE SdlGoodsReceivedHeader SET InvoiceAmount="+rInvAmt+",InvTaxTotal="+rInvTaxAmt+" WHERE OrderNumber=" + SdlDB.SQLString(mOrderNumber, false);
                        SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(deleteSql));   
                    }
                }
                // Removes a schedule only when this product's stock-take row is the only row it
                // has.
                string aSql2 = "DELETE FROM SdlStockSchedule WHERE ScheduleId IN (SELECT ScheduleId FROM SdlStockTake WHERE ProductId = " + mProduct.ProductID + ") AND (SELECT COUNT(*) FROM SdlStockTake WHERE SdlStockTake.ScheduleId = SdlStockSchedule.ScheduleId) = 1";
                SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(aSql2));
                const string fSql = "DELETE FROM ";
                string mProdID = " WHERE ProductID = " + mProduct.ProductID;
                SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(fSql + "SdlGoodsReceivedDetail" + mProdID));
                SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(fSql + "SdlGoodsOnHand" + mProdID));
                SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(fSql + "SdlIssuedStock" + mProdID));
                SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(fSql + "SdlStockTake" + mProdID));
                SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(fSql + "SdClosingStock" + mProdID));
                SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(fSql + "SdClosingStockOnHandData" + mProdID));
                const string gsql = "UPDATE SdlProducts SET CostPrice = '0.00' WHERE ProductID = ";
                string resetPriceA = gsql + mProduct.ProductID;
                SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(resetPriceA));
                mProduct.CostPrice = 0;  // update this product since this form continues to use it
                CostPriceTextBox.Text = "0.00";  // update display
            }
            catch (Exception e)
            {
                MessageBox.Show(this, "Error clearing the stock for product " + mProduct.Name + " !\n" + e.Message, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Locks the stock, recipe, bulk, measurement and size controls and bulk availability; sale
        /// stays available unless the product is bulk. Marks the product stock-linked so later
        /// changes keep being checked.
        /// </summary>
        private void revertChanges()
        {
            StockItemCheckBox.Enabled = RecipeCheckBox.Enabled = IsBulkProductCheckBox.Enabled = UnitsOfMeasureComboBox.Enabled = mAllowBulk = SizeComboBox.Enabled = false;
            NeverSoldCheckBox.Enabled = !mProduct.IsBulkProduct;
            mIsStockLinked = true;
        }

        /// <summary>
        /// Rebuilds the size list for the given type without changing MeasurementTypeID. Bulk
        /// products get only the active "Unspecified" size, selected. Other products get every
        /// active size except "Unspecified", with the one matching SalesQuantity selected. Any
        /// other type turns sizes and smaller units off and checks never-sold.
        /// </summary>
        private void loadMeasurements(MeasurementTypes pMeasurementType)
        {
            SizeComboBox.BeginUpdate();
            SizeComboBox.Items.Clear();

            SdlCache.ComboStruct aCombo;
            aCombo = new SdlCache.ComboStruct();
            /* Don't change mProduct.MeasurementTypeID because products use it to determine the base size (dblookup table) */
            mAllowMeasurementChange = false;  /* This method changes UnitsOfMeasureComboBox selection when loading a different item - not stock linked but assumes stock linked issue and movesit back, setting mProduct.MeasurementTypeID */
            switch (pMeasurementType)
            {
                case MeasurementTypes.Volume:
                    foreach (ProductVolume aVol in SdlCache.ProductVolumes)
                    {
                        if(aVol.IsActive)
                        {
                            if (IsBulkProductCheckBox.Checked)
                            {
                                if (aVol.Name != "Unspecified")
                                    continue;
                                aCombo.mDesc = aVol.Name;
                                aCombo.mID = aVol.VolumeID;
                                SizeComboBox.Items.Add(aCombo);
                                SizeComboBox.Enabled = false;
                                SizeComboBox.SelectedItem = aCombo;
                                // break ends the foreach, so only the first active "Unspecified"
                                // entry is added.
                                break;
                            }
                            
                            if (aVol.Name == "Unspecified")
                                continue;
                            aCombo.mDesc = aVol.Name;
                            aCombo.mID = aVol.VolumeID;
                            SizeComboBox.Items.Add(aCombo);

                            // SalesQuantity is compared with the size's amount in ml here, and
                            // with the amount in mg for weights.
                            if (mProduct.SalesQuantity == aVol.AmountInML)
                                SizeComboBox.SelectedItem = aCombo;
                            
                        }
                    }
                    SizeComboBox.Enabled = true;
                    break;
                case MeasurementTypes.Weight:
                    foreach (ProductWeight aWeight in SdlCache.ProductWeights)
                    {
                        if (aWeight.IsActive)
                        {
                            if (IsBulkProductCheckBox.Checked)
                            {
                                if (aWeight.Name != "Unspecified")
                                    continue;
                                aCombo.mDesc = aWeight.Name;
                                aCombo.mID = aWeight.WeightID;
                                SizeComboBox.Items.Add(aCombo);
                                SizeComboBox.Enabled = false;
                                SizeComboBox.SelectedItem = aCombo;
                                break;
                            }
                            if (aWeight.Name == "Unspecified")
                                continue;
                            aCombo.mDesc = aWeight.Name;
                            aCombo.mID = aWeight.WeightID;
                            SizeComboBox.Items.Add(aCombo);

                            if (mProduct.SalesQuantity == aWeight.AmountInMG)
                                SizeComboBox.SelectedItem = aCombo;
                        }
                    }
                    SizeComboBox.Enabled = true;
                    break;
                default:
                    // Units products lose their size and smaller-unit options.
                    SizeComboBox.Enabled = ChangeSmallestUnitButton.Enabled = RemoveSmallUnitButton.Enabled = SmallerUnitGroupBox.Enabled = false;
                    NeverSoldRadioButton.Checked = true;
                    break;
            }
            SizeComboBox.DisplayMember = "Name";
            SizeComboBox.EndUpdate();
            setReOrderMeasurementType();
            mAllowMeasurementChange = true;
        }

        /// <summary>
        /// Returns true, after showing an error, when the ID is already the main category or any of
        /// categories 2 to 5.
        /// </summary>
        private bool alreadySelected(int pCategoryID)
        {
            bool lerror = pCategoryID == mProduct.ProductTypeID || pCategoryID == mProduct.CategoryID2 || pCategoryID == mProduct.CategoryID3 || pCategoryID == mProduct.CategoryID4 || pCategoryID == mProduct.CategoryID5;
            if (lerror)
            {
                MessageBox.Show(this, "\"" + SdlCache.GetProductTypeNameFromProductTypeID(pCategoryID) + "\" has already been selected as a Category !\nPlease select another Category !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return lerror;
        }
        #region moving categories
        /// <summary>
        /// Picks extra category 2 from the Other kind. A new, unused category resets its
        /// sub-category. Cancelling or picking a category already in use clears category 2 and its
        /// sub-category.
        /// </summary>
        private void Category2ChangeButton_Click(object sender, EventArgs e)
        {
            FennolioAddToGrid a = new FennolioAddToGrid(false, FennolioAddToGrid.showType.Other, -1);
            a.ShowDialog();
            if (a.SelectedID > 0 && !alreadySelected(a.SelectedID))
            {
                mProduct.CategoryID2 = a.SelectedID;
                mProduct.SubCategoryID2 = -1;

                if (mProduct.CategoryID2 > 0)
                {
                    this.Category2TextBox.Text = SdlCache.GetProductTypeNameFromProductTypeID(mProduct.CategoryID2);
                    loadSubCategories2();  // Load subcategories 2
                }
            }
            else
            {
                Category2TextBox.Text = "";
                mProduct.CategoryID2 = mProduct.SubCategoryID2 = -1;
                loadSubCategories2();  // Reload subcategories 2
            }
        }

        /// <summary>
        /// Same as Category2ChangeButton_Click, for category 3.
        /// </summary>
        private void Category3ChangeButton_Click(object sender, EventArgs e)
        {
            FennolioAddToGrid a = new FennolioAddToGrid(false, FennolioAddToGrid.showType.Other, -1);
            a.ShowDialog();
            if (a.SelectedID > 0 && !alreadySelected(a.SelectedID))
            {
                mProduct.CategoryID3 = a.SelectedID;
                mProduct.SubCategoryID3 = -1;

                if (mProduct.CategoryID3 > 0)
                {
                    this.Category3TextBox.Text = SdlCache.GetProductTypeNameFromProductTypeID(mProduct.CategoryID3);
                    loadSubCategories3();  // Load subcategories 3
                }
            }
            else
            {
                Category3TextBox.Text = "";
                mProduct.CategoryID3 = mProduct.SubCategoryID3 = -1;
                loadSubCategories3();  // Reload subcategories 3
            }
        }

        /// <summary>
        /// Same as Category2ChangeButton_Click, for category 4.
        /// </summary>
        private void Category4ChangeButton_Click(object sender, EventArgs e)
        {
            FennolioAddToGrid a = new FennolioAddToGrid(false, FennolioAddToGrid.showType.Other, -1);
            a.ShowDialog();
            if (a.SelectedID > 0 && !alreadySelected(a.SelectedID))
            {
                mProduct.CategoryID4 = a.SelectedID;
                mProduct.SubCategoryID4 = -1;

                if (mProduct.CategoryID4 > 0)
                {
                    this.Category4TextBox.Text = SdlCache.GetProductTypeNameFromProductTypeID(mProduct.CategoryID4);
                    loadSubCategories4();  // Load subcategories 4
                }
            }
            else
            {
                Category4TextBox.Text = "";
                mProduct.CategoryID4 = mProduct.SubCategoryID4 = -1;
                loadSubCategories4();  // Reload subcategories 4
            }
        }

        /// <summary>
        /// Same as Category2ChangeButton_Click, for category 5.
        /// </summary>
        private void Category5ChangeButton_Click(object sender, EventArgs e)
        {
            FennolioAddToGrid a = new FennolioAddToGrid(false, FennolioAddToGrid.showType.Other, -1);
            a.ShowDialog();
            if (a.SelectedID > 0 && !alreadySelected(a.SelectedID))
            {
                mProduct.CategoryID5 = a.SelectedID;
                mProduct.SubCategoryID5 = -1;

                if (mProduct.CategoryID5 > 0)
                {
                    this.Category5TextBox.Text = SdlCache.GetProductTypeNameFromProductTypeID(mProduct.CategoryID5);
                    loadSubCategories5();  // Load subcategories 5
                }
            }
            else
            {
                Category5TextBox.Text = "";
                mProduct.CategoryID5 = mProduct.SubCategoryID5 = -1;
                loadSubCategories5();  // Reload subcategories 5
            }
        }
        #endregion
        /// <summary>
        /// Stores the picked storage area; a cancelled pick leaves MiniBarStorageAreaID unchanged.
        /// </summary>
        private void selectMiniBarStorageArea()
        {
            FennolioAddToGrid lWhichStorageAreaDiag = new FennolioAddToGrid(FennolioAddToGrid.showType.StorageAreas);
            lWhichStorageAreaDiag.ShowDialog(this);
            if (lWhichStorageAreaDiag.SelectedID > 0)
            {
                mProduct.MiniBarStorageAreaID = lWhichStorageAreaDiag.SelectedID;
            }
        }

        /// <summary>
        /// The price path (pMasterButtonClicked false) needs a positive margin and received goods;
        /// the master path needs a price. Both reject an unsaved product or a GP% above 99.99. With
        /// pCalculatePrice, the price comes from the last cost plus the product's margin; otherwise
        /// from textBoxPrice. Rates are written through doRates if the user agrees, and always on
        /// the master path.
        /// </summary>
        private void updatePrice(bool pCalculatePrice, bool pMasterButtonClicked)
        {
            // Only negative IDs count as unsaved here.
            if ( mProduct.ProductID < 0 )
            {
                MessageBox.Show(this, "Product must be saved before the price can be calculated !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (textBoxPrice.Text.Length <= 0 & pMasterButtonClicked )
            {
                MessageBox.Show(this, "No price specified !\nCannot update price !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (ProfitMarginTextBox.Text.Length <= 0 && !pMasterButtonClicked)
            {
                MessageBox.Show(this, "No profit margin specified !\nCannot update price !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (Convert.ToDecimal(ProfitMarginTextBox.Text) <= 0 && !pMasterButtonClicked )
            {
                MessageBox.Show(this, "No profit margin specified !\nCannot update price !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (Convert.ToDecimal(ProfitMarginTextBox.Text) > (decimal)99.99)
            {
                MessageBox.Show(this, "GP% cannot be more than 99.99!\nCannot update price !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (SdlDB.DBServer.GetProductLastPrice(mProduct.ProductID) <= 0 && !pMasterButtonClicked)
            {
                MessageBox.Show(this, "No goods received found for this product !\nCannot update price !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            bool lUpdatePriceList;

            /* update price list */
            if (pMasterButtonClicked == false)
                lUpdatePriceList = (MessageBox.Show(this, "Would you like to update the price list ?", "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes);
            else 
                lUpdatePriceList = true;

            Decimal lCostPrice = 0;
            if (pCalculatePrice)
            {
                // The cost is taken only if the product is active in the cache; otherwise it stays
                // 0 and the price becomes 0.
                foreach (SdhProduct aProd in SdlCache.Products)
                {
                    if (aProd.IsActive)
                    {
                        if (aProd.ProductID == mProduct.ProductID)
                        {
                            lCostPrice = SdlDB.DBServer.GetProductLastPrice(mProduct.ProductID);
                            break;
                        }
                    }
                }
                // Price = cost × (1 + margin / 100), so a cost of 40.00 at 25% gives 50.00.
                mProduct.Price = lCostPrice + (lCostPrice * (SdlCache.GetProductProfitMargin(mProduct.ProductID) / 100));
                textBoxPrice.Text = mProduct.Price.ToString("0.00");
            }
            else
            {
                try { mProduct.Price = Convert.ToDecimal(textBoxPrice.Text); }
                catch { mProduct.Price = 0; }
            }
            
            if (lUpdatePriceList)
            {
                // doRates reads textBoxPrice again, which already shows the new price.
                doRates(false);
                MessageBox.Show(this, "Price has been set for the next 12 months.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Takes the price path: calculated from cost, asking before the price list is updated.
        /// </summary>
        private void buttonUpdatePrice_Click(object sender, EventArgs e)
        {
            updatePrice(true, false);  // Calculate pricing using last Cost price
        }

        /// <summary>
        /// Saves an unsaved product first, then links it to the default rate name if the database
        /// does not show it linked. It then writes the typed price as the master rate without
        /// asking, and stops with a message when no default rate name is cached.
        /// </summary>
        private void buttonUpdateRate_Click(object sender, EventArgs e)
        {
            mUpdatePriceButtonClicked = true;
            if (mProduct.ProductID <= 0)
                Save(false);
            if (!IsProductLinkedToRate())
            {
                // If no cached rate name has the default ID, the object from LoadRateName is kept
                // and its RateNameID decides below.
                SdhRateName lRateName = SdlDB.DBServer.LoadRateName();
                foreach (SdhRateName aRateName in SdlCache.RateNames.Where(r => r.RateNameID == SdlCache.ActiveVenueDefaultRateNameID).ToList())
                {
                    lRateName = aRateName;
                    break;
                }
                if (lRateName.RateNameID > 0)
                {
                    lRateName.ProductIDs.Add(mProduct.ProductID);
                    SdlDB.DBServer.SaveRateName(ref lRateName);
                }
                else
                {
                    MessageBox.Show(this, mProduct.Name + " must be linked to the default rate\nbefore updating the master rate !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
            updatePrice(false, true);
        }
        /// <summary>
        /// Reads ProductIDs of the active default rate name as comma-separated text and wraps both
        /// sides in commas. ",5,12,40," contains ",12,", but ",112,120," does not.
        /// </summary>
        private bool IsProductLinkedToRate()
        {
            const string aSql = "SELECT ProductIDs FROM SdlRateNames WHERE RateNameID=";
            string lSql = aSql + SdlCache.ActiveVenueDefaultRateNameID + " AND " + "IsActive=" + SdlDB.SQLBoolean(true); 
            foreach (DataRow aRow in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(lSql)).Rows)
            {
                if (("," + SdlDB.SQLGetString(aRow[0]) + ",").Contains("," + mProduct.ProductID.ToString() + ","))
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Bulk is offered only to purchasable products with volume or weight, and only while
        /// mAllowBulk holds. Otherwise bulk is cleared and disabled.
        /// </summary>
        private void checkBoxCanBePurchased_CheckedChanged(object sender, EventArgs e)
        {
            if(!SdlDB.DBServer.MayExecuteApp(2048))
                return;

            if (checkBoxCanBePurchased.Checked)
            {
                if (UnitsOfMeasureComboBox.SelectedIndex > 0)
                    IsBulkProductCheckBox.Enabled = mAllowBulk;
                else
                {
                    this.mAllowMeasurementChange = IsBulkProductCheckBox.Enabled = IsBulkProductCheckBox.Checked = false;
                    mAllowMeasurementChange = true;
                }
            }
            else
            {
                this.mAllowMeasurementChange = IsBulkProductCheckBox.Enabled = IsBulkProductCheckBox.Checked = false;
                mAllowMeasurementChange = true;
            }

        }

        /// <summary>
        /// Checking bulk disables issuing, makes the product not sellable, turns issue on, allows
        /// sold-via-scale and limits sizes to "Unspecified". Unchecking restores sale and issue
        /// unless must-only-be-sold, and clears scale selling. A refused stock-history check puts
        /// the box back.
        /// </summary>
        private void IsBulkProductCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if(!SdlDB.DBServer.MayExecuteApp(2048))
                return;

            if (IsBulkProductCheckBox.Checked)
            {
                NeverIssuedCheckBox.Enabled = false;
            }
            
            if (mAllowMeasurementChange == false)
                return;

            // Any bulk change clears the re-order level, because getUnitsAsDbBalance converts it
            // differently for bulk products.
            resetReOrderLevel();

            if (mIsStockLinked && !mayChangeStockProduct())
            {
                mAllowMeasurementChange = false;
                IsBulkProductCheckBox.Checked = mProduct.IsBulkProduct;
                mAllowMeasurementChange = true;
                return;
            }

            if (IsBulkProductCheckBox.Checked)
            {
                loadMeasurements((MeasurementTypes)mProduct.MeasurementTypeID);
                NeverSoldCheckBox.Enabled = NeverSoldCheckBox.Checked = false;
                checkBoxSoldViaScale.Enabled = true;
                NeverIssuedCheckBox.Checked = true;
                // With never-sold smaller units, the sales section is also cleared.
                if (NeverSoldRadioButton.Checked)
                {
                    ChangeSmallestUnitButton.Enabled = RemoveSmallUnitButton.Enabled = false;
                    disableSalesSection();
                }
                else
                    ChangeSmallestUnitButton.Enabled = RemoveSmallUnitButton.Enabled =  true;
            }
            else
            {
                NeverIssuedCheckBox.Checked = NeverIssuedCheckBox.Enabled = NeverSoldCheckBox.Enabled = NeverSoldCheckBox.Checked = !MustOnlyBeSoldRadioButton.Checked;
                checkBoxSoldViaScale.Enabled = checkBoxSoldViaScale.Checked = false;
                ChangeSmallestUnitButton.Enabled = RemoveSmallUnitButton.Enabled = !NeverSoldRadioButton.Checked;
            }
            
            loadMeasurements((MeasurementTypes)mProduct.MeasurementTypeID);
        }

        /// <summary>
        /// Each change runs the rate check. Unless that refuses, the price section is cleared or
        /// restored to match the box.
        /// </summary>
        private void NeverSoldCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (!SdlDB.DBServer.MayExecuteApp(2048))
                return;
            if (checkRemoveProductFromRate(true))
            {
                disableSalesSection();
            }
        }

        /// <summary>
        /// The first branch runs after loading with pJustCheck true. It asks before a sellable
        /// product that sits on any rate is marked unsellable; No re-checks the box and returns
        /// false. Outside loading, the removal branch runs whenever that first condition fails while the stored
        /// product is sellable and the box is unchecked. It takes the product off every rate
        /// holding it, removes its month rates and writes one activity entry listing those rates.
        /// </summary>
        private bool checkRemoveProductFromRate(bool pJustCheck)
        {
            if (mIgnoreNeverSoldCheckChanged && pJustCheck == true)
                return false;

            if (!mIsInitProd && pJustCheck && !NeverSoldCheckBox.Checked && mIsNonAccommodation && mProduct.ProductID > 0 && MustOnlyBeSoldRadioButton.Checked == false)  // This method is called when InitProd is done, but shouldnt call it then!
            {
                if (SdlCache.RateNames != null)
                {
                    foreach (SdhRateName aRateName in SdlCache.RateNames)
                    {
                        if (aRateName.ProductIDs.Contains(mProduct.ProductID))
                        {
                            // Yes only raises the guard and ends the search; this call removes
                            // nothing from any rate.
                            if (MessageBox.Show("The Products exists on a " + (aRateName.IsPackage ? "package" : "rate") + ".\n\nBy marking this product as never sold you will remove it from all rates/packages.\n\nWould you like to continue?", "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                            {
                                mIgnoreNeverSoldCheckChanged = true;
                                NeverSoldCheckBox.Checked = true;
                                mIgnoreNeverSoldCheckChanged = false;
                                return false;
                            }
                            mIgnoreNeverSoldCheckChanged = true;
                            break;
                        }
                    }
                }
            }
            else if (!mIsInitProd && !mProduct.NeverSold && NeverSoldCheckBox.Checked == false && mIsNonAccommodation && mProduct.ProductID > 0)
            {
                if (SdlCache.RateNames != null)
                {
                    SdhRateName lRateName;
                    string lLogText = string.Empty;
                    bool lLogDone = false;

                    foreach (SdhRateName aRateName in SdlCache.RateNames)
                    {
                        if (aRateName.ProductIDs.Contains(mProduct.ProductID))
                        {
                            aRateName.ProductIDs.Remove(mProduct.ProductID);
                            lRateName = aRateName;
                            if (SdlDB.DBServer.SaveRateName(ref lRateName))
                            {
                                lLogText += lRateName.Name + ", ";
                                // Month rates are removed only for rate names that saved
                                // successfully.
                                SdlDB.DBServer.RemoveMonthRate(mProduct.ProductID, -1, aRateName.RateNameID);
                                lLogDone = true;
                            }
                        }
                    }
                    if (lLogDone)
                    {
                        // The names are joined with ", " and the trailing separator trimmed, so
                        // two rates give "A, B".
                        SdlDB.DBServer.AddActivity("User marked " + mProduct.Name + " as never sold and removed it from all rates (" + lLogText.TrimEnd(new char[]{',', ' '}) + ")", ActivityCategory.RateName, -1, SdlCache.ActiveUserID);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Not sellable: the price is emptied and the price, margin and rate controls disabled.
        /// Sellable: the price is restored from mPrice and the controls enabled unless
        /// must-only-be-sold.
        /// </summary>
        private void disableSalesSection()
        {
            if (!NeverSoldCheckBox.Checked)
            {
                // Emptying the box runs textBoxPrice_TextChanged, which puts "0.00" back.
                textBoxPrice.Text = "";
                textBoxPrice.Enabled = textBoxPriceExcl.Enabled = ProfitMarginTextBox.Enabled = ProfitMarginAmount.Enabled = buttonUpdateRate.Enabled = buttonUpdatePrice.Enabled = false;
            }
            else
            {
                textBoxPrice.Text = this.mPrice.ToString("0.00");
                textBoxPrice.Enabled = textBoxPriceExcl.Enabled = ProfitMarginTextBox.Enabled = ProfitMarginAmount.Enabled = buttonUpdateRate.Enabled = buttonUpdatePrice.Enabled = !(MustOnlyBeSoldRadioButton.Checked);
            }
        }

        /// <summary>
        /// Shared MouseEnter handler for the stock, recipe and bulk boxes; it does nothing.
        /// </summary>
        private void StockItemCheckBox_MouseEnter(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Runs the same kind of query as mayChangeStockProduct, over four stock tables and without
        /// offering to clear. When stock is found, it shows an error, locks the stock controls,
        /// allows purchase only for non-bulk products and returns true.
        /// </summary>
        private bool isStockLinked()
        {
            if (!SdlDB.DBServer.MayExecuteApp(2048))
                return false;

            if (mProduct.ProductID <= 0)
            {
                return false;
            }

            const string aSql = " SELECT DISTINCT 1 FROM ( SELECT ProductID AS ProductID FROM SdlGoodsReceivedDetail UNION ALL SELECT ProductID FROM SdlGoodsOnHand UNION ALL SELECT ProductID FROM SdlIssuedStock UNION ALL SELECT ProductID FROM SdlStockTake ) StockTables WHERE ProductID = ";
            string lSql = aSql + (mProduct.ProductID.ToString());
            if (SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(lSql)).Rows.Count > 0)
            {
                MessageBox.Show(this, "The stock properties can't be changed if there is stock linked to " + mProduct.Name + " !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                StockItemCheckBox.Enabled = RecipeCheckBox.Enabled = IsBulkProductCheckBox.Enabled = UnitsOfMeasureComboBox.Enabled = mAllowBulk = SizeComboBox.Enabled = false;
                NeverSoldCheckBox.Enabled = !mProduct.IsBulkProduct;
                mIsStockLinked = true;
                checkBoxCanBePurchased.Enabled = !(mProduct.IsBulkProduct);
                return true;
            }
            else
            {
                mIsStockLinked = false;
                return false;
            }
        }
        
        /// <summary>
        /// Recomputes excl. price, GP amount and GP% from the incl. price, showing GP% capped at
        /// 99.99. An empty box becomes "0.00", and any failure zeroes all four boxes.
        /// mUpdatePriceButtonClicked is cleared even when the guard is raised.
        /// </summary>
        private void textBoxPrice_TextChanged(object sender, EventArgs e)
        {
            mUpdatePriceButtonClicked = false;
            if (mIgnoreTextChanged)
                return;
            if (string.IsNullOrEmpty(textBoxPrice.Text))
            {
                // Writing "0.00" fires this handler again, and that call does the calculation.
                textBoxPrice.Text = "0.00";
                return;
            }

            mIgnoreTextChanged = true;
            try
            {
                Decimal lPackageCost = 0;
                if (mProduct.IsTaxable)
                {
                    foreach (DataRow aRow in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(@"SELECT Percentage FROM SdlTaxes sdt INNER JOIN SxProductTypeTax sxt ON sdt.TaxID = sxt.TaxID WHERE sxt.ProductTypeID = " + mProduct.ProductTypeID.ToString())).Rows)
                    {
                        lPackageCost = aRow[0].ToString().Length > 0 ? decimal.Parse(aRow[0].ToString()) : 0;
                    }

                }
                SdlCache.CalculationType lCalcType = SdlCache.CalculateAmountsFromPriceIncl(Convert.ToDecimal(textBoxPrice.Text), mLastCostPrice, lPackageCost, this.mProduct.IsTaxable);
                ProfitMarginAmount.Text = lCalcType.mGpAmount.ToString("0.00");
                // The conditional also writes 99.99 back into lCalcType, but only the text is
                // used.
                ProfitMarginTextBox.Text = (lCalcType.mGpPercentage > Convert.ToDecimal(99.99) ? lCalcType.mGpPercentage = Convert.ToDecimal(99.99) : lCalcType.mGpPercentage).ToString("0.00");
                textBoxPriceExcl.Text = lCalcType.mPriceExcl.ToString("0.00");
            }
            catch
            {
                ProfitMarginTextBox.Text = "0.00";
                ProfitMarginAmount.Text = "0.00";
                textBoxPriceExcl.Text = "0.00";
                textBoxPrice.Text = "0.00";
            }
            mIgnoreTextChanged = false;
        }

        /// <summary>
        /// Above 99.99, this shows the error (after loading) and reloads the price from the default
        /// rate. That price's handler then rewrites this box with a capped value. Otherwise the
        /// margin and the cost box's text give the GP amount and both prices; failures zero all
        /// four boxes.
        /// </summary>
        private void ProfitMarginTextBox_TextChanged(object sender, EventArgs e)
        {
            if (mIgnoreTextChanged)
                return;

            try
            {
                if (double.Parse(ProfitMarginTextBox.Text) > 99.99)
                {
                    if (mShowProfitMarginMessage)
                        MessageBox.Show(this, "GP% cannot be more than 99.99!", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);

                    Decimal lFetchPriceFromDB = SdlDB.DBServer.GetProductPriceWeb(SdlCache.ActiveVenueDefaultRateNameID, mProduct.ProductID);
                    textBoxPrice.Text = lFetchPriceFromDB.ToString();
                    return;
                }
            }
            catch
            {
                ProfitMarginAmount.Text = "0.00";
                textBoxPriceExcl.Text = "0.00";
                textBoxPrice.Text = "0.00";
            }
            if (string.IsNullOrEmpty(ProfitMarginTextBox.Text))
            {
                ProfitMarginTextBox.Text = "0.00";
                return;
            }
            mIgnoreTextChanged = true;
            try
            {
                // Unlike the other price handlers, this one reads the cost from the box;
                // CostPriceTextBox_TextChanged copies that text into mLastCostPrice.
                Decimal lPackageCost = 0, lLastLastCost = Decimal.Parse(CostPriceTextBox.Text);
                if (mProduct.IsTaxable)
                {
                    foreach (DataRow aRow in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(@"SELECT Percentage FROM SdlTaxes sdt INNER JOIN SxProductTypeTax sxt ON sdt.TaxID = sxt.TaxID WHERE sxt.ProductTypeID = " + mProduct.ProductTypeID.ToString())).Rows)
                    {
                        lPackageCost = aRow[0].ToString().Length > 0 ? decimal.Parse(aRow[0].ToString()) : 0;
                    }

                }
                SdlCache.CalculationType lCalcType = SdlCache.CalculateAmountsFromGpPercent(Decimal.Parse(ProfitMarginTextBox.Text), lLastLastCost, lPackageCost, this.mProduct.IsTaxable);
                ProfitMarginAmount.Text = lCalcType.mGpAmount.ToString("0.00");
                textBoxPriceExcl.Text = lCalcType.mPriceExcl.ToString("0.00");
                textBoxPrice.Text = lCalcType.mPriceIncl.ToString("0.00");
            }
            catch
            {
                ProfitMarginTextBox.Text = "0.00";
                ProfitMarginAmount.Text = "0.00";
                textBoxPriceExcl.Text = "0.00";
                textBoxPrice.Text = "0.00";
            }
            mIgnoreTextChanged = false;
        }

        /// <summary>
        /// For unsaved products, the description follows the name as it is typed, replacing any
        /// description entered.
        /// </summary>
        private void NameTextBox_TextChanged(object sender, EventArgs e)
        {
            if (mProduct.ProductID <= 0)
                DescTextBox.Text = NameTextBox.Text;
        }

        /// <summary>
        /// Takes the typed cost as mLastCostPrice and derives the margin as markup on cost, without
        /// tax. Price 60 with cost 40 gives (60 / 40 - 1) × 100 = 50.00 and an amount of 20.00. A
        /// zero or unparsable cost zeroes the cost and both margins.
        /// </summary>
        private void CostPriceTextBox_TextChanged(object sender, EventArgs e)
        {
            if (mIgnore)
                return;

            mIgnoreTextChanged = true;
            try {   //StockWareHouse screen will set text from PastLastPrice in DB
                mLastCostPrice = Convert.ToDecimal(CostPriceTextBox.Text);
                ProfitMarginTextBox.Text = ((Convert.ToDecimal(textBoxPrice.Text) / mLastCostPrice - 1) * 100).ToString("0.00");
                ProfitMarginAmount.Text = (Convert.ToDecimal(textBoxPrice.Text) - mLastCostPrice).ToString("0.00");
            }
            catch
            {
                mLastCostPrice = 0;
                ProfitMarginTextBox.Text = "0";
                ProfitMarginAmount.Text = "0";
                
            }
            mIgnoreTextChanged = false;
        } 

        /// <summary>
        /// An empty cost becomes 0.00, which runs the change handler with that value.
        /// </summary>
        private void CostPriceTextBox_Leave(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(CostPriceTextBox.Text))
            {
                CostPriceTextBox.Text = "0.00";
            }
        }

        /// <summary>
        /// Recomputes GP%, incl. and excl. price from a GP amount and mLastCostPrice, with the same
        /// guard, empty-box and failure rules as the price box.
        /// </summary>
        private void ProfitMarginAmount_TextChanged(object sender, EventArgs e)
        {
            if (mIgnoreTextChanged)
                return;

            if (string.IsNullOrEmpty(ProfitMarginAmount.Text))
            {
                ProfitMarginAmount.Text = "0.00";
                return;
            }
            mIgnoreTextChanged = true;
            try
            {
                Decimal lPackageCost = 0;
                if (mProduct.IsTaxable)
                {
                    foreach (DataRow aRow in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(@"SELECT Percentage FROM SdlTaxes sdt INNER JOIN SxProductTypeTax sxt ON sdt.TaxID = sxt.TaxID WHERE sxt.ProductTypeID = " + mProduct.ProductTypeID.ToString())).Rows)
                    {
                        lPackageCost = aRow[0].ToString().Length > 0 ? decimal.Parse(aRow[0].ToString()) : 0;
                    }
                }
                SdlCache.CalculationType lCalcType = SdlCache.CalculateAmountsFromGpAmount(Decimal.Parse(ProfitMarginAmount.Text), mLastCostPrice, lPackageCost, mProduct.IsTaxable);
                ProfitMarginTextBox.Text = (lCalcType.mGpPercentage > Convert.ToDecimal(99.99) ? lCalcType.mGpPercentage = Convert.ToDecimal(99.99) : lCalcType.mGpPercentage).ToString("0.00");  
                textBoxPrice.Text = lCalcType.mPriceIncl.ToString("0.00");
                textBoxPriceExcl.Text = lCalcType.mPriceExcl.ToString("0.00");
            }
            catch
            {
                ProfitMarginTextBox.Text = "0.00";
                ProfitMarginAmount.Text = "0.00";
                textBoxPriceExcl.Text = "0.00";
                textBoxPrice.Text = "0.00";
            }
            mIgnoreTextChanged = false;
        }

        /// <summary>
        /// Recomputes GP amount, GP% and incl. price from the excl. price and mLastCostPrice, with
        /// the same guard, empty-box and failure rules.
        /// </summary>
        private void textBoxPriceExcl_TextChanged(object sender, EventArgs e)
        {
            if (mIgnoreTextChanged)
                return;

            if (string.IsNullOrEmpty(textBoxPriceExcl.Text))
            {
                textBoxPriceExcl.Text = "0.00";
                return;
            }
            try
            {
                mIgnoreTextChanged = true;
                Decimal lPackageCost = 0;

                if (mProduct.IsTaxable)
                {
                    foreach (DataRow aRow in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(@"SELECT Percentage FROM SdlTaxes sdt INNER JOIN SxProductTypeTax sxt ON sdt.TaxID = sxt.TaxID WHERE sxt.ProductTypeID = " + mProduct.ProductTypeID.ToString())).Rows)
                    {
                        lPackageCost = aRow[0].ToString().Length > 0 ? decimal.Parse(aRow[0].ToString()) : 0;
                    }
                }
                SdlCache.CalculationType lCalcType = SdlCache.CalculateAmountsFromPriceExcl(decimal.Parse(textBoxPriceExcl.Text), mLastCostPrice, lPackageCost, mProduct.IsTaxable);
                ProfitMarginAmount.Text = lCalcType.mGpAmount.ToString("0.00");
                ProfitMarginTextBox.Text = (lCalcType.mGpPercentage > Convert.ToDecimal(99.99) ? lCalcType.mGpPercentage = Convert.ToDecimal(99.99) : lCalcType.mGpPercentage).ToString("0.00");
                textBoxPrice.Text = lCalcType.mPriceIncl.ToString("0.00");
            }
            catch
            {
                ProfitMarginTextBox.Text = "0.00";
                ProfitMarginAmount.Text = "0.00";
                textBoxPriceExcl.Text = "0.00";
                textBoxPrice.Text = "0.00";
            }
            mIgnoreTextChanged = false;
        }

        /// <summary>
        /// Each assignment runs that box's handler, which recomputes the others from it, so the
        /// boxes end as computed from a GP amount of 0.00.
        /// </summary>
        private void buttonResetCalculations_Click(object sender, EventArgs e)
        {
            textBoxPrice.Text = "0.00";
            textBoxPriceExcl.Text = "0.00";
            ProfitMarginTextBox.Text = "0.00";
            ProfitMarginAmount.Text = "0.00";
        }

        /// <summary>
        /// Fills the scale ID with the database's next value; errors are only logged. The text
        /// change stores the ID in the product.
        /// </summary>
        private void GenerateButton_Click(object sender, EventArgs e)
        {
            try
            {
                ScaleProdIDTextBox.Text = SdlDB.DBServer.GetNextScaleProdID();
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex);
            }
        }

        /// <summary>
        /// Emptying the ID sets ScaleProductID to -1 through the change handler.
        /// </summary>
        private void ClearButton_Click(object sender, EventArgs e)
        {
            try
            {
                ScaleProdIDTextBox.Text = string.Empty;
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex);
            }
        }

        /// <summary>
        /// Mirrors the box into ScaleProductID (-1 when empty) and enables Clear only while an ID
        /// is present. Non-numeric text is logged and the product keeps its old value.
        /// </summary>
        private void ScaleProdIDTextBox_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(ScaleProdIDTextBox.Text))
                {
                    mProduct.ScaleProductID = -1;
                    ClearButton.Enabled = false;
                }
                else
                {
                    mProduct.ScaleProductID = Convert.ToInt32(ScaleProdIDTextBox.Text);
                    ClearButton.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex);
            }
        }

        /// <summary>
        /// Replaces the product's selling options with whatever the dialog holds when it closes,
        /// then recolours the button.
        /// </summary>
        private void ModifiersButton_Click(object sender, EventArgs e)
        {
            FennolioModifiers lModifiersForm = new FennolioModifiers(mProduct.SellingOptions);
            lModifiersForm.ShowDialog();
            mProduct.SellingOptions = lModifiersForm.SellingOptions;   
            doModifierButtonForeColor();
        }

        /// <summary>
        /// Rules are edited only for saved products, and the dialog is given mProduct itself.
        /// </summary>
        private void ModifierRulesButton_Click(object sender, EventArgs e)
        {
            if (mProduct.ProductID > 0)
            {
                FennolioModifierRules lModifierRulesForm = new FennolioModifierRules(mProduct);
                lModifierRulesForm.ShowDialog();
                doModifierRuleButtonForeColor();
            }
        }

        /// <summary>
        /// Clears the unit label, shows 0 and zeroes the stored level. The box change then runs
        /// ReOrderLevelTextBox_TextChanged with 0.
        /// </summary>
        private void resetReOrderLevel()
        {
            ReOrderLevelMeasurementLabel.Text = "";
            ReOrderLevelTextBox.Text = "0";
            mProduct.ReOrderLevel = 0;
        }
        /// <summary>
        /// Stores the typed level in base units. Non-numbers are ignored and negatives made
        /// positive; Unit products store the number as typed. Volume and weight are converted with
        /// the selected size's amount, so 4 with a 750 ml size stores 3000.
        /// </summary>
        private void ReOrderLevelTextBox_TextChanged(object sender, EventArgs e)
        {
            int level;
            if (!Int32.TryParse(ReOrderLevelTextBox.Text, out level))
                return;
            if (level < 0)
                level *= -1;

            if (mProduct.MeasurementTypeID == (int)MeasurementTypes.Unit)
            {
                mProduct.ReOrderLevel = level;
                return;
            }
            if (SizeComboBox.Items == null || SizeComboBox.SelectedItem == null)  // Cant verify this as ther is no db value here to look it up as is the case in SdlComprehensiveItems eg. Just show number typed in
                return;
            SdlCache.ComboStruct lStruct = (SdlCache.ComboStruct)SizeComboBox.SelectedItem;
            switch (mProduct.MeasurementTypeID)
            {
                case 1: //volume
                    {
                        ProductVolume lVolume = SdlCache.GetProductVolume(lStruct.mID);
                        if (lVolume == null)
                            return;

                        mProduct.ReOrderLevel = getUnitsAsDbBalance(level, lVolume.AmountInML);
                    }
                    break;
                case 2: //weight
                    {
                        ProductWeight lWeight = SdlCache.GetProductWeight(lStruct.mID);
                        if (lWeight == null)
                            return;

                        mProduct.ReOrderLevel = getUnitsAsDbBalance(level, lWeight.AmountInMG);
                    }
                    break;
            }
        }

        /// <summary>
        /// Inverse of getUnitsAsDbBalance. Bulk balances are divided by 1000 (volume) or 1000000
        /// (weight); others by the amount, or by SalesQuantity when the amount is negative, unless
        /// the product is a smaller unit. The result is rounded to an int, so 3000 with 750 gives
        /// 4.
        /// </summary>
        private int getDBBalanceAsUnits(int pDbBalance, int pMeasurementAmount)  // from BaseProduct in c++
        {
            decimal result = pDbBalance;
            decimal amount = pMeasurementAmount >= 0 ? pMeasurementAmount: this.mProduct.SalesQuantity;
            decimal measurementType = this.mProduct.MeasurementTypeID;
           
            if (mProduct.IsBulkProduct) 
                {

                if (measurementType == 1) //volume
                    result /= 1000; //from ml to litres
                else if (measurementType == 2)//Weight
                    result /= 1000000;
            }
            else if (amount > 0 && !this.mProduct.IsSmallProduct)
            {//Have small product, then go by it's falg
                result /= amount; 
            }
            return Convert.ToInt32(result);
        }

        /// <summary>
        /// Multiplies the units by the amount, or by SalesQuantity when the amount passed is
        /// negative. Bulk products use 1000 for volume or 1000000 for weight instead.
        /// Convert.ToInt32 throws OverflowException beyond the int range, as with 3000 bulk weight
        /// units.
        /// </summary>
        public int getUnitsAsDbBalance(int pUnits, int pMeasurementAmount) //From BaseProduct in C++ 
        {
            decimal dbBalance = pUnits;
            decimal amount = pMeasurementAmount >= 0? pMeasurementAmount : this.mProduct.SalesQuantity;
            decimal measurementType = this.mProduct.MeasurementTypeID;

            if (amount > 0)// when only small unit is specified          
                 dbBalance = pUnits * amount;

            if (mProduct.IsBulkProduct)
            {
                if (measurementType == 1) //volume
                    dbBalance = pUnits * 1000; //Convert to milliliters
                else if (measurementType == 2)//Weight
                    dbBalance = pUnits * 1000000;//Convert to milligram
            }
            return Convert.ToInt32(dbBalance);
        }
        #endregion
    }
}
