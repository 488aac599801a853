/*
 * Writes per-night income charges at override prices for a quote, a group of reservations or a
 * single reservation. The constructor picks one of these three modes from a GenerateInfo. Generate
 * walks each date from GarletorCache.GetDates and calls generateTransactions for it. That method
 * matches override items by reservation ID and calls saveTran once per guest type with a positive
 * count. saveTran prices the charge, works out the first tax, saves it by the mode's route and
 * appends it to mTranArray, whose count is Generate's result. The static GetOverrideRatesList
 * builds the item list from the arrival month's rates.
 */
using SBase;
using BaseClasses;
using System;
using System.Collections.Generic;

namespace BelraBex
{
    public class OverrideRates
    {
        /// <summary>
        /// Mode flags: quote is checked first, then group, and when neither is set the single
        /// reservation in mRes is used.
        /// </summary>
        private bool mIsQuote = false;
        private SdhQuote mQuote;
        private bool mIsGroup = false;
        private bool mChargeMaster = false;
        private List<SdhReservation> mGroup;
        /// <summary>
        /// Holds the single reservation for Generate, but saveTran replaces it with a reservation
        /// loaded from the resID of each charge it saves.
        /// </summary>
        private SdhReservation mRes;
        private int mRateNameID = -1;
        /// <summary>
        /// Collects every saved charge; Generate returns true only when it is non-empty.
        /// </summary>
        private List<SdhTransaction> mTranArray = new List<SdhTransaction>();
        /// <summary>
        /// Override prices per reservation and product; only items whose ReservationID equals the
        /// ID being charged are used.
        /// </summary>
        private List<Item> mDataTableItems;
        private bool mUseCustomTax = false;
        /// <summary>
        /// A percentage, applied as a tax already included in the amount, and used only when
        /// mUseCustomTax is set.
        /// </summary>
        private decimal mCustomTaxAmount = 0;

        private int mActiveUserID = -1;

        /// <summary>
        /// Only the fields of the chosen mode are read: Quote when IsQuote, Group and ChargeMaster
        /// when IsGroup and not IsQuote, otherwise Res.
        /// </summary>
        public struct GenerateInfo
        {
            public bool IsQuote;
            public SdhQuote Quote;
            public bool IsGroup;
            public bool ChargeMaster;
            public List<SdhReservation> Group;
            public SdhReservation Res;
            public bool UseCustomTax;
            public decimal CustomTaxAmount;
            public int RateNameID;
            public int ActiveUserID;
            public List<Item> DataTableItems;
        }

        /// <summary>
        /// Per-person unit prices for each guest type; for quotes, ReservationID is compared with
        /// the QuoteID.
        /// </summary>
        public struct Item
        {
            public int ProductID;
            public int ReservationID;
            public string Description;
            public decimal Adult;
            public decimal Child1;
            public decimal Child2;
            public decimal Child3;
        }

        public OverrideRates(GenerateInfo pGenerateInfo)
        {
            mTranArray = new List<SdhTransaction>();

            // If IsQuote and IsGroup are both set, quote mode wins and the group fields are
            // ignored.
            if (pGenerateInfo.IsQuote)
            {
                mIsQuote = true;
                mQuote = pGenerateInfo.Quote;
            }
            else if(pGenerateInfo.IsGroup)
            {
                mIsGroup = true;
                mGroup = pGenerateInfo.Group;
                mChargeMaster = pGenerateInfo.ChargeMaster;
            }
            else
            {
                mRes = pGenerateInfo.Res;
            }

            mDataTableItems = pGenerateInfo.DataTableItems;
            mRateNameID = pGenerateInfo.RateNameID;

            // CustomTaxAmount is ignored unless UseCustomTax is true, so it stays 0 otherwise.
            if (pGenerateInfo.UseCustomTax)
            {
                mUseCustomTax = pGenerateInfo.UseCustomTax;
                mCustomTaxAmount = pGenerateInfo.CustomTaxAmount;
            }

            mActiveUserID = pGenerateInfo.ActiveUserID;
        }

