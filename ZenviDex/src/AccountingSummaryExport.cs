/*
 * Loads one accounting summary (month end, day end or reconciliation) into a form, fills the
 * balance labels and sets up the post and view buttons for the active venue's accounting system.
 * Each constructor calls setupPostButton before anything reads mActiveVenue, because that call is
 * where the venue is loaded. Rows are drawn by printReport only when the summary has transactions
 * or GRV invoices. An empty summary that has never been exported is instead marked exported in the
 * database, and DoRefreshList holds that call's result for the caller. RefreshListView rebuilds
 * the data through getAccountingExportData and repeats the same print-or-mark step.
 */
using System;
using System.Data.SqlTypes;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Newtonsoft.Json;
using JalvaVel;
using BelraBex;
using SharedUtils;

namespace ZenviDex
{
    using JalvaVel.LordaliaWCF;
    using SdlCache = JalvaVel.SdlCache;
    public partial class AccountingSummaryExport : FormTemplate
    {
        /// <summary>
        /// Keeps -1 until a constructor stores the ID it was given; the month end and day end
        /// constructor shows an ID of -2 as "0" in the close number label.
        /// </summary>
        private int mReconID = -1;
        private Structs.AccountingExportStruct mReportData;
        private Structs.AccountingExportBalances mBalances;
        private Enums.ReportAccountingType mAccountingType;
        private List<int> mInvoices = null;
        private List<double> mTaxPercentages = null;
        private Font mFontBold = new Font(FontFamily.GenericMonospace, 9, FontStyle.Bold);
        private Font mFont = new Font("Microsoft Sans Serif", 8, FontStyle.Regular, GraphicsUnit.Point, 0);
        /// <summary>
        /// Stays -1 until a constructor looks it up; IndexOf also returns -1 if TaxPercHeader is
        /// not one of the list view's columns.
        /// </summary>
        private int mTaxPercIndex = -1;
        private string mSuppliersGLCode = "Suppliers";
        public bool DoDisplay = false;
        /// <summary>
        /// Set only when an empty, never-exported summary is marked exported, and then to the
        /// boolean returned by UpdateDateExported.
        /// </summary>
        public bool DoRefreshList = false;

        private ListViewItem[] mItems = null;
        /// <summary>
        /// Null until setupPostButton fetches it; every later use of the venue in the constructors
        /// depends on that call having run first.
        /// </summary>
        private SdlVenueInfo mActiveVenue = null;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ListView ASEListView;
        private System.Windows.Forms.Button CloseButton;
        private System.Windows.Forms.ColumnHeader DebtorHeader;
        private System.Windows.Forms.ColumnHeader SalesGLCodeHeader;
        private System.Windows.Forms.ColumnHeader SalesGLDescHeader;
        private System.Windows.Forms.ColumnHeader ExclTaxHeader;
        private System.Windows.Forms.ColumnHeader TaxHeader;
        private System.Windows.Forms.ColumnHeader InclTaxHeader;
        private System.Windows.Forms.ColumnHeader TaxPercHeader;
        private System.Windows.Forms.ColumnHeader TotalCreditHeader;
        private System.Windows.Forms.Label CloseDateLabel;
        private System.Windows.Forms.Label CloseNoLabel;
        private System.Windows.Forms.Label OpenBalanceLabel;
        private System.Windows.Forms.Label CloseBalanceLabel;
        public System.Windows.Forms.Button ExportButton;
        private System.Windows.Forms.ColumnHeader FolioColumnHeader;
        private System.Windows.Forms.ColumnHeader BankDateHeader;
        private System.Windows.Forms.ColumnHeader CaptureDateHeader;
        public System.Windows.Forms.Button DepositsOnHandButton;
        public System.Windows.Forms.Button DepositsAppliedButton;
        private System.Windows.Forms.ColumnHeader DateEffective;
        public System.Windows.Forms.Button buttonExportSummary;
        private System.Windows.Forms.GroupBox groupBoxExport;
        private System.Windows.Forms.GroupBox groupBoxDeposits;
        public System.Windows.Forms.Button button1;
        public System.Windows.Forms.Button buttonPostToAccSys;
        private System.Windows.Forms.Button buttonConnectXero;
        private System.Windows.Forms.Button ViewOnAccSysButton;

        /// <summary>
        /// These events are static, so handlers attached to them are shared by all instances of the
        /// form.
        /// </summary>
        public static event openInvoices openInvoicesFunc = null;

        public static event OpenResFunc callerOpenResFunc = null;

        public static event OpenDebtorDetailForm openDebtorDetailForm = null;

