namespace SharedUtils
{
    partial class StockControl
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
            this.StartDatePicker = new System.Windows.Forms.DateTimePicker();
            this.EndDatePicker = new System.Windows.Forms.DateTimePicker();
            this.StartDateLabel = new System.Windows.Forms.Label();
            this.EndDateLabel = new System.Windows.Forms.Label();
            this.NumberTextBox = new System.Windows.Forms.TextBox();
            this.NumberLabel = new System.Windows.Forms.Label();
            this.ReportNameGroupBox = new System.Windows.Forms.GroupBox();
            this.ReportNameLabel = new System.Windows.Forms.Label();
            this.CloseButton = new System.Windows.Forms.Button();
            this.GenerateButton = new System.Windows.Forms.Button();
            this.UserLabel = new System.Windows.Forms.Label();
            this.UsersComboBox = new System.Windows.Forms.ComboBox();
            this.SortingGroupBox = new System.Windows.Forms.GroupBox();
            this.DateSortRadioButton = new System.Windows.Forms.RadioButton();
            this.SupplierSortRadioButton = new System.Windows.Forms.RadioButton();
            this.checkBoxIncludeSemperVariance = new System.Windows.Forms.CheckBox();
            this.DisplayGroupBox = new System.Windows.Forms.GroupBox();
            this.labelSummariseBy = new System.Windows.Forms.Label();
            this.DetailRadioButton = new System.Windows.Forms.RadioButton();
            this.CategoryRadioButton = new System.Windows.Forms.RadioButton();
            this.groupBoxSort = new System.Windows.Forms.GroupBox();
            this.radioButtonCategorySort = new System.Windows.Forms.RadioButton();
            this.radioButtonProductSort = new System.Windows.Forms.RadioButton();
            this.SubCategoryRadioButton = new System.Windows.Forms.RadioButton();
            this.DateGroupBox = new System.Windows.Forms.GroupBox();
            this.CreatedRadioButton = new System.Windows.Forms.RadioButton();
            this.EffectiveRadioButton = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.FromStorageComboBox = new System.Windows.Forms.ComboBox();
            this.ToStorageComboBox = new System.Windows.Forms.ComboBox();
            this.StorageGroupBox = new System.Windows.Forms.GroupBox();
            this.FilterGroupBox = new System.Windows.Forms.GroupBox();
            this.SubCategoryComboBox = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.CategoryComboBox = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.ProductsComboBox = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.StockTakeListView = new System.Windows.Forms.ListView();
            this.StorageAreaHeader = new System.Windows.Forms.ColumnHeader();
            this.StockTakeTimeHeader = new System.Windows.Forms.ColumnHeader();
            this.StorageAreaGMComboBox = new System.Windows.Forms.ComboBox();
            this.StorageAreaLabel = new System.Windows.Forms.Label();
            this.GoodsMarginGroupBox = new System.Windows.Forms.GroupBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.NonStockRadioButton = new System.Windows.Forms.RadioButton();
            this.OnlyStockRadioButton = new System.Windows.Forms.RadioButton();
            this.CategoryGMComboBox = new System.Windows.Forms.ComboBox();
            this.label9 = new System.Windows.Forms.Label();
            this.OrderByGroupBox = new System.Windows.Forms.GroupBox();
            this.NoneRadioButton = new System.Windows.Forms.RadioButton();
            this.CatRadioButton = new System.Windows.Forms.RadioButton();
            this.CatSubRadioButton = new System.Windows.Forms.RadioButton();
            this.priceListGroupBox = new System.Windows.Forms.GroupBox();
            this.pricelistCbx = new System.Windows.Forms.CheckBox();
            this.RateLbl = new System.Windows.Forms.Label();
            this.rateComboBox = new System.Windows.Forms.ComboBox();
            this.groupBoxProdListInclude = new System.Windows.Forms.GroupBox();
            this.checkBoxIncludeInactiveProds = new System.Windows.Forms.CheckBox();
            this.checkBoxSoldviaScale = new System.Windows.Forms.CheckBox();
            this.checkBoxPermitInOtherRecipe = new System.Windows.Forms.CheckBox();
            this.checkBoxSmallerUnit = new System.Windows.Forms.CheckBox();
            this.checkBoxRecipeProduct = new System.Windows.Forms.CheckBox();
            this.checkBoxCanBeSoldDbl = new System.Windows.Forms.CheckBox();
            this.checkBoxBulkProduct = new System.Windows.Forms.CheckBox();
            this.checkBoxCanBePurchased = new System.Windows.Forms.CheckBox();
            this.checkBoxCanBeIssued = new System.Windows.Forms.CheckBox();
            this.checkBoxCanBeSold = new System.Windows.Forms.CheckBox();
            this.checkBoxStockControl = new System.Windows.Forms.CheckBox();
            this.checkBoxInclZeroVariances = new System.Windows.Forms.CheckBox();
            this.ReportNameGroupBox.SuspendLayout();
            this.SortingGroupBox.SuspendLayout();
            this.DisplayGroupBox.SuspendLayout();
            this.groupBoxSort.SuspendLayout();
            this.DateGroupBox.SuspendLayout();
            this.StorageGroupBox.SuspendLayout();
            this.FilterGroupBox.SuspendLayout();
            this.GoodsMarginGroupBox.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.OrderByGroupBox.SuspendLayout();
            this.priceListGroupBox.SuspendLayout();
            this.groupBoxProdListInclude.SuspendLayout();
            this.SuspendLayout();
            // 
            // StartDatePicker
            // 
            this.StartDatePicker.CustomFormat = "dd MMMM yyyy";
            this.StartDatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.StartDatePicker.Location = new System.Drawing.Point(133, 87);
            this.StartDatePicker.Name = "StartDatePicker";
            this.StartDatePicker.Size = new System.Drawing.Size(149, 20);
            this.StartDatePicker.TabIndex = 4;
            this.StartDatePicker.ValueChanged += new System.EventHandler(this.StartDatePicker_ValueChanged);
            // 
            // EndDatePicker
            // 
            this.EndDatePicker.CustomFormat = "dd MMMM yyyy";
            this.EndDatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.EndDatePicker.Location = new System.Drawing.Point(133, 113);
            this.EndDatePicker.Name = "EndDatePicker";
            this.EndDatePicker.Size = new System.Drawing.Size(149, 20);
            this.EndDatePicker.TabIndex = 5;
            this.EndDatePicker.ValueChanged += new System.EventHandler(this.EndDatePicker_ValueChanged);
            // 
            // StartDateLabel
            // 
            this.StartDateLabel.Location = new System.Drawing.Point(9, 84);
            this.StartDateLabel.Name = "StartDateLabel";
            this.StartDateLabel.Size = new System.Drawing.Size(123, 23);
            this.StartDateLabel.TabIndex = 6;
            this.StartDateLabel.Text = "Start Date :";
            this.StartDateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // EndDateLabel
            // 
            this.EndDateLabel.Location = new System.Drawing.Point(9, 110);
            this.EndDateLabel.Name = "EndDateLabel";
            this.EndDateLabel.Size = new System.Drawing.Size(123, 23);
            this.EndDateLabel.TabIndex = 7;
            this.EndDateLabel.Text = "End Date :";
            this.EndDateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // NumberTextBox
            // 
            this.NumberTextBox.Location = new System.Drawing.Point(162, 139);
            this.NumberTextBox.Name = "NumberTextBox";
            this.NumberTextBox.Size = new System.Drawing.Size(120, 20);
            this.NumberTextBox.TabIndex = 8;
            // 
            // NumberLabel
            // 
            this.NumberLabel.Location = new System.Drawing.Point(9, 137);
            this.NumberLabel.Name = "NumberLabel";
            this.NumberLabel.Size = new System.Drawing.Size(153, 23);
            this.NumberLabel.TabIndex = 9;
            this.NumberLabel.Text = "Number of products to show :";
            this.NumberLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ReportNameGroupBox
            // 
            this.ReportNameGroupBox.Controls.Add(this.ReportNameLabel);
            this.ReportNameGroupBox.Location = new System.Drawing.Point(12, 12);
            this.ReportNameGroupBox.Name = "ReportNameGroupBox";
            this.ReportNameGroupBox.Size = new System.Drawing.Size(270, 60);
            this.ReportNameGroupBox.TabIndex = 35;
            this.ReportNameGroupBox.TabStop = false;
            // 
            // ReportNameLabel
            // 
            this.ReportNameLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.ReportNameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.ReportNameLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ReportNameLabel.Location = new System.Drawing.Point(5, 15);
            this.ReportNameLabel.Name = "ReportNameLabel";
            this.ReportNameLabel.Size = new System.Drawing.Size(260, 40);
            this.ReportNameLabel.TabIndex = 21;
            this.ReportNameLabel.Text = "Report Name";
            this.ReportNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // CloseButton
            // 
            this.CloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.CloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CloseButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.CloseButton.Location = new System.Drawing.Point(1019, 1034);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(80, 25);
            this.CloseButton.TabIndex = 37;
            this.CloseButton.Text = "Close";
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // GenerateButton
            // 
            this.GenerateButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.GenerateButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.GenerateButton.Location = new System.Drawing.Point(8, 1034);
            this.GenerateButton.Name = "GenerateButton";
            this.GenerateButton.Size = new System.Drawing.Size(80, 25);
            this.GenerateButton.TabIndex = 36;
            this.GenerateButton.Text = "Generate";
            this.GenerateButton.Click += new System.EventHandler(this.GenerateButton_Click);
            // 
            // UserLabel
            // 
            this.UserLabel.Location = new System.Drawing.Point(9, 136);
            this.UserLabel.Name = "UserLabel";
            this.UserLabel.Size = new System.Drawing.Size(123, 23);
            this.UserLabel.TabIndex = 39;
            this.UserLabel.Text = "User :";
            this.UserLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.UserLabel.Visible = false;
            // 
            // UsersComboBox
            // 
            this.UsersComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.UsersComboBox.FormattingEnabled = true;
            this.UsersComboBox.Location = new System.Drawing.Point(133, 139);
            this.UsersComboBox.Name = "UsersComboBox";
            this.UsersComboBox.Size = new System.Drawing.Size(149, 21);
            this.UsersComboBox.TabIndex = 40;
            this.UsersComboBox.Visible = false;
            // 
            // SortingGroupBox
            // 
            this.SortingGroupBox.Controls.Add(this.DateSortRadioButton);
            this.SortingGroupBox.Controls.Add(this.SupplierSortRadioButton);
            this.SortingGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SortingGroupBox.Location = new System.Drawing.Point(133, 165);
            this.SortingGroupBox.Name = "SortingGroupBox";
            this.SortingGroupBox.Size = new System.Drawing.Size(149, 39);
            this.SortingGroupBox.TabIndex = 41;
            this.SortingGroupBox.TabStop = false;
            this.SortingGroupBox.Text = "Sort by";
            this.SortingGroupBox.Visible = false;
            // 
            // DateSortRadioButton
            // 
            this.DateSortRadioButton.AutoSize = true;
            this.DateSortRadioButton.Checked = true;
            this.DateSortRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.DateSortRadioButton.Location = new System.Drawing.Point(17, 16);
            this.DateSortRadioButton.Name = "DateSortRadioButton";
            this.DateSortRadioButton.Size = new System.Drawing.Size(48, 17);
            this.DateSortRadioButton.TabIndex = 1;
            this.DateSortRadioButton.TabStop = true;
            this.DateSortRadioButton.Text = "Date";
            this.DateSortRadioButton.UseVisualStyleBackColor = true;
            // 
            // SupplierSortRadioButton
            // 
            this.SupplierSortRadioButton.AutoSize = true;
            this.SupplierSortRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SupplierSortRadioButton.Location = new System.Drawing.Point(80, 16);
            this.SupplierSortRadioButton.Name = "SupplierSortRadioButton";
            this.SupplierSortRadioButton.Size = new System.Drawing.Size(63, 17);
            this.SupplierSortRadioButton.TabIndex = 0;
            this.SupplierSortRadioButton.Text = "Supplier";
            this.SupplierSortRadioButton.UseVisualStyleBackColor = true;
            // 
            // checkBoxIncludeSemperVariance
            // 
            this.checkBoxIncludeSemperVariance.AutoSize = true;
            this.checkBoxIncludeSemperVariance.Location = new System.Drawing.Point(133, 210);
            this.checkBoxIncludeSemperVariance.Name = "checkBoxIncludeSemperVariance";
            this.checkBoxIncludeSemperVariance.Size = new System.Drawing.Size(145, 17);
            this.checkBoxIncludeSemperVariance.TabIndex = 53;
            this.checkBoxIncludeSemperVariance.Text = "Include Semper Variance";
            this.checkBoxIncludeSemperVariance.UseVisualStyleBackColor = true;
            this.checkBoxIncludeSemperVariance.Visible = false;
            // 
            // DisplayGroupBox
            // 
            this.DisplayGroupBox.Controls.Add(this.labelSummariseBy);
            this.DisplayGroupBox.Controls.Add(this.DetailRadioButton);
            this.DisplayGroupBox.Controls.Add(this.CategoryRadioButton);
            this.DisplayGroupBox.Controls.Add(this.groupBoxSort);
            this.DisplayGroupBox.Controls.Add(this.SubCategoryRadioButton);
            this.DisplayGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.DisplayGroupBox.Location = new System.Drawing.Point(38, 139);
            this.DisplayGroupBox.Name = "DisplayGroupBox";
            this.DisplayGroupBox.Size = new System.Drawing.Size(244, 59);
            this.DisplayGroupBox.TabIndex = 42;
            this.DisplayGroupBox.TabStop = false;
            this.DisplayGroupBox.Text = "Display";
            this.DisplayGroupBox.Visible = false;
            // 
            // labelSummariseBy
            // 
            this.labelSummariseBy.AutoSize = true;
            this.labelSummariseBy.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelSummariseBy.Location = new System.Drawing.Point(77, 18);
            this.labelSummariseBy.Name = "labelSummariseBy";
            this.labelSummariseBy.Size = new System.Drawing.Size(78, 13);
            this.labelSummariseBy.TabIndex = 3;
            this.labelSummariseBy.Text = "Summarise by :";
            // 
            // DetailRadioButton
            // 
            this.DetailRadioButton.AutoSize = true;
            this.DetailRadioButton.Checked = true;
            this.DetailRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.DetailRadioButton.Location = new System.Drawing.Point(8, 16);
            this.DetailRadioButton.Name = "DetailRadioButton";
            this.DetailRadioButton.Size = new System.Drawing.Size(64, 17);
            this.DetailRadioButton.TabIndex = 1;
            this.DetailRadioButton.TabStop = true;
            this.DetailRadioButton.Text = "Detailed";
            this.DetailRadioButton.UseVisualStyleBackColor = true;
            // 
            // CategoryRadioButton
            // 
            this.CategoryRadioButton.AutoSize = true;
            this.CategoryRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CategoryRadioButton.Location = new System.Drawing.Point(79, 34);
            this.CategoryRadioButton.Name = "CategoryRadioButton";
            this.CategoryRadioButton.Size = new System.Drawing.Size(67, 17);
            this.CategoryRadioButton.TabIndex = 0;
            this.CategoryRadioButton.Text = "Category";
            this.CategoryRadioButton.UseVisualStyleBackColor = true;
            // 
            // groupBoxSort
            // 
            this.groupBoxSort.Controls.Add(this.radioButtonCategorySort);
            this.groupBoxSort.Controls.Add(this.radioButtonProductSort);
            this.groupBoxSort.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBoxSort.Location = new System.Drawing.Point(95, 0);
            this.groupBoxSort.Name = "groupBoxSort";
            this.groupBoxSort.Size = new System.Drawing.Size(149, 39);
            this.groupBoxSort.TabIndex = 43;
            this.groupBoxSort.TabStop = false;
            this.groupBoxSort.Text = "Sort By";
            this.groupBoxSort.Visible = false;
            // 
            // radioButtonCategorySort
            // 
            this.radioButtonCategorySort.AutoSize = true;
            this.radioButtonCategorySort.Checked = true;
            this.radioButtonCategorySort.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radioButtonCategorySort.Location = new System.Drawing.Point(8, 14);
            this.radioButtonCategorySort.Name = "radioButtonCategorySort";
            this.radioButtonCategorySort.Size = new System.Drawing.Size(67, 17);
            this.radioButtonCategorySort.TabIndex = 0;
            this.radioButtonCategorySort.TabStop = true;
            this.radioButtonCategorySort.Text = "Category";
            this.radioButtonCategorySort.UseVisualStyleBackColor = true;
            // 
            // radioButtonProductSort
            // 
            this.radioButtonProductSort.AutoSize = true;
            this.radioButtonProductSort.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radioButtonProductSort.Location = new System.Drawing.Point(78, 14);
            this.radioButtonProductSort.Name = "radioButtonProductSort";
            this.radioButtonProductSort.Size = new System.Drawing.Size(62, 17);
            this.radioButtonProductSort.TabIndex = 2;
            this.radioButtonProductSort.Text = "Product";
            this.radioButtonProductSort.UseVisualStyleBackColor = true;
            // 
            // SubCategoryRadioButton
            // 
            this.SubCategoryRadioButton.AutoSize = true;
            this.SubCategoryRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SubCategoryRadioButton.Location = new System.Drawing.Point(150, 34);
            this.SubCategoryRadioButton.Name = "SubCategoryRadioButton";
            this.SubCategoryRadioButton.Size = new System.Drawing.Size(89, 17);
            this.SubCategoryRadioButton.TabIndex = 2;
            this.SubCategoryRadioButton.Text = "Sub Category";
            this.SubCategoryRadioButton.UseVisualStyleBackColor = true;
            // 
            // DateGroupBox
            // 
            this.DateGroupBox.Controls.Add(this.CreatedRadioButton);
            this.DateGroupBox.Controls.Add(this.EffectiveRadioButton);
            this.DateGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.DateGroupBox.Location = new System.Drawing.Point(133, 210);
            this.DateGroupBox.Name = "DateGroupBox";
            this.DateGroupBox.Size = new System.Drawing.Size(149, 39);
            this.DateGroupBox.TabIndex = 44;
            this.DateGroupBox.TabStop = false;
            this.DateGroupBox.Text = "Date";
            this.DateGroupBox.Visible = false;
            // 
            // CreatedRadioButton
            // 
            this.CreatedRadioButton.AutoSize = true;
            this.CreatedRadioButton.Checked = true;
            this.CreatedRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CreatedRadioButton.Location = new System.Drawing.Point(8, 14);
            this.CreatedRadioButton.Name = "CreatedRadioButton";
            this.CreatedRadioButton.Size = new System.Drawing.Size(62, 17);
            this.CreatedRadioButton.TabIndex = 0;
            this.CreatedRadioButton.TabStop = true;
            this.CreatedRadioButton.Text = "Created";
            this.CreatedRadioButton.UseVisualStyleBackColor = true;
            // 
            // EffectiveRadioButton
            // 
            this.EffectiveRadioButton.AutoSize = true;
            this.EffectiveRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.EffectiveRadioButton.Location = new System.Drawing.Point(78, 14);
            this.EffectiveRadioButton.Name = "EffectiveRadioButton";
            this.EffectiveRadioButton.Size = new System.Drawing.Size(67, 17);
            this.EffectiveRadioButton.TabIndex = 2;
            this.EffectiveRadioButton.Text = "Effective";
            this.EffectiveRadioButton.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(6, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(80, 23);
            this.label1.TabIndex = 45;
            this.label1.Text = "From Storage :";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(9, 42);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(77, 23);
            this.label2.TabIndex = 46;
            this.label2.Text = "To Storage :";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // FromStorageComboBox
            // 
            this.FromStorageComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.FromStorageComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FromStorageComboBox.FormattingEnabled = true;
            this.FromStorageComboBox.Location = new System.Drawing.Point(93, 17);
            this.FromStorageComboBox.Name = "FromStorageComboBox";
            this.FromStorageComboBox.Size = new System.Drawing.Size(121, 21);
            this.FromStorageComboBox.TabIndex = 47;
            this.FromStorageComboBox.SelectedIndexChanged += new System.EventHandler(this.FromStorageComboBox_SelectedIndexChanged);
            // 
            // ToStorageComboBox
            // 
            this.ToStorageComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ToStorageComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ToStorageComboBox.FormattingEnabled = true;
            this.ToStorageComboBox.Location = new System.Drawing.Point(92, 44);
            this.ToStorageComboBox.Name = "ToStorageComboBox";
            this.ToStorageComboBox.Size = new System.Drawing.Size(121, 21);
            this.ToStorageComboBox.TabIndex = 48;
            // 
            // StorageGroupBox
            // 
            this.StorageGroupBox.Controls.Add(this.ToStorageComboBox);
            this.StorageGroupBox.Controls.Add(this.label1);
            this.StorageGroupBox.Controls.Add(this.FromStorageComboBox);
            this.StorageGroupBox.Controls.Add(this.label2);
            this.StorageGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.StorageGroupBox.Location = new System.Drawing.Point(9, 239);
            this.StorageGroupBox.Name = "StorageGroupBox";
            this.StorageGroupBox.Size = new System.Drawing.Size(227, 75);
            this.StorageGroupBox.TabIndex = 44;
            this.StorageGroupBox.TabStop = false;
            this.StorageGroupBox.Text = "Storage Area";
            this.StorageGroupBox.Visible = false;
            // 
            // FilterGroupBox
            // 
            this.FilterGroupBox.Controls.Add(this.SubCategoryComboBox);
            this.FilterGroupBox.Controls.Add(this.label5);
            this.FilterGroupBox.Controls.Add(this.CategoryComboBox);
            this.FilterGroupBox.Controls.Add(this.label3);
            this.FilterGroupBox.Controls.Add(this.ProductsComboBox);
            this.FilterGroupBox.Controls.Add(this.label4);
            this.FilterGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FilterGroupBox.Location = new System.Drawing.Point(9, 320);
            this.FilterGroupBox.Name = "FilterGroupBox";
            this.FilterGroupBox.Size = new System.Drawing.Size(227, 96);
            this.FilterGroupBox.TabIndex = 49;
            this.FilterGroupBox.TabStop = false;
            this.FilterGroupBox.Text = "Filter";
            this.FilterGroupBox.Visible = false;
            // 
            // SubCategoryComboBox
            // 
            this.SubCategoryComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.SubCategoryComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SubCategoryComboBox.FormattingEnabled = true;
            this.SubCategoryComboBox.Location = new System.Drawing.Point(93, 68);
            this.SubCategoryComboBox.Name = "SubCategoryComboBox";
            this.SubCategoryComboBox.Size = new System.Drawing.Size(121, 21);
            this.SubCategoryComboBox.TabIndex = 50;
            // 
            // label5
            // 
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.Location = new System.Drawing.Point(6, 66);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(80, 23);
            this.label5.TabIndex = 49;
            this.label5.Text = "Sub Category :";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // CategoryComboBox
            // 
            this.CategoryComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CategoryComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CategoryComboBox.FormattingEnabled = true;
            this.CategoryComboBox.Location = new System.Drawing.Point(93, 41);
            this.CategoryComboBox.Name = "CategoryComboBox";
            this.CategoryComboBox.Size = new System.Drawing.Size(121, 21);
            this.CategoryComboBox.TabIndex = 48;
            this.CategoryComboBox.SelectedIndexChanged += new System.EventHandler(this.CategoryComboBox_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(6, 14);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(80, 23);
            this.label3.TabIndex = 45;
            this.label3.Text = "Product :";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ProductsComboBox
            // 
            this.ProductsComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ProductsComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ProductsComboBox.FormattingEnabled = true;
            this.ProductsComboBox.Location = new System.Drawing.Point(93, 15);
            this.ProductsComboBox.Name = "ProductsComboBox";
            this.ProductsComboBox.Size = new System.Drawing.Size(121, 21);
            this.ProductsComboBox.TabIndex = 47;
            // 
            // label4
            // 
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(9, 40);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(77, 23);
            this.label4.TabIndex = 46;
            this.label4.Text = "Category :";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // StockTakeListView
            // 
            this.StockTakeListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.StorageAreaHeader,
            this.StockTakeTimeHeader});
            this.StockTakeListView.FullRowSelect = true;
            this.StockTakeListView.GridLines = true;
            this.StockTakeListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.StockTakeListView.HideSelection = false;
            this.StockTakeListView.Location = new System.Drawing.Point(179, 245);
            this.StockTakeListView.MultiSelect = false;
            this.StockTakeListView.Name = "StockTakeListView";
            this.StockTakeListView.Size = new System.Drawing.Size(273, 112);
            this.StockTakeListView.TabIndex = 50;
            this.StockTakeListView.UseCompatibleStateImageBehavior = false;
            this.StockTakeListView.View = System.Windows.Forms.View.Details;
            this.StockTakeListView.Visible = false;
            this.StockTakeListView.SelectedIndexChanged += new System.EventHandler(this.StockTakeListView_SelectedIndexChanged);
            // 
            // StorageAreaHeader
            // 
            this.StorageAreaHeader.Text = "Storage Area";
            this.StorageAreaHeader.Width = 123;
            // 
            // StockTakeTimeHeader
            // 
            this.StockTakeTimeHeader.Text = "Stock Take Date";
            this.StockTakeTimeHeader.Width = 140;
            // 
            // StorageAreaGMComboBox
            // 
            this.StorageAreaGMComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.StorageAreaGMComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.StorageAreaGMComboBox.FormattingEnabled = true;
            this.StorageAreaGMComboBox.Location = new System.Drawing.Point(93, 14);
            this.StorageAreaGMComboBox.Name = "StorageAreaGMComboBox";
            this.StorageAreaGMComboBox.Size = new System.Drawing.Size(121, 21);
            this.StorageAreaGMComboBox.TabIndex = 49;
            this.StorageAreaGMComboBox.SelectedIndexChanged += new System.EventHandler(this.StorageAreaGMComboBox_SelectedIndexChanged);
            // 
            // StorageAreaLabel
            // 
            this.StorageAreaLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.StorageAreaLabel.Location = new System.Drawing.Point(5, 12);
            this.StorageAreaLabel.Name = "StorageAreaLabel";
            this.StorageAreaLabel.Size = new System.Drawing.Size(80, 23);
            this.StorageAreaLabel.TabIndex = 49;
            this.StorageAreaLabel.Text = "Storage Area :";
            this.StorageAreaLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // GoodsMarginGroupBox
            // 
            this.GoodsMarginGroupBox.Controls.Add(this.groupBox1);
            this.GoodsMarginGroupBox.Controls.Add(this.StorageAreaLabel);
            this.GoodsMarginGroupBox.Controls.Add(this.StorageAreaGMComboBox);
            this.GoodsMarginGroupBox.Controls.Add(this.CategoryGMComboBox);
            this.GoodsMarginGroupBox.Controls.Add(this.label9);
            this.GoodsMarginGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.GoodsMarginGroupBox.Location = new System.Drawing.Point(242, 320);
            this.GoodsMarginGroupBox.Name = "GoodsMarginGroupBox";
            this.GoodsMarginGroupBox.Size = new System.Drawing.Size(227, 125);
            this.GoodsMarginGroupBox.TabIndex = 51;
            this.GoodsMarginGroupBox.TabStop = false;
            this.GoodsMarginGroupBox.Text = "Filter";
            this.GoodsMarginGroupBox.Visible = false;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.NonStockRadioButton);
            this.groupBox1.Controls.Add(this.OnlyStockRadioButton);
            this.groupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox1.Location = new System.Drawing.Point(8, 71);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(213, 48);
            this.groupBox1.TabIndex = 52;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Display";
            // 
            // NonStockRadioButton
            // 
            this.NonStockRadioButton.AutoSize = true;
            this.NonStockRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.NonStockRadioButton.Location = new System.Drawing.Point(114, 19);
            this.NonStockRadioButton.Name = "NonStockRadioButton";
            this.NonStockRadioButton.Size = new System.Drawing.Size(81, 17);
            this.NonStockRadioButton.TabIndex = 2;
            this.NonStockRadioButton.Text = "All Products";
            this.NonStockRadioButton.UseVisualStyleBackColor = true;
            // 
            // OnlyStockRadioButton
            // 
            this.OnlyStockRadioButton.AutoSize = true;
            this.OnlyStockRadioButton.Checked = true;
            this.OnlyStockRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.OnlyStockRadioButton.Location = new System.Drawing.Point(6, 19);
            this.OnlyStockRadioButton.Name = "OnlyStockRadioButton";
            this.OnlyStockRadioButton.Size = new System.Drawing.Size(98, 17);
            this.OnlyStockRadioButton.TabIndex = 1;
            this.OnlyStockRadioButton.TabStop = true;
            this.OnlyStockRadioButton.Text = "Stock Products";
            this.OnlyStockRadioButton.UseVisualStyleBackColor = true;
            // 
            // CategoryGMComboBox
            // 
            this.CategoryGMComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CategoryGMComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CategoryGMComboBox.FormattingEnabled = true;
            this.CategoryGMComboBox.Location = new System.Drawing.Point(93, 41);
            this.CategoryGMComboBox.Name = "CategoryGMComboBox";
            this.CategoryGMComboBox.Size = new System.Drawing.Size(121, 21);
            this.CategoryGMComboBox.TabIndex = 48;
            // 
            // label9
            // 
            this.label9.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label9.Location = new System.Drawing.Point(9, 38);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(77, 23);
            this.label9.TabIndex = 46;
            this.label9.Text = "Category :";
            this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // OrderByGroupBox
            // 
            this.OrderByGroupBox.Controls.Add(this.NoneRadioButton);
            this.OrderByGroupBox.Controls.Add(this.CatRadioButton);
            this.OrderByGroupBox.Controls.Add(this.CatSubRadioButton);
            this.OrderByGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.OrderByGroupBox.Location = new System.Drawing.Point(288, 84);
            this.OrderByGroupBox.Name = "OrderByGroupBox";
            this.OrderByGroupBox.Size = new System.Drawing.Size(175, 70);
            this.OrderByGroupBox.TabIndex = 52;
            this.OrderByGroupBox.TabStop = false;
            this.OrderByGroupBox.Text = "Sort By";
            this.OrderByGroupBox.Visible = false;
            // 
            // NoneRadioButton
            // 
            this.NoneRadioButton.AutoSize = true;
            this.NoneRadioButton.Checked = true;
            this.NoneRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.NoneRadioButton.Location = new System.Drawing.Point(8, 20);
            this.NoneRadioButton.Name = "NoneRadioButton";
            this.NoneRadioButton.Size = new System.Drawing.Size(62, 17);
            this.NoneRadioButton.TabIndex = 1;
            this.NoneRadioButton.TabStop = true;
            this.NoneRadioButton.Text = "Product";
            this.NoneRadioButton.UseVisualStyleBackColor = true;
            // 
            // CatRadioButton
            // 
            this.CatRadioButton.AutoSize = true;
            this.CatRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CatRadioButton.Location = new System.Drawing.Point(84, 20);
            this.CatRadioButton.Name = "CatRadioButton";
            this.CatRadioButton.Size = new System.Drawing.Size(67, 17);
            this.CatRadioButton.TabIndex = 0;
            this.CatRadioButton.Text = "Category";
            this.CatRadioButton.UseVisualStyleBackColor = true;
            // 
            // CatSubRadioButton
            // 
            this.CatSubRadioButton.AutoSize = true;
            this.CatSubRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CatSubRadioButton.Location = new System.Drawing.Point(8, 43);
            this.CatSubRadioButton.Name = "CatSubRadioButton";
            this.CatSubRadioButton.Size = new System.Drawing.Size(143, 17);
            this.CatSubRadioButton.TabIndex = 2;
            this.CatSubRadioButton.Text = "Category && Sub Category";
            this.CatSubRadioButton.UseVisualStyleBackColor = true;
            // 
            // priceListGroupBox
            // 
            this.priceListGroupBox.Controls.Add(this.pricelistCbx);
            this.priceListGroupBox.Controls.Add(this.RateLbl);
            this.priceListGroupBox.Controls.Add(this.rateComboBox);
            this.priceListGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.priceListGroupBox.Location = new System.Drawing.Point(21, 466);
            this.priceListGroupBox.Name = "priceListGroupBox";
            this.priceListGroupBox.Size = new System.Drawing.Size(227, 72);
            this.priceListGroupBox.TabIndex = 49;
            this.priceListGroupBox.TabStop = false;
            this.priceListGroupBox.Text = "Rate";
            this.priceListGroupBox.Visible = false;
            // 
            // pricelistCbx
            // 
            this.pricelistCbx.AutoSize = true;
            this.pricelistCbx.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pricelistCbx.Location = new System.Drawing.Point(68, 44);
            this.pricelistCbx.Name = "pricelistCbx";
            this.pricelistCbx.Size = new System.Drawing.Size(122, 17);
            this.pricelistCbx.TabIndex = 48;
            this.pricelistCbx.Text = "Stock on Hand Only";
            this.pricelistCbx.UseVisualStyleBackColor = true;
            // 
            // RateLbl
            // 
            this.RateLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.RateLbl.Location = new System.Drawing.Point(6, 16);
            this.RateLbl.Name = "RateLbl";
            this.RateLbl.Size = new System.Drawing.Size(55, 23);
            this.RateLbl.TabIndex = 45;
            this.RateLbl.Text = "Rate :";
            this.RateLbl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // rateComboBox
            // 
            this.rateComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.rateComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rateComboBox.FormattingEnabled = true;
            this.rateComboBox.Location = new System.Drawing.Point(68, 17);
            this.rateComboBox.Name = "rateComboBox";
            this.rateComboBox.Size = new System.Drawing.Size(146, 21);
            this.rateComboBox.TabIndex = 47;
            // 
            // groupBoxProdListInclude
            // 
            this.groupBoxProdListInclude.Controls.Add(this.checkBoxIncludeInactiveProds);
            this.groupBoxProdListInclude.Controls.Add(this.checkBoxSoldviaScale);
            this.groupBoxProdListInclude.Controls.Add(this.checkBoxPermitInOtherRecipe);
            this.groupBoxProdListInclude.Controls.Add(this.checkBoxSmallerUnit);
            this.groupBoxProdListInclude.Controls.Add(this.checkBoxRecipeProduct);
            this.groupBoxProdListInclude.Controls.Add(this.checkBoxCanBeSoldDbl);
            this.groupBoxProdListInclude.Controls.Add(this.checkBoxBulkProduct);
            this.groupBoxProdListInclude.Controls.Add(this.checkBoxCanBePurchased);
            this.groupBoxProdListInclude.Controls.Add(this.checkBoxCanBeIssued);
            this.groupBoxProdListInclude.Controls.Add(this.checkBoxCanBeSold);
            this.groupBoxProdListInclude.Controls.Add(this.checkBoxStockControl);
            this.groupBoxProdListInclude.Location = new System.Drawing.Point(550, 89);
            this.groupBoxProdListInclude.Name = "groupBoxProdListInclude";
            this.groupBoxProdListInclude.Size = new System.Drawing.Size(188, 279);
            this.groupBoxProdListInclude.TabIndex = 54;
            this.groupBoxProdListInclude.TabStop = false;
            this.groupBoxProdListInclude.Text = "Include";
            // 
            // checkBoxIncludeInactiveProds
            // 
            this.checkBoxIncludeInactiveProds.AutoSize = true;
            this.checkBoxIncludeInactiveProds.Location = new System.Drawing.Point(6, 226);
            this.checkBoxIncludeInactiveProds.Name = "checkBoxIncludeInactiveProds";
            this.checkBoxIncludeInactiveProds.Size = new System.Drawing.Size(147, 17);
            this.checkBoxIncludeInactiveProds.TabIndex = 10;
            this.checkBoxIncludeInactiveProds.Text = "Include Inactive Products";
            this.checkBoxIncludeInactiveProds.UseVisualStyleBackColor = true;
            // 
            // checkBoxSoldviaScale
            // 
            this.checkBoxSoldviaScale.AutoSize = true;
            this.checkBoxSoldviaScale.Location = new System.Drawing.Point(6, 134);
            this.checkBoxSoldviaScale.Name = "checkBoxSoldviaScale";
            this.checkBoxSoldviaScale.Size = new System.Drawing.Size(94, 17);
            this.checkBoxSoldviaScale.TabIndex = 9;
            this.checkBoxSoldviaScale.Text = "Sold via Scale";
            this.checkBoxSoldviaScale.UseVisualStyleBackColor = true;
            // 
            // checkBoxPermitInOtherRecipe
            // 
            this.checkBoxPermitInOtherRecipe.AutoSize = true;
            this.checkBoxPermitInOtherRecipe.Location = new System.Drawing.Point(6, 249);
            this.checkBoxPermitInOtherRecipe.Name = "checkBoxPermitInOtherRecipe";
            this.checkBoxPermitInOtherRecipe.Size = new System.Drawing.Size(177, 17);
            this.checkBoxPermitInOtherRecipe.TabIndex = 8;
            this.checkBoxPermitInOtherRecipe.Text = "Permitted within Another Recipe";
            this.checkBoxPermitInOtherRecipe.UseVisualStyleBackColor = true;
            // 
            // checkBoxSmallerUnit
            // 
            this.checkBoxSmallerUnit.AutoSize = true;
            this.checkBoxSmallerUnit.Location = new System.Drawing.Point(6, 203);
            this.checkBoxSmallerUnit.Name = "checkBoxSmallerUnit";
            this.checkBoxSmallerUnit.Size = new System.Drawing.Size(82, 17);
            this.checkBoxSmallerUnit.TabIndex = 7;
            this.checkBoxSmallerUnit.Text = "Smaller Unit";
            this.checkBoxSmallerUnit.UseVisualStyleBackColor = true;
            // 
            // checkBoxRecipeProduct
            // 
            this.checkBoxRecipeProduct.AutoSize = true;
            this.checkBoxRecipeProduct.Location = new System.Drawing.Point(6, 180);
            this.checkBoxRecipeProduct.Name = "checkBoxRecipeProduct";
            this.checkBoxRecipeProduct.Size = new System.Drawing.Size(100, 17);
            this.checkBoxRecipeProduct.TabIndex = 6;
            this.checkBoxRecipeProduct.Text = "Recipe Product";
            this.checkBoxRecipeProduct.UseVisualStyleBackColor = true;
            // 
            // checkBoxCanBeSoldDbl
            // 
            this.checkBoxCanBeSoldDbl.AutoSize = true;
            this.checkBoxCanBeSoldDbl.Location = new System.Drawing.Point(6, 157);
            this.checkBoxCanBeSoldDbl.Name = "checkBoxCanBeSoldDbl";
            this.checkBoxCanBeSoldDbl.Size = new System.Drawing.Size(135, 17);
            this.checkBoxCanBeSoldDbl.TabIndex = 5;
            this.checkBoxCanBeSoldDbl.Text = "Can be Sold as Double";
            this.checkBoxCanBeSoldDbl.UseVisualStyleBackColor = true;
            // 
            // checkBoxBulkProduct
            // 
            this.checkBoxBulkProduct.AutoSize = true;
            this.checkBoxBulkProduct.Location = new System.Drawing.Point(6, 111);
            this.checkBoxBulkProduct.Name = "checkBoxBulkProduct";
            this.checkBoxBulkProduct.Size = new System.Drawing.Size(87, 17);
            this.checkBoxBulkProduct.TabIndex = 4;
            this.checkBoxBulkProduct.Text = "Bulk Product";
            this.checkBoxBulkProduct.UseVisualStyleBackColor = true;
            // 
            // checkBoxCanBePurchased
            // 
            this.checkBoxCanBePurchased.AutoSize = true;
            this.checkBoxCanBePurchased.Location = new System.Drawing.Point(6, 88);
            this.checkBoxCanBePurchased.Name = "checkBoxCanBePurchased";
            this.checkBoxCanBePurchased.Size = new System.Drawing.Size(114, 17);
            this.checkBoxCanBePurchased.TabIndex = 3;
            this.checkBoxCanBePurchased.Text = "Can be Purchased";
            this.checkBoxCanBePurchased.UseVisualStyleBackColor = true;
            // 
            // checkBoxCanBeIssued
            // 
            this.checkBoxCanBeIssued.AutoSize = true;
            this.checkBoxCanBeIssued.Location = new System.Drawing.Point(6, 65);
            this.checkBoxCanBeIssued.Name = "checkBoxCanBeIssued";
            this.checkBoxCanBeIssued.Size = new System.Drawing.Size(94, 17);
            this.checkBoxCanBeIssued.TabIndex = 2;
            this.checkBoxCanBeIssued.Text = "Can be Issued";
            this.checkBoxCanBeIssued.UseVisualStyleBackColor = true;
            // 
            // checkBoxCanBeSold
            // 
            this.checkBoxCanBeSold.AutoSize = true;
            this.checkBoxCanBeSold.Location = new System.Drawing.Point(6, 42);
            this.checkBoxCanBeSold.Name = "checkBoxCanBeSold";
            this.checkBoxCanBeSold.Size = new System.Drawing.Size(84, 17);
            this.checkBoxCanBeSold.TabIndex = 1;
            this.checkBoxCanBeSold.Text = "Can be Sold";
            this.checkBoxCanBeSold.UseVisualStyleBackColor = true;
            // 
            // checkBoxStockControl
            // 
            this.checkBoxStockControl.AutoSize = true;
            this.checkBoxStockControl.Location = new System.Drawing.Point(6, 19);
            this.checkBoxStockControl.Name = "checkBoxStockControl";
            this.checkBoxStockControl.Size = new System.Drawing.Size(90, 17);
            this.checkBoxStockControl.TabIndex = 0;
            this.checkBoxStockControl.Text = "Stock Control";
            this.checkBoxStockControl.UseVisualStyleBackColor = true;
            // 
            // checkBoxInclZeroVariances
            // 
            this.checkBoxInclZeroVariances.AutoSize = true;
            this.checkBoxInclZeroVariances.Location = new System.Drawing.Point(6, 134);
            this.checkBoxInclZeroVariances.Name = "checkBoxInclZeroVariances";
            this.checkBoxInclZeroVariances.Size = new System.Drawing.Size(136, 17);
            this.checkBoxInclZeroVariances.TabIndex = 9;
            this.checkBoxInclZeroVariances.Text = "Include Zero Variances";
            this.checkBoxInclZeroVariances.UseVisualStyleBackColor = true;
            this.checkBoxInclZeroVariances.Visible = false;
            // 
            // StockControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(1114, 1071);
            this.Controls.Add(this.groupBoxProdListInclude);
            this.Controls.Add(this.checkBoxIncludeSemperVariance);
            this.Controls.Add(this.checkBoxInclZeroVariances);
            this.Controls.Add(this.priceListGroupBox);
            this.Controls.Add(this.OrderByGroupBox);
            this.Controls.Add(this.GoodsMarginGroupBox);
            this.Controls.Add(this.StockTakeListView);
            this.Controls.Add(this.FilterGroupBox);
            this.Controls.Add(this.StorageGroupBox);
            this.Controls.Add(this.DateGroupBox);
            this.Controls.Add(this.GenerateButton);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.SortingGroupBox);
            this.Controls.Add(this.UsersComboBox);
            this.Controls.Add(this.UserLabel);
            this.Controls.Add(this.ReportNameGroupBox);
            this.Controls.Add(this.NumberLabel);
            this.Controls.Add(this.NumberTextBox);
            this.Controls.Add(this.EndDateLabel);
            this.Controls.Add(this.StartDateLabel);
            this.Controls.Add(this.EndDatePicker);
            this.Controls.Add(this.StartDatePicker);
            this.Controls.Add(this.DisplayGroupBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "StockControl";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Report";
            this.ReportNameGroupBox.ResumeLayout(false);
            this.SortingGroupBox.ResumeLayout(false);
            this.SortingGroupBox.PerformLayout();
            this.DisplayGroupBox.ResumeLayout(false);
            this.DisplayGroupBox.PerformLayout();
            this.groupBoxSort.ResumeLayout(false);
            this.groupBoxSort.PerformLayout();
            this.DateGroupBox.ResumeLayout(false);
            this.DateGroupBox.PerformLayout();
            this.StorageGroupBox.ResumeLayout(false);
            this.FilterGroupBox.ResumeLayout(false);
            this.GoodsMarginGroupBox.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.OrderByGroupBox.ResumeLayout(false);
            this.OrderByGroupBox.PerformLayout();
            this.priceListGroupBox.ResumeLayout(false);
            this.priceListGroupBox.PerformLayout();
            this.groupBoxProdListInclude.ResumeLayout(false);
            this.groupBoxProdListInclude.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.DateTimePicker StartDatePicker;
        private System.Windows.Forms.DateTimePicker EndDatePicker;
        private System.Windows.Forms.Label StartDateLabel;
        private System.Windows.Forms.Label EndDateLabel;
        private System.Windows.Forms.TextBox NumberTextBox;
        private System.Windows.Forms.Label NumberLabel;
        private System.Windows.Forms.GroupBox ReportNameGroupBox;
        private System.Windows.Forms.Label ReportNameLabel;
        private System.Windows.Forms.Button CloseButton;
        private System.Windows.Forms.Button GenerateButton;
        private System.Windows.Forms.Label UserLabel;
        private System.Windows.Forms.ComboBox UsersComboBox;
        private System.Windows.Forms.GroupBox SortingGroupBox;
        private System.Windows.Forms.RadioButton DateSortRadioButton;
        private System.Windows.Forms.RadioButton SupplierSortRadioButton;
        private System.Windows.Forms.GroupBox DisplayGroupBox;
        private System.Windows.Forms.Label labelSummariseBy;
        private System.Windows.Forms.RadioButton SubCategoryRadioButton;
        private System.Windows.Forms.RadioButton DetailRadioButton;
        private System.Windows.Forms.RadioButton CategoryRadioButton;
        private System.Windows.Forms.GroupBox groupBoxSort;
        private System.Windows.Forms.RadioButton radioButtonCategorySort;
        private System.Windows.Forms.RadioButton radioButtonProductSort;
        private System.Windows.Forms.GroupBox DateGroupBox;
        private System.Windows.Forms.RadioButton CreatedRadioButton;
        private System.Windows.Forms.RadioButton EffectiveRadioButton;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox FromStorageComboBox;
        private System.Windows.Forms.ComboBox ToStorageComboBox;
        private System.Windows.Forms.GroupBox StorageGroupBox;
        private System.Windows.Forms.GroupBox FilterGroupBox;
        private System.Windows.Forms.ComboBox SubCategoryComboBox;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ComboBox CategoryComboBox;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox ProductsComboBox;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ListView StockTakeListView;
        private System.Windows.Forms.ColumnHeader StorageAreaHeader;
        private System.Windows.Forms.ColumnHeader StockTakeTimeHeader;
        private System.Windows.Forms.ComboBox StorageAreaGMComboBox;
        private System.Windows.Forms.Label StorageAreaLabel;
        private System.Windows.Forms.GroupBox GoodsMarginGroupBox;
        private System.Windows.Forms.ComboBox CategoryGMComboBox;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton NonStockRadioButton;
        private System.Windows.Forms.RadioButton OnlyStockRadioButton;
        private System.Windows.Forms.GroupBox OrderByGroupBox;
        private System.Windows.Forms.RadioButton NoneRadioButton;
        private System.Windows.Forms.RadioButton CatRadioButton;
        private System.Windows.Forms.RadioButton CatSubRadioButton;
        private System.Windows.Forms.GroupBox priceListGroupBox;
        private System.Windows.Forms.Label RateLbl;
        private System.Windows.Forms.ComboBox rateComboBox;
        private System.Windows.Forms.CheckBox pricelistCbx;
        private System.Windows.Forms.CheckBox checkBoxIncludeSemperVariance;
        private System.Windows.Forms.GroupBox groupBoxProdListInclude;
        private System.Windows.Forms.CheckBox checkBoxStockControl;
        private System.Windows.Forms.CheckBox checkBoxPermitInOtherRecipe;
        private System.Windows.Forms.CheckBox checkBoxSmallerUnit;
        private System.Windows.Forms.CheckBox checkBoxRecipeProduct;
        private System.Windows.Forms.CheckBox checkBoxCanBeSoldDbl;
        private System.Windows.Forms.CheckBox checkBoxBulkProduct;
        private System.Windows.Forms.CheckBox checkBoxCanBePurchased;
        private System.Windows.Forms.CheckBox checkBoxCanBeIssued;
        private System.Windows.Forms.CheckBox checkBoxCanBeSold;
        private System.Windows.Forms.CheckBox checkBoxIncludeInactiveProds;
        private System.Windows.Forms.CheckBox checkBoxSoldviaScale;
        private System.Windows.Forms.CheckBox checkBoxInclZeroVariances;
    }
}