        /// <summary>
        /// Returns true only if at least one charge was saved. Nights come from
        /// GarletorCache.GetDates for each arrival to departure range. A null date list skips that
        /// quote or booking and writes no log entry.
        /// </summary>
        public bool Generate()
        {
            SdhTransaction tran = new SdhTransaction(Enums.TransactionTypes.Income);
            List<DateTime> lDates = null;
            int i = 0;

            if (mIsQuote)
            {

                // For a quote, each accommodation product is charged on every date, so one
                // matching item is charged once per product per date, and no activity log entry is
                // written.
                lDates = GarletorCache.GetDates(mQuote.DateArrival, mQuote.DateDeparture, false);
                if (lDates != null && mQuote.AccProducts != null)
                {
                    for (int accProdCount = 0; accProdCount < mQuote.AccProducts.Count; accProdCount++)
                    {
                        for (i = 0; i < lDates.Count; i++)
                        {
                            generateTransactions(mQuote.QuoteID, -1, mQuote.OtherAccID, mQuote.AccProducts[accProdCount].Adults,
                                mQuote.AccProducts[accProdCount].Child1, mQuote.AccProducts[accProdCount].Child2, mQuote.AccProducts[accProdCount].Child3,
                                lDates[i]);
                        }
                    }
                }

            }
            else if (mIsGroup)
            {
                if (mGroup != null)
                {
                    // Each group member uses its own arrival and departure dates, and the log
                    // entry is written per reservation whenever a date list is returned, even if
                    // no charge was saved.
                    foreach (SdhReservation res in mGroup)
                    {
                        lDates = GarletorCache.GetDates(res.DateArrival, res.DateDeparture, false);
                        if (lDates != null)
                        {
                            for (i = 0; i < lDates.Count; i++)
                            {
                                // The group folio is passed through so that saveTran can post to
                                // the group master when mChargeMaster is set.
                                generateTransactions(res.ReservationID, res.GroupReservationFolio, res.AgentID, res.Adults, res.Child1,
                                    res.Child2, res.Child3, lDates[i]);
                            }

                            SdlActivityLog.AddActivity("User overrode rates", Enums.ActivityCategory.Reservation, res.ReservationID, mActiveUserID);
                        }
                    }
                }

            }
            else
            {
                lDates = GarletorCache.GetDates(mRes.DateArrival, mRes.DateDeparture, false);
                if (lDates != null)
                {
                    for (i = 0; i < lDates.Count; i++)
                    {
                        // A single reservation passes -1 as folio. For example, three dates with 2
                        // adults, 1 Child1 and one matching item give six saveTran calls.
                        generateTransactions(mRes.ReservationID, -1, mRes.AgentID, mRes.Adults, mRes.Child1, mRes.Child2, mRes.Child3, lDates[i]);
                    }

                    SdlActivityLog.AddActivity("User overrode rates", Enums.ActivityCategory.Reservation, mRes.ReservationID, mActiveUserID);
                }
            }

            return mTranArray != null && mTranArray.Count > 0;
        }

        /// <summary>
        /// Zero guest counts create no charge, and each matching item is charged separately, so two
        /// items with the same reservation and product both post.
        /// </summary>
        private void generateTransactions(int resID, int groupFolio, int accID, int adults, short child1, short child2, short child3, DateTime curDate)
        {
            if (mDataTableItems != null && mDataTableItems.Count > 0)
            {
                foreach (Item item in mDataTableItems)
                {
                    // Items with ProductID 0 or less are skipped.
                    if (item.ReservationID == resID && item.ProductID > 0)
                    {

                        // Adults
                        if (adults > 0)
                        {
                            saveTran(item.ProductID, resID, groupFolio, accID, curDate, adults, item.Adult, Enums.GuestTypes.Adults);
                        }

                        // Children
                        if (child1 > 0)
                        {
                            saveTran(item.ProductID, resID, groupFolio, accID, curDate, child1, item.Child1, Enums.GuestTypes.Child1);
                        }
                        if (child2 > 0)
                        {
                            saveTran(item.ProductID, resID, groupFolio, accID, curDate, child2, item.Child2, Enums.GuestTypes.Child2);
                        }
                        if (child3 > 0)
                        {
                            saveTran(item.ProductID, resID, groupFolio, accID, curDate, child3, item.Child3, Enums.GuestTypes.Child3);
                        }
                    }
                }
            }
        }

