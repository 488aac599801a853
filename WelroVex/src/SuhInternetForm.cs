using System;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Windows.Forms;

using JalvaVel;
using BelraBex;

using System.Drawing;
using LANREVO;
using System.IO;
using System.IO.Compression;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;


namespace WelroVex
{
    using SdlImage = BelraBex.SdlImage;
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    //====================================================================================================
 
    public partial class SuhInternetForm : FormTemplate
    {
        SdlVenueInfo mActiveVenue;
        SdlSpecial[] mWebSpecials;
        SdlChannelVenueSpecial[] mVenueSpecials;
        SdlProduct[] mWebProducts;
        SdlRoom[] mWebRooms;
        JalvaVel.LordaliaWCF.WebRoomType[] mWebRoomTypes;
        VenueChannelInfo[] mChannels;
        bool mIgnoreEvents;
        MemoryStream memStream;
        BinaryFormatter binFormatter;
        int mPrevySelectedChannelID;
        List<RoomProductsInChannel> mRoomsInChannelsList;
        List<int> mRoomsToBeUploaded;
        Bitmap mLogoImage;
        Bitmap mMainImage;
        Bitmap mSmallImage;
        Bitmap mRoomsImage;
        Bitmap mFacilitiesImage;
        imageType mImageType;
        PictureBox mPictureBox;
        DataGridView mDataGridView;
        DataGridViewCell mImageCell;

