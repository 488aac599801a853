namespace ObvoTec
{
    partial class SuhPosSetupForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhPosSetupForm));
            this.TxtDelRadioButton = new System.Windows.Forms.RadioButton();
            this.TxtNonRadioButton = new System.Windows.Forms.RadioButton();
            this.SockRadioButton = new System.Windows.Forms.RadioButton();
            this.DirectoryTextBox = new System.Windows.Forms.TextBox();
            this.DirectoryLabel = new System.Windows.Forms.Label();
            this.DateLabel = new System.Windows.Forms.Label();
            this.RoomLabel = new System.Windows.Forms.Label();
            this.TipLabel = new System.Windows.Forms.Label();
            this.TermLabel = new System.Windows.Forms.Label();
            this.AccLabel = new System.Windows.Forms.Label();
            this.SplitLabel = new System.Windows.Forms.Label();
            this.ColumnGroupBox = new System.Windows.Forms.GroupBox();
            this.PositionGroupBox = new System.Windows.Forms.GroupBox();
            this.VatFColComboBox = new System.Windows.Forms.ComboBox();
            this.VatLabel = new System.Windows.Forms.Label();
            this.ExcFColComboBox = new System.Windows.Forms.ComboBox();
            this.ExcLabel = new System.Windows.Forms.Label();
            this.RecFColComboBox = new System.Windows.Forms.ComboBox();
            this.RecLabel = new System.Windows.Forms.Label();
            this.SplitFColComboBox = new System.Windows.Forms.ComboBox();
            this.DateFColComboBox = new System.Windows.Forms.ComboBox();
            this.AccFColComboBox = new System.Windows.Forms.ComboBox();
            this.RoomFColComboBox = new System.Windows.Forms.ComboBox();
            this.TermFColComboBox = new System.Windows.Forms.ComboBox();
            this.TipFColComboBox = new System.Windows.Forms.ComboBox();
            this.LenghtGroupBox = new System.Windows.Forms.GroupBox();
            this.DateLColComboBox = new System.Windows.Forms.ComboBox();
            this.SplitLColComboBox = new System.Windows.Forms.ComboBox();
            this.AccLColComboBox = new System.Windows.Forms.ComboBox();
            this.RoomLColComboBox = new System.Windows.Forms.ComboBox();
            this.TipLColComboBox = new System.Windows.Forms.ComboBox();
            this.TermLColComboBox = new System.Windows.Forms.ComboBox();
            this.RecLColComboBox = new System.Windows.Forms.ComboBox();
            this.ExcLColComboBox = new System.Windows.Forms.ComboBox();
            this.VatLColComboBox = new System.Windows.Forms.ComboBox();
            this.DelComboBox = new System.Windows.Forms.ComboBox();
            this.SaveButton = new System.Windows.Forms.Button();
            this.DelLabel = new System.Windows.Forms.Label();
            this.BrowseDButton = new System.Windows.Forms.Button();
            this.CloseButton = new System.Windows.Forms.Button();
            this.FileTypeGroupBox = new System.Windows.Forms.GroupBox();
            this.PortTextBox = new System.Windows.Forms.TextBox();
            this.PortLabel = new System.Windows.Forms.Label();
            this.FolderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.TerminalsButton = new System.Windows.Forms.Button();            
            this.ProductLabel = new System.Windows.Forms.Label();
            this.ProductComboBox = new System.Windows.Forms.ComboBox();
            this.ColumnGroupBox.SuspendLayout();
            this.PositionGroupBox.SuspendLayout();
            this.LenghtGroupBox.SuspendLayout();
            this.FileTypeGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // TxtDelRadioButton
            // 
            this.TxtDelRadioButton.Checked = true;
            resources.ApplyResources(this.TxtDelRadioButton, "TxtDelRadioButton");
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
            // SockRadioButton
            // 
            resources.ApplyResources(this.SockRadioButton, "SockRadioButton");
            this.SockRadioButton.Name = "SockRadioButton";
            this.SockRadioButton.CheckedChanged += new System.EventHandler(this.SockRadioButton_CheckedChanged);
            // 
            // DirectoryTextBox
            // 
            resources.ApplyResources(this.DirectoryTextBox, "DirectoryTextBox");
            this.DirectoryTextBox.Name = "DirectoryTextBox";
            this.DirectoryTextBox.ReadOnly = true;
            // 
            // DirectoryLabel
            // 
            resources.ApplyResources(this.DirectoryLabel, "DirectoryLabel");
            this.DirectoryLabel.Name = "DirectoryLabel";
            // 
            // DateLabel
            // 
            resources.ApplyResources(this.DateLabel, "DateLabel");
            this.DateLabel.Name = "DateLabel";
            // 
            // RoomLabel
            // 
            resources.ApplyResources(this.RoomLabel, "RoomLabel");
            this.RoomLabel.Name = "RoomLabel";
            // 
            // TipLabel
            // 
            resources.ApplyResources(this.TipLabel, "TipLabel");
            this.TipLabel.Name = "TipLabel";
            // 
            // TermLabel
            // 
            resources.ApplyResources(this.TermLabel, "TermLabel");
            this.TermLabel.Name = "TermLabel";
            // 
            // AccLabel
            // 
            resources.ApplyResources(this.AccLabel, "AccLabel");
            this.AccLabel.Name = "AccLabel";
            // 
            // SplitLabel
            // 
            resources.ApplyResources(this.SplitLabel, "SplitLabel");
            this.SplitLabel.Name = "SplitLabel";
            // 
            // ColumnGroupBox
            // 
            resources.ApplyResources(this.ColumnGroupBox, "ColumnGroupBox");
            this.ColumnGroupBox.Controls.Add(this.PositionGroupBox);
            this.ColumnGroupBox.Controls.Add(this.LenghtGroupBox);
            this.ColumnGroupBox.Name = "ColumnGroupBox";
            this.ColumnGroupBox.TabStop = false;
            // 
            // PositionGroupBox
            // 
            this.PositionGroupBox.Controls.Add(this.VatFColComboBox);
            this.PositionGroupBox.Controls.Add(this.VatLabel);
            this.PositionGroupBox.Controls.Add(this.ExcFColComboBox);
            this.PositionGroupBox.Controls.Add(this.ExcLabel);
            this.PositionGroupBox.Controls.Add(this.RecFColComboBox);
            this.PositionGroupBox.Controls.Add(this.RecLabel);
            this.PositionGroupBox.Controls.Add(this.SplitFColComboBox);
            this.PositionGroupBox.Controls.Add(this.DateFColComboBox);
            this.PositionGroupBox.Controls.Add(this.AccFColComboBox);
            this.PositionGroupBox.Controls.Add(this.AccLabel);
            this.PositionGroupBox.Controls.Add(this.DateLabel);
            this.PositionGroupBox.Controls.Add(this.SplitLabel);
            this.PositionGroupBox.Controls.Add(this.RoomFColComboBox);
            this.PositionGroupBox.Controls.Add(this.TermFColComboBox);
            this.PositionGroupBox.Controls.Add(this.TipFColComboBox);
            this.PositionGroupBox.Controls.Add(this.RoomLabel);
            this.PositionGroupBox.Controls.Add(this.TipLabel);
            this.PositionGroupBox.Controls.Add(this.TermLabel);
            resources.ApplyResources(this.PositionGroupBox, "PositionGroupBox");
            this.PositionGroupBox.Name = "PositionGroupBox";
            this.PositionGroupBox.TabStop = false;
            // 
            // VatFColComboBox
            // 
            this.VatFColComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.VatFColComboBox, "VatFColComboBox");
            this.VatFColComboBox.Items.AddRange(new object[] {
            resources.GetString("VatFColComboBox.Items"),
            resources.GetString("VatFColComboBox.Items1"),
            resources.GetString("VatFColComboBox.Items2"),
            resources.GetString("VatFColComboBox.Items3"),
            resources.GetString("VatFColComboBox.Items4"),
            resources.GetString("VatFColComboBox.Items5"),
            resources.GetString("VatFColComboBox.Items6"),
            resources.GetString("VatFColComboBox.Items7"),
            resources.GetString("VatFColComboBox.Items8"),
            resources.GetString("VatFColComboBox.Items9"),
            resources.GetString("VatFColComboBox.Items10"),
            resources.GetString("VatFColComboBox.Items11"),
            resources.GetString("VatFColComboBox.Items12"),
            resources.GetString("VatFColComboBox.Items13"),
            resources.GetString("VatFColComboBox.Items14"),
            resources.GetString("VatFColComboBox.Items15"),
            resources.GetString("VatFColComboBox.Items16"),
            resources.GetString("VatFColComboBox.Items17"),
            resources.GetString("VatFColComboBox.Items18"),
            resources.GetString("VatFColComboBox.Items19")});
            this.VatFColComboBox.Name = "VatFColComboBox";
            // 
            // VatLabel
            // 
            resources.ApplyResources(this.VatLabel, "VatLabel");
            this.VatLabel.Name = "VatLabel";
            // 
            // ExcFColComboBox
            // 
            this.ExcFColComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.ExcFColComboBox, "ExcFColComboBox");
            this.ExcFColComboBox.Items.AddRange(new object[] {
            resources.GetString("ExcFColComboBox.Items"),
            resources.GetString("ExcFColComboBox.Items1"),
            resources.GetString("ExcFColComboBox.Items2"),
            resources.GetString("ExcFColComboBox.Items3"),
            resources.GetString("ExcFColComboBox.Items4"),
            resources.GetString("ExcFColComboBox.Items5"),
            resources.GetString("ExcFColComboBox.Items6"),
            resources.GetString("ExcFColComboBox.Items7"),
            resources.GetString("ExcFColComboBox.Items8"),
            resources.GetString("ExcFColComboBox.Items9"),
            resources.GetString("ExcFColComboBox.Items10"),
            resources.GetString("ExcFColComboBox.Items11"),
            resources.GetString("ExcFColComboBox.Items12"),
            resources.GetString("ExcFColComboBox.Items13"),
            resources.GetString("ExcFColComboBox.Items14"),
            resources.GetString("ExcFColComboBox.Items15"),
            resources.GetString("ExcFColComboBox.Items16"),
            resources.GetString("ExcFColComboBox.Items17"),
            resources.GetString("ExcFColComboBox.Items18"),
            resources.GetString("ExcFColComboBox.Items19")});
            this.ExcFColComboBox.Name = "ExcFColComboBox";
            // 
            // ExcLabel
            // 
            resources.ApplyResources(this.ExcLabel, "ExcLabel");
            this.ExcLabel.Name = "ExcLabel";
            // 
            // RecFColComboBox
            // 
            this.RecFColComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.RecFColComboBox, "RecFColComboBox");
            this.RecFColComboBox.Items.AddRange(new object[] {
            resources.GetString("RecFColComboBox.Items"),
            resources.GetString("RecFColComboBox.Items1"),
            resources.GetString("RecFColComboBox.Items2"),
            resources.GetString("RecFColComboBox.Items3"),
            resources.GetString("RecFColComboBox.Items4"),
            resources.GetString("RecFColComboBox.Items5"),
            resources.GetString("RecFColComboBox.Items6"),
            resources.GetString("RecFColComboBox.Items7"),
            resources.GetString("RecFColComboBox.Items8"),
            resources.GetString("RecFColComboBox.Items9"),
            resources.GetString("RecFColComboBox.Items10"),
            resources.GetString("RecFColComboBox.Items11"),
            resources.GetString("RecFColComboBox.Items12"),
            resources.GetString("RecFColComboBox.Items13"),
            resources.GetString("RecFColComboBox.Items14"),
            resources.GetString("RecFColComboBox.Items15"),
            resources.GetString("RecFColComboBox.Items16"),
            resources.GetString("RecFColComboBox.Items17"),
            resources.GetString("RecFColComboBox.Items18"),
            resources.GetString("RecFColComboBox.Items19")});
            this.RecFColComboBox.Name = "RecFColComboBox";
            // 
            // RecLabel
            // 
            resources.ApplyResources(this.RecLabel, "RecLabel");
            this.RecLabel.Name = "RecLabel";
            // 
            // SplitFColComboBox
            // 
            this.SplitFColComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.SplitFColComboBox, "SplitFColComboBox");
            this.SplitFColComboBox.Items.AddRange(new object[] {
            resources.GetString("SplitFColComboBox.Items"),
            resources.GetString("SplitFColComboBox.Items1"),
            resources.GetString("SplitFColComboBox.Items2"),
            resources.GetString("SplitFColComboBox.Items3"),
            resources.GetString("SplitFColComboBox.Items4"),
            resources.GetString("SplitFColComboBox.Items5"),
            resources.GetString("SplitFColComboBox.Items6"),
            resources.GetString("SplitFColComboBox.Items7"),
            resources.GetString("SplitFColComboBox.Items8"),
            resources.GetString("SplitFColComboBox.Items9"),
            resources.GetString("SplitFColComboBox.Items10"),
            resources.GetString("SplitFColComboBox.Items11"),
            resources.GetString("SplitFColComboBox.Items12"),
            resources.GetString("SplitFColComboBox.Items13"),
            resources.GetString("SplitFColComboBox.Items14"),
            resources.GetString("SplitFColComboBox.Items15"),
            resources.GetString("SplitFColComboBox.Items16"),
            resources.GetString("SplitFColComboBox.Items17"),
            resources.GetString("SplitFColComboBox.Items18"),
            resources.GetString("SplitFColComboBox.Items19")});
            this.SplitFColComboBox.Name = "SplitFColComboBox";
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
            // AccFColComboBox
            // 
            this.AccFColComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.AccFColComboBox, "AccFColComboBox");
            this.AccFColComboBox.Items.AddRange(new object[] {
            resources.GetString("AccFColComboBox.Items"),
            resources.GetString("AccFColComboBox.Items1"),
            resources.GetString("AccFColComboBox.Items2"),
            resources.GetString("AccFColComboBox.Items3"),
            resources.GetString("AccFColComboBox.Items4"),
            resources.GetString("AccFColComboBox.Items5"),
            resources.GetString("AccFColComboBox.Items6"),
            resources.GetString("AccFColComboBox.Items7"),
            resources.GetString("AccFColComboBox.Items8"),
            resources.GetString("AccFColComboBox.Items9"),
            resources.GetString("AccFColComboBox.Items10"),
            resources.GetString("AccFColComboBox.Items11"),
            resources.GetString("AccFColComboBox.Items12"),
            resources.GetString("AccFColComboBox.Items13"),
            resources.GetString("AccFColComboBox.Items14"),
            resources.GetString("AccFColComboBox.Items15"),
            resources.GetString("AccFColComboBox.Items16"),
            resources.GetString("AccFColComboBox.Items17"),
            resources.GetString("AccFColComboBox.Items18"),
            resources.GetString("AccFColComboBox.Items19")});
            this.AccFColComboBox.Name = "AccFColComboBox";
            // 
            // RoomFColComboBox
            // 
            this.RoomFColComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.RoomFColComboBox, "RoomFColComboBox");
            this.RoomFColComboBox.Items.AddRange(new object[] {
            resources.GetString("RoomFColComboBox.Items"),
            resources.GetString("RoomFColComboBox.Items1"),
            resources.GetString("RoomFColComboBox.Items2"),
            resources.GetString("RoomFColComboBox.Items3"),
            resources.GetString("RoomFColComboBox.Items4"),
            resources.GetString("RoomFColComboBox.Items5"),
            resources.GetString("RoomFColComboBox.Items6"),
            resources.GetString("RoomFColComboBox.Items7"),
            resources.GetString("RoomFColComboBox.Items8"),
            resources.GetString("RoomFColComboBox.Items9"),
            resources.GetString("RoomFColComboBox.Items10"),
            resources.GetString("RoomFColComboBox.Items11"),
            resources.GetString("RoomFColComboBox.Items12"),
            resources.GetString("RoomFColComboBox.Items13"),
            resources.GetString("RoomFColComboBox.Items14"),
            resources.GetString("RoomFColComboBox.Items15"),
            resources.GetString("RoomFColComboBox.Items16"),
            resources.GetString("RoomFColComboBox.Items17"),
            resources.GetString("RoomFColComboBox.Items18"),
            resources.GetString("RoomFColComboBox.Items19")});
            this.RoomFColComboBox.Name = "RoomFColComboBox";
            // 
            // TermFColComboBox
            // 
            this.TermFColComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.TermFColComboBox, "TermFColComboBox");
            this.TermFColComboBox.Items.AddRange(new object[] {
            resources.GetString("TermFColComboBox.Items"),
            resources.GetString("TermFColComboBox.Items1"),
            resources.GetString("TermFColComboBox.Items2"),
            resources.GetString("TermFColComboBox.Items3"),
            resources.GetString("TermFColComboBox.Items4"),
            resources.GetString("TermFColComboBox.Items5"),
            resources.GetString("TermFColComboBox.Items6"),
            resources.GetString("TermFColComboBox.Items7"),
            resources.GetString("TermFColComboBox.Items8"),
            resources.GetString("TermFColComboBox.Items9"),
            resources.GetString("TermFColComboBox.Items10"),
            resources.GetString("TermFColComboBox.Items11"),
            resources.GetString("TermFColComboBox.Items12"),
            resources.GetString("TermFColComboBox.Items13"),
            resources.GetString("TermFColComboBox.Items14"),
            resources.GetString("TermFColComboBox.Items15"),
            resources.GetString("TermFColComboBox.Items16"),
            resources.GetString("TermFColComboBox.Items17"),
            resources.GetString("TermFColComboBox.Items18"),
            resources.GetString("TermFColComboBox.Items19")});
            this.TermFColComboBox.Name = "TermFColComboBox";
            // 
            // TipFColComboBox
            // 
            this.TipFColComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.TipFColComboBox, "TipFColComboBox");
            this.TipFColComboBox.Items.AddRange(new object[] {
            resources.GetString("TipFColComboBox.Items"),
            resources.GetString("TipFColComboBox.Items1"),
            resources.GetString("TipFColComboBox.Items2"),
            resources.GetString("TipFColComboBox.Items3"),
            resources.GetString("TipFColComboBox.Items4"),
            resources.GetString("TipFColComboBox.Items5"),
            resources.GetString("TipFColComboBox.Items6"),
            resources.GetString("TipFColComboBox.Items7"),
            resources.GetString("TipFColComboBox.Items8"),
            resources.GetString("TipFColComboBox.Items9"),
            resources.GetString("TipFColComboBox.Items10"),
            resources.GetString("TipFColComboBox.Items11"),
            resources.GetString("TipFColComboBox.Items12"),
            resources.GetString("TipFColComboBox.Items13"),
            resources.GetString("TipFColComboBox.Items14"),
            resources.GetString("TipFColComboBox.Items15"),
            resources.GetString("TipFColComboBox.Items16"),
            resources.GetString("TipFColComboBox.Items17"),
            resources.GetString("TipFColComboBox.Items18"),
            resources.GetString("TipFColComboBox.Items19")});
            this.TipFColComboBox.Name = "TipFColComboBox";
            // 
            // LenghtGroupBox
            // 
            this.LenghtGroupBox.Controls.Add(this.DateLColComboBox);
            this.LenghtGroupBox.Controls.Add(this.SplitLColComboBox);
            this.LenghtGroupBox.Controls.Add(this.AccLColComboBox);
            this.LenghtGroupBox.Controls.Add(this.RoomLColComboBox);
            this.LenghtGroupBox.Controls.Add(this.TipLColComboBox);
            this.LenghtGroupBox.Controls.Add(this.TermLColComboBox);
            this.LenghtGroupBox.Controls.Add(this.RecLColComboBox);
            this.LenghtGroupBox.Controls.Add(this.ExcLColComboBox);
            this.LenghtGroupBox.Controls.Add(this.VatLColComboBox);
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
            // SplitLColComboBox
            // 
            this.SplitLColComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.SplitLColComboBox, "SplitLColComboBox");
            this.SplitLColComboBox.Items.AddRange(new object[] {
            resources.GetString("SplitLColComboBox.Items"),
            resources.GetString("SplitLColComboBox.Items1"),
            resources.GetString("SplitLColComboBox.Items2"),
            resources.GetString("SplitLColComboBox.Items3"),
            resources.GetString("SplitLColComboBox.Items4"),
            resources.GetString("SplitLColComboBox.Items5"),
            resources.GetString("SplitLColComboBox.Items6"),
            resources.GetString("SplitLColComboBox.Items7"),
            resources.GetString("SplitLColComboBox.Items8"),
            resources.GetString("SplitLColComboBox.Items9"),
            resources.GetString("SplitLColComboBox.Items10"),
            resources.GetString("SplitLColComboBox.Items11"),
            resources.GetString("SplitLColComboBox.Items12"),
            resources.GetString("SplitLColComboBox.Items13"),
            resources.GetString("SplitLColComboBox.Items14"),
            resources.GetString("SplitLColComboBox.Items15"),
            resources.GetString("SplitLColComboBox.Items16"),
            resources.GetString("SplitLColComboBox.Items17"),
            resources.GetString("SplitLColComboBox.Items18"),
            resources.GetString("SplitLColComboBox.Items19")});
            this.SplitLColComboBox.Name = "SplitLColComboBox";
            // 
            // AccLColComboBox
            // 
            this.AccLColComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.AccLColComboBox, "AccLColComboBox");
            this.AccLColComboBox.Items.AddRange(new object[] {
            resources.GetString("AccLColComboBox.Items"),
            resources.GetString("AccLColComboBox.Items1"),
            resources.GetString("AccLColComboBox.Items2"),
            resources.GetString("AccLColComboBox.Items3"),
            resources.GetString("AccLColComboBox.Items4"),
            resources.GetString("AccLColComboBox.Items5"),
            resources.GetString("AccLColComboBox.Items6"),
            resources.GetString("AccLColComboBox.Items7"),
            resources.GetString("AccLColComboBox.Items8"),
            resources.GetString("AccLColComboBox.Items9"),
            resources.GetString("AccLColComboBox.Items10"),
            resources.GetString("AccLColComboBox.Items11"),
            resources.GetString("AccLColComboBox.Items12"),
            resources.GetString("AccLColComboBox.Items13"),
            resources.GetString("AccLColComboBox.Items14"),
            resources.GetString("AccLColComboBox.Items15"),
            resources.GetString("AccLColComboBox.Items16"),
            resources.GetString("AccLColComboBox.Items17"),
            resources.GetString("AccLColComboBox.Items18"),
            resources.GetString("AccLColComboBox.Items19")});
            this.AccLColComboBox.Name = "AccLColComboBox";
            // 
            // RoomLColComboBox
            // 
            this.RoomLColComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.RoomLColComboBox, "RoomLColComboBox");
            this.RoomLColComboBox.Items.AddRange(new object[] {
            resources.GetString("RoomLColComboBox.Items"),
            resources.GetString("RoomLColComboBox.Items1"),
            resources.GetString("RoomLColComboBox.Items2"),
            resources.GetString("RoomLColComboBox.Items3"),
            resources.GetString("RoomLColComboBox.Items4"),
            resources.GetString("RoomLColComboBox.Items5"),
            resources.GetString("RoomLColComboBox.Items6"),
            resources.GetString("RoomLColComboBox.Items7"),
            resources.GetString("RoomLColComboBox.Items8"),
            resources.GetString("RoomLColComboBox.Items9"),
            resources.GetString("RoomLColComboBox.Items10"),
            resources.GetString("RoomLColComboBox.Items11"),
            resources.GetString("RoomLColComboBox.Items12"),
            resources.GetString("RoomLColComboBox.Items13"),
            resources.GetString("RoomLColComboBox.Items14"),
            resources.GetString("RoomLColComboBox.Items15"),
            resources.GetString("RoomLColComboBox.Items16"),
            resources.GetString("RoomLColComboBox.Items17"),
            resources.GetString("RoomLColComboBox.Items18"),
            resources.GetString("RoomLColComboBox.Items19")});
            this.RoomLColComboBox.Name = "RoomLColComboBox";
            // 
            // TipLColComboBox
            // 
            this.TipLColComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.TipLColComboBox, "TipLColComboBox");
            this.TipLColComboBox.Items.AddRange(new object[] {
            resources.GetString("TipLColComboBox.Items"),
            resources.GetString("TipLColComboBox.Items1"),
            resources.GetString("TipLColComboBox.Items2"),
            resources.GetString("TipLColComboBox.Items3"),
            resources.GetString("TipLColComboBox.Items4"),
            resources.GetString("TipLColComboBox.Items5"),
            resources.GetString("TipLColComboBox.Items6"),
            resources.GetString("TipLColComboBox.Items7"),
            resources.GetString("TipLColComboBox.Items8"),
            resources.GetString("TipLColComboBox.Items9"),
            resources.GetString("TipLColComboBox.Items10"),
            resources.GetString("TipLColComboBox.Items11"),
            resources.GetString("TipLColComboBox.Items12"),
            resources.GetString("TipLColComboBox.Items13"),
            resources.GetString("TipLColComboBox.Items14"),
            resources.GetString("TipLColComboBox.Items15"),
            resources.GetString("TipLColComboBox.Items16"),
            resources.GetString("TipLColComboBox.Items17"),
            resources.GetString("TipLColComboBox.Items18"),
            resources.GetString("TipLColComboBox.Items19")});
            this.TipLColComboBox.Name = "TipLColComboBox";
            // 
            // TermLColComboBox
            // 
            this.TermLColComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.TermLColComboBox, "TermLColComboBox");
            this.TermLColComboBox.Items.AddRange(new object[] {
            resources.GetString("TermLColComboBox.Items"),
            resources.GetString("TermLColComboBox.Items1"),
            resources.GetString("TermLColComboBox.Items2"),
            resources.GetString("TermLColComboBox.Items3"),
            resources.GetString("TermLColComboBox.Items4"),
            resources.GetString("TermLColComboBox.Items5"),
            resources.GetString("TermLColComboBox.Items6"),
            resources.GetString("TermLColComboBox.Items7"),
            resources.GetString("TermLColComboBox.Items8"),
            resources.GetString("TermLColComboBox.Items9"),
            resources.GetString("TermLColComboBox.Items10"),
            resources.GetString("TermLColComboBox.Items11"),
            resources.GetString("TermLColComboBox.Items12"),
            resources.GetString("TermLColComboBox.Items13"),
            resources.GetString("TermLColComboBox.Items14"),
            resources.GetString("TermLColComboBox.Items15"),
            resources.GetString("TermLColComboBox.Items16"),
            resources.GetString("TermLColComboBox.Items17"),
            resources.GetString("TermLColComboBox.Items18"),
            resources.GetString("TermLColComboBox.Items19")});
            this.TermLColComboBox.Name = "TermLColComboBox";
            // 
            // RecLColComboBox
            // 
            this.RecLColComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.RecLColComboBox, "RecLColComboBox");
            this.RecLColComboBox.Items.AddRange(new object[] {
            resources.GetString("RecLColComboBox.Items"),
            resources.GetString("RecLColComboBox.Items1"),
            resources.GetString("RecLColComboBox.Items2"),
            resources.GetString("RecLColComboBox.Items3"),
            resources.GetString("RecLColComboBox.Items4"),
            resources.GetString("RecLColComboBox.Items5"),
            resources.GetString("RecLColComboBox.Items6"),
            resources.GetString("RecLColComboBox.Items7"),
            resources.GetString("RecLColComboBox.Items8"),
            resources.GetString("RecLColComboBox.Items9"),
            resources.GetString("RecLColComboBox.Items10"),
            resources.GetString("RecLColComboBox.Items11"),
            resources.GetString("RecLColComboBox.Items12"),
            resources.GetString("RecLColComboBox.Items13"),
            resources.GetString("RecLColComboBox.Items14"),
            resources.GetString("RecLColComboBox.Items15"),
            resources.GetString("RecLColComboBox.Items16"),
            resources.GetString("RecLColComboBox.Items17"),
            resources.GetString("RecLColComboBox.Items18"),
            resources.GetString("RecLColComboBox.Items19")});
            this.RecLColComboBox.Name = "RecLColComboBox";
            // 
            // ExcLColComboBox
            // 
            this.ExcLColComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.ExcLColComboBox, "ExcLColComboBox");
            this.ExcLColComboBox.Items.AddRange(new object[] {
            resources.GetString("ExcLColComboBox.Items"),
            resources.GetString("ExcLColComboBox.Items1"),
            resources.GetString("ExcLColComboBox.Items2"),
            resources.GetString("ExcLColComboBox.Items3"),
            resources.GetString("ExcLColComboBox.Items4"),
            resources.GetString("ExcLColComboBox.Items5"),
            resources.GetString("ExcLColComboBox.Items6"),
            resources.GetString("ExcLColComboBox.Items7"),
            resources.GetString("ExcLColComboBox.Items8"),
            resources.GetString("ExcLColComboBox.Items9"),
            resources.GetString("ExcLColComboBox.Items10"),
            resources.GetString("ExcLColComboBox.Items11"),
            resources.GetString("ExcLColComboBox.Items12"),
            resources.GetString("ExcLColComboBox.Items13"),
            resources.GetString("ExcLColComboBox.Items14"),
            resources.GetString("ExcLColComboBox.Items15"),
            resources.GetString("ExcLColComboBox.Items16"),
            resources.GetString("ExcLColComboBox.Items17"),
            resources.GetString("ExcLColComboBox.Items18"),
            resources.GetString("ExcLColComboBox.Items19")});
            this.ExcLColComboBox.Name = "ExcLColComboBox";
            // 
            // VatLColComboBox
            // 
            this.VatLColComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.VatLColComboBox, "VatLColComboBox");
            this.VatLColComboBox.Items.AddRange(new object[] {
            resources.GetString("VatLColComboBox.Items"),
            resources.GetString("VatLColComboBox.Items1"),
            resources.GetString("VatLColComboBox.Items2"),
            resources.GetString("VatLColComboBox.Items3"),
            resources.GetString("VatLColComboBox.Items4"),
            resources.GetString("VatLColComboBox.Items5"),
            resources.GetString("VatLColComboBox.Items6"),
            resources.GetString("VatLColComboBox.Items7"),
            resources.GetString("VatLColComboBox.Items8"),
            resources.GetString("VatLColComboBox.Items9"),
            resources.GetString("VatLColComboBox.Items10"),
            resources.GetString("VatLColComboBox.Items11"),
            resources.GetString("VatLColComboBox.Items12"),
            resources.GetString("VatLColComboBox.Items13"),
            resources.GetString("VatLColComboBox.Items14"),
            resources.GetString("VatLColComboBox.Items15"),
            resources.GetString("VatLColComboBox.Items16"),
            resources.GetString("VatLColComboBox.Items17"),
            resources.GetString("VatLColComboBox.Items18"),
            resources.GetString("VatLColComboBox.Items19")});
            this.VatLColComboBox.Name = "VatLColComboBox";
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
            // BrowseDButton
            // 
            resources.ApplyResources(this.BrowseDButton, "BrowseDButton");
            this.BrowseDButton.Name = "BrowseDButton";
            this.BrowseDButton.Click += new System.EventHandler(this.BrowseFButton_Click);
            // 
            // CloseButton
            // 
            resources.ApplyResources(this.CloseButton, "CloseButton");
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // FileTypeGroupBox
            // 
            this.FileTypeGroupBox.Controls.Add(this.PortTextBox);
            this.FileTypeGroupBox.Controls.Add(this.PortLabel);
            this.FileTypeGroupBox.Controls.Add(this.TxtDelRadioButton);
            this.FileTypeGroupBox.Controls.Add(this.DelLabel);
            this.FileTypeGroupBox.Controls.Add(this.DelComboBox);
            this.FileTypeGroupBox.Controls.Add(this.SockRadioButton);
            this.FileTypeGroupBox.Controls.Add(this.TxtNonRadioButton);
            this.FileTypeGroupBox.Controls.Add(this.BrowseDButton);
            this.FileTypeGroupBox.Controls.Add(this.DirectoryLabel);
            this.FileTypeGroupBox.Controls.Add(this.DirectoryTextBox);
            resources.ApplyResources(this.FileTypeGroupBox, "FileTypeGroupBox");
            this.FileTypeGroupBox.Name = "FileTypeGroupBox";
            this.FileTypeGroupBox.TabStop = false;
            // 
            // PortTextBox
            // 
            resources.ApplyResources(this.PortTextBox, "PortTextBox");
            this.PortTextBox.Name = "PortTextBox";
            // 
            // PortLabel
            // 
            resources.ApplyResources(this.PortLabel, "PortLabel");
            this.PortLabel.Name = "PortLabel";
            // 
            // TerminalsButton
            // 
            resources.ApplyResources(this.TerminalsButton, "TerminalsButton");
            this.TerminalsButton.Name = "TerminalsButton";
            this.TerminalsButton.Click += new System.EventHandler(this.TerminalsButton_Click);
            // 
            // ProductLabel
            // 
            resources.ApplyResources(this.ProductLabel, "ProductLabel");
            this.ProductLabel.Name = "ProductLabel";
            // 
            // ProductComboBox
            // 
            resources.ApplyResources(this.ProductComboBox, "ProductComboBox");
            this.ProductComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ProductComboBox.Name = "ProductComboBox";
            // 
            // SuhPosSetupForm
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.ProductLabel);
            this.Controls.Add(this.ProductComboBox);
            this.Controls.Add(this.TerminalsButton);
            this.Controls.Add(this.FileTypeGroupBox);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.SaveButton);
            this.Controls.Add(this.ColumnGroupBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SuhPosSetupForm";
            this.ColumnGroupBox.ResumeLayout(false);
            this.PositionGroupBox.ResumeLayout(false);
            this.LenghtGroupBox.ResumeLayout(false);
            this.FileTypeGroupBox.ResumeLayout(false);
            this.FileTypeGroupBox.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.RadioButton TxtDelRadioButton;
        private System.Windows.Forms.RadioButton TxtNonRadioButton;
        private System.Windows.Forms.Label DateLabel;
        private System.Windows.Forms.Label AccLabel;
        private System.Windows.Forms.GroupBox ColumnGroupBox;
        private System.Windows.Forms.ComboBox DelComboBox;
        private System.Windows.Forms.GroupBox PositionGroupBox;
        private System.Windows.Forms.GroupBox LenghtGroupBox;
        private System.Windows.Forms.Button SaveButton;
        private System.Windows.Forms.Label DelLabel;        
        private System.Windows.Forms.Button CloseButton;
        private System.Windows.Forms.GroupBox FileTypeGroupBox;
        private System.Windows.Forms.Label RoomLabel;
        private System.Windows.Forms.Label TipLabel;
        private System.Windows.Forms.Label TermLabel;
        private System.Windows.Forms.Label SplitLabel;
        private System.Windows.Forms.Label RecLabel;
        private System.Windows.Forms.Label ExcLabel;
        private System.Windows.Forms.ComboBox DateFColComboBox;
        private System.Windows.Forms.ComboBox DateLColComboBox;
        private System.Windows.Forms.ComboBox AccFColComboBox;
        private System.Windows.Forms.ComboBox AccLColComboBox;
        private System.Windows.Forms.ComboBox SplitLColComboBox;
        private System.Windows.Forms.ComboBox SplitFColComboBox;
        private System.Windows.Forms.ComboBox RoomLColComboBox;
        private System.Windows.Forms.ComboBox RoomFColComboBox;
        private System.Windows.Forms.ComboBox TermFColComboBox;
        private System.Windows.Forms.ComboBox TermLColComboBox;
        private System.Windows.Forms.ComboBox TipFColComboBox;
        private System.Windows.Forms.ComboBox TipLColComboBox;
        private System.Windows.Forms.ComboBox VatFColComboBox;
        private System.Windows.Forms.ComboBox VatLColComboBox;
        private System.Windows.Forms.ComboBox ExcLColComboBox;
        private System.Windows.Forms.ComboBox ExcFColComboBox;
        private System.Windows.Forms.ComboBox RecLColComboBox;
        private System.Windows.Forms.ComboBox RecFColComboBox;
        private System.Windows.Forms.Label VatLabel;
        private System.Windows.Forms.TextBox DirectoryTextBox;
        private System.Windows.Forms.Label DirectoryLabel;
        private System.Windows.Forms.Button BrowseDButton;
        private System.Windows.Forms.FolderBrowserDialog FolderBrowserDialog;
        private System.Windows.Forms.Button TerminalsButton;
        private System.Windows.Forms.RadioButton SockRadioButton;
        private System.Windows.Forms.Label PortLabel;
        private System.Windows.Forms.TextBox PortTextBox;
        private System.Windows.Forms.Label ProductLabel;
        private System.Windows.Forms.ComboBox ProductComboBox;
    }
}
