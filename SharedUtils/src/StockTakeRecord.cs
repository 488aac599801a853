/*
 * Records the counted stock for one stock-take schedule in one storage area. The grid shows one
 * row per product on the schedule, with a full-unit count and, where the product has a linked
 * smaller product, a smaller-unit count. Adding products or changing the sort order reloads the
 * grid from the database. Before each reload, SaveInputFieldValues snapshots the typed counts into
 * mListProductUnit, and addRowToDataGrid puts them back. The category, sub-category and search
 * controls only hide or show rows, and mLoading stops their handlers while code fills the
 * controls. Complete turns each row into one amount in the product's base unit, saves it,
 * optionally recalculates the balance for an accepted custom recorded time, and marks the schedule
 * complete.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlTypes;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using static BelraBex.Enums;

namespace SharedUtils
{
    public partial class StockTakeRecord : FormTemplate
    {
        /// <summary>
        /// Typed counts keyed by product ID. Each call to SaveInputFieldValues clears and refills
        /// it, so only the latest snapshot is restored. addRowToDataGrid reads it while
        /// loadStockList rebuilds the grid.
        /// </summary>
        private List<TempProductUnit> mListProductUnit = new List<TempProductUnit>();
        /// <summary>
        /// mChangedRecordDate is set true only by the picker handler, after the user accepts its
        /// warning. CompleteButton_Click reads it to decide whether to offer the picker time and
        /// whether to recalculate balances. mLoading makes the combo, search and picker handlers
        /// return while code changes those controls.
        /// </summary>
        private bool mChangedRecordDate = false, mLoading = false;
        /// <summary>
        /// The product whose row is being built. It has meaning only inside the loadStockList loop,
        /// which sets it before each addRowToDataGrid call.
        /// </summary>
        private SdhProduct mProduct;
        /// <summary>
        /// Every database call on this form is scoped to this schedule. The parameterless
        /// constructor leaves it at 0.
        /// </summary>
        private readonly int mScheduleID;
        /// <summary>
        /// Storage area the count belongs to. A value of 0 or less makes the balance helpers return
        /// 0 or false without calling the server.
        /// </summary>
        private int mStorageAreaID;

        /// <summary>
        /// ORDER BY fragments that sort stock-take rows by the name of their category, or of their
        /// sub-category, looked up from the IDs stored on the row.
        /// </summary>
        private string mOrderByCategoryString = "(SELECT Name FROM SdlProductTypes WITH (NOLOCK) WHERE SdlProductTypes.ProductTypeId=SdlStockTake.ProductTypeId),";
        private string mOrderBySubCategoryString = "(SELECT Name FROM SdlSubCategories SC WITH (NOLOCK) WHERE SC.SubCategoryId=SdlStockTake.SubCategoryId),";

        #region Form Controls

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.DataGridView ProductsGridView;
        private System.Windows.Forms.Button CompleteButton;
        private System.Windows.Forms.Button CloseButton;
        private System.Windows.Forms.Button GenerateButton;
        private System.Windows.Forms.Button buttonAddProduct;
        private System.Windows.Forms.ToolTip AddProductButtonToolTip;
        private System.Windows.Forms.RadioButton AllProductsRadioButton;
        private System.Windows.Forms.RadioButton StorageProductsRadioButton;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button RemoveButton;
        private System.Windows.Forms.ToolTip RemoveButtonToolTip;
        private System.Windows.Forms.GroupBox OrderByGroupBox;
        private System.Windows.Forms.RadioButton ProductRadioButton;
        private System.Windows.Forms.RadioButton CatRadioButton;
        private System.Windows.Forms.RadioButton CatSubRadioButton;
        private System.Windows.Forms.DataGridViewTextBoxColumn hdrProduct;
        private System.Windows.Forms.DataGridViewTextBoxColumn hdrProductDescription;
        private System.Windows.Forms.DataGridViewTextBoxColumn hdrBalanceAvailable;
        private System.Windows.Forms.DataGridViewTextBoxColumn hdrMeasurementType;
        private System.Windows.Forms.DataGridViewTextBoxColumn hdrUnits;
        private System.Windows.Forms.DataGridViewTextBoxColumn hdrSmaller;
        private System.Windows.Forms.DataGridViewTextBoxColumn hdrMeasureSmall;
        private System.Windows.Forms.DataGridViewTextBoxColumn hdrUnitsSmall;
        private System.Windows.Forms.GroupBox FilterGroupBox;
        private System.Windows.Forms.ComboBox CategoryComboBox;
        private System.Windows.Forms.Label SearchLabel;
        private System.Windows.Forms.TextBox SearchTextBox;
        private System.Windows.Forms.Label SubCatLabel;
        private System.Windows.Forms.Label CategoryLabel;
        private System.Windows.Forms.ComboBox SubCatComboBox;
        private System.Windows.Forms.DateTimePicker recordedAtDateTimePicker;
        private System.Windows.Forms.Label recordAtLbl;

        /// <summary>
        /// Public so the opener can read it after the form closes. It stays false when no row
        /// reaches SaveStockTakeRecording, for example when every row was removed as empty.
        /// </summary>
        public bool StockTakeSaved { get; set; }

        #endregion

        #region Constructors
        /// <summary>
        /// Order matters here. The picker is set while mLoading is true, so its handler neither
        /// warns nor sets mChangedRecordDate. The grid is loaded before the filter combos are
        /// filled, so loadCategories' "&lt; All &gt;" selection then filters rows that already
        /// exist.
        /// </summary>
        public StockTakeRecord(int pScheduleID, int pStorageAreaID)
        {
            InitializeComponent();
            mScheduleID     = pScheduleID;
            mStorageAreaID  = pStorageAreaID;

            // A user without the date right never sees the picker. Their count is stamped with the
            // time Complete is pressed.
            if (!SdlCache.ActiveUserMayExecute(UserRights.StockTakeCanSelectDate))
            { recordAtLbl.Visible = recordedAtDateTimePicker.Visible = false; }

            mLoading                    = true;
            mChangedRecordDate          = false;
            recordedAtDateTimePicker.Value = DateTime.Now;
            
            mLoading                    = false;
            loadStockList(pScheduleID);
            loadCategories();
        }

        /// <summary>
        /// Without a schedule, no rows are loaded. Only the category filters are filled, and the
        /// schedule and storage area stay 0.
        /// </summary>
        public StockTakeRecord()
        {
            InitializeComponent();
            loadCategories();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Rebuilds the grid from the products on the schedule in the chosen sort order. Typed
        /// quantities are lost unless SaveInputFieldValues ran first. addRowToDataGrid restores
        /// them from mListProductUnit.
        /// </summary>
        private void loadStockList(int pScheduleID)
        {
            // While true, the combo and search changes at the end of this method do not trigger
            // filtering.
            mLoading = true;

            // The category strings end with a comma, so the product name is always appended as the
            // last sort key. Product order alone gives an empty prefix.
            string sqlStr = "SELECT ProductID FROM SdlStockTake WHERE ScheduleID=" + SdlDB.SQLSetIdStr(pScheduleID)
                + " ORDER BY " + (CatRadioButton.Checked ? mOrderByCategoryString : (CatSubRadioButton.Checked ? mOrderByCategoryString + mOrderBySubCategoryString : ""))
                + "(SELECT Name FROM SdlProducts WHERE SdlProducts.ProductID=SdlStockTake.ProductID)";

            // One row per product on the schedule, already in the chosen order. Column 0 is the
            // product ID.
            DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sqlStr));

            // Clearing first keeps ctr equal to the index of the row that addRowToDataGrid
            // appends.
            ProductsGridView.Rows.Clear();

            int ctr = 0;
            foreach (DataRow dr in dt.Rows)
            {
                // addRowToDataGrid reads the product from mProduct, so this field must be set
                // before each call.
                mProduct = SdlCache.GetProduct(SdlDB.SQLGetId(dr[0]));
                addRowToDataGrid(ctr);
                ctr++;
            }
            // These selections change while mLoading is true, so the combo handlers return without
            // filtering.
            if (CategoryComboBox.Items.Count > 0)
                CategoryComboBox.SelectedIndex = 0;
            if (SubCatComboBox.Items.Count > 0)
                SubCatComboBox.SelectedIndex = 0;

            SearchTextBox.Text = string.Empty;
            mLoading = false;
        }

        /// <summary>
        /// Appends one row for mProduct at pIndex. pIndex must be the index of the row just added.
        /// </summary>
        private void addRowToDataGrid(int pIndex)
        {
            this.ProductsGridView.Rows.Add();

            this.ProductsGridView.Rows[pIndex].Cells["hdrProduct"].Value = mProduct.Name;
            this.ProductsGridView.Rows[pIndex].Cells["hdrProductDescription"].Value = mProduct.Description;
            // The product ID lives in the product cell's Tag. Completion, removal, filtering,
            // searching and the snapshot all read it from there.
            this.ProductsGridView.Rows[pIndex].Cells["hdrProduct"].Tag = mProduct.ProductID;
            // The Measure column text comes from the product's measurement type, sales quantity
            // and bulk or small flags. See getMeasurementName.
            this.ProductsGridView.Rows[pIndex].Cells["hdrMeasurementType"].Value = getMeasurementName(mProduct.MeasurementTypeID, mProduct.SalesQuantity, mProduct.IsBulkProduct, mProduct.IsSmallProduct);

            // Bulk products and any liquid or weight product accept decimals. Plain unit products
            // accept whole numbers only. ProductsGridView_DataError picks its message from this
            // type.
            bool isBulkOrIsSmall = (mProduct.IsBulkProduct || mProduct.MeasurementTypeID != 0);
            this.ProductsGridView.Rows[pIndex].Cells["hdrUnits"].ValueType = (isBulkOrIsSmall ? typeof(decimal) : typeof(int));
            // Smaller-unit counts are always whole numbers, whatever the master product's type.
            this.ProductsGridView.Rows[pIndex].Cells[hdrUnitsSmall.Index].ValueType = typeof(int);

            //Fills input fields making use of temporarily saved data.
            try
            {
                // Returning here would also skip the smaller-unit setup below. The list is created
                // at construction and only cleared, so it is not null in this code.
                if (mListProductUnit == null) return;
                // Units and SmallUnits are the strings saved by SaveInputFieldValues. A null
                // string leaves the cell empty, and Convert.ToDecimal in CompleteButton_Click also
                // accepts the string form.
                foreach (TempProductUnit i in mListProductUnit.Where(a => a.ProductID == mProduct.ProductID))
                {
                    this.ProductsGridView.Rows[pIndex].Cells["hdrUnits"].Value = i.Units;
                    this.ProductsGridView.Rows[pIndex].Cells[hdrUnitsSmall.Index].Value = i.SmallUnits;
                    // Only the first saved entry for a product is used.
                    break;
                }
            }
            catch
            {
                // On any failure, both count cells get an empty string instead of null.
                this.ProductsGridView.Rows[pIndex].Cells["hdrUnits"].Value = "";
                this.ProductsGridView.Rows[pIndex].Cells[hdrUnitsSmall.Index].Value = "";
            }

            //Set up smaller unit product details, if there is one
            SdhProduct SmallerProduct = null;
            // A product with no smaller unit gets a grey, read-only smaller-unit cell, so no
            // smaller amount can be entered for it.
            if (mProduct.SmallUnitsProductID > 0)
            { SmallerProduct = SdlCache.GetProduct(mProduct.SmallUnitsProductID); }

            // Null when the product has no smaller-unit ID, or when the cache returns nothing for
            // that ID.
            if (SmallerProduct != null)
            {
                this.ProductsGridView.Rows[pIndex].Cells[hdrSmaller.Index].Value = SmallerProduct.Name;
                this.ProductsGridView.Rows[pIndex].Cells[hdrSmaller.Index].Tag = SmallerProduct.ProductID;
                this.ProductsGridView.Rows[pIndex].Cells[hdrMeasureSmall.Index].Value = getMeasurementName(SmallerProduct.MeasurementTypeID, SmallerProduct.SalesQuantity, SmallerProduct.IsBulkProduct, SmallerProduct.IsSmallProduct);
            }
            else
            {
                // One chained assignment greys the smaller product, measure and count cells
                // together.
                this.ProductsGridView.Rows[pIndex].Cells[hdrSmaller.Index].Style.BackColor = this.ProductsGridView.Rows[pIndex].Cells[hdrMeasureSmall.Index].Style.BackColor = this.ProductsGridView.Rows[pIndex].Cells[hdrUnitsSmall.Index].Style.BackColor = Color.LightGray;
                this.ProductsGridView.Rows[pIndex].Cells[hdrUnitsSmall.Index].ReadOnly = true;
            }
        }

        /// <summary>
        /// Builds the Measure column text. Type 1 is liquid with SalesQuantity in ml. Type 2 is
        /// weight with SalesQuantity in mg. Any other type shows "Units".
        /// </summary>
        private string getMeasurementName(int pMeasurementTypeID, decimal pSalesQty, bool pIsBulk, bool pIsSmall)
        {
            // SalesQuantity is shown as-is for liquid but divided by 1000 for weight, because
            // weights are stored in mg.
            switch (pMeasurementTypeID)
            {
                case 1: //Liquid
                    if (pIsBulk)    //Bulk = litre
                        return "Bulk Volume (litre)";
                    else
                    {
                        // Example: a small liquid with SalesQuantity 330 shows "330 ml". With 12.5
                        // it shows "12.5 ml".
                        if (pIsSmall && pSalesQty > 0) //Measurement is recorded in ml
                            return pSalesQty.ToString("0.##") + " ml";

                        // The first cached volume whose ml amount equals SalesQuantity names the
                        // size. With no match the result is "".
                        foreach (ProductVolume i in SdlCache.ProductVolumes.Where(PV => pSalesQty == PV.AmountInML))
                            return i.Name;
                    }
                    break;
                case 2: //Weight
                    if (pIsBulk)    //Bulk = kg
                        return "Bulk Weight (kg)";
                    else
                    {
                        // Example: 250000 mg shows "250 gram", and 1500 mg shows "1.5 gram".
                        if (pIsSmall && pSalesQty > 0) //Measurement is recorded in gram
                            return (pSalesQty / 1000).ToString("0.##") + " gram";

                        // The first cached weight whose mg amount equals SalesQuantity names the
                        // size.
                        foreach (ProductWeight i in SdlCache.ProductWeights.Where(PW => pSalesQty == PW.AmountInMG))
                            return i.Name;
                    }
                    break;
                default: //0 = AmountUnits
                    return "Units";
            }

            // Reached only for liquid or weight products that are neither bulk nor small and whose
            // quantity matches no cached volume or weight.
            return "";
        }

        /// <summary>
        /// Completes the count. Every row with a quantity is saved as one amount in the product's
        /// base unit at the chosen recorded time. Rows with both quantity cells empty are removed
        /// from the schedule. The schedule is then marked complete and the form closes.
        /// </summary>
        private void CompleteButton_Click(object sender, EventArgs e)
        {
            // The count is stamped with the current time unless the user changed the picker and
            // answers Yes below.
            DateTime recordedDate = DateTime.Now;
            #region Verify date to be used for stock take
            // The flag is true only after the user accepted the picker warning, so No and Cancel
            // are offered only then.
            if (mChangedRecordDate)
            {
                switch (MessageBox.Show("The recorded date/time has been changed.\n\nNOTE:\n"
                                            + "Sales that occurred after that date will not be used to calculate any variances.\n"
                                            + "The date and time can also not be changed again for this stock take once completed.\n\n"
                                            + "Would you like to apply the new recorded date/time to this Stock Take Record ?"
                                        , "Semper", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
                {
                    case DialogResult.Yes:
                        // The picker handler keeps this value between the latest recordable date
                        // and the moment it was set.
                        recordedDate = recordedAtDateTimePicker.Value;
                        break;

                    case DialogResult.No:
                        // No keeps the current time. Clearing the flag also skips the balance
                        // recalculation and the activity entry further down.
                        mChangedRecordDate = false;
                        break;

                    case DialogResult.Cancel:
                        // Cancel leaves the form open with nothing saved.
                        return;
                }
            }

            #endregion

            #region Populate products with empty unit fields
            // A row counts as empty only when both the full-unit and the smaller-unit cells are
            // null. A zero is not empty.
            string emptyRowProducts = "";
            // This first pass only collects names for the warning. Nothing is saved or removed
            // until the user agrees.
            foreach (DataGridViewRow row in ProductsGridView.Rows)
            {
                if (!row.IsNewRow)
                {
                    // The product name for the list comes from the cache, not from the grid cell.
                    SdhProduct p = SdlCache.GetProduct((int)row.Cells["hdrProduct"].Tag);

                    if (row.Cells["hdrUnits"].Value == null || row.Cells["hdrUnits"].Value == DBNull.Value)
                        if (row.Cells[hdrUnitsSmall.Index].Value == null || row.Cells[hdrUnitsSmall.Index].Value == DBNull.Value)
                            emptyRowProducts += "\n" + p.Name;
                }
            }
            #endregion
            #region Notify user of products with empty unit fields
            // Declining here aborts before any row is saved or removed.
            if (!string.IsNullOrEmpty(emptyRowProducts) &&
                MessageBox.Show(this, "The following products will be removed from the stock take due to the number of units " 
                            + "entered being empty :\n" + SdlCache.GetCutOffLongString(emptyRowProducts, "\n", 35) + "\n\nContinue ?", "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) != DialogResult.Yes)
                return;
            #endregion

            // Second pass: each row is either removed from the schedule or saved with a single
            // base-unit amount.
            foreach (DataGridViewRow row in ProductsGridView.Rows)
            {
                if (!row.IsNewRow)
                {
                    // The ID comes from the product cell's Tag, set in addRowToDataGrid.
                    int ID = (int)row.Cells["hdrProduct"].Tag;
                    SdhProduct p = SdlCache.GetProduct(ID);

                    #region Do not use unit fields with no measurement, delete from stock take
                    if (row.Cells["hdrUnits"].Value == null || row.Cells["hdrUnits"].Value == DBNull.Value)
                        if (row.Cells[hdrUnitsSmall.Index].Value == null || row.Cells[hdrUnitsSmall.Index].Value == DBNull.Value)
                        {
                            // An unfilled product is taken off this schedule rather than saved as
                            // a zero count.
                            SdlDB.DBServer.RemoveProductFromStockList(mScheduleID, ID);
                            continue;
                        }
                    #endregion

                    #region Calculate units and base unit multipliers
                    // amount1 is the smaller-unit part and amount2 is the full-unit part, both in
                    // the base unit. A SalesQuantity of 0 or less counts as 1.
                    decimal amount1 = 0, amount2 = 0;
                    SdhProduct smallerProduct;
                    // The smaller product's name cell is filled only when a smaller product was
                    // found at load. Otherwise amount1 stays 0.
                    if (row.Cells[hdrSmaller.Index].Value != null && row.Cells[hdrSmaller.Index].Value != DBNull.Value)
                    {
                        // The smaller product is looked up again from the master's
                        // SmallUnitsProductID, not from the cell Tag.
                        smallerProduct = SdlCache.GetProduct(p.SmallUnitsProductID);
                        if (smallerProduct != null)
                            if (row.Cells[hdrUnitsSmall.Index].Value != null && row.Cells[hdrUnitsSmall.Index].Value != DBNull.Value)
                                amount1 = Convert.ToDecimal(row.Cells[hdrUnitsSmall.Index].Value) * (smallerProduct.SalesQuantity > 0 ? smallerProduct.SalesQuantity : 1);
                    }
                    // Convert.ToDecimal handles an int, a decimal or a restored string value.
                    if (row.Cells["hdrUnits"].Value != null && row.Cells["hdrUnits"].Value != DBNull.Value)
                        amount2 = Convert.ToDecimal(row.Cells["hdrUnits"].Value) * (p.SalesQuantity > 0 ? p.SalesQuantity : 1);

                    // A negative full-unit count is stored as 0.
                    if (amount2 < 0)
                        amount2 = 0;

                    // A bulk product's count is entered in litres or kg. It is scaled to ml
                    // (x1000) or mg (x1000000). Example: a bulk liquid with 2.5 entered becomes
                    // 2.5 * 1 * 1000 = 2500 ml. This scaling runs before amount1 is added, because
                    // amount1 is already in the smaller product's own unit.
                    if (p.IsBulkProduct)
                    {
                        // Measurement type 1 is liquid and type 2 is weight. A bulk product of any
                        // other type keeps its count unscaled.
                        if (p.MeasurementTypeID == 1)
                            amount2 *= 1000;
                        else if (p.MeasurementTypeID == 2)
                            amount2 *= 1000000;
                    }

                    // Example: 2500 ml plus 3 smaller units of SalesQuantity 330 gives 2500 + 990
                    // = 3490.
                    amount2 += amount1;
                    #endregion

                    // StockTakeSaved only reflects the result of the last row saved.
                    StockTakeSaved = SdlDB.DBServer.SaveStockTakeRecording(mScheduleID, ID, SdlCache.ActiveUserID, recordedDate, amount2, mStorageAreaID);

                    // The balance is recalculated only when the user kept a custom recorded time
                    // in the Yes branch above.
                    if (mChangedRecordDate)
                    {
                        // The balance is taken one second before the recorded time, so it is stock
                        // on hand just before the count. This schedule is ignored so it doesn't
                        // count itself.
                        Decimal stockOnHandAtDate = getBalanceAvailableOnDate(p, mStorageAreaID, recordedDate.AddSeconds(-1), mScheduleID);
                        setBalanceAvailableOnDate(p, mStorageAreaID, stockOnHandAtDate);
                    }
                }
            }

            // One activity entry covers the whole count and carries the custom time at second
            // precision.
            if (mChangedRecordDate)
                SdlDB.DBServer.AddActivity("User selected a stock take recorded date of \"" + recordedDate.ToString("dd/MM/yyyy HH:mm:ss") + "\", for stock take #" + mScheduleID.ToString(), BelraBex.Enums.ActivityCategory.StockTake, -1, SdlCache.ActiveUserID);

            // Completion runs even if rows were removed or some saves returned false.
            SdlDB.DBServer.CompleteStockTakeSchedule1(mScheduleID, SdlCache.ActiveUserID, recordedDate);
            // This entry is written after the completion call, whatever the individual save
            // results were.
            SdlDB.DBServer.AddActivity("User completed stock take #" + mScheduleID.ToString(), BelraBex.Enums.ActivityCategory.StockTake, -1, SdlCache.ActiveUserID);
            
            // Closing raises StockTakeRecord_FormClosed, which opens the stock take list when this
            // form was not modal.
            this.Close();
        }

        /// <summary>
        /// Only the full-unit cell is checked. A row with a smaller-unit amount alone fails.
        /// </summary>
        private bool inputCorrect()
        {
            // A null full-unit cell in any row fails the check. An empty string or zero passes.
            bool retValue = true;

            foreach (DataGridViewRow row in ProductsGridView.Rows)
                if (!row.IsNewRow && row.Cells["hdrUnits"].Value == null)
                {
                    retValue = false;
                    break;
                }
            if (!retValue)
                MessageBox.Show("Please make sure all the required fields are completed before submitting stock take !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Stop);

            return retValue;
        }

        private void ProductsGridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            string message;
            // The cell's ValueType set in addRowToDataGrid decides whether the whole-number
            // message is shown.
            message = (ProductsGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].ValueType == typeof(int)) ? "Please ensure that you only\nenter full numbers !" : "Please ensure that you enter a valid amount !";
            MessageBox.Show(this, message, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Stop);
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Produces the stock list report for this schedule and logs an activity entry.
        /// </summary>
        private void GenerateButton_Click(object sender, EventArgs e)
        {
            bool applicationOpenedByUser;
            StockTake.GenerateStockListReport(mScheduleID, false, -1, false, false, out applicationOpenedByUser);
            SdlDB.DBServer.AddActivity("User generated a stock take report for stock take # " + mScheduleID.ToString(), BelraBex.Enums.ActivityCategory.StockTake, -1, SdlCache.ActiveUserID);
        }

        private void buttonAddProduct_Click(object sender, EventArgs e)
        {
            // Passing this lets the rights check use the form as its owner. A user without the
            // right gets no picker.
            if (!SdlCache.ActiveUserMayExecute(UserRights.StockTakeRecordingAddProducts, this)) return;

            // IDs the product picker must not offer.
            List<int> pExcludedIDs = new List<int>();

            //List for storage specific products
            if (StorageProductsRadioButton.Checked)
            {
                // Negated membership test reused for each of the product's five category columns.
                // ISNULL maps a missing category to 0.
                string sqlStr = "NOT IN (SELECT CategoryID FROM SxCategoryStorageArea S WHERE S.StorageAreaID=" + SdlDB.SQLSetIdParm(mStorageAreaID) + ")";
                // In storage-area mode, the picker hides products already on the schedule and
                // products none of whose categories belong to this storage area.
                string sqlStr2 = "SELECT ProductID FROM SdlProducts WHERE (ProductID IN (SELECT ProductID FROM SdlStockTake WHERE ScheduleID=" + SdlDB.SQLSetIdParm(mScheduleID) + ")) "
                    + "OR ((ProductTypeID " + sqlStr + ") AND (ISNULL(CategoryID2,0) " + sqlStr + ") AND (ISNULL(CategoryID3,0) " + sqlStr + ") AND (ISNULL(CategoryID4,0) " + sqlStr + ") AND (ISNULL(CategoryID5,0) " + sqlStr + "))";

                // Column 0 of each result row is a product ID. The result replaces the empty list.
                pExcludedIDs = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sqlStr2)).Rows.Cast<DataRow>().Select(D => SdlDB.SQLGetId(D[0])).ToList();
            }

            //List all products which will appear when form opens
            foreach (DataGridViewRow rowView in ProductsGridView.Rows)
                pExcludedIDs.Add((int)rowView.Cells["hdrProduct"].Tag);
            
            // The storage-area mode is passed inverted as the fourth argument, along with the
            // storage area ID.
            FennolioProductSelect SPfrm = new FennolioProductSelect(pExcludedIDs, false, true, !StorageProductsRadioButton.Checked, mStorageAreaID);
            SPfrm.ShowDialog(this);

            // A null selection leaves the schedule and grid as they are. An empty list still
            // reloads the grid.
            if (SPfrm.SelectedIDs != null)
            {
                if (SPfrm.SelectedIDs.Count > 0)
                    foreach (int i in SPfrm.SelectedIDs)
                        SdlDB.DBServer.AddProductToStockList(mScheduleID, SdlCache.ActiveUserID, i);

                // Typed quantities are saved before the reload and restored by addRowToDataGrid.
                SaveInputFieldValues();
                // The wait cursor covers only the reload. The products are added to the schedule
                // before it.
                Cursor.Current = Cursors.WaitCursor;
                loadStockList(mScheduleID);
                Cursor.Current = Cursors.Default;
            }
        }

        private void RemoveButton_Click(object sender, EventArgs e)
        {
            // With nothing selected, nothing happens, and the rights check is skipped.
            if (ProductsGridView.SelectedRows.Count == 0)
                return;

            // Passing this lets the rights check use the form as its owner.
            if (!SdlCache.ActiveUserMayExecute(UserRights.StockTakeRecordingRemoveProducts, this)) return;

            string errorStr = "";
            foreach (DataGridViewRow viewRow in ProductsGridView.SelectedRows)
                if (viewRow.Cells != null && viewRow.Cells.Count > 0 && viewRow.Cells[0].Tag != null)
                {
                    // Cells[0] is the product column, whose Tag holds the product ID.
                    int productID = (int)viewRow.Cells[0].Tag;

                    if (productID > 0)
                    {
                        // The grid row is removed whether or not the database removal succeeded.
                        // Names that failed are listed afterwards.
                        if (!SdlDB.DBServer.RemoveProductFromStockList(mScheduleID, productID))
                            errorStr += "\n" + SdlCache.GetProductName(productID);
                        ProductsGridView.Rows.Remove(viewRow);
                    }
                }
            
            if (!string.IsNullOrEmpty(errorStr))
                MessageBox.Show(this, "The following products where not removed:\n" + errorStr, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Stop);
        }

        /// <summary>
        /// Rejects a smaller-unit amount that reaches one full master unit. The cell is cleared and
        /// the user is warned. Clearing the cell raises this event again, but a null converts to 0
        /// and passes.
        /// </summary>
        private void ProductsGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Only edits in the smaller-unit count column are checked.
            if (e.ColumnIndex != hdrUnitsSmall.Index) 
                return;

            decimal value = 0;
            string msg = "Please enter a smaller unit amount that is not greater than the master product's measurement !";

            try
            {
                // A null cell converts to 0, which always passes the checks below.
                value = Convert.ToDecimal(ProductsGridView.Rows[e.RowIndex].Cells[hdrUnitsSmall.Index].Value);
                // For a row without a smaller product, this Tag is null, the cast throws, and the
                // empty catch ends the check.
                var Smallerproduct = SdlCache.GetProduct((int)ProductsGridView.Rows[e.RowIndex].Cells[hdrSmaller.Index].Tag);
                var Masterproduct = SdlCache.GetProduct((int)ProductsGridView.Rows[e.RowIndex].Cells[hdrProduct.Index].Tag);

                if (Masterproduct != null && Smallerproduct != null)
                {
                    if (Masterproduct.IsBulkProduct)
                    {
                        // A bulk master of any other type is not limited.
                        switch (Masterproduct.MeasurementTypeID)
                        {
                            case 1:
                                // A bulk liquid master is counted in litres, so the smaller part
                                // must stay under 1000 ml. Example: 4 x 330 ml = 1320 is rejected.
                                if ((value * Smallerproduct.SalesQuantity) >= 1000)
                                {
                                    ProductsGridView.Rows[e.RowIndex].Cells[hdrUnitsSmall.Index].Value = null;
                                    MessageBox.Show(this, msg, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                                }
                                break;
                            case 2:
                                // A bulk weight master is counted in kg, so the smaller part must
                                // stay under 1000000 mg.
                                if ((value * Smallerproduct.SalesQuantity) >= 1000000)
                                {
                                    ProductsGridView.Rows[e.RowIndex].Cells[hdrUnitsSmall.Index].Value = null;
                                    MessageBox.Show(this, msg, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                                }
                                break;
                        }
                    }
                    else if ((value * Smallerproduct.SalesQuantity) >= Masterproduct.SalesQuantity)
                    {
                        ProductsGridView.Rows[e.RowIndex].Cells[hdrUnitsSmall.Index].Value = null;
                        MessageBox.Show(this, msg, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Only the three sort buttons are wired to this handler. The two display-mode buttons only
        /// affect the Add Products picker.
        /// </summary>
        private void RadioButtonsChecked(object sender, EventArgs e)
        {
            // Switching radio buttons raises this for the button that was unchecked too. Only the
            // newly checked one reloads.
            if (!(sender as RadioButton).Checked) return;

            // The snapshot must be taken before the reload, which clears every grid row.
            SaveInputFieldValues();
            Cursor.Current = Cursors.WaitCursor;
            loadStockList(mScheduleID);
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Snapshots every row's typed quantities as strings so a reload can put them back. A row
        /// whose product Tag isn't an int is skipped.
        /// </summary>
        private void SaveInputFieldValues()
        {
            // Clearing first means products no longer in the grid are not restored later.
            mListProductUnit.Clear();
            foreach (DataGridViewRow row in ProductsGridView.Rows)
                try
                {
                    // A Tag that is null or not an int makes the cast throw, and the empty catch
                    // skips that row.
                    TempProductUnit tpu = new TempProductUnit()
                    {
                        ProductID = (int)row.Cells["hdrProduct"].Tag,
                        Units = row.Cells["hdrUnits"].Value == null ? null : row.Cells["hdrUnits"].Value.ToString(),
                        SmallUnits = row.Cells[hdrUnitsSmall.Index].Value == null ? null : row.Cells[hdrUnitsSmall.Index].Value.ToString()
                    };

                    mListProductUnit.Add(tpu);
                }
                catch { }
        }
        #endregion

        #region Product filtering and searching
        /// <summary>
        /// Changing the category rebuilds the sub-category list first, which resets the
        /// sub-category filter to "&lt; All &gt;".
        /// </summary>
        private void CategoryComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // mLoading suppresses filtering while the grid or controls are being filled in code.
            if (mLoading) return;

            loadSubCategories();
            filterByCategory();
        }
        /// <summary>
        /// Sub-category changes filter straight away, keeping the current category.
        /// </summary>
        private void SubCatComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (mLoading) return;

            filterByCategory();
        }

        /// <summary>
        /// Every keystroke re-runs the search over all rows.
        /// </summary>
        private void SearchTextBox_TextChanged(object sender, EventArgs e)
        {
            if (mLoading) return;

            // Any search text filters by name or description. Clearing it re-applies only the
            // category filter.
            if (SearchTextBox.Text.Length > 0)
                searchProduct(SearchTextBox.Text.Trim());
            else
            {
                // The combo casts in checkProduct need a selection in both combos.
                if (SubCatComboBox.SelectedItem == null || CategoryComboBox.SelectedItem == null)
                    return;

                ProductsGridView.SuspendLayout();
                foreach (DataGridViewRow row in ProductsGridView.Rows)
                    checkProduct(row);
                ProductsGridView.ResumeLayout();
            }
        }

        /// <summary>
        /// Fills the category filter with "&lt; All &gt;" (ID -1) first, then the active categories
        /// with ID 1000 or more, sorted by name.
        /// </summary>
        private void loadCategories()
        {
            // Categories are collected and sorted apart from the combo, so "< All >" stays first.
            List<SdlCache.ComboStruct> allCats = new List<SdlCache.ComboStruct>();
            SdlCache.ComboStruct combo = new SdlCache.ComboStruct();

            CategoryComboBox.BeginUpdate();
            CategoryComboBox.Items.Clear();
            combo = new SdlCache.ComboStruct();
            combo.mDesc = "< All >";
            combo.mID = -1;
            CategoryComboBox.Items.Add(combo);
            // Selected before the real categories are added, so the filter starts at all
            // categories.
            CategoryComboBox.SelectedItem = combo;

            foreach (SdhProductType pt in SdlCache.ProductTypes)
            { 
                if (pt.IsActive && pt.ProductTypeType == BelraBex.Enums.ProductTypeTypes.Category && pt.ProductTypeID >= 1000)
                {
                    combo = new SdlCache.ComboStruct();
                    combo.mDesc = pt.Name;
                    combo.mID = pt.ProductTypeID;
                    allCats.Add(combo);
                }
            }
            // CompareTo sorts by the current culture's string order.
            allCats.Sort((x,y) => x.mDesc.CompareTo(y.mDesc));
            foreach (SdlCache.ComboStruct s in allCats)
                CategoryComboBox.Items.Add(s);
            CategoryComboBox.EndUpdate();

            // Fills the sub-category combo for the category just selected.
            loadSubCategories();
        }

        /// <summary>
        /// Fills the sub-category filter with "&lt; All &gt;" (ID -1) first, then the active
        /// sub-categories of the chosen category, sorted by name.
        /// </summary>
        private void loadSubCategories()
        {
            // "< All >" also carries ID -1, so choosing it lists only the "< All >" sub-category
            // entry.
            int catID = CategoryComboBox.SelectedItem == null ? -1 : ((SdlCache.ComboStruct)CategoryComboBox.SelectedItem).mID;
            List<SdlCache.ComboStruct> allSubs = new List<SdlCache.ComboStruct>();
            SdlCache.ComboStruct combo = new SdlCache.ComboStruct();

            SubCatComboBox.BeginUpdate();
            SubCatComboBox.Items.Clear();
            combo.mDesc = "< All >";
            combo.mID = -1;
            SubCatComboBox.Items.Add(combo);
            SubCatComboBox.SelectedItem = combo;

            foreach (SubCategory sc in SdlCache.SubCategories)
            {
                // Only sub-categories whose ProductTypeID equals the chosen category's ID are
                // listed.
                if (sc.IsActive && sc.ProductTypeID == catID)
                {
                    combo = new SdlCache.ComboStruct();
                    combo.mDesc = sc.Name;
                    combo.mID = sc.SubCategoryID;
                    allSubs.Add(combo);
                }
            }
            allSubs.Sort((x, y) => x.mDesc.CompareTo(y.mDesc));
            foreach (SdlCache.ComboStruct s in allSubs)
                SubCatComboBox.Items.Add(s);
            SubCatComboBox.EndUpdate();
        }

        /// <summary>
        /// Shows the row when its product is in the chosen category and sub-category (ID -1 for
        /// all), and hides it otherwise.
        /// </summary>
        private void checkProduct(DataGridViewRow pRow)
        {
            // Callers check both selections for null before reaching these casts. An ID of 0 or
            // less means all.
            int catID = ((SdlCache.ComboStruct)CategoryComboBox.SelectedItem).mID;
            int subCatID = ((SdlCache.ComboStruct)SubCatComboBox.SelectedItem).mID;
            // A product missing from the cache hides its row.
            SdhProduct product = SdlCache.GetProduct((int)pRow.Cells["hdrProduct"].Tag);
            pRow.Visible = product != null
                && (catID <= 0 || product.ProductTypeID == catID)
                && (subCatID <= 0 || product.SubCategoryID == subCatID);
        }

        /// <summary>
        /// Case-insensitive match on name or description. A matching row is still subject to
        /// checkProduct. A non-matching row is hidden.
        /// </summary>
        private void searchProduct(string pSearchStr)
        {
            if (SubCatComboBox.SelectedItem == null || CategoryComboBox.SelectedItem == null)
                return;

            ProductsGridView.SuspendLayout();
            // Both sides are upper-cased, so "cola" matches "Diet Cola".
            pSearchStr = pSearchStr.Trim().ToUpper();
            string prodName = string.Empty;
            string prodDesc = string.Empty;
            foreach (DataGridViewRow row in ProductsGridView.Rows)
            {
                // Both the name and description cells are converted to text before matching.
                prodName = (row.Cells["hdrProduct"].Value).ToString().ToUpper();
                prodDesc = (row.Cells["hdrProductDescription"].Value).ToString().ToUpper();
                if (prodName.Contains(pSearchStr) || prodDesc.Contains(pSearchStr))
                    checkProduct(row);
                else
                    row.Visible = false;
            }
            ProductsGridView.ResumeLayout();
        }

        private void filterByCategory()
        {
            // Filtering needs a selection in both combos. Until then rows keep their visibility.
            if (SubCatComboBox.SelectedItem == null || CategoryComboBox.SelectedItem == null)
                return;

            // Clearing the search runs SearchTextBox_TextChanged, which re-applies checkProduct to
            // every row.
            SearchTextBox.Text = string.Empty;

            ProductsGridView.SuspendLayout();
            foreach (DataGridViewRow row in ProductsGridView.Rows)
                checkProduct(row);
            ProductsGridView.ResumeLayout();
        }
        #endregion

        /// <summary>
        /// Keeps the chosen recorded time between the latest other stock take or stock close and
        /// now.
        /// </summary>
        private void recordedAtDateTimePicker_ValueChanged(object sender, EventArgs e)
        {
            // A hidden picker means the user lacks the right to change the date, so its changes
            // are ignored.
            if (mLoading || !recordedAtDateTimePicker.Visible) return;

            // The right is checked again, so a user without it never gets mChangedRecordDate set.
            if (!SdlCache.ActiveUserMayExecute(UserRights.StockTakeCanSelectDate))
            {
                mChangedRecordDate = false;
                return;
            }

            // Set while the value is corrected in code, so those assignments don't re-enter this
            // handler.
            mLoading = true;

            // The latest other stock take or stock close, read from the database on every accepted
            // change.
            DateTime latestRecordableDate = getLatestRecordableDate();

            // The recorded time may not be earlier than the latest other stock take or stock
            // close.
            if (recordedAtDateTimePicker.Value < latestRecordableDate)
            {
                // This assignment raises ValueChanged again, but mLoading makes that call return
                // at once.
                recordedAtDateTimePicker.Value = latestRecordableDate;
                MessageBox.Show("The date/time may not be before the last stock close or before the last stock take. \n"
                                    + "Cannot be before: " + latestRecordableDate.ToString("dd/MM/yyyy HH:mm:ss"),
                                "Semper", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                mLoading = false;
                return;
            }

            // A time in the future is reset to now.
            if (recordedAtDateTimePicker.Value > DateTime.Now)
            {
                recordedAtDateTimePicker.Value = DateTime.Now;
                MessageBox.Show("The date/time may not be in the future.",
                                "Semper", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                mLoading = false;
                return;
            }

            // The warning is shown only on the first change. Declining resets the picker to now
            // and leaves mChangedRecordDate false.
            if (!mChangedRecordDate)
            {
                if (MessageBox.Show("If the date/time is changed, sales that occurred after that date will not be used to calculate any variances.\n"
                                    + "The date and time can also not be changed again for this stock take once completed.\n\n"
                                    + "Continue ?",
                                    "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                {
                    recordedAtDateTimePicker.Value = DateTime.Now;
                    mLoading = false;
                    return;
                }
            }

            // Later changes skip the warning because the flag is already set, but they still get
            // the range checks.
            mChangedRecordDate = true;

            mLoading = false;
        }

        /// <summary>
        /// Latest stock-taken or close time, ignoring this schedule. SqlDateTime.MinValue is the
        /// result when no row is returned.
        /// </summary>
        private DateTime getLatestRecordableDate()
        {
            // The default result when no row is read.
            DateTime latestDate = SqlDateTime.MinValue.Value;

            // MAX over the other schedules' stock-taken times and every stock close date.
            string q = "SELECT MAX(Date) AS LatestDate FROM ( "
                        + "SELECT StockTakenDateTime AS Date FROM SdlStockSchedule WHERE ScheduleID!=" + mScheduleID.ToString() + " "
                        + "UNION ALL "
                        + " SELECT CloseDate AS Date FROM SdClosingStockList "
                        + ") AS Dates";

            // Only the first result row is read. MAX returns a single row.
            foreach (DataRow dr in JalvaVel.SdlDB.GetDataSetTable(JalvaVel.SdlDB.DBServer.GetDataSet1(q)).Rows)
            {
                latestDate = SdlDB.SQLGetDateTime(dr[0]);
                break;
            }

            return latestDate;
        }

        /// <summary>
        /// Stock on hand for one product in one storage area at a given time. The server call
        /// leaves out the schedule passed as pIgnoreScheduleID.
        /// </summary>
        private decimal getBalanceAvailableOnDate(SdhProduct pProduct, int pStorageAreaID, DateTime pForDate, int pIgnoreScheduleID)
        {
            // With no storage area or no usable date, the balance is 0 and the server is not
            // asked.
            if (pStorageAreaID <= 0 || pForDate <= SqlDateTime.MinValue.Value)
                return 0;

            return SdlDB.DBServer.GetStockOnHandForProductForDate(pProduct.ProductID, pStorageAreaID, pForDate, pIgnoreScheduleID);
        }
        /// <summary>
        /// Writes the recalculated balance onto this schedule's stock-take row for the product and
        /// storage area. Returns true when at least one row was updated.
        /// </summary>
        private bool setBalanceAvailableOnDate(SdhProduct pProduct, int pStorageAreaID, Decimal pStockOnHandAtDate)
        {
            if (pStorageAreaID <= 0)
                return false;

            // The invariant culture keeps a '.' decimal separator in the SQL text whatever the
            // user's locale.
            string query = "UPDATE SdlStockTake SET BalanceAvailable=" + pStockOnHandAtDate.ToString(CultureInfo.InvariantCulture) + " "
                            + "WHERE ScheduleID=" + mScheduleID.ToString() + " AND StorageAreaID=" + pStorageAreaID.ToString() + " AND ProductID=" + pProduct.ProductID.ToString();
            // SetDataSet1's result is compared with 0 to decide success.
            return (SdlDB.DBServer.SetDataSet1(query) > 0);
        }

        /// <summary>
        /// Runs on every close, including after Complete and Close.
        /// </summary>
        private void StockTakeRecord_FormClosed(object sender, FormClosedEventArgs e)
        {
            // When shown modelessly, closing this form opens the stock take list as a dialog.
            if (!this.Modal)
            {
                // The form is hidden before the list opens, because ShowDialog blocks until the
                // list is closed.
                this.Hide();
                StockTake SPfrm = new StockTake();
                SPfrm.ShowDialog();
            }
        }

        /// <summary>
        /// One row's typed quantities, kept as text across grid reloads.
        /// </summary>
        private struct TempProductUnit
        {
            /// <summary>
            /// ProductID matches the product cell Tag. Units and SmallUnits are the cell values as
            /// text, or null for empty cells.
            /// </summary>
            public int ProductID;
            public string Units;
            public string SmallUnits;
        }

        #region Designer Changed Code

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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			this.ProductsGridView = new System.Windows.Forms.DataGridView();
			this.hdrProduct = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.hdrProductDescription = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.hdrBalanceAvailable = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.hdrMeasurementType = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.hdrUnits = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.hdrSmaller = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.hdrMeasureSmall = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.hdrUnitsSmall = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.CompleteButton = new System.Windows.Forms.Button();
			this.CloseButton = new System.Windows.Forms.Button();
			this.GenerateButton = new System.Windows.Forms.Button();
			this.buttonAddProduct = new System.Windows.Forms.Button();
			this.AddProductButtonToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.RemoveButton = new System.Windows.Forms.Button();
			this.AllProductsRadioButton = new System.Windows.Forms.RadioButton();
			this.StorageProductsRadioButton = new System.Windows.Forms.RadioButton();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.RemoveButtonToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.OrderByGroupBox = new System.Windows.Forms.GroupBox();
			this.ProductRadioButton = new System.Windows.Forms.RadioButton();
			this.CatRadioButton = new System.Windows.Forms.RadioButton();
			this.CatSubRadioButton = new System.Windows.Forms.RadioButton();
			this.FilterGroupBox = new System.Windows.Forms.GroupBox();
			this.CategoryComboBox = new System.Windows.Forms.ComboBox();
			this.SearchLabel = new System.Windows.Forms.Label();
			this.SearchTextBox = new System.Windows.Forms.TextBox();
			this.SubCatLabel = new System.Windows.Forms.Label();
			this.CategoryLabel = new System.Windows.Forms.Label();
			this.SubCatComboBox = new System.Windows.Forms.ComboBox();
			this.recordedAtDateTimePicker = new System.Windows.Forms.DateTimePicker();
			this.recordAtLbl = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.ProductsGridView)).BeginInit();
			this.groupBox1.SuspendLayout();
			this.OrderByGroupBox.SuspendLayout();
			this.FilterGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// ProductsGridView
			// 
			this.ProductsGridView.AllowUserToAddRows = false;
			this.ProductsGridView.AllowUserToDeleteRows = false;
			this.ProductsGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.ProductsGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.hdrProduct,
            this.hdrProductDescription,
            this.hdrBalanceAvailable,
            this.hdrMeasurementType,
            this.hdrUnits,
            this.hdrSmaller,
            this.hdrMeasureSmall,
            this.hdrUnitsSmall});
			this.ProductsGridView.Location = new System.Drawing.Point(11, 12);
			this.ProductsGridView.Name = "ProductsGridView";
			this.ProductsGridView.Size = new System.Drawing.Size(816, 514);
			this.ProductsGridView.TabIndex = 0;
			this.ProductsGridView.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.ProductsGridView_CellValueChanged);
			this.ProductsGridView.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.ProductsGridView_DataError);
			// 
			// hdrProduct
			// 
			this.hdrProduct.Frozen = true;
			this.hdrProduct.HeaderText = "Product";
			this.hdrProduct.Name = "hdrProduct";
			this.hdrProduct.ReadOnly = true;
			this.hdrProduct.Width = 140;
			// 
			// hdrProductDescription
			// 
			this.hdrProductDescription.HeaderText = "Product Desciption";
			this.hdrProductDescription.Name = "hdrProductDescription";
			this.hdrProductDescription.Width = 140;
			// 
			// hdrBalanceAvailable
			// 
			dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			this.hdrBalanceAvailable.DefaultCellStyle = dataGridViewCellStyle1;
			this.hdrBalanceAvailable.HeaderText = "Balance Available";
			this.hdrBalanceAvailable.Name = "hdrBalanceAvailable";
			this.hdrBalanceAvailable.ReadOnly = true;
			this.hdrBalanceAvailable.Visible = false;
			this.hdrBalanceAvailable.Width = 150;
			// 
			// hdrMeasurementType
			// 
			this.hdrMeasurementType.HeaderText = "Measure";
			this.hdrMeasurementType.Name = "hdrMeasurementType";
			this.hdrMeasurementType.ReadOnly = true;
			// 
			// hdrUnits
			// 
			this.hdrUnits.FillWeight = 80F;
			this.hdrUnits.HeaderText = "# Units";
			this.hdrUnits.Name = "hdrUnits";
			this.hdrUnits.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this.hdrUnits.Width = 80;
			// 
			// hdrSmaller
			// 
			this.hdrSmaller.HeaderText = "Smaller";
			this.hdrSmaller.Name = "hdrSmaller";
			this.hdrSmaller.ReadOnly = true;
			this.hdrSmaller.Width = 140;
			// 
			// hdrMeasureSmall
			// 
			this.hdrMeasureSmall.FillWeight = 90F;
			this.hdrMeasureSmall.HeaderText = "Measure";
			this.hdrMeasureSmall.Name = "hdrMeasureSmall";
			this.hdrMeasureSmall.ReadOnly = true;
			this.hdrMeasureSmall.Width = 90;
			// 
			// hdrUnitsSmall
			// 
			this.hdrUnitsSmall.FillWeight = 80F;
			this.hdrUnitsSmall.HeaderText = "# Units";
			this.hdrUnitsSmall.Name = "hdrUnitsSmall";
			this.hdrUnitsSmall.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this.hdrUnitsSmall.Width = 80;
			// 
			// CompleteButton
			// 
			this.CompleteButton.Location = new System.Drawing.Point(747, 575);
			this.CompleteButton.Name = "CompleteButton";
			this.CompleteButton.Size = new System.Drawing.Size(80, 25);
			this.CompleteButton.TabIndex = 1;
			this.CompleteButton.Text = "Complete";
			this.CompleteButton.UseVisualStyleBackColor = true;
			this.CompleteButton.Click += new System.EventHandler(this.CompleteButton_Click);
			// 
			// CloseButton
			// 
			this.CloseButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.CloseButton.Location = new System.Drawing.Point(747, 606);
			this.CloseButton.Name = "CloseButton";
			this.CloseButton.Size = new System.Drawing.Size(80, 25);
			this.CloseButton.TabIndex = 3;
			this.CloseButton.Text = "Close";
			this.CloseButton.UseVisualStyleBackColor = true;
			this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
			// 
			// GenerateButton
			// 
			this.GenerateButton.Location = new System.Drawing.Point(641, 606);
			this.GenerateButton.Name = "GenerateButton";
			this.GenerateButton.Size = new System.Drawing.Size(100, 25);
			this.GenerateButton.TabIndex = 4;
			this.GenerateButton.Text = "Generate Report";
			this.GenerateButton.UseVisualStyleBackColor = true;
			this.GenerateButton.Click += new System.EventHandler(this.GenerateButton_Click);
			// 
			// buttonAddProduct
			// 
			this.buttonAddProduct.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.buttonAddProduct.Location = new System.Drawing.Point(4, 70);
			this.buttonAddProduct.Margin = new System.Windows.Forms.Padding(0);
			this.buttonAddProduct.Name = "buttonAddProduct";
			this.buttonAddProduct.Size = new System.Drawing.Size(84, 25);
			this.buttonAddProduct.TabIndex = 5;
			this.buttonAddProduct.Text = "Add Products";
			this.AddProductButtonToolTip.SetToolTip(this.buttonAddProduct, "Use this button to add products which\r\nare present in the Storage Area but not\r\n" +
        "included in the stock list.");
			this.buttonAddProduct.UseVisualStyleBackColor = true;
			this.buttonAddProduct.Click += new System.EventHandler(this.buttonAddProduct_Click);
			// 
			// AddProductButtonToolTip
			// 
			this.AddProductButtonToolTip.AutomaticDelay = 100;
			this.AddProductButtonToolTip.AutoPopDelay = 10000;
			this.AddProductButtonToolTip.InitialDelay = 100;
			this.AddProductButtonToolTip.ReshowDelay = 20;
			this.AddProductButtonToolTip.ToolTipTitle = "Add Products";
			// 
			// RemoveButton
			// 
			this.RemoveButton.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.RemoveButton.Location = new System.Drawing.Point(88, 70);
			this.RemoveButton.Margin = new System.Windows.Forms.Padding(0);
			this.RemoveButton.Name = "RemoveButton";
			this.RemoveButton.Size = new System.Drawing.Size(107, 25);
			this.RemoveButton.TabIndex = 8;
			this.RemoveButton.Text = "Remove Products";
			this.RemoveButtonToolTip.SetToolTip(this.RemoveButton, "Use this button to remove products that are in the products list.");
			this.RemoveButton.UseVisualStyleBackColor = true;
			this.RemoveButton.Click += new System.EventHandler(this.RemoveButton_Click);
			// 
			// AllProductsRadioButton
			// 
			this.AllProductsRadioButton.AutoSize = true;
			this.AllProductsRadioButton.Checked = true;
			this.AllProductsRadioButton.Location = new System.Drawing.Point(8, 17);
			this.AllProductsRadioButton.Name = "AllProductsRadioButton";
			this.AllProductsRadioButton.Size = new System.Drawing.Size(80, 17);
			this.AllProductsRadioButton.TabIndex = 6;
			this.AllProductsRadioButton.TabStop = true;
			this.AllProductsRadioButton.Text = "All products";
			this.AllProductsRadioButton.UseVisualStyleBackColor = true;
			// 
			// StorageProductsRadioButton
			// 
			this.StorageProductsRadioButton.AutoSize = true;
			this.StorageProductsRadioButton.Location = new System.Drawing.Point(8, 43);
			this.StorageProductsRadioButton.Name = "StorageProductsRadioButton";
			this.StorageProductsRadioButton.Size = new System.Drawing.Size(158, 17);
			this.StorageProductsRadioButton.TabIndex = 7;
			this.StorageProductsRadioButton.Text = "This storage area\'s products";
			this.StorageProductsRadioButton.UseVisualStyleBackColor = true;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.RemoveButton);
			this.groupBox1.Controls.Add(this.StorageProductsRadioButton);
			this.groupBox1.Controls.Add(this.buttonAddProduct);
			this.groupBox1.Controls.Add(this.AllProductsRadioButton);
			this.groupBox1.Location = new System.Drawing.Point(11, 532);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(203, 103);
			this.groupBox1.TabIndex = 8;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Display Products";
			// 
			// RemoveButtonToolTip
			// 
			this.RemoveButtonToolTip.AutomaticDelay = 100;
			this.RemoveButtonToolTip.AutoPopDelay = 10000;
			this.RemoveButtonToolTip.InitialDelay = 100;
			this.RemoveButtonToolTip.ReshowDelay = 20;
			this.RemoveButtonToolTip.ToolTipTitle = "Remove Products";
			// 
			// OrderByGroupBox
			// 
			this.OrderByGroupBox.Controls.Add(this.ProductRadioButton);
			this.OrderByGroupBox.Controls.Add(this.CatRadioButton);
			this.OrderByGroupBox.Controls.Add(this.CatSubRadioButton);
			this.OrderByGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.OrderByGroupBox.Location = new System.Drawing.Point(220, 532);
			this.OrderByGroupBox.Name = "OrderByGroupBox";
			this.OrderByGroupBox.Size = new System.Drawing.Size(163, 103);
			this.OrderByGroupBox.TabIndex = 53;
			this.OrderByGroupBox.TabStop = false;
			this.OrderByGroupBox.Text = "Sort By";
			// 
			// ProductRadioButton
			// 
			this.ProductRadioButton.AutoSize = true;
			this.ProductRadioButton.Checked = true;
			this.ProductRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.ProductRadioButton.Location = new System.Drawing.Point(6, 19);
			this.ProductRadioButton.Name = "ProductRadioButton";
			this.ProductRadioButton.Size = new System.Drawing.Size(62, 17);
			this.ProductRadioButton.TabIndex = 1;
			this.ProductRadioButton.TabStop = true;
			this.ProductRadioButton.Text = "Product";
			this.ProductRadioButton.UseVisualStyleBackColor = true;
			this.ProductRadioButton.CheckedChanged += new System.EventHandler(this.RadioButtonsChecked);
			// 
			// CatRadioButton
			// 
			this.CatRadioButton.AutoSize = true;
			this.CatRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.CatRadioButton.Location = new System.Drawing.Point(6, 47);
			this.CatRadioButton.Name = "CatRadioButton";
			this.CatRadioButton.Size = new System.Drawing.Size(67, 17);
			this.CatRadioButton.TabIndex = 0;
			this.CatRadioButton.Text = "Category";
			this.CatRadioButton.UseVisualStyleBackColor = true;
			this.CatRadioButton.CheckedChanged += new System.EventHandler(this.RadioButtonsChecked);
			// 
			// CatSubRadioButton
			// 
			this.CatSubRadioButton.AutoSize = true;
			this.CatSubRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.CatSubRadioButton.Location = new System.Drawing.Point(6, 74);
			this.CatSubRadioButton.Name = "CatSubRadioButton";
			this.CatSubRadioButton.Size = new System.Drawing.Size(143, 17);
			this.CatSubRadioButton.TabIndex = 2;
			this.CatSubRadioButton.Text = "Category && Sub Category";
			this.CatSubRadioButton.UseVisualStyleBackColor = true;
			this.CatSubRadioButton.CheckedChanged += new System.EventHandler(this.RadioButtonsChecked);
			// 
			// FilterGroupBox
			// 
			this.FilterGroupBox.Controls.Add(this.CategoryComboBox);
			this.FilterGroupBox.Controls.Add(this.SearchLabel);
			this.FilterGroupBox.Controls.Add(this.SearchTextBox);
			this.FilterGroupBox.Controls.Add(this.SubCatLabel);
			this.FilterGroupBox.Controls.Add(this.CategoryLabel);
			this.FilterGroupBox.Controls.Add(this.SubCatComboBox);
			this.FilterGroupBox.Location = new System.Drawing.Point(389, 532);
			this.FilterGroupBox.Name = "FilterGroupBox";
			this.FilterGroupBox.Size = new System.Drawing.Size(235, 103);
			this.FilterGroupBox.TabIndex = 54;
			this.FilterGroupBox.TabStop = false;
			this.FilterGroupBox.Text = "Filter";
			// 
			// CategoryComboBox
			// 
			this.CategoryComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.CategoryComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CategoryComboBox.FormattingEnabled = true;
			this.CategoryComboBox.Location = new System.Drawing.Point(89, 19);
			this.CategoryComboBox.Name = "CategoryComboBox";
			this.CategoryComboBox.Size = new System.Drawing.Size(134, 21);
			this.CategoryComboBox.TabIndex = 34;
			this.CategoryComboBox.SelectedIndexChanged += new System.EventHandler(this.CategoryComboBox_SelectedIndexChanged);
			// 
			// SearchLabel
			// 
			this.SearchLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.SearchLabel.AutoSize = true;
			this.SearchLabel.Location = new System.Drawing.Point(36, 80);
			this.SearchLabel.Name = "SearchLabel";
			this.SearchLabel.Size = new System.Drawing.Size(47, 13);
			this.SearchLabel.TabIndex = 32;
			this.SearchLabel.Text = "Search :";
			// 
			// SearchTextBox
			// 
			this.SearchTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.SearchTextBox.Location = new System.Drawing.Point(89, 77);
			this.SearchTextBox.Name = "SearchTextBox";
			this.SearchTextBox.Size = new System.Drawing.Size(134, 20);
			this.SearchTextBox.TabIndex = 31;
			this.SearchTextBox.TextChanged += new System.EventHandler(this.SearchTextBox_TextChanged);
			// 
			// SubCatLabel
			// 
			this.SubCatLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.SubCatLabel.AutoSize = true;
			this.SubCatLabel.Location = new System.Drawing.Point(6, 50);
			this.SubCatLabel.Name = "SubCatLabel";
			this.SubCatLabel.Size = new System.Drawing.Size(77, 13);
			this.SubCatLabel.TabIndex = 37;
			this.SubCatLabel.Text = "Sub Category :";
			// 
			// CategoryLabel
			// 
			this.CategoryLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.CategoryLabel.AutoSize = true;
			this.CategoryLabel.Location = new System.Drawing.Point(28, 22);
			this.CategoryLabel.Name = "CategoryLabel";
			this.CategoryLabel.Size = new System.Drawing.Size(55, 13);
			this.CategoryLabel.TabIndex = 35;
			this.CategoryLabel.Text = "Category :";
			// 
			// SubCatComboBox
			// 
			this.SubCatComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.SubCatComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.SubCatComboBox.FormattingEnabled = true;
			this.SubCatComboBox.Location = new System.Drawing.Point(89, 47);
			this.SubCatComboBox.Name = "SubCatComboBox";
			this.SubCatComboBox.Size = new System.Drawing.Size(134, 21);
			this.SubCatComboBox.TabIndex = 36;
			this.SubCatComboBox.SelectedIndexChanged += new System.EventHandler(this.SubCatComboBox_SelectedIndexChanged);
			// 
			// recordedAtDateTimePicker
			// 
			this.recordedAtDateTimePicker.CustomFormat = "dd/MM/yyyy HH:mm:ss";
			this.recordedAtDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.recordedAtDateTimePicker.Location = new System.Drawing.Point(686, 544);
			this.recordedAtDateTimePicker.Name = "recordedAtDateTimePicker";
			this.recordedAtDateTimePicker.Size = new System.Drawing.Size(141, 20);
			this.recordedAtDateTimePicker.TabIndex = 55;
			this.recordedAtDateTimePicker.ValueChanged += new System.EventHandler(this.recordedAtDateTimePicker_ValueChanged);
			// 
			// recordAtLbl
			// 
			this.recordAtLbl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.recordAtLbl.AutoSize = true;
			this.recordAtLbl.Location = new System.Drawing.Point(630, 549);
			this.recordAtLbl.Name = "recordAtLbl";
			this.recordAtLbl.Size = new System.Drawing.Size(60, 13);
			this.recordAtLbl.TabIndex = 38;
			this.recordAtLbl.Text = "Record at: ";
			// 
			// StockTakeRecord
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(839, 641);
			this.Controls.Add(this.recordedAtDateTimePicker);
			this.Controls.Add(this.FilterGroupBox);
			this.Controls.Add(this.OrderByGroupBox);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.GenerateButton);
			this.Controls.Add(this.ProductsGridView);
			this.Controls.Add(this.CloseButton);
			this.Controls.Add(this.CompleteButton);
			this.Controls.Add(this.recordAtLbl);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size(845, 670);
			this.MinimumSize = new System.Drawing.Size(845, 670);
			this.Name = "StockTakeRecord";
			this.ShowInTaskbar = true;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Record Stock Take";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.StockTakeRecord_FormClosed);
			((System.ComponentModel.ISupportInitialize)(this.ProductsGridView)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.OrderByGroupBox.ResumeLayout(false);
			this.OrderByGroupBox.PerformLayout();
			this.FilterGroupBox.ResumeLayout(false);
			this.FilterGroupBox.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
        #endregion
        #endregion
    }
}
