namespace WelroVex
{
    partial class EGuestProducts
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
            this.FennolioOkCancel = new WelroVex.FennolioOkCancel();
            this.addProducts = new System.Windows.Forms.Button();
            this.DataGridView = new System.Windows.Forms.DataGridView();
            this.ProductText = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MaxQty = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.UnitPrice = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.removeProducts = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.DataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // FennolioOkCancel
            // 
            this.FennolioOkCancel.Changed = false;
            this.FennolioOkCancel.Location = new System.Drawing.Point(179, 411);
            this.FennolioOkCancel.Name = "FennolioOkCancel";
            this.FennolioOkCancel.Size = new System.Drawing.Size(170, 25);
            this.FennolioOkCancel.TabIndex = 6;
            // 
            // addProducts
            // 
            this.addProducts.Location = new System.Drawing.Point(12, 411);
            this.addProducts.Name = "addProducts";
            this.addProducts.Size = new System.Drawing.Size(64, 25);
            this.addProducts.TabIndex = 7;
            this.addProducts.Text = "Add";
            this.addProducts.UseVisualStyleBackColor = true;
            this.addProducts.Click += new System.EventHandler(this.addProducts_Click);
            // 
            // DataGridView
            // 
            this.DataGridView.AllowUserToAddRows = false;
            this.DataGridView.AllowUserToDeleteRows = false;
            this.DataGridView.AllowUserToResizeColumns = false;
            this.DataGridView.AllowUserToResizeRows = false;
            this.DataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.DataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ProductText,
            this.MaxQty,
            this.UnitPrice});
            this.DataGridView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.DataGridView.GridColor = System.Drawing.SystemColors.Window;
            this.DataGridView.Location = new System.Drawing.Point(12, 12);
            this.DataGridView.Name = "DataGridView";
            this.DataGridView.RowHeadersVisible = false;
            this.DataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.DataGridView.Size = new System.Drawing.Size(337, 393);
            this.DataGridView.TabIndex = 8;
            this.DataGridView.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.DataGridView_DataError);
            // 
            // ProductText
            // 
            this.ProductText.Frozen = true;
            this.ProductText.HeaderText = "Product";
            this.ProductText.Name = "ProductText";
            this.ProductText.ReadOnly = true;
            this.ProductText.Width = 150;
            // 
            // MaxQty
            // 
            this.MaxQty.Frozen = true;
            this.MaxQty.HeaderText = "Max Qty";
            this.MaxQty.Name = "MaxQty";
            this.MaxQty.Width = 80;
            // 
            // UnitPrice
            // 
            this.UnitPrice.Frozen = true;
            this.UnitPrice.HeaderText = "Price Per Unit";
            this.UnitPrice.Name = "UnitPrice";
            // 
            // removeProducts
            // 
            this.removeProducts.Location = new System.Drawing.Point(78, 411);
            this.removeProducts.Name = "removeProducts";
            this.removeProducts.Size = new System.Drawing.Size(64, 25);
            this.removeProducts.TabIndex = 9;
            this.removeProducts.Text = "Remove";
            this.removeProducts.UseVisualStyleBackColor = true;
            this.removeProducts.Click += new System.EventHandler(this.removeProducts_Click);
            // 
            // EGuestProducts
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(361, 448);
            this.Controls.Add(this.removeProducts);
            this.Controls.Add(this.DataGridView);
            this.Controls.Add(this.addProducts);
            this.Controls.Add(this.FennolioOkCancel);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(369, 479);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(369, 479);
            this.Name = "EGuestProducts";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "eGuest Online Products";
            ((System.ComponentModel.ISupportInitialize)(this.DataGridView)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        private FennolioOkCancel FennolioOkCancel;
        private System.Windows.Forms.Button addProducts;
        private System.Windows.Forms.DataGridView DataGridView;
        private System.Windows.Forms.DataGridViewTextBoxColumn ProductText;
        private System.Windows.Forms.DataGridViewTextBoxColumn MaxQty;
        private System.Windows.Forms.DataGridViewTextBoxColumn UnitPrice;
        private System.Windows.Forms.Button removeProducts;

    }
}
