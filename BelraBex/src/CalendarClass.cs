/*
 * Supplies the data a room-booking calendar draws from. Rooms, room types and room statuses are
 * built from the in-memory SdlCache, while reservations, waitlist quotes and per-day availability
 * are queried from the database for a date range. Reservation loading filters by the active venue,
 * a list of product IDs and a CalendarType. It then settles each booking's display colours from
 * its status, its stored special colours and its tentative flag, and adds stored start and end
 * times onto the dates. Availability runs one looping SQL batch per accommodation type and reads
 * one result set per day. The rate text for a day combines the rate IDs listed in the venue's
 * CalendarDisplay setting with monthly rate tables.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.Common;
using System.Data;
using System.Linq;
using System.Drawing;
using DatabaseHandlers.DatabaseInterface;
using DatabaseHandlers;
using BelraBex;
using static BelraBex.Enums;

namespace BelraBex {

    /// <summary>
    /// All members are static and stateless; the only shared state they read is SdlCache, whose
    /// ActiveVenue selects the venue for room, reservation and allocation loading.
    /// </summary>
    public class CalendarClass {

        /// <summary>
        /// Stored in CalendarProperties.Theme; there is no member with value 0, so a
        /// default-initialised CalendarProperties holds a Theme that matches neither name.
        /// </summary>
        public enum CalendarThemes {
            Classic = 1,
            Modern = 2
        };

        /// <summary>
        /// Chooses the extra WHERE filter in LoadAllReservations; Default and Availability add
        /// none, and Provisional through ActiveOut map to ReservationStatusID 0 to 4, so the status
        /// filtered on is the enum value minus 3 (Confirmed = 4 selects status 1).
        /// </summary>
        public enum CalendarType {
            Default = 0,
            Availability = 1,
            Internet = 2,
            Provisional = 3,
            Confirmed = 4,
            InHouse = 5,
            CheckedOut = 6,
            ActiveOut = 7,
            OpenBalances = 8
        };

        /// <summary>
        /// One day of a room type's availability; Available is the type's room count minus the
        /// reservations overlapping that day, so it goes negative when more bookings than rooms
        /// overlap.
        /// </summary>
        public struct CalendarAvailability {
            public DateTime Date;
            public Int32 Available;
        }

        /// <summary>
        /// Per-user display settings, read and written only through SdlUser by
        /// GetUsersCalendarProperties and SaveUsersCalendarProperties.
        /// </summary>
        public struct CalendarProperties {
            public Int32 UserID;
            public Boolean Draw3D;
            public Boolean ShowName;
            public Boolean ShowSurname;
            public Boolean ShowGroupNames;
            public CalendarThemes Theme;
            public Int32 CellSize;
            public Int32 RoomDescSize;
            public Int32 RoomsVisibleSimultaneously;
        }

        /// <summary>
        /// One row produced by LoadAllReservations; the dates carry the time of day from StartTime
        /// and EndTime when those are set, and the two colours are the final display colours after
        /// status, special-colour and tentative handling.
        /// </summary>
        public struct CalendarReservation {
            public Int32 ReservationID;
            /// <summary>
            /// Filled from the Group_ReservationID column; ConfReservationFolio below comes from
            /// Conf_ReservationID.
            /// </summary>
            public Int32 GroupReservationFolio;
            public Int32 ConfReservationFolio;
            public Int32 ProductID;
            public int ReservationStatusID;

            public DateTime DateArrival;
            public DateTime DateDeparture;

            /// <summary>
            /// Kept as the raw stored text; LoadAllReservations parses each with TimeSpan.Parse and
            /// adds it to the matching date.
            /// </summary>
            public String StartTime;
            public String EndTime;

            public Int16 Adults;
            public Int16 Child1;
            public Int16 Child2;
            public Int16 Child3;
            public Color ForeColor;
            public Color BackColor;
            public Boolean IsSpecialColor;
            public String FirstName;
            public String LastName;
            public Boolean Is24Hours;
            public Boolean IsTentative;
            public String GroupName;
            public Decimal BalanceGuest;
            public Decimal BalanceCompany;
            public String Remarks;
            public String RoomName;
            public Int32 ContactID;
            /// <summary>
            /// The cached status object matching ReservationStatusID, or null when the cache has no
            /// entry with that ID.
            /// </summary>
            public SdlReservationStatus ReservationStatus;
            public Int32 AgentID;
            public Int32 OtherAccountID;
        }

        /// <summary>
        /// A room built by LoadAllRooms from a cached product; DisplayIndex comes from the
        /// product's DisplaySequence and sets the order of the returned list.
        /// </summary>
        public struct CalendarRoom {
            public Int32 ProductID;
            public String Name;
            public String Description;
            public Boolean Is24Hours;
            public Int32 ProductTypeID;
            public String ProductTypeName;
            public String ProductTypeDescription;
            public Int32 HouseKeepingLocation;
            /// <summary>
            /// White with alpha 0 unless the product's status is found in SdlCache.ProductStatuses,
            /// in which case it takes that status's back colour.
            /// </summary>
            public Color StatusColor;
            public Color ForeColor;
            public Color BackColor;
            public Int32 DisplayIndex;
        }

        public struct CalendarRoomStatus {
            public Int32 ProductStatusID;
            public String Name;
            public String Description;
            public Color ForeColor;
            public Color BackColor;
        }

        /// <summary>
        /// Availability for one accommodation type; RoomCount is the number of active products of
        /// the type, and Availability holds one entry per day from the start date to the end date
        /// inclusive.
        /// </summary>
        public struct CalendarRoomTypeAvailability {
            public Int32 ProductTypeID;
            public String Name;
            public String Description;
            public Int32 RoomCount;
            public List<CalendarAvailability> Availability;
        }

        /// <summary>
        /// WaitlistID holds the QuoteID of a waitlisted row in SdQuotes.
        /// </summary>
        public struct CalendarWaitlist {
            public Int32 WaitlistID;
            public DateTime DateArrival;
            public DateTime DateDeparture;
        }

        /// <summary>
        /// Maps every cached product that passes the filter below to a CalendarRoom and returns
        /// them sorted by DisplayIndex; OrderBy is stable, so rooms with equal indices keep their
        /// cache order. Any exception is wrapped in one with a fixed message.
        /// </summary>
        public static List<CalendarRoom> LoadAllRooms() {

            List<CalendarRoom> RoomsList = new List<CalendarRoom>();

            try {

                foreach (SdhProduct Product in SdlCache.Products) {

                    // A product is shown only when it is active, not hidden, belongs to the active
                    // venue and its type counts as accommodation according to
                    // SdlCache.IsTypeAccommodation.
                    if (Product.IsActive && Product.IsHidden == false && Product.VenueID == SdlCache.ActiveVenue.VenueID && SdlCache.IsTypeAccommodation(Product.ProductTypeID)) {

                        CalendarRoom R;

                        R = new CalendarRoom();
                        R.ProductID = Product.ProductID;
                        R.ProductTypeID = Product.ProductTypeID;
                        R.Name = Product.Name;
                        R.Description = Product.Description;

                        // Color.FromArgb takes alpha first; every colour in this class is built
                        // with alpha 0 and the red, green and blue parts as given.
                        R.StatusColor = Color.FromArgb(
                            0,
                            255,
                            255,
                            255
                            );
                        R.ForeColor = Color.FromArgb(
                            0,
                            Product.ForeColorR,
                            Product.ForeColorG,
                            Product.ForeColorB
                            );
                        R.BackColor = Color.FromArgb(
                            0,
                            Product.BackColorR,
                            Product.BackColorG,
                            Product.BackColorB
                            );

                        // Skipped when the product's status ID is negative or no statuses are
                        // cached; the first status with a matching ID wins, and if none matches
                        // the default from above stays.
                        if (Product.ProductStatusID >= 0 && SdlCache.ProductStatuses != null) {
                            foreach (SdhProductStatus PS in SdlCache.ProductStatuses) {
                                if (Product.ProductStatusID == PS.ProductStatusID) {
                                    R.StatusColor = Color.FromArgb(
                                        0,
                                        PS.BackColorR,
                                        PS.BackColorG,
                                        PS.BackColorB
                                       );
                                    break;
                                }
                            }
                        }

                        // These "?" placeholders remain when no cached product type matches, and
                        // Is24Hours then keeps its default false.
                        R.ProductTypeName = "?";
                        R.ProductTypeDescription = "?";

                        foreach (SdhProductType ProductType in SdlCache.ProductTypes) {
                            if (ProductType.ProductTypeID == Product.ProductTypeID) {
                                R.Is24Hours = ProductType.Is24Hours;
                                R.ProductTypeName = ProductType.Name;
                                R.ProductTypeDescription = ProductType.Description;
                                break;
                            }
                        }

                        R.DisplayIndex = Product.DisplaySequence;
                        R.HouseKeepingLocation = Product.LocationID;

                        RoomsList.Add(R);
                    }
                }

            } catch (Exception E) {
                throw new Exception("Could not get Calendar Rooms", E);
            }

            return RoomsList.OrderBy(R => { return R.DisplayIndex; }).ToList();
        }

        /// <summary>
        /// Returns active types whose IsAccommodation flag is set, labelled as name, dash and
        /// description (name "DBL" and description "Double" give "DBL - Double"), sorted by that
        /// label; an empty list when ProductTypes is null. This test differs from the ones used in
        /// LoadAllRooms and GetAvailability.
        /// </summary>
        public static List<Structs.TypeStruct> LoadAllRoomTypes() {

            List<Structs.TypeStruct> RoomTypesList = new List<Structs.TypeStruct>();

            if (SdlCache.ProductTypes != null) {
                foreach (SdhProductType ProductType in SdlCache.ProductTypes) {

                    if (ProductType.IsActive && ProductType.IsAccommodation) {

                        Structs.TypeStruct T;

                        T = new Structs.TypeStruct();
                        T.TypeID = ProductType.ProductTypeID;
                        T.TypeName = ProductType.Name + " - " + ProductType.Description;

                        RoomTypesList.Add(T);
                    }
                }
            }

            return RoomTypesList.OrderBy(R => { return R.TypeName; }).ToList();
        }

        /// <summary>
        /// Returns the non-no-show, active, non-temporary reservations of the active venue on the
        /// given products that overlap the range, narrowed by pCalendarType. An empty list is
        /// returned without querying when pProductIDs is null or empty. Overlap means departure
        /// after the start date and arrival on or before the end date, both taken at midnight. For
        /// a range of day 10 to day 12, a stay departing on day 10 is left out, while one arriving
        /// on day 12 is kept.
        /// </summary>
        public static List<CalendarReservation> LoadAllReservations(DateTime pStartDate, DateTime pEndDate, CalendarType pCalendarType, List<Int32> pProductIDs) {

            List<CalendarReservation> ReservationsList = new List<CalendarReservation>();

            if (pProductIDs == null || pProductIDs.Count == 0)
                return ReservationsList;

            try {

                // The reader below reads by column position 0 to 31 in exactly this SELECT order,
                // so adding, removing or moving a column means shifting every later index.
                StringBuilder Query = new StringBuilder();

                Query.Append("SELECT");
                Query.Append(" ReservationID");
                Query.Append(",Group_ReservationID");
                Query.Append(",ProductID");
                Query.Append(",ReservationStatusID");

                Query.Append(",DateArrival");
                Query.Append(",DateDepart");

                Query.Append(",Adults");
                Query.Append(",Child1");
                Query.Append(",Child2");
                Query.Append(",Child3");
                Query.Append(",ColForeR");
                Query.Append(",ColForeG");
                Query.Append(",ColForeB");
                Query.Append(",ColBackR");
                Query.Append(",ColBackG");
                Query.Append(",ColBackB");
                Query.Append(",SpecialColor");
                Query.Append(",Firstname");
                Query.Append(",Lastname");
                Query.Append(",Is24Hours");
                Query.Append(",IsTentative");
                Query.Append(",GroupName");
                Query.Append(",BalanceGuest");
                Query.Append(",BalanceCompany");
                Query.Append(",Remarks");
                // Room name by correlated subquery; read as ordinal 25.
                Query.Append(",(SELECT P.Name FROM SdlProducts P WHERE P.ProductID = SdReservations.ProductID)");
                Query.Append(",SdReservations.ContactID");
                Query.Append(",SdReservations.Conf_ReservationID");
                Query.Append(",SdReservations.StartTime");
                Query.Append(",SdReservations.EndTime");
                Query.Append(",SdReservations.Agent_AccountID");
                Query.Append(",SdReservations.Other_AccountID");
                Query.Append(" FROM SdReservations");
                // The contacts table name comes from SdlCache.GetSharedTableName, and as an inner
                // join it drops reservations whose ContactID has no matching contact row.
                Query.Append(" INNER JOIN " + SdlCache.GetSharedTableName("SdContacts") + " ON SdReservations.ContactID=" + SdlCache.GetSharedTableName("SdContacts") + ".ContactID ");

                Query.Append(" WHERE DateArrival <= DateDepart");
                Query.Append(" AND SdReservations.NoShow=" + DatabaseHandler.SQLBoolean(false));
                Query.Append(" AND SdReservations.IsActive=" + DatabaseHandler.SQLBoolean(true));
                Query.Append(" AND SdReservations.VenueID=" + SdlCache.ActiveVenue.VenueID.ToString());
                Query.Append(" AND TempStorage=" + DatabaseHandler.SQLBoolean(false));
                // The parameter names are crossed with their meaning: @DateDepart is bound to the
                // range start and @DateArrival to the range end.
                Query.Append(" AND DateDepart>@DateDepart AND DateArrival<=@DateArrival AND ProductID IS NOT NULL");
                // Product IDs are written into the text as a comma-separated list, so IDs 3 and 7
                // give "IN (3,7)".
                Query.Append(" AND SdReservations.ProductID IN (" + String.Join(",", pProductIDs.Select(x => { return x.ToString(); }).ToArray()) + ")");

                switch (pCalendarType) {
                    case CalendarType.Internet:
                        Query.Append(" AND SdReservations.WebResNumber IS NOT NULL");
                        break;
                    case CalendarType.Provisional:
                        Query.Append(" AND SdReservations.ReservationStatusID=0");
                        break;
                    case CalendarType.Confirmed:
                        Query.Append(" AND SdReservations.ReservationStatusID=1");
                        break;
                    case CalendarType.InHouse:
                        Query.Append(" AND SdReservations.ReservationStatusID=2");
                        break;
                    case CalendarType.CheckedOut:
                        Query.Append(" AND SdReservations.ReservationStatusID=3");
                        break;
                    case CalendarType.ActiveOut:
                        Query.Append(" AND SdReservations.ReservationStatusID=4");
                        break;
                    case CalendarType.OpenBalances:
                        // Rows where either balance column is NULL fail this test, because NULL
                        // arithmetic in SQL yields unknown rather than true.
                        Query.Append(" AND (SdReservations.BalanceGuest + SdReservations.BalanceCompany)<>0");
                        break;
                }

                // Both the database handler and the reader are disposed when their using blocks
                // end, including when a read throws.
                using (IDatabase Database = DatabaseHandler.GetDatabaseHandler()) {

                    Database.CreateCommand(Query.ToString());
                    // Only the date part of each bound is passed, so any time of day in pStartDate
                    // or pEndDate is ignored.
                    Database.AddParameter("@DateArrival", DbType.DateTime, pEndDate.Date, ParameterDirection.Input);
                    Database.AddParameter("@DateDepart", DbType.DateTime, pStartDate.Date, ParameterDirection.Input);

                    using (DbDataReader Reader = Database.ExecuteReader()) {

                        while (Reader.Read()) {

                            CalendarReservation R;

                            R = new CalendarReservation();

                            R.ReservationID = Database.SQLGetId(Reader, 0);
                            R.GroupReservationFolio = Database.SQLGetId(Reader, 1);
                            R.ProductID = Database.SQLGetId(Reader, 2);
                            R.ReservationStatusID = Database.SQLGetId(Reader, 3);

                            R.DateArrival = Database.SQLGetDateTime(Reader, 4);
                            R.DateDeparture = Database.SQLGetDateTime(Reader, 5);

                            // Counts, colour bytes and flags are read with the raw reader getters,
                            // so these columns must hold non-null values of the matching type;
                            // otherwise the read throws and the whole load fails with the wrapped
                            // exception.
                            R.Adults = Reader.GetInt16(6);
                            R.Child1 = Reader.GetInt16(7);
                            R.Child2 = Reader.GetInt16(8);
                            R.Child3 = Reader.GetInt16(9);
                            // Stored reservation colours; they are replaced by the status colours
                            // below whenever the status is found.
                            R.ForeColor = Color.FromArgb(
                                0,
                                Reader.GetByte(10),
                                Reader.GetByte(11),
                                Reader.GetByte(12)
                                );
                            R.BackColor = Color.FromArgb(
                                0,
                                Reader.GetByte(13),
                                Reader.GetByte(14),
                                Reader.GetByte(15)
                                );
                            R.IsSpecialColor = Reader.GetBoolean(16);
                            R.FirstName = Database.SQLGetString(Reader, 17);
                            R.LastName = Database.SQLGetString(Reader, 18);
                            R.Is24Hours = Reader.GetBoolean(19);
                            R.IsTentative = Reader.GetBoolean(20);
                            R.GroupName = Database.SQLGetString(Reader, 21);

                            // When either stored balance is NULL, both are recomputed from
                            // transactions by UpdateBalances, starting from zero through the ref
                            // arguments; otherwise both stored values are used as they are.
                            if (Reader.IsDBNull(22) || Reader.IsDBNull(23)) {

                                Decimal BalanceCompany = 0;
                                Decimal BalanceGuest = 0;

                                SdhTransaction.UpdateBalances(R.ReservationID, ref BalanceGuest, ref BalanceCompany);

                                R.BalanceGuest = BalanceGuest;
                                R.BalanceCompany = BalanceCompany;

                            } else {
                                R.BalanceGuest = Database.SQLGetDecimal(Reader, 22);
                                R.BalanceCompany = Database.SQLGetDecimal(Reader, 23);
                            }

                            // A second check after the SQL filter: the summed balance is rounded
                            // to two places and the row is skipped when it comes to zero. Guest
                            // 10.004 and company -10.00 pass the SQL test with a sum of 0.004,
                            // which rounds to 0.00 and is skipped here. A skipped row's remaining
                            // columns are never read.
                            if (pCalendarType == CalendarType.OpenBalances) {

                                Double Balance = (Double) R.BalanceCompany + (Double) R.BalanceGuest;
                                Balance = Math.Round(Balance, 2);
                                if (Balance <= 0.001 && Balance >= -0.001) {
                                    continue;
                                }
                            }

                            R.Remarks = Database.SQLGetString(Reader, 24);
                            R.RoomName = Database.SQLGetString(Reader, 25);
                            R.ContactID = Database.SQLGetId(Reader, 26);
                            R.ConfReservationFolio = Database.SQLGetId(Reader, 27);

                            R.StartTime = Database.SQLGetString(Reader, 28);
                            R.EndTime = Database.SQLGetString(Reader, 29);

                            // A start time such as "14:30" is added to the arrival date, so
                            // midnight becomes 14:30 that day; text that TimeSpan.Parse rejects
                            // throws and fails the whole load.
                            if (!string.IsNullOrEmpty(R.StartTime)) {
                                TimeSpan StartTS = TimeSpan.Parse(R.StartTime);
                                R.DateArrival = R.DateArrival.Add(StartTS);
                            }

                            if (!string.IsNullOrEmpty(R.EndTime)) {
                                TimeSpan EndTS = TimeSpan.Parse(R.EndTime);
                                R.DateDeparture = R.DateDeparture.Add(EndTS);
                            }

                            // The status colours are the default. When the status is found, the
                            // stored reservation colours read above are replaced here, and they
                            // come back only through the IsSpecialColor branch.
                            SdlReservationStatus ReservationStatus = getReservationStatus(R.ReservationStatusID);
                            // Looked up in the cache by a linear search; null when no cached
                            // status has this ID.
                            R.ReservationStatus = ReservationStatus;
                            if (ReservationStatus != null) {
                            R.ForeColor = Color.FromArgb(
                                        0,
                                        ReservationStatus.ColFontR,
                                        ReservationStatus.ColFontG,
                                        ReservationStatus.ColFontB
                                        );
                            R.BackColor = Color.FromArgb(
                                0,
                                ReservationStatus.ColFillR,
                                ReservationStatus.ColFillG,
                                ReservationStatus.ColFillB
                                );
                            }

                            // Stored special colours are put back over the status colours for
                            // status IDs below 3 every time. For IDs 3 and above, which the
                            // CheckedOut and ActiveOut filters select, they are put back only when
                            // the active venue's ResetReserColor is false.
                            if (R.IsSpecialColor) {

                                Boolean bApply = true;

                                if (R.ReservationStatusID < 3) {
                                    bApply = true;

                                } else if (R.ReservationStatusID >= 3) {
                                    bApply = SdlCache.ActiveVenue.ResetReserColor ? false : true;

                                }

                                // The reader is still on the same row, so these bytes are the same
                                // stored colours read earlier.
                                if (bApply) {
                                    R.ForeColor = Color.FromArgb(
                                        0,
                                         Reader.GetByte(10),
                                         Reader.GetByte(11),
                                         Reader.GetByte(12)
                                        );
                                    R.BackColor = Color.FromArgb(
                                        0,
                                        Reader.GetByte(13),
                                        Reader.GetByte(14),
                                        Reader.GetByte(15)
                                        );
                                }
                            }

                            // Tentative bookings swap fore and back colours; this runs after every
                            // other colour choice, so it inverts whichever pair was finally
                            // chosen.
                            if (R.IsTentative) {
                                Color FC = Color.FromArgb(
                                    0,
                                    R.ForeColor.R,
                                    R.ForeColor.G,
                                    R.ForeColor.B
                                    );
                                Color BC = Color.FromArgb(
                                    0,
                                    R.BackColor.R,
                                    R.BackColor.G,
                                    R.BackColor.B
                                    );
                                R.ForeColor = BC;
                                R.BackColor = FC;
                            }

                            // Read last, but still from the same row; skipped rows never reach
                            // here.
                            R.AgentID = Database.SQLGetId(Reader, 30);
                            R.OtherAccountID = Database.SQLGetId(Reader, 31);

                            ReservationsList.Add(R);

                        }
                    }
                }


            } catch (Exception E) {
                throw new Exception("Could not get Reservation ReasonID", E);
            }

            return ReservationsList;
        }

        /// <summary>
        /// Returns the first cached status whose ID matches, or null; SdlCache.ReservationStatuses
        /// must not be null, since foreach over null throws.
        /// </summary>
        private static SdlReservationStatus getReservationStatus(int pReservationStatusID) {

            foreach (SdlReservationStatus ResStatus in SdlCache.ReservationStatuses) {
                if (ResStatus.ReservationStatusID == pReservationStatusID)
                    return ResStatus;
            }
            return null;
        }

        /// <summary>
        /// Calls RemoveOldAllocations before fetching the active venue's allocations for the range.
        /// Unlike the other loaders, any exception from either call is swallowed and an empty list
        /// is returned.
        /// </summary>
        public static List<Allocation> LoadAllAllocations(DateTime pStartDate, DateTime pEndDate) {

            List<Allocation> allAllocationList = new List<Allocation>();

            try {

                AllocationsClass.RemoveOldAllocations();

                return AllocationsClass.GetAllocations(pStartDate, pEndDate, SdlCache.ActiveVenue.VenueID);

            } catch (Exception) { }

            return allAllocationList;
        }

        /// <summary>
        /// Returns active, unconverted waitlist quotes overlapping the range under the same rule as
        /// reservations: departure after the start date and arrival on or before the end date, at
        /// midnight. The query carries no venue filter.
        /// </summary>
        public static List<CalendarWaitlist> LoadAllWaitlists(DateTime pStartDate, DateTime pEndDate) {

            List<CalendarWaitlist> WaitlistList = new List<CalendarWaitlist>();

            try {

                StringBuilder Query = new StringBuilder();

                Query.Append("SELECT");
                Query.Append(" QuoteID");
                Query.Append(",DateArrival");
                Query.Append(",DateDeparture");

                Query.Append(" FROM SdQuotes");

                Query.Append(" WHERE IsActive=" + DatabaseHandler.SQLBoolean(true));
                Query.Append(" AND IsWaitlist=" + DatabaseHandler.SQLBoolean(true));
                Query.Append(" AND IsConverted=" + DatabaseHandler.SQLBoolean(false));
                // As in LoadAllReservations, @DateDeparture is bound to the range start and
                // @DateArrival to the range end.
                Query.Append(" AND DateDeparture>@DateDeparture AND DateArrival<=@DateArrival");

                using (IDatabase Database = DatabaseHandler.GetDatabaseHandler()) {

                    Database.CreateCommand(Query.ToString());
                    Database.AddParameter("@DateArrival", DbType.DateTime, pEndDate.Date, ParameterDirection.Input);
                    Database.AddParameter("@DateDeparture", DbType.DateTime, pStartDate.Date, ParameterDirection.Input);

                    using (DbDataReader Reader = Database.ExecuteReader()) {

                        while (Reader.Read()) {

                            CalendarWaitlist R;

                            R = new CalendarWaitlist();

                            // Ordinals follow the SELECT order: QuoteID, DateArrival,
                            // DateDeparture.
                            R.WaitlistID = Database.SQLGetId(Reader, 0);
                            R.DateArrival = Database.SQLGetDateTime(Reader, 1);
                            R.DateDeparture = Database.SQLGetDateTime(Reader, 2);

                            WaitlistList.Add(R);

                        }
                    }
                }

            } catch (Exception E) {
                throw new Exception("Could not get Reservation ReasonID", E);
            }
            return WaitlistList;
        }

        /// <summary>
        /// Maps active cached product statuses in cache order with no sorting; unlike LoadAllRooms
        /// this does not guard against a null ProductStatuses, and exceptions are not wrapped.
        /// </summary>
        public static List<CalendarRoomStatus> GetRoomStatuses() {

            List<CalendarRoomStatus> RoomStatuses = new List<CalendarRoomStatus>();

            foreach (SdhProductStatus ProductStatus in SdlCache.ProductStatuses) {

                if (ProductStatus.IsActive) {

                    CalendarRoomStatus S = new CalendarRoomStatus() {
                        ProductStatusID = ProductStatus.ProductStatusID,
                        Name = ProductStatus.Name,
                        Description = ProductStatus.Description,
                        ForeColor = Color.FromArgb(0, ProductStatus.ForeColorR, ProductStatus.ForeColorG, ProductStatus.ForeColorB),
                        BackColor = Color.FromArgb(0, ProductStatus.BackColorR, ProductStatus.BackColorG, ProductStatus.BackColorB)
                    };

                    RoomStatuses.Add(S);
                }
            }

            return RoomStatuses;
        }

        /// <summary>
        /// Passes straight through to SdlUser with no caching here.
        /// </summary>
        public static CalendarProperties GetUsersCalendarProperties(int pUserID) {
            return SdlUser.GetCalendarProperties(pUserID);
        }

        public static bool SaveUsersCalendarProperties(CalendarProperties pCalendarProperties) {
            return SdlUser.SaveCalendarProperties(pCalendarProperties);
        }

        public static List<CalendarRoomTypeAvailability> GetAvailability(DateTime pStartDate, DateTime pEndDate) {

            List<CalendarRoomTypeAvailability> Availability = new List<CalendarRoomTypeAvailability>();

            try {

                StringBuilder Query = new StringBuilder();

                Query.AppendLine(" DECLARE @Date AS datetime SET @Date = @StartDate;");
                // Counts every active product of the type, provided the type itself is active,
                // with no venue filter; this count is returned unchanged in every day's row.
                Query.AppendLine(" DECLARE @RoomCount AS INT SET @RoomCount = (SELECT COUNT(P.ProductID) FROM SdlProducts P WHERE P.IsActive=1 AND P.ProductTypeID IN (SELECT PT.ProductTypeID FROM SdlProductTypes PT WHERE PT.ProductTypeID = @ProductTypeID AND PT.IsActive=1));");
                Query.AppendLine(" WHILE (@Date <= @EndDate)");
                Query.AppendLine(" BEGIN");
                Query.AppendLine(" SELECT");
                Query.AppendLine(" @Date");
                // Free rooms for the day equal the room count minus the matching reservations;
                // five rooms with six overlapping bookings give -1.
                Query.AppendLine(",(@RoomCount-COUNT(ReservationID))");
                Query.AppendLine(",@RoomCount");
                Query.AppendLine(" FROM SdReservations");
                Query.AppendLine(" WHERE SdReservations.TempStorage=" + DatabaseHandler.SQLBoolean(false));
                Query.AppendLine(" AND SdReservations.NoShow=" + DatabaseHandler.SQLBoolean(false));
                // A reservation occupies a day when it arrives on or before it and departs after
                // it, or when it arrives and departs on that same day.
                Query.AppendLine(" AND ((SdReservations.DateDepart>@Date AND SdReservations.DateArrival<=@Date ) OR (SdReservations.DateDepart=@Date AND SdReservations.DateArrival=@Date ))");
                // Only 24-hour reservations are counted against the room count.
                Query.AppendLine(" AND SdReservations.Is24Hours=" + DatabaseHandler.SQLBoolean(true));
                Query.AppendLine(" AND SdReservations.IsActive=" + DatabaseHandler.SQLBoolean(true));
                Query.AppendLine(" AND SdReservations.ProductID IN");
                Query.AppendLine(" (SELECT SdlProducts.ProductID FROM SdlProducts WHERE SdlProducts.ProductTypeID=@ProductTypeID)");
                Query.AppendLine(" SET @Date = DATEADD(DAY,1,@Date)");
                Query.AppendLine(" END");

                // The same query text is reused for each type with fresh parameters, and each type
                // opens its own database handler.
                foreach (SdhProductType PT in SdlCache.ProductTypes) {

                    // Accommodation is tested here through ProductTypeType against
                    // SdlConstants.TYPE_ACCOMMODATION rather than the IsAccommodation flag.
                    if (PT.IsActive && PT.ProductTypeType == SdlConstants.TYPE_ACCOMMODATION) {

                        CalendarRoomTypeAvailability A;

                        A = new CalendarRoomTypeAvailability();
                        A.ProductTypeID = PT.ProductTypeID;
                        A.Name = PT.Name;
                        A.Description = PT.Description;
                        A.Availability = new List<CalendarAvailability>();

                        using (IDatabase Database = DatabaseHandler.GetDatabaseHandler()) {

                            Database.CreateCommand(Query.ToString());
                            Database.AddParameter("@StartDate", DbType.DateTime, pStartDate.Date, ParameterDirection.Input);
                            Database.AddParameter("@EndDate", DbType.DateTime, pEndDate.Date, ParameterDirection.Input);
                            // Bound as a 16-bit integer, so product type IDs must fit that range.
                            Database.AddParameter("@ProductTypeID", DbType.Int16, PT.ProductTypeID, ParameterDirection.Input);

                            using (DbDataReader Reader = Database.ExecuteReader()) {

                                // The first day's result set is already current after
                                // ExecuteReader, so it is read here before NextResult moves on;
                                // RoomCount is taken from column 2 of that first row.
                                if (Reader.Read()) {

                                    A.RoomCount = Database.SQLGetId(Reader, 2);

                                    CalendarAvailability CA;

                                    CA = new CalendarAvailability();
                                    CA.Date = Database.SQLGetDateTime(Reader, 0);
                                    CA.Available = Database.SQLGetId(Reader, 1);

                                    A.Availability.Add(CA);
                                }

                                // Each NextResult moves to the following day's result set, and the
                                // loop ends after the last day.
                                while (Reader.NextResult()) {
                                    if (Reader.HasRows) {
                                        while (Reader.Read()) {

                                            CalendarAvailability CA;

                                            CA = new CalendarAvailability();
                                            CA.Date = Database.SQLGetDateTime(Reader, 0);
                                            CA.Available = Database.SQLGetId(Reader, 1);

                                            A.Availability.Add(CA);
                                        }
                                    }
                                }
                            }
                        }

                        Availability.Add(A);
                    }
                }

            } catch (Exception E) {
                throw new Exception("Could not get Room Types Availability", E);
            }

            return Availability;
        }

        /// <summary>
        /// Builds tooltip-style rate text for one product type on one day. The venue's
        /// CalendarDisplay setting is a comma-separated list of rate IDs; for each numeric entry,
        /// that month's rates are loaded and matching entries contribute a "Rate :" line plus the
        /// day's amounts. An empty setting yields a fixed message, and non-numeric entries are
        /// skipped. Any exception is wrapped.
        /// </summary>
        public static string GetRoomDisplayRate(DateTime pDate, int pProductTypeID) {

            string sDisplayRates = string.Empty;
            try {

                string sCalendarDisplay = SdlCache.ActiveVenueFromDB.CalendarDisplay;

                if (!string.IsNullOrEmpty(sCalendarDisplay)) {
                    SdhMonthRates monthRates;
                    // A setting of "2,5" gives entries "2" and "5", each parsed as a rate ID
                    // below.
                    string[] arrRates = sCalendarDisplay.Split(',');
                    if (arrRates != null && arrRates.Length > 0) {

                        for (int i = 0; i < arrRates.Length; i++) {

                            int iRateName = -1;
                            if (int.TryParse(arrRates[i], out iRateName)) {

                                 // Loads the rate tables for the month and year of pDate under
                                 // this rate ID.
                                 monthRates = new SdhMonthRates(pDate.Month, pDate.Year, iRateName);
                                if (monthRates != null && monthRates.mRateVals != null && monthRates.mRateVals.Count > 0) {

                                    // Two newlines separate one rate's block from the previous
                                    // one; this is added once text already exists and the rate has
                                    // any values, before the product type is checked.
                                    if (!string.IsNullOrEmpty(sDisplayRates))
                                        sDisplayRates += "\n\n";

                                    for (int r = 0; r < monthRates.mRateVals.Count; r++) {

                                        if (monthRates.mRateVals[r].mProductTypeID == pProductTypeID) {

                                            sDisplayRates += "Rate : " + SdhRateNames.GetRateName(iRateName);

                                            // Day values sit in arrays indexed from 0, so day 1 of
                                            // the month is index 0. Type 0 shows a unit rate, type
                                            // 1 a per-adult rate, and type 2 one line per
                                            // occupancy; any other type adds only the "Rate :"
                                            // line. Zero or negative values are not shown.
                                            switch (monthRates.mRateVals[r].mRateType) {
                                                case 0:

                                                    if (monthRates.mRateVals[r].mUnit[pDate.Day - 1] > 0)
                                                        sDisplayRates += "\nUnit=" + monthRates.mRateVals[r].mUnit[pDate.Day - 1].ToString();

                                                    break;

                                                case 1:

                                                    if (monthRates.mRateVals[r].mAdultpp[pDate.Day - 1] > 0)
                                                        sDisplayRates += "\nPer Adult=" + monthRates.mRateVals[r].mAdultpp[pDate.Day - 1].ToString();

                                                    break;

                                                case 2:

                                                    // For two or more adults, the shown figure is the
                                                    // stored value times the adult count, so a stored
                                                    // 450 for two adults shows "A2=900"; A1 is shown as
                                                    // stored.
                                                    if (monthRates.mRateVals[r].mAdult1[pDate.Day - 1] > 0)
                                                        sDisplayRates += "\nA1=" + monthRates.mRateVals[r].mAdult1[pDate.Day - 1].ToString();

                                                    if (monthRates.mRateVals[r].mAdult2[pDate.Day - 1] > 0)
                                                        sDisplayRates += "\nA2=" + (monthRates.mRateVals[r].mAdult2[pDate.Day - 1] * 2).ToString();

                                                    if (monthRates.mRateVals[r].mAdult3[pDate.Day - 1] > 0)
                                                        sDisplayRates += "\nA3=" + (monthRates.mRateVals[r].mAdult3[pDate.Day - 1] * 3).ToString();

                                                    if (monthRates.mRateVals[r].mAdult4[pDate.Day - 1] > 0)
                                                        sDisplayRates += "\nA4=" + (monthRates.mRateVals[r].mAdult4[pDate.Day - 1] * 4).ToString();

                                                    if (monthRates.mRateVals[r].mAdult5[pDate.Day - 1] > 0)
                                                        sDisplayRates += "\nA5=" + (monthRates.mRateVals[r].mAdult5[pDate.Day - 1] * 5).ToString();

                                                    if (monthRates.mRateVals[r].mAdult6[pDate.Day - 1] > 0)
                                                        sDisplayRates += "\nA6=" + (monthRates.mRateVals[r].mAdult6[pDate.Day - 1] * 6).ToString();

                                                    if (monthRates.mRateVals[r].mAdult7[pDate.Day - 1] > 0)
                                                        sDisplayRates += "\nA7=" + (monthRates.mRateVals[r].mAdult7[pDate.Day - 1] * 7).ToString();

                                                    if (monthRates.mRateVals[r].mAdult8[pDate.Day - 1] > 0)
                                                        sDisplayRates += "\nA8=" + (monthRates.mRateVals[r].mAdult8[pDate.Day - 1] * 8).ToString();

                                                    // The mAdult9p value is multiplied by 9 and labelled
                                                    // A9.
                                                    if (monthRates.mRateVals[r].mAdult9p[pDate.Day - 1] > 0)
                                                        sDisplayRates += "\nA9=" + (monthRates.mRateVals[r].mAdult9p[pDate.Day - 1] * 9).ToString();
                                                    break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // The product type's name heads the text only when some rate text was
                    // produced; otherwise an empty string is returned.
                    if (!string.IsNullOrEmpty(sDisplayRates))
                        sDisplayRates = SdhProductTypes.getName(pProductTypeID) + "\n" + sDisplayRates;

                } else {
                    sDisplayRates = "No rates setup to display on calendar";
                }

            } catch (Exception E) {
                throw new Exception("Could not get Rates to display on calendar", E);
            }

            return sDisplayRates;
        }
    }
}
