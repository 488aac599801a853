/*
 * Lets a user correct the recorded counts of a stock take for a set of products and saves the
 * changes to the database. The constructor copies the caller's list view rows into StockListItem
 * values and loads them into a grid showing available balances, recorded amounts and variances. It
 * also reads the schedule's date and time for logging. Editing a recorded cell raises
 * CellValueChanged, which checks smaller-unit entries, recomputes the variance in master units and
 * redraws the variance cells. On Complete, each row whose amounts differ from the values kept in
 * the cell Tags is converted to a total, written to SdlStockTake and logged as an activity.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using static BelraBex.Enums;

namespace SharedUtils
{
    /// <summary>
    /// Dialog built on FormTemplate. Its grid columns come from InitializeComponent, and their
    /// Index values are what every hdr*.Index lookup below relies on.
    /// </summary>
    public class StockTakeAdjustVariance : FormTemplate
    {

        #region "Properties"

        /// <summary>
        /// Snapshot of one row of the caller's list view, read by fixed sub-item position. The
        /// source row must therefore carry at least fourteen sub-items in the same column order.
        /// </summary>
        public struct StockListItem
        {
            public ListViewItem ListViewItem;
            public int ProductID;
            public string ProductName;
            public string ProductDescription;
            public DateTime StockTakeDateTime;
            public string BalanceAvailable;
            public string BalanceAvailableSmaller;
            public string UnitsRecorded;
            public string UnitsRecordedSmaller;
            public string Variance;
            public string VarianceSmallerUnit;
            public string Reason;
            public string CurrentCostPrice;

            public StockListItem(ListViewItem pItem)
            {
                ListViewItem = pItem;
                // The list view item's Tag must hold a value Convert.ToInt32 accepts. That number
                // becomes the grid row's Tag and the key for every product lookup.
                ProductID = Convert.ToInt32(pItem.Tag);
                ProductName = pItem.Text;
                ProductDescription = pItem.SubItems[1].Text;
                // Sub-item 2 must parse as a date under the current culture, or the constructor
                // throws while the form is being built.
                StockTakeDateTime = Convert.ToDateTime(pItem.SubItems[2].Text);
                BalanceAvailable = pItem.SubItems[3].Text;
                BalanceAvailableSmaller = pItem.SubItems[4].Text;
                UnitsRecorded = pItem.SubItems[5].Text;
                UnitsRecordedSmaller = pItem.SubItems[6].Text;
                Variance = pItem.SubItems[7].Text;
                VarianceSmallerUnit = pItem.SubItems[8].Text;
                Reason = pItem.SubItems[9].Text;
                // Sub-items 10 to 12 are skipped; the cost price is read from position 13.
                CurrentCostPrice = pItem.SubItems[13].Text;
            }
        }

        /// <summary>
        /// Set to true only after at least one row's UPDATE succeeds in CompleteButton_Click. It
        /// stays false on cancel, when nothing changed, or when every update failed.
        /// </summary>
        public bool HasAltered { get; set; }

        /// <summary>
        /// Both IDs stay -1 until the constructor copies in the caller's values. They are used in
        /// the UPDATE's WHERE clause and in the activity text.
        /// </summary>
        private int mStorageAreaID = -1;
        private int mScheduleID = -1;

        /// <summary>
        /// While true, DataGridView_CellValueChanged returns at once. It is raised around every
        /// place where the code writes cells itself, so those writes do not re-run the variance
        /// calculation.
        /// </summary>
        private bool mIgnore = false;
        /// <summary>
        /// Stays MinValue if the schedule lookup returns no row, and is then logged as that value.
        /// </summary>
        private DateTime mScheduleDateTime = DateTime.MinValue;
        private List<StockListItem> mStockListItems = null;
        public List<StockListItem> StockListItems
        {
            get { return mStockListItems; }
        }

        #endregion

        #region "Constructor"
        /// <summary>
        /// The order of steps matters. Columns must be styled before rows are added so each new
        /// cell inherits the column's type. mIgnore stays true throughout so that filling the cells
        /// triggers no variance recalculation.
        /// </summary>
        public StockTakeAdjustVariance(ListView.ListViewItemCollection pListViewItems, int pScheduleID, int pStorageAreaID)
        {
            InitializeComponent();

            mIgnore = true;
            HasAltered = false;

            mScheduleID = pScheduleID;
            mStorageAreaID = pStorageAreaID;

            setDataGridViewStyle();
            loadStockListProducts(pListViewItems);
            getScheduledDateTime();

            mIgnore = false;
        }
        #endregion

        #region "Form Events"

        /// <summary>
        /// Reads the schedule's date and time by ScheduleID. It is used only in the activity text
        /// written by CompleteButton_Click.
        /// </summary>
        private void getScheduledDateTime()
        {

            mScheduleDateTime = DateTime.MinValue;
            string sql = "SELECT ScheduledDateTime FROM SdlStockSchedule WHERE ScheduleID=" + SdlDB.SQLSetIdStr(mScheduleID);

            var dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));
            // Any missing table, row or column leaves mScheduleDateTime at MinValue instead of
            // throwing.
            if (dt != null && dt.Rows.Count > 0 && dt.Rows[0].ItemArray != null && dt.Rows[0].ItemArray.Length > 0)
            {
                mScheduleDateTime = SdlDB.SQLGetDateTime(dt.Rows[0][0]);
            }

        }

        /// <summary>
        /// Raised when typed text cannot be converted to the cell's ValueType. The message depends
        /// on that type: whole-number cells (int) get one text, decimal cells another.
        /// </summary>
        private void DataGridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            mIgnore = true;

            var msg = DataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].ValueType == typeof(int) ? "Please ensure that you only\nenter full numbers !" : "Please ensure that you enter a valid amount !";
            MessageBox.Show(this, msg, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
            // Clearing the editor text discards the bad entry so the user can type again.
            DataGridView.EditingControl.Text = "";

            mIgnore = false;
        }

        #endregion

        #region "Grid Events"

        /// <summary>
        /// Runs after InitializeComponent and overrides the designer's ReadOnly settings. Only the
        /// two recorded columns become editable decimal columns. Every other column, including the
        /// description and smaller variance columns the designer left editable, becomes read-only
        /// grey text.
        /// </summary>
        private void setDataGridViewStyle()
        {
            foreach (DataGridViewColumn column in DataGridView.Columns)
            {
                if (column.Name == hdrUnitsRecorded.Name ||
                    column.Name == hdrUnitsRecordedSmaller.Name)
                {
                    column.ReadOnly = false;
                    column.ValueType = typeof(decimal);
                    column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                }
                else
                {
                    column.ReadOnly = true;
                    column.DefaultCellStyle.BackColor = Color.Gainsboro;
                    column.ValueType = typeof(string);
                }
            }
        }

        /// <summary>
        /// Rebuilds both mStockListItems and the grid from scratch. An empty collection leaves no
        /// rows and disables Complete.
        /// </summary>
        private void loadStockListProducts(ListView.ListViewItemCollection pListViewItems)
        {
            mStockListItems = new List<StockListItem>();
            DataGridView.Rows.Clear();

            if (pListViewItems.Count > 0)
            {
                foreach (ListViewItem item in pListViewItems)
                {
                    mStockListItems.Add(new StockListItem(item));
                }
            }

            if (mStockListItems.Count > 0)
            {
                SdhProduct prod = null;
                string measurement = "";
                string smallMeasurement = "";

                foreach (StockListItem item in mStockListItems)
                {
                    prod = SdlCache.GetProduct(item.ProductID);
                    // Passes null for the smaller product, so getMeasurementStrings fetches it
                    // itself when the product has one.
                    getMeasurementStrings(prod, null, out measurement, out smallMeasurement);

                    DataGridView.Rows.Add();
                    DataGridView.Rows[DataGridView.Rows.Count - 1].Tag = item.ProductID;
                    DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[hdrProductName.Index].Value = item.ProductName;
                    DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[hdrProductDescription.Index].Value = item.ProductDescription;
                    DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[hdrBalanceAvailable.Index].Value = item.BalanceAvailable;
                    DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[hdrBalanceAvailableSmaller.Index].Value = item.BalanceAvailableSmaller;
                    // The parsed amount goes into both Value and Tag. Tag keeps the original
                    // amount so CompleteButton_Click can tell whether the user changed it.
                    DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[hdrUnitsRecorded.Index].Value = SdlCache.GetStockCellAmount(item.UnitsRecorded);
                    DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[hdrUnitsRecorded.Index].Tag = SdlCache.GetStockCellAmount(item.UnitsRecorded);
                    DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[hdrMeasurementBig.Index].Value = measurement;

                    // Bulk products and products with any measurement type accept decimal master
                    // amounts, for example 2.5 litres. Only products with measurement type 0 that
                    // are not bulk are limited to whole numbers.
                    var isMasterDecimal = prod.IsBulkProduct || prod.MeasurementTypeID != 0 ? true : false;
                    DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[hdrUnitsRecorded.Index].ValueType = isMasterDecimal ? typeof(decimal) : typeof(int);
                    // Smaller units are always counted whole, so this cell is typed int whatever
                    // the master type is.
                    DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[hdrUnitsRecordedSmaller.Index].ValueType = typeof(int);

                    // Only products with a smaller-unit product get an editable smaller cell. For
                    // the others the Tag is set to null, which CompleteButton_Click never reads
                    // because it checks SmallUnitsProductID first.
                    if (prod.SmallUnitsProductID > 0)
                    {
                        DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[hdrUnitsRecordedSmaller.Index].Value = SdlCache.GetStockCellAmount(item.UnitsRecordedSmaller);
                        DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[hdrUnitsRecordedSmaller.Index].Tag = SdlCache.GetStockCellAmount(item.UnitsRecordedSmaller);
                        DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[hdrMeasurementSmall.Index].Value = smallMeasurement;
                    }
                    else
                    {
                        DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[hdrUnitsRecordedSmaller.Index].Tag = null;
                        DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[hdrUnitsRecordedSmaller.Index].Style.BackColor = Color.Gainsboro;
                        DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[hdrUnitsRecordedSmaller.Index].ReadOnly = true;

                    }

                    // The first variance shown is the caller's text unchanged. It is recomputed
                    // here only after a recorded cell is edited.
                    DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[hdrVariance.Index].Value = item.Variance;
                    DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[hdrVarianceSmallerUnit.Index].Value = item.VarianceSmallerUnit;

                }

            }

            // Complete is enabled only when at least one product row was loaded.
            CompleteButton.Enabled = DataGridView.Rows.Count > 0;

        }

        private void DataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // RowIndex below zero is the header row. mIgnore skips changes the code makes itself.
            if (mIgnore || e.RowIndex < 0) return;

            DataGridViewRow row = DataGridView.Rows[e.RowIndex];
            if (row == null) return;
            if (row.Tag == null) return;

            SdhProduct masterProd = SdlCache.GetProduct((int)row.Tag);
            if (masterProd == null) return;

            SdhProduct smallProd = null;
            // smallProd stays null when the product has no smaller unit. The validation below is
            // then skipped, and getUnitsAvailableAndRecorded counts only main units.
            if (masterProd.SmallUnitsProductID > 0) smallProd = SdlCache.GetProduct(masterProd.SmallUnitsProductID);

            // Smaller-unit entries must stay below one whole master unit. Larger amounts belong in
            // the master column.
            if (e.ColumnIndex == hdrUnitsRecordedSmaller.Index)
            {
                decimal smallUnits = 0;
                string msg = "Please enter a smaller unit amount that is not greater than the master product's measurement !";
                bool isPrdNotout = false;
                try
                {
                    if (masterProd != null && smallProd != null)
                    {
                        smallUnits = getCellValue(DataGridView.Rows[e.RowIndex].Cells[hdrUnitsRecordedSmaller.Index].Value);
                        // Bulk masters are measured per litre or per kilogram, so the limit is a
                        // fixed amount in ml or mg. For example, 4 smaller units of 250 ml give
                        // 1000, which equals one litre and is rejected.
                        if (masterProd.IsBulkProduct)
                        {
                            switch (masterProd.MeasurementTypeID)
                            {
                                case (int)MeasurementTypes.Liquid:
                                    isPrdNotout = smallUnits * smallProd.SalesQuantity >= 1000;
                                    break;
                                case (int)MeasurementTypes.Weight:
                                    isPrdNotout = smallUnits * smallProd.SalesQuantity >= 1000000;
                                    break;
                                default:
                                    isPrdNotout = smallUnits * smallProd.SalesQuantity >= 1000;
                                    break;
                            }
                        }
                        else
                        {
                            // Packaged masters compare against their own size. For a 750 ml master
                            // with a 25 ml smaller unit, 30 units give 750 and are rejected, while
                            // 29 units give 725 and are accepted.
                            isPrdNotout = (smallUnits * smallProd.SalesQuantity) >= masterProd.SalesQuantity;
                        }
                    }

                    if (isPrdNotout)
                    {
                        // The cell is cleared under mIgnore so that the clearing write does not
                        // re-enter this handler. The method then returns before the variance is
                        // recomputed.
                        mIgnore = true;
                        DataGridView.Rows[e.RowIndex].Cells[hdrUnitsRecordedSmaller.Index].Value = null;
                        mIgnore = false;

                        MessageBox.Show(this, msg, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
                catch
                {
                    MessageBox.Show(this, msg, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;

                }
            }

            //work out variance
            decimal totAvailable = 0;
            // All totals are in master units. A negative variance means less was counted than the
            // balance says was available.
            decimal totRecorded = 0;
            decimal variance = 0;
            decimal varianceSmallerUnit = 0;

            // Fills both totals, including smaller units converted to fractions of a master unit
            // when the product has a smaller unit.
            getUnitsAvailableAndRecorded(row, masterProd, smallProd, ref totAvailable, ref totRecorded);
            variance = totRecorded - totAvailable;
            // variance and varianceSmallerUnit are passed by reference, and the cache helper may
            // rewrite both before they are shown.
            SdlCache.doStockProductFractionUnits(masterProd, ref variance, ref varianceSmallerUnit, ref smallProd);
            string smallMeasurement = "";
            string measurement;
            getMeasurementStrings(masterProd, smallProd, out measurement, out smallMeasurement);
            //display variance amount
            mIgnore = true;
            // RemoveTrailingZeros lets a variance of -1.500 show as -1.5 followed by the
            // measurement suffix.
            row.Cells[hdrVariance.Index].Value = variance.RemoveTrailingZeros() + measurement;
            row.Cells[hdrVarianceSmallerUnit.Index].Value = varianceSmallerUnit.RemoveTrailingZeros() + smallMeasurement;
            mIgnore = false;

        }

        /// <summary>
        /// Builds display suffixes such as " x L" or " x 25 ml". Both outputs always start with " x
        /// ". If no unit text is found, they are just " x ".
        /// </summary>
        private void getMeasurementStrings(SdhProduct pMasterProduct, SdhProduct pSmallProd, out string outMeasurement, out string outSmallMeasurement)
        {
            outSmallMeasurement = "";
            outMeasurement = "";
            // Callers may pass null for the smaller product. It is then looked up from the
            // master's SmallUnitsProductID.
            if (pSmallProd == null && pMasterProduct.SmallUnitsProductID > 0)
            {
                pSmallProd = SdlCache.GetProduct(pMasterProduct.SmallUnitsProductID);
            }

            if (pSmallProd != null)
            {
                // The smaller suffix takes its type from the cache by the master's ID. The master
                // suffix below uses MeasurementTypeID directly.
                var measurementType = SdlCache.GetProductMeasurementType(pMasterProduct.ProductID);
                switch (measurementType)
                {
                    case BelraBex.Enums.MeasurementTypes.Liquid:
                        // Liquid SalesQuantity is in ml. For example, 250 becomes "250 ml" and
                        // 1500 becomes "1.5 litre".
                        outSmallMeasurement = pSmallProd.SalesQuantity < 1000 ? pSmallProd.SalesQuantity.ToString("0.####") + " ml" : (pSmallProd.SalesQuantity / 1000).ToString("0.####") + " litre";
                        break;
                    case BelraBex.Enums.MeasurementTypes.Weight:
                        // Weight SalesQuantity is in mg. For example, 500 becomes "500 mg", 2500
                        // becomes "2.5 g" and 2000000 becomes "2 kg".
                        outSmallMeasurement = pSmallProd.SalesQuantity < 1000000 ?
                            (pSmallProd.SalesQuantity > 999 ? (pSmallProd.SalesQuantity / 1000).ToString("0.####") + " g" : pSmallProd.SalesQuantity + " mg") :
                            (pSmallProd.SalesQuantity / 1000000).ToString("0.####") + " kg";
                        break;
                    default:
                        break;
                }

                outSmallMeasurement = " x " + outSmallMeasurement;
            }

            //get measurement from master units
            var mainMeasurementType = (BelraBex.Enums.MeasurementTypes)pMasterProduct.MeasurementTypeID;
            switch (mainMeasurementType)
            {
                case BelraBex.Enums.MeasurementTypes.Liquid:
                    // Bulk masters are counted in litres. Packaged masters take the name of the
                    // first active volume whose AmountInML equals their SalesQuantity.
                    if (pMasterProduct.IsBulkProduct)
                    {
                        outMeasurement = "L";
                    }
                    else
                    {
                        foreach (var prdVol in SdlCache.ProductVolumes)
                        {
                            if (prdVol.IsActive && pMasterProduct.SalesQuantity == prdVol.AmountInML)
                            {
                                outMeasurement = prdVol.Name;
                                break;
                            }
                        }
                    }
                    break;
                case BelraBex.Enums.MeasurementTypes.Weight:
                    // Bulk masters are counted in kilograms. Packaged masters take the name of the
                    // first active weight whose AmountInMG equals their SalesQuantity.
                    if (pMasterProduct.IsBulkProduct)
                    {
                        outMeasurement = "kg";
                    }
                    else
                    {
                        foreach (var prdWgt in SdlCache.ProductWeights)
                        {
                            if (prdWgt.IsActive && pMasterProduct.SalesQuantity == prdWgt.AmountInMG)
                            {
                                outMeasurement = prdWgt.Name;
                                break;
                            }
                        }
                    }
                    break;
                case BelraBex.Enums.MeasurementTypes.Units:
                    outMeasurement = "Units";
                    break;
                default:
                    break;
            }

            outMeasurement = " x " + outMeasurement;
        }

        /// <summary>
        /// Returns recorded and available totals in master units. Smaller units are turned into
        /// fractions of a master unit, so the two totals can be subtracted directly.
        /// </summary>
        private void getUnitsAvailableAndRecorded(DataGridViewRow pRow, SdhProduct pProduct, SdhProduct pSmallProd, ref decimal outTotalAvailable, ref decimal outTotalRecorded)
        {
            outTotalAvailable = 0;
            outTotalRecorded = 0;

            // The row Tag must be a boxed int. Rows with an ID of zero or less give zero totals.
            var productID = Convert.ToInt32((int)pRow.Tag);
            if (productID <= 0) return;

            decimal unitsRecorded = getCellValue(pRow.Cells[hdrUnitsRecorded.Index].Value);
            decimal unitsRecordedSmaller = getCellValue(pRow.Cells[hdrUnitsRecordedSmaller.Index].Value);

            outTotalRecorded = unitsRecorded;
            outTotalAvailable = getCellValue(pRow.Cells[hdrBalanceAvailable.Index].Value);
            decimal balanceAvailableSmaller = getCellValue(pRow.Cells[hdrBalanceAvailableSmaller.Index].Value);

            // If nothing is available in either unit and no smaller units are recorded, the method
            // returns early. Then only the recorded main units count.
            if (balanceAvailableSmaller <= 0 && outTotalAvailable <= 0 && unitsRecordedSmaller <= 0) return;

            if (pProduct == null) pProduct = SdlCache.GetProduct(productID);
            if (pProduct == null) return;
            if (pSmallProd == null && pProduct.SmallUnitsProductID > 0) pSmallProd = SdlCache.GetProduct(pProduct.SmallUnitsProductID);
            // Without a smaller-unit product, both totals stay at their main-unit values.
            if (pSmallProd == null) return;

            // The divisor is the master's SalesQuantity. When that is zero or less, it falls back
            // to 1000 for liquid, 1000000 for weight and 1 otherwise. For example, 10 × 25 ml
            // against a 750 ml master adds 0.333… units. With a quantity of zero for a liquid
            // master, 10 × 100 ml adds 1 litre.
            outTotalRecorded += unitsRecordedSmaller * pSmallProd.SalesQuantity / (pProduct.SalesQuantity > 0 ? pProduct.SalesQuantity : (pProduct.MeasurementTypeID == (int)MeasurementTypes.Liquid ? 1000 : pProduct.MeasurementTypeID == (int)MeasurementTypes.Weight ? 1000000 : 1));
            outTotalAvailable += balanceAvailableSmaller * pSmallProd.SalesQuantity / (pProduct.SalesQuantity > 0 ? pProduct.SalesQuantity : (pProduct.MeasurementTypeID == (int)MeasurementTypes.Liquid ? 1000 : pProduct.MeasurementTypeID == (int)MeasurementTypes.Weight ? 1000000 : 1));

        }

        /// <summary>
        /// Converts master and smaller amounts into one total in the base measure (ml, mg or plain
        /// units). That total is what CompleteButton_Click stores and logs.
        /// </summary>
        private decimal getTotalInMeasurement(SdhProduct pProduct, decimal pMasterUnits, decimal pSmallerUnits)
        {
            if (pProduct == null) return 0;

            SdhProduct smallProd = null;
            if (pProduct.SmallUnitsProductID > 0) smallProd = SdlCache.GetProduct(pProduct.SmallUnitsProductID);

            // For a 750 ml master, 4 units give 3000. A SalesQuantity of zero or less counts each
            // unit as 1.
            decimal totAmountRecorded = getAmountBySalesQty(pMasterUnits, pProduct.SalesQuantity);

            decimal totSmallAmtRecorded = 0;
            if (smallProd != null) totSmallAmtRecorded = getAmountBySalesQty(pSmallerUnits, smallProd.SalesQuantity);

            // Only the master part is clamped at zero. The smaller part is added as it is.
            if (totAmountRecorded < 0) totAmountRecorded = 0;
            // Bulk masters are counted in litres or kilograms, so they are scaled to ml or mg. For
            // example, 2.5 L with a quantity of zero gives 2500, and adding 3 × 250 ml gives 3250.
            if (pProduct.IsBulkProduct)
            {
                if (pProduct.MeasurementTypeID == (int)MeasurementTypes.Liquid)
                {
                    totAmountRecorded = totAmountRecorded * 1000;
                }
                else if (pProduct.MeasurementTypeID == (int)MeasurementTypes.Weight)
                {
                    totAmountRecorded = totAmountRecorded * 1000000;
                }
            }

            totAmountRecorded += totSmallAmtRecorded;

            return totAmountRecorded;

        }

        /// <summary>
        /// Empty cells count as zero. Anything else is parsed from its string form by the cache
        /// helper.
        /// </summary>
        private decimal getCellValue(object pCellValue)
        {
            pCellValue = checkCellValue(pCellValue);
            return SdlCache.GetStockCellAmount(pCellValue.ToString());
        }

        private object checkCellValue(object pCellValue)
        {
            // Returns a boxed int 0 for null, DBNull or empty text, so callers can always call
            // ToString on the result.
            if (pCellValue == null || pCellValue == DBNull.Value || string.IsNullOrEmpty(Convert.ToString(pCellValue))) return 0;
            return pCellValue;
        }

        private decimal getAmountBySalesQty(decimal pAmount, decimal pSalesQuantity)
        {
            // A SalesQuantity of zero or less counts as 1 so the amount is not wiped out.
            return pAmount * (pSalesQuantity > 0 ? pSalesQuantity : decimal.One);
        }

        #endregion

        #region "Button Events"
        /// <summary>
        /// Saves only the rows the user changed. Each is one UPDATE followed by one activity entry,
        /// and the form closes afterwards whatever the outcome.
        /// </summary>
        private void CompleteButton_Click(object sender, EventArgs e)
        {
            string msg = "This will change the stock recorded on the stock variance.\n\nAre you sure you want to alter the stock ?";
            if (System.Windows.Forms.MessageBox.Show(this, msg, "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No) return;

            SdhProduct prod = null;

            decimal pUnitsRecorded = 0;
            decimal pUnitsRecordedSmaller = 0;
            decimal unitsRecorded = 0;
            decimal unitsRecordedSmaller = 0;
            decimal amountOnHand = 0;
            decimal prevAmountOnHand = 0;
            string actDesc = string.Empty;
            string sql;

            // Each row is handled on its own. A failure or skipped row does not stop the rows
            // after it.
            foreach (DataGridViewRow dataGridViewRow in DataGridView.Rows)
            {
                if (dataGridViewRow.IsNewRow || dataGridViewRow.Tag == null) continue;

                var productID = (int)dataGridViewRow.Tag;

                if (productID <= 0) continue;

                prod = SdlCache.GetProduct(productID);
                if (prod == null) continue;

                // All amounts are reset for each row. Otherwise values from the previous row would
                // remain when the smaller-unit block is skipped.
                pUnitsRecorded = unitsRecorded = pUnitsRecordedSmaller = unitsRecordedSmaller = amountOnHand = prevAmountOnHand = 0;

                // Tag holds the amount loaded at start and Value holds the current entry. A row
                // whose values do not parse is skipped.
                if (!decimal.TryParse(dataGridViewRow.Cells[hdrUnitsRecorded.Index].Tag.ToString(), out pUnitsRecorded)) continue;
                if (!decimal.TryParse(dataGridViewRow.Cells[hdrUnitsRecorded.Index].Value.ToString(), out unitsRecorded)) continue;
                // Products without a smaller unit leave both smaller amounts at zero, so only the
                // master amount decides whether the row changed.
                if (prod.SmallUnitsProductID > 0)
                {
                    if (!decimal.TryParse(checkCellValue(dataGridViewRow.Cells[hdrUnitsRecordedSmaller.Index].Tag).ToString(), out pUnitsRecordedSmaller)) continue;
                    if (!decimal.TryParse(checkCellValue(dataGridViewRow.Cells[hdrUnitsRecordedSmaller.Index].Value).ToString(), out unitsRecordedSmaller)) continue;
                }
                // A row counts as changed only if either the master or the smaller amount differs
                // from the value loaded.
                if (pUnitsRecorded == unitsRecorded && pUnitsRecordedSmaller == unitsRecordedSmaller) continue;//no change made

                amountOnHand = getTotalInMeasurement(prod, unitsRecorded, unitsRecordedSmaller);
                prevAmountOnHand = getTotalInMeasurement(prod, pUnitsRecorded, pUnitsRecordedSmaller);

                // The stored UnitsRecorded is the base-measure total from getTotalInMeasurement.
                // It is formatted with the invariant culture so the SQL always uses a dot as the
                // decimal separator.
                sql = "UPDATE SdlStockTake SET UnitsRecorded=" + amountOnHand.ToString(System.Globalization.CultureInfo.InvariantCulture) + " ,UserID=" + SdlDB.SQLSetIdStr(SdlCache.ActiveUserID) +
                             " WHERE ProductID=" + SdlDB.SQLSetIdStr(productID) + " AND ScheduleID=" + SdlDB.SQLSetIdStr(mScheduleID);
                // Zero affected rows means no stock-take row matched this product and schedule.
                // The user is told, and no activity is logged for that product.
                if (SdlDB.DBServer.SetDataSet1(sql) <= 0)
                {
                    System.Windows.Forms.MessageBox.Show(this, "Could not Alter Stock Take Variances for product " + prod.Description + "\nThis product will not be updated !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    continue;
                }

                // The log records old and new totals to three decimals, together with the schedule
                // and storage area.
                actDesc = "User adjusted variances for stock take #" + mScheduleID.ToString() + 
                          ", Storage Area: " + SdlCache.GetStorageAreaName(mStorageAreaID) +
                          ", Stock Take Scheduled Date/Time: " + mScheduleDateTime.ToString() +
                          ", Product: " + prod.Description +
                          ", PreviousQty: " + prevAmountOnHand.ToString("0.000") +
                          ", NewQty: " + amountOnHand.ToString("0.000");
                SdlDB.DBServer.AddActivity(actDesc, ActivityCategory.StockTake, -1, SdlCache.ActiveUserID);

                HasAltered = true;

            }

            // The success message appears only when at least one update succeeded.
            if (HasAltered)
            {
                MessageBox.Show(this, "Alter Stock Take Variances Complete.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);

            }

            // Closing without resetting the cell Tags is fine because the form is not reused.
            Close();
        }

        /// <summary>
        /// Button event for closing window.
        /// </summary>
        private void CancelBtn_Click(object sender, EventArgs e)
        {
            Close();
        }
        #endregion

        #region "Designer"

        /// <summary>
        /// Disposed in Dispose together with any components added to it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Button CancelBtn;
        private Button CompleteButton;
        private DataGridView DataGridView;
        private DataGridViewTextBoxColumn hdrProductName;
        private DataGridViewTextBoxColumn hdrProductDescription;
        private DataGridViewTextBoxColumn hdrBalanceAvailable;
        private DataGridViewTextBoxColumn hdrBalanceAvailableSmaller;
        private DataGridViewTextBoxColumn hdrUnitsRecorded;
        private DataGridViewTextBoxColumn hdrMeasurementBig;
        private DataGridViewTextBoxColumn hdrUnitsRecordedSmaller;
        private DataGridViewTextBoxColumn hdrMeasurementSmall;
        private DataGridViewTextBoxColumn hdrVariance;
        private DataGridViewTextBoxColumn hdrVarianceSmallerUnit;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The order of columns in AddRange fixes each column's Index used throughout the form.
        /// ReadOnly flags set here are replaced later by setDataGridViewStyle. The fixed minimum
        /// and maximum sizes make the dialog non-resizable.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle availableCellStyle = new DataGridViewCellStyle();
            this.CancelBtn = new Button();
            this.CompleteButton = new Button();
            this.DataGridView = new DataGridView();
            this.hdrProductName = new DataGridViewTextBoxColumn();
            this.hdrProductDescription = new DataGridViewTextBoxColumn();
            this.hdrBalanceAvailable = new DataGridViewTextBoxColumn();
            this.hdrBalanceAvailableSmaller = new DataGridViewTextBoxColumn();
            this.hdrUnitsRecorded = new DataGridViewTextBoxColumn();
            this.hdrMeasurementBig = new DataGridViewTextBoxColumn();
            this.hdrUnitsRecordedSmaller = new DataGridViewTextBoxColumn();
            this.hdrMeasurementSmall = new DataGridViewTextBoxColumn();
            this.hdrVariance = new DataGridViewTextBoxColumn();
            this.hdrVarianceSmallerUnit = new DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.DataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // CancelBtn
            // 
            this.CancelBtn.Location = new Point(985, 447);
            this.CancelBtn.Name = "CancelBtn";
            this.CancelBtn.Size = new Size(90, 25);
            this.CancelBtn.TabIndex = 2;
            this.CancelBtn.Text = "Cancel";
            this.CancelBtn.UseVisualStyleBackColor = true;
            this.CancelBtn.Click += new EventHandler(this.CancelBtn_Click);
            // 
            // CompleteButton
            // 
            this.CompleteButton.Location = new Point(889, 447);
            this.CompleteButton.Name = "CompleteButton";
            this.CompleteButton.Size = new Size(90, 25);
            this.CompleteButton.TabIndex = 3;
            this.CompleteButton.Text = "Complete";
            this.CompleteButton.UseVisualStyleBackColor = true;
            this.CompleteButton.Click += new EventHandler(this.CompleteButton_Click);
            // 
            // DataGridView
            // 
            this.DataGridView.AllowUserToAddRows = false;
            this.DataGridView.AllowUserToDeleteRows = false;
            this.DataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DataGridView.Columns.AddRange(new DataGridViewColumn[] {
                this.hdrProductName,
                this.hdrProductDescription,
                this.hdrBalanceAvailable,
                this.hdrBalanceAvailableSmaller,
                this.hdrUnitsRecorded,
                this.hdrMeasurementBig,
                this.hdrUnitsRecordedSmaller,
                this.hdrMeasurementSmall,
                this.hdrVariance,
                this.hdrVarianceSmallerUnit});
            this.DataGridView.Location = new Point(3, 2);
            this.DataGridView.Name = "DataGridView";
            this.DataGridView.Size = new Size(1072, 439);
            this.DataGridView.TabIndex = 4;
            this.DataGridView.CellValueChanged += new DataGridViewCellEventHandler(this.DataGridView_CellValueChanged);
            this.DataGridView.DataError += new DataGridViewDataErrorEventHandler(this.DataGridView_DataError);
            // 
            // hdrProductName
            // 
            this.hdrProductName.Frozen = true;
            this.hdrProductName.HeaderText = "Product";
            this.hdrProductName.Name = "hdrProductName";
            this.hdrProductName.ReadOnly = true;
            this.hdrProductName.Width = 120;
            // 
            // hdrProductDescription
            // 
            this.hdrProductDescription.HeaderText = "Desciption";
            this.hdrProductDescription.Name = "hdrProductDescription";
            this.hdrProductDescription.Width = 120;
            // 
            // hdrBalanceAvailable
            // 
            availableCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            this.hdrBalanceAvailable.DefaultCellStyle = availableCellStyle;
            this.hdrBalanceAvailable.HeaderText = "Available";
            this.hdrBalanceAvailable.Name = "hdrBalanceAvailable";
            this.hdrBalanceAvailable.ReadOnly = true;
            // 
            // hdrBalanceAvailableSmaller
            // 
            this.hdrBalanceAvailableSmaller.HeaderText = "";
            this.hdrBalanceAvailableSmaller.Name = "hdrBalanceAvailableSmaller";
            this.hdrBalanceAvailableSmaller.ReadOnly = true;
            // 
            // hdrUnitsRecorded
            // 
            this.hdrUnitsRecorded.FillWeight = 80F;
            this.hdrUnitsRecorded.HeaderText = "Recorded";
            this.hdrUnitsRecorded.Name = "hdrUnitsRecorded";
            this.hdrUnitsRecorded.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // hdrMeasurementBig
            // 
            this.hdrMeasurementBig.HeaderText = "";
            this.hdrMeasurementBig.Name = "hdrMeasurementBig";
            this.hdrMeasurementBig.ReadOnly = true;
            this.hdrMeasurementBig.Width = 80;
            // 
            // hdrUnitsRecordedSmaller
            // 
            this.hdrUnitsRecordedSmaller.HeaderText = "Recorded Smaller";
            this.hdrUnitsRecordedSmaller.Name = "hdrUnitsRecordedSmaller";
            this.hdrUnitsRecordedSmaller.ReadOnly = true;
            this.hdrUnitsRecordedSmaller.Width = 120;
            // 
            // hdrMeasurementSmall
            // 
            this.hdrMeasurementSmall.HeaderText = "";
            this.hdrMeasurementSmall.Name = "hdrMeasurementSmall";
            this.hdrMeasurementSmall.ReadOnly = true;
            this.hdrMeasurementSmall.Width = 80;
            // 
            // hdrVariance
            // 
            this.hdrVariance.FillWeight = 90F;
            this.hdrVariance.HeaderText = "Variance";
            this.hdrVariance.Name = "hdrVariance";
            this.hdrVariance.ReadOnly = true;
            // 
            // hdrVarianceSmallerUnit
            // 
            this.hdrVarianceSmallerUnit.FillWeight = 80F;
            this.hdrVarianceSmallerUnit.HeaderText = " ";
            this.hdrVarianceSmallerUnit.Name = "hdrVarianceSmallerUnit";
            this.hdrVarianceSmallerUnit.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // StockTakeAdjustVariance
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1087, 479);
            this.Controls.Add(this.DataGridView);
            this.Controls.Add(this.CompleteButton);
            this.Controls.Add(this.CancelBtn);
            this.MaximizeBox = false;
            this.MaximumSize = new Size(1095, 510);
            this.MinimizeBox = false;
            this.MinimumSize = new Size(1095, 510);
            this.Name = "StockTakeAdjustVariance";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Stock Take Variance Adjustments";
            ((System.ComponentModel.ISupportInitialize)(this.DataGridView)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

    }

    /// <summary>
    /// Holds the decimal helper that trims display values for the variance cells.
    /// </summary>
    public static class Extention
    {
        /// <summary>
        /// Divides by a one carrying the highest scale so the value comes back without trailing zeros.
        /// </summary>
        public static decimal RemoveTrailingZeros(this decimal value)
        {
            // For example, 1.2500 comes back as 1.25, so a variance cell shows "1.25 x L" rather
            // than "1.2500 x L".
            return value / 1.0000000000000000000000000000M;
        }
    }
}
