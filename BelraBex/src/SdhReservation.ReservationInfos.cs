/*
 * Turns loaded reservations into lightweight info, bill and model objects, and flags reservations
 * as updated for a channel. GetChangedRoomsInfos loads reservations through an extra SQL clause
 * and passes them to GetReservationInfos. That method takes room names from the cached product
 * list and guest names from each reservation's contacts and the cached title lookup.
 * GetReservationBill totals one reservation contact's open transactions, and SetResersUpdated
 * writes a flag column chosen by channel and status. Each of these methods catches and logs its
 * errors and returns a default or partial result instead of throwing.
 */
using DatabaseHandlers;
using System;
using System.Collections.Generic;
using static SBase.Utils;
using static BelraBex.Structs;

namespace BelraBex
{
    public partial class SdhReservation
    {
        #region Reservation

        public struct Availability
        {
            public DateTime Date;
            public int Available;
        }
        public struct ReserTagInfo
        {
            public int ResID;
            public int ContactID;
            public int AccountID;
            public string Name;
            public string Room;
            public bool IsConference;
            public DateTime Arrival;
            public DateTime Departure;
            public int ProductCount;
        }
        public delegate void delBlockRoomTell(int pProdID, bool pBlock);
        #endregion

        #region Changed Rooms

        /// <summary>
        /// Returns one ReservationInfo per loaded row for active, non-no-show reservations whose
        /// room change was recorded on or after pFromDate. If anything fails, the error is logged
        /// and an empty list is returned.
        /// </summary>
        public static List<ReservationInfo> GetChangedRoomsInfos(DateTime pFromDate)
        {
            var infos = new List<ReservationInfo>();

            try
            {
                var mSqlParams = new List<DBParam>()
                {
                    new DBParam(){DBType=System.Data.DbType.String,Name="@IsActive",Value= DatabaseHandler.SQLBoolean(true)},
                    new DBParam(){DBType=System.Data.DbType.String,Name="@NoShow",Value=DatabaseHandler.SQLBoolean(false)},
                    new DBParam(){DBType=System.Data.DbType.DateTime,Name="@FromDate",Value=SQLSetDateTimeParm(pFromDate)},
                };

                // This instance exists only because LoadReservations is an instance method; the
                // clause below is appended to the query that method runs.
                var res = new SdhReservation();

                // The subquery keeps only change rows whose DateChanged equals the latest change
                // for that reservation, so older room moves drop out. For example, changes at
                // 09:00 and 14:00, both after @FromDate, leave only the 14:00 row. ISNULL falls
                // back to @FromDate when the subquery finds nothing.
                string sqladdition = "" +
                " INNER JOIN SdlChangedRooms C WITH (NOLOCK) ON C.ReservationID=SdReservations.ReservationID " +
                " WHERE IsActive=@IsActive AND NoShow=@NoShow AND C.DateChanged >= @FromDate " +
                " AND C.DateChanged >= (ISNULL((SELECT MAX(C2.DateChanged) FROM SdlChangedRooms C2 WITH (NOLOCK) WHERE C2.ReservationID=SdReservations.ReservationID),@FromDate))";

                infos = GetReservationInfos(res.LoadReservations(sqladdition, mSqlParams));

            }
            catch (Exception ex)
            {
                WriteLog(ex, LogType.Error);
            }

            return infos;
        }
        /// <summary>
        /// Starts each info with a blank room and a guest whose ContactID is -1, then overwrites
        /// those when a product or contact matches. A null or empty input gives an empty list. If
        /// an exception occurs part way through, the infos already built stay in the returned list.
        /// </summary>
        private static List<ReservationInfo> GetReservationInfos(List<SdhReservation> pResersTemp)
        {
            var infos = new List<ReservationInfo>();

            try
            {
                if (!SdlCache.ListIsNullOrEmpty(pResersTemp))
                {
                    foreach (var r in pResersTemp)
                    {
                        var info = new ReservationInfo()
                        {
                            Folio = r.ReservationID,
                            Room = new RoomInfo()
                            {
                                Name = string.Empty,
                                Description = string.Empty
                            },
                            Guest = new GuestInfo()
                            {
                                ContactID = -1,
                                Title = string.Empty,
                                FirstName = string.Empty,
                                LastName = string.Empty
                            }
                        };

                        // A ProductID of zero or less keeps the blank room. The loop does not
                        // break on a match, so the last matching product in the cache wins.
                        if (r.ProductID > 0)
                        {
                            foreach (var pro in SdlCache.Products)
                            {
                                if (r.ProductID == pro.ProductID)
                                {
                                    info.Room = new RoomInfo()
                                    {
                                        Name = pro.Name,
                                        Description = pro.Description
                                    };
                                }
                            }
                        }

                        // Only the contact whose ID equals the reservation's own ContactID becomes
                        // the guest; the reservation's other contacts are ignored.
                        if (!SdlCache.ListIsNullOrEmpty(r.Contacts))
                        {
                            foreach (var c in r.Contacts)
                            {
                                if (r.ContactID == c.ContactID)
                                {
                                    // A TitleID that is not in the cached lookup gives an empty
                                    // Title instead of an error.
                                    var title = SdlCache.LuLookupTitles.list.Find(T => T.ID == c.TitleID);

                                    info.Guest = new GuestInfo()
                                    {
                                        ContactID = c.ContactID,
                                        Title = title != null ? title.name : string.Empty,
                                        FirstName = c.Firstname,
                                        LastName = c.Lastname
                                    };
                                }
                            }
                        }
                        infos.Add(info);

                    }
                }

            }
            catch (Exception ex)
            {
                WriteLog(ex, LogType.Error);
            }

            return infos;
        }

