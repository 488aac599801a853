namespace ObvoTec
{
    partial class SuhTelSetupForm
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhTelSetupForm));
            this.TxtDelRadioButton = new System.Windows.Forms.RadioButton();
            this.TxtNonRadioButton = new System.Windows.Forms.RadioButton();
            this.DbfRadioButton = new System.Windows.Forms.RadioButton();
            this.NameTextBox = new System.Windows.Forms.TextBox();
            this.NameLabel = new System.Windows.Forms.Label();
            this.DateLabel = new System.Windows.Forms.Label();
            this.NumberLabel = new System.Windows.Forms.Label();
            this.DurationLabel = new System.Windows.Forms.Label();
            this.CostLabel = new System.Windows.Forms.Label();
            this.ExtLabel = new System.Windows.Forms.Label();
            this.CallTypeLabel = new System.Windows.Forms.Label();
            this.ColumnGroupBox = new System.Windows.Forms.GroupBox();
            this.OutTextBox = new System.Windows.Forms.TextBox();
            this.OutLabel = new System.Windows.Forms.Label();
            this.PositionGroupBox = new System.Windows.Forms.GroupBox();
            this.TypeFColComboBox = new System.Windows.Forms.ComboBox();
            this.DateFColComboBox = new System.Windows.Forms.ComboBox();
            this.ExtFColComboBox = new System.Windows.Forms.ComboBox();
            this.NumberFColComboBox = new System.Windows.Forms.ComboBox();
            this.CostFColComboBox = new System.Windows.Forms.ComboBox();
            this.DurationFColComboBox = new System.Windows.Forms.ComboBox();
            this.LenghtGroupBox = new System.Windows.Forms.GroupBox();
            this.DateLColComboBox = new System.Windows.Forms.ComboBox();
            this.NumberLColComboBox = new System.Windows.Forms.ComboBox();
            this.DurationLColComboBox = new System.Windows.Forms.ComboBox();
            this.CostLColComboBox = new System.Windows.Forms.ComboBox();
            this.TypeLColComboBox = new System.Windows.Forms.ComboBox();
            this.ExtLColComboBox = new System.Windows.Forms.ComboBox();
            this.DelComboBox = new System.Windows.Forms.ComboBox();
            this.SaveButton = new System.Windows.Forms.Button();
            this.DelLabel = new System.Windows.Forms.Label();
            this.BrowseFButton = new System.Windows.Forms.Button();
            this.CloseButton = new System.Windows.Forms.Button();
            this.FileTypeGroupBox = new System.Windows.Forms.GroupBox();
            this.OpenFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.Extbutton = new System.Windows.Forms.Button();
            this.BlockedGroupBox = new System.Windows.Forms.GroupBox();
            this.BlockExtTextBox = new System.Windows.Forms.TextBox();
            this.ProductLabel = new System.Windows.Forms.Label();
            this.ProductComboBox = new System.Windows.Forms.ComboBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxBlockedRoomsFilePath = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.comboBoxTellephoneTypes = new System.Windows.Forms.ComboBox();
            this.checkBoxEnableBlockRooms = new System.Windows.Forms.CheckBox();
            this.ColumnGroupBox.SuspendLayout();
            this.PositionGroupBox.SuspendLayout();
            this.LenghtGroupBox.SuspendLayout();
            this.FileTypeGroupBox.SuspendLayout();
            this.BlockedGroupBox.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // TxtDelRadioButton
            // 
            resources.ApplyResources(this.TxtDelRadioButton, "TxtDelRadioButton");
            this.TxtDelRadioButton.Checked = true;
            this.TxtDelRadioButton.Name = "TxtDelRadioButton";
            this.TxtDelRadioButton.TabStop = true;
            this.TxtDelRadioButton.CheckedChanged += new System.EventHandler(this.TxtDelRadioButton_CheckedChanged);
            // 
            // TxtNonRadioButton
            // 
            resources.ApplyResources(this.TxtNonRadioButton, "TxtNonRadioButton");
            this.TxtNonRadioButton.Name = "TxtNonRadioButton";
            this.TxtNonRadioButton.CheckedChanged += new System.EventHandler(this.TxtNonRadioButton_CheckedChanged);
            // 
            // DbfRadioButton
            // 
            resources.ApplyResources(this.DbfRadioButton, "DbfRadioButton");
            this.DbfRadioButton.Name = "DbfRadioButton";
            this.DbfRadioButton.CheckedChanged += new System.EventHandler(this.DbfRadioButton_CheckedChanged);
            // 
            // NameTextBox
            // 
            resources.ApplyResources(this.NameTextBox, "NameTextBox");
            this.NameTextBox.Name = "NameTextBox";
            this.NameTextBox.ReadOnly = true;
            // 
            // NameLabel
            // 
            resources.ApplyResources(this.NameLabel, "NameLabel");
            this.NameLabel.Name = "NameLabel";
            // 
            // DateLabel
            // 
            resources.ApplyResources(this.DateLabel, "DateLabel");
            this.DateLabel.Name = "DateLabel";
            // 
            // NumberLabel
            // 
            resources.ApplyResources(this.NumberLabel, "NumberLabel");
            this.NumberLabel.Name = "NumberLabel";
            // 
            // DurationLabel
            // 
            resources.ApplyResources(this.DurationLabel, "DurationLabel");
            this.DurationLabel.Name = "DurationLabel";
            // 
            // CostLabel
            // 
            resources.ApplyResources(this.CostLabel, "CostLabel");
            this.CostLabel.Name = "CostLabel";
            // 
            // ExtLabel
            // 
            resources.ApplyResources(this.ExtLabel, "ExtLabel");
            this.ExtLabel.Name = "ExtLabel";
            // 
            // CallTypeLabel
            // 
            resources.ApplyResources(this.CallTypeLabel, "CallTypeLabel");
            this.CallTypeLabel.Name = "CallTypeLabel";
            // 
            // ColumnGroupBox
            // 
            this.ColumnGroupBox.Controls.Add(this.OutTextBox);
            this.ColumnGroupBox.Controls.Add(this.OutLabel);
            this.ColumnGroupBox.Controls.Add(this.PositionGroupBox);
            this.ColumnGroupBox.Controls.Add(this.LenghtGroupBox);
            resources.ApplyResources(this.ColumnGroupBox, "ColumnGroupBox");
            this.ColumnGroupBox.Name = "ColumnGroupBox";
            this.ColumnGroupBox.TabStop = false;
            // 
            // OutTextBox
            // 
            resources.ApplyResources(this.OutTextBox, "OutTextBox");
            this.OutTextBox.Name = "OutTextBox";
            // 
            // OutLabel
            // 
            resources.ApplyResources(this.OutLabel, "OutLabel");
            this.OutLabel.Name = "OutLabel";
            // 
            // PositionGroupBox
            // 
            this.PositionGroupBox.Controls.Add(this.TypeFColComboBox);
            this.PositionGroupBox.Controls.Add(this.DateFColComboBox);
            this.PositionGroupBox.Controls.Add(this.ExtFColComboBox);
            this.PositionGroupBox.Controls.Add(this.NumberFColComboBox);
            this.PositionGroupBox.Controls.Add(this.CostFColComboBox);
            this.PositionGroupBox.Controls.Add(this.DurationFColComboBox);
            this.PositionGroupBox.Controls.Add(this.ExtLabel);
            this.PositionGroupBox.Controls.Add(this.DateLabel);
            this.PositionGroupBox.Controls.Add(this.CostLabel);
            this.PositionGroupBox.Controls.Add(this.DurationLabel);
            this.PositionGroupBox.Controls.Add(this.NumberLabel);
            this.PositionGroupBox.Controls.Add(this.CallTypeLabel);
            resources.ApplyResources(this.PositionGroupBox, "PositionGroupBox");
            this.PositionGroupBox.Name = "PositionGroupBox";
            this.PositionGroupBox.TabStop = false;
            // 
            // TypeFColComboBox
            // 
            this.TypeFColComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.TypeFColComboBox, "TypeFColComboBox");
            this.TypeFColComboBox.Items.AddRange(new object[] {
            resources.GetString("TypeFColComboBox.Items"),
            resources.GetString("TypeFColComboBox.Items1"),
            resources.GetString("TypeFColComboBox.Items2"),
            resources.GetString("TypeFColComboBox.Items3"),
            resources.GetString("TypeFColComboBox.Items4"),
            resources.GetString("TypeFColComboBox.Items5"),
            resources.GetString("TypeFColComboBox.Items6"),
            resources.GetString("TypeFColComboBox.Items7"),
            resources.GetString("TypeFColComboBox.Items8"),
            resources.GetString("TypeFColComboBox.Items9"),
            resources.GetString("TypeFColComboBox.Items10"),
            resources.GetString("TypeFColComboBox.Items11"),
            resources.GetString("TypeFColComboBox.Items12"),
            resources.GetString("TypeFColComboBox.Items13"),
            resources.GetString("TypeFColComboBox.Items14"),
            resources.GetString("TypeFColComboBox.Items15"),
            resources.GetString("TypeFColComboBox.Items16"),
            resources.GetString("TypeFColComboBox.Items17"),
            resources.GetString("TypeFColComboBox.Items18"),
            resources.GetString("TypeFColComboBox.Items19")});
            this.TypeFColComboBox.Name = "TypeFColComboBox";
            // 
            // DateFColComboBox
            // 
            this.DateFColComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.DateFColComboBox, "DateFColComboBox");
            this.DateFColComboBox.Items.AddRange(new object[] {
            resources.GetString("DateFColComboBox.Items"),
            resources.GetString("DateFColComboBox.Items1"),
            resources.GetString("DateFColComboBox.Items2"),
            resources.GetString("DateFColComboBox.Items3"),
            resources.GetString("DateFColComboBox.Items4"),
            resources.GetString("DateFColComboBox.Items5"),
            resources.GetString("DateFColComboBox.Items6"),
            resources.GetString("DateFColComboBox.Items7"),
            resources.GetString("DateFColComboBox.Items8"),
            resources.GetString("DateFColComboBox.Items9"),
            resources.GetString("DateFColComboBox.Items10"),
            resources.GetString("DateFColComboBox.Items11"),
            resources.GetString("DateFColComboBox.Items12"),
            resources.GetString("DateFColComboBox.Items13"),
            resources.GetString("DateFColComboBox.Items14"),
            resources.GetString("DateFColComboBox.Items15"),
            resources.GetString("DateFColComboBox.Items16"),
            resources.GetString("DateFColComboBox.Items17"),
            resources.GetString("DateFColComboBox.Items18"),
            resources.GetString("DateFColComboBox.Items19")});
            this.DateFColComboBox.Name = "DateFColComboBox";
            // 
            // ExtFColComboBox
            // 
            this.ExtFColComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.ExtFColComboBox, "ExtFColComboBox");
            this.ExtFColComboBox.Items.AddRange(new object[] {
            resources.GetString("ExtFColComboBox.Items"),
            resources.GetString("ExtFColComboBox.Items1"),
            resources.GetString("ExtFColComboBox.Items2"),
            resources.GetString("ExtFColComboBox.Items3"),
            resources.GetString("ExtFColComboBox.Items4"),
            resources.GetString("ExtFColComboBox.Items5"),
            resources.GetString("ExtFColComboBox.Items6"),
            resources.GetString("ExtFColComboBox.Items7"),
            resources.GetString("ExtFColComboBox.Items8"),
            resources.GetString("ExtFColComboBox.Items9"),
            resources.GetString("ExtFColComboBox.Items10"),
            resources.GetString("ExtFColComboBox.Items11"),
            resources.GetString("ExtFColComboBox.Items12"),
            resources.GetString("ExtFColComboBox.Items13"),
            resources.GetString("ExtFColComboBox.Items14"),
            resources.GetString("ExtFColComboBox.Items15"),
            resources.GetString("ExtFColComboBox.Items16"),
            resources.GetString("ExtFColComboBox.Items17"),
            resources.GetString("ExtFColComboBox.Items18"),
            resources.GetString("ExtFColComboBox.Items19")});
            this.ExtFColComboBox.Name = "ExtFColComboBox";
            // 
            // NumberFColComboBox
            // 
            this.NumberFColComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.NumberFColComboBox, "NumberFColComboBox");
            this.NumberFColComboBox.Items.AddRange(new object[] {
            resources.GetString("NumberFColComboBox.Items"),
            resources.GetString("NumberFColComboBox.Items1"),
            resources.GetString("NumberFColComboBox.Items2"),
            resources.GetString("NumberFColComboBox.Items3"),
            resources.GetString("NumberFColComboBox.Items4"),
            resources.GetString("NumberFColComboBox.Items5"),
            resources.GetString("NumberFColComboBox.Items6"),
            resources.GetString("NumberFColComboBox.Items7"),
            resources.GetString("NumberFColComboBox.Items8"),
            resources.GetString("NumberFColComboBox.Items9"),
            resources.GetString("NumberFColComboBox.Items10"),
            resources.GetString("NumberFColComboBox.Items11"),
            resources.GetString("NumberFColComboBox.Items12"),
            resources.GetString("NumberFColComboBox.Items13"),
            resources.GetString("NumberFColComboBox.Items14"),
            resources.GetString("NumberFColComboBox.Items15"),
            resources.GetString("NumberFColComboBox.Items16"),
            resources.GetString("NumberFColComboBox.Items17"),
            resources.GetString("NumberFColComboBox.Items18"),
            resources.GetString("NumberFColComboBox.Items19")});
            this.NumberFColComboBox.Name = "NumberFColComboBox";
            // 
            // CostFColComboBox
            // 
            this.CostFColComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.CostFColComboBox, "CostFColComboBox");
            this.CostFColComboBox.Items.AddRange(new object[] {
            resources.GetString("CostFColComboBox.Items"),
            resources.GetString("CostFColComboBox.Items1"),
            resources.GetString("CostFColComboBox.Items2"),
            resources.GetString("CostFColComboBox.Items3"),
            resources.GetString("CostFColComboBox.Items4"),
            resources.GetString("CostFColComboBox.Items5"),
            resources.GetString("CostFColComboBox.Items6"),
            resources.GetString("CostFColComboBox.Items7"),
            resources.GetString("CostFColComboBox.Items8"),
            resources.GetString("CostFColComboBox.Items9"),
            resources.GetString("CostFColComboBox.Items10"),
            resources.GetString("CostFColComboBox.Items11"),
            resources.GetString("CostFColComboBox.Items12"),
            resources.GetString("CostFColComboBox.Items13"),
            resources.GetString("CostFColComboBox.Items14"),
            resources.GetString("CostFColComboBox.Items15"),
            resources.GetString("CostFColComboBox.Items16"),
            resources.GetString("CostFColComboBox.Items17"),
            resources.GetString("CostFColComboBox.Items18"),
            resources.GetString("CostFColComboBox.Items19")});
            this.CostFColComboBox.Name = "CostFColComboBox";
            // 
            // DurationFColComboBox
            // 
            this.DurationFColComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.DurationFColComboBox, "DurationFColComboBox");
            this.DurationFColComboBox.Items.AddRange(new object[] {
            resources.GetString("DurationFColComboBox.Items"),
            resources.GetString("DurationFColComboBox.Items1"),
            resources.GetString("DurationFColComboBox.Items2"),
            resources.GetString("DurationFColComboBox.Items3"),
            resources.GetString("DurationFColComboBox.Items4"),
            resources.GetString("DurationFColComboBox.Items5"),
            resources.GetString("DurationFColComboBox.Items6"),
            resources.GetString("DurationFColComboBox.Items7"),
            resources.GetString("DurationFColComboBox.Items8"),
            resources.GetString("DurationFColComboBox.Items9"),
            resources.GetString("DurationFColComboBox.Items10"),
            resources.GetString("DurationFColComboBox.Items11"),
            resources.GetString("DurationFColComboBox.Items12"),
            resources.GetString("DurationFColComboBox.Items13"),
            resources.GetString("DurationFColComboBox.Items14"),
            resources.GetString("DurationFColComboBox.Items15"),
            resources.GetString("DurationFColComboBox.Items16"),
            resources.GetString("DurationFColComboBox.Items17"),
            resources.GetString("DurationFColComboBox.Items18"),
            resources.GetString("DurationFColComboBox.Items19")});
            this.DurationFColComboBox.Name = "DurationFColComboBox";
            // 
            // LenghtGroupBox
            // 
            this.LenghtGroupBox.Controls.Add(this.DateLColComboBox);
            this.LenghtGroupBox.Controls.Add(this.NumberLColComboBox);
            this.LenghtGroupBox.Controls.Add(this.DurationLColComboBox);
            this.LenghtGroupBox.Controls.Add(this.CostLColComboBox);
            this.LenghtGroupBox.Controls.Add(this.TypeLColComboBox);
            this.LenghtGroupBox.Controls.Add(this.ExtLColComboBox);
            resources.ApplyResources(this.LenghtGroupBox, "LenghtGroupBox");
            this.LenghtGroupBox.Name = "LenghtGroupBox";
            this.LenghtGroupBox.TabStop = false;
            // 
            // DateLColComboBox
            // 
            this.DateLColComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.DateLColComboBox, "DateLColComboBox");
            this.DateLColComboBox.Items.AddRange(new object[] {
            resources.GetString("DateLColComboBox.Items"),
            resources.GetString("DateLColComboBox.Items1"),
            resources.GetString("DateLColComboBox.Items2"),
            resources.GetString("DateLColComboBox.Items3"),
            resources.GetString("DateLColComboBox.Items4"),
            resources.GetString("DateLColComboBox.Items5"),
            resources.GetString("DateLColComboBox.Items6"),
            resources.GetString("DateLColComboBox.Items7"),
            resources.GetString("DateLColComboBox.Items8"),
            resources.GetString("DateLColComboBox.Items9"),
            resources.GetString("DateLColComboBox.Items10"),
            resources.GetString("DateLColComboBox.Items11"),
            resources.GetString("DateLColComboBox.Items12"),
            resources.GetString("DateLColComboBox.Items13"),
            resources.GetString("DateLColComboBox.Items14"),
            resources.GetString("DateLColComboBox.Items15"),
            resources.GetString("DateLColComboBox.Items16"),
            resources.GetString("DateLColComboBox.Items17"),
            resources.GetString("DateLColComboBox.Items18"),
            resources.GetString("DateLColComboBox.Items19")});
            this.DateLColComboBox.Name = "DateLColComboBox";
            // 
            // NumberLColComboBox
            // 
            this.NumberLColComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.NumberLColComboBox, "NumberLColComboBox");
            this.NumberLColComboBox.Items.AddRange(new object[] {
            resources.GetString("NumberLColComboBox.Items"),
            resources.GetString("NumberLColComboBox.Items1"),
            resources.GetString("NumberLColComboBox.Items2"),
            resources.GetString("NumberLColComboBox.Items3"),
            resources.GetString("NumberLColComboBox.Items4"),
            resources.GetString("NumberLColComboBox.Items5"),
            resources.GetString("NumberLColComboBox.Items6"),
            resources.GetString("NumberLColComboBox.Items7"),
            resources.GetString("NumberLColComboBox.Items8"),
            resources.GetString("NumberLColComboBox.Items9"),
            resources.GetString("NumberLColComboBox.Items10"),
            resources.GetString("NumberLColComboBox.Items11"),
            resources.GetString("NumberLColComboBox.Items12"),
            resources.GetString("NumberLColComboBox.Items13"),
            resources.GetString("NumberLColComboBox.Items14"),
            resources.GetString("NumberLColComboBox.Items15"),
            resources.GetString("NumberLColComboBox.Items16"),
            resources.GetString("NumberLColComboBox.Items17"),
            resources.GetString("NumberLColComboBox.Items18"),
            resources.GetString("NumberLColComboBox.Items19")});
            this.NumberLColComboBox.Name = "NumberLColComboBox";
            // 
            // DurationLColComboBox
            // 
            this.DurationLColComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.DurationLColComboBox, "DurationLColComboBox");
            this.DurationLColComboBox.Items.AddRange(new object[] {
            resources.GetString("DurationLColComboBox.Items"),
            resources.GetString("DurationLColComboBox.Items1"),
            resources.GetString("DurationLColComboBox.Items2"),
            resources.GetString("DurationLColComboBox.Items3"),
            resources.GetString("DurationLColComboBox.Items4"),
            resources.GetString("DurationLColComboBox.Items5"),
            resources.GetString("DurationLColComboBox.Items6"),
            resources.GetString("DurationLColComboBox.Items7"),
            resources.GetString("DurationLColComboBox.Items8"),
            resources.GetString("DurationLColComboBox.Items9"),
            resources.GetString("DurationLColComboBox.Items10"),
            resources.GetString("DurationLColComboBox.Items11"),
            resources.GetString("DurationLColComboBox.Items12"),
            resources.GetString("DurationLColComboBox.Items13"),
            resources.GetString("DurationLColComboBox.Items14"),
            resources.GetString("DurationLColComboBox.Items15"),
            resources.GetString("DurationLColComboBox.Items16"),
            resources.GetString("DurationLColComboBox.Items17"),
            resources.GetString("DurationLColComboBox.Items18"),
            resources.GetString("DurationLColComboBox.Items19")});
            this.DurationLColComboBox.Name = "DurationLColComboBox";
            // 
            // CostLColComboBox
            // 
            this.CostLColComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.CostLColComboBox, "CostLColComboBox");
            this.CostLColComboBox.Items.AddRange(new object[] {
            resources.GetString("CostLColComboBox.Items"),
            resources.GetString("CostLColComboBox.Items1"),
            resources.GetString("CostLColComboBox.Items2"),
            resources.GetString("CostLColComboBox.Items3"),
            resources.GetString("CostLColComboBox.Items4"),
            resources.GetString("CostLColComboBox.Items5"),
            resources.GetString("CostLColComboBox.Items6"),
            resources.GetString("CostLColComboBox.Items7"),
            resources.GetString("CostLColComboBox.Items8"),
            resources.GetString("CostLColComboBox.Items9"),
            resources.GetString("CostLColComboBox.Items10"),
            resources.GetString("CostLColComboBox.Items11"),
            resources.GetString("CostLColComboBox.Items12"),
            resources.GetString("CostLColComboBox.Items13"),
            resources.GetString("CostLColComboBox.Items14"),
            resources.GetString("CostLColComboBox.Items15"),
            resources.GetString("CostLColComboBox.Items16"),
            resources.GetString("CostLColComboBox.Items17"),
            resources.GetString("CostLColComboBox.Items18"),
            resources.GetString("CostLColComboBox.Items19")});
            this.CostLColComboBox.Name = "CostLColComboBox";
            // 
            // TypeLColComboBox
            // 
            this.TypeLColComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.TypeLColComboBox, "TypeLColComboBox");
            this.TypeLColComboBox.Items.AddRange(new object[] {
            resources.GetString("TypeLColComboBox.Items"),
            resources.GetString("TypeLColComboBox.Items1"),
            resources.GetString("TypeLColComboBox.Items2"),
            resources.GetString("TypeLColComboBox.Items3"),
            resources.GetString("TypeLColComboBox.Items4"),
            resources.GetString("TypeLColComboBox.Items5"),
            resources.GetString("TypeLColComboBox.Items6"),
            resources.GetString("TypeLColComboBox.Items7"),
            resources.GetString("TypeLColComboBox.Items8"),
            resources.GetString("TypeLColComboBox.Items9"),
            resources.GetString("TypeLColComboBox.Items10"),
            resources.GetString("TypeLColComboBox.Items11"),
            resources.GetString("TypeLColComboBox.Items12"),
            resources.GetString("TypeLColComboBox.Items13"),
            resources.GetString("TypeLColComboBox.Items14"),
            resources.GetString("TypeLColComboBox.Items15"),
            resources.GetString("TypeLColComboBox.Items16"),
            resources.GetString("TypeLColComboBox.Items17"),
            resources.GetString("TypeLColComboBox.Items18"),
            resources.GetString("TypeLColComboBox.Items19")});
            this.TypeLColComboBox.Name = "TypeLColComboBox";
            // 
            // ExtLColComboBox
            // 
            this.ExtLColComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.ExtLColComboBox, "ExtLColComboBox");
            this.ExtLColComboBox.Items.AddRange(new object[] {
            resources.GetString("ExtLColComboBox.Items"),
            resources.GetString("ExtLColComboBox.Items1"),
            resources.GetString("ExtLColComboBox.Items2"),
            resources.GetString("ExtLColComboBox.Items3"),
            resources.GetString("ExtLColComboBox.Items4"),
            resources.GetString("ExtLColComboBox.Items5"),
            resources.GetString("ExtLColComboBox.Items6"),
            resources.GetString("ExtLColComboBox.Items7"),
            resources.GetString("ExtLColComboBox.Items8"),
            resources.GetString("ExtLColComboBox.Items9"),
            resources.GetString("ExtLColComboBox.Items10"),
            resources.GetString("ExtLColComboBox.Items11"),
            resources.GetString("ExtLColComboBox.Items12"),
            resources.GetString("ExtLColComboBox.Items13"),
            resources.GetString("ExtLColComboBox.Items14"),
            resources.GetString("ExtLColComboBox.Items15"),
            resources.GetString("ExtLColComboBox.Items16"),
            resources.GetString("ExtLColComboBox.Items17"),
            resources.GetString("ExtLColComboBox.Items18"),
            resources.GetString("ExtLColComboBox.Items19")});
            this.ExtLColComboBox.Name = "ExtLColComboBox";
            // 
            // DelComboBox
            // 
            this.DelComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.DelComboBox, "DelComboBox");
            this.DelComboBox.Name = "DelComboBox";
            // 
            // SaveButton
            // 
            resources.ApplyResources(this.SaveButton, "SaveButton");
            this.SaveButton.Name = "SaveButton";
            this.SaveButton.Click += new System.EventHandler(this.SaveButton_Click);
            // 
            // DelLabel
            // 
            resources.ApplyResources(this.DelLabel, "DelLabel");
            this.DelLabel.Name = "DelLabel";
            // 
            // BrowseFButton
            // 
            resources.ApplyResources(this.BrowseFButton, "BrowseFButton");
            this.BrowseFButton.Name = "BrowseFButton";
            this.BrowseFButton.Click += new System.EventHandler(this.BrowseFButton_Click);
            // 
            // CloseButton
            // 
            resources.ApplyResources(this.CloseButton, "CloseButton");
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // FileTypeGroupBox
            // 
            this.FileTypeGroupBox.Controls.Add(this.TxtDelRadioButton);
            this.FileTypeGroupBox.Controls.Add(this.DelLabel);
            this.FileTypeGroupBox.Controls.Add(this.DelComboBox);
            this.FileTypeGroupBox.Controls.Add(this.DbfRadioButton);
            this.FileTypeGroupBox.Controls.Add(this.TxtNonRadioButton);
            this.FileTypeGroupBox.Controls.Add(this.BrowseFButton);
            this.FileTypeGroupBox.Controls.Add(this.NameLabel);
            this.FileTypeGroupBox.Controls.Add(this.NameTextBox);
            resources.ApplyResources(this.FileTypeGroupBox, "FileTypeGroupBox");
            this.FileTypeGroupBox.Name = "FileTypeGroupBox";
            this.FileTypeGroupBox.TabStop = false;
            // 
            // Extbutton
            // 
            resources.ApplyResources(this.Extbutton, "Extbutton");
            this.Extbutton.Name = "Extbutton";
            this.Extbutton.Click += new System.EventHandler(this.Extbutton_Click);
            // 
            // BlockedGroupBox
            // 
            this.BlockedGroupBox.Controls.Add(this.BlockExtTextBox);
            resources.ApplyResources(this.BlockedGroupBox, "BlockedGroupBox");
            this.BlockedGroupBox.Name = "BlockedGroupBox";
            this.BlockedGroupBox.TabStop = false;
            // 
            // BlockExtTextBox
            // 
            resources.ApplyResources(this.BlockExtTextBox, "BlockExtTextBox");
            this.BlockExtTextBox.Name = "BlockExtTextBox";
            // 
            // ProductLabel
            // 
            resources.ApplyResources(this.ProductLabel, "ProductLabel");
            this.ProductLabel.Name = "ProductLabel";
            // 
            // ProductComboBox
            // 
            this.ProductComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.ProductComboBox, "ProductComboBox");
            this.ProductComboBox.Items.AddRange(new object[] {
            resources.GetString("ProductComboBox.Items"),
            resources.GetString("ProductComboBox.Items1"),
            resources.GetString("ProductComboBox.Items2"),
            resources.GetString("ProductComboBox.Items3"),
            resources.GetString("ProductComboBox.Items4"),
            resources.GetString("ProductComboBox.Items5"),
            resources.GetString("ProductComboBox.Items6"),
            resources.GetString("ProductComboBox.Items7"),
            resources.GetString("ProductComboBox.Items8"),
            resources.GetString("ProductComboBox.Items9"),
            resources.GetString("ProductComboBox.Items10"),
            resources.GetString("ProductComboBox.Items11"),
            resources.GetString("ProductComboBox.Items12"),
            resources.GetString("ProductComboBox.Items13"),
            resources.GetString("ProductComboBox.Items14"),
            resources.GetString("ProductComboBox.Items15"),
            resources.GetString("ProductComboBox.Items16"),
            resources.GetString("ProductComboBox.Items17"),
            resources.GetString("ProductComboBox.Items18"),
            resources.GetString("ProductComboBox.Items19")});
            this.ProductComboBox.Name = "ProductComboBox";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.buttonBrowse);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.textBoxBlockedRoomsFilePath);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.comboBoxTellephoneTypes);
            this.groupBox1.Controls.Add(this.checkBoxEnableBlockRooms);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // buttonBrowse
            // 
            resources.ApplyResources(this.buttonBrowse, "buttonBrowse");
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.UseVisualStyleBackColor = true;
            this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // textBoxBlockedRoomsFilePath
            // 
            this.textBoxBlockedRoomsFilePath.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.textBoxBlockedRoomsFilePath, "textBoxBlockedRoomsFilePath");
            this.textBoxBlockedRoomsFilePath.Name = "textBoxBlockedRoomsFilePath";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // comboBoxTellephoneTypes
            // 
            this.comboBoxTellephoneTypes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxTellephoneTypes.FormattingEnabled = true;
            this.comboBoxTellephoneTypes.Items.AddRange(new object[] {
            resources.GetString("comboBoxTellephoneTypes.Items")});
            resources.ApplyResources(this.comboBoxTellephoneTypes, "comboBoxTellephoneTypes");
            this.comboBoxTellephoneTypes.Name = "comboBoxTellephoneTypes";
            // 
            // checkBoxEnableBlockRooms
            // 
            resources.ApplyResources(this.checkBoxEnableBlockRooms, "checkBoxEnableBlockRooms");
            this.checkBoxEnableBlockRooms.Name = "checkBoxEnableBlockRooms";
            this.checkBoxEnableBlockRooms.UseVisualStyleBackColor = true;
            // 
            // SuhTelSetupForm
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.ProductComboBox);
            this.Controls.Add(this.ProductLabel);
            this.Controls.Add(this.BlockedGroupBox);
            this.Controls.Add(this.Extbutton);
            this.Controls.Add(this.FileTypeGroupBox);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.SaveButton);
            this.Controls.Add(this.ColumnGroupBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SuhTelSetupForm";
            this.ColumnGroupBox.ResumeLayout(false);
            this.ColumnGroupBox.PerformLayout();
            this.PositionGroupBox.ResumeLayout(false);
            this.LenghtGroupBox.ResumeLayout(false);
            this.FileTypeGroupBox.ResumeLayout(false);
            this.FileTypeGroupBox.PerformLayout();
            this.BlockedGroupBox.ResumeLayout(false);
            this.BlockedGroupBox.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.RadioButton TxtDelRadioButton;
        private System.Windows.Forms.RadioButton TxtNonRadioButton;
        private System.Windows.Forms.RadioButton DbfRadioButton;
        private System.Windows.Forms.Label DateLabel;
        private System.Windows.Forms.Label NumberLabel;
        private System.Windows.Forms.Label DurationLabel;
        private System.Windows.Forms.Label CostLabel;
        private System.Windows.Forms.Label ExtLabel;
        private System.Windows.Forms.Label CallTypeLabel;
        private System.Windows.Forms.GroupBox ColumnGroupBox;
        private System.Windows.Forms.ComboBox DelComboBox;
        private System.Windows.Forms.ComboBox DateFColComboBox;
        private System.Windows.Forms.ComboBox NumberFColComboBox;
        private System.Windows.Forms.ComboBox DurationFColComboBox;
        private System.Windows.Forms.ComboBox CostFColComboBox;
        private System.Windows.Forms.ComboBox ExtFColComboBox;
        private System.Windows.Forms.ComboBox TypeFColComboBox;
        private System.Windows.Forms.ComboBox TypeLColComboBox;
        private System.Windows.Forms.ComboBox ExtLColComboBox;
        private System.Windows.Forms.ComboBox CostLColComboBox;
        private System.Windows.Forms.ComboBox DurationLColComboBox;
        private System.Windows.Forms.ComboBox NumberLColComboBox;
        private System.Windows.Forms.ComboBox DateLColComboBox;
        private System.Windows.Forms.GroupBox PositionGroupBox;
        private System.Windows.Forms.GroupBox LenghtGroupBox;
        private System.Windows.Forms.Button SaveButton;
        private System.Windows.Forms.Label DelLabel;
        private System.Windows.Forms.Button CloseButton;
        private System.Windows.Forms.GroupBox FileTypeGroupBox;
        private System.Windows.Forms.Label OutLabel;
        private System.Windows.Forms.TextBox OutTextBox;
        private System.Windows.Forms.TextBox NameTextBox;
        private System.Windows.Forms.Label NameLabel;
        private System.Windows.Forms.Button BrowseFButton;
        private System.Windows.Forms.OpenFileDialog OpenFileDialog;
        private System.Windows.Forms.Button Extbutton;
        private System.Windows.Forms.GroupBox BlockedGroupBox;
        private System.Windows.Forms.TextBox BlockExtTextBox;
        private System.Windows.Forms.Label ProductLabel;
        private System.Windows.Forms.ComboBox ProductComboBox;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ComboBox comboBoxTellephoneTypes;
        private System.Windows.Forms.CheckBox checkBoxEnableBlockRooms;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textBoxBlockedRoomsFilePath;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button buttonBrowse;
    }
}
