/*
 * Keeps reservation types in the SdlReservationTypes table and their cached copy in
 * SdlCache.ResTypes. SdlReservationType saves itself, always with VenueID 0, and on success
 * reloads the whole cached list through SdlReservationTypes.LoadAll. SdlReservationTypes also
 * returns a type's code from the cache by id and reads a single type from the database. Failures
 * are wrapped in a new Exception with the cause inside.
 */
using SBase;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;

namespace BelraBex
{
    public class SdlReservationType
    {
        /// <summary>
        /// -1 means unsaved; Save's insert branch depends on it and restores it if the insert
        /// fails.
        /// </summary>
        int mResTypeID;
        bool mIsActive;
        string mCode;
        string mDescription;
        bool mIsComplimentary;

        public int ReservationTypeID { get { return mResTypeID; } set { mResTypeID = value; } }
        public bool IsActive { get { return mIsActive; } set { mIsActive = value; } }
        public string Code { get { return mCode; } set { mCode = value; } }
        public string Description { get { return mDescription; } set { mDescription = value; } }
        public bool IsComplimentary { get { return mIsComplimentary; } set { mIsComplimentary = value; } }

        public SdlReservationType()
        {
            mResTypeID = -1;
            mIsActive = true;
            mCode = "";
            mDescription = "";
            mIsComplimentary = false;
        }

        public bool Save()
        {
            string sql;
            // Captured before the id is replaced, so the catch block still knows this was an
            // insert after mResTypeID holds the new sequence value.
            bool bIsNew = (mResTypeID == -1);

            if (bIsNew)
            {
                mResTypeID = SdlSequence.GetNextValue("SdlReservationTypes");
                // New types are stored active whatever IsActive holds, while IsComplimentary is
                // taken from the field; VenueID is written as 0 on both paths.
                sql = "INSERT INTO SdlReservationTypes    (ReservationTypeID,VenueID,IsActive,Code,Description,IsComplimentary ) VALUES (" +
                    Utils.SQLSetIdStr(mResTypeID) + ",0," + DatabaseHandler.SQLBoolean(true) + ",@Code,@Description," + DatabaseHandler.SQLBoolean(mIsComplimentary ) + ")"; 
            }
            else
            {
                sql = "UPDATE SdlReservationTypes SET  VenueID=0,IsActive=" + DatabaseHandler.SQLBoolean(mIsActive) + 
                    ",Code =@Code" +
                    ",Description =@Description" +
                    ",IsComplimentary=" + DatabaseHandler.SQLBoolean(mIsComplimentary) + 
                    " WHERE ReservationTypeID =" + mResTypeID.ToString();
            }
            try
            {
                using (IDatabase oDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    oDB.CreateCommand(sql);
                    // Code and Description are bound as parameters on both paths, with null stored
                    // as an empty string.
                    oDB.AddParameter("@Code", DbType.String, mCode ?? "", ParameterDirection.Input);
                    oDB.AddParameter("@Description", DbType.String, mDescription ?? "", ParameterDirection.Input);
                    oDB.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                // The message is built first, so it names the sequence id that failed, e.g. "Could
                // not save Reservation Type 15". The id then returns to -1, and a retry inserts
                // again with a fresh sequence value. An update failure keeps its id.
                string sMsg = "Could not save Reservation Type " + mResTypeID.ToString();
                if (bIsNew)
                {
                    mResTypeID = -1;
                }
                throw new Exception(sMsg, e);
            }

            // Reached only after a successful write, so the cached list reflects the saved row.
            SdlCache.ResTypes = SdlReservationTypes.LoadAll();
            return true;
        }
    }

    public class SdlReservationTypes
    {
        public SdlReservationTypes(){}

        /// <summary>
        /// Returns all types, active or not, sorted by Code, with a NULL Description read as an
        /// empty string; an empty table gives an empty list.
        /// </summary>
        public static List<SdlReservationType> LoadAll()
        {
            string sql;
            List<SdlReservationType> lResTypes = new List<SdlReservationType>();
            try
            {
                sql = "SELECT ReservationTypeID,IsActive,Code,Description,IsComplimentary FROM SdlReservationTypes ORDER BY Code";
                using (IDatabase oDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    oDB.CreateCommand(sql);
                    using (DbDataReader oReader = oDB.ExecuteReader())
                    {
                        while (oReader.Read())
                        {
                            SdlReservationType oRec = new SdlReservationType();
                            oRec.ReservationTypeID = oDB.SQLGetId(oReader, 0);
                            oRec.IsActive = oReader.GetBoolean(1);
                            oRec.Code = oReader.GetString(2);
                            oRec.Description = oReader.IsDBNull(3) ? "" : oReader.GetString(3);
                            oRec.IsComplimentary = oReader.GetBoolean(4);
                            lResTypes.Add(oRec);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception("Could not load Reservation Types", e);
            }
            return lResTypes;
        }

        /// <summary>
        /// Returns the Code, not the Description, of the first cached type with this id. Negative
        /// ids and a null cache return an empty string without scanning, while id 0 is still
        /// searched.
        /// </summary>
        public static string GetName(int pResTypeID)
        {
            if (SdlCache.ResTypes != null && pResTypeID >= 0)
            {
                foreach (SdlReservationType rt in SdlCache.ResTypes)
                {
                    if (pResTypeID == rt.ReservationTypeID)
                    {
                        return rt.Code;
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// Reads one type from the database, bypassing the cache. When no row matches, the result
        /// is a fresh unsaved object with id -1, marked active, with blank code and description, so
        /// a miss shows as ReservationTypeID -1 rather than null.
        /// </summary>
        internal static SdlReservationType GetType(int pResTypeID)
        {
            string sql;
            SdlReservationType oRec = new SdlReservationType();
            try
            {
                sql = "SELECT ReservationTypeID,IsActive,Code,Description,IsComplimentary FROM SdlReservationTypes WHERE ReservationTypeID=" + pResTypeID.ToString();
                using (IDatabase oDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    oDB.CreateCommand(sql);
                    using (DbDataReader oReader = oDB.ExecuteReader())
                    {
                        if (oReader.Read())
                        {
                            oRec = new SdlReservationType();
                            oRec.ReservationTypeID = oDB.SQLGetId(oReader, 0);
                            oRec.IsActive = oReader.GetBoolean(1);
                            oRec.Code = oReader.GetString(2);
                            oRec.Description = oReader.IsDBNull(3) ? "" : oReader.GetString(3);
                            oRec.IsComplimentary = oReader.GetBoolean(4);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception("Could not load Reservation Type", e);
            }
            return oRec;
        }
    }
}
