namespace ZenviDex
{
    partial class SuReservationsAnalysis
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
            this.label1 = new System.Windows.Forms.Label();
            this.buttonGenerate = new System.Windows.Forms.Button();
            this.dateTimePickerStartYear = new System.Windows.Forms.DateTimePicker();
            this.label3 = new System.Windows.Forms.Label();
            this.dateTimePickerEndYear = new System.Windows.Forms.DateTimePicker();
            this.buttonClose = new System.Windows.Forms.Button();
            this.checkBoxInclCompTypes = new System.Windows.Forms.CheckBox();
            this.AccProductTypes = new ZenviDex.FennolioProductTypeList();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.ReservationAnalyisLabel = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(136, 82);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(61, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Start Date :";
            // 
            // buttonGenerate
            // 
            this.buttonGenerate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonGenerate.Location = new System.Drawing.Point(171, 506);
            this.buttonGenerate.Name = "buttonGenerate";
            this.buttonGenerate.Size = new System.Drawing.Size(80, 25);
            this.buttonGenerate.TabIndex = 4;
            this.buttonGenerate.Text = "Generate";
            this.buttonGenerate.UseVisualStyleBackColor = true;
            this.buttonGenerate.Click += new System.EventHandler(this.buttonGenerate_Click);
            // 
            // dateTimePickerStartYear
            // 
            this.dateTimePickerStartYear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.dateTimePickerStartYear.CustomFormat = "dd MMMM yyyy";
            this.dateTimePickerStartYear.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dateTimePickerStartYear.Location = new System.Drawing.Point(203, 76);
            this.dateTimePickerStartYear.Name = "dateTimePickerStartYear";
            this.dateTimePickerStartYear.Size = new System.Drawing.Size(134, 20);
            this.dateTimePickerStartYear.TabIndex = 0;
            this.dateTimePickerStartYear.ValueChanged += new System.EventHandler(this.dateTimePickerStartYear_ValueChanged);
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(139, 108);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(58, 13);
            this.label3.TabIndex = 6;
            this.label3.Text = "End Date :";
            // 
            // dateTimePickerEndYear
            // 
            this.dateTimePickerEndYear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.dateTimePickerEndYear.CustomFormat = "dd MMMM yyyy";
            this.dateTimePickerEndYear.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dateTimePickerEndYear.Location = new System.Drawing.Point(203, 108);
            this.dateTimePickerEndYear.Name = "dateTimePickerEndYear";
            this.dateTimePickerEndYear.Size = new System.Drawing.Size(134, 20);
            this.dateTimePickerEndYear.TabIndex = 1;
            this.dateTimePickerEndYear.ValueChanged += new System.EventHandler(this.dateTimePickerStartYear_ValueChanged);
            // 
            // buttonClose
            // 
            this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonClose.Location = new System.Drawing.Point(257, 506);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(80, 25);
            this.buttonClose.TabIndex = 5;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // checkBoxInclCompTypes
            // 
            this.checkBoxInclCompTypes.Checked = true;
            this.checkBoxInclCompTypes.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxInclCompTypes.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxInclCompTypes.Location = new System.Drawing.Point(12, 124);
            this.checkBoxInclCompTypes.Name = "checkBoxInclCompTypes";
            this.checkBoxInclCompTypes.Size = new System.Drawing.Size(174, 25);
            this.checkBoxInclCompTypes.TabIndex = 2;
            this.checkBoxInclCompTypes.Text = "Include Complimentary Types";
            // 
            // AccProductTypes
            // 
            this.AccProductTypes.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.AccProductTypes.Location = new System.Drawing.Point(12, 155);
            this.AccProductTypes.Name = "AccProductTypes";
            this.AccProductTypes.Size = new System.Drawing.Size(325, 345);
            this.AccProductTypes.TabIndex = 3;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.ReservationAnalyisLabel);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(325, 58);
            this.groupBox1.TabIndex = 7;
            this.groupBox1.TabStop = false;
            // 
            // ReservationAnalyisLabel
            // 
            this.ReservationAnalyisLabel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.ReservationAnalyisLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ReservationAnalyisLabel.Location = new System.Drawing.Point(57, 16);
            this.ReservationAnalyisLabel.Name = "ReservationAnalyisLabel";
            this.ReservationAnalyisLabel.Size = new System.Drawing.Size(185, 30);
            this.ReservationAnalyisLabel.TabIndex = 0;
            this.ReservationAnalyisLabel.Text = "Reservation Analysis";
            this.ReservationAnalyisLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // SuReservationsAnalysis
            // 
            this.AcceptButton = this.buttonGenerate;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(349, 543);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.AccProductTypes);
            this.Controls.Add(this.checkBoxInclCompTypes);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.dateTimePickerEndYear);
            this.Controls.Add(this.buttonGenerate);
            this.Controls.Add(this.dateTimePickerStartYear);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(305, 411);
            this.Name = "SuReservationsAnalysis";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Report";
            this.Load += new System.EventHandler(this.SuReservationsAnalysis_Load);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button buttonGenerate;
        private System.Windows.Forms.DateTimePicker dateTimePickerStartYear;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.DateTimePicker dateTimePickerEndYear;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.CheckBox checkBoxInclCompTypes;
        private FennolioProductTypeList AccProductTypes;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label ReservationAnalyisLabel;
    }
}
