/*
 * Writes one reservation's fields to the SdReservations table through doSave, after first
 * comparing the object with the OriginalClass snapshot and skipping all database work when nothing
 * has changed. New bookings get an ID, default currency values and an auto-cancel date, then an
 * INSERT; existing ones get an UPDATE keyed on ReservationID. Ids, flags, numbers and most text
 * are written into the SQL as literals, while dates, currency and virtual-card amounts go in as
 * parameters. The statement runs only after a check that no other booking holds the product for
 * the same period. A successful write then fires the block-room event, queues availability, saves
 * contacts and rates, and retakes the snapshot that the next call compares against.
 */
using Microsoft.SqlServer.Server;
using Newtonsoft.Json;
using System;
using System.ComponentModel.Design.Serialization;
using System.Data;
using System.Data.Common;
using System.Data.SqlTypes;
using System.Linq;

namespace BelraBex
{
    /// <summary>
    /// Summary description for classSdhReservation.
    /// </summary>
    public partial class SdhReservation
    {


        #region DatabaseMethods

        /// <summary>
        /// Inserts or updates this reservation and returns whether a row was written. The created
        /// value is used only for a new booking, as DateCreated, the currency capture time and the
        /// day a by-created auto-cancel counts from.
        /// pActiveUserID is recorded in the activity log and passed on to the contact save.
        /// </summary>
        private bool doSave(bool forceInsert, DateTime created, int pActiveUserID)
        {
            // Keeps the ID as it was on entry, because the insert path may replace mReservationID
            // with a new sequence value before the availability check below is asked about the
            // booking.
            int res = mReservationID;
            // Cleared at the start so a true left over from an earlier call cannot be returned
            // when this call's write is skipped or touches no row.
            Saved = false;
            bool inserting = false;

            // Holds either the INSERT or the UPDATE text; both branches assign it before the
            // command is created.
            string vSql;
            // Decided once, before the ID can change, and acted on only after a successful write.
            bool UpdateAvailColumns;

            // Every failure below, including those from the overlap check, the contact save and
            // the rate save, is caught and rethrown with one message, with the original kept as
            // the inner exception.
            try
            {


                // Compares every property with the snapshot taken after the last successful save,
                // so calling save again on an unchanged object does no SQL, logs no activity and
                // does not signal that bookings changed.
                if (SdlCache.ClassPropertiesEqual(this, OriginalClass))
                {
                    // This early exit reports true even though Saved was just set to false and
                    // nothing was written.
                    return true;
                }


                // Refreshed from the product on every save, because the flag is written to the row
                // and also picks which overlap rule is used before executing.
                mIs24Hours = SdhProducts.Is24Hours(mProductID);

                // Availability is queued only when the object asks for it and the check on the
                // entry ID says the change affects availability; the check gets the entry ID, so a
                // new booking is asked about with its old value of zero or less.
                UpdateAvailColumns = (this.UpdateAvailability && willChangeAvailability(res));

                // A forced insert keeps the caller's mReservationID as the new row's key;
                // otherwise an ID of zero or less marks a new booking. For example, forceInsert
                // with ID 500 inserts row 500, while ID 0 without force draws the next sequence
                // value.
                if (forceInsert || mReservationID <= 0)
                {
                    // Also decides below whether DateCreated is bound and stored, since only the
                    // INSERT text contains @DateCreated.
                    inserting = true;

                    // Need to get next ID for Reservation
                    if (!forceInsert)
                        mReservationID = SdlSequence.GetNextValue("SdReservations");


                    // set ConfReservation to the res id for the 1st conference reservation
                    if (mIsConference && (mConfResID <= 0))
                        mConfResID = mReservationID;


                    // The INSERT written into vSql further down differs from the UPDATE in a few
                    // columns: it sets ReservationID and DateCreated, reads DepositDateType from
                    // SdVenues by VenueID instead of using the field, strips carriage returns from
                    // Remarks, and formats the deposit and conference amounts with two decimals.
                    if (inserting)
                    {
                        // An unset currency number of zero or less is stored as -1, with a zero
                        // rate and the smallest date SQL Server's datetime type accepts, so the
                        // parameters bound later never carry a date that type cannot hold.
                        if (mCurrencyNumber <= 0)
                        {
                            mCurrencyNumber = -1;
                            mCurrencyRate = 0;
                            mCurrencyDateTime = SqlDateTime.MinValue.Value;
                        }

                        // The alternate venue currency is applied only when the venue uses foreign
                        // currency, its forex date is later than the arrival date and no currency
                        // is set yet. For example, forex date the 15th and arrival the 10th takes
                        // the alternate currency; arrival the 20th keeps -1.
                        if (SdlCache.ActiveVenue.ActivateForeignCurrency)
                        {
                            // Both sides are compared by date only, so an arrival on the forex
                            // date itself does not qualify.
                            if (SdlCache.ActiveVenue.GetForexDate().Date > DateArrival.Date && CurrencyNumber <= 0)
                            {
                                // A null result leaves the -1 defaults in place.
                                var curr = SdhCurrencies.GetVenueAltCurrency();
                                if (curr != null)
                                {
                                    // The rate is captured once at creation; later updates write
                                    // back whatever the fields hold and do not look it up again.
                                    mCurrencyNumber = curr.CurrencyNumber;
                                    mCurrencyRate = curr.ExchangeRate;
                                    // The capture time is the created value passed in, not the
                                    // current clock, so back-dated creations record a matching
                                    // rate time.
                                    mCurrencyDateTime = created;
                                }
                            }
                        }

                        // The log entry is written here, before the overlap check and the INSERT
                        // run, so it is recorded even when the write is later skipped and Saved
                        // ends false.
                        SdlActivityLog.AddActivity("User created Reservation #" + mReservationID, Enums.ActivityCategory.Reservation, mReservationID, pActiveUserID);
                    }

                    // Auto Cancel settings
                    if (mIsAutoCancel && AutoCancelDate == DateTime.MaxValue)
                    {
                        // DateTime.MaxValue means no auto-cancel date has been chosen yet, so a
                        // date set by the caller is kept. CancelDays is counted forward from
                        // creation or backward from arrival. For example, with 3 days, creation
                        // 1st → 4th; arrival 10th → 7th. The by-created rule counts from the
                        // created value passed in.
                        AutoCancelReservations r = AutoCancelReservations.StaticLoad();
                        // With three cancel days, created on the 1st gives the 4th by creation;
                        // arrival on the 10th gives the 7th by arrival. The arrival count keeps
                        // any time of day that mDateArrival carries.
                        AutoCancelDate = r.ByCreatedDate
                            ? created.AddDays(r.CancelDays)
                            : mDateArrival.AddDays(-r.CancelDays);
                    }

                    // Other stuff
                    if (mMarketCatID < 0)
                        mMarketCatID = 0;

                    // Build SQL command
                    vSql = string.Concat("INSERT INTO SdReservations (ReservationID,ReservationTypeID,ReservationReasonID,ConferenceTypeID,VenueID,ContactID," +
                        "Other_AccountID,Agent_AccountID,Agent2_AccountID,Group_ReservationID,Account_ContactID,Payment_ContactID,UserID,Responsible_UserID,ProductID,ReferalID,RateNameID," +
                        "ReservationStatusID,Conf_ReservationID,DateCreated,DateArrival,DateDepart,DepositAmount,DepositPercentage,Adults,Child1,Child2,Child3,SpecialColor,TempStorage,ColForeR,ColForeG,ColForeB," +
                        "ColBackR,ColBackG,ColBackB,WebGUIDno,WebGroupGUIDno,WebResNumber,Attention,Voucher,UserField1,UserField3,DepositDateType,GroupName,VATRegNo,ETA,ETD,Remarks,StartTime,EndTime,IsActive,IsConference," +
                        "IsConfRoom,Is24Hours,NoMove,NoShow,AcceptPrice,CommissionRecalc,AgentAsked,GuestPays,IsConverted,IsTentative,IgnoreAuto,CommRecalc,HoldExpire,CancelDate,CancelReason,Cancel_UserID,MarketCategoryID,ReservationText3ID," +
                        "DepositDate,ConfDepositDate,ConfPaymentdate,ConfDepositAmount,ConfPaymentAmount,ConfDepositPercentage,ConfPaymentPercentage,IntChecked,DepositRecalc,DepositNoDays,ChargeMaster,DisableMovingRooms,DisableADdates,CRSFolio," +
                        "InternationalGroundHandler,LocalGroundHandler,PricePerdayChild1,PricePerdayChild2,PricePerdayChild3,PricePerdayExtraAdult,PricePerdaySingle,PricePerdayUnit,AccomodationTotal,CRS_GroupID,CRS_MustCancell,AutomateGroupCharges,PricePerDaySharing,CreatedBy,ChannelID," +
                        "NoChargeChild1,NoChargeChild2,NoChargeChild3,NoChargeSingleAdult,NoChargeSharingAdult,NoChargeExtraAdult,NoChargeUnitPrice,DisableCancelRooms,DisableSplitRooms,DisableRemoveFromGroup,POSBlock,CustomRateID,RateTotal,IntTourOperatorID,FromVenueID,OnlineCommissionPerc,"+
                        "OnlineCommissionAmount,OnlineDepositTotal,OnlineCommissionDeducted,FromOwnWebsite,SurveyManualControl,CustomDeposit,ForceLongStayRule,ExcludeCommission,CurrencyRate,CurrencyDateTime,Split_ReservationID,KeyCardCreated,ExcludeLocalPricePDF,AutoCancelDate,IsAutoCancel," +
                        "HasVirtualCardPayment,VirtualCC,DateChanged,CurrencyNumber,VCCCardNumber,VCCSeriesCode,VCCExpireDate,VCCChargeStartDate,VCCChargeEndDate,VCCMaxAmount,VCCChargedAmount,ExcludeForeignPricePDF," + 
                        "CorrespondenceSentTotal,CCSeriesCode,CardType) VALUES (", SBase.Utils.SQLSetIdStr(mReservationID), ",", SBase.Utils.SQLSetIdStr(mResTypeID), ",", SBase.Utils.SQLSetIdStr(mResReasonID), ",",
                        SBase.Utils.SQLSetIdStr(mConferenceTypeID), ",", SBase.Utils.SQLSetIdStr(mVenueID), ",",
                        SBase.Utils.SQLSetIdStr(mContactID), ",", SBase.Utils.SQLSetIdStr(mOtherAccID), ",", SBase.Utils.SQLSetIdStr(mAgentID), ",", SBase.Utils.SQLSetIdStr(mAgentID2), ",", SBase.Utils.SQLSetIdStr(mGroupResID),
                        ",", SBase.Utils.SQLSetIdStr(mBookedByContactID), ",", SBase.Utils.SQLSetIdStr(mPaymentContactID), ",", SBase.Utils.SQLSetIdStr(mUserID), ",", SBase.Utils.SQLSetIdStr(mResponsibleUserID), ",", SBase.Utils.SQLSetIdStr(mProductID), ",", SBase.Utils.SQLSetIdStr(mReferalID), ",", SBase.Utils.SQLSetIdStr(mRateNameID),
                        ",", SBase.Utils.SQLSetIdStr(mReservationStatusID), ",", SBase.Utils.SQLSetIdStr(mConfResID), ",@DateCreated,@DateArrival,@DateDepart,", mDepositAmount.ToString("0.00"), ",", mDepositPercentage.ToString(), ",", mAdults.ToString(), ",", mChild1.ToString(),
                        ",", mChild2.ToString(), ",", mChild3.ToString(), ",", DatabaseHandlers.DatabaseHandler.SQLBoolean(mIsSpecialColor), ",", DatabaseHandlers.DatabaseHandler.SQLBoolean(mIsTempStorage), ",", mColorForeR.ToString(),
                        ",", mColorForeG.ToString(), ",", mColorForeB.ToString(), ",", mColorBackR.ToString(), ",", mColorBackG.ToString(), ",", mColorBackB.ToString(), ",'", mWebGUID.ToString(), "','", mWebGroupGUID.ToString(), "',",
                        Tables.SQLString("SdReservations", "WebResNumber", mWebResNumber), ",", Tables.SQLString("SdReservations", "Attention", mAttention), ",", Tables.SQLString("SdReservations", "Voucher", mVoucher),
                        ",", Tables.SQLString("SdReservations", "UserField1", mUserText1), ",", Tables.SQLString("SdReservations", "UserField3", mUserText3), ",",
                        "(SELECT DepositDateType FROM SdVenues WHERE VenueID = ", mVenueID.ToString(), "),", Tables.SQLString("SdReservations", "GroupName", mGroupName), ",", Tables.SQLString("SdReservations", "VATRegNo", mVATRegNo),
                        ",", Tables.SQLString("SdReservations", "ETA", mETA), ",", Tables.SQLString("SdReservations", "ETD", mETD), ",", Tables.SQLString("SdReservations", "Remarks", mRemarks.Replace("\r", "")),
                        ",", Tables.SQLString("SdReservations", "StartTime", mStartTime), ",", Tables.SQLString("SdReservations", "EndTime", mEndTime), ",", DatabaseHandlers.DatabaseHandler.SQLBoolean(mIsActive), ",",
                        DatabaseHandlers.DatabaseHandler.SQLBoolean(mIsConference), ",", DatabaseHandlers.DatabaseHandler.SQLBoolean(mIsConfRoom), ",", DatabaseHandlers.DatabaseHandler.SQLBoolean(mIs24Hours),
                        ",", DatabaseHandlers.DatabaseHandler.SQLBoolean(mNoMove), ",", DatabaseHandlers.DatabaseHandler.SQLBoolean(mNoShow), ",", DatabaseHandlers.DatabaseHandler.SQLBoolean(mAcceptPrice),
                        ",", DatabaseHandlers.DatabaseHandler.SQLBoolean(mCommissionRecalc), ",", DatabaseHandlers.DatabaseHandler.SQLBoolean(mAgentAsked), ",", DatabaseHandlers.DatabaseHandler.SQLBoolean(mGuestPays),
                        ",", DatabaseHandlers.DatabaseHandler.SQLBoolean(mIsConverted), ",", DatabaseHandlers.DatabaseHandler.SQLBoolean(mIsTentative), ",", DatabaseHandlers.DatabaseHandler.SQLBoolean(mIgnoreAuto),
                        ",", DatabaseHandlers.DatabaseHandler.SQLBoolean(mCommRecalc), ",@HoldExpire,@CancelDate,", Tables.SQLString("SdReservations", "CancelReason", mCancelReason), ",", SBase.Utils.SQLSetIdStr(mCancelByUserID),
                        ",", SBase.Utils.SQLSetIdStr(mMarketCatID), ",", SBase.Utils.SQLSetIdStr(mReservationText3ID), ",@DepositDate,@ConfDepositDate,@ConfPaymentDate,", mConfDepositAmount.ToString("0.00"), ",",
                        mConfPaymentAmount.ToString("0.00"), ",", mConfDepositPercentage.ToString(), ",", mConfPaymentPercentage.ToString(), ",", DatabaseHandlers.DatabaseHandler.SQLBoolean(mIntChecked),
                        ",", DatabaseHandlers.DatabaseHandler.SQLBoolean(mDepositRecalc), ",", mDepositNoDays.ToString(), ",", DatabaseHandlers.DatabaseHandler.SQLBoolean(mChargeMaster), ",",
                        DatabaseHandlers.DatabaseHandler.SQLBoolean(mDisableMovingRooms), ",", DatabaseHandlers.DatabaseHandler.SQLBoolean(mDisableDates), ",", SBase.Utils.SQLSetIdStr(mCRSFolio), ",", Tables.SQLString("SdReservations", "InternationalGroundHandler", mInternationalGroundHandler), ",",
                        Tables.SQLString("SdReservations", "LocalGroundHandler", mLocalGroundHandler), ",", mPricePerDayChild1.ToString(), ",", mPricePerDayChild2.ToString(),
                        ",", mPricePerDayChild3.ToString(), ",", mPricePerDayExtraAdult.ToString(), ",", mPricePerDaySingle.ToString(), ",", mPricePerDayUnit.ToString(), ",", mAccommodationTotal.ToString(), ",",
                        mCRS_GroupID.ToString(), ",", DatabaseHandlers.DatabaseHandler.SQLBoolean(mCRS_MustCancelBooking), ",", DatabaseHandlers.DatabaseHandler.SQLBoolean(mAutomateGroupCharges), ",",
                        mPricePerDaySharing.ToString(), ",", Tables.SQLString("SdReservations", "CreatedBy", mCreatedBy), ",", SBase.Utils.SQLSetIdStr(mChannelID), ",", DatabaseHandlers.DatabaseHandler.SQLBoolean(mNoChargeChild1),
                        ",", DatabaseHandlers.DatabaseHandler.SQLBoolean(mNoChargeChild2), ",", DatabaseHandlers.DatabaseHandler.SQLBoolean(mNoChargeChild3), ",", DatabaseHandlers.DatabaseHandler.SQLBoolean(mNoChargeSingleAdult),
                        ",", DatabaseHandlers.DatabaseHandler.SQLBoolean(mNoChargeSharingAdult), ",", DatabaseHandlers.DatabaseHandler.SQLBoolean(mNoChargeExtraAdult), ",", DatabaseHandlers.DatabaseHandler.SQLBoolean(mNoChargeUnitPrice), ",",
                        DatabaseHandlers.DatabaseHandler.SQLBoolean(mDisableCancelRooms), ",", DatabaseHandlers.DatabaseHandler.SQLBoolean(mDisableSplitRooms), ",", DatabaseHandlers.DatabaseHandler.SQLBoolean(mDisableRemoveFromGroup), ",", DatabaseHandlers.DatabaseHandler.SQLBoolean(mPOSBlock), ",",
                        SBase.Utils.SQLSetIdStr(mCustomRateID), ",", mRateTotal.ToString(), ",", SBase.Utils.SQLSetIdStr(mIntTourOperatorID), ",", SBase.Utils.SQLSetIdStr(mFromVenueID), ",", mOnlineCommissionPerc.ToString(),
                        ",", mOnlineCommissionAmount.ToString("0.00"), ",", mOnlineDepositTotal.ToString("0.00"), ",", DatabaseHandlers.DatabaseHandler.SQLBoolean(mOnlineCommissionDeducted), ",",
                         DatabaseHandlers.DatabaseHandler.SQLBoolean(mFromOwnWebsite), ",", DatabaseHandlers.DatabaseHandler.SQLBoolean(mSurveyManualControl), ",",
                        DatabaseHandlers.DatabaseHandler.SQLBoolean(mCustomDeposit), ",", DatabaseHandlers.DatabaseHandler.SQLBoolean(mForceLongStayRule), ",", DatabaseHandlers.DatabaseHandler.SQLBoolean(mExcludeCommission), 
                        ",@CurrencyRate,@CurrencyDateTime,", SBase.Utils.SQLSetIdStr(mSplit_ReservationID), ",", DatabaseHandlers.DatabaseHandler.SQLBoolean(KeyCardCreated),
                        ",", DatabaseHandlers.DatabaseHandler.SQLBoolean(ExcludeLocalPricePDF), ",@AutoCancelDate,", DatabaseHandlers.DatabaseHandler.SQLBoolean(IsAutoCancel), 
                        ",", DatabaseHandlers.DatabaseHandler.SQLBoolean(HasVirtualCardPayment), ",", DatabaseHandlers.DatabaseHandler.SQLBoolean(VirtualCC),
                        ",@DateChanged,@CurrencyNumber,", Tables.SQLString("SdReservations", "VCCCardNumber", VCCCardNumber),
                        ",", Tables.SQLString("SdReservations", "VCCSeriesCode", VCCSeriesCode),
                        ",", Tables.SQLString("SdReservations", "VCCExpireDate", VCCExpireDate), 
                        ",@VCCChargeStartDate,@VCCChargeEndDate,@VCCMaxAmount,@VCCChargedAmount,", DatabaseHandlers.DatabaseHandler.SQLBoolean(ExcludeForeignPricePDF), ",@CorrespondenceSentTotal,", Tables.SQLString("SdReservations", "CCSeriesCode", CCSeriesCode), 
                        ",",Tables.SQLString("SdReservations", "CardType", CardType), ")");
                }
                else
                {
                    // Updates every column except ReservationID and DateCreated, so the creation
                    // date set at insert is never overwritten. DepositDateType comes from the
                    // field here, Remarks keeps carriage returns, and deposit and conference
                    // amounts use default number formatting. Every @ name in this text must have a
                    // matching AddParameter call below.
                    vSql = "UPDATE SdReservations SET ReservationTypeID=" + SBase.Utils.SQLSetIdStr(mResTypeID)
                        + ",ReservationReasonID=" + SBase.Utils.SQLSetIdStr(mResReasonID) + ",ConferenceTypeID=" + SBase.Utils.SQLSetIdStr(mConferenceTypeID)
                        + ",VenueID=" + SBase.Utils.SQLSetIdStr(mVenueID) + ",ContactID=" + SBase.Utils.SQLSetIdStr(mContactID) + ",Other_AccountID=" + SBase.Utils.SQLSetIdStr(mOtherAccID)
                        + ",Agent_AccountID=" + SBase.Utils.SQLSetIdStr(mAgentID) + ",Agent2_AccountID=" + SBase.Utils.SQLSetIdStr(mAgentID2) + ",Group_ReservationID=" + SBase.Utils.SQLSetIdStr(mGroupResID)
                        + ",Account_ContactID=" + SBase.Utils.SQLSetIdStr(mBookedByContactID) + ",Payment_ContactID=" + SBase.Utils.SQLSetIdStr(mPaymentContactID) + ",UserID=" + SBase.Utils.SQLSetIdStr(mUserID)
                        + ",Responsible_UserID=" + SBase.Utils.SQLSetIdStr(mResponsibleUserID) + ",ProductID=" + SBase.Utils.SQLSetIdStr(mProductID) + ",ReferalID=" + SBase.Utils.SQLSetIdStr(mReferalID)
                        + ",RateNameID=" + SBase.Utils.SQLSetIdStr(mRateNameID) + ",ReservationStatusID=" + SBase.Utils.SQLSetIdStr(mReservationStatusID) + ",Conf_ReservationID=" + SBase.Utils.SQLSetIdStr(mConfResID)
                        + ",DateArrival=@DateArrival,DateDepart=@DateDepart,DepositAmount=" + mDepositAmount.ToString()
                        + ",DepositPercentage=" + mDepositPercentage.ToString() + ",Adults=" + mAdults.ToString() + ",Child1=" + mChild1.ToString() + ",Child2=" + mChild2.ToString()
                        + ",Child3=" + mChild3.ToString() + ",SpecialColor=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mIsSpecialColor) + ",TempStorage=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mIsTempStorage)
                        + ",ColForeR=" + mColorForeR.ToString() + ",ColForeG=" + mColorForeG.ToString() + ",ColForeB=" + mColorForeB.ToString() + ",ColBackR=" + mColorBackR.ToString()
                        + ",ColBackG=" + mColorBackG.ToString() + ",ColBackB=" + mColorBackB.ToString() + ",GroupName=" + Tables.SQLString("SdReservations", "GroupName", mGroupName) + ",VATRegNo=" + Tables.SQLString("SdReservations", "VATRegNo", mVATRegNo)
                        + ",WebGUIDno='" + mWebGUID.ToString() + "',WebGroupGUIDno='" + mWebGroupGUID.ToString() + "',WebResNumber=" + Tables.SQLString("SdReservations", "WebResNumber", mWebResNumber)
                        + ",Attention=" + Tables.SQLString("SdReservations", "Attention", mAttention) + ",Voucher=" + Tables.SQLString("SdReservations", "Voucher", mVoucher)
                        + ",UserField1=" + Tables.SQLString("SdReservations", "UserField1", mUserText1) + ",UserField3=" + Tables.SQLString("SdReservations", "UserField3", mUserText3)
                        + ",ETA=" + Tables.SQLString("SdReservations", "ETA", mETA) + ",ETD=" + Tables.SQLString("SdReservations", "ETD", mETD) + ",Remarks=" + Tables.SQLString("SdReservations", "Remarks", mRemarks)
                        + ",StartTime=" + Tables.SQLString("SdReservations", "StartTime", mStartTime) + ",EndTime=" + Tables.SQLString("SdReservations", "EndTime", mEndTime) + ",IsActive=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mIsActive)
                        + ",IsConference=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mIsConference) + ",IsConfRoom=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mIsConfRoom)
                        + ",IsTentative=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mIsTentative) + ",CommRecalc=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mCommRecalc)
                        + ",Is24Hours=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mIs24Hours) + ",NoMove=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mNoMove)
                        + ",NoShow=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mNoShow) + ",AcceptPrice=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mAcceptPrice)
                        + ",CommissionRecalc=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mCommissionRecalc) + ",AgentAsked=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mAgentAsked)
                        + ",GuestPays=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mGuestPays) + ",IsConverted=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mIsConverted) + ",IgnoreAuto=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mIgnoreAuto)
                        + ",HoldExpire=@HoldExpire,CancelDate=@CancelDate,CancelReason=" + Tables.SQLString("SdReservations", "CancelReason", mCancelReason) + ",Cancel_UserID=" + SBase.Utils.SQLSetIdStr(mCancelByUserID)
                        + ",MarketCategoryID=" + SBase.Utils.SQLSetIdStr(mMarketCatID) + ",ReservationText3ID=" + SBase.Utils.SQLSetIdStr(mReservationText3ID)
                        + ",DepositDate=@DepositDate,ConfDepositDate=@ConfDepositDate,ConfPaymentdate=@ConfPaymentDate,ConfDepositAmount=" + mConfDepositAmount.ToString() + ",ConfPaymentAmount=" + mConfPaymentAmount.ToString()
                        + ",ConfDepositPercentage=" + mConfDepositPercentage.ToString() + ",ConfPaymentPercentage=" + mConfPaymentPercentage.ToString() + ",IntChecked=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mIntChecked)
                        + ",DepositRecalc=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mDepositRecalc) + ",DepositDateType=" + mDepositDateType.ToString() + ",DepositNoDays=" + mDepositNoDays.ToString()
                        + ",ChargeMaster=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mChargeMaster) + ",DisableMovingRooms=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(DisableMovingRooms) + ",DisableADdates=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(DisableDates)
                        + ",CRSFolio=" + SBase.Utils.SQLSetIdStr(mCRSFolio) + ",InternationalGroundHandler =" + Tables.SQLString("SdReservations", "InternationalGroundHandler", mInternationalGroundHandler) + ",LocalGroundHandler =" + Tables.SQLString("SdReservations", "LocalGroundHandler", mLocalGroundHandler)
                        + ",PricePerdayChild1 =" + mPricePerDayChild1.ToString() + ",PricePerdayChild2 =" + mPricePerDayChild2.ToString() + ",PricePerdayChild3 =" + mPricePerDayChild3.ToString()
                        + ",PricePerdayExtraAdult =" + mPricePerDayExtraAdult.ToString() + ",PricePerdaySingle =" + mPricePerDaySingle.ToString() + ",PricePerdayUnit =" + mPricePerDayUnit.ToString()
                        + ",AccomodationTotal =" + mAccommodationTotal.ToString() + ",CRS_GroupID=" + mCRS_GroupID.ToString() + ",CRS_MustCancell=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mCRS_MustCancelBooking)
                        + ",AutomateGroupCharges=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mAutomateGroupCharges) + ",PricePerDaySharing=" + mPricePerDaySharing.ToString()
                        + ",CreatedBy=" + Tables.SQLString("SdReservations", "CreatedBy", mCreatedBy) + ",ChannelID=" + SBase.Utils.SQLSetIdStr(mChannelID) + ",NoChargeChild1=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mNoChargeChild1)
                        + ",NoChargeChild2=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mNoChargeChild2) + ",NoChargeChild3=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mNoChargeChild3) + ",NoChargeSingleAdult=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mNoChargeSingleAdult)
                        + ",NoChargeSharingAdult=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mNoChargeSharingAdult) + ",NoChargeExtraAdult=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mNoChargeExtraAdult) + ",NoChargeUnitPrice=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mNoChargeUnitPrice)
                        + ",DisableCancelRooms=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mDisableCancelRooms) + ",DisableSplitRooms=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mDisableSplitRooms) + ",DisableRemoveFromGroup=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mDisableRemoveFromGroup) + ",POSBlock=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mPOSBlock)
                        + ",CustomRateID=" + SBase.Utils.SQLSetIdStr(mCustomRateID) + ",RateTotal=" + mRateTotal.ToString() + ",IntTourOperatorID=" 
                        + SBase.Utils.SQLSetIdStr(mIntTourOperatorID) + ",FromVenueID=" + SBase.Utils.SQLSetIdStr(mFromVenueID) + ",OnlineCommissionPerc=" + mOnlineCommissionPerc.ToString() 
                        + ",OnlineCommissionAmount=" + mOnlineCommissionAmount.ToString("0.00") + ",OnlineDepositTotal=" + mOnlineDepositTotal.ToString("0.00") + ",OnlineCommissionDeducted=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mOnlineCommissionDeducted)
                        + ",FromOwnWebsite=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mFromOwnWebsite) + ",SurveyManualControl=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mSurveyManualControl) + ",CustomDeposit=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mCustomDeposit)
                        + ",ForceLongStayRule=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mForceLongStayRule) + ",ExcludeCommission=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mExcludeCommission) + ",CurrencyRate=@CurrencyRate,CurrencyDateTime=@CurrencyDateTime,Split_ReservationID=" + SBase.Utils.SQLSetIdStr(mSplit_ReservationID)
                        + ",KeyCardCreated=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(KeyCardCreated) + ",ExcludeLocalPricePDF=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(ExcludeLocalPricePDF) + ",AutoCancelDate=@AutoCancelDate,IsAutoCancel=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(IsAutoCancel) 
                        + ",HasVirtualCardPayment=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(HasVirtualCardPayment) + ",VirtualCC=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(VirtualCC)
                        + ",DateChanged=@DateChanged,CurrencyNumber=@CurrencyNumber,VCCCardNumber=" + Tables.SQLString("SdReservations", "VCCCardNumber", VCCCardNumber)
                        + ",VCCSeriesCode=" + Tables.SQLString("SdReservations", "VCCSeriesCode", VCCSeriesCode)
                        + ",VCCExpireDate=" + Tables.SQLString("SdReservations", "VCCExpireDate", VCCExpireDate)
                        + ",VCCChargeStartDate=@VCCChargeStartDate,VCCChargeEndDate=@VCCChargeEndDate,VCCMaxAmount=@VCCMaxAmount,VCCChargedAmount=@VCCChargedAmount,ExcludeForeignPricePDF=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(ExcludeForeignPricePDF) + 
                        ",CorrespondenceSentTotal=@CorrespondenceSentTotal,CCSeriesCode=" + Tables.SQLString("SdReservations", "CCSeriesCode", CCSeriesCode) + 
                        ",CardType=" + Tables.SQLString("SdReservations", "CardType", CardType) +
                        " WHERE ReservationID=" + mReservationID.ToString();
                }


                // The handler is disposed when this block ends, before the follow-up saves of
                // contacts and rates, which do their own work.
                using (DatabaseHandlers.DatabaseInterface.IDatabase pDB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                {

                    // The command text must be created before any parameter is added to it.
                    pDB.CreateCommand(vSql);

                    if (inserting)
                    {
                        // The in-memory creation date is set before execution, so it holds the
                        // created value even if the overlap check later blocks the write.
                        mDateCreated = created;
                        pDB.AddParameter("@DateCreated", DbType.DateTime,
                            created,
                            ParameterDirection.Input);
                    }

                    // Arrival and departure are stored without their time of day, while the
                    // overlap checks below receive the full values.
                    pDB.AddParameter("@DateArrival", DbType.DateTime,
                        mDateArrival.Date,
                        ParameterDirection.Input);

                    pDB.AddParameter("@DateDepart", DbType.DateTime,
                        mDateDeparture.Date,
                        ParameterDirection.Input);

                    // DateTime.MaxValue marks no hold expiry and is written as NULL; any other
                    // value is stored with its time.
                    if (mHoldExpire == DateTime.MaxValue)
                    {
                        pDB.AddParameter("@HoldExpire", DbType.DateTime,
                            DBNull.Value,
                            ParameterDirection.Input);
                    }
                    else
                    {
                        pDB.AddParameter("@HoldExpire", DbType.DateTime,
                            mHoldExpire,
                            ParameterDirection.Input);
                    }

                    // Always bound as a date, with no null mapping, so an unset cancel date is
                    // written as whatever date the field holds.
                    pDB.AddParameter("@CancelDate", DbType.DateTime,
                        mCancelDate.Date,
                        ParameterDirection.Input);

                    // These clamps run before @DepositDate and @ConfDepositDate are bound, so
                    // the values written match the in-memory fields and the snapshot taken into
                    // OriginalClass.
                    if (mConfDepositDate.Date > mDateArrival)
                        mConfDepositDate = mDateArrival;
                    // The check compares the deposit date's day with the full arrival value. For
                    // example, arrival on the 10th at 14:00 and a deposit date of the 12th sets
                    // the field to the arrival value, which is then bound as the 10th.
                    if (mDepositDate.Date > mDateArrival)
                        mDepositDate = mDateArrival;


                    // Bound by date only, after the clamp above.
                    pDB.AddParameter("@DepositDate", DbType.DateTime,
                        mDepositDate.Date,
                        ParameterDirection.Input);

                    pDB.AddParameter("@ConfDepositDate", DbType.DateTime,
                        mConfDepositDate.Date,
                        ParameterDirection.Input);

                    // Unlike the two deposit dates, the payment date is not clamped to arrival.
                    pDB.AddParameter("@ConfPaymentDate", DbType.DateTime,
                        mConfPaymentDate.Date,
                        ParameterDirection.Input);


                    // On insert this carries the normalised or alternate currency chosen above; on
                    // update the fields are written as they stand.
                    pDB.AddParameter("@CurrencyNumber", DbType.Int32,
                        mCurrencyNumber,
                        ParameterDirection.Input);

                    pDB.AddParameter("@CurrencyRate", DbType.Decimal,
                        mCurrencyRate,
                        ParameterDirection.Input);

                    pDB.AddParameter("@CurrencyDateTime", DbType.DateTime,
                        mCurrencyDateTime,
                        ParameterDirection.Input);

                    // Bound as is, so a booking with no chosen auto-cancel date stores
                    // DateTime.MaxValue rather than NULL, unlike HoldExpire.
                    pDB.AddParameter("@AutoCancelDate", DbType.DateTime,
                        AutoCancelDate,
                        ParameterDirection.Input);

                    // Taken from the local clock on every insert and update, independent of the
                    // created value.
                    pDB.AddParameter("@DateChanged", DbType.DateTime,
                        DateTime.Now,
                        ParameterDirection.Input);

                    // The virtual-card charge dates go through SBase.Utils.SQLSetDateTimeParm
                    // instead of being bound directly like the other dates.
                    pDB.AddParameter("@VCCChargeStartDate", DbType.DateTime,
                        SBase.Utils.SQLSetDateTimeParm(VCCChargeStartDate),
                        ParameterDirection.Input);
                    
                    pDB.AddParameter("@VCCChargeEndDate", DbType.DateTime,
                        SBase.Utils.SQLSetDateTimeParm(VCCChargeEndDate),
                        ParameterDirection.Input);
                    
                    // The two virtual-card amounts are decimals bound as parameters, while the
                    // other money columns are written into the text.
                    pDB.AddParameter("@VCCMaxAmount", DbType.Decimal,
                        VCCMaxAmount,
                        ParameterDirection.Input);
                    
                    pDB.AddParameter("@VCCChargedAmount", DbType.Decimal,
                        VCCChargedAmount,
                        ParameterDirection.Input);

                    // Last parameter; the command now has a value for every @ name in either
                    // statement.
                    pDB.AddParameter("@CorrespondenceSentTotal", DbType.Int32,
                        CorrespondenceSentTotal,
                        ParameterDirection.Input);

                    // Without an active venue nothing executes and Saved stays false, yet no
                    // exception is raised.
                    if (SdlCache.ActiveVenue != null)
                    {
                        // A no-show is written without any overlap check, since it does not occupy
                        // the product.
                        if (mNoShow)
                        {
                            Saved = (pDB.ExecuteNonQuery() == 1);
                        }
                        else if (mIs24Hours)
                        {
                            // Temporary storage on a 24-hour product is also written without
                            // checking for clashes.
                            if (mIsTempStorage)
                            {
                                Saved = (pDB.ExecuteNonQuery() == 1);
                            }
                            else if (SdlCache.ActiveVenue.CountReservationsOnProduct(mDateArrival, mDateDeparture, this.mETA, this.mETD, this.mProductID, mReservationID) <= 0)
                            {
                                // Other 24-hour bookings are checked with their ETA and ETD times;
                                // the booking's own ID is passed so the count can leave it out,
                                // and only a count of zero or less lets the write run.
                                Saved = (pDB.ExecuteNonQuery() == 1);
                            }
                        }
                        else
                        {
                            // Time-slot products use the booking's start and end strings for the
                            // clash check.
                            string vStart = this.StartTime;
                            string vEnd = this.mEndTime;
                            if (this.IsConfRoom)
                            {
                                // exclusive, 
                                // make sure that where hte times are eg 10 - 12 that it is 10.01 - 11:59
                                vStart = Convert.ToDateTime(vStart).AddSeconds(1).TimeOfDay.ToString();
                                // Narrowing by a second on each side lets back-to-back conference
                                // bookings such as 10:00–12:00 and 12:00–14:00 pass the check,
                                // since 10:00:01–11:59:59 no longer touches 12:00. A start or end
                                // string that cannot be parsed throws here and is wrapped by the
                                // catch below.
                                vEnd = Convert.ToDateTime(vEnd).AddSeconds(-1).TimeOfDay.ToString();
                            }

                            // When another booking holds the product in that period the statement
                            // never runs, and the method returns false without an exception.
                            if (SdlCache.ActiveVenue.CountReservationsOnProduct(mDateArrival, mDateDeparture, vStart, vEnd, mProductID, mReservationID) <= 0)
                            {
                                // Saved is true only when exactly one row was affected; zero rows,
                                // such as an UPDATE on an ID with no row, leaves it false.
                                Saved = (pDB.ExecuteNonQuery() == 1);
                            }
                        }
                    }
                }

                // Everything in this block depends on the reservation row existing, so it runs
                // only after a one-row write.
                if (Saved)
                {
                    if (evBlockRoomTell != null)
                    {
                        try
                        {
                            // Subscribers get the product and whether the booking still blocks it,
                            // which is false for a cancelled status. Any exception from a
                            // subscriber is swallowed so that contacts and rates are still saved.
                            evBlockRoomTell(mProductID, (mReservationStatusID != (int)Enums.ReservationStatus.Cancelled));
                        }
                        catch { }
                    }

                    if (UpdateAvailColumns)
                    {
                        // Uses the current ID, which for a new booking is the one just inserted.
                        SRSInterface.AddAvail(mReservationID);
                    }

                    // Contacts are saved before rates; the active user ID is passed on for them.
                    // An exception from either save leaves the snapshot below untaken.
                    saveReservationContacts(pActiveUserID);
                    saveReservationRates();

                    // The snapshot is taken last, so the next save compares against the state
                    // after contacts and rates were written. MemberwiseClone makes a shallow copy,
                    // so reference-type members are shared between this object and the snapshot.
                    OriginalClass = (SdhReservation)this.MemberwiseClone();


                }

                // Signalled whether or not the write happened, but not after the unchanged early
                // return or when an exception is thrown.
                SBase.Utils.AppsBookingsChanged(mVenueID);

            }
            catch (Exception e)
            {
                // Callers see only this message; the cause must be read from the inner exception.
                throw new Exception("Could not save reservation", e);
            }

            // False here means the row was not written, either because the overlap check blocked
            // it, no active venue was set, or the statement affected no row.
            return Saved;
        }


        #endregion DatabaseMethods

    }
}
