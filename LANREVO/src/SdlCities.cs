/*
 * Holds cities read from the SdlCities table. SdlCity is one row, and SdlCities is a typed
 * collection filled once, in its constructor, for either a country or a province. Both
 * constructors build a query and pass it to load, which maps four columns in fixed order and
 * throws a wrapped exception if reading fails.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;

namespace LANREVO
{
    [Serializable]
    public class SdlCity
    {
        /// <summary>
        /// These fields are public as well as wrapped by the properties below, so a city can be
        /// changed through either.
        /// </summary>
        public int mID, mProvinceID, mCountryID;
        public string mName;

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
            get {   return mName;}
			set {   mName = value;}
        }
        
        public int ProvinceID
        {
            get { return mProvinceID; }
			set { mProvinceID = value; }
        }
        
        public int CountryID
        {
            get {   return mCountryID;}
			set {   mCountryID = value;}
        }
    }

    [Serializable]
    public class SdlCities : System.Collections.CollectionBase
    {
        public int Add(SdlCity value)
        {
            return List.Add(value);
        }
        /// <summary>
        /// Expects the columns CityID, Name, CountryID, ProvinceID in that order. A NULL name
        /// becomes an empty string, and a NULL country or province becomes 0. It returns true or
        /// throws; it never returns false.
        /// </summary>
        private bool load(string SQLstr)
        {
            SqlConnection myConnection = SdlDB.newConnection();
            try
            {
                SqlCommand aCommand = new SqlCommand(SQLstr, myConnection);
                myConnection.Open();
                SqlDataReader myReader = aCommand.ExecuteReader();
                while (myReader.Read())
                {
                    SdlCity myCity = new SdlCity();
                    myCity.ID = myReader.GetInt32(0);
                    if (myReader.IsDBNull(1))
                        myCity.Name = "";
                    else
                        myCity.Name = myReader.GetString(1);
                    if (myReader.IsDBNull(2))
                        myCity.CountryID = 0;
                    else
                        myCity.CountryID = myReader.GetInt32(2);
                    if (myReader.IsDBNull(3))
                        myCity.ProvinceID = 0;
                    else
                        myCity.ProvinceID = myReader.GetInt32(3);
                    Add(myCity);
                }
                myReader.Close();
                myConnection.Close();
            }
            catch (Exception ex)
            {
                myConnection.Close();
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);  // -1 allows us to read this event backfrom CRS
                throw new Exception("Error reading cities", ex);
            }
            return true;
        }

        public SdlCities(SdlCountry cntry)
        {
            string SQLstr = "SELECT CityID,Name,CountryID,ProvinceID FROM SdlCities WHERE CountryID=" + cntry.ID.ToString() + " ORDER BY Name";
            load(SQLstr);
        }

        /// <summary>
        /// Filters on both the division's CountryID and its ID, so only cities of that province are
        /// loaded.
        /// </summary>
        public SdlCities(SdlDivision prov)
        {
            string SQLstr = "SELECT CityID,Name,CountryID,ProvinceID FROM SdlCities WHERE CountryID=" + prov.CountryID.ToString() + " AND ProvinceID=" + prov.ID.ToString() + " ORDER BY Name";
            load(SQLstr);
        }
    }
}
