/*
 * Manages out-of-service blocks on rooms, which are stored as reservations with the Block status
 * and attached to one placeholder contact. GetBlockableRooms picks candidate products from the
 * product cache according to the application type and flags the ones already booked in a date
 * range. GetBlockedRooms and LoadBlockedRoomReservations read the active Block rows that overlap a
 * range from SdReservations. BlockRooms, ChangeDates and RemoveBlockedRooms write through
 * SdhReservation, and the first two test each block with checkAvail before saving. All of them
 * rely on SdlCache.ActiveVenue for default arrival and departure times and for availability
 * counts.
 */
using LanteLio;
using System;
using System.Web;
using System.Collections.Generic;
using BelraBex;
using System.Linq;
using System.Runtime;
using System.Text;
using DatabaseHandlers.DatabaseInterface;
using DatabaseHandlers;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;


namespace BelraBex
{
    public class BlockedRoomsClass
    {

        /// <summary>
        /// One candidate row for the blocking screen, copied from a cached product by
        /// GetBlockableRooms.
        /// </summary>
        public class BlockableRoom
        {
            public string Name;
            public string Description;
            public int ProductID;
            public bool HasReservation;
        }

        /// <summary>
        /// Builds the candidate list in two passes: it filters the cached products by application
        /// type, then asks the active venue whether each product already has reservations between
        /// the two dates. pVenueID is applied only in the CMS branch.
        /// </summary>
        public static List<BlockableRoom> GetBlockableRooms(DateTime pStartDate, DateTime pEndDate, Enums.ShAppTypes pCurrentApp, int pVenueID)
        {
            List<SdhProduct> rooms;
            if (pCurrentApp == Enums.ShAppTypes.CMS)
            {
                rooms = SdlCache.Products.Where(P => SdhProducts.IsTypeConference(P.ProductTypeID) && P.VenueID == pVenueID && P.IsActive &&
                                                                 !P.IsHidden).ToList();
            }
            else if (pCurrentApp == Enums.ShAppTypes.RES)
            {
                // The RES branch has no venue filter and keeps only accommodation products that
                // Is24Hours accepts.
                rooms = SdlCache.Products.Where(P => SdhProducts.IsTypeAccommodation(P.ProductTypeID) && SdhProducts.Is24Hours(P.ProductID)
                                                && P.IsActive && !P.IsHidden).ToList();
            }
            else
            {
                // For any other application type, every cached product is returned, including
                // inactive and hidden ones.
                rooms = SdlCache.Products.ToList();
            }

            List<BlockableRoom> blockablerooms = new List<BlockableRoom>();
            foreach (SdhProduct r in rooms)
            {
                // HasReservation makes one CountReservationsOnProduct call per product and uses
                // the active venue's arrival and departure times, not times tied to pVenueID.
                blockablerooms.Add(new BlockableRoom()
                {
                    ProductID = r.ProductID,
                    Name = r.Name,
                    Description = r.Description,
                    HasReservation = (SdlCache.ActiveVenue.CountReservationsOnProduct(pStartDate, pEndDate, SdlCache.ActiveVenue.TimeArrive, SdlCache.ActiveVenue.TimeDepart, r.ProductID) > 0)
                });
            }

            return blockablerooms;
        }

        /// <summary>
        /// Wraps LoadBlockedRoomReservations so callers always get a list: a null result and an
        /// empty result both become a fresh empty list. The application type and venue arguments do
        /// not change which rows are returned.
        /// </summary>
        public static List<Structs.BlockedReservation> GetBlockedRooms(DateTime pStartDate, DateTime pEndDate, Enums.ShAppTypes pCurrentApp, int pVenueID)
        {
            List<Structs.BlockedReservation> blockedrooms = LoadBlockedRoomReservations(pStartDate, pEndDate);
            if ((blockedrooms == null) || blockedrooms.Count <= 0)
            {
                blockedrooms = new List<Structs.BlockedReservation>();
            }

            return blockedrooms;
        }

