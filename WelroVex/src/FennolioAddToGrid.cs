/*
 * Shows a small picker dialog whose drop-down list is filled, according to the constructor used,
 * with product names, product type names or storage area names from the cache, filtered by the
 * active venue, active state and the chosen showType. Each constructor calls initialise, which
 * fills the list and resets the result to -1. When the user presses the add button, the chosen
 * name is matched back against the same cache to set SelectedID. The form then closes. The caller
 * reads SelectedID after closing, and -1 means no choice was made.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;


namespace WelroVex
{
    public class FennolioAddToGrid : JalvaVel.FormTemplate
    {
        #region VARIABLES

        /// <summary>
        /// Result of the dialog. initialise sets it to -1, and Cancel sets it back to -1. When the
        /// database is not active, initialise never runs and it keeps its default of 0.
        /// </summary>
        int mSelectedID;
        /// <summary>
        /// Chooses between listing products (true) and listing categories (false), both in
        /// initialise and in the lookup done in AddButton_Click.
        /// </summary>
        bool mProduct;
        /// <summary>
        /// Only the showType-only constructor sets this, so AddButton_Click resolves storage area
        /// IDs only for dialogs built that way.
        /// </summary>
        bool mStorageAreas = false;
        /// <summary>
        /// Filter used only by the SmallUnits and VolumeWeightProducts lists. It stays 0 unless the
        /// three-argument constructor sets it.
        /// </summary>
        int mMeasurementTypeID;

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button CloseButton;
        private System.Windows.Forms.Button AddButton;
        private System.Windows.Forms.ComboBox AddComboBox;
        private System.ComponentModel.Container components = null;

        public int SelectedID
        {
            get { return mSelectedID; }
        }

        #endregion

        /// <summary>
        /// Selects which subset initialise shows. Some values are only used in the product branch
        /// and others only in the category branch; a value that a branch does not handle leaves the
        /// list empty.
        /// </summary>
        public enum showType
        {
            All,
            Accommodation,
            Conference,
            Minibar,
            Other,
            RecipeProducts,
            OtherRecipes,
            SmallUnits,
            StorageAreas,
            VolumeWeightProducts
        }


        #region PROCEDURES

        /// <summary>
        /// Lists all matching products or categories (showType.All), with no measurement type
        /// filter.
        /// </summary>
        public FennolioAddToGrid(bool products)
        {
            InitializeComponent();
            if (!JalvaVel.SdlDB.Active) { return; }
            initialise(products, FennolioAddToGrid.showType.All);
        }

        public FennolioAddToGrid(bool products, FennolioAddToGrid.showType pShowOnly, int pMeasurementTypeID)
        {
            InitializeComponent();
            if (!JalvaVel.SdlDB.Active) { return; }
            // This must be set before initialise, because the SmallUnits and VolumeWeightProducts
            // filters read it while the list is built.
            mMeasurementTypeID = pMeasurementTypeID;
            initialise(products, pShowOnly);
        }

        public FennolioAddToGrid(showType pShowOnly)
        {
            InitializeComponent();
            if (!JalvaVel.SdlDB.Active) { return; }
            mProduct = false;
            // Setting this here makes AddButton_Click look up storage area IDs instead of product
            // type IDs.
            mStorageAreas = ((pShowOnly == showType.StorageAreas) ? true : false);
            initialise(mProduct, pShowOnly);
        }

        void initialise(bool products, showType pShowOnly)
        {
            mSelectedID = -1;
            mProduct = products;
            if (!JalvaVel.SdlDB.Active) { return; }
            // BeginUpdate/EndUpdate stop the combo from redrawing on each added item. Clearing
            // first lets the method refill the list from scratch.
            AddComboBox.BeginUpdate();
            AddComboBox.Items.Clear();
            if (mProduct)
            {
                //PRODUCTS
                Text = "Add Product";
                label1.Text = "Product :";

                // Product lists skip ProductID values below 1000 except in RecipeProducts and
                // VolumeWeightProducts. They also skip accommodation and conference products in
                // Other and All.
                if (pShowOnly == showType.RecipeProducts)
                {
                    foreach (BelraBex.SdhProduct product in JalvaVel.SdlCache.Products)
                    {
                        if (product.VenueID == JalvaVel.SdlCache.ActiveVenueID)
                            if (product.IsActive)
                                if (product.IsRecipe)
                                    AddComboBox.Items.Add(product.Name);
                    }
                }
                else if (pShowOnly == showType.Other)
                {
                    foreach (BelraBex.SdhProduct product in JalvaVel.SdlCache.Products)
                    {
                        if (product.VenueID == JalvaVel.SdlCache.ActiveVenueID)
                            if (product.IsActive)
                                if (!product.IsRecipe)
                                    if (product.ProductID >= 1000)
                                        if (!JalvaVel.SdlCache.IsAccommodation(product.ProductID))
                                            if (!JalvaVel.SdlCache.IsConference(product.ProductID))
                                                AddComboBox.Items.Add(product.Name);
                    }
                }
                else if (pShowOnly == showType.SmallUnits)
                {
                    // Unlike the other product lists, this one takes products that are not active.
                    // It also keeps only those without a master product (MasterProductID <= 0)
                    // that match mMeasurementTypeID.
                    foreach (BelraBex.SdhProduct product in JalvaVel.SdlCache.Products)
                    {
                        if (product.VenueID == JalvaVel.SdlCache.ActiveVenueID)
                            if (!product.IsActive)
                                if (!product.IsRecipe)
                                    if (product.MasterProductID <= 0)
                                        if (product.ProductID >= 1000)
                                            if (product.IsSmallProduct)
                                                if (product.MeasurementTypeID == mMeasurementTypeID)
                                                    AddComboBox.Items.Add(product.Name);
                    }
                }
                else if (pShowOnly == showType.All)
                {
                    foreach (BelraBex.SdhProduct product in JalvaVel.SdlCache.Products)
                    {
                        if (product.VenueID == JalvaVel.SdlCache.ActiveVenueID)
                            if (product.IsActive)
                                if (product.ProductID >= 1000)
                                    if (!JalvaVel.SdlCache.IsAccommodation(product.ProductID))
                                        if (!JalvaVel.SdlCache.IsConference(product.ProductID))
                                            AddComboBox.Items.Add(product.Name);
                    }
                }
                else if (pShowOnly == showType.VolumeWeightProducts)
                {
                    // Replaces the "Add Product" title set above. Only active stock items of the
                    // venue with the given measurement type and NeverSoldSmallerUnits set are
                    // listed.
                    Text = "Choose Master Product";
                    foreach (BelraBex.SdhProduct product in JalvaVel.SdlCache.Products.Where(a => a.VenueID == JalvaVel.SdlCache.ActiveVenueID &&
                        a.IsActive && a.IsStockItem && a.MeasurementTypeID == mMeasurementTypeID && a.NeverSoldSmallerUnits))
                        AddComboBox.Items.Add(product.Name);
                }
                
            }
            else
            {
                //CATEGORIES
                if (pShowOnly == showType.OtherRecipes)
                {
                    Text = "Select Category";
                    label1.Text = "Category :";
                    AddButton.Text = "Select";
                }
                else if (pShowOnly == showType.Minibar)
                {
                    Text = "Select MiniBar";
                    label1.Text = "MiniBar :";
                    AddButton.Text = "Select";
                }
                else if (pShowOnly == showType.StorageAreas)
                {
                    Text = "Select Storage Area";
                    label1.Text = "Storage Area :";
                    AddButton.Text = "Select";
                }
                else
                {
                    Text = "Add Category";
                    label1.Text = "Category :";
                }

                // Storage areas are filtered only on IsActive, not on the active venue, unlike
                // products and product types.
                if (pShowOnly == showType.StorageAreas)
                {
                    foreach (BelraBex.StorageArea location in JalvaVel.SdlCache.StorageAreas)
                    {
                        if (location.IsActive)
                            AddComboBox.Items.Add(location.Name);
                    }
                }
                else
                {
                    foreach (BelraBex.SdhProductType prodType in JalvaVel.SdlCache.ProductTypes)
                    {
                        // A type is added when it belongs to the active venue, is active and has
                        // an ID of 1000 or more, and its kind matches the showType. For example,
                        // Other and OtherRecipes both take Loose types, and All takes any kind.
                        if (prodType.VenueID == JalvaVel.SdlCache.ActiveVenueID)
                            if (prodType.IsActive)
                                if (prodType.ProductTypeID >= 1000)
                                    if ((pShowOnly == showType.Accommodation) && (prodType.ProductTypeType == BelraBex.Enums.ProductTypeTypes.Accommodation))
                                        AddComboBox.Items.Add(prodType.Name);
                                    else if ((pShowOnly == showType.Conference) && (prodType.ProductTypeType == BelraBex.Enums.ProductTypeTypes.Conferencing))
                                        AddComboBox.Items.Add(prodType.Name);
                                    else if ((pShowOnly == showType.Other || pShowOnly == showType.OtherRecipes) && (prodType.ProductTypeType == BelraBex.Enums.ProductTypeTypes.Loose))
                                        AddComboBox.Items.Add(prodType.Name);
                                    else if (pShowOnly == showType.Minibar && prodType.IsMiniBar)
                                        AddComboBox.Items.Add(prodType.Name);
                                    else if (pShowOnly == showType.All)
                                        AddComboBox.Items.Add(prodType.Name);
                    }
                }
            }
            // Sorting is switched on after the items are added, so the list is shown
            // alphabetically whatever order the cache holds.
            AddComboBox.Sorted = true;
            AddComboBox.EndUpdate();
        }

        #endregion


        #region INTERFACE ELEMENTS

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout and text come from the form's resources. DropDownList style means only names that
        /// were added to the list can be chosen.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FennolioAddToGrid));
            this.AddComboBox = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.CloseButton = new System.Windows.Forms.Button();
            this.AddButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // AddComboBox
            // 
            this.AddComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.AddComboBox, "AddComboBox");
            this.AddComboBox.Name = "AddComboBox";
            this.AddComboBox.SelectedIndexChanged += new System.EventHandler(this.AddComboBox_SelectedIndexChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // CloseButton
            // 
            resources.ApplyResources(this.CloseButton, "CloseButton");
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // AddButton
            // 
            resources.ApplyResources(this.AddButton, "AddButton");
            this.AddButton.Name = "AddButton";
            this.AddButton.Click += new System.EventHandler(this.AddButton_Click);
            // 
            // FennolioAddToGrid
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.AddButton);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.AddComboBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FennolioAddToGrid";
            this.Load += new System.EventHandler(this.FennolioAddToGrid_Load);
            this.ResumeLayout(false);

        }

        private void AddComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The add button is enabled only while an item is selected.
            AddButton.Enabled = (AddComboBox.SelectedItem != null);
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            // Marks the dialog as cancelled, so a caller reading SelectedID gets -1.
            mSelectedID = -1;
            this.Close();
        }

        private void AddButton_Click(object sender, EventArgs e)
        {
            // The ID is found by comparing the chosen name with cache entries, and the first entry
            // with that name sets mSelectedID. The lookup does not apply the venue or active
            // filters used when the list was built. If no entry matches, mSelectedID stays -1.
            if (AddComboBox.SelectedItem == null) { return; }

            if (mStorageAreas)
            {
                foreach (BelraBex.StorageArea location in JalvaVel.SdlCache.StorageAreas)
                {
                    if (AddComboBox.SelectedItem.ToString() == location.Name)
                    {
                        mSelectedID = location.AreaID;
                        break;
                    }
                }
            }
            else if (mProduct)
            {
                foreach (BelraBex.SdhProduct product in JalvaVel.SdlCache.Products)
                {
                    if (AddComboBox.SelectedItem.ToString() == product.Name)
                    {
                        mSelectedID = product.ProductID;
                        break;
                    }
                }
            }
            else
            {
                foreach (BelraBex.SdhProductType prodType in JalvaVel.SdlCache.ProductTypes)
                {
                    if (AddComboBox.SelectedItem.ToString() == prodType.Name)
                    {
                        mSelectedID = prodType.ProductTypeID;
                        break;
                    }
                }
            }
            this.Close();
        }

        private void FennolioAddToGrid_Load(object sender, EventArgs e)
        {

        }

        #endregion
    }
}
