/*
 * Reads housekeeping data from the database and changes a room's status. GetLocations and GetRooms
 * each open a database handler, run one query and map every row into a struct. On any exception
 * they log it and return the rows gathered so far, so callers get a partial or empty list rather
 * than an exception. For each row, GetRooms loads the name, description, status and colours
 * through SdhProductStatuses.LoadRoomStatus while its reader is still open. UpdateProductStatus
 * expects a HousekeepingItem like the ones GetRooms returns, because it reads the room's current
 * status from it to word the activity log entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SBase;
using DatabaseHandlers;
using System.Data.Common;
using static LANREVO.ExtensionMethods;

namespace BelraBex
{
    public class Housekeeping
    {
        public struct Location
        {
            public int LocationID;
            public string Name;
            public bool IsActive;
        }

        /// <summary>
        /// One room row for display. Status and colour fields are copied from the room status
        /// loaded per product, while location and type come from the rooms query.
        /// </summary>
        public struct HousekeepingItem
        {
            public int ProductID;
            public string Name;
            public string Description;
            public int ProductStatusID;
            /// <summary>
            /// Holds the string that ToHtmlColor produces from the status back colour; ForeColor is
            /// built the same way from the fore colour.
            /// </summary>
            public string BackgroundColor;
            public string ForeColor;
            public int LocationID;
            public string LocationName;
            public int ProductTypeID;
        }

        public static List<Location> GetLocations()
        {
            List<Location> r = new List<Location>();
            try
            {
                // Only locations flagged active are selected, using the database-specific boolean
                // literal from SQLBoolean.
                string sqlLocations = "SELECT " +
                                "HC.LocationID, HC.Name, HC.IsActive " +
                                "FROM SdlHousekeepingLocations AS HC " +
                                "WHERE HC.IsActive=" + DatabaseHandler.SQLBoolean(true);

                using (DatabaseInterface.IDatabase oDatabaseHandler = DatabaseHandler.GetDatabaseHandler())
                {
                    oDatabaseHandler.CreateCommand(sqlLocations);

                    using (DbDataReader oDataReader = oDatabaseHandler.ExecuteReader())
                    {
                        // With no rows the loop is skipped and an empty list is returned.
                        if (oDataReader.HasRows)
                        {
                            while (oDataReader.Read())
                            {
                                Location oItem = new Location();
                                oItem.LocationID = oDatabaseHandler.SQLGetId(oDataReader, 0);
                                oItem.Name = oDatabaseHandler.SQLGetString(oDataReader, 1);
                                oItem.IsActive = oDatabaseHandler.SQLGetBoolean(oDataReader, 2);
                                r.Add(oItem);
                            }
                        }
                    }
                }

            }
            catch (Exception e)
            {
                Utils.WriteLog(e);
            }

            return r;
        }

        public static List<HousekeepingItem> GetRooms()
        {
            List<HousekeepingItem> r = new List<HousekeepingItem>();

            try
            {
                // Rooms are products of the Room type kind that are active and not hidden, in
                // display-sequence order. The LEFT JOIN keeps rooms whose LocationID matches no
                // housekeeping location. The column order here fixes the reader indexes 0 to 3
                // used below.
                string sqlRooms = " SELECT P.ProductID, P.LocationID, H.Name, P.ProductTypeID " +
                                  " FROM SdlProducts AS P " +
                                  " INNER JOIN SdlProductTypes AS PT ON PT.ProductTypeID = P.ProductTypeID " +
                                  " LEFT JOIN SdlHousekeepingLocations AS H ON H.LocationID = P.LocationID " +
                                  " WHERE PT.ProductTypeType=" + ((int)Enums.ProductTypeType.Room).ToString() +
                                  " AND P.IsActive=" + DatabaseHandler.SQLBoolean(true) +
                                  " AND P.IsHidden=" + DatabaseHandler.SQLBoolean(false) +
                                  " ORDER BY P.DispSequence ASC";

                using (DatabaseInterface.IDatabase oDatabaseHandler = DatabaseHandler.GetDatabaseHandler())
                {
                    oDatabaseHandler.CreateCommand(sqlRooms);

                    using (DbDataReader oDataReader = oDatabaseHandler.ExecuteReader())
                    {
                        if (oDataReader.HasRows)
                        {
                            while (oDataReader.Read())
                            {
                                // Column 0 is the product ID. The loaded status supplies
                                // ProductID, name, description, status ID and both colours.
                                var rs = SdhProductStatuses.LoadRoomStatus(oDatabaseHandler.SQLGetId(oDataReader, 0));

                                HousekeepingItem oItem = new HousekeepingItem();
                                oItem.ProductID = rs.ProductID;
                                oItem.Name = rs.ProductName;
                                oItem.Description = rs.ProductDescription;
                                oItem.ProductStatusID = rs.ProductStatusID;
                                oItem.BackgroundColor = rs.ProductStatusBackColor.ToHtmlColor();
                                oItem.ForeColor = rs.ProductStatusForeColor.ToHtmlColor();
                                oItem.LocationID = oDatabaseHandler.SQLGetId(oDataReader, 1);
                                oItem.LocationName = oDatabaseHandler.SQLGetString(oDataReader, 2);
                                oItem.ProductTypeID = oDatabaseHandler.SQLGetId(oDataReader, 3);
                                r.Add(oItem);
                            }
                        }
                    }
                }

            }
            catch (Exception e)
            {
                Utils.WriteLog(e);
            }

            return r;
        }

        public static bool UpdateProductStatus(HousekeepingItem pRoom, int pProductStatusID, int pUserID)
        {
            // The new status is written before anything is logged; when the update fails, nothing
            // is logged and false is returned.
            bool r = SdhProduct.UpdateProductStatus(pRoom.ProductID, pProductStatusID);

            if (r)
            {
                // oNewStatus is matched on pRoom.ProductStatusID, so it holds the room's status
                // before the change; if that ID is not in the cached list, the log shows 'none'.
                SdhProductStatus oNewStatus = GarletorCache.ProductStatuses.FirstOrDefault(ps => ps.ProductStatusID == pRoom.ProductStatusID);
                SdhProductStatus oNewProductStatus = GarletorCache.ProductStatuses.FirstOrDefault(ps => ps.ProductStatusID == pProductStatusID);

                string srcStatus = oNewStatus?.Name ?? "none";
                string destStatus = oNewProductStatus.Name;
                // For example, moving room 12 from 'Dirty' to 'Clean' logs "User updated room (12)
                // status from 'Dirty' to 'Clean'" under the Housekeeping category, tied to the
                // product and the user.
                SdlActivityLog.AddActivity("User updated room (" + pRoom.Name + ") status from '" + srcStatus + "' to '" + destStatus + "'", Enums.ActivityCategory.Housekeeping, pRoom.ProductID, pUserID);

            }

            return r;
        }
    }
}
