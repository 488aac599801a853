/*
 * Loads and updates reservation data for arrivals, departures and conference billing. The check-in
 * loader returns one entry per reservation and guest. The check-out loader returns one entry per
 * paying party, and each entry carries the sum of that party's uncancelled transactions. Most
 * methods follow the same pattern: build a SQL string, open a handle with
 * DatabaseHandler.GetDatabaseHandler, run the statement, and dispose the handle through using. A
 * failure is rethrown as a new Exception with a short message and the original as its inner
 * exception. AddConfBillAccount is the only instance method, and it depends on the reservation's
 * mReservationID field.
 */
using static BelraBex.Structs;

namespace BelraBex
{
    using System;

    using System.Data;

    using System.Data.Common;


    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using SBase;
    using DatabaseHandlers.DatabaseInterface;
    using DatabaseHandlers;
    using static BelraBex.Enums;

    public partial class SdhReservation
    {
        /// <summary>
        /// Loads all reservations that have a arrival date identified by pArrivalDate, also puts strut list with reservation ready for check in
        /// </summary>
        /// <param name="pArrivalDate">reservation arrival date</param>
        /// <param name="pCheckAllGuests">if true, all guests within a reservation are considered for check in, <br />if false just the main guest</param>
        /// <returns>reservation list ready for check in</returns>
        public static List<ReadyForCheckInReservations> loadReadyForCheckInReservations(DateTime pArrivalDate, Boolean pCheckAllGuests)
        {
            string sQuery = "";

            List<ReadyForCheckInReservations> reservationList = new List<ReadyForCheckInReservations>();

            try
            {
                // The read loop below reads these eleven columns by position: 0 ReservationID, 1
                // ProductID, 2 ContactID, 3 Firstname, 4 Lastname, 5 Remarks, 6 GroupName, 7
                // DateArrival, 8 DateDepart, 9 PreCheckInSent, 10 PreCheckIn. Adding, removing or
                // reordering a column here means changing the ordinals there.
                sQuery = "SELECT "
                        + "A.ReservationID,"
                        + "A.ProductID,"
                        + "C.ContactID,"
                        + "C.Firstname,"
                        + "C.Lastname,"
                        + "A.Remarks,"
                        + "A.GroupName,"
                        + "A.DateArrival,"
                        + "A.DateDepart,"
                        + "X.PreCheckInSent,"
                        + "X.PreCheckIn "
                       + "FROM SdReservations A";
                // With all guests, the inner join on SxReservationContacts yields one row per
                // linked contact, so a reservation with three linked guests produces three
                // entries. A reservation with no link rows produces no entry at all.
                if (pCheckAllGuests)
                {
                    sQuery = sQuery
                           + " INNER JOIN SxReservationContacts X ON A.ReservationID = X.ReservationID"
                           + " INNER JOIN " + SdlCache.GetSharedTableName("SdContacts") + " C ON X.ContactID = C.ContactID";
                }
                else
                {
                    // For the main guest only, the contact comes from SdReservations.ContactID.
                    // The left join keeps the reservation even when SxReservationContacts has no
                    // row for that guest; in that case the X columns read into PreCheckInSent and
                    // PreCheckIn are database nulls.
                    sQuery = sQuery
                           + " INNER JOIN " + SdlCache.GetSharedTableName("SdContacts") + " C ON A.ContactID=C.ContactID"
                           + " LEFT JOIN SxReservationContacts X ON X.ContactID=A.ContactID AND A.ReservationID = X.ReservationID ";
                }
                // The arrival date must equal the parameter exactly, including any time part.
                // Reservations with status Quote, Canceled or Waitlist are excluded, as are
                // no-shows and inactive rows. The enum values are cast to int and written into the
                // SQL as literals.
                sQuery = sQuery
                       + " WHERE A.DateArrival=@DateArrival"
                       + " AND A.ReservationStatusID<>" + ((int)Enums.ReservationStatus.Quote).ToString()
                       + " AND A.ReservationStatusID<>" + ((int)Enums.ReservationStatus.Canceled).ToString()
                       + " AND A.ReservationStatusID<>" + ((int)Enums.ReservationStatus.Waitlist).ToString()
                       + " AND A.NoShow=" + DatabaseHandler.SQLBoolean(false) + " AND A.IsActive=" + DatabaseHandler.SQLBoolean(true);

                using (IDatabase myDataBase = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    myDataBase.CreateCommand(sQuery, null);
                    // Only the arrival date goes in as a parameter. The status numbers and boolean
                    // literals above are already part of the command text.
                    myDataBase.AddParameter("@DateArrival", System.Data.DbType.DateTime, pArrivalDate, System.Data.ParameterDirection.Input);
                    using (DbDataReader reader = myDataBase.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            ReadyForCheckInReservations viewReservation;
                            viewReservation = new ReadyForCheckInReservations();
                            // Each SQLGet call reads the ordinal that matches the column order in
                            // the SELECT above.
                            viewReservation.ReservationID = myDataBase.SQLGetId(reader,
                            0);
                            viewReservation.ProductID = myDataBase.SQLGetId(reader, 1);
                            viewReservation.ContactID = myDataBase.SQLGetId(reader, 2);
                            // The room text is built as product name, " - ", product description.
                            // Every row makes two product lookups by ProductID, so a reservation
                            // listed once per guest repeats the same lookups.
                            viewReservation.RoomName = SdhProducts.GetProductName(viewReservation.ProductID) + " - " +
                            SdhProducts.GetProductDescription(viewReservation.ProductID);
                            viewReservation.FirstName = myDataBase.SQLGetString(reader, 3);
                            viewReservation.LastName = myDataBase.SQLGetString(reader, 4);
                            viewReservation.Remarks = myDataBase.SQLGetString(reader, 5);
                            viewReservation.GroupName = myDataBase.SQLGetString(reader, 6);
                            viewReservation.ArrivalDate = myDataBase.SQLGetDateTime(reader, 7);
                            viewReservation.DepartureDate = myDataBase.SQLGetDateTime(reader, 8);
                            // These two values come from the SxReservationContacts side. In
                            // main-guest mode, that side may have no matching row because of the
                            // left join.
                            viewReservation.PreCheckInSent = myDataBase.SQLGetDateTime(reader, 9);
                            viewReservation.PreCheckIn = myDataBase.SQLGetDateTime(reader, 10);
                            reservationList.Add(viewReservation);
                        }
                    }
                }
                // If no reservation matches, the list is returned empty rather than null.
                return reservationList;
            }
            catch (System.Exception ex)
            {
                // A failure in the query, the reader or a product lookup is wrapped, with the
                // original kept as the inner exception.
                throw new System.Exception("Could not load reservations", ex);
            }
        }

