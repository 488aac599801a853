namespace ZenviDex
{
    partial class FennolioBookingsForm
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
            this.WeekDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.StartDateLabel = new System.Windows.Forms.Label();
            this.ReportNameLabl = new System.Windows.Forms.Label();
            this.ReportNameGroupBox = new System.Windows.Forms.GroupBox();
            this.checkBoxRemarks = new System.Windows.Forms.CheckBox();
            this.CloseButton = new System.Windows.Forms.Button();
            this.GenerateButton = new System.Windows.Forms.Button();
            this.comboBoxWeek = new System.Windows.Forms.ComboBox();
            this.labelWeek = new System.Windows.Forms.Label();
            this.groupNamecheckBox = new System.Windows.Forms.CheckBox();
            this.ReportNameGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // WeekDateTimePicker
            // 
            this.WeekDateTimePicker.Checked = false;
            this.WeekDateTimePicker.CustomFormat = "ddd  dd  MMM  yyyy";
            this.WeekDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.WeekDateTimePicker.Location = new System.Drawing.Point(86, 82);
            this.WeekDateTimePicker.Name = "WeekDateTimePicker";
            this.WeekDateTimePicker.Size = new System.Drawing.Size(148, 20);
            this.WeekDateTimePicker.TabIndex = 0;
            this.WeekDateTimePicker.ValueChanged += new System.EventHandler(this.WeekDateTimePicker_ValueChanged);
            // 
            // StartDateLabel
            // 
            this.StartDateLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.StartDateLabel.Location = new System.Drawing.Point(17, 82);
            this.StartDateLabel.Name = "StartDateLabel";
            this.StartDateLabel.Size = new System.Drawing.Size(59, 20);
            this.StartDateLabel.TabIndex = 7;
            this.StartDateLabel.Text = "Start Date:";
            this.StartDateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ReportNameLabl
            // 
            this.ReportNameLabl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ReportNameLabl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.ReportNameLabl.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ReportNameLabl.Location = new System.Drawing.Point(5, 15);
            this.ReportNameLabl.Name = "ReportNameLabl";
            this.ReportNameLabl.Size = new System.Drawing.Size(229, 40);
            this.ReportNameLabl.TabIndex = 21;
            this.ReportNameLabl.Text = "Weekly Bookings";
            this.ReportNameLabl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ReportNameGroupBox
            // 
            this.ReportNameGroupBox.Controls.Add(this.ReportNameLabl);
            this.ReportNameGroupBox.Location = new System.Drawing.Point(12, 12);
            this.ReportNameGroupBox.Name = "ReportNameGroupBox";
            this.ReportNameGroupBox.Size = new System.Drawing.Size(240, 60);
            this.ReportNameGroupBox.TabIndex = 36;
            this.ReportNameGroupBox.TabStop = false;
            // 
            // checkBoxRemarks
            // 
            this.checkBoxRemarks.AutoSize = true;
            this.checkBoxRemarks.Location = new System.Drawing.Point(118, 108);
            this.checkBoxRemarks.Name = "checkBoxRemarks";
            this.checkBoxRemarks.Size = new System.Drawing.Size(106, 17);
            this.checkBoxRemarks.TabIndex = 2;
            this.checkBoxRemarks.Text = "Include Remarks";
            this.checkBoxRemarks.UseVisualStyleBackColor = true;
            // 
            // CloseButton
            // 
            this.CloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.CloseButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.CloseButton.Location = new System.Drawing.Point(175, 160);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(80, 25);
            this.CloseButton.TabIndex = 4;
            this.CloseButton.Text = "Close";
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // GenerateButton
            // 
            this.GenerateButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.GenerateButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.GenerateButton.Location = new System.Drawing.Point(90, 160);
            this.GenerateButton.Name = "GenerateButton";
            this.GenerateButton.Size = new System.Drawing.Size(80, 25);
            this.GenerateButton.TabIndex = 3;
            this.GenerateButton.Text = "Generate";
            this.GenerateButton.Click += new System.EventHandler(this.GenerateButton_Click);
            // 
            // comboBoxWeek
            // 
            this.comboBoxWeek.FormattingEnabled = true;
            this.comboBoxWeek.Location = new System.Drawing.Point(62, 116);
            this.comboBoxWeek.Name = "comboBoxWeek";
            this.comboBoxWeek.Size = new System.Drawing.Size(50, 21);
            this.comboBoxWeek.TabIndex = 1;
            this.comboBoxWeek.SelectedIndexChanged += new System.EventHandler(this.comboBoxWeek_SelectedIndexChanged);
            // 
            // labelWeek
            // 
            this.labelWeek.AutoSize = true;
            this.labelWeek.Location = new System.Drawing.Point(17, 121);
            this.labelWeek.Name = "labelWeek";
            this.labelWeek.Size = new System.Drawing.Size(39, 13);
            this.labelWeek.TabIndex = 44;
            this.labelWeek.Text = "Week:";
            // 
            // groupNamecheckBox
            // 
            this.groupNamecheckBox.AutoSize = true;
            this.groupNamecheckBox.Location = new System.Drawing.Point(118, 131);
            this.groupNamecheckBox.Name = "groupNamecheckBox";
            this.groupNamecheckBox.Size = new System.Drawing.Size(128, 17);
            this.groupNamecheckBox.TabIndex = 45;
            this.groupNamecheckBox.Text = "Group Name and Pax";
            this.groupNamecheckBox.UseVisualStyleBackColor = true;
            // 
            // FennolioBookingsForm
            // 
            this.AcceptButton = this.GenerateButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(268, 197);
            this.Controls.Add(this.groupNamecheckBox);
            this.Controls.Add(this.labelWeek);
            this.Controls.Add(this.comboBoxWeek);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.WeekDateTimePicker);
            this.Controls.Add(this.StartDateLabel);
            this.Controls.Add(this.GenerateButton);
            this.Controls.Add(this.checkBoxRemarks);
            this.Controls.Add(this.ReportNameGroupBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FennolioBookingsForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Report";
            this.Load += new System.EventHandler(this.FennolioBookingsForm_Load);
            this.ReportNameGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.DateTimePicker WeekDateTimePicker;
        private System.Windows.Forms.Label StartDateLabel;
        private System.Windows.Forms.Label ReportNameLabl;
        private System.Windows.Forms.GroupBox ReportNameGroupBox;
        private System.Windows.Forms.CheckBox checkBoxRemarks;
        private System.Windows.Forms.Button CloseButton;
        private System.Windows.Forms.Button GenerateButton;
        private System.Windows.Forms.ComboBox comboBoxWeek;
        private System.Windows.Forms.Label labelWeek;
        private System.Windows.Forms.CheckBox groupNamecheckBox;
    }
}
