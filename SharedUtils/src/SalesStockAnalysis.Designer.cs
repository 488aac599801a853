namespace SharedUtils
{
    partial class SalesStockAnalysis
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.ReportNameGroupBox = new System.Windows.Forms.GroupBox();
            this.ReportNameLabel = new System.Windows.Forms.Label();
            this.groupBoxStorageAreas = new System.Windows.Forms.GroupBox();
            this.StorageAreasComboBox = new System.Windows.Forms.ComboBox();
            this.buttonGenerate = new System.Windows.Forms.Button();
            this.CloseButton = new System.Windows.Forms.Button();
            this.groupBoxStockCloseRange = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.comboBoxToStockClose = new System.Windows.Forms.ComboBox();
            this.comboBoxFromStockClose = new System.Windows.Forms.ComboBox();
            this.checkBoxExcludeNonStock = new System.Windows.Forms.CheckBox();
            this.checkBoxIncludePurchaseDetails = new System.Windows.Forms.CheckBox();
            this.groupBoxIncludeDetails = new System.Windows.Forms.GroupBox();
            this.checkBoxIncludeStockLoss = new System.Windows.Forms.CheckBox();
            this.checkBoxIncludeIssuedStockDetails = new System.Windows.Forms.CheckBox();
            this.checkBoxIncludeSalesDetails = new System.Windows.Forms.CheckBox();
            this.checkBoxIncludeTransferedStockDetails = new System.Windows.Forms.CheckBox();
            this.checkBoxGroupBySubCategory = new System.Windows.Forms.CheckBox();
            this.checkBoxDisplayNonMovement = new System.Windows.Forms.CheckBox();
            this.groupBoxProducts = new System.Windows.Forms.GroupBox();
            this.ProductsComboBox = new System.Windows.Forms.ComboBox();
            this.ReportNameGroupBox.SuspendLayout();
            this.groupBoxStorageAreas.SuspendLayout();
            this.groupBoxStockCloseRange.SuspendLayout();
            this.groupBoxIncludeDetails.SuspendLayout();
            this.groupBoxProducts.SuspendLayout();
            this.SuspendLayout();
            // 
            // ReportNameGroupBox
            // 
            this.ReportNameGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ReportNameGroupBox.Controls.Add(this.ReportNameLabel);
            this.ReportNameGroupBox.Location = new System.Drawing.Point(12, 12);
            this.ReportNameGroupBox.Name = "ReportNameGroupBox";
            this.ReportNameGroupBox.Size = new System.Drawing.Size(351, 60);
            this.ReportNameGroupBox.TabIndex = 36;
            this.ReportNameGroupBox.TabStop = false;
            // 
            // ReportNameLabel
            // 
            this.ReportNameLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ReportNameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.ReportNameLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ReportNameLabel.Location = new System.Drawing.Point(5, 15);
            this.ReportNameLabel.Name = "ReportNameLabel";
            this.ReportNameLabel.Size = new System.Drawing.Size(340, 40);
            this.ReportNameLabel.TabIndex = 21;
            this.ReportNameLabel.Text = "Report Name";
            this.ReportNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // groupBoxStorageAreas
            // 
            this.groupBoxStorageAreas.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxStorageAreas.Controls.Add(this.StorageAreasComboBox);
            this.groupBoxStorageAreas.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBoxStorageAreas.Location = new System.Drawing.Point(12, 176);
            this.groupBoxStorageAreas.Name = "groupBoxStorageAreas";
            this.groupBoxStorageAreas.Size = new System.Drawing.Size(351, 53);
            this.groupBoxStorageAreas.TabIndex = 45;
            this.groupBoxStorageAreas.TabStop = false;
            this.groupBoxStorageAreas.Text = "Group Box";
            // 
            // StorageAreasComboBox
            // 
            this.StorageAreasComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.StorageAreasComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.StorageAreasComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.StorageAreasComboBox.FormattingEnabled = true;
            this.StorageAreasComboBox.Location = new System.Drawing.Point(81, 19);
            this.StorageAreasComboBox.Name = "StorageAreasComboBox";
            this.StorageAreasComboBox.Size = new System.Drawing.Size(188, 21);
            this.StorageAreasComboBox.TabIndex = 47;
            // 
            // buttonGenerate
            // 
            this.buttonGenerate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonGenerate.Location = new System.Drawing.Point(12, 418);
            this.buttonGenerate.Name = "buttonGenerate";
            this.buttonGenerate.Size = new System.Drawing.Size(75, 25);
            this.buttonGenerate.TabIndex = 46;
            this.buttonGenerate.Text = "Generate";
            this.buttonGenerate.UseVisualStyleBackColor = true;
            this.buttonGenerate.Click += new System.EventHandler(this.buttonGenerate_Click);
            // 
            // CloseButton
            // 
            this.CloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.CloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CloseButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.CloseButton.Location = new System.Drawing.Point(291, 418);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(80, 25);
            this.CloseButton.TabIndex = 47;
            this.CloseButton.Text = "Close";
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // groupBoxStockCloseRange
            // 
            this.groupBoxStockCloseRange.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxStockCloseRange.Controls.Add(this.label2);
            this.groupBoxStockCloseRange.Controls.Add(this.label1);
            this.groupBoxStockCloseRange.Controls.Add(this.comboBoxToStockClose);
            this.groupBoxStockCloseRange.Controls.Add(this.comboBoxFromStockClose);
            this.groupBoxStockCloseRange.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBoxStockCloseRange.Location = new System.Drawing.Point(12, 81);
            this.groupBoxStockCloseRange.Name = "groupBoxStockCloseRange";
            this.groupBoxStockCloseRange.Size = new System.Drawing.Size(351, 89);
            this.groupBoxStockCloseRange.TabIndex = 48;
            this.groupBoxStockCloseRange.TabStop = false;
            this.groupBoxStockCloseRange.Text = "Stock Closes";
            this.groupBoxStockCloseRange.Visible = false;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(5, 53);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(102, 13);
            this.label2.TabIndex = 50;
            this.label2.Text = "To Stock Close :";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 26);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(83, 13);
            this.label1.TabIndex = 49;
            this.label1.Text = "Stock Close :";
            // 
            // comboBoxToStockClose
            // 
            this.comboBoxToStockClose.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxToStockClose.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.comboBoxToStockClose.FormattingEnabled = true;
            this.comboBoxToStockClose.Location = new System.Drawing.Point(109, 50);
            this.comboBoxToStockClose.Name = "comboBoxToStockClose";
            this.comboBoxToStockClose.Size = new System.Drawing.Size(193, 21);
            this.comboBoxToStockClose.TabIndex = 48;
            // 
            // comboBoxFromStockClose
            // 
            this.comboBoxFromStockClose.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxFromStockClose.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.comboBoxFromStockClose.FormattingEnabled = true;
            this.comboBoxFromStockClose.Location = new System.Drawing.Point(109, 23);
            this.comboBoxFromStockClose.Name = "comboBoxFromStockClose";
            this.comboBoxFromStockClose.Size = new System.Drawing.Size(193, 21);
            this.comboBoxFromStockClose.TabIndex = 47;
            // 
            // checkBoxExcludeNonStock
            // 
            this.checkBoxExcludeNonStock.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBoxExcludeNonStock.AutoSize = true;
            this.checkBoxExcludeNonStock.Location = new System.Drawing.Point(12, 372);
            this.checkBoxExcludeNonStock.Name = "checkBoxExcludeNonStock";
            this.checkBoxExcludeNonStock.Size = new System.Drawing.Size(163, 17);
            this.checkBoxExcludeNonStock.TabIndex = 49;
            this.checkBoxExcludeNonStock.Text = "Exclude Non-Stock Products";
            this.checkBoxExcludeNonStock.UseVisualStyleBackColor = true;
            this.checkBoxExcludeNonStock.CheckedChanged += new System.EventHandler(this.checkBoxExcludeNonStock_CheckedChanged);
            // 
            // checkBoxIncludePurchaseDetails
            // 
            this.checkBoxIncludePurchaseDetails.AutoSize = true;
            this.checkBoxIncludePurchaseDetails.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBoxIncludePurchaseDetails.Location = new System.Drawing.Point(6, 19);
            this.checkBoxIncludePurchaseDetails.Name = "checkBoxIncludePurchaseDetails";
            this.checkBoxIncludePurchaseDetails.Size = new System.Drawing.Size(76, 17);
            this.checkBoxIncludePurchaseDetails.TabIndex = 50;
            this.checkBoxIncludePurchaseDetails.Text = "Purchases";
            this.checkBoxIncludePurchaseDetails.UseVisualStyleBackColor = true;
            // 
            // groupBoxIncludeDetails
            // 
            this.groupBoxIncludeDetails.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxIncludeDetails.Controls.Add(this.checkBoxIncludeStockLoss);
            this.groupBoxIncludeDetails.Controls.Add(this.checkBoxIncludeIssuedStockDetails);
            this.groupBoxIncludeDetails.Controls.Add(this.checkBoxIncludeSalesDetails);
            this.groupBoxIncludeDetails.Controls.Add(this.checkBoxIncludePurchaseDetails);
            this.groupBoxIncludeDetails.Controls.Add(this.checkBoxIncludeTransferedStockDetails);
            this.groupBoxIncludeDetails.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBoxIncludeDetails.Location = new System.Drawing.Point(12, 294);
            this.groupBoxIncludeDetails.Name = "groupBoxIncludeDetails";
            this.groupBoxIncludeDetails.Size = new System.Drawing.Size(351, 69);
            this.groupBoxIncludeDetails.TabIndex = 51;
            this.groupBoxIncludeDetails.TabStop = false;
            this.groupBoxIncludeDetails.Text = "Include Details of";
            // 
            // checkBoxIncludeStockLoss
            // 
            this.checkBoxIncludeStockLoss.AutoSize = true;
            this.checkBoxIncludeStockLoss.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBoxIncludeStockLoss.Location = new System.Drawing.Point(6, 42);
            this.checkBoxIncludeStockLoss.Name = "checkBoxIncludeStockLoss";
            this.checkBoxIncludeStockLoss.Size = new System.Drawing.Size(79, 17);
            this.checkBoxIncludeStockLoss.TabIndex = 54;
            this.checkBoxIncludeStockLoss.Text = "Stock Loss";
            this.checkBoxIncludeStockLoss.UseVisualStyleBackColor = true;
            // 
            // checkBoxIncludeIssuedStockDetails
            // 
            this.checkBoxIncludeIssuedStockDetails.AutoSize = true;
            this.checkBoxIncludeIssuedStockDetails.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBoxIncludeIssuedStockDetails.Location = new System.Drawing.Point(146, 19);
            this.checkBoxIncludeIssuedStockDetails.Name = "checkBoxIncludeIssuedStockDetails";
            this.checkBoxIncludeIssuedStockDetails.Size = new System.Drawing.Size(88, 17);
            this.checkBoxIncludeIssuedStockDetails.TabIndex = 52;
            this.checkBoxIncludeIssuedStockDetails.Text = "Issued Stock";
            this.checkBoxIncludeIssuedStockDetails.UseVisualStyleBackColor = true;
            // 
            // checkBoxIncludeSalesDetails
            // 
            this.checkBoxIncludeSalesDetails.AutoSize = true;
            this.checkBoxIncludeSalesDetails.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBoxIncludeSalesDetails.Location = new System.Drawing.Point(88, 19);
            this.checkBoxIncludeSalesDetails.Name = "checkBoxIncludeSalesDetails";
            this.checkBoxIncludeSalesDetails.Size = new System.Drawing.Size(52, 17);
            this.checkBoxIncludeSalesDetails.TabIndex = 51;
            this.checkBoxIncludeSalesDetails.Text = "Sales";
            this.checkBoxIncludeSalesDetails.UseVisualStyleBackColor = true;
            // 
            // checkBoxIncludeTransferedStockDetails
            // 
            this.checkBoxIncludeTransferedStockDetails.AutoSize = true;
            this.checkBoxIncludeTransferedStockDetails.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBoxIncludeTransferedStockDetails.Location = new System.Drawing.Point(235, 19);
            this.checkBoxIncludeTransferedStockDetails.Name = "checkBoxIncludeTransferedStockDetails";
            this.checkBoxIncludeTransferedStockDetails.Size = new System.Drawing.Size(111, 17);
            this.checkBoxIncludeTransferedStockDetails.TabIndex = 53;
            this.checkBoxIncludeTransferedStockDetails.Text = "Transferred Stock";
            this.checkBoxIncludeTransferedStockDetails.UseVisualStyleBackColor = true;
            // 
            // checkBoxGroupBySubCategory
            // 
            this.checkBoxGroupBySubCategory.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBoxGroupBySubCategory.AutoSize = true;
            this.checkBoxGroupBySubCategory.Location = new System.Drawing.Point(12, 395);
            this.checkBoxGroupBySubCategory.Name = "checkBoxGroupBySubCategory";
            this.checkBoxGroupBySubCategory.Size = new System.Drawing.Size(137, 17);
            this.checkBoxGroupBySubCategory.TabIndex = 52;
            this.checkBoxGroupBySubCategory.Text = "Group By Sub-Category";
            this.checkBoxGroupBySubCategory.UseVisualStyleBackColor = true;
            // 
            // checkBoxDisplayNonMovement
            // 
            this.checkBoxDisplayNonMovement.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBoxDisplayNonMovement.AutoSize = true;
            this.checkBoxDisplayNonMovement.Location = new System.Drawing.Point(12, 395);
            this.checkBoxDisplayNonMovement.Name = "checkBoxDisplayNonMovement";
            this.checkBoxDisplayNonMovement.Size = new System.Drawing.Size(181, 17);
            this.checkBoxDisplayNonMovement.TabIndex = 53;
            this.checkBoxDisplayNonMovement.Text = "Display Non-Movement Products";
            this.checkBoxDisplayNonMovement.UseVisualStyleBackColor = true;
            // 
            // groupBoxProducts
            // 
            this.groupBoxProducts.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxProducts.Controls.Add(this.ProductsComboBox);
            this.groupBoxProducts.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBoxProducts.Location = new System.Drawing.Point(12, 235);
            this.groupBoxProducts.Name = "groupBoxProducts";
            this.groupBoxProducts.Size = new System.Drawing.Size(351, 53);
            this.groupBoxProducts.TabIndex = 48;
            this.groupBoxProducts.TabStop = false;
            this.groupBoxProducts.Text = "Product";
            // 
            // ProductsComboBox
            // 
            this.ProductsComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ProductsComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ProductsComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ProductsComboBox.FormattingEnabled = true;
            this.ProductsComboBox.Location = new System.Drawing.Point(81, 19);
            this.ProductsComboBox.Name = "ProductsComboBox";
            this.ProductsComboBox.Size = new System.Drawing.Size(188, 21);
            this.ProductsComboBox.TabIndex = 47;
            // 
            // SalesStockAnalysis
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(383, 464);
            this.Controls.Add(this.groupBoxProducts);
            this.Controls.Add(this.checkBoxGroupBySubCategory);
            this.Controls.Add(this.groupBoxIncludeDetails);
            this.Controls.Add(this.checkBoxExcludeNonStock);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.buttonGenerate);
            this.Controls.Add(this.groupBoxStorageAreas);
            this.Controls.Add(this.ReportNameGroupBox);
            this.Controls.Add(this.checkBoxDisplayNonMovement);
            this.Controls.Add(this.groupBoxStockCloseRange);
            this.MaximumSize = new System.Drawing.Size(391, 495);
            this.MinimumSize = new System.Drawing.Size(391, 252);
            this.Name = "SalesStockAnalysis";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Sales and Stock Analysis";
            this.Load += new System.EventHandler(this.SalesStockAnalysis_Load);
            this.ReportNameGroupBox.ResumeLayout(false);
            this.groupBoxStorageAreas.ResumeLayout(false);
            this.groupBoxStockCloseRange.ResumeLayout(false);
            this.groupBoxStockCloseRange.PerformLayout();
            this.groupBoxIncludeDetails.ResumeLayout(false);
            this.groupBoxIncludeDetails.PerformLayout();
            this.groupBoxProducts.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.GroupBox ReportNameGroupBox;
        private System.Windows.Forms.Label ReportNameLabel;
        private System.Windows.Forms.GroupBox groupBoxStorageAreas;
        private System.Windows.Forms.ComboBox StorageAreasComboBox;
        private System.Windows.Forms.Button buttonGenerate;
        private System.Windows.Forms.Button CloseButton;
        private System.Windows.Forms.GroupBox groupBoxStockCloseRange;
        private System.Windows.Forms.ComboBox comboBoxFromStockClose;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox comboBoxToStockClose;
        private System.Windows.Forms.CheckBox checkBoxExcludeNonStock;
        private System.Windows.Forms.CheckBox checkBoxIncludePurchaseDetails;
        private System.Windows.Forms.GroupBox groupBoxIncludeDetails;
        private System.Windows.Forms.CheckBox checkBoxIncludeTransferedStockDetails;
        private System.Windows.Forms.CheckBox checkBoxIncludeIssuedStockDetails;
        private System.Windows.Forms.CheckBox checkBoxIncludeSalesDetails;
        private System.Windows.Forms.CheckBox checkBoxGroupBySubCategory;
        private System.Windows.Forms.CheckBox checkBoxDisplayNonMovement;
        private System.Windows.Forms.CheckBox checkBoxIncludeStockLoss;
        private System.Windows.Forms.GroupBox groupBoxProducts;
        private System.Windows.Forms.ComboBox ProductsComboBox;
        private System.Windows.Forms.Label label2;
    }
}