        #region Controls
        Button WebBacButton;
        Button buttonSave;
        ContextMenu PictureContextMenu;
        MenuItem AddMenuItem;
        MenuItem RemoveMenuItem;
        OpenFileDialog OpenFileDialog;
        ColorDialog ColorDialog;
        MenuItem PreviewMenuItem;
        TabPage tabPageCRSSettings;
        GroupBox groupBoxCRSSettings;
        TextBox textBoxCRSWebServer;
        Button buttonChange;
        Button buttonWebServerChange;
        ComboBox CRSTimerSpeedComboBox;
        Label label1;
        Label labelCRSAddress;
        TabPage tabPageUpload;
        GroupBox groupBoxBookSettings;
        CheckBox checkBoxEnforceBusinessSource;
        CheckBox checkBoxEnforceModeOfTravel;
        Label label3;
        Button buttonSpecials;
        Button buttonRate;
        Label labelRemoveVenue;
        Label labelAvailability;
        Label labelRegisterVenue;
        Button buttonUploadVenueDetails;
        Button buttonAvailability;
        Button buttonRemoveVenue;
        TabPage tabPageChannels;
        DataGridView dataGridViewSetupChannels;
        TabPage tabPageSpecials;
        DateTimePicker dateTimePickerSpecialValue2;
        Button buttonRemoveSpecial;
        TextBox textBoxSpecialVoucher;
        TextBox textBoxSpecialValue1;
        TextBox textBoxSpecialValue2;
        Label label12;
        DateTimePicker dateTimePickerSpecialEnd;
        DateTimePicker dateTimePickerSpecialStart;
        Button buttonAddSpecial;
        Label labelSpecialDate2;
        Label label7;
        Label label6;
        Label label5;
        Label label4;
        ListView listViewActiveSpecials;
        ColumnHeader columnHeader2;
        ListView listViewAvailSpecials;
        ColumnHeader columnHeader1;
        Label label2;
        TabPage tabPageImages;
        TabPage tabPageExtraProducts;
        DataGridView dataGridViewExtraProducts;
        DataGridViewTextBoxColumn ExtraProductID;
        DataGridViewTextBoxColumn ExtraCRSProductID;
        DataGridViewTextBoxColumn ExtraProduct;
        DataGridViewTextBoxColumn ExtraDescription;
        DataGridViewTextBoxColumn ExtraUnitPrice;
        DataGridViewTextBoxColumn ExtraMaxQty;
        DataGridViewImageColumn ExtraImage1;
        DataGridViewImageColumn ExtraImage2;
        DataGridViewImageColumn ExtraImage3;
        DataGridViewImageColumn ExtraImage4;
        TabPage tabPageRoomSetup;
        DataGridView dataGridViewSetupRooms;
        Button buttonRemoveAllRooms;
        TabPage tabPageInternet;
        GroupBox groupBoxFacilitiesProvided;
        CheckedListBox checkedListBoxFacilitiesProvided;
        GroupBox groupBoxRatesFrom;
        Label labelDormValid;
        TextBox textBoxDormsFrom;
        Label labelDormsFrom;
        TextBox textBoxSharingFrom;
        Label labelSharingFrom;
        TextBox textBoxSinglesFrom;
        Label labelSinglesFrom;
        GroupBox groupBoxExtWebsites;
        TextBox textBoxOther;
        Label labelOther;
        TextBox textBoxYouTube;
        Label labelYoutube;
        TextBox textBoxMySpace;
        Label labelMySpace;
        TextBox textBoxTwitter;
        Label labelTwitter;
        TextBox textBoxFacebook;
        Label labelFacebook;
        GroupBox groupBoxLanguagesSpoken;
        RichTextBox richTextBoxLanguagesSpoken;
        GroupBox groupBoxEventsActivities;
        RichTextBox richTextBoxEventsActivities;
        GroupBox groupBoxAttractions;
        RichTextBox richTextBoxAttractions;
        GroupBox TermsConditionsGroupBox;
        RichTextBox TermsConditionsRichTextBox;
        GroupBox groupBox1;
        RichTextBox richTextBoxWebDescriptionShort;
        TabPage tabPageVenue;
        DateTimePicker dateTimePickerTimeArrive;
        DateTimePicker dateTimePickerTimeDepart;
        RichTextBox richTextBoxChildPolicy;
        RichTextBox richTextBoxWebCancellationPolicy;
        TextBox textBoxMaxGuests;
        TextBox NameTxt;
        Label labelChildPolicy;
        Label labelTimeDepart;
        Label labelVenueType;
        ComboBox comboBoxVenueType;
        Label labelTimeArrive;
        ComboBox comboBoxStarGrading;
        Label labelWebCancellationPolicy;
        Label labelStarGrading;
        GroupBox groupBoxLocation;
        Button buttonGetGPS;
        GroupBox groupBox2;
        TextBox textBoxAirportName;
        Label labelAirportName;
        Label labelDistFromAirport;
        TextBox textBoxDistFromAirport;
        RichTextBox richTextBoxDirections;
        Label labelDirections;
        CheckedListBox checkedListBoxLocation;
        Label LatLabel;
        TextBox LatTextBox;
        TextBox LongTextBox;
        Label LongLabel;
        Label labelMaxGuests;
        Label LOLabel;
        GroupBox ContGroupBox;
        TextBox WorkTelTextBox;
        TextBox WorkFaxTextBox;
        TextBox CelTextBox;
        TextBox EmailTextBox;
        Label TelBLabl;
        Label TelALabl;
        Label WebsiteLabl;
        TextBox WebsiteTextBox;
        Label EmailManLabl;
        Label FaxLabl;
        GroupBox PosGroupBox;
        FennolioAddress FennolioPosAddress;
        GroupBox PhyGroupBox;
        FennolioAddress FennolioPhyAddress;
        Label NameLabl;
        TabControl tabControlInternet;
        DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
        DataGridViewTextBoxColumn dataGridViewTextBoxColumn6;
        DataGridViewTextBoxColumn dataGridViewTextBoxColumn7;
        DataGridViewTextBoxColumn dataGridViewTextBoxColumn8;
        DataGridViewTextBoxColumn dataGridViewTextBoxColumn9;
        DataGridViewTextBoxColumn dataGridViewTextBoxColumn10;
        DataGridViewTextBoxColumn dataGridViewTextBoxColumn11;
        DataGridViewTextBoxColumn dataGridViewTextBoxColumn12;
        FennolioDatGridTimePicker fennolioDatGridTimePicker1;
        DataGridViewTextBoxColumn dataGridViewTextBoxColumn13;
        DataGridViewTextBoxColumn dataGridViewTextBoxColumn14;
        DataGridViewTextBoxColumn dataGridViewTextBoxColumn15;
        DataGridViewTextBoxColumn dataGridViewTextBoxColumn16;
        DataGridViewTextBoxColumn dataGridViewTextBoxColumn17;
        DataGridViewTextBoxColumn dataGridViewTextBoxColumn18;
        DataGridViewTextBoxColumn dataGridViewTextBoxColumn19;
        DataGridViewTextBoxColumn dataGridViewTextBoxColumn20;
        DataGridViewTextBoxColumn dataGridViewTextBoxColumn21;
        DataGridViewTextBoxColumn dataGridViewTextBoxColumn22;
        DataGridViewTextBoxColumn dataGridViewTextBoxColumn23;
        DataGridViewTextBoxColumn dataGridViewTextBoxColumn24;
        DataGridViewTextBoxColumn dataGridViewTextBoxColumn25;
        DataGridViewTextBoxColumn dataGridViewTextBoxColumn26;
        DataGridViewTextBoxColumn dataGridViewTextBoxColumn27;
        Button buttondataGridViewSetupRoomsChange;
        Button buttonRemoveRoomsFromChannel;
        DataGridView dataGridViewOwnWebsiteChannel;
        DataGridViewTextBoxColumn ProductTypeID;
        DataGridViewTextBoxColumn RoomType;
        DataGridViewTextBoxColumn Rooms;
        DataGridViewTextBoxColumn Description;
        DataGridViewTextBoxColumn MaxPax;
        DataGridViewTextBoxColumn MaxPaxAdults;
        DataGridViewTextBoxColumn MaxPaxChild1;
        DataGridViewTextBoxColumn MaxPaxChild2;
        DataGridViewTextBoxColumn MaxPaxChild3;
        DataGridViewImageColumn Image1;
        DataGridViewImageColumn Image2;
        DataGridViewImageColumn Image3;
        DataGridViewImageColumn Image4;
        DataGridViewTextBoxColumn VideoLink;
        FennolioDatGridTimePicker TypeTime;
        DataGridViewCheckBoxColumn AlwaysVisible;
        Button buttonUploadRooms;
        Panel RoomSelectPanel;
        Button CloseRoomsBtn;
        ComboBox comboBoxRoomsChannel;
        DataGridView dataGridViewSelectRooms;
        DataGridViewTextBoxColumn ProductID;
        DataGridViewTextBoxColumn RoomName;
        DataGridViewTextBoxColumn RoomTypeName;
        DataGridViewCheckBoxColumn Upload;
        Button buttonUnselectAll;
        Button buttonSelectAll;
        Button buttonUploadExtraProducts;
        Label label10;
        DataGridViewTextBoxColumn IntegratorID;
        DataGridViewTextBoxColumn ChannelID;
        DataGridViewTextBoxColumn ChannelName;
        DataGridViewComboBoxColumn SelectRate;
        DataGridViewCheckBoxColumn CommDeduct;
        DataGridViewTextBoxColumn CommPerc;
        DataGridViewTextBoxColumn CurrencySymbol;
        DataGridViewButtonColumn UpdateRates;
        DataGridViewButtonColumn Roomsbtn;
        DataGridViewCheckBoxColumn Contract;
        TabControl ImagesTabControl;
        TabPage LogoTabPage;
        GroupBox LogoGroupBox;
        PictureBox LogoPictureBox;
        TabPage MainTabPage;
        PictureBox WebsiteLogo;
        TabPage GalleryTabPage;
        DataGridView dataGridViewGallery;
        Label labelSpecialDate1;
        DataGridViewTextBoxColumn OwIntegratorID;
        DataGridViewTextBoxColumn OwChannelID;
        DataGridViewTextBoxColumn OwChannelName;
        DataGridViewComboBoxColumn OwSelectRate;
        DataGridViewTextBoxColumn OwIncludedPriceText;
        DataGridViewTextBoxColumn OwDepositPercentage;
        DataGridViewCheckBoxColumn OwChannelIsDeducted;
        DataGridViewTextBoxColumn OwCommissionPercentage;
        DataGridViewTextBoxColumn OwCommissionAmount;
        DataGridViewTextBoxColumn OwCommissionMonthly;
        DataGridViewTextBoxColumn OwCurrencySymbol;
        DataGridViewButtonColumn OwUpdateRates;
        DataGridViewButtonColumn OwRoomsbtn;
        FolderBrowserDialog FolderBrowserDialog;
        #endregion

