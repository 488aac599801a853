/*
 * Keeps the ReservationText3 list of named entries that can be switched active or inactive.
 * SdlReservationTextThree inserts or updates one row by ID and then refreshes
 * SdlCache.ReservationText3s. SdlReservationTextThrees reads the table ordered by name and finds
 * an entry's name by ID in that cache.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.Common;

namespace BelraBex
{
    public class SdlReservationTextThree
    {
        private int mReservationText3ID;
        private bool mIsActive;
        private string mName;

        #region properties

        public int ReservationText3ID
        {
            get
            {
                return mReservationText3ID;
            }
            set
            {
                mReservationText3ID = value;
            }
        }
        public bool IsActive
        {
            get
            {
                return mIsActive;
            }
            set
            {
                mIsActive = value;
            }
        }
        public string Name
        {
            get
            {
                return mName;
            }
            set
            {
                // Trims assigned names; a null value passes through unchanged.
                mName = value == null ? value : value.Trim();
            }
        }
        #endregion

        /// <summary>
        /// Inserts when the ID is -1, after taking the next value from the SdlReservationText3s
        /// sequence, and always stores the new row as active. Otherwise it updates IsActive and
        /// Name for that ID. A new instance has ID 0, so callers must set -1 for a new entry. The
        /// name is read with ToString before binding, so it must not be null. Failures are rethrown
        /// wrapped; success refreshes the cache and returns true.
        /// </summary>
        public bool Save()
        {
            string SQL;

            if (mReservationText3ID == -1)
            {
                mReservationText3ID = SdlSequence.GetNextValue("SdlReservationText3s");
                SQL = "INSERT INTO SdlReservationText3s" +
                    "(ReservationText3ID,IsActive,Name) " +
                    "VALUES (" +
                    SBase.Utils.SQLSetIdStr(mReservationText3ID) + 
                    "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + 
                    ",@Name)";
            }
            else
            {
                SQL = "UPDATE SdlReservationText3s SET " +
                        "IsActive=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mIsActive) +
                        ",Name=@Name" +
                        " WHERE ReservationText3ID = " + mReservationText3ID.ToString();
            }
            try
            {
                using (DatabaseHandlers.DatabaseInterface.IDatabase DBase = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    DBase.CreateCommand(SQL,null);
                    DBase.AddParameter("@Name", System.Data.DbType.String, mName.ToString().Trim(), System.Data.ParameterDirection.Input);
                    DBase.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message,ex);
            }
            SdlCache.ReservationText3s = SdlReservationTextThrees.LoadAll();
            return true;
        }
    }
    public class SdlReservationTextThrees
    {
        /// <summary>
        /// Returns the cached name for a positive ID. It returns an empty string when the cache is
        /// null, the ID is not positive, or nothing matches.
        /// </summary>
        public static string getName(int pResText3ID)
        {
            if (SdlCache.ReservationText3s != null && pResText3ID > 0)
            {
                foreach (SdlReservationTextThree var in SdlCache.ReservationText3s)
                {
                    if (pResText3ID == var.ReservationText3ID)
                    {
                        return var.Name;
                    }
                }
            }
            return "";
        }

        public SdlReservationTextThrees()
        {
        }

        /// <summary>
        /// Loads every row ordered by Name, reading a null Name as an empty string. Errors are
        /// rethrown with a fixed message.
        /// </summary>
        public static List<SdlReservationTextThree> LoadAll()
        {
            string SQL;
            List<SdlReservationTextThree> RetList = new List<SdlReservationTextThree>();
            try
            {
                SQL = "SELECT ReservationText3ID,IsActive,Name" +
                " FROM SdlReservationText3s ORDER BY Name";
                using (DatabaseHandlers.DatabaseInterface.IDatabase DBase = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    DBase.CreateCommand(SQL,null);
                    using (DbDataReader results = DBase.ExecuteReader())
                    {
                        while (results.Read())
                        {
                            SdlReservationTextThree cat = new SdlReservationTextThree();
                            cat.ReservationText3ID = DBase.SQLGetId(results,0);
                            cat.IsActive = results.GetBoolean(1);
                            cat.Name = results.IsDBNull(2) ? "" : results.GetString(2);
                            RetList.Add(cat);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not load the ReservationText3 Information!",ex);
            }
            return RetList;
        }
        /// <summary>
        /// Swaps in a fresh list. If the load throws, the cached list stays as it was.
        /// </summary>
        public static void Reload()
        {
            SdlCache.ReservationText3s = LoadAll();
        }
    }
}
