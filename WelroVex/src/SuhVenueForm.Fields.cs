/*
 * Declares the private state of the SuhVenueForm window, which derives from FormTemplate. Most
 * fields are references to Windows Forms controls, grouped by region into tabs, group boxes,
 * labels, inputs and buttons. A few fields use project-specific types such as FennolioBankInfo,
 * FennolioAddress, FennolioOkCancel and AutoCancelReservationsSetup. Alongside them sit a list of
 * ComboStruct values, a DataView, four Bitmap fields, some scalar state and one static event. No
 * method runs here, so every field starts at its type's default (null for references, false for
 * the bool) until code assigns it. Because the class is partial, every declaration of SuhVenueForm
 * compiles into one class and sees these fields.
 */
using BelraBex;
using static BelraBex.Enums;
using static BelraBex.Structs;
namespace WelroVex
{
    #region Using Directives

    using System.Collections.Generic;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;
    using JalvaVel;
    using System.CodeDom;

    #endregion

    /// <summary>
    /// Summary description for SuhVenueForm.
    /// </summary>
    public partial class SuhVenueForm : FormTemplate
    {
        #region Global Declarations

        #region Forms
        /// <summary>
        /// A TabPage appears only once it is added to a TabControl's TabPages collection. Declaring
        /// the field creates nothing and shows nothing, and the field stays null until assigned.
        /// </summary>
        private System.Windows.Forms.TabPage TabVenue;
        private System.Windows.Forms.TabPage TabBank;
        /// <summary>
        /// A System.ComponentModel.Container keeps the components added to it and disposes each of
        /// them when it is itself disposed, so anything placed in it shares its lifetime.
        /// </summary>
        private System.ComponentModel.Container components;
        /// <summary>
        /// A GroupBox is a container. Controls added to it move with it, and while it is disabled
        /// its child controls show as disabled too.
        /// </summary>
        private System.Windows.Forms.GroupBox PhyGroupBox;
        private System.Windows.Forms.GroupBox PosGroupBox;
        private System.Windows.Forms.GroupBox ContGroupBox;
        private System.Windows.Forms.GroupBox BankingGroupBox;
        private System.Windows.Forms.GroupBox groupBox1;
        /// <summary>
        /// A Label cannot take focus itself. When UseMnemonic is on, an ampersand in its Text turns
        /// the next letter into an access key, and that key moves focus to the next control in tab
        /// order.
        /// </summary>
        private System.Windows.Forms.Label NameLabl;
        private System.Windows.Forms.Label CompNameLabl;
        private System.Windows.Forms.Label MerchantLabl;
        private System.Windows.Forms.TextBox MerchantTxt;
        private System.Windows.Forms.TextBox NameTxt;
        private System.Windows.Forms.TextBox CompNameTxt;
        /// <summary>
        /// VenueTabControl is separate from ImagesTabControl further down. A control has a single
        /// parent, so any TabPage can sit in only one of the two at a time.
        /// </summary>
        private System.Windows.Forms.TabControl VenueTabControl;

        private System.Windows.Forms.Label EmailManLabl;
        private System.Windows.Forms.Label FaxLabl;
        private System.Windows.Forms.Label WebsiteLabl;

        private System.Windows.Forms.TextBox WebsiteTextBox;
        private System.Windows.Forms.TextBox EmailTextBox;
        private System.Windows.Forms.Label TelALabl;
        private System.Windows.Forms.Label TelBLabl;
        /// <summary>
        /// The field has the same name as its type, which C# permits. Where the identifier is used,
        /// it binds to the field when an instance member fits and to the type when a static member
        /// or type use fits, so both kinds of access compile.
        /// </summary>
        private FennolioBankInfo FennolioBankInfo;

        #endregion Forms

        #region Settings

        #endregion Settings

        #region Skin

        /// <summary>
        /// Holds one SkinTypes value per form instance and starts at default(SkinTypes) until code
        /// assigns it.
        /// </summary>
        private SkinTypes mOriginalSkin;
        /// <summary>
        /// Shares its name with its type, so the same resolution applies as for FennolioBankInfo above.
        /// </summary>
        private FennolioOkCancel FennolioOkCancel;
        #endregion Skin

        #region Others