        #region Constructor
        //------------------------------------------------------------------
        public SuhInternetForm()
        {
            mActiveVenue = JalvaVel.SdlDB.DBServer.GetActiveVenue();
            // Events stay suppressed from here until the last line of the constructor.
            // InitializeComponent and the load calls below set control values, and the handlers
            // that fire from that would otherwise write to the database or server.
            mIgnoreEvents = true;
            mPrevySelectedChannelID = -1;
            mRoomsToBeUploaded = new List<int>();
            InitializeComponent();

            if (!JalvaVel.SdlDB.Active)
                return;

            // When no CRS address is configured, a default is stored for the venue before the web
            // service URL is taken from the cache. This keeps the URL and the address box from
            // ending up empty.
            if (SdlCache.Interfaces.CRSAddress == null || SdlCache.Interfaces.CRSAddress.Length <= 0)
                SdlDB.DBServer.UpdateCRSAddress(ref mActiveVenue, "https://crs.hostservices.example/crs/pms2web.asmx");
            // The web service URL must be set before any upload call on this form, and every one
            // of them goes through this proxy.
            SdlDB.PMS2WEB.Url = SdlCache.Interfaces.CRSAddress;
            textBoxCRSWebServer.Text = SdlCache.Interfaces.CRSAddress;




            // Rates are loaded before the grids are set up and before the channels are bound,
            // because the channel rows show a rate selection.
            loadRates();

            // Empty count cells show "0" rather than a blank. NullValue changes only what is
            // displayed, not the value stored in the cell.
            dataGridViewSetupRooms.Columns["Rooms"].DefaultCellStyle.NullValue = "0";
            dataGridViewSetupRooms.Columns["MaxPax"].DefaultCellStyle.NullValue = "0";
            dataGridViewSetupRooms.Columns["MaxPaxAdults"].DefaultCellStyle.NullValue = "0";
            dataGridViewSetupRooms.Columns["MaxPaxChild1"].DefaultCellStyle.NullValue = "0";
            dataGridViewSetupRooms.Columns["MaxPaxChild2"].DefaultCellStyle.NullValue = "0";
            dataGridViewSetupRooms.Columns["MaxPaxChild3"].DefaultCellStyle.NullValue = "0";

            // The child column headers follow the venue's own child age labels, so these columns
            // are renamed per venue.
            dataGridViewSetupRooms.Columns["MaxPaxChild1"].HeaderText = "Max "+mActiveVenue.Child1Text;
            dataGridViewSetupRooms.Columns["MaxPaxChild2"].HeaderText = "Max " + mActiveVenue.Child2Text;
            dataGridViewSetupRooms.Columns["MaxPaxChild3"].HeaderText = "Max " + mActiveVenue.Child3Text;

            dataGridViewSetupRooms.Columns["VideoLink"].DefaultCellStyle.NullValue = "";
            // An empty image cell shows nothing, instead of the grid's default placeholder
            // picture.
            dataGridViewSetupRooms.Columns["Image1"].DefaultCellStyle.NullValue = null;
            dataGridViewSetupRooms.Columns["Image2"].DefaultCellStyle.NullValue = null;
            dataGridViewSetupRooms.Columns["Image3"].DefaultCellStyle.NullValue = null;
            dataGridViewSetupRooms.Columns["Image4"].DefaultCellStyle.NullValue = null;

            dataGridViewExtraProducts.Columns["ExtraImage1"].DefaultCellStyle.NullValue = null;
            dataGridViewExtraProducts.Columns["ExtraImage2"].DefaultCellStyle.NullValue = null;
            dataGridViewExtraProducts.Columns["ExtraImage3"].DefaultCellStyle.NullValue = null;
            dataGridViewExtraProducts.Columns["ExtraImage4"].DefaultCellStyle.NullValue = null;
            // Extra products with no entry show a quantity of 1 and a price of 0.00. As with the
            // room columns, these are display defaults only.
            dataGridViewExtraProducts.Columns["ExtraMaxQty"].DefaultCellStyle.NullValue = "1";
            dataGridViewExtraProducts.Columns["ExtraUnitPrice"].DefaultCellStyle.NullValue = "0.00";

            loadCRSTimerInfo();

            // An image ID of zero or below means no image is stored, so nothing is loaded and the
            // picture box stays empty.
            if (mActiveVenue.LogoImageID > 0)
            {
                SdlImage image = JalvaVel.SdlDB.DBServer.LoadImage(mActiveVenue.LogoImageID);
                mLogoImage = image.Image;
                addImage(LogoPictureBox, image.Image);
            }
            if (mActiveVenue.MainImageID > 0)
            {
                SdlImage image = JalvaVel.SdlDB.DBServer.LoadImage(mActiveVenue.MainImageID);
                mMainImage = image.Image;
                addImage(WebsiteLogo, image.Image);
            }

            // Bindings come first. Channels are loaded before the rooms channel combo is filled,
            // because that combo lists channels, and rooms are loaded before the room types and
            // products that refer to them.
            doDataBindings();
            loadChannels();
            populateRoomsChannelcomboBox();
            loadRooms();
            loadRoomTypes();
            loadProducts();
            loadSpecials();
            populateGallery();

            // Only from this point do user changes to controls reach the handlers.
            mIgnoreEvents = false;
        }
        #endregion