        /// <summary>
        /// The month end summary of one month end (SuhMonthEndAnalysis passes the selected month end's ID).
        /// </summary>
        public AccountingSummaryExport(int pMonthEndID) : this(pMonthEndID, Enums.ReportAccountingType.MonthEnd)
        {
        }

        /// <summary>
        /// A summary fetched from the database server by type and ID; the one-argument constructor
        /// forwards here with MonthEnd.
        /// </summary>
        public AccountingSummaryExport(int pReconID, Enums.ReportAccountingType pAccountingType)
        {
            InitializeComponent();
            // Must run before the next line, which dereferences mActiveVenue.
            setupPostButton();

            buttonConnectXero.Visible = (mActiveVenue.AccountingSystem == (int)Enums.AccountingSystem.Xero);

            // The interface is only constructed and the reference is not stored; nothing is done
            // when no Xero organisation is cached.
            if (!string.IsNullOrEmpty(SdlCache.XeroOrganisation))
            {
                //try and setup the XeroInterface via oAuth without logging in to the interface.

                new FennolioXeroInterface(Name, autoLogin: false);
            }

            Size = new System.Drawing.Size(1024, 768);

            // Only MonthEnd and DayEnd change the title; any other type keeps the designer's
            // title.
            switch (pAccountingType)
            {
                case Enums.ReportAccountingType.MonthEnd:
                    this.Text = "Month End Summary Export";
                    break;
                case Enums.ReportAccountingType.DayEnd:
                    this.Text = "Day End Summary Export";
                    break;
                default:
                    break;
            }

            mReconID = pReconID;
            mAccountingType = pAccountingType;
            mReportData = SdlDB.DBServer.GetAcountingSummaryData(pAccountingType, pReconID);

            // Found once here and kept in the field; the other constructor does the same lookup.
            mTaxPercIndex = ASEListView.Columns.IndexOf(TaxPercHeader);
            // Each label keeps its designer text as a prefix and has the value appended, e.g. an
            // opening balance of 12.5 is appended as "12.50".
            OpenBalanceLabel.Text += mReportData.Balances.OpeningBalance.ToString("0.00");
            CloseBalanceLabel.Text += mReportData.Balances.ClosingBalance.ToString("0.00");
            CloseDateLabel.Text += mReportData.Balances.CloseDate.ToString("dd MMM yyyy");
            // -2 is shown as "0", while any other ID is shown as it is.
            CloseNoLabel.Text += pReconID == -2 ? "0" : pReconID.ToString();

            if (mActiveVenue.AccountingSystem == (int)Enums.AccountingSystem.Xero)
                ViewOnAccSysButton.Text = "View on Xero";

            switch (mActiveVenue.AccountingSystem)
            {
                case ((int)Enums.AccountingSystem.Sage50UK):
                    ViewOnAccSysButton.Text = "View on Sage";
                    break;
                case ((int)Enums.AccountingSystem.Xero):
                    ViewOnAccSysButton.Text = "View on Xero";
                    ViewOnAccSysButton.Visible = true;
                    // A date no later than SqlDateTime.MinValue (1 January 1753), including a
                    // default DateTime, counts as never exported, so viewing stays disabled until
                    // an export date exists and a Xero organisation is cached.
                    ViewOnAccSysButton.Enabled = mReportData.ExportDate > SqlDateTime.MinValue.Value 
                        && !string.IsNullOrEmpty(SdlCache.XeroOrganisation);
                    break;
                default:
                    break;
            }
            
            // Either list can be null or empty; the report is printed if at least one of them has
            // rows.
            if ((mReportData.Transactions != null && mReportData.Transactions.Count > 0) 
                || (mReportData.GRVInvoices != null && mReportData.GRVInvoices.Count > 0))
            {
                printReport();
            }
            else
            {
                // Only a summary with no rows and no export date reaches the update, so an empty
                // summary that already has an export date triggers no database call.
                if (mReportData.ExportDate <= SqlDateTime.MinValue.Value)
                {
                    DoRefreshList = SdlDB.DBServer.UpdateDateExported(mAccountingType, mReconID);
                }
            }
        }
        /// <summary>
        /// Reuses a venue that is already loaded and otherwise fetches it. The button starts
        /// disabled and the system name is appended to its designer text. Only Sage 50 UK can
        /// enable it, and then only when the venue's PostSummaryTotals is true. Xero, Other and
        /// unknown systems stay disabled here. An unknown system is labelled "Other".
        /// </summary>
        private void setupPostButton( )
        {
            if(mActiveVenue == null)
                mActiveVenue = SdlDB.DBServer.GetActiveVenue();

            buttonPostToAccSys.Enabled = false;
            switch (mActiveVenue.AccountingSystem)
            {
                case (int)Enums.AccountingSystem.Sage50UK:
                    buttonPostToAccSys.Text += "Sage";
                    buttonPostToAccSys.Enabled = mActiveVenue.PostSummaryTotals;
                    break;
                case (int)Enums.AccountingSystem.Xero:
                    buttonPostToAccSys.Text += "Xero";
                    break;
                case (int)Enums.AccountingSystem.Other:
                    buttonPostToAccSys.Text += "Other";
                    break;
                default:
                    buttonPostToAccSys.Text += "Other";
                    break;
            }
        }
        /// <summary>
        /// A reconciliation summary built from balances that the caller passes in, instead of a
        /// lookup by type, with the export date supplied by the caller.
        /// </summary>
        public AccountingSummaryExport(int pReconID, Structs.AccountingExportBalances pBalances, DateTime pDateExported)
        {
            InitializeComponent();

            setupPostButton();
            buttonConnectXero.Visible = (mActiveVenue.AccountingSystem == (int)Enums.AccountingSystem.Xero);

            if (!string.IsNullOrEmpty(SdlCache.XeroOrganisation))
            {
                //try and setup the XeroInterface via oAuth without logging in to the interface.

                new FennolioXeroInterface(Name, autoLogin: false);
            }

            Size = new System.Drawing.Size(1024, 768);

            if (mActiveVenue.AccountingSystem == (int)Enums.AccountingSystem.Xero)
                ViewOnAccSysButton.Text = "View on Xero";

            mReconID = pReconID;
            mAccountingType = Enums.ReportAccountingType.Reconciliation;
            // Stored before getAccountingExportData is called below.
            mBalances = pBalances;
            mReportData = getAccountingExportData();
            // Overwrites whatever export date the built data carried, so the view button's state
            // and the empty-summary check below use the caller's date.
            mReportData.ExportDate = pDateExported;

            mTaxPercIndex = ASEListView.Columns.IndexOf(TaxPercHeader);

            switch (mActiveVenue.AccountingSystem)
            {
                case ((int)Enums.AccountingSystem.Sage50UK):
                    ViewOnAccSysButton.Text = "View on Sage";
                    break;
                case ((int)Enums.AccountingSystem.Xero):
                    ViewOnAccSysButton.Text = "View on Xero";
                    ViewOnAccSysButton.Visible = true;
                    ViewOnAccSysButton.Enabled = mReportData.ExportDate > SqlDateTime.MinValue.Value
                        && !string.IsNullOrEmpty(SdlCache.XeroOrganisation);
                    break;
                default:
                    break;
            }

            OpenBalanceLabel.Text += mReportData.Balances.OpeningBalance.ToString("0.00");
            CloseBalanceLabel.Text += mReportData.Balances.ClosingBalance.ToString("0.00");
            CloseDateLabel.Text += mReportData.Balances.CloseDate.ToString("dd MMM yyyy");
            // Unlike the other constructor, no -2 mapping is applied here; the ID is shown as it
            // is.
            CloseNoLabel.Text += pReconID.ToString();

            if ((mReportData.Transactions != null && mReportData.Transactions.Count > 0) 
                || (mReportData.GRVInvoices != null && mReportData.GRVInvoices.Count > 0))
            {
                printReport();
            }
            else
            {
                if (mReportData.ExportDate <= SqlDateTime.MinValue.Value)
                {
                    DoRefreshList = SdlDB.DBServer.UpdateDateExported(mAccountingType, mReconID);
                }
            }
        }
        /// <summary>
        /// Always rebuilds through getAccountingExportData, whatever mAccountingType holds, and
        /// does not reapply the caller's export date the way the reconciliation constructor does.
        /// The labels and buttons set up by the constructors are left as they were.
        /// </summary>
        public void RefreshListView()
        {
            mReportData = getAccountingExportData();
            if((mReportData.Transactions != null && mReportData.Transactions.Count > 0)
                || (mReportData.GRVInvoices != null && mReportData.GRVInvoices.Count > 0))
            {
                printReport();
            }
            else
            {
                // Same rule as in the constructors: only an empty summary without an export date
                // is marked exported, and DoRefreshList gets the result.
                if (mReportData.ExportDate <= SqlDateTime.MinValue.Value)
                {
                    DoRefreshList = SdlDB.DBServer.UpdateDateExported(mAccountingType, mReconID);
                }
            }
        }
    }
}
