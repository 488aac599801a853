/*
 * Reads, checks and writes venue-level settings for the SdlVenueInfo partial class, using SdVenues
 * and SdlInterfaces rows keyed by VenueID together with the in-memory copies held in SdlCache. The
 * static getters build flat structs from the cached active venue, and the instance setters write
 * one column and then put this instance back into SdlCache.ActiveVenue. The CRS setters instead
 * clear SdlCache.Interfaces. Support status comes from a two-digit code at the start of
 * mVenueSupport, which a background download refreshes through UpdateVenueSupport, and both
 * support checks decode it in the same way. Setting a default reservation rate first runs
 * doDefaultReservationRateChecks and writes only when those checks pass.
 */
namespace BelraBex
{
	#region Using Directives

	using SBase;
	using System;
	using System.Data.Common;
	using System.Data;
	using System.Text;
	using System.Windows.Forms;
	using System.Drawing;
	using DatabaseHandlers;
	using DatabaseHandlers.DatabaseInterface;
	using System.Threading;
	using static LANREVO.ExtensionMethods;

	#endregion

	public partial class SdlVenueInfo
	{
		#region Public Methods

		/// <summary>
		/// Copies the cached venue into a flat ActiveVenueInfoStruct. VenueID is taken from the
		/// argument, and every other venue field comes from SdlCache.ActiveVenueFromDB. The ESD,
		/// key card, third-party server, cut card and CRS flags come from SdlCache.Interfaces, and
		/// the two web permissions come from Devices.MayExecuteApp.
		/// </summary>
		public static ActiveVenueInfoStruct GetActiveVenueInfoFromDB(int pVenueID)
		{
			// No null check is made here, so the method relies on SdlCache.ActiveVenueFromDB
			// returning a venue.
			SdlVenueInfo venueInfo = SdlCache.ActiveVenueFromDB;
			return new ActiveVenueInfoStruct
			{
				VenueID = pVenueID,
				AccountID = venueInfo.AccountID,
				Name = venueInfo.Name,
				Child1Text = venueInfo.Child1Text,
				Child2Text = venueInfo.Child2Text,
				Child3Text = venueInfo.Child3Text,
				ContactText1 = venueInfo.ContactText1,
				ContactText2 = venueInfo.ContactText2,
				ReservationText1 = venueInfo.ReservationText1,
				ReservationText2 = venueInfo.ReservationText2,
				ReservationText3 = venueInfo.ReservationText3,
				ReservationText4 = venueInfo.ReservationText4,
				DefaultTitleID = venueInfo.DefaultTitleID,
				CMSTimeArrive = venueInfo.CMSTimeArrive,
				CMSTimeDepart = venueInfo.CMSTimeDepart,
				TimeArrive = venueInfo.TimeArrive,
				TimeDepart = venueInfo.TimeDepart,
				CurrencySymbol = venueInfo.CurrencySymbol,
				CurrencyNumber = venueInfo.CurrencyNumber,
				ActivateForeignCurrency = venueInfo.ActivateForeignCurrency,
				ForeignCurrencyID = venueInfo.ForeignCurrencyID,
				TentativeText = venueInfo.TentativeText,
				DefaultRateNameID = venueInfo.DefaultRateNameID,
				DefaultReservationRateNameID = venueInfo.DefaultReservationRateNameID,
				DefaultConferenceReservationRateNameID = venueInfo.DefaultConferenceRateNameID,
				ContactDatabaseName = venueInfo.ContactDatabaseName,
				PromptReason = venueInfo.PromptReason,
				SurveyActive = venueInfo.SurveyActive,
				SurveyManualControl = venueInfo.SurveyManualControl,
				ConfDepositPercentage = venueInfo.ConfDepositPercentage,
				DepositPercentage = venueInfo.DepositPercentage,
				AccountingSystem = venueInfo.AccountingSystem,
				AccountingCompanyName = venueInfo.AccountingCompanyName,
				ManageByInvoiceControl = venueInfo.ManageByInvoiceControl,
				BOSinCMS = venueInfo.BOSinCMS,
				ServerNo = venueInfo.ServerNo,
				ESDActive = SdlCache.Interfaces.ESDActive,
				VenueType = venueInfo.VenueType,
				AllowInvoiceCancel = venueInfo.AllowInvoiceCancel,
				AllowTransReverseAny = venueInfo.AllowTransReverseAny,
				AllowTransEditAny = venueInfo.AllowTransEditAny,
				CommAutomate = venueInfo.CommAutomate,
				ActiveOutsInPOS = venueInfo.ActiveOutsInPOS,
				AutoInvPostedDebtorsFromPOS = venueInfo.AutoInvPostedDebtorsFromPOS,
				SingleGroupContact = venueInfo.SingleGroupContact,
				PayNowID = venueInfo.PayNowID,
				IDPrefix = venueInfo.IDPrefix,
				ReplicateOptionsMaster = venueInfo.ReplicateOptionsMaster,
				ReplicateOptionsSlave1 = venueInfo.ReplicateOptionsSlave1,
				ReplicateOptionsSlave2 = venueInfo.ReplicateOptionsSlave2,
				DefaultCMSCalenderView = venueInfo.DefaultCMSCalenderView,
				CalendarDisplay = venueInfo.CalendarDisplay,
				ForceDayEndDays = venueInfo.ForceDayEndDays,
				ForceCashupsBeforeDayEnd = venueInfo.ForceCashupsBeforeDayEnd,
				PermitInHouseCheckedOutOnly = venueInfo.PermitInHouseCheckedOutOnly,
				PermitActiveOutDayEnd = venueInfo.PermitActiveOutDayEnd,
				AutomateTrans = venueInfo.AutomateTrans,
				AllowSMSWebservice = venueInfo.AllowSMSWebservice,
				AllowGOAWebservice = Devices.MayExecuteApp(8204),
				AllowEGuest = Devices.MayExecuteApp(8220),
				ShareContactDatabase = venueInfo.ShareContactDatabase(),
				InterfaceUserID = venueInfo.InterfaceUserID,
				VATRegNo = venueInfo.VATRegNo,
				AutoCancelReservations = venueInfo.AutoCancelReservations,
				CancelReservationWithPayments = venueInfo.CancelReservationWithPayments,
				ForceDepositPayment = venueInfo.ForceDepositPayment,
				EnforceBussinessSource = venueInfo.EnforceBussinessSource,
				PayGateCompanyID = venueInfo.PayGateCompanyID,
				PayGatePassword = venueInfo.PayGatePassword,
				SaveCancelAsNoShow = venueInfo.SaveCancelAsNoShow,
				ForceTaxSelection = venueInfo.ForceTaxSelection,
				AllocateSupervisorPaymentsToWaiter = venueInfo.AllocateSupervisorPaymentsToWaiter,
				DefaultCountryID = venueInfo.DefaultCountryID,
				EmployeeDoNotify = venueInfo.EmployeeDoNotify,
				EmployeeNotifyID = venueInfo.EmployeeNotifyID,
				EmployeeGroupDoNotify = venueInfo.EmployeeGroupDoNotify,
				EmployeeNotifyGroupID = venueInfo.EmployeeNotifyGroupID,
				PromptCashup = venueInfo.PromptCashup,
				KeyCardProvider = SdlCache.Interfaces.KeyCardProvider,
				ThirdPartyServer = SdlCache.Interfaces.ThirdPartyServer,
				PreventNonZeroCutCard = SdlCache.Interfaces.PreventNonZeroCutCard,
				BirthdayMessage = venueInfo.BirthdayMessage,
				BirthdayEmailSubject = venueInfo.BirthdayEmailSubject,
				AnniversaryMessage = venueInfo.AnniversaryMessage,
				AnniversaryEmailSubject = venueInfo.AnniversaryEmailSubject,
				EnforceReason = venueInfo.EnforceReason,
				EnforceReservationText1 = venueInfo.EnforceReservationText1,
				EnforceReservationText2 = venueInfo.EnforceReservationText2,
				EnforceReservationText3 = venueInfo.EnforceReservationText3,
				EnforceReservationText4 = venueInfo.EnforceReservationText4,
				PastelDebtorControlAccount = venueInfo.PastelDebtorControlAccount,
				PostSummaryTotals = venueInfo.PostSummaryTotals,
				CRSActive = SdlCache.Interfaces.CRSSync,
				CheckInEmailSubject = venueInfo.CheckInEmailSubject,
				CheckInEmailSMSBody = venueInfo.CheckInEmailSMSBody,
				PreOrderProductsOnCheckInApp = venueInfo.PreOrderProductsOnCheckInApp,
				PreCheckInMessage = venueInfo.PreCheckInMessage,
				EnforcePhotoMessage = venueInfo.EnforcePhotoMessage,
				EnforceImageMessage = venueInfo.EnforceImageMessage,
				PhotoButtonText = venueInfo.PhotoButtonText,
				AttachPhotoButtonText = venueInfo.AttachPhotoButtonText, 
				WebSite = venueInfo.WebSite,
				AutomatedEmailMessage = venueInfo.AutomatedEmailMessage,
				ManagePOSGratuities = venueInfo.ManagePOSGratuities,
				ManageRESGratuities = venueInfo.ManageRESGratuities,
				EGuestMessage = venueInfo.EGuestMessage,
				PreCheckInHTMLDocID = venueInfo.PreCheckInHTMLDocID,
				EmailManager = venueInfo.EmailManager,
				AutomatedNotifyEmail1 = venueInfo.AutomatedNotifyEmail1,
				AutomatedNotifyEmail2 = venueInfo.AutomatedNotifyEmail2,
				SetIntCatTaxed = venueInfo.SetIntCatTaxed,
				PastelDeliveryCode = venueInfo.PastelDeliveryCode,
				PastelDeliveryDescription = venueInfo.PastelDeliveryDescription,
				PastelDeliveryID = venueInfo.PastelDeliveryID,
				PastelDeliveryGuid = venueInfo.PastelDeliveryGuid,
				PastelSupDiscCode = venueInfo.PastelSupDiscCode,
				PastelSupDiscDescription = venueInfo.PastelSupDiscDescription,
				PastelSupDiscID = venueInfo.PastelSupDiscID,
				PastelSupDiscGuid = venueInfo.PastelSupDiscGuid,
				PastelDepositID = venueInfo.PastelDepositID,
				PastelRCDepositID = venueInfo.PastelRCDepositID,
				PastelRCDepositCode = venueInfo.PastelRCDepositCode,
				PastelRCDepositDescription = venueInfo.PastelRCDepositDescription,
				AccountingAnalysisTypeID = venueInfo.AccountingAnalysisTypeID,
				AccAnalysisTypeDescription = venueInfo.AccAnalysisTypeDescription,
				MapByCategory = venueInfo.MapByCategory,
				MapBySubCategory = venueInfo.MapBySubCategory,
				MapRevCentres = venueInfo.MapRevCentres,
				PastelDepositGuid = venueInfo.PastelDepositGuid,
				AutoLogoutTime = venueInfo.AutoLogoutTime,
				PostPaymentsSummary = venueInfo.PostPaymentsSummary,
				SupplierPrefix = venueInfo.SupplierPrefix,
				SendGuestConfirmationSMS = venueInfo.SendGuestConfirmationSMS,
				SendVenueConfirmationSMS = venueInfo.SendVenueConfirmationSMS,
				SMSConfNumbers = venueInfo.SMSConfNumbers,
				PastelPurchasesTaxItemCode = venueInfo.PastelPurchasesTaxItemCode
			};
		}

