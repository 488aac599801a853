namespace WelroVex
{
    partial class FennolioModifierRules
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ListView ModifierRulesListView;
        private System.Windows.Forms.CheckBox MonCheckBox;
        private System.Windows.Forms.Label ValidForLabel;
        private System.Windows.Forms.CheckBox TueCheckBox;
        private System.Windows.Forms.CheckBox WedCheckBox;
        private System.Windows.Forms.CheckBox ThurCheckBox;
        private System.Windows.Forms.CheckBox FriCheckBox;
        private System.Windows.Forms.CheckBox SatCheckBox;
        private System.Windows.Forms.CheckBox SunCheckBox;
        private System.Windows.Forms.Label ReplaceValueXLabel;
        private System.Windows.Forms.Label ReplaceValueYLabel;
        private System.Windows.Forms.TextBox ReplaceValueXTextBox;
        private System.Windows.Forms.TextBox ReplaceValueYTextBox;
        private System.Windows.Forms.Label FromLabel;
        private System.Windows.Forms.Label ToLabel;
        private System.Windows.Forms.Button CancelButton;
        private System.Windows.Forms.ColumnHeader ModifierRules;
        private System.Windows.Forms.ListView ActiveRulesListView;
        private System.Windows.Forms.ColumnHeader ActiveRules;
        private System.Windows.Forms.Button AddRuleButton;
        private System.Windows.Forms.DateTimePicker ToDateTimePicker;
        private System.Windows.Forms.DateTimePicker FromDateTimePicker;
        private System.Windows.Forms.Button RemoveButton;
        private System.Windows.Forms.Button RemoveAllButton;
        private System.Windows.Forms.CheckBox ViewDeletedCheckBox;
        private System.Windows.Forms.Button SelectAllButton;
        private System.Windows.Forms.Button DeSelectAllButton;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ModifierRulesListView = new System.Windows.Forms.ListView();
            this.ModifierRules = new System.Windows.Forms.ColumnHeader();
            this.MonCheckBox = new System.Windows.Forms.CheckBox();
            this.ValidForLabel = new System.Windows.Forms.Label();
            this.TueCheckBox = new System.Windows.Forms.CheckBox();
            this.WedCheckBox = new System.Windows.Forms.CheckBox();
            this.ThurCheckBox = new System.Windows.Forms.CheckBox();
            this.FriCheckBox = new System.Windows.Forms.CheckBox();
            this.SatCheckBox = new System.Windows.Forms.CheckBox();
            this.SunCheckBox = new System.Windows.Forms.CheckBox();
            this.ReplaceValueXLabel = new System.Windows.Forms.Label();
            this.ReplaceValueYLabel = new System.Windows.Forms.Label();
            this.ReplaceValueXTextBox = new System.Windows.Forms.TextBox();
            this.ReplaceValueYTextBox = new System.Windows.Forms.TextBox();
            this.FromLabel = new System.Windows.Forms.Label();
            this.ToLabel = new System.Windows.Forms.Label();
            this.CancelButton = new System.Windows.Forms.Button();
            this.ActiveRulesListView = new System.Windows.Forms.ListView();
            this.ActiveRules = new System.Windows.Forms.ColumnHeader();
            this.AddRuleButton = new System.Windows.Forms.Button();
            this.ToDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.FromDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.RemoveButton = new System.Windows.Forms.Button();
            this.RemoveAllButton = new System.Windows.Forms.Button();
            this.ViewDeletedCheckBox = new System.Windows.Forms.CheckBox();
            this.SelectAllButton = new System.Windows.Forms.Button();
            this.DeSelectAllButton = new System.Windows.Forms.Button();
            this.EntireDayCheckBox = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // ModifierRulesListView
            // 
            this.ModifierRulesListView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ModifierRulesListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.ModifierRules});
            this.ModifierRulesListView.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.ModifierRulesListView.FullRowSelect = true;
            this.ModifierRulesListView.HideSelection = false;
            this.ModifierRulesListView.Location = new System.Drawing.Point(12, 12);
            this.ModifierRulesListView.Name = "ModifierRulesListView";
            this.ModifierRulesListView.Size = new System.Drawing.Size(679, 320);
            this.ModifierRulesListView.TabIndex = 15;
            this.ModifierRulesListView.UseCompatibleStateImageBehavior = false;
            this.ModifierRulesListView.View = System.Windows.Forms.View.Details;
            this.ModifierRulesListView.SelectedIndexChanged += new System.EventHandler(this.ModifierRulesListView_SelectedIndexChanged);
            // 
            // ModifierRules
            // 
            this.ModifierRules.Text = "Modifier Rules";
            // 
            // MonCheckBox
            // 
            this.MonCheckBox.AutoSize = true;
            this.MonCheckBox.Location = new System.Drawing.Point(69, 370);
            this.MonCheckBox.Name = "MonCheckBox";
            this.MonCheckBox.Size = new System.Drawing.Size(35, 17);
            this.MonCheckBox.TabIndex = 16;
            this.MonCheckBox.Text = "M";
            this.MonCheckBox.UseVisualStyleBackColor = true;
            // 
            // ValidForLabel
            // 
            this.ValidForLabel.AutoSize = true;
            this.ValidForLabel.Location = new System.Drawing.Point(10, 371);
            this.ValidForLabel.Name = "ValidForLabel";
            this.ValidForLabel.Size = new System.Drawing.Size(57, 13);
            this.ValidForLabel.TabIndex = 17;
            this.ValidForLabel.Text = "Valid For : ";
            // 
            // TueCheckBox
            // 
            this.TueCheckBox.AutoSize = true;
            this.TueCheckBox.Location = new System.Drawing.Point(110, 370);
            this.TueCheckBox.Name = "TueCheckBox";
            this.TueCheckBox.Size = new System.Drawing.Size(33, 17);
            this.TueCheckBox.TabIndex = 18;
            this.TueCheckBox.Text = "T";
            this.TueCheckBox.UseVisualStyleBackColor = true;
            // 
            // WedCheckBox
            // 
            this.WedCheckBox.AutoSize = true;
            this.WedCheckBox.Location = new System.Drawing.Point(151, 370);
            this.WedCheckBox.Name = "WedCheckBox";
            this.WedCheckBox.Size = new System.Drawing.Size(37, 17);
            this.WedCheckBox.TabIndex = 19;
            this.WedCheckBox.Text = "W";
            this.WedCheckBox.UseVisualStyleBackColor = true;
            // 
            // ThurCheckBox
            // 
            this.ThurCheckBox.AutoSize = true;
            this.ThurCheckBox.Location = new System.Drawing.Point(192, 370);
            this.ThurCheckBox.Name = "ThurCheckBox";
            this.ThurCheckBox.Size = new System.Drawing.Size(33, 17);
            this.ThurCheckBox.TabIndex = 20;
            this.ThurCheckBox.Text = "T";
            this.ThurCheckBox.UseVisualStyleBackColor = true;
            // 
            // FriCheckBox
            // 
            this.FriCheckBox.AutoSize = true;
            this.FriCheckBox.Location = new System.Drawing.Point(233, 370);
            this.FriCheckBox.Name = "FriCheckBox";
            this.FriCheckBox.Size = new System.Drawing.Size(32, 17);
            this.FriCheckBox.TabIndex = 21;
            this.FriCheckBox.Text = "F";
            this.FriCheckBox.UseVisualStyleBackColor = true;
            // 
            // SatCheckBox
            // 
            this.SatCheckBox.AutoSize = true;
            this.SatCheckBox.Location = new System.Drawing.Point(274, 370);
            this.SatCheckBox.Name = "SatCheckBox";
            this.SatCheckBox.Size = new System.Drawing.Size(33, 17);
            this.SatCheckBox.TabIndex = 22;
            this.SatCheckBox.Text = "S";
            this.SatCheckBox.UseVisualStyleBackColor = true;
            // 
            // SunCheckBox
            // 
            this.SunCheckBox.AutoSize = true;
            this.SunCheckBox.Location = new System.Drawing.Point(315, 370);
            this.SunCheckBox.Name = "SunCheckBox";
            this.SunCheckBox.Size = new System.Drawing.Size(33, 17);
            this.SunCheckBox.TabIndex = 23;
            this.SunCheckBox.Text = "S";
            this.SunCheckBox.UseVisualStyleBackColor = true;
            // 
            // ReplaceValueXLabel
            // 
            this.ReplaceValueXLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ReplaceValueXLabel.AutoSize = true;
            this.ReplaceValueXLabel.Location = new System.Drawing.Point(327, 342);
            this.ReplaceValueXLabel.Name = "ReplaceValueXLabel";
            this.ReplaceValueXLabel.Size = new System.Drawing.Size(93, 13);
            this.ReplaceValueXLabel.TabIndex = 24;
            this.ReplaceValueXLabel.Text = "Replace Value X :";
            // 
            // ReplaceValueYLabel
            // 
            this.ReplaceValueYLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ReplaceValueYLabel.AutoSize = true;
            this.ReplaceValueYLabel.Location = new System.Drawing.Point(512, 342);
            this.ReplaceValueYLabel.Name = "ReplaceValueYLabel";
            this.ReplaceValueYLabel.Size = new System.Drawing.Size(93, 13);
            this.ReplaceValueYLabel.TabIndex = 25;
            this.ReplaceValueYLabel.Text = "Replace Value Y :";
            // 
            // ReplaceValueXTextBox
            // 
            this.ReplaceValueXTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ReplaceValueXTextBox.Location = new System.Drawing.Point(425, 339);
            this.ReplaceValueXTextBox.Name = "ReplaceValueXTextBox";
            this.ReplaceValueXTextBox.Size = new System.Drawing.Size(80, 20);
            this.ReplaceValueXTextBox.TabIndex = 26;
            // 
            // ReplaceValueYTextBox
            // 
            this.ReplaceValueYTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ReplaceValueYTextBox.Location = new System.Drawing.Point(611, 339);
            this.ReplaceValueYTextBox.Name = "ReplaceValueYTextBox";
            this.ReplaceValueYTextBox.Size = new System.Drawing.Size(80, 20);
            this.ReplaceValueYTextBox.TabIndex = 27;
            // 
            // FromLabel
            // 
            this.FromLabel.AutoSize = true;
            this.FromLabel.Location = new System.Drawing.Point(8, 342);
            this.FromLabel.Name = "FromLabel";
            this.FromLabel.Size = new System.Drawing.Size(69, 13);
            this.FromLabel.TabIndex = 29;
            this.FromLabel.Text = "From Value : ";
            // 
            // ToLabel
            // 
            this.ToLabel.AutoSize = true;
            this.ToLabel.Location = new System.Drawing.Point(137, 342);
            this.ToLabel.Name = "ToLabel";
            this.ToLabel.Size = new System.Drawing.Size(59, 13);
            this.ToLabel.TabIndex = 31;
            this.ToLabel.Text = "To Value : ";
            // 
            // CancelButton
            // 
            this.CancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.CancelButton.Location = new System.Drawing.Point(606, 722);
            this.CancelButton.Name = "CancelButton";
            this.CancelButton.Size = new System.Drawing.Size(85, 25);
            this.CancelButton.TabIndex = 114;
            this.CancelButton.Text = "Close";
            this.CancelButton.UseVisualStyleBackColor = true;
            this.CancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // ActiveRulesListView
            // 
            this.ActiveRulesListView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ActiveRulesListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.ActiveRules});
            this.ActiveRulesListView.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.ActiveRulesListView.FullRowSelect = true;
            this.ActiveRulesListView.HideSelection = false;
            this.ActiveRulesListView.Location = new System.Drawing.Point(12, 396);
            this.ActiveRulesListView.Name = "ActiveRulesListView";
            this.ActiveRulesListView.Size = new System.Drawing.Size(679, 320);
            this.ActiveRulesListView.TabIndex = 116;
            this.ActiveRulesListView.UseCompatibleStateImageBehavior = false;
            this.ActiveRulesListView.View = System.Windows.Forms.View.Details;
            // 
            // ActiveRules
            // 
            this.ActiveRules.Text = "Active Rules";
            this.ActiveRules.Width = this.ActiveRulesListView.Width;
            // 
            // AddRuleButton
            // 
            this.AddRuleButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.AddRuleButton.Location = new System.Drawing.Point(606, 365);
            this.AddRuleButton.Name = "AddRuleButton";
            this.AddRuleButton.Size = new System.Drawing.Size(85, 25);
            this.AddRuleButton.TabIndex = 117;
            this.AddRuleButton.Text = "Add";
            this.AddRuleButton.UseVisualStyleBackColor = true;
            this.AddRuleButton.Click += new System.EventHandler(this.AddRuleButton_Click);
            // 
            // ToDateTimePicker
            // 
            this.ToDateTimePicker.CustomFormat = "HH:mm";
            this.ToDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.ToDateTimePicker.Location = new System.Drawing.Point(197, 339);
            this.ToDateTimePicker.Name = "ToDateTimePicker";
            this.ToDateTimePicker.ShowUpDown = true;
            this.ToDateTimePicker.Size = new System.Drawing.Size(55, 20);
            this.ToDateTimePicker.TabIndex = 30;
            // 
            // FromDateTimePicker
            // 
            this.FromDateTimePicker.CustomFormat = "HH:mm";
            this.FromDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.FromDateTimePicker.Location = new System.Drawing.Point(79, 339);
            this.FromDateTimePicker.Name = "FromDateTimePicker";
            this.FromDateTimePicker.ShowUpDown = true;
            this.FromDateTimePicker.Size = new System.Drawing.Size(55, 20);
            this.FromDateTimePicker.TabIndex = 28;
            // 
            // RemoveButton
            // 
            this.RemoveButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.RemoveButton.Location = new System.Drawing.Point(12, 722);
            this.RemoveButton.Name = "RemoveButton";
            this.RemoveButton.Size = new System.Drawing.Size(85, 25);
            this.RemoveButton.TabIndex = 118;
            this.RemoveButton.Text = "Remove";
            this.RemoveButton.UseVisualStyleBackColor = true;
            this.RemoveButton.Click += new System.EventHandler(this.RemoveButton_Click);
            // 
            // RemoveAllButton
            // 
            this.RemoveAllButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.RemoveAllButton.Location = new System.Drawing.Point(103, 722);
            this.RemoveAllButton.Name = "RemoveAllButton";
            this.RemoveAllButton.Size = new System.Drawing.Size(85, 25);
            this.RemoveAllButton.TabIndex = 119;
            this.RemoveAllButton.Text = "Remove All";
            this.RemoveAllButton.UseVisualStyleBackColor = true;
            this.RemoveAllButton.Click += new System.EventHandler(this.RemoveAllButton_Click);
            // 
            // ViewDeletedCheckBox
            // 
            this.ViewDeletedCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ViewDeletedCheckBox.AutoSize = true;
            this.ViewDeletedCheckBox.ForeColor = System.Drawing.Color.Red;
            this.ViewDeletedCheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ViewDeletedCheckBox.Location = new System.Drawing.Point(194, 727);
            this.ViewDeletedCheckBox.Name = "ViewDeletedCheckBox";
            this.ViewDeletedCheckBox.Size = new System.Drawing.Size(89, 17);
            this.ViewDeletedCheckBox.TabIndex = 120;
            this.ViewDeletedCheckBox.Text = "View Deleted";
            this.ViewDeletedCheckBox.UseVisualStyleBackColor = true;
            this.ViewDeletedCheckBox.CheckedChanged += new System.EventHandler(this.ViewDeletedCheckBox_CheckedChanged);
            // 
            // SelectAllButton
            // 
            this.SelectAllButton.Location = new System.Drawing.Point(354, 365);
            this.SelectAllButton.Name = "SelectAllButton";
            this.SelectAllButton.Size = new System.Drawing.Size(85, 25);
            this.SelectAllButton.TabIndex = 121;
            this.SelectAllButton.Text = "Select All";
            this.SelectAllButton.UseVisualStyleBackColor = true;
            this.SelectAllButton.Click += new System.EventHandler(this.SelectAllButton_Click);
            // 
            // DeSelectAllButton
            // 
            this.DeSelectAllButton.Location = new System.Drawing.Point(445, 365);
            this.DeSelectAllButton.Name = "DeSelectAllButton";
            this.DeSelectAllButton.Size = new System.Drawing.Size(85, 25);
            this.DeSelectAllButton.TabIndex = 122;
            this.DeSelectAllButton.Text = "De-Select All";
            this.DeSelectAllButton.UseVisualStyleBackColor = true;
            this.DeSelectAllButton.Click += new System.EventHandler(this.DeSelectAllButton_Click);
            // 
            // EntireDayCheckBox
            // 
            this.EntireDayCheckBox.AutoSize = true;
            this.EntireDayCheckBox.Location = new System.Drawing.Point(258, 341);
            this.EntireDayCheckBox.Name = "EntireDayCheckBox";
            this.EntireDayCheckBox.Size = new System.Drawing.Size(62, 17);
            this.EntireDayCheckBox.TabIndex = 159;
            this.EntireDayCheckBox.Text = "Full day";
            this.EntireDayCheckBox.UseVisualStyleBackColor = true;
            this.EntireDayCheckBox.CheckedChanged += new System.EventHandler(this.EntireDayCheckBox_CheckedChanged);
            // 
            // FennolioModifierRules
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(703, 759);
            this.Controls.Add(this.EntireDayCheckBox);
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
            this.Controls.Add(this.ReplaceValueYTextBox);
            this.Controls.Add(this.ReplaceValueXTextBox);
            this.Controls.Add(this.ReplaceValueYLabel);
            this.Controls.Add(this.ReplaceValueXLabel);
            this.Controls.Add(this.SunCheckBox);
            this.Controls.Add(this.SatCheckBox);
            this.Controls.Add(this.FriCheckBox);
            this.Controls.Add(this.ThurCheckBox);
            this.Controls.Add(this.WedCheckBox);
            this.Controls.Add(this.TueCheckBox);
            this.Controls.Add(this.ValidForLabel);
            this.Controls.Add(this.MonCheckBox);
            this.Controls.Add(this.ModifierRulesListView);
            this.MaximumSize = new System.Drawing.Size(711, 790);
            this.MinimumSize = new System.Drawing.Size(711, 790);
            this.Name = "FennolioModifierRules";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Modifier Rules";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
