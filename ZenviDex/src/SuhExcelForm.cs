/*
 * Holds the settings and running state for one report chosen from a fixed ReportName list, shown
 * as a Windows Forms options form built from many radio buttons, check boxes, pickers and combo
 * boxes. The constructor builds the designer controls, stores the report kind, writes that kind's
 * title into ReportNameLabl, and then calls loadControls. The many private counters, totals and
 * per-category arrays are shared state for report building, and initialiseGlobalVariables puts
 * most of them back to their starting values. The active venue is read from the database server
 * once, when the form object is created.
 */
using System;
using System.Windows.Forms;
using System.IO.Ports;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Security.Cryptography;
using SharedUtils;
using JalvaVel;
using System.Data;
using DorraVan;
using System.Net.Mail;
using System.Data.SqlClient;
using Newtonsoft.Json;

namespace ZenviDex
{   
    using ClosedXML = DorraVan.ClosedXML;
   [Guid("5AFA5032-4E0B-4302-B031-9F81F098C64B")]
    public partial class SuhExcelForm : FormTemplate
    {
      /// <summary>
      /// A field initializer runs before the constructor body, so this database lookup happens on
      /// every construction, even before InitializeComponent builds the controls.
      /// </summary>
      private BelraBex.SdlVenueInfo mActiveVenue = JalvaVel.SdlDB.DBServer.GetActiveVenue();
      private ClosedXML mExcelView;
      /// <summary>
      /// Both start at 1, and initialiseGlobalVariables sets both back to 1.
      /// </summary>
      private int mCol = 1, mRow = 1;
      private DataSet mDataSet;
      private object[] mDataRow;
      /// <summary>
      /// Starts with the effective-date basis on and the capture-date basis off, and
      /// initialiseGlobalVariables puts these two back to that pairing.
      /// </summary>
      private bool mIsByEffectiveDate = true;
      private bool mIsByCaptureDate = false;
      private bool mIsByBankDate = false;
     
      /// <summary>
      /// Starts at -1, and initialiseGlobalVariables sets it back to -1.
      /// </summary>
      private int mPeriod = -1;
      private DateTime[] mDateArray;
      private bool mIncludeConf;
      private string mDateArrayString;

      /// <summary>
      /// Counters and sums that start at zero. initialiseGlobalVariables zeroes most of them, so
      /// values from one report do not carry into the next.
      /// </summary>
      private int mTotalBedNights = 0;
      private int mTotalRoomNights = 0;
      private int mTotalAdults = 0;
      private int mTotalChild1 = 0, mTotalChild2 = 0, mTotalChild3 = 0;
      private decimal mTotalStatsAmount = 0, mTotalReturnBN = 0;
      /// <summary>
      /// These arrays start null and are set back to null on reset, so they must be created with a
      /// size before any element is read or added to.
      /// </summary>
      private decimal[] mProductTotals = null;
      private decimal[] mProductTypeTotals = null;
      private decimal[] mLeviesTotals = null;
      private decimal[] mPaymentTotals = null;
      private decimal[] mExpenseTotals = null;
      private decimal mDepositsAppliedTotals = 0;
      private decimal mDepositsReceivedTotals = 0;
      private decimal mTotalUnInvAmount = 0;
      private decimal mTotalUnInvTax = 0;
      private int mNoOfRes = 0;
      private int mTotalPax = 0;
      private decimal mTotalAccomIncomeAmount = 0;
      /// <summary>
      /// Fixed values that initialiseGlobalVariables does not change.
      /// </summary>
      private int mTotalDepAmountCol = 10;
      private int mTotalColNum = 11;

      private decimal mTotalDepAmount = 0, mTotalReceived = 0, mTotalReceivedStartDate = 0, mTotalAppliedEndDate = 0;
      private decimal mTotalApplied = 0, mTotalCF = 0, mTotalBF = 0, mTotalRefunded = 0;
      private decimal mTotalAmount = 0, mTotalTax = 0, mTotalExclTax = 0;

      private TaxAmountStruct mCurrent;
      private TaxAmountStruct mCurrentLY;
      private TaxAmountStruct mMonthToDay;
      private TaxAmountStruct mYearToDay;
      private TaxAmountStruct mLYToDay;

      private int mNonAccomProductArraySize = 0;
      /// <summary>
      /// The three ComboBox IDs start at 0 and are not changed by initialiseGlobalVariables.
      /// </summary>
      private int mTransComboBoxID = 0, mUserComboBoxID = 0, mAccountComboBoxID = 0;
      private decimal mTotalLevies = 0, mTotalProducts = 0, mTotalPayments = 0, mTotalExpenses = 0;


