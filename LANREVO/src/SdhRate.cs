/*
 * Keeps monthly room and product prices for venues and moves them between the SdMonthRates table,
 * channel sync code and reservation pricing. Each RateValues row covers one month of one rate name
 * for a product or a room type, with every price column held as 31 day values that the table
 * stores as comma-separated text; the private load parses these lists, and save deletes a month
 * and reinserts it in one transaction, writing the new MonthRateIDs back. The getRate overloads
 * select rows whose per-channel Updated_ flag is still false, and after an upload the
 * setRateUpdated overloads set that flag, so rows stay selectable until they are marked.
 * bundleRatesPerRateCode joins consecutive months into BundleMessage date ranges, and bundleRates
 * splits one range into runs of equal price or weekday groups, adds package extras and trims to a
 * channel's day limit. Other static helpers map channel rate codes, store update IDs returned by a
 * channel, and split package prices out of a reservation night.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Data.SqlTypes;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LANREVO
{
    /// <summary>
    /// An instance carries one set of month rows in mRateVals, filled by the loading constructors,
    /// load, the add helpers or callers directly, and written by save; mRateNameID and mIsPackage
    /// come from the first loaded row. Most members are static and work only on the arrays and
    /// messages passed to them, so they do not touch instance state.
    /// </summary>
    [Serializable]
    public class SdhRate
    {
        /// <summary>
        /// Rate types as whole numbers for switches on mRateType (the values of SdlDB.RateTypeConsts).
        /// </summary>
        public static class RateType
        {
            /// <summary>
            /// Occupancy is the name used here for the Sliding rate type, so code that switches on
            /// mRateType with these constants treats sliding rows as occupancy rows. Because they
            /// are const, the numbers are built into callers when they are compiled.
            /// </summary>
            public const int Unit = (int)SdlDB.RateTypeConsts.perUnit;
            public const int PerPerson = (int)SdlDB.RateTypeConsts.perPerson;
            public const int Occupancy = (int)SdlDB.RateTypeConsts.Sliding;
        }

        /// <summary>
        /// Rate type letters: U by room, R per person, K by person sharing (occupancy).
        /// </summary>
        public enum RateKey
        {
            /// <summary>
            /// Each letter takes the same number as the matching RateTypeConsts member, so a cast
            /// between RateKey, RateTypeConsts and the stored RateType byte keeps the value
            /// unchanged.
            /// </summary>
            U = SdlDB.RateTypeConsts.perUnit,
            R = SdlDB.RateTypeConsts.perPerson,
            K = SdlDB.RateTypeConsts.Sliding
        }

        /// <summary>
        /// Channel whose long date ranges are cut into spans of at most 361 days in bundleRates.
        /// </summary>
        private const int mRangeSplitChannelID = (int)SdlDB.ChannelID.HostelWorld;

        /// <summary>
        /// Set only by the two loading constructors, from the first row that load returns; the
        /// default constructor leaves it false.
        /// </summary>
        private bool mIsPackage;
        /// <summary>
        /// The month rows of this instance, or null when nothing is loaded. It is public so
        /// SaveAPIRate and getCRSRates can assign a whole array; load, add, Update and save read or
        /// replace it, and Clone shares it with the copy.
        /// </summary>
        public RateValues[] mRateVals;

        /// <summary>
        /// -1 means no rate name. The loading constructors overwrite it with the first row's rate
        /// name when load finds rows, and nothing else in the class changes it.
        /// </summary>
        private int mRateNameID = -1;

        /// <summary>
        /// Creates an empty instance with no rows, which static builders fill by assigning
        /// mRateVals directly before calling save or returning the instance.
        /// </summary>
        public SdhRate()
        {
            mRateNameID = -1;
            mRateVals = null;
        }

        /// <summary>
        /// Changes to day values made through either instance show in both, while giving one
        /// instance a new mRateVals array, as load and Update do, leaves the other holding the old
        /// rows.
        /// </summary>
        public SdhRate Clone()
        {
            // MemberwiseClone copies only the references. The clone shares the mRateVals array and
            // its day arrays with the original.
            return (SdhRate)this.MemberwiseClone();
        }

        /// <summary>
        /// Loads one rate name's rows for a venue and month; a rate name of zero or less leaves the
        /// instance empty. Book-now filtering is off in this overload, so pChannelID does not
        /// change the query, and inactive rows may be included because load adds no IsActive test.
        /// </summary>
        public SdhRate(int pVenueID, int pChannelID, int pMonth, int pYear, int rateNameID)
        {
            mRateNameID = -1;
            mRateVals = null;

            if (rateNameID > 0)
            {
                // VenueOnlyRates false keeps the RateNameID filter, so only this rate name is
                // read; load throws a wrapped exception when the query or the parsing of a day
                // list fails.
                load(rateNameID, pVenueID, pChannelID, pMonth, pYear, false, false);
                if (mRateVals != null)
                {
                    // The rate name and package flag come from the first loaded row only, since
                    // load filters on one rate name.
                    mRateNameID = mRateVals[0].mRateNameID;
                    mIsPackage = mRateVals[0].mIsPackage;
                }
            }
        }

        /// <summary>
        /// Returns the active, non-package room-type rows of one rate name for a month as API
        /// structs, or null when the rate name is not positive or no row matches. The rate type of
        /// each row is given as the enum member's name rather than its number.
        /// </summary>
        public static APIRateValues[] GetAPIRate(int pVenueID, int pMonth, int pYear, int pRateNameID)
        {
            if (pRateNameID <= 0)
            {
                return null;
            }
            // The API struct has no product field, and ProductTypeID IS NOT NULL keeps room-type
            // rows only; the IsActive and IsPackage tests narrow that to active non-package rows.
            return APILoadRates(" WHERE VenueID=" + pVenueID + " AND MonthVal=" + pMonth + " AND YearVal=" + pYear + " AND RateNameID=" + pRateNameID + " AND ProductTypeID IS NOT NULL AND IsActive = " + SdlDB.SQLBoolean(true) + " AND IsPackage = " + SdlDB.SQLBoolean(false));
        }

        /// <summary>
        /// Turns API rows into RateValues with 31-day arrays and stores them through save, which
        /// replaces the stored month. Returns false for empty input, when both IDs are missing, or
        /// when save rejects the first row; database failures come out as exceptions from save.
        /// </summary>
        public static bool SaveAPIRate(int pChannelID, int pVenueID, APIRateValues[] pRates)
        {
            // The request is rejected only when both the channel and the venue are missing. save
            // then also checks the first element's venue and channel.
            if (pRates == null || pRates.Length == 0 || (pChannelID <= 0 && pVenueID <= 0))
            {
                return false;
            }

            // The default constructor leaves mRateVals null; the array created below, one element
            // per API row, replaces it.
            SdhRate rateValues = new SdhRate();

            rateValues.mRateVals = new RateValues[pRates.Length];
            // Each element starts as a default struct, so every field that save reads is set in
            // this loop, including arrays that the API row may leave null.
            for (int rate = 0; rate < pRates.Length; rate++)
            {
                // A rate type string that is not recognised falls back to Sliding. The comparison
                // is case-insensitive through ToLower.
                int rateType = (int)SdlDB.RateTypeConsts.Sliding;
                // A null RateType on any entry throws NullReferenceException here.
                string monthRateType = pRates[rate].RateType.ToLower();

                // For example "PerUnit" lowercases to "perunit" and becomes perUnit, while "per
                // unit" with a space matches no case and keeps the Sliding default.
                switch (monthRateType)
                {
                    case "perunit":
                        rateType = (int)SdlDB.RateTypeConsts.perUnit;
                        break;
                    case "perperson":
                        rateType = (int)SdlDB.RateTypeConsts.perPerson;
                        break;
                    case "sliding":
                        rateType = (int)SdlDB.RateTypeConsts.Sliding;
                        break;
                }

                // The array elements are default structs, so every array used by save must be set
                // here. Quantity gets 31 zeros, because save writes it for every row.
                rateValues.mRateVals[rate].mVenueID = pVenueID;
                rateValues.mRateVals[rate].mChannelID = pChannelID;
                rateValues.mRateVals[rate].mRateNameID = pRates[rate].RateNameID;
                // mProductID stays 0, so each row counts as a room-type row; save skips a row
                // whose RoomTypeID is not positive, since it then has neither ID.
                rateValues.mRateVals[rate].mProductTypeID = pRates[rate].RoomTypeID;
                rateValues.mRateVals[rate].mRateType = rateType;
                rateValues.mRateVals[rate].mMonth = pRates[rate].Month;
                rateValues.mRateVals[rate].mYear = pRates[rate].Year;
                // Every API row is stored as active and, with mIsPackage left at false, as a
                // non-package row.
                rateValues.mRateVals[rate].mIsActive = true;

                // Adult3 in the API form fills mExtraAdult, the column used elsewhere in this
                // class for three adults.
                rateValues.mRateVals[rate].mSingle = mapAPIRates(pRates[rate].Single);
                rateValues.mRateVals[rate].mSharing = mapAPIRates(pRates[rate].Sharing);
                rateValues.mRateVals[rate].mExtraAdult = mapAPIRates(pRates[rate].Adult3);
                rateValues.mRateVals[rate].mAdult4 = mapAPIRates(pRates[rate].Adult4);
                rateValues.mRateVals[rate].mAdult5 = mapAPIRates(pRates[rate].Adult5);
                rateValues.mRateVals[rate].mAdult6 = mapAPIRates(pRates[rate].Adult6);
                rateValues.mRateVals[rate].mAdult7 = mapAPIRates(pRates[rate].Adult7);
                rateValues.mRateVals[rate].mAdult8 = mapAPIRates(pRates[rate].Adult8);
                rateValues.mRateVals[rate].mAdult9p = mapAPIRates(pRates[rate].Adult9p);
                rateValues.mRateVals[rate].mChild1 = mapAPIRates(pRates[rate].Child1);
                rateValues.mRateVals[rate].mChild2 = mapAPIRates(pRates[rate].Child2);
                rateValues.mRateVals[rate].mChild3 = mapAPIRates(pRates[rate].Child3);
                // Unit and the per-person columns are mapped for every row whatever its rate type,
                // so the stored row keeps every column the caller sent, not only those of its
                // type.
                rateValues.mRateVals[rate].mUnit = mapAPIRates(pRates[rate].Unit);
                rateValues.mRateVals[rate].mAdultpp = mapAPIRates(pRates[rate].Adultpp);
                rateValues.mRateVals[rate].mChild1pp = mapAPIRates(pRates[rate].Child1pp);
                rateValues.mRateVals[rate].mChild2pp = mapAPIRates(pRates[rate].Child2pp);
                rateValues.mRateVals[rate].mChild3pp = mapAPIRates(pRates[rate].Child3pp);
                rateValues.mRateVals[rate].mQuantity = new int[31];
            }

            // save runs with its defaults: the new rows get Updated_Lordalia true and the delete
            // is not limited by room type, so every stored row of that month and rate name at the
            // venue, product rows included, is replaced.
            return rateValues.save();
        }

        /// <summary>
        /// Converts from a decimal array which is a normal month
        /// to a CoE Month (31 days)
        /// </summary>
        /// <param name="pRates"></param>
        /// <returns></returns>
        private static decimal[] mapAPIRates(decimal[] pRates)
        {
            // The result is always a 31-day array. Missing or null input leaves zeros, and input
            // beyond 31 days is ignored. A 28-day February fills indexes 0 to 27 and leaves days
            // 29 to 31 at zero.
            decimal[] rates = new decimal[31];

            if (pRates != null && pRates.Length > 0)
            {
                for (int day = 0; day < pRates.Length && day < 31; day++)
                {
                    rates[day] = pRates[day];
                }
            }
            return rates;
        }

        /// <summary>
        /// Same as the five-argument constructor, except that pFromBookNow turns on load's channel
        /// test, so a rate name not linked to pChannelID in any of load's three ways leaves the
        /// instance empty.
        /// </summary>
        public SdhRate(int pVenueID, int pChannelID, int pMonth, int pYear, int rateNameID, bool pFromBookNow)
        {
            mRateNameID = -1;
            mRateVals = null;
            if (rateNameID > 0)
            {
                load(rateNameID, pVenueID, pChannelID, pMonth, pYear, pFromBookNow, false);
                if (mRateVals != null)
                {
                    mRateNameID = mRateVals[0].mRateNameID;
                    mIsPackage = mRateVals[0].mIsPackage;
                }
            }
        }

        /// <summary>
        /// Just adds rates. Does not save
        /// </summary>
        /// <param name="pRateVals"></param>
        /// <param name="pUpdatedRate"></param>
        public static void AddRate(ref RateValues[] pRateVals, BundleMessage pUpdatedRate)
        {
            // Writes one BundleMessage's prices into month rows held by the caller and never
            // touches the database. The product ID passed is -1, so the rows are room-type rows
            // keyed by the message's room type, venue and rate name.
            int start;
            int end;

            // A range may cross into at most one more month. The first month is filled from the
            // start day to its last day, and the second from day 1 to the end day. For example, 30
            // Jan to 2 Feb fills indexes 29 to 30 of January and 0 to 1 of February.
            if (pUpdatedRate.EndDate.Month != pUpdatedRate.StartDate.Month)
            {
                // add appends a zeroed row for the start month unless an equal room-type row is
                // already present; addValues then writes to the last element of the array.
                add(ref pRateVals, -1, pUpdatedRate.ProductTypeID, pUpdatedRate.VenueID, pUpdatedRate.RateNameID, pUpdatedRate.RateType, pUpdatedRate.StartDate.Month, pUpdatedRate.StartDate.Year);
                // First Month
                start = pUpdatedRate.StartDate.Day - 1;
                end = DateTime.DaysInMonth(pUpdatedRate.StartDate.Year, pUpdatedRate.StartDate.Month);
                addValues(ref pRateVals, pUpdatedRate, start, end);
                // Add 2nd Month
                add(ref pRateVals, -1, pUpdatedRate.ProductTypeID, pUpdatedRate.VenueID, pUpdatedRate.RateNameID, pUpdatedRate.RateType, pUpdatedRate.EndDate.Month, pUpdatedRate.EndDate.Year);
                start = 0;
                end = pUpdatedRate.EndDate.Day;
                addValues(ref pRateVals, pUpdatedRate, start, end);

            }
            else
            {
                add(ref pRateVals, -1, pUpdatedRate.ProductTypeID, pUpdatedRate.VenueID, pUpdatedRate.RateNameID, pUpdatedRate.RateType, pUpdatedRate.StartDate.Month, pUpdatedRate.StartDate.Year);
                // The end day is inclusive because indexes run from StartDate.Day - 1 up to but
                // not including EndDate.Day. So 5 to 7 fills indexes 4, 5 and 6.
                start = pUpdatedRate.StartDate.Day - 1;
                end = pUpdatedRate.EndDate.Day;
                addValues(ref pRateVals, pUpdatedRate, start, end);
            }
        }

        /// <summary>
        /// Values always go into the last element of pRateVals, so this must follow the add call
        /// for the month being filled. Only Unit and the adult columns are copied.
        /// </summary>
        private static void addValues(ref RateValues[] pRateVals, BundleMessage pUpdatedRate, int pStart, int pEnd)
        {
            // pStart is a zero-based day index and pEnd is exclusive, so pStart equal to pEnd
            // writes nothing. The row's arrays must already exist, which add guarantees for each
            // row it appends.
            for (int index = pStart; index < pEnd; index++)
            {
                // The message carries one price per column, so every day in the range gets the
                // same value and any earlier value for those days is overwritten.
                pRateVals[pRateVals.Length - 1].mUnit[index] = pUpdatedRate.Unit;
                pRateVals[pRateVals.Length - 1].mSingle[index] = pUpdatedRate.Single;
                pRateVals[pRateVals.Length - 1].mSharing[index] = pUpdatedRate.Sharing;
                pRateVals[pRateVals.Length - 1].mExtraAdult[index] = pUpdatedRate.ExtraAdult;
                pRateVals[pRateVals.Length - 1].mAdult4[index] = pUpdatedRate.Adult4;
                pRateVals[pRateVals.Length - 1].mAdult5[index] = pUpdatedRate.Adult5;
                pRateVals[pRateVals.Length - 1].mAdult6[index] = pUpdatedRate.Adult6;
                pRateVals[pRateVals.Length - 1].mAdult7[index] = pUpdatedRate.Adult7;
                pRateVals[pRateVals.Length - 1].mAdult8[index] = pUpdatedRate.Adult8;
                pRateVals[pRateVals.Length - 1].mAdult9p[index] = pUpdatedRate.Adult9p;
            }
        }

        /// <summary>
        /// Appends a room-type row for the current month with product ID -1 to this instance; if a
        /// row with that room type, month, year, venue and rate name exists, nothing is added. The
        /// arguments are passed on in add's order, with the rate type last.
        /// </summary>
        public void addProductType(int pProdTypeID, int pRateType, int pVenueID, int pRateNameID)
        {
            this.add(-1, pProdTypeID, pVenueID, pRateNameID, pRateType);
        }

        /// <summary>
        /// Appends a product row for the current month with room type -1; an existing product row
        /// with the same product, month, year, venue and rate name prevents a second one.
        /// </summary>
        public void addProduct(int pProdID, int pVenueID, int pRateNameID, int rateType)
        {
            this.add(pProdID, -1, pVenueID, pRateNameID, rateType);
        }

        // productID will always be -1 for hotels
        private void add(int pProdID, int pProdTypeID, int pVenueID, int pRateNameID, int pRateType)
        {
            // Rows added through this path always use the current month and year.
            add(ref mRateVals, pProdID, pProdTypeID, pVenueID, pRateNameID, pRateType, DateTime.Now.Month, DateTime.Now.Year);
        }

        /// <summary>
        /// Shared by load, AddRate and the instance add. pVals is passed by ref because growing the
        /// array creates a new one, and the caller's variable has to point to it afterwards.
        /// </summary>
        private static void add(ref RateValues[] pVals, int pProdID, int pProdTypeID, int pVenueID, int pRateNameID, int pRateType, int pMonth, int pYear)
        {

            // The first match on product or product type ends the call, so a combination that
            // already exists is never added twice. Rows with neither ID are never matched and are
            // always appended.
            if (pVals != null)
            {
                for (int i = 0; i < pVals.Length; i++)
                {
                    // A row with a positive product ID is compared on the product only; its room
                    // type is never looked at, so a room-type request cannot match a product row.
                    if (pVals[i].mProductID > 0)
                    {
                        if ((pVals[i].mProductID == pProdID)
                        && (pVals[i].mMonth == pMonth)
                        && (pVals[i].mYear == pYear)
                        && (pVals[i].mVenueID == pVenueID)
                        && (pVals[i].mRateNameID == pRateNameID))
                        {
                            return;
                        }
                    }
                    else if (pVals[i].mProductTypeID > 0)
                    {
                        // Room-type rows match on room type, month, year, venue and rate name.
                        // Rate type is not part of the key, so a second rate type for the same key
                        // is not added.
                        if ((pVals[i].mProductTypeID == pProdTypeID)
                        && (pVals[i].mMonth == pMonth)
                        && (pVals[i].mYear == pYear)
                        && (pVals[i].mVenueID == pVenueID)
                        && (pVals[i].mRateNameID == pRateNameID))
                        {
                            return;
                        }
                    }
                }
            }

            // Each call grows the array by one through a copy. Callers then write to the last
            // index, which is the new row.
            if (pVals == null)
            {
                pVals = new RateValues[1];
            }
            else
            {
                // Array.Copy copies the structs, and each copied struct still refers to the same
                // day arrays as the original, so the old and new arrays share them.
                RateValues[] tmpVals = new RateValues[pVals.Length + 1];
                Array.Copy(pVals, tmpVals, pVals.Length);
                pVals = tmpVals;
            }

            if (pVals != null)
            {
                // -1 marks a row not yet stored. load overwrites it with the stored ID, and save
                // replaces it with the identity of the new row.
                pVals[pVals.Length - 1].mMonthRateID = -1;
                pVals[pVals.Length - 1].mProductID = pProdID;
                pVals[pVals.Length - 1].mProductTypeID = pProdTypeID;
                pVals[pVals.Length - 1].mVenueID = pVenueID;
                pVals[pVals.Length - 1].mMonth = pMonth;
                pVals[pVals.Length - 1].mYear = pYear;
                pVals[pVals.Length - 1].mRateType = pRateType;
                pVals[pVals.Length - 1].mRateNameID = pRateNameID;
                pVals[pVals.Length - 1].mIsActive = true;
                pVals[pVals.Length - 1].mIsPackage = false;
                // Arrays are always 31 long whatever the month, matching the 31 values stored per
                // column in the table, so day d of any month sits at index d - 1.
                pVals[pVals.Length - 1].mQuantity = new int[31];
                pVals[pVals.Length - 1].mSingle = new decimal[31];
                pVals[pVals.Length - 1].mSharing = new decimal[31];
                pVals[pVals.Length - 1].mExtraAdult = new decimal[31];
                pVals[pVals.Length - 1].mAdult4 = new decimal[31];
                pVals[pVals.Length - 1].mAdult5 = new decimal[31];
                pVals[pVals.Length - 1].mAdult6 = new decimal[31];
                pVals[pVals.Length - 1].mAdult7 = new decimal[31];
                pVals[pVals.Length - 1].mAdult8 = new decimal[31];
                pVals[pVals.Length - 1].mAdult9p = new decimal[31];
                pVals[pVals.Length - 1].mChild1 = new decimal[31];
                pVals[pVals.Length - 1].mChild2 = new decimal[31];
                pVals[pVals.Length - 1].mChild3 = new decimal[31];
                pVals[pVals.Length - 1].mUnit = new decimal[31];
                pVals[pVals.Length - 1].mAdultpp = new decimal[31];
                pVals[pVals.Length - 1].mChild1pp = new decimal[31];
                pVals[pVals.Length - 1].mChild2pp = new decimal[31];
                pVals[pVals.Length - 1].mChild3pp = new decimal[31];
                for (int ld = 0; ld < 31; ld++)
                {
                    pVals[pVals.Length - 1].mQuantity[ld] = 0;
                    pVals[pVals.Length - 1].mSingle[ld] = 0M;
                    pVals[pVals.Length - 1].mSharing[ld] = 0M;
                    pVals[pVals.Length - 1].mExtraAdult[ld] = 0M;
                    pVals[pVals.Length - 1].mAdult4[ld] = 0M;
                    pVals[pVals.Length - 1].mAdult5[ld] = 0M;
                    pVals[pVals.Length - 1].mAdult6[ld] = 0M;
                    pVals[pVals.Length - 1].mAdult7[ld] = 0M;
                    pVals[pVals.Length - 1].mAdult8[ld] = 0M;
                    pVals[pVals.Length - 1].mAdult9p[ld] = 0M;
                    pVals[pVals.Length - 1].mChild1[ld] = 0M;
                    pVals[pVals.Length - 1].mChild2[ld] = 0M;
                    pVals[pVals.Length - 1].mChild3[ld] = 0M;
                    pVals[pVals.Length - 1].mUnit[ld] = 0M;
                    pVals[pVals.Length - 1].mAdultpp[ld] = 0M;
                    pVals[pVals.Length - 1].mChild1pp[ld] = 0M;
                    pVals[pVals.Length - 1].mChild2pp[ld] = 0M;
                    pVals[pVals.Length - 1].mChild3pp[ld] = 0M;
                }
            }
        }

        /// <summary>
        /// Reads one accommodation transaction per night for the venue's reservations that still
        /// need an upload, optionally only for rooms of the given room types. Returns an empty list
        /// when nothing matches; failures are logged with the venue and rethrown wrapped.
        /// </summary>
        public static List<SdlTransaction> GetResTransactions(int pVenueID, List<int> pProductTypeIDs)
        {
            List<SdlTransaction> result = new List<SdlTransaction>();
            string strSQL = string.Empty;
            try
            {
                // Only five columns are read, and the reader below takes them by position in this
                // order: reservation, date, amount, quantity and tax.
                strSQL = "SELECT T.Row_ReservationID,T.DateEffective,T.Amount,T.Quantity,T.Tax " +
                "FROM SdTransactions T (NOLOCK) " +
                "INNER JOIN SdReservations R (NOLOCK) ON R.Row_ReservationID=T.Row_ReservationID " +
                "WHERE R.VenueID=" + pVenueID.ToString();
                // The upload column is compared with SqlDateTime.MinValue through the parameter.
                // Reservations that were never uploaded, that carry that minimum date, or that
                // changed after upload are all included.
                strSQL += " AND ((R.UploadedBookingCom IS NULL AND R.IsActive=" + SdlDB.SQLBoolean(true) + " AND R.NoShow=" + SdlDB.SQLBoolean(false) + ") OR R.UploadedBookingCom=@UploadedBookingCom OR R.UploadedBookingCom < R.LastSaved)";
                // A reservation counts when its ProductID is a room of the venue in SdRooms; the
                // optional list below narrows that to rooms of some room types.
                strSQL += " AND R.ProductID IN (" +
                "SELECT SdRooms.ProductID FROM SdRooms (NOLOCK) WHERE SdRooms.VenueID=" + pVenueID.ToString();
                // A null or empty list adds no room-type test, so every room of the venue counts.
                if (pProductTypeIDs != null && pProductTypeIDs.Count > 0)
                {
                    strSQL += " AND SdRooms.ProductTypeID IN ( ";
                    for (int index = 0; index < pProductTypeIDs.Count; index++)
                    {
                        if (index > 0)
                        {
                            // For room types 3, 7 and 9 the text becomes "IN ( 3 , 7 , 9 )".
                            strSQL += " , ";
                        }
                        strSQL += pProductTypeIDs[index].ToString();
                    }
                    strSQL += " )";
                }
                // The TOP 1 subquery keeps one transaction per reservation night, the one with the
                // highest amount. Only nights from arrival up to but not including departure are
                // returned.
                strSQL += ") AND R.ReservationStatusID <> " + ((int)SdlDB.ResStatusConsts.Failed).ToString() + " " +
                "AND R.ReservationID IS NOT NULL AND T.Cancel_TransactionID IS NULL AND T.IsAccommodation = " + SdlDB.SQLBoolean(true) + " AND T.PaymentTypeID IS NULL AND T.TransactionID = (SELECT TOP 1 S.TransactionID FROM SdTransactions S (NOLOCK) WHERE S.DateEffective = T.DateEffective AND Row_ReservationID = T.Row_ReservationID AND Cancel_TransactionID IS NULL AND IsAccommodation = " + SdlDB.SQLBoolean(true) + " AND PaymentTypeID IS NULL ORDER BY S.Amount DESC) " +
                "AND DateEffective >= R.DateArrival " +
                "AND DateEffective < R.DateDeparture";

                // Each using block disposes its object on exit, so reader, command and connection
                // are released even when an exception is thrown.
                using (SqlConnection saveConn = SdlDB.newConnection())
                {
                    using (SqlCommand saveCmd = new SqlCommand(strSQL, saveConn))
                    {
                        saveCmd.Parameters.Add("@UploadedBookingCom", SqlDbType.DateTime).Value = SqlDateTime.MinValue;
                        saveConn.Open();
                        using (SqlDataReader dr = saveCmd.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                SdlTransaction rec = new SdlTransaction();
                                rec.Row_ReservationID = SdlDB.SQLGetId(dr, 0);
                                rec.DateEffective = SdlDB.SQLGetDateTime(dr[1]);
                                rec.Amount = SdlDB.SQLGetDecimal(dr, 2);
                                // Quantity is read as a 16-bit value, and a null becomes 0.
                                rec.Quantity = dr.IsDBNull(3) ? Convert.ToInt16(0) : dr.GetInt16(3);
                                rec.Tax = SdlDB.SQLGetDecimal(dr, 4);
                                result.Add(rec);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The failure is logged with the venue and rethrown with a fixed message, keeping
                // the original exception as InnerException.
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not get reservation transactions", ex);
            }

            return result;
        }

        /// <summary>
        /// Used by APILoadRates only; the rate type arrives as the enum member's name rather than a
        /// number, and is stored on the row as text.
        /// </summary>
        private static void add(ref APIRateValues[] pVals, int pProdTypeID, string pRateType, int pMonth, int pYear)
        {
            // Only the room type, month and year identify an API row. Rate name is not compared,
            // so a second rate name for the same room type and month is not added.
            if (pVals != null)
            {
                for (int i = 0; i < pVals.Length; i++)
                {
                    if ((pVals[i].RoomTypeID > 0
                    && pVals[i].RoomTypeID == pProdTypeID)
                    && (pVals[i].Month == pMonth)
                    && (pVals[i].Year == pYear))
                    {
                        return;
                    }
                }
            }

            if (pVals == null)
            {
                pVals = new APIRateValues[1];
            }
            else
            {
                APIRateValues[] tmpVals = new APIRateValues[pVals.Length + 1];
                Array.Copy(pVals, tmpVals, pVals.Length);
                pVals = tmpVals;
            }

            if (pVals != null)
            {
                // MonthRateID -1 is overwritten by APILoadRates right after this call returns.
                pVals[pVals.Length - 1].MonthRateID = -1;
                pVals[pVals.Length - 1].RoomTypeID = pProdTypeID;
                pVals[pVals.Length - 1].Month = pMonth;
                pVals[pVals.Length - 1].Year = pYear;
                pVals[pVals.Length - 1].RateType = pRateType;

                // Every column array is created, even those the row's rate type leaves unused, so
                // API callers always get 31-entry arrays with zeros where no price was read.
                pVals[pVals.Length - 1].Single = new decimal[31];
                pVals[pVals.Length - 1].Sharing = new decimal[31];
                pVals[pVals.Length - 1].Adult3 = new decimal[31];
                pVals[pVals.Length - 1].Adult4 = new decimal[31];
                pVals[pVals.Length - 1].Adult5 = new decimal[31];
                pVals[pVals.Length - 1].Adult6 = new decimal[31];
                pVals[pVals.Length - 1].Adult7 = new decimal[31];
                pVals[pVals.Length - 1].Adult8 = new decimal[31];
                pVals[pVals.Length - 1].Adult9p = new decimal[31];
                pVals[pVals.Length - 1].Child1 = new decimal[31];
                pVals[pVals.Length - 1].Child2 = new decimal[31];
                pVals[pVals.Length - 1].Child3 = new decimal[31];
                pVals[pVals.Length - 1].Unit = new decimal[31];
                pVals[pVals.Length - 1].Adultpp = new decimal[31];
                pVals[pVals.Length - 1].Child1pp = new decimal[31];
                pVals[pVals.Length - 1].Child2pp = new decimal[31];
                pVals[pVals.Length - 1].Child3pp = new decimal[31];
                for (int ld = 0; ld < 31; ld++)
                {
                    pVals[pVals.Length - 1].Single[ld] = 0M;
                    pVals[pVals.Length - 1].Sharing[ld] = 0M;
                    pVals[pVals.Length - 1].Adult3[ld] = 0M;
                    pVals[pVals.Length - 1].Adult4[ld] = 0M;
                    pVals[pVals.Length - 1].Adult5[ld] = 0M;
                    pVals[pVals.Length - 1].Adult6[ld] = 0M;
                    pVals[pVals.Length - 1].Adult7[ld] = 0M;
                    pVals[pVals.Length - 1].Adult8[ld] = 0M;
                    pVals[pVals.Length - 1].Adult9p[ld] = 0M;
                    pVals[pVals.Length - 1].Child1[ld] = 0M;
                    pVals[pVals.Length - 1].Child2[ld] = 0M;
                    pVals[pVals.Length - 1].Child3[ld] = 0M;
                    pVals[pVals.Length - 1].Unit[ld] = 0M;
                    pVals[pVals.Length - 1].Adultpp[ld] = 0M;
                    pVals[pVals.Length - 1].Child1pp[ld] = 0M;
                    pVals[pVals.Length - 1].Child2pp[ld] = 0M;
                    pVals[pVals.Length - 1].Child3pp[ld] = 0M;
                }
            }
        }

        /// <summary>
        /// Sets one channel's Updated_ flag to true on month rows of a venue, marking them as sent,
        /// and returns true when at least one row changed. Errors are logged and rethrown wrapped.
        /// </summary>
        public static bool setRateUpdated(int pMonthRateID, int pVenueID, SdlReservation.SyncType pSyncType,int pRatenameID = -1,int pProductTypeID = -1)
        {
            bool result = false;
            StringBuilder SQL = new StringBuilder();

            // The connection is opened later inside the try and closed on both the normal and the
            // error path.
            SqlConnection saveConn = SdlDB.newConnection();

            try
            {
                SQL.Append("UPDATE SdMonthRates SET ");
                // Channels not listed here leave the SET clause empty, and the statement then
                // fails inside the try block.
                switch (pSyncType)
                {
                    case SdlReservation.SyncType.In1: SQL.Append("Updated_In1 = @Updated"); break;
                    case SdlReservation.SyncType.eRes: SQL.Append("Updated_eRes = @Updated"); break;
                    case SdlReservation.SyncType.Staah: SQL.Append("Updated_Staah = @Updated"); break;
                    case SdlReservation.SyncType.JalvaNix: SQL.Append("Updated_JalvaNix = @Updated"); break;
                    case SdlReservation.SyncType.BookingCom: SQL.Append("Updated_BookingCom = @Updated"); break;
                    case SdlReservation.SyncType.NBridge: SQL.Append("Updated_NBridge = @Updated"); break;
                    case SdlReservation.SyncType.Expedia: SQL.Append("Updated_Expedia = @Updated"); break;
                    case SdlReservation.SyncType.TripAdvisor: SQL.Append("Updated_TripAdvisor = @Updated"); break;
                    case SdlReservation.SyncType.Agoda: SQL.Append("Updated_Agoda = @Updated"); break;
                    case SdlReservation.SyncType.Sabre: SQL.Append("Updated_Sabre = @Updated"); break;
                    case SdlReservation.SyncType.Tourvest: SQL.Append("Updated_Tourvest = @Updated"); break;
                }
                // MonthRateID <= marks the given row and every older row of the venue. Optional
                // rate name and room type filters narrow this down. Rows inserted by a later save
                // keep their flag false.
                SQL.Append(" WHERE MonthRateID <= " + pMonthRateID.ToString() + " AND VenueID = " + pVenueID.ToString());
                if (pRatenameID > 0)
                {
                    SQL.Append(" AND RatenameID = " + pRatenameID.ToString());
                }
                if (pProductTypeID > 0)
                {
                    SQL.Append(" AND ProductTypeID = " + pProductTypeID.ToString());
                }

                saveConn.Open();
                SqlCommand saveCmd = new SqlCommand(SQL.ToString(), saveConn);
                // CommandTimeout 0 lets the UPDATE run with no time limit, which matters when many
                // older rows of a venue are marked at once.
                saveCmd.CommandTimeout = 0;
                // The flag value is a bit parameter, so true is sent as 1.
                saveCmd.Parameters.Add("@Updated", SqlDbType.Bit).Value = true;
                result = saveCmd.ExecuteNonQuery() > 0;
                saveConn.Close();
            }
            catch (Exception ex)
            {
                saveConn.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not update Rate", ex);
            }
            return result;
        }

        /// <summary>
        /// For one night of a reservation, takes package prices off the room amount and, for
        /// product packages, records add-ons on newRes. newRes and rate are ref parameters; the
        /// method changes newRes.AddOns and one amount field of rate.
        /// </summary>
        public static void getExtraProductAmounts(RateValues[] packages, ref SdlReservation newRes, ref rateInfo rate)
        {
            decimal packageRate;
            packageRate = 0M;
            // The package amount is taken off the after-tax amount when there is one, and
            // otherwise off the before-tax amount. The result is written back to the same field at
            // the end.
            decimal amountToChange = rate.AmountAfterTax > 0 ? rate.AmountAfterTax : rate.AmountBeforeTax;

            // When no package can apply, packageRate stays 0 and the amount goes back to its field
            // unchanged, except that a negative amount becomes 0.
            if (packages != null
                && packages.Length > 0
                && newRes.RateNameID > 0
                && amountToChange > 0
                )
            {
                foreach (RateValues package in packages)
                {
                    // Only rows for the night's month and year count, and the night's day picks
                    // the index, so the 15th reads index 14; every matching row adds its own
                    // price.
                    if (package.mMonth == rate.EffectiveDate.Month
                        && package.mYear == rate.EffectiveDate.Year
                        )
                    {
                        decimal dayRate = 0M;

                        // Unit-type packages add nothing to dayRate, so they create no add-on and
                        // do not reduce the room amount.
                        switch (package.mRateType)
                        {
                            case (int)SdlDB.RateTypeConsts.perPerson:
                                // Per-person packages use the adult per-person price only; child
                                // columns are not read.
                                dayRate = dayRate + package.mAdultpp[rate.EffectiveDate.Day - 1];
                                break;
                            case (int)SdlDB.RateTypeConsts.Sliding:
                                // For a sliding rate, the price column depends on the adult count:
                                // 1 uses Single, 2 Sharing, 3 ExtraAdult, and 9 or more use
                                // Adult9p. No adults adds nothing.
                                switch (newRes.Adults)
                                {
                                    case 0: break;
                                    case 1:
                                        dayRate = dayRate + package.mSingle[rate.EffectiveDate.Day - 1];
                                        break;
                                    case 2:
                                        dayRate = dayRate + package.mSharing[rate.EffectiveDate.Day - 1];
                                        break;
                                    case 3:
                                        dayRate = dayRate + package.mExtraAdult[rate.EffectiveDate.Day - 1];
                                        break;
                                    case 4:
                                        dayRate = dayRate + package.mAdult4[rate.EffectiveDate.Day - 1];
                                        break;
                                    case 5:
                                        dayRate = dayRate + package.mAdult5[rate.EffectiveDate.Day - 1];
                                        break;
                                    case 6:
                                        dayRate = dayRate + package.mAdult6[rate.EffectiveDate.Day - 1];
                                        break;
                                    case 7:
                                        dayRate = dayRate + package.mAdult7[rate.EffectiveDate.Day - 1];
                                        break;
                                    case 8:
                                        dayRate = dayRate + package.mAdult8[rate.EffectiveDate.Day - 1];
                                        break;
                                    default:
                                        dayRate = dayRate + package.mAdult9p[rate.EffectiveDate.Day - 1];
                                        break;
                                }
                                break;
                        }

                        DateTime effectiveDate = rate.EffectiveDate;

                        // A product that is not charged on arrival is dated at departure when the
                        // night is the arrival night. Other nights keep their own date.
                        if (package.mProductID > 0)
                        {
                            if (newRes.DateArrival.Date == rate.EffectiveDate.Date && !SdlProduct.GetChargeOnArrival(newRes.VenueID, package.mProductID))
                            {
                                effectiveDate = newRes.DateDeparture;
                            }
                        }

                        // dayRate is multiplied by the adult count for both rate types. With 2
                        // adults at 150 per night, 300 is taken off the room amount.
                        packageRate = packageRate + (dayRate * newRes.Adults);

                        // Only product rows become add-ons; a room-type package row lowers the
                        // room amount but adds no add-on, and a zero price creates neither.
                        if (dayRate > 0 && package.mProductID > 0)
                        {
                            if (newRes.AddOns == null)
                            {
                                newRes.AddOns = new List<SdlReservation.AddOn>();
                            }
                            SdlReservation.AddOn newAddOn = new SdlReservation.AddOn();

                            newAddOn.productID = package.mProductID;
                            // price_per_unit and totalprice both hold the per-person price for one
                            // night, while persons carries the adult count separately.
                            newAddOn.price_per_unit = dayRate;
                            newAddOn.totalprice = dayRate;
                            newAddOn.price_mode = 4; // per person per night
                            newAddOn.persons = newRes.Adults;
                            newAddOn.nights = 1;
                            // PackageID links the add-on to the reservation's rate name.
                            newAddOn.PackageID = newRes.RateNameID;
                            newAddOn.EffectiveDate = effectiveDate;

                            // Add addon to list
                            newRes.AddOns.Add(newAddOn);
                        }
                    }
                }
            }

            if (packageRate > 0)
            {
                amountToChange = amountToChange - packageRate;
            }

            // Don't allow room amount to be less than 0
            if (amountToChange < 0)
            {
                amountToChange = 0;
            }

            // The result goes back to the field it was taken from; when AmountAfterTax was 0 it
            // stays 0 and only AmountBeforeTax changes.
            if (rate.AmountAfterTax > 0)
                rate.AmountAfterTax = amountToChange;
            else
                rate.AmountBeforeTax = amountToChange;
        }

        /// <summary>
        /// Stores the update ID from a channel's JSON response on the venue's month rows of one
        /// room type, so getMyAllocatorUpdateIDs can report them later, and returns true when rows
        /// changed. A response that is not a JSON object makes JObject.Parse throw, which is logged
        /// and rethrown like a database error.
        /// </summary>
        public static bool SetMyAllocatorUpdateID(int pVenueID, string pResponse, int pProductTypeID, int pRateNameID)
        {
            bool result = false;

            // Without a venue, room type or response, nothing is updated and false is returned.
            if (pVenueID <= 0 || pProductTypeID <= 0 || string.IsNullOrEmpty(pResponse))
            {
                return result;
            }

            try
            {
                //{"Exceptions":[],"UpdateId":"22da1cf4-1f55-4d36-8f84-33b76aea75f4","Status":"Success"}
                var jsonResponse = JObject.Parse(pResponse);
                // The JObject indexer gives null for a missing property, which the next check
                // handles.
                JToken updateID = jsonResponse["UpdateId"];
                // A response without UpdateId, or with an empty one, leaves the rows unchanged and
                // returns false.
                if (updateID != null)
                {
                    // For a string value ToString returns the text itself, without JSON quotes.
                    string updateIDStr = updateID.ToString();
                    if (!string.IsNullOrEmpty(updateIDStr))
                    {
                        // The update ID is stored on every month row of that room type, and also
                        // limited by rate name when one is given. This lets
                        // getMyAllocatorUpdateIDs group rows by ID.
                        string strSQL = "UPDATE SdMonthRates SET MyAllocatorUpdateID = @UpdateID WHERE VenueID = " + pVenueID.ToString() + " AND ProductTypeID = " + pProductTypeID.ToString();
                        if (pRateNameID > 0)
                        {
                            strSQL += " AND RateNameID = " + pRateNameID.ToString();
                        }
                        using (SqlConnection saveConn = SdlDB.newConnection())
                        {
                            using (SqlCommand saveCmd = new SqlCommand(strSQL, saveConn))
                            {
                                // The update ID is bound as a parameter, while the venue, room
                                // type and rate name IDs are written into the text as numbers.
                                saveCmd.Parameters.Add("@UpdateID", SqlDbType.NVarChar).Value = updateIDStr;
                                saveConn.Open();
                                result = saveCmd.ExecuteNonQuery() > 0;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not update Rate", ex);
            }
            return result;
        }

        /// <summary>
        /// Lists the update IDs still waiting for confirmation, each with the hotel code of its
        /// room type. Returns null for a venue ID of zero or less, and otherwise a list that may be
        /// empty.
        /// </summary>
        public static List<SdlReservation.MyAllocatorQuery> getMyAllocatorUpdateIDs(int pVenueID)
        {
            if (pVenueID <= 0)
            {
                return null;
            }

            List<SdlReservation.MyAllocatorQuery> result = new List<SdlReservation.MyAllocatorQuery>();

            try
            {
                // One row is returned per update ID and room type. The hotel code is the channel's
                // code for that room type.
                string strSQL = "SELECT MyAllocatorUpdateID," +
                "(SELECT HotelCode FROM SXRoomCodes (NOLOCK) " +
                "WHERE SXRoomCodes.ChannelID=" + ((int)SdlDB.ChannelID.MyAllocator).ToString() + " " +
                "AND SXRoomCodes.VenueID = SdMonthRates.VenueID AND SXRoomCodes.ProductTypeID = SdMonthRates.ProductTypeID) " +
                "FROM SdMonthRates (NOLOCK) WHERE VenueID = " + pVenueID.ToString() + " AND MyAllocatorUpdateID IS NOT NULL " +
                "AND Updated_MyAllocator=@Updated " +
                "GROUP BY MyAllocatorUpdateID, VenueID, ProductTypeID";

                using (SqlConnection saveConn = SdlDB.newConnection())
                {
                    using (SqlCommand saveCmd = new SqlCommand(strSQL, saveConn))
                    {
                        // Updated_MyAllocator false picks rows not yet confirmed; setRateUpdated
                        // with a success list sets it true afterwards, and those IDs then drop out
                        // of this query.
                        saveCmd.Parameters.Add("@Updated", SqlDbType.Bit).Value = false;
                        saveConn.Open();
                        using (SqlDataReader dr = saveCmd.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                SdlReservation.MyAllocatorQuery myAllocQuery = new SdlReservation.MyAllocatorQuery();
                                myAllocQuery.UpdateID = SdlDB.SQLGetString(dr, 0);
                                myAllocQuery.HotelCode = SdlDB.SQLGetString(dr, 1);
                                // Entries without an update ID or a hotel code are dropped, so
                                // they are never queried.
                                if (!string.IsNullOrEmpty(myAllocQuery.UpdateID) && !string.IsNullOrEmpty(myAllocQuery.HotelCode))
                                {
                                    result.Add(myAllocQuery);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load MyAllocator UpdateID's", ex);
            }

            return result;
        }

        /// <summary>
        /// Applies the outcome of update-ID status checks for a venue. The two updates use separate
        /// connections with no shared transaction, so the success update stays in place even if the
        /// error update then fails.
        /// </summary>
        public static bool setRateUpdated(int pVenueID, List<string> pSuccessIDs,List<string> pErrorIDs)
        {
            bool result = false;

            string SQL = "";
            try
            {
                // IDs reported as successful are marked as sent. IDs reported as errors lose their
                // update ID, so the MyAllocator getRate filter selects those rows again.
                if (pSuccessIDs != null && pSuccessIDs.Count > 0)
                {

                    SQL = "UPDATE SdMonthRates SET ";
                    SQL += "Updated_MyAllocator=@Updated " +
                    "WHERE VenueID = " + pVenueID.ToString() + " AND MyAllocatorUpdateID IN ( ";
                    for (int i = 0; i < pSuccessIDs.Count; i++)
                    {
                        if (i > 0)
                        {
                            SQL += " , ";
                        }
                        // Each ID gets its own numbered parameter, so a list of two gives "IN (
                        // @SuccessID0 , @SuccessID1 )" and the values never enter the text.
                        SQL += "@SuccessID" + i.ToString();
                    }
                    SQL += " )";

                    using (SqlConnection saveConn = SdlDB.newConnection())
                    {
                        using (SqlCommand saveCmd = new SqlCommand(SQL, saveConn))
                        {
                            saveCmd.CommandTimeout = 0;
                            saveCmd.Parameters.Add("@Updated", SqlDbType.Bit).Value = true;
                            for (int i = 0; i < pSuccessIDs.Count; i++)
                            {
                                // A null entry is sent as DBNull; IN never matches NULL, so such
                                // an entry changes no row.
                                saveCmd.Parameters.Add("@SuccessID" + i.ToString(), SqlDbType.NVarChar).Value = (object)pSuccessIDs[i] ?? DBNull.Value;
                            }
                            saveConn.Open();
                            result = saveCmd.ExecuteNonQuery() > 0;
                        }
                    }
                }

                if (pErrorIDs != null && pErrorIDs.Count > 0)
                {
                    SQL = "UPDATE SdMonthRates SET ";
                    SQL += "MyAllocatorUpdateID = NULL " +
                    "WHERE VenueID = " + pVenueID.ToString() + " AND MyAllocatorUpdateID IN ( ";
                    for (int i = 0; i < pErrorIDs.Count; i++)
                    {
                        if (i > 0)
                        {
                            SQL += " , ";
                        }
                        SQL += "@ErrorID" + i.ToString();
                    }
                    SQL += " )";

                    using (SqlConnection saveConn = SdlDB.newConnection())
                    {
                        using (SqlCommand saveCmd = new SqlCommand(SQL, saveConn))
                        {
                            saveCmd.CommandTimeout = 0;
                            for (int i = 0; i < pErrorIDs.Count; i++)
                            {
                                saveCmd.Parameters.Add("@ErrorID" + i.ToString(), SqlDbType.NVarChar).Value = (object)pErrorIDs[i] ?? DBNull.Value;
                            }
                            saveConn.Open();
                            // When both lists are given, the result reflects only the error
                            // update.
                            result = saveCmd.ExecuteNonQuery() > 0;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not update availability", ex);
            }
            return result;
        }

        /// <summary>
        /// Marks as sent the rows just uploaded to one channel, given as loaded rows. Returns false
        /// for a channel without an Updated_ column, when every rate is excluded or pRates is
        /// empty, or when no row changed.
        /// </summary>
        public static bool setRateUpdated(RateValues[] pRates, int pVenueID, SdlReservation.SyncType pSyncType, List<RateCodeInfo> pExclFromUpdate)
        {
            bool result = false;
            StringBuilder SQL = new StringBuilder();

            SqlConnection saveConn = SdlDB.newConnection();

            try
            {
                SQL.Append("UPDATE SdMonthRates SET ");
                // This switch covers more channels than the MonthRateID overload, adding the
                // MyAllocator, AirBNB, HostelWorld, Su and WebHotelier flag columns.
                switch (pSyncType)
                {
                    case SdlReservation.SyncType.In1: SQL.Append("Updated_In1 = @Updated"); break;
                    case SdlReservation.SyncType.eRes: SQL.Append("Updated_eRes = @Updated"); break;
                    case SdlReservation.SyncType.Staah: SQL.Append("Updated_Staah = @Updated"); break;
                    case SdlReservation.SyncType.JalvaNix: SQL.Append("Updated_JalvaNix = @Updated"); break;
                    case SdlReservation.SyncType.BookingCom: SQL.Append("Updated_BookingCom = @Updated"); break;
                    case SdlReservation.SyncType.NBridge: SQL.Append("Updated_NBridge = @Updated"); break;
                    case SdlReservation.SyncType.Expedia: SQL.Append("Updated_Expedia = @Updated"); break;
                    case SdlReservation.SyncType.TripAdvisor: SQL.Append("Updated_TripAdvisor = @Updated"); break;
                    case SdlReservation.SyncType.Agoda: SQL.Append("Updated_Agoda = @Updated"); break;
                    case SdlReservation.SyncType.Sabre: SQL.Append("Updated_Sabre = @Updated"); break;
                    case SdlReservation.SyncType.MyAllocator: SQL.Append("Updated_MyAllocator = @Updated"); break;
                    case SdlReservation.SyncType.AirBNB: SQL.Append("Updated_AirBNB = @Updated"); break;
                    case SdlReservation.SyncType.HostelWorld: SQL.Append("Updated_HostelWorld = @Updated"); break;
                    case SdlReservation.SyncType.Su: SQL.Append("Updated_Su = @Updated"); break;
                    case SdlReservation.SyncType.Tourvest: SQL.Append("Updated_Tourvest = @Updated"); break;
                    case SdlReservation.SyncType.WebHotelier: SQL.Append("Updated_WebHotelier = @Updated"); break;
                    // Channels without an update column return false before any SQL is sent.
                    default: return result;
                }
                SQL.Append(" WHERE (");
                bool hasMonthRateIDs = false;
                for (int i = 0; i < pRates.Length; i++)
                {
                    // ListIsNullOrEmpty is checked first, so with no exclusion list every rate is
                    // included; otherwise a rate is left out when its room type and rate name pair
                    // appears in the list.
                    if (SdlDB.ListIsNullOrEmpty(pExclFromUpdate) || !pExclFromUpdate.Exists(E => E.ProductTypeID == pRates[i].mProductTypeID && E.RateNameID == pRates[i].mRateNameID))
                    {
                        if (hasMonthRateIDs)
                        {
                            SQL.Append(" OR");
                        }
                        hasMonthRateIDs = true;
                        // Each rate adds an OR group that flags rows up to its own MonthRateID for
                        // that rate name and room type. Rates listed in pExclFromUpdate keep their
                        // flag unset, so they are picked up again.
                        SQL.Append(" (MonthRateID <= " + pRates[i].mMonthRateID.ToString()
                            + " AND VenueID = " + pVenueID.ToString()
                            + " AND RatenameID = " + pRates[i].mRateNameID.ToString()
                            + " AND ProductTypeID = " + pRates[i].mProductTypeID.ToString() + ")");
                    }
                }
                // If every rate is excluded, no UPDATE runs and the method returns false.
                if (!hasMonthRateIDs)
                {
                    return false;
                }
                SQL.Append(")");

                // The connection opens only after the text is complete, so the early returns above
                // never open it.
                saveConn.Open();
                SqlCommand saveCmd = new SqlCommand(SQL.ToString(), saveConn);
                saveCmd.CommandTimeout = 0;
                saveCmd.Parameters.Add("@Updated", SqlDbType.Bit).Value = true;
                result = saveCmd.ExecuteNonQuery() > 0;
                saveConn.Close();
            }
            catch (Exception ex)
            {
                saveConn.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not update Rate", ex);
            }
            return result;
        }

        /// <summary>
        /// Sets Updated_GoogleHotels to true on the venue's active rows whose MonthRateIDs appear
        /// in pRates, so GetGoogleOwnWebsiteRates with pAlreadyUploaded false stops returning them.
        /// </summary>
        public static bool SetGoogleHotelRateUpdated(RateValues[] pRates, int pChannelID, int pVenueID)
        {
            bool result = false;
            StringBuilder SQL = new StringBuilder();

            try
            {
                // Only active rows whose IDs are in pRates are flagged. An empty pRates produces
                // "IN ()", which SQL Server rejects.
                SQL.Append("UPDATE SdMonthRates SET Updated_GoogleHotels=@Updated");
                SQL.Append(string.Format(" WHERE VenueID={0}", pVenueID));
                SQL.Append(" AND IsActive=" + SdlDB.SQLBoolean(true));
                SQL.Append(" AND MonthRateID IN (");
                for (int i = 0; i < pRates.Length; i++)
                {
                    if (i > 0)
                    {
                        SQL.Append(",");
                    }
                    // IDs come from loaded or saved rows; a -1 from a row that was never stored
                    // matches no row.
                    SQL.Append(string.Format("{0}", pRates[i].mMonthRateID));
                }
                SQL.Append(")");

                using (SqlConnection saveConn = SdlDB.newConnection())
                {
                    saveConn.Open();
                    using (SqlCommand saveCmd = new SqlCommand(SQL.ToString(), saveConn))
                    {
                        saveCmd.CommandTimeout = 0;
                        saveCmd.Parameters.Add("@Updated", SqlDbType.Bit).Value = true;
                        result = saveCmd.ExecuteNonQuery() > 0;
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not set Google Hotel Rate Updated",ex);
            }
            return result;
        }

        /// <summary>
        /// Sets Removed_GoogleHotels on the listed active rows of the venue, after which neither
        /// GetGoogleOwnWebsiteRatesRemoved nor the uploaded branch of GetGoogleOwnWebsiteRates
        /// returns them.
        /// </summary>
        public static bool SetGoogleHotelRateDeleted(RateValues[] pRates, int pChannelID, int pVenueID)
        {
            bool result = false;
            StringBuilder SQL = new StringBuilder();

            try
            {
                SQL.Append("UPDATE SdMonthRates SET Removed_GoogleHotels=@Deleted");
                SQL.Append(string.Format(" WHERE VenueID={0}", pVenueID));
                SQL.Append(" AND IsActive=" + SdlDB.SQLBoolean(true));
                SQL.Append(" AND MonthRateID IN (");
                for (int i = 0; i < pRates.Length; i++)
                {
                    if (i > 0)
                    {
                        SQL.Append(",");
                    }
                    SQL.Append(string.Format("{0}", pRates[i].mMonthRateID));
                }
                SQL.Append(")");

                using (SqlConnection saveConn = SdlDB.newConnection())
                {
                    saveConn.Open();
                    using (SqlCommand saveCmd = new SqlCommand(SQL.ToString(), saveConn))
                    {
                        saveCmd.CommandTimeout = 0;
                        saveCmd.Parameters.Add("@Deleted", SqlDbType.Bit).Value = true;
                        result = saveCmd.ExecuteNonQuery() > 0;
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not set Google Hotel Rate Deleted", ex);
            }
            return result;
        }

        /// <summary>
        /// This marks a whole month of one rate name as sent to Lordalia, for every room type and
        /// product.
        /// </summary>
        public static bool setRateUpdated(int pRateNameID, int pMonth, int pYear, int pVenueID)
        {
            bool result = false;
            StringBuilder SQL = new StringBuilder();

            try
            {
                SQL.Append("UPDATE SdMonthRates SET ");
                SQL.Append("Updated_Lordalia = @Updated ");
                // Rows are chosen by month and year rather than by a MonthRateID bound, so every
                // stored row of that month is flagged whatever its ID; getCRSRates then no longer
                // returns them.
                SQL.Append("WHERE " +
                "RateNameID = " + pRateNameID.ToString() + " AND " +
                "MonthVal = " + pMonth.ToString() + " AND " +
                "YearVal = " + pYear.ToString() + " AND " +
                "VenueID = " + pVenueID.ToString());

                using (SqlConnection saveConn = SdlDB.newConnection())
                {
                    saveConn.Open();
                    using (SqlCommand saveCmd = new SqlCommand(SQL.ToString(), saveConn))
                    {
                        saveCmd.CommandTimeout = 0;
                        saveCmd.Parameters.Add("@Updated", SqlDbType.Bit).Value = true;
                        result = saveCmd.ExecuteNonQuery() > 0;
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not update Rate", ex);
            }
            return result;
        }


        /// <summary>
        /// For accommodation, product rows are kept and room type rows are kept only when listed in
        /// pIDs. For other items, listed product rows and all room type rows are kept. Rows with
        /// neither ID are dropped in both cases.
        /// </summary>
        public void Update(List<int> pIDs, bool pIsAccom)
        {
            if (mRateVals != null)
            {
                // Kept rows stay in their original order, and each is copied as a whole struct
                // that still shares its day arrays.
                List<RateValues> results = new List<RateValues>();
                for (int r = 0; r < mRateVals.Length; r++)
                {
                    if (pIsAccom)
                    {
                        if (mRateVals[r].mProductID > 0)
                        {
                            results.Add(mRateVals[r]);
                        }
                        else if (mRateVals[r].mProductTypeID > 0)
                        {
                            // pIDs is read for room-type rows here and for product rows in the
                            // other branch, so it must not be null when such a row exists; foreach
                            // over null throws NullReferenceException.
                            foreach (int prodTyp in pIDs)
                            {
                                if (mRateVals[r].mProductTypeID == prodTyp)
                                {
                                    results.Add(mRateVals[r]);
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        if (mRateVals[r].mProductID > 0)
                        {
                            foreach (int prod in pIDs)
                            {
                                if (mRateVals[r].mProductID == prod)
                                {
                                    results.Add(mRateVals[r]);
                                    break;
                                }
                            }
                        }
                        else if (mRateVals[r].mProductTypeID > 0)
                        {
                            results.Add(mRateVals[r]);
                        }
                    }
                }
                // When nothing is kept mRateVals becomes an empty array rather than null; a later
                // save then deletes and inserts nothing and still returns true.
                mRateVals = results.ToArray();
            }
        }

        /// <summary>
        /// Fills mRateVals for one venue, month and year and returns true when at least one row was
        /// read. mRateVals is cleared first, so an empty result or a failure leaves it null;
        /// inactive rows are included, since no IsActive test is added.
        /// </summary>
        public bool load(int pRateNameID, int pVenueID, int pChannelID, int pMonth, int pYear, bool pFromBookNow, bool VenueOnlyRates)
        {
            mRateVals = null;

            // A rate name of zero or less returns false before any query, even when VenueOnlyRates
            // would not filter on it.
            if (pRateNameID <= 0)
            {
                return false;
            }

            try
            {
                string strSQL;

                // The month and year tests select exactly one calendar month of the venue.
                strSQL = " WHERE VenueID=" + pVenueID +
                " AND MonthVal=" + pMonth +
                " AND YearVal=" + pYear;
                // With VenueOnlyRates, the rate name is not filtered, so every rate of the venue
                // for that month is loaded.
                if (!VenueOnlyRates)
                {
                    strSQL += " AND RateNameID=" + pRateNameID;
                    // Book-now loads keep the rate only if it is linked to the channel, to a venue
                    // special, or to an agent on that channel.
                    if (pFromBookNow)
                    {
                        strSQL += " AND (RateNameID IN (SELECT SxChannelRates.RateNameID FROM SxChannelRates (NOLOCK) WHERE SxChannelRates.VenueID=" + pVenueID + " AND SxChannelRates.ChannelID=" + pChannelID + ")";
                        // The specials test compares month and year separately: a start month on
                        // or after pMonth in a year on or after pYear, or an end month on or
                        // before pMonth in a year on or before pYear. Specials without a rate name
                        // are ignored.
                        strSQL += " OR RateNameID IN (SELECT RateNameID FROM SdChannelVenueSpecials WHERE SdChannelVenueSpecials.VenueID=" + pVenueID + " AND SdChannelVenueSpecials.RateNameID IS NOT NULL AND (((MONTH(SdChannelVenueSpecials.StartDate)>=" + pMonth + " AND YEAR(SdChannelVenueSpecials.StartDate)>=" + pYear + ")) OR ((MONTH(SdChannelVenueSpecials.EndDate)<=" + pMonth + " AND YEAR(SdChannelVenueSpecials.EndDate)<=" + pYear + "))))";
                        strSQL += " OR RateNameID IN (SELECT RateNameID FROM SdAgents WHERE VenueID=" + pVenueID + " AND ChannelID=" + pChannelID + ")";
                        strSQL += ")";
                    }
                }

                // The static load appends ORDER BY and parses every row; its exceptions are caught
                // here, logged again with the venue and wrapped once more.
                mRateVals = load(strSQL);
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load the Rate", ex);
            }

            return (mRateVals != null);
        }

        /// <summary>
        /// Loads the month rates matching the given where clause
        /// </summary>
        /// <param name="pWhere"></param>
        /// <returns></returns>
        private static RateValues[] load(string pWhere, List<SqlParameter> pParms = null)
        {
            // count is later reused as the day index of every parsing loop, and both count and
            // dayCount are overwritten for each row read.
            int count = 0;
            int monthRateID = 0;
            int productID = 0;
            int productTypeID = 0;
            int venueID = 0;
            int rateType = (int)SdlDB.RateTypeConsts.Sliding;
            int rateNameID = 0;
            int dayCount = 0;
            string[] originalDays;
            char[] separator = new char[] { ',' };
            string single = "";
            string sharing = "";
            string extraAdult = "";
            string adult4 = "";
            string adult5 = "";
            string adult6 = "";
            string adult7 = "";
            string adult8 = "";
            string adult9p = "";
            string child1 = "";
            string child2 = "";
            string child3 = "";
            string unit = "";
            string adultpp = "";
            string child1pp = "";
            string child2pp = "";
            string child3pp = "";
            string quantity = "";

            string strSQL;
            // result stays null when the query returns no rows, which callers read as nothing
            // loaded.
            RateValues[] result = null;
            try
            {
                strSQL = "SELECT " +
                "MonthRateID," +
                "ProductID," +
                "ProductTypeID," +
                "VenueID," +
                "MonthVal," +
                "YearVal," +
                "RateType," +
                "IsActive," +
                "IsPackage," +
                "Single," +
                "Sharing," +
                "ExtraAdult," +
                "Adult4," +
                "Adult5," +
                "Adult6," +
                "Adult7," +
                "Adult8," +
                "Adult9p," +
                "Child1," +
                "Child2," +
                "Child3," +
                "Unit," +
                "Adultpp," +
                "Child1pp," +
                "Child2pp," +
                "Child3pp," +
                "Quantity," +
                "ChannelID," +
                "RateNameID " +
                "FROM SdMonthRates WITH (NOLOCK) ";
                // pWhere must start with WHERE or be empty; it sits between FROM and the ORDER BY
                // added below.
                strSQL += pWhere;

                using (SqlConnection saveConn = SdlDB.newConnection())
                {
                    saveConn.Open();
                    // The order groups rows by room type, rate name and product, then by calendar
                    // month. bundleRatesPerRateCode relies on this order to merge consecutive
                    // months.
                    strSQL += " ORDER BY ProductTypeID,RateNameID,ProductID,YearVal,MonthVal";
                    using (SqlCommand saveCmd = new SqlCommand(strSQL, saveConn))
                    {
                        // A SqlParameter can belong to one command only, so each call needs new
                        // parameter objects; the callers in this class build a fresh list every
                        // time.
                        if (pParms != null)
                        {
                            foreach (SqlParameter param in pParms)
                            {
                                saveCmd.Parameters.Add(param);
                            }
                        }
                        using (SqlDataReader dr = saveCmd.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                // Column 4 is the month and column 5 is the year, despite the
                                // variable names. They are passed to add in that order as month
                                // and year.
                                dayCount = dr.GetByte(4);
                                count = dr.GetInt16(5);
                                monthRateID = SdlDB.SQLGetId(dr, 0);
                                productID = SdlDB.SQLGetId(dr, 1);
                                productTypeID = SdlDB.SQLGetId(dr, 2);
                                venueID = SdlDB.SQLGetId(dr, 3);
                                // RateType and MonthVal are read with GetByte and YearVal with
                                // GetInt16, so the columns must be tinyint and smallint; these
                                // getters throw on NULL.
                                rateType = dr.GetByte(6);
                                rateNameID = SdlDB.SQLGetId(dr, 28);
                                // add skips a row that matches an existing product or product
                                // type, month, year, venue and rate name. Otherwise it appends a
                                // zeroed row, and the assignments below fill that last element.
                                add(ref result, productID, productTypeID, venueID, rateNameID, rateType, dayCount, count);
                                result[result.Length - 1].mMonthRateID = monthRateID;
                                result[result.Length - 1].mProductID = productID;
                                result[result.Length - 1].mProductTypeID = productTypeID;
                                result[result.Length - 1].mVenueID = venueID;
                                result[result.Length - 1].mMonth = dr.GetByte(4);
                                result[result.Length - 1].mYear = dr.GetInt16(5);
                                result[result.Length - 1].mRateType = rateType;
                                result[result.Length - 1].mRateNameID = rateNameID;
                                // GetBoolean throws on a NULL IsActive or IsPackage, which ends
                                // the load with the wrapped exception.
                                result[result.Length - 1].mIsActive = dr.GetBoolean(7);
                                result[result.Length - 1].mIsPackage = dr.GetBoolean(8);

                                // Each price column holds a text list of day values separated by
                                // commas, read whole here and split below.
                                single = SdlDB.SQLGetString(dr, 9);
                                sharing = SdlDB.SQLGetString(dr, 10);
                                extraAdult = SdlDB.SQLGetString(dr, 11);
                                adult4 = SdlDB.SQLGetString(dr, 12);
                                adult5 = SdlDB.SQLGetString(dr, 13);
                                adult6 = SdlDB.SQLGetString(dr, 14);
                                adult7 = SdlDB.SQLGetString(dr, 15);
                                adult8 = SdlDB.SQLGetString(dr, 16);
                                adult9p = SdlDB.SQLGetString(dr, 17);
                                child1 = SdlDB.SQLGetString(dr, 18);
                                child2 = SdlDB.SQLGetString(dr, 19);
                                child3 = SdlDB.SQLGetString(dr, 20);
                                unit = SdlDB.SQLGetString(dr, 21);
                                adultpp = SdlDB.SQLGetString(dr, 22);
                                child1pp = SdlDB.SQLGetString(dr, 23);
                                child2pp = SdlDB.SQLGetString(dr, 24);
                                child3pp = SdlDB.SQLGetString(dr, 25);
                                quantity = SdlDB.SQLGetString(dr, 26);
                                result[result.Length - 1].mChannelID = SdlDB.SQLGetId(dr, 27);

                                // Each stored column is a comma-separated list that must hold at
                                // least 31 values. A shorter list throws IndexOutOfRangeException,
                                // which surfaces as "Could not load the Rate". A null single,
                                // sharing, extra adult, child, unit or per-person column also
                                // throws here.
                                originalDays = single.Split(separator);
                                for (count = 0; count < 31; count++)
                                {
                                    // Convert.ToDecimal parses with the current culture, the same
                                    // culture decimal.ToString uses when save writes the lists, so
                                    // writer and reader must run under matching cultures.
                                    result[result.Length - 1].mSingle[count] = Convert.ToDecimal(originalDays[count]);
                                }
                                originalDays = sharing.Split(separator);
                                for (count = 0; count < 31; count++)
                                {
                                    result[result.Length - 1].mSharing[count] = Convert.ToDecimal(originalDays[count]);
                                }
                                originalDays = extraAdult.Split(separator);
                                for (count = 0; count < 31; count++)
                                {
                                    result[result.Length - 1].mExtraAdult[count] = Convert.ToDecimal(originalDays[count]);
                                }
                                // The Adult4 to Adult9p columns may be empty. In that case their
                                // arrays stay at the zeros that add set.
                                if (!string.IsNullOrEmpty(adult4))
                                {
                                    originalDays = adult4.Split(separator);
                                    for (count = 0; count < 31; count++)
                                    {
                                        result[result.Length - 1].mAdult4[count] = Convert.ToDecimal(originalDays[count]);
                                    }
                                }
                                if (!string.IsNullOrEmpty(adult5))
                                {
                                    originalDays = adult5.Split(separator);
                                    for (count = 0; count < 31; count++)
                                    {
                                        result[result.Length - 1].mAdult5[count] = Convert.ToDecimal(originalDays[count]);
                                    }
                                }
                                if (!string.IsNullOrEmpty(adult6))
                                {
                                    originalDays = adult6.Split(separator);
                                    for (count = 0; count < 31; count++)
                                    {
                                        result[result.Length - 1].mAdult6[count] = Convert.ToDecimal(originalDays[count]);
                                    }
                                }
                                if (!string.IsNullOrEmpty(adult7))
                                {
                                    originalDays = adult7.Split(separator);
                                    for (count = 0; count < 31; count++)
                                    {
                                        result[result.Length - 1].mAdult7[count] = Convert.ToDecimal(originalDays[count]);
                                    }
                                }
                                if (!string.IsNullOrEmpty(adult8))
                                {
                                    originalDays = adult8.Split(separator);
                                    for (count = 0; count < 31; count++)
                                    {
                                        result[result.Length - 1].mAdult8[count] = Convert.ToDecimal(originalDays[count]);
                                    }
                                }
                                if (!string.IsNullOrEmpty(adult9p))
                                {
                                    originalDays = adult9p.Split(separator);
                                    for (count = 0; count < 31; count++)
                                    {
                                        result[result.Length - 1].mAdult9p[count] = Convert.ToDecimal(originalDays[count]);
                                    }
                                }
                                originalDays = child1.Split(separator);
                                for (count = 0; count < 31; count++)
                                {
                                    result[result.Length - 1].mChild1[count] = Convert.ToDecimal(originalDays[count]);
                                }
                                originalDays = child2.Split(separator);
                                for (count = 0; count < 31; count++)
                                {
                                    result[result.Length - 1].mChild2[count] = Convert.ToDecimal(originalDays[count]);
                                }
                                originalDays = child3.Split(separator);
                                for (count = 0; count < 31; count++)
                                {
                                    result[result.Length - 1].mChild3[count] = Convert.ToDecimal(originalDays[count]);
                                }
                                originalDays = unit.Split(separator);
                                for (count = 0; count < 31; count++)
                                {
                                    result[result.Length - 1].mUnit[count] = Convert.ToDecimal(originalDays[count]);
                                }
                                originalDays = adultpp.Split(separator);
                                for (count = 0; count < 31; count++)
                                {
                                    result[result.Length - 1].mAdultpp[count] = Convert.ToDecimal(originalDays[count]);
                                }
                                originalDays = child1pp.Split(separator);
                                for (count = 0; count < 31; count++)
                                {
                                    result[result.Length - 1].mChild1pp[count] = Convert.ToDecimal(originalDays[count]);
                                }
                                originalDays = child2pp.Split(separator);
                                for (count = 0; count < 31; count++)
                                {
                                    result[result.Length - 1].mChild2pp[count] = Convert.ToDecimal(originalDays[count]);
                                }
                                originalDays = child3pp.Split(separator);
                                for (count = 0; count < 31; count++)
                                {
                                    result[result.Length - 1].mChild3pp[count] = Convert.ToDecimal(originalDays[count]);
                                }
                                originalDays = quantity.Split(separator);
                                for (count = 0; count < 31; count++)
                                {
                                    // Quantity is parsed with Convert.ToInt32, so a value with a
                                    // decimal point throws FormatException.
                                    result[result.Length - 1].mQuantity[count] = Convert.ToInt32(originalDays[count]);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The venue is logged as -1 because only the where text is known here.
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("Could not load the Rate", ex);
            }

            return result;
        }

        /// <summary>
        /// Reads month rows into API structs, parsing only the columns of each row's rate type, and
        /// returns null when no row matches. Failures are logged and rethrown wrapped after the
        /// connection is closed.
        /// </summary>
        private static APIRateValues[] APILoadRates(string pWhereSTR)
        {
            int count = 0;
            int monthRateID = 0;
            int productTypeID = 0;
            string[] originalDays;
            // Only a starting value; every row sets rateType from its stored number.
            string rateType = SdlDB.RateTypeConsts.Sliding.ToString();
            int dayCount = 0;
            int year = 0;
            char[] separator = new char[] { ',' };
            string single = "";
            string sharing = "";
            string extraAdult = "";
            string adult4 = "";
            string adult5 = "";
            string adult6 = "";
            string adult7 = "";
            string adult8 = "";
            string adult9p = "";
            string child1 = "";
            string child2 = "";
            string child3 = "";
            string unit = "";
            string adultpp = "";
            string child1pp = "";
            string child2pp = "";
            string child3pp = "";

            string strSQL;

            SqlConnection saveConn = SdlDB.newConnection();
            SqlDataReader dr;
            APIRateValues[] result = null;
            try
            {
                strSQL = "SELECT " +
                "MonthRateID," +
                "ProductTypeID," +
                "MonthVal," +
                "YearVal," +
                "RateType," +
                "Single," +
                "Sharing," +
                "ExtraAdult," +
                "Adult4," +
                "Adult5," +
                "Adult6," +
                "Adult7," +
                "Adult8," +
                "Adult9p," +
                "Child1," +
                "Child2," +
                "Child3," +
                "Unit," +
                "Adultpp," +
                "Child1pp," +
                "Child2pp," +
                "Child3pp," +
                "RateNameID " +
                "FROM SdMonthRates (NOLOCK) ";
                strSQL += pWhereSTR;

                saveConn.Open();
                // ORDER BY can name ProductID even though the SELECT list omits it, which SQL
                // Server allows for a query without DISTINCT.
                strSQL += " ORDER BY ProductTypeID,RateNameID,ProductID,YearVal,MonthVal";
                SqlCommand cmd = new SqlCommand(strSQL, saveConn);
                dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    dayCount = dr.GetByte(2);
                    year = dr.GetInt16(3);
                    monthRateID = SdlDB.SQLGetId(dr, 0);
                    productTypeID = SdlDB.SQLGetId(dr, 1);
                    // The stored number becomes the enum member's name, such as Sliding, so
                    // SaveAPIRate's lowercase switch can read it back. A number with no member
                    // becomes its digits, which SaveAPIRate treats as Sliding.
                    rateType = ((SdlDB.RateTypeConsts)(dr.GetByte(4))).ToString();

                    // add appends a zeroed row unless one with the same room type, month and year
                    // already exists.
                    add(ref result, productTypeID, rateType, dayCount, year);
                    result[result.Length - 1].MonthRateID = monthRateID;
                    result[result.Length - 1].RoomTypeID = productTypeID;
                    result[result.Length - 1].Month = dayCount;
                    result[result.Length - 1].Year = year;
                    result[result.Length - 1].RateType = rateType;

                    single = SdlDB.SQLGetString(dr, 5);
                    sharing = SdlDB.SQLGetString(dr, 6);
                    extraAdult = SdlDB.SQLGetString(dr, 7);
                    adult4 = SdlDB.SQLGetString(dr, 8);
                    adult5 = SdlDB.SQLGetString(dr, 9);
                    adult6 = SdlDB.SQLGetString(dr, 10);
                    adult7 = SdlDB.SQLGetString(dr, 11);
                    adult8 = SdlDB.SQLGetString(dr, 12);
                    adult9p = SdlDB.SQLGetString(dr, 13);
                    child1 = SdlDB.SQLGetString(dr, 14);
                    child2 = SdlDB.SQLGetString(dr, 15);
                    child3 = SdlDB.SQLGetString(dr, 16);
                    unit = SdlDB.SQLGetString(dr, 17);
                    adultpp = SdlDB.SQLGetString(dr, 18);
                    child1pp = SdlDB.SQLGetString(dr, 19);
                    child2pp = SdlDB.SQLGetString(dr, 20);
                    child3pp = SdlDB.SQLGetString(dr, 21);
                    result[result.Length - 1].RateNameID = SdlDB.SQLGetId(dr, 22);

                    int rType = dr.GetByte(4);

                    // Only the columns of the row's own type are parsed; the rest keep the zeros
                    // set by add, and a type with no case leaves every column at zero.
                    switch (rType)
                    {
                        // Sliding rows fill the occupancy columns and the three child columns; the
                        // per-person and unit columns stay at zero.
                        case (int)SdlDB.RateTypeConsts.Sliding:
                            originalDays = single.Split(separator);
                            for (count = 0; count < 31; count++)
                            {
                                result[result.Length - 1].Single[count] = Convert.ToDecimal(originalDays[count]);
                            }
                            originalDays = sharing.Split(separator);
                            for (count = 0; count < 31; count++)
                            {
                                result[result.Length - 1].Sharing[count] = Convert.ToDecimal(originalDays[count]);
                            }
                            originalDays = extraAdult.Split(separator);
                            for (count = 0; count < 31; count++)
                            {
                                result[result.Length - 1].Adult3[count] = Convert.ToDecimal(originalDays[count]);
                            }
                            if (!string.IsNullOrEmpty(adult4))
                            {
                                originalDays = adult4.Split(separator);
                                for (count = 0; count < 31; count++)
                                {
                                    result[result.Length - 1].Adult4[count] = Convert.ToDecimal(originalDays[count]);
                                }
                            }
                            if (!string.IsNullOrEmpty(adult5))
                            {
                                originalDays = adult5.Split(separator);
                                for (count = 0; count < 31; count++)
                                {
                                    result[result.Length - 1].Adult5[count] = Convert.ToDecimal(originalDays[count]);
                                }
                            }
                            if (!string.IsNullOrEmpty(adult6))
                            {
                                originalDays = adult6.Split(separator);
                                for (count = 0; count < 31; count++)
                                {
                                    result[result.Length - 1].Adult6[count] = Convert.ToDecimal(originalDays[count]);
                                }
                            }
                            if (!string.IsNullOrEmpty(adult7))
                            {
                                originalDays = adult7.Split(separator);
                                for (count = 0; count < 31; count++)
                                {
                                    result[result.Length - 1].Adult7[count] = Convert.ToDecimal(originalDays[count]);
                                }
                            }
                            if (!string.IsNullOrEmpty(adult8))
                            {
                                originalDays = adult8.Split(separator);
                                for (count = 0; count < 31; count++)
                                {
                                    result[result.Length - 1].Adult8[count] = Convert.ToDecimal(originalDays[count]);
                                }
                            }
                            if (!string.IsNullOrEmpty(adult9p))
                            {
                                originalDays = adult9p.Split(separator);
                                for (count = 0; count < 31; count++)
                                {
                                    result[result.Length - 1].Adult9p[count] = Convert.ToDecimal(originalDays[count]);
                                }
                            }
                            // children are sent regardless
                            originalDays = child1.Split(separator);
                            for (count = 0; count < 31; count++)
                            {
                                result[result.Length - 1].Child1[count] = Convert.ToDecimal(originalDays[count]);
                            }
                            originalDays = child2.Split(separator);
                            for (count = 0; count < 31; count++)
                            {
                                result[result.Length - 1].Child2[count] = Convert.ToDecimal(originalDays[count]);
                            }
                            originalDays = child3.Split(separator);
                            for (count = 0; count < 31; count++)
                            {
                                result[result.Length - 1].Child3[count] = Convert.ToDecimal(originalDays[count]);
                            }
                            break;
                        // Unit rows fill only the unit price.
                        case (int)SdlDB.RateTypeConsts.perUnit:
                            originalDays = unit.Split(separator);
                            for (count = 0; count < 31; count++)
                            {
                                result[result.Length - 1].Unit[count] = Convert.ToDecimal(originalDays[count]);
                            }
                            break;
                        // Per-person rows fill the adult and three child per-person prices.
                        case (int)SdlDB.RateTypeConsts.perPerson:
                            originalDays = adultpp.Split(separator);
                            for (count = 0; count < 31; count++)
                            {
                                result[result.Length - 1].Adultpp[count] = Convert.ToDecimal(originalDays[count]);
                            }
                            originalDays = child1pp.Split(separator);
                            for (count = 0; count < 31; count++)
                            {
                                result[result.Length - 1].Child1pp[count] = Convert.ToDecimal(originalDays[count]);
                            }
                            originalDays = child2pp.Split(separator);
                            for (count = 0; count < 31; count++)
                            {
                                result[result.Length - 1].Child2pp[count] = Convert.ToDecimal(originalDays[count]);
                            }
                            originalDays = child3pp.Split(separator);
                            for (count = 0; count < 31; count++)
                            {
                                result[result.Length - 1].Child3pp[count] = Convert.ToDecimal(originalDays[count]);
                            }
                            break;
                    }
                }
                // The reader is closed before the connection; on an exception only the connection
                // is closed, in the catch.
                dr.Close();
                saveConn.Close();
            }
            catch (Exception ex)
            {
                saveConn.Close();
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("Could not load the Rate", ex);
            }
            return result;
        }

        /// <summary>
        /// Replaces one month of a rate name at a venue: in one transaction it deletes the stored
        /// rows and inserts each element that has a product or room type, writing each new
        /// MonthRateID back. Returns false when mRateVals is null and true after commit.
        /// pUpdatedLordalia sets Updated_Lordalia on the new rows, the other named channel flags
        /// start false, and flag columns not named in the INSERT take the table's defaults.
        /// </summary>
        public bool save(bool pUpdatedLordalia = true, List<int> pProductTypeIDs = null)
        {

            int count = 0;
            if (mRateVals == null)
            {
                return false;
            }

            try
            {
                string strSQL;
                // Delete from all Days for this month
                using (SqlConnection saveConn = SdlDB.newConnection())
                {
                    saveConn.Open();
                    // The delete and every insert share this transaction, so a failure in any of
                    // them rolls back all of them and the old rows for the month stay.
                    using (SqlTransaction tran = saveConn.BeginTransaction())
                    {
                        try
                        {
                            // One DELETE clears the month, year, rate name and venue taken from
                            // the first element only. Every element is expected to share those
                            // values, or rows for other months are left in place.
                            if (mRateVals.Length > 0)
                            {
                                // This return happens inside the transaction's using block. The
                                // transaction is disposed without Commit, which rolls it back, so
                                // nothing is written.
                                if (mRateVals[0].mVenueID <= 0 && mRateVals[0].mChannelID <= 0)
                                {
                                    return false;
                                }
                                strSQL = "DELETE FROM SdMonthRates WHERE " +
                                "MonthVal=" + mRateVals[0].mMonth + " AND " +
                                "YearVal=" + mRateVals[0].mYear + " AND " +
                                "RateNameID=" + mRateVals[0].mRateNameID + " AND " +
                                "VenueID=" + mRateVals[0].mVenueID;
                                // A product type list limits the delete to those room types, so
                                // other room types and product-only rows for the month survive.
                                if (!SdlDB.ListIsNullOrEmpty(pProductTypeIDs))
                                {
                                    strSQL += " AND ProductTypeID IS NOT NULL AND ProductTypeID IN ( ";
                                    for (int i = 0; i < pProductTypeIDs.Count; i++)
                                    {
                                        if (i > 0)
                                        {
                                            strSQL += " , ";
                                        }
                                        strSQL += pProductTypeIDs[i].ToString();
                                    }
                                    strSQL += " )";
                                }
                                using (SqlCommand saveCmd = new SqlCommand(strSQL, saveConn))
                                {
                                    saveCmd.Transaction = tran;
                                    saveCmd.ExecuteNonQuery();
                                }
                            }

                            // Day Rates
                            for (int i = 0; i < mRateVals.Length; i++)
                            {
                                // Elements with neither a product nor a product type are not
                                // inserted. Their existing rows were still removed by the DELETE
                                // above.
                                if (mRateVals[i].mProductTypeID > 0
                                || mRateVals[i].mProductID > 0) // only save if ProductType or Product exists
                                {
                                    // Month, year and rate type are cast to byte and short,
                                    // matching the GetByte and GetInt16 reads in load.
                                    strSQL = "INSERT INTO SdMonthRates (" +
                                    "ProductID," +
                                    "ProductTypeID," +
                                    "VenueID," +
                                    "MonthVal," +
                                    "YearVal," +
                                    "RateType," +
                                    "RateNameID," +
                                    "IsActive," +
                                    "IsPackage," +
                                    "Single," +
                                    "Sharing," +
                                    "ExtraAdult";
                                    // The Adult4 to Adult9p column names and their values are both
                                    // added only when the array is not null. The two sets of
                                    // checks must stay in step, or columns and values misalign.
                                    strSQL += mRateVals[i].mAdult4 != null ? ",Adult4" : "";
                                    strSQL += mRateVals[i].mAdult5 != null ? ",Adult5" : "";
                                    strSQL += mRateVals[i].mAdult6 != null ? ",Adult6" : "";
                                    strSQL += mRateVals[i].mAdult7 != null ? ",Adult7" : "";
                                    strSQL += mRateVals[i].mAdult8 != null ? ",Adult8" : "";
                                    strSQL += mRateVals[i].mAdult9p != null ? ",Adult9p" : "";
                                    strSQL += ",Child1," +
                                    "Child2," +
                                    "Child3," +
                                    "Unit," +
                                    "Adultpp," +
                                    "Child1pp," +
                                    "Child2pp," +
                                    "Child3pp," +
                                    "Quantity," +
                                    "ChannelID," +
                                    "Updated_eRes," +
                                    "Updated_Staah," +
                                    "Updated_JalvaNix," +
                                    "Updated_BookingCom," +
                                    "Updated_NBridge," +
                                    "Updated_Expedia," +
                                    "Updated_Agoda," +
                                    "Updated_Lordalia," +
                                    "Updated_Sabre," +
                                    "Updated_GoogleHotels," +
                                    "Updated_Tourvest) " +
                                    "OUTPUT inserted.MonthRateID VALUES (" +
                                    SdlDB.SQLSetIdStr(mRateVals[i].mProductID) + "," +
                                    SdlDB.SQLSetIdStr(mRateVals[i].mProductTypeID) + "," +
                                    SdlDB.SQLSetIdStr(mRateVals[i].mVenueID) + "," +
                                    ((byte)mRateVals[i].mMonth).ToString() + "," +
                                    ((short)mRateVals[i].mYear).ToString() + "," +
                                    ((byte)mRateVals[i].mRateType).ToString() + "," +
                                    SdlDB.SQLSetIdStr(mRateVals[i].mRateNameID) + "," +
                                    SdlDB.SQLBoolean(mRateVals[i].mIsActive) + "," +
                                    SdlDB.SQLBoolean(mRateVals[i].mIsPackage);

                                    // Each day list is built as 31 values followed by a comma. The
                                    // Substring call then drops that trailing comma before the
                                    // closing quote.
                                    strSQL += ",'";
                                    for (count = 0; count < 31; count++)
                                    {
                                        // decimal.ToString keeps each value's scale, so 100.50 is
                                        // written as 100.50, using the current culture's decimal
                                        // separator.
                                        strSQL += mRateVals[i].mSingle[count].ToString() + ",";
                                    }
                                    strSQL = strSQL.Substring(0, strSQL.Length - 1);
                                    strSQL += "','";
                                    for (count = 0; count < 31; count++)
                                    {
                                        strSQL += mRateVals[i].mSharing[count].ToString() + ",";
                                    }
                                    strSQL = strSQL.Substring(0, strSQL.Length - 1);
                                    strSQL += "','";
                                    for (count = 0; count < 31; count++)
                                    {
                                        strSQL += mRateVals[i].mExtraAdult[count].ToString() + ",";
                                    }
                                    strSQL = strSQL.Substring(0, strSQL.Length - 1);
                                    if (mRateVals[i].mAdult4 != null)
                                    {
                                        strSQL += "','";
                                        for (count = 0; count < 31; count++)
                                        {
                                            strSQL += mRateVals[i].mAdult4[count].ToString() + ",";
                                        }
                                        strSQL = strSQL.Substring(0, strSQL.Length - 1);
                                    }
                                    if (mRateVals[i].mAdult5 != null)
                                    {
                                        strSQL += "','";
                                        for (count = 0; count < 31; count++)
                                        {
                                            strSQL += mRateVals[i].mAdult5[count].ToString() + ",";
                                        }
                                        strSQL = strSQL.Substring(0, strSQL.Length - 1);
                                    }
                                    if (mRateVals[i].mAdult6 != null)
                                    {
                                        strSQL += "','";
                                        for (count = 0; count < 31; count++)
                                        {
                                            strSQL += mRateVals[i].mAdult6[count].ToString() + ",";
                                        }
                                        strSQL = strSQL.Substring(0, strSQL.Length - 1);
                                    }
                                    if (mRateVals[i].mAdult7 != null)
                                    {
                                        strSQL += "','";
                                        for (count = 0; count < 31; count++)
                                        {
                                            strSQL += mRateVals[i].mAdult7[count].ToString() + ",";
                                        }
                                        strSQL = strSQL.Substring(0, strSQL.Length - 1);
                                    }
                                    if (mRateVals[i].mAdult8 != null)
                                    {
                                        strSQL += "','";
                                        for (count = 0; count < 31; count++)
                                        {
                                            strSQL += mRateVals[i].mAdult8[count].ToString() + ",";
                                        }
                                        strSQL = strSQL.Substring(0, strSQL.Length - 1);
                                    }
                                    if (mRateVals[i].mAdult9p != null)
                                    {
                                        strSQL += "','";
                                        for (count = 0; count < 31; count++)
                                        {
                                            strSQL += mRateVals[i].mAdult9p[count].ToString() + ",";
                                        }
                                        strSQL = strSQL.Substring(0, strSQL.Length - 1);
                                    }
                                    strSQL += "','";
                                    for (count = 0; count < 31; count++)
                                    {
                                        strSQL += mRateVals[i].mChild1[count].ToString() + ",";
                                    }
                                    strSQL = strSQL.Substring(0, strSQL.Length - 1);
                                    strSQL += "','";
                                    for (count = 0; count < 31; count++)
                                    {
                                        strSQL += mRateVals[i].mChild2[count].ToString() + ",";
                                    }
                                    strSQL = strSQL.Substring(0, strSQL.Length - 1);
                                    strSQL += "','";
                                    for (count = 0; count < 31; count++)
                                    {
                                        strSQL += mRateVals[i].mChild3[count].ToString() + ",";
                                    }
                                    strSQL = strSQL.Substring(0, strSQL.Length - 1);
                                    strSQL += "','";
                                    for (count = 0; count < 31; count++)
                                    {
                                        strSQL += mRateVals[i].mUnit[count].ToString() + ",";
                                    }
                                    strSQL += "','";
                                    for (count = 0; count < 31; count++)
                                    {
                                        strSQL += mRateVals[i].mAdultpp[count].ToString() + ",";
                                    }
                                    strSQL = strSQL.Substring(0, strSQL.Length - 1);
                                    strSQL += "','";
                                    for (count = 0; count < 31; count++)
                                    {
                                        strSQL += mRateVals[i].mChild1pp[count].ToString() + ",";
                                    }
                                    strSQL = strSQL.Substring(0, strSQL.Length - 1);
                                    strSQL += "','";
                                    for (count = 0; count < 31; count++)
                                    {
                                        strSQL += mRateVals[i].mChild2pp[count].ToString() + ",";
                                    }
                                    strSQL = strSQL.Substring(0, strSQL.Length - 1);
                                    strSQL += "','";
                                    for (count = 0; count < 31; count++)
                                    {
                                        strSQL += mRateVals[i].mChild3pp[count].ToString() + ",";
                                    }
                                    strSQL = strSQL.Substring(0, strSQL.Length - 1);
                                    strSQL += "','";
                                    for (count = 0; count < 31; count++)
                                    {
                                        strSQL += mRateVals[i].mQuantity[count].ToString() + ",";
                                    }
                                    strSQL = strSQL.Substring(0, strSQL.Length - 1);
                                    // Always send to eRes
                                    strSQL += "'," + SdlDB.SQLSetIdStr(mRateVals[i].mChannelID) + 
                                        "," + SdlDB.SQLBoolean(false) +
                                        "," + SdlDB.SQLBoolean(false) + "," +
                                        SdlDB.SQLBoolean(false) + "," +
                                        SdlDB.SQLBoolean(false) + "," +
                                        SdlDB.SQLBoolean(false) + "," +
                                        SdlDB.SQLBoolean(false) + "," +
                                        SdlDB.SQLBoolean(false) + "," +
                                        SdlDB.SQLBoolean(pUpdatedLordalia) + 
                                        "," + SdlDB.SQLBoolean(false)+ 
                                        "," + SdlDB.SQLBoolean(false)+ 
                                        "," + SdlDB.SQLBoolean(false)+ ")";
                                    using (SqlCommand saveCmd = new SqlCommand(strSQL, saveConn))
                                    {
                                        saveCmd.Transaction = tran;
                                        // The OUTPUT clause returns the new identity, and it is
                                        // written back so callers can pass MonthRateIDs to the
                                        // setRateUpdated overloads.
                                        mRateVals[i].mMonthRateID = (int)saveCmd.ExecuteScalar();
                                    }
                                }
                            }

                            // Commit follows the last insert. If it fails, the MonthRateIDs
                            // already written into mRateVals refer to rows that were rolled back.
                            tran.Commit();
                        }
                        catch (Exception tranex)
                        {
                            // Rollback undoes the delete and any inserts made so far before the
                            // exception is logged and wrapped.
                            if (tran != null)
                                tran.Rollback();
                            SdlDB.WriteLog(tranex, -1, SdlDB.LogType.System);
                            throw new Exception("Could not save the Rate", tranex); ;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The inner catch has already logged and wrapped its exception with this message.
                // Checking the message here avoids logging the same failure twice.
                if (ex.Message != "Could not save the Rate")
                {
                    SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                }
                throw new Exception("Could not save the Rate", ex);
            }
            return true;
        }

        /// <summary>
        /// Gets the rate that the CRS has to use to add to the venue's current rates
        /// </summary>
        /// <param name="pVenueID"></param>
        /// <returns></returns>
        public static SdhRate getCRSRates(int pVenueID)
        {
            // An instance is always returned; its mRateVals is null when no row matches.
            SdhRate result = new SdhRate();
            StringBuilder strSQL = new StringBuilder();
            try
            {
                strSQL.Append(" WHERE VenueID = " + pVenueID);
                // The SdVenues subquery makes the whole WHERE false unless the venue is
                // authorised, so an unauthorised venue returns no rows.
                strSQL.Append(" AND ((SELECT BookingSuiteAuthorised FROM SdVenues (NOLOCK) WHERE VenueID = " + pVenueID + ") = " + SdlDB.SQLBoolean(true) + ")");
                strSQL.Append(" AND IsActive = " + SdlDB.SQLBoolean(true));
                // Updated_Lordalia false selects active rows not yet marked by the month overload
                // of setRateUpdated.
                strSQL.Append(" AND Updated_Lordalia = " + SdlDB.SQLBoolean(false));
                // Only months from the current month onward are returned, compared with the
                // server's local clock.
                strSQL.Append(" AND ((Yearval = " + DateTime.Now.Year + " AND MonthVal >= " + DateTime.Now.Month + ") OR YearVal > " + DateTime.Now.Year + ")");

                result.mRateVals = load(strSQL.ToString());

            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not get CRS Rates", ex);
            }

            return result;
        }

        /// <summary>
        /// Lists the first day of each month in which the rate name has room-type rows at the
        /// venue, in date order. A rate name of zero or less gives an empty list.
        /// </summary>
        public static List<DateTime> getAccomSavedDates(int pRateNameID, int pVenueID)
        {
            DateTime date;
            List<DateTime> dts = new List<DateTime>();

            SqlConnection saveConn = SdlDB.newConnection();
            // The connection is created before this check, and an invalid rate name returns an
            // empty list without opening it.
            if (pRateNameID <= 0)
            {
                return dts;
            }
            try
            {
                saveConn.Open();

                // GROUP BY returns each year and month once, however many room types have rows for
                // it, and ORDER BY sorts the result by date.
                SqlCommand saveCmd = new SqlCommand("SELECT YearVal, MonthVal FROM SdMonthRates (NOLOCK) WHERE RateNameID=" + pRateNameID
                + " AND ProductTypeID IS NOT NULL AND VenueID = " + pVenueID + " GROUP BY YearVal, MonthVal ORDER BY YearVal, MonthVal", saveConn);

                SqlDataReader dr = saveCmd.ExecuteReader();
                while (dr.Read())
                {
                    // Year is read as a 16-bit value and month as a byte, then combined into the
                    // first day of that month.
                    date = new DateTime(dr.GetInt16(0), dr.GetByte(1), 1);
                    // Months before the current month are skipped, so the list starts at the
                    // current month.
                    if (DateTime.Now.Year <= date.Year)
                    {
                        if (DateTime.Now.Year == date.Year)
                        {
                            if (DateTime.Now.Month > date.Month)
                            {
                                continue;
                            }
                        }
                        dts.Add(date);
                    }
                }
                dr.Close();
                saveConn.Close();
            }
            catch (Exception se)
            {
                saveConn.Close();
                // The cause is wrapped without logging, unlike most methods here.
                throw new Exception("Could not load the Dates", se);
            }
            return dts;
        }

        /// <summary>
        /// Returns the stored rate type of a room type, rate name and month, or Sliding when an ID
        /// is not positive, no row exists or the query fails. pChannelID and pIsLiteChannel are
        /// only written into the log message.
        /// </summary>
        public static SdlDB.RateTypeConsts getRateType(int pProductTypeID, int pRateNameID, DateTime pDate, int pVenueID, int pChannelID, bool pIsLiteChannel)
        {
            SdlDB.RateTypeConsts result = SdlDB.RateTypeConsts.Sliding;

            if (pRateNameID <= 0)
            {
                return result;
            }
            if (pProductTypeID <= 0 || pVenueID <= 0)
            {
                return result;
            }

            try
            {
                using (SqlConnection saveConn = SdlDB.newConnection())
                {
                    using (SqlCommand saveCmd = new SqlCommand("SELECT RateType FROM SdMonthRates (NOLOCK) WHERE " +
                    "VenueID = " + pVenueID.ToString() +
                    " AND RateNameID=" + pRateNameID.ToString() +
                    " AND MonthVal=" + pDate.Month.ToString() +
                    " AND YearVal=" + pDate.Year.ToString() +
                    " AND ProductTypeID=" + pProductTypeID.ToString(),
                    saveConn))
                    {
                        saveConn.Open();
                        using (SqlDataReader dr = saveCmd.ExecuteReader())
                        {
                            // A missing row or null value keeps the Sliding default.
                            if (dr.Read() && !dr.IsDBNull(0))
                            {
                                // Only the first row read is used, and with no ORDER BY which row
                                // SQL Server returns first is not fixed.
                                result = (SdlDB.RateTypeConsts)(Convert.ToInt32(dr.GetValue(0)));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string message = "Could not get RateType\n" +
                "ProductTypeID=" + pProductTypeID.ToString() + "\n" +
                "RateNameID=" + pRateNameID.ToString() + "\n" +
                "Date=" + pDate.ToString() + "\n" +
                "ChannelID=" + pChannelID.ToString() + "\n" +
                "IsLiteChannel=" + (pIsLiteChannel ? "True" : "False") + "\n" +
                "Defaulting to Sliding Rate";
                // The error is logged and not rethrown, so callers always get a rate type and the
                // failure shows only in the log.
                SdlDB.APIWriteLog(pVenueID, new Exception(message, ex), SdlDB.LogType.System);
            }

            return result;
        }

        /// <summary>
        /// Delete all the information for the given venue
        /// </summary>
        /// <param name="pVenueID"></param>
        public static bool deleteAll(int pVenueID)
        {
            using (SqlConnection saveConn = SdlDB.newConnection())
            {
                saveConn.Open();
                SqlCommand saveCmd = new SqlCommand("DELETE FROM SdMonthRates WHERE VenueID=@VenueID", saveConn);
                saveCmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenueID;
                saveCmd.ExecuteNonQuery();
            }
            return true;
        }

        /// <summary>
        /// Checks for active (not all non-active rates are downloaded from SPMS) rates for a particular channel
        /// </summary>
        /// <param name="pVenueID"></param>
        /// <param name="pChannelID"></param>
        /// <returns></returns>
        public static RateValues[] GetGoogleOwnWebsiteRates(int pVenueID, int pChannelID,bool pAlreadyUploaded = false)
        {
            string strSQL;
            RateValues[] results = null;
            if (pVenueID <= 0 || pChannelID <= 0)
            {
                return new RateValues[0];
            }
            try
            {
                // Month rows carry room types, so channel rooms are mapped to their room types
                // through SdRooms; product rows qualify through SdProducts instead.
                strSQL = " WHERE VenueID = " + pVenueID +
                " AND IsActive = " + SdlDB.SQLBoolean(true) + 
                " AND " +
                string.Format(" RateNameID IN (SELECT RateNameID FROM SxChannelRates(NOLOCK) WHERE VenueID = {0} AND ChannelID = {1})",pVenueID,pChannelID) +
                " AND (" +
                string.Format(" ProductTypeID IN (SELECT ProductTypeID FROM SdRooms (NOLOCK) WHERE SdRooms.VenueID = {0} AND SdRooms.ProductID IN ",pVenueID) +
                string.Format(" (SELECT SxChannelRooms.ProductID FROM SxChannelRooms (NOLOCK) WHERE SxChannelRooms.VenueID = {0} AND SxChannelRooms.ChannelID = {1}))",pVenueID,pChannelID) +
                string.Format(" OR ProductID IN (SELECT ProductID FROM SdProducts (NOLOCK) WHERE SdProducts.VenueID = {0} AND SdProducts.ChannelID = {1})", pVenueID, pChannelID) +
                ")" +
                " AND (YearVal > DATEPART(YEAR, GETDATE()) OR (YearVal = DATEPART(YEAR, GETDATE()) AND MonthVal >= DATEPART(MONTH, GETDATE()))) " +
                "AND Updated_GoogleHotels=" + SdlDB.SQLBoolean(pAlreadyUploaded);
                // When reading rows already uploaded, rows that have since been removed from
                // Google Hotels are excluded.
                if(pAlreadyUploaded)
                {
                    strSQL += " AND Removed_GoogleHotels=" + SdlDB.SQLBoolean(false);
                }

                results = load(strSQL);
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load own website Rates for google",ex);
            }
            return results;
        }

        /// <summary>
        /// Checks for removed google ownwebsite rates
        /// </summary>
        /// <param name="pVenueID"></param>
        /// <param name="pChannelID"></param>
        /// <returns></returns>
        public static RateValues[] GetGoogleOwnWebsiteRatesRemoved(int pVenueID, int pChannelID)
        {
            RateValues[] results = null;
            if (pVenueID <= 0 || pChannelID <= 0)
            {
                return new RateValues[0];
            }

            try
            {
                // These are active rows already sent whose rate name is no longer linked to the
                // channel and has not yet been removed.
                results = load(" WHERE VenueID = " + pVenueID +
                " AND IsActive = " + SdlDB.SQLBoolean(true) + 
                " AND " +
                string.Format(" RateNameID NOT IN (SELECT RateNameID FROM SxChannelRates(NOLOCK) WHERE VenueID = {0} AND ChannelID = {1})",pVenueID,pChannelID) +
                " AND Updated_GoogleHotels=" + SdlDB.SQLBoolean(true) +
                " AND Removed_GoogleHotels=" + SdlDB.SQLBoolean(false));
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load removed own website Rates for google", ex);
            }
            return results;
        }

        /// <summary>
        /// Checks for any rate for that channel that has been updated from SPMS and needs to be downloaded to the CRS
        /// </summary>
        /// <param name="pVenueID"></param>
        /// <param name="pCheckWebUpdated"></param>
        /// <returns></returns>
        public static RateValues[] getRate(int pVenueID, bool pCheckWebUpdated, SdlReservation.SyncType pSyncType)
        {
            RateValues[] result = null;
            StringBuilder strSQL = new StringBuilder();
            try
            {
                // The WHERE text grows in stages: active rows, the package rule, a rate type test
                // for some channels, rate names linked to the channel, room types of the venue
                // with code checks for some channels, months from today on, then the unsent flag.
                strSQL.Append(" WHERE VenueID = " + pVenueID);
                strSQL.Append(" AND IsActive = " + SdlDB.SQLBoolean(true));
                // A package row is included only when its rate type is not Unit.
                strSQL.Append(" AND ((IsPackage = " + SdlDB.SQLBoolean(false));// only non packages
                strSQL.Append(") OR (IsPackage = " + SdlDB.SQLBoolean(true));// package
                strSQL.Append(" AND RateType <> " + ((int)SdlDB.RateTypeConsts.perUnit).ToString() + "))");// where rate type isn't unit

                // Channels not listed here get no rate type filter.
                switch (pSyncType)
                {
                    case SdlReservation.SyncType.Expedia:
                    case SdlReservation.SyncType.Agoda:
                        strSQL.Append(" AND (RateType = " + ((int)SdlDB.RateTypeConsts.perUnit).ToString() + " OR RateType = " + ((int)SdlDB.RateTypeConsts.Sliding).ToString() + ")");
                        break;
                    case SdlReservation.SyncType.JalvaNix:
                        strSQL.Append(" AND RateType = " + ((int)SdlDB.RateTypeConsts.perUnit).ToString());
                        break;
                    case SdlReservation.SyncType.Staah:
                        strSQL.Append(" AND RateType = " + ((int)SdlDB.RateTypeConsts.perUnit).ToString());
                        break;
                }

                // The subquery is left open here; the channel switch below adds its ChannelID test
                // and the closing bracket.
                strSQL.Append(" AND RateNameID IN (SELECT RateNameID FROM SdVenueChannels WHERE VenueID = " + pVenueID.ToString());

                // Channels not listed here return null before any query runs.
                switch (pSyncType)
                {
                    case SdlReservation.SyncType.BookingCom:
                        strSQL.Append(" AND ChannelID = " + ((int)SdlDB.ChannelID.BookingCom).ToString() + ")");
                        break;
                    case SdlReservation.SyncType.Expedia:
                        strSQL.Append(" AND ChannelID = " + ((int)SdlDB.ChannelID.Expedia).ToString() + ")");
                        break;
                    case SdlReservation.SyncType.JalvaNix:
                        strSQL.Append(" AND ChannelID = " + ((int)SdlDB.ChannelID.JalvaNix).ToString() + ")");
                        break;
                    case SdlReservation.SyncType.Staah:
                        strSQL.Append(" AND ChannelID = " + ((int)SdlDB.ChannelID.Staah).ToString() + ")");
                        break;
                    case SdlReservation.SyncType.Agoda:
                        strSQL.Append(" AND ChannelID = " + ((int)SdlDB.ChannelID.Agoda).ToString() + ")");
                        break;
                    case SdlReservation.SyncType.eRes:
                        strSQL.Append(" AND ChannelID = " + ((int)SdlDB.ChannelID.eRes).ToString() + ")");
                        break;
                    case SdlReservation.SyncType.Tourvest:
                        strSQL.Append(" AND ChannelID = " + ((int)SdlDB.ChannelID.Tourvest).ToString() + ")");
                        break;
                    default:
                        return result;
                }

                // This subquery is also left open and is closed by the code switch below.
                strSQL.Append(" AND ProductTypeID IN (SELECT ProductTypeID FROM SdRoomTypes (NOLOCK) WHERE VenueID = " + pVenueID.ToString());
                
                // just to make sure that there are codes for it
                switch (pSyncType)
                {
                    case SdlReservation.SyncType.In1:
                        // A '?' counts as no code, the same as NULL.
                        strSQL.Append(" AND (In1RoomCode IS NOT NULL AND In1RoomCode <> '?' AND In1HotelCode IS NOT NULL AND In1HotelCode <> '?'))");
                        break;
                    case SdlReservation.SyncType.NBridge:
                        strSQL.Append(" AND (NBridgeRoomCode IS NOT NULL AND NBridgeRoomCode <> '?' AND NBridgeHotelCode IS NOT NULL AND NBridgeHotelCode <> '?'))");
                        break;
                    case SdlReservation.SyncType.Staah:
                        strSQL.Append(" AND (StaahRoomCode IS NOT NULL AND StaahRoomCode <> '?' AND StaahHotelCode IS NOT NULL AND StaahHotelCode <> '?'))");
                        break;
                    case SdlReservation.SyncType.BookingCom:
                        strSQL.Append(" AND (BookingComRoomCode IS NOT NULL AND BookingComRoomCode <> '?' AND BookingComRate1Code IS NOT NULL AND BookingComRate1Code <> '?' AND BookingComHotelCode IS NOT NULL AND BookingComHotelCode <> '?'))");
                        break;
                    case SdlReservation.SyncType.Expedia:
                        strSQL.Append(" AND (ExpediaRoomCode IS NOT NULL AND ExpediaRoomCode <> '?' AND ExpediaRate1Code IS NOT NULL AND ExpediaRate1Code <> '?' AND ExpediaHotelCode IS NOT NULL AND ExpediaHotelCode <> '?'))");
                        break;
                    case SdlReservation.SyncType.JalvaNix:
                        strSQL.Append(" AND (JalvaNixRoomCode IS NOT NULL AND JalvaNixRoomCode <> '?' AND JalvaNixRate1Code IS NOT NULL AND JalvaNixRate1Code <> '?' AND JalvaNixHotelCode IS NOT NULL AND JalvaNixHotelCode <> '?'))");
                        break;
                    case SdlReservation.SyncType.Agoda:
                        strSQL.Append(" AND (AgodaRoomCode IS NOT NULL AND AgodaRoomCode <> '?' AND AgodaRate1Code IS NOT NULL AND AgodaRate1Code <> '?' AND AgodaHotelCode IS NOT NULL AND AgodaHotelCode <> '?'))");
                        break;
                    case SdlReservation.SyncType.eRes:
                        strSQL.Append(" AND (eResRoomCode IS NOT NULL AND eResRoomCode <> '?' AND eResRate1Code IS NOT NULL AND eResRate1Code <> '?' AND eResHotelCode IS NOT NULL AND eResHotelCode <> '?'))");
                        break;
                    // Channels without a code check only close the subquery.
                    default:
                        strSQL.Append(")");//end
                        break;
                }
                // GETDATE uses the database server's clock, while getCRSRates compares with
                // DateTime.Now on the application side.
                strSQL.Append(" AND (YearVal>DATEPART(YEAR, GETDATE()) OR (YearVal=DATEPART(YEAR, GETDATE()) AND MonthVal>= DATEPART(MONTH, GETDATE())))");

                // With pCheckWebUpdated false the flag test is left out, so rows already sent come
                // back too; @Updated is still added, and SQL Server accepts a parameter the text
                // does not use.
                if (pCheckWebUpdated)
                {
                    switch (pSyncType)
                    {
                        case SdlReservation.SyncType.In1: strSQL.Append(" AND Updated_In1 = @Updated"); break;
                        case SdlReservation.SyncType.eRes: strSQL.Append(" AND Updated_eRes = @Updated"); break;
                        case SdlReservation.SyncType.Staah: strSQL.Append(" AND Updated_Staah = @Updated"); break;
                        case SdlReservation.SyncType.JalvaNix: strSQL.Append(" AND Updated_JalvaNix = @Updated"); break;
                        case SdlReservation.SyncType.BookingCom: strSQL.Append(" AND Updated_BookingCom = @Updated"); break;
                        case SdlReservation.SyncType.NBridge: strSQL.Append(" AND Updated_NBridge = @Updated"); break;
                        case SdlReservation.SyncType.Expedia: strSQL.Append(" AND Updated_Expedia = @Updated"); break;
                        case SdlReservation.SyncType.Agoda: strSQL.Append(" AND Updated_Agoda = @Updated"); break;
                        case SdlReservation.SyncType.Tourvest: strSQL.Append(" AND Updated_Tourvest = @Updated"); break;
                    }
                }

                List<SqlParameter> param = new List<SqlParameter>();
                param.Add(new SqlParameter("@Updated", SqlDbType.Bit));
                // A false flag means the row has not yet been sent to that channel.
                param[0].Value = false; // update if this FIELD is False
                result = load(strSQL.ToString(), param);
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not get web reservations", ex);
            }

            return result;
        }

        /// <summary>
        /// Selects rows for the rate names and room types listed in pRateNameCodes rather than
        /// through the channel tables. The two IN lists are independent, so any listed rate name
        /// pairs with any listed room type; pRateNameCodes must not be null.
        /// </summary>
        public static RateValues[] getRate(int pVenueID, bool pCheckWebUpdated, SdlReservation.SyncType pSyncType, List<RateCodeInfo> pRateNameCodes)
        {
            RateValues[] result = null;
            StringBuilder strSQL = new StringBuilder();
            try
            {
                strSQL.Append(" WHERE VenueID = " + pVenueID);
                strSQL.Append(" AND IsActive = " + SdlDB.SQLBoolean(true));
                strSQL.Append(" AND ((IsPackage = " + SdlDB.SQLBoolean(false));// only non packages
                strSQL.Append(") OR (IsPackage = " + SdlDB.SQLBoolean(true));// package
                strSQL.Append(" AND ((RateType <> " + ((int)SdlDB.RateTypeConsts.perUnit).ToString());// where rate type isn't unit
                // A Unit package row is still included when its rate name is package-inclusive.
                strSQL.Append(") OR ((SELECT IsPackageInclusive FROM SdRateNames R WITH (NOLOCK) WHERE R.VenueID=SdMonthRates.VenueID AND R.RateNameID=SdMonthRates.RateNameID)=" + SdlDB.SQLBoolean(true) + ")");// unless rate is inclusive
                strSQL.Append(")))");

                // Sync types not named in this switch get no rate type test.
                switch (pSyncType)
                {
                    case SdlReservation.SyncType.Expedia:
                        strSQL.Append(" AND (RateType = " + ((int)SdlDB.RateTypeConsts.perUnit).ToString() + " OR RateType = " + ((int)SdlDB.RateTypeConsts.Sliding).ToString() + ")");
                        break; 
                    case SdlReservation.SyncType.Staah:
                    case SdlReservation.SyncType.JalvaNix:
                    case SdlReservation.SyncType.AirBNB:
                        strSQL.Append(" AND RateType = " + ((int)SdlDB.RateTypeConsts.perUnit).ToString());
                        break;
                    case SdlReservation.SyncType.MyAllocator:
                        strSQL.Append(" AND (RateType = " + ((int)SdlDB.RateTypeConsts.perUnit).ToString() + " OR RateType = " + ((int)SdlDB.RateTypeConsts.perPerson).ToString() + ")");
                        break;
                }

                strSQL.Append(" AND RateNameID IN ( ");
                // An empty pRateNameCodes produces "IN ( )", which SQL Server rejects.
                for (int i = 0; i < pRateNameCodes.Count; i++)
                {
                    if (i > 0)
                    {
                        strSQL.Append(" , ");
                    }
                    // Rate name IDs are appended in list order and may repeat, which IN tolerates.
                    strSQL.Append(pRateNameCodes[i].RateNameID);
                }
                strSQL.Append(" ) AND ProductTypeID IN ( ");
                for (int i = 0; i < pRateNameCodes.Count; i++)
                {
                    // Duplicate product types are dropped only when they are next to each other.
                    // This relies on pRateNameCodes being grouped by ProductTypeID. Repeats that
                    // are not adjacent still appear, which the IN list tolerates.
                    if (i <= 0 || pRateNameCodes[i].ProductTypeID != pRateNameCodes[i - 1].ProductTypeID)
                    {
                        if (i > 0)
                        {
                            strSQL.Append(" , ");
                        }
                        strSQL.Append(pRateNameCodes[i].ProductTypeID);
                    }
                }
                strSQL.Append(" ) AND (YearVal>DATEPART(YEAR, GETDATE()) OR (YearVal=DATEPART(YEAR, GETDATE()) AND MonthVal>= DATEPART(MONTH, GETDATE())))");

                if (pCheckWebUpdated)
                {
                    switch (pSyncType)
                    {
                        case SdlReservation.SyncType.AirBNB: strSQL.Append(" AND Updated_AirBNB = @Updated"); break;
                        case SdlReservation.SyncType.In1: strSQL.Append(" AND Updated_In1 = @Updated"); break;
                        case SdlReservation.SyncType.eRes: strSQL.Append(" AND Updated_eRes = @Updated"); break;
                        case SdlReservation.SyncType.Staah: strSQL.Append(" AND Updated_Staah = @Updated"); break;
                        case SdlReservation.SyncType.JalvaNix: strSQL.Append(" AND Updated_JalvaNix = @Updated"); break;
                        case SdlReservation.SyncType.BookingCom: strSQL.Append(" AND Updated_BookingCom = @Updated"); break;
                        case SdlReservation.SyncType.NBridge: strSQL.Append(" AND Updated_NBridge = @Updated"); break;
                        case SdlReservation.SyncType.Expedia: strSQL.Append(" AND Updated_Expedia = @Updated"); break;
                        case SdlReservation.SyncType.TripAdvisor: strSQL.Append(" AND Updated_TripAdvisor = @Updated"); break;
                        case SdlReservation.SyncType.Agoda: strSQL.Append(" AND Updated_Agoda = @Updated"); break;
                        case SdlReservation.SyncType.Sabre: strSQL.Append(" AND Updated_Sabre = @Updated"); break;
                        // An empty update ID means the last upload was not accepted or was reset.
                        // Rows waiting for a status answer are therefore not sent again.
                        case SdlReservation.SyncType.MyAllocator: strSQL.Append(" AND Updated_MyAllocator = @Updated AND MyAllocatorUpdateID IS NULL"); break;
                        case SdlReservation.SyncType.HostelWorld: strSQL.Append(" AND Updated_HostelWorld = @Updated"); break;
                        case SdlReservation.SyncType.Su: strSQL.Append(" AND Updated_Su = @Updated"); break;
                        case SdlReservation.SyncType.Tourvest: strSQL.Append(" AND Updated_Tourvest = @Updated"); break;
                        case SdlReservation.SyncType.WebHotelier: strSQL.Append(" AND Updated_WebHotelier = @Updated"); break;
                        // With pCheckWebUpdated set, channels without a flag column return null.
                        default: return result;
                    }
                }

                List<SqlParameter> param = new List<SqlParameter>();
                param.Add(new SqlParameter("@Updated", SqlDbType.Bit));
                param[0].Value = false; // update if this FIELD is False
                result = load(strSQL.ToString(), param);
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not get web reservations", ex);
            }

            return result;
        }

        /// <summary>
        /// Selects the active, non-package rows of one rate name and room type from the current
        /// month on. A sync type not named in the flag switch gets no flag test even when
        /// pCheckWebUpdated is true, so already sent rows are returned.
        /// </summary>
        public static RateValues[] getRate(int pVenueID, bool pCheckWebUpdated, SdlReservation.SyncType pSyncType, int pRateNameID, int pProductTypeID)
        {
            RateValues[] result = null;
            // Both a rate name and a room type are required. Otherwise null is returned without a
            // query.
            if (pRateNameID <= 0
                || pProductTypeID <= 0)
            {
                return result;
            }

            StringBuilder strSQL = new StringBuilder();
            try
            {
                strSQL.Append(" WHERE VenueID = " + pVenueID);
                strSQL.Append(" AND IsActive = " + SdlDB.SQLBoolean(true));
                strSQL.Append(" AND IsPackage = " + SdlDB.SQLBoolean(false));// only non packages

                // Channels not listed here get no rate type filter.
                switch (pSyncType)
                {
                    case SdlReservation.SyncType.BookingCom:
                    case SdlReservation.SyncType.Expedia:
                    case SdlReservation.SyncType.Agoda:
                        strSQL.Append(" AND (RateType = " + ((int)SdlDB.RateTypeConsts.perUnit).ToString() + " OR RateType = " + ((int)SdlDB.RateTypeConsts.Sliding).ToString() + ")");
                        break;
                    case SdlReservation.SyncType.JalvaNix:
                        strSQL.Append(" AND RateType = " + ((int)SdlDB.RateTypeConsts.perUnit).ToString());
                        break;
                    case SdlReservation.SyncType.Staah:
                        strSQL.Append(" AND RateType = " + ((int)SdlDB.RateTypeConsts.perUnit).ToString());
                        break;
                }

                strSQL.Append(" AND RateNameID = " + pRateNameID);
                strSQL.Append(" AND ProductTypeID = " + pProductTypeID);
                strSQL.Append(" AND (YearVal>DATEPART(YEAR, GETDATE()) OR (YearVal=DATEPART(YEAR, GETDATE()) AND MonthVal>= DATEPART(MONTH, GETDATE())))");

                if (pCheckWebUpdated)
                {
                    switch (pSyncType)
                    {
                        case SdlReservation.SyncType.In1: strSQL.Append(" AND Updated_In1 = @Updated"); break;
                        case SdlReservation.SyncType.eRes: strSQL.Append(" AND Updated_eRes = @Updated"); break;
                        case SdlReservation.SyncType.Staah: strSQL.Append(" AND Updated_Staah = @Updated"); break;
                        case SdlReservation.SyncType.JalvaNix: strSQL.Append(" AND Updated_JalvaNix = @Updated"); break;
                        case SdlReservation.SyncType.BookingCom: strSQL.Append(" AND Updated_BookingCom = @Updated"); break;
                        case SdlReservation.SyncType.NBridge: strSQL.Append(" AND Updated_NBridge = @Updated"); break;
                        case SdlReservation.SyncType.Expedia: strSQL.Append(" AND Updated_Expedia = @Updated"); break;
                        case SdlReservation.SyncType.TripAdvisor: strSQL.Append(" AND Updated_TripAdvisor = @Updated"); break;
                        case SdlReservation.SyncType.Agoda: strSQL.Append(" AND Updated_Agoda = @Updated"); break;
                        case SdlReservation.SyncType.Sabre: strSQL.Append(" AND Updated_Sabre = @Updated"); break;
                        case SdlReservation.SyncType.Tourvest: strSQL.Append(" AND Updated_Tourvest = @Updated"); break;
                    }
                }

                List<SqlParameter> param = new List<SqlParameter>();
                param.Add(new SqlParameter("@Updated", SqlDbType.Bit));
                param[0].Value = false; // update if this FIELD is False
                result = load(strSQL.ToString(), param);
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not get web reservations", ex);
            }

            return result;
        }

        public static List<string> GetVenueRateChannels(int pVenueID)
        {
            // One entry per rate name with month rows at the venue, in rate name order; rate names
            // whose channel text is empty are left out.
            List<string> result = new List<string>();
            try
            {
                // FOR XML PATH joins the channel names, each prefixed with " , ". SUBSTRING from
                // position 4 removes the first three-character separator. For example, one row
                // might become "12-Name A , Name B".
                string strSQL = "SELECT  M.RateNameID," +
                "(SUBSTRING((SELECT ' , ' + (REPLACE(C.Name,' - All Channels','')) " +
                "FROM SdChannels C (NOLOCK) WHERE ChannelID IN (SELECT X.ChannelID FROM SxChannelRates X (NOLOCK) WHERE X.RateNameID=M.RateNameID AND X.VenueID=M.VenueID) " +
                "OR ChannelID IN (SELECT S.ChannelID FROM SdVenueChannels S (NOLOCK) INNER JOIN SdChannels (NOLOCK) ON SdChannels.ChannelID= S.ChannelID WHERE SdChannels.OwnWebsiteChannel=" + SdlDB.SQLBoolean(true) + " AND M.RateNameID IN (SELECT RateNameID FROM SxChannelRates WHERE VenueID = " + pVenueID.ToString() + ") AND S.VenueID=M.VenueID) " +
                "FOR XML PATH ('')), 4, 1000)" +
                ") FROM SdMonthRates M (NOLOCK) " +
                "WHERE M.VenueID=" + pVenueID.ToString() + " GROUP BY M.VenueID,M.RateNameID ORDER BY M.RateNameID";

                using (SqlConnection saveConn = SdlDB.newConnection())
                {
                    using (SqlCommand saveCmd = new SqlCommand(strSQL, saveConn))
                    {
                        saveConn.Open();
                        using (SqlDataReader dr = saveCmd.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                int rateNameID = SdlDB.SQLGetId(dr, 0);
                                string channels = SdlDB.SQLGetString(dr, 1);

                                // Trim runs before the empty check, so a text of spaces only is
                                // left out, and the stored entry has no outer spaces.
                                if (rateNameID > 0 && !string.IsNullOrEmpty(channels) && !string.IsNullOrEmpty(channels.Trim()))
                                {
                                    result.Add(rateNameID.ToString() + "-" + channels.Trim());
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not get Venue Channel Rates", ex);
            }

            return result;
        }

        /// <summary>
        /// Gets the rates for the package extras. If there aren't any, it'll return null
        /// </summary>
        /// <param name="pVenueID"></param>
        /// <param name="pRateNameID"></param>
        /// <param name="pStartDate"></param>
        /// <returns></returns>
        public static RateValues[] getPackageExtras(int pVenueID, int pRateNameID, DateTime pStartDate)
        {
            RateValues[] result = null;
            if (pRateNameID <= 0
                || pVenueID <= 0)
            {
                return result;
            }

            StringBuilder strSQL = new StringBuilder();

            strSQL.Append(" WHERE VenueID = " + pVenueID);// at that venue
            strSQL.Append(" AND RateNameID = " + pRateNameID);// under that rate
            strSQL.Append(" AND IsPackage = " + SdlDB.SQLBoolean(true));// package
            strSQL.Append(" AND ProductTypeID IS NULL");// package extras don't have a product type
            // The start date is passed as a parameter. Months before its month are excluded, but
            // later months are not limited.
            strSQL.Append(" AND (YearVal>DATEPART(YEAR, @StartDate) OR (YearVal=DATEPART(YEAR, @StartDate) AND MonthVal>= DATEPART(MONTH, @StartDate)))");// only current rates
            List<SqlParameter> param = new List<SqlParameter>();
            param.Add(new SqlParameter("@StartDate", SqlDbType.DateTime));
            param[0].Value = pStartDate;
            // load logs and wraps failures itself; this method adds no handling of its own and
            // returns null when no extra rows match.
            result = load(strSQL.ToString(), param);

            return result;
        }

        /// <summary>
        /// Maps a channel rate code and room type to a rate name that has month rows at the venue,
        /// falling back to a rate name linked to the channel. Returns -1 for an empty code or when
        /// neither query finds one.
        /// </summary>
        public static int getRateNameID(int pVenueID, string pRateCode, int pProductTypeID, SdlDB.ChannelID pChannelID)
        {
            int result = -1;
            if (string.IsNullOrEmpty(pRateCode))
            {
                return result;
            }

            StringBuilder strSQL = new StringBuilder();
            try
            {
                using (SqlConnection saveConn = SdlDB.newConnection())
                {
                    saveConn.Open();
                    strSQL.Append("SELECT RateNameID FROM SXRateCodes (NOLOCK)");
                    strSQL.Append(" WHERE VenueID = " + pVenueID.ToString());
                    strSQL.Append(" AND ChannelID = " + ((int)pChannelID).ToString());
                    strSQL.Append(" AND ProductTypeID = " + pProductTypeID.ToString());
                    strSQL.Append(" AND RateCode = @RateCode");
                    strSQL.Append(" AND RateNameID IN (SELECT RateNameID FROM SdMonthRates (NOLOCK) WHERE VenueID = " + pVenueID.ToString() + ")");
                    using (SqlCommand saveCmd = new SqlCommand(strSQL.ToString(), saveConn))
                    {
                        saveCmd.Parameters.Add("@RateCode", SqlDbType.NVarChar).Value = pRateCode;
                        using (SqlDataReader dr = saveCmd.ExecuteReader())
                        {
                            if (dr.Read())
                            {
                                result = SdlDB.SQLGetId(dr, 0);
                            }
                        }
                    }
                    // If there is no rate code mapping for the room type, the first rate name
                    // linked to the channel for the venue is used.
                    if (result <= 0)
                    {
                        // check for OTA codes
                        strSQL = new StringBuilder();
                        strSQL.Append("SELECT RateNameID FROM SdVenueChannels (NOLOCK)");
                        strSQL.Append(" WHERE VenueID = " + pVenueID.ToString());
                        strSQL.Append(" AND ChannelID = " + ((int)pChannelID).ToString());
                        strSQL.Append(" AND RateNameID IN (SELECT RateNameID FROM SdMonthRates (NOLOCK) WHERE VenueID = " + pVenueID.ToString() + ")");
                        // This second command runs on the same connection after the first reader
                        // is disposed, since without MARS one connection serves one open reader at
                        // a time.
                        using (SqlCommand saveCmd = new SqlCommand(strSQL.ToString(), saveConn))
                        {
                            using (SqlDataReader dr = saveCmd.ExecuteReader())
                            {
                                if (dr.Read())
                                {
                                    result = SdlDB.SQLGetId(dr, 0);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Error getting RateNameID",ex);
            }
            return result;
        }

        /// <summary>
        /// Lists the channel's rate code mappings for the venue whose rate names are linked to the
        /// channel and whose room types have room codes, with the channel's name for each rate. An
        /// empty list comes back when the sync type has no channel or nothing matches.
        /// </summary>
        public static List<RateCodeInfo> getRateCodeInfos(int pVenueID, SdlReservation.SyncType pSyncType, int pChannelPropertyID = -1)
        {
            List<RateCodeInfo> result = new List<RateCodeInfo>();
            StringBuilder SQL = new StringBuilder();
            try
            {
                int channelID = SdlReservation.GetChannelID(pSyncType);
                if (channelID <= 0)
                {
                    // A sync type without a channel returns an empty list.
                    return result;// rate hasn't been mapped yet
                }
                // @ChannelID appears three times in the text but is bound once, which named SQL
                // parameters allow.
                SQL.Append("SELECT RateNameID,ProductTypeID,RateCode,(SELECT TOP 1 RateName FROM SxChannelRates (NOLOCK) WHERE SxChannelRates.VenueID=SxRateCodes.VenueID AND SxChannelRates.RateNameID=SxRateCodes.RateNameID AND ChannelID = @ChannelID) FROM SxRateCodes WITH (NOLOCK) WHERE VenueID = " + pVenueID.ToString() + " AND ChannelID = @ChannelID");
                SQL.Append(" AND RateNameID IN (SELECT RateNameID FROM SXChannelRates WITH (NOLOCK) WHERE VenueID = " + pVenueID.ToString() + " AND ChannelID = @ChannelID)");
                switch (pSyncType)
                {
                    // These channels may have no rate code in SQL. Rows without a code are still
                    // dropped when the rows are read.
                    case SdlReservation.SyncType.MyAllocator:                    
                    case SdlReservation.SyncType.Su:
                        // rate codes are optional
                        break;
                    default:
                        SQL.Append(" AND RateCode IS NOT NULL "); // rate code enforced
                        break;
                }
                // The room-code test is not tied to the channel; any SxRoomCodes row of the venue
                // for that room type with a code counts.
                SQL.Append(" AND ProductTypeID IN (SELECT ProductTypeID FROM SxRoomCodes WITH (NOLOCK) WHERE VenueID = " + pVenueID.ToString());
                SQL.Append(" AND (RoomCode IS NOT NULL AND RoomCode <> '?'");
                // AirBNB room codes are accepted without a hotel code.
                if (pSyncType != SdlReservation.SyncType.AirBNB)
                {
                    SQL.Append(" AND HotelCode IS NOT NULL AND HotelCode <> '?'");
                }
                SQL.Append("))");
                // A positive pChannelPropertyID limits the mappings to that property; otherwise
                // mappings of every property are returned.
                if (pChannelPropertyID > 0)
                {
                    SQL.Append(" AND ChannelPropertyID=" + pChannelPropertyID.ToString());
                }
                if (pSyncType == SdlReservation.SyncType.JalvaNix)
                {
                    SQL.Append(" AND UploadToChannel=" + SdlDB.SQLBoolean(true));
                }
                using (SqlConnection saveConn = SdlDB.newConnection())
                {
                    saveConn.Open();
                    using (SqlCommand saveCmd = new SqlCommand(SQL.ToString(), saveConn))
                    {
                        saveCmd.Parameters.Add(new SqlParameter("@ChannelID", SqlDbType.Int));
                        saveCmd.Parameters[0].Value = channelID;
                        using (SqlDataReader dr = saveCmd.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                string rateCode = SdlDB.SQLGetString(dr, 2);
                                if (!string.IsNullOrEmpty(rateCode))
                                {
                                    RateCodeInfo info = new RateCodeInfo();
                                    // VenueID and ChannelID come from the arguments rather than
                                    // from the row.
                                    info.VenueID = pVenueID;
                                    info.ChannelID = channelID;
                                    info.RateNameID = SdlDB.SQLGetId(dr, 0);
                                    info.ProductTypeID = SdlDB.SQLGetId(dr, 1);
                                    info.RateCode = rateCode;
                                    info.RateName = SdlDB.SQLGetString(dr, 3);
                                    result.Add(info);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not get RateNameID's",ex);
            }
            return result;
        }

        /// <summary>
        /// Replaces the rate code of one rate name on a channel: in one transaction it deletes the
        /// old codes for the property, then inserts the code once for every qualifying room type.
        /// Returns false for a negative rate name or an empty code, and true after commit; failures
        /// are rolled back, logged and rethrown wrapped.
        /// </summary>
        public static bool saveChannelRateCodes(int pVenueID, int pChannelID, int pChannelPropertyID, int pRateNameID, string pRateCode)
        {
            // A rate name of 0 is accepted here. Only negative values are rejected.
            if (pRateNameID < 0 || string.IsNullOrEmpty(pRateCode))
            {
                return false;
            }
            string SQLSTR = string.Empty;

            try
            {
                SqlTransaction tran = null;

                using (SqlConnection saveConn = SdlDB.newConnection())
                {
                    saveConn.Open();
                    tran = saveConn.BeginTransaction();
                    try
                    {
                        // There is no relevant rate code clear existing stuffs;
                        SQLSTR = "DELETE FROM SxRateCodes WHERE VenueID=" + pVenueID.ToString() + " AND ChannelID=" + pChannelID.ToString() + " AND RateNameID=" + pRateNameID.ToString();
                        // Codes for this property, or for room types belonging to it, are removed
                        // first. The insert below then recreates one code per room type.
                        SQLSTR += " AND (SxRateCodes.ChannelPropertyID" + (pChannelPropertyID > 0 ? "=" + pChannelPropertyID.ToString() : " IS NULL");
                        // With no property, both tests use IS NULL, so codes without a property
                        // and codes of room types without one are cleared.
                        SQLSTR += " OR SxRateCodes.ProductTypeID IN (SELECT SdRoomTypes.ProductTypeID FROM SdRoomTypes WITH (NOLOCK) WHERE SdRoomTypes.VenueID=" + pVenueID.ToString() + " AND SdRoomTypes.ChannelPropertyID" + (pChannelPropertyID > 0 ? "=" + pChannelPropertyID.ToString() : " IS NULL") + "))";// just to make sure that no room types with the same id but different properties are in there
                        using (SqlCommand saveCmd = new SqlCommand(SQLSTR, saveConn))
                        {
                            saveCmd.Transaction = tran;
                            saveCmd.ExecuteNonQuery();
                        }

                        // The cursor inserts the same rate code for each room type that has a
                        // current active month row for the rate and a room on the channel for the
                        // property. CAST to varchar(20) truncates longer codes.
                        SQLSTR = "BEGIN " +
                        "SET NOCOUNT ON; " +
                        "DECLARE tnames_cursor CURSOR FOR SELECT SdRoomTypes.ProductTypeID FROM SxChannelRates WITH (NOLOCK) inner join SdMonthRates WITH (NOLOCK) ON SdMonthRates.RateNameID = SxChannelRates.RateNameID AND SdMonthRates.VenueID = SxChannelRates.VenueID " +
                        "inner join SdRoomTypes WITH (NOLOCK) ON SdMonthRates.ProductTypeID = SdRoomTypes.ProductTypeID AND SdMonthRates.VenueID = SdRoomTypes.VenueID " +
                        "inner join SdRooms WITH (NOLOCK) ON SdRooms.ProductTypeID = SdRoomTypes.ProductTypeID AND SdRooms.VenueID = SdRoomTypes.VenueID " +
                        "inner join SxChannelRooms WITH (NOLOCK) ON SdRooms.ProductID = SxChannelRooms.ProductID AND SxChannelRooms.VenueID = SdRooms.VenueID WHERE SxChannelRates.VenueID = " + pVenueID.ToString() + " AND SxChannelRates.RateNameID = " + pRateNameID.ToString()
                        + " AND SdMonthRates.IsActive = " + SdlDB.SQLBoolean(true)
                        + " AND ((SdMonthRates.YearVal > YEAR(GETDATE())) OR ((SdMonthRates.YearVal = YEAR(GETDATE())) AND (SdMonthRates.MonthVal >= MONTH(GETDATE()))))"
                        + " AND SdRoomTypes.ProductTypeID IS NOT NULL AND SxChannelRooms.ChannelPropertyID" + (pChannelPropertyID > 0 ? "=" + pChannelPropertyID.ToString() : " IS NULL") + " GROUP BY SdRoomTypes.ProductTypeID " +
                        "OPEN tnames_cursor " +
                        "DECLARE @ProductTypeID INT " +
                        "FETCH NEXT FROM tnames_cursor INTO @ProductTypeID " +
                        "WHILE(@@FETCH_STATUS <> -1) " +
                        "BEGIN " +
                        "IF(@@FETCH_STATUS <> -2) " +
                        "BEGIN " +
                        "INSERT INTO SxRateCodes (VenueID, ChannelID, RateNameID, ChannelPropertyID, ProductTypeID, RateCode) VALUES (" + pVenueID.ToString() + "," + pChannelID.ToString() + "," + pRateNameID.ToString() + "," + (pChannelPropertyID > 0 ? pChannelPropertyID.ToString() : "NULL") + ",@ProductTypeID,CAST(@RateCode AS varchar(20))) " +
                        "END " +
                        "FETCH NEXT FROM tnames_cursor INTO @ProductTypeID " +
                        "END " +
                        "CLOSE tnames_cursor " +
                        "DEALLOCATE tnames_cursor " +
                        "END";
                        using (SqlCommand saveCmd = new SqlCommand(SQLSTR, saveConn))
                        {
                            saveCmd.Transaction = tran;
                            saveCmd.Parameters.Add("@RateCode", SqlDbType.NVarChar).Value = pRateCode;
                            // ExecuteNonQuery runs the whole BEGIN ... END batch, cursor loop
                            // included, as one command inside the transaction; the cursor is
                            // closed and deallocated at its end.
                            saveCmd.ExecuteNonQuery();
                        }

                        tran.Commit();
                    }
                    catch (Exception ex1)
                    {
                        // The rollback happens before the exception is rethrown. The outer catch
                        // then logs it again and wraps it.
                        if (tran != null) tran.Rollback();
                        SdlDB.WriteLog(ex1, pVenueID, SdlDB.LogType.System);
                        throw ex1;
                    }
                }
                // Reached only after Commit, since any failure leaves through the catch blocks.
                return true;
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Error saving Booking.Com Rate Codes", ex);
            }

        }

        /// <summary>
        /// Bundles the rates into RateCodes if they are the same
        /// </summary>
        /// <returns>How many rates per rate code there are</returns>
        public static List<BundleMessage> bundleRatesPerRateCode(RateValues[] pRates, int pChannelID, int pMaxDays = -1)
        {
            List<RateValues> results;
            return bundleRatesPerRateCode(pRates, pChannelID, out results, pMaxDays);
        }

        /// <summary>
        /// Bundles the rates into RateCodes if they are the same
        /// </summary>
        /// <returns>How many rates per rate code there are</returns>
        public static List<BundleMessage> bundleRatesPerRateCode(RateValues[] pRates, int pChannelID, out List<RateValues> outBundledRateValues, int pMaxDays = -1)
        {
            outBundledRateValues = new List<RateValues>();

            int maxDays;

            // A positive pMaxDays overrides the channel's own maximum.
            if (pMaxDays > 0)
            {
                maxDays = pMaxDays;
            }
            else
            {
                // Otherwise the channel's own limit from RateRule is used.
                maxDays = RateRule.getMaxDays(pChannelID);
            }
            List<BundleMessage> rates = new List<BundleMessage>();
            // newRate is a struct, so rates.Add stores a copy; later changes to newRate's scalar
            // fields do not alter bundles already added, though day arrays may be shared.
            BundleMessage newRate = new BundleMessage();
            bool newBundle = true;
            // pRates must hold at least one element, and all of them must share the first
            // element's venue and rate name for the inclusive flag to be correct.
            bool rateNameIsPackageInclusive = SdhRateNames.IsPackageInclusive(pRates[0].mVenueID, pRates[0].mRateNameID);
            for (int i = 0; i < pRates.Length; i++)
            {
                // Past months are skipped. If the last element is skipped, newBundle is set so the
                // bundle still open is added.
                if ((pRates[i].mMonth < DateTime.Today.Month && pRates[i].mYear == DateTime.Today.Year) || pRates[i].mYear < DateTime.Today.Year) // dont send up past rates
                {
                    if (i + 1 >= pRates.Length)
                    {
                        newBundle = true;
                    }
                    else
                    {
                        continue;
                    }
                }
                else if ((new DateTime(pRates[i].mYear, pRates[i].mMonth, 1) - DateTime.Today.Date).Days > maxDays)
                {
                    if (i + 1 >= pRates.Length)
                    {
                        newBundle = true;
                    }
                    else
                    {
                        continue;
                    }
                }
                else
                {
                    outBundledRateValues.Add(pRates[i]);

                    if (newBundle)
                    {
                        newRate = new BundleMessage();
                        // true starts a new bundle from this month, beginning today if the month
                        // has already started, and sets the bundle's IDs and flags from this row.
                        setRateBundleMessage(ref newRate, pRates[i], true, maxDays, rateNameIsPackageInclusive);
                        newBundle = false;
                    }
                }

                // This decides whether the next element can extend the current bundle. It must
                // have the same room type, rate name and rate type, be the next calendar month,
                // and fit within maxDays.
                while (true)
                {
                    if (newBundle)
                    {
                        rates.Add(newRate);
                        break;
                    }
                    else if (i + 1 >= pRates.Length)
                    {
                        newBundle = true;
                    }
                    else
                    {
                        if (pRates[i + 1].mProductTypeID != newRate.ProductTypeID
                        || pRates[i + 1].mRateNameID != newRate.RateNameID)
                        {
                            newBundle = true;
                        }
                        else if (pRates[i + 1].mRateType != newRate.RateType)
                        {
                            newBundle = true;
                        }
                        else if (new DateTime(pRates[i + 1].mYear, pRates[i + 1].mMonth, 1).Date != new DateTime(newRate.EndDate.Year, newRate.EndDate.Month, 1).AddMonths(1).Date)// dont bundle if not within the same month
                        {
                            newBundle = true;
                        }
                        else if ((newRate.EndDate.AddDays(DateTime.DaysInMonth(pRates[i + 1].mYear, pRates[i + 1].mMonth)) - newRate.StartDate).Days > maxDays)
                        {// if it's more than the maxdays, then break for the max days
                            // A bundle already at maxDays is closed. Otherwise the next month is
                            // added in part, trimmed by setRateBundleMessage.
                            if ((newRate.EndDate - newRate.StartDate).Days >= maxDays)
                            {
                                newBundle = true;
                            }
                            else
                            {
                                break;// check next date in rate
                            }
                        }
                        else
                        {
                            break;// check next date in rate
                        }
                    }
                }

                // When the bundle stays open, the next element is merged now. The loop still
                // visits that element, so it is added to outBundledRateValues.
                if (!newBundle)
                {
                    // pNewBundle false appends the next month's days, trimmed to maxDays, and
                    // moves EndDate forward.
                    setRateBundleMessage(ref newRate, pRates[i + 1], false, maxDays, rateNameIsPackageInclusive);
                }
            }
            return rates;
        }

        /// <summary>
        /// Takes one BundleMessage with per-day arrays from StartDate to EndDate and returns the
        /// bundles to send: package extras are added to the prices first, then days are grouped by
        /// equal price or by weekday, and finally bundles are cut to the channel's day limit.
        /// </summary>
        public static List<BundleMessage> bundleRates(BundleMessage pRate, int pChannelID, bool pWeekDayRates = false, int pMaxDays = 0, int pMaxPax = 0, bool pIsGoogleHotels = false)
        {
            // rate is a copy of pRate sharing the same arrays, as does the caller's message, so
            // extras added through pRate also show in rate and in the caller's arrays;
            // convertPPRateToSliding gives rate new sliding arrays that pRate does not see.
            BundleMessage rate = pRate;
            // days counts both ends of the range, so 1 to 3 Jan gives 3.
            int days = (pRate.EndDate - pRate.StartDate).Days + 1;
            // Get Extras
            if (pRate.IsPackage && !pRate.IsPackageInclusive)
            {
                // Extras apply to non-unit rates, and to unit rates only for Google Hotels.
                if (pRate.RateType != (int)SdlDB.RateTypeConsts.perUnit                
                || (pRate.RateType == (int)SdlDB.RateTypeConsts.perUnit && pIsGoogleHotels))               
                {
                    // Extras are loaded once, for every month from the start date's month on.
                    RateValues[] extras = getPackageExtras(pRate.VenueID, pRate.RateNameID, pRate.StartDate);
                    if (extras != null && extras.Length > 0)
                    {
                        // Each day i is matched to the extra row of its own month, so a range
                        // crossing into the next month takes that month's extra prices.
                        for (int i = 0; i < days; i++)
                        {
                            foreach (RateValues extra in extras)
                            {
                                if (extra.mMonth == pRate.StartDate.AddDays(i).Month)
                                {
                                    if (extra.mYear == pRate.StartDate.AddDays(i).Year)
                                    {
                                        // j is the zero-based day of the month for day i. It
                                        // indexes the extra's 31-day arrays.
                                        int j = (pRate.StartDate.AddDays(i) - (new DateTime(pRate.StartDate.AddDays(i).Year, pRate.StartDate.AddDays(i).Month, 1))).Days;
                                        if (j >= 0)
                                        {// one day in month
                                            // The pair of the rate's type and the extra's type
                                            // picks which columns change; pairs without a case,
                                            // such as a sliding rate with a unit extra, add
                                            // nothing.
                                            switch (pRate.RateType)
                                            {
                                                case (int)SdlDB.RateTypeConsts.Sliding:
                                                    switch (extra.mRateType)
                                                    {
                                                        // A per-person extra is added once to every sliding
                                                        // occupancy column, so each occupancy pays the same
                                                        // amount per night.
                                                        case (int)SdlDB.RateTypeConsts.perPerson:
                                                            pRate.mSingle[i] += extra.mAdultpp[j];
                                                            pRate.mSharing[i] += extra.mAdultpp[j];
                                                            pRate.mExtraAdult[i] += extra.mAdultpp[j];
                                                            pRate.mAdult4[i] += extra.mAdultpp[j];
                                                            pRate.mAdult5[i] += extra.mAdultpp[j];
                                                            pRate.mAdult6[i] += extra.mAdultpp[j];
                                                            pRate.mAdult7[i] += extra.mAdultpp[j];
                                                            pRate.mAdult8[i] += extra.mAdultpp[j];
                                                            pRate.mAdult9p[i] += extra.mAdultpp[j];
                                                            break;
                                                        case (int)SdlDB.RateTypeConsts.Sliding:
                                                            // Sliding extras add column by column, so single
                                                            // occupancy gains the extra's single price, sharing
                                                            // its sharing price, and so on.
                                                            pRate.mSingle[i] += extra.mSingle[j];
                                                            pRate.mSharing[i] += extra.mSharing[j];
                                                            pRate.mExtraAdult[i] += extra.mExtraAdult[j];
                                                            pRate.mAdult4[i] += extra.mAdult4[j];
                                                            pRate.mAdult5[i] += extra.mAdult5[j];
                                                            pRate.mAdult6[i] += extra.mAdult6[j];
                                                            pRate.mAdult7[i] += extra.mAdult7[j];
                                                            pRate.mAdult8[i] += extra.mAdult8[j];
                                                            pRate.mAdult9p[i] += extra.mAdult9p[j];
                                                            break;
                                                    }
                                                    break;
                                                case (int)SdlDB.RateTypeConsts.perPerson:
                                                    switch (extra.mRateType)
                                                    {
                                                        case (int)SdlDB.RateTypeConsts.perPerson:
                                                            // A per-person extra on a per-person rate adds to
                                                            // the adult price only.
                                                            pRate.mAdultpp[i] += extra.mAdultpp[j];
                                                            break;
                                                        case (int)SdlDB.RateTypeConsts.Sliding:
                                                            // convert rate to sliding
                                                            if (rate.RateType != (int)SdlDB.RateTypeConsts.Sliding)
                                                            {
                                                                // The first sliding extra converts rate once; its
                                                                // new sliding arrays start from the adult per-person
                                                                // price of each day, and the extra is then added on
                                                                // top.
                                                                convertPPRateToSliding(ref rate, days);
                                                            }
                                                            // add to sliding rate
                                                            rate.mSingle[i] += extra.mSingle[j];
                                                            rate.mSharing[i] += extra.mSharing[j];
                                                            rate.mExtraAdult[i] += extra.mExtraAdult[j];
                                                            rate.mAdult4[i] += extra.mAdult4[j];
                                                            rate.mAdult5[i] += extra.mAdult5[j];
                                                            rate.mAdult6[i] += extra.mAdult6[j];
                                                            rate.mAdult7[i] += extra.mAdult7[j];
                                                            rate.mAdult8[i] += extra.mAdult8[j];
                                                            rate.mAdult9p[i] += extra.mAdult9p[j];
                                                            break;
                                                    }
                                                    break;
                                                case (int)SdlDB.RateTypeConsts.perUnit:
                                                    switch (extra.mRateType)
                                                    {
                                                        case (int)SdlDB.RateTypeConsts.perUnit:
                                                            // Only days where the extra's quantity is 0 are
                                                            // added; an extra of 120 with quantity 0 raises that
                                                            // day's room price by 120, and any other quantity
                                                            // adds nothing.
                                                            if (pIsGoogleHotels)
                                                            {       
                                                                // Product has no rate type, so add product to room, not individually
                                                                // |! This works if the "quantity" is not calculated!!
                                                                rate.mUnit[i] += extra.mQuantity[j] == 0 ? extra.mUnit[j] : 0;
                                                            }                                                 
                                                            break;
                                                        case (int)SdlDB.RateTypeConsts.perPerson:

                                                            if (pIsGoogleHotels)
                                                            {
                                                                // Product has no rate type, so add product to room, not individually
                                                                // |! This works if the "quantity" is not calculated!!
                                                                if (rate.mProductpp == null)
                                                                {
                                                                    // The product array is created once at the bundle
                                                                    // length, with zeros for days that have no extra.
                                                                    rate.mProductpp = new decimal[days];
                                                                    for (int k = 0; k < days; k++)
                                                                    {
                                                                        rate.mProductpp[k] = 0;
                                                                    }
                                                                }
                                                                // mProductpp is later copied per bundle into
                                                                // Productpp by the BundleMessage overload of
                                                                // setRateBundleMessage for unit rates.
                                                                rate.mProductpp[i] += extra.mQuantity[j] == 0 ? extra.mAdultpp[j] : 0;
                                                            }
                                                            break;
                                                    }
                                                    break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            List<BundleMessage> rates = new List<BundleMessage>();
            BundleMessage newRate = new BundleMessage();
            // Weekday bundling groups days by weekday and price, while plain bundling groups
            // consecutive days with equal prices.
            if (pWeekDayRates)
            {
                rates = bundleWeekDayRates(rate, days, pChannelID);
            }
            else
            {
                rates = bundleRates(rate, days, pChannelID);
            }

            List<BundleMessage> resRates = new List<BundleMessage>();

            // Check for max days for channel for all rate types
            // For the range limited channel, break them up into spans of 360days
            int maxDays = pMaxDays > 0 ? pMaxDays : RateRule.getMaxDays(pChannelID);
            // A maximum of zero or less returns the bundles unchanged.
            if (maxDays > 0)
            {
                if (pChannelID == (int)SdlDB.ChannelID.Expedia && pMaxPax > 0)
                {
                    // Expedia caps the day count by guest count: floor(5000 / pMaxPax) - 1. The
                    // division is integer division, so 5000 / 4 = 1250 gives 1249 days, and 5000 /
                    // 20 = 250 gives 249 days. The cap only applies when it is smaller than the
                    // channel's maximum.
                    int limitMaxDays = Convert.ToInt32(Math.Floor(Convert.ToDecimal(5000 / pMaxPax))) - 1;
                    if (limitMaxDays < maxDays)
                    {
                        maxDays = limitMaxDays;
                    }
                }
                for (int i = 0; i < rates.Count; i++)
                {
                    // Bundles that start after today plus maxDays are dropped. Bundles that end
                    // after it are cut to end there.
                    if (rates[i].StartDate > DateTime.Today.AddDays(maxDays))
                    {
                        continue;
                    }
                    else if (rates[i].EndDate > DateTime.Today.AddDays(maxDays))
                    {
                        // newRate is a copy, so setting its EndDate leaves rates[i] unchanged.
                        newRate = rates[i];
                        newRate.EndDate = DateTime.Today.AddDays(maxDays);
                        if (pChannelID == mRangeSplitChannelID)
                        {
                            // For a span of days 0 to 799, the loop adds 0 to 360 and 361 to 721,
                            // and the check below adds 722 to 799 as the last piece.
                            DateTime end = newRate.EndDate;
                            // start off the range span until the new rate has an end date lower than 360
                            while ((end - newRate.StartDate).Days > 360)
                            {
                                // set the start and end dates (N.B. 360 days = 361 days)
                                newRate.EndDate = newRate.StartDate.AddDays(360);
                                resRates.Add(newRate);
                                // Get new dates
                                newRate.StartDate = newRate.EndDate.AddDays(1);
                            }
                            // This adds the last partial span only if its start has not passed the
                            // original end. A range that splits exactly into full spans gets
                            // nothing extra.
                            if ((end - newRate.StartDate).Days >= 0)
                            {
                                newRate.EndDate = end;
                                resRates.Add(newRate);
                            }// else leave, nothing more to do
                        }
                        else
                        {
                            resRates.Add(newRate);
                        }
                    }
                    else
                    {
                        // Bundles inside the cutoff are kept whole, except that the range-split
                        // channel still divides any span longer than 361 days.
                        if (pChannelID == mRangeSplitChannelID)
                        {
                            if ((rates[i].EndDate - rates[i].StartDate).Days > 360)
                            {
                                newRate = rates[i];
                                // start off the range span until the new rate has an end date lower than 360
                                while ((rates[i].EndDate - newRate.StartDate).Days > 360)
                                {
                                    // set the start and end dates (N.B. 360 days = 361 days)
                                    newRate.EndDate = newRate.StartDate.AddDays(360);
                                    resRates.Add(newRate);
                                    // Get new dates
                                    newRate.StartDate = newRate.EndDate.AddDays(1);
                                }
                                if ((rates[i].EndDate - newRate.StartDate).Days >= 0)
                                {
                                    newRate.EndDate = rates[i].EndDate;
                                    resRates.Add(newRate);
                                }// else leave, nothing more to do
                            }
                            else
                            {
                                resRates.Add(rates[i]);
                            }
                        }
                        else
                        {
                            resRates.Add(rates[i]);
                        }
                    }
                }
            }
            else
            {
                resRates = rates;
            }
            return resRates;
        }

        /// <summary>
        /// The sliding arrays are recreated at pDays length and set to the per-person price, so any
        /// earlier sliding values are replaced.
        /// </summary>
        private static void convertPPRateToSliding(ref BundleMessage rate, int pDays)
        {
            // mChild1 and the per-person arrays are left as they are, so mAdultpp still holds the
            // old price. pDays must not exceed mAdultpp's length.
            rate.RateType = (int)SdlDB.RateTypeConsts.Sliding;
            rate.mSingle = new decimal[pDays];
            rate.mSharing = new decimal[pDays];
            rate.mExtraAdult = new decimal[pDays];
            rate.mAdult4 = new decimal[pDays];
            rate.mAdult5 = new decimal[pDays];
            rate.mAdult6 = new decimal[pDays];
            rate.mAdult7 = new decimal[pDays];
            rate.mAdult8 = new decimal[pDays];
            rate.mAdult9p = new decimal[pDays];
            for (int i = 0; i < pDays; i++)
            {
                rate.mSingle[i] += rate.mAdultpp[i];
                rate.mSharing[i] += rate.mAdultpp[i];
                rate.mExtraAdult[i] += rate.mAdultpp[i];
                rate.mAdult4[i] += rate.mAdultpp[i];
                rate.mAdult5[i] += rate.mAdultpp[i];
                rate.mAdult6[i] += rate.mAdultpp[i];
                rate.mAdult7[i] += rate.mAdultpp[i];
                rate.mAdult8[i] += rate.mAdultpp[i];
                rate.mAdult9p[i] += rate.mAdultpp[i];
            }
        }

        /// <summary>
        /// Creates a bundle of WeekDayRates if there are rates that match the day arrangement
        /// </summary>
        /// <param name="pRate"></param>
        /// <param name="pDays"></param>
        private static List<BundleMessage> bundleWeekDayRates(BundleMessage pRate, int pDays, int pChannelID)
        {
            // i is both the day offset from StartDate and the array index, so pRate's arrays must
            // start at StartDate and hold at least pDays entries.
            bool newBundle = true;
            List<BundleMessage> rates = new List<BundleMessage>();
            BundleMessage newRate = new BundleMessage();
            newRate.StartDate = pRate.StartDate;
            DateTime effectiveDate = pRate.StartDate;
            for (int i = 0; i < pDays; i++)
            {
                // Past days and days with no price are skipped, so a gap splits the range.
                if (effectiveDate.AddDays(i).Date < DateTime.Today.Date)
                {
                    continue;
                }
                switch (pRate.RateType)
                {
                    case (int)SdlDB.RateTypeConsts.perUnit:
                        if (pRate.mUnit[i] == 0)
                        {
                            continue;
                        }
                        break;
                    case (int)SdlDB.RateTypeConsts.perPerson:
                        if (pRate.mAdultpp[i] == 0)
                        {
                            continue;
                        }
                        break;
                    case (int)SdlDB.RateTypeConsts.Sliding:
                        // Adult9p is not part of the zero test, so a day priced only in that
                        // column is skipped.
                        if (pRate.mSingle[i] == 0
                        && pRate.mSharing[i] == 0
                        && pRate.mExtraAdult[i] == 0
                        && pRate.mAdult4[i] == 0
                        && pRate.mAdult5[i] == 0
                        && pRate.mAdult6[i] == 0
                        && pRate.mAdult7[i] == 0
                        && pRate.mAdult8[i] == 0)
                        {
                            continue;
                        }
                        break;
                }

                // A day whose weekday is already in the bundle at a different price closes the
                // bundle on the day before. The loop then runs again with newBundle set, and this
                // day starts the next bundle.
                while (true)
                {
                    // The first priced day, and each day after a close, opens a bundle whose
                    // weekday list holds this day alone.
                    if (newBundle)
                    {
                        setRateBundleMessage(ref newRate, pRate, i, true);
                        newBundle = false;
                        newRate.StartDate = effectiveDate.AddDays(i);
                        break;
                    }
                    else
                    {
                        bool contains = false;
                        switch (pRate.RateType)
                        {
                            case (int)SdlDB.RateTypeConsts.perUnit:
                                if (newRate.WeekDayRates != null && newRate.WeekDayRates.Count > 0)
                                {
                                    for (int j = 0; j < newRate.WeekDayRates.Count; j++)
                                    {
                                        // A listed weekday at the same price just continues. If
                                        // Monday is listed at 100, the next Monday at 100 stays in
                                        // the bundle, while the next Monday at 110 closes it on
                                        // Sunday.
                                        if (newRate.WeekDayRates[j].DayOfWeeks.Exists(D => D == effectiveDate.AddDays(i).DayOfWeek))
                                        {
                                            contains = true;
                                            if (newRate.WeekDayRates[j].Unit != pRate.mUnit[i])
                                            {
                                                newRate.EndDate = effectiveDate.AddDays(i - 1);
                                                rates.Add(newRate);
                                                newBundle = true;
                                                break;
                                            }
                                            break;
                                        }
                                        else if (newRate.WeekDayRates[j].Unit == pRate.mUnit[i])
                                        {
                                            if (newRate.WeekDayRates.Count > 1)
                                            {
                                                for (int k = 0; k < newRate.WeekDayRates.Count; k++)
                                                {
                                                    if (k != j)
                                                    {
                                                        if (newRate.WeekDayRates[k].DayOfWeeks.Exists(D => D == effectiveDate.AddDays(i).DayOfWeek))
                                                        {
                                                            newRate.EndDate = effectiveDate.AddDays(i - 1);
                                                            rates.Add(newRate);
                                                            newBundle = true;
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                            if (newBundle)
                                            {
                                                break;
                                            }
                                            contains = true;
                                            newRate.WeekDayRates[j].DayOfWeeks.Add(effectiveDate.AddDays(i).DayOfWeek);
                                            break;
                                        }
                                    }
                                }
                                // A weekday with a new price gets its own entry in WeekDayRates.
                                if (!contains && !newBundle)
                                {
                                    if (newRate.WeekDayRates == null || newRate.WeekDayRates.Count <= 0)
                                    {
                                        newRate.WeekDayRates = new List<WeekDayRates>();
                                    }
                                    WeekDayRates newDayRate = new WeekDayRates();
                                    newDayRate.Unit = pRate.mUnit[i];
                                    newDayRate.DayOfWeeks = new List<DayOfWeek>();
                                    newDayRate.DayOfWeeks.Add(effectiveDate.AddDays(i).DayOfWeek);
                                    newRate.WeekDayRates.Add(newDayRate);
                                }
                                break;
                            case (int)SdlDB.RateTypeConsts.perPerson:
                                if (newRate.WeekDayRates != null && newRate.WeekDayRates.Count > 0)
                                {
                                    for (int j = 0; j < newRate.WeekDayRates.Count; j++)
                                    {
                                        // Same steps as the unit case, comparing the adult
                                        // per-person price.
                                        if (newRate.WeekDayRates[j].DayOfWeeks.Exists(D => D == effectiveDate.AddDays(i).DayOfWeek))
                                        {
                                            contains = true;
                                            if (newRate.WeekDayRates[j].Adultpp != pRate.mAdultpp[i])
                                            {
                                                newRate.EndDate = effectiveDate.AddDays(i - 1);
                                                rates.Add(newRate);
                                                newBundle = true;
                                                break;
                                            }
                                            break;
                                        }
                                        else if (newRate.WeekDayRates[j].Adultpp == pRate.mAdultpp[i])
                                        {
                                            if (newRate.WeekDayRates.Count > 1)
                                            {
                                                for (int k = 0; k < newRate.WeekDayRates.Count; k++)
                                                {
                                                    if (k != j)
                                                    {
                                                        if (newRate.WeekDayRates[k].DayOfWeeks.Exists(D => D == effectiveDate.AddDays(i).DayOfWeek))
                                                        {
                                                            newRate.EndDate = effectiveDate.AddDays(i - 1);
                                                            rates.Add(newRate);
                                                            newBundle = true;
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                            if (newBundle)
                                            {
                                                break;
                                            }
                                            contains = true;
                                            newRate.WeekDayRates[j].DayOfWeeks.Add(effectiveDate.AddDays(i).DayOfWeek);
                                            break;
                                        }
                                    }
                                }
                                if (!contains && !newBundle)
                                {
                                    if (newRate.WeekDayRates == null || newRate.WeekDayRates.Count <= 0)
                                    {
                                        newRate.WeekDayRates = new List<WeekDayRates>();
                                    }
                                    WeekDayRates newDayRate = new WeekDayRates();
                                    newDayRate.Adultpp = pRate.mAdultpp[i];
                                    newDayRate.DayOfWeeks = new List<DayOfWeek>();
                                    newDayRate.DayOfWeeks.Add(effectiveDate.AddDays(i).DayOfWeek);
                                    newRate.WeekDayRates.Add(newDayRate);
                                }
                                break;
                            case (int)SdlDB.RateTypeConsts.Sliding:
                                if (newRate.WeekDayRates != null && newRate.WeekDayRates.Count > 0)
                                {
                                    for (int j = 0; j < newRate.WeekDayRates.Count; j++)
                                    {
                                        if (newRate.WeekDayRates[j].DayOfWeeks.Exists(D => D == effectiveDate.AddDays(i).DayOfWeek))
                                        {
                                            contains = true;
                                            // A listed weekday stays only if single, sharing and
                                            // every adult column through Adult9p match; child
                                            // prices are not compared.
                                            if (newRate.WeekDayRates[j].Single != pRate.mSingle[i])
                                            {
                                                newRate.EndDate = effectiveDate.AddDays(i - 1);
                                                rates.Add(newRate);
                                                newBundle = true;
                                                break;
                                            }
                                            if (newRate.WeekDayRates[j].Sharing != pRate.mSharing[i])
                                            {
                                                newRate.EndDate = effectiveDate.AddDays(i - 1);
                                                rates.Add(newRate);
                                                newBundle = true;
                                                break;
                                            }
                                            if (newRate.WeekDayRates[j].ExtraAdult != pRate.mExtraAdult[i])
                                            {
                                                newRate.EndDate = effectiveDate.AddDays(i - 1);
                                                rates.Add(newRate);
                                                newBundle = true;
                                                break;
                                            }
                                            if (newRate.WeekDayRates[j].Adult4 != pRate.mAdult4[i])
                                            {
                                                newRate.EndDate = effectiveDate.AddDays(i - 1);
                                                rates.Add(newRate);
                                                newBundle = true;
                                                break;
                                            }
                                            if (newRate.WeekDayRates[j].Adult5 != pRate.mAdult5[i])
                                            {
                                                newRate.EndDate = effectiveDate.AddDays(i - 1);
                                                rates.Add(newRate);
                                                newBundle = true;
                                                break;
                                            }
                                            if (newRate.WeekDayRates[j].Adult6 != pRate.mAdult6[i])
                                            {
                                                newRate.EndDate = effectiveDate.AddDays(i - 1);
                                                rates.Add(newRate);
                                                newBundle = true;
                                                break;
                                            }
                                            if (newRate.WeekDayRates[j].Adult7 != pRate.mAdult7[i])
                                            {
                                                newRate.EndDate = effectiveDate.AddDays(i - 1);
                                                rates.Add(newRate);
                                                newBundle = true;
                                                break;
                                            }
                                            if (newRate.WeekDayRates[j].Adult8 != pRate.mAdult8[i])
                                            {
                                                newRate.EndDate = effectiveDate.AddDays(i - 1);
                                                rates.Add(newRate);
                                                newBundle = true;
                                                break;
                                            }
                                            if (newRate.WeekDayRates[j].Adult9p != pRate.mAdult9p[i])
                                            {
                                                newRate.EndDate = effectiveDate.AddDays(i - 1);
                                                rates.Add(newRate);
                                                newBundle = true;
                                                break;
                                            }
                                            break;
                                        }
                                        else if (newRate.WeekDayRates[j].Single == pRate.mSingle[i])
                                        {
                                            if (newRate.WeekDayRates.Count > 1)
                                            {
                                                for (int k = 0; k < newRate.WeekDayRates.Count; k++)
                                                {
                                                    if (k != j)
                                                    {
                                                        if (newRate.WeekDayRates[k].DayOfWeeks.Exists(D => D == effectiveDate.AddDays(i).DayOfWeek))
                                                        {
                                                            newRate.EndDate = effectiveDate.AddDays(i - 1);
                                                            rates.Add(newRate);
                                                            newBundle = true;
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                            if (newBundle)
                                            {
                                                break;
                                            }
                                            contains = true;
                                            newRate.WeekDayRates[j].DayOfWeeks.Add(effectiveDate.AddDays(i).DayOfWeek);
                                            break;
                                        }
                                    }
                                }
                                if (!contains && !newBundle)
                                {
                                    if (newRate.WeekDayRates == null || newRate.WeekDayRates.Count <= 0)
                                    {
                                        newRate.WeekDayRates = new List<WeekDayRates>();
                                    }
                                    WeekDayRates newDayRate = new WeekDayRates();
                                    newDayRate.Child1 = pRate.mChild1[i];
                                    newDayRate.Single = pRate.mSingle[i];
                                    newDayRate.Sharing = pRate.mSharing[i];
                                    newDayRate.ExtraAdult = pRate.mExtraAdult[i];
                                    newDayRate.Adult4 = pRate.mAdult4[i];
                                    newDayRate.Adult5 = pRate.mAdult5[i];
                                    newDayRate.Adult6 = pRate.mAdult6[i];
                                    newDayRate.Adult7 = pRate.mAdult7[i];
                                    newDayRate.Adult8 = pRate.mAdult8[i];
                                    newDayRate.Adult9p = pRate.mAdult9p[i];
                                    newDayRate.Child1 = pRate.mChild1[i];
                                    newDayRate.DayOfWeeks = new List<DayOfWeek>();
                                    newDayRate.DayOfWeeks.Add(effectiveDate.AddDays(i).DayOfWeek);
                                    newRate.WeekDayRates.Add(newDayRate);
                                }
                                break;
                        }
                        if (newBundle)
                        {
                            // start a new bundle with this day
                            continue;
                        }
                        break;
                    }
                }
                // The last day always closes the bundle that is still open.
                if (i + 1 >= pDays)
                {
                    newRate.EndDate = effectiveDate.AddDays(i);
                    rates.Add(newRate);
                }
            }
            return rates;
        }

        /// <summary>
        /// Bundles the rates
        /// </summary>
        /// <param name="pRate"></param>
        /// <param name="pDays"></param>
        /// <returns></returns>
        private static List<BundleMessage> bundleRates(BundleMessage pRate, int pDays, int pChannelID)
        {
            // Groups consecutive priced days with equal prices into bundles. newBundle is true
            // only until the first bundle opens; later bundles are opened by the StartDate check
            // or by the reopen after a price change.
            bool newBundle = true;
            List<BundleMessage> rates = new List<BundleMessage>();
            BundleMessage newRate = new BundleMessage();
            newRate.StartDate = pRate.StartDate;
            DateTime effectiveDate = pRate.StartDate;
            for (int i = 0; i < pDays; i++)
            {
                if (effectiveDate.AddDays(i).Date < DateTime.Today.Date)
                {
                    continue;
                }
                switch (pRate.RateType)
                {
                    case (int)SdlDB.RateTypeConsts.perUnit:
                        if (pRate.mUnit[i] == 0)
                        {
                            continue;
                        }
                        break;
                    case (int)SdlDB.RateTypeConsts.perPerson:
                        if (pRate.mAdultpp[i] == 0)
                        {
                            continue;
                        }
                        break;
                    case (int)SdlDB.RateTypeConsts.Sliding:
                        if (pRate.mSingle[i] == 0
                        && pRate.mSharing[i] == 0
                        && pRate.mExtraAdult[i] == 0
                        && pRate.mAdult4[i] == 0
                        && pRate.mAdult5[i] == 0
                        && pRate.mAdult6[i] == 0
                        && pRate.mAdult7[i] == 0
                        && pRate.mAdult8[i] == 0)
                        {
                            continue;
                        }
                        break;
                }
                // StartDate == DateTime.MinValue means no bundle is open. The first priced day
                // opens one, and a single remaining day is sent as a one-day bundle.
                if (newRate.StartDate == DateTime.MinValue)// if new Rate
                {
                    setRateBundleMessage(ref newRate, pRate, i, false);
                    newRate.StartDate = effectiveDate.AddDays(i);
                    if (i + 1 >= pDays)
                    {
                        newRate.EndDate = effectiveDate.AddDays(i);
                        rates.Add(newRate);
                        continue;
                    }
                }
                // While the first bundle is open, it continues unless the next day has no price.
                // In that case it is closed as a one-day bundle.
                if (newBundle && (i + 1 < pDays))// only runs for the first bundle - refreshes the Start Date
                {
                    setRateBundleMessage(ref newRate, pRate, i, false);
                    newRate.StartDate = effectiveDate.AddDays(i);
                    newBundle = false;
                    switch (pRate.RateType)
                    {
                        case (int)SdlDB.RateTypeConsts.perUnit:
                            if (pRate.mUnit[i + 1] <= 0) // the next day is 0, so you create a bundle of the 1 day
                            {
                                newRate.EndDate = effectiveDate.AddDays(i);
                                rates.Add(newRate);
                                newRate.StartDate = DateTime.MinValue;
                                continue;
                            }
                            continue;
                        case (int)SdlDB.RateTypeConsts.perPerson:
                            if (pRate.mAdultpp[i + 1] <= 0) // the next day is 0, so you create a bundle of the 1 day
                            {
                                newRate.EndDate = effectiveDate.AddDays(i);
                                rates.Add(newRate);
                                newRate.StartDate = DateTime.MinValue;
                                continue;
                            }
                            continue;
                        case (int)SdlDB.RateTypeConsts.Sliding:
                            if (pRate.mSingle[i + 1] == 0
                            && pRate.mSharing[i + 1] == 0
                            && pRate.mExtraAdult[i + 1] == 0
                            && pRate.mAdult4[i + 1] == 0
                            && pRate.mAdult5[i + 1] == 0
                            && pRate.mAdult6[i + 1] == 0
                            && pRate.mAdult7[i + 1] == 0
                            && pRate.mAdult8[i + 1] == 0)
                            {
                                newRate.EndDate = effectiveDate.AddDays(i);
                                rates.Add(newRate);
                                newRate.StartDate = DateTime.MinValue;
                                continue;
                            }
                            continue;
                        default:
                            continue;
                    }
                }
                // Unit prices 100, 100, 120, 120 over days 0 to 3: day 0 opens at 100, day 1
                // matches, day 2 differs and closes days 0 to 1, then reopens at 120, and day 3,
                // the last, closes days 2 to 3.
                switch (pRate.RateType)
                {
                    case (int)SdlDB.RateTypeConsts.perUnit:
                        if (i + 1 < pDays)
                        {
                            // A matching price extends the bundle. When the next day has no price,
                            // the bundle ends today.
                            if (pRate.mUnit[i] == newRate.Unit)
                            {
                                if (pRate.mUnit[i + 1] > 0)
                                {
                                    continue;
                                }
                                else
                                {
                                    newRate.EndDate = effectiveDate.AddDays(i);
                                    rates.Add(newRate);
                                    newRate.StartDate = DateTime.MinValue;
                                    continue;
                                }
                            }
                            else
                            {
                                // A changed price closes the bundle on the day before. The add and
                                // reopen below then start a new bundle at this day.
                                newRate.EndDate = effectiveDate.AddDays(i - 1);
                            }
                        }
                        else
                        {
                            // On the last day a matching price only moves EndDate; the add below
                            // stores the bundle.
                            if (pRate.mUnit[i] == newRate.Unit)
                            {
                                newRate.EndDate = effectiveDate.AddDays(i);
                            }
                            else
                            {
                                // On the last day with a changed price, the earlier days are
                                // closed and the last day is sent as a bundle of its own.
                                if (pDays > 1)
                                {
                                    newRate.EndDate = effectiveDate.AddDays(i - 1);
                                    rates.Add(newRate);
                                    newRate.StartDate = effectiveDate.AddDays(i);
                                }
                                setRateBundleMessage(ref newRate, pRate, i, false);
                                newRate.EndDate = effectiveDate.AddDays(i);
                            }
                        }
                        // This stores the bundle just closed; when days remain, newRate reopens at
                        // day i with day i's price.
                        rates.Add(newRate);
                        if (i + 1 < pDays)
                        {
                            newRate.StartDate = effectiveDate.AddDays(i);
                            setRateBundleMessage(ref newRate, pRate, i, false);
                        }
                        break;
                    // Same steps as the unit case, comparing the adult per-person price.
                    case (int)SdlDB.RateTypeConsts.perPerson:
                        if (i + 1 < pDays)
                        {
                            if (pRate.mAdultpp[i] == newRate.Adultpp)
                            {
                                if (pRate.mAdultpp[i + 1] > 0)
                                {
                                    continue;
                                }
                                else
                                {
                                    newRate.EndDate = effectiveDate.AddDays(i);
                                    rates.Add(newRate);
                                    newRate.StartDate = DateTime.MinValue;
                                    continue;
                                }
                            }
                            else
                            {
                                newRate.EndDate = effectiveDate.AddDays(i - 1);
                            }
                        }
                        else
                        {
                            if (pRate.mAdultpp[i] == newRate.Adultpp)
                            {
                                newRate.EndDate = effectiveDate.AddDays(i);
                            }
                            else
                            {
                                if (pDays > 1)
                                {
                                    newRate.EndDate = effectiveDate.AddDays(i - 1);
                                    rates.Add(newRate);
                                    newRate.StartDate = effectiveDate.AddDays(i);
                                }
                                setRateBundleMessage(ref newRate, pRate, i, false);
                                newRate.EndDate = effectiveDate.AddDays(i);
                            }
                        }
                        rates.Add(newRate);
                        if (i + 1 < pDays)
                        {
                            newRate.StartDate = effectiveDate.AddDays(i);
                            setRateBundleMessage(ref newRate, pRate, i, false);
                        }
                        break;
                    // Same steps again for sliding prices, comparing single, sharing, ExtraAdult
                    // and Adult4 to Adult8; Adult9p is not compared.
                    case (int)SdlDB.RateTypeConsts.Sliding:
                        if (i + 1 < pDays)
                        {
                            if (pRate.mSingle[i] == newRate.Single
                            && pRate.mSharing[i] == newRate.Sharing
                            && pRate.mExtraAdult[i] == newRate.ExtraAdult
                            && pRate.mAdult4[i] == newRate.Adult4
                            && pRate.mAdult5[i] == newRate.Adult5
                            && pRate.mAdult6[i] == newRate.Adult6
                            && pRate.mAdult7[i] == newRate.Adult7
                            && pRate.mAdult8[i] == newRate.Adult8)
                            {
                                // Any positive column on the next day keeps the bundle open.
                                if (pRate.mSingle[i + 1] > 0
                                || pRate.mSharing[i + 1] > 0
                                || pRate.mExtraAdult[i + 1] > 0
                                || pRate.mAdult4[i + 1] > 0
                                || pRate.mAdult5[i + 1] > 0
                                || pRate.mAdult6[i + 1] > 0
                                || pRate.mAdult7[i + 1] > 0
                                || pRate.mAdult8[i + 1] > 0)
                                {
                                    continue;
                                }
                                else
                                {
                                    newRate.EndDate = effectiveDate.AddDays(i);
                                    rates.Add(newRate);
                                    newRate.StartDate = DateTime.MinValue;
                                    continue;
                                }
                            }
                            else
                            {
                                newRate.EndDate = effectiveDate.AddDays(i - 1);
                            }
                        }
                        else
                        {
                            if (pRate.mSingle[i] == newRate.Single
                            && pRate.mSharing[i] == newRate.Sharing
                            && pRate.mExtraAdult[i] == newRate.ExtraAdult
                            && pRate.mAdult4[i] == newRate.Adult4
                            && pRate.mAdult5[i] == newRate.Adult5
                            && pRate.mAdult6[i] == newRate.Adult6
                            && pRate.mAdult7[i] == newRate.Adult7
                            && pRate.mAdult8[i] == newRate.Adult8)
                            {
                                newRate.EndDate = effectiveDate.AddDays(i);
                            }
                            else
                            {
                                if (pDays > 1)
                                {
                                    newRate.EndDate = effectiveDate.AddDays(i - 1);
                                    rates.Add(newRate);
                                    newRate.StartDate = effectiveDate.AddDays(i);
                                }
                                setRateBundleMessage(ref newRate, pRate, i, false);
                                newRate.EndDate = effectiveDate.AddDays(i);
                            }
                        }
                        rates.Add(newRate);
                        if (i + 1 < pDays)
                        {
                            newRate.StartDate = effectiveDate.AddDays(i);
                            setRateBundleMessage(ref newRate, pRate, i, false);
                        }
                        break;
                }
            }
            return rates;
        }

        /// <summary>
        /// With pWeekDayRates, a new single-entry weekday list replaces any existing one. Without
        /// it, the flat prices are set. Restrictions and IDs are always copied.
        /// </summary>
        private static void setRateBundleMessage(ref BundleMessage message, BundleMessage rate, int i, bool pWeekDayRates)
        {
            // Day i is read from the source arrays, and its weekday is the source StartDate plus i
            // days.
            switch (rate.RateType)
            {
                case (int)SdlDB.RateTypeConsts.perUnit:
                    if (pWeekDayRates)
                    {
                        // create new list
                        message.WeekDayRates = new List<WeekDayRates>();
                        WeekDayRates day = new WeekDayRates();
                        day.Unit = rate.mUnit[i];
                        day.DayOfWeeks = new List<DayOfWeek>();
                        day.DayOfWeeks.Add(rate.StartDate.AddDays(i).DayOfWeek);
                        message.WeekDayRates.Add(day);
                    }
                    else
                    {
                        message.Unit = rate.mUnit[i];
                    }
                    if (rate.mProductpp != null)
                    {
                        message.Productpp = rate.mProductpp[i];
                    }
                    break;
                case (int)SdlDB.RateTypeConsts.perPerson:
                    if (pWeekDayRates)
                    {
                        // create new list
                        message.WeekDayRates = new List<WeekDayRates>();
                        WeekDayRates day = new WeekDayRates();
                        day.Adultpp = rate.mAdultpp[i];
                        day.DayOfWeeks = new List<DayOfWeek>();
                        day.DayOfWeeks.Add(rate.StartDate.AddDays(i).DayOfWeek);
                        message.WeekDayRates.Add(day);
                    }
                    else
                    {
                        message.Adultpp = rate.mAdultpp[i];
                    }
                    break;
                case (int)SdlDB.RateTypeConsts.Sliding:
                    if (pWeekDayRates)
                    {
                        // create new list
                        message.WeekDayRates = new List<WeekDayRates>();
                        WeekDayRates day = new WeekDayRates();
                        day.Child1 = rate.mChild1[i];
                        day.Single = rate.mSingle[i];
                        day.Sharing = rate.mSharing[i];
                        day.ExtraAdult = rate.mExtraAdult[i];
                        day.Adult4 = rate.mAdult4[i];
                        day.Adult5 = rate.mAdult5[i];
                        day.Adult6 = rate.mAdult6[i];
                        day.Adult7 = rate.mAdult7[i];
                        day.Adult8 = rate.mAdult8[i];
                        day.Adult9p = rate.mAdult9p[i];
                        day.DayOfWeeks = new List<DayOfWeek>();
                        day.DayOfWeeks.Add(rate.StartDate.AddDays(i).DayOfWeek);
                        message.WeekDayRates.Add(day);
                    }
                    else
                    {
                        message.Single = rate.mSingle[i];
                        message.Sharing = rate.mSharing[i];
                        message.ExtraAdult = rate.mExtraAdult[i];
                        message.Adult4 = rate.mAdult4[i];
                        message.Adult5 = rate.mAdult5[i];
                        message.Adult6 = rate.mAdult6[i];
                        message.Adult7 = rate.mAdult7[i];
                        message.Adult8 = rate.mAdult8[i];
                        message.Adult9p = rate.mAdult9p[i];
                    }
                    break;
            }
            // Closed, COA, COD and the stay limits are single values for the whole bundle, copied
            // from the source.
            message.Closed = rate.Closed;
            message.COA = rate.COA;
            message.COD = rate.COD;
            message.MaxLos = rate.MaxLos;
            message.MinLos = rate.MinLos;
            message.RateType = rate.RateType;
            message.ProductTypeID = rate.ProductTypeID;
            message.RateNameID = rate.RateNameID;
            message.VenueID = rate.VenueID;

            message.IsPackage = rate.IsPackage;
            message.IsPackageInclusive = rate.IsPackageInclusive;
        }

        /// <summary>
        /// Will bundle the rates into a bundle message, while there are more than MaxDays
        /// </summary>
        /// <param name="pRate"></param>
        /// <param name="pNewBundle"></param>
        /// <param name="pMaxDays"></param>
        private static void setRateBundleMessage(ref BundleMessage message, RateValues pRate, bool pNewBundle, int pMaxDays, bool pIsPackageInclusive)
        {
            int start = 0;
            // count starts at the real month length, so indexes past the month's end in the
            // 31-entry arrays are never read; a 30-day month gives 30.
            int count = DateTime.DaysInMonth(pRate.mYear, pRate.mMonth);
            if (!pNewBundle) // then it's a bundle
            {
                // On an extension, count is trimmed so the whole bundle never spans more than
                // pMaxDays. For example, a bundle from 1 Jan to 31 Mar covers 89 days. Adding a
                // 30-day April with pMaxDays = 100 would give 119, so count becomes 100 - 89 = 11
                // days.
                if ((message.EndDate.AddDays(count) - message.StartDate).Days > pMaxDays)
                {
                    // bundle up to max days
                    count = pMaxDays - (message.EndDate - message.StartDate).Days;
                }
            }
            else// new bundle
            {
                message.StartDate = new DateTime(pRate.mYear, pRate.mMonth, 1);
                // A month that has already started is cut to begin today. For example, on the 10th
                // of a 30-day month, start = 9 and count = 21. EndDate then becomes StartDate +
                // 20, which is the 30th.
                if (message.StartDate.Date < DateTime.Today.Date)
                {
                    message.StartDate = DateTime.Today.Date;
                    start = (DateTime.Today.Date - new DateTime(pRate.mYear, pRate.mMonth, 1)).Days;
                    count = count - start;
                }
            }
            // A new bundle is always filled. An extension is added only when it still fits in
            // pMaxDays and has at least one day left.
            if (pNewBundle || (message.EndDate.AddDays(count) - message.StartDate).Days <= pMaxDays && count > 0)
            {
                if (pNewBundle)
                {
                    // IDs and flags are set only when the bundle starts; merged months share them
                    // because bundleRatesPerRateCode checks room type, rate name and rate type
                    // before merging.
                    message.RateType = pRate.mRateType;
                    message.ProductTypeID = pRate.mProductTypeID;
                    message.RateNameID = pRate.mRateNameID;
                    message.VenueID = pRate.mVenueID;
                    message.ChannelID = pRate.mChannelID;
                    message.IsPackage = pRate.mIsPackage;
                    message.IsPackageInclusive = pIsPackageInclusive;
                    switch (pRate.mRateType)
                    {
                        case (int)SdlDB.RateTypeConsts.perUnit:
                            message.mUnit = new decimal[count];
                            // A full 31-day count reuses the source arrays instead of copying
                            // them. The message then shares those arrays with the RateValues row,
                            // so later writes to either one affect both.
                            if (count != 31)
                            {
                                for (int i = 0; i < count; i++)
                                {
                                    message.mUnit[i] = pRate.mUnit[i + start];
                                }
                            }
                            else
                            {
                                message.mUnit = pRate.mUnit;
                            }
                            break;
                        case (int)SdlDB.RateTypeConsts.perPerson:
                            message.mAdultpp = new decimal[count];
                            // Per-person bundles also copy mChild1 next to mAdultpp.
                            message.mChild1 = new decimal[count];
                            if (count != 31)
                            {
                                for (int i = 0; i < count; i++)
                                {
                                    message.mAdultpp[i] = pRate.mAdultpp[i + start];
                                    message.mChild1[i] = pRate.mChild1[i + start];
                                }
                            }
                            else
                            {
                                message.mAdultpp = pRate.mAdultpp;
                                message.mChild1 = pRate.mChild1;
                            }
                            break;
                        case (int)SdlDB.RateTypeConsts.Sliding:
                            message.mSingle = new decimal[count];
                            message.mSharing = new decimal[count];
                            message.mExtraAdult = new decimal[count];
                            message.mAdult4 = new decimal[count];
                            message.mAdult5 = new decimal[count];
                            message.mAdult6 = new decimal[count];
                            message.mAdult7 = new decimal[count];
                            message.mAdult8 = new decimal[count];
                            message.mAdult9p = new decimal[count];
                            message.mChild1 = new decimal[count];
                            if (count != 31)
                            {
                                for (int i = 0; i < count; i++)
                                {
                                    message.mSingle[i] = pRate.mSingle[i + start];
                                    message.mSharing[i] = pRate.mSharing[i + start];
                                    message.mExtraAdult[i] = pRate.mExtraAdult[i + start];
                                    message.mAdult4[i] = pRate.mAdult4[i + start];
                                    message.mAdult5[i] = pRate.mAdult5[i + start];
                                    message.mAdult6[i] = pRate.mAdult6[i + start];
                                    message.mAdult7[i] = pRate.mAdult7[i + start];
                                    message.mAdult8[i] = pRate.mAdult8[i + start];
                                    message.mAdult9p[i] = pRate.mAdult9p[i + start];
                                    message.mChild1[i] = pRate.mChild1[i + start];
                                }
                            }
                            else
                            {
                                message.mSingle = pRate.mSingle;
                                message.mSharing = pRate.mSharing;
                                message.mExtraAdult = pRate.mExtraAdult;
                                message.mAdult4 = pRate.mAdult4;
                                message.mAdult5 = pRate.mAdult5;
                                message.mAdult6 = pRate.mAdult6;
                                message.mAdult7 = pRate.mAdult7;
                                message.mAdult8 = pRate.mAdult8;
                                message.mAdult9p = pRate.mAdult9p;
                                message.mChild1 = pRate.mChild1;
                            }
                            break;
                    }
                }
                else
                {
                    switch (pRate.mRateType)
                    {
                        case (int)SdlDB.RateTypeConsts.perUnit:
                            // origUnit holds the old days followed by the new ones; a 31-day
                            // January plus a 28-day February gives 59 entries.
                            decimal[] origUnit = new decimal[message.mUnit.Length + count];
                            decimal[] newUnit = new decimal[count];
                            if (count != 31)
                            {
                                // Extension months are always read from day 1, because an appended
                                // month is never the current, partly passed one.
                                for (int i = 0; i < count; i++)
                                {
                                    newUnit[i] = pRate.mUnit[i];
                                }
                            }
                            else
                            {
                                // A full 31-day count takes pRate's array itself, but its values
                                // are then copied into the combined array, so the message does not
                                // share it here.
                                newUnit = pRate.mUnit;
                            }
                            Array.Copy(message.mUnit, 0, origUnit, 0, message.mUnit.Length);
                            Array.Copy(newUnit, 0, origUnit, message.mUnit.Length, newUnit.Length);
                            message.mUnit = origUnit;
                            break;
                        case (int)SdlDB.RateTypeConsts.perPerson:
                            decimal[] origAdultpp = new decimal[message.mAdultpp.Length + count];
                            decimal[] newAdultpp = new decimal[count];
                            if (count != 31)
                            {
                                for (int i = 0; i < count; i++)
                                {
                                    newAdultpp[i] = pRate.mAdultpp[i];
                                }
                            }
                            else
                            {
                                newAdultpp = pRate.mAdultpp;
                            }
                            Array.Copy(message.mAdultpp, 0, origAdultpp, 0, message.mAdultpp.Length);
                            Array.Copy(newAdultpp, 0, origAdultpp, message.mAdultpp.Length, newAdultpp.Length);
                            message.mAdultpp = origAdultpp;
                            break;
                        case (int)SdlDB.RateTypeConsts.Sliding:
                            decimal[] newSingle = new decimal[count];
                            decimal[] newSharing = new decimal[count];
                            decimal[] newExtraAdult = new decimal[count];
                            decimal[] newAdult4 = new decimal[count];
                            decimal[] newAdult5 = new decimal[count];
                            decimal[] newAdult6 = new decimal[count];
                            decimal[] newAdult7 = new decimal[count];
                            decimal[] newAdult8 = new decimal[count];
                            decimal[] newAdult9p = new decimal[count];
                            decimal[] newChild1 = new decimal[count];
                            if (count != 31)
                            {
                                for (int i = 0; i < count; i++)
                                {
                                    newSingle[i] = pRate.mSingle[i];
                                    newSharing[i] = pRate.mSharing[i];
                                    newExtraAdult[i] = pRate.mExtraAdult[i];
                                    newAdult4[i] = pRate.mAdult4[i];
                                    newAdult5[i] = pRate.mAdult5[i];
                                    newAdult6[i] = pRate.mAdult6[i];
                                    newAdult7[i] = pRate.mAdult7[i];
                                    newAdult8[i] = pRate.mAdult8[i];
                                    newAdult9p[i] = pRate.mAdult9p[i];
                                    newChild1[i] = pRate.mChild1[i];
                                }
                            }
                            else
                            {
                                newSingle = pRate.mSingle;
                                newSharing = pRate.mSharing;
                                newExtraAdult = pRate.mExtraAdult;
                                newAdult4 = pRate.mAdult4;
                                newAdult5 = pRate.mAdult5;
                                newAdult6 = pRate.mAdult6;
                                newAdult7 = pRate.mAdult7;
                                newAdult8 = pRate.mAdult8;
                                newAdult9p = pRate.mAdult9p;
                                newChild1 = pRate.mChild1;
                            }

                            // Each column grows the same way: a new array of the old length plus
                            // count, old days first and the new month after.
                            decimal[] newSingles = new decimal[message.mSingle.Length + count];
                            Array.Copy(message.mSingle, 0, newSingles, 0, message.mSingle.Length);
                            Array.Copy(newSingle, 0, newSingles, message.mSingle.Length, newSingle.Length);
                            message.mSingle = newSingles;

                            decimal[] newSharings = new decimal[message.mSharing.Length + count];
                            Array.Copy(message.mSharing, 0, newSharings, 0, message.mSharing.Length);
                            Array.Copy(newSharing, 0, newSharings, message.mSharing.Length, newSharing.Length);
                            message.mSharing = newSharings;

                            decimal[] newExtraAdults = new decimal[message.mExtraAdult.Length + count];
                            Array.Copy(message.mExtraAdult, 0, newExtraAdults, 0, message.mExtraAdult.Length);
                            Array.Copy(newExtraAdult, 0, newExtraAdults, message.mExtraAdult.Length, newExtraAdult.Length);
                            message.mExtraAdult = newExtraAdults;

                            decimal[] newAdult4s = new decimal[message.mAdult4.Length + count];
                            Array.Copy(message.mAdult4, 0, newAdult4s, 0, message.mAdult4.Length);
                            Array.Copy(newAdult4, 0, newAdult4s, message.mAdult4.Length, newAdult4.Length);
                            message.mAdult4 = newAdult4s;

                            decimal[] newAdult5s = new decimal[message.mAdult5.Length + count];
                            Array.Copy(message.mAdult5, 0, newAdult5s, 0, message.mAdult5.Length);
                            Array.Copy(newAdult5, 0, newAdult5s, message.mAdult5.Length, newAdult5.Length);
                            message.mAdult5 = newAdult5s;

                            decimal[] newAdult6s = new decimal[message.mAdult6.Length + count];
                            Array.Copy(message.mAdult6, 0, newAdult6s, 0, message.mAdult6.Length);
                            Array.Copy(newAdult6, 0, newAdult6s, message.mAdult6.Length, newAdult6.Length);
                            message.mAdult6 = newAdult6s;

                            decimal[] newAdult7s = new decimal[message.mAdult7.Length + count];
                            Array.Copy(message.mAdult7, 0, newAdult7s, 0, message.mAdult7.Length);
                            Array.Copy(newAdult7, 0, newAdult7s, message.mAdult7.Length, newAdult7.Length);
                            message.mAdult7 = newAdult7s;

                            decimal[] newAdult8s = new decimal[message.mAdult8.Length + count];
                            Array.Copy(message.mAdult8, 0, newAdult8s, 0, message.mAdult8.Length);
                            Array.Copy(newAdult8, 0, newAdult8s, message.mAdult8.Length, newAdult8.Length);
                            message.mAdult8 = newAdult8s;

                            decimal[] newAdult9ps = new decimal[message.mAdult9p.Length + count];
                            Array.Copy(message.mAdult9p, 0, newAdult9ps, 0, message.mAdult9p.Length);
                            Array.Copy(newAdult9p, 0, newAdult9ps, message.mAdult9p.Length, newAdult9p.Length);
                            message.mAdult9p = newAdult9ps;

                            decimal[] newChild1s = new decimal[message.mChild1.Length + count];
                            Array.Copy(message.mChild1, 0, newChild1s, 0, message.mChild1.Length);
                            Array.Copy(newChild1, 0, newChild1s, message.mChild1.Length, newChild1.Length);
                            message.mChild1 = newChild1s;
                            break;
                    }
                }
                if (start == 0)
                {
                    // When the month was not cut at the start, the end day equals count. That is
                    // either the month length or the trimmed day count. For a trimmed April with
                    // count = 11, this is 11 April.
                    message.EndDate = new DateTime(pRate.mYear, pRate.mMonth, count);
                }
                else
                {
                    message.EndDate = message.StartDate.AddDays(count - 1);
                }
            }
        }

        /// <summary>
        /// This copies pLength days starting at pIndex. Array.Copy throws ArgumentException if the
        /// source is shorter than pIndex + pLength.
        /// </summary>
        public static void setRateBundleMessage(ref BundleMessage message, BundleMessage pRate, int pIndex, int pLength)
        {
            // Only the day arrays of the source's rate type are replaced; dates, scalar prices,
            // restrictions and room type of message stay as they were.
            switch (pRate.RateType)
            {
                case (int)SdlDB.RateTypeConsts.perUnit:
                    message.mUnit = new decimal[pLength];
                    Array.Copy(pRate.mUnit, pIndex, message.mUnit, 0, pLength);
                    break;
                case (int)SdlDB.RateTypeConsts.perPerson:
                    message.mAdultpp = new decimal[pLength];
                    Array.Copy(pRate.mAdultpp, pIndex, message.mAdultpp, 0, pLength);
                    break;
                case (int)SdlDB.RateTypeConsts.Sliding:
                    message.mSingle = new decimal[pLength];
                    message.mSharing = new decimal[pLength];
                    message.mExtraAdult = new decimal[pLength];
                    message.mAdult4 = new decimal[pLength];
                    message.mAdult5 = new decimal[pLength];
                    message.mAdult6 = new decimal[pLength];
                    message.mAdult7 = new decimal[pLength];
                    message.mAdult8 = new decimal[pLength];
                    message.mAdult9p = new decimal[pLength];
                    // Sliding pieces also copy mChild1, which must be at least pIndex + pLength
                    // long like the other arrays.
                    message.mChild1 = new decimal[pLength];
                    Array.Copy(pRate.mSingle, pIndex, message.mSingle, 0, pLength);
                    Array.Copy(pRate.mSharing, pIndex, message.mSharing, 0, pLength);
                    Array.Copy(pRate.mExtraAdult, pIndex, message.mExtraAdult, 0, pLength);
                    Array.Copy(pRate.mAdult4, pIndex, message.mAdult4, 0, pLength);
                    Array.Copy(pRate.mAdult5, pIndex, message.mAdult5, 0, pLength);
                    Array.Copy(pRate.mAdult6, pIndex, message.mAdult6, 0, pLength);
                    Array.Copy(pRate.mAdult7, pIndex, message.mAdult7, 0, pLength);
                    Array.Copy(pRate.mAdult8, pIndex, message.mAdult8, 0, pLength);
                    Array.Copy(pRate.mAdult9p, pIndex, message.mAdult9p, 0, pLength);
                    Array.Copy(pRate.mChild1, pIndex, message.mChild1, 0, pLength);                    
                    break;
            }
            message.RateType = pRate.RateType;
            message.VenueID = pRate.VenueID;
            message.RateNameID = pRate.RateNameID;
            message.IsPackage = pRate.IsPackage;
        }

        /// <summary>
        /// Holds API rows together with a channel ID and a venue ID.
        /// </summary>
        [Serializable()]
        public struct APIRateStruct
        {
            public APIRateValues[] Rates;
            public int ChannelID;
            public int VenueID;
        }

        /// <summary>
        /// The API form of one month row: RoomTypeID stands for ProductTypeID, Adult3 for
        /// ExtraAdult, and RateType is the enum member's name. Arrays from APILoadRates hold 31
        /// entries, zero where no price was read.
        /// </summary>
        [Serializable()]
        public struct APIRateValues
        {
            public int RateNameID;
            public int MonthRateID;
            public string RateName;
            public string RoomTypeName;
            public int RoomTypeID;
            public int Month;
            public int Year;
            public string RateType;
            public decimal[] Single;
            public decimal[] Sharing;
            public decimal[] Adult3;
            public decimal[] Adult4;
            public decimal[] Adult5;
            public decimal[] Adult6;
            public decimal[] Adult7;
            public decimal[] Adult8;
            public decimal[] Adult9p;
            public decimal[] Child1;
            public decimal[] Child2;
            public decimal[] Child3;
            public decimal[] Unit;
            public decimal[] Adultpp;
            public decimal[] Child1pp;
            public decimal[] Child2pp;
            public decimal[] Child3pp;
        }

        /// <summary>
        /// Main way to bundle rates together, to identify which rates are the same and pass it onto the SPMS, Google Hotels
        /// </summary>
        public struct BundleMessage
        {
            /// <summary>
            /// The scalar prices hold one price for a whole bundle, set by plain bundling; the
            /// m-prefixed arrays hold one entry per day from StartDate, used while bundling and for
            /// package extras.
            /// </summary>
            public decimal Unit;
            public decimal Single;
            public decimal Sharing;
            public decimal ExtraAdult;
            public decimal Adult4;
            public decimal Adult5;
            public decimal Adult6;
            public decimal Adult7;
            public decimal Adult8;
            public decimal Adultpp;
            public decimal Adult9p;
            /// <summary>
            /// Productpp and mProductpp carry per-person product prices that bundleRates adds for
            /// Google Hotels unit rates.
            /// </summary>
            public decimal Productpp;
            public decimal[] mUnit;
            public decimal[] mSingle;
            public decimal[] mSharing;
            public decimal[] mExtraAdult;
            public decimal[] mAdult4;
            public decimal[] mAdult5;
            public decimal[] mAdult6;
            public decimal[] mAdult7;
            public decimal[] mAdult8;
            public decimal[] mAdultpp;
            public decimal[] mAdult9p;
            public decimal[] mProductpp;
            public decimal[] mChild1;
            public decimal[] mChild1pp;
            /// <summary>
            /// StartDate and EndDate are both included in the bundle; bundleRates counts days as
            /// their difference plus one.
            /// </summary>
            public DateTime StartDate;
            public DateTime EndDate;
            public int RateType;
            public int ProductTypeID;
            public int RateNameID;
            public int VenueID;
            /// <summary>
            /// Set only by the RateValues overload of setRateBundleMessage when it starts a bundle;
            /// the BundleMessage overloads do not copy it.
            /// </summary>
            public int ChannelID;
            public bool UploadMaxLOS;
            public bool UploadMinLOS;
            public bool Closed;
            public int MaxLos;
            public int MinLos;
            public bool COA;
            public bool COD;
            public bool IsPackage;
            public bool IsPackageInclusive;
            /// <summary>
            /// This is filled only by weekday bundling, with one entry per distinct price and the
            /// weekdays that share it.
            /// </summary>
            public List<WeekDayRates> WeekDayRates; // used during Update to keep track of which rates are the same, based on day of week
        }

        /// <summary>
        /// One channel rate code for a rate name and room type at a venue, as read by
        /// getRateCodeInfos; getRate and setRateUpdated take lists of these to pick or exclude
        /// rows.
        /// </summary>
        public struct RateCodeInfo
        {
            public int VenueID;
            public int ChannelID;
            public int RateNameID;
            public int ProductTypeID;
            public string RateCode;
            public string RateName;
        }

        public struct RateStruct
        {
            public int RateID;
            public int RateNameID;
            public int ProductID;
            public int VenueID;
            public DateTime DateArrival;
            public DateTime DateDeparture;
        }

        [Serializable()]
        public struct RateValuePrices
        {
            public int ProductTypeID;
            public int VenueID;
            public int ChannelID;
            public int RateType;
            public int RateNameID;
            public decimal PricePerDaySingle;
            public decimal PricePerDaySharing;
            public decimal PricePerDayExtraAdult;
            public decimal PricePerDayAdult4;
            public decimal PricePerDayAdult5;
            public decimal PricePerDayAdult6;
            public decimal PricePerDayAdult7;
            public decimal PricePerDayAdult8;
            public decimal PricePerDayAdult9p;
            public decimal PricePerDayPerAdult;
            public decimal PricePerDayChild1;
            public decimal PricePerDayChild2;
            public decimal PricePerDayChild3;
            public decimal PricePerDayUnit;
            public decimal ProductPricePerDayPerAdult;
            public decimal ProductPricePerDayChild1;
            public decimal ProductPricePerDayChild2;
            public decimal ProductPricePerDayChild3;
            public decimal ProductPricePerDayUnit;
        }

        /// <summary>
        /// A month of prices, with arrays indexed by day of month from 0. Rows built here always
        /// hold 31 entries. Days beyond the month's length are still stored.
        /// </summary>
        [Serializable()]
        public struct RateValues
        {
            /// <summary>
            /// mMonthRateID is the table identity: -1 for rows built by add and 0 for rows built by
            /// SaveAPIRate, until save replaces it.
            /// </summary>
            public int mMonthRateID;
            public int mProductID;
            public int mProductTypeID;
            public int mVenueID;
            public int mChannelID;
            /// <summary>
            /// mMonth is 1 to 12, as DateTime expects, and together with mYear names the month the
            /// arrays cover.
            /// </summary>
            public int mMonth;
            public int mYear;
            /// <summary>
            /// mRateType holds a RateTypeConsts value and decides which arrays carry prices: mUnit
            /// for per unit, mAdultpp and the child per-person arrays for per person, and the
            /// occupancy and child arrays for sliding.
            /// </summary>
            public int mRateType;
            public int mRateNameID;
            public bool mIsActive;
            public bool mIsPackage;
            /// <summary>
            /// mQuantity holds one count per day; bundleRates adds a Google Hotels extra only on
            /// days where it is 0.
            /// </summary>
            public int[] mQuantity;
            public decimal[] mSingle;
            public decimal[] mSharing;
            public decimal[] mExtraAdult;
            public decimal[] mAdult4;
            public decimal[] mAdult5;
            public decimal[] mAdult6;
            public decimal[] mAdult7;
            public decimal[] mAdult8;
            public decimal[] mAdult9p;
            public decimal[] mChild1;
            public decimal[] mChild2;
            public decimal[] mChild3;
            public decimal[] mUnit;
            public decimal[] mAdultpp;
            public decimal[] mChild1pp;
            public decimal[] mChild2pp;
            public decimal[] mChild3pp;
        }

        /// <summary>
        /// Weekdays are independant from the rates, so a weekday and a sliding day may have the same price. 
        /// This structure will bundle them together so that one rate can have a certain amount just for many different days
        /// </summary>
        public struct WeekDayRates
        {
            /// <summary>
            /// DayOfWeeks lists the weekdays in one bundle that share the prices below; only the
            /// columns of the bundle's rate type are filled.
            /// </summary>
            public List<DayOfWeek> DayOfWeeks;
            public decimal Unit;
            public decimal Adultpp;
            public decimal Child1pp;
            public decimal Child1;
            public decimal Single;
            public decimal Sharing;
            public decimal ExtraAdult;
            public decimal Adult4;
            public decimal Adult5;
            public decimal Adult6;
            public decimal Adult7;
            public decimal Adult8;
            public decimal Adult9p;
        }
    }
}
