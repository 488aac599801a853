/*
 * Builds a per-day rate calendar for one venue and channel. The constructor first fetches
 * available product types by day. It then walks the requested range one calendar month at a time,
 * loading that month's rates and turning each room type's active base rate into one RateStruct per
 * day. Package product rates for the same month are then attached to every RateStruct of that
 * month. Results are exposed through AvailableProducts and Rates, and failures are logged against
 * the venue under the booking engine log type instead of being thrown.
 */
using System;
using System.Collections.Generic;

namespace LANREVO
{
    public class BookingEngineCalendarClass
    {
        /// <summary>
        /// Filled from GetAvailProductTypesByDay during construction; it stays null if that call
        /// throws.
        /// </summary>
        public List<SdlVenues.availProdTypeByDay> AvailableProducts { get; set; }
        /// <summary>
        /// Stays null if loading fails, and holds an empty list when the venue has no room types
        /// for the channel.
        /// </summary>
        public List<RateStruct> Rates { get; set; }

        #region "Public Methods"
        /// <summary>
        /// Loading happens only here, and the bool returned by the loader is not used.
        /// </summary>
        public BookingEngineCalendarClass(int pVenueID, int pChannelID, DateTime pStartDate, DateTime pEndDate, int pAccountID, int pRateNameID)
        {
            loadBookingEngineCalendarData(pVenueID, pChannelID, pStartDate, pEndDate, pAccountID, pRateNameID);
        }
        #endregion

