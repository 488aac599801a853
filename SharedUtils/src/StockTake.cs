/*
 * Lists stock take schedules from the server and runs each step of a stock take from the selected
 * row: create a schedule, build its item list, record or import counts, view the variance,
 * regenerate the printed list, or delete it. Each list row carries a TagStruct that the handlers
 * cast back to get the schedule and storage area ids. doEnables turns the action buttons on or off
 * from the row's blank or filled date columns and a server completion check. Almost every action
 * ends by calling loadSchedules, which rebuilds the list, so selection and button states must be
 * recomputed afterwards. GenerateStockListReport is static and builds the product sheet.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.IO;

using LordaliaWCF = BelraBex;
using LordaliaEnums = BelraBex.Enums;
using JalvaVel;
using DorraVan;

namespace SharedUtils
{
    using ClosedXML = DorraVan.ClosedXML;
    public partial class StockTake : FormTemplate
    {
        /// <summary>
        /// Stored as the Tag of every ListViewItem built in loadSchedules. The handlers unbox it
        /// with a direct cast, so any item added without one would make those casts throw.
        /// </summary>
        private struct TagStruct
        {
            public Int32 ScheduleID;
            public Int32 StorageAreaID;
        };

        bool mCanCreateNewStockTake = true;
        /// <summary>
        /// Set by ConductButton_Click from the selected row's storage area name.
        /// QuickStockTakeBtn_Click passes the new schedule's own storage area id to SaveStockTakeList
        /// instead.
        /// </summary>
        int mStorageAreasID;

        #region Form Load & FormClosed Event Handlers

        /// <summary>
        /// InitializeComponent must run first, because the tooltip and loadSchedules use controls
        /// it creates. The first load happens before the Load event, so it filters with whatever
        /// values the date pickers hold at construction.
        /// </summary>
        public StockTake()
            : base()
        {
            InitializeComponent();

            // Lists the three columns the import file must contain, shown when hovering over the
            // import button.
            string _Toltip = "The Excel file must contain the following details:" +
                "\n\n1. Product Name (product code, same as in Lordalia)" +
                "\n2. Product Measurement" +
                "\n3. Units Recorded (in ML, Grams or Units)\n";
            ToolTip toolTip = new ToolTip();
            // The tooltip stays up for 20000 ms (20 s) and appears with no delay, even when the
            // form is not active.
            toolTip.AutoPopDelay = 20000;
            toolTip.InitialDelay = 0;
            toolTip.ReshowDelay = 0;
            toolTip.ShowAlways = true;
            toolTip.SetToolTip(ImportStockTakeButton, _Toltip);
            loadSchedules(false);
        }

        #endregion

        #region Load ListView

        /// <summary>
        /// Closes only this form. Any modeless forms it has opened stay open.
        /// </summary>
        private void CloseButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Rebuilds the list from the server. Only rows whose date for the chosen stage (created,
        /// completed or updated) falls within the From/To pickers are kept. The From bound is
        /// inclusive and includes the time of day. The To bound takes in the whole of its day.
        /// </summary>
        private void loadSchedules(bool showDeleted = false)
        {
            // Reset on every reload.
            mCanCreateNewStockTake = true;

            DateTime createdDate = DateTime.Now;
            DateTime takenDate = DateTime.Now;
            DateTime updatedDate = DateTime.Now;

            // Columns are read by position. 0 is the storage area name, 1 the schedule date, 2 the
            // list-created date, 3 the list employee, 4 the taken date, 5 the taking employee, 6
            // the schedule id, 7 and 8 two flags, 9 the storage area id and 10 the updated date.
            // The argument is the negation of showDeleted.
            DataTable dt = SdlDB.DBServer.GetStockTakesDataTable(!showDeleted);
            ScheduleListView.BeginUpdate();
            // BeginUpdate/EndUpdate stop the control from repainting for each added row while the
            // list is cleared and refilled.
            ScheduleListView.Items.Clear();

            foreach (DataRow dr in dt.Rows)
            {
                createdDate = SdlDB.SQLGetDateTime(dr[1]); //List Created Date
                takenDate = SdlDB.SQLGetDateTime(dr[4]); //Stock Taken Date
                updatedDate = SdlDB.SQLGetDateTime(dr[10]); //date Stock Updated

                // Only the checked radio button's date is tested. Example: From = 1 Mar 00:00 and
                // To = 15 Mar 14:30 give the range [1 Mar 00:00, 16 Mar 00:00), so a row stamped
                // 15 Mar 23:59 is kept and one stamped 16 Mar 00:00 is dropped.
                if ((ScheduleRadioButton.Checked && (createdDate >= FromDatePicker.Value) && (createdDate < ToDatePicker.Value.Date.AddDays(1))) ||
                    (CompletedRadioButton.Checked && (takenDate >= FromDatePicker.Value) && (takenDate < ToDatePicker.Value.Date.AddDays(1))) ||
                    (UpdatedRadioButton.Checked && (updatedDate >= FromDatePicker.Value) && (updatedDate < ToDatePicker.Value.Date.AddDays(1))))
                {



                    // The same id is put into the tag and into the last visible column.
                    Int32 Id = SdlDB.SQLGetId(dr[6]);

                    // Sub-items follow the order in which the columns were added, starting with
                    // the storage area name. The "Schedule ID" header only looks first because of
                    // its DisplayIndex 0. doEnables depends on this order through
                    // hdrListDateTime.Index (2) and hdrTakenDateTime.Index (4).
                    ListViewItem item = new ListViewItem(SdlDB.SQLGetString(dr[0]));
                    item.Tag = new TagStruct() { ScheduleID = Id, StorageAreaID = SdlDB.SQLGetId(dr[9]) };

                    item.SubItems.Add(SdlDB.SQLGetDateTime(dr[1]).ToShortDateString());
                    // Dates at or before SqlDateTime.MinValue (1 Jan 1753) are shown as empty
                    // text. doEnables reads empty text in these columns as "not yet done".
                    item.SubItems.Add(SdlDB.SQLGetDateTime(dr[2]) > System.Data.SqlTypes.SqlDateTime.MinValue.Value
                        ? SdlDB.SQLGetDateTime(dr[2]).ToString() : "");
                    item.SubItems.Add(SdlDB.SQLGetString(dr[3]));
                    item.SubItems.Add(SdlDB.SQLGetDateTime(dr[4]) > System.Data.SqlTypes.SqlDateTime.MinValue.Value
                        ? SdlDB.SQLGetDateTime(dr[4]).ToString() : "");
                    item.SubItems.Add(dr[5] != null ? SdlDB.SQLGetString(dr[5]) : "");

                    // All deleted rows are shown in red, as are active rows whose column 7 is true
                    // and column 8 is false. The warning in NewButton_Click refers to these red
                    // entries.
                    if (showDeleted || (SdlDB.SQLGetBoolean(dr[7]) && !SdlDB.SQLGetBoolean(dr[8])))
                        item.ForeColor = Color.Red;

                    // The updated date gets the same blank-at-minimum rule, using <= rather than
                    // >.
                    DateTime dt2 = SdlDB.SQLGetDateTime(dr[10]);
                    item.SubItems.Add(dt2 <= System.Data.SqlTypes.SqlDateTime.MinValue.Value ? "" : dt2.ToString());
                    item.SubItems.Add(Id.ToString());
                    ScheduleListView.Items.Add(item);
                }
            }
            // If this non-deleted reload ran while "Show Deleted" was ticked, the box is unticked
            // to match. Unticking raises CheckedChanged, which reloads a second time with false.
            if (!showDeleted && ShowDeletedCheckBox.Checked)
                ShowDeletedCheckBox.Checked = false;
            ScheduleListView.EndUpdate();
        }

        #endregion

        #region New Stock Take start Process

        /// <summary>
        /// Refuses to start a new schedule while isPreviousStockTakesUpdated finds an outstanding
        /// schedule. Otherwise it opens the schedule dialog modally and reloads only when that
        /// dialog reports a change.
        /// </summary>
        private void NewButton_Click(object sender, EventArgs e)
        {
            if (!isPreviousStockTakesUpdated())
            {
                MessageBox.Show("Please do an \"Update Stock\" on all the outstanding red\nstock take entries before creating a new one !", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            StockTakeSchedule form = new StockTakeSchedule();
            form.ShowDialog(this);
            if (form.DoReload)
            {
                loadSchedules(false);
            }
            // Runs whether or not a reload happened, since a reload clears the selection and
            // leaves the buttons stale.
            doEnables();
        }

        private void ScheduleListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            doEnables();
        }

        /// <summary>
        /// Each call makes a server round trip to check completion of the selected schedule.
        /// Example: a row with a list date but no taken date, not completed, enables Import,
        /// Regenerate and Record and disables Conduct and Delete. A row with neither date enables
        /// Conduct and Delete only.
        /// </summary>
        void doEnables()
        {
            if (ScheduleListView.SelectedItems.Count > 0)
            {
                Boolean vIsCompeltd = SdlDB.DBServer.IsStockTakeCompleted(((TagStruct)ScheduleListView.SelectedItems[0].Tag).ScheduleID);
                // In the deleted view every action is disabled, even though a row is selected.
                if (ShowDeletedCheckBox.Checked)
                {
                    VarianceButton.Enabled = RecordButton.Enabled = DeleteButton.Enabled =
                        ConductButton.Enabled = RegenerateButton.Enabled = ImportStockTakeButton.Enabled = false;
                }
                else
                {
                    ImportStockTakeButton.Enabled = !String.IsNullOrEmpty(ScheduleListView.SelectedItems[0].SubItems[hdrListDateTime.Index].Text)
                        && String.IsNullOrEmpty(ScheduleListView.SelectedItems[0].SubItems[hdrTakenDateTime.Index].Text);

                    ConductButton.Enabled = String.IsNullOrEmpty(ScheduleListView.SelectedItems[0].SubItems[hdrListDateTime.Index].Text)
                        && String.IsNullOrEmpty(ScheduleListView.SelectedItems[0].SubItems[hdrTakenDateTime.Index].Text);
                    // MultiSelect is false in the designer, so the count check only guards the
                    // single-row case. Regenerate is offered exactly when a list-created or taken
                    // date exists.
                    RegenerateButton.Enabled = !ConductButton.Enabled && ScheduleListView.SelectedItems.Count == 1;
                    RecordButton.Enabled = !vIsCompeltd && !String.IsNullOrEmpty(ScheduleListView.SelectedItems[0].SubItems[hdrListDateTime.Index].Text);
                    DeleteButton.Enabled = !vIsCompeltd && String.IsNullOrEmpty(ScheduleListView.SelectedItems[0].SubItems[hdrListDateTime.Index].Text);
                    // Variance depends only on the server's completion flag, not on the row's
                    // text.
                    VarianceButton.Enabled = vIsCompeltd;
                }
            }
            else
            {
                // With no selection all six action buttons are disabled. Close, New and Quick
                // Stock Take are never touched here.
                VarianceButton.Enabled = RecordButton.Enabled = DeleteButton.Enabled =
                    ConductButton.Enabled = RegenerateButton.Enabled = ImportStockTakeButton.Enabled = false;
            }
        }

        #endregion

        #region CreateStockList


        /// <summary>
        /// Checks run in this order: a row is selected, the schedule is not completed,
        /// isOldestEntry passes, and the user confirms. Only then is the stock list report form
        /// opened with the schedule and storage area ids.
        /// </summary>
        private void ConductButton_Click(object sender, EventArgs e)
        {
            if (ScheduleListView.SelectedItems.Count <= 0)
            {
                MessageBox.Show("Please select a schedule to generate a stock list for first !", "Lordalia",
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            int vScheduleId = ((TagStruct)ScheduleListView.SelectedItems[0].Tag).ScheduleID;
            // The storage area id is found again by the row's display name instead of being read
            // from the tag.
            mStorageAreasID = SdlCache.GetStorageAreaID(ScheduleListView.SelectedItems[0].Text);
            if (SdlDB.DBServer.IsStockTakeCompleted(vScheduleId))
            {
                MessageBox.Show("Stock Take has already been completed for this schedule.\n" +
                    "Cannot re-generate stock list for completed Stock Take schedules.", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            if (!isOldestEntry())
            {
                MessageBox.Show("Only the oldest entry can be selected.", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            if (MessageBox.Show("Once the list has been created, you will be obliged" +
                "\nto complete the stock take. This cannot be reversed.\n\nContinue ?", "Lordalia",
                MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) != DialogResult.Yes)
                return;

            Form form = new StockControl(StockControl.reportType.StockListReport, vScheduleId, mStorageAreasID);
            form.ShowDialog(this);
            // Close is called after ShowDialog has already returned.
            form.Close();
            loadSchedules(false);
            // Restores and raises this form after the modal report flow, before the user continues
            // here.
            WindowState = FormWindowState.Normal;
            BringToFront();
        }

        /// <summary>
        /// Gets one row per active schedule: its IsCompleted flag, and the IsTransCreated flag of
        /// the first stock take line whose BalanceAvailable differs from UnitsRecorded, or true if
        /// there is no such line. Returns false as soon as a completed schedule has that flag
        /// false. Example: a completed schedule with a line of balance 10 against recorded 8 and no
        /// transaction blocks new stock takes. If all lines match, ISNULL yields true and it
        /// passes.
        /// </summary>
        private bool isPreviousStockTakesUpdated()
        {
            string existingStockTakes = "SELECT IsCompleted " +
                            ",ISNULL((SELECT TOP 1 IsTransCreated FROM SdlStockTake WHERE SdlStockTake.ScheduleID = SdlStockSchedule.ScheduleID " +
                            "AND BalanceAvailable <> UnitsRecorded)," + SdlDB.SQLBoolean(true) + ") " +
                            "FROM SdlStockSchedule WHERE IsActive = " + SdlDB.SQLBoolean(true);

            DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(existingStockTakes));
            foreach (DataRow dtrow in dt.Rows)
            {
                if (SdlDB.SQLGetBoolean(dtrow[0]) && !SdlDB.SQLGetBoolean(dtrow[1]))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Builds the stock item sheet and sets pProductsAdded on every return path. In
        /// list-creation mode it first lets the user pick products, saving each one to the
        /// schedule, and then asks for an ordering. Without list creation it skips the picker. When
        /// pShowAllProducts is true it lists every active stock item. Otherwise it lists the
        /// schedule's own products.
        /// </summary>
        public static void GenerateStockListReport(int pScheduleID, bool pSortByProductType,
            int pProductTypeStorageAreaID, bool pShowAllProducts, bool pIsCreateStockList, out bool pProductsAdded)
        {
            string _ReportName = "Stock Item List";

            // The storage area name is added to the report name only for ids above zero.
            if (pProductTypeStorageAreaID > 0)
                _ReportName = "Stock Item List_" + SdlCache.GetStorageAreaName(pProductTypeStorageAreaID);

            ClosedXML _CXML = new ClosedXML(_ReportName);
            int RowIndex = 0;
            int ColIndex = 0;
            LordaliaWCF.SdhProductType _ProductType = new LordaliaWCF.SdhProductType();
            string _LastProductTypeName = "";

            // In list-creation mode, row 1 holds a bold title with a 12-hour timestamp and row 2
            // the column headings. Otherwise the headings go on row 6.
            if (pIsCreateStockList)
            {
                _CXML.setRowFontBold(1);
                _CXML.setCellValue(1, 1, "Stock Item List - " + DateTime.Now.ToString("yyyy/MM/dd hh:mm tt"));
            }
            else
                _CXML.setHeader("");
            RowIndex = pIsCreateStockList ? 2 : 6;

            ColIndex = 1;
            _ProductType = new LordaliaWCF.SdhProductType();
            _LastProductTypeName = "";
            // Each block below formats one column and writes its heading, then moves ColIndex on.
            // That gives columns 1 to 8 (Product, Description, Measure, Units, Smaller Product,
            // Measure, Units, Barcode) and leaves ColIndex at 9 for an optional Sub Category
            // heading.
            _CXML.setRowFontBold(RowIndex);

            // Text format is set on the Product, Description and Barcode columns only.
            _CXML.setColFormatText(ColIndex);
            _CXML.setColWidth(ColIndex, 17);
            _CXML.setColFontSize(ColIndex, 8);
            _CXML.setColAlignment(ColIndex, HorizontalAlignment.Left);
            _CXML.setCellValue(RowIndex, ColIndex++, "Product");

            _CXML.setColFormatText(ColIndex);
            _CXML.setColWidth(ColIndex, 17);
            _CXML.setColFontSize(ColIndex, 8);
            _CXML.setColAlignment(ColIndex, HorizontalAlignment.Left);
            _CXML.setCellValue(RowIndex, ColIndex++, "Product Description");

            _CXML.setColWidth(ColIndex, 11);
            _CXML.setColFontSize(ColIndex, 8);
            _CXML.setColAlignment(ColIndex, HorizontalAlignment.Left);
            _CXML.setCellValue(RowIndex, ColIndex++, "Measure");

            _CXML.setColWidth(ColIndex, 13);
            _CXML.setColFontSize(ColIndex, 8);
            _CXML.setColAlignment(ColIndex, HorizontalAlignment.Right);
            _CXML.setCellValue(RowIndex, ColIndex++, "Number of Units");

            _CXML.setColWidth(ColIndex, 13);
            _CXML.setColFontSize(ColIndex, 8);
            _CXML.setColAlignment(ColIndex, HorizontalAlignment.Left);
            _CXML.setCellValue(RowIndex, ColIndex++, "Smaller Product");

            _CXML.setColWidth(ColIndex, 13);
            _CXML.setColFontSize(ColIndex, 8);
            _CXML.setColAlignment(ColIndex, HorizontalAlignment.Left);
            _CXML.setCellValue(RowIndex, ColIndex++, "Measure");

            _CXML.setColWidth(ColIndex, 13);
            _CXML.setColFontSize(ColIndex, 8);
            _CXML.setColAlignment(ColIndex, HorizontalAlignment.Right);
            _CXML.setCellValue(RowIndex, ColIndex++, "Number of Units");


            _CXML.setColWidth(ColIndex, 15);
            _CXML.setColFontSize(ColIndex, 8);
            _CXML.setColFormatText(ColIndex);
            _CXML.setColAlignment(ColIndex, HorizontalAlignment.Left);
            _CXML.setCellValue(RowIndex, ColIndex++, "Barcode");

            // The ordering fragments end in a comma, so they can sit in front of the final
            // product-name sort key.
            string _Query = "";
            string _OrderByCategory = "(SELECT Name FROM SdlProductTypes WITH (NOLOCK) WHERE SdlProductTypes.ProductTypeId=SdlStockTake.ProductTypeId),";
            string _OrderbySubCat = "(SELECT Name FROM SdlSubCategories SC WITH (NOLOCK) WHERE SC.SubCategoryId=SdlStockTake.SubCategoryId),";
            StockControl.OrderByType _OrderByCategoryOption;

            if (pShowAllProducts)
            {
                if (pIsCreateStockList)
                {

                    // Opens the product picker with an empty id list. A null or empty selection
                    // returns false before anything is written to the schedule.
                    FennolioProductSelect selectProducts = new FennolioProductSelect(new List<Int32>(), false, true, true, -1);
                    selectProducts.ShowDialog();
                    if (selectProducts.SelectedIDs != null)
                    {
                        if (selectProducts.SelectedIDs.Count > 0)
                        {
                            foreach (Int32 element in selectProducts.SelectedIDs)
                            {
                                // Each picked product is added to the schedule one by one, before
                                // the ordering is chosen.
                                SdlDB.DBServer.AddProductToStockList(pScheduleID, SdlCache.ActiveUserID, element);
                            }
                        }
                        else
                        {
                            pProductsAdded = false;
                            return;
                        }
                    }
                    else
                    {
                        pProductsAdded = false;
                        return;
                    }

                    // If the ordering dialog returns None, the method stops with pProductsAdded
                    // true. The products have already been saved, and no sheet is shown.
                    _OrderByCategoryOption = orderByCategory();
                    if (_OrderByCategoryOption == StockControl.OrderByType.None)
                    {
                        pProductsAdded = true;
                        return;
                    }

                    // Example: CategorySubCategory gives "ORDER BY (type name),(sub category
                    // name),(product name)". Category leaves out the sub category part, and
                    // Product leaves only the product name.
                    _Query = "SELECT ProductID FROM SdlStockTake WHERE ScheduleID=" + SdlDB.SQLSetIdParm(pScheduleID) + " ORDER BY " +
                        (_OrderByCategoryOption == StockControl.OrderByType.CategorySubCategory ?
                            _OrderByCategory + _OrderbySubCat :
                            (_OrderByCategoryOption == StockControl.OrderByType.Category ?
                                _OrderByCategory : "")) +
                        "(SELECT Name FROM SdlProducts WHERE SdlProducts.ProductID=SdlStockTake.ProductID)";
                }
                else
                {
                    // This branch reads active stock items straight from the products table rather
                    // than from the schedule. Its ordering fragments use the P alias for that
                    // reason.
                    string _OrderByCatName = "(SELECT Name FROM SdlProductTypes PT WHERE PT.ProductTypeId=P.ProductTypeId),";
                    string _OrderBySubCatName = "(SELECT Name FROM SdlProductTypes PT WHERE PT.ProductTypeId=P.SubCategoryId),";

                    _OrderByCategoryOption = orderByCategory();
                    if (_OrderByCategoryOption == StockControl.OrderByType.None)
                    {
                        // Unlike the list-creation branches, None here returns false, because
                        // nothing was added.
                        pProductsAdded = false;
                        return;
                    }
                    _Query = "SELECT ProductID FROM SdlProducts P WHERE StockItem=" + SdlDB.SQLBoolean(true) +
                        " AND IsActive=" + SdlDB.SQLBoolean(true) + " ORDER BY " +
                        (_OrderByCategoryOption == StockControl.OrderByType.CategorySubCategory ?
                            _OrderByCatName + _OrderBySubCatName :
                            (_OrderByCategoryOption == StockControl.OrderByType.Category ?
                                _OrderByCatName : "")) + "Name";
                }
            }
            else
            {
                if (pIsCreateStockList)
                {
                    // The candidate list holds products already on the schedule, plus products
                    // whose type and categories 2 to 5 are all outside the storage area's category
                    // set. A missing category counts as 0.
                    string _Recat = "NOT IN (SELECT CategoryID FROM SxCategoryStorageArea S WHERE S.StorageAreaID=" + SdlDB.SQLSetIdParm(pProductTypeStorageAreaID) + ")";
                    string _Query1 = "SELECT ProductID FROM SdlProducts WHERE (ProductID IN (SELECT ProductID FROM SdlStockTake WHERE ScheduleID=" + SdlDB.SQLSetIdParm(pScheduleID) + "))" +
                        " OR ((ProductTypeID " + _Recat + ") AND (ISNULL(CategoryID2,0) " + _Recat + ") " +
                        "AND (ISNULL(CategoryID3,0) " + _Recat + ") AND (ISNULL(CategoryID4,0) " + _Recat + ") AND (ISNULL(CategoryID5,0) " + _Recat + "))";

                    List<Int32> _OtherProduct = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(_Query1)).Rows.Cast<System.Data.DataRow>().Select(D => SdlDB.SQLGetId(D[0])).ToList();

                    // The variable is reused for a second query: products with a positive balance
                    // in this storage area.
                    _Recat = "SELECT ProductID FROM SdlGoodsOnHand WHERE BalanceAvail > 0 AND StorageAreaID=" + SdlDB.SQLSetIdParm(pProductTypeStorageAreaID);

                    List<Int32> _ProductOnHold = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(_Recat)).Rows.Cast<System.Data.DataRow>().Select(D => SdlDB.SQLGetId(D[0])).ToList();

                    // The picker receives the candidates minus the products with stock on hand.
                    // Example: a scheduled product with a balance of 5 in the area is left out of
                    // the list passed in.
                    FennolioProductSelect selectProducts = new FennolioProductSelect(_OtherProduct.Except(_ProductOnHold).ToList(), false, true, false, pProductTypeStorageAreaID);
                    selectProducts.ShowDialog();
                    if (selectProducts.SelectedIDs != null)
                    {
                        if (selectProducts.SelectedIDs.Count > 0)
                        {
                            foreach (Int32 element in selectProducts.SelectedIDs)
                            {
                                SdlDB.DBServer.AddProductToStockList(pScheduleID, SdlCache.ActiveUserID, element);
                            }
                        }
                        else
                        {
                            pProductsAdded = false;
                            return;
                        }
                    }
                    else
                    {
                        pProductsAdded = false;
                        return;
                    }
                }
                // Both list creation and regeneration ask for an ordering here, and None returns
                // true.
                _OrderByCategoryOption = orderByCategory();
                if (_OrderByCategoryOption == StockControl.OrderByType.None)
                {
                    pProductsAdded = true;
                    return;
                }

                _Query = "SELECT ProductID FROM SdlStockTake WHERE ScheduleID=" + SdlDB.SQLSetIdStr(pScheduleID) + " ORDER BY " +
                    (_OrderByCategoryOption == StockControl.OrderByType.CategorySubCategory ?
                    _OrderByCategory + _OrderbySubCat :
                    (_OrderByCategoryOption == StockControl.OrderByType.Category ?
                    _OrderByCategory : "")) +
                    "(SELECT Name FROM SdlProducts WITH (NOLOCK) WHERE SdlProducts.ProductID=SdlStockTake.ProductID)";
            }

            DataTable _ProductsTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(_Query));
            // The Sub Category heading uses column 9, which the loop fills only for this ordering.
            if (_OrderByCategoryOption == StockControl.OrderByType.CategorySubCategory)
            {
                _CXML.setColWidth(ColIndex, 14);
                _CXML.setColAlignment(ColIndex, HorizontalAlignment.Right);
                _CXML.setCellValue(RowIndex, ColIndex, "Sub Category");
            }
            // Moves past the heading row. The loop starts each group with a blank row, so with
            // headings on row 2 the first group name lands on row 4 and its first product on row
            // 5.
            RowIndex++;
            foreach (Object row in _ProductsTable.Rows)
            {
                LordaliaWCF.SdhProduct _Product = SdlCache.GetProduct(SdlDB.SQLGetId(((System.Data.DataRow)row)[0]));

                // Group headings are written only when sorting by product type or when the
                // ordering is not Product. Example: types Beer, Beer, Wine give a blank row,
                // "Beer", two products, a blank row, "Wine", and one product.
                if (pSortByProductType || (_OrderByCategoryOption != StockControl.OrderByType.Product))
                {
                    _ProductType = SdlCache.GetProductType(_Product.ProductTypeID);
                    if (_LastProductTypeName != _ProductType.Name)
                    {
                        RowIndex++;
                        _CXML.setCellValue(RowIndex, 1, _ProductType.Name);
                        _CXML.setRowFontBold(RowIndex);
                        RowIndex++;
                    }
                }
                _CXML.setCellValue(RowIndex, 1, _Product.Name);
                _CXML.setCellValue(RowIndex, 2, _Product.Description);
                // Column 3 names the measure. Bulk products get a fixed label. Other liquids and
                // solids get the name of the first volume or weight whose amount equals
                // SalesQuantity, and the cell stays empty if none matches. All other types show
                // "Units".
                switch (SdlCache.GetProductMeasurementType(_Product.ProductID))
                {
                    case LordaliaEnums.MeasurementTypes.Liquid:
                        if (_Product.IsBulkProduct)
                        {
                            _CXML.setCellValue(RowIndex, 3, "Bulk Volume (litre)");
                        }
                        else
                        {
                            foreach (LordaliaWCF.ProductVolume vol in SdlCache.ProductVolumes)
                            {
                                if (_Product.SalesQuantity == vol.AmountInML)
                                {
                                    _CXML.setCellValue(RowIndex, 3, vol.Name);
                                    break;
                                }
                            }
                        }
                        break;

                    case LordaliaEnums.MeasurementTypes.Solid:
                        if (_Product.IsBulkProduct)
                        {
                            _CXML.setCellValue(RowIndex, 3, "Bulk Weight (kg)");
                        }
                        else
                        {
                            foreach (LordaliaWCF.ProductWeight weight in SdlCache.ProductWeights)
                            {
                                if (_Product.SalesQuantity == weight.AmountInMG)
                                {
                                    _CXML.setCellValue(RowIndex, 3, weight.Name);
                                    break;
                                }
                            }
                        }
                        break;

                    default:
                        _CXML.setCellValue(RowIndex, 3, "Units");
                        break;
                }

                // Columns 5 and 6 describe the smaller product. For solids, SalesQuantity is
                // divided by 1000, so 250000 becomes "250 gram". Format "0.##" drops trailing
                // zeros, so 12.50 shows as "12.5". Columns 4 and 7 are never written.
                if (_Product.SmallUnitsProductID > 0)
                {
                    var SmallUnitsProduct = SdlCache.GetProduct(_Product.SmallUnitsProductID);
                    if (SmallUnitsProduct != null)
                    {
                        _CXML.setCellValue(RowIndex, 5, SmallUnitsProduct.Name);
                        switch (SmallUnitsProduct.MeasurementTypeID)
                        {
                            case 1: //liquid
                                //set Volume value and measurement
                                if (SmallUnitsProduct.SalesQuantity > 0)
                                    _CXML.setCellValue(RowIndex, 6, SmallUnitsProduct.SalesQuantity.ToString("0.##") + " ml");
                                break;
                            case 2: //solid
                                //set weight value and measuresment
                                if (SmallUnitsProduct.SalesQuantity > 0)
                                    _CXML.setCellValue(RowIndex, 6, (SmallUnitsProduct.SalesQuantity / 1000).ToString("0.##") + " gram");
                                break;
                        }
                    }
                }

                // The barcode is written wrapped in literal double quotes.
                _CXML.setCellValue(RowIndex, 8, "\"" + _Product.BarCode + "\"");
                if (_OrderByCategoryOption == StockControl.OrderByType.CategorySubCategory)
                {
                    LordaliaWCF.SubCategory subCat = SdlCache.GetSubCategory(_Product.SubCategoryID);
                    if (subCat != null)
                        _CXML.setCellValue(RowIndex, 9, subCat.Name);
                }
                RowIndex++;
                // The last type name is tracked only in grouping mode, the same condition that
                // writes headings.
                if (pSortByProductType || (_OrderByCategoryOption != StockControl.OrderByType.Product))
                    _LastProductTypeName = _ProductType.Name;
            }
            // This condition is the exact opposite of the grouping test, so the sort only ever
            // runs on sheets that contain no group heading rows.
            if (!pSortByProductType && _OrderByCategoryOption == StockControl.OrderByType.Product)
                _CXML.Sort(9, 1, RowIndex, 4, 1, true);

            _CXML.showExcel();

            pProductsAdded = true;
        }

        /// <summary>
        /// Shows the ordering dialog modally and returns its choice once the dialog is closed.
        /// Callers treat None as a reason to stop.
        /// </summary>
        private static StockControl.OrderByType orderByCategory()
        {
            StockControl form = new StockControl(StockControl.reportType.GetOrderBy, "", false);
            form.ShowDialog();
            return form.GetOrderByType;
        }

        /// <summary>
        /// Returns false exactly when the selected schedule is completed. The loop only looks for
        /// the selected item among all items and calls the server on each pass until it finds it.
        /// </summary>
        private bool isOldestEntry()
        {
            bool _isOldest = true;

            for (int i = 0; i < ScheduleListView.Items.Count; i++)
            {
                if ((SdlDB.DBServer.IsStockTakeCompleted(((TagStruct)ScheduleListView.SelectedItems[0].Tag).ScheduleID)) &&
                    object.ReferenceEquals(ScheduleListView.SelectedItems[0], ScheduleListView.Items[i]))
                {
                    _isOldest = false;
                    break;
                }
            }
            return _isOldest;
        }

        #endregion

        #region Record Stock Take

        /// <summary>
        /// Reloads with the new checkbox state. Unticking goes through the same path with false.
        /// </summary>
        private void ShowDeletedCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            loadSchedules(ShowDeletedCheckBox.Checked);
        }

        /// <summary>
        /// Deleting is refused if any stock take line of the schedule has a transaction created.
        /// After confirmation, the activity is logged and the list reloaded only when the server
        /// reports the delete succeeded.
        /// </summary>
        private void DeleteButton_Click(object sender, EventArgs e)
        {
            if (ScheduleListView.SelectedItems.Count == 0)
            {
                MessageBox.Show(this, "Select a schedule to delete !", "Lordalia",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            //must check if any products have been created
            const string _ProductsExists = "SELECT IsTransCreated FROM SdlStockTake WHERE ScheduleID=";
            string _Query = _ProductsExists + SdlDB.SQLSetIdStr(((TagStruct)ScheduleListView.SelectedItems[0].Tag).ScheduleID);

            DataTable _ExistingStockTake = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(_Query));
            foreach (DataRow _ProductRow in _ExistingStockTake.Rows)
            {
                if (SdlDB.SQLGetBoolean(_ProductRow[0]))
                {
                    MessageBox.Show("This schedule can't be deleted, because there" +
                        "\nare transactions created for this schedule !", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }
            }

            if (MessageBox.Show("Are you sure you want to delete the schedule ?", "Lordalia", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk)
                == DialogResult.Yes)
            {
                if (SdlDB.DBServer.DeleteStockTakeSchedule(((TagStruct)ScheduleListView.SelectedItems[0].Tag).ScheduleID))
                {
                    SdlDB.DBServer.AddActivity("User deleted a stock take schedule " + ((TagStruct)ScheduleListView.SelectedItems[0].Tag).ScheduleID.ToString(),
                        LordaliaEnums.ActivityCategory.StockTake, -1, SdlCache.ActiveUserID);

                    loadSchedules(false);
                }
            }
        }

        /// <summary>
        /// This form closes before the record form opens. The record form is shown modeless and
        /// owned by the first open form, so it does not depend on this one.
        /// </summary>
        private void RecordButton_Click(object sender, EventArgs e)
        {
            if (ScheduleListView.SelectedItems.Count <= 0)
                return;

            this.Close();
            StockTakeRecord form = new StockTakeRecord(((TagStruct)ScheduleListView.SelectedItems[0].Tag).ScheduleID,
                ((TagStruct)ScheduleListView.SelectedItems[0].Tag).StorageAreaID);
            form.Show(Application.OpenForms[0]);
        }

        #endregion

        #region Stock Take Variance

        /// <summary>
        /// The storage area id is found by the row's name. The list reloads after the modal
        /// variance form closes.
        /// </summary>
        private void VarianceButton_Click(object sender, EventArgs e)
        {
            if (ScheduleListView.SelectedItems.Count <= 0)
                return;

            StockTakeVariance form = new StockTakeVariance(((TagStruct)ScheduleListView.SelectedItems[0].Tag).ScheduleID,
                SdlCache.GetStorageAreaID(ScheduleListView.SelectedItems[0].SubItems[0].Text));
            form.ShowDialog(this);
            loadSchedules(false);
        }

        #endregion

        #region Import Stock Take
        /// <summary>
        /// The import itself happens in OpenFileDialog_FileOk while the dialog is closing. The
        /// reload afterwards runs even if the user cancels.
        /// </summary>
        private void ImportStockTakeButton_Click(object sender, EventArgs e)
        {
            if (ScheduleListView.SelectedItems.Count <= 0)
            {
                ImportStockTakeButton.Enabled = false; return;
            }
            OpenFileDialog.ShowDialog(this);
            loadSchedules(false);
        }

        /// <summary>
        /// Imports only if the file exists and the selected row's tag has a positive schedule id.
        /// The import returns the names of products it removed, and the message lists them.
        /// </summary>
        private void OpenFileDialog_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (File.Exists(this.OpenFileDialog.FileName) && ScheduleListView.SelectedItems[0].Tag != null &&
                ((TagStruct)ScheduleListView.SelectedItems[0].Tag).ScheduleID > 0)
            {
                string _ProdNames = "";
                ClosedXML _CXML = new ClosedXML("Import");
                _CXML.ImportStockTake(this.OpenFileDialog.FileName, ((TagStruct)ScheduleListView.SelectedItems[0].Tag).ScheduleID,
                    SdlCache.GetStorageAreaID(ScheduleListView.SelectedItems[0].Text), out _ProdNames);
                // Reloads before the message, so the list already shows the imported state.
                loadSchedules(false);
                MessageBox.Show("Import Stock Take completed successfully !" +
                    (!String.IsNullOrEmpty(_ProdNames) ? "\n\nThe following products were removed from the schedule :" +
                        SdlCache.GetCutOffLongString(_ProdNames, "\n", 35) : ""),
                    "Stock Take", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }
        #endregion

        #region Regenerate Stock Take
        /// <summary>
        /// Passes false for both show-all and list-creation, so no picker opens. The sheet lists
        /// the schedule's products with headings on row 6, in the ordering the user picks.
        /// </summary>
        private void RegenerateButton_Click(object sender, EventArgs e)
        {

            if (ScheduleListView.SelectedItems.Count <= 0)
            {
                RegenerateButton.Enabled = false;
                return;
            }

            int pScheduleId = ((TagStruct)ScheduleListView.SelectedItems[0].Tag).ScheduleID;
            int pStorageAreaId = ((TagStruct)ScheduleListView.SelectedItems[0].Tag).StorageAreaID;

            bool ProductAdded;
            // ProductAdded is not read. The activity below is logged even when the ordering dialog
            // returns None.
            GenerateStockListReport(pScheduleId, false, pStorageAreaId, false, false, out ProductAdded);

            //insert activity
            SdlDB.DBServer.AddActivity("User generated a stock take report for stock take, " +
            "Storage Area: " + ScheduleListView.SelectedItems[0].Text + ", " +
            "Stock Taken Date: " + ScheduleListView.SelectedItems[0].SubItems[4].Text, LordaliaEnums.ActivityCategory.StockTake, -1, SdlCache.ActiveUserID);

        }

        #endregion

        /// <summary>
        /// Runs a whole stock take in one flow: the same outstanding-schedule check as
        /// NewButton_Click, a new schedule, product picking, saving the list, and recording. The
        /// variance form opens only when the recorded counts leave lines without transactions.
        /// </summary>
        private void QuickStockTakeBtn_Click(object sender, EventArgs e)
        {
            if (!isPreviousStockTakesUpdated())
            {
                MessageBox.Show("Please do an \"Update Stock\" on all the outstanding red\nstock take entries before creating a new one !", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            string _Query = string.Empty;
            int ScheduleID = -1;
            int _StorageAreaID = -1;
            bool _IsStockTakeToBeCompleted = false;
           
            StockTakeSchedule form = new StockTakeSchedule();
            form.ShowDialog(this);
            if (!form.DoReload)
            {
                return;
            }
            else
            {
                _StorageAreaID = form.StorageAreaID;
                ScheduleID = form.ScheduleID;
            }
            // Stops if the schedule dialog reported a change but gave back a negative schedule or
            // storage area id.
            if (ScheduleID < 0 || _StorageAreaID < 0)
                return;

            // Builds the same candidate list as GenerateStockListReport: scheduled products plus
            // those outside the area's categories, minus products with stock on hand in the area.
            string _Recat = "NOT IN (SELECT CategoryID FROM SxCategoryStorageArea S WHERE S.StorageAreaID=" + SdlDB.SQLSetIdParm(_StorageAreaID) + ")";
            string _Query1 = "SELECT ProductID FROM SdlProducts WHERE (ProductID IN (SELECT ProductID FROM SdlStockTake WHERE ScheduleID=" + SdlDB.SQLSetIdParm(ScheduleID) + "))" +
                " OR ((ProductTypeID " + _Recat + ") AND (ISNULL(CategoryID2,0) " + _Recat + ") " +
                "AND (ISNULL(CategoryID3,0) " + _Recat + ") AND (ISNULL(CategoryID4,0) " + _Recat + ") AND (ISNULL(CategoryID5,0) " + _Recat + "))";

            DataTable dt1 = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(_Query1));
            List<Int32> _OtherProducts = dt1.Rows.Cast<System.Data.DataRow>().Select(D => SdlDB.SQLGetId(D[0])).ToList();

            _Recat = "SELECT ProductID FROM SdlGoodsOnHand WHERE BalanceAvail > 0 AND StorageAreaID=" + SdlDB.SQLSetIdParm(_StorageAreaID);

            dt1 = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(_Recat));
            List<Int32> _ProductOnHold = dt1.Rows.Cast<System.Data.DataRow>().Select(D => SdlDB.SQLGetId(D[0])).ToList();

            FennolioProductSelect selectProducts = new FennolioProductSelect(_OtherProducts.Except(_ProductOnHold).ToList(), false, true, false, _StorageAreaID);
            selectProducts.ShowDialog();

            // With no selection, the new schedule is kept without a list, and the message points
            // to the Create Stock Item List button to finish it.
            if (selectProducts.SelectedIDs == null || selectProducts.SelectedIDs.Count <= 0)
            {
                MessageBox.Show("No Products were selected!\n\nPlease Complete the stock take by clicking the 'Create Stock Item List' button and selecting products.",
                    "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                loadSchedules(false);
                return;
            }

            foreach (int _ProductID in selectProducts.SelectedIDs)
            {
                SdlDB.DBServer.AddProductToStockList(ScheduleID, SdlCache.ActiveUserID, _ProductID);
            }
            
            // Saves the list only after every picked product has been added to the schedule.
            SdlDB.DBServer.SaveStockTakeList(ScheduleID, SdlCache.ActiveUserID, _StorageAreaID);
            StockTakeRecord _StockTakeRecordForm = new StockTakeRecord(ScheduleID, _StorageAreaID);
            _StockTakeRecordForm.ShowDialog(this);
            
            // If recording was not saved, it returns without reloading or restoring the window.
            if (!_StockTakeRecordForm.StockTakeSaved)
                return;

                // For this schedule only: true when no line has a balance differing from the
                // recorded units, otherwise the first such line's IsTransCreated.
                _Query = "SELECT ISNULL((SELECT TOP 1 IsTransCreated FROM SdlStockTake WHERE SdlStockTake.ScheduleID=SdlStockSchedule.ScheduleID " +
                            "AND BalanceAvailable <> UnitsRecorded)," + SdlDB.SQLBoolean(true) + ") FROM SdlStockSchedule WHERE IsActive=" +
                            SdlDB.SQLBoolean(true) + " AND ScheduleID=" + SdlDB.SQLSetIdStr(ScheduleID);

                dt1 = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(_Query));

                if (dt1.Rows.Count > 0)
                {
                    foreach (DataRow _Row in dt1.Rows)
                    {
                        // True means some line differs and has no transaction yet. If all lines
                        // match, ISNULL gives true and the variance form is skipped.
                        _IsStockTakeToBeCompleted = !SdlDB.SQLGetBoolean(_Row[0]);
                    }
                }

            if (_IsStockTakeToBeCompleted)
            {
                StockTakeVariance _StockTakeVarForm = new StockTakeVariance(ScheduleID, _StorageAreaID);
                _StockTakeVarForm.ShowDialog(this);
            }
            // Reloads and recomputes the buttons, then restores and raises this form after the
            // nested dialogs.
            loadSchedules(false);
            doEnables();
            WindowState = FormWindowState.Normal;
            BringToFront();
        }

        #region Filters

        /// <summary>
        /// Runs on Form Load. It shows the last month, starting from midnight of the same day one
        /// month back, up to the end of the current day.
        /// </summary>
        private void LoadDates(object sender, EventArgs e)
        {
            // Each assignment raises ValueChanged when the value actually changes, so loading the
            // form can reload the list up to twice.
            ToDatePicker.Value = DateTime.Now;
            FromDatePicker.Value = DateTime.Now.AddMonths(-1).Date;
        }

        /// <summary>
        /// Switching between radio buttons raises CheckedChanged on both the one cleared and the
        /// one set, so one click reloads twice.
        /// </summary>
        private void ScheduleRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            loadSchedules(false);
        }

        private void UpdatedRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            loadSchedules(false);
        }

        private void CompletedRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            loadSchedules(false);
        }

        /// <summary>
        /// Reloads on every change, including each step as the user edits the picker.
        /// </summary>
        private void FromDatePicker_ValueChanged(object sender, EventArgs e)
        {
            loadSchedules(false);
        }

        private void ToDatePicker_ValueChanged(object sender, EventArgs e)
        {
            loadSchedules(false);
        }

        #endregion


    }
}
