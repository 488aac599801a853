/*
 * Reservation queries and validation for this partial class. Static helpers read reservation,
 * transaction and POS tab data straight from the database through DatabaseHandler. DoAllChecks and
 * CheckEnforcedFields validate an in-memory reservation against cached venue settings, and
 * DoAllChecks calls CheckEnforcedFields only when the departure is not yet past. GetActivityLogs
 * compares a stored copy of a reservation with an edited copy and returns readable change lines,
 * and it rewrites some fields on the edited copy while doing so. ProcessDeductDepositCancelation
 * cancels a group's transactions and may then invoice what remains to the booked-by account.
 * GetAvailableProducts filters cached products by availability counts and product type.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using SBase;

#endregion

namespace BelraBex
{
    public partial class SdhReservation
    {

 
        /// <summary>
        /// Returns one entry per reservation that has non-cancelled transactions and is inactive.
        /// The entry's balance is the sum of those transaction amounts. pGuest limits the query to
        /// reservations with no Agent_AccountID and takes precedence over the other flags.
        /// Otherwise, pCompany or pAccount together with a pPayBy other than -1 limits the query to
        /// that agent account. Zero-balance rows are dropped unless pShowProcessed is true.
        /// </summary>
        public static List<Structs.RefundReservations> GetRefundReservations(bool pShowProcessed, bool pGuest = false,
            bool pCompany = false, bool pAccount = false, int pPayBy = -1)
        {
            var sSql = string.Empty;
            decimal cBalanceLocal;
            
            cBalanceLocal = 0;
            var refReservations = new List<Structs.RefundReservations>();
            // The trailing numbers mark column positions that the reader below reads by index, so
            // any reordering here must be matched in the SQLGet calls. Columns 1 to 4 are
            // correlated subqueries keyed on the grouped ReservationID.
            sSql = "SELECT SUM(SdTransactions.Amount),"; //0
            sSql = sSql + "(SELECT R.ReservationID FROM SdReservations R WHERE R.ReservationID = SdTransactions.ReservationID),"; //1
            // Yields Conf_ReservationID only when IsConference is 1, otherwise -1, so ConferenceID
            // carries -1 for ordinary reservations.
            sSql = sSql + "(SELECT  CASE WHEN R.IsConference=1 THEN R.Conf_ReservationID ELSE -1 END FROM SdReservations R WHERE R.ReservationID = SdTransactions.ReservationID),"; //2
            sSql = sSql + "(SELECT R.ContactID FROM SdReservations R WHERE R.ReservationID = SdTransactions.ReservationID),"; //3
            sSql = sSql + "(SELECT R.Agent_AccountID FROM SdReservations R WHERE R.ReservationID = SdTransactions.ReservationID) "; //4
            sSql = sSql + "FROM SdTransactions ";
            sSql = sSql + "INNER JOIN SdReservations AS SdReservations ON SdReservations.ReservationID=SdTransactions.ReservationID ";
            // Only transactions without a cancelling transaction are summed, and only for
            // reservations whose IsActive is false.
            sSql = sSql + "WHERE SdTransactions.Cancel_TransactionID IS NULL AND SdReservations.IsActive=" +
                   DatabaseHandler.SQLBoolean(false);
            if (pGuest)
            {
                sSql += " AND SdReservations.Agent_AccountID IS NULL";
            }
            else if ((pCompany | pAccount) && pPayBy != -1)
            {
                // The account filter applies only when a pay-by ID is supplied. With pCompany true
                // and pPayBy -1, no account filter is added and all inactive reservations are
                // returned, as in the unfiltered case. The single | on two plain bools gives the
                // same result as ||.
                sSql = sSql + " AND SdReservations.Agent_AccountID = " + pPayBy;
            }
            // Grouping by ReservationID gives one row per reservation, which is what makes SUM in
            // column 0 a per-reservation balance.
            sSql += " GROUP BY SdTransactions.ReservationID";
            try
            {
                using (var dbHandler = DatabaseHandler.GetDatabaseHandler())
                {
                    dbHandler.CreateCommand(sSql);
                    dbHandler.SetCommandTimeout(0);
                    using (var mReader = dbHandler.ExecuteReader())
                    {
                        while (mReader.Read())
                        {
                            var aRes = new Structs.RefundReservations();
                            cBalanceLocal = dbHandler.SQLGetDecimal(mReader, 0);
                            // Example: transactions of 150 and -150 sum to 0, so with
                            // pShowProcessed false that reservation is skipped. A sum of 20 is
                            // kept either way.
                            if (!(pShowProcessed || cBalanceLocal != 0)) continue;
                            var lReservationID = dbHandler.SQLGetId(mReader, 1);
                            var lConferenceID = dbHandler.SQLGetId(mReader, 2);
                            var lContactID = dbHandler.SQLGetId(mReader, 3);
                            var accountIDLocal = dbHandler.SQLGetId(mReader, 4);
                            aRes.ReservationID = lReservationID;
                            aRes.ConferenceID = lConferenceID;
                            aRes.AccountID = accountIDLocal;
                            aRes.ContactID = lContactID;
                            // The payer text is the cached account name when an agent account is
                            // linked. Otherwise it is the contact's title, name and surname.
                            if (accountIDLocal > 0)
                            {
                                aRes.PaymentBy = GarletorCache.GetAccountName(accountIDLocal);
                            }
                            else
                            {
                                aRes.PaymentBy = SdlContact.GetTitleNameSurname(lContactID);
                            }
                            aRes.Balance = cBalanceLocal;
                            refReservations.Add(aRes);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including the name lookups inside the loop, surfaces as one
                // exception with the original as its inner exception.
                throw new Exception("Could not Get Refund Reservations", ex);
            }
            return refReservations;
        }

        /// <summary>
        /// Reads ChannelID for one reservation. Returns -1 for a non-positive ID or when no row
        /// matches. Otherwise returns whatever SQLGetId yields for the column.
        /// </summary>
        public static int GetChannelID(int pReservationID)
        {
            var lChannelID = -1;
            if (pReservationID <= 0)
            {
                return -1;
            }
            try
            {
                //get reservation channelID
                var sSql = "SELECT ChannelID FROM SdReservations WITH (NOLOCK) WHERE ReservationID=" +
                                             pReservationID;
                using (var dbHandler = DatabaseHandler.GetDatabaseHandler())
                {
                    // The NOLOCK table hint in the query reads without taking shared locks on SQL
                    // Server, so the value may come from uncommitted data.
                    dbHandler.CreateCommand(sSql);
                    dbHandler.SetCommandTimeout(0);
                    using (var mReader = dbHandler.ExecuteReader())
                    {
                        if (mReader.Read())
                        {
                            lChannelID = dbHandler.SQLGetId(mReader, 0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Database errors are rethrown wrapped, not swallowed, so callers must handle the
                // exception rather than expect -1.
                throw new Exception("Could not Get ChannelID", ex);
            }
            return lChannelID;
        }

        /// <summary>
        /// Returns null when either reservation is null. When either ID is not positive, only the
        /// four pax counts are compared and the method returns early. For saved reservations it
        /// compares dates, pax, remarks, tour operator, booked-by, both payment responsibilities,
        /// rate, web reference and channel. pDBReservation supplies the "from" values and
        /// pReservation the "to" values. Values of -2 in OtherAccID, AgentID and AgentID2 are
        /// rewritten to -1 on pReservation itself, so the caller's object changes.
        /// </summary>
        public static List<string> GetActivityLogs(SdhReservation pDBReservation, SdhReservation pReservation)
        {
            if (pDBReservation == null || pReservation == null)
            {
                return null;
            }
            var logsList = new List<string>();
            // Example: an unsaved reservation with ID 0 whose adults went from 2 to 3 yields only
            // "Reservation adults changed from 2 to 3", even if dates or remarks also differ.
            if (pDBReservation.ReservationID <= 0 || pReservation.ReservationID <= 0)
            {
                if (pReservation.Adults != pDBReservation.Adults)
                {
                    logsList.Add("Reservation adults changed from " + pDBReservation.Adults + " to " + pReservation.Adults);
                }
                if (pReservation.Child1 != pDBReservation.Child1)
                {
                    logsList.Add("Reservation child1 changed from " + pDBReservation.Child1 + " to " + pReservation.Child1);
                }
                if (pReservation.Child2 != pDBReservation.Child2)
                {
                    logsList.Add("Reservation child2 changed from " + pDBReservation.Child2 + " to " + pReservation.Child2);
                }
                if (pReservation.Child3 != pDBReservation.Child3)
                {
                    logsList.Add("Reservation child3 changed from " + pDBReservation.Child3 + " to " + pReservation.Child3);
                }
                return logsList;
            }
            // Only the date parts are compared, so a change of time on the same day is not logged.
            // The "dd MMMM yyyy" format uses the current culture's month names.
            if (pReservation.DateArrival.Date != pDBReservation.DateArrival.Date)
            {
                logsList.Add("User changed arrival date from " + pDBReservation.DateArrival.ToString("dd MMMM yyyy") + " to " + pReservation.DateArrival.ToString("dd MMMM yyyy"));
            }
            if (pReservation.DateDeparture.Date != pDBReservation.DateDeparture.Date)
            {
                // Departure changes are still detected but never logged when the active venue's
                // type is "Activities".
                if (GarletorCache.ActiveVenue.VenueType != "Activities")
                {
                    logsList.Add("User changed departure date from " + pDBReservation.DateDeparture.ToString("dd MMMM yyyy") + " to " + pReservation.DateDeparture.ToString("dd MMMM yyyy"));
                }
            }
            if (pReservation.Adults != pDBReservation.Adults)
            {
                logsList.Add("Reservation adults changed from " + pDBReservation.Adults + " to " + pReservation.Adults);
            }
            if (pReservation.Child1 != pDBReservation.Child1)
            {
                logsList.Add("Reservation child1 changed from " + pDBReservation.Child1 + " to " + pReservation.Child1);
            }
            if (pReservation.Child2 != pDBReservation.Child2)
            {
                logsList.Add("Reservation child2 changed from " + pDBReservation.Child2 + " to " + pReservation.Child2);
            }
            if (pReservation.Child3 != pDBReservation.Child3)
            {
                logsList.Add("Reservation child3 changed from " + pDBReservation.Child3 + " to " + pReservation.Child3);
            }
            // The raw strings are compared first, then normalised before logging. Newlines,
            // carriage returns and tabs become spaces, the old text is also trimmed, and the two
            // are compared ignoring case. Example: old "Late\narrival" and new "late arrival"
            // normalise to the same text ignoring case, so no line is added.
            if (pDBReservation.Remarks != pReservation.Remarks)
            {
                //removing New line and Tab
                var newRemarks = System.Text.RegularExpressions.Regex.Replace(pReservation.Remarks, @"[\n\r\t]", " ");
                var oldRemarksTrim = System.Text.RegularExpressions.Regex.Replace(pDBReservation.Remarks.Trim(), @"[\n\r\t]", " ");

                // When the stored remarks are blank after trimming, the line says remarks were
                // added. Otherwise it shows both old and new text.
                if ((string.Compare(oldRemarksTrim, newRemarks, true) != 0))
                    if (string.IsNullOrEmpty(pDBReservation.Remarks.Trim()))
                    {
                        logsList.Add("User added reservation remarks '" + newRemarks + "'");
                    }
                    else
                        logsList.Add("User changed reservation remarks from '" + oldRemarksTrim + "'  to  '" + newRemarks + "'");
            }
            if (pDBReservation.IntTourOperatorID != pReservation.IntTourOperatorID)
            {
                // A change between two non-positive IDs, such as -1 to 0, logs nothing. Names come
                // from the cached account list. The "from" or "to" part is left out when its ID is
                // not positive or its name is empty. Example: 0 to an account named X gives "User
                // changed Int tour operator  to 'X'".
                if (pDBReservation.IntTourOperatorID > 0 || pReservation.IntTourOperatorID > 0)
                {
                    var oldTourOperator = string.Empty;
                    var newTourOperator = string.Empty;
                    if (pDBReservation.IntTourOperatorID > 0)
                    {
                        oldTourOperator = GarletorCache.Accounts.FirstOrDefault(A => A.mAccountID == pDBReservation.IntTourOperatorID).mName;
                    }
                    if (pReservation.IntTourOperatorID > 0)
                    {
                        newTourOperator = GarletorCache.Accounts.FirstOrDefault(A => A.mAccountID == pReservation.IntTourOperatorID).mName;
                    }
                    var sMsg = "User changed Int tour operator ";
                    if ((pDBReservation.IntTourOperatorID > 0) && (!string.IsNullOrEmpty(oldTourOperator)))
                    {
                        sMsg = sMsg + " from '" + oldTourOperator + "'";
                    }
                    if ((pReservation.IntTourOperatorID > 0) && (!string.IsNullOrEmpty(newTourOperator)))
                    {
                        sMsg = sMsg + " to '" + newTourOperator + "'";
                    }
                    logsList.Add(sMsg);
                }
            }
            // The -2 to -1 rewrite happens before the comparison, so a stored -1 and an edited -2
            // compare equal and produce no line. The rewrite persists on the caller's reservation.
            if (pReservation.OtherAccID == -2)
            {
                pReservation.OtherAccID = -1;
            }
            if (pDBReservation.OtherAccID != pReservation.OtherAccID)
            {
                // Non-positive account IDs are shown as "Guest". Positive IDs are resolved through
                // GarletorAccount.GetName.
                var oldBookedBy = "Guest";
                var newBookedBy = "Guest";
                if (pDBReservation.OtherAccID > 0)
                {
                    oldBookedBy = GarletorAccount.GetName(pDBReservation.OtherAccID);
                }
                if (pReservation.OtherAccID > 0)
                {
                    newBookedBy = GarletorAccount.GetName(pReservation.OtherAccID);
                }
                logsList.Add("User changed booked by from " + oldBookedBy + " to " + newBookedBy);
            }
            // The same -2 to -1 rewrite is applied to AgentID and then AgentID2, each just before
            // its comparison.
            if (pReservation.AgentID == -2)
            {
                pReservation.AgentID = -1;
            }
            if (pDBReservation.AgentID != pReservation.AgentID)
            {
                var oldPaymentReponsibility = "Guest";
                var newPaymentReponsibility = "Guest";
                if (pDBReservation.AgentID > 0)
                {
                    oldPaymentReponsibility = GarletorAccount.GetName(pDBReservation.AgentID);
                }
                if (pReservation.AgentID > 0)
                {
                    newPaymentReponsibility = GarletorAccount.GetName(pReservation.AgentID);
                }
                logsList.Add("User changed payment responsibility from " + oldPaymentReponsibility + " to " + newPaymentReponsibility);
            }

            if (pReservation.AgentID2 == -2)
            {
                pReservation.AgentID2 = -1;
            }
            if (pDBReservation.AgentID2 != pReservation.AgentID2)
            {
                var oldPaymentReponsibility = "Guest";
                var newPaymentReponsibility = "Guest";
                if (pDBReservation.AgentID2 > 0)
                {
                    oldPaymentReponsibility = GarletorAccount.GetName(pDBReservation.AgentID2);
                }
                if (pReservation.AgentID2 > 0)
                {
                    newPaymentReponsibility = GarletorAccount.GetName(pReservation.AgentID2);
                }
                logsList.Add("User changed payment responsibility 2 from " + oldPaymentReponsibility + " to " + newPaymentReponsibility);
            }
            // Both rate IDs are resolved to names through SdhRateNames, so the line shows names
            // rather than IDs.
            if (pDBReservation.RateNameID != pReservation.RateNameID)
            {
                logsList.Add("User changed rate from " + SdhRateNames.GetRateName(pDBReservation.RateNameID) + " to " + SdhRateNames.GetRateName(pReservation.RateNameID));
            }
            if (pDBReservation.WebResNumber != pReservation.WebResNumber)
            {
                logsList.Add("User updated web ref number from " + pDBReservation.WebResNumber + " to " + pReservation.WebResNumber);
            }
            // Channel changes are logged as raw IDs with no name lookup.
            if (pDBReservation.ChannelID != pReservation.ChannelID)
            {
                logsList.Add("User changed channel on reservation from " + pDBReservation.ChannelID + " to " + pReservation.ChannelID);
            }
            // The list is empty rather than null when nothing differs.
            return logsList;
        }

        /// <summary>
        /// Result starts false. Each check that fails sets the message, and sometimes the caption,
        /// and returns at once, so the order of checks decides which message the user sees. Result
        /// becomes true only when every check passes. The method can also set Is24Hours as a side
        /// effect.
        /// </summary>
        public Structs.ResponseStruct DoAllChecks()
        {
            var aResponse = new Structs.ResponseStruct {Result = false, CaptionText = string.Empty, MessageText = string.Empty};
            // A zero pax total fails only when the reservation has no group folio. When
            // GroupReservationFolio is positive, zero pax is allowed.
            if (GroupReservationFolio <= 0 && (Adults + Child1 + Child2 + Child3 <= 0))
            {
                aResponse.MessageText = SBase.GarletorResources.getValue("strNoOfAdults");
                return aResponse;
            }
            if (Contacts == null)
            {
                aResponse.CaptionText = SBase.GarletorResources.getValue("strContactProfile");
                aResponse.MessageText = SBase.GarletorResources.getValue("strErrNoLink");
                return aResponse;
            }
            var cDTOpisNull = DateTime.Now;
            var lEnforcedContactFields = true;
            // DateTime.Now includes the time of day. Example: a departure at 10:00 today, checked
            // at 11:00, counts as past, so the enforced-field checks are skipped.
            if (DateDeparture < cDTOpisNull)
            {
                lEnforcedContactFields = false;
            }
            if (lEnforcedContactFields)
            {
                var aRes2 = CheckEnforcedFields();
                if (!aRes2.Result)
                {
                    return aRes2;
                }
            }

            //do product pax check - only on new reservations
            if ((ReservationID <= 0) && (GarletorCache.ProductTypes != null) && (ProductID > 0) && (GarletorCache.GetProductTypeID(ProductID) > 0))
            {
                // Scans the cached product types for the product's type and fails if total pax
                // exceeds that type's MaxPax. The scan stops at the first match. Example: MaxPax 2
                // with 2 adults and 1 child fails.
                for (var lptList = 0; lptList < GarletorCache.ProductTypes.Count; lptList++)
                {
                    if (GarletorCache.ProductTypes[lptList].ProductTypeID != GarletorCache.GetProductTypeID(ProductID))
                    {
                        continue;
                    }
                    if ((Adults + Child1 + Child2 + Child3) > GarletorCache.ProductTypes[lptList].MaxPax)
                    {
                        aResponse.CaptionText = SBase.GarletorResources.getValue("strMaxPax");
                        aResponse.MessageText = SBase.GarletorResources.getValue("strMaxPaxRooms");
                        return aResponse;
                    }
                    break;
                }
            }

            // A contact list may exist, but a main ContactID must also be set.
            if (ContactID <= 0)
            {
                aResponse.CaptionText = SBase.GarletorResources.getValue("strConctactProfile");
                aResponse.MessageText = SBase.GarletorResources.getValue("strErrSelectContact");
                return aResponse;
            }
            // Counts other reservations that overlap these dates and times on the same product,
            // excluding this reservation's own ID. No-show reservations skip the availability
            // check entirely.
            if ((NoShow == false) && (GarletorCache.ActiveVenue.CountReservationsOnProduct(DateArrival, DateDeparture, ETA, ETD, ProductID, ReservationID) > 0))
            {
                aResponse.MessageText = SBase.GarletorResources.getValue("strErrRoomNotAvail");
                return aResponse;
            }
            // 24-hour reservations need a departure date strictly after arrival, while others may
            // depart on the arrival date. Example: arrival and departure both on the 5th fails
            // only when Is24Hours is true.
            if (Is24Hours)
            {
                if (DateDeparture.Date <= DateArrival.Date)
                {
                    aResponse.MessageText = SBase.GarletorResources.getValue("strErrDepDateIncorr");
                    return aResponse;
                }
            }
            else
            {
                if (DateDeparture.Date < DateArrival.Date)
                {
                    aResponse.MessageText = SBase.GarletorResources.getValue("strErrDepDateIncorr");
                    return aResponse;
                }
            }
            // Both ETA and ETD must parse in the exact "HH:mm" form with the invariant culture.
            // When either fails to parse, this step changes nothing and validation continues.
            if (DateTime.TryParseExact(ETA.Trim(), "HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None,
                    out var cETA) && DateTime.TryParseExact(ETD.Trim(), "HH:mm",
                    CultureInfo.InvariantCulture, DateTimeStyles.None, out var cETD))
            {
                if (cETA.Hour - cETD.Hour > 23)
                {
                    Is24Hours = true;
                }
            }
            // When AgentAsked is false, both a booked-by account (OtherAccID) and a
            // payment-responsibility account (AgentID) must be positive. The booked-by account is
            // checked first.
            if (AgentAsked == false && OtherAccID <= 0)
            {
                aResponse.MessageText = SBase.GarletorResources.getValue("strSelectBookedBy");
                return aResponse;
            }
            if (AgentAsked == false && AgentID <= 0)
            {
                aResponse.MessageText = SBase.GarletorResources.getValue("strRespPayment");
                return aResponse;
            }
            // Applies only when this reservation's status is 2. It fails when any other
            // reservation on the same product already has status 2; the reservation's own ID is
            // passed in to be excluded.
            if ((ReservationStatusID == 2) && (GarletorCache.ActiveVenue.CountReservationStatusOnProduct(ProductID, 2, ReservationID) > 0))
            {
                aResponse.MessageText = SBase.GarletorResources.getValue("strErrInHouseRes");
                return aResponse;
            }
            // A rate is mandatory only when the venue's ForceRateAsk is set. Otherwise RateNameID
            // may be zero or negative.
            if (RateNameID <= 0 && GarletorCache.ActiveVenue.ForceRateAsk)
            {
                aResponse.CaptionText = SBase.GarletorResources.getValue("strSelectRate2");
                aResponse.MessageText = SBase.GarletorResources.getValue("strSelectRate");
                return aResponse;
            }
            // Rates flagged as charged monthly require arrival on the first day of the month.
            // Unlike the other checks, this caption and message are fixed English text rather than
            // resource lookups.
            if (RateNameID > 0 && DateArrival.Day != 1 && SdhRateNames.IsChargeMonthlyRate(RateNameID))
            {
                aResponse.CaptionText = "Monthly Rate";
                aResponse.MessageText = "This rate can only be selected when the arrival date is the first day of the month. Please correct";
                return aResponse;
            }

            // This point is reached only when no check returned early, so MessageText is still
            // empty and Result becomes true.
            if (string.IsNullOrEmpty(aResponse.MessageText))
            {
                aResponse.Result = true;
            }
            return aResponse;
        }

        /// <summary>
        /// Result starts true, and the method returns at the first failure with a translated
        /// message. Statuses 3 and 4 are exempt. When the venue's EnforceOnCheckIn is set, statuses
        /// below 2 are also exempt. Before checking, the stored voucher is trimmed in place, which
        /// changes the reservation even when validation passes.
        /// </summary>
        public Structs.ResponseStruct CheckEnforcedFields()
        {
            var aResponse = new Structs.ResponseStruct {Result = true, CaptionText = string.Empty, MessageText = string.Empty};
            if (ReservationStatusID == 3 || ReservationStatusID == 4)
            {
                aResponse.Result = true;
                return aResponse;
            }
            if (GarletorCache.ActiveVenue.EnforceOnCheckIn && ReservationStatusID < 2)
            {
                aResponse.Result = true;
                return aResponse;
            }
            if (!string.IsNullOrEmpty(mVoucher))
            {
                mVoucher = mVoucher.Trim();
            }
            if (Contacts != null)
            {
                // Each contact runs its own enforced-field check, which returns a resource key
                // through its out parameter. The key is translated here. The car registration rule
                // applies only to the contact whose ID equals the reservation's main ContactID.
                for (var i = 0; i < Contacts.Count; i++)
                {
                    var sContact = Contacts[i];
                    var sMessage = "";
                    if (!sContact.CheckEnforcedFields(out sMessage))
                    {
                        sMessage = SBase.GarletorResources.getValue(sMessage);
                        aResponse.MessageText = sMessage;
                        aResponse.Result = false;
                        return aResponse;
                    }
                    if ((ContactID > 0) && ContactID == Contacts[i].ContactID && GarletorCache.ActiveVenue.EnforceCarReg1 &&
                        string.IsNullOrEmpty(Contacts[i].CarRegistration1))
                    {
                        sMessage = string.Format(SBase.GarletorResources.getValue("strSelDisplay"), "Car Reg No.");
                        aResponse.MessageText = sMessage;
                        aResponse.Result = false;
                        return aResponse;
                    }
                }
            }
            // Fails if any contact has a non-positive ContactText1ID. The message is built from
            // the venue's configured label for that field; the ContactText2 check below works the
            // same way.
            if (GarletorCache.ActiveVenue.EnforceContactText1)
            {
                if (Contacts != null && Contacts.Any(C => C.ContactText1ID <= 0))
                {
                    aResponse.MessageText = string.Format(SBase.GarletorResources.getValue("strSelDisContacts"),
                        GarletorCache.ActiveVenue.ContactText1);
                    aResponse.Result = false;
                    return aResponse;
                }
            }
            if (GarletorCache.ActiveVenue.EnforceContactText2)
            {
                if (Contacts != null && Contacts.Any(C => C.ContactText2ID <= 0))
                {
                    aResponse.MessageText = string.Format(SBase.GarletorResources.getValue("strSelDisContacts"),
                        GarletorCache.ActiveVenue.ContactText2);
                    aResponse.Result = false;
                    return aResponse;
                }
            }
            // The market category must be positive and must not resolve to the cached "<
            // Unspecified >" entry.
            if (GarletorCache.ActiveVenue.EnforceReservationText1)
            {
                if ((MarketCatID <= 0) || GarletorCache.MarketCategories.FirstOrDefault(M => M.MarketCategoryID == MarketCatID).Name == "< Unspecified >")
                {
                    aResponse.MessageText = string.Format(SBase.GarletorResources.getValue("strSelDisplay"),
                        GarletorCache.ActiveVenue.ReservationText1);
                    aResponse.Result = false;
                    return aResponse;
                }
            }
            // The ReservationText2 setting is enforced by checking UserText1, and the
            // ReservationText4 setting further down checks UserText3.
            if (GarletorCache.ActiveVenue.EnforceReservationText2 && string.IsNullOrEmpty(UserText1))
            {
                aResponse.MessageText = string.Format(SBase.GarletorResources.getValue("strSelDisplay"),
                    GarletorCache.ActiveVenue.ReservationText2);
                aResponse.Result = false;
                return aResponse;
            }
            if (GarletorCache.ActiveVenue.EnforceReservationText3)
            {
                // The name lookup runs before the ID test. Validation fails when the ID is
                // negative, the resolved name is empty, or the name is "< Unspecified >". Unlike
                // the market category check, ID 0 passes if it resolves to a real name.
                var txt = GarletorCache.ReservationText3s.FirstOrDefault(R => R.ReservationText3ID == ReservationText3ID).Name;
                if (ReservationText3ID < 0 || string.IsNullOrEmpty(txt) || txt == "< Unspecified >")
                {
                    aResponse.MessageText = string.Format(SBase.GarletorResources.getValue("strSelDisplay"),
                        GarletorCache.ActiveVenue.ReservationText3);
                    aResponse.Result = false;
                    return aResponse;
                }
            }
            if (GarletorCache.ActiveVenue.EnforceReservationText4 && string.IsNullOrEmpty(UserText3))
            {
                aResponse.MessageText = string.Format(SBase.GarletorResources.getValue("strSelDisplay"),
                    GarletorCache.ActiveVenue.ReservationText4);
                aResponse.Result = false;
                return aResponse;
            }
            // Only a negative reason ID fails, so a reason ID of 0 satisfies this rule.
            if (GarletorCache.ActiveVenue.EnforceReason && ResReasonID < 0)
            {
                aResponse.MessageText = string.Format(SBase.GarletorResources.getValue("strSelDisplay"), "Reason");
                aResponse.Result = false;
                return aResponse;
            }
            // The business source must be positive and must not resolve to the cached "<
            // Unspecified >" referral.
            if (GarletorCache.ActiveVenue.EnforceBussinessSource)
            {
                if (ReferalID <= 0 || GarletorCache.Referals.FirstOrDefault(R => R.ReferalID == ReferalID).Name == "< Unspecified >")
                {
                    aResponse.MessageText = string.Format(SBase.GarletorResources.getValue("strSelDisplay"),
                        "Business Source");
                    aResponse.Result = false;
                    return aResponse;
                }
            }
            // Runs after mVoucher was trimmed at the top of this method.
            if (GarletorCache.ActiveVenue.EnforceVoucherNumber && string.IsNullOrEmpty(Voucher))
            {
                aResponse.MessageText = string.Format(SBase.GarletorResources.getValue("strSelDisplay"), "Voucher No.");
                aResponse.Result = false;
                return aResponse;
            }
            return aResponse;
        }


        /// <summary>
        /// Does nothing and returns true unless commission is deducted for the booked-by account
        /// and rate. Otherwise it loads the reservation group's transactions and cancels each one
        /// not already cancelled. When pReverseAll is true, nothing is kept back. When pReverseAll
        /// is false, two kinds of transaction are kept. Then, if the reservation has a booked-by
        /// account, the remaining account transactions are invoiced to it, and the save result
        /// becomes the return value.
        /// </summary>
        public static bool ProcessDeductDepositCancelation(SdhReservation pRes, string pReason,
            bool pProcessGuestPayment, bool pReverseAll, int pActiveUserID)
        {
            var cTransactionList = new List<SdhTransaction>();
            if (!SdhAccountRates.GetCommDeducted(pRes.OtherAccID, pRes.RateNameID))
            {
                return true;
            }
            cTransactionList = SdhTransaction.GetResGroupTrans(pRes.ReservationID, false);
            if (cTransactionList != null)
            {
                foreach (var cTrans in cTransactionList)
                {
                    // Transactions that already have a cancelling transaction are left alone in
                    // both modes.
                    if (cTrans.CancelTransactionID > 0)
                    {
                        continue;
                    }
                    if (!pReverseAll)
                    {
                        // First kept kind: guest-side transactions with no account, payment type
                        // 12 and a negative amount. They are kept only when pProcessGuestPayment
                        // is true.
                        var lReverseCommission =
                            ((cTrans.AccountID <= 0 && cTrans.PaymentTypeID > 0 && cTrans.PaymentTypeID == 12) &&
                             pProcessGuestPayment && cTrans.Amount < 0);

                        // Second kept kind: account transactions with payment type 12 and a
                        // positive amount, or with expense type 2 or 6.
                        var lReverseAccountPayment =
                            cTrans.AccountID > 0 && ((cTrans.PaymentTypeID > 0 && cTrans.PaymentTypeID == 12 && cTrans.Amount > 0) ||
                                                     (cTrans.ExpenseTypeID > 0 && (cTrans.ExpenseTypeID == 2 || cTrans.ExpenseTypeID == 6)));

                        //DETERMINE IF TRANSACTION NEEDS TO REVERSE OR NOT
                        if ((lReverseCommission ||
                             lReverseAccountPayment))
                        {
                            continue;
                        }
                        cTrans.CancelTransaction(pReason, pActiveUserID);
                    }
                    else
                    {
                        cTrans.CancelTransaction(pReason, pActiveUserID);
                    }
                }
            }
            if (!pReverseAll && pRes.OtherAccID > 0)
            {
                // Re-reads the group's transactions after the cancellation pass. The invoice is
                // built only from rows that have no CancelTransactionID and carry a positive
                // AccountID.
                cTransactionList = SdhTransaction.GetResGroupTrans(pRes.ReservationID, false);
                if (cTransactionList != null)
                {
                    var cInvoice = new SdhInvoice {Transactions = new List<SdhTransaction>()};
                    foreach (var cTransaction in cTransactionList)
                    {
                        if (cTransaction.CancelTransactionID > 0 || cTransaction.AccountID <= 0)
                        {
                            continue;
                        }
                        if ((cTransaction.AccountID <= 0 && cTransaction.PaymentTypeID > 0 && cTransaction.PaymentTypeID == 12) && pProcessGuestPayment && cTransaction.Amount < 0)
                        {
                            continue;
                        }
                        if (cTransaction.AccountID > 0 && ((cTransaction.PaymentTypeID > 0 && cTransaction.PaymentTypeID == 12 && cTransaction.Amount > 0) || (cTransaction.ExpenseTypeID > 0 && (cTransaction.ExpenseTypeID == 2 || cTransaction.ExpenseTypeID == 6))))
                        {
                            continue;
                        }
                        cInvoice.Transactions.Add(cTransaction);
                    }
                    // An invoice is saved only when at least one transaction qualified. Its error
                    // text is discarded, and only the boolean result is returned. With no
                    // qualifying rows, the method falls through to return true.
                    if (cInvoice.Transactions != null && cInvoice.Transactions.Count > 0)
                    {
                        cInvoice.AccountID = pRes.OtherAccID;
                        cInvoice.Comments = "Folio " + pRes.ReservationID;
                        cInvoice.ReservationID = pRes.ReservationID;
                        string sError;
                        return cInvoice.SaveInvoice(pActiveUserID, out sError);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true when an open SdPosTabs row has RoomName equal to this reservation's ID and
        /// belongs to one of the reservation's accounts. It also returns true when an open tab
        /// exists for any contact with HaveAccount set. Any exception is logged and the method
        /// returns false.
        /// </summary>
        public static bool ReservationHasInHouseTables(SdhReservation pRes)
        {
            try
            {
                if (pRes.ReservationID <= 0)
                {
                    return false;
                }
                var sSql = " WHERE Closed=" + DatabaseHandler.SQLBoolean(false) + " AND RoomName=" +
                                pRes.ReservationID + " AND AccountID IS NOT NULL ";
                // Builds an OR list of the positive account IDs, adding a separator only when an
                // earlier term exists. Example: OtherAccID 0, AgentID 5 and AgentID2 7 give "
                // AccountID=5 OR  AccountID=7".
                var tempSql = string.Empty;
                if (pRes.OtherAccID > 0)
                {
                    tempSql = " AccountID=" + pRes.OtherAccID;
                }
                if (pRes.AgentID > 0)
                {
                    if (pRes.OtherAccID > 0)
                    {
                        tempSql += " OR ";
                    }
                    tempSql = tempSql + " AccountID=" + pRes.AgentID;
                }
                if (pRes.AgentID2 > 0)
                {
                    if (pRes.OtherAccID > 0 || pRes.AgentID > 0)
                    {
                        tempSql += " OR ";
                    }
                    tempSql = tempSql + " AccountID=" + pRes.AgentID2;
                }
                // When no account ID is positive, the only account condition left is AccountID IS
                // NOT NULL, so any account's open tab on this room counts.
                if (!string.IsNullOrEmpty(tempSql))
                {
                    sSql = sSql + " AND (" + tempSql + ")";
                }
                if (SBase.Utils.CountRows("SdPosTabs", sSql) > 0)
                {
                    return true;
                }
                if (pRes.Contacts != null && pRes.Contacts.Count > 0)
                {
                    // Contacts without an account flag or without a saved ID are skipped. Each
                    // remaining contact costs one count query against SdPosTabs.
                    foreach (var cContact in pRes.Contacts)
                    {
                        if (!cContact.HaveAccount || cContact.ContactID <= 0)
                        {
                            continue;
                        }
                        sSql = " WHERE Closed=" + DatabaseHandler.SQLBoolean(false) + " AND ContactID=" +
                                    cContact.ContactID + " AND RoomName=" + pRes.ReservationID;
                        if (SBase.Utils.CountRows("SdPosTabs", sSql) > 0)
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SBase.Utils.WriteLog(ex, SBase.Utils.LogType.Error);
            }
            return false;
        }

        

        /// <summary>
        /// Returns the total pax across all reservations sharing the group ID, with no filter on
        /// active or no-show. Returns 0 when no row matches or the sum is NULL. In SQL, a row with
        /// any NULL count adds NULL, and SUM ignores it, so that row contributes nothing. Database
        /// errors are not caught here.
        /// </summary>
        public static int GetGroupResPax(int pGroupReservationFolio)
        {
            int res = 0;
            DataSet ds = new DataSet();
            using (IDatabase dbHandler = DatabaseHandler.GetDatabaseHandler())
            {
                string sSql = "SELECT SUM(Adults + Child1 + Child2 + Child3) FROM SdReservations WHERE Group_ReservationID = " + pGroupReservationFolio;
                dbHandler.CreateCommand(sSql);
                using (System.Data.Common.DbDataAdapter mDataAdapter = dbHandler.CreateAdapter())
                {
                    mDataAdapter.Fill(ds);
                }
            }
            DataTable dt = new DataTable();
            if ((ds != null) && ds.Tables != null) dt = ds.Tables[0];
            if ((dt.Rows != null) && dt.Rows.Count > 0)
            {
                // The aggregate yields a single row, so the loop assigns at most once.
                foreach (DataRow dRow in dt.Rows)
                {
                    if (dRow[0] != DBNull.Value)
                    {
                        res = Convert.ToInt32(dRow[0]);
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Returns the number of matching rows, not a contact ID. That is 1 when the reservation
        /// exists and its ContactID is not 1, and 0 otherwise.
        /// </summary>
        public static int GetReservationContactID(int pReservationID)
        {
            DataSet ds = new DataSet();
            using (IDatabase dbHandler = DatabaseHandler.GetDatabaseHandler())
            {
                string sSql = "(SELECT ContactID FROM SdReservations WHERE ContactID <> 1 AND ReservationID = " + pReservationID + ")";
                dbHandler.CreateCommand(sSql);
                using (System.Data.Common.DbDataAdapter mDataAdapter = dbHandler.CreateAdapter())
                {
                    mDataAdapter.Fill(ds);
                }
            }
            DataTable dt = new DataTable();
            if ((ds != null) && ds.Tables != null) dt = ds.Tables[0];

            return dt.Rows.Count;
        }

        /// <summary>
        /// Returns true when the summed pax of the group's active, non-no-show reservations is
        /// positive. ISNULL turns missing counts into 0, so one reservation with pax is enough for
        /// a true result. Errors are logged and give false.
        /// </summary>
        public static bool GroupReservationsAllHavePax(int pGroupReservationFolio)
        {
            try
            {
                string sSql = "SELECT SUM( ISNULL(Adults, 0) + ISNULL(Child1, 0) + ISNULL(Child2, 0) + ISNULL(Child3, 0) ) FROM " +
                              GarletorCache.GetSharedTableName("SdReservations") + " WHERE Group_ReservationID=" + pGroupReservationFolio +
                              " AND SdReservations.IsActive=" + DatabaseHandler.SQLBoolean(true) +
                              " AND SdReservations.NoShow=" + DatabaseHandler.SQLBoolean(false);
                using (IDatabase dbhandler = DatabaseHandler.GetDatabaseHandler())
                {
                    dbhandler.CreateCommand(sSql);
                    using (DbDataReader mReader = dbhandler.ExecuteReader())
                    {
                        if ((mReader != null) && mReader.HasRows)
                        {
                            // Returns on the first row read. With no rows, control falls through
                            // to the final false.
                            while (mReader.Read())
                            {
                                return (dbhandler.SQLGetId(mReader, 0) > 0);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                SBase.Utils.WriteLog(e, SBase.Utils.LogType.Error);
            }
            return false;
        }

        /// <summary>
        /// Counts non-cancelled transactions that have a package rate name and a ProductID above
        /// 1000. With pUseOriginal, transactions transferred away from this reservation also count,
        /// alongside those still on it.
        /// </summary>
        public static bool HasPackageExtras(int pResID, bool pUseOriginal)
        {
            var sSql = " WHERE SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.Package_RateNameID IS NOT NULL AND SdTransactions.ProductID IS NOT NULL AND SdTransactions.ProductID > 1000";
            if (pUseOriginal)
            {
                sSql = sSql + " AND (SdTransactions.TransferedFrom_ReservationID=" + pResID +
                            " OR SdTransactions.ReservationID=" + pResID + ")";
            }
            else
            {
                sSql = sSql + " AND SdTransactions.ReservationID=" + pResID;
            }
            return (SBase.Utils.CountRows("SdTransactions", sSql) > 0);
        }

        public static List<Structs.AvailableProductsStruct> GetAvailableProducts(DateTime pDateArrival, DateTime pDateDeparture, string pStartTime, string pEndTime, int pIgnoreResID, bool pConference)
        {
            var retList = new List<Structs.AvailableProductsStruct>();
            var totList = GarletorCache.ActiveVenue.CountReservationsOnAllProducts(pDateArrival, pDateDeparture, pStartTime, pEndTime, pIgnoreResID);
            if (totList != null)
            {
                // totList is positional: totList[i] is the reservation count for
                // GarletorCache.Products[i]. Extra entries beyond the product list are ignored.
                for (var i = 0; i < totList.Count; i++)
                {
                    if (i >= GarletorCache.Products.Count)
                    {
                        continue;
                    }

                    var prod = GarletorCache.Products[i];
                    // A product is offered only when its overlap count is zero, it is active and
                    // it is not hidden.
                    if (totList[i] != 0 || !prod.IsActive || prod.IsHidden)
                    {
                        continue;
                    }

                    // Products whose cached type has a non-positive ProductTypeID are skipped.
                    var prodType = GarletorCache.ProductTypes.FirstOrDefault(pt => pt.ProductTypeID == prod.ProductTypeID);
                    if (prodType.ProductTypeID <= 0)
                    {
                        continue;
                    }

                    // Finds the product's type again and requires its kind to be conference when
                    // pConference is true, and normal otherwise. A matching type of the right kind
                    // that belongs to another venue ends the search without adding the product.
                    foreach (var ptList in GarletorCache.ProductTypes)
                    {
                        if (ptList.ProductTypeID != prod.ProductTypeID)
                        {
                            continue;
                        }
                        if (pConference)
                        {
                            if (ptList.ProductTypeType != Enums.ProductTypeTypes.IsConference)
                            {
                                continue;
                            }
                        }
                        else
                        {
                            if (ptList.ProductTypeType != Enums.ProductTypeTypes.Normal)
                            {
                                continue;
                            }
                        }
                        if (ptList.VenueID != GarletorCache.ActiveVenue.VenueID)
                        {
                            break;
                        }
                        // Is24Hours is taken from the first type found by FirstOrDefault, and the
                        // other type fields from the loop's match. Both refer to the same
                        // ProductTypeID.
                        retList.Add(new Structs.AvailableProductsStruct
                        {
                            ProductID = prod.ProductID,
                            ProductName = prod.Name,
                            ProductDescription = prod.Description,
                            ProductTypeID = ptList.ProductTypeID,
                            ProductTypeName = ptList.Name,
                            Is24Hours = prodType.Is24Hours
                        });
                        break;
                    }
                }
            }
            return retList;
        }
    }
}