        private TabPage TabSettings;
        /// <summary>
        /// Named like its type, in the same way as FennolioBankInfo. As a Component-derived common
        /// dialog it implements IDisposable, and ShowDialog returns a DialogResult that tells an
        /// accepted choice from a cancelled one.
        /// </summary>
        private FolderBrowserDialog FolderBrowserDialog;
        private System.Windows.Forms.Label LOLabel;
        private System.Windows.Forms.Label Child1Label;
        private System.Windows.Forms.TextBox Child1TextBox;
        private System.Windows.Forms.Label Child2Label;
        private System.Windows.Forms.Label Child3Label;
        private System.Windows.Forms.TextBox Child2TextBox;
        private System.Windows.Forms.TextBox Child3TextBox;
        private System.Windows.Forms.TextBox UserCatTextBox;
        private System.Windows.Forms.Label UserCatLabel;
        private System.Windows.Forms.TabPage TabImages;
        private System.Windows.Forms.GroupBox BrochureGroupBox;
        private System.Windows.Forms.GroupBox WatermarkGroupBox;
        private System.Windows.Forms.GroupBox MapGroupBox;
        private System.Windows.Forms.GroupBox LogoGroupBox;
        private System.Windows.Forms.PictureBox LogoPictureBox;
        private System.Windows.Forms.PictureBox BrochurePictureBox;
        private System.Windows.Forms.Label RegNoLabel;
        private System.Windows.Forms.TextBox RegNoTxt;
        /// <summary>
        /// A ContextMenu shows only when it is assigned to a control's ContextMenu property or
        /// shown explicitly. The two MenuItem fields below appear in it only once added to its
        /// MenuItems collection.
        /// </summary>
        private System.Windows.Forms.ContextMenu PictureContextMenu;
        private System.Windows.Forms.MenuItem AddMenuItem;
        private System.Windows.Forms.MenuItem RemoveMenuItem;
        /// <summary>
        /// Another field that shares its name with its type. After ShowDialog returns
        /// DialogResult.OK, FileName holds the chosen path.
        /// </summary>
        private System.Windows.Forms.OpenFileDialog OpenFileDialog;
        private System.Windows.Forms.PictureBox MapPictureBox;
        private System.Windows.Forms.PictureBox WatermarkPictureBox;
        /// <summary>
        /// ImagesTabControl and the four TabPage fields after it form a second tab set. They are
        /// declared independently of VenueTabControl and its pages.
        /// </summary>
        private System.Windows.Forms.TabControl ImagesTabControl;
        private System.Windows.Forms.TabPage LogoTabPage;
        private System.Windows.Forms.TabPage MapTabPage;
        private System.Windows.Forms.TabPage BrochureTabPage;
        private System.Windows.Forms.TabPage WatermarkTabPage;
        private System.Windows.Forms.Label UserText1Label;
        private System.Windows.Forms.Label UserText2Label;
        private System.Windows.Forms.Label UserText3Label;
        private System.Windows.Forms.TextBox UserText1TextBox;
        private System.Windows.Forms.TextBox UserText2TextBox;
        private System.Windows.Forms.TextBox UserText3TextBox;
        private System.Windows.Forms.TabPage TabSettings2;
        private System.Windows.Forms.GroupBox DepositsGroupBox;
        /// <summary>
        /// TextBox.Text is always a string. A value such as "10" has to be parsed before numeric
        /// use, and an empty box gives an empty string, not zero. This applies equally to
        /// DaysTextBox, the Conf pair and the other number-like text boxes in this class.
        /// </summary>
        private System.Windows.Forms.TextBox PercTextBox;
        private System.Windows.Forms.Label DepositPercLabel;
        private System.Windows.Forms.TextBox DaysTextBox;
        private System.Windows.Forms.Label DepositDaysLabel;
        private System.Windows.Forms.CheckBox ForceDepositCheckBox;
        /// <summary>
        /// RadioButtons with AutoCheck on, which is the default, clear each other only among
        /// siblings in the same parent container. Whether this pair acts as one choice therefore
        /// depends on where the two buttons are added.
        /// </summary>
        private System.Windows.Forms.RadioButton DepositCreateRadioButton;
        private System.Windows.Forms.RadioButton DepositArrivalRadioButton;
        private System.Windows.Forms.CheckBox DepositConfirmCheckBox;
        private System.Windows.Forms.GroupBox ConfDepositsGroupBox;
        private System.Windows.Forms.TextBox ConfPercTextBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox ConfDaysTextBox;
        private System.Windows.Forms.Label label2;
        /// <summary>
        /// This pair mirrors DepositCreateRadioButton and DepositArrivalRadioButton. Because
        /// exclusivity follows the parent container, each pair keeps its own checked button only if
        /// the pairs sit in different containers.
        /// </summary>
        private System.Windows.Forms.RadioButton ConfDepositCreateRadioButton;
        private System.Windows.Forms.RadioButton ConfDepositArrivalRadioButton;
        private System.Windows.Forms.TextBox ResponsibleTextBox;
        private System.Windows.Forms.Label ResponsibleLabel;
        private System.Windows.Forms.TextBox TentativeTextBox;
        private System.Windows.Forms.Label TentativeLabel;
        private System.Windows.Forms.CheckBox chkAccLessComm;
        private System.Windows.Forms.RadioButton rdoFirstTransCap;
        /// <summary>
        /// Two separate fields of the same FennolioAddress type. Each refers to its own instance
        /// once assigned, so state held in one does not appear in the other.
        /// </summary>
        private FennolioAddress FennolioPhyAddress;
        private FennolioAddress FennolioPosAddress;
        #endregion Others
        /// <summary>
        /// From here the fields sit outside any region. #region lines only fold code in the editor
        /// and have no effect on the compiled class.
        /// </summary>
        private System.Windows.Forms.TabPage TabSystem;
        private System.Windows.Forms.GroupBox SystemGroupBox;
        /// <summary>
        /// A ComboBox reports SelectedIndex as -1 and SelectedItem as null while nothing is
        /// selected. That is the state after items are added and before any choice is made.
        /// </summary>
        private System.Windows.Forms.ComboBox InterfaceComboBox;
        private System.Windows.Forms.Label InterfaceLabel;
        private System.Windows.Forms.CheckBox BOSinCMSCheckBox;
        private System.Windows.Forms.CheckBox ProtectCheckBox;
        private System.Windows.Forms.CheckBox PromptCashupCheckBox;
        private System.Windows.Forms.TextBox CurrencyTextBox;
        private System.Windows.Forms.Label CurrencyLabel;
        private System.Windows.Forms.Label YearEndLabel;
        private System.Windows.Forms.ComboBox YearEndComboBox;
        private System.Windows.Forms.CheckBox CommsAccomCheckBox;
        private System.Windows.Forms.CheckBox AllowCancelPayCheckBox;
        private System.Windows.Forms.GroupBox ActivateGroupBox;
        /// <summary>
        /// A Button does nothing when clicked until a handler is attached to its Click event. The
        /// same holds for every Button field in this class.
        /// </summary>
        private System.Windows.Forms.Button EnableButton;
        private System.Windows.Forms.CheckBox TransReverseAnyCheckBox;
        private System.Windows.Forms.CheckBox TransEditAnyCheckBox;
        private System.Windows.Forms.CheckBox AllowInviceCancelcheckBox;
        private System.Windows.Forms.TextBox TaxRegNoTxt;
        private System.Windows.Forms.Label TaxRegNoLabel;
        private System.Windows.Forms.TextBox WorkTelTextBox;
        private System.Windows.Forms.TextBox WorkFaxTextBox;
        private System.Windows.Forms.TextBox CelTextBox;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TextBox ContactText2TextBox;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.TextBox ContactText1TextBox;
        private System.Windows.Forms.TabPage TabInvoices;
        private System.Windows.Forms.Label label8;
        /// <summary>
        /// A RichTextBox exposes its content twice: Text holds the plain characters, and Rtf holds
        /// the same content with formatting as RTF markup. Reading one loses what only the other
        /// carries.
        /// </summary>
        private System.Windows.Forms.RichTextBox ProFormaRichTextBox;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.RichTextBox InvoiceRichTextBox;
        private System.Windows.Forms.RichTextBox CancellationPolicyRichTextBox;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.RichTextBox QuotationRichTextBox;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.RichTextBox DepositRichTextBox;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label label14;
        /// <summary>
        /// Each document kind here is declared as a TextBox plus a RichTextBox: quotation, deposit,
        /// pro forma and invoice, with the waitlist pair declared further down.
        /// </summary>
        private System.Windows.Forms.TextBox QuotationTextBox;
        private System.Windows.Forms.TextBox DepositTextBox;
        private System.Windows.Forms.TextBox ProFormaTextBox;
        private System.Windows.Forms.TextBox InvoiceTextBox;
        /// <summary>
        /// These flags repeat per document kind. Banking and Cancel each have Invoice, Quotation,
        /// Deposit and ProForma variants here, Package has Invoice, ProForma, Deposit and Quote
        /// variants below, and all three have a Waitlist variant among the waitlist fields.
        /// </summary>
        private System.Windows.Forms.CheckBox BankingInvoiceCheckBox;
        private System.Windows.Forms.CheckBox BankingQuotationCheckBox;
        private System.Windows.Forms.CheckBox BankingDepositCheckBox;
        private System.Windows.Forms.CheckBox BankingProFormaCheckBox;
        private System.Windows.Forms.CheckBox CancelQuotationCheckBox;
        private System.Windows.Forms.CheckBox CancelDepositCheckBox;
        private System.Windows.Forms.CheckBox CancelProFormaCheckBox;
        private System.Windows.Forms.CheckBox CancelInvoiceCheckBox;
        private System.Windows.Forms.CheckBox CheckOutWithoutInvoiceCheckBox;
        private System.Windows.Forms.CheckBox SMSCheckBox;
        private System.Windows.Forms.TextBox AllocDaysTextBox;
        private System.Windows.Forms.Label AllocDaysLabel;
        /// <summary>
        /// DateTimePicker.Value is always a full DateTime and never null. Assigning a value outside
        /// MinDate to MaxDate throws ArgumentOutOfRangeException. When ShowCheckBox is on, the
        /// Checked property, not Value, tells whether a date was chosen.
        /// </summary>
        private System.Windows.Forms.DateTimePicker DepartureDateTimePicker;
        private System.Windows.Forms.DateTimePicker ArrivalDateTimePicker;
        private System.Windows.Forms.Label DepartLabel;
        private System.Windows.Forms.Label ArriveLabel;
        private System.Windows.Forms.CheckBox ForceRateAskCheckBox;
        private System.Windows.Forms.CheckBox ResetColorCheckBox;
        private System.Windows.Forms.Label LatLabel;
        private System.Windows.Forms.Label LongLabel;
        /// <summary>
        /// Coordinates are held as text, so parsing depends on culture. Under a culture whose
        /// decimal separator is a comma, double.Parse("-33.9") reads the dot as a group separator
        /// and returns -339 instead of -33.9.
        /// </summary>
        private System.Windows.Forms.TextBox LatTextBox;
        private System.Windows.Forms.TextBox LongTextBox;


