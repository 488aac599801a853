namespace SharedUtils
{
    partial class StockTake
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
            this.ScheduleListView = new System.Windows.Forms.ListView();
            this.hdrStorageArea = new System.Windows.Forms.ColumnHeader();
            this.hdrDateTime = new System.Windows.Forms.ColumnHeader();
            this.hdrListDateTime = new System.Windows.Forms.ColumnHeader();
            this.hdrStockListUser = new System.Windows.Forms.ColumnHeader();
            this.hdrTakenDateTime = new System.Windows.Forms.ColumnHeader();
            this.hdrStockTakeUser = new System.Windows.Forms.ColumnHeader();
            this.hdrDateStockUpdated = new System.Windows.Forms.ColumnHeader();
            this.hdrStockTakeID = new System.Windows.Forms.ColumnHeader();
            this.CloseButton = new System.Windows.Forms.Button();
            this.NewButton = new System.Windows.Forms.Button();
            this.ConductButton = new System.Windows.Forms.Button();
            this.VarianceButton = new System.Windows.Forms.Button();
            this.DeleteButton = new System.Windows.Forms.Button();
            this.ShowDeletedCheckBox = new System.Windows.Forms.CheckBox();
            this.RecordButton = new System.Windows.Forms.Button();
            this.ImportStockTakeButton = new System.Windows.Forms.Button();
            this.OpenFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.RegenerateButton = new System.Windows.Forms.Button();
            this.QuickStockTakeBtn = new System.Windows.Forms.Button();
            this.filterGroupBox = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.ToDatePicker = new System.Windows.Forms.DateTimePicker();
            this.label1 = new System.Windows.Forms.Label();
            this.FromDatePicker = new System.Windows.Forms.DateTimePicker();
            this.ScheduleRadioButton = new System.Windows.Forms.RadioButton();
            this.UpdatedRadioButton = new System.Windows.Forms.RadioButton();
            this.CompletedRadioButton = new System.Windows.Forms.RadioButton();
            this.filterGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // ScheduleListView
            // 
            this.ScheduleListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.hdrStorageArea,
            this.hdrDateTime,
            this.hdrListDateTime,
            this.hdrStockListUser,
            this.hdrTakenDateTime,
            this.hdrStockTakeUser,
            this.hdrDateStockUpdated,
            this.hdrStockTakeID});
            this.ScheduleListView.FullRowSelect = true;
            this.ScheduleListView.GridLines = true;
            this.ScheduleListView.HideSelection = false;
            this.ScheduleListView.Location = new System.Drawing.Point(12, 12);
            this.ScheduleListView.MultiSelect = false;
            this.ScheduleListView.Name = "ScheduleListView";
            this.ScheduleListView.Size = new System.Drawing.Size(970, 419);
            this.ScheduleListView.TabIndex = 0;
            this.ScheduleListView.UseCompatibleStateImageBehavior = false;
            this.ScheduleListView.View = System.Windows.Forms.View.Details;
            this.ScheduleListView.SelectedIndexChanged += new System.EventHandler(this.ScheduleListView_SelectedIndexChanged);
            // 
            // hdrStorageArea
            // 
            this.hdrStorageArea.DisplayIndex = 1;
            this.hdrStorageArea.Text = "Storage Area";
            this.hdrStorageArea.Width = 150;
            // 
            // hdrDateTime
            // 
            this.hdrDateTime.DisplayIndex = 2;
            this.hdrDateTime.Text = "Schedule";
            this.hdrDateTime.Width = 106;
            // 
            // hdrListDateTime
            // 
            this.hdrListDateTime.DisplayIndex = 3;
            this.hdrListDateTime.Text = "Stock List Created";
            this.hdrListDateTime.Width = 131;
            // 
            // hdrStockListUser
            // 
            this.hdrStockListUser.DisplayIndex = 4;
            this.hdrStockListUser.Text = "Stock List Employee";
            this.hdrStockListUser.Width = 150;
            // 
            // hdrTakenDateTime
            // 
            this.hdrTakenDateTime.DisplayIndex = 5;
            this.hdrTakenDateTime.Text = "Stock Take Completed";
            this.hdrTakenDateTime.Width = 128;
            // 
            // hdrStockTakeUser
            // 
            this.hdrStockTakeUser.DisplayIndex = 6;
            this.hdrStockTakeUser.Text = "Stock Take Employee";
            this.hdrStockTakeUser.Width = 123;
            // 
            // hdrDateStockUpdated
            // 
            this.hdrDateStockUpdated.DisplayIndex = 7;
            this.hdrDateStockUpdated.Text = "Stock Take Updated";
            this.hdrDateStockUpdated.Width = 115;
            // 
            // hdrStockTakeID
            // 
            this.hdrStockTakeID.DisplayIndex = 0;
            this.hdrStockTakeID.Text = "Schedule ID";
            this.hdrStockTakeID.Width = 90;
            // 
            // CloseButton
            // 
            this.CloseButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CloseButton.Location = new System.Drawing.Point(893, 466);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(89, 25);
            this.CloseButton.TabIndex = 9;
            this.CloseButton.Text = "Close";
            this.CloseButton.UseVisualStyleBackColor = true;
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // NewButton
            // 
            this.NewButton.Location = new System.Drawing.Point(12, 437);
            this.NewButton.Name = "NewButton";
            this.NewButton.Size = new System.Drawing.Size(115, 25);
            this.NewButton.TabIndex = 1;
            this.NewButton.Text = "New Schedule";
            this.NewButton.UseVisualStyleBackColor = true;
            this.NewButton.Click += new System.EventHandler(this.NewButton_Click);
            // 
            // ConductButton
            // 
            this.ConductButton.Enabled = false;
            this.ConductButton.Location = new System.Drawing.Point(254, 437);
            this.ConductButton.Name = "ConductButton";
            this.ConductButton.Size = new System.Drawing.Size(125, 25);
            this.ConductButton.TabIndex = 4;
            this.ConductButton.Text = "Create Stock Item List";
            this.ConductButton.UseVisualStyleBackColor = true;
            this.ConductButton.Click += new System.EventHandler(this.ConductButton_Click);
            // 
            // VarianceButton
            // 
            this.VarianceButton.Enabled = false;
            this.VarianceButton.Location = new System.Drawing.Point(385, 466);
            this.VarianceButton.Name = "VarianceButton";
            this.VarianceButton.Size = new System.Drawing.Size(115, 25);
            this.VarianceButton.TabIndex = 8;
            this.VarianceButton.Text = "Stock Variance";
            this.VarianceButton.UseVisualStyleBackColor = true;
            this.VarianceButton.Click += new System.EventHandler(this.VarianceButton_Click);
            // 
            // DeleteButton
            // 
            this.DeleteButton.Enabled = false;
            this.DeleteButton.Location = new System.Drawing.Point(133, 437);
            this.DeleteButton.Name = "DeleteButton";
            this.DeleteButton.Size = new System.Drawing.Size(115, 25);
            this.DeleteButton.TabIndex = 3;
            this.DeleteButton.Text = "Delete Schedule";
            this.DeleteButton.UseVisualStyleBackColor = true;
            this.DeleteButton.Click += new System.EventHandler(this.DeleteButton_Click);
            // 
            // ShowDeletedCheckBox
            // 
            this.ShowDeletedCheckBox.AutoSize = true;
            this.ShowDeletedCheckBox.Location = new System.Drawing.Point(889, 437);
            this.ShowDeletedCheckBox.Name = "ShowDeletedCheckBox";
            this.ShowDeletedCheckBox.Size = new System.Drawing.Size(93, 17);
            this.ShowDeletedCheckBox.TabIndex = 7;
            this.ShowDeletedCheckBox.Text = "Show Deleted";
            this.ShowDeletedCheckBox.UseVisualStyleBackColor = true;
            this.ShowDeletedCheckBox.CheckedChanged += new System.EventHandler(this.ShowDeletedCheckBox_CheckedChanged);
            // 
            // RecordButton
            // 
            this.RecordButton.Enabled = false;
            this.RecordButton.Location = new System.Drawing.Point(254, 466);
            this.RecordButton.Name = "RecordButton";
            this.RecordButton.Size = new System.Drawing.Size(125, 25);
            this.RecordButton.TabIndex = 7;
            this.RecordButton.Text = "Record Stock Take";
            this.RecordButton.UseVisualStyleBackColor = true;
            this.RecordButton.Click += new System.EventHandler(this.RecordButton_Click);
            // 
            // ImportStockTakeButton
            // 
            this.ImportStockTakeButton.Enabled = false;
            this.ImportStockTakeButton.Location = new System.Drawing.Point(133, 467);
            this.ImportStockTakeButton.Name = "ImportStockTakeButton";
            this.ImportStockTakeButton.Size = new System.Drawing.Size(115, 24);
            this.ImportStockTakeButton.TabIndex = 6;
            this.ImportStockTakeButton.Text = "Import Stock Take";
            this.ImportStockTakeButton.UseVisualStyleBackColor = true;
            this.ImportStockTakeButton.Click += new System.EventHandler(this.ImportStockTakeButton_Click);
            // 
            // OpenFileDialog
            // 
            this.OpenFileDialog.FileOk += new System.ComponentModel.CancelEventHandler(this.OpenFileDialog_FileOk);
            // 
            // RegenerateButton
            // 
            this.RegenerateButton.Enabled = false;
            this.RegenerateButton.Location = new System.Drawing.Point(385, 437);
            this.RegenerateButton.Name = "RegenerateButton";
            this.RegenerateButton.Size = new System.Drawing.Size(115, 25);
            this.RegenerateButton.TabIndex = 5;
            this.RegenerateButton.Text = "Regenerate";
            this.RegenerateButton.UseVisualStyleBackColor = true;
            this.RegenerateButton.Click += new System.EventHandler(this.RegenerateButton_Click);
            // 
            // QuickStockTakeBtn
            // 
            this.QuickStockTakeBtn.Location = new System.Drawing.Point(12, 466);
            this.QuickStockTakeBtn.Name = "QuickStockTakeBtn";
            this.QuickStockTakeBtn.Size = new System.Drawing.Size(115, 25);
            this.QuickStockTakeBtn.TabIndex = 2;
            this.QuickStockTakeBtn.Text = "Quick Stock Take";
            this.QuickStockTakeBtn.UseVisualStyleBackColor = true;
            this.QuickStockTakeBtn.Click += new System.EventHandler(this.QuickStockTakeBtn_Click);
            // 
            // filterGroupBox
            // 
            this.filterGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.filterGroupBox.Controls.Add(this.label2);
            this.filterGroupBox.Controls.Add(this.ToDatePicker);
            this.filterGroupBox.Controls.Add(this.label1);
            this.filterGroupBox.Controls.Add(this.FromDatePicker);
            this.filterGroupBox.Controls.Add(this.ScheduleRadioButton);
            this.filterGroupBox.Controls.Add(this.UpdatedRadioButton);
            this.filterGroupBox.Controls.Add(this.CompletedRadioButton);
            this.filterGroupBox.Location = new System.Drawing.Point(505, 432);
            this.filterGroupBox.Name = "filterGroupBox";
            this.filterGroupBox.Size = new System.Drawing.Size(380, 59);
            this.filterGroupBox.TabIndex = 41;
            this.filterGroupBox.TabStop = false;
            this.filterGroupBox.Text = "Filter";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(203, 37);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(23, 13);
            this.label2.TabIndex = 8;
            this.label2.Text = "To:";
            // 
            // ToDatePicker
            // 
            this.ToDatePicker.Location = new System.Drawing.Point(232, 34);
            this.ToDatePicker.Name = "ToDatePicker";
            this.ToDatePicker.Size = new System.Drawing.Size(142, 20);
            this.ToDatePicker.TabIndex = 7;
            this.ToDatePicker.ValueChanged += new System.EventHandler(this.ToDatePicker_ValueChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 37);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(33, 13);
            this.label1.TabIndex = 6;
            this.label1.Text = "From:";
            // 
            // FromDatePicker
            // 
            this.FromDatePicker.Location = new System.Drawing.Point(47, 35);
            this.FromDatePicker.Name = "FromDatePicker";
            this.FromDatePicker.Size = new System.Drawing.Size(142, 20);
            this.FromDatePicker.TabIndex = 5;
            this.FromDatePicker.ValueChanged += new System.EventHandler(this.FromDatePicker_ValueChanged);
            // 
            // ScheduleRadioButton
            // 
            this.ScheduleRadioButton.AutoSize = true;
            this.ScheduleRadioButton.Location = new System.Drawing.Point(7, 12);
            this.ScheduleRadioButton.Name = "ScheduleRadioButton";
            this.ScheduleRadioButton.Size = new System.Drawing.Size(70, 17);
            this.ScheduleRadioButton.Checked = true;
            this.ScheduleRadioButton.TabIndex = 4;
            this.ScheduleRadioButton.TabStop = true;
            this.ScheduleRadioButton.Text = "Schedule";
            this.ScheduleRadioButton.UseVisualStyleBackColor = true;
            this.ScheduleRadioButton.CheckedChanged += new System.EventHandler(this.ScheduleRadioButton_CheckedChanged);
            // 
            // UpdatedRadioButton
            // 
            this.UpdatedRadioButton.AutoSize = true;
            this.UpdatedRadioButton.Location = new System.Drawing.Point(160, 12);
            this.UpdatedRadioButton.Name = "UpdatedRadioButton";
            this.UpdatedRadioButton.Size = new System.Drawing.Size(66, 17);
            this.UpdatedRadioButton.TabIndex = 4;
            this.UpdatedRadioButton.TabStop = true;
            this.UpdatedRadioButton.Text = "Updated";
            this.UpdatedRadioButton.UseVisualStyleBackColor = true;
            this.UpdatedRadioButton.CheckedChanged += new System.EventHandler(this.UpdatedRadioButton_CheckedChanged);
            // 
            // CompletedRadioButton
            // 
            this.CompletedRadioButton.AutoSize = true;
            this.CompletedRadioButton.Location = new System.Drawing.Point(80, 12);
            this.CompletedRadioButton.Name = "CompletedRadioButton";
            this.CompletedRadioButton.Size = new System.Drawing.Size(75, 17);
            this.CompletedRadioButton.TabIndex = 4;
            this.CompletedRadioButton.TabStop = true;
            this.CompletedRadioButton.Text = "Completed";
            this.CompletedRadioButton.UseVisualStyleBackColor = true;
            this.CompletedRadioButton.CheckedChanged += new System.EventHandler(this.CompletedRadioButton_CheckedChanged);
            // 
            // StockTake
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(994, 495);
            this.Controls.Add(this.QuickStockTakeBtn);
            this.Controls.Add(this.RegenerateButton);
            this.Controls.Add(this.ImportStockTakeButton);
            this.Controls.Add(this.RecordButton);
            this.Controls.Add(this.ShowDeletedCheckBox);
            this.Controls.Add(this.DeleteButton);
            this.Controls.Add(this.VarianceButton);
            this.Controls.Add(this.ConductButton);
            this.Controls.Add(this.NewButton);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.ScheduleListView);
            this.Controls.Add(this.filterGroupBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(1000, 524);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(1000, 524);
            this.Name = "StockTake";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Stock Take";
            this.Load += new System.EventHandler(this.LoadDates);
            this.filterGroupBox.ResumeLayout(false);
            this.filterGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ListView ScheduleListView;
        private System.Windows.Forms.ColumnHeader hdrStorageArea;
        private System.Windows.Forms.ColumnHeader hdrDateTime;
        private System.Windows.Forms.ColumnHeader hdrListDateTime;
        private System.Windows.Forms.ColumnHeader hdrTakenDateTime;
        private System.Windows.Forms.ColumnHeader hdrStockTakeUser;
        private System.Windows.Forms.Button CloseButton;
        private System.Windows.Forms.Button NewButton;
        private System.Windows.Forms.Button ConductButton;
        private System.Windows.Forms.Button VarianceButton;
        private System.Windows.Forms.ColumnHeader hdrStockListUser;
        private System.Windows.Forms.Button DeleteButton;
        private System.Windows.Forms.CheckBox ShowDeletedCheckBox;
        private System.Windows.Forms.Button RecordButton;
        private System.Windows.Forms.Button ImportStockTakeButton;
        private System.Windows.Forms.OpenFileDialog OpenFileDialog;
        private System.Windows.Forms.Button RegenerateButton;
        private System.Windows.Forms.Button QuickStockTakeBtn;
        private System.Windows.Forms.ColumnHeader hdrDateStockUpdated;
        private System.Windows.Forms.ColumnHeader hdrStockTakeID;
        private System.Windows.Forms.GroupBox filterGroupBox;
        private System.Windows.Forms.RadioButton ScheduleRadioButton;
        private System.Windows.Forms.RadioButton CompletedRadioButton;
        private System.Windows.Forms.RadioButton UpdatedRadioButton;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.DateTimePicker ToDatePicker;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.DateTimePicker FromDatePicker;
    }
}
