/*
 * Shows one product's on-hand stock per storage area for an order, optionally limited to a
 * matching unit price, and lets the user enter how many units to return from each area. Each edit
 * is checked against that row's on-hand figure, and the running total is checked against the
 * maximum passed in, which enables or disables Save. Save fills ReturnData with one entry per area
 * that has a positive amount; Close empties it, so callers read ReturnData after the form closes.
 * The mIgnore flag silences the grid's change and formatting handlers while code writes cells
 * itself.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using JalvaVel;
using BelraBex;
using static BelraBex.Structs;
using static JalvaVel.SdlDB;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    public partial class GoodsReturnByStorageArea : FormTemplate
    {
        /// <summary>
        /// One storage area and the amount to take from it; entries are only created for amounts
        /// above zero.
        /// </summary>
        public struct ReturnDataItem
        {
            public int StorageAreaID;
            public decimal UnitsToReturn;
        }
        /// <summary>
        /// Starts as an empty list, is replaced with a new list on Save and is cleared on Close.
        /// </summary>
        public List<ReturnDataItem> ReturnData { get; set; }

        /// <summary>
        /// While true, CellValueChanged and CellFormatting return at once, so cell writes made by
        /// code do not trigger validation or a recalculated total.
        /// </summary>
        private bool mIgnore;
        private int mProductID;
        private string mOrderNumber;
        private SdhProduct mProduct;
        /// <summary>
        /// True when the product is measured in whole units; this gives integer display and an int
        /// value type in the return column.
        /// </summary>
        private bool mIsUnits;
        private decimal mMaxReturnUnits;
        /// <summary>
        /// Stays 0 when no price is given, and that 0 is still passed to the stock query.
        /// </summary>
        private decimal mMatchUnitPrice;

        public GoodsReturnByStorageArea(int pProductID, string pOrderNumber, decimal pMaxReturnUnits, decimal? pMatchUnitPrice = null)
        {
            InitializeComponent();

            ReturnData = new List<ReturnDataItem>();

            mProductID = pProductID;
            mOrderNumber = pOrderNumber;
            mMaxReturnUnits = pMaxReturnUnits;
            mProduct = SdlCache.GetProduct(mProductID);
            // Once the user edits a cell, calcReturnTotal replaces this with a two-decimal total.
            ReturnTotalLbl.Text = "0";
            ProdNameLbl.Text = mProduct.Name;

            mIsUnits = (mProduct.MeasurementTypeID == (int)BelraBex.Enums.MeasurementTypes.Unit);

            if (pMatchUnitPrice != null)
            {
                mMatchUnitPrice = (decimal) pMatchUnitPrice;
                ProdNameLbl.Text = ProdNameLbl.Text + " - " + SdlCache.ActiveVenueCurrencySymbol + " " + mMatchUnitPrice.ToString("0.00");
            }

            // Adding rows writes cell values, which raises CellValueChanged; the flag keeps those
            // events from running validation during the load.
            mIgnore = true;
            loadProducts();            
            mIgnore = false;
        }

        #region Supplier Methods

        private void loadProducts()
        {
            ProductsDataGridView.Rows.Clear();
            // Only areas with positive stock get a row; a null or empty result disables the grid
            // and shows a warning instead.
            List<UnitsInStorageAreaStruct> vUnitsInStorageAreas = SdlDB.DBServer.GetGRVProductUnitsInAllStorageAreas(mProductID, mOrderNumber, mMatchUnitPrice);
            if (vUnitsInStorageAreas != null && vUnitsInStorageAreas.Count > 0)
            {
                foreach (UnitsInStorageAreaStruct p in vUnitsInStorageAreas)
                {
                    if (p.UnitsOnHand > 0)
                    {
                        addRow(p.StorageAreaID, p.UnitsOnHand);
                    }
                }
            }
            else
            {
                ProductsDataGridView.Enabled = false;
                MessageBox.Show("There is no stock for this product (" + ProdNameLbl.Text + ") !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void addRow(int pStorageAreaID, decimal pUnitsOnHand)
        {
            ProductsDataGridView.Rows.Add();
            // The storage area ID is kept in the row Tag and read back on Save; the on-hand cell
            // holds text that is parsed again during validation.
            ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Tag = pStorageAreaID;
            ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells[hdrStorageArea.Index].Value = SdlCache.GetStorageAreaName(pStorageAreaID);
            ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells[hdrUnitsOnHand.Index].Value = mIsUnits ? pUnitsOnHand.ToString("0") : pUnitsOnHand.ToString("0.00");
            ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells[hdrUnitsToReturn.Index].Value = 0;
            if (mIsUnits)
            {
                // With an int value type the grid rejects fractional input, which raises DataError
                // and shows the whole-numbers message.
                ProductsDataGridView.Rows[ProductsDataGridView.Rows.Count - 1].Cells[hdrUnitsToReturn.Index].ValueType = typeof(int);
            }
        }

        private void ProductsDataGridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // The message is the same whatever caused the data error.
            MessageBox.Show(this, "Please enter only whole numbers when the measurement is in units !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private void ProductsDataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (mIgnore)
            {
                return;
            }

            if (e.ColumnIndex >= 0 && e.RowIndex >= 0)
            {
                // A cleared cell is set back to 0 so the ToString calls in calcReturnTotal and
                // Save never see null.
                if ((ProductsDataGridView.Rows[e.RowIndex].Cells[hdrUnitsToReturn.Index].Value == null) || (ProductsDataGridView.Rows[e.RowIndex].Cells[hdrUnitsToReturn.Index].Value == DBNull.Value))
                {
                    ProductsDataGridView.Rows[e.RowIndex].Cells[hdrUnitsToReturn.Index].Value = 0;
                }

                if (ProductsDataGridView.Columns[e.ColumnIndex].Name == hdrUnitsToReturn.Name)
                {
                    mIgnore = true;

                    double vUnitsToReturn = 0;
                    double vUnitsOnHand = 0;

                    if (ProductsDataGridView.Rows[e.RowIndex].Cells[hdrUnitsToReturn.Index].Value != null)
                    {
                        try
                        {
                            if (double.TryParse(ProductsDataGridView.Rows[e.RowIndex].Cells[hdrUnitsToReturn.Index].Value.ToString(), out vUnitsToReturn))
                            {
                                double.TryParse(ProductsDataGridView.Rows[e.RowIndex].Cells[hdrUnitsOnHand.Index].Value.ToString(), out vUnitsOnHand);

                                // An amount equal to on-hand is accepted. For example, with "8.00"
                                // on hand, entering 10 shows the error and sets the cell back to
                                // 8.
                                if (vUnitsToReturn > vUnitsOnHand)
                                {
                                    MessageBox.Show(this, "Please enter a value less than the stock on hand !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    ProductsDataGridView.Rows[e.RowIndex].Cells[hdrUnitsToReturn.Index].Value = vUnitsOnHand;
                                }
                            }
                            else
                            {
                                // Text that does not parse resets the cell to 0 and disables Save,
                                // returning before the total is recalculated. Save stays disabled
                                // until a later edit runs calcReturnTotal again.
                                ProductsDataGridView.Rows[e.RowIndex].Cells[hdrUnitsToReturn.Index].Value = 0;
                                SaveCloseBtn.Enabled = false;
                                mIgnore = false;

                                return;
                            }
                        }
                        catch (Exception)
                        {
                            // This resets the cell to 0, shows an error and moves the current cell
                            // back to the return column of the same row.
                            ProductsDataGridView.Rows[e.RowIndex].Cells[hdrUnitsToReturn.Index].Value = "0";
                            MessageBox.Show(this, "Please enter a numeric value !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            ProductsDataGridView.CurrentCell = ProductsDataGridView.Rows[e.RowIndex].Cells[hdrUnitsToReturn.Index];
                            mIgnore = false;
                        }
                    }

                    mIgnore = false;
                }
                // Runs after an edit in any column, not just the return column.
                calcReturnTotal();
            }
        }

        /// <summary>
        /// Adds up every parseable positive return value; negative or unparseable cells count as
        /// zero. For example, rows of 3, 2.5 and -1 with a maximum of 5 give "5.50 (0.50 over)" in
        /// red and disable Save.
        /// </summary>
        private void calcReturnTotal()
        {
            double vReturnTotal = 0;
            foreach (DataGridViewRow pRow in ProductsDataGridView.Rows)
            {
                double vValue;

                if (double.TryParse(pRow.Cells[hdrUnitsToReturn.Index].Value.ToString(), out vValue) && (vValue > 0))
                {
                    vReturnTotal += vValue;
                }
            }
            ReturnTotalLbl.Text = vReturnTotal.ToString("0.00");

            if (vReturnTotal > Convert.ToDouble(mMaxReturnUnits))
            {
                string vUnitsOver = (vReturnTotal - Convert.ToDouble(mMaxReturnUnits)).ToString("0.00");
                ReturnTotalLbl.ForeColor = System.Drawing.Color.Red;
                ReturnTotalLbl.Text = ReturnTotalLbl.Text + " (" + vUnitsOver + " over)";
                SaveCloseBtn.Enabled = false;
            }
            else
            {
                ReturnTotalLbl.ForeColor = System.Drawing.Color.Black;
                SaveCloseBtn.Enabled = true;
            }
        }

        private void ProductsDataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (mIgnore)
            {
                return;
            }

            // Only non-unit products are reformatted, to two decimals; if the value can't be
            // converted, the cell keeps its raw text.
            if (e.ColumnIndex >= 0 && e.RowIndex >= 0 && ProductsDataGridView.Columns[e.ColumnIndex].Name == hdrUnitsToReturn.Name)
            {
                try
                {
                    if (e != null && e.Value != null && mIsUnits == false)
                    {
                        e.Value = Convert.ToDecimal(e.Value).ToString("0.00");
                        e.FormattingApplied = true;
                    }
                }
                catch (FormatException)
                {
                    e.FormattingApplied = false;
                }
            }
        }

        private void SaveCloseBtn_Click(object sender, EventArgs e)
        {
            // Checks the over-limit state that calcReturnTotal left in the label colour and the
            // button.
            if(((ReturnTotalLbl.ForeColor == System.Drawing.Color.Red) && (SaveCloseBtn.Enabled == false)))
            {
                MessageBox.Show(String.Format("You have exceeded the return amount you specified earlier of {0} units.", mMaxReturnUnits), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);

                return;
            }

            List<ReturnDataItem> vData = new List<ReturnDataItem>();

            foreach (DataGridViewRow vRow in ProductsDataGridView.Rows)
            {
                double vValue;

                // The same parse-and-positive test as calcReturnTotal, so the saved items match
                // the total shown. The Tag is turned back into the storage area ID and the double
                // into a decimal.
                if (double.TryParse(vRow.Cells[hdrUnitsToReturn.Index].Value.ToString(), out vValue) && (vValue > 0))
                {
                    ReturnDataItem vReturnData = new ReturnDataItem() { StorageAreaID = Convert.ToInt32(vRow.Tag), UnitsToReturn = Convert.ToDecimal(vValue) };
                    vData.Add(vReturnData);
                }
            }

            ReturnData = vData;

            this.Close();
        }

        private void CancelBtn_Click(object sender, EventArgs e)
        {
            // Closing the window by other means skips this, and ReturnData keeps whatever it held
            // at that moment.
            ReturnData.Clear();

            this.Close();
        }

        #endregion
    }
}
