/*
 * Represents a nearby attraction and moves it between three places: the SdlAttractions table, a
 * cached PMS2WEB service that returns attractions as a binary-serialized list, and the
 * LANREVO.SdlAttractions type used on the service side. GetAttractions(bool) reads table rows in
 * column order and builds objects directly. GetAttractions(int, int) deserializes the service
 * bytes through the nested binder and converts each item with Map. Save chooses insert or update
 * from AttractionID, drawing a new ID from SdlSequence first when needed. Table failures are
 * logged and rethrown wrapped, while the service path logs and returns the list built so far.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using SBase;
using LANREVO;

namespace BelraBex
{
    public class SdlAttractions
    {
        /// <summary>
        /// Name and Type start empty, so a freshly built object fails the Save check until both are
        /// set.
        /// </summary>
        private string mName = string.Empty;
        /// <summary>
        /// Filled only by Map from the service type; neither the table query nor Save reads or
        /// writes it.
        /// </summary>
        public int VenueID { get; set; }
        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }
        private string mType = string.Empty;
        public String Type
        {
            get { return mType; }
            set { mType = value; }
        }
        /// <summary>
        /// Default unit, which Save also restores when the unit has been set to null or empty.
        /// </summary>
        private string mDistanceUnit = "kilometers";
        public String DistanceUnit
        {
            get { return mDistanceUnit; }
            set { mDistanceUnit = value; }
        }
        private decimal mDistance;
        public decimal Distance
        {
            get { return mDistance; }
            set { mDistance = value; }
        }
        /// <summary>
        /// -1 marks an unsaved attraction: Save treats any value of 0 or below as new and replaces
        /// it with the next sequence value.
        /// </summary>
        private int mAttractionID = -1;
        public int AttractionID
        {
            get { return mAttractionID; }
            set { mAttractionID = value; }
        }
        private bool mIsActive = true;
        public bool IsActive
        {
            get { return mIsActive; }
            set { mIsActive = value; }
        }
        /// <summary>
        /// Read only by the Map that builds the LANREVO type; the table methods ignore it.
        /// </summary>
        public int ChannelPropertyID { get; set; }

        /// <summary>
        /// Gets Attractions
        /// </summary>
        /// <param name="pIsActive"></param>
        /// <returns></returns>
        public static List<SdlAttractions> GetAttractions(bool pIsActive)
        {
            List<SdlAttractions> aList = new List<SdlAttractions>();

            try
            {
                // The flag is formatted by DatabaseHandler.SQLBoolean and compared for equality,
                // so true returns only active rows and false only inactive ones; this overload
                // never returns both kinds together.
                string sql =
                "SELECT AttractionID,Name,Type,DistanceUnit,Distance,IsActive" +
                " FROM SdlAttractions (NOLOCK)" +
                " WHERE IsActive = " + DatabaseHandler.SQLBoolean(pIsActive);

                using (var dbSdlAttractions = DatabaseHandler.GetDatabaseHandler(string.Empty))
                {
                    dbSdlAttractions.CreateCommand(sql, null);
                    using (DbDataReader dbReader = dbSdlAttractions.ExecuteReader())
                    {
                        while (dbReader.Read())
                        {
                            // Reader indexes follow the SELECT column order. IsActive is read
                            // directly from the reader so that a NULL column gives false instead
                            // of throwing.
                            var oSdlAttractions = new SdlAttractions
                            {
                                AttractionID = dbSdlAttractions.SQLGetId(dbReader, 0),
                                Name = dbSdlAttractions.SQLGetString(dbReader, 1),
                                Type = dbSdlAttractions.SQLGetString(dbReader, 2),
                                DistanceUnit = dbSdlAttractions.SQLGetString(dbReader, 3),
                                Distance = dbSdlAttractions.SQLGetDecimal(dbReader, 4),
                                IsActive = !dbReader.IsDBNull(5) && dbReader.GetBoolean(5)
                            };
                            aList.Add(oSdlAttractions);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Errors);
                // The caught exception is kept as InnerException after being logged, so callers
                // see a failure rather than an empty list.
                throw new Exception("SdlAttractions : Error in Attractions table, could not load Attractions", ex);
            }
            return aList;
        }

        /// <summary>
        /// Saves an Attraction
        /// </summary>
        /// <returns></returns>
        public bool Save()
        {
            // Returns false without touching the database when Name or Type is null or empty.
            if (string.IsNullOrEmpty(mName) || string.IsNullOrEmpty(mType))
            {
                return false;
            }

            if (String.IsNullOrEmpty(mDistanceUnit))
                mDistanceUnit = "kilometers";

            bool sqlSuccess = false;
            try
            {
                string sql = string.Empty;
                // Example: a new object has AttractionID -1, so it takes the insert branch and
                // gets a sequence ID before the SQL is built; an ID of 7 updates the row whose
                // AttractionID is 7.
                if (AttractionID <= 0)
                {
                    // The ID is taken before the insert runs, so it stays on the object even if
                    // the insert later throws.
                    mAttractionID = SdlSequence.GetNextValue("SdlAttractions");
                    // Distance is formatted with the invariant culture so the decimal separator is
                    // always a point, e.g. 2.5 is written as 2.5 and never as 2,5 under a comma
                    // culture.
                    sql = "INSERT INTO SdlAttractions ( AttractionID,Name,Type,DistanceUnit,Distance,IsActive" +
                          " ) VALUES ( " +
                            Utils.SQLSetIdParm(mAttractionID) + "," +
                            Utils.SQLString(mName) + "," +
                            Utils.SQLString(mType) + "," +
                            Utils.SQLString(mDistanceUnit) + "," +
                            mDistance.ToString(CultureInfo.InvariantCulture) + "," +
                            DatabaseHandler.SQLBoolean(mIsActive) +
                          ")";
                }
                else
                {
                    // Every column is set, including AttractionID to its own value, and the row is
                    // matched by that same ID.
                    sql = "UPDATE SdlAttractions SET " +
                    "AttractionID=" + Utils.SQLSetIdParm(mAttractionID) + "," +
                    "Name=" + Utils.SQLString(mName) + "," +
                    "Type=" + Utils.SQLString(mType) + "," +
                    "DistanceUnit=" + Utils.SQLString(mDistanceUnit) + "," +
                    "Distance=" + mDistance.ToString(CultureInfo.InvariantCulture) + "," +
                    "IsActive=" + DatabaseHandler.SQLBoolean(mIsActive) +
                    " WHERE AttractionID=" + Utils.SQLSetIdParm(mAttractionID);
                }

                using (var dbSdlAttractions = DatabaseHandler.GetDatabaseHandler(string.Empty))
                {
                    dbSdlAttractions.CreateCommand(sql, null);
                    // Success means at least one row changed; an update whose ID matches no row
                    // returns false rather than throwing.
                    sqlSuccess = dbSdlAttractions.ExecuteNonQuery() > 0;
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Errors);
                throw new Exception("SdlAttractions : Error in Attractions table, could not save Attraction", ex);
            }

            return sqlSuccess;
        }

        /// <summary>
        /// Loads a venue's attractions from the cached PMS2WEB service instead of the table. When
        /// the service call returns false the byte array is never read and the result is an empty
        /// list.
        /// </summary>
        public static List<SdlAttractions> GetAttractions(int pVenueID, int pChannelPropertyID)
        {
            List<SdlAttractions> Attractions = new List<SdlAttractions>();
            try
            {
                List<LANREVO.SdlAttractions> pmsAttractions = new List<LANREVO.SdlAttractions>();

                Byte[] serialisedBytes = null;
                if (SdlCache.PMS2WEB.GetVenueAttractions1(pVenueID, pChannelPropertyID, out serialisedBytes))
                {
                    using (MemoryStream s = new MemoryStream(serialisedBytes))
                    {
                        BinaryFormatter formatter = new BinaryFormatter();
                        // The binder must be assigned before Deserialize so that every type name
                        // in the stream passes through AttractionsBinder; a stream naming any
                        // other type throws SerializationException, which the catch below logs.
                        formatter.Binder = new AttractionsBinder();
                        pmsAttractions = (List<LANREVO.SdlAttractions>)formatter.Deserialize(s);
                    }
                }

                // Each item is converted with Map; a null or empty list leaves the result empty.
                if (!SdlCache.ListIsNullOrEmpty(pmsAttractions))
                {
                    for (int i = 0; i < pmsAttractions.Count; i++)
                    {
                        Attractions.Add(Map(pmsAttractions[i]));
                    }
                }
            }
            catch (Exception ex)
            {
                // Unlike the table path, errors are logged and not rethrown, so callers receive
                // whatever had been mapped before the failure, possibly nothing.
                Utils.WriteLog(ex, Utils.LogType.Errors);
            }
            return Attractions;
        }
        /// <summary>
        /// Copies the service fields into a new local object; ChannelPropertyID is not copied and
        /// keeps its default of 0.
        /// </summary>
        public static SdlAttractions Map(LANREVO.SdlAttractions pAttraction)
        {
            var attraction = new SdlAttractions
            {
                AttractionID = pAttraction.AttractionID,
                Distance = pAttraction.Distance,
                DistanceUnit = pAttraction.DistanceUnit,
                IsActive = pAttraction.IsActive,
                Name = pAttraction.Name,
                Type = pAttraction.Type,
                VenueID = pAttraction.VenueID,
            };

            return attraction;
        }

        /// <summary>
        /// Builds the service-side type from a local object, carrying ChannelPropertyID in addition
        /// to the fields the other Map copies.
        /// </summary>
        public static LANREVO.SdlAttractions Map(SdlAttractions pAttraction)
        {
            var attraction = new LANREVO.SdlAttractions
            {
                AttractionID = pAttraction.AttractionID,
                Distance = pAttraction.Distance,
                DistanceUnit = pAttraction.DistanceUnit,
                IsActive = pAttraction.IsActive,
                Name = pAttraction.Name,
                Type = pAttraction.Type,
                VenueID = pAttraction.VenueID,
                ChannelPropertyID = pAttraction.ChannelPropertyID
            };

            return attraction;
        }

        /// <summary>
        /// Only lets the attraction list and its items through deserialisation
        /// </summary>
        private sealed class AttractionsBinder : SerializationBinder
        {
            /// <summary>
            /// Only three type names resolve: the LANREVO.SdlAttractions item, its array, and
            /// List&lt;&gt; of it. Any other name in the stream throws, which stops deserialisation
            /// before an unlisted type can be created.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Matching uses the namespace-qualified type name only; the assemblyName argument
                // is never consulted.
                string itemName = typeof(LANREVO.SdlAttractions).FullName;

                if (typeName == itemName)
                    return typeof(LANREVO.SdlAttractions);
                if (typeName == itemName + "[]")
                    return typeof(LANREVO.SdlAttractions[]);
                // A generic list's type name embeds its element's assembly-qualified name inside
                // double brackets, so only the prefix up to the comma after the item name is
                // compared; whatever assembly name follows that comma is accepted.
                if (typeName != null && typeName.StartsWith("System.Collections.Generic.List`1[[" + itemName + ",", StringComparison.Ordinal))
                    return typeof(List<LANREVO.SdlAttractions>);

                throw new SerializationException("Unexpected type in attraction data: " + typeName);
            }
        }
    }
}