        /// <summary>
        /// Builds the departure list for pDepartureDate as one entry per paying party. A party can
        /// be the guest contact, the Other account, the Agent account, the Agent2 account, or (for
        /// conferences) a linked bill account. When pZeroBalanceIsActive is true, an entry is added
        /// only if its summed balance is greater than zero. When it is false, every candidate entry
        /// is added whatever its balance.
        /// </summary>
        public static List<ReadyForCheckOutReservations> loadReadyForCheckOutReservations(DateTime pDepartureDate, Boolean pZeroBalanceIsActive)
        {
            string sQuery = "";
            int reservationID;
            bool isconference;
            string roomType;
            string group;
            // These hold the four transaction sums read from columns 13 to 16. Column 13 is the
            // current row contact's own postings with no account; 14, 15 and 16 are the postings
            // charged to Other_AccountID, Agent_AccountID and Agent2_AccountID. All four sums skip
            // transactions that have a Cancel_TransactionID.
            decimal conference_AutoInc1, conference_AutoInc3, conference_AutoInc5, conference_AutoInc7;
            DateTime dateArrival;
            DateTime dateDepart;
            // Records every ReservationID already seen in this result set. The first row of a
            // reservation emits the account entries; any later row for the same reservation adds
            // only that row's guest entry.
            List<int> cancelledResIDs = new List<int>();
            List<ReadyForCheckOutReservations> reservationList = new List<ReadyForCheckOutReservations>();
            try
            {
                // Columns are read by position: 0 to 5 are reservation and product data, 6 is the
                // linked contact, 7 to 9 are the three account IDs, 10 is the group name, 11 and
                // 12 are the contact's names from subqueries, and 13 to 16 are the balance sums.
                // The WHERE conditions all test SdReservations columns, so product rows added by
                // the full outer join without a reservation fail those equalities and drop out. A
                // reservation without a product is still kept.
                sQuery = @"SELECT SdReservations.ReservationID,
                                  SdReservations.IsConference,
                                  SdlProducts.Name,
                                  SdlProducts.Description,
                                  SdReservations.DateArrival,
                                  SdReservations.DateDepart,
                                  SxReservationContacts.ContactID,
                                  SdReservations.Other_AccountID,
                                  SdReservations.Agent_AccountID,
                                  SdReservations.Agent2_AccountID,
                                  SdReservations.GroupName,
                                  (SELECT " + SdlCache.GetSharedTableName("SdContacts") + @".Firstname FROM " + SdlCache.GetSharedTableName("SdContacts") + @" WHERE " + SdlCache.GetSharedTableName("SdContacts") + @".ContactID=SxReservationContacts.ContactID),
                                  (SELECT " + SdlCache.GetSharedTableName("SdContacts") + @".Lastname FROM " + SdlCache.GetSharedTableName("SdContacts") + @" WHERE " + SdlCache.GetSharedTableName("SdContacts") + @".ContactID=SxReservationContacts.ContactID),
                                  (SELECT SUM(Amount) FROM SdTransactions WHERE ReservationID=SdReservations.ReservationID AND SdTransactions.AccountID IS NULL AND SdTransactions.ContactID=SxReservationContacts.ContactID AND SdTransactions.Cancel_TransactionID IS NULL),
                                  (SELECT SUM(Amount) FROM SdTransactions WHERE ReservationID=SdReservations.ReservationID AND SdTransactions.AccountID=SdReservations.Other_AccountID AND SdTransactions.Cancel_TransactionID IS NULL),
                                  (SELECT SUM(Amount) FROM SdTransactions WHERE ReservationID=SdReservations.ReservationID AND SdTransactions.AccountID=SdReservations.Agent_AccountID AND SdTransactions.Cancel_TransactionID IS NULL),
                                  (SELECT SUM(Amount) FROM SdTransactions WHERE ReservationID=SdReservations.ReservationID AND SdTransactions.AccountID=SdReservations.Agent2_AccountID AND SdTransactions.Cancel_TransactionID IS NULL)
                            FROM  SdReservations INNER JOIN SxReservationContacts ON SxReservationContacts.ReservationID=SdReservations.ReservationID
                            FULL OUTER JOIN SdlProducts ON SdlProducts.ProductID=SdReservations.ProductID
                            WHERE SdReservations.IsActive=" + DatabaseHandler.SQLBoolean(true)
                                  + " AND SdReservations.IsConfRoom=" + DatabaseHandler.SQLBoolean(false)
                                  + " AND (SdReservations.IsConference=" + DatabaseHandler.SQLBoolean(true) + " OR (SdReservations.IsConference=" + DatabaseHandler.SQLBoolean(false) + " AND SxReservationContacts.HaveAccount=" + DatabaseHandler.SQLBoolean(true) + "))"
                                  + " AND SdReservations.DateDepart=@DateDepart"
                                  + " AND SdReservations.ReservationStatusID<>" + ((int)Enums.ReservationStatus.Canceled).ToString()
                                  + " AND SdReservations.ReservationStatusID<>" + ((int)Enums.ReservationStatus.NotArrived).ToString()
                                  + " AND SdReservations.ReservationStatusID<>" + ((int)Enums.ReservationStatus.Waitlist).ToString();

                using (IDatabase myDataBase = DatabaseHandler.GetDatabaseHandler(""))
                {
                    myDataBase.CreateCommand(sQuery, null);
                    // Only the departure date is passed as a parameter; the rest of the filter is
                    // literal SQL text.
                    myDataBase.AddParameter("@DateDepart", System.Data.DbType.DateTime, pDepartureDate, System.Data.ParameterDirection.Input);
                    using (DbDataReader myReader = myDataBase.ExecuteReader())
                    {
                        while (myReader.Read())
                        {
                            ReadyForCheckOutReservations viewReservation;
                            viewReservation = new ReadyForCheckOutReservations();
                            // These values are read once per row because every branch below uses
                            // them, whichever entry or entries the row produces.
                            reservationID = myDataBase.SQLGetId(myReader, 0);
                            isconference = myDataBase.SQLGetBoolean(myReader, 1);
                            // The room text is trimmed product name plus " - " plus trimmed
                            // description. It is used only for non-conference entries; conference
                            // entries show "Conference".
                            roomType = myDataBase.SQLGetString(myReader, 2).Trim() + " - " + myDataBase.SQLGetString(myReader, 3).Trim();
                            dateArrival = myDataBase.SQLGetDateTime(myReader, 4);
                            dateDepart = myDataBase.SQLGetDateTime(myReader, 5);
                            group = myDataBase.SQLGetString(myReader, 10).Trim();
                            conference_AutoInc1 = myDataBase.SQLGetDecimal(myReader, 13);
                            conference_AutoInc3 = myDataBase.SQLGetDecimal(myReader, 14);
                            conference_AutoInc5 = myDataBase.SQLGetDecimal(myReader, 15);
                            conference_AutoInc7 = myDataBase.SQLGetDecimal(myReader, 16);

                            // The first time a ReservationID appears, its ID is recorded and the
                            // full set of payer entries is built. Repeated rows of the same
                            // reservation, which come from additional linked contacts, fall to the
                            // else branch further down.
                            if (!cancelledResIDs.Contains(reservationID))
                            {
                                cancelledResIDs.Add(reservationID);
                                // In the conference branch, every entry is labelled Room
                                // "Conference" with an empty Group, whatever product or group the
                                // reservation has.
                                if (isconference)
                                {
                                    // A positive Other account (column 7) becomes the first payer,
                                    // with the balance from column 14. If there is none, the row's
                                    // guest contact is the payer instead, with AccountID -1 and
                                    // the balance from column 13.
                                    int nTA_Other_AccountID = myDataBase.SQLGetId(myReader, 7);
                                    if (nTA_Other_AccountID > 0)
                                    {
                                        // With zero-balance filtering on, a sum of 0 or a negative
                                        // sum (a credit) leaves this payer out. For example, a sum
                                        // of -20.00 adds nothing, while 35.50 adds an entry with
                                        // Balance 35.50.
                                        if (pZeroBalanceIsActive)
                                        {
                                            if (conference_AutoInc3 > 0)
                                            {
                                                viewReservation.ReservationID = reservationID;
                                                viewReservation.ContactID = myDataBase.SQLGetId(myReader, 6);
                                                viewReservation.AccountID = nTA_Other_AccountID;
                                                viewReservation.Room = "Conference";
                                                // The display name is looked up by account ID, so
                                                // the entry shows the account's name rather than the
                                                // guest's.
                                                viewReservation.Name = GarletorAccount.GetName(myDataBase.SQLGetId(myReader, 7));
                                                viewReservation.Group = "";
                                                viewReservation.ArrivalDate = dateArrival;
                                                viewReservation.DepartureDate = dateDepart;
                                                viewReservation.Balance = conference_AutoInc3;
                                                reservationList.Add(viewReservation);
                                            }
                                        }
                                        else
                                        {
                                            viewReservation.ReservationID = reservationID;
                                            viewReservation.ContactID = myDataBase.SQLGetId(myReader, 6);
                                            viewReservation.AccountID = nTA_Other_AccountID;
                                            viewReservation.Room = "Conference";
                                            viewReservation.Name = GarletorAccount.GetName(myDataBase.SQLGetId(myReader, 7));
                                            viewReservation.Group = "";
                                            viewReservation.ArrivalDate = dateArrival;
                                            viewReservation.DepartureDate = dateDepart;
                                            viewReservation.Balance = conference_AutoInc3;
                                            reservationList.Add(viewReservation);
                                        }
                                    }
                                    else
                                    {
                                        // With no Other account, the entry is for the guest
                                        // contact. AccountID -1 marks it as a contact entry, and
                                        // its name is first and last name joined by " - ".
                                        if (pZeroBalanceIsActive)
                                        {
                                            if (conference_AutoInc1 > 0)
                                            {
                                                viewReservation.ReservationID = reservationID;
                                                viewReservation.ContactID = myDataBase.SQLGetId(myReader, 6);
                                                viewReservation.AccountID = -1;
                                                viewReservation.Room = "Conference";
                                                viewReservation.Name = myDataBase.SQLGetString(myReader, 11).Trim() + " - " + myDataBase.SQLGetString(myReader, 12).Trim();
                                                viewReservation.Group = "";
                                                viewReservation.ArrivalDate = dateArrival;
                                                viewReservation.DepartureDate = dateDepart;
                                                viewReservation.Balance = conference_AutoInc1;
                                                reservationList.Add(viewReservation);
                                            }
                                        }
                                        else
                                        {
                                            viewReservation.ReservationID = reservationID;
                                            viewReservation.ContactID = myDataBase.SQLGetId(myReader, 6);
                                            viewReservation.AccountID = -1;
                                            viewReservation.Room = "Conference";
                                            viewReservation.Name = myDataBase.SQLGetString(myReader, 11).Trim() + " - " + myDataBase.SQLGetString(myReader, 12).Trim();
                                            viewReservation.Group = "";
                                            viewReservation.ArrivalDate = dateArrival;
                                            viewReservation.DepartureDate = dateDepart;
                                            viewReservation.Balance = conference_AutoInc1;
                                            reservationList.Add(viewReservation);
                                        }
                                    }

                                    // The Agent account gets its own entry only if it is positive
                                    // and different from the Other account. This stops one account
                                    // appearing twice, once with the column 14 sum and once with
                                    // the column 15 sum. In this conference branch, Agent2 (column
                                    // 9) is never checked.
                                    int nTA_Agent_AccountID = myDataBase.SQLGetId(myReader, 8);
                                    if (nTA_Agent_AccountID > 0 && nTA_Other_AccountID != nTA_Agent_AccountID)
                                    {
                                        if (pZeroBalanceIsActive)
                                        {
                                            if (conference_AutoInc5 > 0)
                                            {
                                                viewReservation.ReservationID = reservationID;
                                                viewReservation.ContactID = myDataBase.SQLGetId(myReader, 6);
                                                viewReservation.AccountID = nTA_Agent_AccountID;
                                                viewReservation.Room = "Conference";
                                                viewReservation.Name = GarletorAccount.GetName(nTA_Agent_AccountID);
                                                viewReservation.Group = "";
                                                viewReservation.ArrivalDate = dateArrival;
                                                viewReservation.DepartureDate = dateDepart;
                                                viewReservation.Balance = conference_AutoInc5;
                                                reservationList.Add(viewReservation);
                                            }
                                        }
                                        else
                                        {
                                            viewReservation.ReservationID = reservationID;
                                            viewReservation.ContactID = myDataBase.SQLGetId(myReader, 6);
                                            viewReservation.AccountID = nTA_Agent_AccountID;
                                            viewReservation.Room = "Conference";
                                            viewReservation.Name = GarletorAccount.GetName(nTA_Agent_AccountID);
                                            viewReservation.Group = "";
                                            viewReservation.ArrivalDate = dateArrival;
                                            viewReservation.DepartureDate = dateDepart;
                                            viewReservation.Balance = conference_AutoInc5;
                                            reservationList.Add(viewReservation);
                                        }
                                    }
                                    //SELECT Contact Data for that Conference                                           
                                    string mycontactInfoQuery = @"SELECT S.ContactID,S.AccountID FROM SxReservationBillAccounts S WHERE S.ReservationID=" + reservationID.SQLSetIdParm()
                       + " AND (S.ContactID IN (SELECT ContactID FROM " + SdlCache.GetSharedTableName("SdContacts") + @" C WHERE C.ContactID=S.ContactID) OR S.AccountID IN (SELECT AccountID FROM " + SdlCache.GetSharedTableName("SdAccounts") + @" A WHERE A.AccountID=S.AccountID))";

                                    myDataBase.CreateCommand(mycontactInfoQuery, null);
                                    using (DbDataReader myInnovReader = myDataBase.ExecuteReader())
                                    {
                                        while (myInnovReader.Read())
                                        {
                                            // An account ID in column 1 takes priority for the
                                            // name. Otherwise a positive contact ID in column 0 is
                                            // looked up, and the name is set only when the contact
                                            // is found, as Firstname " - " Lastname.
                                            if (myDataBase.SQLGetId(myInnovReader, 1) > 0)
                                            {
                                                viewReservation.Name = GarletorAccount.GetName(myDataBase.SQLGetId(myInnovReader, 1));
                                            }
                                            else
                                                if (myDataBase.SQLGetId(myInnovReader, 0) > 0)
                                                {
                                                    SdlContact myConatct = SdlContact.getContact(myDataBase.SQLGetId(myInnovReader, 0));
                                                    if (myConatct != null)
                                                    {
                                                        viewReservation.Name = myConatct.Firstname + " - " + myConatct.Lastname;
                                                    }
                                                }
                                            // Bill-account entries are added only when
                                            // zero-balance filtering is off, and always with
                                            // Balance 0, because no per-bill-account sum is
                                            // computed. AccountID is copied from column 1 as it
                                            // stands, so a contact-only bill account carries
                                            // whatever that column holds.
                                            if (!pZeroBalanceIsActive)
                                            {
                                                viewReservation.ReservationID = reservationID;
                                                viewReservation.ContactID = myDataBase.SQLGetId(myReader, 6);
                                                viewReservation.AccountID = myDataBase.SQLGetId(myInnovReader, 1);
                                                viewReservation.Room = "Conference";
                                                viewReservation.Group = "";
                                                viewReservation.ArrivalDate = dateArrival;
                                                viewReservation.DepartureDate = dateDepart;
                                                viewReservation.Balance = 0;
                                                reservationList.Add(viewReservation);
                                            }
                                        }
                                    }
                                    //END Contacr Data
                                }
                                else
                                {
                                    // The non-conference branch can emit up to four entries from
                                    // the first row: Other (7), Agent (8), Agent2 (9), then the
                                    // guest. Account entries carry ContactID -1, the product room
                                    // text and the reservation's group name.
                                    if (myDataBase.SQLGetId(myReader, 7) > 0)
                                    {
                                        if (pZeroBalanceIsActive)
                                        {
                                            if (conference_AutoInc3 > 0)
                                            {
                                                viewReservation.ReservationID = reservationID;
                                                viewReservation.ContactID = -1;
                                                viewReservation.AccountID = myDataBase.SQLGetId(myReader, 7);
                                                viewReservation.Room = roomType;
                                                viewReservation.Name = GarletorAccount.GetName(myDataBase.SQLGetId(myReader, 7));
                                                viewReservation.Group = group; ;
                                                viewReservation.ArrivalDate = dateArrival;
                                                viewReservation.DepartureDate = dateDepart;
                                                viewReservation.Balance = conference_AutoInc3;
                                                reservationList.Add(viewReservation);
                                            }
                                        }
                                        else
                                        {
                                            viewReservation.ReservationID = reservationID;
                                            viewReservation.ContactID = -1;
                                            viewReservation.AccountID = myDataBase.SQLGetId(myReader, 7);
                                            viewReservation.Room = roomType;
                                            viewReservation.Name = GarletorAccount.GetName(myDataBase.SQLGetId(myReader, 7));
                                            viewReservation.Group = group; ;
                                            viewReservation.ArrivalDate = dateArrival;
                                            viewReservation.DepartureDate = dateDepart;
                                            viewReservation.Balance = conference_AutoInc3;
                                            reservationList.Add(viewReservation);
                                        }
                                    }

                                    // Agent is skipped when it equals Other, so the same account
                                    // is not listed twice with two different sums.
                                    if (myDataBase.SQLGetId(myReader, 8) > 0 && (myDataBase.SQLGetId(myReader, 7) != myDataBase.SQLGetId(myReader, 8)))
                                    {
                                        if (pZeroBalanceIsActive)
                                        {
                                            if (conference_AutoInc5 > 0)
                                            {
                                                viewReservation.ReservationID = reservationID;
                                                viewReservation.ContactID = -1;
                                                viewReservation.AccountID = myDataBase.SQLGetId(myReader, 8);
                                                viewReservation.Room = roomType;
                                                viewReservation.Name = GarletorAccount.GetName(myDataBase.SQLGetId(myReader, 8));
                                                viewReservation.Group = group; ;
                                                viewReservation.ArrivalDate = dateArrival;
                                                viewReservation.DepartureDate = dateDepart;
                                                viewReservation.Balance = conference_AutoInc5;
                                                reservationList.Add(viewReservation);
                                            }
                                        }
                                        else
                                        {
                                            viewReservation.ReservationID = reservationID;
                                            viewReservation.ContactID = -1;
                                            viewReservation.AccountID = myDataBase.SQLGetId(myReader, 8);
                                            viewReservation.Room = roomType;
                                            viewReservation.Name = GarletorAccount.GetName(myDataBase.SQLGetId(myReader, 8));
                                            viewReservation.Group = group; ;
                                            viewReservation.ArrivalDate = dateArrival;
                                            viewReservation.DepartureDate = dateDepart;
                                            viewReservation.Balance = conference_AutoInc5;
                                            reservationList.Add(viewReservation);
                                        }

                                    }

                                    // Agent2 is listed only if it differs from both Other and
                                    // Agent. For example, with Other 12, Agent 12 and Agent2 30,
                                    // the entries are account 12 (column 14 sum) and account 30
                                    // (column 16 sum). Agent 12 is skipped because it equals
                                    // Other, and the guest entry follows.
                                    if (myDataBase.SQLGetId(myReader, 9) > 0 && (myDataBase.SQLGetId(myReader, 9) != myDataBase.SQLGetId(myReader, 7)) && (myDataBase.SQLGetId(myReader, 9) != myDataBase.SQLGetId(myReader, 8)))
                                    {
                                        if (pZeroBalanceIsActive)
                                        {
                                            if (conference_AutoInc7 > 0)
                                            {
                                                viewReservation.ReservationID = reservationID;
                                                viewReservation.ContactID = -1;
                                                viewReservation.AccountID = myDataBase.SQLGetId(myReader, 9);
                                                viewReservation.Room = roomType;
                                                viewReservation.Name = GarletorAccount.GetName(myDataBase.SQLGetId(myReader, 9));
                                                viewReservation.Group = group; ;
                                                viewReservation.ArrivalDate = dateArrival;
                                                viewReservation.DepartureDate = dateDepart;
                                                viewReservation.Balance = conference_AutoInc7;
                                                reservationList.Add(viewReservation);
                                            }
                                        }
                                        else
                                        {
                                            viewReservation.ReservationID = reservationID;
                                            viewReservation.ContactID = -1;
                                            viewReservation.AccountID = myDataBase.SQLGetId(myReader, 9);
                                            viewReservation.Room = roomType;
                                            viewReservation.Name = GarletorAccount.GetName(myDataBase.SQLGetId(myReader, 9));
                                            viewReservation.Group = group; ;
                                            viewReservation.ArrivalDate = dateArrival;
                                            viewReservation.DepartureDate = dateDepart;
                                            viewReservation.Balance = conference_AutoInc7;
                                            reservationList.Add(viewReservation);
                                        }
                                    }

                                    // The guest entry always closes the first row of a
                                    // non-conference reservation. It uses the column 13 sum for
                                    // the contact on that row and AccountID -1.
                                    if (pZeroBalanceIsActive)
                                    {
                                        if (conference_AutoInc1 > 0)
                                        {
                                            viewReservation.ReservationID = reservationID;
                                            viewReservation.ContactID = myDataBase.SQLGetId(myReader, 6);
                                            viewReservation.AccountID = -1;
                                            viewReservation.Room = roomType;
                                            viewReservation.Name = myDataBase.SQLGetString(myReader, 11).Trim() + " - " + myDataBase.SQLGetString(myReader, 12).Trim();
                                            viewReservation.Group = group; ;
                                            viewReservation.ArrivalDate = dateArrival;
                                            viewReservation.DepartureDate = dateDepart;
                                            viewReservation.Balance = conference_AutoInc1;
                                            reservationList.Add(viewReservation);
                                        }
                                    }
                                    else
                                    {
                                        viewReservation.ReservationID = reservationID;
                                        viewReservation.ContactID = myDataBase.SQLGetId(myReader, 6);
                                        viewReservation.AccountID = -1;
                                        viewReservation.Room = roomType;
                                        viewReservation.Name = myDataBase.SQLGetString(myReader, 11).Trim() + " - " + myDataBase.SQLGetString(myReader, 12).Trim();
                                        viewReservation.Group = group; ;
                                        viewReservation.ArrivalDate = dateArrival;
                                        viewReservation.DepartureDate = dateDepart;
                                        viewReservation.Balance = conference_AutoInc1;
                                        reservationList.Add(viewReservation);
                                    }
                                }
                            }
                            else
                            {
                                // Later rows of a reservation add only a guest entry for that
                                // row's contact, with that contact's own column 13 sum. The Name
                                // and Group set here are assigned again in both branches below, so
                                // the entry ends up with the contact's name and the reservation's
                                // group name even for conferences.
                                if (isconference)
                                {
                                    viewReservation.Group = "";
                                    viewReservation.Name = group;
                                }
                                else
                                {
                                    viewReservation.Name = myDataBase.SQLGetString(myReader, 11).Trim() + " - " + myDataBase.SQLGetString(myReader, 12).Trim();
                                }

                                if (pZeroBalanceIsActive)
                                {
                                    if (conference_AutoInc1 > 0)
                                    {
                                        viewReservation.ReservationID = reservationID;
                                        viewReservation.ContactID = myDataBase.SQLGetId(myReader, 6);
                                        viewReservation.AccountID = -1;
                                        viewReservation.Room = roomType;
                                        viewReservation.Name = myDataBase.SQLGetString(myReader, 11).Trim() + " - " + myDataBase.SQLGetString(myReader, 12).Trim();
                                        viewReservation.Group = group;
                                        viewReservation.ArrivalDate = dateArrival;
                                        viewReservation.DepartureDate = dateDepart;
                                        viewReservation.Balance = conference_AutoInc1;
                                        reservationList.Add(viewReservation);
                                    }
                                }
                                else
                                {
                                    viewReservation.ReservationID = reservationID;
                                    viewReservation.ContactID = myDataBase.SQLGetId(myReader, 6);
                                    viewReservation.AccountID = -1;
                                    viewReservation.Room = roomType;
                                    viewReservation.Name = myDataBase.SQLGetString(myReader, 11).Trim() + " - " + myDataBase.SQLGetString(myReader, 12).Trim();
                                    viewReservation.Group = group;
                                    viewReservation.ArrivalDate = dateArrival;
                                    viewReservation.DepartureDate = dateDepart;
                                    viewReservation.Balance = conference_AutoInc1;
                                    reservationList.Add(viewReservation);
                                }
                            }
                        }
                    }
                }
                // Entries follow the reader's row order, with each reservation's payers in the
                // branch order above.
                return reservationList;
            }
            catch (System.Exception ex)
            {
                // Any failure, including the inner bill-account query and the name lookups, is
                // wrapped under one message.
                throw new System.Exception("Could not find reservations", ex);
            }
        }

