/*
 * Builds and handles the channel part of the venue internet-setup form. It fills the own-website
 * channel grid, the rooms-channel combo box and the CRS timer combo, and it handles clicks in the
 * two channel grids. Per-channel room upload choices live in mRoomsInChannelsList and are
 * flattened into mRoomsToBeUploaded. When the rooms combo changes, storeRooms saves the ticks for
 * the channel in mPrevySelectedChannelID, then moves that field to the new channel and reloads the
 * ticks. Venue removal, CRS timer changes and the server address are written through SdlDB, and
 * the user is told when a service restart is needed.
 */
using JalvaVel;
using BelraBex;
using static BelraBex.Enums;
using static BelraBex.Structs;
using LANREVO;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
	public partial class SuhInternetForm : JalvaVel.FormTemplate
	{
		/// <summary>
		/// Adds four rows for an own-website channel, one per rate slot (RateNameID to RateNameID4,
		/// each with its own IncludedPriceText), and nothing for other channels; deposit,
		/// commission, currency and the button captions are the same on all four rows.
		/// </summary>
		private void doOwnChannelDatagrid(VenueChannelInfo C)
		{
			if (C.mChannel.OwnWebsiteChannel)
			{
				// A rate ID of zero or less falls back to the venue default, so with RateNameID 0
				// and DefaultReservationRateNameID 7 the row shows 7.
				int vWebRateNameID = C.mVenueChannel.RateNameID <= 0 ? mActiveVenue.DefaultReservationRateNameID : C.mVenueChannel.RateNameID;
				dataGridViewOwnWebsiteChannel.Rows.Add(C.mChannel.IntegratorID, C.mChannel.ChannelID, C.mChannel.Name, vWebRateNameID, C.mVenueChannel.IncludedPriceText, C.mVenueChannel.DepositPerc.ToString("0.0"), C.mChannel.CommissionDeducted, C.mVenueChannel.CommissionPerc.ToString("0.0"), C.mVenueChannel.CommAmount.ToString("0.00"), C.mVenueChannel.CommMonthly.ToString("0.00"), C.mVenueChannel.CurrencySymbol, "Update", "Select");

				vWebRateNameID = C.mVenueChannel.RateNameID2 <= 0 ? mActiveVenue.DefaultReservationRateNameID : C.mVenueChannel.RateNameID2;
				dataGridViewOwnWebsiteChannel.Rows.Add(C.mChannel.IntegratorID, C.mChannel.ChannelID, C.mChannel.Name, vWebRateNameID, C.mVenueChannel.IncludedPriceText2, C.mVenueChannel.DepositPerc.ToString("0.0"), C.mChannel.CommissionDeducted, C.mVenueChannel.CommissionPerc.ToString("0.0"), C.mVenueChannel.CommAmount.ToString("0.00"), C.mVenueChannel.CommMonthly.ToString("0.00"), C.mVenueChannel.CurrencySymbol, "Update", "Select");

				vWebRateNameID = C.mVenueChannel.RateNameID3 <= 0 ? mActiveVenue.DefaultReservationRateNameID : C.mVenueChannel.RateNameID3;
				dataGridViewOwnWebsiteChannel.Rows.Add(C.mChannel.IntegratorID, C.mChannel.ChannelID, C.mChannel.Name, vWebRateNameID, C.mVenueChannel.IncludedPriceText3, C.mVenueChannel.DepositPerc.ToString("0.0"), C.mChannel.CommissionDeducted, C.mVenueChannel.CommissionPerc.ToString("0.0"), C.mVenueChannel.CommAmount.ToString("0.00"), C.mVenueChannel.CommMonthly.ToString("0.00"), C.mVenueChannel.CurrencySymbol, "Update", "Select");

				vWebRateNameID = C.mVenueChannel.RateNameID4 <= 0 ? mActiveVenue.DefaultReservationRateNameID : C.mVenueChannel.RateNameID4;
				dataGridViewOwnWebsiteChannel.Rows.Add(C.mChannel.IntegratorID, C.mChannel.ChannelID, C.mChannel.Name, vWebRateNameID, C.mVenueChannel.IncludedPriceText4, C.mVenueChannel.DepositPerc.ToString("0.0"), C.mChannel.CommissionDeducted, C.mVenueChannel.CommissionPerc.ToString("0.0"), C.mVenueChannel.CommAmount.ToString("0.00"), C.mVenueChannel.CommMonthly.ToString("0.00"), C.mVenueChannel.CurrencySymbol, "Update", "Select");
			}
		}

		private void populateRoomsChannelcomboBox()
		{
			// With no channels the combo keeps its old items and mPrevySelectedChannelID is not
			// changed.
			if (mChannels == null || mChannels.Length == 0) return;

			// BeginUpdate and EndUpdate stop the combo from redrawing while it is cleared and
			// refilled.
			this.comboBoxRoomsChannel.BeginUpdate();
			this.comboBoxRoomsChannel.Items.Clear();

			SdlCache.ComboStruct c;
			foreach (VenueChannelInfo item in mChannels)
			{
				c = new SdlCache.ComboStruct();
				c.mID = item.mChannel.ChannelID;
				c.mDesc = item.mChannel.Name;
				this.comboBoxRoomsChannel.Items.Add(c);
			}

			// The first channel is selected, and the list is known to be non-empty from the check
			// above; mPrevySelectedChannelID must match it so the first save in storeRooms goes to
			// that channel.
			this.comboBoxRoomsChannel.SelectedItem = this.comboBoxRoomsChannel.Items[0];
			c = (SdlCache.ComboStruct)this.comboBoxRoomsChannel.SelectedItem;
			mPrevySelectedChannelID = c.mID;

			this.comboBoxRoomsChannel.EndUpdate();
		}

		/// <summary>
		/// Returns -1 when nothing is selected, which matches no channel in mRoomsInChannelsList.
		/// </summary>
		private int getSelectedRoomsChannelID()
		{
			int returnValue = -1;

			if (this.comboBoxRoomsChannel.SelectedItem != null)
			{
				returnValue = ((SdlCache.ComboStruct)this.comboBoxRoomsChannel.SelectedItem).mID;
			}

			return returnValue;
		}

		private void comboBoxRoomsChannel_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!mIgnoreEvents)
			{
				// Changing the selection saves the ticks for the channel being left, so a switch
				// does not lose them.
				storeRooms();
			}
		}

		private void storeRooms()
		{
			// The grid still shows the old channel's ticks at this point, so they are stored under
			// mPrevySelectedChannelID before that field moves to the new selection; swapping the
			// order would save them under the wrong channel.
			storeRoomsToBeUpladedForChannel(mPrevySelectedChannelID);
			if (this.comboBoxRoomsChannel.SelectedItem != null)
			{
				SdlCache.ComboStruct c = (SdlCache.ComboStruct)this.comboBoxRoomsChannel.SelectedItem;
				mPrevySelectedChannelID = c.mID;
				UpdateDataGridViewSelectRooms();
			}
		}

		/// <summary>
		/// Reads the Upload ticks from dataGridViewSelectRooms and replaces the product list of the
		/// matching channel entry, then rebuilds mRoomsToBeUploaded.
		/// </summary>
		private void storeRoomsToBeUpladedForChannel(int pChannelID)
		{
			// A channel ID of zero or less means the combo's current selection is used instead.
			int aChannelID = pChannelID > 0 ? pChannelID : getSelectedRoomsChannelID();

			List<int> productIDs = new List<int>();
			int productID = -1;
			bool selected;
			for (int i = 0; i < this.dataGridViewSelectRooms.RowCount; i++)
			{
				// Rows with an empty Upload or ProductID cell, or a ProductID of zero or less, are
				// skipped.
				if (this.dataGridViewSelectRooms.Rows[i].Cells["Upload"].Value != null &&
					this.dataGridViewSelectRooms.Rows[i].Cells["ProductID"].Value != null)
				{
					productID = Convert.ToInt32(this.dataGridViewSelectRooms.Rows[i].Cells["ProductID"].Value);
					if (productID > 0)
					{
						selected = (bool)this.dataGridViewSelectRooms.Rows[i].Cells["Upload"].Value;
						if (selected)
						{
							// A ticked product is kept only if SdlCache.Products holds that ID and
							// mRoomsInChannelsList has an entry for the channel; otherwise it is
							// dropped.
							foreach (SdhProduct item in SdlCache.Products)
							{
								if (productID == item.ProductID)
								{
									for (int y = 0; y < this.mRoomsInChannelsList.Count; y++)
									{
										if (this.mRoomsInChannelsList[y].ChannelID == aChannelID)
										{
											productIDs.Add(productID);
											break;
										}
									}
								}
							}
						}
					}
				}
			}

			// Only the first entry for the channel is replaced. If there is none, the ticks are
			// not stored anywhere, but the union is still rebuilt.
			for (int x = 0; x < this.mRoomsInChannelsList.Count; x++)
			{
				if (mRoomsInChannelsList[x].ChannelID == aChannelID)
				{
					mRoomsInChannelsList[x].ProductIDs = productIDs;
					break;
				}
			}

			setAllRoomsToBeUploaded();
		}

		/// <summary>
		/// Clear-out all ProductIDs, and restore from the mRoomsInChannelsList List
		/// </summary>
		private void setAllRoomsToBeUploaded()
		{
			// Builds the union of the product IDs of all channels with no duplicates. For example,
			// channel lists {3,5} and {5,9} give {3,5,9}. Entries with a null list add nothing.
			mRoomsToBeUploaded = new List<int>();
			foreach (RoomProductsInChannel i in mRoomsInChannelsList)
			{
				if (i.ProductIDs != null)
				{
					foreach (int y in i.ProductIDs)
					{
						if (!mRoomsToBeUploaded.Contains(y)) mRoomsToBeUploaded.Add(y);
					}
				}
			}
		}

		/// <summary>
		/// Sets the Upload tick of each grid row that holds an active, visible product of an active
		/// room type. The tick is true only when the selected channel's list contains that product;
		/// other rows are left as they are.
		/// </summary>
		private void UpdateDataGridViewSelectRooms()
		{
			bool isSelected;
			int channelID = this.getSelectedRoomsChannelID();
			List<int> productIDs = GetProductIDsFromRoomsInChannelsList(channelID);

			if (SdlCache.ProductTypes != null)
			{
				foreach (SdhProductType type in SdlCache.ProductTypes)
				{
					if (type.IsActive && type.ProductTypeType == ProductTypeTypes.Room && SdlCache.Products != null)
					{
						foreach (SdhProduct item in SdlCache.Products)
						{
							if (item.IsActive && item.ProductTypeID == type.ProductTypeID && !item.IsHidden)
							{
								isSelected = false;
								for (int y = 0; y < this.dataGridViewSelectRooms.RowCount; y++)
								{
									// The inner loop stops at the first row with a matching
									// ProductID, so each product sets at most one row.
									if (item.ProductID == (int)this.dataGridViewSelectRooms.Rows[y].Cells["ProductID"].Value)
									{
										if (productIDs != null && productIDs.Contains(item.ProductID)) isSelected = true;
										this.dataGridViewSelectRooms.Rows[y].Cells["Upload"].Value = isSelected;
										break;
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns an empty list when the channel has no entry. When it does, it returns that
		/// entry's own ProductIDs list, which may be null, and not a copy.
		/// </summary>
		private List<int> GetProductIDsFromRoomsInChannelsList(int pChannelID)
		{
			List<int> productIDs = new List<int>();
			foreach (RoomProductsInChannel i in mRoomsInChannelsList)
			{
				if (i.ChannelID == pChannelID)
				{
					productIDs = i.ProductIDs;
					break;
				}
			}

			return productIDs;
		}

		private void dataGridViewSetupChannels_CellClick(object sender, DataGridViewCellEventArgs e)
		{
			int vChannelID = 0;
			string vColumnName;

			// Clicks on the column header row (RowIndex -1) are ignored.
			if (e.RowIndex < 0)
			{
				return;
			}
			if (e.ColumnIndex == dataGridViewSetupChannels.Columns["UpdateRates"].Index)
			{
				// Only show rate rules for these selected integrators
				vChannelID = Convert.ToInt32(dataGridViewSetupChannels.Rows[e.RowIndex].Cells["ChannelID"].Value);
				// Only the channel IDs listed here may open the rate rule uploader; any other
				// channel gets a warning and nothing else happens.
				if (vChannelID != 84 &&
					vChannelID != 52 &&
					vChannelID != 157 &&
                    vChannelID != 12 &&
					vChannelID != 293)
				{
					MessageBox.Show("Rate rule uploading not enabled for this Channel.", "Rate Rule Uploader", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
				vColumnName = dataGridViewSetupChannels.Columns[e.ColumnIndex].Name;

				// Get the current rate rule per channel ID here...
				SuhUploadedRules aSuhRateRules = new SuhUploadedRules(Convert.ToInt32(dataGridViewSetupChannels.Rows[e.RowIndex].Cells["ChannelID"].Value), SdlCache.ActiveVenueID, Convert.ToInt32(dataGridViewSetupChannels.Rows[e.RowIndex].Cells["SelectRate"].Value), "", false);
				aSuhRateRules.ShowDialog();
				return;
			}
			else if (e.ColumnIndex == dataGridViewSetupChannels.Columns["Roomsbtn"].Index)
			{
				if (int.TryParse(dataGridViewSetupChannels.Rows[e.RowIndex].Cells["ChannelID"].Value.ToString(), out vChannelID))
				{
					if (vChannelID > 0)
					{
						// Selecting the matching combo item raises
						// comboBoxRoomsChannel_SelectedIndexChanged, which saves the previous
						// channel's ticks and loads this one's. If no item matches, the selection
						// stays and the panel still opens.
						foreach (SdlCache.ComboStruct c in this.comboBoxRoomsChannel.Items)
						{
							if (c.mID == vChannelID)
							{
								this.comboBoxRoomsChannel.SelectedItem = c;
								break;
							}
						}

						this.RoomSelectPanel.Show();
						this.RoomSelectPanel.BringToFront();

						return;
					}
				}
			}
			// This check also runs when a Roomsbtn click did not return, but it only acts on the
			// Contract column.
			if (e.ColumnIndex == dataGridViewSetupChannels.Columns["Contract"].Index)
			{
				// An already ticked Contract cell does nothing; an unticked one starts a contract
				// only for channel 157.
				if ((bool)dataGridViewSetupChannels.Rows[e.RowIndex].Cells["Contract"].FormattedValue == true)
				{
					return;
				}
				if (int.TryParse(dataGridViewSetupChannels.Rows[e.RowIndex].Cells["ChannelID"].Value.ToString(), out vChannelID))
				{
					if (vChannelID > 0)
					{
						if (vChannelID == 157)
						{
							doContract(vChannelID);
							return;
						}
					}
				}
			}
		}

		/// <summary>
		/// Does the same as the setup grid handler for the own-website grid, but without the
		/// channel whitelist or the contract column, and it passes true to the rules dialog.
		/// </summary>
		private void dataGridViewOwnWebsiteChannel_CellClick(object sender, DataGridViewCellEventArgs e)
		{
			string aColumnName;

			if (e.RowIndex < 0)
			{
				return;
			}

			if (e.ColumnIndex == dataGridViewOwnWebsiteChannel.Columns["OwUpdateRates"].Index)
			{
				aColumnName = this.dataGridViewOwnWebsiteChannel.Columns[e.ColumnIndex].Name;

				// Get the current rate rule per channel ID here...
				SuhUploadedRules aSuhRateRules = new SuhUploadedRules(Convert.ToInt32(dataGridViewOwnWebsiteChannel.Rows[e.RowIndex].Cells["OwChannelID"].Value), SdlCache.ActiveVenueID, Convert.ToInt32(dataGridViewOwnWebsiteChannel.Rows[e.RowIndex].Cells["OwSelectRate"].Value), "", true);
				aSuhRateRules.ShowDialog();
			}
			else if (e.ColumnIndex == dataGridViewOwnWebsiteChannel.Columns["OwRoomsbtn"].Index)
			{
				int vChannelID = 0;
				if (int.TryParse(dataGridViewOwnWebsiteChannel.Rows[e.RowIndex].Cells["OwChannelID"].Value.ToString(), out vChannelID))
				{
					if (vChannelID > 0)
					{

						foreach (SdlCache.ComboStruct c in this.comboBoxRoomsChannel.Items)
						{
							if (c.mID == vChannelID)
							{
								this.comboBoxRoomsChannel.SelectedItem = c;
								break;
							}
						}

						this.RoomSelectPanel.Show();
						this.RoomSelectPanel.BringToFront();
					}
				}
			}
		}
		
		private void WebBacButton_Click(object sender, EventArgs e)
		{
			this.Close();
		}
		
		/// <summary>
		/// Disables the whole form and shows the wait cursor while a server call runs; pass true to
		/// restore both.
		/// </summary>
		private void doEnable(bool pEnabled)
		{
			if (pEnabled) this.Cursor = System.Windows.Forms.Cursors.Default;
			else this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			this.Enabled = pEnabled;
		}

		private void buttonRemoveVenue_Click(object sender, EventArgs e)
		{
			// Removal needs an internet connection, CRS sync turned on for the venue and a Yes
			// from the user, checked in that order.
			if (!JalvaVel.SdlDB.IsConnectedToInternet())
			{
				MessageBox.Show(this, SBase.SdlResources.getValue("strConnectInt"), SBase.SdlResources.getValue("strResult"), MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			if (!SdlCache.Interfaces.CRSSync)
			{
				MessageBox.Show(this, SBase.SdlResources.getValue("strRegVenue"), SBase.SdlResources.getValue("strResult"), MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			if (System.Windows.Forms.MessageBox.Show(this, SBase.SdlResources.getValue("strRemoveVen"), "Semper", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) != System.Windows.Forms.DialogResult.Yes) return;

			try
			{
				doEnable(false);
				// The CRS active flag is cleared and the activity is logged only when the server
				// reports that the venue info was deleted; a false result only shows a warning.
				if (JalvaVel.SdlDB.PMS2WEB.DeleteVenueInfo(SdlCache.ActiveVenueID))
				{
					JalvaVel.SdlDB.DBServer.UpdateCRSActive(ref mActiveVenue, false);
                    System.Windows.Forms.MessageBox.Show(this, SBase.SdlResources.getValue("strVenInfoRem") + "\n\n" + SBase.SdlResources.getValue("strRestartServ"), SBase.SdlResources.getValue("strResult"), System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Information);
                    JalvaVel.SdlDB.DBServer.AddActivity("User successfully removed venue from internet", BelraBex.Enums.ActivityCategory.SEMSETUP, -1, SdlCache.ActiveUserID);
				}
				else
				{
                    System.Windows.Forms.MessageBox.Show(this, SBase.SdlResources.getValue("strNotRemVen"), SBase.SdlResources.getValue("strResult"), System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				doEnable(true);
			}
			catch (Exception)
			{
				// The form is re-enabled on an exception too, so a failed call does not leave it
				// locked.
				doEnable(true);
				MessageBox.Show(this, "Could not remove venue, please try again !", "Result", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		/// <summary>
		/// Adds intervals of 1 to 10 minutes and selects the one equal to the stored CRSTimerSpeed;
		/// a stored value outside that range leaves nothing selected.
		/// </summary>
		private void loadCRSTimerInfo()
		{
			TimerSpeedStruct oneSpeed = new TimerSpeedStruct();
			oneSpeed.mInterval = 1;
			oneSpeed.mDescription = "1 Minute";
			CRSTimerSpeedComboBox.Items.Add(oneSpeed);
			if (oneSpeed.mInterval == SdlCache.Interfaces.CRSTimerSpeed)
			{
				// Setting SelectedItem raises CRSTimerSpeedComboBox_SelectedIndexChanged, which
				// writes to the database unless mIgnoreEvents is set.
				CRSTimerSpeedComboBox.SelectedItem = oneSpeed;
			}
			oneSpeed.mInterval = 2;
			oneSpeed.mDescription = "2 Minutes";
			CRSTimerSpeedComboBox.Items.Add(oneSpeed);
			if (oneSpeed.mInterval == SdlCache.Interfaces.CRSTimerSpeed)
			{
				CRSTimerSpeedComboBox.SelectedItem = oneSpeed;
			}
			oneSpeed.mInterval = 3;
			oneSpeed.mDescription = "3 Minutes";
			CRSTimerSpeedComboBox.Items.Add(oneSpeed);
			if (oneSpeed.mInterval == SdlCache.Interfaces.CRSTimerSpeed)
			{
				CRSTimerSpeedComboBox.SelectedItem = oneSpeed;
			}
			oneSpeed.mInterval = 4;
			oneSpeed.mDescription = "4 Minutes";
			CRSTimerSpeedComboBox.Items.Add(oneSpeed);
			if (oneSpeed.mInterval == SdlCache.Interfaces.CRSTimerSpeed)
			{
				CRSTimerSpeedComboBox.SelectedItem = oneSpeed;
			}
			oneSpeed.mInterval = 5;
			oneSpeed.mDescription = "5 Minutes";
			CRSTimerSpeedComboBox.Items.Add(oneSpeed);
			if (oneSpeed.mInterval == SdlCache.Interfaces.CRSTimerSpeed)
			{
				CRSTimerSpeedComboBox.SelectedItem = oneSpeed;
			}
			oneSpeed.mInterval = 6;
			oneSpeed.mDescription = "6 Minutes";
			CRSTimerSpeedComboBox.Items.Add(oneSpeed);
			if (oneSpeed.mInterval == SdlCache.Interfaces.CRSTimerSpeed)
			{
				CRSTimerSpeedComboBox.SelectedItem = oneSpeed;
			}
			oneSpeed.mInterval = 7;
			oneSpeed.mDescription = "7 Minutes";
			CRSTimerSpeedComboBox.Items.Add(oneSpeed);
			if (oneSpeed.mInterval == SdlCache.Interfaces.CRSTimerSpeed)
			{
				CRSTimerSpeedComboBox.SelectedItem = oneSpeed;
			}
			oneSpeed.mInterval = 8;
			oneSpeed.mDescription = "8 Minutes";
			CRSTimerSpeedComboBox.Items.Add(oneSpeed);
			if (oneSpeed.mInterval == SdlCache.Interfaces.CRSTimerSpeed)
			{
				CRSTimerSpeedComboBox.SelectedItem = oneSpeed;
			}
			oneSpeed.mInterval = 9;
			oneSpeed.mDescription = "9 Minutes";
			CRSTimerSpeedComboBox.Items.Add(oneSpeed);
			if (oneSpeed.mInterval == SdlCache.Interfaces.CRSTimerSpeed)
			{
				CRSTimerSpeedComboBox.SelectedItem = oneSpeed;
			}
			oneSpeed.mInterval = 10;
			oneSpeed.mDescription = "10 Minutes";
			CRSTimerSpeedComboBox.Items.Add(oneSpeed);
			if (oneSpeed.mInterval == SdlCache.Interfaces.CRSTimerSpeed)
			{
				CRSTimerSpeedComboBox.SelectedItem = oneSpeed;
			}
		}
		
		private void buttonChange_Click(object sender, EventArgs e)
		{
			FennolioSuperPassword aSuperPassword = new FennolioSuperPassword();
			aSuperPassword.ShowDialog(this);
			// The combo is enabled only if the password was accepted; a rejected or cancelled
			// dialog disables it again.
			CRSTimerSpeedComboBox.Enabled = aSuperPassword.passwordAccepted;
		}
	
		private void CRSTimerSpeedComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!mIgnoreEvents)
			{
				TimerSpeedStruct oneSpeed = (TimerSpeedStruct)CRSTimerSpeedComboBox.SelectedItem;
				// The new interval is set on mActiveVenue and then the venue is saved, so the
				// update must come first; the service must restart to use it.
				JalvaVel.SdlDB.DBServer.UpdateCRSTimer(ref mActiveVenue, oneSpeed.mInterval);
				JalvaVel.SdlDB.DBServer.SaveVenueInfo(ref mActiveVenue);
				MessageBox.Show(this, SBase.SdlResources.getValue("strRestartServ"), SBase.SdlResources.getValue("strResult"));
			}
		}

		private void buttonWebServerChange_Click(object sender, EventArgs e)
		{
			// Stores the typed address on the venue, clears the cached Interfaces and then points
			// the PMS2WEB client at Interfaces.CRSAddress.
			JalvaVel.SdlDB.DBServer.UpdateCRSAddress(ref mActiveVenue, textBoxCRSWebServer.Text);
			SdlCache.Interfaces = null;
			JalvaVel.SdlDB.PMS2WEB.Url = SdlCache.Interfaces.CRSAddress;
			MessageBox.Show(this, SBase.SdlResources.getValue("strUpdateSucc"), SBase.SdlResources.getValue("strResult"));
		}
		
		private void comboBoxVenueType_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The dorms-from box can be edited only for the "Backpacker" venue type.
			if (this.comboBoxVenueType.SelectedItem.ToString() == "Backpacker")
			{
				this.textBoxDormsFrom.Enabled = true;
			}
			else
			{
				this.textBoxDormsFrom.Enabled = false;
			}
		}

		private void buttonSave_Click(object sender, EventArgs e)
		{
			if (doSave()) MessageBox.Show(this, SBase.SdlResources.getValue("strSaveSucc"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
			else MessageBox.Show(this, SBase.SdlResources.getValue("strSaveNotSucc"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Warning);

			// The form closes after either message, so a failed save also ends the edit.
			this.Close();
		}
	}
}
