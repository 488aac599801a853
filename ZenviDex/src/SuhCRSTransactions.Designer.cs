namespace ZenviDex
{
	partial class SuhCRSTransactions
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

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
			this.ReportNameLabel = new System.Windows.Forms.Label();
			this.StartDateLabel = new System.Windows.Forms.Label();
			this.startDateTimePicker = new System.Windows.Forms.DateTimePicker();
			this.EndDateLabel = new System.Windows.Forms.Label();
			this.endDateTimePicker = new System.Windows.Forms.DateTimePicker();
			this.GenerateButton = new System.Windows.Forms.Button();
			this.CloseButton = new System.Windows.Forms.Button();
			this.checkBoxPayments = new System.Windows.Forms.CheckBox();
			this.checkBoxOther = new System.Windows.Forms.CheckBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// ReportNameLabel
			// 
			this.ReportNameLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.ReportNameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
			this.ReportNameLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.ReportNameLabel.Location = new System.Drawing.Point(6, 8);
			this.ReportNameLabel.Name = "ReportNameLabel";
			this.ReportNameLabel.Size = new System.Drawing.Size(235, 34);
			this.ReportNameLabel.TabIndex = 23;
			this.ReportNameLabel.Text = "CRS Transactions";
			this.ReportNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// StartDateLabel
			// 
			this.StartDateLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.StartDateLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.StartDateLabel.Location = new System.Drawing.Point(23, 56);
			this.StartDateLabel.Name = "StartDateLabel";
			this.StartDateLabel.Size = new System.Drawing.Size(70, 20);
			this.StartDateLabel.TabIndex = 24;
			this.StartDateLabel.Text = "Start Date :";
			this.StartDateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// startDateTimePicker
			// 
			this.startDateTimePicker.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.startDateTimePicker.Checked = false;
			this.startDateTimePicker.CustomFormat = "dd MMMM yyyy";
			this.startDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.startDateTimePicker.Location = new System.Drawing.Point(114, 56);
			this.startDateTimePicker.Name = "startDateTimePicker";
			this.startDateTimePicker.Size = new System.Drawing.Size(145, 20);
			this.startDateTimePicker.TabIndex = 25;
			this.startDateTimePicker.ValueChanged += new System.EventHandler(this.startDateTimePicker_ValueChanged_1);
			// 
			// EndDateLabel
			// 
			this.EndDateLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.EndDateLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.EndDateLabel.Location = new System.Drawing.Point(23, 82);
			this.EndDateLabel.Name = "EndDateLabel";
			this.EndDateLabel.Size = new System.Drawing.Size(70, 20);
			this.EndDateLabel.TabIndex = 26;
			this.EndDateLabel.Text = "End Date :";
			this.EndDateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// endDateTimePicker
			// 
			this.endDateTimePicker.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.endDateTimePicker.Checked = false;
			this.endDateTimePicker.CustomFormat = "dd MMMM yyyy";
			this.endDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.endDateTimePicker.Location = new System.Drawing.Point(114, 82);
			this.endDateTimePicker.Name = "endDateTimePicker";
			this.endDateTimePicker.Size = new System.Drawing.Size(145, 20);
			this.endDateTimePicker.TabIndex = 27;
			this.endDateTimePicker.ValueChanged += new System.EventHandler(this.endDateTimePicker_ValueChanged_1);
			// 
			// GenerateButton
			// 
			this.GenerateButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.GenerateButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.GenerateButton.Location = new System.Drawing.Point(93, 175);
			this.GenerateButton.Name = "GenerateButton";
			this.GenerateButton.Size = new System.Drawing.Size(80, 25);
			this.GenerateButton.TabIndex = 28;
			this.GenerateButton.Text = "Generate";
			this.GenerateButton.Click += new System.EventHandler(this.GenerateButton_Click);
			// 
			// CloseButton
			// 
			this.CloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.CloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CloseButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.CloseButton.Location = new System.Drawing.Point(179, 175);
			this.CloseButton.Name = "CloseButton";
			this.CloseButton.Size = new System.Drawing.Size(80, 25);
			this.CloseButton.TabIndex = 29;
			this.CloseButton.Text = "Close";
			this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
			// 
			// checkBoxPayments
			// 
			this.checkBoxPayments.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.checkBoxPayments.AutoSize = true;
			this.checkBoxPayments.Location = new System.Drawing.Point(114, 108);
			this.checkBoxPayments.Name = "checkBoxPayments";
			this.checkBoxPayments.Size = new System.Drawing.Size(110, 17);
			this.checkBoxPayments.TabIndex = 30;
			this.checkBoxPayments.Text = "Include Payments";
			this.checkBoxPayments.UseVisualStyleBackColor = true;
			// 
			// checkBoxOther
			// 
			this.checkBoxOther.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.checkBoxOther.AutoSize = true;
			this.checkBoxOther.Location = new System.Drawing.Point(114, 131);
			this.checkBoxOther.Name = "checkBoxOther";
			this.checkBoxOther.Size = new System.Drawing.Size(93, 17);
			this.checkBoxOther.TabIndex = 31;
			this.checkBoxOther.Text = "Include Extras";
			this.checkBoxOther.UseVisualStyleBackColor = true;
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox1.Controls.Add(this.ReportNameLabel);
			this.groupBox1.Location = new System.Drawing.Point(12, 1);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(247, 45);
			this.groupBox1.TabIndex = 32;
			this.groupBox1.TabStop = false;
			// 
			// SuhCRSTransactions
			// 
			this.AcceptButton = this.GenerateButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(271, 213);
			this.Controls.Add(this.endDateTimePicker);
			this.Controls.Add(this.startDateTimePicker);
			this.Controls.Add(this.CloseButton);
			this.Controls.Add(this.checkBoxPayments);
			this.Controls.Add(this.EndDateLabel);
			this.Controls.Add(this.checkBoxOther);
			this.Controls.Add(this.StartDateLabel);
			this.Controls.Add(this.GenerateButton);
			this.Controls.Add(this.groupBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SuhCRSTransactions";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Report";
			this.Load += new System.EventHandler(this.CRSTransactions_Load);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.Label ReportNameLabel;
		private System.Windows.Forms.Label StartDateLabel;
		private System.Windows.Forms.DateTimePicker startDateTimePicker;
		private System.Windows.Forms.Label EndDateLabel;
		private System.Windows.Forms.DateTimePicker endDateTimePicker;
		private System.Windows.Forms.Button GenerateButton;
		private System.Windows.Forms.Button CloseButton;
		private System.Windows.Forms.CheckBox checkBoxPayments;
		private System.Windows.Forms.CheckBox checkBoxOther;
		private System.Windows.Forms.GroupBox groupBox1;
	}
}