        //------------------------------------------------------------------
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        //------------------------------------------------------------------

        // The handlers below are the form's older version: InitializeComponent (SuhInternetForm.Designer.cs) wires none of them (the wired
        // handlers are in the other SuhInternetForm pieces), and they call helpers and types no part holds. Not built.
#if SUHINTERNETFORM_OLDER_HANDLERS
        #region Internet Tab CRS & Rooms

        //---------------------------------------------------------------
        private void buttonUploadRates_Click(object sender, EventArgs e)
        {
            string output;

            // Nothing is uploaded when the own website channel grid has no rows.
            if (dataGridViewOwnWebsiteChannel.Rows.Count <= 0)
                return;

            // Uploading stops when the "from" dates clash, before any ini data is written.
            if (!checkValidDatesForUploading())
            {
                doMessageBox("Dorms From and Singles From dates cant be the same!!");
                return;
            }

            try
            {               
                // Create the Ini data with our Website rates commission and other info
                createWebIniData(false);

                if (FennolioCommon.UploadVenueRates(SdlCache.VenueCache.ID, mActiveVenue.MerlinPWD, out output) )
                {
                    doMessageBox("Rates and Commission Uploaded successfully.");

                    // After a successful upload, availability is checked again at once so that any
                    // inventory problem is reported straight away.
                    labelAvailability_Click(null, null);
                }
                else
                    doMessageBox("Rates upload failed, Please try again.");
            }
            catch (Exception ex)
            {
                // The full exception text, including the stack, is shown to the user here rather
                // than being logged.
                doMessageBox("Uploading Rates - " + ex.ToString());
            }
        }
        //---------------------------------------------------------------

