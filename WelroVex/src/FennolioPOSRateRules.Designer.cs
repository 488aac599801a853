namespace WelroVex
{
    partial class FennolioPosRateRules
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.DeSelectAllButton = new System.Windows.Forms.Button();
            this.SelectAllButton = new System.Windows.Forms.Button();
            this.ViewDeletedCheckBox = new System.Windows.Forms.CheckBox();
            this.RemoveAllButton = new System.Windows.Forms.Button();
            this.RemoveButton = new System.Windows.Forms.Button();
            this.AddRuleButton = new System.Windows.Forms.Button();
            this.ActiveRulesListView = new System.Windows.Forms.ListView();
            this.ActiveRules = new System.Windows.Forms.ColumnHeader();
            this.Terminal = new System.Windows.Forms.ColumnHeader();
            this.CancelButton = new System.Windows.Forms.Button();
            this.ToLabel = new System.Windows.Forms.Label();
            this.ToDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.FromLabel = new System.Windows.Forms.Label();
            this.FromDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.ReplaceValue2TextBox = new System.Windows.Forms.TextBox();
            this.ReplaceValue1TextBox = new System.Windows.Forms.TextBox();
            this.ReplaceValue2Label = new System.Windows.Forms.Label();
            this.ReplaceValue1Label = new System.Windows.Forms.Label();
            this.SunCheckBox = new System.Windows.Forms.CheckBox();
            this.SatCheckBox = new System.Windows.Forms.CheckBox();
            this.FriCheckBox = new System.Windows.Forms.CheckBox();
            this.ThurCheckBox = new System.Windows.Forms.CheckBox();
            this.WedCheckBox = new System.Windows.Forms.CheckBox();
            this.TueCheckBox = new System.Windows.Forms.CheckBox();
            this.ValidForLabel = new System.Windows.Forms.Label();
            this.MonCheckBox = new System.Windows.Forms.CheckBox();
            this.PosRateRulesListView = new System.Windows.Forms.ListView();
            this.PosRateRules = new System.Windows.Forms.ColumnHeader();
            this.ReplaceValue4TextBox = new System.Windows.Forms.TextBox();
            this.ReplaceValue3TextBox = new System.Windows.Forms.TextBox();
            this.ReplaceValue4Label = new System.Windows.Forms.Label();
            this.ReplaceValue3Label = new System.Windows.Forms.Label();
            this.RateComboBox = new System.Windows.Forms.ComboBox();
            this.ProductComboBox = new System.Windows.Forms.ComboBox();
            this.CategoryComboBox = new System.Windows.Forms.ComboBox();
            this.RateLabel = new System.Windows.Forms.Label();
            this.ProductLabel = new System.Windows.Forms.Label();
            this.CatogaryLabel = new System.Windows.Forms.Label();
            this.EntireDayCheckBox = new System.Windows.Forms.CheckBox();
            this.TerminalLabel = new System.Windows.Forms.Label();
            this.TerminalComboBox = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // DeSelectAllButton
            // 
            this.DeSelectAllButton.Location = new System.Drawing.Point(696, 315);
            this.DeSelectAllButton.Name = "DeSelectAllButton";
            this.DeSelectAllButton.Size = new System.Drawing.Size(85, 25);
            this.DeSelectAllButton.TabIndex = 13;
            this.DeSelectAllButton.Text = "De-Select All";
            this.DeSelectAllButton.UseVisualStyleBackColor = true;
            this.DeSelectAllButton.Click += new System.EventHandler(this.DeSelectAllButton_Click);
            // 
            // SelectAllButton
            // 
            this.SelectAllButton.Location = new System.Drawing.Point(605, 315);
            this.SelectAllButton.Name = "SelectAllButton";
            this.SelectAllButton.Size = new System.Drawing.Size(85, 25);
            this.SelectAllButton.TabIndex = 12;
            this.SelectAllButton.Text = "Select All";
            this.SelectAllButton.UseVisualStyleBackColor = true;
            this.SelectAllButton.Click += new System.EventHandler(this.SelectAllButton_Click);
            // 
            // ViewDeletedCheckBox
            // 
            this.ViewDeletedCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ViewDeletedCheckBox.AutoSize = true;
            this.ViewDeletedCheckBox.ForeColor = System.Drawing.Color.Red;
            this.ViewDeletedCheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ViewDeletedCheckBox.Location = new System.Drawing.Point(194, 705);
            this.ViewDeletedCheckBox.Name = "ViewDeletedCheckBox";
            this.ViewDeletedCheckBox.Size = new System.Drawing.Size(89, 17);
            this.ViewDeletedCheckBox.TabIndex = 26;
            this.ViewDeletedCheckBox.Text = "View Deleted";
            this.ViewDeletedCheckBox.UseVisualStyleBackColor = true;
            this.ViewDeletedCheckBox.CheckedChanged += new System.EventHandler(this.ViewDeletedCheckBox_CheckedChanged);
            // 
            // RemoveAllButton
            // 
            this.RemoveAllButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.RemoveAllButton.Location = new System.Drawing.Point(103, 700);
            this.RemoveAllButton.Name = "RemoveAllButton";
            this.RemoveAllButton.Size = new System.Drawing.Size(85, 25);
            this.RemoveAllButton.TabIndex = 25;
            this.RemoveAllButton.Text = "Remove All";
            this.RemoveAllButton.UseVisualStyleBackColor = true;
            this.RemoveAllButton.Click += new System.EventHandler(this.RemoveAllButton_Click);
            // 
            // RemoveButton
            // 
            this.RemoveButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.RemoveButton.Location = new System.Drawing.Point(12, 700);
            this.RemoveButton.Name = "RemoveButton";
            this.RemoveButton.Size = new System.Drawing.Size(85, 25);
            this.RemoveButton.TabIndex = 24;
            this.RemoveButton.Text = "Remove";
            this.RemoveButton.UseVisualStyleBackColor = true;
            this.RemoveButton.Click += new System.EventHandler(this.RemoveButton_Click);
            // 
            // AddRuleButton
            // 
            this.AddRuleButton.Location = new System.Drawing.Point(696, 366);
            this.AddRuleButton.Name = "AddRuleButton";
            this.AddRuleButton.Size = new System.Drawing.Size(85, 25);
            this.AddRuleButton.TabIndex = 22;
            this.AddRuleButton.Text = "Add";
            this.AddRuleButton.UseVisualStyleBackColor = true;
            this.AddRuleButton.Click += new System.EventHandler(this.AddRuleButton_Click);
            // 
            // ActiveRulesListView
            // 
            this.ActiveRulesListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ActiveRulesListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.ActiveRules,
            this.Terminal});
            this.ActiveRulesListView.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.ActiveRulesListView.FullRowSelect = true;
            this.ActiveRulesListView.HideSelection = false;
            this.ActiveRulesListView.Location = new System.Drawing.Point(12, 397);
            this.ActiveRulesListView.Name = "ActiveRulesListView";
            this.ActiveRulesListView.Size = new System.Drawing.Size(769, 297);
            this.ActiveRulesListView.TabIndex = 23;
            this.ActiveRulesListView.UseCompatibleStateImageBehavior = false;
            this.ActiveRulesListView.View = System.Windows.Forms.View.Details;
            // 
            // ActiveRules
            // 
            this.ActiveRules.Text = "Active Rules";
            this.ActiveRules.Width = this.ActiveRulesListView.Width;
            // 
            // Terminal
            // 
            this.Terminal.Text = "Terminal";
            // 
            // CancelButton
            // 
            this.CancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.CancelButton.Location = new System.Drawing.Point(696, 700);
            this.CancelButton.Name = "CancelButton";
            this.CancelButton.Size = new System.Drawing.Size(85, 25);
            this.CancelButton.TabIndex = 27;
            this.CancelButton.Text = "Close";
            this.CancelButton.UseVisualStyleBackColor = true;
            this.CancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // ToLabel
            // 
            this.ToLabel.AutoSize = true;
            this.ToLabel.Location = new System.Drawing.Point(108, 321);
            this.ToLabel.Name = "ToLabel";
            this.ToLabel.Size = new System.Drawing.Size(29, 13);
            this.ToLabel.TabIndex = 101;
            this.ToLabel.Text = "To : ";
            // 
            // ToDateTimePicker
            // 
            this.ToDateTimePicker.CustomFormat = "HH:mm";
            this.ToDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.ToDateTimePicker.Location = new System.Drawing.Point(138, 318);
            this.ToDateTimePicker.Name = "ToDateTimePicker";
            this.ToDateTimePicker.ShowUpDown = true;
            this.ToDateTimePicker.Size = new System.Drawing.Size(55, 20);
            this.ToDateTimePicker.TabIndex = 3;
            // 
            // FromLabel
            // 
            this.FromLabel.AutoSize = true;
            this.FromLabel.Location = new System.Drawing.Point(7, 321);
            this.FromLabel.Name = "FromLabel";
            this.FromLabel.Size = new System.Drawing.Size(39, 13);
            this.FromLabel.TabIndex = 100;
            this.FromLabel.Text = "From : ";
            // 
            // FromDateTimePicker
            // 
            this.FromDateTimePicker.CustomFormat = "HH:mm";
            this.FromDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.FromDateTimePicker.Location = new System.Drawing.Point(49, 318);
            this.FromDateTimePicker.Name = "FromDateTimePicker";
            this.FromDateTimePicker.ShowUpDown = true;
            this.FromDateTimePicker.Size = new System.Drawing.Size(55, 20);
            this.FromDateTimePicker.TabIndex = 2;
            // 
            // ReplaceValue2TextBox
            // 
            this.ReplaceValue2TextBox.Location = new System.Drawing.Point(465, 369);
            this.ReplaceValue2TextBox.Name = "ReplaceValue2TextBox";
            this.ReplaceValue2TextBox.Size = new System.Drawing.Size(60, 20);
            this.ReplaceValue2TextBox.TabIndex = 20;
            // 
            // ReplaceValue1TextBox
            // 
            this.ReplaceValue1TextBox.Location = new System.Drawing.Point(465, 343);
            this.ReplaceValue1TextBox.Name = "ReplaceValue1TextBox";
            this.ReplaceValue1TextBox.Size = new System.Drawing.Size(60, 20);
            this.ReplaceValue1TextBox.TabIndex = 16;
            // 
            // ReplaceValue2Label
            // 
            this.ReplaceValue2Label.AutoSize = true;
            this.ReplaceValue2Label.Location = new System.Drawing.Point(366, 372);
            this.ReplaceValue2Label.Name = "ReplaceValue2Label";
            this.ReplaceValue2Label.Size = new System.Drawing.Size(92, 13);
            this.ReplaceValue2Label.TabIndex = 109;
            this.ReplaceValue2Label.Text = "Replace Value 2 :";
            // 
            // ReplaceValue1Label
            // 
            this.ReplaceValue1Label.AutoSize = true;
            this.ReplaceValue1Label.Location = new System.Drawing.Point(367, 346);
            this.ReplaceValue1Label.Name = "ReplaceValue1Label";
            this.ReplaceValue1Label.Size = new System.Drawing.Size(92, 13);
            this.ReplaceValue1Label.TabIndex = 106;
            this.ReplaceValue1Label.Text = "Replace Value 1 :";
            // 
            // SunCheckBox
            // 
            this.SunCheckBox.AutoSize = true;
            this.SunCheckBox.Location = new System.Drawing.Point(566, 320);
            this.SunCheckBox.Name = "SunCheckBox";
            this.SunCheckBox.Size = new System.Drawing.Size(33, 17);
            this.SunCheckBox.TabIndex = 11;
            this.SunCheckBox.Text = "S";
            this.SunCheckBox.UseVisualStyleBackColor = true;
            // 
            // SatCheckBox
            // 
            this.SatCheckBox.AutoSize = true;
            this.SatCheckBox.Location = new System.Drawing.Point(525, 320);
            this.SatCheckBox.Name = "SatCheckBox";
            this.SatCheckBox.Size = new System.Drawing.Size(33, 17);
            this.SatCheckBox.TabIndex = 10;
            this.SatCheckBox.Text = "S";
            this.SatCheckBox.UseVisualStyleBackColor = true;
            // 
            // FriCheckBox
            // 
            this.FriCheckBox.AutoSize = true;
            this.FriCheckBox.Location = new System.Drawing.Point(484, 320);
            this.FriCheckBox.Name = "FriCheckBox";
            this.FriCheckBox.Size = new System.Drawing.Size(32, 17);
            this.FriCheckBox.TabIndex = 9;
            this.FriCheckBox.Text = "F";
            this.FriCheckBox.UseVisualStyleBackColor = true;
            // 
            // ThurCheckBox
            // 
            this.ThurCheckBox.AutoSize = true;
            this.ThurCheckBox.Location = new System.Drawing.Point(443, 320);
            this.ThurCheckBox.Name = "ThurCheckBox";
            this.ThurCheckBox.Size = new System.Drawing.Size(33, 17);
            this.ThurCheckBox.TabIndex = 8;
            this.ThurCheckBox.Text = "T";
            this.ThurCheckBox.UseVisualStyleBackColor = true;
            // 
            // WedCheckBox
            // 
            this.WedCheckBox.AutoSize = true;
            this.WedCheckBox.Location = new System.Drawing.Point(402, 320);
            this.WedCheckBox.Name = "WedCheckBox";
            this.WedCheckBox.Size = new System.Drawing.Size(37, 17);
            this.WedCheckBox.TabIndex = 7;
            this.WedCheckBox.Text = "W";
            this.WedCheckBox.UseVisualStyleBackColor = true;
            // 
            // TueCheckBox
            // 
            this.TueCheckBox.AutoSize = true;
            this.TueCheckBox.Location = new System.Drawing.Point(361, 320);
            this.TueCheckBox.Name = "TueCheckBox";
            this.TueCheckBox.Size = new System.Drawing.Size(33, 17);
            this.TueCheckBox.TabIndex = 6;
            this.TueCheckBox.Text = "T";
            this.TueCheckBox.UseVisualStyleBackColor = true;
            // 
            // ValidForLabel
            // 
            this.ValidForLabel.AutoSize = true;
            this.ValidForLabel.Location = new System.Drawing.Point(263, 321);
            this.ValidForLabel.Name = "ValidForLabel";
            this.ValidForLabel.Size = new System.Drawing.Size(54, 13);
            this.ValidForLabel.TabIndex = 102;
            this.ValidForLabel.Text = "Valid For :";
            // 
            // MonCheckBox
            // 
            this.MonCheckBox.AutoSize = true;
            this.MonCheckBox.Location = new System.Drawing.Point(320, 320);
            this.MonCheckBox.Name = "MonCheckBox";
            this.MonCheckBox.Size = new System.Drawing.Size(35, 17);
            this.MonCheckBox.TabIndex = 5;
            this.MonCheckBox.Text = "M";
            this.MonCheckBox.UseVisualStyleBackColor = true;
            // 
            // PosRateRulesListView
            // 
            this.PosRateRulesListView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.PosRateRulesListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.PosRateRules});
            this.PosRateRulesListView.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.PosRateRulesListView.FullRowSelect = true;
            this.PosRateRulesListView.HideSelection = false;
            this.PosRateRulesListView.Location = new System.Drawing.Point(12, 12);
            this.PosRateRulesListView.Name = "PosRateRulesListView";
            this.PosRateRulesListView.Size = new System.Drawing.Size(769, 297);
            this.PosRateRulesListView.TabIndex = 1;
            this.PosRateRulesListView.UseCompatibleStateImageBehavior = false;
            this.PosRateRulesListView.View = System.Windows.Forms.View.Details;
            this.PosRateRulesListView.SelectedIndexChanged += new System.EventHandler(this.PosRateRulesListView_SelectedIndexChanged);
            // 
            // PosRateRules
            // 
            this.PosRateRules.Text = "POS Rate Rules";
            this.PosRateRules.Width = 989;
            // 
            // ReplaceValue4TextBox
            // 
            this.ReplaceValue4TextBox.Location = new System.Drawing.Point(630, 369);
            this.ReplaceValue4TextBox.Name = "ReplaceValue4TextBox";
            this.ReplaceValue4TextBox.Size = new System.Drawing.Size(60, 20);
            this.ReplaceValue4TextBox.TabIndex = 21;
            // 
            // ReplaceValue3TextBox
            // 
            this.ReplaceValue3TextBox.Location = new System.Drawing.Point(630, 343);
            this.ReplaceValue3TextBox.Name = "ReplaceValue3TextBox";
            this.ReplaceValue3TextBox.Size = new System.Drawing.Size(60, 20);
            this.ReplaceValue3TextBox.TabIndex = 17;
            // 
            // ReplaceValue4Label
            // 
            this.ReplaceValue4Label.AutoSize = true;
            this.ReplaceValue4Label.Location = new System.Drawing.Point(531, 372);
            this.ReplaceValue4Label.Name = "ReplaceValue4Label";
            this.ReplaceValue4Label.Size = new System.Drawing.Size(92, 13);
            this.ReplaceValue4Label.TabIndex = 109;
            this.ReplaceValue4Label.Text = "Replace Value 4 :";
            // 
            // ReplaceValue3Label
            // 
            this.ReplaceValue3Label.AutoSize = true;
            this.ReplaceValue3Label.Location = new System.Drawing.Point(532, 346);
            this.ReplaceValue3Label.Name = "ReplaceValue3Label";
            this.ReplaceValue3Label.Size = new System.Drawing.Size(92, 13);
            this.ReplaceValue3Label.TabIndex = 107;
            this.ReplaceValue3Label.Text = "Replace Value 3 :";
            // 
            // RateComboBox
            // 
            this.RateComboBox.FormattingEnabled = true;
            this.RateComboBox.Location = new System.Drawing.Point(67, 369);
            this.RateComboBox.Name = "RateComboBox";
            this.RateComboBox.Size = new System.Drawing.Size(110, 21);
            this.RateComboBox.TabIndex = 18;
            this.RateComboBox.SelectedIndexChanged += new System.EventHandler(this.RateComboBox_SelectedIndexChanged);
            // 
            // ProductComboBox
            // 
            this.ProductComboBox.FormattingEnabled = true;
            this.ProductComboBox.Location = new System.Drawing.Point(250, 369);
            this.ProductComboBox.Name = "ProductComboBox";
            this.ProductComboBox.Size = new System.Drawing.Size(110, 21);
            this.ProductComboBox.TabIndex = 19;
            this.ProductComboBox.SelectedIndexChanged += new System.EventHandler(this.ProductComboBox_SelectedIndexChanged);
            // 
            // CategoryComboBox
            // 
            this.CategoryComboBox.FormattingEnabled = true;
            this.CategoryComboBox.Location = new System.Drawing.Point(250, 343);
            this.CategoryComboBox.Name = "CategoryComboBox";
            this.CategoryComboBox.Size = new System.Drawing.Size(110, 21);
            this.CategoryComboBox.TabIndex = 15;
            this.CategoryComboBox.SelectedIndexChanged += new System.EventHandler(this.CatogaryComboBox_SelectedIndexChanged);
            // 
            // RateLabel
            // 
            this.RateLabel.AutoSize = true;
            this.RateLabel.Location = new System.Drawing.Point(12, 372);
            this.RateLabel.Name = "RateLabel";
            this.RateLabel.Size = new System.Drawing.Size(39, 13);
            this.RateLabel.TabIndex = 108;
            this.RateLabel.Text = "Rate : ";
            // 
            // ProductLabel
            // 
            this.ProductLabel.AutoSize = true;
            this.ProductLabel.Location = new System.Drawing.Point(195, 372);
            this.ProductLabel.Name = "ProductLabel";
            this.ProductLabel.Size = new System.Drawing.Size(53, 13);
            this.ProductLabel.TabIndex = 108;
            this.ProductLabel.Text = "Product : ";
            // 
            // CatogaryLabel
            // 
            this.CatogaryLabel.AutoSize = true;
            this.CatogaryLabel.Location = new System.Drawing.Point(190, 346);
            this.CatogaryLabel.Name = "CatogaryLabel";
            this.CatogaryLabel.Size = new System.Drawing.Size(58, 13);
            this.CatogaryLabel.TabIndex = 105;
            this.CatogaryLabel.Text = "Category : ";
            // 
            // EntireDayCheckBox
            // 
            this.EntireDayCheckBox.AutoSize = true;
            this.EntireDayCheckBox.Location = new System.Drawing.Point(198, 320);
            this.EntireDayCheckBox.Name = "EntireDayCheckBox";
            this.EntireDayCheckBox.Size = new System.Drawing.Size(62, 17);
            this.EntireDayCheckBox.TabIndex = 4;
            this.EntireDayCheckBox.Text = "Full day";
            this.EntireDayCheckBox.UseVisualStyleBackColor = true;
            this.EntireDayCheckBox.CheckedChanged += new System.EventHandler(this.EntireDayCheckBox_CheckedChanged);
            // 
            // TerminalLabel
            // 
            this.TerminalLabel.AutoSize = true;
            this.TerminalLabel.Location = new System.Drawing.Point(9, 346);
            this.TerminalLabel.Name = "TerminalLabel";
            this.TerminalLabel.Size = new System.Drawing.Size(56, 13);
            this.TerminalLabel.TabIndex = 104;
            this.TerminalLabel.Text = "Terminal : ";
            // 
            // TerminalComboBox
            // 
            this.TerminalComboBox.FormattingEnabled = true;
            this.TerminalComboBox.Location = new System.Drawing.Point(67, 343);
            this.TerminalComboBox.Name = "TerminalComboBox";
            this.TerminalComboBox.Size = new System.Drawing.Size(110, 21);
            this.TerminalComboBox.TabIndex = 14;
            this.TerminalComboBox.SelectedIndexChanged += new System.EventHandler(this.TerminalComboBox_SelectedIndexChanged);
            // 
            // FennolioPosRateRules
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(793, 737);
            this.Controls.Add(this.TerminalLabel);
            this.Controls.Add(this.TerminalComboBox);
            this.Controls.Add(this.EntireDayCheckBox);
            this.Controls.Add(this.CatogaryLabel);
            this.Controls.Add(this.ProductLabel);
            this.Controls.Add(this.RateLabel);
            this.Controls.Add(this.CategoryComboBox);
            this.Controls.Add(this.ProductComboBox);
            this.Controls.Add(this.RateComboBox);
            this.Controls.Add(this.ReplaceValue4TextBox);
            this.Controls.Add(this.ReplaceValue3TextBox);
            this.Controls.Add(this.ReplaceValue4Label);
            this.Controls.Add(this.ReplaceValue3Label);
            this.Controls.Add(this.DeSelectAllButton);
            this.Controls.Add(this.SelectAllButton);
            this.Controls.Add(this.ViewDeletedCheckBox);
            this.Controls.Add(this.RemoveAllButton);
            this.Controls.Add(this.RemoveButton);
            this.Controls.Add(this.AddRuleButton);
            this.Controls.Add(this.ActiveRulesListView);
            this.Controls.Add(this.CancelButton);
            this.Controls.Add(this.ToLabel);
            this.Controls.Add(this.ToDateTimePicker);
            this.Controls.Add(this.FromLabel);
            this.Controls.Add(this.FromDateTimePicker);
            this.Controls.Add(this.ReplaceValue2TextBox);
            this.Controls.Add(this.ReplaceValue1TextBox);
            this.Controls.Add(this.ReplaceValue2Label);
            this.Controls.Add(this.ReplaceValue1Label);
            this.Controls.Add(this.SunCheckBox);
            this.Controls.Add(this.SatCheckBox);
            this.Controls.Add(this.FriCheckBox);
            this.Controls.Add(this.ThurCheckBox);
            this.Controls.Add(this.WedCheckBox);
            this.Controls.Add(this.TueCheckBox);
            this.Controls.Add(this.ValidForLabel);
            this.Controls.Add(this.MonCheckBox);
            this.Controls.Add(this.PosRateRulesListView);
            this.MaximumSize = new System.Drawing.Size(801, 768);
            this.MinimumSize = new System.Drawing.Size(801, 726);
            this.Name = "FennolioPosRateRules";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "POS Rate Rules";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button DeSelectAllButton;
        private System.Windows.Forms.Button SelectAllButton;
        private System.Windows.Forms.CheckBox ViewDeletedCheckBox;
        private System.Windows.Forms.Button RemoveAllButton;
        private System.Windows.Forms.Button RemoveButton;
        private System.Windows.Forms.Button AddRuleButton;
        private System.Windows.Forms.ListView ActiveRulesListView;
        private System.Windows.Forms.ColumnHeader ActiveRules;
        private System.Windows.Forms.Button CancelButton;
        private System.Windows.Forms.Label ToLabel;
        private System.Windows.Forms.DateTimePicker ToDateTimePicker;
        private System.Windows.Forms.Label FromLabel;
        private System.Windows.Forms.DateTimePicker FromDateTimePicker;
        private System.Windows.Forms.TextBox ReplaceValue2TextBox;
        private System.Windows.Forms.TextBox ReplaceValue1TextBox;
        private System.Windows.Forms.Label ReplaceValue2Label;
        private System.Windows.Forms.Label ReplaceValue1Label;
        private System.Windows.Forms.CheckBox SunCheckBox;
        private System.Windows.Forms.CheckBox SatCheckBox;
        private System.Windows.Forms.CheckBox FriCheckBox;
        private System.Windows.Forms.CheckBox ThurCheckBox;
        private System.Windows.Forms.CheckBox WedCheckBox;
        private System.Windows.Forms.CheckBox TueCheckBox;
        private System.Windows.Forms.Label ValidForLabel;
        private System.Windows.Forms.CheckBox MonCheckBox;
        private System.Windows.Forms.ListView PosRateRulesListView;
        private System.Windows.Forms.ColumnHeader PosRateRules;
        private System.Windows.Forms.TextBox ReplaceValue4TextBox;
        private System.Windows.Forms.TextBox ReplaceValue3TextBox;
        private System.Windows.Forms.Label ReplaceValue4Label;
        private System.Windows.Forms.Label ReplaceValue3Label;
        private System.Windows.Forms.ComboBox RateComboBox;
        private System.Windows.Forms.ComboBox ProductComboBox;
        private System.Windows.Forms.ComboBox CategoryComboBox;
        private System.Windows.Forms.Label RateLabel;
        private System.Windows.Forms.Label ProductLabel;
        private System.Windows.Forms.Label CatogaryLabel;
        private System.Windows.Forms.CheckBox EntireDayCheckBox;
        private System.Windows.Forms.Label TerminalLabel;
        private System.Windows.Forms.ComboBox TerminalComboBox;
        private System.Windows.Forms.ColumnHeader Terminal;
    }
}
