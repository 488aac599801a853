/*
 * Keeps the rows of the SdlConferenceTypes table in a static list shared by every
 * SdlConferenceTypes instance. The list is loaded on first construction and reloaded after each
 * save. SdlConferenceType represents one row: Save inserts it with a new sequence ID or updates
 * it, and GetName reads a single name by ID.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using DatabaseHandlers;
using SBase;

namespace BelraBex
{
    public class SdlConferenceTypes
    {
        /// <summary>
        /// Static, so one loaded copy is shared process-wide; the instance property's setter
        /// replaces it for every instance.
        /// </summary>
        private static List<SdlConferenceType> mConferenceTypes;

        public List<SdlConferenceType> ConferenceTypes
        {
            get { return mConferenceTypes; }
            set { mConferenceTypes = value; }
        }

        /// <summary>
        /// Only the first construction queries the database; later ones reuse the shared list until
        /// it is set back to null.
        /// </summary>
        public SdlConferenceTypes()
        {
            if (mConferenceTypes == null)
            {
                LoadAll();
            }
        }

        /// <summary>
        /// Replaces the shared list with the rows ordered by Name and returns true. When the table
        /// is empty the list stays null, not empty. Any failure is wrapped in an exception with a
        /// fixed message.
        /// </summary>
        internal bool LoadAll()
        {
            int n;
            var wCount = 0;
            mConferenceTypes = null;
            try
            {
                wCount = Utils.CountRows("SdlConferenceTypes");

                if (wCount > 0)
                {
                    mConferenceTypes = new List<SdlConferenceType>();
                    var wCmd = "SELECT ConferenceTypeID,VenueID,IsActive,Name FROM SdlConferenceTypes ORDER BY Name";
                    using (var wDatabase = DatabaseHandler.GetDatabaseHandler(""))
                    {
                        wDatabase.CreateCommand(wCmd, null);
                        using (var wReader = wDatabase.ExecuteReader())
                        {
                            n = 0;
                            while (wReader.Read())
                            {
                                // Reading stops at the counted number of rows, so rows added after
                                // the count are not loaded in this pass.
                                if (n >= wCount)
                                    break;

                                mConferenceTypes.Add(new SdlConferenceType());
                                mConferenceTypes[n].ConferenceTypeID = wDatabase.SQLGetId(wReader, 0);
                                mConferenceTypes[n].VenueID = wDatabase.SQLGetId(wReader, 1);
                                // GetBoolean and GetString are used directly, so NULL IsActive or
                                // Name values make the whole load fail.
                                mConferenceTypes[n].IsActive = wReader.GetBoolean(2);
                                mConferenceTypes[n].Name = wReader.GetString(3);
                                n = n + 1;
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception("Could not load the Conference Types", ex);
            }
        }
    }

    public class SdlConferenceType
    {
        private int mConferenceTypeID;
        private int mVenueID;
        private string mName;
        /// <summary>
        /// New objects count as active until told otherwise.
        /// </summary>
        private bool mIsActive = true;

        public int ConferenceTypeID
        {
            get { return mConferenceTypeID; }
            set { mConferenceTypeID = value; }
        }

        public int VenueID
        {
            get { return mVenueID; }
            set { mVenueID = value; }
        }

        public bool IsActive
        {
            get { return mIsActive; }
            set { mIsActive = value; }
        }

        public string Name
        {
            get { return mName; }
            // Names are stored trimmed; a null value throws here.
            set { mName = value.Trim(); }
        }

        /// <summary>
        /// Inserts when the ID equals cNewRecord, first taking the next sequence value; otherwise
        /// it updates the row by ID. Inserts always write IsActive as true, while updates write the
        /// current mIsActive. Returns true when at least one row was affected, then reloads the
        /// shared list.
        /// </summary>
        public bool Save()
        {
            var rtn = false;
            string wCmd;

            if (mConferenceTypeID == SBase.Utils.cNewRecord)
            {
                // The new ID is kept on the object even if the insert below fails.
                mConferenceTypeID = SdlSequence.GetNextValue("SdlConferenceTypes");

                wCmd = "INSERT INTO SdlConferenceTypes     " +
                       "(ConferenceTypeID,VenueID,IsActive,Name) " +
                       "VALUES (" +
                       Utils.SQLSetIdStr(mConferenceTypeID)
                       + "," + Utils.SQLSetIdStr(mVenueID)
                       + "," + DatabaseHandler.SQLBoolean(true)
                       + "," + Tables.SQLString("SdlConferenceTypes", "Name", mName, false)
                       + ")";
            }
            else
            {
                wCmd = "UPDATE SdlConferenceTypes SET " +
                       " VenueID=" + Utils.SQLSetIdStr(mVenueID)
                       + ",IsActive=" + DatabaseHandler.SQLBoolean(mIsActive)
                       + ",Name=" + Tables.SQLString("SdlConferenceTypes", "Name", mName, false)
                       + " WHERE ConferenceTypeID =" + mConferenceTypeID;
            }

            try
            {
                using (var wDatabase = DatabaseHandler.GetDatabaseHandler(""))
                {
                    wDatabase.CreateCommand(wCmd, null);
                    rtn = wDatabase.ExecuteNonQuery() > 0;
                }

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
            // Reloading the shared list lets later readers of ConferenceTypes see the saved row.
            var list = new SdlConferenceTypes();
            list.LoadAll();
            return rtn;
        }

        /// <summary>
        /// Returns an empty string for IDs of zero or less (without querying), for an unknown ID
        /// and for a NULL name. Database failures are wrapped in an exception.
        /// </summary>
        public static string GetName(int pConfTypeID)
        {
            var returnVal = "";

            if (pConfTypeID <= 0)
            {
                return "";
            }

            try
            {
                var select = "SELECT Name FROM SdlConferenceTypes WHERE ConferenceTypeID=" + pConfTypeID;
                using (var database = DatabaseHandler.GetDatabaseHandler(""))
                {
                    database.CreateCommand(select, null);
                    using (var reader = database.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            returnVal = reader.IsDBNull(0) ? "" : reader.GetString(0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not get name", ex);
            }
            return returnVal;
        }
    }
}
