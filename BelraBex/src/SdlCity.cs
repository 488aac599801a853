/*
 * Plain data record for one city, filled by SdlCities from a database row; each property reads and
 * writes its public field with no checks, so fields and properties are two views of the same
 * values.
 */
using System.Data.Common;

namespace BelraBex
{
    public class SdlCity
    {
        public int mID;
        public int mProvinceID;
        public int mCountryID;
        public string mName;
        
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
        public int ProvinceID
        {
            get { return mProvinceID; }
            set { mProvinceID = value; }
        }
        public int CountryID
        {
            get { return mCountryID; }
            set { mCountryID = value; }
        }

        public SdlCity()
        {
        }
    }

}