        /// <summary>
        /// TabEnforcedFields is followed by CheckBox fields for guest and reservation values,
        /// declared together with groupBoxGuest and groupBoxReservation.
        /// </summary>
        private System.Windows.Forms.TabPage TabEnforcedFields;
        private System.Windows.Forms.CheckBox checkBoxCarReg1;
        private System.Windows.Forms.CheckBox checkBoxNationality;
        private System.Windows.Forms.CheckBox checkBoxReason;
        private System.Windows.Forms.CheckBox checkBoxVouchNum;
        private System.Windows.Forms.CheckBox checkBoxBussSource;
        private System.Windows.Forms.CheckBox checkBoxContactText2;
        private System.Windows.Forms.CheckBox checkBoxContactText1;
        private System.Windows.Forms.CheckBox checkBoxFax;
        private System.Windows.Forms.CheckBox checkBoxMobile;
        private System.Windows.Forms.CheckBox checkBoxTelNo;
        /// <summary>
        /// CheckBox.Checked is a plain bool. CheckState can reach Indeterminate only when
        /// ThreeState is true, and Checked reads true in that state.
        /// </summary>
        private System.Windows.Forms.CheckBox checkBoxEmail;
        private System.Windows.Forms.CheckBox checkBoxLname;
        private System.Windows.Forms.CheckBox checkBoxFname;
        private System.Windows.Forms.GroupBox groupBoxGuest;
        private System.Windows.Forms.GroupBox groupBoxReservation;
        private System.Windows.Forms.CheckBox checkBoxReservationText4;
        private System.Windows.Forms.CheckBox checkBoxReservationText3;
        private System.Windows.Forms.CheckBox checkBoxReservationText2;
        private System.Windows.Forms.CheckBox checkBoxReservationText1;