		/// <summary>
		/// Returns the deposit and security-deposit settings of the cached active venue. Any ID
		/// below 1, such as 0 or -5, returns a default struct without touching the cache. For other
		/// IDs, the argument is used only in the error message.
		/// </summary>
		public static Structs.VenueDepositDetails GetVenueDepositDetails(int pVenueID)
		{
			Structs.VenueDepositDetails venueInfo = new Structs.VenueDepositDetails();

			if (pVenueID < 1)
			{
				return venueInfo;
			}

			// A failure while reading the cache is logged and rethrown with the venue ID added, so
			// callers never get a partly filled struct.
			try
			{
				SdlVenueInfo ai = SdlCache.ActiveVenue;

				// DepositAccType is read from the backing field mDepositAccType and not through a
				// property, unlike the other members.
				venueInfo = new Structs.VenueDepositDetails
				{
					DepositPercentage = ai.DepositPercentage,
					DepositDue = ai.DepositDue,
					ForceDeposit = ai.ForceDeposit,
					ForceDepositPayment = ai.ForceDepositPayment,
					ConfDepositPercentage = ai.ConfDepositPercentage,
					DepositDateType = ai.DepositDateType,
					DepositAccType = ai.mDepositAccType,
					DepositLessComm = ai.DepositLessComm,
					DepositMessage = ai.DepositMessage,
					DepositHeader = ai.DepositHeader,
					DepositBanking = ai.DepositBanking,
					DepositCancel = ai.DepositCancel,
					DepositAccomOnly = ai.DepositAccomOnly,
					ConfDepositAccomConfOnly = ai.ConfDepositAccomConfOnly,
					ConfDepositDue = ai.ConfDepositDue,
					DepositPackage = ai.DepositPackage,
					PastelDepositCode = ai.PastelDepositCode,
					PastelDepositDescription = ai.PastelDepositDescription,
					SecurityDeposit = ai.SecurityDeposit,
					SecurityDepositAmount = ai.SecurityDepositAmount,
					DepositFormat = ai.DepositFormat,
					WordDepositTemplate = ai.WordDepositTemplate,
					SecurityDepositCollectMethod = ai.SecurityDepositCollectMethod,
					SecurityDepositCollectWhen = ai.SecurityDepositCollectWhen,
					SecurityDepositCollectNumDays = ai.SecurityDepositCollectNumDays,
					SecurityDepositReturnMethod = ai.SecurityDepositReturnMethod,
					SecurityDepositReturnWhen = ai.SecurityDepositReturnWhen
				};
			}
			catch (Exception e)
			{
				Utils.WriteLog(e);

				throw new Exception("Could not load deposit details for VenueID=" + pVenueID, e);
			}
			return venueInfo;
		}