        /// <summary>
        /// Returns active Block reservations that overlap the given days, with product name and
        /// description filled in from SdhProducts. It returns null, not an empty list, when no row
        /// matches.
        /// </summary>
        public static List<Structs.BlockedReservation> LoadBlockedRoomReservations(DateTime pFromDate, DateTime pToDate)
        {
            try
            {
                string sql;
                // One instance is reused for every row, and every field is assigned again from the
                // current row before it is appended, so no value carries over from the previous
                // row.
                Structs.BlockedReservation strBlockedReservation = new Structs.BlockedReservation();
                List<Structs.BlockedReservation> BlockedRooms = null;

                // Overlap test: a row is dropped only if it arrives on or after midnight following
                // the end date, or departs strictly before midnight of the start date. For
                // example, a block whose departure falls exactly at midnight of the start date is
                // kept, while one arriving on the day after the end date is dropped.
                sql = "SELECT ProductID,ReservationID,DateArrival,DateDepart,StartTime,EndTime,Remarks FROM SdReservations" +
                       " WHERE NOT (DateArrival >= @DateArrivalTo OR DateDepart < @DateArrivalFrom) AND IsActive=" + DatabaseHandler.SQLBoolean(true) + " AND ReservationStatusID=" + ((int)Enums.ReservationStatus.Block).ToString();
                using (var db = DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand(sql);
                    // Both bounds are reduced to midnight, the upper one to midnight after the end
                    // date, so any times passed in are ignored when filtering.
                    db.AddParameter("@DateArrivalFrom", DbType.DateTime, pFromDate.Date,System.Data.ParameterDirection.Input);
                    db.AddParameter("@DateArrivalTo", DbType.DateTime, pToDate.Date.AddDays(1), System.Data.ParameterDirection.Input);

                    using (var reader = db.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            strBlockedReservation.ProductID = db.SQLGetId(reader, 0);
                            strBlockedReservation.ReservationID = db.SQLGetId(reader, 1);
                            strBlockedReservation.Name = SdhProducts.GetProductName(strBlockedReservation.ProductID);
                            strBlockedReservation.Description = SdhProducts.GetProductDescription(strBlockedReservation.ProductID);
                            strBlockedReservation.DateArrival = reader.GetDateTime(2);
                            strBlockedReservation.DateDeparture = reader.GetDateTime(3);

                            // StartTime and EndTime are text columns. When present, their parsed
                            // hour, minute and second replace the time part of the stored date.
                            // For example, an arrival at midnight with StartTime "09:30" becomes
                            // 09:30 on the same day; a null column leaves the date as read.
                            if (!reader.IsDBNull(4))
                            {
                                strBlockedReservation.DateArrival = new DateTime(strBlockedReservation.DateArrival.Year, strBlockedReservation.DateArrival.Month,
                                    strBlockedReservation.DateArrival.Day, Convert.ToDateTime(reader.GetString(4)).Hour,
                                    Convert.ToDateTime(reader.GetString(4)).Minute, Convert.ToDateTime(reader.GetString(4)).Second);
                            }
                            if (!reader.IsDBNull(5))
                            {
                                strBlockedReservation.DateDeparture = new DateTime(strBlockedReservation.DateDeparture.Year, strBlockedReservation.DateDeparture.Month,
                                    strBlockedReservation.DateDeparture.Day, Convert.ToDateTime(reader.GetString(5)).Hour,
                                    Convert.ToDateTime(reader.GetString(5)).Minute, Convert.ToDateTime(reader.GetString(5)).Second);
                            }                            
                            strBlockedReservation.Remarks = db.SQLGetString(reader, 6);
                            // The helper may swap BlockedRooms for a new list, which is why it is
                            // passed by ref.
                            addBlockedReservationToArray(strBlockedReservation,ref BlockedRooms);
                        }
                    }
                }

                return BlockedRooms;
            }
            catch (Exception e)
            {                
                // Any failure, including a time string that Convert.ToDateTime cannot parse, is
                // rethrown under one message with the original exception kept as the inner
                // exception.
                throw new Exception("Error checking blocked room", e);
            }
        }

