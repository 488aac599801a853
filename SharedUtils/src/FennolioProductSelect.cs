/*
 * Shows a checklist of products or product types from SdlCache and returns the IDs the user ticks.
 * Each constructor picks a mode: a read-only list of given products, product types, or products
 * narrowed by category, sub-category and search text. Product reloads go through fillProducts,
 * which rebuilds the list and re-ticks IDs already in mSelectedIDs, so a selection survives
 * filtering. ProductListView_ItemChecked keeps mSelectedIDs in step with the ticks, and mIgnore
 * silences it and the combo handlers while code changes the controls. SelectedIDs is null after
 * the Close button and otherwise holds the ticked IDs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using JalvaVel;
using JalvaVel.LordaliaWCF;

namespace SharedUtils
{
    public partial class FennolioProductSelect : JalvaVel.FormTemplate
    {
        /// <summary>
        /// Set only by the stock-control constructor; together with mStockTake and mGoodsReceived
        /// it limits the product list to stock items.
        /// </summary>
        private bool            mStockControl;
        private bool            mStockTake;
        private bool            mGoodsReceived;
        /// <summary>
        /// While true, the item-checked and combo change handlers return at once, so loads done by
        /// code neither alter mSelectedIDs nor trigger another reload.
        /// </summary>
        private bool            mIgnore;
        private bool            mIsProductTypes;
        /// <summary>
        /// Starts as an empty list so Contains works when a constructor receives null, though the
        /// stock-control constructor assigns its argument as is.
        /// </summary>
        private List<int>       mExlude = new List<int>(); 
        /// <summary>
        /// The Close button sets this to null, which is how a caller tells a cancel from an Add.
        /// </summary>
        private List<int>       mSelectedIDs = new List<int>();
        /// <summary>
        /// Only a value above zero turns on the storage-area filter; -1 means no area.
        /// </summary>
        private int             mStorageAreaID = -1;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ListView ProductListView;
        private System.Windows.Forms.ColumnHeader ProdName;
        private System.Windows.Forms.ColumnHeader ProdDescription;
        private System.Windows.Forms.Button ButtonClose;
        private System.Windows.Forms.Button AddButton;
        private System.Windows.Forms.Button SelectAllButton;
        private System.Windows.Forms.TextBox SearchTextBox;
        private System.Windows.Forms.Label SearchLabel;
        private System.Windows.Forms.Button DeselectButton;
        private System.Windows.Forms.Label CategoryLabel;
        private System.Windows.Forms.ComboBox CategoryComboBox;
        private System.Windows.Forms.Label SubCatLabel;
        private System.Windows.Forms.ComboBox SubCatComboBox;

        public List<int> SelectedIDs
        {
            get { return mSelectedIDs; }
        }

        /// <summary>
        /// Shows the given products read-only: checkboxes, filters, search and selection buttons
        /// are hidden and the list is made taller to fill their space, so Close is the only action
        /// left.
        /// </summary>
        public FennolioProductSelect(List<SdhProduct> pProducts):base()
        {
            InitializeComponent();

            this.Text                   = "Products Imported";

            ProductListView.Height      = 590;

            CategoryLabel.Visible           = 
            CategoryComboBox.Visible        =
            SubCatComboBox.Visible          = 
            SubCatLabel.Visible             = 
            ProductListView.CheckBoxes      =
            SelectAllButton.Visible         =
            AddButton.Visible               =
            SearchTextBox.Visible           = 
            SearchLabel.Visible             =
            DeselectButton.Visible          = false;

            ProductListView.BeginUpdate();

            ProductListView.Items.Clear();

            foreach (SdhProduct prod in pProducts)
            {
                ListViewItem lviItem        = new ListViewItem( prod.Name );
                lviItem.SubItems.Add( prod.Description );
                lviItem.Tag                 = prod.ProductID;
                ProductListView.Items.Add( lviItem );
            }

            FennolioListViewSorterClass.SortListView( ProductListView, 0, FennolioListViewSorterClass.dataType.Text);

            ProductListView.EndUpdate();
        }


        /// <summary>
        /// Loads nothing; the list stays empty until the caller runs a public loader such as
        /// LoadNonAccomProdTypes.
        /// </summary>
        public FennolioProductSelect(List<int> pExclude):base()
        {
            InitializeComponent();

            if( pExclude != null )
            {
                mExlude     = pExclude;
            }
        }

        public FennolioProductSelect(List<int> pExclude, bool pIsProdTypes ):base()
        {
            InitializeComponent();

            mIsProductTypes = pIsProdTypes;

            if ( pExclude != null)
            {
                mExlude     = pExclude;
            }

            if ( pIsProdTypes )
            {
                this.Text   = "Select Product Type(s)";
                loadProductTypes();
            }
            else
            {
                this.Text   = "Select Product(s)";
                loadProducts( false );
            }
        }

        /// <summary>
        /// For a stock take the category combos are shown; with pShowAll false only categories
        /// linked to pStorageAreaID are offered, and products are limited by storage area whenever
        /// an area ID above zero is given.
        /// </summary>
        public FennolioProductSelect(List<int> pExclude, bool pIsProdTypes, bool pStockTake, bool pShowAll, int pStorageAreaID = -1):base()
        {
            InitializeComponent();
            mIsProductTypes = pIsProdTypes;

            if ( pExclude != null)
            {
                mExlude     = pExclude;
            }

            mStockTake          = pStockTake;
            mStorageAreaID      = pStorageAreaID;

            if ( pIsProdTypes )
            {
                this.Text   = "Select Product Type(s)";
                loadProductTypes();
            }
            else
            {
                this.Text           = "Select Product(s)";
                if ( mStockTake )
                {
                    loadCategories( !pShowAll );
                    loadSubCategories();

                    CategoryLabel.Visible   = 
                    CategoryComboBox.Visible = 
                    SubCatComboBox.Visible  = 
                    SubCatLabel.Visible     = true;
                }
                loadProducts( mStockTake && (mStorageAreaID > 0) );
            }


        }
        /// <summary>
        /// Each entry is a ComboStruct whose mID carries the category ID, with "&lt; ALL &gt;" as
        /// -1. Only active CATEGORY types with IDs of 1000 or more are offered, and with
        /// pCheckStorageArea only those linked to mStorageAreaID.
        /// </summary>
        private void    loadCategories( bool pCheckStorageArea )
        {
            CategoryComboBox.BeginUpdate();
            
            CategoryComboBox.Items.Clear();

            SdlCache.ComboStruct def        = new SdlCache.ComboStruct();
            def.mDesc                       = "< ALL >";
            def.mID                         = -1;

            CategoryComboBox.Items.Add( def );

            foreach ( SdhProductType prodType in SdlCache.ProductTypes )
            {
                if (    prodType.IsActive 
                    &&  prodType.ProductTypeType        == BelraBex.Enums.ProductTypeTypes.CATEGORY
                    &&  prodType.ProductTypeID          >= 1000
                   )
                {
                    if ( !pCheckStorageArea || SdlCache.IsCategoryAndStorageLinkedToTerminal( prodType.ProductTypeID, mStorageAreaID ) )
                    {
                        SdlCache.ComboStruct tmpCat = new SdlCache.ComboStruct();
                        tmpCat.mDesc    = prodType.Name;
                        tmpCat.mID      = prodType.ProductTypeID;

                        CategoryComboBox.Items.Add( tmpCat );
                    }
                }
            }

            // Sorted is set after all adds, so the entries end up ordered by display text rather
            // than by insertion.
            CategoryComboBox.Sorted = true;
            CategoryComboBox.EndUpdate();

            // The default is chosen under mIgnore so CategoryComboBox_SelectedIndexChanged doesn't
            // reload sub-categories and products in the middle of setup.
            mIgnore = true;
                CategoryComboBox.Text = "< ALL >";
            mIgnore = false;
        }

        /// <summary>
        /// Rebuilds the sub-category combo: "&lt; ALL &gt;" (ID -1), then the active sub-categories
        /// of the chosen category by name.
        /// </summary>
        private void    loadSubCategories()
        {
            // With no category or "< ALL >" chosen the ID is -1, so besides "< ALL >" the combo
            // gets only sub-categories whose ProductTypeID is -1.
            int lCategoryID     = CategoryComboBox.SelectedItem == null ? -1 : ((SdlCache.ComboStruct)CategoryComboBox.SelectedItem).mID;

            SubCatComboBox.BeginUpdate();
            SubCatComboBox.Items.Clear();

            SdlCache.ComboStruct def        = new SdlCache.ComboStruct();
            def.mDesc                       = "< ALL >";
            def.mID                         = -1;
            SubCatComboBox.Items.Add( def );

            foreach ( SubCategory subCat in SdlCache.SubCategories.Where( S => S.IsActive && S.ProductTypeID == lCategoryID ).OrderBy( S => S.Name ) )
            {
                SdlCache.ComboStruct tmpSub = new SdlCache.ComboStruct();
                tmpSub.mDesc    = subCat.Name;
                tmpSub.mID      = subCat.SubCategoryID;
                SubCatComboBox.Items.Add( tmpSub );
            }

            SubCatComboBox.EndUpdate();

            // Index 0 is the "< ALL >" entry; selecting it under mIgnore stops the change handler
            // from reloading products, which callers of this method do themselves.
            mIgnore = true;
                SubCatComboBox.SelectedIndex = 0;
            mIgnore = false;
        }

        /// <summary>
        /// Lists the products, optionally only those whose category is linked to mStorageAreaID.
        /// </summary>
        private void    loadProducts( bool pByStorageArea )
        {
            fillProducts( pByStorageArea, "" );
        }

        /// <summary>
        /// Lists the products whose name or description contains pSearch (any case).
        /// </summary>
        private void    loadProducts( string pSearch )
        {
            // The storage-area filter applies only on a stock take with an area above zero, and
            // the search is trimmed, so text of spaces alone searches nothing.
            fillProducts( mStockTake && (mStorageAreaID > 0), pSearch.Trim() );
        }

        /// <summary>
        /// Fills the list with active products that are not accommodation and not excluded,
        /// stock items only for stock control, stock takes and goods received, narrowed by the
        /// chosen category and sub-category. Products already checked stay checked.
        /// </summary>
        private void    fillProducts( bool pByStorageArea, string pSearch )
        {
            // Visible reads false while the form is not yet shown or a combo is hidden, and then
            // that combo gives no filter; "< ALL >" gives -1, which the > 0 tests below also skip.
            int lCategoryID     = (CategoryComboBox.Visible && CategoryComboBox.SelectedItem != null) ? ((SdlCache.ComboStruct)CategoryComboBox.SelectedItem).mID : -1;
            int lSubCatID       = (SubCatComboBox.Visible && SubCatComboBox.SelectedItem != null) ? ((SdlCache.ComboStruct)SubCatComboBox.SelectedItem).mID : -1;
            bool lStockOnly     = mStockControl || mStockTake || mGoodsReceived;

            ProductListView.BeginUpdate();
            // mIgnore stays set while items are rebuilt so re-ticking known IDs doesn't add them
            // to mSelectedIDs a second time.
            mIgnore = true;
            ProductListView.Items.Clear();

            foreach ( SdhProduct prod in SdlCache.Products )
            {
                // A product is dropped if inactive, excluded, accommodation, not a stock item when
                // only stock is wanted, outside the chosen category or sub-category, or, on a
                // storage-area load, in a category not linked to mStorageAreaID.
                if (   !prod.IsActive
                    || ( mExlude != null && mExlude.Contains( prod.ProductID ) )
                    || SdlCache.IsAccommodation( prod.ProductID )
                    || ( lStockOnly && !prod.IsStockItem )
                    || ( lCategoryID > 0 && prod.ProductTypeID != lCategoryID )
                    || ( lSubCatID > 0 && prod.SubCategoryID != lSubCatID )
                    || ( pByStorageArea && !SdlCache.IsCategoryAndStorageLinkedToTerminal( prod.ProductTypeID, mStorageAreaID ) ) )
                {
                    continue;
                }
                // The search matches a substring of the name or description ignoring case, with a
                // null name or description treated as empty; for example "cola" matches "Diet
                // Cola".
                if ( pSearch.Length > 0
                    && ( prod.Name ?? "" ).IndexOf( pSearch, StringComparison.OrdinalIgnoreCase ) < 0
                    && ( prod.Description ?? "" ).IndexOf( pSearch, StringComparison.OrdinalIgnoreCase ) < 0 )
                {
                    continue;
                }
                ListViewItem lviItem        = new ListViewItem( prod.Name );
                lviItem.SubItems.Add( prod.Description );
                lviItem.Tag                 = prod.ProductID;
                // mSelectedIDs can be null after the Close button, hence the test.
                lviItem.Checked             = mSelectedIDs != null && mSelectedIDs.Contains( prod.ProductID );
                ProductListView.Items.Add( lviItem );
            }

            mIgnore = false;
            FennolioListViewSorterClass.SortListView( ProductListView, 0, FennolioListViewSorterClass.dataType.Text);

            ProductListView.EndUpdate();
        }

        /// <summary>
        /// Only stock-control mode loads anything here, offering all categories and stock items;
        /// goods-received mode alone leaves the list empty for a public loader. The products load
        /// before the combos are made visible, so that first load applies no category filter.
        /// </summary>
        public FennolioProductSelect( bool pStockControl, bool pGoodsReceived, List<int> pExcludeIDs):base()
        {
            InitializeComponent();

            mStockControl           = pStockControl;
            mGoodsReceived          = pGoodsReceived;
            mExlude                 = pExcludeIDs;

            if ( mStockControl )
            {
                this.Text           = "Select Product(s)";
                loadCategories(false);
                loadSubCategories();
                loadProducts( false );

                CategoryLabel.Visible   = CategoryComboBox.Visible =
                SubCatComboBox.Visible  = SubCatLabel.Visible      = true;
            }
        }

        /// <summary>
        /// Lists active CATEGORY types not in mExlude, with no lower ID bound unlike
        /// loadCategories, each tagged with its type ID. Ticks from an earlier load are not
        /// restored here.
        /// </summary>
        public void LoadNonAccomProdTypes()
        {

            ProductListView.BeginUpdate();

            ProductListView.Items.Clear();

            foreach ( SdhProductType prodType in SdlCache.ProductTypes )
            {
                if ( 
                      prodType.IsActive 
                   && prodType.ProductTypeType == BelraBex.Enums.ProductTypeTypes.CATEGORY 
                   && !mExlude.Contains( prodType.ProductTypeID )
                   )
                {
                    ListViewItem lviItem        = new ListViewItem( prodType.Name );
                    lviItem.SubItems.Add( prodType.Description );
                    lviItem.Tag                 = prodType.ProductTypeID;
                    ProductListView.Items.Add( lviItem );
                }
            }

            FennolioListViewSorterClass.SortListView( ProductListView, 0, FennolioListViewSorterClass.dataType.Text);

            ProductListView.EndUpdate();
        }

        /// <summary>
        /// Does nothing unless the form was built for product types; otherwise lists active NORMAL
        /// and RECIPE types not in mExlude, tagged with their type IDs.
        /// </summary>
        private void loadProductTypes()
        {
            if ( !mIsProductTypes)
            {
                return;
            }

            ProductListView.BeginUpdate();

            ProductListView.Items.Clear();

            foreach ( SdhProductType prodType in SdlCache.ProductTypes )
            {
                if ( prodType.IsActive )
                {
                    if (   prodType.ProductTypeType == BelraBex.Enums.ProductTypeTypes.NORMAL 
                        || prodType.ProductTypeType == BelraBex.Enums.ProductTypeTypes.RECIPE 
                        )
                    {
                        if ( !mExlude.Contains( prodType.ProductTypeID ) )
                        {
                            ListViewItem lviItem        = new ListViewItem( prodType.Name );
                            lviItem.SubItems.Add( prodType.Description );
                            lviItem.Tag                 = prodType.ProductTypeID;
                            ProductListView.Items.Add( lviItem );
                        }
                    }
                }
            }

            FennolioListViewSorterClass.SortListView( ProductListView, 0, FennolioListViewSorterClass.dataType.Text);

            ProductListView.EndUpdate();
        }

        //
        // Cancel Button		
        //
        private void CancelButton_Click(object sender, System.EventArgs e)
        {
            // The null selection is the cancel signal that callers read through SelectedIDs.
            mSelectedIDs            = null;
            this.Close();
        }

        //
        // OK Button		
        //
        private void AddButton_Click(object sender, System.EventArgs e)
        {
            // Add closes only with at least one ticked ID; an ID ticked before a search narrowed
            // the list still counts even when no longer shown.
            if (mSelectedIDs.Count <= 0)
            {
                MessageBox.Show( this, "Select at least 1 product !", "Semper",
                MessageBoxButtons.OK, MessageBoxIcon.Hand );			
                return;
            }
            this.Close();
        }

        //
        // [Select All] Button
        //
        private void SelectAllButton_Click(object sender, System.EventArgs e)
        {
            // Only items currently shown are ticked, and each change fires ItemChecked, which
            // records the ID.
            foreach (ListViewItem item in ProductListView.Items)
            {
                item.Checked    = true;
            }
        }

        //
        // Search text changed
        //
        private void SearchTextBox_TextChanged(object sender, System.EventArgs e)
        {
            // Any text, even spaces, goes through the search overload, which applies the
            // storage-area filter on stock takes; an empty box reloads with that filter off.
            if ( SearchTextBox.Text.Length > 0 )
            {
                loadProducts( SearchTextBox.Text.Trim() );
            }
            else
            {
                loadProducts( false );
            }
        }

        //
        // [Deselect All] Button
        //
        private void DeselectButton_Click(object sender, System.EventArgs e)
        {
            // Each untick fires ItemChecked, which removes the ID; IDs of items hidden by a filter
            // stay selected.
            foreach (ListViewItem item in ProductListView.Items)
            {
                item.Checked    = false;
            }
        }

        private void ProductListView_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
        {
            FennolioListViewSorterClass.SortListView( sender, e.Column, FennolioListViewSorterClass.dataType.Text);
        }

        /// <summary>
        /// The Tag holds the int ID stored when the item was loaded. Unticking removes one
        /// occurrence of that ID, and ticks made while mIgnore is set are not recorded.
        /// </summary>
        private void ProductListView_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            if ( mIgnore ) return;

            if ( e.Item.Checked )
            {                
                mSelectedIDs.Add( (int) e.Item.Tag ); 
            }
            else
            {
                mSelectedIDs.Remove( (int) e.Item.Tag ); 
            }
        }
        private void CategoryComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if ( mIgnore ) return;

            // A new category resets the sub-category to "< ALL >" before the products reload with
            // the current search text.
            loadSubCategories();

            loadProducts( SearchTextBox.Text );
        }

        private void SubCatComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if ( mIgnore ) return;

            loadProducts( SearchTextBox.Text );
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.ProductListView = new System.Windows.Forms.ListView();
            this.ProdName = new System.Windows.Forms.ColumnHeader();
            this.ProdDescription = new System.Windows.Forms.ColumnHeader();
            this.ButtonClose = new System.Windows.Forms.Button();
            this.AddButton = new System.Windows.Forms.Button();
            this.SelectAllButton = new System.Windows.Forms.Button();
            this.SearchTextBox = new System.Windows.Forms.TextBox();
            this.SearchLabel = new System.Windows.Forms.Label();
            this.DeselectButton = new System.Windows.Forms.Button();
            this.CategoryLabel = new System.Windows.Forms.Label();
            this.CategoryComboBox = new System.Windows.Forms.ComboBox();
            this.SubCatLabel = new System.Windows.Forms.Label();
            this.SubCatComboBox = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // ProductListView
            // 
            this.ProductListView.AllowColumnReorder = true;
            this.ProductListView.CheckBoxes = true;
            this.ProductListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.ProdName,
            this.ProdDescription});
            this.ProductListView.FullRowSelect = true;
            this.ProductListView.GridLines = true;
            this.ProductListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.ProductListView.Location = new System.Drawing.Point(12, 1);
            this.ProductListView.Name = "ProductListView";
            this.ProductListView.Size = new System.Drawing.Size(361, 534);
            this.ProductListView.TabIndex = 17;
            this.ProductListView.UseCompatibleStateImageBehavior = false;
            this.ProductListView.View = System.Windows.Forms.View.Details;
            this.ProductListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.ProductListView_ColumnClick);
            this.ProductListView.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.ProductListView_ItemChecked);
            // 
            // ProdName
            // 
            this.ProdName.Text = "Products";
            this.ProdName.Width = 150;
            // 
            // ProdDescription
            // 
            this.ProdDescription.Text = "Descriptions";
            this.ProdDescription.Width = 185;
            // 
            // ButtonClose
            // 
            this.ButtonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ButtonClose.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ButtonClose.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ButtonClose.Location = new System.Drawing.Point(293, 596);
            this.ButtonClose.Name = "ButtonClose";
            this.ButtonClose.Size = new System.Drawing.Size(80, 25);
            this.ButtonClose.TabIndex = 18;
            this.ButtonClose.Text = "Close";
            this.ButtonClose.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // AddButton
            // 
            this.AddButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.AddButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.AddButton.Location = new System.Drawing.Point(293, 568);
            this.AddButton.Name = "AddButton";
            this.AddButton.Size = new System.Drawing.Size(80, 25);
            this.AddButton.TabIndex = 19;
            this.AddButton.Text = "Add";
            this.AddButton.Click += new System.EventHandler(this.AddButton_Click);
            // 
            // SelectAllButton
            // 
            this.SelectAllButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.SelectAllButton.Location = new System.Drawing.Point(11, 596);
            this.SelectAllButton.Name = "SelectAllButton";
            this.SelectAllButton.Size = new System.Drawing.Size(80, 25);
            this.SelectAllButton.TabIndex = 20;
            this.SelectAllButton.Text = "Select All";
            this.SelectAllButton.UseVisualStyleBackColor = true;
            this.SelectAllButton.Click += new System.EventHandler(this.SelectAllButton_Click);
            // 
            // SearchTextBox
            // 
            this.SearchTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.SearchTextBox.Location = new System.Drawing.Point(72, 568);
            this.SearchTextBox.Name = "SearchTextBox";
            this.SearchTextBox.Size = new System.Drawing.Size(105, 20);
            this.SearchTextBox.TabIndex = 21;
            this.SearchTextBox.TextChanged += new System.EventHandler(this.SearchTextBox_TextChanged);
            // 
            // SearchLabel
            // 
            this.SearchLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.SearchLabel.AutoSize = true;
            this.SearchLabel.Location = new System.Drawing.Point(19, 571);
            this.SearchLabel.Name = "SearchLabel";
            this.SearchLabel.Size = new System.Drawing.Size(47, 13);
            this.SearchLabel.TabIndex = 22;
            this.SearchLabel.Text = "Search :";
            // 
            // DeselectButton
            // 
            this.DeselectButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.DeselectButton.Location = new System.Drawing.Point(97, 596);
            this.DeselectButton.Name = "DeselectButton";
            this.DeselectButton.Size = new System.Drawing.Size(80, 25);
            this.DeselectButton.TabIndex = 23;
            this.DeselectButton.Text = "Deselect All";
            this.DeselectButton.UseVisualStyleBackColor = true;
            this.DeselectButton.Click += new System.EventHandler(this.DeselectButton_Click);
            // 
            // CategoryLabel
            // 
            this.CategoryLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.CategoryLabel.AutoSize = true;
            this.CategoryLabel.Location = new System.Drawing.Point(11, 544);
            this.CategoryLabel.Name = "CategoryLabel";
            this.CategoryLabel.Size = new System.Drawing.Size(55, 13);
            this.CategoryLabel.TabIndex = 25;
            this.CategoryLabel.Text = "Category :";
            this.CategoryLabel.Visible = false;
            // 
            // CategoryComboBox
            // 
            this.CategoryComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.CategoryComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CategoryComboBox.FormattingEnabled = true;
            this.CategoryComboBox.Location = new System.Drawing.Point(72, 541);
            this.CategoryComboBox.Name = "CategoryComboBox";
            this.CategoryComboBox.Size = new System.Drawing.Size(105, 21);
            this.CategoryComboBox.TabIndex = 24;
            this.CategoryComboBox.Visible = false;
            this.CategoryComboBox.SelectedIndexChanged += new System.EventHandler(this.CategoryComboBox_SelectedIndexChanged);
            // 
            // SubCatLabel
            // 
            this.SubCatLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.SubCatLabel.AutoSize = true;
            this.SubCatLabel.Location = new System.Drawing.Point(183, 544);
            this.SubCatLabel.Name = "SubCatLabel";
            this.SubCatLabel.Size = new System.Drawing.Size(77, 13);
            this.SubCatLabel.TabIndex = 27;
            this.SubCatLabel.Text = "Sub Category :";
            this.SubCatLabel.Visible = false;
            // 
            // SubCatComboBox
            // 
            this.SubCatComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.SubCatComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.SubCatComboBox.FormattingEnabled = true;
            this.SubCatComboBox.Location = new System.Drawing.Point(264, 541);
            this.SubCatComboBox.Name = "SubCatComboBox";
            this.SubCatComboBox.Size = new System.Drawing.Size(109, 21);
            this.SubCatComboBox.TabIndex = 26;
            this.SubCatComboBox.Visible = false;
            this.SubCatComboBox.SelectedIndexChanged += new System.EventHandler(this.SubCatComboBox_SelectedIndexChanged);
            // 
            // FennolioProductSelect
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(382, 635);
            this.Controls.Add(this.SubCatLabel);
            this.Controls.Add(this.SubCatComboBox);
            this.Controls.Add(this.CategoryLabel);
            this.Controls.Add(this.CategoryComboBox);
            this.Controls.Add(this.DeselectButton);
            this.Controls.Add(this.SearchTextBox);
            this.Controls.Add(this.AddButton);
            this.Controls.Add(this.ButtonClose);
            this.Controls.Add(this.SelectAllButton);
            this.Controls.Add(this.ProductListView);
            this.Controls.Add(this.SearchLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(388, 663);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(388, 663);
            this.Name = "FennolioProductSelect";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Select";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }
}