        private System.Windows.Forms.TextBox textBoxeResHotelCode;
        private System.Windows.Forms.TextBox textBoxIn1HotelCode;
        private System.Windows.Forms.Label labeleResHotelCode;
        private System.Windows.Forms.Label labelIn1HotelCode;
        private System.Windows.Forms.Label labelUserName;
        private System.Windows.Forms.Label labelPassword;
        private System.Windows.Forms.TextBox textBoxUserName;
        private System.Windows.Forms.Label labelIPAddress;
        private System.Windows.Forms.TextBox textBoxPassword;
        private System.Windows.Forms.TextBox textBoxIPAddress;
        private System.Windows.Forms.TextBox textBoxPort;
        private System.Windows.Forms.Label labelPort;
        private System.Windows.Forms.TextBox textBoxIn1Username;
        private System.Windows.Forms.Label labelIn1Username;
        private System.Windows.Forms.TextBox textBoxIn1Password;
        private System.Windows.Forms.Label labelIn1Password;
        private System.Windows.Forms.TextBox AccountNoTextBox;
        private System.Windows.Forms.Label AccountNoLabel;
        private System.Windows.Forms.GroupBox groupBoxDepositSettings;

        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.ComboBox PastelCategoryComboBox;
        private System.Windows.Forms.Button BrowseDirButton;
        private System.Windows.Forms.Label PastelLabel;

        private System.Windows.Forms.TextBox ExportTextBox;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label labelGDCCharacter;
        private System.Windows.Forms.Label labelLongStayCodeNumber;
        private System.Windows.Forms.Label labelPrimaryTaxCodeNumber;
        private System.Windows.Forms.ComboBox comboBoxGDCCharacter;
        private System.Windows.Forms.ComboBox comboBoxLongStayTaxCode;
        private System.Windows.Forms.ComboBox comboBoxPrimaryTaxCode;
        private System.Windows.Forms.CheckBox CheckOutWithoutPaymentCheckBox;
        private System.Windows.Forms.Label CMSArriveLabel;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.DateTimePicker CMSArriveDateTimePicker;
        private System.Windows.Forms.DateTimePicker CMSDepartDateTimePicker;
        private System.Windows.Forms.CheckBox checkBoxCMSStartMonday;
        private System.Windows.Forms.CheckBox checkBoxForceTaxSelection;