        //---------------------------------------------------------------
        private void labelUpload_Click(object sender, EventArgs e)
        {
            // This path checks the channels setup grid, while buttonUploadRates_Click checks the
            // own website grid. Otherwise both do the same ini write and upload.
            if (dataGridViewSetupChannels.Rows.Count <= 0)
                return;

            string output;
            
            // Create the Ini data with our Website rates commission and other info
            createWebIniData(false);

            if (FennolioCommon.UploadVenueRates(SdlCache.VenueCache.ID, mActiveVenue.MerlinPWD, out output))
            {
                doMessageBox(" Website Rates & Commission Upload was successful. ");
            }
            else
                doMessageBox("Rates upload failed, Please try again.");
        }
        //---------------------------------------------------------------

        //---------------------------------------------------------------
        private void labelRemoveVenue_Click(object sender, EventArgs e)
        {
            string output;

            // Answering No cancels the action. Any other result goes on to the removal.
            if (DialogResult.No == doMessageBoxQuestion("Hide all rooms for this Hotel on Website Checker?\n"))
                return;

            if (FennolioCommon.RemoveVenueFromWeb(SdlCache.VenueCache.ID, mActiveVenue.MerlinPWD, out output))
            {
                doMessageBox("Hotel removed from Website!!");
            }
            else
                doMessageBox("Hotel remove from Website failed!!");
        }
        //---------------------------------------------------------------

        //---------------------------------------------------------------
        private void labelAvailability_Click(object sender, EventArgs e)
        {
            buttonAvailability_Click(null, null);
        }
        //---------------------------------------------------------------

        //---------------------------------------------------------------
        private void buttonUploadStarGradings_Click(object sender, EventArgs e)
        {
            doUploadStarGradings();
        }
        //---------------------------------------------------------------
        #endregion

        #region Websettings Tab

        //---------------------------------------------------------------
        private void buttonAddRoom_Click(object sender, EventArgs e)
        {
            // The same button opens the room selection panel or, when the panel is already
            // visible, cancels the selection.
            if (RoomSelectPanel.Visible == false)
                addRoomsToChannelList();
            else
                doCancelRoomsSelected();
        }
        //-----------------------------------------------------------------

        #endregion

        //---------------------------------------------------------------
        #region Upload Tab


        void loader_showLoading(object sender, JalvaVel.LoadManager.ProgressEvent e)
        {
            MessageBox.Show(e.Data);
        }

        //---------------------------------------------------------------
        private void buttonUploadImages_Click(object sender, EventArgs e)
        {    
            try
            {
                // The global timer lock is held while images are loaded and retrieved. This keeps
                // timed processing from running against the cache at the same time.
                TimerLock.LockTimer(EnumLocks.Global);
                
                LoadManager loader = new LoadManager();
                loader.showLoading += loader_showLoading;
                loader.addCache((SemperCache)SemperCache.NetCache);
                loader.loadWithForm();

                SdlCommon.RetrieveImagesFromSemper();
                // The lock is released here and again in finally. On an exception, only the
                // finally release runs.
                TimerLock.UnlockTimer(EnumLocks.Global);
                MessageBox.Show("Images Imported Succesfully!");

                Cursor = Cursors.Default;
            }
            catch(Exception ex)
            {
                doMessageBox("Error : " + ex.Message);
            }
            finally
            {
                TimerLock.UnlockTimer(EnumLocks.Global);
            }
        }
        //---------------------------------------------------------------

        //---------------------------------------------------------------
        private void buttonUploadRoomImages_Click(object sender, EventArgs e)
        {
            string output = "";

            // Send an Email for the following images
            if (!mActiveVenue.LogoUploaded || !mActiveVenue.MainUploaded)
            {
                output = "Logo Image/s missing for " + mActiveVenue.Groupname + ", " + mActiveVenue.Locality + ".";
            }

            if (!mActiveVenue.FamilyUploaded || !mActiveVenue.SmallUploaded)
            {
                output += "\nFamily/Feature Image/s missing for " + mActiveVenue.Groupname + ", " + mActiveVenue.Locality + ".";
            }

            if (!mActiveVenue.RoomsImageUploaded)
            {
                output += "\nRooms Image/s missing for " + mActiveVenue.Groupname + ", " + mActiveVenue.Locality +".";
            }

            if (!mActiveVenue.FacilImageUploaded)
            {
                output += "\nFacilities Image/s missing for " + mActiveVenue.Groupname + ", " + mActiveVenue.Locality + ".";
            }

            // An empty report means every image flag is set, and no mail is sent.
            if (string.IsNullOrEmpty(output))
            {
                doMessageBox("All Venue images already uploaded, There are no missing images.");
                return;
            }

            sendMail(output);

            doMessageBox("Missing venue images details were sent to Stayway Reservations.");
            return;
        }
        //---------------------------------------------------------------

