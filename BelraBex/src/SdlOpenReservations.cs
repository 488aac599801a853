/*
 * Tracks which user holds each reservation or group reservation open, using rows in the
 * SsOpenReservations table that link a reservation ID, a group ID and a user ID. ReservationExist
 * is the main entry point: it checks for or takes over an open reservation through addReservation
 * and RemoveReservation. addReservation first calls resAlreadyExist so the same user does not get
 * a duplicate row. The other methods look up or delete rows, and each opens its own database
 * handler per call. Every database failure is rethrown as a new Exception with the original kept
 * as the inner exception.
 */
using System;
using System.Data.Common;

using DatabaseHandlers.DatabaseInterface;

using SBase;

using BelraBex;

namespace BelraBex
{
    public class SdlOpenReservations
    {
        /// <summary>
        /// Returns true when the reservation is held by pUserID and is not taken over. Example:
        /// with pUserID 7 and pResetToActive false, nothing is written and the result is true. With
        /// pUserID 0, a row is added for pActiveUserID and the result is always false, whether or
        /// not the insert succeeds.
        /// </summary>
        public static bool ReservationExist(SdhReservation pRes, int pUserID, Boolean pResetToActive, int pActiveUserID)
        {
            if (pRes == null) return false;
            if (pRes.ReservationID <= 0) return false;

            int lReservationID = pRes.ReservationID;
            if (pUserID > 0)
            {
                if (pResetToActive)
                {
                    // Deletes pUserID's row before the active user's row is inserted, so the hold
                    // moves from pUserID to pActiveUserID.
                    SdlOpenReservations.RemoveReservation(lReservationID, pUserID);
                    if (SdlOpenReservations.addReservation(pRes, pActiveUserID)) return false;
                }
            }
            else
            {
                if (SdlOpenReservations.addReservation(pRes, pActiveUserID)) return false;
            }

            // Reached when pUserID is positive and either no reset was asked for or the insert
            // added no row.
            return pUserID > 0;
        }

        /// <summary>
        /// Returns a user other than pActiveUserID who holds the reservation open, or -1 if no such
        /// row exists.
        /// </summary>
        public static int GetUserID(int pResID, int pGroupResID, int pActiveUserID)
        {
            int r = -1;
            try
            {
                using (IDatabase lData = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    String lSQLCmd = "SELECT UserID FROM SsOpenReservations";
                    // A positive group ID takes precedence, so pResID is ignored for reservations
                    // that belong to a group.
                    if (pGroupResID > 0) lSQLCmd = lSQLCmd + " WHERE UserID!=" + pActiveUserID.ToString() + " AND Group_ReservationID=" + pGroupResID.ToString();
                    else lSQLCmd = lSQLCmd + " WHERE UserID!=" + pActiveUserID.ToString() + " AND ReservationID=" + pResID.ToString();

                    lData.CreateCommand(lSQLCmd, null);
                    using (DbDataReader lReader = lData.ExecuteReader())
                    {
                        // When several rows match, r keeps the value from the last row read.
                        while (lReader.Read())
                        {
                            r = lData.SQLGetId(lReader, 0);
                        }
                    }
                }
            }
            catch (Exception E)
            {
                throw new Exception("Could not load user details", E);
            }

            return r;
        }

        /// <summary>
        /// Returns true when no user at all, including the caller, has the reservation or its group
        /// open, because r then stays -1.
        /// </summary>
        public static bool MayRightClickOnOpenRes(int pResID, int pGroupResID)
        {
            int r = -1;
            try
            {
                using (IDatabase lData = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    String lSQLCmd = "SELECT UserID FROM SsOpenReservations";
                    if (pGroupResID > 0) lSQLCmd = lSQLCmd + " WHERE Group_ReservationID=" + pGroupResID.ToString();
                    else lSQLCmd = lSQLCmd + " WHERE ReservationID=" + pResID.ToString();

                    lData.CreateCommand(lSQLCmd, null);
                    using (DbDataReader lReader = lData.ExecuteReader())
                    {
                        while (lReader.Read())
                        {
                            r = lData.SQLGetId(lReader, 0);
                        }
                    }
                }
            }
            catch (Exception E)
            {
                throw new Exception("Could not load user details", E);
            }

            return r < 0;
        }


