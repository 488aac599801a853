namespace SharedUtils
{
    partial class StockTakeSchedule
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
            this.CreateButton = new System.Windows.Forms.Button();
            this.ButtonCancel = new System.Windows.Forms.Button();
            this.StorageAreaLabel = new System.Windows.Forms.Label();
            this.ScheduleDatePicker = new System.Windows.Forms.DateTimePicker();
            this.DateLabel = new System.Windows.Forms.Label();
            this.StorageAreaComboBox = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // CreateButton
            // 
            this.CreateButton.Location = new System.Drawing.Point(103, 65);
            this.CreateButton.Name = "CreateButton";
            this.CreateButton.Size = new System.Drawing.Size(75, 23);
            this.CreateButton.TabIndex = 0;
            this.CreateButton.Text = "Create";
            this.CreateButton.UseVisualStyleBackColor = true;
            this.CreateButton.Click += new System.EventHandler(this.CreateButton_Click);
            // 
            // ButtonCancel
            // 
            this.ButtonCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ButtonCancel.Location = new System.Drawing.Point(184, 65);
            this.ButtonCancel.Name = "ButtonCancel";
            this.ButtonCancel.Size = new System.Drawing.Size(75, 23);
            this.ButtonCancel.TabIndex = 1;
            this.ButtonCancel.Text = "Close";
            this.ButtonCancel.UseVisualStyleBackColor = true;
            this.ButtonCancel.Click += new System.EventHandler(this.ButtonCancel_Click);
            // 
            // StorageAreaLabel
            // 
            this.StorageAreaLabel.Location = new System.Drawing.Point(12, 9);
            this.StorageAreaLabel.Name = "StorageAreaLabel";
            this.StorageAreaLabel.Size = new System.Drawing.Size(91, 21);
            this.StorageAreaLabel.TabIndex = 2;
            this.StorageAreaLabel.Text = "Storage Area :";
            this.StorageAreaLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ScheduleDatePicker
            // 
            this.ScheduleDatePicker.Location = new System.Drawing.Point(103, 36);
            this.ScheduleDatePicker.Name = "ScheduleDatePicker";
            this.ScheduleDatePicker.Size = new System.Drawing.Size(156, 20);
            this.ScheduleDatePicker.TabIndex = 3;
            this.ScheduleDatePicker.ValueChanged += new System.EventHandler(this.ScheduleDatePicker_ValueChanged);
            // 
            // DateLabel
            // 
            this.DateLabel.Location = new System.Drawing.Point(9, 36);
            this.DateLabel.Name = "DateLabel";
            this.DateLabel.Size = new System.Drawing.Size(94, 21);
            this.DateLabel.TabIndex = 4;
            this.DateLabel.Text = "Schedule Date :";
            this.DateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // StorageAreaComboBox
            // 
            this.StorageAreaComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.StorageAreaComboBox.FormattingEnabled = true;
            this.StorageAreaComboBox.Location = new System.Drawing.Point(103, 9);
            this.StorageAreaComboBox.Name = "StorageAreaComboBox";
            this.StorageAreaComboBox.Size = new System.Drawing.Size(156, 21);
            this.StorageAreaComboBox.TabIndex = 5;
            // 
            // StockTakeSchedule
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(271, 107);
            this.Controls.Add(this.StorageAreaLabel);
            this.Controls.Add(this.DateLabel);
            this.Controls.Add(this.StorageAreaComboBox);
            this.Controls.Add(this.CreateButton);
            this.Controls.Add(this.ScheduleDatePicker);
            this.Controls.Add(this.ButtonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(277, 135);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(277, 135);
            this.Name = "StockTakeSchedule";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Stock Take Schedule";
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button CreateButton;
        private System.Windows.Forms.Button ButtonCancel;
        private System.Windows.Forms.Label StorageAreaLabel;
        private System.Windows.Forms.DateTimePicker ScheduleDatePicker;
        private System.Windows.Forms.Label DateLabel;
        private System.Windows.Forms.ComboBox StorageAreaComboBox;
    }
}