		/// <summary>
		/// Saves or deletes one web image and returns the resulting image ID, or -1. When
		/// ImageChanged is false nothing happens and the result is -1. A non-empty FileData saves
		/// the decoded bitmap. An empty FileData with ImageID above 0 deletes that image, and an
		/// empty FileData with ImageID 0 or less does nothing.
		/// </summary>
		public static int SaveWebVenueImages(Structs.VenueImageSaveStruct pSavedImage)
		{
			var webImageId = -1;
			if (pSavedImage.ImageChanged)
			{
				//
				//check if we need to save new image or delete
				//
				if (!string.IsNullOrEmpty(pSavedImage.FileData))
				{
					//
					//save image
					//
					var venueImage = new SdlImage(pSavedImage.ImageID)
					{
						Image = pSavedImage.FileData.Base64StringToBitmap(),
						ImageID = pSavedImage.ImageID,
						WebGUID = pSavedImage.WebGUIDno,
						IsGalleryImage = pSavedImage.IsGalleryImage,
						BDCTagID = pSavedImage.BDCTagID,
						IsMain = pSavedImage.IsMain
					};

					venueImage.Save();
					// The ID is read back after Save, so the caller gets whatever ID the image
					// holds once it has been stored.
					webImageId = venueImage.ImageID;
				}
				else
				{
					if (pSavedImage.ImageID > 0)
					{
						//
						//delete image
						//
						var venueImage = new SdlImage(pSavedImage.ImageID)
						{
							ImageID = pSavedImage.ImageID,
							WebGUID = pSavedImage.WebGUIDno,
							IsGalleryImage = pSavedImage.IsGalleryImage,
							BDCTagID = pSavedImage.BDCTagID,
							IsMain = pSavedImage.IsMain
						};

						venueImage.Delete();
						// A deleted image also reports -1, so the caller cannot tell a delete from
						// an unchanged image by the return value alone.
						webImageId = -1;
					}
				}
			}

			return webImageId;
		}

