using System.Windows.Forms;
namespace WelroVex
{
    partial class StockIssueProductsControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.StockGridView = new System.Windows.Forms.DataGridView();
            this.hdrStorageAreaName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrCategory = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrSubCategory = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrProduct = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrDescription = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrUnitsAvail = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrMasterMeasurement = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrSmallUnitsAvail = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrSmallMeasurement = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrUnitsIssue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrSmallerUnitsToIssue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrSmallAvailFullFraction = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrStorageAreaID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrCategoryID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrSubCategoryID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.StockGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // StockGridView
            // 
            this.StockGridView.AllowUserToAddRows = false;
            this.StockGridView.AllowUserToResizeRows = false;
            this.StockGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.StockGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.StockGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.hdrStorageAreaName,
            this.hdrCategory,
            this.hdrSubCategory,
            this.hdrProduct,
            this.hdrDescription,
            this.hdrUnitsAvail,
            this.hdrMasterMeasurement,
            this.hdrSmallUnitsAvail,
            this.hdrSmallMeasurement,
            this.hdrUnitsIssue,
            this.hdrSmallerUnitsToIssue,
            this.hdrSmallAvailFullFraction,
            this.hdrStorageAreaID,
            this.hdrCategoryID,
            this.hdrSubCategoryID});
            this.StockGridView.Location = new System.Drawing.Point(0, 0);
            this.StockGridView.Name = "StockGridView";
            this.StockGridView.RowHeadersVisible = false;
            this.StockGridView.Size = new System.Drawing.Size(843, 388);
            this.StockGridView.TabIndex = 18;
            this.StockGridView.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.StockGridView_CellValueChanged);
            this.StockGridView.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.StockGridView_DataError);
            // 
            // hdrStorageAreaName
            // 
            this.hdrStorageAreaName.HeaderText = "Storage Area";
            this.hdrStorageAreaName.Name = "hdrStorageAreaName";
            this.hdrStorageAreaName.ReadOnly = true;
            // 
            // hdrCategory
            // 
            this.hdrCategory.HeaderText = "Category";
            this.hdrCategory.Name = "hdrCategory";
            this.hdrCategory.ReadOnly = true;
            this.hdrCategory.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.hdrCategory.Visible = false;
            this.hdrCategory.Width = 110;
            // 
            // hdrSubCategory
            // 
            this.hdrSubCategory.HeaderText = "Sub Category";
            this.hdrSubCategory.Name = "hdrSubCategory";
            this.hdrSubCategory.ReadOnly = true;
            this.hdrSubCategory.Visible = false;
            this.hdrSubCategory.Width = 110;
            // 
            // hdrProduct
            // 
            this.hdrProduct.HeaderText = "Product";
            this.hdrProduct.Name = "hdrProduct";
            this.hdrProduct.ReadOnly = true;
            this.hdrProduct.Width = 110;
            // 
            // hdrDescription
            // 
            this.hdrDescription.HeaderText = "Description";
            this.hdrDescription.Name = "hdrDescription";
            this.hdrDescription.ReadOnly = true;
            // 
            // hdrUnitsAvail
            // 
            this.hdrUnitsAvail.HeaderText = "Full Master Units Available";
            this.hdrUnitsAvail.Name = "hdrUnitsAvail";
            this.hdrUnitsAvail.ReadOnly = true;
            this.hdrUnitsAvail.Width = 105;
            // 
            // hdrMasterMeasurement
            // 
            this.hdrMasterMeasurement.HeaderText = "Master Measurement";
            this.hdrMasterMeasurement.Name = "hdrMasterMeasurement";
            this.hdrMasterMeasurement.ReadOnly = true;
            this.hdrMasterMeasurement.Width = 105;
            // 
            // hdrSmallUnitsAvail
            // 
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.hdrSmallUnitsAvail.DefaultCellStyle = dataGridViewCellStyle1;
            this.hdrSmallUnitsAvail.HeaderText = "Smaller Units Available (Excludes Full Units)";
            this.hdrSmallUnitsAvail.Name = "hdrSmallUnitsAvail";
            this.hdrSmallUnitsAvail.ReadOnly = true;
            this.hdrSmallUnitsAvail.Width = 105;
            // 
            // hdrSmallMeasurement
            // 
            this.hdrSmallMeasurement.HeaderText = "Small Measurement";
            this.hdrSmallMeasurement.Name = "hdrSmallMeasurement";
            this.hdrSmallMeasurement.ReadOnly = true;
            this.hdrSmallMeasurement.Width = 105;
            // 
            // hdrUnitsIssue
            // 
            this.hdrUnitsIssue.HeaderText = "Full Master Units to Issue";
            this.hdrUnitsIssue.Name = "hdrUnitsIssue";
            this.hdrUnitsIssue.Width = 105;
            // 
            // hdrSmallerUnitsToIssue
            // 
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.hdrSmallerUnitsToIssue.DefaultCellStyle = dataGridViewCellStyle2;
            this.hdrSmallerUnitsToIssue.HeaderText = "Smaller Units (Excludes Full Units) to Issue";
            this.hdrSmallerUnitsToIssue.Name = "hdrSmallerUnitsToIssue";
            this.hdrSmallerUnitsToIssue.Width = 105;
            // 
            // hdrSmallAvailFullFraction
            // 
            this.hdrSmallAvailFullFraction.HeaderText = "";
            this.hdrSmallAvailFullFraction.Name = "hdrSmallAvailFullFraction";
            this.hdrSmallAvailFullFraction.ReadOnly = true;
            this.hdrSmallAvailFullFraction.Visible = false;
            // 
            // hdrStorageAreaID
            // 
            this.hdrStorageAreaID.HeaderText = "StorageAreaID";
            this.hdrStorageAreaID.Name = "hdrStorageAreaID";
            this.hdrStorageAreaID.ReadOnly = true;
            this.hdrStorageAreaID.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.hdrStorageAreaID.Visible = false;
            // 
            // hdrCategoryID
            // 
            this.hdrCategoryID.HeaderText = "CategoryID";
            this.hdrCategoryID.Name = "hdrCategoryID";
            this.hdrCategoryID.ReadOnly = true;
            this.hdrCategoryID.Visible = false;
            // 
            // hdrSubCategoryID
            // 
            this.hdrSubCategoryID.HeaderText = "SubCategoryID";
            this.hdrSubCategoryID.Name = "hdrSubCategoryID";
            this.hdrSubCategoryID.ReadOnly = true;
            this.hdrSubCategoryID.Visible = false;
            // 
            // StockIssueProductsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.StockGridView);
            this.Name = "StockIssueProductsControl";
            this.Size = new System.Drawing.Size(843, 388);
            ((System.ComponentModel.ISupportInitialize)(this.StockGridView)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
        private DataGridView StockGridView;
        private DataGridViewTextBoxColumn hdrStorageAreaName;
        private DataGridViewTextBoxColumn hdrCategory;
        private DataGridViewTextBoxColumn hdrSubCategory;
        private DataGridViewTextBoxColumn hdrProduct;
        private DataGridViewTextBoxColumn hdrDescription;
        private DataGridViewTextBoxColumn hdrUnitsAvail;
        private DataGridViewTextBoxColumn hdrMasterMeasurement;
        private DataGridViewTextBoxColumn hdrSmallUnitsAvail;
        private DataGridViewTextBoxColumn hdrSmallMeasurement;
        private DataGridViewTextBoxColumn hdrUnitsIssue;
        private DataGridViewTextBoxColumn hdrSmallerUnitsToIssue;
        private DataGridViewTextBoxColumn hdrSmallAvailFullFraction;
        private DataGridViewTextBoxColumn hdrStorageAreaID;
        private DataGridViewTextBoxColumn hdrCategoryID;
        private DataGridViewTextBoxColumn hdrSubCategoryID;
    }
}
