using System;
using System.Windows.Forms;
using static BelraBex.Enums;

namespace WelroVex
{
    using JalvaVel;

    /// <summary>
    /// The front desk's main window, by the name the forms look it up by ("ShRESForm"): the login laid over it (also as
    /// the lock screen), a menu that opens the menu-level forms and the reports, and the status bar with the user.
    /// </summary>
    public class ShRESForm : Form
    {
        private readonly MenuStrip mMenu = new MenuStrip();
        private readonly SuhStatusBar mStatusBar = new SuhStatusBar();
        private SuhUserLogin mLogin;
        private ObvoTec.SuhSocketInterface mPosSocket;

        public ShRESForm()
        {
            Name = "ShRESForm";
            Text = "Lordalia - " + SdlCache.ActiveVenueName;
            Size = new System.Drawing.Size(1024, 768);
            WindowState = FormWindowState.Maximized;
            mStatusBar.Dock = DockStyle.Bottom;
            Controls.Add(mStatusBar);
            Controls.Add(mMenu);
            MainMenuStrip = mMenu;

            ToolStripMenuItem lMenu = addMenu("&File");
            addCommand(lMenu, "&Lock screen", () => showLogin(new SuhUserLogin(true, SdlCache.ActiveUserID)));
            addCommand(lMenu, "Log &off", () => showLogin(new SuhUserLogin()));
            addCommand(lMenu, "E&xit", Close);

            lMenu = addMenu("&Reservations");
            add(lMenu, "Quick book", () => new QuickBook());
            add(lMenu, "Availability", () => new SuhAvailability());
            add(lMenu, "Conferences", () => new FennolioConfList());
            add(lMenu, "Cancelled reservations", () => new SuhCancelledRes());
            add(lMenu, "No-shows", () => new SuhNoShow());
            add(lMenu, "Book at another venue", () => new FennolioBookAtVenueSearch());
            add(lMenu, "Online reservations", () => new SuhOnlineReservations());

            lMenu = addMenu("Front &desk");
            add(lMenu, "Quick check-in", () => new SuhQuickCheckIn());
            add(lMenu, "Quick check-out", () => new SuhQuickCheckOut());
            add(lMenu, "Card terminal switch", () => new SuhBankSwitch());
            add(lMenu, "Account tracking", () => new SuhAccountTrack());
            add(lMenu, "Transfers", () => new SuhTransferForm());
            add(lMenu, "Invoices", () => new SuhInvoiceSearch());
            add(lMenu, "Check charges", () => new SuhCheckCharges());

            lMenu = addMenu("&Stock");
            add(lMenu, "Purchase orders", () => new PurchasedOrders());
            add(lMenu, "Goods received", () => new GoodsReceived());
            add(lMenu, "Stock issue", () => new StockIssue());
            add(lMenu, "Stock transfer", () => new StockTransfer());
            add(lMenu, "Stock planner", () => new StockPlanner());
            add(lMenu, "Stock on hand", () => new StockOnHand());
            add(lMenu, "Stock status", () => new FennolioStockStatus());
            add(lMenu, "Verify stock", () => new SuhVerifyStock());
            add(lMenu, "Recipes", () => new ManageRecipes());

            lMenu = addMenu("&Products");
            add(lMenu, "Extra products", () => new ExtraProductSetup());
            add(lMenu, "Merge products", () => new SuhMergeProducts());
            add(lMenu, "Product sequence", () => new SuhProductSequence());
            add(lMenu, "Master rooms", () => new FennolioMasterRooms());
            add(lMenu, "POS rate rules", () => new FennolioPosRateRules());
            add(lMenu, "Scales", () => new FennolioScales());

            lMenu = addMenu("&Contacts");
            add(lMenu, "Contacts search", () => new SuhContactsSearch());
            add(lMenu, "Merge contacts", () => new SuhMergeContacts());
            add(lMenu, "Delete contacts", () => new SuhDeleteContacts());
            add(lMenu, "Merge accounts", () => new SuhMergeAccounts());
            add(lMenu, "Agents' tax", () => new SuhAgentsTax());
            add(lMenu, "Profiles", () => new FennolioProfileEdit());
            add(lMenu, "Search profiles", () => new FennolioSearchProfiles());
            add(lMenu, "Surveys", () => new FennolioSurveysList());
            add(lMenu, "Print tasks", () => new FennolioTasksPrint());
            add(lMenu, "Automate correspondence", () => new SuhAutomateCorrespondence());

            lMenu = addMenu("&Internet");
            add(lMenu, "Internet and channels", () => new SuhInternetForm());
            add(lMenu, "Guest online service", () => new GuestOnlineService());
            add(lMenu, "eGuest setup", () => new eGuestSetup(false));

            lMenu = addMenu("S&etup");
            add(lMenu, "Venue", () => new SuhVenueForm());
            add(lMenu, "Users", () => new SuhUser());
            add(lMenu, "Payment types", () => new SuhPaymentTypes());
            add(lMenu, "Reservation types", () => new SuhReservationTypes());
            add(lMenu, "Reservation reasons", () => new SuhReservationReasons());
            add(lMenu, "Conference types", () => new SuhConferenceType());
            add(lMenu, "GL codes", () => new SuhGLCodes());
            add(lMenu, "Transaction tax", () => new SuhTransactionTax());
            add(lMenu, "Invoice layout", () => new SuhInvoiceLayout());
            add(lMenu, "Conference invoice layout", () => new ConfInvoiceLayoutForm());
            add(lMenu, "Dashboard", () => new FennolioDashBoard());
            add(lMenu, "Time and attendance", () => new FennolioTimeAndAttendance());
            add(lMenu, "Activity log", () => new FennolioActivityLog());
            add(lMenu, "Support", () => new FennolioSemperSupport());

            lMenu = addMenu("Re&ports");
            addReports(lMenu, "All reports", ReportFilter.All);
            addReports(lMenu, "Favourites", ReportFilter.Custom);
            addReports(lMenu, "Reservations", ReportFilter.Reservations);
            addReports(lMenu, "Front desk", ReportFilter.FrontDesk);
            addReports(lMenu, "Accounting", ReportFilter.Accounting);
            addReports(lMenu, "Debtors", ReportFilter.Debtors);
            addReports(lMenu, "Deposits", ReportFilter.Deposits);
            addReports(lMenu, "Month end", ReportFilter.MonthEnd);
            addReports(lMenu, "Company", ReportFilter.Company);
            addReports(lMenu, "Company debtors", ReportFilter.CompanyDebtors);
            addReports(lMenu, "Stock", ReportFilter.Stock);

            SuhUserLogin.callerLoginOK += loginOK;
            SuhUserLogin.callerLoginQuit += Close;
            FennolioNoteForm.openDebtorDetailForm += openDebtorDetail;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            showLogin(new SuhUserLogin());
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            SuhUserLogin.callerLoginOK -= loginOK;
            SuhUserLogin.callerLoginQuit -= Close;
            FennolioNoteForm.openDebtorDetailForm -= openDebtorDetail;
            base.OnFormClosed(e);
        }

