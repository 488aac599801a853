using System;
using System.Windows.Forms;
using System.Data.SqlClient;

namespace LANREVO
{
    /// <summary>
    /// Tracks which user has a reservation open in SsOpenReservations so others are warned before
    /// editing.
    /// </summary>
    [Serializable]
    public class SdlOpenReservations
    {
        /// <summary>
        /// returns true if someoone is editing this reservation CRS_GroupReservationID>0 if it isn't an individual reservation
        /// if the message is not empty then this is an error message to be displayed
        /// blockingUserID the user ID that is blocking
        /// </summary>
        public static bool reservationExist(SdlReservation pRes, int pCurrentUserID, out string msg, out int blockingUserID)
        {
            msg = ""; blockingUserID = -1;
            if (pRes == null)
                return false;
            if (pRes.Row_ReservationID <= 0)
                return false;
            int resID = pRes.Row_ReservationID;
            int groupResID = pRes.CRS_GroupID;
            int userID = -1;
            string userName = "";
            // Group reservations are matched by group id, so any member of the group being open
            // counts as a hold.
            userID = getUserID(resID, groupResID, pCurrentUserID, ref userName);
            if (userID > 0)
            {
                msg = "This" + (groupResID > 0 ? " group " : " ") + "reservation is currently active and held by "
                    + userName + "\n\nDo you wish to take control of the reservation?\n\n If you do so, any changes by " +
                    "any other user may overwrite your changes. Please contact the user holding the reservation to " +
                    "first close it OR do not save the reservation to avoid loss of information.";
                blockingUserID = userID;
            }
            else
            {
                // Registering the hold only happens when nobody else holds it; false is returned
                // either way in this branch.
                if (addReservation(pRes, pCurrentUserID))
                    return false;//don't set msg it is an error
            }
            return userID > 0;
        }

        /// <summary>
        /// returns userID (>0) and the name of the user in pUserName if found otherwise returns -1
        /// pCurrentUserID the current user previows and don't search this
        /// </summary>
        private static int getUserID(int resID, int groupResID, int pCurrentUserID, ref string pUserName)
        {
            int userID = -1;
            pUserName = "";
            string SQLstr;
            SqlDataReader myReader;
            SqlConnection myConnection = SdlDB.newConnection();
            try
            {
                // The holder's name is first plus last name, NULLs treated as empty and the result
                // trimmed.
                SQLstr = "SELECT S.UserID, (SELECT ISNULL(U.Firstname, '') + ' ' + ISNULL(U.Lastname, '') FROM SdUsers AS U WHERE U.UserID = S.UserID) FROM SsOpenReservations AS S";
                if (groupResID > 0)
                    SQLstr += " WHERE UserID!=" + pCurrentUserID.ToString() + " AND CRS_GroupReservationID=" + groupResID.ToString();
                else
                    SQLstr += " WHERE UserID!=" + pCurrentUserID.ToString() + " AND Row_ReservationID=" + resID.ToString();
                myConnection.Open();
                SqlCommand aCommand = new SqlCommand(SQLstr, myConnection);
                myReader = aCommand.ExecuteReader();
                while (myReader.Read())
                {
                    userID = SdlDB.SQLGetId(myReader, 0);
                    pUserName = SdlDB.SQLGetString(myReader, 1).Trim();
                }
                myReader.Close();
                myConnection.Close();
            }
            catch (Exception ex)
            {
                myConnection.Close();
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);  // -1 allows us to read this event backfrom CRS
                throw new Exception("Could not load user details", ex);
            }
            return userID;
        }

        /// <summary>
        /// adds this reservation to the list of current reservations being edited
        /// returns true if succesful
        /// </summary>
        public static bool addReservation(SdlReservation pRes, int pCurrentUserID)
        {
            bool aOK = false;
            SqlConnection myConnection = SdlDB.newConnection();

            if (pRes == null)
                return false;
            
            try
            {
                string SQLstr = "INSERT INTO SsOpenReservations (Row_ReservationID,CRS_GroupReservationID,UserID)"
                                + " VALUES ("
                                + SdlDB.SQLSetIdStr(pRes.Row_ReservationID) + ","
                                + SdlDB.SQLSetIdStr(pRes.CRS_GroupID) + ","
                                + SdlDB.SQLSetIdStr(pCurrentUserID) + ")";
                myConnection.Open();
                SqlCommand aCommand = new SqlCommand(SQLstr, myConnection);
                aOK = aCommand.ExecuteNonQuery() == 1;
                myConnection.Close();
            }
            catch (Exception ex)
            {
                myConnection.Close();
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);  // -1 allows us to read this event backfrom CRS
                throw new Exception("Could not add user reservations", ex);
            }
            return aOK;
        }

        /// <summary>
        /// removes this reservation from the list of current reservations being edited
        /// returns true if succesful
        /// </summary>
        public static bool removeReservation(int pResID, int pCurrentUserID)
        {
            bool aOK = false;
            SqlConnection myConnection = SdlDB.newConnection();
            if (pResID > 0)
            {
                try
                {
                    myConnection.Open();
                    SqlCommand aCommand = new SqlCommand("DELETE FROM SsOpenReservations WHERE"
                        + " Row_ReservationID=" + pResID.ToString() + " AND UserID=" + pCurrentUserID.ToString(), myConnection);
                    aOK = aCommand.ExecuteNonQuery() > 0;
                    myConnection.Close();
                }
                catch (Exception ex)
                {
                    myConnection.Close();
                    SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);  // -1 allows us to read this event backfrom CRS
                    throw new Exception("Could not remove reservation", ex);
                }
            }
            return aOK;
        }

        /// <summary>
        /// removes all the reservations for a specific user
        /// </summary>
        public static bool removeUserReservations(int pCurrentUserID)
        {
            SqlConnection myConnection = SdlDB.newConnection();
            bool aOK = false;
            try
            {
                myConnection.Open();
                SqlCommand aCommand = new SqlCommand("DELETE FROM SsOpenReservations WHERE" +
                    " UserID=" + pCurrentUserID.ToString(), myConnection);
                aOK = aCommand.ExecuteNonQuery() > 0;
                myConnection.Close();
            }
            catch (Exception ex)
            {
                myConnection.Close();
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);  // -1 allows us to read this event backfrom CRS
                throw new Exception("Could not remove user reservations", ex);
            }
            return aOK;
        }

        /// <summary>
        /// removes all the reservations of all users
        /// </summary>
        public static void removeAllReservations()
        {
            SqlConnection myConnection = SdlDB.newConnection();
            try
            {
                myConnection.Open();
                SqlCommand aCommand = new SqlCommand("DELETE FROM SsOpenReservations", myConnection);
                aCommand.ExecuteNonQuery();
                myConnection.Close();
            }
            catch (Exception ex)
            {
                myConnection.Close();
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);  // -1 allows us to read this event backfrom CRS
                throw new Exception("Could not remove reservations", ex);
            }
        }
    }
}
