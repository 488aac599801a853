/*
 * Works out which reservations and parties can receive charges or status changes, and keeps
 * several reservation columns up to date. ChangeReservationStatus checks availability, deposits,
 * in-house and checkout rules before it saves a new status. It then updates product statuses and
 * can carry the change across a group. LoadPosReservations builds the list of chargeable parties
 * for a point of sale, either from the local database or from a remote socket API, depending on
 * the active venue's remote address settings. The other methods read payment responsibility,
 * rewrite contact remarks, save deposit values, list uninvoiced reservations and count sent
 * correspondence, each on its own database handler. Most of them read venue settings from the
 * shared SdlCache.ActiveVenue.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlTypes;
using System.Linq;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;

namespace BelraBex
{
    public partial class SdhReservation
    {
        /// <summary>
        /// Returns false on any rejection and puts a message key in pMessage, or two keys separated
        /// by a comma. pRes is changed in place: its ReservationStatusID is set to the new value
        /// and is put back only if Save fails. A CheckedOut request may be turned into ActiveOut,
        /// depending on pAllowedStatus.
        /// </summary>
        public static bool ChangeReservationStatus(ref SdhReservation pRes, int pChangeToStatus, bool pCheckGroup, bool pActiveUserMayCheckout, out string pMessage, bool pEntireGroup, Enums.StatusChangeAllowed pAllowedStatus, int pActiveUserID)
        {
            pMessage = "";
            // A negative target status or a non-positive reservation ID is rejected with pMessage
            // left empty.
            if (pChangeToStatus < 0)
                return false;
            if (pRes.ReservationID <= 0)
                return false;
            // The availability check runs only when an active venue is cached. Temp-storage and
            // no-show reservations skip it in both branches below.
            if (SdlCache.ActiveVenue != null)
            {
                // For 24-hour reservations the check uses the arrival and departure dates with ETA
                // and ETD. It passes the reservation's own ID with the product ID.
                if (pRes.mIs24Hours)
                {
                    if (!pRes.mIsTempStorage && !pRes.mNoShow && SdlCache.ActiveVenue.CountReservationsOnProduct(pRes.mDateArrival, pRes.mDateDeparture, pRes.mETA, pRes.mETD, pRes.mProductID, pRes.mReservationID) > 0)
                    {
                        pMessage = "strErrRoomNotAvail";
                        return false;
                    }
                }
                else
                {
                    // Bookings that are not 24-hour compare by start and end time instead of ETA
                    // and ETD.
                    string pStartTime = pRes.StartTime;
                    string pEndTime = pRes.mEndTime;
                    if (pRes.IsConfRoom)
                    {
                        // For conference rooms the window shrinks by one second at each end. For
                        // example, 09:00:00–12:00:00 becomes 09:00:01–11:59:59. A neighbouring
                        // booking that only touches an exact boundary time then falls outside the
                        // compared range.
                        DateTime boundaryTime = Convert.ToDateTime(pStartTime);
                        boundaryTime = boundaryTime.AddSeconds(1.0);
                        // TimeSpan.ToString gives the "hh:mm:ss" form, so the shifted times go on
                        // as strings, just like the unshifted ones.
                        pStartTime = boundaryTime.TimeOfDay.ToString();
                        boundaryTime = Convert.ToDateTime(pEndTime);
                        boundaryTime = boundaryTime.AddSeconds(-1.0);
                        pEndTime = boundaryTime.TimeOfDay.ToString();
                    }
                    if (!pRes.mIsTempStorage && !pRes.mNoShow && SdlCache.ActiveVenue.CountReservationsOnProduct(pRes.mDateArrival, pRes.mDateDeparture, pStartTime, pEndTime, pRes.mProductID, pRes.mReservationID) > 0)
                    {
                        pMessage = "strErrRoomNotAvail";
                        return false;
                    }
                }
            }
            // The original status is kept to write the activity-log text and to restore pRes if
            // the save fails.
            int reservationStatusId = pRes.ReservationStatusID;
            List<SdhReservation> groupReservations = null;
            // The group members are loaded before anything is saved, and only when both
            // pCheckGroup and pEntireGroup are true. Otherwise groupReservations stays null and
            // the group step is skipped.
            if (pCheckGroup && pEntireGroup)
                groupReservations = SdhGroupReservation.GetGroupResers(pRes.GroupReservationFolio);
            // Built from the reservation ID before the in-memory status changes. It is passed to
            // the correspondence step as the prior state.
            SdhReservation pOldRes = new SdhReservation(pRes.ReservationID);
            // Confirmation is refused when all of these hold: the venue forces deposits, ResTypeID
            // is not 1, there is no other account or that account's deposit percentage is above
            // zero, and no uncancelled payment transaction exists on the folio. The folio is
            // chosen as follows. If ConfResID > -1, SQL picks ConfResID when that reservation is
            // ChargeMaster, and otherwise the group folio or the reservation's own ID. If
            // ConfResID is -1, the group folio is used only when the reservation is in a group and
            // ChargeMaster. Example: ConfResID -1, GroupReservationFolio 500, ChargeMaster true
            // gives ReservationID=500.
            if (pChangeToStatus == (int)Enums.ReservationStatusConsts.Confirmed && SdlCache.ActiveVenue.ForceDepositPayment && pRes.ResTypeID != 1 && (pRes.OtherAccID <= 0 || (double)SdlCache.GetAccountDepositPercentage(pRes.OtherAccID) > 0.0) && SBase.Utils.CountRows("SdTransactions", " WHERE Cancel_TransactionID IS NULL AND PaymentTypeID IS NOT NULL AND ReservationID =" + (pRes.ConfResID > -1 ? "(CASE WHEN (SELECT ChargeMaster FROM SdReservations WHERE ReservationID = " + pRes.ConfResID.ToString() + ")=" + DatabaseHandler.SQLBoolean(true) + " THEN " + pRes.ConfResID.ToString() + " ELSE " + (pRes.GroupReservationFolio > -1 ? pRes.GroupReservationFolio : pRes.ReservationID).ToString() + " END)" : (pRes.GroupReservationFolio <= -1 || !pRes.ChargeMaster ? pRes.ReservationID.ToString() : pRes.GroupReservationFolio.ToString()))) <= 0)
            {
                pMessage = "strErrConfirmResNoDep";
                return false;
            }
            // Check-in fails if another reservation on the same product is already in-house.
            if (pChangeToStatus == (int)Enums.ReservationStatusConsts.InHouse)
            {
                if (SdlCache.ActiveVenue.CountReservationStatusOnProduct(pRes.ProductID, (int)Enums.ReservationStatusConsts.InHouse, pRes.ReservationID) > 0)
                {
                    pMessage = "strErrInHouseRes";
                    return false;
                }
                // Every contact must pass CheckEnforcedFields. The first failure returns false
                // with that contact's message. After a pass, pMessage holds whatever the last
                // check wrote.
                if (pRes.Contacts != null)
                {
                    for (int index = 0; index < pRes.Contacts.Count; ++index)
                    {
                        if (!pRes.Contacts[index].CheckEnforcedFields(out pMessage))
                            return false;
                    }
                }
            }
            if (pChangeToStatus == (int)Enums.ReservationStatusConsts.CheckedOut)
            {
                // Users without checkout rights can check out only when company balance plus guest
                // balance is exactly zero. For example, 150 and -150 sum to zero and are allowed.
                if (!pActiveUserMayCheckout && pRes.BalanceCompany + pRes.BalanceGuest != Decimal.Zero)
                {
                    pMessage = "strErrNoCheckOutBalOuts,strReqCorrectAuthority";
                    return false;
                }
                // ActiveOut remaps the target so that everything below, including the saved status
                // and the log text, uses ActiveOut. None rejects the change with an empty message.
                // Any other value keeps CheckedOut.
                if (pAllowedStatus == Enums.StatusChangeAllowed.ActiveOut)
                    pChangeToStatus = (int)Enums.ReservationStatusConsts.ActiveOut;
                else if (pAllowedStatus == Enums.StatusChangeAllowed.None)
                    return false;
            }
            // The status is set before the correspondence call, so the correspondence step gets
            // the old snapshot and the updated reservation together.
            pRes.ReservationStatusID = pChangeToStatus;
            AutomateWebCorrespondence.DoAutomatedCorrespondence(Enums.AutomatedCorrespondenceType.Reservations, pOldRes, pRes, (SdlCorrespondenceData)null, false);
            // Any positive status clears the tentative flag, so it is saved in the same Save call.
            if (pRes.ReservationStatusID > 0 && pRes.IsTentative)
                pRes.IsTentative = false;
            // Product statuses and group changes happen only after this reservation has saved
            // successfully.
            if (pRes.Save(pActiveUserID))
            {
                if (pChangeToStatus == (int)Enums.ReservationStatusConsts.InHouse)
                    SdhProductStatuses.ActivateCheckInStatusOnProduct(pRes.ProductID);
                // CheckedOut and ActiveOut both trigger the product's check-out status.
                if (pChangeToStatus == (int)Enums.ReservationStatusConsts.CheckedOut || pChangeToStatus == (int)Enums.ReservationStatusConsts.ActiveOut)
                    SdhProductStatuses.ActivateCheckOutStatusOnProduct(pRes.ProductID);
                // groupPathRan marks that the group path ran. The single activity-log entry is then
                // skipped, even if the group change failed.
                bool groupPathRan = false;
                // The group change runs after this reservation is saved. If it fails, its returned
                // text becomes pMessage, but the method still returns true because this
                // reservation was saved.
                if (pEntireGroup && groupReservations != null)
                {
                    groupPathRan = true;
                    bool pSuccessful = true;
                    // groupReservations is passed by ref, so the loop below walks whatever list
                    // ChangeGroupStatus leaves in it.
                    string groupStatus = SdhGroupReservation.ChangeGroupStatus(pChangeToStatus, ref groupReservations, out pSuccessful, pActiveUserID);
                    if (!pSuccessful)
                    {
                        pMessage = groupStatus;
                    }
                    else
                    {
                        foreach (SdhReservation sdhReservation in groupReservations)
                        {
                            // Copies the lead reservation's SurveyManualControl onto each
                            // in-memory group object. Product statuses are then updated per
                            // member, as was done for the lead.
                            sdhReservation.SurveyManualControl = pRes.SurveyManualControl;
                            if (pChangeToStatus == (int)Enums.ReservationStatusConsts.InHouse)
                                SdhProductStatuses.ActivateCheckInStatusOnProduct(sdhReservation.ProductID);
                            else if (pChangeToStatus == (int)Enums.ReservationStatusConsts.CheckedOut || pChangeToStatus == (int)Enums.ReservationStatusConsts.ActiveOut)
                                SdhProductStatuses.ActivateCheckOutStatusOnProduct(sdhReservation.ProductID);
                        }
                    }
                }
                // Logged only when the status really changed, comparing the original with the
                // possibly remapped target. For example, CheckedOut remapped to ActiveOut is
                // logged as ActiveOut.
                if (!groupPathRan && reservationStatusId != pChangeToStatus)
                    SdlActivityLog.AddActivity("User changed reservation status from " + SdlReservationStatuses.getStatus(reservationStatusId).Description + " to " + SdlReservationStatuses.getStatus(pChangeToStatus).Description, Enums.ActivityCategory.Reservation, pRes.ReservationID, pActiveUserID);
            }
            else
            {
                // Restores the in-memory status so the caller's object matches the unsaved
                // database row. The message here is plain text, not a resource key.
                pRes.ReservationStatusID = reservationStatusId;
                pMessage = "Could not save Reservation";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads Agent_AccountID as the PaymentResponsibilityID and the reservation's ContactID. A
        /// negative ID, or an ID with no row, returns the struct's default values. ID 0 is still
        /// queried.
        /// </summary>
        public static Structs.PaymentResponsibility GetPaymentResponsibility(int pResID)
        {
            Structs.PaymentResponsibility paymentResponsibility = new Structs.PaymentResponsibility();
            if (pResID < 0)
                return paymentResponsibility;
            try
            {
                using (IDatabase pDatabaseHandler = DatabaseHandler.GetDatabaseHandler(""))
                {
                    pDatabaseHandler.CreateCommand("SELECT Agent_AccountID, ContactID FROM SdReservations WHERE ReservationID = " + pResID.ToString(), null);
                    using (DbDataReader dbDataReader = pDatabaseHandler.ExecuteReader())
                    {
                        if (dbDataReader.Read())
                        {
                            paymentResponsibility.PaymentResponsibilityID = pDatabaseHandler.SQLGetId(dbDataReader, 0);
                            paymentResponsibility.ContactID = pDatabaseHandler.SQLGetId(dbDataReader, 1);
                        }
                    }
                }
                return paymentResponsibility;
            }
            catch (Exception ex)
            {
                // Any database failure is rethrown as a general exception, with the original as
                // its inner exception.
                throw new Exception("Could not load the account details", ex);
            }
        }

        /// <summary>
        /// MemberwiseClone makes a shallow copy, so reference-type fields such as lists are shared
        /// with the original. Only CRSFolio is reset to -1 on the copy.
        /// </summary>
        public SdhReservation Clone()
        {
            SdhReservation pRes = (SdhReservation)this.MemberwiseClone();
            pRes.CRSFolio = -1;
            return pRes;
        }

        /// <summary>
        /// Returns one entry for each party that can be charged. A single reservation may give
        /// several entries: other account, agent, second agent, contacts and extra bill accounts.
        /// Failures are logged and rethrown wrapped.
        /// </summary>
        public static List<SdhReservation.ReserTagInfo> LoadPosReservations()
        {
            List<SdhReservation.ReserTagInfo> reserTagInfoList = new List<SdhReservation.ReserTagInfo>();
            try
            {
                // The local database is used when the venue's remote POS address is empty or its
                // port is not positive. Otherwise in-house guests come from the remote socket API.
                if (string.IsNullOrEmpty(SdlCache.ActiveVenue.POSRemoteRes.IPAddressString) || SdlCache.ActiveVenue.POSRemoteRes.IPPort <= 0)
                {
                    // Column order used by the reader: 0 ReservationID, 1 IsConference, 2–3
                    // product name and description, 4–5 arrival and departure, 6
                    // reservation-contact ID, 7 Other, 8 Agent and 9 Agent2 account IDs, 10
                    // GroupName, 11–12 contact first and last name, 13–15 block flags for the
                    // three accounts, and 16 the block flag for the reservation's own ContactID.
                    // The inner join to SxReservationContacts gives one row per linked contact.
                    string commandText = "SELECT SdReservations.ReservationID,SdReservations.IsConference,SdlProducts.Name,SdlProducts.Description,SdReservations.DateArrival,SdReservations.DateDepart,SxReservationContacts.ContactID,SdReservations.Other_AccountID,SdReservations.Agent_AccountID,SdReservations.Agent2_AccountID,SdReservations.GroupName,(SELECT " + SdlCache.GetSharedTableName("SdContacts") + ".Firstname FROM " + SdlCache.GetSharedTableName("SdContacts") + " WHERE " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID=SxReservationContacts.ContactID),(SELECT " + SdlCache.GetSharedTableName("SdContacts") + ".Lastname FROM " + SdlCache.GetSharedTableName("SdContacts") + " WHERE " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID=SxReservationContacts.ContactID),(SELECT BlockPOS FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE AccountID = SdReservations.Other_AccountID) AS BlockOtherFromPOS,(SELECT BlockPOS FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE AccountID = SdReservations.Agent_AccountID) AS BlockAgentFromPOS,(SELECT BlockPOS FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE AccountID = SdReservations.Agent2_AccountID) AS BlockAgent2FromPOS,(SELECT BlockFromPOS FROM " + SdlCache.GetSharedTableName("SdContacts") + " WHERE ContactID = SdReservations.ContactID) AS BlockContactFromPOS FROM SdReservations INNER JOIN SxReservationContacts ON SxReservationContacts.ReservationID=SdReservations.ReservationID FULL OUTER JOIN SdlProducts ON SdlProducts.ProductID=SdReservations.ProductID WHERE SdReservations.IsActive=" + DatabaseHandler.SQLBoolean(true) + " AND SdReservations.IsConfRoom=" + DatabaseHandler.SQLBoolean(false) + " AND SdReservations.POSBlock=" + DatabaseHandler.SQLBoolean(false) + " AND (SdReservations.IsConference=" + DatabaseHandler.SQLBoolean(true) + " OR (SdReservations.IsConference=" + DatabaseHandler.SQLBoolean(false) + " AND SxReservationContacts.HaveAccount=" + DatabaseHandler.SQLBoolean(true) + "))" + " AND SdReservations.ReservationStatusID=" + 2.ToString();
                    // Holds reservation IDs already handled. The first row of a reservation
                    // produces the account-level entries. Later rows for the same reservation each
                    // add one contact entry in the else branch.
                    List<int> intList = new List<int>();
                    using (IDatabase pDatabaseHandler = DatabaseHandler.GetDatabaseHandler(""))
                    {
                        pDatabaseHandler.CreateCommand(commandText, null);
                        using (DbDataReader dbDataReader = pDatabaseHandler.ExecuteReader())
                        {
                            while (dbDataReader.Read())
                            {
                                int pID = pDatabaseHandler.SQLGetId(dbDataReader, 0);
                                bool isConference = dbDataReader.GetBoolean(1);
                                // Trimmed product name and description joined with " - ".
                                // Conference entries use the fixed room text "Conference" instead.
                                string pDescription = pDatabaseHandler.SQLGetString(dbDataReader, 2).Trim() + " - " + pDatabaseHandler.SQLGetString(dbDataReader, 3).Trim();
                                DateTime arrival = pDatabaseHandler.SQLGetDateTime(dbDataReader, 4);
                                DateTime departure = pDatabaseHandler.SQLGetDateTime(dbDataReader, 5);
                                if (!intList.Contains(pID))
                                {
                                    intList.Add(pID);
                                    if (isConference)
                                    {
                                        SdhReservation.ReserTagInfo reserTagInfo;
                                        // A conference with an Other account adds that account
                                        // unless it is blocked from POS. Without one, the
                                        // reservation contact is added unless the reservation's
                                        // main contact is blocked.
                                        if (pDatabaseHandler.SQLGetId(dbDataReader, 7) > 0)
                                        {
                                            if (!dbDataReader.GetBoolean(13))
                                            {
                                                reserTagInfo = new SdhReservation.ReserTagInfo()
                                                {
                                                    ResID = pID,
                                                    IsConference = true,
                                                    Room = "Conference",
                                                    Arrival = arrival,
                                                    Departure = departure,
                                                    ContactID = pDatabaseHandler.SQLGetId(dbDataReader, 6),
                                                    AccountID = pDatabaseHandler.SQLGetId(dbDataReader, 7),
                                                    Name = GarletorAccount.GetName(pDatabaseHandler.SQLGetId(dbDataReader, 7)).Trim()
                                                };
                                                reserTagInfoList.Add(reserTagInfo);
                                            }
                                        }
                                        else if (!dbDataReader.GetBoolean(16))
                                        {
                                            reserTagInfo = new SdhReservation.ReserTagInfo()
                                            {
                                                ResID = pID,
                                                IsConference = true,
                                                Room = "Conference",
                                                Arrival = arrival,
                                                Departure = departure,
                                                ContactID = pDatabaseHandler.SQLGetId(dbDataReader, 6),
                                                AccountID = -1,
                                                Name = dbDataReader.GetString(11).Trim() + " " + dbDataReader.GetString(12).Trim()
                                            };
                                            reserTagInfoList.Add(reserTagInfo);
                                        }
                                        // The agent is added when set, not blocked, and different
                                        // from the Other account, so the same account is not
                                        // listed twice.
                                        int id = pDatabaseHandler.SQLGetId(dbDataReader, 8);
                                        if (id > 0 && !dbDataReader.GetBoolean(14) && pDatabaseHandler.SQLGetId(dbDataReader, 7) != id)
                                        {
                                            reserTagInfo = new SdhReservation.ReserTagInfo()
                                            {
                                                ResID = pID,
                                                IsConference = true,
                                                Room = "Conference",
                                                Arrival = arrival,
                                                Departure = departure,
                                                ContactID = pDatabaseHandler.SQLGetId(dbDataReader, 6),
                                                AccountID = id,
                                                Name = GarletorAccount.GetName(id).Trim()
                                            };
                                            reserTagInfoList.Add(reserTagInfo);
                                        }
                                        // Extra bill accounts for the conference, kept when either
                                        // the linked contact or the linked account is not blocked
                                        // from POS. This query runs on the same handler while the
                                        // outer reader is still being read.
                                        pDatabaseHandler.CreateCommand("SELECT S.ContactID,S.AccountID FROM SxReservationBillAccounts S WHERE S.ReservationID=" + ((object)SBase.Utils.SQLSetIdParm(pID))?.ToString() + " AND (S.ContactID IN (SELECT ContactID FROM " + SdlCache.GetSharedTableName("SdContacts") + " C WHERE C.ContactID=S.ContactID AND BlockFromPOS=" + DatabaseHandler.SQLBoolean(false) + ") OR S.AccountID IN (SELECT AccountID FROM " + SdlCache.GetSharedTableName("SdAccounts") + " A WHERE A.AccountID=S.AccountID AND BlockPOS=" + DatabaseHandler.SQLBoolean(false) + "))", null);
                                        using (DbDataReader dbDataReader1 = pDatabaseHandler.ExecuteReader())
                                        {
                                            while (dbDataReader1.Read())
                                            {
                                                reserTagInfo = new SdhReservation.ReserTagInfo()
                                                {
                                                    ResID = pID,
                                                    IsConference = true,
                                                    Room = "Conference",
                                                    Arrival = arrival,
                                                    Departure = departure,
                                                    ContactID = pDatabaseHandler.SQLGetId(dbDataReader1, 0),
                                                    AccountID = pDatabaseHandler.SQLGetId(dbDataReader1, 1)
                                                };
                                                // The name comes from the account when one is set,
                                                // otherwise from the contact. If neither is set,
                                                // Name is left unset.
                                                if (reserTagInfo.AccountID > 0)
                                                    reserTagInfo.Name = GarletorAccount.GetName(reserTagInfo.AccountID).Trim();
                                                else if (reserTagInfo.ContactID > 0)
                                                    reserTagInfo.Name = SdlContact.GetNameSurname(reserTagInfo.ContactID);
                                                reserTagInfoList.Add(reserTagInfo);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        SdhReservation.ReserTagInfo reserTagInfo;
                                        // The same order applies to room reservations: the Other
                                        // account, then the Agent if it differs from Other, then
                                        // Agent2 if it differs from both, each skipped when
                                        // blocked from POS.
                                        if (pDatabaseHandler.SQLGetId(dbDataReader, 7) > 0 && !dbDataReader.GetBoolean(13))
                                        {
                                            int id = pDatabaseHandler.SQLGetId(dbDataReader, 7);
                                            reserTagInfo = new SdhReservation.ReserTagInfo()
                                            {
                                                ResID = pID,
                                                IsConference = false,
                                                Room = pDescription,
                                                Arrival = arrival,
                                                Departure = departure,
                                                ContactID = -1,
                                                AccountID = id,
                                                Name = GarletorAccount.GetName(id).Trim()
                                            };
                                            reserTagInfoList.Add(reserTagInfo);
                                        }
                                        if (pDatabaseHandler.SQLGetId(dbDataReader, 8) > 0 && pDatabaseHandler.SQLGetId(dbDataReader, 7) != pDatabaseHandler.SQLGetId(dbDataReader, 8) && !dbDataReader.GetBoolean(14))
                                        {
                                            int id = pDatabaseHandler.SQLGetId(dbDataReader, 8);
                                            reserTagInfo = new SdhReservation.ReserTagInfo()
                                            {
                                                ResID = pID,
                                                IsConference = isConference,
                                                Room = pDescription,
                                                Arrival = arrival,
                                                Departure = departure,
                                                ContactID = -1,
                                                AccountID = id,
                                                Name = GarletorAccount.GetName(id).Trim()
                                            };
                                            reserTagInfoList.Add(reserTagInfo);
                                        }
                                        int agent2ID = pDatabaseHandler.SQLGetId(dbDataReader, 9);
                                        if (agent2ID > 0 && agent2ID != pDatabaseHandler.SQLGetId(dbDataReader, 7) && agent2ID != pDatabaseHandler.SQLGetId(dbDataReader, 8) && !dbDataReader.GetBoolean(15))
                                        {
                                            reserTagInfo = new SdhReservation.ReserTagInfo()
                                            {
                                                ResID = pID,
                                                IsConference = false,
                                                Room = pDescription,
                                                Arrival = arrival,
                                                Departure = departure,
                                                ContactID = -1,
                                                AccountID = agent2ID,
                                                Name = GarletorAccount.GetName(agent2ID).Trim()
                                            };
                                            reserTagInfoList.Add(reserTagInfo);
                                        }
                                        // The room contact is added unless the reservation's main
                                        // contact is blocked. Its name is the trimmed first and
                                        // last name.
                                        if (!dbDataReader.GetBoolean(16))
                                        {
                                            reserTagInfo = new SdhReservation.ReserTagInfo()
                                            {
                                                ResID = pID,
                                                IsConference = false,
                                                Room = pDescription,
                                                Arrival = arrival,
                                                Departure = departure,
                                                ContactID = pDatabaseHandler.SQLGetId(dbDataReader, 6),
                                                AccountID = -1,
                                                Name = pDatabaseHandler.SQLGetString(dbDataReader, 11).Trim() + " " + pDatabaseHandler.SQLGetString(dbDataReader, 12).Trim()
                                            };
                                            reserTagInfoList.Add(reserTagInfo);
                                        }
                                    }
                                }
                                else
                                {
                                    // Each further contact row of a reservation already seen
                                    // becomes its own entry. No POS block flags are checked here.
                                    // Conferences take the group name, and rooms take the
                                    // contact's full name.
                                    SdhReservation.ReserTagInfo reserTagInfo = new SdhReservation.ReserTagInfo();
                                    reserTagInfo.ResID = pID;
                                    reserTagInfo.IsConference = isConference;
                                    reserTagInfo.Room = pDescription;
                                    reserTagInfo.Arrival = arrival;
                                    reserTagInfo.Departure = departure;
                                    reserTagInfo.ContactID = pDatabaseHandler.SQLGetId(dbDataReader, 6);
                                    reserTagInfo.AccountID = -1;
                                    if (isConference)
                                        reserTagInfo.Name = pDatabaseHandler.SQLGetString(dbDataReader, 10).Trim();
                                    else
                                        reserTagInfo.Name = pDatabaseHandler.SQLGetString(dbDataReader, 11).Trim() + " " + pDatabaseHandler.SQLGetString(dbDataReader, 12).Trim();
                                    reserTagInfoList.Add(reserTagInfo);
                                }
                            }
                        }
                    }
                }
                else
                {
                    List<Structs.POSRemoteResInHouseGuests> remoteResInHouseGuestsList = new List<Structs.POSRemoteResInHouseGuests>();
                    PosSocketAPI posSocketApi = new PosSocketAPI();
                    // When the socket API cannot be used, the list stays empty and no entries are
                    // returned.
                    if (posSocketApi.CanBeUsed)
                        remoteResInHouseGuestsList = posSocketApi.GetInHouseGuests();
                    foreach (Structs.POSRemoteResInHouseGuests remoteResInHouseGuests in remoteResInHouseGuestsList)
                        reserTagInfoList.Add(new SdhReservation.ReserTagInfo()
                        {
                            ResID = remoteResInHouseGuests.ReservationID,
                            ContactID = -1,
                            AccountID = -1,
                            Name = remoteResInHouseGuests.LastName,
                            Room = remoteResInHouseGuests.RoomName,
                            IsConference = false,
                            Arrival = remoteResInHouseGuests.DateArrival,
                            Departure = remoteResInHouseGuests.DateDepart,
                            ProductCount = -1
                        });
                }
            }
            catch (Exception ex)
            {
                SBase.Utils.WriteLog(ex, SBase.Utils.LogType.Error);
                throw new Exception("Could not find reservations", ex);
            }
            return reserTagInfoList;
        }

        /// <summary>
        /// Rewrites this contact's line in the Remarks of every reservation linked to it through
        /// SxReservationContacts. Returns false when ContactID is not positive, or when both the
        /// old and the new comment are empty. Otherwise it returns true only if every UPDATE
        /// touched a row, which includes the case of no linked reservations.
        /// </summary>
        public static bool UpdateContactRemarks(SdlContact pContact, string pOldSpecReq)
        {
            if (pContact.ContactID <= 0 || string.IsNullOrEmpty(pOldSpecReq) && string.IsNullOrEmpty(pContact.Comment))
                return false;
            // Both lines are prefixed with the contact's names so that only this contact's line
            // matches. Example: Ann, Lee and old text "Vegan" give "Ann Lee Vegan".
            pOldSpecReq = pContact.Firstname + " " + pContact.Lastname + " " + pOldSpecReq;
            string newSpecReq = pContact.Firstname + " " + pContact.Lastname + " " + pContact.Comment;
            List<bool> boolList = new List<bool>();
            try
            {
                // All remarks are read first and the handler is closed before the updates run on a
                // second handler.
                List<SdhReservation> sdhReservationList = new List<SdhReservation>();
                using (IDatabase pDatabaseHandler = DatabaseHandler.GetDatabaseHandler(""))
                {
                    pDatabaseHandler.CreateCommand("SELECT ReservationID, Remarks FROM SdReservations (NOLOCK) WHERE ReservationID IN (SELECT ReservationID FROM SxReservationContacts (NOLOCK) WHERE ContactID = " + pContact.ContactID.ToString() + ")", null);
                    using (DbDataReader dbDataReader = pDatabaseHandler.ExecuteReader())
                    {
                        while (dbDataReader.Read())
                        {
                            SdhReservation sdhReservation = new SdhReservation();
                            sdhReservation.ReservationID = pDatabaseHandler.SQLGetId(dbDataReader, 0);
                            sdhReservation.Remarks = pDatabaseHandler.SQLGetString(dbDataReader, 1);
                            sdhReservationList.Add(sdhReservation);
                        }
                    }
                }
                if (sdhReservationList != null && sdhReservationList.Count > 0)
                {
                    using (IDatabase pDatabaseHandler = DatabaseHandler.GetDatabaseHandler(""))
                    {
                        foreach (SdhReservation sdhReservation in sdhReservationList)
                        {
                            string pSQL;
                            // If the remarks contain the old line, it is replaced in place; an
                            // empty comment then leaves a line with only the names. If the old
                            // line is not found, the new line is appended after a CRLF unless the
                            // comment is empty, in which case the remarks stay the same. Empty
                            // remarks get just the new line.
                            if (!string.IsNullOrEmpty(sdhReservation.Remarks))
                            {
                                if (string.IsNullOrEmpty(pOldSpecReq) || !sdhReservation.Remarks.Contains(pOldSpecReq))
                                    pSQL = string.IsNullOrEmpty(pContact.Comment) ? sdhReservation.Remarks : sdhReservation.Remarks + "\r\n" + newSpecReq;
                                else
                                    pSQL = sdhReservation.Remarks.Replace(pOldSpecReq, newSpecReq);
                            }
                            else
                                pSQL = "\r\n" + newSpecReq;
                            // Each trim removes two characters, on the assumption that a leading
                            // or trailing break is a full CRLF pair. Example: "\r\nAnn Lee Vegan"
                            // becomes "Ann Lee Vegan".
                            if (pSQL.StartsWith("\r"))
                                pSQL = pSQL.Substring(2);
                            if (pSQL.StartsWith("\n"))
                                pSQL = pSQL.Substring(2);
                            if (pSQL.EndsWith("\n"))
                                pSQL = pSQL.Substring(0, pSQL.Length - 2);
                            if (pSQL.EndsWith("\r"))
                                pSQL = pSQL.Substring(0, pSQL.Length - 2);
                            // The remarks text goes in as a parameter. Only the numeric
                            // reservation ID is concatenated into the SQL.
                            pDatabaseHandler.CreateCommand("UPDATE SdReservations SET Remarks = @Remarks WHERE ReservationID = " + sdhReservation.ReservationID.ToString(), null);
                            pDatabaseHandler.AddParameter("@Remarks", DbType.String, pSQL, ParameterDirection.Input);
                            // A failure is recorded when no row is affected. The loop goes on, so
                            // other reservations are still updated.
                            if (pDatabaseHandler.ExecuteNonQuery() <= 0)
                                boolList.Add(true);
                        }
                    }
                }
                return boolList.Count == 0;
            }
            catch (Exception ex)
            {
                throw new Exception("Could not Update Contact Remarks", ex);
            }
        }

        /// <summary>
        /// Returns false for a non-positive reservation ID without touching the database. Otherwise
        /// it returns true only when exactly one row is updated.
        /// </summary>
        public static bool SaveDepositValues(Structs.ReservationDepositValues pDepVals)
        {
            if (pDepVals.ReservationID <= 0)
                return false;
            bool saved = false;
            try
            {
                using (IDatabase pDatabaseHandler = DatabaseHandler.GetDatabaseHandler(""))
                {
                    // The CASE compares the passed DepositDate. If the passed date is after
                    // arrival, arrival is written; otherwise the passed date is written. Only
                    // the date part of the passed value is sent.
                    pDatabaseHandler.CreateCommand("UPDATE SdReservations SET DepositDate=(CASE When @DepositDate > DateArrival THEN DateArrival Else @DepositDate END),DepositPercentage=@DepositPercentage,DepositAmount=@DepositAmount,CustomDeposit=" + DatabaseHandler.SQLBoolean(pDepVals.CustomDeposit) + ",DepositDateType=" + pDepVals.DepositDateType.ToString() + ",DepositNoDays=" + pDepVals.DepositNoDays.ToString() + " WHERE ReservationID=" + pDepVals.ReservationID.ToString(), null);
                    pDatabaseHandler.AddParameter("@DepositDate", DbType.DateTime, pDepVals.DepositDate.Date, ParameterDirection.Input);
                    pDatabaseHandler.AddParameter("@DepositPercentage", DbType.Double, pDepVals.DepositPercentage, ParameterDirection.Input);
                    pDatabaseHandler.AddParameter("@DepositAmount", DbType.Decimal, pDepVals.DepositAmount, ParameterDirection.Input);
                    // Exactly one affected row counts as saved. Zero rows, for an unknown ID,
                    // returns false instead of throwing.
                    saved = pDatabaseHandler.ExecuteNonQuery() == 1;
                }
                return saved;
            }
            catch (Exception ex)
            {
                throw new Exception("Could not Update Reservation Deposit Values", ex);
            }
        }

        /// <summary>
        /// Returns a boxed int when pDoCount is true and the list otherwise, so callers must cast
        /// the result. When all three include flags are false, no query runs and the result is 0 or
        /// an empty list.
        /// </summary>
        public static object GetUnInvoicedCheckedOutResers(bool pDoCount, DateTime pStartDate, bool pInclActiveOut, bool pInclInHouse, bool pInclCheckedOut)
        {
            string commandText = string.Empty;
            string statusFilter = string.Empty;
            List<Structs.UnInvoicedCheckedOutReservations> checkedOutReservationsList = new List<Structs.UnInvoicedCheckedOutReservations>();
            Structs.UnInvoicedCheckedOutReservations checkedOutReservations = new Structs.UnInvoicedCheckedOutReservations();
            List<int> intList = new List<int>();
            // A start date equal to SqlDateTime.MinValue is treated like DateTime.MinValue,
            // meaning no date filter. The SqlBoolean && short-circuits, so DateTime.MinValue
            // itself is never converted to SqlDateTime.
            if ((SqlBoolean)(pStartDate != DateTime.MinValue) && (SqlDateTime)pStartDate == SqlDateTime.MinValue)
                pStartDate = DateTime.MinValue;
            if ((!pInclInHouse ? (pInclActiveOut ? 1 : (pInclCheckedOut ? 1 : 0)) : 1) != 0)
            {
                // Columns: 0 ID, 1 "Name - Description", 2 guest name, prefixed by the agent
                // account name when an agent is set, 3 group, 4–5 dates, 6 status, 7 uninvoiced
                // total, 8 agent ID. The total adds every uncancelled transaction that is not on a
                // live invoice, and only for ActiveOut or InHouse reservations. Other statuses get
                // no total from this subquery.
                string selectSql = "SELECT SdReservations.ReservationID,(SELECT P.Name + ' - ' + P.Description FROM SdlProducts P WHERE P.ProductID=SdReservations.ProductID),CASE WHEN (SdReservations.Agent_AccountID IS NOT NULL AND SdReservations.Agent_AccountID > 0) THEN A.Name + ' (' + C.Firstname + ' ' + C.Lastname + ')'  ELSE  (C.Firstname + ' ' + C.Lastname) END,SdReservations.GroupName,SdReservations.DateArrival,SdReservations.DateDepart,SdReservations.ReservationStatusID,(SELECT SUM(T.Amount) FROM SdTransactions T WHERE T.Cancel_TransactionID IS NULL AND T.ReservationID IS NOT NULL AND T.ReservationID=SdReservations.ReservationID AND T.TransactionID NOT IN (SELECT SX.TransactionID FROM SxInvoiceTransaction SX WHERE SX.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + ") AND (ReservationstatusID=" + ((int)Enums.ReservationStatusConsts.ActiveOut).ToString() + " OR ReservationStatusID=" + ((int)Enums.ReservationStatusConsts.InHouse).ToString() + ")) AS TotalUninvoicedBalance,SdReservations.Agent_AccountID";
                // Rows come from uncancelled charge transactions that are neither expenses nor
                // payments and are not on a non-cancelled invoice. A reservation therefore appears
                // only if it has at least one such charge. The account join matches any of the
                // three account IDs, so one reservation can produce several rows.
                commandText = selectSql + " FROM SdTransactions INNER JOIN SdReservations ON SdTransactions.ReservationID=SdReservations.ReservationID INNER JOIN " + SdlCache.GetSharedTableName("SdContacts") + " C ON SdReservations.ContactID=C.ContactID LEFT JOIN " + SdlCache.GetSharedTableName("SdAccounts") + " A ON SdReservations.Agent_AccountID=A.AccountID OR SdReservations.Other_AccountID=A.AccountID OR SdReservations.Agent2_AccountID=A.AccountID WHERE SdTransactions.Cancel_TransactionID IS NULL AND ExpenseTypeID IS NULL AND PaymentTypeID IS NULL AND SdTransactions.ReservationID IS NOT NULL AND NOT EXISTS (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND SdTransactions.TransactionID=SxInvoiceTransaction.TransactionID)";
                // The date filter keeps reservations that departed before the start date's date
                // part.
                if (pStartDate != DateTime.MinValue)
                    commandText += " AND SdReservations.DateDepart < @Date";
                // When the venue allows checkout without an invoice, CheckedOut is never added to
                // a combined filter. It is used only when pInclCheckedOut is the sole flag.
                // Otherwise CheckedOut joins the OR list when requested. Example: all three flags
                // with the venue not allowing gives "AND (ActiveOut OR InHouse OR CheckedOut)".
                if (pInclActiveOut)
                {
                    if (pInclInHouse)
                    {
                        if (SdlCache.ActiveVenue.AllowCheckOutWithoutInvoice)
                        {
                            statusFilter = statusFilter + " AND (ReservationstatusID=" + ((int)Enums.ReservationStatusConsts.ActiveOut).ToString() + " OR ReservationStatusID=" + ((int)Enums.ReservationStatusConsts.InHouse).ToString() + ")";
                        }
                        else
                        {
                            statusFilter = statusFilter + " AND (ReservationstatusID=" + ((int)Enums.ReservationStatusConsts.ActiveOut).ToString() + " OR ReservationStatusID=" + ((int)Enums.ReservationStatusConsts.InHouse).ToString();
                            statusFilter = !pInclCheckedOut ? statusFilter + ")" : statusFilter + " OR ReservationStatusID=" + ((int)Enums.ReservationStatusConsts.CheckedOut).ToString() + ")";
                        }
                    }
                    else if (SdlCache.ActiveVenue.AllowCheckOutWithoutInvoice)
                    {
                        statusFilter = statusFilter + " AND ReservationstatusID=" + ((int)Enums.ReservationStatusConsts.ActiveOut).ToString();
                    }
                    else
                    {
                        statusFilter = statusFilter + " AND (ReservationstatusID=" + ((int)Enums.ReservationStatusConsts.ActiveOut).ToString();
                        statusFilter = !pInclCheckedOut ? statusFilter + ")" : statusFilter + " OR ReservationStatusID=" + ((int)Enums.ReservationStatusConsts.CheckedOut).ToString() + ")";
                    }
                }
                else if (pInclInHouse)
                {
                    if (SdlCache.ActiveVenue.AllowCheckOutWithoutInvoice)
                    {
                        statusFilter = statusFilter + " AND ReservationstatusID=" + ((int)Enums.ReservationStatusConsts.InHouse).ToString();
                    }
                    else
                    {
                        statusFilter = statusFilter + " AND (ReservationstatusID=" + ((int)Enums.ReservationStatusConsts.InHouse).ToString();
                        statusFilter = !pInclCheckedOut ? statusFilter + ")" : statusFilter + " OR ReservationStatusID=" + ((int)Enums.ReservationStatusConsts.CheckedOut).ToString() + ")";
                    }
                }
                else if (pInclCheckedOut)
                {
                    statusFilter = statusFilter + " AND ReservationstatusID=" + ((int)Enums.ReservationStatusConsts.CheckedOut).ToString();
                }
                string filteredSql = commandText + statusFilter;
                // The grouping includes the account name, so a reservation linked to several
                // accounts can still return several rows. These are removed below.
                string groupedSql = filteredSql + " GROUP BY SdReservations.ReservationID, SdReservations.ProductID, A.Name, C.Firstname, C.Lastname, SdReservations.GroupName, SdReservations.DateArrival, SdReservations.DateDepart, SdReservations.ReservationStatusID, SdReservations.Agent_AccountID ORDER BY SdReservations.ReservationID";
                try
                {
                    using (IDatabase pDatabaseHandler = DatabaseHandler.GetDatabaseHandler(""))
                    {
                        pDatabaseHandler.CreateCommand(groupedSql, null);
                        pDatabaseHandler.SetCommandTimeout(0);
                        if (pStartDate != DateTime.MinValue)
                            pDatabaseHandler.AddParameter("@Date", DbType.DateTime, pStartDate.Date, ParameterDirection.Input);
                        using (DbDataReader dbDataReader = pDatabaseHandler.ExecuteReader())
                        {
                            while (dbDataReader.Read())
                            {
                                checkedOutReservations = new Structs.UnInvoicedCheckedOutReservations();
                                checkedOutReservations.Folio = pDatabaseHandler.SQLGetId(dbDataReader, 0);
                                checkedOutReservations.Room = pDatabaseHandler.SQLGetString(dbDataReader, 1);
                                checkedOutReservations.GuestName = pDatabaseHandler.SQLGetString(dbDataReader, 2);
                                checkedOutReservations.GroupName = pDatabaseHandler.SQLGetString(dbDataReader, 3);
                                checkedOutReservations.ArrivalDate = pDatabaseHandler.SQLGetDateTime(dbDataReader, 4);
                                checkedOutReservations.DepartureDate = pDatabaseHandler.SQLGetDateTime(dbDataReader, 5);
                                checkedOutReservations.ReservationStatusID = pDatabaseHandler.SQLGetId(dbDataReader, 6);
                                checkedOutReservations.Amount = pDatabaseHandler.SQLGetDecimal(dbDataReader, 7);
                                checkedOutReservations.AgentAccountID = pDatabaseHandler.SQLGetId(dbDataReader, 8);
                                // The status description is looked up in the cache for each row.
                                checkedOutReservations.ReservationStatus = SdlCache.GetReservationStatus(pDatabaseHandler.SQLGetId(dbDataReader, 6)).Description;
                                // Only the first row for each folio is kept. When the venue allows
                                // checkout without an invoice, reservations whose uninvoiced total
                                // reads as zero are dropped as well.
                                if (!intList.Contains(checkedOutReservations.Folio) && (!SdlCache.ActiveVenue.AllowCheckOutWithoutInvoice || !(checkedOutReservations.Amount == Decimal.Zero)))
                                {
                                    intList.Add(checkedOutReservations.Folio);
                                    checkedOutReservationsList.Add(checkedOutReservations);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("Could not Get UnInvoicedCheckedOut Reservations", ex);
                }
            }
            return pDoCount ? (object)checkedOutReservationsList.Count<Structs.UnInvoicedCheckedOutReservations>() : (object)checkedOutReservationsList;
        }

        /// <summary>
        /// The counter is increased inside a single UPDATE statement rather than read and
        /// rewritten. Returns true only when exactly one row changed, and false for a non-positive
        /// ID.
        /// </summary>
        public static bool UpdateReservationCorrespondenceTotal(int pResID)
        {
            bool updated = false;
            if (pResID <= 0)
                return updated;
            try
            {
                using (IDatabase pDatabaseHandler = DatabaseHandler.GetDatabaseHandler(""))
                {
                    pDatabaseHandler.CreateCommand("UPDATE SdReservations SET CorrespondenceSentTotal = (CorrespondenceSentTotal + 1) WHERE ReservationID=" + pResID.ToString(), null);
                    updated = pDatabaseHandler.ExecuteNonQuery() == 1;
                }
                return updated;
            }
            catch (Exception ex)
            {
                // The failure is written to the correspondence log before it is rethrown, so the
                // failed count update can be traced alongside the sent correspondence.
                SBase.Utils.WriteLog("Could not update CorrespondenceSentTotal after sending automated correspondence. " + (object)ex, SBase.Utils.LogType.Correspondence);
                throw new Exception("Could not Update Reservation CorrespondenceSentTotal", ex);
            }
        }
    }
}
