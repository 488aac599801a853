/*
 * Caches every CurrencyCodes row in one static array that all callers share, and looks currencies
 * up by id. Constructing an instance or calling getCurrency fills the cache on first use. loadAll
 * sizes the array from a row count taken first, then reads the rows in query order.
 */
using System;

namespace LanteLio
{
    [Serializable()]
    public class Currencies
    {
        /// <summary>
        /// Null until a load succeeds, and it stays null when the table is empty, so each lookup
        /// then queries again.
        /// </summary>
        public static Currency[] mCurrencies;

        public Currencies()
        {
            if (mCurrencies == null)
            {
                loadAll();
            }
        }
        /// <summary>
        /// Scans the array in order by id; ids of zero or below and unknown ids both return null.
        /// </summary>
        public static Currency getCurrency(int CurrencyCodeID)
        {
            if (mCurrencies == null) { loadAll(); }
            if (mCurrencies != null)
            {
                if (CurrencyCodeID > 0)
                {
                    for (int i = 0; i < mCurrencies.Length; i++)
                    {
                        if (CurrencyCodeID == mCurrencies[i].CurrencyCodeID) { return mCurrencies[i]; }
                    }
                }
            }
            return null;
        }

        static bool loadAll()
        {
            int ndx = 0;
            int nrows = 0;
            OleDbDataReader dr;
            OleDbConnection conn = DBCommands.newConnection();
            mCurrencies = null;
            try
            {
                nrows = DBCommands.countRows("CurrencyCodes", "");
                if (nrows > 0)
                {
                    mCurrencies = new Currency[nrows];
                    OleDbCommand cmd = new OleDbCommand("SELECT CurrencyCodeID,Name,Code,Number,Symbol FROM CurrencyCodes", conn);
                    conn.Open();
                    dr = cmd.ExecuteReader();
                    while (dr.Read())
                    {
                        // Guards against the reader yielding more rows than were counted a moment
                        // earlier; any extra rows are dropped.
                        if (ndx >= nrows) { break; }
                        mCurrencies[ndx] = new Currency();
                        mCurrencies[ndx].CurrencyCodeID = DBCommands.SQLGetId(dr, 0);
                        mCurrencies[ndx].Name = DBCommands.SQLGetString(dr, 1);
                        mCurrencies[ndx].Code = DBCommands.SQLGetString(dr, 2);
                        mCurrencies[ndx].Number = DBCommands.SQLGetId(dr, 3);
                        mCurrencies[ndx].Symbol = DBCommands.SQLGetString(dr, 4);
                        ndx++;
                    }
                    dr.Close();
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                // Reset so that the next getCurrency call retries the load; the error is logged
                // and rethrown wrapped.
                mCurrencies = null;
                conn.Close();
                DBCommands.WriteLog(ex, -1);
                throw new Exception("Could not load the Venue Currency", ex);
            }
            return true;
        }
    }
}
