/*
 * Defines a Windows Forms dialog, derived from FormTemplate, that is created for one ReportName
 * and holds the inputs for it: start and end date pickers, radio buttons for the entity and for
 * the date basis, many checkboxes, and two combo boxes plus a text box. The constructor runs the
 * designer setup first, then stores the report name, then calls displayReportName and loadControls
 * in that order. Each instance also keeps a venue looked up when it is created, a column and row
 * cursor, a date range, and a set of decimal and integer total fields.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Newtonsoft.Json;
using JalvaVel;
using System.Data.Common;
using BelraBex;
using DorraVan;

namespace ZenviDex
{
    using JalvaVel.LordaliaWCF;
    public partial class SuhCompanies : JalvaVel.FormTemplate
    {
        /// <summary>
        /// Field initializers run before the constructor body, so the active venue is fetched from
        /// SdlDB.DBServer every time a form instance is created, before InitializeComponent runs.
        /// </summary>
        private BelraBex.SdlVenueInfo mActiveVenue = SdlDB.DBServer.GetActiveVenue();
        private DorraVan.ClosedXML mExcelView;
        /// <summary>
        /// The column and row cursors both start at 1 rather than at the default 0.
        /// </summary>
        private int mCol = 1;
        private int mRow = 1;

        //iTotals

        private DateTime mStartDate;
        private DateTime mEndDate;
        private ReportName mReportName;
        /// <summary>
        /// None of these decimal totals, nor the two integer head counts below, has an initializer,
        /// so each one starts at zero on a new form.
        /// </summary>
        private decimal mTotalPackage;
        private decimal mTotalPackageExtras;
        private decimal mTotalAccom;
        private decimal mTotalConf;
        private decimal mTotalNonTaxCharges;
        private decimal mTotalCharges;
        private decimal mTotalRevenue;
        private decimal mTotalPayments;
        private decimal mTotalTax;
        private decimal mTotalExpenses;
        private decimal mTotalRefund;
        private decimal mTotalLevies;
        private decimal mTotalCommissions;
        private decimal mTotalBeds;
        private decimal mTotalRooms;
        private int mTotalAdults;
        private int mTotalChildren;

        public SuhCompanies(ReportName pReportName)
        {
            // InitializeComponent has to run first so that the designer controls exist before
            // displayReportName and loadControls are called. mReportName is assigned before either
            // call, so it already holds the constructor argument when they run.
            InitializeComponent();
            mReportName = pReportName;

            displayReportName();

            loadControls();
        }

        /// <summary>
        /// Initialized to -1 rather than left at the default 0.
        /// </summary>
        private int mMyComboBoxID = -1;

        #region FormCrt Designer

        private System.Windows.Forms.GroupBox StatusGroupBox;
        private System.Windows.Forms.GroupBox FieldsGroupBox;
        private System.Windows.Forms.Button GenerateButton;
        private System.Windows.Forms.Button CloseButton;
        private System.Windows.Forms.Label EndDateLabl;
        private System.Windows.Forms.Label StartDateLabl;
        private System.Windows.Forms.DateTimePicker EndDateTimePicker;
        private System.Windows.Forms.DateTimePicker StartDateTimePicker;
        private System.Windows.Forms.GroupBox ReportNameGroupBox;
        private System.Windows.Forms.Label ReportNameLabl;
        private System.Windows.Forms.GroupBox EntityGroupBox;
        private System.Windows.Forms.RadioButton CompanyRadioButton;
        private System.Windows.Forms.RadioButton AccountRadioButton;
        private System.Windows.Forms.RadioButton GuestRadioButton;
        private System.Windows.Forms.RadioButton AllRadioButton;
        private System.Windows.Forms.CheckBox ProvisionalCheckBox;
        private System.Windows.Forms.CheckBox ConfirmedCheckBox;
        private System.Windows.Forms.CheckBox InhouseCheckBox;
        private System.Windows.Forms.CheckBox ActiveOutCheckBox;
        private System.Windows.Forms.CheckBox CheckedOutCheckBox;
        private System.Windows.Forms.CheckBox RemarksCheckBox;
        private System.Windows.Forms.CheckBox TentativeCheckBox;
        private System.Windows.Forms.CheckBox UserCatCheckBox;
        private System.Windows.Forms.CheckBox UserCat2CheckBox;
        private System.Windows.Forms.CheckBox NationalityCheckBox;
        private System.Windows.Forms.CheckBox ResTypeCheckBox;
        private System.Windows.Forms.CheckBox BookedByCheckBox;
        private System.Windows.Forms.CheckBox RespCheckBox;
        private System.Windows.Forms.CheckBox ResStatusCheckBox;
        private System.Windows.Forms.Label MyLabel;
        private System.Windows.Forms.ComboBox MyComboBox;
        private System.Windows.Forms.CheckBox BusinessCheckBox;
        private System.Windows.Forms.CheckBox checkBoxInclCompTypes;
        private System.Windows.Forms.CheckBox ETDCheckBox;
        private System.Windows.Forms.CheckBox ETACheckBox;
        private System.Windows.Forms.GroupBox groupBoxReportDate;
        private System.Windows.Forms.RadioButton radioButtonDeparture;
        private System.Windows.Forms.RadioButton radioButtonArrival;
        private System.Windows.Forms.RadioButton radioButtonCaptureDate;
        private System.Windows.Forms.CheckBox ProvinceStateCheckBox;
        private System.Windows.Forms.Label CountryLabel;
        private System.Windows.Forms.ComboBox CountryComboBox;
        private System.Windows.Forms.CheckBox CarRegCheckBox;
        private System.Windows.Forms.CheckBox DiscountCheckBox;
        private System.Windows.Forms.CheckBox BookedByContactCheckBox;
        private System.Windows.Forms.RadioButton radioButtonArrAndStayOver;
        private System.Windows.Forms.TextBox MyTextBox;
        private System.Windows.Forms.CheckBox ReportServersCheckBox;
        private System.ComponentModel.Container components;

        /// <summary>
        /// Managed components are released only when disposing is true. The null check covers a
        /// form whose components container was never created.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            // The base class dispose runs on both paths, disposing or not, and it runs after this
            // form's own cleanup.
            base.Dispose(disposing);
        }


        #endregion FormCrt Designer
    }
}
