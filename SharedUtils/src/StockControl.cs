/*
 * Sets up one dialog for many stock reports. A constructor picks the report type, then shows,
 * hides, moves and relabels controls on a single shared designer layout and fills the combo boxes
 * from SdlCache and the database. The Generate button runs generateReport. The other members write
 * blocks of a sheet through a ClosedXML object, using either the excelView field with the
 * mRow/mCol cursor or a row passed by ref, and they work out costs, tax and variances. A static
 * method builds the stock take variance sheet on its own, without a dialog. Lists that depend on
 * each other must load in order: storage areas before the categories that filter on them, and
 * categories before subcategories. Handlers reload the dependent lists when a picker, the stock
 * take list or a combo changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using DorraVan;
using BelraBex;
using SemperWCF = BelraBex;

namespace SharedUtils
{
    using SdlCache = JalvaVel.SdlCache;
    using ClosedXML = DorraVan.ClosedXML;
    public partial class StockControl : FormTemplate
    {
        /// <summary>
        /// Names the report to lay out. Both constructors switch on it. Members without an
        /// initializer take the previous value plus one, so GrossProfit is 0, IssuedStock is 5 and
        /// ProductList is 32.
        /// </summary>
        public enum reportType
        {
            GrossProfit,
            Top20,
            BottomMovers,
            HighestProfitItems,
            /// <summary>
            /// StockProfitCalculator has no case in the first constructor's switch, so it opens
            /// with the designer layout and the designer's large size.
            /// </summary>
            StockProfitCalculator,
            IssuedStock,
            IssuedStockPerUsers,
            GoodsReceived,
            GoodsReceivedPerSupplier,
            GoodsReceivedPerCategory,
            IncomeAnalysisByCategory,
            IncomeAnalysis,
            PrepSheet,
            StockLoss,
            VoidTrans,
            /// <summary>
            /// StockOnHand is 15. Four of the menu names below share this value, so any check
            /// against StockOnHand also matches them.
            /// </summary>
            StockOnHand,
            StockTakeStorageAreaVariance,
            RecordStockTake,
            StockListReport,
            /// <summary>
            /// RecordStockTake (17) and StockListReport (18) are set up by the (report, schedule,
            /// area) constructor, not by the switch in the first one.
            /// </summary>
            StockTransfer,
            StockTakeVariance,
            StockOnHandDetailed,
            StockMargins,
            GetOrderBy,
            GoodsReturned,
            StockOnHandPerProduct,
            RecipeProducts,
            IssuedStockByReason,
            IssuedStockByStorageArea,
            Pricelist,
            IncomeByType,
            PromotionalLoss,
            ProductList,
            // Menu names for reports above (same report under another name).
            StockRemaining = StockOnHand,
            /// <summary>
            /// An alias has the value of its target, so the switch case for StockOnHand also
            /// handles StockRemaining, StockRemainingSummary, StockAvailability and
            /// StockStoreRemaining. A separate case label for an alias would not compile because it
            /// repeats a value. ToString on a shared value may return any of the names that hold
            /// it.
            /// </summary>
            StockRemainingSummary = StockOnHand,
            StockVarianceSummary = StockTakeVariance,
            StockAvailability = StockOnHand,
            StockStoreRemaining = StockOnHand,
            StockVarianceMovements = StockTakeStorageAreaVariance,
            // Menu reports of the stock movements (generateReport: reportStockMovements).
            StockPeriodUsage = ProductList + 1,
            /// <summary>
            /// StockPeriodUsage is pinned to ProductList + 1, which is 33. Left implicit, it would
            /// follow StockVarianceMovements (16) and take 17, the value of RecordStockTake. The
            /// values then run from StockHistory at 34 to StockUsage at 43, all distinct, so their
            /// names can be printed by the regex in the constructor.
            /// </summary>
            StockHistory,
            StockMovementHistory,
            StockMovementSummary,
            StockMovementSummaryRestricted,
            StockTransactions,
            StockLineItemMovement,
            StockLineItemMovementRestricted,
            StockSpecificLineItemMovement,
            StockGuestMovementsSummary,
            StockUsage,
            // Menu reports that have no body in generateReport: nothing in the code or the
            // database says what they hold.
            StockCostChange,
            /// <summary>
            /// The block from StockCostChange (44) to GiftVoucherReport (55) has no case in the
            /// first constructor's switch, so these dialogs keep the designer layout and size.
            /// </summary>
            StockCostAdjustment,
            StockAutoOrder,
            ManualInsertNLCReport,
            StockPendingDirectCreditReport,
            StockAudit,
            StockJournal,
            StockJournal2,
            StockCustomReport1,
            StockCustomReport2,
            StockCustomReport3,
            GiftVoucherReport
        }

        /// <summary>
        /// Values 0 to 3 in declaration order. None is 0, so it is what GetOrderByType holds until
        /// it is assigned.
        /// </summary>
        public enum OrderByType
        {
            None,
            Product,
            Category,
            CategorySubCategory
        }

        /// <summary>
        /// Public read/write auto-property. It starts as OrderByType.None because that member has
        /// the value 0.
        /// </summary>
        public OrderByType GetOrderByType { get; set; }

        /// <summary>
        /// Set first in both constructors. The Generate, picker and list handlers all branch on it.
        /// </summary>
        public reportType mReportType;
        /// <summary>
        /// The sheet that insertValues, printStockTakeHeaders and printIncomeByTypeData write into.
        /// It has to be assigned before any of them runs, because calling a method through a null
        /// field throws a NullReferenceException.
        /// </summary>
        ClosedXML excelView;
        /// <summary>
        /// Shared row and column cursor for printIncomeByTypeData. Both start at 1. That method
        /// resets mCol on every row but only ever moves mRow forward, so sections stack down the
        /// sheet.
        /// </summary>
        int mRow = 1, mCol = 1;
        /// <summary>
        /// Set only by the (report, schedule, area) constructor. An instance built with the other
        /// constructor leaves both at 0.
        /// </summary>
        int mScheduleID, mProductTypeStorageAreaID;
        /// <summary>
        /// The filter text passed to the first constructor, stored as given. It defaults to an
        /// empty string.
        /// </summary>
        string mFilterStr;
        /// <summary>
        /// Decides whether StockOnHandDetailed shows its filter form (true) or generates at once
        /// from the constructor (false, the default).
        /// </summary>
        bool mShowStockOnHandForm;

        /// <summary>
        /// Fields are stored before InitializeComponent, so they already hold their values when
        /// controls are created and handlers are wired. Every control access must come after
        /// InitializeComponent, because that is where the controls are made.
        /// </summary>
        public StockControl(reportType pReportType, string pFilterString = "", bool pShowStockOnHandForm = false)
        {
            mShowStockOnHandForm = pShowStockOnHandForm;
            mFilterStr = pFilterString;
            mReportType = pReportType;
            InitializeComponent();
            // The designer leaves the product flag group visible, so it is hidden here for every
            // report; only the ProductList case shows it again.
            groupBoxProdListInclude.Visible = false;

            // Digits only, with a length limit equal to the digit count of int.MaxValue (10).
            FennolioValidateText.initialise(NumberTextBox, int.MaxValue.ToString().Length, "0-9", false);
            // Each case shows only the inputs its report uses, relabels and moves shared controls,
            // and resizes the form from the designer's 1114 by 1071 client area. Height and Width
            // here are the outer window size. Value assignments on the pickers fire the
            // ValueChanged handlers wired in InitializeComponent.
            switch (mReportType)
            {
                // Gross profit takes dates with times. Both pickers therefore move 20 pixels left
                // and grow 20 pixels to fit the longer format, and the created/effective date
                // choice appears under them.
                case reportType.GrossProfit:
                    NumberLabel.Visible = NumberTextBox.Visible = false;
                    DateGroupBox.Visible = true;
                    DateGroupBox.Location = new Point(132, 139);
                    this.Height = 250;
                    this.Width = 301;
                    // The start picker moves first, then the end picker copies the start's new X,
                    // so both end up at 113 (133 - 20). The two lines must stay in this order.
                    StartDatePicker.Location = new Point(StartDatePicker.Location.X - 20, StartDatePicker.Location.Y);
                    EndDatePicker.Location = new Point(StartDatePicker.Location.X, EndDatePicker.Location.Y);
                    // The labels follow the same pattern: the end label takes the start label's
                    // shifted X, not its own designer X minus 20.
                    StartDateLabel.Location = new Point(StartDateLabel.Location.X - 20, StartDateLabel.Location.Y);
                    EndDateLabel.Location = new Point(StartDateLabel.Location.X, EndDateLabel.Location.Y);
                    StartDatePicker.CustomFormat = "dd MMMM yyyy HH:mm";
                    EndDatePicker.CustomFormat = "dd MMMM yyyy HH:mm";
                    // The chained assignment evaluates the right side once. 149 + 20 = 169 goes to
                    // StartDatePicker.Width and then the same 169 to EndDatePicker.Width.
                    EndDatePicker.Width = StartDatePicker.Width = StartDatePicker.Width + 20;
                    // Start becomes today at 00:00. The end picker still holds the current time
                    // from its default, so the start handler sees end after start and leaves end
                    // alone.
                    StartDatePicker.Value = DateTime.Now.Date;
                    ReportNameLabel.Text = "Gross Profit";
                    break;

                // Same date-group layout as gross profit, but without the time format or the
                // picker shift, and the count box is hidden.
                case reportType.Top20:
                    NumberLabel.Visible = NumberTextBox.Visible = false;
                    DateGroupBox.Visible = true;
                    DateGroupBox.Location = new Point(132, 139);
                    this.Height = 250;
                    this.Width = 301;
                    ReportNameLabel.Text = "Top 20 Selling Products";
                    break;

                // Unlike Top20, the count box stays visible. It moves below the date group, to y
                // 184 beside its label at y 180, and inputOK checks what is typed there.
                case reportType.BottomMovers:
                    DateGroupBox.Visible = true;
                    DateGroupBox.Location = new Point(132, 139);
                    NumberLabel.Location = new Point(9, 180);
                    NumberTextBox.Location = new Point(162, 184);
                    ReportNameLabel.Text = "Bottom Movers";
                    this.Height = 274;
                    this.Width = 301;
                    break;

                // Same layout and size as BottomMovers; only the title text differs.
                case reportType.HighestProfitItems:
                    DateGroupBox.Visible = true;
                    ReportNameLabel.Text = "Highest Profit Items";
                    DateGroupBox.Location = new Point(132, 139);
                    NumberLabel.Location = new Point(9, 180);
                    NumberTextBox.Location = new Point(162, 184);
                    this.Height = 274;
                    this.Width = 301;
                    break;

                // Shows the user filter. loadUsers fills it with < ALL > (id -1) first and
                // selected, then the active users.
                case reportType.IssuedStock:
                    NumberLabel.Visible = NumberTextBox.Visible = false;
                    UserLabel.Visible = UsersComboBox.Visible = true;
                    loadUsers();
                    this.Width = 301;
                    this.Height = 240;
                    ReportNameLabel.Text = "Issued Stock";
                    break;

                // Only the date range stays visible; there is no user combo, unlike IssuedStock.
                case reportType.IssuedStockPerUsers:
                    NumberLabel.Visible = NumberTextBox.Visible = false;
                    this.Width = 301;
                    this.Height = 210;
                    ReportNameLabel.Text = "Issued Stock Per User";
                    break;

                // Shows the user filter, the variance check box and the Date/Supplier sort group.
                // Date is checked in the designer, so it is the default sort.
                case reportType.GoodsReceived:
                    NumberLabel.Visible = NumberTextBox.Visible = false;
                    UserLabel.Visible = UsersComboBox.Visible = checkBoxIncludeSemperVariance.Visible = true;
                    loadUsers();
                    SortingGroupBox.Visible = true;
                    this.Height = 301;
                    this.Width = 301;
                    ReportNameLabel.Text = "Goods Received";
                    break;

                // Two report types share one case. UsersComboBox is reused as a category or
                // supplier picker and UserLabel is retitled to match, so the selected item's mID
                // is a category id or an account id depending on the type.
                case reportType.GoodsReceivedPerCategory:
                case reportType.GoodsReceivedPerSupplier:
                    NumberLabel.Visible = NumberTextBox.Visible = false;
                    UserLabel.Visible = UsersComboBox.Visible = checkBoxIncludeSemperVariance.Visible = true;
                    this.Height = 301;
                    this.Width = 301;
                    // Example: GoodsReceivedPerCategory gives the title "Goods Received Per
                    // Category" and the label "Category : "; the supplier type gives the Supplier
                    // forms.
                    ReportNameLabel.Text = "Goods Received Per " + (mReportType == reportType.GoodsReceivedPerCategory ? "Category" : "Supplier");
                    UserLabel.Text = mReportType == reportType.GoodsReceivedPerCategory ? "Category : " : "Supplier : ";
                    if (mReportType == reportType.GoodsReceivedPerCategory)
                    {
                        // For UsersComboBox, LoadCategories finds no storage combo to filter by,
                        // so every active category with an id of 1000 or more is listed.
                        LoadCategories(UsersComboBox);
                    }
                    else
                    {
                        // loadSuppliers selects index 0, the < ALL > entry, once the list is
                        // filled.
                        loadSuppliers();
                    }
                    break;

                // Same inputs as GoodsReceived except the variance check box, with a 275-pixel
                // form instead of 301.
                case reportType.GoodsReturned:
                    NumberLabel.Visible = NumberTextBox.Visible = false;
                    UserLabel.Visible = UsersComboBox.Visible = true;
                    loadUsers();
                    SortingGroupBox.Visible = true;
                    this.Height = 275;
                    this.Width = 301;
                    ReportNameLabel.Text = "Goods Returned";
                    break;

                // Only a start date is asked for. The end picker is hidden but still receives a
                // value, because the report range is still start to end.
                case reportType.PrepSheet:
                    EndDateLabel.Visible = EndDatePicker.Visible = NumberLabel.Visible = NumberTextBox.Visible = false;
                    StartDatePicker.Location = new Point(StartDatePicker.Location.X - 20, StartDatePicker.Location.Y);
                    StartDateLabel.Location = new Point(StartDateLabel.Location.X - 20, StartDateLabel.Location.Y);
                    // Date without time, unlike the cases that shift the pickers for a longer
                    // format.
                    StartDatePicker.CustomFormat = "dd MMMM yyyy";
                    // End is the last second of today, so a whole-day range includes today's
                    // activity.
                    EndDatePicker.Value = DateTime.Today.Date.AddDays(1).AddSeconds(-1);
                    EndDatePicker.Width = StartDatePicker.Width = StartDatePicker.Width + 20;
                    // Set after the end value. The end is today at 23:59:59, so neither picker
                    // handler moves the other.
                    StartDatePicker.Value = DateTime.Now.Date;
                    // The prep sheet cannot be run for a future date.
                    StartDatePicker.MaxDate = DateTime.Now.Date;
                    this.Height = 180;
                    this.Width = 301;
                    ReportNameLabel.Text = "Daily Prep Sheet";
                    break;

                // Reuses the filter group without its product row: the category and subcategory
                // rows move up into the product row's slots. The sort group is retitled Group By
                // and offers two choices, Product and Category.
                case reportType.IncomeAnalysis:
                    NumberLabel.Visible = NumberTextBox.Visible = false;
                    this.Height = 380;
                    this.Width = 301;
                    StartDatePicker.Location = new Point(StartDatePicker.Location.X - 20, StartDatePicker.Location.Y);
                    EndDatePicker.Location = new Point(StartDatePicker.Location.X, EndDatePicker.Location.Y);
                    StartDateLabel.Location = new Point(StartDateLabel.Location.X - 20, StartDateLabel.Location.Y);
                    EndDateLabel.Location = new Point(StartDateLabel.Location.X, EndDateLabel.Location.Y);
                    StartDatePicker.CustomFormat = "dd MMMM yyyy HH:mm";
                    EndDatePicker.CustomFormat = "dd MMMM yyyy HH:mm";
                    EndDatePicker.Value = DateTime.Today.Date.AddDays(1).AddSeconds(-1);
                    EndDatePicker.Width = StartDatePicker.Width = StartDatePicker.Width + 20;
                    StartDatePicker.Value = DateTime.Now.Date;
                    ReportNameLabel.Text = "Income Analysis";
                    FilterGroupBox.Location = new Point(55, 150);
                    FilterGroupBox.Visible = true;
                    // 77 pixels fits the two remaining rows, against the designer's 96 for three
                    // rows.
                    FilterGroupBox.Height = 77;
                    label3.Visible = false;
                    ProductsComboBox.Visible = false;
                    label4.Location = new Point(6, 14);
                    CategoryComboBox.Location = new Point(93, 15);
                    label5.Location = new Point(9, 40);
                    SubCategoryComboBox.Location = new Point(93, 41);
                    // NoneRadioButton (text Product, checked in the designer) and CatRadioButton
                    // stay visible; the Category & Sub Category choice is hidden.
                    OrderByGroupBox.Visible = true;
                    NoneRadioButton.Visible = true;
                    CatRadioButton.Visible = true;
                    CatSubRadioButton.Visible = false;
                    OrderByGroupBox.Height = 65;
                    OrderByGroupBox.Width = 228;
                    OrderByGroupBox.Text = "Group By";
                    OrderByGroupBox.Location = new Point(55, 245);
                    NoneRadioButton.Location = new Point(9, 14);
                    CatRadioButton.Location = new Point(9, 40);
                    // Categories load first, because LoadSubCategories reads the selected
                    // category, which LoadCategories has just set to < ALL >.
                    LoadCategories(CategoryComboBox);
                    LoadSubCategories();
                    break;

                // Same picker shift, time format and end-of-day default as IncomeAnalysis, but
                // with no filter or grouping controls and a 220-pixel form.
                case reportType.IncomeAnalysisByCategory:
                    NumberLabel.Visible = NumberTextBox.Visible = false;
                    this.Height = 220;
                    this.Width = 301;
                    StartDatePicker.Location = new Point(StartDatePicker.Location.X - 20, StartDatePicker.Location.Y);
                    EndDatePicker.Location = new Point(StartDatePicker.Location.X, EndDatePicker.Location.Y);
                    StartDateLabel.Location = new Point(StartDateLabel.Location.X - 20, StartDateLabel.Location.Y);
                    EndDateLabel.Location = new Point(StartDateLabel.Location.X, EndDateLabel.Location.Y);
                    StartDatePicker.CustomFormat = "dd MMMM yyyy HH:mm";
                    EndDatePicker.CustomFormat = "dd MMMM yyyy HH:mm";
                    EndDatePicker.Value = DateTime.Today.Date.AddDays(1).AddSeconds(-1);
                    EndDatePicker.Width = StartDatePicker.Width = StartDatePicker.Width + 20;
                    StartDatePicker.Value = DateTime.Now.Date;
                    ReportNameLabel.Text = "Income Analysis By Category";
                    break;

                // Date range only, in a 204-pixel form.
                case reportType.VoidTrans:
                    NumberLabel.Visible = NumberTextBox.Visible = false;
                    this.Height = 204;
                    this.Width = 301;
                    ReportNameLabel.Text = "Voided / Changed POS Transactions";
                    break;

                // Date range only, in a 210-pixel form.
                case reportType.StockLoss:
                    NumberLabel.Visible = NumberTextBox.Visible = false;
                    this.Height = 210;
                    this.Width = 301;
                    ReportNameLabel.Text = "Stock Loss";
                    break;

                // No inputs at all. The dates are hidden and the form shrinks to 145 pixels,
                // leaving the title and the two buttons.
                case reportType.StockOnHand:
                    StartDatePicker.Visible = EndDatePicker.Visible = EndDateLabel.Visible =
                        DisplayGroupBox.Visible = StartDateLabel.Visible = false;
                    this.Height = 145;
                    this.Width = 301;
                    ReportNameLabel.Text = "Stock on Hand";
                    break;

                // Sets the date controls and the sort group visible and hides the count box.
                case reportType.StockTakeStorageAreaVariance:
                    EndDateLabel.Visible = groupBoxSort.Visible = EndDatePicker.Visible =
                        StartDateLabel.Visible = StartDatePicker.Visible = true;
                    NumberLabel.Visible = NumberTextBox.Visible = false;
                    this.Height = 251;
                    this.Width = 301;
                    ReportNameLabel.Text = "Stock Take";
                    break;

                // Shows the From/To storage group above the product, category and subcategory
                // filter. Storage areas load first, because for this report LoadCategories filters
                // on the From area.
                case reportType.StockTransfer:
                    NumberLabel.Visible = NumberTextBox.Visible = false;
                    StorageGroupBox.Visible = FilterGroupBox.Visible = true;
                    StorageGroupBox.Location = new Point(55, 139);
                    FilterGroupBox.Location = new Point(55, 223);
                    this.Height = 404;
                    this.Width = 301;
                    ReportNameLabel.Text = "Stock Transfer";
                    // Both storage combos get the same list, each starting with < ALL >.
                    LoadStorageAreas(FromStorageComboBox, ToStorageComboBox);
                    LoadProducts();
                    LoadCategories(CategoryComboBox);
                    LoadSubCategories();
                    break;

                // Generate starts disabled; StockTakeListView_SelectedIndexChanged enables it once
                // a stock take row is selected. Here the dates bound the list of stock takes
                // shown, not the report itself.
                case reportType.StockTakeVariance:
                    GenerateButton.Enabled = NumberLabel.Visible = NumberTextBox.Visible = false;
                    checkBoxInclZeroVariances.Visible = StockTakeListView.Visible = true;
                    this.Height = 350;
                    this.Width = 301;
                    checkBoxInclZeroVariances.Location = new Point(10, 140);
                    StockTakeListView.Location = new Point(10, 160);
                    // The list spans y 160 to 272 (160 + 112), so Close at y 280 sits just below
                    // it.
                    CloseButton.Location = new Point(200, 280);
                    StartDateLabel.Text = "Stock Take Start Date :";
                    EndDateLabel.Text = "Stock Take End Date :";
                    ReportNameLabel.Text = "Stock Variance";
                    // Defaults to one month back so recent stock takes appear in the list.
                    StartDatePicker.Value = StartDatePicker.Value.Date.AddMonths(-1);
                    // The start value change above already fired StartDatePicker_ValueChanged,
                    // which reloads the list for this report type. This call loads it once more
                    // with the same dates.
                    LoadStockTakes();
                    break;

                case reportType.StockOnHandDetailed:
                    // With the form requested, the product row of the filter is reused for storage
                    // areas: label3 is retitled and ProductsComboBox receives the areas.
                    if (mShowStockOnHandForm)
                    {
                        EndDatePicker.Visible = EndDateLabel.Visible = StartDateLabel.Visible =
                        StartDatePicker.Visible = NumberLabel.Visible = NumberTextBox.Visible = false;
                        ReportNameLabel.Text = "Stock On Hand";
                        FilterGroupBox.Location = new Point(35, 80);
                        FilterGroupBox.Visible = true;
                        label3.Text = "Storage Area :";
                        this.Height = 250;
                        this.Width = 301;
                        // A null second combo makes LoadStorageAreas fill ProductsComboBox only.
                        LoadStorageAreas(ProductsComboBox, null);
                        LoadCategories(CategoryComboBox);
                        LoadSubCategories();
                    }
                    else
                    {
                        // This mode skips the dialog and generates at once from the constructor.
                        GenerateButton_Click(null, null);
                    }
                    break;

                case reportType.StockOnHandPerProduct:
                    // Generates straight away with no layout change. GenerateButton_Click ignores
                    // sender and e, so passing null for both is accepted.
                    GenerateButton_Click(null, null);
                    break;

                // Shows the margins filter group: storage area, category and the Stock
                // Products/All Products choice (Stock Products is checked in the designer).
                case reportType.StockMargins:
                    ReportNameLabel.Text = "Stock Margins";
                    EndDatePicker.Visible = EndDateLabel.Visible = StartDateLabel.Visible =
                    StartDatePicker.Visible = NumberLabel.Visible = NumberTextBox.Visible = false;
                    GoodsMarginGroupBox.Location = new Point(35, 80);
                    GoodsMarginGroupBox.Visible = true;
                    this.Height = 280;
                    this.Width = 301;
                    // Storage areas must load before categories, because LoadCategories reads
                    // StorageAreaGMComboBox when it fills CategoryGMComboBox.
                    LoadStorageAreas(StorageAreaGMComboBox, null);
                    LoadCategories(CategoryGMComboBox);
                    break;

                // Used as a picker for the ordering: Close is hidden, and the three-way sort group
                // is the only input.
                case reportType.GetOrderBy:
                    this.Size = new System.Drawing.Size(297, 228);
                    CloseButton.Visible = EndDatePicker.Visible = EndDateLabel.Visible = StartDateLabel.Visible =
                        StartDatePicker.Visible = NumberLabel.Visible = NumberTextBox.Visible = false;
                    OrderByGroupBox.Location = new Point(60, 80);
                    OrderByGroupBox.Visible = true;
                    // Generate takes the position Close holds at this point, after the resize at
                    // the top of this case.
                    GenerateButton.Location = CloseButton.Location;
                    ReportNameLabel.Text = "Stock Take";
                    break;

                // No inputs; the form shows only the title and buttons.
                case reportType.RecipeProducts:
                    StartDateLabel.Visible = EndDateLabel.Visible = StartDatePicker.Visible =
                    EndDatePicker.Visible = NumberLabel.Visible = false;
                    NumberTextBox.Visible = false;
                    this.Height = 150;
                    this.Width = 301;
                    ReportNameLabel.Text = "Recipe Products";
                    break;

                // UsersComboBox is reused for issue reasons. Here its items are plain strings, not
                // ComboStruct values as in the other cases that fill it, so code reading the
                // selection must expect a string.
                case reportType.IssuedStockByReason:
                    NumberLabel.Visible = NumberTextBox.Visible = false;
                    UserLabel.Visible = UsersComboBox.Visible = true;
                    this.Width = 301;
                    this.Height = 240;
                    loadReasons(UsersComboBox);
                    UserLabel.Text = "Issue Reason :";
                    ReportNameLabel.Text = "Issued Stock By Reason";
                    break;

                // UsersComboBox is reused again, holding ComboStruct storage areas with < ALL > as
                // id -1.
                case reportType.IssuedStockByStorageArea:
                    NumberLabel.Visible = NumberTextBox.Visible = false;
                    UserLabel.Visible = UsersComboBox.Visible = true;
                    this.Width = 301;
                    this.Height = 240;
                    UserLabel.Text = "Storage Area :";
                    LoadStorageAreas(UsersComboBox,  null);
                    ReportNameLabel.Text = "Issued Stock By Storage Area";
                    break;

                // Shows the rate group: a rate combo that preselects the venue default rate when
                // it is listed, and the stock-on-hand-only check box.
                case reportType.Pricelist:
                    ReportNameLabel.Text = "Pricelist";
                    this.Height = 250;
                    this.Width = 300;
                    NumberLabel.Visible = NumberTextBox.Visible = label5.Visible = SubCategoryComboBox.Visible = StartDatePicker.Visible = EndDatePicker.Visible = false;
                    priceListGroupBox.Visible = true;
                    priceListGroupBox.Location = new Point(38, 90);
                    // The combo stays empty when SdlCache.RateNames is null.
                    loadPricelistRates(rateComboBox);
                    break;

                // Makes the date controls visible and resets their label texts explicitly, then
                // sizes the form for dates only.
                case reportType.IncomeByType:
                    ReportNameLabel.Text = "Income by Type";
                    NumberLabel.Visible = NumberTextBox.Visible = false;
                    StartDateLabel.Visible = EndDateLabel.Visible = StartDatePicker.Visible = EndDatePicker.Visible = true;
                    this.Height = 213;
                    this.Width = 301;
                    StartDateLabel.Text = "Start Date :";
                    EndDateLabel.Text = "End Date :";
                    // The start picker defaults to the current time; keeping only its date moves
                    // the start back to 00:00 today.
                    StartDatePicker.Value = StartDatePicker.Value.Date;
                    break;

                // Seconds are shown, so the pickers shift 30 pixels left and grow 30 pixels,
                // instead of the 20 used for minutes.
                case reportType.PromotionalLoss:
                    {
                        ReportNameLabel.Text = "Promotional Loss";
                        NumberLabel.Visible = NumberTextBox.Visible = false;
                        StartDateLabel.Visible = EndDateLabel.Visible = StartDatePicker.Visible = EndDatePicker.Visible = true;
                        this.Height = 325;
                        this.Width = 301;
                        StartDateLabel.Text = "Start Date :";
                        EndDateLabel.Text = "End Date :";
                        StartDatePicker.Location = new Point(StartDatePicker.Location.X - 30, StartDatePicker.Location.Y);
                        EndDatePicker.Location = new Point(StartDatePicker.Location.X, EndDatePicker.Location.Y);
                        StartDateLabel.Location = new Point(StartDateLabel.Location.X - 30, StartDateLabel.Location.Y);
                        EndDateLabel.Location = new Point(StartDateLabel.Location.X, EndDateLabel.Location.Y);
                        StartDatePicker.CustomFormat = "dd MMMM yyyy HH:mm:ss";
                        EndDatePicker.CustomFormat = "dd MMMM yyyy HH:mm:ss";
                        EndDatePicker.Width = StartDatePicker.Width = StartDatePicker.Width + 30;
                        // The filter group's second row is reused for products: label5 becomes
                        // "Product :" and ProductsComboBox moves into the slot of the subcategory
                        // combo, which is hidden.
                        FilterGroupBox.Location = new Point(55, 150);
                        FilterGroupBox.Visible = true;
                        label3.Visible = false;
                        SubCategoryComboBox.Visible = false;
                        label4.Location = new Point(6, 14);
                        CategoryComboBox.Location = new Point(93, 15);
                        label5.Text = "Product :";
                        label5.Location = new Point(6, 40);
                        ProductsComboBox.Location = new Point(93, 41);
                        FilterGroupBox.Height = 77;
                        // CategoryComboBox's change handler still refills the hidden subcategory
                        // combo; the product list is not filtered by category.
                        LoadCategories(CategoryComboBox);
                        LoadProducts();
                        StartDatePicker.Value = StartDatePicker.Value.Date;
                        break;
                    }

                // Every stock movement report shares this layout: dates plus the product, category
                // and subcategory filter in a 320-pixel form.
                case reportType.StockPeriodUsage:
                case reportType.StockUsage:
                case reportType.StockHistory:
                case reportType.StockMovementHistory:
                case reportType.StockTransactions:
                case reportType.StockLineItemMovement:
                case reportType.StockLineItemMovementRestricted:
                case reportType.StockSpecificLineItemMovement:
                case reportType.StockMovementSummary:
                case reportType.StockMovementSummaryRestricted:
                case reportType.StockGuestMovementsSummary:
                    NumberLabel.Visible = NumberTextBox.Visible = false;
                    FilterGroupBox.Visible = true;
                    FilterGroupBox.Location = new Point(55, 139);
                    this.Height = 320;
                    this.Width = 301;
                    // The menu name in words, e.g. StockMovementHistory gives "Stock Movement History".
                    ReportNameLabel.Text = System.Text.RegularExpressions.Regex.Replace(mReportType.ToString(), "\\B([A-Z])", " $1");
                    // Products first, then categories before subcategories, so the
                    // selected-category read in LoadSubCategories finds < ALL >.
                    LoadProducts();
                    LoadCategories(CategoryComboBox);
                    LoadSubCategories();
                    break;

                // Shows the include group of eleven product flag check boxes, all unchecked in the
                // designer, and hides every date and count control.
                case reportType.ProductList:
                    StartDateLabel.Visible = EndDateLabel.Visible = StartDatePicker.Visible = EndDatePicker.Visible = NumberLabel.Visible = false;
                    NumberTextBox.Visible = false;
                    groupBoxProdListInclude.Visible = true;
                    int tGroupBoxHeight = 220;
                    groupBoxProdListInclude.Location = new Point(12, 75);
                    // The title box narrows by 82 pixels, from 270 to 188, which is the include
                    // group's width.
                    ReportNameGroupBox.Size = new Size(ReportNameGroupBox.Width - 82, ReportNameGroupBox.Height);
                    this.Height = 425;
                    // The form width is set from the variable named tGroupBoxHeight (220).
                    this.Width = tGroupBoxHeight;
                    ReportNameLabel.Text = "Product List";
                    break;
            }
            // Gives the count box focus when it can take it. On layouts that hide the box, Focus
            // does nothing.
            NumberTextBox.Focus();
        }

        /// <summary>
        /// Sorted is set before adding, so "&lt; ALL &gt;" is placed alphabetically among the
        /// reasons rather than being kept first.
        /// </summary>
        private void loadReasons(ComboBox pComboBox)
        {
            // BeginUpdate holds repainting until EndUpdate while the list is rebuilt.
            pComboBox.BeginUpdate();
            pComboBox.Items.Clear();
            pComboBox.Sorted = true;
            pComboBox.Items.Add("< ALL >");
            // The items are strings, so selecting by the same text finds the entry just added.
            pComboBox.SelectedItem = "< ALL >";
            // Each reason string is added as it is; a reason repeated in the cache appears twice.
            foreach (string tReason in SdlCache.IssueReasons)
            {
                pComboBox.Items.Add(tReason);
            }
            pComboBox.EndUpdate();
        }

        /// <summary>
        /// Lists only rates returned for the external entity that also exist in the cache, skipping
        /// RateNameID 1. The venue default is preselected when present. If the cached list is null
        /// the box is left empty.
        /// </summary>
        private void loadPricelistRates(ComboBox pComboBox)
        {
            // Repainting is held here; the early return below calls EndUpdate, so the combo is
            // never left suspended.
            pComboBox.BeginUpdate();
            pComboBox.Items.Clear();
            if (SdlCache.RateNames == null)
            {
                pComboBox.EndUpdate();
                pComboBox.Sorted = true;
                return;
            }
            SdlCache.ComboStruct tTemp = new SdlCache.ComboStruct();

            // Fetches the rate ids for the external entity type; the display names come from the
            // cached rate list in the loop below.
            var tSdhRateNames = SdlDB.DBServer.GetRateNames(-1, -1, SemperWCF.Enums.RateConsts.RateExtEntity, false, false, SdlDB.CurrentApp);
            if (tSdhRateNames != null)
            {
                // Items follow the order of the returned ids. For each id, the cache is scanned,
                // and break stops the scan at the first match other than id 1.
                foreach (int tRateNameID in tSdhRateNames)
                {
                    foreach (SemperWCF.SdhRateName tRateName in SdlCache.RateNames)
                    {
                        if (tRateNameID == tRateName.RateNameID)
                        {
                            if (tRateName.RateNameID != 1)
                            {
                                // A new struct is built for each entry, and Items.Add stores a
                                // boxed copy of it.
                                tTemp = new SdlCache.ComboStruct();
                                tTemp.mID = tRateName.RateNameID;
                                tTemp.mDesc = tRateName.Name;
                                pComboBox.Items.Add(tTemp);
                                if (tRateName.RateNameID == SdlCache.ActiveVenueDefaultRateNameID)
                                {
                                    // Selecting by value works because a boxed struct compares
                                    // equal to one with the same fields, so the added copy is
                                    // found.
                                    pComboBox.SelectedItem = tTemp;
                                }
                                break;
                            }
                        }
                    }
                }
            }
            pComboBox.EndUpdate();
            // Set after the items are added; from then on the combo shows each entry's mDesc
            // field.
            pComboBox.DisplayMember = "mDesc";
        }

        /// <summary>
        /// Lists active accounts of type 11, after "&lt; ALL &gt;" (id -1), which is selected.
        /// </summary>
        private void loadSuppliers()
        {
            UsersComboBox.BeginUpdate();
            UsersComboBox.Items.Clear();
            // < ALL > goes in as id -1, ahead of the suppliers, who are listed in cache order
            // without sorting.
            SdlCache.ComboStruct tTemp = new SdlCache.ComboStruct();
            tTemp.mDesc = "< ALL >";
            tTemp.mID = -1;
            UsersComboBox.Items.Add(tTemp);
            // Keeps accounts that are active and whose mAccountTypeID equals 11.
            foreach (SemperWCF.Structs.AccountsStruct tEntity in SdlCache.Accounts.Where(a => a.mIsActive == true && a.mAccountTypeID == 11))
            {
                tTemp = new SdlCache.ComboStruct();
                tTemp.mDesc = tEntity.mName;
                tTemp.mID = tEntity.mAccountID;
                UsersComboBox.Items.Add(tTemp);
            }
            UsersComboBox.EndUpdate();
            // Index 0 is the < ALL > entry added first.
            UsersComboBox.SelectedIndex = 0;
        }

        /// <summary>
        /// Lists completed, active stock takes between the picked dates. The end date is widened to
        /// 23:59:59 of its day so takes on the last day are included. Each item's Tag holds the
        /// ScheduleID for the variance report.
        /// </summary>
        private void LoadStockTakes()
        {
            // The boolean flags are built into the SQL text through SQLBoolean, while the dates go
            // in as parameters. ORDER BY ScheduleID DESC lists the highest schedule numbers first.
            string tSQLstr =
                "SELECT StorageAreaID,StockTakenDateTime,ScheduleID " +
                "FROM SdlStockSchedule WHERE IsActive=" + SdlDB.SQLBoolean(true) + " AND IsCompleted=" + SdlDB.SQLBoolean(true) +
                " AND StockTakenDateTime >= @StartDate AND StockTakenDateTime <= @EndDate ORDER BY ScheduleID DESC";

            List<SemperWCF.Structs.DBParam> tParms = new List<SemperWCF.Structs.DBParam>();
            SemperWCF.Structs.DBParam tParm = new SemperWCF.Structs.DBParam();
            tParm.DBType = System.Data.DbType.DateTime;
            tParm.Name = "@StartDate";
            // The start is cut to midnight of the picked day, whatever time the picker holds.
            tParm.Value = StartDatePicker.Value.Date;
            tParms.Add(tParm);
            tParm = new SemperWCF.Structs.DBParam();
            tParm.DBType = System.Data.DbType.DateTime;
            tParm.Name = "@EndDate";
            // Example: an end of 10 March at any time becomes 10 March 23:59:59.
            tParm.Value = EndDatePicker.Value.Date.AddDays(1).AddSeconds(-1);
            tParms.Add(tParm);
            System.Data.DataTable tDataTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(tSQLstr, tParms));
            StockTakeListView.BeginUpdate();
            // The list is cleared first, so each call replaces the rows rather than adding to
            // them.
            StockTakeListView.Items.Clear();
            foreach (System.Data.DataRow tDataRow in tDataTable.Rows)
            {
                // Columns are read by position in the SELECT: 0 is the storage area id shown by
                // name, 1 the date, 2 the schedule id.
                ListViewItem tItem = new ListViewItem(SdlCache.GetStorageAreaName(SdlDB.SQLGetId(tDataRow[0])));
                tItem.Tag = SdlDB.SQLGetId(tDataRow[2]);
                tItem.SubItems.Add(SdlDB.SQLGetDateTime(tDataRow[1]).ToString());
                StockTakeListView.Items.Add(tItem);
            }
            StockTakeListView.EndUpdate();
        }

        /// <summary>
        /// Loads subcategories of the selected category by name, after "&lt; ALL &gt;". It casts
        /// CategoryComboBox.SelectedItem, so a category must be selected first; callers load
        /// categories before this.
        /// </summary>
        private void LoadSubCategories()
        {
            // Matching subcategories are gathered in a separate list and sorted, so < ALL > stays
            // first while the rest are ordered by name.
            List<SdlCache.ComboStruct> tTempList = new List<SdlCache.ComboStruct>();
            SdlCache.ComboStruct tTemp = new SdlCache.ComboStruct();
            SubCategoryComboBox.BeginUpdate();
            SubCategoryComboBox.Items.Clear();
            tTemp = new SdlCache.ComboStruct();
            tTemp.mDesc = "< ALL >";
            tTemp.mID = -1;
            SubCategoryComboBox.Items.Add(tTemp);
            SubCategoryComboBox.SelectedItem = tTemp;
            // Each ProductTypeID is compared with the selected item's mID, which is -1 when < ALL
            // > is selected; inactive subcategories are skipped.
            foreach (SemperWCF.SubCategory tSubCategory in SdlCache.SubCategories.Where(S => S.IsActive == true && S.ProductTypeID == ((SdlCache.ComboStruct)CategoryComboBox.SelectedItem).mID))
            {
                tTemp = new SdlCache.ComboStruct();
                tTemp.mDesc = tSubCategory.Name;
                tTemp.mID = tSubCategory.SubCategoryID;
                tTempList.Add(tTemp);
            }
            // Uses string.CompareTo, a culture-aware comparison of the names.
            tTempList.Sort(delegate (SdlCache.ComboStruct x, SdlCache.ComboStruct y) { return (x.mDesc.CompareTo(y.mDesc)); });
            foreach (SdlCache.ComboStruct tItem in tTempList)
            {
                SubCategoryComboBox.Items.Add(tItem);
            }
            SubCategoryComboBox.EndUpdate();
        }

        /// <summary>
        /// Lists active stock products other than accommodation and conference, sorted by
        /// description, after "&lt; ALL &gt;".
        /// </summary>
        private void LoadProducts()
        {
            // Same pattern as LoadSubCategories: < ALL > first, then the matches sorted by
            // description.
            List<SdlCache.ComboStruct> tTempList = new List<SdlCache.ComboStruct>();
            SdlCache.ComboStruct tTemp = new SdlCache.ComboStruct();
            ProductsComboBox.BeginUpdate();
            ProductsComboBox.Items.Clear();
            tTemp = new SdlCache.ComboStruct();
            tTemp.mDesc = "< ALL >";
            tTemp.mID = -1;
            ProductsComboBox.Items.Add(tTemp);
            ProductsComboBox.SelectedItem = tTemp;
            // Excludes accommodation and conference products and keeps only active stock items.
            foreach (SdhProduct tProduct in SdlCache.Products.Where(P => !SdlCache.IsAccommodation(P.ProductID) && !SdlCache.IsConference(P.ProductID) && P.IsStockItem && P.IsActive))
            {
                tTemp = new SdlCache.ComboStruct();
                tTemp.mDesc = tProduct.Description;
                tTemp.mID = tProduct.ProductID;
                tTempList.Add(tTemp);
            }
            tTempList.Sort(delegate (SdlCache.ComboStruct x, SdlCache.ComboStruct y) { return (x.mDesc.CompareTo(y.mDesc)); });
            foreach (SdlCache.ComboStruct tItem in tTempList)
            {
                ProductsComboBox.Items.Add(tItem);
            }
            ProductsComboBox.EndUpdate();
        }

        /// <summary>
        /// Both combos get "&lt; ALL &gt;" (id -1) then active areas. ComboStruct is a struct, so
        /// reusing tTemp adds separate copies and the entries stay distinct.
        /// </summary>
        private void LoadStorageAreas(ComboBox pComboBox1, ComboBox pComboBox2)
        {
            // One struct variable is reused. Each Items.Add stores a copy, so later changes to
            // tTemp do not alter entries already added.
            SdlCache.ComboStruct tTemp = new SdlCache.ComboStruct();
            pComboBox1.BeginUpdate();
            pComboBox1.Items.Clear();
            tTemp.mDesc = "< ALL >";
            tTemp.mID = -1;
            pComboBox1.Items.Add(tTemp);
            // The second combo is optional; every access to it is guarded, so null fills only the
            // first combo.
            if (pComboBox2 != null)
            {
                pComboBox2.BeginUpdate();
                pComboBox2.Items.Clear();
                pComboBox2.Items.Add(tTemp);
            }
            foreach (SemperWCF.StorageArea tStorage in SdlCache.StorageAreas)
            {
                // Inactive areas are skipped; active ones are added in cache order.
                if (tStorage.IsActive == true)
                {
                    tTemp.mDesc = tStorage.Name;
                    tTemp.mID = tStorage.AreaID;
                    pComboBox1.Items.Add(tTemp);
                    if (pComboBox2 != null)
                    {
                        pComboBox2.Items.Add(tTemp);
                    }
                }
            }
            pComboBox1.EndUpdate();
            // Selects the < ALL > entry by its text instead of setting SelectedItem.
            pComboBox1.Text = "< ALL >";
            if (pComboBox2 != null)
            {
                pComboBox2.Text = "< ALL >";
                pComboBox2.EndUpdate();
            }
        }

        /// <summary>
        /// Constructor for the stock list and record stock take forms. The schedule and storage
        /// area are fixed by the caller, so the date and number inputs are hidden.
        /// </summary>
        public StockControl(reportType pReportType, int pScheduleID, int pProductTypeStorageAreaID)
        {
            // Fields first, then InitializeComponent, as in the other constructor. The count box
            // gets the same digits-only validator, although it is hidden below.
            mReportType = pReportType;
            mScheduleID = pScheduleID;
            mProductTypeStorageAreaID = pProductTypeStorageAreaID;
            InitializeComponent();
            FennolioValidateText.initialise(NumberTextBox, int.MaxValue.ToString().Length, "0-9", false);
            // Both layouts of this constructor start with the sort group visible and with the
            // dates and count box hidden.
            groupBoxSort.Visible = true;
            StartDateLabel.Visible = StartDatePicker.Visible = EndDateLabel.Visible = EndDatePicker.Visible = NumberLabel.Visible = NumberTextBox.Visible = false;
            // For the stock list, the Date group is reused as a Display choice. Created (checked
            // in the designer) stands for products from this storage area, and Effective for all
            // products.
            if (mReportType == reportType.StockListReport)
            {
                DateGroupBox.Visible = true;
                CreatedRadioButton.Text = "Add products from this storage area";
                EffectiveRadioButton.Text = "Add all products";
                ReportNameLabel.Text = "Stock List Report";
                DateGroupBox.Text = "Display";
                DateGroupBox.Location = new Point(12, 78);
                CreatedRadioButton.Location = new Point(8, 16);
                EffectiveRadioButton.Location = new Point(8, 36);
                this.Height = 220;
                this.Width = 250;
                DateGroupBox.Size = new Size(220, 60);

                ReportNameGroupBox.Size = new Size(220, 60);
                // groupBox1 sits inside the margins group at X 8 with width 213, so its Right is
                // 221 and Close's Left becomes 221 - 80 = 141.
                CloseButton.Left = groupBox1.Right - CloseButton.Width;
                // Close is lined up on the same row as Generate.
                CloseButton.Top = GenerateButton.Top;
            }
            else
            {
                // Any other type, the record stock take form, relabels the sort radios as
                // Alphabetical and Product Type.
                radioButtonCategorySort.Text = "Alphabetical";
                radioButtonProductSort.Text = "Product Type";
                ReportNameLabel.Text = "Record Stock Take";

                this.Height = 170;
                this.Width = 200;
                ReportNameGroupBox.Size = new Size(170, 60);
                // Both buttons are made visible and placed side by side at y 85 in the 170-pixel
                // form.
                CloseButton.Visible = GenerateButton.Visible = true;
                CloseButton.Location = new Point(92, 85);
                GenerateButton.Location = new Point(12, 85);
            }
        }

        /// <summary>
        /// Adds "&lt; ALL &gt;" (id -1) first and selects it, then active users. The struct copy
        /// semantics let tTemp be reused.
        /// </summary>
        private void loadUsers()
        {
            SdlCache.ComboStruct tTemp = new SdlCache.ComboStruct();
            UsersComboBox.BeginUpdate();
            UsersComboBox.Items.Clear();
            // < ALL > is id -1, the id the other loaders here also use for "no filter".
            tTemp.mID = -1;
            tTemp.mDesc = "< ALL >";
            UsersComboBox.Items.Add(tTemp);
            UsersComboBox.SelectedItem = tTemp;
            foreach (SdlUser tUser in SdlCache.Users)
            {
                // Inactive users are skipped. Each entry's text comes from SdlCache.DisplayName
                // and its id from UserID.
                if (tUser.IsActive == true)
                {
                    tTemp.mID = tUser.UserID;
                    tTemp.mDesc = SdlCache.DisplayName(tUser.UserID);
                    UsersComboBox.Items.Add(tTemp);
                }
            }
            UsersComboBox.EndUpdate();
            // Set after the items are added; the combo then shows the mDesc field of each entry.
            UsersComboBox.DisplayMember = "mDesc";
        }

        /// <summary>
        /// Record stock take closes the dialog after generating; other reports stay open for
        /// another run.
        /// </summary>
        private void GenerateButton_Click(object sender, EventArgs e)
        {
            // generateReport runs on the UI thread, so the wait cursor shows for the whole run and
            // Default is set back when it returns.
            Cursor.Current = Cursors.WaitCursor;
            generateReport();
            Cursor.Current = Cursors.Default;
            // For every other type the dialog stays open after generating.
            if (mReportType == reportType.RecordStockTake)
            {
                this.Close();
            }
        }

        /// <summary>
        /// Writes one category block: a title, a header row, a line per goods-received entry, then
        /// a totals row. row is advanced by ref, so the caller continues below with two blank rows.
        /// </summary>
        private void printCategory(ref ClosedXML pExcelView, ref int row, GRVCategory pCategory, string pCategoryName)
        {
            // Example: called with row 5, the title goes on row 6, the headers on 7 and the data
            // from 8. With three entries the totals land on row 11 and row comes back as 13.
            row++;
            int col = 1;
            pExcelView.setRowFontBold(row);
            pExcelView.setCellValue(row, col, pCategoryName);
            row++;
            pExcelView.setRowFontBold(row);
            // Each header step also sets its whole column's width, font size, alignment and
            // format, so the data rows written below inherit them.
            pExcelView.setColWidth(col, 20);
            pExcelView.setColFontSize(col, 8);
            // Column 1 gets a date-time format, and DateReceived is written into it as a DateTime
            // value.
            pExcelView.setColFormat(col, "dd/MM/yyyy HH:mm:ss");
            pExcelView.setCellColor(row, col, Color.LightGray);
            pExcelView.setColAlignment(col, System.Windows.Forms.HorizontalAlignment.Left);
            pExcelView.setCellValue(row, col++, "Date Received");
            pExcelView.setColWidth(col, 14);
            pExcelView.setColFontSize(col, 8);
            pExcelView.setCellColor(row, col, Color.LightGray);
            pExcelView.setColAlignment(col, System.Windows.Forms.HorizontalAlignment.Left);
            pExcelView.setColFormatText(col);
            pExcelView.setCellValue(row, col++, "Order Number");
            pExcelView.setColWidth(col, 14);
            pExcelView.setColFontSize(col, 8);
            pExcelView.setCellColor(row, col, Color.LightGray);
            pExcelView.setColAlignment(col, System.Windows.Forms.HorizontalAlignment.Left);
            pExcelView.setCellValue(row, col++, "Invoice Number");
            pExcelView.setColWidth(col, 15);
            pExcelView.setColFontSize(col, 8);
            pExcelView.setCellColor(row, col, Color.LightGray);
            pExcelView.setColAlignment(col, System.Windows.Forms.HorizontalAlignment.Left);
            pExcelView.setCellValue(row, col++, "Supplier");
            pExcelView.setColWidth(col, 12);
            pExcelView.setColFontSize(col, 8);
            pExcelView.setCellColor(row, col, Color.LightGray);
            pExcelView.setColAlignment(col, System.Windows.Forms.HorizontalAlignment.Left);
            pExcelView.setCellValue(row, col++, "Storage Area");
            pExcelView.setColWidth(col, 15);
            pExcelView.setColFontSize(col, 8);
            pExcelView.setCellColor(row, col, Color.LightGray);
            pExcelView.setColAlignment(col, System.Windows.Forms.HorizontalAlignment.Left);
            pExcelView.setCellValue(row, col++, "Receiving User");
            pExcelView.setColWidth(col, 15);
            pExcelView.setColFontSize(col, 8);
            pExcelView.setCellColor(row, col, Color.LightGray);
            pExcelView.setCellAlignment(row, col, System.Windows.Forms.HorizontalAlignment.Left);
            // From column 7 on, the header cell is left-aligned while the column format is set to
            // currency; the data cells below are right-aligned one by one.
            pExcelView.setColFormat(col, pExcelView.getCurrencyFormat());
            pExcelView.setCellValue(row, col++, "Category Total (Excl.)");
            pExcelView.setColWidth(col, 15);
            pExcelView.setColFontSize(col, 8);
            pExcelView.setCellColor(row, col, Color.LightGray);
            pExcelView.setCellAlignment(row, col, System.Windows.Forms.HorizontalAlignment.Left);
            pExcelView.setColFormat(col, pExcelView.getCurrencyFormat());
            pExcelView.setCellValue(row, col++, "Tax Total");
            pExcelView.setColWidth(col, 15);
            pExcelView.setColFontSize(col, 8);
            pExcelView.setCellColor(row, col, Color.LightGray);
            pExcelView.setCellAlignment(row, col, System.Windows.Forms.HorizontalAlignment.Left);
            pExcelView.setColFormat(col, pExcelView.getCurrencyFormat());
            pExcelView.setCellValue(row, col++, "Category Total (Incl.)");
            // One extra column is added per foreign currency header, after the nine fixed columns,
            // in the order of Headers.
            if (!SdlCache.ListIsNullOrEmpty(pCategory.Headers) == true)
            {
                for (int i = 0; i < pCategory.Headers.Count; i++)
                {
                    pExcelView.setColWidth(col, 15);
                    pExcelView.setColFontSize(col, 8);
                    pExcelView.setCellColor(row, col, Color.LightGray);
                    pExcelView.setCellAlignment(row, col, System.Windows.Forms.HorizontalAlignment.Left);
                    pExcelView.setCellValue(row, col++, "Category Total (Incl.)(" + pCategory.Headers[i].Symbol + ")");
                }
            }
            col = 1;
            row++;
            // The fixed totals are summed here from the rows. The foreign totals come ready-made
            // in Headers[i].Total.
            decimal tCategoryTotalExcl = 0, tCategoryTotalTax = 0, tCategoryTotalIncl = 0;
            for (int i = 0; i < pCategory.Rows.Count; i++)
            {
                col = 1;
                pExcelView.setCellValue(row, col++, pCategory.Rows[i].DateReceived);
                pExcelView.setCellValue(row, col++, pCategory.Rows[i].OrderNumber);
                pExcelView.setCellValue(row, col++, pCategory.Rows[i].InvoiceNumber);
                pExcelView.setCellValue(row, col++, pCategory.Rows[i].Supplier);
                pExcelView.setCellValue(row, col++, pCategory.Rows[i].StorageArea);
                pExcelView.setCellValue(row, col++, pCategory.Rows[i].UserName);
                decimal tTotalExcl = pCategory.Rows[i].TotalExcl;
                tCategoryTotalExcl += tTotalExcl;
                pExcelView.setCellAlignment(row, col, System.Windows.Forms.HorizontalAlignment.Right);
                pExcelView.setCellFormat(row, col, pExcelView.getCurrencyFormat());
                pExcelView.setCellValue(row, col++, tTotalExcl);
                // The tax column, headed Tax Total, is filled from UnitsReturnedTax.
                decimal tUnitsReturnedTax = pCategory.Rows[i].UnitsReturnedTax;
                tCategoryTotalTax += tUnitsReturnedTax;
                pExcelView.setCellAlignment(row, col, System.Windows.Forms.HorizontalAlignment.Right);
                pExcelView.setCellFormat(row, col, pExcelView.getCurrencyFormat());
                pExcelView.setCellValue(row, col++, tUnitsReturnedTax);
                decimal tTotalIncl = pCategory.Rows[i].TotalIncl;
                tCategoryTotalIncl += tTotalIncl;
                pExcelView.setCellAlignment(row, col, System.Windows.Forms.HorizontalAlignment.Right);
                pExcelView.setCellFormat(row, col, pExcelView.getCurrencyFormat());
                pExcelView.setCellValue(row, col++, tTotalIncl);
                // Foreign amounts go only under the header whose CurrencyNumber matches the row.
                // Non-matching headers just advance the column so positions stay aligned. Value =
                // TotalIncl times ForeignRate; for example 100 at rate 0.05 gives 5.
                if (pCategory.Rows[i].CurrencyNumber > 0)
                {
                    // Example: headers with CurrencyNumber 5 and 7, and a row with 7. Header 5
                    // skips column 10, and the amount lands in column 11.
                    for (int j = 0; j < pCategory.Headers.Count; j++)
                    {
                        if (pCategory.Headers[j].CurrencyNumber != pCategory.Rows[i].CurrencyNumber)
                        {
                            col++;
                        }
                        else
                        {
                            pExcelView.setCellFormat(row, col, pExcelView.getCurrencyFormat(pCategory.Headers[j].Symbol));
                            pExcelView.setCellValue(row, col++, tTotalIncl * pCategory.Rows[i].ForeignRate);
                        }
                    }
                }
                row++;
            }
            // The totals row is the row just after the last entry; with no entries it is the row
            // right under the headers.
            pExcelView.setRowFontBold(row);
            // Totals sit in fixed columns 7 to 9, and the foreign totals start at column 10. These
            // match the nine fixed header columns above, so adding a header column means moving
            // them.
            pExcelView.setCellValue(row, 6, "Totals :");
            pExcelView.setCellAlignment(row, 7, System.Windows.Forms.HorizontalAlignment.Right);
            pExcelView.setCellValue(row, 7, tCategoryTotalExcl);
            pExcelView.setCellAlignment(row, 8, System.Windows.Forms.HorizontalAlignment.Right);
            pExcelView.setCellValue(row, 8, tCategoryTotalTax);
            pExcelView.setCellAlignment(row, 9, System.Windows.Forms.HorizontalAlignment.Right);
            pExcelView.setCellValue(row, 9, tCategoryTotalIncl);
            if (!SdlCache.ListIsNullOrEmpty(pCategory.Headers) == true)
            {
                // Foreign totals start at column 10, in header order, matching the header columns
                // written above.
                col = 10;
                for (int i = 0; i < pCategory.Headers.Count; i++)
                {
                    pExcelView.setCellAlignment(row, col, System.Windows.Forms.HorizontalAlignment.Right);
                    pExcelView.setCellFormat(row, col, pExcelView.getCurrencyFormat(pCategory.Headers[i].Symbol));
                    pExcelView.setCellValue(row, col, pCategory.Headers[i].Total);
                    col++;
                }
            }
            tCategoryTotalExcl = 0;
            tCategoryTotalTax = 0;
            tCategoryTotalIncl = 0;
            row++;
            row++;
        }

        /// <summary>
        /// Writes one supplier block with 13 fixed columns plus one per foreign currency. Columns
        /// are addressed by fixed number, so they must keep the header order.
        /// </summary>
        private void printSupplier(ref ClosedXML excelView, ref int row, GRVSupplier supplier, string supplierName)
        {
            // Example: called with row 5, the supplier name goes on row 8 and the headers on row
            // 10. Each data row first advances row, so entries start on 11, and the totals row
            // follows the last entry. No blank rows are added at the end; the next call's leading
            // increments leave the gap.
            row++;
            int col = 1;
            row++;
            row++;
            excelView.setRowFontBold(row);
            excelView.setCellValue(row, 1, supplierName);
            row++;
            row++;
            excelView.setRowFontBold(row);
            excelView.setColWidth(col, 15);
            excelView.setColFontSize(col, 8);
            excelView.setColFormat(col, "dd/MM/yyyy HH:mm:ss");
            excelView.setCellColor(row, col, Color.LightGray);
            excelView.setColAlignment(col, System.Windows.Forms.HorizontalAlignment.Left);
            excelView.setCellValue(row, col++, "Date Received");
            excelView.setColWidth(col, 14);
            excelView.setColFontSize(col, 8);
            excelView.setCellColor(row, col, Color.LightGray);
            excelView.setColAlignment(col, System.Windows.Forms.HorizontalAlignment.Left);
            excelView.setCellValue(row, col++, "Order Number");
            excelView.setColWidth(col, 14);
            excelView.setColFontSize(col, 8);
            excelView.setCellColor(row, col, Color.LightGray);
            excelView.setColAlignment(col, System.Windows.Forms.HorizontalAlignment.Left);
            excelView.setCellValue(row, col++, "Invoice Number");
            excelView.setColWidth(col, 14);
            excelView.setColFontSize(col, 8);
            excelView.setCellColor(row, col, Color.LightGray);
            // Discount Amount aligns its column right; the Discount Tax column, which holds text,
            // aligns left.
            excelView.setColAlignment(col, System.Windows.Forms.HorizontalAlignment.Right);
            excelView.setCellValue(row, col++, "Discount Amount");
            excelView.setColWidth(col, 14);
            excelView.setColFontSize(col, 8);
            excelView.setCellColor(row, col, Color.LightGray);
            excelView.setColAlignment(col, System.Windows.Forms.HorizontalAlignment.Left);
            excelView.setCellValue(row, col++, "Discount Tax");
            excelView.setColWidth(col, 14);
            excelView.setColFontSize(col, 8);
            excelView.setCellColor(row, col, Color.LightGray);
            excelView.setColAlignment(col, System.Windows.Forms.HorizontalAlignment.Right);
            excelView.setCellValue(row, col++, "Delivery Charges");
            excelView.setColWidth(col, 14);
            excelView.setColFontSize(col, 8);
            excelView.setCellColor(row, col, Color.LightGray);
            excelView.setColAlignment(col, System.Windows.Forms.HorizontalAlignment.Left);
            excelView.setCellValue(row, col++, "Delivery Tax");
            excelView.setColWidth(col, 15);
            excelView.setColFontSize(col, 8);
            excelView.setCellColor(row, col, Color.LightGray);
            excelView.setColAlignment(col, System.Windows.Forms.HorizontalAlignment.Left);
            excelView.setCellValue(row, col++, "Supplier");
            excelView.setColWidth(col, 12);
            excelView.setColFontSize(col, 8);
            excelView.setCellColor(row, col, Color.LightGray);
            excelView.setColAlignment(col, System.Windows.Forms.HorizontalAlignment.Left);
            excelView.setCellValue(row, col++, "Storage Area");
            excelView.setColWidth(col, 15);
            excelView.setColFontSize(col, 8);
            excelView.setCellColor(row, col, Color.LightGray);
            excelView.setCellAlignment(row, col, System.Windows.Forms.HorizontalAlignment.Left);
            excelView.setCellValue(row, col++, "Receiving User");
            excelView.setColWidth(col, 15);
            excelView.setColFontSize(col, 8);
            excelView.setCellColor(row, col, Color.LightGray);
            excelView.setColAlignment(col, System.Windows.Forms.HorizontalAlignment.Right);
            excelView.setColFormat(col, excelView.getCurrencyFormat());
            excelView.setCellValue(row, col++, "Invoice Total (Excl.)");
            excelView.setColWidth(col, 12);
            excelView.setColFontSize(col, 8);
            excelView.setCellColor(row, col, Color.LightGray);
            excelView.setColAlignment(col, System.Windows.Forms.HorizontalAlignment.Right);
            excelView.setColFormat(col, excelView.getCurrencyFormat());
            excelView.setCellValue(row, col++, "Tax Amount");
            excelView.setColWidth(col, 15);
            excelView.setColFontSize(col, 8);
            excelView.setCellColor(row, col, Color.LightGray);
            excelView.setColAlignment(col, System.Windows.Forms.HorizontalAlignment.Right);
            excelView.setColFormat(col, excelView.getCurrencyFormat());
            excelView.setCellValue(row, col++, "Invoice Total (Incl.)");
            // One extra header per foreign currency, from column 14 in header order.
            if (!SdlCache.ListIsNullOrEmpty(supplier.Headers) == true)
            {
                for (int i = 0; i < supplier.Headers.Count; i++)
                {
                    excelView.setColWidth(col, 15);
                    excelView.setColFontSize(col, 8);
                    excelView.setCellColor(row, col, Color.LightGray);
                    excelView.setCellAlignment(row, col, System.Windows.Forms.HorizontalAlignment.Left);
                    excelView.setCellValue(row, col, "Invoice Total (Incl.)(" + supplier.Headers[i].Symbol + ")");
                    col++;
                }
            }
            for (int i = 0; i < supplier.Rows.Count; i++)
            {
                row++;
                // Written as the date's ToString text, not as a DateTime value, unlike the
                // category sheet.
                excelView.setCellValue(row, 1, supplier.Rows[i].DateReceived.ToString());
                excelView.setCellValue(row, 2, supplier.Rows[i].OrderNumber);
                excelView.setCellValue(row, 3, supplier.Rows[i].InvoiceNumber);
                excelView.setColFormat(4, excelView.getCurrencyFormat());
                // Discounts are always shown as negative, whatever sign is stored.
                excelView.setCellValue(row, 4, -Math.Abs(supplier.Rows[i].DiscountAmount));
                // Columns 5 and 7 show whether the discount and the delivery charge include tax.
                excelView.setCellValue(row, 5, supplier.Rows[i].DiscountTaxIncl == true ? "Inclusive" : "Exclusive");
                excelView.setColFormat(6, excelView.getCurrencyFormat());
                excelView.setCellValue(row, 6, supplier.Rows[i].DeliveryCharges);
                excelView.setCellValue(row, 7, supplier.Rows[i].DeliveryTaxIncl == true ? "Inclusive" : "Exclusive");
                excelView.setCellValue(row, 8, supplier.Rows[i].SupplierName);
                excelView.setCellValue(row, 9, supplier.Rows[i].StorageArea);
                excelView.setCellAlignment(row, 10, System.Windows.Forms.HorizontalAlignment.Left);
                excelView.setCellValue(row, 10, supplier.Rows[i].ReceivingUser);
                excelView.setColFormat(11, excelView.getCurrencyFormat());
                // The exclusive total is derived as TotalIncl minus Tax rather than read from
                // TotalExcl.
                excelView.setCellValue(row, 11, supplier.Rows[i].TotalIncl - supplier.Rows[i].Tax);
                excelView.setColFormat(12, excelView.getCurrencyFormat());
                excelView.setCellValue(row, 12, supplier.Rows[i].Tax);
                excelView.setColFormat(13, excelView.getCurrencyFormat());
                excelView.setCellValue(row, 13, supplier.Rows[i].TotalIncl);
                // Rows with a CurrencyNumber of 0 or less get no foreign amount.
                if (supplier.Rows[i].CurrencyNumber > 0)
                {
                    col = 14;
                    // col moves only past headers that do not match. Example: headers 5 and 7 and
                    // a row with 7: header 5 moves col from 14 to 15, and the value lands in 15
                    // under the second foreign header.
                    for (int j = 0; j < supplier.Headers.Count; j++)
                    {
                        if (supplier.Headers[j].CurrencyNumber != supplier.Rows[i].CurrencyNumber)
                        {
                            col++;
                        }
                        else
                        {
                            excelView.setColFormat(col, excelView.getCurrencyFormat(supplier.Headers[j].Symbol));
                            excelView.setCellValue(row, col, supplier.Rows[i].TotalIncl * supplier.Rows[i].ForeignRate);
                        }
                    }
                }
            }
            // The totals row follows the last entry directly.
            row++;
            excelView.setRowFontBold(row);
            excelView.setCellAlignment(row, 10, System.Windows.Forms.HorizontalAlignment.Right);
            excelView.setCellValue(row, 10, "Totals :");
            excelView.setColFormat(11, excelView.getCurrencyFormat());
            // Totals use the supplier-level TotalIncl and TotalTax fields, not sums of the rows
            // written above, with exclusive derived the same way as on each row.
            excelView.setCellValue(row, 11, supplier.TotalIncl - supplier.TotalTax);
            excelView.setColFormat(12, excelView.getCurrencyFormat());
            excelView.setCellValue(row, 12, supplier.TotalTax);
            excelView.setColFormat(13, excelView.getCurrencyFormat());
            excelView.setCellValue(row, 13, supplier.TotalIncl);
            if (!SdlCache.ListIsNullOrEmpty(supplier.Headers) == true)
            {
                col = 14;
                for (int i = 0; i < supplier.Headers.Count; i++)
                {
                    excelView.setCellAlignment(row, col, System.Windows.Forms.HorizontalAlignment.Right);
                    // Foreign totals are written without a currency format or symbol, unlike the
                    // category totals.
                    excelView.setCellValue(row, col, supplier.Headers[i].Total);
                    col++;
                }
            }
        }

        /// <summary>
        /// Looks up a currency symbol, first from the database currencies, loaded once and cached
        /// through the ref list, then from the cached currency codes. Returns an empty string when
        /// neither matches.
        /// </summary>
        private string getCurrencySymbol(ref List<SdhCurrency> pCurrencies, ref List<CurrencyCode> pCodes, int pCurrencyNumber)
        {
            // Loads only when the caller's list is null, so passing the same list variable across
            // calls queries the database once.
            if (pCurrencies == null)
            {
                pCurrencies = SdlDB.DBServer.LoadAllCurrencies();
            }
            // The database currencies are searched first; the first CurrencyNumber match wins.
            if (!SdlCache.ListIsNullOrEmpty(pCurrencies) == true)
            {
                for (int i = 0; i < pCurrencies.Count; i++)
                {
                    if (pCurrencies[i].CurrencyNumber == pCurrencyNumber)
                    {
                        return pCurrencies[i].Symbol;
                    }
                }
            }
            // pCodes is replaced with the cached list on every call that gets this far.
            pCodes = SdlCache.CurrencyCodes;
            for (int i = 0; i < pCodes.Count; i++)
            {
                if (pCodes[i].Number == pCurrencyNumber)
                {
                    return pCodes[i].Symbol;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Writes one table type's section of the income-by-type sheet and adds its rows into
        /// pTotals. It works on the shared mRow/mCol cursor, so sections must be written one after
        /// another. A query with no rows writes nothing.
        /// </summary>
        private void printIncomeByTypeData(List<SemperWCF.Structs.DBParam> pParms, string pSQLstr, SemperWCF.Enums.PosTableType pTableTypeID, ref IncomeByTypeTotals pTotals)
        {
            // The shared parameter list is copied before @TableTypeID is appended, so each call
            // leaves the caller's list unchanged.
            SemperWCF.Structs.DBParam[] tParms = new SemperWCF.Structs.DBParam[pParms.Count + 1];
            // Copies the caller's parameters into slots 0 to Count-1; the last slot takes
            // @TableTypeID.
            pParms.CopyTo(tParms, 0);
            tParms[tParms.Length - 1] = new SemperWCF.Structs.DBParam { Name = "@TableTypeID", DBType = System.Data.DbType.Int32, Value = (int)pTableTypeID };
            // The same SQL text runs once for each table type, and only the @TableTypeID value
            // changes between calls.
            System.Data.DataTable tIncomeByType = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(pSQLstr, tParms.ToList()));
            // mCol is reset even when the query returns no rows; mRow is left unchanged in that
            // case.
            mCol = 1;
            if (tIncomeByType != null && tIncomeByType.Rows != null && tIncomeByType.Rows.Count > 0)
            {
                // Every section but PosOrders gets an extra blank row before it. PosOrders is
                // written first and so starts right after the header.
                if (pTableTypeID != SemperWCF.Enums.PosTableType.PosOrders)
                {
                    // Example: PosOrders ends with totals on row 14. The next section leaves row
                    // 15 blank, puts its title on row 16 and its data from row 17.
                    mRow++;
                }
                mRow++;
                excelView.setRowFontBold(mRow);
                excelView.setCellValue(mRow, mCol, pTableTypeID.ToString());

                // tLastRow is the title row; the SUM ranges start there. The title cell is text,
                // so Excel skips it in the sum.
                int tLastRow = mRow;
                for (int i = 0; i < tIncomeByType.Rows.Count; i++)
                {
                    mCol = 1;
                    mRow++;
                    // Columns are read by index: 0 and 3 are text, 1 a date, 2 covers, 4 sales
                    // incl., 5 tax, 6 expenses and 7 payments. The sheet writes them in the order
                    // 0, 3, 1, 2, then the amounts.
                    int tCovers = SdlDB.SQLGetZeroId(tIncomeByType.Rows[i][2]);
                    decimal tSalesIncl = SdlDB.SQLGetDecimal(tIncomeByType.Rows[i][4]);
                    decimal tTax = SdlDB.SQLGetDecimal(tIncomeByType.Rows[i][5]);
                    decimal tExpenses = SdlDB.SQLGetDecimal(tIncomeByType.Rows[i][6]);
                    decimal tPayments = SdlDB.SQLGetDecimal(tIncomeByType.Rows[i][7]);
                    // pTotals is a struct passed by ref, so these additions reach the caller's
                    // copy across sections.
                    pTotals.SalesIncl += tSalesIncl;
                    // Exclusive sales are inclusive sales minus tax, both for each row and for the
                    // running total.
                    pTotals.SalesExcl += (tSalesIncl - tTax);
                    pTotals.Expenses += tExpenses;
                    pTotals.Payments += tPayments;
                    pTotals.Covers += tCovers;
                    excelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(tIncomeByType.Rows[i][0]));
                    excelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(tIncomeByType.Rows[i][3]));
                    excelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(tIncomeByType.Rows[i][1]).ToString("dd/MM/yyyy"));
                    excelView.setCellValue(mRow, mCol++, tCovers);
                    // The amounts are written as strings formatted to two decimals.
                    excelView.setCellValue(mRow, mCol++, tSalesIncl.ToString("0.00"));
                    excelView.setCellValue(mRow, mCol++, (tSalesIncl - tTax).ToString("0.00"));
                    excelView.setCellValue(mRow, mCol++, tExpenses.ToString("0.00"));
                    excelView.setCellValue(mRow, mCol++, tPayments.ToString("0.00"));
                }

                // Totals start at column 3 with the label. Columns 4 to 8 (covers, sales incl,
                // sales excl, expenses, payments) get SUM formulas over the section's rows.
                mCol = 3;
                mRow++;
                excelView.setRowFontBold(mRow);
                excelView.setCellValue(mRow, mCol++, "Totals:");
                // Example: title on row 10 and data on 11 to 13 gives totals on 14, each summing
                // rows 10 to 13 of its column. Each formula line uses the current mCol and then
                // advances it.
                excelView.setCellFormula1(mRow, mCol, "=Sum(" + excelView.getCellName(tLastRow, mCol) + ":" + excelView.getCellName(mRow - 1, mCol) + ")");
                mCol++;
                excelView.setCellFormula1(mRow, mCol, "=Sum(" + excelView.getCellName(tLastRow, mCol) + ":" + excelView.getCellName(mRow - 1, mCol) + ")");
                mCol++;
                excelView.setCellFormula1(mRow, mCol, "=Sum(" + excelView.getCellName(tLastRow, mCol) + ":" + excelView.getCellName(mRow - 1, mCol) + ")");
                mCol++;
                excelView.setCellFormula1(mRow, mCol, "=Sum(" + excelView.getCellName(tLastRow, mCol) + ":" + excelView.getCellName(mRow - 1, mCol) + ")");
                mCol++;
                excelView.setCellFormula1(mRow, mCol, "=Sum(" + excelView.getCellName(tLastRow, mCol) + ":" + excelView.getCellName(mRow - 1, mCol) + ")");
            }
        }

        /// <summary>
        /// Returns the last purchase price. For a small product with a master, the master's price
        /// is scaled to the small unit.
        /// </summary>
        private decimal getLastCostPrice(SdhProduct pProduct)
        {
            // Small products that have a master and a positive SalesQuantity are priced from the
            // master's last price, then scaled down to the small unit's share.
            decimal tPriceVal = SdlDB.DBServer.GetProductLastPrice((pProduct.IsSmallProduct == true && pProduct.MasterProductID > 0 && pProduct.SalesQuantity > 0) == true
                ? pProduct.MasterProductID
                : pProduct.ProductID);
            if (pProduct.IsSmallProduct == true && pProduct.MasterProductID > 0 && pProduct.SalesQuantity > 0)
            {
                // The master is fetched from the cache to decide whether and how to scale.
                SdhProduct tProduct = SdlCache.GetProduct(pProduct.MasterProductID);
                if (tProduct.IsBulkProduct == true)
                {
                    // Only measurement types 1 and 2 are scaled; any other type on a bulk master
                    // leaves the master's price as it is.
                    switch (tProduct.MeasurementTypeID)
                    {
                        case 1:
                            // Bulk masters: the price per 1000 (type 1) or 1000000 (type 2) base
                            // units is divided by how many small portions fit. Example: with type
                            // 1 and SalesQuantity 250, the divisor is 1000/250 = 4. Both operands
                            // are decimal, so no integer truncation happens.
                            tPriceVal /= 1000 / pProduct.SalesQuantity;
                            break;

                        case 2:
                            // Example: with type 2 and SalesQuantity 500000, the divisor is
                            // 1000000/500000 = 2.
                            tPriceVal /= 1000000 / pProduct.SalesQuantity;
                            break;
                    }
                }
                else
                {
                    // For non-bulk masters the master's SalesQuantity is checked first so the
                    // divisor ratio is never built from zero. Example: master 750, small 25
                    // divides the price by 30.
                    if (tProduct.SalesQuantity > 0)
                    {
                        // The ratio is a decimal division, so it can be fractional. Example:
                        // master 750 and small 100 divide the price by 7.5.
                        tPriceVal /= tProduct.SalesQuantity / pProduct.SalesQuantity;
                    }
                }
            }
            return tPriceVal;
        }

        /// <summary>
        /// Returns the tax percentage linked to a product type, or 0 when no row matches.
        /// </summary>
        private decimal getTaxPercent(int productTypeID)
        {
            string tSQLstr = "SELECT Percentage FROM SdlTaxes sdt ";
            tSQLstr += "INNER JOIN SxProductTypeTax sxt ON sdt.TaxID = sxt.TaxID ";
            tSQLstr += "WHERE sxt.ProductTypeID = " + productTypeID.ToString();
            decimal tTaxPercent = 0;
            // The type id goes into the SQL as its integer text, with no parameter.
            System.Data.DataTable tDataTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(tSQLstr));
            foreach (System.Data.DataRow tDataRow in tDataTable.Rows)
            {
                // When several tax rows match, the last one read wins. An empty Percentage gives
                // 0.
                tTaxPercent = tDataRow[0].ToString().Length > 0 ? decimal.Parse(tDataRow[0].ToString()) : 0;
            }
            return tTaxPercent;
        }

        /// <summary>
        /// Converts an inclusive amount to exclusive. Example: 115 at 15% gives 100.
        /// </summary>
        private decimal removeTax(decimal pAmmount, decimal pTaxPercentage)
        {
            return pAmmount / (1 + (pTaxPercentage / 100));
        }

        /// <summary>
        /// The inverse of removeTax. Example: 100 at 15% gives 115.
        /// </summary>
        private decimal addTax(decimal pAmmount, decimal pTaxPercentage)
        {
            return pAmmount * (1 + (pTaxPercentage / 100));
        }

        /// <summary>
        /// Sums cost times units over a recipe's products; an empty list gives 0.
        /// </summary>
        private decimal recipeTotalCostPrice(SemperWCF.Structs.RecipeStruct pRecipe)
        {
            decimal tAmmount = 0;
            if (pRecipe.Products.Count > 0)
            {
                foreach (SemperWCF.Structs.RecipeProductDetails tProduct in pRecipe.Products)
                {
                    // Convert.ToDecimal turns each cost-times-units product into decimal before it
                    // is added.
                    tAmmount += Convert.ToDecimal(tProduct.CostPrice * tProduct.Units);
                }
            }
            // The recipe cost is rounded to two decimals through a string round-trip. Example:
            // 12.345 becomes 12.35 (banker's rounding may apply at exact halves).
            return Convert.ToDecimal(tAmmount.ToString("0.00"));
        }

        /// <summary>
        /// One goods-received category. Headers are tested with ListIsNullOrEmpty before the header
        /// row and the totals row use them.
        /// </summary>
        private struct GRVCategory
        {
            public List<GRVCategoryRow> Rows;
            public List<GRVCategoryHeader> Headers;
        }

        /// <summary>
        /// One foreign currency column. Symbol labels the header and formats the values,
        /// CurrencyNumber matches rows, and Total is printed as given in the totals row.
        /// </summary>
        private struct GRVCategoryHeader
        {
            public string Symbol;
            public int CurrencyNumber;
            public decimal Total;
        }

        /// <summary>
        /// One goods-received line. CurrencyNumber above 0 places TotalIncl times ForeignRate under
        /// the matching foreign column.
        /// </summary>
        private struct GRVCategoryRow
        {
            public int CurrencyNumber;
            public DateTime DateReceived;
            public string OrderNumber;
            public string InvoiceNumber;
            public string Supplier;
            public string StorageArea;
            public string UserName;
            public decimal TotalExcl;
            public decimal UnitsReturnedTax;
            public decimal TotalIncl;
            public decimal ForeignRate;
        }

        /// <summary>
        /// One supplier block. TotalIncl and TotalTax feed the totals row, and exclusive is derived
        /// as TotalIncl minus TotalTax.
        /// </summary>
        private struct GRVSupplier
        {
            public List<GRVSupplierRow> Rows;
            public List<GRVSupplierHeader> Headers;
            public decimal TotalIncl;
            public decimal TotalTax;
        }

        /// <summary>
        /// Same role as GRVCategoryHeader, for the supplier sheet's foreign columns from column 14.
        /// </summary>
        private struct GRVSupplierHeader
        {
            public string Symbol;
            public int CurrencyNumber;
            public decimal Total;
        }

        /// <summary>
        /// One supplier invoice line. printSupplier reads SupplierName and ReceivingUser for the
        /// name and user columns.
        /// </summary>
        private struct GRVSupplierRow
        {
            public int CurrencyNumber;
            public DateTime DateReceived;
            public string OrderNumber;
            public string InvoiceNumber;
            public string Supplier;
            public string StorageArea;
            public string UserName;
            public decimal TotalExcl;
            public decimal Tax;
            public decimal TotalIncl;
            public decimal ForeignRate;
            public decimal DiscountAmount;
            public decimal DeliveryCharges;
            public bool DiscountTaxIncl;
            public bool DeliveryTaxIncl;
            public string SupplierName;
            public string ReceivingUser;
        }

        /// <summary>
        /// Running totals across the income-by-type sections. It is a struct, so it must be passed
        /// by ref to accumulate.
        /// </summary>
        private struct IncomeByTypeTotals
        {
            public int Covers;
            public decimal SalesIncl;
            public decimal SalesExcl;
            public decimal Payments;
            public decimal Expenses;
        }

        /// <summary>
        /// Builds and opens the variance sheet for one schedule. Data starts at row 8, after a
        /// description at row 6 and headers at row 7. The static method needs no dialog instance.
        /// </summary>
        public static void RunStockTakeVarianceReport(int pScheduleID, bool pInclZeroVariances)
        {
            // Creates its own sheet, separate from the excelView field, so it works without an
            // instance.
            ClosedXML tExcelView = new ClosedXML("Stock Take Variance");
            tExcelView.setHeader("");
            // Trace: the description goes on row 6, row 7 stays empty, the headers go on row 8,
            // and the last header call moves tRow to 9, where the data starts.
            int tRow = 6;
            int tCol = 1;
            tExcelView.setCellValue(tRow++, tCol, "This report lists all stock variances from the selected stock take date for each product.");
            tRow++;
            tExcelView.setRowFontBold(tRow);
            tExcelView.setColWidth(tCol, 20);
            tExcelView.setColFontSize(tCol, 8);
            tExcelView.setColAlignment(tCol, System.Windows.Forms.HorizontalAlignment.Left);
            tExcelView.setCellValue(tRow, tCol, "Product");
            tCol++;
            tExcelView.setColWidth(tCol, 20);
            tExcelView.setColFontSize(tCol, 8);
            tExcelView.setColAlignment(tCol, System.Windows.Forms.HorizontalAlignment.Left);
            tExcelView.setCellValue(tRow, tCol, "Product Description");
            tCol++;
            tExcelView.setColWidth(tCol, 17);
            tExcelView.setColFontSize(tCol, 8);
            tExcelView.setColFormat(tCol, "dd/MM/yyyy");
            tExcelView.setColAlignment(tCol, System.Windows.Forms.HorizontalAlignment.Left);
            tExcelView.setCellValue(tRow, tCol, "Date Recorded");
            tCol++;
            tExcelView.setColWidth(tCol, 14);
            tExcelView.setColFontSize(tCol, 8);
            tExcelView.setColAlignment(tCol, System.Windows.Forms.HorizontalAlignment.Left);
            tExcelView.setCellValue(tRow, tCol, "Balance");
            tCol++;
            tExcelView.setColWidth(tCol, 14);
            tExcelView.setColFontSize(tCol, 8);
            // The unlabelled columns 5, 7 and 9 hold the small-unit fraction for the column to
            // their left.
            tExcelView.setCellValue(tRow, tCol++, "");
            tExcelView.setColWidth(tCol, 14);
            tExcelView.setColFontSize(tCol, 8);
            tExcelView.setColAlignment(tCol, System.Windows.Forms.HorizontalAlignment.Left);
            tExcelView.setCellValue(tRow, tCol, "Units Recorded");
            tCol++;
            tExcelView.setColWidth(tCol, 14);
            tExcelView.setColFontSize(tCol, 8);
            tExcelView.setCellValue(tRow, tCol++, "");
            tExcelView.setColWidth(tCol, 14);
            tExcelView.setColFontSize(tCol, 8);
            tExcelView.setColAlignment(tCol, System.Windows.Forms.HorizontalAlignment.Left);
            tExcelView.setCellValue(tRow, tCol, "Variance");
            tCol++;
            tExcelView.setColWidth(tCol, 14);
            tExcelView.setColFontSize(tCol, 8);
            tExcelView.setCellValue(tRow, tCol++, "");
            tExcelView.setColWidth(tCol, 18);
            tExcelView.setColFontSize(tCol, 8);
            tExcelView.setColAlignment(tCol, System.Windows.Forms.HorizontalAlignment.Left);
            tExcelView.setCellValue(tRow, tCol++, "Variance Reason");
            tExcelView.setColFormat(tCol, "0.00");
            tExcelView.setColWidth(tCol, 10);
            tExcelView.setColFontSize(tCol, 8);
            tExcelView.setColAlignment(tCol, System.Windows.Forms.HorizontalAlignment.Right);
            tExcelView.setCellValue(tRow, tCol++, "Selling Price (Incl.)");
            tExcelView.setColFormat(tCol, "0.00");
            tExcelView.setColWidth(tCol, 10);
            tExcelView.setColFontSize(tCol, 8);
            tExcelView.setColAlignment(tCol, System.Windows.Forms.HorizontalAlignment.Right);
            tExcelView.setCellValue(tRow, tCol++, "Last Cost (Excl.)");
            tExcelView.setColFormat(tCol, "0.00");
            tExcelView.setColWidth(tCol, 20);
            tExcelView.setColFontSize(tCol, 8);
            tExcelView.setColAlignment(tCol, System.Windows.Forms.HorizontalAlignment.Right);
            // This currency format follows the "0.00" set just before it on the same column.
            tExcelView.setColFormat(tCol, tExcelView.getCurrencyFormat());
            tExcelView.setCellValue(tRow, tCol++, "Cost Price/Full Unit (Excl.)");
            tExcelView.setColFormat(tCol, "0.00");
            tExcelView.setColWidth(tCol, 20);
            tExcelView.setColFontSize(tCol, 8);
            tExcelView.setColAlignment(tCol, System.Windows.Forms.HorizontalAlignment.Right);
            tExcelView.setColFormat(tCol, tExcelView.getCurrencyFormat());

            // The final header goes in column 14, and tRow++ moves to the first data row.
            tExcelView.setCellValue(tRow++, tCol, "Total Variance Cost (Excl.)");

            // Columns by index: 0 product, 1 date, 2 balance, 3 recorded, 4 reason, 5 cost, 6
            // variance cost or cost, 7 transactions flag, 8 storage area.
            String tSQLStr = "SELECT ProductID,StockTakeDateTime,BalanceAvailable,UnitsRecorded ,Reason,CostPrice,(CASE WHEN VarianceCost IS NULL THEN CostPrice ELSE VarianceCost END),IsTransCreated,StorageAreaID FROM SdlStockTake WHERE ScheduleID=" + SdlDB.SQLSetIdStr(pScheduleID);
            System.Data.DataTable tDataTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(tSQLStr));
            SdhProduct tProduct;
            decimal tTotalVariance, tTotalVarSmall;
            bool tIsTransCreated = false;

            foreach (System.Data.DataRow tDataRow in tDataTable.Rows)
            {
                tCol = 1;
                // The product comes from the cache by the id in column 0.
                tProduct = SdlCache.GetProduct(System.Convert.ToInt32(tDataRow.ItemArray[0]));
                // Balance and recorded quantities are stored in base units and divided by
                // SalesQuantity to give whole-unit counts; a SalesQuantity of zero or less divides
                // by 1 so the row never throws. Example: balance 1500 with SalesQuantity 750 gives
                // 2 units.
                decimal tUnitsAvailable = (tDataRow[2] == DBNull.Value) ? 0 : (Convert.ToDecimal(tDataRow[2]) / ((tProduct.SalesQuantity > 0) ? tProduct.SalesQuantity : 1));
                // A null UnitsRecorded counts as zero, so a product with no recorded count shows
                // its whole balance as variance.
                decimal tRecorded = (tDataRow[3] != DBNull.Value) ? Convert.ToDecimal(tDataRow[3]) / ((tProduct.SalesQuantity > 0) ? tProduct.SalesQuantity : 1) : 0;
                tTotalVariance = tUnitsAvailable;
                tTotalVarSmall = tRecorded;
                // Bulk products are scaled down a further 1000 for measurement type 1 and 1000000
                // for type 2 before the fraction split. Other measurement types are left as they
                // are.
                if (tProduct.IsBulkProduct == true)
                {
                    if (tProduct.MeasurementTypeID == 1)
                    {
                        tTotalVariance = tTotalVariance / 1000;
                        tTotalVarSmall = tTotalVarSmall / 1000;
                    }
                    else if (tProduct.MeasurementTypeID == 2)
                    {
                        tTotalVariance = tTotalVariance / 1000000;
                        tTotalVarSmall = tTotalVarSmall / 1000000;
                    }
                }
                tExcelView.setCellValue(tRow, tCol++, tProduct.Name);
                tExcelView.setCellValue(tRow, tCol++, tProduct.Description);
                // The stock take date is written as the raw cell value from column 1.
                tExcelView.setCellValue(tRow, tCol++, tDataRow.ItemArray[1]);
                // Variance is recorded minus balance, taken before doStockProductFractionUnits
                // rewrites both values by ref. Example: recorded 3, balance 5 gives -2, a
                // shortfall.
                decimal tTotalVarianceLocal = tTotalVarSmall - tTotalVariance;
                decimal tFractionValue;
                tFractionValue = 0;
                SemperWCF.SdhProduct tSmallProduct = null;
                // doStockProductFractionUnits changes tTotalVariance, tFractionValue and
                // tSmallProduct in place. The same fraction variables are reused for the recorded
                // and variance columns below, so each call has to come straight before the cells
                // it fills.
                SdlCache.doStockProductFractionUnits(tProduct, ref tTotalVariance, ref tFractionValue, ref tSmallProduct);
                tExcelView.setCellValue(tRow, tCol++, tTotalVariance.ToString() + " x " + SdlCache.GetProductMeasurementString(tProduct));
                tExcelView.setCellValue(tRow, tCol++, tFractionValue != 0
                    ? tFractionValue.ToString("0.####")
                    + (tSmallProduct != null ? " x " + SdlCache.GetProductMeasurementString(tSmallProduct) : "")
                    : "");
                SdlCache.doStockProductFractionUnits(tProduct, ref tTotalVarSmall, ref tFractionValue, ref tSmallProduct);
                tExcelView.setCellValue(tRow, tCol++, tTotalVarSmall.ToString("0.####") + " x " + SdlCache.GetProductMeasurementString(tProduct));
                tExcelView.setCellValue(tRow, tCol++, tFractionValue != 0
                    ? tFractionValue.ToString("0.####")
                    + (tSmallProduct != null ? " x " + SdlCache.GetProductMeasurementString(tSmallProduct) : "")
                    : "");

                SdlCache.doStockProductFractionUnits(tProduct, ref tTotalVarianceLocal, ref tFractionValue, ref tSmallProduct);
                // With zero variances excluded, the row already written (name, description, date,
                // balance, recorded) is deleted, and tRow is not advanced, so the next product
                // overwrites that row.
                if (pInclZeroVariances == false && tTotalVarianceLocal == 0 && tFractionValue == 0)
                {
                    tExcelView.DeleteRow(tRow);
                }
                else
                {
                    tExcelView.setCellValue(tRow, tCol++, tTotalVarianceLocal.ToString("0.####") + " x " + SdlCache.GetProductMeasurementString(tProduct));
                    tExcelView.setCellValue(tRow, tCol++, tFractionValue != 0 ?
                        tFractionValue.ToString("0.####")
                        + (tSmallProduct != null ? " x " + SdlCache.GetProductMeasurementString(tSmallProduct) : "") : "");
                    // Column 10 holds the reason text from column 4.
                    tExcelView.setCellValue(tRow, tCol++, tDataRow.ItemArray[4].ToString());
                    decimal tSellingPrice = 0;
                    // One extra query per written row. The price is for the current month and day,
                    // not the stock take date.
                    String tSQSLstr =
                        "SELECT TOP 1 Unit FROM SdMonthRates WHERE ProductID=" + SdlDB.SQLSetIdParm(tProduct.ProductID) +
                        " AND MonthVal=" + DateTime.Now.Month.ToString() + " AND YearVal=" + DateTime.Now.Year.ToString() +
                        " AND RateNameID=" + SdlCache.ActiveVenueDefaultRateNameID.ToString() +
                        " AND IsActive=" + SdlDB.SQLBoolean(true);
                    foreach (System.Data.DataRow tRateRow in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(tSQSLstr)).Rows)
                    {
                        string[] tTempStr2 = SdlDB.SQLGetString(tRateRow[0]).Split(Convert.ToChar(","));
                        // The Unit column holds comma-separated prices indexed by day of month, so
                        // today's price is element Day-1. Example: on the 5th, element 4 is read.
                        // With TOP 1 the loop runs at most once, and the price stays 0 when no
                        // rate row exists.
                        tSellingPrice = Convert.ToDecimal(tTempStr2[DateTime.Now.Day - 1]);
                    }
                    // Column 11 is 0 when no active rate row exists for the default rate this
                    // month.
                    tExcelView.setCellValue(tRow, tCol++, tSellingPrice);
                    // Column 12 always shows the last purchase price, whichever cost the branch
                    // below chooses.
                    decimal lCostPrice = SdlDB.DBServer.GetProductLastPrice(tProduct.ProductID);
                    tExcelView.setColFormat(tCol, tExcelView.getCurrencyFormat());
                    tExcelView.setCellValue(tRow, tCol++, lCostPrice);
                    decimal tCostPriceIncl = 0;
                    // Once any row reports IsTransCreated, the flag stays true for every later row
                    // in this schedule. From then on the stored CostPrice is used, not the last
                    // purchase price.
                    if (tIsTransCreated == false)
                    {
                        tIsTransCreated = SdlDB.SQLGetBoolean(tDataRow[7]);
                    }
                    if (tIsTransCreated == true)
                    {
                        tCostPriceIncl = SdlDB.SQLGetDecimal(tDataRow[5]);
                    }
                    else if (tTotalVarianceLocal > 0 || tFractionValue > 0)
                    {
                        tCostPriceIncl = SdlDB.DBServer.GetProductLastPrice(tProduct.ProductID);
                    }
                    else
                    {
                        // A shortfall or zero variance uses the stored cost. When that is 0 or
                        // less, the product's current cost price is used instead.
                        tCostPriceIncl = SdlDB.SQLGetDecimal(tDataRow[5]);
                        if (tCostPriceIncl <= 0)
                        {
                            tCostPriceIncl = SdlDB.DBServer.GetProductCurrentCostPrice(tProduct);
                        }
                    }
                    // The cost shown falls back in order: the chosen cost, the product's cost, the
                    // last cost. When all three are zero, "0.00" is shown only if transactions
                    // were created; otherwise it is blank and the total cost stays 0.
                    string tCostPriceStr = tCostPriceIncl > 0 ? tCostPriceIncl.ToString("0.00")
                        : tProduct.CostPrice > 0 ? tProduct.CostPrice.ToString("0.00")
                        : lCostPrice > 0 ? lCostPrice.ToString("0.00")
                        : tIsTransCreated == true ? "0.00" : "";
                    tExcelView.setCellValue(tRow, tCol++, tCostPriceStr);
                    decimal tTotalCost = 0;
                    // A blank cost string leaves the total cost at 0 without a lookup.
                    if (!String.IsNullOrEmpty(tCostPriceStr))
                    {
                        // Column 6 is VarianceCost, or CostPrice when that is null. Only when both
                        // are null is the cost looked up per storage area from column 8.
                        if (tDataRow[6] == DBNull.Value)
                        {
                            tTotalCost = getTotalVarianceCost(tTotalVarianceLocal, tFractionValue, tProduct, null,
                                SdlDB.SQLGetId(tDataRow[8]));
                        }
                        else
                        {
                            tTotalCost = getTotalVarianceCost(tTotalVarianceLocal, tFractionValue, tProduct,
                                SdlDB.SQLGetDecimal(tDataRow[6]), -1);
                        }
                    }
                    // Column 14 holds the signed total, so a shortfall shows as a negative cost.
                    tExcelView.setCellValue(tRow, tCol, tTotalCost.ToString("0.####"));
                    tRow++;
                }
            }
            tExcelView.showExcel();
        }

        /// <summary>
        /// Returns the signed variance cost: the unit cost times the net variance, with any
        /// small-unit fraction folded in. A zero net variance returns 0 without a cost lookup.
        /// </summary>
        private static decimal getTotalVarianceCost(decimal pVariance, decimal pSmallVariance,
        SemperWCF.SdhProduct pProduct, decimal? pCostPrice = null, int? pStorageAreaID = -1)
        {
            // Returns the signed cost of a variance: the unit cost times the net variance, with
            // the small-unit fraction folded in.
            decimal tCostPrice = 0, tProdVariance = 0, tNegVariance = 0;
            // Folds the small-unit fraction into the main variance before anything is costed.
            tNegVariance = getTotalVariance(pVariance, pSmallVariance, pProduct);
            if (tNegVariance != 0)
            {
                // The lookup quantity is the absolute variance converted back to base units.
                // Example: a bulk variance of -0.5 becomes 500. For measurement type 2 the factor
                // is SalesQuantity/1000.
                decimal tVariance = Math.Abs(tNegVariance);
                if (pProduct.IsBulkProduct)
                {
                    // Example: a bulk variance of -0.5 gives an absolute 0.5, which becomes 500
                    // here.
                    tVariance *= 1000;
                }
                else if (pProduct.MeasurementTypeID == 1)
                {
                    tVariance *= pProduct.SalesQuantity;
                }
                else if (pProduct.MeasurementTypeID == 2)
                {
                    tVariance *= pProduct.SalesQuantity / 1000m;
                }
                // An explicit cost price wins. The storage-area lookup runs only when no price is
                // given and an area id other than -1 is passed.
                if (pCostPrice == null && pStorageAreaID != -1)
                {
                    tCostPrice = SdlDB.DBServer.GetProductCurrentCostPrice(pProduct, tVariance, Convert.ToInt32(pStorageAreaID));
                }
                else
                {
                    // With a price given, it is used as is. With no price and area -1,
                    // Convert.ToDecimal of null gives 0, so the cost is 0.
                    tCostPrice = Convert.ToDecimal(pCostPrice);
                }
            }
            // Example: a variance of -2 at cost 10 gives -20.
            return tCostPrice * tNegVariance;
        }

        /// <summary>
        /// Adds the small-unit fraction to the main variance, expressed in main units. Example: a
        /// fraction of 3 small units of 250 against a main SalesQuantity of 750 adds 1. Any
        /// failure, such as a missing small-unit product, yields 0 instead of throwing.
        /// </summary>
        private static decimal getTotalVariance(decimal pVariance, decimal pSmallVariance,
            SemperWCF.SdhProduct pProduct)
        {
            try
            {
                // A zero fraction returns the main variance unchanged, with no product lookup.
                if (pSmallVariance != 0)
                {
                    // The fallback divisor when the main SalesQuantity is 0 or less is 1000 for
                    // grams, 1000000 for millilitres, and otherwise 1.
                    pVariance += (pSmallVariance * SdlCache.GetProduct(pProduct.SmallUnitsProductID).SalesQuantity) /
                        ((pProduct.SalesQuantity > 0)
                        ? pProduct.SalesQuantity
                        : (pProduct.MeasurementTypeID == (int)SemperWCF.Enums.MeasurementTypes.Grams
                            ? 1000
                            : pProduct.MeasurementTypeID == (int)SemperWCF.Enums.MeasurementTypes.Mls
                                ? 1000000
                                : 1));
                }
            }
            catch
            {
                pVariance = 0;
            }
            return pVariance;
        }

        /// <summary>
        /// Writes one stock-on-hand row. A null pD marks a child line: it is indented and has no
        /// price cell. Balance before sales = available + sold.
        /// </summary>
        private void insertValues(ref int pRow, System.Data.DataRow pD, SdhProduct pProduct, decimal pQtySold, decimal pUnprocessedSty, int pID, int SAID)
        {
            // Units on hand in the given storage area; pQtySold is added to get the balance before
            // sales.
            decimal tUnitsAvailable = SdlCache.getUnitsAvailableInStorageArea(pProduct, SAID);
            decimal tBalanceInStorageArea = tUnitsAvailable + pQtySold;
            decimal tFractionValue;
            tFractionValue = 0;
            string tUnitsAvailableStr = "";
            string tUnitsAvailableStr1 = "";

            // Columns 3, 5, 7 and 9 are centred for every row, parents and children alike.
            excelView.setCellAlignment(pRow, 3, HorizontalAlignment.Center);
            excelView.setCellAlignment(pRow, 5, HorizontalAlignment.Center);
            excelView.setCellAlignment(pRow, 7, HorizontalAlignment.Center);
            excelView.setCellAlignment(pRow, 9, HorizontalAlignment.Center);

            if (pProduct.IsRecipe == true)
            {
                excelView.setRowFontBold(pRow);
            }
            excelView.setCellValue(pRow, 1, ((pD != null) ? pProduct.Name : ("   " + pProduct.Name)));
            if (pD != null)
            {
                excelView.setColFormat(2, excelView.getCurrencyFormat());
                // Column 2 takes a currency value from the data row's second field, and only for
                // parent rows.
                excelView.setCellValue(pRow, 2, Convert.ToDecimal(pD[1]));
            }
            SdhProduct tSmallProduct = null;
            string tMeasurementStr = SdlCache.GetProductMeasurementString(pProduct);
            // pQtySold is a value parameter, so converting it here does not change the caller's
            // figure.
            SdlCache.doStockProductFractionUnits(pProduct, ref pQtySold, ref tFractionValue, ref tSmallProduct);
            // Column 3 shows the sold quantity, column 4 its measurement string.
            excelView.setCellValue(pRow, 3, pQtySold);
            excelView.setCellValue(pRow, 4, tMeasurementStr);
            // doStockProductFractionUnits reuses tFractionValue and tSmallProduct, so after these
            // calls they hold the fraction of units available. The re-order check below relies on
            // that order.
            SdlCache.doStockProductFractionUnits(pProduct, ref tBalanceInStorageArea, ref tFractionValue, ref tSmallProduct);
            SdlCache.doStockProductFractionUnits(pProduct, ref tUnitsAvailable, ref tFractionValue, ref tSmallProduct);
            tUnitsAvailableStr = "";
            tUnitsAvailableStr1 = tUnitsAvailable.ToString();
            // For "Units" the available figure is cut at the decimal point, not rounded. Example:
            // 4.75 shows as 4.
            if (tMeasurementStr.Trim().ToUpper() == "UNITS")
            {
                if (tUnitsAvailableStr1.Contains("."))
                {
                    tUnitsAvailableStr = tUnitsAvailableStr1.Substring(0, tUnitsAvailableStr1.IndexOf("."));
                }
                else
                {
                    tUnitsAvailableStr = tUnitsAvailableStr1;
                }
            }
            else
            {
                tUnitsAvailableStr = tUnitsAvailableStr1;
            }
            // Recipes show "n/a" for units available and measurement.
            excelView.setCellValue(pRow, 5,
                (pProduct.IsRecipe == false) ? tUnitsAvailableStr : "n/a");
            excelView.setCellValue(pRow, 6,
                (pProduct.IsRecipe == false) ? tMeasurementStr : "n/a");
            // The re-order level is shown only for products that are neither recipes nor small
            // products.
            excelView.setCellValue(pRow, 7,
                (pProduct.IsRecipe == false) && !pProduct.IsSmallProduct
                ? pProduct.ReOrderLevel.ToString()
                : "n/a");
            if (!pProduct.IsRecipe && !pProduct.IsSmallProduct)
            {
                decimal tSmallProductFractionValue = 0;
                if (tSmallProduct != null)
                {
                    // The small-unit fraction is converted into main units before comparing with
                    // ReOrderLevel. Example: 2 small units of 250 against 750 adds 0.667.
                    tSmallProductFractionValue += Convert.ToDecimal(tFractionValue) * tSmallProduct.SalesQuantity
                        / (pProduct.SalesQuantity > 0 ? pProduct.SalesQuantity : (pProduct.MeasurementTypeID == (int)SemperWCF.Enums.MeasurementTypes.Grams
                            ? 1000
                            : pProduct.MeasurementTypeID == (int)SemperWCF.Enums.MeasurementTypes.Mls
                                ? 1000000
                                : 1));
                }
                // Example: 1 unit left plus 0.667 from small units gives 1.667; with a re-order
                // level of 2 the row is flagged red "Re-Order" in column 8.
                if ((tUnitsAvailable + tSmallProductFractionValue) <= pProduct.ReOrderLevel)
                {
                    excelView.setCellFontColor(pRow, 8, System.Drawing.Color.Red);
                    excelView.setCellValue(pRow, 8, "Re-Order");
                }
            }
            pRow++;
        }

        /// <summary>
        /// Requires a non-empty integer in NumberTextBox, and moves focus back there on failure.
        /// </summary>
        private bool inputOK()
        {
            if (NumberTextBox.Text.Trim() == "")
            {
                MessageBox.Show("Please enter the number of products to show !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                NumberTextBox.Focus();
                return false;
            }
            bool tIsValid = false;
            // IsInteger reports through the ref flag; a false value shows the message and stops.
            FennolioValidate.mFennolioValidate.IsInteger(NumberTextBox, ref tIsValid);
            if (!tIsValid)
            {
                MessageBox.Show("Please enter only numbers !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                NumberTextBox.Focus();
                return false;
            }

            return true;
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Keeps start no later than end by moving the other picker. The change re-fires the other
        /// handler, so on the variance report the list is reloaded more than once.
        /// </summary>
        private void StartDatePicker_ValueChanged(object sender, EventArgs e)
        {
            // Example: with start moved to 12 May and end on 10 May, end becomes 12 May. Equal
            // values are set again, with no change.
            if (EndDatePicker.Value <= StartDatePicker.Value)
            {
                EndDatePicker.Value = StartDatePicker.Value;
            }
            // Only the stock take variance report depends on the dates while the dialog is open.
            if (mReportType == reportType.StockTakeVariance)
            {
                LoadStockTakes();
            }
        }

        /// <summary>
        /// Mirror of the start handler: an end before start pulls the start back to match.
        /// </summary>
        private void EndDatePicker_ValueChanged(object sender, EventArgs e)
        {
            if (EndDatePicker.Value <= StartDatePicker.Value)
            {
                // Example: with end moved to 3 May and start on 5 May, start becomes 3 May.
                StartDatePicker.Value = EndDatePicker.Value;
            }
            if (mReportType == reportType.StockTakeVariance)
            {
                LoadStockTakes();
            }
        }

        /// <summary>
        /// Writes nine bold headers from pCol: Schedule No, Product, Category, Subcategory, Storage
        /// Area, Balance, Units Recorded, Variance, Measurement. pRow and pCol are value
        /// parameters, so the caller's row and column do not move.
        /// </summary>
        private void printStockTakeHeaders(int pRow, int pCol)
        {
            excelView.setRowFontBold(pRow);
            excelView.setColWidth(pCol, 10);
            excelView.setColFontSize(pCol, 8);
            excelView.setColAlignment(pCol, HorizontalAlignment.Left);
            excelView.setCellValue(pRow, pCol, "Schedule No");
            pCol++;
            excelView.setColWidth(pCol, 17);
            excelView.setColFontSize(pCol, 8);
            excelView.setColAlignment(pCol, HorizontalAlignment.Left);
            excelView.setCellValue(pRow, pCol, "Product");
            pCol++;
            excelView.setColWidth(pCol, 11);
            excelView.setColFontSize(pCol, 8);
            excelView.setColAlignment(pCol, HorizontalAlignment.Left);
            excelView.setCellValue(pRow, pCol, "Category");
            pCol++;
            excelView.setColWidth(pCol, 11);
            excelView.setColFontSize(pCol, 8);
            excelView.setColAlignment(pCol, HorizontalAlignment.Left);
            excelView.setCellValue(pRow, pCol, "Subcategory");
            pCol++;
            excelView.setColWidth(pCol, 11);
            excelView.setColFontSize(pCol, 8);
            excelView.setColAlignment(pCol, HorizontalAlignment.Left);
            excelView.setCellValue(pRow, pCol, "Storage Area");
            pCol++;
            excelView.setColWidth(pCol, 11);
            excelView.setColFontSize(pCol, 8);
            excelView.setColAlignment(pCol, HorizontalAlignment.Left);
            excelView.setCellValue(pRow, pCol, "Balance");
            pCol++;
            excelView.setColWidth(pCol, 12);
            excelView.setColFontSize(pCol, 8);
            excelView.setColAlignment(pCol, HorizontalAlignment.Left);
            excelView.setCellValue(pRow, pCol, "Units Recorded");
            pCol++;
            excelView.setColWidth(pCol, 11);
            excelView.setColFontSize(pCol, 8);
            excelView.setColAlignment(pCol, HorizontalAlignment.Left);
            excelView.setCellValue(pRow, pCol, "Variance");
            pCol++;
            excelView.setColWidth(pCol, 13);
            excelView.setColFontSize(pCol, 8);
            excelView.setColAlignment(pCol, HorizontalAlignment.Left);
            excelView.setCellValue(pRow, pCol, "Measurement");
        }

        /// <summary>
        /// Returns the balance in an area times its average cost. Unit and Other types use the raw
        /// balance. Others divide by SalesQuantity, or for bulk by 1000 (grams) or 1000000. A zero
        /// SalesQuantity on a non-bulk product would throw.
        /// </summary>
        public decimal getValue(SdhProduct pProduct, decimal pTotalBalance, int pStorageAreaID)
        {
            decimal tAverageBalanceValue = 0;
            SemperWCF.Structs.ProductCostPrices tProductCostPrice;

            // The measurement type is fetched twice, once for each comparison.
            if (SdlCache.GetProductMeasurementType(pProduct.ProductID)
                == SemperWCF.Enums.MeasurementTypes.Units
                || SdlCache.GetProductMeasurementType(pProduct.ProductID)
                == SemperWCF.Enums.MeasurementTypes.Other)
            {
                tAverageBalanceValue = SdlDB.DBServer.GetProductBalanceInStorageArea(pProduct.ProductID, pStorageAreaID);
            }
            else
            {
                if (SdlCache.GetProduct(pProduct.ProductID).IsBulkProduct == false)
                {
                    // Example: a balance of 1500 with SalesQuantity 750 gives 2 units; at an
                    // average cost of 40 the value is 80.
                    tAverageBalanceValue = SdlDB.DBServer.GetProductBalanceInStorageArea(pProduct.ProductID, pStorageAreaID) / SdlCache.GetProduct(pProduct.ProductID).SalesQuantity;
                }
                else
                {
                    // Example: a bulk grams product with a balance of 2500 gives 2.5; any
                    // non-grams bulk type divides by 1000000.
                    tAverageBalanceValue = SdlDB.DBServer.GetProductBalanceInStorageArea(pProduct.ProductID, pStorageAreaID) / (SdlCache.GetProduct(pProduct.ProductID).MeasurementTypeID == (int)SemperWCF.Enums.MeasurementTypes.Grams ? 1000 : 1000000);
                }
            }

            // The dictionary indexer throws if the service returns no entry for the product.
            tProductCostPrice = SdlDB.DBServer.GetCostPricesForProductInStorageArea(new List<int> { pProduct.ProductID }, pStorageAreaID)[pProduct.ProductID];
            // The value is the average cost price times the converted balance.
            return (tProductCostPrice.AverageCostPrice * (tAverageBalanceValue));
        }

        /// <summary>
        /// Fills pComboBox with "&lt; ALL &gt;" (id -1), which is selected, then the active
        /// categories by name. The margins report lists only categories linked to its storage
        /// area, and the stock transfer only those linked to the From area, when one is chosen.
        /// </summary>
        private void LoadCategories(ComboBox pComboBox)
        {
            // CategoryGMComboBox filters on the margins storage area, and the stock transfer combo
            // on the From area. Any other combo gets no storage filter.
            ComboBox tStorageComboBox = pComboBox == CategoryGMComboBox ? StorageAreaGMComboBox : (mReportType == reportType.StockTransfer ? FromStorageComboBox : null);
            // An unselected storage combo, or one that is not holding a ComboStruct, gives -1,
            // which lists all categories.
            int tStorageAreaID = (tStorageComboBox != null && tStorageComboBox.SelectedItem is SdlCache.ComboStruct) ? ((SdlCache.ComboStruct)tStorageComboBox.SelectedItem).mID : -1;
            List<SdlCache.ComboStruct> tTempList = new List<SdlCache.ComboStruct>();
            SdlCache.ComboStruct tTemp = new SdlCache.ComboStruct();
            pComboBox.BeginUpdate();
            pComboBox.Items.Clear();
            tTemp.mDesc = "< ALL >";
            tTemp.mID = -1;
            pComboBox.Items.Add(tTemp);
            pComboBox.SelectedItem = tTemp;
            // Only active categories with a ProductTypeID of 1000 or more are considered.
            foreach (SdhProductType tProductType in SdlCache.ProductTypes.Where(P => P.IsActive && P.ProductTypeType == SemperWCF.Enums.ProductTypeTypes.CATEGORY && P.ProductTypeID >= 1000))
            {
                // Applies only when a real area (id above 0) is chosen; < ALL > (id -1) lists
                // every category.
                if (tStorageAreaID > 0 && !SdlCache.IsCategoryAndStorageLinkedToTerminal(tProductType.ProductTypeID, tStorageAreaID))
                    continue;
                tTemp = new SdlCache.ComboStruct();
                tTemp.mDesc = tProductType.Name;
                tTemp.mID = tProductType.ProductTypeID;
                tTempList.Add(tTemp);
            }
            // Sorted by name after < ALL >, which stays first because it was added before the
            // sorted list.
            tTempList.Sort(delegate (SdlCache.ComboStruct x, SdlCache.ComboStruct y) { return (x.mDesc.CompareTo(y.mDesc)); });
            foreach (SdlCache.ComboStruct tItem in tTempList)
            {
                pComboBox.Items.Add(tItem);
            }
            pComboBox.EndUpdate();
        }

        /// <summary>
        /// The transfer's category list follows the area stock is taken from.
        /// </summary>
        private void FromStorageComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Categories reload first, then subcategories, which read the category selection that
            // has just been reset to < ALL >.
            LoadCategories(CategoryComboBox);
            LoadSubCategories();
        }

        /// <summary>
        /// Any category change refills the subcategory combo, even on layouts where it is hidden.
        /// </summary>
        private void CategoryComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadSubCategories();
        }

        /// <summary>
        /// Generate is enabled only while a stock take is selected. It begins disabled for this
        /// report.
        /// </summary>
        private void StockTakeListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            // With MultiSelect off, the count here is 0 or 1.
            GenerateButton.Enabled = StockTakeListView.SelectedItems.Count > 0;
        }

        /// <summary>
        /// The margins category list follows the chosen storage area.
        /// </summary>
        private void StorageAreaGMComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadCategories(CategoryGMComboBox);
        }
    }
}
