/*
 * A Windows Forms report that lists goods-received invoices and exports them to a spreadsheet. The
 * caller supplies the invoice list, a report date and a layout flag, and the constructor fills the
 * list view at once. The grouped layout shows one row per supplier name, and double-clicking such
 * a row opens a second, ungrouped instance of this form for that supplier's invoices. In the
 * ungrouped layout, double-clicking raises a static event with the invoice reference. The export
 * writes supplier summary rows followed by outlined invoice rows, with each invoice split by tax
 * rate and by general-expense versus other lines.
 */
using JalvaVel;
using static BelraBex.Structs;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BelraBex;

namespace ZenviDex
{
    using SdlCache = JalvaVel.SdlCache;
    using JalvaVel.LordaliaWCF;
    /// <summary>
    /// The form keeps its own copies of the invoice list, date and layout flag, and every list-view
    /// row, total and export is built from those three fields.
    /// </summary>
    public class AccountingSummaryGRV : FormTemplate
    {
        /// <summary>
        /// Per-supplier export totals built in DoExport: Amount sums the tax-inclusive balances
        /// from getGRVBalances over all of that supplier's invoices, Tax sums the tax part, and
        /// Code is taken from the first invoice carrying the name.
        /// </summary>
        private struct Suppliers
        {
            public string Name;
            public string Code;
            public decimal Tax;
            public decimal Amount;
        }

        #region EVENT SOURCES

        /// <summary>
        /// Handler signature for the static event below; the ungrouped double-click passes the
        /// selected row's Reference through this parameter.
        /// </summary>
        public delegate void openGoods(string OrderNumber);
        /// <summary>
        /// Static, so every instance of this form, including the modal detail forms opened from a
        /// grouped row, raises to the same subscribers; it is raised only when at least one handler
        /// is attached.
        /// </summary>
        public static event openGoods openGoodsFunc;

        #endregion

        #region FIELD DECLARATION

        /// <summary>
        /// Caller-supplied invoices; stays null when the parameterless constructor is used, in
        /// which case printReport and the export are never fed data.
        /// </summary>
        List<AccountingGRVInvoices> mGRVInvoices;
        /// <summary>
        /// Report date, defaulting to the moment the form is created; DoExport uses it for the file
        /// name and for the month and date cells of every supplier row.
        /// </summary>
        DateTime mDate = System.DateTime.Now;
        /// <summary>
        /// Picks both the list layout in printReport and what a double-click does.
        /// </summary>
        bool mGroupedPerSupplier;

        #endregion

        #region CONTROLS
        private IContainer components;
        private ListView GRVListView;
        private ColumnHeader SupplierRefHeader;
        private ColumnHeader DateTimeHeader;
        private ColumnHeader SupplierNameHeader;
        private ColumnHeader InternalOrderHeader;
        private ColumnHeader AmountHeader;
        private ColumnHeader TaxHeader;
        private Button CloseButton;
        private Button ExportButton;
        private Label TotalsLabel;
        private TextBox TotalsTextBox;
        #endregion

        #region CONSTRUCTORS

        /// <summary>
        /// Builds only the controls; no report is printed and the invoice list stays null.
        /// </summary>
        public AccountingSummaryGRV()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The fields must be set before printReport runs because it reads all three; grouping
        /// defaults to per supplier.
        /// </summary>
        public AccountingSummaryGRV(List<AccountingGRVInvoices> pGRVInvoices, DateTime pDate, bool pGroupedPerSupplier = true)
        {
            InitializeComponent();

            mDate = pDate;
            mGRVInvoices = pGRVInvoices;

            mGroupedPerSupplier = pGroupedPerSupplier;

            this.printReport();
        }
        #endregion

        #region MAIN METHODS 

