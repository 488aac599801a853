/*
 * Holds one province or division of a country, with its cities loaded on demand. Reading cities
 * while the list is empty queries SdlCities using this division's CountryID and ID, so both must
 * be set first.
 */
using System.Collections.Generic;
using System.Data.Common;

namespace BelraBex
{
    public class SdlDivision
    {
        #region attributes

        private int mID;
        private int mCountryID;
        private string mName;
        private List<SdlCity> mCities = new List<SdlCity>();

        #endregion attributes
        
        #region properties

        public List<SdlCity> cities
        {
            get
            {
                // An empty list triggers the query, so a division with no cities runs it again on
                // every read, and an empty list assigned through the setter is also replaced.
                if (mCities.Count == 0)
                {
                    SdlCities pCities = new SdlCities(this);
                    mCities = pCities.mCities;
                }
                return mCities;
            }
            set { mCities = value; }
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
            get { return mCountryID; }
            set { mCountryID = value; }
        }

        #endregion properties

        public SdlDivision()
        {
        }

    }

}