      /// <summary>
      /// The date range fields are not reset by initialiseGlobalVariables and keep their last
      /// values.
      /// </summary>
      private DateTime mStartDate;
      private DateTime mEndDate;
      private DateTime mStartMonth;
      private DateTime mEndMonth;
      private DateTime mSelectedStartMonth;
      private DateTime mSelectedEndMonth;
      private int mMonths;

      private bool mIsLastCol = false;

      private ReportName mReportName;

      /// <summary>
      /// Control fields for the form layout. They are null until InitializeComponent creates them,
      /// so no code may touch them before that call.
      /// </summary>
      private System.Windows.Forms.Label StartDateLabl;
      private System.Windows.Forms.Label EndDateLabl;
      private System.Windows.Forms.Button CloseButton;
      private System.Windows.Forms.DateTimePicker StartDateTimePicker;
      private System.Windows.Forms.DateTimePicker EndDateTimePicker;
      private System.Windows.Forms.RadioButton EffectiveRadioButton;
      private System.Windows.Forms.RadioButton CaptureRadioButton;
      private System.Windows.Forms.GroupBox groupBox2;
      private System.Windows.Forms.ComboBox TransComboBox;
      private System.Windows.Forms.RadioButton ProductsRadioButton;
      private System.Windows.Forms.RadioButton PayTypesRadioButton;
      private System.Windows.Forms.RadioButton ProdTypesRadioButton;
      private System.Windows.Forms.RadioButton ExpenseTypesRadioButton;
      private System.Windows.Forms.CheckBox DetailedCheckBox;
      private System.Windows.Forms.Button GenerateButton;
      private System.Windows.Forms.GroupBox TransactionsGroupBox;
      private System.Windows.Forms.CheckBox BusinessCeckBox;
      private System.Windows.Forms.CheckBox NationalityCheckBox;
      private System.Windows.Forms.CheckBox ResTypeCheckBox;
      private System.Windows.Forms.CheckBox BookedByCheckBox;
      private System.Windows.Forms.CheckBox RespCheckBox;
      private System.Windows.Forms.GroupBox KeyStatsGroupBox;
      private System.Windows.Forms.CheckBox ResPaxCheckBox;
      private System.Windows.Forms.GroupBox groupBox1;
      private System.Windows.Forms.GroupBox ReportNameGroupBox;
      private System.Windows.Forms.Label ReportNameLabl;
      private System.Windows.Forms.GroupBox TransGroupBox;
      private System.Windows.Forms.CheckBox ChargesCheckBox;
      private System.Windows.Forms.CheckBox ExpensesCheckBox;
      private System.Windows.Forms.CheckBox PaymentsCheckBox;
      private System.Windows.Forms.CheckBox UserCatCheckBox;
      private System.Windows.Forms.RadioButton NationalityRadioButton;
      private System.Windows.Forms.RadioButton BSourceRadioButton;
      private System.Windows.Forms.RadioButton ResTypeRadioButton;
      private System.Windows.Forms.RadioButton ResPaxRadioButton;
      private System.Windows.Forms.RadioButton BookedByRadioButton;
      private System.Windows.Forms.RadioButton PayRespRadioButton;
      private System.Windows.Forms.RadioButton UserCatRadioButton;
      private System.Windows.Forms.GroupBox KeyStatsOptionGroupBox;
      private System.Windows.Forms.RadioButton AllRadioButton;
      private System.Windows.Forms.RadioButton MonthlyRadioButton;
      private System.Windows.Forms.DateTimePicker fromDatePicker;
      private System.Windows.Forms.GroupBox grpDepOutstanding;
      private System.Windows.Forms.ComboBox cmbUsers;
      private System.Windows.Forms.ComboBox cmbAccounts;
      private System.Windows.Forms.Label lblUsers;
      private System.Windows.Forms.RadioButton CurrentRadioButton;
      private FennolioProductTypeList AccProductTypes;
      private System.Windows.Forms.RadioButton BankRadioButton;
      private System.Windows.Forms.CheckBox checkBoxInclCompTypes;
      private System.Windows.Forms.CheckBox checkBoxIncludeVAT;
      private System.Windows.Forms.GroupBox groupBoxFilter;
      private System.Windows.Forms.RadioButton radioButtonArrival;
      private System.Windows.Forms.RadioButton radioButtonDeparture;
      private System.Windows.Forms.RadioButton radioButtonLevies;
      private System.Windows.Forms.Label UsersLabel;
      private System.Windows.Forms.ComboBox UsersComboBox;
      private System.Windows.Forms.CheckBox incInactiveCheckBox;
      private System.Windows.Forms.Label lblCompanies;
      private System.Windows.Forms.CheckBox checkBoxShowUnderMain;
      private System.Windows.Forms.CheckBox InactiveCheckBox;
      private System.Windows.Forms.CheckBox UseMainCategoryCheckBox;
      private System.Windows.Forms.RadioButton ModifiersRadioButton;
      private System.Windows.Forms.GroupBox IncludeFieldsBox;
      private System.Windows.Forms.CheckBox checkBoxNoShow;
      private System.Windows.Forms.CheckBox checkBoxUser;
      private System.Windows.Forms.CheckBox checkBoxGuest;
      private System.Windows.Forms.CheckBox checkBoxDeparture;
      private System.Windows.Forms.CheckBox checkBoxBookedBy;
      private System.Windows.Forms.CheckBox checkBoxAccount;
      private System.Windows.Forms.CheckBox checkBoxArrival;
      private System.Windows.Forms.CheckBox checkBoxNationality;
      /// <summary>
      /// Container for designer components. Its value is whatever the designer code assigns.
      /// </summary>
      private System.ComponentModel.Container components;
      
