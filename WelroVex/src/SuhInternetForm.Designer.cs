using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using JalvaVel;

namespace WelroVex
{
  public partial class SuhInternetForm : FormTemplate
  {
    #region Windows Form Designer generated code ************************************************************

    /// <summary>
    /// Builds all controls with layout suspended; captions, positions and list items come from the
    /// form's resources.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( SuhInternetForm ) );
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle9 = new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle10 = new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle11 = new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle12 = new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle13 = new System.Windows.Forms.DataGridViewCellStyle();
      this.WebBacButton = new System.Windows.Forms.Button();
      this.PictureContextMenu = new System.Windows.Forms.ContextMenu();
      this.AddMenuItem = new System.Windows.Forms.MenuItem();
      this.RemoveMenuItem = new System.Windows.Forms.MenuItem();
      this.PreviewMenuItem = new System.Windows.Forms.MenuItem();
      this.buttonSave = new System.Windows.Forms.Button();
      this.OpenFileDialog = new System.Windows.Forms.OpenFileDialog();
      this.FolderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
      this.ColorDialog = new System.Windows.Forms.ColorDialog();
      this.tabPageCRSSettings = new System.Windows.Forms.TabPage();
      this.groupBoxCRSSettings = new System.Windows.Forms.GroupBox();
      this.textBoxCRSWebServer = new System.Windows.Forms.TextBox();
      this.buttonChange = new System.Windows.Forms.Button();
      this.buttonWebServerChange = new System.Windows.Forms.Button();
      this.CRSTimerSpeedComboBox = new System.Windows.Forms.ComboBox();
      this.label1 = new System.Windows.Forms.Label();
      this.labelCRSAddress = new System.Windows.Forms.Label();
      this.tabPageUpload = new System.Windows.Forms.TabPage();
      this.buttonUploadExtraProducts = new System.Windows.Forms.Button();
      this.label10 = new System.Windows.Forms.Label();
      this.groupBoxBookSettings = new System.Windows.Forms.GroupBox();
      this.checkBoxEnforceBusinessSource = new System.Windows.Forms.CheckBox();
      this.checkBoxEnforceModeOfTravel = new System.Windows.Forms.CheckBox();
      this.label3 = new System.Windows.Forms.Label();
      this.buttonSpecials = new System.Windows.Forms.Button();
      this.labelRemoveVenue = new System.Windows.Forms.Label();
      this.labelAvailability = new System.Windows.Forms.Label();
      this.labelRegisterVenue = new System.Windows.Forms.Label();
      this.buttonUploadVenueDetails = new System.Windows.Forms.Button();
      this.buttonAvailability = new System.Windows.Forms.Button();
      this.buttonRemoveVenue = new System.Windows.Forms.Button();
      this.buttonUploadRooms = new System.Windows.Forms.Button();
      this.buttonRate = new System.Windows.Forms.Button();
      this.tabPageChannels = new System.Windows.Forms.TabPage();
      this.dataGridViewOwnWebsiteChannel = new System.Windows.Forms.DataGridView();
      this.dataGridViewSetupChannels = new System.Windows.Forms.DataGridView();
      this.IntegratorID = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.ChannelID = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.ChannelName = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.SelectRate = new System.Windows.Forms.DataGridViewComboBoxColumn();
      this.CommDeduct = new System.Windows.Forms.DataGridViewCheckBoxColumn();
      this.CommPerc = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.CurrencySymbol = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.UpdateRates = new System.Windows.Forms.DataGridViewButtonColumn();
      this.Roomsbtn = new System.Windows.Forms.DataGridViewButtonColumn();
      this.Contract = new System.Windows.Forms.DataGridViewCheckBoxColumn();
      this.RoomSelectPanel = new System.Windows.Forms.Panel();
      this.CloseRoomsBtn = new System.Windows.Forms.Button();
      this.buttonRemoveRoomsFromChannel = new System.Windows.Forms.Button();
      this.comboBoxRoomsChannel = new System.Windows.Forms.ComboBox();
      this.dataGridViewSelectRooms = new System.Windows.Forms.DataGridView();
      this.ProductID = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.RoomName = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.RoomTypeName = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.Upload = new System.Windows.Forms.DataGridViewCheckBoxColumn();
      this.buttonUnselectAll = new System.Windows.Forms.Button();
      this.buttonSelectAll = new System.Windows.Forms.Button();
      this.tabPageSpecials = new System.Windows.Forms.TabPage();
      this.labelSpecialDate1 = new System.Windows.Forms.Label();
      this.dateTimePickerSpecialValue2 = new System.Windows.Forms.DateTimePicker();
      this.buttonRemoveSpecial = new System.Windows.Forms.Button();
      this.textBoxSpecialVoucher = new System.Windows.Forms.TextBox();
      this.textBoxSpecialValue1 = new System.Windows.Forms.TextBox();
      this.textBoxSpecialValue2 = new System.Windows.Forms.TextBox();
      this.label12 = new System.Windows.Forms.Label();
      this.dateTimePickerSpecialEnd = new System.Windows.Forms.DateTimePicker();
      this.dateTimePickerSpecialStart = new System.Windows.Forms.DateTimePicker();
      this.buttonAddSpecial = new System.Windows.Forms.Button();
      this.labelSpecialDate2 = new System.Windows.Forms.Label();
      this.label7 = new System.Windows.Forms.Label();
      this.label6 = new System.Windows.Forms.Label();
      this.label5 = new System.Windows.Forms.Label();
      this.label4 = new System.Windows.Forms.Label();
      this.listViewActiveSpecials = new System.Windows.Forms.ListView();
      this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
      this.listViewAvailSpecials = new System.Windows.Forms.ListView();
      this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
      this.label2 = new System.Windows.Forms.Label();
      this.tabPageImages = new System.Windows.Forms.TabPage();
      this.ImagesTabControl = new System.Windows.Forms.TabControl();
      this.LogoTabPage = new System.Windows.Forms.TabPage();
      this.LogoGroupBox = new System.Windows.Forms.GroupBox();
      this.LogoPictureBox = new System.Windows.Forms.PictureBox();
      this.MainTabPage = new System.Windows.Forms.TabPage();
      this.WebsiteLogo = new System.Windows.Forms.PictureBox();
      this.GalleryTabPage = new System.Windows.Forms.TabPage();
      this.dataGridViewGallery = new System.Windows.Forms.DataGridView();
      this.tabPageExtraProducts = new System.Windows.Forms.TabPage();
      this.dataGridViewExtraProducts = new System.Windows.Forms.DataGridView();
      this.ExtraProductID = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.ExtraCRSProductID = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.ExtraProduct = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.ExtraDescription = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.ExtraUnitPrice = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.ExtraMaxQty = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.ExtraImage1 = new System.Windows.Forms.DataGridViewImageColumn();
      this.ExtraImage2 = new System.Windows.Forms.DataGridViewImageColumn();
      this.ExtraImage3 = new System.Windows.Forms.DataGridViewImageColumn();
      this.ExtraImage4 = new System.Windows.Forms.DataGridViewImageColumn();
      this.tabPageRoomSetup = new System.Windows.Forms.TabPage();
      this.dataGridViewSetupRooms = new System.Windows.Forms.DataGridView();
      this.ProductTypeID = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.RoomType = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.Rooms = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.Description = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.MaxPax = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.MaxPaxAdults = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.MaxPaxChild1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.MaxPaxChild2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.MaxPaxChild3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.Image1 = new System.Windows.Forms.DataGridViewImageColumn();
      this.Image2 = new System.Windows.Forms.DataGridViewImageColumn();
      this.Image3 = new System.Windows.Forms.DataGridViewImageColumn();
      this.Image4 = new System.Windows.Forms.DataGridViewImageColumn();
      this.VideoLink = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.TypeTime = new FennolioDatGridTimePicker();
      this.AlwaysVisible = new System.Windows.Forms.DataGridViewCheckBoxColumn();
      this.buttonRemoveAllRooms = new System.Windows.Forms.Button();
      this.tabPageInternet = new System.Windows.Forms.TabPage();
      this.groupBoxFacilitiesProvided = new System.Windows.Forms.GroupBox();
      this.checkedListBoxFacilitiesProvided = new System.Windows.Forms.CheckedListBox();
      this.groupBoxRatesFrom = new System.Windows.Forms.GroupBox();
      this.labelDormValid = new System.Windows.Forms.Label();
      this.textBoxDormsFrom = new System.Windows.Forms.TextBox();
      this.labelDormsFrom = new System.Windows.Forms.Label();
      this.textBoxSharingFrom = new System.Windows.Forms.TextBox();
      this.labelSharingFrom = new System.Windows.Forms.Label();
      this.textBoxSinglesFrom = new System.Windows.Forms.TextBox();
      this.labelSinglesFrom = new System.Windows.Forms.Label();
      this.groupBoxExtWebsites = new System.Windows.Forms.GroupBox();
      this.textBoxOther = new System.Windows.Forms.TextBox();
      this.labelOther = new System.Windows.Forms.Label();
      this.textBoxYouTube = new System.Windows.Forms.TextBox();
      this.labelYoutube = new System.Windows.Forms.Label();
      this.textBoxMySpace = new System.Windows.Forms.TextBox();
      this.labelMySpace = new System.Windows.Forms.Label();
      this.textBoxTwitter = new System.Windows.Forms.TextBox();
      this.labelTwitter = new System.Windows.Forms.Label();
      this.textBoxFacebook = new System.Windows.Forms.TextBox();
      this.labelFacebook = new System.Windows.Forms.Label();
      this.groupBoxLanguagesSpoken = new System.Windows.Forms.GroupBox();
      this.richTextBoxLanguagesSpoken = new System.Windows.Forms.RichTextBox();
      this.groupBoxEventsActivities = new System.Windows.Forms.GroupBox();
      this.richTextBoxEventsActivities = new System.Windows.Forms.RichTextBox();
      this.groupBoxAttractions = new System.Windows.Forms.GroupBox();
      this.richTextBoxAttractions = new System.Windows.Forms.RichTextBox();
      this.TermsConditionsGroupBox = new System.Windows.Forms.GroupBox();
      this.TermsConditionsRichTextBox = new System.Windows.Forms.RichTextBox();
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.richTextBoxWebDescriptionShort = new System.Windows.Forms.RichTextBox();
      this.tabPageVenue = new System.Windows.Forms.TabPage();
      this.dateTimePickerTimeArrive = new System.Windows.Forms.DateTimePicker();
      this.dateTimePickerTimeDepart = new System.Windows.Forms.DateTimePicker();
      this.richTextBoxChildPolicy = new System.Windows.Forms.RichTextBox();
      this.richTextBoxWebCancellationPolicy = new System.Windows.Forms.RichTextBox();
      this.textBoxMaxGuests = new System.Windows.Forms.TextBox();
      this.NameTxt = new System.Windows.Forms.TextBox();
      this.labelChildPolicy = new System.Windows.Forms.Label();
      this.labelTimeDepart = new System.Windows.Forms.Label();
      this.labelVenueType = new System.Windows.Forms.Label();
      this.comboBoxVenueType = new System.Windows.Forms.ComboBox();
      this.labelTimeArrive = new System.Windows.Forms.Label();
      this.comboBoxStarGrading = new System.Windows.Forms.ComboBox();
      this.labelWebCancellationPolicy = new System.Windows.Forms.Label();
      this.labelStarGrading = new System.Windows.Forms.Label();
      this.groupBoxLocation = new System.Windows.Forms.GroupBox();
      this.buttonGetGPS = new System.Windows.Forms.Button();
      this.groupBox2 = new System.Windows.Forms.GroupBox();
      this.textBoxAirportName = new System.Windows.Forms.TextBox();
      this.labelAirportName = new System.Windows.Forms.Label();
      this.labelDistFromAirport = new System.Windows.Forms.Label();
      this.textBoxDistFromAirport = new System.Windows.Forms.TextBox();
      this.richTextBoxDirections = new System.Windows.Forms.RichTextBox();
      this.labelDirections = new System.Windows.Forms.Label();
      this.checkedListBoxLocation = new System.Windows.Forms.CheckedListBox();
      this.LatLabel = new System.Windows.Forms.Label();
      this.LatTextBox = new System.Windows.Forms.TextBox();
      this.LongTextBox = new System.Windows.Forms.TextBox();
      this.LongLabel = new System.Windows.Forms.Label();
      this.labelMaxGuests = new System.Windows.Forms.Label();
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
      this.PosGroupBox = new System.Windows.Forms.GroupBox();
      this.FennolioPosAddress = new FennolioAddress();
      this.PhyGroupBox = new System.Windows.Forms.GroupBox();
      this.FennolioPhyAddress = new FennolioAddress();
      this.NameLabl = new System.Windows.Forms.Label();
      this.tabControlInternet = new System.Windows.Forms.TabControl();
      this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.dataGridViewTextBoxColumn5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.dataGridViewTextBoxColumn6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.dataGridViewTextBoxColumn7 = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.dataGridViewTextBoxColumn8 = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.dataGridViewTextBoxColumn9 = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.dataGridViewTextBoxColumn10 = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.dataGridViewTextBoxColumn11 = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.dataGridViewTextBoxColumn12 = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.fennolioDatGridTimePicker1 = new FennolioDatGridTimePicker();
      this.dataGridViewTextBoxColumn13 = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.dataGridViewTextBoxColumn14 = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.dataGridViewTextBoxColumn15 = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.dataGridViewTextBoxColumn16 = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.dataGridViewTextBoxColumn17 = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.dataGridViewTextBoxColumn18 = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.dataGridViewTextBoxColumn19 = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.dataGridViewTextBoxColumn20 = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.dataGridViewTextBoxColumn21 = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.dataGridViewTextBoxColumn22 = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.dataGridViewTextBoxColumn23 = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.dataGridViewTextBoxColumn24 = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.dataGridViewTextBoxColumn25 = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.dataGridViewTextBoxColumn26 = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.dataGridViewTextBoxColumn27 = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.buttondataGridViewSetupRoomsChange = new System.Windows.Forms.Button();
      this.OwIntegratorID = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.OwChannelID = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.OwChannelName = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.OwSelectRate = new System.Windows.Forms.DataGridViewComboBoxColumn();
      this.OwIncludedPriceText = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.OwDepositPercentage = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.OwChannelIsDeducted = new System.Windows.Forms.DataGridViewCheckBoxColumn();
      this.OwCommissionPercentage = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.OwCommissionAmount = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.OwCommissionMonthly = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.OwCurrencySymbol = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.OwUpdateRates = new System.Windows.Forms.DataGridViewButtonColumn();
      this.OwRoomsbtn = new System.Windows.Forms.DataGridViewButtonColumn();
      this.tabPageCRSSettings.SuspendLayout();
      this.groupBoxCRSSettings.SuspendLayout();
      this.tabPageUpload.SuspendLayout();
      this.groupBoxBookSettings.SuspendLayout();
      this.tabPageChannels.SuspendLayout();
      ( (System.ComponentModel.ISupportInitialize)( this.dataGridViewOwnWebsiteChannel ) ).BeginInit();
      ( (System.ComponentModel.ISupportInitialize)( this.dataGridViewSetupChannels ) ).BeginInit();
      this.RoomSelectPanel.SuspendLayout();
      ( (System.ComponentModel.ISupportInitialize)( this.dataGridViewSelectRooms ) ).BeginInit();
      this.tabPageSpecials.SuspendLayout();
      this.tabPageImages.SuspendLayout();
      this.ImagesTabControl.SuspendLayout();
      this.LogoTabPage.SuspendLayout();
      this.LogoGroupBox.SuspendLayout();
      ( (System.ComponentModel.ISupportInitialize)( this.LogoPictureBox ) ).BeginInit();
      this.MainTabPage.SuspendLayout();
      ( (System.ComponentModel.ISupportInitialize)( this.WebsiteLogo ) ).BeginInit();
      this.GalleryTabPage.SuspendLayout();
      ( (System.ComponentModel.ISupportInitialize)( this.dataGridViewGallery ) ).BeginInit();
      this.tabPageExtraProducts.SuspendLayout();
      ( (System.ComponentModel.ISupportInitialize)( this.dataGridViewExtraProducts ) ).BeginInit();
      this.tabPageRoomSetup.SuspendLayout();
      ( (System.ComponentModel.ISupportInitialize)( this.dataGridViewSetupRooms ) ).BeginInit();
      this.tabPageInternet.SuspendLayout();
      this.groupBoxFacilitiesProvided.SuspendLayout();
      this.groupBoxRatesFrom.SuspendLayout();
      this.groupBoxExtWebsites.SuspendLayout();
      this.groupBoxLanguagesSpoken.SuspendLayout();
      this.groupBoxEventsActivities.SuspendLayout();
      this.groupBoxAttractions.SuspendLayout();
      this.TermsConditionsGroupBox.SuspendLayout();
      this.groupBox1.SuspendLayout();
      this.tabPageVenue.SuspendLayout();
      this.groupBoxLocation.SuspendLayout();
      this.groupBox2.SuspendLayout();
      this.ContGroupBox.SuspendLayout();
      this.PosGroupBox.SuspendLayout();
      this.PhyGroupBox.SuspendLayout();
      this.tabControlInternet.SuspendLayout();
      this.SuspendLayout();
      // 
      // WebBacButton
      // 
      resources.ApplyResources( this.WebBacButton, "WebBacButton" );
      this.WebBacButton.Name = "WebBacButton";
      this.WebBacButton.Click += new System.EventHandler( this.WebBacButton_Click );
      // 
      // PictureContextMenu
      // 
      this.PictureContextMenu.MenuItems.AddRange( new System.Windows.Forms.MenuItem[] {
            this.AddMenuItem,
            this.RemoveMenuItem,
            this.PreviewMenuItem} );
      this.PictureContextMenu.Popup += new System.EventHandler( this.PictureContextMenu_Popup );
      // 
      // AddMenuItem
      // 
      this.AddMenuItem.Index = 0;
      resources.ApplyResources( this.AddMenuItem, "AddMenuItem" );
      this.AddMenuItem.Click += new System.EventHandler( this.AddMenuItem_Click );
      // 
      // RemoveMenuItem
      // 
      this.RemoveMenuItem.Index = 1;
      resources.ApplyResources( this.RemoveMenuItem, "RemoveMenuItem" );
      this.RemoveMenuItem.Click += new System.EventHandler( this.RemoveMenuItem_Click );
      // 
      // PreviewMenuItem
      // 
      this.PreviewMenuItem.Index = 2;
      resources.ApplyResources( this.PreviewMenuItem, "PreviewMenuItem" );
      this.PreviewMenuItem.Click += new System.EventHandler( this.PreviewMenuItem_Click );
      // 
      // buttonSave
      // 
      resources.ApplyResources( this.buttonSave, "buttonSave" );
      this.buttonSave.Name = "buttonSave";
      this.buttonSave.UseMnemonic = false;
      this.buttonSave.UseVisualStyleBackColor = true;
      this.buttonSave.Click += new System.EventHandler( this.buttonSave_Click );
      // 
      // OpenFileDialog
      // 
      this.OpenFileDialog.FileOk += new System.ComponentModel.CancelEventHandler( this.OpenFileDialog_FileOk );
      // 
      // tabPageCRSSettings
      // 
      this.tabPageCRSSettings.Controls.Add( this.groupBoxCRSSettings );
      resources.ApplyResources( this.tabPageCRSSettings, "tabPageCRSSettings" );
      this.tabPageCRSSettings.Name = "tabPageCRSSettings";
      this.tabPageCRSSettings.UseVisualStyleBackColor = true;
      // 
      // groupBoxCRSSettings
      // 
      this.groupBoxCRSSettings.Controls.Add( this.textBoxCRSWebServer );
      this.groupBoxCRSSettings.Controls.Add( this.buttonChange );
      this.groupBoxCRSSettings.Controls.Add( this.buttonWebServerChange );
      this.groupBoxCRSSettings.Controls.Add( this.CRSTimerSpeedComboBox );
      this.groupBoxCRSSettings.Controls.Add( this.label1 );
      this.groupBoxCRSSettings.Controls.Add( this.labelCRSAddress );
      resources.ApplyResources( this.groupBoxCRSSettings, "groupBoxCRSSettings" );
      this.groupBoxCRSSettings.Name = "groupBoxCRSSettings";
      this.groupBoxCRSSettings.TabStop = false;
      // 
      // textBoxCRSWebServer
      // 
      resources.ApplyResources( this.textBoxCRSWebServer, "textBoxCRSWebServer" );
      this.textBoxCRSWebServer.Name = "textBoxCRSWebServer";
      // 
      // buttonChange
      // 
      resources.ApplyResources( this.buttonChange, "buttonChange" );
      this.buttonChange.Name = "buttonChange";
      this.buttonChange.UseVisualStyleBackColor = true;
      this.buttonChange.Click += new System.EventHandler( this.buttonChange_Click );
      // 
      // buttonWebServerChange
      // 
      resources.ApplyResources( this.buttonWebServerChange, "buttonWebServerChange" );
      this.buttonWebServerChange.Name = "buttonWebServerChange";
      this.buttonWebServerChange.UseVisualStyleBackColor = true;
      this.buttonWebServerChange.Click += new System.EventHandler( this.buttonWebServerChange_Click );
      // 
      // CRSTimerSpeedComboBox
      // 
      resources.ApplyResources( this.CRSTimerSpeedComboBox, "CRSTimerSpeedComboBox" );
      this.CRSTimerSpeedComboBox.DisplayMember = "mDescription";
      this.CRSTimerSpeedComboBox.Name = "CRSTimerSpeedComboBox";
      this.CRSTimerSpeedComboBox.SelectedIndexChanged += new System.EventHandler( this.CRSTimerSpeedComboBox_SelectedIndexChanged );
      // 
      // label1
      // 
      resources.ApplyResources( this.label1, "label1" );
      this.label1.Name = "label1";
      // 
      // labelCRSAddress
      // 
      resources.ApplyResources( this.labelCRSAddress, "labelCRSAddress" );
      this.labelCRSAddress.Name = "labelCRSAddress";
      // 
      // tabPageUpload
      // 
      this.tabPageUpload.Controls.Add( this.buttonUploadExtraProducts );
      this.tabPageUpload.Controls.Add( this.label10 );
      this.tabPageUpload.Controls.Add( this.groupBoxBookSettings );
      this.tabPageUpload.Controls.Add( this.label3 );
      this.tabPageUpload.Controls.Add( this.buttonSpecials );
      this.tabPageUpload.Controls.Add( this.labelRemoveVenue );
      this.tabPageUpload.Controls.Add( this.labelAvailability );
      this.tabPageUpload.Controls.Add( this.labelRegisterVenue );
      this.tabPageUpload.Controls.Add( this.buttonUploadVenueDetails );
      this.tabPageUpload.Controls.Add( this.buttonAvailability );
      this.tabPageUpload.Controls.Add( this.buttonRemoveVenue );
      resources.ApplyResources( this.tabPageUpload, "tabPageUpload" );
      this.tabPageUpload.Name = "tabPageUpload";
      this.tabPageUpload.UseVisualStyleBackColor = true;
      // 
      // buttonUploadExtraProducts
      // 
      resources.ApplyResources( this.buttonUploadExtraProducts, "buttonUploadExtraProducts" );
      this.buttonUploadExtraProducts.Name = "buttonUploadExtraProducts";
      this.buttonUploadExtraProducts.UseVisualStyleBackColor = true;
      this.buttonUploadExtraProducts.Click += new System.EventHandler( this.buttonUploadExtraProducts_Click );
      // 
      // label10
      // 
      resources.ApplyResources( this.label10, "label10" );
      this.label10.Name = "label10";
      // 
      // groupBoxBookSettings
      // 
      this.groupBoxBookSettings.Controls.Add( this.checkBoxEnforceBusinessSource );
      this.groupBoxBookSettings.Controls.Add( this.checkBoxEnforceModeOfTravel );
      resources.ApplyResources( this.groupBoxBookSettings, "groupBoxBookSettings" );
      this.groupBoxBookSettings.Name = "groupBoxBookSettings";
      this.groupBoxBookSettings.TabStop = false;
      // 
      // checkBoxEnforceBusinessSource
      // 
      resources.ApplyResources( this.checkBoxEnforceBusinessSource, "checkBoxEnforceBusinessSource" );
      this.checkBoxEnforceBusinessSource.Name = "checkBoxEnforceBusinessSource";
      this.checkBoxEnforceBusinessSource.UseVisualStyleBackColor = true;
      // 
      // checkBoxEnforceModeOfTravel
      // 
      resources.ApplyResources( this.checkBoxEnforceModeOfTravel, "checkBoxEnforceModeOfTravel" );
      this.checkBoxEnforceModeOfTravel.Name = "checkBoxEnforceModeOfTravel";
      this.checkBoxEnforceModeOfTravel.UseVisualStyleBackColor = true;
      // 
      // label3
      // 
      resources.ApplyResources( this.label3, "label3" );
      this.label3.Name = "label3";
      // 
      // buttonSpecials
      // 
      resources.ApplyResources( this.buttonSpecials, "buttonSpecials" );
      this.buttonSpecials.Name = "buttonSpecials";
      this.buttonSpecials.UseVisualStyleBackColor = true;
      this.buttonSpecials.Click += new System.EventHandler( this.buttonSpecials_Click );
      // 
      // labelRemoveVenue
      // 
      resources.ApplyResources( this.labelRemoveVenue, "labelRemoveVenue" );
      this.labelRemoveVenue.Name = "labelRemoveVenue";
      // 
      // labelAvailability
      // 
      resources.ApplyResources( this.labelAvailability, "labelAvailability" );
      this.labelAvailability.Name = "labelAvailability";
      // 
      // labelRegisterVenue
      // 
      resources.ApplyResources( this.labelRegisterVenue, "labelRegisterVenue" );
      this.labelRegisterVenue.Name = "labelRegisterVenue";
      // 
      // buttonUploadVenueDetails
      // 
      resources.ApplyResources( this.buttonUploadVenueDetails, "buttonUploadVenueDetails" );
      this.buttonUploadVenueDetails.Name = "buttonUploadVenueDetails";
      this.buttonUploadVenueDetails.UseVisualStyleBackColor = true;
      this.buttonUploadVenueDetails.Click += new System.EventHandler( this.buttonUploadVenueDetails_Click );
      // 
      // buttonAvailability
      // 
      resources.ApplyResources( this.buttonAvailability, "buttonAvailability" );
      this.buttonAvailability.Name = "buttonAvailability";
      this.buttonAvailability.UseVisualStyleBackColor = true;
      this.buttonAvailability.Click += new System.EventHandler( this.buttonAvailability_Click );
      // 
      // buttonRemoveVenue
      // 
      resources.ApplyResources( this.buttonRemoveVenue, "buttonRemoveVenue" );
      this.buttonRemoveVenue.Name = "buttonRemoveVenue";
      this.buttonRemoveVenue.UseVisualStyleBackColor = true;
      this.buttonRemoveVenue.Click += new System.EventHandler( this.buttonRemoveVenue_Click );
      // 
      // buttonUploadRooms
      // 
      resources.ApplyResources( this.buttonUploadRooms, "buttonUploadRooms" );
      this.buttonUploadRooms.Name = "buttonUploadRooms";
      this.buttonUploadRooms.UseVisualStyleBackColor = true;
      this.buttonUploadRooms.Click += new System.EventHandler( this.buttonUploadRooms_Click );
      // 
      // buttonRate
      // 
      resources.ApplyResources( this.buttonRate, "buttonRate" );
      this.buttonRate.Name = "buttonRate";
      this.buttonRate.UseVisualStyleBackColor = true;
      this.buttonRate.Click += new System.EventHandler( this.buttonRate_Click );
      // 
      // tabPageChannels
      // 
      this.tabPageChannels.Controls.Add( this.dataGridViewOwnWebsiteChannel );
      this.tabPageChannels.Controls.Add( this.dataGridViewSetupChannels );
      this.tabPageChannels.Controls.Add( this.RoomSelectPanel );
      resources.ApplyResources( this.tabPageChannels, "tabPageChannels" );
      this.tabPageChannels.Name = "tabPageChannels";
      this.tabPageChannels.UseVisualStyleBackColor = true;
      // 
      // dataGridViewOwnWebsiteChannel
      // 
      this.dataGridViewOwnWebsiteChannel.AllowUserToAddRows = false;
      resources.ApplyResources( this.dataGridViewOwnWebsiteChannel, "dataGridViewOwnWebsiteChannel" );
      this.dataGridViewOwnWebsiteChannel.BackgroundColor = System.Drawing.SystemColors.Control;
      this.dataGridViewOwnWebsiteChannel.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.dataGridViewOwnWebsiteChannel.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.dataGridViewOwnWebsiteChannel.Columns.AddRange( new System.Windows.Forms.DataGridViewColumn[] {
            this.OwIntegratorID,
            this.OwChannelID,
            this.OwChannelName,
            this.OwSelectRate,
            this.OwIncludedPriceText,
            this.OwDepositPercentage,
            this.OwChannelIsDeducted,
            this.OwCommissionPercentage,
            this.OwCommissionAmount,
            this.OwCommissionMonthly,
            this.OwCurrencySymbol,
            this.OwUpdateRates,
            this.OwRoomsbtn} );
      this.dataGridViewOwnWebsiteChannel.Name = "dataGridViewOwnWebsiteChannel";
      this.dataGridViewOwnWebsiteChannel.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler( this.dataGridViewOwnWebsiteChannel_CellClick );
      // 
      // dataGridViewSetupChannels
      // 
      this.dataGridViewSetupChannels.AllowUserToAddRows = false;
      resources.ApplyResources( this.dataGridViewSetupChannels, "dataGridViewSetupChannels" );
      this.dataGridViewSetupChannels.BackgroundColor = System.Drawing.SystemColors.Control;
      this.dataGridViewSetupChannels.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.dataGridViewSetupChannels.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.dataGridViewSetupChannels.Columns.AddRange( new System.Windows.Forms.DataGridViewColumn[] {
            this.IntegratorID,
            this.ChannelID,
            this.ChannelName,
            this.SelectRate,
            this.CommDeduct,
            this.CommPerc,
            this.CurrencySymbol,
            this.UpdateRates,
            this.Roomsbtn,
            this.Contract} );
      this.dataGridViewSetupChannels.Name = "dataGridViewSetupChannels";
      this.dataGridViewSetupChannels.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler( this.dataGridViewSetupChannels_CellClick );
      // 
      // IntegratorID
      // 
      resources.ApplyResources( this.IntegratorID, "IntegratorID" );
      this.IntegratorID.Name = "IntegratorID";
      this.IntegratorID.ReadOnly = true;
      // 
      // ChannelID
      // 
      resources.ApplyResources( this.ChannelID, "ChannelID" );
      this.ChannelID.Name = "ChannelID";
      this.ChannelID.ReadOnly = true;
      // 
      // ChannelName
      // 
      resources.ApplyResources( this.ChannelName, "ChannelName" );
      this.ChannelName.Name = "ChannelName";
      this.ChannelName.ReadOnly = true;
      // 
      // SelectRate
      // 
      resources.ApplyResources( this.SelectRate, "SelectRate" );
      this.SelectRate.Name = "SelectRate";
      // 
      // CommDeduct
      // 
      resources.ApplyResources( this.CommDeduct, "CommDeduct" );
      this.CommDeduct.Name = "CommDeduct";
      this.CommDeduct.ReadOnly = true;
      this.CommDeduct.Resizable = System.Windows.Forms.DataGridViewTriState.True;
      this.CommDeduct.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
      // 
      // CommPerc
      // 
      resources.ApplyResources( this.CommPerc, "CommPerc" );
      this.CommPerc.Name = "CommPerc";
      this.CommPerc.ReadOnly = true;
      // 
      // CurrencySymbol
      // 
      resources.ApplyResources( this.CurrencySymbol, "CurrencySymbol" );
      this.CurrencySymbol.Name = "CurrencySymbol";
      // 
      // UpdateRates
      // 
      resources.ApplyResources( this.UpdateRates, "UpdateRates" );
      this.UpdateRates.Name = "UpdateRates";
      this.UpdateRates.ReadOnly = true;
      // 
      // Roomsbtn
      // 
      resources.ApplyResources( this.Roomsbtn, "Roomsbtn" );
      this.Roomsbtn.Name = "Roomsbtn";
      // 
      // Contract
      // 
      resources.ApplyResources( this.Contract, "Contract" );
      this.Contract.Name = "Contract";
      this.Contract.ReadOnly = true;
      // 
      // RoomSelectPanel
      // 
      this.RoomSelectPanel.BackColor = System.Drawing.SystemColors.Window;
      this.RoomSelectPanel.Controls.Add( this.CloseRoomsBtn );
      this.RoomSelectPanel.Controls.Add( this.buttonRemoveRoomsFromChannel );
      this.RoomSelectPanel.Controls.Add( this.comboBoxRoomsChannel );
      this.RoomSelectPanel.Controls.Add( this.dataGridViewSelectRooms );
      this.RoomSelectPanel.Controls.Add( this.buttonUnselectAll );
      this.RoomSelectPanel.Controls.Add( this.buttonSelectAll );
      resources.ApplyResources( this.RoomSelectPanel, "RoomSelectPanel" );
      this.RoomSelectPanel.Name = "RoomSelectPanel";
      // 
      // CloseRoomsBtn
      // 
      resources.ApplyResources( this.CloseRoomsBtn, "CloseRoomsBtn" );
      this.CloseRoomsBtn.Name = "CloseRoomsBtn";
      this.CloseRoomsBtn.UseVisualStyleBackColor = true;
      this.CloseRoomsBtn.Click += new System.EventHandler( this.CloseRoomsBtn_Click );
      // 
      // buttonRemoveRoomsFromChannel
      // 
      resources.ApplyResources( this.buttonRemoveRoomsFromChannel, "buttonRemoveRoomsFromChannel" );
      this.buttonRemoveRoomsFromChannel.Name = "buttonRemoveRoomsFromChannel";
      this.buttonRemoveRoomsFromChannel.UseVisualStyleBackColor = true;
      this.buttonRemoveRoomsFromChannel.Click += new System.EventHandler( this.buttonRemoveRoomsFromChannel_Click );
      // 
      // comboBoxRoomsChannel
      // 
      this.comboBoxRoomsChannel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxRoomsChannel.FormattingEnabled = true;
      resources.ApplyResources( this.comboBoxRoomsChannel, "comboBoxRoomsChannel" );
      this.comboBoxRoomsChannel.Name = "comboBoxRoomsChannel";
      this.comboBoxRoomsChannel.SelectedIndexChanged += new System.EventHandler( this.comboBoxRoomsChannel_SelectedIndexChanged );
      // 
      // dataGridViewSelectRooms
      // 
      this.dataGridViewSelectRooms.AllowUserToAddRows = false;
      this.dataGridViewSelectRooms.AllowUserToDeleteRows = false;
      resources.ApplyResources( this.dataGridViewSelectRooms, "dataGridViewSelectRooms" );
      this.dataGridViewSelectRooms.BackgroundColor = System.Drawing.SystemColors.Control;
      this.dataGridViewSelectRooms.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.dataGridViewSelectRooms.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.dataGridViewSelectRooms.Columns.AddRange( new System.Windows.Forms.DataGridViewColumn[] {
            this.ProductID,
            this.RoomName,
            this.RoomTypeName,
            this.Upload} );
      this.dataGridViewSelectRooms.Name = "dataGridViewSelectRooms";
      // 
      // ProductID
      // 
      resources.ApplyResources( this.ProductID, "ProductID" );
      this.ProductID.Name = "ProductID";
      this.ProductID.ReadOnly = true;
      // 
      // RoomName
      // 
      resources.ApplyResources( this.RoomName, "RoomName" );
      this.RoomName.Name = "RoomName";
      this.RoomName.ReadOnly = true;
      // 
      // RoomTypeName
      // 
      resources.ApplyResources( this.RoomTypeName, "RoomTypeName" );
      this.RoomTypeName.Name = "RoomTypeName";
      this.RoomTypeName.ReadOnly = true;
      // 
      // Upload
      // 
      resources.ApplyResources( this.Upload, "Upload" );
      this.Upload.Name = "Upload";
      // 
      // buttonUnselectAll
      // 
      resources.ApplyResources( this.buttonUnselectAll, "buttonUnselectAll" );
      this.buttonUnselectAll.Name = "buttonUnselectAll";
      this.buttonUnselectAll.UseVisualStyleBackColor = true;
      this.buttonUnselectAll.Click += new System.EventHandler( this.buttonUnselectAll_Click );
      // 
      // buttonSelectAll
      // 
      resources.ApplyResources( this.buttonSelectAll, "buttonSelectAll" );
      this.buttonSelectAll.Name = "buttonSelectAll";
      this.buttonSelectAll.UseVisualStyleBackColor = true;
      this.buttonSelectAll.Click += new System.EventHandler( this.buttonSelectAll_Click );
      // 
      // tabPageSpecials
      // 
      this.tabPageSpecials.Controls.Add( this.labelSpecialDate1 );
      this.tabPageSpecials.Controls.Add( this.dateTimePickerSpecialValue2 );
      this.tabPageSpecials.Controls.Add( this.buttonRemoveSpecial );
      this.tabPageSpecials.Controls.Add( this.textBoxSpecialVoucher );
      this.tabPageSpecials.Controls.Add( this.textBoxSpecialValue1 );
      this.tabPageSpecials.Controls.Add( this.textBoxSpecialValue2 );
      this.tabPageSpecials.Controls.Add( this.label12 );
      this.tabPageSpecials.Controls.Add( this.dateTimePickerSpecialEnd );
      this.tabPageSpecials.Controls.Add( this.dateTimePickerSpecialStart );
      this.tabPageSpecials.Controls.Add( this.buttonAddSpecial );
      this.tabPageSpecials.Controls.Add( this.labelSpecialDate2 );
      this.tabPageSpecials.Controls.Add( this.label7 );
      this.tabPageSpecials.Controls.Add( this.label6 );
      this.tabPageSpecials.Controls.Add( this.label5 );
      this.tabPageSpecials.Controls.Add( this.label4 );
      this.tabPageSpecials.Controls.Add( this.listViewActiveSpecials );
      this.tabPageSpecials.Controls.Add( this.listViewAvailSpecials );
      this.tabPageSpecials.Controls.Add( this.label2 );
      resources.ApplyResources( this.tabPageSpecials, "tabPageSpecials" );
      this.tabPageSpecials.Name = "tabPageSpecials";
      this.tabPageSpecials.UseVisualStyleBackColor = true;
      // 
      // labelSpecialDate1
      // 
      resources.ApplyResources( this.labelSpecialDate1, "labelSpecialDate1" );
      this.labelSpecialDate1.Name = "labelSpecialDate1";
      // 
      // dateTimePickerSpecialValue2
      // 
      resources.ApplyResources( this.dateTimePickerSpecialValue2, "dateTimePickerSpecialValue2" );
      this.dateTimePickerSpecialValue2.Name = "dateTimePickerSpecialValue2";
      // 
      // buttonRemoveSpecial
      // 
      resources.ApplyResources( this.buttonRemoveSpecial, "buttonRemoveSpecial" );
      this.buttonRemoveSpecial.Name = "buttonRemoveSpecial";
      this.buttonRemoveSpecial.UseVisualStyleBackColor = true;
      this.buttonRemoveSpecial.Click += new System.EventHandler( this.buttonRemoveSpecial_Click );
      // 
      // textBoxSpecialVoucher
      // 
      resources.ApplyResources( this.textBoxSpecialVoucher, "textBoxSpecialVoucher" );
      this.textBoxSpecialVoucher.Name = "textBoxSpecialVoucher";
      // 
      // textBoxSpecialValue1
      // 
      resources.ApplyResources( this.textBoxSpecialValue1, "textBoxSpecialValue1" );
      this.textBoxSpecialValue1.Name = "textBoxSpecialValue1";
      // 
      // textBoxSpecialValue2
      // 
      resources.ApplyResources( this.textBoxSpecialValue2, "textBoxSpecialValue2" );
      this.textBoxSpecialValue2.Name = "textBoxSpecialValue2";
      // 
      // label12
      // 
      resources.ApplyResources( this.label12, "label12" );
      this.label12.Name = "label12";
      // 
      // dateTimePickerSpecialEnd
      // 
      resources.ApplyResources( this.dateTimePickerSpecialEnd, "dateTimePickerSpecialEnd" );
      this.dateTimePickerSpecialEnd.Name = "dateTimePickerSpecialEnd";
      this.dateTimePickerSpecialEnd.CloseUp += new System.EventHandler( this.dateTimePickerSpecialEnd_CloseUp );
      // 
      // dateTimePickerSpecialStart
      // 
      resources.ApplyResources( this.dateTimePickerSpecialStart, "dateTimePickerSpecialStart" );
      this.dateTimePickerSpecialStart.Name = "dateTimePickerSpecialStart";
      this.dateTimePickerSpecialStart.CloseUp += new System.EventHandler( this.dateTimePickerSpecialStart_CloseUp );
      // 
      // buttonAddSpecial
      // 
      resources.ApplyResources( this.buttonAddSpecial, "buttonAddSpecial" );
      this.buttonAddSpecial.Name = "buttonAddSpecial";
      this.buttonAddSpecial.UseVisualStyleBackColor = true;
      this.buttonAddSpecial.Click += new System.EventHandler( this.buttonAddSpecial_Click );
      // 
      // labelSpecialDate2
      // 
      resources.ApplyResources( this.labelSpecialDate2, "labelSpecialDate2" );
      this.labelSpecialDate2.Name = "labelSpecialDate2";
      // 
      // label7
      // 
      resources.ApplyResources( this.label7, "label7" );
      this.label7.Name = "label7";
      // 
      // label6
      // 
      resources.ApplyResources( this.label6, "label6" );
      this.label6.Name = "label6";
      // 
      // label5
      // 
      resources.ApplyResources( this.label5, "label5" );
      this.label5.Name = "label5";
      // 
      // label4
      // 
      resources.ApplyResources( this.label4, "label4" );
      this.label4.Name = "label4";
      // 
      // listViewActiveSpecials
      // 
      this.listViewActiveSpecials.Columns.AddRange( new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader2} );
      this.listViewActiveSpecials.FullRowSelect = true;
      this.listViewActiveSpecials.GridLines = true;
      this.listViewActiveSpecials.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
      this.listViewActiveSpecials.HideSelection = false;
      resources.ApplyResources( this.listViewActiveSpecials, "listViewActiveSpecials" );
      this.listViewActiveSpecials.MultiSelect = false;
      this.listViewActiveSpecials.Name = "listViewActiveSpecials";
      this.listViewActiveSpecials.UseCompatibleStateImageBehavior = false;
      this.listViewActiveSpecials.View = System.Windows.Forms.View.Details;
      // 
      // columnHeader2
      // 
      resources.ApplyResources( this.columnHeader2, "columnHeader2" );
      // 
      // listViewAvailSpecials
      // 
      this.listViewAvailSpecials.Columns.AddRange( new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1} );
      this.listViewAvailSpecials.FullRowSelect = true;
      this.listViewAvailSpecials.GridLines = true;
      this.listViewAvailSpecials.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
      this.listViewAvailSpecials.HideSelection = false;
      resources.ApplyResources( this.listViewAvailSpecials, "listViewAvailSpecials" );
      this.listViewAvailSpecials.MultiSelect = false;
      this.listViewAvailSpecials.Name = "listViewAvailSpecials";
      this.listViewAvailSpecials.UseCompatibleStateImageBehavior = false;
      this.listViewAvailSpecials.View = System.Windows.Forms.View.Details;
      this.listViewAvailSpecials.SelectedIndexChanged += new System.EventHandler( this.listViewAvailSpecials_SelectedIndexChanged );
      // 
      // columnHeader1
      // 
      resources.ApplyResources( this.columnHeader1, "columnHeader1" );
      // 
      // label2
      // 
      resources.ApplyResources( this.label2, "label2" );
      this.label2.Name = "label2";
      // 
      // tabPageImages
      // 
      this.tabPageImages.Controls.Add( this.ImagesTabControl );
      resources.ApplyResources( this.tabPageImages, "tabPageImages" );
      this.tabPageImages.Name = "tabPageImages";
      this.tabPageImages.UseVisualStyleBackColor = true;
      // 
      // ImagesTabControl
      // 
      this.ImagesTabControl.Controls.Add( this.LogoTabPage );
      this.ImagesTabControl.Controls.Add( this.MainTabPage );
      this.ImagesTabControl.Controls.Add( this.GalleryTabPage );
      resources.ApplyResources( this.ImagesTabControl, "ImagesTabControl" );
      this.ImagesTabControl.Name = "ImagesTabControl";
      this.ImagesTabControl.SelectedIndex = 0;
      // 
      // LogoTabPage
      // 
      this.LogoTabPage.Controls.Add( this.LogoGroupBox );
      resources.ApplyResources( this.LogoTabPage, "LogoTabPage" );
      this.LogoTabPage.Name = "LogoTabPage";
      this.LogoTabPage.UseVisualStyleBackColor = true;
      // 
      // LogoGroupBox
      // 
      this.LogoGroupBox.Controls.Add( this.LogoPictureBox );
      resources.ApplyResources( this.LogoGroupBox, "LogoGroupBox" );
      this.LogoGroupBox.Name = "LogoGroupBox";
      this.LogoGroupBox.TabStop = false;
      // 
      // LogoPictureBox
      // 
      this.LogoPictureBox.BackColor = System.Drawing.Color.WhiteSmoke;
      this.LogoPictureBox.ContextMenu = this.PictureContextMenu;
      resources.ApplyResources( this.LogoPictureBox, "LogoPictureBox" );
      this.LogoPictureBox.Name = "LogoPictureBox";
      this.LogoPictureBox.TabStop = false;
      // 
      // MainTabPage
      // 
      this.MainTabPage.Controls.Add( this.WebsiteLogo );
      resources.ApplyResources( this.MainTabPage, "MainTabPage" );
      this.MainTabPage.Name = "MainTabPage";
      this.MainTabPage.UseVisualStyleBackColor = true;
      // 
      // WebsiteLogo
      // 
      this.WebsiteLogo.BackColor = System.Drawing.Color.WhiteSmoke;
      this.WebsiteLogo.ContextMenu = this.PictureContextMenu;
      resources.ApplyResources( this.WebsiteLogo, "WebsiteLogo" );
      this.WebsiteLogo.Name = "WebsiteLogo";
      this.WebsiteLogo.TabStop = false;
      // 
      // GalleryTabPage
      // 
      this.GalleryTabPage.Controls.Add( this.dataGridViewGallery );
      resources.ApplyResources( this.GalleryTabPage, "GalleryTabPage" );
      this.GalleryTabPage.Name = "GalleryTabPage";
      this.GalleryTabPage.UseVisualStyleBackColor = true;
      // 
      // dataGridViewGallery
      // 
      resources.ApplyResources( this.dataGridViewGallery, "dataGridViewGallery" );
      this.dataGridViewGallery.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
      this.dataGridViewGallery.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.dataGridViewGallery.ColumnHeadersVisible = false;
      this.dataGridViewGallery.GridColor = System.Drawing.Color.DarkGray;
      this.dataGridViewGallery.Name = "dataGridViewGallery";
      this.dataGridViewGallery.RowHeadersVisible = false;
      this.dataGridViewGallery.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler( this.dataGridViewGallery_CellMouseClick );
      // 
      // tabPageExtraProducts
      // 
      this.tabPageExtraProducts.Controls.Add( this.dataGridViewExtraProducts );
      resources.ApplyResources( this.tabPageExtraProducts, "tabPageExtraProducts" );
      this.tabPageExtraProducts.Name = "tabPageExtraProducts";
      this.tabPageExtraProducts.UseVisualStyleBackColor = true;
      // 
      // dataGridViewExtraProducts
      // 
      this.dataGridViewExtraProducts.AllowUserToAddRows = false;
      this.dataGridViewExtraProducts.AllowUserToDeleteRows = false;
      resources.ApplyResources( this.dataGridViewExtraProducts, "dataGridViewExtraProducts" );
      this.dataGridViewExtraProducts.BackgroundColor = System.Drawing.SystemColors.Control;
      this.dataGridViewExtraProducts.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.dataGridViewExtraProducts.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.dataGridViewExtraProducts.Columns.AddRange( new System.Windows.Forms.DataGridViewColumn[] {
            this.ExtraProductID,
            this.ExtraCRSProductID,
            this.ExtraProduct,
            this.ExtraDescription,
            this.ExtraUnitPrice,
            this.ExtraMaxQty,
            this.ExtraImage1,
            this.ExtraImage2,
            this.ExtraImage3,
            this.ExtraImage4} );
      this.dataGridViewExtraProducts.Name = "dataGridViewExtraProducts";
      this.dataGridViewExtraProducts.RowTemplate.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.TopLeft;
      this.dataGridViewExtraProducts.RowTemplate.Height = 50;
      this.dataGridViewExtraProducts.ShowCellToolTips = false;
      this.dataGridViewExtraProducts.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler( this.dataGridViewExtraProducts_CellMouseClick );
      // 
      // ExtraProductID
      // 
      dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.TopLeft;
      this.ExtraProductID.DefaultCellStyle = dataGridViewCellStyle1;
      resources.ApplyResources( this.ExtraProductID, "ExtraProductID" );
      this.ExtraProductID.Name = "ExtraProductID";
      this.ExtraProductID.ReadOnly = true;
      // 
      // ExtraCRSProductID
      // 
      resources.ApplyResources( this.ExtraCRSProductID, "ExtraCRSProductID" );
      this.ExtraCRSProductID.Name = "ExtraCRSProductID";
      this.ExtraCRSProductID.ReadOnly = true;
      // 
      // ExtraProduct
      // 
      resources.ApplyResources( this.ExtraProduct, "ExtraProduct" );
      this.ExtraProduct.Name = "ExtraProduct";
      this.ExtraProduct.ReadOnly = true;
      // 
      // ExtraDescription
      // 
      dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.TopLeft;
      dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
      this.ExtraDescription.DefaultCellStyle = dataGridViewCellStyle2;
      resources.ApplyResources( this.ExtraDescription, "ExtraDescription" );
      this.ExtraDescription.Name = "ExtraDescription";
      // 
      // ExtraUnitPrice
      // 
      resources.ApplyResources( this.ExtraUnitPrice, "ExtraUnitPrice" );
      this.ExtraUnitPrice.Name = "ExtraUnitPrice";
      // 
      // ExtraMaxQty
      // 
      resources.ApplyResources( this.ExtraMaxQty, "ExtraMaxQty" );
      this.ExtraMaxQty.Name = "ExtraMaxQty";
      // 
      // ExtraImage1
      // 
      resources.ApplyResources( this.ExtraImage1, "ExtraImage1" );
      this.ExtraImage1.ImageLayout = System.Windows.Forms.DataGridViewImageCellLayout.Stretch;
      this.ExtraImage1.Name = "ExtraImage1";
      // 
      // ExtraImage2
      // 
      resources.ApplyResources( this.ExtraImage2, "ExtraImage2" );
      this.ExtraImage2.ImageLayout = System.Windows.Forms.DataGridViewImageCellLayout.Stretch;
      this.ExtraImage2.Name = "ExtraImage2";
      // 
      // ExtraImage3
      // 
      resources.ApplyResources( this.ExtraImage3, "ExtraImage3" );
      this.ExtraImage3.ImageLayout = System.Windows.Forms.DataGridViewImageCellLayout.Stretch;
      this.ExtraImage3.Name = "ExtraImage3";
      // 
      // ExtraImage4
      // 
      resources.ApplyResources( this.ExtraImage4, "ExtraImage4" );
      this.ExtraImage4.ImageLayout = System.Windows.Forms.DataGridViewImageCellLayout.Stretch;
      this.ExtraImage4.Name = "ExtraImage4";
      // 
      // tabPageRoomSetup
      // 
      this.tabPageRoomSetup.Controls.Add( this.dataGridViewSetupRooms );
      resources.ApplyResources( this.tabPageRoomSetup, "tabPageRoomSetup" );
      this.tabPageRoomSetup.Name = "tabPageRoomSetup";
      this.tabPageRoomSetup.UseVisualStyleBackColor = true;
      // 
      // dataGridViewSetupRooms
      // 
      this.dataGridViewSetupRooms.AllowUserToAddRows = false;
      this.dataGridViewSetupRooms.AllowUserToDeleteRows = false;
      resources.ApplyResources( this.dataGridViewSetupRooms, "dataGridViewSetupRooms" );
      this.dataGridViewSetupRooms.BackgroundColor = System.Drawing.SystemColors.Control;
      this.dataGridViewSetupRooms.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.dataGridViewSetupRooms.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.dataGridViewSetupRooms.Columns.AddRange( new System.Windows.Forms.DataGridViewColumn[] {
            this.ProductTypeID,
            this.RoomType,
            this.Rooms,
            this.Description,
            this.MaxPax,
            this.MaxPaxAdults,
            this.MaxPaxChild1,
            this.MaxPaxChild2,
            this.MaxPaxChild3,
            this.Image1,
            this.Image2,
            this.Image3,
            this.Image4,
            this.VideoLink,
            this.TypeTime,
            this.AlwaysVisible} );
      this.dataGridViewSetupRooms.Name = "dataGridViewSetupRooms";
      this.dataGridViewSetupRooms.RowTemplate.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.TopLeft;
      this.dataGridViewSetupRooms.RowTemplate.Height = 50;
      this.dataGridViewSetupRooms.ShowCellToolTips = false;
      this.dataGridViewSetupRooms.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler( this.dataGridViewSetupRooms_CellMouseClick );
      // 
      // ProductTypeID
      // 
      dataGridViewCellStyle12.Alignment = System.Windows.Forms.DataGridViewContentAlignment.TopLeft;
      this.ProductTypeID.DefaultCellStyle = dataGridViewCellStyle12;
      resources.ApplyResources( this.ProductTypeID, "ProductTypeID" );
      this.ProductTypeID.Name = "ProductTypeID";
      this.ProductTypeID.ReadOnly = true;
      // 
      // RoomType
      // 
      dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.TopLeft;
      dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
      this.RoomType.DefaultCellStyle = dataGridViewCellStyle3;
      resources.ApplyResources( this.RoomType, "RoomType" );
      this.RoomType.Name = "RoomType";
      this.RoomType.ReadOnly = true;
      // 
      // Rooms
      // 
      resources.ApplyResources( this.Rooms, "Rooms" );
      this.Rooms.Name = "Rooms";
      this.Rooms.ReadOnly = true;
      // 
      // Description
      // 
      dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.TopLeft;
      dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
      this.Description.DefaultCellStyle = dataGridViewCellStyle4;
      resources.ApplyResources( this.Description, "Description" );
      this.Description.Name = "Description";
      // 
      // MaxPax
      // 
      resources.ApplyResources( this.MaxPax, "MaxPax" );
      this.MaxPax.Name = "MaxPax";
      // 
      // MaxPaxAdults
      // 
      resources.ApplyResources( this.MaxPaxAdults, "MaxPaxAdults" );
      this.MaxPaxAdults.Name = "MaxPaxAdults";
      // 
      // MaxPaxChild1
      // 
      resources.ApplyResources( this.MaxPaxChild1, "MaxPaxChild1" );
      this.MaxPaxChild1.Name = "MaxPaxChild1";
      // 
      // MaxPaxChild2
      // 
      resources.ApplyResources( this.MaxPaxChild2, "MaxPaxChild2" );
      this.MaxPaxChild2.Name = "MaxPaxChild2";
      // 
      // MaxPaxChild3
      // 
      resources.ApplyResources( this.MaxPaxChild3, "MaxPaxChild3" );
      this.MaxPaxChild3.Name = "MaxPaxChild3";
      // 
      // Image1
      // 
      resources.ApplyResources( this.Image1, "Image1" );
      this.Image1.ImageLayout = System.Windows.Forms.DataGridViewImageCellLayout.Stretch;
      this.Image1.Name = "Image1";
      // 
      // Image2
      // 
      resources.ApplyResources( this.Image2, "Image2" );
      this.Image2.ImageLayout = System.Windows.Forms.DataGridViewImageCellLayout.Stretch;
      this.Image2.Name = "Image2";
      // 
      // Image3
      // 
      resources.ApplyResources( this.Image3, "Image3" );
      this.Image3.ImageLayout = System.Windows.Forms.DataGridViewImageCellLayout.Stretch;
      this.Image3.Name = "Image3";
      // 
      // Image4
      // 
      resources.ApplyResources( this.Image4, "Image4" );
      this.Image4.ImageLayout = System.Windows.Forms.DataGridViewImageCellLayout.Stretch;
      this.Image4.Name = "Image4";
      // 
      // VideoLink
      // 
      resources.ApplyResources( this.VideoLink, "VideoLink" );
      this.VideoLink.Name = "VideoLink";
      // 
      // TypeTime
      // 
      resources.ApplyResources( this.TypeTime, "TypeTime" );
      this.TypeTime.Name = "TypeTime";
      // 
      // AlwaysVisible
      // 
      resources.ApplyResources( this.AlwaysVisible, "AlwaysVisible" );
      this.AlwaysVisible.Name = "AlwaysVisible";
      // 
      // buttonRemoveAllRooms
      // 
      resources.ApplyResources( this.buttonRemoveAllRooms, "buttonRemoveAllRooms" );
      this.buttonRemoveAllRooms.Name = "buttonRemoveAllRooms";
      this.buttonRemoveAllRooms.UseVisualStyleBackColor = true;
      this.buttonRemoveAllRooms.Click += new System.EventHandler( this.buttonRemoveAllRooms_Click );
      // 
      // tabPageInternet
      // 
      this.tabPageInternet.Controls.Add( this.groupBoxFacilitiesProvided );
      this.tabPageInternet.Controls.Add( this.groupBoxRatesFrom );
      this.tabPageInternet.Controls.Add( this.groupBoxExtWebsites );
      this.tabPageInternet.Controls.Add( this.groupBoxLanguagesSpoken );
      this.tabPageInternet.Controls.Add( this.groupBoxEventsActivities );
      this.tabPageInternet.Controls.Add( this.groupBoxAttractions );
      this.tabPageInternet.Controls.Add( this.TermsConditionsGroupBox );
      this.tabPageInternet.Controls.Add( this.groupBox1 );
      resources.ApplyResources( this.tabPageInternet, "tabPageInternet" );
      this.tabPageInternet.Name = "tabPageInternet";
      this.tabPageInternet.UseVisualStyleBackColor = true;
      // 
      // groupBoxFacilitiesProvided
      // 
      this.groupBoxFacilitiesProvided.Controls.Add( this.checkedListBoxFacilitiesProvided );
      resources.ApplyResources( this.groupBoxFacilitiesProvided, "groupBoxFacilitiesProvided" );
      this.groupBoxFacilitiesProvided.Name = "groupBoxFacilitiesProvided";
      this.groupBoxFacilitiesProvided.TabStop = false;
      // 
      // checkedListBoxFacilitiesProvided
      // 
      resources.ApplyResources( this.checkedListBoxFacilitiesProvided, "checkedListBoxFacilitiesProvided" );
      this.checkedListBoxFacilitiesProvided.FormattingEnabled = true;
      this.checkedListBoxFacilitiesProvided.Items.AddRange( new object[] {
            resources.GetString( "checkedListBoxFacilitiesProvided.Items" ),
            resources.GetString( "checkedListBoxFacilitiesProvided.Items1" ),
            resources.GetString( "checkedListBoxFacilitiesProvided.Items2" ),
            resources.GetString( "checkedListBoxFacilitiesProvided.Items3" ),
            resources.GetString( "checkedListBoxFacilitiesProvided.Items4" ),
            resources.GetString( "checkedListBoxFacilitiesProvided.Items5" ),
            resources.GetString( "checkedListBoxFacilitiesProvided.Items6" ),
            resources.GetString( "checkedListBoxFacilitiesProvided.Items7" ),
            resources.GetString( "checkedListBoxFacilitiesProvided.Items8" ),
            resources.GetString( "checkedListBoxFacilitiesProvided.Items9" ),
            resources.GetString( "checkedListBoxFacilitiesProvided.Items10" ),
            resources.GetString( "checkedListBoxFacilitiesProvided.Items11" ),
            resources.GetString( "checkedListBoxFacilitiesProvided.Items12" ),
            resources.GetString( "checkedListBoxFacilitiesProvided.Items13" ),
            resources.GetString( "checkedListBoxFacilitiesProvided.Items14" ),
            resources.GetString( "checkedListBoxFacilitiesProvided.Items15" ),
            resources.GetString( "checkedListBoxFacilitiesProvided.Items16" ),
            resources.GetString( "checkedListBoxFacilitiesProvided.Items17" ),
            resources.GetString( "checkedListBoxFacilitiesProvided.Items18" ),
            resources.GetString( "checkedListBoxFacilitiesProvided.Items19" ),
            resources.GetString( "checkedListBoxFacilitiesProvided.Items20" ),
            resources.GetString( "checkedListBoxFacilitiesProvided.Items21" ),
            resources.GetString( "checkedListBoxFacilitiesProvided.Items22" ),
            resources.GetString( "checkedListBoxFacilitiesProvided.Items23" ),
            resources.GetString( "checkedListBoxFacilitiesProvided.Items24" ),
            resources.GetString( "checkedListBoxFacilitiesProvided.Items25" ),
            resources.GetString( "checkedListBoxFacilitiesProvided.Items26" ),
            resources.GetString( "checkedListBoxFacilitiesProvided.Items27" ),
            resources.GetString( "checkedListBoxFacilitiesProvided.Items28" ),
            resources.GetString( "checkedListBoxFacilitiesProvided.Items29" ),
            resources.GetString( "checkedListBoxFacilitiesProvided.Items30" ),
            resources.GetString( "checkedListBoxFacilitiesProvided.Items31" ),
            resources.GetString( "checkedListBoxFacilitiesProvided.Items32" ),
            resources.GetString( "checkedListBoxFacilitiesProvided.Items33" ),
            resources.GetString( "checkedListBoxFacilitiesProvided.Items34" ),
            resources.GetString( "checkedListBoxFacilitiesProvided.Items35" ),
            resources.GetString( "checkedListBoxFacilitiesProvided.Items36" ),
            resources.GetString( "checkedListBoxFacilitiesProvided.Items37" ),
            resources.GetString( "checkedListBoxFacilitiesProvided.Items38" ),
            resources.GetString( "checkedListBoxFacilitiesProvided.Items39" ),
            resources.GetString( "checkedListBoxFacilitiesProvided.Items40" )} );
      this.checkedListBoxFacilitiesProvided.MultiColumn = true;
      this.checkedListBoxFacilitiesProvided.Name = "checkedListBoxFacilitiesProvided";
      this.checkedListBoxFacilitiesProvided.Sorted = true;
      // 
      // groupBoxRatesFrom
      // 
      this.groupBoxRatesFrom.Controls.Add( this.labelDormValid );
      this.groupBoxRatesFrom.Controls.Add( this.textBoxDormsFrom );
      this.groupBoxRatesFrom.Controls.Add( this.labelDormsFrom );
      this.groupBoxRatesFrom.Controls.Add( this.textBoxSharingFrom );
      this.groupBoxRatesFrom.Controls.Add( this.labelSharingFrom );
      this.groupBoxRatesFrom.Controls.Add( this.textBoxSinglesFrom );
      this.groupBoxRatesFrom.Controls.Add( this.labelSinglesFrom );
      resources.ApplyResources( this.groupBoxRatesFrom, "groupBoxRatesFrom" );
      this.groupBoxRatesFrom.Name = "groupBoxRatesFrom";
      this.groupBoxRatesFrom.TabStop = false;
      // 
      // labelDormValid
      // 
      resources.ApplyResources( this.labelDormValid, "labelDormValid" );
      this.labelDormValid.Name = "labelDormValid";
      // 
      // textBoxDormsFrom
      // 
      resources.ApplyResources( this.textBoxDormsFrom, "textBoxDormsFrom" );
      this.textBoxDormsFrom.Name = "textBoxDormsFrom";
      // 
      // labelDormsFrom
      // 
      resources.ApplyResources( this.labelDormsFrom, "labelDormsFrom" );
      this.labelDormsFrom.Name = "labelDormsFrom";
      // 
      // textBoxSharingFrom
      // 
      resources.ApplyResources( this.textBoxSharingFrom, "textBoxSharingFrom" );
      this.textBoxSharingFrom.Name = "textBoxSharingFrom";
      // 
      // labelSharingFrom
      // 
      resources.ApplyResources( this.labelSharingFrom, "labelSharingFrom" );
      this.labelSharingFrom.Name = "labelSharingFrom";
      // 
      // textBoxSinglesFrom
      // 
      resources.ApplyResources( this.textBoxSinglesFrom, "textBoxSinglesFrom" );
      this.textBoxSinglesFrom.Name = "textBoxSinglesFrom";
      // 
      // labelSinglesFrom
      // 
      resources.ApplyResources( this.labelSinglesFrom, "labelSinglesFrom" );
      this.labelSinglesFrom.Name = "labelSinglesFrom";
      // 
      // groupBoxExtWebsites
      // 
      this.groupBoxExtWebsites.Controls.Add( this.textBoxOther );
      this.groupBoxExtWebsites.Controls.Add( this.labelOther );
      this.groupBoxExtWebsites.Controls.Add( this.textBoxYouTube );
      this.groupBoxExtWebsites.Controls.Add( this.labelYoutube );
      this.groupBoxExtWebsites.Controls.Add( this.textBoxMySpace );
      this.groupBoxExtWebsites.Controls.Add( this.labelMySpace );
      this.groupBoxExtWebsites.Controls.Add( this.textBoxTwitter );
      this.groupBoxExtWebsites.Controls.Add( this.labelTwitter );
      this.groupBoxExtWebsites.Controls.Add( this.textBoxFacebook );
      this.groupBoxExtWebsites.Controls.Add( this.labelFacebook );
      resources.ApplyResources( this.groupBoxExtWebsites, "groupBoxExtWebsites" );
      this.groupBoxExtWebsites.Name = "groupBoxExtWebsites";
      this.groupBoxExtWebsites.TabStop = false;
      // 
      // textBoxOther
      // 
      resources.ApplyResources( this.textBoxOther, "textBoxOther" );
      this.textBoxOther.Name = "textBoxOther";
      // 
      // labelOther
      // 
      resources.ApplyResources( this.labelOther, "labelOther" );
      this.labelOther.Name = "labelOther";
      // 
      // textBoxYouTube
      // 
      resources.ApplyResources( this.textBoxYouTube, "textBoxYouTube" );
      this.textBoxYouTube.Name = "textBoxYouTube";
      // 
      // labelYoutube
      // 
      resources.ApplyResources( this.labelYoutube, "labelYoutube" );
      this.labelYoutube.Name = "labelYoutube";
      // 
      // textBoxMySpace
      // 
      resources.ApplyResources( this.textBoxMySpace, "textBoxMySpace" );
      this.textBoxMySpace.Name = "textBoxMySpace";
      // 
      // labelMySpace
      // 
      resources.ApplyResources( this.labelMySpace, "labelMySpace" );
      this.labelMySpace.Name = "labelMySpace";
      // 
      // textBoxTwitter
      // 
      resources.ApplyResources( this.textBoxTwitter, "textBoxTwitter" );
      this.textBoxTwitter.Name = "textBoxTwitter";
      // 
      // labelTwitter
      // 
      resources.ApplyResources( this.labelTwitter, "labelTwitter" );
      this.labelTwitter.Name = "labelTwitter";
      // 
      // textBoxFacebook
      // 
      resources.ApplyResources( this.textBoxFacebook, "textBoxFacebook" );
      this.textBoxFacebook.Name = "textBoxFacebook";
      // 
      // labelFacebook
      // 
      resources.ApplyResources( this.labelFacebook, "labelFacebook" );
      this.labelFacebook.Name = "labelFacebook";
      // 
      // groupBoxLanguagesSpoken
      // 
      this.groupBoxLanguagesSpoken.Controls.Add( this.richTextBoxLanguagesSpoken );
      resources.ApplyResources( this.groupBoxLanguagesSpoken, "groupBoxLanguagesSpoken" );
      this.groupBoxLanguagesSpoken.Name = "groupBoxLanguagesSpoken";
      this.groupBoxLanguagesSpoken.TabStop = false;
      // 
      // richTextBoxLanguagesSpoken
      // 
      resources.ApplyResources( this.richTextBoxLanguagesSpoken, "richTextBoxLanguagesSpoken" );
      this.richTextBoxLanguagesSpoken.Name = "richTextBoxLanguagesSpoken";
      // 
      // groupBoxEventsActivities
      // 
      this.groupBoxEventsActivities.Controls.Add( this.richTextBoxEventsActivities );
      resources.ApplyResources( this.groupBoxEventsActivities, "groupBoxEventsActivities" );
      this.groupBoxEventsActivities.Name = "groupBoxEventsActivities";
      this.groupBoxEventsActivities.TabStop = false;
      // 
      // richTextBoxEventsActivities
      // 
      resources.ApplyResources( this.richTextBoxEventsActivities, "richTextBoxEventsActivities" );
      this.richTextBoxEventsActivities.Name = "richTextBoxEventsActivities";
      // 
      // groupBoxAttractions
      // 
      this.groupBoxAttractions.Controls.Add( this.richTextBoxAttractions );
      resources.ApplyResources( this.groupBoxAttractions, "groupBoxAttractions" );
      this.groupBoxAttractions.Name = "groupBoxAttractions";
      this.groupBoxAttractions.TabStop = false;
      // 
      // richTextBoxAttractions
      // 
      resources.ApplyResources( this.richTextBoxAttractions, "richTextBoxAttractions" );
      this.richTextBoxAttractions.Name = "richTextBoxAttractions";
      // 
      // TermsConditionsGroupBox
      // 
      this.TermsConditionsGroupBox.Controls.Add( this.TermsConditionsRichTextBox );
      resources.ApplyResources( this.TermsConditionsGroupBox, "TermsConditionsGroupBox" );
      this.TermsConditionsGroupBox.Name = "TermsConditionsGroupBox";
      this.TermsConditionsGroupBox.TabStop = false;
      // 
      // TermsConditionsRichTextBox
      // 
      resources.ApplyResources( this.TermsConditionsRichTextBox, "TermsConditionsRichTextBox" );
      this.TermsConditionsRichTextBox.Name = "TermsConditionsRichTextBox";
      // 
      // groupBox1
      // 
      this.groupBox1.Controls.Add( this.richTextBoxWebDescriptionShort );
      resources.ApplyResources( this.groupBox1, "groupBox1" );
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.TabStop = false;
      // 
      // richTextBoxWebDescriptionShort
      // 
      resources.ApplyResources( this.richTextBoxWebDescriptionShort, "richTextBoxWebDescriptionShort" );
      this.richTextBoxWebDescriptionShort.Name = "richTextBoxWebDescriptionShort";
      // 
      // tabPageVenue
      // 
      this.tabPageVenue.Controls.Add( this.dateTimePickerTimeArrive );
      this.tabPageVenue.Controls.Add( this.dateTimePickerTimeDepart );
      this.tabPageVenue.Controls.Add( this.richTextBoxChildPolicy );
      this.tabPageVenue.Controls.Add( this.richTextBoxWebCancellationPolicy );
      this.tabPageVenue.Controls.Add( this.textBoxMaxGuests );
      this.tabPageVenue.Controls.Add( this.NameTxt );
      this.tabPageVenue.Controls.Add( this.labelChildPolicy );
      this.tabPageVenue.Controls.Add( this.labelTimeDepart );
      this.tabPageVenue.Controls.Add( this.labelVenueType );
      this.tabPageVenue.Controls.Add( this.comboBoxVenueType );
      this.tabPageVenue.Controls.Add( this.labelTimeArrive );
      this.tabPageVenue.Controls.Add( this.comboBoxStarGrading );
      this.tabPageVenue.Controls.Add( this.labelWebCancellationPolicy );
      this.tabPageVenue.Controls.Add( this.labelStarGrading );
      this.tabPageVenue.Controls.Add( this.groupBoxLocation );
      this.tabPageVenue.Controls.Add( this.labelMaxGuests );
      this.tabPageVenue.Controls.Add( this.LOLabel );
      this.tabPageVenue.Controls.Add( this.ContGroupBox );
      this.tabPageVenue.Controls.Add( this.PosGroupBox );
      this.tabPageVenue.Controls.Add( this.PhyGroupBox );
      this.tabPageVenue.Controls.Add( this.NameLabl );
      resources.ApplyResources( this.tabPageVenue, "tabPageVenue" );
      this.tabPageVenue.Name = "tabPageVenue";
      this.tabPageVenue.UseVisualStyleBackColor = true;
      // 
      // dateTimePickerTimeArrive
      // 
      resources.ApplyResources( this.dateTimePickerTimeArrive, "dateTimePickerTimeArrive" );
      this.dateTimePickerTimeArrive.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
      this.dateTimePickerTimeArrive.Name = "dateTimePickerTimeArrive";
      this.dateTimePickerTimeArrive.ShowUpDown = true;
      this.dateTimePickerTimeArrive.Value = new System.DateTime( 2010, 1, 25, 14, 16, 0, 0 );
      // 
      // dateTimePickerTimeDepart
      // 
      resources.ApplyResources( this.dateTimePickerTimeDepart, "dateTimePickerTimeDepart" );
      this.dateTimePickerTimeDepart.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
      this.dateTimePickerTimeDepart.Name = "dateTimePickerTimeDepart";
      this.dateTimePickerTimeDepart.ShowUpDown = true;
      this.dateTimePickerTimeDepart.Value = new System.DateTime( 2010, 1, 25, 14, 16, 0, 0 );
      // 
      // richTextBoxChildPolicy
      // 
      resources.ApplyResources( this.richTextBoxChildPolicy, "richTextBoxChildPolicy" );
      this.richTextBoxChildPolicy.Name = "richTextBoxChildPolicy";
      // 
      // richTextBoxWebCancellationPolicy
      // 
      resources.ApplyResources( this.richTextBoxWebCancellationPolicy, "richTextBoxWebCancellationPolicy" );
      this.richTextBoxWebCancellationPolicy.Name = "richTextBoxWebCancellationPolicy";
      // 
      // textBoxMaxGuests
      // 
      resources.ApplyResources( this.textBoxMaxGuests, "textBoxMaxGuests" );
      this.textBoxMaxGuests.Name = "textBoxMaxGuests";
      // 
      // NameTxt
      // 
      resources.ApplyResources( this.NameTxt, "NameTxt" );
      this.NameTxt.Name = "NameTxt";
      this.NameTxt.ReadOnly = true;
      this.NameTxt.TabStop = false;
      // 
      // labelChildPolicy
      // 
      resources.ApplyResources( this.labelChildPolicy, "labelChildPolicy" );
      this.labelChildPolicy.Name = "labelChildPolicy";
      // 
      // labelTimeDepart
      // 
      resources.ApplyResources( this.labelTimeDepart, "labelTimeDepart" );
      this.labelTimeDepart.Name = "labelTimeDepart";
      // 
      // labelVenueType
      // 
      resources.ApplyResources( this.labelVenueType, "labelVenueType" );
      this.labelVenueType.Name = "labelVenueType";
      // 
      // comboBoxVenueType
      // 
      this.comboBoxVenueType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxVenueType.FormattingEnabled = true;
      this.comboBoxVenueType.Items.AddRange( new object[] {
            resources.GetString( "comboBoxVenueType.Items" ),
            resources.GetString( "comboBoxVenueType.Items1" ),
            resources.GetString( "comboBoxVenueType.Items2" ),
            resources.GetString( "comboBoxVenueType.Items3" ),
            resources.GetString( "comboBoxVenueType.Items4" ),
            resources.GetString( "comboBoxVenueType.Items5" ),
            resources.GetString( "comboBoxVenueType.Items6" ),
            resources.GetString( "comboBoxVenueType.Items7" ),
            resources.GetString( "comboBoxVenueType.Items8" ),
            resources.GetString( "comboBoxVenueType.Items9" ),
            resources.GetString( "comboBoxVenueType.Items10" )} );
      resources.ApplyResources( this.comboBoxVenueType, "comboBoxVenueType" );
      this.comboBoxVenueType.Name = "comboBoxVenueType";
      this.comboBoxVenueType.SelectedIndexChanged += new System.EventHandler( this.comboBoxVenueType_SelectedIndexChanged );
      // 
      // labelTimeArrive
      // 
      resources.ApplyResources( this.labelTimeArrive, "labelTimeArrive" );
      this.labelTimeArrive.Name = "labelTimeArrive";
      // 
      // comboBoxStarGrading
      // 
      this.comboBoxStarGrading.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxStarGrading.FormattingEnabled = true;
      this.comboBoxStarGrading.Items.AddRange( new object[] {
            resources.GetString( "comboBoxStarGrading.Items" ),
            resources.GetString( "comboBoxStarGrading.Items1" ),
            resources.GetString( "comboBoxStarGrading.Items2" ),
            resources.GetString( "comboBoxStarGrading.Items3" ),
            resources.GetString( "comboBoxStarGrading.Items4" ),
            resources.GetString( "comboBoxStarGrading.Items5" )} );
      resources.ApplyResources( this.comboBoxStarGrading, "comboBoxStarGrading" );
      this.comboBoxStarGrading.Name = "comboBoxStarGrading";
      // 
      // labelWebCancellationPolicy
      // 
      resources.ApplyResources( this.labelWebCancellationPolicy, "labelWebCancellationPolicy" );
      this.labelWebCancellationPolicy.Name = "labelWebCancellationPolicy";
      // 
      // labelStarGrading
      // 
      resources.ApplyResources( this.labelStarGrading, "labelStarGrading" );
      this.labelStarGrading.Name = "labelStarGrading";
      // 
      // groupBoxLocation
      // 
      this.groupBoxLocation.Controls.Add( this.buttonGetGPS );
      this.groupBoxLocation.Controls.Add( this.groupBox2 );
      this.groupBoxLocation.Controls.Add( this.richTextBoxDirections );
      this.groupBoxLocation.Controls.Add( this.labelDirections );
      this.groupBoxLocation.Controls.Add( this.checkedListBoxLocation );
      this.groupBoxLocation.Controls.Add( this.LatLabel );
      this.groupBoxLocation.Controls.Add( this.LatTextBox );
      this.groupBoxLocation.Controls.Add( this.LongTextBox );
      this.groupBoxLocation.Controls.Add( this.LongLabel );
      resources.ApplyResources( this.groupBoxLocation, "groupBoxLocation" );
      this.groupBoxLocation.Name = "groupBoxLocation";
      this.groupBoxLocation.TabStop = false;
      // 
      // buttonGetGPS
      // 
      resources.ApplyResources( this.buttonGetGPS, "buttonGetGPS" );
      this.buttonGetGPS.Name = "buttonGetGPS";
      this.buttonGetGPS.UseVisualStyleBackColor = true;
      this.buttonGetGPS.Click += new System.EventHandler( this.buttonGetGPS_Click );
      // 
      // groupBox2
      // 
      this.groupBox2.Controls.Add( this.textBoxAirportName );
      this.groupBox2.Controls.Add( this.labelAirportName );
      this.groupBox2.Controls.Add( this.labelDistFromAirport );
      this.groupBox2.Controls.Add( this.textBoxDistFromAirport );
      resources.ApplyResources( this.groupBox2, "groupBox2" );
      this.groupBox2.Name = "groupBox2";
      this.groupBox2.TabStop = false;
      // 
      // textBoxAirportName
      // 
      resources.ApplyResources( this.textBoxAirportName, "textBoxAirportName" );
      this.textBoxAirportName.Name = "textBoxAirportName";
      // 
      // labelAirportName
      // 
      resources.ApplyResources( this.labelAirportName, "labelAirportName" );
      this.labelAirportName.Name = "labelAirportName";
      // 
      // labelDistFromAirport
      // 
      resources.ApplyResources( this.labelDistFromAirport, "labelDistFromAirport" );
      this.labelDistFromAirport.Name = "labelDistFromAirport";
      // 
      // textBoxDistFromAirport
      // 
      resources.ApplyResources( this.textBoxDistFromAirport, "textBoxDistFromAirport" );
      this.textBoxDistFromAirport.Name = "textBoxDistFromAirport";
      // 
      // richTextBoxDirections
      // 
      resources.ApplyResources( this.richTextBoxDirections, "richTextBoxDirections" );
      this.richTextBoxDirections.Name = "richTextBoxDirections";
      // 
      // labelDirections
      // 
      resources.ApplyResources( this.labelDirections, "labelDirections" );
      this.labelDirections.Name = "labelDirections";
      // 
      // checkedListBoxLocation
      // 
      resources.ApplyResources( this.checkedListBoxLocation, "checkedListBoxLocation" );
      this.checkedListBoxLocation.FormattingEnabled = true;
      this.checkedListBoxLocation.Items.AddRange( new object[] {
            resources.GetString( "checkedListBoxLocation.Items" ),
            resources.GetString( "checkedListBoxLocation.Items1" ),
            resources.GetString( "checkedListBoxLocation.Items2" ),
            resources.GetString( "checkedListBoxLocation.Items3" ),
            resources.GetString( "checkedListBoxLocation.Items4" ),
            resources.GetString( "checkedListBoxLocation.Items5" ),
            resources.GetString( "checkedListBoxLocation.Items6" ),
            resources.GetString( "checkedListBoxLocation.Items7" ),
            resources.GetString( "checkedListBoxLocation.Items8" ),
            resources.GetString( "checkedListBoxLocation.Items9" ),
            resources.GetString( "checkedListBoxLocation.Items10" ),
            resources.GetString( "checkedListBoxLocation.Items11" ),
            resources.GetString( "checkedListBoxLocation.Items12" ),
            resources.GetString( "checkedListBoxLocation.Items13" ),
            resources.GetString( "checkedListBoxLocation.Items14" ),
            resources.GetString( "checkedListBoxLocation.Items15" ),
            resources.GetString( "checkedListBoxLocation.Items16" ),
            resources.GetString( "checkedListBoxLocation.Items17" ),
            resources.GetString( "checkedListBoxLocation.Items18" ),
            resources.GetString( "checkedListBoxLocation.Items19" ),
            resources.GetString( "checkedListBoxLocation.Items20" )} );
      this.checkedListBoxLocation.Name = "checkedListBoxLocation";
      // 
      // LatLabel
      // 
      resources.ApplyResources( this.LatLabel, "LatLabel" );
      this.LatLabel.Name = "LatLabel";
      // 
      // LatTextBox
      // 
      resources.ApplyResources( this.LatTextBox, "LatTextBox" );
      this.LatTextBox.Name = "LatTextBox";
      // 
      // LongTextBox
      // 
      resources.ApplyResources( this.LongTextBox, "LongTextBox" );
      this.LongTextBox.Name = "LongTextBox";
      // 
      // LongLabel
      // 
      resources.ApplyResources( this.LongLabel, "LongLabel" );
      this.LongLabel.Name = "LongLabel";
      // 
      // labelMaxGuests
      // 
      resources.ApplyResources( this.labelMaxGuests, "labelMaxGuests" );
      this.labelMaxGuests.Name = "labelMaxGuests";
      // 
      // LOLabel
      // 
      resources.ApplyResources( this.LOLabel, "LOLabel" );
      this.LOLabel.Name = "LOLabel";
      // 
      // ContGroupBox
      // 
      this.ContGroupBox.Controls.Add( this.WorkTelTextBox );
      this.ContGroupBox.Controls.Add( this.WorkFaxTextBox );
      this.ContGroupBox.Controls.Add( this.CelTextBox );
      this.ContGroupBox.Controls.Add( this.EmailTextBox );
      this.ContGroupBox.Controls.Add( this.TelBLabl );
      this.ContGroupBox.Controls.Add( this.TelALabl );
      this.ContGroupBox.Controls.Add( this.WebsiteLabl );
      this.ContGroupBox.Controls.Add( this.WebsiteTextBox );
      this.ContGroupBox.Controls.Add( this.EmailManLabl );
      this.ContGroupBox.Controls.Add( this.FaxLabl );
      resources.ApplyResources( this.ContGroupBox, "ContGroupBox" );
      this.ContGroupBox.Name = "ContGroupBox";
      this.ContGroupBox.TabStop = false;
      // 
      // WorkTelTextBox
      // 
      resources.ApplyResources( this.WorkTelTextBox, "WorkTelTextBox" );
      this.WorkTelTextBox.Name = "WorkTelTextBox";
      // 
      // WorkFaxTextBox
      // 
      resources.ApplyResources( this.WorkFaxTextBox, "WorkFaxTextBox" );
      this.WorkFaxTextBox.Name = "WorkFaxTextBox";
      // 
      // CelTextBox
      // 
      resources.ApplyResources( this.CelTextBox, "CelTextBox" );
      this.CelTextBox.Name = "CelTextBox";
      // 
      // EmailTextBox
      // 
      resources.ApplyResources( this.EmailTextBox, "EmailTextBox" );
      this.EmailTextBox.Name = "EmailTextBox";
      // 
      // TelBLabl
      // 
      resources.ApplyResources( this.TelBLabl, "TelBLabl" );
      this.TelBLabl.Name = "TelBLabl";
      // 
      // TelALabl
      // 
      resources.ApplyResources( this.TelALabl, "TelALabl" );
      this.TelALabl.Name = "TelALabl";
      // 
      // WebsiteLabl
      // 
      resources.ApplyResources( this.WebsiteLabl, "WebsiteLabl" );
      this.WebsiteLabl.Name = "WebsiteLabl";
      // 
      // WebsiteTextBox
      // 
      resources.ApplyResources( this.WebsiteTextBox, "WebsiteTextBox" );
      this.WebsiteTextBox.Name = "WebsiteTextBox";
      // 
      // EmailManLabl
      // 
      resources.ApplyResources( this.EmailManLabl, "EmailManLabl" );
      this.EmailManLabl.Name = "EmailManLabl";
      // 
      // FaxLabl
      // 
      resources.ApplyResources( this.FaxLabl, "FaxLabl" );
      this.FaxLabl.Name = "FaxLabl";
      // 
      // PosGroupBox
      // 
      this.PosGroupBox.Controls.Add( this.FennolioPosAddress );
      resources.ApplyResources( this.PosGroupBox, "PosGroupBox" );
      this.PosGroupBox.Name = "PosGroupBox";
      this.PosGroupBox.TabStop = false;
      // 
      // FennolioPosAddress
      // 
      this.FennolioPosAddress.Address = "";
      this.FennolioPosAddress.City = "";
      this.FennolioPosAddress.Code = "";
      this.FennolioPosAddress.CountryStr = "";
      resources.ApplyResources( this.FennolioPosAddress, "FennolioPosAddress" );
      this.FennolioPosAddress.Name = "FennolioPosAddress";
      this.FennolioPosAddress.Province = "";
      // 
      // PhyGroupBox
      // 
      this.PhyGroupBox.Controls.Add( this.FennolioPhyAddress );
      resources.ApplyResources( this.PhyGroupBox, "PhyGroupBox" );
      this.PhyGroupBox.Name = "PhyGroupBox";
      this.PhyGroupBox.TabStop = false;
      // 
      // FennolioPhyAddress
      // 
      this.FennolioPhyAddress.Address = "";
      this.FennolioPhyAddress.City = "";
      this.FennolioPhyAddress.Code = "";
      this.FennolioPhyAddress.CountryStr = "";
      resources.ApplyResources( this.FennolioPhyAddress, "FennolioPhyAddress" );
      this.FennolioPhyAddress.Name = "FennolioPhyAddress";
      this.FennolioPhyAddress.Province = "";
      // 
      // NameLabl
      // 
      resources.ApplyResources( this.NameLabl, "NameLabl" );
      this.NameLabl.Name = "NameLabl";
      // 
      // tabControlInternet
      // 
      this.tabControlInternet.Controls.Add( this.tabPageVenue );
      this.tabControlInternet.Controls.Add( this.tabPageInternet );
      this.tabControlInternet.Controls.Add( this.tabPageRoomSetup );
      this.tabControlInternet.Controls.Add( this.tabPageExtraProducts );
      this.tabControlInternet.Controls.Add( this.tabPageImages );
      this.tabControlInternet.Controls.Add( this.tabPageSpecials );
      this.tabControlInternet.Controls.Add( this.tabPageChannels );
      this.tabControlInternet.Controls.Add( this.tabPageUpload );
      this.tabControlInternet.Controls.Add( this.tabPageCRSSettings );
      resources.ApplyResources( this.tabControlInternet, "tabControlInternet" );
      this.tabControlInternet.Name = "tabControlInternet";
      this.tabControlInternet.SelectedIndex = 0;
      this.tabControlInternet.SelectedIndexChanged += new System.EventHandler( this.tabControlInternet_SelectedIndexChanged );
      this.tabControlInternet.Selecting += new System.Windows.Forms.TabControlCancelEventHandler( this.tabControl_Selecting );
      // 
      // dataGridViewTextBoxColumn1
      // 
      resources.ApplyResources( this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1" );
      this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
      this.dataGridViewTextBoxColumn1.ReadOnly = true;
      // 
      // dataGridViewTextBoxColumn2
      // 
      resources.ApplyResources( this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2" );
      this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
      this.dataGridViewTextBoxColumn2.ReadOnly = true;
      // 
      // dataGridViewTextBoxColumn3
      // 
      resources.ApplyResources( this.dataGridViewTextBoxColumn3, "dataGridViewTextBoxColumn3" );
      this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
      this.dataGridViewTextBoxColumn3.ReadOnly = true;
      // 
      // dataGridViewTextBoxColumn4
      // 
      dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.TopLeft;
      this.dataGridViewTextBoxColumn4.DefaultCellStyle = dataGridViewCellStyle5;
      resources.ApplyResources( this.dataGridViewTextBoxColumn4, "dataGridViewTextBoxColumn4" );
      this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
      this.dataGridViewTextBoxColumn4.ReadOnly = true;
      // 
      // dataGridViewTextBoxColumn5
      // 
      dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.TopLeft;
      dataGridViewCellStyle6.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
      this.dataGridViewTextBoxColumn5.DefaultCellStyle = dataGridViewCellStyle6;
      resources.ApplyResources( this.dataGridViewTextBoxColumn5, "dataGridViewTextBoxColumn5" );
      this.dataGridViewTextBoxColumn5.Name = "dataGridViewTextBoxColumn5";
      this.dataGridViewTextBoxColumn5.ReadOnly = true;
      // 
      // dataGridViewTextBoxColumn6
      // 
      resources.ApplyResources( this.dataGridViewTextBoxColumn6, "dataGridViewTextBoxColumn6" );
      this.dataGridViewTextBoxColumn6.Name = "dataGridViewTextBoxColumn6";
      this.dataGridViewTextBoxColumn6.ReadOnly = true;
      // 
      // dataGridViewTextBoxColumn7
      // 
      dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.TopLeft;
      dataGridViewCellStyle7.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
      this.dataGridViewTextBoxColumn7.DefaultCellStyle = dataGridViewCellStyle7;
      resources.ApplyResources( this.dataGridViewTextBoxColumn7, "dataGridViewTextBoxColumn7" );
      this.dataGridViewTextBoxColumn7.Name = "dataGridViewTextBoxColumn7";
      // 
      // dataGridViewTextBoxColumn8
      // 
      resources.ApplyResources( this.dataGridViewTextBoxColumn8, "dataGridViewTextBoxColumn8" );
      this.dataGridViewTextBoxColumn8.Name = "dataGridViewTextBoxColumn8";
      // 
      // dataGridViewTextBoxColumn9
      // 
      resources.ApplyResources( this.dataGridViewTextBoxColumn9, "dataGridViewTextBoxColumn9" );
      this.dataGridViewTextBoxColumn9.Name = "dataGridViewTextBoxColumn9";
      // 
      // dataGridViewTextBoxColumn10
      // 
      resources.ApplyResources( this.dataGridViewTextBoxColumn10, "dataGridViewTextBoxColumn10" );
      this.dataGridViewTextBoxColumn10.Name = "dataGridViewTextBoxColumn10";
      // 
      // dataGridViewTextBoxColumn11
      // 
      resources.ApplyResources( this.dataGridViewTextBoxColumn11, "dataGridViewTextBoxColumn11" );
      this.dataGridViewTextBoxColumn11.Name = "dataGridViewTextBoxColumn11";
      // 
      // dataGridViewTextBoxColumn12
      // 
      resources.ApplyResources( this.dataGridViewTextBoxColumn12, "dataGridViewTextBoxColumn12" );
      this.dataGridViewTextBoxColumn12.Name = "dataGridViewTextBoxColumn12";
      // 
      // fennolioDatGridTimePicker1
      // 
      resources.ApplyResources( this.fennolioDatGridTimePicker1, "fennolioDatGridTimePicker1" );
      this.fennolioDatGridTimePicker1.Name = "fennolioDatGridTimePicker1";
      // 
      // dataGridViewTextBoxColumn13
      // 
      dataGridViewCellStyle8.Alignment = System.Windows.Forms.DataGridViewContentAlignment.TopLeft;
      this.dataGridViewTextBoxColumn13.DefaultCellStyle = dataGridViewCellStyle8;
      resources.ApplyResources( this.dataGridViewTextBoxColumn13, "dataGridViewTextBoxColumn13" );
      this.dataGridViewTextBoxColumn13.Name = "dataGridViewTextBoxColumn13";
      this.dataGridViewTextBoxColumn13.ReadOnly = true;
      // 
      // dataGridViewTextBoxColumn14
      // 
      resources.ApplyResources( this.dataGridViewTextBoxColumn14, "dataGridViewTextBoxColumn14" );
      this.dataGridViewTextBoxColumn14.Name = "dataGridViewTextBoxColumn14";
      this.dataGridViewTextBoxColumn14.ReadOnly = true;
      // 
      // dataGridViewTextBoxColumn15
      // 
      resources.ApplyResources( this.dataGridViewTextBoxColumn15, "dataGridViewTextBoxColumn15" );
      this.dataGridViewTextBoxColumn15.Name = "dataGridViewTextBoxColumn15";
      this.dataGridViewTextBoxColumn15.ReadOnly = true;
      // 
      // dataGridViewTextBoxColumn16
      // 
      dataGridViewCellStyle9.Alignment = System.Windows.Forms.DataGridViewContentAlignment.TopLeft;
      dataGridViewCellStyle9.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
      this.dataGridViewTextBoxColumn16.DefaultCellStyle = dataGridViewCellStyle9;
      resources.ApplyResources( this.dataGridViewTextBoxColumn16, "dataGridViewTextBoxColumn16" );
      this.dataGridViewTextBoxColumn16.Name = "dataGridViewTextBoxColumn16";
      // 
      // dataGridViewTextBoxColumn17
      // 
      resources.ApplyResources( this.dataGridViewTextBoxColumn17, "dataGridViewTextBoxColumn17" );
      this.dataGridViewTextBoxColumn17.Name = "dataGridViewTextBoxColumn17";
      // 
      // dataGridViewTextBoxColumn18
      // 
      resources.ApplyResources( this.dataGridViewTextBoxColumn18, "dataGridViewTextBoxColumn18" );
      this.dataGridViewTextBoxColumn18.Name = "dataGridViewTextBoxColumn18";
      // 
      // dataGridViewTextBoxColumn19
      // 
      resources.ApplyResources( this.dataGridViewTextBoxColumn19, "dataGridViewTextBoxColumn19" );
      this.dataGridViewTextBoxColumn19.Name = "dataGridViewTextBoxColumn19";
      this.dataGridViewTextBoxColumn19.ReadOnly = true;
      // 
      // dataGridViewTextBoxColumn20
      // 
      resources.ApplyResources( this.dataGridViewTextBoxColumn20, "dataGridViewTextBoxColumn20" );
      this.dataGridViewTextBoxColumn20.Name = "dataGridViewTextBoxColumn20";
      this.dataGridViewTextBoxColumn20.ReadOnly = true;
      // 
      // dataGridViewTextBoxColumn21
      // 
      resources.ApplyResources( this.dataGridViewTextBoxColumn21, "dataGridViewTextBoxColumn21" );
      this.dataGridViewTextBoxColumn21.Name = "dataGridViewTextBoxColumn21";
      this.dataGridViewTextBoxColumn21.ReadOnly = true;
      // 
      // dataGridViewTextBoxColumn22
      // 
      dataGridViewCellStyle10.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
      this.dataGridViewTextBoxColumn22.DefaultCellStyle = dataGridViewCellStyle10;
      resources.ApplyResources( this.dataGridViewTextBoxColumn22, "dataGridViewTextBoxColumn22" );
      this.dataGridViewTextBoxColumn22.Name = "dataGridViewTextBoxColumn22";
      // 
      // dataGridViewTextBoxColumn23
      // 
      dataGridViewCellStyle11.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
      this.dataGridViewTextBoxColumn23.DefaultCellStyle = dataGridViewCellStyle11;
      resources.ApplyResources( this.dataGridViewTextBoxColumn23, "dataGridViewTextBoxColumn23" );
      this.dataGridViewTextBoxColumn23.Name = "dataGridViewTextBoxColumn23";
      // 
      // dataGridViewTextBoxColumn24
      // 
      resources.ApplyResources( this.dataGridViewTextBoxColumn24, "dataGridViewTextBoxColumn24" );
      this.dataGridViewTextBoxColumn24.Name = "dataGridViewTextBoxColumn24";
      this.dataGridViewTextBoxColumn24.ReadOnly = true;
      // 
      // dataGridViewTextBoxColumn25
      // 
      resources.ApplyResources( this.dataGridViewTextBoxColumn25, "dataGridViewTextBoxColumn25" );
      this.dataGridViewTextBoxColumn25.Name = "dataGridViewTextBoxColumn25";
      this.dataGridViewTextBoxColumn25.ReadOnly = true;
      // 
      // dataGridViewTextBoxColumn26
      // 
      resources.ApplyResources( this.dataGridViewTextBoxColumn26, "dataGridViewTextBoxColumn26" );
      this.dataGridViewTextBoxColumn26.Name = "dataGridViewTextBoxColumn26";
      this.dataGridViewTextBoxColumn26.ReadOnly = true;
      // 
      // dataGridViewTextBoxColumn27
      // 
      resources.ApplyResources( this.dataGridViewTextBoxColumn27, "dataGridViewTextBoxColumn27" );
      this.dataGridViewTextBoxColumn27.Name = "dataGridViewTextBoxColumn27";
      this.dataGridViewTextBoxColumn27.ReadOnly = true;
      // 
      // buttondataGridViewSetupRoomsChange
      // 
      resources.ApplyResources( this.buttondataGridViewSetupRoomsChange, "buttondataGridViewSetupRoomsChange" );
      this.buttondataGridViewSetupRoomsChange.Name = "buttondataGridViewSetupRoomsChange";
      this.buttondataGridViewSetupRoomsChange.UseVisualStyleBackColor = true;
      this.buttondataGridViewSetupRoomsChange.Click += new System.EventHandler( this.buttondataGridViewSetupRoomsChange_Click );
      // 
      // OwIntegratorID
      // 
      resources.ApplyResources( this.OwIntegratorID, "OwIntegratorID" );
      this.OwIntegratorID.Name = "OwIntegratorID";
      this.OwIntegratorID.ReadOnly = true;
      // 
      // OwChannelID
      // 
      resources.ApplyResources( this.OwChannelID, "OwChannelID" );
      this.OwChannelID.Name = "OwChannelID";
      this.OwChannelID.ReadOnly = true;
      // 
      // OwChannelName
      // 
      resources.ApplyResources( this.OwChannelName, "OwChannelName" );
      this.OwChannelName.Name = "OwChannelName";
      this.OwChannelName.ReadOnly = true;
      // 
      // OwSelectRate
      // 
      resources.ApplyResources( this.OwSelectRate, "OwSelectRate" );
      this.OwSelectRate.Name = "OwSelectRate";
      // 
      // OwIncludedPriceText
      // 
      dataGridViewCellStyle13.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
      this.OwIncludedPriceText.DefaultCellStyle = dataGridViewCellStyle13;
      resources.ApplyResources( this.OwIncludedPriceText, "OwIncludedPriceText" );
      this.OwIncludedPriceText.Name = "OwIncludedPriceText";
      // 
      // OwDepositPercentage
      // 
      resources.ApplyResources( this.OwDepositPercentage, "OwDepositPercentage" );
      this.OwDepositPercentage.Name = "OwDepositPercentage";
      this.OwDepositPercentage.ReadOnly = true;
      // 
      // OwChannelIsDeducted
      // 
      resources.ApplyResources( this.OwChannelIsDeducted, "OwChannelIsDeducted" );
      this.OwChannelIsDeducted.Name = "OwChannelIsDeducted";
      this.OwChannelIsDeducted.ReadOnly = true;
      // 
      // OwCommissionPercentage
      // 
      resources.ApplyResources( this.OwCommissionPercentage, "OwCommissionPercentage" );
      this.OwCommissionPercentage.Name = "OwCommissionPercentage";
      this.OwCommissionPercentage.ReadOnly = true;
      // 
      // OwCommissionAmount
      // 
      resources.ApplyResources( this.OwCommissionAmount, "OwCommissionAmount" );
      this.OwCommissionAmount.Name = "OwCommissionAmount";
      this.OwCommissionAmount.ReadOnly = true;
      // 
      // OwCommissionMonthly
      // 
      resources.ApplyResources( this.OwCommissionMonthly, "OwCommissionMonthly" );
      this.OwCommissionMonthly.Name = "OwCommissionMonthly";
      this.OwCommissionMonthly.ReadOnly = true;
      // 
      // OwCurrencySymbol
      // 
      resources.ApplyResources( this.OwCurrencySymbol, "OwCurrencySymbol" );
      this.OwCurrencySymbol.Name = "OwCurrencySymbol";
      // 
      // OwUpdateRates
      // 
      resources.ApplyResources( this.OwUpdateRates, "OwUpdateRates" );
      this.OwUpdateRates.Name = "OwUpdateRates";
      this.OwUpdateRates.Resizable = System.Windows.Forms.DataGridViewTriState.True;
      this.OwUpdateRates.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
      // 
      // OwRoomsbtn
      // 
      resources.ApplyResources( this.OwRoomsbtn, "OwRoomsbtn" );
      this.OwRoomsbtn.Name = "OwRoomsbtn";
      this.OwRoomsbtn.Text = "Select";
      // 
      // SuhInternetForm
      // 
      resources.ApplyResources( this, "$this" );
      this.Controls.Add( this.buttonUploadRooms );
      this.Controls.Add( this.buttondataGridViewSetupRoomsChange );
      this.Controls.Add( this.tabControlInternet );
      this.Controls.Add( this.buttonRemoveAllRooms );
      this.Controls.Add( this.WebBacButton );
      this.Controls.Add( this.buttonRate );
      this.Controls.Add( this.buttonSave );
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "SuhInternetForm";
      this.Load += new System.EventHandler( this.SuhInternetForm_Load );
      this.tabPageCRSSettings.ResumeLayout( false );
      this.groupBoxCRSSettings.ResumeLayout( false );
      this.groupBoxCRSSettings.PerformLayout();
      this.tabPageUpload.ResumeLayout( false );
      this.groupBoxBookSettings.ResumeLayout( false );
      this.groupBoxBookSettings.PerformLayout();
      this.tabPageChannels.ResumeLayout( false );
      ( (System.ComponentModel.ISupportInitialize)( this.dataGridViewOwnWebsiteChannel ) ).EndInit();
      ( (System.ComponentModel.ISupportInitialize)( this.dataGridViewSetupChannels ) ).EndInit();
      this.RoomSelectPanel.ResumeLayout( false );
      ( (System.ComponentModel.ISupportInitialize)( this.dataGridViewSelectRooms ) ).EndInit();
      this.tabPageSpecials.ResumeLayout( false );
      this.tabPageSpecials.PerformLayout();
      this.tabPageImages.ResumeLayout( false );
      this.ImagesTabControl.ResumeLayout( false );
      this.LogoTabPage.ResumeLayout( false );
      this.LogoGroupBox.ResumeLayout( false );
      ( (System.ComponentModel.ISupportInitialize)( this.LogoPictureBox ) ).EndInit();
      this.MainTabPage.ResumeLayout( false );
      ( (System.ComponentModel.ISupportInitialize)( this.WebsiteLogo ) ).EndInit();
      this.GalleryTabPage.ResumeLayout( false );
      ( (System.ComponentModel.ISupportInitialize)( this.dataGridViewGallery ) ).EndInit();
      this.tabPageExtraProducts.ResumeLayout( false );
      ( (System.ComponentModel.ISupportInitialize)( this.dataGridViewExtraProducts ) ).EndInit();
      this.tabPageRoomSetup.ResumeLayout( false );
      ( (System.ComponentModel.ISupportInitialize)( this.dataGridViewSetupRooms ) ).EndInit();
      this.tabPageInternet.ResumeLayout( false );
      this.groupBoxFacilitiesProvided.ResumeLayout( false );
      this.groupBoxRatesFrom.ResumeLayout( false );
      this.groupBoxRatesFrom.PerformLayout();
      this.groupBoxExtWebsites.ResumeLayout( false );
      this.groupBoxExtWebsites.PerformLayout();
      this.groupBoxLanguagesSpoken.ResumeLayout( false );
      this.groupBoxEventsActivities.ResumeLayout( false );
      this.groupBoxAttractions.ResumeLayout( false );
      this.TermsConditionsGroupBox.ResumeLayout( false );
      this.groupBox1.ResumeLayout( false );
      this.tabPageVenue.ResumeLayout( false );
      this.tabPageVenue.PerformLayout();
      this.groupBoxLocation.ResumeLayout( false );
      this.groupBoxLocation.PerformLayout();
      this.groupBox2.ResumeLayout( false );
      this.groupBox2.PerformLayout();
      this.ContGroupBox.ResumeLayout( false );
      this.ContGroupBox.PerformLayout();
      this.PosGroupBox.ResumeLayout( false );
      this.PhyGroupBox.ResumeLayout( false );
      this.tabControlInternet.ResumeLayout( false );
      this.ResumeLayout( false );
    }

    #endregion
  }
}