		/// <summary>
		/// Create and Save both go through doSave. Create passes the given ID with true, and Save
		/// passes this instance's own mVenueID with false.
		/// </summary>
		public bool Create(int pVenueID)
		{
			return doSave(pVenueID, true);
		}

		/// <summary>
		/// Returns false with a message when the support status code is not 0, and true otherwise.
		/// For example, "01 Renewal due" gives false and a message made of the standard notice, a
		/// blank line and "Renewal due". "00 Note" gives true, but the message is still "Note".
		/// </summary>
		public bool CheckSupportAgreement(out string pMessage)
		{
			bool pResult = true;
			string pSupMessage = "";
			pMessage = "";
			// getVenueSupport returns true when no status is stored, so an empty mVenueSupport
			// gives true and an empty message.
			if (!getVenueSupport(out pSupMessage))
			{
				if (pSupMessage.Length > 0)
				{
					pSupMessage = "Functionality unavailable, " +
						"Please contact the Lordalia support office for more details.\n\n" + pSupMessage;
				}
				else
				{
					pSupMessage = "Functionality unavailable, Please contact the Lordalia support office for more details.";
				}
				pResult = false;
			}

			if (pSupMessage.Length > 0)
			{
				pMessage = pSupMessage;
			}

			return pResult;
		}

		/// <summary>
		/// Decodes mVenueSupport, where the first two characters are a numeric code and the text
		/// from index 3 onward is the message. For "00 OK" the message is "OK" and the result is
		/// true, and for "02 Hold" the result is false.
		/// </summary>
		private bool getVenueSupport(out string message)
		{
			// Start of a background refresh only; the decoding below uses whatever mVenueSupport
			// holds when that call returns.
			UpdateVenueSupport();
			message = "";
			mVenueSupport = mVenueSupport.Trim();
			if (mVenueSupport.Length > 0)
			{
				// A value of exactly three characters or fewer keeps the message empty.
				if (mVenueSupport.Length > 3)
				{
					message = mVenueSupport.Substring(3, mVenueSupport.Length - 3);
				}
				return Convert.ToInt32(mVenueSupport.Substring(0, 2)) == 0;
			}
			return true;
		}

		/// <summary>
		/// Uses the same decoding as getVenueSupport but returns true only when the code is 2, so
		/// "02 Account on hold" gives true with the message "Account on hold". A code that cannot
		/// be parsed returns false here instead of throwing.
		/// </summary>
		public bool IsVenueSuspended(out string message)
		{
			UpdateVenueSupport();
			message = "";
			mVenueSupport = mVenueSupport.Trim();
			if (mVenueSupport.Length > 0)
			{
				if (mVenueSupport.Length > 3)
				{
					message = mVenueSupport.Substring(3, mVenueSupport.Length - 3);
				}
				try
				{
					return Convert.ToInt32(mVenueSupport.Substring(0, 2)) == 2;
				}
				catch
				{
					return false;
				}
			}
			return false;
		}