        //---------------------------------------------------------------
        private string uploadRoomImages()
        {
            // We must get the room images that have been made available to us.
            // Then run an update process that allocates and creates product images and links them to products
            // products could be rooms or extraproducts

            try
            {
                BelraBex.SdlImage sdlImage;
                int res;

                SdlProduct[] prods;
                prods = SdlDB.DBServer.GetAllProducts();

                if (!mActiveVenue.RoomsImageUploaded)
                {
                    if (prods != null)
                    {
                        foreach (SdlProduct prd in prods)
                        {
                            if (prd.Active == true && prd.ProductType == SdlConstants.ProductType.Room)
                            {
                                // Each product has four image slots, numbered 1 to 4.
                                for (int i = 1; i <= 4; i++)
                                {
                                    sdlImage = JalvaVel.SdlDB.DBServer.GetImage(SdlConstants.ProductType.Room, prd.ProductID, i);
                                    if (sdlImage != null)
                                    {
                                        SdlImageMap map = new SdlImageMap(prd, i);
                                        res = SdlDB.DBServer.UploadImageToCRS(SdlCache.VenueCache.ID,
                                        prd.ProductID, i, prd.PMS2ProdID, SdlConstants.ImageSendType.ProductType, sdlImage.Data);

                                        // A positive result is the image ID on the CRS side. Only
                                        // then is the local to CRS image mapping stored and
                                        // logged.
                                        if (res > 0)
                                        {
                                            map.CRSImageID = res;
                                            JalvaVel.SdlDB.DBServer.AddImagesMap(map);
                                            SdlLogging.LogFormat("Image Uploaded {0}: {1}, {2}, {3}",
                                               prd.ProductType, prd.PMS2ProdID, prd.PMS2PRodRef, map.CRSImageID);
                                        }
                                    }
                                }
                            }
                        }


                        // The rooms flag is set once the loop has run, whatever each upload
                        // returned, as long as the product list was not null. With a null list the
                        // flag stays false.
                        mActiveVenue.RoomsImageUploaded = true;
                        SdlDB.DBServer.UpdateVenueInfo(ref mActiveVenue);
                        // The cast with "as" gives null when NetCache is not a SemperCache, and
                        // the next line would then throw into the catch.
                        SemperCache c = SdlCache.NetCache as SemperCache;
                        c.ServerCache.Update(mActiveVenue);
                    }
                }

                if (!mActiveVenue.FacilImageUploaded)
                {
                    // Now upload all Image types that are of type extraproduct.
                    if (prods != null)
                    {
                        foreach (SdlProduct prd in prods)
                        {
                            if (prd.Active == true && prd.ProductType == SdlConstants.ProductType.ExtraProduct)
                            {
                                for (int i = 1; i <= 4; i++)
                                {
                                    sdlImage = JalvaVel.SdlDB.DBServer.GetImage(SdlConstants.ProductType.ExtraProduct, prd.ProductID, i);
                                    if (sdlImage != null)
                                    {
                                        SdlImageMap map = new SdlImageMap(prd, i);
                                        res = SdlDB.DBServer.UploadImageToCRS(SdlCache.VenueCache.ID,
                                        prd.ProductID, i, prd.PMS2ProdID, SdlConstants.ImageSendType.ExtraProduct, sdlImage.Data);

                                        if (res > 0)
                                        {
                                            map.CRSImageID = res;
                                            JalvaVel.SdlDB.DBServer.AddImagesMap(map);
                                            SdlLogging.LogFormat("Image Uploaded {0}: {1}, {2}, {3}",
                                               prd.ProductType, prd.PMS2ProdID, prd.PMS2PRodRef, map.CRSImageID);
                                        }
                                    }
                                }
                            }
                        }

                        // As with rooms, the facilities flag depends only on the product list
                        // being non-null, not on each upload succeeding.
                        mActiveVenue.FacilImageUploaded = true;
                        SdlDB.DBServer.UpdateVenueInfo(ref mActiveVenue);
                        SemperCache c = SdlCache.NetCache as SemperCache;
                        c.ServerCache.Update(mActiveVenue);
                    }
                }

                if (!mActiveVenue.MainUploaded)
                {
                    // Now upload the Main Logo for the Venue
                    sdlImage = JalvaVel.SdlDB.DBServer.LoadImage(mActiveVenue.MainImageID);
                    if (sdlImage != null)
                    {
                        // Venue level images are sent with the venue ID in the product ID
                        // position. The image type value is used as the slot number.
                        res = SdlDB.DBServer.UploadImageToCRS(SdlCache.VenueCache.ID,
                        mActiveVenue.MainImageID, (int)imageType.Main, SdlCache.VenueCache.ID, SdlConstants.ImageSendType.VenueMainLogo, sdlImage.Data);

                        if (res > 0)
                        {
                            // The main, logo and small flags, and their CRS IDs, are set only when
                            // the upload returns a positive ID. A failed upload is therefore tried
                            // again on the next run.
                            mActiveVenue.MainUploaded = true;
                            mActiveVenue.MainImageCRSID = res;
                            JalvaVel.SdlDB.DBServer.UpdateVenueInfo(ref mActiveVenue);
                            SemperCache c = SdlCache.NetCache as SemperCache;
                            c.ServerCache.Update(mActiveVenue);
                            SdlLogging.LogFormat("Image Uploaded Venue Main : {0}, {1}, {2}",
                                            SdlCache.VenueCache.ID, mActiveVenue.MainImageID, mActiveVenue.MainImageCRSID);
                        }
                    }
                }

                if (!mActiveVenue.LogoUploaded)
                {
                    sdlImage = JalvaVel.SdlDB.DBServer.LoadImage(mActiveVenue.LogoImageID);
                    if (sdlImage != null)
                    {
                        res = SdlDB.DBServer.UploadImageToCRS(SdlCache.VenueCache.ID,
                                    mActiveVenue.LogoImageID, (int)imageType.Logo, SdlCache.VenueCache.ID, SdlConstants.ImageSendType.VenueMainLogo, sdlImage.Data);

                        if (res > 0)
                        {
                            mActiveVenue.LogoUploaded = true;
                            mActiveVenue.LogoImageCRSID = res;
                            JalvaVel.SdlDB.DBServer.UpdateVenueInfo(ref mActiveVenue);
                            SemperCache c = SdlCache.NetCache as SemperCache;
                            c.ServerCache.Update(mActiveVenue);
                            SdlLogging.LogFormat("Image Uploaded Venue Logo : {0}, {1}, {2}",
                                            SdlCache.VenueCache.ID, mActiveVenue.LogoImageID, mActiveVenue.LogoImageCRSID);
                        }
                    }
                }

                if (!mActiveVenue.SmallUploaded)
                {
                    sdlImage = JalvaVel.SdlDB.DBServer.LoadImage(mActiveVenue.SmallImageID);
                    if (sdlImage != null)
                    {
                        res = SdlDB.DBServer.UploadImageToCRS(SdlCache.VenueCache.ID,
                                    mActiveVenue.SmallImageID, (int)imageType.Small, SdlCache.VenueCache.ID, SdlConstants.ImageSendType.VenueGeneral, sdlImage.Data);

                        if (res > 0)
                        {
                            mActiveVenue.SmallUploaded = true;
                            mActiveVenue.SmallImageCRSID = res;
                            JalvaVel.SdlDB.DBServer.UpdateVenueInfo(ref mActiveVenue);
                            SemperCache c = SdlCache.NetCache as SemperCache;
                            c.ServerCache.Update(mActiveVenue);
                            SdlLogging.LogFormat("Image Uploaded Venue Small : {0}, {1}, {2}",
                                            SdlCache.VenueCache.ID, mActiveVenue.SmallImageID, mActiveVenue.SmallImageCRSID);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The first failure ends every step that follows. Images uploaded before it keep
                // their flags.
                return "Error : uploadRoomImages,  " + e.Message;
            }
            return "";
        }
        //---------------------------------------------------------------

        //---------------------------------------------------------------
        private void createFacilityProdFiles(int prodID)
        {
            try
            {
                // create 1 file on CRS Server for the Facility Information being created
                // upload all Metadata in 1 file for the products added to the CRS Server system
                string[] filePaths = Directory.GetFiles(SdlCache.Directories.INIDIR, "cdf_FacilProd.INI");
                // When no file exists, only the header with Active=false is written and uploaded.
                // The given product ID is not added on this call.
                if (filePaths.Length <= 0)
                {
                    // create new file
                    SemperIni ini = new SemperIni("cdf_FacilProd.INI");
                    ini.WriteString("UPLOADFACILPROD", "Active", "false");
                    ini.SyncChanges();
                    // The remote file name is built from the web user name, venue ID, group ID,
                    // venue ID again and the product send type, joined by "_".
                    SdlDB.PMS2WEB.UploadFile(SdlCache.Interfaces.PMS2WEBUname, SdlCache.Interfaces.PMS2WEBPwd,
                        (SdlCache.Interfaces.PMS2WEBUname + "_" +
                        SdlCache.VenueCache.ID + "_" +
                        SdlCache.Groups.ID + "_" +
                        SdlCache.VenueCache.ID + "_" +
                        SdlConstants.ImageSendType.Product), "cdf_FacilProd.INI", "YOUR_UPLOAD_KEY");
                    return;
                }
                else
                {
                    string fileLine;
                    // file is there, so lets do our processing.
                    foreach (string path in filePaths)
                     {
                        StreamReader reader = File.OpenText(path);

                        // read the whole ini file ... and check for our ProductID

                        int i = 1;
                        bool isInFile = false;
                        // If no line matches, i ends at the number of lines read plus one, and
                        // that becomes the new key. For example, with three lines the product is
                        // written as PRODUCTID_4.
                        while ((fileLine = reader.ReadLine()) != null)
                        {
                            if (fileLine.Equals("PRODUCTID_" + i.ToString() + "=" + prodID.ToString()))
                            {
                                // check if we are at this number already in the file
                                isInFile = true;
                                break;
                            }
                             
                            // if we did not find it, continue with next line
                            i++;
                        }
                        // close the file
                        reader.Close();

                        // if the product is not found, we need to write it in the file.
                        if (!isInFile)
                        {

                            // we write it in
                            SemperIni ini = new SemperIni("cdf_FacilProd.INI");
                            ini.WriteString("UPLOADFACILPROD", "PRODUCTID_" + i.ToString(), prodID.ToString());
                            // This key is written in capitals, while the new file branch uses
                            // "Active". Whether the two count as the same key depends on
                            // SemperIni.
                            ini.WriteString("UPLOADFACILPROD", "ACTIVE", "TRUE");
                            ini.SyncChanges();
                        }
                    }
                    // The file is uploaded again even when the product was already listed.
                    SdlDB.PMS2WEB.UploadFile(SdlCache.Interfaces.PMS2WEBUname, SdlCache.Interfaces.PMS2WEBPwd,
                        (SdlCache.Interfaces.PMS2WEBUname + "_" +
                        SdlCache.VenueCache.ID + "_" +
                        SdlCache.Groups.ID + "_" +
                        SdlCache.VenueCache.ID + "_" +
                        SdlConstants.ImageSendType.Product), "cdf_FacilProd.INI", "YOUR_UPLOAD_KEY");
                }
            }
            catch (Exception e)
            {
                // Errors are logged and then swallowed, so the caller never learns whether the
                // file was updated or uploaded.
                SdlLogging.Log(e, e.Message);
                return;
            }
        }
        //---------------------------------------------------------------

        //---------------------------------------------------------------
        private void doFacilityProdInFacilIni(int prodID)
        {
            // We need to do the writing to a ini file also ...
            // create 1 file on CRS Server for the Facility Information being created
            // upload all Metadata in 1 file for the products added to the CRS Server system

            createFacilityProdFiles(prodID);
        }
        //---------------------------------------------------------------
        #endregion

        
        
        //---------------------------------------------------------------
        #region Extra Products Tab
        
        //---------------------------------------------------------------
        private void dataGridViewExtraProducts_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

        }
        //---------------------------------------------------------------
        #endregion

        //---------------------------------------------------------------
        #region Venue Tab

        //---------------------------------------------------------------
        private void textBoxStreet2_TextChanged(object sender, EventArgs e)
        {
            
        }
        //---------------------------------------------------------------
        #endregion

        //---------------------------------------------------------------
        #region Rates stuff
        // OWN WEBSITE rates etc ..
        //---------------------------------------------------------------
        private void dataGridViewOwnWebsiteChannel_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            if (mIgnoreEvents)
                return;

            // Column 1 is treated as the rate combo box. Moving that column would break this
            // check.
            if (dataGridViewOwnWebsiteChannel.CurrentCell.ColumnIndex == 1)
            {
                ComboBox cbo = (ComboBox)e.Control;

                if (cbo != null)
                {
                    // The editing combo box is reused from one edit to the next. Removing the
                    // handler before adding it keeps it attached only once, however many times
                    // editing starts.
                    cbo.SelectedIndexChanged -= new EventHandler(cbo_SelectedIndexChanged);
                    cbo.SelectedIndexChanged += new EventHandler(cbo_SelectedIndexChanged);
                }
            }
        }
        //---------------------------------------------------------------

        //---------------------------------------------------------------
        private void cbo_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (mIgnoreEvents)
                return;

            // Choosing another rate deletes every stored website rate for the venue, and the rates
            // are then reloaded from scratch.
            SdlDB.DBServer.DeleteAllWebsiteRates(mActiveVenue.VenueID);
            loadRates();
        }
        //---------------------------------------------------------------
        #endregion

