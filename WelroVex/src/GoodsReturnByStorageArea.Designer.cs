namespace WelroVex
{
    partial class GoodsReturnByStorageArea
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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.ProdNameLbl = new System.Windows.Forms.Label();
            this.ReturnLbl = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.ReturnTotalLbl = new System.Windows.Forms.Label();
            this.ProductLbl = new System.Windows.Forms.Label();
            this.ProductsDataGridView = new System.Windows.Forms.DataGridView();
            this.hdrStorageArea = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrUnitsOnHand = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hdrUnitsToReturn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SaveCloseBtn = new System.Windows.Forms.Button();
            this.CancelBtn = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ProductsDataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // ProdNameLbl
            // 
            this.ProdNameLbl.AutoSize = true;
            this.ProdNameLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ProdNameLbl.Location = new System.Drawing.Point(86, 25);
            this.ProdNameLbl.MinimumSize = new System.Drawing.Size(250, 0);
            this.ProdNameLbl.Name = "ProdNameLbl";
            this.ProdNameLbl.Size = new System.Drawing.Size(250, 20);
            this.ProdNameLbl.TabIndex = 1;
            this.ProdNameLbl.Text = "Product Name";
            // 
            // ReturnLbl
            // 
            this.ReturnLbl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Right)));
            this.ReturnLbl.AutoSize = true;
            this.ReturnLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ReturnLbl.Location = new System.Drawing.Point(398, 25);
            this.ReturnLbl.Name = "ReturnLbl";
            this.ReturnLbl.Size = new System.Drawing.Size(101, 20);
            this.ReturnLbl.TabIndex = 2;
            this.ReturnLbl.Text = "Return Total:";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.ReturnTotalLbl);
            this.panel1.Controls.Add(this.ProductLbl);
            this.panel1.Controls.Add(this.ProdNameLbl);
            this.panel1.Controls.Add(this.ReturnLbl);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(662, 68);
            this.panel1.TabIndex = 3;
            // 
            // ReturnTotalLbl
            // 
            this.ReturnTotalLbl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Right)));
            this.ReturnTotalLbl.AutoSize = true;
            this.ReturnTotalLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ReturnTotalLbl.Location = new System.Drawing.Point(505, 25);
            this.ReturnTotalLbl.MinimumSize = new System.Drawing.Size(150, 0);
            this.ReturnTotalLbl.Name = "ReturnTotalLbl";
            this.ReturnTotalLbl.Size = new System.Drawing.Size(150, 20);
            this.ReturnTotalLbl.TabIndex = 4;
            this.ReturnTotalLbl.Text = "xxx units";
            // 
            // ProductLbl
            // 
            this.ProductLbl.AutoSize = true;
            this.ProductLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ProductLbl.Location = new System.Drawing.Point(12, 25);
            this.ProductLbl.Name = "ProductLbl";
            this.ProductLbl.Size = new System.Drawing.Size(68, 20);
            this.ProductLbl.TabIndex = 3;
            this.ProductLbl.Text = "Product:";
            // 
            // ProductsDataGridView
            // 
            this.ProductsDataGridView.AllowUserToAddRows = false;
            this.ProductsDataGridView.AllowUserToDeleteRows = false;
            this.ProductsDataGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.ProductsDataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.ProductsDataGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.ProductsDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.ProductsDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.hdrStorageArea,
            this.hdrUnitsOnHand,
            this.hdrUnitsToReturn});
            this.ProductsDataGridView.Location = new System.Drawing.Point(12, 74);
            this.ProductsDataGridView.MultiSelect = false;
            this.ProductsDataGridView.Name = "ProductsDataGridView";
            this.ProductsDataGridView.Size = new System.Drawing.Size(641, 521);
            this.ProductsDataGridView.TabIndex = 1;
            this.ProductsDataGridView.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.ProductsDataGridView_CellFormatting);
            this.ProductsDataGridView.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.ProductsDataGridView_CellValueChanged);
            this.ProductsDataGridView.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.ProductsDataGridView_DataError);
            // 
            // hdrStorageArea
            // 
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.Gainsboro;
            this.hdrStorageArea.DefaultCellStyle = dataGridViewCellStyle2;
            this.hdrStorageArea.HeaderText = "Storage Area";
            this.hdrStorageArea.Name = "hdrStorageArea";
            this.hdrStorageArea.ReadOnly = true;
            // 
            // hdrUnitsOnHand
            // 
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.Gainsboro;
            this.hdrUnitsOnHand.DefaultCellStyle = dataGridViewCellStyle3;
            this.hdrUnitsOnHand.HeaderText = "On Hand";
            this.hdrUnitsOnHand.Name = "hdrUnitsOnHand";
            this.hdrUnitsOnHand.ReadOnly = true;
            // 
            // hdrUnitsToReturn
            // 
            this.hdrUnitsToReturn.HeaderText = "Units To Return";
            this.hdrUnitsToReturn.Name = "hdrUnitsToReturn";
            // 
            // SaveCloseBtn
            // 
            this.SaveCloseBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.SaveCloseBtn.Location = new System.Drawing.Point(480, 601);
            this.SaveCloseBtn.Name = "SaveCloseBtn";
            this.SaveCloseBtn.Size = new System.Drawing.Size(85, 25);
            this.SaveCloseBtn.TabIndex = 15;
            this.SaveCloseBtn.Text = "Save && Close";
            this.SaveCloseBtn.UseVisualStyleBackColor = true;
            this.SaveCloseBtn.Click += new System.EventHandler(this.SaveCloseBtn_Click);
            // 
            // CancelBtn
            // 
            this.CancelBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.CancelBtn.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CancelBtn.Location = new System.Drawing.Point(568, 601);
            this.CancelBtn.Name = "CancelBtn";
            this.CancelBtn.Size = new System.Drawing.Size(85, 25);
            this.CancelBtn.TabIndex = 16;
            this.CancelBtn.Text = "Close";
            this.CancelBtn.UseVisualStyleBackColor = true;
            this.CancelBtn.Click += new System.EventHandler(this.CancelBtn_Click);
            // 
            // GoodsReturnByStorageArea
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(662, 640);
            this.Controls.Add(this.SaveCloseBtn);
            this.Controls.Add(this.CancelBtn);
            this.Controls.Add(this.ProductsDataGridView);
            this.Controls.Add(this.panel1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GoodsReturnByStorageArea";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Goods Return By Storage Area";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ProductsDataGridView)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Label ProdNameLbl;
        private System.Windows.Forms.Label ReturnLbl;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.DataGridView ProductsDataGridView;
        private System.Windows.Forms.Button SaveCloseBtn;
        private System.Windows.Forms.Button CancelBtn;
        private System.Windows.Forms.Label ProductLbl;
        private System.Windows.Forms.Label ReturnTotalLbl;
        private System.Windows.Forms.DataGridViewTextBoxColumn hdrStorageArea;
        private System.Windows.Forms.DataGridViewTextBoxColumn hdrUnitsOnHand;
        private System.Windows.Forms.DataGridViewTextBoxColumn hdrUnitsToReturn;
    }
}