		/// <summary>
		/// Writes only the date part of pForexDate to this venue's ForexDate column. The method
		/// does nothing at all when there is no active venue in the cache.
		/// </summary>
		public void SetForexDate(DateTime pForexDate)
		{
			if (SdlCache.ActiveVenue != null)
			{
				string sql = "";
				try
				{
					using (IDatabase dbConn = DatabaseHandler.GetDatabaseHandler())
					{
						sql = "UPDATE SdVenues SET ForexDate=@ForexDate WHERE VenueID=" + mVenueID;
						dbConn.CreateCommand(sql);
						// A parameter is used for the date, and the time part is dropped, so 14:30
						// on a given day is stored as midnight of that day.
						dbConn.AddParameter("@ForexDate", DbType.DateTime, pForexDate.Date);
						dbConn.ExecuteNonQuery();

						if (SdlCache.ActiveVenue != null)
						{
							// Replacing the cached active venue with this instance keeps later
							// reads of SdlCache.ActiveVenue on the object that just changed.
							SdlCache.ActiveVenue = this;
						}
					}
				}
				catch (Exception e)
				{
					Utils.WriteLog(e);
					throw new Exception("Could not change the Forex Date", e);
				}
			}
		}

		/// <summary>
		/// Reads ForexDate for this venue and returns its date part. The method falls back to today
		/// when there is no active venue, when no row is found, or when the column is NULL.
		/// </summary>
		public DateTime GetForexDate()
		{
			DateTime mForexDate = DateTime.Today;
			if (SdlCache.ActiveVenue != null)
			{
				try
				{
					string sqlCmd = "SELECT ForexDate FROM SdVenues WHERE VenueID=" + mVenueID;
					using (IDatabase dbConn = DatabaseHandler.GetDatabaseHandler())
					{
						dbConn.CreateCommand(sqlCmd);
						using (DbDataReader rData = dbConn.ExecuteReader())
						{
							if (rData.Read())
							{
								mForexDate = rData.IsDBNull(0) ? DateTime.Today : rData.GetDateTime(0);
							}
						}
					}
				}
				catch (Exception e)
				{
					Utils.WriteLog(e);
					throw new Exception("Could not load the Forex Date", e);
				}
			}

			return mForexDate.Date;
		}

		/// <summary>
		/// Flips SHDVerified with the SQL bitwise NOT and records who made the change. Calling it
		/// twice restores the earlier value. It returns true whenever no exception is raised,
		/// whether or not a row was updated.
		/// </summary>
		public static bool SHDVerify(int pVenueID, string pVerifiedBy)
		{
			try
			{
				string sql = "UPDATE SdVenues SET SHDVerified = ~SHDVerified, SHDVerifiedBy = " + pVerifiedBy.SQLString(false) + " WHERE VenueID=" + pVenueID;
				using (IDatabase dbConn = DatabaseHandler.GetDatabaseHandler())
				{
					dbConn.CreateCommand(sql);
					dbConn.ExecuteNonQuery();
				}
			}
			catch (Exception e)
			{
				Utils.WriteLog(e);
				throw new Exception("Could not set client as verified", e);
			}

			return true;
		}

		/// <summary>
		/// Always reports true when the application is not hosted, and queries the database only
		/// for hosted installs. A missing row gives false.
		/// </summary>
		public static bool IsSHDVerified(int pVenueID)
		{
			if (!Utils.IsHostedByLordalia())
			{
				return true;
			}
			bool verified = false;
			try
			{
				// NOLOCK lets this read proceed without waiting on other writers to the venue row.
				string sqlCmd = "SELECT SHDVerified FROM SdVenues WITH (NOLOCK) WHERE VenueID=" + pVenueID;
				using (IDatabase dbConn = DatabaseHandler.GetDatabaseHandler())
				{
					dbConn.CreateCommand(sqlCmd);
					using (DbDataReader rData = dbConn.ExecuteReader())
					{
						if (rData.Read())
						{
							verified = dbConn.SQLGetBoolean(rData, 0);
						}
					}
				}
			}
			catch (Exception e)
			{
				Utils.WriteLog(e);
				throw new Exception("Could not load verified status", e);
			}

			return verified;
		}
		/// <summary>
		/// Sets the current venue's default rate name to a given value
		/// </summary>
		/// <param name="pRateNameID">The rate name to use as default.</param>
		public void SetDefaultRate(int pRateNameID)
		{
			if (SdlCache.ActiveVenue != null)
			{
				string sql = "";
				try
				{
					// The field is set before the update so that the SQL and the cached instance
					// carry the same ID.
					mDefaultRateNameID = pRateNameID;
					sql = "UPDATE SdVenues SET RateNameID=" + mDefaultRateNameID.SQLSetIdStr() + " WHERE VenueID=" + mVenueID;
					using (IDatabase dbConn = DatabaseHandler.GetDatabaseHandler())
					{
						dbConn.CreateCommand(sql);
						dbConn.ExecuteNonQuery();
					}
					if (SdlCache.ActiveVenue != null)
					{
						SdlCache.ActiveVenue = this;
					}
				}
				catch (Exception e)
				{
					Utils.WriteLog(e);
					throw new Exception("Could not change the default rate", e);
				}
			}
		}

