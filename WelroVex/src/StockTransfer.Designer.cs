namespace WelroVex
{
	partial class StockTransfer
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
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
			this.FromLabel = new System.Windows.Forms.Label();
			this.CloseButton = new System.Windows.Forms.Button();
			this.ProductsDataGrid = new System.Windows.Forms.DataGridView();
			this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewTextBoxColumn5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewTextBoxColumn6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ToTreeView = new System.Windows.Forms.TreeView();
			this.ToLabel = new System.Windows.Forms.Label();
			this.TransferButton = new System.Windows.Forms.Button();
			this.StorageAreaComboBox = new System.Windows.Forms.ComboBox();
			this.CategoryComboBox = new System.Windows.Forms.ComboBox();
			this.StorageAreaLabel = new System.Windows.Forms.Label();
			this.CategoryLabel = new System.Windows.Forms.Label();
			this.NoProductsLabel = new System.Windows.Forms.Label();
			this.SearchTextBox = new System.Windows.Forms.TextBox();
			this.SearchLabel = new System.Windows.Forms.Label();
			this.ClearButton = new System.Windows.Forms.Button();
			this.SubCategoryLabel = new System.Windows.Forms.Label();
			this.SubCategoriesComboBox = new System.Windows.Forms.ComboBox();
			this.HistoryButton = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.showCostValuesCbx = new System.Windows.Forms.CheckBox();
			this.ShowCostValuesToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.EffectiveDateTimePicker = new System.Windows.Forms.DateTimePicker();
			this.hdrUnitsAvail = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.hdrProduct = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.hdrDescription = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.hdrUnitsOnHand = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.hdrSmallerUnitsAvailable = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.hdrMasterUnitsToTransfer = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.hdrSmallerUnitsToTransfer = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.hdrUnitsToTransfer = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.hdrStorageAreaID = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.hdrCostPerUnit = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.hdrTotalCost = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.hdrCategoryIDs = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.hdrMeasurementType = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.hdrIsBulkProduct = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			((System.ComponentModel.ISupportInitialize)(this.ProductsDataGrid)).BeginInit();
			this.SuspendLayout();
			// 
			// FromLabel
			// 
			this.FromLabel.AutoSize = true;
			this.FromLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FromLabel.Location = new System.Drawing.Point(6, 9);
			this.FromLabel.Name = "FromLabel";
			this.FromLabel.Size = new System.Drawing.Size(62, 17);
			this.FromLabel.TabIndex = 8;
			this.FromLabel.Text = "FROM :";
			// 
			// CloseButton
			// 
			this.CloseButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.CloseButton.Location = new System.Drawing.Point(902, 454);
			this.CloseButton.Name = "CloseButton";
			this.CloseButton.Size = new System.Drawing.Size(80, 25);
			this.CloseButton.TabIndex = 9;
			this.CloseButton.Text = "Close";
			this.CloseButton.UseVisualStyleBackColor = true;
			this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
			// 
			// ProductsDataGrid
			// 
			this.ProductsDataGrid.AllowUserToAddRows = false;
			this.ProductsDataGrid.AllowUserToDeleteRows = false;
			this.ProductsDataGrid.AllowUserToResizeRows = false;
			this.ProductsDataGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.ProductsDataGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
			this.hdrUnitsAvail,
			this.hdrProduct,
			this.hdrDescription,
			this.hdrUnitsOnHand,
			this.hdrSmallerUnitsAvailable,
			this.hdrMasterUnitsToTransfer,
			this.hdrSmallerUnitsToTransfer,
			this.hdrUnitsToTransfer,
			this.hdrStorageAreaID,
			this.hdrCostPerUnit,
			this.hdrTotalCost,
			this.hdrCategoryIDs,
			this.hdrMeasurementType,
			this.hdrIsBulkProduct});
			this.ProductsDataGrid.Location = new System.Drawing.Point(12, 66);
			this.ProductsDataGrid.Name = "ProductsDataGrid";
			this.ProductsDataGrid.RowHeadersVisible = false;
			this.ProductsDataGrid.Size = new System.Drawing.Size(703, 405);
			this.ProductsDataGrid.TabIndex = 11;
			this.ProductsDataGrid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.ProductsDataGrid_CellValueChanged);
			this.ProductsDataGrid.CurrentCellChanged += new System.EventHandler(this.ProductsDataGrid_CurrentCellChanged);
			this.ProductsDataGrid.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.ProductsDataGrid_DataError);
			// 
			// dataGridViewTextBoxColumn1
			// 
			this.dataGridViewTextBoxColumn1.HeaderText = "Product";
			this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
			this.dataGridViewTextBoxColumn1.ReadOnly = true;
			this.dataGridViewTextBoxColumn1.Width = 150;
			// 
			// dataGridViewTextBoxColumn2
			// 
			this.dataGridViewTextBoxColumn2.HeaderText = "Packages to Transfer";
			this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
			this.dataGridViewTextBoxColumn2.ReadOnly = true;
			this.dataGridViewTextBoxColumn2.Width = 115;
			// 
			// dataGridViewTextBoxColumn3
			// 
			this.dataGridViewTextBoxColumn3.HeaderText = "Units to Transfer";
			this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
			this.dataGridViewTextBoxColumn3.Width = 115;
			// 
			// dataGridViewTextBoxColumn4
			// 
			this.dataGridViewTextBoxColumn4.HeaderText = "Packages on Hand";
			this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
			this.dataGridViewTextBoxColumn4.ReadOnly = true;
			this.dataGridViewTextBoxColumn4.Width = 115;
			// 
			// dataGridViewTextBoxColumn5
			// 
			this.dataGridViewTextBoxColumn5.HeaderText = "Units on Hand";
			this.dataGridViewTextBoxColumn5.Name = "dataGridViewTextBoxColumn5";
			this.dataGridViewTextBoxColumn5.ReadOnly = true;
			this.dataGridViewTextBoxColumn5.Width = 115;
			// 
			// dataGridViewTextBoxColumn6
			// 
			this.dataGridViewTextBoxColumn6.HeaderText = "Units on Hand";
			this.dataGridViewTextBoxColumn6.Name = "dataGridViewTextBoxColumn6";
			this.dataGridViewTextBoxColumn6.ReadOnly = true;
			this.dataGridViewTextBoxColumn6.Width = 115;
			// 
			// ToTreeView
			// 
			this.ToTreeView.HideSelection = false;
			this.ToTreeView.Location = new System.Drawing.Point(802, 72);
			this.ToTreeView.Name = "ToTreeView";
			this.ToTreeView.Size = new System.Drawing.Size(180, 345);
			this.ToTreeView.TabIndex = 14;
			this.ToTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.ToTreeView_AfterSelect);
			// 
			// ToLabel
			// 
			this.ToLabel.AutoSize = true;
			this.ToLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.ToLabel.Location = new System.Drawing.Point(799, 45);
			this.ToLabel.Name = "ToLabel";
			this.ToLabel.Size = new System.Drawing.Size(40, 17);
			this.ToLabel.TabIndex = 13;
			this.ToLabel.Text = "TO :";
			// 
			// TransferButton
			// 
			this.TransferButton.Location = new System.Drawing.Point(721, 242);
			this.TransferButton.Name = "TransferButton";
			this.TransferButton.Size = new System.Drawing.Size(75, 25);
			this.TransferButton.TabIndex = 12;
			this.TransferButton.Text = "Transfer >>";
			this.TransferButton.UseVisualStyleBackColor = true;
			this.TransferButton.Click += new System.EventHandler(this.TransferButton_Click);
			// 
			// StorageAreaComboBox
			// 
			this.StorageAreaComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.StorageAreaComboBox.FormattingEnabled = true;
			this.StorageAreaComboBox.Location = new System.Drawing.Point(156, 8);
			this.StorageAreaComboBox.Name = "StorageAreaComboBox";
			this.StorageAreaComboBox.Size = new System.Drawing.Size(110, 21);
			this.StorageAreaComboBox.TabIndex = 15;
			this.StorageAreaComboBox.SelectedIndexChanged += new System.EventHandler(this.StorageAreaComboBox_SelectedIndexChanged);
			// 
			// CategoryComboBox
			// 
			this.CategoryComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CategoryComboBox.FormattingEnabled = true;
			this.CategoryComboBox.Location = new System.Drawing.Point(352, 8);
			this.CategoryComboBox.Name = "CategoryComboBox";
			this.CategoryComboBox.Size = new System.Drawing.Size(110, 21);
			this.CategoryComboBox.TabIndex = 16;
			this.CategoryComboBox.SelectedIndexChanged += new System.EventHandler(this.CategoryComboBox_SelectedIndexChanged);
			// 
			// StorageAreaLabel
			// 
			this.StorageAreaLabel.AutoSize = true;
			this.StorageAreaLabel.Location = new System.Drawing.Point(82, 12);
			this.StorageAreaLabel.Name = "StorageAreaLabel";
			this.StorageAreaLabel.Size = new System.Drawing.Size(75, 13);
			this.StorageAreaLabel.TabIndex = 17;
			this.StorageAreaLabel.Text = "Storage Area :";
			// 
			// CategoryLabel
			// 
			this.CategoryLabel.AutoSize = true;
			this.CategoryLabel.Location = new System.Drawing.Point(297, 13);
			this.CategoryLabel.Name = "CategoryLabel";
			this.CategoryLabel.Size = new System.Drawing.Size(55, 13);
			this.CategoryLabel.TabIndex = 18;
			this.CategoryLabel.Text = "Category :";
			// 
			// NoProductsLabel
			// 
			this.NoProductsLabel.AutoSize = true;
			this.NoProductsLabel.BackColor = System.Drawing.SystemColors.AppWorkspace;
			this.NoProductsLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.NoProductsLabel.Location = new System.Drawing.Point(186, 242);
			this.NoProductsLabel.Name = "NoProductsLabel";
			this.NoProductsLabel.Size = new System.Drawing.Size(309, 15);
			this.NoProductsLabel.TabIndex = 19;
			this.NoProductsLabel.Text = "No products found within the specified criteria !";
			this.NoProductsLabel.Visible = false;
			// 
			// SearchTextBox
			// 
			this.SearchTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.SearchTextBox.Location = new System.Drawing.Point(156, 36);
			this.SearchTextBox.Name = "SearchTextBox";
			this.SearchTextBox.Size = new System.Drawing.Size(110, 20);
			this.SearchTextBox.TabIndex = 20;
			this.SearchTextBox.TextChanged += new System.EventHandler(this.SearchTextBox_TextChanged);
			// 
			// SearchLabel
			// 
			this.SearchLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.SearchLabel.Location = new System.Drawing.Point(56, 35);
			this.SearchLabel.Name = "SearchLabel";
			this.SearchLabel.Size = new System.Drawing.Size(105, 18);
			this.SearchLabel.TabIndex = 21;
			this.SearchLabel.Text = "Search by Product :";
			this.SearchLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// ClearButton
			// 
			this.ClearButton.Location = new System.Drawing.Point(468, 8);
			this.ClearButton.Name = "ClearButton";
			this.ClearButton.Size = new System.Drawing.Size(53, 48);
			this.ClearButton.TabIndex = 22;
			this.ClearButton.Text = "Clear";
			this.ClearButton.UseVisualStyleBackColor = true;
			this.ClearButton.Click += new System.EventHandler(this.ClearButton_Click);
			// 
			// SubCategoryLabel
			// 
			this.SubCategoryLabel.AutoSize = true;
			this.SubCategoryLabel.Location = new System.Drawing.Point(269, 42);
			this.SubCategoryLabel.Name = "SubCategoryLabel";
			this.SubCategoryLabel.Size = new System.Drawing.Size(77, 13);
			this.SubCategoryLabel.TabIndex = 24;
			this.SubCategoryLabel.Text = "Sub Category :";
			// 
			// SubCategoriesComboBox
			// 
			this.SubCategoriesComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.SubCategoriesComboBox.FormattingEnabled = true;
			this.SubCategoriesComboBox.Location = new System.Drawing.Point(352, 35);
			this.SubCategoriesComboBox.Name = "SubCategoriesComboBox";
			this.SubCategoriesComboBox.Size = new System.Drawing.Size(110, 21);
			this.SubCategoriesComboBox.TabIndex = 23;
			this.SubCategoriesComboBox.SelectedIndexChanged += new System.EventHandler(this.SubCategoriesComboBox_SelectedIndexChanged);
			// 
			// HistoryButton
			// 
			this.HistoryButton.Location = new System.Drawing.Point(802, 423);
			this.HistoryButton.Name = "HistoryButton";
			this.HistoryButton.Size = new System.Drawing.Size(180, 25);
			this.HistoryButton.TabIndex = 25;
			this.HistoryButton.Text = "Transferred Stock History";
			this.HistoryButton.UseVisualStyleBackColor = false;
			this.HistoryButton.Click += new System.EventHandler(this.HistoryButton_Click);
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label1.AutoSize = true;
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label1.Location = new System.Drawing.Point(722, 13);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(78, 13);
			this.label1.TabIndex = 27;
			this.label1.Text = "Effective Date:";
			// 
			// showCostValuesCbx
			// 
			this.showCostValuesCbx.AutoSize = true;
			this.showCostValuesCbx.Location = new System.Drawing.Point(603, 43);
			this.showCostValuesCbx.Name = "showCostValuesCbx";
			this.showCostValuesCbx.Size = new System.Drawing.Size(112, 17);
			this.showCostValuesCbx.TabIndex = 28;
			this.showCostValuesCbx.Text = "Show Cost Values";
			this.ShowCostValuesToolTip.SetToolTip(this.showCostValuesCbx, "Calculate the 'Ave Cost Per Unit' and the 'Total Ave Cost'");
			this.showCostValuesCbx.UseVisualStyleBackColor = true;
			this.showCostValuesCbx.CheckedChanged += new System.EventHandler(this.showCostValuesCbx_CheckedChanged);
			// 
			// EffectiveDateTimePicker
			// 
			this.EffectiveDateTimePicker.Checked = false;
			this.EffectiveDateTimePicker.CustomFormat = "dd MMMM yyyy HH:mm:ss";
			this.EffectiveDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.EffectiveDateTimePicker.Location = new System.Drawing.Point(806, 10);
			this.EffectiveDateTimePicker.Name = "EffectiveDateTimePicker";
			this.EffectiveDateTimePicker.Size = new System.Drawing.Size(176, 20);
			this.EffectiveDateTimePicker.TabIndex = 29;
			// 
			// hdrUnitsAvail
			// 
			this.hdrUnitsAvail.HeaderText = "hdrUnitsAvail";
			this.hdrUnitsAvail.Name = "hdrUnitsAvail";
			this.hdrUnitsAvail.ReadOnly = true;
			this.hdrUnitsAvail.Visible = false;
			// 
			// hdrProduct
			// 
			this.hdrProduct.HeaderText = "Product";
			this.hdrProduct.Name = "hdrProduct";
			this.hdrProduct.ReadOnly = true;
			this.hdrProduct.Width = 120;
			// 
			// hdrDescription
			// 
			this.hdrDescription.HeaderText = "Description";
			this.hdrDescription.Name = "hdrDescription";
			this.hdrDescription.ReadOnly = true;
			this.hdrDescription.Width = 80;
			// 
			// hdrUnitsOnHand
			// 
			dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			dataGridViewCellStyle1.NullValue = "0";
			this.hdrUnitsOnHand.DefaultCellStyle = dataGridViewCellStyle1;
			this.hdrUnitsOnHand.HeaderText = "Full Master Units Available";
			this.hdrUnitsOnHand.Name = "hdrUnitsOnHand";
			this.hdrUnitsOnHand.ReadOnly = true;
			this.hdrUnitsOnHand.Width = 110;
			// 
			// hdrSmallerUnitsAvailable
			// 
			dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			this.hdrSmallerUnitsAvailable.DefaultCellStyle = dataGridViewCellStyle2;
			this.hdrSmallerUnitsAvailable.HeaderText = "Smaller Units (Excludes Full Units)";
			this.hdrSmallerUnitsAvailable.Name = "hdrSmallerUnitsAvailable";
			this.hdrSmallerUnitsAvailable.ReadOnly = true;
			// 
			// hdrMasterUnitsToTransfer
			// 
			dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			this.hdrMasterUnitsToTransfer.DefaultCellStyle = dataGridViewCellStyle3;
			this.hdrMasterUnitsToTransfer.HeaderText = "Full Master Units To Transfer";
			this.hdrMasterUnitsToTransfer.Name = "hdrMasterUnitsToTransfer";
			// 
			// hdrSmallerUnitsToTransfer
			// 
			dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			this.hdrSmallerUnitsToTransfer.DefaultCellStyle = dataGridViewCellStyle4;
			this.hdrSmallerUnitsToTransfer.HeaderText = "Smaller Units (Excludes Full Units) to Transfer";
			this.hdrSmallerUnitsToTransfer.Name = "hdrSmallerUnitsToTransfer";
			// 
			// hdrUnitsToTransfer
			// 
			dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			dataGridViewCellStyle5.NullValue = "0";
			this.hdrUnitsToTransfer.DefaultCellStyle = dataGridViewCellStyle5;
			this.hdrUnitsToTransfer.HeaderText = "Units to Transfer";
			this.hdrUnitsToTransfer.Name = "hdrUnitsToTransfer";
			this.hdrUnitsToTransfer.ReadOnly = true;
			this.hdrUnitsToTransfer.Width = 110;
			// 
			// hdrStorageAreaID
			// 
			this.hdrStorageAreaID.HeaderText = "StorageAreaID";
			this.hdrStorageAreaID.Name = "hdrStorageAreaID";
			this.hdrStorageAreaID.Visible = false;
			// 
			// hdrCostPerUnit
			// 
			dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			this.hdrCostPerUnit.DefaultCellStyle = dataGridViewCellStyle6;
			this.hdrCostPerUnit.HeaderText = "Ave Cost Per Unit";
			this.hdrCostPerUnit.Name = "hdrCostPerUnit";
			this.hdrCostPerUnit.ReadOnly = true;
			this.hdrCostPerUnit.Width = 120;
			// 
			// hdrTotalCost
			// 
			dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			this.hdrTotalCost.DefaultCellStyle = dataGridViewCellStyle7;
			this.hdrTotalCost.HeaderText = "Total Ave Cost";
			this.hdrTotalCost.Name = "hdrTotalCost";
			this.hdrTotalCost.ReadOnly = true;
			this.hdrTotalCost.Width = 110;
			// 
			// hdrCategoryIDs
			// 
			this.hdrCategoryIDs.HeaderText = "CategoryIDs";
			this.hdrCategoryIDs.Name = "hdrCategoryIDs";
			this.hdrCategoryIDs.ReadOnly = true;
			this.hdrCategoryIDs.Visible = false;
			// 
			// hdrMeasurementType
			// 
			this.hdrMeasurementType.HeaderText = "MeasurementType";
			this.hdrMeasurementType.Name = "hdrMeasurementType";
			this.hdrMeasurementType.ReadOnly = true;
			this.hdrMeasurementType.Visible = false;
			// 
			// hdrIsBulkProduct
			// 
			this.hdrIsBulkProduct.HeaderText = "IsBulkProduct";
			this.hdrIsBulkProduct.Name = "hdrIsBulkProduct";
			this.hdrIsBulkProduct.ReadOnly = true;
			this.hdrIsBulkProduct.Visible = false;
			// 
			// StockTransfer
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(994, 482);
			this.Controls.Add(this.EffectiveDateTimePicker);
			this.Controls.Add(this.showCostValuesCbx);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.HistoryButton);
			this.Controls.Add(this.SubCategoryLabel);
			this.Controls.Add(this.SubCategoriesComboBox);
			this.Controls.Add(this.ClearButton);
			this.Controls.Add(this.SearchTextBox);
			this.Controls.Add(this.SearchLabel);
			this.Controls.Add(this.NoProductsLabel);
			this.Controls.Add(this.CloseButton);
			this.Controls.Add(this.FromLabel);
			this.Controls.Add(this.StorageAreaComboBox);
			this.Controls.Add(this.ToTreeView);
			this.Controls.Add(this.CategoryComboBox);
			this.Controls.Add(this.TransferButton);
			this.Controls.Add(this.ToLabel);
			this.Controls.Add(this.StorageAreaLabel);
			this.Controls.Add(this.CategoryLabel);
			this.Controls.Add(this.ProductsDataGrid);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size(1000, 511);
			this.MinimizeBox = false;
			this.Name = "StockTransfer";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Stock Transfer";
			((System.ComponentModel.ISupportInitialize)(this.ProductsDataGrid)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.Label FromLabel;
		private System.Windows.Forms.Button CloseButton;
		private System.Windows.Forms.DataGridView ProductsDataGrid;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn6;
		private System.Windows.Forms.TreeView ToTreeView;
		private System.Windows.Forms.Label ToLabel;
		private System.Windows.Forms.Button TransferButton;
		private System.Windows.Forms.ComboBox StorageAreaComboBox;
		private System.Windows.Forms.ComboBox CategoryComboBox;
		private System.Windows.Forms.Label StorageAreaLabel;
		private System.Windows.Forms.Label CategoryLabel;
		private System.Windows.Forms.Label NoProductsLabel;
		private System.Windows.Forms.TextBox SearchTextBox;
		private System.Windows.Forms.Label SearchLabel;
		private System.Windows.Forms.Button ClearButton;
		private System.Windows.Forms.Label SubCategoryLabel;
		private System.Windows.Forms.ComboBox SubCategoriesComboBox;
		private System.Windows.Forms.Button HistoryButton;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.CheckBox showCostValuesCbx;
		private System.Windows.Forms.ToolTip ShowCostValuesToolTip;
		private System.Windows.Forms.DateTimePicker EffectiveDateTimePicker;
		private System.Windows.Forms.DataGridViewTextBoxColumn hdrUnitsAvail;
		private System.Windows.Forms.DataGridViewTextBoxColumn hdrProduct;
		private System.Windows.Forms.DataGridViewTextBoxColumn hdrDescription;
		private System.Windows.Forms.DataGridViewTextBoxColumn hdrUnitsOnHand;
		private System.Windows.Forms.DataGridViewTextBoxColumn hdrSmallerUnitsAvailable;
		private System.Windows.Forms.DataGridViewTextBoxColumn hdrMasterUnitsToTransfer;
		private System.Windows.Forms.DataGridViewTextBoxColumn hdrSmallerUnitsToTransfer;
		private System.Windows.Forms.DataGridViewTextBoxColumn hdrUnitsToTransfer;
		private System.Windows.Forms.DataGridViewTextBoxColumn hdrStorageAreaID;
		private System.Windows.Forms.DataGridViewTextBoxColumn hdrCostPerUnit;
		private System.Windows.Forms.DataGridViewTextBoxColumn hdrTotalCost;
		private System.Windows.Forms.DataGridViewTextBoxColumn hdrCategoryIDs;
		private System.Windows.Forms.DataGridViewTextBoxColumn hdrMeasurementType;
		private System.Windows.Forms.DataGridViewCheckBoxColumn hdrIsBulkProduct;
	}
}
