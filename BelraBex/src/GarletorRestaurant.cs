/*
 * Holds one restaurant record (name, breakfast and dinner flags, from/to hours per weekday as
 * text, and a list of cuisines) and moves it between the SdlRestaurants table, a
 * LANREVO.SdlRestaurant contract object and a cached byte array. Every construction runs Load, so
 * a new instance starts from the table's first row or from defaults, and callers then overwrite
 * fields. Save chooses INSERT or UPDATE from RestaurantID and stores cuisines as one comma-joined
 * column, which Load splits back apart. GetVenueRestaurant deserializes cached bytes through a
 * nested binder that limits which types may be created, then converts the result with Map.
 */
namespace BelraBex
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Security.Cryptography;
    using SBase;
    using DatabaseHandlers.DatabaseInterface;
    using DatabaseHandlers;
    using LANREVO;
    using System.Runtime.Serialization.Formatters.Binary;

    public class GarletorRestaurant
    {
        /// <summary>
        /// Filled by Load's comma split and by Map, and joined back with commas by Save, so an
        /// entry that itself contains a comma comes back as two entries after a save and a load.
        /// </summary>
        private List<string> mCuisinesProvided = new List<string>();
        /// <summary>
        /// -1 marks an instance not yet stored; Save treats any value of zero or below as new and
        /// takes an ID from SdlSequence.
        /// </summary>
        private int mRestaurantID = -1;
        private string mName = "";

        private bool mOffersBreakfast = false;
        private bool mOffersDinner = false;

        /// <summary>
        /// Hours are free text copied unchanged to and from the table and the contract object; no
        /// format or range check is applied to them anywhere in this class.
        /// </summary>
        private string mMonHoursFrom = "";
        private string mMonHoursTo = "";
        private string mTueHoursFrom = "";
        private string mTueHoursTo = "";
        private string mWedHoursFrom = "";
        private string mWedHoursTo = "";
        private string mThurHoursFrom = "";
        private string mThurHoursTo = "";
        private string mFriHoursFrom = "";
        private string mFriHoursTo = "";
        private string mSatHoursFrom = "";
        private string mSatHoursTo = "";
        private string mSunHoursFrom = "";
        private string mSunHoursTo = "";

        /// <summary>
        /// Not read or set by any method here; Map(GarletorRestaurant, int) takes the venue as a
        /// separate argument instead.
        /// </summary>
        public int VenueID { get; set; }

        /// <summary>
        /// Not among the table columns, so Load leaves it at 0 and Save never writes it; only the
        /// two Map methods carry it across.
        /// </summary>
        public int ChannelPropertyID { get; set; }

        public List<string> CuisinesProvided { get => mCuisinesProvided; 
            
            set => mCuisinesProvided = value; }

        public int RestaurantID
        {
            get { return this.mRestaurantID; }
            set
            {
                this.mRestaurantID = value;
            }
        }

        public string Name
        {
            get { return this.mName; }
            set
            {
                this.mName = value;
            }
        }
         
        public bool OffersBreakfast { get => mOffersBreakfast; set => mOffersBreakfast = value; }
        public bool OffersDinner { get => mOffersDinner; set => mOffersDinner = value; }
        public string MonHoursFrom { get => mMonHoursFrom; set => mMonHoursFrom = value; }
        public string MonHoursTo { get => mMonHoursTo; set => mMonHoursTo = value; }
        public string TueHoursFrom { get => mTueHoursFrom; set => mTueHoursFrom = value; }
        public string TueHoursTo { get => mTueHoursTo; set => mTueHoursTo = value; }
        public string WedHoursFrom { get => mWedHoursFrom; set => mWedHoursFrom = value; }
        public string WedHoursTo { get => mWedHoursTo; set => mWedHoursTo = value; }
        public string ThurHoursFrom { get => mThurHoursFrom; set => mThurHoursFrom = value; }
        public string ThurHoursTo { get => mThurHoursTo; set => mThurHoursTo = value; }
        public string FriHoursFrom { get => mFriHoursFrom; set => mFriHoursFrom = value; }
        public string FriHoursTo { get => mFriHoursTo; set => mFriHoursTo = value; }
        public string SatHoursFrom { get => mSatHoursFrom; set => mSatHoursFrom = value; }
        public string SatHoursTo { get => mSatHoursTo; set => mSatHoursTo = value; }
        public string SunHoursFrom { get => mSunHoursFrom; set => mSunHoursFrom = value; }
        public string SunHoursTo { get => mSunHoursTo; set => mSunHoursTo = value; }

        /// <summary>
        /// Every instance opens a database connection here, including those made by Map and by
        /// GetVenueRestaurant's fallback, and any exception from Load escapes the constructor.
        /// </summary>
        public GarletorRestaurant()
        {
            this.Load();
        }

        /// <summary>
        /// Reads the first row of GarletorRestaurants into this instance. It returns false and
        /// leaves the defaults (ID -1, empty strings, no cuisines) when the table is empty. Errors
        /// are logged and rethrown wrapped.
        /// </summary>
        public Boolean Load()
        {
            Boolean loaded = false;
            string cuisines = string.Empty;
            try
            {
                

                // reads as much information as possible

                string sql = "SELECT Top 1 RestaurantID,Name,OffersBreakfast,OffersDinner,MonHoursFrom,MonHoursTo,TueHoursFrom,TueHoursTo,WedHoursFrom,WedHoursTo,ThurHoursFrom,ThurHoursTo,FriHoursFrom,FriHoursTo,SatHoursFrom,SatHoursTo,SunHoursFrom,SunHoursTo,CuisinesProvided FROM SdlRestaurants (NOLOCK)";


                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(sql, null);

                    using (System.Data.Common.DbDataReader dr = db.ExecuteReader())
                    {

                        if (dr.Read())
                        {

                            // Ordinals follow the SELECT list exactly, so moving or inserting a
                            // column in the query shifts every index below it.
                            mRestaurantID = db.SQLGetId(dr, 0);
                            mName = db.SQLGetString(dr, 1);
                            // These two columns are read with GetBoolean directly rather than
                            // through the db helper, so a NULL in either throws and surfaces as
                            // the wrapped exception from the catch.
                            mOffersBreakfast = dr.GetBoolean(2);
                            mOffersDinner = dr.GetBoolean(3);
                            mMonHoursFrom = db.SQLGetString(dr, 4);
                            mMonHoursTo = db.SQLGetString(dr, 5);
                            mTueHoursFrom = db.SQLGetString(dr, 6);
                            mTueHoursTo = db.SQLGetString(dr, 7);
                            mWedHoursFrom = db.SQLGetString(dr, 8);
                            mWedHoursTo = db.SQLGetString(dr, 9);
                            mThurHoursFrom = db.SQLGetString(dr, 10);
                            mThurHoursTo = db.SQLGetString(dr, 11);
                            mFriHoursFrom = db.SQLGetString(dr, 12);
                            mFriHoursTo = db.SQLGetString(dr, 13);
                            mSatHoursFrom = db.SQLGetString(dr, 14);
                            mSatHoursTo = db.SQLGetString(dr, 15);
                            mSunHoursFrom = db.SQLGetString(dr, 16);
                            mSunHoursTo = db.SQLGetString(dr, 17);
                            cuisines = "";
                            cuisines = db.SQLGetString(dr, 18);
                            // Splits on ',' with no trimming: "Thai, Greek" gives "Thai" and "
                            // Greek", and an empty column gives one empty entry. The entries are
                            // appended to whatever the list already holds.
                            mCuisinesProvided.AddRange(cuisines.Split(','));
                            loaded = true;
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                Utils.WriteLog(Ex, Utils.LogType.Error);
                // The original exception is kept as InnerException after being logged, so callers
                // see both the fixed message and the database cause.
                throw new Exception("GarletorRestaurants : Error in Restaurants table, could not load Restaurant", Ex);
            }

            return loaded;
        }

        public Boolean Save()
        {
            // A missing name ends the save before any database access, returning false instead of
            // throwing.
            if (string.IsNullOrEmpty(mName))
            {
                return false;
            }
            Boolean saved = false;
            string cuisines = string.Empty;

            try
            {
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    string strSQL = string.Empty;

                    if (mRestaurantID <= 0)
                    {

                        // The setter stores the sequence value before the INSERT text is built, so
                        // the new row and this instance carry the same ID. If the insert then
                        // fails, the instance keeps that ID, and a later Save takes the UPDATE
                        // branch.
                        RestaurantID = SdlSequence.GetNextValue("SdlRestaurants");
                        // create new record

                        strSQL = "INSERT INTO SdlRestaurants" + " ( RestaurantID,Name,OffersBreakfast,OffersDinner,MonHoursFrom,MonHoursTo,TueHoursFrom,TueHoursTo,WedHoursFrom,WedHoursTo,ThurHoursFrom,ThurHoursTo,FriHoursFrom,FriHoursTo,SatHoursFrom,SatHoursTo,SunHoursFrom,SunHoursTo,CuisinesProvided ) VALUES (" + Utils.SQLSetIdParm(mRestaurantID) + "," + Utils.SQLString(mName, true) + "," + DatabaseHandler.SQLBoolean(mOffersBreakfast) + "," + DatabaseHandler.SQLBoolean(mOffersDinner) + "," + Utils.SQLString(mMonHoursFrom, true) + "," + Utils.SQLString(mMonHoursTo, true) + "," + Utils.SQLString(mTueHoursFrom, true) + "," + Utils.SQLString(mTueHoursTo, true) + "," + Utils.SQLString(mWedHoursFrom, true) + "," + Utils.SQLString(mWedHoursTo, true) + "," + Utils.SQLString(mThurHoursFrom, true) + "," + Utils.SQLString(mThurHoursTo, true) + "," + Utils.SQLString(mFriHoursFrom, true) + "," + Utils.SQLString(mFriHoursTo, true) + "," + Utils.SQLString(mSatHoursFrom, true) + "," + Utils.SQLString(mSatHoursTo, true) + "," + Utils.SQLString(mSunHoursFrom, true) + "," + Utils.SQLString(mSunHoursTo, true);
                        cuisines = "";
                        // Example: ["Thai", "Greek"] builds "Thai,Greek," and the next step trims
                        // it to "Thai,Greek"; an empty list stays "" and is stored as ''.
                        foreach (string cuis in mCuisinesProvided)
                        {
                            cuisines += cuis + ',';
                        }

                        if (cuisines.Length >= 1)
                            cuisines = cuisines.Substring(0, cuisines.Length - 1);
                        // Single quotes are doubled so the value stays inside one SQL literal,
                        // e.g. Chef's Table becomes 'Chef''s Table'.
                        strSQL = strSQL + ",'" + cuisines.Replace("'", "''") + "')";

                    }
                    else
                    {

                        // update existing
                        strSQL = "UPDATE SdlRestaurants SET RestaurantID=" + Utils.SQLSetIdParm(mRestaurantID) + ",Name=" + Utils.SQLString(mName, true) + ",OffersBreakfast=" + DatabaseHandler.SQLBoolean(mOffersBreakfast) + ",OffersDinner=" + DatabaseHandler.SQLBoolean(mOffersDinner) + ",MonHoursFrom=" + Utils.SQLString(mMonHoursFrom, true) + ",MonHoursTo=" + Utils.SQLString(mMonHoursTo, true) + ",TueHoursFrom=" + Utils.SQLString(mTueHoursFrom, true) + ",TueHoursTo=" + Utils.SQLString(mTueHoursTo, true) + ",WedHoursFrom=" + Utils.SQLString(mWedHoursFrom, true) + ",WedHoursTo=" + Utils.SQLString(mWedHoursTo, true) + ",ThurHoursFrom=" + Utils.SQLString(mThurHoursFrom, true) + ",ThurHoursTo=" + Utils.SQLString(mThurHoursTo, true) + ",FriHoursFrom=" + Utils.SQLString(mFriHoursFrom, true) + ",FriHoursTo=" + Utils.SQLString(mFriHoursTo, true) + ",SatHoursFrom=" + Utils.SQLString(mSatHoursFrom, true) + ",SatHoursTo=" + Utils.SQLString(mSatHoursTo, true) + ",SunHoursFrom=" + Utils.SQLString(mSunHoursFrom, true) + ",SunHoursTo=" + Utils.SQLString(mSunHoursTo, true);
                        // Same join and trim as in the INSERT branch; the SET list also writes
                        // RestaurantID back to its own value.
                        cuisines = "";
                        foreach (string cuis in mCuisinesProvided)
                        {
                            cuisines += cuis + ',';
                        }

                        if (cuisines.Length >= 1)
                            cuisines = cuisines.Substring(0, cuisines.Length - 1);

                        // The UPDATE matches the row by RestaurantID.
                        strSQL = strSQL + ",CuisinesProvided='" + cuisines.Replace("'", "''") + "'"
                                        + " WHERE RestaurantID=@RestaurantID";
                    }

                    // The @RestaurantID parameter is added in both branches, but only the UPDATE
                    // text refers to it.
                    db.CreateCommand(strSQL, null);
                    db.AddParameter("@RestaurantID", DbType.Int32, mRestaurantID, ParameterDirection.Input);

                    // An UPDATE that matches no row affects zero rows, so the method returns false
                    // without throwing.
                    saved = (db.ExecuteNonQuery() > 0);
                }
            }
            catch (Exception Ex)
            {

                Utils.WriteLog(Ex, Utils.LogType.Error);
                throw new Exception("GarletorRestaurants : Error in Attractions table, could not save Attraction", Ex);
            }

            return saved;
        }

        /// <summary>
        /// The constructor's Load runs first, and then the initializer overwrites every mapped
        /// field; VenueID is not copied from the contract.
        /// </summary>
        public static GarletorRestaurant Map(LANREVO.SdlRestaurant pRestaurant)
        {
            var vResult = new GarletorRestaurant
            {
                FriHoursFrom = pRestaurant.FriHoursFrom,
                FriHoursTo = pRestaurant.FriHoursTo,
                MonHoursFrom = pRestaurant.MonHoursFrom,
                MonHoursTo = pRestaurant.MonHoursTo,
                Name = pRestaurant.Name,
                OffersBreakfast = pRestaurant.OffersBreakfast,
                OffersDinner = pRestaurant.OffersDinner,
                RestaurantID = pRestaurant.RestaurantID,               
                SatHoursFrom = pRestaurant.SatHoursFrom,
                SatHoursTo = pRestaurant.SatHoursTo,
                SunHoursFrom = pRestaurant.SunHoursFrom,
                SunHoursTo = pRestaurant.SunHoursTo,
                ThurHoursFrom = pRestaurant.ThurHoursFrom,
                ThurHoursTo = pRestaurant.ThurHoursTo,
                TueHoursFrom = pRestaurant.TueHoursFrom,
                TueHoursTo = pRestaurant.TueHoursTo,
                WedHoursFrom = pRestaurant.WedHoursFrom,
                WedHoursTo = pRestaurant.WedHoursTo,
                ChannelPropertyID = pRestaurant.ChannelPropertyID
            };

            // Replaces the list that Load may already have filled, so only the contract's cuisines
            // remain; a null or empty source leaves the list empty.
            vResult.CuisinesProvided = new List<string>();
            if (pRestaurant.CuisinesProvided != null)
                if (pRestaurant.CuisinesProvided.Count > 0)
                    for (int i = 0; i < pRestaurant.CuisinesProvided.Count; i++)
                    {
                        // The contract holds untyped elements, so each one is turned into a string
                        // with ToString; a null element throws NullReferenceException.
                        vResult.CuisinesProvided.Add(pRestaurant.CuisinesProvided[i].ToString());
                    }
            return vResult;
        }

        /// <summary>
        /// The venue is taken from pVenueID, not from the instance's VenueID property. The
        /// contract's cuisine list is an ArrayList, rebuilt here from the strings.
        /// </summary>
        public static LANREVO.SdlRestaurant Map(GarletorRestaurant pRestaurant,int pVenueID)
        {
            var vResult = new LANREVO.SdlRestaurant
            {
                FriHoursFrom = pRestaurant.FriHoursFrom,
                FriHoursTo = pRestaurant.FriHoursTo,
                MonHoursFrom = pRestaurant.MonHoursFrom,
                MonHoursTo = pRestaurant.MonHoursTo,
                Name = pRestaurant.Name,
                OffersBreakfast = pRestaurant.OffersBreakfast,
                OffersDinner = pRestaurant.OffersDinner,
                RestaurantID = pRestaurant.RestaurantID,
                SatHoursFrom = pRestaurant.SatHoursFrom,
                SatHoursTo = pRestaurant.SatHoursTo,
                SunHoursFrom = pRestaurant.SunHoursFrom,
                SunHoursTo = pRestaurant.SunHoursTo,
                ThurHoursFrom = pRestaurant.ThurHoursFrom,
                ThurHoursTo = pRestaurant.ThurHoursTo,
                TueHoursFrom = pRestaurant.TueHoursFrom,
                TueHoursTo = pRestaurant.TueHoursTo,
                WedHoursFrom = pRestaurant.WedHoursFrom,
                WedHoursTo = pRestaurant.WedHoursTo,
                VenueID = pVenueID,
                ChannelPropertyID = pRestaurant.ChannelPropertyID
        };

            vResult.CuisinesProvided = new ArrayList();
            if (pRestaurant.CuisinesProvided != null)
                if (pRestaurant.CuisinesProvided.Count > 0)
                for (int i = 0; i < pRestaurant.CuisinesProvided.Count; i++) 
                    { 
                        vResult.CuisinesProvided.Add(pRestaurant.CuisinesProvided[i].ToString());
                    }
            return vResult;
        }

        public static GarletorRestaurant GetVenueRestaurant(int pVenueID, int pChannelPropertyID)
        {
            LANREVO.SdlRestaurant restaurant = null;
            // On success the cache hands back serialized bytes through the out argument; on false
            // those bytes are never read and restaurant stays null.
            if (GarletorCache.PMS2WEB.GetVenueRestaurant1(pVenueID, pChannelPropertyID, out byte[] pRestaurant))
            {

                using (MemoryStream ms = new MemoryStream(pRestaurant))
                {

                    BinaryFormatter bf = new BinaryFormatter();
                    // The binder must be attached before Deserialize runs. Every type named in the
                    // stream then passes through BindToType, and an unlisted type aborts the whole
                    // read with SerializationException.
                    bf.Binder = new RestaurantBinder();
                    // The cast throws InvalidCastException if the root object is some other type
                    // that the binder allowed.
                    restaurant = (LANREVO.SdlRestaurant)bf.Deserialize(ms);
                }
            }

            // When nothing is cached, the fallback instance comes from the constructor's Load,
            // which gives the table's first row or defaults rather than data for this venue or
            // channel property.
            if (restaurant != null)
                return Map(restaurant);
            else
                return new GarletorRestaurant();
        }

        /// <summary>
        /// Resolves each type named in the serialized stream, returning a Type only for the two
        /// allowed groups below and throwing for anything else.
        /// </summary>
        private sealed class RestaurantBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Contract types are looked up only in the assembly that defines
                // LANREVO.SdlRestaurant, whatever assembly name the stream claims.
                Type contractType = typeof(LANREVO.SdlRestaurant);
                // Passing false makes GetType return null for an unknown name instead of throwing;
                // typeName must be the full name, such as LANREVO.SdlRestaurant.
                Type type = contractType.Assembly.GetType(typeName, false);
                // Only enums and concrete, non-delegate classes in the contract's own namespace
                // pass. Structs, interfaces, abstract classes and types from other namespaces fall
                // through to the second check.
                if (type != null && string.Equals(type.Namespace, contractType.Namespace, StringComparison.Ordinal)
                    && (type.IsEnum || (type.IsClass && !type.IsAbstract && !typeof(Delegate).IsAssignableFrom(type))))
                    return type;

                // Without an assembly-qualified name, Type.GetType searches the calling assembly
                // and the core library, so the framework types listed next resolve by their full
                // names.
                type = Type.GetType(typeName, false);
                if (type != null && (type.IsPrimitive || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime)
                    || type == typeof(ArrayList) || type == typeof(object[]) || type == typeof(List<string>)))
                    return type;

                // Reached when neither lookup yields an allowed type, including names that cannot
                // be resolved at all; the exception stops deserialization and leaves
                // GetVenueRestaurant's caller to handle it.
                throw new SerializationException("Unexpected type in restaurant data: " + typeName);
            }
        }
    }
}