        private System.Windows.Forms.GroupBox groupBoxAutomateTransactions;
        /// <summary>
        /// These three radio buttons sit by name under groupBoxAutomateTransactions. Only one of
        /// them stays checked if all three are added to that group box as siblings.
        /// </summary>
        private System.Windows.Forms.RadioButton radioButtonAutomateTransactionsAlways;
        private System.Windows.Forms.RadioButton radioButtonAutomateTransactionsNever;
        private System.Windows.Forms.RadioButton radioButtonAutomateTransactionsAtDayEnd;
        private System.Windows.Forms.GroupBox groupBoxActivateSMS;
        private System.Windows.Forms.CheckBox checkBoxGenerateAllDays;
        private System.Windows.Forms.CheckBox checkBoxDepositAccomOnly;
        private System.Windows.Forms.CheckBox checkBoxConfDepositAccomConfOnly;
        private System.Windows.Forms.CheckBox checkBoxShowCustomHeader;
        private System.Windows.Forms.CheckBox checkBoxShowSubtotals;
        private System.Windows.Forms.CheckBox checkBoxGenAccommFromRates;

        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.TextBox ContactDatabaseNameTextBox;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.Label TitleLabel;
        private System.Windows.Forms.ComboBox TitleComboBox;
        private System.Windows.Forms.ComboBox ComboBox_Country;
        private System.Windows.Forms.Label NationalityLabel;
        private System.Windows.Forms.CheckBox ProtectInvoicesCheckBox;

        private System.Windows.Forms.GroupBox groupBoxAccountingProtectedValues;
        private System.Windows.Forms.Button buttonEditDayEnd;
        private System.Windows.Forms.CheckBox checkBoxForceCashUp;

        private System.Windows.Forms.GroupBox groupBoxPDFSettings;
        private System.Windows.Forms.CheckBox CheckBoxShowSummary;
        private System.Windows.Forms.TextBox textBoxLevyHeading;
        private System.Windows.Forms.Label labelLevyHeading;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.TextBox SurveyEmailTextBox;
        private System.Windows.Forms.CheckBox checkBoxEnforceOnCheckIn;
        private System.Windows.Forms.CheckBox checkBoxProvinceState;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.TextBox BirthdayMessageBox;
        private System.Windows.Forms.TextBox BirthdayEmailSubjectBox;
        private System.Windows.Forms.TextBox AnniversaryMessageBox;
        private System.Windows.Forms.TextBox AnniversaryEmailSubjectBox;
        private System.Windows.Forms.CheckBox checkBoxSmallForms;
        private System.Windows.Forms.Label label25;
        private System.Windows.Forms.Label label24;

        private System.Windows.Forms.GroupBox BirthdayMessagegroupBox;
        private System.Windows.Forms.GroupBox AnniversaryMessagegroupBox;
        private System.Windows.Forms.CheckBox ConvertCustDocPDF;

        private System.Windows.Forms.GroupBox SurveygroupBox;
        private System.Windows.Forms.GroupBox eGuestSurvgroupBox;
        private System.Windows.Forms.Label EstIDlabel;
        private System.Windows.Forms.Label PWDlabel;
        private System.Windows.Forms.Label UIDlabel;
        private System.Windows.Forms.TextBox eGuestEstIDtextBox;
        private System.Windows.Forms.TextBox eGuestPasswordtextBox;
        private System.Windows.Forms.TextBox eGuestUserIDtextBox;
        private System.Windows.Forms.CheckBox ManageByInvoiceControlCheckBox;
        private System.Windows.Forms.ComboBox comboBoxBadDebtTaxCode;
        private System.Windows.Forms.Label label34;
        private System.Windows.Forms.ComboBox comboBoxSTDAccomTaxCode;
        private System.Windows.Forms.Label label33;
        private System.Windows.Forms.ComboBox comboBoxZeroRatedTaxCode;
        private System.Windows.Forms.Label label32;
        private System.Windows.Forms.ComboBox AccountingSystemComboBox;
        private System.Windows.Forms.Label AccountingSystemLabel;
        private System.Windows.Forms.GroupBox TaxGroupBox;
        private System.Windows.Forms.TextBox PastelCompanyIDTextBox;
        private System.Windows.Forms.Label CompanyIDLabel;
        private System.Windows.Forms.ComboBox comboBoxVenueType;
        private System.Windows.Forms.Label labelVenueType;
        private System.Windows.Forms.CheckBox ExcludeSuppliersGRVsCheckBox;



        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.Label label27;
        private System.Windows.Forms.Label label28;
        private System.Windows.Forms.TextBox RevinatePasswordTextBox;
        private System.Windows.Forms.TextBox RevinateUsernameTextBox;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.Label label26;
        private System.Windows.Forms.Label label29;
        private System.Windows.Forms.TextBox EverlyticAPIKeyTextBox;
        private System.Windows.Forms.TextBox EverlyticUserNameTextBox;
        private System.Windows.Forms.TextBox PayNowIDTextBox;
        private System.Windows.Forms.Label PayNowIDLabel;
        private System.Windows.Forms.Label label31;
        private System.Windows.Forms.Label label30;
        private System.Windows.Forms.TextBox textBoxSagePassword;
        private System.Windows.Forms.TextBox textBoxSageUserName;
        private System.Windows.Forms.CheckBox checkBoxExcludePayments;
        private System.Windows.Forms.CheckBox CheckBoxPermitInHouseCheckedOutOnly;
        private System.Windows.Forms.Button buttonAccValues;
        private System.Windows.Forms.CheckBox checkBoxAutomateConfAccom;

