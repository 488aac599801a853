namespace ZenviDex
{
	partial class SuhOccupancy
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
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ZenviDex.SuhOccupancy));
			this.GenerateButton = new System.Windows.Forms.Button();
			this.StartDateLabel = new System.Windows.Forms.Label();
			this.StartDateTimePicker = new System.Windows.Forms.DateTimePicker();
			this.CloseButton = new System.Windows.Forms.Button();
			this.ReportNameGroupBox = new System.Windows.Forms.GroupBox();
			this.ReportNameLabl = new System.Windows.Forms.Label();
			this.ResTypeComboBox = new System.Windows.Forms.ComboBox();
			this.ResTypeLabl = new System.Windows.Forms.Label();
			this.checkBoxInclCompTypes = new System.Windows.Forms.CheckBox();
			this.ExcludeProvisionalCheckBox = new System.Windows.Forms.CheckBox();
			this.AccProductTypes = new ZenviDex.FennolioProductTypeList();
			this.ReportNameGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// GenerateButton
			// 
			resources.ApplyResources(this.GenerateButton, "GenerateButton");
			this.GenerateButton.Name = "GenerateButton";
			this.GenerateButton.Click += new System.EventHandler(this.GenerateButton_Click);
			// 
			// StartDateLabel
			// 
			resources.ApplyResources(this.StartDateLabel, "StartDateLabel");
			this.StartDateLabel.Name = "StartDateLabel";
			// 
			// StartDateTimePicker
			// 
			this.StartDateTimePicker.Checked = false;
			resources.ApplyResources(this.StartDateTimePicker, "StartDateTimePicker");
			this.StartDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.StartDateTimePicker.Name = "StartDateTimePicker";
			// 
			// CloseButton
			// 
			resources.ApplyResources(this.CloseButton, "CloseButton");
			this.CloseButton.Name = "CloseButton";
			this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
			// 
			// ReportNameGroupBox
			// 
			resources.ApplyResources(this.ReportNameGroupBox, "ReportNameGroupBox");
			this.ReportNameGroupBox.Controls.Add(this.ReportNameLabl);
			this.ReportNameGroupBox.Name = "ReportNameGroupBox";
			this.ReportNameGroupBox.TabStop = false;
			// 
			// ReportNameLabl
			// 
			resources.ApplyResources(this.ReportNameLabl, "ReportNameLabl");
			this.ReportNameLabl.Name = "ReportNameLabl";
			// 
			// ResTypeComboBox
			// 
			resources.ApplyResources(this.ResTypeComboBox, "ResTypeComboBox");
			this.ResTypeComboBox.Name = "ResTypeComboBox";
			// 
			// ResTypeLabl
			// 
			resources.ApplyResources(this.ResTypeLabl, "ResTypeLabl");
			this.ResTypeLabl.Name = "ResTypeLabl";
			// 
			// checkBoxInclCompTypes
			// 
			resources.ApplyResources(this.checkBoxInclCompTypes, "checkBoxInclCompTypes");
			this.checkBoxInclCompTypes.Checked = true;
			this.checkBoxInclCompTypes.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxInclCompTypes.Name = "checkBoxInclCompTypes";
			this.checkBoxInclCompTypes.CheckedChanged += new System.EventHandler(this.checkBoxInclCompTypes_CheckedChanged);
			// 
			// ExcludeProvisionalCheckBox
			// 
			resources.ApplyResources(this.ExcludeProvisionalCheckBox, "ExcludeProvisionalCheckBox");
			this.ExcludeProvisionalCheckBox.Name = "ExcludeProvisionalCheckBox";
			// 
			// AccProductTypes
			// 
			resources.ApplyResources(this.AccProductTypes, "AccProductTypes");
			this.AccProductTypes.Name = "AccProductTypes";
			// 
			// SuhOccupancy
			// 
			this.AcceptButton = this.GenerateButton;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.checkBoxInclCompTypes);
			this.Controls.Add(this.ExcludeProvisionalCheckBox);
			this.Controls.Add(this.ResTypeComboBox);
			this.Controls.Add(this.ResTypeLabl);
			this.Controls.Add(this.AccProductTypes);
			this.Controls.Add(this.ReportNameGroupBox);
			this.Controls.Add(this.CloseButton);
			this.Controls.Add(this.StartDateTimePicker);
			this.Controls.Add(this.StartDateLabel);
			this.Controls.Add(this.GenerateButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SuhOccupancy";
			this.Load += new System.EventHandler(this.SuhOccupancy_Load);
			this.ReportNameGroupBox.ResumeLayout(false);
			this.ResumeLayout(false);

        }
		#endregion

        private System.Windows.Forms.Button GenerateButton;
        private System.Windows.Forms.Label StartDateLabel;
        private System.Windows.Forms.DateTimePicker StartDateTimePicker;
        private System.Windows.Forms.Button CloseButton;
        private System.Windows.Forms.GroupBox ReportNameGroupBox;
        private System.Windows.Forms.Label ReportNameLabl;
        private FennolioProductTypeList AccProductTypes;
        private System.Windows.Forms.ComboBox ResTypeComboBox;
        private System.Windows.Forms.Label ResTypeLabl;
        private System.Windows.Forms.CheckBox checkBoxInclCompTypes;
        private System.Windows.Forms.CheckBox ExcludeProvisionalCheckBox;
    }
}
