/*
 * Reads countries from SlCountries and keeps them in a static array shared across the process.
 * Countries loads that array on first use and LoadCountries replaces it. CountryGet searches it in
 * memory, GetCountryName searches an array the caller passes in and loads one when that array is
 * empty, and the Alpha2/Alpha3 helpers query the table directly. Building an SdlCountry whose
 * HasDivisions is true loads its divisions and cities at once, so each such country adds two
 * queries to a LoadCountries call.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;

namespace LANREVO
{
    [Serializable]
    public class SdlCountry
    {
        private int mID, mCode;
        private string mName, mProvince;
        private bool mHasDivisions;
        private string mAlpha2Code;
        private string mAlpha3Code;

        /// <summary>
        /// These stay null when HasDivisions is false, because the constructor builds them only in
        /// the true case.
        /// </summary>
        private SdlDivisions mDivisions;
        private SdlCities mCities;

        public override string ToString()
        {
            return mName;
        }
        
        public int ID
        {
            get { return mID; }
			set { mID = value; }
        }
        
        public string Name
        {
            get { return mName; }
			set { mName = value; }
        }
        
        public bool HasDivisions
        {
            get { return mHasDivisions; }
			set { mHasDivisions = value; }
        }
        
        public SdlDivisions Divisions
        {
            get { return mDivisions; }
        }

        public SdlCities Cities
        {
            get { return mCities; }
        }

        public string ProvinceStateString
        {
            get { return mProvince; }
            set { mProvince = value; }
        }

        public string Alpha2Code
        {
            get { return mAlpha2Code; }
            set { mAlpha2Code = value; }
        }

        public string Alpha3Code
        {
            get { return mAlpha3Code; }
            set { mAlpha3Code = value; }
        }

        public int Code
        {
            get { return mCode; }
            set { mCode = value; }
        }

        /// <summary>
        /// When pHasDivisions is true, the constructor runs two queries, one for divisions and one
        /// for cities, before returning. An error in either reaches the caller as the wrapped
        /// exception thrown by SdlDivisions or SdlCities.
        /// </summary>
        public SdlCountry(int pID, string pName, int pCode, string pProvince, bool pHasDivisions, string pAlpha2Code, string pAlpha3Code)
        {
            mID = pID;
            mName = pName;
            mCode = pCode;
            mProvince = pProvince;
            mHasDivisions = pHasDivisions;
            mAlpha2Code = pAlpha2Code;
            mAlpha3Code = pAlpha3Code;
            if (mHasDivisions)
            {
                mDivisions = new SdlDivisions(this);
                mCities = new SdlCities(this);
            }
        }
    }

    [Serializable]
    public class SdlCountries
    {
        /// <summary>
        /// Static cache shared by every caller. It is null until Countries or LoadCountries fills
        /// it, and each LoadCountries call replaces it whole.
        /// </summary>
        public static SdlCountry[] mCountries;

        public static SdlCountry[] Countries
        {
            get
            {
                if (mCountries == null)
                    LoadCountries();
                return mCountries;
            }
        }

        /// <summary>
        /// Searches the cached list by ID. When nothing matches it falls back to Countries[0], the
        /// first country in name order; with an empty table that fallback itself throws
        /// IndexOutOfRangeException.
        /// </summary>
        public static SdlCountry CountryGet(int CountryID)
        {
            SdlCountry retValue = Countries[0];
            foreach (SdlCountry myCountry in Countries)
            {
                if (myCountry.ID == CountryID)
                {
                    retValue = myCountry;
                    break;
                }
            }
            return retValue;
        }

        /// <summary>
        /// Uses the same fallback as the ID overload. The name comparison uses ==, so it is exact
        /// and case-sensitive.
        /// </summary>
        public static SdlCountry CountryGet(string CountryName)
        {
            SdlCountry retValue = Countries[0];
            foreach (SdlCountry myCountry in Countries)
            {
                if (myCountry.Name == CountryName)
                {
                    retValue = myCountry;
                    break;
                }
            }
            return retValue;
        }

        /// <summary>
        /// Either pass country ID or countryName
        /// returns for the corresponding pCountryID
        ///     or for the given countryName (only if not empty)
        /// </summary>        
        public static string GetCountryAlpha2Code(int pCountryID, string pName = "")
        {
            string alpha2CountryCode = string.Empty;
            string SQLstr = string.Empty;
            try
            {
                // A positive ID wins over the name, which is used only when the ID is zero or
                // less. With neither, the method returns an empty string without a query.
                if (pCountryID <= 0 && string.IsNullOrEmpty(pName))
                    return string.Empty;
                    
                SQLstr = "SELECT Alpha2Code FROM SlCountries WITH (NOLOCK) WHERE ";
                if (pCountryID > 0)                
                    SQLstr += "CountryID = " + pCountryID.ToString();                
                else
                    SQLstr += "Name = @Name"; 
                using (SqlConnection myConnection = SdlDB.newConnection())
                {
                    myConnection.Open();
                    using(SqlCommand aCommand = new SqlCommand(SQLstr, myConnection))
                    {
                        // @Name is added on both branches, so the ID query also carries it; null
                        // is sent as an empty string.
                        aCommand.Parameters.AddWithValue("@Name", pName ?? string.Empty);
                        using(SqlDataReader myReader = aCommand.ExecuteReader())
                        {
                            // No row leaves the empty string. A NULL Alpha2Code makes GetString
                            // throw, and that ends in the logged and wrapped exception.
                            if(myReader.Read())
                                alpha2CountryCode = myReader.GetString(0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System); // -1 allows us to read this event backfrom CRS
                throw new Exception("Error in Countries read", ex);
            }

            return alpha2CountryCode;
        }

        /// <summary>
        /// Returns the CountryID for an exact Alpha2Code match, or -1 for an empty code, a missing
        /// row or a failed query. Errors are logged but not rethrown, so -1 is the only failure
        /// signal.
        /// </summary>
        public static int GetCountryByAlpha2Code(string pAlpha2Code)
        {
            int iCountryID = -1;
            string SQLstr = string.Empty;
            try
            {
                if(string.IsNullOrEmpty(pAlpha2Code))
                    return iCountryID;

                SQLstr = "SELECT CountryID FROM SlCountries WITH (NOLOCK) WHERE ";
                SQLstr += "Alpha2Code = @Alpha2Code";
                using(SqlConnection myConnection = SdlDB.newConnection())
                using(SqlCommand aCommand = new SqlCommand(SQLstr, myConnection))
                {
                    aCommand.Parameters.AddWithValue("@Alpha2Code", pAlpha2Code);
                    myConnection.Open();
                    using(SqlDataReader myReader = aCommand.ExecuteReader())
                    {
                        if (myReader.Read())
                            iCountryID = SdlDB.SQLGetId(myReader, 0);
                    }
                }                
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System); // -1 allows us to read this event backfrom CRS
            }

            return iCountryID;
        }
        
        /// <summary>
        /// Either pass country ID or countryName
        /// returns for the corresponding pCountryID
        ///     or for the given countryName
        /// </summary>        
        public static string GetCountryAlpha3Code(int pCountryID, string pName = "")
        {
            string alpha3Code = string.Empty;
            string SQLstr = string.Empty;
            try
            {
                // There is no guard here. With no positive ID and an empty name the query still
                // runs and looks for Name = '', returning an empty string unless such a row
                // exists.
                SQLstr = "SELECT Alpha3Code FROM SlCountries WITH (NOLOCK) WHERE ";
                if (pCountryID > 0)
                    SQLstr += "CountryID = " + pCountryID.ToString();
                else
                    SQLstr += "Name = @Name";                
                using (SqlConnection myConnection = SdlDB.newConnection())
                {
                    myConnection.Open();
                    using(SqlCommand aCommand = new SqlCommand(SQLstr, myConnection))
                    {
                        aCommand.Parameters.AddWithValue("@Name", pName ?? string.Empty);
                        using(SqlDataReader myReader = aCommand.ExecuteReader())
                        {
                            if (myReader.Read())
                                alpha3Code = myReader.GetString(0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System); // -1 allows us to read this event backfrom CRS
                throw new Exception("Error in Countries read", ex);
            }
            return alpha3Code;
        }

        /// <summary>
        /// Returns the Country name (full) given alpha2 or alpha3 code passed
        /// </summary>
        public static string GetCountryName(string pCode, ref SdlCountry[] pCountries)
        {
            // Two-letter codes are matched against Alpha2Code and three-letter codes against
            // Alpha3Code. A code of any other length, or one not found, comes back unchanged:
            // "XYZW" returns "XYZW". Errors are logged and also end in returning pCode.
            if (string.IsNullOrEmpty(pCode))
                return string.Empty;
            try
            {
                if (pCode.Length == 2)
                {
                    // These two codes return a fixed name before any array is searched.
                    if (pCode == "UM")
                        return "United States Minor Outlying Islands";
                    else if (pCode == "SJ")
                        return "Svalbard and Jan Mayen";
                    else
                    {
                        // pCountries is passed by ref, so when it is null or empty the array
                        // loaded here is handed back to the caller for later calls. LoadCountries
                        // also replaces the shared cache.
                        if(pCountries == null || pCountries.Length == 0)
                            pCountries = LoadCountries();
                        // Both sides are upper-cased, so "us" finds a row stored as "US".
                        if (pCountries != null && pCountries.Length > 0)
                            for (int i = 0; i < pCountries.Length; ++i)
                                if (pCountries[i].Alpha2Code.ToUpper() == (pCode.ToUpper()))
                                    return pCountries[i].Name;
                                    
                    }
                }
                else if (pCode.Length == 3)
                {
                    if (pCode == "UMI")
                        return "United States Minor Outlying Islands";
                    else if (pCode == "SJM")
                        return "Svalbard and Jan Mayen";
                    else
                    {
                        if(pCountries == null || pCountries.Length == 0)
                            pCountries = LoadCountries();
                        // Unlike the two-letter match, this three-letter comparison is
                        // case-sensitive.
                        if (pCountries != null && pCountries.Length > 0)
                            for (int i = 0; i < pCountries.Length; ++i)
                                if (pCountries[i].Alpha3Code == pCode)
                                    return pCountries[i].Name;
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System); // -1 allows us to read this event backfrom CRS
            }
            return pCode;
        }
        
        /// <summary>
        /// Reads every row in name order and builds one SdlCountry per row, then stores the result
        /// in mCountries and returns that same array. If any read fails, including the division and
        /// city queries run by the SdlCountry constructor, the cache keeps its earlier value and
        /// the error is rethrown wrapped.
        /// </summary>
        public static SdlCountry[] LoadCountries()
        {
            int iID;
            string iName;
            int iCode;
            string pProvinceDisplayName, iAlpha2Code, iAlpha3Code;
            bool hasDivisions;
            
            StringBuilder SQLstr = new StringBuilder();
            SqlDataReader myReader;

            SqlConnection myConnection = SdlDB.newConnection();
            List<SdlCountry> aCountries = new List<SdlCountry>();
            try
            {
                SQLstr.Append("SELECT CountryID, Name, CountryCode, HasDivisions, ProvinceDisplayName,Alpha2Code,Alpha3Code");
                SQLstr.Append(" FROM SlCountries (NOLOCK)");
                SQLstr.Append(" ORDER BY Name");

                SqlCommand aCommand = new SqlCommand(SQLstr.ToString(), myConnection);
                myConnection.Open();
                myReader = aCommand.ExecuteReader();
                while (myReader.Read())
                {
                    iID = SdlDB.SQLGetId(myReader, 0);
                    // Name and HasDivisions are read without a NULL check, so a NULL in either
                    // column makes the whole load fail.
                    iName = myReader.GetString(1);
                    // CountryCode is read with GetInt16, so the column must hold a 16-bit integer;
                    // NULL becomes 0.
                    iCode = (!myReader.IsDBNull(2) ? myReader.GetInt16(2) : 0);
                    hasDivisions = myReader.GetBoolean(3);
                    // The province display name is kept only for countries with divisions;
                    // otherwise it is null even when the column has text.
                    if (myReader.IsDBNull(4) || !hasDivisions)
                        pProvinceDisplayName = null;
                    else
                        pProvinceDisplayName = myReader.GetString(4);
                    iAlpha2Code = myReader.IsDBNull(5) ? "" : myReader.GetString(5);
                    iAlpha3Code = myReader.IsDBNull(6) ? "" : myReader.GetString(6);
                    // Building the country here can run further queries on connections from
                    // SdlDB.newConnection while this reader is still open.
                    aCountries.Add(new SdlCountry(iID, iName, iCode, pProvinceDisplayName, hasDivisions, iAlpha2Code, iAlpha3Code));
                }
                myReader.Close();
                myConnection.Close();
            }
            catch (Exception ex)
            {
                myConnection.Close();
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System); // -1 allows us to read this event backfrom CRS
                throw new Exception("Error in Countries read", ex);
            }

            mCountries = aCountries.ToArray();
            return mCountries;
        }
    }
}