		/// <summary>
		/// Sets the current venue's default rate name to a given value
		/// </summary>
		/// <param name="pRateNameID">The rate name to use as default.</param>
		/// <param name="pIsConference">True for the conference default rate, false for the accommodation one.</param>
		public Structs.ResponseStruct SetDefaultReservationRate(int pRateNameID, bool pIsConference)
		{
			bool changeOk = false;
			if (SdlCache.ActiveVenue != null)
			{
				// Validation runs before any field or row changes. A failed check is returned
				// unchanged, with its caption and message for the user.
				Structs.ResponseStruct pRecord = doDefaultReservationRateChecks(pRateNameID, pIsConference);

				if (!pRecord.Result)
				{
					return pRecord;
				}

				string sql = "";
				try
				{
					// Only one of the two fields and columns is touched, and pIsConference chooses
					// between the conference and the reservation default rate.
					if (pIsConference)
					{
						mDefaultConferenceRateNameID = pRateNameID;
					}
					else
					{
						mDefaultReservationRateNameID = pRateNameID;
					}
					sql = "UPDATE SdVenues SET";
					if (pIsConference)
					{
						sql += " Conference_RateNameID=" + mDefaultConferenceRateNameID.SQLSetIdStr();
					}
					else
					{
						sql += " Reservation_RateNameID=" + mDefaultReservationRateNameID.SQLSetIdStr();
					}
					sql += " WHERE VenueID=" + mVenueID;
					using (IDatabase dbConn = DatabaseHandler.GetDatabaseHandler())
					{
						dbConn.CreateCommand(sql);
						// Success means at least one row changed, so a VenueID with no SdVenues
						// row gives Result false without an exception.
						changeOk = (dbConn.ExecuteNonQuery() > 0);
					}

					if (SdlCache.ActiveVenue != null)
					{
						SdlCache.ActiveVenue = this;
					}
				}
				catch (Exception e)
				{
					Utils.WriteLog(e);
					throw new Exception("Could not change the " + (pIsConference ? "Conference" : "Accommodation") +
										" default rate", e);
				}
			}
			// With no active venue the method skips everything above and reports Result false with
			// empty texts.
			return (new Structs.ResponseStruct { ID = pRateNameID, Result = changeOk, CaptionText = String.Empty, MessageText = String.Empty });
		}

		/// <summary>
		/// Validates that a rate name can become the conference or accommodation default. It
		/// returns the first failure found, or Result true with empty texts when all checks pass.
		/// The checks run in a fixed order: an active venue must exist, and a conference rate must
		/// differ from the reservation default. A month rate with that ID must be active, this
		/// month's rate table must have values, and the product types must be cached and covered by
		/// the rate.
		/// </summary>
		public Structs.ResponseStruct doDefaultReservationRateChecks(int pRateNameID, bool pIsConference)
		{
			bool found = true;
			bool foundRate = false;
			Structs.ResponseStruct pRecord = new Structs.ResponseStruct { ID = pRateNameID, Result = true, CaptionText = String.Empty, MessageText = String.Empty };
			if (SdlCache.ActiveVenue == null)
			{
				pRecord.Result = false;
				pRecord.CaptionText = "";
				pRecord.MessageText = "";
				return pRecord;
			}

			if (pIsConference)
			{
				//
				//conference set - check if we trying to set it as the accommodation default rate, cant be the same
				//
				if (SdlCache.ActiveVenue.DefaultReservationRateNameID == pRateNameID)
				{
					pRecord.Result = false;
					pRecord.CaptionText = SdlResources.getValue("strPack");
					pRecord.MessageText = "\"Conference Default Rate\" cannot be the same as \"Reservation Default Rate\" !";
					return pRecord;
				}
			}

			if (SdlCache.RateNames != null)
			{
				//
				//check if ratename is active
				//
				foreach (SdhRateName ratename in SdlCache.RateNames)
				{
					// Only rate names flagged as month rates are checked. An ID that matches no
					// month rate in the cache passes this step.
					if (ratename.IsMonthRate && (ratename.RateNameID == pRateNameID))
					{
						if (!ratename.IsActive)
						{
							pRecord.Result = false;
							pRecord.CaptionText = SdlResources.getValue("strRate");
							pRecord.MessageText = SdlResources.getValue("strFirstActRate");
							return pRecord;
						}
						else
						{
							break;
						}
					}
				}
			}

			//
			//check if ratename has product rules and products and they fall within the conference or accommodation type
			//
			SdhMonthRates monthRate = new SdhMonthRates(DateTime.Today.Month, DateTime.Today.Year, pRateNameID);
			if (monthRate.mRateVals == null || monthRate.mRateVals.Count <= 0)
			{
				pRecord.Result = false;
				pRecord.CaptionText = SdlResources.getValue("strDefaultRate");
				pRecord.MessageText = SdlResources.getValue("strResDefRateTable") + "\n\n" + SdlResources.getValue("strCorrReSelect");
				return pRecord;
			}

			if (SdlCache.ProductTypes == null || SdlCache.ProductTypes.Count <= 0)
			{
				pRecord.Result = false;
				pRecord.CaptionText = SdlResources.getValue("strDefaultRate");
				pRecord.MessageText = SdlResources.getValue("strResDefRateTable") + "\n\n" + SdlResources.getValue("strCorrReSelect");
				return pRecord;
			}

			// The scan covers active product types of the requested kind in cache order, and the
			// first one reached decides the result. If its ID is missing from the month's rate
			// values the check fails; otherwise the loop stops. When no product type matches,
			// found stays true and the check passes.
			foreach (SdhProductType pt in SdlCache.ProductTypes)
			{
				if (pt.IsActive)
				{
					if (pIsConference ? pt.IsConference : pt.IsAccommodation)
					{
						//
						//check if this pt is on the default rate, if not - return error
						//
						foundRate = false;
						for (int i = 0; i < monthRate.mRateVals.Count; i++)
						{
							if (monthRate.mRateVals[i].mProductTypeID == pt.ProductTypeID)
							{
								foundRate = true;
								found = true;
								break;
							}
						}

						if (!foundRate)
						{
							found = false;
							break;
						}

						if (found)
						{
							break;
						}
					}
				}
			}

			if (!found)
			{
				pRecord.Result = false;
				pRecord.CaptionText = SdlResources.getValue("strDefaultRate");
				pRecord.MessageText = SdlResources.getValue("strResDefRateTable") + "\n\n" + SdlResources.getValue("strCorrReSelect");
				return pRecord;
			}
			return pRecord;
		}