        #region Gues Registration Form Setup Variables
        /// <summary>
        /// The guest registration setup page pairs one DataGridView with a tick-all button and an
        /// untick-all button.
        /// </summary>
        private System.Windows.Forms.TabPage tabGuestRegistrationSetup;
        /// <summary>
        /// A DataGridView shows rows from DataSource when it is bound, or from its own Rows
        /// collection otherwise. The two ways are exclusive: adding rows directly to a bound grid
        /// throws InvalidOperationException.
        /// </summary>
        private System.Windows.Forms.DataGridView guestRegFormDataGridView;
        private System.Windows.Forms.GroupBox GuestRegFormGroupBox;
        private System.Windows.Forms.Button tickAllGuestRegistrationFormButton;
        private System.Windows.Forms.Button unTickAllGuestRegistrationFormButton;
        #endregion

        private System.Windows.Forms.RichTextBox IndemnityRichTextBox;
        private System.Windows.Forms.Label IndemnityLabel;
        private System.Windows.Forms.CheckBox checkBoxActivateForeignCurrency;
        private System.Windows.Forms.CheckBox checkBoxFixComms;
        private System.Windows.Forms.RichTextBox GOARichTextBox;
        private System.Windows.Forms.Label GOAlabel;
        private System.Windows.Forms.TextBox GOSMsgCellNo;
        private System.Windows.Forms.Label label35;
        private System.Windows.Forms.TextBox textBoxCRSWebServer;
        private System.Windows.Forms.Button buttonChange;
        private System.Windows.Forms.Button buttonWebServerChange;
        private System.Windows.Forms.ComboBox CRSTimerSpeedComboBox;
        private System.Windows.Forms.Label label36;
        private System.Windows.Forms.Label labelCRSAddress;

        private System.Windows.Forms.CheckBox PackageInvoiceCheckBox;
        private System.Windows.Forms.CheckBox PackageProFormaCheckBox;
        private System.Windows.Forms.CheckBox PackageDepositCheckBox;
        private System.Windows.Forms.CheckBox PackageQuoteCheckBox;

        private System.Windows.Forms.Button buttonSyncDatabases;
        private System.Windows.Forms.RichTextBox richTextBoxCancelConfPolicy;
        private System.Windows.Forms.Label label37;
        private System.Windows.Forms.TabPage tabPageRemote;
        /// <summary>
        /// DataGridReplication is a DataGrid, the older grid class, while DataGridViewReportServers
        /// below is a DataGridView. The two have different APIs: DataGrid binds through DataSource
        /// plus DataMember and styles columns through TableStyles, while DataGridView uses its
        /// Columns collection.
        /// </summary>
        private System.Windows.Forms.DataGrid DataGridReplication;
        private System.Windows.Forms.Label labelReplicationType;
        private System.Windows.Forms.Label labelReplication;
        private System.Windows.Forms.Label labelReportServers;
        private System.Windows.Forms.DataGridView DataGridViewReportServers;
        private System.Windows.Forms.GroupBox groupBoxCMSCalenderView;
        /// <summary>
        /// Three calendar view choices. They exclude each other only as siblings in one container,
        /// as with the other radio button sets.
        /// </summary>
        private System.Windows.Forms.RadioButton radioButtonCMSMonthView;
        private System.Windows.Forms.RadioButton radioButtonCMSWeekView;
        private System.Windows.Forms.RadioButton radioButtonCMSDayView;
        /// <summary>
        /// Five document groups, invoice, proforma, waitlist, quotation and deposit, each declare a
        /// format ComboBox and a Word template ComboBox. Each pair has two labels, and the waitlist
        /// group adds its own text, rich text and flag fields.
        /// </summary>
        private System.Windows.Forms.GroupBox groupBoxInvoice;
        private System.Windows.Forms.Label label40;
        private System.Windows.Forms.ComboBox comboBoxInvoiceFormat;
        private System.Windows.Forms.Label label41;
        private System.Windows.Forms.ComboBox WordInvoiceTemplateComboBox;
        private System.Windows.Forms.GroupBox groupBoxProforma;
        private System.Windows.Forms.Label label38;
        private System.Windows.Forms.ComboBox comboBoxProformaFormat;
        private System.Windows.Forms.Label label39;
        private System.Windows.Forms.ComboBox WordProformaTemplateComboBox;
        private System.Windows.Forms.GroupBox groupBoxWaitlist;
        private System.Windows.Forms.CheckBox CancelWaitlistCheckBox;
        private System.Windows.Forms.CheckBox PackageWaitlistCheckBox;
        private System.Windows.Forms.CheckBox BankingWaitlistCheckBox;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.RichTextBox WaitlistRichTextBox;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.TextBox WaitlistTextBox;
        private System.Windows.Forms.ComboBox comboBoxWaitlistFormat;
        private System.Windows.Forms.ComboBox WordWaitlistTemplateComboBox;
        private System.Windows.Forms.Label label46;
        private System.Windows.Forms.Label label47;
        private System.Windows.Forms.GroupBox groupBoxQuotation;
        private System.Windows.Forms.Label label44;
        private System.Windows.Forms.ComboBox comboBoxQuotationFormat;
        private System.Windows.Forms.Label label45;
        private System.Windows.Forms.ComboBox WordQuotationTemplateComboBox;
        private System.Windows.Forms.GroupBox groupBoxDeposit;
        private System.Windows.Forms.Label label42;
        private System.Windows.Forms.ComboBox comboBoxDepositFormat;
        private System.Windows.Forms.Label label43;
        private System.Windows.Forms.ComboBox WordDepositTemplateComboBox;
        private System.Windows.Forms.TextBox ServerNoTextBox;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.CheckBox checkBoxSingleGroupContact;
        private System.Windows.Forms.Label ForceDayEndDaysLabel;
        /// <summary>
        /// With an editable DropDownStyle, Text follows what the user types. SelectedIndex can then
        /// stay -1 while Text holds a value that is not in the list.
        /// </summary>
        private System.Windows.Forms.ComboBox ForceDayEndDaysCombo;
        private System.Windows.Forms.CheckBox PermitActiveOutDayEndCheckBox;
        private System.Windows.Forms.TabPage tabPageAutoCancel;
        /// <summary>
        /// The lower-case field name differs from its type name AutoCancelReservationsSetup, so the
        /// name-resolution case noted for FennolioBankInfo does not arise here.
        /// </summary>
        private AutoCancelReservationsSetup autoCancelReservationsSetup;