        /// <summary>
        /// Returns every bill-account link stored for pReservationID, whether or not it is a
        /// conference. The display text is the account name when AccountID is positive, otherwise
        /// the contact's name from SdlContact.GetNameSurname. With no links, the list is empty.
        /// </summary>
        public static List<BillAccount> GetConfBillAccounts(int pReservationID)
        {
            BillAccount cBillAccount = new BillAccount();
            List<BillAccount> colBillAccount = new List<BillAccount>();
            try
            {
                // The reservation ID is written into the SQL as a number rather than passed as a
                // parameter.
                string sQuery = "SELECT AccountID,ContactID FROM SxReservationBillAccounts WHERE ReservationID=" + pReservationID.ToString();
                using (IDatabase myDataBase = DatabaseHandler.GetDatabaseHandler(""))
                {
                    myDataBase.CreateCommand(sQuery, null);
                    using (DbDataReader myReader = myDataBase.ExecuteReader())
                    {
                        while (myReader.Read())
                        {
                            cBillAccount.AccountID = myDataBase.SQLGetId(myReader, 0);
                            cBillAccount.ContactID = myDataBase.SQLGetId(myReader, 1);
                            // The choice follows AccountID alone: a row with a positive AccountID
                            // shows the account name even if it also has a ContactID.
                            if (cBillAccount.AccountID > 0)
                                cBillAccount.DisplayText = GarletorAccount.GetName(cBillAccount.AccountID);
                            else
                                cBillAccount.DisplayText = SdlContact.GetNameSurname(cBillAccount.ContactID);
                            colBillAccount.Add(cBillAccount);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("Could not load Conf Bill Account", ex);
            }
            return colBillAccount;
        }

        /// <summary>
        /// Links a payer to this reservation instance through its mReservationID field, so the
        /// object must already carry the right reservation ID. A new LinkID is taken from
        /// SdlSequence for SxReservationBillAccounts. The method returns true when the insert
        /// reports at least one affected row.
        /// </summary>
        public Boolean AddConfBillAccount(BillAccount pBillAccount)
        {
            Boolean retValue = false;
            int ID = -1;
            try
            {
                string sQuery;
                using (IDatabase myDataBase = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    // The sequence value is fetched before the INSERT is built, so each call uses
                    // a new LinkID even if an identical ContactID and AccountID pair is already
                    // linked.
                    ID = SdlSequence.GetNextValue("SxReservationBillAccounts");
                    // All four IDs are formatted with SQLSetIdStr and written straight into the
                    // VALUES list in the column order LinkID, ReservationID, ContactID, AccountID.
                    sQuery = "INSERT INTO SxReservationBillAccounts (LinkID,ReservationID,ContactID,AccountID) VALUES (" + ID.SQLSetIdStr() + "," + mReservationID.SQLSetIdStr() + "," + pBillAccount.ContactID.SQLSetIdStr() + "," + pBillAccount.AccountID.SQLSetIdStr() + ")";
                    myDataBase.CreateCommand(sQuery, null);
                    retValue = (myDataBase.ExecuteNonQuery()) > 0;
                }
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("Could not save Bill Account", ex);
            }
            return retValue;
        }

        /// <summary>
        /// An account-only shortcut. It wraps the ID in a BillAccount with ContactID -1 and
        /// delegates to the overload below. Because that overload filters by AccountID only when it
        /// is positive, pAccountID 0 produces a delete filtered on ContactID=-1.
        /// </summary>
        public static bool RemoveConfBillAccount(int pAccountID, int pReservationID)
        {
            BillAccount pBillAccount = new BillAccount();
            pBillAccount.AccountID = pAccountID;
            pBillAccount.ContactID = -1;
            pBillAccount.DisplayText = "";
            return RemoveConfBillAccount(pBillAccount, pReservationID);
        }

        /// <summary>
        /// Delete Conf Bill Account
        /// </summary>
        /// <param name="pBillAccount"></param>
        /// <param name="pReservationID"></param>
        /// <returns result>true = successful; false = failure</returns>
        public static bool RemoveConfBillAccount(BillAccount pBillAccount, int pReservationID)
        {
            // Deletes by account when AccountID is positive, otherwise by contact. Every matching
            // link of the reservation is removed, so duplicates go together. The result is true
            // when at least one row was deleted.
            bool retValue = false;
            try
            {
                string sQuery = "DELETE FROM SxReservationBillAccounts WHERE ReservationID=" + pReservationID.ToString();
                if (pBillAccount.AccountID > 0)
                    sQuery += " AND AccountID=" + pBillAccount.AccountID.ToString();
                else
                    sQuery += " AND ContactID=" + pBillAccount.ContactID.ToString();
                using (IDatabase myDataBase = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    myDataBase.CreateCommand(sQuery, null);
                    retValue = (myDataBase.ExecuteNonQuery()) > 0;
                }
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("Could not delete Bill Account", ex);
            }
            return retValue;
        }

        /// <summary>
        /// Counts the active, not transferred and not cancelled accommodation transactions
        /// of a reservation at the active venue.
        /// </summary>
        /// <param name="pResID">The reservation identifier</param>
        /// <returns>the number of accommodation transactions</returns>
        public static int GetActiveAccomTransactions(int pResID)
        {
            // The string holds the joins to SdlProducts and SdlProductTypes as well as the WHERE
            // conditions, and is passed whole to Utils.CountRows with the table name. Only rows at
            // SdlCache.ActiveVenue are counted, so the same reservation can give a different count
            // when another venue is active.
            string sWhere = @" INNER JOIN SdlProducts ON SdTransactions.ProductID=SdlProducts.ProductID INNER JOIN SdlProductTypes ON SdlProducts.ProductTypeID=SdlProductTypes.ProductTypeID WHERE SdlProductTypes.ProductTypeType=" + ((int)Enums.eProductType.Accommodation).ToString() + " AND SdTransactions.ReservationID=" + pResID.ToString() + " AND SdTransactions.ProductID IS NOT NULL AND SdTransactions.VenueID=" + SdlCache.ActiveVenue.VenueID.ToString() + " AND SdTransactions.IsTransferred=" + DatabaseHandler.SQLBoolean(false) + " AND SdTransactions.Cancel_TransactionID IS NULL";
            return Utils.CountRows("SdTransactions", sWhere);
        }

        /// <summary>
        /// Clears CRS_GroupID and CRSFolio on SdReservations. pWhere is appended verbatim, so it
        /// must start with a space and its own WHERE, for example " WHERE ReservationID=5". With
        /// the default empty string, the update applies to every reservation row.
        /// </summary>
        public static void ResetCRSIDs(string pWhere = "")
        {
            string query = string.Empty;

            try
            {
                using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    query = @"UPDATE SdReservations SET CRS_GroupID = NULL, CRSFolio = NULL" +
                             pWhere;

                    DB.CreateCommand(query, null);
                    DB.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // The error is logged before being wrapped, so the log holds the original
                // exception even if the caller handles the wrapper.
                Utils.WriteLog(ex, Utils.LogType.ERROR);
                throw new Exception("Could not Update Reservation details", ex);
            }
        }


        /// <summary>
        /// Stores DateTime.MaxValue in AutoCancelDate and sets IsAutoCancel to pIsAutoCancel for
        /// one reservation. The result is true only if the update reports an affected row, so an
        /// unknown pResID returns false.
        /// </summary>
        public static bool CancelAutoCancelDate(int pResID, bool pIsAutoCancel)
        {
            bool retVal = false;
            string query = string.Empty;

            try
            {
                using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    query = @"UPDATE SdReservations SET AutoCancelDate=@AutoCancelDate, IsAutoCancel=" + DatabaseHandler.SQLBoolean(pIsAutoCancel) +
                             " WHERE ReservationID = " + pResID.ToString();

                    DB.CreateCommand(query, null);
                    // The date goes in as a typed parameter, while the flag and the reservation ID
                    // are literals in the SQL text.
                    DB.AddParameter("@AutoCancelDate", DbType.DateTime, DateTime.MaxValue, ParameterDirection.Input);
                    if (DB.ExecuteNonQuery() > 0)
                    {
                        retVal = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.ERROR);
                throw new Exception("Could not Update Reservation details", ex);
            }

            return retVal;
        }

        /// <summary>
        /// Reads the product of the first conference room reservation that belongs to a conference.
        /// </summary>
        /// <param name="pReservationID">The conference reservation identifier</param>
        /// <returns>The ProductID, or -1 if there is none</returns>
        public static int GetFirstVenueProductIDFromConference(int pReservationID)
        {
            int retVal = -1;
            try
            {
                // Looks among conference-room reservations whose Conf_ReservationID points to
                // pReservationID, and takes a single row's ProductID.
                string sQuery = @"SELECT TOP 1 ProductID FROM SdReservations WHERE IsConfRoom = " + DatabaseHandler.SQLBoolean(true) + " AND Conf_ReservationID = " + pReservationID.ToString();
                using (IDatabase myDataBase = DatabaseHandler.GetDatabaseHandler(""))
                {
                    myDataBase.CreateCommand(sQuery, null);
                    using (DbDataReader myReader = myDataBase.ExecuteReader())
                    {
                        // If no conference-room reservation is linked, nothing is read and -1 is
                        // returned.
                        if (myReader.Read())
                        {
                            retVal = myDataBase.SQLGetId(myReader, 0);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("Could not load the account details", ex);
            }
            return retVal;
        }

        /// <summary>
        /// Reads the name of the account that is responsible for payment of a reservation.
        /// </summary>
        /// <param name="pResID"></param>
        /// <returns>The account name, or an empty string</returns>
        public static string GetPayRespName(int pResID)
        {
            string retVal = "";
            try
            {
                // The payer name comes from the account in Agent_AccountID. Because of the inner
                // join, a reservation with no matching account returns no row, and the method
                // returns an empty string.
                string sQuery = @"SELECT A.Name FROM SdReservations INNER JOIN " + SdlCache.GetSharedTableName("SdAccounts") + @" A ON SdReservations.Agent_AccountID=A.AccountID WHERE ReservationID = " + pResID.ToString();
                using (IDatabase myDataBase = DatabaseHandler.GetDatabaseHandler(""))
                {
                    myDataBase.CreateCommand(sQuery, null);
                    using (DbDataReader myReader = myDataBase.ExecuteReader())
                    {
                        if (myReader.Read())
                        {
                            // A database null becomes an empty string, and any other value is
                            // trimmed.
                            retVal = myReader.IsDBNull(0) ? "" : myReader.GetString(0).Trim();
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("Could not load the account details", ex);
            }
            return retVal;
        }

        /// <summary>
        /// Reads the first name and last name of the main guest of a reservation.
        /// </summary>
        /// <param name="pResID"></param>
        /// <returns>The guest name, or an empty string</returns>
        public static string GetGuestName(int pResID)
        {
            string retVal = "";
            try
            {
                // First and last names are joined with one space in SQL, using the main guest from
                // SdReservations.ContactID. The result is an empty string when the reservation or
                // contact is missing or the joined value is null.
                string sQuery = @"SELECT (C.Firstname + ' ' + C.Lastname) FROM SdReservations R INNER JOIN " + SdlCache.GetSharedTableName("SdContacts") + @" C ON R.ContactID=C.ContactID WHERE R.ReservationID = " + pResID.ToString();
                using (IDatabase myDataBase = DatabaseHandler.GetDatabaseHandler(""))
                {
                    myDataBase.CreateCommand(sQuery, null);
                    using (DbDataReader myReader = myDataBase.ExecuteReader())
                    {
                        if (myReader.Read())
                        {
                            retVal = myReader.IsDBNull(0) ? "" : myReader.GetString(0).Trim();
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("Could not load the guest details", ex);
            }
            return retVal;
        }

        /// <summary>
        /// Sets the responsiblity of all reservation in one conference
        /// </summary>
        /// <param name="pConfID"></param>
        /// <param name="pPayRespAccountID"></param>
        /// <param name="pPayRespContactID"></param>
        /// <param name="pBookContactID"></param>
        public static void SetAllPayRespID(int pConfID, int pPayRespAccountID, int pPayRespContactID, int pBookContactID)
        {
            // Applies one payer to every reservation whose Conf_ReservationID equals pConfID.
            // Agent_AccountID and Payment_ContactID are always overwritten. ContactID changes only
            // when pPayRespAccountID is negative: for example, -1 also writes pBookContactID,
            // while 0 leaves ContactID as it was.
            string query = "";

            try
            {
                query = "UPDATE SdReservations SET Agent_AccountID=" + pPayRespAccountID.SQLSetIdStr() +
                          ",Payment_ContactID=" + pPayRespContactID.SQLSetIdStr();
                if(pPayRespAccountID < 0)
                    query+=",ContactID=" + pBookContactID.SQLSetIdStr();
                query+=" WHERE Conf_ReservationID=" + pConfID.ToString();


                using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    DB.CreateCommand(query, null);
                    // The affected row count is ignored, so a conference with no linked
                    // reservations returns without error.
                    DB.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // Logged at EXCEPTION level before being wrapped, whereas the reset and
                // auto-cancel updates above log at ERROR.
                Utils.WriteLog(ex, Utils.LogType.EXCEPTION);
                throw new Exception("Could not change the reservation responsibility", ex);
            }
        }

        /// <summary>
        /// Updates the Internet Checked(IntChecked) column for several reservations
        /// </summary>
        /// <param name="pResIDs"></param>
        /// <param name="pActiveUserID"></param>
        public static bool SetWebChecked(List<int> pResIDs, int pActiveUserID)
        {
            // An empty list returns false without touching the database. The check runs before the
            // try block, so a null list throws directly instead of being wrapped.
            if (pResIDs.Count <= 0) return false;
            bool retVal = false;
            try
            {
                // Builds a literal IN list from the IDs in input order. For example, [4, 9, 15]
                // becomes " WHERE ReservationID IN ( 4 , 9 , 15 )". Duplicate IDs are written more
                // than once, which the IN test treats as one.
                string sql = "UPDATE SdReservations SET IntChecked=" + DatabaseHandler.SQLBoolean(true) + " WHERE ReservationID IN ( ";
                for (int i = 0; i < pResIDs.Count; i++)
                {
                    if (i > 0)
                        sql += " , ";
                    sql += pResIDs[i];
                }
                sql += " )";
                using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    DB.CreateCommand(sql, null);
                    // The result is true when at least one reservation was updated, even if some
                    // IDs matched no row.
                    retVal = (DB.ExecuteNonQuery() > 0);
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.EXCEPTION);
                throw new Exception("Could not change the web reservations", ex);
            }

            // One activity entry is written per input ID, and only after a successful update with
            // a positive user ID. This runs outside the try block, so a logging failure reaches
            // the caller unwrapped after the update has already been committed by ExecuteNonQuery.
            if (retVal == true && pActiveUserID > 0)
            {
                foreach (int resID in pResIDs)
                {
                    SdlActivityLog.AddActivity(string.Format("User removed folio #{0} from reservation manager.", resID),Enums.ActivityCategory.System,-1,pActiveUserID);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Updates the Internet Checked(IntChecked) column for a reservation
        /// </summary>
        /// <param name="pResID"></param>
        public static void SetWebChecked(int pResID)
        {
            // The single-reservation form returns nothing and ignores the affected row count, so
            // an unknown ID is not reported.
            string query = "";

            try
            {
                using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    query = "UPDATE SdReservations SET IntChecked=" + DatabaseHandler.SQLBoolean(true) +
                              " WHERE ReservationID=" + pResID.ToString();

                    DB.CreateCommand(query, null);
                    DB.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.EXCEPTION);
                throw new Exception("Could not change the web reservation", ex);
            }
        }
    }
}
