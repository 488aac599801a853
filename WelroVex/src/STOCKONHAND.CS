using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using JalvaVel;
using SharedUtils;
using BelraBex;  /*  to deal with the WCF  */  

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
	public partial class StockOnHand : JalvaVel.FormTemplate
	{
        #region MEMBERS

        private decimal mTotalCostValue = 0;
        private System.Windows.Forms.ListView StockListView;
        private System.Windows.Forms.ColumnHeader hdrStorageArea;
        private System.Windows.Forms.ColumnHeader hdrProduct;
        private System.Windows.Forms.ColumnHeader hdrUnitsAvail;
        private System.Windows.Forms.ColumnHeader hdrAvgPrice;
        private System.Windows.Forms.ColumnHeader hdrValue;
        private System.Windows.Forms.Button CloseButton;
        private System.Windows.Forms.ComboBox SubCategoriesComboBox;
        private System.Windows.Forms.ComboBox StorageAreaComboBox;
        private System.Windows.Forms.ComboBox CategoriesComboBox;
        private System.Windows.Forms.Label StorageAreaLabel;
        private System.Windows.Forms.Label CategoryLabel;
        private System.Windows.Forms.Label SubCategoryLabel;
        private System.Windows.Forms.GroupBox FilterGroupBox;
        private System.Windows.Forms.Label TotalValueLabel;
        private System.Windows.Forms.TextBox SearchTextBox;
        private System.Windows.Forms.Label SearchLabel;
        private System.Windows.Forms.ColumnHeader hdrPortion;
        private System.Windows.Forms.Button ShowBulkProductsButton;
        private System.Windows.Forms.Button ClearFilterButton;
        private System.Windows.Forms.Button SearchButton;
        private System.Windows.Forms.Button PrintStockOnHandButton;
        private System.ComponentModel.IContainer components;
        private ColumnHeader hdrSmallUnitsAvail;
        private CheckBox checkBoxShowCost;
        private bool mAllow = true;
        private ColumnHeader hdrDescription;

        #endregion region MEMBERS


        #region CONSTRUCTORS

		public StockOnHand()
		{
			//
			// Required for the designer.
			//
			InitializeComponent();
            loadData();
            loadComboBoxes();
		}

        #endregion CONSTRUCTORS


        #region METHODS

        /// <summary>
        /// Finds the value for a given stock item, relative to its product measurement type. 
        /// For fixed and portion products the balance is divided by the sales quantity,
        /// or for bulk products by a thousand (or a million), before it is multiplied by the average price.
        /// </summary>
        public decimal getValue(SdhProduct pProduct, int pStorageAreaID, decimal pAvgPrice, decimal pBalance)
        {
            decimal lValue;
            Enums.MeasurementTypes lMeasurementType;

            lMeasurementType = SdlCache.GetProductMeasurementType(pProduct.ProductID);

            switch (lMeasurementType)
            {
                case Enums.MeasurementTypes.Fixed:
                case Enums.MeasurementTypes.Portion:

                    if (SdlCache.GetProduct(pProduct.ProductID).IsBulkProduct == false)
                        pBalance /= SdlCache.GetProduct(pProduct.ProductID).SalesQuantity;
                    else
                        pBalance /= SdlCache.GetProduct(pProduct.ProductID).MeasurementTypeID == (int)BelraBex.Enums.MeasurementTypes.Volume ? 1000.0m : 1000000.0m;
                    break;

                case Enums.MeasurementTypes.Bulk:
                default:
                    break;
            }

            lValue = pAvgPrice * pBalance;
            return lValue;
        } // getValue

		private void CloseButton_Click(object sender, System.EventArgs e)
		{
			Close();
		}

        private void loadComboBoxes()
        {
            this.mAllow = false;

            SdlCache.ComboStruct cmboStruct = new SdlCache.ComboStruct();

            StorageAreaComboBox.BeginUpdate();
            StorageAreaComboBox.Items.Clear();
            cmboStruct.mDesc = "< ALL >";
            cmboStruct.mID = (int)-1;
            StorageAreaComboBox.Items.Add(cmboStruct);
            foreach (StorageArea lStorageArea in SdlCache.StorageAreas)
            {
                if (lStorageArea.IsActive)
                {
                    cmboStruct.mDesc = lStorageArea.Name;
                    cmboStruct.mID = lStorageArea.AreaID;
                    StorageAreaComboBox.Items.Add(cmboStruct);
                }
            } // foreach
            StorageAreaComboBox.Sorted = true;
            StorageAreaComboBox.EndUpdate();
            StorageAreaComboBox.Text = "< ALL >";

            CategoriesComboBox.BeginUpdate();
            CategoriesComboBox.Items.Clear();
            cmboStruct.mDesc = "< ALL >";
            cmboStruct.mID = (int)-1;
            CategoriesComboBox.Items.Add(cmboStruct);
            foreach (SdhProductType lProductType in SdlCache.ProductTypes)
            {
                if (lProductType.IsActive && 
                    lProductType.ProductTypeType == Enums.ProductTypeTypes.Category &&
                    lProductType.ProductTypeID >= 1000)
                {
                    cmboStruct.mDesc = lProductType.Name;
                    cmboStruct.mID = lProductType.ProductTypeID;
                    CategoriesComboBox.Items.Add(cmboStruct);
                }
            } // foreach
            CategoriesComboBox.Sorted = true;
            CategoriesComboBox.EndUpdate();
            CategoriesComboBox.Text = "< ALL >";

            SubCategoriesComboBox.BeginUpdate();
            SubCategoriesComboBox.Items.Clear();
            cmboStruct.mDesc = "< ALL >";
            cmboStruct.mID = (int)-1;
            SubCategoriesComboBox.Items.Add(cmboStruct);
            foreach (SubCategory lSubCategory in SdlCache.SubCategories)
            {
                if (CategoriesComboBox.SelectedIndex < 1)
                    break;

                if (lSubCategory.IsActive &&
                    SdlCache.GetProductTypesType(lSubCategory.ProductTypeID) == Enums.ProductTypeTypes.Category)
                {
                    cmboStruct.mDesc = lSubCategory.Name;
                    cmboStruct.mID = lSubCategory.SubCategoryID;
                    SubCategoriesComboBox.Items.Add(cmboStruct);
                }
            } // foreach
            SubCategoriesComboBox.Sorted = true;
            SubCategoriesComboBox.EndUpdate();
            SubCategoriesComboBox.Text = "< ALL >";

            this.mAllow = true;
        } // loadComboBoxes

        private void StockListView_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
        {
            SharedUtils.FennolioListViewSorterClass.dataType lListViewSorterDataType;
            lListViewSorterDataType = SharedUtils.FennolioListViewSorterClass.dataType.StringData;
            if (e.Column == 4 || e.Column == 5)
                lListViewSorterDataType = SharedUtils.FennolioListViewSorterClass.dataType.IntegerData;
            if (e.Column == 3)
                lListViewSorterDataType = SharedUtils.FennolioListViewSorterClass.dataType.DecimalData;

            SharedUtils.FennolioListViewSorterClass.SortListView(sender, e.Column, lListViewSorterDataType);
        } // StockListView_ColumnClick

        private void ShowBulkProductsCheckBox_CheckedChanged(
            Object sender, 
            System.EventArgs e)
        {
            loadData();
        } // ShowBulkProductsCheckBox_CheckedChanged

        private void ShowBulkProductsButton_Click(object sender, EventArgs e)
        {
            if (ShowBulkProductsButton.Text == "Show Bulk Products")
                ShowBulkProductsButton.Text = "Show Other Products";
            else
                ShowBulkProductsButton.Text = "Show Bulk Products";

            loadData();
        } // ShowBulkProductsButton_Click

        private void ClearFilterButton_Click(object sender, EventArgs e)
        {
            this.mAllow = false;
            CategoriesComboBox.SelectedIndex = 0;
            SubCategoriesComboBox.SelectedIndex = 0;
            SearchTextBox.Text = "";
            StorageAreaComboBox.SelectedIndex = 0;
            this.mAllow = true;

            loadData();
        }

        private void SubCategoriesComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.mAllow)
                loadData();
        }

        private void StorageAreaComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.mAllow)
                loadData();
        }

        private void SearchButton_Click(object sender, EventArgs e)
        {
            if (this.mAllow)
                loadData();
        }

        private void checkBoxShowCost_CheckedChanged(object sender, EventArgs e)
        {
            loadData();
        }

        #endregion METHODS

        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            this.StockListView = new System.Windows.Forms.ListView();
            this.hdrStorageArea = new System.Windows.Forms.ColumnHeader();
            this.hdrProduct = new System.Windows.Forms.ColumnHeader();
            this.hdrDescription = new System.Windows.Forms.ColumnHeader();
            this.hdrUnitsAvail = new System.Windows.Forms.ColumnHeader();
            this.hdrSmallUnitsAvail = new System.Windows.Forms.ColumnHeader();
            this.hdrPortion = new System.Windows.Forms.ColumnHeader();
            this.hdrValue = new System.Windows.Forms.ColumnHeader();
            this.hdrAvgPrice = new System.Windows.Forms.ColumnHeader();
            this.CloseButton = new System.Windows.Forms.Button();
            this.SubCategoriesComboBox = new System.Windows.Forms.ComboBox();
            this.StorageAreaComboBox = new System.Windows.Forms.ComboBox();
            this.CategoriesComboBox = new System.Windows.Forms.ComboBox();
            this.StorageAreaLabel = new System.Windows.Forms.Label();
            this.CategoryLabel = new System.Windows.Forms.Label();
            this.SubCategoryLabel = new System.Windows.Forms.Label();
            this.FilterGroupBox = new System.Windows.Forms.GroupBox();
            this.SearchButton = new System.Windows.Forms.Button();
            this.ClearFilterButton = new System.Windows.Forms.Button();
            this.SearchTextBox = new System.Windows.Forms.TextBox();
            this.SearchLabel = new System.Windows.Forms.Label();
            this.TotalValueLabel = new System.Windows.Forms.Label();
            this.ShowBulkProductsButton = new System.Windows.Forms.Button();
            this.PrintStockOnHandButton = new System.Windows.Forms.Button();
            this.checkBoxShowCost = new System.Windows.Forms.CheckBox();
            this.FilterGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // StockListView
            // 
            this.StockListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.hdrStorageArea,
            this.hdrProduct,
            this.hdrDescription,
            this.hdrUnitsAvail,
            this.hdrSmallUnitsAvail,
            this.hdrPortion,
            this.hdrValue,
            this.hdrAvgPrice});
            this.StockListView.FullRowSelect = true;
            this.StockListView.GridLines = true;
            this.StockListView.Location = new System.Drawing.Point(12, 12);
            this.StockListView.MaximumSize = new System.Drawing.Size(879, 376);
            this.StockListView.MultiSelect = false;
            this.StockListView.Name = "StockListView";
            this.StockListView.Size = new System.Drawing.Size(879, 376);
            this.StockListView.TabIndex = 3;
            this.StockListView.UseCompatibleStateImageBehavior = false;
            this.StockListView.View = System.Windows.Forms.View.Details;
            this.StockListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.StockListView_ColumnClick);
            // 
            // hdrStorageArea
            // 
            this.hdrStorageArea.Text = "Storage Area";
            this.hdrStorageArea.Width = 120;
            // 
            // hdrProduct
            // 
            this.hdrProduct.Text = "Product";
            this.hdrProduct.Width = 150;
            // 
            // hdrDescription
            // 
            this.hdrDescription.Text = "Description";
            this.hdrDescription.Width = 150;
            // 
            // hdrUnitsAvail
            // 
            this.hdrUnitsAvail.Text = "Full Master Units";
            this.hdrUnitsAvail.Width = 120;
            // 
            // hdrSmallUnitsAvail
            // 
            this.hdrSmallUnitsAvail.Text = "Smaller Units (Excludes Full Units)";
            this.hdrSmallUnitsAvail.Width = 120;
            // 
            // hdrPortion
            // 
            this.hdrPortion.Text = "Total Smaller Units (Smaller + Full)";
            this.hdrPortion.Width = 120;
            // 
            // hdrValue
            // 
            this.hdrValue.Text = "Total Value (Excl)";
            this.hdrValue.Width = 110;
            // 
            // hdrAvgPrice
            // 
            this.hdrAvgPrice.Text = "Average Cost (Excl)";
            this.hdrAvgPrice.Width = 110;
            // 
            // CloseButton
            // 
            this.CloseButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CloseButton.Location = new System.Drawing.Point(811, 467);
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
            this.SubCategoriesComboBox.Location = new System.Drawing.Point(116, 70);
            this.SubCategoriesComboBox.Name = "SubCategoriesComboBox";
            this.SubCategoriesComboBox.Size = new System.Drawing.Size(137, 21);
            this.SubCategoriesComboBox.TabIndex = 7;
            this.SubCategoriesComboBox.SelectedIndexChanged += new System.EventHandler(this.SubCategoriesComboBox_SelectedIndexChanged);
            // 
            // StorageAreaComboBox
            // 
            this.StorageAreaComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.StorageAreaComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.StorageAreaComboBox.FormattingEnabled = true;
            this.StorageAreaComboBox.Location = new System.Drawing.Point(116, 16);
            this.StorageAreaComboBox.Name = "StorageAreaComboBox";
            this.StorageAreaComboBox.Size = new System.Drawing.Size(137, 21);
            this.StorageAreaComboBox.TabIndex = 8;
            this.StorageAreaComboBox.SelectedIndexChanged += new System.EventHandler(this.StorageAreaComboBox_SelectedIndexChanged);
            // 
            // CategoriesComboBox
            // 
            this.CategoriesComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CategoriesComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CategoriesComboBox.FormattingEnabled = true;
            this.CategoriesComboBox.Location = new System.Drawing.Point(116, 43);
            this.CategoriesComboBox.Name = "CategoriesComboBox";
            this.CategoriesComboBox.Size = new System.Drawing.Size(137, 21);
            this.CategoriesComboBox.TabIndex = 9;
            this.CategoriesComboBox.SelectedIndexChanged += new System.EventHandler(this.CategoriesComboBox_SelectedIndexChanged);
            // 
            // StorageAreaLabel
            // 
            this.StorageAreaLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.StorageAreaLabel.Location = new System.Drawing.Point(31, 14);
            this.StorageAreaLabel.Name = "StorageAreaLabel";
            this.StorageAreaLabel.Size = new System.Drawing.Size(81, 23);
            this.StorageAreaLabel.TabIndex = 10;
            this.StorageAreaLabel.Text = "Storage Area :";
            this.StorageAreaLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // CategoryLabel
            // 
            this.CategoryLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CategoryLabel.Location = new System.Drawing.Point(34, 41);
            this.CategoryLabel.Name = "CategoryLabel";
            this.CategoryLabel.Size = new System.Drawing.Size(78, 23);
            this.CategoryLabel.TabIndex = 11;
            this.CategoryLabel.Text = "Category :";
            this.CategoryLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // SubCategoryLabel
            // 
            this.SubCategoryLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SubCategoryLabel.Location = new System.Drawing.Point(25, 67);
            this.SubCategoryLabel.Name = "SubCategoryLabel";
            this.SubCategoryLabel.Size = new System.Drawing.Size(85, 23);
            this.SubCategoryLabel.TabIndex = 12;
            this.SubCategoryLabel.Text = "Sub Category :";
            this.SubCategoryLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // FilterGroupBox
            // 
            this.FilterGroupBox.Controls.Add(this.SearchButton);
            this.FilterGroupBox.Controls.Add(this.ClearFilterButton);
            this.FilterGroupBox.Controls.Add(this.SubCategoriesComboBox);
            this.FilterGroupBox.Controls.Add(this.StorageAreaComboBox);
            this.FilterGroupBox.Controls.Add(this.StorageAreaLabel);
            this.FilterGroupBox.Controls.Add(this.SubCategoryLabel);
            this.FilterGroupBox.Controls.Add(this.SearchTextBox);
            this.FilterGroupBox.Controls.Add(this.CategoriesComboBox);
            this.FilterGroupBox.Controls.Add(this.SearchLabel);
            this.FilterGroupBox.Controls.Add(this.CategoryLabel);
            this.FilterGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FilterGroupBox.Location = new System.Drawing.Point(12, 394);
            this.FilterGroupBox.Name = "FilterGroupBox";
            this.FilterGroupBox.Size = new System.Drawing.Size(497, 98);
            this.FilterGroupBox.TabIndex = 13;
            this.FilterGroupBox.TabStop = false;
            this.FilterGroupBox.Text = "Filter";
            // 
            // SearchButton
            // 
            this.SearchButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SearchButton.Location = new System.Drawing.Point(407, 40);
            this.SearchButton.Name = "SearchButton";
            this.SearchButton.Size = new System.Drawing.Size(80, 25);
            this.SearchButton.TabIndex = 20;
            this.SearchButton.Text = "Search";
            this.SearchButton.UseVisualStyleBackColor = true;
            this.SearchButton.Click += new System.EventHandler(this.SearchButton_Click);
            // 
            // ClearFilterButton
            // 
            this.ClearFilterButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ClearFilterButton.Location = new System.Drawing.Point(407, 67);
            this.ClearFilterButton.Name = "ClearFilterButton";
            this.ClearFilterButton.Size = new System.Drawing.Size(80, 25);
            this.ClearFilterButton.TabIndex = 19;
            this.ClearFilterButton.Text = "Clear Filter";
            this.ClearFilterButton.UseVisualStyleBackColor = true;
            this.ClearFilterButton.Click += new System.EventHandler(this.ClearFilterButton_Click);
            // 
            // SearchTextBox
            // 
            this.SearchTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SearchTextBox.Location = new System.Drawing.Point(350, 16);
            this.SearchTextBox.Name = "SearchTextBox";
            this.SearchTextBox.Size = new System.Drawing.Size(137, 20);
            this.SearchTextBox.TabIndex = 16;
            // 
            // SearchLabel
            // 
            this.SearchLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SearchLabel.Location = new System.Drawing.Point(259, 14);
            this.SearchLabel.Name = "SearchLabel";
            this.SearchLabel.Size = new System.Drawing.Size(96, 18);
            this.SearchLabel.TabIndex = 16;
            this.SearchLabel.Text = "Search Product :";
            this.SearchLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // TotalValueLabel
            // 
            this.TotalValueLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TotalValueLabel.Location = new System.Drawing.Point(694, 394);
            this.TotalValueLabel.Name = "TotalValueLabel";
            this.TotalValueLabel.Size = new System.Drawing.Size(197, 23);
            this.TotalValueLabel.TabIndex = 14;
            this.TotalValueLabel.Text = "label1";
            this.TotalValueLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ShowBulkProductsButton
            // 
            this.ShowBulkProductsButton.Location = new System.Drawing.Point(515, 438);
            this.ShowBulkProductsButton.Name = "ShowBulkProductsButton";
            this.ShowBulkProductsButton.Size = new System.Drawing.Size(127, 25);
            this.ShowBulkProductsButton.TabIndex = 18;
            this.ShowBulkProductsButton.Text = "Show Bulk Products";
            this.ShowBulkProductsButton.UseVisualStyleBackColor = true;
            this.ShowBulkProductsButton.Click += new System.EventHandler(this.ShowBulkProductsButton_Click);
            // 
            // PrintStockOnHandButton
            // 
            this.PrintStockOnHandButton.Location = new System.Drawing.Point(515, 469);
            this.PrintStockOnHandButton.Name = "PrintStockOnHandButton";
            this.PrintStockOnHandButton.Size = new System.Drawing.Size(127, 23);
            this.PrintStockOnHandButton.TabIndex = 19;
            this.PrintStockOnHandButton.Text = "Generate Report";
            this.PrintStockOnHandButton.UseVisualStyleBackColor = true;
            this.PrintStockOnHandButton.Click += new System.EventHandler(this.PrintStockOnHandButton_Click);
            // 
            // checkBoxShowCost
            // 
            this.checkBoxShowCost.AutoSize = true;
            this.checkBoxShowCost.Location = new System.Drawing.Point(779, 420);
            this.checkBoxShowCost.Name = "checkBoxShowCost";
            this.checkBoxShowCost.Size = new System.Drawing.Size(112, 17);
            this.checkBoxShowCost.TabIndex = 20;
            this.checkBoxShowCost.Text = "Show Cost Values";
            this.checkBoxShowCost.UseVisualStyleBackColor = true;
            this.checkBoxShowCost.CheckedChanged += new System.EventHandler(this.checkBoxShowCost_CheckedChanged);
            // 
            // StockOnHand
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(923, 524);
            this.Controls.Add(this.checkBoxShowCost);
            this.Controls.Add(this.PrintStockOnHandButton);
            this.Controls.Add(this.ShowBulkProductsButton);
            this.Controls.Add(this.FilterGroupBox);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.TotalValueLabel);
            this.Controls.Add(this.StockListView);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "StockOnHand";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Stock On Hand";
            this.FilterGroupBox.ResumeLayout(false);
            this.FilterGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