      /// <summary>
      /// Restores the cursor, the date-basis flags, mPeriod and the report totals to their starting
      /// values. It sets the arrays to null instead of clearing them, so the next report starts
      /// with no category arrays at all. The date range, mIncludeConf, the tax-amount fields and
      /// the combo box IDs are left as they are.
      /// </summary>
      private void initialiseGlobalVariables()
      {
         mCol = 1;
         mRow = 1;
         // Resetting here makes the effective-date basis the default again, whatever the previous
         // report used.
         mIsByEffectiveDate = true;
         mIsByCaptureDate = false;
         // Sets mPeriod back to the same -1 that the field starts with.
         mPeriod = -1;

         mTotalBedNights = 0;
         mTotalRoomNights = 0;
         mTotalAdults = 0;
         mTotalChild1 = 0;
         mTotalChild2 = 0;
         mTotalChild3 = 0;
         mTotalStatsAmount = 0;
         mTotalReturnBN = 0;
         // Dropping the arrays instead of zeroing them means their sizes can differ from one
         // report run to the next.
         mProductTotals = null;
         mProductTypeTotals = null;
         mLeviesTotals = null;
         mPaymentTotals = null;
         mExpenseTotals = null;
         mDepositsAppliedTotals = 0;
         mDepositsReceivedTotals = 0;
         mTotalAmount = 0;
         mNoOfRes = 0;
         mTotalPax = 0;

         mTotalAccomIncomeAmount = 0;

         // Set back to 0 together with the arrays, so the next array size is worked out again from
         // nothing.
         mNonAccomProductArraySize = 0;

         mTotalProducts = 0;
         mTotalPayments = 0;
         mTotalExpenses = 0;

        mTotalLevies = 0;

         // The deposit sums are zeroed together, so a deposit report starts with all of them at 0.
         mTotalDepAmount = 0;
         mTotalReceived = 0;
         mTotalReceivedStartDate = 0;
         mTotalAppliedEndDate = 0;
         mTotalApplied = 0;
         mTotalRefunded = 0;
         mTotalCF = 0;
         mTotalBF = 0;
      }

      /// <summary>
      /// The order of these steps matters. InitializeComponent must run first, because
      /// printReportName writes to ReportNameLabl, which is null until the designer code creates
      /// it. The report kind must be stored before printReportName, because that method reads
      /// mReportName.
      /// </summary>
      public SuhExcelForm(ReportName pReportName)
      {
         InitializeComponent();

         // Stored for the life of the form. printReportName reads it, and this is the only place
         // in the class that sets it.
         mReportName = pReportName;
         printReportName();

         // Runs last, after the controls exist and the report kind is known.
         loadControls();  
      }
      #region--- Print Report Name