        /// <summary>
        /// Returns true only when a new row was written. It returns false if this user already has
        /// the reservation or group open.
        /// </summary>
        private static bool addReservation(SdhReservation pRes, int pActiveUserID)
        {
            if (resAlreadyExist(pRes, pActiveUserID)) return false;


            bool r = false;
            if (pRes == null) return false;

            try
            {           
                // The key comes from the sequence named after the table. GroupReservationFolio is
                // stored in the Group_ReservationID column that the lookups filter on.
                string lSQLCmd = "INSERT INTO SsOpenReservations (OpenReservationID,ReservationID,Group_ReservationID,UserID) VALUES ("
                               + BelraBex.SdlSequence.GetNextValue("SsOpenReservations").ToString() + ","
                               + SBase.Utils.SQLSetIdStr(pRes.ReservationID) + ","
                               + SBase.Utils.SQLSetIdStr(pRes.GroupReservationFolio) + ","
                               + SBase.Utils.SQLSetIdStr(pActiveUserID)
                               + ")";

                using (IDatabase lData = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    lData.CreateCommand(lSQLCmd, null);
                    // A count other than exactly one affected row is treated as failure.
                    r = (lData.ExecuteNonQuery() == 1);
                }
            }
            catch (Exception E)
            {
                throw new Exception("Could not add user reservations", E);
            }

            return r;
        }
        

        public static void RemoveReservation(Int32 pResID, Int32 pUserID)
        {
            // Non-positive reservation IDs are ignored silently.
            if (pResID > 0)
            {
                try
                {
                    // TOP(1) limits the delete to one row, even if duplicates exist for this
                    // reservation and user.
                    string lSQLCmd = "DELETE TOP(1) FROM SsOpenReservations WHERE ReservationID=" + SBase.Utils.SQLSetIdParm(pResID) + " AND UserID=" + SBase.Utils.SQLSetIdParm(pUserID);
                    using (IDatabase lData = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                    {

                        lData.CreateCommand(lSQLCmd, null);
                        lData.ExecuteNonQuery();
                    }
                }
                catch (Exception E)
                {
                    throw new Exception("Could not remove reservation", E);
                }
            }
        }


        /// <summary>
        /// For a reservation that is part of a group, any row for this user with the same
        /// reservation ID or the same group ID counts as existing. So opening another member of an
        /// already opened group adds no row.
        /// </summary>
        public static Boolean resAlreadyExist(SdhReservation pRes, int pActiveUserID)
        {
            Boolean r = (false);
            
            if (pRes.GroupReservationFolio > 0)
            {
                r = (SBase.Utils.CountRows("SsOpenReservations", "WHERE (ReservationID=" + pRes.ReservationID.ToString() + " OR Group_ReservationID=" + pRes.GroupReservationFolio.ToString() + " )  AND UserID = " + pActiveUserID.ToString())) > 0;
            }
            else
            {
                r = (SBase.Utils.CountRows("SsOpenReservations", "WHERE ReservationID=" + pRes.ReservationID.ToString() + " AND UserID = " + pActiveUserID.ToString())) > 0;
            }

            return r;
        }

        /// <summary>
        /// Deletes every open reservation held by the given user.
        /// </summary>
        public static void RemoveUserReservations(int pActiveUserID)
        {
            try
            {
                string lSQLCmd = "DELETE FROM SsOpenReservations WHERE UserID=" + SBase.Utils.SQLSetIdParm(pActiveUserID);
                using (IDatabase lData = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {

                    lData.CreateCommand(lSQLCmd, null);
                    lData.ExecuteNonQuery();
                }
            }
            catch (Exception E)
            {
                throw new Exception("Could not remove user reservations", E);
            }
        }

        /// <summary>
        /// Empties the table, which releases the open reservations of all users.
        /// </summary>
        public static void RemoveAllReservations()
        {
            try
            {
                string lSQLCmd = "DELETE FROM SsOpenReservations";
                using (IDatabase lData = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {

                    lData.CreateCommand(lSQLCmd, null);
                    lData.ExecuteNonQuery();
                }
            }
            catch (Exception E)
            {
                throw new Exception("Could not remove reservations", E);
            }
        }



    
    }
}
