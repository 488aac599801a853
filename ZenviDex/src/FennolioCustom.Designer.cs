namespace ZenviDex
{
    partial class FennolioCustom
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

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
            this.CustomGroupBox = new System.Windows.Forms.GroupBox();
            this.CaptureRadioButton = new System.Windows.Forms.RadioButton();
            this.EffectiveRadioButton = new System.Windows.Forms.RadioButton();
            this.SelectionGroupBox = new System.Windows.Forms.GroupBox();
            this.ExpenseTypesRadioButton = new System.Windows.Forms.RadioButton();
            this.ProdTypesRadioButton = new System.Windows.Forms.RadioButton();
            this.PayTypesRadioButton = new System.Windows.Forms.RadioButton();
            this.ProductsRadioButton = new System.Windows.Forms.RadioButton();
            this.TransComboBox = new System.Windows.Forms.ComboBox();
            this.DetailedCheckBox = new System.Windows.Forms.CheckBox();
            this.EndDateLabl = new System.Windows.Forms.Label();
            this.StartDateLabl = new System.Windows.Forms.Label();
            this.EndDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.StartDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.CustomGroupBox.SuspendLayout();
            this.SelectionGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // CustomGroupBox
            // 
            this.CustomGroupBox.Controls.Add(this.CaptureRadioButton);
            this.CustomGroupBox.Controls.Add(this.EffectiveRadioButton);
            this.CustomGroupBox.Controls.Add(this.SelectionGroupBox);
            this.CustomGroupBox.Location = new System.Drawing.Point(0, 55);
            this.CustomGroupBox.Name = "CustomGroupBox";
            this.CustomGroupBox.Size = new System.Drawing.Size(250, 215);
            this.CustomGroupBox.TabIndex = 2;
            this.CustomGroupBox.TabStop = false;
            this.CustomGroupBox.Text = "User Selection";
            // 
            // CaptureRadioButton
            // 
            this.CaptureRadioButton.Location = new System.Drawing.Point(15, 50);
            this.CaptureRadioButton.Name = "CaptureRadioButton";
            this.CaptureRadioButton.Size = new System.Drawing.Size(140, 20);
            this.CaptureRadioButton.TabIndex = 4;
            this.CaptureRadioButton.Text = "Capture Date";
            // 
            // EffectiveRadioButton
            // 
            this.EffectiveRadioButton.Checked = true;
            this.EffectiveRadioButton.Location = new System.Drawing.Point(15, 25);
            this.EffectiveRadioButton.Name = "EffectiveRadioButton";
            this.EffectiveRadioButton.Size = new System.Drawing.Size(140, 20);
            this.EffectiveRadioButton.TabIndex = 3;
            this.EffectiveRadioButton.TabStop = true;
            this.EffectiveRadioButton.Text = "Effective Date";
            // 
            // SelectionGroupBox
            // 
            this.SelectionGroupBox.Controls.Add(this.ExpenseTypesRadioButton);
            this.SelectionGroupBox.Controls.Add(this.ProdTypesRadioButton);
            this.SelectionGroupBox.Controls.Add(this.PayTypesRadioButton);
            this.SelectionGroupBox.Controls.Add(this.ProductsRadioButton);
            this.SelectionGroupBox.Controls.Add(this.TransComboBox);
            this.SelectionGroupBox.Controls.Add(this.DetailedCheckBox);
            this.SelectionGroupBox.Location = new System.Drawing.Point(5, 75);
            this.SelectionGroupBox.Name = "SelectionGroupBox";
            this.SelectionGroupBox.Size = new System.Drawing.Size(240, 135);
            this.SelectionGroupBox.TabIndex = 5;
            this.SelectionGroupBox.TabStop = false;
            this.SelectionGroupBox.Text = "Selection";
            // 
            // ExpenseTypesRadioButton
            // 
            this.ExpenseTypesRadioButton.Location = new System.Drawing.Point(125, 50);
            this.ExpenseTypesRadioButton.Name = "ExpenseTypesRadioButton";
            this.ExpenseTypesRadioButton.Size = new System.Drawing.Size(110, 20);
            this.ExpenseTypesRadioButton.TabIndex = 9;
            this.ExpenseTypesRadioButton.Text = "Expense Types";
            this.ExpenseTypesRadioButton.CheckedChanged += new System.EventHandler(this.ExpenseTypesRadioButton_CheckedChanged);
            // 
            // ProdTypesRadioButton
            // 
            this.ProdTypesRadioButton.Location = new System.Drawing.Point(10, 50);
            this.ProdTypesRadioButton.Name = "ProdTypesRadioButton";
            this.ProdTypesRadioButton.Size = new System.Drawing.Size(110, 20);
            this.ProdTypesRadioButton.TabIndex = 7;
            this.ProdTypesRadioButton.Text = "Product Types";
            this.ProdTypesRadioButton.CheckedChanged += new System.EventHandler(this.ProdTypesRadioButton_CheckedChanged);
            // 
            // PayTypesRadioButton
            // 
            this.PayTypesRadioButton.Location = new System.Drawing.Point(125, 25);
            this.PayTypesRadioButton.Name = "PayTypesRadioButton";
            this.PayTypesRadioButton.Size = new System.Drawing.Size(110, 20);
            this.PayTypesRadioButton.TabIndex = 8;
            this.PayTypesRadioButton.Text = "Payment Types";
            this.PayTypesRadioButton.CheckedChanged += new System.EventHandler(this.PayTypesRadioButton_CheckedChanged);
            // 
            // ProductsRadioButton
            // 
            this.ProductsRadioButton.Checked = true;
            this.ProductsRadioButton.Location = new System.Drawing.Point(10, 25);
            this.ProductsRadioButton.Name = "ProductsRadioButton";
            this.ProductsRadioButton.Size = new System.Drawing.Size(110, 20);
            this.ProductsRadioButton.TabIndex = 6;
            this.ProductsRadioButton.TabStop = true;
            this.ProductsRadioButton.Text = "Products";
            this.ProductsRadioButton.CheckedChanged += new System.EventHandler(this.ProductsRadioButton_CheckedChanged);
            // 
            // TransComboBox
            // 
            this.TransComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.TransComboBox.Location = new System.Drawing.Point(10, 80);
            this.TransComboBox.Name = "TransComboBox";
            this.TransComboBox.Size = new System.Drawing.Size(220, 21);
            this.TransComboBox.Sorted = true;
            this.TransComboBox.TabIndex = 10;
            // 
            // DetailedCheckBox
            // 
            this.DetailedCheckBox.Checked = true;
            this.DetailedCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.DetailedCheckBox.Location = new System.Drawing.Point(10, 110);
            this.DetailedCheckBox.Name = "DetailedCheckBox";
            this.DetailedCheckBox.Size = new System.Drawing.Size(220, 15);
            this.DetailedCheckBox.TabIndex = 11;
            this.DetailedCheckBox.Text = "Detailed Transactions";
            this.DetailedCheckBox.CheckedChanged += new System.EventHandler(this.DetailedCheckBox_CheckedChanged);
            // 
            // EndDateLabl
            // 
            this.EndDateLabl.Location = new System.Drawing.Point(0, 25);
            this.EndDateLabl.Name = "EndDateLabl";
            this.EndDateLabl.Size = new System.Drawing.Size(95, 20);
            this.EndDateLabl.TabIndex = 15;
            this.EndDateLabl.Text = "End Date :";
            this.EndDateLabl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // StartDateLabl
            // 
            this.StartDateLabl.Location = new System.Drawing.Point(0, 0);
            this.StartDateLabl.Name = "StartDateLabl";
            this.StartDateLabl.Size = new System.Drawing.Size(95, 20);
            this.StartDateLabl.TabIndex = 14;
            this.StartDateLabl.Text = "Start Date :";
            this.StartDateLabl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // EndDateTimePicker
            // 
            this.EndDateTimePicker.CustomFormat = "dd MMMM yyyy";
            this.EndDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.EndDateTimePicker.Location = new System.Drawing.Point(105, 25);
            this.EndDateTimePicker.Name = "EndDateTimePicker";
            this.EndDateTimePicker.Size = new System.Drawing.Size(145, 20);
            this.EndDateTimePicker.TabIndex = 1;
            this.EndDateTimePicker.ValueChanged += new System.EventHandler(this.EndDateTimePicker_ValueChanged);
            // 
            // StartDateTimePicker
            // 
            this.StartDateTimePicker.CustomFormat = "dd MMMM yyyy";
            this.StartDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.StartDateTimePicker.Location = new System.Drawing.Point(105, 0);
            this.StartDateTimePicker.Name = "StartDateTimePicker";
            this.StartDateTimePicker.Size = new System.Drawing.Size(145, 20);
            this.StartDateTimePicker.TabIndex = 0;
            this.StartDateTimePicker.ValueChanged += new System.EventHandler(this.StartDateTimePicker_ValueChanged);
            // 
            // FennolioCustom
            // 
            this.Controls.Add(this.EndDateLabl);
            this.Controls.Add(this.StartDateLabl);
            this.Controls.Add(this.EndDateTimePicker);
            this.Controls.Add(this.StartDateTimePicker);
            this.Controls.Add(this.CustomGroupBox);
            this.Name = "FennolioCustom";
            this.Size = new System.Drawing.Size(250, 270);
            this.CustomGroupBox.ResumeLayout(false);
            this.SelectionGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.GroupBox CustomGroupBox;
        private System.Windows.Forms.RadioButton CaptureRadioButton;
        private System.Windows.Forms.RadioButton EffectiveRadioButton;
        private System.Windows.Forms.RadioButton ExpenseTypesRadioButton;
        private System.Windows.Forms.RadioButton ProdTypesRadioButton;
        private System.Windows.Forms.RadioButton PayTypesRadioButton;
        private System.Windows.Forms.RadioButton ProductsRadioButton;
        private System.Windows.Forms.ComboBox TransComboBox;
        private System.Windows.Forms.CheckBox DetailedCheckBox;
        private System.Windows.Forms.Label EndDateLabl;
        private System.Windows.Forms.Label StartDateLabl;
        private System.Windows.Forms.DateTimePicker EndDateTimePicker;
        private System.Windows.Forms.DateTimePicker StartDateTimePicker;
        private System.Windows.Forms.GroupBox SelectionGroupBox;
    }
}