        private ToolStripMenuItem addMenu(string pText)
        {
            ToolStripMenuItem lMenu = new ToolStripMenuItem(pText);
            mMenu.Items.Add(lMenu);
            return lMenu;
        }

        private void add(ToolStripMenuItem pMenu, string pText, Func<Form> pCreate)
        {
            pMenu.DropDownItems.Add(pText, null, (s, e) => pCreate().Show(this));
        }

        private void addCommand(ToolStripMenuItem pMenu, string pText, Action pAction)
        {
            pMenu.DropDownItems.Add(pText, null, (s, e) => pAction());
        }

        private void addReports(ToolStripMenuItem pMenu, string pText, ReportFilter pFilter)
        {
            add(pMenu, pText, () => new ZenviDex.SuhReportForm(pFilter));
        }

        /// <summary>Lays the login over the window (the first login, log off, lock screen) until a user logs in.</summary>
        private void showLogin(SuhUserLogin pLogin)
        {
            mMenu.Enabled = false;
            mLogin = pLogin;
            Controls.Add(mLogin);
            mLogin.SuhUserLoginShow(this);
        }

        private void loginOK(int pUserID)
        {
            // The login's click handler is still running: take the control away after it returns.
            SuhUserLogin lLogin = mLogin;
            lLogin.Visible = false;
            AcceptButton = null;
            BeginInvoke(new Action(lLogin.Dispose));
            mStatusBar.UserName = SdlCache.ActiveUser.LoginName;
            mStatusBar.IsSuperUser = SdlCache.ActiveUser.IsSuperUser;
            SdlDB.appLogin(SdlCache.ActiveVenueID, pUserID);
            // the venue's POS socket interface (a POS setup of the socket type) listens on the setup's port from the first login on
            if (mPosSocket == null && ObvoTec.FennolioInterface.isPosSocketType())
                mPosSocket = new ObvoTec.SuhSocketInterface();
            mMenu.Enabled = true;
        }

        private void openDebtorDetail(int pAccountID)
        {
            new SuhAccount(pAccountID).Show(this);
        }
    }
}
