/*
 * Holds an ordered list of city rows from the SdlCities table, read either for a whole country or
 * for one province of it. Both filtering constructors build a SELECT text and pass it to the
 * private load, which replaces mCities with a fresh list and fills it row by row. The
 * parameterless constructor only creates an empty list, for callers that fill it through Add.
 * SdlCountry and SdlDivision take the public list directly once construction has finished.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.Common;
using DatabaseHandlers.DatabaseInterface;
using DatabaseHandlers;

namespace BelraBex
{
    public class SdlCities
    {
        #region attributes
        /// <summary>
        /// Public so SdlCountry and SdlDivision can take the loaded list directly; every
        /// constructor assigns it before it can be used.
        /// </summary>
        public List<SdlCity> mCities;
        #endregion attributes

        #region Add to List
        public void Add(SdlCity value)
        {
            mCities.Add(value);
        }
        #endregion Add to List

        /// <summary>
        /// Maps columns by position (0 id, 1 name, 2 country id, 3 province id), so any SELECT
        /// passed in must keep that order. A null name becomes an empty string and a null id
        /// becomes 0. Any failure is rethrown wrapped, so whenever this returns at all it returns
        /// true.
        /// </summary>
        private bool load(string SQLstr)
        {
            try
            {
                // A new list is made on each load, so rows from an earlier load are never kept.
                mCities = new List<SdlCity>();

                using (IDatabase mDatabase1 = DatabaseHandler.GetDatabaseHandler(""))
                {
                    mDatabase1.CreateCommand(SQLstr);
                    using (DbDataReader rdr = mDatabase1.ExecuteReader())
                    {
                        while (rdr.Read())
                        {
                            SdlCity c = new SdlCity();
                            c.ID = rdr.GetInt32(0);
                            if (rdr.IsDBNull(1))
                            {
                                c.Name = "";
                            }
                            else
                            {
                                c.Name = rdr.GetString(1);
                            }
                            if (rdr.IsDBNull(2))
                            {
                                c.CountryID = 0;
                            }
                            else
                            {
                                c.CountryID = rdr.GetInt32(2);
                            }
                            if (rdr.IsDBNull(3))
                            {
                                c.ProvinceID = 0;
                            }
                            else
                            {
                                c.ProvinceID = rdr.GetInt32(3);
                            }
                            mCities.Add(c);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error reading cities", ex);
            }
            return true;
        }

        public SdlCities(SdlCountry cntry)
        {
            // Takes every city of the country, including those inside provinces, ordered by name;
            // a country with ID 7 gives WHERE CountryID=7 ORDER BY Name.
            string SQLstr = "SELECT CityID,Name,CountryID,ProvinceID FROM SdlCities WHERE "
            + "CountryID=" + cntry.ID.ToString() + " ORDER BY Name";
            load(SQLstr);
        }

        public SdlCities(SdlDivision prov)
        {
            // Filters on both the division's CountryID and its own ID: a division with ID 3 in
            // country 7 gives WHERE CountryID=7 AND ProvinceID=3.
            string SQLstr = "SELECT CityID,Name,CountryID,ProvinceID FROM SdlCities WHERE "
                + "CountryID=" + prov.CountryID.ToString() + " AND ProvinceID=" + prov.ID.ToString()
                + " ORDER BY Name";
            load(SQLstr);
        }

        public SdlCities()
        {
            mCities = new List<SdlCity>();
        }

        /// <summary>
        /// An index outside 0 to Count-1 throws, as List.RemoveAt does.
        /// </summary>
        public void RemoveCityAt(int pIndex)
        {
            mCities.RemoveAt(pIndex);
        }

        public void ClearCities()
        {
            mCities.Clear();
        }
    }

}