        private void saveTran(int prodID, int resID, int groupFolio, int accID, DateTime effDate, int qty, decimal unitPrice, Enums.GuestTypes pTypeOfGuest)
        {
            SdhTransaction tran = null;
            mRes = new SdhReservation(resID);

            tran = new SdhTransaction(Enums.TransactionTypes.Income);
            tran.ProductID = prodID;
            tran.DateEffective = effDate;
            tran.RateNameID = mRateNameID;

            // A package rate name is also recorded as the charge's PackageID.
            if (SdhRateNames.IsPackage(mRateNameID)) tran.PackageID = mRateNameID;

            SdhMonthRates.GetRateType(tran.ProductID, mRateNameID, tran.DateEffective);

            tran.Quantity = (short)qty;
            // The total is unit price times guest count; for example 120 × 2 = 240.
            tran.Amount = unitPrice * qty;
            // A zero total means nothing is saved or added to mTranArray, so zero-priced items do
            // not count toward Generate's result.
            if (tran.Amount != 0)
            {
                tran.Amount = tran.Amount;

                //Calculate tax
                if (tran.ProductID > 0)
                {
                    // Tax rules are looked up by the product's type and the reservation ID, but
                    // only the first entry, and only when it is active, sets Tax1.
                    List<Structs.TaxInfo> taxInfo = SdhTaxes.GetTaxInfos(SdhProducts.GetProductTypeID(tran.ProductID), resID);

                    if (taxInfo != null)
                    {

                        bool isLongStayTax;
                        for (int i = 0; i < taxInfo.Count; i++)
                        {
                            if (mUseCustomTax)
                            {
                                decimal customPerc = mCustomTaxAmount;
                                if (i == 0 && taxInfo[i].mIsActive)
                                {
                                    tran.Tax1ID = taxInfo[i].mTaxID;
                                    // Takes the tax out of a tax-inclusive total: 240 at 15% gives
                                    // 240 × 15 / 115 ≈ 31.30.
                                    tran.Tax1 = (tran.Amount * customPerc) / (100 + customPerc);
                                    tran.Tax1Perc = (double)customPerc;
                                }
                            }
                            else
                            {
                                if (i == 0 && taxInfo[i].mIsActive)
                                {
                                    tran.Tax1ID = taxInfo[i].mTaxID;
                                    string txtTax = tran.TaxLabel;
                                    // Quotes are taxed over their whole arrival-to-departure span;
                                    // reservations are taxed on the charge's effective date.
                                    if (mIsQuote)
                                    {
                                        tran.Tax1 = GarletorCache.CalculateTax(out isLongStayTax, tran.Amount, taxInfo[i].mTaxID, tran.ProductID, mQuote.DateArrival, mQuote.DateDeparture, ref txtTax, tran.Quantity, false, tran.RateNameID);
                                    }
                                    else
                                    {
                                        tran.Tax1 = GarletorCache.CalculateTax(out isLongStayTax, tran.Amount, taxInfo[i].mTaxID, tran.ProductID, tran.DateEffective, ref txtTax, tran.Quantity, false, tran.RateNameID);
                                    }

                                    tran.TaxLabel = txtTax;
                                    tran.Tax1Perc = taxInfo[i].mPercentage;
                                    tran.IsLongStay = isLongStayTax;
                                }
                            }
                        }
                    }
                }

                tran.AccountID = accID;
                tran.ReservationID = resID;
                tran.RateNameID = mRateNameID;

                // All guest counts are cleared first so that only the guest type being charged
                // carries the quantity.
                tran.Adults = 0;
                tran.Child1 = 0;
                tran.Child2 = 0;
                tran.Child3 = 0;

                switch (pTypeOfGuest)
                {
                    case Enums.GuestTypes.Adults:
                        tran.Adults = Convert.ToInt16(qty);
                        break;
                    case Enums.GuestTypes.Child1:
                        tran.Child1 = Convert.ToInt16(qty);
                        break;
                    case Enums.GuestTypes.Child2:
                        tran.Child2 = Convert.ToInt16(qty);
                        break;
                    case Enums.GuestTypes.Child3:
                        tran.Child3 = Convert.ToInt16(qty);
                        break;
                }

                // Quotes go through InsertQuote. Group charges with mChargeMaster load the group
                // folio reservation and post against its agent and reservation, passing the
                // member's resID as well. All other charges use SaveReservationTransaction.
                if (mIsQuote)
                {
                    tran.InsertQuote(DateTime.Now, tran.AccountID, tran.ReservationID, mActiveUserID);
                }
                else
                {
                    if (mIsGroup)
                    {
                        if (mChargeMaster)
                        {
                            SdhReservation gRes = new SdhReservation(groupFolio);
                            tran.Create(gRes.AgentID, gRes.ReservationID, resID, tran.ProductID, -1, false, false, false, false, mActiveUserID);
                        }
                        else
                        {
                            SdhTransaction.SaveReservationTransaction(ref tran, mActiveUserID);
                        }
                    }
                    else
                    {
                        SdhTransaction.SaveReservationTransaction(ref tran, mActiveUserID);
                    }
                }
                // Only charges that reached a save route are added, after they are saved.
                GarletorCache.AddTranToTranArray(tran, ref mTranArray);

                tran.LevyTrans = null;
            }
        }

