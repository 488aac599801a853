using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;

namespace WelroVex
{
    public partial class SuhVenueForm : JalvaVel.FormTemplate
    {
        #region  Windows Form Designer generated code 

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhVenueForm));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.TabVenue = new System.Windows.Forms.TabPage();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.label51 = new System.Windows.Forms.Label();
            this.label50 = new System.Windows.Forms.Label();
            this.DinnerEndDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.label48 = new System.Windows.Forms.Label();
            this.label49 = new System.Windows.Forms.Label();
            this.BreakfastEndDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.LunchEndDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.DinnerStartDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.comboBoxVenueType = new System.Windows.Forms.ComboBox();
            this.labelVenueType = new System.Windows.Forms.Label();
            this.PosGroupBox = new System.Windows.Forms.GroupBox();
            this.FennolioPosAddress = new FennolioAddress();
            this.LatLabel = new System.Windows.Forms.Label();
            this.LongLabel = new System.Windows.Forms.Label();
            this.LatTextBox = new System.Windows.Forms.TextBox();
            this.LongTextBox = new System.Windows.Forms.TextBox();
            this.LOLabel = new System.Windows.Forms.Label();
            this.ContGroupBox = new System.Windows.Forms.GroupBox();
            this.WorkTelTextBox = new System.Windows.Forms.TextBox();
            this.WorkFaxTextBox = new System.Windows.Forms.TextBox();
            this.CelTextBox = new System.Windows.Forms.TextBox();
            this.EmailTextBox = new System.Windows.Forms.TextBox();
            this.TelBLabl = new System.Windows.Forms.Label();
            this.TelALabl = new System.Windows.Forms.Label();
            this.WebsiteLabl = new System.Windows.Forms.Label();
            this.WebsiteTextBox = new System.Windows.Forms.TextBox();
            this.EmailManLabl = new System.Windows.Forms.Label();
            this.FaxLabl = new System.Windows.Forms.Label();
            this.PhyGroupBox = new System.Windows.Forms.GroupBox();
            this.FennolioPhyAddress = new FennolioAddress();
            this.NameTxt = new System.Windows.Forms.TextBox();
            this.NameLabl = new System.Windows.Forms.Label();
            this.TabBank = new System.Windows.Forms.TabPage();
            this.groupBox7 = new System.Windows.Forms.GroupBox();
            this.labelESDDevice = new System.Windows.Forms.Label();
            this.comboBoxESDDevice = new System.Windows.Forms.ComboBox();
            this.labelESDStartDate = new System.Windows.Forms.Label();
            this.ESDStartDatePicker = new System.Windows.Forms.DateTimePicker();
            this.buttonCheckESDStatus = new System.Windows.Forms.Button();
            this.FiscalLabel = new System.Windows.Forms.Label();
            this.FiscalComboBox = new System.Windows.Forms.ComboBox();
            this.labelESDPort = new System.Windows.Forms.Label();
            this.textBoxESDPort = new System.Windows.Forms.TextBox();
            this.labelESDIP = new System.Windows.Forms.Label();
            this.textBoxESDIP = new System.Windows.Forms.TextBox();
            this.labelESDPosVendor = new System.Windows.Forms.Label();
            this.textBoxESDPosVendor = new System.Windows.Forms.TextBox();
            this.labelESDPosSerialNumber = new System.Windows.Forms.Label();
            this.textBoxESDPosSerialNumber = new System.Windows.Forms.TextBox();
            this.groupBoxZapper = new System.Windows.Forms.GroupBox();
            this.labelZapperPort = new System.Windows.Forms.Label();
            this.textBoxZapperPort = new System.Windows.Forms.TextBox();
            this.labelZapperIPAddress = new System.Windows.Forms.Label();
            this.textBoxZapperIP = new System.Windows.Forms.TextBox();
            this.labelZapperCurrency = new System.Windows.Forms.Label();
            this.comboBoxZapperCurrencY = new System.Windows.Forms.ComboBox();
            this.labelZapperPosKey = new System.Windows.Forms.Label();
            this.textBoxZapperPosKey = new System.Windows.Forms.TextBox();
            this.labelZapperPosToken = new System.Windows.Forms.Label();
            this.textBoxZapperPosToken = new System.Windows.Forms.TextBox();
            this.labelZapperSiteID = new System.Windows.Forms.Label();
            this.textBoxZapperSiteID = new System.Windows.Forms.TextBox();
            this.labelZapperMerchantID = new System.Windows.Forms.Label();
            this.textBoxZapperMerchantID = new System.Windows.Forms.TextBox();
            this.BankingGroupBox = new System.Windows.Forms.GroupBox();
            this.FennolioBankInfo = new FennolioBankInfo();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.CompNameLabl = new System.Windows.Forms.Label();
            this.AccountNoTextBox = new System.Windows.Forms.TextBox();
            this.AccountNoLabel = new System.Windows.Forms.Label();
            this.TaxRegNoLabel = new System.Windows.Forms.Label();
            this.TaxRegNoTxt = new System.Windows.Forms.TextBox();
            this.RegNoTxt = new System.Windows.Forms.TextBox();
            this.RegNoLabel = new System.Windows.Forms.Label();
            this.CompNameTxt = new System.Windows.Forms.TextBox();
            this.MerchantTxt = new System.Windows.Forms.TextBox();
            this.MerchantLabl = new System.Windows.Forms.Label();
            this.VenueTabControl = new System.Windows.Forms.TabControl();
            this.TabInvoices = new System.Windows.Forms.TabPage();
            this.groupBoxWaitlist = new System.Windows.Forms.GroupBox();
            this.CancelWaitlistCheckBox = new System.Windows.Forms.CheckBox();
            this.PackageWaitlistCheckBox = new System.Windows.Forms.CheckBox();
            this.BankingWaitlistCheckBox = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.WaitlistRichTextBox = new System.Windows.Forms.RichTextBox();
            this.label17 = new System.Windows.Forms.Label();
            this.WaitlistTextBox = new System.Windows.Forms.TextBox();
            this.comboBoxWaitlistFormat = new System.Windows.Forms.ComboBox();
            this.WordWaitlistTemplateComboBox = new System.Windows.Forms.ComboBox();
            this.label46 = new System.Windows.Forms.Label();
            this.label47 = new System.Windows.Forms.Label();
            this.groupBoxQuotation = new System.Windows.Forms.GroupBox();
            this.label44 = new System.Windows.Forms.Label();
            this.comboBoxQuotationFormat = new System.Windows.Forms.ComboBox();
            this.label45 = new System.Windows.Forms.Label();
            this.WordQuotationTemplateComboBox = new System.Windows.Forms.ComboBox();
            this.CancelQuotationCheckBox = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this.PackageQuoteCheckBox = new System.Windows.Forms.CheckBox();
            this.BankingQuotationCheckBox = new System.Windows.Forms.CheckBox();
            this.QuotationRichTextBox = new System.Windows.Forms.RichTextBox();
            this.label16 = new System.Windows.Forms.Label();
            this.QuotationTextBox = new System.Windows.Forms.TextBox();
            this.groupBoxDeposit = new System.Windows.Forms.GroupBox();
            this.label42 = new System.Windows.Forms.Label();
            this.comboBoxDepositFormat = new System.Windows.Forms.ComboBox();
            this.label43 = new System.Windows.Forms.Label();
            this.WordDepositTemplateComboBox = new System.Windows.Forms.ComboBox();
            this.CancelDepositCheckBox = new System.Windows.Forms.CheckBox();
            this.PackageDepositCheckBox = new System.Windows.Forms.CheckBox();
            this.BankingDepositCheckBox = new System.Windows.Forms.CheckBox();
            this.label5 = new System.Windows.Forms.Label();
            this.DepositRichTextBox = new System.Windows.Forms.RichTextBox();
            this.label18 = new System.Windows.Forms.Label();
            this.DepositTextBox = new System.Windows.Forms.TextBox();
            this.groupBoxProforma = new System.Windows.Forms.GroupBox();
            this.label38 = new System.Windows.Forms.Label();
            this.comboBoxProformaFormat = new System.Windows.Forms.ComboBox();
            this.label39 = new System.Windows.Forms.Label();
            this.WordProformaTemplateComboBox = new System.Windows.Forms.ComboBox();
            this.ProFormaRichTextBox = new System.Windows.Forms.RichTextBox();
            this.PackageProFormaCheckBox = new System.Windows.Forms.CheckBox();
            this.CancelProFormaCheckBox = new System.Windows.Forms.CheckBox();
            this.BankingProFormaCheckBox = new System.Windows.Forms.CheckBox();
            this.label8 = new System.Windows.Forms.Label();
            this.ProFormaTextBox = new System.Windows.Forms.TextBox();
            this.label15 = new System.Windows.Forms.Label();
            this.groupBoxInvoice = new System.Windows.Forms.GroupBox();
            this.label40 = new System.Windows.Forms.Label();
            this.comboBoxInvoiceFormat = new System.Windows.Forms.ComboBox();
            this.label41 = new System.Windows.Forms.Label();
            this.WordInvoiceTemplateComboBox = new System.Windows.Forms.ComboBox();
            this.CancelInvoiceCheckBox = new System.Windows.Forms.CheckBox();
            this.PackageInvoiceCheckBox = new System.Windows.Forms.CheckBox();
            this.BankingInvoiceCheckBox = new System.Windows.Forms.CheckBox();
            this.label7 = new System.Windows.Forms.Label();
            this.InvoiceRichTextBox = new System.Windows.Forms.RichTextBox();
            this.InvoiceTextBox = new System.Windows.Forms.TextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.richTextBoxCancelConfPolicy = new System.Windows.Forms.RichTextBox();
            this.label37 = new System.Windows.Forms.Label();
            this.textBoxLevyHeading = new System.Windows.Forms.TextBox();
            this.labelLevyHeading = new System.Windows.Forms.Label();
            this.CancellationPolicyRichTextBox = new System.Windows.Forms.RichTextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.groupBoxPDFSettings = new System.Windows.Forms.GroupBox();
            this.checkBoxShowRatePDF = new System.Windows.Forms.CheckBox();
            this.CheckBoxShowSummary = new System.Windows.Forms.CheckBox();
            this.checkBoxShowSubtotals = new System.Windows.Forms.CheckBox();
            this.checkBoxShowCustomHeader = new System.Windows.Forms.CheckBox();
            this.ConvertCustDocPDF = new System.Windows.Forms.CheckBox();
            this.TabImages = new System.Windows.Forms.TabPage();
            this.ImagesTabControl = new System.Windows.Forms.TabControl();
            this.LogoTabPage = new System.Windows.Forms.TabPage();
            this.LogoGroupBox = new System.Windows.Forms.GroupBox();
            this.LogoPictureBox = new System.Windows.Forms.PictureBox();
            this.PictureContextMenu = new System.Windows.Forms.ContextMenu();
            this.AddMenuItem = new System.Windows.Forms.MenuItem();
            this.RemoveMenuItem = new System.Windows.Forms.MenuItem();
            this.MapTabPage = new System.Windows.Forms.TabPage();
            this.MapGroupBox = new System.Windows.Forms.GroupBox();
            this.MapPictureBox = new System.Windows.Forms.PictureBox();
            this.BrochureTabPage = new System.Windows.Forms.TabPage();
            this.BrochureGroupBox = new System.Windows.Forms.GroupBox();
            this.BrochurePictureBox = new System.Windows.Forms.PictureBox();
            this.WatermarkTabPage = new System.Windows.Forms.TabPage();
            this.WatermarkGroupBox = new System.Windows.Forms.GroupBox();
            this.WatermarkPictureBox = new System.Windows.Forms.PictureBox();
            this.tabGuestRegistrationSetup = new System.Windows.Forms.TabPage();
            this.GOAlabel = new System.Windows.Forms.Label();
            this.GOARichTextBox = new System.Windows.Forms.RichTextBox();
            this.IndemnityRichTextBox = new System.Windows.Forms.RichTextBox();
            this.IndemnityLabel = new System.Windows.Forms.Label();
            this.GuestRegFormGroupBox = new System.Windows.Forms.GroupBox();
            this.tickAllGuestRegistrationFormButton = new System.Windows.Forms.Button();
            this.unTickAllGuestRegistrationFormButton = new System.Windows.Forms.Button();
            this.guestRegFormDataGridView = new System.Windows.Forms.DataGridView();
            this.TabEnforcedFields = new System.Windows.Forms.TabPage();
            this.checkBoxEnforceOnCheckIn = new System.Windows.Forms.CheckBox();
            this.groupBoxReservation = new System.Windows.Forms.GroupBox();
            this.checkBoxVouchNum = new System.Windows.Forms.CheckBox();
            this.checkBoxReservationText4 = new System.Windows.Forms.CheckBox();
            this.checkBoxBussSource = new System.Windows.Forms.CheckBox();
            this.checkBoxReservationText3 = new System.Windows.Forms.CheckBox();
            this.checkBoxReason = new System.Windows.Forms.CheckBox();
            this.checkBoxReservationText2 = new System.Windows.Forms.CheckBox();
            this.checkBoxReservationText1 = new System.Windows.Forms.CheckBox();
            this.groupBoxGuest = new System.Windows.Forms.GroupBox();
            this.checkBoxProvinceState = new System.Windows.Forms.CheckBox();
            this.checkBoxFax = new System.Windows.Forms.CheckBox();
            this.checkBoxFname = new System.Windows.Forms.CheckBox();
            this.checkBoxMobile = new System.Windows.Forms.CheckBox();
            this.checkBoxLname = new System.Windows.Forms.CheckBox();
            this.checkBoxContactText2 = new System.Windows.Forms.CheckBox();
            this.checkBoxTelNo = new System.Windows.Forms.CheckBox();
            this.checkBoxContactText1 = new System.Windows.Forms.CheckBox();
            this.checkBoxEmail = new System.Windows.Forms.CheckBox();
            this.checkBoxNationality = new System.Windows.Forms.CheckBox();
            this.checkBoxCarReg1 = new System.Windows.Forms.CheckBox();
            this.TabSettings = new System.Windows.Forms.TabPage();
            this.groupBoxActiveCampaign = new System.Windows.Forms.GroupBox();
            this.label21 = new System.Windows.Forms.Label();
            this.labelActiveCampaignAccName = new System.Windows.Forms.Label();
            this.textBoxActCampAPIKey = new System.Windows.Forms.TextBox();
            this.textBoxActiveCampAccName = new System.Windows.Forms.TextBox();
            this.BDCSurvGroupBox = new System.Windows.Forms.GroupBox();
            this.buttonCheckBDCReviews = new System.Windows.Forms.Button();
            this.comboBoxBDCReviewuser = new System.Windows.Forms.ComboBox();
            this.labelBDCReviewEmployee = new System.Windows.Forms.Label();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.label26 = new System.Windows.Forms.Label();
            this.label29 = new System.Windows.Forms.Label();
            this.EverlyticAPIKeyTextBox = new System.Windows.Forms.TextBox();
            this.EverlyticUserNameTextBox = new System.Windows.Forms.TextBox();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.label27 = new System.Windows.Forms.Label();
            this.label28 = new System.Windows.Forms.Label();
            this.RevinatePasswordTextBox = new System.Windows.Forms.TextBox();
            this.RevinateUsernameTextBox = new System.Windows.Forms.TextBox();
            this.eGuestSurvgroupBox = new System.Windows.Forms.GroupBox();
            this.EstIDlabel = new System.Windows.Forms.Label();
            this.PWDlabel = new System.Windows.Forms.Label();
            this.UIDlabel = new System.Windows.Forms.Label();
            this.eGuestEstIDtextBox = new System.Windows.Forms.TextBox();
            this.eGuestPasswordtextBox = new System.Windows.Forms.TextBox();
            this.eGuestUserIDtextBox = new System.Windows.Forms.TextBox();
            this.SurveygroupBox = new System.Windows.Forms.GroupBox();
            this.label12 = new System.Windows.Forms.Label();
            this.SurveyEmailTextBox = new System.Windows.Forms.TextBox();
            this.AnniversaryMessagegroupBox = new System.Windows.Forms.GroupBox();
            this.label24 = new System.Windows.Forms.Label();
            this.AnniversaryEmailSubjectBox = new System.Windows.Forms.TextBox();
            this.AnniversaryMessageBox = new System.Windows.Forms.TextBox();
            this.label23 = new System.Windows.Forms.Label();
            this.BirthdayMessagegroupBox = new System.Windows.Forms.GroupBox();
            this.label25 = new System.Windows.Forms.Label();
            this.BirthdayEmailSubjectBox = new System.Windows.Forms.TextBox();
            this.BirthdayMessageBox = new System.Windows.Forms.TextBox();
            this.label13 = new System.Windows.Forms.Label();
            this.checkBoxSmallForms = new System.Windows.Forms.CheckBox();
            this.ComboBox_Country = new System.Windows.Forms.ComboBox();
            this.NationalityLabel = new System.Windows.Forms.Label();
            this.TitleLabel = new System.Windows.Forms.Label();
            this.TitleComboBox = new System.Windows.Forms.ComboBox();
            this.label11 = new System.Windows.Forms.Label();
            this.ContactText2TextBox = new System.Windows.Forms.TextBox();
            this.TentativeLabel = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.UserCatLabel = new System.Windows.Forms.Label();
            this.ContactText1TextBox = new System.Windows.Forms.TextBox();
            this.UserCatTextBox = new System.Windows.Forms.TextBox();
            this.TentativeTextBox = new System.Windows.Forms.TextBox();
            this.Child2TextBox = new System.Windows.Forms.TextBox();
            this.Child1TextBox = new System.Windows.Forms.TextBox();
            this.ResponsibleTextBox = new System.Windows.Forms.TextBox();
            this.Child1Label = new System.Windows.Forms.Label();
            this.ResponsibleLabel = new System.Windows.Forms.Label();
            this.Child2Label = new System.Windows.Forms.Label();
            this.UserText3TextBox = new System.Windows.Forms.TextBox();
            this.Child3Label = new System.Windows.Forms.Label();
            this.UserText2TextBox = new System.Windows.Forms.TextBox();
            this.Child3TextBox = new System.Windows.Forms.TextBox();
            this.UserText1TextBox = new System.Windows.Forms.TextBox();
            this.UserText1Label = new System.Windows.Forms.Label();
            this.UserText3Label = new System.Windows.Forms.Label();
            this.UserText2Label = new System.Windows.Forms.Label();
            this.TabPosSettings = new System.Windows.Forms.TabPage();
            this.PosSettingsGroupBox = new System.Windows.Forms.GroupBox();
            this.manageGratuityBox = new System.Windows.Forms.GroupBox();
            this.posGratuityRadio = new System.Windows.Forms.RadioButton();
            this.resGratuityRadio = new System.Windows.Forms.RadioButton();
            this.BlockPosCheckBox = new System.Windows.Forms.CheckBox();
            this.PrintNotePadCheckBox = new System.Windows.Forms.CheckBox();
            this.ActiveOutInPOSCheckBox = new System.Windows.Forms.CheckBox();
            this.ProtectedPosBtn = new System.Windows.Forms.Button();
            this.ProtectedPosGroupBox = new System.Windows.Forms.GroupBox();
            this.NightsBridgeGroupBox = new System.Windows.Forms.GroupBox();
            this.NightsBridgeBBIDTxb = new System.Windows.Forms.TextBox();
            this.NightsBridgeBBIDLbl = new System.Windows.Forms.Label();
            this.PosRemoteResGroupBox = new System.Windows.Forms.GroupBox();
            this.POSRemoteResIPPortTextBox = new System.Windows.Forms.TextBox();
            this.labelPOSPort = new System.Windows.Forms.Label();
            this.POSRemoteResPostCasualSalesCbx = new System.Windows.Forms.CheckBox();
            this.POSRemoteResIPAddrTextBox = new System.Windows.Forms.TextBox();
            this.labelPOSIP = new System.Windows.Forms.Label();
            this.checkBoxAllocatePayToWaiter = new System.Windows.Forms.CheckBox();
            this.TabSettings2 = new System.Windows.Forms.TabPage();
            this.groupBoxPayGate = new System.Windows.Forms.GroupBox();
            this.PayGateTokenTextBox = new System.Windows.Forms.TextBox();
            this.PayGatePasswordTextBox = new System.Windows.Forms.TextBox();
            this.labelPayGatePassword = new System.Windows.Forms.Label();
            this.labelPayGateToken = new System.Windows.Forms.Label();
            this.buttonEditDayEnd = new System.Windows.Forms.Button();
            this.PayNowIDTextBox = new System.Windows.Forms.TextBox();
            this.PayNowIDLabel = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.AcctgCompanyNametextBox = new System.Windows.Forms.TextBox();
            this.labelAcctgCompanyName = new System.Windows.Forms.Label();
            this.groupBoxPostingOptions = new System.Windows.Forms.GroupBox();
            this.radioButtonTotals = new System.Windows.Forms.RadioButton();
            this.radioButtonNewAcc = new System.Windows.Forms.RadioButton();
            this.radioButtonSingleGuestAcc = new System.Windows.Forms.RadioButton();
            this.ExcludeSuppliersGRVsCheckBox = new System.Windows.Forms.CheckBox();
            this.checkBoxExcludePayments = new System.Windows.Forms.CheckBox();
            this.TaxGroupBox = new System.Windows.Forms.GroupBox();
            this.labelGDCCharacter = new System.Windows.Forms.Label();
            this.comboBoxLongStayTaxCode = new System.Windows.Forms.ComboBox();
            this.comboBoxGDCCharacter = new System.Windows.Forms.ComboBox();
            this.comboBoxPrimaryTaxCode = new System.Windows.Forms.ComboBox();
            this.labelPrimaryTaxCodeNumber = new System.Windows.Forms.Label();
            this.labelLongStayCodeNumber = new System.Windows.Forms.Label();
            this.comboBoxBadDebtTaxCode = new System.Windows.Forms.ComboBox();
            this.PastelCategoryComboBox = new System.Windows.Forms.ComboBox();
            this.label34 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.PastelLabel = new System.Windows.Forms.Label();
            this.ExportTextBox = new System.Windows.Forms.TextBox();
            this.BrowseDirButton = new System.Windows.Forms.Button();
            this.label32 = new System.Windows.Forms.Label();
            this.comboBoxZeroRatedTaxCode = new System.Windows.Forms.ComboBox();
            this.comboBoxSTDAccomTaxCode = new System.Windows.Forms.ComboBox();
            this.label33 = new System.Windows.Forms.Label();
            this.buttonAccValues = new System.Windows.Forms.Button();
            this.label31 = new System.Windows.Forms.Label();
            this.label30 = new System.Windows.Forms.Label();
            this.textBoxSagePassword = new System.Windows.Forms.TextBox();
            this.textBoxSageUserName = new System.Windows.Forms.TextBox();
            this.PastelCompanyIDTextBox = new System.Windows.Forms.TextBox();
            this.CompanyIDLabel = new System.Windows.Forms.Label();
            this.AccountingSystemComboBox = new System.Windows.Forms.ComboBox();
            this.AccountingSystemLabel = new System.Windows.Forms.Label();
            this.ConfDepositsGroupBox = new System.Windows.Forms.GroupBox();
            this.checkBoxConfDepositAccomConfOnly = new System.Windows.Forms.CheckBox();
            this.ConfPercTextBox = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.ConfDaysTextBox = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.ConfDepositCreateRadioButton = new System.Windows.Forms.RadioButton();
            this.ConfDepositArrivalRadioButton = new System.Windows.Forms.RadioButton();
            this.DepositsGroupBox = new System.Windows.Forms.GroupBox();
            this.checkBoxDepositAccomOnly = new System.Windows.Forms.CheckBox();
            this.rdoFirstTransCap = new System.Windows.Forms.RadioButton();
            this.PercTextBox = new System.Windows.Forms.TextBox();
            this.DepositPercLabel = new System.Windows.Forms.Label();
            this.DaysTextBox = new System.Windows.Forms.TextBox();
            this.DepositDaysLabel = new System.Windows.Forms.Label();
            this.DepositCreateRadioButton = new System.Windows.Forms.RadioButton();
            this.DepositArrivalRadioButton = new System.Windows.Forms.RadioButton();
            this.groupBoxDepositSettings = new System.Windows.Forms.GroupBox();
            this.chkAccLessComm = new System.Windows.Forms.CheckBox();
            this.DepositConfirmCheckBox = new System.Windows.Forms.CheckBox();
            this.ForceDepositCheckBox = new System.Windows.Forms.CheckBox();
            this.groupBoxAccountingProtectedValues = new System.Windows.Forms.GroupBox();
            this.ForceDayEndDaysLabel = new System.Windows.Forms.Label();
            this.ForceDayEndDaysCombo = new System.Windows.Forms.ComboBox();
            this.checkBoxForceCashUp = new System.Windows.Forms.CheckBox();
            this.CheckBoxPermitInHouseCheckedOutOnly = new System.Windows.Forms.CheckBox();
            this.PermitActiveOutDayEndCheckBox = new System.Windows.Forms.CheckBox();
            this.tabPageAutoCancel = new System.Windows.Forms.TabPage();
            this.autoCancelReservationsSetup = new AutoCancelReservationsSetup();
            this.TabSystem = new System.Windows.Forms.TabPage();
            this.SystemGroupBox = new System.Windows.Forms.GroupBox();
            this.LocalCurrencyCodesCombo = new System.Windows.Forms.ComboBox();
            this.AltCurrencyCodesCombo = new System.Windows.Forms.ComboBox();
            this.groupBoxCRSSettings = new System.Windows.Forms.GroupBox();
            this.CRSCheckBox = new System.Windows.Forms.CheckBox();
            this.AutoMoveTempStorage = new System.Windows.Forms.CheckBox();
            this.buttonWebServerChange = new System.Windows.Forms.Button();
            this.labelCRSAddress = new System.Windows.Forms.Label();
            this.label36 = new System.Windows.Forms.Label();
            this.CRSTimerSpeedComboBox = new System.Windows.Forms.ComboBox();
            this.buttonChange = new System.Windows.Forms.Button();
            this.textBoxCRSWebServer = new System.Windows.Forms.TextBox();
            this.CurrencyTextBox = new System.Windows.Forms.TextBox();
            this.CurrencyLabel = new System.Windows.Forms.Label();
            this.checkBoxNoShowCancel = new System.Windows.Forms.CheckBox();
            this.checkBoxActivateForeignCurrency = new System.Windows.Forms.CheckBox();
            this.groupBoxActivateSMS = new System.Windows.Forms.GroupBox();
            this.GOSMsgCellNo = new System.Windows.Forms.TextBox();
            this.label35 = new System.Windows.Forms.Label();
            this.SMSCheckBox = new System.Windows.Forms.CheckBox();
            this.checkBoxSingleGroupContact = new System.Windows.Forms.CheckBox();
            this.groupBoxCMSCalenderView = new System.Windows.Forms.GroupBox();
            this.radioButtonCMSMonthView = new System.Windows.Forms.RadioButton();
            this.radioButtonCMSWeekView = new System.Windows.Forms.RadioButton();
            this.radioButtonCMSDayView = new System.Windows.Forms.RadioButton();
            this.checkBoxFixComms = new System.Windows.Forms.CheckBox();
            this.checkBoxForceTaxSelection = new System.Windows.Forms.CheckBox();
            this.EnableButton = new System.Windows.Forms.Button();
            this.groupBoxAutomateTransactions = new System.Windows.Forms.GroupBox();
            this.checkBoxAutomateConfVenue = new System.Windows.Forms.CheckBox();
            this.checkBoxGenerateAllDays = new System.Windows.Forms.CheckBox();
            this.radioButtonAutomateTransactionsNever = new System.Windows.Forms.RadioButton();
            this.radioButtonAutomateTransactionsAtDayEnd = new System.Windows.Forms.RadioButton();
            this.radioButtonAutomateTransactionsAlways = new System.Windows.Forms.RadioButton();
            this.checkBoxAutomateConfAccom = new System.Windows.Forms.CheckBox();
            this.ProtectInvoicesCheckBox = new System.Windows.Forms.CheckBox();
            this.checkBoxGenAccommFromRates = new System.Windows.Forms.CheckBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.CMSDepartDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.ArriveLabel = new System.Windows.Forms.Label();
            this.DepartLabel = new System.Windows.Forms.Label();
            this.ArrivalDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.DepartureDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.CMSArriveLabel = new System.Windows.Forms.Label();
            this.label19 = new System.Windows.Forms.Label();
            this.CMSArriveDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.checkBoxCMSStartMonday = new System.Windows.Forms.CheckBox();
            this.ForceRateAskCheckBox = new System.Windows.Forms.CheckBox();
            this.ResetColorCheckBox = new System.Windows.Forms.CheckBox();
            this.AllocDaysTextBox = new System.Windows.Forms.TextBox();
            this.AllocDaysLabel = new System.Windows.Forms.Label();
            this.ActivateGroupBox = new System.Windows.Forms.GroupBox();
            this.ServerNoTextBox = new System.Windows.Forms.TextBox();
            this.label20 = new System.Windows.Forms.Label();
            this.buttonSyncDatabases = new System.Windows.Forms.Button();
            this.ManageByInvoiceControlCheckBox = new System.Windows.Forms.CheckBox();
            this.label22 = new System.Windows.Forms.Label();
            this.ContactDatabaseNameTextBox = new System.Windows.Forms.TextBox();
            this.CheckOutWithoutPaymentCheckBox = new System.Windows.Forms.CheckBox();
            this.CheckOutWithoutInvoiceCheckBox = new System.Windows.Forms.CheckBox();
            this.AllowInviceCancelcheckBox = new System.Windows.Forms.CheckBox();
            this.TransReverseAnyCheckBox = new System.Windows.Forms.CheckBox();
            this.TransEditAnyCheckBox = new System.Windows.Forms.CheckBox();
            this.AllowCancelPayCheckBox = new System.Windows.Forms.CheckBox();
            this.InterfaceComboBox = new System.Windows.Forms.ComboBox();
            this.InterfaceLabel = new System.Windows.Forms.Label();
            this.BOSinCMSCheckBox = new System.Windows.Forms.CheckBox();
            this.ProtectCheckBox = new System.Windows.Forms.CheckBox();
            this.PromptCashupCheckBox = new System.Windows.Forms.CheckBox();
            this.YearEndLabel = new System.Windows.Forms.Label();
            this.YearEndComboBox = new System.Windows.Forms.ComboBox();
            this.CommsAccomCheckBox = new System.Windows.Forms.CheckBox();
            this.tabPageRemote = new System.Windows.Forms.TabPage();
            this.labelReplication = new System.Windows.Forms.Label();
            this.labelReportServers = new System.Windows.Forms.Label();
            this.DataGridViewReportServers = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.labelReplicationType = new System.Windows.Forms.Label();
            this.DataGridReplication = new System.Windows.Forms.DataGrid();
            this.textBoxIn1HotelCode = new System.Windows.Forms.TextBox();
            this.labelIn1HotelCode = new System.Windows.Forms.Label();
            this.textBoxPort = new System.Windows.Forms.TextBox();
            this.labelPort = new System.Windows.Forms.Label();
            this.textBoxIPAddress = new System.Windows.Forms.TextBox();
            this.labelIPAddress = new System.Windows.Forms.Label();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.textBoxUserName = new System.Windows.Forms.TextBox();
            this.labelUserName = new System.Windows.Forms.Label();
            this.labelPassword = new System.Windows.Forms.Label();
            this.labeleResHotelCode = new System.Windows.Forms.Label();
            this.textBoxeResHotelCode = new System.Windows.Forms.TextBox();
            this.FolderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.OpenFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.textBoxIn1Username = new System.Windows.Forms.TextBox();
            this.labelIn1Username = new System.Windows.Forms.Label();
            this.textBoxIn1Password = new System.Windows.Forms.TextBox();
            this.labelIn1Password = new System.Windows.Forms.Label();
            this.FennolioOkCancel = new FennolioOkCancel();
            this.TabVenue.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.PosGroupBox.SuspendLayout();
            this.ContGroupBox.SuspendLayout();
            this.PhyGroupBox.SuspendLayout();
            this.TabBank.SuspendLayout();
            this.groupBox7.SuspendLayout();
            this.groupBoxZapper.SuspendLayout();
            this.BankingGroupBox.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.VenueTabControl.SuspendLayout();
            this.TabInvoices.SuspendLayout();
            this.groupBoxWaitlist.SuspendLayout();
            this.groupBoxQuotation.SuspendLayout();
            this.groupBoxDeposit.SuspendLayout();
            this.groupBoxProforma.SuspendLayout();
            this.groupBoxInvoice.SuspendLayout();
            this.groupBoxPDFSettings.SuspendLayout();
            this.TabImages.SuspendLayout();
            this.ImagesTabControl.SuspendLayout();
            this.LogoTabPage.SuspendLayout();
            this.LogoGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LogoPictureBox)).BeginInit();
            this.MapTabPage.SuspendLayout();
            this.MapGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.MapPictureBox)).BeginInit();
            this.BrochureTabPage.SuspendLayout();
            this.BrochureGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.BrochurePictureBox)).BeginInit();
            this.WatermarkTabPage.SuspendLayout();
            this.WatermarkGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.WatermarkPictureBox)).BeginInit();
            this.tabGuestRegistrationSetup.SuspendLayout();
            this.GuestRegFormGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.guestRegFormDataGridView)).BeginInit();
            this.TabEnforcedFields.SuspendLayout();
            this.groupBoxReservation.SuspendLayout();
            this.groupBoxGuest.SuspendLayout();
            this.TabSettings.SuspendLayout();
            this.groupBoxActiveCampaign.SuspendLayout();
            this.BDCSurvGroupBox.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.eGuestSurvgroupBox.SuspendLayout();
            this.SurveygroupBox.SuspendLayout();
            this.AnniversaryMessagegroupBox.SuspendLayout();
            this.BirthdayMessagegroupBox.SuspendLayout();
            this.TabPosSettings.SuspendLayout();
            this.PosSettingsGroupBox.SuspendLayout();
            this.manageGratuityBox.SuspendLayout();
            this.ProtectedPosGroupBox.SuspendLayout();
            this.NightsBridgeGroupBox.SuspendLayout();
            this.PosRemoteResGroupBox.SuspendLayout();
            this.TabSettings2.SuspendLayout();
            this.groupBoxPayGate.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBoxPostingOptions.SuspendLayout();
            this.TaxGroupBox.SuspendLayout();
            this.ConfDepositsGroupBox.SuspendLayout();
            this.DepositsGroupBox.SuspendLayout();
            this.groupBoxDepositSettings.SuspendLayout();
            this.groupBoxAccountingProtectedValues.SuspendLayout();
            this.tabPageAutoCancel.SuspendLayout();
            this.TabSystem.SuspendLayout();
            this.SystemGroupBox.SuspendLayout();
            this.groupBoxCRSSettings.SuspendLayout();
            this.groupBoxActivateSMS.SuspendLayout();
            this.groupBoxCMSCalenderView.SuspendLayout();
            this.groupBoxAutomateTransactions.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.ActivateGroupBox.SuspendLayout();
            this.tabPageRemote.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DataGridViewReportServers)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DataGridReplication)).BeginInit();
            this.SuspendLayout();
            // 
            // TabVenue
            // 
            this.TabVenue.Controls.Add(this.groupBox6);
            this.TabVenue.Controls.Add(this.comboBoxVenueType);
            this.TabVenue.Controls.Add(this.labelVenueType);
            this.TabVenue.Controls.Add(this.PosGroupBox);
            this.TabVenue.Controls.Add(this.LatLabel);
            this.TabVenue.Controls.Add(this.LongLabel);
            this.TabVenue.Controls.Add(this.LatTextBox);
            this.TabVenue.Controls.Add(this.LongTextBox);
            this.TabVenue.Controls.Add(this.LOLabel);
            this.TabVenue.Controls.Add(this.ContGroupBox);
            this.TabVenue.Controls.Add(this.PhyGroupBox);
            this.TabVenue.Controls.Add(this.NameTxt);
            this.TabVenue.Controls.Add(this.NameLabl);
            resources.ApplyResources(this.TabVenue, "TabVenue");
            this.TabVenue.Name = "TabVenue";
            this.TabVenue.UseVisualStyleBackColor = true;
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.label51);
            this.groupBox6.Controls.Add(this.label50);
            this.groupBox6.Controls.Add(this.DinnerEndDateTimePicker);
            this.groupBox6.Controls.Add(this.label48);
            this.groupBox6.Controls.Add(this.label49);
            this.groupBox6.Controls.Add(this.BreakfastEndDateTimePicker);
            this.groupBox6.Controls.Add(this.LunchEndDateTimePicker);
            this.groupBox6.Controls.Add(this.DinnerStartDateTimePicker);
            resources.ApplyResources(this.groupBox6, "groupBox6");
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.TabStop = false;
            // 
            // label51
            // 
            resources.ApplyResources(this.label51, "label51");
            this.label51.Name = "label51";
            // 
            // label50
            // 
            resources.ApplyResources(this.label50, "label50");
            this.label50.Name = "label50";
            // 
            // DinnerEndDateTimePicker
            // 
            resources.ApplyResources(this.DinnerEndDateTimePicker, "DinnerEndDateTimePicker");
            this.DinnerEndDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.DinnerEndDateTimePicker.Name = "DinnerEndDateTimePicker";
            this.DinnerEndDateTimePicker.ShowUpDown = true;
            this.DinnerEndDateTimePicker.Value = new System.DateTime(2018, 12, 24, 23, 59, 0, 0);
            // 
            // label48
            // 
            resources.ApplyResources(this.label48, "label48");
            this.label48.Name = "label48";
            // 
            // label49
            // 
            resources.ApplyResources(this.label49, "label49");
            this.label49.Name = "label49";
            // 
            // BreakfastEndDateTimePicker
            // 
            resources.ApplyResources(this.BreakfastEndDateTimePicker, "BreakfastEndDateTimePicker");
            this.BreakfastEndDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.BreakfastEndDateTimePicker.Name = "BreakfastEndDateTimePicker";
            this.BreakfastEndDateTimePicker.ShowUpDown = true;
            this.BreakfastEndDateTimePicker.Value = new System.DateTime(2018, 12, 24, 10, 0, 0, 0);
            // 
            // LunchEndDateTimePicker
            // 
            resources.ApplyResources(this.LunchEndDateTimePicker, "LunchEndDateTimePicker");
            this.LunchEndDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.LunchEndDateTimePicker.Name = "LunchEndDateTimePicker";
            this.LunchEndDateTimePicker.ShowUpDown = true;
            this.LunchEndDateTimePicker.Value = new System.DateTime(2018, 12, 24, 17, 59, 0, 0);
            // 
            // DinnerStartDateTimePicker
            // 
            resources.ApplyResources(this.DinnerStartDateTimePicker, "DinnerStartDateTimePicker");
            this.DinnerStartDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.DinnerStartDateTimePicker.Name = "DinnerStartDateTimePicker";
            this.DinnerStartDateTimePicker.ShowUpDown = true;
            this.DinnerStartDateTimePicker.Value = new System.DateTime(2018, 12, 24, 18, 0, 0, 0);
            // 
            // comboBoxVenueType
            // 
            resources.ApplyResources(this.comboBoxVenueType, "comboBoxVenueType");
            this.comboBoxVenueType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxVenueType.FormattingEnabled = true;
            this.comboBoxVenueType.Name = "comboBoxVenueType";
            // 
            // labelVenueType
            // 
            resources.ApplyResources(this.labelVenueType, "labelVenueType");
            this.labelVenueType.Name = "labelVenueType";
            // 
            // PosGroupBox
            // 
            resources.ApplyResources(this.PosGroupBox, "PosGroupBox");
            this.PosGroupBox.Controls.Add(this.FennolioPosAddress);
            this.PosGroupBox.Name = "PosGroupBox";
            this.PosGroupBox.TabStop = false;
            // 
            // FennolioPosAddress
            // 
            this.FennolioPosAddress.Address = "";
            this.FennolioPosAddress.City = "";
            this.FennolioPosAddress.Code = "";
            this.FennolioPosAddress.CountryStr = "";
            resources.ApplyResources(this.FennolioPosAddress, "FennolioPosAddress");
            this.FennolioPosAddress.Name = "FennolioPosAddress";
            this.FennolioPosAddress.Province = "";
            // 
            // LatLabel
            // 
            resources.ApplyResources(this.LatLabel, "LatLabel");
            this.LatLabel.Name = "LatLabel";
            // 
            // LongLabel
            // 
            resources.ApplyResources(this.LongLabel, "LongLabel");
            this.LongLabel.Name = "LongLabel";
            // 
            // LatTextBox
            // 
            resources.ApplyResources(this.LatTextBox, "LatTextBox");
            this.LatTextBox.Name = "LatTextBox";
            // 
            // LongTextBox
            // 
            resources.ApplyResources(this.LongTextBox, "LongTextBox");
            this.LongTextBox.Name = "LongTextBox";
            // 
            // LOLabel
            // 
            resources.ApplyResources(this.LOLabel, "LOLabel");
            this.LOLabel.Name = "LOLabel";
            // 
            // ContGroupBox
            // 
            resources.ApplyResources(this.ContGroupBox, "ContGroupBox");
            this.ContGroupBox.Controls.Add(this.WorkTelTextBox);
            this.ContGroupBox.Controls.Add(this.WorkFaxTextBox);
            this.ContGroupBox.Controls.Add(this.CelTextBox);
            this.ContGroupBox.Controls.Add(this.EmailTextBox);
            this.ContGroupBox.Controls.Add(this.TelBLabl);
            this.ContGroupBox.Controls.Add(this.TelALabl);
            this.ContGroupBox.Controls.Add(this.WebsiteLabl);
            this.ContGroupBox.Controls.Add(this.WebsiteTextBox);
            this.ContGroupBox.Controls.Add(this.EmailManLabl);
            this.ContGroupBox.Controls.Add(this.FaxLabl);
            this.ContGroupBox.Name = "ContGroupBox";
            this.ContGroupBox.TabStop = false;
            // 
            // WorkTelTextBox
            // 
            resources.ApplyResources(this.WorkTelTextBox, "WorkTelTextBox");
            this.WorkTelTextBox.Name = "WorkTelTextBox";
            // 
            // WorkFaxTextBox
            // 
            resources.ApplyResources(this.WorkFaxTextBox, "WorkFaxTextBox");
            this.WorkFaxTextBox.Name = "WorkFaxTextBox";
            // 
            // CelTextBox
            // 
            resources.ApplyResources(this.CelTextBox, "CelTextBox");
            this.CelTextBox.Name = "CelTextBox";
            // 
            // EmailTextBox
            // 
            resources.ApplyResources(this.EmailTextBox, "EmailTextBox");
            this.EmailTextBox.Name = "EmailTextBox";
            // 
            // TelBLabl
            // 
            resources.ApplyResources(this.TelBLabl, "TelBLabl");
            this.TelBLabl.Name = "TelBLabl";
            // 
            // TelALabl
            // 
            resources.ApplyResources(this.TelALabl, "TelALabl");
            this.TelALabl.Name = "TelALabl";
            // 
            // WebsiteLabl
            // 
            resources.ApplyResources(this.WebsiteLabl, "WebsiteLabl");
            this.WebsiteLabl.Name = "WebsiteLabl";
            // 
            // WebsiteTextBox
            // 
            resources.ApplyResources(this.WebsiteTextBox, "WebsiteTextBox");
            this.WebsiteTextBox.Name = "WebsiteTextBox";
            this.WebsiteTextBox.TextChanged += new System.EventHandler(this.Txt_TextChanged);
            // 
            // EmailManLabl
            // 
            resources.ApplyResources(this.EmailManLabl, "EmailManLabl");
            this.EmailManLabl.Name = "EmailManLabl";
            // 
            // FaxLabl
            // 
            resources.ApplyResources(this.FaxLabl, "FaxLabl");
            this.FaxLabl.Name = "FaxLabl";
            // 
            // PhyGroupBox
            // 
            resources.ApplyResources(this.PhyGroupBox, "PhyGroupBox");
            this.PhyGroupBox.Controls.Add(this.FennolioPhyAddress);
            this.PhyGroupBox.Name = "PhyGroupBox";
            this.PhyGroupBox.TabStop = false;
            // 
            // FennolioPhyAddress
            // 
            this.FennolioPhyAddress.Address = "";
            this.FennolioPhyAddress.City = "";
            this.FennolioPhyAddress.Code = "";
            this.FennolioPhyAddress.CountryStr = "";
            resources.ApplyResources(this.FennolioPhyAddress, "FennolioPhyAddress");
            this.FennolioPhyAddress.Name = "FennolioPhyAddress";
            this.FennolioPhyAddress.Province = "";
            // 
            // NameTxt
            // 
            resources.ApplyResources(this.NameTxt, "NameTxt");
            this.NameTxt.Name = "NameTxt";
            this.NameTxt.ReadOnly = true;
            this.NameTxt.TabStop = false;
            this.NameTxt.TextChanged += new System.EventHandler(this.Txt_TextChanged);
            // 
            // NameLabl
            // 
            resources.ApplyResources(this.NameLabl, "NameLabl");
            this.NameLabl.Name = "NameLabl";
            // 
            // TabBank
            // 
            this.TabBank.Controls.Add(this.groupBox7);
            this.TabBank.Controls.Add(this.groupBoxZapper);
            this.TabBank.Controls.Add(this.BankingGroupBox);
            this.TabBank.Controls.Add(this.groupBox1);
            resources.ApplyResources(this.TabBank, "TabBank");
            this.TabBank.Name = "TabBank";
            this.TabBank.UseVisualStyleBackColor = true;
            // 
            // groupBox7
            // 
            this.groupBox7.Controls.Add(this.labelESDDevice);
            this.groupBox7.Controls.Add(this.comboBoxESDDevice);
            this.groupBox7.Controls.Add(this.labelESDStartDate);
            this.groupBox7.Controls.Add(this.ESDStartDatePicker);
            this.groupBox7.Controls.Add(this.buttonCheckESDStatus);
            this.groupBox7.Controls.Add(this.FiscalLabel);
            this.groupBox7.Controls.Add(this.FiscalComboBox);
            this.groupBox7.Controls.Add(this.labelESDPort);
            this.groupBox7.Controls.Add(this.textBoxESDPort);
            this.groupBox7.Controls.Add(this.labelESDIP);
            this.groupBox7.Controls.Add(this.textBoxESDIP);
            this.groupBox7.Controls.Add(this.labelESDPosVendor);
            this.groupBox7.Controls.Add(this.textBoxESDPosVendor);
            this.groupBox7.Controls.Add(this.labelESDPosSerialNumber);
            this.groupBox7.Controls.Add(this.textBoxESDPosSerialNumber);
            resources.ApplyResources(this.groupBox7, "groupBox7");
            this.groupBox7.Name = "groupBox7";
            this.groupBox7.TabStop = false;
            // 
            // labelESDDevice
            // 
            resources.ApplyResources(this.labelESDDevice, "labelESDDevice");
            this.labelESDDevice.Name = "labelESDDevice";
            // 
            // comboBoxESDDevice
            // 
            this.comboBoxESDDevice.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxESDDevice, "comboBoxESDDevice");
            this.comboBoxESDDevice.Name = "comboBoxESDDevice";
            // 
            // labelESDStartDate
            // 
            resources.ApplyResources(this.labelESDStartDate, "labelESDStartDate");
            this.labelESDStartDate.Name = "labelESDStartDate";
            // 
            // ESDStartDatePicker
            // 
            resources.ApplyResources(this.ESDStartDatePicker, "ESDStartDatePicker");
            this.ESDStartDatePicker.Name = "ESDStartDatePicker";
            this.ESDStartDatePicker.CloseUp += new System.EventHandler(this.ESDStartDatePicker_CloseUp);
            this.ESDStartDatePicker.LostFocus += new System.EventHandler(this.ESDStartDatePicker_CloseUp);
            // 
            // buttonCheckESDStatus
            // 
            resources.ApplyResources(this.buttonCheckESDStatus, "buttonCheckESDStatus");
            this.buttonCheckESDStatus.Name = "buttonCheckESDStatus";
            this.buttonCheckESDStatus.UseVisualStyleBackColor = true;
            this.buttonCheckESDStatus.Click += new System.EventHandler(this.buttonCheckESDStatus_Click);
            // 
            // FiscalLabel
            // 
            resources.ApplyResources(this.FiscalLabel, "FiscalLabel");
            this.FiscalLabel.Name = "FiscalLabel";
            // 
            // FiscalComboBox
            // 
            resources.ApplyResources(this.FiscalComboBox, "FiscalComboBox");
            this.FiscalComboBox.FormattingEnabled = true;
            this.FiscalComboBox.Items.AddRange(new object[] {
            resources.GetString("FiscalComboBox.Items"),
            resources.GetString("FiscalComboBox.Items1"),
            resources.GetString("FiscalComboBox.Items2"),
            resources.GetString("FiscalComboBox.Items3"),
            resources.GetString("FiscalComboBox.Items4")});
            this.FiscalComboBox.Name = "FiscalComboBox";
            this.FiscalComboBox.SelectedIndexChanged += new System.EventHandler(this.FiscalComboBox_SelectedIndexChanged);
            // 
            // labelESDPort
            // 
            resources.ApplyResources(this.labelESDPort, "labelESDPort");
            this.labelESDPort.Name = "labelESDPort";
            // 
            // textBoxESDPort
            // 
            resources.ApplyResources(this.textBoxESDPort, "textBoxESDPort");
            this.textBoxESDPort.Name = "textBoxESDPort";
            // 
            // labelESDIP
            // 
            resources.ApplyResources(this.labelESDIP, "labelESDIP");
            this.labelESDIP.Name = "labelESDIP";
            // 
            // textBoxESDIP
            // 
            resources.ApplyResources(this.textBoxESDIP, "textBoxESDIP");
            this.textBoxESDIP.Name = "textBoxESDIP";
            // 
            // labelESDPosVendor
            // 
            resources.ApplyResources(this.labelESDPosVendor, "labelESDPosVendor");
            this.labelESDPosVendor.Name = "labelESDPosVendor";
            // 
            // textBoxESDPosVendor
            // 
            resources.ApplyResources(this.textBoxESDPosVendor, "textBoxESDPosVendor");
            this.textBoxESDPosVendor.Name = "textBoxESDPosVendor";
            // 
            // labelESDPosSerialNumber
            // 
            resources.ApplyResources(this.labelESDPosSerialNumber, "labelESDPosSerialNumber");
            this.labelESDPosSerialNumber.Name = "labelESDPosSerialNumber";
            // 
            // textBoxESDPosSerialNumber
            // 
            resources.ApplyResources(this.textBoxESDPosSerialNumber, "textBoxESDPosSerialNumber");
            this.textBoxESDPosSerialNumber.Name = "textBoxESDPosSerialNumber";
            // 
            // groupBoxZapper
            // 
            this.groupBoxZapper.Controls.Add(this.labelZapperPort);
            this.groupBoxZapper.Controls.Add(this.textBoxZapperPort);
            this.groupBoxZapper.Controls.Add(this.labelZapperIPAddress);
            this.groupBoxZapper.Controls.Add(this.textBoxZapperIP);
            this.groupBoxZapper.Controls.Add(this.labelZapperCurrency);
            this.groupBoxZapper.Controls.Add(this.comboBoxZapperCurrencY);
            this.groupBoxZapper.Controls.Add(this.labelZapperPosKey);
            this.groupBoxZapper.Controls.Add(this.textBoxZapperPosKey);
            this.groupBoxZapper.Controls.Add(this.labelZapperPosToken);
            this.groupBoxZapper.Controls.Add(this.textBoxZapperPosToken);
            this.groupBoxZapper.Controls.Add(this.labelZapperSiteID);
            this.groupBoxZapper.Controls.Add(this.textBoxZapperSiteID);
            this.groupBoxZapper.Controls.Add(this.labelZapperMerchantID);
            this.groupBoxZapper.Controls.Add(this.textBoxZapperMerchantID);
            resources.ApplyResources(this.groupBoxZapper, "groupBoxZapper");
            this.groupBoxZapper.Name = "groupBoxZapper";
            this.groupBoxZapper.TabStop = false;
            // 
            // labelZapperPort
            // 
            resources.ApplyResources(this.labelZapperPort, "labelZapperPort");
            this.labelZapperPort.Name = "labelZapperPort";
            // 
            // textBoxZapperPort
            // 
            resources.ApplyResources(this.textBoxZapperPort, "textBoxZapperPort");
            this.textBoxZapperPort.Name = "textBoxZapperPort";
            // 
            // labelZapperIPAddress
            // 
            resources.ApplyResources(this.labelZapperIPAddress, "labelZapperIPAddress");
            this.labelZapperIPAddress.Name = "labelZapperIPAddress";
            // 
            // textBoxZapperIP
            // 
            resources.ApplyResources(this.textBoxZapperIP, "textBoxZapperIP");
            this.textBoxZapperIP.Name = "textBoxZapperIP";
            // 
            // labelZapperCurrency
            // 
            resources.ApplyResources(this.labelZapperCurrency, "labelZapperCurrency");
            this.labelZapperCurrency.Name = "labelZapperCurrency";
            // 
            // comboBoxZapperCurrencY
            // 
            resources.ApplyResources(this.comboBoxZapperCurrencY, "comboBoxZapperCurrencY");
            this.comboBoxZapperCurrencY.FormattingEnabled = true;
            this.comboBoxZapperCurrencY.Name = "comboBoxZapperCurrencY";
            // 
            // labelZapperPosKey
            // 
            resources.ApplyResources(this.labelZapperPosKey, "labelZapperPosKey");
            this.labelZapperPosKey.Name = "labelZapperPosKey";
            // 
            // textBoxZapperPosKey
            // 
            resources.ApplyResources(this.textBoxZapperPosKey, "textBoxZapperPosKey");
            this.textBoxZapperPosKey.Name = "textBoxZapperPosKey";
            // 
            // labelZapperPosToken
            // 
            resources.ApplyResources(this.labelZapperPosToken, "labelZapperPosToken");
            this.labelZapperPosToken.Name = "labelZapperPosToken";
            // 
            // textBoxZapperPosToken
            // 
            resources.ApplyResources(this.textBoxZapperPosToken, "textBoxZapperPosToken");
            this.textBoxZapperPosToken.Name = "textBoxZapperPosToken";
            // 
            // labelZapperSiteID
            // 
            resources.ApplyResources(this.labelZapperSiteID, "labelZapperSiteID");
            this.labelZapperSiteID.Name = "labelZapperSiteID";
            // 
            // textBoxZapperSiteID
            // 
            resources.ApplyResources(this.textBoxZapperSiteID, "textBoxZapperSiteID");
            this.textBoxZapperSiteID.Name = "textBoxZapperSiteID";
            // 
            // labelZapperMerchantID
            // 
            resources.ApplyResources(this.labelZapperMerchantID, "labelZapperMerchantID");
            this.labelZapperMerchantID.Name = "labelZapperMerchantID";
            // 
            // textBoxZapperMerchantID
            // 
            resources.ApplyResources(this.textBoxZapperMerchantID, "textBoxZapperMerchantID");
            this.textBoxZapperMerchantID.Name = "textBoxZapperMerchantID";
            // 
            // BankingGroupBox
            // 
            resources.ApplyResources(this.BankingGroupBox, "BankingGroupBox");
            this.BankingGroupBox.Controls.Add(this.FennolioBankInfo);
            this.BankingGroupBox.Name = "BankingGroupBox";
            this.BankingGroupBox.TabStop = false;
            // 
            // FennolioBankInfo
            // 
            this.FennolioBankInfo.AccHold = "";
            this.FennolioBankInfo.AccNo = "";
            this.FennolioBankInfo.AccType = "";
            this.FennolioBankInfo.BName = "";
            this.FennolioBankInfo.Branch = "";
            this.FennolioBankInfo.BranchCode = "";
            resources.ApplyResources(this.FennolioBankInfo, "FennolioBankInfo");
            this.FennolioBankInfo.Name = "FennolioBankInfo";
            this.FennolioBankInfo.SwiftCode = "";
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.CompNameLabl);
            this.groupBox1.Controls.Add(this.AccountNoTextBox);
            this.groupBox1.Controls.Add(this.AccountNoLabel);
            this.groupBox1.Controls.Add(this.TaxRegNoLabel);
            this.groupBox1.Controls.Add(this.TaxRegNoTxt);
            this.groupBox1.Controls.Add(this.RegNoTxt);
            this.groupBox1.Controls.Add(this.RegNoLabel);
            this.groupBox1.Controls.Add(this.CompNameTxt);
            this.groupBox1.Controls.Add(this.MerchantTxt);
            this.groupBox1.Controls.Add(this.MerchantLabl);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // CompNameLabl
            // 
            resources.ApplyResources(this.CompNameLabl, "CompNameLabl");
            this.CompNameLabl.Name = "CompNameLabl";
            // 
            // AccountNoTextBox
            // 
            resources.ApplyResources(this.AccountNoTextBox, "AccountNoTextBox");
            this.AccountNoTextBox.Name = "AccountNoTextBox";
            // 
            // AccountNoLabel
            // 
            resources.ApplyResources(this.AccountNoLabel, "AccountNoLabel");
            this.AccountNoLabel.Name = "AccountNoLabel";
            // 
            // TaxRegNoLabel
            // 
            resources.ApplyResources(this.TaxRegNoLabel, "TaxRegNoLabel");
            this.TaxRegNoLabel.Name = "TaxRegNoLabel";
            // 
            // TaxRegNoTxt
            // 
            resources.ApplyResources(this.TaxRegNoTxt, "TaxRegNoTxt");
            this.TaxRegNoTxt.Name = "TaxRegNoTxt";
            // 
            // RegNoTxt
            // 
            resources.ApplyResources(this.RegNoTxt, "RegNoTxt");
            this.RegNoTxt.Name = "RegNoTxt";
            // 
            // RegNoLabel
            // 
            resources.ApplyResources(this.RegNoLabel, "RegNoLabel");
            this.RegNoLabel.Name = "RegNoLabel";
            // 
            // CompNameTxt
            // 
            resources.ApplyResources(this.CompNameTxt, "CompNameTxt");
            this.CompNameTxt.Name = "CompNameTxt";
            // 
            // MerchantTxt
            // 
            resources.ApplyResources(this.MerchantTxt, "MerchantTxt");
            this.MerchantTxt.Name = "MerchantTxt";
            // 
            // MerchantLabl
            // 
            resources.ApplyResources(this.MerchantLabl, "MerchantLabl");
            this.MerchantLabl.Name = "MerchantLabl";
            // 
            // VenueTabControl
            // 
            this.VenueTabControl.Controls.Add(this.TabVenue);
            this.VenueTabControl.Controls.Add(this.TabBank);
            this.VenueTabControl.Controls.Add(this.TabInvoices);
            this.VenueTabControl.Controls.Add(this.TabImages);
            this.VenueTabControl.Controls.Add(this.tabGuestRegistrationSetup);
            this.VenueTabControl.Controls.Add(this.TabEnforcedFields);
            this.VenueTabControl.Controls.Add(this.TabSettings);
            this.VenueTabControl.Controls.Add(this.TabPosSettings);
            this.VenueTabControl.Controls.Add(this.TabSettings2);
            this.VenueTabControl.Controls.Add(this.tabPageAutoCancel);
            this.VenueTabControl.Controls.Add(this.TabSystem);
            this.VenueTabControl.Controls.Add(this.tabPageRemote);
            resources.ApplyResources(this.VenueTabControl, "VenueTabControl");
            this.VenueTabControl.Name = "VenueTabControl";
            this.VenueTabControl.SelectedIndex = 0;
            // 
            // TabInvoices
            // 
            this.TabInvoices.Controls.Add(this.groupBoxWaitlist);
            this.TabInvoices.Controls.Add(this.groupBoxQuotation);
            this.TabInvoices.Controls.Add(this.groupBoxDeposit);
            this.TabInvoices.Controls.Add(this.groupBoxProforma);
            this.TabInvoices.Controls.Add(this.groupBoxInvoice);
            this.TabInvoices.Controls.Add(this.richTextBoxCancelConfPolicy);
            this.TabInvoices.Controls.Add(this.label37);
            this.TabInvoices.Controls.Add(this.textBoxLevyHeading);
            this.TabInvoices.Controls.Add(this.labelLevyHeading);
            this.TabInvoices.Controls.Add(this.CancellationPolicyRichTextBox);
            this.TabInvoices.Controls.Add(this.label6);
            this.TabInvoices.Controls.Add(this.groupBoxPDFSettings);
            resources.ApplyResources(this.TabInvoices, "TabInvoices");
            this.TabInvoices.Name = "TabInvoices";
            this.TabInvoices.UseVisualStyleBackColor = true;
            // 
            // groupBoxWaitlist
            // 
            this.groupBoxWaitlist.Controls.Add(this.CancelWaitlistCheckBox);
            this.groupBoxWaitlist.Controls.Add(this.PackageWaitlistCheckBox);
            this.groupBoxWaitlist.Controls.Add(this.BankingWaitlistCheckBox);
            this.groupBoxWaitlist.Controls.Add(this.label3);
            this.groupBoxWaitlist.Controls.Add(this.WaitlistRichTextBox);
            this.groupBoxWaitlist.Controls.Add(this.label17);
            this.groupBoxWaitlist.Controls.Add(this.WaitlistTextBox);
            this.groupBoxWaitlist.Controls.Add(this.comboBoxWaitlistFormat);
            this.groupBoxWaitlist.Controls.Add(this.WordWaitlistTemplateComboBox);
            this.groupBoxWaitlist.Controls.Add(this.label46);
            this.groupBoxWaitlist.Controls.Add(this.label47);
            resources.ApplyResources(this.groupBoxWaitlist, "groupBoxWaitlist");
            this.groupBoxWaitlist.Name = "groupBoxWaitlist";
            this.groupBoxWaitlist.TabStop = false;
            // 
            // CancelWaitlistCheckBox
            // 
            resources.ApplyResources(this.CancelWaitlistCheckBox, "CancelWaitlistCheckBox");
            this.CancelWaitlistCheckBox.Name = "CancelWaitlistCheckBox";
            this.CancelWaitlistCheckBox.UseVisualStyleBackColor = true;
            // 
            // PackageWaitlistCheckBox
            // 
            resources.ApplyResources(this.PackageWaitlistCheckBox, "PackageWaitlistCheckBox");
            this.PackageWaitlistCheckBox.Name = "PackageWaitlistCheckBox";
            this.PackageWaitlistCheckBox.UseVisualStyleBackColor = true;
            // 
            // BankingWaitlistCheckBox
            // 
            resources.ApplyResources(this.BankingWaitlistCheckBox, "BankingWaitlistCheckBox");
            this.BankingWaitlistCheckBox.Name = "BankingWaitlistCheckBox";
            this.BankingWaitlistCheckBox.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // WaitlistRichTextBox
            // 
            resources.ApplyResources(this.WaitlistRichTextBox, "WaitlistRichTextBox");
            this.WaitlistRichTextBox.Name = "WaitlistRichTextBox";
            // 
            // label17
            // 
            resources.ApplyResources(this.label17, "label17");
            this.label17.Name = "label17";
            // 
            // WaitlistTextBox
            // 
            resources.ApplyResources(this.WaitlistTextBox, "WaitlistTextBox");
            this.WaitlistTextBox.Name = "WaitlistTextBox";
            // 
            // comboBoxWaitlistFormat
            // 
            resources.ApplyResources(this.comboBoxWaitlistFormat, "comboBoxWaitlistFormat");
            this.comboBoxWaitlistFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxWaitlistFormat.FormattingEnabled = true;
            this.comboBoxWaitlistFormat.Items.AddRange(new object[] {
            resources.GetString("comboBoxWaitlistFormat.Items"),
            resources.GetString("comboBoxWaitlistFormat.Items1"),
            resources.GetString("comboBoxWaitlistFormat.Items2"),
            resources.GetString("comboBoxWaitlistFormat.Items3")});
            this.comboBoxWaitlistFormat.Name = "comboBoxWaitlistFormat";
            this.comboBoxWaitlistFormat.SelectedIndexChanged += new System.EventHandler(this.comboBoxWaitlistFormat_SelectedIndexChanged);
            // 
            // WordWaitlistTemplateComboBox
            // 
            resources.ApplyResources(this.WordWaitlistTemplateComboBox, "WordWaitlistTemplateComboBox");
            this.WordWaitlistTemplateComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.WordWaitlistTemplateComboBox.Items.AddRange(new object[] {
            resources.GetString("WordWaitlistTemplateComboBox.Items"),
            resources.GetString("WordWaitlistTemplateComboBox.Items1"),
            resources.GetString("WordWaitlistTemplateComboBox.Items2"),
            resources.GetString("WordWaitlistTemplateComboBox.Items3"),
            resources.GetString("WordWaitlistTemplateComboBox.Items4"),
            resources.GetString("WordWaitlistTemplateComboBox.Items5")});
            this.WordWaitlistTemplateComboBox.Name = "WordWaitlistTemplateComboBox";
            // 
            // label46
            // 
            resources.ApplyResources(this.label46, "label46");
            this.label46.Name = "label46";
            // 
            // label47
            // 
            resources.ApplyResources(this.label47, "label47");
            this.label47.Name = "label47";
            // 
            // groupBoxQuotation
            // 
            this.groupBoxQuotation.Controls.Add(this.label44);
            this.groupBoxQuotation.Controls.Add(this.comboBoxQuotationFormat);
            this.groupBoxQuotation.Controls.Add(this.label45);
            this.groupBoxQuotation.Controls.Add(this.WordQuotationTemplateComboBox);
            this.groupBoxQuotation.Controls.Add(this.CancelQuotationCheckBox);
            this.groupBoxQuotation.Controls.Add(this.label4);
            this.groupBoxQuotation.Controls.Add(this.PackageQuoteCheckBox);
            this.groupBoxQuotation.Controls.Add(this.BankingQuotationCheckBox);
            this.groupBoxQuotation.Controls.Add(this.QuotationRichTextBox);
            this.groupBoxQuotation.Controls.Add(this.label16);
            this.groupBoxQuotation.Controls.Add(this.QuotationTextBox);
            resources.ApplyResources(this.groupBoxQuotation, "groupBoxQuotation");
            this.groupBoxQuotation.Name = "groupBoxQuotation";
            this.groupBoxQuotation.TabStop = false;
            // 
            // label44
            // 
            resources.ApplyResources(this.label44, "label44");
            this.label44.Name = "label44";
            // 
            // comboBoxQuotationFormat
            // 
            resources.ApplyResources(this.comboBoxQuotationFormat, "comboBoxQuotationFormat");
            this.comboBoxQuotationFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxQuotationFormat.FormattingEnabled = true;
            this.comboBoxQuotationFormat.Items.AddRange(new object[] {
            resources.GetString("comboBoxQuotationFormat.Items"),
            resources.GetString("comboBoxQuotationFormat.Items1"),
            resources.GetString("comboBoxQuotationFormat.Items2"),
            resources.GetString("comboBoxQuotationFormat.Items3")});
            this.comboBoxQuotationFormat.Name = "comboBoxQuotationFormat";
            this.comboBoxQuotationFormat.SelectedIndexChanged += new System.EventHandler(this.comboBoxQuotationFormat_SelectedIndexChanged);
            // 
            // label45
            // 
            resources.ApplyResources(this.label45, "label45");
            this.label45.Name = "label45";
            // 
            // WordQuotationTemplateComboBox
            // 
            resources.ApplyResources(this.WordQuotationTemplateComboBox, "WordQuotationTemplateComboBox");
            this.WordQuotationTemplateComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.WordQuotationTemplateComboBox.Items.AddRange(new object[] {
            resources.GetString("WordQuotationTemplateComboBox.Items"),
            resources.GetString("WordQuotationTemplateComboBox.Items1"),
            resources.GetString("WordQuotationTemplateComboBox.Items2"),
            resources.GetString("WordQuotationTemplateComboBox.Items3"),
            resources.GetString("WordQuotationTemplateComboBox.Items4"),
            resources.GetString("WordQuotationTemplateComboBox.Items5")});
            this.WordQuotationTemplateComboBox.Name = "WordQuotationTemplateComboBox";
            // 
            // CancelQuotationCheckBox
            // 
            resources.ApplyResources(this.CancelQuotationCheckBox, "CancelQuotationCheckBox");
            this.CancelQuotationCheckBox.Name = "CancelQuotationCheckBox";
            this.CancelQuotationCheckBox.UseVisualStyleBackColor = true;
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // PackageQuoteCheckBox
            // 
            resources.ApplyResources(this.PackageQuoteCheckBox, "PackageQuoteCheckBox");
            this.PackageQuoteCheckBox.Name = "PackageQuoteCheckBox";
            this.PackageQuoteCheckBox.UseVisualStyleBackColor = true;
            // 
            // BankingQuotationCheckBox
            // 
            resources.ApplyResources(this.BankingQuotationCheckBox, "BankingQuotationCheckBox");
            this.BankingQuotationCheckBox.Name = "BankingQuotationCheckBox";
            this.BankingQuotationCheckBox.UseVisualStyleBackColor = true;
            // 
            // QuotationRichTextBox
            // 
            resources.ApplyResources(this.QuotationRichTextBox, "QuotationRichTextBox");
            this.QuotationRichTextBox.Name = "QuotationRichTextBox";
            // 
            // label16
            // 
            resources.ApplyResources(this.label16, "label16");
            this.label16.Name = "label16";
            // 
            // QuotationTextBox
            // 
            resources.ApplyResources(this.QuotationTextBox, "QuotationTextBox");
            this.QuotationTextBox.Name = "QuotationTextBox";
            // 
            // groupBoxDeposit
            // 
            this.groupBoxDeposit.Controls.Add(this.label42);
            this.groupBoxDeposit.Controls.Add(this.comboBoxDepositFormat);
            this.groupBoxDeposit.Controls.Add(this.label43);
            this.groupBoxDeposit.Controls.Add(this.WordDepositTemplateComboBox);
            this.groupBoxDeposit.Controls.Add(this.CancelDepositCheckBox);
            this.groupBoxDeposit.Controls.Add(this.PackageDepositCheckBox);
            this.groupBoxDeposit.Controls.Add(this.BankingDepositCheckBox);
            this.groupBoxDeposit.Controls.Add(this.label5);
            this.groupBoxDeposit.Controls.Add(this.DepositRichTextBox);
            this.groupBoxDeposit.Controls.Add(this.label18);
            this.groupBoxDeposit.Controls.Add(this.DepositTextBox);
            resources.ApplyResources(this.groupBoxDeposit, "groupBoxDeposit");
            this.groupBoxDeposit.Name = "groupBoxDeposit";
            this.groupBoxDeposit.TabStop = false;
            // 
            // label42
            // 
            resources.ApplyResources(this.label42, "label42");
            this.label42.Name = "label42";
            // 
            // comboBoxDepositFormat
            // 
            resources.ApplyResources(this.comboBoxDepositFormat, "comboBoxDepositFormat");
            this.comboBoxDepositFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDepositFormat.FormattingEnabled = true;
            this.comboBoxDepositFormat.Items.AddRange(new object[] {
            resources.GetString("comboBoxDepositFormat.Items"),
            resources.GetString("comboBoxDepositFormat.Items1"),
            resources.GetString("comboBoxDepositFormat.Items2"),
            resources.GetString("comboBoxDepositFormat.Items3")});
            this.comboBoxDepositFormat.Name = "comboBoxDepositFormat";
            this.comboBoxDepositFormat.SelectedIndexChanged += new System.EventHandler(this.comboBoxDepositFormat_SelectedIndexChanged);
            // 
            // label43
            // 
            resources.ApplyResources(this.label43, "label43");
            this.label43.Name = "label43";
            // 
            // WordDepositTemplateComboBox
            // 
            resources.ApplyResources(this.WordDepositTemplateComboBox, "WordDepositTemplateComboBox");
            this.WordDepositTemplateComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.WordDepositTemplateComboBox.Items.AddRange(new object[] {
            resources.GetString("WordDepositTemplateComboBox.Items"),
            resources.GetString("WordDepositTemplateComboBox.Items1"),
            resources.GetString("WordDepositTemplateComboBox.Items2"),
            resources.GetString("WordDepositTemplateComboBox.Items3"),
            resources.GetString("WordDepositTemplateComboBox.Items4"),
            resources.GetString("WordDepositTemplateComboBox.Items5")});
            this.WordDepositTemplateComboBox.Name = "WordDepositTemplateComboBox";
            // 
            // CancelDepositCheckBox
            // 
            resources.ApplyResources(this.CancelDepositCheckBox, "CancelDepositCheckBox");
            this.CancelDepositCheckBox.Name = "CancelDepositCheckBox";
            this.CancelDepositCheckBox.UseVisualStyleBackColor = true;
            // 
            // PackageDepositCheckBox
            // 
            resources.ApplyResources(this.PackageDepositCheckBox, "PackageDepositCheckBox");
            this.PackageDepositCheckBox.Name = "PackageDepositCheckBox";
            this.PackageDepositCheckBox.UseVisualStyleBackColor = true;
            // 
            // BankingDepositCheckBox
            // 
            resources.ApplyResources(this.BankingDepositCheckBox, "BankingDepositCheckBox");
            this.BankingDepositCheckBox.Name = "BankingDepositCheckBox";
            this.BankingDepositCheckBox.UseVisualStyleBackColor = true;
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // DepositRichTextBox
            // 
            resources.ApplyResources(this.DepositRichTextBox, "DepositRichTextBox");
            this.DepositRichTextBox.Name = "DepositRichTextBox";
            // 
            // label18
            // 
            resources.ApplyResources(this.label18, "label18");
            this.label18.Name = "label18";
            // 
            // DepositTextBox
            // 
            resources.ApplyResources(this.DepositTextBox, "DepositTextBox");
            this.DepositTextBox.Name = "DepositTextBox";
            // 
            // groupBoxProforma
            // 
            this.groupBoxProforma.Controls.Add(this.label38);
            this.groupBoxProforma.Controls.Add(this.comboBoxProformaFormat);
            this.groupBoxProforma.Controls.Add(this.label39);
            this.groupBoxProforma.Controls.Add(this.WordProformaTemplateComboBox);
            this.groupBoxProforma.Controls.Add(this.ProFormaRichTextBox);
            this.groupBoxProforma.Controls.Add(this.PackageProFormaCheckBox);
            this.groupBoxProforma.Controls.Add(this.CancelProFormaCheckBox);
            this.groupBoxProforma.Controls.Add(this.BankingProFormaCheckBox);
            this.groupBoxProforma.Controls.Add(this.label8);
            this.groupBoxProforma.Controls.Add(this.ProFormaTextBox);
            this.groupBoxProforma.Controls.Add(this.label15);
            resources.ApplyResources(this.groupBoxProforma, "groupBoxProforma");
            this.groupBoxProforma.Name = "groupBoxProforma";
            this.groupBoxProforma.TabStop = false;
            // 
            // label38
            // 
            resources.ApplyResources(this.label38, "label38");
            this.label38.Name = "label38";
            // 
            // comboBoxProformaFormat
            // 
            resources.ApplyResources(this.comboBoxProformaFormat, "comboBoxProformaFormat");
            this.comboBoxProformaFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxProformaFormat.FormattingEnabled = true;
            this.comboBoxProformaFormat.Items.AddRange(new object[] {
            resources.GetString("comboBoxProformaFormat.Items"),
            resources.GetString("comboBoxProformaFormat.Items1"),
            resources.GetString("comboBoxProformaFormat.Items2"),
            resources.GetString("comboBoxProformaFormat.Items3")});
            this.comboBoxProformaFormat.Name = "comboBoxProformaFormat";
            this.comboBoxProformaFormat.SelectedIndexChanged += new System.EventHandler(this.comboBoxProformaFormat_SelectedIndexChanged);
            // 
            // label39
            // 
            resources.ApplyResources(this.label39, "label39");
            this.label39.Name = "label39";
            // 
            // WordProformaTemplateComboBox
            // 
            resources.ApplyResources(this.WordProformaTemplateComboBox, "WordProformaTemplateComboBox");
            this.WordProformaTemplateComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.WordProformaTemplateComboBox.Items.AddRange(new object[] {
            resources.GetString("WordProformaTemplateComboBox.Items"),
            resources.GetString("WordProformaTemplateComboBox.Items1"),
            resources.GetString("WordProformaTemplateComboBox.Items2"),
            resources.GetString("WordProformaTemplateComboBox.Items3"),
            resources.GetString("WordProformaTemplateComboBox.Items4"),
            resources.GetString("WordProformaTemplateComboBox.Items5")});
            this.WordProformaTemplateComboBox.Name = "WordProformaTemplateComboBox";
            // 
            // ProFormaRichTextBox
            // 
            resources.ApplyResources(this.ProFormaRichTextBox, "ProFormaRichTextBox");
            this.ProFormaRichTextBox.Name = "ProFormaRichTextBox";
            // 
            // PackageProFormaCheckBox
            // 
            resources.ApplyResources(this.PackageProFormaCheckBox, "PackageProFormaCheckBox");
            this.PackageProFormaCheckBox.Name = "PackageProFormaCheckBox";
            this.PackageProFormaCheckBox.UseVisualStyleBackColor = true;
            // 
            // CancelProFormaCheckBox
            // 
            resources.ApplyResources(this.CancelProFormaCheckBox, "CancelProFormaCheckBox");
            this.CancelProFormaCheckBox.Name = "CancelProFormaCheckBox";
            this.CancelProFormaCheckBox.UseVisualStyleBackColor = true;
            // 
            // BankingProFormaCheckBox
            // 
            resources.ApplyResources(this.BankingProFormaCheckBox, "BankingProFormaCheckBox");
            this.BankingProFormaCheckBox.Name = "BankingProFormaCheckBox";
            this.BankingProFormaCheckBox.UseVisualStyleBackColor = true;
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // ProFormaTextBox
            // 
            resources.ApplyResources(this.ProFormaTextBox, "ProFormaTextBox");
            this.ProFormaTextBox.Name = "ProFormaTextBox";
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.Name = "label15";
            // 
            // groupBoxInvoice
            // 
            this.groupBoxInvoice.Controls.Add(this.label40);
            this.groupBoxInvoice.Controls.Add(this.comboBoxInvoiceFormat);
            this.groupBoxInvoice.Controls.Add(this.label41);
            this.groupBoxInvoice.Controls.Add(this.WordInvoiceTemplateComboBox);
            this.groupBoxInvoice.Controls.Add(this.CancelInvoiceCheckBox);
            this.groupBoxInvoice.Controls.Add(this.PackageInvoiceCheckBox);
            this.groupBoxInvoice.Controls.Add(this.BankingInvoiceCheckBox);
            this.groupBoxInvoice.Controls.Add(this.label7);
            this.groupBoxInvoice.Controls.Add(this.InvoiceRichTextBox);
            this.groupBoxInvoice.Controls.Add(this.InvoiceTextBox);
            this.groupBoxInvoice.Controls.Add(this.label14);
            resources.ApplyResources(this.groupBoxInvoice, "groupBoxInvoice");
            this.groupBoxInvoice.Name = "groupBoxInvoice";
            this.groupBoxInvoice.TabStop = false;
            // 
            // label40
            // 
            resources.ApplyResources(this.label40, "label40");
            this.label40.Name = "label40";
            // 
            // comboBoxInvoiceFormat
            // 
            resources.ApplyResources(this.comboBoxInvoiceFormat, "comboBoxInvoiceFormat");
            this.comboBoxInvoiceFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxInvoiceFormat.FormattingEnabled = true;
            this.comboBoxInvoiceFormat.Items.AddRange(new object[] {
            resources.GetString("comboBoxInvoiceFormat.Items"),
            resources.GetString("comboBoxInvoiceFormat.Items1"),
            resources.GetString("comboBoxInvoiceFormat.Items2"),
            resources.GetString("comboBoxInvoiceFormat.Items3")});
            this.comboBoxInvoiceFormat.Name = "comboBoxInvoiceFormat";
            this.comboBoxInvoiceFormat.SelectedIndexChanged += new System.EventHandler(this.comboBoxInvoiceFormat_SelectedIndexChanged);
            // 
            // label41
            // 
            resources.ApplyResources(this.label41, "label41");
            this.label41.Name = "label41";
            // 
            // WordInvoiceTemplateComboBox
            // 
            resources.ApplyResources(this.WordInvoiceTemplateComboBox, "WordInvoiceTemplateComboBox");
            this.WordInvoiceTemplateComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.WordInvoiceTemplateComboBox.Items.AddRange(new object[] {
            resources.GetString("WordInvoiceTemplateComboBox.Items"),
            resources.GetString("WordInvoiceTemplateComboBox.Items1"),
            resources.GetString("WordInvoiceTemplateComboBox.Items2"),
            resources.GetString("WordInvoiceTemplateComboBox.Items3"),
            resources.GetString("WordInvoiceTemplateComboBox.Items4"),
            resources.GetString("WordInvoiceTemplateComboBox.Items5")});
            this.WordInvoiceTemplateComboBox.Name = "WordInvoiceTemplateComboBox";
            // 
            // CancelInvoiceCheckBox
            // 
            resources.ApplyResources(this.CancelInvoiceCheckBox, "CancelInvoiceCheckBox");
            this.CancelInvoiceCheckBox.Name = "CancelInvoiceCheckBox";
            this.CancelInvoiceCheckBox.UseVisualStyleBackColor = true;
            // 
            // PackageInvoiceCheckBox
            // 
            resources.ApplyResources(this.PackageInvoiceCheckBox, "PackageInvoiceCheckBox");
            this.PackageInvoiceCheckBox.Name = "PackageInvoiceCheckBox";
            this.PackageInvoiceCheckBox.UseVisualStyleBackColor = true;
            // 
            // BankingInvoiceCheckBox
            // 
            resources.ApplyResources(this.BankingInvoiceCheckBox, "BankingInvoiceCheckBox");
            this.BankingInvoiceCheckBox.Name = "BankingInvoiceCheckBox";
            this.BankingInvoiceCheckBox.UseVisualStyleBackColor = true;
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // InvoiceRichTextBox
            // 
            resources.ApplyResources(this.InvoiceRichTextBox, "InvoiceRichTextBox");
            this.InvoiceRichTextBox.Name = "InvoiceRichTextBox";
            // 
            // InvoiceTextBox
            // 
            resources.ApplyResources(this.InvoiceTextBox, "InvoiceTextBox");
            this.InvoiceTextBox.Name = "InvoiceTextBox";
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.Name = "label14";
            // 
            // richTextBoxCancelConfPolicy
            // 
            resources.ApplyResources(this.richTextBoxCancelConfPolicy, "richTextBoxCancelConfPolicy");
            this.richTextBoxCancelConfPolicy.Name = "richTextBoxCancelConfPolicy";
            // 
            // label37
            // 
            resources.ApplyResources(this.label37, "label37");
            this.label37.Name = "label37";
            // 
            // textBoxLevyHeading
            // 
            resources.ApplyResources(this.textBoxLevyHeading, "textBoxLevyHeading");
            this.textBoxLevyHeading.Name = "textBoxLevyHeading";
            // 
            // labelLevyHeading
            // 
            resources.ApplyResources(this.labelLevyHeading, "labelLevyHeading");
            this.labelLevyHeading.Name = "labelLevyHeading";
            // 
            // CancellationPolicyRichTextBox
            // 
            resources.ApplyResources(this.CancellationPolicyRichTextBox, "CancellationPolicyRichTextBox");
            this.CancellationPolicyRichTextBox.Name = "CancellationPolicyRichTextBox";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // groupBoxPDFSettings
            // 
            resources.ApplyResources(this.groupBoxPDFSettings, "groupBoxPDFSettings");
            this.groupBoxPDFSettings.Controls.Add(this.checkBoxShowRatePDF);
            this.groupBoxPDFSettings.Controls.Add(this.CheckBoxShowSummary);
            this.groupBoxPDFSettings.Controls.Add(this.checkBoxShowSubtotals);
            this.groupBoxPDFSettings.Controls.Add(this.checkBoxShowCustomHeader);
            this.groupBoxPDFSettings.Controls.Add(this.ConvertCustDocPDF);
            this.groupBoxPDFSettings.Name = "groupBoxPDFSettings";
            this.groupBoxPDFSettings.TabStop = false;
            // 
            // checkBoxShowRatePDF
            // 
            resources.ApplyResources(this.checkBoxShowRatePDF, "checkBoxShowRatePDF");
            this.checkBoxShowRatePDF.Name = "checkBoxShowRatePDF";
            this.checkBoxShowRatePDF.UseVisualStyleBackColor = true;
            // 
            // CheckBoxShowSummary
            // 
            resources.ApplyResources(this.CheckBoxShowSummary, "CheckBoxShowSummary");
            this.CheckBoxShowSummary.Name = "CheckBoxShowSummary";
            this.CheckBoxShowSummary.UseVisualStyleBackColor = true;
            // 
            // checkBoxShowSubtotals
            // 
            resources.ApplyResources(this.checkBoxShowSubtotals, "checkBoxShowSubtotals");
            this.checkBoxShowSubtotals.Name = "checkBoxShowSubtotals";
            this.checkBoxShowSubtotals.UseVisualStyleBackColor = true;
            // 
            // checkBoxShowCustomHeader
            // 
            resources.ApplyResources(this.checkBoxShowCustomHeader, "checkBoxShowCustomHeader");
            this.checkBoxShowCustomHeader.Name = "checkBoxShowCustomHeader";
            this.checkBoxShowCustomHeader.UseVisualStyleBackColor = true;
            // 
            // ConvertCustDocPDF
            // 
            resources.ApplyResources(this.ConvertCustDocPDF, "ConvertCustDocPDF");
            this.ConvertCustDocPDF.Name = "ConvertCustDocPDF";
            this.ConvertCustDocPDF.UseVisualStyleBackColor = true;
            // 
            // TabImages
            // 
            this.TabImages.Controls.Add(this.ImagesTabControl);
            resources.ApplyResources(this.TabImages, "TabImages");
            this.TabImages.Name = "TabImages";
            this.TabImages.UseVisualStyleBackColor = true;
            // 
            // ImagesTabControl
            // 
            resources.ApplyResources(this.ImagesTabControl, "ImagesTabControl");
            this.ImagesTabControl.Controls.Add(this.LogoTabPage);
            this.ImagesTabControl.Controls.Add(this.MapTabPage);
            this.ImagesTabControl.Controls.Add(this.BrochureTabPage);
            this.ImagesTabControl.Controls.Add(this.WatermarkTabPage);
            this.ImagesTabControl.Name = "ImagesTabControl";
            this.ImagesTabControl.SelectedIndex = 0;
            // 
            // LogoTabPage
            // 
            this.LogoTabPage.Controls.Add(this.LogoGroupBox);
            resources.ApplyResources(this.LogoTabPage, "LogoTabPage");
            this.LogoTabPage.Name = "LogoTabPage";
            // 
            // LogoGroupBox
            // 
            this.LogoGroupBox.Controls.Add(this.LogoPictureBox);
            resources.ApplyResources(this.LogoGroupBox, "LogoGroupBox");
            this.LogoGroupBox.Name = "LogoGroupBox";
            this.LogoGroupBox.TabStop = false;
            // 
            // LogoPictureBox
            // 
            this.LogoPictureBox.BackColor = System.Drawing.Color.WhiteSmoke;
            this.LogoPictureBox.ContextMenu = this.PictureContextMenu;
            resources.ApplyResources(this.LogoPictureBox, "LogoPictureBox");
            this.LogoPictureBox.Name = "LogoPictureBox";
            this.LogoPictureBox.TabStop = false;
            // 
            // PictureContextMenu
            // 
            this.PictureContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.AddMenuItem,
            this.RemoveMenuItem});
            this.PictureContextMenu.Popup += new System.EventHandler(this.PictureContextMenu_Popup);
            // 
            // AddMenuItem
            // 
            this.AddMenuItem.Index = 0;
            resources.ApplyResources(this.AddMenuItem, "AddMenuItem");
            this.AddMenuItem.Click += new System.EventHandler(this.AddMenuItem_Click);
            // 
            // RemoveMenuItem
            // 
            this.RemoveMenuItem.Index = 1;
            resources.ApplyResources(this.RemoveMenuItem, "RemoveMenuItem");
            this.RemoveMenuItem.Click += new System.EventHandler(this.RemoveMenuItem_Click);
            // 
            // MapTabPage
            // 
            this.MapTabPage.Controls.Add(this.MapGroupBox);
            resources.ApplyResources(this.MapTabPage, "MapTabPage");
            this.MapTabPage.Name = "MapTabPage";
            // 
            // MapGroupBox
            // 
            this.MapGroupBox.Controls.Add(this.MapPictureBox);
            resources.ApplyResources(this.MapGroupBox, "MapGroupBox");
            this.MapGroupBox.Name = "MapGroupBox";
            this.MapGroupBox.TabStop = false;
            // 
            // MapPictureBox
            // 
            this.MapPictureBox.BackColor = System.Drawing.Color.WhiteSmoke;
            this.MapPictureBox.ContextMenu = this.PictureContextMenu;
            resources.ApplyResources(this.MapPictureBox, "MapPictureBox");
            this.MapPictureBox.Name = "MapPictureBox";
            this.MapPictureBox.TabStop = false;
            // 
            // BrochureTabPage
            // 
            this.BrochureTabPage.Controls.Add(this.BrochureGroupBox);
            resources.ApplyResources(this.BrochureTabPage, "BrochureTabPage");
            this.BrochureTabPage.Name = "BrochureTabPage";
            // 
            // BrochureGroupBox
            // 
            this.BrochureGroupBox.Controls.Add(this.BrochurePictureBox);
            resources.ApplyResources(this.BrochureGroupBox, "BrochureGroupBox");
            this.BrochureGroupBox.Name = "BrochureGroupBox";
            this.BrochureGroupBox.TabStop = false;
            // 
            // BrochurePictureBox
            // 
            this.BrochurePictureBox.BackColor = System.Drawing.Color.WhiteSmoke;
            this.BrochurePictureBox.ContextMenu = this.PictureContextMenu;
            resources.ApplyResources(this.BrochurePictureBox, "BrochurePictureBox");
            this.BrochurePictureBox.Name = "BrochurePictureBox";
            this.BrochurePictureBox.TabStop = false;
            // 
            // WatermarkTabPage
            // 
            this.WatermarkTabPage.Controls.Add(this.WatermarkGroupBox);
            resources.ApplyResources(this.WatermarkTabPage, "WatermarkTabPage");
            this.WatermarkTabPage.Name = "WatermarkTabPage";
            // 
            // WatermarkGroupBox
            // 
            this.WatermarkGroupBox.Controls.Add(this.WatermarkPictureBox);
            resources.ApplyResources(this.WatermarkGroupBox, "WatermarkGroupBox");
            this.WatermarkGroupBox.Name = "WatermarkGroupBox";
            this.WatermarkGroupBox.TabStop = false;
            // 
            // WatermarkPictureBox
            // 
            this.WatermarkPictureBox.BackColor = System.Drawing.Color.WhiteSmoke;
            this.WatermarkPictureBox.ContextMenu = this.PictureContextMenu;
            resources.ApplyResources(this.WatermarkPictureBox, "WatermarkPictureBox");
            this.WatermarkPictureBox.Name = "WatermarkPictureBox";
            this.WatermarkPictureBox.TabStop = false;
            // 
            // tabGuestRegistrationSetup
            // 
            this.tabGuestRegistrationSetup.Controls.Add(this.GOAlabel);
            this.tabGuestRegistrationSetup.Controls.Add(this.GOARichTextBox);
            this.tabGuestRegistrationSetup.Controls.Add(this.IndemnityRichTextBox);
            this.tabGuestRegistrationSetup.Controls.Add(this.IndemnityLabel);
            this.tabGuestRegistrationSetup.Controls.Add(this.GuestRegFormGroupBox);
            resources.ApplyResources(this.tabGuestRegistrationSetup, "tabGuestRegistrationSetup");
            this.tabGuestRegistrationSetup.Name = "tabGuestRegistrationSetup";
            this.tabGuestRegistrationSetup.UseVisualStyleBackColor = true;
            // 
            // GOAlabel
            // 
            resources.ApplyResources(this.GOAlabel, "GOAlabel");
            this.GOAlabel.Name = "GOAlabel";
            // 
            // GOARichTextBox
            // 
            resources.ApplyResources(this.GOARichTextBox, "GOARichTextBox");
            this.GOARichTextBox.Name = "GOARichTextBox";
            // 
            // IndemnityRichTextBox
            // 
            resources.ApplyResources(this.IndemnityRichTextBox, "IndemnityRichTextBox");
            this.IndemnityRichTextBox.Name = "IndemnityRichTextBox";
            // 
            // IndemnityLabel
            // 
            resources.ApplyResources(this.IndemnityLabel, "IndemnityLabel");
            this.IndemnityLabel.Name = "IndemnityLabel";
            // 
            // GuestRegFormGroupBox
            // 
            this.GuestRegFormGroupBox.Controls.Add(this.tickAllGuestRegistrationFormButton);
            this.GuestRegFormGroupBox.Controls.Add(this.unTickAllGuestRegistrationFormButton);
            this.GuestRegFormGroupBox.Controls.Add(this.guestRegFormDataGridView);
            resources.ApplyResources(this.GuestRegFormGroupBox, "GuestRegFormGroupBox");
            this.GuestRegFormGroupBox.Name = "GuestRegFormGroupBox";
            this.GuestRegFormGroupBox.TabStop = false;
            // 
            // tickAllGuestRegistrationFormButton
            // 
            resources.ApplyResources(this.tickAllGuestRegistrationFormButton, "tickAllGuestRegistrationFormButton");
            this.tickAllGuestRegistrationFormButton.Name = "tickAllGuestRegistrationFormButton";
            this.tickAllGuestRegistrationFormButton.UseVisualStyleBackColor = true;
            this.tickAllGuestRegistrationFormButton.Click += new System.EventHandler(this.tickAllGuestRegistrationFormButton_Click);
            // 
            // unTickAllGuestRegistrationFormButton
            // 
            resources.ApplyResources(this.unTickAllGuestRegistrationFormButton, "unTickAllGuestRegistrationFormButton");
            this.unTickAllGuestRegistrationFormButton.Name = "unTickAllGuestRegistrationFormButton";
            this.unTickAllGuestRegistrationFormButton.UseVisualStyleBackColor = true;
            this.unTickAllGuestRegistrationFormButton.Click += new System.EventHandler(this.unTickAllGuestRegistrationFormButton_Click);
            // 
            // guestRegFormDataGridView
            // 
            this.guestRegFormDataGridView.AllowUserToAddRows = false;
            this.guestRegFormDataGridView.AllowUserToDeleteRows = false;
            this.guestRegFormDataGridView.AllowUserToResizeColumns = false;
            this.guestRegFormDataGridView.AllowUserToResizeRows = false;
            this.guestRegFormDataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.guestRegFormDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.guestRegFormDataGridView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.guestRegFormDataGridView.GridColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.guestRegFormDataGridView, "guestRegFormDataGridView");
            this.guestRegFormDataGridView.MultiSelect = false;
            this.guestRegFormDataGridView.Name = "guestRegFormDataGridView";
            this.guestRegFormDataGridView.RowHeadersVisible = false;
            this.guestRegFormDataGridView.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.guestRegFormDataGridView_CellContentClick);
            this.guestRegFormDataGridView.CellContentDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.guestRegFormDataGridView_CellContentDoubleClick);
            this.guestRegFormDataGridView.DataBindingComplete += new System.Windows.Forms.DataGridViewBindingCompleteEventHandler(this.setGuestFormCheckBocValues);
            // 
            // TabEnforcedFields
            // 
            this.TabEnforcedFields.Controls.Add(this.checkBoxEnforceOnCheckIn);
            this.TabEnforcedFields.Controls.Add(this.groupBoxReservation);
            this.TabEnforcedFields.Controls.Add(this.groupBoxGuest);
            resources.ApplyResources(this.TabEnforcedFields, "TabEnforcedFields");
            this.TabEnforcedFields.Name = "TabEnforcedFields";
            this.TabEnforcedFields.UseVisualStyleBackColor = true;
            // 
            // checkBoxEnforceOnCheckIn
            // 
            resources.ApplyResources(this.checkBoxEnforceOnCheckIn, "checkBoxEnforceOnCheckIn");
            this.checkBoxEnforceOnCheckIn.Name = "checkBoxEnforceOnCheckIn";
            // 
            // groupBoxReservation
            // 
            resources.ApplyResources(this.groupBoxReservation, "groupBoxReservation");
            this.groupBoxReservation.Controls.Add(this.checkBoxVouchNum);
            this.groupBoxReservation.Controls.Add(this.checkBoxReservationText4);
            this.groupBoxReservation.Controls.Add(this.checkBoxBussSource);
            this.groupBoxReservation.Controls.Add(this.checkBoxReservationText3);
            this.groupBoxReservation.Controls.Add(this.checkBoxReason);
            this.groupBoxReservation.Controls.Add(this.checkBoxReservationText2);
            this.groupBoxReservation.Controls.Add(this.checkBoxReservationText1);
            this.groupBoxReservation.Name = "groupBoxReservation";
            this.groupBoxReservation.TabStop = false;
            // 
            // checkBoxVouchNum
            // 
            resources.ApplyResources(this.checkBoxVouchNum, "checkBoxVouchNum");
            this.checkBoxVouchNum.Name = "checkBoxVouchNum";
            // 
            // checkBoxReservationText4
            // 
            resources.ApplyResources(this.checkBoxReservationText4, "checkBoxReservationText4");
            this.checkBoxReservationText4.Name = "checkBoxReservationText4";
            // 
            // checkBoxBussSource
            // 
            resources.ApplyResources(this.checkBoxBussSource, "checkBoxBussSource");
            this.checkBoxBussSource.Name = "checkBoxBussSource";
            // 
            // checkBoxReservationText3
            // 
            resources.ApplyResources(this.checkBoxReservationText3, "checkBoxReservationText3");
            this.checkBoxReservationText3.Name = "checkBoxReservationText3";
            // 
            // checkBoxReason
            // 
            resources.ApplyResources(this.checkBoxReason, "checkBoxReason");
            this.checkBoxReason.Name = "checkBoxReason";
            // 
            // checkBoxReservationText2
            // 
            resources.ApplyResources(this.checkBoxReservationText2, "checkBoxReservationText2");
            this.checkBoxReservationText2.Name = "checkBoxReservationText2";
            // 
            // checkBoxReservationText1
            // 
            resources.ApplyResources(this.checkBoxReservationText1, "checkBoxReservationText1");
            this.checkBoxReservationText1.Name = "checkBoxReservationText1";
            // 
            // groupBoxGuest
            // 
            resources.ApplyResources(this.groupBoxGuest, "groupBoxGuest");
            this.groupBoxGuest.Controls.Add(this.checkBoxProvinceState);
            this.groupBoxGuest.Controls.Add(this.checkBoxFax);
            this.groupBoxGuest.Controls.Add(this.checkBoxFname);
            this.groupBoxGuest.Controls.Add(this.checkBoxMobile);
            this.groupBoxGuest.Controls.Add(this.checkBoxLname);
            this.groupBoxGuest.Controls.Add(this.checkBoxContactText2);
            this.groupBoxGuest.Controls.Add(this.checkBoxTelNo);
            this.groupBoxGuest.Controls.Add(this.checkBoxContactText1);
            this.groupBoxGuest.Controls.Add(this.checkBoxEmail);
            this.groupBoxGuest.Controls.Add(this.checkBoxNationality);
            this.groupBoxGuest.Controls.Add(this.checkBoxCarReg1);
            this.groupBoxGuest.Name = "groupBoxGuest";
            this.groupBoxGuest.TabStop = false;
            // 
            // checkBoxProvinceState
            // 
            resources.ApplyResources(this.checkBoxProvinceState, "checkBoxProvinceState");
            this.checkBoxProvinceState.Name = "checkBoxProvinceState";
            // 
            // checkBoxFax
            // 
            resources.ApplyResources(this.checkBoxFax, "checkBoxFax");
            this.checkBoxFax.Name = "checkBoxFax";
            // 
            // checkBoxFname
            // 
            resources.ApplyResources(this.checkBoxFname, "checkBoxFname");
            this.checkBoxFname.Name = "checkBoxFname";
            // 
            // checkBoxMobile
            // 
            resources.ApplyResources(this.checkBoxMobile, "checkBoxMobile");
            this.checkBoxMobile.Name = "checkBoxMobile";
            // 
            // checkBoxLname
            // 
            resources.ApplyResources(this.checkBoxLname, "checkBoxLname");
            this.checkBoxLname.Name = "checkBoxLname";
            // 
            // checkBoxContactText2
            // 
            resources.ApplyResources(this.checkBoxContactText2, "checkBoxContactText2");
            this.checkBoxContactText2.Name = "checkBoxContactText2";
            // 
            // checkBoxTelNo
            // 
            resources.ApplyResources(this.checkBoxTelNo, "checkBoxTelNo");
            this.checkBoxTelNo.Name = "checkBoxTelNo";
            // 
            // checkBoxContactText1
            // 
            resources.ApplyResources(this.checkBoxContactText1, "checkBoxContactText1");
            this.checkBoxContactText1.Name = "checkBoxContactText1";
            // 
            // checkBoxEmail
            // 
            resources.ApplyResources(this.checkBoxEmail, "checkBoxEmail");
            this.checkBoxEmail.Name = "checkBoxEmail";
            // 
            // checkBoxNationality
            // 
            resources.ApplyResources(this.checkBoxNationality, "checkBoxNationality");
            this.checkBoxNationality.Name = "checkBoxNationality";
            // 
            // checkBoxCarReg1
            // 
            resources.ApplyResources(this.checkBoxCarReg1, "checkBoxCarReg1");
            this.checkBoxCarReg1.Name = "checkBoxCarReg1";
            // 
            // TabSettings
            // 
            this.TabSettings.Controls.Add(this.groupBoxActiveCampaign);
            this.TabSettings.Controls.Add(this.BDCSurvGroupBox);
            this.TabSettings.Controls.Add(this.groupBox5);
            this.TabSettings.Controls.Add(this.groupBox4);
            this.TabSettings.Controls.Add(this.eGuestSurvgroupBox);
            this.TabSettings.Controls.Add(this.SurveygroupBox);
            this.TabSettings.Controls.Add(this.AnniversaryMessagegroupBox);
            this.TabSettings.Controls.Add(this.BirthdayMessagegroupBox);
            this.TabSettings.Controls.Add(this.checkBoxSmallForms);
            this.TabSettings.Controls.Add(this.ComboBox_Country);
            this.TabSettings.Controls.Add(this.NationalityLabel);
            this.TabSettings.Controls.Add(this.TitleLabel);
            this.TabSettings.Controls.Add(this.TitleComboBox);
            this.TabSettings.Controls.Add(this.label11);
            this.TabSettings.Controls.Add(this.ContactText2TextBox);
            this.TabSettings.Controls.Add(this.TentativeLabel);
            this.TabSettings.Controls.Add(this.label10);
            this.TabSettings.Controls.Add(this.UserCatLabel);
            this.TabSettings.Controls.Add(this.ContactText1TextBox);
            this.TabSettings.Controls.Add(this.UserCatTextBox);
            this.TabSettings.Controls.Add(this.TentativeTextBox);
            this.TabSettings.Controls.Add(this.Child2TextBox);
            this.TabSettings.Controls.Add(this.Child1TextBox);
            this.TabSettings.Controls.Add(this.ResponsibleTextBox);
            this.TabSettings.Controls.Add(this.Child1Label);
            this.TabSettings.Controls.Add(this.ResponsibleLabel);
            this.TabSettings.Controls.Add(this.Child2Label);
            this.TabSettings.Controls.Add(this.UserText3TextBox);
            this.TabSettings.Controls.Add(this.Child3Label);
            this.TabSettings.Controls.Add(this.UserText2TextBox);
            this.TabSettings.Controls.Add(this.Child3TextBox);
            this.TabSettings.Controls.Add(this.UserText1TextBox);
            this.TabSettings.Controls.Add(this.UserText1Label);
            this.TabSettings.Controls.Add(this.UserText3Label);
            this.TabSettings.Controls.Add(this.UserText2Label);
            resources.ApplyResources(this.TabSettings, "TabSettings");
            this.TabSettings.Name = "TabSettings";
            this.TabSettings.UseVisualStyleBackColor = true;
            // 
            // groupBoxActiveCampaign
            // 
            this.groupBoxActiveCampaign.Controls.Add(this.label21);
            this.groupBoxActiveCampaign.Controls.Add(this.labelActiveCampaignAccName);
            this.groupBoxActiveCampaign.Controls.Add(this.textBoxActCampAPIKey);
            this.groupBoxActiveCampaign.Controls.Add(this.textBoxActiveCampAccName);
            resources.ApplyResources(this.groupBoxActiveCampaign, "groupBoxActiveCampaign");
            this.groupBoxActiveCampaign.Name = "groupBoxActiveCampaign";
            this.groupBoxActiveCampaign.TabStop = false;
            // 
            // label21
            // 
            resources.ApplyResources(this.label21, "label21");
            this.label21.Name = "label21";
            // 
            // labelActiveCampaignAccName
            // 
            resources.ApplyResources(this.labelActiveCampaignAccName, "labelActiveCampaignAccName");
            this.labelActiveCampaignAccName.Name = "labelActiveCampaignAccName";
            // 
            // textBoxActCampAPIKey
            // 
            resources.ApplyResources(this.textBoxActCampAPIKey, "textBoxActCampAPIKey");
            this.textBoxActCampAPIKey.Name = "textBoxActCampAPIKey";
            // 
            // textBoxActiveCampAccName
            // 
            resources.ApplyResources(this.textBoxActiveCampAccName, "textBoxActiveCampAccName");
            this.textBoxActiveCampAccName.Name = "textBoxActiveCampAccName";
            // 
            // BDCSurvGroupBox
            // 
            this.BDCSurvGroupBox.Controls.Add(this.buttonCheckBDCReviews);
            this.BDCSurvGroupBox.Controls.Add(this.comboBoxBDCReviewuser);
            this.BDCSurvGroupBox.Controls.Add(this.labelBDCReviewEmployee);
            resources.ApplyResources(this.BDCSurvGroupBox, "BDCSurvGroupBox");
            this.BDCSurvGroupBox.Name = "BDCSurvGroupBox";
            this.BDCSurvGroupBox.TabStop = false;
            // 
            // buttonCheckBDCReviews
            // 
            resources.ApplyResources(this.buttonCheckBDCReviews, "buttonCheckBDCReviews");
            this.buttonCheckBDCReviews.Name = "buttonCheckBDCReviews";
            this.buttonCheckBDCReviews.UseVisualStyleBackColor = true;
            this.buttonCheckBDCReviews.Click += new System.EventHandler(this.buttonCheckBDCReviews_Click);
            // 
            // comboBoxBDCReviewuser
            // 
            resources.ApplyResources(this.comboBoxBDCReviewuser, "comboBoxBDCReviewuser");
            this.comboBoxBDCReviewuser.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxBDCReviewuser.Name = "comboBoxBDCReviewuser";
            // 
            // labelBDCReviewEmployee
            // 
            resources.ApplyResources(this.labelBDCReviewEmployee, "labelBDCReviewEmployee");
            this.labelBDCReviewEmployee.Name = "labelBDCReviewEmployee";
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.label26);
            this.groupBox5.Controls.Add(this.label29);
            this.groupBox5.Controls.Add(this.EverlyticAPIKeyTextBox);
            this.groupBox5.Controls.Add(this.EverlyticUserNameTextBox);
            resources.ApplyResources(this.groupBox5, "groupBox5");
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.TabStop = false;
            // 
            // label26
            // 
            resources.ApplyResources(this.label26, "label26");
            this.label26.Name = "label26";
            // 
            // label29
            // 
            resources.ApplyResources(this.label29, "label29");
            this.label29.Name = "label29";
            // 
            // EverlyticAPIKeyTextBox
            // 
            resources.ApplyResources(this.EverlyticAPIKeyTextBox, "EverlyticAPIKeyTextBox");
            this.EverlyticAPIKeyTextBox.Name = "EverlyticAPIKeyTextBox";
            // 
            // EverlyticUserNameTextBox
            // 
            resources.ApplyResources(this.EverlyticUserNameTextBox, "EverlyticUserNameTextBox");
            this.EverlyticUserNameTextBox.Name = "EverlyticUserNameTextBox";
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.label27);
            this.groupBox4.Controls.Add(this.label28);
            this.groupBox4.Controls.Add(this.RevinatePasswordTextBox);
            this.groupBox4.Controls.Add(this.RevinateUsernameTextBox);
            resources.ApplyResources(this.groupBox4, "groupBox4");
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.TabStop = false;
            // 
            // label27
            // 
            resources.ApplyResources(this.label27, "label27");
            this.label27.Name = "label27";
            // 
            // label28
            // 
            resources.ApplyResources(this.label28, "label28");
            this.label28.Name = "label28";
            // 
            // RevinatePasswordTextBox
            // 
            resources.ApplyResources(this.RevinatePasswordTextBox, "RevinatePasswordTextBox");
            this.RevinatePasswordTextBox.Name = "RevinatePasswordTextBox";
            // 
            // RevinateUsernameTextBox
            // 
            resources.ApplyResources(this.RevinateUsernameTextBox, "RevinateUsernameTextBox");
            this.RevinateUsernameTextBox.Name = "RevinateUsernameTextBox";
            // 
            // eGuestSurvgroupBox
            // 
            this.eGuestSurvgroupBox.Controls.Add(this.EstIDlabel);
            this.eGuestSurvgroupBox.Controls.Add(this.PWDlabel);
            this.eGuestSurvgroupBox.Controls.Add(this.UIDlabel);
            this.eGuestSurvgroupBox.Controls.Add(this.eGuestEstIDtextBox);
            this.eGuestSurvgroupBox.Controls.Add(this.eGuestPasswordtextBox);
            this.eGuestSurvgroupBox.Controls.Add(this.eGuestUserIDtextBox);
            resources.ApplyResources(this.eGuestSurvgroupBox, "eGuestSurvgroupBox");
            this.eGuestSurvgroupBox.Name = "eGuestSurvgroupBox";
            this.eGuestSurvgroupBox.TabStop = false;
            // 
            // EstIDlabel
            // 
            resources.ApplyResources(this.EstIDlabel, "EstIDlabel");
            this.EstIDlabel.Name = "EstIDlabel";
            // 
            // PWDlabel
            // 
            resources.ApplyResources(this.PWDlabel, "PWDlabel");
            this.PWDlabel.Name = "PWDlabel";
            // 
            // UIDlabel
            // 
            resources.ApplyResources(this.UIDlabel, "UIDlabel");
            this.UIDlabel.Name = "UIDlabel";
            // 
            // eGuestEstIDtextBox
            // 
            resources.ApplyResources(this.eGuestEstIDtextBox, "eGuestEstIDtextBox");
            this.eGuestEstIDtextBox.Name = "eGuestEstIDtextBox";
            // 
            // eGuestPasswordtextBox
            // 
            resources.ApplyResources(this.eGuestPasswordtextBox, "eGuestPasswordtextBox");
            this.eGuestPasswordtextBox.Name = "eGuestPasswordtextBox";
            // 
            // eGuestUserIDtextBox
            // 
            resources.ApplyResources(this.eGuestUserIDtextBox, "eGuestUserIDtextBox");
            this.eGuestUserIDtextBox.Name = "eGuestUserIDtextBox";
            // 
            // SurveygroupBox
            // 
            this.SurveygroupBox.Controls.Add(this.label12);
            this.SurveygroupBox.Controls.Add(this.SurveyEmailTextBox);
            resources.ApplyResources(this.SurveygroupBox, "SurveygroupBox");
            this.SurveygroupBox.Name = "SurveygroupBox";
            this.SurveygroupBox.TabStop = false;
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // SurveyEmailTextBox
            // 
            resources.ApplyResources(this.SurveyEmailTextBox, "SurveyEmailTextBox");
            this.SurveyEmailTextBox.Name = "SurveyEmailTextBox";
            // 
            // AnniversaryMessagegroupBox
            // 
            this.AnniversaryMessagegroupBox.Controls.Add(this.label24);
            this.AnniversaryMessagegroupBox.Controls.Add(this.AnniversaryEmailSubjectBox);
            this.AnniversaryMessagegroupBox.Controls.Add(this.AnniversaryMessageBox);
            this.AnniversaryMessagegroupBox.Controls.Add(this.label23);
            resources.ApplyResources(this.AnniversaryMessagegroupBox, "AnniversaryMessagegroupBox");
            this.AnniversaryMessagegroupBox.Name = "AnniversaryMessagegroupBox";
            this.AnniversaryMessagegroupBox.TabStop = false;
            // 
            // label24
            // 
            resources.ApplyResources(this.label24, "label24");
            this.label24.Name = "label24";
            // 
            // AnniversaryEmailSubjectBox
            // 
            resources.ApplyResources(this.AnniversaryEmailSubjectBox, "AnniversaryEmailSubjectBox");
            this.AnniversaryEmailSubjectBox.Name = "AnniversaryEmailSubjectBox";
            // 
            // AnniversaryMessageBox
            // 
            resources.ApplyResources(this.AnniversaryMessageBox, "AnniversaryMessageBox");
            this.AnniversaryMessageBox.Name = "AnniversaryMessageBox";
            // 
            // label23
            // 
            resources.ApplyResources(this.label23, "label23");
            this.label23.Name = "label23";
            // 
            // BirthdayMessagegroupBox
            // 
            this.BirthdayMessagegroupBox.Controls.Add(this.label25);
            this.BirthdayMessagegroupBox.Controls.Add(this.BirthdayEmailSubjectBox);
            this.BirthdayMessagegroupBox.Controls.Add(this.BirthdayMessageBox);
            this.BirthdayMessagegroupBox.Controls.Add(this.label13);
            resources.ApplyResources(this.BirthdayMessagegroupBox, "BirthdayMessagegroupBox");
            this.BirthdayMessagegroupBox.Name = "BirthdayMessagegroupBox";
            this.BirthdayMessagegroupBox.TabStop = false;
            // 
            // label25
            // 
            resources.ApplyResources(this.label25, "label25");
            this.label25.Name = "label25";
            // 
            // BirthdayEmailSubjectBox
            // 
            resources.ApplyResources(this.BirthdayEmailSubjectBox, "BirthdayEmailSubjectBox");
            this.BirthdayEmailSubjectBox.Name = "BirthdayEmailSubjectBox";
            // 
            // BirthdayMessageBox
            // 
            resources.ApplyResources(this.BirthdayMessageBox, "BirthdayMessageBox");
            this.BirthdayMessageBox.Name = "BirthdayMessageBox";
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // 
            // checkBoxSmallForms
            // 
            this.checkBoxSmallForms.Cursor = System.Windows.Forms.Cursors.Default;
            this.checkBoxSmallForms.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.checkBoxSmallForms, "checkBoxSmallForms");
            this.checkBoxSmallForms.Name = "checkBoxSmallForms";
            this.checkBoxSmallForms.UseVisualStyleBackColor = true;
            // 
            // ComboBox_Country
            // 
            resources.ApplyResources(this.ComboBox_Country, "ComboBox_Country");
            this.ComboBox_Country.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.ComboBox_Country.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.ComboBox_Country.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ComboBox_Country.Name = "ComboBox_Country";
            // 
            // NationalityLabel
            // 
            resources.ApplyResources(this.NationalityLabel, "NationalityLabel");
            this.NationalityLabel.Name = "NationalityLabel";
            // 
            // TitleLabel
            // 
            resources.ApplyResources(this.TitleLabel, "TitleLabel");
            this.TitleLabel.Name = "TitleLabel";
            // 
            // TitleComboBox
            // 
            resources.ApplyResources(this.TitleComboBox, "TitleComboBox");
            this.TitleComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.TitleComboBox.Name = "TitleComboBox";
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // ContactText2TextBox
            // 
            resources.ApplyResources(this.ContactText2TextBox, "ContactText2TextBox");
            this.ContactText2TextBox.Name = "ContactText2TextBox";
            // 
            // TentativeLabel
            // 
            resources.ApplyResources(this.TentativeLabel, "TentativeLabel");
            this.TentativeLabel.Name = "TentativeLabel";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // UserCatLabel
            // 
            resources.ApplyResources(this.UserCatLabel, "UserCatLabel");
            this.UserCatLabel.Name = "UserCatLabel";
            // 
            // ContactText1TextBox
            // 
            resources.ApplyResources(this.ContactText1TextBox, "ContactText1TextBox");
            this.ContactText1TextBox.Name = "ContactText1TextBox";
            // 
            // UserCatTextBox
            // 
            resources.ApplyResources(this.UserCatTextBox, "UserCatTextBox");
            this.UserCatTextBox.Name = "UserCatTextBox";
            // 
            // TentativeTextBox
            // 
            resources.ApplyResources(this.TentativeTextBox, "TentativeTextBox");
            this.TentativeTextBox.Name = "TentativeTextBox";
            // 
            // Child2TextBox
            // 
            resources.ApplyResources(this.Child2TextBox, "Child2TextBox");
            this.Child2TextBox.Name = "Child2TextBox";
            // 
            // Child1TextBox
            // 
            resources.ApplyResources(this.Child1TextBox, "Child1TextBox");
            this.Child1TextBox.Name = "Child1TextBox";
            // 
            // ResponsibleTextBox
            // 
            resources.ApplyResources(this.ResponsibleTextBox, "ResponsibleTextBox");
            this.ResponsibleTextBox.Name = "ResponsibleTextBox";
            // 
            // Child1Label
            // 
            resources.ApplyResources(this.Child1Label, "Child1Label");
            this.Child1Label.Name = "Child1Label";
            // 
            // ResponsibleLabel
            // 
            resources.ApplyResources(this.ResponsibleLabel, "ResponsibleLabel");
            this.ResponsibleLabel.Name = "ResponsibleLabel";
            // 
            // Child2Label
            // 
            resources.ApplyResources(this.Child2Label, "Child2Label");
            this.Child2Label.Name = "Child2Label";
            // 
            // UserText3TextBox
            // 
            resources.ApplyResources(this.UserText3TextBox, "UserText3TextBox");
            this.UserText3TextBox.Name = "UserText3TextBox";
            // 
            // Child3Label
            // 
            resources.ApplyResources(this.Child3Label, "Child3Label");
            this.Child3Label.Name = "Child3Label";
            // 
            // UserText2TextBox
            // 
            resources.ApplyResources(this.UserText2TextBox, "UserText2TextBox");
            this.UserText2TextBox.Name = "UserText2TextBox";
            // 
            // Child3TextBox
            // 
            resources.ApplyResources(this.Child3TextBox, "Child3TextBox");
            this.Child3TextBox.Name = "Child3TextBox";
            // 
            // UserText1TextBox
            // 
            resources.ApplyResources(this.UserText1TextBox, "UserText1TextBox");
            this.UserText1TextBox.Name = "UserText1TextBox";
            // 
            // UserText1Label
            // 
            resources.ApplyResources(this.UserText1Label, "UserText1Label");
            this.UserText1Label.Name = "UserText1Label";
            // 
            // UserText3Label
            // 
            resources.ApplyResources(this.UserText3Label, "UserText3Label");
            this.UserText3Label.Name = "UserText3Label";
            // 
            // UserText2Label
            // 
            resources.ApplyResources(this.UserText2Label, "UserText2Label");
            this.UserText2Label.Name = "UserText2Label";
            // 
            // TabPosSettings
            // 
            this.TabPosSettings.Controls.Add(this.PosSettingsGroupBox);
            resources.ApplyResources(this.TabPosSettings, "TabPosSettings");
            this.TabPosSettings.Name = "TabPosSettings";
            this.TabPosSettings.UseVisualStyleBackColor = true;
            // 
            // PosSettingsGroupBox
            // 
            resources.ApplyResources(this.PosSettingsGroupBox, "PosSettingsGroupBox");
            this.PosSettingsGroupBox.Controls.Add(this.manageGratuityBox);
            this.PosSettingsGroupBox.Controls.Add(this.BlockPosCheckBox);
            this.PosSettingsGroupBox.Controls.Add(this.PrintNotePadCheckBox);
            this.PosSettingsGroupBox.Controls.Add(this.ActiveOutInPOSCheckBox);
            this.PosSettingsGroupBox.Controls.Add(this.ProtectedPosBtn);
            this.PosSettingsGroupBox.Controls.Add(this.ProtectedPosGroupBox);
            this.PosSettingsGroupBox.Controls.Add(this.checkBoxAllocatePayToWaiter);
            this.PosSettingsGroupBox.Name = "PosSettingsGroupBox";
            this.PosSettingsGroupBox.TabStop = false;
            // 
            // manageGratuityBox
            // 
            this.manageGratuityBox.Controls.Add(this.posGratuityRadio);
            this.manageGratuityBox.Controls.Add(this.resGratuityRadio);
            resources.ApplyResources(this.manageGratuityBox, "manageGratuityBox");
            this.manageGratuityBox.Name = "manageGratuityBox";
            this.manageGratuityBox.TabStop = false;
            // 
            // posGratuityRadio
            // 
            resources.ApplyResources(this.posGratuityRadio, "posGratuityRadio");
            this.posGratuityRadio.Name = "posGratuityRadio";
            this.posGratuityRadio.TabStop = true;
            this.posGratuityRadio.UseVisualStyleBackColor = true;
            // 
            // resGratuityRadio
            // 
            resources.ApplyResources(this.resGratuityRadio, "resGratuityRadio");
            this.resGratuityRadio.Name = "resGratuityRadio";
            this.resGratuityRadio.TabStop = true;
            this.resGratuityRadio.UseVisualStyleBackColor = true;
            // 
            // BlockPosCheckBox
            // 
            resources.ApplyResources(this.BlockPosCheckBox, "BlockPosCheckBox");
            this.BlockPosCheckBox.Name = "BlockPosCheckBox";
            // 
            // PrintNotePadCheckBox
            // 
            resources.ApplyResources(this.PrintNotePadCheckBox, "PrintNotePadCheckBox");
            this.PrintNotePadCheckBox.Name = "PrintNotePadCheckBox";
            // 
            // ActiveOutInPOSCheckBox
            // 
            resources.ApplyResources(this.ActiveOutInPOSCheckBox, "ActiveOutInPOSCheckBox");
            this.ActiveOutInPOSCheckBox.Name = "ActiveOutInPOSCheckBox";
            // 
            // ProtectedPosBtn
            // 
            resources.ApplyResources(this.ProtectedPosBtn, "ProtectedPosBtn");
            this.ProtectedPosBtn.Name = "ProtectedPosBtn";
            this.ProtectedPosBtn.Click += new System.EventHandler(this.ProtectedPosBtn_Click);
            // 
            // ProtectedPosGroupBox
            // 
            this.ProtectedPosGroupBox.Controls.Add(this.NightsBridgeGroupBox);
            this.ProtectedPosGroupBox.Controls.Add(this.PosRemoteResGroupBox);
            resources.ApplyResources(this.ProtectedPosGroupBox, "ProtectedPosGroupBox");
            this.ProtectedPosGroupBox.Name = "ProtectedPosGroupBox";
            this.ProtectedPosGroupBox.TabStop = false;
            // 
            // NightsBridgeGroupBox
            // 
            this.NightsBridgeGroupBox.Controls.Add(this.NightsBridgeBBIDTxb);
            this.NightsBridgeGroupBox.Controls.Add(this.NightsBridgeBBIDLbl);
            resources.ApplyResources(this.NightsBridgeGroupBox, "NightsBridgeGroupBox");
            this.NightsBridgeGroupBox.Name = "NightsBridgeGroupBox";
            this.NightsBridgeGroupBox.TabStop = false;
            // 
            // NightsBridgeBBIDTxb
            // 
            resources.ApplyResources(this.NightsBridgeBBIDTxb, "NightsBridgeBBIDTxb");
            this.NightsBridgeBBIDTxb.Name = "NightsBridgeBBIDTxb";
            this.NightsBridgeBBIDTxb.TextChanged += new System.EventHandler(this.NightsBridgeBBIDTxb_TextChanged);
            // 
            // NightsBridgeBBIDLbl
            // 
            resources.ApplyResources(this.NightsBridgeBBIDLbl, "NightsBridgeBBIDLbl");
            this.NightsBridgeBBIDLbl.Name = "NightsBridgeBBIDLbl";
            // 
            // PosRemoteResGroupBox
            // 
            this.PosRemoteResGroupBox.Controls.Add(this.POSRemoteResIPPortTextBox);
            this.PosRemoteResGroupBox.Controls.Add(this.labelPOSPort);
            this.PosRemoteResGroupBox.Controls.Add(this.POSRemoteResPostCasualSalesCbx);
            this.PosRemoteResGroupBox.Controls.Add(this.POSRemoteResIPAddrTextBox);
            this.PosRemoteResGroupBox.Controls.Add(this.labelPOSIP);
            resources.ApplyResources(this.PosRemoteResGroupBox, "PosRemoteResGroupBox");
            this.PosRemoteResGroupBox.Name = "PosRemoteResGroupBox";
            this.PosRemoteResGroupBox.TabStop = false;
            // 
            // POSRemoteResIPPortTextBox
            // 
            resources.ApplyResources(this.POSRemoteResIPPortTextBox, "POSRemoteResIPPortTextBox");
            this.POSRemoteResIPPortTextBox.Name = "POSRemoteResIPPortTextBox";
            // 
            // labelPOSPort
            // 
            resources.ApplyResources(this.labelPOSPort, "labelPOSPort");
            this.labelPOSPort.Name = "labelPOSPort";
            // 
            // POSRemoteResPostCasualSalesCbx
            // 
            resources.ApplyResources(this.POSRemoteResPostCasualSalesCbx, "POSRemoteResPostCasualSalesCbx");
            this.POSRemoteResPostCasualSalesCbx.Checked = true;
            this.POSRemoteResPostCasualSalesCbx.CheckState = System.Windows.Forms.CheckState.Checked;
            this.POSRemoteResPostCasualSalesCbx.Name = "POSRemoteResPostCasualSalesCbx";
            this.POSRemoteResPostCasualSalesCbx.UseVisualStyleBackColor = true;
            this.POSRemoteResPostCasualSalesCbx.CheckedChanged += new System.EventHandler(this.POSRemoteResPostCasualSalesCbx_CheckedChanged);
            // 
            // POSRemoteResIPAddrTextBox
            // 
            resources.ApplyResources(this.POSRemoteResIPAddrTextBox, "POSRemoteResIPAddrTextBox");
            this.POSRemoteResIPAddrTextBox.Name = "POSRemoteResIPAddrTextBox";
            this.POSRemoteResIPAddrTextBox.TextChanged += new System.EventHandler(this.POSRemoteResIPAddrTextBox_TextChanged);
            // 
            // labelPOSIP
            // 
            resources.ApplyResources(this.labelPOSIP, "labelPOSIP");
            this.labelPOSIP.Name = "labelPOSIP";
            // 
            // checkBoxAllocatePayToWaiter
            // 
            this.checkBoxAllocatePayToWaiter.Checked = true;
            this.checkBoxAllocatePayToWaiter.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.checkBoxAllocatePayToWaiter, "checkBoxAllocatePayToWaiter");
            this.checkBoxAllocatePayToWaiter.Name = "checkBoxAllocatePayToWaiter";
            // 
            // TabSettings2
            // 
            this.TabSettings2.Controls.Add(this.groupBoxPayGate);
            this.TabSettings2.Controls.Add(this.buttonEditDayEnd);
            this.TabSettings2.Controls.Add(this.PayNowIDTextBox);
            this.TabSettings2.Controls.Add(this.PayNowIDLabel);
            this.TabSettings2.Controls.Add(this.groupBox2);
            this.TabSettings2.Controls.Add(this.ConfDepositsGroupBox);
            this.TabSettings2.Controls.Add(this.DepositsGroupBox);
            this.TabSettings2.Controls.Add(this.groupBoxDepositSettings);
            this.TabSettings2.Controls.Add(this.groupBoxAccountingProtectedValues);
            resources.ApplyResources(this.TabSettings2, "TabSettings2");
            this.TabSettings2.Name = "TabSettings2";
            this.TabSettings2.UseVisualStyleBackColor = true;
            // 
            // groupBoxPayGate
            // 
            this.groupBoxPayGate.Controls.Add(this.PayGateTokenTextBox);
            this.groupBoxPayGate.Controls.Add(this.PayGatePasswordTextBox);
            this.groupBoxPayGate.Controls.Add(this.labelPayGatePassword);
            this.groupBoxPayGate.Controls.Add(this.labelPayGateToken);
            resources.ApplyResources(this.groupBoxPayGate, "groupBoxPayGate");
            this.groupBoxPayGate.Name = "groupBoxPayGate";
            this.groupBoxPayGate.TabStop = false;
            // 
            // PayGateTokenTextBox
            // 
            resources.ApplyResources(this.PayGateTokenTextBox, "PayGateTokenTextBox");
            this.PayGateTokenTextBox.Name = "PayGateTokenTextBox";
            // 
            // PayGatePasswordTextBox
            // 
            resources.ApplyResources(this.PayGatePasswordTextBox, "PayGatePasswordTextBox");
            this.PayGatePasswordTextBox.Name = "PayGatePasswordTextBox";
            // 
            // labelPayGatePassword
            // 
            resources.ApplyResources(this.labelPayGatePassword, "labelPayGatePassword");
            this.labelPayGatePassword.Name = "labelPayGatePassword";
            // 
            // labelPayGateToken
            // 
            resources.ApplyResources(this.labelPayGateToken, "labelPayGateToken");
            this.labelPayGateToken.Name = "labelPayGateToken";
            // 
            // buttonEditDayEnd
            // 
            resources.ApplyResources(this.buttonEditDayEnd, "buttonEditDayEnd");
            this.buttonEditDayEnd.Name = "buttonEditDayEnd";
            this.buttonEditDayEnd.Click += new System.EventHandler(this.buttonEditDayEnd_Click);
            // 
            // PayNowIDTextBox
            // 
            resources.ApplyResources(this.PayNowIDTextBox, "PayNowIDTextBox");
            this.PayNowIDTextBox.Name = "PayNowIDTextBox";
            // 
            // PayNowIDLabel
            // 
            resources.ApplyResources(this.PayNowIDLabel, "PayNowIDLabel");
            this.PayNowIDLabel.Name = "PayNowIDLabel";
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.AcctgCompanyNametextBox);
            this.groupBox2.Controls.Add(this.labelAcctgCompanyName);
            this.groupBox2.Controls.Add(this.groupBoxPostingOptions);
            this.groupBox2.Controls.Add(this.TaxGroupBox);
            this.groupBox2.Controls.Add(this.buttonAccValues);
            this.groupBox2.Controls.Add(this.label31);
            this.groupBox2.Controls.Add(this.label30);
            this.groupBox2.Controls.Add(this.textBoxSagePassword);
            this.groupBox2.Controls.Add(this.textBoxSageUserName);
            this.groupBox2.Controls.Add(this.PastelCompanyIDTextBox);
            this.groupBox2.Controls.Add(this.CompanyIDLabel);
            this.groupBox2.Controls.Add(this.AccountingSystemComboBox);
            this.groupBox2.Controls.Add(this.AccountingSystemLabel);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // AcctgCompanyNametextBox
            // 
            resources.ApplyResources(this.AcctgCompanyNametextBox, "AcctgCompanyNametextBox");
            this.AcctgCompanyNametextBox.Name = "AcctgCompanyNametextBox";
            // 
            // labelAcctgCompanyName
            // 
            resources.ApplyResources(this.labelAcctgCompanyName, "labelAcctgCompanyName");
            this.labelAcctgCompanyName.Name = "labelAcctgCompanyName";
            // 
            // groupBoxPostingOptions
            // 
            this.groupBoxPostingOptions.Controls.Add(this.radioButtonTotals);
            this.groupBoxPostingOptions.Controls.Add(this.radioButtonNewAcc);
            this.groupBoxPostingOptions.Controls.Add(this.radioButtonSingleGuestAcc);
            this.groupBoxPostingOptions.Controls.Add(this.ExcludeSuppliersGRVsCheckBox);
            this.groupBoxPostingOptions.Controls.Add(this.checkBoxExcludePayments);
            resources.ApplyResources(this.groupBoxPostingOptions, "groupBoxPostingOptions");
            this.groupBoxPostingOptions.Name = "groupBoxPostingOptions";
            this.groupBoxPostingOptions.TabStop = false;
            // 
            // radioButtonTotals
            // 
            resources.ApplyResources(this.radioButtonTotals, "radioButtonTotals");
            this.radioButtonTotals.Name = "radioButtonTotals";
            // 
            // radioButtonNewAcc
            // 
            resources.ApplyResources(this.radioButtonNewAcc, "radioButtonNewAcc");
            this.radioButtonNewAcc.Name = "radioButtonNewAcc";
            // 
            // radioButtonSingleGuestAcc
            // 
            resources.ApplyResources(this.radioButtonSingleGuestAcc, "radioButtonSingleGuestAcc");
            this.radioButtonSingleGuestAcc.Name = "radioButtonSingleGuestAcc";
            // 
            // ExcludeSuppliersGRVsCheckBox
            // 
            resources.ApplyResources(this.ExcludeSuppliersGRVsCheckBox, "ExcludeSuppliersGRVsCheckBox");
            this.ExcludeSuppliersGRVsCheckBox.Name = "ExcludeSuppliersGRVsCheckBox";
            this.ExcludeSuppliersGRVsCheckBox.UseVisualStyleBackColor = true;
            // 
            // checkBoxExcludePayments
            // 
            resources.ApplyResources(this.checkBoxExcludePayments, "checkBoxExcludePayments");
            this.checkBoxExcludePayments.Name = "checkBoxExcludePayments";
            this.checkBoxExcludePayments.UseVisualStyleBackColor = true;
            this.checkBoxExcludePayments.CheckedChanged += new System.EventHandler(this.checkBoxExcludePayments_CheckedChanged);
            // 
            // TaxGroupBox
            // 
            this.TaxGroupBox.Controls.Add(this.labelGDCCharacter);
            this.TaxGroupBox.Controls.Add(this.comboBoxLongStayTaxCode);
            this.TaxGroupBox.Controls.Add(this.comboBoxGDCCharacter);
            this.TaxGroupBox.Controls.Add(this.comboBoxPrimaryTaxCode);
            this.TaxGroupBox.Controls.Add(this.labelPrimaryTaxCodeNumber);
            this.TaxGroupBox.Controls.Add(this.labelLongStayCodeNumber);
            this.TaxGroupBox.Controls.Add(this.comboBoxBadDebtTaxCode);
            this.TaxGroupBox.Controls.Add(this.PastelCategoryComboBox);
            this.TaxGroupBox.Controls.Add(this.label34);
            this.TaxGroupBox.Controls.Add(this.label9);
            this.TaxGroupBox.Controls.Add(this.PastelLabel);
            this.TaxGroupBox.Controls.Add(this.ExportTextBox);
            this.TaxGroupBox.Controls.Add(this.BrowseDirButton);
            this.TaxGroupBox.Controls.Add(this.label32);
            this.TaxGroupBox.Controls.Add(this.comboBoxZeroRatedTaxCode);
            this.TaxGroupBox.Controls.Add(this.comboBoxSTDAccomTaxCode);
            this.TaxGroupBox.Controls.Add(this.label33);
            resources.ApplyResources(this.TaxGroupBox, "TaxGroupBox");
            this.TaxGroupBox.Name = "TaxGroupBox";
            this.TaxGroupBox.TabStop = false;
            // 
            // labelGDCCharacter
            // 
            resources.ApplyResources(this.labelGDCCharacter, "labelGDCCharacter");
            this.labelGDCCharacter.Name = "labelGDCCharacter";
            // 
            // comboBoxLongStayTaxCode
            // 
            this.comboBoxLongStayTaxCode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBoxLongStayTaxCode, "comboBoxLongStayTaxCode");
            this.comboBoxLongStayTaxCode.Items.AddRange(new object[] {
            resources.GetString("comboBoxLongStayTaxCode.Items"),
            resources.GetString("comboBoxLongStayTaxCode.Items1"),
            resources.GetString("comboBoxLongStayTaxCode.Items2"),
            resources.GetString("comboBoxLongStayTaxCode.Items3"),
            resources.GetString("comboBoxLongStayTaxCode.Items4"),
            resources.GetString("comboBoxLongStayTaxCode.Items5"),
            resources.GetString("comboBoxLongStayTaxCode.Items6"),
            resources.GetString("comboBoxLongStayTaxCode.Items7"),
            resources.GetString("comboBoxLongStayTaxCode.Items8"),
            resources.GetString("comboBoxLongStayTaxCode.Items9"),
            resources.GetString("comboBoxLongStayTaxCode.Items10"),
            resources.GetString("comboBoxLongStayTaxCode.Items11"),
            resources.GetString("comboBoxLongStayTaxCode.Items12"),
            resources.GetString("comboBoxLongStayTaxCode.Items13"),
            resources.GetString("comboBoxLongStayTaxCode.Items14"),
            resources.GetString("comboBoxLongStayTaxCode.Items15"),
            resources.GetString("comboBoxLongStayTaxCode.Items16"),
            resources.GetString("comboBoxLongStayTaxCode.Items17"),
            resources.GetString("comboBoxLongStayTaxCode.Items18"),
            resources.GetString("comboBoxLongStayTaxCode.Items19"),
            resources.GetString("comboBoxLongStayTaxCode.Items20")});
            this.comboBoxLongStayTaxCode.Name = "comboBoxLongStayTaxCode";
            // 
            // comboBoxGDCCharacter
            // 
            this.comboBoxGDCCharacter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBoxGDCCharacter, "comboBoxGDCCharacter");
            this.comboBoxGDCCharacter.Items.AddRange(new object[] {
            resources.GetString("comboBoxGDCCharacter.Items"),
            resources.GetString("comboBoxGDCCharacter.Items1")});
            this.comboBoxGDCCharacter.Name = "comboBoxGDCCharacter";
            // 
            // comboBoxPrimaryTaxCode
            // 
            this.comboBoxPrimaryTaxCode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBoxPrimaryTaxCode, "comboBoxPrimaryTaxCode");
            this.comboBoxPrimaryTaxCode.Items.AddRange(new object[] {
            resources.GetString("comboBoxPrimaryTaxCode.Items"),
            resources.GetString("comboBoxPrimaryTaxCode.Items1"),
            resources.GetString("comboBoxPrimaryTaxCode.Items2"),
            resources.GetString("comboBoxPrimaryTaxCode.Items3"),
            resources.GetString("comboBoxPrimaryTaxCode.Items4"),
            resources.GetString("comboBoxPrimaryTaxCode.Items5"),
            resources.GetString("comboBoxPrimaryTaxCode.Items6"),
            resources.GetString("comboBoxPrimaryTaxCode.Items7"),
            resources.GetString("comboBoxPrimaryTaxCode.Items8"),
            resources.GetString("comboBoxPrimaryTaxCode.Items9"),
            resources.GetString("comboBoxPrimaryTaxCode.Items10"),
            resources.GetString("comboBoxPrimaryTaxCode.Items11"),
            resources.GetString("comboBoxPrimaryTaxCode.Items12"),
            resources.GetString("comboBoxPrimaryTaxCode.Items13"),
            resources.GetString("comboBoxPrimaryTaxCode.Items14"),
            resources.GetString("comboBoxPrimaryTaxCode.Items15"),
            resources.GetString("comboBoxPrimaryTaxCode.Items16"),
            resources.GetString("comboBoxPrimaryTaxCode.Items17"),
            resources.GetString("comboBoxPrimaryTaxCode.Items18"),
            resources.GetString("comboBoxPrimaryTaxCode.Items19"),
            resources.GetString("comboBoxPrimaryTaxCode.Items20")});
            this.comboBoxPrimaryTaxCode.Name = "comboBoxPrimaryTaxCode";
            // 
            // labelPrimaryTaxCodeNumber
            // 
            resources.ApplyResources(this.labelPrimaryTaxCodeNumber, "labelPrimaryTaxCodeNumber");
            this.labelPrimaryTaxCodeNumber.Name = "labelPrimaryTaxCodeNumber";
            // 
            // labelLongStayCodeNumber
            // 
            resources.ApplyResources(this.labelLongStayCodeNumber, "labelLongStayCodeNumber");
            this.labelLongStayCodeNumber.Name = "labelLongStayCodeNumber";
            // 
            // comboBoxBadDebtTaxCode
            // 
            this.comboBoxBadDebtTaxCode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBoxBadDebtTaxCode, "comboBoxBadDebtTaxCode");
            this.comboBoxBadDebtTaxCode.Items.AddRange(new object[] {
            resources.GetString("comboBoxBadDebtTaxCode.Items"),
            resources.GetString("comboBoxBadDebtTaxCode.Items1"),
            resources.GetString("comboBoxBadDebtTaxCode.Items2"),
            resources.GetString("comboBoxBadDebtTaxCode.Items3"),
            resources.GetString("comboBoxBadDebtTaxCode.Items4"),
            resources.GetString("comboBoxBadDebtTaxCode.Items5"),
            resources.GetString("comboBoxBadDebtTaxCode.Items6"),
            resources.GetString("comboBoxBadDebtTaxCode.Items7"),
            resources.GetString("comboBoxBadDebtTaxCode.Items8"),
            resources.GetString("comboBoxBadDebtTaxCode.Items9"),
            resources.GetString("comboBoxBadDebtTaxCode.Items10"),
            resources.GetString("comboBoxBadDebtTaxCode.Items11"),
            resources.GetString("comboBoxBadDebtTaxCode.Items12"),
            resources.GetString("comboBoxBadDebtTaxCode.Items13"),
            resources.GetString("comboBoxBadDebtTaxCode.Items14"),
            resources.GetString("comboBoxBadDebtTaxCode.Items15"),
            resources.GetString("comboBoxBadDebtTaxCode.Items16"),
            resources.GetString("comboBoxBadDebtTaxCode.Items17"),
            resources.GetString("comboBoxBadDebtTaxCode.Items18"),
            resources.GetString("comboBoxBadDebtTaxCode.Items19"),
            resources.GetString("comboBoxBadDebtTaxCode.Items20")});
            this.comboBoxBadDebtTaxCode.Name = "comboBoxBadDebtTaxCode";
            // 
            // PastelCategoryComboBox
            // 
            this.PastelCategoryComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.PastelCategoryComboBox, "PastelCategoryComboBox");
            this.PastelCategoryComboBox.Items.AddRange(new object[] {
            resources.GetString("PastelCategoryComboBox.Items"),
            resources.GetString("PastelCategoryComboBox.Items1"),
            resources.GetString("PastelCategoryComboBox.Items2"),
            resources.GetString("PastelCategoryComboBox.Items3"),
            resources.GetString("PastelCategoryComboBox.Items4"),
            resources.GetString("PastelCategoryComboBox.Items5"),
            resources.GetString("PastelCategoryComboBox.Items6"),
            resources.GetString("PastelCategoryComboBox.Items7"),
            resources.GetString("PastelCategoryComboBox.Items8"),
            resources.GetString("PastelCategoryComboBox.Items9"),
            resources.GetString("PastelCategoryComboBox.Items10"),
            resources.GetString("PastelCategoryComboBox.Items11"),
            resources.GetString("PastelCategoryComboBox.Items12"),
            resources.GetString("PastelCategoryComboBox.Items13"),
            resources.GetString("PastelCategoryComboBox.Items14"),
            resources.GetString("PastelCategoryComboBox.Items15"),
            resources.GetString("PastelCategoryComboBox.Items16"),
            resources.GetString("PastelCategoryComboBox.Items17"),
            resources.GetString("PastelCategoryComboBox.Items18"),
            resources.GetString("PastelCategoryComboBox.Items19"),
            resources.GetString("PastelCategoryComboBox.Items20")});
            this.PastelCategoryComboBox.Name = "PastelCategoryComboBox";
            // 
            // label34
            // 
            resources.ApplyResources(this.label34, "label34");
            this.label34.Name = "label34";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // PastelLabel
            // 
            resources.ApplyResources(this.PastelLabel, "PastelLabel");
            this.PastelLabel.Name = "PastelLabel";
            // 
            // ExportTextBox
            // 
            resources.ApplyResources(this.ExportTextBox, "ExportTextBox");
            this.ExportTextBox.Name = "ExportTextBox";
            this.ExportTextBox.ReadOnly = true;
            this.ExportTextBox.TabStop = false;
            // 
            // BrowseDirButton
            // 
            resources.ApplyResources(this.BrowseDirButton, "BrowseDirButton");
            this.BrowseDirButton.Name = "BrowseDirButton";
            this.BrowseDirButton.Click += new System.EventHandler(this.BrowseDirButton_Click);
            // 
            // label32
            // 
            resources.ApplyResources(this.label32, "label32");
            this.label32.Name = "label32";
            // 
            // comboBoxZeroRatedTaxCode
            // 
            this.comboBoxZeroRatedTaxCode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBoxZeroRatedTaxCode, "comboBoxZeroRatedTaxCode");
            this.comboBoxZeroRatedTaxCode.Items.AddRange(new object[] {
            resources.GetString("comboBoxZeroRatedTaxCode.Items"),
            resources.GetString("comboBoxZeroRatedTaxCode.Items1"),
            resources.GetString("comboBoxZeroRatedTaxCode.Items2"),
            resources.GetString("comboBoxZeroRatedTaxCode.Items3"),
            resources.GetString("comboBoxZeroRatedTaxCode.Items4"),
            resources.GetString("comboBoxZeroRatedTaxCode.Items5"),
            resources.GetString("comboBoxZeroRatedTaxCode.Items6"),
            resources.GetString("comboBoxZeroRatedTaxCode.Items7"),
            resources.GetString("comboBoxZeroRatedTaxCode.Items8"),
            resources.GetString("comboBoxZeroRatedTaxCode.Items9"),
            resources.GetString("comboBoxZeroRatedTaxCode.Items10"),
            resources.GetString("comboBoxZeroRatedTaxCode.Items11"),
            resources.GetString("comboBoxZeroRatedTaxCode.Items12"),
            resources.GetString("comboBoxZeroRatedTaxCode.Items13"),
            resources.GetString("comboBoxZeroRatedTaxCode.Items14"),
            resources.GetString("comboBoxZeroRatedTaxCode.Items15"),
            resources.GetString("comboBoxZeroRatedTaxCode.Items16"),
            resources.GetString("comboBoxZeroRatedTaxCode.Items17"),
            resources.GetString("comboBoxZeroRatedTaxCode.Items18"),
            resources.GetString("comboBoxZeroRatedTaxCode.Items19"),
            resources.GetString("comboBoxZeroRatedTaxCode.Items20")});
            this.comboBoxZeroRatedTaxCode.Name = "comboBoxZeroRatedTaxCode";
            // 
            // comboBoxSTDAccomTaxCode
            // 
            this.comboBoxSTDAccomTaxCode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBoxSTDAccomTaxCode, "comboBoxSTDAccomTaxCode");
            this.comboBoxSTDAccomTaxCode.Items.AddRange(new object[] {
            resources.GetString("comboBoxSTDAccomTaxCode.Items"),
            resources.GetString("comboBoxSTDAccomTaxCode.Items1"),
            resources.GetString("comboBoxSTDAccomTaxCode.Items2"),
            resources.GetString("comboBoxSTDAccomTaxCode.Items3"),
            resources.GetString("comboBoxSTDAccomTaxCode.Items4"),
            resources.GetString("comboBoxSTDAccomTaxCode.Items5"),
            resources.GetString("comboBoxSTDAccomTaxCode.Items6"),
            resources.GetString("comboBoxSTDAccomTaxCode.Items7"),
            resources.GetString("comboBoxSTDAccomTaxCode.Items8"),
            resources.GetString("comboBoxSTDAccomTaxCode.Items9"),
            resources.GetString("comboBoxSTDAccomTaxCode.Items10"),
            resources.GetString("comboBoxSTDAccomTaxCode.Items11"),
            resources.GetString("comboBoxSTDAccomTaxCode.Items12"),
            resources.GetString("comboBoxSTDAccomTaxCode.Items13"),
            resources.GetString("comboBoxSTDAccomTaxCode.Items14"),
            resources.GetString("comboBoxSTDAccomTaxCode.Items15"),
            resources.GetString("comboBoxSTDAccomTaxCode.Items16"),
            resources.GetString("comboBoxSTDAccomTaxCode.Items17"),
            resources.GetString("comboBoxSTDAccomTaxCode.Items18"),
            resources.GetString("comboBoxSTDAccomTaxCode.Items19"),
            resources.GetString("comboBoxSTDAccomTaxCode.Items20")});
            this.comboBoxSTDAccomTaxCode.Name = "comboBoxSTDAccomTaxCode";
            // 
            // label33
            // 
            resources.ApplyResources(this.label33, "label33");
            this.label33.Name = "label33";
            // 
            // buttonAccValues
            // 
            resources.ApplyResources(this.buttonAccValues, "buttonAccValues");
            this.buttonAccValues.Name = "buttonAccValues";
            this.buttonAccValues.Click += new System.EventHandler(this.buttonAccValues_Click);
            // 
            // label31
            // 
            resources.ApplyResources(this.label31, "label31");
            this.label31.Name = "label31";
            // 
            // label30
            // 
            resources.ApplyResources(this.label30, "label30");
            this.label30.Name = "label30";
            // 
            // textBoxSagePassword
            // 
            resources.ApplyResources(this.textBoxSagePassword, "textBoxSagePassword");
            this.textBoxSagePassword.Name = "textBoxSagePassword";
            // 
            // textBoxSageUserName
            // 
            resources.ApplyResources(this.textBoxSageUserName, "textBoxSageUserName");
            this.textBoxSageUserName.Name = "textBoxSageUserName";
            // 
            // PastelCompanyIDTextBox
            // 
            resources.ApplyResources(this.PastelCompanyIDTextBox, "PastelCompanyIDTextBox");
            this.PastelCompanyIDTextBox.Name = "PastelCompanyIDTextBox";
            // 
            // CompanyIDLabel
            // 
            resources.ApplyResources(this.CompanyIDLabel, "CompanyIDLabel");
            this.CompanyIDLabel.Name = "CompanyIDLabel";
            // 
            // AccountingSystemComboBox
            // 
            this.AccountingSystemComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.AccountingSystemComboBox, "AccountingSystemComboBox");
            this.AccountingSystemComboBox.Items.AddRange(new object[] {
            resources.GetString("AccountingSystemComboBox.Items"),
            resources.GetString("AccountingSystemComboBox.Items1"),
            resources.GetString("AccountingSystemComboBox.Items2"),
            resources.GetString("AccountingSystemComboBox.Items3"),
            resources.GetString("AccountingSystemComboBox.Items4")});
            this.AccountingSystemComboBox.Name = "AccountingSystemComboBox";
            this.AccountingSystemComboBox.SelectedIndexChanged += new System.EventHandler(this.AccountingSystemComboBox_SelectedIndexChanged);
            // 
            // AccountingSystemLabel
            // 
            resources.ApplyResources(this.AccountingSystemLabel, "AccountingSystemLabel");
            this.AccountingSystemLabel.Name = "AccountingSystemLabel";
            // 
            // ConfDepositsGroupBox
            // 
            resources.ApplyResources(this.ConfDepositsGroupBox, "ConfDepositsGroupBox");
            this.ConfDepositsGroupBox.Controls.Add(this.checkBoxConfDepositAccomConfOnly);
            this.ConfDepositsGroupBox.Controls.Add(this.ConfPercTextBox);
            this.ConfDepositsGroupBox.Controls.Add(this.label1);
            this.ConfDepositsGroupBox.Controls.Add(this.ConfDaysTextBox);
            this.ConfDepositsGroupBox.Controls.Add(this.label2);
            this.ConfDepositsGroupBox.Controls.Add(this.ConfDepositCreateRadioButton);
            this.ConfDepositsGroupBox.Controls.Add(this.ConfDepositArrivalRadioButton);
            this.ConfDepositsGroupBox.Name = "ConfDepositsGroupBox";
            this.ConfDepositsGroupBox.TabStop = false;
            // 
            // checkBoxConfDepositAccomConfOnly
            // 
            resources.ApplyResources(this.checkBoxConfDepositAccomConfOnly, "checkBoxConfDepositAccomConfOnly");
            this.checkBoxConfDepositAccomConfOnly.Name = "checkBoxConfDepositAccomConfOnly";
            this.checkBoxConfDepositAccomConfOnly.UseVisualStyleBackColor = true;
            // 
            // ConfPercTextBox
            // 
            resources.ApplyResources(this.ConfPercTextBox, "ConfPercTextBox");
            this.ConfPercTextBox.Name = "ConfPercTextBox";
            this.ConfPercTextBox.Leave += new System.EventHandler(this.ConfPercTextBox_Leave);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // ConfDaysTextBox
            // 
            resources.ApplyResources(this.ConfDaysTextBox, "ConfDaysTextBox");
            this.ConfDaysTextBox.Name = "ConfDaysTextBox";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // ConfDepositCreateRadioButton
            // 
            resources.ApplyResources(this.ConfDepositCreateRadioButton, "ConfDepositCreateRadioButton");
            this.ConfDepositCreateRadioButton.Name = "ConfDepositCreateRadioButton";
            this.ConfDepositCreateRadioButton.CheckedChanged += new System.EventHandler(this.ConfDepositCreateRadioButton_CheckedChanged);
            // 
            // ConfDepositArrivalRadioButton
            // 
            resources.ApplyResources(this.ConfDepositArrivalRadioButton, "ConfDepositArrivalRadioButton");
            this.ConfDepositArrivalRadioButton.Name = "ConfDepositArrivalRadioButton";
            this.ConfDepositArrivalRadioButton.CheckedChanged += new System.EventHandler(this.ConfDepositArrivalRadioButton_CheckedChanged);
            // 
            // DepositsGroupBox
            // 
            resources.ApplyResources(this.DepositsGroupBox, "DepositsGroupBox");
            this.DepositsGroupBox.Controls.Add(this.checkBoxDepositAccomOnly);
            this.DepositsGroupBox.Controls.Add(this.rdoFirstTransCap);
            this.DepositsGroupBox.Controls.Add(this.PercTextBox);
            this.DepositsGroupBox.Controls.Add(this.DepositPercLabel);
            this.DepositsGroupBox.Controls.Add(this.DaysTextBox);
            this.DepositsGroupBox.Controls.Add(this.DepositDaysLabel);
            this.DepositsGroupBox.Controls.Add(this.DepositCreateRadioButton);
            this.DepositsGroupBox.Controls.Add(this.DepositArrivalRadioButton);
            this.DepositsGroupBox.Name = "DepositsGroupBox";
            this.DepositsGroupBox.TabStop = false;
            // 
            // checkBoxDepositAccomOnly
            // 
            resources.ApplyResources(this.checkBoxDepositAccomOnly, "checkBoxDepositAccomOnly");
            this.checkBoxDepositAccomOnly.Name = "checkBoxDepositAccomOnly";
            this.checkBoxDepositAccomOnly.UseVisualStyleBackColor = true;
            // 
            // rdoFirstTransCap
            // 
            resources.ApplyResources(this.rdoFirstTransCap, "rdoFirstTransCap");
            this.rdoFirstTransCap.Name = "rdoFirstTransCap";
            this.rdoFirstTransCap.CheckedChanged += new System.EventHandler(this.rdoFirstTransCap_CheckedChanged);
            // 
            // PercTextBox
            // 
            resources.ApplyResources(this.PercTextBox, "PercTextBox");
            this.PercTextBox.Name = "PercTextBox";
            this.PercTextBox.Leave += new System.EventHandler(this.PercTextBox_Leave);
            // 
            // DepositPercLabel
            // 
            resources.ApplyResources(this.DepositPercLabel, "DepositPercLabel");
            this.DepositPercLabel.Name = "DepositPercLabel";
            // 
            // DaysTextBox
            // 
            resources.ApplyResources(this.DaysTextBox, "DaysTextBox");
            this.DaysTextBox.Name = "DaysTextBox";
            // 
            // DepositDaysLabel
            // 
            resources.ApplyResources(this.DepositDaysLabel, "DepositDaysLabel");
            this.DepositDaysLabel.Name = "DepositDaysLabel";
            // 
            // DepositCreateRadioButton
            // 
            resources.ApplyResources(this.DepositCreateRadioButton, "DepositCreateRadioButton");
            this.DepositCreateRadioButton.Name = "DepositCreateRadioButton";
            this.DepositCreateRadioButton.CheckedChanged += new System.EventHandler(this.DepositCreateRadioButton_CheckedChanged);
            // 
            // DepositArrivalRadioButton
            // 
            resources.ApplyResources(this.DepositArrivalRadioButton, "DepositArrivalRadioButton");
            this.DepositArrivalRadioButton.Name = "DepositArrivalRadioButton";
            this.DepositArrivalRadioButton.CheckedChanged += new System.EventHandler(this.DepositArrivalRadioButton_CheckedChanged);
            // 
            // groupBoxDepositSettings
            // 
            resources.ApplyResources(this.groupBoxDepositSettings, "groupBoxDepositSettings");
            this.groupBoxDepositSettings.Controls.Add(this.chkAccLessComm);
            this.groupBoxDepositSettings.Controls.Add(this.DepositConfirmCheckBox);
            this.groupBoxDepositSettings.Controls.Add(this.ForceDepositCheckBox);
            this.groupBoxDepositSettings.Name = "groupBoxDepositSettings";
            this.groupBoxDepositSettings.TabStop = false;
            // 
            // chkAccLessComm
            // 
            resources.ApplyResources(this.chkAccLessComm, "chkAccLessComm");
            this.chkAccLessComm.Name = "chkAccLessComm";
            // 
            // DepositConfirmCheckBox
            // 
            resources.ApplyResources(this.DepositConfirmCheckBox, "DepositConfirmCheckBox");
            this.DepositConfirmCheckBox.Name = "DepositConfirmCheckBox";
            // 
            // ForceDepositCheckBox
            // 
            resources.ApplyResources(this.ForceDepositCheckBox, "ForceDepositCheckBox");
            this.ForceDepositCheckBox.Name = "ForceDepositCheckBox";
            // 
            // groupBoxAccountingProtectedValues
            // 
            resources.ApplyResources(this.groupBoxAccountingProtectedValues, "groupBoxAccountingProtectedValues");
            this.groupBoxAccountingProtectedValues.Controls.Add(this.ForceDayEndDaysLabel);
            this.groupBoxAccountingProtectedValues.Controls.Add(this.ForceDayEndDaysCombo);
            this.groupBoxAccountingProtectedValues.Controls.Add(this.checkBoxForceCashUp);
            this.groupBoxAccountingProtectedValues.Controls.Add(this.CheckBoxPermitInHouseCheckedOutOnly);
            this.groupBoxAccountingProtectedValues.Controls.Add(this.PermitActiveOutDayEndCheckBox);
            this.groupBoxAccountingProtectedValues.Name = "groupBoxAccountingProtectedValues";
            this.groupBoxAccountingProtectedValues.TabStop = false;
            // 
            // ForceDayEndDaysLabel
            // 
            resources.ApplyResources(this.ForceDayEndDaysLabel, "ForceDayEndDaysLabel");
            this.ForceDayEndDaysLabel.Name = "ForceDayEndDaysLabel";
            // 
            // ForceDayEndDaysCombo
            // 
            this.ForceDayEndDaysCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.ForceDayEndDaysCombo, "ForceDayEndDaysCombo");
            this.ForceDayEndDaysCombo.Items.AddRange(new object[] {
            resources.GetString("ForceDayEndDaysCombo.Items"),
            resources.GetString("ForceDayEndDaysCombo.Items1"),
            resources.GetString("ForceDayEndDaysCombo.Items2"),
            resources.GetString("ForceDayEndDaysCombo.Items3"),
            resources.GetString("ForceDayEndDaysCombo.Items4"),
            resources.GetString("ForceDayEndDaysCombo.Items5"),
            resources.GetString("ForceDayEndDaysCombo.Items6"),
            resources.GetString("ForceDayEndDaysCombo.Items7"),
            resources.GetString("ForceDayEndDaysCombo.Items8"),
            resources.GetString("ForceDayEndDaysCombo.Items9"),
            resources.GetString("ForceDayEndDaysCombo.Items10")});
            this.ForceDayEndDaysCombo.Name = "ForceDayEndDaysCombo";
            // 
            // checkBoxForceCashUp
            // 
            resources.ApplyResources(this.checkBoxForceCashUp, "checkBoxForceCashUp");
            this.checkBoxForceCashUp.Name = "checkBoxForceCashUp";
            // 
            // CheckBoxPermitInHouseCheckedOutOnly
            // 
            resources.ApplyResources(this.CheckBoxPermitInHouseCheckedOutOnly, "CheckBoxPermitInHouseCheckedOutOnly");
            this.CheckBoxPermitInHouseCheckedOutOnly.Checked = true;
            this.CheckBoxPermitInHouseCheckedOutOnly.CheckState = System.Windows.Forms.CheckState.Checked;
            this.CheckBoxPermitInHouseCheckedOutOnly.Name = "CheckBoxPermitInHouseCheckedOutOnly";
            // 
            // PermitActiveOutDayEndCheckBox
            // 
            resources.ApplyResources(this.PermitActiveOutDayEndCheckBox, "PermitActiveOutDayEndCheckBox");
            this.PermitActiveOutDayEndCheckBox.Checked = true;
            this.PermitActiveOutDayEndCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.PermitActiveOutDayEndCheckBox.Name = "PermitActiveOutDayEndCheckBox";
            // 
            // tabPageAutoCancel
            // 
            this.tabPageAutoCancel.Controls.Add(this.autoCancelReservationsSetup);
            resources.ApplyResources(this.tabPageAutoCancel, "tabPageAutoCancel");
            this.tabPageAutoCancel.Name = "tabPageAutoCancel";
            this.tabPageAutoCancel.UseVisualStyleBackColor = true;
            // 
            // autoCancelReservationsSetup
            // 
            resources.ApplyResources(this.autoCancelReservationsSetup, "autoCancelReservationsSetup");
            this.autoCancelReservationsSetup.Name = "autoCancelReservationsSetup";
            // 
            // TabSystem
            // 
            this.TabSystem.Controls.Add(this.SystemGroupBox);
            resources.ApplyResources(this.TabSystem, "TabSystem");
            this.TabSystem.Name = "TabSystem";
            this.TabSystem.UseVisualStyleBackColor = true;
            // 
            // SystemGroupBox
            // 
            resources.ApplyResources(this.SystemGroupBox, "SystemGroupBox");
            this.SystemGroupBox.Controls.Add(this.LocalCurrencyCodesCombo);
            this.SystemGroupBox.Controls.Add(this.AltCurrencyCodesCombo);
            this.SystemGroupBox.Controls.Add(this.groupBoxCRSSettings);
            this.SystemGroupBox.Controls.Add(this.CurrencyTextBox);
            this.SystemGroupBox.Controls.Add(this.CurrencyLabel);
            this.SystemGroupBox.Controls.Add(this.checkBoxNoShowCancel);
            this.SystemGroupBox.Controls.Add(this.checkBoxActivateForeignCurrency);
            this.SystemGroupBox.Controls.Add(this.groupBoxActivateSMS);
            this.SystemGroupBox.Controls.Add(this.checkBoxSingleGroupContact);
            this.SystemGroupBox.Controls.Add(this.groupBoxCMSCalenderView);
            this.SystemGroupBox.Controls.Add(this.checkBoxFixComms);
            this.SystemGroupBox.Controls.Add(this.checkBoxForceTaxSelection);
            this.SystemGroupBox.Controls.Add(this.EnableButton);
            this.SystemGroupBox.Controls.Add(this.groupBoxAutomateTransactions);
            this.SystemGroupBox.Controls.Add(this.ProtectInvoicesCheckBox);
            this.SystemGroupBox.Controls.Add(this.checkBoxGenAccommFromRates);
            this.SystemGroupBox.Controls.Add(this.groupBox3);
            this.SystemGroupBox.Controls.Add(this.checkBoxCMSStartMonday);
            this.SystemGroupBox.Controls.Add(this.ForceRateAskCheckBox);
            this.SystemGroupBox.Controls.Add(this.ResetColorCheckBox);
            this.SystemGroupBox.Controls.Add(this.AllocDaysTextBox);
            this.SystemGroupBox.Controls.Add(this.AllocDaysLabel);
            this.SystemGroupBox.Controls.Add(this.ActivateGroupBox);
            this.SystemGroupBox.Controls.Add(this.InterfaceComboBox);
            this.SystemGroupBox.Controls.Add(this.InterfaceLabel);
            this.SystemGroupBox.Controls.Add(this.BOSinCMSCheckBox);
            this.SystemGroupBox.Controls.Add(this.ProtectCheckBox);
            this.SystemGroupBox.Controls.Add(this.PromptCashupCheckBox);
            this.SystemGroupBox.Controls.Add(this.YearEndLabel);
            this.SystemGroupBox.Controls.Add(this.YearEndComboBox);
            this.SystemGroupBox.Controls.Add(this.CommsAccomCheckBox);
            this.SystemGroupBox.Name = "SystemGroupBox";
            this.SystemGroupBox.TabStop = false;
            // 
            // LocalCurrencyCodesCombo
            // 
            this.LocalCurrencyCodesCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.LocalCurrencyCodesCombo, "LocalCurrencyCodesCombo");
            this.LocalCurrencyCodesCombo.Name = "LocalCurrencyCodesCombo";
            this.LocalCurrencyCodesCombo.SelectionChangeCommitted += new System.EventHandler(this.LocalCurrencyCodesCombo_SelectionChangeCommitted);
            // 
            // AltCurrencyCodesCombo
            // 
            this.AltCurrencyCodesCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.AltCurrencyCodesCombo, "AltCurrencyCodesCombo");
            this.AltCurrencyCodesCombo.Name = "AltCurrencyCodesCombo";
            // 
            // groupBoxCRSSettings
            // 
            this.groupBoxCRSSettings.Controls.Add(this.CRSCheckBox);
            this.groupBoxCRSSettings.Controls.Add(this.AutoMoveTempStorage);
            this.groupBoxCRSSettings.Controls.Add(this.buttonWebServerChange);
            this.groupBoxCRSSettings.Controls.Add(this.labelCRSAddress);
            this.groupBoxCRSSettings.Controls.Add(this.label36);
            this.groupBoxCRSSettings.Controls.Add(this.CRSTimerSpeedComboBox);
            this.groupBoxCRSSettings.Controls.Add(this.buttonChange);
            this.groupBoxCRSSettings.Controls.Add(this.textBoxCRSWebServer);
            resources.ApplyResources(this.groupBoxCRSSettings, "groupBoxCRSSettings");
            this.groupBoxCRSSettings.Name = "groupBoxCRSSettings";
            this.groupBoxCRSSettings.TabStop = false;
            // 
            // CRSCheckBox
            // 
            resources.ApplyResources(this.CRSCheckBox, "CRSCheckBox");
            this.CRSCheckBox.Name = "CRSCheckBox";
            this.CRSCheckBox.UseVisualStyleBackColor = true;
            // 
            // AutoMoveTempStorage
            // 
            resources.ApplyResources(this.AutoMoveTempStorage, "AutoMoveTempStorage");
            this.AutoMoveTempStorage.Name = "AutoMoveTempStorage";
            this.AutoMoveTempStorage.UseVisualStyleBackColor = true;
            // 
            // buttonWebServerChange
            // 
            resources.ApplyResources(this.buttonWebServerChange, "buttonWebServerChange");
            this.buttonWebServerChange.Name = "buttonWebServerChange";
            this.buttonWebServerChange.UseVisualStyleBackColor = true;
            this.buttonWebServerChange.Click += new System.EventHandler(this.buttonWebServerChange_Click);
            // 
            // labelCRSAddress
            // 
            resources.ApplyResources(this.labelCRSAddress, "labelCRSAddress");
            this.labelCRSAddress.Name = "labelCRSAddress";
            // 
            // label36
            // 
            resources.ApplyResources(this.label36, "label36");
            this.label36.Name = "label36";
            // 
            // CRSTimerSpeedComboBox
            // 
            resources.ApplyResources(this.CRSTimerSpeedComboBox, "CRSTimerSpeedComboBox");
            this.CRSTimerSpeedComboBox.DisplayMember = "mDescription";
            this.CRSTimerSpeedComboBox.Name = "CRSTimerSpeedComboBox";
            // 
            // buttonChange
            // 
            resources.ApplyResources(this.buttonChange, "buttonChange");
            this.buttonChange.Name = "buttonChange";
            this.buttonChange.UseVisualStyleBackColor = true;
            this.buttonChange.Click += new System.EventHandler(this.buttonChange_Click);
            // 
            // textBoxCRSWebServer
            // 
            resources.ApplyResources(this.textBoxCRSWebServer, "textBoxCRSWebServer");
            this.textBoxCRSWebServer.Name = "textBoxCRSWebServer";
            // 
            // CurrencyTextBox
            // 
            resources.ApplyResources(this.CurrencyTextBox, "CurrencyTextBox");
            this.CurrencyTextBox.Name = "CurrencyTextBox";
            // 
            // CurrencyLabel
            // 
            resources.ApplyResources(this.CurrencyLabel, "CurrencyLabel");
            this.CurrencyLabel.Name = "CurrencyLabel";
            // 
            // checkBoxNoShowCancel
            // 
            resources.ApplyResources(this.checkBoxNoShowCancel, "checkBoxNoShowCancel");
            this.checkBoxNoShowCancel.Name = "checkBoxNoShowCancel";
            this.checkBoxNoShowCancel.UseVisualStyleBackColor = true;
            // 
            // checkBoxActivateForeignCurrency
            // 
            resources.ApplyResources(this.checkBoxActivateForeignCurrency, "checkBoxActivateForeignCurrency");
            this.checkBoxActivateForeignCurrency.Name = "checkBoxActivateForeignCurrency";
            this.checkBoxActivateForeignCurrency.UseMnemonic = false;
            this.checkBoxActivateForeignCurrency.CheckedChanged += new System.EventHandler(this.checkBoxActivateForeignCurrency_CheckedChanged);
            // 
            // groupBoxActivateSMS
            // 
            this.groupBoxActivateSMS.Controls.Add(this.GOSMsgCellNo);
            this.groupBoxActivateSMS.Controls.Add(this.label35);
            this.groupBoxActivateSMS.Controls.Add(this.SMSCheckBox);
            resources.ApplyResources(this.groupBoxActivateSMS, "groupBoxActivateSMS");
            this.groupBoxActivateSMS.Name = "groupBoxActivateSMS";
            this.groupBoxActivateSMS.TabStop = false;
            // 
            // GOSMsgCellNo
            // 
            resources.ApplyResources(this.GOSMsgCellNo, "GOSMsgCellNo");
            this.GOSMsgCellNo.Name = "GOSMsgCellNo";
            // 
            // label35
            // 
            resources.ApplyResources(this.label35, "label35");
            this.label35.Name = "label35";
            // 
            // SMSCheckBox
            // 
            resources.ApplyResources(this.SMSCheckBox, "SMSCheckBox");
            this.SMSCheckBox.Name = "SMSCheckBox";
            this.SMSCheckBox.UseVisualStyleBackColor = true;
            this.SMSCheckBox.Click += new System.EventHandler(this.SMSCheckBox_Click);
            // 
            // checkBoxSingleGroupContact
            // 
            resources.ApplyResources(this.checkBoxSingleGroupContact, "checkBoxSingleGroupContact");
            this.checkBoxSingleGroupContact.Checked = true;
            this.checkBoxSingleGroupContact.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxSingleGroupContact.Name = "checkBoxSingleGroupContact";
            this.checkBoxSingleGroupContact.UseVisualStyleBackColor = true;
            // 
            // groupBoxCMSCalenderView
            // 
            this.groupBoxCMSCalenderView.Controls.Add(this.radioButtonCMSMonthView);
            this.groupBoxCMSCalenderView.Controls.Add(this.radioButtonCMSWeekView);
            this.groupBoxCMSCalenderView.Controls.Add(this.radioButtonCMSDayView);
            resources.ApplyResources(this.groupBoxCMSCalenderView, "groupBoxCMSCalenderView");
            this.groupBoxCMSCalenderView.Name = "groupBoxCMSCalenderView";
            this.groupBoxCMSCalenderView.TabStop = false;
            // 
            // radioButtonCMSMonthView
            // 
            resources.ApplyResources(this.radioButtonCMSMonthView, "radioButtonCMSMonthView");
            this.radioButtonCMSMonthView.Name = "radioButtonCMSMonthView";
            this.radioButtonCMSMonthView.UseVisualStyleBackColor = true;
            // 
            // radioButtonCMSWeekView
            // 
            resources.ApplyResources(this.radioButtonCMSWeekView, "radioButtonCMSWeekView");
            this.radioButtonCMSWeekView.Name = "radioButtonCMSWeekView";
            this.radioButtonCMSWeekView.UseVisualStyleBackColor = true;
            // 
            // radioButtonCMSDayView
            // 
            resources.ApplyResources(this.radioButtonCMSDayView, "radioButtonCMSDayView");
            this.radioButtonCMSDayView.Checked = true;
            this.radioButtonCMSDayView.Name = "radioButtonCMSDayView";
            this.radioButtonCMSDayView.TabStop = true;
            this.radioButtonCMSDayView.UseVisualStyleBackColor = true;
            // 
            // checkBoxFixComms
            // 
            resources.ApplyResources(this.checkBoxFixComms, "checkBoxFixComms");
            this.checkBoxFixComms.Name = "checkBoxFixComms";
            // 
            // checkBoxForceTaxSelection
            // 
            resources.ApplyResources(this.checkBoxForceTaxSelection, "checkBoxForceTaxSelection");
            this.checkBoxForceTaxSelection.Name = "checkBoxForceTaxSelection";
            // 
            // EnableButton
            // 
            resources.ApplyResources(this.EnableButton, "EnableButton");
            this.EnableButton.Name = "EnableButton";
            this.EnableButton.Click += new System.EventHandler(this.EnableButton_Click);
            // 
            // groupBoxAutomateTransactions
            // 
            this.groupBoxAutomateTransactions.Controls.Add(this.checkBoxAutomateConfVenue);
            this.groupBoxAutomateTransactions.Controls.Add(this.checkBoxGenerateAllDays);
            this.groupBoxAutomateTransactions.Controls.Add(this.radioButtonAutomateTransactionsNever);
            this.groupBoxAutomateTransactions.Controls.Add(this.radioButtonAutomateTransactionsAtDayEnd);
            this.groupBoxAutomateTransactions.Controls.Add(this.radioButtonAutomateTransactionsAlways);
            this.groupBoxAutomateTransactions.Controls.Add(this.checkBoxAutomateConfAccom);
            resources.ApplyResources(this.groupBoxAutomateTransactions, "groupBoxAutomateTransactions");
            this.groupBoxAutomateTransactions.Name = "groupBoxAutomateTransactions";
            this.groupBoxAutomateTransactions.TabStop = false;
            // 
            // checkBoxAutomateConfVenue
            // 
            resources.ApplyResources(this.checkBoxAutomateConfVenue, "checkBoxAutomateConfVenue");
            this.checkBoxAutomateConfVenue.Name = "checkBoxAutomateConfVenue";
            this.checkBoxAutomateConfVenue.UseVisualStyleBackColor = true;
            // 
            // checkBoxGenerateAllDays
            // 
            resources.ApplyResources(this.checkBoxGenerateAllDays, "checkBoxGenerateAllDays");
            this.checkBoxGenerateAllDays.Name = "checkBoxGenerateAllDays";
            this.checkBoxGenerateAllDays.UseVisualStyleBackColor = true;
            // 
            // radioButtonAutomateTransactionsNever
            // 
            resources.ApplyResources(this.radioButtonAutomateTransactionsNever, "radioButtonAutomateTransactionsNever");
            this.radioButtonAutomateTransactionsNever.Name = "radioButtonAutomateTransactionsNever";
            this.radioButtonAutomateTransactionsNever.UseVisualStyleBackColor = true;
            this.radioButtonAutomateTransactionsNever.CheckedChanged += new System.EventHandler(this.radioButtonAutomateTransactionsAlways_CheckedChanged);
            // 
            // radioButtonAutomateTransactionsAtDayEnd
            // 
            resources.ApplyResources(this.radioButtonAutomateTransactionsAtDayEnd, "radioButtonAutomateTransactionsAtDayEnd");
            this.radioButtonAutomateTransactionsAtDayEnd.Name = "radioButtonAutomateTransactionsAtDayEnd";
            this.radioButtonAutomateTransactionsAtDayEnd.UseVisualStyleBackColor = true;
            this.radioButtonAutomateTransactionsAtDayEnd.CheckedChanged += new System.EventHandler(this.radioButtonAutomateTransactionsAlways_CheckedChanged);
            // 
            // radioButtonAutomateTransactionsAlways
            // 
            resources.ApplyResources(this.radioButtonAutomateTransactionsAlways, "radioButtonAutomateTransactionsAlways");
            this.radioButtonAutomateTransactionsAlways.Checked = true;
            this.radioButtonAutomateTransactionsAlways.Name = "radioButtonAutomateTransactionsAlways";
            this.radioButtonAutomateTransactionsAlways.TabStop = true;
            this.radioButtonAutomateTransactionsAlways.UseVisualStyleBackColor = true;
            this.radioButtonAutomateTransactionsAlways.CheckedChanged += new System.EventHandler(this.radioButtonAutomateTransactionsAlways_CheckedChanged);
            // 
            // checkBoxAutomateConfAccom
            // 
            resources.ApplyResources(this.checkBoxAutomateConfAccom, "checkBoxAutomateConfAccom");
            this.checkBoxAutomateConfAccom.Name = "checkBoxAutomateConfAccom";
            this.checkBoxAutomateConfAccom.UseVisualStyleBackColor = true;
            // 
            // ProtectInvoicesCheckBox
            // 
            resources.ApplyResources(this.ProtectInvoicesCheckBox, "ProtectInvoicesCheckBox");
            this.ProtectInvoicesCheckBox.Name = "ProtectInvoicesCheckBox";
            // 
            // checkBoxGenAccommFromRates
            // 
            resources.ApplyResources(this.checkBoxGenAccommFromRates, "checkBoxGenAccommFromRates");
            this.checkBoxGenAccommFromRates.Name = "checkBoxGenAccommFromRates";
            this.checkBoxGenAccommFromRates.UseVisualStyleBackColor = true;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.CMSDepartDateTimePicker);
            this.groupBox3.Controls.Add(this.ArriveLabel);
            this.groupBox3.Controls.Add(this.DepartLabel);
            this.groupBox3.Controls.Add(this.ArrivalDateTimePicker);
            this.groupBox3.Controls.Add(this.DepartureDateTimePicker);
            this.groupBox3.Controls.Add(this.CMSArriveLabel);
            this.groupBox3.Controls.Add(this.label19);
            this.groupBox3.Controls.Add(this.CMSArriveDateTimePicker);
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // CMSDepartDateTimePicker
            // 
            resources.ApplyResources(this.CMSDepartDateTimePicker, "CMSDepartDateTimePicker");
            this.CMSDepartDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.CMSDepartDateTimePicker.Name = "CMSDepartDateTimePicker";
            this.CMSDepartDateTimePicker.ShowUpDown = true;
            // 
            // ArriveLabel
            // 
            resources.ApplyResources(this.ArriveLabel, "ArriveLabel");
            this.ArriveLabel.Name = "ArriveLabel";
            // 
            // DepartLabel
            // 
            resources.ApplyResources(this.DepartLabel, "DepartLabel");
            this.DepartLabel.Name = "DepartLabel";
            // 
            // ArrivalDateTimePicker
            // 
            resources.ApplyResources(this.ArrivalDateTimePicker, "ArrivalDateTimePicker");
            this.ArrivalDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.ArrivalDateTimePicker.Name = "ArrivalDateTimePicker";
            this.ArrivalDateTimePicker.ShowUpDown = true;
            // 
            // DepartureDateTimePicker
            // 
            resources.ApplyResources(this.DepartureDateTimePicker, "DepartureDateTimePicker");
            this.DepartureDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.DepartureDateTimePicker.Name = "DepartureDateTimePicker";
            this.DepartureDateTimePicker.ShowUpDown = true;
            // 
            // CMSArriveLabel
            // 
            resources.ApplyResources(this.CMSArriveLabel, "CMSArriveLabel");
            this.CMSArriveLabel.Name = "CMSArriveLabel";
            // 
            // label19
            // 
            resources.ApplyResources(this.label19, "label19");
            this.label19.Name = "label19";
            // 
            // CMSArriveDateTimePicker
            // 
            resources.ApplyResources(this.CMSArriveDateTimePicker, "CMSArriveDateTimePicker");
            this.CMSArriveDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.CMSArriveDateTimePicker.Name = "CMSArriveDateTimePicker";
            this.CMSArriveDateTimePicker.ShowUpDown = true;
            // 
            // checkBoxCMSStartMonday
            // 
            resources.ApplyResources(this.checkBoxCMSStartMonday, "checkBoxCMSStartMonday");
            this.checkBoxCMSStartMonday.Checked = true;
            this.checkBoxCMSStartMonday.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxCMSStartMonday.Name = "checkBoxCMSStartMonday";
            this.checkBoxCMSStartMonday.UseVisualStyleBackColor = true;
            // 
            // ForceRateAskCheckBox
            // 
            resources.ApplyResources(this.ForceRateAskCheckBox, "ForceRateAskCheckBox");
            this.ForceRateAskCheckBox.Name = "ForceRateAskCheckBox";
            // 
            // ResetColorCheckBox
            // 
            resources.ApplyResources(this.ResetColorCheckBox, "ResetColorCheckBox");
            this.ResetColorCheckBox.Name = "ResetColorCheckBox";
            // 
            // AllocDaysTextBox
            // 
            resources.ApplyResources(this.AllocDaysTextBox, "AllocDaysTextBox");
            this.AllocDaysTextBox.Name = "AllocDaysTextBox";
            // 
            // AllocDaysLabel
            // 
            resources.ApplyResources(this.AllocDaysLabel, "AllocDaysLabel");
            this.AllocDaysLabel.Name = "AllocDaysLabel";
            // 
            // ActivateGroupBox
            // 
            this.ActivateGroupBox.Controls.Add(this.ServerNoTextBox);
            this.ActivateGroupBox.Controls.Add(this.label20);
            this.ActivateGroupBox.Controls.Add(this.buttonSyncDatabases);
            this.ActivateGroupBox.Controls.Add(this.ManageByInvoiceControlCheckBox);
            this.ActivateGroupBox.Controls.Add(this.label22);
            this.ActivateGroupBox.Controls.Add(this.ContactDatabaseNameTextBox);
            this.ActivateGroupBox.Controls.Add(this.CheckOutWithoutPaymentCheckBox);
            this.ActivateGroupBox.Controls.Add(this.CheckOutWithoutInvoiceCheckBox);
            this.ActivateGroupBox.Controls.Add(this.AllowInviceCancelcheckBox);
            this.ActivateGroupBox.Controls.Add(this.TransReverseAnyCheckBox);
            this.ActivateGroupBox.Controls.Add(this.TransEditAnyCheckBox);
            this.ActivateGroupBox.Controls.Add(this.AllowCancelPayCheckBox);
            resources.ApplyResources(this.ActivateGroupBox, "ActivateGroupBox");
            this.ActivateGroupBox.Name = "ActivateGroupBox";
            this.ActivateGroupBox.TabStop = false;
            // 
            // ServerNoTextBox
            // 
            resources.ApplyResources(this.ServerNoTextBox, "ServerNoTextBox");
            this.ServerNoTextBox.Name = "ServerNoTextBox";
            // 
            // label20
            // 
            resources.ApplyResources(this.label20, "label20");
            this.label20.Name = "label20";
            // 
            // buttonSyncDatabases
            // 
            resources.ApplyResources(this.buttonSyncDatabases, "buttonSyncDatabases");
            this.buttonSyncDatabases.Name = "buttonSyncDatabases";
            this.buttonSyncDatabases.Click += new System.EventHandler(this.buttonSyncDatabases_Click);
            // 
            // ManageByInvoiceControlCheckBox
            // 
            resources.ApplyResources(this.ManageByInvoiceControlCheckBox, "ManageByInvoiceControlCheckBox");
            this.ManageByInvoiceControlCheckBox.Name = "ManageByInvoiceControlCheckBox";
            this.ManageByInvoiceControlCheckBox.UseVisualStyleBackColor = true;
            this.ManageByInvoiceControlCheckBox.CheckedChanged += new System.EventHandler(this.ManageByInvoiceControlCheckBox_CheckedChanged);
            // 
            // label22
            // 
            resources.ApplyResources(this.label22, "label22");
            this.label22.Name = "label22";
            // 
            // ContactDatabaseNameTextBox
            // 
            resources.ApplyResources(this.ContactDatabaseNameTextBox, "ContactDatabaseNameTextBox");
            this.ContactDatabaseNameTextBox.Name = "ContactDatabaseNameTextBox";
            this.ContactDatabaseNameTextBox.TextChanged += new System.EventHandler(this.ContactDatabaseNameTextBox_TextChanged);
            // 
            // CheckOutWithoutPaymentCheckBox
            // 
            resources.ApplyResources(this.CheckOutWithoutPaymentCheckBox, "CheckOutWithoutPaymentCheckBox");
            this.CheckOutWithoutPaymentCheckBox.Name = "CheckOutWithoutPaymentCheckBox";
            this.CheckOutWithoutPaymentCheckBox.UseVisualStyleBackColor = true;
            // 
            // CheckOutWithoutInvoiceCheckBox
            // 
            resources.ApplyResources(this.CheckOutWithoutInvoiceCheckBox, "CheckOutWithoutInvoiceCheckBox");
            this.CheckOutWithoutInvoiceCheckBox.Name = "CheckOutWithoutInvoiceCheckBox";
            // 
            // AllowInviceCancelcheckBox
            // 
            resources.ApplyResources(this.AllowInviceCancelcheckBox, "AllowInviceCancelcheckBox");
            this.AllowInviceCancelcheckBox.Name = "AllowInviceCancelcheckBox";
            // 
            // TransReverseAnyCheckBox
            // 
            resources.ApplyResources(this.TransReverseAnyCheckBox, "TransReverseAnyCheckBox");
            this.TransReverseAnyCheckBox.Name = "TransReverseAnyCheckBox";
            // 
            // TransEditAnyCheckBox
            // 
            resources.ApplyResources(this.TransEditAnyCheckBox, "TransEditAnyCheckBox");
            this.TransEditAnyCheckBox.Name = "TransEditAnyCheckBox";
            // 
            // AllowCancelPayCheckBox
            // 
            resources.ApplyResources(this.AllowCancelPayCheckBox, "AllowCancelPayCheckBox");
            this.AllowCancelPayCheckBox.Name = "AllowCancelPayCheckBox";
            // 
            // InterfaceComboBox
            // 
            this.InterfaceComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.InterfaceComboBox, "InterfaceComboBox");
            this.InterfaceComboBox.Items.AddRange(new object[] {
            resources.GetString("InterfaceComboBox.Items"),
            resources.GetString("InterfaceComboBox.Items1"),
            resources.GetString("InterfaceComboBox.Items2"),
            resources.GetString("InterfaceComboBox.Items3"),
            resources.GetString("InterfaceComboBox.Items4"),
            resources.GetString("InterfaceComboBox.Items5"),
            resources.GetString("InterfaceComboBox.Items6"),
            resources.GetString("InterfaceComboBox.Items7"),
            resources.GetString("InterfaceComboBox.Items8"),
            resources.GetString("InterfaceComboBox.Items9"),
            resources.GetString("InterfaceComboBox.Items10"),
            resources.GetString("InterfaceComboBox.Items11")});
            this.InterfaceComboBox.Name = "InterfaceComboBox";
            // 
            // InterfaceLabel
            // 
            resources.ApplyResources(this.InterfaceLabel, "InterfaceLabel");
            this.InterfaceLabel.Name = "InterfaceLabel";
            // 
            // BOSinCMSCheckBox
            // 
            resources.ApplyResources(this.BOSinCMSCheckBox, "BOSinCMSCheckBox");
            this.BOSinCMSCheckBox.Checked = true;
            this.BOSinCMSCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.BOSinCMSCheckBox.Name = "BOSinCMSCheckBox";
            // 
            // ProtectCheckBox
            // 
            resources.ApplyResources(this.ProtectCheckBox, "ProtectCheckBox");
            this.ProtectCheckBox.Checked = true;
            this.ProtectCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ProtectCheckBox.Name = "ProtectCheckBox";
            // 
            // PromptCashupCheckBox
            // 
            resources.ApplyResources(this.PromptCashupCheckBox, "PromptCashupCheckBox");
            this.PromptCashupCheckBox.Checked = true;
            this.PromptCashupCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.PromptCashupCheckBox.Name = "PromptCashupCheckBox";
            // 
            // YearEndLabel
            // 
            resources.ApplyResources(this.YearEndLabel, "YearEndLabel");
            this.YearEndLabel.Name = "YearEndLabel";
            // 
            // YearEndComboBox
            // 
            this.YearEndComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.YearEndComboBox, "YearEndComboBox");
            this.YearEndComboBox.Items.AddRange(new object[] {
            resources.GetString("YearEndComboBox.Items"),
            resources.GetString("YearEndComboBox.Items1"),
            resources.GetString("YearEndComboBox.Items2"),
            resources.GetString("YearEndComboBox.Items3"),
            resources.GetString("YearEndComboBox.Items4"),
            resources.GetString("YearEndComboBox.Items5"),
            resources.GetString("YearEndComboBox.Items6"),
            resources.GetString("YearEndComboBox.Items7"),
            resources.GetString("YearEndComboBox.Items8"),
            resources.GetString("YearEndComboBox.Items9"),
            resources.GetString("YearEndComboBox.Items10"),
            resources.GetString("YearEndComboBox.Items11")});
            this.YearEndComboBox.Name = "YearEndComboBox";
            // 
            // CommsAccomCheckBox
            // 
            resources.ApplyResources(this.CommsAccomCheckBox, "CommsAccomCheckBox");
            this.CommsAccomCheckBox.Name = "CommsAccomCheckBox";
            // 
            // tabPageRemote
            // 
            this.tabPageRemote.Controls.Add(this.labelReplication);
            this.tabPageRemote.Controls.Add(this.labelReportServers);
            this.tabPageRemote.Controls.Add(this.DataGridViewReportServers);
            this.tabPageRemote.Controls.Add(this.labelReplicationType);
            this.tabPageRemote.Controls.Add(this.DataGridReplication);
            resources.ApplyResources(this.tabPageRemote, "tabPageRemote");
            this.tabPageRemote.Name = "tabPageRemote";
            this.tabPageRemote.UseVisualStyleBackColor = true;
            // 
            // labelReplication
            // 
            resources.ApplyResources(this.labelReplication, "labelReplication");
            this.labelReplication.Name = "labelReplication";
            // 
            // labelReportServers
            // 
            resources.ApplyResources(this.labelReportServers, "labelReportServers");
            this.labelReportServers.Name = "labelReportServers";
            // 
            // DataGridViewReportServers
            // 
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.DataGridViewReportServers.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.DataGridViewReportServers.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DataGridViewReportServers.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn1});
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.DataGridViewReportServers.DefaultCellStyle = dataGridViewCellStyle3;
            resources.ApplyResources(this.DataGridViewReportServers, "DataGridViewReportServers");
            this.DataGridViewReportServers.Name = "DataGridViewReportServers";
            // 
            // dataGridViewTextBoxColumn1
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            // 
            // labelReplicationType
            // 
            resources.ApplyResources(this.labelReplicationType, "labelReplicationType");
            this.labelReplicationType.Name = "labelReplicationType";
            // 
            // DataGridReplication
            // 
            resources.ApplyResources(this.DataGridReplication, "DataGridReplication");
            this.DataGridReplication.CaptionVisible = false;
            this.DataGridReplication.DataMember = "";
            this.DataGridReplication.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.DataGridReplication.Name = "DataGridReplication";
            this.DataGridReplication.Leave += new System.EventHandler(this.DataGridReplication_Leave);
            this.DataGridReplication.MouseLeave += new System.EventHandler(this.DataGridReplication_MouseLeave);
            // 
            // textBoxIn1HotelCode
            // 
            resources.ApplyResources(this.textBoxIn1HotelCode, "textBoxIn1HotelCode");
            this.textBoxIn1HotelCode.Name = "textBoxIn1HotelCode";
            // 
            // labelIn1HotelCode
            // 
            resources.ApplyResources(this.labelIn1HotelCode, "labelIn1HotelCode");
            this.labelIn1HotelCode.Name = "labelIn1HotelCode";
            // 
            // textBoxPort
            // 
            resources.ApplyResources(this.textBoxPort, "textBoxPort");
            this.textBoxPort.Name = "textBoxPort";
            // 
            // labelPort
            // 
            resources.ApplyResources(this.labelPort, "labelPort");
            this.labelPort.Name = "labelPort";
            // 
            // textBoxIPAddress
            // 
            resources.ApplyResources(this.textBoxIPAddress, "textBoxIPAddress");
            this.textBoxIPAddress.Name = "textBoxIPAddress";
            // 
            // labelIPAddress
            // 
            resources.ApplyResources(this.labelIPAddress, "labelIPAddress");
            this.labelIPAddress.Name = "labelIPAddress";
            // 
            // textBoxPassword
            // 
            resources.ApplyResources(this.textBoxPassword, "textBoxPassword");
            this.textBoxPassword.Name = "textBoxPassword";
            // 
            // textBoxUserName
            // 
            resources.ApplyResources(this.textBoxUserName, "textBoxUserName");
            this.textBoxUserName.Name = "textBoxUserName";
            // 
            // labelUserName
            // 
            resources.ApplyResources(this.labelUserName, "labelUserName");
            this.labelUserName.Name = "labelUserName";
            // 
            // labelPassword
            // 
            resources.ApplyResources(this.labelPassword, "labelPassword");
            this.labelPassword.Name = "labelPassword";
            // 
            // labeleResHotelCode
            // 
            resources.ApplyResources(this.labeleResHotelCode, "labeleResHotelCode");
            this.labeleResHotelCode.Name = "labeleResHotelCode";
            // 
            // textBoxeResHotelCode
            // 
            resources.ApplyResources(this.textBoxeResHotelCode, "textBoxeResHotelCode");
            this.textBoxeResHotelCode.Name = "textBoxeResHotelCode";
            // 
            // OpenFileDialog
            // 
            this.OpenFileDialog.FileOk += new System.ComponentModel.CancelEventHandler(this.OpenFileDialog_FileOk);
            // 
            // textBoxIn1Username
            // 
            resources.ApplyResources(this.textBoxIn1Username, "textBoxIn1Username");
            this.textBoxIn1Username.Name = "textBoxIn1Username";
            // 
            // labelIn1Username
            // 
            resources.ApplyResources(this.labelIn1Username, "labelIn1Username");
            this.labelIn1Username.Name = "labelIn1Username";
            // 
            // textBoxIn1Password
            // 
            resources.ApplyResources(this.textBoxIn1Password, "textBoxIn1Password");
            this.textBoxIn1Password.Name = "textBoxIn1Password";
            // 
            // labelIn1Password
            // 
            resources.ApplyResources(this.labelIn1Password, "labelIn1Password");
            this.labelIn1Password.Name = "labelIn1Password";
            // 
            // FennolioOkCancel
            // 
            resources.ApplyResources(this.FennolioOkCancel, "FennolioOkCancel");
            this.FennolioOkCancel.Changed = false;
            this.FennolioOkCancel.Name = "FennolioOkCancel";
            // 
            // SuhVenueForm
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.FennolioOkCancel);
            this.Controls.Add(this.VenueTabControl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SuhVenueForm";
            this.Load += new System.EventHandler(this.SuhVenueForm_Load);
            this.TabVenue.ResumeLayout(false);
            this.TabVenue.PerformLayout();
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            this.PosGroupBox.ResumeLayout(false);
            this.ContGroupBox.ResumeLayout(false);
            this.ContGroupBox.PerformLayout();
            this.PhyGroupBox.ResumeLayout(false);
            this.TabBank.ResumeLayout(false);
            this.groupBox7.ResumeLayout(false);
            this.groupBox7.PerformLayout();
            this.groupBoxZapper.ResumeLayout(false);
            this.groupBoxZapper.PerformLayout();
            this.BankingGroupBox.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.VenueTabControl.ResumeLayout(false);
            this.TabInvoices.ResumeLayout(false);
            this.TabInvoices.PerformLayout();
            this.groupBoxWaitlist.ResumeLayout(false);
            this.groupBoxWaitlist.PerformLayout();
            this.groupBoxQuotation.ResumeLayout(false);
            this.groupBoxQuotation.PerformLayout();
            this.groupBoxDeposit.ResumeLayout(false);
            this.groupBoxDeposit.PerformLayout();
            this.groupBoxProforma.ResumeLayout(false);
            this.groupBoxProforma.PerformLayout();
            this.groupBoxInvoice.ResumeLayout(false);
            this.groupBoxInvoice.PerformLayout();
            this.groupBoxPDFSettings.ResumeLayout(false);
            this.groupBoxPDFSettings.PerformLayout();
            this.TabImages.ResumeLayout(false);
            this.ImagesTabControl.ResumeLayout(false);
            this.LogoTabPage.ResumeLayout(false);
            this.LogoGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.LogoPictureBox)).EndInit();
            this.MapTabPage.ResumeLayout(false);
            this.MapGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.MapPictureBox)).EndInit();
            this.BrochureTabPage.ResumeLayout(false);
            this.BrochureGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.BrochurePictureBox)).EndInit();
            this.WatermarkTabPage.ResumeLayout(false);
            this.WatermarkGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.WatermarkPictureBox)).EndInit();
            this.tabGuestRegistrationSetup.ResumeLayout(false);
            this.GuestRegFormGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.guestRegFormDataGridView)).EndInit();
            this.TabEnforcedFields.ResumeLayout(false);
            this.groupBoxReservation.ResumeLayout(false);
            this.groupBoxGuest.ResumeLayout(false);
            this.TabSettings.ResumeLayout(false);
            this.TabSettings.PerformLayout();
            this.groupBoxActiveCampaign.ResumeLayout(false);
            this.groupBoxActiveCampaign.PerformLayout();
            this.BDCSurvGroupBox.ResumeLayout(false);
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.eGuestSurvgroupBox.ResumeLayout(false);
            this.eGuestSurvgroupBox.PerformLayout();
            this.SurveygroupBox.ResumeLayout(false);
            this.SurveygroupBox.PerformLayout();
            this.AnniversaryMessagegroupBox.ResumeLayout(false);
            this.AnniversaryMessagegroupBox.PerformLayout();
            this.BirthdayMessagegroupBox.ResumeLayout(false);
            this.BirthdayMessagegroupBox.PerformLayout();
            this.TabPosSettings.ResumeLayout(false);
            this.PosSettingsGroupBox.ResumeLayout(false);
            this.PosSettingsGroupBox.PerformLayout();
            this.manageGratuityBox.ResumeLayout(false);
            this.manageGratuityBox.PerformLayout();
            this.ProtectedPosGroupBox.ResumeLayout(false);
            this.NightsBridgeGroupBox.ResumeLayout(false);
            this.NightsBridgeGroupBox.PerformLayout();
            this.PosRemoteResGroupBox.ResumeLayout(false);
            this.PosRemoteResGroupBox.PerformLayout();
            this.TabSettings2.ResumeLayout(false);
            this.TabSettings2.PerformLayout();
            this.groupBoxPayGate.ResumeLayout(false);
            this.groupBoxPayGate.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBoxPostingOptions.ResumeLayout(false);
            this.groupBoxPostingOptions.PerformLayout();
            this.TaxGroupBox.ResumeLayout(false);
            this.TaxGroupBox.PerformLayout();
            this.ConfDepositsGroupBox.ResumeLayout(false);
            this.ConfDepositsGroupBox.PerformLayout();
            this.DepositsGroupBox.ResumeLayout(false);
            this.DepositsGroupBox.PerformLayout();
            this.groupBoxDepositSettings.ResumeLayout(false);
            this.groupBoxAccountingProtectedValues.ResumeLayout(false);
            this.groupBoxAccountingProtectedValues.PerformLayout();
            this.tabPageAutoCancel.ResumeLayout(false);
            this.TabSystem.ResumeLayout(false);
            this.SystemGroupBox.ResumeLayout(false);
            this.SystemGroupBox.PerformLayout();
            this.groupBoxCRSSettings.ResumeLayout(false);
            this.groupBoxCRSSettings.PerformLayout();
            this.groupBoxActivateSMS.ResumeLayout(false);
            this.groupBoxActivateSMS.PerformLayout();
            this.groupBoxCMSCalenderView.ResumeLayout(false);
            this.groupBoxCMSCalenderView.PerformLayout();
            this.groupBoxAutomateTransactions.ResumeLayout(false);
            this.groupBoxAutomateTransactions.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ActivateGroupBox.ResumeLayout(false);
            this.ActivateGroupBox.PerformLayout();
            this.tabPageRemote.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.DataGridViewReportServers)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DataGridReplication)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
} 