        /// <summary>
        /// Rebuilds the list view from mGRVInvoices and puts the sum of the tax-inclusive balances
        /// shown in the Amount column into TotalsTextBox. With a null or empty list the view is
        /// left empty and the total reads 0.00; any exception is logged and leaves the view as it
        /// was at that point.
        /// </summary>
        void printReport()
        {
            try
            {
                GRVListView.BeginUpdate();
                GRVListView.Items.Clear();
                decimal lTotal = 0;

                if (mGRVInvoices != null && mGRVInvoices.Count > 0)
                {
                    // Grouped layout: one row per distinct supplier name, in the order the names
                    // first appear, with balances summed across all of that supplier's invoices.
                    if (mGroupedPerSupplier)
                    {

                        List<string> lSuppliers = new List<string>();

                        for (int i = 0; i < mGRVInvoices.Count; i++)
                        {
                            // Names are compared exactly (case-sensitive), so two invoices with
                            // the same name share one row even when their supplier codes differ.
                            if (!lSuppliers.Contains(mGRVInvoices[i].SupplierName))
                            {
                                lSuppliers.Add(mGRVInvoices[i].SupplierName);
                                decimal lBalance = 0;
                                decimal lTaxBalance = 0;

                                // Rescans the whole list for this name, so building the grouped
                                // view takes time proportional to suppliers times invoices.
                                getGRVBalances(mGRVInvoices[i].SupplierName, out lBalance, out lTaxBalance);

                                ListViewItem lItem = new ListViewItem(string.Empty);
                                // Column 3 (SubItems index 2) holds the supplier name, and the
                                // double-click handler reads the name from there rather than from
                                // Tag.
                                lItem.Tag = mGRVInvoices[i].SupplierName;
                                lItem.SubItems.Add(string.Empty);
                                lItem.SubItems.Add(mGRVInvoices[i].SupplierName);
                                lItem.SubItems.Add(string.Empty);
                                lItem.SubItems.Add(lBalance.ToString("0.00"));
                                lItem.SubItems.Add(lTaxBalance.ToString("0.00"));

                                GRVListView.Items.Add(lItem);

                                lTotal += lBalance;

                            }
                        }

                    }
                    else
                    {
                        // Ungrouped layout: one row per invoice, with its own detail lines
                        // totalled.
                        List<string> lRefs = new List<string>();

                        for (int i = 0; i < mGRVInvoices.Count; i++)
                        {
                            decimal lBalance = 0;
                            decimal lTaxBalance = 0;

                            getGRVBalances(mGRVInvoices[i].Details, out lBalance, out lTaxBalance);

                            ListViewItem lItem = new ListViewItem(mGRVInvoices[i].Reference);
                            // Tag carries the invoice reference that the double-click handler
                            // passes to openGoodsFunc.
                            lItem.Tag = mGRVInvoices[i].Reference;
                            lItem.SubItems.Add(mGRVInvoices[i].InvoiceDate.ToShortDateString() + " " + mGRVInvoices[i].InvoiceDate.ToShortTimeString());
                            lItem.SubItems.Add(mGRVInvoices[i].SupplierName);
                            lItem.SubItems.Add(mGRVInvoices[i].OrderNumber);
                            lItem.SubItems.Add(lBalance.ToString("0.00"));
                            lItem.SubItems.Add(lTaxBalance.ToString("0.00"));

                            GRVListView.Items.Add(lItem);

                            lTotal += lBalance;
                        }
                    }
                }

                GRVListView.EndUpdate();
                // Format 0.00 rounds for display only; lTotal itself keeps full decimal precision.
                this.TotalsTextBox.Text = lTotal.ToString("0.00");
            }
            catch (Exception lEx)
            {

                SdlDB.WriteLog(lEx, SdlDB.LogType.Error);
            }
        }

        /// <summary>
        /// Sums tax-inclusive and tax amounts over every detail of every invoice whose SupplierName
        /// equals pSupplierName; invoices with null Details are skipped. Both outputs are zeroed
        /// first, so on an exception they hold the partial sums reached so far.
        /// </summary>
        void getGRVBalances(string pSupplierName, out decimal pBalance, out decimal pTaxBalance)
        {
            decimal lUnitBalance = 0;
            decimal lUnitTax = 0;

            pBalance = 0;
            pTaxBalance = 0;

            try
            {
                if (mGRVInvoices != null && mGRVInvoices.Count > 0)
                {
                    for (int i = 0; i < mGRVInvoices.Count; i++)
                    {
                        if (mGRVInvoices[i].SupplierName == pSupplierName && mGRVInvoices[i].Details != null)
                        {
                            for (int j = 0; j < mGRVInvoices[i].Details.Count; j++)
                            {

                                // Line value is UnitPrice times UnitsReceived plus Discount; for
                                // example a price of 10, 3 units and a discount of 2 give 32, and
                                // at 15 percent the tax-inclusive value is 36.80 with 4.80 tax.
                                lUnitBalance = (mGRVInvoices[i].Details[j].UnitPrice * mGRVInvoices[i].Details[j].UnitsReceived) + mGRVInvoices[i].Details[j].Discount;
                                // TaxPercentage is added and divided as a double and only then
                                // cast to decimal, so the multiplier carries double rounding.
                                lUnitTax = lUnitBalance * (decimal)((100 + mGRVInvoices[i].Details[j].TaxPercentage) / 100);

                                pBalance += lUnitTax;

                                pTaxBalance += (lUnitTax - lUnitBalance);

                            }
                        }
                    }
                }
            }
            catch (Exception lEx)
            {

                SdlDB.WriteLog(lEx, SdlDB.LogType.Error);
            }
        }

