/*
 * Reservation data access and room-move logic for the partial SdhReservation class. Each database
 * helper opens an IDatabase from DatabaseHandler.GetDatabaseHandler inside a using block. The
 * helpers build SQL text, run it, and either read rows into results or report whether rows
 * changed. The main path is the long MoveReservationTo overload, which the ref-based and
 * struct-based overloads both forward to. It runs a chain of guard checks, then chooses between
 * rebuilding charges, shifting existing transactions, or only relabelling them through
 * ChangeRoomCharges, and finally saves the reservation and writes activity logs. Error handling
 * differs by method: some log and return a default, others wrap the exception and rethrow it.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlTypes;
using System.Collections.Generic;
using System.Linq;
using DatabaseHandlers;
using static BelraBex.Structs;
using DatabaseHandlers.DatabaseInterface;
using SBase;

namespace BelraBex
{
    public partial class SdhReservation
    {
        // Summary:
        //          Retrieves the contactid of someone associated with the reservation
        //      Might be useful if a given email address or web reference number does not match the ContactID of the guest, but the reservation they are trying to review contains multiple guests
        // Example:
        //          'user can open survey on behave of each guest'
        public static int GetSurveyContact(string pWebreference,string pName, out int pReservationID, out string pDisplayName)
        {
            // Both out values are set before any check, so every early return leaves
            // pReservationID at -1 and pDisplayName empty.
            pReservationID = -1;
            pDisplayName = string.Empty;
            if (string.IsNullOrEmpty(pWebreference))
            {
                // With no web reference there is nothing to match, so the method returns -1
                // without touching the database.
                return -1;
            }
            int contactID = -1;
            try
            {
                using (IDatabase objDatabaseCommand = DatabaseHandler.GetDatabaseHandler(string.Empty))
                {
                    string strSQL;                   
                    // The contacts table name is resolved at run time through SdlCache rather than
                    // written into the query text.
                    var contactTable = SdlCache.GetSharedTableName("SdContacts");
                    // With no name given, the result is the reservation's own ContactID, with the
                    // display name taken from a correlated subquery on the contacts table.
                    if (string.IsNullOrEmpty(pName))//find the main guest
                    {
                        strSQL = "SELECT ContactID, ReservationID, (SELECT ISNULL(FirstName,'') + ' ' + ISNULL(LastName,'') FROM " + contactTable +
                                " WITH (NOLOCK) WHERE " + contactTable + ".ContactID=SdReservations.ContactID) FROM SdReservations WITH (NOLOCK) WHERE SdReservations.WebResNumber=" +
                                Utils.SQLString(pWebreference);
                    }
                    else //find the named guest
                    {
                        // With a name given, every contact linked to the reservation through
                        // SxReservationContacts is joined and kept when the trimmed "First Last"
                        // contains pName. For example, pName "Smi" matches "John Smith". The web
                        // reference is placed in the text via Utils.SQLString, while the name is
                        // bound as @Name.
                        strSQL = "SELECT SxReservationContacts.ContactID, SxReservationContacts.ReservationID, " +
                            "(ISNULL(" + contactTable + ".FirstName,'') + ' ' + ISNULL(" + contactTable + ".LastName,'')) FROM SdReservations WITH (NOLOCK) " +
                                 " INNER JOIN SxReservationContacts WITH (NOLOCK) ON SdReservations.ReservationID=SxReservationContacts.ReservationID " +
                                           " INNER JOIN " + contactTable + " WITH (NOLOCK) ON SxReservationContacts.ContactID=" + contactTable + ".ContactID " +
                                " WHERE SdReservations.WebResNumber=" + Utils.SQLString(pWebreference) +
                                   " AND (TRIM(ISNULL(SdContacts.FirstName,'') + ' ' + ISNULL(SdContacts.LastName,'')) LIKE '%' + @Name + '%')";
                    }
                    objDatabaseCommand.CreateCommand(strSQL);
                    // The @Name parameter is added only when pName is non-empty, which is exactly
                    // when the second query, the one that contains @Name, was built.
                    if (!string.IsNullOrEmpty(pName))
                    {
                        objDatabaseCommand.AddParameter("@Name", DbType.String, pName, ParameterDirection.Input);
                    }
                    using (DbDataReader objDataReader = objDatabaseCommand.ExecuteReader())
                    {
                        // Only the first row is used. There is no ORDER BY, so when several guests
                        // match, the one returned depends on the order the database yields.
                        if (objDataReader.Read())
                        {
                            contactID = objDatabaseCommand.SQLGetId(objDataReader, 0);
                            pReservationID = objDatabaseCommand.SQLGetId(objDataReader, 1);
                            pDisplayName = objDatabaseCommand.SQLGetString(objDataReader, 2);
                            // The display name is built as First + ' ' + Last, so a missing first
                            // name leaves a leading space. Trim removes it, turning " Smith" into
                            // "Smith".
                            if (!string.IsNullOrEmpty(pDisplayName))
                            {
                                pDisplayName = pDisplayName.Trim();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged at debug level and not rethrown. The caller receives
                // whatever contactID held at that point, which is -1 unless the row had already
                // been read.
                Utils.WriteLog(ex, Utils.LogType.Debug);
            }

            return contactID;
        }

        public SdlContact GetMainContact()
        {
            // A null or empty contact list gives null rather than throwing.
            if (mContacts == null || mContacts.Count <= 0)
            {
                return null;
            }
            // The contact whose ID equals the reservation's mContactID is returned as the main
            // contact.
            for (int i = 0; i < mContacts.Count; i++)
            {
                if (mContacts[i].ContactID == mContactID)
                {
                    return mContacts[i];
                }
            }
            // When no loaded contact matches mContactID, the first contact in the list stands in
            // as the main guest.
            return mContacts[0];
        }

        public static List<Structs.GuestInfo> GetContactsArray(int pResID)
        {
            List<Structs.GuestInfo> contacts = new List<Structs.GuestInfo>();
            // A non-positive reservation ID yields an empty list, not null, so callers can always
            // iterate the result.
            if (pResID <= 0)
            {
                return contacts;
            }
            try
            {                
                // Columns are read back by position (0 to 15) in the loop below, so their order
                // here must match those indexes. The Visits column counts the link rows for the
                // contact on reservations that are neither inactive nor no-show, this one
                // included. For example, a contact on three reservations, one of them a no-show,
                // gets 2. The title join is INNER, so a contact whose TitleID has no match in the
                // titles table is not returned.
                string strSQL = "SELECT " +
                                "(" + SdlCache.GetSharedTableName("SdlTitles") + ".Name + ' ' + isnull(C.Firstname,'') + ' ' + C.Lastname)" +
                                ",TelNumberCell,TelNumberHome,ContactText1ID,ContactText2ID,CarRegistration1,CarRegistration2,EmailAddress," +
                                "(SELECT TOP 1 " + SdlCache.GetSharedTableName("SlCountries") + ".Name FROM " + SdlCache.GetSharedTableName("SlCountries") + " (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SlCountries") + ".CountryID = C.CountryID)," +
                                "(SELECT COUNT(*) FROM SxReservationContacts (NOLOCK) WHERE SxReservationContacts.ContactID=C.ContactID AND SxReservationContacts.ReservationID NOT IN (SELECT ReservationID FROM SdReservations R (NOLOCK) WHERE R.IsActive=" +
                                DatabaseHandler.SQLBoolean(false) + " OR NoShow =" + DatabaseHandler.SQLBoolean(true) + "))" +
                                ",IDNo,PassportNo,AddressHomeAddress,AddressHomeProv,AddressHomeCity,AddressHomeCode " + 
                                "FROM " + SdlCache.GetSharedTableName("SdContacts") + " C WITH (NOLOCK) INNER JOIN " + SdlCache.GetSharedTableName("SdlTitles") + " ON C.TitleID=" + SdlCache.GetSharedTableName("SdlTitles") + ".TitleID" +
                                " INNER JOIN SxReservationContacts ON C.ContactID=SxReservationContacts.ContactID " +
                                "WHERE SxReservationContacts.ReservationID=" + pResID.ToString();
                using (IDatabase objDatabaseCommand = DatabaseHandler.GetDatabaseHandler())
                {
                    objDatabaseCommand.CreateCommand(strSQL);
                    using (DbDataReader objDataReader = objDatabaseCommand.ExecuteReader())
                    {
                        while (objDataReader.Read())
                        {
                            Structs.GuestInfo guest = new Structs.GuestInfo();
                            guest.Name = objDatabaseCommand.SQLGetString(objDataReader, 0);
                            guest.Cell = objDatabaseCommand.SQLGetString(objDataReader, 1);
                            guest.Tel = objDatabaseCommand.SQLGetString(objDataReader, 2);
                            // Columns 3 and 4 hold IDs, which are turned into display names
                            // through the contact-text lookup classes.
                            guest.ContactText1 = SdlContactText1s.GetContactText1Name(objDatabaseCommand.SQLGetId(objDataReader, 3));
                            guest.ContactText2 = SdlContactText2s.GetContactText2Name(objDatabaseCommand.SQLGetId(objDataReader, 4));
                            guest.CarReg1No = objDatabaseCommand.SQLGetString(objDataReader, 5);
                            guest.CarReg2No = objDatabaseCommand.SQLGetString(objDataReader, 6);
                            guest.Email = objDatabaseCommand.SQLGetString(objDataReader, 7);
                            guest.Nationality = objDatabaseCommand.SQLGetString(objDataReader, 8);
                            // The visit count is stored as text in GuestInfo.
                            guest.Visits = objDatabaseCommand.SQLGetZeroId(objDataReader, 9).ToString();
                            guest.IDNumber = objDatabaseCommand.SQLGetString(objDataReader, 10);
                            guest.Passport = objDatabaseCommand.SQLGetString(objDataReader, 11);
                            guest.AddressHomeAddress = objDatabaseCommand.SQLGetString(objDataReader, 12);
                            guest.AddressHomeProv = objDatabaseCommand.SQLGetString(objDataReader, 13);
                            guest.AddressHomeCity = objDatabaseCommand.SQLGetString(objDataReader, 14);
                            guest.AddressHomeCode = objDatabaseCommand.SQLGetString(objDataReader, 15);
                            contacts.Add(guest);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is rethrown with the same message and the original kept as the
                // inner exception, so callers see the failure instead of a partial list.
                throw new Exception(ex.Message,ex);
            }
            return contacts;
        }

        public static float GetDepositPerc(SdhReservation pRes)
        {
            // The checks run in priority order: an other-account percentage first, then the
            // venue's conference percentage, then the venue's default. For example, a reservation
            // with OtherAccID 12 that is also a conference uses the account's percentage and
            // ignores the conference setting.
            float percentage = 0;

            if (pRes.OtherAccID > 0)
            {
                percentage = GarletorAccount.getDepositPercentage(pRes.OtherAccID);
            }
            else if (pRes.IsConference)
            {
                percentage = SdlCache.ActiveVenue.ConfDepositPercentage;
            }
            else
            {
                percentage = SdlCache.ActiveVenue.DepositPercentage;
            }
            return percentage;
        }

        public static bool OtherRoomChange(int pResID, int pProductID)
        {
            bool changed = false;
            // The text holds both the joins and the WHERE condition. It matches uncancelled
            // accommodation-category transactions on this reservation, or transferred from it,
            // whose product differs from pProductID.
            string pWhereClause = " INNER JOIN SdlProducts ON SdTransactions.ProductID=SdlProducts.ProductID " +
                                   " INNER JOIN SdlProductTypes ON SdlProducts.ProductTypeID=SdlProductTypes.ProductTypeID " +
                                   "WHERE SdlProductTypes.ProductTypeType=" + ((int)Enums.ProductCategory.Accommodation).ToString() +
                                     " AND SdTransactions.ProductID<>" + pProductID.ToString() + " AND (SdTransactions.ReservationID=" +
                                   pResID.ToString() + " OR TransferedFrom_ReservationID=" + pResID.ToString() + ") AND SdTransactions.Cancel_TransactionID IS NULL";
            // Any such row means charges sit on a product other than pProductID. For example,
            // moving to product 20 while nightly charges are on product 10 gives true. If the
            // charges are already on product 20, the result is false.
            if (Utils.CountRows("SdTransactions", pWhereClause) > 0)
            {
                changed = true;
            }
            return changed;
        }

        public static void UpdateRestoredID(int pResID, int pRestoredID)
        {
            string strSQL = "";
            try
            {
                // Exactly one reservation row is targeted, and the number of rows affected is not
                // checked. A failure is rethrown with a generic message and the original as the
                // inner exception.
                strSQL = "UPDATE SdReservations SET Restored_ReservationID=" + pRestoredID.ToString() + " WHERE ReservationID=" + pResID.ToString();
                using (IDatabase objDatabaseCommand = DatabaseHandler.GetDatabaseHandler())
                {
                    objDatabaseCommand.CreateCommand(strSQL);
                    objDatabaseCommand.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not change the reservationID", ex);
            }
        }
        public static bool UpdateForceLongStayRule(bool pForceLongStayRule, int pID, bool pIsGroup)
        {
            bool returnValue = false;
            string strSQL = "";
            try
            {
                // The new flag value goes on every targeted row.
                strSQL = "UPDATE SdReservations SET ForceLongStayRule=" + DatabaseHandler.SQLBoolean(pForceLongStayRule);
                // pIsGroup decides what pID means. As a group ID it updates every member of
                // Group_ReservationID; otherwise it updates the single reservation.
                if (pIsGroup)
                {
                    strSQL = strSQL + " WHERE Group_ReservationID=" + pID.ToString();
                }
                else
                {
                    strSQL = strSQL + " WHERE ReservationID=" + pID.ToString();
                }
                // Only active rows are changed, and the result is true when at least one row was
                // updated.
                strSQL = strSQL + " AND Isactive=" + DatabaseHandler.SQLBoolean(true);
                using (IDatabase objDatabase = DatabaseHandler.GetDatabaseHandler())
                {
                    objDatabase.CreateCommand(strSQL);
                    returnValue = objDatabase.ExecuteNonQuery() > 0;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not update group ForceLongStayRule", ex);
            }
            return returnValue;
        }
        public static bool UpdateWebReference(int pReservationID, string pWebReference, int pChannelID, int pActiveUserID)
        {
            string strSQL = "";
            bool returnValue = false;
            try
            {
                //check old values to log
                SdhReservation old = new SdhReservation(pReservationID);

                // All three values are bound as parameters. The channel is bound as Int16 after
                // passing through Utils.SQLSetIdParm, and the web reference through
                // Utils.SQLStringPar.
                strSQL = "UPDATE SdReservations SET WebResNumber=@WebResNumber,ChannelID=@ChannelID WHERE ReservationID=@ReservationID";
                using (IDatabase objDatabaseCommand = DatabaseHandler.GetDatabaseHandler())
                {
                    objDatabaseCommand.CreateCommand(strSQL);
                    objDatabaseCommand.AddParameter("@WebResNumber", DbType.String, Utils.SQLStringPar(pWebReference, true), ParameterDirection.Input);
                    objDatabaseCommand.AddParameter("@ChannelID", DbType.Int16, Utils.SQLSetIdParm(pChannelID), ParameterDirection.Input);
                    objDatabaseCommand.AddParameter("@ReservationID", DbType.Int32, pReservationID, ParameterDirection.Input);
                    returnValue = objDatabaseCommand.ExecuteNonQuery() > 0;
                }
                //update log
                if (returnValue)
                {
                    if (old.WebResNumber != pWebReference)
                    {
                        SdlActivityLog.AddActivity("User updated web ref number from " + old.WebResNumber + " to " + pWebReference, Enums.ActivityCategory.Reservation, pReservationID, pActiveUserID);
                    }
                    if (old.ChannelID != pChannelID)
                    {
                        SdlActivityLog.AddActivity("User changed channel on reservation from " + old.ChannelID.ToString() + " to " + pChannelID.ToString(), Enums.ActivityCategory.Reservation, pReservationID, pActiveUserID);                                                
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not update WebResNumber", ex);
            }
            return returnValue;
        }

        /// <summary>
        /// Move Reservation to new room (don't use this method. use the one further down)
        /// </summary>
        /// <param name="moveRes">SdReservation object to be moved</param>
        /// <param name="prodID">Product ID of the new product</param>
        /// <param name="doRates">Should rates be updated?</param>
        /// <returns></returns>
        public static bool MoveReservationTo(ref SdhReservation moveRes, int prodID, bool doRates, out string pMessage, out string pMessageHeader, bool pApplyTargetRate, int pActiveUserID)
        {
            // The reservation's current arrival and departure dates are passed on, so this
            // overload moves the product only and never changes dates; pNoLongStay takes its
            // default of false.
            pMessage = "";
            pMessageHeader = "";
            // The empty strings assigned above are replaced by the out values of the full
            // overload.
            return MoveReservationTo(ref moveRes, moveRes.DateArrival, moveRes.DateDeparture, prodID, doRates, out pMessage, out pMessageHeader, pApplyTargetRate, pActiveUserID);
        }

        /// <summary>
        /// Transitional method to move a reservation from one room (or non-accommodation product) to another. Dates of reservation may also be changed
        /// </summary>
        /// <param name="pMoveResDetails"></param>
        /// <param name="pActiveUserID"></param>
        /// <returns></returns>
        public static ResponseStruct MoveReservationTo(MoveReservationStruct pMoveResDetails, int pActiveUserID)
        {
            // The response starts as a failure, so each early return reports "Failed to move
            // reservation" with the "Move Failed" caption.
            ResponseStruct response = new ResponseStruct();
            response.MessageText = "Failed to move reservation";
            response.CaptionText = "Move Failed";
            response.Result = false;

            string returnMessage;
            string returnCaption = string.Empty;
            // A non-positive ID, or a load that does not produce a positive ReservationID, returns
            // the failure defaults without attempting the move.
            if (pMoveResDetails.ReservationID <= 0) { return response; }
            SdhReservation pReservation = new SdhReservation(pMoveResDetails.ReservationID);
            if (pReservation == null || pReservation.ReservationID <= 0) { return response; }

            // This overload always asks for rates to be recalculated (doRates true) and forwards
            // the struct's NoLongStay flag.
            response.Result = MoveReservationTo(ref pReservation, pMoveResDetails.DateArrival, pMoveResDetails.DateDeparture, 
                pMoveResDetails.ProductID, true, out returnMessage, out returnCaption, pMoveResDetails.ApplyTargetRate, pActiveUserID, pMoveResDetails.NoLongStay);
            response.CaptionText = returnCaption;
            response.MessageText = returnMessage;
            // When the move produced no message, for example a guard that returned false silently,
            // a generic success or error text is chosen from the result.
            if (string.IsNullOrEmpty(returnMessage))
            {
                response.MessageText = response.Result ? "Booking Moved Successfully." : "Error moving Booking.";                
            }
            return response;
        }

        /// <summary>
        /// Moves a reservation from one room (or non-accommodation product) to another. Dates can also be changed, although this should be carried out before the move. The two following method always assume that new and current product are the same
        /// </summary>
        /// <param name="moveRes">SdReservation object to be moved</param>
        /// <param name="prodID">Product ID of the new product</param>
        /// <param name="doRates">Should rates be updated?</param>
        /// <returns></returns>
        public static bool MoveReservationTo(ref SdhReservation moveRes, DateTime pArrivalDate, DateTime pDepartDate, int prodID, bool doRates, out string pMessage, out string pMessageHeader, bool pApplyTargetRate, int pActiveUserID, bool pNoLongStay = false)
        {
            pMessage = "";
            pMessageHeader = "";
            // resDateModified records that the requested arrival or departure date differs from
            // the current one. recalcUnallocatedCharges marks that existing charges keep their
            // amounts and only have their product swapped later through ChangeRoomCharges.
            bool resDateModified = false;
            bool recalcUnallocatedCharges = false;

            if (moveRes == null) return false;

            // When showMessage is true, the closing generic activity entry is skipped. It starts
            // true for reservations held in temp storage, and the rebuild branch sets it after
            // logging its own entry.
            bool showMessage = false;
            if (moveRes.IsTempStorage)
            {
                showMessage = true;
            }
            // The temp-storage flag is cleared on the object before any guard, so it stays cleared
            // in memory even when a guard below returns false.
            moveRes.IsTempStorage = false;

            // The guards run in a fixed order: conference room lock, NoMove, checked-out status,
            // current product validity, an in-house clash on the target, the date lock, occupancy,
            // and finally rate availability. Each failure returns false with its own message.
            if (IsRoomsLocked(moveRes.ConfResID))
            {
                pMessage = SdlResources.getValue("strResLockConf");
                pMessageHeader = "Semper";
                return false;
            }

            if (moveRes.NoMove)
            {
                pMessageHeader = SdlResources.GetStringValue("strMoveBooking");
                pMessage = "This reservation is not allowed to move.";
                return false;
            }            

            if (moveRes.ReservationStatusID == (int)Enums.Status.CheckedOut || moveRes.ReservationStatusID == (int)Enums.Status.CheckedOutWithBalance)
            {
                pMessageHeader = SdlResources.GetStringValue("strMoveBooking");
                pMessage = "You may not move a reservation with this status.";
                return false;
            }


            var currentProduct = SdhProducts.GetProduct(moveRes.ProductID);
            // This guard returns false with pMessage left empty, so the struct overload then
            // reports "Error moving Booking.".
            if (currentProduct == null || currentProduct.ProductTypeID <= 0 || prodID <= 0)
            {
                return false;
            }

            // An in-house reservation cannot move onto a product that already holds another
            // in-house reservation; this reservation's own ID is excluded from the count.
            if (moveRes.ReservationStatusID == (int)Enums.Status.InHouse
                && SdlCache.ActiveVenue.CountReservationStatusOnProduct(prodID, (int)Enums.Status.InHouse, moveRes.ReservationID) > 0)
            {
                pMessageHeader = SdlResources.GetStringValue("strMoveBooking");
                pMessage = SdlResources.GetStringValue("strErrInHouseRes");
                return false;
            }

            if (moveRes.NoMove && moveRes.NoShow)
            {
                pMessageHeader = SdlResources.GetStringValue("strMoveBooking");
                pMessage = SdlResources.GetStringValue("strResLocked");
                return false;
            }

            // Only the date parts are compared, so changing just the time of day does not count as
            // a date change. For example, 10:00 versus 14:00 on the same day leaves
            // resDateModified false.
            if (pArrivalDate.Date != moveRes.DateArrival.Date || pDepartDate.Date != moveRes.DateDeparture.Date)
            {
                if (IsDatesLockedFromConferences(moveRes.ConfResID))//dates cannot be changed from a regular room (bookings)
                {
                    pMessage = SdlResources.getValue("strDatesLocked");
                    pMessageHeader = "Semper";
                    return false;
                }
                resDateModified = true;
            }

            // Check that the room is not already occupied by another reservation
            if (SdlCache.ActiveVenue.CountReservationsOnProduct(pArrivalDate, pDepartDate, "", "", prodID, moveRes.ReservationID) > 0)
            {
                pMessageHeader = SdlResources.GetStringValue("strMoveBooking");
                pMessage = SdlResources.GetStringValue("strErrRoomRes");
                return false;
            }

            var newProduct = SdhProducts.GetProduct(prodID);
            // This is true when the target product is active, not hidden, and of a different
            // product type from the current product. It steers the branch below toward rebuilding
            // charges instead of relabelling them.
            bool isNonAccommodationMove = (newProduct != null && newProduct.IsActive && !newProduct.IsHidden && newProduct.ProductTypeID != currentProduct.ProductTypeID);


            // pMessage is reassigned by this out call. On failure it is overwritten with the
            // rate-not-valid text; on success it keeps whatever productExist put there.
            if (!SdhMonthRates.productExist(prodID, moveRes.RateNameID, out pMessage, pArrivalDate))
            {
                pMessageHeader = SdlResources.GetStringValue("strMoveBooking");
                pMessage = SdlResources.GetStringValue("strErrRateNotValid");
                return false;
            }

           
            // The activity text is built before anything changes. It is written only at the end,
            // when no other log entry has been made.
            string activity = "User moved reservation from " + currentProduct.Name + " - " + currentProduct.Description +
                                          " to " + newProduct.Name + " - " + newProduct.Description;

            // The rate paths work as follows. With dates unchanged and every transaction invoiced,
            // charges are only relabelled. With a date change, or a product type change together
            // with pApplyTargetRate, charges are rebuilt. Every other case with mismatched charges
            // is relabelled. For example, a same-type move with unchanged dates and
            // pApplyTargetRate true still ends at the relabel branch.
            if (doRates)
            {
                if (resDateModified || OtherRoomChange(moveRes.ReservationID, prodID))
                {
                    if (!resDateModified && SdhInvoice.IsAllTransactionsInvoiced(moveRes.ReservationID, -1, moveRes.ContactID))
                    {
                        recalcUnallocatedCharges = true;
                    }
                    else if (isNonAccommodationMove || resDateModified)
                    {
                        if (pApplyTargetRate || resDateModified)
                        {
                            List<string> outMessages;
                            // The original arrival is captured before any date assignment. It is
                            // used for the day shift below and passed to the later date checks.
                            DateTime originalArrivalDate = moveRes.DateArrival;
                            bool reverseOK;

                            if (pApplyTargetRate)
                            {                                
                                // With a target rate, existing accommodation charges are reversed
                                // here, and fresh charges are generated after the save further
                                // down.
                                reverseOK = SdhTransaction.ReverseAccom(moveRes, out outMessages, "Moved Reservation", pActiveUserID, SdhTransaction.GetSingleResTrans(moveRes.ReservationID));
                            }
                            else
                            {
                                // Without a target rate, the dates must have changed. The existing
                                // transactions are shifted by the arrival offset and moved onto
                                // the new product, without being reversed.
                                var reservationTrans = SdhTransaction.GetSingleResTrans(moveRes.ReservationID);
                                if (!SdlCache.ListIsNullOrEmpty(reservationTrans))
                                {
                                    for (int i = 0; i < reservationTrans.Count; i++)
                                    {
                                        // Only transactions with a positive ProductID are shifted
                                        // and edited.
                                        if (reservationTrans[i].ProductID > 0)
                                        {
                                            // 24-hour reservations shift by the difference of
                                            // calendar dates, others by the full time difference
                                            // truncated to whole days. For example, moving arrival
                                            // from 14:00 on one day to 10:00 two days later gives
                                            // 2 for the date difference but 1 for the full
                                            // difference (1 day 20 hours).
                                            if (moveRes.Is24Hours)
                                            {
                                                reservationTrans[i].DateEffective = reservationTrans[i].DateEffective.AddDays((pArrivalDate.Date - originalArrivalDate.Date).Days);
                                            }
                                            else
                                            {
                                                reservationTrans[i].DateEffective = reservationTrans[i].DateEffective.AddDays((pArrivalDate - originalArrivalDate).Days);
                                            }
                                            // Non-accommodation products keep their product and
                                            // are only re-dated. Accommodation charges take the
                                            // new product and its description as their comment.
                                            if (!SdhProducts.IsNonAccommodation(reservationTrans[i].ProductID))
                                            {
                                                reservationTrans[i].ProductID = prodID;
                                                reservationTrans[i].Comments = newProduct.Description;
                                            }
                                            reservationTrans[i].EditTransaction("Moved Reservation", pActiveUserID);
                                        }
                                    }
                                }
                                // Extra charges are generated only when the new stay spans more
                                // days than the current one. For example, going from 2 nights to 4
                                // nights triggers generation.
                                if ((pDepartDate - pArrivalDate).Days > (moveRes.DateDeparture - moveRes.DateArrival).Days)
                                {
                                    // The new dates are put on the object before ChargeReservation
                                    // so that the generator works over the requested range.
                                    if (resDateModified)
                                    {
                                        moveRes.DateArrival = pArrivalDate;
                                        moveRes.DateDeparture = pDepartDate;
                                    }
                                    SdhTransactionGenerate transactionLoader = new SdhTransactionGenerate();
                                    List<SdhTransaction> newTrans = transactionLoader.ChargeReservation(moveRes, false, moveRes.RateNameID, pActiveUserID, true, pNoLongStay);
                                    if (!SdlCache.ListIsNullOrEmpty(newTrans) && !SdlCache.ListIsNullOrEmpty(reservationTrans))
                                    {
                                        for (int i = 0; i < newTrans.Count; i++)
                                        {
                                            DateTime newDate = newTrans[i].DateEffective;
                                            // A generated charge is saved only when no existing
                                            // transaction already carries the new product on the
                                            // same DateEffective, so shifted nights are not
                                            // charged twice. For example, if shifted charges cover
                                            // days 3 and 4 and the generator returns days 3 to 6,
                                            // only days 5 and 6 are saved. Nothing is saved when
                                            // the reservation had no transactions.
                                            if (!reservationTrans.Any(tran => tran.ProductID == prodID && tran.DateEffective == newDate))
                                            {
                                                newTrans[i].ProductID = prodID;
                                                newTrans[i].Comments = newProduct.Description;
                                                newTrans[i].SaveResTran(pActiveUserID, true);
                                            }
                                        }
                                    }
                                }
                                // The transactions are reloaded after the edits and saves so that
                                // CheckTransactionDates sees the current state. Its result takes
                                // the place of a reversal result.
                                reservationTrans = SdhTransaction.GetSingleResTrans(moveRes.ReservationID);
                                reverseOK = SdhTransaction.CheckTransactionDates(moveRes.ReservationID, moveRes.Is24Hours, moveRes.IsConfRoom, moveRes.IsConference, pArrivalDate, pDepartDate, reservationTrans, out outMessages, pActiveUserID, originalArrivalDate);
                            }

                            if (reverseOK)
                            {
                                // Messages from the reversal or date check are discarded once they
                                // have succeeded.
                                outMessages = new List<string>();
                                if (resDateModified)
                                {
                                    moveRes.DateArrival = pArrivalDate;
                                    moveRes.DateDeparture = pDepartDate;
                                }
                                string activity2 = "User moved reservation from " + currentProduct.Name + " - " + currentProduct.Description +
                                                          " to " + newProduct.Name + " - " + newProduct.Description +
                                                          " and changed arrival date to: " + moveRes.DateArrival.ToString("dd/MM/yyyy") +
                                                          " and departure date to: " + moveRes.DateDeparture.ToString("dd/MM/yyyy");
                                // The product is set before Save so that the saved record already
                                // holds the new room. The same object is saved again at the end of
                                // the method.
                                moveRes.ProductID = prodID;
                                if (moveRes.Save(pActiveUserID))
                                {
                                    SdlActivityLog.AddActivity(activity2, Enums.ActivityCategory.Reservation, moveRes.ReservationID, pActiveUserID);
                                    showMessage = true;
                                    if (pApplyTargetRate)
                                    {
                                        List<SdhTransaction> transList = null;
                                        SdhTransactionGenerate transactionLoader = new SdhTransactionGenerate();
                                        // Group or conference reservations are recharged as a
                                        // whole group and their group transactions read back.
                                        // Single reservations are charged directly and then get a
                                        // date check over the new stay.
                                        if (moveRes.GroupReservationFolio > 0 || moveRes.ConfResID > 0)
                                        {
                                            transactionLoader.ChargeGroupReservations(moveRes.GroupReservationFolio, moveRes.ChargeMaster, pActiveUserID, originalArrivalDate);
                                            transList = SdhTransaction.GetResGroupTrans(moveRes.ReservationID, false);
                                        }
                                        else
                                        {
                                            transList = transactionLoader.ChargeReservation(moveRes, true, moveRes.RateNameID, pActiveUserID, true, pNoLongStay);
                                            var transactionList = SdhTransaction.GetSingleResTrans(moveRes.ReservationID);
                                            SdhTransaction.CheckTransactionDates(moveRes.ReservationID, moveRes.Is24Hours, moveRes.IsConfRoom, moveRes.IsConference, moveRes.DateArrival, moveRes.DateDeparture, transactionList, out outMessages, pActiveUserID, originalArrivalDate);
                                        }
                                        // For non-group reservations, any zero-amount charge is
                                        // treated as a missing rate. A line "date - product -
                                        // description" is listed for each, and the method returns
                                        // false. At that point the reservation has already been
                                        // saved and logged, and the final save and changed-room
                                        // record below are not reached.
                                        if (moveRes.ResTypeID != ((int)Enums.ReservationType.Group) && transList != null)
                                        {
                                            bool newAmountZero = false;
                                            pMessage = "No rate has been defined for the following:\n";
                                            for (int i = 0; i < transList.Count; i++)
                                            {
                                                if ((transList[i].Amount == decimal.Zero))
                                                {
                                                    newAmountZero = true;
                                                    pMessage = pMessage + "\n" + transList[i].DateEffective.ToString("dd MMMM yyyy") + " - " + 
                                                        SdhProducts.GetProductName(transList[i].ProductID) + " - " + 
                                                        SdhProducts.GetProductDescription(transList[i].ProductID);
                                                    pMessageHeader = "Rates";
                                                }
                                            }
                                            if (newAmountZero)
                                            {
                                                return false;
                                            }
                                            // When every charge has an amount, the rate message
                                            // and header are cleared.
                                            pMessage = "";
                                            pMessageHeader = "";
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // This covers a product type change with no target rate and unchanged
                            // dates, so existing charges are only relabelled to the new product.
                            recalcUnallocatedCharges = true;
                        }
                    }
                    else
                    {
                        // This covers a same-type move with unchanged dates where charges sit on
                        // another product, so they are only relabelled.
                        recalcUnallocatedCharges = true;
                    }
                }
            }

            if (recalcUnallocatedCharges)
            {
                // Every path that sets this flag has unchanged dates, and moveRes.ProductID still
                // holds the old product here. Charges on the old product within the current stay
                // are therefore moved onto prodID.
                ChangeRoomCharges(moveRes.ReservationID, moveRes.ProductID, prodID, moveRes.DateArrival, moveRes.DateDeparture);
            }

            if (resDateModified)
            {
                // The text reads the dates on moveRes before they are reassigned just below, so
                // the log shows the dates from before this step alongside the requested ones.
                activity = activity + ". Dates changed from (" + moveRes.DateArrival.ToString("dd/MM/yyyy") + " - " + moveRes.DateDeparture.ToString("dd/MM/yyyy") + ") to (" +
                                                         pArrivalDate.ToString("dd/MM/yyyy") + " - " + pDepartDate.ToString("dd/MM/yyyy") + ")";
                moveRes.DateArrival = pArrivalDate;
                moveRes.DateDeparture = pDepartDate;
            }

            // Every path that reaches this point saves the reservation with the new product,
            // including the rebuild path that saved once already.
            moveRes.ProductID = prodID;
            bool moveResOK = false;
            moveResOK = moveRes.Save(pActiveUserID);
            // A changed-room record is written only when the product really differs and the save
            // succeeded.
            if ((currentProduct.ProductID != moveRes.ProductID) && moveResOK)
            {
                SdlChangedRooms.AddChangedRoom(moveRes.ReservationID, currentProduct.ProductID, moveRes.ProductID);
            }
            // The generic activity entry is written only when no earlier entry was made and the
            // reservation was not in temp storage.
            if (!showMessage && moveResOK)
            {
                SdlActivityLog.AddActivity(activity, Enums.ActivityCategory.Reservation, moveRes.ReservationID, pActiveUserID);

            }
            return moveResOK;
        }

        public static bool CheckInvoiceDates(int pReservationID, DateTime pNewArrivalDate, DateTime pNewDepartDate, out string pMessage, out string pMessageHeader)
        {
            pMessage = string.Empty;
            pMessageHeader = string.Empty;
            try
            {                
                DateTime issueDate;
                // Only invoices that have not been cancelled are considered.
                string strSQL = "SELECT SdInvoices.IssueDate FROM SdInvoices (NOLOCK) Where SdInvoices.ReservationID = " + pReservationID.ToString() + " AND SdInvoices.IsCancelled = " + DatabaseHandler.SQLBoolean(false);
                using (IDatabase objDatabaseCommand = DatabaseHandler.GetDatabaseHandler())
                {
                    objDatabaseCommand.CreateCommand(strSQL);
                    using (DbDataReader objInvoiceData = objDatabaseCommand.ExecuteReader())                    
                    {
                        if (objInvoiceData != null && objInvoiceData.HasRows)
                        {
                            // Rows are read one at a time, and the first invoice whose issue date
                            // falls outside the new stay stops the loop.
                            while (objInvoiceData.Read())
                            {
                                issueDate = objDatabaseCommand.SQLGetDateTime(objInvoiceData, 0);
                                // An issue date earlier than the new arrival, or later than the
                                // new departure, lies outside the new stay. For example, an
                                // invoice issued on day 5 against a new stay from day 6 to day 8
                                // fails because the arrival is later.
                                if (pNewArrivalDate > Convert.ToDateTime(issueDate) || pNewDepartDate < Convert.ToDateTime(issueDate))
                                {
                                    // False together with this confirmation text lets the caller
                                    // ask the user before new transactions are generated. No
                                    // invoices, or every issue date inside the range, gives true.
                                    pMessage = "This reservation has already been invoiced. By continuing the system will generate new transactions for the new dates.\n\nContinue?";
                                    pMessageHeader = "Semper";
                                    return false;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and the method still returns true, so a failed check does not
                // block the caller.
                Utils.WriteLog(ex);
            }
            return true;
        }

        /// <summary>
        /// This applies the same issue-date test as CheckInvoiceDates but returns only the boolean,
        /// with no message. It also returns true when there are no invoices or when an error is
        /// logged.
        /// </summary>
        public static bool CheckInvoiceDates1(int pReservationID, DateTime pNewArrivalDate, DateTime pNewDepartureDate, DateTime pOldArrivalDate, DateTime pOldDepartDate)
        {
            try
            {
                DateTime issueDate;
                string strSQL = "SELECT SdInvoices.IssueDate FROM SdInvoices (NOLOCK) Where SdInvoices.ReservationID = " + pReservationID.ToString() + " AND SdInvoices.IsCancelled = " + DatabaseHandler.SQLBoolean(false);
                using (IDatabase objDatabaseCommand = DatabaseHandler.GetDatabaseHandler())
                {
                    objDatabaseCommand.CreateCommand(strSQL);
                    using (DbDataReader objInvoiceData = objDatabaseCommand.ExecuteReader())
                    {
                        if (objInvoiceData != null && objInvoiceData.HasRows)
                        {
                            while (objInvoiceData.Read())
                            {
                                issueDate = objDatabaseCommand.SQLGetDateTime(objInvoiceData, 0);
                                if (pNewArrivalDate > Convert.ToDateTime(issueDate) || pNewDepartureDate < Convert.ToDateTime(issueDate))
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex);
            }
            return true;
        }

        public static void ChangeRoomCharges(int pResID, int pOldProductID, int pNewProductID, DateTime pStartDate, DateTime pEndDate)
        {
            // Non-positive IDs, or identical old and new products, leave the transactions
            // untouched.
            if (pResID <= 0) { return; }
            if (pOldProductID <= 0) { return; }
            if (pNewProductID <= 0) { return; }
            if (pOldProductID == pNewProductID) { return; }

            try
            {
                string strSQL;
                // The matching IDs are collected first, and the reader and handler are disposed
                // before any update runs, so no reader is open while transactions are changed.
                List<int> noReversalCharges = new List<int>();
                using (IDatabase objDatabaseCommand = DatabaseHandler.GetDatabaseHandler())
                {
                    // Charges that sit directly on this booking and charges transferred from it
                    // are both selected.
                    strSQL = "SELECT TransactionID FROM SdTransactions WHERE ProductID=" + pOldProductID.ToString() +
                             " AND (ReservationID=@ReservationID OR TransferedFrom_ReservationID=" + pResID.ToString() +
                             ") AND Cancel_TransactionID IS NULL AND DateEffective >= @StartDate " +
                             "AND DateEffective < @EndDate";                    
                    objDatabaseCommand.CreateCommand(strSQL);
                    objDatabaseCommand.AddParameter("@StartDate", DbType.DateTime, Utils.SQLSetDateTimeParm(pStartDate.Date), ParameterDirection.Input);
                    objDatabaseCommand.AddParameter("@EndDate", DbType.DateTime, Utils.SQLSetDateTimeParm(pEndDate.Date), ParameterDirection.Input);
                    objDatabaseCommand.AddParameter("@ReservationID", DbType.Int32, pResID, ParameterDirection.Input);
                    using (DbDataReader objData = objDatabaseCommand.ExecuteReader())
                    {
                        while (objData.Read())
                        {
                            int tTransID = objDatabaseCommand.SQLGetId(objData, 0);
                            noReversalCharges.Add(tTransID);
                        }
                    }
                }
                if (!(SdlCache.ListIsNullOrEmpty(noReversalCharges)))
                {
                    foreach (int tTransID in noReversalCharges)
                    {
                        // Each selected transaction has its product replaced by the new product;
                        // the amounts are not recalculated here.
                        SdhTransaction.UpdateID(SdhTransaction.UpdateType.Product, tTransID, pNewProductID, -1);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as "Could not change transactions" with the original as
                // the inner exception.
                throw new Exception("Could not change transactions", ex);
            }
        }

        private static void addResIDToResIDArray(int resID, ref List<int> resers)
        {
            List<int> arr = null;

            // A null list is replaced by a new list holding only resID.
            if (resers == null)
            {
                resers = new List<int>();
                resers.Add(resID);
            }
            else
            {
                // A non-null list is copied into a new list with resID appended, and the caller's
                // reference is switched to the copy. For example, [4, 7] plus 9 becomes a new list
                // [4, 7, 9], and the old list object is left unchanged.
                arr = new List<int>();
                for (int i = 0; i < resers.Count; i++)
                {
                    arr.Add(resers[i]);
                }
                arr.Add(resID);
            }
            if (arr != null)
            {
                resers = arr;
            }
        }

        private static void addResToResArray(SdhReservation res, ref SdhReservation[] resers)
        {
            SdhReservation[] arr = null;

            // A null array becomes a one-element array holding res.
            if (resers == null)
            {
                resers = new SdhReservation[1];
                resers[0] = res;
            }
            else
            {
                // Each call allocates an array one element longer, copies the existing entries,
                // and puts res in the last slot. For example, an array of length 2 becomes a new
                // array of length 3.
                arr = new SdhReservation[resers.Length + 1];
                for (int i = 0; i < resers.Length; i++)
                {
                    arr[i] = resers[i];
                }
                arr[resers.Length] = res;
            }
            if (arr != null)
            {
                resers = arr;
            }
        }

        public static void ResetSurveyReservations()
        {
            string strSQL = "";
            try
            {
                // Reservations that departed before the cutoff and are not yet flagged get
                // SurveyUploaded set to true, so they drop out of the not-uploaded set.
                strSQL =
                    " UPDATE SdReservations SET SurveyUploaded=" + DatabaseHandler.SQLBoolean(true) +
                    " WHERE SdReservations.DateDepart<@DateDepart AND SurveyUploaded=" + DatabaseHandler.SQLBoolean(false);
                using (IDatabase objDatabaseCommand = DatabaseHandler.GetDatabaseHandler())
                {
                    objDatabaseCommand.CreateCommand(strSQL);
                    // The cutoff is midnight one month before today. For example, if today is the
                    // 15th, departures before the 15th of the previous month are flagged.
                    objDatabaseCommand.AddParameter("@DateDepart", DbType.DateTime, DateTime.Today.AddMonths(-1).Date, ParameterDirection.Input);
                    objDatabaseCommand.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown, so the caller is not told when the update
                // did not run.
                Utils.WriteLog(ex);
            }
        }
    }
}
