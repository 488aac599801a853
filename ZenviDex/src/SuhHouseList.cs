/*
 * A Windows Forms dialog that sets up a house-list style report. Both constructors store the
 * report name, and the second also stores a group reservation ID and name. Each then calls
 * initialiseConstructor, which builds the controls, labels the user-defined checkboxes from venue
 * text, decides whether children details can be printed, unticks the column checkboxes, and
 * finally runs printReportName and loadControls. The remaining fields hold the date range, the
 * column and row lists, the spreadsheet view and the row and column cursors that report generation
 * shares.
 */
using System;
using System.Windows.Forms;
using JalvaVel;
using static JalvaVel.SdlDB;
using LanteLio;
using DorraVan;
using System.Collections.Generic;
using System.Data.SqlClient;
using Newtonsoft.Json;
using BelraBex;

namespace ZenviDex
{
    using SdlCache = JalvaVel.SdlCache;
    using JalvaVel.LordaliaWCF;
    public partial class SuhHouseList : FormTemplate
    {
        /// <summary>
        /// Field initialisers run before any constructor body, so the active venue is already
        /// loaded when initialiseConstructor reads its text fields.
        /// </summary>
        private SdlVenueInfo mActiveVenue = SdlDB.DBServer.GetActiveVenue();
        private int mCol = 1;
        private int mRow = 1;

        private DorraVan.ClosedXML mExcelView;
        private int lastRow;
        private int lastCol;
        /// <summary>
        /// Stays at -1, with an empty name below, when the single-argument constructor is used,
        /// which marks the report as not tied to a group reservation.
        /// </summary>
        private int mGroupReserID = -1;
        private string mGroupReserName = "";
        /// <summary>
        /// The column and row lists start empty rather than null, so code that fills them can call
        /// Add without checking first.
        /// </summary>
        private List<string> mStayColumns = new List<string>();
        private List<string> mArriveColumns = new List<string>();
        private List<string> mDepartColumns = new List<string>();
        private List<string> mRows = new List<string>();
        private DateTime mStartDate;
        private DateTime mEndDate;
        private ReportName mReportName;
        private bool mCanPrintChildrenInfo;
        int tmpNights;
        int tmpAdults;
        int tmpChildren;
        int mealAdults;

        private System.Windows.Forms.GroupBox HouseListGroupBox;
        private System.Windows.Forms.CheckBox HouseListCheckBox;
        private System.Windows.Forms.CheckBox ArrivalsCheckBox;
        private System.Windows.Forms.CheckBox DeparturesCheckBox;
        private System.Windows.Forms.CheckBox AvailProdCheckBox;
        private System.Windows.Forms.Label StartDateLabl;
        private System.Windows.Forms.DateTimePicker StartDateTimePicker;
        private System.Windows.Forms.GroupBox ReportNameGroupBox;
        private System.Windows.Forms.GroupBox ColumnGroupBox;
        private System.Windows.Forms.Label ReportNameLabl;
        private System.Windows.Forms.Button GenerateButton;
        private System.Windows.Forms.Button CloseButton;
        private System.Windows.Forms.CheckBox FolioCheckBox;
        private System.Windows.Forms.CheckBox ETACheckBox;
        private System.Windows.Forms.CheckBox ETDCheckBox;
        private System.Windows.Forms.CheckBox RateCheckBox;
        private System.Windows.Forms.CheckBox BookedByCheckBox;
        private System.Windows.Forms.CheckBox PayResponsCheckBox;
        private System.Windows.Forms.CheckBox RemarksCheckBox;
        private System.Windows.Forms.CheckBox TelExtCheckBox;
        private System.Windows.Forms.CheckBox UserT2CheckBox;
        private System.Windows.Forms.CheckBox UserT1CheckBox;
        private System.Windows.Forms.CheckBox UserT3CheckBox;
        private System.Windows.Forms.Label EndDateLabl;
        private System.Windows.Forms.CheckBox GroupNameCheckBox;
        private System.Windows.Forms.CheckBox CompanyBalanceCheckBox;
        private System.Windows.Forms.CheckBox GuestBalanceCheckBox;
        private System.Windows.Forms.CheckBox NationalityCheckBox;
        private System.Windows.Forms.CheckBox ProdNameCheckBox;
        private System.Windows.Forms.DateTimePicker EndDateTimePicker;
        private System.Windows.Forms.CheckBox AccomValCheckBox;
        private System.Windows.Forms.CheckBox TotalAccValCheckBox;
        private System.Windows.Forms.CheckBox RespEmpCheckBox;
        private System.Windows.Forms.CheckBox chbResStatus;
        private System.Windows.Forms.CheckBox chkUserCat;
        private System.Windows.Forms.CheckBox UseStatusCheckBox;
        private FennolioPageOrientation fennolioPageOrientation1;
        private System.Windows.Forms.CheckBox CarReg2CheckBox;
        private System.Windows.Forms.CheckBox EmailCheckBox;
        private System.Windows.Forms.CheckBox ContactText1CheckBox;
        private System.Windows.Forms.CheckBox ContactText2CheckBox;
        private FennolioProductTypeList AccProductTypes;
        private System.Windows.Forms.CheckBox IDNumberCheckBox;
        private System.Windows.Forms.CheckBox PassportCheckBox;
        private System.Windows.Forms.CheckBox AddressCheckBox;
        private System.ComponentModel.Container components;