        #endregion

        #region

        public class ReservationModel
        {

            public int ReservationID { get; set; }
            public string Status { get; set; }
            public DateTime CheckInDate { get; set; }
            public DateTime CheckOutDate { get; set; }
            public DateTime CreatedDate { get; set; }
            public string Source { get; set; }
            public int Nights { get; set; }
            public int ProductID { get; set; }
            public string RoomName { get; set; }
            public List<ReservationContactModel> Guests { get; set; }
            public SdhProductType RoomType { get; set; }
            public decimal Total { get; set; }
        }
        public class ReservationContactModel
        {
            public int ID { get; set; }

            public string Email { get; set; }
            public string Firstname { get; set; }
            public string Lastname { get; set; }
            public string Phone { get; set; }
            public string Country { get; set; }
            /// <summary>
            /// BirthDate starts at DateTime.MinValue, so a date that was never set can be told
            /// apart from a real one.
            /// </summary>
            public DateTime BirthDate { get; set; } = DateTime.MinValue;
        }
        #endregion

        #region RequestReservationAction

        /// <summary>
        /// When built by GetReservationInfos, Folio holds the reservation ID.
        /// </summary>
        public class ReservationInfo
        {
            public int Folio { get; set; }          
            public RoomInfo Room { get; set; }
            public GuestInfo Guest { get; set; }
        }
        public class RoomInfo
        {
            public string Name { get; set; }
            public string Description { get; set; }
        }
        public class GuestInfo
        {
            public int ContactID { get; set; }
            public string Title { get; set; }
            public string FirstName { get; set; }
            public string LastName { get; set; }
        }
        #endregion

        #region Bill Info
        /// <summary>
        /// Balance is the sum of the Amount of every item in Items.
        /// </summary>
        public class ReservationBill
        {
            public decimal Balance;
            public List<ReservationBillItem> Items;
        }
        public class ReservationBillItem
        {
            public decimal Amount;
            public string Comments;
            public int ReservationID;
            public int ProductID;
            public DateTime DateEffective;
        }
        /// <summary>
        /// Collects the transactions for one reservation and contact that are neither posted to an
        /// account nor cancelled, adding each amount to Balance. For example, amounts of 100 and
        /// -40 give two items and a Balance of 60. On a failure the error is logged, and the bill
        /// holds whatever was added before it, at least a zero balance and an empty list.
        /// </summary>
        public static ReservationBill GetReservationBill(int pReservationID, int pContactID)
        {
            var tran = new SdhTransaction();

            var bill = new ReservationBill
            {
                Balance = 0,
                Items = new List<ReservationBillItem>()
            };

            try
            {
                // Both integer IDs are formatted straight into the condition text; rows that have
                // an AccountID or a Cancel_TransactionID are left out.
                var mConSQL = " WITH (NOLOCK) WHERE ReservationID=" + pReservationID.ToString() + " AND ContactID=" + pContactID.ToString() + " AND AccountID IS NULL AND Cancel_TransactionID IS NULL";

                var trans = tran.LoadTransactions(mConSQL, 0, null);

                if (!SdlCache.ListIsNullOrEmpty(trans))
                {
                    for (int i = 0; i < trans.Count; i++)
                    {
                        bill.Balance += trans[i].Amount;

                        bill.Items.Add(new ReservationBillItem
                        {
                            Amount = trans[i].Amount,
                            DateEffective = trans[i].DateEffective,
                            Comments = trans[i].Comments,
                            ReservationID = trans[i].ReservationID,
                            ProductID = trans[i].ProductID
                        });
                    }
                }

            }
            catch (Exception ex)
            {
                WriteLog(ex, LogType.Error);
            }

            return bill;
        }

        #endregion

        #region Channels from Reservation
        /// <summary>
        /// Returns true is the process was successfull else False
        /// </summary>
        /// <param name="pResers"></param>
        /// <param name="pReservationStatusID"></param>
        /// <param name="pChannelID"></param>
        /// <returns></returns>
        public static bool SetResersUpdated(List<int> pResers, int pReservationStatusID, int pChannelID)
        {
            var ret = false;
            try
            {
                if (SdlCache.ListIsNullOrEmpty(pResers))
                    return false;


                string sql = "UPDATE SdReservations SET ";

                // For EasyHotel, the InHouse status sets the in-house flag and every other status
                // sets the check-out flag.
                if (pChannelID == (int)Enums.ChannelID.EasyHotel)
                {
                    if (pReservationStatusID == (int)Enums.ReservationStatus.InHouse)
                    {
                        sql += " IPMagixInHouseUpdated=@Updated";
                    }
                    else
                    {
                        sql += " IPMagixCheckOutUpdated=@Updated";
                    }
                }
                else
                    return false;


                using (var DBase = DatabaseHandler.GetDatabaseHandler(""))
                {
                    // The IDs become a comma-separated list; for example, 12 and 15 give WHERE
                    // ReservationID IN (12 , 15 ).
                    sql += " WHERE ReservationID IN (";

                    for (int i = 0; i < pResers.Count; i++)
                    {
                        if (i > 0)
                            sql += " , ";
                        sql += pResers[i].ToString();
                    }
                    sql += " )";

                    DBase.CreateCommand(sql, null);
                    // The flag is always written as true. The parameter is added only after the
                    // full statement text has been set on the command.
                    DBase.AddParameter("@Updated", System.Data.DbType.Boolean, true, System.Data.ParameterDirection.Input);

                    ret = DBase.ExecuteNonQuery() > 0;
                }
            }
            catch (Exception ex)
            {
                WriteLog(ex, LogType.Error);
            }

            return ret;
        }
        #endregion
    }
}
