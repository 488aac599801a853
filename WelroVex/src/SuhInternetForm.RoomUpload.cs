/*
 * Pushes venue room data from this form's grids to the web reservation side, and handles the
 * related specials and image editing. The room upload runs in fixed passes, and each pass stops at
 * its first failure through a shared success flag. First, rooms from the selection grid are
 * uploaded or deleted. Next, rooms are linked to or removed from each channel, and room types from
 * the setup grid are uploaded or deleted together with their four images. Finally, guest gallery
 * images are uploaded. A separate handler resets web availability for each accommodation type and
 * resends reservations. buttonAddSpecial_Click stores each special as a pipe-joined string in a
 * list item's Tag, and buttonSpecials_Click splits that string by position, so both must keep the
 * same field order.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using JalvaVel;
using System.Data.SqlClient;
using System.IO;

namespace WelroVex
{
    using SdlImage = BelraBex.SdlImage;
    public partial class SuhInternetForm : FormTemplate
    {
        #region RESERVATIONS
        /// <summary>
        /// Runs the whole room upload. lOK carries success through the passes: once a step fails,
        /// the loops break and the later room passes are skipped. The gallery pass still runs with
        /// its own flag, and the two results are combined at the end. Failures inside the passes
        /// show their own message boxes. An exception anywhere goes to killSplash with a message
        /// that includes the wait dialog's PromptLabelText.
        /// </summary>
        private void buttonUploadRooms_Click(object sender, EventArgs e)
        {
            string lError;
            // This runs before any of the checks below can return, so grid edits are stored even
            // when the user cancels or there is no connection.
            storeRooms();   //make sure "active" items get saved !
            if (!SdlDB.IsConnectedToInternet())
            {
                MessageBox.Show(this, SdlResources.getValue("strConnectInt"), SdlResources.getValue("strResult"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // Nothing is sent until the user confirms; any answer but Yes ends the handler.
            if (MessageBox.Show(this, "This will update all Rooms information and may take a while to complete." + "\n\nContinue ?", "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }
            // Validation runs only after confirmation. When it fails, the handler returns before
            // the wait dialog is created or the form is disabled.
            if (!checkCompulsoryFields(false)) return;

            // Created outside the try block so the catch can read its PromptLabelText when
            // building the error message.
            var lWait = new FennolioWaitDiag("Uploading Venue Rooms", "Uploading Status");
            // Reused across passes: it holds a product ID in the two room passes and a product
            // type ID in the room type pass.
            int lProductID = -1;
            var lOK = true;
            try
            {
                // Disables the form for the whole upload; only the normal path further down calls
                // doEnable(true).
                doEnable(false);

                // Without CRS sync, the room, channel and room type passes are all skipped.
                // Execution still falls through to the gallery upload, and the run ends reported
                // as failed, with no success message.
                if (!SdlCache.Interfaces.CRSSync)
                {
                    MessageBox.Show(this, "Could not upload Venue Rooms, please try again !", "Result", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    lOK = false;
                }
                if (lOK)
                {
                    int lExistingRoomID = -1;
                    bool lNWS, lGLOC, lChildP;
                    // First pass: each row of the room selection grid with a positive ProductID is
                    // either uploaded, when its ID is in mRoomsToBeUploaded, or has its existing
                    // web room deleted. Rows whose ProductID cell is null are skipped.
                    for (int r = 0; r < dataGridViewSelectRooms.RowCount; r++)
                    {
                        if (dataGridViewSelectRooms.Rows[r].Cells["ProductID"].Value != null)
                        {
                            lProductID = Convert.ToInt32(dataGridViewSelectRooms.Rows[r].Cells["ProductID"].Value);
                            if (lProductID > 0)
                            {
                                if (mRoomsToBeUploaded.Contains(lProductID))
                                {
                                    // The product is looked up in the cache by ID. If no cached
                                    // product matches, nothing is uploaded for that row and no
                                    // message is shown.
                                    foreach (var lProd in SdlCache.Products)
                                    {
                                        if (lProductID == lProd.ProductID)
                                        {
                                            var lNewRoom = new LANREVO.SdlRoom();
                                            // getWebRoom supplies the web room ID for this
                                            // product, and that ID is placed in RoomID of the room
                                            // sent to the service.
                                            getWebRoom(lProd.ProductID, out lExistingRoomID, out lNWS, out lGLOC, out lChildP);
                                            lNewRoom.RoomID = lExistingRoomID;
                                            lNewRoom.DispSequence = lProd.DisplaySequence;
                                            lNewRoom.ProductID = lProd.ProductID;
                                            lNewRoom.ProductTypeID = lProd.ProductTypeID;
                                            lNewRoom.ProductName = lProd.Name;
                                            lNewRoom.Description = lProd.Description;
                                            lNewRoom.VenueID = SdlCache.ActiveVenueID;
                                            // The wait label shows the base prompt with the
                                            // product name in brackets on a second line.
                                            sb.Reset();
                                            sb.Append(lWait.PromptLabelText);
                                            sb.Append("\n(");
                                            sb.Append(lNewRoom.ProductName);
                                            sb.Append(")");
                                            lWait.changeLabel(sb.ToString());
                                            // On failure the service's error text is shown and lOK
                                            // is cleared; the check after the product loop then
                                            // ends the row loop, so no further rows are processed.
                                            if (!SdlDB.PMS2WEB.UploadRoomInfo(lNewRoom, out lError))
                                            {
                                                MessageBox.Show(this, lError, "Result", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                                lOK = false;
                                            }
                                            // The search stops at the first cached product with
                                            // this ID, whether or not its upload succeeded.
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    // A row not marked for upload is removed from the web only
                                    // when getWebRoom gives a room ID above zero. The delete's
                                    // result does not affect lOK.
                                    getWebRoom(lProductID, out lExistingRoomID, out lNWS, out lGLOC, out lChildP);
                                    if (lExistingRoomID > 0)
                                    {
                                        SdlDB.PMS2WEB.DeleteVenueRoom(lExistingRoomID, SdlCache.ActiveVenueID);
                                    }
                                }
                            }
                        }
                        if (!lOK)
                        {
                            break;
                        }
                    }
                    // Reloads the web room list between the upload pass and the channel pass,
                    // which looks up room IDs again through getWebRoom. It runs even when the
                    // first pass failed.
                    loadRoomsFromWeb();

                    if (lOK)
                    {
                        // Second pass: for each channel, every entry of mRoomsInChannelsList with
                        // that channel's ID is matched against every row of the selection grid.
                        // Products listed for the channel are linked to it; other products that
                        // have a web room are removed from it.
                        foreach (var lVci in mChannels)
                        {
                            var lChannelID = lVci.mChannel.ChannelID;

                            for (var c = 0; c < mRoomsInChannelsList.Count; c++)
                            {
                                if (mRoomsInChannelsList[c].ChannelID == lChannelID)
                                {
                                    for (int r = 0; r < dataGridViewSelectRooms.RowCount; r++)
                                    {
                                        // This pass does not skip null cells. Convert.ToInt32
                                        // turns a null value into 0, which is linked only if 0
                                        // appears in ProductIDs and is otherwise skipped by the
                                        // positive-ID test below.
                                        lProductID = Convert.ToInt32(dataGridViewSelectRooms.Rows[r].Cells["ProductID"].Value);
                                        var lFound = false;

                                        // Linear search of the entry's product IDs; lFound stops
                                        // it at the first match.
                                        for (int i = 0; i < mRoomsInChannelsList[c].ProductIDs.Count; i++)
                                        {
                                            if (lProductID == mRoomsInChannelsList[c].ProductIDs[i])
                                            {
                                                lFound = true;
                                            }

                                            if (lFound) break;
                                        }

                                        if (lFound)
                                        {
                                            // The link uses the room ID that getWebRoom returns
                                            // after the reload above.
                                            getWebRoom(lProductID, out lExistingRoomID, out lNWS, out lGLOC, out lChildP);
                                            // Here the label is reset to the plain prompt text,
                                            // with no room name.
                                            sb.Reset();
                                            sb.Append(lWait.PromptLabelText);
                                            lWait.changeLabel(sb.ToString());
                                            // A failed link shows the channel's name and clears
                                            // lOK. The three checks below then pass the failure
                                            // outward and end the row, entry and channel loops.
                                            if (!SdlDB.PMS2WEB.LinkRoomToChannel(SdlCache.ActiveVenueID, lChannelID, lExistingRoomID, lProductID))
                                            {
                                                MessageBox.Show(this,
                                                                "Could not upload rooms for " +
                                                                lVci.mChannel.Name + ", please try again !",
                                                                "Result", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                                lOK = false;
                                            }
                                        }
                                        else
                                        {
                                            // Removal applies only to positive product IDs with a
                                            // web room, and its result does not affect lOK.
                                            if (lProductID > 0)
                                            {
                                                getWebRoom(lProductID, out lExistingRoomID, out lNWS, out lGLOC,
                                                           out lChildP);
                                                if (lExistingRoomID > 0)
                                                {
                                                    SdlDB.PMS2WEB.RemoveWebRoomsFromChannel(SdlCache.ActiveVenueID,
                                                                                            lChannelID, lExistingRoomID,
                                                                                            false, false);
                                                }
                                            }
                                        }

                                        if (!lOK) break;
                                    }
                                }

                                if (!lOK) break;
                            }

                            if (!lOK) break;
                        }
                        // Third pass: room types from the setup grid. Only rows whose Rooms and
                        // ProductTypeID cells are both set take part.
                        if (lOK)
                        {
                            var lMaxPax = 0;
                            var lMaxPaxAdults = 0;
                            var lMaxPaxChild1 = 0;
                            var lMaxPaxChild2 = 0;
                            var lMaxPaxChild3 = 0;
                            string lProductTypeDescr = "";
                            var lAlwaysVisible = false;
                            // These locals are filled by the out parameters of getWebRoomType and
                            // getTypeInfo for each row before they are read.
                            var lDisplayTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 6, 0, 0);
                            var lPriority = false;
                            int lRoomTypeID = -1;
                            string lChildPolicy = "";
                            var lFacilities = new List<JalvaVel.LordaliaWCF.WebRoomType.RoomTypeFacility>();
                            string lVideoLink = "";

                            for (int r = 0; r < dataGridViewSetupRooms.RowCount; r++)
                            {
                                if (dataGridViewSetupRooms.Rows[r].Cells["Rooms"].Value != null
                                    && dataGridViewSetupRooms.Rows[r].Cells["ProductTypeID"].Value != null)
                                {
                                    // In this pass lProductID holds a product type ID.
                                    lProductID = Convert.ToInt32(dataGridViewSetupRooms.Rows[r].Cells["ProductTypeID"].Value);
                                    if (lProductID > 0)
                                    {
                                        var lFound = false;
                                        // The first cached product of this type decides the
                                        // outcome. A Rooms count above zero uploads the type; zero
                                        // or less deletes it from the web. In both cases the
                                        // search then stops. If no cached product has the type,
                                        // the type is deleted after the loop.
                                        foreach (var lType in SdlCache.Products)
                                        {
                                            if (lProductID == lType.ProductTypeID)
                                            {
                                                if (Convert.ToInt32(dataGridViewSetupRooms.Rows[r].Cells["Rooms"].Value) > 0)
                                                {
                                                    var lNewRoom = new JalvaVel.LordaliaWCF.WebRoomType();
                                                    // getWebRoomType supplies the web room type ID.
                                                    // getTypeInfo, called second, supplies the pax
                                                    // limits, description, display time, child policy,
                                                    // facilities and video link. Because it runs second,
                                                    // its AlwaysVisible value replaces the one from
                                                    // getWebRoomType.
                                                    getWebRoomType(lType.ProductTypeID, out lRoomTypeID, out lPriority, out lAlwaysVisible, out lChildP);
                                                    lNewRoom.RoomTypeID = lRoomTypeID;
                                                    // Room types are always sent with display sequence
                                                    // 0, whatever order the grid shows.
                                                    lNewRoom.DisplaySequence = 0;
                                                    lNewRoom.ProductTypeID = lType.ProductTypeID;
                                                    lNewRoom.ProductTypeName = SdlCache.GetProductTypeNameFromProductTypeID(lType.ProductTypeID);

                                                    getTypeInfo(lType.ProductTypeID, out lMaxPax, out lMaxPaxAdults, out lMaxPaxChild1, out lMaxPaxChild2, out lMaxPaxChild3, out lProductTypeDescr, out lDisplayTime, out lAlwaysVisible, out lChildPolicy, out lFacilities, out lVideoLink);

                                                    lNewRoom.MaxPax = lMaxPax;
                                                    lNewRoom.MaxPaxAdults = lMaxPaxAdults;
                                                    lNewRoom.MaxPaxChild1 = lMaxPaxChild1;
                                                    lNewRoom.MaxPaxChild2 = lMaxPaxChild2;
                                                    lNewRoom.MaxPaxChild3 = lMaxPaxChild3;
                                                    // Only the hours and minutes of the display time are
                                                    // sent, in 24-hour form; a time of 6:30 PM becomes
                                                    // "18:30".
                                                    lNewRoom.DisplayTime = lDisplayTime.ToString("HH:mm");
                                                    lNewRoom.AlwaysVisible = lAlwaysVisible;
                                                    lNewRoom.ProductTypeDescription = lProductTypeDescr;
                                                    lNewRoom.VenueID = SdlCache.ActiveVenueID;
                                                    lNewRoom.ChildPolicy = lChildPolicy;
                                                    lNewRoom.Facilities = lFacilities;
                                                    lNewRoom.VideoLink = lVideoLink;
                                                    sb.Reset();
                                                    sb.Append(lWait.PromptLabelText);
                                                    sb.Append("\n(");
                                                    sb.Append(lNewRoom.ProductTypeName);
                                                    sb.Append(")");
                                                    lWait.changeLabel(sb.ToString());
                                                    // Room types are sent through DBServer rather than
                                                    // PMS2WEB, together with the channel ID from
                                                    // getSelectedRoomsChannelID. A failure shows the
                                                    // returned error and clears lOK, which ends the row
                                                    // loop below.
                                                    if (!SdlDB.DBServer.UploadRoomTypeInfo(out lError, lNewRoom, getSelectedRoomsChannelID()))
                                                    {
                                                        MessageBox.Show(this, lError, "Result", MessageBoxButtons.OK,
                                                                        MessageBoxIcon.Warning);
                                                        lOK = false;
                                                    }
                                                }
                                                else
                                                {
                                                    // The delete's result does not affect lOK.
                                                    SdlDB.PMS2WEB.DeleteVenueRoomType(lType.ProductTypeID,
                                                                                      SdlCache.ActiveVenueID);
                                                }

                                                lFound = true;
                                                break;
                                            }

                                            if (!lOK)
                                            {
                                                break;
                                            }
                                        }
                                        if (!lFound)
                                        {
                                            // No cached product has this type, so the type is
                                            // deleted from the web for the active venue.
                                            SdlDB.PMS2WEB.DeleteVenueRoomType(lProductID, SdlCache.ActiveVenueID);
                                        }
                                    }
                                }

                                if (!lOK)
                                {
                                    break;
                                }
                            }
                            // Reloads web room types after the type pass, whether or not that pass
                            // succeeded, before any images are sent.
                            loadRoomTypesFromWeb();

                            if (lOK)
                            {
                                // Fourth pass: for each setup row whose positive type ID gets a
                                // positive result from getTypesSelected, the image cells Image1 to
                                // Image4 are handled in order. An empty cell deletes that image on
                                // the web; a filled cell is serialized and uploaded. The first
                                // failed upload clears lOK and ends the loop, so the remaining
                                // images and rows are not sent.
                                var lTypeID = -1;
                                string lName = "";
                                for (int r = 0; r < dataGridViewSetupRooms.RowCount; r++)
                                {
                                    if (dataGridViewSetupRooms.Rows[r].Cells["ProductTypeID"].Value != null)
                                    {
                                        lTypeID =
                                            Convert.ToInt32(dataGridViewSetupRooms.Rows[r].Cells["ProductTypeID"].Value);
                                        if (lTypeID > 0 && getTypesSelected(lTypeID) > 0)
                                        {
                                            lName = SdlCache.GetProductTypesName(lTypeID);

                                            // The label names the room type and which of its four
                                            // images is in progress.
                                            lWait.changeLabel("Uploading Room Type " + lName + " - Image 1");
                                            if (dataGridViewSetupRooms.Rows[r].Cells["Image1"].Value == null)
                                            {
                                                SdlDB.PMS2WEB.DeleteImageInfo("SdRoomTypes", "Image1",
                                                                              SdlCache.ActiveVenueID, lTypeID,
                                                                              "ProductTypeID");
                                            }
                                            else
                                            {
                                                // The cell value is serialized with BinaryFormatter
                                                // into the shared memStream. MemoryStream.ToArray
                                                // still returns the bytes after Close, which is why
                                                // the stream can be closed before the upload.
                                                memStream = new MemoryStream();
                                                binFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                                                binFormatter.Serialize(memStream, dataGridViewSetupRooms.Rows[r].Cells["Image1"].Value);
                                                memStream.Close();

                                                // The table name, column name and key column name
                                                // are passed with the venue and type ID, together
                                                // with the serialized bytes.
                                                if (
                                                    !SdlDB.PMS2WEB.UploadImageInfo(memStream.ToArray(), "SdRoomTypes", "Image1",
                                                                                   SdlCache.ActiveVenueID, lTypeID,
                                                                                   "ProductTypeID"))
                                                {
                                                    MessageBox.Show(this,
                                                                    "Could not upload room type, " + lName +
                                                                    " image 1, please try again !", "Result",
                                                                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                                    lOK = false;
                                                }
                                            }

                                            // Checked after each image, so a failure skips the
                                            // remaining images of this type as well as all later
                                            // rows.
                                            if (!lOK)
                                            {
                                                break;
                                            }

                                            // Image 2 follows the same delete-or-upload steps as
                                            // image 1, using column Image2.
                                            lWait.changeLabel("Uploading Room Type " + lName + " - Image 2");
                                            if (dataGridViewSetupRooms.Rows[r].Cells["Image2"].Value == null)
                                            {
                                                SdlDB.PMS2WEB.DeleteImageInfo("SdRoomTypes", "Image2",
                                                                              SdlCache.ActiveVenueID, lTypeID,
                                                                              "ProductTypeID");
                                            }
                                            else
                                            {
                                                memStream = new MemoryStream();
                                                binFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                                                binFormatter.Serialize(memStream, dataGridViewSetupRooms.Rows[r].Cells["Image2"].Value);
                                                memStream.Close();

                                                if (
                                                    !SdlDB.PMS2WEB.UploadImageInfo(memStream.ToArray(), "SdRoomTypes", "Image2",
                                                                                   SdlCache.ActiveVenueID, lTypeID,
                                                                                   "ProductTypeID"))
                                                {
                                                    MessageBox.Show(this,
                                                                    "Could not upload room type, " + lName +
                                                                    " image 2, please try again !", "Result",
                                                                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                                    lOK = false;
                                                }
                                            }

                                            if (!lOK)
                                            {
                                                break;
                                            }

                                            // Image 3 follows the same steps, using column Image3.
                                            lWait.changeLabel("Uploading Room Type " + lName + " - Image 3");
                                            if (dataGridViewSetupRooms.Rows[r].Cells["Image3"].Value == null)
                                            {
                                                SdlDB.PMS2WEB.DeleteImageInfo("SdRoomTypes", "Image3",
                                                                              SdlCache.ActiveVenueID, lTypeID,
                                                                              "ProductTypeID");
                                            }
                                            else
                                            {
                                                memStream = new MemoryStream();
                                                binFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                                                binFormatter.Serialize(memStream, dataGridViewSetupRooms.Rows[r].Cells["Image3"].Value);
                                                memStream.Close();

                                                if (
                                                    !SdlDB.PMS2WEB.UploadImageInfo(memStream.ToArray(), "SdRoomTypes", "Image3",
                                                                                   SdlCache.ActiveVenueID, lTypeID,
                                                                                   "ProductTypeID"))
                                                {
                                                    MessageBox.Show(this,
                                                                    "Could not upload room type, " + lName +
                                                                    " image 3, please try again !", "Result",
                                                                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                                    lOK = false;
                                                }
                                            }

                                            if (!lOK)
                                            {
                                                break;
                                            }

                                            // Image 4 follows the same steps, using column Image4.
                                            lWait.changeLabel("Uploading Room Type " + lName + " - Image 4");
                                            if (dataGridViewSetupRooms.Rows[r].Cells["Image4"].Value == null)
                                            {
                                                SdlDB.PMS2WEB.DeleteImageInfo("SdRoomTypes", "Image4",
                                                                              SdlCache.ActiveVenueID, lTypeID,
                                                                              "ProductTypeID");
                                            }
                                            else
                                            {
                                                memStream = new MemoryStream();
                                                binFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                                                binFormatter.Serialize(memStream, dataGridViewSetupRooms.Rows[r].Cells["Image4"].Value);
                                                memStream.Close();

                                                if (
                                                    !SdlDB.PMS2WEB.UploadImageInfo(memStream.ToArray(), "SdRoomTypes", "Image4",
                                                                                   SdlCache.ActiveVenueID, lTypeID,
                                                                                   "ProductTypeID"))
                                                {
                                                    MessageBox.Show(this,
                                                                    "Could not upload room type, " + lName +
                                                                    " image 4, please try again !", "Result",
                                                                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                                    lOK = false;
                                                }
                                            }

                                            if (!lOK)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Gallery pass. It runs even when the room passes failed or were skipped. The room
                // result is kept in lRoomsOK, and lOK restarts as true so this pass can stop at
                // its own first failure.
                lWait.changeLabel("Uploading Guest Photo Gallery");
                var lRoomsOK = lOK;
                lOK = true;
                int lGalleryImageExists;
                // Each gallery row holds up to four images, GalleryImageCol1 to GalleryImageCol4,
                // which are sent as parts 1 to 4. The row's Tag carries the gallery ID; a null Tag
                // is sent as -1.
                for (int i = 0; i < dataGridViewGallery.RowCount; i++)
                {
                    // Empty cells are skipped; unlike empty room type image cells, they are not
                    // deleted on the web.
                    if (dataGridViewGallery.Rows[i].Cells["GalleryImageCol1"].Value != null)
                    {
                        memStream = new MemoryStream();
                        binFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                        binFormatter.Serialize(memStream, dataGridViewGallery.Rows[i].Cells["GalleryImageCol1"].Value);
                        memStream.Close();

                        // The caption comes from the cell's Tag when that Tag is an SdlImage, with
                        // a null Caption sent as an empty string. Any other Tag sends an empty
                        // caption.
                        lGalleryImageExists =
                            SdlDB.PMS2WEB.UploadGalleryImage(memStream.ToArray(), SdlCache.ActiveVenueID,
                                                           dataGridViewGallery.Rows[i].Tag == null ? -1 : System.Convert.ToInt32(dataGridViewGallery.Rows[i].Tag),
                                                           1,
                                                           (dataGridViewGallery.Rows[i].Cells["GalleryImageCol1"].Tag as SdlImage) == null ? "" : ((SdlImage)dataGridViewGallery.Rows[i].Cells["GalleryImageCol1"].Tag).Caption ?? "");
                        // A negative return means failure and ends the row loop. Otherwise, when
                        // the row Tag is not yet a non-negative int, the returned value is stored
                        // there, so later parts of the row are sent with it. Example: a new row
                        // with a null Tag sends -1 for part 1, gets 57 back, and parts 2 to 4 then
                        // send 57.
                        if (lGalleryImageExists < 0)
                        {
                            MessageBox.Show(this,
                                            "Could not upload guest photo gallery image " +
                                            (i+1).ToString() +", part 1, please try again !", "Result",
                                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            lOK = false;
                            break;
                        }
                        else if (!(dataGridViewGallery.Rows[i].Tag is int) || (int)dataGridViewGallery.Rows[i].Tag < 0)
                        {
                            dataGridViewGallery.Rows[i].Tag = lGalleryImageExists;
                        }
                    }
                    if (!lOK) break;
                    // Part 2 repeats the steps of part 1 with column GalleryImageCol2 and part
                    // number 2.
                    if (dataGridViewGallery.Rows[i].Cells["GalleryImageCol2"].Value != null)
                    {
                        memStream = new MemoryStream();
                        binFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                        binFormatter.Serialize(memStream, dataGridViewGallery.Rows[i].Cells["GalleryImageCol2"].Value);
                        memStream.Close();

                        lGalleryImageExists =
                            SdlDB.PMS2WEB.UploadGalleryImage(memStream.ToArray(), SdlCache.ActiveVenueID,
                                                           dataGridViewGallery.Rows[i].Tag == null ? -1 : System.Convert.ToInt32(dataGridViewGallery.Rows[i].Tag),
                                                           2,
                                                           (dataGridViewGallery.Rows[i].Cells["GalleryImageCol2"].Tag as SdlImage) == null ? "" : ((SdlImage)dataGridViewGallery.Rows[i].Cells["GalleryImageCol2"].Tag).Caption ?? "");
                        if (lGalleryImageExists < 0)
                        {
                            MessageBox.Show(this,
                                            "Could not upload guest photo gallery image " +
                                            (i + 1).ToString() + ", part 2, please try again !", "Result",
                                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            lOK = false;
                            break;
                        }
                        else if (!(dataGridViewGallery.Rows[i].Tag is int) ||
                                 (int) dataGridViewGallery.Rows[i].Tag < 0)
                        {
                            dataGridViewGallery.Rows[i].Tag = lGalleryImageExists;
                        }
                    }
                    if (!lOK) break;
                    // Part 3 repeats the same steps with column GalleryImageCol3 and part number
                    // 3.
                    if (dataGridViewGallery.Rows[i].Cells["GalleryImageCol3"].Value != null)
                    {
                        memStream = new MemoryStream();
                        binFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                        binFormatter.Serialize(memStream, dataGridViewGallery.Rows[i].Cells["GalleryImageCol3"].Value);
                        memStream.Close();

                        lGalleryImageExists =
                            SdlDB.PMS2WEB.UploadGalleryImage(memStream.ToArray(), SdlCache.ActiveVenueID,
                                                           dataGridViewGallery.Rows[i].Tag == null ? -1 : System.Convert.ToInt32(dataGridViewGallery.Rows[i].Tag),
                                                           3,
                                                           (dataGridViewGallery.Rows[i].Cells["GalleryImageCol3"].Tag as SdlImage) == null ? "" : ((SdlImage)dataGridViewGallery.Rows[i].Cells["GalleryImageCol3"].Tag).Caption ?? "");
                        if (lGalleryImageExists < 0)
                        {
                            MessageBox.Show(this,
                                            "Could not upload guest photo gallery image " +
                                            (i + 1).ToString() + ", part 3, please try again !", "Result",
                                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            lOK = false;
                            break;
                        }
                        else if (!(dataGridViewGallery.Rows[i].Tag is int) ||
                                 (int)dataGridViewGallery.Rows[i].Tag < 0)
                        {
                            dataGridViewGallery.Rows[i].Tag = lGalleryImageExists;
                        }
                    }
                    if (!lOK) break;
                    // Part 4 repeats the same steps with column GalleryImageCol4 and part number
                    // 4.
                    if (dataGridViewGallery.Rows[i].Cells["GalleryImageCol4"].Value != null)
                    {
                        memStream = new MemoryStream();
                        binFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                        binFormatter.Serialize(memStream, dataGridViewGallery.Rows[i].Cells["GalleryImageCol4"].Value);
                        memStream.Close();

                        lGalleryImageExists =
                              SdlDB.PMS2WEB.UploadGalleryImage(memStream.ToArray(), SdlCache.ActiveVenueID,
                                                           dataGridViewGallery.Rows[i].Tag == null ? -1 : System.Convert.ToInt32(dataGridViewGallery.Rows[i].Tag),
                                                           4,
                                                           (dataGridViewGallery.Rows[i].Cells["GalleryImageCol4"].Tag as SdlImage) == null ? "" : ((SdlImage)dataGridViewGallery.Rows[i].Cells["GalleryImageCol4"].Tag).Caption ?? "");
                        if (lGalleryImageExists < 0)
                        {
                            MessageBox.Show(this,
                                            "Could not upload guest photo gallery image " +
                                            (i + 1).ToString() + ", part 4, please try again !", "Result",
                                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            lOK = false;
                            break;
                        }
                        else if (!(dataGridViewGallery.Rows[i].Tag is int) ||
                                 (int)dataGridViewGallery.Rows[i].Tag < 0)
                        {
                            dataGridViewGallery.Rows[i].Tag = lGalleryImageExists;
                        }
                    }
                    if (!lOK) break;
                }
                // The run counts as successful only when both the room passes and the gallery pass
                // succeeded. On failure, room types are reloaded from the web.
                lOK = lOK && lRoomsOK;
                if (!lOK) loadRoomTypesFromWeb();


                // The wait dialog is closed and the form re-enabled here on the normal path; the
                // catch below calls killSplash instead.
                lWait.kill();
                doEnable(true);

                if (lOK)
                {
                    // Activity is logged and success shown only on full success; failures have
                    // already shown their own messages.
                    SdlDB.DBServer.AddActivity("User successfully uploaded Venue Room details (Internet)", BelraBex.Enums.ActivityCategory.Edited, -1, SdlCache.ActiveUserID);
                    MessageBox.Show(this, "Details uploaded successfully !", "Result", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                killSplash(lWait, "Could not upload Rooms, Error in " + lWait.PromptLabelText +
                                  ", please try again !\n\nMessage : " + ex.Message);
            }
        }

        /// <summary>
        /// Opens an image viewer over the image columns named FieldName plus 1 to 4, then writes
        /// the viewer's images back into the same cells. A negative row index, or one at or beyond
        /// the grid's row count, does nothing.
        /// </summary>
        private void previewImages(DataGridView pDataGridView, int pRowIndex, String FieldName)
        {
            if (pRowIndex < 0)
            {
                return;
            }

            if (pDataGridView.Rows.Count > pRowIndex)
            {
                var lRows = 1;
                // For gallery columns (matched on GALLERYIMAGE in any case), every row counted in
                // dataGridViewGallery is shown, starting at row 0; for other columns only the
                // given row is shown. Example: a gallery of 3 rows gives 12 images, while a room
                // type row gives 4.
                if (FieldName.ToUpper().Contains("GALLERYIMAGE")) lRows = dataGridViewGallery.RowCount;
                var lFirstRow = lRows == 1 ? pRowIndex : 0;

                var lImages = new List<Bitmap>();

                for (int row = 0; row < lRows; row++)
                {
                    // Each cell value is cast to Bitmap, so every image cell must hold a Bitmap or
                    // null. The column name is FieldName followed by the digit, for example
                    // Image1.
                    lImages.Add((Bitmap)pDataGridView.Rows[lFirstRow + row].Cells[FieldName + 1.ToString()].Value);
                    lImages.Add((Bitmap)pDataGridView.Rows[lFirstRow + row].Cells[FieldName + 2.ToString()].Value);
                    lImages.Add((Bitmap)pDataGridView.Rows[lFirstRow + row].Cells[FieldName + 3.ToString()].Value);
                    lImages.Add((Bitmap)pDataGridView.Rows[lFirstRow + row].Cells[FieldName + 4.ToString()].Value);
                }
                // The viewer is modal, so write-back starts only after it closes.
                var lDiag = new FennolioImageViewer(lImages);
                lDiag.ShowDialog(this);

                // Write-back walks the viewer's Images in the order they were added. image counts
                // 1 to 4 within a row; on reaching 5 it resets to 1 and moves to the next row.
                // With 2 rows, n = 0 to 3 fill row 0 and n = 4 to 7 fill row 1. The loop stops
                // once the row index passes the last row shown.
                int image = 1;
                pRowIndex = lFirstRow;
                for (var n = 0; n < lImages.Count; n++)
                {
                    if (image == 5)
                    {
                        image = 1;
                        pRowIndex++;
                    }
                    if (pRowIndex == lFirstRow + lRows) break;
                    pDataGridView.Rows[pRowIndex].Cells[FieldName + image.ToString()].Value = lDiag.Images[n];
                    image++;
                }
            }

        }

        /// <summary>
        /// Both grids send clicks to addImage, which ignores clicks outside image columns.
        /// </summary>
        private void dataGridViewSetupRooms_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            addImage((DataGridView)sender, e.RowIndex, e.ColumnIndex);
        }
        private void dataGridViewExtraProducts_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            addImage((DataGridView)sender, e.RowIndex, e.ColumnIndex);
        }

        /// <summary>
        /// Opens PictureContextMenu for clicks on a cell whose column name contains IMAGE in any
        /// case. Header clicks (row or column index -1) and a null grid are ignored. The grid and
        /// the cell are stored in mDataGridView and mImageCell before the menu opens.
        /// </summary>
        private void addImage(DataGridView pDataGridView, int pRowIndex, int pColumnIndex)
        {
            if (pColumnIndex < 0 || pRowIndex < 0)
            {
                return;
            }
            if (pDataGridView == null)
            {
                return;
            }
            if (pDataGridView.Columns[pColumnIndex].Name.ToUpper().Contains("IMAGE"))
            {
                mDataGridView = pDataGridView;
                mImageCell = pDataGridView.Rows[pRowIndex].Cells[pColumnIndex];
                // Control.MousePosition is in screen coordinates, so it is converted to the grid's
                // client coordinates, the point relative to the grid at which the menu is shown.
                PictureContextMenu.Show(pDataGridView,
                                        pDataGridView.PointToClient(
                                            Control.MousePosition));
            }
        }
        #endregion

        #region AVAILABILITY
        /// <summary>
        /// Resets web availability for each accommodation product type, then deletes all web
        /// reservations for the venue and calls ResendSRSReservations. The internet connection and
        /// CRS sync are both checked before the user is asked to confirm.
        /// </summary>
        private void buttonAvailability_Click(object sender, EventArgs e)
        {
            if (!SdlDB.IsConnectedToInternet())
            {
                MessageBox.Show(this, SdlResources.getValue("strConnectInt"), SdlResources.getValue("strResult"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (!SdlCache.Interfaces.CRSSync)
            {
                MessageBox.Show(this, SdlResources.getValue("strRegVenue"), SdlResources.getValue("strResult"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (MessageBox.Show(this, "This will delete and reload all reservations on the internet." + "\n\nContinue ?", "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }

            // Both wait dialog texts come from the resource table by key.
            var lWait = new FennolioWaitDiag(SdlResources.getValue("strClearAvail"), SdlResources.getValue("strIntAvail"));
            try
            {
                doEnable(false);

                // For each accommodation type, lMaxRooms counts the cached products of that type
                // that are active, not hidden and accommodation, and restarts at 0 for each type.
                // A type with 5 such products, one of them hidden, gets 4. Types with no counted
                // product are not reset. When either cache list is null, no type is reset, but
                // reservations are still deleted and resent.
                int lMaxRooms = 0;
                if (
                    SdlCache.ProductTypes != null
                    && SdlCache.Products != null
                )

                {
                    foreach (var lPT in SdlCache.ProductTypes)
                    {
                        if (lPT.ProductTypeType == BelraBex.Enums.ProductTypeTypes.Accommodation)
                        {
                            lMaxRooms = 0;
                            foreach (var lProd in SdlCache.Products)
                            {
                                if (
                                    lProd.ProductTypeID == lPT.ProductTypeID
                                    && lProd.IsActive && !lProd.IsHidden && SdlCache.IsAccommodation(lProd.ProductID)
                                )
                                {
                                    lMaxRooms++;
                                }
                            }
                            if (lMaxRooms > 0)
                            {
                                // The type's two room codes are sent with the counted number of
                                // rooms.
                                SdlDB.PMS2WEB.ResetAvailability(SdlCache.ActiveVenueID, lPT.In1RoomCode, lPT.eResRoomCode, lMaxRooms);
                            }
                        }
                    }
                }

                lWait.changeLabel(SdlResources.getValue("strUpdateResWait"));
                // The label changes for the reservation step; deleting the venue's web
                // reservations comes before the resend.
                SdlDB.PMS2WEB.DeleteAllReservations(SdlCache.ActiveVenueID);
                SdlDB.DBServer.ResendSRSReservations();

                lWait.kill();
                doEnable(true);

                MessageBox.Show(this, SdlResources.getValue("strResUpdateSucc"), SdlResources.getValue("strResult"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                SdlDB.DBServer.AddActivity("User successfully uploaded reservations", BelraBex.Enums.ActivityCategory.Edited, -1, SdlCache.ActiveUserID);
            }
            catch
            {
                // Any exception closes the wait dialog, re-enables the form and shows a generic
                // message; the exception's details are not shown.
                lWait.kill();
                doEnable(true);

                MessageBox.Show(this, "Could not upload reservations, please try again !", "Result", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        #endregion

        #region SPECIALS
        /// <summary>
        /// Uploads the whole active specials list in one call. Each list item's Tag is turned back
        /// into a special, and the resulting array is serialized and sent with channel -1 for the
        /// active venue.
        /// </summary>
        private void buttonSpecials_Click(object sender, EventArgs e)
        {
            if (!SdlDB.IsConnectedToInternet())
            {
                MessageBox.Show(this, SdlResources.getValue("strConnectInt"), SdlResources.getValue("strResult"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (!SdlCache.Interfaces.CRSSync)
            {
                MessageBox.Show(this, SdlResources.getValue("strRegVenue"), SdlResources.getValue("strResult"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The wait dialog is created before the try so the catch can close it.
            var lWait = new FennolioWaitDiag("Uploading Specials", "Uploading Status");
            try
            {
                doEnable(false);

                var lOK = true;

                var lSpecials = new List<LANREVO.SdlChannelVenueSpecial>();
                LANREVO.SdlChannelVenueSpecial lSpec;
                foreach (ListViewItem lItem in listViewActiveSpecials.Items)
                {
                    // The fields are positional, in the order buttonAddSpecial_Click joins them:
                    // special ID, display text, start date, end date, value 1, value 2, voucher. A
                    // Tag with fewer than seven fields throws and ends in the catch below.
                    var lValues = lItem.Tag.ToString().Split('|');
                    lSpec = new LANREVO.SdlChannelVenueSpecial();
                    lSpec.VenueID = SdlCache.ActiveVenueID;
                    // New specials are sent with -1 for both the channel ID and the
                    // channel-venue-special ID.
                    lSpec.ChannelID = -1;
                    lSpec.ChannelVenueSpecialID = -1;
                    lSpec.SpecialID = Convert.ToInt32(lValues[0]);
                    lSpec.Description = lValues[1];
                    // Dates are parsed under the current culture, the same culture whose short
                    // date format ToShortDateString used when the Tag was built.
                    lSpec.StartDate = DateTime.Parse(lValues[2]);
                    lSpec.EndDate = DateTime.Parse(lValues[3]);
                    lSpec.Value1 = lValues[4];
                    lSpec.Value2 = lValues[5];
                    lSpec.Voucher = lValues[6];
                    lSpecials.Add(lSpec);
                }

                // The list is serialized as an array and sent even when it is empty.
                memStream = new MemoryStream();
                binFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                binFormatter.Serialize(memStream, lSpecials.ToArray());
                memStream.Close();
                // A false return only clears lOK; the result message is shown after the wait
                // dialog closes.
                if (SdlDB.PMS2WEB.UploadChannelVenueSpecials(-1, SdlCache.ActiveVenueID, memStream.ToArray()))
                {
                    //OK
                }
                else
                {
                    lOK = false;
                }

                lWait.kill();
                doEnable(true);

                if (lOK)
                {
                    MessageBox.Show(this, "Specials uploaded successfully", SdlResources.getValue("strResult"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    SdlDB.DBServer.AddActivity("User successfully uploaded specials", BelraBex.Enums.ActivityCategory.Edited, -1, SdlCache.ActiveUserID);
                }
                else
                {
                    MessageBox.Show(this, "Could not upload specials", SdlResources.getValue("strResult"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch
            {
                lWait.kill();
                doEnable(true);
                MessageBox.Show(this, "Could not upload specials, please try again !", "Result", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Validates the selected special and the entered values, then adds a display item to
        /// listViewActiveSpecials whose Tag stores the fields that buttonSpecials_Click later
        /// reads. The selected item's Tag must be an int special ID, since it is cast to int below.
        /// </summary>
        private void buttonAddSpecial_Click(object sender, EventArgs e)
        {
            // With no selection, or a selection whose Tag is null, the user is told to pick a
            // special and focus returns to the list.
            if (listViewAvailSpecials.SelectedItems.Count <= 0)
            {
                MessageBox.Show(this, "First select a special !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                listViewAvailSpecials.Focus();
                return;
            }
            if (listViewAvailSpecials.SelectedItems[0].Tag == null)
            {
                MessageBox.Show(this, "First select a special !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                listViewAvailSpecials.Focus();
                return;
            }
            // Value 1 is required for every special.
            if (string.IsNullOrEmpty(textBoxSpecialValue1.Text))
            {
                MessageBox.Show(this, "No Replacement Value 1 entered !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                textBoxSpecialValue1.Focus();
                textBoxSpecialValue1.SelectAll();
                return;
            }
            // Value 2 is required unless the special ID is 10, 11, 16 or 17, or the value 2 date
            // picker is visible and supplies it.
            if ((int)listViewAvailSpecials.SelectedItems[0].Tag != 10 &&
                (int)listViewAvailSpecials.SelectedItems[0].Tag != 11 &&
                (int)listViewAvailSpecials.SelectedItems[0].Tag != 16 &&
                (int)listViewAvailSpecials.SelectedItems[0].Tag != 17 &&
                (string.IsNullOrEmpty(textBoxSpecialValue2.Text)&&!dateTimePickerSpecialValue2.Visible)
                )
            {
                MessageBox.Show(this, "No Replacement Value 2 entered !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                textBoxSpecialValue2.Focus();
                textBoxSpecialValue2.SelectAll();
                return;
            }

            // checkSpecialReplacementTexts returns a message, and any non-empty message blocks the
            // add.
            var lMessage = checkSpecialReplacementTexts((int)listViewAvailSpecials.SelectedItems[0].Tag);
            if (!String.IsNullOrEmpty(lMessage))
            {
                MessageBox.Show(this, lMessage, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Focus goes to value 1's box when the message has a "1" after its first
                // character, otherwise to value 2's box when it has a "2" there; otherwise focus
                // stays put. A message containing "Value 1" therefore focuses value 1.
                if (lMessage.ToUpper().IndexOf("1") > 0)
                {
                    textBoxSpecialValue1.Focus();
                    textBoxSpecialValue1.SelectAll();
                    return;
                }
                else if (lMessage.ToUpper().IndexOf("2") > 0)
                {
                    textBoxSpecialValue2.Focus();
                    textBoxSpecialValue2.SelectAll();
                    return;
                }
                return;

            }

            string lText;
            ListViewItem lItem;
            // For IDs 16 and 17 the template uses named placeholders: {0} becomes value 1, and
            // {d1} and {d2} become the start and end dates as "dd MMMM yyyy". No "between" clause
            // is added.
            if ((int)listViewAvailSpecials.SelectedItems[0].Tag == 16 ||
                (int)listViewAvailSpecials.SelectedItems[0].Tag == 17)
            {
                //don't show voucher code here - as its included in the voucher code further down.
                lText = listViewAvailSpecials.SelectedItems[0].Text
                  .Replace("{0}", textBoxSpecialValue1.Text)
                  .Replace("{d1}", dateTimePickerSpecialStart.Value.ToString("dd MMMM yyyy"))
                  .Replace("{d2}", dateTimePickerSpecialEnd.Value.ToString("dd MMMM yyyy"));
                lItem = new ListViewItem(lText + (string.IsNullOrEmpty(textBoxSpecialVoucher.Text) ? "" : " - Voucher code: " + textBoxSpecialVoucher.Text));
            }
            else
            {
                // Other templates go through String.Format, with value 1 as {0} and value 2 as
                // {1}; when the date picker is visible, value 2 is its date as yyyy/MM/dd. The
                // shown text is lText, then " between ", the start date, " and ", the end date,
                // and the voucher suffix when a voucher is entered.
                var lValue2 = dateTimePickerSpecialValue2.Visible ? dateTimePickerSpecialValue2.Value.ToString("yyyy/MM/dd") : textBoxSpecialValue2.Text;
                lText = String.Format(listViewAvailSpecials.SelectedItems[0].Text, textBoxSpecialValue1.Text, lValue2);
                lItem = new ListViewItem(lText + " between " + dateTimePickerSpecialStart.Value.ToString("dd MMMM yyyy") + " and " + dateTimePickerSpecialEnd.Value.ToString("dd MMMM yyyy") + (string.IsNullOrEmpty(textBoxSpecialVoucher.Text) ? "" : " - Voucher code: " + textBoxSpecialVoucher.Text));
            }

            // The Tag joins seven fields with '|' in the order buttonSpecials_Click splits them.
            // The stored text is lText without the date range or voucher suffix. Dates use
            // ToShortDateString so they parse back under the same culture.
            lItem.Tag = listViewAvailSpecials.SelectedItems[0].Tag?.ToString()
                        + "|" + lText
                        + "|" + dateTimePickerSpecialStart.Value.ToShortDateString()
                        + "|" + dateTimePickerSpecialEnd.Value.ToShortDateString()
                        + "|" + textBoxSpecialValue1.Text
                        + "|" + (dateTimePickerSpecialValue2.Visible ? dateTimePickerSpecialValue2.Value.ToString("yyyy/MM/dd") : textBoxSpecialValue2.Text)
                        + "|" + textBoxSpecialVoucher.Text;
            // The item is only added to the active list; nothing is sent until
            // buttonSpecials_Click runs.
            listViewActiveSpecials.Items.Add(lItem);
        }
        #endregion
    }
}
