using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using CurrencyCodes;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using static BelraBex.Enums;

namespace BelraBex
{
    /// <summary>
    /// Static helpers over the shared currency list in SdlCache; every lookup scans that list and
    /// works only after Reload or AddCurrency has filled it.
    /// </summary>
    public class SdhCurrencies
    {
        //
        //  Static list of all currencies defined against venue(s)
        //
        public SdhCurrencies() { }




        /// <summary>
        /// Reload the statis list of currencies
        /// </summary>
        /// <returns></returns>
        public static bool Reload()
        {
            // Clearing first means a throw from LoadAll leaves the cache null, so the lookups
            // return null, "" or zero rather than stale data.
            SdlCache.Currencies = null;
            SdlCache.Currencies = LoadAll();
            if (SdlCache.Currencies != null)
                return true;
            // LoadAll returns an empty list, not null, when the table has no rows, so this branch
            // is reached only if LoadAll itself returns null.
            return false;
        }
        /// <summary>
        /// Get currency info from the cache for a given curreencyID
        /// </summary>
        /// <param name="currID"></param>
        /// <returns></returns>
        public static SdhCurrency GetCurrency(int currID)
        {
            // A null cache or an ID of zero or below gives null instead of throwing; with
            // duplicate IDs the first match in list order wins.
            if (SdlCache.Currencies != null)
            {

                if (currID > 0)
                {
                    foreach (SdhCurrency vCurr in SdlCache.Currencies)
                    {
                        if (currID == vCurr.CurrencyID)
                            return vCurr;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Swaps the cached entry with the same CurrencyID for the given object; false when the
        /// cache is null, the ID is not positive or no entry matches. The database is not touched.
        /// </summary>
        public static bool ResetCurrency(SdhCurrency currency)
        {
            if (SdlCache.Currencies != null)
            {

                // A null currency throws here before any search.
                if (currency.CurrencyID > 0)
                {
                    for (int x = 0; x < SdlCache.Currencies.Count; x++)
                    {
                        if (SdlCache.Currencies[x].CurrencyID == currency.CurrencyID)
                        {
                            SdlCache.Currencies[x] = currency;
                            return true;
                        }
                    }

                }

            }
            return false;
        }


        /// <summary>
        /// Appends to the cache only, without checking for a duplicate CurrencyID and without a
        /// database write; always returns true.
        /// </summary>
        public static bool AddCurrency(SdhCurrency pCurrency)
        {

            if (SdlCache.Currencies == null)
            {
                SdlCache.Currencies = new List<SdhCurrency>(1);
                SdlCache.Currencies.Add(pCurrency);
            }
            else
            {
                // Builds a new list instead of adding in place, so code still holding the old list
                // reference does not see the added item.
                SdhCurrency[] newList = new SdhCurrency[SdlCache.Currencies.Count + 1];
                Array.Copy(SdlCache.Currencies.ToArray(), newList, SdlCache.Currencies.Count);
                newList[SdlCache.Currencies.Count] = pCurrency;
                SdlCache.Currencies = ((SdhCurrency[])newList).ToList();
            }
            return true;
        }



        /// <summary>
        /// Returns the currency name from the cache for a given currencyID
        /// </summary>
        /// <param name="currID"></param>
        /// <returns></returns>
        public static string GetCurrencyName(int currID)
        {
            if (SdlCache.Currencies != null)
            {
                if (currID > 0)
                {
                    foreach (SdhCurrency vCurr in SdlCache.Currencies)
                    {
                        if (currID == vCurr.CurrencyID)
                            return vCurr.Name;
                    }
                }
            }
            // An unknown ID gives an empty name rather than null.
            return "";
        }

        /// <summary>
        /// Returns the Exchange Rate from the cache for a given currencyID
        /// </summary>
        /// <param name="currID"></param>
        /// <returns></returns>
        public static decimal GetExchangeRate(int currID)
        {
            if (SdlCache.Currencies != null)
            {
                if (currID > 0)
                {
                    foreach (SdhCurrency vCurr in SdlCache.Currencies)
                    {
                        if (currID == vCurr.CurrencyID)
                            return vCurr.ExchangeRate;
                    }
                }
            }
            // An unknown ID yields a rate of 0, so a caller that multiplies by it gets 0 rather
            // than an error.
            return default(decimal);
        }



        /// <summary>
        /// Same lookup as GetCurrencyName, returning the symbol, which LoadAll takes from the
        /// currency codes rather than the stored column.
        /// </summary>
        public static string GetCurrencySymbol(int currID)
        {
            if (SdlCache.Currencies != null)
            {
                if (currID > 0)
                {
                    foreach (SdhCurrency vCurr in SdlCache.Currencies)
                    {
                        if (currID == vCurr.CurrencyID)
                            return vCurr.Symbol;
                    }
                }
            }
            // An unknown ID gives an empty symbol rather than null.
            return "";
        }

        /// <summary>
        /// Load all currency information from the database
        /// </summary>
        /// <returns></returns>
        public static List<SdhCurrency> LoadAll()
        {
            string vSql;
            List<SdhCurrency> vList = new List<SdhCurrency>();
            try
            {


                // Rows come back sorted by Name, so the cache and every first-match lookup follow
                // that order.
                vSql = "SELECT CurrencyID,CurrencyNumber,Name,Symbol,ExchangeRate " + "FROM SdlCurrencies ORDER BY Name";


                using (IDatabase vDatabase = DatabaseHandler.GetDatabaseHandler())
                {
                    vDatabase.CreateCommand(vSql);
                    using (DbDataReader vReader = vDatabase.ExecuteReader())
                    {
                        while (vReader.Read())
                        {
                            SdhCurrency vCurr = new SdhCurrency();
                            // CurrencyID is the row key; CurrencyNumber is the key used to fetch
                            // the currency code entry.
                            vCurr.CurrencyID = vDatabase.SQLGetId(vReader, 0);
                            vCurr.CurrencyNumber = vDatabase.SQLGetId(vReader, 1);
                            vCurr.Name = vReader.GetString(2);
                            //get from codes
                            CurrencyCode currCode = SdlCache.CurrencyCodes.Get(vCurr.CurrencyNumber);
                            // The Symbol column (index 3) is not read; the symbol always comes
                            // from the currency code, and a CurrencyNumber with no code entry
                            // throws here.
                            vCurr.Symbol = currCode.Symbol;
                            vCurr.ExchangeRate = vReader.GetDecimal(4);
                            vList.Add(vCurr);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Rewraps any failure with the same message, keeping the original as the inner
                // exception.
                throw new Exception(e.Message, e);
            }
            return vList;
        }

        /// <summary>
        /// Returns the codes offered in setup: optionally the venue's own currency first, then
        /// every known code that already has a row in the cache.
        /// </summary>
        public static List<CurrencyCode> GetSetupCurrencyCodes(bool pIncludeVenueDefault = false)
        {
            List<CurrencyCode> currCodes = new List<CurrencyCode>();

            // At the bare minimum include default Venue currency
            if (pIncludeVenueDefault)
            {
                SdlVenueInfo venInfo = SdlCache.ActiveVenueFromDB;
                // Added before the loop so that the Contains check below keeps the venue currency
                // from being listed twice.
                currCodes.Add(SdlCache.CurrencyCodes.Get(venInfo.CurrencyNumber));
            }

            // With no cache, only the optional venue entry is returned, or an empty list.
            if (SdlCache.Currencies != null)
            {
                CurrencyCodes.CurrencyCodes allCurrs = new CurrencyCodes.CurrencyCodes();
                foreach (CurrencyCode code in allCurrs.CurrCodes)
                {
                    // Exclude if currency code is already in list, either it's the venue code or has been added.
                    if (!currCodes.Contains(code))
                    {
                        // Include if exchange rate for currency code has already been set!
                        if (SdlCache.Currencies.Exists(curr => code.Number == curr.CurrencyNumber))
                        {
                            currCodes.Add(code);
                        }
                    }
                }
            }


            return currCodes;
        }

        /// <summary>
        /// Gets the venue alternative currency
        /// </summary>
        /// <returns>Currency object or null</returns>
        public static SdhCurrency GetVenueAltCurrency()
        {
            // Only a venue with foreign currency activated and a non-empty cache passes this test.
            if (SdlCache.ActiveVenue.ActivateForeignCurrency && SdlCache.Currencies != null && SdlCache.Currencies.Count > 0)
            {
                foreach (SdhCurrency curr in SdlCache.Currencies)
                {
                    // Only the currency whose ID matches the venue's ForeignCurrencyID is
                    // returned; no match gives null.
                    if (curr.CurrencyID == SdlCache.ActiveVenue.ForeignCurrencyID)
                        return curr;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the alternative currency amount
        /// </summary>
        /// <param name="pTotal">Amount to be converted</param>
        /// <param name="pIncludeSymbol">Add currency symbol if true</param>
        /// <returns>Alternative currency amount string format: # ##0.00</returns>
        public static string GetAltCurr(decimal pTotal, bool pIncludeSymbol = true)
        {

            //operate in default currency
            string currSymbol = SdlCache.ActiveVenue.CurrencySymbol;

            //check if venue is enable for foreign currency
            SdhCurrency venueForeignCurrency = GetVenueAltCurrency();
            // With no alternative currency the amount stays unconverted and takes the venue's own
            // symbol.
            if (venueForeignCurrency != null)
            {
                //we should be in foreign currency from here on
                currSymbol = venueForeignCurrency.Symbol;
                pTotal = pTotal * venueForeignCurrency.ExchangeRate;
            }

            // The symbol goes in as a literal prefix of a custom numeric format, so format
            // characters inside a symbol would be read as format codes.
            return pTotal.ToString((pIncludeSymbol ? currSymbol : "") + "# ##0.00");
        }
    }
}
