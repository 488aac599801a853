/*
 * Holds one currency row (ID, number, name, symbol, exchange rate) and writes it to or removes it
 * from the SdlCurrencies table. Save looks up the currency code by number, then inserts when the
 * ID is still -1 (taking a new ID from a sequence) or updates otherwise. When exactly one row is
 * affected, it logs an add and reloads the shared currency cache through SdhCurrencies.Reload.
 * Delete removes the row by ID and reloads the cache the same way.
 */
using System;
using System.Globalization;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using static BelraBex.Enums;
using SBase;

namespace BelraBex
{
    public class SdhCurrency
    {
        /// <summary>
        /// -1 marks an object not yet stored: Save inserts while it holds -1, and Delete refuses
        /// any ID at or below zero.
        /// </summary>
        private int mCurrencyID = -1;
        private int mCurrencyNumber = -1;
        private string mName = "";
        private string mSymbol = "";
        private decimal mExchangeRate;


        public int CurrencyID
        {
            get { return mCurrencyID; }
            set { mCurrencyID = value; }
        }

        public int CurrencyNumber
        {
            get { return mCurrencyNumber; }
            set { mCurrencyNumber = value; }
        }

        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }

        public string Symbol
        {
            get { return mSymbol; }
            set { mSymbol = value; }
        }

        public decimal ExchangeRate
        {
            get { return mExchangeRate; }
            set { mExchangeRate = value; }
        }

        public SdhCurrency() { }

        /// <summary>
        /// Save the details to the database
        /// </summary>
        /// <returns></returns>
        public bool Save(int pActiveUserID)
        {
            bool vSuccess = false;
            bool vAdd = false;
            string vSql;

            //Need to have Currency Code to proceed so get it.
            CurrencyCodes.CurrencyCode currCode = SdlCache.CurrencyCodes.Get(mCurrencyNumber);
            // A missing code, or one whose ID is not positive, stops the save before any SQL is
            // built; the failure is logged and false is returned rather than thrown.
            if (currCode == null || currCode.CurrencyCodeID <= 0)
            {
                Utils.WriteLog(String.Format("SdhCurrency - Could not save exchange rate. " +
                                             "CurrencyCode not found for CurrencyNumber: {0}", mCurrencyNumber), Utils.LogType.Error);
                return false;
            }


            // The new ID from the sequence is stored in the field before the row is written, so a
            // later Save on the same object runs the UPDATE branch.
            if (mCurrencyID == -1)
            {
                vAdd = true;
                //new Rate
                mCurrencyID = SdlSequence.GetNextValue("SdlCurrencies");
                // Name and symbol are written from the currency code, not from mName or mSymbol.
                // The rate uses the invariant culture, so 1.25 is written with a point whatever
                // the machine locale.
                vSql = "INSERT INTO SdlCurrencies (" +
                       "CurrencyID," +
                       "CurrencyNumber," +
                       "Name," +
                       "Symbol," +
                       "ExchangeRate" +
                       ") VALUES (" +
                       Utils.SQLSetIdStr(mCurrencyID) + "," +
                       Utils.SQLSetIdStr(mCurrencyNumber) + "," +
                       Tables.SQLString("SdlCurrencies", "Name", currCode.Name, false) + "," +
                       Tables.SQLString("SdlCurrencies", "Description", currCode.Symbol, false) + "," +
                       mExchangeRate.ToString(CultureInfo.InvariantCulture) +
                       " )";
            }
            else
            {
                vSql = "UPDATE SdlCurrencies SET " +
                       "CurrencyNumber=" + Utils.SQLSetIdStr(mCurrencyNumber) + "," +
                       "Name=" + Utils.SQLString(currCode.Name, false) + "," +
                       "Symbol=" + Utils.SQLString(currCode.Symbol, false) + "," +
                       "ExchangeRate=" + mExchangeRate.ToString(CultureInfo.InvariantCulture) +
                       " WHERE CurrencyID=" + Utils.SQLSetIdStr(mCurrencyID);
            }
            try
            {
                using (IDatabase vDatabase = DatabaseHandler.GetDatabaseHandler())
                {
                    vDatabase.CreateCommand(vSql);
                    // Only exactly one affected row counts as success; zero rows return false with
                    // no logging or reload.
                    vSuccess = (vDatabase.ExecuteNonQuery() == 1);
                }
                if (vSuccess)
                {
                    // Only inserts are logged, and only when a user ID other than -1 is given.
                    if (vAdd && pActiveUserID != -1)
                        SdlActivityLog.AddActivity("User added new foreign currency '" + currCode.Name + "'",
                            ActivityCategory.System, -1, pActiveUserID);
                    // Reload replaces the cached list with a fresh database read, so cache lookups
                    // see the saved rate.
                    SdhCurrencies.Reload();
                }
            }
            catch (Exception e)
            {
                // Any failure here, including one in logging or reload, is rethrown with the
                // currency ID, keeping the original as the inner exception.
                throw new Exception("Could not save CurrencyID=" + mCurrencyID.ToString(), e);
            }
            return vSuccess;

        }



        public bool Delete(int pActiveUserID)
        {
            // An unsaved or non-positive ID returns false without opening a database connection.
            if (mCurrencyID <= 0)
                return false;

            string vSql;
            bool vSuccess = false;
            try
            {
                vSql = "DELETE FROM SdlCurrencies WHERE CurrencyID=" + mCurrencyID.ToString();
                using (IDatabase vDatabase = DatabaseHandler.GetDatabaseHandler())
                {
                    vDatabase.CreateCommand(vSql);
                    vSuccess = (vDatabase.ExecuteNonQuery() == 1);
                }
                if (vSuccess)
                {

                    if (pActiveUserID != -1)
                        SdlActivityLog.AddActivity("User deleted foreign currency: '" + Name + "'", ActivityCategory.System, -1, pActiveUserID);
                    // The cache is reloaded so the deleted currency no longer appears in cache
                    // lookups.
                    SdhCurrencies.Reload();
                }

            }
            catch (Exception e)
            {
                throw new Exception("Could not delete Currency", e);
            }
            return vSuccess;


        }







    }
}
