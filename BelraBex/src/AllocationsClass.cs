using System;
using System.Collections.Generic;
using System.Linq;

using System.Data;
using System.Data.Common;
using SBase;

using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;


namespace BelraBex
{
    public class AllocationsClass
    {
        /// <summary>
        /// Gets the time period the room is allocated to when the guest is due to arrive
        /// </summary>
        /// <param name="pProductID">The Room to be checked</param>
        /// <param name="pArrivalDate"></param>
        /// <returns></returns>
        public static Structs.AllocationAccountStruct GetAllocationAccount(int pProductID, DateTime pArrivalDate)
        {
            // Starts blank and is returned blank when no allocation row covers the arrival day;
            // callers must treat the default field values as "no allocation".
            Structs.AllocationAccountStruct allocation = new Structs.AllocationAccountStruct();

            try
            {
                // The DATEADD/DATEDIFF pair truncates each stored date to midnight, so the range
                // is compared by day: FromDate on or before arrival and ToDate strictly after it.
                // A stay arriving on the ToDate day is not covered.
                string sqlString = "SELECT AccountID,Locked FROM SdAllocations WHERE ProductID = " + pProductID.ToString() + " AND DATEADD(dd, 0, DATEDIFF(dd, 0, ToDate)) > @StartDate AND DATEADD(dd, 0, DATEDIFF(dd, 0, FromDate)) <= @StartDate";

                using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand(sqlString, null);
                    // Only the date part is sent, so the arrival time never shifts which day is
                    // matched.
                    db.AddParameter("@StartDate", DbType.DateTime, pArrivalDate.Date, ParameterDirection.Input);

                    using (DbDataReader res = db.ExecuteReader())
                    {
                        // If several allocations overlap the arrival day, each row overwrites the
                        // last and the final one read wins; the query has no ORDER BY, so which
                        // one that is depends on the database.
                        while (res.Read())
                        {
                    
                            allocation.mAccountID = db.SQLGetId(res, 0);
                            // One extra name lookup per row read.
                            allocation.mName = GarletorAccount.GetName(db.SQLGetId(res, 0));
                            allocation.mIsLocked = db.SQLGetBoolean(res, 1);
                        }//EndOf While Loop
                    }//End of Using
                }//End of Using
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }

            return allocation;
        }

        /// <summary>
        /// One room row for the allocation grid; HasReservation means the room already has an
        /// allocation or a booking in the requested range.
        /// </summary>
        public class AllocatableRoom
        {
            public int ProductID;
            public string Name;
            public string Description;
            public bool HasReservation;
        }

        /// <summary>
        /// Lists every active, visible accommodation product of the venue over the range and flags
        /// rooms already in use. Rooms are never left out, only flagged.
        /// </summary>
        public static List<AllocatableRoom> GetAllocatableRooms(DateTime pFromDate, DateTime pToDate, int pVenueID)
        {
            List<AllocatableRoom> availableRooms = new List<AllocatableRoom>();
            foreach (SdhProduct product in SdlCache.Products)
            {
                // Hidden, inactive and non-accommodation products are skipped, so they never
                // appear as allocatable.
                if (product.VenueID == pVenueID && product.IsActive == true && product.IsHidden == false && SdlCache.IsTypeAccommodation(product.ProductTypeID))
                {
                    // Two ranges overlap when one ends on or after the other starts and starts on
                    // or before it ends; both ends count, unlike the day check in
                    // GetAllocationAccount.
                    string productClause = "WHERE SdAllocations.VenueID = " + pVenueID.ToString() + " AND SdAllocations.ToDate >= @DateArrival" + " AND SdAllocations.FromDate <= @DateDepart" + " AND SdAllocations.ProductID = " + product.ProductID.ToString();
                    bool allocationIsBeingUsed = (Utils.CountRows("SdAllocations", pFromDate, pToDate, productClause, "@DateArrival", "@DateDepart") > 0);
                    // The reservation count is only run when no allocation overlaps, because ||
                    // stops at the first true value.
                    availableRooms.Add(new AllocatableRoom() { ProductID = product.ProductID, Name = product.Name, Description = product.Description,
                        HasReservation = (allocationIsBeingUsed || SdlCache.ActiveVenue.CountReservationsOnProduct(pFromDate, pToDate, SdlCache.ActiveVenue.TimeArrive, SdlCache.ActiveVenue.TimeDepart, product.ProductID) > 0) });
                }
            }
            return availableRooms;
        }

        /// <summary>Gets a list of all the active Allocations for the specified venue</summary>
        /// <param name="pVenueID">The ID of the venue</param>
        /// <returns>A list of Allocation</returns>
        public static List<Allocation> GetAllAllocations(int pVenueID)
        {
            // Passing DateTime.MinValue for both dates drops the date filter in GetAllocations, so
            // every allocation row of the venue comes back.
            return GetAllocations(DateTime.MinValue, DateTime.MinValue, pVenueID);
        }

