/*
 * Lets the user choose a stock close or a completed stock take as a start point, an optional end
 * point, and a storage area, then asks the server for a product movement analysis report.
 * Construction loads both stock lists from the server once and caches them in fields. Radio button
 * switches refill the stock combos from those caches, and the mIgnore flag silences the
 * selection-change handlers during a refill. The Load handler closes the form when neither list
 * has entries. generateReportThread passes the chosen IDs to the server, and saveReport writes the
 * returned bytes to an .xlsx file and opens it.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using JalvaVel;
using BelraBex;
using ComboStruct = JalvaVel.SdlCache.ComboStruct;

namespace ZenviDex
{
    using JalvaVel.LordaliaWCF;
    using SdlCache = JalvaVel.SdlCache;
    public partial class SuhStockMovementAnalysis : FormTemplate
    {
        /// <summary>
        /// Holds the stock close entries from getStockCloseItems. It stays null until that method
        /// first runs, and the Load handler treats null the same as an empty list.
        /// </summary>
        private List<ComboStruct>   mStockCloseItems;
        /// <summary>
        /// Holds the completed stock take entries, already sorted by descending schedule ID. It is
        /// null until getStockTakeItems first runs.
        /// </summary>
        private List<ComboStruct>   mStockTakeItems;

        /// <summary>
        /// This is true only while packStockComboBox refills the two stock combos. Both stock
        /// SelectedIndexChanged handlers return at once while it is set.
        /// </summary>
        private bool mIgnore;

        private System.ComponentModel.IContainer components;
        private Panel panelMain;
        private GroupBox ReportNameGroupBox;
        private Label ReportNameLabl;
        private GroupBox groupBoxFilter;
        private RadioButton radioBtnStockTake;
        private RadioButton radioBtnStockClose;
        private ComboBox comboBoxStockSelect;
        private GroupBox groupBoxProduct;
        private ComboBox comboBoxProduct;
        private GroupBox groupBoxStorageArea;
        private ComboBox comboBoxStorageArea;
        private Button buttonGenerate;
        private Button buttonClose;
        private Label ToLbl;
        private Label FromLbl;
        private ComboBox comboBoxStockSelectOther;

        /// <summary>
        /// InitializeComponent has to run first: it creates the controls that initialize reads and
        /// writes, and it wires the CheckedChanged handler that initialize triggers by checking the
        /// close radio.
        /// </summary>
        public SuhStockMovementAnalysis()
        {
            InitializeComponent();
            initialize();
        }

        private void initialize()
        {
            // When the database is inactive, neither list loads and both cache fields stay null.
            // The Load handler then closes the form.
            if (!SdlDB.Active)
                return;

            // These two calls fill mStockCloseItems and mStockTakeItems, which doEnabled and the
            // Load handler read later.
            List<ComboStruct> lStockClosesItems = getStockCloseItems();
            List<ComboStruct> lStockTakesItems  = getStockTakeItems();

            // With neither list populated there is nothing to report on. The Load handler then
            // closes the form.
            if ((lStockClosesItems.Count <= 0) && (lStockTakesItems.Count <= 0))
            {
                buttonGenerate.Enabled = false;

                String lMsg = "No stock closes or stock takes available!";

                MessageBox.Show(this, lMsg, "Generate", MessageBoxButtons.OK, MessageBoxIcon.Information);

                return;
            }

            // Only the close radio has a CheckedChanged handler. Checking it here fires that
            // handler, which packs the combos.
            if (lStockClosesItems.Count > 0)
                radioBtnStockClose.Checked = true;
            else if (lStockTakesItems.Count > 0)
                radioBtnStockTake.Checked = true;

            // When the stock take radio is checked instead, the close radio was already unchecked
            // and raises no event. This explicit call fills the combos in both cases.
            packStockComboBox();

            packStorageAreaComboBox();
        }

        /// <summary>
        /// Builds the product entries for the product combo.
        /// </summary>
        private List<ComboStruct> getProducts()
        {
            // Each entry carries the product ID in mID and the product name in mDesc.
            List<ComboStruct> lComboList = new List<ComboStruct>();

            // Only active stock items that are not recipes are offered.
            List<SdhProduct> products = SdlCache.Products.Where(P => P.IsActive == true && P.IsStockItem == true && P.IsRecipe == false).ToList();

            foreach (SdhProduct product in products)
            {
                ComboStruct lItem;
                lItem          = new ComboStruct();
                lItem.mID      = product.ProductID;
                lItem.mDesc    = product.Name;

                lComboList.Add(lItem);
            }

            // Products are sorted by name. Storage areas keep the cache order.
            return lComboList.OrderBy(P => P.mDesc).ToList();
        }

        /// <summary>
        /// Builds the entries for active storage areas.
        /// </summary>
        private List<ComboStruct> getStorageAreas()
        {
            List<ComboStruct> lComboList = new List<ComboStruct>();

            // Inactive storage areas are left out, so they never appear in the combo.
            List<StorageArea> slocations = SdlCache.StorageAreas.Where(S => S.IsActive).ToList();

            foreach( StorageArea s in slocations)
            {
                ComboStruct lItem;
                lItem          = new ComboStruct();
                lItem.mID      = s.AreaID;
                lItem.mDesc    = s.Name;
                lComboList.Add(lItem);
            }

            return lComboList;
        }

        private List<ComboStruct> getStockCloseItems()
        {
            // Server results are cached for the life of the form, so switching the radio buttons
            // reuses this list without calling the server again.
            if (mStockCloseItems != null)
                return mStockCloseItems;

            List<ComboStruct> lComboList = new List<ComboStruct>();

            // There is one server call per form. Each returned close becomes one entry whose mID
            // is its ClosingStockListID.
            List<StockCloseStockCloseListItem> lStockClosesItems = SdlDB.DBServer.GetClosingStockList().ToList();

            foreach (StockCloseStockCloseListItem lStockCloseItem in lStockClosesItems)
            {
                ComboStruct lItem;
                lItem          = new ComboStruct();
                lItem.mID      = lStockCloseItem.ClosingStockListID;
                // For an ID of 12 the label is "12 - " followed by a two-digit day, an abbreviated
                // month, a four-digit year and a 24-hour time with seconds.
                lItem.mDesc    = lStockCloseItem.ClosingStockListID.ToString() + " - " + lStockCloseItem.CloseDate.ToString("dd MMM yyyy HH:mm:ss");

                lComboList.Add(lItem);
            }

            mStockCloseItems = lComboList;

            return lComboList;
        }

        private List<ComboStruct> getStockTakeItems()
        {
            // This cache works like the stock close list: the schedules are loaded once per form.
            if (mStockTakeItems != null)
                return mStockTakeItems;

            List<ComboStruct> lComboList = new List<ComboStruct>();

            // Only schedules marked completed are listed. Incomplete stock takes never reach the
            // combo.
            List<StockTakeSchedule> lStockTakes = SdlDB.DBServer.LoadAllStockTakeSchedules().Where(S => S.IsCompleted == true).ToList();

            foreach (StockTakeSchedule lStockTake in lStockTakes)
            {
                ComboStruct lItem;
                lItem          = new ComboStruct();
                // The schedule ID is the entry's mID. The descending sort below uses it.
                lItem.mID      = lStockTake.ScheduleID;

                // DateStockUpdated counts as unset when it is at or below the SQL Server minimum
                // date or DateTime.MinValue. In that case the label falls back to StockTakenDate.
                if ( lStockTake.DateStockUpdated <= SqlDateTime.MinValue.Value || lStockTake.DateStockUpdated <= DateTime.MinValue)
                    lItem.mDesc    = lStockTake.ScheduleID.ToString() + " - " + lStockTake.StockTakenDate.ToString("dd MMM yyyy HH:mm:ss");
                else
                    lItem.mDesc    = lStockTake.ScheduleID.ToString() + " - " + lStockTake.DateStockUpdated.ToString("dd MMM yyyy HH:mm:ss");

                lComboList.Add(lItem);
            }

            // The highest schedule ID comes first, so index 0 selects it by default. Stock closes
            // keep the order the server returns.
            lComboList = lComboList.OrderByDescending(S => S.mID).ToList();

            // The cached list is the sorted one, so every later refill keeps the newest-first
            // order.
            mStockTakeItems = lComboList;

            return lComboList;
        }

        /// <summary>
        /// Refills both stock combos from the list for the checked mode. When that list is empty,
        /// the user is told and the combos are left as they were.
        /// </summary>
        private void packStockComboBox()
        {
            // Any state other than the close radio being checked counts as stock take mode.
            List<ComboStruct> lStocks = (radioBtnStockClose.Checked == true) ? getStockCloseItems() : getStockTakeItems();

            if (lStocks.Count <= 0)
            {
                String lMsg = "No valid " + ((radioBtnStockClose.Checked == true) ? "stock closes" : "stock takes") + " available!";

                MessageBox.Show(this, lMsg, "Generate", MessageBoxButtons.OK, MessageBoxIcon.Information);

                return;
            }

            // Setting the selected index on either stock combo raises SelectedIndexChanged. While
            // this flag is set, both handlers return early, so the product list is rebuilt once at
            // the end rather than on every refill.
            mIgnore = true;

            // BeginUpdate and EndUpdate hold off repainting while the items are added one by one.
            comboBoxStockSelect.BeginUpdate();

            comboBoxStockSelect.Items.Clear();

            foreach (ComboStruct lStock in lStocks)
                comboBoxStockSelect.Items.Add(lStock);

            comboBoxStockSelect.EndUpdate();

            if (comboBoxStockSelect.Items.Count > 0)
                comboBoxStockSelect.SelectedIndex = 0;

            comboBoxStockSelectOther.BeginUpdate();

            comboBoxStockSelectOther.Items.Clear();

            // The "< None >" entry with ID -1 sits at index 0, so the ending stock selection
            // defaults to no end point.
            comboBoxStockSelectOther.Items.Add(new ComboStruct() { mID = -1, mDesc = "< None >" });

            // The end combo gets the same entries as the start combo, after its "< None >" entry.
            foreach (ComboStruct lStock in lStocks)
                comboBoxStockSelectOther.Items.Add(lStock);

            comboBoxStockSelectOther.EndUpdate();

            if (comboBoxStockSelectOther.Items.Count > 0)
                comboBoxStockSelectOther.SelectedIndex = 0;

            // Clear the flag before packProductsComboBox. Otherwise user changes made later would
            // be ignored.
            mIgnore = false;

            packProductsComboBox();
        }

        private void packStorageAreaComboBox()
        {
            // The storage area list does not depend on the mode. It is filled once, from
            // initialize.
            List<ComboStruct> lStorageAreas  = getStorageAreas();

            comboBoxStorageArea.BeginUpdate();

            comboBoxStorageArea.Items.Clear();

            // The "< All >" entry with ID -1 sits at index 0, so the report defaults to every
            // storage area.
            comboBoxStorageArea.Items.Add(new ComboStruct() { mID = -1, mDesc = "< All >" });

            foreach (ComboStruct lStorageArea in lStorageAreas)
                comboBoxStorageArea.Items.Add(lStorageArea);

            comboBoxStorageArea.EndUpdate();

            if (comboBoxStorageArea.Items.Count > 0)
                comboBoxStorageArea.SelectedIndex = 0;
        }

        /// <summary>
        /// CheckedChanged fires when the close radio is checked and when it is unchecked. This one
        /// handler therefore covers switches in both directions.
        /// </summary>
        private void radioBtnStockClose_CheckedChanged(object sender, EventArgs e)
        {
            // Refilling the combos comes before doEnabled. On the first switch, doEnabled reads
            // the cache fields that this call fills.
            packStockComboBox();

            doEnabled();
        }

        private void doEnabled()
        {
            // The chained assignment first sets all five controls to enabled. The lines after it
            // narrow that down for the current mode.
            buttonGenerate.Enabled          = comboBoxProduct.Enabled           = comboBoxStockSelect.Enabled       = comboBoxStorageArea.Enabled   = comboBoxStockSelectOther.Enabled = true;
            // A storage area can be chosen only for stock closes. For stock takes the combo stays
            // disabled.
            comboBoxStorageArea.Enabled     = radioBtnStockClose.Checked;

            // With no items for the current mode, every input and the Generate button are
            // disabled.
            if (radioBtnStockClose.Checked && mStockCloseItems.Count <= 0)
            {
                buttonGenerate.Enabled  = comboBoxProduct.Enabled   = comboBoxStockSelect.Enabled = comboBoxStorageArea.Enabled = comboBoxStockSelectOther.Enabled = false;
                return;
            }

            if (radioBtnStockTake.Checked && mStockTakeItems.Count <= 0)
            {
                buttonGenerate.Enabled = comboBoxProduct.Enabled = comboBoxStockSelect.Enabled = comboBoxStorageArea.Enabled = comboBoxStockSelectOther.Enabled = false;
                return;
            }
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            // Closing the form ends in the Dispose override below.
            Close();
        }

        private void buttonGenerate_Click(object sender, EventArgs e)
        {
            generateReport();
        }

        /// <summary>
        /// The server call and the save run on whichever thread calls this method, one after the
        /// other.
        /// </summary>
        private void generateReportThread(int pStockCloseID, int pStockScheduleID, int pStockOtherID, int pProductID, int pStorageAreaID)
        {
            // The returned bytes are the full content of the report file. saveReport writes
            // nothing when they are null.
            byte[] filebytes = SdlDB.DBServer.GenerateProductMovementAnalysisReport(pStockCloseID, pStockScheduleID, pStockOtherID, pProductID, pStorageAreaID);

            saveReport(filebytes);
        }

        /// <summary>
        /// The file goes under DefaultReportsPath joined with "Custom\Temp\" by plain
        /// concatenation. DefaultReportsPath therefore has to end with a directory separator to
        /// produce the intended folder.
        /// </summary>
        private void saveReport(byte[] pFileBytes)
        {
            // A null result means nothing is written and nothing is opened.
            if (pFileBytes != null)
            {
                String lReportName = "Product Movement Analysis";

                // Date parts are not zero-padded. For example, day 5, month 3, 14:07:09 gives
                // "..._5_3_<year>_14_7_9.xlsx". Two reports generated in the same second get the
                // same name.
                String lPath = SdlDB.DefaultReportsPath + @"Custom\Temp\" + lReportName + "_";
                // DateTime.Now is read again for each part of the name.
                lPath +=        DateTime.Now.Day.ToString()     + "_";
                lPath +=        DateTime.Now.Month.ToString()   + "_";
                lPath +=        DateTime.Now.Year.ToString()    + "_";
                lPath +=        DateTime.Now.Hour.ToString()    + "_";
                lPath +=        DateTime.Now.Minute.ToString()  + "_";
                lPath +=        DateTime.Now.Second.ToString();
                lPath += ".xlsx";

                // Delete any earlier file with the same name before writing this one.
                if (File.Exists(lPath))
                    File.Delete(lPath);

                // FileMode.Create creates the file or truncates an existing one. The nested using
                // blocks flush and close the file before Process.Start, so the program that opens
                // it sees the complete content.
                using (FileStream fileStream = new FileStream(lPath, FileMode.Create, FileAccess.Write))
                {
                    using (BinaryWriter writer = new BinaryWriter(fileStream))
                    {
                        writer.Write(pFileBytes);
                    }
                }

                // Opens the file with the application registered for .xlsx files through the
                // Windows shell.
                if (File.Exists(lPath))
                    Process.Start(lPath);
            }
        }

        private void SuhStockMovementAnalysis_Load(object sender, EventArgs e)
        {
            // This runs after the constructor, and closes the form when both lists are empty or
            // were never loaded.
            if ((mStockCloseItems == null || mStockCloseItems.Count <= 0) && (mStockTakeItems == null || mStockTakeItems.Count <= 0))
                Close();
        }

        /// <summary>
        /// This handler runs when the user changes the start point. It rebuilds the product list
        /// for the new selection.
        /// </summary>
        private void comboBoxStockSelect_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (mIgnore == true)
                return;

            packProductsComboBox();
        }

        /// <summary>
        /// This handler does the same for the end point, including a change back to "&lt; None
        /// &gt;".
        /// </summary>
        private void comboBoxStockSelectOther_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (mIgnore == true)
                return;

            packProductsComboBox();
        }

        protected override void Dispose(bool disposing)
        {
            // components is disposed only when disposing is true, meaning a call from Dispose()
            // rather than from a finalizer. Base form cleanup runs in both cases.
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the fixed-size layout; the form's minimum and maximum sizes are equal, so it
        /// cannot be resized. Both radio buttons sit in groupBoxFilter, which makes them mutually
        /// exclusive, so checking one unchecks the other. That is why a CheckedChanged handler on
        /// the close radio alone sees every switch. Handlers are wired for the two buttons, both
        /// stock combos, the close radio and the form's Load event.
        /// </summary>
        private void InitializeComponent()
        {
            panelMain                   = new Panel();
            buttonGenerate              = new Button();
            buttonClose                 = new Button();
            groupBoxProduct             = new GroupBox();
            comboBoxProduct             = new ComboBox();
            groupBoxStorageArea         = new GroupBox();
            comboBoxStorageArea         = new ComboBox();
            groupBoxFilter              = new GroupBox();
            comboBoxStockSelect         = new ComboBox();
            radioBtnStockTake           = new RadioButton();
            radioBtnStockClose          = new RadioButton();
            ReportNameGroupBox          = new GroupBox();
            ReportNameLabl              = new Label();
            comboBoxStockSelectOther    = new ComboBox();
            FromLbl                     = new Label();
            ToLbl                       = new Label();
            panelMain.SuspendLayout();
            groupBoxProduct.SuspendLayout();
            groupBoxStorageArea.SuspendLayout();
            groupBoxFilter.SuspendLayout();
            ReportNameGroupBox.SuspendLayout();
            SuspendLayout();

            panelMain.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            panelMain.Controls.Add(buttonGenerate);
            panelMain.Controls.Add(buttonClose);
            panelMain.Controls.Add(groupBoxProduct);
            panelMain.Controls.Add(groupBoxStorageArea);
            panelMain.Controls.Add(groupBoxFilter);
            panelMain.Controls.Add(ReportNameGroupBox);
            panelMain.Location = new Point(2, 5);
            panelMain.MaximumSize = new Size(289, 325);
            panelMain.MinimumSize = new Size(289, 325);
            panelMain.Name = "panelMain";
            panelMain.Size = new Size(289, 325);
            panelMain.TabIndex = 1;

            buttonGenerate.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonGenerate.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            buttonGenerate.Location = new Point(110, 297);
            buttonGenerate.Name = "buttonGenerate";
            buttonGenerate.Size = new Size(85, 25);
            buttonGenerate.TabIndex = 40;
            buttonGenerate.Text = "Generate";
            buttonGenerate.UseVisualStyleBackColor = true;
            buttonGenerate.Click += new EventHandler(buttonGenerate_Click);

            buttonClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonClose.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            buttonClose.Location = new Point(201, 297);
            buttonClose.Name = "buttonClose";
            buttonClose.Size = new Size(85, 25);
            buttonClose.TabIndex = 41;
            buttonClose.Text = "Close";
            buttonClose.UseVisualStyleBackColor = true;
            buttonClose.Click += new EventHandler(buttonClose_Click);

            groupBoxProduct.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            groupBoxProduct.Controls.Add(comboBoxProduct);
            groupBoxProduct.Location = new Point(12, 239);
            groupBoxProduct.Name = "groupBoxProduct";
            groupBoxProduct.Size = new Size(270, 51);
            groupBoxProduct.TabIndex = 39;
            groupBoxProduct.TabStop = false;
            groupBoxProduct.Text = "Product";

            comboBoxProduct.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxProduct.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            comboBoxProduct.FormatString = "dd MMMM yyyy";
            comboBoxProduct.FormattingEnabled = true;
            comboBoxProduct.Location = new Point(36, 19);
            comboBoxProduct.Name = "comboBoxProduct";
            comboBoxProduct.Size = new Size(161, 21);
            comboBoxProduct.TabIndex = 16;

            groupBoxStorageArea.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            groupBoxStorageArea.Controls.Add(comboBoxStorageArea);
            groupBoxStorageArea.Location = new Point(12, 182);
            groupBoxStorageArea.Name = "groupBoxStorageArea";
            groupBoxStorageArea.Size = new Size(270, 51);
            groupBoxStorageArea.TabIndex = 38;
            groupBoxStorageArea.TabStop = false;
            groupBoxStorageArea.Text = "Storage Area";

            comboBoxStorageArea.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxStorageArea.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            comboBoxStorageArea.FormatString = "dd MMMM yyyy";
            comboBoxStorageArea.FormattingEnabled = true;
            comboBoxStorageArea.Location = new Point(36, 19);
            comboBoxStorageArea.Name = "comboBoxStorageArea";
            comboBoxStorageArea.Size = new Size(161, 21);
            comboBoxStorageArea.TabIndex = 16;

            groupBoxFilter.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            groupBoxFilter.Controls.Add(ToLbl);
            groupBoxFilter.Controls.Add(FromLbl);
            groupBoxFilter.Controls.Add(comboBoxStockSelectOther);
            groupBoxFilter.Controls.Add(comboBoxStockSelect);
            groupBoxFilter.Controls.Add(radioBtnStockTake);
            groupBoxFilter.Controls.Add(radioBtnStockClose);
            groupBoxFilter.Location = new Point(12, 69);
            groupBoxFilter.Name = "groupBoxFilter";
            groupBoxFilter.Size = new Size(270, 107);
            groupBoxFilter.TabIndex = 37;
            groupBoxFilter.TabStop = false;
            groupBoxFilter.Text = "Stock Close :";

            comboBoxStockSelect.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxStockSelect.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            comboBoxStockSelect.FormatString = "dd MMMM yyyy";
            comboBoxStockSelect.FormattingEnabled = true;
            comboBoxStockSelect.Location = new Point(59, 45);
            comboBoxStockSelect.Name = "comboBoxStockSelect";
            comboBoxStockSelect.Size = new Size(199, 21);
            comboBoxStockSelect.TabIndex = 16;
            comboBoxStockSelect.SelectedIndexChanged += new EventHandler(comboBoxStockSelect_SelectedIndexChanged);

            radioBtnStockTake.ImeMode = ImeMode.NoControl;
            radioBtnStockTake.Location = new Point(97, 19);
            radioBtnStockTake.Name = "radioBtnStockTake";
            radioBtnStockTake.Size = new Size(85, 20);
            radioBtnStockTake.TabIndex = 3;
            radioBtnStockTake.Text = "Stock Take";

            radioBtnStockClose.ImeMode = ImeMode.NoControl;
            radioBtnStockClose.Location = new Point(6, 19);
            radioBtnStockClose.Name = "radioBtnStockClose";
            radioBtnStockClose.Size = new Size(85, 20);
            radioBtnStockClose.TabIndex = 2;
            radioBtnStockClose.Text = "Stock Close";
            radioBtnStockClose.CheckedChanged += new EventHandler(radioBtnStockClose_CheckedChanged);

            ReportNameGroupBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            ReportNameGroupBox.Controls.Add(ReportNameLabl);
            ReportNameGroupBox.Location = new Point(12, 3);
            ReportNameGroupBox.Name = "ReportNameGroupBox";
            ReportNameGroupBox.Size = new Size(270, 60);
            ReportNameGroupBox.TabIndex = 36;
            ReportNameGroupBox.TabStop = false;

            ReportNameLabl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            ReportNameLabl.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold);
            ReportNameLabl.ImeMode = ImeMode.NoControl;
            ReportNameLabl.Location = new Point(8, 10);
            ReportNameLabl.Name = "ReportNameLabl";
            ReportNameLabl.Size = new Size(254, 40);
            ReportNameLabl.TabIndex = 21;
            ReportNameLabl.Text = "Product Movement Analysis";
            ReportNameLabl.TextAlign = ContentAlignment.MiddleCenter;

            comboBoxStockSelectOther.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxStockSelectOther.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            comboBoxStockSelectOther.FormatString = "dd MMMM yyyy";
            comboBoxStockSelectOther.FormattingEnabled = true;
            comboBoxStockSelectOther.Location = new Point(59, 72);
            comboBoxStockSelectOther.Name = "comboBoxStockSelectOther";
            comboBoxStockSelectOther.Size = new Size(199, 21);
            comboBoxStockSelectOther.TabIndex = 17;
            comboBoxStockSelectOther.SelectedIndexChanged += new EventHandler(comboBoxStockSelectOther_SelectedIndexChanged);

            FromLbl.AutoSize = true;
            FromLbl.Location = new Point(17, 48);
            FromLbl.Name = "FromLbl";
            FromLbl.Size = new Size(36, 13);
            FromLbl.TabIndex = 18;
            FromLbl.Text = "From :";

            ToLbl.AutoSize = true;
            ToLbl.Location = new Point(27, 75);
            ToLbl.Name = "ToLbl";
            ToLbl.Size = new Size(26, 13);
            ToLbl.TabIndex = 19;
            ToLbl.Text = "To :";

            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(296, 339);
            Controls.Add(panelMain);
            MaximumSize = new Size(304, 370);
            MinimumSize = new Size(304, 370);
            Name = "SuhStockMovementAnalysis";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Sales and Stock Analysis";
            Load += new EventHandler(SuhStockMovementAnalysis_Load);
            panelMain.ResumeLayout(false);
            groupBoxProduct.ResumeLayout(false);
            groupBoxStorageArea.ResumeLayout(false);
            groupBoxFilter.ResumeLayout(false);
            groupBoxFilter.PerformLayout();
            ReportNameGroupBox.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
