/*
 * Partial of the internet setup form that covers a four-by-four image gallery, checks on
 * special-offer replacement values, several control event handlers, editing of a room type's web
 * details, accepting a channel contract, and a two-phase upload of extra products with their
 * images. Gallery images are loaded from the local database into grid cells, with each image's
 * SdlImage kept in the cell's Tag. Saving replaces the whole stored gallery with whatever bitmaps
 * the cells hold. The extra-product upload first clears the venue's products on the server and
 * then sends each grid row as a binary-serialized SdlProduct, writing the returned server id back
 * into the row. A second pass uses those ids to upload or delete up to four images per product.
 * The handlers share form fields such as mIgnoreEvents, mImageCell, mDataGridView, memStream and
 * binFormatter, and the upload reassigns the last two for every payload.
 */
#region Using Directives

using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.Serialization.Formatters.Binary;

using LANREVO;
using System.Collections.Generic;
using System.Globalization;
using BelraBex;

#endregion

namespace WelroVex
{
    using SdlImage = BelraBex.SdlImage;
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    public partial class SuhInternetForm : JalvaVel.FormTemplate
	{
        #region "Gallery"
        /// <summary>
        /// Builds the gallery as four image columns by four fixed rows of height 100, then fills it
        /// left to right and top to bottom from the images the database returns. Each filled cell
        /// holds the bitmap as its Value and the SdlImage as its Tag, and images after the
        /// sixteenth are not shown. Example: with 6 images, row 0 gets columns 0 to 3 and row 1
        /// gets columns 0 and 1.
        /// </summary>
        private void populateGallery()
        {
            this.dataGridViewGallery.Rows.Clear();
            // Turning off the new-row placeholder keeps RowCount at exactly the four rows added
            // below, which the fill loop's row limit depends on.
            this.dataGridViewGallery.AllowUserToAddRows = false;                
            
            DataGridViewImageColumn imageCol1 = new DataGridViewImageColumn();
            imageCol1.Name = "GalleryImageCol1";
            imageCol1.Image = null;
            // A null NullValue makes empty cells draw blank instead of the grid's default
            // missing-image picture, and it lets empty cells read back as null in
            // saveGalleryImages.
            imageCol1.DefaultCellStyle.NullValue = null;
            this.dataGridViewGallery.Columns.Add(imageCol1);

            DataGridViewImageColumn imageCol2 = new DataGridViewImageColumn();
            imageCol2.Name = "GalleryImageCol2";
            imageCol1.Image = null;
            imageCol2.DefaultCellStyle.NullValue = null;
            this.dataGridViewGallery.Columns.Add(imageCol2);

            DataGridViewImageColumn imageCol3 = new DataGridViewImageColumn();
            imageCol3.Name = "GalleryImageCol3";
            imageCol1.Image = null;
            imageCol3.DefaultCellStyle.NullValue = null;
            this.dataGridViewGallery.Columns.Add(imageCol3);

            DataGridViewImageColumn imageCol4 = new DataGridViewImageColumn();
            imageCol4.Name = "GalleryImageCol4";
            imageCol1.Image = null;
            imageCol4.DefaultCellStyle.NullValue = null;
            this.dataGridViewGallery.Columns.Add(imageCol4);

            // The four rows are added before loading, so the loop below can index any of the 16
            // cells directly.
            for (int i = 0; i < 4; i++)
            {
                dataGridViewGallery.Rows.Add();
                dataGridViewGallery.Rows[i].Height = 100;
                dataGridViewGallery.Rows[i].DefaultCellStyle.NullValue = null;
            }
            
            List<SdlImage> imageList = JalvaVel.SdlDB.DBServer.LoadGalleryImages();
            int row = 0;
            int col = 0;
            // A null list leaves all 16 cells empty without raising an error.
            if (imageList != null)
            {
                foreach (SdlImage img in imageList)
                {
                    // Wraps to the next row after the fourth column. The check runs before each
                    // write, so col is always 0 to 3 when a cell is set.
                    if (col == 4)
                    {
                        row++;
                        col = 0;
                    }
                    // Stops once the fourth row is full, so a fifth row is never indexed.
                    if (row >= dataGridViewGallery.RowCount)
                        break;
                    dataGridViewGallery.Rows[row].Cells[col].Value = img.Image;
                    dataGridViewGallery.Rows[row].Cells[col].Tag = img;
                    col++;
                }
            }
        }
        /// <summary>
        /// Replaces the stored gallery. It deletes every gallery image in the database first, then
        /// scans the grid row by row and saves one new SdlImage for each non-empty cell. Only the
        /// cell bitmap and the gallery flag are carried over; the SdlImage objects kept in the cell
        /// Tags are not used.
        /// </summary>
        private void saveGalleryImages()
        {
            JalvaVel.SdlDB.DBServer.DeleteGalleryImages();

            for (int row = 0; row < dataGridViewGallery.RowCount; row++)
            {
                for (int col = 0; col < dataGridViewGallery.ColumnCount; col++)
                {
                    if (dataGridViewGallery.Rows[row].Cells[col].Value != null)
                    {
                        SdlImage img = new SdlImage();
                        // The direct cast requires the cell value to be a Bitmap; any other value
                        // type makes it throw InvalidCastException.
                        img.Image = (Bitmap)dataGridViewGallery.Rows[row].Cells[col].Value;
                        img.IsGalleryImage = true;
                        JalvaVel.SdlDB.DBServer.SaveImage(ref img);
                    }
                }
            }
        }
        #endregion

        #region Miscellaneous Controls

        /// <summary>
        /// Checks the replacement value boxes for the selected special type. It returns an empty
        /// string when they pass, or a message naming the first box that fails. The first switch
        /// reduces the check to a code (1 or 2 for value 1 or 2 not numeric, 3 or 4 for value 1 or
        /// 2 not text), and the second switch turns that code into text. Ids not listed, such as 0,
        /// get no checks and an empty message. Example: id 1 with boxes "5" and "abc" gives code 2,
        /// "Replacement Value 2 is not a Number!".
        /// </summary>
        private string checkSpecialReplacementTexts(int pSpecialID)
        {
            string message = string.Empty;
            int value = 0;
            switch (pSpecialID)
            {
                case 1:
                case 12:
                    if(!isNumber(this.textBoxSpecialValue1.Text))
                        value = 1;

                    // The value == 0 guard makes a failure of box 1 take priority, so only one
                    // message is ever produced.
                    if (value == 0 && !isNumber(this.textBoxSpecialValue2.Text))
                        value = 2;

                    break;
                case 2:
                case 3:
                    if(!isNumber(this.textBoxSpecialValue1.Text))
                        value = 1;

                    if (value == 0 && !isNumber(this.textBoxSpecialValue2.Text))
                        value = 2;

                    break;

                case 4:
                    if(!isNumber(this.textBoxSpecialValue1.Text))
                        value = 1;

                    // For id 4 the test on box 2 is the opposite of the other ids: it must not
                    // parse as a number, and a numeric value gives code 4.
                    if (value == 0 && isNumber(this.textBoxSpecialValue2.Text))
                        value = 4;

                    break;

                case 5:
                case 17:
                    // Ids 5 and 17 check only box 1, and require it to be something that does not
                    // parse as a number.
                    if (isNumber(this.textBoxSpecialValue1.Text))
                        value = 3;

                    break;

                case 6:
                case 7:
                case 8:
                case 9:
                case 13:
                case 14:
                case 15:
                    if(!isNumber(this.textBoxSpecialValue1.Text))
                        value = 1;

                    if (value == 0 && !isNumber(this.textBoxSpecialValue2.Text))
                        value = 2;

                    break;

                case 10:
                case 11:
                // Ids 10, 11 and 16 check only box 1, so box 2 can hold anything.
                case 16:
                    if(!isNumber(this.textBoxSpecialValue1.Text))
                        value = 1;

                    break;
            }
            
            switch (value)
            {
                case 1:
                    message = "Replacement Value 1 is not a Number!";
                    break;
                case 2:
                    message = "Replacement Value 2 is not a Number!";
                    break;
                case 3:
                    message = "Replacement Value 1 is not Text!";
                    break;
                case 4:
                    message = "Replacement Value 2 is not Text!";
                    break;
            }

            return message;
        }
        /// <summary>
        /// Accepts only digits with at most one decimal point in invariant culture, because
        /// AllowDecimalPoint alone allows no sign, whitespace, thousands separators or exponent.
        /// Example: "12.5" and "3" pass, while "-3", " 3", "1,000" and "" fail.
        /// </summary>
        private bool isNumber(string pCandidate)
        {
            double result = 0;

            if (!string.IsNullOrEmpty(pCandidate) && double.TryParse(pCandidate, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out result))
                return true;
            else
                return false;            
        }
        
        /// <summary>
        /// Keeps the special's end date at least one day after its start. Example: picking a start
        /// of the 10th when the end is the 10th or earlier moves the end to the 11th. Only the date
        /// part is compared, and the handler does nothing while mIgnoreEvents is set.
        /// </summary>
        private void dateTimePickerSpecialStart_CloseUp(object sender, EventArgs e)
        {
            if (mIgnoreEvents)
                return;

            if (this.dateTimePickerSpecialStart.Value.Date >= this.dateTimePickerSpecialEnd.Value.Date)
                this.dateTimePickerSpecialEnd.Value = this.dateTimePickerSpecialStart.Value.Date.AddDays(1);
        }
        /// <summary>
        /// Mirror of the start handler: an end date on or before the start date moves the start to
        /// one day before the end. Example: an end of the 10th moves the start to the 9th.
        /// </summary>
        private void dateTimePickerSpecialEnd_CloseUp(object sender, EventArgs e)
        {
            if (mIgnoreEvents)
                return;

            if (this.dateTimePickerSpecialStart.Value.Date >= this.dateTimePickerSpecialEnd.Value.Date)
                this.dateTimePickerSpecialStart.Value = this.dateTimePickerSpecialEnd.Value.Date.AddDays(-1);
        }
        /// <summary>
        /// Removes only the first selected special from the active list, and only from the list
        /// view; nothing is stored here.
        /// </summary>
        private void buttonRemoveSpecial_Click(object sender, EventArgs e)
        {
            if (this.listViewActiveSpecials.SelectedItems.Count <= 0)
            {
                MessageBox.Show(this, "First select a special !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.listViewActiveSpecials.Focus();
                return;
            }
            this.listViewActiveSpecials.Items.Remove(listViewActiveSpecials.SelectedItems[0]);
        }
        /// <summary>
        /// Opens a preview for the row of the cell last recorded in mImageCell. The column-name
        /// prefix passed on is chosen by which grid mDataGridView is: room setup, extra products,
        /// or anything else, which is treated as the gallery. Both fields must be set, otherwise
        /// the click is ignored.
        /// </summary>
        private void PreviewMenuItem_Click(object sender, EventArgs e)
        {
            if (mImageCell == null)
                return;
            if (mDataGridView == null)
                return;
            
            if (mDataGridView.Name == dataGridViewSetupRooms.Name)
                previewImages(mDataGridView, mImageCell.RowIndex, "Image");
            else if (mDataGridView.Name == dataGridViewExtraProducts.Name)
                previewImages(mDataGridView, mImageCell.RowIndex, "ExtraImage");
            else
                previewImages(mDataGridView, mImageCell.RowIndex, "GalleryImageCol");
        }
        /// <summary>
        /// Runs for every tab except the first. It shows or hides setup-room columns 5 to 12 as a
        /// block, depending on whether the venue type combo reads "Activities". These are
        /// positional indexes, so reordering the grid's columns changes which ones are affected.
        /// </summary>
        private void tabControlInternet_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.tabControlInternet.SelectedIndex > 0)
            {
                if (this.comboBoxVenueType.SelectedItem.ToString() == "Activities")
                {
                    this.dataGridViewSetupRooms.Columns[5].Visible = false;
                    this.dataGridViewSetupRooms.Columns[6].Visible = false;
                    this.dataGridViewSetupRooms.Columns[7].Visible = false;
                    this.dataGridViewSetupRooms.Columns[8].Visible = false;
                    this.dataGridViewSetupRooms.Columns[9].Visible = false;
                    this.dataGridViewSetupRooms.Columns[10].Visible = false;
                    this.dataGridViewSetupRooms.Columns[11].Visible = false;
                    this.dataGridViewSetupRooms.Columns[12].Visible = false;
                }
                else
                {
                    this.dataGridViewSetupRooms.Columns[5].Visible = true;
                    this.dataGridViewSetupRooms.Columns[6].Visible = true;
                    this.dataGridViewSetupRooms.Columns[7].Visible = true;
                    this.dataGridViewSetupRooms.Columns[8].Visible = true;
                    this.dataGridViewSetupRooms.Columns[9].Visible = true;
                    this.dataGridViewSetupRooms.Columns[10].Visible = true;
                    this.dataGridViewSetupRooms.Columns[11].Visible = true;
                    this.dataGridViewSetupRooms.Columns[12].Visible = true;
                }

                // Leaving the first tab also closes the room selection panel if it is open.
                if (this.RoomSelectPanel.Visible)
                    this.RoomSelectPanel.Visible = false;
            }
        }
        /// <summary>
        /// Adapts the second value input to the chosen special's type, which is read from the
        /// item's Tag. Type 5 swaps the text box for a date picker. Types 16 and 17 keep the text
        /// box but disable it and relabel the dates "D1 :" and "D2 :". Every other type restores
        /// the enabled text box and the default labels. With nothing selected, the controls keep
        /// their current state.
        /// </summary>
        private void listViewAvailSpecials_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.listViewAvailSpecials.SelectedItems.Count > 0)
            {
                if (Convert.ToInt32(this.listViewAvailSpecials.SelectedItems[0].Tag) == 5)
                {
                    this.dateTimePickerSpecialValue2.Visible = true;
                    this.textBoxSpecialValue2.Visible = false;

                    this.textBoxSpecialValue2.Enabled = true;
                    this.labelSpecialDate1.Text = this.labelSpecialDate2.Text = "Available Specials :";
                }
                else if (Convert.ToInt32(this.listViewAvailSpecials.SelectedItems[0].Tag) == 16 ||
                         Convert.ToInt32(this.listViewAvailSpecials.SelectedItems[0].Tag) == 17)
                {
                    this.dateTimePickerSpecialValue2.Visible = false;
                    this.textBoxSpecialValue2.Visible = true;

                    this.textBoxSpecialValue2.Enabled = false;
                    this.labelSpecialDate1.Text = "D1 :";
                    this.labelSpecialDate2.Text = "D2 :";
                }
                else
                {
                    this.dateTimePickerSpecialValue2.Visible = false;
                    this.textBoxSpecialValue2.Visible = true;

                    this.textBoxSpecialValue2.Enabled = true;
                    this.labelSpecialDate1.Text = this.labelSpecialDate2.Text = "Available Specials :";
                }
            }
        }
        #endregion

        /// <summary>
        /// Fixed image category codes from 0 to 4.
        /// </summary>
        private enum imageType
        {
            logo = 0,
            main = 1,
            small = 2,
            rooms = 3,
            facilities = 4
        }
        
        /// <summary>
        /// Closes the form straight away when there is no internet connection, after telling the
        /// user, so none of the upload handlers run offline through this form.
        /// </summary>
        private void SuhInternetForm_Load(object sender, EventArgs e)
        {
            if (!JalvaVel.SdlDB.IsConnectedToInternet())
            {
                MessageBox.Show(this, SBase.SdlResources.getValue("strConnectInt"), SBase.SdlResources.getValue("strResult"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.Close();
                return;
            }
        }
        
        /// <summary>
        /// Every cell click in the gallery goes to addImage with the clicked row and column. Header
        /// clicks arrive with an index of -1 and are passed on unchanged.
        /// </summary>
        private void dataGridViewGallery_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            addImage((DataGridView)sender, e.RowIndex, e.ColumnIndex);
        }
        
		/// <summary>
		/// Opens the room setup dialog for the selected room type and copies its results back. The
		/// type's stored details are gathered with getTypeInfo into a WebRoomType for the dialog.
		/// On OK, the child policy and facilities are updated in the cached mWebRoomTypes entry
		/// with the same ProductTypeID, and the description is updated in the matching grid row.
		/// </summary>
		private void buttondataGridViewSetupRoomsChange_Click(object sender, EventArgs e)
		{
			if (this.dataGridViewSetupRooms.SelectedRows.Count < 1)
			{
				MessageBox.Show(this, "First Select a Room Type !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			
			// Convert.ToInt32 turns a null cell into 0, so a row without a product type id stops
			// at the next check.
			int lProductTypeID = Convert.ToInt32(this.dataGridViewSetupRooms.Rows[this.dataGridViewSetupRooms.SelectedRows[0].Index].Cells["ProductTypeID"].Value);
            if (lProductTypeID < 1)
                return;

            int lMaxPax = 0;
            int lMaxPaxAdult = 0;
            int lMaxPaxChild1 = 0;
            int lMaxPaxChild2 = 0;
            int lMaxPaxChild3 = 0;
            string lDescription = "";
            // These starting values are only placeholders, because getTypeInfo must assign every
            // out parameter before it returns.
            DateTime lDisplayTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 6, 0, 0);
            bool lAlwaysVisible = false;
            string lChildPolicy = "";
            string lVideoLink = "";
            List<WebRoomType.RoomTypeFacility> lFacilities = new List<WebRoomType.RoomTypeFacility>();

            WebRoomType lInputRoomType = new WebRoomType();
            lInputRoomType.ProductTypeID = lProductTypeID;
            lInputRoomType.ProductTypeName = JalvaVel.SdlCache.GetProductTypeNameFromProductTypeID(lInputRoomType.ProductTypeID);

            getTypeInfo(lInputRoomType.ProductTypeID, out lMaxPax, out lMaxPaxAdult, out lMaxPaxChild1, out lMaxPaxChild2, out lMaxPaxChild3, out lDescription, out lDisplayTime, out lAlwaysVisible, out lChildPolicy, out lFacilities, out lVideoLink);

            lInputRoomType.MaxPax = lMaxPax;
            lInputRoomType.MaxPaxAdults = lMaxPaxAdult;
            lInputRoomType.MaxPaxChild1 = lMaxPaxChild1;
            lInputRoomType.MaxPaxChild2 = lMaxPaxChild2;
            lInputRoomType.MaxPaxChild3 = lMaxPaxChild3;
            // The time is sent as 24-hour text; for example 6:00 PM becomes "18:00".
            lInputRoomType.DisplayTime = lDisplayTime.ToString("HH:mm");
            lInputRoomType.AlwaysVisible = lAlwaysVisible;
            lInputRoomType.ProductTypeDescription = lDescription;
            lInputRoomType.ChildPolicy = lChildPolicy;
            lInputRoomType.Facilities = lFacilities;
            lInputRoomType.VideoLink = lVideoLink;

			InternetRoomSetupForm frm = new InternetRoomSetupForm(lInputRoomType,-1);
			// Cancelling the dialog leaves both the cache and the grid unchanged.
			if (frm.ShowDialog(this) != DialogResult.OK)
				return;

            // Only the first matching cached entry is updated; if mWebRoomTypes is null, only the
            // grid description below changes.
            if (mWebRoomTypes != null)
            {
                foreach (WebRoomType r in mWebRoomTypes)
                {
                    if (lInputRoomType.ProductTypeID == r.ProductTypeID)
                    {
                        r.ChildPolicy = frm.ChildPolicy;
                        r.Facilities = frm.SelectedFacilities;
                        break;
                    }
                }
            }

			// Searches every row by ProductTypeID rather than reusing the selected row, and writes
			// the description into the first match only.
			for (int i = 0; i < this.dataGridViewSetupRooms.RowCount; i++)
			{
				lProductTypeID = Convert.ToInt32(this.dataGridViewSetupRooms.Rows[i].Cells["ProductTypeID"].Value);
				if (lProductTypeID == lInputRoomType.ProductTypeID)
				{
					this.dataGridViewSetupRooms.Rows[i].Cells["Description"].Value = frm.ProductTypeDescription;
					break;
				}
			}
		}
        
		/// <summary>
		/// Asks the user to confirm, then removes all web rooms of the active venue from the
		/// selected rooms channel. On success it reloads the room list so the grid shows the
		/// server's new state. The ?. operator makes the prompt show an empty channel name when no
		/// channel is selected, instead of throwing.
		/// </summary>
		private void buttonRemoveRoomsFromChannel_Click(object sender, EventArgs e)
		{
			if (MessageBox.Show(this, "This will remove all rooms from " + this.comboBoxRoomsChannel.SelectedItem?.ToString(), "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
				return;

            if (JalvaVel.SdlDB.PMS2WEB.RemoveWebRoomsFromChannel(JalvaVel.SdlCache.ActiveVenueID, getSelectedRoomsChannelID(), -1, false, true))
			{
				loadRooms();
				MessageBox.Show(this, SBase.SdlResources.getValue("strRoomRemSucc"), SBase.SdlResources.getValue("strResult"), MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			else
			{
				MessageBox.Show(this, SBase.SdlResources.getValue("strNotRemRooms"), SBase.SdlResources.getValue("strResult"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}
        private void CloseRoomsBtn_Click(object sender, EventArgs e)
        {
            this.RoomSelectPanel.Hide();
        }
        /// <summary>
        /// Uploads all extra products in two phases. Phase one deletes the venue's products on the
        /// server, then sends each grid row that has a positive ExtraProductID as a serialized
        /// SdlProduct and stores the returned server id in ExtraCRSProductID. Phase two runs only
        /// if phase one fully succeeded: for every row with a positive ExtraCRSProductID it uploads
        /// or deletes image slots 1 to 4. The first failure shows a message and stops all remaining
        /// work.
        /// </summary>
        private void buttonUploadExtraProducts_Click(object sender, EventArgs e)
		{
            if (!JalvaVel.SdlDB.IsConnectedToInternet())
            {
                MessageBox.Show(this, SBase.SdlResources.getValue("strConnectInt"), SBase.SdlResources.getValue("strResult"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (!checkCompulsoryFields(false))
				return;

			if (MessageBox.Show(this, "This will update all Extra Products information and may take a while to complete.\n\nContinue ?", "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
				return;
            // The wait dialog is created before the try block so the catch block can close it and
            // quote its last status text.
            JalvaVel.FennolioWaitDiag mySplash = new JalvaVel.FennolioWaitDiag("Uploading Extra Products", "Uploading Status");
            int lExtraProductID = -1;
            bool success = true;

            try
            {
                // Controls stay disabled while the upload runs and are enabled again after the
                // dialog is closed.
                doEnable(false);
                // Uploading requires the CRS sync interface to be enabled; without it nothing is
                // deleted or sent.
                if (!JalvaVel.SdlCache.Interfaces.CRSSync)
                {
                    MessageBox.Show(this, "Could not upload Extra Products, please try again !", "Result", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    success = false;
                }
                else
                {
                    // All products of the venue are removed on the server before any are sent
                    // again. If this call returns false, nothing is uploaded and the upload is
                    // reported as failed.
                    if (JalvaVel.SdlDB.PMS2WEB.DeleteVenueProducts(JalvaVel.SdlCache.ActiveVenueID))
                    {
                        for (int i = 0; i < this.dataGridViewExtraProducts.RowCount; i++)
                        {
                            // Rows with an empty or non-positive product id are skipped, so they
                            // are neither uploaded nor given a new CRS id.
                            if (this.dataGridViewExtraProducts.Rows[i].Cells["ExtraProductID"].Value != null)
                            {
                                lExtraProductID = Convert.ToInt32(this.dataGridViewExtraProducts.Rows[i].Cells["ExtraProductID"].Value);
                                if (lExtraProductID > 0)
                                {
                                    LANREVO.SdlProduct sdlProduct = new LANREVO.SdlProduct();
                                    sdlProduct.VenueID = JalvaVel.SdlCache.ActiveVenueID;
                                    sdlProduct.Code = JalvaVel.SdlCache.GetProductName(lExtraProductID);
                                    sdlProduct.Type = JalvaVel.SdlCache.GetProductTypeNameFromProductID(lExtraProductID);

                                    // Description, price and maximum quantity are set only from
                                    // non-empty cells; an empty cell leaves that SdlProduct field
                                    // at its default.
                                    if (this.dataGridViewExtraProducts.Rows[i].Cells["ExtraDescription"].Value != null)
                                        sdlProduct.Description = this.dataGridViewExtraProducts.Rows[i].Cells["ExtraDescription"].Value.ToString();

                                    if (this.dataGridViewExtraProducts.Rows[i].Cells["ExtraUnitPrice"].Value != null)
                                        sdlProduct.Price = Convert.ToDecimal(this.dataGridViewExtraProducts.Rows[i].Cells["ExtraUnitPrice"].Value);

                                    if (this.dataGridViewExtraProducts.Rows[i].Cells["ExtraMaxQty"].Value != null)
                                        sdlProduct.MaxQuantity = Convert.ToInt32(this.dataGridViewExtraProducts.Rows[i].Cells["ExtraMaxQty"].Value);                         

                                    // A new stream and formatter are created for each product and
                                    // kept in the shared form fields. The payload is the
                                    // BinaryFormatter bytes of the whole SdlProduct object.
                                    this.memStream = new MemoryStream();
                                    this.binFormatter = new BinaryFormatter();
                                    binFormatter.Serialize(memStream, sdlProduct);

                                    // MemoryStream.ToArray still returns the written bytes after
                                    // Close, so closing before the upload call does not lose the
                                    // payload.
                                    memStream.Close();
                                    // The status text also serves as the failure context, because
                                    // the messages below quote PromptLabelText.
                                    mySplash.changeLabel("Uploading Extra " + sdlProduct.Code);

                                    int newExtraProductID = -1;
                                    if (JalvaVel.SdlDB.PMS2WEB.UploadProductInfo(memStream.ToArray(), ref newExtraProductID))
                                    {
                                        // The id the server assigns is written into the row, and
                                        // phase two reads it back from there.
                                        this.dataGridViewExtraProducts.Rows[i].Cells["ExtraCRSProductID"].Value = newExtraProductID;
                                    }
                                    else
                                    {
                                        MessageBox.Show(this, "Could not upload extra products, Failed while " + mySplash.PromptLabelText + ", please try again !", "Result", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                        success = false;
                                        break;
                                    }
                                }
                            }
                            // The inner break only leaves the product branch; this check also ends
                            // the row loop, so no later rows are sent after a failure.
                            if (!success)
                                break;
                        }
                    }
                    else
                    {
                        MessageBox.Show(this, "Could not upload Extra Products, please try again !", "Result", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        success = false;
                    }

                    // Image upload is skipped entirely if deleting or sending any product failed.
                    if (success)
                    {
                        for (int i = 0; i < this.dataGridViewExtraProducts.RowCount; i++)
                        {
                            if (this.dataGridViewExtraProducts.Rows[i].Cells["ExtraCRSProductID"].Value != null)
                            {
                                int ecpid = Convert.ToInt32(this.dataGridViewExtraProducts.Rows[i].Cells["ExtraCRSProductID"].Value);
                                if (ecpid > 0)
                                {
                                    string extraproduct = this.dataGridViewExtraProducts.Rows[i].Cells["ExtraProduct"].Value.ToString();

                                    mySplash.changeLabel("Uploading Extra " + extraproduct + " - Image 1");
                                    // An empty image slot deletes that slot's image on the server,
                                    // so clearing a picture locally also removes it online. The
                                    // result of the delete is not checked.
                                    if (this.dataGridViewExtraProducts.Rows[i].Cells["ExtraImage1"].Value == null)
                                    {
                                        JalvaVel.SdlDB.PMS2WEB.DeleteImageInfo("SdProducts",
                                                                              "Image1", 
                                                                              JalvaVel.SdlCache.ActiveVenueID, 
                                                                              ecpid, 
                                                                              "ProductID");
                                    }
                                    else
                                    {
                                        this.memStream = new MemoryStream();
                                        this.binFormatter = new BinaryFormatter();
                                        // The cell's image object is binary-serialized as it is
                                        // and stored in the "Image1" column of the product record
                                        // for ecpid.
                                        binFormatter.Serialize(memStream, this.dataGridViewExtraProducts.Rows[i].Cells["ExtraImage1"].Value);

                                        this.memStream.Close();
                                        if (!JalvaVel.SdlDB.PMS2WEB.UploadImageInfo(memStream.ToArray(),
                                                                                   "SdProducts",
                                                                                   "Image1",
                                                                                   JalvaVel.SdlCache.ActiveVenueID,
                                                                                   ecpid,
                                                                                   "ProductID"))
                                        {
                                            MessageBox.Show(this, "Could not upload extra product, " + extraproduct + " image 1, please try again !", "Result", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                            success = false;
                                        }
                                    }
                                    // Any failed image upload ends this row's remaining slots and,
                                    // through the loop's break, all later rows.
                                    if (!success)
                                        break;

                                    // Slots 2 to 4 repeat the slot 1 steps with their own cell and
                                    // server column names.
                                    mySplash.changeLabel("Uploading Extra " + extraproduct + " - Image 2");
                                    if (this.dataGridViewExtraProducts.Rows[i].Cells["ExtraImage2"].Value == null)
                                    {
                                        JalvaVel.SdlDB.PMS2WEB.DeleteImageInfo("SdProducts",
                                                                              "Image2",
                                                                              JalvaVel.SdlCache.ActiveVenueID, 
                                                                              ecpid,
                                                                              "ProductID");
                                    }
                                    else
                                    {
                                        this.memStream = new MemoryStream();
                                        this.binFormatter = new BinaryFormatter();
                                        binFormatter.Serialize(memStream, this.dataGridViewExtraProducts.Rows[i].Cells["ExtraImage2"].Value);

                                        this.memStream.Close();
                                        if (!JalvaVel.SdlDB.PMS2WEB.UploadImageInfo(memStream.ToArray(),
                                                                                   "SdProducts",
                                                                                   "Image2",
                                                                                   JalvaVel.SdlCache.ActiveVenueID,
                                                                                   ecpid,
                                                                                   "ProductID"))
                                        {
                                            MessageBox.Show(this, "Could not upload extra product, " + extraproduct + " image 2, please try again !", "Result", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                            success = false;
                                        }
                                    }
                                    if (!success)
                                        break;

                                    mySplash.changeLabel("Uploading Extra " + extraproduct + " - Image 3");
                                    if (this.dataGridViewExtraProducts.Rows[i].Cells["ExtraImage3"].Value == null)
                                    {
                                        JalvaVel.SdlDB.PMS2WEB.DeleteImageInfo("SdProducts", 
                                                                              "Image3", 
                                                                              JalvaVel.SdlCache.ActiveVenueID, 
                                                                              ecpid, 
                                                                              "ProductID");
                                    }
                                    else
                                    {
                                        this.memStream = new MemoryStream();
                                        this.binFormatter = new BinaryFormatter();
                                        binFormatter.Serialize(memStream, this.dataGridViewExtraProducts.Rows[i].Cells["ExtraImage3"].Value);

                                        this.memStream.Close();
                                        if (!JalvaVel.SdlDB.PMS2WEB.UploadImageInfo(memStream.ToArray(),
                                                                                   "SdProducts",
                                                                                   "Image3",
                                                                                   JalvaVel.SdlCache.ActiveVenueID,
                                                                                   ecpid,
                                                                                   "ProductID"))
                                        {
                                            MessageBox.Show(this, "Could not upload extra product, " + extraproduct + " image 3, please try again !", "Result", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                            success = false;
                                        }
                                    }
                                    if (!success)
                                        break;

                                    mySplash.changeLabel("Uploading Extra " + extraproduct + " - Image 4");
                                    if (this.dataGridViewExtraProducts.Rows[i].Cells["ExtraImage4"].Value == null)
                                    { 
                                        JalvaVel.SdlDB.PMS2WEB.DeleteImageInfo("SdProducts",
                                                                              "Image4",
                                                                              JalvaVel.SdlCache.ActiveVenueID,
                                                                              ecpid, 
                                                                              "ProductID");
                                    }
                                    else
                                    {
                                        this.memStream = new MemoryStream();
                                        this.binFormatter = new BinaryFormatter();
                                        binFormatter.Serialize(memStream, this.dataGridViewExtraProducts.Rows[i].Cells["ExtraImage4"].Value);

                                        this.memStream.Close();
                                        if (!JalvaVel.SdlDB.PMS2WEB.UploadImageInfo(memStream.ToArray(),
                                                                                   "SdProducts",
                                                                                   "Image4",
                                                                                   JalvaVel.SdlCache.ActiveVenueID,
                                                                                   ecpid,
                                                                                   "ProductID"))
                                        {
                                            MessageBox.Show(this, "Could not upload extra product, " + extraproduct + " image 4, please try again !", "Result", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                            success = false;
                                        }
                                    }
                                    if (!success)
                                        break;
                                }
                            }
                        }//for
                    }
                }
                // Reached on success and on a handled failure. The wait dialog is closed and
                // controls are enabled again before the result is reported.
                mySplash.kill();
                doEnable(true);

                // An activity record and a success message are written only when both phases
                // completed without a failure.
                if (success)
                {
                    JalvaVel.SdlDB.DBServer.AddActivity("User successfully uploaded extra products details (Internet)",
                                                       BelraBex.Enums.ActivityCategory.WebUpload,
                                                       -1,
                                                       JalvaVel.SdlCache.ActiveUserID);
                    MessageBox.Show(this, "Extra Products details uploaded successfully !", "Result", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                // An exception at any step closes the wait dialog with a message that quotes the
                // step that was running, and is then written to the error log.
                killSplash(mySplash, "Could not upload Extra Products, Error in " + mySplash.PromptLabelText + ", please try again !" + "\n\nMessage : " + ex.Message);
                JalvaVel.SdlDB.WriteLog(ex, JalvaVel.SdlDB.LogType.Error);
            }
		}
        /// <summary>
        /// Shows the terms and conditions for a channel and, if they were accepted, saves the
        /// venue's agreement with the current time. It then logs the acceptance and reloads the
        /// channel list. Ids of 0 or below do nothing. A declined dialog or a failed save ends
        /// without a message.
        /// </summary>
        private void doContract(int pChannelID)
        {
            if (pChannelID <= 0)
                return;
            
            TermsAndConditions lTCsForm = new TermsAndConditions(pChannelID);
            lTCsForm.ShowDialog();

            // Acceptance is read from the dialog's own field after it closes, not from its
            // DialogResult.
            if (lTCsForm.mTCsAccepted)
            {
                if (JalvaVel.SdlDB.PMS2WEB.SaveContractAgreement(JalvaVel.SdlCache.ActiveVenueID, pChannelID, DateTime.Now, string.Empty))
                {
                    JalvaVel.SdlDB.DBServer.AddActivity(string.Format("User accepted contract for channel ID: {0}", pChannelID), BelraBex.Enums.ActivityCategory.WebUpload, -1, JalvaVel.SdlCache.ActiveUserID);
                    MessageBox.Show(this, "Saved Contract Agreement !", "Result", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    loadChannels();
                }
            }
        }
        #region Nested Types

        /// <summary>
        /// Holds one channel's id, its name and the product ids linked to it. ProductIDs starts as
        /// an empty list, so a new instance can be added to without a null check.
        /// </summary>
        public class RoomProductsInChannel
        {
            #region Variables

            public int ChannelID = 0;
            public string ChannelName = null;
            public List<int> ProductIDs = new List<int>();

            #endregion
        }

        #endregion
    }
}