		/// <summary>
		/// Writes the CRSSync flag for the given venue and then clears SdlCache.Interfaces, so the
		/// cached interface settings no longer hold the old value.
		/// </summary>
		public static void UpdateCRSActive(int pVenueID, bool pIsActive)
		{
			string sql = "";
			try
			{
				sql = "UPDATE SdlInterfaces SET CRSSync=" + pIsActive.SQLBoolean() + " WHERE VenueID=" + pVenueID;
				using (IDatabase dbConn = DatabaseHandler.GetDatabaseHandler())
				{
					dbConn.CreateCommand(sql);
					dbConn.ExecuteNonQuery();
				}

				SdlCache.Interfaces = null;
			}
			catch (Exception e)
			{
				Utils.WriteLog(e);
				throw new Exception("Could not change the CRS setting", e);
			}
		}

		/// <summary>
		/// Reads CRSSync for the venue, with false when no row exists. SdlCache.CheckCRSActiveFile
		/// then receives the value by reference and may change it before it is returned.
		/// </summary>
		public static bool CheckCRSActive(int pVenueID)
		{
			string sql = "";
			bool crsActive = false;
			try
			{
				sql = "Select CRSSync FROM SdlInterfaces WITH (NOLOCK)  WHERE VenueID=" + pVenueID;

				using (IDatabase dbConn = DatabaseHandler.GetDatabaseHandler())
				{
					dbConn.CreateCommand(sql);
					
					using (DbDataReader rData = dbConn.ExecuteReader())
					{
						if (rData.Read())
						{
							crsActive = dbConn.SQLGetBoolean(rData, 0);
							
						}
					}
				}

				SdlCache.CheckCRSActiveFile(ref crsActive);
			}
			catch (Exception e)
			{
				Utils.WriteLog(e);
				throw new Exception("Could not get the CRS setting", e);
			}
			return crsActive;
		}

		/// <summary>
		/// Instance overload that applies the static update to this venue's own ID.
		/// </summary>
		public void UpdateCRSActive(bool pIsActive)
		{
			UpdateCRSActive(mVenueID, pIsActive);
		}

		/// <summary>
		/// Stores the CRS timer speed in SdlInterfaces and clears the cached interface settings, in
		/// the same way as the CRS flag update.
		/// </summary>
		public void UpdateCRSTimer(int timerSpeed)
		{
			string sql = "";
			try
			{
				sql = "UPDATE SdlInterfaces SET CRSTimerSpeed=" + timerSpeed.SQLSetIdStr() + " WHERE VenueID=" + mVenueID;
				using (IDatabase dbConn = DatabaseHandler.GetDatabaseHandler())
				{
					dbConn.CreateCommand(sql);
					dbConn.ExecuteNonQuery();
				}

				SdlCache.Interfaces = null;
			}
			catch (Exception e)
			{
				Utils.WriteLog(e);
				throw new Exception("Could not change the CRS setting", e);
			}
		}