        public SuhHouseList(ReportName pReportName)
        {
            mReportName = pReportName;
            initialiseConstructor();
        }

        /// <summary>
        /// Used when the report is opened for one group reservation; the ID and name must be set
        /// before initialiseConstructor runs so that its later steps can see them.
        /// </summary>
        public SuhHouseList(ReportName pReportName, int pGroupReserID, string pGroupReserName)
        {
            mReportName = pReportName;
            mGroupReserID = pGroupReserID;
            mGroupReserName = pGroupReserName;
            initialiseConstructor();
        }

        private void initialiseConstructor()
        {
            // This must run first, because every following line dereferences controls that do not
            // exist until InitializeComponent creates them.
            InitializeComponent();
            
            // The cache's reservation texts 2 to 4 label UserT1 to UserT3, offset by one, while
            // text 1 goes to chkUserCat further down from the venue object.
            UserT1CheckBox.Text = SdlCache.ActiveVenueReservationText2;
            UserT2CheckBox.Text = SdlCache.ActiveVenueReservationText3;
            UserT3CheckBox.Text = SdlCache.ActiveVenueReservationText4;
            ContactText1CheckBox.Text = SdlCache.ActiveVenueContactText1;
            ContactText2CheckBox.Text = SdlCache.ActiveVenueContactText2;

            // The summed lengths are above zero whenever at least one child label is non-empty;
            // for example "", "" and "Infant" give 0 + 0 + 6 = 6, which enables children info. If
            // all three are empty, the flag keeps its default of false.
            if (mActiveVenue.Child1Text.Length + mActiveVenue.Child2Text.Length + mActiveVenue.Child3Text.Length > 0)
            {
                mCanPrintChildrenInfo = true;
            }

            chkUserCat.Text = mActiveVenue.ReservationText1;

            // The chained assignment is evaluated right to left, so false is passed along the
            // chain and every checkbox listed ends up unticked. The report therefore starts with
            // only its fixed columns unless the user ticks others.
            FolioCheckBox.Checked = ProdNameCheckBox.Checked = ETACheckBox.Checked = ETDCheckBox.Checked = RateCheckBox.Checked 
                = BookedByCheckBox.Checked = PayResponsCheckBox.Checked = chbResStatus.Checked = RemarksCheckBox.Checked 
                = TelExtCheckBox.Checked = UserT2CheckBox.Checked = UserT1CheckBox.Checked = UserT3CheckBox.Checked 
                = GroupNameCheckBox.Checked = NationalityCheckBox.Checked = GuestBalanceCheckBox.Checked = CompanyBalanceCheckBox.Checked 
                = AccomValCheckBox.Checked = TotalAccValCheckBox.Checked = RespEmpCheckBox.Checked = CarReg2CheckBox.Checked = EmailCheckBox.Checked 
                = ContactText1CheckBox.Checked = ContactText2CheckBox.Checked = IDNumberCheckBox.Checked = AddressCheckBox.Checked = PassportCheckBox.Checked = false;
            
            // chkUserCat is cleared on its own line, after its text was set from ReservationText1
            // above.
            chkUserCat.Checked = false;
            // printReportName runs before loadControls, so the report name and any group
            // reservation stored by the constructor are in place when loadControls fills the
            // controls.
            printReportName();

            loadControls();
        }

        protected override void Dispose(bool disposing)
        {
            // Owned components are released only on an explicit Dispose, not from a finalizer. The
            // base call always runs so the form's own resources are freed either way.
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }
    }
}