        /// <summary>
        /// These time pickers still carry a date part in Value. Comparing two of them compares full
        /// DateTime values unless only TimeOfDay is used.
        /// </summary>
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.Label label51;
        private System.Windows.Forms.Label label50;
        private System.Windows.Forms.DateTimePicker DinnerEndDateTimePicker;
        private System.Windows.Forms.Label label48;
        private System.Windows.Forms.Label label49;
        private System.Windows.Forms.DateTimePicker BreakfastEndDateTimePicker;
        private System.Windows.Forms.DateTimePicker LunchEndDateTimePicker;
        private System.Windows.Forms.DateTimePicker DinnerStartDateTimePicker;

        /// <summary>
        /// The three posting choices follow the same sibling rule for exclusivity as the other
        /// radio buttons.
        /// </summary>
        private System.Windows.Forms.GroupBox groupBoxPostingOptions;
        private System.Windows.Forms.RadioButton radioButtonTotals;
        private System.Windows.Forms.RadioButton radioButtonNewAcc;
        private System.Windows.Forms.RadioButton radioButtonSingleGuestAcc;
        private System.Windows.Forms.TextBox PayGateTokenTextBox;
        private System.Windows.Forms.Label labelPayGateToken;
        private System.Windows.Forms.CheckBox checkBoxShowRatePDF;
        private System.Windows.Forms.CheckBox checkBoxNoShowCancel;

        private System.Windows.Forms.TextBox PayGatePasswordTextBox;
        private System.Windows.Forms.Label labelPayGatePassword;
        private System.Windows.Forms.GroupBox groupBoxPayGate;
        private System.Windows.Forms.CheckBox checkBoxAutomateConfVenue;

        /// <summary>
        /// The Zapper fields keep keys, identifiers, host and port all as plain TextBox text.
        /// Currency is the exception and comes from a ComboBox.
        /// </summary>
        private System.Windows.Forms.GroupBox groupBoxZapper;
        private System.Windows.Forms.Label labelZapperPosKey;
        private System.Windows.Forms.TextBox textBoxZapperPosKey;
        private System.Windows.Forms.Label labelZapperPosToken;
        private System.Windows.Forms.TextBox textBoxZapperPosToken;
        private System.Windows.Forms.Label labelZapperSiteID;
        private System.Windows.Forms.TextBox textBoxZapperSiteID;
        private System.Windows.Forms.Label labelZapperMerchantID;
        private System.Windows.Forms.TextBox textBoxZapperMerchantID;
        private System.Windows.Forms.Label labelZapperCurrency;
        private System.Windows.Forms.ComboBox comboBoxZapperCurrencY;
        private System.Windows.Forms.Label labelZapperPort;
        private System.Windows.Forms.TextBox textBoxZapperPort;
        private System.Windows.Forms.Label labelZapperIPAddress;
        private System.Windows.Forms.TextBox textBoxZapperIP;
        /// <summary>
        /// From here on, declarations use short names such as GroupBox and CheckBox through the
        /// using directives inside the namespace. They name the same System.Windows.Forms types as
        /// the fully qualified declarations above.
        /// </summary>
        private GroupBox groupBoxCRSSettings;
        private CheckBox AutoMoveTempStorage;
        /// <summary>
        /// A DataGridViewTextBoxColumn shows only after it is added to a grid's Columns collection,
        /// and one column instance can belong to only one grid.
        /// </summary>
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        #endregion Global Declarations