        /// <summary>
        /// Builds override items from the rates of the arrival month only, priced by getRateAmount
        /// for the given adult count; returns an empty list when there are no rate values.
        /// </summary>
        public static List<Item> GetOverrideRatesList(int pRateNameID, DateTime pDateArrival, int pProductID, int pAdults, int pResID)
        {
            List<Item> items = new List<Item>();

            SdhMonthRates rates = new SdhMonthRates(pDateArrival.Month, pDateArrival.Year, pRateNameID);
            if (rates == null) return items;
            if (rates.mRateVals == null) return items;
            if (rates.mRateVals.Count <= 0) return items;

            for (int i = 0; i < rates.mRateVals.Count; i++)
            {
                // Rate values for months other than the arrival month are skipped, even if the
                // stay runs past that month.
                if (rates.mRateVals[i].mMonth == pDateArrival.Month && rates.mRateVals[i].mYear == pDateArrival.Year)
                {
                    // Entries tied to a product type yield an item for pProductID only when its
                    // type matches; other entries yield their own product, but only for a package
                    // rate name.
                    if (rates.mRateVals[i].mProductTypeID > 0)
                    {
                        if (SdhProducts.GetProductTypeID(pProductID) == rates.mRateVals[i].mProductTypeID)
                        {
                            Structs.RateAmmountValuesStruct ammounVals = SdhTransactionGenerate.getRateAmount(pAdults, pDateArrival, rates.mRateVals[i]);
                            items.Add(new Item()
                            {
                                ProductID = pProductID,
                                Description = SdhProducts.GetProductDescription(pProductID),
                                Adult = ammounVals.Adult,
                                Child1 = ammounVals.Child1,
                                Child2 = ammounVals.Child2,
                                Child3 = ammounVals.Child3,
                                ReservationID = pResID
                            });
                        }
                    }
                    else if (SdhRateNames.IsPackage(pRateNameID))
                    {
                        Structs.RateAmmountValuesStruct ammounVals = SdhTransactionGenerate.getRateAmount(pAdults, pDateArrival, rates.mRateVals[i]);
                        items.Add(new Item()
                        {
                            ProductID = rates.mRateVals[i].mProductID,
                            Description = SdhProducts.GetProductDescription(rates.mRateVals[i].mProductID),
                            Adult = ammounVals.Adult,
                            Child1 = ammounVals.Child1,
                            Child2 = ammounVals.Child2,
                            Child3 = ammounVals.Child3,
                            ReservationID = pResID
                        });
                    }
                }
            }
            return items;
        }
    }
}
