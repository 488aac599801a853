/*
 * Holds the provinces or states of one country, read from SdlProvinces. SdlDivision is one row,
 * and SdlDivisions is the typed collection that loads them in its constructor. SdlCountry builds
 * this collection only when its HasDivisions is true.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace LANREVO
{
    [Serializable]
    public class SdlDivision
    {
        private int mID, mCountryID;
        private string mName;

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
        
        public int CountryID
        {
            get {    return mCountryID; }
			set {   mCountryID = value; }
        }
    }

    [Serializable]
    public class SdlDivisions : System.Collections.CollectionBase
    {
        private SdlCountry mCountry;

        public int Add(SdlDivision value)
        {
            return List.Add(value);
        }

        public SdlCountry country
        {
            get { return mCountry; }
        }

        /// <summary>
        /// Typed indexer: the getter casts each entry of the underlying CollectionBase list back to
        /// SdlDivision.
        /// </summary>
        public SdlDivision this[int index]
        {
            get { return (SdlDivision)List[index]; }
            set { List[index] = value; }
        }

        /// <summary>
        /// When HasDivisions is false, it only stores the country and the collection stays empty.
        /// Otherwise it loads all provinces of that country in name order, turning a NULL name into
        /// an empty string. On failure, the wrapped exception names the country.
        /// </summary>
        public SdlDivisions(SdlCountry cntry)
        {
            mCountry = cntry;
            if (!mCountry.HasDivisions)
                return;
            
            SqlConnection myConnection = SdlDB.newConnection();
            try
            {
                SqlCommand aCommand = new SqlCommand("SELECT ProvinceID,Name,CountryID FROM SdlProvinces WHERE CountryID=" + mCountry.ID.ToString() + " ORDER BY Name", myConnection);
                myConnection.Open();
                SqlDataReader myReader = aCommand.ExecuteReader();
                while (myReader.Read())
                {
                    SdlDivision aDiv = new SdlDivision();
                    aDiv.ID = SdlDB.SQLGetId(myReader, 0);
                    if (myReader.IsDBNull(1))
                        aDiv.Name = "";
                    else
                        aDiv.Name = myReader.GetString(1);
                    aDiv.CountryID = SdlDB.SQLGetId(myReader, 2);
                    Add(aDiv);
                }
                myReader.Close();
                myConnection.Close();
            }
            catch (Exception ex)
            {
                myConnection.Close();
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System); // -1 allows us to read this event backfrom CRS
                throw new Exception("Error loading divisions for Country " + mCountry.Name, ex);
            }
        }
    }
}