        //---------------------------------------------------------------
        #region Website Settings & other functions

        //---------------------------------------------------------------
        private void checkBoxBookSettings_CheckedChanged(object sender, EventArgs e)
        {
            if (mIgnoreEvents)
                return;

            // The settings are sent as 1 for checked and 0 for unchecked: mode of travel first,
            // then business source.
            int value1 = (checkBoxEnforceModeOfTravel.Checked) ? 1 : 0;
            int value2 = (checkBoxEnforceBusinessSource.Checked) ? 1 : 0;

            string ResultStr;

            if (!FennolioCommon.UpdateWebsiteBookSettings(SdlCache.VenueCache.ID, value1, value2, out ResultStr))
            {
                doMessageBox(ResultStr);
                return;
            }
            doMessageBox("Updated Website Successfully");
        }
        //---------------------------------------------------------------

        //---------------------------------------------------------------
        private void buttonSpecials_Click_1(object sender, EventArgs e)
        {
            SpecialsForm form = new SpecialsForm();

            form.ShowDialog();
        }
        //---------------------------------------------------------------

        //---------------------------------------------------------------
        private void buttonRates_Click(object sender, EventArgs e)
        {
            FennolioCommon.ShowWebChannelRates(mActiveVenue, this);
        }
        //---------------------------------------------------------------

        #endregion
#endif
    }
}
