/*
 * Runs the stock issue dialog, which shows either a products grid or a recipes grid in two
 * overlapping user controls and filters the visible one by category, sub-category, storage area
 * and search text. The constructor fills the filter combos and report list, then filters once.
 * buttonRecipes_Click swaps the controls, flips mIsRecipeIssue and rebuilds the storage area list,
 * because that list differs between views. Filter handlers call doFilter only while mAllow is
 * true, and code that sets several controls at once clears mAllow around those changes and filters
 * once afterwards. issueStock passes the user ID to whichever control is visible and then
 * refilters.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;

using JalvaVel;


namespace WelroVex
{
    public partial class StockIssue : FormTemplate
    {
        /// <summary>
        /// Resolves to whichever grid is visible. It reads mIsRecipeIssue on every access, so it
        /// follows view switches without being reassigned.
        /// </summary>
        private DataGridView DataGridView { get { return mIsRecipeIssue ? stockIssueRecipesControl1.DataGridViewReference : stockIssueProductsControl1.DataGridViewReference; } }

        /// <summary>
        /// False means product view, true means recipe view. The DataGridView property,
        /// loadStorageAreaCombobox, issueStock and the view toggle all read it, so it must match
        /// which control is visible.
        /// </summary>
        private bool mIsRecipeIssue = false;

		/// <summary>
		/// While false, the selection and text-change handlers skip doFilter. Code that changes
		/// several filter controls sets it false so the grid is filtered once at the end, not once
		/// per control.
		/// </summary>
		private bool mAllow = true;

        public StockIssue()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // The dialog opens in product view. The recipes control is initialized only when the
            // user first switches to it.
            stockIssueRecipesControl1.Visible = false;

            // The products control is the starting view, so it is initialized here.
            // buttonRecipes_Click checks mInitialized before initializing either control again.
            stockIssueProductsControl1.initialize();
            // The combo boxes must be filled before doFilter runs, so the first filter reads real
            // selections.
            loadComboBoxes();
            loadReports();
            // This first filter runs with "< ALL >" selected for category and storage area, which
            // loadComboBoxes and loadStorageAreaCombobox set in product view.
            doFilter();
        }

        private void CloseButton_Click(object sender, System.EventArgs e)
        {
            Close();
        }

		private void loadComboBoxes()
		{
            // This instance is used only for the users loop below. The same variable is refilled
            // for each user before each Add.
            SdlCache.ComboStruct mComboStruct = new SdlCache.ComboStruct();

        loadStorageAreaCombobox();

            // Collects the category entries so they can be sorted before being added after "< ALL
            // >".
            List<SdlCache.ComboStruct> mValues = new List<SdlCache.ComboStruct>();

			SdlCache.ComboStruct mStruct = new SdlCache.ComboStruct();

            //Sub Categories
            CategoriesComboBox.BeginUpdate();
            CategoriesComboBox.Items.Clear();
            // Selecting the new "< ALL >" entry fires SelectedIndexChanged. The guard stops that
            // from filtering and reloading sub-categories before the list is built.
            mAllow = false;
            mStruct = new SdlCache.ComboStruct();
            mStruct.mDesc = "< ALL >";
            // An ID of -1 marks "no category restriction". The entry is added before the sorted
            // names, and this combo is not Sorted, so it stays at index 0.
            mStruct.mID = -1;
            CategoriesComboBox.Items.Add(mStruct);
            CategoriesComboBox.SelectedItem = mStruct;
            mAllow = true;

            foreach (BelraBex.SdhProductType pSubCategory in SdlCache.ProductTypes)
            {
                // Only active entries of the CATEGORY type are listed.
                if (pSubCategory.IsActive && pSubCategory.ProductTypeType == BelraBex.Enums.ProductTypeTypes.CATEGORY)
                {
                    mStruct = new SdlCache.ComboStruct();
                    mStruct.mDesc = pSubCategory.Name;
                    mStruct.mID = pSubCategory.ProductTypeID;
                    mValues.Add(mStruct);
                }
            }

            // This orders only the real categories by name. "< ALL >" is already in the combo and
            // is not part of this list.
            mValues.Sort(delegate (SdlCache.ComboStruct x, SdlCache.ComboStruct y)
            {
                // string.CompareTo compares using the current culture, so, for example, "Dairy"
                // comes before "Meat" whatever the order in SdlCache.ProductTypes.
                return x.mDesc.CompareTo(y.mDesc);
            }
            );

            foreach (SdlCache.ComboStruct pComboStruct in mValues)
            {
                CategoriesComboBox.Items.Add(pComboStruct);
            }

            CategoriesComboBox.EndUpdate();

            // Sub-categories depend on the category selection, so they load after the categories
            // are in place.
            LoadSubCategories();

            //Users
            UsersComboBox.Items.Clear();
            UsersComboBox.BeginUpdate();
            // Inactive users are skipped, so they cannot be chosen as the receiving user.
            foreach (BelraBex.SdlUser pUser in SdlCache.Users)
            {
                if (pUser.IsActive)
                {
                    // The display text comes from SdlCache.DisplayName for the user ID, not from a
                    // field on the user object.
                    mComboStruct.mDesc = SdlCache.DisplayName(pUser.UserID);
                    mComboStruct.mID = pUser.UserID;
                    UsersComboBox.Items.Add(mComboStruct);
                }
            }

            // The combo shows each entry's mDesc, while mID keeps the user ID for later lookup.
            UsersComboBox.DisplayMember = "mDesc";
            // The users list is sorted alphabetically by display text. No user is selected here.
            UsersComboBox.Sorted = true;
            UsersComboBox.EndUpdate();
        }

        private void loadStorageAreaCombobox()
        {
            SdlCache.ComboStruct mComboStruct = new SdlCache.ComboStruct();
            //Storage Areas
            StorageAreaComboBox.BeginUpdate();
            // Clearing first lets this method run again on each view switch without duplicating
            // entries.
            StorageAreaComboBox.Items.Clear();

            // The recipe view gets no "< ALL >" entry, so there it is always filtered by one
            // storage area.
            if (!mIsRecipeIssue)
            {
                mComboStruct.mDesc = "< ALL >";
                mComboStruct.mID = -1;
                StorageAreaComboBox.Items.Add(mComboStruct);
            }

            foreach (BelraBex.StorageArea pArea in SdlCache.StorageAreas)
            {
                if (pArea.IsActive)
                {
                    mComboStruct.mDesc = pArea.Name;
                    mComboStruct.mID = pArea.AreaID;
                    StorageAreaComboBox.Items.Add(mComboStruct);
                    // Area ID 1 is preselected when it is active. In product view, index 0
                    // replaces that choice below.
                    if (pArea.AreaID == 1)
                    {
                        // In recipe view, if no active area has ID 1, this loop preselects
                        // nothing.
                        StorageAreaComboBox.SelectedItem = mComboStruct;
                    }
                }
            }
            // Setting Sorted and SelectedIndex can raise SelectedIndexChanged. The guard prevents
            // a filter here, because callers run doFilter themselves.
            mAllow = false;
            StorageAreaComboBox.DisplayMember = "mDesc";
            StorageAreaComboBox.Sorted = true;
            StorageAreaComboBox.EndUpdate();
            // In recipe view the combo has no "< ALL >" entry, so the selection from the loop
            // above is left unchanged.
            if (!mIsRecipeIssue)
            {
                // Product view resets to the first item of the sorted list.
                StorageAreaComboBox.SelectedIndex = 0;
            }
            // This re-enables filtering unconditionally, so a caller that had already set mAllow
            // false gets it back as true after this call.
            mAllow = true;
        }

        private void RefreshButton_Click(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// The view flag chooses the target. The same user ID goes to whichever control is showing,
        /// and the grid is then refiltered for that view.
        /// </summary>
        void issueStock(int pUserID)
        {
            if (mIsRecipeIssue)
            {
                stockIssueRecipesControl1.IssueStock(pUserID);
            }
            else
            {
                stockIssueProductsControl1.IssueStock(pUserID);
            }

            // Refilter so the grid reflects the stock just issued.
            doFilter();
        }

        private void CategoriesComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Skipped while other code is changing several filters, so a programmatic change here
            // does not reload sub-categories or filter.
            if (!mAllow)
                return;

            // Choosing the first category entry also resets the sub-category to its first entry.
            // The guard stops that change from filtering separately.
            if (CategoriesComboBox.SelectedIndex == 0)
            {
                mAllow = false;
                SubCategoriesComboBox.SelectedIndex = 0;
                mAllow = true;
            }

            // Rebuilds the sub-category list for the category now selected, before the filter
            // reads it.
            LoadSubCategories();

            doFilter();
        }

        private void SubCategoriesComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // A sub-category change refilters only the current grid. Nothing else depends on it.
            if (mAllow)
                doFilter();
        }

        private void StorageAreaComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (mAllow)
                doFilter();
        }

        private void ClearButton_Click(object sender, System.EventArgs e)
        {
            // Four controls change here. With the guard off they would trigger four filters, so
            // only the final doFilter runs.
            mAllow = false;
            CategoriesComboBox.SelectedIndex = 0;
            SubCategoriesComboBox.SelectedIndex = 0;
            // In recipe view index 0 is the first sorted storage area, not "< ALL >", because that
            // view has no "< ALL >" entry.
            StorageAreaComboBox.SelectedIndex = 0;
            SearchTextBox.Text = "";
            mAllow = true;

            doFilter();
        }

        private void SearchTextBox_TextChanged(object sender, System.EventArgs e)
        {
            // Each edit to the text refilters, so typing a word runs doFilter once per keystroke.
            if (mAllow)
                doFilter();
        }

        /// <summary>
        /// Fills the fixed list of issue reports. mID holds the value tied to each entry, and mDesc
        /// holds its label.
        /// </summary>
        private void loadReports()
        {
            ReportsComboBox.BeginUpdate();
            ReportsComboBox.Items.Clear();
            // Issue documents.
            ReportsComboBox.Items.Add(new SdlCache.ComboStruct() { mID = 5, mDesc = "Issued Stock" });
            ReportsComboBox.Items.Add(new SdlCache.ComboStruct() { mID = 27, mDesc = "By Reason" });
            ReportsComboBox.Items.Add(new SdlCache.ComboStruct() { mID = 28, mDesc = "By Storage Area" });
            ReportsComboBox.Items.Add(new SdlCache.ComboStruct() { mID = 6, mDesc = "Per User" });

            ReportsComboBox.EndUpdate();
            // The designer sets Sorted on this combo, so index 0 is the first entry after sorting,
            // which may not be the first entry added.
            ReportsComboBox.SelectedIndex = 0;
        }

        /// <summary>
        /// Change view between recipes issue and normal product issue
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonRecipes_Click(object sender, EventArgs e)
        {
            // Not in recipes view, change to recipes
            if (!mIsRecipeIssue)
            {
                // Visibility decides which grid the DataGridView property returns, because that
                // property reads mIsRecipeIssue on every access.
                stockIssueProductsControl1.Visible = false;
                stockIssueRecipesControl1.Visible = true;
                // Each control is initialized only once. Later switches just toggle visibility.
                if (!stockIssueRecipesControl1.mInitialized)
                {
                    stockIssueRecipesControl1.initialize();
                }

                // Set before loadStorageAreaCombobox below, which reads it to decide whether to
                // add "< ALL >".
                mIsRecipeIssue = true;
                buttonRecipes.Text = "Products";
            }
            else
            {
                stockIssueProductsControl1.Visible = true;
                stockIssueRecipesControl1.Visible = false;
                if (!stockIssueProductsControl1.mInitialized)
                {
                    stockIssueProductsControl1.initialize();
                }

                mIsRecipeIssue = false;
                buttonRecipes.Text = "Recipes";
                
            }

            // The storage list is rebuilt because its "< ALL >" entry depends on the view that is
            // now active.
            loadStorageAreaCombobox();
            doFilter();
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer-managed fields. The two user controls hold the product and recipe grids, and
        /// the combos feed the filter and issue actions.
        /// </summary>
        private IContainer components;
        private Button CloseButton;
        private ComboBox SubCategoriesComboBox;
        private ComboBox StorageAreaComboBox;
        private ComboBox CategoriesComboBox;
        private Label StorageAreaLabel;
        private Label CategoryLabel;
        private Label SubCategoryLabel;
        private GroupBox FilterGroupBox;
        private Button IssueButton;
        private ComboBox UsersComboBox;
        private Label UsersLabel;
        private Button ClearButton;
        private TextBox SearchTextBox;
        private Label SearchLabel;
        private Button reportBtn;
        private ComboBox ReportsComboBox;
        private Label labelIssueReports;
        private Button buttonRecipes;
        private StockIssueProductsControl stockIssueProductsControl1;
        private StockIssueRecipesControl stockIssueRecipesControl1;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only managed disposal releases the designer container. Finalizer calls go straight
            // to the base.
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. Both grid controls are 843 by 386 and placed at almost the same point,
        /// so the visibility toggles decide which one the user sees. IssueButton and reportBtn are
        /// wired here to their click handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.CloseButton = new System.Windows.Forms.Button();
            this.SubCategoriesComboBox = new System.Windows.Forms.ComboBox();
            this.StorageAreaComboBox = new System.Windows.Forms.ComboBox();
            this.CategoriesComboBox = new System.Windows.Forms.ComboBox();
            this.StorageAreaLabel = new System.Windows.Forms.Label();
            this.CategoryLabel = new System.Windows.Forms.Label();
            this.SubCategoryLabel = new System.Windows.Forms.Label();
            this.FilterGroupBox = new System.Windows.Forms.GroupBox();
            this.buttonRecipes = new System.Windows.Forms.Button();
            this.SearchTextBox = new System.Windows.Forms.TextBox();
            this.SearchLabel = new System.Windows.Forms.Label();
            this.ClearButton = new System.Windows.Forms.Button();
            this.IssueButton = new System.Windows.Forms.Button();
            this.UsersComboBox = new System.Windows.Forms.ComboBox();
            this.UsersLabel = new System.Windows.Forms.Label();
            this.reportBtn = new System.Windows.Forms.Button();
            this.ReportsComboBox = new System.Windows.Forms.ComboBox();
            this.labelIssueReports = new System.Windows.Forms.Label();
            this.stockIssueProductsControl1 = new StockIssueProductsControl();
            this.stockIssueRecipesControl1 = new StockIssueRecipesControl();
            this.FilterGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // CloseButton
            // 
            this.CloseButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CloseButton.Location = new System.Drawing.Point(775, 464);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(80, 25);
            this.CloseButton.TabIndex = 5;
            this.CloseButton.Text = "Close";
            this.CloseButton.UseVisualStyleBackColor = true;
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // SubCategoriesComboBox
            // 
            this.SubCategoriesComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.SubCategoriesComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SubCategoriesComboBox.FormattingEnabled = true;
            this.SubCategoriesComboBox.Location = new System.Drawing.Point(324, 16);
            this.SubCategoriesComboBox.Name = "SubCategoriesComboBox";
            this.SubCategoriesComboBox.Size = new System.Drawing.Size(121, 21);
            this.SubCategoriesComboBox.TabIndex = 7;
            this.SubCategoriesComboBox.SelectedIndexChanged += new System.EventHandler(this.SubCategoriesComboBox_SelectedIndexChanged);
            // 
            // StorageAreaComboBox
            // 
            this.StorageAreaComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.StorageAreaComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.StorageAreaComboBox.FormattingEnabled = true;
            this.StorageAreaComboBox.Location = new System.Drawing.Point(90, 40);
            this.StorageAreaComboBox.Name = "StorageAreaComboBox";
            this.StorageAreaComboBox.Size = new System.Drawing.Size(121, 21);
            this.StorageAreaComboBox.TabIndex = 8;
            this.StorageAreaComboBox.SelectedIndexChanged += new System.EventHandler(this.StorageAreaComboBox_SelectedIndexChanged);
            // 
            // CategoriesComboBox
            // 
            this.CategoriesComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CategoriesComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CategoriesComboBox.FormattingEnabled = true;
            this.CategoriesComboBox.Location = new System.Drawing.Point(90, 14);
            this.CategoriesComboBox.Name = "CategoriesComboBox";
            this.CategoriesComboBox.Size = new System.Drawing.Size(121, 21);
            this.CategoriesComboBox.TabIndex = 9;
            this.CategoriesComboBox.SelectedIndexChanged += new System.EventHandler(this.CategoriesComboBox_SelectedIndexChanged);
            // 
            // StorageAreaLabel
            // 
            this.StorageAreaLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.StorageAreaLabel.Location = new System.Drawing.Point(4, 38);
            this.StorageAreaLabel.Name = "StorageAreaLabel";
            this.StorageAreaLabel.Size = new System.Drawing.Size(81, 23);
            this.StorageAreaLabel.TabIndex = 10;
            this.StorageAreaLabel.Text = "Storage Area :";
            this.StorageAreaLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // CategoryLabel
            // 
            this.CategoryLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CategoryLabel.Location = new System.Drawing.Point(15, 12);
            this.CategoryLabel.Name = "CategoryLabel";
            this.CategoryLabel.Size = new System.Drawing.Size(70, 23);
            this.CategoryLabel.TabIndex = 11;
            this.CategoryLabel.Text = "Category :";
            this.CategoryLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // SubCategoryLabel
            // 
            this.SubCategoryLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SubCategoryLabel.Location = new System.Drawing.Point(233, 14);
            this.SubCategoryLabel.Name = "SubCategoryLabel";
            this.SubCategoryLabel.Size = new System.Drawing.Size(85, 23);
            this.SubCategoryLabel.TabIndex = 12;
            this.SubCategoryLabel.Text = "Sub Category :";
            this.SubCategoryLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // FilterGroupBox
            // 
            this.FilterGroupBox.Controls.Add(this.buttonRecipes);
            this.FilterGroupBox.Controls.Add(this.SearchTextBox);
            this.FilterGroupBox.Controls.Add(this.CategoryLabel);
            this.FilterGroupBox.Controls.Add(this.SearchLabel);
            this.FilterGroupBox.Controls.Add(this.SubCategoriesComboBox);
            this.FilterGroupBox.Controls.Add(this.ClearButton);
            this.FilterGroupBox.Controls.Add(this.StorageAreaComboBox);
            this.FilterGroupBox.Controls.Add(this.StorageAreaLabel);
            this.FilterGroupBox.Controls.Add(this.SubCategoryLabel);
            this.FilterGroupBox.Controls.Add(this.CategoriesComboBox);
            this.FilterGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FilterGroupBox.Location = new System.Drawing.Point(11, 412);
            this.FilterGroupBox.Name = "FilterGroupBox";
            this.FilterGroupBox.Size = new System.Drawing.Size(547, 77);
            this.FilterGroupBox.TabIndex = 13;
            this.FilterGroupBox.TabStop = false;
            this.FilterGroupBox.Text = "Filter";
            // 
            // buttonRecipes
            // 
            this.buttonRecipes.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonRecipes.Location = new System.Drawing.Point(453, 12);
            this.buttonRecipes.Name = "buttonRecipes";
            this.buttonRecipes.Size = new System.Drawing.Size(80, 25);
            this.buttonRecipes.TabIndex = 19;
            this.buttonRecipes.Text = "Recipes";
            this.buttonRecipes.UseVisualStyleBackColor = true;
            this.buttonRecipes.Click += new System.EventHandler(this.buttonRecipes_Click);
            // 
            // SearchTextBox
            // 
            this.SearchTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SearchTextBox.Location = new System.Drawing.Point(324, 43);
            this.SearchTextBox.Name = "SearchTextBox";
            this.SearchTextBox.Size = new System.Drawing.Size(121, 20);
            this.SearchTextBox.TabIndex = 17;
            this.SearchTextBox.TextChanged += new System.EventHandler(this.SearchTextBox_TextChanged);
            // 
            // SearchLabel
            // 
            this.SearchLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SearchLabel.Location = new System.Drawing.Point(218, 40);
            this.SearchLabel.Name = "SearchLabel";
            this.SearchLabel.Size = new System.Drawing.Size(104, 18);
            this.SearchLabel.TabIndex = 18;
            this.SearchLabel.Text = "Search by Product :";
            this.SearchLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // ClearButton
            // 
            this.ClearButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ClearButton.Location = new System.Drawing.Point(453, 40);
            this.ClearButton.Name = "ClearButton";
            this.ClearButton.Size = new System.Drawing.Size(80, 25);
            this.ClearButton.TabIndex = 16;
            this.ClearButton.Text = "Clear";
            this.ClearButton.UseVisualStyleBackColor = true;
            this.ClearButton.Click += new System.EventHandler(this.ClearButton_Click);
            // 
            // IssueButton
            // 
            this.IssueButton.Location = new System.Drawing.Point(775, 433);
            this.IssueButton.Name = "IssueButton";
            this.IssueButton.Size = new System.Drawing.Size(80, 25);
            this.IssueButton.TabIndex = 18;
            this.IssueButton.Text = "Issue Stock";
            this.IssueButton.UseVisualStyleBackColor = true;
            this.IssueButton.Click += new System.EventHandler(this.IssueButton_Click);
            // 
            // UsersComboBox
            // 
            this.UsersComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.UsersComboBox.FormattingEnabled = true;
            this.UsersComboBox.Location = new System.Drawing.Point(742, 406);
            this.UsersComboBox.Name = "UsersComboBox";
            this.UsersComboBox.Size = new System.Drawing.Size(113, 21);
            this.UsersComboBox.TabIndex = 19;
            // 
            // UsersLabel
            // 
            this.UsersLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.UsersLabel.Location = new System.Drawing.Point(648, 404);
            this.UsersLabel.Name = "UsersLabel";
            this.UsersLabel.Size = new System.Drawing.Size(88, 23);
            this.UsersLabel.TabIndex = 16;
            this.UsersLabel.Text = "Receiving User :";
            this.UsersLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // reportBtn
            // 
            this.reportBtn.Location = new System.Drawing.Point(564, 463);
            this.reportBtn.Name = "reportBtn";
            this.reportBtn.Size = new System.Drawing.Size(78, 26);
            this.reportBtn.TabIndex = 20;
            this.reportBtn.Text = "Generate";
            this.reportBtn.UseVisualStyleBackColor = true;
            this.reportBtn.Click += new System.EventHandler(this.reportBtn_Click);
            // 
            // ReportsComboBox
            // 
            this.ReportsComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ReportsComboBox.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.ReportsComboBox.FormattingEnabled = true;
            this.ReportsComboBox.Location = new System.Drawing.Point(564, 437);
            this.ReportsComboBox.Name = "ReportsComboBox";
            this.ReportsComboBox.Size = new System.Drawing.Size(91, 21);
            this.ReportsComboBox.Sorted = true;
            this.ReportsComboBox.TabIndex = 34;
            // 
            // labelIssueReports
            // 
            this.labelIssueReports.AutoSize = true;
            this.labelIssueReports.Location = new System.Drawing.Point(564, 414);
            this.labelIssueReports.Name = "labelIssueReports";
            this.labelIssueReports.Size = new System.Drawing.Size(78, 13);
            this.labelIssueReports.TabIndex = 35;
            this.labelIssueReports.Text = "Issue Reports :";
            // 
            // stockIssueProductsControl1
            // 
            this.stockIssueProductsControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.stockIssueProductsControl1.Location = new System.Drawing.Point(11, 2);
            this.stockIssueProductsControl1.Name = "stockIssueProductsControl1";
            this.stockIssueProductsControl1.Size = new System.Drawing.Size(843, 386);
            this.stockIssueProductsControl1.TabIndex = 36;
            // 
            // stockIssueRecipesControl1
            // 
            this.stockIssueRecipesControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.stockIssueRecipesControl1.Location = new System.Drawing.Point(12, 2);
            this.stockIssueRecipesControl1.Name = "stockIssueRecipesControl1";
            this.stockIssueRecipesControl1.Size = new System.Drawing.Size(843, 386);
            this.stockIssueRecipesControl1.TabIndex = 37;
            // 
            // StockIssue
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(866, 501);
            this.Controls.Add(this.labelIssueReports);
            this.Controls.Add(this.ReportsComboBox);
            this.Controls.Add(this.reportBtn);
            this.Controls.Add(this.UsersComboBox);
            this.Controls.Add(this.UsersLabel);
            this.Controls.Add(this.IssueButton);
            this.Controls.Add(this.FilterGroupBox);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.stockIssueProductsControl1);
            this.Controls.Add(this.stockIssueRecipesControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(872, 530);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(564, 501);
            this.Name = "StockIssue";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Issue Stock";
            this.FilterGroupBox.ResumeLayout(false);
            this.FilterGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