        #region "Private Methods"
        /// <summary>
        /// Returns false on both paths. If fetching available products throws, Rates is never
        /// assigned. Rate failures are caught inside getProductsRateDetails and show up as Rates
        /// being null.
        /// </summary>
        private bool loadBookingEngineCalendarData(int pVenueID, int pChannelID, DateTime pStartDate, DateTime pEndDate, int pAccountID, int pRateNameID)
        {
            try
            {
                AvailableProducts = SdlVenues.GetAvailProductTypesByDay(pStartDate, pEndDate, pVenueID, pChannelID);
                Rates = getProductsRateDetails(pVenueID, pChannelID, pRateNameID, pStartDate, pEndDate, pAccountID);
            }
            catch(Exception ex)
            {
                // The message naming the channel is logged first, then the exception itself.
                SdlDB.WriteLog("Error occurred as stated for " + pChannelID.ToString(), pVenueID, SdlDB.LogType.BookingEngine, false);
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.BookingEngine);
            }
            return false;
        }
        /// <summary>
        /// Output is in month order. Within a month it is grouped by room type, in the order
        /// LoadAllWithoutRoomCodes returns them, with each room's days ascending.
        /// </summary>
        private List<RateStruct> getProductsRateDetails(int pVenueID, int pChannelID, int pRateNameID, DateTime pStartDate, DateTime pEndDate, int pAccountID)
        {
            List<RateStruct> _rates = new List<RateStruct>();
            try
            {
                // Dropping the time part makes the day loop start at midnight of the start date.
                DateTime _lDate = new DateTime(pStartDate.Year, pStartDate.Month, pStartDate.Day);
                SdlRoomType[] _lRooms = SdlRoomType.LoadAllWithoutRoomCodes(pVenueID, pChannelID, "", false);
                if (_lRooms != null && _lRooms.Length > 0)
                {
                    // The end date is exclusive. A start of Jan 30 and an end of Feb 3 yields Jan
                    // 30, Jan 31, Feb 1 and Feb 2 for each matched room type. An end on or before
                    // the start yields nothing.
                    while (_lDate.Date < pEndDate.Date)
                    {
                        // Rates are loaded one calendar month at a time, so the per-day arrays
                        // below cover only _lDate's month.
                        SdhRate _lRates = new SdhRate(pVenueID, pChannelID, _lDate.Month, _lDate.Year, pRateNameID, true);
                        // A month with no rate values adds neither room entries nor package rates.
                        if (_lRates.mRateVals != null && _lRates.mRateVals.Length > 0)
                        {
                            foreach (SdlRoomType _lRoom in _lRooms)
                            {
                                foreach (SdhRate.RateValues _lRateValues in _lRates.mRateVals)
                                {
                                    // A room-level rate is active, has the room's product type and
                                    // a negative product ID. Because of the break after the day
                                    // loop, only the first such entry per room per month is used.
                                    if (_lRateValues.mIsActive && _lRateValues.mProductTypeID == _lRoom.ProductTypeID && _lRateValues.mProductID < 0)
                                    {
                                        DateTime _lFromDate = new DateTime(_lDate.Year, _lDate.Month, _lDate.Day);
                                        DateTime _lToDate = new DateTime(pEndDate.Year, pEndDate.Month, pEndDate.Day);
                                        // This counts the months from _lFromDate to the end date.
                                        // For Jan 30 to Feb 3 the count is 1, so the stop is Feb
                                        // 1. In February the count is 0, so the stop stays at Feb
                                        // 3.
                                        if (((pEndDate.Year - _lFromDate.Year) * 12) + pEndDate.Month - _lFromDate.Month > 0)
                                        {
                                            _lToDate = new DateTime(_lFromDate.Year, _lFromDate.Month, 1).AddMonths(1);
                                        }
                                        for (; _lFromDate.Date < _lToDate.Date; _lFromDate = _lFromDate.AddDays(1))
                                        {
                                            // The per-day arrays are zero-based by day of month,
                                            // so day 31 reads index 30.
                                            int _lIndex = _lFromDate.Day - 1;
                                            RateStruct _lRate = new RateStruct();
                                            _lRate.Date = _lFromDate.Date;
                                            _lRate.ProductTypeID = _lRoom.ProductTypeID;
                                            // Any other rate type still adds the day, but RoomRate
                                            // keeps its defaults: RateType 0 and all prices zero.
                                            switch (_lRateValues.mRateType)
                                            {
                                                case SdhRate.RateType.Unit:
                                                    _lRate.RoomRate.RateType = _lRateValues.mRateType;
                                                    _lRate.RoomRate.PricePerDayUnit = _lRateValues.mUnit[_lIndex];
                                                    break;
                                                case SdhRate.RateType.PerPerson:
                                                    _lRate.RoomRate.RateType = _lRateValues.mRateType;
                                                    // The adult per-person figure is written into
                                                    // Single, Sharing and ExtraAdult alike, while Adult4
                                                    // to Adult9p stay zero.
                                                    _lRate.RoomRate.PricePerDaySingle = _lRate.RoomRate.PricePerDaySharing = _lRate.RoomRate.PricePerDayExtraAdult = _lRateValues.mAdultpp[_lIndex];
                                                    _lRate.RoomRate.PricePerDayChild1 = _lRateValues.mChild1pp[_lIndex];
                                                    _lRate.RoomRate.PricePerDayChild2 = _lRateValues.mChild2pp[_lIndex];
                                                    _lRate.RoomRate.PricePerDayChild3 = _lRateValues.mChild3pp[_lIndex];
                                                    break;
                                                case SdhRate.RateType.Occupancy:
                                                    _lRate.RoomRate.RateType = _lRateValues.mRateType;
                                                    _lRate.RoomRate.PricePerDaySingle = _lRateValues.mSingle[_lIndex];
                                                    _lRate.RoomRate.PricePerDaySharing = _lRateValues.mSharing[_lIndex];
                                                    _lRate.RoomRate.PricePerDayExtraAdult = _lRateValues.mExtraAdult[_lIndex];
                                                    _lRate.RoomRate.PricePerDayAdult4 = _lRateValues.mAdult4[_lIndex];
                                                    _lRate.RoomRate.PricePerDayAdult5 = _lRateValues.mAdult5[_lIndex];
                                                    _lRate.RoomRate.PricePerDayAdult6 = _lRateValues.mAdult6[_lIndex];
                                                    _lRate.RoomRate.PricePerDayAdult7 = _lRateValues.mAdult7[_lIndex];
                                                    _lRate.RoomRate.PricePerDayAdult8 = _lRateValues.mAdult8[_lIndex];
                                                    _lRate.RoomRate.PricePerDayAdult9p = _lRateValues.mAdult9p[_lIndex];
                                                    _lRate.RoomRate.PricePerDayChild1 = _lRateValues.mChild1[_lIndex];
                                                    _lRate.RoomRate.PricePerDayChild2 = _lRateValues.mChild2[_lIndex];
                                                    _lRate.RoomRate.PricePerDayChild3 = _lRateValues.mChild3[_lIndex];
                                                    break;
                                            }
                                            _rates.Add(_lRate);
                                        }
                                        break;
                                    }
                                }
                            }
                            // This loop runs over the RateStructs collected for the month being
                            // walked only. It indexes this month's arrays by each entry's day of
                            // the month.
                            foreach (SdhRate.RateValues _lRateValues in _lRates.mRateVals)
                            {
                                // A package entry is active, has a positive product ID and is
                                // flagged as a package. Each one adds a RateValues to every
                                // room-day of this month. With 3 room types over 2 days and 2
                                // packages, each of the 6 RateStructs gets 2 entries.
                                if(_lRateValues.mIsActive && _lRateValues.mProductID > 0 && _lRateValues.mIsPackage)
                                {
                                    foreach(RateStruct _lRate in _rates)
                                    {
                                        if (_lRate.Date.Year != _lDate.Year || _lRate.Date.Month != _lDate.Month)
                                            continue;
                                        if (_lRate.ProductRates == null)
                                            _lRate.ProductRates = new List<RateValues>();
                                        RateValues _lRateValues1 = new RateValues();
                                        _lRateValues1.ProductID = _lRateValues.mProductID;
                                        int _lIndex = _lRate.Date.Day - 1;
                                        // Types other than Unit and PerPerson still add an entry,
                                        // but it carries only ProductID and zero prices.
                                        switch (_lRateValues.mRateType)
                                        {
                                            case SdhRate.RateType.Unit:
                                                _lRateValues1.RateType = _lRateValues.mRateType;
                                                _lRateValues1.PricePerDayUnit = _lRateValues.mUnit[_lIndex];
                                                break;
                                            case SdhRate.RateType.PerPerson:
                                                _lRateValues1.RateType = _lRateValues.mRateType;
                                                // Packages keep the adult price in
                                                // PricePerDayPerAdult, unlike the room rate, which
                                                // copies it into the occupancy fields.
                                                _lRateValues1.PricePerDayPerAdult= _lRateValues.mAdultpp[_lIndex];
                                                _lRateValues1.PricePerDayChild1 = _lRateValues.mChild1pp[_lIndex];
                                                _lRateValues1.PricePerDayChild2 = _lRateValues.mChild2pp[_lIndex];
                                                _lRateValues1.PricePerDayChild3 = _lRateValues.mChild3pp[_lIndex];
                                                break;
                                        }
                                        _lRate.ProductRates.Add(_lRateValues1);
                                    }
                                }
                            }
                        }
                        // Moving to day 1 makes every month after the first start at its first
                        // day. Jan 31 becomes Feb 28 or 29 and then Feb 1.
                        _lDate = _lDate.AddMonths(1);
                        _lDate = new DateTime(_lDate.Year, _lDate.Month, 1);
                    }
                }
                return _rates;
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.BookingEngine);
                // A part-built list is not handed on as if it were complete.
                return null;
            }
        }
        #endregion
        /// <summary>
        /// One per room product type per day. RoomRate holds the base rate and ProductRates holds
        /// that day's package rates. Being a class, it is changed in place by the package loop
        /// after it has been added to the list.
        /// </summary>
        public class RateStruct
        {
            public int ProductTypeID;
            public DateTime Date;
            public RateValues RoomRate;
            /// <summary>
            /// Starts as an empty list, so entries can be added without a null check.
            /// </summary>
            public List<RateValues> ProductRates = new List<RateValues>();
        }
        /// <summary>
        /// Which price fields are filled depends on RateType, and the rest stay zero. RoomRate is a
        /// field, so its members can be set directly through the RateStruct reference.
        /// </summary>
        public struct RateValues
        {
            public int ProductID;
            public int RateType;
            public decimal PricePerDayPerAdult;
            public decimal PricePerDaySingle;
            public decimal PricePerDaySharing;
            public decimal PricePerDayExtraAdult;
            public decimal PricePerDayAdult4;
            public decimal PricePerDayAdult5;
            public decimal PricePerDayAdult6;
            public decimal PricePerDayAdult7;
            public decimal PricePerDayAdult8;
            public decimal PricePerDayAdult9p;
            public decimal PricePerDayChild1;
            public decimal PricePerDayChild2;
            public decimal PricePerDayChild3;
            public decimal PricePerDayUnit;
        }
    }

    /// <summary>
    /// Property bag tying a venue, channel and rate name to a channel property, rate code and
    /// product type. The attribute lets .NET runtime serializers handle it.
    /// </summary>
    [Serializable()]
    public class ChannelPropertyRates
    {
        public int VenueID { get; set; }
        public int ChannelID { get; set; }
        public string RateName { get; set; }
        public int RateNameID { get; set; }
        public int ChannelPropertyID { get; set; }
        public string RateCode { get; set; }
        public int ProductTypeID { get; set; }
    }
}
