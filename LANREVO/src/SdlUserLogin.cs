/*
 * Tracks which users are marked as logged in to a venue, using rows in SsLoggedInUsers keyed by
 * UserID and VenueID. IsLoggedOn and LogIn both add the row when it is absent, and LogOut removes
 * it; every method rejects IDs of 0 or less without running a query.
 */
using System;

using System.Data.SqlClient;

namespace LANREVO
{
    [Serializable()]
    public class SdlUserLogin
    {
        /// <summary>
        /// Returns true only if the row already existed before this call. When it is absent, the
        /// batch inserts it and selects 0, so a first call returns false and marks the user as
        /// logged in, and a second call right after returns true.
        /// </summary>
        static public bool IsLoggedOn(int pVenueID, int pCurrentUserID)
        {
            bool retVal = false;

            if (pCurrentUserID <= 0 || pVenueID <= 0)
            {
                return retVal;
            }

            SqlDataReader r;
            SqlConnection conn = SdlDB.newConnection();
            try
            {
                String qs = "IF ((SELECT COUNT (*) FROM SsLoggedInUsers WHERE UserID=" + pCurrentUserID.ToString() + " AND VenueID=" + pVenueID.ToString() + ") = 0) " +
                                    "BEGIN INSERT INTO SsLoggedInUsers (VenueID," +
                                                                      "UserID) " +
                                    "VALUES (" + SdlDB.SQLSetIdStr(pVenueID) + "," +
                                            SdlDB.SQLSetIdStr(pCurrentUserID) + ") " +
                                    "SELECT 0 END ELSE SELECT 1";


                conn.Open();
                SqlCommand cmd = new SqlCommand(qs, conn);
                r = cmd.ExecuteReader();
                if (r.Read())
                {
                    retVal = (SdlDB.SQLGetId(r, 0) > 0);
                }
                r.Close();
                conn.Close();
            }
            catch (Exception Ex)
            {
                conn.Close();
                SdlDB.WriteLog(Ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load user details", Ex);
            }

            return retVal;
        }

        /// <summary>
        /// Runs the same insert-if-absent batch as IsLoggedOn but reads no result; it returns true
        /// whether or not a row was added, and false for invalid IDs.
        /// </summary>
        static public bool LogIn(int pVenueID, int pCurrentUserID)
        {
            SqlConnection conn = SdlDB.newConnection();
            if (pCurrentUserID <= 0 || pVenueID <= 0)
            {
                return false;
            }
            try
            {
                String qs = "IF ((SELECT COUNT (*) FROM SsLoggedInUsers WHERE UserID=" + pCurrentUserID.ToString() + " AND VenueID=" + pVenueID.ToString() + ") = 0) " +
                            "INSERT INTO SsLoggedInUsers (VenueID,UserID) " +
                            "VALUES (" + SdlDB.SQLSetIdStr(pVenueID) + "," + SdlDB.SQLSetIdStr(pCurrentUserID) + ")";

                conn.Open();
                SqlCommand cmd = new SqlCommand(qs, conn);
                cmd.ExecuteNonQuery();
                conn.Close();
            }
            catch (Exception Ex)
            {
                conn.Close();
                SdlDB.WriteLog(Ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not add user reservations", Ex);
            }
            return true;
        }


        /// <summary>
        /// Returns true when at least one matching row was deleted, so logging out a user who was
        /// not marked returns false.
        /// </summary>
        static public bool LogOut(int pVenueID, int pCurrentUserID)
        {
            bool deleted = false;
            SqlConnection conn = SdlDB.newConnection();

            if (pCurrentUserID > 0 && pVenueID > 0)
            {
                try
                {
                    conn.Open();
                    String qs = "DELETE FROM SsLoggedInUsers " +
                                "WHERE UserID=" + pCurrentUserID.ToString() +
                                " AND VenueID=" + pVenueID.ToString();
                    SqlCommand cmd = new SqlCommand(qs, conn);
                    deleted = cmd.ExecuteNonQuery() > 0;
                    conn.Close();
                }
                catch (Exception Ex)
                {
                    conn.Close();
                    SdlDB.WriteLog(Ex, pVenueID, SdlDB.LogType.System);
                    throw new Exception("Could not remove reservation", Ex);
                }
            }
            return deleted;
        }
    }
}
