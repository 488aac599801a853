/*
 * Provides static lookups and small updates over SdlCache's cached venue data: products, product
 * types and statuses, reservation types, countries, currencies, levies, rate names, month-rate
 * grids and taxes. Most readers scan a cached list and return the first match. When the list is
 * null or nothing matches, they fall back to an empty string, zero, -1, null or a fixed default.
 * Only CreateProductTypeID and ActivateStatusOnProduct write through SdlDB.DBServer: the first
 * saves a new type and attaches the tax chosen by GetDefaultTaxID, the second saves a product and
 * then reloads mProducts. Reservation helpers work out lock state from the replication prefix and
 * channel, expand stay dates, pick deposit percentages and build booking time slots. Month-rate
 * helpers add zero-filled entries to, or filter entries in, a caller's SdhMonthRates passed by
 * ref.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CurrencyCodes;
using BelraBex;
using static BelraBex.Enums;
using static BelraBex.Structs;

namespace JalvaVel
{
    using JalvaVel.LordaliaWCF;
    public partial class SdlCache
    {
        /// <summary>
        /// Returns the ID of the product type whose Name equals pName exactly (case-sensitive),
        /// creating and saving a new type when none matches. A result of -1 means the ProductTypes
        /// list was null or the save failed.
        /// </summary>
        public static int CreateProductTypeID(string pName)
        {
            int prodTypeID = -1;
            if (ProductTypes == null)
            {
                return prodTypeID;
            }
            // A name match returns the existing ID at once, so calling this twice with the same
            // name creates the type only once.
            foreach (SdhProductType prodType in mProductTypes)
            {
                if (prodType.Name == pName)
                {
                    return prodType.ProductTypeID;
                }
            }
            // LoadProductType supplies a blank type that is filled in here; Description simply
            // repeats the name, and the type is tied to the active venue.
            SdhProductType newProdType = SdlDB.DBServer.LoadProductType();
            newProdType.Name = pName;
            newProdType.Description = pName;
            newProdType.VenueID = ActiveVenueID;
            // The type is passed by ref so the save can hand back the stored record; its
            // ProductTypeID is read from it only after the save reports success.
            if (SdlDB.DBServer.SaveProductType(ref newProdType))
            {
                // When creating a new product type, apply the default tax
                List<int> taxIDs = new List<int>();
                // The tax list holds exactly one entry, whatever GetDefaultTaxID returns: the
                // first active, named tax in Taxes, or -1 when there is none.
                taxIDs.Add(SdlCache.GetDefaultTaxID());
                SdlDB.DBServer.PutTaxes(newProdType.ProductTypeID, taxIDs);
                // The new type is appended last to a new list that replaces mProductTypes rather
                // than changing the old list, so code still holding the old list does not see the
                // addition.
                SdhProductType[] mProductTypes2 = new SdhProductType[mProductTypes.Count + 1];
                Array.Copy(mProductTypes.ToArray(), mProductTypes2, mProductTypes.Count);
                mProductTypes2[mProductTypes.Count] = newProdType;
                mProductTypes = mProductTypes2.ToList();
                prodTypeID = newProdType.ProductTypeID;
            }
            return prodTypeID;
        }
        /// <summary>
        /// Returns the Postings string of the cached product with ID prodID, or an empty string
        /// when Products is null, prodID is not positive or no product matches.
        /// </summary>
        public static string GetProductTellExt(int prodID)
        {
            if ((Products != null) && (prodID > 0))
            {
                foreach (SdhProduct product in mProducts)
                {
                    if (prodID == product.ProductID)
                    {
                        return product.Postings;
                    }
                }
            }
            return "";
        }
        /// <summary>
        /// Same lookup for DisplaySequence; a miss returns 0, so callers cannot tell a missing
        /// product from one whose sequence is 0.
        /// </summary>
        public static int GetProductDisplaySequence(int prodID)
        {
            if ((Products != null) && (prodID > 0))
            {
                foreach (SdhProduct product in mProducts)
                {
                    if (prodID == product.ProductID)
                    {
                        return product.DisplaySequence;
                    }
                }
            }

            return 0;
        }
        /// <summary>
        /// Resolves prodID to its product, then that product's ProductTypeID to a cached type, and
        /// returns the type's ProductTypeType. Any miss along the way yields IsAccommodation,
        /// including a product whose type is not cached.
        /// </summary>
        public static ProductTypeTypes GetProductsProductTypeType(int prodID)
        {
            if ((Products != null) && (prodID > 0))
            {
                foreach (SdhProduct product in mProducts)
                {
                    if (product.ProductID == prodID)
                    {
                        foreach (SdhProductType productType in mProductTypes)
                        {
                            if (productType.ProductTypeID == product.ProductTypeID)
                            {
                                return productType.ProductTypeType;
                            }
                        }
                        // Product IDs are taken as unique: once the product is found, the outer
                        // scan stops even if its type was not found.
                        break;
                    }
                }
            }
            return ProductTypeTypes.IsAccommodation;
        }

        /// <summary>
        /// Sets the Product Status to the first one having 'OnCheckIn' = true.
        /// </summary>
        public static bool ActivateCheckInStatusOnProduct(int pProductID)
        {
            return ActivateStatusOnProduct(pProductID, true);
        }

        /// <summary>
        /// Sets the Product Status to the first one having 'OnCheckOut' = true.
        /// </summary>
        public static bool ActivateCheckOutStatusOnProduct(int pProductID)
        {
            return ActivateStatusOnProduct(pProductID, false);
        }

        /// <summary>
        /// Shared worker for the two public wrappers. When pCheckIn is true it picks the first
        /// status with OnCheckIn set; when false it picks the first with OnCheckOut set, since
        /// !pCheckIn is then true. It returns true only when a matching status was found and
        /// SaveProduct reported success.
        /// </summary>
        private static bool ActivateStatusOnProduct(int pProductID, bool pCheckIn)
        {
            bool lRes = false;
            // Both caches must be present; a null status list or null Products returns false
            // without touching the database.
            if (mProductStatuses == null)
            {
                return lRes;
            }
            if (Products == null)
            {
                return lRes;
            }
            foreach (SdhProduct product in mProducts)
            {
                if (product.ProductID == pProductID)
                {
                    foreach (SdhProductStatus prodStatus in mProductStatuses)
                    {

                        if (pCheckIn)
                        {
                            if (prodStatus.OnCheckIn == pCheckIn)
                            {
                                // The cached product object is changed before the save. If
                                // SaveProduct fails, the in-memory product keeps the new status
                                // while mProducts is not reloaded.
                                product.ProductStatusID = prodStatus.ProductStatusID;
                                // A foreach iteration variable cannot be passed by ref, so the
                                // product is held in a local for SaveProduct.
                                SdhProduct savedProduct = product;
                                lRes = SdlDB.DBServer.SaveProduct(ref savedProduct);
                                break;
                            }
                        }
                        else
                        {
                            if (prodStatus.OnCheckOut == !pCheckIn)
                            {
                                product.ProductStatusID = prodStatus.ProductStatusID;
                                SdhProduct savedProduct = product;
                                lRes = SdlDB.DBServer.SaveProduct(ref savedProduct);
                                break;
                            }
                        }
                    }
                    // Stops after the first product with the ID, whether or not a status matched.
                    break;
                }
            }
            if (lRes)
            {
                // After a successful save, the whole product cache is reloaded from the database
                // rather than patched.
                mProducts = SdlDB.DBServer.LoadAllProducts();
            }
            return lRes;
        }
        /// <summary>
        /// Looks the type up through the ProductTypes property; an empty string means a null list,
        /// a non-positive ID or no match.
        /// </summary>
        public static string GetProductTypesName(int prodTypeID)
        {
            if ((ProductTypes != null) && (prodTypeID > 0))
            {
                foreach (SdhProductType productType in ProductTypes)
                {
                    if (prodTypeID == productType.ProductTypeID)
                    {
                        return productType.Name;
                    }
                }
            }
            return "";
        }
        /// <summary>
        /// Returns the type's BlockPOS flag. Any miss gives false, so unknown types count as not
        /// blocked.
        /// </summary>
        public static bool GetProductTypePOSBlocked(int prodTypeID)
        {
            if ((ProductTypes != null) && (prodTypeID > 0))
            {
                foreach (SdhProductType productType in ProductTypes)
                {
                    if (prodTypeID == productType.ProductTypeID)
                    {
                        return productType.BlockPOS;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Counts products that are active, not hidden and for which IsAccommodation(ProductID) is
        /// true; returns 0 when Products is null.
        /// </summary>
        public static int CountActiveRooms()
        {
            int rooms = 0;
            if (Products != null)
            {
                foreach (SdhProduct product in mProducts)
                {
                    if (product.IsActive && !product.IsHidden && IsAccommodation(product.ProductID))
                    {
                        rooms++;
                    }
                }
            }
            return rooms;
        }
        /// <summary>
        /// Converts the matching product's ProfitMargin to decimal. No ID range check is made, and
        /// a miss returns zero.
        /// </summary>
        public static decimal GetProductProfitMargin(int pProductID)
        {
            if (Products != null)
            {
                foreach (SdhProduct product in mProducts)
                {
                    if (product.ProductID == pProductID)
                    {
                        return Convert.ToDecimal(product.ProfitMargin);
                    }
                }
            }
            return decimal.Zero;
        }
        /// <summary>
        /// Builds the slot lists with no reservation times to merge in.
        /// </summary>
        public static Dictionary<string, List<string>> LoadConfBookingIntervals(SdhProduct pProduct)
        {
            return LoadConfBookingIntervals(pProduct, string.Empty, string.Empty);
        }
        /// <summary>
        /// Splits the product's bookable window into fixed slots and returns two lists of "HH:mm"
        /// strings, keyed "StartTimes" and "EndTimes". The window is the product's StartTime and
        /// EndTime, falling back to the venue's CMS arrive and depart times when empty. Reservation
        /// times inside a slot are inserted after that slot's boundary, and any still missing are
        /// appended at the end, so the lists need not be sorted.
        /// </summary>
        public static Dictionary<string, List<string>> LoadConfBookingIntervals(SdhProduct pProduct, string pResStartTime, string pResEndTime)
        {
            // DateTime.Parse on a time-only string gives that time on the current date, so start
            // and end share a date.
            DateTime iStartTime = string.IsNullOrEmpty(pProduct.StartTime) ? DateTime.Parse(ActiveVenueCMSTimeArrive) : DateTime.Parse(pProduct.StartTime);
            DateTime iEndTime = string.IsNullOrEmpty(pProduct.EndTime) ? DateTime.Parse(ActiveVenueCMSTimeDepart) : DateTime.Parse(pProduct.EndTime);
            string pEndTime = string.IsNullOrEmpty(pProduct.EndTime) ? ActiveVenueCMSTimeDepart : pProduct.EndTime;
            // An end of "00:00" means midnight at the close of the day. Moving it to the next
            // day's midnight keeps the span positive: 18:00 to 00:00 gives 360 minutes instead of
            // -1080.
            if (pEndTime == "00:00")
            {
                iEndTime = iEndTime.Date.AddDays(1);
            }
            // BookingIntervalID is used directly as the slot length in minutes. Zero or negative
            // values fall back to 15, which also keeps the division below from being by zero.
            int lInterval = (pProduct.BookingIntervalID > 0) ? pProduct.BookingIntervalID : 15; //Use the booking interval or the default
            double TimeSpan = iEndTime.Subtract(iStartTime).TotalMinutes;
            Dictionary<string, List<string>> StartEndTimes = new Dictionary<string, List<string>>();
            StartEndTimes.Add("StartTimes", new List<string>());
            StartEndTimes.Add("EndTimes", new List<string>());
            DateTime iStart = iStartTime;
            // The slot count is the span divided by the interval, rounded to the nearest integer
            // by Convert.ToInt32 (halves go to even). Example: 08:00 to 10:00 at 30 minutes gives
            // 4 slots, with starts 08:00 to 09:30 and ends 08:30 to 10:00. For 08:00 to 09:45,
            // 105/30 = 3.5 rounds to 4; start 09:30 is listed, but its end 10:00 passes 09:45 and
            // is skipped, so StartTimes can be longer than EndTimes.
            int I = Convert.ToInt32(TimeSpan / lInterval);
            for (int i = 0; i < I; i++)
            {
                if (iStart <= iEndTime)
                {
                    StartEndTimes["StartTimes"].Add(iStart.ToString("HH:mm"));
                    // A reservation start strictly inside this slot, such as 08:10 in the 08:00
                    // slot, is listed right after the slot start; a start exactly on a boundary is
                    // already present.
                    if (!string.IsNullOrEmpty(pResStartTime) && (DateTime.Parse(pResStartTime) > iStart && DateTime.Parse(pResStartTime) < iStart.AddMinutes(lInterval)))
                    {
                        StartEndTimes["StartTimes"].Add(DateTime.Parse(pResStartTime).ToString("HH:mm"));
                    }
                }
                if (iStart.AddMinutes(lInterval) <= iEndTime) //Assure endtime LTE iEndTime
                {
                    // A slot that ends at midnight is written as "23:59" so its end stays on the
                    // same day.
                    if (iStart.AddMinutes(lInterval).ToString("HH:mm") == "00:00")
                    {
                        StartEndTimes["EndTimes"].Add("23:59");
                    }
                    else
                    {
                        StartEndTimes["EndTimes"].Add(iStart.AddMinutes(lInterval).ToString("HH:mm"));
                        // Applies the same inside-the-slot insertion to the reservation end,
                        // except that "00:00" is never inserted here.
                        if (!string.IsNullOrEmpty(pResEndTime) && (pResEndTime != "00:00" && (DateTime.Parse(pResEndTime) > iStart && (DateTime.Parse(pResEndTime) < iStart.AddMinutes(lInterval)))))
                        {
                            StartEndTimes["EndTimes"].Add(DateTime.Parse(pResEndTime).ToString("HH:mm"));
                        }
                    }
                }
                iStart = iStart.AddMinutes(lInterval);
            }
            // The check compares raw strings, so a time outside the window is appended last. A
            // value written in another form, such as "8:10", is also appended even when "08:10"
            // was inserted above.
            if (!string.IsNullOrEmpty(pResStartTime) && !StartEndTimes["StartTimes"].ToArray().Contains(pResStartTime))
            {
                StartEndTimes["StartTimes"].Add(pResStartTime);
            }
            if (!string.IsNullOrEmpty(pResEndTime) && !StartEndTimes["EndTimes"].ToArray().Contains(pResEndTime))
            {
                StartEndTimes["EndTimes"].Add(pResEndTime);
            }
            return StartEndTimes;
        }
        /// <summary>
        /// Returns the cached status matching the product's ProductStatusID. A pProductID of zero
        /// or less skips the lookup and goes straight to the database fallback.
        /// </summary>
        public static SdhProductStatus GetProductStatus(int pProductID)
        {
            if (pProductID > 0)
            {
                // The lists load from the server on first use. If either lookup misses, a fresh
                // status from the database is returned instead of null.
                SdhProduct prod = Products.FirstOrDefault(P => P.ProductID == pProductID);
                if (prod != null)
                {
                    SdhProductStatus status = ProductStatuses.FirstOrDefault(P => P.ProductStatusID == prod.ProductStatusID);
                    if (status != null)
                    {
                        return status;
                    }
                }
            }
            return SdlDB.DBServer.LoadProductStatus();
        }
        /// <summary>
        /// Returns the country whose ID matches, or the first country in mCountries when none does.
        /// The collection must hold at least one country, since index 0 is read before the scan.
        /// </summary>
        public static SdlCountry CountryGet(int cID)
        {
            SdlCountry country = mCountries[0];
            foreach (SdlCountry tmpCountry in mCountries)
            {
                if (tmpCountry.ID == cID)
                {
                    country = tmpCountry;
                    break;
                }
            }
            return country;
        }
        /// <summary>
        /// Uses the same fallback rule, matching Name by exact, case-sensitive comparison.
        /// </summary>
        public static SdlCountry CountryGet(string cName)
        {
            SdlCountry country = mCountries[0];
            foreach (SdlCountry tmpCountry in mCountries)
            {
                if (tmpCountry.Name == cName)
                {
                    country = tmpCountry;
                    break;
                }
            }
            return country;
        }
        /// <summary>
        /// Returns the reservation type's Code, not a name; unlike most lookups here, ID 0 is
        /// accepted.
        /// </summary>
        public static string GetReservationTypeName(int resTypeID)
        {
            if ((mResTypes != null) && (resTypeID >= 0))
            {
                foreach (SdlReservationType resType in mResTypes)
                {
                    if (resTypeID == resType.ReservationTypeID)
                    {
                        return resType.Code;
                    }
                }
            }
            return "";
        }

        // ContactText1
        public static string GetContactText1Name(int pID)
        {
            if (mContacText1s != null)
            {
                foreach (SdlContactText1 contactText1 in mContacText1s)
                {
                    if (contactText1.ContactText1ID == pID)
                    {
                        return contactText1.Name;
                    }
                }
            }
            return "";
        }

        // ContactText2
        public static string GetContactText2Name(int pID)
        {
            if (mContacText2s != null)
            {
                foreach (SdlContactText2 contactText2 in mContacText2s)
                {
                    if (contactText2.ContactText2ID == pID)
                    {
                        return contactText2.Name;
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// Summarises reservations as one line per product type, in order of first appearance, each
        /// line "count x type name", joined by newlines. Example: types A, A, B give "2 x A\n1 x
        /// B". A null or empty list returns an empty string.
        /// </summary>
        public static string GetGroupProductTypes(List<SdhReservation> pResers)
        {
            int tellies = 0;
            int productTypeID = -1;
            string lRes = "";
            List<int> productTypes = new List<int>();
            if (pResers != null && pResers.Count > 0)
            {
                foreach (SdhReservation reservation in pResers)
                {
                    productTypeID = GetProductTypeID(reservation.ProductID);
                    if (!productTypes.Contains(productTypeID))
                    {
                        tellies = 0;
                        productTypes.Add(productTypeID);
                        // Each new type rescans the whole list to count it, so the work grows with
                        // the square of the list length.
                        foreach (SdhReservation reservation1 in pResers)
                        {
                            if (productTypeID == GetProductTypeID(reservation1.ProductID))
                            {
                                tellies++;
                            }
                        }
                        lRes = lRes + "\n" + tellies.ToString() + " x " + GetProductTypeNameFromProductTypeID(productTypeID);
                    }
                }
                // Every line was prefixed with "\n", so dropping the first character removes only
                // the leading newline; the list is non-empty here, so at least one line exists.
                lRes = lRes.Substring(1);
            }
            return lRes;
        }
        /// <summary>
        /// Picks the deposit percentage by priority: the other account's percentage when OtherAccID
        /// is positive, else the venue's conference percentage for conference reservations, else
        /// the venue's standard percentage.
        /// </summary>
        public static float GetDepositPerc(SdhReservation pRes)
        {
            float lRes = 0f;
            if (pRes.OtherAccID > 0)
            {
                lRes = GetAccountDepositPercentage(pRes.OtherAccID);
            }
            else if (pRes.IsConference)
            {
                lRes = ActiveVenueConfDepositPercentage;
            }
            else
            {
                lRes = ActiveVenueDepositPercentage;
            }
            return lRes;
        }
        /// <summary>
        /// Returns the matching status, or null when the list is null, the ID is negative or
        /// nothing matches, so callers must check for null.
        /// </summary>
        public static SdlReservationStatus GetReservationStatus(int resStatID)
        {
            if ((ReservationStatuses != null) && resStatID >= 0)
            {
                foreach (SdlReservationStatus resStatus in mReservationStatuses)
                {
                    if (resStatID == resStatus.ReservationStatusID)
                    {
                        return resStatus;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Empty string for a null list, non-positive ID or no match.
        /// </summary>
        public static string GetMarketCategoryName(int pMarketCategoryID)
        {
            if ((mMarketCategories != null) && (pMarketCategoryID > 0))
            {
                foreach (SdlMarketCategory marketcat in mMarketCategories)
                {
                    if (pMarketCategoryID == marketcat.MarketCategoryID)
                    {
                        return marketcat.Name;
                    }
                }
            }
            return "";
        }
        /// <summary>
        /// Empty string for a null list, non-positive ID or no match.
        /// </summary>
        public static string GetReservationText3Name(int pReservationText3ID)
        {
            if ((mReservationText3s != null) && (pReservationText3ID > 0))
            {
                foreach (SdlReservationTextThree myText in mReservationText3s)
                {
                    if (pReservationText3ID == myText.ReservationText3ID)
                    {
                        return myText.Name;
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// Replication, Determines whether this venue is in Replication or not
        /// If Reps are not setup, this will be false
        /// </summary>
        public static bool IsSymDSActive()
        {
            return mActiveVenueIDPrefix > 0;
        }
        /// <summary>
        /// Prefix 1 marks the master.
        /// </summary>
        public static bool IsSymDSMaster()
        {
            return mActiveVenueIDPrefix == 1;
        }
        /// <summary>
        /// Any prefix above 1 marks a slave, though only 2 and 3 have option sets in
        /// IsLockedByReplication.
        /// </summary>
        public static bool IsSymDSSlave()
        {
            return mActiveVenueIDPrefix > 1;
        }
        /// <summary>
        /// Decides whether replication settings forbid editing a saved reservation. Unsaved
        /// reservations (ID 0 or less) and venues without replication are never locked. The first
        /// branch the reservation satisfies picks one option area, and it is locked when
        /// MayExecuteOption refuses that area for this venue's role.
        /// </summary>
        public static bool IsLockedByReplication(SdhReservation pRes)
        {
            if (pRes.ReservationID > 0)
            {
                if (IsSymDSActive())
                {
                    // A future arrival with a status below 2 uses the Reservations option.
                    // Example: arrival tomorrow with status 1 uses Reservations, while arrival
                    // tomorrow with status 3 falls through to the Accounting branch.
                    if ((pRes.DateArrival.Date > DateTime.Today.Date) && (pRes.ReservationStatusID < 2))
                    {
                        // Prefixes other than 1, 2 and 3 fall through every switch and return
                        // false.
                        switch (mActiveVenueIDPrefix)
                        {
                            case 1:
                                return !(MayExecuteOption(mActiveVenueReplicateOptionsMaster, ReplicateOptions.Reservations));
                            case 2:
                                return !(MayExecuteOption(mActiveVenueReplicateOptionsSlave1, ReplicateOptions.Reservations));
                            case 3:
                                return !(MayExecuteOption(mActiveVenueReplicateOptionsSlave2, ReplicateOptions.Reservations));
                        }
                    }
                    else if ((pRes.ReservationStatusID == 3) || (pRes.ReservationStatusID == 4))
                    {
                        switch (mActiveVenueIDPrefix)
                        {
                            case 1:
                                return !(MayExecuteOption(mActiveVenueReplicateOptionsMaster, ReplicateOptions.Accounting));
                            case 2:
                                return !(MayExecuteOption(mActiveVenueReplicateOptionsSlave1, ReplicateOptions.Accounting));
                            case 3:
                                return !(MayExecuteOption(mActiveVenueReplicateOptionsSlave2, ReplicateOptions.Accounting));
                        }
                    }
                    else if ((pRes.DateArrival.Date <= DateTime.Today.Date) || (pRes.ReservationStatusID == 2))
                    {
                        switch (mActiveVenueIDPrefix)
                        {
                            case 1:
                                return !(MayExecuteOption(mActiveVenueReplicateOptionsMaster, ReplicateOptions.FrontDesk));
                            case 2:
                                return !(MayExecuteOption(mActiveVenueReplicateOptionsSlave1, ReplicateOptions.FrontDesk));
                            case 3:
                                return !(MayExecuteOption(mActiveVenueReplicateOptionsSlave2, ReplicateOptions.FrontDesk));
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Locks reservations that have a positive ChannelID and a WebResNumber not beginning with
        /// "S-", but only when arrival is after today. The listed channel IDs are exempt and stay
        /// editable.
        /// </summary>
        public static bool IsLockedByCRS(SdhReservation pRes)
        {
            if (pRes.ChannelID > 0 && !pRes.WebResNumber.StartsWith("S-")) 
            {// Only lock down references coming from CRS
                switch (pRes.ChannelID)
                {
                    case 1: // Direct internal
                    case 11: // Direct
                    case 12: // Direct
                    case 42: // Web2pms2go
                    case 52: // OTA
                    case 73: // OTA
                    case 76: // EventXtra-  Allow editing by OTAs
                    case 84: // OTA - AxisRooms
                    case 156: // OTA - Experia
                    case 157: // OTA - EJARROOM
                    case 293: // OTA - HOTELCLERK
                    case 492: // OTA - TravelEurope
                    case 493: // OTA - GetAway
                    case 494: // OTA - Holidaysgr
                    case 495: // OTA - AlanSafari
                    case 512: // Test
                    case 545: // Direct
                    case 548: // Direct
                        return false;
                }
                // Same-day and past arrivals stay editable even on channels that are not exempt.
                return pRes.DateArrival.Date > DateTime.Today.Date;
            }
            return false;
        }
        /// <summary>
        /// Returns false when the reservation row marks it as a conference or a conference room,
        /// and true otherwise, including when no row is found or the table comes back null.
        /// </summary>
        public static bool IsPMSReservation(int pReservationID)
        {
            bool lRes = true;
            string selectSQL = "";
            selectSQL = "SELECT IsConference,IsConfRoom FROM SdReservations WHERE ReservationID = " + pReservationID.ToString();
            DataTable tblRes = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(selectSQL));
            if (tblRes != null && tblRes.Rows.Count > 0)
            {
                // Columns are read by position: index 0 is IsConference and 1 is IsConfRoom,
                // matching the SELECT order.
                lRes = !(SdlDB.SQLGetBoolean(tblRes.Rows[0].ItemArray[0]) || SdlDB.SQLGetBoolean(tblRes.Rows[0].ItemArray[1]));
            }
            return lRes;
        }

        /// <summary>
        /// Removes only the first contact with pContactID and returns true; returns false when the
        /// list is null, empty or has no match.
        /// </summary>
        public static bool RemoveContactFromReservation(ref SdhReservation pRes, int pContactID)
        {
            if (pRes.Contacts != null && pRes.Contacts.Count > 0)
            {
                for (int i = 0; i < pRes.Contacts.Count; i++)
                {
                    if (pRes.Contacts[i].ContactID == pContactID)
                    {
                        pRes.Contacts.RemoveAt(i);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Expands the reservation's own dates and conference-room flag.
        /// </summary>
        public static List<DateTime> GetDates(SdhReservation pRes)
        {
            return GetDates(pRes.DateArrival, pRes.DateDeparture, pRes.IsConfRoom);
        }

        /// <summary>
        /// Lists one date per night, starting from arrival; for a conference room the departure is
        /// pushed a day later so the departure day is included. Example: arrival on the 1st and
        /// departure on the 3rd give the 1st and 2nd, or the 1st to the 3rd for a conference room.
        /// </summary>
        public static List<DateTime> GetDates(DateTime pArrivalDate, DateTime pDepartDate, bool pIsConfRoom)
        {
            if (pIsConfRoom)
                pDepartDate = pDepartDate.AddDays(1);
            // Nights are counted on dates only, but the returned values add days to pArrivalDate
            // itself, so they keep its time of day.
            int RoomNights = ((pDepartDate.Date) - (pArrivalDate.Date)).Days;
            List<DateTime> PeriodDates = null;

            if (RoomNights > 0)
            {
                PeriodDates = new List<DateTime>();
                for (int i = 0; i < RoomNights; i++)
                {
                    PeriodDates.Add(pArrivalDate.AddDays(i));
                }
            }
            else
            {
                // Same-day or reversed dates still return a list holding just the arrival date,
                // never an empty list.
                PeriodDates = new List<DateTime>();
                PeriodDates.Add(pArrivalDate);
            }
            return PeriodDates;
        }
        /// <summary>
        /// Searches the caller's list, not the cache; returns null for a missing list, a
        /// non-positive ID or no match.
        /// </summary>
        public static SdhCurrency GetCurrency(int currID, List<SdhCurrency> pCurrencies)
        {
            if ((pCurrencies != null) && (currID > 0))
            {
                foreach (SdhCurrency currency in pCurrencies)
                {
                    if (currID == currency.CurrencyID)
                    {
                        return currency;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Matches on the currency's Number; 0 is a valid number here, and null means no match.
        /// </summary>
        public static CurrencyCode GetCurrencyCode(int pCurrNumber)
        {
            if ((CurrencyCodes != null) && pCurrNumber >= 0)
            {
                foreach (CurrencyCode cc in CurrencyCodes)
                {
                    if (pCurrNumber == cc.Number)
                    {
                        return cc;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Returns an empty string when GetCurrencyCode finds nothing.
        /// </summary>
        public static string GetCurrencyCodeSymbol(int pCurrNumber)
        {
            CurrencyCode cc = GetCurrencyCode(pCurrNumber);
            if (cc != null)
            {
                return cc.Symbol;
            }
            return "";
        }
        /// <summary>
        /// Unknown levies, non-positive IDs and a null list all give Percentage.
        /// </summary>
        public static LevyAmountTypes GetLevyAmountType(int levyID)
        {
            if ((mLevies != null) && (levyID > 0))
            {
                foreach (LevyInfo levy in mLevies)
                {
                    if (levyID == levy.mLevyID)
                    {
                        return levy.mAmountType;
                    }
                }
            }
            return LevyAmountTypes.Percentage;
        }
        /// <summary>
        /// Empty string for any miss.
        /// </summary>
        public static string GetLevyDescription(int levyID)
        {
            if ((mLevies != null) && (levyID > 0))
            {
                foreach (LevyInfo levy in mLevies)
                {
                    if (levyID == levy.mLevyID)
                    {
                        return levy.mDescription;
                    }
                }
            }
            return "";
        }
        /// <summary>
        /// Empty string for any miss.
        /// </summary>
        public static string GetLevyName(int levyID)
        {
            if ((mLevies != null) && (levyID > 0))
            {
                foreach (LevyInfo levy in mLevies)
                {
                    if (levyID == levy.mLevyID)
                    {
                        return levy.mName;
                    }
                }
            }
            return "";
        }
        /// <summary>
        /// Returns the ID of the levy whose name matches pLevyName, ignoring case by upper-casing
        /// both sides. Blank or whitespace-only names and misses return -1.
        /// </summary>
        public static int GetLevyID(string pLevyName)
        {
            if (string.IsNullOrEmpty(pLevyName) || string.IsNullOrEmpty(pLevyName.Trim()))
            {
                return -1;
            }
            if (Levies != null)
            {
                LevyInfo li = Levies.Find(L => L.mName.ToUpper() == pLevyName.ToUpper());
                // Only a positive mLevyID from the found entry is returned.
                if (li.mLevyID > 0)
                {
                    return li.mLevyID;
                }
            }
            return -1;
        }
        /// <summary>
        /// Searches mRateNames in order; returns an empty string for a non-positive ID, an empty
        /// list or no match.
        /// </summary>
        public static string GetRateName(int pRateNameID)
        {
            if (mRateNames != null && mRateNames.Count > 0 && pRateNameID > 0)
            {
                for (int i = 0; i < mRateNames.Count; i++)
                {
                    if (mRateNames[i].RateNameID == pRateNameID)
                    {
                        return mRateNames[i].Name;
                    }
                }
            }
            return "";
        }

        public static string GetRateDescription(int pRateNameID)
        {
            if (mRateNames != null && mRateNames.Count > 0 && pRateNameID > 0)
            {
                for (int i = 0; i < mRateNames.Count; i++)
                {
                    if (mRateNames[i].RateNameID == pRateNameID)
                    {
                        return mRateNames[i].Description;
                    }
                }
            }
            return "";
        }
        /// <summary>
        /// Returns false for any miss.
        /// </summary>
        public static bool GetRateIsPackage(int pRateNameID)
        {
            if (mRateNames != null && mRateNames.Count > 0 && pRateNameID > 0)
            {
                for (int i = 0; i < mRateNames.Count; i++)
                {
                    if (mRateNames[i].RateNameID == pRateNameID)
                    {
                        return mRateNames[i].IsPackage;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Reads through the RateNames property and ListIsNullOrEmpty instead of mRateNames;
        /// returns false when nothing matches.
        /// </summary>
        public static bool IsPackageInclusive(int pRateNameID)
        {
            bool lRes = false;
            if (pRateNameID > 0)
            {
                if (!ListIsNullOrEmpty<SdhRateName>(RateNames))
                {
                    foreach (SdhRateName rateName in RateNames)
                    {
                        if (pRateNameID == rateName.RateNameID)
                        {
                            return rateName.IsPackageInclusive;
                        }
                    }
                }
            }
            return lRes;
        }
        /// <summary>
        /// Adds a zero-filled entry for one product, with type ID -1, unless the grid already has
        /// one for it.
        /// </summary>
        public static void AddProductMonthRates(ref SdhMonthRates pMonthRate, int pProdID, int rateType)
        {
            add(pProdID, -1, rateType, ref pMonthRate);
        }
        /// <summary>
        /// Adds a zero-filled entry for one product type, with product ID -1, unless the grid
        /// already has one.
        /// </summary>
        public static void AddProductTypeMonthRates(ref SdhMonthRates pMonthRate, int pProdTypeID, int rateType)
        {
            add(-1, pProdTypeID, rateType, ref pMonthRate);
        }
        /// <summary>
        /// The duplicate check compares an entry with a positive product ID on product ID only, and
        /// any other entry on product type ID. Example: adding product 5 when an entry has
        /// mProductID 5 does nothing, and adding type 3 when a type-only entry has type 3 does
        /// nothing.
        /// </summary>
        private static void add(int pProdID, int pProdTypeID, int rateType, ref SdhMonthRates pMonthRate)
        {
            if (pMonthRate.mRateVals != null)
            {
                for (int i = 0; i < pMonthRate.mRateVals.Count; i++)
                {
                    if (pMonthRate.mRateVals[i].mProductID > 0)
                    {
                        if (pMonthRate.mRateVals[i].mProductID == pProdID)
                        {
                            return;
                        }
                    }
                    else if (pMonthRate.mRateVals[i].mProductTypeID > 0 && pMonthRate.mRateVals[i].mProductTypeID == pProdTypeID)
                    {
                        return;
                    }
                }
            }
            if (pMonthRate.mRateVals == null)
            {
                pMonthRate.mRateVals = new List<SdhMonthRates.kRateVals>();
            }
            if (pMonthRate.mRateVals != null)
            {
                // The new entry is unsaved (mMonthRateID -1), dated to the current month and year,
                // uses the venue's default rate name, and is active and not a package.
                SdhMonthRates.kRateVals rateVals = new SdhMonthRates.kRateVals();
                rateVals.mMonthRateID = -1;
                rateVals.mProductID = pProdID;
                rateVals.mProductTypeID = pProdTypeID;
                rateVals.mVenueID = ActiveVenueID;
                rateVals.mMonth = DateTime.Now.Month;
                rateVals.mYear = DateTime.Now.Year;
                rateVals.mRateType = rateType;
                rateVals.mRateNameID = ActiveVenueDefaultRateNameID;
                rateVals.mIsActive = true;
                rateVals.mIsPackage = false;
                // Extras charging starts as a single 0.
                rateVals.mChargeExtrasOn = new List<int>() { 0 };
                rateVals.mQuantity = new List<int>();
                rateVals.mAdult1 = new List<decimal>();
                rateVals.mAdult2 = new List<decimal>();
                rateVals.mAdult3 = new List<decimal>();
                rateVals.mAdult4 = new List<decimal>();
                rateVals.mAdult5 = new List<decimal>();
                rateVals.mAdult6 = new List<decimal>();
                rateVals.mAdult7 = new List<decimal>();
                rateVals.mAdult8 = new List<decimal>();
                rateVals.mAdult9p = new List<decimal>();
                rateVals.mChild1 = new List<decimal>();
                rateVals.mChild2 = new List<decimal>();
                rateVals.mChild3 = new List<decimal>();
                rateVals.mUnit = new List<decimal>();
                rateVals.mAdultpp = new List<decimal>();
                rateVals.mChild1pp = new List<decimal>();
                rateVals.mChild2pp = new List<decimal>();
                rateVals.mChild3pp = new List<decimal>();
                // Each per-day list gets 31 zeros, enough for the longest month.
                for (int j = 0; j < 31; j++)
                {
                    rateVals.mQuantity.Add(0);
                    rateVals.mAdult1.Add(decimal.Zero);
                    rateVals.mAdult2.Add(decimal.Zero);
                    rateVals.mAdult3.Add(decimal.Zero);
                    rateVals.mAdult4.Add(decimal.Zero);
                    rateVals.mAdult5.Add(decimal.Zero);
                    rateVals.mAdult6.Add(decimal.Zero);
                    rateVals.mAdult7.Add(decimal.Zero);
                    rateVals.mAdult8.Add(decimal.Zero);
                    rateVals.mAdult9p.Add(decimal.Zero);
                    rateVals.mChild1.Add(decimal.Zero);
                    rateVals.mChild2.Add(decimal.Zero);
                    rateVals.mChild3.Add(decimal.Zero);
                    rateVals.mUnit.Add(decimal.Zero);
                    rateVals.mAdultpp.Add(decimal.Zero);
                    rateVals.mChild1pp.Add(decimal.Zero);
                    rateVals.mChild2pp.Add(decimal.Zero);
                    rateVals.mChild3pp.Add(decimal.Zero);

                }
                pMonthRate.mRateVals.Add(rateVals);
            }
        }
        /// <summary>
        /// Filters the grid in place to the entries that match pIDs. With pIsAccom true, all
        /// product entries are kept, and product-type entries only when their type ID is in pIDs.
        /// With pIsAccom false, all product-type entries are kept, and product entries only when
        /// their product ID is in pIDs. Entries with neither ID positive are dropped. Example:
        /// pIsAccom true and pIDs {3} keep product entry 5 and type entry 3 and drop type entry 4.
        /// </summary>
        public static void UpdateMonthRates(ref SdhMonthRates pMonthRates, List<int> pIDs, bool pIsAccom)
        {
            if (pMonthRates.mRateVals != null)
            {
                List<SdhMonthRates.kRateVals> rateValsNew = new List<SdhMonthRates.kRateVals>();
                for (int i = 0; i < pMonthRates.mRateVals.Count; i++)
                {
                    if (pIsAccom)
                    {
                        if (pMonthRates.mRateVals[i].mProductID > 0)
                        {
                            rateValsNew.Add(pMonthRates.mRateVals[i]);
                        }
                        else if (pMonthRates.mRateVals[i].mProductTypeID > 0)
                        {
                            foreach (int ID in pIDs)
                            {
                                if (pMonthRates.mRateVals[i].mProductTypeID == ID)
                                {
                                    rateValsNew.Add(pMonthRates.mRateVals[i]);
                                    break;
                                }
                            }
                        }
                    }
                    else if (pMonthRates.mRateVals[i].mProductID > 0)
                    {
                        foreach (int ID in pIDs)
                        {
                            if (pMonthRates.mRateVals[i].mProductID == ID)
                            {
                                rateValsNew.Add(pMonthRates.mRateVals[i]);
                                break;
                            }
                        }
                    }
                    else if (pMonthRates.mRateVals[i].mProductTypeID > 0)
                    {
                        rateValsNew.Add(pMonthRates.mRateVals[i]);
                    }
                }
                // The filtered list replaces the old one and keeps the surviving entries in their
                // original order.
                pMonthRates.mRateVals = rateValsNew;
            }
        }
        /// <summary>
        /// Formats an amount with the venue currency symbol and two decimals, putting the sign
        /// before the symbol. With symbol S, 12.5 gives "S 12.50" and -12.5 gives "-S 12.50". The
        /// decimal separator follows the current culture, and the string is returned as object.
        /// </summary>
        public static object GetCurrencyString(decimal pAmount)
        {
            if (pAmount >= Decimal.Zero)
            {
                return ActiveVenueCurrencySymbol + " " + pAmount.ToString("0.00");
            }
            else
            {
                return "-" + ActiveVenueCurrencySymbol + " " + (Decimal.MinusOne * pAmount).ToString("0.00");
            }
        }
        /// <summary>
        /// Returns mRuleDays of the first tax with pTaxID when its rule is active; an inactive
        /// rule, an unknown ID or an empty list gives 0.
        /// </summary>
        public static int GetRuleDays(int pTaxID)
        {
            int lRes = 0;
            if (mTaxes != null && Taxes.Count > 0)
            {
                for (int i = 0; i < mTaxes.Count; i++)
                {
                    if (Taxes[i].mTaxID == pTaxID)
                    {
                        if (!Taxes[i].mRuleActive)
                        {
                            break;
                        }
                        lRes = Taxes[i].mRuleDays;
                        break;
                    }
                }
            }
            return lRes;
        }
        /// <summary>
        /// The default tax is the first active tax with a name, in Taxes order, and "Vat" is used
        /// when there is none. GetDefaultTaxID uses the same rule, so the two agree.
        /// </summary>
        public static string GetDefaultTaxName()
        {
            string lRes = "Vat";
            if (Taxes != null)
            {
                foreach (TaxInfo ti in Taxes)
                {
                    if (ti.mIsActive && ti.mName != null)
                    {
                        lRes = ti.mName;
                        break;
                    }
                }
            }
            return lRes;
        }
        /// <summary>
        /// Returns -1 when no active, named tax exists; CreateProductTypeID passes this value on to
        /// PutTaxes.
        /// </summary>
        public static int GetDefaultTaxID()
        {
            int lRes = -1;
            if (Taxes != null)
            {
                foreach (TaxInfo ti in Taxes)
                {
                    if (ti.mIsActive && ti.mName != null)
                    {
                        lRes = ti.mTaxID;
                        break;
                    }
                }
            }
            return lRes;
        }
        /// <summary>
        /// Finds the first active, named tax whose standard or rule percentage equals pPercentage
        /// exactly, as doubles compared with ==. Zero, negative or unmatched percentages give -1.
        /// Example: 15 matches a tax with mPercentage 15 or mRulePercentage 15.
        /// </summary>
        public static int GetTaxID(double pPercentage)
        {
            int lRes = -1;
            if (pPercentage <= 0d)
            {
                return lRes;
            }
            if (Taxes != null)
            {
                foreach (TaxInfo ti in Taxes)
                {
                    if (ti.mIsActive && ti.mName != null)
                    {
                        if (ti.mPercentage == pPercentage || ti.mRulePercentage == pPercentage)
                        {
                            lRes = ti.mTaxID;
                            break;
                        }
                    }
                }
            }
            return lRes;
        }
        /// <summary>
        /// Returns the active tax with pTaxID, or a new default TaxInfo, not null, when the tax is
        /// missing or inactive.
        /// </summary>
        public static TaxInfo GetTaxInfo(int pTaxID)
        {
            TaxInfo lRes = new TaxInfo();
            if (Taxes != null)
            {
                foreach (TaxInfo ti in Taxes)
                {
                    if (ti.mIsActive && ti.mTaxID == pTaxID)
                    {
                        lRes = ti;
                        break;
                    }
                }
            }
            return lRes;
        }
    }
}
