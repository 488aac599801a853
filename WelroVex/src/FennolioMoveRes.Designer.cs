namespace WelroVex
{
    partial class FennolioMoveRes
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
            this.RoomsGroupBox = new System.Windows.Forms.GroupBox();
            this.AvailProductsListView = new System.Windows.Forms.ListView();
            this.columnProducts = new System.Windows.Forms.ColumnHeader();
            this.columnStatus = new System.Windows.Forms.ColumnHeader();
            this.ArrLabel = new System.Windows.Forms.Label();
            this.NightsTextBox = new System.Windows.Forms.TextBox();
            this.DepLabel = new System.Windows.Forms.Label();
            this.NightsLabel = new System.Windows.Forms.Label();
            this.ArrTimePicker = new System.Windows.Forms.DateTimePicker();
            this.DepTimePicker = new System.Windows.Forms.DateTimePicker();
            this.MoveBtn = new System.Windows.Forms.Button();
            this.CancelBtn = new System.Windows.Forms.Button();
            this.RoomsGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // RoomsGroupBox
            // 
            this.RoomsGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
            this.RoomsGroupBox.Controls.Add(this.AvailProductsListView);
            this.RoomsGroupBox.Controls.Add(this.ArrLabel);
            this.RoomsGroupBox.Controls.Add(this.NightsTextBox);
            this.RoomsGroupBox.Controls.Add(this.DepLabel);
            this.RoomsGroupBox.Controls.Add(this.NightsLabel);
            this.RoomsGroupBox.Controls.Add(this.ArrTimePicker);
            this.RoomsGroupBox.Controls.Add(this.DepTimePicker);
            this.RoomsGroupBox.Location = new System.Drawing.Point(12, 12);
            this.RoomsGroupBox.Name = "RoomsGroupBox";
            this.RoomsGroupBox.Size = new System.Drawing.Size(491, 562);
            this.RoomsGroupBox.TabIndex = 1;
            this.RoomsGroupBox.TabStop = false;
            this.RoomsGroupBox.Text = "Select the date range and a room";
            // 
            // AvailProductsListView
            // 
            this.AvailProductsListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
            this.AvailProductsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnProducts,
            this.columnStatus});
            this.AvailProductsListView.FullRowSelect = true;
            this.AvailProductsListView.Location = new System.Drawing.Point(13, 70);
            this.AvailProductsListView.MultiSelect = false;
            this.AvailProductsListView.Name = "AvailProductsListView";
            this.AvailProductsListView.Size = new System.Drawing.Size(472, 479);
            this.AvailProductsListView.TabIndex = 4;
            this.AvailProductsListView.UseCompatibleStateImageBehavior = false;
            this.AvailProductsListView.View = System.Windows.Forms.View.Details;
            // 
            // columnProducts
            // 
            this.columnProducts.Text = "Available Products";
            this.columnProducts.Width = 250;
            // 
            // columnStatus
            // 
            this.columnStatus.Text = "Room Status";
            this.columnStatus.Width = 200;
            // 
            // ArrLabel
            // 
            this.ArrLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.ArrLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ArrLabel.Location = new System.Drawing.Point(10, 20);
            this.ArrLabel.Name = "ArrLabel";
            this.ArrLabel.Size = new System.Drawing.Size(90, 20);
            this.ArrLabel.TabIndex = 229;
            this.ArrLabel.Text = "Arrival Date :";
            this.ArrLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // NightsTextBox
            // 
            this.NightsTextBox.Location = new System.Drawing.Point(300, 20);
            this.NightsTextBox.Name = "NightsTextBox";
            this.NightsTextBox.Size = new System.Drawing.Size(55, 20);
            this.NightsTextBox.TabIndex = 2;
            this.NightsTextBox.TextChanged += new System.EventHandler(this.NightsTextBox_TextChanged);
            // 
            // DepLabel
            // 
            this.DepLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.DepLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.DepLabel.Location = new System.Drawing.Point(10, 46);
            this.DepLabel.Name = "DepLabel";
            this.DepLabel.Size = new System.Drawing.Size(90, 20);
            this.DepLabel.TabIndex = 230;
            this.DepLabel.Text = "Departure Date :";
            this.DepLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // NightsLabel
            // 
            this.NightsLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.NightsLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.NightsLabel.Location = new System.Drawing.Point(244, 19);
            this.NightsLabel.Name = "NightsLabel";
            this.NightsLabel.Size = new System.Drawing.Size(50, 20);
            this.NightsLabel.TabIndex = 231;
            this.NightsLabel.Text = "Nights :";
            this.NightsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ArrTimePicker
            // 
            this.ArrTimePicker.CustomFormat = "dd MMMM yy";
            this.ArrTimePicker.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.ArrTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.ArrTimePicker.Location = new System.Drawing.Point(106, 20);
            this.ArrTimePicker.Name = "ArrTimePicker";
            this.ArrTimePicker.Size = new System.Drawing.Size(118, 20);
            this.ArrTimePicker.TabIndex = 1;
            this.ArrTimePicker.Value = new System.DateTime(2004, 4, 30, 0, 0, 0, 0);
            this.ArrTimePicker.ValueChanged += new System.EventHandler(this.ArrTimePicker_ValueChanged);
            // 
            // DepTimePicker
            // 
            this.DepTimePicker.CustomFormat = "dd MMMM yy";
            this.DepTimePicker.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.DepTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.DepTimePicker.Location = new System.Drawing.Point(106, 46);
            this.DepTimePicker.Name = "DepTimePicker";
            this.DepTimePicker.Size = new System.Drawing.Size(118, 20);
            this.DepTimePicker.TabIndex = 3;
            this.DepTimePicker.Value = new System.DateTime(2004, 5, 1, 0, 0, 0, 0);
            this.DepTimePicker.ValueChanged += new System.EventHandler(this.DepTimePicker_ValueChanged);
            // 
            // MoveBtn
            // 
            this.MoveBtn.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MoveBtn.Location = new System.Drawing.Point(341, 580);
            this.MoveBtn.Name = "MoveBtn";
            this.MoveBtn.Size = new System.Drawing.Size(75, 23);
            this.MoveBtn.TabIndex = 2;
            this.MoveBtn.Text = "Move";
            this.MoveBtn.UseVisualStyleBackColor = true;
            this.MoveBtn.Click += new System.EventHandler(this.MoveBtn_Click);
            // 
            // CancelBtn
            // 
            this.CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelBtn.Location = new System.Drawing.Point(422, 580);
            this.CancelBtn.Name = "CancelBtn";
            this.CancelBtn.Size = new System.Drawing.Size(75, 23);
            this.CancelBtn.TabIndex = 3;
            this.CancelBtn.Text = "Cancel";
            this.CancelBtn.UseVisualStyleBackColor = true;
            this.CancelBtn.Click += new System.EventHandler(this.CancelBtn_Click);
            // 
            // FennolioMoveRes
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.CancelBtn;
            this.ClientSize = new System.Drawing.Size(515, 615);
            this.Controls.Add(this.CancelBtn);
            this.Controls.Add(this.MoveBtn);
            this.Controls.Add(this.RoomsGroupBox);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(523, 646);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(523, 646);
            this.Name = "FennolioMoveRes";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Move a room";
            this.Load += new System.EventHandler(this.FennolioMoveRes_Load);
            this.RoomsGroupBox.ResumeLayout(false);
            this.RoomsGroupBox.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox RoomsGroupBox;
        private System.Windows.Forms.ListView AvailProductsListView;
        private System.Windows.Forms.ColumnHeader columnProducts;
        private System.Windows.Forms.Label ArrLabel;
        private System.Windows.Forms.TextBox NightsTextBox;
        private System.Windows.Forms.Label DepLabel;
        private System.Windows.Forms.Label NightsLabel;
        private System.Windows.Forms.DateTimePicker ArrTimePicker;
        private System.Windows.Forms.DateTimePicker DepTimePicker;
        private System.Windows.Forms.Button MoveBtn;
        private System.Windows.Forms.Button CancelBtn;
        private System.Windows.Forms.ColumnHeader columnStatus;
    }
}
