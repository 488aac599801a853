/*
 * Shows the deposit transactions for one accounting close in a seven-column list and writes that
 * list to a spreadsheet on request. The second constructor stores the report data, report type,
 * accounting type and recon ID, then calls printReport. printReport either filters the in-memory
 * Transactions (OnHand) or builds and runs a SQL query (Applied, OnHandAll). In the SQL path,
 * getExportIDString adds conditions on the recon ID column. The rows plus a bold total row replace
 * the list contents, and DoExport later reads them back, finding the total row by its font, so it
 * only has data after printReport has filled the list.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;
using JalvaVel;
using static BelraBex.Enums;
using static BelraBex.Structs;


namespace ZenviDex
{
    using JalvaVel.LordaliaWCF;
    public class AccountingSummaryDeposits : FormTemplate
    {
        /// <summary>
        /// Selects which rows printReport lists: OnHand filters the supplied Transactions, while
        /// Applied and OnHandAll query the transactions table by effective date against the close
        /// date.
        /// </summary>
        public enum ReportType
        {
            Applied = 0,
            OnHand = 1,
            OnHandAll = 2
        }

        ReportAccountingType mAccountingType;
        /// <summary>
        /// Recon ID of the close being reported; it is inserted as a literal into the ID and
        /// reversal filters and into the allocation lookup, and stays -1 when the caller passes
        /// none.
        /// </summary>
        int mReconID =-1;
        AccountingExportStruct mReportData;
        ReportType mReportType;
        /// <summary>
        /// This one instance marks the total row; DoExport compares each item's Font against it to
        /// decide which spreadsheet rows are bold.
        /// </summary>
        Font mFontBold = new Font(FontFamily.GenericMonospace, 11, FontStyle.Bold);

        private IContainer components = null;
        private ListView DepositsListView;
        private ColumnHeader Folio;
        private ColumnHeader EffectiveDate;
        private ColumnHeader BankDate;
        private ColumnHeader CaptureDate;
        private ColumnHeader PaymentDescription;
        private ColumnHeader GuestCompanyName;
        private ColumnHeader Amount;
        private Button CloseButton;
        public Button ExportButton;
        private Label labelDepStillToApply;
        private Label labelDepAllocated;

        /// <summary>
        /// Builds the controls only; no report data is stored and the list stays empty.
        /// </summary>
        public AccountingSummaryDeposits()
        {
            InitializeComponent();
        }

        public AccountingSummaryDeposits(AccountingExportStruct pReportData, ReportType pReportType, ReportAccountingType pAccountingType, int pReconID = -1)
        {
            InitializeComponent();

            this.mAccountingType = pAccountingType;
            this.mReconID = pReconID;
            this.mReportData = pReportData;
            this.mReportType = pReportType;

            // Only Applied changes the title; both on-hand types keep the "Deposits On Hand" text
            // set in InitializeComponent.
            if(this.mReportType == ReportType.Applied)
            {
                this.Text = "Deposits Applied";
            }

            // Only OnHand depends on Transactions. The OnHandAll and Applied lists come from the
            // database, so they are filled even when Transactions is empty.
            if (this.mReportType != ReportType.OnHand || (this.mReportData.Transactions != null && this.mReportData.Transactions.Count > 0))
            {
                printReport();
            }
        }

        /// <summary>
        /// Fills the list for the current report type, appends a total row and, for one accounting
        /// system, shows allocated and unallocated amounts; any exception is logged, and the list
        /// keeps its previous contents if the failure comes before the populate step.
        /// </summary>
        private void printReport()
        {
            try
            {
                ListViewItem lItem;
                List<ListViewItem> lItems = new List<ListViewItem>();
                decimal totalAmount = 0;

                // The OnHand path keeps transactions with PaymentTypeID > 0 that reached the bank
                // on or before the close date but take effect after it. For example, with a close
                // on day 31, bank day 28 and effective day 5 of the next month, the row is kept;
                // the same row with effective day 30 is skipped.
                if(this.mReportType == ReportType.OnHand)
                {
                    //transactions have been produced for on hand...
                    for (int i = 0; i < this.mReportData.Transactions.Count; i++)
                    {
                        // on hand at month and we're only getting deposits from this month
                        if (this.mReportType == ReportType.OnHand && this.mReportData.Transactions[i].PaymentTypeID > 0  && (this.mReportData.Transactions[i].EffectiveDate > this.mReportData.Balances.CloseDate) && (this.mReportData.Transactions[i].BankDate <= this.mReportData.Balances.CloseDate))
                        {
                        }
                        //applied deposits - this month
                        else if (this.mReportType == ReportType.Applied && this.mReportData.Transactions[i].PaymentTypeID > 0 && (this.mReportData.Transactions[i].EffectiveDate <= this.mReportData.Balances.CloseDate) && (this.mReportData.Transactions[i].BankDate < this.mReportData.Transactions[i].EffectiveDate))
                        {
                        }
                        //skip
                        else
                        {
                            continue;
                        }

                        // The total sums only the rows that passed the filter, with signs kept as
                        // stored.
                        totalAmount += this.mReportData.Transactions[i].Amount;

                        // Folio stays blank when ReservationID is zero or negative.
                        string lFolio = "";
                        if (this.mReportData.Transactions[i].ReservationID > 0)
                        {
                            lFolio = this.mReportData.Transactions[i].ReservationID.ToString();
                        }

                        lItem = new ListViewItem(lFolio);
                        // Tag holds the transaction ID for data rows; the total row stores a
                        // string instead.
                        lItem.Tag = this.mReportData.Transactions[i].TransactionID;

                        lItem.SubItems.Add(this.mReportData.Transactions[i].EffectiveDate.ToShortDateString());
                        lItem.SubItems.Add(this.mReportData.Transactions[i].BankDate.ToShortDateString());
                        lItem.SubItems.Add(this.mReportData.Transactions[i].CreatedDate.ToShortDateString());
                        lItem.SubItems.Add(this.mReportData.Transactions[i].Description);
                        // The name column prefers the company name and falls back to the guest
                        // name only when the company name is null or empty.
                        if (!string.IsNullOrEmpty(this.mReportData.Transactions[i].CompanyName))
                        {
                            lItem.SubItems.Add(this.mReportData.Transactions[i].CompanyName);
                        }
                        else
                        {
                            lItem.SubItems.Add(this.mReportData.Transactions[i].GuestName);
                        }
                        lItem.SubItems.Add(this.mReportData.Transactions[i].Amount.ToString("0.00"));

                        lItems.Add(lItem);
                    }//for
                }

                else
                {
                    // The row reader below uses column positions: 0 reservation, 1 transaction, 2
                    // effective, 3 bank, 4 created, 5 comments, 6 account name, 7 contact name, 8
                    // amount, so reordering the SELECT shifts every cell. The text ends in " AND
                    // ", so a date condition must always follow.
                    string lSql = @" SELECT T.ReservationID,T.TransactionID,T.DateEffective,T.BankDate,T.DateCreated,T.Comments" +
                                ",(SELECT ISNULL(A.Name,'') FROM " + SdlCache.GetSharedTableName("SdAccounts") + " A (NOLOCK) WHERE A.AccountID=T.AccountID)" +
                                ",(SELECT ISNULL(FirstName,'') + ' ' + ISNULL(LastName,'') FROM " + SdlCache.GetSharedTableName("SdContacts") + " C (NOLOCK) WHERE C.ContactID=T.ContactID)" +
                                ",T.Amount FROM " + SdlCache.GetSharedTableName("SdTransactions") + " T (NOLOCK) WHERE T.PaymentTypeID IS NOT NULL" +
                                " AND (ReservationID IS NOT NULL OR AccountID IS NOT NULL) AND ";
                    if (this.mReportType == ReportType.Applied)
                    {
                        // Applied keeps effective dates after @StartDate and up to @Date; when
                        // @StartDate is NULL, the lower bound drops out and everything up to @Date
                        // qualifies.
                        lSql += "((@StartDate IS NULL) OR ((@StartDate IS NOT NULL) AND (" + SdlDB.SQLSetDateNoTimeStr("T.DateEffective") + ">" + SdlDB.SQLSetDateNoTimeStr("@StartDate") + "))) AND " +
                                             SdlDB.SQLSetDateNoTimeStr("T.DateEffective") + "<=" + SdlDB.SQLSetDateNoTimeStr("@Date");
                    }
                    else
                    {
                        // OnHandAll keeps deposits whose effective date is after the close date.
                        lSql += SdlDB.SQLSetDateNoTimeStr("T.DateEffective") + ">" + SdlDB.SQLSetDateNoTimeStr("@Date");
                    }
                    // Besides the ID range, this keeps rows that were never reversed or were
                    // reversed in a later recon. With mReconID 12, a row reversed in recon 14
                    // stays and one reversed in recon 10 is dropped.
                    if (this.mAccountingType == ReportAccountingType.SalesRecon)
                    {
                        lSql += this.getExportIDString("T.SalesReconID");
                        lSql += " AND ((T.Reversed_SalesReconID IS NULL) OR (T.Reversed_SalesReconID > " + this.mReconID.ToString() + "))";
                    }
                    if (this.mAccountingType == ReportAccountingType.MonthEnd)
                    {
                        lSql += this.getExportIDString("T.MonthEndID");
                        lSql += " AND ((T.Reversed_MonthEndID IS NULL) OR (T.Reversed_MonthEndID > " + this.mReconID.ToString() + "))";
                    }
                    // Export adds only the ID range, with no reversal condition.
                    if (this.mAccountingType == ReportAccountingType.Export)
                    {
                        lSql += this.getExportIDString("T.Pastel_ExportID");
                    }

                    List<DBParam> lParams = new List<DBParam>();
                    if(this.mReportType == ReportType.Applied)
                    {
                        // When the balances carry a previous close date, it becomes the @StartDate
                        // parameter; otherwise the SQL declares @StartDate itself.
                        if(this.mReportData.Balances.PrevCloseDate > DateTime.MinValue)
                        {
                            DBParam lParam1 = new DBParam();
                            lParam1.Name = "@StartDate";
                            lParam1.DBType = DbType.DateTime;
                            lParam1.Value = this.mReportData.Balances.PrevCloseDate.Date;
                            lParams.Add(lParam1);
                        }
                        else
                        {
                            // get the previous close date from the previous recon
                            string lDateColumn = string.Empty;
                            string lIdColumn = string.Empty;
                            string lTableName = string.Empty;
                            if (this.mAccountingType == ReportAccountingType.SalesRecon)
                            {
                                lIdColumn = "SalesReconID";
                                lDateColumn = "SalesReconDate";
                                lTableName = "SdSalesRecon";
                            }
                            if (this.mAccountingType == ReportAccountingType.MonthEnd)
                            {
                                lIdColumn = "MonthEndID";
                                lDateColumn = "MonthEndDate";
                                lTableName = "SdlMonthEnds";
                            }
                            if (this.mAccountingType == ReportAccountingType.Export)
                            {
                                lIdColumn = "AccountingExportID";
                                lDateColumn = "DateClosed";
                                lTableName = "SdlAccountingExports";
                            }
                            // @StartDate becomes the date of the recon with the highest ID below
                            // mReconID; if no such row exists, the SET leaves it NULL and the
                            // Applied lower bound drops out.
                            lSql = "DECLARE @StartDate AS DATETIME; SET @StartDate = (SELECT TOP 1(" + lDateColumn + ") FROM " + lTableName + " (NOLOCK) WHERE " + lIdColumn + " < " + this.mReconID.ToString() + " ORDER BY " + lIdColumn + " DESC); " + lSql;
                        }
                    }
                    // @Date is added for every database report and carries only the date part of
                    // CloseDate.
                    DBParam lParam = new DBParam();
                    lParam.Name = "@Date";
                    lParam.DBType = DbType.DateTime;
                    lParam.Value = this.mReportData.Balances.CloseDate.Date;
                    lParams.Add(lParam);
                        
                    DataTable lTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(lSql, lParams));
                    if (lTable.Rows.Count > 0)
                    {
                        foreach (DataRow lRow in lTable.Rows)
                        {
                            int lResId = SdlDB.SQLGetId(lRow[0]);
                            lItem = new ListViewItem(lResId > 0 ? lResId.ToString() : "");
                            lItem.Tag = SdlDB.SQLGetId(lRow[1]);
                            lItem.SubItems.Add(SdlDB.SQLGetDateTime(lRow[2]).ToShortDateString());
                            lItem.SubItems.Add(SdlDB.SQLGetDateTime(lRow[3]).ToShortDateString());
                            lItem.SubItems.Add(SdlDB.SQLGetDateTime(lRow[4]).ToShortDateString());
                            
                            lItem.SubItems.Add(SdlDB.SQLGetString(lRow[5]));

                            // Column 6 (account name) wins when it is non-empty; otherwise column
                            // 7, the contact's first and last name, is shown.
                            if (!string.IsNullOrEmpty(SdlDB.SQLGetString(lRow[6])))
                            {
                                lItem.SubItems.Add(SdlDB.SQLGetString(lRow[6]));
                            }
                            else
                            {
                                lItem.SubItems.Add(SdlDB.SQLGetString(lRow[7]));
                            }

                            lItem.SubItems.Add(SdlDB.SQLGetDecimal(lRow[8]).ToString("0.00"));

                            lItems.Add(lItem);

                            // Column 8 is read a second time here for the total, matching the text
                            // shown in the Amount cell.
                            totalAmount += SdlDB.SQLGetDecimal(lRow[8]);
                        }//foreach
                    }
                }
                
                //Total Sales
                lItem = new ListViewItem("Total");
                lItem.Tag = "Total Sales";
                lItem.Font = mFontBold;
                lItem.SubItems.Add(string.Empty);
                lItem.SubItems.Add(string.Empty);
                lItem.SubItems.Add(string.Empty);
                lItem.SubItems.Add(string.Empty);
                lItem.SubItems.Add(string.Empty);
                lItem.SubItems.Add(totalAmount.ToString("0.00"));
                lItems.Add(lItem);

                //populate
                DepositsListView.BeginUpdate();
                DepositsListView.Items.Clear();
                DepositsListView.Items.AddRange(lItems.ToArray());
                DepositsListView.EndUpdate();

                // Both labels are hidden first and made visible only at the end of the
                // accounting-system branch below, so any early return or exception leaves them
                // hidden.
                labelDepStillToApply.Visible = labelDepAllocated.Visible = false;

                // get amounts to be applied/allocated
                if (SdlCache.ActiveVenueAccountingSystem == (int)AccountingSystem.Pastel)
                {
                    StringBuilder lSql = new StringBuilder();

                    lSql.Append("SELECT DepStillToAllocate FROM ");

                    // The lookup table follows the accounting type; any other type returns here
                    // after the list has already been filled.
                    switch(this.mAccountingType)
                    {
                        case ReportAccountingType.MonthEnd:
                            lSql.Append("SdlMonthEnds WITH (NOLOCK)" + " WHERE MonthEndID=" + this.mReconID.ToString());
                            break;
                        case ReportAccountingType.SalesRecon:
                            lSql.Append("SdSalesRecon WITH (NOLOCK)" + " WHERE SalesReconID=" + this.mReconID.ToString());
                            break;
                        case ReportAccountingType.Export:
                            lSql.Append("SdlAccountingExports WITH (NOLOCK)" + " WHERE AccountingExportID=" + this.mReconID.ToString());
                            break;
                        default:
                            //return nothing - shouldn't even be here...
                            return;
                    }

                    DataTable lTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(lSql.ToString()));
                    decimal amountToApply = 0;
                    // Sums DepStillToAllocate over all matching rows; with no row, the amount
                    // stays 0.
                    if (lTable.Rows.Count > 0)
                    {
                        foreach (DataRow lRow in lTable.Rows)
                        {
                            amountToApply += SdlDB.SQLGetDecimal(lRow[0]);
                        }//foreach
                    }
                    // The total is made positive before subtracting. For example, a total of
                    // -1500.00 with 400.00 still to allocate shows 1100.00 allocated.
                    if(totalAmount < 0)
                    {
                        totalAmount = (-1) * totalAmount;
                    }
                    labelDepAllocated.Text = "Amount allocated: " + (totalAmount - amountToApply).ToString("0.00");
                    labelDepStillToApply.Text = "Amount not yet allocated: " + amountToApply.ToString("0.00");
                    // The labels are AutoSize, so the second one is placed 30 pixels past the
                    // first label's width after its new text has been set.
                    labelDepStillToApply.Location = new Point(labelDepAllocated.Location.X + labelDepAllocated.Width + 30, labelDepAllocated.Location.Y);


                    labelDepStillToApply.Visible = labelDepAllocated.Visible = true;
                }

            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex);
            }
        }

        /// <summary>
        /// This method returns a string with AND conditions on the given export ID field.
        /// Used in SQL commands in order to obtain the records with the respective Export Id
        /// </summary>
        /// <param name="pDBField"></param>
        /// <returns></returns>
        private string getExportIDString(String pDBField)
        {
            string lExportIDSection = string.Empty;
            lExportIDSection += " AND " + pDBField + " IS NOT NULL";
            switch(this.mReportType)
            {
                case ReportType.Applied:
                    lExportIDSection += " AND " + pDBField + "<" + this.mReconID.ToString();
                    break;
                case ReportType.OnHandAll:
                    lExportIDSection += " AND " + pDBField + "<=" + this.mReconID.ToString();
                    break;
                default:
                    return string.Empty;
            }

            return lExportIDSection;
        }


        private void CloseButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// This function is going to transfer all the neccessary information inside the report list view into an excel sheet
        /// </summary>
        /// <returns></returns>
        public Boolean DoExport()
        {
            Boolean DidExport = false;

            try
            {
                //First we need to get all the items that we are going to export
                ListViewItem[] lArray = new ListViewItem[this.DepositsListView.Items.Count];
                int lCnt, lRow = -1;
                this.DepositsListView.Items.CopyTo(lArray, 0); //Here we copy the items into the array

                string lyear,lmonth,lday,lhour,lmin,lsec,lpath,lFname,lReportName;

                lday = this.alterDate(this.mReportData.Balances.CloseDate.Day);
                lmonth = this.alterDate(this.mReportData.Balances.CloseDate.Month);
                lyear = this.mReportData.Balances.CloseDate.Year.ToString();
                lpath = lday + lmonth + lyear;

                lhour = this.alterDate(this.mReportData.Balances.CloseDate.Hour);
                lmin = this.alterDate(this.mReportData.Balances.CloseDate.Minute);
                lsec = this.alterDate(this.mReportData.Balances.CloseDate.Second);
                lFname = lhour + lmin + lsec;

                lReportName = "";

                switch (this.mReportType)
                {
                    case ReportType.Applied:
                        lReportName = "Deposits Applied";
                        break;
                    case ReportType.OnHand:
                        lReportName = "Deposits On Hand (This Close)";
                        break;
                    case ReportType.OnHandAll:
                        lReportName = "Deposits On Hand (All)";
                        break;
                }

                DorraVan.ClosedXML lExcel = new DorraVan.ClosedXML(lpath.Trim() + lReportName + lFname.Trim());

                int lColumn = 1;
                lRow = 1;
                lExcel.setRowFontBold(lRow);
                //now just fill in the column names
                foreach (ColumnHeader Column in DepositsListView.Columns)
                {
                    lExcel.setCellValue(lRow,lColumn,Column.Text); //Sets the column header name
                    // Header pixel widths are integer-divided by 9, so the 200-pixel description
                    // column becomes 22.
                    lExcel.setColWidth(lColumn, Column.Width / 9); //Sets the current column width
                    lExcel.setColAlignment(lColumn++, Column.TextAlign); //Sets the column horizontal text alignment
                }

                lRow++;
                for (lCnt = 0; lCnt < lArray.Length; lCnt++)
                {
                    // Only the total row carries mFontBold, so only that spreadsheet row is made
                    // bold and sized to 11 points.
                    if(lArray[lCnt].Font == mFontBold)
                    {
                        lExcel.setRowFontBold(lRow);
                        lExcel.setRowFontSize(lRow, (int)mFontBold.SizeInPoints);
                    }

                    lColumn = 1;//set to column one
                    // A list item's SubItems also include its first cell, so each row writes seven
                    // cells starting at column 1.
                    foreach (ListViewItem.ListViewSubItem VSI in lArray[lCnt].SubItems)
                    {
                        lExcel.setCellValue(lRow, lColumn++, VSI.Text);
                    }
                    lRow++;
                }

                lExcel.showExcel();
                // Returns true only when every step completed; any exception is logged and the
                // method returns false.
                DidExport = true;
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex);
            }

            return DidExport;
        }

        /// <summary>
        /// Zero-pads values below 10 to two digits, so 7 becomes "07" and 12 stays "12".
        /// </summary>
        private string alterDate(int pDte)
        {
            string lTemp;

            if (pDte < 10)
            {
                lTemp = "0" + pDte.ToString();
            }
            else
            {
                lTemp = pDte.ToString();
            }

            return lTemp;
        }

        private void ExportButton_Click(object sender, EventArgs e)
        {
            //first make sure we can and should export
            if (this.DoExport())
            {
                // The folder shown in the message is built from SdlDB.DefaultReportsPath here, not
                // returned by DoExport.
                MessageBox.Show("Report successfully exported to : " + SdlDB.DefaultReportsPath + "Custom\\Temp\\", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                MessageBox.Show("Error exporting report", "Accounting Summary Export", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Disposes the designer container when disposing from code, then lets the base form
        /// release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The column order here must match the order in which printReport adds sub-items. Both
        /// amount labels start hidden with placeholder text and are filled and shown only by
        /// printReport.
        /// </summary>
        private void InitializeComponent()
        {
            this.DepositsListView = new System.Windows.Forms.ListView();
            this.Folio = new System.Windows.Forms.ColumnHeader();
            this.EffectiveDate = new System.Windows.Forms.ColumnHeader();
            this.BankDate = new System.Windows.Forms.ColumnHeader();
            this.CaptureDate = new System.Windows.Forms.ColumnHeader();
            this.PaymentDescription = new System.Windows.Forms.ColumnHeader();
            this.GuestCompanyName = new System.Windows.Forms.ColumnHeader();
            this.Amount = new System.Windows.Forms.ColumnHeader();
            this.CloseButton = new System.Windows.Forms.Button();
            this.ExportButton = new System.Windows.Forms.Button();
            this.labelDepStillToApply = new System.Windows.Forms.Label();
            this.labelDepAllocated = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // DepositsListView
            // 
            this.DepositsListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.DepositsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.Folio,
            this.EffectiveDate,
            this.BankDate,
            this.CaptureDate,
            this.PaymentDescription,
            this.GuestCompanyName,
            this.Amount});
            this.DepositsListView.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.DepositsListView.FullRowSelect = true;
            this.DepositsListView.GridLines = true;
            this.DepositsListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.DepositsListView.HideSelection = false;
            this.DepositsListView.Location = new System.Drawing.Point(12, 12);
            this.DepositsListView.MultiSelect = false;
            this.DepositsListView.Name = "DepositsListView";
            this.DepositsListView.Size = new System.Drawing.Size(912, 341);
            this.DepositsListView.TabIndex = 1;
            this.DepositsListView.UseCompatibleStateImageBehavior = false;
            this.DepositsListView.View = System.Windows.Forms.View.Details;
            // 
            // Folio
            // 
            this.Folio.Text = "Folio";
            this.Folio.Width = 80;
            // 
            // EffectiveDate
            // 
            this.EffectiveDate.Text = "Effective Date";
            this.EffectiveDate.Width = 100;
            // 
            // BankDate
            // 
            this.BankDate.Text = "Bank Date";
            this.BankDate.Width = 100;
            // 
            // CaptureDate
            // 
            this.CaptureDate.Text = "Capture Date";
            this.CaptureDate.Width = 100;
            // 
            // PaymentDescription
            // 
            this.PaymentDescription.Text = "Payment Description";
            this.PaymentDescription.Width = 200;
            // 
            // GuestCompanyName
            // 
            this.GuestCompanyName.Text = "Guest/Company Name";
            this.GuestCompanyName.Width = 180;
            // 
            // Amount
            // 
            this.Amount.Text = "Amount";
            this.Amount.Width = 100;
            // 
            // CloseButton
            // 
            this.CloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.CloseButton.Location = new System.Drawing.Point(844, 359);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(80, 25);
            this.CloseButton.TabIndex = 5;
            this.CloseButton.Text = "Close";
            this.CloseButton.UseVisualStyleBackColor = true;
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // ExportButton
            // 
            this.ExportButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ExportButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ExportButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ExportButton.Location = new System.Drawing.Point(12, 359);
            this.ExportButton.Name = "ExportButton";
            this.ExportButton.Size = new System.Drawing.Size(80, 25);
            this.ExportButton.TabIndex = 148;
            this.ExportButton.Text = "Export";
            this.ExportButton.Click += new System.EventHandler(this.ExportButton_Click);
            // 
            // labelDepStillToApply
            // 
            this.labelDepStillToApply.AutoSize = true;
            this.labelDepStillToApply.Location = new System.Drawing.Point(174, 365);
            this.labelDepStillToApply.Name = "labelDepStillToApply";
            this.labelDepStillToApply.Size = new System.Drawing.Size(35, 13);
            this.labelDepStillToApply.TabIndex = 149;
            this.labelDepStillToApply.Text = "label1";
            this.labelDepStillToApply.Visible = false;
            // 
            // labelDepAllocated
            // 
            this.labelDepAllocated.AutoSize = true;
            this.labelDepAllocated.Location = new System.Drawing.Point(98, 365);
            this.labelDepAllocated.Name = "labelDepAllocated";
            this.labelDepAllocated.Size = new System.Drawing.Size(35, 13);
            this.labelDepAllocated.TabIndex = 150;
            this.labelDepAllocated.Text = "label1";
            this.labelDepAllocated.Visible = false;
            // 
            // AccountingSummaryDeposits
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(934, 394);
            this.Controls.Add(this.labelDepAllocated);
            this.Controls.Add(this.labelDepStillToApply);
            this.Controls.Add(this.ExportButton);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.DepositsListView);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MinimumSize = new System.Drawing.Size(900, 383);
            this.Name = "AccountingSummaryDeposits";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Deposits On Hand";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