        /// <summary>
        /// Same calculation as the supplier overload, but applied to one invoice's detail list; a
        /// null or empty list yields zero for both outputs.
        /// </summary>
        void getGRVBalances(List<DetailsStruct> pDetails, out decimal pBalance, out decimal pTaxBalance)
        {
            decimal lUnitBalance = 0;
            decimal lUnitTax = 0;

            pBalance = 0;
            pTaxBalance = 0;

            try
            {
                if (pDetails != null && pDetails.Count > 0)
                {
                    for (int i = 0; i < pDetails.Count; i++)
                    {
                        lUnitBalance = (pDetails[i].UnitPrice * pDetails[i].UnitsReceived) + pDetails[i].Discount;
                        lUnitTax = lUnitBalance * (decimal)((100 + pDetails[i].TaxPercentage) / 100);

                        pBalance += lUnitTax;

                        pTaxBalance += (lUnitTax - lUnitBalance);
                    }
                }
            }
            catch (Exception lEx)
            {

                SdlDB.WriteLog(lEx, SdlDB.LogType.Error);
            }
        }
        #endregion

        #region LIST VIEW EVENTS

        /// <summary>
        /// In the grouped layout, the selected row's supplier name is used to collect that
        /// supplier's invoices and show them modally in an ungrouped copy of this form with the
        /// same date. In the ungrouped layout, the row's Tag (the invoice reference) is passed to
        /// openGoodsFunc.
        /// </summary>
        private void GRVListView_DoubleClicked(object sender, EventArgs e)
        {
            try
            {
                ListView lTemp = (ListView)sender;

                if (lTemp.SelectedItems != null && lTemp.SelectedItems.Count > 0)
                {
                    ListViewItem lItem = lTemp.SelectedItems[0];

                    if (mGroupedPerSupplier)
                    {
                        // Index 2 is the supplier-name column filled by printReport's grouped
                        // branch.
                        if (!string.IsNullOrEmpty(lItem.SubItems[2].Text))
                        {
                            List<AccountingGRVInvoices> lInvoices = new List<AccountingGRVInvoices>();

                            if (mGRVInvoices != null && mGRVInvoices.Count > 0)
                            {
                                for (int i = 0; i < mGRVInvoices.Count; i++)
                                {
                                    if (mGRVInvoices[i].SupplierName == lItem.SubItems[2].Text)
                                    {
                                        lInvoices.Add(mGRVInvoices[i]);
                                    }
                                }
                            }

                            if (lInvoices.Count > 0)
                            {
                                // Passing false makes the nested form list individual invoices, so
                                // double-clicks inside it raise openGoodsFunc instead of opening
                                // yet another form.
                                AccountingSummaryGRV lGRVDetails = new AccountingSummaryGRV(lInvoices, mDate, false);
                                lGRVDetails.ShowDialog();
                            }
                        }
                    }
                    else
                    {
                        if (lItem.Tag != null && !string.IsNullOrEmpty(lItem.Tag.ToString()) && openGoodsFunc != null)
                        {
                            openGoodsFunc(lItem.Tag.ToString());
                        }
                    }
                }
            }
            catch (Exception lEx)
            {
                SdlDB.WriteLog(lEx, SdlDB.LogType.Error);
            }
        }

        #endregion 

        #region EXPORTING

