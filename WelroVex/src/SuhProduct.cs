/*
 * Hosts one of two product editor controls in a dialog and turns their saves into activity-log
 * entries. Each constructor decides whether the product is non-accommodation, creates only the
 * matching control (FennolioProduct or FennolioAccomProduct) and lets it load the data. It then
 * sizes the form and moves the buttons. Save & Close calls the active control's Save, records what
 * happened, and exposes the saved name, the new ID and the refresh flag to the caller. Close
 * reloads the product cache first. Because only one control exists, every later method branches on
 * mIsNonAccommodation.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using JalvaVel;
using BelraBex;

namespace WelroVex {
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    public class SuhProduct : JalvaVel.FormTemplate {
        /// <summary>
        /// Product being edited; zero or below means a new product, which picks the added rather
        /// than changed log entry in OK_Clicked.
        /// </summary>
        int mProductId = -1;
        private FennolioProduct FennolioProduct;
        private FennolioAccomProduct FennolioAccomProduct;
        /// <summary>
        /// Copied from the product control after a successful non-accommodation save; the
        /// accommodation path never sets it.
        /// </summary>
        private bool mRefreshProductsList = false;

        private Button SaveCloseButton;
        private Button CloseButton;
        /// <summary>
        /// The field initialiser runs before any constructor body, so InitializeComponent and the
        /// initialize helpers can apply resources from it.
        /// </summary>
        private System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhProduct));
        private string mSavedText = "";
        /// <summary>
        /// Stays -1 unless a new product or room is saved; it then holds the ID carried by the
        /// saved product.
        /// </summary>
        private int mNewAddedProductID = -1;
        private bool mIsNonAccommodation = false;

        private System.ComponentModel.Container components = null;

        public string AddedProductStr { get { return mSavedText; } }
        public int NewAddedProductID { get { return mNewAddedProductID; } private set { mNewAddedProductID = value; } }
        public bool RefreshProductsList { get { return mRefreshProductsList; } }

        /// <summary>
        /// Opens a non-accommodation editor through the control's parameterless initialise; this
        /// path leaves the buttons at their resource positions.
        /// </summary>
        public SuhProduct() {
            InitializeComponent();

            if (!SdlDB.Active)
                return;

            initializeFennolioProduct();
            FennolioProduct.initialise();

            this.Size = new Size(708, 570);
        }

        public SuhProduct(int prodTypeID, int prodID) {
            InitializeComponent();
            if (!SdlDB.Active)
                return;

            mProductId = prodID;

            // A new product with a known type is non-accommodation only when that type is
            // Resource. An existing product is looked up in the cache. With neither ID positive it
            // defaults to non-accommodation. For example, prodID 0 with a Resource type picks
            // FennolioProduct, while prodID 12 asks SdlCache.IsNonAccommodation(12).
            if ((prodID <= 0) && (prodTypeID > 0))
                mIsNonAccommodation = SdlCache.GetProductTypesType(prodTypeID) == BelraBex.Enums.ProductTypeTypes.Resource;
            else
                mIsNonAccommodation = (prodID > 0) ? SdlCache.IsNonAccommodation(prodID) : true;

            if (mIsNonAccommodation) {
                initializeFennolioProduct();
                FennolioProduct.initialise(prodTypeID, prodID, true);

                this.Size = new Size(708, 570);
            } else {
                initializeFennolioAccomProduct();
                FennolioAccomProduct.initialise(prodTypeID, prodID, true);

                // The shorter 256-pixel height is used only when the loaded room already has a
                // type and the passed type is Accommodation; otherwise the height is 332.
                if ((FennolioAccomProduct.mProduct.ProductTypeID > 0) && (SdlCache.GetProductTypesType(prodTypeID) == BelraBex.Enums.ProductTypeTypes.Accommodation))
                    this.Size = new Size(363, 256);
                else
                    this.Size = new Size(363, 332);
            }

            // Buttons sit 60 pixels above the new form height; for example, height 256 puts them
            // at Y 196.
            CloseButton.Location = new System.Drawing.Point(CloseButton.Location.X, this.Size.Height - 60);
            SaveCloseButton.Location = new System.Drawing.Point(SaveCloseButton.Location.X, this.Size.Height - 60);
        }

        public SuhProduct(int prodTypeID, int prodID, int pSubCategoryID) {
            InitializeComponent();

            if (!SdlDB.Active)
                return;

            mProductId = prodID;

            mIsNonAccommodation = true;
            initializeFennolioProduct();
            FennolioProduct.initialise(prodTypeID, prodID, pSubCategoryID);

            this.Size = new Size(708, 570);
        }

        // Public constructor for new Product (an id of -1)
        public SuhProduct(bool pIsRecipe) {
            InitializeComponent();

            if (!SdlDB.Active)
                return;

            mIsNonAccommodation = true;
            initializeFennolioProduct();
            FennolioProduct.initialise(pIsRecipe);

            this.Size = new Size(708, 570);
        }

        /// <summary>
        /// Makes the same choice from the product object itself; non-accommodation products get a
        /// 510-pixel-high form here instead of 570.
        /// </summary>
        public SuhProduct(BelraBex.SdhProduct product) {
            InitializeComponent();

            if (!SdlDB.Active)
                return;

            mProductId = product.ProductID;
            mIsNonAccommodation = product.ProductID > 0 ? SdlCache.IsNonAccommodation(product.ProductID) : true;

            if (mIsNonAccommodation) {
                initializeFennolioProduct();
                FennolioProduct.initialise(product);

                this.Size = new Size(708, 510);
            } else {
                initializeFennolioAccomProduct();
                FennolioAccomProduct.initialise(product);

                this.Size = new Size(363, 332);
            }

            CloseButton.Location = new System.Drawing.Point(CloseButton.Location.X, this.Size.Height - 60);
            SaveCloseButton.Location = new System.Drawing.Point(SaveCloseButton.Location.X, this.Size.Height - 60);
        }

        private void initializeFennolioProduct() {
            FennolioProduct = new FennolioProduct();
            // Hiding the control box removes the title-bar close, so the Close button and its
            // DoSmallProductCheck are the visible way out.
            this.ControlBox = false;
            resources.ApplyResources(this.FennolioProduct, "FennolioProduct");
            this.FennolioProduct.Name = "FennolioProduct";
            this.Controls.Add(FennolioProduct);
        }

        private void initializeFennolioAccomProduct() {
            FennolioAccomProduct = new FennolioAccomProduct();
            resources.ApplyResources(this.FennolioAccomProduct, "FennolioAccomProduct");
            this.FennolioAccomProduct.Name = "FennolioAccomProduct";
            // The minimum matches the smallest accommodation layout chosen in the constructors.
            this.MinimumSize = new Size(363, 256);
            this.Controls.Add(FennolioAccomProduct);
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.FennolioProduct = null; // Must have as suhregi causes error when the controls closed and disposed
            this.FennolioAccomProduct = null; // Must have as suhregi causes error when the controls closed and disposed

            this.SaveCloseButton = new System.Windows.Forms.Button();
            this.CloseButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // SaveCloseButton
            // 
            resources.ApplyResources(this.SaveCloseButton, "SaveCloseButton");
            this.SaveCloseButton.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            this.SaveCloseButton.Name = "SaveCloseButton";
            this.SaveCloseButton.UseVisualStyleBackColor = true;
            this.SaveCloseButton.Click += new System.EventHandler(this.SaveCloseButton_Click);
            // 
            // CloseButton
            // 
            resources.ApplyResources(this.CloseButton, "CloseButton");
            this.CloseButton.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.UseVisualStyleBackColor = true;
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // SuhProduct
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.SaveCloseButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "SuhProduct";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// When the control's Save returns false, nothing more happens and the form stays open with
        /// the user's edits. Edits of an existing item log an entry against mProductId. New items
        /// log with -1 and record the ID the saved product now holds.
        /// </summary>
        private void OK_Clicked(bool pDoClose) {
            if (mIsNonAccommodation) {
                if (FennolioProduct.Save(true)) {
                    mSavedText = FennolioProduct.mProduct.Name;
                    mRefreshProductsList = FennolioProduct.RefreshProductsList;

                    if (mProductId > 0)
                        SdlDB.DBServer.AddActivity("User changed product properties for " + FennolioProduct.mProduct.Name, BelraBex.Enums.ActivityCategory.eInformation, mProductId, SdlCache.ActiveUserID);
                    else {
                        // New non-accommodation products are logged under the modifications
                        // category, while new rooms below use information.
                        SdlDB.DBServer.AddActivity("User added a new product - " + FennolioProduct.mProduct.Name + " in the category " + SdlCache.GetProductTypesName(FennolioProduct.mProduct.ProductTypeID), BelraBex.Enums.ActivityCategory.eModifications, -1, SdlCache.ActiveUserID);
                        mNewAddedProductID = FennolioProduct.mProduct.ProductID;
                    }

                    if (pDoClose)
                        this.Close();
                }
            } else {
                if (FennolioAccomProduct.Save(true)) {
                    mSavedText = FennolioAccomProduct.mProduct.Name;

                    if (mProductId > 0) {
                        SdlDB.DBServer.AddActivity("User changed room properties for " + FennolioAccomProduct.mProduct.Name + "in room type " + SdlCache.GetProductTypesName(FennolioAccomProduct.mProduct.ProductTypeID), BelraBex.Enums.ActivityCategory.eInformation, mProductId, SdlCache.ActiveUserID);
                        // A second entry is written when the room's type changed, naming the old
                        // and new room types.
                        if (FennolioAccomProduct.ProductTypeIDChanged)
                            SdlDB.DBServer.AddActivity("User moved room " + FennolioAccomProduct.mProduct.Name + " from room type " + SdlCache.GetProductTypesName(FennolioAccomProduct.OldProductID) + " to room type " + SdlCache.GetProductTypesName(FennolioAccomProduct.mProduct.ProductTypeID), BelraBex.Enums.ActivityCategory.eInformation, mProductId, SdlCache.ActiveUserID);
                    } else {
                        SdlDB.DBServer.AddActivity("User added a new room - " + FennolioAccomProduct.mProduct.Name + " - in room type " + SdlCache.GetProductTypesName(FennolioAccomProduct.mProduct.ProductTypeID), BelraBex.Enums.ActivityCategory.eInformation, -1, SdlCache.ActiveUserID);
                        mNewAddedProductID = FennolioAccomProduct.mProduct.ProductID;
                    }
                    if (pDoClose)
                        this.Close();
                }
            }
        }

        private void Cancel_Clicked() {
            // When the product control's check returns false, closing stops and the cache is left
            // untouched.
            if (mIsNonAccommodation && !FennolioProduct.DoSmallProductCheck())
                return;

            // if adding a product - then we have a problem from what is displayed in "Products" and what is loaded into the cache.
            // need to reload the products so the cache is in sync. This required for updating ADS.
            JalvaVel.SdlCache.Products = JalvaVel.SdlDB.DBServer.LoadAllProducts();

            this.Close();
        }

        private void SaveButton_Click(object sender, EventArgs e) {
            OK_Clicked(false);
        }
        /// <summary>
        /// Saves and closes on success; a failed save keeps the dialog open.
        /// </summary>
        private void SaveCloseButton_Click(object sender, EventArgs e) {
            OK_Clicked(true);
        }
        private void CloseButton_Click(object sender, System.EventArgs e) {
            Cancel_Clicked();
        }
    }
}
