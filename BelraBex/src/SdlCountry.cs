/*
 * Holds one country's fields together with its divisions and cities, which are loaded on first
 * read. The first read of divisions or cities runs a query through SdlDivisions or SdlCities for
 * this country and keeps the resulting list, while assigning either list replaces it directly.
 * Cities are guarded by a separate loaded flag, but divisions are reloaded whenever the list is
 * empty.
 */
using System.Collections.Generic;
using System.Data.Common;

namespace BelraBex
{
    public class SdlCountry
    {
        #region attributes

        private int mID;
        private string mName;
        private int mCode;
        private string mProv;
        private bool mHasDivs;
        private List<SdlDivision> mDivisions = new List<SdlDivision>();
        private List<SdlCity> mCities = new List<SdlCity>();
        // set once the cities are read (or handed in): a country without cities is not read again
        private bool mCitiesLoaded;

        #endregion attributes
        
        #region properties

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
            get { return mHasDivs; }
            set { mHasDivs = value; }
        }

        /// <summary>
        /// Loading is triggered by an empty list, so when HasDivisions is true but no rows exist,
        /// every read repeats the query; when HasDivisions is false SdlDivisions returns at once
        /// without querying.
        /// </summary>
        public List<SdlDivision> divisions
        {
            get
            {
                if (mDivisions.Count == 0)
                {
                    SdlDivisions cntDivs = new SdlDivisions(this);
                    mDivisions = cntDivs.mDivisions;
                }
                return mDivisions;
            }
            set { mDivisions = value; }
        }

        public List<SdlCity> cities
        {
            get
            {
                if (!mCitiesLoaded)
                {
                    // The query filters on this country's ID, so ID must be set before the first
                    // read.
                    SdlCities cntCity = new SdlCities(this);
                    mCities = cntCity.mCities;
                    mCitiesLoaded = true;
                }
                return mCities;
            }
            set { mCities = value; mCitiesLoaded = true; }
        }

        public string ProvStateStr { get { return mProv; } set { mProv = value; } }

        public int Code { get { return mCode; } set { mCode = value; } }

        #endregion properties

        /// <summary>
        /// Sets every scalar field; both lists start empty and are loaded on first read.
        /// </summary>
        public SdlCountry(int ID, string Name, int Code, string Prov, bool HasDivs)
        {
            mID = ID;
            mName = Name;
            mCode = Code;
            mProv = Prov;
            mHasDivs = HasDivs;
        }

        public SdlCountry()
        {
        }
    }

}