        // Lists and DataViews
        private System.Collections.Generic.List<BelraBex.Structs.ComboStruct> mZapperCurrencies;
        /// <summary>
        /// A DataView holds no rows of its own. It filters and sorts the rows of a DataTable, so
        /// edits made through it land in that table.
        /// </summary>
        private System.Data.DataView mReplicationDataView;


        // Images
        private System.Drawing.Bitmap mLogoImage;
        /// <summary>
        /// Bitmap wraps GDI+ resources and implements IDisposable. Assigning a new Bitmap to this
        /// field or to the other image fields does not dispose the previous one, so its resources
        /// are released only if it is disposed elsewhere or finalized.
        /// </summary>
        private System.Drawing.Bitmap mMapImage;
        private System.Drawing.Bitmap mBrochureImage;
        private System.Drawing.Bitmap mWatermarkImage;
        private imageType mImageType;
        /// <summary>
        /// A PictureBox reference kept apart from LogoPictureBox, MapPictureBox, BrochurePictureBox
        /// and WatermarkPictureBox. It starts as null and can point to any PictureBox once
        /// assigned.
        /// </summary>
        private System.Windows.Forms.PictureBox mPictureBox;
        private bool mIgnore;

        #region Events

        /// <summary>
        /// Being static, the event belongs to the SuhVenueForm type rather than to one window. A
        /// handler added here stays referenced by the type until it is removed. Raising the event
        /// with no handlers means invoking a null delegate, so a raise has to check for null first.
        /// </summary>
        public static event SuhCalndrRefreshFunc callerRefreshFunc = null;

        #endregion

        #region TabPos

        /// <summary>
        /// The POS tab groups settings for waiter payment allocation, review checks, remote
        /// reservation posting, protected POS options, devices named with ESD, currencies and
        /// gratuity handling.
        /// </summary>
        private TabPage TabPosSettings;
        private GroupBox PosSettingsGroupBox;
        private CheckBox checkBoxAllocatePayToWaiter;
        private GroupBox BDCSurvGroupBox;
        private ComboBox comboBoxBDCReviewuser;
        private Label labelBDCReviewEmployee;
        private Button buttonCheckBDCReviews;
        private GroupBox PosRemoteResGroupBox;
        private CheckBox POSRemoteResPostCasualSalesCbx;
        private TextBox POSRemoteResIPAddrTextBox;
        private Label labelPOSIP;
        private Button ProtectedPosBtn;
        private GroupBox ProtectedPosGroupBox;
        private CheckBox BlockPosCheckBox;
        private CheckBox PrintNotePadCheckBox;
        private CheckBox ActiveOutInPOSCheckBox;
        private GroupBox groupBox7;
        private Label labelESDPort;
        private TextBox textBoxESDPort;
        private Label labelESDIP;
        private TextBox textBoxESDIP;
        private Label labelESDPosVendor;
        private TextBox textBoxESDPosVendor;
        private Label labelESDPosSerialNumber;
        private TextBox textBoxESDPosSerialNumber;
        private Label FiscalLabel;
        private ComboBox FiscalComboBox;
        private Button buttonCheckESDStatus;
        private Label labelESDStartDate;
        private DateTimePicker ESDStartDatePicker;
        private ComboBox AltCurrencyCodesCombo;
        private ComboBox LocalCurrencyCodesCombo;
        private TextBox AcctgCompanyNametextBox;
        private Label labelAcctgCompanyName;
        private TextBox POSRemoteResIPPortTextBox;
        private Label labelPOSPort;
        private GroupBox manageGratuityBox;
        /// <summary>
        /// Two gratuity choices declared in manageGratuityBox. They exclude each other only when
        /// both are its children.
        /// </summary>
        private RadioButton posGratuityRadio;
        private RadioButton resGratuityRadio;
        private GroupBox NightsBridgeGroupBox;
        private TextBox NightsBridgeBBIDTxb;
        private Label NightsBridgeBBIDLbl;
        private CheckBox CRSCheckBox;
        private Label labelESDDevice;
        private ComboBox comboBoxESDDevice;
        private GroupBox groupBoxActiveCampaign;
        private Label label21;
        private Label labelActiveCampaignAccName;

        private TextBox textBoxActCampAPIKey;
        private TextBox textBoxActiveCampAccName;
        #endregion TabPos
    }
}
