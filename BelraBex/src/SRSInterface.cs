/*
 * Maintains the SdAvailability table, where each row holds one reservation ID whose availability
 * is to be recalculated. ResendSRSReservations and ResendConfReservations select matching
 * reservations from SdReservations and pass their IDs to AddAvail, which inserts one row per ID
 * using keys from the SdAvailability sequence. GetSRSReservations reads those IDs back, and
 * RemoveAvail deletes one row at a time. SetSRSID writes an external ID into a reservation's
 * CRSFolio column, and the struct overload of AddAvail calls ResetCRSIDs for such IDs before
 * adding rows. Every query that filters by venue reads SdlCache.ActiveVenue, so it must be set
 * before these calls.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using DatabaseHandlers;
using SBase;

namespace BelraBex
{
    public class SRSInterface
    {
        /// <summary>
        /// Adds a row for every active, 24-hour, non-conference reservation at the active venue
        /// that departs on or after a cut-off two calendar months before today, so stays that ended
        /// within that window are included too. Query failures are wrapped in an exception.
        /// AddAvail runs outside the try block, its boolean result is ignored, and its own
        /// exceptions are not rewrapped here.
        /// </summary>
        public static void ResendSRSReservations()
        {
            string sql;
            List<int> resids = new List<int>();
            try
            {
                sql = "SELECT SdReservations.ReservationID";
                sql += " FROM SdReservations";
                sql += " WHERE SdReservations.IsActive=" + DatabaseHandler.SQLBoolean(true);
                sql += " AND SdReservations.VenueID=" + SdlCache.ActiveVenue.VenueID.ToString();
                sql += " AND SdReservations.Is24Hours=" + DatabaseHandler.SQLBoolean(true);
                sql += " AND SdReservations.IsConfRoom=" + DatabaseHandler.SQLBoolean(false);
                sql += " AND SdReservations.IsConference=" + DatabaseHandler.SQLBoolean(false);
                sql += " AND SdReservations.DateDepart>=@DateDepart";

                using (DatabaseInterface.IDatabase di = DatabaseHandler.GetDatabaseHandler(""))
                {
                    di.CreateCommand(sql, null);
                    // AddMonths(-2) keeps the day of the month, clamping it to the last day when
                    // the earlier month is shorter. .Date drops the time, so the comparison is
                    // against midnight of the cut-off day.
                    di.AddParameter("@DateDepart", System.Data.DbType.Date, DateTime.Today.AddMonths(-2).Date, System.Data.ParameterDirection.Input);
                    using (DbDataReader rdr = di.ExecuteReader())
                    {
                        while (rdr.Read())
                        {
                            resids.Add(di.SQLGetId(rdr, 0));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not get web reservations", ex);
            }
            AddAvail(resids);
        }

        /// <summary>
        /// Uses the same selection as ResendSRSReservations, but is limited to reservations whose
        /// Conf_ReservationID equals pConfResID. It has no IsActive filter, so inactive
        /// reservations linked to that ID are included as well. The integer is concatenated into
        /// the SQL text, while the departure cut-off stays a bound parameter.
        /// </summary>
        public static void ResendConfReservations(int pConfResID)
        {
            string sql;
            List<int> resids = new List<int>();
            try
            {
                sql = "SELECT SdReservations.ReservationID";
                sql += " FROM SdReservations";
                sql += " WHERE SdReservations.Conf_ReservationID=" + pConfResID.ToString();
                sql += " AND SdReservations.VenueID=" + SdlCache.ActiveVenue.VenueID.ToString();
                sql += " AND SdReservations.Is24Hours=" + DatabaseHandler.SQLBoolean(true);
                sql += " AND SdReservations.IsConfRoom=" + DatabaseHandler.SQLBoolean(false);
                sql += " AND SdReservations.IsConference=" + DatabaseHandler.SQLBoolean(false);
                sql += " AND SdReservations.DateDepart>=@DateDepart";

                using (DatabaseInterface.IDatabase di = DatabaseHandler.GetDatabaseHandler(""))
                {
                    di.CreateCommand(sql, null);
                    di.AddParameter("@DateDepart", System.Data.DbType.Date, DateTime.Today.AddMonths(-2).Date, System.Data.ParameterDirection.Input);
                    using (DbDataReader rdr = di.ExecuteReader())
                    {
                        while (rdr.Read())
                        {
                            resids.Add(di.SQLGetId(rdr, 0));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not get web reservations", ex);
            }
            AddAvail(resids);
        }

        /// <summary>
        /// Calls ResetCRSIDs for every positive CRS_ReservationID, then passes each distinct
        /// positive PMS_ReservationID to the List&lt;int&gt; overload and returns its result.
        /// Returns false for a null or empty list, and also when no item has a positive PMS ID,
        /// because the list passed on is then empty.
        /// </summary>
        public static bool AddAvail(List<Structs.AvailResetStruct> pAvailReset)
        {
            if (SdlCache.ListIsNullOrEmpty(pAvailReset))
            {
                return false;
            }

            //Reset the Reservation CRS Ids with any SRSIDs which are greater than 0, so that the availibility can be recalculated...
            if (pAvailReset.Exists(A => A.CRS_ReservationID > 0))
            {
                // Only items with a CRS ID are joined, so the list has no empty slots.
                string resIDstr = string.Join(",", pAvailReset.Where(A => A.CRS_ReservationID > 0).Select(A => A.CRS_ReservationID.ToString()).ToArray());
                // The IDs form an IN list. For example, CRS IDs 12, 0 and 40 give " WHERE CRSFolio
                // IN ( 12,40 )", matching reservations by the CRSFolio column that SetSRSID
                // writes.
                SdhReservation.ResetCRSIDs(" WHERE CRSFolio IN ( " + resIDstr + " )");
            }

            // Collects distinct IDs in first-seen order: PMS IDs 5, 0, 5, 7 give the list 5, 7, so
            // each reservation gets one row per call.
            List<int> resids = new List<int>();
            for (int i = 0; i < pAvailReset.Count; i++)
            {
                if (pAvailReset[i].PMS_ReservationID > 0)
                {
                    if (pAvailReset[i].PMS_ReservationID > 0 && !resids.Contains(pAvailReset[i].PMS_ReservationID))
                    {
                        resids.Add(pAvailReset[i].PMS_ReservationID);
                    }

                }
            }
            return AddAvail(resids);
        }

        /// <summary>
        /// Inserts one SdAvailability row per entry, duplicates included, over a single handler
        /// with the command rebuilt for each row. Returns false for a null or empty list or when
        /// any insert affects no rows. An entry whose sequence value is not positive is skipped
        /// without changing the result. Exceptions are wrapped as "Could not add availability".
        /// </summary>
        public static bool AddAvail(List<int> pResIDs)
        {
            if (SdlCache.ListIsNullOrEmpty(pResIDs))
            {
                return false;
            }
            bool success = true;
            string sql = "";

            try
            {
                sql = "INSERT INTO SdAvailability (AvailabilityID,ReservationID) VALUES (@AvailabilityID,@ReservationID)";

                using (DatabaseInterface.IDatabase di = DatabaseHandler.GetDatabaseHandler(""))
                {
                    foreach (int rid in pResIDs)
                    {
                        int availability_id = SdlSequence.GetNextValue("SdAvailability");
                        if (availability_id > 0)
                        {
                            di.CreateCommand(sql, null);
                            di.AddParameter("@AvailabilityID", System.Data.DbType.Int32, Utils.SQLSetIdParm(availability_id), System.Data.ParameterDirection.Input);
                            di.AddParameter("@ReservationID", System.Data.DbType.Int32, Utils.SQLSetIdParm(rid), System.Data.ParameterDirection.Input);
                            if (di.ExecuteNonQuery() <= 0)
                            {
                                success = false;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not add availability", ex);
            }
            return success;
        }

        /// <summary>
        /// Adds a row for a single reservation; non-positive IDs are ignored and nothing is
        /// reported back. A negative sequence value raises an exception inside the try, so the
        /// caller sees it as the inner exception of "Could not add availability".
        /// </summary>
        public static void AddAvail(int pResID)
        {
            if (pResID <= 0)
            {
                return;
            }

            string sql = "";

            try
            {
                sql = "INSERT INTO SdAvailability (AvailabilityID,ReservationID) VALUES (@AvailabilityID,@ReservationID)";

                using (DatabaseInterface.IDatabase di = DatabaseHandler.GetDatabaseHandler(""))
                {
                    int availability_id = SdlSequence.GetNextValue("SdAvailability");
                    if (availability_id < 0)
                    {
                        throw new Exception("SdAvailability Error: Availability Sequence returned -1");
                    }
                    di.CreateCommand(sql, null);
                    di.AddParameter("@AvailabilityID", System.Data.DbType.Int32, Utils.SQLSetIdParm(availability_id), System.Data.ParameterDirection.Input);
                    di.AddParameter("@ReservationID", System.Data.DbType.Int32, Utils.SQLSetIdParm(pResID), System.Data.ParameterDirection.Input);
                    di.ExecuteNonQuery();
                }

            }
            catch (Exception ex)
            {
                throw new Exception("Could not add availability", ex);
            }
        }

        /// <summary>
        /// Deletes at most one SdAvailability row for the reservation (TOP(1) is SQL Server
        /// syntax). If AddAvail added two rows for it, one row remains. IDs of zero or less are
        /// ignored.
        /// </summary>
        public static void RemoveAvail(int pResID)
        {
            if (pResID <= 0)
            {
                return;
            }
            try
            {
                string sql;
                using (var di = DatabaseHandler.GetDatabaseHandler(""))
                {
                    sql = "DELETE TOP(1) FROM SdAvailability WHERE ReservationID=" + pResID.ToString();
                    di.CreateCommand(sql, null);
                    di.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not remove availability", ex);
            }
        }

        /// <summary>
        /// Stores pSRSResID in the reservation's CRSFolio column, which the struct overload of
        /// AddAvail later matches against CRS_ReservationID values. Does nothing unless both IDs
        /// are positive.
        /// </summary>
        public static void SetSRSID(int pResID, int pSRSResID)
        {
            if (pResID <= 0 || pSRSResID <= 0)
            {
                return;
            }
            string sql = "";

            try
            {
                sql = "UPDATE SdReservations SET CRSFolio=@CRSFolio WHERE ReservationID=@ReservationID";

                using (DatabaseInterface.IDatabase di = DatabaseHandler.GetDatabaseHandler(""))
                {
                    di.CreateCommand(sql, null);
                    di.AddParameter("@ReservationID", System.Data.DbType.Int32, Utils.SQLSetIdParm(pResID), System.Data.ParameterDirection.Input);
                    di.AddParameter("@CRSFolio", System.Data.DbType.Int32, Utils.SQLSetIdStr(pSRSResID), System.Data.ParameterDirection.Input);
                    di.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not update reservation SRS ID", ex);
            }
        }

        /// <summary>
        /// Returns the ReservationID of every SdAvailability row whose reservation is a 24-hour,
        /// non-conference booking at the active venue departing on or after the two-month cut-off.
        /// Unlike ResendSRSReservations, it has no IsActive filter. Each row gives one entry, so a
        /// reservation with two rows appears twice. Rows outside these filters are left out of the
        /// result but are not deleted.
        /// </summary>
        public static List<int> GetSRSReservations()
        {
            string sql;
            List<int> resids = new List<int>();
            try
            {
                sql = "SELECT SdAvailability.ReservationID";
                // The NOLOCK table hints read without waiting on locks held by concurrent writers
                // such as AddAvail.
                sql += " FROM SdAvailability (NOLOCK)";
                sql += " WHERE SdAvailability.ReservationID IN (";
                sql += "SELECT SdReservations.ReservationID";
                sql += " FROM SdReservations (NOLOCK)";
                sql += " WHERE SdReservations.VenueID=" + SdlCache.ActiveVenue.VenueID.ToString();
                sql += " AND SdReservations.Is24Hours=" + DatabaseHandler.SQLBoolean(true);
                sql += " AND SdReservations.IsConfRoom=" + DatabaseHandler.SQLBoolean(false);
                sql += " AND SdReservations.IsConference=" + DatabaseHandler.SQLBoolean(false);
                sql += " AND SdReservations.DateDepart>=@DateDepart)";
                using (DatabaseInterface.IDatabase di = DatabaseHandler.GetDatabaseHandler(""))
                {
                    di.CreateCommand(sql, null);
                    di.AddParameter("@DateDepart", System.Data.DbType.Date, DateTime.Today.AddMonths(-2).Date, System.Data.ParameterDirection.Input);
                    using (DbDataReader rdr = di.ExecuteReader())
                    {
                        while (rdr.Read())
                        {
                            resids.Add(di.SQLGetId(rdr, 0));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not get web reservations", ex);
            }
            return resids;
        }


    }
}
