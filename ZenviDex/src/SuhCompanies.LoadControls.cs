/*
 * Sets up a report-options dialog for whichever report mReportName selects. It fills in the
 * heading labels, decides which group boxes, radio buttons and check boxes are shown, and sets the
 * window size and control positions. loadControls sets the shared defaults, then calls
 * loadMyComboBox, which puts an "< ALL >" entry with ID -1 first and then adds the matching cache
 * items, sorted by description. The radio-button and check-box handlers either rebuild that list
 * or enable and disable the combo. The selection handler copies the chosen item's mID into
 * mMyComboBoxID, where -1 means no filter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using JalvaVel;
using static BelraBex.Structs;
using BelraBex;

namespace ZenviDex
{
    using SdlCache = JalvaVel.SdlCache;
    using JalvaVel.LordaliaWCF;
	public partial class SuhCompanies : FormTemplate
	{

		#region EventHandlers
		 
		/// <summary>
		/// Only the Nationality report ties the combo to this check box: unchecked disables the
		/// nationality filter, checked enables it. For every other report the box has no effect
		/// here.
		/// </summary>
		void NationalityCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			if (mReportName == ReportName.Nationality)
			{
				MyComboBox.Enabled = NationalityCheckBox.Checked;
			}
		}

		/// <summary>
		/// Sets the long heading and builds the short filter caption from it. For example,
		/// Nationality gives a heading of "Reservations by Nationality" and a caption of
		/// "Nationality".
		/// </summary>
		private void displayReportName()
		{
			string rptStr = "";

			// A report name with no case below leaves both labels empty, because rptStr keeps its
			// initial "".
			switch (mReportName)
			{
				case ReportName.Voucher: rptStr = "Reservations by Voucher"; break;
				case ReportName.Employee: rptStr = "Reservations by Employee"; break;
					
				case ReportName.Rate: rptStr = "Reservations by Rate"; break;
				// The user-defined report takes its caption from the venue's ReservationText1, the
				// same text loadControls puts on UserCatCheckBox.
				case ReportName.UserDefined: rptStr = "Reservations by " + mActiveVenue.ReservationText1.Trim(); break;
				case ReportName.BookedBy: rptStr = "Reservations by Booked By"; break;
				case ReportName.PayResponsibility: rptStr = "Reservations by Payment Responsibility"; break;
				case ReportName.BusinessSource: rptStr = "Reservations by Business Source"; break;
				case ReportName.Nationality: rptStr = "Reservations by Nationality"; break;
				case ReportName.Room: rptStr = "Reservations by Room"; break;
				case ReportName.RoomType: rptStr = "Reservations by Room Type"; break;

				case ReportName.ReservationType: rptStr = "Reservations by Type"; break;
				case ReportName.ReservationStatuses: rptStr = "Reservations by Status"; break;
				case ReportName.ReservationList: rptStr = "Reservation List"; break;
				case ReportName.RevenueList: rptStr = "Revenue List"; break;
				case ReportName.RevenueListCustom: rptStr = "Revenue List"; break;
				case ReportName.RevenueListCMS: rptStr = "Revenue List - CMS"; break;
				case ReportName.RevenueListCMSCustom: rptStr = "Revenue List - CMS"; break;

				case ReportName.ProvinceState: rptStr = "Reservations by Province / State"; break;
				case ReportName.ReservationReason: rptStr = "Reservations by Reservation Reason"; break;
				case ReportName.OwnWebsite: rptStr = "Reservations by Own Website"; break;
			}

			// Headings without the "Reservations by " prefix, such as "Revenue List", pass through
			// unchanged, so the caption matches the heading.
			MyLabel.Text = rptStr.Replace("Reservations by ", "");
			ReportNameLabl.Text = rptStr;
		}

		/// <summary>
		/// Sets up the dialog in two steps: shared defaults first, then a per-report layout. Each
		/// case positions controls with fixed pixel values, and most cases use group boxes 340 wide
		/// inside a window about 370–390 wide. A report with no case keeps the designer layout and
		/// only gets the shared defaults.
		/// </summary>
		private void loadControls()
		{
			// These three group boxes are visible by default, and the cases below hide them where
			// a report has no use for them.
			EntityGroupBox.Visible = StatusGroupBox.Visible = FieldsGroupBox.Visible = true;
			// Resets the filter to "all" before the list is rebuilt, matching the ID of the "< ALL
			// >" entry that loadMyComboBox adds.
			mMyComboBoxID = -1;

			UserCatCheckBox.Text = mActiveVenue.ReservationText1.Trim();
			UserCat2CheckBox.Text = mActiveVenue.ReservationText2.Trim();
			// The combo list is filled before the layout switch runs. The list depends only on
			// mReportName and the radio-button state, not on the positions set below.
			loadMyComboBox();

			switch (mReportName)
			{
				// Booked-by shows the contact and report-server check boxes and hides the Guest
				// option. The combo starts disabled, and AllRadioButton_CheckedChanged enables it
				// once another choice is made.
				case ReportName.BookedBy:

					EntityGroupBox.Visible = StatusGroupBox.Visible = BookedByContactCheckBox.Visible = FieldsGroupBox.Visible = ReportServersCheckBox.Visible = true;
					MyComboBox.Enabled = false;

					#region Resize Dialog
					this.Width = 375;
					this.Height = 630;

					GenerateButton.Location = new Point(190, 570);
					CloseButton.Location = new Point(275, 570);
					groupBoxReportDate.Location = new Point(195, 128);

					CompanyRadioButton.Location = new Point(8, 40);
					GuestRadioButton.Visible = false;
					MyLabel.Location = new Point(8, 68);
					MyComboBox.Location = new Point(100, 70);
					FieldsGroupBox.Width = 340;
					ReportNameGroupBox.Width = 340;
					EntityGroupBox.Width = 340;
					#endregion

					break;
				// Nationality hides every entity radio button, so the combo is the only entity
				// filter, and its enabled state then follows NationalityCheckBox.
				case ReportName.Nationality:
					#region Resize Dialog
					CompanyRadioButton.Visible = false;
					AllRadioButton.Visible = AccountRadioButton.Visible = GuestRadioButton.Visible = false;

					EntityGroupBox.Height = 70;
					EntityGroupBox.Top = 460;
					this.Width = 370;
					this.Height = 620;

					EntityGroupBox.Visible = FieldsGroupBox.Visible = StatusGroupBox.Visible = ReportServersCheckBox.Visible = true;
					MyComboBox.Enabled = true;
					// These assignments replace the 370 by 620 set a few lines above, so the
					// Nationality dialog ends up 375 by 630.
					this.Width = 375;
					this.Height = 630;

					GenerateButton.Location = new Point(190, 560);
					CloseButton.Location = new Point(275, 560);
					groupBoxReportDate.Location = new Point(195, 128);

					MyLabel.Location = new Point(8, 15);
					MyComboBox.Location = new Point(100, 17);
					FieldsGroupBox.Width = 340;
					ReportNameGroupBox.Width = 340;
					EntityGroupBox.Width = 340;
					#endregion
					break;

				// Same layout as booked-by, except the caption is widened to 124 and the combo is
				// moved to x 160 to fit the longer "Payment Responsibility" text.
				case ReportName.PayResponsibility:

					#region Resize Dialog
					EntityGroupBox.Visible = StatusGroupBox.Visible = FieldsGroupBox.Visible = ReportServersCheckBox.Visible = true;
					MyComboBox.Enabled = false;

					this.Width = 375;
					this.Height = 630;

					GenerateButton.Location = new Point(190, 570);
					CloseButton.Location = new Point(275, 570);
					groupBoxReportDate.Location = new Point(195, 128);
					CompanyRadioButton.Location = new Point(8, 40);
					GuestRadioButton.Visible = false;
					MyLabel.Width = 124;
					MyLabel.Location = new Point(8, 68);
					MyComboBox.Location = new Point(160, 70);
					FieldsGroupBox.Width = 340;
					ReportNameGroupBox.Width = 340;
					EntityGroupBox.Width = 340;
					#endregion

					break;

				// Own-website has no entity filter, so the entity group and the report-server
				// check box are hidden. The combo holds only "< ALL >", because loadMyComboBox has
				// no case for this report.
				case ReportName.OwnWebsite:

					#region Resize Dialog
					EntityGroupBox.Visible = false;
					ReportServersCheckBox.Visible = false;
					StatusGroupBox.Visible = FieldsGroupBox.Visible = true;
					MyComboBox.Enabled = false;

					this.Width = 390;
					this.Height = 630;

					GenerateButton.Location = new Point(190, 560);
					CloseButton.Location = new Point(275, 560);

					groupBoxReportDate.Location = new Point(195, 128);
					FieldsGroupBox.Width = 340;
					ReportNameGroupBox.Width = 340;
					#endregion
					break;

				// These five reports share one layout: all radio buttons hidden, and a 70-pixel
				// entity box at y 460 holding just the caption and the combo.
				case ReportName.Rate:
				case ReportName.Employee:
				case ReportName.RoomType:
				case ReportName.Room:
				case ReportName.ReservationStatuses:
					#region Resize Dialog
					GuestRadioButton.Visible = CompanyRadioButton.Visible = false;
					AllRadioButton.Visible = AccountRadioButton.Visible = ReportServersCheckBox.Visible = false;
					EntityGroupBox.Height = 70;
					EntityGroupBox.Top = 460;
					this.Width = 370;
					this.Height = 620;

					FieldsGroupBox.Width = 340;
					ReportNameGroupBox.Width = 340;
					MyLabel.Location = new Point(8, 15);
					MyComboBox.Location = new Point(100, 17);
					EntityGroupBox.Width = 340;

					GenerateButton.Location = new Point(190, 560);
					CloseButton.Location = new Point(275, 560);
					groupBoxReportDate.Location = new Point(195, 128);
					#endregion
					break;

				// Like the shared layout above, but the box is 65 high and the combo sits at x 160
				// to leave room for the venue-defined caption.
				case ReportName.UserDefined:
					#region Resize Dialog
					GuestRadioButton.Visible = CompanyRadioButton.Visible = false;
					AllRadioButton.Visible = AccountRadioButton.Visible = ReportServersCheckBox.Visible = false;
					EntityGroupBox.Height = 65;
					EntityGroupBox.Top = 460;
					this.Width = 370;
					this.Height = 610;

					FieldsGroupBox.Width = 340;
					ReportNameGroupBox.Width = 340;
					MyLabel.Location = new Point(8, 15);
					MyComboBox.Location = new Point(160, 17);
					EntityGroupBox.Width = 340;

					GenerateButton.Location = new Point(190, 550);
					CloseButton.Location = new Point(275, 550);
					groupBoxReportDate.Location = new Point(195, 128);
					#endregion
					break;

				// The reason caption is widened to 124 and the combo pushed to x 160. The box
				// moves to y 470, and the buttons stay at y 560 below it.
				case ReportName.ReservationReason:
					#region Resize Dialog
					GuestRadioButton.Visible = CompanyRadioButton.Visible = false;
					AllRadioButton.Visible = AccountRadioButton.Visible = ReportServersCheckBox.Visible = false;
					EntityGroupBox.Height = 65;
					EntityGroupBox.Top = 470;
					this.Width = 370;
					this.Height = 620;

					FieldsGroupBox.Width = 340;
					ReportNameGroupBox.Width = 340;
					MyLabel.Width = 124;
					MyLabel.Location = new Point(8, 15);
					MyComboBox.Location = new Point(160, 17);
					EntityGroupBox.Width = 340;

					GenerateButton.Location = new Point(190, 560);
					CloseButton.Location = new Point(275, 560);
					groupBoxReportDate.Location = new Point(195, 128);
					#endregion

					break;

				// Voucher filters by typed text, not by a list. loadMyComboBox hides MyComboBox
				// and shows MyTextBox, and this layout places the text box at x 55 beside the
				// caption.
				case ReportName.Voucher:
					#region Resize Dialog
					GuestRadioButton.Visible = CompanyRadioButton.Visible = false;
					AllRadioButton.Visible = AccountRadioButton.Visible = ReportServersCheckBox.Visible = false;
					EntityGroupBox.Height = 65;
					EntityGroupBox.Top = 460;
					this.Width = 370;
					this.Height = 600;

					MyLabel.Location = new Point(8, 15);
					MyTextBox.Location = new Point(55, 17);
					FieldsGroupBox.Width = 340;
					ReportNameGroupBox.Width = 340;
					EntityGroupBox.Width = 340;

					GenerateButton.Location = new Point(190, 540);
					CloseButton.Location = new Point(275, 540);
					groupBoxReportDate.Location = new Point(195, 128);
					#endregion

					break;

				// Business source keeps the report-server check box visible, unlike the shared
				// layout, and uses a shorter 60-pixel entity box at y 470.
				case ReportName.BusinessSource:

					#region Resize Dialog
					CompanyRadioButton.Visible = false;
					AllRadioButton.Visible = AccountRadioButton.Visible = GuestRadioButton.Visible = false;
					ReportServersCheckBox.Visible = true;

					EntityGroupBox.Height = 60;
					EntityGroupBox.Top = 470;
					this.Width = 375;
					this.Height = 600;

					MyLabel.Location = new Point(8, 15);
					MyComboBox.Location = new Point(100, 17);
					FieldsGroupBox.Width = 340;
					ReportNameGroupBox.Width = 340;
					EntityGroupBox.Width = 340;
					GenerateButton.Location = new Point(190, 540);
					CloseButton.Location = new Point(275, 540);
					groupBoxReportDate.Location = new Point(195, 128);
					#endregion
					break;

				// Province/state adds a country picker. The 95-pixel box holds two rows: country
				// at y 20 and the state filter at y 50.
				case ReportName.ProvinceState:

					#region Resize Dialog
					CompanyRadioButton.Visible = false;
					AllRadioButton.Visible = AccountRadioButton.Visible = GuestRadioButton.Visible = false;
					CountryLabel.Visible = CountryComboBox.Visible = true;

					EntityGroupBox.Height = 95;
					EntityGroupBox.Top = 460;
					CountryComboBox.Location = new Point(110, 20);
					CountryLabel.Location = new Point(10, 20);
					MyLabel.Location = new Point(10, 50);
					MyComboBox.Location = new Point(110, 50);
					this.Width = 370;
					this.Height = 620;
					GenerateButton.Location = new Point(190, 560);
					CloseButton.Location = new Point(275, 560);
					groupBoxReportDate.Location = new Point(195, 128);
					FieldsGroupBox.Width = 340;
					ReportNameGroupBox.Width = 340;
					EntityGroupBox.Width = 340;
					#endregion
					break;

				// Reservation type puts the "include complimentary" check box in the first row, so
				// the combo moves down to y 50. The box grows to 100 high, and the window to 640.
				case ReportName.ReservationType:
					#region Resize Dialog
					CompanyRadioButton.Visible = false;
					AllRadioButton.Visible = AccountRadioButton.Visible = GuestRadioButton.Visible = false;
					checkBoxInclCompTypes.Visible = true;

					checkBoxInclCompTypes.Location = new Point(8, 18);

					this.Width = 370;
					this.Height = 640;
					MyLabel.Location = new Point(8, 48);
					MyComboBox.Location = new Point(100, 50);
					FieldsGroupBox.Width = 340;
					ReportNameGroupBox.Width = 340;
					EntityGroupBox.Width = 340;
					EntityGroupBox.Height = 100;
					EntityGroupBox.Top = 460;
					GenerateButton.Location = new Point(190, 580);
					CloseButton.Location = new Point(275, 580);
					groupBoxReportDate.Location = new Point(195, 128);
					#endregion
					break;

				// The reservation list has no entity filter, so the buttons move up to y 455 and
				// the window shrinks to 530 high.
				case ReportName.ReservationList:

					#region Resize Dialog
					EntityGroupBox.Visible = false;

					this.Width = 380;
					this.Height = 530;
					CloseButton.Location = new Point(275, 455);
					GenerateButton.Location = new Point(180, 455);
					groupBoxReportDate.Location = new Point(195, 128);
					FieldsGroupBox.Width = 340;
					ReportNameGroupBox.Width = 340;
					#endregion
					break;

				// Revenue lists hide both the date group and the entity group. Only this plain
				// variant also narrows StatusGroupBox to 190.
				case ReportName.RevenueList:

					#region Resize Dialog
					groupBoxReportDate.Visible = EntityGroupBox.Visible = false;

					this.Width = 370;
					this.Height = 530;
					GenerateButton.Location = new Point(170, 460);
					CloseButton.Location = new Point(260, 460);
					FieldsGroupBox.Width = 325;
					ReportNameGroupBox.Width = 325;
					StatusGroupBox.Width = 190;
					#endregion
					break;

				case ReportName.RevenueListCustom:

					#region Resize Dialog
					groupBoxReportDate.Visible = EntityGroupBox.Visible = false;

					this.Width = 370;
					this.Height = 530;
					GenerateButton.Location = new Point(170, 460);
					CloseButton.Location = new Point(260, 460);
					FieldsGroupBox.Width = 325;
					ReportNameGroupBox.Width = 325;
					#endregion
					break;

				// Both CMS variants share one layout, with the buttons slightly lower (y 470) than
				// the other revenue lists.
				case ReportName.RevenueListCMS:
				case ReportName.RevenueListCMSCustom:

					#region Resize Dialog
					groupBoxReportDate.Visible = EntityGroupBox.Visible = false;

					this.Width = 370;
					this.Height = 530;
					GenerateButton.Location = new Point(175, 470);
					CloseButton.Location = new Point(260, 470);
					ReportNameGroupBox.Width = 325;
					FieldsGroupBox.Width = 325;
					#endregion
					break;
			}
		}

		/// <summary>
		/// Rebuilds MyComboBox for the current report. It is called from loadControls and again
		/// whenever a radio button or the complimentary check box changes. The "&lt; ALL &gt;" item
		/// is added straight to the combo and selected, so a rebuilt list always starts with no
		/// filter chosen. The report's items are gathered in myCbItems, sorted, and then appended
		/// after it.
		/// </summary>
		private void loadMyComboBox()
		{

			List<myComboBoxItem> myCbItems = new List<myComboBoxItem>();
			myComboBoxItem cbItem = new myComboBoxItem();


			// BeginUpdate stops repainting while the items are replaced. No case returns early, so
			// the EndUpdate at the end is always reached.
			MyComboBox.BeginUpdate();
			MyComboBox.Items.Clear();

			cbItem = new myComboBoxItem();
			// The ID -1 means "all", the same value loadControls and AllRadioButton_CheckedChanged
			// use for mMyComboBoxID.
			cbItem.mDesc = "< ALL >";
			cbItem.mID = -1;
			MyComboBox.Items.Add(cbItem);
			MyComboBox.SelectedItem = cbItem;

			switch (mReportName)
			{
				// Inactive users are still listed, with " (Cancelled)" appended, so reports can
				// filter on staff who have left.
				case ReportName.Employee:
					if (SdlCache.Users != null)
						foreach (SdlUser aUser in SdlCache.Users)
						{
							cbItem = new myComboBoxItem();
							cbItem.mDesc = aUser.IsActive ? SdlCache.DisplayName(aUser.UserID) : SdlCache.DisplayName(aUser.UserID) + " (Cancelled)";
							cbItem.mID = aUser.UserID;
							
							myCbItems.Add(cbItem);
						}
					break;

				case ReportName.Rate:

					if (SdlCache.RateNames != null)
						foreach (SdhRateName aRate in SdlCache.RateNames)
						{
							if (aRate.IsActive)
							{
								cbItem = new myComboBoxItem();
								cbItem.mDesc = aRate.Description;
								cbItem.mID = aRate.RateNameID;
								
								myCbItems.Add(cbItem);
							}
						}
					break;

				case ReportName.UserDefined:
					if (SdlCache.MarketCategories != null)
						foreach (SdlMarketCategory aMarketCategory in SdlCache.MarketCategories)
						{
							if (aMarketCategory.IsActive)
							{

								cbItem = new myComboBoxItem();
								cbItem.mDesc = aMarketCategory.Name;
								cbItem.mID = aMarketCategory.MarketCategoryID;

								myCbItems.Add(cbItem);
							}
						}
					break;

				// The entries depend on the radio button. Company lists active accounts whose type
				// is not NotAssigned, Company or FITStay. Account lists only the Company and
				// FITStay types. With All or Guest checked, the list holds only "< ALL >".
				case ReportName.BookedBy:
				case ReportName.PayResponsibility:
					if (CompanyRadioButton.Checked)
					{
						foreach (AccountsStruct account in SdlCache.Accounts)
							if (account.mIsActive && account.mAccountTypeID != (int)AccountTypeConsts.NotAssigned
								&& account.mAccountTypeID != (int)AccountTypeConsts.Company
								&& account.mAccountTypeID != (int)AccountTypeConsts.FITStay)
							{
								cbItem = new myComboBoxItem();
								cbItem.mDesc = account.mName;
								cbItem.mID = account.mAccountID;
								
								myCbItems.Add(cbItem);
							}
					}
					else if (AccountRadioButton.Checked)
					{
						foreach (AccountsStruct account in SdlCache.Accounts)
							if (account.mIsActive)
							{
								if (account.mAccountTypeID == (int)AccountTypeConsts.Company
									|| account.mAccountTypeID == (int)AccountTypeConsts.FITStay)
								{
									cbItem = new myComboBoxItem();
									cbItem.mDesc = account.mName;
									cbItem.mID = account.mAccountID;
									
									myCbItems.Add(cbItem);
								}
							}
					}
					break;


				case ReportName.BusinessSource:
					if (SdlCache.Referals != null)
						foreach (SdlReferal aReferal in SdlCache.Referals)
						{
							if (aReferal.IsActive)
							{
								cbItem = new myComboBoxItem();
								cbItem.mDesc = aReferal.Name;
								cbItem.mID = aReferal.ReferalID;
								
								myCbItems.Add(cbItem);
							}
						}

					break;

				// Every country is listed, active or not, with its ID as the filter value.
				case ReportName.Nationality:
					if (SdlCache.Countries != null)
						foreach (SdlCountry aCountry in SdlCache.Countries)
						{
							cbItem = new myComboBoxItem();
							cbItem.mDesc = aCountry.Name;
							cbItem.mID = aCountry.ID;
							
							myCbItems.Add(cbItem);
						}

					break;

				// Only active products that the cache classifies as accommodation or conference
				// are listed. Each is shown as "name - description" so rooms with the same name
				// can be told apart.
				case ReportName.Room:

					if (SdlCache.Products != null)
						foreach (SdhProduct aProduct in SdlCache.Products)
						{
							if (aProduct.IsActive)
							{
								if (SdlCache.IsAccommodation(aProduct.ProductID) || SdlCache.IsConference(aProduct.ProductID))
								{
									cbItem = new myComboBoxItem();
									cbItem.mDesc = aProduct.Name + " - " + aProduct.Description.Trim();
									cbItem.mID = aProduct.ProductID;
									
									myCbItems.Add(cbItem);
								}
							}
						}
					break;

				// Like the room list, this keeps only active accommodation or conference product
				// types.
				case ReportName.RoomType:
					if (SdlCache.ProductTypes != null)
						foreach (SdhProductType aProductType in SdlCache.ProductTypes)
						{
							if (aProductType.IsActive)
							{
								if (aProductType.IsAccommodation || aProductType.IsConference)
								{
									cbItem = new myComboBoxItem();
									cbItem.mDesc = aProductType.Name;
									cbItem.mID = aProductType.ProductTypeID;
									
									myCbItems.Add(cbItem);
								}
							}
						}
					break;

				// Joins two sources in one list: reservation types from the cache and conference
				// types fetched from the database server on each rebuild. Complimentary
				// reservation types appear only when checkBoxInclCompTypes is checked.
				case ReportName.ReservationType:
					if (SdlCache.ResTypes != null)
					{
						foreach (SdlReservationType aReservationType in SdlCache.ResTypes)
						{
							if (aReservationType.IsActive)
							{
								if (!aReservationType.IsComplimentary || (checkBoxInclCompTypes.Checked && aReservationType.IsComplimentary))
								{
									cbItem = new myComboBoxItem();
									cbItem.mDesc = aReservationType.Description;
									cbItem.mID = aReservationType.ReservationTypeID;
									// mIsAcc records which source an entry came from: true for a
									// reservation type, false for a conference type. Both store
									// their ID in the same mID field.
									cbItem.mIsAcc = true;

									myCbItems.Add(cbItem);
								}
							}
						}


						// This is a live server call, not a cache read, so each toggle of the
						// complimentary check box queries the database again.
						SdlConferenceTypes sct = SdlDB.DBServer.LoadConferenceTypes();

						if (sct.ConferenceTypes != null)
						{
							foreach (SdlConferenceType aConferenceType in sct.ConferenceTypes)
							{
								if (aConferenceType.IsActive && aConferenceType.IsActive)
								{
									cbItem = new myComboBoxItem();
									cbItem.mDesc = aConferenceType.Name;
									cbItem.mID = aConferenceType.ConferenceTypeID;
									cbItem.mIsAcc = false;

									myCbItems.Add(cbItem);
								}
							}
						}
					}

					break;

				case ReportName.ReservationStatuses:
					if (SdlCache.ReservationStatuses != null)
						foreach (SdlReservationStatus aReservationStatus in SdlCache.ReservationStatuses)
						{
							if (aReservationStatus.IsActive)
							{
								cbItem = new myComboBoxItem();
								cbItem.mDesc = aReservationStatus.Description;
								cbItem.mID = aReservationStatus.ReservationStatusID;
								
								myCbItems.Add(cbItem);
							}
						}
					break;


				// Fills the country picker rather than MyComboBox. It keeps the cache's order and
				// preselects the venue's default country. MyComboBox keeps only the "< ALL >"
				// entry.
				case ReportName.ProvinceState:
					var cbiS = new myComboBoxItem();

					CountryComboBox.BeginUpdate();
					CountryComboBox.Items.Clear();

					//Keep the country list in its given order
					CountryComboBox.Sorted = false;

					foreach (SdlCountry aCountry in SdlCache.Countries)
					{
						cbiS.mID = aCountry.ID;
						cbiS.mDesc = aCountry.Name;
						
						CountryComboBox.Items.Add(cbiS);
						if (mActiveVenue.DefaultCountryID == aCountry.ID)
						{
							CountryComboBox.SelectedItem = cbiS;
						}
					}
					CountryComboBox.EndUpdate();

					// Index 0 is the "< ALL >" entry added above.
					MyComboBox.SelectedIndex = 0;

					break;

				case ReportName.ReservationReason:
					foreach (SdlReservationReason aReservationReason in SdlCache.ReservationReasons)
					{
						cbItem = new myComboBoxItem();
						cbItem.mDesc = aReservationReason.Description;
						cbItem.mID = aReservationReason.ReservationReasonID;

						myCbItems.Add(cbItem);
					}

					break;

				// Voucher uses free text, so the combo is swapped for the text box. The combo
				// still holds "< ALL >", but it is hidden.
				case ReportName.Voucher:
					MyComboBox.Visible = false;
					MyTextBox.Visible = true;
					break;

			}

			// Sorts by description with string.CompareTo, which is culture-aware. Each mDesc must
			// be non-null for this to work. "< ALL >" is not in this list, so it stays first
			// however the names compare.
			myCbItems.Sort(delegate(myComboBoxItem x, myComboBoxItem y) 
			{
				return x.mDesc.CompareTo(y.mDesc);
			});

			foreach (myComboBoxItem val in myCbItems)
				MyComboBox.Items.Add(val);

			// Matches the BeginUpdate at the top of the method.
			MyComboBox.EndUpdate();

		}

		/// <summary>
		/// Copies the chosen entry's ID into mMyComboBoxID. Picking "&lt; ALL &gt;" stores -1. A
		/// null selection leaves the previous value in place.
		/// </summary>
		void MyComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (MyComboBox.SelectedItem != null)
			{
				myComboBoxItem combobox = (myComboBoxItem)MyComboBox.SelectedItem;
				mMyComboBoxID = combobox.mID;
			}
		}

		/// <summary>
		/// Keeps the end date from falling before the start date. Moving the start past the end
		/// drags the end forward. For example, start 10th and end 5th gives an end of 10th. Equal
		/// dates are allowed.
		/// </summary>
		void StartDateTimePicker_ValueChanged(object sender, EventArgs e)
		{
			if (EndDateTimePicker.Value <= StartDateTimePicker.Value)
			{
				EndDateTimePicker.Value = StartDateTimePicker.Value;
			}
		}

		/// <summary>
		/// Same check as the start handler, so an end date picked before the start snaps back to
		/// the start date.
		/// </summary>
		void EndDateTimePicker_ValueChanged(object sender, EventArgs e)
		{
			if (EndDateTimePicker.Value <= StartDateTimePicker.Value)
			{
				EndDateTimePicker.Value = StartDateTimePicker.Value;
			}
		}

		/// <summary>
		/// CheckedChanged fires both on the button being unchecked and on the one being checked, so
		/// the list is rebuilt only on the checked side, and only once per switch.
		/// </summary>
		void CompanyRadioButton_CheckedChanged(object sender, EventArgs e)
		{
			if (CompanyRadioButton.Checked)
				loadMyComboBox();
		}

		/// <summary>
		/// Only the booked-by and payment reports use the All option. Checking it clears the filter
		/// to -1 and locks the combo, and unchecking it unlocks the combo for the next choice.
		/// </summary>
		void AllRadioButton_CheckedChanged(object sender, EventArgs e)
		{
			if (mReportName == ReportName.BookedBy || mReportName == ReportName.PayResponsibility)
			{
				if (AllRadioButton.Checked)
				{
					MyComboBox.Text = "< ALL >";
					mMyComboBoxID = -1;
					MyComboBox.Enabled = false;
				}
				else
					MyComboBox.Enabled = true;
			}
		}

		/// <summary>
		/// Guest has no list to pick from, so the combo is locked and shows "Guest" as its text.
		/// Unchecking Guest unlocks the combo.
		/// </summary>
		void GuestRadioButton_CheckedChanged(object sender, EventArgs e)
		{
			if (GuestRadioButton.Checked)
			{
				MyComboBox.Enabled = false;
				MyComboBox.Text = "Guest";
			}
			else
				MyComboBox.Enabled = true;
		}

		/// <summary>
		/// Rebuilds the list with the Company and FITStay accounts once this button becomes
		/// checked.
		/// </summary>
		void AccountRadioButton_CheckedChanged(object sender, EventArgs e)
		{
			if (AccountRadioButton.Checked)
				loadMyComboBox();
		}
		/// <summary>
		/// Rebuilds the list so complimentary reservation types are added or removed. This also
		/// resets the selection to "&lt; ALL &gt;" and reloads conference types from the server.
		/// </summary>
		void chbInclCompTypes_CheckedChanged(object sender, EventArgs e)
		{
			loadMyComboBox();
		}
		#endregion

	}
}
