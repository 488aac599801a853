/*
 * Shows a small options form for three stock reports and writes the chosen one to a spreadsheet
 * through the ClosedXML wrapper: unprocessed sales over a range of stock closes, the stock on hand
 * at one close, and the value of stock consumed between two closes. Each constructor stores the
 * report type and a StockCloseDetails value; two of them fill in the close details and start the
 * report at once, while the third loads the close lists and waits for Generate.
 * buttonGenerate_Click turns the From and To selections into close IDs and dates in
 * mStockCloseDetails, then generateReport runs generateReportThread on a new thread once the user
 * agrees. That thread reads mReportType and mStockCloseDetails, queries the database and the
 * cache, fills the sheet and calls showExcel.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DorraVan;
using System.Data;
using System;
using System.Linq;
using System.Data.SqlTypes;
using System.Threading;
using JalvaVel.LordaliaWCF;
using JalvaVel;
using static BelraBex.Structs;

namespace SharedUtils
{
    using ClosedXML = DorraVan.ClosedXML;
    public partial class SalesStockAnalysis : FormTemplate
    {
        // The callers' newer names: the reservation/conference sales not yet processed, and the
        // stock on hand (valued at cost) of one close.
        public enum reportType { UnProcessedSales, StockOnHandClosed, ReservationsSales = UnProcessedSales, StockReport = StockOnHandClosed, kStockValuation = StockOnHandClosed, kConsumedStockValuation };

        /// <summary>
        /// The report this form builds; setDesignView, the Load check and generateReportThread all
        /// switch on it, and because the aliases share values there are only three distinct cases.
        /// </summary>
        public reportType mReportType;
        /// <summary>
        /// The workbook of the report being built; each run of generateReportThread replaces it
        /// before writing anything.
        /// </summary>
        private ClosedXML mExcelView;
        /// <summary>
        /// Copies of the combo selections taken when Generate is clicked, so the worker thread
        /// reads these fields and not the controls.
        /// </summary>
        private System.Object mComboboxSelectedStorageArea;
        private System.Object mComboboxSelectedProduct;
        /// <summary>
        /// The From and To copies stay null while their combo box is hidden, which
        /// getSelectedComboBoxItem turns into -1.
        /// </summary>
        private System.Object mComboboxFromSelectedItem;
        private System.Object mComboboxToSelectedItem;
        /// <summary>
        /// The close range the report reads: the IDs pick the stock close data and the dates bound
        /// the transaction and goods-received queries. Each constructor sets it, and
        /// buttonGenerate_Click overwrites it before each manual run.
        /// </summary>
        private StockCloseDetails mStockCloseDetails;

        /// <summary>
        /// Builds the report for the period after the most recent close up to pDate without
        /// offering any choice: the From ID is -1 and the From date is DateTime.MinValue, which the
        /// unprocessed-sales query replaces with the latest close date from getPreviousCloseDate.
        /// The close combo boxes are not loaded on this path.
        /// </summary>
        public SalesStockAnalysis(reportType pReportType, DateTime pDate, int pActiveDayEndID)
        {
            mReportType = pReportType;
            mStockCloseDetails = new StockCloseDetails()
            {
                FirstStockCloseID = -1,
                FirstStockCloseDate = DateTime.MinValue,
                LastStockCloseID = -1,
                LastStockCloseDate = pDate
            };
            InitializeComponent();
            // Runs inside the constructor, so the confirmation box appears as soon as the form is
            // created, before it is shown.
            generateReport();
        }

        /// <summary>
        /// Reports on one given close: initialize selects pStockCloseID in both combo boxes, and
        /// the report starts straight away with that ID as the first close. LastStockCloseID and
        /// LastStockCloseDate keep the struct's default zero values on this path.
        /// </summary>
        public SalesStockAnalysis(reportType pReportType, int pStockCloseID, DateTime pCloseDate)
        {
            mReportType = pReportType;
            mStockCloseDetails = new StockCloseDetails()
            {
                FirstStockCloseID = pStockCloseID,
                FirstStockCloseDate = pCloseDate
            };
            InitializeComponent();
            initialize(pStockCloseID);
            generateReport();
        }

        /// <summary>
        /// Loads the closes with pActiveDayEndID preselected, where any value of zero or less
        /// selects the first entry, and then waits for the user to press Generate.
        /// </summary>
        public SalesStockAnalysis(reportType pReportType, int pActiveDayEndID = -1)
        {
            mReportType = pReportType;
            mStockCloseDetails = new StockCloseDetails();
            InitializeComponent();
            initialize(pActiveDayEndID);
        }

        /// <summary>
        /// Must run after InitializeComponent, since it fills and reshapes the controls created
        /// there.
        /// </summary>
        private void initialize(int pID)
        {
            checkBoxDisplayNonMovement.Visible = false;
            checkBoxDisplayNonMovement.Visible = true;
            // The combo boxes are filled before setDesignView hides any of them, so a hidden box
            // still holds the full list.
            loadStockCloses(pID);
            setDesignView();
        }

        /// <summary>
        /// Keeps the first ID no greater than the last for range reports: with From close 12 and To
        /// close 7 the IDs become 7 and 12. The stock-on-hand report is left out because its To box
        /// is hidden, so LastStockCloseID is -1 and a swap would replace the chosen close with -1.
        /// </summary>
        private void checkStockCloseOrder()
        {
            if (mReportType != reportType.StockOnHandClosed)
            {
                if (mStockCloseDetails.FirstStockCloseID > mStockCloseDetails.LastStockCloseID)
                {
                    int lClose1ID = mStockCloseDetails.FirstStockCloseID;

                    mStockCloseDetails.FirstStockCloseID = mStockCloseDetails.LastStockCloseID;
                    mStockCloseDetails.LastStockCloseID = lClose1ID;
                }
            }
        }

        /// <summary>
        /// Fits the form to the report: every case sets the height to 252, the form's minimum, and
        /// leaves only the close range box, the report name and the buttons in view. Only the
        /// stock-on-hand case hides the To box, which makes that report use a single close.
        /// </summary>
        private void setDesignView()
        {
            // Each report starts from this base state and the switch below hides what that report
            // does not use.
            groupBoxStockCloseRange.Visible = true;
            buttonGenerate.Enabled = true;
            checkBoxGroupBySubCategory.Visible = false;
            switch (mReportType)
            {
                case reportType.UnProcessedSales:
                    {
                        Height = 252;
                        // Places the close range box 6 pixels below the report name box, which
                        // ends at 72.
                        groupBoxStockCloseRange.Location = new System.Drawing.Point(12, 78);
                        ReportNameLabel.Text = "Unprocessed Sales";
                        groupBoxProducts.Visible = false;
                        groupBoxStorageAreas.Visible = false;
                        groupBoxIncludeDetails.Visible = false;
                        checkBoxExcludeNonStock.Visible = false;
                        checkBoxIncludeTransferedStockDetails.Visible = false;
                        comboBoxToStockClose.Visible = true;
                        checkBoxDisplayNonMovement.Visible = false;
                        break;
                    }
                // Same layout as the unprocessed-sales case; From and To both stay visible so the
                // user picks a range of closes.
                case reportType.kConsumedStockValuation:
                    {
                        // A close range (From and To) like the unprocessed sales.
                        Height = 252;
                        groupBoxStockCloseRange.Location = new System.Drawing.Point(12, 78);
                        ReportNameLabel.Text = "Consumed Stock Valuation";
                        groupBoxProducts.Visible = false;
                        groupBoxStorageAreas.Visible = false;
                        groupBoxIncludeDetails.Visible = false;
                        checkBoxExcludeNonStock.Visible = false;
                        checkBoxIncludeTransferedStockDetails.Visible = false;
                        comboBoxToStockClose.Visible = true;
                        checkBoxDisplayNonMovement.Visible = false;
                        break;
                    }
                case reportType.StockOnHandClosed:
                    {
                        Height = 252;
                        groupBoxStockCloseRange.Location = new System.Drawing.Point(12, 78);
                        ReportNameLabel.Text = "Stock Closed";
                        groupBoxProducts.Visible = false;
                        groupBoxStorageAreas.Visible = false;
                        groupBoxIncludeDetails.Visible = false;
                        checkBoxExcludeNonStock.Visible = false;
                        checkBoxIncludeTransferedStockDetails.Visible = false;
                        // Hiding the To box also makes buttonGenerate_Click skip its selection, so
                        // LastStockCloseID becomes -1 for this report.
                        comboBoxToStockClose.Visible = label2.Visible = false;
                        checkBoxDisplayNonMovement.Visible = false;
                        break;
                    }
            }
        }

        /// <summary>
        /// Fills the storage area list with an "&lt; ALL &gt;" entry carrying ID -1, followed by
        /// each active storage area from the cache.
        /// </summary>
        private void loadStorageAreas()
        {
            SdlCache.ComboStruct lComboStruct;

            lComboStruct = new SdlCache.ComboStruct();
            StorageAreasComboBox.BeginUpdate();
            StorageAreasComboBox.Items.Clear();
            lComboStruct.mDesc = "< ALL >";
            lComboStruct.mID = -1;
            StorageAreasComboBox.Items.Add(lComboStruct);
            // ToList takes the filtered cache entries before any item is added to the combo box.
            foreach (StorageArea lStockArea in SdlCache.StorageAreas.Where(S => S.IsActive).ToList())
            {
                lComboStruct.mDesc = lStockArea.Name;
                lComboStruct.mID = lStockArea.AreaID;
                StorageAreasComboBox.Items.Add(lComboStruct);
            }
            StorageAreasComboBox.EndUpdate();
            // Sorting is switched on after all items are in, so the list is sorted once rather
            // than as each item is added.
            StorageAreasComboBox.Sorted = true;
            StorageAreasComboBox.Text = "< ALL >";
        }

        /// <summary>
        /// Fills the product list with "&lt; ALL &gt;" (ID -1) and every active product whose type
        /// is neither accommodation nor conference; while the exclude check box is ticked, only
        /// stock items are kept.
        /// </summary>
        private void loadProducts()
        {
            SdlCache.ComboStruct lComboStruct;

            lComboStruct = new SdlCache.ComboStruct();
            ProductsComboBox.BeginUpdate();
            ProductsComboBox.Items.Clear();
            lComboStruct.mDesc = "< ALL >";
            lComboStruct.mID = -1;
            ProductsComboBox.Items.Add(lComboStruct);
            foreach (SdhProduct lProduct in SdlCache.Products.Where(
                                                 P => !(SdlCache.IsTypeAccommodation(P.ProductTypeID) ||
                                                        SdlCache.IsTypeConference(P.ProductTypeID)) &&
                                                        (checkBoxExcludeNonStock.Checked ? P.IsStockItem : true) &&
                                                        P.IsActive).ToList())
            {
                lComboStruct.mID = lProduct.ProductID;
                lComboStruct.mDesc = lProduct.Description;
                ProductsComboBox.Items.Add(lComboStruct);
            }
            ProductsComboBox.EndUpdate();
            ProductsComboBox.Sorted = true;
            // Index 0 is taken after sorting, so the selection is whichever entry sorts first.
            ProductsComboBox.SelectedIndex = 0;
        }

        /// <summary>
        /// Lists every closing stock entry in both the From and To boxes as "ID - date time",
        /// keeping the ID in mID. When pSelectedStockCloseID is positive and found, both boxes
        /// select it: for closes 3, 5 and 8 and a wanted ID of 5, both select index 1. An empty
        /// list leaves the boxes untouched, which the Load handler reports for the consumed stock
        /// report.
        /// </summary>
        private void loadStockCloses(int pSelectedStockCloseID)
        {
            System.Collections.Generic.List<StockCloseStockCloseListItem> lClosingStockList = SdlDB.DBServer.GetClosingStockList();

            if (lClosingStockList.Count > 0)
            {
                comboBoxFromStockClose.BeginUpdate();
                comboBoxFromStockClose.Items.Clear();
                comboBoxToStockClose.BeginUpdate();
                comboBoxToStockClose.Items.Clear();
                int lDayEndID;
                string lDayEndString;
                SdlCache.ComboStruct lItem = new SdlCache.ComboStruct();
                // Counts items as they are added, so a matching close can be selected by its
                // position.
                int lIndex = 0;

                foreach (StockCloseStockCloseListItem lClosingStock in lClosingStockList)
                {
                    lDayEndID = lClosingStock.ClosingStockListID;
                    lDayEndString = lDayEndID + " - " + lClosingStock.CloseDate.ToString("dd/MM/yyyy HH:mm:ss");
                    lItem.mID = lDayEndID;
                    lItem.mDesc = lDayEndString;
                    comboBoxFromStockClose.Items.Add(lItem);
                    lItem.mID = lDayEndID;
                    lItem.mDesc = lDayEndString;
                    comboBoxToStockClose.Items.Add(lItem);
                    // IDs of zero or less mean no preselection, so the loop only adds items.
                    if (pSelectedStockCloseID > 0)
                    {
                        if (lDayEndID == pSelectedStockCloseID)
                        {
                            comboBoxFromStockClose.SelectedIndex = lIndex;
                            comboBoxToStockClose.SelectedIndex = lIndex;
                        }
                    }
                    lIndex++;
                }
                comboBoxFromStockClose.EndUpdate();
                comboBoxToStockClose.EndUpdate();
                // SelectedIndex is -1 when nothing matched, and <= 0 also catches index 0, so any
                // missing selection falls back to the first close in the list.
                if ((comboBoxFromStockClose.Items.Count > 0) && (comboBoxFromStockClose.SelectedIndex <= 0)) comboBoxFromStockClose.SelectedIndex = 0;
                if ((comboBoxToStockClose.Items.Count > 0) && (comboBoxToStockClose.SelectedIndex <= 0)) comboBoxToStockClose.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// The stock close chosen in the From (1) or To (2) combo box, or -1 when that box is
        /// hidden or nothing is chosen.
        /// </summary>
        private int getSelectedComboBoxItem(int pComboBox)
        {
            // A value of 1 reads the From copy; any other value reads the To copy.
            System.Object lItem = pComboBox == 1 ? mComboboxFromSelectedItem : mComboboxToSelectedItem;
            if (lItem == null)
                return -1;
            // The stored item is cast back to a ComboStruct to read the close ID it carries.
            return ((SdlCache.ComboStruct)lItem).mID;
        }

        /// <summary>
        /// Turns the visible selections into the close range and starts the report. For unprocessed
        /// sales with From 7 and To 12, the IDs stay 7 and 12, the start date is close 7's date and
        /// the end date close 12's, so sales after close 7 up to and including close 12 are listed.
        /// </summary>
        private void buttonGenerate_Click(object sender, EventArgs e)
        {
            // Clearing first makes a hidden combo box leave null in its copy, not the selection of
            // an earlier click.
            mComboboxSelectedStorageArea = null;
            mComboboxSelectedProduct = null;
            mComboboxFromSelectedItem = null;
            mComboboxToSelectedItem = null;
            mComboboxSelectedStorageArea = StorageAreasComboBox.SelectedItem;
            mComboboxSelectedProduct = ProductsComboBox.SelectedItem;
            // Only visible boxes are read, so a hidden To box gives LastStockCloseID -1 through
            // getSelectedComboBoxItem.
            if (comboBoxFromStockClose.Visible) mComboboxFromSelectedItem = comboBoxFromStockClose.SelectedItem;
            if (comboBoxToStockClose.Visible) mComboboxToSelectedItem = comboBoxToStockClose.SelectedItem;

            mStockCloseDetails.FirstStockCloseID = getSelectedComboBoxItem(1);
            mStockCloseDetails.LastStockCloseID = getSelectedComboBoxItem(2);
            // The swap must come before the dates are read, so that each date belongs to the ID it
            // sits beside.
            checkStockCloseOrder();
            // With no From close selected, or for the unprocessed sales the To close itself (the
            // sales of that one close), the lower bound falls back to the SQL minimum date,
            // which the block below then narrows; the sentinel must match the one getCloseDate
            // returns for an unknown ID.
            mStockCloseDetails.FirstStockCloseDate = mStockCloseDetails.FirstStockCloseID > 0 && (mStockCloseDetails.FirstStockCloseID != mStockCloseDetails.LastStockCloseID || mReportType != reportType.UnProcessedSales) ? getCloseDate(mStockCloseDetails.FirstStockCloseID) : SqlDateTime.MinValue.Value;
            // For the stock-on-hand report the To ID is -1, so this date is the SQL minimum, which
            // that report never reads.
            mStockCloseDetails.LastStockCloseDate = getCloseDate(mStockCloseDetails.LastStockCloseID);
            // With From and To both 12 in the unprocessed-sales report, the start becomes the date
            // of close 11; with a To ID of 1 or less, the start is one month before the end date.
            // When the ID one lower has no row, getCloseDate returns the SQL minimum again and the
            // start stays there.
            if (mStockCloseDetails.FirstStockCloseDate == SqlDateTime.MinValue.Value)
            {
                if (mStockCloseDetails.LastStockCloseID > 1)
                {
                    mStockCloseDetails.FirstStockCloseDate = getCloseDate(mStockCloseDetails.LastStockCloseID - 1);
                }
                else
                {
                    mStockCloseDetails.FirstStockCloseDate = mStockCloseDetails.LastStockCloseDate.AddMonths(-1);
                }
            }
            generateReport();
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Asks for confirmation first, and nothing runs on No. On Yes the report runs on a new
        /// thread, which .NET creates as a foreground thread, so the process stays up until the
        /// report finishes.
        /// </summary>
        private void generateReport()
        {
            if (MessageBox.Show(this, "This report may take a while to generate and will do so in the background. \nContinue?", "Generate", MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
            {
                Thread lThread = new Thread(() =>
                {
                    generateReportThread();
                });
                lThread.Start();
            }
        }
        /// <summary>
        /// A mutable struct held in a field: statements such as
        /// mStockCloseDetails.FirstStockCloseID = x change the field itself, whereas a copy held in
        /// a local would not carry changes back. The code uses ID -1 for no close and reads the
        /// dates from SdClosingStockList.CloseDate through getCloseDate.
        /// </summary>
        public struct StockCloseDetails
        {
            public int FirstStockCloseID;
            public DateTime FirstStockCloseDate;
            public int LastStockCloseID;
            public DateTime LastStockCloseDate;
        }
        /// <summary>
        /// Builds the sheet for mReportType from the close range and opens it. Each branch follows
        /// the same shape: create the workbook, write the title rows, set up each column's width,
        /// font size, alignment and format while writing its header, write one row per record, then
        /// call showExcel. An exception anywhere in a branch is caught below and ends the thread.
        /// </summary>
        private void generateReportThread()
        {
            string lSQL;
            DBParam lParam;
            // One parameter list per run; the branches that query by date add their own @StartDate
            // and @EndDate to it.
            System.Collections.Generic.List<DBParam> lParams = new System.Collections.Generic.List<DBParam>();

            try
            {
                DataTable lDT;
                int lRow;
                int lCol;
                int lReservationID;
                int lAccountID;
                // Reused for each row and set from the cache for the product being written.
                SdhProduct lSpecificProductDetails = null;
                SdhProduct lToProductDetails = null;

                switch (mReportType)
                {
                    case reportType.StockOnHandClosed:
                        {
                            // Only the first ID is read: the close chosen in the From box, or the
                            // one passed to the constructor.
                            int lStockCloseID = mStockCloseDetails.FirstStockCloseID;
                            List<StockCloseOnHandDetailsStockCloseProduct> lStockCloseProducts = SdlDB.DBServer.GetStockCloseReportData(lStockCloseID);

                            // The close ID goes into both the workbook name and the header text.
                            mExcelView = new ClosedXML("Stock Close - " + lStockCloseID);
                            lRow = mExcelView.setHeader("Stock Close : " + lStockCloseID.ToString());
                            // Steps back one row from the row setHeader returns before writing the
                            // description.
                            lRow--;
                            lCol = 1;
                            // The lRow++ inside the call writes on the current row and then moves
                            // to the next one.
                            mExcelView.setCellValue(lRow++, lCol, "This report produces an analysis of your stock on hand at the time the close was created.");
                            lRow++;
                            // Header row: the 15 columns below are set up left to right, each with
                            // its width, font size 8, alignment and, for money columns, the
                            // currency format.
                            lCol = 1;
                            mExcelView.setRowFontBold(lRow);
                            mExcelView.setColWidth(lCol, 20);
                            mExcelView.setColFontSize(lCol, 8);
                            mExcelView.setColAlignment(lCol, HorizontalAlignment.Left);
                            mExcelView.setCellValue(lRow, lCol, "Product");
                            lCol++;
                            mExcelView.setColWidth(lCol, 20);
                            mExcelView.setColFontSize(lCol, 8);
                            mExcelView.setColAlignment(lCol, HorizontalAlignment.Left);
                            mExcelView.setCellValue(lRow, lCol, "Product Description");
                            lCol++;
                            mExcelView.setColWidth(lCol, 20);
                            mExcelView.setColFontSize(lCol, 8);
                            mExcelView.setColAlignment(lCol, HorizontalAlignment.Left);
                            mExcelView.setCellValue(lRow, lCol, "Storage Area");
                            lCol++;
                            mExcelView.setColWidth(lCol, 14);
                            mExcelView.setColFontSize(lCol, 8);
                            mExcelView.setColAlignment(lCol, HorizontalAlignment.Left);
                            mExcelView.setCellValue(lRow, lCol, "Full Master Units");
                            lCol++;
                            mExcelView.setColWidth(lCol, 20);
                            mExcelView.setColFontSize(lCol, 8);
                            // This is the one column here that keeps the default alignment.
                            mExcelView.setCellValue(lRow, lCol, "Smaller Units (Excludes Full Units)");
                            lCol++;
                            mExcelView.setColWidth(lCol, 20);
                            mExcelView.setColFontSize(lCol, 8);
                            mExcelView.setColAlignment(lCol, HorizontalAlignment.Left);
                            mExcelView.setCellValue(lRow, lCol, "Total Smaller Units (Smaller + Full)");
                            lCol++;
                            mExcelView.setColWidth(lCol, 25);
                            mExcelView.setColFontSize(lCol, 8);
                            mExcelView.setColAlignment(lCol, HorizontalAlignment.Left);
                            mExcelView.setColFormat(lCol, mExcelView.getCurrencyFormat());
                            mExcelView.setCellValue(lRow, lCol, "Total Cost Value (Excl.)");
                            lCol++;
                            mExcelView.setColWidth(lCol, 20);
                            mExcelView.setColFontSize(lCol, 8);
                            mExcelView.setColAlignment(lCol, HorizontalAlignment.Left);
                            mExcelView.setColFormat(lCol, mExcelView.getCurrencyFormat());
                            mExcelView.setCellValue(lRow, lCol, "Average Cost Price (Excl.)");
                            lCol++;
                            mExcelView.setColWidth(lCol, 16);
                            mExcelView.setColFontSize(lCol, 8);
                            mExcelView.setColAlignment(lCol, HorizontalAlignment.Left);
                            mExcelView.setColFormat(lCol, mExcelView.getCurrencyFormat());
                            mExcelView.setCellValue(lRow, lCol, "Last Cost Price (Excl.)");
                            lCol++;
                            mExcelView.setColWidth(lCol, 20);
                            mExcelView.setColFontSize(lCol, 8);
                            mExcelView.setColAlignment(lCol, HorizontalAlignment.Left);
                            mExcelView.setColFormat(lCol, mExcelView.getCurrencyFormat());
                            mExcelView.setCellValue(lRow, lCol, "Selling Price (Excl.)");
                            lCol++;
                            mExcelView.setColWidth(lCol, 25);
                            mExcelView.setColFontSize(lCol, 8);
                            mExcelView.setColAlignment(lCol, HorizontalAlignment.Left);
                            mExcelView.setColFormat(lCol, mExcelView.getCurrencyFormat());
                            mExcelView.setCellValue(lRow, lCol, "Total Selling Value (Excl.)");
                            lCol++;
                            mExcelView.setColWidth(lCol, 25);
                            mExcelView.setColFontSize(lCol, 8);
                            mExcelView.setColAlignment(lCol, HorizontalAlignment.Left);
                            mExcelView.setColFormat(lCol, mExcelView.getCurrencyFormat());
                            mExcelView.setCellValue(lRow, lCol, "Gross Profit (Excl.) / Smaller Unit");
                            lCol++;
                            mExcelView.setColWidth(lCol, 25);
                            mExcelView.setColFontSize(lCol, 8);
                            mExcelView.setColAlignment(lCol, HorizontalAlignment.Left);
                            mExcelView.setColFormat(lCol, mExcelView.getCurrencyFormat());
                            mExcelView.setCellValue(lRow, lCol, "Gross Profit (Excl.)");
                            lCol++;
                            mExcelView.setColWidth(lCol, 25);
                            mExcelView.setColFontSize(lCol, 8);
                            mExcelView.setColAlignment(lCol, HorizontalAlignment.Left);
                            mExcelView.setColFormat(lCol, mExcelView.getCurrencyFormat());
                            mExcelView.setCellValue(lRow, lCol, "Gross Profit % / Smaller Unit");
                            lCol++;
                            mExcelView.setColWidth(lCol, 25);
                            mExcelView.setColFontSize(lCol, 8);
                            mExcelView.setColAlignment(lCol, HorizontalAlignment.Left);
                            mExcelView.setCellValue(lRow, lCol, "Gross Profit % (Excl.)");
                            lRow++;
                            lRow++;
                            lCol = 1;
                            // Set once the "Bulk Products" heading is written, so that heading
                            // appears at most once.
                            bool lAddedBulkRow = false;
                            mExcelView.setRowFontBold(lRow);
                            mExcelView.setCellValue(lRow, lCol, "Non-Bulk Products");
                            lRow++;

                            foreach (StockCloseOnHandDetailsStockCloseProduct lProduct in lStockCloseProducts)
                            {
                                lCol = 1;
                                lSpecificProductDetails = SdlCache.GetProduct(lProduct.ProductID);
                                lToProductDetails = null;
                                // Looked up only when the product names a smaller-unit product
                                // with a positive ID; otherwise it stays null, which the unit text
                                // below checks.
                                if (lSpecificProductDetails.SmallUnitsProductID > 0) lToProductDetails = SdlCache.GetProduct(lSpecificProductDetails.SmallUnitsProductID);
                                // The heading goes in before the first bulk product met. Rows keep
                                // the order GetStockCloseReportData returns, so every later
                                // product, bulk or not, sits under this heading.
                                if (!lAddedBulkRow && lSpecificProductDetails.IsBulkProduct)
                                {
                                    lAddedBulkRow = true;
                                    lRow++;
                                    mExcelView.setRowFontBold(lRow);
                                    mExcelView.setCellValue(lRow, lCol, "Bulk Products");
                                    lRow++;
                                }
                                mExcelView.setCellValue(lRow, lCol++, lSpecificProductDetails.Name);
                                mExcelView.setCellValue(lRow, lCol++, lSpecificProductDetails.Description);
                                mExcelView.setCellValue(lRow, lCol++, SdlCache.GetStorageAreaName(lProduct.StorageAreaID));
                                // Quantities use "0.####", up to four decimals without trailing
                                // zeros: 2.5 gives "2.5" and 3 gives "3".
                                mExcelView.setCellValue(lRow, lCol++, lProduct.MasterUnits.ToString("0.####") + " x " + SdlCache.GetProductMeasurementString(lSpecificProductDetails));
                                mExcelView.setCellValue(lRow, lCol++, lProduct.SmallerUnits.ToString("0.####") + (lToProductDetails != null ? " x " + SdlCache.GetProductMeasurementString(lToProductDetails) : ""));
                                // Unit suffix for the total column, chosen by measurement type
                                // when the product has no smaller-unit product.
                                string lToString = "";
                                // Type 1 is written in ml or litres: a bulk product counts in
                                // single litres; otherwise a SalesQuantity below 1000 is shown in
                                // ml, so 750 gives " x 750 ml", and larger amounts are divided by
                                // 1000 into litres.
                                if (lSpecificProductDetails.MeasurementTypeID == 1 && lSpecificProductDetails.SmallUnitsProductID < 0)
                                {
                                    if (lSpecificProductDetails.IsBulkProduct)
                                    {
                                        lToString = " x 1 litre";
                                    }
                                    else
                                    {
                                        lToString = " x " + (lSpecificProductDetails.SalesQuantity < 1000 ? lSpecificProductDetails.SalesQuantity.ToString() + " ml" : (lSpecificProductDetails.SalesQuantity / 1000).ToString() + " litre");
                                    }
                                }
                                else
                                {
                                    // Type 2 is written in mg, g or kg: a bulk product counts in
                                    // single kilograms; otherwise 500 gives " x 500 mg", 250000
                                    // gives " x 250 g" and 2000000 gives " x 2 kg".
                                    if (lSpecificProductDetails.MeasurementTypeID == 2 && lSpecificProductDetails.SmallUnitsProductID < 0)
                                    {
                                        if (lSpecificProductDetails.IsBulkProduct)
                                        {
                                            lToString = " x 1 kg";
                                        }
                                        else
                                        {
                                            lToString = " x " + (lSpecificProductDetails.SalesQuantity < 1000000 ? (lSpecificProductDetails.SalesQuantity > 999 ? (lSpecificProductDetails.SalesQuantity / 1000).ToString() + " g" : lSpecificProductDetails.SalesQuantity.ToString() + " mg") : (lSpecificProductDetails.SalesQuantity / 1000000).ToString() + " kg");
                                        }
                                    }
                                    else
                                    {
                                        // Any other case names the smaller-unit product, or falls
                                        // back to the product's own measurement type text.
                                        lToString = lToProductDetails != null ? " x " + lToProductDetails.Name : " " + SdlCache.GetProductMeasurementTypeString(lSpecificProductDetails.ProductID);
                                    }
                                }
                                mExcelView.setCellValue(lRow, lCol++, lProduct.TotalMasterAndSmallerUnits.ToString("0.####") + lToString);
                                mExcelView.setCellValue(lRow, lCol++, lProduct.TotalCostPriceExcl.ToString("0.00"));
                                mExcelView.setCellValue(lRow, lCol++, lProduct.AverageCostPriceExcl.ToString("0.00"));
                                mExcelView.setCellValue(lRow, lCol++, lProduct.LastCostPriceExcl.ToString("0.00"));
                                // -1 marks a product with no selling price; both price columns get
                                // text so the later columns stay in their places.
                                if (lProduct.SellingPriceExcl == -1)
                                {
                                    mExcelView.setCellValue(lRow, lCol++, "Not Specified");
                                    mExcelView.setCellValue(lRow, lCol++, "Not Specified");
                                }
                                else
                                {
                                    mExcelView.setCellValue(lRow, lCol++, lProduct.SellingPriceExcl.ToString("0.00"));
                                    mExcelView.setCellValue(lRow, lCol++, lProduct.TotalSellingPriceExcl.ToString("0.00"));
                                }
                                mExcelView.setCellValue(lRow, lCol++, lProduct.GrossProfitSmallerUnitExcl.ToString("0.00"));
                                mExcelView.setCellValue(lRow, lCol++, lProduct.GrossProfitExcl.ToString("0.00"));
                                mExcelView.setCellValue(lRow, lCol++, lProduct.GrossProfitPercSmallerUnit.ToString("0.00") + "%");
                                mExcelView.setCellValue(lRow, lCol++, lProduct.GrossProfitPerc.ToString("0.00") + "%");
                                lRow++;
                            }
                            // Opens the finished workbook; the stock-on-hand branch ends here.
                            mExcelView.showExcel();
                            break;
                        }
                    case reportType.UnProcessedSales:
                        {
                            mExcelView = new ClosedXML("Sales & Stock Analysis - Unprocessed Sales");
                            lRow = mExcelView.setHeader("Sales & Stock Analysis - Unprocessed Sales");
                            lRow--;
                            lCol = 1;
                            // Shows "Stock Close : 7 - 12" for a range, or just "Stock Close : 12"
                            // when both IDs match.
                            mExcelView.setCellValue(lRow, lCol, "Stock Close : " + mStockCloseDetails.FirstStockCloseID.ToString() + (mStockCloseDetails.LastStockCloseID != mStockCloseDetails.FirstStockCloseID ? " - " + mStockCloseDetails.LastStockCloseID.ToString() : ""));
                            mExcelView.setRowFontBold(lRow++);
                            lRow++;
                            mExcelView.setCellValue(lRow++, lCol, "This report gives a list of all sales where the product being sold is stock controlled but the sale was not deducted from stock on hand (e.g. products sold from the reservation or conference systems)");
                            lRow++;
                            mExcelView.setCellValue(lRow, lCol, "Unprocessed Sales : ");
                            mExcelView.setRowFontBold(lRow++);
                            lRow++;
                            mExcelView.setRowFontBold(lRow);
                            mExcelView.setColWidth(lCol, 18);
                            mExcelView.setColFontSize(lCol, 8);
                            mExcelView.setColAlignment(lCol, HorizontalAlignment.Left);
                            mExcelView.setCellValue(lRow, lCol++, "Folio No.");
                            mExcelView.setColWidth(lCol, 18);
                            mExcelView.setColFontSize(lCol, 8);
                            mExcelView.setColAlignment(lCol, HorizontalAlignment.Left);
                            mExcelView.setCellValue(lRow, lCol++, "Account No.");
                            mExcelView.setColWidth(lCol, 17);
                            mExcelView.setColFontSize(lCol, 8);
                            mExcelView.setColAlignment(lCol, HorizontalAlignment.Left);
                            mExcelView.setCellValue(lRow, lCol++, "Product");
                            mExcelView.setColWidth(lCol, 17);
                            mExcelView.setColFontSize(lCol, 8);
                            mExcelView.setColAlignment(lCol, HorizontalAlignment.Left);
                            mExcelView.setCellValue(lRow, lCol++, "Description");
                            mExcelView.setColWidth(lCol, 17);
                            mExcelView.setColFontSize(lCol, 8);
                            mExcelView.setColAlignment(lCol, HorizontalAlignment.Left);
                            mExcelView.setCellValue(lRow, lCol++, "Sales Category");
                            mExcelView.setColWidth(lCol, 18);
                            mExcelView.setColFontSize(lCol, 8);
                            mExcelView.setColAlignment(lCol, HorizontalAlignment.Left);
                            mExcelView.setColFormat(lCol, mExcelView.getCurrencyFormat());
                            mExcelView.setCellValue(lRow, lCol++, "Avg. Unit Amount");
                            mExcelView.setColWidth(lCol, 18);
                            mExcelView.setColFontSize(lCol, 8);
                            mExcelView.setColAlignment(lCol, HorizontalAlignment.Left);
                            mExcelView.setCellValue(lRow, lCol++, "Quantity");
                            mExcelView.setColWidth(lCol, 18);
                            mExcelView.setColFontSize(lCol, 8);
                            mExcelView.setColAlignment(lCol, HorizontalAlignment.Left);
                            mExcelView.setColFormat(lCol, mExcelView.getCurrencyFormat());
                            mExcelView.setCellValue(lRow, lCol++, "Total Amount");
                            lRow++;

                            // Picks sales lines not yet taken off stock: the product is set, the
                            // line is not cancelled and was created after @StartDate up to and
                            // including @EndDate, its category is not a minibar type, the
                            // product's type is a POS type, and the product is a small product, a
                            // recipe or a stock item. Lines are grouped per reservation, account,
                            // product and category. Only booleans and the POS type number are
                            // built into the text; the dates go in as parameters.
                            lSQL = "SELECT T.ReservationID,T.AccountID,P.Name,P.Description,ISNULL((SELECT SdlProductTypes.Name FROM SdlProductTypes WHERE SdlProductTypes.ProductTypeID=T.CategoryID), 'Reservations/Conference') AS Category,AVG(T.UnitPrice) AS AvgUnitAmount,SUM(T.Quantity) AS Quantity,SUM(T.Amount) " +
                                            "FROM SdTransactions T " +
                                            "LEFT JOIN SdlProducts P ON T.ProductID = P.ProductID " +
                                            "WHERE T.StockUpdated=" + SdlDB.SQLBoolean(false) + " AND T.ProductID IS NOT NULL AND (SELECT SdlProductTypes.IsMiniBar FROM SdlProductTypes WHERE SdlProductTypes.ProductTypeID=T.CategoryID)=" + SdlDB.SQLBoolean(false) + " AND T.DateCreated > @StartDate AND T.DateCreated <= @EndDate AND T.Cancel_TransactionID IS NULL AND P.ProductTypeID IN (SELECT SdlProductTypes.ProductTypeID FROM SdlProductTypes WHERE SdlProductTypes.ProductTypeType=" + ((int)BelraBex.Enums.ProductTypeType.POS).ToString() + ") AND CAST((CASE WHEN P.IsSmallProduct=" + SdlDB.SQLBoolean(true) + " THEN " + SdlDB.SQLBoolean(true) + " ELSE CASE WHEN P.IsRecipe=" + SdlDB.SQLBoolean(true) + " THEN " + SdlDB.SQLBoolean(true) + " ELSE P.StockItem END END) AS INT)=" + SdlDB.SQLBoolean(true) + " " +
                                            "GROUP BY T.ReservationID,T.AccountID,P.Name,P.Description,T.CategoryID " +
                                            "ORDER BY T.ReservationID,T.AccountID,Category,P.Name";
                            // Only DateTime.MinValue, which the first constructor sets, brings in
                            // the latest close date; the Generate path falls back to
                            // SqlDateTime.MinValue, a different value, so its start date is used
                            // as it is.
                            lParam = new DBParam() { Name = "@StartDate", DBType = DbType.DateTime, Value = mStockCloseDetails.FirstStockCloseDate != DateTime.MinValue ? mStockCloseDetails.FirstStockCloseDate : getPreviousCloseDate() };
                            lParams.Add(lParam);
                            lParam = new DBParam() { Name = "@EndDate", DBType = DbType.DateTime, Value = mStockCloseDetails.LastStockCloseDate };
                            lParams.Add(lParam);
                            // Columns are read by position in SELECT order: reservation, account,
                            // name, description, category, average unit price, quantity and total
                            // amount.
                            lDT = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(lSQL, lParams));
                            foreach (DataRow lRsDetails in lDT.Rows)
                            {
                                lCol = 1;
                                // A reservation ID of zero or less leaves the Folio cell blank;
                                // the account column works the same way but shows the cached
                                // account name.
                                lReservationID = SdlDB.SQLGetId(lRsDetails[0]);
                                mExcelView.setCellValue(lRow, lCol++, lReservationID > 0 ? lReservationID.ToString() : "");
                                lAccountID = SdlDB.SQLGetId(lRsDetails[1]);
                                mExcelView.setCellValue(lRow, lCol++, lAccountID > 0 ? SdlCache.GetAccountName(lAccountID) : "");
                                mExcelView.setCellValue(lRow, lCol++, SdlDB.SQLGetString(lRsDetails[2]));
                                mExcelView.setCellValue(lRow, lCol++, SdlDB.SQLGetString(lRsDetails[3]));
                                mExcelView.setCellValue(lRow, lCol++, SdlDB.SQLGetString(lRsDetails[4]));
                                mExcelView.setCellValue(lRow, lCol++, SdlDB.SQLGetDecimal(lRsDetails[5]));
                                mExcelView.setCellValue(lRow, lCol++, SdlDB.SQLGetDecimal(lRsDetails[6]));
                                mExcelView.setCellValue(lRow, lCol++, SdlDB.SQLGetDecimal(lRsDetails[7]));
                                lRow++;
                            }
                            mExcelView.showExcel();
                            break;
                        }
                    case reportType.kConsumedStockValuation:
                        {
                            // The stock used between two closes at cost (excl.): the first close's
                            // stock value, plus the goods received after it up to the last close
                            // (less returns and discounts), less the last close's stock value. Per
                            // product over all storage areas, so transfers cancel out.
                            Dictionary<int, decimal[]> lValues = new Dictionary<int, decimal[]>();
                            // Returns the product's array, creating a zeroed one on first use:
                            // slot 0 holds the opening value, 1 the goods received and 2 the
                            // closing value. A product that was only received therefore has
                            // opening and closing values of 0.
                            Func<int, decimal[]> lValue = id => lValues.ContainsKey(id) ? lValues[id] : (lValues[id] = new decimal[3]);
                            // Summed over all rows of the first close for each product, whatever
                            // their storage area.
                            foreach (StockCloseOnHandDetailsStockCloseProduct lProduct in SdlDB.DBServer.GetStockCloseReportData(mStockCloseDetails.FirstStockCloseID))
                                lValue(lProduct.ProductID)[0] += lProduct.TotalCostPriceExcl;
                            // Received value per product between the two close dates is (units
                            // received - units returned) x unit price - discount: 10 received and
                            // 2 returned at 5.00 with a 1.00 discount gives 39.00.
                            lSQL = "SELECT D.ProductID,SUM((D.NumUnitsReceived-D.NumUnitsReturned)*D.UnitPrice-D.Discount) FROM SdlGoodsReceivedHeader H INNER JOIN SdlGoodsReceivedDetail D ON D.OrderNumber=H.OrderNumber " +
                                "WHERE H.DateTimeReceived > @StartDate AND H.DateTimeReceived <= @EndDate GROUP BY D.ProductID";
                            // The start is exclusive and the end inclusive, the same window the
                            // unprocessed-sales query uses.
                            lParams.Add(new DBParam() { Name = "@StartDate", DBType = DbType.DateTime, Value = mStockCloseDetails.FirstStockCloseDate });
                            lParams.Add(new DBParam() { Name = "@EndDate", DBType = DbType.DateTime, Value = mStockCloseDetails.LastStockCloseDate });
                            foreach (DataRow lReceived in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(lSQL, lParams)).Rows)
                                lValue(SdlDB.SQLGetId(lReceived[0]))[1] += SdlDB.SQLGetDecimal(lReceived[1]);
                            // Closing values from the last close, added into slot 2.
                            foreach (StockCloseOnHandDetailsStockCloseProduct lProduct in SdlDB.DBServer.GetStockCloseReportData(mStockCloseDetails.LastStockCloseID))
                                lValue(lProduct.ProductID)[2] += lProduct.TotalCostPriceExcl;

                            mExcelView = new ClosedXML("Consumed Stock Valuation");
                            lRow = mExcelView.setHeader("Consumed Stock Valuation");
                            lRow--;
                            // The header always shows both IDs, even when they are the same.
                            mExcelView.setCellValue(lRow, 1, "Stock Close : " + mStockCloseDetails.FirstStockCloseID.ToString() + " - " + mStockCloseDetails.LastStockCloseID.ToString());
                            mExcelView.setRowFontBold(lRow++);
                            lRow++;
                            mExcelView.setCellValue(lRow++, 1, "This report values the stock used between the two closes: the stock on hand at the first close plus the goods received, less the stock on hand at the last close.");
                            lRow++;
                            mExcelView.setRowFontBold(lRow);
                            lCol = 1;
                            foreach (string lHeader in new[] { "Product", "Product Description", "Opening Stock Value (Excl.)", "Goods Received (Excl.)", "Closing Stock Value (Excl.)", "Consumed Stock Value (Excl.)" })
                            {
                                // The two text columns are 20 wide and the four money columns 25.
                                mExcelView.setColWidth(lCol, lCol <= 2 ? 20 : 25);
                                mExcelView.setColFontSize(lCol, 8);
                                mExcelView.setColAlignment(lCol, HorizontalAlignment.Left);
                                mExcelView.setCellValue(lRow, lCol++, lHeader);
                            }
                            lRow++;
                            decimal[] lTotals = new decimal[4];
                            // Products the cache does not return are left out of both the rows and
                            // the totals; the rest are ordered by their cached name.
                            foreach (KeyValuePair<int, decimal[]> lEntry in lValues.Where(v => SdlCache.GetProduct(v.Key) != null).OrderBy(v => SdlCache.GetProduct(v.Key).Name))
                            {
                                lSpecificProductDetails = SdlCache.GetProduct(lEntry.Key);
                                // The fourth amount is opening + received - closing: 100.00
                                // opening, 40.00 received and 60.00 closing give 80.00 consumed.
                                decimal[] lAmounts = { lEntry.Value[0], lEntry.Value[1], lEntry.Value[2], lEntry.Value[0] + lEntry.Value[1] - lEntry.Value[2] };
                                lCol = 1;
                                mExcelView.setCellValue(lRow, lCol++, lSpecificProductDetails.Name);
                                mExcelView.setCellValue(lRow, lCol++, lSpecificProductDetails.Description);
                                for (int i = 0; i < lAmounts.Length; i++)
                                {
                                    // Running totals for the four amounts, written on the row
                                    // beneath the last product.
                                    lTotals[i] += lAmounts[i];
                                    mExcelView.setCellValue(lRow, lCol++, lAmounts[i].ToString("0.00"));
                                }
                                lRow++;
                            }
                            mExcelView.setRowFontBold(lRow);
                            mExcelView.setCellValue(lRow, 2, "Totals :");
                            // Totals go in columns 3 to 6, under the four amount headers, with the
                            // label in column 2.
                            for (int i = 0; i < lTotals.Length; i++)
                                mExcelView.setCellValue(lRow, 3 + i, lTotals[i].ToString("0.00"));
                            mExcelView.showExcel();
                            break;
                        }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Date of the latest entry in SdClosingStockList by CloseDate, or SqlDateTime.MinValue
        /// when there is none; the unprocessed-sales report uses it as its start for the first
        /// constructor.
        /// </summary>
        private DateTime getPreviousCloseDate()
        {
            DateTime lResult = SqlDateTime.MinValue.Value;
            string lSQL = "SELECT TOP 1 CloseDate FROM SdClosingStockList ORDER BY CloseDate DESC";
            DataTable lDT = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(lSQL));

            if (lDT.Rows.Count > 0)
            {
                lResult = SdlDB.SQLGetDateTime(lDT.Rows[0].ItemArray[0]);
            }
            return lResult;
        }

        /// <summary>
        /// Looks up one close's date by ID; an ID with no row, such as -1, gives
        /// SqlDateTime.MinValue, which buttonGenerate_Click tests for.
        /// </summary>
        private DateTime getCloseDate(int pClosingStockListID)
        {
            DateTime result = SqlDateTime.MinValue.Value;
            var sql = "SELECT CloseDate FROM SdClosingStockList WHERE ClosingStockListID = @ClosingStockListID";
            var parameters = new List<DBParam>();
            parameters.Add(new DBParam() { Name = "@ClosingStockListID", DBType = DbType.Int32, Value = pClosingStockListID });
            var dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(sql, parameters));

            if (dt.Rows.Count > 0)
            {
                result = SdlDB.SQLGetDateTime(dt.Rows[0].ItemArray[0]);
            }
            return result;
        }

        /// <summary>
        /// Reads the Percentage of each tax linked to the product type; each row overwrites the
        /// result, so the last row returned wins, and no rows or an empty value give 0.
        /// decimal.Parse uses the current culture.
        /// </summary>
        private decimal getTaxPercent(int productTypeID)
        {
            var result = 0.00m;

            var sql = "SELECT Percentage FROM SdlTaxes sdt INNER JOIN SxProductTypeTax sxt ON sdt.TaxID = sxt.TaxID WHERE sxt.ProductTypeID = @ProductTypeID";
            var parameters = new List<DBParam>();
            parameters.Add(new DBParam() { Name = "@ProductTypeID", DBType = DbType.Int32, Value = productTypeID });
            var dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(sql, parameters));

            foreach (DataRow row in dt.Rows)
            {
                result = (row[0].ToString().Length > 0 ? decimal.Parse(row[0].ToString()) : 0.00m);
            }
            return result;
        }

        private void checkBoxExcludeNonStock_CheckedChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The check only applies to kConsumedStockValuation: the enum gives UnProcessedSales 0,
        /// StockOnHandClosed 1 and, counting on from the alias before it, kConsumedStockValuation
        /// 2, and every alias equals one of the first two. With no close listed, the handler shows
        /// an error and closes the form.
        /// </summary>
        private void SalesStockAnalysis_Load(object sender, EventArgs e)
        {
            if (mReportType != reportType.UnProcessedSales && mReportType != reportType.StockOnHandClosed)
            {
                // The list is empty when GetClosingStockList returned nothing, or after the first
                // constructor, which does not load it.
                if (comboBoxFromStockClose.Items == null || comboBoxFromStockClose.Items.Count <= 0)
                {
                    MessageBox.Show(this, "Cannot generate 'Sales and Stock Analysis' reports without day ends with a closing stock.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    Close();
                }
            }
        }
    }
}
