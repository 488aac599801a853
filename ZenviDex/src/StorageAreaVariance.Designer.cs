namespace ZenviDex
{
    partial class StorageAreaVariance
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
            this.GenerateButton = new System.Windows.Forms.Button();
            this.ReportNameGroupBox = new System.Windows.Forms.GroupBox();
            this.ReportNameLabel = new System.Windows.Forms.Label();
            this.CloseButton = new System.Windows.Forms.Button();
            this.CategoryListView = new System.Windows.Forms.ListView();
            this.SelectAllSDButton = new System.Windows.Forms.Button();
            this.StorageAreaListView = new System.Windows.Forms.ListView();
            this.StorageAreaLabel = new System.Windows.Forms.Label();
            this.CategoryLabel = new System.Windows.Forms.Label();
            this.deselectButton = new System.Windows.Forms.Button();
            this.ReportNameGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // GenerateButton
            // 
            this.GenerateButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.GenerateButton.Enabled = false;
            this.GenerateButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.GenerateButton.Location = new System.Drawing.Point(9, 304);
            this.GenerateButton.Name = "GenerateButton";
            this.GenerateButton.Size = new System.Drawing.Size(80, 25);
            this.GenerateButton.TabIndex = 49;
            this.GenerateButton.Text = "Generate";
            this.GenerateButton.Click += new System.EventHandler(this.GenerateButton_Click);
            // 
            // ReportNameGroupBox
            // 
            this.ReportNameGroupBox.Controls.Add(this.ReportNameLabel);
            this.ReportNameGroupBox.Location = new System.Drawing.Point(9, 4);
            this.ReportNameGroupBox.Name = "ReportNameGroupBox";
            this.ReportNameGroupBox.Size = new System.Drawing.Size(355, 60);
            this.ReportNameGroupBox.TabIndex = 48;
            this.ReportNameGroupBox.TabStop = false;
            // 
            // ReportNameLabel
            // 
            this.ReportNameLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.ReportNameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.ReportNameLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ReportNameLabel.Location = new System.Drawing.Point(5, 13);
            this.ReportNameLabel.Name = "ReportNameLabel";
            this.ReportNameLabel.Size = new System.Drawing.Size(346, 40);
            this.ReportNameLabel.TabIndex = 21;
            this.ReportNameLabel.Text = "Storage Area Variance";
            this.ReportNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // CloseButton
            // 
            this.CloseButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.CloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CloseButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.CloseButton.Location = new System.Drawing.Point(284, 335);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(80, 25);
            this.CloseButton.TabIndex = 50;
            this.CloseButton.Text = "Close";
            // 
            // CategoryListView
            // 
            this.CategoryListView.CheckBoxes = true;
            this.CategoryListView.FullRowSelect = true;
            this.CategoryListView.GridLines = true;
            this.CategoryListView.HideSelection = false;
            this.CategoryListView.Location = new System.Drawing.Point(197, 85);
            this.CategoryListView.Name = "CategoryListView";
            this.CategoryListView.ShowGroups = false;
            this.CategoryListView.Size = new System.Drawing.Size(167, 203);
            this.CategoryListView.TabIndex = 51;
            this.CategoryListView.UseCompatibleStateImageBehavior = false;
            this.CategoryListView.View = System.Windows.Forms.View.List;
            this.CategoryListView.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.SalesDeptListView_ItemChecked);
            // 
            // SelectAllSDButton
            // 
            this.SelectAllSDButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.SelectAllSDButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.SelectAllSDButton.Location = new System.Drawing.Point(197, 304);
            this.SelectAllSDButton.Name = "SelectAllSDButton";
            this.SelectAllSDButton.Size = new System.Drawing.Size(80, 25);
            this.SelectAllSDButton.TabIndex = 52;
            this.SelectAllSDButton.Text = "Select All";
            this.SelectAllSDButton.Click += new System.EventHandler(this.SelectAllSDButton_Click);
            // 
            // StorageAreaListView
            // 
            this.StorageAreaListView.CheckBoxes = true;
            this.StorageAreaListView.FullRowSelect = true;
            this.StorageAreaListView.GridLines = true;
            this.StorageAreaListView.Location = new System.Drawing.Point(9, 85);
            this.StorageAreaListView.Name = "StorageAreaListView";
            this.StorageAreaListView.ShowGroups = false;
            this.StorageAreaListView.Size = new System.Drawing.Size(167, 203);
            this.StorageAreaListView.TabIndex = 53;
            this.StorageAreaListView.UseCompatibleStateImageBehavior = false;
            this.StorageAreaListView.View = System.Windows.Forms.View.List;
            this.StorageAreaListView.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.StorageAreaListView_ItemChecked);
            // 
            // StorageAreaLabel
            // 
            this.StorageAreaLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.StorageAreaLabel.AutoSize = true;
            this.StorageAreaLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.StorageAreaLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.StorageAreaLabel.Location = new System.Drawing.Point(12, 67);
            this.StorageAreaLabel.Name = "StorageAreaLabel";
            this.StorageAreaLabel.Size = new System.Drawing.Size(80, 13);
            this.StorageAreaLabel.TabIndex = 22;
            this.StorageAreaLabel.Text = "Storage Areas :";
            this.StorageAreaLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // CategoryLabel
            // 
            this.CategoryLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.CategoryLabel.AutoSize = true;
            this.CategoryLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.CategoryLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.CategoryLabel.Location = new System.Drawing.Point(200, 67);
            this.CategoryLabel.Name = "CategoryLabel";
            this.CategoryLabel.Size = new System.Drawing.Size(63, 13);
            this.CategoryLabel.TabIndex = 55;
            this.CategoryLabel.Text = "Categories :";
            this.CategoryLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // deselectButton
            // 
            this.deselectButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.deselectButton.Enabled = false;
            this.deselectButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.deselectButton.Location = new System.Drawing.Point(284, 304);
            this.deselectButton.Name = "deselectButton";
            this.deselectButton.Size = new System.Drawing.Size(80, 25);
            this.deselectButton.TabIndex = 56;
            this.deselectButton.Text = "Deselect All";
            this.deselectButton.Click += new System.EventHandler(this.deselectButton_Click);
            // 
            // StorageAreaVariance
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(379, 379);
            this.Controls.Add(this.deselectButton);
            this.Controls.Add(this.CategoryLabel);
            this.Controls.Add(this.StorageAreaLabel);
            this.Controls.Add(this.StorageAreaListView);
            this.Controls.Add(this.SelectAllSDButton);
            this.Controls.Add(this.CategoryListView);
            this.Controls.Add(this.GenerateButton);
            this.Controls.Add(this.ReportNameGroupBox);
            this.Controls.Add(this.CloseButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(385, 415);
            this.MinimizeBox = false;
            this.Name = "StorageAreaVariance";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Stock Control";
            this.Load += new System.EventHandler(this.StorageAreaVariance_Load);
            this.ReportNameGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button GenerateButton;
        private System.Windows.Forms.GroupBox ReportNameGroupBox;
        private System.Windows.Forms.Label ReportNameLabel;
        private System.Windows.Forms.Button CloseButton;
        private System.Windows.Forms.ListView CategoryListView;
        private System.Windows.Forms.Button SelectAllSDButton;
        private System.Windows.Forms.ListView StorageAreaListView;
        private System.Windows.Forms.Label StorageAreaLabel;
        private System.Windows.Forms.Label CategoryLabel;
        private System.Windows.Forms.Button deselectButton;
    }
}
