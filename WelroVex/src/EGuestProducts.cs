/*
 * Edits a list of products in a grid, each row holding a maximum quantity and a unit price. The
 * constructor keeps a copy of the input for Cancel and adds a row for each product still found in
 * SdlCache. If SdlDB is inactive it returns first, leaving eGuestProducts null. Add opens a
 * product picker to add rows, and Remove deletes the selected rows. OK rebuilds eGuestProducts
 * from the grid rows, while Cancel refills it with the original input; the caller reads it after
 * the form closes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using JalvaVel;
using BelraBex;
using SharedUtils;
using static LANREVO.GuestRegistrationSetup;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    public partial class EGuestProducts : FormTemplate
    {
        /// <summary>
        /// Empty until OK or Cancel fills it.
        /// </summary>
        public List <ProductInfo> eGuestProducts;

        /// <summary>
        /// A separate list, so Cancel can restore the input even though loading skips products
        /// missing from SdlCache.
        /// </summary>
        List <ProductInfo> originalProducts;

        public EGuestProducts(List <ProductInfo> pProducts)
        {
            InitializeComponent();

            if (!SdlDB.Active)
            {
                return;
            }

            FennolioOkCancel.mOKFunc += new FennolioOkCancel.FennolioOkCancelClickFunc(OK_Clicked);
            FennolioOkCancel.mCancelFunc += new FennolioOkCancel.FennolioOkCancelClickFunc(Cancel_Clicked);

            eGuestProducts = new List <ProductInfo>();
            originalProducts = new List <ProductInfo>(pProducts);

            loadEGuestProducts(pProducts);
        }

        #region Private

        void loadEGuestProducts(List <ProductInfo> pProducts)
        {
            if (pProducts.Count <= 0)
            {
                return;
            }

            foreach (ProductInfo prodInfo in pProducts)
            {
                // Products not in the cache get no row and are dropped if OK is pressed.
                if (SdlCache.GetProduct(prodInfo.ProductID) != null)
                {
                    addProductToDataGridView(prodInfo);
                }
            }
        }

        void addProducts_Click(object sender, EventArgs e)
        {
            // The IDs already in the grid are passed to the picker.
            FennolioProductSelect productSelectForm = new FennolioProductSelect(getAddedProductIDs(), false, false, true, -1);
            productSelectForm.ShowDialog();

            if (productSelectForm.SelectedIDs != null && productSelectForm.SelectedIDs.Count > 0)
            {
                foreach (int productID in productSelectForm.SelectedIDs)
                {
                    SdhProduct prod = SdlCache.GetProduct(productID);

                    if (prod != null)
                    {
                        // A web price of zero or less falls back to the product's own price, e.g.
                        // 0 gives prod.Price.
                        decimal priceSet = SdlDB.DBServer.GetProductPriceWeb(SdlCache.ActiveVenueDefaultRateNameID, prod.ProductID);

                        if (priceSet <= 0)
                          priceSet = prod.Price;

                        // New rows start at a maximum quantity of 1.
                        ProductInfo prodInfo = new ProductInfo() { ProductID = prod.ProductID, MaxQty = 1, UnitPrice = priceSet };
                        addProductToDataGridView(prodInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Row Tag keeps the product ID for getAddedProductIDs and exit. The int and decimal
        /// ValueTypes make the grid parse edits, and unparsable input raises DataError. The price
        /// is shown to two places, e.g. 12.5 as 12.50.
        /// </summary>
        void addProductToDataGridView(ProductInfo P)
        {
            DataGridView.Rows.Add();
            DataGridView.Rows[DataGridView.Rows.Count - 1].Tag = P.ProductID;
            DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[ProductText.Index].Value = SdlCache.GetProductDescription(P.ProductID);
            DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[MaxQty.Index].Value = P.MaxQty;
            DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[UnitPrice.Index].Value = P.UnitPrice.ToString("0.00");
            DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[MaxQty.Index].ValueType = typeof(int);
            DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[UnitPrice.Index].ValueType = typeof(decimal);
        }

        void removeProducts_Click(object sender, EventArgs e)
        {
            if (DataGridView.Rows.Count <= 0)
            {
                return;
            }

            if (DataGridView.SelectedRows.Count <= 0)
            {
                return;
            }

            foreach (DataGridViewRow dGrow in DataGridView.SelectedRows)
            {
                // Rows without a Tag are left in place.
                if (dGrow.Tag != null)
                {
                    DataGridView.Rows.Remove(dGrow);
                }
            }
        }

        List <int> getAddedProductIDs()
        {
            var result = new List <int>();

            // An empty grid yields a list holding a single 0 rather than an empty list.
            if (DataGridView.Rows.Count <= 0)
            {
                result.Add(0);
                return result;
            }

            foreach (DataGridViewRow dGrow in DataGridView.Rows)
            {
                result.Add(Convert.ToInt32(dGrow.Tag));
            }

            return result;
        }

        void DataGridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            MessageBox.Show(this, "Please enter only numbers!", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
            // After the message the editor text is reset to 0, so the cell holds a parsable value.
            DataGridView.EditingControl.Text = "0";
        }

        void OK_Clicked()
        {
            exit();
        }

        void Cancel_Clicked()
        {
            // The result becomes the original input, including products that had no row.
            eGuestProducts.Clear();
            eGuestProducts.AddRange(originalProducts);
            Close();
        }

        void exit()
        {
            eGuestProducts.Clear();

            if (DataGridView.Rows.Count > 0)
            {
                foreach (DataGridViewRow dGrow in DataGridView.Rows)
                {
                    if (dGrow.Tag != null)
                    {
                        // Rows are read in grid order. A MaxQty that SQLGetZeroId turns into 0 or
                        // less is stored as 1, e.g. 0 becomes 1 and 5 stays 5, and UnitPrice goes
                        // through SQLGetDecimal.
                        ProductInfo prodInfo = new ProductInfo()
                        {
                            ProductID = Convert.ToInt32(dGrow.Tag),
                            Name      = dGrow.Cells[ProductText.Index].Value.ToString().Trim(),
                            MaxQty    = (SdlDB.SQLGetZeroId(dGrow.Cells[MaxQty.Index].Value) <= 0 ? 1 : SdlDB.SQLGetZeroId(dGrow.Cells[MaxQty.Index].Value)),
                            UnitPrice = SdlDB.SQLGetDecimal(dGrow.Cells[UnitPrice.Index].Value)
                        };

                        eGuestProducts.Add(prodInfo);
                    }
                }
            }

            Close();
        }

        #endregion
    }
}
