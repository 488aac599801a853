/*
 * Reads countries from the shared countries table and answers lookups about them. LoadAll builds
 * the full list, using a subquery that counts each country's provinces to set HasDivisions.
 * getName searches the cached SdlCache.Countries list, while GetCode queries the table for the
 * code column chosen by AlphaCode. LoadAll rethrows its errors; GetCode only logs them and returns
 * an empty string.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.Common;
using DatabaseHandlers.DatabaseInterface;
using DatabaseHandlers;

namespace BelraBex
{
    public class SdlCountries
    {
        /// <summary>
        /// Chooses which code column GetCode selects.
        /// </summary>
        public enum AlphaCode
        {
            Alpha2,
            Alpha3
        };

        public SdlCountries()
        {
        }

        /// <summary>
        /// Returns the name of the first cached country with this id, or an empty string when the
        /// cache is null, the id is not positive or nothing matches.
        /// </summary>
        public static string getName(int pCountryID)
        {
            if (SdlCache.Countries != null)
            {
                if (pCountryID > 0)
                {
                    foreach (SdlCountry c in SdlCache.Countries)
                    {
                        if (pCountryID == c.ID)
                        {
                            return c.Name;
                        }
                    }
                }
            }
            return "";
        }

        public static List<SdlCountry> LoadAll()
        {
            string SQLstr;
            List<SdlCountry> countr = new List<SdlCountry>();

            try
            {
                // The correlated subquery qualifies CountryID with the shared table name, so it
                // must match the name in the outer FROM. Columns come back as id, name, numeric
                // code, province count and province display name.
                SQLstr = "SELECT CountryID,Name,CountryCode,"
                    + "(SELECT COUNT(P.ProvinceID) FROM SdlProvinces P WHERE P.CountryID="
                        + SdlCache.GetSharedTableName("SlCountries") + ".CountryID),"
                    + "ProvinceDisplayName FROM "
                        + SdlCache.GetSharedTableName("SlCountries")+ " ORDER BY Name";

                using (IDatabase mDatabase1 = DatabaseHandler.GetDatabaseHandler(""))
                {
                    mDatabase1.CreateCommand(SQLstr);
                    using (DbDataReader rdr = mDatabase1.ExecuteReader())
                    {
                        while (rdr.Read())
                        {
                            SdlCountry c = new SdlCountry();
                            c.ID = mDatabase1.SQLGetId(rdr, 0);
                            c.Name = rdr.GetString(1);
                            if (rdr.IsDBNull(2))
                            {
                                c.Code = 0;
                            }
                            else
                            {
                                // The code column is read as a 16-bit value and widened to int.
                                c.Code = rdr.GetInt16(2);
                            }
                            // A country has divisions when at least one province row refers to it;
                            // a null count counts as none.
                            c.HasDivisions = rdr.IsDBNull(3) ? false : rdr.GetInt32(3) > 0;
                            // The province display name is kept only for countries with divisions,
                            // so a country with a stored name but no provinces gets null.
                            if (rdr.IsDBNull(4) || !c.HasDivisions)
                            {
                                c.ProvStateStr = null;
                            }
                            else
                            {
                                c.ProvStateStr = rdr.GetString(4);
                            }
                            countr.Add(c);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SBase.Utils.WriteLog(ex, SBase.Utils.LogType.Admin);
                throw new Exception("Error in Countries read", ex);
            }

            return countr;
        }

        /// <summary>
        /// Queries by id when pCountryID is positive, otherwise by exact name; with no name and no
        /// positive id it returns empty without touching the database. Only the first row is read,
        /// and any exception is logged and swallowed, so an empty result may mean no match, a null
        /// column or a failure.
        /// </summary>
        public static string GetCode(string pCountry, int pCountryID, AlphaCode pAlphaCode)
        {
            if (string.IsNullOrEmpty(pCountry) && pCountryID <= 0)
            {
                return string.Empty;
            }

            string sRes = string.Empty;
            string SQLstr = "SELECT ";

            switch (pAlphaCode)
            {
                case AlphaCode.Alpha2:
                    SQLstr += "Alpha2Code";
                    break;

                case AlphaCode.Alpha3:
                    SQLstr += "Alpha3Code";
                    break;

                // Reached only when a value outside the two named members is cast to AlphaCode; no
                // query is run.
                default:
                    return string.Empty;
            }

            try
            {
                SQLstr += " FROM " + SdlCache.GetSharedTableName("SlCountries") + " (NOLOCK) WHERE";

                if (pCountryID > 0)
                {
                    SQLstr += " CountryID=" + SBase.Utils.SQLSetIdStr(pCountryID);
                }
                else
                {
                    SQLstr += " Name=" + SBase.Utils.SQLString(pCountry, true);
                }

                using (IDatabase mDatabase1 = DatabaseHandler.GetDatabaseHandler(""))
                {
                    mDatabase1.CreateCommand(SQLstr);
                    using (DbDataReader rdr = mDatabase1.ExecuteReader())
                    {
                        if (rdr.Read())
                        {
                            sRes = mDatabase1.SQLGetString(rdr, 0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SBase.Utils.WriteLog(ex, SBase.Utils.LogType.Admin);
            }

            return sRes;
        }
    }
}
