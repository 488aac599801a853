/*
 * Reads reservation data from the database, both for a filtered reservation list and for
 * single-value lookups about one reservation, product or contact. LoadOnlineReservations builds
 * one SQL batch from a filter struct and runs it with parameters for the date range, the search
 * text and today's date. The batch can start with a temp table of contact full names for text
 * search. Each row is then mapped by column position into a ReservationManagementStruct, and
 * derived fields such as days to arrival, the auto-cancel countdown, the stay length and the
 * balance are worked out in C#. The other static methods run one short query each, either through
 * their own database handler or through Utils.CountRows, and return a flag, a date or an ID.
 * GetContactDisplayName is the only instance member: it searches the loaded mContacts list before
 * it queries by ID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlTypes;
using System.Linq;
using System.Runtime.InteropServices;

using SBase;
using DatabaseHandlers.DatabaseInterface;
using DatabaseHandlers;

namespace BelraBex
{
    public partial class SdhReservation
    {
        #region Static Functions

        /// <summary>
        /// Builds the list shown for reservation management from the filter: conference or not, a
        /// date window on arrival or creation date, channel, status, account, search text and
        /// whether cancelled rows are excluded. Each WHERE part is appended as text, and the values
        /// that come from the user go in as parameters. Rows come back newest-created first. Any
        /// failure is logged and rethrown wrapped in a general Exception, so callers get either the
        /// full list or an exception, never a partial list.
        /// </summary>
        public static List<Structs.ReservationManagementStruct> LoadOnlineReservations(Structs.ReservationManagementFilterStruct pFilterData)
        {
            string lSql = string.Empty;
            List<Structs.ReservationManagementStruct> lReservationList = new List<Structs.ReservationManagementStruct>();
            Structs.ReservationManagementStruct lReservationListElement = new Structs.ReservationManagementStruct();
            int lReservationStatus = 0;

            try
            {
                // The value -1 means the search is text. A query made only of digits becomes a
                // number, so "123" gives 123 and "12a" stays -1. A digit string too long for an
                // int makes Convert.ToInt32 throw; the empty catch swallows that, the value stays
                // -1, and the query is searched as text. A query of "0" gives 0, which picks
                // neither the text branch nor the number branch below, so only the web number
                // match applies.
                int lSearchID = -1;
                if (!string.IsNullOrEmpty(pFilterData.SearchQuery))
                {
                    if (pFilterData.SearchQuery.All(char.IsDigit))
                    {
                        try { lSearchID = Convert.ToInt32(pFilterData.SearchQuery); }
                        catch { }
                    }
                }


                //Create Temp table to join on 
                if (!string.IsNullOrEmpty(pFilterData.SearchQuery) && lSearchID < 0)
                {
                    // Only a text search needs this temp table. It holds "First Last" for every
                    // contact, and ISNULL turns a missing first or last name into an empty string,
                    // so the concatenation is not NULL and can still be matched with LIKE. The
                    // table is created and filled in the same batch as the SELECT below, so it
                    // exists when the name subquery runs. It is dropped at the end of the batch.
                    lSql = "CREATE TABLE #Temp(Name varchar(500),ContactID INT) INSERT INTO #Temp SELECT ISNULL(C.FirstName,'') + ' ' + ISNULL(C.Lastname,''),ContactID FROM " + SdlCache.GetSharedTableName("SdContacts") + " C (NOLOCK) ";
                }

                // Callers read the columns of this SELECT by position, so adding or reordering a
                // column shifts every index from that point on. Positions 0-4 are the IDs and
                // dates, 5 and 6 are the guest and booked-by names, 13 is the sum of non-cancelled
                // payment transactions whose effective date is after the bank date, 17 is the
                // computed overdue flag, 18-22 are the document flags, 24-25 are the balances and
                // 47 (CardType) is last. The group clause keeps non-group rows, a group's own
                // master row when it is the charge master, and group members that are not the
                // charge master.
                lSql += "SELECT R.ReservationID,R.WebResNumber,R.DateArrival,R.DateDepart,R.DateCreated," + //0
                "(SELECT C.FirstName + ' ' + C.Lastname FROM " + SdlCache.GetSharedTableName("SdContacts") + " C (NOLOCK) WHERE C.ContactID=R.ContactID)," + //Guest Name //5
                "(SELECT A.Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " A (NOLOCK) WHERE A.AccountID=R.Other_AccountID)," + //Booked By Name
                "R.ChannelID,R.Adults,(R.Child1 + R.Child2 + R.Child3),R.AccomodationTotal,R.ReservationStatusID," +
                "R.DepositAmount,(SELECT SUM(T.Amount) FROM SdTransactions T WHERE T.ReservationID = R.ReservationID AND T.PaymentTypeID IS NOT NULL AND T.DateEffective > T.BankDate AND T.Cancel_TransactionID IS NULL),R.HasVirtualCardPayment,R.VCCCardNumber,R.DepositDate," +
                "CAST((CASE WHEN (R.IsActive=" + DatabaseHandler.SQLBoolean(true) + " AND R.ReservationStatusID=" + ((int)Enums.ReservationStatusConsts.Pending).ToString() + " AND R.DepositDate<@DepositDate) THEN " + DatabaseHandler.SQLBoolean(true) + " ELSE " + DatabaseHandler.SQLBoolean(false) + " END) as bit) as DepositOverdue," + //Deposit Overdue
                "(SELECT RD.DepositInvoiceSent FROM ReservationDocuments RD WHERE RD.ReservationID=R.ReservationID),(SELECT RD.ConfirmationSent FROM ReservationDocuments RD WHERE RD.ReservationID = R.ReservationID),(SELECT RD.eGuestSent FROM ReservationDocuments RD WHERE RD.ReservationID = R.ReservationID),(SELECT RD.AutoCancelWarningSent FROM ReservationDocuments RD WHERE RD.ReservationID = R.ReservationID),(SELECT RD.eGuestRecieved FROM ReservationDocuments RD WHERE RD.ReservationID = R.ReservationID)," + //Sent
                "R.Group_ReservationID,R.BalanceGuest,R.BalanceCompany,CAST(CASE WHEN (CancelReason IS NULL AND Cancel_UserID IS NULL) THEN " + DatabaseHandler.SQLBoolean(false) + " ELSE " + DatabaseHandler.SQLBoolean(true) + " END AS BIT) AS IsCancelled,R.VCCMaxAmount,R.VCCChargedAmount,R.VCCSeriesCode,(SELECT C.EmailAddress FROM " + SdlCache.GetSharedTableName("SdContacts") + " C (NOLOCK) WHERE C.ContactID=R.ContactID) AS GuestEmail,R.ContactID,R.Agent_AccountID," +
                "R.Other_AccountID,R.VCCExpireDate,R.VCCChargeStartDate,R.VCCChargeEndDate,(SELECT COUNT(LogEntryID) FROM SdReservationCorrespondenceLog RC WHERE RC.ReservationID=R.ReservationID),R.Is24Hours,R.StartTime,R.EndTime,(SELECT RD.DepositInvoiceDateSent FROM ReservationDocuments RD WHERE RD.ReservationID=R.ReservationID),(SELECT RD.ConfirmationDateSent FROM ReservationDocuments RD WHERE RD.ReservationID=R.ReservationID),(SELECT RD.eGuestDateSent FROM ReservationDocuments RD WHERE RD.ReservationID=R.ReservationID),(SELECT RD.eGuestDateRecieved FROM ReservationDocuments RD WHERE RD.ReservationID=R.ReservationID)," +
                "(SELECT X.PreCheckInSent FROM SxReservationContacts X WHERE X.ReservationID=R.ReservationID AND R.ContactID=X.ContactID),(SELECT X.PreCheckIn FROM SxReservationContacts X WHERE X.ReservationID=R.ReservationID AND R.ContactID=X.ContactID)," +
                "R.CardType " + //47
                "FROM SdReservations R WITH (NOLOCK) WHERE R.IntChecked=" + DatabaseHandler.SQLBoolean(false) + " AND ((R.Group_ReservationID IS NOT NULL AND R.Group_ReservationID=R.ReservationID AND ChargeMaster=" + DatabaseHandler.SQLBoolean(true) + ") OR (R.Group_ReservationID IS NULL) OR " +
                " (R.Group_ReservationID IS NOT NULL AND ChargeMaster=" + DatabaseHandler.SQLBoolean(false) + ")) AND R.IsConference=" + DatabaseHandler.SQLBoolean(pFilterData.ConferenceOnly);

                // Start is midnight of the start day and end is midnight after the end day, so
                // the whole end day is included for a time-bearing column.
                if (pFilterData.ByArrival)
                {
                    lSql += " AND (R.DateArrival<@EndDate AND R.DateArrival>=@StartDate)";
                }
                else
                {
                    lSql += " AND (R.DateCreated<@EndDate AND R.DateCreated>=@StartDate)";
                }

                // A negative ChannelID applies no channel filter. A ChannelID of 0 selects
                // reservations that have neither a web number nor a channel. A positive ChannelID
                // requires a web number and a matching channel. For NightsBridgeWs, a web number
                // containing "NB " also counts as a match even when ChannelID differs.
                if (pFilterData.ChannelID >= 0)
                {
                    if (pFilterData.ChannelID == 0)
                    {
                        lSql += " AND R.WebResNumber IS NULL AND R.ChannelID IS NULL";
                    }
                    else
                    {
                        lSql += " AND R.WebResNumber IS NOT NULL";
                        if (pFilterData.ChannelID == (int)Enums.WebResChannels.NightsBridgeWs)
                        {
                            lSql += " AND ((R.ChannelID = " + pFilterData.ChannelID.ToString() + ") OR (R.WebResNumber LIKE '%NB %'))";
                        }
                        else if (pFilterData.ChannelID > 0)
                        {
                            lSql += " AND R.ChannelID = " + pFilterData.ChannelID.ToString();
                        }
                    }
                }

                // A negative status means both Pending and Confirmed rows are shown. A
                // non-negative value filters on that exact status. Enum.ToObject does not check
                // the value, and the cast back to int returns the same number, so an integer with
                // no named member still goes into the SQL unchanged.
                if (pFilterData.ReservationStatusID < 0)
                {
                    lSql += " AND (R.ReservationStatusID=" + ((int)Enums.ReservationStatusConsts.Pending).ToString() + " OR R.ReservationStatusID=" + ((int)Enums.ReservationStatusConsts.Confirmed).ToString() + ")";
                }
                else
                {
                    Enums.ReservationStatusConsts lResStatus = (Enums.ReservationStatusConsts)Enum.ToObject(typeof(Enums.ReservationStatusConsts), pFilterData.ReservationStatusID);
                    lSql += " AND R.ReservationStatusID=" + ((int)lResStatus).ToString();
                }

                // A positive AccountID filters on Other_AccountID, and -2 selects rows with no
                // such account. Any other value, such as 0 or -1, applies no account filter.
                if (pFilterData.AccountID > 0)
                {
                    lSql += " AND R.Other_AccountID=" + pFilterData.AccountID.ToString();
                }
                else if (pFilterData.AccountID == -2)
                {
                    lSql += " AND R.Other_AccountID IS NULL";
                }

                // The web number is always matched against the wrapped search text. A text search
                // also matches guest names through #Temp and account names. A positive number also
                // matches on equality with the reservation ID, the adult count, the children total
                // or the accommodation total, so searching "2" also returns every reservation with
                // two adults.
                if (!string.IsNullOrEmpty(pFilterData.SearchQuery))
                {
                    lSql += " AND ((R.WebResNumber LIKE @SearchValue)";
                    if (lSearchID < 0) { lSql += " OR (R.ContactID IN ( SELECT ContactID FROM #Temp (nolock) WHERE Name  LIKE @SearchValue)) OR (R.Other_AccountID IN (SELECT AccountID FROM " + SdlCache.GetSharedTableName("SdAccounts") + " (nolock) WHERE NAME LIKE @SearchValue))"; }
                    else if (lSearchID > 0) { lSql += " OR (R.ReservationID  = @SearchInt) OR (R.Adults  = @SearchInt) OR ((R.Child1 + R.Child2 + R.Child3)  = @SearchInt) OR (R.AccomodationTotal  = @SearchInt)"; }
                    lSql += ")";
                }

                if (pFilterData.ExcludeCanceledReservations)
                {
                    lSql += " AND (R.IsActive=" + DatabaseHandler.SQLBoolean(true) + ")";
                }

                // ORDER BY has to belong to the SELECT, so it is appended before the DROP
                // statement that follows.
                lSql += " ORDER BY R.DateCreated DESC";

                //drop the temp table
                if (!string.IsNullOrEmpty(pFilterData.SearchQuery) && lSearchID < 0)
                {
                    lSql += " Begin Drop Table #Temp End";
                }

                // All five parameters are added every time, even when the SQL built above does not
                // reference some of them.
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(lSql);
                    db.AddParameter("@StartDate", DbType.DateTime, pFilterData.StartDate.Date, ParameterDirection.Input);
                    // One day is added to the end date so that the end day is included under the
                    // exclusive less-than in the date clause. For example, an EndDate of day D at
                    // any time of day becomes midnight starting day D+1.
                    db.AddParameter("@EndDate", DbType.DateTime, pFilterData.EndDate.Date.AddDays(1), ParameterDirection.Input);
                    db.AddParameter("@SearchInt", DbType.Int32, lSearchID, ParameterDirection.Input);
                    // The percent signs turn LIKE into a substring match, so "smi" finds "Smith"
                    // as well as web numbers containing "smi".
                    db.AddParameter("@SearchValue", DbType.String, "%" + pFilterData.SearchQuery + "%", ParameterDirection.Input);
                    // Today at midnight is the cutoff. A deposit due today counts as overdue only
                    // from tomorrow, because the SQL test is a strict less-than.
                    db.AddParameter("@DepositDate", DbType.DateTime, DateTime.Now.Date, ParameterDirection.Input);

                    using (DbDataReader reader = db.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            lReservationListElement = new Structs.ReservationManagementStruct();
                            lReservationListElement.ReservationID = db.SQLGetId(reader, 0);
                            lReservationListElement.WebNo = db.SQLGetString(reader, 1);
                            lReservationListElement.Arrive = db.SQLGetDateTime(reader, 2);
                            lReservationListElement.Depart = db.SQLGetDateTime(reader, 3);
                            lReservationListElement.DateCreated = db.SQLGetDateTime(reader, 4);

                            // This counts calendar days between today and the arrival date,
                            // because both sides use .Date. Arrival in three days gives 3, arrival
                            // today gives 0, and an arrival yesterday gives -1.
                            lReservationListElement.DaysToArrival = (lReservationListElement.Arrive.Date - DateTime.Now.Date).Days;

                            lReservationListElement.Guest = db.SQLGetString(reader, 5);
                            lReservationListElement.BookedBy = db.SQLGetString(reader, 6);
                            lReservationListElement.ChannelID = db.SQLGetId(reader, 7);
                            // These two columns are read straight from the reader instead of
                            // through the SQLGet helpers. They must therefore be non-null 16-bit
                            // values, or GetInt16 throws and the whole load fails.
                            lReservationListElement.Adults = reader.GetInt16(8);
                            lReservationListElement.Children = reader.GetInt16(9);

                            lReservationStatus = db.SQLGetId(reader, 11);
                            lReservationListElement.ReservationStatusID = lReservationStatus;
                            lReservationListElement.DepositRequired = db.SQLGetDecimal(reader, 12);
                            lReservationListElement.DepositPaid = db.SQLGetDecimal(reader, 13);
                            lReservationListElement.HasVirtualCardPayment = db.SQLGetBoolean(reader, 14);
                            lReservationListElement.VirtualCC_CardNumber = db.SQLGetString(reader, 15);
                            lReservationListElement.DepositDate = db.SQLGetDateTime(reader, 16);
                            lReservationListElement.DepositOverdue = db.SQLGetBoolean(reader, 17);
                            lReservationListElement.DepositInvoiceSent = db.SQLGetBoolean(reader, 18);
                            lReservationListElement.ConfirmationSent = db.SQLGetBoolean(reader, 19);
                            lReservationListElement.eGuestSent = db.SQLGetBoolean(reader, 20);
                            lReservationListElement.AutoCancelWarningSent = db.SQLGetBoolean(reader, 21);
                            lReservationListElement.eGuestRecieved = db.SQLGetBoolean(reader, 22);

                            lReservationListElement.GroupReservationID = db.SQLGetId(reader, 23);

                            // When either stored balance is NULL, the total is recalculated from
                            // transactions with an extra call for this one reservation. Otherwise
                            // the two stored balances are added, for example 300.00 guest plus
                            // 150.00 company gives 450.00.
                            if (reader.IsDBNull(24) || reader.IsDBNull(25))
                            {
                                decimal lAmount = SdhTransaction.CalcReservationBalance(lReservationListElement.ReservationID);
                                lReservationListElement.Total = lAmount;
                            }
                            else
                            {
                                decimal lBalanceGuest = reader.GetDecimal(24);
                                decimal lBalanceCompany = reader.GetDecimal(25);
                                lReservationListElement.Total = lBalanceGuest + lBalanceCompany;
                            }

                            lReservationListElement.IsCancelled = db.SQLGetBoolean(reader, 26);

                            lReservationListElement.VirtualCC_MaxAmount = db.SQLGetDecimal(reader, 27);
                            lReservationListElement.VirtualCC_ChargedAmount = db.SQLGetDecimal(reader, 28);

                            lReservationListElement.VirtualCC_CVV = db.SQLGetString(reader, 29);
                            // CardType is the last selected column, at position 47, so it is read
                            // out of positional order here.
                            lReservationListElement.CardType = db.SQLGetString(reader, 47);
                            lReservationListElement.GuestEmail = db.SQLGetString(reader, 30);
                            lReservationListElement.ContactID = db.SQLGetId(reader, 31);
                            lReservationListElement.PayByAccID = db.SQLGetId(reader, 32);
                            lReservationListElement.BookedByAccID = db.SQLGetId(reader, 33);

                            String lExpiryDt;
                            lExpiryDt = db.SQLGetString(reader, 34);
                            lReservationListElement.VirtualCC_ExpireMonth = "";
                            lReservationListElement.VirtualCC_ExpireYear = "";

                            // The expiry value is split only when it has exactly four characters:
                            // the first two go to the month and the last two to the year, so
                            // "0927" gives "09" and "27". Any other length leaves both fields as
                            // the empty strings set above.
                            if (!string.IsNullOrEmpty(lExpiryDt))
                            {
                                if (lExpiryDt.Length == 4)
                                {
                                    lReservationListElement.VirtualCC_ExpireMonth = lExpiryDt.Substring(0, 2);
                                    lReservationListElement.VirtualCC_ExpireYear = lExpiryDt.Substring(2);
                                }
                            }
                            lReservationListElement.VirtualCC_ChargeStartDate = db.SQLGetDateTime(reader, 35);
                            lReservationListElement.VirtualCC_ChargeEndDate = db.SQLGetDateTime(reader, 36);

                            // Auto-cancel settings are loaded again for every row. When
                            // ByCreatedDate is set, the deadline is the creation time plus
                            // CancelDays; otherwise it is the arrival minus CancelDays.
                            // TimeSpan.Days drops the part of a day left over, so with CancelDays
                            // 7, a reservation created two days ago at 15:00 has a deadline 5 days
                            // 15 hours away and shows 5.
                            AutoCancelReservations lACS = AutoCancelReservations.StaticLoad();
                            if (lACS.ByCreatedDate)
                            {
                                DateTime lCancelDate = lReservationListElement.DateCreated.AddDays(lACS.CancelDays);
                                lReservationListElement.AutoCancelDaysRemaining = (lCancelDate - DateTime.Now.Date).Days;
                            }
                            else
                            {
                                DateTime lCancelDate = lReservationListElement.Arrive.AddDays(-lACS.CancelDays);
                                lReservationListElement.AutoCancelDaysRemaining = (lCancelDate - DateTime.Now.Date).Days;
                            }

                            // A deadline that has already passed is shown as 0 instead of as a
                            // negative count.
                            if (lReservationListElement.AutoCancelDaysRemaining < 0)
                                lReservationListElement.AutoCancelDaysRemaining = 0;

                            lReservationListElement.CorrespondenceSentTotal = db.SQLGetId(reader, 37);

                            // For 24-hour bookings, the length is the number of days between
                            // departure and arrival as text, for example "3". Any time part can
                            // make it fractional, for example "2.5". Otherwise the StartTime and
                            // EndTime strings are parsed as TimeSpans. For example, "09:00" to
                            // "11:30" gives 02:30, which is formatted as "02H 30" and ends as "02H
                            // 30M". If either time is missing, ReservationLength is left unset.
                            if (db.SQLGetBoolean(reader, 38))
                            {
                                lReservationListElement.ReservationLength = (lReservationListElement.Depart - lReservationListElement.Arrive).TotalDays.ToString();
                            }
                            else
                            {
                                string lStart = "";
                                string lEnd = "";

                                if (!reader.IsDBNull(39))
                                {
                                    lStart = db.SQLGetString(reader, 39);
                                }

                                if (!reader.IsDBNull(40))
                                {
                                    lEnd = db.SQLGetString(reader, 40);
                                }

                                if (!string.IsNullOrEmpty(lStart) && !string.IsNullOrEmpty(lEnd))
                                {
                                    TimeSpan lSpan = TimeSpan.Parse(lEnd).Subtract(TimeSpan.Parse(lStart));
                                    string lLength = lSpan.ToString(@"hh\:mm").Replace(":", "H ");

                                    lReservationListElement.ReservationLength = lLength + "M";
                                }
                            }
                            lReservationListElement.Pax = lReservationListElement.Adults + lReservationListElement.Children;

                            // A sent date is read only when its flag is true. Otherwise it takes
                            // SqlDateTime.MinValue, the smallest value a SQL Server datetime can
                            // hold, which acts as the not-sent value. The pre-check-in dates below
                            // are read directly, with no flag check.
                            lReservationListElement.DepositInvoiceSentDate = lReservationListElement.DepositInvoiceSent ? db.SQLGetDateTime(reader, 41) : SqlDateTime.MinValue.Value;
                            lReservationListElement.ConfirmationSentDate = lReservationListElement.ConfirmationSent ? db.SQLGetDateTime(reader, 42) : SqlDateTime.MinValue.Value;
                            lReservationListElement.EGuestSentDate = lReservationListElement.eGuestSent ? db.SQLGetDateTime(reader, 43) : SqlDateTime.MinValue.Value;
                            lReservationListElement.EGuestReceivedDate = lReservationListElement.eGuestRecieved ? db.SQLGetDateTime(reader, 44) : SqlDateTime.MinValue.Value;
                            lReservationListElement.PreCheckInSentDate = db.SQLGetDateTime(reader, 45);
                            lReservationListElement.PreCheckInReceiveDate = db.SQLGetDateTime(reader, 46);

                            lReservationList.Add(lReservationListElement);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // The error is logged before it is wrapped. The message wording is shared with
                // CheckCCReported, so the inner exception is the only thing that shows which query
                // failed.
                Utils.WriteLog(exc, Utils.LogType.Error);
                throw new Exception("Could not get the reservation status", exc);
            }
            return lReservationList;
        }

        /// <summary>
        /// Builds a query for active, pending reservations arriving today or later, excluding
        /// conference rooms, with the same group filter as LoadOnlineReservations and a conference
        /// flag taken from pForConference. When pOnlyOutstanding is set, it also keeps only rows
        /// whose deposit date is before today.
        /// </summary>
        public static List<int> GetReservationsWithOutstandingDeposits(bool pForConference, bool pOnlyOutstanding)
        {
            List<int> lResIDs = new List<int>();
            try
            {
                String lSql = "SELECT  SdReservations.ReservationID," +
                              "(SELECT " + SdlCache.GetSharedTableName("SdAccounts") + ".Name FROM " +
                                       " " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID = SdReservations.Agent_AccountID)," +
                              "(SELECT (" + SdlCache.GetSharedTableName("SdContacts") + ".Firstname + ' ' + " + SdlCache.GetSharedTableName("SdContacts") + ".Lastname) FROM " +
                                       "" + SdlCache.GetSharedTableName("SdContacts") + " WHERE " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID = SdReservations.ContactID)," +
                              "SdReservations.GroupName," +
                              "SdReservations.DateArrival," +
                              "SdReservations.DateDepart," +
                              "SdReservations.DateCreated," +
                              "(SELECT SUM(SdTransactions.Amount) FROM SdTransactions  WHERE " + SdlCache.GetIsDepositString("SdTransactions") + " AND " +
                              "PaymentTypeID IS NOT NULL AND " +
                              "SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.ReservationID = SdReservations.ReservationID)," +
                              "SdReservations.DepositAmount," +
                              "SdReservations.DepositDate " +
                              "FROM SdReservations  WHERE SdReservations.IsActive=" + DatabaseHandler.SQLBoolean(true) + " AND SdReservations.DateArrival>=@DateArrival AND " +
                              "SdReservations.ReservationStatusID=" + ((int)Enums.ReservationStatusConsts.Pending).ToString() + " AND " +
                              "SdReservations.IsConfRoom=" + DatabaseHandler.SQLBoolean(false) +
                              " AND ((SdReservations.Group_ReservationID IS NOT NULL AND SdReservations.Group_ReservationID=SdReservations.ReservationID AND ChargeMaster=" + DatabaseHandler.SQLBoolean(true) + ") OR (SdReservations.Group_ReservationID IS NULL) OR" +
                              " (SdReservations.Group_ReservationID IS NOT NULL AND ChargeMaster=" + DatabaseHandler.SQLBoolean(false) + ")) " +
                              "AND SdReservations.IsConference=" + DatabaseHandler.SQLBoolean(pForConference);

                if (pOnlyOutstanding)
                {
                    lSql += " AND SdReservations.DepositDate<@DepositDate";
                }

                lSql += " ORDER BY SdReservations.DateArrival";

                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(lSql);

                    db.AddParameter("@DateArrival", DbType.DateTime, DateTime.Today.Date, ParameterDirection.Input);
                    // @DepositDate is added only when its clause was appended, so the parameter
                    // list always matches the SQL text.
                    if (pOnlyOutstanding)
                    {
                        db.AddParameter("@DepositDate", DbType.DateTime, DateTime.Today.Date, ParameterDirection.Input);
                    }

                    using (DbDataReader reader = db.ExecuteReader())
                    {
                        while (reader.Read())
                        {

                        }
                    }
                }
            }
            catch (Exception)
            {
                // A bare throw rethrows the exception with its original stack trace.
                throw;
            }
            return lResIDs;
        }

        /// <summary>
        /// Looks up the CCReported flag for a web reservation number within the active venue. A
        /// null number is sent as an empty string. When no row matches, the result is false; when
        /// several rows match, only the first one read is used.
        /// </summary>
        public static bool CheckCCReported(string pWebresNumber)
        {
            bool lRes = false;
            try
            {
                string lSql = "SELECT CCReported FROM SdReservations WHERE WebResNumber = @WRNo AND VenueID = " + SdlCache.ActiveVenue.VenueID;
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(lSql);
                    db.AddParameter("@WRNo", DbType.String, pWebresNumber ?? string.Empty, ParameterDirection.Input);

                    using (DbDataReader reader = db.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            lRes = db.SQLGetBoolean(reader, 0);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                Utils.WriteLog(exc, Utils.LogType.Error);
                throw new Exception("Could not get the reservation status", exc);
            }
            return lRes;
        }

        public static bool CheckRefund(int pResID)
        {
            // The clause joins transactions to reservations, keeps non-cancelled transactions of
            // this reservation posted to the active venue's account, and ends in HAVING
            // SUM(Amount) <> 0. The method returns true only when CountRows reports a row for that
            // clause.
            String lWhereClause = " INNER JOIN SdReservations AS SdReservations ON SdReservations.ReservationID=SdTransactions.ReservationID WHERE SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.AccountID=" + SdlCache.ActiveVenue.AccountID.ToString() +
                                  " AND SdTransactions.ReservationID=" + pResID.ToString() +
                                  " HAVING SUM(SdTransactions.Amount) <> 0";

            return (SBase.Utils.CountRows("SdTransactions", lWhereClause) > 0);
        }
        
        /// <summary>
        /// Returns true when the reservation has at least one non-cancelled transaction, and false
        /// when CountRows reports zero or fewer.
        /// </summary>
        public static bool checkGroupResCharges(int pResID)
        {
            bool lRes = true;
            if (SBase.Utils.CountRows("SdTransactions", $" WHERE ReservationID={pResID} AND Cancel_TransactionID IS NULL") <= 0)
                lRes = false;
            return lRes;
        }

        /// <summary>
        /// Returns true when the contact has any active reservation at all. That includes the
        /// reservation currently being worked on, if it is active.
        /// </summary>
        public static bool CheckReturningGuest(int pContactID)
        {
            bool lRes = true;
            if (SBase.Utils.CountRows("SdReservations", " WHERE ContactID=" + pContactID.ToString() + " AND IsActive=" + DatabaseHandler.SQLBoolean(true)) <= 0)
                lRes = false;
            return lRes;
        }

        /// <summary>
        /// Returns the stored departure date of the reservation. When no row is found or the column
        /// is NULL, it returns the current time, so callers cannot tell a missing reservation from
        /// a real departure.
        /// </summary>
        public static DateTime GetDepartureDate(int pResID)
        {
            DateTime lDate = DateTime.Now;
            try
            {
                String lSql = "SELECT DateDepart FROM SdReservations WHERE ReservationID=" + pResID.ToString();
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(lSql);
                    using (DbDataReader reader = db.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            lDate = reader.IsDBNull(0) ? DateTime.Now : reader.GetDateTime(0);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                throw new Exception("Could not get the reservation status", exc);
            }
            return lDate;
        }

        public static bool IsCancelled(int pResID)
        {
            bool lResult = false;
            try
            {
                // A reservation counts as cancelled when either a cancel reason or a cancelling
                // user is recorded. An unknown reservation ID yields false because no row is read.
                String lSql = "SELECT CAST(CASE WHEN (CancelReason IS NULL AND Cancel_UserID IS NULL) THEN " + DatabaseHandler.SQLBoolean(false) + " ELSE " + DatabaseHandler.SQLBoolean(true) + " END AS BIT) AS IsCancelled FROM SdReservations WHERE ReservationID=" + pResID.ToString();
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(lSql);
                    using (DbDataReader reader = db.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            lResult = db.SQLGetBoolean(reader, 0);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                throw new Exception("Could not get the reservation cancel status", exc);
            }
            return lResult;
        }

        /// <summary>
        /// Finds a stay covering pDate, by reservation ID when pResID is positive and otherwise by
        /// product. The match is arrival &lt;= day &lt; departure, so the departure day itself is
        /// free. For example, a stay from day D to D+3 matches D+2 but not D+3. Only active rows
        /// that are not no-shows are considered. Without an ORDER BY, the first matching row read
        /// wins. The result is true only when a row was read; otherwise both out values stay at the
        /// current time.
        /// </summary>
        public static bool GetArrivalDepartureDate(int pProductID, DateTime pDate, int pResID, out DateTime pArrivalDate, out DateTime pDepartureDate)
        {
            bool lRes = false;
            pArrivalDate = DateTime.Now;
            pDepartureDate = DateTime.Now;
            try
            {
                String lSql = "SELECT DateArrival,DateDepart FROM SdReservations WHERE ";
                if (pResID > 0)
                {
                    lSql += " ReservationID =" + pResID.ToString();
                }
                else
                {
                    lSql += " ProductID=" + pProductID.ToString();
                }
                lSql += " AND DateDepart>@DateDepart AND DateArrival<=@DateArrival AND IsActive=" + DatabaseHandler.SQLBoolean(true) + " AND NoShow=" + DatabaseHandler.SQLBoolean(false);
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(lSql);

                    db.AddParameter("@DateDepart", DbType.DateTime, pDate.Date, ParameterDirection.Input);
                    db.AddParameter("@DateArrival", DbType.DateTime, pDate.Date, ParameterDirection.Input);

                    using (DbDataReader reader = db.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            pArrivalDate = reader.IsDBNull(0) ? DateTime.Now : reader.GetDateTime(0);
                            pDepartureDate = reader.IsDBNull(1) ? DateTime.Now : reader.GetDateTime(1);
                            lRes = true;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                throw new Exception("Could not get the reservation date", exc);
            }
            return lRes;
        }

        /// <summary>
        /// Unlike the overload above, this one filters by reservation ID only, with no date, active
        /// or no-show check. It returns true whenever the row exists.
        /// </summary>
        public static bool GetArrivalDepartureDate(int pResID, out DateTime pArrivalDate, out DateTime pDepartureDate)
        {
            bool lRes = false;
            pArrivalDate = DateTime.Now;
            pDepartureDate = DateTime.Now;
            try
            {
                String lSql = "SELECT DateArrival,DateDepart FROM SdReservations WHERE ReservationID =" + pResID.ToString();
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(lSql);

                    using (DbDataReader reader = db.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            pArrivalDate = reader.IsDBNull(0) ? DateTime.Now : reader.GetDateTime(0);
                            pDepartureDate = reader.IsDBNull(1) ? DateTime.Now : reader.GetDateTime(1);
                            lRes = true;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                throw new Exception("Could not get the reservation date", exc);
            }
            return lRes;
        }

        /// <summary>
        /// Uses the same covering-stay test as the product overload of GetArrivalDepartureDate and
        /// returns the first matching arrival. With no match, it returns the current time.
        /// </summary>
        public static DateTime GetArrivalDate(int pProductID, DateTime pDate)
        {
            DateTime lDate = DateTime.Now;
            try
            {
                String lSql = "SELECT DateArrival FROM SdReservations WHERE ProductID=" + pProductID.ToString() + " AND DateDepart>@DateDepart AND DateArrival<=@DateArrival AND IsActive=" + DatabaseHandler.SQLBoolean(true) + " AND NoShow=" + DatabaseHandler.SQLBoolean(false);
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(lSql);

                    db.AddParameter("@DateDepart", DbType.DateTime, pDate.Date, ParameterDirection.Input);
                    db.AddParameter("@DateArrival", DbType.DateTime, pDate.Date, ParameterDirection.Input);

                    using (DbDataReader reader = db.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            lDate = reader.IsDBNull(0) ? DateTime.Now : reader.GetDateTime(0);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                throw new Exception("Could not get the reservation date", exc);
            }
            return lDate;
        }

        /// <summary>
        /// Returns the first departure of an active, non-no-show stay on the product that covers
        /// pDate, using the same bounds as GetArrivalDate. With no match, it returns the current
        /// time.
        /// </summary>
        public static DateTime GetDepartureDate(int pProductID, DateTime pDate)
        {
            DateTime lDate = DateTime.Now;
            try
            {
                String lSql = "SELECT DateDepart FROM SdReservations WHERE ProductID=" + pProductID.ToString() + " AND DateDepart>@DateDepart AND DateArrival<=@DateArrival AND IsActive=" + DatabaseHandler.SQLBoolean(true) + " AND NoShow=" + DatabaseHandler.SQLBoolean(false);
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(lSql);

                    db.AddParameter("@DateDepart", DbType.DateTime, pDate.Date, ParameterDirection.Input);
                    db.AddParameter("@DateArrival", DbType.DateTime, pDate.Date, ParameterDirection.Input);

                    using (DbDataReader reader = db.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            lDate = reader.IsDBNull(0) ? DateTime.Now : reader.GetDateTime(0);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                throw new Exception("Could not get the reservation date", exc);
            }
            return lDate;
        }

        /// <summary>
        /// Reads ForceLongStayRule from the stay covering pDate on the product. When there is no
        /// matching stay or the value is NULL, the result is false.
        /// </summary>
        public static bool getForceLongStayRule(int pProductID, DateTime pDate)
        {
            bool lRes = false;
            try
            {
                String lSql = "SELECT ForceLongStayRule FROM SdReservations WHERE ProductID=" + pProductID.ToString() + " AND DateDepart>@DateDepart AND DateArrival<=@DateArrival AND IsActive=" + DatabaseHandler.SQLBoolean(true) + " AND NoShow=" + DatabaseHandler.SQLBoolean(false);
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(lSql);

                    db.AddParameter("@DateDepart", DbType.DateTime, pDate.Date, ParameterDirection.Input);
                    db.AddParameter("@DateArrival", DbType.DateTime, pDate.Date, ParameterDirection.Input);

                    using (DbDataReader reader = db.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            lRes = (!reader.IsDBNull(0) && reader.GetBoolean(0));
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                throw new Exception("Could not get the reservation date", exc);
            }
            return lRes;
        }

        /// <summary>
        /// Searches the contacts already loaded on this instance, and the first matching ID wins.
        /// Only when none matches, or mContacts is null, does it fall back to
        /// SdlContact.GetNameSurname.
        /// </summary>
        public string GetContactDisplayName(int pContactID)
        {
            bool lFound = false;
            String lName = "";
            if (mContacts != null)
            {
                for (int i = 0; i < mContacts.Count; i++)
                {
                    if (mContacts[i].ContactID == pContactID)
                    {
                        lFound = true;
                        lName = mContacts[i].Firstname + " " + mContacts[i].Lastname;
                        break;
                    }
                }
            }
            if (!lFound)
            {
                lName = SdlContact.GetNameSurname(pContactID);
            }
            return lName;
        }

        public static int GetContactID(int pResID)
        {
            // A zero or negative ID returns -1 without a query. An ID with no matching row also
            // returns -1.
            if (pResID <= 0)
                return -1;
            int lID = -1;
            try
            {
                String lSql = "SELECT ContactID FROM SdReservations WHERE ReservationID=" + pResID.ToString();
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(lSql);

                    using (DbDataReader reader = db.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            lID = db.SQLGetId(reader, 0);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // The wrapper keeps the original message, so logs show the same text as the inner
                // exception.
                throw new Exception(exc.Message, exc);
            }
            return lID;
        }

        #endregion
    }
}