        /// <summary>
        /// The success message names DefaultReportsPath followed by Custom\Temp as the destination
        /// folder.
        /// </summary>
        private void ExportButton_Click(object sender, EventArgs e)
        {
            if (DoExport())
            {
                MessageBox.Show("Report successfully exported to : " + SdlDB.DefaultReportsPath + "Custom\\Temp\\", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else
            {
                MessageBox.Show("Error exporting report", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Builds the spreadsheet and returns true once it has been shown; any exception, including
        /// the one raised when mGRVInvoices is null, is logged and the method returns false.
        /// </summary>
        public bool DoExport()
        {
            try
            {
                SdlVenueInfo lVenue = SdlDB.DBServer.GetActiveVenue();

                // The name is the two-digit day and month, the four-digit year, the word Suppliers
                // and then the two-digit hour, minute and second; for example day 5, month 3 and
                // time 9:07:03 give 0503, then the year, then Suppliers090703.
                string lTemp = alterDate(mDate.Day);
                string lTemp2 = alterDate(mDate.Month);
                string lTemp3 = mDate.Year.ToString();
                string lFilename = lTemp + lTemp2 + lTemp3;
                lTemp = alterDate(mDate.Hour);
                lTemp2 = alterDate(mDate.Minute);
                lTemp3 = alterDate(mDate.Second);
                string lTime = lTemp + lTemp2 + lTemp3;
                DorraVan.ClosedXML lExport = new DorraVan.ClosedXML(lFilename.Trim() + "Suppliers" + lTime.Trim());
                // Row and column cursors, both 1-based; every write advances the column, and a
                // bare increment leaves a cell empty.
                int lCurrentRow = 1;
                int lCurrentCol = 1;

                // The header row fixes the column layout used by every later row: 1 Month, 2 Date,
                // 4 Inv nr, 5 Supplier Code, 6 Supplier Name, 7 Tax Incl, 8 Tax %, 9 Tax, 12 GL
                // Code, 13 to 17 the literal values below, and 18 Tax Incl. Columns 3, 10 and 11
                // stay blank.
                lExport.setCellValue(lCurrentRow, lCurrentCol++, "Month");
                lExport.setCellValue(lCurrentRow, lCurrentCol++, "Date");
                lCurrentCol++;
                lExport.setCellValue(lCurrentRow, lCurrentCol++, "Inv nr");
                lExport.setCellValue(lCurrentRow, lCurrentCol++, "Supplier Code");
                lExport.setCellValue(lCurrentRow, lCurrentCol++, "Supplier Name");
                lExport.setCellValue(lCurrentRow, lCurrentCol++, "Tax Incl");
                lExport.setCellValue(lCurrentRow, lCurrentCol++, "Tax %");
                lExport.setCellValue(lCurrentRow, lCurrentCol++, "Tax");
                lCurrentCol++;
                lCurrentCol++;
                lExport.setCellValue(lCurrentRow, lCurrentCol++, "GL Code");
                lExport.setCellValue(lCurrentRow, lCurrentCol++, "1");
                lExport.setCellValue(lCurrentRow, lCurrentCol++, "1");
                lExport.setCellValue(lCurrentRow, lCurrentCol++, "0");
                lExport.setCellValue(lCurrentRow, lCurrentCol++, "0");
                lExport.setCellValue(lCurrentRow, lCurrentCol++, "0");
                lExport.setCellValue(lCurrentRow, lCurrentCol++, "Tax Incl");

                lCurrentCol = 1;

                // The cursor moves to row 2, but each supplier row increments it again first, so
                // row 2 stays blank and the first supplier row lands on row 3.
                lCurrentRow++;

                List<Suppliers> lSuppliers = new List<Suppliers>();
                List<string> lAdded = new List<string>();

                decimal lSupplierAmount = 0;
                decimal lSupplierTax = 0;
                decimal lTotal = 0;

                // Collects one Suppliers entry per distinct name, in first-appearance order, by
                // rescanning the whole list for each new name; lTotal accumulates the
                // tax-inclusive amounts for the closing total row.
                for (int i = 0; i < mGRVInvoices.Count; i++)
                {
                    if (!lAdded.Contains(mGRVInvoices[i].SupplierName))
                    {
                        lAdded.Add(mGRVInvoices[i].SupplierName);

                        Suppliers lSup = new Suppliers();
                        lSupplierAmount = 0;
                        lSupplierTax = 0;

                        lSup.Name = mGRVInvoices[i].SupplierName;
                        lSup.Code = mGRVInvoices[i].SupplierCode;

                        for (int j = 0; j < mGRVInvoices.Count; j++)
                        {
                            if (mGRVInvoices[i].SupplierName == mGRVInvoices[j].SupplierName)
                            {
                                decimal lAmount = 0;
                                decimal lTax = 0;

                                getGRVBalances(mGRVInvoices[j].Details, out lAmount, out lTax);

                                lSupplierTax += lTax;
                                lSupplierAmount += lAmount;

                            }
                        }

                        lSup.Tax = lSupplierTax;
                        lSup.Amount = lSupplierAmount;

                        lSuppliers.Add(lSup);

                        lTotal += lSupplierAmount;
                    }
                }

                //GROUP PER SUPPLIER
                for (int i = 0; i < lSuppliers.Count; i++)
                {
                    lCurrentCol = 1;
                    // The increment happens before writing, which places the supplier row directly
                    // after the previous block's last row.
                    lCurrentRow++;
                    // Invoice rows for this supplier start on the next row and are outlined as one
                    // group at the end of the loop.
                    int lFirstItemRow = lCurrentRow + 1;

                    lExport.setRowFontBold(lCurrentRow);

                    // Maps the calendar month so that March gives 1, December gives 10, January
                    // gives 11 and February gives 12.
                    lExport.setCellValue(lCurrentRow, lCurrentCol++, (mDate.Month > 2 ? mDate.Month - 2 : 10 + mDate.Month).ToString());
                    lExport.setCellValue(lCurrentRow, lCurrentCol++, mDate.ToShortDateString());
                    lCurrentCol++;
                    lCurrentCol++;
                    lExport.setCellValue(lCurrentRow, lCurrentCol++, lSuppliers[i].Code);
                    lExport.setCellValue(lCurrentRow, lCurrentCol++, lSuppliers[i].Name);
                    // Amount and Tax are written as decimals, not as formatted strings like the
                    // detail rows.
                    lExport.setCellValue(lCurrentRow, lCurrentCol++, lSuppliers[i].Amount);
                    lCurrentCol++;
                    lExport.setCellValue(lCurrentRow, lCurrentCol++, lSuppliers[i].Tax);
                    lCurrentCol++;
                    lCurrentCol++;
                    lCurrentCol++;
                    lCurrentCol++;
                    lCurrentCol++;
                    lCurrentCol++;
                    lCurrentCol++;
                    lCurrentCol++;
                    // After Tax in column 9, the eight increments above move the cursor to column
                    // 18, under the second Tax Incl header.
                    lExport.setCellValue( lCurrentRow, lCurrentCol++, lSuppliers[i].Amount);

                    lCurrentCol = 1;

                    // Invoices are matched by exact supplier name; any invoice with an empty
                    // Reference or with no detail lines produces no rows.
                    for (int j = 0; j < mGRVInvoices.Count; j++)
                    {

                        if (mGRVInvoices[j].SupplierName == lSuppliers[i].Name)
                        {
                            if (!string.IsNullOrEmpty(mGRVInvoices[j].Reference))
                            {
                                if (mGRVInvoices[j].Details != null)
                                {
                                    if (mGRVInvoices[j].Details.Count > 0)
                                    {
                                        lCurrentCol = 1;
                                        // The increment places the first invoice right below the
                                        // supplier row and leaves a blank row before each later
                                        // invoice block.
                                        lCurrentRow++;

                                        int lFirstDetailRow = lCurrentRow;

                                        // Distinct tax rates of this invoice, in first-appearance
                                        // order, are compared as doubles; each rate yields at most
                                        // one row per pass.
                                        List<double> lTaxPercs = new List<double>();

                                        for (int k = 0; k < mGRVInvoices[j].Details.Count; k++)
                                        {
                                            if (!lTaxPercs.Contains(mGRVInvoices[j].Details[k].TaxPercentage))
                                            {
                                                lTaxPercs.Add(mGRVInvoices[j].Details[k].TaxPercentage);
                                            }
                                        }

                                        // Accumulates the tax-inclusive value of every row written
                                        // for this invoice across both passes.
                                        decimal lGrandBalance = 0;


                                        // The first pass covers general-expense lines and tags
                                        // them with the venue's expenses code; the second pass
                                        // covers all other lines and tags them with the
                                        // cost-of-sales code.
                                        for (int k = 0; k < lTaxPercs.Count; k++)
                                        {
                                            decimal lBalance = 0;
                                            decimal lIncBalance = 0;

                                            // A rate whose balance comes to 0 writes no row, so
                                            // one invoice yields between zero and twice as many
                                            // rows as it has distinct rates.
                                            getBalance(mGRVInvoices[j].Details, true, out lBalance, lTaxPercs[k]);
                                            if (lBalance != 0)
                                            {
                                                // A zero rate keeps the balance as is; otherwise the
                                                // rate is applied as a percentage, so 36 at 15
                                                // percent gives 41.40, and column 9 shows the 5.40
                                                // difference.
                                                lIncBalance = lTaxPercs[k] == 0 ? lBalance : lBalance * (decimal)((100 + lTaxPercs[k]) / 100);

                                                lGrandBalance += lIncBalance;

                                                lCurrentCol = 1;

                                                //DETAIL ROW
                                                lExport.setCellValue(lCurrentRow, lCurrentCol++, (mGRVInvoices[j].InvoiceDate.Month > 2 ? mGRVInvoices[j].InvoiceDate.Month - 2 : 10 + mGRVInvoices[j].InvoiceDate.Month).ToString());
                                                lExport.setCellValue(lCurrentRow, lCurrentCol++, mGRVInvoices[j].InvoiceDate.ToShortDateString());
                                                lCurrentCol++;
                                                lExport.setCellValue(lCurrentRow, lCurrentCol++, mGRVInvoices[j].Reference);
                                                lExport.setCellValue(lCurrentRow, lCurrentCol++, lSuppliers[i].Code);
                                                lExport.setCellValue(lCurrentRow, lCurrentCol++, lSuppliers[i].Name);
                                                lExport.setCellValue(lCurrentRow, lCurrentCol++, lIncBalance.ToString("0.00"));
                                                lExport.setCellValue(lCurrentRow, lCurrentCol++, lTaxPercs[k].ToString("0.00"));
                                                lExport.setCellValue(lCurrentRow, lCurrentCol++, (lIncBalance - lBalance).ToString("0.00"));
                                                lCurrentCol++;
                                                lCurrentCol++;
                                                // Column 12 is the GL Code column; after it, five
                                                // skips move the cursor to column 18.
                                                lExport.setCellValue(lCurrentRow, lCurrentCol++, lVenue.PastelExpensesCode);
                                                lCurrentCol++;
                                                lCurrentCol++;
                                                lCurrentCol++;
                                                lCurrentCol++;
                                                lCurrentCol++;
                                                lExport.setCellValue(lCurrentRow, lCurrentCol++, lIncBalance.ToString("0.00"));

                                                lCurrentCol = 1;
                                                // Leaves the cursor on the next free row, which is
                                                // where the invoice total or the next block goes.
                                                lCurrentRow++;
                                            }

                                        }

                                        for (int k = 0; k < lTaxPercs.Count; k++)
                                        {
                                            decimal lBalance = 0;
                                            decimal lIncBalance = 0;

                                            // Same row layout as the first pass, but the lines
                                            // selected are those that getBalance does not class as
                                            // general expense.
                                            getBalance(mGRVInvoices[j].Details, false, out lBalance, lTaxPercs[k]);
                                            if (lBalance != 0)
                                            {
                                                lIncBalance = lTaxPercs[k] == 0 ? lBalance : lBalance * (decimal)((100 + lTaxPercs[k]) / 100);

                                                lGrandBalance += lIncBalance;

                                                lCurrentCol = 1;

                                                //DETAIL ROW
                                                lExport.setCellValue(lCurrentRow, lCurrentCol++, (mGRVInvoices[j].InvoiceDate.Month > 2 ? mGRVInvoices[j].InvoiceDate.Month - 2 : 10 + mGRVInvoices[j].InvoiceDate.Month).ToString());
                                                lExport.setCellValue(lCurrentRow, lCurrentCol++, mGRVInvoices[j].InvoiceDate.ToShortDateString());
                                                lCurrentCol++;
                                                lExport.setCellValue(lCurrentRow, lCurrentCol++, mGRVInvoices[j].Reference);
                                                lExport.setCellValue(lCurrentRow, lCurrentCol++, lSuppliers[i].Code);
                                                lExport.setCellValue(lCurrentRow, lCurrentCol++, lSuppliers[i].Name);
                                                lExport.setCellValue(lCurrentRow, lCurrentCol++, lIncBalance.ToString("0.00"));
                                                lExport.setCellValue(lCurrentRow, lCurrentCol++, lTaxPercs[k].ToString("0.00"));
                                                lExport.setCellValue(lCurrentRow, lCurrentCol++, (lIncBalance - lBalance).ToString("0.00"));
                                                lCurrentCol++;
                                                lCurrentCol++;
                                                lExport.setCellValue(lCurrentRow, lCurrentCol++, lVenue.PastelCOSCode);
                                                lCurrentCol++;
                                                lCurrentCol++;
                                                lCurrentCol++;
                                                lCurrentCol++;
                                                lCurrentCol++;
                                                lExport.setCellValue(lCurrentRow, lCurrentCol++, lIncBalance.ToString("0.00"));

                                                lCurrentCol = 1;
                                                lCurrentRow++;
                                            }

                                        }

                                        // A Total row is written only when the invoice has a
                                        // nonzero value and produced more than one detail row, or
                                        // more than two when j is 0. For example, with two rows
                                        // starting at row 10 the cursor is at 12, which passes the
                                        // j greater than 0 test (12 > 11) but not the j equal to 0
                                        // test (12 > 12).
                                        if (lGrandBalance != 0)
                                        {
                                            if ((j == 0 && lCurrentRow > lFirstDetailRow + 2)
                                                    || (j > 0 && lCurrentRow > lFirstDetailRow + 1))
                                            {

                                                lExport.setRowFontBold(lCurrentRow);

                                                // Label and value go in columns 17 and 18, so the
                                                // total sits under the Tax Incl column.
                                                lCurrentCol = 17;

                                                lExport.setCellValue(lCurrentRow, lCurrentCol++, "Total");
                                                lExport.setCellValue(lCurrentRow, lCurrentCol++, lGrandBalance);

                                                lCurrentCol = 1;
                                                lCurrentRow++;
                                            }
                                        }

                                        // Outlines this invoice's detail and total rows so they
                                        // can be collapsed under the invoice.
                                        lExport.group(lFirstDetailRow, lCurrentRow - 1);
                                    }

                                }
                            }
                        }


                    }

                    lExport.group(lFirstItemRow, lCurrentRow - 1);

                }

                // Leaves one blank row before the grand total, which is the sum of the supplier
                // amounts from getGRVBalances.
                lCurrentRow++;
                lExport.setCellValue(lCurrentRow, 17, "Total");
                lExport.setCellValue(lCurrentRow, 18, lTotal);

                // The grand total is written only after every supplier block, so it always ends up
                // on the sheet's last row.
                lExport.showExcel();

                return true;

            }
            catch (Exception lEx)
            {
                SdlDB.WriteLog(lEx, SdlDB.LogType.Error);
            }

            return false;
        }

        /// <summary>
        /// Sums (UnitPrice plus Discount) times UnitsReceived over the lines whose TaxPercentage
        /// exactly equals pTaxPerc and whose general-expense status matches pGenExpense. For
        /// example, a price of 10, a discount of 2 and 3 units give 36. A null or empty list
        /// returns 0; on an exception the partial sum is kept and logged.
        /// </summary>
        void getBalance(List<DetailsStruct> pDetails, bool pGenExpense, out decimal pBalance, double pTaxPerc)
        {
            pBalance = 0;

            if (pDetails == null || pDetails.Count <= 0)
            {
                return;
            }

            try
            {
                for (int i = 0; i < pDetails.Count; i++)
                {
                    if (pDetails[i].TaxPercentage == pTaxPerc)
                    {
                        // Lines with a ProductID of 0 or less are never looked up and always count
                        // as not general expense, so they fall into the cost-of-sales pass.
                        bool lIsGenExpense = pDetails[i].ProductID > 0 && SdlCache.IsGeneralExpense(pDetails[i].ProductID);

                        // This condition is true exactly when the line's status equals the
                        // requested one.
                        if ((lIsGenExpense && pGenExpense) || (!lIsGenExpense && !pGenExpense))
                        {
                            pBalance += (pDetails[i].UnitPrice + pDetails[i].Discount) * pDetails[i].UnitsReceived;
                        }

                    }
                }
            }
            catch (Exception lEx)
            {

                SdlDB.WriteLog(lEx, SdlDB.LogType.Error);
            }
        }

        /// <summary>
        /// Left-pads values below 10 with one zero, so 7 becomes 07 and 12 stays 12; the file name
        /// in DoExport relies on this to give fixed-width two-digit parts.
        /// </summary>
        string alterDate(int pDte)
        {
            string lDate;

            if (pDte < 10)
            {
                lDate = "0" + pDte.ToString();
            }
            else
            {
                lDate = pDte.ToString();
            }

            return lDate;

        }


        #endregion

        #region BUTTON EVENTS

        private void CloseButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        #endregion

        #region AUTO GENERATED METHODS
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

        /// <summary>
        /// The column order here (reference, date and time, supplier name, order number, amount,
        /// tax) must match the order in which printReport adds sub-items. The double-click and
        /// button handlers are wired here, and the totals box is disabled so that it only displays
        /// the value.
        /// </summary>
        private void InitializeComponent()
        {
            this.GRVListView = new System.Windows.Forms.ListView();
            this.SupplierRefHeader = new System.Windows.Forms.ColumnHeader();
            this.DateTimeHeader = new System.Windows.Forms.ColumnHeader();
            this.SupplierNameHeader = new System.Windows.Forms.ColumnHeader();
            this.InternalOrderHeader = new System.Windows.Forms.ColumnHeader();
            this.AmountHeader = new System.Windows.Forms.ColumnHeader();
            this.TaxHeader = new System.Windows.Forms.ColumnHeader();
            this.CloseButton = new System.Windows.Forms.Button();
            this.ExportButton = new System.Windows.Forms.Button();
            this.TotalsLabel = new System.Windows.Forms.Label();
            this.TotalsTextBox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // GRVListView
            // 
            this.GRVListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.SupplierRefHeader,
            this.DateTimeHeader,
            this.SupplierNameHeader,
            this.InternalOrderHeader,
            this.AmountHeader,
            this.TaxHeader});
            this.GRVListView.FullRowSelect = true;
            this.GRVListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.GRVListView.HideSelection = false;
            this.GRVListView.Location = new System.Drawing.Point(9, 12);
            this.GRVListView.MultiSelect = false;
            this.GRVListView.Name = "GRVListView";
            this.GRVListView.Size = new System.Drawing.Size(629, 418);
            this.GRVListView.TabIndex = 1;
            this.GRVListView.UseCompatibleStateImageBehavior = false;
            this.GRVListView.View = System.Windows.Forms.View.Details;
            this.GRVListView.DoubleClick += new System.EventHandler(this.GRVListView_DoubleClicked);
            // 
            // SupplierRefHeader
            // 
            this.SupplierRefHeader.Text = "Supplier Ref #";
            this.SupplierRefHeader.Width = 150;
            // 
            // DateTimeHeader
            // 
            this.DateTimeHeader.Text = "Date & Time";
            this.DateTimeHeader.Width = 120;
            // 
            // SupplierNameHeader
            // 
            this.SupplierNameHeader.Text = "Supplier Name";
            this.SupplierNameHeader.Width = 120;
            // 
            // InternalOrderHeader
            // 
            this.InternalOrderHeader.Text = "Internal Order #";
            this.InternalOrderHeader.Width = 100;
            // 
            // AmountHeader
            // 
            this.AmountHeader.Text = "Amount";
            // 
            // TaxHeader
            // 
            this.TaxHeader.Text = "Tax";
            // 
            // CloseButton
            // 
            this.CloseButton.Location = new System.Drawing.Point(555, 436);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(80, 25);
            this.CloseButton.TabIndex = 5;
            this.CloseButton.Text = "Close";
            this.CloseButton.UseVisualStyleBackColor = true;
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // ExportButton
            // 
            this.ExportButton.Location = new System.Drawing.Point(469, 436);
            this.ExportButton.Name = "ExportButton";
            this.ExportButton.Size = new System.Drawing.Size(80, 25);
            this.ExportButton.TabIndex = 6;
            this.ExportButton.Text = "Export";
            this.ExportButton.UseVisualStyleBackColor = true;
            this.ExportButton.Click += new System.EventHandler(this.ExportButton_Click);
            // 
            // TotalsLabel
            // 
            this.TotalsLabel.AutoSize = true;
            this.TotalsLabel.Location = new System.Drawing.Point(12, 436);
            this.TotalsLabel.Name = "TotalsLabel";
            this.TotalsLabel.Size = new System.Drawing.Size(42, 13);
            this.TotalsLabel.TabIndex = 7;
            this.TotalsLabel.Text = "Totals :";
            // 
            // TotalsTextBox
            // 
            this.TotalsTextBox.Enabled = false;
            this.TotalsTextBox.Location = new System.Drawing.Point(60, 433);
            this.TotalsTextBox.Name = "TotalsTextBox";
            this.TotalsTextBox.Size = new System.Drawing.Size(100, 20);
            this.TotalsTextBox.TabIndex = 8;
            // 
            // AccountingSummaryGRV
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(666, 482);
            this.Controls.Add(this.TotalsTextBox);
            this.Controls.Add(this.TotalsLabel);
            this.Controls.Add(this.ExportButton);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.GRVListView);
            this.Name = "AccountingSummaryGRV";
            this.Text = "Goods Received";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
}