        /// <summary>
        /// Creates one Block reservation per requested room against the placeholder contact. If the
        /// contact ID is not positive, nothing is created and the result is still true. Returns
        /// false at the first room that fails checkAvail, leaving rooms saved earlier in the list
        /// in place.
        /// </summary>
        public static bool BlockRooms(List<Structs.BlockedReservation> pBlockedRooms, Enums.ShAppTypes pCurrentApp, int pActiveUserID)
        {
            int BlockedRoomContactID = GetBlockedRoomContactID(pActiveUserID);
            if (BlockedRoomContactID > 0)
            {
                SdhReservation newreservation;

                foreach (Structs.BlockedReservation r in pBlockedRooms)
                {
                    newreservation = new SdhReservation();
                    newreservation.AddContact(BlockedRoomContactID);
                    newreservation.ProductID = r.ProductID;
                    newreservation.ReservationStatusID = (int)Enums.ReservationStatus.Block;
                    newreservation.ResTypeID = 1;
                    newreservation.DateArrival = r.DateArrival;
                    newreservation.DateDeparture = r.DateDeparture;
                    newreservation.Remarks = r.Remarks;
                    if (pCurrentApp == Enums.ShAppTypes.CMS)
                    {
                        newreservation.IsConfRoom = true;
                    }
                    // Rooms that Is24Hours accepts get no start or end time. For other rooms, CMS
                    // takes the clock times of the requested dates (a departure at 17:45 gives
                    // EndTime "17:45"), and other apps take the venue's default times.
                    if (!SdhProducts.Is24Hours(newreservation.ProductID))
                    {
                        if (pCurrentApp == Enums.ShAppTypes.CMS)
                        {
                            newreservation.StartTime = r.DateArrival.ToString("HH:mm");
                            newreservation.EndTime = r.DateDeparture.ToString("HH:mm");
                        }
                        else
                        {
                            newreservation.StartTime = SdlCache.ActiveVenue.TimeArrive;
                            newreservation.EndTime = SdlCache.ActiveVenue.TimeDepart;
                        }                       
                    }

                    if (checkAvail(newreservation))
                    {
                        // A failed save is skipped without a log entry, and the loop moves on to
                        // the next room.
                        if (newreservation.Save(pActiveUserID))
                        {
                            if (pCurrentApp == Enums.ShAppTypes.CMS)
                            {
                                // ConfResID is copied from ReservationID once the first save is
                                // done, then written by a second save; only when that second save
                                // succeeds is the activity logged.
                                newreservation.ConfResID = newreservation.ReservationID;
                                if (newreservation.Save(pActiveUserID))
                                {
                                    SdlActivityLog.AddActivity("User made room " + SdhProducts.GetProductName(newreservation.ProductID) + " Out of Service for " +
                                                       " Start Date:" + newreservation.DateArrival.ToShortDateString() + " to End Date:" + newreservation.DateDeparture.ToShortDateString(),
                                                      Enums.ActivityCategory.System, -1, pActiveUserID);
                                }
                            }
                            else
                            {
                                SdlActivityLog.AddActivity("User made room " + SdhProducts.GetProductName(newreservation.ProductID) + " Out of Service for " +
                                                       " Start Date:" + newreservation.DateArrival.ToShortDateString() + " to End Date:" + newreservation.DateDeparture.ToShortDateString(),
                                                      Enums.ActivityCategory.System, -1, pActiveUserID);
                            }                            
                        }
                    }
                    else {                        
                        return false;
                    }
                }
            }

            return true;
        }


