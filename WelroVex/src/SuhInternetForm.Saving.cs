/*
 * Collects the venue settings edited on this form and writes them through the DB server, and
 * validates the room-type and extra-product grids. doSave runs in a fixed order. It copies the
 * checked lists, prices, external sites, venue type and star grading onto mActiveVenue. It then
 * saves or unlinks the five venue images, deleting unlinked records only after all five slots are
 * handled. Next it saves each room-type row and each extra-product row with its four images, then
 * the venue itself, and then refreshes SdlCache. checkRoomFields and checkProductFields stop at
 * the first bad grid row, show a message and switch to that row's tab; doSave does no validation
 * of its own. The button handlers remove every room from the web in two dependent steps, or open a
 * map site.
 */
using System;
using System.Collections.Generic;
using JalvaVel;
using BelraBex;
using System.Windows.Forms;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    #region Main Form Design

    public partial class SuhInternetForm : FormTemplate
    {
        #region Actions

        /// <summary>
        /// The returned value comes only from SaveVenueInfo. By the time it runs, the image,
        /// room-type and product writes earlier in this method have already been made, and the
        /// activity log entry is written whatever the result.
        /// </summary>
        private bool doSave()
        {

            //save the rest

            //location

            mActiveVenue.Location = new List<string>();


            // Location gets a new list on every save, so an item unchecked since the last save
            // simply drops out. Items are added in the order CheckedItems yields them, and their
            // display text is what gets stored.
            for (int l = 0; l < this.checkedListBoxLocation.CheckedItems.Count; l++)
            {
                mActiveVenue.Location.Add(this.checkedListBoxLocation.CheckedItems[l].ToString());
            }

            //location

            //facilities provided
            mActiveVenue.FacilitiesProvided = new List<string>();


            // Same rebuild rule as Location: a fresh list of the display text of each item checked
            // now.
            for (int l = 0; l < this.checkedListBoxFacilitiesProvided.CheckedItems.Count; l++)
            {
                mActiveVenue.FacilitiesProvided.Add(this.checkedListBoxFacilitiesProvided.CheckedItems[l].ToString());
            }

            //facilities provided

            //pricing


            if (this.textBoxSinglesFrom.Text == "")
            {
                // An empty box is stored as zero rather than left at its previous value.
                mActiveVenue.SinglesFrom = 0.00m;
            }
            else
            {
                // Convert.ToDecimal parses with the current culture and throws FormatException on
                // text it can't read. A box holding only spaces isn't equal to "" and reaches this
                // call, which throws for it.
                mActiveVenue.SinglesFrom = Convert.ToDecimal(this.textBoxSinglesFrom.Text);
            }
            // Dorms price follows the same rule: an empty box becomes 0.00, anything else goes
            // through Convert.ToDecimal.
            if (this.textBoxDormsFrom.Text == "")
            {
                mActiveVenue.DormsFrom = 0.00m;
            }
            else
            {
                mActiveVenue.DormsFrom = Convert.ToDecimal(this.textBoxDormsFrom.Text);
            }
            // Sharing price follows the same empty-to-zero rule.
            if (this.textBoxSharingFrom.Text == "")
            {
                mActiveVenue.SharingFrom = 0.00m;
            }
            else
            {
                mActiveVenue.SharingFrom = Convert.ToDecimal(this.textBoxSharingFrom.Text);
            }

            //pricing

            //other

            mActiveVenue.ExtWebsites = new List<string>();

            
            // The meaning of each entry comes from its position. Index 0 is textBoxFacebook, 1
            // textBoxTwitter, 2 textBoxMySpace, 3 textBoxYouTube and 4 textBoxOther. All five are
            // added even when empty, so the list always has exactly five entries and empty strings
            // hold the places.
            mActiveVenue.ExtWebsites.Add(this.textBoxFacebook.Text);
            mActiveVenue.ExtWebsites.Add(this.textBoxTwitter.Text);
            mActiveVenue.ExtWebsites.Add(this.textBoxMySpace.Text);
            mActiveVenue.ExtWebsites.Add(this.textBoxYouTube.Text);
            mActiveVenue.ExtWebsites.Add(this.textBoxOther.Text);

            //other

            mActiveVenue.VenueType = this.comboBoxVenueType.SelectedItem.ToString();
            // The index is stored, not the item text, so the order of items in comboBoxStarGrading
            // decides the stored grading. With nothing selected, SelectedIndex is -1.
            mActiveVenue.StarGrading = this.comboBoxStarGrading.SelectedIndex;

            //imageid delete

            int logoImageIDDelete = -1;
            // -1 means nothing to delete for that slot. Only values above zero are acted on in the
            // deferred-delete block further down.
            int mainImageIDDelete = -1;
            int smallImageIDDelete = -1;
            int roomsImageIDDelete = -1;
            int facilitiesImageIDDelete = -1;

            // A held image overwrites the record loaded by the current LogoImageID. The venue then
            // takes whatever ImageID the record carries after the by-ref save, so the ID is read
            // back from the object rather than kept from before.
            if (mLogoImage != null)
            {
                SdlImage sdlImage = JalvaVel.SdlDB.DBServer.LoadImage(mActiveVenue.LogoImageID);
                sdlImage.Image = mLogoImage;
                SdlDB.DBServer.SaveImage(ref sdlImage);
                mActiveVenue.LogoImageID = sdlImage.ImageID;
            }
            else
            {
                // No image is held, but the venue still points at a record. The ID is remembered
                // for deletion and the link is set to -1. The record itself is deleted only after
                // all five slots have been processed.
                if (mActiveVenue.LogoImageID > 0)
                {
                    logoImageIDDelete = mActiveVenue.LogoImageID;
                    mActiveVenue.LogoImageID = -1;
                }
            }

            // Main image uses the same save-or-unlink rule as the logo.
            if (mMainImage != null)
            {
                SdlImage sdlImage = JalvaVel.SdlDB.DBServer.LoadImage(mActiveVenue.MainImageID);
                sdlImage.Image = mMainImage;
                SdlDB.DBServer.SaveImage(ref sdlImage);
                mActiveVenue.MainImageID = sdlImage.ImageID;
            }
            else
            {
                if (mActiveVenue.MainImageID > 0)
                {
                    mainImageIDDelete = mActiveVenue.MainImageID;
                    mActiveVenue.MainImageID = -1;
                }
            }

            // Small image uses the same save-or-unlink rule.
            if (mSmallImage != null)
            {
                SdlImage sdlImage = JalvaVel.SdlDB.DBServer.LoadImage(mActiveVenue.SmallImageID);
                sdlImage.Image = mSmallImage;
                SdlDB.DBServer.SaveImage(ref sdlImage);
                mActiveVenue.SmallImageID = sdlImage.ImageID;
            }
            else
            {
                if (mActiveVenue.SmallImageID > 0)
                {
                    smallImageIDDelete = mActiveVenue.SmallImageID;
                    mActiveVenue.SmallImageID = -1;
                }
            }

            // Rooms image uses the same save-or-unlink rule.
            if (mRoomsImage != null)
            {
                SdlImage sdlImage = JalvaVel.SdlDB.DBServer.LoadImage(mActiveVenue.RoomsImageID);
                sdlImage.Image = mRoomsImage;
                SdlDB.DBServer.SaveImage(ref sdlImage);
                mActiveVenue.RoomsImageID = sdlImage.ImageID;
            }
            else
            {
                if (mActiveVenue.RoomsImageID > 0)
                {
                    roomsImageIDDelete = mActiveVenue.RoomsImageID;
                    mActiveVenue.RoomsImageID = -1;
                }
            }

            // Facilities image uses the same save-or-unlink rule.
            if (mFacilitiesImage != null)
            {
                SdlImage sdlImage = JalvaVel.SdlDB.DBServer.LoadImage(mActiveVenue.FacilitiesImageID);
                sdlImage.Image = mFacilitiesImage;
                SdlDB.DBServer.SaveImage(ref sdlImage);
                mActiveVenue.FacilitiesImageID = sdlImage.ImageID;
            }
            else
            {
                if (mActiveVenue.FacilitiesImageID > 0)
                {
                    facilitiesImageIDDelete = mActiveVenue.FacilitiesImageID;
                    mActiveVenue.FacilitiesImageID = -1;
                }
            }

            // Deferred deletes run only after every slot on mActiveVenue has been relinked or
            // unlinked in memory. Each record is loaded by the remembered ID and then passed to
            // DeleteImage. The venue row itself is saved only near the end of the method.
            if (logoImageIDDelete > 0)
            {
                SdlImage sdlImage = JalvaVel.SdlDB.DBServer.LoadImage(logoImageIDDelete);
                JalvaVel.SdlDB.DBServer.DeleteImage(sdlImage);
            }

            if (mainImageIDDelete > 0)
            {
                SdlImage sdlImage = JalvaVel.SdlDB.DBServer.LoadImage(mainImageIDDelete);
                JalvaVel.SdlDB.DBServer.DeleteImage(sdlImage);
            }

            if (smallImageIDDelete > 0)
            {
                SdlImage sdlImage = JalvaVel.SdlDB.DBServer.LoadImage(smallImageIDDelete);
                JalvaVel.SdlDB.DBServer.DeleteImage(sdlImage);
            }

            if (roomsImageIDDelete > 0)
            {
                SdlImage sdlImage = JalvaVel.SdlDB.DBServer.LoadImage(roomsImageIDDelete);
                JalvaVel.SdlDB.DBServer.DeleteImage(sdlImage);
            }

            if (facilitiesImageIDDelete > 0)
            {
                SdlImage sdlImage = JalvaVel.SdlDB.DBServer.LoadImage(facilitiesImageIDDelete);
                JalvaVel.SdlDB.DBServer.DeleteImage(sdlImage);
            }

            //imageid delete

            //save the rest

            //save prodtype

            int prodTypeID = -1;
            // These receive getTypeInfo's out values for each row. MaxPax, description, display
            // time, always-visible flag, child policy and video link are copied onto the product
            // type below.
            int maxPax;
            int maxPaxAdults;
            int maxPaxChild1;
            int maxPaxChild2;
            int maxPaxChild3;
            string intDesc = "";
            // Default display time is today at 06:00 local time, the same default getTypeInfo
            // assigns before reading the grid.
            DateTime pTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 06, 0, 0);
            bool alwaysVisible = false;
            String childPolicy = "";
            List<WebRoomType.RoomTypeFacility> facilities = new List<WebRoomType.RoomTypeFacility>();
            String videoLink = "";

            // Each room-grid row is handled independently. A row is skipped when its ProductTypeID
            // cell is null or converts to zero or less.
            for (int i = 0; i < this.dataGridViewSetupRooms.RowCount; i++)
            {
                if (this.dataGridViewSetupRooms.Rows[i].Cells["ProductTypeID"].Value != null)
                {
                    prodTypeID = Convert.ToInt32(this.dataGridViewSetupRooms.Rows[i].Cells["ProductTypeID"].Value);

                    if (prodTypeID > 0)
                    {

                        // The type to update is taken from SdlCache by ID. The grid values and
                        // images are set on it before SaveProductType writes it.
                        SdhProductType mActiveType = JalvaVel.SdlCache.GetProductType(prodTypeID);

                        // getTypeInfo rescans the whole grid for the first row with this ID. If
                        // two rows share an ID, both iterations save the first row's field values,
                        // while the images below still come from row i.
                        getTypeInfo(prodTypeID, out maxPax, out maxPaxAdults, out maxPaxChild1, out maxPaxChild2, out maxPaxChild3, out intDesc, out pTime, out alwaysVisible, out childPolicy, out facilities, out videoLink);

                        mActiveType.MaxPax = maxPax;
                        mActiveType.InternetDescription = intDesc;

                        mActiveType.DisplayDateTime = pTime;
                        mActiveType.AlwaysVisible = alwaysVisible;

                        // ChildPolicy here is the policy of the matching web room type found
                        // through getRoomTypeFormInformation, not a grid cell. It stays empty when
                        // no web room type matches.
                        mActiveType.ChildPolicy = childPolicy;
                        mActiveType.VideoLink = videoLink;

                        // Image cell rule: an empty cell deletes the linked record at once when
                        // the ID is above zero, then stores -1. A filled cell is cast to Bitmap,
                        // throwing InvalidCastException for any other type, and saved over the
                        // loaded record even if unchanged. Unlike the venue images above, these
                        // deletes are not deferred.
                        if (this.dataGridViewSetupRooms.Rows[i].Cells["Image1"].Value == null)
                        {
                            if (mActiveType.Image1ID > 0)
                            {
                                SdlImage sdlImage = JalvaVel.SdlDB.DBServer.LoadImage(mActiveType.Image1ID);
                                JalvaVel.SdlDB.DBServer.DeleteImage(sdlImage);
                                mActiveType.Image1ID = -1;
                            }
                        }
                        else
                        {
                            SdlImage sdlImage = JalvaVel.SdlDB.DBServer.LoadImage(mActiveType.Image1ID);
                            sdlImage.Image = (System.Drawing.Bitmap)this.dataGridViewSetupRooms.Rows[i].Cells["Image1"].Value;
                            SdlDB.DBServer.SaveImage(ref sdlImage);
                            mActiveType.Image1ID = sdlImage.ImageID;
                        }

                        // Image2 follows the same delete-or-save rule.
                        if (this.dataGridViewSetupRooms.Rows[i].Cells["Image2"].Value == null)
                        {
                            if (mActiveType.Image2ID > 0)
                            {
                                SdlImage sdlImage = JalvaVel.SdlDB.DBServer.LoadImage(mActiveType.Image2ID);
                                JalvaVel.SdlDB.DBServer.DeleteImage(sdlImage);
                                mActiveType.Image2ID = -1;
                            }
                        }
                        else
                        {
                            SdlImage sdlImage = JalvaVel.SdlDB.DBServer.LoadImage(mActiveType.Image2ID);
                            sdlImage.Image = (System.Drawing.Bitmap)this.dataGridViewSetupRooms.Rows[i].Cells["Image2"].Value;
                            SdlDB.DBServer.SaveImage(ref sdlImage);
                            mActiveType.Image2ID = sdlImage.ImageID;
                        }

                        // Image3 follows the same delete-or-save rule.
                        if (this.dataGridViewSetupRooms.Rows[i].Cells["Image3"].Value == null)
                        {
                            if (mActiveType.Image3ID > 0)
                            {
                                SdlImage sdlImage = JalvaVel.SdlDB.DBServer.LoadImage(mActiveType.Image3ID);
                                JalvaVel.SdlDB.DBServer.DeleteImage(sdlImage);
                                mActiveType.Image3ID = -1;
                            }
                        }
                        else
                        {
                            SdlImage sdlImage = JalvaVel.SdlDB.DBServer.LoadImage(mActiveType.Image3ID);
                            sdlImage.Image = (System.Drawing.Bitmap)this.dataGridViewSetupRooms.Rows[i].Cells["Image3"].Value;
                            SdlDB.DBServer.SaveImage(ref sdlImage);
                            mActiveType.Image3ID = sdlImage.ImageID;
                        }

                        // Image4 follows the same delete-or-save rule.
                        if (this.dataGridViewSetupRooms.Rows[i].Cells["Image4"].Value == null)
                        {
                            if (mActiveType.Image4ID > 0)
                            {
                                SdlImage sdlImage = JalvaVel.SdlDB.DBServer.LoadImage(mActiveType.Image4ID);
                                JalvaVel.SdlDB.DBServer.DeleteImage(sdlImage);
                                mActiveType.Image4ID = -1;
                            }
                        }
                        else
                        {
                            SdlImage sdlImage = JalvaVel.SdlDB.DBServer.LoadImage(mActiveType.Image4ID);
                            sdlImage.Image = (System.Drawing.Bitmap)this.dataGridViewSetupRooms.Rows[i].Cells["Image4"].Value;
                            SdlDB.DBServer.SaveImage(ref sdlImage);
                            mActiveType.Image4ID = sdlImage.ImageID;
                        }

                        // The type goes back by ref, so mActiveType may refer to a different
                        // object after this call. It is not used again in this iteration.
                        JalvaVel.SdlDB.DBServer.SaveProductType(ref mActiveType);

                        // The whole product-type cache is reloaded after every saved row. The next
                        // row's GetProductType therefore reads from the freshly loaded list, at
                        // the cost of one full load per row.
                        SdlCache.ProductTypes = JalvaVel.SdlDB.DBServer.LoadAllProductTypes1();
                    }
                }
            }
            //save prodtype

            //save product

            int productID = -1;

            // Extra-product rows follow the room-type pattern, keyed on ExtraProductID with cells
            // ExtraImage1 to ExtraImage4. In this method only the four image links on the product
            // are changed before SaveProduct.
            for (int i = 0; i < this.dataGridViewExtraProducts.RowCount; i++)
            {
                if (this.dataGridViewExtraProducts.Rows[i].Cells["ExtraProductID"].Value != null)
                {
                    productID = Convert.ToInt32(this.dataGridViewExtraProducts.Rows[i].Cells["ExtraProductID"].Value);
                    if (productID > 0)
                    {

                        // The product comes from SdlCache, and the image IDs are set on that
                        // object.
                        SdhProduct mActiveProduct = SdlCache.GetProduct(productID);

                        // Same delete-or-save rule as the room-type image cells: an empty cell
                        // deletes the linked record at once, and a filled cell must hold a Bitmap.
                        if (this.dataGridViewExtraProducts.Rows[i].Cells["ExtraImage1"].Value == null)
                        {
                            if (mActiveProduct.Image1ID > 0)
                            {
                                SdlImage sdlImage = JalvaVel.SdlDB.DBServer.LoadImage(mActiveProduct.Image1ID);
                                JalvaVel.SdlDB.DBServer.DeleteImage(sdlImage);
                                mActiveProduct.Image1ID = -1;
                            }
                        }
                        else
                        {
                            SdlImage sdlImage = JalvaVel.SdlDB.DBServer.LoadImage(mActiveProduct.Image1ID);
                            sdlImage.Image = (System.Drawing.Bitmap)this.dataGridViewExtraProducts.Rows[i].Cells["ExtraImage1"].Value;
                            SdlDB.DBServer.SaveImage(ref sdlImage);
                            mActiveProduct.Image1ID = sdlImage.ImageID;
                        }

                        // ExtraImage2 follows the same delete-or-save rule.
                        if (this.dataGridViewExtraProducts.Rows[i].Cells["ExtraImage2"].Value == null)
                        {
                            if (mActiveProduct.Image2ID > 0)
                            {
                                SdlImage sdlImage = JalvaVel.SdlDB.DBServer.LoadImage(mActiveProduct.Image2ID);
                                JalvaVel.SdlDB.DBServer.DeleteImage(sdlImage);
                                mActiveProduct.Image2ID = -1;
                            }
                        }
                        else
                        {
                            SdlImage sdlImage = JalvaVel.SdlDB.DBServer.LoadImage(mActiveProduct.Image2ID);
                            sdlImage.Image = (System.Drawing.Bitmap)this.dataGridViewExtraProducts.Rows[i].Cells["ExtraImage2"].Value;
                            SdlDB.DBServer.SaveImage(ref sdlImage);
                            mActiveProduct.Image2ID = sdlImage.ImageID;
                        }

                        // ExtraImage3 follows the same delete-or-save rule.
                        if (this.dataGridViewExtraProducts.Rows[i].Cells["ExtraImage3"].Value == null)
                        {
                            if (mActiveProduct.Image3ID > 0)
                            {
                                SdlImage sdlImage = JalvaVel.SdlDB.DBServer.LoadImage(mActiveProduct.Image3ID);
                                JalvaVel.SdlDB.DBServer.DeleteImage(sdlImage);
                                mActiveProduct.Image3ID = -1;
                            }
                        }
                        else
                        {
                            SdlImage sdlImage = JalvaVel.SdlDB.DBServer.LoadImage(mActiveProduct.Image3ID);
                            sdlImage.Image = (System.Drawing.Bitmap)this.dataGridViewExtraProducts.Rows[i].Cells["ExtraImage3"].Value;
                            SdlDB.DBServer.SaveImage(ref sdlImage);
                            mActiveProduct.Image3ID = sdlImage.ImageID;
                        }

                        // ExtraImage4 follows the same delete-or-save rule.
                        if (this.dataGridViewExtraProducts.Rows[i].Cells["ExtraImage4"].Value == null)
                        {
                            if (mActiveProduct.Image4ID > 0)
                            {
                                SdlImage sdlImage = JalvaVel.SdlDB.DBServer.LoadImage(mActiveProduct.Image4ID);
                                JalvaVel.SdlDB.DBServer.DeleteImage(sdlImage);
                                mActiveProduct.Image4ID = -1;
                            }
                        }
                        else
                        {
                            SdlImage sdlImage = JalvaVel.SdlDB.DBServer.LoadImage(mActiveProduct.Image4ID);
                            sdlImage.Image = (System.Drawing.Bitmap)this.dataGridViewExtraProducts.Rows[i].Cells["ExtraImage4"].Value;
                            SdlDB.DBServer.SaveImage(ref sdlImage);
                            mActiveProduct.Image4ID = sdlImage.ImageID;
                        }

                        // Unlike room types, the product cache isn't reloaded per row. It is
                        // reloaded once after the venue save further down.
                        JalvaVel.SdlDB.DBServer.SaveProduct(ref mActiveProduct);

                    }
                }
            }

            //save product

            bool success = JalvaVel.SdlDB.DBServer.SaveVenueInfo(ref mActiveVenue);

            // The venue cache is reset only after SaveVenueInfo, so later reads go through
            // ResetVenue's handling rather than the object edited here.
            JalvaVel.SdlCache.ResetVenue();

            // The product cache is replaced after all product rows have been saved, so it reflects
            // the image IDs written above.
            SdlCache.Products = JalvaVel.SdlDB.DBServer.LoadAllProducts();

            String errorMessage;

            // Runs after the room-type saves and cache reload, so it works from the product types
            // as just saved.
            checkRoomPictures(out errorMessage);

            saveGalleryImages();


            // This entry is written on every call, including when SaveVenueInfo returned false.
            SdlDB.DBServer.AddActivity("User updated internet settings", BelraBex.Enums.ActivityCategory.Hardware, -1, SdlCache.ActiveUserID);

            return success;
        }

        /// <summary>
        /// Only rows with a positive ProductTypeID for which getTypesSelected returns more than
        /// zero are checked. Checks run in a fixed order: description, then MaxPax present, then
        /// MaxPax above zero, then MaxPaxAdults present, then above zero. The first failure names
        /// the row's RoomType, switches to the room setup tab and returns false. A MaxPax of "0"
        /// passes the empty check but fails the next one, while non-numeric text makes
        /// Convert.ToInt32 throw FormatException. Child counts, time and video link are not
        /// checked.
        /// </summary>
        private bool checkRoomFields()
        {
            int prodTypeID = -1;

            for (int i = 0; i < this.dataGridViewSetupRooms.RowCount; i++)
            {
                if (this.dataGridViewSetupRooms.Rows[i].Cells["ProductTypeID"].Value != null)
                {
                    prodTypeID = Convert.ToInt32(this.dataGridViewSetupRooms.Rows[i].Cells["ProductTypeID"].Value);
                    // Rows where getTypesSelected gives zero or less are not validated at all,
                    // even when their fields are empty.
                    if (prodTypeID > 0 && getTypesSelected(prodTypeID) > 0)
                    {
                        // Description is only checked for presence. A description of spaces
                        // passes, because IsNullOrEmpty doesn't trim.
                        if (IsNullOrEmpty(this.dataGridViewSetupRooms.Rows[i].Cells["Description"].Value))
                        {
                            MessageBox.Show(this, "Enter a description for room type " + this.dataGridViewSetupRooms.Rows[i].Cells["RoomType"].Value.ToString(), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            tabControlInternet.SelectedTab = this.tabPageRoomSetup;
                            return false;
                        }

                        if (IsNullOrEmpty(this.dataGridViewSetupRooms.Rows[i].Cells["MaxPax"].Value))
                        {
                            MessageBox.Show(this, "Enter max guests for room type " + this.dataGridViewSetupRooms.Rows[i].Cells["RoomType"].Value.ToString(), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            tabControlInternet.SelectedTab = this.tabPageRoomSetup;
                            return false;
                        }

                        // The presence check above guarantees a non-empty value before this
                        // conversion, so null never reaches it.
                        if (Convert.ToInt32(this.dataGridViewSetupRooms.Rows[i].Cells["MaxPax"].Value) <= 0)
                        {
                            MessageBox.Show(this, "Enter max guests for room type " + this.dataGridViewSetupRooms.Rows[i].Cells["RoomType"].Value.ToString(), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            tabControlInternet.SelectedTab = this.tabPageRoomSetup;
                            return false;
                        }

                        if (IsNullOrEmpty(this.dataGridViewSetupRooms.Rows[i].Cells["MaxPaxAdults"].Value))
                        {
                            MessageBox.Show(this, "Enter max adults for room type " + this.dataGridViewSetupRooms.Rows[i].Cells["RoomType"].Value.ToString(), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            tabControlInternet.SelectedTab = this.tabPageRoomSetup;
                            return false;
                        }

                        if (Convert.ToInt32(this.dataGridViewSetupRooms.Rows[i].Cells["MaxPaxAdults"].Value) <= 0)
                        {
                            MessageBox.Show(this, "Enter max adults for room type " + this.dataGridViewSetupRooms.Rows[i].Cells["RoomType"].Value.ToString(), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            tabControlInternet.SelectedTab = this.tabPageRoomSetup;
                            return false;
                        }

                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Treats null and any value whose ToString is "" as empty. DBNull.Value therefore counts
        /// as empty, while a string of spaces does not.
        /// </summary>
        private bool IsNullOrEmpty(Object pObject)
        {
            if (pObject == null)
                return true;
            return string.IsNullOrEmpty(pObject.ToString());
        }

        /// <summary>
        /// Every row with a positive ExtraProductID is checked, with no selection filter unlike
        /// room types. Checks run in order: description, unit price present and above zero, max
        /// quantity present and above zero. A price cell of "0.00" converts to 0m and fails with
        /// the same message as an empty one. The first failure switches to the extra products tab
        /// and returns false.
        /// </summary>
        private bool checkProductFields()
        {
            for (int i = 0; i < this.dataGridViewExtraProducts.RowCount; i++)
            {
                if (this.dataGridViewExtraProducts.Rows[i].Cells["ExtraProductID"].Value != null && Convert.ToInt32(this.dataGridViewExtraProducts.Rows[i].Cells["ExtraProductID"].Value) > 0)
                {

                    if (IsNullOrEmpty(this.dataGridViewExtraProducts.Rows[i].Cells["ExtraDescription"].Value))
                    {
                        MessageBox.Show(this, "Enter a description for extra " + this.dataGridViewExtraProducts.Rows[i].Cells["ExtraProduct"].Value.ToString(), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        tabControlInternet.SelectedTab = this.tabPageExtraProducts;
                        return false;
                    }
                    if (IsNullOrEmpty(this.dataGridViewExtraProducts.Rows[i].Cells["ExtraUnitPrice"].Value))
                    {
                        MessageBox.Show(this, "Enter unit price for extra " + this.dataGridViewExtraProducts.Rows[i].Cells["ExtraProduct"].Value.ToString(), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        tabControlInternet.SelectedTab = this.tabPageExtraProducts;
                        return false;
                    }
                    // Convert.ToDecimal follows the current culture, so the accepted decimal
                    // separator depends on the machine's settings.
                    if (Convert.ToDecimal(this.dataGridViewExtraProducts.Rows[i].Cells["ExtraUnitPrice"].Value) <= 0)
                    {
                        MessageBox.Show(this, "Enter unit price for extra " + this.dataGridViewExtraProducts.Rows[i].Cells["ExtraProduct"].Value.ToString(), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        tabControlInternet.SelectedTab = this.tabPageExtraProducts;
                        return false;
                    }

                    if (IsNullOrEmpty(this.dataGridViewExtraProducts.Rows[i].Cells["ExtraMaxQty"].Value))
                    {
                        MessageBox.Show(this, "Enter max qty for extra " + this.dataGridViewExtraProducts.Rows[i].Cells["ExtraProduct"].Value.ToString(), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        tabControlInternet.SelectedTab = this.tabPageExtraProducts;
                        return false;
                    }

                    if (Convert.ToInt32(this.dataGridViewExtraProducts.Rows[i].Cells["ExtraMaxQty"].Value) <= 0)
                    {
                        MessageBox.Show(this, "Enter max qty for extra " + this.dataGridViewExtraProducts.Rows[i].Cells["ExtraProduct"].Value.ToString(), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        tabControlInternet.SelectedTab = this.tabPageExtraProducts;
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Reads one room type's values from the first grid row whose ProductTypeID equals
        /// pProdTypeID. Every out parameter is set to a default before the scan, so when no row
        /// matches the caller gets zeros, empty strings, today at 06:00, false and an empty
        /// facility list. Within the matching row, a null cell leaves its default in place.
        /// </summary>
        private void getTypeInfo(int pProdTypeID, out int pMaxPax, out int pMaxPaxAdults, out int pMaxPaxChild1, out int pMaxPaxChild2, out int pMaxPaxChild3, out string pIntDesc, out DateTime pTime, out bool pAlwaysVisible, out String pChildPolicy, out List<WebRoomType.RoomTypeFacility> pFacilities, out String pVideoLink)
        { 

            pMaxPax = 0;
            pMaxPaxAdults = 0;
            pMaxPaxChild1 = 0;
            pMaxPaxChild2 = 0;
            pMaxPaxChild3 = 0;
            pIntDesc = "";
            pTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 06, 0, 0);
            pAlwaysVisible = false;
            pChildPolicy = "";
            pFacilities = new List<WebRoomType.RoomTypeFacility>();
            pVideoLink = "";

            // Holds the ID of the row being examined, starting at -1 before the first row is read.
            int prodTypeID = -1;
            
            for (int i = 0; i < this.dataGridViewSetupRooms.RowCount; i++)
            {
                if (this.dataGridViewSetupRooms.Rows[i].Cells["ProductTypeID"].Value != null)
                {
                    prodTypeID = Convert.ToInt32(this.dataGridViewSetupRooms.Rows[i].Cells["ProductTypeID"].Value);
                    if (prodTypeID > 0)
                    {
                        if (pProdTypeID == prodTypeID)
                        {
                            if (this.dataGridViewSetupRooms.Rows[i].Cells["Description"].Value != null)
                            {
                                pIntDesc = this.dataGridViewSetupRooms.Rows[i].Cells["Description"].Value.ToString();
                            }

                            if (this.dataGridViewSetupRooms.Rows[i].Cells["MaxPax"].Value != null)
                            {
                                pMaxPax = Convert.ToInt32(this.dataGridViewSetupRooms.Rows[i].Cells["MaxPax"].Value);
                            }

                            if (this.dataGridViewSetupRooms.Rows[i].Cells["MaxPaxAdults"].Value != null)
                            {
                                pMaxPaxAdults = Convert.ToInt32(this.dataGridViewSetupRooms.Rows[i].Cells["MaxPaxAdults"].Value);
                            }

                            if (this.dataGridViewSetupRooms.Rows[i].Cells["MaxPaxChild1"].Value != null)
                            {
                                pMaxPaxChild1 = Convert.ToInt32(this.dataGridViewSetupRooms.Rows[i].Cells["MaxPaxChild1"].Value);
                            }

                            if (this.dataGridViewSetupRooms.Rows[i].Cells["MaxPaxChild2"].Value != null)
                            {
                                pMaxPaxChild2 = Convert.ToInt32(this.dataGridViewSetupRooms.Rows[i].Cells["MaxPaxChild2"].Value);
                            }

                            if (this.dataGridViewSetupRooms.Rows[i].Cells["MaxPaxChild3"].Value != null)
                            {
                                pMaxPaxChild3 = Convert.ToInt32(this.dataGridViewSetupRooms.Rows[i].Cells["MaxPaxChild3"].Value);
                            }

                            if (this.dataGridViewSetupRooms.Rows[i].Cells["TypeTime"].Value != null)
                            {
                                // Convert.ToDateTime accepts a DateTime value as it is and parses
                                // a string with the current culture; any other cell content
                                // throws.
                                pTime = Convert.ToDateTime(this.dataGridViewSetupRooms.Rows[i].Cells["TypeTime"].Value);
                            }

                            if (this.dataGridViewSetupRooms.Rows[i].Cells["AlwaysVisible"].Value != null)
                            {
                                // A direct unboxing cast, so the cell must hold a bool. Any other
                                // non-null value, such as a string, throws InvalidCastException.
                                pAlwaysVisible = (bool)this.dataGridViewSetupRooms.Rows[i].Cells["AlwaysVisible"].Value;
                            }

                            // Filled through the ref parameter with the web room type's child
                            // policy. It stays "" when no web room type matches.
                            String nonCmsFacilities = "";

                            // pFacilities is replaced by the matching web room type's Facilities,
                            // or by a new empty list when none matches.
                            pFacilities = getRoomTypeFormInformation(prodTypeID, ref nonCmsFacilities);

                            pChildPolicy = nonCmsFacilities;

                            if (this.dataGridViewSetupRooms.Rows[i].Cells["VideoLink"].Value != null)
                            {
                                pVideoLink = this.dataGridViewSetupRooms.Rows[i].Cells["VideoLink"].Value.ToString();
                            }

                            // Stops at the first matching row, so later rows with the same ID are
                            // never read.
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads mWebRoomTypes at most once per null field, then returns the Facilities of the
        /// first entry whose ProductTypeID matches and writes its ChildPolicy into childPolicy.
        /// With no match, or with no list after loading, it returns an empty list and leaves
        /// childPolicy untouched. If the matching entry's Facilities is null, null is returned.
        /// </summary>
        private List<WebRoomType.RoomTypeFacility> getRoomTypeFormInformation(int pProdTypeID, ref String childPolicy)
        {
            List<WebRoomType.RoomTypeFacility> rtFacilities = new List<WebRoomType.RoomTypeFacility>();

            if (mWebRoomTypes == null)
            {
                loadRoomTypesFromWeb();
            }

            // Checked again because loadRoomTypesFromWeb can leave the field null, and the foreach
            // would throw on a null list.
            if (mWebRoomTypes != null)
            {
                foreach (WebRoomType wrt in mWebRoomTypes)
                {
                    if (wrt.ProductTypeID == pProdTypeID)
                    {
                        childPolicy = wrt.ChildPolicy;
                        rtFacilities = wrt.Facilities;
                        break;
                    }
                }
            }

            return rtFacilities;
        }

        #endregion

        #region Button Actions


        /// <summary>
        /// Three guards run in order: internet connection, the CRSSync interface flag and a Yes/No
        /// confirmation. Any failed guard returns before the form is disabled. The activity is
        /// logged before removal is attempted, so it is recorded even when removal fails.
        /// </summary>
        private void buttonRemoveAllRooms_Click(object sender, EventArgs e)
        {
            if (!SdlDB.IsConnectedToInternet())
            {
                MessageBox.Show(this, SdlResources.getValue("strConnectInt"), SdlResources.getValue("strResult"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            if (!JalvaVel.SdlCache.Interfaces.CRSSync)
            {
                MessageBox.Show(this, SdlResources.getValue("strRegVenue"), SdlResources.getValue("strResult"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            // The resource text gets an extra warning and prompt appended. Only Yes continues;
            // closing or answering No returns.
            if (MessageBox.Show(this, SdlResources.getValue("strRemAllRooms") + "\nThis will remove all rooms from all channels! \n\n Continue?", "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }

            // The form stays disabled from here until the closing doEnable(true), covering both
            // server calls.
            doEnable(false);

            SdlDB.DBServer.AddActivity("User removed all rooms from internet", BelraBex.Enums.ActivityCategory.Hardware, -1, SdlCache.ActiveUserID);

            bool failure = false;

            // Channel removal is attempted only after DeleteVenueRooms succeeds. Either step
            // failing sets the same flag, so both failure paths show one shared message.
            if (SdlDB.PMS2WEB.DeleteVenueRooms(JalvaVel.SdlCache.ActiveVenueID))
            {
                if (SdlDB.PMS2WEB.RemoveWebRoomsFromChannel(JalvaVel.SdlCache.ActiveVenueID, -1, -1, true, false))
                {
                    // Rooms are reloaded only when both steps succeed, so after a failure the form
                    // still shows the previous room list.
                    loadRooms();
                    MessageBox.Show(this, SdlResources.getValue("strRoomRemSucc"), SdlResources.getValue("strResult"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    failure = true;
                }
            }
            else
            {
                failure = true;
            }

            if (failure)
            {
                MessageBox.Show(this, SdlResources.getValue("strNotRemRooms"), SdlResources.getValue("strResult"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }

            doEnable(true);
        }

        private void buttonGetGPS_Click(object sender, EventArgs e)
        { 
            // Process.Start with a URL opens it in the system's default handler. Nothing is read
            // back into the form from it.
            System.Diagnostics.Process.Start("http://maps.google.co.za/");
        }
        #endregion
    }
    #endregion
}
