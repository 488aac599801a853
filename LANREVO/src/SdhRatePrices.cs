/*
 * Reads rate identifiers and rate names for a venue and channel from SQL Server. It also turns the
 * per-day rate values loaded by SdhRate into prices for a stay. getPrice prices one night of one
 * product type, and uses getRateAmount to pick that day's amounts by rate type. getAveragePrice
 * calls getPrice once per night and divides the sums by the night count. GetRateValidForRange
 * walks the same nights and rejects the range when a needed price is not above zero. The query
 * helpers open their own connection per call, log failures through SdlDB.WriteLog against the
 * venue and rethrow them wrapped.
 */
using System;
using System.Data.SqlClient;
using System.Collections.Generic;

namespace LANREVO
{
    public class SdhRatePrices
    {
        /// <summary>
        /// Returns the RateNameID column of a matching SdVenueChannels row when pIsPublicRate is
        /// true, and its CompanyRateNameID otherwise. The result is -1 when no row matches. On
        /// failure the connection is closed, the error is logged against the venue and it is
        /// rethrown wrapped.
        /// </summary>
        public static int getRateNameID(int pChannelID, int pVenueID,bool pIsPublicRate)
        {
            int returnVal = -1;
            string sqlcmd;
            SqlDataReader dar;

            SqlConnection di = SdlDB.newConnection();
            try
            {
                if (pIsPublicRate == true)
                    sqlcmd = "(SELECT TOP 1 RateNameID FROM SdVenueChannels (NOLOCK) WHERE ChannelID=" + pChannelID.ToString() + " AND VenueID=" + pVenueID.ToString() + ")";
                else
                    sqlcmd = "(SELECT TOP 1 CompanyRateNameID FROM SdVenueChannels (NOLOCK) WHERE ChannelID=" + pChannelID.ToString() + " AND VenueID=" + pVenueID.ToString() + ")";
                di.Open();
                SqlCommand cmd = new SqlCommand(sqlcmd, di);
                dar = cmd.ExecuteReader();

                // TOP 1 means at most one row is read; with no ORDER BY, the server decides which
                // row wins among several matches.
                if (dar.Read())
                    returnVal = SdlDB.SQLGetId(dar, 0);
                dar.Close();
                di.Close();
            }
            catch (Exception x)
            {
                di.Close();
                SdlDB.WriteLog(x, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load the Rate", x);
            }
            return returnVal;
        }

        /// <summary>
        /// Lists rate id and display name pairs from SXChannelRates for the venue and channel. Rows
        /// whose id is not above zero or whose name is empty are dropped, so an empty list can mean
        /// either no rows or only unusable ones.
        /// </summary>
        public static List<KeyValuePair<int, string>> GetRateNames(int pVenueID, int pChannelID)
        {
            List<KeyValuePair<int, string>> lRates = new List<KeyValuePair<int, string>>();
            string sqlcmd = string.Empty;
            try
            {
                // When SXChannelRates.RateName is null, ISNULL falls back to the Name in
                // SdRateNames for the same venue, channel and rate id. If that is missing too, the
                // row is skipped below.
                sqlcmd = "SELECT RateNameID, ISNULL(RateName,(SELECT Name From SdRateNames RN WITH (NOLOCK) WHERE RN.VenueID = " + pVenueID.ToString() + " AND RN.ChannelID = " + pChannelID.ToString() + " AND RN.RateNameID=SXChannelRates.RateNameID)) FROM SXChannelRates WITH (NOLOCK) WHERE VenueID = " + pVenueID.ToString() + " AND ChannelID = " + pChannelID.ToString();
                // The using blocks dispose the reader, command and connection even when an
                // exception is thrown, so the catch only logs and rethrows.
                using (SqlConnection sCon = SdlDB.newConnection())
                {
                    sCon.Open();
                    using (SqlCommand sCmd = new SqlCommand(sqlcmd, sCon))
                    {
                        using (SqlDataReader sDar = sCmd.ExecuteReader())
                        {
                            while (sDar.Read())
                            {
                                int rateId = SdlDB.SQLGetId(sDar, 0);
                                string rateName = SdlDB.SQLGetString(sDar, 1);
                                if (rateId > 0 && !string.IsNullOrEmpty(rateName))
                                {
                                    lRates.Add(new KeyValuePair<int, string>(rateId, rateName));
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception x)
            {
                SdlDB.WriteLog(x, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not get RateNameID's", x);
            }
            return lRates;
        }

        /// <summary>
        /// Returns every RateNameID in SXChannelRates for the venue and channel, in the order the
        /// server returns them. Unlike GetRateNames, it does no filtering of ids that are zero or
        /// less. An empty list means there were no rows.
        /// </summary>
        public static List<int> getRateNameIDs(int pVenueID, int pChannelID)
        {
            List<int> returnVal = new List<int>();

            string sqlcmd = string.Empty;
            SqlConnection di = SdlDB.newConnection();
            SqlDataReader dar;

            int channelId = -1;

            try
            {
                sqlcmd = "SELECT RateNameID FROM SXChannelRates (NOLOCK) WHERE VenueID = " + pVenueID.ToString() + " AND ChannelID = " + pChannelID.ToString();

                di.Open();
                SqlCommand cmd = new SqlCommand(sqlcmd, di);
                cmd.Parameters.Add(new SqlParameter("@ChannelID", System.Data.SqlDbType.Int));
                cmd.Parameters[0].Value = channelId;
                dar = cmd.ExecuteReader();

                while (dar.Read())
                    returnVal.Add(SdlDB.SQLGetId(dar, 0));
                dar.Close();
                di.Close();
            }
            catch (Exception x)
            {
                // The connection is closed here only if it reached the open state; the error is
                // then logged against the venue and rethrown wrapped.
                if (di.State == System.Data.ConnectionState.Open)
                {
                    di.Close();
                }
                SdlDB.WriteLog(x, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not get RateNameID's", x);
            }
            return returnVal;
        }

        /// <summary>
        /// Same as the fuller overload below, with pFromBookNow passed as false.
        /// </summary>
        public static SdhRatePrices.RatePrices getPrice(int rateNameID, int pVenueID, int pChannelID, int pProductTypeID, System.DateTime effectiveDate, DateTime pStartDate, DateTime pEndDate)
        {

            return getPrice(rateNameID, pVenueID, pChannelID, pProductTypeID, effectiveDate, false, pStartDate, pEndDate);
        }

        /// <summary>
        /// Prices one night, effectiveDate, for one product type. It returns all zeros with
        /// RateType K when pProductTypeID is not above zero or SdhRate holds no values. Otherwise
        /// the first value for that month, year and product type sets RateType and the room prices.
        /// A non-package value ends the search there; a package value lets it continue, so later
        /// package product values can add their per-night share. pStartDate and pEndDate only feed
        /// that share.
        /// </summary>
        public static SdhRatePrices.RatePrices getPrice(int rateNameID, int pVenueID, int pChannelID, int pProductTypeID, System.DateTime effectiveDate,bool pFromBookNow, System.DateTime pStartDate , System.DateTime pEndDate)
        {
            SdhRatePrices.RatePrices lPrices = new SdhRatePrices.RatePrices();
            // RateType starts as K, so a night with no matching value reads as a K rate with zero
            // prices; this makes GetRateValidForRange reject it.
            lPrices.RateType = (int)SdhRate.RateKey.K;

            decimal pSinglePrice = 0, pSharingPrice = 0, pExtraAdultPrice = 0, pAdult4 = 0, pAdult5 = 0, pAdult6 = 0, pAdult7 = 0, pAdult8 = 0, pAdult9p = 0, pPerAdultPrice = 0, pChild1Price = 0, pChild2Price = 0, pChild3Price = 0, pUnitPrice = 0;
            if (pProductTypeID <= 0)
                return lPrices;

            // Values are loaded for the month and year of effectiveDate, and the loop below still
            // skips any entry from another month or year.
            SdhRate rate = new SdhRate(pVenueID, pChannelID, effectiveDate.Month, effectiveDate.Year, rateNameID, pFromBookNow);
            if (rate == null || rate.mRateVals == null || rate.mRateVals.Length == 0)
            {
                return lPrices;
            }
            for (int i = 0; i < rate.mRateVals.Length; i++)
            {
                if (rate.mRateVals[i].mMonth != effectiveDate.Month || rate.mRateVals[i].mYear != effectiveDate.Year)
                    continue;

                // A value whose product type id is zero or less never matches, even if
                // pProductTypeID has the same value.
                if (rate.mRateVals[i].mProductTypeID > 0 && rate.mRateVals[i].mProductTypeID == pProductTypeID)
                {

                    // Room amounts are added with += onto zeroed fields. A non-package match
                    // breaks right after, so only package matches can add more than once.
                    lPrices.RateType = rate.mRateVals[i].mRateType;
                    getRateAmount(effectiveDate, rate.mRateVals[i], out pSinglePrice, out pSharingPrice, out pExtraAdultPrice, out pAdult4, out pAdult5, out pAdult6, out pAdult7, out pAdult8, out pAdult9p, out pPerAdultPrice, out pChild1Price, out pChild2Price, out pChild3Price, out pUnitPrice);
                    lPrices.SinglePrice += pSinglePrice;
                    lPrices.SharingPrice += pSharingPrice;
                    lPrices.ExtraAdultPrice += pExtraAdultPrice;
                    lPrices.Adult4 += pAdult4;
                    lPrices.Adult5 += pAdult5;
                    lPrices.Adult6 += pAdult6;
                    lPrices.Adult7 += pAdult7;
                    lPrices.Adult8 += pAdult8;
                    lPrices.Adult9p += pAdult9p;
                    lPrices.PerAdultPrice += pPerAdultPrice;
                    lPrices.Child1Price += pChild1Price;
                    lPrices.Child2Price += pChild2Price;
                    lPrices.Child3Price += pChild3Price;
                    lPrices.UnitPrice += pUnitPrice;

                    if (!rate.mRateVals[i].mIsPackage)
                        break; // no need to see other rates coz room price already found(unless  is a package one)
                }
                // This check runs for every value of the right month and year, whether or not its
                // product type matched, so any package value with a product id and a type other
                // than K adds product prices.
                if (rate.mRateVals[i].mIsPackage && rate.mRateVals[i].mProductID > 0)
                {
                    if (rate.mRateVals[i].mRateType != (int)SdhRate.RateKey.K) // comming to this loop only if it is a package rate and has a product type, k type rates for products are always=0
                    {
                        // get the no: of units for package
                        int lQty = (rate.mRateVals[i].mQuantity[pStartDate.Day - 1] == 0) ? (pEndDate.Date - pStartDate.Date).Days : rate.mRateVals[i].mQuantity[pStartDate.Day - 1];

                        // lQty is the package quantity stored for the start date's day, and it is
                        // the same for every night priced; when that quantity is 0, lQty becomes
                        // the number of nights. Example: start on the 10th, end on the 13th,
                        // per-adult amount 30. With quantity 0, lQty is 3 and 30 * 3 / 3 adds 30
                        // for the night. With quantity 1 it adds 10, so the three nights total 30.
                        getRateAmount(effectiveDate, rate.mRateVals[i], out pSinglePrice, out pSharingPrice, out pExtraAdultPrice, out pAdult4, out pAdult5, out pAdult6, out pAdult7, out pAdult8, out pAdult9p, out pPerAdultPrice, out pChild1Price, out pChild2Price, out pChild3Price, out pUnitPrice);
                        // Each product amount is spread over the stay as amount times lQty divided
                        // by the night count, counted on dates only. Kept apart from the room
                        // fields, these are added or left out later by getAveragePrice according
                        // to pIsPackageInclusive.
                        lPrices.ProductPerAdultPrice += (pPerAdultPrice * lQty) / (pEndDate.Date - pStartDate.Date).Days;
                        lPrices.ProductChild1Price += (pChild1Price * lQty) / (pEndDate.Date - pStartDate.Date).Days;
                        lPrices.ProductChild2Price += (pChild2Price * lQty) / (pEndDate.Date - pStartDate.Date).Days;
                        lPrices.ProductChild3Price += (pChild3Price * lQty) / (pEndDate.Date - pStartDate.Date).Days;
                        lPrices.ProductUnitPrice += (pUnitPrice * lQty) / (pEndDate.Date - pStartDate.Date).Days;
                    }
                }
            }

            return lPrices;
        }

        /// <summary>
        /// Copies the amounts for effectiveDate's day from the per-day arrays of one rate value, at
        /// index Day - 1, so the 1st reads index 0. Every out starts at zero. K fills the single,
        /// sharing, extra-adult, adult 4 to 9+ and child amounts. R fills the per-adult amount and
        /// the per-person child amounts into the same child outs. U fills only the unit price, and
        /// any other type leaves everything zero.
        /// </summary>
        private static void getRateAmount(DateTime effectiveDate, SdhRate.RateValues rateInfo, out decimal pSinglePrice,
            out decimal pSharingPrice, out decimal pExtraAdultPrice, out decimal pAdult4, out decimal pAdult5,
            out decimal pAdult6, out decimal pAdult7, out decimal pAdult8, out decimal pAdult9p, out decimal pPerAdultPrice,
            out decimal pChild1Price, out decimal pChild2Price, out decimal pChild3Price, out decimal pUnitPrice)
        {
            pSinglePrice = pSharingPrice = pExtraAdultPrice = pAdult4 = pAdult5 = pAdult6 = pAdult7 = pAdult8 = pAdult9p 
                = pPerAdultPrice = pChild1Price = pChild2Price = pChild3Price = pUnitPrice = 0;
           if (rateInfo.mRateType == (int)SdhRate.RateKey.K) // by person sharing
            {
                pSinglePrice = rateInfo.mSingle[effectiveDate.Day - 1];
                pSharingPrice = rateInfo.mSharing[effectiveDate.Day - 1];
                pExtraAdultPrice = rateInfo.mExtraAdult[effectiveDate.Day - 1];
                pAdult4 = rateInfo.mAdult4[effectiveDate.Day - 1];
                pAdult5 = rateInfo.mAdult5[effectiveDate.Day - 1];
                pAdult6 = rateInfo.mAdult6[effectiveDate.Day - 1];
                pAdult7 = rateInfo.mAdult7[effectiveDate.Day - 1];
                pAdult8 = rateInfo.mAdult8[effectiveDate.Day - 1];
                pAdult9p = rateInfo.mAdult9p[effectiveDate.Day - 1];
                pChild1Price = rateInfo.mChild1[effectiveDate.Day - 1];
                pChild2Price = rateInfo.mChild2[effectiveDate.Day - 1];
                pChild3Price = rateInfo.mChild3[effectiveDate.Day - 1];
            }
            else if (rateInfo.mRateType == (int)SdhRate.RateKey.R) // per person
            {
                pPerAdultPrice = rateInfo.mAdultpp[effectiveDate.Day - 1];
                pChild1Price = rateInfo.mChild1pp[effectiveDate.Day - 1];
                pChild2Price = rateInfo.mChild2pp[effectiveDate.Day - 1];
                pChild3Price = rateInfo.mChild3pp[effectiveDate.Day - 1];
            }
            else if (rateInfo.mRateType == (int)SdhRate.RateKey.U) // by room
            {
                pUnitPrice = rateInfo.mUnit[effectiveDate.Day - 1];
            }

          }


        


        /// <summary>
        /// Out-parameter form of the RatePrices overload below: each out gets the matching averaged
        /// field. Unless pIsPackageInclusive is true, the product per-adult and unit fields are
        /// also added to pPerAdultPrice and pUnitPrice. pRateType is the last night's type, or 0 if
        /// that is not above zero. The accommodation-only fields and the product child fields are
        /// not passed out.
        /// </summary>
        public static void getAveragePrice(System.DateTime pStartDate, System.DateTime pEndDate, int pRateNameID, int pVenueID,
            int pChannelID, int pProductTypeID, out decimal pSinglePrice, out decimal pSharingPrice, out decimal pExtraAdultPrice,
            out decimal pAdult4, out decimal pAdult5, out decimal pAdult6, out decimal pAdult7, out decimal pAdult8, out decimal pAdult9p, 
            out decimal pPerAdultPrice, out decimal pChild1Price, out decimal pChild2Price, out decimal pChild3Price, out decimal pUnitPrice, 
            out int pRateType, bool pFromBookNow, bool pIsPackageInclusive = false)
        {
            pSinglePrice = pSharingPrice = pExtraAdultPrice = pAdult4 = pAdult5 = pAdult6 = pAdult7 = pAdult8 = pAdult9p = pPerAdultPrice = pChild1Price = pChild2Price = pChild3Price = pUnitPrice = pRateType = 0;
            RatePrices objAvgPrice = getAveragePrice(pStartDate, pEndDate, pRateNameID, pVenueID, pChannelID, pProductTypeID, pFromBookNow, pIsPackageInclusive);

            pSinglePrice += objAvgPrice.SinglePrice;
            pSharingPrice += objAvgPrice.SharingPrice;
            pExtraAdultPrice += objAvgPrice.ExtraAdultPrice;
            pAdult4 += objAvgPrice.Adult4;
            pAdult5 += objAvgPrice.Adult5;
            pAdult6 += objAvgPrice.Adult6;
            pAdult7 += objAvgPrice.Adult7;
            pAdult8 += objAvgPrice.Adult8;
            pAdult9p += objAvgPrice.Adult9p;
            pChild1Price += objAvgPrice.Child1Price;
            pChild2Price += objAvgPrice.Child2Price;
            pChild3Price += objAvgPrice.Child3Price;
            if (pIsPackageInclusive == false)
            {
                pPerAdultPrice += objAvgPrice.ProductPerAdultPrice;
                pUnitPrice += objAvgPrice.ProductUnitPrice;
            }
            pPerAdultPrice += objAvgPrice.PerAdultPrice;
            pUnitPrice += objAvgPrice.UnitPrice;
            pRateType = objAvgPrice.RateType > 0 ? objAvgPrice.RateType : 0;
        }

        /// <summary>
        /// Price set for one night or for an averaged stay. A new value has every field zero,
        /// including RateType, which getPrice then sets to K. Fields with Product in the name hold
        /// package extras spread per night. The AccomodationOnly fields are filled only by
        /// getAveragePrice and leave out package extras.
        /// </summary>
        public struct RatePrices
        {
            public decimal SinglePrice;
            public decimal SharingPrice;
            public decimal ExtraAdultPrice;
            public decimal Adult4;
            public decimal Adult5;
            public decimal Adult6;
            public decimal Adult7;
            public decimal Adult8;
            public decimal Adult9p;
            public decimal PerAdultPrice;
            public decimal Child1Price;
            public decimal Child2Price;
            public decimal Child3Price;
            public decimal UnitPrice;
            public decimal ProductPerAdultPrice;
            public decimal ProductChild1Price;
            public decimal ProductChild2Price;
            public decimal ProductChild3Price;
            public decimal ProductUnitPrice;
            public decimal AdultAccomodationOnlyPrice;
            public decimal Child1AccomodationOnlyPrice;
            public decimal Child2AccomodationOnlyPrice;
            public decimal Child3AccomodationOnlyPrice;
            public int RateType;
        }

        /// <summary>
        /// Averages the nightly prices from getPrice over the nights from pStartDate's date up to,
        /// but not including, pEndDate's date. Example: a start on the 10th and an end on the 13th
        /// gives 3 nights, the 10th, 11th and 12th, and every summed field is divided by 3. A night
        /// count of zero or less returns an all-zero value with RateType 0 before any division.
        /// </summary>
        public static RatePrices getAveragePrice(System.DateTime pStartDate, System.DateTime pEndDate, int pRateNameID, int pVenueID,
            int pChannelID, int pProductTypeID, bool pFromBookNow, bool pIsPackageInclusive)
        {

            int pNoOfDays = 0;
            RatePrices objAvgPrice = new RatePrices();

            pNoOfDays = Convert.ToInt32((pEndDate.Date - pStartDate.Date).TotalDays);
            if (pNoOfDays <= 0)
            {
                return objAvgPrice;
            }

            for (int i = 0; i < pNoOfDays; i++)
            {
                RatePrices lNightPrice = getPrice(pRateNameID, pVenueID, pChannelID, pProductTypeID, pStartDate.AddDays(i), pFromBookNow, pStartDate, pEndDate);
                // RateType ends as the last night's type. Each night's amounts are summed by that
                // night's own type, and all sums are divided by the full night count. A night
                // whose type is none of K, R or U adds nothing but still counts in the divisor.
                objAvgPrice.RateType = lNightPrice.RateType;

                switch (lNightPrice.RateType)
                {
                    // For K only the child accommodation-only fields are summed; the adult one is
                    // not.
                    case (int)SdhRate.RateKey.K:   // by person sharing
                        objAvgPrice.SinglePrice += lNightPrice.SinglePrice;
                        objAvgPrice.SharingPrice += lNightPrice.SharingPrice;
                        objAvgPrice.ExtraAdultPrice += lNightPrice.ExtraAdultPrice;
                        objAvgPrice.Adult4 += lNightPrice.Adult4;
                        objAvgPrice.Adult5 += lNightPrice.Adult5;
                        objAvgPrice.Adult6 += lNightPrice.Adult6;
                        objAvgPrice.Adult7 += lNightPrice.Adult7;
                        objAvgPrice.Adult8 += lNightPrice.Adult8;
                        objAvgPrice.Adult9p += lNightPrice.Adult9p;
                        objAvgPrice.Child1Price += lNightPrice.Child1Price;
                        objAvgPrice.Child2Price += lNightPrice.Child2Price;
                        objAvgPrice.Child3Price += lNightPrice.Child3Price;
                        objAvgPrice.Child1AccomodationOnlyPrice += lNightPrice.Child1Price;
                        objAvgPrice.Child2AccomodationOnlyPrice += lNightPrice.Child2Price;
                        objAvgPrice.Child3AccomodationOnlyPrice += lNightPrice.Child3Price;
                        // Unless the stay is package inclusive, the product adult and unit amounts
                        // are folded into PerAdultPrice and UnitPrice rather than into their
                        // Product fields. The product child amounts stay in their own fields.
                        if (pIsPackageInclusive == false)
                        {
                            objAvgPrice.PerAdultPrice += lNightPrice.ProductPerAdultPrice;
                            objAvgPrice.ProductChild1Price += lNightPrice.ProductChild1Price;
                            objAvgPrice.ProductChild2Price += lNightPrice.ProductChild2Price;
                            objAvgPrice.ProductChild3Price += lNightPrice.ProductChild3Price;
                            objAvgPrice.UnitPrice += lNightPrice.ProductUnitPrice;
                        }
                        break;

                    case (int)SdhRate.RateKey.R:   // per person
                        objAvgPrice.PerAdultPrice += lNightPrice.PerAdultPrice;
                        objAvgPrice.Child1Price += lNightPrice.Child1Price;
                        objAvgPrice.Child2Price += lNightPrice.Child2Price;
                        objAvgPrice.Child3Price += lNightPrice.Child3Price;
                        objAvgPrice.AdultAccomodationOnlyPrice += lNightPrice.PerAdultPrice;
                        objAvgPrice.Child1AccomodationOnlyPrice += lNightPrice.Child1Price;
                        objAvgPrice.Child2AccomodationOnlyPrice += lNightPrice.Child2Price;
                        objAvgPrice.Child3AccomodationOnlyPrice += lNightPrice.Child3Price;
                        // For R, unlike K and U, the product child amounts go into the child
                        // prices themselves.
                        if (pIsPackageInclusive == false)
                        {
                            objAvgPrice.PerAdultPrice += lNightPrice.ProductPerAdultPrice; // booking engine doesnt show per person rates for packages so no need to change 
                            objAvgPrice.Child1Price += lNightPrice.ProductChild1Price;
                            objAvgPrice.Child2Price += lNightPrice.ProductChild2Price;
                            objAvgPrice.Child3Price += lNightPrice.ProductChild3Price;
                            objAvgPrice.UnitPrice += lNightPrice.ProductUnitPrice;
                        }
                        break;

                    // For U the room price also counts as the adult accommodation-only amount.
                    case (int)SdhRate.RateKey.U:  // by room
                        objAvgPrice.UnitPrice += lNightPrice.UnitPrice;
                        objAvgPrice.AdultAccomodationOnlyPrice += lNightPrice.UnitPrice;
                        if (pIsPackageInclusive == false)
                        {
                            objAvgPrice.PerAdultPrice += lNightPrice.ProductPerAdultPrice;
                            objAvgPrice.ProductChild1Price += lNightPrice.ProductChild1Price;
                            objAvgPrice.ProductChild2Price += lNightPrice.ProductChild2Price;
                            objAvgPrice.ProductChild3Price += lNightPrice.ProductChild3Price;
                            objAvgPrice.UnitPrice += lNightPrice.ProductUnitPrice;
                        }
                        break;
                }
            }

            // Only the fields summed above are divided. ProductPerAdultPrice and ProductUnitPrice
            // are never summed here and stay zero.
            objAvgPrice.AdultAccomodationOnlyPrice /= pNoOfDays;
            objAvgPrice.Child1AccomodationOnlyPrice /= pNoOfDays;
            objAvgPrice.Child2AccomodationOnlyPrice /= pNoOfDays;
            objAvgPrice.Child3AccomodationOnlyPrice /= pNoOfDays;
            objAvgPrice.SinglePrice = objAvgPrice.SinglePrice / pNoOfDays;
            objAvgPrice.SharingPrice = objAvgPrice.SharingPrice / pNoOfDays;
            objAvgPrice.Adult4 = objAvgPrice.Adult4 / pNoOfDays;
            objAvgPrice.Adult5 = objAvgPrice.Adult5 / pNoOfDays;
            objAvgPrice.Adult6 = objAvgPrice.Adult6 / pNoOfDays;
            objAvgPrice.Adult7 = objAvgPrice.Adult7 / pNoOfDays;
            objAvgPrice.Adult8 = objAvgPrice.Adult8 / pNoOfDays;
            objAvgPrice.Adult9p = objAvgPrice.Adult9p / pNoOfDays;
            objAvgPrice.ExtraAdultPrice = objAvgPrice.ExtraAdultPrice / pNoOfDays;
            objAvgPrice.Child1Price = objAvgPrice.Child1Price / pNoOfDays;
            objAvgPrice.Child2Price = objAvgPrice.Child2Price / pNoOfDays;
            objAvgPrice.Child3Price = objAvgPrice.Child3Price / pNoOfDays;
            objAvgPrice.PerAdultPrice = objAvgPrice.PerAdultPrice / pNoOfDays;
            objAvgPrice.UnitPrice = objAvgPrice.UnitPrice / pNoOfDays;
            objAvgPrice.ProductChild1Price = objAvgPrice.ProductChild1Price / pNoOfDays;
            objAvgPrice.ProductChild2Price = objAvgPrice.ProductChild2Price / pNoOfDays;
            objAvgPrice.ProductChild3Price = objAvgPrice.ProductChild3Price / pNoOfDays;

            return objAvgPrice;
        }


        /// <summary>
        /// Reports whether each night from pStartDate up to pEndDate has the prices the product
        /// type needs. It returns true when the range has no nights. Each night is priced with
        /// getPrice and checked by its rate type; a type other than K, R or U passes unchecked.
        /// </summary>
        public static bool GetRateValidForRange(System.DateTime pStartDate, System.DateTime pEndDate, int pRateNameID, int pVenueID,
        int pChannelID, int pProductTypeID, bool pFromBookNow, bool pIncludePackageExtras)
        {
            int pNoOfDays = 0;
            RatePrices objAvgPrice = new RatePrices();

            // As in getAveragePrice, the times of day are dropped, so every night in the range
            // is counted.
            pNoOfDays = Convert.ToInt32((pEndDate.Date - pStartDate.Date).TotalDays);

            // The maximum adult count for the product type is read once and used for every K night
            // to decide which occupancy prices must exist.
            SdlRoomType.MaxPaxInfo lMaxPax = SdlRoomType.GetMaxPax(pVenueID, pChannelID, pProductTypeID);

            for (int i = 0; i < pNoOfDays; i++)
            {
                RatePrices objData = getPrice(pRateNameID, pVenueID, pChannelID, pProductTypeID, pStartDate.AddDays(i), pFromBookNow, pStartDate, pEndDate);
                switch (objData.RateType)
                {
                    case (int)SdhRate.RateKey.K:   // by person sharing
                        // A K night needs a single price for 1 adult, a sharing price for 2 and an
                        // extra-adult price for 3 or more. A maximum of zero or less fails
                        // outright. A night for which getPrice found no value comes back as K with
                        // zeros, so it fails here. Example: with a maximum of 2, single 80 and
                        // sharing 0, the method returns false.
                        if (lMaxPax.MaxPaxAdults <= 0
                            || (lMaxPax.MaxPaxAdults >= 1 && objData.SinglePrice <= 0)
                            || (lMaxPax.MaxPaxAdults >= 2 && objData.SharingPrice <= 0)
                            || (lMaxPax.MaxPaxAdults >= 3 && objData.ExtraAdultPrice <= 0))
                            return false;
                        break;
                    case (int)SdhRate.RateKey.R:   // per person
                        // An R night needs only the per-adult price; the child prices are not
                        // checked.
                        if (objData.PerAdultPrice <= 0)
                            return false;
                        break;
                    case (int)SdhRate.RateKey.U: // by room
                        objAvgPrice.UnitPrice += objData.UnitPrice;
                        // A U night needs a unit price above zero.
                        if (objData.UnitPrice <= 0)
                            return false;
                        break;
                }
            }

            // This is reached only when no night failed, which includes the case where there are
            // no nights at all.
            return true;

        }
    }
}
