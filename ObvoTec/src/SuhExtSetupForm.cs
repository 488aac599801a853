/*
 * Shows a fixed-size dialog that lists the active accommodation products of the active venue in a
 * grid and lets the user edit each product's Postings text in the "Extentions" column. The
 * constructor builds the columns and fills the rows only when the database is active; the grid is
 * then bound through a DataView that forbids adding or deleting rows. A hidden Tag column carries
 * each ProductID, which Save uses to fetch the cached product, overwrite its Postings and store it
 * through the database server.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;

using System.Windows.Forms;
using JalvaVel;
using BelraBex;

namespace ObvoTec
{
    using SdlCache = JalvaVel.SdlCache;
	public class SuhExtSetupForm : FormTemplate
	{
		/// <summary>
		/// Wraps mDataTable with AllowNew and AllowDelete off, so the bound grid lets users edit
		/// cells but not add or remove rows.
		/// </summary>
		private DataView mDataView;
		private DataTable mDataTable = new DataTable();

		private DataGridTableStyle mTableStyle = new DataGridTableStyle();

		public SuhExtSetupForm()
		{
			InitializeComponent();

			// When the database is inactive the table has no columns or rows, so Save only closes
			// the form.
			if (!SdlDB.Active) return;

            createGridColumns();
            loadProducts();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhExtSetupForm));
            this.ExtentionDataGrid = new System.Windows.Forms.DataGrid();
            this.SaveButton = new System.Windows.Forms.Button();
            this.CloseButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.ExtentionDataGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // ExtentionDataGrid
            // 
            this.ExtentionDataGrid.CaptionVisible = false;
            this.ExtentionDataGrid.DataMember = "";
            this.ExtentionDataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.ExtentionDataGrid, "ExtentionDataGrid");
            this.ExtentionDataGrid.Name = "ExtentionDataGrid";
            // 
            // SaveButton
            // 
            resources.ApplyResources(this.SaveButton, "SaveButton");
            this.SaveButton.Name = "SaveButton";
            this.SaveButton.UseMnemonic = false;
            this.SaveButton.Click += new System.EventHandler(this.SaveButton_Click);
            // 
            // CloseButton
            // 
            resources.ApplyResources(this.CloseButton, "CloseButton");
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // SuhExtSetupForm
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.SaveButton);
            this.Controls.Add(this.ExtentionDataGrid);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SuhExtSetupForm";
            ((System.ComponentModel.ISupportInitialize)(this.ExtentionDataGrid)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        private void createGridColumns()
        {
            // Guards against adding the table style and columns a second time.
            if (mDataTable.Columns.Count > 0)
            {
                return;
            }

            //
            // Table Header
            //
            mTableStyle.MappingName = ExtentionDataGrid.DataMember;

            ExtentionDataGrid.TableStyles.Add(mTableStyle);

            mDataTable.Columns.Add(new DataColumn("Product Name", typeof(string)));
            mDataTable.Columns.Add(new DataColumn("Product Description", typeof(string)));
            mDataTable.Columns.Add(new DataColumn("Extentions", typeof(string)));
            mDataTable.Columns.Add(new DataColumn("Tag", typeof(int)));

            // Binding fills the table style with one column style per table column in table order;
            // the indexes 0 to 3 below depend on that order.
            ExtentionDataGrid.DataSource = mDataTable;

            ExtentionDataGrid.TableStyles[0].GridColumnStyles[0].Width = 80;
            ExtentionDataGrid.TableStyles[0].GridColumnStyles[1].Width = 100;
            ExtentionDataGrid.TableStyles[0].GridColumnStyles[2].Width = 80;
            // A width of 0 hides the Tag column, which holds the ProductID that Save reads back.
            ExtentionDataGrid.TableStyles[0].GridColumnStyles[3].Width = 0;

            // Only the "Extentions" column (index 2) stays editable.
            ExtentionDataGrid.TableStyles[0].GridColumnStyles[0].ReadOnly = true;
            ExtentionDataGrid.TableStyles[0].GridColumnStyles[1].ReadOnly = true;
            ExtentionDataGrid.TableStyles[0].GridColumnStyles[3].ReadOnly = true;

            
            mDataView = new DataView(mDataTable);
			mDataView.AllowDelete = false;
			mDataView.AllowNew = false;
        }

        private void loadProducts()
        {
            object[] lProductInfo = null;

            // The grid is detached while the rows are rebuilt, then bound again to the DataView at
            // the end so that its rules on adding and deleting rows apply.
            ExtentionDataGrid.DataSource = null;
            mDataTable.Rows.Clear();

            foreach (SdhProduct lProduct in SdlCache.Products)
            {
                // Keeps products that belong to the active venue, are active and whose product
                // type is marked as accommodation.
                if (lProduct.VenueID == SdlCache.ActiveVenueID && lProduct.IsActive && SdlCache.GetProductType(lProduct.ProductTypeID).IsAccommodation)
                {
                    lProductInfo = new Object[4];
                    lProductInfo[0] = lProduct.Name;
                    lProductInfo[1] = lProduct.Description;
                    lProductInfo[2] = lProduct.Postings;
                    lProductInfo[3] = lProduct.ProductID;
                    fillGrid(lProductInfo);
                }
            }

            ExtentionDataGrid.DataSource = mDataTable;
            ExtentionDataGrid.SetDataBinding(mDataView, "");
        }

        private void fillGrid(Object[] pProdInfo)
        {
            // Text fields are trimmed before display; a null Name, Description or Postings would
            // throw on ToString.
            mDataTable.Rows.Add
            (
                (
                    new object[]
                    {
                        pProdInfo[0].ToString().Trim(),
                        pProdInfo[1].ToString().Trim(),
                        pProdInfo[2].ToString().Trim(),
                        pProdInfo[3]
                    }
                )
            );
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            SdhProduct lProduct = null;
            if (mDataTable.Rows.Count > 0)
            {
                for (int lCounter = 0; lCounter < mDataTable.Rows.Count; lCounter++)
                {
                    // Every row is written back, edited or not, by looking up the product through
                    // the ID in the hidden Tag column and replacing its Postings with the text in
                    // column 2.
                    lProduct = SdlCache.GetProduct( Convert.ToInt32(mDataTable.Rows[lCounter].ItemArray[3]) );
                    lProduct.Postings = Convert.ToString(mDataTable.Rows[lCounter].ItemArray[2]);
                    SdlDB.DBServer.SaveProduct(ref lProduct);
                }
            }
            // Closes after saving; CloseButton closes without saving, so unsaved edits are lost.
            Close();
        }

        private DataGrid ExtentionDataGrid;
        private System.Windows.Forms.Button CloseButton;
        private System.Windows.Forms.Button SaveButton;
        /// <summary>
        /// Stays null unless the designer adds components; Dispose checks for that before disposing
        /// it.
        /// </summary>
        private System.ComponentModel.Container components = null;
    }
}
