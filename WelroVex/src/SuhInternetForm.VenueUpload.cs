/*
 * Validates a venue's details and then sends them, with the venue's images, to a web service. The
 * upload button handler copies the form controls into mActiveVenue and runs checkCompulsoryFields
 * in its venue-details mode, which also saves through doSave. It then fetches the server's copy of
 * the venue record when one can be downloaded, overwrites its fields and uploads it again as
 * BinaryFormatter bytes. Once the record is accepted, it uploads the logo and four venue images
 * one at a time, deleting the server copy of any slot with no local image, and then uploads the
 * gallery grid. Each later step runs only while lSuccess is still true, and the memStream and
 * binFormatter fields are reused for every serialization.
 */
using JalvaVel;
using BelraBex;
using static BelraBex.Enums;
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using System.Collections;
using ZenviDex;

namespace WelroVex {
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    public partial class SuhInternetForm : FormTemplate {
        /// <summary>
        /// Returns true only when every check for the chosen mode passes and doSave succeeds. The
        /// first failed check shows an error, switches to the tab holding the offending control,
        /// focuses that control and returns false without saving. With pCheckVenueDetails true it
        /// checks contact details, terms, physical address and the "from" rates; with false it
        /// checks the room grid and product fields instead.
        /// </summary>
        private bool checkCompulsoryFields(bool pCheckVenueDetails) {
            // Any type other than "Activities" counts as accommodation. The flag is taken from
            // VenueType as it stands on entry, before the combo box value is copied in further
            // down.
            bool lVenueIsAccom = (mActiveVenue.VenueType != "Activities");
            if (pCheckVenueDetails) { //just check Upload venues informations
                // Only emptiness is tested for the email and website, not their format.
                if (string.IsNullOrEmpty(mActiveVenue.EmailManager)) {
                    MessageBox.Show(this, "Please enter a valid email address !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    tabControlInternet.SelectedTab = tabPageVenue;
                    EmailTextBox.Focus();
                    EmailTextBox.SelectAll();
                    return false;
                }

                if (string.IsNullOrEmpty(mActiveVenue.WebSite)) {
                    MessageBox.Show(this, "Please enter a valid website address !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    tabControlInternet.SelectedTab = tabPageVenue;
                    WebsiteTextBox.Focus();
                    WebsiteTextBox.SelectAll();
                    return false;
                }

                // Terms live on the internet tab, so the user is sent there rather than to the
                // venue tab.
                if (string.IsNullOrEmpty(mActiveVenue.TermsAndConditions)) {
                    MessageBox.Show(this, "Please enter terms and conditions !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    tabControlInternet.SelectedTab = tabPageInternet;
                    TermsConditionsRichTextBox.Focus();
                    TermsConditionsRichTextBox.SelectAll();
                    return false;
                }

                // A country ID of zero or less means no country was chosen. This check and the
                // four address-text checks below all send the user to the same address control.
                if (mActiveVenue.AddressWorkCntryID <= 0) {
                    MessageBox.Show(this, "Please enter a valid physical Address !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    tabControlInternet.SelectedTab = tabPageVenue;
                    FennolioPhyAddress.Focus();
                    FennolioPhyAddress.Select();
                    return false;
                }

                if (string.IsNullOrEmpty(mActiveVenue.AddressWorkAddress)) {
                    MessageBox.Show(this, "Please enter a valid physical Address !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    tabControlInternet.SelectedTab = tabPageVenue;
                    FennolioPhyAddress.Focus();
                    FennolioPhyAddress.Select();
                    return false;
                }

                if (string.IsNullOrEmpty(mActiveVenue.AddressWorkCity)) {
                    MessageBox.Show(this, "Please enter a valid physical Address !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    tabControlInternet.SelectedTab = tabPageVenue;
                    FennolioPhyAddress.Focus();
                    FennolioPhyAddress.Select();
                    return false;
                }

                if (string.IsNullOrEmpty(mActiveVenue.AddressWorkCode)) {
                    MessageBox.Show(this, "Please enter a valid physical Address !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    tabControlInternet.SelectedTab = tabPageVenue;
                    FennolioPhyAddress.Focus();
                    FennolioPhyAddress.Select();
                    return false;
                }

                if (string.IsNullOrEmpty(mActiveVenue.AddressWorkProv)) {
                    MessageBox.Show(this, "Please enter a valid physical Address !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    tabControlInternet.SelectedTab = tabPageVenue;
                    FennolioPhyAddress.Focus();
                    FennolioPhyAddress.Select();
                    return false;
                }

                // An empty box gives a rate of 0. If any box fails to convert, the catch resets
                // all three rates to 0. For example, "12,5x" in the dorms box makes SinglesFrom 0
                // even when the singles box held a valid 100, so an accommodation venue then fails
                // the singles-rate check.
                try {
                    if (textBoxSinglesFrom.Text == "") {
                        mActiveVenue.SinglesFrom = 0.00M;
                    } else {
                        mActiveVenue.SinglesFrom = Convert.ToDecimal(textBoxSinglesFrom.Text);
                    }

                    if (textBoxSharingFrom.Text == "") {
                        mActiveVenue.SharingFrom = 0.00M;
                    } else {
                        mActiveVenue.SharingFrom = Convert.ToDecimal(textBoxSharingFrom.Text);
                    }

                    if (textBoxDormsFrom.Text == "") {
                        mActiveVenue.DormsFrom = 0.00M;
                    } else {
                        mActiveVenue.DormsFrom = Convert.ToDecimal(textBoxDormsFrom.Text);
                    }
                } catch {
                    mActiveVenue.SinglesFrom = 0.00M;
                    mActiveVenue.SharingFrom = 0.00M;
                    mActiveVenue.DormsFrom = 0.00M;
                }
                // VenueType is refreshed here so the "Backpacker" test below uses the current
                // combo selection. A null SelectedItem would throw on ToString.
                mActiveVenue.VenueType = comboBoxVenueType.SelectedItem.ToString();

                // Accommodation venues need positive singles and sharing rates. A dorm rate is
                // demanded only when the type is "Backpacker".
                if (lVenueIsAccom) {
                    if (mActiveVenue.SinglesFrom <= 0.00M) {
                        MessageBox.Show(this, "Please enter general rates !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        tabControlInternet.SelectedTab = tabPageInternet;
                        textBoxSinglesFrom.Focus();
                        textBoxSinglesFrom.SelectAll();
                        return false;
                    }

                    if (mActiveVenue.SharingFrom <= 0.00M) {
                        MessageBox.Show(this, "Please enter general rates !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        tabControlInternet.SelectedTab = tabPageInternet;
                        textBoxSharingFrom.Focus();
                        textBoxSharingFrom.SelectAll();
                        return false;
                    }

                    if (mActiveVenue.VenueType == "Backpacker" && mActiveVenue.DormsFrom <= 0.00M) {
                        MessageBox.Show(this, "Please enter general rates !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        tabControlInternet.SelectedTab = tabPageInternet;
                        textBoxDormsFrom.Focus();
                        textBoxDormsFrom.SelectAll();
                        return false;
                    }
                }
            } else { //normal save on button 
                // Room-field checks run only for accommodation. Activity venues get the
                // equal-rooms check below instead.
                if (lVenueIsAccom) {
                    if (!checkRoomFields()) {
                        return false;
                    }
                }

                // For activity venues, some grid rows qualify: those with a positive
                // ProductTypeID, a positive getTypesSelected result and a Rooms value above zero.
                // Every qualifying row must share the Rooms value of the first one. Rows with zero
                // or null Rooms are ignored, because Convert.ToInt32 turns null into 0. For
                // example, counts 4, 0, 4 pass, while 4 followed by 6 fails on the second row.
                if (mActiveVenue.VenueType == "Activities") {
                    int lRmPkgTypeID = -1;
                    int lRooms = 0;

                    // lSkip stays true until the first qualifying row fixes the reference count in
                    // lRooms.
                    bool lSkip = true;

                    for (int i = 0; i < dataGridViewSetupRooms.RowCount; i++) {
                        if (dataGridViewSetupRooms.Rows[i].Cells["ProductTypeID"].Value != null) {
                            lRmPkgTypeID = Convert.ToInt32(dataGridViewSetupRooms.Rows[i].Cells["ProductTypeID"].Value);

                            if (lRmPkgTypeID > 0) {
                                if (getTypesSelected(lRmPkgTypeID) > 0) {
                                    if (lSkip) {
                                        if (Convert.ToInt32(dataGridViewSetupRooms.Rows[i].Cells["Rooms"].Value) > 0) {
                                            lRooms = Convert.ToInt32(dataGridViewSetupRooms.Rows[i].Cells["Rooms"].Value);
                                            lSkip = false;
                                        }
                                    } else {
                                        if (Convert.ToInt32(dataGridViewSetupRooms.Rows[i].Cells["Rooms"].Value) > 0) {
                                            if (lRooms != Convert.ToInt32(dataGridViewSetupRooms.Rows[i].Cells["Rooms"].Value)) {
                                                MessageBox.Show(this, "All room types that will be uploaded must have the same amount of rooms selected.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                                tabControlInternet.SelectedTab = tabPageRoomSetup;
                                                return false;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Product checks apply to both kinds of venue in save mode.
                if (!checkProductFields()) {
                    return false;
                }
            }

            // Both modes reach this point only after all their checks pass. A true result
            // therefore also means the data was saved.
            if (!doSave()) {
                MessageBox.Show(this, "Could not save details, please try again !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Nothing is sent unless there is a connection, the user confirms, the numeric fields
        /// parse and checkCompulsoryFields(true) passes, which also saves the venue.
        /// </summary>
        private void buttonUploadVenueDetails_Click(object sender, EventArgs e) {
            // This test runs before the confirmation prompt. The message text comes from
            // SdlResources by key.
            if (!SdlDB.IsConnectedToInternet()) {
                MessageBox.Show(this, SdlResources.getValue("strConnectInt"), SdlResources.getValue("strResult"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (MessageBox.Show(this, "This will update all Venue information and may take a while to complete.\n\nContinue ?", "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) {
                return;
            }

            int lMaxGuests;
            double lLongitude, lLatitude;
            // Parsing happens before any assignment, so a bad max guests, longitude or latitude
            // value aborts with mActiveVenue untouched.
            if (!int.TryParse(textBoxMaxGuests.Text, out lMaxGuests) || !double.TryParse(LongTextBox.Text, out lLongitude) || !double.TryParse(LatTextBox.Text, out lLatitude)) {
                MessageBox.Show(this, "Please enter valid numeric values for max guests, longitude and latitude !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The values are copied into mActiveVenue before validation because
            // checkCompulsoryFields reads the contact, terms and address fields from there rather
            // than from the controls.
            mActiveVenue.TelAfterHours = CelTextBox.Text;
            mActiveVenue.TelBusiness = WorkTelTextBox.Text;
            mActiveVenue.TelFax = WorkFaxTextBox.Text;
            mActiveVenue.EmailManager = EmailTextBox.Text;
            mActiveVenue.WebSite = WebsiteTextBox.Text;
            mActiveVenue.ChildPolicy = richTextBoxChildPolicy.Text;
            mActiveVenue.MaxGuests = lMaxGuests;
            mActiveVenue.WebDescriptionShort = richTextBoxWebDescriptionShort.Text;
            mActiveVenue.TermsAndConditions = TermsConditionsRichTextBox.Text;
            mActiveVenue.Attractions = richTextBoxAttractions.Text;
            mActiveVenue.EventsActivities = richTextBoxEventsActivities.Text;
            mActiveVenue.LanguagesSpoken = richTextBoxLanguagesSpoken.Text;
            // Times are stored as 24-hour "HH:mm" strings, for example 14:05 for five past two in
            // the afternoon.
            mActiveVenue.TimeArrive = dateTimePickerTimeArrive.Value.ToString("HH:mm");
            mActiveVenue.TimeDepart = dateTimePickerTimeDepart.Value.ToString("HH:mm");
            mActiveVenue.Directions = richTextBoxDirections.Text;
            mActiveVenue.WebCancellationPolicy = richTextBoxWebCancellationPolicy.Text;
            mActiveVenue.DistFromAirport = textBoxDistFromAirport.Text;
            mActiveVenue.AirportName = textBoxAirportName.Text;
            mActiveVenue.Longitude = lLongitude;
            mActiveVenue.Latitude = lLatitude;
            mActiveVenue.EnforceOnlineModeOfTravel = checkBoxEnforceModeOfTravel.Checked;
            mActiveVenue.EnforceBussinessSource = checkBoxEnforceBusinessSource.Checked;

            // A failed check or a failed save ends here, before the wait dialog is created.
            if (!checkCompulsoryFields(true)) {
                return;
            }
            // The wait dialog is created outside the try block so the catch can still read its
            // prompt label and close it.
            FennolioWaitDiag lWaitSplash = new FennolioWaitDiag("Uploading Venue Details", "Uploading Status");
            try {
                // The form stays disabled while the uploads run, and the success path switches it
                // back on near the end.
                doEnable(false);

                #region UPLOAD INFORMATIONS

                bool lSuccess = true;
                BelraBex.SdlImage lImage;

                // Only products that are active, not hidden and classed as accommodation by
                // SdlCache are counted as rooms online. With no cached product list the count is
                // 0.
                int lRoomsOnline = 0;
                if (SdlCache.Products != null) {
                    foreach (SdhProduct lProd in SdlCache.Products) {
                        if (lProd.IsActive && !lProd.IsHidden && SdlCache.IsAccommodation(lProd.ProductID)) {
                            lRoomsOnline++;
                        }
                    }
                }

                // Starting from the server's record keeps any fields this method does not set.
                // When the download reports failure, the new empty SdlVenue is used instead. The
                // binder controls how serialized type names are resolved to types during
                // deserialization.
                byte[] lVenueByte = null;
                LANREVO.SdlVenue lVenue = new LANREVO.SdlVenue();
                if (SdlDB.PMS2WEB.DownloadVenue(SdlCache.ActiveVenueID, out lVenueByte)) {
                    memStream = new MemoryStream(lVenueByte);
                    binFormatter = new BinaryFormatter();
                    binFormatter.Binder = new LanteLio.ServiceBufferBinder();
                    lVenue = (LANREVO.SdlVenue)binFormatter.Deserialize(memStream);
                }

                // The ID, room count and name come from the cache. The group names are blanked on
                // every upload.
                lVenue.VenueID = SdlCache.ActiveVenueID;
                lVenue.Rooms = lRoomsOnline;
                lVenue.Name = SdlCache.ActiveVenueName;
                lVenue.Groupname1 = "";
                lVenue.Groupname2 = "";
                lVenue.Groupname3 = "";

                //Admin
                lVenue.PostalAddress = mActiveVenue.AddressPostalAddress;
                lVenue.PostalProv = mActiveVenue.AddressPostalProv;
                lVenue.PostalCode = mActiveVenue.AddressPostalCode;
                lVenue.PostalCity = mActiveVenue.AddressPostalCity;
                lVenue.PostalCountryID = mActiveVenue.AddressPostalCntryID;
                lVenue.PhysicalAddress = mActiveVenue.AddressWorkAddress;
                lVenue.PhysicalProv = mActiveVenue.AddressWorkProv;
                lVenue.PhysicalCode = mActiveVenue.AddressWorkCode;
                lVenue.PhysicalCity = mActiveVenue.AddressWorkCity;
                lVenue.PhysicalCountryID = mActiveVenue.AddressWorkCntryID;

                // The admin last name, technical contact and commission fields are always
                // overwritten with blanks or zeros, so any values the downloaded record held for
                // them are replaced.
                lVenue.AdminLastname = "";
                lVenue.Child1Text = SdlCache.ActiveVenueChild1Text;
                lVenue.Child2Text = SdlCache.ActiveVenueChild2Text;
                lVenue.Child3Text = SdlCache.ActiveVenueChild3Text;

                //Technical
                lVenue.TechicalLastname = "";
                lVenue.TechicalFirstname = "";
                lVenue.TechicalCell = "";
                lVenue.TechicalTell = "";
                lVenue.TechicalFax = "";
                lVenue.TechicalEmail = "";
                lVenue.CommPerc = 0.0f;
                lVenue.CommAmount = 0.00M;
                lVenue.CommMontlyAmount = 0.00M;
                lVenue.CommCurrency = 0;
                // Commission is always sent as unauthorised.
                lVenue.CommAuthorised = (int)ReservationAuthorisedStatus.Unauthorised;

                // This copy of Location is replaced further down by the checked items of
                // checkedListBoxLocation, so the list box contents are what is sent.
                lVenue.Location = new ArrayList(mActiveVenue.Location);
                lVenue.VenueType = mActiveVenue.VenueType;
                lVenue.SinglesFrom = mActiveVenue.SinglesFrom;
                lVenue.DormsFrom = mActiveVenue.DormsFrom;
                lVenue.SharingFrom = mActiveVenue.SharingFrom;
                lVenue.StarGrading = mActiveVenue.StarGrading;
                // Tax applies only when a VAT registration number is set. The percentage comes
                // from the default tax entry. If that lookup throws, TaxPercentage keeps whatever
                // the downloaded or new record held.
                lVenue.UseTax = string.IsNullOrEmpty(mActiveVenue.VATRegNo) ? false : true;
                if (lVenue.UseTax) {
                    try {
                        lVenue.TaxPercentage = (float)SdlCache.GetTaxInfo(SdlCache.GetDefaultTaxID()).mPercentage;
                    } catch {
                    }
                }

                lVenue.AdminFirstname = "";
                lVenue.AdminCell = mActiveVenue.TelAfterHours;
                lVenue.AdminTell = mActiveVenue.TelBusiness;
                lVenue.AdminFax = mActiveVenue.TelFax;
                lVenue.AdminEmail = mActiveVenue.EmailManager;

                //Internet
                lVenue.Website = mActiveVenue.WebSite;
                lVenue.ChildPolicy = mActiveVenue.ChildPolicy;
                lVenue.MaxGuests = mActiveVenue.MaxGuests;
                lVenue.WebDescriptionShort = mActiveVenue.WebDescriptionShort;
                lVenue.TermsAndConditions = mActiveVenue.TermsAndConditions;
                lVenue.Attractions = mActiveVenue.Attractions;
                lVenue.EventsAcivities = mActiveVenue.EventsActivities;
                lVenue.LanguagesSpoken = mActiveVenue.LanguagesSpoken;

                lVenue.TimeArrive = mActiveVenue.TimeArrive;
                lVenue.TimeDepart = mActiveVenue.TimeDepart;
                lVenue.Directions = mActiveVenue.Directions;

                lVenue.WebCancellationPolicy = mActiveVenue.WebCancellationPolicy;
                lVenue.DistFromAirport = mActiveVenue.DistFromAirport;
                lVenue.AirportName = mActiveVenue.AirportName;
                lVenue.Longitude = mActiveVenue.Longitude;
                lVenue.Latitude = mActiveVenue.Latitude;

                lVenue.EnforceModeOfTravel = mActiveVenue.EnforceOnlineModeOfTravel;
                lVenue.EnforceBusinessSource = mActiveVenue.EnforceBussinessSource;

                //Colour Codes
                foreach (SdlReservationStatus lRed in SdlCache.ReservationStatuses) {
                    String lFontColour = getHtmlColour(lRed.FontColor);
                    String lFillColour = getHtmlColour(lRed.FillColor);

                    switch (lRed.ReservationStatusID) {
                        case (int)ReservationStatus.Provisional:
                            lVenue.ProvisionalStatusFontColour = lFontColour;
                            lVenue.ProvisionalStatusFillColour = lFillColour;
                            break;
                        case (int)ReservationStatus.Confirmed:
                            lVenue.ConfirmedStatusFontColour = lFontColour;
                            lVenue.ConfirmedStatusFillColour = lFillColour;
                            break;
                        case (int)ReservationStatus.ArrivedCheckedIn:
                            lVenue.InHouseStatusFontColour = lFontColour;
                            lVenue.InHouseStatusFillColour = lFillColour;
                            break;
                        case (int)ReservationStatus.DepartedCheckedOut:
                            lVenue.CheckedOutStatusFontColour = lFontColour;
                            lVenue.CheckedOutStatusFillColour = lFillColour;
                            break;
                        case (int)ReservationStatus.Cancelled_NoShow:
                            lVenue.ActiveOutStatusFontColour = lFontColour;
                            lVenue.ActiveOutStatusFillColour = lFillColour;
                            break;
                    }
                }

                //Location
                lVenue.Location = new ArrayList();
                // Only the checked items are sent, as their display strings, in checked order.
                for (int i = 0; i < checkedListBoxLocation.CheckedItems.Count; i++) {
                    lVenue.Location.Add(checkedListBoxLocation.CheckedItems[i].ToString());
                }

                //Facilities Provided
                lVenue.FacilitiesProvided = new ArrayList();
                for (int i = 0; i < checkedListBoxFacilitiesProvided.CheckedItems.Count; i++) {
                    lVenue.FacilitiesProvided.Add(checkedListBoxFacilitiesProvided.CheckedItems[i].ToString());
                }

                //Ext Website
                lVenue.ExtWebsites = new ArrayList();
                lVenue.ExtWebsites.Add(textBoxFacebook.Text);
                lVenue.ExtWebsites.Add(textBoxMySpace.Text);
                lVenue.ExtWebsites.Add(textBoxTwitter.Text);
                lVenue.ExtWebsites.Add(textBoxYouTube.Text);
                lVenue.ExtWebsites.Add(textBoxOther.Text);

                //Images
                lImage = SdlDB.DBServer.LoadImage(mActiveVenue.LogoImageID);
                if (lImage.ImageID > 0) {
                    lVenue.LogoImage = lImage.Image;
                }
                lImage = SdlDB.DBServer.LoadImage(mActiveVenue.MainImageID);
                if (lImage.ImageID > 0) {
                    lVenue.MainImage = lImage.Image;
                }
                lImage = SdlDB.DBServer.LoadImage(mActiveVenue.SmallImageID);
                if (lImage.ImageID > 0) {
                    lVenue.SmallImage = lImage.Image;
                }
                lImage = SdlDB.DBServer.LoadImage(mActiveVenue.RoomsImageID);
                if (lImage.ImageID > 0) {
                    lVenue.RoomsImage = lImage.Image;
                }
                lImage = SdlDB.DBServer.LoadImage(mActiveVenue.FacilitiesImageID);
                if (lImage.ImageID > 0) {
                    lVenue.FacilitiesImage = lImage.Image;
                }

                // The stream is closed before ToArray is called, which MemoryStream still allows,
                // so the serialized bytes can be read afterwards.
                memStream = new MemoryStream();
                binFormatter = new BinaryFormatter();
                binFormatter.Serialize(memStream, lVenue);
                memStream.Close();

                //upload venue info
                if (SdlDB.PMS2WEB.UploadVenueInfo(memStream.ToArray())) {
                    SdlDB.DBServer.UpdateCRSActive(ref mActiveVenue, true);
                    // the interface settings as the server now holds them (CRS sync on)
                    SdlCache.Interfaces = null;
                } else {
                    killSplash(lWaitSplash, "Could not upload venue details, please try again !");
                    lSuccess = false;
                }

                // Even after the record is accepted, CRSSync must be on in the interface settings.
                // Otherwise the run counts as failed and no images are uploaded.
                if (!SdlCache.Interfaces.CRSSync) {
                    killSplash(lWaitSplash, "Could not upload venue details, CRS is Inactive, please try again !");
                    lSuccess = false;
                }

                #endregion
                #region UPLOAD IMAGES

                // The image section runs only when the venue record was accepted and CRS sync is
                // on.
                if (lSuccess) {
                    if (lSuccess) {
                        if (lSuccess) {
                            if (lSuccess) {
                                //upload logo image
                                lWaitSplash.changeLabel("Uploading Logo Image");
                                // Each fixed image slot follows the same pattern. A local image
                                // with an ID above zero is serialized on its own and uploaded
                                // under "SdVenues" with the slot name, here "LogoImage". With no
                                // local image, DeleteImageInfo is called for that slot and its
                                // result is not checked. A failed upload shows a warning and stops
                                // every later slot.
                                lImage = SdlDB.DBServer.LoadImage(mActiveVenue.LogoImageID);

                                if (lImage.ImageID > 0) {
                                    memStream = new MemoryStream();
                                    binFormatter = new BinaryFormatter();
                                    binFormatter.Serialize(memStream, lImage.Image);
                                    memStream.Close();
                                    if (!SdlDB.PMS2WEB.UploadImageInfo(memStream.ToArray(), "SdVenues", "LogoImage", SdlCache.ActiveVenueID, -1, "")) {
                                        MessageBox.Show(this, "Could not upload logo image, please try again !", "Result", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                        lSuccess = false;
                                    }
                                } else {
                                    SdlDB.PMS2WEB.DeleteImageInfo("SdVenues", "LogoImage", SdlCache.ActiveVenueID, -1, "");
                                }

                                #region Upload Venue Images

                                if (lSuccess) {
                                    //upload main image
                                    lWaitSplash.changeLabel("Uploading Venue Image 1");
                                    lImage = SdlDB.DBServer.LoadImage(mActiveVenue.MainImageID);

                                    if (lImage.ImageID > 0) {
                                        memStream = new MemoryStream();
                                        binFormatter = new BinaryFormatter();
                                        binFormatter.Serialize(memStream, lImage.Image);
                                        memStream.Close();
                                        if (!SdlDB.PMS2WEB.UploadImageInfo(memStream.ToArray(), "SdVenues", "MainImage", SdlCache.ActiveVenueID, -1, "")) {
                                            MessageBox.Show(this, "Could not upload main image, please try again !", "Result", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                            lSuccess = false;
                                        }
                                    } else {
                                        SdlDB.PMS2WEB.DeleteImageInfo("SdVenues", "MainImage", SdlCache.ActiveVenueID, -1, "");
                                    }
                                }

                                if (lSuccess) {
                                    //upload small image
                                    lWaitSplash.changeLabel("Uploading Venue Image 2");
                                    lImage = SdlDB.DBServer.LoadImage(mActiveVenue.SmallImageID);

                                    if (lImage.ImageID > 0) {
                                        memStream = new MemoryStream();
                                        binFormatter = new BinaryFormatter();
                                        binFormatter.Serialize(memStream, lImage.Image);
                                        memStream.Close();
                                        if (!SdlDB.PMS2WEB.UploadImageInfo(memStream.ToArray(), "SdVenues", "SmallImage", SdlCache.ActiveVenueID, -1, "")) {
                                            MessageBox.Show(this, "Could not upload small image, please try again !", "Result", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                            lSuccess = false;
                                        }
                                    } else {
                                        SdlDB.PMS2WEB.DeleteImageInfo("SdVenues", "SmallImage", SdlCache.ActiveVenueID, -1, "");
                                    }
                                }

                                if (lSuccess) {
                                    //upload rooms image
                                    lWaitSplash.changeLabel("Uploading Venue Image 3");
                                    lImage = SdlDB.DBServer.LoadImage(mActiveVenue.RoomsImageID);

                                    if (lImage.ImageID > 0) {
                                        memStream = new MemoryStream();
                                        binFormatter = new BinaryFormatter();
                                        binFormatter.Serialize(memStream, lImage.Image);
                                        memStream.Close();
                                        if (!SdlDB.PMS2WEB.UploadImageInfo(memStream.ToArray(), "SdVenues", "RoomsImage", SdlCache.ActiveVenueID, -1, "")) {
                                            MessageBox.Show(this, "Could not upload combined room image, please try again !", "Result", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                            lSuccess = false;
                                        }
                                    } else {
                                        SdlDB.PMS2WEB.DeleteImageInfo("SdVenues", "RoomsImage", SdlCache.ActiveVenueID, -1, "");
                                    }
                                }

                                if (lSuccess) {
                                    //upload Facilities image
                                    lWaitSplash.changeLabel("Uploading Venue Image 4");
                                    lImage = SdlDB.DBServer.LoadImage(mActiveVenue.FacilitiesImageID);

                                    if (lImage.ImageID > 0) {
                                        memStream = new MemoryStream();
                                        binFormatter = new BinaryFormatter();
                                        binFormatter.Serialize(memStream, lImage.Image);
                                        memStream.Close();
                                        if (!SdlDB.PMS2WEB.UploadImageInfo(memStream.ToArray(), "SdVenues", "FacilitiesImage", SdlCache.ActiveVenueID, -1, "")) {
                                            MessageBox.Show(this, "Could not upload facilities image, please try again !", "Result", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                            lSuccess = false;
                                        }
                                    } else {
                                        SdlDB.PMS2WEB.DeleteImageInfo("SdVenues", "FacilitiesImage", SdlCache.ActiveVenueID, -1, "");
                                    }
                                }

                                #endregion

                                if (lSuccess) {
                                    if (lSuccess) {
                                        if (lSuccess) {
                                            #region Upload Gallery Images

                                            // DeleteGalleryImageInfo is called once before the
                                            // grid is walked. Every non-null cell is then
                                            // uploaded, scanning each row from left to right and
                                            // the rows from top to bottom.
                                            lWaitSplash.changeLabel("Uploading Gallery Images");
                                            SdlDB.PMS2WEB.DeleteGalleryImageInfo(SdlCache.ActiveVenueID, lImage.ImageID);

                                            for (int i = 0; i < dataGridViewGallery.RowCount; i++) {
                                                for (int j = 0; j < dataGridViewGallery.ColumnCount; j++) {
                                                    if (dataGridViewGallery.Rows[i].Cells[j].Value != null) {
                                                        // A cell's Tag, when set, supplies the SdlImage
                                                        // record, so its ImageID is sent with the upload. An
                                                        // untagged cell goes up with the ImageID of a new
                                                        // SdlImage. The cell Value must be a Bitmap, and it
                                                        // replaces the record's image before serialization.
                                                        SdlImage lGalleryImage = new SdlImage();
                                                        if (dataGridViewGallery.Rows[i].Cells[j].Tag != null) {
                                                            lGalleryImage = (SdlImage)dataGridViewGallery.Rows[i].Cells[j].Tag;
                                                        }

                                                        lGalleryImage.Image = (Bitmap)dataGridViewGallery.Rows[i].Cells[j].Value;
                                                        memStream = new MemoryStream();
                                                        binFormatter = new BinaryFormatter();
                                                        binFormatter.Serialize(memStream, lGalleryImage.Image);
                                                        memStream.Close();
                                                        if (!SdlDB.PMS2WEB.UploadGalleryImageInfo(memStream.ToArray(), SdlCache.ActiveVenueID, lGalleryImage.ImageID)) {
                                                            MessageBox.Show(this, "Could not upload Gallery Images, please try again !", "Result", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                                            lSuccess = false;
                                                        }
                                                    }
                                                    // Both breaks end the grid scan at the first failed
                                                    // upload, so later cells are not sent.
                                                    if (!lSuccess) break;
                                                }
                                                if (!lSuccess) break;
                                            }

                                            #endregion
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // The splash is closed and the form re-enabled whether or not a step failed. The
                // activity log entry and the success message appear only when every step
                // succeeded.
                lWaitSplash.kill();
                doEnable(true);

                if (lSuccess) {
                    SdlDB.DBServer.AddActivity("User successfully uploaded Venue details (Internet)", ActivityCategory.CRS, -1, SdlCache.ActiveUserID);
                    MessageBox.Show(this, "Venue details uploaded successfully !", "Result", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                #endregion
            } catch (Exception ex) {
                // Any exception is reported with the splash's current label, which names the step
                // in progress. For example, a throw while sending the rooms image reports
                // "Uploading Venue Image 3".
                killSplash(lWaitSplash, "Could not upload venue details, Error in " + lWaitSplash.PromptLabelText + ", please try again !\n\nMessage : " + ex.Message);
            }
        }

        /// <summary>
        /// Known named colours come back as their name, such as "Red". Other colours come back as
        /// "#RRGGBB" with the alpha channel dropped; for example, ARGB 255,16,32,48 gives
        /// "#102030".
        /// </summary>
        private string getHtmlColour(Color pColour) {
            return System.Drawing.ColorTranslator.ToHtml(pColour);
        }
    }
}
