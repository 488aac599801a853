namespace WelroVex
{
    partial class SuhProductStatus
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhProductStatus));
            this.IsActiveCheckBox = new System.Windows.Forms.CheckBox();
            this.DescTextBox = new System.Windows.Forms.TextBox();
            this.NameTextBox = new System.Windows.Forms.TextBox();
            this.DescLabel = new System.Windows.Forms.Label();
            this.NameLabel = new System.Windows.Forms.Label();
            this.ColorLabel = new System.Windows.Forms.Label();
            this.FGColorButton = new System.Windows.Forms.Button();
            this.BGColorButton = new System.Windows.Forms.Button();
            this.FennolioOkCancel = new WelroVex.FennolioOkCancel();
            this.CheckInCheckBox = new System.Windows.Forms.CheckBox();
            this.CheckOutCheckBox = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // IsActiveCheckBox
            // 
            resources.ApplyResources(this.IsActiveCheckBox, "IsActiveCheckBox");
            this.IsActiveCheckBox.ForeColor = System.Drawing.Color.Red;
            this.IsActiveCheckBox.Name = "IsActiveCheckBox";
            this.IsActiveCheckBox.CheckedChanged += new System.EventHandler(this.IsActiveCheckBox_CheckedChanged);
            // 
            // DescTextBox
            // 
            resources.ApplyResources(this.DescTextBox, "DescTextBox");
            this.DescTextBox.Name = "DescTextBox";
            // 
            // NameTextBox
            // 
            resources.ApplyResources(this.NameTextBox, "NameTextBox");
            this.NameTextBox.Name = "NameTextBox";
            // 
            // DescLabel
            // 
            resources.ApplyResources(this.DescLabel, "DescLabel");
            this.DescLabel.Name = "DescLabel";
            // 
            // NameLabel
            // 
            resources.ApplyResources(this.NameLabel, "NameLabel");
            this.NameLabel.Name = "NameLabel";
            // 
            // ColorLabel
            // 
            this.ColorLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.ColorLabel, "ColorLabel");
            this.ColorLabel.Name = "ColorLabel";
            // 
            // FGColorButton
            // 
            resources.ApplyResources(this.FGColorButton, "FGColorButton");
            this.FGColorButton.Name = "FGColorButton";
            this.FGColorButton.Click += new System.EventHandler(this.FGColorButton_Click);
            // 
            // BGColorButton
            // 
            resources.ApplyResources(this.BGColorButton, "BGColorButton");
            this.BGColorButton.Name = "BGColorButton";
            this.BGColorButton.Click += new System.EventHandler(this.BGColorButton_Click);
            // 
            // FennolioOkCancel
            // 
            resources.ApplyResources(this.FennolioOkCancel, "FennolioOkCancel");
            this.FennolioOkCancel.Changed = false;
            this.FennolioOkCancel.Name = "FennolioOkCancel";
            // 
            // CheckInCheckBox
            // 
            resources.ApplyResources(this.CheckInCheckBox, "CheckInCheckBox");
            this.CheckInCheckBox.Name = "CheckInCheckBox";
            // 
            // CheckOutCheckBox
            // 
            resources.ApplyResources(this.CheckOutCheckBox, "CheckOutCheckBox");
            this.CheckOutCheckBox.Name = "CheckOutCheckBox";
            // 
            // SuhProductStatus
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.CheckOutCheckBox);
            this.Controls.Add(this.CheckInCheckBox);
            this.Controls.Add(this.DescTextBox);
            this.Controls.Add(this.NameTextBox);
            this.Controls.Add(this.BGColorButton);
            this.Controls.Add(this.FGColorButton);
            this.Controls.Add(this.FennolioOkCancel);
            this.Controls.Add(this.ColorLabel);
            this.Controls.Add(this.IsActiveCheckBox);
            this.Controls.Add(this.DescLabel);
            this.Controls.Add(this.NameLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "SuhProductStatus";
            this.Load += new System.EventHandler(this.SuhProductStatus_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button FGColorButton;
        private System.Windows.Forms.Button BGColorButton;
        private System.Windows.Forms.Label ColorLabel;
        private System.Windows.Forms.TextBox DescTextBox;
        private System.Windows.Forms.TextBox NameTextBox;
        private System.Windows.Forms.Label DescLabel;
        private System.Windows.Forms.Label NameLabel;
        private System.Windows.Forms.CheckBox IsActiveCheckBox;
        private WelroVex.FennolioOkCancel FennolioOkCancel;
        private System.Windows.Forms.CheckBox CheckInCheckBox;
        private System.Windows.Forms.CheckBox CheckOutCheckBox;
    }
}