        /// <summary>
        /// Goes through the alocations and removes the ones that are past their "AllocationDays" or updates them if need be!
        /// </summary>
        public static void RemoveOldAllocations()
        {
            try
            {
                // Read but not used; each row's own AllocationDays column drives both statements
                // below.
                int systemAllocationDays = SdlCache.ActiveVenue.AllocationDays;
                DateTime TodaysDate = DateTime.Now;
                // Deletes rows whose ToDate falls on or before now plus that row's AllocationDays.
                // Example: AllocationDays 3 and now the 10th removes rows ending on or before the
                // 13th.
                string sql = "DELETE FROM SdAllocations WHERE ToDate<= DATEADD(day, AllocationDays, @ToDate)";

                using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand(sql, null);
                    db.AddParameter("@ToDate", DbType.DateTime, TodaysDate, ParameterDirection.Input);
                    db.ExecuteNonQuery();
                }

                // Must run after the delete: the rows left start later than their cutoff or end
                // after it, and any whose FromDate is before the cutoff have it moved forward to
                // the cutoff. The range shrinks from the front, so rooms are freed progressively.
                sql = "UPDATE SdAllocations SET FromDate = DATEADD(day, AllocationDays, @FromDate1) WHERE FromDate < DATEADD(day, AllocationDays, @FromDate1)";

                using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand(sql, null);
                    // Both statements use the same instant held in TodaysDate, so the delete
                    // cutoff and the update cutoff agree.
                    db.AddParameter("@FromDate1", DbType.DateTime, TodaysDate, ParameterDirection.Input);
                    db.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error removing old allocations", ex);
            }
        }

        /// <summary>
        /// Gets all the releaves for a venue from a list of dates, can be used for logic purposes too
        /// </summary>
        /// <param name="pFromDate">The start date, you can use the min date to ignore </param>
        /// <param name="pToDate">The end date, you can use the min date to ignore </param>
        /// <param name="pVenueID">The venue ID</param>
        /// <returns></returns>
        public static List<Allocation> GetAllocations(DateTime pFromDate, DateTime pToDate, int pVenueID)
        {
            string sqlString;
            List<Allocation> allocations = new List<Allocation>();
            Allocation allocation;

            try
            {
                sqlString = "SELECT AllocationID, ProductID, FromDate, ToDate,(SELECT SdlProducts.Name FROM SdlProducts (NOLOCK) WHERE SdlProducts.ProductID = SdAllocations.ProductID),(SELECT SdlProducts.Description FROM SdlProducts (NOLOCK) WHERE SdlProducts.ProductID = SdAllocations.ProductID), AllocationDays, AccountID, Locked FROM SdAllocations (NOLOCK) WHERE VenueID=" + pVenueID.ToString();

                // The date filter applies only when both dates are set; a single MinValue returns
                // all rows, unfiltered and unordered.
                if ((pFromDate != DateTime.MinValue) && (pToDate != DateTime.MinValue))
                {
                    // Overlap test with both ends included, the same as in GetAllocatableRooms.
                    sqlString += " AND ToDate>=@FromDate AND FromDate<=@ToDate ORDER BY ProductID";
                }

                using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand(sqlString, null);

                    if ((pFromDate != DateTime.MinValue) && (pToDate != DateTime.MinValue))
                    {
                        // Time parts are dropped, so a ToDate given with a time still covers that
                        // whole day's start.
                        db.AddParameter("@FromDate", DbType.DateTime, pFromDate.Date, ParameterDirection.Input);
                        db.AddParameter("@ToDate", DbType.DateTime, pToDate.Date, ParameterDirection.Input);
                    }

                    using (DbDataReader res = db.ExecuteReader())
                    {
                        while (res.Read())
                        {
                            allocation = new Allocation();
                            allocation.AllocationID = db.SQLGetId(res, 0);
                            allocation.ProductID = db.SQLGetId(res, 1);
                            allocation.FromDate = res.GetDateTime(2);
                            allocation.ToDate = res.GetDateTime(3);
                            allocation.Name = db.SQLGetString(res, 4);
                            allocation.Description = db.SQLGetString(res, 5);
                            allocation.VenueID = pVenueID;
                            allocation.AllocationDays = db.SQLGetId(res, 6);
                            allocation.AccountID = db.SQLGetId(res, 7);
                            // One extra account-name lookup per row; large venues pay one call per
                            // allocation.
                            allocation.AccountName = GarletorAccount.GetName(db.SQLGetId(res, 7));
                            allocation.Locked = db.SQLGetBoolean(res, 8);
                            allocations.Add(allocation);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error loading allocations", ex);
            }

            return allocations;
        }

        /// <summary>
        /// Saves a list of allocations
        /// </summary>
        /// <param name="pAllocations">The List of Allocation</param>
        /// <returns>Returns True if successful, if one fails it returns false and stops processing the rest</returns>
        public static bool SaveAllocations(List<Allocation> pAllocations, int pActiveUserID)
        {
            // Not transactional: allocations saved before a failure stay saved when false is
            // returned.
            foreach (Allocation allocation in pAllocations)
            {
                // Save throws on database errors instead of returning false, so an exception also
                // stops the loop part way.
                bool outcome = allocation.Save(pActiveUserID);

                if (outcome == false)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Removes a list of allocations
        /// </summary>
        /// <param name="pAllocations">The List of Allocation</param>
        /// <returns>Returns True if successful, if one fails it returns false and stops processing the rest</returns>
        public static bool RemoveAllocations(List<Allocation> pAllocations, int pActiveUserID)
        {
            // As with saving, earlier deletions are kept when a later one fails or throws.
            foreach (Allocation allocation in pAllocations)
            {
                bool outcome = allocation.Delete(pActiveUserID);

                if (outcome == false)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