        /// <summary>
        /// Moves every listed block to the same new range. Each reservation is reloaded by ID, and
        /// blocks that already match are left untouched. Returns false at the first block that
        /// fails checkAvail, after earlier blocks in the list have already been saved.
        /// </summary>
        public static bool ChangeDates(List<Structs.BlockedReservation> pBlockedRooms, DateTime pFromDate, DateTime pToDate, int pActiveUserID)
        {
            SdhReservation resRoom;
            
            foreach (Structs.BlockedReservation r in pBlockedRooms)
            {
                resRoom = new SdhReservation(r.ReservationID);
                // Example: a block starting at 10:00 and moved to a start of 14:00 on the same day
                // is re-saved for a room that keeps times, but skipped for a 24-hour room.
                if (resRoom != null)
                {
                    // Blocks are re-saved only when a calendar date differs, or, on a room that
                    // is not a 24-hour product (one that keeps start and end times), the start or
                    // end time differs.
                    if((resRoom.DateArrival.Date != pFromDate.Date) || (resRoom.DateDeparture.Date != pToDate.Date) ||
                       (!SdhProducts.Is24Hours(resRoom.ProductID) && ((resRoom.StartTime != pFromDate.ToString("HH:mm")) || (resRoom.EndTime != pToDate.ToString("HH:mm")))))
                    {
                        resRoom.DateArrival = pFromDate;
                        resRoom.DateDeparture = pToDate;
                        // Times are written even for 24-hour rooms, although the comparison above
                        // ignores times for those rooms.
                        resRoom.StartTime = pFromDate.ToString("HH:mm");
                        resRoom.EndTime = pToDate.ToString("HH:mm");
                        // checkAvail passes the block's own ReservationID, so the block does not
                        // count as a clash with itself.
                        if (checkAvail(resRoom))
                        {
                            if (resRoom.Save(pActiveUserID))
                            {                                
                                SdlActivityLog.AddActivity("User changed Out of Service dates for room " + SdhProducts.GetProductName(resRoom.ProductID) + " for " +
                                                       "Start Date: " + resRoom.DateArrival.ToShortDateString() + " to End Date: " + resRoom.DateDeparture.ToShortDateString(),
                                                      Enums.ActivityCategory.System, -1, pActiveUserID);
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                }                            
            }
           
            return true;
        }

        /// <summary>
        /// Deactivates each listed reservation rather than deleting it, so
        /// LoadBlockedRoomReservations, which reads only active rows, stops returning it. An empty
        /// list does nothing, and the result is always true.
        /// </summary>
        public static Boolean RemoveBlockedRooms(List<Structs.BlockedReservation> pBlockedRooms, int pActiveUserID)
        {
            if (pBlockedRooms.Count > 0)
            {
                SdhReservation resRoom;
                foreach (Structs.BlockedReservation r in pBlockedRooms)
                {
                    resRoom = new SdhReservation(r.ReservationID);
                    resRoom.IsActive = false;
                    resRoom.Save(pActiveUserID);
                    // The entry is logged whatever Save returned.
                    SdlActivityLog.AddActivity("User removed an Out of Service room " + SdhProducts.GetProductName(resRoom.ProductID) + " for " +
                                                  "Start Date: " + resRoom.DateArrival.ToShortDateString() + " to End Date: " + resRoom.DateDeparture.ToShortDateString(),
                                                 Enums.ActivityCategory.System, -1, pActiveUserID);
                }
            }

            return true;
        }

        /// <summary>
        /// Counts Block rows with this ID. Inactive rows are not excluded, so a block deactivated
        /// by RemoveBlockedRooms still reports true. An ID of zero or below returns false without a
        /// query.
        /// </summary>
        public static Boolean IsReservationBlockedRoom(int pResID)
        {
            if (pResID > 0)
            {
                return (SBase.Utils.CountRows("SdReservations", "WHERE ReservationID=" + pResID.ToString() +
                                                          " AND ReservationStatusID=" + ((int)Enums.ReservationStatus.Block).ToString()) > 0);
            }

            return false;
        }

        /// <summary>
        /// Appends one entry through the ref parameter. On the first call it creates a list with
        /// that entry. On later calls it copies the existing entries into a new list, adds the
        /// entry, and points the caller's variable at that new list, so the earlier list object is
        /// not modified.
        /// </summary>
        private static void addBlockedReservationToArray(Structs.BlockedReservation pBlockRoom, ref List<Structs.BlockedReservation> pBlockArray)
        {            
            List<Structs.BlockedReservation> tmpBlockArray = null;
            if (pBlockArray == null)
            {
                pBlockArray = new List<Structs.BlockedReservation>();
                pBlockArray.Add(pBlockRoom);
            }
            else
            {
                tmpBlockArray = new List<Structs.BlockedReservation>();
                for (int i = 0; i < pBlockArray.Count; i++)
                {
                    tmpBlockArray.Add(pBlockArray[i]);
                }

                tmpBlockArray.Add(pBlockRoom);
            }

            if(tmpBlockArray != null)
            {
                pBlockArray = tmpBlockArray;
            }            
        }

        /// <summary>
        /// Finds the single placeholder contact used as the guest on every block, matched by its
        /// fixed first and last names, active flag and Guest type in the shared contacts table. If
        /// none is found, it creates one and returns the ContactID the new contact holds after
        /// saving.
        /// </summary>
        public static int GetBlockedRoomContactID(int pActiveUserID)
        {            
            int theid = -1;
            object result;
            using (var db = DatabaseHandler.GetDatabaseHandler())
            {
                String sql = "SELECT ContactID FROM " + SdlCache.GetSharedTableName("SdContacts") + " WHERE Firstname='Blocked' AND Lastname='Out of Service'" +
                             " AND IsActive=" + DatabaseHandler.SQLBoolean(true) + " AND ContactTypeID=" + ((int)Enums.ContactType.Guest).ToString();
                db.CreateCommand(sql);
                result = db.ExecuteScalar();
                // A missing row or a null value leaves theid at -1, which leads to a new contact
                // being created.
                if ((result != null) && (result != DBNull.Value))
                {
                    // The scalar is unboxed straight to int, so the ContactID column must come
                    // back as an Int32.
                    theid = (int)result;
                }
            }

            if (theid <= 0)
            {
                // Only the title and the two names are set here, using the venue's default title.
                SdlContact newcontact = new SdlContact(-1)
                {
                    TitleID = SdlCache.ActiveVenue.DefaultTitleID,
                    Firstname = "Blocked",
                    Lastname = "Out of Service"
                };

                newcontact.Save(pActiveUserID);
                
                return newcontact.ContactID;
            }

            return theid;
        }

        /// <summary>
        /// True when the active venue counts no other reservation on the product between the two
        /// dates. The venue's default arrival and departure times are used, not the reservation's
        /// own StartTime and EndTime, and the reservation's own ID is excluded from the count.
        /// </summary>
        private static Boolean checkAvail(SdhReservation pRes)
        {
            return (SdlCache.ActiveVenue.CountReservationsOnProduct(pRes.DateArrival, pRes.DateDeparture, SdlCache.ActiveVenue.TimeArrive, SdlCache.ActiveVenue.TimeDepart, pRes.ProductID, pRes.ReservationID) <= 0);
        }
    }
}
