/*
 * Keeps the list of reservation reasons in the SdlReservationReasons table and the copy held in
 * SdlCache.ReservationReasons. A reason saves itself by insert or update and then reloads the
 * cache. SdlReservationReasons turns a description into an id, creating or reactivating the row as
 * needed, and turns an id back into a description straight from the database. It also loads either
 * all reasons or one. Each method opens its own database handler and wraps failures in a new
 * Exception with the cause inside.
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
    public class SdlReservationReason
    {
        /// <summary>
        /// -1 marks an unsaved reason; Save compares against exactly -1.
        /// </summary>
        int mResReasonID;
        bool mIsActive;
        string mDescription;

        public int ReservationReasonID { get { return mResReasonID; } set { mResReasonID = value; } }
        public bool IsActive { get { return mIsActive; } set { mIsActive = value; } }
        public string Description { get { return mDescription; } set { mDescription = value; } }

        public SdlReservationReason()
        {
            mResReasonID = -1;
            mIsActive = true;
            mDescription = "";
        }

        /// <summary>
        /// An insert always stores the reason as active and takes its id from SdlSequence; an
        /// update writes the current IsActive and Description for the stored id. The drawn id stays
        /// on the object if the insert fails. Returns true after the write and cache reload; any
        /// failure throws.
        /// </summary>
        public bool Save()
        {
            string sql;

            if (mResReasonID == -1)
            {
                mResReasonID = SdlSequence.GetNextValue("SdlReservationReasons");
                sql = "INSERT INTO SdlReservationReasons    (ReservationReasonID,IsActive,Description) VALUES (" +
                    Utils.SQLSetIdStr(mResReasonID) + "," + DatabaseHandler.SQLBoolean(true) + ",@Description)";
            }
            else
            {
                sql = "UPDATE SdlReservationReasons SET IsActive=" + DatabaseHandler.SQLBoolean(mIsActive) +
                    ",Description =@Description" +
                     " WHERE ReservationReasonID =" + mResReasonID.ToString();
            }
            try
            {
                using (IDatabase oDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    oDB.CreateCommand(sql);
                    // A null description is written as an empty string.
                    oDB.AddParameter("@Description", DbType.String, mDescription ?? "", ParameterDirection.Input);
                    oDB.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                throw new Exception("Could not save Reservation Reason " + mResReasonID.ToString(), e);
            }

            // Runs only when the write did not throw, replacing the whole cached list.
            SdlCache.ReservationReasons = SdlReservationReasons.LoadAll();
            return true;
        }
    }

    public class SdlReservationReasons
    {
        public SdlReservationReasons(){}

        /// <summary>
        /// Finds or creates a reason by exact description. If "Late" exists as id 7 but is
        /// inactive, the row is set active and 7 is returned. If it is absent, a new active row
        /// gets the next sequence value and that id is returned. If it exists and is active,
        /// nothing is written and 7 is returned. Null is treated as the empty string in every
        /// query.
        /// </summary>
        public static int GetResReasonID(string pDescription)
        {
            string sql;
            int lResReasonID = -1;
            Boolean lIsAvtive = false;
            try
            {
                sql = "SELECT ReservationReasonID,IsActive FROM SdlReservationReasons (NOLOCK) WHERE Description = @Description";

                using (IDatabase oDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    oDB.CreateCommand(sql);
                    oDB.AddParameter("@Description", DbType.String, pDescription ?? "", ParameterDirection.Input);
                    using (DbDataReader oReader = oDB.ExecuteReader())
                    {
                        if (oReader.Read())
                        {
                            lResReasonID = oDB.SQLGetId(oReader, 0);
                            lIsAvtive =oReader.GetBoolean(1);
                        }
                    }

                    // Records whether a write reported affected rows, so the cache is reloaded
                    // only after an insert or reactivation did so.
                    bool lResult = false;

                    // Zero or below means no row was read, since the id starts at -1.
                    if (lResReasonID <= 0)
                    {
                        // Not found, save it
                        lResReasonID = SdlSequence.GetNextValue("SdlReservationReasons");
                        sql = "INSERT INTO SdlReservationReasons    (ReservationReasonID,IsActive,Description) VALUES (" +
                            Utils.SQLSetIdStr(lResReasonID) + "," + DatabaseHandler.SQLBoolean(true) + ",@Description)";

                        // Reuses the same handler after the reader above has been disposed;
                        // CreateCommand sets up the insert in place of the select.
                        oDB.CreateCommand(sql);
                        oDB.AddParameter("@Description", DbType.String, pDescription ?? "", ParameterDirection.Input);
                        lResult = oDB.ExecuteNonQuery() > 0;
                    }
                    else if (!lIsAvtive)
                    {
                        
                        // Sets the row active and also rewrites Description with the value passed
                        // in.
                        sql = "UPDATE SdlReservationReasons SET IsActive=" + DatabaseHandler.SQLBoolean(true) +
                                   ",Description =@Description" +
                                    " WHERE ReservationReasonID =" + lResReasonID.ToString();

                        oDB.CreateCommand(sql);
                        oDB.AddParameter("@Description", DbType.String, pDescription ?? "", ParameterDirection.Input);
                        lResult = oDB.ExecuteNonQuery() > 0;


                    }

                    if (lResult)
                    {
                        // refresh local cache
                        SdlCache.ReservationReasons = SdlReservationReasons.LoadAll();
                    }
                }

            }
            catch (Exception e)
            {
                throw new Exception("Could not get Reservation ReasonID", e);
            }
            return lResReasonID;
        }

        /// <summary>
        /// Reads straight from the table, not the cache, and returns the description whether or not
        /// the reason is active. An unknown id gives an empty string.
        /// </summary>
        public static string GetResReasonDescription(int pReasonID)
        {
            string sql;

            string lResReasonDesc = string.Empty;
            try
            {
                sql = "SELECT Description,IsActive FROM SdlReservationReasons (NOLOCK) WHERE ReservationReasonID = " + pReasonID.ToString();
                using (IDatabase oDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    oDB.CreateCommand(sql);
                    using (DbDataReader oReader = oDB.ExecuteReader())
                    {
                        if (oReader.Read())
                        {
                            lResReasonDesc = oDB.SQLGetString(oReader, 0);
                        }
                    }
                }

            }
            catch (Exception e)
            {
                throw new Exception("Could not get Reservation Reason description", e);
            }
            return lResReasonDesc;
        }

        /// <summary>
        /// Use pReservationReasonID=-1 to load all
        /// otherwise only load the ones requested
        /// </summary>
        /// <param name="pReservationReasonID"></param>
        /// <returns></returns>
        public static List<SdlReservationReason> LoadAll(int pReservationReasonID = -1)
        {
            string sql;
            List<SdlReservationReason> lResTypes = new List<SdlReservationReason>();
            try
            {
                sql = "SELECT ReservationReasonID,IsActive,Description FROM SdlReservationReasons";
                // Zero and negative ids both load every reason, so LoadAll(0) behaves like
                // LoadAll(), while LoadAll(5) adds WHERE ReservationReasonID = 5.
                if (pReservationReasonID > 0)
                {
                    sql += " WHERE ReservationReasonID = " + pReservationReasonID.ToString();
                }
                sql += " ORDER BY Description";

                using (IDatabase oDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    oDB.CreateCommand(sql);
                    using (DbDataReader oReader = oDB.ExecuteReader())
                    {
                        while (oReader.Read())
                        {
                            SdlReservationReason oRec = new SdlReservationReason();
                            oRec.ReservationReasonID = oDB.SQLGetId(oReader, 0);
                            oRec.IsActive = oReader.GetBoolean(1);
                            oRec.Description = oReader.IsDBNull(2) ? "" : oReader.GetString(2);
                            lResTypes.Add(oRec);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // In this file only this method logs the failure before rethrowing it.
                Utils.WriteLog(e, Utils.LogType.Error);
                throw new Exception("Could not load Reservation Reasons", e);
            }
            return lResTypes;
        }
    }
}
