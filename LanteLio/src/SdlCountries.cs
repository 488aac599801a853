using System;
using System.Collections.Generic;
using System.Data.OleDb;

namespace LanteLio
{
    /// <summary>
    /// A country of SlCountries (the CRS catalog), as the help desk shows it on client addresses.
    /// LANREVO has the CRS's own SdlCountries; LANREVO needs LanteLio, so LanteLio keeps this small lookup.
    /// </summary>
    [Serializable]
    public class SdlCountry
    {
        public int ID { get; set; }
        public string Name { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// Static cache of the countries, filled by the constructor or the first lookup.
    /// </summary>
    [Serializable]
    public class SdlCountries
    {
        public static SdlCountry[] mCountries;

        public SdlCountries()
        {
            if (mCountries == null)
            {
                loadAll();
            }
        }

        /// <summary>
        /// Null when no country has this id.
        /// </summary>
        public static SdlCountry CountryGet(int pCountryID)
        {
            if (mCountries == null)
            {
                loadAll();
            }
            foreach (SdlCountry country in mCountries)
            {
                if (country.ID == pCountryID)
                {
                    return country;
                }
            }
            return null;
        }

        static bool loadAll()
        {
            List<SdlCountry> countries = new List<SdlCountry>();
            OleDbConnection conn = DBCommands.newCRSConnection();
            try
            {
                OleDbCommand cmd = new OleDbCommand("SELECT CountryID,Name FROM SlCountries WITH (NOLOCK) ORDER BY Name", conn);
                conn.Open();
                OleDbDataReader dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    countries.Add(new SdlCountry { ID = DBCommands.SQLGetId(dr, 0), Name = DBCommands.SQLGetString(dr, 1) });
                }
                dr.Close();
                conn.Close();
                mCountries = countries.ToArray();
            }
            catch (Exception ex)
            {
                conn.Close();
                DBCommands.WriteLog(ex, -1);
                throw new Exception("Could not load the Countries", ex);
            }
            return true;
        }
    }
}
