/*
 * Reads and writes the foreign-currency exchange details stored on reservations. The update path
 * stamps the venue's foreign currency number, a given rate and today's date onto the passed
 * reservation object, then onto the database rows for that reservation or its whole group, in one
 * UPDATE. The read path starts from the venue's alternate currency and its current rate, and
 * replaces them with the reservation's stored values when that row has a currency number set. Both
 * paths stop early when the venue has foreign currency switched off.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Windows.Forms;
using CurrencyCodes;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using SBase;

namespace BelraBex
{
    public class ApplyExchangeRate
    {
        #region " Most Used Methods "
        /// <summary>
        /// Bundles a save outcome with the currency number, rate and date that were applied.
        /// </summary>
        public struct UpdateResExchangeRateResponse
        {
            public bool Saved;
            public int CurrencyNumber;
            public decimal CurrencyRate;
            public DateTime CurrencyDateTime;
        }

        /// <summary>
        /// Updates the exchange rate of a reservation or a group. If pWholeGroup this will update the entire group's exhange rate.
        /// </summary>
        /// <param name="pRes">The reservation as a reference.</param>
        /// <param name="pWholeGroup">Whether to update the whole group of this reservation.</param>
        /// <returns>Returns true if saving was susccessful.</returns>
        public static bool UpdateReservationExchangeRate(ref SdhReservation pRes, bool pWholeGroup, decimal pExchangeRate)
        {
            // Returns false without touching pRes when foreign currency is off. The same happens
            // at the currency check below.
            if (!SdlCache.ActiveVenue.ActivateForeignCurrency)
                return false;

            bool success;
            string sqlString = string.Empty;
            string resIDs = string.Empty;

            SdhCurrency altCurr = SdhCurrencies.GetCurrency(SdlCache.ActiveVenue.ForeignCurrencyID);
            if (altCurr == null)
                return false;

            // pRes is changed before the ID list is checked and before the database write. After a
            // false return from the count check, or after an exception, the caller's object
            // already carries the new currency, rate and date. The date is truncated to midnight.
            pRes.CurrencyNumber = altCurr.CurrencyNumber;
            pRes.CurrencyRate = pExchangeRate;
            pRes.CurrencyDateTime = DateTime.Now.Date;

            List<int> resIDList;
            if (!pWholeGroup)
            {
                resIDList = new List<int>();
                resIDList.Add(pRes.ReservationID);
            }
            else
            {
                // For a group, the IDs come from the reservation's GroupReservationFolio. An empty
                // list returns false below, with nothing written to the database.
                resIDList = SdhGroupReservation.GetResersFromGroupID(pRes.GroupReservationFolio);
            }

            if (resIDList.Count <= 0)
                return false;

            try
            {
                // For IDs 12, 15 and 20 this gives "12,15,20", which becomes the IN list. The
                // values are integers formatted as text.
                resIDs = String.Join(",", resIDList.Select(x => x.ToString()).ToArray());
                // Every reservation in the list also receives pRes's two PDF exclusion flags,
                // written as SQL boolean literals. The currency values are sent as typed
                // parameters.
                sqlString = "UPDATE SdReservations SET " + 
                    "CurrencyNumber=@CurrencyNumber," + 
                    "CurrencyRate=@CurrRate," + 
                    "CurrencyDateTime=@CurrDate," + 
                    "ExcludeLocalPricePDF=" + DatabaseHandler.SQLBoolean(pRes.ExcludeLocalPricePDF) + "," + 
                    "ExcludeForeignPricePDF=" + DatabaseHandler.SQLBoolean(pRes.ExcludeForeignPricePDF) + 
                    "" + 
                    " WHERE ReservationID IN (" + resIDs + ")";
                                
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand(sqlString, null);
                    db.AddParameter("@CurrDate", DbType.DateTime, DateTime.Now.Date, ParameterDirection.Input);
                    db.AddParameter("@CurrRate", DbType.Decimal, pRes.CurrencyRate, ParameterDirection.Input);
                    db.AddParameter("@CurrencyNumber", DbType.Int32, pRes.CurrencyNumber, ParameterDirection.Input);
                    // success is true when at least one reservation row was updated.
                    success = (db.ExecuteNonQuery() > 0);
                }
                
                return success;
            }
            catch (Exception ex)
            {
                throw new Exception("Could not ApplyExchangeRate for ReservationIDs(" + resIDs + "), Rate=" + pExchangeRate.ToString() + "", ex);
            }
        }

        /// <summary>
        /// Gets the currency information of that reservation.
        /// </summary>
        /// <param name="pReservationID">The ID of the reservation.</param>
        /// <returns>Returns Structs.ResExchangeCurrencyInfo containing the information or just the Alt Currency from the venue.</returns>
        public static Structs.ResExchangeCurrencyInfo GetExchangeCurrencyInfo(int pReservationID)
        {
            // Returns null, not a filled object, when foreign currency is off, so callers must
            // check for null.
            if (!SdlCache.ActiveVenue.ActivateForeignCurrency)
                return null;
               
            Structs.ResExchangeCurrencyInfo info = new Structs.ResExchangeCurrencyInfo();

            SdhCurrency altCurr = SdhCurrencies.GetVenueAltCurrency();
            if (altCurr == null)
            {
                // Foreign currency being on with no alternate currency is treated as a
                // configuration error. It is both logged and thrown.
                Utils.WriteLog("ERROR in ApplyExchangeRate.GetExchangeCurrencyInfo: There is no Venue Foreign Currency and ActivateForeignCurrency is TRUE", Utils.LogType.Error);
                throw new Exception("ERROR in ApplyExchangeRate.GetExchangeCurrencyInfo: There is no Venue Foreign Currency and ActivateForeignCurrency is TRUE");
            }

            info.CurrencyNumber = altCurr.CurrencyNumber;
            info.CurrencyRate = altCurr.ExchangeRate;
            // The default timestamp is the full current date and time, not truncated to midnight.
            info.CurrencyDateTime = DateTime.Now;            
            info.CurrencySymbol = altCurr.Symbol;
            info.CurrencyName = altCurr.Name;
            try
            {
                // A reservation ID of zero or less returns the venue defaults without querying the
                // database.
                if (pReservationID <= 0)
                    return info;

                string sqlString = "SELECT CurrencyNumber, CurrencyRate, CurrencyDateTime " +
                                   "FROM SdReservations WHERE ReservationID=" + pReservationID.ToString();

                using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand(sqlString, null);
                    using (DbDataReader DBReader = db.ExecuteReader())
                    {
                        // Only the first matching row is read.
                        if (DBReader != null && DBReader.HasRows && DBReader.Read())
                        {
                            int CurrNum = db.SQLGetId(DBReader, 0);
                            // Rate and date come from the row only when its currency number is
                            // set, so a booking with no rate keeps the venue rate.
                            if (CurrNum > 0)
                            {
                                info.CurrencyRate = db.SQLGetDecimal(DBReader, 1);
                                info.CurrencyDateTime = db.SQLGetDateTime(DBReader, 2);
                                info.CurrencyNumber = CurrNum;
                                // The symbol and name come from the cached currency codes. Both
                                // are empty strings when the stored number has no entry there.
                                CurrencyCode currCode = SdlCache.CurrencyCodes.Get(CurrNum);
                                info.CurrencySymbol = currCode != null ? currCode.Symbol : string.Empty;
                                info.CurrencyName = currCode != null ? currCode.Name : string.Empty;                                
                            }
                        }
                    }
                }
                
                return info;
            }
            catch (Exception ex)
            {
                // Any failure reading the row is rethrown wrapped with the reservation ID, so
                // partly filled info never reaches the caller.
                throw new Exception("Could not GetAltCurrRateFromBooking: " + pReservationID.ToString(), ex);
            }
        }        
        #endregion " Most Used Methods "        
    }
}