		/// <summary>
		/// Stores the CRS address in SdlInterfaces, with the value formatted by Tables.SQLString,
		/// and then clears the cached interface settings.
		/// </summary>
		public void UpdateCRSAddress(string pUrl)
		{
			string sql = "";
			try
			{
				sql = "UPDATE SdlInterfaces SET CRSAddress=" + Tables.SQLString("SdVenues", "CRSAddress", pUrl) + " WHERE VenueID=" + mVenueID;
				using (IDatabase dbConn = DatabaseHandler.GetDatabaseHandler())
				{
					dbConn.CreateCommand(sql);
					dbConn.ExecuteNonQuery();
				}

				SdlCache.Interfaces = null;
			}
			catch (Exception e)
			{
				Utils.WriteLog(e);
				throw new Exception("Could not change the CRS setting", e);
			}
		}

		/// <summary>
		/// Updates the current venue's export path
		/// </summary>
		/// <param name="exportPath">The new export path.</param>
		public void UpdateExportPath(string exportPath)
		{
			string sql = "";
			try
			{
				// The field keeps the value as given, while the stored column gets the trimmed
				// text, so the two can differ by surrounding spaces until the venue is reloaded.
				mExportPath = exportPath;
				sql = "UPDATE SdVenues SET ExportPath=@ExportPath WHERE VenueID=" + mVenueID;
				using (IDatabase dbConn = DatabaseHandler.GetDatabaseHandler())
				{
					dbConn.CreateCommand(sql);
					dbConn.AddParameter("@ExportPath", DbType.String, mExportPath.Trim());
					dbConn.ExecuteNonQuery();
				}

				//
				//refresh the cache - so stored version is updated in memory
				//
				if (SdlCache.ActiveVenue != null)
				{
					SdlCache.ActiveVenue = this;
				}
			}
			catch (Exception e)
			{
				Utils.WriteLog(e);
				throw new Exception("Could not change the export path", e);
			}
		}

		/// <summary>
		/// Updates the current venue's port number
		/// </summary>
		/// <param name="portNumber">The new server port number.</param>
		public void UpdatePortNo(int portNumber)
		{
			string sql = "";
			try
			{
				// The port number goes straight into the SQL text as an integer and is stored in
				// the field before the update runs.
				mSrvPortNo = portNumber;
				sql = "UPDATE SdVenues SET SrvPortNo=" + mSrvPortNo + " WHERE VenueID=" + mVenueID;
				using (IDatabase dbConn = DatabaseHandler.GetDatabaseHandler())
				{
					dbConn.CreateCommand(sql);
					dbConn.ExecuteNonQuery();
				}

				//refresh the cache - so stored version is updated in memory
				if (SdlCache.ActiveVenue != null)
				{
					SdlCache.ActiveVenue = this;
				}
			}
			catch (Exception e)
			{
				Utils.WriteLog(e);
				throw new Exception("Could not change the port number", e);
			}
		}

		/// <summary>
		/// Fetches the support status on a new thread and returns at once without waiting. When the
		/// download succeeds, the trimmed ASCII reply is passed to UpdateVenueSupport(string),
		/// which stores it and refreshes the cache. Any failure on that thread is swallowed, which
		/// leaves mVenueSupport as it was.
		/// </summary>
		public void UpdateVenueSupport()
		{
			Thread thrSupport = new Thread(delegate()
			{
				try
				{
					// The venue ID and the current local time are placed in the query string of
					// the request.
					string url = "https://www.support-portal.example/download/ShVerify.asp?pLink=" + mVenueID + "&pDateTime=" + DateTime.Now;
					System.Net.WebClient Downloader = new System.Net.WebClient();
					UpdateVenueSupport(Encoding.ASCII.GetString(Downloader.DownloadData(url)).Trim());
				}
				catch
				{
				}
			});
			thrSupport.Start();
		}

		/// <summary>
		/// Stores a support status string in the field and in SdVenues.VenueSupport. The support
		/// checks decode this same value, so its first two characters must form a number.
		/// </summary>
		public void UpdateVenueSupport(string venueSupport)
		{
			string sql = "";
			try
			{
				mVenueSupport = venueSupport;
				sql = "UPDATE SdVenues SET VenueSupport=" + mVenueSupport.SQLString() + " WHERE VenueID=" + mVenueID;
				using (IDatabase dbConn = DatabaseHandler.GetDatabaseHandler())
				{
					dbConn.CreateCommand(sql);
					dbConn.ExecuteNonQuery();
				}

				//
				//refresh the cache - so stored version is updated in memory
				//
				if (SdlCache.ActiveVenue != null)
				{
					SdlCache.ActiveVenue = this;
				}
			}
			catch (Exception e)
			{
				Utils.WriteLog(e);
				throw new Exception("Could not change the venue support", e);
			}
		}

		/// <summary>
		/// Saves this venue under its own ID with the create flag set to false, which is the
		/// counterpart of Create.
		/// </summary>
		public bool Save()
		{
			return doSave(mVenueID, false);
		}

		#endregion
	}
}
