/*
 * Fills the venue's internet setup form from the active venue object and from data the web side
 * returns. doDataBindings puts input masks and bindings on the venue's text, checkbox and combo
 * fields. The load methods fill the room, room type, product, special and channel grids and lists.
 * Each download returns a byte array, which is deserialized through the shared memStream and
 * binFormatter fields into form fields such as mWebRooms, mWebProducts, mVenueSpecials and
 * mChannels, and the get-helpers then search those arrays. A failed download is caught and leaves
 * its field null or unchanged, so the later lookups fall back to their defaults. Picture editing
 * goes through one context menu: its popup records the target picture box or grid cell, the file
 * dialog's FileOk puts the chosen bitmap there, and remove clears it.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.ComponentModel;

using JalvaVel;
using BelraBex;
using static BelraBex.Enums;
using static JalvaVel.SdlDB;
using static JalvaVel.SdlCache;

using System.Drawing;
using System.Drawing.Text;

using LANREVO;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    public partial class SuhInternetForm : JalvaVel.FormTemplate
    {

        /// <summary>
        /// Two-way DataBindings tie the simple fields to mActiveVenue, but the rich text boxes, the
        /// distance, the price boxes, the checked lists and the combos only get a one-time copy of
        /// the venue's values, so edits to those do not flow back through binding.
        /// </summary>
        private void doDataBindings()
        {
            //update validation masks
            JalvaVel.FennolioValidateText.initialise(this.WebsiteTextBox, JalvaVel.SdlCache.UIColumnLength("SdAccounts", "AddrWebURL"), @"a-z,A-Z,_,+,\,0-9,-,?,:,/,=,.,#,%,&,~", true);
            // Each initialise call gets the control, a maximum length (mostly read from the column
            // size in SdlCache), a comma-separated list of allowed characters or ranges, and a
            // flag.
            JalvaVel.FennolioValidateText.initialise(this.EmailTextBox, JalvaVel.SdlCache.UIColumnLength("SdAccounts", "Email"), @"a-z,A-Z,0-9,.,&,@,_,;,-", true);
            // Longitude and latitude allow at most 10 characters of digits, dot and minus, so a
            // negative decimal such as -33.9249 fits.
            JalvaVel.FennolioValidateText.initialise(this.LongTextBox, 10, @"0-9,.,-", true);
            JalvaVel.FennolioValidateText.initialise(this.LatTextBox, 10, @"0-9,.,-", true);
            // The three phone fields share one mask of digits, parentheses, minus, space and plus,
            // which allows forms like "+27 (21) 555-0100".
            JalvaVel.FennolioValidateText.initialise(this.CelTextBox, JalvaVel.SdlCache.UIColumnLength("SdAccounts", "TelNumberCell"), @"0-9,(,),-, ,+", true);
            JalvaVel.FennolioValidateText.initialise(this.WorkTelTextBox, JalvaVel.SdlCache.UIColumnLength("SdAccounts", "TelNumberWork"), @"0-9,(,),-, ,+", true);
            JalvaVel.FennolioValidateText.initialise(this.WorkFaxTextBox, JalvaVel.SdlCache.UIColumnLength("SdAccounts", "FaxNumberWork"), @"0-9,(,),-, ,+", true);

            // The physical and postal address controls are both initialised from the same venue
            // and differ only in their address type.
            FennolioPhyAddress.initialiseComponent(mActiveVenue, WelroVex.FennolioAddress.AddressType.venueWork, false);
            FennolioPosAddress.initialiseComponent(mActiveVenue, WelroVex.FennolioAddress.AddressType.venuePostal, false);

            NameTxt.DataBindings.Add("Text", mActiveVenue, "Name");

            EmailTextBox.DataBindings.Add("Text", mActiveVenue, "EmailManager");
            WebsiteTextBox.DataBindings.Add("Text", mActiveVenue, "WebSite");
            TermsConditionsRichTextBox.MaxLength = JalvaVel.SdlCache.UIColumnLength("SdVenues", "WebDescription");
            TermsConditionsRichTextBox.Text = mActiveVenue.TermsAndConditions;
            CelTextBox.DataBindings.Add("Text", mActiveVenue, "TelAfterHours");
            WorkTelTextBox.DataBindings.Add("Text", mActiveVenue, "TelBusiness");
            WorkFaxTextBox.DataBindings.Add("Text", mActiveVenue, "TelFax");
            dateTimePickerTimeArrive.DataBindings.Add("Text", mActiveVenue, "TimeArrive");
            dateTimePickerTimeDepart.DataBindings.Add("Text", mActiveVenue, "TimeDepart");
            // An empty or null web cancellation policy is filled from the general
            // CancellationPolicy. This is written into mActiveVenue itself, so the venue object
            // changes even when the user edits nothing. The non-short-circuit | evaluates both
            // comparisons, which is harmless because comparing null with "" does not throw.
            if ((mActiveVenue.WebCancellationPolicy == null) | (mActiveVenue.WebCancellationPolicy == ""))
            {
                mActiveVenue.WebCancellationPolicy = mActiveVenue.CancellationPolicy;
            }
            // The box's MaxLength is the SdVenues column length for WebCancellationPolicy. The
            // copied text is set after MaxLength.
            richTextBoxWebCancellationPolicy.MaxLength = JalvaVel.SdlCache.UIColumnLength("SdVenues", "WebCancellationPolicy");
            richTextBoxWebCancellationPolicy.Text = mActiveVenue.WebCancellationPolicy;

            LongTextBox.DataBindings.Add("Text", mActiveVenue, "Longitude");
            LatTextBox.DataBindings.Add("Text", mActiveVenue, "Latitude");
            // The label is "LO" followed by the venue id, so VenueID 42 shows "LO42".
            LOLabel.Text = "LO" + mActiveVenue.VenueID;
            // The airport name mask allows letters, digits, punctuation, several apostrophe forms
            // and accented letters.
            JalvaVel.FennolioValidateText.initialise(this.textBoxAirportName, JalvaVel.SdlCache.UIColumnLength("SdVenues", "AirportName"), "a-z,A-Z,0-9,&, ,’,`,´,',.,-,+,(,),/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
            textBoxAirportName.DataBindings.Add("Text", mActiveVenue, "AirportName");
            JalvaVel.FennolioValidateText.initialise(textBoxDistFromAirport, 10, @"0-9,.", true);
            // The distance is copied as text, not bound, and its mask allows only digits and a
            // dot.
            textBoxDistFromAirport.Text = mActiveVenue.DistFromAirport;
            // Directions get a fixed 4000-character limit rather than one read from SdlCache.
            richTextBoxDirections.MaxLength = 4000;
            richTextBoxDirections.DataBindings.Add("Text", mActiveVenue, "Directions");
            
            JalvaVel.FennolioValidateText.initialise(textBoxMaxGuests, 10, @"0-9", true);
            textBoxMaxGuests.DataBindings.Add("Text", mActiveVenue, "MaxGuests");
            checkBoxEnforceModeOfTravel.DataBindings.Add("Checked", mActiveVenue, "EnforceOnlineModeOfTravel");
            checkBoxEnforceBusinessSource.DataBindings.Add("Checked", mActiveVenue, "EnforceOnlineBusinessSource");
            richTextBoxChildPolicy.MaxLength = JalvaVel.SdlCache.UIColumnLength("SdVenues", "ChildPolicy");
            richTextBoxChildPolicy.Text = mActiveVenue.ChildPolicy;
            richTextBoxWebDescriptionShort.MaxLength = JalvaVel.SdlCache.UIColumnLength("SdVenues", "WebDescriptionShort");
            richTextBoxWebDescriptionShort.Text = mActiveVenue.WebDescriptionShort;
            richTextBoxLanguagesSpoken.MaxLength = JalvaVel.SdlCache.UIColumnLength("SdVenues", "LanguagesSpoken");
            richTextBoxLanguagesSpoken.Text = mActiveVenue.LanguagesSpoken;
            richTextBoxAttractions.MaxLength = JalvaVel.SdlCache.UIColumnLength("SdVenues", "Attractions");
            richTextBoxAttractions.Text = mActiveVenue.Attractions;
            richTextBoxEventsActivities.MaxLength = JalvaVel.SdlCache.UIColumnLength("SdVenues", "EventsActivities");
            richTextBoxEventsActivities.Text = mActiveVenue.EventsActivities;

            JalvaVel.FennolioValidateText.initialise(textBoxSinglesFrom, 10, @"0-9,.", true);
            JalvaVel.FennolioValidateText.initialise(textBoxDormsFrom, 10, @"0-9,.", true);
            JalvaVel.FennolioValidateText.initialise(textBoxSharingFrom, 10, @"0-9,.", true);
            // The from-prices show two decimals, so 350 shows "350.00" and 89.5 shows "89.50". The
            // masks above allow only digits and a dot, so a negative value cannot be retyped.
            textBoxSinglesFrom.Text = mActiveVenue.SinglesFrom.ToString("0.00");
            textBoxDormsFrom.Text = mActiveVenue.DormsFrom.ToString("0.00");
            textBoxSharingFrom.Text = mActiveVenue.SharingFrom.ToString("0.00");
            // The special date pickers default to a one-day range, today to tomorrow.
            dateTimePickerSpecialStart.Value = DateTime.Today.Date;
            dateTimePickerSpecialEnd.Value = DateTime.Today.Date.AddDays(1);


            // Each location stored on the venue ticks the first list item whose text matches
            // exactly. Stored values with no matching item are ignored.
            if (mActiveVenue.Location != null)
            {
                foreach (string location in mActiveVenue.Location)
                {
                    for (int i = 0; i < checkedListBoxLocation.Items.Count; i++)
                    {
                        if (checkedListBoxLocation.Items[i].ToString() == location)
                        {
                            checkedListBoxLocation.SetItemChecked(i, true);
                            break;
                        }
                    }
                }
            }
            // Facilities are ticked the same way as locations: an exact text match, first match
            // only, with unknown values ignored.
            if (mActiveVenue.FacilitiesProvided != null)
            {
                foreach (string facility in mActiveVenue.FacilitiesProvided)
                {
                    for (int i = 0; i < checkedListBoxFacilitiesProvided.Items.Count; i++)
                    {
                        if (checkedListBoxFacilitiesProvided.Items[i].ToString() == facility)
                        {
                            checkedListBoxFacilitiesProvided.SetItemChecked(i, true);
                            break;
                        }
                    }
                }
            }
            // ExtWebsites is read by position. Entries 0 to 4 fill the Facebook, Twitter, MySpace,
            // YouTube and Other boxes in that order. Extra entries are ignored, and a shorter list
            // leaves the remaining boxes as they were.
            if (mActiveVenue.ExtWebsites != null)
            {
                for (int i = 0; i < mActiveVenue.ExtWebsites.Count; i++)
                {
                    switch (i)
                    {
                        case 0: //facebook
                            textBoxFacebook.Text = mActiveVenue.ExtWebsites[i].ToString();
                            break;
                        case 1: //twitter
                            textBoxTwitter.Text = mActiveVenue.ExtWebsites[i].ToString();
                            break;
                        case 2: //myspace
                            textBoxMySpace.Text = mActiveVenue.ExtWebsites[i].ToString();
                            break;
                        case 3: //YouTube
                            textBoxYouTube.Text = mActiveVenue.ExtWebsites[i].ToString();
                            break;
                        case 4: //Other
                            textBoxOther.Text = mActiveVenue.ExtWebsites[i].ToString();
                            break;
                    }
                }
            }

            //venue type combobox
            if ((mActiveVenue.VenueType == "") || (mActiveVenue.VenueType == null))
            {
                // A missing venue type selects the first item in the combo.
                comboBoxVenueType.SelectedIndex = 0;
            }
            else
            {
                // A venue type is selected by object equality with the combo's items, so it must
                // match an item's text exactly.
                comboBoxVenueType.SelectedItem = mActiveVenue.VenueType;
            }

            //Star Grading
            if (mActiveVenue.StarGrading == -1)
            {
                // -1 means no grading and selects the first item.
                comboBoxStarGrading.SelectedIndex = 0;
            }
            else
            {
                // Any other grading is used directly as the item index, so grading 3 selects item
                // 3. The value must therefore be a valid index into the list.
                comboBoxStarGrading.SelectedIndex = mActiveVenue.StarGrading;
            }

            // This needs a selected venue type, which the branch above sets. Only "Backpacker"
            // turns on the dorms price box; other types leave it in its designer state.
            if (comboBoxVenueType.SelectedItem.ToString() == "Backpacker")
            { textBoxDormsFrom.Enabled = true; }

            // The room channel controls start hidden and are shown by code elsewhere in the form.
            buttondataGridViewSetupRoomsChange.Visible = false;

            RoomSelectPanel.Hide();
            buttonRate.Visible = false;
            buttonUploadRooms.Visible = false;
            buttonRemoveRoomsFromChannel.Visible = false;
            buttonRemoveAllRooms.Visible = false;

        }
        /// <summary>
        /// Builds one rate list from the active rates in SdlCache, skipping rate id 1 and
        /// conference-only rates. The same DataTable instance backs both the channel grid's
        /// SelectRate column and the own-website grid's OwSelectRate column.
        /// </summary>
        private void loadRates()
        {
            DataTable rates = new DataTable();
            rates.Columns.Add("Value");
            rates.Columns.Add("Text");
            // Value is typed as int so that the integer rate ids stored in grid cells match combo
            // entries by type.
            rates.Columns["Value"].DataType = typeof(int);
            if (JalvaVel.SdlCache.RateNames != null)
            {
                foreach (BelraBex.SdhRateName rate in JalvaVel.SdlCache.RateNames)
                {
                    if (rate.IsActive && (rate.RateNameID != 1) && (rate.ConfOnlyRate == false))
                    {
                        rates.Rows.Add(rate.RateNameID, rate.Name);
                    }
                }
            }
            DataGridViewComboBoxColumn gridrate =
                (DataGridViewComboBoxColumn)
                  dataGridViewSetupChannels.Columns["SelectRate"];
            // ValueMember and DisplayMember are set before DataSource, so the column binds
            // straight to the Value and Text columns.
            gridrate.ValueMember = "Value";
            gridrate.DisplayMember = "Text";
            gridrate.DataSource = rates;
           
            DataGridViewComboBoxColumn gridrate1 =
                (DataGridViewComboBoxColumn)
                  dataGridViewOwnWebsiteChannel.Columns["OwSelectRate"];
            gridrate1.ValueMember = "Value";
            gridrate1.DisplayMember = "Text";
            gridrate1.DataSource = rates;
        }
        /// <summary>
        /// Only shows the dialog. The chosen file is handled in OpenFileDialog_FileOk, and the
        /// dialog result here is not used.
        /// </summary>
        private void AddMenuItem_Click(object sender, EventArgs e)
        {
            // Displays an OpenFileDialog so the user can select an Image.
            OpenFileDialog.Multiselect = false;
            OpenFileDialog.Title = "Select an image file.";
            OpenFileDialog.Filter = "All Image Files (*.bmp;*.jpg;*.png;*.gif)|*.bmp;*.jpg;*.png;*.gif";

            OpenFileDialog.ShowDialog(this);
        }
        /// <summary>
        /// Clears whichever target PictureContextMenu_Popup last recorded. With no picture box, the
        /// grid cell is cleared, and that needs both mImageCell and mDataGridView set; otherwise
        /// nothing happens.
        /// </summary>
        private void RemoveMenuItem_Click(object sender, EventArgs e)
        {
            if (mPictureBox == null)
            {
                if (mImageCell == null)
                {
                    return;
                }
                if (mDataGridView == null)
                {
                    return;
                }
                mDataGridView.Rows[mImageCell.RowIndex].Cells[mImageCell.ColumnIndex].Value = null;
                return;
            }

            // The picture box is cleared first, then the image field that matches mImageType. A
            // type with no case leaves its field unchanged.
            mPictureBox.Image = null;
            switch (mImageType)
            {
                case imageType.logo:
                    mLogoImage = null;
                    break;
                case imageType.main:
                    mMainImage = null;
                    break;
                case imageType.rooms:
                    mRoomsImage = null;
                    break;
                case imageType.small:
                    mSmallImage = null;
                    break;
                case imageType.facilities:
                    mFacilitiesImage = null;
                    break;
            }
        }


        /// <summary>
        /// Does nothing when either the box or the bitmap is null, so the box keeps its current
        /// image.
        /// </summary>
        private void addImage(PictureBox pPictureBox, Bitmap pBitmap)
        {
            if (pPictureBox == null) { return; }
            if (pBitmap == null) { return; }
            pPictureBox.Image = pBitmap;
        }
        /// <summary>
        /// Runs when the user confirms a file in the dialog. It loads the bitmap, rejects files
        /// over the size limit, then stores the image in the recorded grid cell or picture box.
        /// </summary>
        private void OpenFileDialog_FileOk(object sender, CancelEventArgs e)
        {
            // The Bitmap constructor throws on a file it cannot read as an image, and nothing here
            // catches that.
            Bitmap img = new Bitmap(OpenFileDialog.FileName);
            if (img == null)
            {
                return;
            }

            //image file size (in KB!)
            long pFileSize = new FileInfo(OpenFileDialog.FileName).Length;
            // Integer division truncates to whole KB. So 154000 bytes gives 150 and is accepted,
            // while 154624 bytes gives 151 and is rejected.
            pFileSize = pFileSize / 1024;
            if (pFileSize > 150)
            {
                // A rejected file leaves the previous image and field untouched.
                MessageBox.Show(this, "The selected image is " + pFileSize.ToString() + "KB, please limit image sizes to 150KB !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // With no picture box recorded, the bitmap goes into the grid cell recorded in
            // mImageCell, on mDataGridView.
            if (mPictureBox == null)
            {
                if (mImageCell == null)
                {
                    return;
                }
                if (mDataGridView == null)
                {
                    return;
                }
                mDataGridView.Rows[mImageCell.RowIndex].Cells[mImageCell.ColumnIndex].Value = img;
                return;
            }

            // The image field for the current mImageType is set before the box is updated, so the
            // field and the displayed picture hold the same bitmap.
            switch (mImageType)
            {

                case imageType.logo:
                    mLogoImage = img;
                    break;
                case imageType.main:
                    mMainImage = img;
                    break;
                case imageType.small:
                    mSmallImage = img;
                    break;
                case imageType.rooms:
                    mRoomsImage = img;
                    break;
                case imageType.facilities:
                    mFacilitiesImage = img;
                    break;
            }
            addImage(mPictureBox, img);
        }
        /// <summary>
        /// Picks the edit target from the first child of the clicked control's parent. A picture
        /// box becomes the target and clears the grid target. Anything else clears only mPictureBox
        /// and shows Preview, leaving mImageCell and mDataGridView as they were set elsewhere.
        /// </summary>
        private void PictureContextMenu_Popup(object sender, EventArgs e)
        {
            ContextMenu cm = (ContextMenu)sender;
            if (cm.SourceControl.Parent.Controls[0].GetType() != typeof(PictureBox))
            {
                mPictureBox = null;
                PreviewMenuItem.Visible = true;
                return;
            }
            mImageCell = null;
            mDataGridView = null;
            mPictureBox = (PictureBox)cm.SourceControl.Parent.Controls[0];
            PreviewMenuItem.Visible = false;
            // Only the logo box and the website logo box set mImageType. Any other picture box
            // keeps the type left over from the previous popup.
            if (mPictureBox == LogoPictureBox)
            {
                mImageType = imageType.logo;
            }
            else if (mPictureBox == WebsiteLogo)
            {
                mImageType = imageType.main;
            }
        }
        /// <summary>
        /// Steps run in order. The per-channel room lists are rebuilt from mChannels, mWebRooms is
        /// refreshed, and then the select grid gets one row per active, visible accommodation
        /// product under each active accommodation type, in the cache's type order.
        /// </summary>
        private void loadRooms()
        {
            populateRoomsChannelsList();
            loadRoomsFromWeb();
            List<int> WebProdIds = new List<int>();
            dataGridViewSelectRooms.Rows.Clear();
            if (JalvaVel.SdlCache.ProductTypes != null)
            {
                foreach (SdhProductType type in JalvaVel.SdlCache.ProductTypes)
                {
                    if ((type.IsActive) && (type.ProductTypeType == ProductTypeTypes.Accommodation))
                    {
                        if (JalvaVel.SdlCache.Products != null)
                        {
                            foreach (SdhProduct iProduct in JalvaVel.SdlCache.Products)
                            {
                                if ((iProduct.IsActive) && (iProduct.ProductTypeID == type.ProductTypeID) && (!iProduct.IsHidden))
                                {
                                    int lProductId = -1;
                                    bool lShowCRS = true;
                                    bool lShowWebsite = true;
                                    bool lShowIntegrator = true;
                                    // If the download above left mWebRooms null or empty, each
                                    // getWebRoom call tries the download again.
                                    getWebRoom(iProduct.ProductID, out lProductId, out lShowCRS, out lShowWebsite, out lShowIntegrator);
                                    if(lProductId>0)
                                    { WebProdIds.Add(iProduct.ProductID); }
                                    // Row columns: product id, product name, type name and an
                                    // unticked checkbox.
                                    dataGridViewSelectRooms.Rows.Add(iProduct.ProductID, iProduct.Name, type.Name, false);
                                }
                            }
                        }
                    }
                }
            }
            setAllRoomsToBeUploaded();
            UpdateDataGridViewSelectRooms();
         
        }
        /// <summary>
        /// Loads mWebRoomTypes only when it is still null. When the grid already has rows, only
        /// each row's Rooms count is recalculated, so other cell edits in the grid are kept.
        /// </summary>
        private void loadRoomTypes()
        {
#region loadRoomTypes
            if (mWebRoomTypes == null)
            {
                loadRoomTypesFromWeb();
            }
            if (dataGridViewSetupRooms.Rows.Count > 0)
            {
                for (int i = 0; i < dataGridViewSetupRooms.RowCount; i++)
                {
                    // Convert.ToInt32 turns a null cell into 0, so such a row gets the count for
                    // type id 0.
                    dataGridViewSetupRooms.Rows[i].Cells["Rooms"].Value = getTypesSelected(Convert.ToInt32(dataGridViewSetupRooms.Rows[i].Cells["ProductTypeID"].Value));
                }
                return;
            }
            if (JalvaVel.SdlCache.ProductTypes != null)
            {
                int lMaxPaxAdults = 0;
                int lMaxPaxChild1 = 0;
                int lMaxPaxChild2 = 0;
                int lMaxPaxChild3 = 0;
                foreach (SdhProductType type in JalvaVel.SdlCache.ProductTypes)
                {
                    if ((type.IsActive) && (type.ProductTypeType == ProductTypeTypes.Accommodation))
                    {
                        // The max pax values are reset for each type, although getWebRoomMaxPax
                        // also zeroes them when the type is not on the web.
                        lMaxPaxAdults = 0;
                        lMaxPaxChild1 = 0;
                        lMaxPaxChild2 = 0;
                        lMaxPaxChild3 = 0;

                        getWebRoomMaxPax(type.ProductTypeID, out lMaxPaxAdults, out lMaxPaxChild1, out lMaxPaxChild2, out lMaxPaxChild3);
                        // The values must follow the grid's column order. The four pictures are
                        // fetched one by one with DBServer.GetBitmap from the type's image ids.
                        dataGridViewSetupRooms.Rows.Add(type.ProductTypeID,
                            type.Name, 
                            getTypesSelected(type.ProductTypeID), 
                            type.InternetDescription, 
                            type.MaxPax,                
                            lMaxPaxAdults, 
                            lMaxPaxChild1, 
                            lMaxPaxChild2, 
                            lMaxPaxChild3, 
                            JalvaVel.SdlDB.DBServer.GetBitmap(type.Image1ID), 
                            JalvaVel.SdlDB.DBServer.GetBitmap(type.Image2ID), 
                            JalvaVel.SdlDB.DBServer.GetBitmap(type.Image3ID), 
                            JalvaVel.SdlDB.DBServer.GetBitmap(type.Image4ID), 
                            type.VideoLink,
                            type.DisplayDateTime,
                            type.AlwaysVisible);
                    }
                }
            }
#endregion loadRoomTypes
        }
        /// <summary>
        /// mWebProducts is refreshed first because getProductInfo reads it. Only active,
        /// non-accommodation, own-website products are listed, and they are matched to web data by
        /// name.
        /// </summary>
        private void loadProducts()
        {
#region loadProducts
            loadProductsFromWeb();
            dataGridViewExtraProducts.Rows.Clear();
            if (JalvaVel.SdlCache.Products != null)
            {
                string lDesc = "";
                decimal lUnitPrice = 0m;
                int lMaxQty = 0;
                foreach (SdhProduct iProduct in JalvaVel.SdlCache.Products)
                {
                    if ((JalvaVel.SdlCache.IsNonAccommodation(iProduct.ProductID)) && (iProduct.IsActive) && (iProduct.OwnWebsiteProduct))
                    {
                        getProductInfo(iProduct.Name, out lDesc, out lUnitPrice, out lMaxQty);
                        // The second column is always -1. A product not found on the web shows an
                        // empty description, "0.00" and a maximum quantity of 1.
                        dataGridViewExtraProducts.Rows.Add(iProduct.ProductID, -1, iProduct.Name, lDesc, lUnitPrice.ToString("0.00"), lMaxQty, JalvaVel.SdlDB.DBServer.GetBitmap(iProduct.Image1ID), JalvaVel.SdlDB.DBServer.GetBitmap(iProduct.Image2ID), JalvaVel.SdlDB.DBServer.GetBitmap(iProduct.Image3ID), JalvaVel.SdlDB.DBServer.GetBitmap(iProduct.Image4ID));
                    }
                }
            }
#endregion loadProducts
        }
        /// <summary>
        /// Refreshes mVenueSpecials, then fills the available list from DownloadSpecials into
        /// mWebSpecials and the active list from mVenueSpecials. Any exception is swallowed, so a
        /// failure in the first part leaves the active list empty too. The EndUpdate calls sit
        /// after the catch, so both lists are always released from BeginUpdate.
        /// </summary>
        private void loadSpecials()
        {
            loadSpecialsFromWeb();
            listViewAvailSpecials.BeginUpdate();
            listViewAvailSpecials.Items.Clear();
            listViewActiveSpecials.BeginUpdate();
            listViewActiveSpecials.Items.Clear();
            try
            {
                byte[] iBa = null;
                if (JalvaVel.SdlDB.PMS2WEB.DownloadSpecials(out iBa))
                {
                    memStream = new MemoryStream(iBa);
                    binFormatter = new BinaryFormatter();
                    binFormatter.Binder = new LanteLio.ServiceBufferBinder();
                    mWebSpecials = (SdlSpecial[])binFormatter.Deserialize(memStream);
                    memStream.Close();
                    if (mWebSpecials != null)
                    {
                        if (mWebSpecials.Length > 0)
                        {
                            ListViewItem aItem;
                            foreach (SdlSpecial iSpecial in mWebSpecials)
                            {
                                aItem = new ListViewItem(iSpecial.Description);
                                aItem.Tag = iSpecial.SpecialID;
                                listViewAvailSpecials.Items.Add(aItem);
                            }
                        }
                    }
                }
                if (mVenueSpecials != null)
                {
                    if (mVenueSpecials.Length > 0)
                    {
                        ListViewItem aItem;
                        foreach (SdlChannelVenueSpecial iSpecial in mVenueSpecials)
                        {
                            // Specials with id 16 or 17 are listed without their date range. All
                            // others show "between <start> and <end>" with long dates.
                            if (iSpecial.SpecialID != 16 && iSpecial.SpecialID != 17)
                            {
                                aItem = new ListViewItem(iSpecial.Description + " between " + iSpecial.StartDate.ToString("dd MMMM yyyy") + " and " + iSpecial.EndDate.ToString("dd MMMM yyyy") + (string.IsNullOrEmpty(iSpecial.Voucher) ? "" : " - Voucher code: " + iSpecial.Voucher));
                            }
                            else
                            {
                                aItem = new ListViewItem(iSpecial.Description + (string.IsNullOrEmpty(iSpecial.Voucher) ? "" : " - Voucher code: " + iSpecial.Voucher));
                            }
                            // The Tag packs the special as
                            // id|description|start|end|Value1|Value2|Voucher, with short-date
                            // strings that depend on the current culture. A null voucher becomes
                            // an empty last field.
                            aItem.Tag = iSpecial.SpecialID.ToString() + "|" + iSpecial.Description + "|" + iSpecial.StartDate.ToShortDateString() + "|" + iSpecial.EndDate.ToShortDateString() + "|" + iSpecial.Value1 + "|" + iSpecial.Value2 + "|" + iSpecial.Voucher;
                            listViewActiveSpecials.Items.Add(aItem);
                        }
                    }
                }
            }
            catch
            {
                //no active specials
            }
            listViewAvailSpecials.EndUpdate();
            listViewActiveSpecials.EndUpdate();
        }
        /// <summary>
        /// Counts the products in mRoomsToBeUploaded whose type is the given one, and returns 0
        /// when the list is null. For example, products of types 2, 2 and 5 give 2 for type 2; a
        /// product listed twice is counted twice.
        /// </summary>
        private int getTypesSelected(int prodTypeID)
        {
            int count = 0;
            if (mRoomsToBeUploaded != null)
            {
                foreach (int productID in mRoomsToBeUploaded)
                {
                    if (prodTypeID == JalvaVel.SdlCache.GetProductTypeID(productID))
                    {
                        count += 1;
                    }
                }
            }
            return count;
        }
        /// <summary>
        /// Returns room id -1 and all flags true when no web room has the product. Otherwise it
        /// takes the first match's id and flags.
        /// </summary>
        private void getWebRoom(int pProdID, out int pRoomID, out bool pShowCRS, out bool pShowWebsite, out bool pShowIntegrator)
        {
            pRoomID = -1;
            pShowCRS = true;
            pShowWebsite = true;
            pShowIntegrator = true;
            if ((mWebRooms == null) || (mWebRooms.Length == 0))
            {
                loadRoomsFromWeb();
            }
            if (mWebRooms != null)
            {
                foreach (SdlRoom i in mWebRooms)
                {
                    if (i.ProductID == pProdID)
                    {
                        pRoomID = i.RoomID;
                        pShowCRS = i.ShowCRS;
                        pShowWebsite = i.ShowWebsite;
                        pShowIntegrator = i.ShowIntegrator;
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Replaces the list on every call with one entry per channel in mChannels. A channel's
        /// ProductIDs is null when its download fails, and the list stays empty when mChannels is
        /// null.
        /// </summary>
        private void populateRoomsChannelsList()
        {
            mRoomsInChannelsList = new List<RoomProductsInChannel>();
            if (mChannels != null)
            {
                RoomProductsInChannel lrpic;
                foreach (VenueChannelInfo iChannel in mChannels)
                {
                    lrpic = new RoomProductsInChannel();
                    lrpic.ChannelID = iChannel.mChannel.ChannelID;
                    lrpic.ChannelName = iChannel.mChannel.Name;
                    lrpic.ProductIDs = getWebRoomProductIdsInChannel(iChannel.mChannel.ChannelID);
                    mRoomsInChannelsList.Add(lrpic);
                }
            }
        }
        /// <summary>
        /// Returns null when the service call returns false or any step throws. Otherwise it
        /// returns the deserialized list of product ids.
        /// </summary>
        private List<int> getWebRoomProductIdsInChannel(int pChannelID)
        {
            List<int> lInChannel = null;
            try
            {
                byte[] iBa = null;
                if (JalvaVel.SdlDB.PMS2WEB.GetWebRoomProductIdsLinkedToChannel(SdlCache.ActiveVenueID, pChannelID, out iBa))
                {
                    memStream = new MemoryStream(iBa);
                    binFormatter = new BinaryFormatter();
                    binFormatter.Binder = new LanteLio.ServiceBufferBinder();
                    lInChannel = (List<int>)binFormatter.Deserialize(memStream);
                    memStream.Close();
                }
            }
            catch
            {
                //no web rooms
                return lInChannel;
            }
            return lInChannel;
        }
        /// <summary>
        /// Searches only what is already in mWebRoomTypes, without downloading. The defaults are -1
        /// and true flags, as in getWebRoom.
        /// </summary>
        private void getWebRoomType(int pProdTypeID, out int pRoomTypeID, out bool pShowCRS, out bool pShowWebsite, out bool pShowIntegrator)
        {
            pRoomTypeID = -1;
            pShowCRS = true;
            pShowWebsite = true;
            pShowIntegrator = true;
            if (mWebRoomTypes != null)
            {
                foreach (WebRoomType i in mWebRoomTypes)
                {
                    if (i.ProductTypeID == pProdTypeID)
                    {
                        pRoomTypeID = i.RoomTypeID;
                        pShowCRS = i.ShowCRS;
                        pShowWebsite = i.ShowWebsite;
                        pShowIntegrator = i.ShowIntegrator;
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// All four maximums stay 0 when the type is not on the web or mWebRoomTypes is null.
        /// </summary>
        private void getWebRoomMaxPax(int pProdTypeID, out int  pMaxPaxAdults, out int pMaxPaxChild1, out int pMaxPaxChild2, out int pMaxPaxChild3)
        {
            pMaxPaxAdults = 0;
            pMaxPaxChild1 = 0;
            pMaxPaxChild2 = 0;
            pMaxPaxChild3 = 0;
            if (mWebRoomTypes != null)
            {
                foreach (WebRoomType i in mWebRoomTypes)
                {
                    if (i.ProductTypeID == pProdTypeID)
                    {
                        pMaxPaxAdults = i.MaxPaxAdults;
                        pMaxPaxChild1 = i.MaxPaxChild1;
                        pMaxPaxChild2 = i.MaxPaxChild2;
                        pMaxPaxChild3 = i.MaxPaxChild3;
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// mWebRooms is cleared before the call, so a false return or an exception always leaves it
        /// null.
        /// </summary>
        private void loadRoomsFromWeb()
        {
            try
            {
                mWebRooms = null;
                byte[] iBa = null;                           
                if (JalvaVel.SdlDB.PMS2WEB.DownloadRooms(JalvaVel.SdlCache.ActiveVenueID, ref iBa))
                {
                    memStream = new MemoryStream(iBa);
                    binFormatter = new BinaryFormatter();
                    binFormatter.Binder = new LanteLio.ServiceBufferBinder();
                    mWebRooms = (SdlRoom[])binFormatter.Deserialize(memStream);
                    memStream.Close();
                }
            }
            catch
            {
                mWebRooms = null;
            }
        }
        /// <summary>
        /// A null list or an exception leaves mWebRoomTypes null, which makes the next
        /// loadRoomTypes call try the download again.
        /// </summary>
        private void loadRoomTypesFromWeb()
        {
            try
            {
                // for the channel selected in the rooms view, as the upload sends them: the CRS keeps the max pax per channel
                List<WebRoomType> iList = JalvaVel.SdlDB.DBServer.GetWebRoomTypes(JalvaVel.SdlCache.ActiveVenueID, getSelectedRoomsChannelID());
                if (iList != null)
                {
                    mWebRoomTypes = iList.ToArray();
                }
                else
                {
                    mWebRoomTypes = null;
                }
            }
            catch
            {
                mWebRoomTypes = null;
            }
        }
    /// <summary>
    /// Cleared first like the room download. A null mWebProducts makes getProductInfo return its
    /// defaults for every product.
    /// </summary>
    private void loadProductsFromWeb()
        {
            try
            {
                mWebProducts = null;
                byte[] iBa = null;                           
                if (JalvaVel.SdlDB.PMS2WEB.DownloadVenueProducts(JalvaVel.SdlCache.ActiveVenueID, out iBa))
                {
                    memStream = new MemoryStream(iBa);
                    binFormatter = new BinaryFormatter();
                    binFormatter.Binder = new LanteLio.ServiceBufferBinder();
                    mWebProducts = (SdlProduct[])binFormatter.Deserialize(memStream);
                    memStream.Close();                 
                }
            }
            catch
            {
                mWebProducts = null;
            }
        }
        /// <summary>
        /// A null result here leaves the active specials list empty in loadSpecials.
        /// </summary>
        private void loadSpecialsFromWeb()
        {
            try
            {
                mVenueSpecials = null;
                byte[] iBa = null;                           
                if (JalvaVel.SdlDB.PMS2WEB.DownloadVenueSpecials(JalvaVel.SdlCache.ActiveVenueID, out iBa))
                {
                    memStream = new MemoryStream(iBa);
                    binFormatter = new BinaryFormatter();
                    binFormatter.Binder = new LanteLio.ServiceBufferBinder();
                    mVenueSpecials = (SdlChannelVenueSpecial[])binFormatter.Deserialize(memStream);
                    memStream.Close();          
                }              
            }
            catch
            {
                mVenueSpecials =null;
            }
        }
        /// <summary>
        /// Matches the web product's Code against the value passed in, which loadProducts fills
        /// with the local product name. Only the first match is used.
        /// </summary>
        private void getProductInfo(string pCode, out string pDesc, out decimal pUnitPrice, out int pMaxQty)
        {
            pDesc = "";
            pUnitPrice = 0m;
            // The quantity defaults to 1 while the price defaults to 0, so an unmatched product
            // shows one allowed unit at 0.00.
            pMaxQty = 1;
            if (mWebProducts != null)
            {
                foreach (SdlProduct product in mWebProducts)
                {
                    if (product.Code == pCode)
                    {
                        pDesc = product.Description;
                        pUnitPrice = product.Price;
                        pMaxQty = product.MaxQuantity;
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Reads mWebSpecials as set by loadSpecials, and returns an empty string when that is not
        /// loaded or the id is absent.
        /// </summary>
        private string getWebSpecialDescription(int pSpecialID)
        {
            if (mWebSpecials != null)
            {
                foreach (SdlSpecial special in mWebSpecials)
                {
                    if (special.SpecialID == pSpecialID)
                    {
                        return special.Description;
                    }
                }
            }
            return "";
        }
        /// <summary>
        /// Clears both channel grids and then refills them from a fresh download. mChannels is
        /// replaced only when the download and deserialization succeed, so on failure it keeps its
        /// previous value while the grids stay empty.
        /// </summary>
        private void loadChannels()
        {
            dataGridViewSetupChannels.Rows.Clear();
            dataGridViewOwnWebsiteChannel.Rows.Clear();

            try
            {
                byte[] iBa = null;
                if (JalvaVel.SdlDB.PMS2WEB.DownloadVenueChannels(JalvaVel.SdlCache.ActiveVenueID, out iBa))
                {
                    memStream = new MemoryStream(iBa);
                    binFormatter = new BinaryFormatter();
                    binFormatter.Binder = new LanteLio.ServiceBufferBinder();
                    mChannels = (VenueChannelInfo[])binFormatter.Deserialize(memStream);
                    memStream.Close();
                    if (mChannels != null)
                    {
                        foreach (VenueChannelInfo info in mChannels)
                        {
                            // Own-website channels go to their own grid through
                            // doOwnChannelDatagrid and are skipped for the setup grid.
                            if (info.mChannel.OwnWebsiteChannel) { doOwnChannelDatagrid(info); continue; }
                            // A rate id of 0 or less falls back to the venue's default reservation
                            // rate. For example, RateNameID 0 with a default of 4 gives 4.
                            int rate = (info.mVenueChannel.RateNameID <= 0) ? mActiveVenue.DefaultReservationRateNameID : info.mVenueChannel.RateNameID;
                            // The commission is shown with one decimal, so 12.5 shows "12.5" and
                            // 10 shows "10.0". The "Update" and "Select" values are the text of
                            // button cells.
                            dataGridViewSetupChannels.Rows.Add(info.mChannel.IntegratorID, info.mChannel.ChannelID, info.mChannel.Name, rate, info.mChannel.CommissionDeducted, info.mVenueChannel.CommissionPerc.ToString("0.0"), info.mVenueChannel.CurrencySymbol, "Update", "Select", info.mVenueChannel.AcceptedContract);
                        }
                    }
                }
            }
            catch
            {
                //no channels
            }
        }
     
    }
}