      /// <summary>
      /// Turns mReportName into a display title with a switch and puts it into the label. For
      /// example, ReportName.Covers gives "Covers" and ReportName.DepositsHeld gives "Deposits
      /// Held". KeyStatisticsCheckBox and KeyStatisticsOption both map to "Key Operating
      /// Statistics", so two report kinds can show the same title. Any value without a case leaves
      /// vReportName as the empty string.
      /// </summary>
      private void printReportName()
      {
         // Starting with the empty string means a report kind with no matching case still gets a
         // label value instead of null.
         string vReportName = "";

         switch (mReportName)
         {
            case ReportName.InhouseDebDetailed: vReportName = "Inhouse Reservations Transactions"; break;
            case ReportName.ResersTrailDept: vReportName = "Reservations Trial Report(Departmental)"; break;
            case ReportName.ResersTrial: vReportName = "Reservations Trial Report"; break;
            case ReportName.RevenueByProd: vReportName = "Revenue by Product"; break;
            case ReportName.RevenueByProdType: vReportName = "Revenue by Product Type"; break;
            case ReportName.ActiveOutUninvoicedTransactions: vReportName = "Active-Out Uninvoiced Transactions"; break;
            case ReportName.DepositsHeld: vReportName = "Deposits Held"; break;
            case ReportName.TransByGLCode: vReportName = "Transactions by GL Codes"; break;
            case ReportName.UninvoicedTransAll: vReportName = "All Uninvoiced Transactions"; break;
            case ReportName.UninvoicedTransGuest: vReportName = "Uninvoiced Transactions for Guests"; break;
            case ReportName.UninvoicedTransAccount: vReportName = "Uninvoiced Transactions for Accounts"; break;
            case ReportName.UninvoicedTransCompany: vReportName = "Uninvoiced Transactions for Companies"; break;
            case ReportName.AccountDepositReceived: vReportName = "Accounts Deposits Received"; break;
            case ReportName.CompanyDepositReceived: vReportName = "Company Deposits Received"; break;
            case ReportName.AccountDepositApplied: vReportName = "Accounts Deposits Applied"; break;
            case ReportName.CompanyDepositApplied: vReportName = "Company  Deposits Applied"; break;
            case ReportName.AccountsPaymentsReceived: vReportName = "Payments Received for Accounts"; break;
            case ReportName.CompaniesPaymentsReceived: vReportName = "Payments Received for Companies"; break;
            case ReportName.MonthlyDeposits: vReportName = "Deposits on Hand at Month End"; break;
            case ReportName.MonthlyDepositsNoRefunds: vReportName = "Deposits on Hand at Month End (Excluding Refunds)"; break;
            case ReportName.AccomIncomePerProductSum: vReportName = "Accommodation Income Summarised by Room "; break;
            case ReportName.AccomIncomePerProduct: vReportName = "Accommodation Income Per Product"; break;
            case ReportName.IncomeComparisonByProd: vReportName = "Income by Product"; break;
            case ReportName.IncomeComparisonByProdType: vReportName = "Income by Categories"; break;
            case ReportName.IncomeComparisonByProdTypeYearly: vReportName = "Income Comparison by Product Type Yearly"; break;
            case ReportName.Transactions: vReportName = "Transaction Selections"; break;
            case ReportName.KeyStatisticsCheckBox: vReportName = "Key Operating Statistics"; break;
            case ReportName.ManagementStatistics: vReportName = "Management Statistics"; break;
            case ReportName.KeyStatisticsOption: vReportName = "Key Operating Statistics"; break;
            case ReportName.KeyStatisticsYearlyPerMonth: vReportName = "Yearly Key Operating Statistics per month"; break;
            case ReportName.KeyStatisticsYearly: vReportName = "Yearly Key Operating Statistics"; break;
            case ReportName.DepartmentalSumByProd: vReportName = "Departmental Summarised by Product"; break;
            case ReportName.DepartmentalSumByProdType: vReportName = "Departmental Summarised by Product Type"; break;
            case ReportName.DepartmentalPerDayByProduct: vReportName = "Departmental Per Day by Product"; break;
            case ReportName.DepartmentalPerDayByProductType: vReportName = "Departmental Per Day by Product Type"; break;
            // These two kinds are mapped to the empty string, so they show the same blank title as
            // a kind that has no case.
            case ReportName.DepartmentalPerYearByProduct: vReportName = ""; break;
            case ReportName.DepartmentalPerYearByProductType: vReportName = ""; break;
            case ReportName.DepositsAppliedReceived: vReportName = "Applied and Received Deposits"; break;
            case ReportName.DepositsOutstanding: vReportName = "Outstanding Deposits"; break;
            case ReportName.CasualSales: vReportName = "Casual Sales"; break;
            case ReportName.ReversedTransactions: vReportName = "Reversed Transactions"; break;
            case ReportName.TurnOver: vReportName = "Turn Over by Reservation Date"; break;
            case ReportName.PostedToReservations: vReportName = "Posted to Reservations"; break;
            case ReportName.PostedToAccounts: vReportName = "Posted to Accounts"; break;
            case ReportName.Covers: vReportName = "Covers"; break;
            case ReportName.IncomeComparisonByProdMonthly: vReportName = "Income by Product Monthly"; break;
            case ReportName.IncomeComparisonByProdTypeMonthly: vReportName = "Income by Product Type Monthly"; break;
            case ReportName.TopTourOperators: vReportName = "Top Yield Performing Tour Operator"; break;
            case ReportName.ActivitySchedule: vReportName = "Activity Schedule"; break;
            case ReportName.ReservationsRevenue: vReportName = "Reservations Revenue"; break;
            case ReportName.CRM: vReportName = "CRM Report"; break;
            case ReportName.RetainedCredits: vReportName = "Retained Credits"; break;
            
         }

         // The label is always assigned, so any title already in it is replaced, even by an empty
         // string.
         ReportNameLabl.Text = vReportName;
      }
      #endregion
   }
}
